using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// 印刷ドライバの状態情報
    /// </summary>
    internal class PrinterDetails
    {
        /// <summary>
        /// プリンタステータスの状態詳細情報
        /// </summary>
        public string DetailStatus
        {
            // The meaning of the status values is not defined here; they are stored as given.
            get; set;
        }

        /// <summary>
        /// プリンタステータスの状態
        /// </summary>
        public int DeviceStatus
        {
            get; set;
        }

        /// <summary>
        /// プリンタの一時停止状態
        /// </summary>
        public int PauseStatus
        {
            get; set;
        }

        /// <summary>
        /// 印刷ジョブ情報一覧
        /// </summary>
        public List<PrintJob> PrintJobs
        {
            get; set;
        }
    }
}
