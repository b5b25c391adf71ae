/*
 * Manager is the spooler application's central object. It sets the application type and string
 * resources, then lets startup code read the command line, where "/jw" asks for a printer's job
 * window and "/ti" asks for a task-tray icon. CheckCommandLineFunction turns the raw arguments
 * into one argument string: space separated for "/jw" and "<-->" separated for "/ti".
 * GetDeviceIdArg, GetDeviceNameArg and GetTasktrayArg split those formats back into values. It
 * also keeps the list of printers shown in the tray, persists the last group filter as XML in the
 * data folder, creates shortcuts that relaunch the program with "/jw", maps printer-operation
 * failures to user messages and opens one property window per printer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLCloudPrintSpooler.App.Data;
using TELRIVIA.MLV5.MLCloudPrintSpooler.App.UI.Dialog;
using TELRIVIA.MLV5.MLCloudPrintSpooler.App.UI.TaskTray;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App
{
    /// <summary>
    /// Derives from the common ManagerBase, whose DataFolder, HandleException, GetString,
    /// MainWindow and Name members are used throughout this class.
    /// </summary>
    public class Manager : Common.App.ManagerBase
    {
        #region member

        /// <summary>
        /// Current application status; it is only changed through UpdateAppicationStatus and read
        /// through ApplicationStatus.
        /// </summary>
        private EnumApplicationStatus m_eApplicationStatus;

        private static bool m_bIsJobWindow = false;

        /// <summary>
        /// 二重起動時に引数を転送するウィンドウメッセージ
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        #endregion

        #region 定数定義

        /// <summary>
        /// Command-line flags, separators and resource keys shared by the parsing and error-message
        /// methods below.
        /// </summary>
        private class Const
        {
            public struct Command
            {
                /// <summary>
                /// Flag that selects the job window; CreateShortcut writes it into shortcut
                /// arguments, and CheckCommandLineArgs recognises an entry only when it equals this
                /// text exactly.
                /// </summary>
                public const string CmdParamJobWindow = "/jw";
                /// <summary>
                /// Flag that selects a task-tray icon; on the command line it must be followed by
                /// printer ID, printer name and request ID.
                /// </summary>
                public const string CmdParamTaskTrayIcon = "/ti";
                public const string MsgParamMainWindowOpne = "mwo";
                /// <summary>
                /// Separator between the fields of the tray argument string; GetTasktrayArg splits
                /// on it instead of on spaces, so a printer name with spaces stays in one field.
                /// </summary>
                public const string DelimiterTaskTrayIcon = "<-->";
            }

            /// <summary>
            /// Keys looked up with GetString in GetOperationErrorMessageString.
            /// </summary>
            public struct ResourceKeys
            {
                public struct OperationError
                {
                    public const string UnconnectedNetwork = "Message.OperationError.UnconnectedNetwork";
                    public const string UnconnectedServer = "Message.OperationError.UnconnectedServer";
                    public const string Unauthenticated = "Message.OperationError.Unauthenticated";
                }
                /// <summary>
                /// Operation names that are inserted into the operation error messages.
                /// </summary>
                public struct OperationName
                {
                    public const string CancelJobs = "Context.CancelJobs";
                    public const string PausePrinting = "Context.PausePrinting";
                    public const string ResumePrinting = "Context.ResumePrinting";
                }
            }
        }
        #endregion

        #region プロパティ
        public EnumApplicationStatus ApplicationStatus
        {
            get { return m_eApplicationStatus; }
        }

        /// <summary>
        /// Starts at -1 and is only exposed through DeviceId.
        /// </summary>
        private int m_nDeviceId = -1;
        public int DeviceId
        {
            get { return m_nDeviceId; }
        }

        /// <summary>
        /// ジョブウィンドウ起動判定
        /// true：起動
        /// false：起動していない
        /// </summary>
        public static bool IsJobWindow
        {
            get { return m_bIsJobWindow; }
        }

        private TaskTrayIconView m_oTaskTrayIconView;
        public TaskTrayIconView TaskTrayIcon
        {
            get
            {
                // Created lazily on first read, so every access through this property returns a
                // view, never null.
                if (m_oTaskTrayIconView == null)
                {
                    m_oTaskTrayIconView = new TaskTrayIconView();
                }
                return m_oTaskTrayIconView;
            }
            // Ignores the assigned value and always clears the field, so the next read of
            // TaskTrayIcon builds a new view; ClearTaskTrayIcon relies on this.
            private set
            {
                m_oTaskTrayIconView = null;
            }
        }

        /// <summary>
        /// Holds at most one entry per combination of device ID, account name and request ID, as
        /// kept by AddTasktrayPrintData, RemoveTasktrayPrintData and
        /// ChangeAccountNameTasktrayPrintData.
        /// </summary>
        private List<TasktrayPrintData> m_lstTasktrayPrintData = new List<TasktrayPrintData>();
        /// <summary>
        /// タスクトレイを表示するプリンタ一覧
        /// </summary>
        public List<TasktrayPrintData> LstTasktrayPrintData
        {
            get { return m_lstTasktrayPrintData; }
        }

        /// <summary>
        /// Stays null until a caller sets it or LoadLastGroupFilter reads it from disk;
        /// SaveLastGroupFilter writes nothing while it is null.
        /// </summary>
        private GroupFilterItem m_oLastGroupFilter = null;
        public GroupFilterItem LastGroupFilter
        {
            get { return m_oLastGroupFilter; }
            set
            {
                m_oLastGroupFilter = value;
            }
        }

        /// <summary>
        /// 最終フィルタ設定ファイルのパス
        /// </summary>
        private string LastGroupFilterPath
        {
            // The file lives in the base data folder, so loading and saving always use the same
            // location.
            get { return Path.Combine(Common.App.ManagerBase.DataFolder, "MLCloudPrintSpooler.LastGroupFilter.xml"); }
        }

        #endregion

        #region コンストラクタ
        public Manager()
        {
            // The constructor does no other setup than this and the resource registration;
            // Initialize only runs the base initialisation.
            this.ApplicationType = EnumApplicationType.MLCloudPrintSpooler;

            //リソースファイル設定
            FrameworkElement oUiRoot = new FrameworkElement();
            // The string dictionary is loaded into an element created only to carry it, and that
            // element is handed to the base class.
            oUiRoot.Resources = LibResource.GetDictionary("App/String.xaml");
            base.SetRecource(oUiRoot);
        }
        #endregion

        public override bool Initialize(out string sError)
        {
            // ベース処理
            sError = string.Empty;
            // The base failure message is passed out unchanged in sError.
            if (!base.Initialize(out sError))
            {
                return false;
            }

            return true;


        }

        /// <summary>
        /// アプリケーションステータスの更新
        /// </summary>
        /// <param name="eApplicationStatus"></param>
        public void UpdateAppicationStatus(EnumApplicationStatus eApplicationStatus)
        {
            // Only stores the value; nothing else reacts to the change here.
            this.m_eApplicationStatus = eApplicationStatus;
        }

        #region 起動前確認

        /// <summary>
        /// 最終フィルタ設定の取得
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool LoadLastGroupFilter(out string sError)
        {
            sError = string.Empty;
            try
            {
                // A missing file is not an error: the method succeeds and LastGroupFilter keeps
                // its current value, which is null unless already set.
                if (!System.IO.File.Exists(this.LastGroupFilterPath))
                {
                    return true;
                }

                using (FileStream oStream = new FileStream(this.LastGroupFilterPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(GroupFilterItem));
                    // The deserialized object replaces any filter already held; I/O and parse
                    // errors end in the catch, with their message in sError.
                    this.m_oLastGroupFilter = xmlSerializer.Deserialize(oStream) as GroupFilterItem;
                    return true;
                }

            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 最終フィルタ設定の保存
        /// </summary>
        /// <returns></returns>
        public bool SaveLastGroupFilter()
        {
            // With nothing to store, the call counts as success and any existing file is left as
            // it is.
            if (m_oLastGroupFilter == null)
            {
                return true;
            }

            try
            {
                string sDirPath = Path.GetDirectoryName(this.LastGroupFilterPath);
                if (!Directory.Exists(sDirPath))
                {
                    // Creates the data folder on first save, so opening the stream does not fail
                    // on a missing directory.
                    Common.File.Library.CreateFolder(sDirPath);
                }
                using (FileStream oStream = new FileStream(this.LastGroupFilterPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    string sError = "";
                    // A save result other than OK reports failure; the using block still closes
                    // the stream.
                    if (Common.File.Library.SaveFile(oStream, m_oLastGroupFilter, out sError) != EnumSaveResult.OK)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Unlike LoadLastGroupFilter, failures here are reported through HandleException
                // rather than returned as text.
                this.HandleException(ex, true);
                return false;
            }
        }
        /// <summary>
        /// コマンドライン引数にジョブウインドウまたはタスクトレイが設定されているかどうかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckCommandLineArgs(string sContainText, bool bShowMessage, string sArgments = null)
        {
            try
            {
                // sArgments is one space-separated string, such as the one
                // CheckCommandLineFunction builds. When it is null, the process arguments are used
                // instead, and their first entry is the program path.
                string[] sArgs = null;
                if (sArgments != null)
                {
                    sArgs = sArgments.Split(' ');
                }
                else
                {
                    sArgs = Environment.GetCommandLineArgs();
                }
                int nArgsCount = sArgs.Length;
                // With a single entry there is nothing after the program path, so the answer is
                // false; a passed string made of one token, such as "/jw" alone, also gives false.
                if (nArgsCount <= 1)
                {
                    return false;
                }
                for (int i = 0; i <= nArgsCount - 1; i++)
                {
                    // The Contains test only narrows the search; a match also needs the entry to
                    // be exactly "/jw" or "/ti", case-sensitive, so "/JW" or "/jw5" are not
                    // recognised.
                    if (sArgs[i].Contains(sContainText))
                    {
                        if (sArgs[i].Equals(Const.Command.CmdParamJobWindow) || sArgs[i].Equals(Const.Command.CmdParamTaskTrayIcon))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are shown only when requested but are always logged, and the method
                // then answers false.
                if (bShowMessage)
                {
                    MessageBoxBase.ShowErrorLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK, null, "#AppName#");
                }
                TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(ex);
            }
            return false;
        }

        /// <summary>
        /// ジョブウィンドウを起動するかどうかの確認
        /// </summary>
        /// <returns></returns>
        public bool CheckJobWindow()
        {
            bool bItemSelect = false;
            try
            {
                // True means a "/jw" entry is present in the process arguments; parsing failures
                // are shown as a message box inside CheckCommandLineArgs.
                if (Manager.CheckCommandLineArgs(Const.Command.CmdParamJobWindow, true))
                {
                    bItemSelect = true;
                }
                return bItemSelect;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK, null, "#AppName#");
            }
            return bItemSelect;
        }

        /// <summary>
        /// コマンドライン引数に開始機能が設定されているかどうかの確認
        /// </summary>
        /// <param name="bShowMessage">失敗時のメッセージ表示判定</param>
        /// <param name="sArgument">コマンドライン引数：設定なし=空</param>
        /// <param name="bMainWindowOpen">メインウィンドウ起動判定</param>
        /// <param name="bJobWindowOpen">ジョブウィンドウ起動判定</param>
        /// <param name="bTaskTrayView">タスクトレイ表示判定</param>
        /// <returns>成功：true 失敗：false</returns>
        public static bool CheckCommandLineFunction(bool bShowMessage, out string sArgument, out bool bMainWindowOpen, out bool bJobWindowOpen, out bool bTaskTrayView)
        {
            // All outputs start empty or false, so a failure partway through still leaves defined
            // values and a false result.
            bool bResult = false;
            sArgument = string.Empty;
            bMainWindowOpen = false;
            bJobWindowOpen = false;
            bTaskTrayView = false;

            try
            {
                string[] commandLineArgs = Environment.GetCommandLineArgs();

                // Both flags are checked, but the branches below give "/jw" precedence when both
                // are present.
                bJobWindowOpen = Manager.CheckCommandLineArgs(Const.Command.CmdParamJobWindow, bShowMessage);
                bTaskTrayView = Manager.CheckCommandLineArgs(Const.Command.CmdParamTaskTrayIcon, bShowMessage);
                // The main window is chosen only for a bare start: no flags, no further arguments,
                // and a program file named exactly "MLCloudPrintSpooler.exe", compared
                // case-sensitively on the last backslash-separated segment.
                if (bJobWindowOpen == false && bTaskTrayView == false && commandLineArgs.Length == 1)
                {
                    string[] sCmdLineArray = commandLineArgs[0].Split(new char[] { '\\' });
                    bMainWindowOpen = string.Equals(sCmdLineArray[sCmdLineArray.Length - 1], "MLCloudPrintSpooler.exe");
                }

                if (bJobWindowOpen == true)
                {
                    sArgument = Const.Command.CmdParamJobWindow;
                    // This loop compares the flag ignoring case, while the detection above needed
                    // an exact match.
                    for (int i = 0; i < commandLineArgs.Length; i++)
                    {
                        if (string.Equals(commandLineArgs[i], sArgument, StringComparison.InvariantCultureIgnoreCase))
                        {
                            
                            //コマンド終了
                            if (i == commandLineArgs.Length - 1)
                            {
                                // With "/jw" as the last argument, sArgument stays just "/jw".
                                break;
                            }
                            
                            //プリンタ名/接続先
                            if (commandLineArgs.Length > i + 2)
                            {
                                // Example: arguments [exe, "/jw", "12", "Printer A"] give "/jw 12
                                // Printer A"; entries beyond the second value are ignored, and
                                // GetPrinterParm later splits this into at most three parts, so
                                // the name keeps its spaces.
                                sArgument += " " + commandLineArgs[i + 1] + " " + commandLineArgs[i + 2];
                                break;
                            }
                            
                            //プリンタ名
                            sArgument += " " + commandLineArgs[i + 1];
                            break;
                        }
                    }
                    // The job-window branch always reports success, even when no values follow the
                    // flag.
                    bResult = true;
                }
                else if (bTaskTrayView == true)
                {
                    sArgument = Const.Command.CmdParamTaskTrayIcon;
                    //コマンド起動時、プリンタIDとプリンタ名が連携されていることを確認
                    if (commandLineArgs.Length > 1)
                    {
                        for (int i = 0; i < commandLineArgs.Length; i++)
                        {
                            // Here the flag is found by a lower-cased Contains test, and the break
                            // means only the first matching entry is examined.
                            if (commandLineArgs[i].ToLower().Contains(Const.Command.CmdParamTaskTrayIcon) == true)
                            {
                                // Three values must follow the flag; example [exe, "/ti", "5",
                                // "Prn", "7"] has length 5 > 1 + 3 and gives
                                // "/ti<-->5<-->Prn<-->7".
                                if (commandLineArgs.Length > i + 3)
                                {                                //引数確認
                                    // A non-numeric printer ID or request ID throws, which the
                                    // catch turns into a false result, with sArgument left as
                                    // "/ti".
                                    int nPrinterId = int.Parse(commandLineArgs[i + 1]);
                                    string sPrinterName = commandLineArgs[i + 2];
                                    int nReqId = int.Parse(commandLineArgs[i + 3]);
                                    // Zero or negative IDs or an empty name leave bResult false,
                                    // although sArgument still holds "/ti".
                                    if (nPrinterId > 0 && !string.IsNullOrEmpty(sPrinterName) && nReqId > 0)
                                    {
                                        sArgument += Const.Command.DelimiterTaskTrayIcon + nPrinterId + Const.Command.DelimiterTaskTrayIcon + sPrinterName + Const.Command.DelimiterTaskTrayIcon + nReqId;
                                        bResult = true;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                else if (bMainWindowOpen == true)
                {
                    // The main-window case yields the message token rather than a command flag.
                    sArgument = Const.Command.MsgParamMainWindowOpne;
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are optionally shown and always logged; the result keeps whatever value
                // bResult had when the exception occurred.
                if (bShowMessage)
                {
                    MessageBoxBase.ShowErrorLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK, null, "#AppName#");
                }
                ExceptionLog.OutPut(ex);
            }
            return bResult;
        }

        /// <summary>
        /// コマンドライン引数からプリンタIDを取得
        /// </summary>
        /// <returns></returns>
        public int GetDeviceIdArg(string sArgments)
        {
            int nDeviceId = 0;
            // Example: "/jw 12 Printer A" gives "12" here; a missing or non-numeric value makes
            // int.Parse throw, which is handled, and the method returns 0.
            string sParm = this.GetPrinterParm(sArgments, 1);
            try
            {
                nDeviceId = int.Parse(sParm);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return 0;
            }
            return nDeviceId;
        }

        /// <summary>
        /// コマンドライン引数からプリンタ名を取得
        /// </summary>
        /// <returns></returns>
        public string GetDeviceNameArg(string sArgments)
        {
            // Example: "/jw 12 Printer A" returns "Printer A", because the third part keeps the
            // rest of the string; without a name the result is empty.
            return this.GetPrinterParm(sArgments, 2);
        }

        public TasktrayPrintData GetTasktrayArg(string sArgments)
        {
            // Null is returned for an empty string, a string without "/ti", too few fields, IDs
            // that are not positive, or an empty name.
            TasktrayPrintData cTasktrayPrintData = null;
            
            if (!string.IsNullOrEmpty(sArgments))
            {
                string[] stringSeparators = new string[] { Const.Command.DelimiterTaskTrayIcon };
                string[] sCommandLineArgs;
                // Splitting on "<-->" undoes the joining done in CheckCommandLineFunction; example
                // "/ti<-->5<-->Prn<-->7" gives ["/ti", "5", "Prn", "7"].
                sCommandLineArgs = sArgments.Split(stringSeparators, StringSplitOptions.None);

                try
                {
                    if (sCommandLineArgs.Length > 1)
                    {
                        for (int i = 0; i < sCommandLineArgs.Length; i++)
                        {
                            if (sCommandLineArgs[i].ToLower().Contains(Const.Command.CmdParamTaskTrayIcon) == true)
                            {
                                if (sCommandLineArgs.Length > i + 3)
                                {                                //引数確認
                                    // Parse errors go to HandleException, and the method then
                                    // returns null.
                                    int nPrinterId = int.Parse(sCommandLineArgs[i + 1]);
                                    string sPrinterName = sCommandLineArgs[i + 2];
                                    int nReqId = int.Parse(sCommandLineArgs[i + 3]);
                                    if (nPrinterId > 0 && !string.IsNullOrEmpty(sPrinterName) && nReqId > 0)
                                    {
                                        //引数を反映
                                        cTasktrayPrintData = new TasktrayPrintData(nPrinterId, sPrinterName, nReqId);
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
            return cTasktrayPrintData;
        }

        #endregion

        /// <summary>
        /// ショートカットの作成
        /// </summary>
        /// <param name="shortcutPath"></param>
        /// <param name="printerName"></param>
        /// <param name="deviceId"></param>
        public void CreateShortcut(string shortcutPath, string printerName, string deviceId)
        {
            try
            {
                // A missing name or ID is raised as an exception, so it is reported through
                // ShowExceptionMessage like the other failures.
                if (string.IsNullOrEmpty(printerName) || string.IsNullOrEmpty(deviceId))
                {
                    throw new ArgumentException();
                }
                if (string.IsNullOrEmpty(shortcutPath))
                {
                    // An empty path means the current user's desktop.
                    shortcutPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                string filename = Path.Combine(shortcutPath, printerName + ".lnk");
                if (File.Exists(filename))
                {
                    // An existing shortcut with the same name is not overwritten;
                    // GetUniqueFileName gets a new name in the same folder from the shell.
                    filename = this.GetUniqueFileName(filename);
                }
                // The shortcut targets the running executable, so it starts this same program.
                string MLPath = Process.GetCurrentProcess().MainModule.FileName;

                // The COM object is created late-bound from its class ID and used through dynamic,
                // so the member names below are resolved only at run time.
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
                var shortcut = shell.CreateShortcut(filename);
                shortcut.TargetPath = MLPath;
                //2CLQフェーズ1(ポーラー通知実装版)
                shortcut.Arguments = string.Format("/jw {0} \"{1}\"", deviceId, printerName);
                shortcut.Save();
                // Both COM objects are released explicitly once the shortcut is saved.
                Marshal.FinalReleaseComObject(shortcut);
                Marshal.FinalReleaseComObject(shell);
            }
            catch (Exception ex)
            {
                // Failures are shown to the user here and not passed on to the caller.
                this.ShowExceptionMessage(ex.Message, ex);
            }
        }

        /// <summary>
        /// TaskTryIconのクリア
        /// </summary>
        public void ClearTaskTrayIcon()
        {
            // Reading TaskTrayIcon creates a view if none exists, so the delete call always has a
            // target; the assignment then drops the reference through the private setter.
            this.TaskTrayIcon.DeleteIcon(true);
            this.TaskTrayIcon = null;
        }


        /// <summary>
        /// アプリケーションバージョンの表示
        /// </summary>
        /// <returns></returns>
        public EnumResult ShowVersion()
        {
            try
            {
                Exception exError = null;
                // The dialog reports its own failure as EnumResult.Error, with the exception in
                // exError, while exceptions thrown out of it land in the catch; both paths log and
                // show the same kind of message.
                EnumResult nResult = new UI.Dialog.Version().ShowDialog(out exError);

                if (nResult == EnumResult.Error)
                {
                    this.HandleException(exError, false);
                    MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetShowVersionFailed(exError),
                        System.Windows.MessageBoxButton.OK, null, "#AppName#");
                }

                // Any result other than Error is passed through unchanged.
                return nResult;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetShowVersionFailed(ex),
                    System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }
        }

        public void AddTasktrayPrintData(TasktrayPrintData oTasktrayPrintData)
        {
            // Recreates the list if it is null, so adding always has a target.
            if (this.m_lstTasktrayPrintData == null)
            {
                m_lstTasktrayPrintData = new List<TasktrayPrintData>();
            }
            // A duplicate has the same device ID, account name and request ID; in that case the
            // list is left unchanged.
            if (this.m_lstTasktrayPrintData.Count > 0)
            {
                foreach (TasktrayPrintData item in this.m_lstTasktrayPrintData)
                {
                    if (item.DeviceId == oTasktrayPrintData.DeviceId &&
                        item.AccountName.Equals(oTasktrayPrintData.AccountName) &&
                        item.ReqId == oTasktrayPrintData.ReqId)
                    {
                        return;
                    }
                }
            }
            this.m_lstTasktrayPrintData.Add(oTasktrayPrintData);
        }
        public void RemoveTasktrayPrintData(TasktrayPrintData oTasktrayPrintData)
        {
            if (this.m_lstTasktrayPrintData == null || this.m_lstTasktrayPrintData.Count < 1)
            {
                return;
            }

            // Matches are gathered first and removed afterwards, because removing from a list
            // while enumerating it with foreach throws; every matching entry is removed.
            List<TasktrayPrintData> work = new List<TasktrayPrintData>();
            foreach (TasktrayPrintData item in this.m_lstTasktrayPrintData)
            {
                if (item.DeviceId == oTasktrayPrintData.DeviceId &&
                    item.AccountName.Equals(oTasktrayPrintData.AccountName) &&
                    item.ReqId == oTasktrayPrintData.ReqId)
                {
                    work.Add(item);
                }
            }
            if (work.Count > 0)
            {
                foreach (TasktrayPrintData itemWork in work)
                {
                    this.m_lstTasktrayPrintData.Remove(itemWork);
                }
            }
        }

        /// <summary>
        /// アカウント名が切り替わった場合に反映
        /// </summary>
        /// <param name="oTasktrayPrintData"></param>
        public void ChangeAccountNameTasktrayPrintData(TasktrayPrintData oTasktrayPrintData)
        {
            if (this.m_lstTasktrayPrintData == null || this.m_lstTasktrayPrintData.Count < 1)
            {
                return;
            }

            foreach (TasktrayPrintData item in this.m_lstTasktrayPrintData.ToArray())
            {
                // Matching is by device ID alone, so every tray entry for that device takes the
                // new account name, whatever its request ID.
                if (item.DeviceId == oTasktrayPrintData.DeviceId && !item.AccountName.Equals(oTasktrayPrintData.AccountName))
                {
                    item.AccountName = oTasktrayPrintData.AccountName;
                }
            }
        }

        #region プライベートメソッド

        private string GetUniqueFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            // The buffer's capacity of 260 characters is passed to the shell as the limit for the
            // unique name.
            var sb = new StringBuilder(260);
            PathMakeUniqueName(sb, sb.Capacity, null, fileName, null);
            return sb.ToString();
        }


        //指定されたエラーApiに対するユーザー向けエラーメッセージを取得する
        public string GetOperationErrorMessageString(Exception oException, EnumPrinterOperation ePrinterOperation)
        {
            if (oException == null)
            {
                // Sasエラーではないため、空文字を返却し通信エラー時の処理は行わない
                return string.Empty;
            }
            string resultString = string.Empty;
            string operationString = string.Empty;

            // Operations other than these three leave the operation name empty in the message.
            switch (ePrinterOperation)
            {
                case EnumPrinterOperation.CancelJobs:
                    operationString = this.GetString(Const.ResourceKeys.OperationName.CancelJobs);
                    break;

                case EnumPrinterOperation.PausePrinting:
                    operationString = this.GetString(Const.ResourceKeys.OperationName.PausePrinting);
                    break;

                case EnumPrinterOperation.ResumePrinting:
                    operationString = this.GetString(Const.ResourceKeys.OperationName.ResumePrinting);
                    break;
            }
            int statusCode = 0;
            SasException sasEx = oException as SasException;

            // The status comes from the SAS error response or, for web exceptions, from the HTTP
            // response; it stays 0 when neither is available or when the exception is of another
            // type.
            if (sasEx != null)
            {
                statusCode = sasEx.ErrorResponse != null ? sasEx.ErrorResponse.Status : statusCode;
            }
            else
            {
                WebException webEx = oException as WebException;
                if (webEx != null)
                {
                    HttpWebResponse httpWebResponse = (HttpWebResponse)webEx.Response;
                    statusCode = httpWebResponse != null ? (int)httpWebResponse.StatusCode : statusCode;
                }
            }

            // Example: 503 selects the server message and 401 the authentication message, both
            // given the operation name and code; any status below 400, including 0, selects the
            // network message, which gets only the operation name.
            if (statusCode >= 500)
            {
                resultString = this.GetString(Const.ResourceKeys.OperationError.UnconnectedServer, operationString, statusCode); ;
            }
            else if (statusCode >= 400)
            {
                resultString = this.GetString(Const.ResourceKeys.OperationError.Unauthenticated, operationString, statusCode);
            }
            else
            {
                resultString = this.GetString(Const.ResourceKeys.OperationError.UnconnectedNetwork, operationString);
            }

            return resultString;
        }

        /// <summary>
        /// エラーメッセージを表示
        /// </summary>
        public void ShowErrorMessage(string sMessage, string sCaption = null)
        {
            // Empty messages are skipped silently.
            if (string.IsNullOrEmpty(sMessage))
            {
                return;
            }
            if (string.IsNullOrEmpty(sCaption))
            {
                // Without a caption, the manager's Name is used.
                sCaption = this.Name;
            }
            // Invoke runs the message box on the main window's dispatcher thread and blocks the
            // caller until the user closes it, so this can be called from worker threads.
            this.MainWindow.Dispatcher.Invoke(new Action(() =>
            {
                MessageBox.Show(sMessage, sCaption, MessageBoxButton.OK, MessageBoxImage.Hand);

            }));
        }

        /// <summary>
        /// プリンタのプロパティ画面を表示
        /// </summary>
        /// <param name="printer"></param>
        public void ShowPrinterProperty(SasClpDataPrinter printer)
        {
            if (printer == null)
            {
                return;
            }

            // The window Tag carries the device ID, which is how an already open property window
            // for the same printer is found.
            PrinterPropertyParam oParam = PrinterPropertyParam.Create(printer);
            Window window = null;


            if (System.Windows.Application.Current.Windows != null)
            {
                foreach (Window item in System.Windows.Application.Current.Windows)
                {
                    // Tags are compared as strings; the first match is activated instead of
                    // opening a second window.
                    if (item.Tag?.ToString() == oParam.DeviceId)
                    {
                        window = item;
                        break;
                    }
                }
            }

            if (window != null)
            {
                window.Activate();
                return;
            }

            // The new window is shown modeless, and its Tag makes later calls for this device
            // reuse it.
            window = new PrinterProperty(oParam)
            {
                Tag = oParam.DeviceId
            };
            window.Show();
        }

        /// <summary>
        /// Shell function used by GetUniqueFileName to build a file name that does not yet exist.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool PathMakeUniqueName(StringBuilder pszUniqueName, int cchMax, string pszTemplate, string pszLongPlate, string pszDir);


        /// <summary>
        /// プリンタ引数を取得
        /// </summary>
        private string GetPrinterParm(string sArgments, int nIndex)
        {
            // Values are split on single spaces into at most three parts, so a printer name
            // containing spaces comes back whole. An index past the end returns an empty string
            // instead of throwing.
            if (string.IsNullOrEmpty(sArgments))
            {
                return string.Empty;
            }
            try
            {
                string[] sDefArg = sArgments.Split(new char[] { ' ' }, 3);
                return sDefArg[nIndex];
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
