namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the SPDL Printing Color
	/// </summary>
	public enum EnumPrintColor
	{
		/// <summary>
		/// Black
		/// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.Black")]
        Black,
		/// <summary>
		/// Light gray
		/// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.LightGray")]
        LightGray,
		/// <summary>
		/// Gray
		/// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.Gray")]
        Gray,
		/// <summary>
		/// Dark gray
		/// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.DarkGray")]
        DarkGray,
		/// <summary>
		/// Reverse
		/// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.Reverse")]
        Reverse,
        /// <summary>
        /// Red
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.Red")]
        Red
    }
}
