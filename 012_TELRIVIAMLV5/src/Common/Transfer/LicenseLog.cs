/*
 * Writes tab-separated license log lines to a set of numbered files that rotate by size and are
 * shared by all processes. Every public Output method builds a string array and passes it to
 * OutPut. OutPut takes a named mutex, makes sure the folder and INI file exist, and reads the
 * current and maximum file numbers from the INI. It then formats the line, opens the current file
 * for append, moves to the next number when the size limit would be reached, writes and flushes,
 * and finally closes the file and releases the mutex. Formatting also stores the last request
 * time, response time and API name in static fields that the read-only properties expose.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using System.Net;
using System.Security.AccessControl;
using System.Threading;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// EPS.NET Runライセンス認証LOG分離処理クラス
    /// </summary>
    public class LicenseLog : IDisposable
    {
        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ログ出力先ファイルの最大サイズ(バイト)
            /// </summary>
            public const int MaxFileSize = 10485760;
            /// <summary>
            /// ログファイル出力先ディレクトリ
            /// </summary>
            public const string LogFileDirectory = "Log";
            /// <summary>
            /// ログのファイル名の形式
            /// </summary>
            public const string FileNameFormat = "MLV6_License_{0}.log";
            /// <summary>
            /// INIファイルの名前
            /// </summary>
            public const string LogFileIni = "MLV6LicenseLog.ini";
            /// <summary>
            /// ローカルタイムの出力フォーマット
            /// </summary>
            public const string DateTimeFormat = "yyyy/MM/dd HH:mm:ss.fffffff";
            // Ini
            public const string IniSection = "Log";
            /// <summary>
            /// INI keys under Const.IniSection, read by ReadLogIniFile and written by
            /// WriteIniMaxFileNo and WriteIniCurrentFileNo.
            /// </summary>
            public const string IniKeyMaxFileNo = "MaxFileNo";
            public const string IniKeyCurrentFileNo = "CurrentFileNo";
        }

        /// <summary>
        /// Json形式の出力書式
        /// </summary>
        private const Formatting m_eJsonFormat = Formatting.None;
        /// <summary>
        /// Set by GetOutMessage when an entry's third argument mentions request or response; until
        /// then both hold the default DateTime value (DateTime.MinValue).
        /// </summary>
        private static DateTime m_dtLastRequestTime = new DateTime();
        private static DateTime m_dtLastResponseTime = new DateTime();
        #region コンストラクタ/デストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public LicenseLog()
        {
            // m_oWriter is a static field shared by every instance and every static call, so this
            // resets shared state rather than per-instance state.
            m_oWriter = null;
        }
        /// <summary>
        /// デフォルトデストラクタ
        /// </summary>
        ~LicenseLog()
        {
            // The finalizer only disposes when the shared writer is still open.
            if (m_oWriter != null)
            {
                string sError;
                this.Dispose(out sError);
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 最終リクエスト時刻を取得する。
        /// </summary>
        public static DateTime LastRequestTime
        {
            get { return LicenseLog.m_dtLastRequestTime; }
        }

        /// <summary>
        /// 最終レスポンス時刻を取得する。
        /// </summary>
        public static DateTime LastResponseTime
        {
            get { return LicenseLog.m_dtLastResponseTime; }
        }

        /// <summary>
        /// 最終リクエストAPI名を取得する。
        /// </summary>
        public static string LastRequestApi
        {
            // Holds args[1] of the most recent request or response entry, which the HTTP logging
            // methods fill with the type name passed in (empty when no type is given).
            get { return LicenseLog.m_sLastRequestApi; }
        }
        #endregion

        #region ログ出力
        /// <summary>
        /// logを書き込む
        /// </summary>
        /// <param name="logLevel"></param>
        /// <param name="args"></param>
        private static void OutPut(LicenseLogLevel logLevel, params string[] args)
        {
            try
            {
                // The mutex is named, so it serializes writers across processes as well as
                // threads. It is held from reading the INI until the file is closed, so that two
                // writers never work from a stale file number or both rotate.
                m_oMutexObject.WaitOne();

                CreateLogFolder();
                ReadLogIniFile();
                
                // A MaxFileNo or CurrentFileNo of zero or less in the INI turns logging off;
                // nothing is opened or written.
                if (m_nMaxFileNo > 0 && m_nCurrentFileNo > 0)
                {
                    string sOut = GetOutMessage(logLevel, args);
                    DoOpenFile();
                    // AppendText opens in append mode, so the stream position equals the existing
                    // file size in bytes.
                    Int64 nNowSize = m_oWriter.BaseStream.Position;
                    int nArgsSize = Encoding.UTF8.GetByteCount(sOut);
                    // Example: a file at 10,485,700 bytes plus a 100-byte UTF-8 message reaches
                    // 10,485,800 >= 10,485,760, so the file is switched before writing. The next
                    // number is n % MaxFileNo + 1, so with 5 files, 2 moves to 3 and 5 wraps to 1.
                    // The nNowSize > 0 test lets an oversized message go into an empty file
                    // instead of switching again.
                    if ((nNowSize + nArgsSize) >= Const.MaxFileSize && nNowSize > 0)
                    {
                        // 最大ファイルサイズを超過したら。
                        DoChangeFile((((m_nCurrentFileNo - 1) + 1) % m_nMaxFileNo) + 1);
                    }
                    m_oWriter.WriteLine(sOut);
                    m_oWriter.Flush();
                }
            }
            catch
            {
                // Any failure in folder, INI, file or formatting work is swallowed so logging
                // never throws into the caller; the finally block still closes the file and
                // releases the mutex.
                return;
            }
            finally
            {
                DoCloseFile();
                m_oMutexObject.ReleaseMutex();
            }
        }

        #region private
        /// <summary>
        /// セーブ先
        /// </summary>
        private static string LogFolder
        {
            // A fixed path under the machine-wide common application data folder, so every user
            // and process writes to the same files.
            get { return Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "TELRIVIA\\MLV6"), Const.LogFileDirectory); }
        }
        /// <summary>
        /// セーブ先
        /// </summary>
        private static string LogIniFile
        {
            get { return Path.Combine(LogFolder, Const.LogFileIni); }
        }

        /// <summary>
        /// ログフォルダが作成する
        /// </summary>
        private static void CreateLogFolder()
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(LogFolder))
            {
                DirectoryInfo oDirectory = Directory.CreateDirectory(LogFolder);
            }
        }

        /// <summary>
        /// 出力メッセージを取得する
        /// </summary>
        /// <returns></returns>
        private static string GetOutMessage(LicenseLogLevel logLevel, params string[] args)
        {
            StringBuilder sb = new StringBuilder();
            DateTime dt = DateTime.Now;
            string sTime = dt.ToString(Const.DateTimeFormat);
            // Only HTTP request and response entries pass more than two arguments: args[1] is the
            // type name and args[2] the direction text. Exception entries therefore leave the
            // last-request fields untouched.
            if (args.Length > 2)
            {
                // The match ignores case and request is tested first; "response: Success" and
                // "response: Error" do not contain "request", so they fall to the second branch.
                if (args[2].IndexOf("request", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_dtLastRequestTime = dt;
                }
                else if (args[2].IndexOf("response", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_dtLastResponseTime = dt;
                }
                m_sLastRequestApi = args[1];
            }
            // A level not listed below leaves an empty marker, written as [].
            string sLogLevel = string.Empty;
            switch (logLevel)
            {
                case LicenseLogLevel.Error:
                    sLogLevel = "E";
                    break;
                case LicenseLogLevel.Info:
                    sLogLevel = "I";
                    break;
                case LicenseLogLevel.Warn:
                    sLogLevel = "W";
                    break;
                case LicenseLogLevel.Trace:
                    sLogLevel = "T";
                    break;
            }

            string processName;
            // Any failure here, for example when no entry assembly is available, leaves the
            // process name empty instead of losing the line.
            try
            {
                processName = Path.GetFileNameWithoutExtension(
                    System.Reflection.Assembly.GetEntryAssembly().Location);
            }
            catch (Exception)
            {
                processName = string.Empty;
            }

            // Layout is [time], [level letter], [process name] and then the arguments, all
            // separated by tabs; the time has seven fractional digits per Const.DateTimeFormat.
            // Compact JSON escapes line breaks, so header and body stay on one line.
            sb.Append("[" + sTime + "]\t" +
                      "[" + sLogLevel + "]\t" +
                      "[" + processName + "]\t" +
                      string.Join("\t", args));
            return sb.ToString();
        }
        /// <summary>
        /// HttpWebRequestリクエスト情報をログ出力する
        /// </summary>
        /// <param name="httpWebRequest"></param>
        /// <param name="body"></param>
        public static void OutputHttpRequest(HttpWebRequest httpWebRequest, object header, object body, string threadId,
            Type type = null)
        {
            // 2023/04/24 REQ_419対応 xml -> json へ変更
            OutPut(LicenseLogLevel.Info, new string[]
            {
                "ThreadId:\"" + threadId + "\"","" + type?.Name + "","request",
                $"[Method: {httpWebRequest.Method}, RequestUri: {httpWebRequest.RequestUri}]",
                "Headers: ", "" + JsonConvert.SerializeObject(header, m_eJsonFormat) + "",
                "Body: ", "" + JsonConvert.SerializeObject(body, m_eJsonFormat) + "",
            });
        }

        /// <summary>
        /// HttpWebResponseレスポンス情報をログ出力する(成功応答時)
        /// </summary>
        /// <param name="httpWebResponse"></param>
        /// <param name="body"></param>
        public static void OutputSuccessfulHttpResponse(HttpWebResponse httpWebResponse, object header, object body, string threadId, Type type = null)
        {
            // Success responses are logged at Info with the direction text "response: Success",
            // which updates LastResponseTime.
            LogResponse(LicenseLogLevel.Info, httpWebResponse, header, body, true, threadId, type);
        }

        /// <summary>
        /// HttpWebResponseレスポンス情報をログ出力(失敗応答時)
        /// </summary>
        /// <param name="httpWebResponse"></param>
        /// <param name="body"></param>
        public static void OutputErrorHttpResponse(HttpWebResponse httpWebResponse, object header, object body, string threadId, Type type = null)
        {
            // Error responses are logged at Error with "response: Error"; this also updates
            // LastResponseTime.
            LogResponse(LicenseLogLevel.Error, httpWebResponse, header, body, false, threadId, type);
        }

        /// <summary>
        /// 例外情報をログ出力する
        /// </summary>
        /// <param name="e"></param>
        public static void OutputException(Exception e)
        {
            // With a single argument, GetOutMessage leaves the last request and response fields
            // unchanged.
            OutPut(LicenseLogLevel.Error, new string[]
            {
                e.ToString()
            });
        }

        /// <summary>
        /// レスポンスのログ出力を行う
        /// </summary>
        /// <param name="logLevel"></param>
        /// <param name="httpWebResponse"></param>
        /// <param name="body"></param>
        /// <param name="success"></param>
        private static void LogResponse(LicenseLogLevel logLevel, HttpWebResponse httpWebResponse, object header, object body, bool success, string threadId, Type type = null)
        {
            // 2023/04/24 REQ_419対応 xml -> json へ変更
            OutPut(logLevel, new string[]
            {
                "ThreadId:\"" + threadId + "\"","" + type?.Name + "","response: " + (success ? "Success" : "Error") + "",
                $"[Method: {httpWebResponse.Method}, ResponseUri: {httpWebResponse.ResponseUri}, StatusCode: {httpWebResponse.StatusCode}]",
                "Headers: ", "" + JsonConvert.SerializeObject(header, m_eJsonFormat) + "",
                "Body: ", "" + JsonConvert.SerializeObject(body, m_eJsonFormat) + "",
            });
        }

        /// <summary>
        /// ファイルパスを取得する
        /// </summary>
        /// <param name="sFolder"></param>
        /// <param name="nFileNo"></param>
        /// <returns></returns>
        private static string DoGetLogFilePath(string sFolder, int nFileNo)
        {
            // Example: file number 3 is put into Const.FileNameFormat in place of {0}, and the
            // result is combined with sFolder.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Const.FileNameFormat, nFileNo);
            return Path.Combine(sFolder, sb.ToString());
        }
        #endregion

        #region 排他アクセス
        /// <summary>
        /// ログファイルを開く
        /// </summary>
        static private void DoOpenFile()
        {
            // Opens only when not already open; OutPut closes the file in its finally block, so
            // each entry reopens it.
            if (m_oWriter == null)
            {
                // File.AppendText creates the file if it is missing and writes UTF-8.
                m_oWriter = System.IO.File.AppendText(DoGetLogFilePath(LogFolder, m_nCurrentFileNo));
            }
        }

        static private void DoCloseFile()
        {
            if (m_oWriter != null)
            {
                m_oWriter.Close();
            }
            // Reset to null after closing so DoOpenFile opens a fresh writer on the next call.
            m_oWriter = null;
        }

        /// <summary>
        /// 次のログファイルに切り替えて開く
        /// </summary>
        /// <returns></returns>
        static private void DoChangeFile(int nNextFileNo)
        {
            // The target file is deleted before switching, so a reused number starts empty;
            // FileInfo.Delete does nothing when the file does not exist.
            FileInfo oInfo = new FileInfo(DoGetLogFilePath(LogFolder, nNextFileNo));
            oInfo.Delete();

            DoCloseFile();
            // The new number goes into the INI before the file is opened, so other processes,
            // which reread the INI on each entry, pick up the same file.
            WriteIniCurrentFileNo(nNextFileNo);
            m_nCurrentFileNo = nNextFileNo;
            DoOpenFile();
        }
        #endregion

        #region Iniファイル制御
        /// <summary>
        /// IniSettings
        /// </summary>
        static private void ReadLogIniFile()
        {
            // When the INI exists, its values replace the static fields on every call, and the
            // fields' current values are passed along to the read. Otherwise the current values (5
            // and 1 at start) are written out, creating the file.
            if (System.IO.File.Exists(LogIniFile))
            {
                m_nMaxFileNo = (int)LibIniFile.GetPrivateProfileInt(Const.IniSection, Const.IniKeyMaxFileNo, m_nMaxFileNo, LogIniFile);
                m_nCurrentFileNo = (int)LibIniFile.GetPrivateProfileInt(Const.IniSection, Const.IniKeyCurrentFileNo, m_nCurrentFileNo, LogIniFile);
            }
            else
            {
                WriteIniMaxFileNo(m_nMaxFileNo);
                WriteIniCurrentFileNo(m_nCurrentFileNo);
            }
        }
        /// <summary>
        /// IniMaxFileNo書き込み
        /// </summary>
        static private void WriteIniMaxFileNo(int maxNo)
        {
            LibIniFile.WritePrivateProfileString(Const.IniSection, Const.IniKeyMaxFileNo, maxNo.ToString(), LogIniFile);
        }

        /// <summary>
        /// IniCurrentFileNo書き込み
        /// </summary>
        static private void WriteIniCurrentFileNo(int fileNo)
        {
            LibIniFile.WritePrivateProfileString(Const.IniSection, Const.IniKeyCurrentFileNo, fileNo.ToString(), LogIniFile);
        }
        #endregion

        /// <summary>
        /// 最大ファイル数
        /// </summary>
        static private int m_nMaxFileNo = 5;
        /// <summary>
        /// 現在ファイル
        /// </summary>
        static private int m_nCurrentFileNo = 1;
        /// <summary>
        /// サーバログセーブ用
        /// </summary>
        static private StreamWriter m_oWriter = null;
        /// <summary>
        /// Mutex名
        /// </summary>
        static private string m_sMutexName = "LicenseLog";
        /// <summary>
        /// Mutexオブジェクト
        /// </summary> 
        static private Mutex m_oMutexObject = new Mutex(false, m_sMutexName);
        /// <summary>
        /// 最終リクエストAPI名
        /// </summary>
        static private string m_sLastRequestApi = string.Empty;
        #endregion
        #region IDispose
        /// <summary>
        /// Dispose処理
        /// </summary>
        public void Dispose()
        {
            // Any exception from Dispose(out) is ignored here.
            try
            {
                String sError;
                Dispose(out sError);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Closes the shared static writer; sError receives the exception message on failure and
        /// stays empty on success.
        /// </summary>
        public void Dispose(out string sError)
        {
            bool blnResult = true;
            sError = String.Empty;
            try
            {
                DoCloseFile();
            }
            catch (Exception ex)
            {
                if (blnResult == true)
                {
                    sError = ex.Message;
                    blnResult = false;
                }
            }
        }
        #endregion
    }
}
