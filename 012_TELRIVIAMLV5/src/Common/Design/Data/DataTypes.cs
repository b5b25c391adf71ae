namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// Kind of data item; the two members keep the implicit values 0 and 1 in declaration order.
	/// </summary>
	public enum DataTypes
    {
        /// <summary>
        /// Barcode
        /// </summary>
		Barcode,

        /// <summary>
        /// Trailing annotation
        /// </summary>
        Annotation
	}
}
