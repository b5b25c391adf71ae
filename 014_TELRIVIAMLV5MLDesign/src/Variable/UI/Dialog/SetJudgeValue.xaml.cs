/*
 * Dialog for choosing up to three judge variables and editing a table of judge value rows, each
 * holding three strings, bound to a JudgeValueSettings DataContext. Whenever there is room under
 * Manager.Variable.JudgeValueItemMax, the JudgeValues collection ends with a null entry that the
 * grid shows as its new-row placeholder, and that maximum counts the placeholder too.
 * DataContextChanged, delete and import add the placeholder; typing into it or running Add turns
 * it into real rows; OK removes it. Unbound grid columns read and write the three Values slots
 * directly, and routed commands add, delete, reorder, import and export rows as tab-separated
 * text. On OK, judge items whose variable is no longer selectable are cleared and their value
 * column blanked before the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign;
using TextEditBase = TELRIVIA.MLV5.Controls.TextEditBase;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 判別値設定ダイアログ
    /// </summary>
    public partial class SetJudgeValue : ThemedWindowBase
    {
        #region 定数(構造体)

        /// <summary>
        /// 素材ファイル書式構造体
        /// </summary>
        private struct Const_FileFormat
        {
            /// <summary>
            /// Quote character and quoting and trimming flags for delimited material files.
            /// </summary>
            public const Char QuotedChar = '"';
            public const bool HasFieldsEnclosedInQuotes = true;
            public const bool AddQuateMarkAllField = false;
            public const bool IsTrimSpaceTab = false;
        }

        /// <summary>
        /// リソースのキーを定義する。出力用項目。
        /// </summary> 
        private struct Const_ResourceKey_Header
        {
            /// <summary>
            /// Resource keys for the three column titles written as the first line of an exported
            /// file; import skips that line.
            /// </summary>
            public const String DispColJudge1 = "DispColJudge1.Header";
            public const String DispColJudge2 = "DispColJudge2.Header";
            public const String DispColJudge3 = "DispColJudge3.Header";
        }

        /// <summary>
        /// リソースのキーを定義する。ファイルからのインポート用項目。
        /// </summary>
        private struct Const_ResourceKey_Import
        {
            /// <summary>
            /// Resource keys for the open-file dialog's title and filter.
            /// </summary>
            public const String Title = "Import.Title";
            public const String Filter = "Import.Filter";
        }

        /// <summary>
        /// リソースのキーを定義する。ファイルエクスポート用項目。
        /// </summary>
        private struct Const_ResourceKey_Export
        {
            /// <summary>
            /// Resource keys for the save-file dialog's title and filter.
            /// </summary>
            public const String Title = "Export.Title";
            public const String Filter = "Export.Filter";
        }

        #endregion

        #region 独自Command定義
        /// <summary>
        /// Each command is handled by the matching Executed and CanExecute methods below;
        /// DeleteCommand is also raised directly from the Delete key in grdView_PreviewKeyDown.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();
        public static RoutedCommand ImportCommand = new RoutedCommand();
        public static RoutedCommand ExportCommand = new RoutedCommand();
        #endregion

        #region メンバ変数(初回読み込みチェック用)
        /// <summary>
        /// Set in the finally block of the first Loaded run, even when MyData was null or setup
        /// threw, so the combo lists and the collection handler are built at most once per window.
        /// </summary>
        public bool m_bInitialLoad = false;	    //初回読み込み完了
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetJudgeValue()
        {
            InitializeComponent();

            // The window title is read from the dialog's string resources.
            Title = GetString("Window.Title");
        }

        #endregion

        #region 依存関係プロパティ
        /// <summary>
        /// Together with EditVariableNumber, this decides which variables
        /// Manager.Variable.GetJudgeVariableItems offers; both must be set before Loaded builds the
        /// combo lists, and both are read again on OK.
        /// </summary>
        public static readonly DependencyProperty SetVariableTypeProperty =
        DependencyProperty.Register("SetVariableType", typeof(EnumSetVariableType), typeof(SetJudgeValue), new PropertyMetadata(default(EnumSetVariableType)));

        //判別値設定変数
        public static readonly DependencyProperty EditVariableNumberProperty =
       DependencyProperty.Register("EditVariableNumber", typeof(VariableNumber), typeof(SetJudgeValue), new PropertyMetadata(null));

        /// <summary>
        /// Separate item lists for the three judge variable combo boxes and the condition combo
        /// box; each stays null until the first Loaded run fills it.
        /// </summary>
        public static readonly DependencyProperty JudgeVariableOneItemsItemsProperty =
            DependencyProperty.Register("JudgeVariableOneItems", typeof(List<ComboBoxEditItem>), typeof(SetJudgeValue), new PropertyMetadata(null));

        public static readonly DependencyProperty JudgeVariableTowItemsItemsProperty =
            DependencyProperty.Register("JudgeVariableTwoItems", typeof(List<ComboBoxEditItem>), typeof(SetJudgeValue), new PropertyMetadata(null));

        public static readonly DependencyProperty JudgeVariableThreeItemsItemsProperty =
            DependencyProperty.Register("JudgeVariableThreeItems", typeof(List<ComboBoxEditItem>), typeof(SetJudgeValue), new PropertyMetadata(null));

        public static readonly DependencyProperty JudgeConditionItemsProperty =
            DependencyProperty.Register("JudgeConditionItems", typeof(List<ComboBoxEditItem>), typeof(SetJudgeValue), new PropertyMetadata(null));
        #endregion

        #region プロパティ
        /// <summary>
        /// JudgeValueSettings taken from DataContext, or null when it is missing or of another
        /// type; Loaded, DataContextChanged and OK return early on null.
        /// </summary>
        private JudgeValueSettings MyData
        {
            get { return this.DataContext as JudgeValueSettings; }
        }

        /// <summary>
        /// 判別値を持てる変数タイプ（コンパクト用）
        /// </summary>
        public EnumSetVariableType SetVariableType
        {
            get { return (EnumSetVariableType)GetValue(SetVariableTypeProperty); }
            set { SetValue(SetVariableTypeProperty, value); }
        }

        //判別値設定変数
        public VariableNumber EditVariableNumber
        {
            get { return (VariableNumber)GetValue(EditVariableNumberProperty); }
            set { SetValue(EditVariableNumberProperty, value); }
        }

        public List<ComboBoxEditItem> JudgeVariableOneItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(JudgeVariableOneItemsItemsProperty); }
            set { SetValue(JudgeVariableOneItemsItemsProperty, value); }
        }

        public List<ComboBoxEditItem> JudgeVariableTwoItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(JudgeVariableTowItemsItemsProperty); }
            set { SetValue(JudgeVariableTowItemsItemsProperty, value); }
        }

        public List<ComboBoxEditItem> JudgeVariableThreeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(JudgeVariableThreeItemsItemsProperty); }
            set { SetValue(JudgeVariableThreeItemsItemsProperty, value); }
        }

        public List<ComboBoxEditItem> JudgeConditionItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(JudgeConditionItemsProperty); }
            set { SetValue(JudgeConditionItemsProperty, value); }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 判別変数リスト
        /// </summary>
        /// <remarks></remarks>
        private List<ComboBoxEditItem> GetJudgeVariableItems()
        {
            // Each selectable variable becomes one item with its name as display text and a clone
            // of its number as Tag.
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem>();
            try
            {
                foreach (var oVariable in Manager.Variable.GetJudgeVariableItems(this.SetVariableType, this.EditVariableNumber))
                {
                    oItems.Add(new ComboBoxEditItem()
                    {
                        Tag = oVariable.Number.Clone(),
                        Content = oVariable.Name,
                    });
                }
            }
            catch
            {
                // If the query or enumeration throws, the partly filled list is emptied, so the
                // combo box shows no choices instead of raising an error.
                oItems.Clear();
            }
            return oItems;
        }

        /// <summary>
        /// Collects the grid's selected rows only when the grid is bound to an ArrayOfJudgeValue;
        /// otherwise an empty list is returned.
        /// </summary>
        private List<JudgeValue> GetSelectedRowItems()
        {
            var items = new List<JudgeValue>();
            if (this.grdCtrl.ItemsSource is ArrayOfJudgeValue)
            {
                foreach (JudgeValue selectedItem in this.grdView.SelectedRows)
                {
                    items.Add(selectedItem);
                }
            }
            return items;
        }
        //Menuを閉じる
        private void CloseContextMenu()
        {
            // Closes any open popup of the bar manager, such as a context menu, before a command
            // changes the rows.
            dxbManager.CloseAllPopups();
        }

        #endregion

        #region イベント

        /// <summary>
        /// 初期化完了後
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.m_bInitialLoad == false)
                {
                    // Returning here still runs the finally block, so a window first loaded
                    // without data never builds its lists later.
                    if (this.MyData == null) { return; }

                    // Each judge variable combo box gets its own list instance from a separate
                    // call.
                    this.JudgeVariableOneItems = GetJudgeVariableItems();
                    this.JudgeVariableTwoItems = GetJudgeVariableItems();
                    this.JudgeVariableThreeItems = GetJudgeVariableItems();
                    // Condition choices are built from the EnumJudgeCondition type.
                    this.JudgeConditionItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumJudgeCondition));

                    // The grid refresh is queued on the dispatcher instead of running inside the
                    // change notification, so it happens after the collection operation finishes;
                    // the handler is attached only to the collection present at first load.
                    this.MyData.JudgeValues.CollectionChanged += (oSender, oEventArgs) => { this.Dispatcher.BeginInvoke(new Action(() => { this.grdCtrl.RefreshData(); })); };
                    // Sizes the row number column to its content once data is bound.
                    this.grdView.BestFitColumn(this.colNumber);

                    // Focus starts on the first judge variable combo box.
                    this.drpJudgeVariableOne.Focus();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
            finally
            {
                this.m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// DataContextが変化した時に呼ばれるイベント
        /// </summary>
        private void SetJudgeValueDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (this.MyData == null) { return; }

                // Adds the null placeholder only when none exists and the list is below the
                // maximum. Example: with a maximum of 10, four values become five entries ending
                // in null, while ten values get no placeholder.
                if (!this.MyData.JudgeValues.Contains(null) && this.MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                {
                    this.MyData.JudgeValues.Add(null);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// CustomUnboundColumnData
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Row number column: real rows show their 1-based visible position, so the row at
            // visible index 2 shows 3; the null placeholder row shows an asterisk.
            if (e.Column.Name == "colNumber" && e.IsGetData)
            {
                if (this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is JudgeValue)
                {
                    // The list index is turned into a row handle and then into a visible index, so
                    // the number follows the order shown in the grid rather than the collection
                    // order.
                    var index = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex));
                    e.Value = index + 1;
                }
                else
                {
                    e.Value = "*";
                }
            }

            //判別値1
            if (e.Column.Name == "colValue1" && e.IsGetData)
            {
                // Value columns map to Values[0], [1] and [2]; the placeholder row has no
                // JudgeValue, so reads give null and writes are ignored.
                var jv = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as JudgeValue;
                if (jv == null)
                {
                    e.Value = null;
                    return;
                }
                e.Value = jv.Values[0];
            }
            else if (e.Column.Name == "colValue1" && e.IsSetData)
            {
                var jv = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as JudgeValue;

                if (jv == null) { return; }

                // A string is stored as typed and a cleared cell (null) is stored as an empty
                // string; a value of any other type is not stored.
                if (e.Value is String)
                {
                    jv.Values[0] = (String)e.Value;
                }
                else if (e.Value == null)
                {
                    jv.Values[0] = "";
                }
            }
            //判別値2
            else if (e.Column.Name == "colValue2" && e.IsGetData)
            {
                // Same read and write rules as the first value column, for slot 1.
                var jv = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as JudgeValue;
                if (jv == null)
                {
                    e.Value = null;
                    return;
                }
                e.Value = jv.Values[1];
            }
            else if (e.Column.Name == "colValue2" && e.IsSetData)
            {
                var jv = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as JudgeValue;

                if (jv == null) { return; }

                if (e.Value is String)
                {
                    jv.Values[1] = (String)e.Value;
                }
                else if (e.Value == null)
                {
                    jv.Values[1] = "";
                }
            }
            //判別値3
            else if (e.Column.Name == "colValue3" && e.IsGetData)
            {
                // Same read and write rules as the first value column, for slot 2.
                var jv = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as JudgeValue;
                if (jv == null)
                {
                    e.Value = null;
                    return;
                }
                e.Value = jv.Values[2];
            }
            else if (e.Column.Name == "colValue3" && e.IsSetData)
            {
                var jv = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as JudgeValue;

                if (jv == null) { return; }

                if (e.Value is String)
                {
                    jv.Values[2] = (String)e.Value;
                }
                else if (e.Value == null)
                {
                    jv.Values[2] = "";
                }
            }
        }

        /// <summary>
        /// CellValueChanging
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            var isIMERow = false;
            var editvalue = String.Empty;
            // Acts only on the first edit typed into the placeholder row: the old value is null,
            // no row object exists yet, and the focused row is the last visible one.
            if (e.OldValue == null
                && e.Value != null
                && e.Row == null
                && this.grdView.FocusedRowHandle >= this.grdCtrl.VisibleRowCount - 1) //最終行に対して行う
            {
                //IMEの状態を取得
                if (this.grdView.ActiveEditor != null && this.grdView.ActiveEditor is TextEditBase)
                {
                    // A TextEditBase flagged with IgnoreIMEValidate marks text still being
                    // composed; its current text is saved so it can be put back into the editor
                    // after the rows change.
                    var txt = this.grdView.ActiveEditor as TextEditBase;
                    if (txt != null && txt.IgnoreIMEValidate)
                    {
                        isIMERow = true;
                        editvalue = txt.EditValue != null ? txt.EditValue.ToString() : string.Empty;
                    }
                }
                // Below the maximum, a new JudgeValue is inserted just before the trailing null,
                // so the placeholder stays last. Example: [A, null] with a maximum of 5 becomes
                // [A, new, null], and the selection moves to the second-to-last visible row.
                if (this.MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                {
                    //編集された場合
                    //1行追加
                    this.MyData.JudgeValues.Insert(this.MyData.JudgeValues.Count - 1, new JudgeValue());
                    this.grdView.ClearSelection();
                    this.grdView.SelectRow(this.grdCtrl.VisibleRowCount - 2);
                }
                else if (this.MyData.JudgeValues.Contains(null))
                {
                    // At the maximum, the placeholder itself fills the last slot, so it is swapped
                    // for a real row, leaving a full list with no placeholder. Example: with a
                    // maximum of 3, [A, B, null] becomes [A, B, new] and the grid focuses the new
                    // row.
                    this.MyData.JudgeValues.Remove(null);

                    //1行追加
                    this.MyData.JudgeValues.Add(new JudgeValue());

                    //フォーカス移動
                    grdView.SetGridFocus(MyData.JudgeValues[MyData.JudgeValues.Count - 1]);
                }

                // Reopens the editor and puts the saved composed text back so it is not lost when
                // the row changes.
                if (isIMERow && String.IsNullOrEmpty(editvalue) == false)
                {
                    this.grdView.ShowEditor();
                    if (this.grdView.ActiveEditor != null)
                    {
                        this.grdView.ActiveEditor.EditValue = editvalue;
                    }
                }

                // Commits the editor value, refreshes the grid so the changed rows appear, and
                // reopens the editor so typing can continue.
                this.grdView.PostEditor();
                this.grdCtrl.RefreshData();
                this.grdView.ShowEditor();
            }
        }

        /// <summary>
        /// キー入力に応じた処理
        /// </summary>
        private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Rows are deleted only when no cell editor is open, so Delete inside a cell still
                // edits text; marking the event handled keeps the grid from processing the key as
                // well.
                if (this.grdView.ActiveEditor != null) { return; }
                DeleteCommand.Execute(this.grdCtrl, this.grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // On the last visible column of any row but the last, the selection moves to the
                // next row handle. Example: focused handle 1 with 4 visible rows selects handle 2,
                // while on handle 3 the sum 3 + 1 equals 4 and nothing changes. The key is not
                // marked handled.
                var gridView = sender as MlTableView;
                if (gridView != null &&
                    gridView.VisibleColumns.Last() == gridView.Grid.CurrentColumn &&
                    gridView.Grid.VisibleRowCount != gridView.FocusedRowHandle + 1)
                {
                    this.grdView.ClearSelection();
                    this.grdView.SelectRow(gridView.FocusedRowHandle + 1);
                }
            }
        }
        #endregion

        #region コマンド
        #region [追加]
        /// <summary>
        /// 追加_実行
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                // Any open editor is closed first so the add sees the committed cell values.
                if (this.grdView.ActiveEditor != null) { this.grdView.CloseEditor(); }

                // Below the maximum, the grid view inserts the new row with its own insert logic;
                // at the maximum, the placeholder is swapped for a real row, as in cell editing.
                if (this.MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                {
                    var jItem = new JudgeValue();
                    this.grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, jItem);
                }
                else if (this.MyData.JudgeValues.Contains(null))
                {
                    MyData.JudgeValues.Remove(null);
                    MyData.JudgeValues.Add(new JudgeValue());
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// 追加_可能かどうか
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // CanExecute starts as false, so the early return when the focused and selected
                // rows differ leaves the command disabled.
                if (!(this.grdCtrl.ItemsSource is ArrayOfJudgeValue)) { e.CanExecute = false; return; }
                //フォーカス行と選択行が異なる場合はFalse
                if (!this.grdView.IsEqualSelectedRowFocusedRow()) { return; }

                // With no placeholder the list must be below the maximum; with a placeholder,
                // which gets replaced, the count may equal the maximum. Example: with a maximum of
                // 5, [A, B, C, D, null] allows Add but [A, B, C, D, E] does not.
                if (!MyData.JudgeValues.Contains(null))
                {
                    if (MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                    {
                        e.CanExecute = true; return;
                    }
                }
                else
                {
                    if (MyData.JudgeValues.Count <= Manager.Variable.JudgeValueItemMax)
                    {
                        e.CanExecute = true; return;
                    }
                }
                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                // If the check throws, the command stays enabled.
                e.CanExecute = true;
            }
        }
        #endregion

        #region [削除]
        /// <summary>
        /// 削除_実行
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (this.grdView.ActiveEditor != null) { this.grdView.CloseEditor(); }

                // Selected rows are copied into a separate list so the deletion does not iterate
                // the live selection.
                var buffer = new List<JudgeValue>();
                foreach (JudgeValue item in this.grdView.SelectedRows)
                {
                    buffer.Add(item);
                }

                this.grdView.DeleteRow(buffer);

                // Deleting may remove the placeholder or free a slot, so the placeholder is added
                // back when it is absent and the list is below the maximum. Example: with a
                // maximum of 3, deleting B from [A, B, C] gives [A, C, null].
                if (!MyData.JudgeValues.Contains(null) && MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                {
                    MyData.JudgeValues.Add(null);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// 削除_可能かどうか
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when IsSelectedDataRow reports a data row; an exception leaves the
            // command disabled.
            e.CanExecute = false;

            try
            {
                if (!this.grdView.IsSelectedDataRow()) { return; }

                e.CanExecute = true;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }
        #endregion

        #region [上へ移動]
        /// <summary>
        /// 上へ移動_実行
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (this.grdView.ActiveEditor != null) { this.grdView.CloseEditor(); }

                object selectedItem;
                // The collection's Up moves the selected JudgeValue one place earlier.
                if (this.grdView.GetSelectedItem(out selectedItem))
                {
                    this.MyData.JudgeValues.Up(selectedItem as JudgeValue);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// 上へ移動_可能かどうか
        /// </summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The first entry cannot move up, and a selected placeholder (null item) also disables
            // the command.
            if (!(this.grdCtrl.ItemsSource is ArrayOfJudgeValue)) { e.CanExecute = false; return; }
            //フォーカス行と選択行が異なる場合はFalse
            if (!this.grdView.IsEqualSelectedRowFocusedRow()) { return; }

            object item;

            if (this.grdView.GetSelectedItem(out item) && item != null)
            {
                if (!item.Equals(MyData.JudgeValues[0]))
                {
                    e.CanExecute = true; return;
                }
            }
            e.CanExecute = false;
        }
        #endregion

        #region [下へ移動]
        /// <summary>
        /// 下へ移動_実行
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (this.grdView.ActiveEditor != null) { this.grdView.CloseEditor(); }

                object selectedItem;
                // The collection's Down moves the selected JudgeValue one place later.
                if (this.grdView.GetSelectedItem(out selectedItem))
                {
                    this.MyData.JudgeValues.Down(selectedItem as JudgeValue);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// 下へ移動_可能かどうか
        /// </summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(this.grdCtrl.ItemsSource is ArrayOfJudgeValue)) { e.CanExecute = false; return; }
            //フォーカス行と選択行が異なる場合はFalse
            if (!this.grdView.IsEqualSelectedRowFocusedRow()) { return; }

            object item;

            // Needs at least two entries. With a placeholder present, the second-to-last entry is
            // the last real row and cannot move down, which also keeps rows above the placeholder.
            // Example: [A, B, null] enables Down for A but not for B.
            if (this.grdView.GetSelectedItem(out item) && item != null && this.MyData.JudgeValues.Count >= 2)
            {
                if (this.MyData.JudgeValues.Contains(null))
                {
                    if (!item.Equals(MyData.JudgeValues[MyData.JudgeValues.Count - 2]))
                    {
                        e.CanExecute = true; return;
                    }
                }
                else
                {
                    if (!item.Equals(this.MyData.JudgeValues[this.MyData.JudgeValues.Count - 1]))
                    {
                        e.CanExecute = true; return;
                    }
                }
            }
            e.CanExecute = false;
        }
        #endregion
        #endregion

        /// <summary>
        /// OKボタン押下時のイベント
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.MyData == null) { return; }
                var ActiveExists = false; //有効な変数が一つでも有る場合
                // Selectable variables are fetched once; to stay enabled, a judge item's variable
                // must resolve, have a valid number and appear in this list.
                var judgevariable = Manager.Variable.GetJudgeVariableItems(this.SetVariableType, this.EditVariableNumber);

                //有効でない場合、その項目の判別値を全て削除する
                for (int i = 0; i < this.MyData.JudgeItems.Count(); i++)
                {
                    var checkflg = false;
                    VariableItem variable;
                    if (judgevariable != null && Manager.Variable.GetVariable(this.MyData.JudgeItems[i].Variable, out variable))
                    {
                        if (variable != null && variable.Number != null && variable.Number.IsValid && judgevariable.Contains(variable)) { checkflg = true; }
                    }

                    if (checkflg)
                    {
                        this.MyData.JudgeItems[i].IsEnabled = true;
                        ActiveExists = true;
                    }
                    else
                    {
                        // Items that fail the check lose their variable and are disabled.
                        this.MyData.JudgeItems[i].Variable = null;
                        this.MyData.JudgeItems[i].IsEnabled = false;
                    }
                }

                if (!ActiveExists)
                {
                    // With no enabled variable, every value row is removed, including the
                    // placeholder.
                    this.MyData.JudgeValues.Clear();
                }
                else
                {
                    //変数が有効でない場合
                    for (int i = 0; i < MyData.JudgeItems.Count(); i++)
                    {
                        //無効の場合
                        if (!MyData.JudgeItems[i].IsEnabled)
                        {
                            // Column i of every row belongs to judge item i, so a disabled item
                            // has that column blanked in all real rows.
                            foreach (var judgeValue in MyData.JudgeValues)
                            {
                                if (judgeValue != null)
                                {
                                    judgeValue.Values[i] = "";
                                }
                            }

                        }
                        else
                        {
                            //最後のスペースは削除
                            foreach (var judgeValue in MyData.JudgeValues)
                            {
                                // Enabled columns lose trailing white space only; leading spaces
                                // are kept.
                                if (judgeValue != null && !string.IsNullOrEmpty(judgeValue.Values[i]))
                                {
                                    judgeValue.Values[i] = judgeValue.Values[i].TrimEnd();
                                }
                            }
                        }
                    }
                }

                //ここでnullある場合弾く
                if (MyData.JudgeValues.Contains(null))
                {
                    // Remove drops only the first null, which is enough because the dialog adds a
                    // null only when none is present.
                    MyData.JudgeValues.Remove(null);
                }

                // Setting DialogResult to true makes the caller's ShowDialog return true with
                // MyData edited in place.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }


        private void ImportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The user picks a text or CSV file and an encoding; cancelling leaves the data
            // untouched.
            var ofd = CustomOpenFileDialog.Create(EnumFileDialogType.SelectCsvOrTxt);
            ofd.Title = this.GetString(Const_ResourceKey_Import.Title);
            ofd.Filter = this.GetString(Const_ResourceKey_Import.Filter);
            ofd.IsMultiSelect = false;
            ofd.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
            if (!ofd.ShowDialog(this).Equals(EnumResult.OK)) { return; }

            // All rows are parsed into importValues before MyData changes, so a read error only
            // shows a message and keeps the current list.
            var importValues = new List<JudgeValue>();
            var encoding = LibString.GetEncoding(ofd.EncodeType);
            try
            {
                //指定したファイルのみを読み取る。
                using (var reader = new CustomStreamReader(ofd.FileName, encoding))
                {
                    //初期値を指定する。
                    reader.DelimiteredCharacter = '\t';
                    // Fields are tab-separated and may be quoted, and surrounding spaces are kept.
                    reader.QuotedCharacter = '"';
                    reader.HasFieldsEnclosedInQuotes = true;
                    reader.TrimWhiteSpace = false;

                    var lineNum = 0;
                    while (!reader.EndOfData)
                    {
                        lineNum++;
                        //先頭行はヘッダ。
                        if (lineNum == 1)
                        {
                            // The first line is read and discarded as the header row, as written
                            // by export.
                            reader.ReadFields();
                        }
                        else
                        {
                            //タブ区切りの各項目を判別値に入れていく
                            var fields = reader.ReadFields();
                            var jv = new JudgeValue();
                            // Only the first three fields are used: extra fields are ignored and
                            // missing ones keep the new JudgeValue's defaults. Example: a line
                            // with the fields x and y fills slots 0 and 1 only.
                            for (var i = 0; i < fields.Length; i++)
                            {
                                if (i == 0)
                                {
                                    jv.Values[0] = fields[i];
                                }
                                else if (i == 1)
                                {
                                    jv.Values[1] = fields[i];
                                }
                                else if (i == 2)
                                {
                                    jv.Values[2] = fields[i];
                                }
                            }

                            importValues.Add(jv);
                        }
                    }
                }
                // Existing rows are replaced; rows past the maximum are dropped, and the
                // placeholder is added only if room remains. Example: with a maximum of 5, seven
                // data lines keep the first five and no placeholder, while three lines give three
                // rows plus null.
                MyData.JudgeValues.Clear();
                foreach (var item in importValues)
                {
                    if (MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                    {
                        MyData.JudgeValues.Add(item);
                    }
                }

                if (MyData.JudgeValues.Count < Manager.Variable.JudgeValueItemMax)
                {
                    MyData.JudgeValues.Add(null);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown as a localized error message instead of being
                // rethrown.
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowErrorLevelMessage(this.GetString("Message.E_ImportFromFile"));
            }
        }
        private void ImportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Import is disabled in the compact edition.
            e.CanExecute = !Manager.App.IsCompactEdition;
        }

        private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var sfd = CustomSaveFileDialog.Create(EnumFileDialogType.SaveJudgeValue);
            sfd.Title = this.GetString(Const_ResourceKey_Export.Title);
            sfd.Filter = this.GetString(Const_ResourceKey_Export.Filter);
            sfd.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
            // Cancelling the save dialog writes nothing.
            if (!sfd.ShowDialog(this).Equals(EnumResult.OK)) { return; }

            var encoding = LibString.GetEncoding(sfd.EncodeType);
            char delimiter = '\t';
            try
            {
                // The file is overwritten, since append is false, using the chosen encoding.
                using (StreamWriter writer = new StreamWriter(sfd.FileName, false, encoding))
                {
                    List<String> outputDatas = new List<String>();
                    // The header line holds the three localized column titles, which import skips
                    // when reading the file back.
                    outputDatas.Add(GetString(Const_ResourceKey_Header.DispColJudge1));
                    outputDatas.Add(GetString(Const_ResourceKey_Header.DispColJudge2));
                    outputDatas.Add(GetString(Const_ResourceKey_Header.DispColJudge3));
                    var ln0 = LibString.MakeSeparatorText(outputDatas, delimiter, '"', true, false);
                    writer.WriteLine(ln0);

                    foreach (JudgeValue values in MyData.JudgeValues)
                    {
                        //nullの場合は出力しない
                        if (values == null) { continue; }

                        // Each real row writes every entry of its Values array in order, joined by
                        // tabs with the same quoting arguments as the header.
                        outputDatas = new List<String>();

                        if (null != values.Values)
                        {
                            for (var i = 0; i < values.Values.Length; i++)
                            {
                                outputDatas.Add(values.Values[i]);
                            }
                        }

                        ln0 = LibString.MakeSeparatorText(outputDatas, delimiter, '"', true, false);

                        writer.WriteLine(ln0);
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
                // Failures are logged and shown as a localized error message.
                MessageBoxBase.ShowErrorLevelMessage(this.GetString("Message.E_ExportToFile"));
            }
        }

        private void ExportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export is disabled in the compact edition.
            e.CanExecute = !Manager.App.IsCompactEdition;
        }

        /// <summary>
        /// 「ヘルプ」押下時処理＆ F1 押下
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for this dialog's HelpId; failures are passed to HandleException.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
    }
}
