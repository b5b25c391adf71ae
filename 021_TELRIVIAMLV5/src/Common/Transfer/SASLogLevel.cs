namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// logfileに記録するログレベルを設定する列挙型
    /// </summary>
    public enum SASLogLevel
    {
        /// <summary>
        /// info
        /// </summary>
        Info = 0,
        /// <summary>
        /// warn
        /// </summary>
        Warn = 1,
        /// <summary>
        /// error
        /// </summary>
        Error = 2,
        /// <summary>
        /// trace
        /// </summary>
        Trace = 3
    }
}
