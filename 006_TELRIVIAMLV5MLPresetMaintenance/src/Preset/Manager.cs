/*
 * Maintains the preset-maintenance screen's editing state: it builds the layout and sort file
 * lists and the page and list input views over one shared PresetDataViewModel, and moves the
 * editor between those views when the display type changes. After CreateUIElement and
 * InitializeEvents, a defined file is shown with UpdateOpenedPresetDataView and cleared with
 * UpdateClosedPresetDataView. While a file is shown, the view model's PropertyChanged drives the
 * editor switching and the refresh of the main window's commands. Most per-view calls check
 * DataViewType and go only to the page view or the list view that is currently active. It also
 * adds layout and sort files to the preset settings and saves those settings, copying the saved
 * file into a per-login local cache when the service is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset
{
    using StringResource = TELRIVIA.MLV5.Common.Preset.StringResource;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    /// <summary>
    /// プリセットメンテ 独自のプリセット関連の処理を提供するクラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Preset.ManagerBase
    {
        #region プロパティ

        /// <summary>
        /// プリセットメンテ画面を取得します。
        /// </summary>
        public WorkWindowView View
        {
            get
            {
                // Only PageView and ListView are mapped; any other DataViewType value throws
                // InvalidOperationException instead of returning null.
                switch (m_oPresetDataViewModel.DataViewType)
                {
                    case EnumDataView.PageView:
                        return DataPageView;
                    case EnumDataView.ListView:
                        return DataListView;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// 入力項目の管理データ ビュー モデルを取得します。
        /// </summary>
        public PresetDataViewModel PresetDataViewModel
        {
            get
            {
                return m_oPresetDataViewModel;
            }
        }

        /// <summary>
        /// ページ形式ビュー オブジェクトを取得します。
        /// </summary>
        public PresetDataPageView DataPageView { get; private set; }

        /// <summary>
        /// リスト形式ビュー オブジェクトを取得します。
        /// </summary>
        public PresetDataListView DataListView { get; private set; }

        /// <summary>
        /// 入力チェック中の値を設定、または、取得します。
        /// </summary>
        public bool IsInputCheck
        {
            get
            {
                return m_bIsInputCheck;
            }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises it
                // once. The sender is null rather than this manager.
                if (m_bIsInputCheck != value)
                {
                    m_bIsInputCheck = value;
                    PresetStatusChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised by IsInputCheck when its value changes, with a null sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler PresetStatusChanged;

        #region メソッド

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize succeeds.
            IsInitialized = false;
        }

        /// <summary>
        /// プリセット関連の初期化処理を実施します。
        /// <para>起動時に一度だけ呼出し可能です。</para>
        /// </summary>
        /// <param name="sError">エラーの場合、エラー内容が格納されます。</param>
        /// <returns>初期化の成功/失敗戻り値を返します。</returns>
        public override bool Initialize(out string sError)
        {
            // If base initialization fails, IsInitialized stays false and sError carries the
            // base's message.
            if (!base.Initialize(out sError)) return false;

            //初期化完了
            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// プリセット関連オブジェクトを作成し、初期化処理を実施します。
        /// <para>プリセットメンテがモードレスで起動した時に呼出し可能です。</para>
        /// </summary>
        public override void CreateUIElement()
        {
            //レイアウトファイル一覧の初期化
            LayoutListViewModel = new MLFileListViewModel(EnumPresetMLFileList.LayoutFiles, true);

            //ソートファイル一覧の初期化
            SortListViewModel = new MLFileListViewModel(EnumPresetMLFileList.SortFiles, true);

            //入力項目の管理データ ビュー モデルの初期化
            m_oPresetDataViewModel = new PresetDataViewModel();

            //アプリケーション用のUIリソースを作成する
            if (MLPresetMaintenance.Manager.App.IsCreateUIElement)
            {
                //レイアウトファイル一覧の初期化
                LayoutListView = new MLFileListView(LayoutListViewModel);
                // The view model is given its view and then its command bindings on that view.
                // Both steps come after the view exists, because the view takes the view model in
                // its constructor.
                LayoutListViewModel.View = LayoutListView;
                LayoutListViewModel.SetCommandBindings(LayoutListView);

                //ソートファイル一覧の初期化
                SortListView = new MLFileListView(SortListViewModel);
                SortListViewModel.View = SortListView;
                SortListViewModel.SetCommandBindings(SortListView);

                //入力項目の管理データ ページ形式 フォーム Gridの初期化
                DataPageView = new PresetDataPageView()
                {
                    ViewModel = m_oPresetDataViewModel
                };

                //入力項目の管理データ リスト形式 フォーム Gridの初期化
                DataListView = new PresetDataListView()
                {
                    ViewModel = m_oPresetDataViewModel
                };
            }
        }

        /// <summary>
        /// ML定義ファイルを未読み込み状態に更新します。
        /// </summary>
        public void UpdateClosedPresetDataView()
        {
            //入力項目の管理データ ビュー モデルのイベントのリスナー登録を解除
            if (m_oPresetDataViewModel != null) m_oPresetDataViewModel.PropertyChanged -= PresetDataViewModel_PropertyChanged;

            //編集不可状態へ
            DataListView.DeactivateEditor();
            DataPageView.DeactivateEditor();

            //入力項目をクリア
            DataListView.DeleteInputItems();
            DataPageView.DeleteInputItems();

            //入力項目の管理データ ビュー モデルを初期化
            m_oPresetDataViewModel.FocusedRecordIndex = null;
            m_oPresetDataViewModel.SelectedRecordIndexes = null;
            m_oPresetDataViewModel.FieldSettings = null;
            m_oPresetDataViewModel.PresetRecords = null;

            //入力項目の管理データ ビュー モデルのイベントのリスナー登録を再登録
            if (m_oPresetDataViewModel != null) m_oPresetDataViewModel.PropertyChanged += PresetDataViewModel_PropertyChanged;

            //入力項目数に関する情報をリフレッシュ
            m_oPresetDataViewModel.NotifyRecordEntryCountChanged();
        }

        /// <summary>
        /// ML定義ファイルを読込み状態に更新します。
        /// </summary>
        public void UpdateOpenedPresetDataView()
        {
            //入力項目の管理データ ビュー モデルのイベントのリスナー登録を解除
            if (m_oPresetDataViewModel != null) m_oPresetDataViewModel.PropertyChanged -= PresetDataViewModel_PropertyChanged;

            //入力項目の管理データ ビュー モデルを設定
            m_oPresetDataViewModel.PresetRecords = MLPresetMaintenance.Manager.File.PresetRecords;
            m_oPresetDataViewModel.FieldSettings = MLPresetMaintenance.Manager.File.PresetDataFieldSettings;

            //入力項目数が最大件数未満の場合
            //新規の入力項目を追加
            if (m_oPresetDataViewModel.PresetRecords.Count < PresetRecordBase.MaxRecordCount)
            {
                PresetRecord oRecord = PresetRecord.Create(m_oPresetDataViewModel.FieldSettings, EnumPresetRecordStatus.New);
                m_oPresetDataViewModel.PresetRecords.Add(oRecord);
            }

            //項目を選択
            m_oPresetDataViewModel.FocusedRecordIndex = m_oPresetDataViewModel.PresetRecords.Count - 1;

            //入力項目をリストへ追加
            DataListView.AddInputItems();
            DataPageView.AddInputItems();

            //スライダー編集部品を編集可状態で初期化
            switch (m_oPresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    // A null settings argument starts the editor fresh, because no previous editor
                    // state carries over when a file is opened.
                    DataPageView.ActivateEditor(null);
                    DataPageView.RefreshEditor();
                    break;
                case EnumDataView.ListView:
                    DataListView.ActivateEditor(null);
                    DataListView.RefreshEditor();
                    break;
            }

            //現在保持しているフォントを反映
            SetFont(MLPresetMaintenance.Manager.App.OptionData.FontNameSettings);

            //入力項目の管理データ ビュー モデルのイベントのリスナー登録を再登録
            if (m_oPresetDataViewModel != null) m_oPresetDataViewModel.PropertyChanged += PresetDataViewModel_PropertyChanged;

            //プレビューを更新
            MLPresetMaintenance.Manager.Preview.OnModifyPresetData();

            //画面の入力項目数を更新
            m_oPresetDataViewModel.NotifyRecordEntryCountChanged();
        }

        /// <summary>
        /// プリセットメンテで編集中のML定義ファイルにML定義ファイルを追加します。
        /// 既に同じML定義ファイルが存在すると追加されません。
        /// </summary>
        /// <param name="sMLFilePath">追加するML定義ファイルのパスを設定します。</param>
        /// <param name="eFileType">追加するファイルの種類を設定します。</param>
        /// <returns>追加処理の戻り値を返します。</returns>
        public EnumResult AddPresetMLFile(string sMLFilePath, EnumFileType eFileType)
        {
            try
            {
                //登録件数
                int iCount = 0;
                string sCompleteMessage = string.Empty;

                switch (eFileType)
                {
                    //レイアウトファイルの場合
                    case EnumFileType.Layout:

                        //レイアウトファイルを追加
                        EnumResult iAddLayoutResult = PresetSettings.AddLayout(sMLFilePath, false);
                        // When adding the chosen file fails, its result is returned straight away:
                        // no folder scan is made and nothing is saved.
                        if (iAddLayoutResult != EnumResult.OK) return iAddLayoutResult;

                        //登録件数をインクリメント
                        iCount += 1;

                        //未登録のレイアウトファイルのパスを取得
                        string[] sUnEntryiedLayoutFiles = GetUnEntryiedLayoutFiles(Path.GetDirectoryName(sMLFilePath));

                        //未登録のレイアウトファイルがある場合、登録を促す
                        //はい選択で未登録のレイアウトファイルを一括で追加する
                        if (sUnEntryiedLayoutFiles.Length > 0)
                        {
                            // The question is asked only when unregistered files exist. On No,
                            // iCount stays at 1 and no completion message follows.
                            if (MessageBoxBase.ShowQuestionLevelMessage(
                                StringResource.MessageBoxText.BatchEntryLayoutPrompt,
                                MessageBoxButton.YesNo,
                                null,
                                "#AppName#") == MessageBoxResult.Yes)
                            {
                                //登録件数に一括登録した件数を加算
                                iCount += AddPresetMLFiles(sUnEntryiedLayoutFiles, eFileType);

                                //一括登録の完了メッセージを生成
                                sCompleteMessage = StringResource.MessageBoxText.GetBatchEntryLayoutCompleted(iCount);
                            }
                        }
                        break;

                    //ソートファイルの場合
                    case EnumFileType.Sort:

                        //ソートファイルを追加
                        EnumResult iAddSortResult = PresetSettings.AddSort(sMLFilePath, false);
                        // Same flow as the layout case, but using AddSort and .mldenx files.
                        if (iAddSortResult != EnumResult.OK) return iAddSortResult;

                        //登録件数をインクリメント
                        iCount += 1;

                        //未登録のソートファイルのパスを取得
                        string[] sUnEntryiedSortFiles = GetUnEntryiedSortFiles(Path.GetDirectoryName(sMLFilePath));

                        //未登録のソートファイルがある場合、登録を促す
                        //はい選択で未登録のソートファイルを一括で追加する
                        if (sUnEntryiedSortFiles.Length > 0)
                        {
                            if (MessageBoxBase.ShowQuestionLevelMessage(
                                StringResource.MessageBoxText.BatchEntrySortPrompt,
                                MessageBoxButton.YesNo,
                                null,
                                "#AppName#") == MessageBoxResult.Yes)
                            {
                                //登録件数に一括登録した件数を加算
                                iCount += AddPresetMLFiles(sUnEntryiedSortFiles, eFileType);

                                //一括登録の完了メッセージを生成
                                sCompleteMessage = StringResource.MessageBoxText.GetBatchEntrySortCompleted(iCount);
                            }
                        }
                        break;

                    // Any other file type throws, which the catch below turns into an error
                    // message and EnumResult.Error.
                    default: throw new FileFormatException();
                }

                //プリセットカスタム設定の保存
                if (SavePresetSettings() != EnumResult.OK) return EnumResult.Error;

                // If Yes was chosen but the bulk add registered nothing, iCount is 1 and the
                // message built above is not shown.
                if (iCount >= 2)
                {
                    MessageBoxBase.ShowInformationLevelMessage(
                        sCompleteMessage,
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");
                }

                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                //例外を処理
                HandleException(oException, false);

                //エラーメッセージを表示
                MessageBoxBase.ShowErrorLevelMessage(
                    oException.Message,
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// フォーカスした編集中の項目データを編集終了状態に更新します。
        /// </summary>
        public EnumResult CommitEditingFocusedData()
        {
            //編集中の場合
            if (PresetDataViewModel.FocusedRecord != null && PresetDataViewModel.FocusedRecord.IsStatusEditing)
            {
                // The page view's Commit takes a false argument, while the list view's Commit
                // takes none. The result of whichever runs is returned to the caller unchanged.
                switch (PresetDataViewModel.DataViewType)
                {
                    //ページ形式ビューの場合
                    case EnumDataView.PageView:

                        //ページ形式入力値を編集終了状態に更新
                        return MLPresetMaintenance.Manager.Preset.DataPageView.Commit(false);

                    //リスト形式ビューの場合
                    case EnumDataView.ListView:

                        //リスト形式入力編集終了
                        return MLPresetMaintenance.Manager.Preset.DataListView.Commit();
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// ビューで現在フォーカスがある編集部品を編集終了状態に更新します。
        /// </summary>
        public void PostEditor()
        {
            // Goes through the global MLPresetMaintenance.Manager.Preset rather than this
            // instance's own properties. Other view types do nothing.
            switch (PresetDataViewModel.DataViewType)
            {
                //ページ形式ビューの場合
                case EnumDataView.PageView:

                    //ページ形式入力値を編集終了状態に更新
                    MLPresetMaintenance.Manager.Preset.DataPageView.PostEditor();
                    break;

                //リスト形式ビューの場合
                case EnumDataView.ListView:

                    //リスト形式入力値を編集終了状態に更新
                    MLPresetMaintenance.Manager.Preset.DataListView.PostEditor();
                    break;
            }
        }

        /// <summary>
        /// ビューで現在フォーカスがある編集部品を編集終了状態に更新し、編集領域を閉じます。
        /// </summary>
        public void CloseEditor()
        {
            // Same dispatch as PostEditor, but the view's CloseEditor also closes the editing
            // area.
            switch (PresetDataViewModel.DataViewType)
            {
                //ページ形式ビューの場合
                case EnumDataView.PageView:

                    //ページ形式入力値を編集終了状態に更新
                    MLPresetMaintenance.Manager.Preset.DataPageView.CloseEditor();
                    break;

                //リスト形式ビューの場合
                case EnumDataView.ListView:

                    //リスト形式入力値を編集終了状態に更新
                    MLPresetMaintenance.Manager.Preset.DataListView.CloseEditor();
                    break;
            }
        }

        /// <summary>
        /// 開いているプリセットカスタム設定を上書き保存します。
        /// </summary>
        /// <returns>保存処理の成功/失敗を返します。</returns>
        public EnumResult SavePresetSettings()
        {
            // Every failure, including being called with no settings file open, is caught below,
            // shown in a message box and returned as Error, so callers only need to check the
            // result.
            try
            {
                if (!IsOpendedPresetSettings) throw new InvalidOperationException();

                //保存先およびキャッシュのパスを生成
                var bIsEnterpriseVersion = false;
                // The data path is the settings file's name placed under the common application
                // data folder. It is built from the file name only, not from
                // PresetSettings.FilePath as a whole.
                var sFileName = Path.GetFileName(PresetSettings.FilePath);
                var sDataPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TELRIVIA\\MLV6"), sFileName);
                var maintenanceSettings = MaintenanceSettings.Load();
                var loginid = string.Empty;
                // The login id is looked up only when maintenance settings load. It is taken only
                // from SAS connection settings, and any exception while loading them is swallowed,
                // leaving the id empty.
                if (maintenanceSettings != null)
                {
                    try
                    {
                        var connectionSettings = ServerConnectionSettings.Load();

                        if (connectionSettings.ConnectionSettings is SASConnectionSettings sasSettings)
                        {
                            loginid = sasSettings.LoginId;
                        }
                    }
                    catch (Exception) { }
                }

                var cacheFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6", "Cache");

                // The cache copy sits under the user's roaming application data, in
                // Cache\Config\<login id>\Settings. The long-path prefix allows paths beyond the
                // classic length limit.
                string configFilePathOnLocalCache = Path.Combine(cacheFolderPath, "Config", loginid, "Settings", sFileName);
                configFilePathOnLocalCache = CommonIO.GetPathWithLongPathPrefix(configFilePathOnLocalCache);

                bool? bIsTransferFile = null;

                // The enterprise handling below runs only when the service reports that it is
                // running. Any exception from that check counts as not running, so the save still
                // succeeds locally.
                try
                {
                    bIsEnterpriseVersion = ServiceManager.IsRunning();
                }
                catch (Exception)
                {
                    bIsEnterpriseVersion = false;
                }
                
                // The settings are always written to the already open stream first. Everything
                // after this point only keeps the cache copy in step with that saved file.
                base.PresetSettings.Save(m_oPresetSettingsFileStream);
                if (bIsEnterpriseVersion)
                {
                    // When a cache copy exists, MD5 hashes of the data file and the cache file are
                    // compared. A different hash marks the data file for transfer to the cache.
                    if (System.IO.File.Exists(configFilePathOnLocalCache))
                    {
                        var sDataHash = CommonIO.CalculateFileMD5Hash(sDataPath);
                        var sCacheHash = CommonIO.CalculateFileMD5Hash(configFilePathOnLocalCache);
                        if (sDataHash != sCacheHash)
                        {
                            bIsTransferFile = true;
                        }
                    }
                    else
                    {
                        // With no cache copy yet, the data file is copied into the cache. A
                        // missing ".upload" sibling file means it has not been marked yet, so it
                        // is marked for upload here.
                        TELRIVIA.MLV5.Common.MLFileManager.CommonIO.TransferFileToDestination(sDataPath, configFilePathOnLocalCache);
                        if (System.IO.File.Exists(configFilePathOnLocalCache) && !System.IO.File.Exists(configFilePathOnLocalCache + ".upload"))
                        {
                            CommonIO.MarkFileForUpload(configFilePathOnLocalCache);
                        }
                    }

                    if (bIsTransferFile == false)
                    {
                        TELRIVIA.MLV5.Common.MLFileManager.CommonIO.TransferFileToDestination(configFilePathOnLocalCache, sDataPath);
                    }
                    else
                    {
                        //Upload file for client
                        //Copy local file to share path.
                        TELRIVIA.MLV5.Common.MLFileManager.CommonIO.TransferFileToDestination(sDataPath, configFilePathOnLocalCache);
                        if (System.IO.File.Exists(configFilePathOnLocalCache) && !System.IO.File.Exists(configFilePathOnLocalCache + ".upload"))
                        {
                            CommonIO.MarkFileForUpload(configFilePathOnLocalCache);

                            Task.Run(() =>
                            {
                                SasIO.SyncItem(configFilePathOnLocalCache, EnumSyncType.Upload);
                            });
                        }
                    }
                }

                //新規カスタム設定フラグを更新
                m_bIsPresetSettingsCreateNew = false;

                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                //例外を処理
                HandleException(oException, false);

                //カスタム設定の上書き保存に失敗したため、処理を終了します。
                MessageBoxBase.ShowErrorLevelMessage(
                    oException.Message,
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 指定のフォント設定を入力項目の編集部品へ反映します。
        /// </summary>
        /// <param name="oSettings">入力項目のフォント設定を設定します。</param>
        public void SetFont(InputFontSettings oSettings)
        {
            // Does nothing until both views exist and a setting is supplied, so it is safe to call
            // before CreateUIElement or when no UI was built.
            if (DataPageView == null || DataListView == null || oSettings == null) return;

            FontFamily oFamily;
            double dSize;
            FontStyle oStyle;
            FontWeight oWeight;
            FontStretch oStretch;
            TextDecorationCollection oDecorations;

            //入力項目の設定値を取得
            oSettings.GetFontSetting(out oFamily, out dSize, out oStyle, out oWeight, out oStretch, out oDecorations);

            //フォントを反映
            DataPageView.FontFamily = oFamily;
            DataPageView.FontSize = dSize;
            DataPageView.FontStyle = oStyle;
            DataPageView.FontWeight = oWeight;
            DataPageView.FontStretch = oStretch;
            DataListView.FontFamily = oFamily;
            DataListView.FontSize = dSize;
            DataListView.FontStyle = oStyle;
            DataListView.FontWeight = oWeight;
            DataListView.FontStretch = oStretch;
        }
        #endregion

        #region ManagerBase メンバ

        /// <summary>
        /// 指定されたファイルパスからフィールド定義の情報を取得します。
        /// </summary>
        /// <param name="sFilePath">フィールド設定を取得するファイルのパスを設定します。</param>
        /// <returns>フィールド定義情報を返します。</returns>
        public override FieldSettings GetFieldSettings(string sFilePath)
        {
            // Returns the field settings of the file that is currently open in the file manager.
            // It throws InvalidOperationException when there is no file manager or no field
            // settings loaded.
            if (MLPresetMaintenance.Manager.File == null) throw new InvalidOperationException();

            //フィールド定義を取得
            var oFieldSettings = MLPresetMaintenance.Manager.File.PresetDataFieldSettings;
            if (oFieldSettings == null) throw new InvalidOperationException();

            return oFieldSettings;
        }

        /// <summary>
        /// 印刷に使用している ML定義ファイルを変更します。
        /// </summary>
        /// <param name="MLFilePath">編集に使用する ML定義ファイルのパスを設定します。</param>
        public override void ChangeCurrentMLFile(string MLFilePath)
        {
            //実装しない
        }

        /// <summary>
        /// 編集画面の入力項目のデータ値およびエラー表示の状態を更新します。
        /// </summary>
        /// <param name="RecordIndex">入力項目のインデックスを設定します。</param>
        /// <param name="Field">入力項目の情報を設定します。</param>
        /// <param name="InputItem">表示情報を設定します。</param>
        public override void RefreshInputField(int RecordIndex, FieldInformation Field, Input InputItem)
        {
            // Both refresh entry points end at the same active-view refresh.
            RefreshInputEditField(RecordIndex, Field, InputItem);
        }

        /// <summary>
        /// リスト形式編集画面の入力項目のデータ値およびエラー表示の状態を更新します。
        /// </summary>
        /// <param name="RecordIndex">入力項目のインデックスを設定します。</param>
        /// <param name="Field">入力項目の情報を設定します。</param>
        /// <param name="InputItem">表示情報を設定します。</param>
        public override void RefreshInputEditField(int RecordIndex, FieldInformation Field, Input InputItem)
        {
            // Calls made before the view model or the active view exist are ignored rather than
            // throwing. Both views are passed true for their two flags.
            if (PresetDataViewModel == null) return;

            //入力項目ビューの種類
            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:

                    //入力項目ビューの種類がページ形式の場合
                    if (DataPageView == null) return;

                    //入力項目の編集値をリフレッシュ
                    DataPageView.RefreshInputEditField(RecordIndex, Field, InputItem, true, true);
                    break;

                case EnumDataView.ListView:

                    //入力項目ビューの種類がリスト形式の場合
                    if (DataListView == null) return;

                    //入力項目の編集値をリフレッシュ
                    DataListView.RefreshInputEditField(RecordIndex, Field, InputItem, true, true);
                    break;
            }
        }

        #endregion

        #region メソッド - public

        /// <summary>
        /// Must run after CreateUIElement with UI creation enabled, because it dereferences
        /// DataPageView. Only the page view is updated from the layout settings.
        /// </summary>
        public void InitializeEvents()
        {
            MLPresetMaintenance.Manager.App.StatusChanged += App_StatusChanged;

            //ビューのレイアウトにレイアウトファイルを適用
            DataPageView.UpdateViewFromLayoutSettings();
        }

        /// <summary>
        /// 入力チェックにエラーがあった際の処理を行います。
        /// </summary>
        /// <param name="oLayoutFile">レイアウトファイル情報を設定します。</param>
        /// <param name="oInput">入力項目情報を設定します。</param>
        /// <param name="oRecord">プリセット入力値のインスタンスを設定します。</param>
        public void DoInputCheckError(MLFile oLayoutFile, Input oInput, PresetRecord oRecord)
        {
            // Sends the error to the active view only. It is a no-op when there is no view model
            // or that view was never created.
            if (PresetDataViewModel == null) return;

            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    if (DataPageView == null) return;
                    DataPageView.DoInputCheckError(oLayoutFile, oInput, oRecord);
                    break;
                case EnumDataView.ListView:
                    if (DataListView == null) return;
                    DataListView.DoInputCheckError(oLayoutFile, oInput, oRecord);
                    break;
            }
        }

        /// <summary>
        /// ビューがページ形式かどうかを判別します。
        /// </summary>
        /// <returns>ページ形式の場合に true を返します。</returns>
        public bool IsPageView()
        {
            // With no view model yet, the page form is reported, which is the same default used by
            // m_eOldViewType.
            if (PresetDataViewModel == null) return true;

            if (PresetDataViewModel.DataViewType == EnumDataView.PageView)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定のインデックスへの入力チェックのエラーをクリアします。
        /// </summary>
        /// <param name="oRecord">プリセット入力値のインスタンスを設定します。</param>
        public void ClearInputCheckError(PresetRecord oRecord)
        {
            // Clears the record's input-check errors in the active view only, with the same null
            // guards as DoInputCheckError.
            if (PresetDataViewModel == null) return;

            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    if (DataPageView == null) return;
                    DataPageView.ClearInputCheckError(oRecord);
                    break;
                case EnumDataView.ListView:
                    if (DataListView == null) return;
                    DataListView.ClearInputCheckError(oRecord);
                    break;
            }
        }
        #endregion

        #region メソッド - private

        /// <summary>
        /// 入力項目の管理データ ビュー モデルのデータ表示形式プロパティの更新の通知を受け取ります。
        /// </summary>
        private void OnDataViewTypePropertyChanged()
        {
            // Called after DataViewType has already changed. m_eOldViewType still holds the
            // previous form, so that view is the one that gets closed down.
            try
            {
                //前回表示の入力項目編集部品の状態を保存・初期化
                TELRIVIA.MLV5.Common.Preset.UI.View.PresetDataEditorSettings oOldEditorSettings = null;
                switch (m_eOldViewType)
                {
                    case EnumDataView.PageView:

                        //編集終了状態に更新
                        DataPageView.PostEditor();

                        //スライダー編集部品の状態を取り出す
                        //スライダー編集部品の状態を初期化
                        oOldEditorSettings = DataPageView.DeactivateEditor();
                        break;

                    case EnumDataView.ListView:

                        //編集終了状態に更新
                        DataListView.PostEditor();

                        //スライダー編集部品の状態を取り出す
                        //スライダー編集部品の状態を初期化
                        oOldEditorSettings = DataListView.DeactivateEditor();
                        break;
                }

                //入力項目の編集部品の状態を復元
                switch (m_oPresetDataViewModel.DataViewType)
                {
                    case EnumDataView.PageView:

                        //スライダー編集部品の状態を復元
                        DataPageView.ActivateEditor(oOldEditorSettings);
                        DataPageView.RefreshEditor();
                        break;

                    case EnumDataView.ListView:

                        //スライダー編集部品の状態を復元
                        DataListView.ActivateEditor(oOldEditorSettings);
                        DataListView.RefreshEditor();
                        break;
                }

                // The view model's commands are re-evaluated because what they allow depends on
                // the now active view.
                m_oPresetDataViewModel.AllCommandCanExecute();
            }
            finally
            {
                //前回表示情報を記録
                m_eOldViewType = m_oPresetDataViewModel.DataViewType;

                //プレビュー画面に画像を表示させる
                if (MLPresetMaintenance.Manager.Preview != null)
                {
                    MLPresetMaintenance.Manager.Preview.ChangePreviewType();
                }
            }
        }

        /// <summary>
        /// 指定フォルダにある未登録のレイアウトファイルのパスを取得します。
        /// </summary>
        /// <param name="sFolderPath">未登録のレイアウトファイルを探すフォルダのパスを設定します。</param>
        /// <returns>未登録のレイアウトファイルのパスを返します。</returns>
        private string[] GetUnEntryiedLayoutFiles(string sFolderPath)
        {
            // Searches only the top level of the folder and keeps paths that PresetLayoutFiles
            // does not already hold. A missing folder makes Directory.GetFiles throw, which
            // AddPresetMLFile catches.
            return Directory.GetFiles(sFolderPath, "*.mllayx", SearchOption.TopDirectoryOnly)
                .Where(oItem => !PresetSettings.PresetLayoutFiles.HasFile(oItem)).ToArray();
        }

        /// <summary>
        /// 指定フォルダにある未登録のソートファイルのパスを取得します。
        /// </summary>
        /// <param name="sFolderPath">未登録のソートファイルを探すフォルダのパスを設定します。</param>
        /// <returns>未登録のソートファイルのパスを返します。</returns>
        private string[] GetUnEntryiedSortFiles(string sFolderPath)
        {
            // Same search as for layouts, using the .mldenx pattern and the registered sort files.
            return Directory.GetFiles(sFolderPath, "*.mldenx", SearchOption.TopDirectoryOnly)
                .Where(oItem => !PresetSettings.PresetSortFiles.HasFile(oItem)).ToArray();
        }

        /// <summary>
        /// プリセットメンテ で編集中の ML定義ファイルにML定義ファイルを一括追加します。
        /// </summary>
        /// <param name="sMLFilePathes">一括登録するML定義ファイルのパスを設定します。</param>
        /// <param name="eFileType">一括登録するファイルの種類を設定します。</param>
        /// <returns>一括登録した件数を返します。</returns>
        private int AddPresetMLFiles(IEnumerable<string> sMLFilePathes, EnumFileType eFileType)
        {
            //一括登録した件数
            int iCount = 0;

            //一括登録を開始
            foreach (var sMLFilePath in sMLFilePathes)
            {
                try
                {
                    switch (eFileType)
                    {
                        //レイアウトファイルの場合
                        case EnumFileType.Layout:

                            //一括登録<レイアウトファイル>
                            if (PresetSettings.AddLayout(sMLFilePath, true) == EnumResult.OK)
                            {
                                //一括登録件数に加算
                                iCount++;
                            }
                            break;

                        //ソートファイルの場合
                        case EnumFileType.Sort:

                            //一括登録<ソートファイル>
                            if (PresetSettings.AddSort(sMLFilePath, true) == EnumResult.OK)
                            {
                                //一括登録件数に加算
                                iCount++;
                            }
                            break;

                        // An unsupported type throws for every path, and each throw is caught and
                        // logged, so the count stays 0.
                        default: throw new FileFormatException();
                    }
                }
                catch (Exception oException)
                {
                    //スタック トレースにエラー情報を追加
                    HandleException(oException, false);
                }
            }
            return iCount;
        }

        /// <summary>
        /// 入力項目の管理データ ビュー モデルのフォーカスがあるレコードのインデックスプロパティのの更新の通知を受け取ります。
        /// </summary>
        private void OnFocusedRecordIndexPropertyChanged()
        {
            //ページ形式でフォーカスがあるレコードが存在する場合
            if (m_oPresetDataViewModel.FocusedRecordIndex != null && m_oPresetDataViewModel.DataViewType == EnumDataView.PageView)
            {
                m_oPresetDataViewModel.SetSelectedRecordIndexesForPageView();
            }
        }
        #endregion

        /// <summary>
        /// Attached only while a file is shown. Besides handling the two property names, every
        /// property change re-evaluates the four ribbon command groups, the status bar and the
        /// window's can-execute state.
        /// </summary>
        private void PresetDataViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "DataViewType")
            {
                //データ表示形式プロパティの更新の通知
                OnDataViewTypePropertyChanged();
            }
            else if (e.PropertyName == "FocusedRecordIndex")
            {
                //フォーカスのあるレコードの更新
                OnFocusedRecordIndexPropertyChanged();
            }

            MLPresetMaintenance.Manager.Window.MainViewModel.FileCommand.AllCommandCanExecute();
            MLPresetMaintenance.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
            MLPresetMaintenance.Manager.Window.MainViewModel.EditCommand.AllCommandCanExecute();
            MLPresetMaintenance.Manager.Window.MainViewModel.ViewCommand.AllCommandCanExecute();

            MLPresetMaintenance.Manager.Window.SetStatusBarAllInfo();
            MLPresetMaintenance.Manager.Window.RefreshAllCanExecute();
        }

        /// <summary>
        /// Raised by the application's StatusChanged after InitializeEvents. The checkbox columns
        /// of both lists can take focus only when the new status is Default.
        /// </summary>
        private void App_StatusChanged(App.EnumOperationMode eOldOperationMode, App.EnumApplicationStatus eOldApplicationStatus, App.EnumOperationMode eNewOperationMode, App.EnumApplicationStatus eNewApplicationStatus)
        {
            //レイアウトファイル一覧、ソートファイルのチェックボックス列の有効状態を明け渡し中の場合は無効に設定
            m_oLayoutListView.IsColIsEnabledAllowFocus = (eNewApplicationStatus == App.EnumApplicationStatus.Default);
            m_oSortListView.IsColIsEnabledAllowFocus = (eNewApplicationStatus == App.EnumApplicationStatus.Default);
        }

        #region フィールド

        #region フィールド - private

        /// <summary>
        /// The form that was active before the latest DataViewType change. It starts as PageView,
        /// matching IsPageView's default.
        /// </summary>
        private EnumDataView m_eOldViewType = EnumDataView.PageView;

        /// <summary>
        /// 入力項目の管理データ ビュー モデルのインスタンスを格納するフィールドです。
        /// </summary>
        private PresetDataViewModel m_oPresetDataViewModel;

        /// <summary>
        /// Backs IsInputCheck. It changes only through that setter, so PresetStatusChanged always
        /// fires along with the change.
        /// </summary>
        private bool m_bIsInputCheck;

        #endregion
        #endregion
    }
}
