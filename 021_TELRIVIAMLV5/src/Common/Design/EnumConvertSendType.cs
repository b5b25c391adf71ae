namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates sending type after print data conversion
    /// </summary>
    public enum EnumConvertSendType
    {
        /// <summary>
        /// don't send
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertSendType.DontSend")]
        DontSend,
        /// <summary>
        /// send
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertSendType.Send")]
        Send
    }
}
