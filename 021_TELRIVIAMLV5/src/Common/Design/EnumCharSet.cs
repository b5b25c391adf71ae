namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the GS1-128 character set
    /// </summary>
    public enum EnumCharSet
    {
        /// <summary>
        /// No code
        /// </summary>
        [DisplayString(ResourceKey="EnumCharSet.CodeNone")]
        CodeNone,
        /// <summary>
        /// Set A
        /// </summary>
        [DisplayString(ResourceKey="EnumCharSet.CodeA")]
        CodeA,
        /// <summary>
        /// Set B
        /// </summary>
        [DisplayString(ResourceKey="EnumCharSet.CodeB")]
        CodeB,
        /// <summary>
        /// Set C
        /// </summary>
        [DisplayString(ResourceKey="EnumCharSet.CodeC")]
        CodeC,
    }
}
