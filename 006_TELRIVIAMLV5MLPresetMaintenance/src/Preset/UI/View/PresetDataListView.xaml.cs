/*
 * Shows preset records in an editable DevExpress grid and keeps the grid, the view model and each
 * record's input and error lists in step. AddInputItems places one unbound column per input item,
 * plus an optional display column, between the fixed row-number, call-key and cut-quantity
 * columns. Each column stores a PresetDataEditorSettings in its Tag, and every handler reads it
 * back through GetColumnSetting. ActivateEditor attaches the grid and view-model handlers and
 * DeactivateEditor detaches them, returning the focused column's settings so the next
 * ActivateEditor can restore focus. Input checks write "1" or "0" both on the column settings and
 * in the record's HasInputErrors list, which the cell-style triggers bind to. Cell edits move a
 * record from New to NewEditing or from Entry to EntryEditing, and RowUpdated or Commit set it
 * back to Entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Themes;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput;
using static TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    /// <summary>
    /// PresetDataListView.xaml の相互作用ロジック
    /// </summary>
    public partial class PresetDataListView : WorkWindowView
    {
        #region 定数
        /// <summary>
        /// String names matching the three fixed columns that this code otherwise reaches directly
        /// as the fields colRowNumber, colCallKey and colCutQuantity.
        /// </summary>
        public static class Const
        {
            public static class ColumnName
            {
                public const string RowNumber = @"colRowNumber";

                public const string CallKey = @"colCallKey";

                public const string CutQuantity = @"colCutQuantity";
            }
        }
        #endregion

        #region プロパティ
        // ViewModel
        public PresetDataViewModel ViewModel
        {
            // Returns null when DataContext is not a PresetDataViewModel; most methods below
            // dereference it without a check, so it has to be set before AddInputItems or
            // ActivateEditor run.
            get { return DataContext as PresetDataViewModel; }

            set { DataContext = value; }
        }

        /// <summary>
        /// True only during the focus round trip in RefreshInputEditField, and reset in that
        /// method's finally block so an exception cannot leave it set.
        /// </summary>
        bool IsRefreshingInsideEditFieldValue { get; set; }
        #endregion

        #region コンストラクタ
        public PresetDataListView()
        {
            InitializeComponent();
        }
        #endregion

        #region pkulic method
        /// <summary>
        /// Removes every column whose Tag settings carry an input item, which covers both value and
        /// display columns, then hides the call-key and cut columns; the row-number column keeps
        /// its visibility.
        /// </summary>
        public void DeleteInputItems()
        {
            // BeginInit suspends grid updates while columns change, and the finally guarantees the
            // matching EndInit even if a removal throws.
            grdCtrl.BeginInit();
            try
            {
                // 編集状態を解除
                DeactivateEditor();

                // 入力項目カラム削除
                List<GridColumn> colList = new List<GridColumn>();
                // Matching columns are collected first and removed in a second loop, because
                // removing from grdCtrl.Columns while enumerating it would break the enumeration.
                foreach (GridColumn col in grdCtrl.Columns)
                {
                    PresetDataEditorSettings eSetting = GetColumnSetting(col);
                    if (eSetting == null)
                    {
                        continue;
                    }
                    // Columns with no Tag settings, or with settings but no input item, are left
                    // in place.
                    if (eSetting.MLFileInputItem == null)
                    {
                        continue;
                    }
                    colList.Add(col);
                }
                foreach (GridColumn col in colList)
                {
                    grdCtrl.Columns.Remove(col);
                }

                // 編集用カラム非表示化
                colCallKey.Tag = null;
                // Clearing Tag as well as hiding makes GetColumnSetting return null for these
                // columns until AddInputItems assigns fresh settings.
                colCallKey.Visible = false;
                colCutQuantity.Tag = null;
                colCutQuantity.Visible = false;
            }
            finally
            {
                grdCtrl.EndInit();
            }
        }

        /// <summary>
        /// Assigns VisibleIndex by counting up in nCurrentIndex: row number at 0, call key at 1,
        /// each item's value column plus an optional display column, and cut quantity last.
        /// Example: two items where only the second has a display column give 2, 3 and 4, with cut
        /// quantity at 5. Existing input columns are not removed, so DeleteInputItems must run
        /// first or the input columns appear twice.
        /// </summary>
        public void AddInputItems()
        {
            grdCtrl.BeginInit();
            try
            {
                int nCurrentIndex = 0;

                // 行番号カラム
                colRowNumber.VisibleIndex = nCurrentIndex;
                colRowNumber.Visible = true;
                nCurrentIndex++;

                // 呼番カラム
                colCallKey.Tag = new PresetDataEditorSettings(EnumEditorType.CallKey, ViewModel.FieldSettings.FieldInformations.GetCallKey());
                colCallKey.VisibleIndex = nCurrentIndex;
                colCallKey.Visible = true;
                nCurrentIndex++;

                // 検索キーid取得
                string strSearchKeyId = ViewModel.FieldSettings.FieldInformations.GetSearchKeyId();

                // 入力項目列追加
                IOrderedEnumerable<Input> Inputs = Manager.Input.GetInputItems(EnumGetInputItemsMask.All).OrderBy(oItem => oItem.InputOrder);
                if (Inputs != null)
                {
                    foreach (Input oInputItem in Inputs)
                    {
                        // 入力項目カラム追加
                        StringBuilder strColHeader = new StringBuilder(oInputItem.Name);
                        if (strSearchKeyId == oInputItem.ObjectID)
                        {
                            // 検索キーに接尾語を追加
                            strColHeader.Append(GetString(@"ColumnSearchKey.Suffix"));
                        }

                        // Name and FieldName are built from variable reference, number and child,
                        // so a reference printing as Global with number 3 and child 0 gives
                        // colGlobalNumber3Child0 and fldGlobalNumber3Child0; the display column
                        // adds an Edit suffix to keep both names distinct.
                        string strVariableReference = oInputItem.VariableReference.ToString();
                        string strVariableNumberNumber = oInputItem.VariableNumber.Number.ToString();
                        string strVariableNumberChild = oInputItem.VariableNumber.Child.ToString();
                        // UnboundType String makes the grid read and write this cell through
                        // grdCtrl_CustomUnboundColumnData. The Tag marks the column as
                        // InputFieldType Input, with editor type PrintQuantity for print-number
                        // items and InputValue otherwise.
                        MlGridColumn oColumn = new MlGridColumn()
                        {
                            Name = $@"col{strVariableReference}Number{strVariableNumberNumber}Child{strVariableNumberChild}",
                            FieldName = $@"fld{strVariableReference}Number{strVariableNumberNumber}Child{strVariableNumberChild}",
                            Header = strColHeader.ToString(),
                            AllowFocus = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.String,
                            CellTemplateSelector = new DataListViewCellTemplateSelector(),
                            Tag = new PresetDataEditorSettings((oInputItem.IsPrintNumber ? EnumEditorType.PrintQuantity : EnumEditorType.InputValue), ViewModel.FieldSettings.FieldInformations.GetFieldInformation(oInputItem.ObjectID), oInputItem, EnumInputFieldType.Input),
                            VisibleIndex = nCurrentIndex,
                            Visible = true
                        };
                        grdCtrl.Columns.Add(oColumn);
                        nCurrentIndex++;

                        // 入力チェックエラーバインディング追加
                        int nRecordIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oInputItem.ObjectID);
                        if (nRecordIndex != -1)
                        {
                            // The new style is based on the theme's default grid cell style, so
                            // adding triggers keeps the normal cell look; FindResource throws if
                            // the theme key cannot be found.
                            Style oCellDefStyle = new Style(typeof(CellContentPresenter), FindResource(new GridRowThemeKeyExtension() { ResourceKey = GridRowThemeKeys.CellStyle }) as Style);

                            DataTrigger oClearErrorTrigger = new DataTrigger();
                            DataTrigger oErrorTrigger = new DataTrigger();
                            // Both triggers share one binding to the record's HasInputErrors slot
                            // through InputCheckErrorToBoolean and fire when it yields True. One
                            // sets a light yellow background (ARGB 255, 255, 255, 192), the other
                            // sets red text.
                            Binding bind = new Binding()
                            {
                                Path = new PropertyPath(@"Data.HasInputErrors[" + nRecordIndex + @"]"),
                                Converter = new InputCheckErrorToBoolean()
                            };
                            oClearErrorTrigger.Binding = bind;
                            oClearErrorTrigger.Value = @"True";
                            oErrorTrigger.Binding = bind;
                            oErrorTrigger.Value = @"True";

                            Setter errSetter = new Setter();
                            errSetter.Property = BackgroundProperty;
                            errSetter.Value = new SolidColorBrush(Color.FromArgb(255, 255, 255, 192));
                            oClearErrorTrigger.Setters.Add(errSetter);

                            Setter textColor = new Setter();
                            textColor.Property = ForegroundProperty;
                            textColor.Value = Brushes.Red;
                            oErrorTrigger.Setters.Add(textColor);

                            if (oCellDefStyle != null)
                            {
                                // Columns.Last() is the value column just added, because this
                                // item's display column is appended only after the style is set.
                                grdCtrl.Columns.Last().CellStyle = oCellDefStyle;
                                grdCtrl.Columns.Last().CellStyle.Triggers.Add(oClearErrorTrigger);
                                grdCtrl.Columns.Last().CellStyle.Triggers.Add(oErrorTrigger);
                            }
                        }

                        // 表示用項目の列追加
                        if (oInputItem.IsEditDisplayFiled == true)
                        {
                            // The display column cannot take focus and only ever answers reads.
                            // Its Tag marks it as ActualPrintNumber or EditDisplay, depending on
                            // EditDisplayType, so grdCtrl_CustomUnboundColumnData sends it to
                            // GetUnboundInputEditValueColumn and ignores writes. TryFindResource
                            // yields null for a missing style, which leaves the default cell
                            // style.
                            MlGridColumn oEDFColumn = new MlGridColumn()
                            {
                                Name = $@"col{strVariableReference}Number{strVariableNumberNumber}Child{strVariableNumberChild}Edit",
                                FieldName = $@"fld{strVariableReference}Number{strVariableNumberNumber}Child{strVariableNumberChild}Edit",
                                Header = oInputItem.EditTitle,
                                AllowFocus = false,
                                UnboundType = DevExpress.Data.UnboundColumnType.String,
                                CellStyle = oInputItem.EditDisplayType == EnumEditDisplayType.PrintNumber ? TryFindResource(@"ActualPrintNumberCellStyle") as Style : TryFindResource(@"EditDisplayCellStyle") as Style,
                                CellTemplateSelector = new DataListViewCellTemplateSelector(),
                                Tag = new PresetDataEditorSettings((oInputItem.IsPrintNumber ? EnumEditorType.PrintQuantity : EnumEditorType.InputValue), ViewModel.FieldSettings.FieldInformations.GetFieldInformation(oInputItem.ObjectID), oInputItem, (oInputItem.EditDisplayType == EnumEditDisplayType.PrintNumber) ? EnumInputFieldType.ActualPrintNumber: EnumInputFieldType.EditDisplay),
                                VisibleIndex = nCurrentIndex,
                                Visible = true
                            };
                            grdCtrl.Columns.Add(oEDFColumn);
                            nCurrentIndex++;
                        }
                    }
                }

                // カットカラム
                colCutQuantity.Tag = new PresetDataEditorSettings(EnumEditorType.CutQuantity, ViewModel.FieldSettings.FieldInformations.GetCutQuantity());
                colCutQuantity.VisibleIndex = nCurrentIndex;
                colCutQuantity.Visible = true;
                nCurrentIndex++;
            }
            finally
            {
                // ItemsSource is reassigned inside the finally block, so the grid is rebound even
                // when column building throws.
                grdCtrl.EndInit();

                // 毎回グリッドのソース設定しないと、検索キーに1が入っていたり
                // 呼番接頭語文字列が不正に設定される。
                grdCtrl.ItemsSource = ViewModel.PresetRecords;
            }
        }

        /// <summary>
        /// Rewrites the headers of columns whose settings carry an input item, using
        /// FieldInformation.Name plus the search-key suffix when IsSearchKey is true. nColIndex is
        /// incremented on both paths so Columns[nColIndex] stays the column being enumerated. It
        /// ends with RefreshEditor so an open editor picks up the changed settings.
        /// </summary>
        public void UpdateHeader()
        {
            // 入力項目ヘッダ更新
            int nColIndex = 0;
            foreach (GridColumn oColumn in grdCtrl.Columns)
            {
                PresetDataEditorSettings oSetting = GetColumnSetting(oColumn);
                if ((oSetting == null) ||
                    (oSetting.MLFileInputItem == null))
                {
                    nColIndex++;
                    continue;
                }
                StringBuilder strHeaderName = new StringBuilder(oSetting.FieldInformation.Name);
                if (oSetting.FieldInformation.IsSearchKey == true)
                {
                    strHeaderName.Append(GetString(@"ColumnSearchKey.Suffix"));
                }
                grdCtrl.Columns[nColIndex].Header = strHeaderName;

                nColIndex++;
            }

            // レイアウトがプルタ種類の場合や項目名より英語させるには
            // 種類プルタがレイアウトを変更されてもエディタ正しく更新させるには
            RefreshEditor();
        }


        /// <summary>
        /// Attaches all grid and view-model handlers, then at Loaded priority focuses the view
        /// model's focused row, selects only that row and focuses the column that matches
        /// ActiveEditorSettings. Each call adds the handlers again, so calls must alternate with
        /// DeactivateEditor or every handler runs twice.
        /// </summary>
        public void ActivateEditor(PresetDataEditorSettings ActiveEditorSettings)
        {
            grdCtrl.PreviewKeyDown += new KeyEventHandler(grdCtrl_PreviewKeyDown);
            grdView.InvalidRowException += new InvalidRowExceptionEventHandler(grdView_InvalidRowException);
            grdView.ValidateRow += new GridRowValidationEventHandler(grdView_ValidateRow);
            grdView.CellValueChanging += new CellValueChangedEventHandler(grdView_CellValueChanging);
            grdView.CellValueChanged += new CellValueChangedEventHandler(grdView_CellValueChanged);
            grdCtrl.CustomUnboundColumnData += new GridColumnDataEventHandler(grdCtrl_CustomUnboundColumnData);
            grdCtrl.CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(grdCtrl_CustomColumnDisplayText);
            grdView.SelectionChanged += new GridSelectionChangedEventHandler(grdView_SelectionChanged);
            grdView.RowUpdated += new RowEventHandler(grdView_RowUpdated);
            grdView.FocusedRowHandleChanged += new FocusedRowHandleChangedEventHandler(grdView_FocusedRowHandleChanged);
            grdView.ShownEditor += new EditorEventHandler(grdView_ShownEditor);
            ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);

            // カーソル移動はレイアウト作成されてから
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(delegate ()
            {
                // 対象行移動実施
                RefreshRowSelection();

                // 対象列移動実施
                grdView.ClearSelection();
                grdView.SelectRow(grdView.FocusedRowHandle);
                SetFocusCollumn(ActiveEditorSettings);

                // 追加直後は最上位列に移動させてからまた指定項目へ移動させると
                // 編集行は移動される前の編集データで入っているのでそれ解消かれるためセル値を再設定
                // （最後の編集行だった場合のみ）
                grdCtrl.SetCellValue(grdView.FocusedRowHandle, grdView.FocusedColumn, grdCtrl.GetCellValue(grdView.FocusedRowHandle, grdView.FocusedColumn));
            }));
        }

        /// <summary>
        /// Detaches the handlers that ActivateEditor attached, in reverse order. A newly created
        /// delegate still removes the earlier one, because delegates compare equal by target and
        /// method.
        /// </summary>
        public PresetDataEditorSettings DeactivateEditor()
        {
            ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
            grdView.ShownEditor -= new EditorEventHandler(grdView_ShownEditor);
            grdView.FocusedRowHandleChanged -= new FocusedRowHandleChangedEventHandler(grdView_FocusedRowHandleChanged);
            grdView.RowUpdated -= new RowEventHandler(grdView_RowUpdated);
            grdView.SelectionChanged -= new GridSelectionChangedEventHandler(grdView_SelectionChanged);
            grdCtrl.CustomUnboundColumnData -= new GridColumnDataEventHandler(grdCtrl_CustomUnboundColumnData);
            grdCtrl.CustomColumnDisplayText -= new CustomColumnDisplayTextEventHandler(grdCtrl_CustomColumnDisplayText);
            grdView.CellValueChanged -= new CellValueChangedEventHandler(grdView_CellValueChanged);
            grdView.CellValueChanging -= new CellValueChangedEventHandler(grdView_CellValueChanging);
            grdView.ValidateRow -= new GridRowValidationEventHandler(grdView_ValidateRow);
            grdView.InvalidRowException -= new InvalidRowExceptionEventHandler(grdView_InvalidRowException);
            grdCtrl.PreviewKeyDown -= new KeyEventHandler(grdCtrl_PreviewKeyDown);

            // 現在編集中項目
            PresetDataEditorSettings oActiveEditorSettings = null;
            // The returned settings are taken from the focused column's Tag and are null when no
            // column is focused; ActivateEditor then falls back to the call-key column.
            if (grdView.FocusedColumn != null)
            {
                oActiveEditorSettings = grdView.FocusedColumn.Tag as PresetDataEditorSettings;
            }
            return oActiveEditorSettings;
        }

        /// <summary>
        /// Closes the editor, reloads the grid data so the unbound columns are read again, and
        /// reopens the editor on the focused cell so it shows the current values.
        /// </summary>
        public void RefreshEditor()
        {

            // エディター再作成
            grdView.CloseEditor();
            grdCtrl.RefreshData();
            grdView.ShowEditor();
        }

        /// <summary>
        /// エディター設定を行う
        /// </summary>
        public void PostEditor()
        {
            // Closing the editor posts its text into the cell, and showing it again keeps the user
            // editing the same cell.
            grdView.CloseEditor();
            grdView.ShowEditor();
        }

        public void CloseEditor()
        {
            grdView.CloseEditor();
        }

        /// <summary>
        /// Redraws the row at list index RecordIndex after an input changes. With IsHandleFocus it
        /// remembers the keyboard focus and whether an editor was open, moves focus to the grid,
        /// and in the outer finally restores focus and reopens the editor. A list index that has no
        /// data row, or that makes the lookup throw, ends the call with nothing refreshed.
        /// </summary>
        public void RefreshInputEditField(int RecordIndex, FieldInformation Field, Input InputItem, bool IsRefreshData = true, bool IsHandleFocus = true)
        {
            IInputElement oCurrentElement = IsHandleFocus ? Keyboard.FocusedElement : null;
            bool bIsEditingPresetData = IsHandleFocus && grdView.ActiveEditor != null;
            try
            {
                if (IsHandleFocus)
                {
                    Keyboard.Focus(grdCtrl);
                }

                // int.MinValue stands for no row, both when the lookup throws and when it returns
                // a handle that is not a data row.
                int nRowHandle = int.MinValue;
                try
                {
                    nRowHandle = grdCtrl.GetRowHandleByListIndex(RecordIndex);
                }
                catch
                {
                    nRowHandle = int.MinValue;
                }

                if (MlGridView.IsDataRowHandle(nRowHandle) == false)
                {
                    return;
                }

                // Items whose display text sits inside their own input cell need that cell
                // redrawn. The loop searches for the item's InputValue column and keeps the last
                // match if there are several.
                if (InputItem.IsInsideEditDisplayFiled == true)
                {
                    try
                    {
                        IsRefreshingInsideEditFieldValue = true;

                        GridColumn oFormatColumn = null;
                        foreach (GridColumn oColumn in grdCtrl.Columns)
                        {
                            PresetDataEditorSettings oSetting = GetColumnSetting(oColumn);
                            if ((oSetting != null) && (oSetting.MLFileInputItem == InputItem) && (oSetting.EditorType == EnumEditorType.InputValue))
                            {
                                oFormatColumn = oColumn;
                            }
                        }
                        if (oFormatColumn == null)
                        {
                            return;
                        }

                        // セルを編集状態にすると常にサイズを再計算して
                        // セルサイズが大きさ不一致さになりますので、セルが編集状態していないかわり
                        // エディターコントロールだけ、開きます。
                        // 悪影響もあるかもしれませんが、ここまでは気付いていません。
                        int nCurrentRowHandle = grdView.FocusedRowHandle;
                        GridColumn oCurrentColumn = grdView.FocusedColumn;
                        grdView.FocusedRowHandle = nRowHandle;
                        grdView.FocusedColumn = oFormatColumn;
                        grdView.FocusedRowHandle = nCurrentRowHandle;
                        grdView.FocusedColumn = oCurrentColumn;
                    }
                    finally
                    {
                        IsRefreshingInsideEditFieldValue = false;

                        // どのデザインエディターも更新
                        if (IsRefreshData == true)
                        {
                            // The early return for a missing format column still passes through
                            // this finally, so the row is refreshed in that case too.
                            grdCtrl.RefreshRow(nRowHandle);
                        }
                    }
                    // Returning here keeps the row from being refreshed a second time by the
                    // general path below.
                    return;
                }

                // どのデザインエディターも更新
                if (IsRefreshData == true)
                {
                    grdCtrl.RefreshRow(nRowHandle);
                }
            }
            finally
            {
                if (IsHandleFocus == true)
                {
                    Keyboard.Focus(oCurrentElement);

                    if (bIsEditingPresetData == true)
                    {
                        grdView.ShowEditor();
                    }
                }
            }
        }

        /// <summary>
        /// Brings the window to the front, then at Loaded priority focuses the call-key cell of
        /// list index 0, selects only that row and opens its editor.
        /// </summary>
        public void SetFocus()
        {
            // プリセットマンテナンスウィンドウを一番前に更新
            Manager.Window.ActivePresetDataWindow();

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(delegate ()
            {
                // フォーカスを設定
                grdView.FocusedColumn = colCallKey;
                grdView.FocusedRowHandle = grdCtrl.GetRowHandleByListIndex(0);

                // 列移動実施
                grdView.ClearSelection();
                grdView.SelectRow(grdView.FocusedRowHandle);
                grdView.ShowEditor();

            }));
        }

        /// <summary>
        /// nTargetRowVisibleIndex is passed to GetRowHandleByListIndex, so it is treated as a list
        /// index. Focus and selection change at once, and the editor opens in a later dispatcher
        /// pass at Loaded priority.
        /// </summary>
        private void SetFocus(MlGridColumn oColumn, int nTargetRowVisibleIndex)
        {
            // プリセットマンテナンスウィンドウを一番前に更新
            Manager.Window.ActivePresetDataWindow();

            // フォーカスを設定
            grdView.FocusedColumn = oColumn;
            grdView.FocusedRowHandle = grdCtrl.GetRowHandleByListIndex(nTargetRowVisibleIndex);

            // 列移動実施
            grdView.ClearSelection();
            grdView.SelectRow(grdCtrl.GetRowHandleByListIndex(nTargetRowVisibleIndex));
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(delegate ()
            {
                grdView.ShowEditor();

            }));
        }

        /// <summary>
        /// Posts the open editor, and CommitEditing then runs row validation, including the
        /// call-key check in grdView_ValidateRow. On a validation error it returns Error and leaves
        /// the record's status unchanged. On success the focused record becomes Entry, and the view
        /// model is notified so counts and command states update.
        /// </summary>
        public EnumResult Commit()
        {
            // 実施エディター反映
            PostEditor();

            // エディター反映と検証
            grdView.CommitEditing();

            if (grdView.HasValidationError == true)
            {
                // エディター反映と検証失敗
                return EnumResult.Error;
            }

            // 新規追加列の状態を「新規追加レコード取り込み」に変更
            ViewModel.FocusedRecord.Status = EnumPresetRecordStatus.Entry;

            //プロパティの更新通知を投げる
            ViewModel.NotifyFocusedRecordStatusChanged();

            //プロパティの更新通知を投げる(実施エディター反映なしも発生しないこもあるので)
            ViewModel.NotifyRecordEntryCountChanged();

            // コマンドの有効化状態を更新
            ViewModel.AllCommandCanExecute();

            return EnumResult.OK;
        }


        /// <summary>
        /// Callers here treat a null result, from a null column or a Tag of another type, as a
        /// column that has no editor settings.
        /// </summary>
        public static PresetDataEditorSettings GetColumnSetting(ColumnBase oColumn)
        {
            if (oColumn == null)
            {
                return null;
            }
            return oColumn.Tag as PresetDataEditorSettings;
        }

        /// <summary>
        /// Marks oInput's cell on oRecord as an error and moves focus there. It walks the layout's
        /// items in order; each earlier item that has a grid column gets "0" on its column settings
        /// and in HasInputErrors, and the target gets "1" and stops the walk. Items after the
        /// target keep their flags.
        /// </summary>
        public void DoInputCheckError(MLFile oLayoutFile, Input oInput, PresetRecord oRecord)
        {
            if ((oInput == null) || (oRecord == null))
            {
                return;
            }

            int nRecordIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID);
            if (nRecordIndex == -1)
            {
                return;
            }

            // An empty record list is treated as records still being loaded, and nothing is
            // flagged.
            if (Manager.Preset.PresetDataViewModel.PresetRecords.Count < 1)
            {
                return;
            }

            int nTargetRowVisibleIndex = -1;

            // oMlColumn is declared outside both loops, so after the break at the target it still
            // holds the target column for SetFocus.
            MlGridColumn oMlColumn = null;
            foreach (Input oDispInputItem in oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
            {
                bool bIsErrorTarget = false;
                if (oDispInputItem.ObjectID == oInput.ObjectID)
                {
                    bIsErrorTarget = true;
                }
                foreach (GridColumn oColumn in grdCtrl.Columns)
                {
                    if (!(oColumn is MlGridColumn))
                    {
                        continue;
                    }

                    oMlColumn = oColumn as MlGridColumn;
                    PresetDataEditorSettings oSetting = GetColumnSetting(oMlColumn);
                    if ((oSetting == null) || (oSetting.FieldInformation.ObjectID != oDispInputItem.ObjectID))
                    {
                        continue;
                    }
                    int nVisibleIndex = Manager.Preset.PresetDataViewModel.PresetRecords.IndexOf(oRecord);
                    if (nVisibleIndex == -1)
                    {
                        break;
                    }
                    if (bIsErrorTarget == true)
                    {
                        nTargetRowVisibleIndex = nVisibleIndex;
                        // HasInputError on the column settings is shared by every row of that
                        // column, while HasInputErrors belongs to this record only; both are
                        // written here.
                        oSetting.HasInputError = "1";
                        if (oRecord.HasInputErrors.Count > nRecordIndex)
                        {
                            oRecord.HasInputErrors[nRecordIndex] = "1";
                        }
                        break;
                    }
                    oSetting.HasInputError = "0";
                    int nNormalInputValueIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oDispInputItem.ObjectID);
                    if ((nNormalInputValueIndex == -1) ||
                        (oRecord.HasInputErrors.Count <= nNormalInputValueIndex))
                    {
                        break;
                    }
                    oRecord.HasInputErrors[nNormalInputValueIndex] = "0";
                    break;
                }
                if (bIsErrorTarget == true)
                {
                    break;
                }
            }

            if (nTargetRowVisibleIndex == -1)
            {
                return;
            }

            // 対象セルに移動（中でrefreshも実施される）
            SetFocus(oMlColumn, nTargetRowVisibleIndex);
        }

        /// <summary>
        /// Rechecks imported records when the external-file IsInputCheck option is on; a failure
        /// reading the option counts as off. oWorker supplies cancellation and progress, and all
        /// grid and flag updates run on the window's thread inside Dispatcher.Invoke.
        /// </summary>
        public void DoInputCheckErrorAfterImport(int nRecordEntryCount, FieldSettings oFieldSettings, ArrayOfFieldInformation oFieldInformations, ArrayOfPresetRecord oPresetRecords, ArrayOfPresetRecord oAddedPresetRecords, System.ComponentModel.BackgroundWorker oWorker)
        {
            bool bIsInputCheck = false;
            try
            {
                // 取込時の入力チェック設定
                bIsInputCheck = Manager.App.OptionData.ExternalFileSettings.IsInputCheck;
            }
            catch (Exception)
            {
            }
            if (bIsInputCheck == false)
            {
                return;
            }

            if (oAddedPresetRecords == null)
            {
                return;
            }

            long nProcessingCounter = 0;
            // A record's position is taken with IndexOf, so a record listed twice gets its first
            // position. Positions at or above nRecordEntryCount are skipped: with 100 added
            // records and a count of 80, only the first 80 are checked.
            foreach (PresetRecord oPresetRecord in oAddedPresetRecords)
            {
                // Each record has its own try, so an exception for one record is swallowed and the
                // loop goes on with the next; cancellation returns at once.
                try
                {
                    if (oWorker.CancellationPending)
                    {
                        return;
                    }

                    int nRowNumber = oAddedPresetRecords.IndexOf(oPresetRecord);
                    if (nRowNumber >= nRecordEntryCount)
                    {
                        continue;
                    }

                    // 読込レイアウトから各フィールドへ入力し、入力エラーのチェック
                    List<CheckInputDataErrorItem> oErrorInputs = Manager.Input.CheckInputDataErrors(
                        Manager.File.MLFile
                        , Manager.File.GlobalFile
                        , oFieldSettings
                        , oPresetRecord.InputValues
                        , DateTime.Now
                        , nRowNumber
                    );

                    nProcessingCounter++;
                    // The percentage is always 0, and the running count travels as UserState, so
                    // the receiver reads the count rather than a percentage.
                    oWorker.ReportProgress(0, nProcessingCounter);

                    // Invoke blocks the worker until the UI thread has applied this record's
                    // flags, so the flags are set before the next record is checked.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (var errorInput in oErrorInputs)
                        {
                            int nNormalInputValueIndex = oFieldInformations.GetInputValueIndex(errorInput.Input.ObjectID);
                            if (nNormalInputValueIndex == -1)
                            {
                                continue;
                            }

                            foreach (GridColumn oColumn in grdCtrl.Columns)
                            {
                                MlGridColumn oMlColumn = oColumn as MlGridColumn;
                                if (oMlColumn == null)
                                {
                                    continue;
                                }

                                PresetDataEditorSettings oSetting = GetColumnSetting(oMlColumn);
                                if ((oSetting == null) || (oSetting.FieldInformation.ObjectID != errorInput.Input.ObjectID))
                                {
                                    continue;
                                }
                                // The record's position in oPresetRecords replaces nRowNumber, and
                                // the matching column's settings are flagged "1".
                                int nVisibleIndex = oPresetRecords.IndexOf(oPresetRecord);
                                if (nVisibleIndex == -1)
                                {
                                    break;
                                }
                                nRowNumber = nVisibleIndex;
                                oSetting.HasInputError = "1";
                                break;
                            }

                            if ((nRowNumber != -1))
                            {
                                // The record's own flag is set whenever the value index is within
                                // its HasInputErrors list, whether or not a matching column was
                                // found.
                                if ((nNormalInputValueIndex >= 0) && (oPresetRecord.HasInputErrors.Count > nNormalInputValueIndex))
                                {
                                    oPresetRecord.HasInputErrors[nNormalInputValueIndex] = "1";
                                }
                            }
                        }
                    }));
                }
                catch (Exception)
                {
                    // ワーカー処理中のエラーは発生しない想定
                    // （念のために追加）
                }
            }
        }

        /// <summary>
        /// Clears every HasInputErrors entry of oRecord to "0". While the record is in the view
        /// model's list, it also clears HasInputError on every MlGridColumn's settings, and because
        /// those flags are per column this clears them for all rows. It then refreshes the editor.
        /// </summary>
        public void ClearInputCheckError(PresetRecord oRecord)
        {
            if (oRecord == null)
            {
                return;
            }

            // レコードの読み込み中は処理しない
            if (Manager.Preset.PresetDataViewModel.PresetRecords.Count < 1)
            {
                return;
            }

            foreach (GridColumn oColumn in grdCtrl.Columns)
            {
                if (oColumn is MlGridColumn)
                {
                    PresetDataEditorSettings oSetting = GetColumnSetting(oColumn as MlGridColumn);
                    if (oSetting != null)
                    {
                        if (Manager.Preset.PresetDataViewModel.PresetRecords.IndexOf(oRecord) != -1)
                        {
                            oSetting.HasInputError = "0";
                        }
                    }
                }
            }
            for (int nHasInputErrorIndex = 0; nHasInputErrorIndex < oRecord.HasInputErrors.Count; nHasInputErrorIndex++)
            {
                oRecord.HasInputErrors[nHasInputErrorIndex] = "0";
            }

            // リフレッシュ
            RefreshEditor();
        }

        /// <summary>
        /// Moves the grid's focused row to the view model's FocusedRecordIndex, mapped from list
        /// index to row handle; no index sets int.MinValue, the value this code uses for no row.
        /// </summary>
        private void RefreshRowSelection()
        {
            if (ViewModel.FocusedRecordIndex.HasValue == false)
            {
                grdView.FocusedRowHandle = int.MinValue;
                return;
            }

            grdView.FocusedRowHandle = grdCtrl.GetRowHandleByListIndex(ViewModel.FocusedRecordIndex.Value);
        }

        /// <summary>
        /// Chooses the column to focus from the field kind and always opens an editor: call key for
        /// no field or a call-key field, cut quantity for the cut field, and otherwise the first
        /// column with the same ObjectID. The value column is added before its display column, so
        /// First picks the editable one; when nothing matches it falls back to call key.
        /// </summary>
        private void SetFocusCollumn(PresetDataEditorSettings ActiveEditorSettings)
        {
            // グリッドコントロールにフォーカスを当てる
            Keyboard.Focus(grdView);

            // 列移動対象の決定
            FieldInformation oFieldInfo = (ActiveEditorSettings != null) ? ActiveEditorSettings.FieldInformation : null;
            // 呼番列
            if ((oFieldInfo == null) || (oFieldInfo.IsCallKeyField == true))
            {
                grdView.FocusedColumn = colCallKey;
                grdView.ShowEditor();
                return;
            }

            // カット数列
            if (oFieldInfo.IsCutQuantityField == true)
            {
                grdView.FocusedColumn = colCutQuantity;
                grdView.ShowEditor();
                return;
            }

            // 入力項目と印刷枚数
            if (oFieldInfo.IsInputOrPrintQuantityField == true)
            {
                var oTargetColumns = grdCtrl.Columns.Where(oColumn => (oColumn != null)
                                                                    && (oColumn.Tag is PresetDataEditorSettings)
                                                                    && (oColumn.Tag as PresetDataEditorSettings).FieldInformation != null
                                                                    && (oColumn.Tag as PresetDataEditorSettings).FieldInformation.ObjectID == oFieldInfo.ObjectID
                                                                    );

                if (oTargetColumns != null && oTargetColumns.Count() > 0)
                {
                    grdView.FocusedColumn = oTargetColumns.First<GridColumn>();
                    grdView.ShowEditor();
                    return;
                }
            }

            // その他　呼番へ
            grdView.FocusedColumn = colCallKey;
            grdView.ShowEditor();
        }

        /// <summary>
        /// 一覧で編集中のセルのエディタ（編集中でなければ null）
        /// </summary>
        private TextEdit ActiveEditor
        {
            get { return this.grdView.ActiveEditor as TextEdit; }
        }

        /// <summary>
        /// Returns true when the key would move focus out of the cell, so the value must be checked
        /// first. Enter and Tab count with no modifier or Shift alone, Up and Down only with no
        /// modifier. Right counts at the text end or with all text selected, and with non-Alt
        /// modifiers only at the end; Left mirrors this at position 0. For empty text both Left and
        /// Right count, since caret 0 equals length 0.
        /// </summary>
        private bool BeforeMovingCell(Key eKey, TextEdit oEditor)
        {
            if (oEditor == null)
            {
                return false;
            }

            // 移動禁止キーは、メニューアクセラレータキーになる。
            // デフォルトのアクセラレータキーを使用させないように、
            // 移動禁止キーは、独自モディファイアキーを付加して判別する
            if (eKey == Key.Return || eKey == Key.Tab)
            {
                return (Keyboard.Modifiers == ModifierKeys.None) || (Keyboard.Modifiers == ModifierKeys.Shift);
            }

            // Ctrlを押した場合はスピンするので、Noneのみ対応
            if (eKey == Key.Up || eKey == Key.Down)
            {
                return Keyboard.Modifiers == ModifierKeys.None;
            }

            if (eKey == Key.Right)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == oEditor.Text.Length || oEditor.SelectionLength == oEditor.Text.Length;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    return oEditor.CaretIndex == oEditor.Text.Length;
                }
            }

            if (eKey == Key.Left)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == 0 || oEditor.SelectionLength == oEditor.Text.Length;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    return oEditor.CaretIndex == 0 && oEditor.SelectionLength == 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false and fills sError when the open editor's value fails CheckInputData. It
        /// returns true without checking when checking is off, when a key would not leave the cell,
        /// when the column has no input item, or when the row is not a PresetRecord. A null editor
        /// counts as not moving for keys.
        /// </summary>
        private bool CheckingInputValue(Key eKey, bool bIsKey, out string sError)
        {
            sError = string.Empty;

            // [エディタ] [印刷操作設定] [入力操作設定] [入力チェック項目] [入力チェックを行う]
            if (Manager.Input.GetPrintOperationSettings().InputOperationSettings.IsInputCheck == false)
            {
                return true;
            }

            // キーの場合は移動確認
            if (bIsKey == true)
            {
                if (BeforeMovingCell(eKey, ActiveEditor) == false)
                {
                    return true;
                }
            }

            var oEditorSetting = GetColumnSetting(grdView.FocusedColumn);
            Input oDispInputItem = (oEditorSetting != null) ? oEditorSetting.MLFileInputItem : null;

            //入力項目ではない
            if (oDispInputItem == null)
            {
                return true;
            }

            PresetRecord oRow = grdView.FocusedRow as PresetRecord;
            if (oRow == null)
            {
                return true;
            }

            string value = (ActiveEditor.EditValue != null) ? ActiveEditor.EditValue.ToString() : string.Empty;

            // モックアップに習って修正
            int RowNumber = 0;
            int currentHandle = grdView.GetFocusedRowHandle();
            if (currentHandle != int.MinValue)
            {
                RowNumber = grdCtrl.GetRowVisibleIndexByHandle(currentHandle);
            }

            bool bIsInput = Manager.Input.CheckInputData(value
                                , oDispInputItem
                                , Manager.File.MLFile
                                , Manager.File.GlobalFile
                                , ViewModel.FieldSettings
                                , oRow.InputValues
                                , DateTime.Now
                                , RowNumber + 1
                                , out sError
                                , out string op);

            // The result is written as "0" or "1" into both the row's HasInputErrors slot and the
            // column settings, so the cell-style triggers pick it up.
            int nNormalInputValueIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oDispInputItem.ObjectID);
            if (nNormalInputValueIndex != -1)
            {
                if (oRow.HasInputErrors.Count > nNormalInputValueIndex)
                {
                    oRow.HasInputErrors[nNormalInputValueIndex] = bIsInput == true ? "0" : "1";
                }
            }
            if (oEditorSetting != null)
            {
                oEditorSetting.HasInputError = bIsInput == true ? "0" : "1";
            }
            return bIsInput;
        }

        /// <summary>
        /// The row-number column is read-only, so a set request throws. A New record shows "*", and
        /// any other row shows its 1-based visible position, so visible index 4 shows 5.
        /// </summary>
        private void GetUnboundNumberColumn(PresetRecord RowValue, GridColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            // 編集途中の追加行
            if (RowValue.Status == EnumPresetRecordStatus.New)
            {
                e.Value = @"*";
                return;
            }

            e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
        }

        /// <summary>
        /// A missing item, a negative value index or an index past InputValues yields an empty
        /// string instead of throwing.
        /// </summary>
        private void GetUnboundInputItemColumn(Input oInput, PresetRecord RowValue, GridColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            if (oInput == null)
            {
                // 設定中の入力原データ項目が削除されたため
                e.Value = string.Empty; // カラム値を空に

                return;
            }

            int nValueIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID);
            if (nValueIndex < 0 || RowValue.InputValues.Count <= nValueIndex)
            {
                e.Value = string.Empty;
                return;
            }

            e.Value = RowValue.InputValues[nValueIndex];
        }

        /// <summary>
        /// Writes the edited cell back into InputValues at the same index; the as cast turns a
        /// non-string value into null, and indexes out of range are ignored.
        /// </summary>
        private void SetUnboundInputItemColumn(Input oInput, PresetRecord RowValue, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                throw new InvalidOperationException();
            }

            if (oInput == null)
            {
                return;
            }

            int nValueIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID);
            if (nValueIndex < 0 || RowValue.InputValues.Count <= nValueIndex)
            {
                return;
            }

            RowValue.InputValues[nValueIndex] = e.Value as string;
        }

        /// <summary>
        /// Fills a display column with GetEditDisplayText for the stored value. e.Value stays unset
        /// for fields that are neither input nor print quantity, and for null or IsStatusNew rows.
        /// EditDisplayType None or an out-of-range InputValuesIndex gives an empty string. The
        /// index comes from the field's own InputValuesIndex rather than a lookup by ObjectID.
        /// </summary>
        private void GetUnboundInputEditValueColumn(FieldInformation oFieldInformation, Input oInputItem, PresetRecord RowValue, GridColumnDataEventArgs e)
        {

            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            if (!oFieldInformation.IsInputOrPrintQuantityField)
            {
                return;
            }

            // 編集中はバインド先に値が空なので。
            if (RowValue == null || RowValue.IsStatusNew)
            {
                return;
            }

            //印刷内容なしの場合は表示しない
            if (oInputItem.EditDisplayType == EnumEditDisplayType.None)
            {
                e.Value = string.Empty;
                return;
            }

            // インデックス取得
            int nRecordIndex = oFieldInformation.InputValuesIndex;
            if (nRecordIndex < 0 || RowValue.InputValues.Count <= nRecordIndex)
            {
                e.Value = string.Empty;
                return;
            }

            // 入力インデックスから取得
            string value = RowValue.InputValues[nRecordIndex];

            // 補助表示用文字列を取得する
            e.Value = Manager.Input.GetEditDisplayText(
                 Manager.File.MLEdit
                 , value
                 , oInputItem
                 , Manager.File.FilePath
                 , Manager.File.MLFile
                 , Manager.File.GlobalFile
                 , ViewModel.FieldSettings
                 , RowValue.InputValues
                 , DateTime.Now
             );
        }


        #endregion

        #region event handler

        /// <summary>
        /// Escape is marked handled, so the grid and its editor never act on it. Any other key
        /// first goes through CheckingInputValue, and a failing check shows a warning and swallows
        /// the key so focus stays on the bad cell.
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                return;
            }

            ////入力値チェック
            string sError;
            if (CheckingInputValue(e.Key, true, out sError) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, @"#AppName#");

                e.Handled = true;
                return;
            }

            //編集中か
            if (grdView.ActiveEditor != null)
            {
                if (grdView.ActiveEditor is CustomPopupBase)
                {
                    CustomPopupBase oPopupEdit = grdView.ActiveEditor as CustomPopupBase;


                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            if (oPopupEdit.IsPopupOpen == true)
                            {
                                // InputKey holds the key only for the span of this handler and is
                                // reset to null right after the key is marked handled.
                                oPopupEdit.InputKey = e.Key;
                                e.Handled = true;
                                oPopupEdit.InputKey = null;
                            }
                            else
                            {
                                oPopupEdit.InputKey = null;
                            }
                        }
                    }

                    if (e.Key == Key.Return)
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            if (oPopupEdit.IsPopupOpen == true)
                            {
                                oPopupEdit.ClosePopup();
                            }

                            // 完了を押下した列が最後の場合は、次の行を選択状態にして編集セルを選択状態にする
                            // （印刷データwpfと同じ）
                            GridControl gridcontrol = (sender as GridControl);
                            if (gridcontrol != null)
                            {
                                MlTableView tableview = gridcontrol.View as MlTableView;
                                if (tableview != null)
                                {
                                    // The next row is selected only from the last visible column
                                    // and not on the last row: with VisibleRowCount 10, handle 9
                                    // gives 10 and nothing happens, while handle 3 selects handle
                                    // 4.
                                    if (tableview.VisibleColumns.Last() == tableview.Grid.CurrentColumn)
                                    {
                                        if (tableview.Grid.VisibleRowCount != tableview.FocusedRowHandle + 1)
                                        {
                                            grdView.ClearSelection();
                                            grdView.SelectRow(tableview.FocusedRowHandle + 1);
                                        }
                                    }
                                }
                            }

                        }
                    }

                }


                if (e.Key == Key.Return)
                {
                    // 完了を押下した列が最後の場合は、次の行を選択状態にして編集セルを選択状態にする
                    // （印刷データwpfと同じ）
                    GridControl gridcontrol = (sender as GridControl);
                    if (gridcontrol != null)
                    {
                        MlTableView tableview = gridcontrol.View as MlTableView;
                        if (tableview != null)
                        {
                            if (tableview.VisibleColumns.Last() == tableview.Grid.CurrentColumn)
                            {
                                if (tableview.Grid.VisibleRowCount != tableview.FocusedRowHandle + 1)
                                {
                                    grdView.ClearSelection();
                                    grdView.SelectRow(tableview.FocusedRowHandle + 1);
                                }
                            }
                        }
                    }
                }

                // With an editor open the handler stops here, so the shortcuts below never take
                // Ctrl+C, V, X, A or Delete away from text editing inside a cell.
                return;
            }

            switch (e.Key)
            {
                case Key.C:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        // コピー
                        ViewModel.CopyCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case Key.V:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        // ペースト
                        ViewModel.PasteCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case Key.X:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        // 切り取り
                        ViewModel.CutCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case Key.A:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        // すべて選択
                        ViewModel.SelectAllCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                // Delete runs the view model's delete command whatever modifiers are held.
                case Key.Delete:
                    // 削除
                    ViewModel.DeleteCommand.Execute(null);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Configures each editor as it appears: a byte-length limit where supported, MaxLength
        /// from the column settings, IME on only for IsIMEStart items and off everywhere else, and
        /// a date mask for calendar or date-time items. All text is then selected.
        /// </summary>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            PresetDataEditorSettings oSetting = GetColumnSetting(e.Column);
            Input oDispInputItem = (oSetting != null) ? oSetting.MLFileInputItem : null;

            //編集コントロールが制限があれば
            if (e.Editor is IByteLengthLimit)
            {
                (e.Editor as IByteLengthLimit).IsByteLengthLimit = true;
            }

            //編集コントロールが制限があれば
            if (oSetting != null && e.Editor is TextEditBase)
            {
                (e.Editor as TextEditBase).MaxLength = oSetting.GetMaxLength();
            }

            //IME開始項目場合はIME開始して
            if (oDispInputItem != null && oDispInputItem.IsIMEStart == true)
            {
                System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.On;
            }
            else
            {
                System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
            }

            //カレンダーか日付項目か
            if (oDispInputItem != null)
            {
                if (oDispInputItem.IsShownCalendar(true) || oDispInputItem.IsInputDateTime)
                {
                    TextEdit oTextEdit = e.Editor as TextEdit;
                    if (oTextEdit != null)
                    {
                        oTextEdit.MaskType = DateTimeFormat.GetMaskType(oDispInputItem.IsInputDateTime);
                        // The mask comes from the item's date-time format together with the file's
                        // code page name.
                        oTextEdit.Mask = DateTimeFormat.GetMaskString(oDispInputItem.InputDateTimeFormat, Manager.File.CodePageName);
                    }
                }
            }

            //編集コントロールをすべて選択する
            if (e.Editor != null)
            {
                e.Editor.SelectAll();

                e.Handled = true;
            }
        }

        /// <summary>
        /// Picks popup content from the focused column's input item. Calendar is tested first, then
        /// graphic list, then table list, so an item matching several gets the first. A sender that
        /// is not CustomPopupBase, a column without an item, or an item with no popup kind cancels
        /// the popup.
        /// </summary>
        private void InputField_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
        {
            CustomPopupBase oPopupEdit = sender as CustomPopupBase;
            if (oPopupEdit == null)
            {
                //キャンセル
                e.Cancel = true;
                return;
            }

            var oEditorSetting = GetColumnSetting(grdView.FocusedColumn);
            Input oDispInputItem = null;
            if (oEditorSetting == null || oEditorSetting.MLFileInputItem == null)
            {
                //キャンセル
                e.Cancel = true;
                return;
            }

            oDispInputItem = oEditorSetting.MLFileInputItem;
            if (oDispInputItem == null)
            {
                //キャンセル
                e.Cancel = true;
                return;
            }

            //カレンダー表示か
            if (oDispInputItem.IsShownCalendar(true))
            {
                PopupCalendarContent.DateTimeStringToDateTime oDisplayCalendar = new PopupCalendarContent.DateTimeStringToDateTime(oPopupEdit.Text, oDispInputItem.InputDateTimeFormat, Manager.File.CodePageName);
                oPopupEdit.PopupContentData = oDisplayCalendar;
                return;
            }

            //グラフィック表示か
            if (oDispInputItem.IsShownGraphicList(true))
            {
                MLV5.Common.Graphic.EnumGraphicRegistration eMathingMode = MLV5.Common.Graphic.EnumGraphicRegistration.Local;

                // Global graphics are used when the item says so or its variable reference is
                // Global; otherwise Local is used.
                if ((oDispInputItem.IsGlobalGraphic == true) || (oDispInputItem.VariableReference == EnumVariableReference.Global))
                {
                    eMathingMode = MLV5.Common.Graphic.EnumGraphicRegistration.Global;
                }

                oPopupEdit.PopupContentData = eMathingMode;

                return;
            }

            //表表示
            if (oDispInputItem.IsShownTableList(true) == true)
            {
                oPopupEdit = new TableListInputData().DefinePopUpWithLayoutFromTableDisplaySettings(oDispInputItem, oPopupEdit, Manager.File.UpdateIsEditingMLFile);
                return;
            }

            //キャンセル
            e.Cancel = true;
            return;
        }

        /// <summary>
        /// Saves the table popup's layout when its callback is set. On a normal close it checks the
        /// value as a non-key check, which skips the movement rules, and warns on failure; other
        /// close modes are not checked.
        /// </summary>
        private void InputField_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            CustomPopupBase oPopupEdit = sender as CustomPopupBase;
            if (oPopupEdit == null)
            {
                return;
            }

            //表示オブジェクト取得
            if (oPopupEdit.PopupContentData is TableListInputData)
            {
                TableListInputData oDisplayTable = oPopupEdit.PopupContentData as TableListInputData;
                if (oDisplayTable.UpdatePopUpLayoutSettings != null)
                {
                    oDisplayTable.UpdatePopUpLayoutSettings();
                }
            }

            string sError;
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal && CheckingInputValue(Key.Return, false, out sError) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, @"#AppName#");
                return;
            }
        }

        /// <summary>
        /// Copies the calendar's date string into the popup editor once the popup is loaded; other
        /// content types and unloaded popups are ignored.
        /// </summary>
        private void InputField_PopupContentDataChanged(object Sender, object OldValue, object NewValue)
        {
            CustomPopupBase oPopup = Sender as CustomPopupBase;
            if (oPopup == null)
            {
                return;
            }
            if (!oPopup.IsLoaded)
            {
                return;
            }
            if (!(NewValue is PopupCalendarContent.DateTimeStringToDateTime))
            {
                return;
            }

            oPopup.EditValue = (NewValue as PopupCalendarContent.DateTimeStringToDateTime).DateTimeStirng;
        }

        /// <summary>
        /// Runs on every cell change. It marks the file as being edited, takes a rollback copy if
        /// the row is not already editing, and moves New to NewEditing or Entry to EntryEditing.
        /// The notifications in finally run even if the status handling throws.
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // 先頭のフォーカス復元用のダミー行はなにもしない
            if (MlGridView.IsDataRowHandle(grdView.FocusedRowHandle) == false)
            {
                // フォーカス復元用のダミー行
                return;
            }

            if (!(e.Row is PresetRecord))
            {
                return;
            }

            PresetRecord RowValue = e.Row as PresetRecord;
            if (RowValue == null)
            {
                return;
            }

            // プリセットジェネレータは各機能設定時に編集中設定を尋ねるので、編集中表題を設定

            Manager.File.UpdateIsEditingPresetDataFile();

            // The rollback copy is taken only while the row is not yet editing, so it keeps the
            // values from before the first change.
            if (RowValue.IsStatusEditing == false)
            {
                //編集前のデータを保持しておく
                ViewModel.CopyFocusedRecordToRollback();
            }

            // 追加行が編集中なら、新規追加行に戻して
            // 編集始めたレコードに「編集中」を表す「*」を表示させる。
            try
            {
                switch (RowValue.Status)
                {
                    case EnumPresetRecordStatus.New:
                        // 編集された列の状態を変更
                        RowValue.Status = EnumPresetRecordStatus.NewEditing;

                        // 編集後の行を追加できる場合のみ追加
                        if (ViewModel.PresetRecords.Count < PresetRecordBase.MaxRecordCount)
                        {
                            // 新規追加列を追加
                            ViewModel.PresetRecords.Add(PresetRecord.Create(ViewModel.FieldSettings, EnumPresetRecordStatus.New));
                        }
                        break;
                    case EnumPresetRecordStatus.Entry:
                        // 編集された列の状態を変更
                        RowValue.Status = EnumPresetRecordStatus.EntryEditing;
                        break;
                    case EnumPresetRecordStatus.EntryEditing:
                    case EnumPresetRecordStatus.NewEditing:
                    default:
                        break;
                }
            }
            finally
            {
                //プロパティの更新通知を投げる
                ViewModel.NotifyFocusedRecordStatusChanged();

                //プロパティの更新通知を投げる
                ViewModel.NotifyRecordEntryCountChanged();

                // コマンドの有効化状態を更新
                ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// After an input cell changes it re-judges the layout for sort files, stores direct-table
        /// conversions for items without key conversion, and notifies Manager.Input with the list
        /// index. Rows of items that have an inside or separate display field are then redrawn.
        /// </summary>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // 先頭のフォーカス復元用のダミー行はなにもしない
            if (MlGridView.IsDataRowHandle(grdView.FocusedRowHandle) == false)
            {
                // フォーカス復元用のダミー行
                return;
            }

            PresetDataEditorSettings oSetting = GetColumnSetting(e.Column);
            Input oInput = (oSetting != null) ? oSetting.MLFileInputItem : null;
            FieldInformation oFormar = (oSetting != null) ? oSetting.FieldInformation : null;

            if (oInput == null)
            {
                return;
            }

            FieldSettings oFieldSettings = ViewModel.FieldSettings;
            PresetRecord oRow = e.Row as PresetRecord;
            if (oRow == null)
            {
                return;
            }
            int nListIndex = grdCtrl.GetListIndexByRowHandle(e.RowHandle);

            if (Manager.File.FileType == EnumFileType.Sort)
            {
                if (PresetRecordBase.JudgeLayout(Manager.File.FilePath, Manager.File.MLFile, oFieldSettings, oRow.InputValues, out string filename))
                {
                    // The path of the layout that matches the row's values is stored, or an empty
                    // string when none matches, and the view model is notified either way.
                    oRow.SortJudgeLayoutFilePath = filename;
                }
                else
                {
                    oRow.SortJudgeLayoutFilePath = string.Empty;
                }
                ViewModel.NotifyFocusedRecordLayoutFileNameChanged();
            }

            // 直接テーブルで変換文字列作成しない場合の対応
            if ((oInput.IsDirectTable == true) && (oInput.TableDisplaySettings.IsConverKey == false))
            {
                Manager.Input.SetDirectTableConvertedValue(oFieldSettings, oRow.InputValues, oInput, false);
            }

            // 入力データ値が変更された旨の通知
            // ※ 外部データではHandled = trueで伝播を抑制している部分があるため、こちら側で通知を行う
            Manager.Input.NotifyInputValueChanging(oFieldSettings, oRow.InputValues, oInput, nListIndex, true);

            if (oInput.IsInsideEditDisplayFiled == true)
            {
                RefreshInputEditField(nListIndex, oFormar, oInput);
                return;
            }

            // どのデザインエディターも更新
            if (oInput.IsEditDisplayFiled == true)
            {
                RefreshInputEditField(nListIndex, oFormar, oInput);
            }
        }

        /// <summary>
        /// Routes the grid's unbound reads and writes. The row-number column is computed on read,
        /// input columns read from and write to InputValues, and display columns answer reads only.
        /// Columns without settings get no value.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            int nRowVisibleIndex = e.ListSourceRowIndex;
            PresetRecord oRecord = grdCtrl.GetRowByListIndex(nRowVisibleIndex) as PresetRecord;

            if ((e.Column == colRowNumber) && (e.IsGetData == true))
            {
                GetUnboundNumberColumn(oRecord, e);
                return;
            }

            var oEditorSetting = GetColumnSetting(e.Column);

            var oDispInputItem = (oEditorSetting != null) ? oEditorSetting.MLFileInputItem : null;
            if (oEditorSetting != null)
            {
                if ((oEditorSetting.EditorType == EnumEditorType.InputValue)
                    || (oEditorSetting.EditorType == EnumEditorType.PrintQuantity))
                {
                    if (oEditorSetting.InputFieldType == EnumInputFieldType.Input && oDispInputItem != null)
                    {
                        if (e.IsGetData == true)
                        {
                            GetUnboundInputItemColumn(oDispInputItem, oRecord, e);
                            return;
                        }
                        else
                        {
                            SetUnboundInputItemColumn(oDispInputItem, oRecord, e);
                            return;
                        }
                    }
                }
            }

            if (oEditorSetting != null)
            {
                if ((oEditorSetting.EditorType == EnumEditorType.InputValue)
                    || (oEditorSetting.EditorType == EnumEditorType.PrintQuantity))
                {
                    if (oEditorSetting.InputFieldType != EnumInputFieldType.Input && oDispInputItem != null)
                    {
                        if (e.IsGetData == true)
                        {
                            GetUnboundInputEditValueColumn(oEditorSetting.FieldInformation, oDispInputItem, oRecord, e);
                            return;
                        }
                        else
                        {
                            //なにもしない
                            return;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// For items whose display text sits inside the input cell, the shown text is replaced by
        /// GetEditDisplayText while the stored value stays as it is, with null formatted as an
        /// empty string. New rows and other columns keep the default text.
        /// </summary>
        private void grdCtrl_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            PresetRecord oRow = e.Row as PresetRecord;

            if (oRow == null || oRow.IsStatusNew)
            {
                return;
            }

            var oEditorSetting = GetColumnSetting(e.Column);
            Input oDispInputItem = null;
            if (oEditorSetting == null || oEditorSetting.MLFileInputItem == null)
            {
                return;
            }

            oDispInputItem = oEditorSetting.MLFileInputItem;
            if (oDispInputItem == null)
            {
                return;
            }

            if (oDispInputItem.IsInsideEditDisplayFiled != true)
            {
                return;
            }

            string value;
            if (e.Value == null)
            {
                value = string.Empty;
            }
            else
            {
                value = e.Value.ToString();
            }

            e.DisplayText = Manager.Input.GetEditDisplayText(
                 Manager.File.MLEdit
                 , value
                 , oDispInputItem
                 , Manager.File.FilePath
                 , Manager.File.MLFile
                 , Manager.File.GlobalFile
                 , ViewModel.FieldSettings
                 , oRow.InputValues
                 , DateTime.Now
             );
        }

        /// <summary>
        /// Checks the call key against all records, passing the file's code page name. A failure
        /// marks the row invalid with a warning and the message, which makes the grid raise
        /// InvalidRowException.
        /// </summary>
        private void grdView_ValidateRow(object sender, GridRowValidationEventArgs e)
        {
            // レコードはPresetRecord型ではない
            if (!(e.Row is PresetRecord))
            {
                return;
            }

            PresetRecord oRecord = e.Row as PresetRecord;
            // 新規追加行は対象外
            if (oRecord.IsStatusNew)
            {
                return;
            }

            // 呼番の検証を実行する
            string sValidateError;
            if (oRecord.DoValidateCallKey(Manager.File.CodePageName, ViewModel.PresetRecords, out sValidateError) == false)
            {
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                e.IsValid = false;
                e.ErrorContent = sValidateError;
                return;
            }
        }

        private void grdView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // NoAction turns off the grid's own error handling, so the warning box is the only
            // feedback. Focus then returns to the call-key column with an editor open, at Loaded
            // priority.
            e.ExceptionMode = ExceptionMode.NoAction;

            MessageBoxBase.ShowWarnningLevelMessage(e.ErrorText, MessageBoxButton.OK, null, @"#AppName#");
            
            // Shift+Tabを押下してBeanMLに移動した場合、行選択状態になっているので、
            // 編集モードに移行できるように対応
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(delegate ()
            {
                grdView.FocusedColumn = colCallKey;
                grdView.ShowEditor();
            }));
        }

        /// <summary>
        /// Sends the focused list index to the view model, or null for a non-data handle; command
        /// states are refreshed in finally on both paths.
        /// </summary>
        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            try
            {
                int nRowHandle = grdView.GetFocusedRowHandle();
                if (MlGridView.IsDataRowHandle(nRowHandle) == false)
                {
                    ViewModel.FocusedRecordIndex = null;
                    return;
                }

                int nRecordIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                ViewModel.FocusedRecordIndex = nRecordIndex;
            }
            finally
            {
                ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// Sets any record that is not IsStatusNew back to Entry when the grid commits the row; the
        /// notifications run in finally even for rows that are skipped.
        /// </summary>
        private void grdView_RowUpdated(object sender, RowEventArgs e)
        {
            try
            {

                if (!(e.Row is PresetRecord))
                {
                    return;
                }

                PresetRecord RowValue = e.Row as PresetRecord;

                //プリセットは新規追加行に対し、更新しない
                if (RowValue.IsStatusNew)
                {
                    return;
                }

                // 編集された列の状態を変更
                RowValue.Status = EnumPresetRecordStatus.Entry;
            }
            finally
            {
                //プロパティの更新通知を投げる
                ViewModel.NotifyFocusedRecordStatusChanged();

                //プロパティの更新通知を投げる
                ViewModel.NotifyRecordEntryCountChanged();

                // コマンドの有効化状態を更新
                ViewModel.AllCommandCanExecute();
            }

        }

        /// <summary>
        /// Converts selected row handles to list indexes and drops non-data handles; a null handle
        /// array sets SelectedRecordIndexes to null rather than to an empty list.
        /// </summary>
        private void grdView_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                int[] nSelectedRowHandles = grdView.GetSelectedRowHandles();
                if (nSelectedRowHandles == null)
                {
                    ViewModel.SelectedRecordIndexes = null;
                    return;
                }
                List<int> nSelectedRecordIndexes = new List<int>();
                foreach (int nRowHandle in nSelectedRowHandles)
                {
                    if (MlGridView.IsDataRowHandle(nRowHandle))
                    {
                        int nRecordIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                        nSelectedRecordIndexes.Add(nRecordIndex);
                    }
                }
                ViewModel.SelectedRecordIndexes = nSelectedRecordIndexes;
            }
            finally
            {
                ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// Only FocusedRecordIndex is handled, so the grid's focused row follows the view model's
        /// index.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.FocusedRecordIndex))
            {
                RefreshRowSelection();
            }
        }
        #endregion

    }
}
