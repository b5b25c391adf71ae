namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// 印刷ドライバの印刷ジョブ情報
    /// </summary>
    public partial class PrintJob
    {
        /// <summary>
        /// ジョブID
        /// </summary>
        public int JobId
        {
            get; set;
        }

        /// <summary>
        /// 印刷枚数
        /// </summary>
        public int DocumentCount
        {
            // A plain holder; values are not validated.
            get; set;
        }

        /// <summary>
        /// ドキュメント名
        /// </summary>
        public string DocumentName
        {
            get; set;
        }

        /// <summary>
        /// 作成者
        /// </summary>
        public string Author
        {
            get; set;
        }
    }
}
