namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumerated constants that indicates data encoding
	/// </summary>
    public enum EnumDataEncoding
    {
        /// <summary>
        /// Shift-JIS
        /// </summary>
		[DisplayString(ResourceKey="EnumDataEncoding.ShiftJIS")]
        ShiftJIS,
        
        /// <summary>
        /// IBM00858
        /// </summary>
		[DisplayString(ResourceKey="EnumDataEncoding.IBM00858")]
        IBM00858,
        
        /// <summary>
        /// Unicode UTF-8
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataEncoding.UTF8")]
        UTF8
    }
}
