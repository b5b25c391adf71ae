namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumeration encompassing the display range of numeric or character
	/// </summary>
    public enum EnumDisplayRangeType
	{
		/// <summary>
		/// All text
		/// </summary>
        [DisplayString(ResourceKey="EnumDisplayRangeType.All")]
        All,
		/// <summary>
		/// Width of field
		/// </summary>
        [DisplayString(ResourceKey="EnumDisplayRangeType.WidthOfObject")]
        WidthOfObject,
		/// <summary>
		/// Specify number of characters
		/// </summary>
        [DisplayString(ResourceKey="EnumDisplayRangeType.NumberOfText")]
        NumberOfText,
	}
}
