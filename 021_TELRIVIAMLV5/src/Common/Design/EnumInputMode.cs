namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the input mode of GS1 DataBarExpanded model
    /// </summary>
    public enum EnumInputMode
    {
        /// <summary>
        /// Auto
        /// </summary>
        [DisplayString(ResourceKey="EnumInputMode.Auto")]
        Auto,
        /// <summary>
        /// Numeric
        /// </summary>
        [DisplayString(ResourceKey="EnumInputMode.Numeric")]
        Numeric,
        /// <summary>
        /// Character
        /// </summary>
        [DisplayString(ResourceKey="EnumInputMode.AlphaNumeric")]
        AlphaNumeric,
        /// <summary>
        /// Multibyte
        /// </summary>
        [DisplayString(ResourceKey="EnumInputMode.Multibyte")]
        Multibyte,
        /// <summary>
        /// Binary
        /// </summary>
        [DisplayString(ResourceKey="EnumInputMode.Binary")]
        Binary
    }
}
