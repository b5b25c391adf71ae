namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumerated constants that indicates conversion target
	/// </summary>
	public enum EnumConvertTarget
	{
		/// <summary>
		/// printer
		/// </summary>
        [DisplayString(ResourceKey="EnumConvertTarget.Printer")]
        Printer,
		/// <summary>
		/// Windows font
		/// </summary>
        [DisplayString(ResourceKey="EnumConvertTarget.WindowsFont")]
        WindowsFont,
		/// <summary>
		/// Layout
		/// </summary>
        [DisplayString(ResourceKey="EnumConvertTarget.Layout")]
        Layout,
	}
}
