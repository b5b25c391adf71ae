using System;
using System.IO;
using System.Threading;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 印刷トレースログの設定（出力フォルダと保持日数）
    /// </summary>
    [Serializable]
    public class TraceSettings : MLWatchDataBase
    {
        /// <summary>
        /// Upper bound for the retention days accepted by DoValidate; the lower bound is 0.
        /// </summary>
        public const int PrintTraceLogRetentionMaxValue = 365;

        private bool m_bIsEnablePrintTraceLog;
        /// <summary>
        /// The default folder is CommonDataFolder\MLWatch\Trace.
        /// </summary>
        private string m_sPrintTraceLogFolderPath = Path.Combine(Common.App.ManagerBase.CommonDataFolder, "MLWatch", "Trace");
        private int m_nPrintTraceLogRetention = 7;

        /// <summary>印刷トレースログを出力するか</summary>
        public bool IsEnablePrintTraceLog { get { return m_bIsEnablePrintTraceLog; } set { SetValue(ref m_bIsEnablePrintTraceLog, value); } }

        /// <summary>印刷トレースログのフォルダ</summary>
        public string PrintTraceLogFolderPath { get { return m_sPrintTraceLogFolderPath; } set { SetValue(ref m_sPrintTraceLogFolderPath, value); } }

        /// <summary>印刷トレースログの保持日数</summary>
        public int PrintTraceLogRetention { get { return m_nPrintTraceLogRetention; } set { SetValue(ref m_nPrintTraceLogRetention, value); } }

        /// <summary>保持日数を過ぎた印刷トレースログを削除する（一時停止中は待ち、停止要求で終わる）</summary>
        public void DeleteLogs(EventWaitHandle PauseWaitHandle, CancellationToken StopToken, Incident.Controller IncidentController)
        {
            try
            {
                // A missing folder means there is nothing to delete, and no incident is raised.
                if (!Directory.Exists(m_sPrintTraceLogFolderPath))
                {
                    return;
                }
                // All files in all subfolders are listed once up front, whatever their name. Files
                // created later are left for the next run.
                foreach (string sFile in Directory.GetFiles(m_sPrintTraceLogFolderPath, "*", SearchOption.AllDirectories))
                {
                    // Stop is checked before waiting on the pause handle. A stop requested during
                    // a pause is seen only after the handle is set again.
                    if (StopToken.IsCancellationRequested)
                    {
                        return;
                    }
                    if (PauseWaitHandle != null)
                    {
                        PauseWaitHandle.WaitOne();
                    }
                    try
                    {
                        // Age is measured in fractional days from the last write time. With
                        // retention 7, a file 7.5 days old is deleted and one exactly 7 days old
                        // is kept. Retention 0 deletes every file with any positive age.
                        if ((DateTime.Now - System.IO.File.GetLastWriteTime(sFile)).TotalDays > m_nPrintTraceLogRetention)
                        {
                            System.IO.File.Delete(sFile);
                        }
                    }
                    catch (Exception oException)
                    {
                        // A failure on one file is reported with that file's path, and the loop
                        // goes on to the next file.
                        IncidentController.OnOccured(EnumIncidentKeys.PrintTraceLogDeleteFailed, sFile, oException);
                    }
                }
            }
            catch (Exception oException)
            {
                // A failure while listing the folder is reported with the folder path, and the run
                // ends.
                IncidentController.OnOccured(EnumIncidentKeys.PrintTraceLogDeleteFailed, m_sPrintTraceLogFolderPath, oException);
            }
        }

        public bool DoValidate()
        {
            ClearInvalidMessage();
            // The folder path is checked only while the trace log is enabled. It must be
            // non-empty, rooted and free of invalid path characters.
            if (m_bIsEnablePrintTraceLog && (string.IsNullOrEmpty(m_sPrintTraceLogFolderPath) || !Path.IsPathRooted(m_sPrintTraceLogFolderPath)
                || m_sPrintTraceLogFolderPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0))
            {
                AddInvalidMessage(InvalidMLWatchSettings.TraceSettingsPrintTraceLogFolderPathInvalid);
            }
            // Retention is checked even when the trace log is disabled.
            if (m_nPrintTraceLogRetention < 0 || PrintTraceLogRetentionMaxValue < m_nPrintTraceLogRetention)
            {
                AddInvalidMessage(InvalidMLWatchSettings.TraceSettingsPrintTraceLogRetentionOutOfRange);
            }
            return IsValid;
        }

        public override object Clone()
        {
            return new TraceSettings { IsEnablePrintTraceLog = m_bIsEnablePrintTraceLog, PrintTraceLogFolderPath = m_sPrintTraceLogFolderPath, PrintTraceLogRetention = m_nPrintTraceLogRetention };
        }
    }
}
