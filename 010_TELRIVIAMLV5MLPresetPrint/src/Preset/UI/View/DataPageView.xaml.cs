/*
 * Drives a page that edits one reserve record at a time: two popup editors for the call key and
 * the search key are bound to the view model's focused record, and a DevExpress grid shows one row
 * per visible input item of the record's file, followed by a cut-quantity row. ActivateEditor
 * attaches the handlers, binds the keys and builds the row list. DeactivateEditor detaches them
 * and returns the settings of the editor that last held focus. Grid cells are unbound, so
 * CustomUnboundColumnData reads and writes the focused record's InputValues and CutQuantity by
 * field index. Edits and search results move the record's status (New, NewAndCopy, Copy, Reserved,
 * Import, ReservedModified), after a rollback copy is taken, and page moves first ask whether to
 * commit or roll back pending edits. The m_bIsRefreshingGridData flag stops focus tracking while
 * the grid's data is being replaced.
 */
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Common.InputSetting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Themes;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput;
using static TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.NumericKey.UI.View;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Variable.Data;
using DateTimeStringToDateTime = TELRIVIA.MLV5.Controls.PopupCalendarContent.DateTimeStringToDateTime;
using PresetMessageBoxText = TELRIVIA.MLV5.Common.Preset.StringResource.MessageBoxText;
namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    public partial class DataPageView : WorkWindowView
    {
        public DataPageView()
        {
            InitializeComponent();
            // The grid columns come from InitializeComponent, so the width listeners can only be
            // attached after it has run.
            AddCollumnWidthChangedEvent();

            // 呼出キー
            popCallKey.IsByteLengthLimit = true;
            // MaxLength is set to the record's call key byte maximum, used together with the
            // byte-length flag set just above.
            popCallKey.MaxLength = PresetRecordBase.CallKeyMaxBytes;

            // 検索キー
            popSearchKey.IsByteLengthLimit = true;
            popSearchKey.MaxLength = PresetRecordBase.SearchKeyMaxBytes;

            // 行セル編集モードで使用するため
            this.colCaption.Tag =
                new PresetDataEditorSettings(EnumEditorType.InputValue);
            // Each column's Tag holds its own editor settings object, separate from the per-row
            // settings built later in SetDataSource.
            this.colInputValue.Tag =
                new PresetDataEditorSettings(EnumEditorType.InputValue);
            // Unlike the other two columns, the edit value column is tagged with the EditDisplay
            // field type.
            this.colEditValue.Tag =
                new PresetDataEditorSettings(EnumEditorType.InputValue,
                                             null, null, EnumInputFieldType.EditDisplay);
        }

        /// <summary>
        /// Holds the column names as strings, matching the grid column fields colCaption,
        /// colInputValue and colEditValue.
        /// </summary>
        public static class Const
        {
            public static class ColumnName
            {
                public const string Caption = "colCaption";
                public const string InputValue = "colInputValue";
                public const string EditValue = "colEditValue";
            }
        }

        /// <summary>
        /// Typed view of DataContext; the getter returns null when DataContext holds any other
        /// type, and the setter replaces DataContext outright.
        /// </summary>
        public PresetDataViewModel ViewModel
        {
            get
            {
                return this.DataContext as PresetDataViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #region プロパティ
        /// <summary>
        /// データ更新中ならタグ
        /// </summary>
        private bool m_bIsRefreshingGridData = false;
        /// <summary>
        /// Enterキーで検索を行うならタグ
        /// </summary>
        private bool m_bIsNeedSearchOnPressEnterKey = false;
        /// <summary>
        /// アクティブなエディターの設定
        /// </summary>
        private PresetDataEditorSettings m_oActiveEditorSettings;
        /// <summary>
        /// グリッドの行設定
        /// </summary>
        private List<PresetDataEditorSettings> m_oItemsSource;
        #endregion

        /// <summary>
        /// Must be paired with DeactivateEditor, which removes the same handlers; two activations
        /// without a deactivation in between would attach every handler twice.
        /// </summary>
        public void ActivateEditor(PresetDataEditorSettings ActiveEditorSettings)
        {
            // 検索
            this.popCallKey.PopupOpening += new OpenPopupEventHandler(this.Search_PopupOpening);
            this.popCallKey.PopupClosed += new ClosePopupEventHandler(this.Search_PopupClosed);
            this.popCallKey.PreviewKeyDown += new KeyEventHandler(this.Search_PreviewKeyDown);
            // 検索キー登録
            this.popSearchKey.PopupOpening += new OpenPopupEventHandler(this.Search_PopupOpening);
            this.popSearchKey.PopupClosed += new ClosePopupEventHandler(this.Search_PopupClosed);
            this.popSearchKey.PreviewKeyDown += new KeyEventHandler(this.Search_PreviewKeyDown);

            this.grdView.CellValueChanging +=
                new CellValueChangedEventHandler(grdView_CellValueChanging);
            this.grdView.CellValueChanged +=
                new CellValueChangedEventHandler(this.grdView_CellValueChanged);
            this.grdCtrl.CustomUnboundColumnData +=
                new GridColumnDataEventHandler(grdCtrl_CustomUnboundColumnData);
            this.grdCtrl.PreviewKeyDown +=
                new KeyEventHandler(this.grdCtrl_PreviewKeyDown);
            this.grdView.ShowingEditor +=
                new ShowingEditorEventHandler(this.grdView_ShowingEditor);
            this.grdView.ShownEditor +=
                new EditorEventHandler(this.grdView_ShownEditor);
            this.grdView.HiddenEditor +=
                new EditorEventHandler(this.grdView_HiddenEditor);
            this.popCallKey.IsKeyboardFocusWithinChanged +=
                new DependencyPropertyChangedEventHandler(this.PresetDataPageView_IsKeyboardFocusWithinChanged);
            this.popSearchKey.IsKeyboardFocusWithinChanged +=
                new DependencyPropertyChangedEventHandler(this.PresetDataPageView_IsKeyboardFocusWithinChanged);
            this.grdView.IsKeyboardFocusWithinChanged +=
                new DependencyPropertyChangedEventHandler(this.PresetDataPageView_IsKeyboardFocusWithinChanged);
            this.grdView.FocusedRowHandleChanged +=
                new FocusedRowHandleChangedEventHandler(this.grdView_FocusedRowHandleChanged);

            // The bindings are set before the row list is built, and the EditValueChanging
            // handlers are attached only afterwards. The values pushed in by the new bindings
            // therefore do not run Search_EditValueChanging, which would otherwise mark the record
            // as modified.
            this.SetCallKeySearchKeyBinding();
            this.SetDataSource();

            popCallKey.EditValueChanging +=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);
            popSearchKey.EditValueChanging +=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);

            // この時点でwindow以外にフォーカスが当たっている場合に対策
            Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Loaded,
                new Action(() =>
                {
                    // Runs at Loaded priority, after the grid has taken the new ItemsSource, so a
                    // row chosen by the saved settings can be focused. RefreshEditor then reloads
                    // the data and focuses again using m_oActiveEditorSettings.
                    this.SetFocus(ActiveEditorSettings);
                    this.RefreshEditor();
                }));

            // 選択されているレコードを解除
            if (this.ViewModel != null)
                this.ViewModel.SetSelectedRecordIndexesForPageView();
        }

        /// <summary>
        /// Each removal builds a new delegate; removal still works because delegates compare equal
        /// when they share the target and the method.
        /// </summary>
        public PresetDataEditorSettings DeactivateEditor()
        {
            this.grdView.FocusedRowHandleChanged -=
                new FocusedRowHandleChangedEventHandler(this.grdView_FocusedRowHandleChanged);
            this.grdView.IsKeyboardFocusWithinChanged -=
                new DependencyPropertyChangedEventHandler(this.PresetDataPageView_IsKeyboardFocusWithinChanged);
            this.popSearchKey.IsKeyboardFocusWithinChanged -=
                new DependencyPropertyChangedEventHandler(this.PresetDataPageView_IsKeyboardFocusWithinChanged);
            this.popCallKey.IsKeyboardFocusWithinChanged -=
                new DependencyPropertyChangedEventHandler(this.PresetDataPageView_IsKeyboardFocusWithinChanged);
            this.grdView.HiddenEditor -=
                new EditorEventHandler(this.grdView_HiddenEditor);
            this.grdView.ShownEditor -=
                new EditorEventHandler(this.grdView_ShownEditor);
            this.grdView.ShowingEditor -=
                new ShowingEditorEventHandler(this.grdView_ShowingEditor);
            this.grdCtrl.CustomUnboundColumnData -=
                new GridColumnDataEventHandler(grdCtrl_CustomUnboundColumnData);
            this.grdCtrl.PreviewKeyDown -=
                new KeyEventHandler(this.grdCtrl_PreviewKeyDown);
            this.grdView.CellValueChanged -=
                new CellValueChangedEventHandler(this.grdView_CellValueChanged);
            this.grdView.CellValueChanging -=
                new CellValueChangedEventHandler(grdView_CellValueChanging);
            // 検索キー
            this.popSearchKey.PreviewKeyDown -= new KeyEventHandler(this.Search_PreviewKeyDown);
            this.popSearchKey.PopupClosed -= new ClosePopupEventHandler(this.Search_PopupClosed);
            this.popSearchKey.PopupOpening -= new OpenPopupEventHandler(this.Search_PopupOpening);
            // 検索
            this.popCallKey.PreviewKeyDown -= new KeyEventHandler(this.Search_PreviewKeyDown);
            this.popCallKey.PopupClosed -= new ClosePopupEventHandler(this.Search_PopupClosed);
            this.popCallKey.PopupOpening -= new OpenPopupEventHandler(this.Search_PopupOpening);

            popSearchKey.EditValueChanging -=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);
            popCallKey.EditValueChanging -=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);

            // The key bindings and grid rows are cleared, but the returned settings object stays
            // valid because it is held outside the cleared list.
            this.ClearCallKeySearchKeyBinding();
            this.ClearDataSource();
            return this.m_oActiveEditorSettings;
        }

        /// <summary>
        /// エディターを再描画します。
        /// </summary>
        public void RefreshEditor(bool bShowEditor = false)
        {
            // Reloads the popup texts from FocusedRecord.CallKey and SearchKey, which matters
            // after the focused record has been replaced.
            this.popCallKey.UpdateTarget();
            this.popSearchKey.UpdateTarget();

            // 値を更新するとIsChangingRecordsがtrueになるため
            // 表示上強制的に変更を確定させておく
            this.grdView.CloseEditor();

            // The flag keeps the focus handlers from overwriting m_oActiveEditorSettings while
            // RefreshData rebuilds the cells. The finally block clears it and refocuses even if
            // the refresh throws.
            try
            {
                this.m_bIsRefreshingGridData = true;
                // gridを更新
                this.grdCtrl.RefreshData();
                if (bShowEditor)
                {
                    this.grdView.ShowEditor();
                }
            }
            finally
            {
                this.m_bIsRefreshingGridData = false;
                // Focus returns to the editor that was active before the refresh; bShowEditor
                // reopens the cell editor only for input-item rows.
                this.SetFocus(this.m_oActiveEditorSettings, bShowEditor);
            }
        }

        /// <summary>
        /// Both bindings use the Explicit trigger, so typed key text reaches the record only
        /// through UpdateSource here; PostEditor then writes the grid cell through
        /// SetUnboundInputValueColumn.
        /// </summary>
        public void PostEditor()
        {
            this.popCallKey.ClosePopup();
            this.popCallKey.UpdateSource(false, false);

            this.popSearchKey.ClosePopup();
            this.popSearchKey.UpdateSource(false, false);

            this.grdView.PostEditor();
        }

        /// <summary>
        /// 編集中の編集を確定せずに編集を終了します。
        /// </summary>
        public void CloseEditor()
        {
            // Even here the popup texts are still pushed into the record; only the pending grid
            // cell edit is discarded.
            this.popCallKey.ClosePopup();
            this.popCallKey.UpdateSource(false, false);

            this.popSearchKey.ClosePopup();
            this.popSearchKey.UpdateSource(false, false);

            // 編集中の編集を確定せずに編集を終了します。
            this.grdView.CloseEditor();
        }

        /// <summary>
        /// 引数で渡された入力項目の編集フィールドを再描画します。
        /// </summary>
        /// <param name="RecordIndex"></param>
        /// <param name="Field"></param>
        /// <param name="InputItem"></param>
        /// <param name="IsRefreshData"></param>
        public void RefreshInputEditField(int RecordIndex, FieldInformation Field, Input InputItem,
                                          bool IsRefreshData = true, bool IsHandleFocus = true)
        {
            // Does nothing when no data source has been built.
            if (this.m_oItemsSource == null) return;

            // Input値を持つ編集フィールドのindexを取得
            int? nListIndex = null;
            // Matches by reference equality against the row's input item and stops at the first
            // hit; input items with no visible row leave nListIndex null.
            for (int nElementIndex = 0; nElementIndex < this.m_oItemsSource.Count; nElementIndex ++ )
            {
                var oItem = this.m_oItemsSource[nElementIndex];
                // 入力項目設定が設定されている場合
                // 編集しているフィールドが対象項目かどうかで判断
                if (oItem.MLFileInputItem != null && oItem.MLFileInputItem == InputItem)
                {
                    nListIndex = nElementIndex;
                    break;
                }
            }
            // If the input has no row, nothing is redrawn.
            if (nListIndex == null) return;

            // 表示対象の行インデックスを算出
            var RowHandle = this.grdCtrl.GetRowHandleByListIndex(
                                          nListIndex.Value);

            // 表示を更新
            if (IsRefreshData)
                this.grdCtrl.RefreshRow(RowHandle);
        }

        /// <summary>
        /// フォーカスをセットします。
        /// </summary>
        public void SetFocus()
        {
            // 帳票プレビュー画面から切り替えた場合にフォーカスが当たらないため
            Manager.Window.ActivePresetDataWindow();
            // Focus is deferred to Loaded priority so it lands after the window activation above
            // has been processed.
            Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Loaded,
                new Action(() =>
                {
                    // フォーカスを当てる
                    Keyboard.Focus(this.popCallKey);
                }));
        }

        /// <summary>
        /// 呼出キーをアクティブにして入力ポップアップを表示する。
        /// </summary>
        public void CallEditor()
        {
            // A second call while the popup is open is ignored, so the page is not moved again.
            if (this.popCallKey.IsPopupOpen)
                return;

            // Moves to the trailing new record before the call key popup opens for it.
            this.ViewModel.PageCommand.Execute(EnumMovePageTarget.New);

            Keyboard.Focus(this.popCallKey);
            this.popCallKey.IsPopupOpen = true;
        }

        /// <summary>
        /// 変更データを確定します。
        /// </summary>
        /// <returns></returns>
        public EnumResult Commit(bool IsMoveNewPage = false)
        {
            // Editors are posted first so the duplicate check below sees the values that were
            // typed, not the last bound ones.
            this.PostEditor();

            string sError = null;
            // 呼出キーの重複チェック
            if (!this.ViewModel.FocusedRecord.DoValidateCallKey(this.ViewModel.PreEditFocusedRecord,
                                                                out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError);
                return EnumResult.Error;
            }

            // The status is captured before CommitStatus so the branch below tests the status the
            // record had while being edited.
            var Status = this.ViewModel.FocusedRecord.Status;
            this.ViewModel.FocusedRecord.CommitStatus();
            if (Status == EnumReserveRecordStatus.New ||
                Status == EnumReserveRecordStatus.NewAndCopy ||
                Status == EnumReserveRecordStatus.Copy)
            {
                if (IsMoveNewPage)
                {
                    // The move to the new record happens only after a copy or a new entry has been
                    // committed, and only when MovePage reports OK does focus return to the call
                    // key.
                    if (this.CanMovePage(EnumMovePageTarget.New))
                    {
                        if (this.MovePage(EnumMovePageTarget.New) == EnumResult.OK)
                            this.SetFocus();
                    }
                }
            }
            // These notifications run on every successful commit so the status display, the
            // reserve count and the command states all match the committed record.
            this.ViewModel.NotifyFocusedRecordStatusChanged();
            this.ViewModel.NotifyReserveCountChanged();
            this.ViewModel.AllCommandCanExecute();

            return EnumResult.OK;
        }

        /// <summary>
        /// 画面切替ができるかどうか
        /// </summary>
        /// <param name="TargetPage"></param>
        /// <returns></returns>
        public bool CanMovePage(EnumMovePageTarget TargetPage)
        {
            // Delegates to the private overload with only the page target set.
            return this.CanMovePage(TargetPage, null);
        }
        /// <summary>
        /// 画面切替ができるかどうか
        /// </summary>
        /// <param name="TargetPageNumber">ページ数</param>
        /// <returns></returns>
        public bool CanMovePage(int TargetPageNumber)
        {
            // TargetPageNumber is 1-based, like the page numbers produced by ParseMovePageNumber.
            return this.CanMovePage(null, TargetPageNumber);
        }

        /// <summary>
        /// 画面切替を行います。
        /// </summary>
        /// <param name="TargetPage"></param>
        public EnumResult MovePage(EnumMovePageTarget TargetPage)
        {
            // Delegates to the private overload, which prompts, validates and rebuilds the grid.
            return this.MovePage(TargetPage, null);
        }
        /// <summary>
        /// 画面切替を行います。
        /// </summary>
        /// <param name="TargetPageNumber">ページ数</param>
        public EnumResult MovePage(int TargetPageNumber)
        {
            // TargetPageNumber is a 1-based page number; the focused index becomes
            // TargetPageNumber - 1.
            return this.MovePage(null, TargetPageNumber);
        }

        /// <summary>
        /// 行から編集情報を取得
        /// </summary>
        /// <param name="RowValue"></param>
        /// <returns></returns>
        public static PresetDataEditorSettings GetRowSetting(object RowValue)
        {
            // Returns null both for a null row and for a row object that is not an editor settings
            // instance.
            if (RowValue == null) return null;
            return RowValue as PresetDataEditorSettings;
        }

        /// <summary>
        /// Detaches the key change handlers so programmatic record swaps are not treated as user
        /// edits. Each call must be matched by EndDataUpdate, which callers do in finally blocks.
        /// </summary>
        public void BeginDataUpdate()
        {
            popCallKey.EditValueChanging -=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);
            popSearchKey.EditValueChanging -=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);
        }

        /// <summary>
        /// Re-attaches without checking; an unmatched call leaves the handlers attached twice, so
        /// each change would be processed twice.
        /// </summary>
        public void EndDataUpdate()
        {
            popCallKey.EditValueChanging +=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);
            popSearchKey.EditValueChanging +=
                new EditValueChangingEventHandler(this.Search_EditValueChanging);
        }

        /// <summary>
        /// 編集画面の表示設定を更新するメソッド
        /// </summary>
        public void UpdateViewFromLayoutSettings()
        {
            // Rebuilds the stored page layout from the live grid columns, keeping any widths
            // already stored under the same column name, then applies the stored widths back to
            // the grid.
            LayoutSettings NewLayout, oldLayout;

            // The old layout's DidFieldValuesChange flag carries over into the new layout object.
            oldLayout = Manager.App.OptionData.PageLayoutSettings;

            NewLayout = new LayoutSettings
            {
                DidFieldValuesChange = oldLayout.DidFieldValuesChange,
            };

            #region 見た目向上のため
            // The edit value column gets a copy of the theme's grid cell style with a fixed
            // background added.
            Style style = new Style(typeof(CellContentPresenter), this.FindResource(new GridRowThemeKeyExtension { ResourceKey = GridRowThemeKeys.CellStyle }) as Style);
            SolidColorBrush backgroundStyle = new SolidColorBrush(Color.FromArgb(255, 192, 255, 255));
            style.Setters.Add(new Setter(Panel.BackgroundProperty, backgroundStyle));
            #endregion

            foreach (var column in this.grdCtrl.Columns)
            {
                var newColumn = new ColumnProperty
                {
                    Name = column.Name,
                    ColumnWidth = column.ActualWidth,
                };

                NewLayout.Columns.Add(newColumn);

                if (oldLayout != null && oldLayout.Columns != null)
                {
                    // A stored width takes priority over the live width; for example, if
                    // colCaption is 80 wide on screen and 120 is stored, the new entry keeps 120
                    // and the column is later resized to 120.
                    var ColumnInfo = oldLayout.Columns.Where(oldColumn => oldColumn.Name == newColumn.Name);
                    if (ColumnInfo != null && ColumnInfo.Any())
                    {
                        newColumn.ColumnWidth = ColumnInfo.First().ColumnWidth;
                    }
                }

                if (column.Name == "colEditValue")
                {
                    column.CellStyle = style;
                }
            }

            // The new layout replaces the old one, so column names not present in the grid are
            // dropped from the stored layout.
            Manager.App.OptionData.PageLayoutSettings = NewLayout;

            foreach (var gridColumn in this.grdCtrl.Columns)
            {
                var columns = NewLayout.Columns.Where(column => column.Name == gridColumn.Name);
                if (columns != null || columns.Any())
                {
                    // Widths of zero or less are skipped, because a non-positive width would hide
                    // the column.
                    Double columnWidth = columns.First().ColumnWidth;
                    //width<0だと赤枠の列が非表示なります
                    if (0 < columnWidth)
                    {
                        gridColumn.Width = columnWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the given input as failed in both the record and its grid row, focuses that row's
        /// editor and redraws.
        /// </summary>
        public void DoInputCheckError(Input oInput, ReserveRecord oRecord,
                                  int nReserveRecordIndex, bool bMovePage)
        {
            if (oInput == null || oRecord == null) return;
            if (this.m_oItemsSource == null) return;

            // nReserveRecordIndex is passed to MovePage as a page number, so 0 never causes a
            // move.
            if (bMovePage && nReserveRecordIndex > 0)
            {
                // 対象ページに移動
                Manager.Preset.DataPageView.MovePage(nReserveRecordIndex);
            }

            // 対象の行設定を取得
            PresetDataEditorSettings oTargetRowSetting = null;
            // Flags are reset only for rows checked before the match; rows after the matching row
            // keep their previous flag because the loop stops there.
            foreach (PresetDataEditorSettings oSetting in this.m_oItemsSource)
            {
                // ここでHasInputErrorを初期化しておく(面倒くさいので)
                oSetting.HasInputError = "0";

                // Only input rows match, and the match is made by ObjectID rather than by
                // reference.
                if (oSetting.InputFieldType == EnumInputFieldType.Input &&
                    oSetting.MLFileInputItem != null &&
                    oSetting.MLFileInputItem.ObjectID == oInput.ObjectID)
                {
                    oTargetRowSetting = oSetting;
                    break;
                }
            }
            // If the input has no visible row, neither the record nor the grid is changed.
            if (oTargetRowSetting == null) return;

            // 対象行の入力エラー設定値を更新
            if (Manager.File.PresetDataFieldSettings != null)
            {
                // A result of -1 means the input has no slot in the record's value list.
                var nInputValueIndex = Manager.File.PresetDataFieldSettings.FieldInformations.
                                               GetInputValueIndex(oInput.ObjectID);
                if ((nInputValueIndex != -1) &&
                    (oRecord.HasInputErrors.Count > nInputValueIndex))
                {
                    oRecord.HasInputErrors[nInputValueIndex] = "1";
                }
                // HasInputErrorsがInputValue番目までしか存在していない。そのためそれ対策
                for(int nIndex = 0; (nIndex < oRecord.HasInputErrors.Count) && nIndex < nInputValueIndex; nIndex ++)
                {
                    oRecord.HasInputErrors[nIndex] = "0";
                }
            }
            oTargetRowSetting.HasInputError = "1";

            // 対象の行セルにフォーカスする
            this.SetFocus(oTargetRowSetting, true);

            // 再描画する
            this.RefreshEditor(true);
        }

        /// <summary>
        /// Clears every error flag on both the grid rows and the record, then redraws without
        /// opening an editor.
        /// </summary>
        public void ClearInputCheckError(ReserveRecord oRecord)
        {
            if (oRecord == null) return;
            if (this.m_oItemsSource == null) return;

            // 対象の行設定を取得
            foreach (PresetDataEditorSettings oSetting in this.m_oItemsSource)
            {
                oSetting.HasInputError = "0";
            }

            // HasInputErrorも初期化
            for (int nInputValueIdx = 0; nInputValueIdx < oRecord.HasInputErrors.Count; nInputValueIdx++)
            {
                oRecord.HasInputErrors[nInputValueIdx] = "0";
            }

            // 再描画する
            this.RefreshEditor();
        }

        /// <summary>
        /// 列幅の変更イベントを登録します。
        /// </summary>
        private void AddCollumnWidthChangedEvent()
        {
            // Listens to ActualHeaderWidth on each column present at construction;
            // OnColumnSizeChanged stores the new width. The listeners are never removed.
            var oDescriptor = DependencyPropertyDescriptor.FromProperty(BaseColumn.ActualHeaderWidthProperty, typeof(GridColumn));
            foreach (GridColumn oColumn in this.grdCtrl.Columns)
            {
                // A value-changed hook is needed because the grid raises no per-column width event
                // that is used here.
                oDescriptor.AddValueChanged(oColumn, new EventHandler(this.OnColumnSizeChanged));
            }
        }

        /// <summary>
        /// 編集設定に応じてフォーカスをセットします。
        /// </summary>
        private void SetFocus(PresetDataEditorSettings ActiveEditorSettings, bool bShowEditor = false)
        {
            // Picks the focus target by editor type. A null settings value or a call key type
            // focuses the call key popup; a search key type focuses the search key popup. The
            // quantity types focus their matching row, and any other type focuses the row for its
            // field or, failing that, the first row.
            var oFieldInfo = ActiveEditorSettings != null ? ActiveEditorSettings.FieldInformation : null;

            // 呼出キー
            if (ActiveEditorSettings == null || ActiveEditorSettings.EditorType == EnumEditorType.CallKey)
            {
                // Setting the row handle to int.MinValue leaves the grid without a focused data
                // row; the focused-row handler ignores this non-data handle.
                Keyboard.Focus(this.popCallKey);
                this.grdView.CloseEditor();
                this.grdView.ClearSelection();
                this.grdView.FocusedRowHandle = int.MinValue;
                return;
            }

            // 検索キー
            if (ActiveEditorSettings.EditorType == EnumEditorType.SearchKey)
            {
                Keyboard.Focus(this.popSearchKey);
                this.grdView.CloseEditor();
                this.grdView.ClearSelection();
                this.grdView.FocusedRowHandle = int.MinValue;
                return;
            }

            // For the quantity types, when no matching row exists, the else-if chain ends and
            // focus is left where it was.
            if (ActiveEditorSettings.EditorType == EnumEditorType.CutQuantity)
            {
                // カット枚数
                if (this.m_oItemsSource != null)
                {
                    var oItems = this.m_oItemsSource.Where(oItem => oItem.FieldInformation != null &&
                                                                    oItem.FieldInformation.IsCutQuantityField);
                    if (oItems != null && oItems.Count() > 0)
                    {
                        Keyboard.Focus(this.grdView);
                        // The grid is focused before the row is chosen so the editor opened by
                        // ShowGridEditor belongs to the grid.
                        this.grdView.SetGridFocus(oItems.First());
                        this.ShowGridEditor();
                        return;
                    }
                }
            }
            else if (ActiveEditorSettings.EditorType == EnumEditorType.PrintQuantity)
            {
                // 発行枚数
                if (this.m_oItemsSource != null)
                {
                    var oItems = this.m_oItemsSource.Where(oItem => oItem.FieldInformation != null &&
                                                                    oItem.FieldInformation.IsPrintQuantityField);
                    if (oItems != null && oItems.Count() > 0)
                    {
                        Keyboard.Focus(this.grdView);
                        this.grdView.SetGridFocus(oItems.First());
                        this.ShowGridEditor();
                        return;
                    }
                }
            }
            else if (oFieldInfo != null && oFieldInfo.IsInputOrPrintQuantityField)
            {
                // 入力項目
                var oItems = this.m_oItemsSource.Where(oItem => oItem.FieldInformation != null &&
                                                                oItem.FieldInformation.ObjectID == oFieldInfo.ObjectID);
                if (oItems != null && oItems.Count() > 0)
                {
                    Keyboard.Focus(this.grdView);
                    this.grdView.SetGridFocus(oItems.First());
                    // Only this branch passes bShowEditor through; the other grid branches never
                    // open the editor.
                    this.ShowGridEditor(bShowEditor);
                    return;
                }
            }
            else if (this.m_oItemsSource != null && this.m_oItemsSource.Count() > 0)
            {
                Keyboard.Focus(this.grdView);
                this.grdView.SetGridFocus(this.m_oItemsSource.First());
                this.ShowGridEditor();
                return;
            }
        }

        /// <summary>
        /// フォーカス列を再設定し、必要ならエディターを表示します。
        /// </summary>
        private void ShowGridEditor(bool bShowEditor = false)
        {
            // Sets FocusedColumn to null and back to the same column, which raises a column change
            // for the current row before the optional ShowEditor.
            var oFocusedColumn = this.grdView.FocusedColumn;
            this.grdView.FocusedColumn = null;
            this.grdView.FocusedColumn = oFocusedColumn;
            if (bShowEditor)
            {
                this.grdView.ShowEditor();
            }
        }

        private void SetCallKeySearchKeyBinding()
        {
            // Clears existing bindings first so that repeated activations replace the bindings
            // instead of adding to them.
            this.ClearCallKeySearchKeyBinding();

            // The path goes through FocusedRecord, so the popup follows whichever record becomes
            // focused; the Explicit trigger means text reaches the record only through
            // UpdateSource.
            var oCallKeyBinding = new Binding
            {
                Source = this.ViewModel,
                Path = new PropertyPath("FocusedRecord.CallKey"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
            };
            this.popCallKey.SetBinding(BaseEdit.EditValueProperty, oCallKeyBinding);

            var oSearchKeyBinding = new Binding
            {
                Source = this.ViewModel,
                Path = new PropertyPath("FocusedRecord.SearchKey"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
            };
            this.popSearchKey.SetBinding(BaseEdit.EditValueProperty, oSearchKeyBinding);
        }

        private void ClearCallKeySearchKeyBinding()
        {
            // Clears a binding only when one is present on the property.
            if (BindingOperations.IsDataBound(this.popCallKey, BaseEdit.EditValueProperty))
                BindingOperations.ClearBinding(this.popCallKey, BaseEdit.EditValueProperty);
            if (BindingOperations.IsDataBound(this.popSearchKey, BaseEdit.EditValueProperty))
                BindingOperations.ClearBinding(this.popSearchKey, BaseEdit.EditValueProperty);
        }

        /// <summary>
        /// Maps a sender to its popup and search type. For any other sender it returns false, with
        /// a null editor and a CallKey placeholder type that callers do not use.
        /// </summary>
        private bool TryParseSearchControl(object sender, out CustomPopupBase oEditor,
                                           out SearchViewModel.EnumSearchType eSearchType)
        {
            if (sender == this.popCallKey)
            {
                oEditor = this.popCallKey;
                eSearchType = SearchViewModel.EnumSearchType.CallKey;
                return true;
            }
            if (sender == this.popSearchKey)
            {
                oEditor = this.popSearchKey;
                eSearchType = SearchViewModel.EnumSearchType.SearchKey;
                return true;
            }
            oEditor = null;
            eSearchType = SearchViewModel.EnumSearchType.CallKey;
            return false;
        }

        /// <summary>
        /// 検索結果のレコードを呼び出します。
        /// </summary>
        private void CallRecordFromSearch(SearchViewModel oSearchViewModel)
        {
            // Replaces the focused record with a copy of the record picked in a search. Data
            // updates are suspended so the bound key values changing here are not handled as typed
            // edits.
            try
            {
                this.BeginDataUpdate();

                var oSelectedRecord = oSearchViewModel.SelectedItem as ReserveRecord;
                if (oSelectedRecord == null) return;

                var oFocusedRecord = this.ViewModel.FocusedRecord;
                if (oFocusedRecord == null) return;

                // A clone is used so later edits do not alter the master record shown in the
                // search list.
                var oNewRecord = oSelectedRecord.Clone() as ReserveRecord;

                // データソースの値を置き換える
                string sCurrentFilePath = Manager.File.FilePath;
                // The current ML file is switched to the cloned record's file so the field
                // settings and variables used in the replacement belong to that file; the finally
                // block restores the previous file even if the replacement throws.
                try
                {
                    Manager.File.ChangeCurrentMLFile(oNewRecord.MLFilePath);
                    var oFieldSettings = Manager.File.PresetDataFieldSettings;
                    var oReplaceInfo = Manager.Preset.GetDataSourceValueReplaceInfo();
                    ArrayOfVariable oVariables = Manager.File.MLFile != null ? Manager.File.MLFile.Variables : null;
                    ArrayOfVariable oGlobalVariables = Manager.File.GlobalFile != null ? Manager.File.GlobalFile.Variables : null;
                    Manager.Input.ReplaceDataSourceValue(this.ViewModel.FocusedRecordIndex.Value, oFieldSettings,
                                                         oNewRecord.InputValues, oReplaceInfo, true, true,
                                                         oVariables, oGlobalVariables);
                }
                finally
                {
                    Manager.File.ChangeCurrentMLFile(sCurrentFilePath);
                }

                // The rollback copy is taken only before the first edit, so it keeps the state
                // from before editing began.
                if (!oFocusedRecord.IsStatusEditing)
                    this.ViewModel.CopyFocusedRecordToRollback();

                switch (oFocusedRecord.Status)
                {
                    // A new record filled from search becomes NewAndCopy, and a fresh New record
                    // is appended below MaxRecordCount, so there is still an empty record to move
                    // to.
                    case EnumReserveRecordStatus.New:
                        oNewRecord.Status = EnumReserveRecordStatus.NewAndCopy;
                        this.ViewModel.ReserveRecords[this.ViewModel.FocusedRecordIndex.Value] = oNewRecord;
                        this.SetDataSource();
                        this.RefreshEditor();
                        // 新規レコードを追加
                        if (this.ViewModel.ReserveRecords.Count < PresetRecordBase.MaxRecordCount)
                        {
                            this.ViewModel.ReserveRecords.Add(new ReserveRecord { Status = EnumReserveRecordStatus.New });
                        }
                        // Focus is deferred until the rebuilt grid is loaded; MoveFocusedRow(0)
                        // goes to the first row, in the value column, without opening the editor.
                        Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Loaded,
                            new Action(() =>
                            {
                                Keyboard.Focus(this.grdCtrl);
                                this.grdView.FocusedColumn = this.colInputValue;
                                this.grdView.MoveFocusedRow(0);
                                this.ShowGridEditor();
                            }));
                        break;

                    case EnumReserveRecordStatus.NewAndCopy:
                    case EnumReserveRecordStatus.Copy:
                        // An already copied record keeps its status when its values are replaced
                        // again.
                        oNewRecord.Status = oFocusedRecord.Status;
                        this.ViewModel.ReserveRecords[this.ViewModel.FocusedRecordIndex.Value] = oNewRecord;
                        this.SetDataSource();
                        this.RefreshEditor();
                        Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Loaded,
                            new Action(() =>
                            {
                                Keyboard.Focus(this.grdCtrl);
                                this.grdView.FocusedColumn = this.colInputValue;
                                this.grdView.MoveFocusedRow(0);
                                this.ShowGridEditor();
                            }));
                        break;

                    case EnumReserveRecordStatus.Reserved:
                    case EnumReserveRecordStatus.Import:
                    case EnumReserveRecordStatus.ReservedModified:
                        // A stored or imported record becomes ReservedModified. Statuses not
                        // listed leave the focused record in place, although the status
                        // notifications below still run.
                        oNewRecord.Status = EnumReserveRecordStatus.ReservedModified;
                        this.ViewModel.ReserveRecords[this.ViewModel.FocusedRecordIndex.Value] = oNewRecord;
                        this.SetDataSource();
                        this.RefreshEditor();
                        Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Loaded,
                            new Action(() =>
                            {
                                Keyboard.Focus(this.grdCtrl);
                                this.grdView.FocusedColumn = this.colInputValue;
                                this.grdView.MoveFocusedRow(0);
                                this.ShowGridEditor();
                            }));
                        break;
                }
            }
            finally
            {
                // The search view model is disposed here even when the method returned early.
                if (oSearchViewModel != null)
                {
                    oSearchViewModel.Dispose();
                    oSearchViewModel = null;
                }
                this.ViewModel.NotifyFocusedRecordStatusChanged();
                this.ViewModel.NotifyReserveCountChanged();
                this.ViewModel.AllCommandCanExecute();
                // The preview is told about the change only when a preview manager exists.
                if (Manager.Preview != null)
                    Manager.Preview.OnModifyPresetData();
                this.EndDataUpdate();
            }
        }

        /// <summary>
        /// グリッドのデータソースを設定します。
        /// </summary>
        public void SetDataSource()
        {
            // The current ML file is switched to the focused record's file and stays switched, so
            // later field lookups use that file.
            Manager.File.ChangeCurrentMLFile(this.ViewModel.FocusedRecordMLFilePath);
            var oFieldSettings = Manager.File.PresetDataFieldSettings;
            var oRecord = this.ViewModel.FocusedRecord;

            // A new list is built each time; rows from the previous list are no longer shown, so
            // their settings are matched by ObjectID when restoring focus.
            this.m_oItemsSource = new List<PresetDataEditorSettings>();

            // With no focused record or no field settings, the keys are tagged without field
            // information and the grid receives an empty list.
            if (oRecord == null || oFieldSettings == null)
            {
                this.popCallKey.Tag = new PresetDataEditorSettings(EnumEditorType.CallKey, null);
                this.popSearchKey.Tag = new PresetDataEditorSettings(EnumEditorType.SearchKey, null);
                try
                {
                    this.m_bIsRefreshingGridData = true;
                    this.grdCtrl.ItemsSource = this.m_oItemsSource;
                }
                finally
                {
                    this.m_bIsRefreshingGridData = false;
                }
                return;
            }

            this.popCallKey.Tag = new PresetDataEditorSettings(EnumEditorType.CallKey,
                                                               oFieldSettings.FieldInformations.GetCallKey());
            this.popSearchKey.Tag = new PresetDataEditorSettings(EnumEditorType.SearchKey, null);

            // 入力項目
            Manager.Input.UpdateInputSettings();
            // Input settings are refreshed first so the ordered list below reflects the current
            // file; rows follow InputOrder.
            var oInputItems = Manager.Input.GetInputItems(EnumGetInputItemsMask.All)
                                           .OrderBy(oItem => oItem.InputOrder);
            if (oInputItems != null)
            {
                foreach (var oInputItem in oInputItems)
                {
                    var oFieldInfo = oFieldSettings.FieldInformations.GetFieldInformation(oInputItem.ObjectID);
                    // Hidden fields get no row, so a row's index in the list differs from its
                    // input index whenever some fields are hidden.
                    if (oFieldInfo.IsVisible)
                    {
                        // Print-number inputs get the PrintQuantity type, so SetFocus can target
                        // them as the print quantity row.
                        var eEditorType = oInputItem.IsPrintNumber ? EnumEditorType.PrintQuantity : EnumEditorType.InputValue;
                        this.m_oItemsSource.Add(new PresetDataEditorSettings(eEditorType, oFieldInfo, oInputItem,
                                                                             EnumInputFieldType.Input));
                    }
                }
            }

            // 入力エラー状態を反映
            if (oRecord != null)
            {
                // Error flags are copied by row position; HasInputErrors needs at least as many
                // entries as there are visible input rows.
                for (int nIndex = 0; nIndex < this.m_oItemsSource.Count; nIndex++)
                {
                    this.m_oItemsSource[nIndex].HasInputError = oRecord.HasInputErrors[nIndex];
                }
            }

            // カット枚数
            this.m_oItemsSource.Add(new PresetDataEditorSettings(EnumEditorType.CutQuantity,
                                                                 oFieldSettings.FieldInformations.GetCutQuantity()));

            if (oInputItems != null)
            {
                // Builds a style for the value column from a copy of the theme's cell style, with
                // triggers for the selected state and for an input error.
                Style oCellStyle = new Style(typeof(CellContentPresenter),
                    this.FindResource(new GridRowThemeKeyExtension { ResourceKey = GridRowThemeKeys.CellStyle }) as Style);

                // 入力エラー時の背景色・文字色
                var oErrorBackgroundTrigger = new DataTrigger();
                var oErrorForegroundTrigger = new DataTrigger();
                var oErrorBinding = new Binding();
                oErrorBinding.Path = new PropertyPath("Data.HasInputError");
                oErrorBinding.Converter = new InputCheckErrorToBoolean();
                oErrorBackgroundTrigger.Binding = oErrorBinding;
                // Both error triggers share one binding that runs HasInputError through
                // InputCheckErrorToBoolean.
                oErrorBackgroundTrigger.Value = "True";
                oErrorForegroundTrigger.Binding = oErrorBinding;
                oErrorForegroundTrigger.Value = "True";

                var oErrorBackgroundSetter = new Setter();
                oErrorBackgroundSetter.Property = Control.BackgroundProperty;
                oErrorBackgroundSetter.Value = new SolidColorBrush(Color.FromArgb(255, 255, 255, 192));
                oErrorBackgroundTrigger.Setters.Add(oErrorBackgroundSetter);

                var oErrorForegroundSetter = new Setter();
                oErrorForegroundSetter.Property = Control.ForegroundProperty;
                oErrorForegroundSetter.Value = Brushes.Red;
                oErrorForegroundTrigger.Setters.Add(oErrorForegroundSetter);

                // 選択行の背景色
                var oSelectedTrigger = new DataTrigger();
                var oSelectedBinding = new Binding();
                oSelectedBinding.Path = new PropertyPath("RowData.IsSelected");
                oSelectedTrigger.Binding = oSelectedBinding;
                oSelectedTrigger.Value = "True";

                var oSelectedBackgroundSetter = new Setter();
                oSelectedBackgroundSetter.Property = Control.BackgroundProperty;
                oSelectedBackgroundSetter.Value = new SolidColorBrush(Color.FromArgb(255, 240, 248, 253));
                oSelectedTrigger.Setters.Add(oSelectedBackgroundSetter);

                // The selection trigger is added first; WPF gives precedence to later triggers
                // that set the same property, so a cell in error keeps the error background while
                // selected.
                oCellStyle.Triggers.Add(oSelectedTrigger);
                oCellStyle.Triggers.Add(oErrorBackgroundTrigger);
                oCellStyle.Triggers.Add(oErrorForegroundTrigger);

                foreach (GridColumn oColumn in this.grdCtrl.Columns)
                {
                    if (oColumn.Name == "colInputValue")
                    {
                        oColumn.CellStyle = oCellStyle;
                    }
                }
            }

            try
            {
                // The flag stops the focus handlers from recording a row while ItemsSource is
                // replaced.
                this.m_bIsRefreshingGridData = true;
                this.grdCtrl.ItemsSource = this.m_oItemsSource;
            }
            finally
            {
                this.m_bIsRefreshingGridData = false;
            }
        }

        private void ClearDataSource()
        {
            // Clears the Tags so a stale settings object cannot be read from the popups after
            // deactivation.
            this.popCallKey.Tag = null;
            this.popSearchKey.Tag = null;
            this.grdCtrl.ItemsSource = null;
            if (this.m_oItemsSource != null)
                this.m_oItemsSource.Clear();
        }

        /// <summary>
        /// 移動先のページ番号を取得します。
        /// </summary>
        private bool ParseMovePageNumber(EnumMovePageTarget TargetPage, out int TargetPageNumber)
        {
            // Resolves a named target to a 1-based page number. For example, with focused record
            // number 5, Previous gives 4 and Next gives 6. Last gives ReserveCount, New gives
            // ReserveRecords.Count, the trailing new record. A false result leaves -1.
            TargetPageNumber = -1;
            switch (TargetPage)
            {
                case EnumMovePageTarget.Top:
                    TargetPageNumber = 1;
                    return true;
                case EnumMovePageTarget.Previous:
                    // Previous and Next need a focused record number; without one the move is
                    // refused.
                    if (!this.ViewModel.FocusedRecordNumber.HasValue) return false;
                    TargetPageNumber = this.ViewModel.FocusedRecordNumber.Value - 1;
                    return true;
                case EnumMovePageTarget.Next:
                    if (!this.ViewModel.FocusedRecordNumber.HasValue) return false;
                    TargetPageNumber = this.ViewModel.FocusedRecordNumber.Value + 1;
                    return true;
                case EnumMovePageTarget.Last:
                    TargetPageNumber = this.ViewModel.ReserveCount;
                    return true;
                case EnumMovePageTarget.New:
                    // New is refused when the list holds no new record.
                    if (!this.ViewModel.HasNewRecord) return false;
                    TargetPageNumber = this.ViewModel.ReserveRecords.Count;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts the target to a 0-based index and checks it against the focused index and the
        /// upper bound.
        /// </summary>
        private bool CanMovePage(EnumMovePageTarget? TargetPage, int? TargetPageNumber)
        {
            int nTargetIndex;
            if (TargetPage.HasValue)
            {
                int nPageNumber;
                if (!this.ParseMovePageNumber(TargetPage.Value, out nPageNumber))
                    return false;
                nTargetIndex = nPageNumber - 1;
            }
            else if (TargetPageNumber.HasValue)
            {
                nTargetIndex = TargetPageNumber.Value - 1;
            }
            else
            {
                return false;
            }

            int nMaxIndex;
            // A New target may reach the last element of ReserveRecords. Otherwise the bound is
            // ReserveCount when a new record exists, so index ReserveCount is that record, and
            // ReserveCount - 1 when none exists.
            if (TargetPage.HasValue && TargetPage.Value == EnumMovePageTarget.New)
                nMaxIndex = this.ViewModel.ReserveRecords.Count - 1;
            else if (this.ViewModel.HasNewRecord)
                nMaxIndex = this.ViewModel.ReserveCount;
            else
                nMaxIndex = this.ViewModel.ReserveCount - 1;

            // 現在のページ
            if (nTargetIndex == this.ViewModel.FocusedRecordIndex)
                return false;

            // Moving to the page already focused is refused, as is any index outside 0 to
            // nMaxIndex.
            if (nTargetIndex < 0 || nMaxIndex < nTargetIndex)
                return false;

            // Next may not land on the bound itself. For example, with 3 reserved records plus a
            // new one the bound is 3, and Next from page 3 (index 2) gives index 3, which is
            // refused, while MovePage(4) is allowed.
            if (TargetPage == EnumMovePageTarget.Next)
            {
                if (nTargetIndex < 0 || nMaxIndex == nTargetIndex)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Moves to another page after asking about pending edits. The finally block always
        /// rebuilds and refreshes the grid and notifies the preview, even when the move is
        /// cancelled or refused.
        /// </summary>
        private EnumResult MovePage(EnumMovePageTarget? TargetPage, int? TargetPageNumber)
        {
            try
            {
                this.BeginDataUpdate();

                // 編集中なら確認
                if (this.ViewModel.FocusedRecord.IsStatusEditing)
                {
                    // Cancel, or a status that has no prompt, stops the move; a No answer rolls
                    // the record back and the move continues.
                    var eResult = this.ShowUpdateEditingPrompt();
                    if (eResult != EnumResult.OK)
                        return eResult;
                }

                int nTargetPageNumber = 0;
                if (TargetPage.HasValue)
                {
                    // Validation happens after the prompt, because a commit or rollback can change
                    // the record counts the check depends on.
                    if (!this.CanMovePage(TargetPage.Value))
                        return EnumResult.Error;
                    if (!this.ParseMovePageNumber(TargetPage.Value, out nTargetPageNumber))
                        return EnumResult.Error;
                }
                else if (TargetPageNumber.HasValue)
                {
                    if (!this.CanMovePage(TargetPageNumber.Value))
                        return EnumResult.Error;
                    nTargetPageNumber = TargetPageNumber.Value;
                }
                else
                {
                    return EnumResult.Error;
                }

                // The view model index is 0-based, while the page numbers are 1-based.
                this.ViewModel.FocusedRecordIndex = nTargetPageNumber - 1;
                return EnumResult.OK;
            }
            finally
            {
                this.SetDataSource();
                this.RefreshEditor();
                this.ViewModel.AllCommandCanExecute();
                if (Manager.Preview != null)
                    Manager.Preview.OnMovePresetPage();
                this.EndDataUpdate();
            }
        }

        /// <summary>
        /// 編集中のレコードを確定するか確認します。
        /// </summary>
        private EnumResult ShowUpdateEditingPrompt()
        {
            // Asks whether to commit the edited record, with wording that depends on whether the
            // record is new or stored.
            string sMessage = string.Empty;
            switch (this.ViewModel.FocusedRecord.Status)
            {
                case EnumReserveRecordStatus.NewAndCopy:
                case EnumReserveRecordStatus.Copy:
                    sMessage = PresetMessageBoxText.CommitNewReservationRecordPrompt;
                    break;
                case EnumReserveRecordStatus.ReservedModified:
                    sMessage = PresetMessageBoxText.CommitExistedReservationRecordPrompt;
                    break;
                // Editing statuses without a prompt return Error, which blocks the page move.
                default:
                    return EnumResult.Error;
            }

            // Yes is the default button.
            var eAnswer = MessageBoxBase.ShowQuestionLevelMessage(sMessage, MessageBoxButton.YesNoCancel,
                                                                  MessageBoxResult.Yes);
            switch (eAnswer)
            {
                case MessageBoxResult.Cancel:
                    return EnumResult.Cancel;
                case MessageBoxResult.Yes:
                    // Yes commits without moving to the new record; a failed call key check
                    // returns Error and blocks the move.
                    return this.Commit(false);
                case MessageBoxResult.No:
                    // No closes the grid editor before the rollback so the pending cell value is
                    // not posted back into the restored record.
                    this.grdView.HideEditor();
                    this.ViewModel.RollbackFocusedRecord();
                    return EnumResult.OK;
                default:
                    // YesNoCancel yields only the three handled answers, so any other result is
                    // treated as impossible.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 一覧で編集中のセルのエディタ（編集中でなければ null）
        /// </summary>
        private TextEdit ActiveEditor
        {
            // Also null when the active editor is not a TextEdit, such as a popup-based cell
            // editor.
            get { return this.grdView.ActiveEditor as TextEdit; }
        }

        /// <summary>
        /// キー入力でセルを移動するかどうか
        /// </summary>
        private bool BeforeMovingCell(Key eKey, TextEdit oEditor)
        {
            // Decides whether a key will take focus out of the current cell. Return and Tab do so
            // with no modifier or with Shift, and Up and Down do so only with no modifier.
            if (oEditor == null) return false;

            if (eKey == Key.Return || eKey == Key.Tab)
            {
                return Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers == ModifierKeys.Shift;
            }
            if (eKey == Key.Up || eKey == Key.Down)
            {
                return Keyboard.Modifiers == ModifierKeys.None;
            }
            if (eKey == Key.Right)
            {
                // With no modifier, Right leaves the cell when the caret is at the end or the
                // whole text is selected; for "abc", a caret index of 3 qualifies.
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == oEditor.Text.Length ||
                           oEditor.SelectionLength == oEditor.Text.Length;
                }
                // With Shift or Ctrl but no Alt, Right leaves only when the caret is at the end.
                if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    return oEditor.CaretIndex == oEditor.Text.Length;
                }
            }
            if (eKey == Key.Left)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == 0 ||
                           oEditor.SelectionLength == oEditor.Text.Length;
                }
                // With Shift or Ctrl but no Alt, Left leaves only with the caret at 0 and nothing
                // selected.
                if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    return oEditor.CaretIndex == 0 && oEditor.SelectionLength == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 入力値をチェックします。
        /// </summary>
        private bool CheckingInputValue(Key eKey, bool bIsKey, out string sError)
        {
            // Validates the focused cell and returns true whenever no check applies: the row has
            // no input item, checking is turned off in the print settings, the key would not leave
            // the cell, or there is no focused record.
            sError = string.Empty;

            var oRowSetting = GetRowSetting(this.grdView.FocusedRow);
            var oInputItem = oRowSetting != null ? oRowSetting.MLFileInputItem : null;
            if (oInputItem == null) return true;

            if (!Manager.Input.GetPrintOperationSettings().InputOperationSettings.IsInputCheck)
                return true;

            // The key filter applies only when bIsKey is true, so the popup-close path always runs
            // the check.
            if (bIsKey && !this.BeforeMovingCell(eKey, this.ActiveEditor))
                return true;

            var oRecord = this.ViewModel.FocusedRecord;
            if (oRecord == null) return true;

            // The value is read from the live editor, so text that has not been posted is what
            // gets checked.
            var oEditValue = this.grdView.ActiveEditor.EditValue;
            string sValue = oEditValue != null ? oEditValue.ToString() : string.Empty;

            DateTime dtBaseDate, dtNow;
            Manager.Date.GetDateTimeForBaseDateAndNow(out dtBaseDate, out dtNow);

            string sConvertedValue = null;
            bool bResult = Manager.Input.CheckInputData(sValue, oInputItem, Manager.File.MLFile, Manager.File.GlobalFile,
                                                        Manager.File.PresetDataFieldSettings, oRecord.InputValues,
                                                        dtBaseDate, 0, out sError, out sConvertedValue);
            // "1" marks an error and "0" a pass, the same encoding used in HasInputErrors and
            // HasInputError.
            string sHasInputError = bResult ? "0" : "1";

            var oFieldSettings = Manager.File.PresetDataFieldSettings;
            if (oFieldSettings != null)
            {
                int nInputValueIndex = oFieldSettings.FieldInformations.GetInputValueIndex(oInputItem.ObjectID);
                // The record's flag is written only when the input has a slot within the current
                // list.
                if (nInputValueIndex != -1 && oRecord.HasInputErrors.Count > nInputValueIndex)
                {
                    oRecord.HasInputErrors[nInputValueIndex] = sHasInputError;
                }
            }

            string sOldHasInputError = oRowSetting.HasInputError;
            oRowSetting.HasInputError = sHasInputError;

            // エラー状態が変わったら再描画
            if (!sOldHasInputError.Equals(oRowSetting.HasInputError))
            {
                this.RefreshEditor(true);
            }
            return bResult;
        }

        /// <summary>
        /// Caption cells are read-only; a write request throws.
        /// </summary>
        private void GetUnboundCaptionColumn(FieldInformation oFieldInformation, GridColumnDataEventArgs e)
        {
            if (e.IsSetData) throw new InvalidOperationException();

            var oCaption = new StringBuilder(oFieldInformation.Name);
            if (oFieldInformation.IsSearchKey)
            {
                // Fields that serve as the search key get a suffix taken from the page's string
                // resources.
                oCaption.Append(base.GetString("RowItemSearchKey.Suffix"));
            }
            e.Value = oCaption.ToString();
        }

        /// <summary>
        /// Produces the value cell for a row, with an empty value when there is no focused record.
        /// </summary>
        private void GetUnboundInputValueColumn(FieldInformation oFieldInformation, GridColumnDataEventArgs e)
        {
            if (e.IsSetData) throw new InvalidOperationException();

            var oRecord = this.ViewModel.FocusedRecord;
            if (oRecord == null)
            {
                e.Value = string.Empty;
                return;
            }
            // The call key row shows nothing, because the call key is edited in its own popup.
            if (oFieldInformation.IsCallKeyField)
            {
                e.Value = string.Empty;
                return;
            }
            if (oFieldInformation.IsCutQuantityField)
            {
                e.Value = oRecord.CutQuantity;
                return;
            }

            // InputValuesIndex maps the field to its slot in the record, and out-of-range indexes
            // show an empty cell.
            int nIndex = oFieldInformation.InputValuesIndex;
            if (nIndex < 0 || oRecord.InputValues.Count <= nIndex)
            {
                e.Value = string.Empty;
                return;
            }
            e.Value = oRecord.InputValues[nIndex];
        }

        /// <summary>
        /// Writes an edited value cell back into the focused record, mirroring the reads in
        /// GetUnboundInputValueColumn; call key rows and out-of-range indexes are ignored.
        /// </summary>
        private void SetUnboundInputValueColumn(FieldInformation oFieldInformation, GridColumnDataEventArgs e)
        {
            if (e.IsGetData) throw new InvalidOperationException();

            var oRecord = this.ViewModel.FocusedRecord;
            if (oRecord == null) return;
            if (oFieldInformation.IsCallKeyField) return;

            if (oFieldInformation.IsCutQuantityField)
            {
                // Values that are not strings become null through the as cast.
                oRecord.CutQuantity = e.Value as string;
                return;
            }

            int nIndex = oFieldInformation.InputValuesIndex;
            if (nIndex < 0 || oRecord.InputValues.Count <= nIndex) return;

            oRecord.InputValues[nIndex] = e.Value as string;
        }

        /// <summary>
        /// Computes the display text shown next to an input, based on the input's current value.
        /// </summary>
        private void GetUnboundInputEditValueColumn(FieldInformation oFieldInformation, Input oInputItem,
                                                    GridColumnDataEventArgs e)
        {
            if (e.IsSetData) throw new InvalidOperationException();

            var oRecord = this.ViewModel.FocusedRecord;
            if (oRecord == null)
            {
                e.Value = string.Empty;
                return;
            }
            // For non-input fields, and for records with New status, e.Value is left unset.
            if (!oFieldInformation.IsInputOrPrintQuantityField) return;
            if (this.ViewModel.FocusedRecord == null || this.ViewModel.FocusedRecord.IsStatusNew) return;

            // Inputs whose display type is None show an empty cell.
            if (oInputItem.EditDisplayType == EnumEditDisplayType.None)
            {
                e.Value = string.Empty;
                return;
            }

            int nIndex = oFieldInformation.InputValuesIndex;
            if (nIndex < 0 || oRecord.InputValues.Count <= nIndex)
            {
                e.Value = string.Empty;
                return;
            }

            string sValue = oRecord.InputValues[nIndex];
            DateTime dtBaseDate, dtNow;
            Manager.Date.GetDateTimeForBaseDateAndNow(out dtBaseDate, out dtNow);
            // The text is produced from the stored value, the current files and the base date from
            // the date manager.
            e.Value = Manager.Input.GetEditDisplayText(Manager.File.MLEdit, sValue, oInputItem, Manager.File.FilePath,
                                                       Manager.File.MLFile, Manager.File.GlobalFile,
                                                       Manager.File.PresetDataFieldSettings, oRecord.InputValues,
                                                       dtBaseDate);
        }

        /// <summary>
        /// Runs on both focus gain and focus loss for the two key popups and the grid, and records
        /// the sender as the last focused element in either case.
        /// </summary>
        private void PresetDataPageView_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any focus move cancels a pending search on Enter.
            this.m_bIsNeedSearchOnPressEnterKey = false;
            Manager.App.LastFocusedElement = sender as FrameworkElement;

            if (sender == this.popCallKey && this.popCallKey.IsKeyboardFocusWithin)
            {
                // The key popups switch the IME off, remember their own Tag settings as the active
                // editor and clear the grid's row focus.
                InputMethod.Current.ImeState = InputMethodState.Off;
                this.m_oActiveEditorSettings = this.popCallKey.Tag as PresetDataEditorSettings;
                this.grdView.CloseEditor();
                this.grdView.ClearSelection();
                this.grdView.FocusedRowHandle = int.MinValue;
                return;
            }
            if (sender == this.popSearchKey && this.popSearchKey.IsKeyboardFocusWithin)
            {
                InputMethod.Current.ImeState = InputMethodState.Off;
                this.m_oActiveEditorSettings = this.popSearchKey.Tag as PresetDataEditorSettings;
                this.grdView.CloseEditor();
                this.grdView.ClearSelection();
                this.grdView.FocusedRowHandle = int.MinValue;
                return;
            }
            if (sender == this.grdView && this.grdView.IsKeyboardFocusWithin)
            {
                // While the grid is being rebuilt, the focused row is temporary and is not
                // recorded.
                if (this.m_bIsRefreshingGridData) return;
                this.m_oActiveEditorSettings = this.grdView.FocusedRow as PresetDataEditorSettings;
            }
        }

        /// <summary>
        /// Handles a typed change in either key popup: it takes the rollback copy, updates the
        /// record status and, in asynchronous search mode, opens the results popup.
        /// </summary>
        private void Search_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            string sOldValue = e.OldValue as string;
            string sNewValue = e.NewValue as string;
            // Null is treated as an empty string, so a change from null to "" is ignored.
            if (sOldValue == null) sOldValue = string.Empty;
            if (sNewValue == null) sNewValue = string.Empty;
            if (sOldValue == sNewValue) return;

            CustomPopupBase oEditor;
            SearchViewModel.EnumSearchType eSearchType;
            if (!this.TryParseSearchControl(sender, out oEditor, out eSearchType)) return;

            // The try starts after the sender check, so oEditor is never null in the finally
            // block.
            try
            {
                this.m_bIsNeedSearchOnPressEnterKey = true;

                var oRecord = this.ViewModel.FocusedRecord;
                if (oRecord == null) return;

                if (!oRecord.IsStatusEditing)
                    this.ViewModel.CopyFocusedRecordToRollback();

                switch (oRecord.Status)
                {
                    // A New record becomes NewAndCopy, and another New record is appended below
                    // MaxRecordCount so an empty record is still available.
                    case EnumReserveRecordStatus.New:
                        oRecord.Status = EnumReserveRecordStatus.NewAndCopy;
                        // 新規レコードを追加
                        if (this.ViewModel.ReserveRecords.Count < PresetRecordBase.MaxRecordCount)
                        {
                            this.ViewModel.ReserveRecords.Add(new ReserveRecord { Status = EnumReserveRecordStatus.New });
                        }
                        break;
                    case EnumReserveRecordStatus.Reserved:
                    case EnumReserveRecordStatus.Import:
                        // Stored or imported records become ReservedModified; other statuses are
                        // left as they are.
                        oRecord.Status = EnumReserveRecordStatus.ReservedModified;
                        break;
                }
            }
            finally
            {
                if (Manager.Preview != null)
                    Manager.Preview.OnModifyPresetData();
                // In asynchronous mode the results popup opens while the user types.
                if (Manager.Preset.IsSearchAsynchronous && !oEditor.IsPopupOpen)
                    oEditor.IsPopupOpen = true;
                this.ViewModel.NotifyFocusedRecordStatusChanged();
                this.ViewModel.NotifyReserveCountChanged();
                this.ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// Closes the popup that raised the event; any other sender is ignored.
        /// </summary>
        private void Search_OnOK(object sender, EventArgs e)
        {
            var oEditor = sender as CustomPopupBase;
            if (oEditor == null) return;
            oEditor.ClosePopup();
        }

        /// <summary>
        /// Sets up the search results for a key popup that is opening.
        /// </summary>
        private void Search_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            this.m_bIsNeedSearchOnPressEnterKey = false;

            CustomPopupBase oEditor;
            SearchViewModel.EnumSearchType eSearchType;
            if (!this.TryParseSearchControl(sender, out oEditor, out eSearchType)) return;

            bool bIsAsynchronous = Manager.Preset.IsSearchAsynchronous;
            var eMatchingPreference = Manager.Preset.SearchMatchingPreference;

            var oSearchViewModel = oEditor.PopupContentData as SearchViewModel;
            // An existing view model is reused. A new one searches the master records immediately
            // in synchronous mode, using the popup's current text.
            if (oSearchViewModel == null)
            {
                oSearchViewModel = new SearchViewModel(bIsAsynchronous, eSearchType, eMatchingPreference,
                                                       this.ViewModel.MasterRecords);
                if (!bIsAsynchronous)
                    oSearchViewModel.Search(oEditor.EditValue as string);
                oEditor.PopupContentData = oSearchViewModel;
            }
            // The stored popup size settings are shared with the view model and applied to the
            // editor.
            oSearchViewModel.SearchPopUpLayoutSettings = Manager.App.OptionData.SearchPopUpLayoutSettings;
            oSearchViewModel.SearchPopUpLayoutSettings.SetSizeToEditor(oEditor);
        }

        /// <summary>
        /// Handles the closing of a key popup: saves the popup layout, then either passes a numeric
        /// keypad Enter on or loads the chosen search result into the focused record.
        /// </summary>
        private void Search_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            SearchViewModel oSearchViewModel = null;
            try
            {
                this.m_bIsNeedSearchOnPressEnterKey = false;

                CustomPopupBase oEditor;
                SearchViewModel.EnumSearchType eSearchType;
                if (!this.TryParseSearchControl(sender, out oEditor, out eSearchType)) return;

                oSearchViewModel = oEditor.PopupContentData as SearchViewModel;
                if (oSearchViewModel == null) return;

                // Runs the callback that stores the popup's layout before the view model is
                // released.
                if (oSearchViewModel.UpdateSearchPopUpLayoutSettings != null)
                    oSearchViewModel.UpdateSearchPopUpLayoutSettings.Invoke();

                // Clearing PopupContentData makes the next opening create a new view model.
                oEditor.PopupContentData = null;

                // テンキーのEnterで閉じた場合
                if (e.CloseMode == PopupCloseMode.Cancel &&
                    NumericKeyViewEx.OnNumericKeyEnterPressPopupBase(Manager.NumericKey.NumericKeyView.KeyCollections,
                                                                     Manager.NumericKey.NumericKeyView.EnterKey,
                                                                     Manager.NumericKey.NumericKeyView.ViewModel.KeyInputCommand,
                                                                     Application.Current.Dispatcher))
                {
                    NumericKeyViewEx.ProcessNumericKeyInputIfAny(Manager.NumericKey.NumericKeyView.KeyCollections,
                                                                 Manager.NumericKey.NumericKeyView.ViewModel.KeyInputCommand,
                                                                 Application.Current.Dispatcher);
                    return;
                }

                // Every other close, including other Cancel closes, loads the selection;
                // CallRecordFromSearch does nothing when no item is selected.
                this.CallRecordFromSearch(oSearchViewModel);
            }
            finally
            {
                // Disposing here covers the early returns as well as the path through
                // CallRecordFromSearch.
                if (oSearchViewModel != null)
                {
                    oSearchViewModel.Dispose();
                    oSearchViewModel = null;
                }
            }
        }

        /// <summary>
        /// Handles keys in the call key and search key popups.
        /// </summary>
        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            CustomPopupBase oEditor;
            SearchViewModel.EnumSearchType eSearchType;
            if (!this.TryParseSearchControl(sender, out oEditor, out eSearchType)) return;

            // With the popup open, Up and Down go to the results list through InputKey, which is
            // set and then cleared, and are marked handled so the text caret does not move.
            if ((e.Key == Key.Up || e.Key == Key.Down) && Keyboard.Modifiers == ModifierKeys.None)
            {
                if (oEditor.IsPopupOpen)
                {
                    oEditor.InputKey = e.Key;
                    e.Handled = true;
                    oEditor.InputKey = null;
                    return;
                }
                oEditor.InputKey = null;
            }

            // Enter is delegated together with the flag saying whether text changed since the last
            // search, and with the callback that loads a chosen record; the flag is cleared
            // afterwards.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None)
            {
                bool bIsAsynchronous = Manager.Preset.IsSearchAsynchronous;
                var eMatchingPreference = Manager.Preset.SearchMatchingPreference;
                DataView.OnKeyDownEnterSearchPopupBase(e, this.m_bIsNeedSearchOnPressEnterKey, oEditor, eSearchType,
                                                       eMatchingPreference, bIsAsynchronous, this.ViewModel.MasterRecords,
                                                       new Action<SearchViewModel>(this.CallRecordFromSearch));
                this.m_bIsNeedSearchOnPressEnterKey = false;
            }
        }

        /// <summary>
        /// Blocks editing when there is no view model, and blocks the value column for fields that
        /// are not editable; other columns are not affected.
        /// </summary>
        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (this.ViewModel == null)
            {
                e.Cancel = true;
                return;
            }

            var oRowSetting = GetRowSetting(e.Row);
            var oFieldInfo = oRowSetting != null ? oRowSetting.FieldInformation : null;
            if (oRowSetting == null) return;
            if (oFieldInfo == null) return;

            // 編集不可の項目
            if (e.Column == this.colInputValue && !oFieldInfo.IsEditable)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sets up a cell editor as it opens: a byte-length limit, the row's maximum length, the
        /// IME state and, for date inputs, an input mask. The text is selected.
        /// </summary>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            var oRowSetting = GetRowSetting(e.Row);
            var oInputItem = oRowSetting != null ? oRowSetting.MLFileInputItem : null;

            var oByteLengthLimit = e.Editor as IByteLengthLimit;
            if (oByteLengthLimit != null)
                oByteLengthLimit.IsByteLengthLimit = true;

            var oTextEditBase = e.Editor as TextEditBase;
            if (oRowSetting != null && oTextEditBase != null)
                oTextEditBase.MaxLength = oRowSetting.GetMaxLength();

            // The IME is switched on only for inputs that ask for it and off for every other row.
            if (oInputItem != null && oInputItem.IsIMEStart)
                InputMethod.Current.ImeState = InputMethodState.On;
            else
                InputMethod.Current.ImeState = InputMethodState.Off;

            if (oInputItem != null)
            {
                // Date and calendar inputs get a mask built from the input's date-time format and
                // the file's code page.
                if (oInputItem.IsShownCalendar(true) || oInputItem.IsInputDateTime)
                {
                    var oTextEdit = e.Editor as TextEdit;
                    if (oTextEdit != null)
                    {
                        oTextEdit.MaskType = DateTimeFormat.GetMaskType(oInputItem.IsInputDateTime);
                        oTextEdit.Mask = DateTimeFormat.GetMaskString(oInputItem.InputDateTimeFormat,
                                                                      Manager.File.CodePageName);
                    }
                }
            }

            if (e.Editor != null)
            {
                // Selecting all text lets typing replace the whole value.
                e.Editor.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Undoes the editor setup from grdView_ShownEditor, because the same editor instance can
        /// be reused for a row of another kind. The IME state is not reset here.
        /// </summary>
        private void grdView_HiddenEditor(object sender, EditorEventArgs e)
        {
            var oRowSetting = GetRowSetting(e.Row);
            var oInputItem = oRowSetting != null ? oRowSetting.MLFileInputItem : null;

            var oByteLengthLimit = e.Editor as IByteLengthLimit;
            if (oByteLengthLimit != null)
                oByteLengthLimit.IsByteLengthLimit = false;

            var oTextEditBase = e.Editor as TextEditBase;
            if (oRowSetting != null && oTextEditBase != null)
                oTextEditBase.MaxLength = 0;

            if (oInputItem != null)
            {
                if (oInputItem.IsShownCalendar(true) || oInputItem.IsInputDateTime)
                {
                    var oTextEdit = e.Editor as TextEdit;
                    if (oTextEdit != null)
                    {
                        oTextEdit.MaskType = MaskType.None;
                        oTextEdit.Mask = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a cell popup by input kind: a calendar gets a date object parsed from the current
        /// text, a graphic list gets the registration scope and a table list gets its layout. Any
        /// other kind cancels the opening.
        /// </summary>
        private void InputField_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            var oPopup = sender as CustomPopupBase;
            if (oPopup == null)
            {
                e.Cancel = true;
                return;
            }

            var oRowSetting = GetRowSetting(this.grdView.FocusedRow);
            Input oInputItem = null;
            if (oRowSetting == null || oRowSetting.MLFileInputItem == null)
            {
                e.Cancel = true;
                return;
            }
            oInputItem = oRowSetting.MLFileInputItem;
            if (oInputItem == null)
            {
                e.Cancel = true;
                return;
            }

            // カレンダー
            if (oInputItem.IsShownCalendar(true))
            {
                oPopup.PopupContentData = new DateTimeStringToDateTime(oPopup.Text, oInputItem.InputDateTimeFormat,
                                                                       Manager.File.CodePageName);
                return;
            }

            // グラフィック一覧
            if (oInputItem.IsShownGraphicList(true))
            {
                var eRegistration = EnumGraphicRegistration.Local;
                // Global graphics, or inputs whose variable reference is global, list the global
                // registrations; all others list the local ones.
                if (oInputItem.IsGlobalGraphic || oInputItem.VariableReference == EnumVariableReference.Global)
                {
                    eRegistration = EnumGraphicRegistration.Global;
                }
                oPopup.PopupContentData = eRegistration;
                return;
            }

            // テーブル一覧
            if (oInputItem.IsShownTableList(true))
            {
                // The callback passed in marks the ML file as being edited.
                oPopup = new TableListInputData().DefinePopUpWithLayoutFromTableDisplaySettings(
                                oInputItem, oPopup, new Action(Manager.File.UpdateIsEditingMLFile));
                return;
            }

            e.Cancel = true;
        }

        /// <summary>
        /// Stores the table popup's layout and, on a normal close, validates the chosen value.
        /// </summary>
        private void InputField_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            var oPopup = sender as CustomPopupBase;
            if (oPopup == null) return;

            var oTableListInputData = oPopup.PopupContentData as TableListInputData;
            if (oTableListInputData != null)
            {
                if (oTableListInputData.UpdatePopUpLayoutSettings != null)
                    oTableListInputData.UpdatePopUpLayoutSettings.Invoke();
            }

            string sError;
            // bIsKey is false, so validation runs whatever key is given; a failure only shows a
            // warning and leaves the value in place.
            if (e.CloseMode == PopupCloseMode.Normal && !this.CheckingInputValue(Key.Return, false, out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError);
                return;
            }
        }

        /// <summary>
        /// When a loaded calendar popup receives a new date object, the popup's text is replaced by
        /// that object's string.
        /// </summary>
        private void InputField_PopupContentDataChanged(object Sender, object OldValue, object NewValue)
        {
            var oPopup = Sender as CustomPopupBase;
            if (oPopup == null) return;
            if (!oPopup.IsLoaded) return;

            var oDateTime = NewValue as DateTimeStringToDateTime;
            if (oDateTime == null) return;

            oPopup.EditValue = oDateTime.DateTimeStirng;
        }

        /// <summary>
        /// Routes unbound cell reads and writes by column and direction. Writes to the caption and
        /// edit value columns are ignored, as are rows without field information.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The event gives a list-source index, which is mapped back to the row object in
            // m_oItemsSource.
            var oRowSetting = GetRowSetting(this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex));
            var oInputItem = oRowSetting != null ? oRowSetting.MLFileInputItem : null;
            var oFieldInfo = oRowSetting != null ? oRowSetting.FieldInformation : null;
            if (oRowSetting == null) return;
            if (oFieldInfo == null) return;

            if (e.Column == this.colCaption && e.IsGetData)
            {
                this.GetUnboundCaptionColumn(oFieldInfo, e);
                return;
            }
            if (e.Column == this.colInputValue && e.IsGetData)
            {
                this.GetUnboundInputValueColumn(oFieldInfo, e);
                return;
            }
            if (e.Column == this.colInputValue && e.IsSetData)
            {
                this.SetUnboundInputValueColumn(oFieldInfo, e);
                return;
            }
            if (e.Column == this.colEditValue && e.IsGetData)
            {
                this.GetUnboundInputEditValueColumn(oFieldInfo, oInputItem, e);
            }
        }

        /// <summary>
        /// Runs before a cell value is stored and updates the record status; only data rows are
        /// handled.
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle)) return;

            var oRecord = this.ViewModel.FocusedRecord;
            if (oRecord == null) return;

            // The rollback copy is taken only before the first change.
            if (!oRecord.IsStatusEditing)
                this.ViewModel.CopyFocusedRecordToRollback();

            try
            {
                switch (oRecord.Status)
                {
                    // A NewAndCopy record becomes Copy once one of its cells is edited; a New
                    // record keeps New status here.
                    case EnumReserveRecordStatus.NewAndCopy:
                        oRecord.Status = EnumReserveRecordStatus.Copy;
                        break;
                    case EnumReserveRecordStatus.Reserved:
                    case EnumReserveRecordStatus.Import:
                        oRecord.Status = EnumReserveRecordStatus.ReservedModified;
                        break;
                }
            }
            finally
            {
                this.ViewModel.NotifyFocusedRecordStatusChanged();
                this.ViewModel.NotifyReserveCountChanged();
                this.ViewModel.AllCommandCanExecute();
            }
        }

        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // bIsChanged is set only after a real change, so the preview is not notified for
            // unchanged values or non-data rows.
            bool bIsChanged = false;
            try
            {
                if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle)) return;

                string sOldValue = e.OldValue as string;
                string sNewValue = e.Value as string;
                // string.Compare treats two nulls as equal, so clearing an already empty cell is
                // not a change.
                if (string.Compare(sOldValue, sNewValue) == 0) return;

                bIsChanged = true;

                var oRowSetting = GetRowSetting(e.Row);
                var oInputItem = oRowSetting != null ? oRowSetting.MLFileInputItem : null;
                var oFieldInfo = oRowSetting != null ? oRowSetting.FieldInformation : null;
                if (oInputItem == null) return;

                var oFieldSettings = Manager.File.PresetDataFieldSettings;
                // Without a focused record index, the dependent updates are skipped.
                if (!this.ViewModel.FocusedRecordIndex.HasValue) return;

                int nRecordIndex = this.ViewModel.FocusedRecordIndex.Value;
                var oRecord = this.ViewModel.FocusedRecord;

                // レイアウト切替
                if (Manager.File.FileType == EnumFileType.Sort)
                {
                    string sLayoutFilePath;
                    if (!PresetRecordBase.JudgeLayout(Manager.File.FilePath, Manager.File.MLFile, oFieldSettings,
                                                      oRecord.InputValues, out sLayoutFilePath))
                    {
                        sLayoutFilePath = string.Empty;
                    }
                    oRecord.LayoutFilePath = sLayoutFilePath;
                    this.ViewModel.NotifyFocusedRecordLayoutFileNameChanged();
                }

                // Direct table inputs that do not use a conversion key get their converted values
                // updated here.
                if (oInputItem.IsDirectTable && !oInputItem.TableDisplaySettings.IsConverKey)
                {
                    Manager.Input.SetDirectTableConvertedValue(oFieldSettings, oRecord.InputValues, oInputItem, false);
                }
                // Dependent inputs are notified next, so inputs derived from this value are
                // updated.
                Manager.Input.NotifyInputValueChanging(oFieldSettings, oRecord.InputValues, oInputItem, nRecordIndex, true);

                // The display cell is refreshed only for inputs that take part in an edit display.
                if (oInputItem.IsInsideEditDisplayFiled || oInputItem.IsEditDisplayFiled)
                {
                    this.RefreshInputEditField(nRecordIndex, oFieldInfo, oInputItem, true, true);
                }
                this.ViewModel.NotifyFocusedRecordStatusChanged();
            }
            finally
            {
                if (Manager.Preview != null && bIsChanged)
                    Manager.Preview.OnModifyPresetData();
            }
        }

        /// <summary>
        /// Validates the cell before the key reaches the grid, forwards arrows and Enter to an open
        /// cell popup and maps Delete to record deletion.
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string sError;
            // On failure the key is swallowed so focus stays in the failing cell; the caret
            // position is saved before the message box appears.
            if (!this.CheckingInputValue(e.Key, true, out sError))
            {
                int nCaretIndex = -1;
                try
                {
                    nCaretIndex = this.ActiveEditor != null ? this.ActiveEditor.CaretIndex : -1;
                }
                catch
                {
                }

                MessageBoxBase.ShowWarnningLevelMessage(sError);

                // キャレット位置を戻す
                try
                {
                    // The caret is put back only when the saved position still fits the text; the
                    // try blocks ignore failures if the editor has gone away.
                    if (nCaretIndex != -1 && this.ActiveEditor.EditText.Length >= nCaretIndex &&
                        this.ActiveEditor.CaretIndex != nCaretIndex)
                    {
                        this.ActiveEditor.CaretIndex = nCaretIndex;
                    }
                }
                catch
                {
                }
                e.Handled = true;
                return;
            }

            if (this.grdView.ActiveEditor != null)
            {
                var oPopup = this.grdView.ActiveEditor as CustomPopupBase;
                if (oPopup != null)
                {
                    if ((e.Key == Key.Up || e.Key == Key.Down) && Keyboard.Modifiers == ModifierKeys.None)
                    {
                        if (oPopup.IsPopupOpen)
                        {
                            oPopup.InputKey = e.Key;
                            e.Handled = true;
                            oPopup.InputKey = null;
                            return;
                        }
                        oPopup.InputKey = null;
                    }
                    if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None && oPopup.IsPopupOpen)
                    {
                        oPopup.ClosePopup();
                        e.Handled = true;
                        return;
                    }
                }
                // With any editor active, the key is left to the editor, so Delete edits text
                // instead of deleting the record.
                return;
            }

            if (e.Key == Key.Delete)
            {
                // With no editor active, Delete runs the view model's delete command and the key
                // is consumed.
                this.ViewModel.DeleteCommand.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Records the newly focused grid row as the active editor settings.
        /// </summary>
        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            if (this.m_bIsRefreshingGridData) return;
            // Non-data handles, such as the int.MinValue set when a key popup takes focus, are
            // ignored.
            if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle)) return;

            this.m_oActiveEditorSettings = this.grdView.FocusedRow as PresetDataEditorSettings;
        }

        private void OnColumnSizeChanged(object sender, EventArgs e)
        {
            // Copies a column's new width into the stored layout when it differs and is positive,
            // and marks the layout as changed. For example, a width change from 100 to 140 stores
            // 140; columns not in the layout are ignored.
            var column = sender as GridColumn;
            var oLayout = Manager.App.OptionData.PageLayoutSettings;
            var oColumnProperty = oLayout.Columns.FirstOrDefault(optionDataColumn => optionDataColumn.Name == column.Name);
            if (oColumnProperty != null &&
                oColumnProperty.ColumnWidth != column.ActualWidth &&
                0 < column.ActualWidth)
            {
                oColumnProperty.ColumnWidth = column.ActualWidth;
                oLayout.DidFieldValuesChange = true;
            }
        }
    }
}
