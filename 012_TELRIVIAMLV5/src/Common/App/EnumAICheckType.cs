namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// AIのCheckType
    /// </summary>
    public enum EnumAICheckType
    {
        /// <summary>
        /// Numeric
        /// </summary>
        [DisplayString(ResourceKey = "EnumAICheckType.Numeric")]
        Numeric,

        /// <summary>
        /// Alpha
        /// </summary>
        [DisplayString(ResourceKey = "EnumAICheckType.Alpha")]
        Alpha,

        /// <summary>
        /// NumericAlpha
        /// </summary>
        [DisplayString(ResourceKey = "EnumAICheckType.NumericAlpha")]
        NumericAlpha,
    }
}
