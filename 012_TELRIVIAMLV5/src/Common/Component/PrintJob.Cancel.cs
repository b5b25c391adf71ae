using System;
using System.Linq;
using System.Printing;

namespace TELRIVIA.MLV5.Common.Component
{
    public partial class PrintJob
    {
        /// <summary>
        /// 印刷ジョブの取消結果
        /// </summary>
        public enum EnumClearResult
        {
            /// <summary>取り消した（取り消すジョブが無かった場合も含む）</summary>
            OK,
            /// <summary>プリンタが見つからない</summary>
            PrinterNotFound,
            /// <summary>取り消せなかった</summary>
            Error,
            /// <summary>取り消した（OK と同じ）</summary>
            Success = OK
        }

        /// <summary>
        /// プリンタの印刷ジョブを取り消す。
        /// </summary>
        /// <param name="sPrinterName">プリンタ名</param>
        /// <param name="bIsLocal">[true]スプールに送信済みのデータを消去する / [false]プリンタのジョブを一つずつ取り消す</param>
        /// <returns>取消結果</returns>
        public static EnumClearResult CancelPrintJob(string sPrinterName, bool bIsLocal)
        {
            try
            {
                using (var oServer = new LocalPrintServer())
                {
                    // Searches local and connected queues and takes the first whose FullName or
                    // Name matches, ignoring case.
                    PrintQueue oQueue = oServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections })
                                               .FirstOrDefault(q => string.Equals(q.FullName, sPrinterName, StringComparison.OrdinalIgnoreCase)
                                                                 || string.Equals(q.Name, sPrinterName, StringComparison.OrdinalIgnoreCase));
                    if (oQueue == null)
                    {
                        return EnumClearResult.PrinterNotFound;
                    }

                    // The queue is disposed here; the server is disposed by the outer using.
                    using (oQueue)
                    {
                        if (bIsLocal)
                        {
                            // Purge removes all jobs in one call.
                            oQueue.Purge();
                        }
                        else
                        {
                            // If one Cancel throws, later jobs are left in place and Error is
                            // returned; jobs already cancelled stay cancelled.
                            foreach (PrintSystemJobInfo oJob in oQueue.GetPrintJobInfoCollection())
                            {
                                oJob.Cancel();
                            }
                        }
                    }
                }
                // Also OK when the queue had no jobs.
                return EnumClearResult.OK;
            }
            catch (Exception)
            {
                // Any exception, including one while looking up queues, becomes Error.
                return EnumClearResult.Error;
            }
        }
    }
}
