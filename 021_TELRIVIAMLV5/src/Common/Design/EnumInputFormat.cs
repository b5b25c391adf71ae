namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the data type of SPDL raw data
    /// </summary>
    public enum EnumInputFormat
    {
        /// <summary>
        /// ASCII
        /// </summary>
        [DisplayString(ResourceKey="EnumInputFormat.ASCII")]
        ASCII,
        /// <summary>
        /// HEX
        /// </summary>
        [DisplayString(ResourceKey="EnumInputFormat.HEX")]
        HEX,
        /// <summary>
        /// BINARY
        /// </summary>
        [DisplayString(ResourceKey="EnumInputFormat.BINARY")]
        BINARY
    }
}
