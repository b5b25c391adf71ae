/*
 * Builds and keeps the layout list. For each page of the current input data it runs the open
 * file's layout judge rule, groups pages and detail rows by the layout they resolve to, and writes
 * the grouped data into a fresh temporary data folder. The parameterless CreateList saves the
 * input data, shows a progress window and runs JudgeLayout on a BackgroundWorker; DoWork packs the
 * outcome into a CreateResult, and RunWorkerCompleted then reloads the input from the new folder
 * and refills the list. Closing the progress window requests cancellation while the worker is
 * busy, and the overload taking a folder does the same steps synchronously. m_bIsRun marks a
 * running build, LayoutListStatusChanged fires when it is set and again when it is cleared, and
 * opening or closing a file through MLPrint.Manager.File empties the list. SetLayout separately
 * opens a layout and its global file in edit mode, shows the settings dialog and saves the
 * changes.
 */
namespace TELRIVIA.MLV5.MLPrint.LayoutList
{
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.App.UI.Dialog;
    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Error;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.Input.Data;
    using ManagerBase = TELRIVIA.MLV5.Common.Input.ManagerBase;
    using TELRIVIA.MLV5.Common.MLFileManager;
    using TELRIVIA.MLV5.Common.Sort.Data;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.MLPrint.LayoutList.Data;
    using TELRIVIA.MLV5.MLPrint.LayoutList.UI.Dialog;
    using TELRIVIA.MLV5.MLPrint.LayoutList.UI.View;
    using TELRIVIA.MLV5.MLPrint.Windows;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using DesignLibrary = TELRIVIA.MLV5.Common.Design.Library;
    using FileLibrary = TELRIVIA.MLV5.Common.File.Library;
    using InputLibrary = TELRIVIA.MLV5.Common.Input.Library;
    using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;

    /// <summary>
    /// レイアウトリストを管理する
    /// </summary>
    public class Manager : CommonManagerBase
    {

        #region イベント...
        /// <summary>
        /// レイアウトリストの状態が変化した時に発生するイベント
        /// </summary>
        public event LayoutListStatusChangedEventHandler LayoutListStatusChanged;
        #endregion

        #region 内部変数...
        /// <summary>
        /// レイアウトリストを作成中か
        /// </summary>
        private bool m_bIsRun = false;

        /// <summary>
        /// レイアウトリスト
        /// </summary>
        private ArrayOfLayoutItem m_oLayoutItems = new ArrayOfLayoutItem();

        /// <summary>
        /// 進行状況ウィンドウ
        /// </summary>
        private ProgressMessage m_oProgressMessage = null;

        /// <summary>
        /// 非同期作業用
        /// </summary>
        private BackgroundWorker m_oWorker = new BackgroundWorker();
        #endregion


        #region コンストラクタ…
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize succeeds after the base initialization.
            this.IsInitialized = false;

            // 言語環境を取得する為に必要
            FrameworkElement oElement = new FrameworkElement();
            // The LayoutList string dictionary is attached to a throwaway element only so it can
            // be handed to SetRecource; the element itself is not kept in a field.
            oElement.Resources = LibResource.GetDictionary("LayoutList/String.xaml");
            this.SetRecource(oElement);

            // Progress reporting is switched on but the ProgressChanged handler does nothing;
            // cancellation support is what lets ProgressMessageClosed call CancelAsync, and
            // JudgeLayout polls CancellationPending on this same worker.
            m_oWorker.WorkerReportsProgress = true;
            m_oWorker.WorkerSupportsCancellation = true;
            // The three handlers are attached once here and the single worker instance is reused
            // for every background build; RunWorkerAsync throws InvalidOperationException if
            // called again while a previous build is still busy.
            m_oWorker.DoWork += new DoWorkEventHandler(DoWork);
            m_oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
            m_oWorker.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
        }
        #endregion

        #region プロパティ...
        /// <summary>
        /// レイアウトリストビューを取得する
        /// </summary>
        public LayoutListView LayoutListView { get; private set; } = null;

        /// <summary>
        /// ビューモデルを取得する
        /// </summary>
        public LayoutListViewModel ViewModel { get; private set; } = null;

        /// <summary>
        /// レイアウトリストを作成中か
        /// ※true:作成中、false:未作成
        /// </summary>
        public bool IsRun { get { return m_bIsRun; } }

        /// <summary>
        /// レイアウトリストを保持しているか
        /// </summary>
        public bool HasList { get { return (m_oLayoutItems.Count > 0); } }
        #endregion

        #region パブリックメソッド…
        /// <summary>
        /// UI要素を作成する
        /// </summary>
        public void CreateUIElement()
        {
            // A new view model is made on every call but is given the manager's own m_oLayoutItems
            // instance, so later Clear and Add calls on that collection are what the view model
            // sees; the collection object itself is never replaced.
            this.ViewModel = new LayoutListViewModel();
            this.ViewModel.LayoutList = m_oLayoutItems;

            // Without UI elements only the view model exists and LayoutListView stays null, so
            // code reading LayoutListView must allow for that.
            if (MLPrint.Manager.App.IsCreateUIElement == true)
            {
                this.LayoutListView = new LayoutListView();
                this.LayoutListView.DataContext = this.ViewModel;
                this.ViewModel.SetCommandBindings(this.LayoutListView);
            }
        }

        /// <summary>
        /// 初期化を行う
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>判定[true:成功、false:失敗]</returns>
        public override bool Initialize(out string sError)
        {
            // IsInitialized is only set once the base initialization reports success; on failure
            // sError carries the base's message.
            if (base.Initialize(out sError) == false) return (false);

            this.IsInitialized = true;
            return (true);
        }

        /// <summary>
        /// イベントを初期化する
        /// </summary>
        public void InitializeEvents()
        {
            // Both handlers write to ViewModel.SearchText, so CreateUIElement must have run before
            // a file is opened or closed through MLPrint.Manager.File, otherwise ViewModel is
            // still null.
            MLPrint.Manager.File.Opened += new MLPrint.File.OpenedEventHandler(File_Opened);
            MLPrint.Manager.File.Closed += new MLPrint.File.ClosedEventHandler(File_Closed);
        }

