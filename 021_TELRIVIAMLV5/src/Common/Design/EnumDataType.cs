namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates data type of variable data definition
    /// </summary>
    public enum EnumDataType
    {
        /// <summary>
        /// Paste
        /// </summary>
        [DisplayString(ResourceKey="EnumDataType.Paste")]
        Paste,
        /// <summary>
        /// Variable
        /// </summary>
        [DisplayString(ResourceKey="EnumDataType.Variable")]
        Variable
    }
}
