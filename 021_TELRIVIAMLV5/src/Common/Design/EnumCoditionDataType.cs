namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which whether the label data is a concept of variable or tax
    /// </summary>
    public enum EnumCoditionDataType
    {
        /// <summary>
        /// Variable
        /// </summary>
        [DisplayString(ResourceKey="EnumCoditionDataType.Variable")]
        Variable,
        /// <summary>
        /// Tax
        /// </summary>
        [DisplayString(ResourceKey="EnumCoditionDataType.Tax")]
        Tax
    }
}