        /// <summary>
        /// レイアウトリストを作成する
        /// </summary>
        public void CreateList()
        {
            // The flag stays true after this method returns; it is cleared only in the finally
            // block of RunWorkerCompleted, so IsRun covers the whole background build.
            m_bIsRun = true;
            if (this.LayoutListStatusChanged != null) this.LayoutListStatusChanged();

            // 入力データを更新する
            string sDataFolder = MLPrint.Manager.Input.SaveData();

            // レイアウトリストを作成開始時に保持はクリアしておく
            m_oLayoutItems.Clear();
            // With the held list already cleared, the layout list window is brought forward; on
            // error or cancellation it keeps showing an empty list, because only a successful
            // result refills it.
            MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.LayoutList);

            // The progress window is created per build and kept in a field so RunWorkerCompleted
            // can close it and detach ProgressMessageClosed.
            m_oProgressMessage = new ProgressMessage(base.GetString(Const.ResourceKeys.ProgressMessage.Title), base.GetString(Const.ResourceKeys.ProgressMessage.Message));
            // Closing this window, by the user or by RunWorkerCompleted, runs
            // ProgressMessageClosed, which calls CancelAsync only while the worker is busy.
            m_oProgressMessage.Closed += new EventHandler(ProgressMessageClosed);
            m_oProgressMessage.Show();

