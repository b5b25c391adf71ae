namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the data type of SPDL command data
    /// </summary>
    public enum EnumCommandDataType
    {
        /// <summary>
        /// Paste Data
        /// </summary>
        [DisplayString(ResourceKey="EnumCommandDataType.Paste")]
        Paste,
        /// <summary>
        /// Variable
        /// </summary>
        [DisplayString(ResourceKey="EnumCommandDataType.Variable")]
        Variable,
        /// <summary>
        /// File
        /// </summary>
        [DisplayString(ResourceKey="EnumCommandDataType.File")]
        File
    }
}
