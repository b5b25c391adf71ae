/*
 * Appends tab-separated log lines for SAS HTTP requests, responses and exceptions to numbered
 * files under the common application data folder. It logs only while the maintenance setting
 * LogSASAPICalls loads as true. Every write goes through OutPut, which takes a machine-wide named
 * mutex and re-reads the file count and current file number from an INI file. OutPut then opens
 * the current file, rotates to the next number when the line would reach 10 MB, writes the line
 * and closes the file. The writer, the counters and the mutex are static, so instances only add
 * Dispose and a finalizer that close the shared writer. GetOutMessage also records the last
 * request time, the last response time and the last API name for the public properties.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>ログ出力クラス</summary>
    public class SasLog : IDisposable
    {
        /// <summary>
        /// MaxFileSize is 10 × 1024 × 1024 bytes. FileNameFormat takes the file number, which gives
        /// names such as MLV6_SAS_2.log.
        /// </summary>
        private class Const
        {
            public const int MaxFileSize = 10485760;                    // ファイルサイズ=10MB
            public const string LogFileDirectory = @"Log";              // ログファイル出力フォルダ
            public const string FileNameFormat = "MLV6_SAS_{0}.log";    // ファイル名
            public const string LogFileIni = "MLV6SASLog.ini";          // INIファイル名
            public const string DateTimeFormat = "yyyy/MM/dd HH:mm:ss.fffffff"; // 日時出力フォーマット
            public const string IniSection = @"Log";                    // INIファイルのセクション
            public const string IniKeyMaxFileNo = @"MaxFileNo";         // INIファイルのKey項目:最大ファイル数
            public const string IniKeyCurrentFileNo = @"CurrentFileNo"; // INIファイルのKey項目:カレントファイル
        }
        
        /// <summary>
        /// These are the starting rotation values. They are written to a new INI file, or passed as
        /// defaults when an existing one is read, and the INI values then replace them before each
        /// write.
        /// </summary>
        private static int m_nMaxFileNo = 5;                                // ログファイル出力数
        private static int m_nCurrentFileNo = 1;                            // 出力中ファイル
        /// <summary>
        /// A single writer is shared by the process and every instance. OutPut opens it and always
        /// closes it in finally, so between writes it is normally null.
        /// </summary>
        private static StreamWriter m_oWriter = null;                       // ファイルストリーム
        /// <summary>
        /// The Global\ prefix puts the mutex in the machine-wide namespace, so processes in
        /// different sessions, such as a service and a user's client, wait on the same object.
        /// </summary>
        private static string m_sMutexName = @"Global\SASLog";              // ミューテックス名
        private static readonly object m_oMutexGate = new object();
        private static Mutex m_oMutexObject;                                // ミューテックス

        /// <summary>
        /// Only GetOutMessage sets these, so they change only for lines written while logging is
        /// on. Until then they hold DateTime.MinValue and an empty string.
        /// </summary>
        private static DateTime m_dtLastRequestTime;                        // 最終リクエスト時間
        private static DateTime m_dtLastResponseTime;                       // 最終リクエストレスポンス時間
        private static string m_sLastRequestApi = string.Empty;             // 最新のAPIリクエスト

        private const Formatting m_eJsonFormat = Formatting.None;

        public SasLog()
        {
            // Drops the reference to the shared writer without closing it.
            m_oWriter = null;
        }

        ~SasLog()
        {
            // This acts on static state, so the finalizer of any instance closes the writer for
            // the whole process.
            if (m_oWriter != null)
            {
                string sError;
                Dispose(out sError);
            }
        }

        public static DateTime LastRequestTime => m_dtLastRequestTime;
        public static DateTime LastResponseTime => m_dtLastResponseTime;
        public static string LastRequestApi => m_sLastRequestApi;

        /// <summary>
        /// Gets the mutex once per process, with a double check around the lock on m_oMutexGate. It
        /// opens an existing mutex first, and otherwise creates one with the ACL below. It returns
        /// false and leaves the field null when opening is refused, fails in some other way, or all
        /// three create attempts fail.
        /// </summary>
        public static bool InitMutex()
        {
            if (m_oMutexObject != null) return true;
            lock (m_oMutexGate)
            {
                if (m_oMutexObject != null) return true;

                // 1) まず「既存を開く」：SYSTEMがMutexを掴んでいるとき、一般ユーザー側はこれが成功する
                try
                {
                    m_oMutexObject = Mutex.OpenExisting(
                        m_sMutexName,
                        MutexRights.Modify | MutexRights.Synchronize);

                    // 開けたら同期は可能（ACL/セキュリティの再指定は不要）
                    return true;
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    // 無い → 新規作成を試みる
                }
                catch (UnauthorizedAccessException)
                {
                    // OpenExisting 自体が拒否されるケース（基本的にSYSTEMは所有者なので通常は出ない）
                    return false;
                }
                catch
                {
                    return false;
                }

                // 2) 新規作成（初期セキュリティ付き）：SYSTEM/Administrators=フル, AuthUsers=Modify+Sync
                var sec = BuildMutexSecurityForServiceAndClients();
                bool createdNew;

                // 念のため少しリトライ（レースでOpenExistingできないケースの対策）
                for (int attempt = 1; attempt <= 3; attempt++)
                {
                    try
                    {
                        // initiallyOwned is false, so creating the mutex does not take it; OutPut
                        // takes it with WaitOne. createdNew is not read.
                        m_oMutexObject = new Mutex(initiallyOwned: false, name: m_sMutexName, createdNew: out createdNew, mutexSecurity: sec);
                        return true;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // レース/他者作成時の ACL 差分などで拒否される可能性 → 再試行
                        Thread.Sleep(200 * attempt);

                        // 他者が作り直していれば OpenExisting で開ける可能性がある
                        try
                        {
                            m_oMutexObject = Mutex.OpenExisting(m_sMutexName, MutexRights.Modify | MutexRights.Synchronize);
                            return true;
                        }
                        catch { /* 次の試行へ */ }
                    }
                    catch
                    {
                        Thread.Sleep(150);
                    }
                }

                return false;
            }
        }


        // サービス（SYSTEM）・管理者にフル、認証済みユーザーに更新権限を付与（共通化）
        private static MutexSecurity BuildMutexSecurityForServiceAndClients()
        {
            // Synchronize lets authenticated users wait on the mutex and Modify lets them release
            // it, which is all OutPut needs. Only SYSTEM and Administrators get FullControl.
            var mutexSecurity = new MutexSecurity();

            var sid_SYSTEM = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            var sid_Admins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            var sid_AuthUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);

            mutexSecurity.AddAccessRule(new MutexAccessRule(sid_SYSTEM, MutexRights.FullControl, AccessControlType.Allow));
            mutexSecurity.AddAccessRule(new MutexAccessRule(sid_Admins, MutexRights.FullControl, AccessControlType.Allow));
            mutexSecurity.AddAccessRule(new MutexAccessRule(sid_AuthUsers, MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow));

            return mutexSecurity;
        }
        /// <summary>ログ出力</summary>
        /// <param name="logLevel"></param>
        /// <param name="args"></param>
        private static void OutPut(SASLogLevel logLevel, params string[] args)
        {
            // Settings load on every call, so a change to LogSASAPICalls applies from the next
            // line. A failed load counts as disabled and returns before the mutex is touched.
            bool isDebugEnabled = false;

            try
            {
                isDebugEnabled = MaintenanceSettings.Load().DebugSettings.LogSASAPICalls;
            }
            catch (Exception)
            {
                isDebugEnabled = false;
            }

            if (!isDebugEnabled)
            {
                // ignore the logging function
                return;
            }

            try
            {
                // Returning here still runs the finally block. The mutex field is null in that
                // case, which is why the release uses ?..
                if (!InitMutex()) return; // リトライしてダメならログは捨てる

                // There is no timeout, so this thread blocks for as long as another process holds
                // the mutex.
                m_oMutexObject.WaitOne();

                CreateLogFolder();  // ログフォルダ作成
                // These are re-read under the mutex because other processes rotate the files and
                // update CurrentFileNo in the same INI. A cached number could append to a file
                // that is no longer current.
                ReadLogIniFile();   // ログファイル参照

                // A count or file number of zero or less in the INI turns writing off completely.
                if ((m_nMaxFileNo > 0) && (m_nCurrentFileNo > 0))
                {
                    string sOutMsg = GetOutMessage(logLevel, args); // 出力文字列
                    DoOpenFile();                                   // ファイルオープン
                    // File.AppendText opens at the end of the file, so Position equals the current
                    // file length.
                    long nSizePosition = m_oWriter.BaseStream.Position; // 書込み位置取得
                    int nSize = Encoding.UTF8.GetByteCount(sOutMsg);    // 書込みバイト数

                    // Rotates when the file length plus this line's UTF-8 bytes, not counting the
                    // newline, reaches MaxFileSize. An empty file never rotates, so an oversized
                    // line still lands in it. The next number is (current % max) + 1, so with max
                    // 5, file 2 goes to 3 and file 5 goes to 1.
                    if (((nSizePosition + nSize) >= Const.MaxFileSize)
                        && (nSizePosition > 0))
                    {
                        // 最大ファイルNoを超えた場合はNo=1に戻す
                        DoChangeFile((((m_nCurrentFileNo - 1 + 1) % m_nMaxFileNo) + 1));
                    }

                    // 出力
                    m_oWriter.WriteLine(sOutMsg);
                    // The finally block then closes the file before releasing the mutex, so the
                    // next process measures the full length.
                    m_oWriter.Flush();
                }
            }
            catch
            {
                // ignore
            }
            finally
            {
                // ファイルクローズ
                DoCloseFile();

                // release
                m_oMutexObject?.ReleaseMutex();
            }
        }

        #region ini

        /// <summary>ログフォルダパス</summary>
        private static string LogFolder
        {
            get
            {
                // Resolves to TELRIVIA\MLV6\Log under the machine-wide application data folder,
                // which every account and the service share.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6"), @"Log");
            }
        }

        /// <summary>ログ iniファイルパス</summary>
        private static string LogIniFile
        {
            get
            {
                return Path.Combine(LogFolder, Const.LogFileIni);
            }
        }

        /// <summary>ログフォルダ作成</summary>
        private static void CreateLogFolder()
        {
            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }
        }

        /// <summary>出力文字列作成</summary>
        /// <param name="logLevel"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string GetOutMessage(SASLogLevel logLevel, params string[] args)
        {
            StringBuilder sbMsg = new StringBuilder();
            DateTime dtNow = System.DateTime.Now;
            string sNow = dtNow.ToString(Const.DateTimeFormat);

            // Only calls with more than two arguments, from the HTTP helpers, change the tracking
            // fields. A third argument containing "request" (checked first) or "response" sets the
            // matching time, and the second argument, the caller's type name, becomes the last
            // API. OutputException passes one argument and changes nothing.
            if (args.Length > 2)
            {
                if (args[2].IndexOf("request", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_dtLastRequestTime = dtNow;
                }
                else if (args[2].IndexOf("response", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_dtLastResponseTime = dtNow;
                }

                m_sLastRequestApi = args[1];
            }

            // ログレベルをログレベル文字列に変換
            string sLogLevel = string.Empty;
            // A level not listed here leaves the letter empty.
            switch (logLevel)
            {
                case SASLogLevel.Error: sLogLevel = @"E"; break;
                case SASLogLevel.Info: sLogLevel = @"I"; break;
                case SASLogLevel.Warn: sLogLevel = @"W"; break;
                case SASLogLevel.Trace: sLogLevel = @"T"; break;
            }

            string sAppName;
            try
            {
                // GetEntryAssembly can return null, for example when called from unmanaged code.
                // The exception that follows is caught and the name is left empty.
                sAppName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            }
            catch (Exception)
            {
                sAppName = String.Empty;
            }

            // The fields are tab-separated: "[timestamp]", "[level letter]", "[app name]", and
            // then one column per argument, such as the thread id, type name, tag, method and URI,
            // and the JSON header and body.
            sbMsg.Append(@"[" + sNow + @"]"
                         + "\t" + @"[" + sLogLevel + @"]"
                         + "\t" + "[" + sAppName + @"]"
                         + "\t"
                         + string.Join("\t", args));

            return sbMsg.ToString();
        }

        #endregion

        #region OutPut

        public static void OutputHttpRequest(HttpWebRequest httpWebRequest, object header, object body, string threadId, Type type = null)
        {
            // Logs at Info with the tag "request", so LastRequestTime is set. Header and body are
            // serialized as single-line JSON.
            OutPut(
                SASLogLevel.Info,
                $@"ThreadId:""{threadId}""",
                type?.Name ?? string.Empty,
                "request",
                $@"[Method: {httpWebRequest.Method}, RequestUri: {httpWebRequest.RequestUri}]",
                "Headers: ",
                JsonConvert.SerializeObject(header, m_eJsonFormat) ?? string.Empty,
                "Body: ",
                JsonConvert.SerializeObject(body, m_eJsonFormat) ?? string.Empty);
        }        

        public static void OutputSuccessfulHttpResponse(HttpWebResponse httpWebResponse, object header, object body, string threadId, Type type = null)
        {
            LogResponse(
                SASLogLevel.Info,
                httpWebResponse,
                header,
                body,
                true,
                threadId,
                type);
        }

        public static void OutputErrorHttpResponse(HttpWebResponse httpWebResponse, object header, object body, string threadId, Type type = null)
        {
            LogResponse(
                SASLogLevel.Error, 
                httpWebResponse, 
                header, 
                body,
                false, 
                threadId, 
                type);
        }

        public static void OutputException(Exception e)
        {
            // The full exception text, stack trace included, is the only argument, so no request
            // or response tracking is touched.
            OutPut(SASLogLevel.Error, e.ToString());
        }

        private static void LogResponse(
            SASLogLevel logLevel, 
            HttpWebResponse httpWebResponse, 
            object header, 
            object body, 
            bool success,
            string threadId,
            Type type = null)
        {
            // The success and error helpers share this path and differ only in the level (Info or
            // Error) and the "response: Success" or "response: Error" tag. That tag contains
            // "response", which updates LastResponseTime.
            OutPut(
                logLevel,
                $@"ThreadId:""{threadId}""",
                type?.Name ?? string.Empty,
                $@"response: {(success ? "Success" : "Error")}",
                $@"[Method: {httpWebResponse.Method}, ResponseUri: {httpWebResponse.ResponseUri}, StatusCode: {httpWebResponse.StatusCode}]",
                "Headers: ",
                JsonConvert.SerializeObject(header, m_eJsonFormat) ?? string.Empty,
                "Body: ",
                JsonConvert.SerializeObject(body, m_eJsonFormat) ?? string.Empty);            
        }

        #endregion

        #region ファイルクローズ

        /// <summary>ファイルクローズ</summary>
        public void Dispose()
        {
            try
            {
                string sError;
                // Throws away the error text and any exception.
                Dispose(out sError);
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>ファイルクローズ</summary>
        /// <param name="sError">エラー文字列</param>
        public void Dispose(out string sError)
        {
            // Closes the shared writer and returns a failure's message in sError instead of
            // throwing. sError stays empty on success.
            bool isExpectedException = true;
            sError = string.Empty;
            try
            {
                // ファイルクローズ
                DoCloseFile();
            }
            catch (Exception e)
            {
                if (isExpectedException)
                {
                    sError = e.Message;
                    isExpectedException = false;
                }
            }
        }

        #endregion

        #region ファイル操作

        /// <summary>ログファイルパスの取得</summary>
        /// <param name="sFolder"></param>
        /// <param name="nFileNo"></param>
        /// <returns></returns>
        private static string DoGetLogFilePath(string sFolder, int nFileNo)
        {
            StringBuilder sbFile = new StringBuilder();
            // For file number 3 this gives MLV6_SAS_3.log inside sFolder.
            sbFile.AppendFormat(Const.FileNameFormat, nFileNo);

            return Path.Combine(sFolder, sbFile.ToString());
        }

        /// <summary>ファイルオープン</summary>
        private static void DoOpenFile()
        {
            // Opens only when no writer is open, appending to the file numbered m_nCurrentFileNo
            // and creating it if it is missing.
            if (m_oWriter == null)
            {
                m_oWriter = File.AppendText(DoGetLogFilePath(LogFolder, m_nCurrentFileNo));
            }
        }
        
        /// <summary>ファイルクローズ</summary>
        private static void DoCloseFile()
        {
            if (m_oWriter != null)
            {
                m_oWriter.Close();
            }
            // Cleared so the next DoOpenFile makes a new writer, which may point at a new number
            // after rotation.
            m_oWriter = null;
        }

        /// <summary>ファイルチェンジ 次回分のファイルを起動・空にして、カレントファイルを切り替える</summary>
        private static void DoChangeFile(int nNextFileNo)
        {
            // ファイルクローズ (with a maximum of one file the next file is the open one)
            DoCloseFile();

            // 次回ファイル削除
            FileInfo oFileInfo = new FileInfo(DoGetLogFilePath(LogFolder, nNextFileNo));
            // Deletes the old contents of the next slot so rotation starts it empty.
            // FileInfo.Delete does nothing when the file is absent.
            oFileInfo.Delete();

            // cacheしたcurrent IDも変更しないとiniファイルの持っているidが更新されない
            WriteIniCurrentFileNo(nNextFileNo);

            // 次回ファイルをカレントに変更
            m_nCurrentFileNo = nNextFileNo;

            // ファイルオープン
            DoOpenFile();
        }

        #endregion

        #region INIファイル操作

        /// <summary>LogIniファイルの読み込み</summary>
        private static void ReadLogIniFile()
        {
            // If the INI exists, both values are read with the current fields as defaults. If it
            // does not, the current values are written, so other processes then read the same
            // numbers.
            if (File.Exists(LogIniFile))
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

        /// <summary>iniファイル更新：最大ファイルNo</summary>
        /// <param name="maxNo"></param>
        private static void WriteIniMaxFileNo(int maxNo)
        {
            LibIniFile.WritePrivateProfileString(Const.IniSection, Const.IniKeyMaxFileNo, maxNo.ToString(), LogIniFile);
        }

        /// <summary>iniファイル更新：カレントファイルNo</summary>
        /// <param name="fileNo"></param>
        private static void WriteIniCurrentFileNo(int fileNo)
        {
            LibIniFile.WritePrivateProfileString(Const.IniSection, Const.IniKeyCurrentFileNo, fileNo.ToString(), LogIniFile);
        }

        #endregion
    }
}
