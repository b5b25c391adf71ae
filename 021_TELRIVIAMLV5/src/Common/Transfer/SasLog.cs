/*
 * Appends tab-separated log lines for HTTP requests, responses and exceptions to a small ring of
 * files under the common application data folder. Processes share those files through the named
 * mutex Global\SASLog. Each write takes the mutex, rereads the file count and current file number
 * from an ini file in the same folder, and opens the current file. It moves to the next file if
 * the line would bring the file to 10 MB, appends, and closes the file before releasing the mutex.
 * Headers and bodies are JSON-serialized with password, token and authorization values masked, and
 * written request or response lines update static last-request/response time and API name values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELRIVIA.MLV5.Common.App.Data;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// All logging state and methods are static; an instance only has Dispose and a finalizer, and
    /// both close the shared static writer rather than one of their own.
    /// </summary>
    public class SasLog : IDisposable
    {
        #region "Constant"
        private class Const
        {
            /// <summary>
            /// 10 × 1024 × 1024 = 10485760 bytes; the current file is changed once a write would
            /// bring it to this size.
            /// </summary>
            public const int MaxFileSize = 10485760;

            public const string LogFileDirectory = "Log";
            /// <summary>
            /// {0} is the file number, so with the default count of 5 the ring is MLV6_SAS_1.log
            /// through MLV6_SAS_5.log.
            /// </summary>
            public const string FileNameFormat = "MLV6_SAS_{0}.log";
            public const string LogFileIni = "MLV6SASLog.ini";
            /// <summary>
            /// Seven f's give 100-nanosecond fractions, so lines written within the same
            /// millisecond still get distinct times when the clock provides that resolution.
            /// </summary>
            public const string DateTimeFormat = "yyyy/MM/dd HH:mm:ss.fffffff";

            #region "Ini"
            public const string IniSection = "Log";

            #region "Key"

            public const string IniKeyMaxFileNo = "MaxFileNo";
            public const string IniKeyCurrentFileNo = "CurrentFileNo";


            #endregion

            #endregion
        }
        #endregion


        #region "Member"
        /// <summary>
        /// In-memory defaults. ReadLogIniFile overwrites them from the ini, passes them as
        /// fallbacks for missing keys, and writes them out when the ini doesn't exist.
        /// </summary>
        private static int m_nMaxFileNo = 5;
        private static int m_nCurrentFileNo = 1;
        /// <summary>
        /// One writer per process; OutPut opens it and closes it again within the same call, so
        /// between calls it is null.
        /// </summary>
        private static StreamWriter m_oWriter = null;

        const Newtonsoft.Json.Formatting m_eJsonFormat = Newtonsoft.Json.Formatting.None;

        /// <summary>
        /// The Global\ prefix puts the mutex in the machine-wide namespace, so processes in
        /// different Windows sessions, such as a service and a desktop app, serialize on the same
        /// mutex.
        /// </summary>
        static String m_sMutexName = @"Global\SASLog";
        static Mutex m_oMutexObject;
        /// <summary>
        /// Guards only the creation of m_oMutexObject within this process; the file writes
        /// themselves are serialized by the named mutex.
        /// </summary>
        private static readonly object m_oMutexGate = new object();
        /// <summary>
        /// Stay DateTime.MinValue until a request or response line is actually written; while
        /// logging is off they are not updated.
        /// </summary>
        private static DateTime m_dtLastRequestTime;
        private static DateTime m_dtLastResponseTime;
        private static string m_sLastRequestApi = string.Empty;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Resets the shared static writer field without closing it.
        /// </summary>
        public SasLog()
        {
            m_oWriter = null;
        }

        /// <summary>
        /// Closes the shared writer if it is still open when an instance is finalized; the error
        /// text from Dispose is ignored.
        /// </summary>
        ~SasLog()
        {
            if (m_oWriter != null)
            {
                string sError = "";
                Dispose(out sError);
            }
        }

        #endregion

        #region "Property"
        public static DateTime LastRequestTime
        {
            get { return m_dtLastRequestTime; }
        }
        
        public static DateTime LastResponseTime
        {
            get { return m_dtLastResponseTime; }
        }

        public static string LastRequestApi
        {
            get { return m_sLastRequestApi; }
        }
        #endregion



        /// <summary>
        /// Returns true once this process holds a handle to the shared mutex. It opens an existing
        /// one first, creates it with an explicit ACL otherwise, and returns false when neither
        /// works, which makes OutPut drop the line.
        /// </summary>
        public static bool InitMutex()
        {
            // Already created
            if (m_oMutexObject != null) return true;

            // Double-checked: the check above skips the lock once the mutex exists, and the check
            // inside catches another thread that created it while this one waited.
            lock (m_oMutexGate)
            {
                if (m_oMutexObject != null) return true;
                // 1) Try open existing
                try
                {
                    // Asks only for Modify and Synchronize, which WaitOne and ReleaseMutex need
                    // and which the ACL below grants Authenticated Users, so a non-admin process
                    // can attach to a mutex another account created.
                    m_oMutexObject = Mutex.OpenExisting(m_sMutexName, MutexRights.Modify | MutexRights.Synchronize);
                    return true;
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    // not exist
                }
                catch (UnauthorizedAccessException)
                {
                    // Exists but access is denied
                    return false;
                }
                catch
                {
                    // Any other failure gives up at once without trying to create the mutex.
                    return false;
                }

                // 2) Try create with security for both service and app
                var mutexSec = BuildMutexSecurityForServiceAndClients();
                // Up to three create attempts. An UnauthorizedAccessException, which the
                // constructor throws when the mutex already exists with security this account
                // can't fully use, waits 200, 400, then 600 ms before trying to open it instead.
                // Any other failure waits a fixed 150 ms.
                for (int attempt = 1; attempt <= 3; attempt++)
                {
                    try
                    {
                        // initiallyOwned is false, so creating the mutex doesn't take it; the
                        // created flag is discarded because the handle is usable either way.
                        m_oMutexObject = new Mutex(false, m_sMutexName, out _, mutexSec);
                        return true;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        Thread.Sleep(200 * attempt);
                        try
                        {
                            m_oMutexObject = Mutex.OpenExisting(m_sMutexName, MutexRights.Modify | MutexRights.Synchronize);
                            return true; // log could be created without security by service but just attach
                        }
                        catch { /* retry */ }
                    }
                    catch
                    {
                        Thread.Sleep(150);
                    }
                }
                // 3) Could not get
                return false;
            }
        }

        /// <summary>
        /// Builds the ACL used when this process is the one creating the mutex, so other accounts
        /// can still open it with the rights requested above.
        /// </summary>
        static MutexSecurity BuildMutexSecurityForServiceAndClients()
        {
            var ms = new MutexSecurity();

            // SYSTEM full control
            var sidSystem = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            // Administrators : full control
            var sidAdmins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            // Authenticated Users : SYNCHRONIZE + MODIFY
            var sidAuthUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);

            ms.AddAccessRule(new MutexAccessRule(sidSystem, MutexRights.FullControl, AccessControlType.Allow));
            ms.AddAccessRule(new MutexAccessRule(sidAdmins, MutexRights.FullControl, AccessControlType.Allow));
            // Authenticated Users get just the rights to wait on and release the mutex, not full
            // control.
            ms.AddAccessRule(new MutexAccessRule(sidAuthUsers, MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow));

            return ms;
        }

        /// <summary>
        /// Writes one log line only when LogSASAPICalls is on (in the settings, or as the program set it
        /// through SasManager); any failure, including reading the
        /// settings, drops the line without throwing.
        /// </summary>
        private static void OutPut(SASLogLevel logLevel, params string[] args)
        {
            bool isOutput;
            try
            {
                // The SasManager flag is checked first, so the settings are loaded only when it is
                // false; if loading throws, this line is not logged.
                isOutput = SasManager.Instance.LogOutputEnabled || MaintenanceSettings.Load().DebugSettings.LogSASAPICalls;
            }
            catch (Exception)
            {
                isOutput = false;
            }

            if (!isOutput)
            {

                return;

            }

            try
            {
                // InitMutex leaves m_oMutexObject null whenever it returns false, so the finally
                // below skips ReleaseMutex for this early return.
                if (!InitMutex()) return;

                // Waits without a timeout. Everything up to the finally runs while this process
                // holds the mutex, so the ini read, the file change and the append act as one step
                // across processes.
                m_oMutexObject.WaitOne();

                CreateLogFolder();
                // The ini is reread for every line so that a file change made by another process
                // is seen before this one writes.
                ReadLogIniFile();

                // A count or current number of 0 or less in the ini turns writing off, though the
                // mutex is still taken and released.
                if (m_nMaxFileNo > 0 && m_nCurrentFileNo > 0)
                {

                    string sOutMessage = GetOutMessage(logLevel, args);

                    DoOpenFile();

                    // AppendText opens at the end of the file, so Position equals the current file
                    // size.
                    long currentFilePos = m_oWriter.BaseStream.Position;
                    int writeByteCount = System.Text.Encoding.UTF8.GetByteCount(sOutMessage);

                    // For example, at position 10485000 an 800-byte line gives 10485800 ≥
                    // 10485760, so the next file is used. The position > 0 test keeps an oversized
                    // first line in an empty file from causing a change. The newline added by
                    // WriteLine is not counted.
                    if ((currentFilePos + writeByteCount >= Const.MaxFileSize) && (currentFilePos > 0))
                    {
                        // (n - 1 + 1) % max + 1 reduces to n % max + 1, cycling 1..max: with max
                        // 5, file 3 moves to 4 and file 5 wraps to 1.
                        DoChangeFile((m_nCurrentFileNo - 1 + 1) % m_nMaxFileNo + 1);
                    }

                    m_oWriter.WriteLine(sOutMessage);
                    m_oWriter.Flush();
                }
            }

            catch
            {
                // Any failure while writing drops the line without throwing.
                return;
            }
            finally
            {
                // The file is closed on every call so another process can open it once the mutex
                // is released.
                DoCloseFile();
                if (m_oMutexObject != null) m_oMutexObject.ReleaseMutex();
            }
        }

        private static string LogFolder
        {
            // Resolves to a TELRIVIA\MLV6\Log folder under the all-users application data folder,
            // so every account and process writes to the same place.
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6"), Const.LogFileDirectory); }
        }
        private static string LogIniFile
        {
            get { return Path.Combine(LogFolder, Const.LogFileIni); }
        }

        private static void CreateLogFolder()
        {
            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }
        }

        /// <summary>
        /// Builds one line as "[time]\t[mark]\t[exe name]\t" followed by all args joined by tabs,
        /// for example
        /// "[&lt;time&gt;]\t[I]\t[MyApp]\tThreadId:"t1"\tPrintersRequest\trequest\t...".
        /// </summary>
        private static string GetOutMessage(SASLogLevel logLevel, params string[] args)
        {
            StringBuilder stringBuilder = new StringBuilder();

            DateTime dtOut = DateTime.Now;

            string sLogTime = dtOut.ToString(Const.DateTimeFormat);
            // Only calls with at least three args, the request and response loggers, touch the
            // timestamps; OutputException passes one. args[2] is "request" or "response:
            // Success/Error", and args[1] is the type name kept as LastRequestApi. The request
            // test comes first, which is safe since neither response text contains "request".
            if (args.Length > 2)
            {
                if (args[2].IndexOf("request", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_dtLastRequestTime = dtOut;
                }
                else if (args[2].IndexOf("response", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_dtLastResponseTime = dtOut;
                }
                m_sLastRequestApi = args[1];
            }

            string sLogMark = string.Empty;
            switch (logLevel)
            {
                case SASLogLevel.Error:
                    sLogMark = "E";
                    break;
                case SASLogLevel.Info:
                    sLogMark = "I";
                    break;
                case SASLogLevel.Warn:
                    sLogMark = "W";
                    break;
                case SASLogLevel.Trace:
                    sLogMark = "T";
                    break;
                // An unlisted level leaves the mark empty, giving "[]" in the line.
                default:
                    break;
            }

            string sFileName;
            try
            {
                // GetEntryAssembly can return null in some hosts, and then reading Location
                // throws; the catch leaves the name empty.
                sFileName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            }
            catch (Exception)
            {
                sFileName = string.Empty;
            }

            stringBuilder.Append("[" + sLogTime + "]\t[" + sLogMark + "]\t[" + sFileName + "]\t" + string.Join("\t", args));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Serializes to compact JSON, then masks sensitive values in a parsed copy before
        /// returning it as text.
        /// </summary>
        private static string SerializeForLog(object value)
        {
            string json = JsonConvert.SerializeObject(value, m_eJsonFormat);
            try
            {
                JToken token = JToken.Parse(json);
                if (token is JContainer container)
                {
                    // ToList takes a snapshot before values are replaced, so the tree isn't
                    // changed while being enumerated. Names match by lowercase substring at any
                    // depth, so "AccessToken", "access_token" and "Password" all become "***", and
                    // an object-valued match is replaced whole.
                    foreach (JProperty property in container.Descendants().OfType<JProperty>().ToList())
                    {
                        string name = property.Name.ToLowerInvariant();
                        if (name.Contains("password") || name.Contains("token") || name.Contains("authorization"))
                        {
                            property.Value = "***";
                        }
                    }
                }
                return token.ToString(m_eJsonFormat);
            }
            catch
            {
                // When parsing fails, the serialized text is returned as it came from JsonConvert.
                return json;
            }
        }


        /// <summary>
        /// Arg order matters to GetOutMessage: thread id first, the type name second, and "request"
        /// third.
        /// </summary>
        public static void OutputHttpRequest(HttpWebRequest httpWebRequest, object header, object body, string threadId, Type type = null)
        {
            OutPut(SASLogLevel.Info, $"ThreadId:\"{threadId}\"", type?.Name ?? "",
                                   $"request",
                                   $"[Method: {httpWebRequest.Method}, RequestUri: {httpWebRequest.RequestUri}]", "Headers: ", SerializeForLog(header) ?? "", "Body: ", SerializeForLog(body) ?? "");
        }


        public static void OutputSuccessfulHttpResponse(HttpWebResponse httpWebResponse, object header, object body, string threadId, Type type = null)
        {
            LogResponse(SASLogLevel.Info, httpWebResponse, header, body, true, threadId, type);
        }


        public static void OutputErrorHttpResponse(HttpWebResponse httpWebResponse, object header, object body, string threadId, Type type = null)
        {
            LogResponse(SASLogLevel.Error, httpWebResponse, header, body, false, threadId, type);
        }

        /// <summary>
        /// Passes a single arg, so the last request/response values are left untouched.
        /// </summary>
        public static void OutputException(Exception e)
        {
            OutPut(SASLogLevel.Error, e.ToString());
        }

        private static void LogResponse(SASLogLevel logLevel, HttpWebResponse httpWebResponse, object header, object body, bool success, string threadId, Type type = null)
        {
            OutPut(logLevel,
                    $"ThreadId:\"{threadId}\"", type?.Name ?? "",
                   $"response: " + (success ? "Success" : "Error"),
                   $"[Method: {httpWebResponse.Method}, ResponseUri: {httpWebResponse.ResponseUri}, StatusCode: {httpWebResponse.StatusCode}]",
                   "Headers: ",
                   SerializeForLog(header) ?? "",
                   "Body: ",
                   SerializeForLog(body) ?? ""
            );
        }

        #region "Log file"

        /// <summary>
        /// For example, number 3 gives MLV6_SAS_3.log inside sFolder.
        /// </summary>
        private static string DoGetLogFilePath(string sFolder, int nFileNo)
        {
            StringBuilder oStringBuilder = new StringBuilder();
            oStringBuilder.AppendFormat(Const.FileNameFormat, nFileNo);
            return Path.Combine(sFolder, oStringBuilder.ToString());
        }

        /// <summary>
        /// Opens only when no writer exists; AppendText creates the file if it is missing and
        /// otherwise appends.
        /// </summary>
        private static void DoOpenFile()
        {
            if (m_oWriter == null)
            {
                m_oWriter = System.IO.File.AppendText(DoGetLogFilePath(LogFolder, m_nCurrentFileNo));
            }
        }

        private static void DoCloseFile()
        {
            if (m_oWriter != null) m_oWriter.Close();
            m_oWriter = null;
        }

        private static void DoChangeFile(int nNextFileNo)
        {
            FileInfo oFileInfo;

            // Closed before the delete: with a maximum of one file the target is the open file.
            DoCloseFile();
            oFileInfo = new FileInfo(DoGetLogFilePath(LogFolder, nNextFileNo));
            // FileInfo.Delete doesn't throw when the file is absent, so the first pass through the
            // ring works. Deleting makes the next file start empty instead of appending to its old
            // lines.
            oFileInfo.Delete();

            // The ini is updated before the in-memory number so other processes pick up the new
            // file on their next ReadLogIniFile.
            WriteIniCurrentFileNo(nNextFileNo);
            m_nCurrentFileNo = nNextFileNo;
            DoOpenFile();
        }

        #endregion

        #region "Log ini File"

        /// <summary>
        /// Takes the count and current number from the ini when it exists, with the in-memory
        /// values as fallbacks for missing keys; otherwise writes those values out to create it.
        /// </summary>
        private static void ReadLogIniFile()
        {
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

        private static void WriteIniMaxFileNo(int maxNo)
        {
            LibIniFile.WritePrivateProfileString(Const.IniSection, Const.IniKeyMaxFileNo, maxNo.ToString(), LogIniFile);
        }

        private static void WriteIniCurrentFileNo(int fileNo)
        {
            LibIniFile.WritePrivateProfileString(Const.IniSection, Const.IniKeyCurrentFileNo, fileNo.ToString(), LogIniFile);
        }



        #endregion

        #region "IDisposable"
        public void Dispose()
        {
            try
            {
                string sError = "";
                Dispose(out sError);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes the shared static writer; sError receives the exception message if closing fails
        /// and is empty otherwise.
        /// </summary>
        public void Dispose(out string sError)
        {
            bool bErrorFlag = true;
            sError = string.Empty;

            try
            {
                DoCloseFile();
            }
            catch (Exception x)
            {
                if (bErrorFlag)
                {
                    sError = x.Message;
                    bErrorFlag = false;
                }
            }
        }

        #endregion
    }
}
