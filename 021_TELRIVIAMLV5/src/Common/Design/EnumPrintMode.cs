namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the Print mode
	/// </summary>
	public enum EnumPrintMode
	{
		/// <summary>
		/// Print
		/// </summary>
        [DisplayString(ResourceKey="EnumPrintMode.Print")]
        Print,
		/// <summary>
		/// Condition print
		/// </summary>
        [DisplayString(ResourceKey="EnumPrintMode.Condition")]
        Condition,
		/// <summary>
		/// UnPrint
		/// </summary>
        [DisplayString(ResourceKey="EnumPrintMode.NotPrint")]
        NotPrint
    }
}
