using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// ファイル保存設定（保守・設定の一部：保存失敗時の再試行と、保存できなかった連番値のログ）
    /// </summary>
    public class SaveFileSettings : MLDataBase
    {
        /// <summary>
        /// One log file per day, named prefix + yyyyMMdd + ".log". GetDeleteLogFiles parses the
        /// date back out using the same prefix and format, so these constants must change together.
        /// </summary>
        private static class Const
        {
            public static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6", "Log");
            public const string LogFilePrefix = "MLV6_SaveFile_";
            public const string LogFileNameFormat = LogFilePrefix + "{0}.log";
            public const string LogFileSearchPattern = LogFilePrefix + "*.log";
            public const string DateFormat = "yyyyMMdd";
        }

        /// <summary>
        /// The lock is static because every instance writes to the same folder. Appends are
        /// serialized only within this process.
        /// </summary>
        private static readonly object s_oLock = new object();

        /// <summary>
        /// The defaults are 3 retries, 1 second apart, with logs kept for 30 days.
        /// </summary>
        private int m_nLimitRetry = 3;
        private int m_nIntervalSecRetry = 1;
        private int m_nLogRetentionDayCount = 30;

        /// <summary>
        /// 保存に失敗したときの自動再試行の回数
        /// </summary>
        public int LimitRetry
        {
            get { return m_nLimitRetry; }
            set { if (m_nLimitRetry != value) { m_nLimitRetry = value; base.NotifyPropertyChanged("LimitRetry"); } }
        }

        /// <summary>
        /// 再試行の間隔（秒）
        /// </summary>
        public int IntervalSecRetry
        {
            get { return m_nIntervalSecRetry; }
            set { if (m_nIntervalSecRetry != value) { m_nIntervalSecRetry = value; base.NotifyPropertyChanged("IntervalSecRetry"); } }
        }

        /// <summary>
        /// 保存ログの保持日数
        /// </summary>
        public int LogRetentionDayCount
        {
            get { return m_nLogRetentionDayCount; }
            set { if (m_nLogRetentionDayCount != value) { m_nLogRetentionDayCount = value; base.NotifyPropertyChanged("LogRetentionDayCount"); } }
        }

        /// <summary>
        /// 保存できなかった変数（連番など）の値をログに出力する（出力の失敗は呼び出し元に伝えない）
        /// </summary>
        /// <param name="sFilePath">保存先ファイル</param>
        /// <param name="dtDateTime">日時</param>
        /// <param name="sValues">"変数名":"保存値" の配列</param>
        /// <param name="sErrorCode">エラーコード</param>
        /// <param name="sMessage">エラーメッセージ</param>
        /// <param name="sError">例外のメッセージ</param>
        public void OutputLogVariableValue(string sFilePath, DateTime dtDateTime, string[] sValues, string sErrorCode, string sMessage, string sError)
        {
            // Writing the log must never turn into a second failure for the caller. Any exception,
            // such as an unwritable folder, is swallowed.
            try
            {
                StringBuilder oText = new StringBuilder();
                // The invariant culture keeps the timestamp format the same under any user locale.
                // The entry is one tab-separated header line, then each value on its own line
                // indented by one tab.
                oText.AppendFormat(CultureInfo.InvariantCulture, "[{0:yyyy/MM/dd HH:mm:ss}]\t{1}\t{2}\t{3}\t{4}", dtDateTime, sFilePath, sErrorCode, sMessage, sError);
                oText.AppendLine();
                if (sValues != null)
                {
                    foreach (string sValue in sValues)
                    {
                        oText.Append('\t').AppendLine(sValue);
                    }
                }
                // The file is chosen by dtDateTime's date, not by today's date, so an entry lands
                // in the log for the day it describes.
                string sPath = Path.Combine(Const.LogFolder, string.Format(Const.LogFileNameFormat, dtDateTime.ToString(Const.DateFormat, CultureInfo.InvariantCulture)));
                lock (s_oLock)
                {
                    Directory.CreateDirectory(Const.LogFolder);
                    System.IO.File.AppendAllText(sPath, oText.ToString(), Encoding.UTF8);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 保持日数を過ぎた保存ログのファイル
        /// </summary>
        public IEnumerable<string> GetDeleteLogFiles()
        {
            List<string> oFiles = new List<string>();
            if (!Directory.Exists(Const.LogFolder))
            {
                return oFiles;
            }
            // With 30 days, a file is listed only if its date is earlier than today minus 30 days;
            // a file dated exactly on the limit is kept. With 0, every file dated before today is
            // listed.
            DateTime dtLimit = DateTime.Today.AddDays(-m_nLogRetentionDayCount);
            foreach (string sFile in Directory.GetFiles(Const.LogFolder, Const.LogFileSearchPattern))
            {
                string sDate = Path.GetFileNameWithoutExtension(sFile).Substring(Const.LogFilePrefix.Length);
                DateTime dtFile;
                // Files whose suffix is not an exact yyyyMMdd date are skipped, so they are never
                // offered for deletion.
                if (DateTime.TryParseExact(sDate, Const.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtFile) && dtFile < dtLimit)
                {
                    oFiles.Add(sFile);
                }
            }
            return oFiles;
        }

        public override object Clone()
        {
            // All three members are value types, so copying them gives a fully independent clone.
            return new SaveFileSettings { LimitRetry = m_nLimitRetry, IntervalSecRetry = m_nIntervalSecRetry, LogRetentionDayCount = m_nLogRetentionDayCount };
        }
    }
}
