using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace TELRIVIA.MLV5.Common.App.Data.Log
{
    /// <summary>
    /// 例外ログ（共通アプリケーションデータの Log フォルダに日付ごとのファイルで追記する）
    /// </summary>
    public static class ExceptionLog
    {
        private static class Const
        {
            public static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6", "Log");
            public const string FileNameFormat = "MLV6_Exception_{0}.log";
            public const string DateFormat = "yyyyMMdd";
        }

        /// <summary>
        /// A single lock per process keeps two appends to the same daily file from interleaving.
        /// Writers in other processes are not covered by it.
        /// </summary>
        private static readonly object s_oLock = new object();

        /// <summary>
        /// 例外を出力する（出力の失敗は呼び出し元に伝えない）
        /// </summary>
        public static void OutPut(Exception oException)
        {
            if (oException == null)
            {
                return;
            }
            try
            {
                DateTime dtNow = DateTime.Now;
                // The file name uses the local date in invariant culture, so the yyyyMMdd digits
                // stay Gregorian under any UI culture and there is one file per day.
                string sPath = Path.Combine(Const.LogFolder, string.Format(Const.FileNameFormat, dtNow.ToString(Const.DateFormat, CultureInfo.InvariantCulture)));
                StringBuilder oText = new StringBuilder();
                // The header carries the time to the millisecond and the process name, so entries
                // from different applications writing the same file can be told apart.
                oText.AppendFormat(CultureInfo.InvariantCulture, "[{0:yyyy/MM/dd HH:mm:ss.fff}] {1}", dtNow, Process.GetCurrentProcess().ProcessName);
                oText.AppendLine();
                oText.AppendLine(oException.ToString());
                lock (s_oLock)
                {
                    // The folder is created on every write, so logging still works if the folder
                    // is removed while the program runs.
                    Directory.CreateDirectory(Const.LogFolder);
                    System.IO.File.AppendAllText(sPath, oText.ToString(), Encoding.UTF8);
                }
            }
            catch
            {
            }
        }
    }
}
