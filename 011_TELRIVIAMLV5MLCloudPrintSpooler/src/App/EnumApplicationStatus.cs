namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App
{
    /// <summary>
    /// アプリケーションの状態
    /// </summary>
    public enum EnumApplicationStatus
    {
        /// <summary>
        /// 初期状態
        /// </summary>
        Default,
    }
}
