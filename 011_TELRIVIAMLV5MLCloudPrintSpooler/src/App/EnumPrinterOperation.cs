namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App
{
    /// <summary>
    /// プリンタ操作（通信エラーメッセージの操作名）
    /// </summary>
    public enum EnumPrinterOperation
    {
        /// <summary>
        /// ジョブのキャンセル
        /// </summary>
        CancelJobs,

        /// <summary>
        /// 印刷の一時停止
        /// </summary>
        PausePrinting,

        /// <summary>
        /// 印刷の再開
        /// </summary>
        ResumePrinting,
    }
}
