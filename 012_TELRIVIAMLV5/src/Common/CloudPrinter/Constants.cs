namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// クラウドプリンターの応答で使われる値
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 印刷依頼（PrintRequestResponsePrintReq.print_status）の状態
        /// </summary>
        public enum PrintStatus
        {
            /// <summary>印刷待ち</summary>
            WAITING = 0,

            /// <summary>印刷中</summary>
            PRINTING = 1
        }
    }
}
