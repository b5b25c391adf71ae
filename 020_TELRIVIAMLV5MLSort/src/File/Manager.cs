/*
 * Keeps the one document this process edits (its MLFile, path, type, open state, edit flag and the
 * FileStream held on disk) and runs create, open, save, save-as, file-info editing and close
 * against that state. Create, open, save, save-as and close take the AutoSave lock and pause
 * auto-save with Wait before touching state, and every change of path, stream or open state goes
 * through SetMyField. Successful create and open then reload reference files, clear the undo
 * buffer, restart auto-save and raise Created or Opened, while close stops auto-save and raises
 * Closed. When a document is already open, create and open requests launch another process of the
 * same executable instead. InitializeEvents hooks option changes and undo/redo of file-info edits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File.UI.Dialog;
using TELRIVIA.MLV5.Common.FontRecovery.UI.Dialog;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.MLSort.File
{
    using Library = TELRIVIA.MLV5.Common.File.Library;
    using StringResource = TELRIVIA.MLV5.Common.File.StringResource;
    /// <summary>
    /// ファイル情報変更通知デリゲート
    /// </summary>
    /// <param name="eFileType"></param>
    /// <param name="oMLFile"></param>
    public delegate void CreatedEventHandler(EnumFileType eFileType, MLFile oMLFile);

    /// <summary>
    /// ファイル情報変更通知デリゲート
    /// </summary>
    /// <param name="sFilePath"></param>
    /// <param name="eFileType"></param>
    /// <param name="oMLFile"></param>
    public delegate void OpenedEventHandler(string sFilePath, EnumFileType eFileType, MLFile oMLFile);

    /// <summary>
    /// 保存処理後コールバック
    /// </summary>
    /// <param name="sFilePath">セーブ成功したファイルのパス</param>
    /// <param name="oMLFile">セーブしたファイルの内容</param>
    public delegate void SavedEventHandler(string sFilePath, MLFile oMLFile);

    /// <summary>
    /// 保存処理後コールバック
    /// </summary>
    /// <param name="sOldFilePath">セーブ前のファイルのパス</param>
    /// <param name="sNewFilePath">セーブ成功したファイルのパス</param>
    /// <param name="oMLFile">セーブしたファイルの内容</param>
    public delegate void SavedAsEventHandler(string sOldFilePath, string sNewFilePath, MLFile oMLFile);

    /// <summary>
    /// 閉じる処理後コールバック
    /// </summary>
    /// <param name="oMLFile">閉じたファイルの内容</param>
    public delegate void ClosedEventHandler(MLFile oMLFile);

    /// <summary>
    /// 管理座席表・仕分表・窓口の読み含む全てのファイル情報を管理するクラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.File.ManagerBase
    {
        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースファイルパス
            /// </summary>
            public const string ResourceFilePath = "File/String.xaml";

            /// <summary>
            /// 一時ファイル名
            /// </summary>
            public const string TempFileFormat = "{0}({1})-{2}.{3}";

            /// <summary>
            /// 一時ファイル日時
            /// </summary>
            public const string TempFileDateFormat = "MM-dd HH-mm";

            /// <summary>
            /// Argument strings handed to a new process of this same executable by StartMLSort.
            /// Open is a format string whose placeholder receives the already quoted path, so a
            /// path such as C:\a b\x becomes "C:\a b\x" /s and stays one argument even with spaces.
            /// </summary>
            public struct CommandLine
            {
                /// <summary>
                /// コマンドライン：新規作成(仕分)
                /// </summary>
                public const string Sort = "/t:Sort /s";

                /// <summary>
                /// コマンドライン：新規作成(窓口の読み)
                /// </summary>
                public const string Wizard = "/t:Sort /s /z";

                /// <summary>
                /// コマンドライン：開く
                /// </summary>
                public const string Open = "{0} /s";
            }
        }

        /// <summary>
        /// リソースキー
        /// </summary>
        private struct ResourceKey
        {
            /// <summary>
            /// Keys resolved through GetString against the dictionary the constructor loads from
            /// Const.ResourceFilePath. Several are used with an extra argument (an error text from
            /// OpenMLFile or SaveMLFile, or a file path), so renaming a key here requires the same
            /// key in that dictionary.
            /// </summary>
            public struct MessageBoxText
            {
                /// <summary>
                /// Each constant's value is the dictionary key itself, prefixed with its group
                /// name, so a missing key only shows up when that message is first displayed.
                /// </summary>
                public const string E_StartMLSort = "MessageBoxText.E_StartMLSort";
                public const string Q_LoadBackupUpFile = "MessageBoxText.Q_LoadBackupUpFile";
                public const string W_LoadBackupFile = "MessageBoxText.W_LoadBackupFile";
                public const string W_GetOptionData = "MessageBoxText.W_GetOptionData";
                public const string W_Trial = "MessageBoxText.W_Trial";
                public const string W_MLV4File = "MessageBoxText.W_MLV4File";
                public const string W_FileNotFound = "MessageBoxText.W_FileNotFound";
                public const string Q_OpenReadOnly = "MessageBoxText.Q_OpenReadOnly";
                public const string Q_OpenReferOnly = "MessageBoxText.Q_OpenReferOnly";
                public const string Q_OpenAutoBackup = "MessageBoxText.Q_OpenAutoBackup";
                public const string E_CopyAutoBackup = "MessageBoxText.E_CopyAutoBackup";
                public const string E_OpenError = "MessageBoxText.E_OpenError";
                public const string E_LoadError = "MessageBoxText.E_LoadError";
                public const string Q_FileTypeMismatch = "MessageBoxText.Q_FileTypeMismatch";
                public const string W_CompactOpen = "MessageBoxText.W_CompactOpen";
                public const string W_NotOpened = "MessageBoxText.W_NotOpened";
                public const string W_NotEditable = "MessageBoxText.W_NotEditable";
                public const string Q_VersionMismatch = "MessageBoxText.Q_VersionMismatch";
                public const string Q_FixedFileSave = "MessageBoxText.Q_FixedFileSave";
                public const string Q_OpenedReferOnly = "MessageBoxText.Q_OpenedReferOnly";
                public const string W_LockError = "MessageBoxText.W_LockError";
                public const string E_SaveError = "MessageBoxText.E_SaveError";
                public const string Q_EditSave = "MessageBoxText.Q_EditSave";
                public const string Q_AssignLayoutNotFound = "MessageBoxText.Q_AssignLayoutNotFound";
                public const string W_PrintNumberZeroOrMultiple = "MessageBoxText.W_PrintNumberZeroOrMultiple";
            }
            public struct UndoOperation
            {
                /// <summary>
                /// Label for the undo entry that ShowInfo registers when file-info settings are
                /// changed through the info dialog.
                /// </summary>
                public const string UpdateFileInfo = "UndoOperation.UpdateFileInfo";
            }
            public struct FileDialog
            {
                /// <summary>
                /// Dialog titles: OpenTitle is used by Open() and OpenSortTitle by OpenSort().
                /// </summary>
                public const string OpenTitle = "FileDialog.OpenTitle";
                public const string OpenSortTitle = "FileDialog.OpenSortTitle";
            }
        }

        /// <summary>
        /// ファイル情報変更通知イベント (新規作成)
        /// </summary>
        public event CreatedEventHandler Created;

        /// <summary>
        /// ファイル情報変更通知イベント (開く)
        /// </summary>
        public event OpenedEventHandler Opened;

        /// <summary>
        /// ファイル情報変更通知イベント (上書き保存)
        /// </summary>
        public event SavedEventHandler Saved;

        /// <summary>
        /// ファイル情報変更通知イベント (別名で保存)
        /// </summary>
        public event SavedAsEventHandler SavedAs;

        /// <summary>
        /// ファイル情報変更通知イベント (閉じる)
        /// </summary>
        public event ClosedEventHandler Closed;

        /// <summary>
        /// 編集状態を変更した場合のフックイベント
        /// </summary>
        public event EventHandler EditStatusChanged;

        /// <summary>
        /// ファイルの開き状態
        /// </summary>
        private EnumOpenState m_eOpenState;

        /// <summary>
        /// 編集中のファイル情報
        /// </summary>
        private MLFile m_oMLFile;

        /// <summary>
        /// 編集中かどうか
        /// </summary>
        private bool m_bIsEditing;

        /// <summary>
        /// 開いているファイルのストリーム
        /// </summary>
        private FileStream m_oFileStream;

        /// <summary>
        /// グローバルファイル情報
        /// </summary>
        private MLFile m_oGlobalFile;

        /// <summary>
        /// 開いているグローバルファイルのストリーム
        /// </summary>
        private FileStream m_oGlobalFileStream;

        /// <summary>
        /// 自動保存
        /// </summary>
        private AutoSave m_oAutoSave;

        /// <summary>
        /// ファイルパス
        /// </summary>
        private string m_sFilePath = string.Empty;

        /// <summary>
        /// ファイルタイプ
        /// </summary>
        private EnumFileType m_eFileType = EnumFileType.Unknown;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize has run base initialisation successfully; callers can
            // use it to tell whether the manager is usable.
            this.IsInitialized = false;

            // A detached FrameworkElement only serves as a holder for the resource dictionary;
            // SetRecource must receive it before any GetString call, because every message box
            // text in this class is looked up through it.
            FrameworkElement oResource = new FrameworkElement();
            oResource.Resources = LibResource.GetDictionary(Const.ResourceFilePath);
            this.SetRecource(oResource);

            //　AutoSaveの初期化
            this.m_oAutoSave = new AutoSave(this);
        }

        /// <summary>
        /// ファイルの状態を取得します。
        /// </summary>
        public override bool IsOpened
        {
            get
            {
                // Any state other than Closed counts as open, including CreateNew, so a new
                // unsaved document already makes later create and open requests start another
                // process.
                return this.OpenState != EnumOpenState.Closed;
            }
        }
        /// <summary>
        /// ファイルの状態を取得します。
        /// </summary>
        public override EnumOpenState OpenState
        {
            get
            {
                return this.m_eOpenState;
            }
        }

        /// <summary>
        /// ファイルのパスを取得します。
        /// </summary>
        public override string FilePath
        {
            get
            {
                return this.m_sFilePath;
            }
        }

        /// <summary>
        /// ファイルの種類を取得します。
        /// </summary>
        public override EnumFileType FileType
        {
            get
            {
                return this.m_eFileType;
            }
        }

        /// <summary>
        /// ファイルのフォルダパスを取得します。
        /// </summary>
        public override string Folder
        {
            get
            {
                return Path.GetDirectoryName(this.m_sFilePath);
            }
        }

        /// <summary>
        /// 座席表情報を取得します。
        /// </summary>
        public override MLFile MLFile
        {
            get
            {
                return this.m_oMLFile;
            }
        }

        /// <summary>
        /// 編集中の状態かどうかを取得・設定します。
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return this.m_bIsEditing;
            }
            private set
            {
                // Assigning the same value again is ignored, so EditStatusChanged fires only on a
                // real transition, e.g. false→true once no matter how many edits call UpdateEdit.
                if (value != this.m_bIsEditing)
                {
                    this.m_bIsEditing = value;

                    // The handler list is copied to a local first so an unsubscribe between the
                    // null check and the call cannot produce a null invocation.
                    EventHandler h = this.EditStatusChanged;
                    if (h != null)
                    {
                        h(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// グローバルファイルを利用しているかどうかを取得します
        /// </summary>
        public override bool HasGlobal
        {
            get
            {
                // Fixed to false, so GlobalFile below always returns null even though SetMyField
                // still stores a global file and stream.
                return false;
            }
        }

        /// <summary>
        /// グローバル表情を取得します
        /// </summary>
        public override MLFile GlobalFile
        {
            get
            {
                if (this.HasGlobal)
                {
                    return this.m_oGlobalFile;
                }
                return null;
            }
        }

        /// <summary>
        /// 自動保存の状態を取得します
        /// </summary>
        public bool IsAutoSave
        {
            get
            {
                // Option data can be absent when options could not be read; auto-save then reports
                // as off.
                if (TELRIVIA.MLV5.MLSort.Manager.App.OptionData != null)
                {
                    return TELRIVIA.MLV5.MLSort.Manager.App.OptionData.AutoSave.AutoSave;
                }
                return false;
            }
        }

        /// <summary>
        /// 自動保存間隔を取得します
        /// </summary>
        public int AutoSaveInterval
        {
            get
            {
                if (TELRIVIA.MLV5.MLSort.Manager.App.OptionData != null)
                {
                    return TELRIVIA.MLV5.MLSort.Manager.App.OptionData.AutoSave.AutoSaveInterval;
                }
                // -1 signals missing option data, paired with IsAutoSave returning false in the
                // same situation.
                return -1;
            }
        }

        /// <summary>
        /// 最近使用したファイルの保存先パス
        /// </summary>
        protected override string RecentFilePath
        {
            get
            {
                // Both data-folder files use names specific to this manager, combined with the
                // shared DataFolder from the application base manager.
                return Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.DataFolder, @"MLSort.RecentFiles.xml");
            }
        }

        /// <summary>
        /// 前回開いたフォルダが書かれているファイルへのパス
        /// </summary>
        protected override string InitialFolderFilePath
        {
            get
            {
                return Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.DataFolder, @"MLSort.InitialFolder.xml");
            }
        }

        /// <summary>
        /// 前回開いたフォルダファイルのフォーマットのバージョン
        /// </summary>
        protected override Version InitialFolderAppVersion
        {
            get
            {
                return new Version(1, 0, 0, 0);
            }
        }

        /// <summary>
        /// セーブ中のファイルパス
        /// </summary>
        protected override string SavingFilePath { get; set; }

        /// <summary>
        /// セーブ中のフォルダ
        /// </summary>
        protected override string SavingFolder
        {
            get
            {
                try
                {
                    // Before the first save or after a close SavingFilePath may be null, giving a
                    // null folder; any exception from GetDirectoryName (e.g. an invalid path) is
                    // also turned into null instead of escaping to the caller.
                    if (this.SavingFilePath == null)
                    {
                        return null;
                    }
                    return Path.GetDirectoryName(this.SavingFilePath);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// マネージャの初期化を行います。
        /// </summary>
        /// <param name="sError">初期化に失敗した場合のエラー情報</param>
        public override bool Initialize(out string sError)
        {
            // 基本クラスの初期化
            if (!base.Initialize(out sError))
            {
                // On base failure sError carries the base error text and IsInitialized is left
                // false.
                return false;
            }

            this.IsInitialized = true;

            return true;
        }

        /// <summary>
        /// 独自のイベントをフックします
        /// </summary>
        public void InitializeEvents()
        {
            // Kept apart from Initialize and must be called once the App and Edit managers exist;
            // without it undo/redo of file-info edits does nothing here and option changes do not
            // restart auto-save.
            TELRIVIA.MLV5.MLSort.Manager.App.OptionChanged += this.App_OptionChanged;

            TELRIVIA.MLV5.MLSort.Manager.Edit.Undo += new UndoEventHandler(this.UndoRedo_Undo);
            TELRIVIA.MLV5.MLSort.Manager.Edit.Redo += new RedoEventHandler(this.UndoRedo_Redo);
        }

        /// <summary>
        /// 座席表を作成します。
        /// </summary>
        /// <returns></returns>
        public EnumResult CreateSort(bool bBackup = false)
        {
            string sError;
            MLFile oMLFile = null;
            FileStream oFileStream = null;

            try
            {
                // Holding the AutoSave lock and calling Wait pauses background auto-saving while
                // the document state is replaced; the lock is re-entrant on the same thread, so
                // the nested calls into Open further down do not deadlock.
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // A document is already loaded, so the new one is created in a separate
                    // process launched with the Sort arguments; this instance's document is left
                    // untouched and the launch result is returned as is.
                    if (this.IsOpened)
                    {
                        // 新規作成コマンドを発行
                        EnumResult eResult = this.StartMLSort(EnumStartMLSortType.CreateSort, string.Empty, out sError);

                        // 新規作成コマンド発行エラーの場合
                        if (eResult == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(
                                this.GetString(ResourceKey.MessageBoxText.E_StartMLSort, sError),
                                MessageBoxButton.OK,
                                null, "#AppName#");
                        }

                        return eResult;
                    }

                    // Recovery is offered only when requested, when at least one backup is listed
                    // and when the user confirms in the dialog; otherwise execution falls through
                    // to creating an empty document.
                    if (bBackup)
                    {
                        SelectBackupParam oParam = SelectBackupParam.Create();
                        if (oParam.BackupFileInfos.Count > 0)
                        {
                            SelectBackup oSelectBackup = new SelectBackup(oParam);
                            if (oSelectBackup.ShowDialog() == EnumResult.OK)
                            {
                                string sBackupFilePath = oParam.SelectFilePath;
                                // The chosen backup is opened with bBackup true, which makes the
                                // private Open load it as a new unsaved document instead of
                                // binding to the backup path.
                                EnumResult eResult = Open(sBackupFilePath, EnumFileType.Unknown, true, true);
                                if (eResult == EnumResult.OK)
                                {
                                    // The backup is removed only after a successful open; on
                                    // Cancel or Error it stays on disk.
                                    Library.DeleteFile(sBackupFilePath);
                                }
                                return eResult;
                            }
                        }
                    }

                    // オプション情報取得チェック
                    if (TELRIVIA.MLV5.MLSort.Manager.App.OptionData == null)
                    {
                        // オプションを取得できませんでした。
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_GetOptionData),
                            MessageBoxButton.OK, null, "#AppName#");
                        // Returning here happens before SetMyField, so the manager stays Closed
                        // and no event is raised.
                        return EnumResult.Error;
                    }

                    // Calls with no argument bind to the parameterless overload, which authorises
                    // with false; unlike the open paths, the returned edition is not checked here.
                    this.Activation();
                    if (this.MLFile == null)
                    {
                        // A fresh document of type Sort is built only when nothing is held; after
                        // Close the held document is null, so this normally runs.
                        oMLFile = new MLFile(EnumFileType.Sort);
                    }

                    // The new document gets a generated temporary path, no stream and a clean edit
                    // flag; the CreateNew state is what later makes Save show a save dialog
                    // instead of writing over that temporary path.
                    SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(EnumFileType.Sort), EnumFileType.Sort, oMLFile, false, null, null, null);

                    // 基準ファイルの読み込み
                    this.LoadReferFiles();

                    // Created is raised after reference files are reloaded, then the undo buffer
                    // is cleared so no entry from a previous document can be applied to the new
                    // one.
                    NotifyCreated(EnumFileType.Sort, oMLFile);

                    // バッファクリア
                    TELRIVIA.MLV5.MLSort.Manager.Edit.ClearBuffer();

                    // 自動保存開始
                    this.m_oAutoSave.Start();

                    return EnumResult.OK;
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                // Any unexpected exception is reported through HandleException and turned into
                // Error; the lock statement releases the AutoSave lock on the way out.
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

        /// <summary>
        /// 窓口の読みを作成します。
        /// </summary>
        /// <returns></returns>
        public EnumResult CreateWizard(bool bBackup = false)
        {
            string sError;
            MLFile oMLFile = null;
            FileStream oFileStream = null;

            try
            {
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // Same hand-off as CreateSort but with the Wizard arguments, so the new
                    // process starts in the wizard mode.
                    if (this.IsOpened)
                    {
                        // 新規作成コマンドを発行
                        EnumResult eResult = this.StartMLSort(EnumStartMLSortType.CreateWizard, string.Empty, out sError);

                        // 新規作成コマンド発行エラーの場合
                        if (eResult == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(
                                this.GetString(ResourceKey.MessageBoxText.E_StartMLSort, sError),
                                MessageBoxButton.OK,
                                null, "#AppName#");
                        }

                        return eResult;
                    }

                    // Backup recovery here is identical to CreateSort: a recovered backup is
                    // opened as is and the assign/judge steps below are not run for it.
                    if (bBackup)
                    {
                        SelectBackupParam oParam = SelectBackupParam.Create();
                        if (oParam.BackupFileInfos.Count > 0)
                        {
                            SelectBackup oSelectBackup = new SelectBackup(oParam);
                            if (oSelectBackup.ShowDialog() == EnumResult.OK)
                            {
                                string sBackupFilePath = oParam.SelectFilePath;
                                EnumResult eResult = Open(sBackupFilePath, EnumFileType.Unknown, true, true);
                                if (eResult == EnumResult.OK)
                                {
                                    Library.DeleteFile(sBackupFilePath);
                                }
                                return eResult;
                            }
                        }
                    }

                    // オプション情報取得チェック
                    if (TELRIVIA.MLV5.MLSort.Manager.App.OptionData == null)
                    {
                        // オプションを取得できませんでした。
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_GetOptionData),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    this.Activation();
                    if (this.MLFile == null)
                    {
                        oMLFile = new MLFile(EnumFileType.Sort);
                    }

                    // The document is set up exactly as in CreateSort, with type Sort, before
                    // assignment runs.
                    SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(EnumFileType.Sort), EnumFileType.Sort, oMLFile, false, null, null, null);

                    // 基準ファイルの読み込み
                    this.LoadReferFiles();

                    NotifyCreated(EnumFileType.Sort, oMLFile);

                    // バッファクリア
                    TELRIVIA.MLV5.MLSort.Manager.Edit.ClearBuffer();

                    // 自動保存開始
                    this.m_oAutoSave.Start();

                    // 担当を割り当てます
                    if (TELRIVIA.MLV5.MLSort.Manager.Sort.SetAssign() == EnumResult.OK)
                    {
                        // 判定を割り当てます
                        TELRIVIA.MLV5.MLSort.Manager.Sort.SetJudge();
                    }

                    // OK is returned even when SetAssign does not succeed; in that case SetJudge
                    // is skipped and the document stays open without judges.
                    return EnumResult.OK;
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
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

        /// <summary>
        /// 座席表・仕分表を開きます。
        /// </summary>
        /// <returns></returns>
        public EnumResult Open()
        {
            try
            {
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // アクティベート
                    EnumOperateEdition iLastOpEdition = TELRIVIA.MLV5.MLSort.Manager.App.OperateEdition;

                    // Authorises ignoring temporary flags; when the result is not an operating
                    // edition, the edition saved just before is restored, so a failed check does
                    // not change App.OperateEdition.
                    if (!AuthenticateBase.IsOperateEdition(this.Activation(true)))
                    {
                        TELRIVIA.MLV5.MLSort.Manager.App.SetOperateEdition(iLastOpEdition);
                    }


                    // ファイルを開くダイアログ表示
                    CustomOpenFileDialog oOFDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenMLFile);
                    oOFDialog.Title = this.GetString(ResourceKey.FileDialog.OpenTitle);
                    // The filter comes from the Unknown file type, while OpenSort below uses the
                    // Sort filter.
                    oOFDialog.Filter = Library.GetFilter(EnumFileType.Unknown);
                    oOFDialog.IsMultiSelect = false;

                    // Repeats until the user cancels or picks an acceptable path; a full edition
                    // accepts the first choice, a trial edition only a path passing
                    // CheckTrialFilePath.
                    while (true)
                    {
                        if (TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition)
                        {
                            // お試し版用体験フォルダが無い場合は、作成する
                            Library.CreateTrielFolder();

                            oOFDialog.FileName = null;
                            // In a trial edition each pass clears the previously rejected name and
                            // points the dialog back at the trial folder under the common
                            // documents folder, which CreateTrielFolder has just ensured exists.
                            oOFDialog.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6");
                        }

                        if (!oOFDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            // Cancelling the dialog returns before any state change.
                            return EnumResult.Cancel;
                        }

                        // お試し版で体験フォルダの直下以外を指定した場合は、ダイアログを表示する
                        if (!TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition || Library.CheckTrialFilePath(oOFDialog.FileName))
                        {
                            // A rejected trial path falls through to the W_Trial warning and the
                            // dialog is shown again. Once accepted, the private Open is called
                            // with bActivation false because activation already ran above.
                            break;
                        }
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_Trial),
                            MessageBoxButton.OK, null, "#AppName#");
                    }

                    // ファイルを開く
                    return this.Open(oOFDialog.FileName, EnumFileType.Unknown, false, false);
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 座席表・仕分表を開きます。
        /// </summary>
        /// <returns></returns>
        public EnumResult Open(string sFilePath)
        {
            try
            {
                // Opens a known path without a dialog; the private Open is called with bActivation
                // true so it performs the license check itself.
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // ファイルを開く
                    return this.Open(sFilePath, EnumFileType.Unknown, true, false);
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 仕分を開きます。
        /// </summary>
        /// <returns></returns>
        public EnumResult OpenSort()
        {
            try
            {
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // アクティベート
                    EnumOperateEdition iLastOpEdition = TELRIVIA.MLV5.MLSort.Manager.App.OperateEdition;

                    if (!AuthenticateBase.IsOperateEdition(this.Activation(true)))
                    {
                        TELRIVIA.MLV5.MLSort.Manager.App.SetOperateEdition(iLastOpEdition);
                    }

                    // ファイルを開くダイアログ表示
                    CustomOpenFileDialog oOFDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenSort);
                    oOFDialog.Title = this.GetString(ResourceKey.FileDialog.OpenSortTitle);
                    oOFDialog.Filter = Library.GetFilter(EnumFileType.Sort);
                    oOFDialog.IsMultiSelect = false;

                    while (true)
                    {
                        // In a trial edition the dialog is prefilled with the fixed trial Sort
                        // file on every pass, and the same CheckTrialFilePath loop as Open()
                        // applies.
                        if (TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition)
                        {
                            // お試し版用体験フォルダが無い場合は、作成する
                            Library.CreateTrielFolder();

                            // 体験フォルダのファイルを指定する
                            oOFDialog.FileName = Library.GetTrialFilePath(EnumFileType.Sort);
                        }

                        if (!oOFDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            return EnumResult.Cancel;
                        }

                        // お試し版で体験フォルダの直下以外を指定した場合は、ダイアログを表示する
                        if (!TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition || Library.CheckTrialFilePath(oOFDialog.FileName))
                        {
                            // The chosen file is passed on with file type Unknown, so the private
                            // Open does not raise a type-mismatch prompt for it.
                            break;
                        }
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_Trial),
                            MessageBoxButton.OK, null, "#AppName#");
                    }

                    // ファイルを開く
                    return this.Open(oOFDialog.FileName, EnumFileType.Unknown, false, false);
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 担当へ割り当てたレイアウトファイルが存在するかチェックし、存在しないものを取り除きます。
        /// </summary>
        /// <param name="oMLFile">対象のファイル情報(nullの場合は編集中のファイル情報)</param>
        /// <returns>結果</returns>
        public EnumResult CheckAssignLayoutExist(MLFile oMLFile = null)
        {
            if (oMLFile == null)
            {
                // With no argument the check runs on the document being edited; the private Open
                // passes the freshly loaded document instead, before it becomes current.
                oMLFile = this.m_oMLFile;
            }

            // 存在しないレイアウトファイルのパス
            List<string> lstNotFoundPaths = new List<string>();
            // First pass only asks: each layout whose FullPath does not exist gets an OK/Cancel
            // prompt, and Cancel returns before anything is removed, leaving the document
            // unchanged.
            foreach (LayoutInfo oLayoutInfo in oMLFile.SortSettings.LayoutInfos)
            {
                if (!System.IO.File.Exists(oLayoutInfo.FullPath))
                {
                    if (MessageBoxBase.ShowQuestionLevelMessage(
                            this.GetString(ResourceKey.MessageBoxText.Q_AssignLayoutNotFound, oLayoutInfo.FullPath),
                            MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                    // A path is collected once per missing entry, so two entries with the same
                    // missing path prompt twice and add the path twice; the second removal pass
                    // then simply finds nothing left.
                    lstNotFoundPaths.Add(oLayoutInfo.FullPath);
                }
            }

            // 存在しないレイアウトファイルの割り当てを取り除く
            foreach (string sNotFoundPath in lstNotFoundPaths)
            {
                // ToList takes a snapshot so Remove can run on the live collection while
                // iterating.
                foreach (LayoutInfo oLayoutInfo in oMLFile.SortSettings.LayoutInfos.ToList())
                {
                    if (oLayoutInfo.FullPath == sNotFoundPath)
                    {
                        oMLFile.SortSettings.LayoutInfos.Remove(oLayoutInfo);
                        // UpdateEdit only marks editing when a document is open; during the
                        // private Open the state is still Closed, so removals made there do not
                        // set the edit flag.
                        this.UpdateEdit();
                    }
                }
                // Judge values pointing at the same missing file are removed too, so no judge
                // refers to a layout that was dropped.
                foreach (LayoutJudgeValue oJudgeValue in oMLFile.SortSettings.LayoutJudgeInfo.JudgeValues.ToList())
                {
                    if (oJudgeValue.FullPath == sNotFoundPath)
                    {
                        oMLFile.SortSettings.LayoutJudgeInfo.JudgeValues.Remove(oJudgeValue);
                        this.UpdateEdit();
                    }
                }
            }

            // OK is returned both when nothing was missing and when missing entries were removed.
            return EnumResult.OK;
        }

        /// <summary>
        /// ファイルを保存(上書き保存)します。
        /// </summary>
        /// <returns></returns>
        public EnumResult Save()
        {
            string sError;
            FileStream oFileStream = null;

            try
            {
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // ファイルが開かれていない場合
                    if (!this.IsOpened)
                    {
                        // Nothing open: warn and return Cancel without writing.
                        MessageBoxBase.ShowWarnningLevelMessage(
                            this.GetString(ResourceKey.MessageBoxText.W_NotOpened),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Cancel;
                    }

                    // ファイルをセーブできないエラーが発生した場合
                    if (!this.CanSave(out sError))
                    {
                        // CanSave supplies the message text, e.g. when the print-number rule for
                        // Sort documents fails.
                        MessageBoxBase.ShowWarnningLevelMessage(
                            sError,
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Cancel;
                    }

                    // An unedited document is not written; Cancel is returned silently. Close only
                    // calls Save when the edit flag is set.
                    if (!this.IsEditing)
                    {
                        return EnumResult.Cancel;
                    }

                    // 出力形式がMLV6で、出力ファイルバージョンが入力ファイルバージョンと異なっている場合
                    // もしくは、出力形式が座席表・仕分表で、出力ファイルバージョンが入力ファイルバージョンと異なっている場合
                    if (this.MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && this.MLFile.MLFileVersion != MLFile.ApplicationFileVersionMLV6 ||
                        this.MLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && this.MLFile.FileVersion != MLFile.ApplicationFileVersion)
                    {
                        // Because && binds tighter than ||, the prompt appears when the creator is
                        // MLV6 with an MLFileVersion other than the application's, or MLV5 with a
                        // FileVersion other than the application's; the default button is Cancel.
                        if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_VersionMismatch),
                                MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }

                    // お試し版の場合はファイルを固定
                    if (TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition)
                    {
                        // Trial editions always save into the fixed trial file for the document
                        // type, after the user confirms the path shown in the question.
                        if (MessageBoxBase.ShowQuestionLevelMessage(
                                this.GetString(ResourceKey.MessageBoxText.Q_FixedFileSave, Library.GetTrialFilePath(this.MLFile.FileType)),
                                MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                        // お試し版用体験フォルダが無い場合は、作成する
                        Library.CreateTrielFolder();

                        // 現在のファイルが体験時のファイルと異なる場合
                        if ((this.m_oFileStream == null) || (!Library.GetTrialFilePath(this.MLFile.FileType).Equals(this.m_oFileStream.Name)))
                        {
                            // 体験用ファイルを開く
                            oFileStream = TELRIVIA.MLV5.Common.File.Library.OpenMLFile(Library.GetTrialFilePath(this.MLFile.FileType), EnumOpenMode.Edit, out sError);
                            // A new stream is opened only when the held stream is missing or is
                            // not the trial file; otherwise oFileStream stays null and the held
                            // stream is written below.
                            if (oFileStream == null)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_LockError, sError),
                                    MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                        }
                    }
                    // 新規作成で開かれている場合
                    else if (this.OpenState == EnumOpenState.CreateNew)
                    {
                        // ファイルを保存ダイアログ表示
                        CustomSaveFileDialog oSFDialog = CustomSaveFileDialog.Create(this.GetSaveFileDialogType());
                        // A new document has no real target yet, so the user must choose one
                        // through the dialog type matching the current file type.
                        oSFDialog.Filter = Library.GetFilter(this.FileType);

                        // Loops until the chosen path can be opened for editing; a lock failure
                        // shows W_LockError and reopens the dialog, and Cancel leaves everything
                        // unchanged.
                        while (true)
                        {
                            if (oSFDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                            {
                                return EnumResult.Cancel;
                            }

                            // セーブファイルがオープンできれば保存する
                            oFileStream = TELRIVIA.MLV5.Common.File.Library.OpenMLFile(oSFDialog.FileName, EnumOpenMode.Edit, out sError);
                            if (oFileStream != null)
                            {
                                break;
                            }

                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_LockError, sError),
                                MessageBoxButton.OK, null, "#AppName#");
                        }
                    }
                    // 他のユーザから参照開き状態の場合
                    else if (this.OpenState == EnumOpenState.OpenedReferOnly)
                    {
                        // A document opened read-only holds only a refer stream, so after
                        // confirmation it is saved to a path chosen in the dialog, with the same
                        // retry loop as for new documents.
                        if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_OpenedReferOnly),
                                MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                        // ファイルを保存ダイアログ表示
                        CustomSaveFileDialog oSFDialog = CustomSaveFileDialog.Create(this.GetSaveFileDialogType());
                        oSFDialog.Filter = Library.GetFilter(this.FileType);

                        while (true)
                        {
                            if (oSFDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                            {
                                return EnumResult.Cancel;
                            }

                            // セーブファイルがオープンできれば保存する
                            oFileStream = TELRIVIA.MLV5.Common.File.Library.OpenMLFile(oSFDialog.FileName, EnumOpenMode.Edit, out sError);
                            if (oFileStream != null)
                            {
                                break;
                            }

                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_LockError, sError),
                                MessageBoxButton.OK, null, "#AppName#");
                        }
                    }


                    // ディープコピーの取得
                    MLFile oMLFile = this.MLFile.Clone() as MLFile;
                    // The creator name of the written copy is taken from the output format chosen
                    // in the file-info settings.
                    oMLFile.CreatorProductName = this.MLFile.FileInfoSettings.FileFormat.ToString(); // 出力形式 
                    // FileVersion first takes the chosen output version; the branches below may
                    // replace it depending on the format.
                    oMLFile.FileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;        // 出力ファイルバージョンを設定

                    // 出力形式に合わせて入力ファイルバージョン設定
                    if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                    {
                        // For MLV6 output the application's own version goes in FileVersion and
                        // the chosen output version moves to MLFileVersion.
                        oMLFile.FileVersion = MLFile.ApplicationFileVersion;              // 入力ファイルバージョンを設定
                        oMLFile.MLFileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;
                    }
                    else if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString())
                    {
                        // For MLV5 output the fixed literal replaces the output version assigned
                        // two lines above.
                        oMLFile.FileVersion = 30;                                             // inputFileVersionを座席表・仕分けに必要な30（3.0.0.0）で上書きする
                    }

                    // 更新情報の生成
                    UpdateHistoryItem oUpdateHistoryItem = this.CreateUpdateHistoryItem(oMLFile.FileInfoSettings, false);

                    // 更新情報設定
                    oMLFile.SetUpdateHistory(oUpdateHistoryItem);
                    // 未使用情報の除去
                    oMLFile.RemoveUnusedInfobySave();

                    string sNewFilePath;
                    FileStream oNewFileStream;
                    // Either the stream opened above (trial file, dialog choice) or, for an
                    // ordinary edit-opened file, the stream held since opening.
                    if (oFileStream != null)
                    {
                        sNewFilePath = oFileStream.Name;
                        oNewFileStream = oFileStream;
                    }
                    else
                    {
                        sNewFilePath = this.m_oFileStream.Name;
                        oNewFileStream = this.m_oFileStream;
                    }
                    // 新規・出力互換対応
                    SavingFilePath = sNewFilePath;
                    // SavingFilePath is updated first, then paths stored in the copy are rebased
                    // from the current folder to the target folder, so a save into another folder
                    // keeps stored paths consistent with the target.
                    oMLFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(sNewFilePath));

                    // 保存
                    if (Library.SaveMLFile(oNewFileStream, oMLFile, out sError) != EnumSaveResult.OK)
                    {
                        // On write failure the manager state is unchanged; the finally block
                        // closes any stream opened in this call but not the held one.
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString(ResourceKey.MessageBoxText.E_SaveError, sError),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    // Commits the target path, OpenedEditOK and a clean edit flag, and hands the
                    // stream to the manager; SetMyField closes the previously held stream if it
                    // differs.
                    SetMyField(EnumOpenState.OpenedEditOK, sNewFilePath, this.FileType, this.MLFile, false, oNewFileStream, this.m_oGlobalFile, this.m_oGlobalFileStream);
                    // Ownership has moved to m_oFileStream, so clearing the local keeps the
                    // finally block from closing the stream now held.
                    oFileStream = null;

                    // 更新履歴を反映
                    this.MLFile.SetUpdateHistory(oUpdateHistoryItem);
                    // The live document receives the same creator and version stamping as the
                    // written copy, without the MLV5 literal; RemoveUnusedInfobySave is applied
                    // only to the copy.
                    this.MLFile.CreatorProductName = this.MLFile.FileInfoSettings.FileFormat.ToString();                                    // 出力形式
                    this.MLFile.FileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;                                          // 出力ファイルバージョンを設定
                    if (this.MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())       // 出力形式に合わせて入力ファイルバージョン設定
                    {
                        this.MLFile.FileVersion = MLFile.ApplicationFileVersion;                                                    // 入力ファイルバージョンを設定
                        this.MLFile.MLFileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;
                    }
                    this.MLFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(sNewFilePath));

                    // 最近使用したファイルのリストを更新
                    this.UpdateRecentFiles(sNewFilePath, out sError);

                    // ファイルの保存イベント
                    this.NotifySaved(sNewFilePath, this.MLFile);

                    // 自動保存開始
                    this.m_oAutoSave.Start();

                    // Saved is raised only after the recent-file list is updated, and auto-save
                    // restarts on the now saved document.
                    return EnumResult.OK;
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
            finally
            {
                // Reached with a non-null stream only when a stream opened in this call was not
                // handed to SetMyField.
                if (oFileStream != null)
                {
                    Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// 座席表・仕分表を別ファイル名で保存します。
        /// </summary>
        /// <returns></returns>
        public EnumResult SaveAs()
        {
            string sError;
            FileStream oFileStream = null;

            try
            {
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // ファイルが開かれていない場合
                    if (!this.IsOpened)
                    {
                        // ファイルは開かれていません。
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_NotOpened),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Cancel;
                    }

                    // ファイルをセーブできないエラーが発生した場合
                    if (!this.CanSave(out sError))
                    {
                        // SaveAs does not check IsEditing, so an unedited document is still
                        // written to the new path.
                        MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Cancel;
                    }

                    // 出力形式がMLV6で、出力ファイルバージョンが入力ファイルバージョンと異なっている場合
                    // もしくは、出力形式が座席表・仕分けで、出力ファイルバージョンが入力ファイルバージョンと異なっている場合
                    if (this.MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && this.MLFile.MLFileVersion != MLFile.ApplicationFileVersionMLV6 ||
                        this.MLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && this.MLFile.FileVersion != MLFile.ApplicationFileVersion)
                    {
                        // Same version-mismatch test and Cancel default as Save.
                        if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_VersionMismatch),
                                MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }

                    // ファイルを保存ダイアログ表示
                    CustomSaveFileDialog oSFDialog = CustomSaveFileDialog.Create(this.GetSaveFileDialogType());
                    // Filter and dialog type follow the current file type, so a Sort document is
                    // offered Sort targets.
                    oSFDialog.Filter = Library.GetFilter(this.FileType);

                    while (true)
                    {
                        if (oSFDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                        // Choosing the path already held for editing reuses the held stream
                        // instead of opening the same file a second time.
                        if (this.IsOpened && (Library.EqualsFilePath(this.FilePath, oSFDialog.FileName) && this.m_eOpenState == EnumOpenState.OpenedEditOK))
                        {
                            oFileStream = this.m_oFileStream;
                            break;
                        }

                        // セーブファイルがオープンできれば保存する
                        oFileStream = TELRIVIA.MLV5.Common.File.Library.OpenMLFile(oSFDialog.FileName, EnumOpenMode.Edit, out sError);
                        // Any other path must open for editing; a lock failure shows W_LockError
                        // and the dialog is shown again.
                        if (oFileStream != null)
                        {
                            break;
                        }

                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_LockError, sError),
                            MessageBoxButton.OK, null, "#AppName#");
                    }


                    // ディープコピーの取得
                    MLFile oMLFile = this.MLFile.Clone() as MLFile;
                    oMLFile.CreatorProductName = this.MLFile.FileInfoSettings.FileFormat.ToString(); // 出力形式
                    oMLFile.FileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;        // 出力ファイルバージョンを設定

                    // 出力形式に合わせて入力ファイルバージョン設定
                    if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())       // 出力形式に合わせて入力ファイルバージョン設定
                    {
                        oMLFile.FileVersion = MLFile.ApplicationFileVersion;                  // 入力ファイルバージョンを設定
                        oMLFile.MLFileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;
                    }

                    // 更新情報の生成
                    UpdateHistoryItem oUpdateHistoryItem = this.CreateUpdateHistoryItem(oMLFile.FileInfoSettings, false);

                    // 更新情報設定
                    oMLFile.SetUpdateHistory(oUpdateHistoryItem);
                    // 未使用情報の除去
                    oMLFile.RemoveUnusedInfobySave();
                    // 新規・出力互換対応
                    string sNewFilePath = oFileStream.Name;
                    // SavingFilePath and the path rebase point at the chosen target before the
                    // write, as in Save.
                    SavingFilePath = sNewFilePath;
                    oMLFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(sNewFilePath));

                    // 保存
                    if (Library.SaveMLFile(oFileStream, oMLFile, out sError) != EnumSaveResult.OK)
                    {
                        // On failure the finally block closes the newly opened stream unless it is
                        // the held one.
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString(ResourceKey.MessageBoxText.E_SaveError, sError),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    // 更新履歴を反映
                    this.MLFile.SetUpdateHistory(oUpdateHistoryItem);
                    // The live document is stamped like the copy once the write has succeeded.
                    this.MLFile.CreatorProductName = this.MLFile.FileInfoSettings.FileFormat.ToString();                                  // 出力形式
                    this.MLFile.FileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;                                        // 出力ファイルバージョンを設定
                    if (this.MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())     // 出力形式に合わせて入力ファイルバージョン設定
                    {
                        this.MLFile.FileVersion = MLFile.ApplicationFileVersion;                                                  // 入力ファイルバージョンを設定
                        this.MLFile.MLFileVersion = (int)this.MLFile.FileInfoSettings.OutputFileVersion;
                    }
                    this.MLFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(sNewFilePath));

                    // 最近使用したファイルのリストを更新
                    this.UpdateRecentFiles(sNewFilePath, out sError);

                    // The old path is captured before SetMyField replaces it, because SavedAs
                    // reports both paths.
                    string sOldFilePath = this.FilePath;
                    // Switches the manager to the new path and stream with OpenedEditOK, so a new
                    // document or a read-only one becomes a normal edit-opened file here.
                    SetMyField(EnumOpenState.OpenedEditOK, sNewFilePath, this.FileType, this.MLFile, false, oFileStream, this.m_oGlobalFile, this.m_oGlobalFileStream);
                    oFileStream = null;

                    // ファイルの別名で保存イベント
                    this.NotifySavedAs(sOldFilePath, sNewFilePath, this.MLFile);

                    // 自動保存開始
                    this.m_oAutoSave.Start();

                    return EnumResult.OK;
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
            finally
            {
                // The stream must not be closed when it is the one now held, either reused via the
                // same-path branch or handed over by SetMyField.
                if ((oFileStream != null) && (!oFileStream.Equals(this.m_oFileStream)))
                {
                    Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// ファイル情報を表示します。
        /// </summary>
        public EnumResult ShowInfo()
        {
            try
            {
                // 座席表・仕分を取得します
                MLFile oMLFile = this.MLFile;
                // Without a document there is nothing to show; this method takes no AutoSave lock.
                if (oMLFile == null)
                {
                    // ファイルは開かれていません
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_NotOpened),
                        MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Cancel;
                }
                // The dialog edits a display item built from the current state and path; its
                // settings are applied to the document only when the dialog returns OK.
                FileInfoDisplayItem oItem = this.GetFileInfoDisplayItem(this.OpenState, this.FilePath, oMLFile);

                Common.File.UI.Info oInfo = new Common.File.UI.Info();
                oInfo.DataContext = oItem;
                oInfo.IsPathSetting = true;
                oInfo.ApplicationType = TELRIVIA.MLV5.MLSort.Manager.App.ApplicationType;

                // 情報ダイアログの表示
                string sErrorMessage;
                EnumResult eResult = oInfo.ShowDialog(out sErrorMessage);
                if (eResult == EnumResult.OK)
                {
                    // The undo entry is created before any change and holds a clone of the current
                    // settings, so undo restores the state from before the dialog.
                    BufferItem oBufferItem = TELRIVIA.MLV5.MLSort.Manager.Edit.CreateBufferItem(this.TypeName,
                        this.GetString(ResourceKey.UndoOperation.UpdateFileInfo));

                    oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oMLFile.FileInfoSettings));

                    // A different output format converts the document in place through
                    // ChangeFileVersion (oMLFile is passed by ref) and switches the input button
                    // operation to Open.
                    if (oMLFile.FileInfoSettings.FileFormat != oItem.FileInfoSettings.FileFormat)
                    {
                        List<string> lstOrgFileLayouts;
                        Library.ChangeFileVersion(oItem.FileInfoSettings.FileFormat, (int)(oItem.FileInfoSettings.OutputFileVersion), false, null, ref oMLFile, out lstOrgFileLayouts);
                        TELRIVIA.MLV5.MLSort.Manager.Input.ChangeButtonOperationToOpen();
                    }

                    // A different output version triggers the same conversion, using the format
                    // and version from the dialog.
                    if (oMLFile.FileInfoSettings.OutputFileVersion != oItem.FileInfoSettings.OutputFileVersion)
                    {
                        List<string> lstOrgFileLayouts;
                        Library.ChangeFileVersion(oItem.FileInfoSettings.FileFormat, (int)(oItem.FileInfoSettings.OutputFileVersion), false, null, ref oMLFile, out lstOrgFileLayouts);
                        TELRIVIA.MLV5.MLSort.Manager.Input.ChangeButtonOperationToOpen();
                    }

                    // 情報の反映
                    oMLFile.FileInfoSettings = oItem.FileInfoSettings;

                    // 編集中に変更
                    this.UpdateEdit();

                    // 編集の保存
                    TELRIVIA.MLV5.MLSort.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
                }

                // OK comes back after the new settings are assigned, the document is marked edited
                // and the undo entry is registered; any other dialog result changes nothing.
                return eResult;
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        /// <returns></returns>
        public EnumResult Close()
        {
            try
            {
                lock (this.m_oAutoSave.LockObject)
                {
                    // ファイル情報処理停止
                    this.m_oAutoSave.Wait();

                    // ファイルが開かれていない場合
                    if (!this.IsOpened)
                    {
                        // ファイルは開かれていません。
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_NotOpened),
                            MessageBoxButton.OK, null, "#AppName#");
                        // Nothing to close: warn and return Cancel.
                        return EnumResult.Cancel;
                    }
                    #region 制作中のみ

                    // 関連付けされたレイアウトファイルの存在チェック
                    if (this.CheckAssignLayoutExist(null) == EnumResult.Cancel)
                    {
                        // The layout check runs before the save prompt; Cancel keeps the document
                        // open, and confirmed removals mark it edited so the save prompt below
                        // appears.
                        return EnumResult.Cancel;
                    }

                    #endregion

                    if (this.IsEditing)
                    {
                        // Yes saves first, No discards the edits, Cancel aborts the close.
                        MessageBoxResult eResult = MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_EditSave),
                            MessageBoxButton.YesNoCancel, null, "#AppName#");
                        if (eResult == MessageBoxResult.Yes)
                        {
                            // ファイルを開いている場合、またはお試し版の場合
                            if ((this.m_eOpenState == EnumOpenState.OpenedEditOK) || (this.m_eOpenState == EnumOpenState.OpenedReferOnly) || TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition)
                            {
                                // Edit-opened, read-only and trial documents go through Save,
                                // which itself shows a dialog where a new target is needed; any
                                // result other than OK aborts the close.
                                EnumResult eResult1 = this.Save();
                                if (eResult1 != EnumResult.OK)
                                {
                                    return eResult1;
                                }
                            }
                            else if (this.m_eOpenState == EnumOpenState.CreateNew)
                            {
                                // A CreateNew document goes through SaveAs so the user picks a
                                // real path; Cancel or Error keeps it open.
                                EnumResult eResult1 = this.SaveAs();
                                if (eResult1 != EnumResult.OK)
                                {
                                    return eResult1;
                                }
                            }
                        }
                        else if (eResult == MessageBoxResult.Cancel)
                        {
                            // Cancel in the save prompt leaves the document, stream and auto-save
                            // as they were.
                            return EnumResult.Cancel;
                        }
                    }

                    // 閉じるファイルを退避しておき、イベントコール時に通知する
                    MLFile oMLFile = this.MLFile;

                    // フィールドの初期化
                    this.SetMyField(EnumOpenState.Closed, string.Empty, EnumFileType.Unknown, null, false, null, null, null);

                    // 基準ファイルの読み込み
                    this.LoadReferFiles();

                    // バッファクリア
                    TELRIVIA.MLV5.MLSort.Manager.Edit.ClearBuffer();

                    // 自動保存終了
                    this.m_oAutoSave.Stop();

                    // ファイルの閉じるイベント
                    this.NotifyClosed(oMLFile);

                    // Before this, SetMyField receives a null stream, which differs from the held
                    // one, so the file on disk is released; Closed then reports the document
                    // captured before the reset.
                    return EnumResult.OK;
                }
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ファイルを編集中にします。
        /// </summary>
        /// <returns>結果</returns>
        public bool UpdateEdit()
        {
            // With nothing open the edit flag stays false and false is returned, so callers can
            // tell the mark was not applied.
            if (!this.IsOpened)
            {
                return false;
            }

            this.IsEditing = true;
            // Auto-save gets the edit flag as well, kept in step with IsEditing.
            this.m_oAutoSave.Editable = true;

            return true;
        }

        /// <summary>
        /// 更新履歴を生成します
        /// </summary>
        /// <param name="oFileInfoSettings">ファイル情報</param>
        /// <param name="bIsAutoSave">自動保存か</param>
        /// <returns>更新履歴</returns>
        public override UpdateHistoryItem CreateUpdateHistoryItem(FileInfoSettings oFileInfoSettings, bool bIsAutoSave)
        {
            var item = new UpdateHistoryItem();
            // Local time is used for the history timestamp.
            item.UpdateTime = DateTime.Now;
            item.Title = oFileInfoSettings.Title;
            item.Comment = oFileInfoSettings.Comment;
            // An empty or null user name in the file-info settings falls back to the Windows login
            // name.
            item.UserName = string.IsNullOrEmpty(oFileInfoSettings.UserName) ? Environment.UserName : oFileInfoSettings.UserName;
            item.ComputerName = Environment.MachineName;
            item.OS = Library.GetOSString();
            item.OSVersion = Environment.OSVersion.VersionString;
            item.IsAutoSave = bIsAutoSave;

            // 製品情報
            item.ApplicationName = TELRIVIA.MLV5.MLSort.Manager.App.Name;
            // Product details come from the App manager at the time of the save, so the history
            // records which edition and version wrote the file.
            item.ApplicationEdition = TELRIVIA.MLV5.MLSort.Manager.App.InstallEdition.ToString();
            item.ApplicationVersion = TELRIVIA.MLV5.MLSort.Manager.App.ApplicationVersion;
            item.IsTrial = TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition;
            item.IsCompact = TELRIVIA.MLV5.MLSort.Manager.App.IsCompactEdition;

            return item;
        }
        #region 他処理で起動した新規作成処理

        /// <summary>
        /// MLSortを起動
        /// </summary>
        /// <param name="eStartMLSortType">起動したいMLSortの種類</param>
        /// <param name="sFilePath">起動したいファイルのパス</param>
        /// <param name="sError">エラー発生時の説明文</param>
        /// <returns></returns>
        public EnumResult StartMLSort(EnumStartMLSortType eStartMLSortType, string sFilePath, out string sError)
        {
            // Starts empty so callers get an empty text on success.
            sError = string.Empty;

            // 実行するプロセスの生成
            Process oRunningProcess = null;
            try
            {
                oRunningProcess = new Process();
                // The executable is this process's own assembly, converted from its escaped code
                // base URI to a local file path, so the new process runs the same program.
                oRunningProcess.StartInfo.FileName = new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;

                // オプションを文字で入れる
                StringBuilder oStringBuilder = new StringBuilder();
                // Enum values without a case leave the argument string empty.
                switch (eStartMLSortType)
                {
                    case EnumStartMLSortType.CreateSort:
                        oStringBuilder.Append(Const.CommandLine.Sort);
                        break;
                    case EnumStartMLSortType.CreateWizard:
                        oStringBuilder.Append(Const.CommandLine.Wizard);
                        break;
                    case EnumStartMLSortType.Open:
                        // The path is wrapped in double quotes before being inserted into the Open
                        // format, so spaces inside it do not split it into several arguments.
                        StringBuilder oPathSB = new StringBuilder();
                        oPathSB.Append("\"");
                        oPathSB.Append(sFilePath);
                        oPathSB.Append("\"");
                        oStringBuilder.Append(string.Format(Const.CommandLine.Open, oPathSB.ToString()));
                        break;
                }

                // オプション情報を設定
                oRunningProcess.StartInfo.Arguments = oStringBuilder.ToString();

                // 起動
                oRunningProcess.Start();
                // OK means only that the process started; nothing here waits for the new process.
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // The exception message becomes sError for the caller's E_StartMLSort message, and
                // HandleException is called with false.
                sError = e.Message;
                this.HandleException(e, false);
                return EnumResult.Error;
            }
        }

        #endregion

        /// <summary>
        /// 新規作成処理後のイベントコールを通知します。
        /// </summary>
        /// <param name="eFileType">作成したファイルの情報</param>
        /// <param name="oMLFile">作成したファイルの情報</param>
        private void NotifyCreated(EnumFileType eFileType, MLFile oMLFile)
        {
            // Each Notify method copies the event's handler list into a local before the null
            // check, so an unsubscribe in between cannot cause a null call.
            CreatedEventHandler h = this.Created;
            if (h != null)
            {
                h(eFileType, oMLFile);
            }
        }

        /// <summary>
        /// 開く処理後のイベントコールを通知します。
        /// </summary>
        /// <param name="sFilePath">開いたファイルのパス</param>
        /// <param name="eFileType">開いたファイルの情報</param>
        /// <param name="oMLFile">開いたファイルの情報</param>
        private void NotifyOpened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            OpenedEventHandler h = this.Opened;
            if (h != null)
            {
                h(sFilePath, eFileType, oMLFile);
            }
        }

        /// <summary>
        /// 上書きセーブ処理後のイベントコールを通知します。
        /// </summary>
        /// <param name="sFilePath">セーブ先のファイルパス</param>
        /// <param name="oMLFile">セーブしたファイルの情報</param>
        private void NotifySaved(string sFilePath, MLFile oMLFile)
        {
            SavedEventHandler h = this.Saved;
            if (h != null)
            {
                h(sFilePath, oMLFile);
            }
        }

        /// <summary>
        /// 別名で保存処理後のイベントコールを通知します。
        /// </summary>
        /// <param name="sOldFilePath">古いパス</param>
        /// <param name="sNewFilePath">新しいパス</param>
        /// <param name="oMLFile">保存したファイルの情報</param>
        private void NotifySavedAs(string sOldFilePath, string sNewFilePath, MLFile oMLFile)
        {
            SavedAsEventHandler h = this.SavedAs;
            if (h != null)
            {
                h(sOldFilePath, sNewFilePath, oMLFile);
            }
        }

        /// <summary>
        /// 閉じる処理後のイベントコールを通知します。
        /// </summary>
        /// <param name="oMLFile">閉じたファイルの情報</param>
        private void NotifyClosed(MLFile oMLFile)
        {
            ClosedEventHandler h = this.Closed;
            if (h != null)
            {
                h(oMLFile);
            }
        }

        /// <summary>
        /// ファイルを開きます。
        /// </summary>
        /// <param name="sFilePath">開くファイルのパス</param>
        /// <param name="eFileType">開くファイルの種類</param>
        /// <param name="bActivation">アクティベートを行うか</param>
        /// <param name="bBackup">バックアップファイルか</param>
        /// <returns>判定結果</returns>
        private EnumResult Open(string sFilePath, EnumFileType eFileType, bool bActivation = true, bool bBackup = false)
        {
            string sError;

            // ファイルが無かったらキャンセル
            if (!System.IO.File.Exists(sFilePath))
            {
                //指定されたファイルは存在しません。
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_FileNotFound),
                    MessageBoxButton.OK, null, "#AppName#");
                // A missing file stops here, before any activation or process launch.
                return EnumResult.Cancel;
            }

            // 既にファイルを開いている場合は新規プロセスで開く
            if (this.IsOpened == true)
            {
                // 開くファイルを渡して、別プロセスで開く
                EnumResult eResult = this.StartMLSort(EnumStartMLSortType.Open, sFilePath, out sError);

                // 新規作成コマンド発行エラーの場合
                if (eResult == EnumResult.Error)
                {
                    // With a document already open the path is handed to a new process; an Error
                    // from the launch is shown here, and the result is returned without touching
                    // this instance.
                    MessageBoxBase.ShowErrorLevelMessage(
                        this.GetString(ResourceKey.MessageBoxText.E_StartMLSort, sError),
                        MessageBoxButton.OK,
                        null, "#AppName#");
                }

                return eResult;
            }

            // 開くファイルのストリーム管理
            FileStream oFileStream = null;
            // Ownership holders: while non-null, the finally block closes these streams; a stream
            // handed to SetMyField is set to null first.
            FileStream oORGFileStream = null;

            // 開き状態
            EnumOpenState eOpenState = EnumOpenState.OpenedEditOK;

            try
            {
                // Activation is skipped when the caller already ran it before showing its own
                // dialog.
                if (bActivation)
                {
                    // アクティベート
                    EnumOperateEdition iLastOpEdition = TELRIVIA.MLV5.MLSort.Manager.App.OperateEdition;

                    if (!AuthenticateBase.IsOperateEdition(this.Activation(true)))
                    {
                        TELRIVIA.MLV5.MLSort.Manager.App.SetOperateEdition(iLastOpEdition);
                    }
                }

                // 体験版用の体験フォルダ（共有フォルダ下にあるプロジェクト名フォルダ）から以外のファイルが指定された場合
                if (TELRIVIA.MLV5.MLSort.Manager.App.IsTrialEdition && !Library.CheckTrialFilePath(sFilePath))
                {
                    // 体験版では、体験フォルダから以外のファイルは開けません。
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_Trial),
                        MessageBoxButton.OK, null, "#AppName#");

                    // A trial edition refuses paths outside the trial folder even when they are
                    // passed in directly, not only through the dialogs.
                    return EnumResult.Error;
                }

                // 開くファイルがMLV4のファイルタイプだったら開かない
                EnumFileType eOpenFileType = Library.GetFileType(sFilePath);
                // Older-format file types are rejected by type, read from the path before the file
                // is opened.
                if ((eOpenFileType == EnumFileType.V4Layout) ||
                    (eOpenFileType == EnumFileType.V4Global) ||
                    (eOpenFileType == EnumFileType.V4GlobalTable) ||
                    (eOpenFileType == EnumFileType.V4CheckTable) ||
                    (eOpenFileType == EnumFileType.V4Sort))
                {
                    // このファイルは開けません。
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_MLV4File),
                        MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // 読み取り専用なら、読み取り専用時のダイアログを出力
                if (Library.CheckReadOnly(sFilePath))
                {
                    // For a read-only file the user must agree to a refer-only open; the state
                    // then becomes OpenedReferOnly, which later routes Save through a save dialog.
                    if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_OpenReadOnly),
                            MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }

                    // 参照開き
                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                    if (oFileStream == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString(ResourceKey.MessageBoxText.E_OpenError, sError),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    eOpenState = EnumOpenState.OpenedReferOnly;
                }
                // 読み込み専用でなければ編集開きで開く
                else
                {
                    // 編集開きでファイルが開けない場合は、参照開きで再度開いてみる
                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                    // An edit open is tried first; when it fails (for example the file is locked),
                    // the same read-only prompt offers a refer open instead.
                    if (oFileStream == null)
                    {
                        if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_OpenReadOnly),
                                MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                        // 参照開き
                        oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                        if (oFileStream == null)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString(ResourceKey.MessageBoxText.E_OpenError, sError),
                                MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // A fallback refer open leads to the same OpenedReferOnly state as a
                        // read-only file.
                        eOpenState = EnumOpenState.OpenedReferOnly;
                    }
                    else
                    {
                        // 自動バックアップファイルが存在する場合は開くか開かないのダイアログを表示
                        if (this.IsValidAutoBackupFile(sFilePath))
                        {
                            // 自動保存されたファイルがあります。
                            MessageBoxResult eResult = MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_OpenAutoBackup),
                                MessageBoxButton.YesNoCancel, null, "#AppName#");
                            // Yes overwrites the opened file with the auto-backup content through
                            // the edit stream before loading, No loads the file as it is, Cancel
                            // aborts and the finally block releases the stream.
                            if (eResult == MessageBoxResult.Yes)
                            {
                                // 開くファイルに上書きコピー
                                if (!this.CopyAutoBackupFile(oFileStream, sFilePath, out sError))
                                {
                                    MessageBoxBase.ShowErrorLevelMessage(this.GetString(ResourceKey.MessageBoxText.E_CopyAutoBackup, sError),
                                        MessageBoxButton.OK, null, "#AppName#");
                                    return EnumResult.Error;
                                }
                            }
                            else if (eResult == MessageBoxResult.Cancel)
                            {
                                return EnumResult.Cancel;
                            }
                        }
                    }
                }

                // ファイル読み込み
                MLFile oMLFile = Library.LoadMLFile(oFileStream, out sError);
                // A load failure shows the E_LoadError text and the finally block closes the
                // stream.
                if (oMLFile == null)
                {
                    // このファイルは開けません。
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.E_LoadError, sError),
                        MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // 座席表・仕分け以外が開こうとした場合はエラー
                if (oMLFile.FileType != EnumFileType.Sort)
                {
                    // Only Sort documents are accepted; any other type is refused with the shared
                    // Unsupported text.
                    MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.Unsupported,
                        MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // 相対ならば、絶対パスへ変換する
                if (oMLFile.FileInfoSettings.PathType == EnumPathType.Relative)
                {
                    // With relative path type, layout and judge file names are resolved against
                    // the opened file's folder, so the existence check below tests absolute paths.
                    foreach (var item in oMLFile.SortSettings.LayoutInfos)
                    {
                        item.FileName = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sFilePath), item.FileName);
                    }
                    foreach (var item in oMLFile.SortSettings.LayoutJudgeInfo.JudgeValues)
                    {
                        item.FileName = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sFilePath), item.FileName);
                    }
                }

                // 担当へ指定した対象レイアウトチェック
                if (this.CheckAssignLayoutExist(oMLFile) == EnumResult.Cancel)
                {
                    // Cancelling a missing-layout prompt aborts the open; the stream is closed by
                    // the finally block.
                    return EnumResult.Cancel;
                }

                // 指定する開くファイルの種類とファイルに書いてある種類と異なる場合は、警告を表示
                if ((eFileType != EnumFileType.Unknown) && (eFileType != oMLFile.FileType))
                {
                    // The mismatch prompt applies only when a caller asks for a specific type;
                    // every caller here passes Unknown.
                    if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.Q_FileTypeMismatch),
                            MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                }
                // 開こうとしたファイルの入力バージョンが、このプログラムの入力バージョンより新しいなら、警告
                if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion > MLFile.ApplicationFileVersionMLV6) ||
                   (oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && oMLFile.FileVersion > MLFile.ApplicationFileVersion))
                {
                    // The version shown is MLFileVersion for MLV6 files and FileVersion for MLV5
                    // files, matching the test above.
                    int nCheckFileVersion = oMLFile.FileVersion;
                    if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                    {
                        nCheckFileVersion = oMLFile.MLFileVersion;
                    }
                    // A newer file may still be opened if the user accepts the
                    // forward-compatibility dialog; Cancel aborts.
                    MessageBoxForwardCompatible oMessageBox = new MessageBoxForwardCompatible(String.Format(Common.File.StringResource.MessageBoxText.NewVersion, oMLFile.GetLastUpdateApplicationVersion(), nCheckFileVersion, oMLFile.CreatorProductName));
                    oMessageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    if (oMessageBox.ShowDialog() == EnumResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                }
                // 開こうとしたファイルの入力バージョンが、このプログラムの入力バージョンより古い場合は、入力バージョンを現在のバージョンへ変換
                else if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion < MLFile.ApplicationFileVersionMLV6) ||
                         (oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && oMLFile.FileVersion < MLFile.ApplicationFileVersion))
                {
                    int nCheckFileVersion = oMLFile.FileVersion;
                    if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                    {
                        nCheckFileVersion = oMLFile.MLFileVersion;
                    }

                    EnumMLFileFormat eCreatorProdectNameEnum;
                    // This branch runs only when the creator name is MLV6 or MLV5, so the parse
                    // succeeds and SetFileVersion upgrades the loaded document in place.
                    Enum.TryParse(oMLFile.CreatorProductName, out eCreatorProdectNameEnum);
                    Library.SetFileVersion(eCreatorProdectNameEnum, nCheckFileVersion, ref oMLFile);
                }

                // コンパクト版にて開く場合は、制限があるなら開けない
                if (TELRIVIA.MLV5.MLSort.Manager.App.IsCompactEdition)
                {
                    // 対象の種類以外は開かない
                    if (oMLFile.FileType != EnumFileType.Layout)
                    {
                        // In a compact edition only documents of type Layout are accepted, and
                        // also only when CanCompactSettings is true.
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_CompactOpen),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    // コンパクトでは触れない機能がある場合は開かない
                    if (!oMLFile.CanCompactSettings)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(ResourceKey.MessageBoxText.W_CompactOpen),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }

                // フォント復帰対応（true）
                bool bDesignFontChanged;
                bool bInputFontChanged;
                // The first font-recovery pass, called with true, reports whether it succeeded and
                // lists the affected design and input objects.
                bool bRecordResult = oMLFile.WindowsFontRecovery(true, out bDesignFontChanged, out bInputFontChanged, out IEnumerable<DesignObject> handleInkObjectList, out IEnumerable<InputObject> inputObjectlist);

                if (!bRecordResult)
                {
                    // エラーが発生した項目のリストを取得する
                    string[] Result = this.GetListOfInputItemsWithWindowsFontErrors(inputObjectlist);
                    string[] Result2 = this.GetListOfDesignItemsWithWindowsFontErrors(handleInkObjectList);

                    // On failure the affected items are listed, design items first and then input
                    // items, one per line; Cancel in this dialog aborts the open.
                    FontRecovery oFontRecoveryResult = new FontRecovery(
                        TELRIVIA.MLV5.MLSort.Manager.App.Name,
                        StringResource.MessageBoxText.FontRecovery,
                        string.Join(Environment.NewLine, string.Join(Environment.NewLine, Result2), string.Join(Environment.NewLine, Result)));
                    if (oFontRecoveryResult.ShowDialog() == EnumResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }
                }

                // フォント復帰対応（false）
                bool bRecordResult2 = oMLFile.WindowsFontRecovery(false, out bDesignFontChanged, out bInputFontChanged, out handleInkObjectList, out inputObjectlist);
                // The second pass runs with false; when it fails the document is opened with the
                // edit flag set, via bEditable below.
                bool bIsWindowsFontError = !bRecordResult2;

                // 開くファイルを開いたリストに加える
                if (!bBackup)
                {
                    // Backup files are kept out of the recent-file list.
                    this.UpdateRecentFiles(sFilePath, out sError);
                }

                // バックアップファイルの場合はバックアップテンポラリフォルダからファイルを削除
                if (bBackup)
                {
                    // A backup is read fully, so its stream is closed and the backup file deleted
                    // before SetMyField; the local is cleared so the finally block does not close
                    // it again.
                    Library.CloseMLFile(oFileStream);
                    oFileStream = null;
                    Library.DeleteFile(sFilePath);

                    // A recovered backup becomes a CreateNew document at a fresh temporary path
                    // with the edit flag set, so closing it prompts to save and Save asks for a
                    // real target.
                    SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(oMLFile.FileType), oMLFile.FileType, oMLFile, true, null, null, null);
                    oORGFileStream = null;
                }
                else
                {
                    // An ordinary open keeps the stream and binds the document to the opened path,
                    // in the edit-opened or refer-only state chosen above.
                    SetMyField(eOpenState: eOpenState, sFilePath: sFilePath, eFileType: oMLFile.FileType, oMLFile: oMLFile, bEditable: bIsWindowsFontError, oFileStream: oFileStream, oGlobalFile: null, oGlobalFileStream: oORGFileStream);
                    // The stream now belongs to m_oFileStream; clearing the locals keeps the
                    // finally block from closing it.
                    oFileStream = null;
                    oORGFileStream = null;
                }
                // 基準ファイルの読み込み
                this.LoadReferFiles();

                // ファイルの開くイベント
                this.NotifyOpened(this.FilePath, this.FileType, this.MLFile);

                // バッファクリア
                TELRIVIA.MLV5.MLSort.Manager.Edit.ClearBuffer();

                // 自動保存開始
                this.m_oAutoSave.Start();

                // Opened is raised with the state just stored, after reference files reload; the
                // undo buffer is cleared and auto-save restarts.
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // 予期しないエラーが発生しました。
                this.HandleException(e);
                return EnumResult.Error;
            }
            finally
            {
                // Any stream not handed to SetMyField (early returns, failures, exceptions) is
                // closed here, so a failed open releases the file.
                if (oFileStream != null)
                {
                    Library.CloseMLFile(oFileStream);
                }
                if (oORGFileStream != null)
                {
                    Library.CloseMLFile(oORGFileStream);
                }
            }
        }
        /// <summary>
        /// ファイルを保存することができるかどうか判定します。
        /// </summary>
        /// <param name="sError">保存できない場合のエラー</param>
        /// <returns>判定結果</returns>
        private bool CanSave(out string sError)
        {
            sError = string.Empty;
            // Only Sort documents are checked: exactly one Input object must have IsPrintNumber
            // set. For example, zero or two such items return false with the
            // W_PrintNumberZeroOrMultiple text.
            if (this.MLFile.FileType == EnumFileType.Sort)
            {
                // 印刷数に設定された項目が1つでない場合は保存できない
                if (TELRIVIA.MLV5.MLSort.Manager.Input.GetInputObjects().OfType<Common.Input.Data.Input>().Count(oElement => oElement.IsPrintNumber) != 1)
                {
                    sError = this.GetString(ResourceKey.MessageBoxText.W_PrintNumberZeroOrMultiple);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 自パラメーターにフィールド値を設定します。
        /// </summary>
        /// <param name="eOpenState">ファイルの状態</param>
        /// <param name="sFilePath">ファイルのパス</param>
        /// <param name="eFileType">ファイルの種類</param>
        /// <param name="oMLFile">アプリで使用する基本データ</param>
        /// <param name="bEditable">編集状態であるか</param>
        /// <param name="oFileStream">開いているファイルのストリーム</param>
        /// <param name="oGlobalFile">開いているグローバルファイル(読み込んだアプリで使用する基本データ)</param>
        /// <param name="oGlobalFileStream">開いているグローバルファイルのストリーム</param>
        private void SetMyField(EnumOpenState eOpenState, string sFilePath, EnumFileType eFileType, MLFile oMLFile, bool bEditable, FileStream oFileStream, MLFile oGlobalFile, FileStream oGlobalFileStream)
        {
            // 開き状態
            if (this.m_eOpenState.Equals(eOpenState) == false)
            {
                // Each field is replaced only when the new value differs; callers pass the current
                // values back for fields that should stay.
                this.m_eOpenState = eOpenState;
            }

            //  編集中のファイルパス
            if (this.m_sFilePath.Equals(sFilePath) == false)
            {
                // m_sFilePath starts as an empty string rather than null, so this Equals call
                // never runs on null.
                this.m_sFilePath = sFilePath;
            }

            // 新規・出力互換対応
            // 現在書き込んでいるファイルパス
            this.SavingFilePath = sFilePath;

            //  編集中のファイルタイプ
            if (this.m_eFileType.Equals(eFileType) == false)
            {
                this.m_eFileType = eFileType;
            }

            //  編集中の情報
            if (this.m_oMLFile == null)
            {
                this.m_oMLFile = oMLFile;
            }
            else if (this.m_oMLFile.Equals(oMLFile) == false)
            {
                this.m_oMLFile = oMLFile;
            }

            //  編集中のステータス
            this.IsEditing = bEditable;
            // The edit flag is set on every call, so each state change also resets or sets the
            // unsaved-changes mark and auto-save's copy of it.
            this.m_oAutoSave.Editable = bEditable;

            //  開いているファイルストリーム
            if (this.m_oFileStream == null)
            {
                // With no stream held, the new one is simply adopted.
                this.m_oFileStream = oFileStream;
            }
            else if (this.m_oFileStream.Equals(oFileStream) == false)
            {
                // A different stream, or null, replaces the held one, which is closed first;
                // passing the held stream back keeps it open. Passing null on close therefore
                // releases the file.
                if (this.m_oFileStream != null)
                {
                    Library.CloseMLFile(this.m_oFileStream);
                }
                this.m_oFileStream = oFileStream;
            }

            //  編集中のグローバル情報
            if (this.m_oGlobalFile == null)
            {
                // The global file and its stream follow the same replace-and-close rules as the
                // main document and stream.
                this.m_oGlobalFile = oGlobalFile;
            }
            else if (this.m_oGlobalFile.Equals(oGlobalFile) == false)
            {
                this.m_oGlobalFile = oGlobalFile;
            }

            //  開いているグローバルファイルストリーム
            if (this.m_oGlobalFileStream == null)
            {
                this.m_oGlobalFileStream = oGlobalFileStream;
            }
            else if (this.m_oGlobalFileStream.Equals(oGlobalFileStream) == false)
            {
                // A replaced global stream is closed before the new one is stored.
                if (this.m_oGlobalFileStream != null)
                {
                    Library.CloseMLFile(this.m_oGlobalFileStream);
                }
                this.m_oGlobalFileStream = oGlobalFileStream;
            }

        }

        /// <summary>
        /// アクティベート
        /// 指定ファイルを開く場合もアクティベート必須です
        /// </summary>
        private void Activation()
        {
            // Overload chosen by calls with no argument; it always authorises with false and
            // discards the returned edition.
            TELRIVIA.MLV5.MLSort.Manager.App.AuthorizeLicense(false);
        }

        /// <summary>
        /// アクティベート
        /// 指定ファイルを開く場合もアクティベート必須です
        /// </summary>
        private EnumOperateEdition Activation(bool bIgnoreTempFlags = false)
        {
            // 座席表・仕分けにおけるライセンス認識を行います。
            return TELRIVIA.MLV5.MLSort.Manager.App.AuthorizeLicense(bIgnoreTempFlags);
        }

        /// <summary>
        /// バックアップファイルの更新日時判定を行います。
        /// </summary>
        /// <param name="sFilePath">開こうとしているファイルパス</param>
        /// <returns>判定結果</returns>
        private bool IsValidAutoBackupFile(string sFilePath)
        {
            try
            {
                // バックアップファイルが無いならfalse
                string sAutoBackupFilePath = this.GetAutoBackupFilePath(sFilePath);
                // No auto-backup file at the derived path means there is nothing to offer.
                if (!System.IO.File.Exists(sAutoBackupFilePath))
                {
                    return false;
                }

                // 開こうとしているファイルが無いならtrue
                if (!System.IO.File.Exists(sFilePath))
                {
                    // A backup whose original no longer exists counts as valid.
                    return true;
                }

                // The last-write times decide. Example: backup written 10:05 and file written
                // 10:00 gives true; equal times give false, so a backup is offered only when
                // strictly newer.
                DateTime dtBackup = System.IO.File.GetLastWriteTime(sAutoBackupFilePath);
                DateTime dtOpen = System.IO.File.GetLastWriteTime(sFilePath);
                // バックアップファイルの更新日時が開こうとしているファイル以前ならfalse
                if (dtBackup <= dtOpen)
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any file-system error is reported without rethrowing and treated as no valid
                // backup.
                TELRIVIA.MLV5.MLSort.Manager.File.HandleException(e, false);
            }

            return false;
        }
        /// <summary>
        /// バックアップファイルを上書きコピーする
        /// </summary>
        /// <param name="oFileStream">ファイルストリーム</param>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="sError">エラー時の説明</param>
        /// <returns></returns>
        private bool CopyAutoBackupFile(FileStream oFileStream, string sFilePath, out string sError)
        {
            sError = string.Empty;

            // オートセーブ用ストリーム管理
            FileStream oAutoBackupFileStream = null;

            try
            {
                // オートセーブファイルオープン（読み取り専用でオープンできない場合は失敗扱い）
                oAutoBackupFileStream = Library.OpenMLFile(this.GetAutoBackupFilePath(sFilePath), EnumOpenMode.Refer, out sError);
                // The auto-backup is opened in refer mode; failure returns false with sError
                // filled by OpenMLFile.
                if (oAutoBackupFileStream == null)
                {
                    return false;
                }

                // バックアップファイル読み込み
                MLFile oMLFile = Library.LoadMLFile(oAutoBackupFileStream, out sError);
                // An unreadable backup also fails, leaving the opened file untouched.
                if (oMLFile == null)
                {
                    return false;
                }

                // バックアップファイルストリームを閉じる
                Library.CloseMLFile(oAutoBackupFileStream);
                // The backup stream is closed before writing so only the target stream stays open;
                // clearing the local prevents a second close in finally.
                oAutoBackupFileStream = null;

                // 開いているファイルのストリームにバックアップファイルの内容を上書きコピー
                if (Library.SaveMLFile(oFileStream, oMLFile, out sError) != EnumSaveResult.OK)
                {
                    // The backup content is written through the caller's edit stream, replacing
                    // the file that is about to be loaded; the caller then loads from that same
                    // stream.
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions give false with the exception message as sError.
                sError = e.Message;
                TELRIVIA.MLV5.MLSort.Manager.File.HandleException(e, false);
            }
            finally
            {
                if (oAutoBackupFileStream != null)
                {
                    Library.CloseMLFile(oAutoBackupFileStream);
                }
            }

            return false;
        }
        /// <summary>
        /// 新規作成に使用するテンポラリファイルパスを取得
        /// </summary>
        /// <param name="eFileType"></param>
        /// <returns></returns>
        private string GetCreateBackUpFilePath(EnumFileType eFileType)
        {
            try
            {
                string sFileName = Library.GetCreateBackupFileName(eFileType);
                // Without a base name for the type, an empty path is returned.
                if (!string.IsNullOrEmpty(sFileName))
                {
                    DateTime dtNow = DateTime.Now;
                    // The name follows TempFileFormat in TempFolder: base name, then time as MM-dd
                    // HH-mm in parentheses, then a new GUID, then the type's extension, e.g.
                    // N(MM-dd HH-mm)-<guid>.ext, so two documents created in the same minute still
                    // get distinct paths.
                    return Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.TempFolder, string.Format(Const.TempFileFormat, sFileName, dtNow.ToString(Const.TempFileDateFormat), System.Guid.NewGuid(), Library.GetFileExt(eFileType)));
                }
            }
            catch (Exception e)
            {
                this.HandleException(e, false);
            }

            // Reached also after an exception, so callers always get a string, possibly empty.
            return string.Empty;
        }

        /// <summary>
        /// 保存ファイルダイアログタイプを取得
        /// </summary>
        /// <returns></returns>
        private EnumFileDialogType GetSaveFileDialogType()
        {
            EnumFileDialogType oDilaogType;
            switch (this.FileType)
            {
                // Older-format types share the dialog type of their current counterpart, and
                // anything unlisted (including Unknown) falls to the layout dialog.
                case EnumFileType.Layout:
                case EnumFileType.V4Layout:

                    oDilaogType = EnumFileDialogType.SaveLayout;
                    break;

                case EnumFileType.HeadTail:
                    oDilaogType = EnumFileDialogType.SaveHeadTail;
                    break;

                case EnumFileType.Global:
                case EnumFileType.V4Global:
                    oDilaogType = EnumFileDialogType.SaveGlobal;
                    break;

                case EnumFileType.GlobalTable:
                case EnumFileType.V4GlobalTable:

                    oDilaogType = EnumFileDialogType.SaveGlobalTable;
                    break;

                case EnumFileType.GlobalCheckTable:
                case EnumFileType.V4CheckTable:

                    oDilaogType = EnumFileDialogType.SaveGlobalCheckTable;
                    break;

                case EnumFileType.Sort:
                case EnumFileType.V4Sort:
                    oDilaogType = EnumFileDialogType.SaveSort;
                    break;

                default:
                    oDilaogType = EnumFileDialogType.SaveLayout;
                    break;
            }

            return oDilaogType;
        }

        /// <summary>
        /// 独自のイベントをフックします
        /// OptionChnaged
        /// </summary>
        private void App_OptionChanged()
        {
            // Under the same lock as the file operations, auto-save is paused and started again,
            // so a restart never overlaps a create, open, save or close.
            lock (this.m_oAutoSave.LockObject)
            {
                // ファイル情報処理停止(通常の編集中のロックと同じものを利用)
                this.m_oAutoSave.Wait();

                // 自動保存開始
                this.m_oAutoSave.Start();
            }
        }

        /// <summary>
        /// アンドゥした際の処理
        /// </summary>
        /// <param name="oUndoItem">アンドゥ対象になっているバッファ情報</param>
        /// <param name="oRedoItem">アンドゥ実行後の戻すためのバッファ情報</param>
        /// <param name="nUndoLoop">アンドゥ操作中にやり直し情報を追加したか</param>
        /// <param name="nUndoCount">アンドゥ残存個数</param>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // Only items this manager registered under its TypeName are handled; other managers'
            // entries in the same buffer item are skipped.
            var items = oUndoItem.GetFunctionItems(this.TypeName);
            foreach (MyUndoRedoItem item in items)
            {
                if (item.Type == EnumBufferType.FileInfoSettings)
                {
                    var file = this.MLFile;
                    // 編集中のファイル情報がある場合のみ
                    if (file != null)
                    {
                        var fileInfoClone = item.Data as FileInfoSettings;
                        // Before restoring, the current settings are cloned into the redo item so
                        // redo can return to them.
                        if (fileInfoClone != null)
                        {
                            // アンドゥ情報を元に更新して、やり直し情報生成
                            oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(file.FileInfoSettings));
                            // A clone is assigned rather than the stored object, so later edits of
                            // the live settings cannot change what the buffer holds and the same
                            // entry can be applied again.
                            file.FileInfoSettings = fileInfoClone.Clone() as FileInfoSettings;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// やり直した際の処理
        /// </summary>
        /// <param name="oBufferItem">やり直し対象になっているバッファ情報</param>
        /// <param name="nRedoLoop">やり直し操作中にアンドゥ情報を追加したか</param>
        /// <param name="nRedoCount">やり直し残存個数</param>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            var items = oBufferItem.GetFunctionItems(this.TypeName);
            foreach (MyUndoRedoItem item in items)
            {
                if (item.Type == EnumBufferType.FileInfoSettings)
                {
                    var file = this.MLFile;
                    // 編集中のファイル情報がある場合のみ
                    if (file != null)
                    {
                        var fileInfoClone = item.Data as FileInfoSettings;
                        if (fileInfoClone != null)
                        {
                            // Redo restores a clone of the stored settings the same way; this
                            // handler adds nothing to the undo side.
                            file.FileInfoSettings = fileInfoClone.Clone() as FileInfoSettings;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Kind tag for this manager's undo items; file-info settings is the only kind handled by
        /// the Undo and Redo handlers.
        /// </summary>
        private enum EnumBufferType
        {
            FileInfoSettings,
        }

        /// <summary>
        /// Undo/redo payload stored in BufferItem lists under this manager's TypeName: a kind tag
        /// plus the data to restore.
        /// </summary>
        private class MyUndoRedoItem
        {
            public EnumBufferType Type { get; set; }
            public object Data { get; set; }

            /// <summary>
            /// Returns a one-element list because SetBufferItems takes a list of items.
            /// </summary>
            public static List<object> CreateBufferItem(FileInfoSettings oFileInfoSettings)
            {
                var items = new List<object>();
                MyUndoRedoItem item = new MyUndoRedoItem();
                item.Type = EnumBufferType.FileInfoSettings;
                // The settings are cloned at capture time, so later edits to the live document do
                // not alter the stored state.
                item.Data = oFileInfoSettings.Clone();
                items.Add(item);
                return items;
            }
        }
    }
}
