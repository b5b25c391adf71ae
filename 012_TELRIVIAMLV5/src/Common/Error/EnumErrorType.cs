namespace TELRIVIA.MLV5.Common.Error
{
    /// <summary>
    /// Error type of error history
    /// </summary>
    public enum EnumErrorType
    {
        /// <summary>
        /// Error
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorType.Error")]
        Error,

        /// <summary>
        /// Warning
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorType.Warning")]
        Warning,

        /// <summary>
        /// Message
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorType.Message")]
        Message
    }
}
