/*
 * Keeps track of the one label file the print application has open, and drives opening, saving and
 * closing it. Open resolves a path through a local file dialog or the server, loads the file, runs
 * version and font checks, and then hands the file and its open stream to SetMyField. From then on
 * the manager owns that stream until Close, or the next SetMyField call, replaces it. Close can
 * start a background task that writes detached printing information; while that task runs, Close
 * returns Cancel, and the task posts a second Close to the UI dispatcher when it ends. Reference
 * files are loaded on demand through GetReferFile and kept in a list that Close empties, while the
 * Opened, Closed and SyncStatusChanged events report each transition to the rest of the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Threading.Tasks;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File.UI;
using TELRIVIA.MLV5.Common.File.UI.Dialog;
using TELRIVIA.MLV5.Common.FontRecovery.UI.Dialog;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.IO;
using TELRIVIA.MLV5.Common.Transfer.UI;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using MLV5DesignData = TELRIVIA.MLV5.Common.Design.Data;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;
using Library = TELRIVIA.MLV5.Common.File.Library;
using StringResource = TELRIVIA.MLV5.Common.File.StringResource;
using ArrayOfCounterItem = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem;

namespace TELRIVIA.MLV5.MLPrint.File
{
    /// <summary>
    /// Adds this application's open, close, sync and reference-file handling to members inherited
    /// from ManagerBase, such as GetString, MLFileSettings, IsDetachedMLFileSettingsUpdated,
    /// DetachPrintingInfo and OpenFileOnServer, which the methods below call.
    /// </summary>
    public class Manager : ManagerBase
    {
        private class Const
        {
            /// <summary>
            /// Resource dictionary loaded by the constructor; the keys in ResourceKey are looked up
            /// in it through base.GetString.
            /// </summary>
            public const string ResourceFilePath = "File/String.xaml";

            public struct ResourceKey
            {
                public struct FileDialog
                {
                    public const string OpenTitle = "FileDialog.OpenTitle";
                    public const string OpenFilter = "FileDialog.OpenFilter";
                    public const string OpenLayoutTitle = "FileDialog.OpenLayoutTitle";
                    public const string OpenSortTitle = "FileDialog.OpenSortTitle";
                }

                public struct MessageBoxText
                {
                    public const string Q_OpenReadOnly = "MessageBoxText.Q_OpenReadOnly";
                    public const string Q_OpenReferOnly = "MessageBoxText.Q_OpenReferOnly";
                    public const string E_OpenFailed = "MessageBoxText.E_OpenFailed";
                    public const string E_LoadFailed = "MessageBoxText.E_LoadFailed";
                    public const string Q_SaveInternalData = "MessageBoxText.Q_SaveInternalData";
                    public const string W_MLFileManagerServiceNotRunning = "MessageBoxText.W_MLFileManagerServiceNotRunning";
                    public const string Q_CannotConnectToServerOpenLocalFile = "MessageBoxText.Q_CannotConnectToServerOpenLocalFile";
                }
            }
        }

        #region 変数

        /// <summary>
        /// True while a background sync started by Close is running. UpdateSyncStatus is the only
        /// place that changes it, and IsSync exposes it.
        /// </summary>
        private bool m_bIsSync = false;
        private string m_sFilePath = string.Empty;
        /// <summary>
        /// Closed, OpenedEditOK or OpenedReferOnly, as chosen by Open or reset by Close; IsOpened
        /// is derived from it.
        /// </summary>
        private EnumOpenState m_eOpenState;
        private EnumFileType m_eFileType = EnumFileType.Unknown;
        private MLFile m_oMLFile;
        /// <summary>
        /// Cache of reference files filled by GetReferFile, so each referenced path is read from
        /// disk once while a document is open; Close empties it.
        /// </summary>
        private ArrayOfMLFileInfo m_oReferFiles = new ArrayOfMLFileInfo();
        /// <summary>
        /// Stream of the open file, held for the whole session. SetMyField closes the previous
        /// stream when a different one or null replaces it, and the parameterless Save writes
        /// through it.
        /// </summary>
        private FileStream m_oFileStream;
        private bool m_bIsEditing;
        /// <summary>
        /// Last write time of the file, captured near the start of every Open attempt. When
        /// detached printing info is on, ResetFileLastWriteTime writes it back after a close.
        /// </summary>
        private DateTime? m_dtLastWriteTime;
        private BackgroundWorker m_oServerDialogWorker;
        /// <summary>
        /// Background sync task started by Close. Non-null and unfinished means a close is pending;
        /// a later Close clears it once the task has completed.
        /// </summary>
        private Task<EnumResult> m_oTaskSync = null;
        /// <summary>
        /// Kept in fields rather than locals because the final part of a synced close runs in a
        /// later Close call, made by the task's callback, that skips the block where these are set.
        /// </summary>
        private string m_bFilePath_Closing;
        private bool m_bDetachPrintingInfo_Closing;
        /// <summary>
        /// Whether the status bar was visible when a save began, so that UpdateSavingFileStatus
        /// hides it again only when it was the one that showed it.
        /// </summary>
        private bool m_bOldIsShowStatusBar;

        #endregion
        
        /// <summary>
        /// Raised from UpdateSyncStatus with no arguments; handlers read IsSync to get the new
        /// state.
        /// </summary>
        public event SyncStatusChangedEventHandler SyncStatusChanged;
        public event OpenedEventHandler Opened;
        public event ClosedEventHandler Closed;

        #region プロパティ

        public bool IsSync { get { return m_bIsSync; } }

        /// <summary>
        /// Every state other than Closed counts as open, including refer-only access.
        /// </summary>
        public override bool IsOpened { get { return (this.OpenState != EnumOpenState.Closed); } }
        public override EnumOpenState OpenState { get { return m_eOpenState; } }
        public override string FilePath { get { return m_sFilePath; } }
        public override EnumFileType FileType { get { return m_eFileType; } }
        public override string Folder { get { return System.IO.Path.GetDirectoryName(m_sFilePath); } }
        public override MLFile MLFile { get { return m_oMLFile; } }
        /// <summary>
        /// 全ラベル共通設定値（ラベル情報テーブル）
        /// </summary>
        public override MLFile GlobalFile
        {
            get
            {
                // Returns null outside print-layout mode, or when the open layout names no global
                // information file. Otherwise the file comes through GetReferFile, so repeated
                // reads can reuse the cached copy instead of loading the file again. A missing or
                // unloadable file also yields null.
                if (MLPrint.Manager.App.OperationMode != MLPrint.App.EnumOperationMode.PrintLayout) return null;
                if (string.IsNullOrEmpty(MLPrint.Manager.File.MLFile.DesignSettings.GlobalInformationFile)) return null;

                MLFile oGlobalMLFile = MLPrint.Manager.File.GetReferFile(MLPrint.Manager.File.GetLoadSaveFilePath(MLPrint.Manager.File.MLFile.DesignSettings.GlobalInformationFile), out var _);

                try
                {
                    // 退避した印字情報（カウンタ変数）をseqに再設定（グローバルから取得した場合が存在するかもしれないので再度実施しておく）
                    if (this.MLFile.IsDetachPrintingInfo() && this.MLFileSettings != null)
                    {
                        // Re-attaches the saved counter settings to the open file after the global
                        // file has been fetched. An exception here does not stop the getter from
                        // returning the global file.
                        this.MLFileSettings.CounterItems.SetMLFile(this.MLFile, null, out var _);
                    }
                }
                catch (Exception )
                {
                }

                return oGlobalMLFile;
            }
        }

        public bool IsEditing
        {
            get { return m_bIsEditing; }
            // Only SetMyField uses this setter, and every SetMyField call passes false; UpdateEdit
            // sets the backing field directly.
            private set
            {
                if (value != m_bIsEditing)
                    m_bIsEditing = value;
            }
        }

        public FileStream FileStream { get { return m_oFileStream; } }

        /// <summary>
        /// The recent-file list and the initial-folder file sit side by side in the shared
        /// application data folder, each with a name specific to this application.
        /// </summary>
        protected override string RecentFilePath { get { return System.IO.Path.Combine(Common.App.ManagerBase.DataFolder, "MLPrint.RecentFiles.xml"); } }
        protected override string InitialFolderFilePath { get { return System.IO.Path.Combine(Common.App.ManagerBase.DataFolder, "MLPrint.InitialFolder.xml"); } }
        protected override System.Version InitialFolderAppVersion { get { return new System.Version(1, 0, 0, 0); } }
        /// <summary>
        /// SetMyField sets this to the open file's path on every call, so it becomes empty after
        /// Close.
        /// </summary>
        protected override string SavingFilePath { get; set; }

        protected override string SavingFolder
        {
            get
            {
                try
                {
                    // Null when no saving path is set, and also when GetDirectoryName rejects the
                    // path with an exception.
                    if (this.SavingFilePath == null) return null;
                    return System.IO.Path.GetDirectoryName(this.SavingFilePath);
                }
                catch
                {
                    return null;
                }
            }
        }

        #endregion

        //******************************************
        //   コンストラクタ
        //******************************************
        #region コンストラクタ

        //******************************************
        //   コンストラクタ
        //
        //   引　数…なし
        //
        //   戻り値…なし
        //******************************************
        public Manager()
        {
            // 初期化済みフラグ更新
            IsInitialized = false;

            // リソース取得
            var dummyElement = new FrameworkElement();
            // A throwaway FrameworkElement only carries the loaded resource dictionary into
            // SetRecource, which makes the keys in Const available to GetString. IsInitialized
            // stays false until Initialize succeeds.
            dummyElement.Resources = LibResource.GetDictionary(Const.ResourceFilePath);
            this.SetRecource(dummyElement);
        }

        #endregion

        #region 初期化

        public override bool Initialize(out string sError)
        {
            // The base initialization must succeed first. On failure its error is returned in
            // sError, and the save-status callback is not hooked up.
            if (base.Initialize(out sError) == false) return false;

            // Stores UpdateSavingFileStatus in UpdateSavingFileStatusAction, so whatever invokes
            // that action toggles the status bar's saving text.
            this.UpdateSavingFileStatusAction = UpdateSavingFileStatus;

            // 初期化済みフラグ更新
            IsInitialized = true;

            return true;
        }

        #endregion

        #region ファイル操作

        /// <summary>
        /// 開く
        /// </summary>
        public EnumResult Open()
        {
            // The lookup location comes from the options, but a licence that is not online always
            // forces Local. NotSpecified asks the user through GetFileReferenceLocation, and any
            // result there other than OK cancels. For example, an online licence with the option
            // left at NotSpecified, and Server picked in the dialog, leads to OpenServerMLFile.
            var refLocation = MLPrint.Manager.App.OptionData.OtherSettings.FileReferenceLocation;
            if (MLPrint.Manager.App.IsOnlineLicense == false) refLocation = EnumFileReferenceLocation.Local;

            if (refLocation == EnumFileReferenceLocation.NotSpecified)
            {
                if (this.GetFileReferenceLocation(out refLocation) != EnumResult.OK) return EnumResult.Cancel;
            }

            // Stays empty if the resolved location is neither Local nor Server, or if the server
            // branch supplies no path. The whitespace check below turns either case into Cancel.
            string filename = string.Empty;
            if (refLocation == EnumFileReferenceLocation.Local)
            {
                // ローカルMLファイルを開く
                if (OpenLocalMLFile(out filename, EnumFileType.Unknown) == EnumResult.Cancel) return EnumResult.Cancel;
            }
            else if(refLocation == EnumFileReferenceLocation.Server)
            {
                // サーバーMLファイルを開く
                if (OpenServerMLFile(out filename, EnumFileType.Unknown) == EnumResult.Cancel) return EnumResult.Cancel;
            }

            if (string.IsNullOrWhiteSpace(filename)) return EnumResult.Cancel;

            // Unknown lets the chosen file be either a layout or a sort file; Open still rejects
            // every other kind.
            return Open(filename, EnumFileType.Unknown);
        }

        /// <summary>レイアウトを開く</summary>
        public EnumResult OpenLayout()
        {
            // Resolves the location the same way Open does. The local branch builds its own
            // layout-only dialog instead of calling OpenLocalMLFile, and the final Open demands a
            // layout, so a sort file picked through the server dialog fails with a type mismatch.
            var refLocation = MLPrint.Manager.App.OptionData.OtherSettings.FileReferenceLocation;
            if (MLPrint.Manager.App.IsOnlineLicense == false) refLocation = EnumFileReferenceLocation.Local;

            if (refLocation == EnumFileReferenceLocation.NotSpecified)
            {
                if (this.GetFileReferenceLocation(out refLocation) != EnumResult.OK) return EnumResult.Cancel;
            }

            string filename = string.Empty;
            if (refLocation == EnumFileReferenceLocation.Local)
            {
                var dialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenLayout);
                dialog.Title = base.GetString(Const.ResourceKey.FileDialog.OpenLayoutTitle);
                dialog.Filter = Library.GetFilter(EnumFileType.Layout);

                dialog.IsMultiSelect = false;
                if(!dialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK)) return EnumResult.Cancel;

                filename = dialog.FileName;
            }
            else if (refLocation == EnumFileReferenceLocation.Server)
            {
                // サーバーMLファイルを開く
                if (OpenServerMLFile(out filename, EnumFileType.Layout) == EnumResult.Cancel) return EnumResult.Cancel;
            }

            if (string.IsNullOrWhiteSpace(filename)) return EnumResult.Cancel;

            return Open(filename, EnumFileType.Layout);
        }

        /// <summary>
        /// Works like OpenLayout but for sort files. When a file is already open, the local
        /// dialog's filter index follows its type: 0 for a layout, 1 for a sort file; with nothing
        /// open the dialog keeps its default index.
        /// </summary>
        public EnumResult OpenSort()
        {
            var refLocation = MLPrint.Manager.App.OptionData.OtherSettings.FileReferenceLocation;
            if (MLPrint.Manager.App.IsOnlineLicense == false) refLocation = EnumFileReferenceLocation.Local;

            if (refLocation == EnumFileReferenceLocation.NotSpecified)
            {
                if (this.GetFileReferenceLocation(out refLocation) != EnumResult.OK) return EnumResult.Cancel;
            }

            string filename = string.Empty;
            if (refLocation == EnumFileReferenceLocation.Local)
            {
                var dialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenSort);
                dialog.Title = base.GetString(Const.ResourceKey.FileDialog.OpenSortTitle);
                dialog.Filter = Library.GetFilter(EnumFileType.Sort);

                if (this.IsOpened)
                {
                    //開いているファイル種類を未選択にすると追加で表示されるメニューの「sal」が初期状態になってしまう。
                    if (this.FileType == EnumFileType.Layout)
                    {
                        dialog.FilterIndex = 0;
                    }                       
                    if (this.FileType == EnumFileType.Sort)
                    {
                        dialog.FilterIndex = 1;
                    }
                }

                dialog.IsMultiSelect = false;
                if (!dialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK)) return EnumResult.Cancel;

                filename = dialog.FileName;
            }
            else if (refLocation == EnumFileReferenceLocation.Server)
            {
                // サーバーMLファイルを開く
                if (this.OpenServerMLFile(out filename, EnumFileType.Sort) == EnumResult.Cancel) return EnumResult.Cancel;
            }

            if (string.IsNullOrWhiteSpace(filename)) return EnumResult.Cancel;

            return this.Open(filename, EnumFileType.Sort);
        }

        //******************************************
        //   ★色付き★ ファイルを開く
        //
        //   引　数…filename(ファイルパス)
        //           eFileType(ファイル種類)
        //
        //   戻り値…リザルト　（0:成功、1:キャンセル、2:失敗）
        //******************************************
        public EnumResult Open(string sFilePath, EnumFileType eFileType)
        {
            if (this.IsOpened)
            {
                // Reopening the path that is already open, compared case-insensitively, does
                // nothing and returns Cancel. For example, with C:\x\A open, a request for c:\X\a
                // reopens nothing.
                if (String.Equals(this.FilePath, sFilePath, StringComparison.CurrentCultureIgnoreCase)) return EnumResult.Cancel;

                // Any other open file is closed first. If that Close is cancelled or fails, its
                // result is returned and the old file stays open.
                var result = Close();
                if (result != EnumResult.OK) return result;
            }

            string sError;
            // Interactive open: bPrint is false, so problems are shown to the user, and bReferOnly
            // is false, so edit access is tried first.
            return Open(sFilePath, eFileType, false, false, out sError);
        }

        //******************************************
        //   ★色付き★ ファイルを開く
        //
        //   引　数…filename(ファイルパス)
        //           eFileType(ファイル種類)
        //           bPrint(印刷時の呼び出しかの判定)
        //           bReferOnly 読み取り専用で開く
        //   戻り値…リザルト　（0:成功、1:キャンセル、2:失敗）
        //******************************************
        public EnumResult Open(string sFilePath, EnumFileType eFileType, bool bPrint, bool bReferOnly, out string sError)
        {
            // bPrint marks a call made for printing. Most errors then go only into sError without
            // a message box, and the prompts that would offer read-only access become errors
            // instead. The open state ends as OpenedEditOK unless one of the refer-only paths is
            // taken.
            sError = string.Empty;

            // Holds the stream until ownership passes to SetMyField; the finally block closes it
            // on every return before that point.
            FileStream oFileStream = null;

            var eOpenState = EnumOpenState.OpenedEditOK;
            try
            {
                if (!System.IO.File.Exists(sFilePath))
                {
                    sError = StringResource.MessageBoxText.FileNotFound;
                    if (!bPrint) MessageBoxBase.ShowWarnningLevelMessage(sError);
                    return EnumResult.Error;
                }

                // 読み込んだ時点のファイル時間を更新対象のファイルに保管しておく
                m_dtLastWriteTime = System.IO.File.GetLastWriteTime(sFilePath);

                // There are three ways in. An explicit refer-only request opens refer-only. A file
                // marked read-only on disk needs the user's confirmation, and print calls fail on
                // it. Otherwise edit access is tried, and if it yields no stream, refer-only
                // access is offered after confirmation.
                if (bReferOnly == true)
                {
                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                    if (oFileStream == null)
                    {
                        sError = string.Format(base.GetString(Const.ResourceKey.MessageBoxText.E_OpenFailed), sError);
                        if (!bPrint) MessageBoxBase.ShowErrorLevelMessage(sError);
                        return EnumResult.Error;
                    }

                    eOpenState = EnumOpenState.OpenedReferOnly;
                }
                else if (Library.CheckReadOnly(sFilePath))
                {
                    if (bPrint)
                    {
                        sError = StringResource.MessageBoxText.ReadOnly;
                        return EnumResult.Error;
                    }

                    if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.Q_OpenReadOnly), MessageBoxButton.OKCancel, null) == MessageBoxResult.Cancel) return EnumResult.Cancel;

                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                    if (oFileStream == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.E_OpenFailed, sError));
                        return EnumResult.Error;
                    }

                    eOpenState = EnumOpenState.OpenedReferOnly;
                }
                else
                {
                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                    if (oFileStream == null)
                    {
                        if (bPrint)
                        {
                            sError = string.Format(base.GetString(Const.ResourceKey.MessageBoxText.E_OpenFailed), sError);
                            return EnumResult.Error;
                        }

                        if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.Q_OpenReferOnly), MessageBoxButton.OKCancel, null) == MessageBoxResult.Cancel) return EnumResult.Cancel;

                        oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                        if (oFileStream == null)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.E_OpenFailed, sError));
                            return EnumResult.Error;
                        }

                        eOpenState = EnumOpenState.OpenedReferOnly;
                    }
                }

                // A path on the server with no connection to it only shows an informational
                // notice; the open carries on.
                if (CommonIO.IsItemInServer(sFilePath) && NetworkIO.CanConnectToServer() == false) MessageBoxBase.ShowInformationLevelMessage(base.GetBaseString("MessageBoxText.I_ExecutingCommandInOfflineMode"));

                var oMLFile = Library.LoadMLFile(oFileStream, out sError);
                if (oMLFile == null)
                {
                    sError = string.Format(base.GetString(Const.ResourceKey.MessageBoxText.E_LoadFailed), sError);

                    if (!bPrint) MessageBoxBase.ShowErrorLevelMessage(sError);
                    return EnumResult.Error;
                }

                // Only layout and sort files can be opened here. Anything else is reported as
                // unsupported, even when the caller asked for Unknown.
                if (oMLFile.FileType != EnumFileType.Layout && oMLFile.FileType != EnumFileType.Sort)
                {
                    sError = StringResource.MessageBoxText.Unsupported;
                    if (!bPrint) MessageBoxBase.ShowErrorLevelMessage(sError);
                    return EnumResult.Error;
                }

                // A specific requested type must match the file's own type; Unknown accepts either
                // supported type.
                if (eFileType != EnumFileType.Unknown && eFileType != oMLFile.FileType)
                {
                    sError = StringResource.MessageBoxText.FileTypeMismatch;
                    if (!bPrint) MessageBoxBase.ShowErrorLevelMessage(sError);
                    return EnumResult.Error;
                }

                // プラス認証ではない場合は印刷不可能
                if (!MLPrint.Manager.App.IsAvailableColorPrinter && oMLFile.FileType == EnumFileType.Layout && oMLFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter)
                {
                    sError = StringResource.MessageBoxText.PlusOpen;
                    if (!bPrint)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sError);
                        return EnumResult.Error;
                    }
                }

                if (!bPrint)
                {
                    // Files are readable if their version is at or below what this build supports:
                    // MLV6 files are checked on MLFileVersion and MLV5 files on FileVersion. A
                    // newer file asks the user whether to continue, and cancelling aborts the
                    // open. Files from any other product fall through both branches unchecked.
                    if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion <= Common.File.Data.MLFile.ApplicationFileVersionMLV6)
                        || (oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && oMLFile.FileVersion <= Common.File.Data.MLFile.ApplicationFileVersion))
                    {
                        // 下位互換性有り
                    }
                    else if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion > Common.File.Data.MLFile.ApplicationFileVersionMLV6
                        || oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && oMLFile.FileVersion > Common.File.Data.MLFile.ApplicationFileVersion)
                    {
                        // 下位互換性がない
                        int version = oMLFile.FileVersion;
                        // The version shown in the prompt follows the same split as the check:
                        // MLFileVersion for one recognized creator, FileVersion for the other. If
                        // the user does not cancel, the open goes on with the newer file.
                        if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString()) version = oMLFile.MLFileVersion;
                        MessageBoxForwardCompatible messageBox = new MessageBoxForwardCompatible(string.Format(StringResource.MessageBoxText.NewVersion, oMLFile.GetLastUpdateApplicationVersion(), version, oMLFile.CreatorProductName))
                        {
                            WindowStartupLocation = WindowStartupLocation.CenterScreen
                        };
                        EnumResult eMessageBoxResult = messageBox.ShowDialog();
                        if (eMessageBoxResult == EnumResult.Cancel)
                        {
                            // キャンセル
                            return EnumResult.Cancel;
                        }
                    }
                }

                //ウィンドウフォントのエラーチェック
                bool bDesignItemsError;
                // WindowsFontRecovery is first called with true to report items whose fonts need
                // recovery; a false return leads to a confirmation dialog that lists them.
                bool bInputItemsError;
                IEnumerable<MLV5DesignData.DesignObject> designItemList;
                IEnumerable<InputObject> inputObjectItemList;
                if (!oMLFile.WindowsFontRecovery(true, out bDesignItemsError, out bInputItemsError, out designItemList, out inputObjectItemList))
                {
                    // The non-short-circuit & of two bools. With both flags set, design items are
                    // listed first and input items after them in one message. With only the input
                    // flag set, input items are listed. Every other failure, including neither
                    // flag being set, lists design items.
                    if (bDesignItemsError & bInputItemsError)
                    {
                        string[] inputItemsInformation = this.GetListOfInputItemsWithWindowsFontErrors(inputObjectItemList);
                        string[] designItemsInformation = this.GetListOfDesignItemsWithWindowsFontErrors(designItemList);

                        string message = StringResource.MessageBoxText.FontRecovery;
                        string informationMessage = string.Join(Environment.NewLine, new string[] { string.Join(Environment.NewLine, designItemsInformation), string.Join(Environment.NewLine, inputItemsInformation) });
                        // The dialog appears in the taskbar only when printing was started from
                        // the command line; cancelling it aborts the open before any state
                        // changes.
                        var dialog = new FontRecovery(MLPrint.Manager.App.Name, message, informationMessage) { ShowInTaskbar = MLPrint.Manager.Print.FromCommandLine ? true : false };
                        if (dialog.ShowDialog() == EnumResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                    }
                    else if (bInputItemsError)
                    {
                        string[] inputItemsInformation = this.GetListOfInputItemsWithWindowsFontErrors(inputObjectItemList);

                        string message = StringResource.MessageBoxText.FontRecovery;
                        string informationMessage = string.Join(Environment.NewLine, new string[] { string.Join(Environment.NewLine, inputItemsInformation) });
                        var dialog = new FontRecovery(MLPrint.Manager.App.Name, message, informationMessage) { ShowInTaskbar = MLPrint.Manager.Print.FromCommandLine ? true : false };
                        if (dialog.ShowDialog() == EnumResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }
                    else
                    {
                        string[] designItemsInformation = this.GetListOfDesignItemsWithWindowsFontErrors(designItemList);

                        string message = StringResource.MessageBoxText.FontRecovery;
                        string informationMessage = string.Join(Environment.NewLine, new string[] { string.Join(Environment.NewLine, designItemsInformation) });
                        var dialog = new FontRecovery(MLPrint.Manager.App.Name, message, informationMessage) { ShowInTaskbar = MLPrint.Manager.Print.FromCommandLine ? true : false };
                        if (dialog.ShowDialog() == EnumResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                    }
                }

                //アプリケーションメモリのクリア
                oMLFile.WindowsFontRecovery(false, out bDesignItemsError, out bInputItemsError, out designItemList, out inputObjectItemList);

                // 印字情報ファイルのロード
                this.MLFileSettings = this.LoadDetachedPrintingInfo(oMLFile, oFileStream.Name);

                // Hands the stream to the manager and then clears the local, so the finally block
                // does not close it. The edit flag starts out false for a freshly opened file.
                this.SetMyField(eOpenState, sFilePath, oMLFile.FileType, oMLFile, false, oFileStream);
                oFileStream = null;

                // デバイス種類によるプリンタードライバーの設定
                if (oMLFile.DesignSettings != null)
                {
                    // One device type turns the printer driver off, and every other type turns it
                    // on. When the printer list returns null for the file's default printer, that
                    // name is registered as not found, with the sheet width and height converted
                    // by MmToDot using the file's PrinterDpm.
                    if (oMLFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.TelriviaPrinter)
                    {
                        MLPrint.Manager.Printer.EnablePrinterDriver = false;
                    }
                    else
                    {
                        MLPrint.Manager.Printer.EnablePrinterDriver = true;
                        if (MLPrint.Manager.Printer.Printers[oMLFile.DefaultPrinter] == null)
                        {
                            var currentPrintArea = new IntSize()
                            {
                                Width = Common.Design.Library.MmToDot(oMLFile.DesignSettings.PrinterDpm, oMLFile.DesignSettings.SheetSettings.SheetWidth),
                                Height = Common.Design.Library.MmToDot(oMLFile.DesignSettings.PrinterDpm, oMLFile.DesignSettings.SheetSettings.SheetHeight)
                            };
                            MLPrint.Manager.Printer.SetNotFoundPrinterDriver(oMLFile.DefaultPrinter, oMLFile.DesignSettings.PrinterDpm, currentPrintArea);
                        }
                    }
                }

                if (MLPrint.Manager.App.IsCreateUIElement)
                {
                    // 履歴ファイルの更新
                    // CUIからのファイルオープン実行時には、UI情報が読み込まれていないので、更新をスキップする
                    this.UpdateRecentFiles(sFilePath, out sError);
                }

                // Unless the options set up a base date, BaseDate is reset to the time of this
                // open.
                if (!MLPrint.Manager.App.OptionData.OtherSettings.IsSetupBaseDate)
                {
                    // ファイル読込み時の日時を基準とする
                    MLPrint.Manager.Date.BaseDate = DateTime.Now;
                }

                MLPrint.Manager.Preview.SetPreviewSettings();

                // オープンを通知
                NotifyOpened(this.FilePath, this.FileType, this.MLFile);

                // Interactive opens then check linked files. A missing global information file
                // shows one warning and skips the reference-file check; otherwise only the first
                // missing reference file is warned about. None of these warnings fails the open,
                // which has already been announced through Opened.
                if (!bPrint)
                {
                    bool bFindError = false;
                    // 全ラベル共通設定値、参照ファイルの確認
                    if (this.FileType == EnumFileType.Layout || this.FileType == EnumFileType.Global)//参照するファイルの種類
                    {
                        string linkLabelFilePath = oMLFile.DesignSettings.GlobalInformationFile;
                        if (!String.IsNullOrEmpty(linkLabelFilePath))
                        {
                            string fileName = this.GetLoadSaveFilePath(linkLabelFilePath);
                            // サーバー上のデータが読み取れない場合（オフライン云々は関係なく）はエラー表示する
                            if (!System.IO.File.Exists(fileName))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.GetGlobalNotFound(fileName));
                                bFindError = true;
                            }
                        }
                    }

                    if (!bFindError)
                    {
                        List<string> lstReferFiles = oMLFile.GetReferFileNames(false);
                        foreach (string sReferFileName in lstReferFiles)
                        {
                            string fileName = this.GetLoadSaveFilePath(sReferFileName);
                            // サーバー上のデータが読み取れない場合（オフライン云々は関係なく）はエラー表示する
                            if (!System.IO.File.Exists(fileName))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.GetReferFileNotFound(fileName));
                                break;
                            }
                        }
                    }
                }
                MLPrint.Manager.Preview.ChangePreviewType();
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported through HandleException and turned into
                // Error; the finally block still closes a stream the manager has not taken over.
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
            finally
            {
                if (oFileStream != null)
                {
                    Library.CloseMLFile(oFileStream);
                }
            }
        }

        //******************************************
        //   ☆白黒☆ ファイル保存
        //
        //   引　数…なし
        //
        //   戻り値…リザルト　（0:成功、1:キャンセル、2:失敗）
        //******************************************
        public EnumResult Save(out string sError)
        {
            // Writes the in-memory file back through the stream held since Open; after Close both
            // arguments are null.
            return this.SaveMLFilePartially(m_oFileStream, m_oMLFile, out sError);
        }

        /// <summary>
        /// 指定されたファイルへの保存
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="oMLFile"></param>
        /// <returns></returns>
        public EnumResult Save(string FilePath, MLFile oMLFile, out string sError)
        {
            // Saves any MLFile to another path through a temporary edit stream. That stream is
            // closed again whether the save succeeds, fails or throws, and a thrown exception
            // becomes Error with its message in sError.
            sError = string.Empty;

            FileStream oFileStream = null;

            try
            {
                oFileStream = Library.OpenMLFile(FilePath, EnumOpenMode.Edit, out sError);
                if (oFileStream == null) return EnumResult.Error;

                return this.SaveMLFilePartially(oFileStream, oMLFile, out sError);
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            finally
            {
                if (oFileStream != null)
                {
                    Library.CloseMLFile(oFileStream);
                }
            }
            return EnumResult.Error;
        }

        //******************************************
        //   ★色付き★ ファイルを閉じる
        //
        //   引　数…なし
        //
        //   戻り値…リザルト　（0:成功、1:キャンセル、2:失敗）
        //******************************************
        /// <summary>
        /// 閉じる
        /// </summary>
        public EnumResult Close(bool bIsMainWindowClosing = false, bool bIsCallSyncFinish = false)
        {
            // The checks, prompts and optional sync run only for an ordinary close. They are
            // skipped while the application is in RunningSync status, and when the sync callback
            // re-enters with bIsCallSyncFinish set after a successful sync. Saving unsaved edits
            // and clearing the state run in every case.
            if (MLPrint.Manager.App.ApplicationStatus != MLPrint.App.EnumApplicationStatus.RunningSync && !bIsCallSyncFinish)
            {
                // ファイルが開かれているかの判定
                if (this.IsOpened == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.NotOpened);
                    return EnumResult.Cancel;
                }

                // Captured before anything is cleared, for use at the end of this call or of the
                // later call made by the sync callback.
                m_bFilePath_Closing = this.FilePath;
                m_bDetachPrintingInfo_Closing = false;
                // Only files of MLV6 format version 1 or later carry the detach setting. For
                // older files the flag stays false, so no sync and no timestamp reset happen.
                if (this.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6))
                {
                    try
                    {
                        // Read through the application-wide file manager. Any exception, for
                        // example from a null link in the settings chain, leaves the flag false.
                        m_bDetachPrintingInfo_Closing = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                    }
                    catch (Exception)
                    {
                        m_bDetachPrintingInfo_Closing = false;
                    }
                }

                //アプリケーションメモリ内の印刷枚数はマスターデータの値に影響を与えているのでマスターデータを上書保存するか確認する必要がある。
                if (MLPrint.Manager.Input.IsDataEdited && this.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsSaveMessage)
                {
                    // Yes saves the in-memory data through ShowSaveData, and a Cancel from there
                    // also cancels the close. No closes without saving that data. Cancel keeps the
                    // file open.
                    var messageResult = MessageBoxBase.ShowQuestionLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.Q_SaveInternalData), MessageBoxButton.YesNoCancel, null);
                    if (messageResult == MessageBoxResult.Yes)
                    {
                        if (MLPrint.Manager.InternalData.ShowSaveData() == EnumResult.Cancel) return EnumResult.Cancel;
                    }
                    else if (messageResult == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                }
                MLPrint.Manager.Input.UpdateDisplaySettings();

                // ラベル情報ファイル(外部出力) に切り出していたものを取得し、新しいものと比較する
                if (this.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6))
                {
                    // 同期が必要かどうか
                    bool bIsSyncNeeded = IsDetachedPrintingInfoChanged();
                    // A sync is triggered by any of three conditions: the detached printing info
                    // differs from the file, detaching is on but the settings file has vanished
                    // from disk, or the base reports other detached settings as updated.
                    bool bIsFileExistInLocation = true;
                    // With no settings loaded, the path is worked out from a fresh MLFileSettings
                    // built for this file, stream name and login, so the existence check still
                    // looks in the expected place.
                    if (base.MLFileSettings == null)
                    {
                        // 印刷情報切り出し時に関連づける設定ファイルのファイル名
                        var sDetachFilePath = new MLFileSettings(this.MLFile, m_oFileStream.Name, LoginId).FilePath;
                        bIsFileExistInLocation = System.IO.File.Exists(sDetachFilePath);
                    }
                    else
                    {
                        bIsFileExistInLocation = System.IO.File.Exists(this.MLFileSettings.FilePath);
                    }
                    if (m_bDetachPrintingInfo_Closing == true && bIsFileExistInLocation == false)
                    {
                        // ラベル情報ファイルが存在しなくなった
                        bIsSyncNeeded = true;
                    }
                    if (!bIsSyncNeeded)
                    {
                        // 印字情報を除いた同期情報
                        bIsSyncNeeded = base.IsDetachedMLFileSettingsUpdated;
                    }

                    // 同期が必要な場合
                    if (bIsSyncNeeded)
                    {
                        // GUIの更新
                        this.UpdateSyncStatus(true);

                        // 印字情報自動退避でタスクを走らせる（同期）
                        m_oTaskSync = Task.Run(() =>
                        {
                            // 印字情報切り出し または 印字情報関連付けを実施
                            MLFileSettings oSetting;
                            // Runs on a thread pool thread. It uses the name of the stream held
                            // since Open, which is still open at this point because the state is
                            // cleared only later.
                            EnumResult eResult = this.DetachPrintingInfo(this.MLFile, m_oFileStream.Name, out oSetting);
                            
                            // 保存時の印字情報の和集合が保存済みの集合よりも広がっている可能性がある。
                            // そのため、保存前に退避したものの、保存後の印字情報の和集合を保存前の印字情報の和集合で更新する。
                            if (eResult == EnumResult.OK && base.ClonedMLFile != null)
                            {
                                // 1. ファイル上の変数
                                foreach (var item1 in this.MLFile.Variables)
                                {
                                    // Matching is by exact, case-sensitive variable name. For
                                    // example, a variable named Serial in both files takes the
                                    // clone's SequenceSettings; if the clone holds two variables
                                    // with one name, the later one wins.
                                    foreach (var item2 in base.ClonedMLFile.Variables)
                                    {
                                        if (String.Equals(item1.Name, item2.Name))
                                        {
                                            item1.SequenceSettings = item2.SequenceSettings;
                                        }
                                    }
                                }
                                // 2. グローバルラベル上の変数
                                if (this.MLFile.HasGlobalObject() && this.GlobalFile != null)
                                {
                                    // Does the same copy for the global file's variables, reading
                                    // GlobalFile again and taking the values from the cloned
                                    // global file.
                                    foreach (var item1 in this.GlobalFile.Variables)
                                    {
                                        foreach (var item2 in base.ClonedGlobalMLFile.Variables)
                                        {
                                            if (String.Equals(item1.Name, item2.Name))
                                            {
                                                item1.SequenceSettings = item2.SequenceSettings;
                                            }
                                        }
                                    }
                                }
                            }

                            // UI work is posted back to the main window's dispatcher. If the main
                            // window is closing, the window is closed. Otherwise a successful sync
                            // clears the sync status and calls Close with bIsCallSyncFinish true,
                            // while a failed one calls Close with false, which runs this method's
                            // checks again.
                            MLPrint.Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // ウインドウでの同期ステータスを解除
                                if (bIsMainWindowClosing)
                                {
                                    MLPrint.Manager.App.MainWindow.Close();
                                }
                                else
                                {
                                    bool bSyncFinished = false;
                                    if (eResult == EnumResult.OK)
                                    {
                                        this.UpdateSyncStatus(false);
                                        bSyncFinished = true;
                                    }

                                    // MLファイルのクローズ処理 
                                    MLPrint.Manager.File.Close(false, bSyncFinished);
                                }
                            }));
                            // This becomes m_oTaskSync.Result, which a later Close reads once the
                            // task has completed.
                            return eResult;
                        });
                    }
                }

                // Skipped while a background sync is still running: this returns Cancel so the
                // caller keeps the file open, and the task's dispatcher callback closes it later.
                // Once the task has finished, the handle is cleared here so the next close does
                // not wait on it again.
                if (m_oTaskSync != null)
                {
                    if (m_oTaskSync.IsCompleted == false)
                    {
                        // 同期中の場合
                        return EnumResult.Cancel;
                    }
                    var eRes = m_oTaskSync.Result;

                    // 待機を終了
                    m_oTaskSync = null;
                    UpdateSyncStatus(false);
                }
            }

            // データ変更状態の場合
            if (this.IsEditing && this.OpenState == EnumOpenState.OpenedEditOK)
            {
                // Unsaved edits in an editable file are saved before closing. After each failed
                // save the user is asked: Yes retries, No gives up and closes without saving,
                // Cancel keeps the file open. When the first save succeeds, the result stays None.
                string sError;

                MessageBoxResult messageResult = MessageBoxResult.None;
                do
                {
                    // 保存実行
                    if (this.Save(out sError) == EnumResult.OK) break;

                    // 保存エラー、リトライするかを確認する
                    messageResult = MessageBoxBase.ShowWarnningLevelMessage(
                        StringResource.MessageBoxText.GetSaveMLFileFailedPrompt(this.FilePath, sError),
                        MessageBoxButton.YesNoCancel,
                        MessageBoxResult.Yes);

                } while (messageResult == MessageBoxResult.Yes);

                if (messageResult == MessageBoxResult.Cancel)
                {
                    return EnumResult.Cancel;
                }

               
            }

            // クローズ
            MLFile oLastOpenedMLFile  = this.MLFile;//Closedイベントで最後に開いたMLファイルを使用している。
            // サーバー上のファイルを閉じた場合の処理（順番が大事！この時点では必要な情報がクリアされていないように！）

            if (base.IsSavedOnServer)
            {
                // Must run before SetMyField below, which empties FilePath.
                base.IsSavedOnServerBeforeClose = base.IsSavedOnServer;
                base.FilePathBeforeClose        = this.FilePath;
            }
            // Passing a null stream makes SetMyField close the stream held since Open; path, type
            // and file are cleared, so IsOpened becomes false.
            this.SetMyField(EnumOpenState.Closed, string.Empty, EnumFileType.Unknown, null, false, null);

            // Reference files belong to the closed document, so the next Open starts with an empty
            // cache.
            this.m_oReferFiles.Clear();

            // Handlers receive the file that was just closed, because MLFile is already null when
            // they run.
            this.NotifyClosed(oLastOpenedMLFile);

            // 自動退避拡張がONの場合、タイムスタンプを再設定する
            if (m_bDetachPrintingInfo_Closing)
            {
                // Sets the file's last write time back to the value recorded by the most recent
                // Open call.
                this.ResetFileLastWriteTime(m_bFilePath_Closing);
            }

            return EnumResult.OK;
        }

        //******************************************
        //   ★色付き★ ファイル情報の取得
        //
        //   引　数…なし
        //
        //   戻り値…リザルト　（0:成功、1:終了、2:失敗）
        //******************************************
        /// <summary>
        /// 情報表示
        /// </summary>
        public EnumResult ShowInfo()
        {
            string sError;
            MLFile oMLFile = this.MLFile;
            // Builds the display data for the current state, path and file, shows it with
            // IsPathSetting off, and returns the dialog's result as it is.
            FileInfoDisplayItem fileInfoDisplayItem = base.GetFileInfoDisplayItem(this.OpenState, this.FilePath, oMLFile);

            return new Info()
            {
                DataContext = fileInfoDisplayItem,
                IsPathSetting = false,
                ApplicationType = MLPrint.Manager.App.ApplicationType
            }.ShowDialog(out sError);
        }

        //******************************************
        //   ★色付き★ 編集フラグを立てる
        //
        //   引　数…なし
        //
        //   戻り値…リザルト　（true:成功、false:失敗）
        //******************************************

        /// <summary>
        /// 編集可能状態
        /// </summary>
        public bool UpdateEdit()
        {
            // Marks the open file as edited, so Close tries to save it if it was opened for
            // editing. Returns false and changes nothing when no file is open.
            if (this.IsOpened == false) return false;

            m_bIsEditing = true;

            return true;
        }

        //******************************************
        //   ★色付き★ 参照ファイルを取得する
        //
        //   引　数…filename(ファイルパス)
        //
        //   戻り値…MLFile(参照ファイル)
        //******************************************
        public override MLFile GetReferFile(string sFilePath)
        {
            return GetReferFile(sFilePath, out var _);
        }
        public MLFile GetReferFile(string sFilePath, out string sError)
        {
            sError = string.Empty;

            // 2重に読み込まないようにする
            var oMLFileInfo = m_oReferFiles.GetAndValidateMLFileInfo(sFilePath);
            // A path that GetAndValidateMLFileInfo finds in the cache returns its stored file
            // without touching the disk.
            if (oMLFileInfo != null) return oMLFileInfo.MLFile;

            // 読み込めるファイルがあるかチェック
            if (!System.IO.File.Exists(sFilePath))
            {
                // A missing file returns null with the not-found text in sError and is not cached,
                // so a later call checks the disk again.
                sError = string.Format(StringResource.MessageBoxText.GetReferFileNotFound(sFilePath));
                return null; // ファイルないなら抜ける
            }

            MLFile oMLFile = null;

            // Reference files are opened refer-only, and their stream is closed straight after
            // loading, so unlike the main file no handle is kept.
            var oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
            if (oFileStream == null) return null;

            try
            {
                oMLFile = Library.LoadMLFile(oFileStream, out sError);
                if (oMLFile == null) return null;
            }
            finally
            {
                Library.CloseMLFile(oFileStream);
            }

            // A reference file newer than this build reads is still loaded and cached; it is only
            // recorded as a warning in the error list, together with its path.
            if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion > Common.File.Data.MLFile.ApplicationFileVersionMLV6)
                    || (oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && oMLFile.FileVersion > Common.File.Data.MLFile.ApplicationFileVersion))
            {
                // 下位互換性なし
                MLPrint.Manager.Error.Add("Wrn00000001", sFilePath);
            }

            // 読み込んだファイルを追加
            m_oReferFiles.Add(new MLFileInfo(sFilePath, oMLFile, null));

            return oMLFile;
        }

        public override bool SetReferFile(string sFilePath, MLFile oMLFile)
        {
            // Replaces the cached MLFile for a path. Returns false, and adds nothing, when the
            // path is not in the cache.
            var oMLFileInfo = m_oReferFiles.GetAndValidateMLFileInfo(sFilePath);

            if (oMLFileInfo != null)
            {
                oMLFileInfo.MLFile = oMLFile;
                return true;
            }

            return false;
        }

        //******************************************
        //   ★色付き★ 参照ファイルをロードする
        //
        //   引　数…なし
        //
        //   戻り値…ロード結果
        //******************************************
        public override EnumLoadResult LoadReferFiles()
        {
            // Always returns OK. Reference files are loaded one at a time through
            // GetReferFile.
            return EnumLoadResult.OK;
        }
        #endregion

        #region 同期

        /// <summary>
        /// Shows or hides the status bar progress bar, stores the flag that IsSync reports, then
        /// raises SyncStatusChanged.
        /// </summary>
        private void UpdateSyncStatus(bool bIsSync)
        {
            // GUIの更新
            MLPrint.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsSync;

            m_bIsSync = bIsSync;

            if (SyncStatusChanged != null) SyncStatusChanged();
        }
        #endregion

        #region イベントハンドラー実行メソッド

        private void NotifyOpened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot lead to invoking null.
            OpenedEventHandler handler = this.Opened;
            if (handler != null) handler(sFilePath, eFileType, oMLFile);
        }

        private void NotifyClosed(MLFile oMLFile)
        {
            ClosedEventHandler handler = this.Closed;
            if (handler != null) handler(oMLFile);
        }

        #endregion

        #region プライベート

        /// <summary>
        /// Opens the file with the given mode and loads it, returning the stream and the file
        /// through out parameters. An exception becomes Error, with its message in sError, after
        /// HandleException reports it with false where Open passes true.
        /// </summary>
        private EnumResult LoadMLFile(string sFilePath, EnumOpenMode eOpenMode, out FileStream oFileStream, out MLFile oMLFile, out string sError)
        {
            oFileStream = null;
            oMLFile = null;
            try
            {
                oFileStream = Library.OpenMLFile(sFilePath, eOpenMode, out sError);
                if (oFileStream == null) return EnumResult.Error;

                oMLFile = Library.LoadMLFile(oFileStream, out sError);
                if (oMLFile == null) return EnumResult.Error;

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                this.HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// クラス変数のセット
        /// </summary>
        /// <param name="eOpenState"></param>
        /// <param name="sFilePath"></param>
        /// <param name="eFileType"></param>
        /// <param name="oMLFile"></param>
        /// <param name="bEditable"></param>
        /// <param name="oFileStream"></param>
        private void SetMyField(EnumOpenState eOpenState, string sFilePath, EnumFileType eFileType, MLFile oMLFile, bool bEditable, FileStream oFileStream)
        {
            // Every Open and Close goes through here. The equality checks only skip reassigning
            // identical values, and SavingFilePath always follows the new path.
            if (!m_eOpenState.Equals(eOpenState))
            {
                m_eOpenState = eOpenState;
            }

            if (!m_sFilePath.Equals(sFilePath))
            {
                m_sFilePath = sFilePath;
            }
            this.SavingFilePath = sFilePath;

            if (!m_eFileType.Equals(eFileType))
            {
                m_eFileType = eFileType;
            }

            // In every branch m_oMLFile ends up equal to oMLFile; the branches only avoid
            // reassigning the same object.
            if (m_oMLFile == null)
            {
                m_oMLFile = oMLFile;
            }
            else if (!m_oMLFile.Equals(oMLFile))
            {
                m_oMLFile = oMLFile;
            }

            this.IsEditing = bEditable;

            // A different stream, including null, closes the one held before it is replaced, so
            // this method never leaves the old stream open beside the new one; passing the same
            // stream keeps it open.
            if (m_oFileStream == null)
            {
                m_oFileStream = oFileStream;
            }
            else if (!m_oFileStream.Equals(oFileStream))
            {
                if (m_oFileStream != null)
                {
                    Library.CloseMLFile(m_oFileStream);
                }

                m_oFileStream = oFileStream;
            }
        }
        
        /// <summary>
        /// 指定されたファイルのタイムスタンプをリフレッシュします
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        private void ResetFileLastWriteTime(string sFilePath)
        {
            // An empty or whitespace path throws. Close calls this only with the path captured
            // while a file was open.
            if (string.IsNullOrWhiteSpace(sFilePath)) throw new ArgumentNullException("sFilePath");

            // Nothing happens if no Open has recorded a time yet. A failure to set the time, for
            // example on a locked or missing file, is ignored.
            if (m_dtLastWriteTime.HasValue)
            {
                try
                {
                    System.IO.File.SetLastWriteTime(sFilePath, m_dtLastWriteTime.Value);
                }
                catch (Exception)
                {
                    // ここで発生したエラーは無視する
                }
            }
        }

        /// <summary>
        /// ローカル上のMLファイルを開きます
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="eFileType"></param>
        /// <returns></returns>
        private EnumResult OpenLocalMLFile(out string sFileName, EnumFileType eFileType)
        {
            // Picks the title, filter and dialog kind by file type. Sort and Layout each get their
            // own; anything else, such as Unknown, gets the combined dialog with the filter string
            // from the resources. Cancel leaves sFileName empty.
            sFileName = string.Empty;

            var fileDialogType = EnumFileDialogType.OpenSortOrLayout;
            var title = base.GetString(Const.ResourceKey.FileDialog.OpenTitle);
            var filter = base.GetString(Const.ResourceKey.FileDialog.OpenFilter);

            if (eFileType == EnumFileType.Sort)
            {
                fileDialogType = EnumFileDialogType.OpenSort;
                title = base.GetString(Const.ResourceKey.FileDialog.OpenSortTitle);
                filter = Library.GetFilter(EnumFileType.Sort);
            }
            else if (eFileType == EnumFileType.Layout)
            {
                fileDialogType = EnumFileDialogType.OpenLayout;
                title = base.GetString(Const.ResourceKey.FileDialog.OpenLayoutTitle);
                filter = Library.GetFilter(EnumFileType.Layout);
            }

            var dialog = CustomOpenFileDialog.Create(fileDialogType);
            dialog.Title = title;
            dialog.Filter = filter;

            dialog.IsMultiSelect = false;
            if (!dialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK)) return EnumResult.Cancel;

            sFileName = dialog.FileName;
            return EnumResult.OK;

        }

        /// <summary>
        /// サーバー上のMLファイルを開きます。
        /// 図番単位、チェックアウトなし
        /// </summary>
        /// <param name="sFileName">MLファイルのローカルファイルパス</param>
        /// <returns></returns>
        private EnumResult OpenServerMLFile(out string sFileName, EnumFileType eFileType)
        {
            // If the service is not running, this warns and returns Error. Callers react only to
            // Cancel, so the empty name then makes Open return Cancel.
            sFileName = string.Empty;

            // サービスが起動しているかどうか
            if (ServiceManager.IsRunning() == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.W_MLFileManagerServiceNotRunning));
                return EnumResult.Error; // MLFileManagerServiceが動いてない！
            }

            // オフラインかどうか

            var bOnline = NetworkIO.CanConnectToServer();
            // When offline access is disabled and the server cannot be reached, the user may pick
            // a local file instead; any answer other than Yes cancels.
            if (MLPrint.Manager.App.MaintenanceSettings.ServerSettings.DisableOfflineAccess && bOnline == false)
            {
                // オフラインアクセス禁止の設定でオフラインならアクセス禁止
                var msgRes = MessageBoxBase.ShowQuestionLevelMessage(base.GetString(Const.ResourceKey.MessageBoxText.Q_CannotConnectToServerOpenLocalFile), MessageBoxButton.YesNo, null);
                if (msgRes != MessageBoxResult.Yes) return EnumResult.Cancel;

                // ローカル上のファイルを開く
                if (OpenLocalMLFile(out sFileName, eFileType) == EnumResult.Cancel) return EnumResult.Cancel;

                return EnumResult.OK;
            }

            // Only the path in Item2 is used. If it is empty or null, the caller's whitespace
            // check returns Cancel.
            var result = this.OpenFileOnServer(eFileType, false, false);

            sFileName = result.Item2;

            return EnumResult.OK;
        }

        /// <summary>
        /// 関連データを取得する場所の情報を取得する
        /// </summary>
        /// <param name="eFileReferenceLocation"></param>
        /// <returns></returns>
        public override EnumResult GetFileReferenceLocation(out EnumFileReferenceLocation eFileReferenceLocation)
        {
            // The location comes from the first source that specifies one: the base class, then
            // the options, then a dialog.
            base.GetFileReferenceLocation(out eFileReferenceLocation);
            if (eFileReferenceLocation != EnumFileReferenceLocation.NotSpecified) return EnumResult.OK;

            // オプション設定の参照位置が設定されている場合
            if (MLPrint.Manager.App.OptionData.OtherSettings.FileReferenceLocation != EnumFileReferenceLocation.NotSpecified)
            {
                eFileReferenceLocation = MLPrint.Manager.App.OptionData.OtherSettings.FileReferenceLocation;
                return EnumResult.OK;
            }

            // 確認ダイアログを表示
            var dialog = new SaveBrowseDialog(SasDialogType.Open);
            // When the dialog's SaveReferenceLocation is set, the chosen location is stored in the
            // options, which are saved before it is returned. Otherwise NotSpecified means the
            // user cancelled, and Local or Server applies to this call only.
            dialog.ShowDialog();

            try
            {
                // OK (次回から尋ねない)
                if (dialog.SaveReferenceLocation == true)
                {
                    MLPrint.Manager.App.OptionData.OtherSettings.FileReferenceLocation = dialog.FileReferenceLocation;
                    eFileReferenceLocation = dialog.FileReferenceLocation;
                    MLPrint.Manager.App.SaveOptionData();
                }
                else
                {
                    // Cancel
                    if (dialog.FileReferenceLocation == EnumFileReferenceLocation.NotSpecified) return EnumResult.Cancel;

                    // Local
                    if (dialog.FileReferenceLocation == EnumFileReferenceLocation.Local) eFileReferenceLocation = EnumFileReferenceLocation.Local;

                    // Server
                    if (dialog.FileReferenceLocation == EnumFileReferenceLocation.Server) eFileReferenceLocation = EnumFileReferenceLocation.Server;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        private bool IsDetachedPrintingInfoChanged()
        {
            // Compares what the open file holds now with the detached settings last loaded.
            // Missing settings or no open file count as unchanged.
            if ((this.MLFileSettings == null) || (this.MLFile == null)) return false;

            // Counter items are rebuilt from the file's folder, the file and the global file so
            // they can be compared with the stored ones. Missing stored counters are first
            // replaced by an empty list, so both sides serialize.
            var counterItems = ArrayOfCounterItem.Create(Path.GetDirectoryName(this.FilePath), this.MLFile,  this.GlobalFile);
            if (this.MLFileSettings.CounterItems == null) this.MLFileSettings.CounterItems = new ArrayOfCounterItem();

            // 各項目をシリアライズした文字列を作成し、確認を行う
            string bkSetting_MLFile = LibString.ToXmlString(this.MLFile.DesignSettings?.BackPrintDetailSettings);
            // Each settings group is turned into an XML string, so that whole objects can be
            // compared as text.
            string cmSetting_MLFile = LibString.ToXmlString(counterItems);
            string exSetting_MLFile = LibString.ToXmlString(this.MLFile.InputSettings.ExternalFileSettings);
            string ocSetting_MLFile = LibString.ToXmlString(this.MLFile.InputSettings.OdbcSettings);
            string xlSetting_MLFile = LibString.ToXmlString(this.MLFile.InputSettings.ExcelSettings);
            string pdSetting_MLFile = LibString.ToXmlString(this.MLFile.DesignSettings?.PrintDetailSettings);
            string poSetting_MLFile = LibString.ToXmlString(this.MLFile.InputSettings.PrintOperationSettings);

            string bkSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.BackPrintDetailSettings);
            string cmSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.CounterItems);
            string exSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.ExternalFileSettings);
            string ocSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.OdbcSettings);
            string xlSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.ExcelSettings);
            string pdSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.PrintDetailSettings);
            string poSetting_MLSetting = LibString.ToXmlString(this.MLFileSettings.PrintOperationSettings);

            // Any single difference counts as a change. The printer and group texts and all XML
            // strings are compared ignoring case, so a default printer renamed only in case, such
            // as Label1 to LABEL1, is not a change. The device ID and the print destination must
            // match exactly.
            if (this.MLFileSettings.CloudPrinterDeviceID != this.MLFile.CloudPrinterDeviceID ||
                !StringComparer.OrdinalIgnoreCase.Equals(this.MLFileSettings.CloudPrinterDeviceName, this.MLFile.CloudPrinterDeviceName) ||
                !StringComparer.OrdinalIgnoreCase.Equals(this.MLFileSettings.CloudPrinterGroupFilter, this.MLFile.CloudPrinterGroupFilter) ||
                !StringComparer.OrdinalIgnoreCase.Equals(this.MLFileSettings.CloudPrinterGroupID, this.MLFile.CloudPrinterGroupID) ||
                !StringComparer.OrdinalIgnoreCase.Equals(this.MLFileSettings.CloudPrinterGroupName, this.MLFile.CloudPrinterGroupName) ||
                !StringComparer.OrdinalIgnoreCase.Equals(this.MLFileSettings.CloudPrinterName, this.MLFile.CloudPrinterName) ||
                !StringComparer.OrdinalIgnoreCase.Equals(this.MLFileSettings.DefaultPrinter, this.MLFile.DefaultPrinter) ||
                this.MLFileSettings.PrintDestination != this.MLFile.PrintDestination ||
                !StringComparer.OrdinalIgnoreCase.Equals(bkSetting_MLSetting, bkSetting_MLFile) ||
                !StringComparer.OrdinalIgnoreCase.Equals(cmSetting_MLSetting, cmSetting_MLFile) ||
                !StringComparer.OrdinalIgnoreCase.Equals(exSetting_MLSetting, exSetting_MLFile) ||
                !StringComparer.OrdinalIgnoreCase.Equals(ocSetting_MLSetting, ocSetting_MLFile) ||
                !StringComparer.OrdinalIgnoreCase.Equals(xlSetting_MLSetting, xlSetting_MLFile) ||
                !StringComparer.OrdinalIgnoreCase.Equals(pdSetting_MLSetting, pdSetting_MLFile) ||
                !StringComparer.OrdinalIgnoreCase.Equals(poSetting_MLSetting, poSetting_MLFile)
            ) return true;

            // 何れの情報も同じ場合は、更新不要
            return false;
        }

        /// <summary>
        /// ファイル保存中状態を更新
        /// </summary>
        /// <param name="bSaving">ファイル保存中状態。true=ファイル保存中、false=ファイル保存中以外</param>
        private void UpdateSavingFileStatus(bool bSaving)
        {
            // Does nothing until the main window and both view models exist.
            if (MLPrint.Manager.Window.Main == null || MLPrint.Manager.Window.MainViewModel == null || MLPrint.Manager.Window.StatusBarViewModel == null) return;

            // Only the first start of a save records whether the status bar was visible; while the
            // saving text already shows, a further start changes nothing. Dispatcher.Invoke lets
            // this run from any thread.
            if (bSaving && !MLPrint.Manager.Window.StatusBarViewModel.IsSavingTextVisible)
            {
                // ステータスバー表示(開始ログと終了ログの間にステータスバーを表示する必要があるため、後で閉じる)
                m_bOldIsShowStatusBar = Application.Current.Dispatcher.Invoke(() => MLPrint.Manager.Window.Main.StatusBar.Visibility == Visibility.Visible);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    MLPrint.Manager.Window.MainViewModel.ViewCommand.ShowStatusViewCommand.Execute(null);
                    MLPrint.Manager.Window.StatusBarViewModel.IsSavingTextVisible = true;
                });
            }
            else if (!bSaving)
            {
                // When a save ends, the status bar is closed again only if it was hidden when the
                // save began; the saving text is hidden in every case.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // ステータスバーの元の状態に戻す(閉じる)
                    if (!m_bOldIsShowStatusBar)
                    {
                        MLPrint.Manager.Window.MainViewModel.ViewCommand.CloseStatusViewCommand.Execute(null);
                    }

                    MLPrint.Manager.Window.StatusBarViewModel.IsSavingTextVisible = false;
                });
            }
        }

        #endregion
    }
}
