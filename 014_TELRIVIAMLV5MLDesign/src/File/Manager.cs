/*
 * Creates and tracks the document the designer is working on, and loads the optional global
 * information file that a layout or head/tail refers to. The path, file type, open state, loaded
 * MLFile and the cached global file and stream live in private fields, and the overridden
 * properties expose them read-only. Each parameterless create method locks the AutoSave lock
 * object and calls Wait before doing anything. If a file is already open, it hands the request to
 * StartMLDesign. Otherwise it builds a new MLFile or goes through Open for samples and backups,
 * records it with SetMyField, loads refer files, clears the undo buffer, raises the created
 * notification and starts auto-save. HasGlobal reloads the global file when its path or last write
 * time changes, and queues UI-thread notifications when its availability or contents change.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;

using DevExpress.Xpf.Ribbon;

using TELRIVIA.MLV5.Controls;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File.UI.Dialog;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.MLDesign.App.Data;
using TELRIVIA.MLV5.MLDesign.File.Data;
using TELRIVIA.MLV5.MLDesign.File.UI;
using TELRIVIA.MLV5.MLDesign.File.UI.Dialog;
using Library = TELRIVIA.MLV5.Common.File.Library;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.File
{
    /// <summary>
    /// 全体レイアウトファイル管理のクラスです
    /// </summary>
    public partial class Manager : ManagerBase
    {
        #region メンバー変数定義

        // ファイルパス
        private string m_sFilePath = String.Empty;

        // ファイル形式
        private EnumFileType m_eFileType = EnumFileType.Unknown;

        // ファイルオープン状態
        private EnumOpenState m_eOpenState = EnumOpenState.Closed;

        // MLFile（レイアウトファイルの場合はレイアウトファイルの情報、全体をファイルは全体ファイルの情報を格納する）
        private MLFile m_oMLFile = null;

        // 編集モードかどうかのフラグ
        private bool m_bIsEditing = false;

        // ファイルストリーム（オープン中の全体情報ファイル、または、Sasオフラインファイルを開いている場合は、オープン中のSASファイル）
        private FileStream m_oFileStream = null;

        // MLFile（全体情報ファイルが指定されている場合の、全体情報ファイルの情報を格納する）
        private MLFile m_oGlobalFile = null;

        // ファイルストリーム（全体情報ファイルが指定されている場合の、全体情報ファイル）
        private FileStream m_oGlobalFileStream = null;

        // 全体情報ファイルの最終書き込み日時
        private DateTime? m_dtGlobalWriteTime = null;

        // 自動保存を取るクラスのインスタンス
        private AutoSave m_oAutoSave = null;

        // 全体情報をオープンしているかどうかのフラグ
        private bool m_bHasGlobal = false;

        // バックアップから復元された情報を開いているかどうか
        private bool m_bIsRestoreFromBackup = false;

        /// <summary>
        /// UploadRelatedFilesにて、返却値がEnumResult.Yes としていて、Noの処理がなかったが、無条件で
        /// FileUploadForMyboxまで到達していたが、FileUploadをさせないよう、フラグの追加
        /// </summary>
        private EnumResult m_eResult_UploadRelatedFiles = EnumResult.OK;

        private ProgressMessage m_oRestoreProgressMessage = null;

        #endregion

        #region イベント宣言

        // 作成状態が完了した時のイベントのデリゲート
        public event CreatedEventHandler Created;

        // オープン状態が完了した時のイベントのデリゲート
        public event OpenedEventHandler Opened;

        // 保存状態が完了した時のイベントのデリゲート
        public event SavedEventHandler Saved;

        // 別名保存した時のイベントのデリゲート
        public event SavedAsEventHandler SavedAs;

        // クローズ状態が完了した時のイベントのデリゲート
        public event ClosedEventHandler Closed;

        // 編集状態が変更された場合に発生するイベント
        public event EventHandler EditStatusChanged;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize succeeds, which is where it is set to true.
            this.IsInitialized = false;

            // 文字列リソースを設定する
            FrameworkElement oElement = new FrameworkElement();
            // The string dictionary is attached to a throwaway element because SetRecource takes
            // an element rather than a dictionary; the message keys later passed to GetString are
            // looked up after this call.
            oElement.Resources = LibResource.GetDictionary("File/String.xaml");
            this.SetRecource(oElement);

            // The AutoSave instance must exist before any create method runs, because every
            // parameterless create method locks its LockObject and calls Wait on it.
            m_oAutoSave = new AutoSave(this);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// バックアップファイルのオープン状態を管理する
        /// </summary>
        public BackupFileOpenState BackupFileStateManager { get; set; } = new();

        /// <summary>
        /// ファイルがオープンされているかどうかを返します
        /// </summary>
        public override bool IsOpened
        {
            get
            {
                // Any state other than Closed counts as open, including CreateNew, which the
                // create methods set for a document that has never been saved.
                return (OpenState != EnumOpenState.Closed);
            }
        }

        /// <summary>
        /// ファイルのオープン状態を返します
        /// </summary>
        public override EnumOpenState OpenState
        {
            get
            {
                return m_eOpenState;
            }
        }

        /// <summary>
        /// オープンしているファイルのファイルパスを返します
        /// </summary>
        public override string FilePath
        {
            get
            {
                return m_sFilePath;
            }
        }

        /// <summary>
        /// オープンしているファイルのファイルタイプを返します
        /// </summary>
        public override EnumFileType FileType
        {
            get
            {
                return m_eFileType;
            }
        }

        /// <summary>
        /// オープンしているファイルのフォルダパスを返します
        /// </summary>
        public override string Folder
        {
            get
            {
                // Derived from the current path on every read, so for a path of folder\name.ext it
                // returns folder.
                return Path.GetDirectoryName(m_sFilePath);
            }
        }

        /// <summary>
        /// オープンしているファイルがマイボックスのファイルの場合はオフラインで作業中かどうかを返します
        /// </summary>
        public bool IsOffline { get; set; } = false;

        /// <summary>
        /// オープンしているファイルのMLFileオブジェクトを返します
        /// </summary>
        public override MLFile MLFile
        {
            get
            {
                return m_oMLFile;
            }
        }

        /// <summary>
        /// 編集モードかどうかを返します
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return m_bIsEditing;
            }
            private set
            {
                // Only a real change is stored, so setting the same value again raises no
                // EditStatusChanged.
                if (value != m_bIsEditing)
                {
                    m_bIsEditing = value;

                    // Dispatcher.Invoke runs the handlers on the main window's thread and blocks
                    // the caller until they finish, even when the setter is reached from another
                    // thread.
                    MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                    {
                        // EditStatusChangedイベントを発生させる
                        EditStatusChanged?.Invoke(this, EventArgs.Empty);
                    });
                }
            }
        }

        /// <summary>
        /// Globalが指定されているかどうかを返します
        /// </summary>
        public override bool HasGlobal
        {
            get
            {
                // Holds the result seen by the finally block; it is set to true only on the two
                // success paths, so every early return and any exception count as no global.
                var hasGlobal = false;
                // The previously loaded global object is captured before any reload, so the
                // finally block can tell whether the cached object was replaced.
                var oOldGlobalFile = m_oGlobalFile;

                // The try/finally makes every return path, including the early false results, pass
                // through the change notifications below.
                try
                {
                    if (!this.IsOpened)
                    {
                        // Nothing open means no global, but the early returns leave m_oGlobalFile
                        // untouched, so the comparison in finally sees no object change.
                        return false;
                    }

                    // レイアウトファイル / ヘッド/テールファイル以外
                    if (this.FileType != EnumFileType.Layout && this.FileType != EnumFileType.HeadTail)
                    {
                        // Only Layout and HeadTail documents refer to a global file; a Global,
                        // GlobalTable or Graphic document always gets false here.
                        return false;
                    }

                    // ファイルオープン時に指定した全体情報ファイルパスを取得する
                    var sGlobalPath = MLDesign.Manager.Design.GetGlobalInformationPath();

                    // 未設定の場合はない
                    if (string.IsNullOrEmpty(sGlobalPath))
                    {
                        // No global path is configured in the design settings.
                        return false;
                    }

                    // 全体情報ファイルの最終書き込み日時を取得する
                    var dtGlobalWriteTime = Library.TryGetLastWriteTime(sGlobalPath);

                    // すでに読み込んでいる全体情報ファイルが指定されているかチェック
                    if (m_oGlobalFileStream != null && Library.EqualsFilePath(m_oGlobalFileStream.Name, sGlobalPath) && m_oGlobalFile != null && m_dtGlobalWriteTime != null && m_dtGlobalWriteTime.Equals(dtGlobalWriteTime))
                    {
                        // 指定されている場合は、読み込み済みの全体情報を返す
                        hasGlobal = true;
                        // Cache hit: the open stream's file matches the configured path, an object
                        // is loaded, and the recorded write time equals the one on disk, so the
                        // file is not read again. A changed write time falls through and forces a
                        // reload.
                        return true;
                    }

                    // 指定がない場合は、なしとする
                    if (string.IsNullOrEmpty(sGlobalPath))
                    {
                        return false;
                    }

                    // 全体情報ファイルが存在しない場合は、なしとする
                    if (!System.IO.File.Exists(sGlobalPath))
                    {
                        // A missing file returns false, but the previously loaded global stream
                        // and object stay in their fields; GlobalFile returns null in this case
                        // because it goes through this check.
                        return false;
                    }

                    // 明示された全体情報ファイルから、ローカルの全体ファイルを取得する
                    if (LoadGlobalInformationFile(sGlobalPath, EnumOpenMode.Refer, out var oNewGlobalFileStream, out var oNewGlobalFile, out var _) == EnumResult.OK)
                    {
                        // 全体情報オブジェクトを保存するメンバー変数の開放
                        if (m_oGlobalFileStream != null)
                        {
                            // The old stream is closed only after the new file loaded
                            // successfully, so a failed load leaves the previous global data in
                            // place.
                            Library.CloseMLFile(m_oGlobalFileStream);
                            m_oGlobalFileStream = null;
                            m_oGlobalFile = null;
                        }

                        // メモリに読み込んだ全体情報オブジェクトをメンバー変数に設定
                        m_oGlobalFileStream = oNewGlobalFileStream;
                        // The new stream stays open and is kept in m_oGlobalFileStream; its Name
                        // is later passed to UpdateVariableSetting as the global file name.
                        m_oGlobalFile = oNewGlobalFile;
                        // Recording the write time lets the next read take the cache-hit path
                        // above without touching the file again.
                        m_dtGlobalWriteTime = dtGlobalWriteTime;
                        // A reload counts as available even when the content equals the old file;
                        // the finally block then decides whether anything really changed.
                        hasGlobal = true;
                        return true;
                    }
                    // The load did not return OK, so the result is false and the old cached
                    // global, if any, is kept.
                    return false;
                }
                finally
                {
                    // m_bHasGlobal holds the last reported result, so the command refresh is
                    // queued only when availability flips, for example from false to true after
                    // the file appears on disk.
                    if (this.m_bHasGlobal != hasGlobal)
                    {
                        // The field is updated synchronously, before the queued refresh runs.
                        this.m_bHasGlobal = hasGlobal;

                        // 全体情報の変更通知
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            // ホーム画面が作成されている場合のみ通知する
                            if (MLDesign.Manager.Window.Main != null && MLDesign.Manager.Window.Main.ViewModel != null && MLDesign.Manager.Window.Main.ViewModel.HomeCommand != null)
                            {
                                // The home commands re-evaluate their CanExecute state so they
                                // follow the new global availability; nothing is done if the main
                                // window or its view model has not been created yet.
                                MLDesign.Manager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
                            }
                        }));
                    }

                    // isChanged covers any change of the loaded object: null to non-null, non-null
                    // to null, or two unequal objects.
                    bool isChanged = false;
                    // isGlobalValueChanged is set only when both the old and the new object exist
                    // and differ, which is the only case that also triggers Input.GlobalChanged.
                    bool isGlobalValueChanged = false;
                    
                    // 全体情報Valueの変更チェック
                    if (m_oGlobalFile == null)
                    {   // 変更後にNULLの場合
                        // 変更前がNULL (変更ない)
                        // 変更前が非NULL (変更あり)
                        if (oOldGlobalFile != null)
                        {   // 変更前が非NULL (変更あり)
                            // The global object was dropped since the last read.
                            isChanged = true;
                        }
                    }
                    else
                    {   // 変更後が非NULL
                        if (oOldGlobalFile == null)
                        {   // 変更前がNULL (変更あり)
                            // A global object appeared where there was none, for example on the
                            // first successful load.
                            isChanged = true;
                        }
                        else
                        {
                            //配列内容が変わった場合だけNotify
                            if (m_oGlobalFile.Equals(oOldGlobalFile) == false)
                            {   // 変更前と等しくない (変更あり)
                                // MLFile.Equals decides whether the reloaded file differs; when it
                                // reports equal, a reload of an unchanged file raises no
                                // notification at all.
                                isChanged = true;
                                // Marks a real content change, as opposed to the global simply
                                // appearing or disappearing.
                                isGlobalValueChanged = true;
                            }
                        }
                    }
                    // BeginInvoke queues the work at Normal priority, so the getter returns before
                    // the editor, input and print state are updated, and a caller reading that
                    // state right after HasGlobal may still see the old values.
                    if (isChanged == true)
                    {
                        // 全体情報の変更通知
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            // Checked when the queued action runs, not when it was queued, because
                            // the document may have closed or changed type in between; only Layout
                            // documents are refreshed here. The lambda reads m_oMLFile and
                            // m_oGlobalFile at run time as well.
                            if (MLDesign.Manager.File.IsOpened == true && MLDesign.Manager.File.FileType == EnumFileType.Layout)
                            {
                                // 共通のグラフィックのデフォルトサイズ計算
                                MLFile.SetGraphicDefaultSize(m_oMLFile, m_oGlobalFile);

                                // エディタに全体情報ファイルが変更されたことを通知
                                MLDesign.Manager.Design.GlobalChanged();

                                // The input objects are cloned before UpdateVariableSetting
                                // changes them, so GlobalChanged can compare the old set with the
                                // updated one.
                                var oOldArrayOfInputObject = MLDesign.Manager.Input.GetInputSettings().InputObjects.Clone() as ArrayOfInputObject;

                                // 全体変数または全体情報ファイルのファイル名が変わった場合は現在の設定を更新する
                                MLDesign.Manager.Input.UpdateVariableSetting(m_oMLFile != null ? m_oMLFile.Variables : null, m_oGlobalFileStream != null ? m_oGlobalFileStream.Name : string.Empty, m_oGlobalFile != null ? m_oGlobalFile.Variables : null);
                                
                                // 全体情報の変数の値が変更されたかどうか
                                if (isGlobalValueChanged == true)
                                {
                                    // Raised only for a content change of an existing global; an
                                    // appearance or disappearance goes through the variable update
                                    // alone.
                                    MLDesign.Manager.Input.GlobalChanged(oOldArrayOfInputObject);
                                }
                                // The previous test print parameters are reset after any global
                                // change, including the global appearing or disappearing.
                                MLDesign.Manager.Print.ResetPreviousTestPrintParam();
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Globalを返します
        /// </summary>
        public override MLFile GlobalFile
        {
            get
            {
                // Reading GlobalFile evaluates HasGlobal, so each read may reload the file from
                // disk and queue notifications. It returns null whenever no global applies, even
                // if an older object is still cached.
                if (this.HasGlobal)
                {
                    return m_oGlobalFile;
                }
                return null;
            }
        }

        /// <summary>
        /// 自動保存するかどうか返します
        /// </summary>
        public bool IsAutoSave
        {
            get
            {
                // Without option data, auto-save counts as off.
                return MLDesign.Manager.App.OptionData != null && MLDesign.Manager.App.OptionData.AutoSave.AutoSave;
            }
        }

        /// <summary>
        /// 自動保存の間隔
        /// </summary>
        public int AutoSaveInterval
        {
            get
            {
                if (MLDesign.Manager.App.OptionData != null)
                {
                    // The interval comes straight from the options, and no range check is applied
                    // here.
                    return MLDesign.Manager.App.OptionData.AutoSave.AutoSaveInterval;
                }
                // A return of -1 means option data was unavailable, not that an interval of -1 was
                // configured.
                return -1;
            }
        }

        /// <summary>
        /// ログインIDを返します
        /// </summary>
        public string LoginId
        {
            get
            {
                string loginId = string.Empty;
                // Any failure while reading the connection settings, such as a null settings
                // object, is swallowed, and an empty login ID is returned.
                try
                {
                    // SAS接続設定の場合
                    if (MLDesign.Manager.App.ServerConnectionSettings.ConnectionSettings is SASConnectionSettings sasSettings)
                    {
                        // Only SAS connection settings carry a login ID; every other settings type
                        // yields an empty string.
                        loginId = sasSettings.LoginId;
                    }
                }
                catch
                { }
                return loginId;
            }
        }

        /// <summary>
        /// 復元時にバックアップをスキップするかどうかのフラグ
        /// </summary>
        public bool SkipBackupOnRestore { get; set; } = false;

        /// <summary>
        /// 情報を復元している最中かどうか
        /// </summary>
        public bool IsRestoring { get; private set; } = false;

        #endregion

        #region ドキュメントの独自のプロパティ

        /// <summary>
        /// 最近開いたファイルを記憶するパス
        /// </summary>
        protected override string RecentFilePath
        {
            get
            {
                // The recent file list is kept under the application data folder with a fixed file
                // name.
                return Path.Combine(Common.App.ManagerBase.DataFolder, @"MLDesign.RecentFiles.xml");
            }
        }

        /// <summary>
        /// 最後に開いたフォルダを記憶するパス
        /// </summary>
        protected override string InitialFolderFilePath
        {
            get
            {
                // The last used folder is stored next to the recent file list.
                return Path.Combine(Common.App.ManagerBase.DataFolder, @"MLDesign.InitialFolder.xml");
            }
        }

        /// <summary>
        /// 最後に選択したファイルバージョンを記憶するパス
        /// </summary>
        protected override string InitialFileVersionFilePath
        {
            get
            {
                // The last selected file version is stored in the same data folder.
                return Path.Combine(Common.App.ManagerBase.DataFolder, @"MLDesign.InitialFileVersion.xml");
            }
        }

        /// <summary>
        /// InitialFolder.xmlのファイルバージョン
        /// </summary>
        protected override Version InitialFolderAppVersion
        {
            get
            {
                // A fixed value; it is not taken from the running application's version.
                return new Version(1, 0, 0, 0);
            }
        }

        // 保存中のファイルパス
        protected override string SavingFilePath { get; set; }

        /// <summary>
        /// 保存中のファイルの格納先フォルダ
        /// </summary>
        protected override string SavingFolder
        {
            get
            {
                try
                {
                    // No save is in progress, so there is no folder.
                    if (this.SavingFilePath == null)
                    {
                        return null;
                    }

                    // For a saving path of folder\name.ext, this returns folder.
                    return Path.GetDirectoryName(this.SavingFilePath);
                }
                catch
                {
                    // Any exception from path parsing also produces null, so callers see the same
                    // result as when nothing is being saved.
                    return null;
                }
            }
        }

        /// <summary>
        /// ベーシックモードかどうか
        /// </summary>
        private bool IsBasic
        {
            get
            {
                // Read from the application manager on every access rather than cached.
                return MLDesign.Manager.App.IsBasicMode;
            }
        }

        /// <summary>
        /// オープンした時の作成かどうか
        /// </summary>
        private bool IsOpenedAsCreateNew { get; set; } = false;
        /// <summary>
        /// オープンした時は旧バージョンか
        /// </summary>
        private bool IsOpenedAsOldVersion { get; set; } = false;

        #endregion

        #region メソッド

        /// <summary>
        /// 初期処理
        /// </summary>
        /// <returns></returns>
        public override bool Initialize(out string sError)
        {
            sError = null;
            // The base initialization must succeed first; on failure its message is passed out and
            // IsInitialized stays false.
            if (base.Initialize(out string sBaseManagerError) == false)
            {
                sError = sBaseManagerError;
                return false;
            }

            // Set only after the base part succeeded.
            this.IsInitialized = true;
            return true;
        }


        /// <summary>
        /// 他の管理クラスのイベントを登録します。
        /// </summary>
        public void InitializeEvents()
        {
            // アプリケーションの設定（共通）が変更された時に発生するイベント
            MLDesign.Manager.App.OptionChanged += new App.Manager.OptionChangedEventHandler(App_OptionChanged);

            // 元に戻すイベント
            MLDesign.Manager.Edit.Undo += new Common.UndoRedo.UndoEventHandler(UndoRedo_Undo);

            // やり直しイベント
            MLDesign.Manager.Edit.Redo += new Common.UndoRedo.RedoEventHandler(UndoRedo_Redo);
        }
        #endregion

        #region レイアウト作成メソッド

        /// <summary>
        /// レイアウトを新規作成します
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult CreateLayout(bool bBackup = false)
        {
            // Shared by the StartMLDesign and CanStartUpEdition calls; each overwrites it before
            // its message is shown.
            string sError = null;
            FileStream oNewFileStream = null;
            MLFile oNewMLFileHead = null;
            try
            {
                // Holding AutoSave's lock object keeps this creation from overlapping any other
                // code that locks the same object; the other create methods do the same.
                lock (m_oAutoSave.LockObject)
                {
                    // Called inside the lock, before the open state is inspected or changed.
                    m_oAutoSave.Wait();

                    // オープン中の場合
                    if (IsOpened)
                    {
                        // With a file already open, this instance keeps its document unchanged and
                        // passes the request to StartMLDesign with an empty path and no
                        // parameters.
                        EnumResult e = StartMLDesign(EnumStartMLDesignType.CreateLayout, string.Empty, null, string.Empty, out sError);

                        // Only Error shows a message; any other result, such as OK or Cancel, is
                        // returned to the caller unchanged.
                        if (e == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLDesign", sError), MessageBoxButton.OK, null, "#AppName#");
                        }

                        return e;
                    }
                    else
                    {
                        //レイアウト復元　=　バックアップから復元して開く
                        if (bBackup)
                        {
                            // The backup list is built first; with zero entries the dialog is
                            // skipped and a blank layout is created instead.
                            var param = SelectBackupParam.Create();

                            //バックアップ履歴がある場合は、選択画面を表示する
                            if (param.BackupFileInfos.Count > 0)
                            {
                                // If the dialog is closed with anything but OK, control falls
                                // through and a blank layout is created.
                                var dialog = new SelectBackup(param);
                                if (dialog.ShowDialog() == EnumResult.OK)
                                {
                                    // The selected backup path is opened through Open with an
                                    // unknown file type, which leaves type detection to Open.
                                    string fullPath = param.SelectFilePath;

                                    // 復元出来たら、そのファイルを開く
                                    return Open(fullPath, EnumFileType.Unknown, true, true, false, false, null);
                                }
                            }
                        }

                        // 起動時の設定データを取得する
                        Option oOption = MLDesign.Manager.App.OptionData;
                        // Option data supplies the default layout, so a new layout cannot be built
                        // without it.
                        if (oOption == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_GetOptionData"), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // Activation(false) runs before the edition check, so it also runs when
                        // that check then fails.
                        Activation(false);

                        // The edition check's own message is shown unchanged as a warning.
                        if (!MLDesign.Manager.App.CanStartUpEdition(out sError))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // オープンしているファイルがない場合
                        if (MLFile == null)
                        {
                            // 新規ファイルを作成する
                            oNewMLFileHead = new(EnumFileType.Layout);

                            // オプションに設定されているデフォルトレイアウトを適用する
                            ApplyDefaultLayout(oNewMLFileHead, oOption.DefaultLayout);
                        }


                        //ファイルパスがなくデフォルト保存パスがない状態でバックアップを最初に取っていたので、
                        //先にOpenMLFileを行いファイルパスを作ってもらう
                        // オープンした状態をセットする
                        SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(oNewMLFileHead.FileType), oNewMLFileHead.FileType, oNewMLFileHead, false);

                        // リファ―ファイルを開く
                        LoadReferFiles();

                        // 元に戻す情報バッファをクリアする
                        MLDesign.Manager.Edit.ClearBuffer();

                        // 作成イベントを発生させる
                        NotifyCreated(EnumFileType.Layout, oNewMLFileHead);

                        // The RFID object is inserted after the created notification has been
                        // raised for the new layout.
                        InsertRFIDObject(oNewMLFileHead);

                        // Auto-save starts only after the document is recorded, refer files are
                        // loaded and the undo buffer is cleared.
                        m_oAutoSave.Start();

                        return EnumResult.OK;
                    }
                }
            }
            catch (Exception oException)
            {
                // 例外処理
                HandleException(oException, true);

                // Any exception is passed to HandleException with true and reported to the caller
                // as Error.
                return EnumResult.Error;
            }
            finally
            {
                if (oNewFileStream != null)
                {
                    Library.CloseMLFile(oNewFileStream);
                }
            }
        }

        /// <summary>
        /// サンプルレイアウトからレイアウトを新規作成します
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult CreateLayoutFromSample(string SampleLayoutFullPath = null)
        {
            // Error is the default result, which is returned only if a path below does not assign
            // another value.
            EnumResult eResult = EnumResult.Error;
            // The device type is captured before the printer driver is switched off, so the
            // finally block can decide whether to switch it back on.
            EnumDeviceType DeviceType = default(EnumDeviceType);

            try
            {
                if (MLDesign.Manager.Design != null && MLDesign.Manager.Design.Settings != null)
                {
                    // Without a design manager or settings, DeviceType stays at its default, and
                    // the driver is left disabled when the method ends.
                    DeviceType = MLDesign.Manager.Design.Settings.DeviceType;
                }
                // The printer driver is disabled while the sample is chosen and opened.
                MLDesign.Manager.Printer.EnablePrinterDriver = false;

                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();

                    string sError = null;

                    // A null or empty path means the caller gave no sample, so one is picked
                    // through the selection dialog.
                    if (string.IsNullOrEmpty(SampleLayoutFullPath))
                    {
                        // サンプルレイアウト選択画面から、フル名を取得する
                        var oSelectSampleLayout = new CreateLayoutFromSample();

                        // The dialog result is kept in eResult so that a cancel is returned as it
                        // is.
                        eResult = oSelectSampleLayout.ShowDialog();

                        if (eResult != EnumResult.OK)
                        {
                            // Any result other than OK, such as Cancel, ends the method without
                            // opening anything.
                            return eResult;
                        }

                        // The full path of the chosen sample replaces the empty argument, so both
                        // branches below work with a real path.
                        SampleLayoutFullPath = oSelectSampleLayout.GetSelectedSampleLayout().FullPath;
                    }

                    // オープン中の場合
                    if (IsOpened)
                    {
                        // With a document already open, the sample path is passed to StartMLDesign
                        // and this instance keeps its document.
                        eResult = StartMLDesign(EnumStartMLDesignType.CreateLayoutFromSample, SampleLayoutFullPath, null, string.Empty, out sError);

                        if (eResult == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLDesign", sError), MessageBoxButton.OK, null, "#AppName#");
                        }

                        // Error has already been reported by a message box, and the result is
                        // returned unchanged.
                        return eResult;
                    }
                    else
                    {
                        //Layoutから作る
                        return Open(SampleLayoutFullPath, EnumFileType.Layout, true, false, true, false, null);

                    }
                }
            }
            catch (Exception oException)
            {
                // 例外処理
                HandleException(oException, true);

                // Exceptions are reported through HandleException, and the finally block still
                // restores the printer driver flag.
                return EnumResult.Error;
            }
            finally
            {
                // Runs on every exit. The driver is re-enabled only if a non-default device type
                // was captured at the start; otherwise it stays disabled.
                MLDesign.Manager.Printer.EnablePrinterDriver = DeviceType != default(EnumDeviceType);
            }
        }

        #endregion

        #region ヘッド/テール作成メソッド

        /// <summary>
        /// ヘッド/テールを新規作成します
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult CreateHeadTail()
        {
            // sTempLayoutPath stays empty unless the head/tail is built from the current layout,
            // and it is passed on in either case.
            string sError = null;
            string sTempLayoutPath = string.Empty;
            FileStream oTempLayoutStream = null;
            try
            {
                // The whole flow runs under the auto-save lock, including the dialog and the call
                // into the other overload.
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();

                    // サンディエゴ対応(CompactEditionの場合は、Layout作成→HeadTail作成のルートは使用不可に)
                    if (MLDesign.Manager.App.IsCompactEdition == true)
                    {
                        // The Compact edition is refused before any dialog appears.
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    bool isConditionSetting;
                    CreateHeadTailParameter param;
                    // Conditions can be chosen only while a Layout or Graphic document is open;
                    // the open document's global file name is then offered as the default.
                    if (IsOpened == true && (FileType == EnumFileType.Layout || FileType == EnumFileType.Graphic))
                    {
                        // isConditionSetting tells the dialog whether to show the choice between
                        // building from the layout and starting blank.
                        isConditionSetting = true;
                        param = new CreateHeadTailParameter(IsLayoutOpened: true, sFileName: MLFile.DesignSettings.GlobalInformationFile);
                    }
                    else
                    {
                        isConditionSetting = false;
                        param = new CreateHeadTailParameter(IsLayoutOpened: false, sFileName: string.Empty);
                    }

                    var view = new CreateHeadTail
                    {
                        DataContext = param,
                        IsConditionSetting = isConditionSetting,
                    };
                    // The dialog writes the user's choices into param, which is then passed on
                    // unchanged.
                    var eResult = view.ShowDialog(out sError);

                    // Every result other than OK, including Error, is returned as Cancel.
                    if (eResult != EnumResult.OK)
                    {
                        return EnumResult.Cancel;
                    }

                    // Building from the layout requires the current document to be written to a
                    // temporary file, because the other overload reads the layout from a path.
                    if (param.CreateHeadTailCondition == EnumCreateHeadTailCondition.Layout)
                    {
                        // レイアウトファイルの一時保存先のパスを生成する
                        sTempLayoutPath = Common.App.ManagerBase.TempFile;

                        // レイアウトファイルの一時保存先のパスのストリームを開く
                        oTempLayoutStream = Library.OpenMLFile(sTempLayoutPath, EnumOpenMode.Edit, out sError);
                        // If the temp file cannot be opened, the error message includes the reason
                        // returned by OpenMLFile.
                        if (oTempLayoutStream == null)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LayoutTemporarySave", sError), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }
                        // レイアウトファイルの一時保存先に、現在編集しているレイアウトファイルを保存する
                        if (Library.SaveMLFile(oTempLayoutStream, MLFile, out sError) != EnumSaveResult.OK)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LayoutTemporarySave", sError), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }
                        // The stream is closed and set to null so the finally block does not close
                        // it twice, and so the other overload can reopen the file in Refer mode.
                        Library.CloseMLFile(oTempLayoutStream);
                        oTempLayoutStream = null;
                    }


                    // With a document open, StartMLDesign receives both the dialog parameters and
                    // the temp layout path.
                    if (IsOpened == true)
                    {
                        // オープン中の場合
                        EnumResult e = StartMLDesign(EnumStartMLDesignType.CreateHeadTail, string.Empty, param, sTempLayoutPath, out sError);

                        if (e == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLDesign", sError), MessageBoxButton.OK, null, "#AppName#");
                        }

                        return e;
                    }
                    // Nothing is open, so the head/tail is built directly in this instance while
                    // the lock is still held.
                    return CreateHeadTail(param, sTempLayoutPath);
                }
            }
            catch (Exception oException)
            {
                // 例外処理
                HandleException(oException, true);

                return EnumResult.Error;
            }
            finally
            {
                // Only non-null after a failed temp save; the success path has already closed and
                // cleared it.
                if (oTempLayoutStream != null)
                {
                    Library.CloseMLFile(oTempLayoutStream);
                }
            }
        }

        /// <summary>
        /// Builds a HeadTail document from the layout saved at sFilePath when the Layout condition
        /// is chosen, or otherwise from a blank file with the default layout. It then attaches or
        /// clears the global file, records the document as new and starts auto-save. This overload
        /// takes no auto-save lock itself, and passing false for bActivation skips the Activation
        /// call.
        /// </summary>
        public EnumResult CreateHeadTail(CreateHeadTailParameter oParam, string sFilePath, bool bActivation = true)
        {
            string sError = null;
            // レイアウトファイルの一時保存先に保存したファイルのストリーム
            FileStream oTempLayoutStream = null;
            // レイアウトファイルの一時保存先に保存したファイルのMLFile
            MLFile oTempLayoutMLFileHead = null;
            // 全体情報ファイルストリーム
            FileStream oGlobalStream = null;
            // 全体情報ファイルのMLFile
            MLFile oGlobalMLFileHead = null;
            try
            {
                // Callers can skip Activation by passing false; the parameterless overload uses
                // the default of true.
                if (bActivation == true)
                {
                    Activation(false);
                }

                // The edition check is repeated here because this overload is public and can be
                // called without the dialog flow.
                if (!MLDesign.Manager.App.CanStartUpEdition(out sError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");

                    return EnumResult.Error;
                }
                // サンディエゴ対応(CompactEditionの場合は、Layout作成→HeadTail作成のルートは使用不可に)
                if (MLDesign.Manager.App.IsCompactEdition == true)
                {
                    // The Compact edition is refused again, so a direct call to this overload is
                    // blocked as well.
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // The result is always a HeadTail document, whichever source it is built from.
                EnumFileType eFileType = EnumFileType.HeadTail;
                MLFile oNewMLFileHead = null;

                // In the Layout case, sFilePath must point to a saved layout, such as the temp
                // file written by the parameterless overload.
                if (oParam.CreateHeadTailCondition == EnumCreateHeadTailCondition.Layout)
                {
                    // The file is opened for reading only, in Refer mode.
                    oTempLayoutStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                    if (oTempLayoutStream == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LayoutTemporaryLoad", sError), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                    // The MLFile is loaded from the open stream; a null result means loading
                    // failed.
                    oTempLayoutMLFileHead = Library.LoadMLFile(oTempLayoutStream, out sError);

                    if (oTempLayoutMLFileHead == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LayoutTemporaryLoad", sError), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                    else
                    {
                        // Notice: 読み込んだタイミングで、プリンタドライバを有効にすると、TBのみ動くが、PBのレイアウト情報になってしまう
                        if (oTempLayoutMLFileHead.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && !MLDesign.Manager.Printer.EnablePrinterDriver)
                        {
                            // The driver is switched on for color printer layouts when it is off;
                            // this code never switches it off.
                            MLDesign.Manager.Printer.EnablePrinterDriver = true;
                        }
                    }
                    // The stream is released right after loading, and it is set to null so the
                    // finally block skips it.
                    Library.CloseMLFile(oTempLayoutStream);
                    oTempLayoutStream = null;

                    {
                        // 上記ファイルオープンの結果を、レイアウトに設定する
                        var res = oTempLayoutMLFileHead.GetFileFormatFileVersion();
                        // Item1 of the detected format and version tuple becomes the file format,
                        // and Item3 becomes the output file version; Item2 is not used here.
                        oTempLayoutMLFileHead.FileInfoSettings.FileFormat = res.Item1;
                        // The cast turns the third tuple item into the file version enum.
                        oTempLayoutMLFileHead.FileInfoSettings.OutputFileVersion = (EnumMLFileVersion)res.Item3;
                    }

                    // 以下のConvertHeadTailFromLayout()は、上記で読み込んだ時のファイルバージョンの情報が必要なため、ここに配置
                    // レイアウトファイルから、ヘッド/テールファイルに必要な区分を切り出す
                    bool isConversionSucceeded = oTempLayoutMLFileHead.ConvertHeadTailFromLayout();
                    // The conversion relies on the version values just set, which is why it runs
                    // after them.
                    if (isConversionSucceeded == false)
                    {
                        // 変換に失敗した場合
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_ConvertHeadTail"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }
                else
                {
                    // 起動時の設定データを取得する
                    Option oOption = MLDesign.Manager.App.OptionData;
                    // The blank case needs option data for the default layout.
                    if (oOption == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_GetOptionData"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    // A new blank MLFile is created with the HeadTail type.
                    oNewMLFileHead = new MLFile(eFileType);

                    // オプションに設定されているデフォルトレイアウトを適用する
                    ApplyDefaultLayout(oNewMLFileHead, oOption.DefaultLayout);
                }

                // At this point exactly one of oNewMLFileHead and oTempLayoutMLFileHead is
                // non-null, because each branch above returns on failure; the ?? expressions pick
                // that one.
                if (oParam.IsGlobal == true)
                {
                    // ファイル情報の設定を更新
                    (oNewMLFileHead ?? oTempLayoutMLFileHead).FileInfoSettings.PathType = oParam.GlobalPathType;

                    // 全体情報ファイルの情報を取得する
                    (oNewMLFileHead ?? oTempLayoutMLFileHead).DesignSettings.GlobalInformationFile = oParam.GlobalFilePath;
                    // The global path just written into the design settings is opened in Refer
                    // mode.
                    oGlobalStream = Library.OpenMLFile(((oNewMLFileHead != null) ? oNewMLFileHead.DesignSettings.GlobalInformationFile : oTempLayoutMLFileHead.DesignSettings.GlobalInformationFile), EnumOpenMode.Refer, out sError);
                    // A global file that cannot be opened ends the creation with a warning that
                    // includes the reason.
                    if (oGlobalStream == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_GlobalOpen", sError), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                    oGlobalMLFileHead = Library.LoadMLFile(oGlobalStream, out sError);

                    // A global file that cannot be loaded ends the creation with a warning as
                    // well.
                    if (oGlobalMLFileHead == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_GlobalLoad", sError), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    // The referenced file must itself be of the Global type; any other type is
                    // refused.
                    if (oGlobalMLFileHead.FileType != EnumFileType.Global)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_GlobalMismatch"), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }
                else
                {
                    // グローバル情報をクリアする。
                    (oNewMLFileHead ?? oTempLayoutMLFileHead).DesignSettings.GlobalInformationFile = string.Empty;
                }

                // オープンした状態をセットする
                SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(eFileType), eFileType, (oNewMLFileHead ?? oTempLayoutMLFileHead), false, null, oGlobalMLFileHead, oGlobalStream);

                // ストリームは上記関数の中で開放を行っているので、後処理で実行しないように nullを代入しておく
                oGlobalStream = null;

                // リファ―ファイルを開く
                LoadReferFiles();

                // 元に戻す情報バッファをクリアする
                MLDesign.Manager.Edit.ClearBuffer();

                // 作成イベントを発生させる
                NotifyCreated(eFileType, (oNewMLFileHead ?? oTempLayoutMLFileHead));

                // The RFID object is inserted into whichever MLFile was built, after the created
                // notification.
                InsertRFIDObject((oNewMLFileHead ?? oTempLayoutMLFileHead));

                // Auto-save starts only once the new head/tail is fully recorded.
                m_oAutoSave.Start();

                // OK is returned after the document has been recorded and the created notification
                // raised.
                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                // 例外処理
                HandleException(oException, true);
                // Any exception goes to HandleException, and the finally block still releases the
                // streams.
                return EnumResult.Error;
            }
            finally
            {
                // Non-null only if loading failed before the stream was closed.
                if (oTempLayoutStream != null)
                {
                    Library.CloseMLFile(oTempLayoutStream);
                }
                // Non-null only if a global check failed before SetMyField took over the stream.
                if (oGlobalStream != null)
                {
                    Library.CloseMLFile(oGlobalStream);
                }
            }
        }
        #endregion

        #region 全体情報作成メソッド

        /// <summary>
        /// Globalを新規作成します
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult CreateGlobal()
        {
            // Unlike CreateLayout, this method does not release any stream in a finally block,
            // because it opens none.
            try
            {
                // The auto-save lock is held for the whole creation, as in the other create
                // methods.
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();

                    // ファイル形式を判定
                    EnumFileType eFileType = EnumFileType.Global;

                    // オープン中の場合
                    if (IsOpened)
                    {
                        // サンディエゴ対応(CompactEditionの場合は、Global作成は使用不可に)
                        if (MLDesign.Manager.App.IsCompactEdition == true)
                        {
                            // Here the Compact edition is checked before StartMLDesign, so even
                            // the hand-off is refused in that edition.
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        string sError = null;
                        // With a document already open, the request goes to StartMLDesign with an
                        // empty path and no parameters.
                        EnumResult e = StartMLDesign(EnumStartMLDesignType.CreateGlobal, string.Empty, null, string.Empty, out sError);

                        // Only Error shows a message; any other result is returned to the caller
                        // unchanged.
                        if (e == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLDesign", sError), MessageBoxButton.OK, null, "#AppName#");
                        }

                        return e;
                    }
                    else
                    {
                        // Activation(false) runs before the edition checks, so it also runs when
                        // one of them then fails.
                        Activation(false);

                        string sError = null;

                        // The edition check's own message is shown unchanged as a warning.
                        if (!MLDesign.Manager.App.CanStartUpEdition(out sError))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }
                        // サンディエゴ対応(CompactEditionの場合は、Global作成は使用不可に)
                        if (MLDesign.Manager.App.IsCompactEdition == true)
                        {
                            // The Compact edition check is repeated for the path where nothing is
                            // open.
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // 新規ファイルを作成する
                        MLFile oMLFileHead = new MLFile(eFileType);

                        // オープンした状態をセットする
                        SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(eFileType), eFileType, oMLFileHead, false);

                        // デフォルトのファイルバージョンを適用する
                        ApplyDefaultFileVersion(oMLFileHead);

                        // リファ―ファイルを開く
                        LoadReferFiles();

                        // The undo buffer is cleared after the new file is recorded, so undo
                        // cannot reach the previous document.
                        MLDesign.Manager.Edit.ClearBuffer();

                        // The created notification is raised with the Global type.
                        NotifyCreated(EnumFileType.Global, oMLFileHead);

                        // Auto-save starts before the first item below is added.
                        m_oAutoSave.Start();

                        // The startup setting picks the first item: Variable adds a variable,
                        // Graphic adds a graphic, and any other value adds nothing.
                        switch (MLDesign.Manager.App.StartUpGlobalType)
                        {
                            case EnumGlobalWindowType.Variable:
                                MLDesign.Manager.Variable.AddVariable();
                                break;
                            case EnumGlobalWindowType.Graphic:
                                Common.Graphic.Data.Graphic oNewGraphic;
                                // The new graphic returned through the out parameter is not used
                                // further here.
                                MLDesign.Manager.Graphic.AddGraphic(out oNewGraphic);
                                break;
                        }

                        // OK is returned after the first item, if any, has been added.
                        return EnumResult.OK;
                    }
                }
            }
            catch (Exception oException)
            {
                // 例外処理
                HandleException(oException, true);

                // Any exception goes to HandleException and is reported as Error.
                return EnumResult.Error;
            }
        }


        /// <summary>
        /// Global Tableを新規作成します
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult CreateGlobalTable()
        {
            try
            {
                // The auto-save lock is held for the whole creation, as in CreateGlobal.
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();

                    // ファイル形式を判定
                    EnumFileType eFileType = EnumFileType.GlobalTable;

                    // オープン中の場合
                    if (IsOpened)
                    {
                        // サンディエゴ対応(CompactEditionの場合は、Global Table作成は使用不可に)
                        if (MLDesign.Manager.App.IsCompactEdition == true)
                        {
                            // The Compact edition check comes before the hand-off to
                            // StartMLDesign, as in CreateGlobal.
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        string sError = null;
                        // With a document already open, the request goes to StartMLDesign with the
                        // GlobalTable type.
                        EnumResult e = StartMLDesign(EnumStartMLDesignType.CreateGlobalTable, string.Empty, null, string.Empty, out sError);

                        // Only Error shows a message; any other result is returned to the caller
                        // unchanged.
                        if (e == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLDesign", sError), MessageBoxButton.OK, null, "#AppName#");
                        }

                        return e;
                    }
                    else
                    {
                        // Activation(false) runs before the edition checks, so it also runs when
                        // one of them then fails.
                        Activation(false);

                        string sError = null;

                        // The edition check's own message is shown unchanged as a warning.
                        if (!MLDesign.Manager.App.CanStartUpEdition(out sError))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // サンディエゴ対応(CompactEditionの場合は、Global Table作成は使用不可に)
                        if (MLDesign.Manager.App.IsCompactEdition == true)
                        {
                            // The Compact edition check is repeated for the path where nothing is
                            // open.
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // 新規ファイルを作成する
                        MLFile oMLFileHead = new MLFile(eFileType);

                        // オープンした状態をセットする
                        SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(eFileType), eFileType, oMLFileHead, false);

                        // デフォルトのファイルバージョンを適用する
                        ApplyDefaultFileVersion(oMLFileHead);

                        // リファ―ファイルを開く
                        LoadReferFiles();

                        // The undo buffer is cleared after the new file is recorded, so undo
                        // cannot reach the previous document.
                        MLDesign.Manager.Edit.ClearBuffer();

                        // The created notification is raised with the GlobalTable type.
                        NotifyCreated(EnumFileType.GlobalTable, oMLFileHead);

                        // Auto-save starts before the first table is added.
                        m_oAutoSave.Start();

                        Common.Table.Data.Table oTable = null;
                        // Unlike CreateGlobal, every new global table document gets one table
                        // right away, whatever the startup settings say.
                        MLDesign.Manager.Table.AddTable(out oTable);

                        // OK is returned after the table has been added.
                        return EnumResult.OK;
                    }
                }
            }
            catch (Exception oException)
            {
                // 例外処理
                HandleException(oException, true);

                // Any exception goes to HandleException and is reported as Error.
                return EnumResult.Error;
            }
        }
        #endregion
    }
}
