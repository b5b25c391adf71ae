namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the EncodationMode of Micro PDF.
    /// </summary>
    public enum EnumMicroPDFMode
    {
        /// <summary>
        /// Normal
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroPDFMode.Normal")]
        Normal,
        /// <summary>
        /// Binary
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroPDFMode.Binary")]
        Binary
    }
}