            // レイアウトリストを作成する
            CreateArgs oArgs = new CreateArgs { DataFolder = sDataFolder };
            // The data folder returned by SaveData reaches DoWork through e.Argument wrapped in
            // CreateArgs rather than through a field.
            m_oWorker.RunWorkerAsync(oArgs);
        }

        /// <summary>
        /// 登録しているデータファイルからレイアウトを抽出してリストに追加する
        /// </summary>
        /// <param name="sDataFolder">処理するデータファイルが保存されているフォルダパス</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>判定[true:成功、false:失敗]</returns>
        public bool CreateList(string sDataFolder, out string sError)
        {
            // Runs the same judging as the background build but on the calling thread, with no
            // progress window and no cancellation, because JudgeLayout receives null as its
            // worker.
            sError = string.Empty;

            ArrayOfLayoutItem oLayoutItems;
            string sNewDataFolder;

            try
            {
                // The finally block always clears the flag and raises the event again, so
                // listeners get a start and an end notification even when JudgeLayout or ReadData
                // fails or throws.
                m_bIsRun = true;
                if (this.LayoutListStatusChanged != null) this.LayoutListStatusChanged();

                // レイアウトリストを作成開始時に保持はクリアしておく
                m_oLayoutItems.Clear();
                // The held list is cleared here and again just before refilling, so after any
                // failure it is left empty rather than holding the previous result.
                MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.LayoutList);

                // 各ページに適用するレイアウトを判定する
                if (JudgeLayout(null, sDataFolder, out oLayoutItems, out sNewDataFolder, out sError) != EnumResult.OK) return (false);

                // 判定結果のデータを読み込み、一時フォルダを削除する
                string sNewInputDataFolder;
                // JudgeLayout has already deleted its new folder on failure; on success that
                // folder becomes the input data through ReadData, and the folder ReadData reports
                // back is the one deleted next.
                if (MLPrint.Manager.Input.ReadData(false, sNewDataFolder, out sNewInputDataFolder) == false)
                {
                    // A ReadData failure returns the input window message instead of a JudgeLayout
                    // error text; the finally block still resets IsRun.
                    sError = base.GetString(Const.ResourceKeys.MessageBoxText.E_InputWindow);
                    return (false);
                }
                FileLibrary.DeleteFolder(sNewInputDataFolder);

                // 判定したレイアウト一覧で保持を置き換える
                m_oLayoutItems.Clear();
                // Items are copied one by one into the existing collection instead of assigning
                // oLayoutItems, so the view model's reference to m_oLayoutItems stays valid.
                foreach (LayoutItem oElement in oLayoutItems) m_oLayoutItems.Add(oElement);
                return (true);
            }
            finally
            {
                m_bIsRun = false;
                if (this.LayoutListStatusChanged != null) this.LayoutListStatusChanged();
            }
        }

        /// <summary>
        /// 指定されたレイアウトを設定する
        /// </summary>
        /// <param name="sFilePath">処理するレイアウトのファイルパス</param>
        /// <returns>判定[Success:成功、Cancel:取消、Error:失敗]</returns>
        public EnumResult SetLayout(string sFilePath)
        {
            // Opens the layout at sFilePath with its global file, lets the user edit settings in
            // the SetLayout dialog and, on OK, writes the changes back; each failure shows its own
            // message box and returns Error.
            string sError;
            // 処理するレイアウトを編集モードで開く
            FileStream oLayoutStream = null;
            // OpenEditMode overwrites both close flags through its out parameters; the finally
            // block closes a stream only when it is not null and its flag says this method should
            // close it.
            bool bCloseLayoutStream = true;

            FileStream oGlobalStream = null;
            bool bCloseGlobalStream = true;

            OpenEditModeError eEditModeError = OpenEditModeError.OK;

            try
            {
                // プリンタドライバーが未インストールならその旨を伝え終了する（エラーにならないように）
                // ※プリンタードライバーが未インストール環境でプリンタードライバーを呼び出すとエラーになる
                bool bNotFoundDriver = false;
                // Querying installed printers gets its own try because the call can throw where no
                // driver is present; an empty list and an exception both lead to the same warning
                // and an Error result, before any file is opened.
                try
                {
                    if (PrinterSettings.InstalledPrinters.Count < 1) bNotFoundDriver = true;
                }
                catch
                {
                    // PrinterSettings.InstalledPrinters で例外が発生した場合も未インストールとみなす
                    bNotFoundDriver = true;
                }
                if (bNotFoundDriver == true)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Print.StringResource.MessageBoxText.InstalledPrintersNotFound, MessageBoxButton.OK, null, "#AppName#");
                    return (EnumResult.Error);
                }

                // レイアウトファイルを開く
                MLFile oMLFile;
                if (MLPrint.Manager.File.OpenEditMode(sFilePath, out oLayoutStream, out bCloseLayoutStream, out oMLFile, out sError, out eEditModeError) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_OpenFailed, sFilePath, sError), MessageBoxButton.OK, null, "#AppName#");
                    return (EnumResult.Error);
                }

                // レイアウトじゃないなら終了
                if (oMLFile.FileType != EnumFileType.Layout)
                {
                    MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_LayoutMismatch, sFilePath), MessageBoxButton.OK, null, "#AppName#");
                    return (EnumResult.Error);
                }

                // プリンタードライバー有効に設定する
                MLPrint.Manager.Printer.EnablePrinterDriver = ((uint)oMLFile.DesignSettings.DeviceType == 0) ? false : true;

                // Just above, any device type whose underlying value is not zero turns the printer
                // driver on. For a colour printer whose default printer has no PrinterInfo, the
                // printer is registered through SetNotFoundPrinterDriver with the sheet size
                // converted from millimetres to dots.
                if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    // プリンタードライバーが未インストールならインストールする
                    if (MLPrint.Manager.Printer.Printers.PrinterInfo(oMLFile.DefaultPrinter) == null)
                    {
                        IntSize oPrintSize = new IntSize();
                        // Width and height are converted with the same PrinterDpm taken from the
                        // layout's design settings.
                        oPrintSize.Width = DesignLibrary.MmToDot(oMLFile.DesignSettings.PrinterDpm, oMLFile.DesignSettings.SheetSettings.SheetWidth);
                        oPrintSize.Height = DesignLibrary.MmToDot(oMLFile.DesignSettings.PrinterDpm, oMLFile.DesignSettings.SheetSettings.SheetHeight);
                        MLPrint.Manager.Printer.SetNotFoundPrinterDriver(oMLFile.DefaultPrinter, oMLFile.DesignSettings.PrinterDpm, oPrintSize);
                    }
                }

                // 処理対象のレイアウトと一緒に読み込むグローバルファイルを編集モードで開く
                string sGlobalInformationFile = string.Empty;
                MLFile oGlobalInformationMLFile = null;
                // The global information path stored in the layout may be relative; it is resolved
                // against the folder that holds the layout file.
                if (string.IsNullOrEmpty(oMLFile.DesignSettings.GlobalInformationFile) != true)
                {
                    sGlobalInformationFile = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sFilePath), oMLFile.DesignSettings.GlobalInformationFile);

                    // A global file that cannot be opened, or is of another type, aborts before
                    // the dialog appears; the layout stream opened above is still closed in the
                    // finally block.
                    if (MLPrint.Manager.File.OpenEditMode(sGlobalInformationFile, out oGlobalStream, out bCloseGlobalStream, out oGlobalInformationMLFile, out sError, out eEditModeError) == false)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_OpenFailed, sGlobalInformationFile, sError), MessageBoxButton.OK, null, "#AppName#");
                        return (EnumResult.Error);
                    }

                    // グローバルファイルじゃないなら終了
                    if (oGlobalInformationMLFile.FileType != EnumFileType.Global)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_GlobalMismatch, sGlobalInformationFile), MessageBoxButton.OK, null, "#AppName#");
                        return (EnumResult.Error);
                    }
                }

                // 処理対象のレイアウトに紐づくレイアウト印刷設定を取得する（未設定なら作成する）
                bool bIntermediateFile;
                // bIntermediateFile reports whether a temporary printing file is in use for this
                // layout; after the dialog it chooses between DetachPrintingInfo and saving into
                // the layout stream.
                MLFileSettings oSortSettings = MLPrint.Manager.File.GetMLFileSettings(oMLFile, sFilePath, out bIntermediateFile);

                // レイアウト設定初期化情報を作成する
                SetLayoutParam oParam = SetLayoutParam.Create(Path.GetDirectoryName(sFilePath), oMLFile, oGlobalInformationMLFile, oSortSettings, out sError);
                // Create returns null on failure and puts its message in sError, which is shown as
                // is, without an E_ resource wrapper.
                if (oParam == null)
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                    return (EnumResult.Error);
                }

                // レイアウト設定画面を開く
                EnumResult eResult = new SetLayout(sFilePath, oParam, oMLFile, oGlobalInformationMLFile).ShowDialog();
                // Only an OK result writes anything; any other dialog result skips all saving and
                // is returned unchanged by the final return.
                if (eResult == EnumResult.OK)
                {
                    #region プリンターの場合はプリンタ情報のプリントチケットへ反映
                    if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        // The print ticket goes onto the matching LayoutInfo in the currently open
                        // file's sort settings, not into oMLFile; matching uses
                        // FileLibrary.EqualsFilePath, and when no entry matches the ticket is not
                        // recorded.
                        LayoutInfo oLayoutInfo = MLPrint.Manager.File.MLFile.SortSettings.LayoutInfos.FirstOrDefault(oElement => FileLibrary.EqualsFilePath(oElement.FullPath, sFilePath));
                        if (oLayoutInfo != null)
                        {
                            oLayoutInfo.PrintTicket = oParam.DesignSettings.OutputPrintTicket;
                            oLayoutInfo.LayoutOriginalDpm = oParam.DesignSettings.LayoutOriginalDpm;
                        }
                    }
                    #endregion

                    // レイアウトに設定内容を反映する
                    if (oParam.SetMLFile(oMLFile, oGlobalInformationMLFile, out sError) != true)
                    {
                        // Nothing has been saved by this method yet when SetMLFile fails, so
                        // returning here leaves both files on disk as they were.
                        MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                        return (EnumResult.Error);
                    }

                    // With a temporary printing file the settings are detached into their own file
                    // instead of overwriting the layout, and a non-OK result from
                    // DetachPrintingInfo is returned directly without a message box.
                    if (bIntermediateFile == true)
                    {
                        // レイアウト印刷用一時ファイルがあるなら独立させる
                        EnumResult eDetachResult;
                        MLFileSettings oDetachPrintingInfo;
                        eDetachResult = MLPrint.Manager.File.DetachPrintingInfo(oMLFile, sFilePath, out oDetachPrintingInfo);
                        if (eDetachResult != EnumResult.OK) return (eDetachResult);

                        // レイアウト印刷情報をキャッシュする
                        MLPrint.Manager.File.SetReferFile(sFilePath, oMLFile);
                    }
                    else
                    {
                        // レイアウトにページ情報、ページ割付情報が含まれているなら上書きする
                        eResult = MLPrint.Manager.File.SaveMLFilePartially(oLayoutStream, oMLFile, out sError);
                        // eResult now holds the save result instead of the dialog's OK and is what
                        // the method returns when no global file follows; a result other than OK
                        // or Error neither refreshes the cached copy nor shows a message.
                        if (eResult == EnumResult.OK)
                        {
                            // レイアウト印刷情報をキャッシュする
                            MLPrint.Manager.File.SetReferFile(sFilePath, oMLFile);
                        }
                        else if (eResult == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_SaveFailed, sError), MessageBoxButton.OK, null, "#AppName#");
                            return (EnumResult.Error);
                        }
                    }

                    if (oGlobalInformationMLFile != null)
                    {
                        // The global file is saved through its own stream after the layout, so a
                        // failure here leaves the layout side already saved.
                        eResult = MLPrint.Manager.File.SaveMLFilePartially(oGlobalStream, oGlobalInformationMLFile, out sError);

                        if (eResult == EnumResult.OK)
                        {
                            // グローバルファイル情報をキャッシュする
                            MLPrint.Manager.File.SetReferFile(sGlobalInformationFile, oGlobalInformationMLFile);

                            // For a file on the server, the upload is marked first and then
                            // started on a thread-pool task that is not awaited, so SetLayout
                            // returns without waiting; the surrounding catch only sees errors
                            // raised while scheduling the task.
                            if (CommonIO.IsItemInServer(oGlobalStream.Name))
                            {
                                // サーバーへのアップロード対象としてマークする
                                CommonIO.MarkFileForUpload(oGlobalStream.Name);

                                try
                                {
                                    Task.Run(() =>
                                    {
                                        // ファイルをサーバーにアップロード
                                        SasIO.SyncItem(oGlobalStream.Name, EnumSyncType.Upload);
                                    });
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (eResult == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_SaveFailed, sError), MessageBoxButton.OK, null, "#AppName#");
                            return (EnumResult.Error);
                        }
                    }
                }

                // The value is the dialog result when nothing was saved, otherwise the result of
                // the last save performed.
                return (eResult);
            }
            finally
            {
                // レイアウトファイルを閉じる
                if (oLayoutStream != null && bCloseLayoutStream == true) FileLibrary.CloseMLFile(oLayoutStream);

                // レイアウト設定で開いたグローバルファイルも閉じる
                if (oGlobalStream != null && bCloseGlobalStream == true) FileLibrary.CloseMLFile(oGlobalStream);
            }
        }

        /// <summary>
        /// ページ移動
        /// </summary>
        /// <param name="nPage">ページ番号</param>
        /// <returns>判定[true:成功、false:失敗]</returns>
        public bool MovePage(int nPage)
        {
            // Page changes are passed straight to the input manager; the layout list is not
            // consulted.
            return (MLPrint.Manager.Input.UpdatePage(nPage));
        }

        /// <summary>
        /// レイアウト情報を取得する
        /// </summary>
        /// <param name="nPage">ページ番号</param>
        /// <returns>レイアウト情報</returns>
        public LayoutItem GetLayout(int nPage)
        {
            // Returns the first held item whose Page equals nPage, or null when none matches,
            // including when the list is empty.
            return (m_oLayoutItems.Where(oItem => oItem.Page.Equals(nPage)).FirstOrDefault());
        }

        /// <summary>
        /// 並び替え
        /// </summary>
        /// <param name="eOldOrder">並び順序（前）</param>
        /// <param name="eOldKey">並び替えキー（前）</param>
        /// <param name="eNewOrder">並び順序（後）</param>
        /// <param name="eNewKey">並び替えキー（後）</param>
        /// <returns>判定[Success:成功、Cancel:取消、Error:失敗]</returns>
        public EnumResult Sort(EnumSortOrder eOldOrder, EnumLayoutListSortKey eOldKey, EnumSortOrder eNewOrder, EnumLayoutListSortKey eNewKey)
        {
            // レイアウト一覧がないなら終了
            if (HasList == false) return (EnumResult.Error);

            // 昇順、降順に変換する
            bool bAscending = true;
            // None is rejected; an order value outside the three cases leaves bAscending at its
            // default of true.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    // 指定されないことは無い
                    return (EnumResult.Error);

                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;

                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            string sMessage;
            // SortExecute reorders m_oLayoutItems; its message is shown as a warning and the
            // caller gets Error.
            if (SortExecute(bAscending, eNewKey, out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return (EnumResult.Error);
            }

            return (EnumResult.OK);
        }

        /// <summary>
        /// 全ページ参照し各ページに適用するレイアウトを判定する
        /// </summary>
        /// <param name="oWorker">非同期作業（非同期でなく呼び出しているならnull）</param>
        /// <param name="sOldDataFolder">処理対象データフォルダ</param>
        /// <param name="oLayoutItems">判定したレイアウト一覧</param>
        /// <param name="sNewDataFolder">新規に作成したデータフォルダ</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>判定[Success:成功、Cancel:取消、Error:失敗]</returns>
        public EnumResult JudgeLayout(BackgroundWorker oWorker, string sOldDataFolder, out ArrayOfLayoutItem oLayoutItems, out string sNewDataFolder, out string sError)
        {
            // bSuccessed is set only right before the OK return, so the finally block deletes
            // sNewDataFolder on Error, on Cancel and on any exception, and keeps it only after
            // success, when the caller takes it over.
            bool bSuccessed = false;
            oLayoutItems = null;
            sNewDataFolder = string.Empty;
            sError = string.Empty;

            // 処理中のファイルパスを取得する
            string sFilePath = MLPrint.Manager.File.FilePath;

            // Each work info becomes one entry of the result; its StreamWriter, when set, stays
            // open across pages so rows of later pages with the same header and layout can be
            // appended, and every writer is closed in the finally block.
            List<JudgeLayoutWorkInfo> oWorkInfos = new List<JudgeLayoutWorkInfo>();

            try
            {
                // 入力項目情報一覧を取得する
                SortedList<string, InputData.FieldInfo> oFieldInfos = MLPrint.Manager.Input.FieldInfos;

                // 文字列パラメータの数量を取得する
                int nTextHeader, nTextRow;
                // nTextRow decides below whether a layout is judged once per page or once per
                // detail row; nTextHeader decides whether row mode also writes a header file for a
                // new entry.
                InputLibrary.ParseFieldInfos(oFieldInfos, out nTextHeader, out nTextRow);

                MLFile oMLFile = MLPrint.Manager.File.MLFile;
                // One MLEdit built with the file's code page is reused for every judgement in this
                // run.
                MLEdit oMLEdit = new MLEdit(MLPrint.Manager.File.CodePageName);

                // 新規に作成したデータフォルダを作成する
                sNewDataFolder = FileLibrary.GetNewTempFolder();
                // The new path is assigned to the out parameter before the folder is created, so
                // even a creation failure leaves a path for the finally block to remove.
                if (FileLibrary.CreateFolder(sNewDataFolder, out sError) == false) return (EnumResult.Error);
                #region ページ数分ループする

                // ※ページ番号は１起算
                bool bReadHeader, bReadRow;
                // Page numbers start at 1 and the scan stops at the first number with neither a
                // Header_ nor a Row_ file; with files for pages 1, 2 and 4, only pages 1 and 2 are
                // read. At most 350000 pages are visited.
                for (int nPageNo = 1; nPageNo <= 350000; nPageNo++)
                {
                    // キャンセルが実行されたか
                    if (oWorker != null && oWorker.CancellationPending == true) return (EnumResult.Cancel);

                    // ページ情報ファイルを読み込む
                    #region 読み込み

                    // ヘッダーファイルの存在確認
                    bReadHeader = false;
                    if (System.IO.File.Exists(Path.Combine(sOldDataFolder, string.Format("Header_{0}.csv", nPageNo)))) bReadHeader = true;

                    // 明細ファイルの存在確認
                    bReadRow = false;
                    if (System.IO.File.Exists(Path.Combine(sOldDataFolder, string.Format("Row_{0}.csv", nPageNo)))) bReadRow = true;

                    // ヘッダー、明細ともに存在しないなら終了する
                    if (bReadHeader == false && bReadRow == false) break;

                    // ページ情報ファイルを読み込む
                    InputData.PageInfo oPageInfo;
                    try
                    {
                        EnumResult eResult;
                        // Both an Error result and a thrown exception end the whole judgement;
                        // Cancel is passed through so the caller can tell it apart from failure.
                        eResult = MLPrint.Manager.Input.LoadPageInfoFile(oWorker, sOldDataFolder, nPageNo, oFieldInfos, out oPageInfo);
                        if (eResult == EnumResult.Error)
                        {
                            sError = base.GetString(Const.ResourceKeys.MessageBoxText.E_LoadFailed);
                            return (EnumResult.Error);
                        }
                        if (eResult == EnumResult.Cancel) return (EnumResult.Cancel);
                    }
                    catch (Exception oex)
                    {
                        sError = oex.Message;
                        return (EnumResult.Error);
                    }

                    #endregion

                    // Header-only input judges each page once using row 0. CompareHeadAndLayout
                    // returns -1 whenever nTextRow is below 1, so every page that resolves to a
                    // layout becomes a new entry, even when another page already used the same
                    // layout and header values.
                    if (nTextRow == 0)
                    {
                        // 判定値一覧を作成
                        SortedList<string, string> oJudgeValues;
                        InputLibrary.CreateJudgeValues(oMLFile.SortSettings.LayoutJudgeInfo.JudgeItems, oFieldInfos, oPageInfo, 0, out oJudgeValues);

                        // 判定用入力情報一覧を作成する
                        SortedList<string, int> oJudgeInputInfos = InputLibrary.CreateJudgeInputInfos(oMLFile.InputSettings.InputObjects);

                        // レイアウト判定ルールを実行
                        string sLayoutPath;
                        // The rule returns false when no rule gives a layout; a true result can
                        // still be discarded below when the path does not lead to a cached layout
                        // file.
                        bool bSetLayout = oMLFile.SortSettings.LayoutJudgeInfo.JudgeLayout(oMLEdit, oJudgeInputInfos, oJudgeValues, out sLayoutPath);
                        //判定したパスが相対パスならフルパスに変換する
                        if (bSetLayout == true)
                        {
                            // Relative results are resolved with the path of the file being
                            // processed as base, so the same rule can give different full paths
                            // for files in different folders.
                            if (Path.IsPathRooted(sLayoutPath) == false) sLayoutPath = LibString.GetRootedPathFromBasePath(sFilePath, sLayoutPath);

                            // 判定したファイルがレイアウトでないなら無効とする
                            MLFile oReferMLFile = MLPrint.Manager.File.GetReferFile(sLayoutPath);
                            // GetReferFile looks the path up in the manager's cached files; a
                            // missing entry or a file that is not a layout makes the page count as
                            // not judged, so it adds nothing to the list.
                            if ((object)oReferMLFile == null || oReferMLFile.FileType != EnumFileType.Layout) bSetLayout = false;
                        }

                        // レイアウトを一覧に追加する
                        if (bSetLayout == true)
                        {
                            // ヘッダーの値と比較を行い既に存在しているか
                            int nId = CompareHeadAndLayout(nTextRow, oPageInfo.HeaderValues.Values, sLayoutPath, oWorkInfos);
                            // 既に存在していないなら新規追加
                            if (nId < 0)
                            {
                                // レイアウトを追加
                                nId = oWorkInfos.Count + 1;
                                // The ID is the list count plus one, so entries are numbered 1, 2,
                                // 3 in creation order; it names the new Header_{id}.csv, so new
                                // data files are numbered by entry, not by source page.
                                // Header-only entries keep no writer.
                                JudgeLayoutWorkInfo oWorkInfo = new JudgeLayoutWorkInfo();
                                oWorkInfo.LayoutItem = new LayoutItem(nId, sLayoutPath);
                                oWorkInfo.HeaderValues = oPageInfo.HeaderValues;
                                oWorkInfo.StreamWriter = null;
                                oWorkInfos.Add(oWorkInfo);

                                // データファイルを作成（ヘッダー情報のみ）
                                string sNewHeaderFile = Path.Combine(sNewDataFolder, string.Format("Header_{0}.csv", nId));
                                // Example: pages 1, 2 and 3 judged to layout A, B and nothing give
                                // entries 1 and 2 with Header_1.csv and Header_2.csv; page 3 is
                                // skipped and the next judged page would get ID 3.
                                MLPrint.Manager.Input.CreateHeaderFile(sNewHeaderFile, oFieldInfos, oPageInfo);
                            }
                        }
                    }
                    else
                    {
                        // 判定値一覧を作成
                        SortedList<string, string> oJudgeValues;

                        // Row mode judges each detail row separately, starting at row 0; the
                        // do-while runs its body at least once, even for a page with no rows.
                        int nRowNo = 0;
                        do
                        {
                            // キャンセルが実行されたか
                            if (oWorker != null && oWorker.CancellationPending == true) return (EnumResult.Cancel);

                            // The row index passed here selects which detail row supplies the
                            // judge values.
                            InputLibrary.CreateJudgeValues(oMLFile.SortSettings.LayoutJudgeInfo.JudgeItems, oFieldInfos, oPageInfo, nRowNo, out oJudgeValues);

                            // 判定用入力情報一覧を作成する
                            SortedList<string, int> oJudgeInputInfos = InputLibrary.CreateJudgeInputInfos(oMLFile.InputSettings.InputObjects);

                            // レイアウト判定ルールを実行
                            string sLayoutPath;
                            bool bSetLayout = oMLFile.SortSettings.LayoutJudgeInfo.JudgeLayout(oMLEdit, oJudgeInputInfos, oJudgeValues, out sLayoutPath);
                            //判定したパスが相対パスならフルパスに変換する
                            if (bSetLayout == true)
                            {
                                if (Path.IsPathRooted(sLayoutPath) == false) sLayoutPath = LibString.GetRootedPathFromBasePath(sFilePath, sLayoutPath);

                                // 判定したファイルがレイアウトでないなら無効とする
                                MLFile oReferMLFile = MLPrint.Manager.File.GetReferFile(sLayoutPath);
                                if ((object)oReferMLFile == null || oReferMLFile.FileType != EnumFileType.Layout) bSetLayout = false;
                            }

                            // A row with no layout is skipped; when it was the last row the loop
                            // breaks, otherwise the while condition is checked again and the next
                            // row is judged.
                            if (bSetLayout == false)
                            {
                                // 次の行のデータへ
                                nRowNo++;
                                if (nRowNo >= oPageInfo.RowValues.Count) break;
                            }

                            // レイアウトを一覧に追加する
                            if (bSetLayout == true)
                            {
                                // ヘッダーの値と比較を行い既に存在しているか
                                int nId = CompareHeadAndLayout(nTextRow, oPageInfo.HeaderValues.Values, sLayoutPath, oWorkInfos);

                                // 既に存在しているなら明細データファイルにデータを追加
                                if (nId >= 0 && nRowNo < oPageInfo.RowValues.Count)
                                {
                                    // nId here is the 0-based list index returned by
                                    // CompareHeadAndLayout, not the 1-based entry ID used in file
                                    // names, and the row goes to that entry's open writer.
                                    ManagerBase.WriteRowData(oWorkInfos[nId].StreamWriter, oPageInfo.RowValues[nRowNo]);
                                }
                                else
                                {
                                    // レイアウトを追加
                                    nId = oWorkInfos.Count + 1;
                                    // データファイル作成（ヘッダー有の場合）
                                    if (nTextHeader > 0)
                                    {
                                        // A header file is written only when there are header
                                        // fields; the Row_{id}.csv file is always created.
                                        string sNewHeaderFile = Path.Combine(sNewDataFolder, string.Format("Header_{0}.csv", nId));
                                        MLPrint.Manager.Input.CreateHeaderFile(sNewHeaderFile, oFieldInfos, oPageInfo);
                                    }
                                    // データファイル作成（明細共通）
                                    string sNewRowFile = Path.Combine(sNewDataFolder, string.Format("Row_{0}.csv", nId));
                                    // Example: one page with header value X and rows r0, r1 and r2
                                    // judged to A, B and A creates entry 1 for r0 and entry 2 for
                                    // r1, and r2 matches list index 0, so it is appended to
                                    // Row_1.csv.
                                    JudgeLayoutWorkInfo oWorkInfo = new JudgeLayoutWorkInfo();
                                    oWorkInfo.LayoutItem = new LayoutItem(nId, sLayoutPath);
                                    oWorkInfo.HeaderValues = oPageInfo.HeaderValues;
                                    // 以降の明細行を書き込む為、ストリームは保持しておく
                                    oWorkInfo.StreamWriter = new StreamWriter(sNewRowFile, false, Encoding.UTF8);
                                    oWorkInfos.Add(oWorkInfo);

                                    // The row file starts with the row header from WriteRowHead,
                                    // then the current row if its index is still in range; a page
                                    // with no rows that resolves to a layout always makes a new
                                    // entry whose row file holds only the row header.
                                    MLPrint.Manager.Input.WriteRowHead(oWorkInfo.StreamWriter, oFieldInfos);
                                    if (nRowNo < oPageInfo.RowValues.Count)
                                    {
                                        ManagerBase.WriteRowData(oWorkInfo.StreamWriter, oPageInfo.RowValues[nRowNo]);
                                    }
                                }

                                // 次の行のデータへ
                                nRowNo++;
                            }
                        } while (nRowNo < oPageInfo.RowValues.Count);
                    }
                }
                #endregion

                // 判定対象が含まれているレイアウトが無いならエラーで終了
                if (oWorkInfos.Count <= 0)
                {
                    // When no page or row resolved to a layout, the run fails with E_NoLayout and
                    // the finally block removes the new folder.
                    sError = base.GetString(Const.ResourceKeys.MessageBoxText.E_NoLayout);
                    return (EnumResult.Error);
                }

                // 判定できた一覧を作成する
                oLayoutItems = new ArrayOfLayoutItem();
                // The returned items keep creation order, which is ascending entry ID.
                foreach (JudgeLayoutWorkInfo oWorkInfo in oWorkInfos) oLayoutItems.Add(oWorkInfo.LayoutItem);

                // 全て無事に終了したのでここで成功で
                bSuccessed = true;
                return (EnumResult.OK);
            }
            catch (Exception oex)
            {
                // An exception becomes the error text and control falls through to the Error
                // return after the finally block.
                sError = oex.Message;
            }
            finally
            {
                #region ストリームを閉じる
                // Writers are closed on every exit, success included, which flushes the Row_ files
                // before the caller reads the new folder; a failure while closing one writer does
                // not stop the others.
                foreach (JudgeLayoutWorkInfo oWorkInfo in oWorkInfos)
                {
                    try
                    {
                        if (oWorkInfo.StreamWriter != null)
                        {
                            oWorkInfo.StreamWriter.Close();
                            oWorkInfo.StreamWriter.Dispose();
                            oWorkInfo.StreamWriter = null;
                        }
                    }
                    catch { }
                }

                // 異常終了した場合は生成したファイルを削除して終了
                if (bSuccessed == false && string.IsNullOrEmpty(sNewDataFolder) != true) FileLibrary.DeleteFolder(sNewDataFolder);
                #endregion
            }

            // Reached only after the catch block above.
            return (EnumResult.Error);
        }
        #endregion


        #region プライベートメソッド…

        /// <summary>
        /// 並び替えを実行する
        /// </summary>
        /// <param name="bAscending">昇順か</param>
        /// <param name="eNewKey">並び替えキー</param>
        /// <param name="sMessage">エラー内容</param>
        /// <returns>結果[true:成功、false:失敗]</returns>
        private bool SortExecute(bool bAscending, EnumLayoutListSortKey eNewKey, out string sMessage)
        {
            sMessage = string.Empty;

            bool bResult = true;
            // Each branch builds an ordered copy with LINQ and materializes it with ToList before
            // Sort runs, so the collection is not changed while being enumerated. OrderBy keeps
            // equal keys in their current relative order, and an unrecognised key leaves the list
            // untouched and returns true.
            if (eNewKey == EnumLayoutListSortKey.Page)
            {
                #region ページ
                // ページで並び替え
                if (bAscending == true)
                {
                    // 昇順で並び替え
                    bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderBy(oItem => oItem.Page).ToList(), out sMessage);
                }
                else
                {
                    // 降順で並び替え
                    bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderByDescending(oItem => oItem.Page).ToList(), out sMessage);
                }
                #endregion
            }
            else if (eNewKey == EnumLayoutListSortKey.Name)
            {
                #region ファイル名
                // ファイル名で並び替え
                if (bAscending == true)
                {
                    // 昇順で並び替え
                    bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderBy(oItem => oItem.Name).ToList(), out sMessage);
                }
                else
                {
                    // 降順で並び替え
                    bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderByDescending(oItem => oItem.Name).ToList(), out sMessage);
                }
                #endregion
            }
            else if (eNewKey == EnumLayoutListSortKey.FullPath)
            {
                #region フルパス
                // フルパスで並び替え
                if (bAscending == true)
                {
                    // 昇順で並び替え
                    bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderBy(oItem => oItem.FullPath).ToList(), out sMessage);
                }
                else
                {
                    // 降順で並び替え
                    bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderByDescending(oItem => oItem.FullPath).ToList(), out sMessage);
                }
                #endregion
            }

            return bResult;
        }

        /// <summary>
        /// ヘッダー状態とレイアウトファイルの比較を行い既に存在しているか確認する
        /// </summary>
        /// <param name="nRowObjectCount">明細項目数</param>
        /// <param name="oHeadValues">ヘッダー値一覧</param>
        /// <param name="sLayoutPath">適用するレイアウトのパス</param>
        /// <param name="oWorkInfos">作業用情報一覧</param>
        /// <returns>見つけたID（見つからなかった場合は-1）</returns>
        private int CompareHeadAndLayout(int nRowObjectCount, System.Collections.ObjectModel.ObservableCollection<string> oHeadValues, string sLayoutPath, List<JudgeLayoutWorkInfo> oWorkInfos)
        {
            // 明細項目がないなら存在確認を行わない
            if (nRowObjectCount < 1) return (-1);

            // 存在確認する
            for (int i = 0; i < oWorkInfos.Count; i++)
            {
                // An entry matches only when the header value count, each header value by
                // case-sensitive ordinal comparison and the layout full path are all equal; the
                // first match's list index is returned. Example: entries A with x,1 and B with
                // x,1, then header x,1 with layout B gives 1, while header x,2 gives -1.
                if (oHeadValues.Count != oWorkInfos[i].HeaderValues.Values.Count)
                {
                    continue; // 項目数が異なる
                }

                bool bItemEquals = true;
                for (int j = 0; j < oHeadValues.Count; j++)
                {
                    if (oHeadValues[j].Equals(oWorkInfos[i].HeaderValues.Values[j]) == false)
                    {
                        bItemEquals = false;
                        break;
                    }
                }

                if (bItemEquals == false)
                {
                    continue; // 要素値が異なる(完全一致しない)
                }

                // レイアウトが同じなら見つけたIDを返す
                if (sLayoutPath.Equals(oWorkInfos[i].LayoutItem.FullPath) == true)
                {
                    // The path comparison is exact, so the same file written with different casing
                    // or separators counts as a different layout.
                    return (i);
                }
            }
            // -1 tells the caller to create a new entry.
            return (-1);
        }
        #endregion
        #region ◆イベント…
        /// <summary>
        /// レイアウトが開いたときに動作する
        /// </summary>
        /// <param name="eFileType">ファイルの種類</param>
        /// <param name="sFilePath">フルパス</param>
        /// <param name="oMLFile">開いたレイアウト</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            // A newly opened file makes the list from the previous file meaningless, so the search
            // text and list are reset; the collection is cleared, not replaced, so the view model
            // keeps its reference.
            this.ViewModel.SearchText = null;

            m_oLayoutItems.Clear();
        }

        /// <summary>
        /// レイアウトが閉じたときに動作する
        /// </summary>
        /// <param name="oMLFile">閉じたレイアウト</param>
        private void File_Closed(MLFile oMLFile)
        {
            // Same reset as on opening, so no layout list outlives the file it was built from.
            this.ViewModel.SearchText = null;

            m_oLayoutItems.Clear();
        }
        #endregion

        #region 非同期作業のイベント(Bg独スレッドで動作)
        /// <summary>
        /// レイアウトリストを作成する
        /// </summary>
        /// <param name="sender">DoWorkHandlerを所有するオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker thread takes the cultures of the UI dispatcher's thread so
            // culture-dependent work inside JudgeLayout behaves as it would on the UI thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            // レイアウトリストを作成する
            string sDataFolder = (e.Argument as CreateArgs).DataFolder;
            ArrayOfLayoutItem oLayoutItems;
            string sNewDataFolder;
            string sError;
            // m_oWorker is passed so JudgeLayout can poll CancellationPending; cancellation comes
            // back through the CreateResult rather than e.Cancel, so RunWorkerCompleted sees
            // e.Cancelled as false.
            EnumResult eResult = JudgeLayout(m_oWorker, sDataFolder, out oLayoutItems, out sNewDataFolder, out sError);

            // 成功はここで終了
            if (eResult == EnumResult.OK)
            {
                // Only the OK result carries the new data folder; on Error and Cancel JudgeLayout
                // has already deleted it, so the folder is null.
                e.Result = new CreateResult { Result = EnumResult.OK, LayoutItems = oLayoutItems, DataFolder = sNewDataFolder, Error = string.Empty };
                return;
            }
            // 失敗はここで終了
            if (eResult == EnumResult.Error)
            {
                e.Result = new CreateResult { Result = EnumResult.Error, LayoutItems = null, DataFolder = null, Error = sError };
                return;
            }

            // キャンセルはここで終了
            e.Result = new CreateResult { Result = EnumResult.Cancel, LayoutItems = null, DataFolder = null, Error = string.Empty };
            return;
        }

        /// <summary>
        /// 非同期作業の状態が変化した時に動作する
        /// </summary>
        /// <param name="sender">ProgressChangedHandlerを所有するオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 未使用
        }

        /// <summary>
        /// 非同期作業が完了時に動作する
        /// </summary>
        /// <param name="sender">RunWorkerCompletedEventHandlerを所有するオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finally block clears IsRun and raises LayoutListStatusChanged on every exit
            // path, including the early returns below.
            try
            {
                // Close raises ProgressMessageClosed before the handler is detached on the next
                // line, so its IsBusy check decides whether CancelAsync runs at this point.
                m_oProgressMessage.Close();
                m_oProgressMessage.Closed -= new EventHandler(ProgressMessageClosed);
                m_oProgressMessage = null;
                // 失敗した場合は警告を表示して終了する
                if (e.Error != null)
                {
                    // e.Error is set when DoWork threw; an Error result returned normally arrives
                    // through CreateResult instead.
                    MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_CreateFailed, e.Error.Message), MessageBoxButton.OK, null, "#AppName#");
                    return;
                }

                // 取り消しされたならここで終了
                if (e.Cancelled == true) return;

                // 処理結果を取得する
                CreateResult oCreateResult = e.Result as CreateResult;
                if (oCreateResult == null) return;

                // A Cancel result matches neither case, so nothing is shown and the list stays as
                // cleared by CreateList.
                switch (oCreateResult.Result)
                {
                    case EnumResult.OK:
                        #region 成功…
                        {
                            // 判定結果のデータを読み込み、一時フォルダを削除する
                            string sNewInputDataFolder;
                            // Same reload-and-delete sequence as the synchronous CreateList; a
                            // ReadData failure shows E_CreateFailed wrapping the input window
                            // message and leaves the list empty.
                            if (MLPrint.Manager.Input.ReadData(false, oCreateResult.DataFolder, out sNewInputDataFolder) == false)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_CreateFailed, base.GetString(Const.ResourceKeys.MessageBoxText.E_InputWindow)), MessageBoxButton.OK, null, "#AppName#");
                                return;
                            }
                            FileLibrary.DeleteFolder(sNewInputDataFolder);

                            // Refilled in place so the view model keeps the same collection.
                            m_oLayoutItems.Clear();
                            foreach (LayoutItem oElement in oCreateResult.LayoutItems) m_oLayoutItems.Add(oElement);
                        }
                        return;
                    #endregion

                    case EnumResult.Error:
                        #region 失敗…
                        MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.E_CreateFailed, oCreateResult.Error), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    #endregion
                }
            }
            finally
            {
                m_bIsRun = false;
                if (this.LayoutListStatusChanged != null) this.LayoutListStatusChanged();
            }
        }
        #endregion

        #region 進捗状況ウィンドウのイベント(Uiスレッドで動作)
        /// <summary>
        /// 確認ウィンドウを閉じた時に発生するイベント
        /// </summary>
        /// <param name="sender">ダイアログオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ProgressMessageClosed(object sender, EventArgs e)
        {
            // 非同期作業がbusy状態の場合のみ非同期作業をキャンセルする
            if (m_oWorker.IsBusy == true) m_oWorker.CancelAsync();
        }
        #endregion

        #region 内部で使う型宣言
        /// <summary>
        /// レイアウトリストの状態が変化した時に発生するイベントのハンドラ
        /// </summary>
        public delegate void LayoutListStatusChangedEventHandler();

        /// <summary>
        /// 固定値スペースクラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー部分
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// Keys for message box texts passed to GetString; several are filled with
                /// arguments, such as the path and error text given with E_OpenFailed.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string E_LoadFailed = "MessageBoxText.E_LoadFailed";
                    public const string E_NoLayout = "MessageBoxText.E_NoLayout";
                    public const string E_CreateFailed = "MessageBoxText.E_CreateFailed";
                    public const string E_InputWindow = "MessageBoxText.E_InputWindow";
                    public const string E_OpenFailed = "MessageBoxText.E_OpenFailed";
                    public const string E_SaveFailed = "MessageBoxText.E_SaveFailed";
                    public const string E_LayoutMismatch = "MessageBoxText.E_LayoutMismatch";
                    public const string E_GlobalMismatch = "MessageBoxText.E_GlobalMismatch";
                }

                /// <summary>
                /// Title and text of the progress window shown during the background build.
                /// </summary>
                public struct ProgressMessage
                {
                    public const string Title = "ProgressMessage.Title";
                    public const string Message = "ProgressMessage.Message";
                }
            }
        }

        /// <summary>
        /// リスト作成に必要な引数を保持するクラス
        /// </summary>
        private class CreateArgs
        {
            #region プロパティ…
            /// <summary>
            /// 処理を実行する対象のデータフォルダを取得する
            /// </summary>
            public string DataFolder { get; set; }
            #endregion
        }

        /// <summary>
        /// リスト作成した結果を保持するクラス
        /// </summary>
        private class CreateResult
        {
            #region プロパティ…
            /// <summary>
            /// 判定結果を取得[Success:成功、Cancel:取消、Error:失敗]
            /// </summary>
            public EnumResult Result { get; set; }
            /// <summary>
            /// 判定できたレイアウト一覧を取得する
            /// </summary>
            public ArrayOfLayoutItem LayoutItems { get; set; }
            /// <summary>
            /// 判定の過程で作成したデータファイル一覧を保存しているフォルダパスを取得する
            /// </summary>
            public string DataFolder { get; set; }
            /// <summary>
            /// エラー内容を取得する
            /// ※判定結果がErrorの場合のみ
            /// </summary>
            public string Error { get; set; }
            #endregion
        }

        /// <summary>
        /// レイアウト判定一覧に詰める為の作業用の型
        /// </summary>
        private class JudgeLayoutWorkInfo
        {
            #region プロパティ…
            /// <summary>
            /// 作業用のレイアウト情報を取得または設定する
            /// </summary>
            public LayoutItem LayoutItem { get; set; }
            /// <summary>
            /// 作業用のヘッダー行を取得または設定する
            /// </summary>
            public InputData.HeaderValues HeaderValues { get; set; }
            /// <summary>
            /// 作業用の入力データを取得または設定する
            /// </summary>
            public StreamWriter StreamWriter { get; set; }
            #endregion
        }
        #endregion
    }
}
