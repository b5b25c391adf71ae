/*
 * Coordinates the preset data entry screen. It builds the layout and sort file lists and one
 * preset data view model that is shared by two alternative editors, a page view and a list view.
 * Editing, refresh, font and input-check calls are routed to whichever editor the view model's
 * DataViewType selects. Opening an ML file fills the view model with master records, a single new
 * reserve record and field settings, then activates the current editor. Closing a file clears
 * those values again. A PropertyChanged handler on the view model reacts to changes of display
 * style and focus, and it refreshes command states, the status bar and the preview; the editors
 * exist only after CreateUIElement has run with UI creation enabled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.MLPresetPrint;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    //--------------------------------------------------
    /// <summary>
    /// プリセットで印字するデータ機能に必要な機能を提供するクラス
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Preset.ManagerBase
    {
        #region フィールド

        /// <summary>データ表示様式(前回)</summary>
        private EnumDataView m_eOldViewType;

        /// <summary>プリセットデータビューモデル</summary>
        private PresetDataViewModel m_oPresetDataViewModel;

        /// <summary>
        /// Backing flag for IsInputCheck; it starts false and is changed only through the property
        /// setter, so the status event is raised on every real change.
        /// </summary>
        private bool m_bIsInputCheck;
        #endregion フィールド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // IsInitialized stays false until Initialize succeeds; if base initialization fails,
            // it is left false.
            IsInitialized = false;
        }
        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// ビューを取得
        /// </summary>
        /// <value>ビュー(WorkWindowView)</value>
        public WorkWindowView View
        {
            // Returns the editor that matches the view model's current display style, and any
            // other DataViewType value throws; the view model is created in CreateUIElement, so
            // that method must run first.
            get
            {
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
        /// プリセットデータビューを取得
        /// </summary>
        /// <value>プリセットデータビュー(PresetDataViewModel)</value>
        public PresetDataViewModel PresetDataViewModel
        {
            get
            {
                return m_oPresetDataViewModel;
            }
        }
        /// <summary>
        /// Set only in CreateUIElement when UI creation is enabled, and it stays null in runtime
        /// mode; this is why the routing methods below check it for null.
        /// </summary>
        public DataPageView DataPageView
        {
            get;
            private set;
        }
        /// <summary>
        /// Assigned together with DataPageView and bound to the same view model, so it is null in
        /// exactly the same cases.
        /// </summary>
        public DataListView DataListView
        {
            get;
            private set;
        }

        /// <summary>
        /// 入力値の取得(実行検索の非同期処理)
        /// </summary>
        public bool IsSearchAsynchronous
        {
            get
            {
                // Falls back to true when the option data or its input settings are missing, so
                // searches run asynchronously unless the options say otherwise.
                if (MLPresetPrint.Manager.App.OptionData == null)
                {
                    return true;
                }

                if (MLPresetPrint.Manager.App.OptionData.InputSettings == null)
                {
                    return true;
                }

                return MLPresetPrint.Manager.App.OptionData.InputSettings.IsSearchAsynchronous;
            }
        }

        /// <summary>
        /// 入力値の取得(検索優先方法)
        /// </summary>
        public EnumMatchingPreference SearchMatchingPreference
        {
            get
            {
                // Prefix matching is the value returned when the option data or the input settings
                // are absent.
                EnumMatchingPreference result = EnumMatchingPreference.PrefixMatch;
                if (MLPresetPrint.Manager.App.OptionData == null)
                {
                    return result;
                }

                if (MLPresetPrint.Manager.App.OptionData.InputSettings == null)
                {
                    return result;
                }

                result = MLPresetPrint.Manager.App.OptionData.InputSettings.SearchMatchingPreference;

                return result;
            }
        }

        /// <summary>入力チェックを取得・設定する</summary>
        public bool IsInputCheck
        {
            get
            {
                return m_bIsInputCheck;
            }
            set
            {
                // 変更があるときだけイベントが起きる
                if (m_bIsInputCheck != value)
                {
                    m_bIsInputCheck = value;
                    // The event is raised with a null sender, so handlers can't tell the source
                    // from that argument; the null-conditional call covers the case of no
                    // subscribers.
                    PresetStatusChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }
        #endregion プロパティ

        #region イベント

        /// <summary>
        /// Raised only by the IsInputCheck setter, and only when the flag actually changes value.
        /// </summary>
        public event EventHandler PresetStatusChanged;
        #endregion イベント

        #region メソッド

        #region パブリックメソッド

        /// <summary>
        /// 初期処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>正常の場合true、もしくはエラーの場合false</returns>
        public override bool Initialize(out string sError)
        {
            // If base initialization fails, its error message is passed out unchanged and
            // IsInitialized is not set.
            if (!base.Initialize(out sError))
            {
                return false;
            }

            IsInitialized = true;

            return true;
        }
        /// <summary>
        /// UI要素を生成する
        /// </summary>
        public override void CreateUIElement()
        {
            // The list view models and the preset data view model are created even in runtime
            // mode, so code that needs no UI can still use them; only the views below depend on
            // IsCreateUIElement.
            LayoutListViewModel = new MLFileListViewModelBase(EnumPresetMLFileList.LayoutFiles, false);
            SortListViewModel = new MLFileListViewModelBase(EnumPresetMLFileList.SortFiles, false);
            m_oPresetDataViewModel = new PresetDataViewModel();

            // 起動パラメータ Runtime の場合 UI要素を作らない
            if (MLPresetPrint.Manager.App.IsCreateUIElement)
            {
                // The view is given its view model, and the view model then gets the view back
                // along with its command bindings, which links the two in both directions.
                LayoutListView = new MLFileListView(LayoutListViewModel);
                LayoutListViewModel.View = LayoutListView;
                LayoutListViewModel.SetCommandBindings(LayoutListView);

                SortListView = new MLFileListView(SortListViewModel);
                SortListViewModel.View = SortListView;
                SortListViewModel.SetCommandBindings(SortListView);

                // Both editors share one view model instance, so switching the display style keeps
                // the same records, focus and field settings.
                DataPageView = new DataPageView() { ViewModel = m_oPresetDataViewModel };
                DataListView = new DataListView() { ViewModel = m_oPresetDataViewModel };
            }
        }

        /// <summary>
        /// プリセットデータビュー(MLファイルを開いていない状態)を更新する
        /// </summary>
        public void UpdateClosedPresetDataView()
        {
            // MLファイルを閉じる時に行う処理
            // ・ViewとViewModelの関連付け解除
            if (m_oPresetDataViewModel != null)
            {
                // Detaching the handler first keeps the resets below from triggering the style and
                // focus handlers and the command refresh partway through.
                m_oPresetDataViewModel.PropertyChanged -= PresetDataViewModel_PropertyChanged;
            }

            // Both editors are deactivated whatever the current style is, so both views must exist
            // here.
            DataListView.DeactivateEditor();
            DataPageView.DeactivateEditor();

            // Clearing focus, selection, records and field settings leaves the view model empty,
            // which matches a screen with no ML file open.
            m_oPresetDataViewModel.FocusedRecordIndex = null;
            m_oPresetDataViewModel.SelectedRecordIndexes = null;
            m_oPresetDataViewModel.MasterRecords = null;
            m_oPresetDataViewModel.ReserveRecords = null;
            m_oPresetDataViewModel.FieldSettings = null;

            if (m_oPresetDataViewModel != null)
            {
                // Reattached so that later user changes, such as a switch of display style, are
                // handled again.
                m_oPresetDataViewModel.PropertyChanged += PresetDataViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// プリセットデータビュー(MLファイルを開いた状態)を更新する
        /// </summary>
        public void UpdateOpenedPresetDataView()
        {
            // ★★★ ①イベントハンドラを解除して、同時に実行しない ★★★
            if (m_oPresetDataViewModel != null)
            {
                // Detached so that assigning records, focus and field settings below does not run
                // the focus handler or the command refresh before the editors are ready.
                m_oPresetDataViewModel.PropertyChanged -= PresetDataViewModel_PropertyChanged;
            }

            // ★★★ ②MLファイル情報を取得して、UIに流し込む ★★★
            // ■■■ マスターレコード ■■■
            m_oPresetDataViewModel.MasterRecords = MLPresetPrint.Manager.File.MasterRecords;

            // ■■■ 予約レコード ■■■
            // プリセット機能は、入力値を唯一の予約レコードに上書きするので、
            // 予約レコード(通常)を1つ作成した状態にしておく
            m_oPresetDataViewModel.ReserveRecords = new ArrayOfReserveRecord();
            // The only reserve record starts in the New status.
            ReserveRecord oReserveRecord = new ReserveRecord()
            {
                Status = EnumReserveRecordStatus.New
            };
            m_oPresetDataViewModel.ReserveRecords.Add(oReserveRecord);
            // With exactly one record, Count - 1 evaluates to 0, so focus lands on that record.
            m_oPresetDataViewModel.FocusedRecordIndex = m_oPresetDataViewModel.ReserveRecords.Count - 1;

            // ■■■ フィールド設定 ■■■
            m_oPresetDataViewModel.FieldSettings = MLPresetPrint.Manager.File.FieldSettings;

            // ★★★ ③別ウィンドウのパラメータなど、ビューモデル以外の状態をリセットしておく ★★★
            DataListView.grdCtrl.ItemsSource = m_oPresetDataViewModel.ReserveRecords;

            // ★★★ ④UIを予約レコードの状態で上書きする ★★★
            switch (m_oPresetDataViewModel.DataViewType)
            {
                // Only the editor for the current style is activated, and it gets null editor
                // settings; a style switch instead carries over the settings of the editor being
                // left.
                case EnumDataView.PageView:
                    // データ表示様式(ページ表示)更新処理
                    DataPageView.ActivateEditor(null);
                    DataPageView.RefreshEditor(false);
                    break;

                case EnumDataView.ListView:
                    // データ表示様式(リスト表示)更新処理
                    DataListView.ActivateEditor(null);
                    DataListView.RefreshEditor();
                    break;
            }

            // フォント設定を適用する
            SetFont(MLPresetPrint.Manager.App.OptionData.FontNameSettings);

            // ★★★ ⑤プリセットデータビューのイベント再登録で、携わる状態の変更を可能にする ★★★
            if (m_oPresetDataViewModel != null)
            {
                // Reattached only after the records, editor and font are consistent, so later view
                // model changes are handled normally.
                m_oPresetDataViewModel.PropertyChanged += PresetDataViewModel_PropertyChanged;
            }

            // 変更通知
            MLPresetPrint.Manager.Preview.OnModifyPresetData();
        }
        /// <summary>
        /// EnumResult CommitEditingFocusedData - 編集中のフォーカスデータをコミットする
        /// 
        /// 編集中状態か？データ表示様式がページ表示か？で分岐して、
        /// 編集内容をコミットします。
        /// 
        /// </summary>
        /// <returns>EnumResult</returns>
        public EnumResult CommitEditingFocusedData()
        {
            // When no record is focused, or the focused record is not being edited, there is
            // nothing to commit and OK is returned.
            if (PresetDataViewModel.FocusedRecord == null ||
                !PresetDataViewModel.FocusedRecord.IsStatusEditing)
            {
                return EnumResult.OK;
            }

            // データ表示様式でコミット時の対処を変える
            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    // Commits go through MLPresetPrint.Manager.Preset rather than this object's
                    // own properties; the page view commit takes false and the list view commit
                    // takes no argument.
                    return MLPresetPrint.Manager.Preset.DataPageView.Commit(false);
                case EnumDataView.ListView:
                    return MLPresetPrint.Manager.Preset.DataListView.Commit();
                default:
                    // Any other display style commits nothing and reports OK.
                    return EnumResult.OK;
            }
        }

        /// <summary>
        /// PostEditor - 編集内容をレコードに反映する
        /// 
        /// データ表示様式で反映時の対処を変える
        /// 
        /// </summary>
        public void PostEditor()
        {
            // データ表示様式が「リスト表示」のとき、DataListView.PostEditor()
            // データ表示様式が「ページ表示」のとき、DataPageView.PostEditor()
            switch (PresetDataViewModel.DataViewType)
            {
                // Only the editor of the active style posts its edit, and an unknown style does
                // nothing.
                case EnumDataView.PageView:
                    MLPresetPrint.Manager.Preset.DataPageView.PostEditor();
                    break;

                case EnumDataView.ListView:
                    MLPresetPrint.Manager.Preset.DataListView.PostEditor();
                    break;
            }
        }

        /// <summary>
        /// CloseEditor - 編集内容を削除する
        /// 
        /// データ表示様式で削除時の対処を変える
        /// 
        /// </summary>
        public void CloseEditor()
        {
            // データ表示様式が「リスト表示」のとき、DataListView.CloseEditor()
            // データ表示様式が「ページ表示」のとき、DataPageView.CloseEditor()
            switch (PresetDataViewModel.DataViewType)
            {
                // As in PostEditor, only the active style's editor discards its edit.
                case EnumDataView.PageView:
                    MLPresetPrint.Manager.Preset.DataPageView.CloseEditor();
                    break;

                case EnumDataView.ListView:
                    MLPresetPrint.Manager.Preset.DataListView.CloseEditor();
                    break;
            }
        }

        /// <summary>
        /// フォント設定情報からフォントの状態を取得し、
        /// DataPageViewおよびDataListViewに反映処理する
        /// </summary>
        /// <param name="oSettings">フォント名設定情報</param>
        public void SetFont(InputFontSettings oSettings)
        {
            // Nothing is applied unless both editors exist and settings are given, so runtime
            // mode, which has no views, skips font handling.
            if (DataPageView == null || DataListView == null || oSettings == null)
            {
                return;
            }

            System.Windows.Media.FontFamily fontFamily;
            double fontSize;
            System.Windows.FontStyle fontStyle;
            System.Windows.FontWeight fontWeight;
            System.Windows.FontStretch fontStretch;
            System.Windows.TextDecorationCollection textDecorations;
            // GetFontSetting unpacks the settings into WPF font values that are then assigned the
            // same way to both editors.
            oSettings.GetFontSetting(out fontFamily, out fontSize, out fontStyle, out fontWeight, out fontStretch, out textDecorations);

            /* Page設定とList設定を本コードで両方反映しているので
             * Page設定、List設定で独立させたい場合は、コードの再編が必要 */
            DataPageView.FontFamily = fontFamily;
            DataPageView.FontSize = fontSize;
            DataPageView.FontStyle = fontStyle;
            DataPageView.FontWeight = fontWeight;
            DataPageView.FontStretch = fontStretch;

            // The list view gets the same values as the page view, so a switch of style keeps the
            // font unchanged.
            DataListView.FontFamily = fontFamily;
            DataListView.FontSize = fontSize;
            DataListView.FontStyle = fontStyle;
            DataListView.FontWeight = fontWeight;
            DataListView.FontStretch = fontStretch;
        }

        /// <summary>
        /// フィールド情報を取得する
        /// </summary>
        /// <param name="sFilePath">リソース読み込みに使うファイルパス</param>
        ///  <returns>フィールド情報</returns>
        public override FieldSettings GetFieldSettings(string sFilePath)
        {
            // Needs the file manager to exist; a missing manager, or a null result from it, throws
            // instead of returning null.
            if (MLPresetPrint.Manager.File == null)
            {
                throw new InvalidOperationException();
            }

            FieldSettings oFieldSettings = MLPresetPrint.Manager.File.GetFieldSettings(sFilePath);
            if (oFieldSettings == null)
            {
                throw new InvalidOperationException();
            }

            return oFieldSettings;
        }

        /// <summary>
        /// MLファイルを変更
        /// </summary>
        /// <param name="MLFilePath">MLファイルパス</param>
        public override void ChangeCurrentMLFile(string MLFilePath)
        {
            // Hands the file change to the file manager and throws if no file manager exists.
            if (MLPresetPrint.Manager.File == null)
            {
                throw new InvalidOperationException();
            }

            MLPresetPrint.Manager.File.ChangeCurrentMLFile(MLFilePath);
        }

        /// <summary>
        /// 指定番号の入力項目の表示値を更新する
        /// </summary>
        /// <param name="RecordIndex">予約レコードインデックス</param>
        /// <param name="Field">フィールド情報</param>
        /// <param name="InputItem">入力項目情報</param>
        public override void RefreshInputField(int RecordIndex, FieldInformation Field, Input InputItem)
        {
            // Display refresh is routed to the edit-field refresh, so both entry points behave the
            // same.
            RefreshInputEditField(RecordIndex, Field, InputItem);
        }

        /// <summary>
        /// 指定番号の入力項目の表示値を更新する(エディットのRefresh)
        /// </summary>
        /// <param name="RecordIndex">予約レコードインデックス</param>
        /// <param name="Field">フィールド情報</param>
        /// <param name="InputItem">入力項目情報</param>
        public override void RefreshInputEditField(int RecordIndex, FieldInformation Field, Input InputItem)
        {
            // Returns without doing anything when the view model or the active style's editor is
            // missing, as happens when no views were created.
            if (PresetDataViewModel == null)
            {
                return;
            }

            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    if (DataPageView == null)
                    {
                        return;
                    }

                    DataPageView.RefreshInputEditField(RecordIndex, Field, InputItem, true, true);
                    break;

                case EnumDataView.ListView:
                    if (DataListView == null)
                    {
                        return;
                    }

                    DataListView.RefreshInputEditField(RecordIndex, Field, InputItem, true, true);
                    break;
            }
        }
        /// <summary>
        /// Builds date replacement info: the base date and the current time both come from the date
        /// manager and are always filled in, while the option's date conversion type chooses which
        /// one is used. For example, SystemDate gives ReplaceType SystemDateTime, and any type
        /// other than BaseDate or SystemDate gives None.
        /// </summary>
        public ReplaceDateTime GetDataSourceValueReplaceInfo()
        {
            ReplaceDateTime result = new ReplaceDateTime();
            DateTime baseDate;
            DateTime nowDate;
            MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out baseDate, out nowDate);
            result.SystemDateTime = nowDate;
            result.BaseDateTime = baseDate;

            switch (MLPresetPrint.Manager.App.OptionData.DateConvertSettings.DateConvertType)
            {
                case EnumDateConvertType.BaseDate:
                    result.ReplaceType = EnumReplaceType.BaseDateTime;
                    break;
                case EnumDateConvertType.SystemDate:
                    result.ReplaceType = EnumReplaceType.SystemDateTime;
                    break;
                default:
                    result.ReplaceType = EnumReplaceType.None;
                    break;
            }
            return result;
        }

        /// <summary>
        /// レイアウト設定をビューに反映する
        /// </summary>
        public void InitializeEvents()
        {
            // Only the page view is refreshed from the layout settings; the list view is left as
            // it is, and the page view must already exist.
            DataPageView.UpdateViewFromLayoutSettings();
        }

        /// <summary>
        /// 入力チェックエラーとなった項目に対してError表示にする
        /// エラー個所がページ内にない場合は、対象のレコードのあるページに移動させ、Error表示とする
        /// </summary>
        /// <param name="oInput">入力情報</param>
        /// <param name="oRecord">レコード情報</param>
        /// <param name="oFieldSettings">フィールド情報</param>
        /// <param name="nReserveRecordIndex">予約レコードインデックス</param>
        /// <param name="bMovePage">ページを移動する可否</param>
        public void DoInputCheckError(Input oInput, ReserveRecord oRecord, FieldSettings oFieldSettings, int nReserveRecordIndex, bool bMovePage)
        {
            if (PresetDataViewModel == null)
            {
                return;
            }

            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    if (DataPageView == null)
                    {
                        return;
                    }

                    // The page view takes bMovePage and can move to the page that holds the
                    // record, without using field settings; the list view takes the field settings
                    // and gets no page-move flag.
                    DataPageView.DoInputCheckError(oInput, oRecord, nReserveRecordIndex, bMovePage);
                    break;

                case EnumDataView.ListView:
                    if (DataListView == null)
                    {
                        return;
                    }

                    DataListView.DoInputCheckError(oInput, oRecord, oFieldSettings, nReserveRecordIndex);
                    break;
            }
        }

        /// <summary>
        /// 入力チェックエラーとなった項目に対してError表示を消去する
        /// </summary>
        /// <param name="oRecord">レコード情報</param>
        public void ClearInputCheckError(ReserveRecord oRecord)
        {
            // Uses the same guard as DoInputCheckError: with no view model or no active editor,
            // nothing is cleared.
            if (PresetDataViewModel == null)
            {
                return;
            }

            switch (PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    if (DataPageView == null)
                    {
                        return;
                    }

                    DataPageView.ClearInputCheckError(oRecord);
                    break;

                case EnumDataView.ListView:
                    if (DataListView == null)
                    {
                        return;
                    }

                    DataListView.ClearInputCheckError(oRecord);
                    break;
            }
        }
        /// <summary>
        /// PageViewかListViewを取得する
        /// </summary>
        /// <returns>bool型</returns>
        public bool IsPageView()
        {
            // With no view model the page view is assumed; only a style other than PageView
            // returns false, so ListView gives false.
            if (PresetDataViewModel == null)
            {
                return true;
            }

            if (PresetDataViewModel.DataViewType != EnumDataView.PageView)
            {
                return false;
            }

            return true;
        }
        #endregion パブリックメソッド

        #region プライベート イベントメソッド

        /// <summary>
        /// OnDataViewTypePropertyChanged - データ表示様式が変更された時の処理
        /// </summary>
        private void OnDataViewTypePropertyChanged()
        {
            // The handler runs after the view model's style has already changed, so m_eOldViewType
            // still holds the style being left. The finally block records the new style even if
            // switching editors throws, so the next change deactivates the right editor.
            try
            {
                PresetDataEditorSettings oSettings = null;
                // データ表示様式(前回)毎の処理
                switch (m_eOldViewType)
                {
                    case EnumDataView.PageView:
                        // データ表示様式(ページ表示)を取り扱う
                        DataPageView.PostEditor();
                        // The settings returned by DeactivateEditor carry editor state over to the
                        // new view; if the old style matches neither case, null is passed to
                        // ActivateEditor.
                        oSettings = DataPageView.DeactivateEditor();
                        break;

                    case EnumDataView.ListView:
                        // データ表示様式(リスト表示)を取り扱う
                        DataListView.PostEditor();
                        oSettings = DataListView.DeactivateEditor();
                        break;
                }

                // データ表示様式毎の処理
                switch (m_oPresetDataViewModel.DataViewType)
                {
                    case EnumDataView.PageView:
                        // データ表示様式(ページ表示)を取り扱う
                        DataPageView.ActivateEditor(oSettings);
                        DataPageView.RefreshEditor(false);
                        break;
                    case EnumDataView.ListView:
                        // データ表示様式(リスト表示)を取り扱う
                        DataListView.ActivateEditor(oSettings);
                        DataListView.RefreshEditor();
                        break;
                }
                // コマンドの実行可能状態の更新を行う
                m_oPresetDataViewModel.AllCommandCanExecute();
            }
            finally
            {
                // ★★★★★★★★★★★★★★★★★★★★★★★★
                // ★OnDataViewTypePropertyChanged内で
                // ★何ページから処理に入っても必ず通る場所に記載してください。
                // ★★★★★★★★★★★★★★★★★★★★★★★★
                m_eOldViewType = m_oPresetDataViewModel.DataViewType;
                //プレビュー画面を、現在印字様式に合わせる
                if (MLPresetPrint.Manager.Preview != null)
                {
                    // The preview switches to the current style only if a preview manager exists.
                    MLPresetPrint.Manager.Preview.ChangePreviewType();
                }
            }
        }

        /// <summary>
        /// フォーカスしているレコードのインデックスが変更された時の処理
        /// </summary>
        private void OnFocusedRecordIndexPropertyChanged()
        {
            // フォーカスレコードが変更された場合
            if (m_oPresetDataViewModel.FocusedRecordIndex.HasValue)
            {
                // POINT: 選択状態(ハイライト表示)は、プレビュー表示を正しくするために、ビューモデルに摘載する
                // データ表示様式(ページ表示)を取り扱う場合
                if (m_oPresetDataViewModel.DataViewType == EnumDataView.PageView)
                {
                    // フォーカスレコードに連動して、以下の選択状態となるレコードを変化させる
                    m_oPresetDataViewModel.SetSelectedRecordIndexesForPageView();
                }
            }
        }

        /// <summary>
        /// プロパティ値変更時の処理
        /// </summary>
        /// <param name="sender">自クラス</param>
        /// <param name="e">イベントパラメータ</param>
        private void PresetDataViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 変更対象が各プロパティの場合
            if (e.PropertyName == nameof(PresetDataViewModel.DataViewType))
            {
                // データ表示様式が変更された時の処理
                OnDataViewTypePropertyChanged();
            }
            else if (e.PropertyName == nameof(PresetDataViewModel.FocusedRecordIndex))
            {
                // フォーカスレコードが変更された時の処理
                OnFocusedRecordIndexPropertyChanged();
            }
            // 各エリアの実行可能制御
            MLPresetPrint.Manager.Window.MainViewModel.FileCommand.AllCommandCanExecute();
            // Together with the file commands above, all four main window command groups are
            // refreshed after every view model property change, not just style and focus changes;
            // the status bar and the preview area follow.
            MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
            MLPresetPrint.Manager.Window.MainViewModel.EditCommand.AllCommandCanExecute();
            MLPresetPrint.Manager.Window.MainViewModel.ViewCommand.AllCommandCanExecute();
            // ステータスバーを再描画
            MLPresetPrint.Manager.Window.SetStatusBarAllInfo();
            // プレビューエリア
            MLPresetPrint.Manager.Window.RefreshAllCanExecute();
        }
        #endregion プライベート イベントメソッド

        #endregion メソッド
    }
}
