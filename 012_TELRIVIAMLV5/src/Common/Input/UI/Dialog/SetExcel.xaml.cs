using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// Excel設定ダイアログ（入力データを Excel のシートから読み込む設定）。
    /// The workbook, the sheet and whether its first row names the columns are chosen first; the
    /// sheet's column names then fill the field grid (one row per input item), the condition grid
    /// (which rows are read) and the sort grid. The settings passed in are edited in place and
    /// stay the DataContext; the caller takes them when the dialog closes with OK.
    /// </summary>
    public partial class SetExcel : ThemedWindowBase
    {
        #region Constants
        private static class Const
        {
            /// <summary>検索条件の最大数</summary>
            public const int MaxConditionItem = 100;

            /// <summary>ソート条件の最大数</summary>
            public const int MaxSortItem = 100;

            /// <summary>ファイル選択のフィルタ</summary>
            public const string ExcelFilter = "Excel (*.xlsx;*.xls)|*.xlsx;*.xls";

            public struct ResourceKeys
            {
                public const string WindowTitle = "Window.Title";
                public const string FileDialogTitle = "FileDialog.Title";
                public const string W_FileNoSelect = "MessageBoxText.W_FileNoSelect";
                public const string W_ReadFailed = "MessageBoxText.W_ReadFailed";
                public const string W_TableNoSelect = "MessageBoxText.W_TableNoSelect";
                public const string W_FieldNoSelect = "MessageBoxText.W_FieldNoSelect";
                public const string W_FieldNameEmpty = "MessageBoxText.W_FieldNameEmpty";
                public const string W_FieldNameEmptySort = "MessageBoxText.W_FieldNameEmptySort";
                public const string W_InputItemInValid = "MessageBoxText.W_InputItemInValid";
                public const string W_AutoReadItemInValid = "MessageBoxText.W_AutoReadItemInValid";
            }
        }
        #endregion

        #region Commands
        public static readonly RoutedCommand ReferenceCommand = new RoutedCommand();
        public static readonly RoutedCommand AddCommand = new RoutedCommand();
        public static readonly RoutedCommand DeleteCommand = new RoutedCommand();
        public static readonly RoutedCommand MoveUpCommand = new RoutedCommand();
        public static readonly RoutedCommand MoveDownCommand = new RoutedCommand();
        public static readonly RoutedCommand Sort_AddCommand = new RoutedCommand();
        public static readonly RoutedCommand Sort_DeleteCommand = new RoutedCommand();
        public static readonly RoutedCommand Sort_MoveUpCommand = new RoutedCommand();
        public static readonly RoutedCommand Sort_MoveDownCommand = new RoutedCommand();
        public static readonly RoutedCommand OkCommand = new RoutedCommand();
        #endregion

        #region Dependency properties (lists the view binds to)
        /// <summary>
        /// These are dependency properties so the view sees a list when it is replaced. Lists are
        /// always assigned anew rather than changed in place, because changing a list in place
        /// would not notify the binding.
        /// </summary>
        private static readonly DependencyProperty TableNameItemsProperty =
            DependencyProperty.Register(nameof(TableNameItems), typeof(List<string>), typeof(SetExcel), new PropertyMetadata(null));
        private static readonly DependencyProperty FieldItemsProperty =
            DependencyProperty.Register(nameof(FieldItems), typeof(List<string>), typeof(SetExcel), new PropertyMetadata(null));
        private static readonly DependencyProperty ConditionTypeItemsProperty =
            DependencyProperty.Register(nameof(ConditionTypeItems), typeof(List<ComboBoxEditItem>), typeof(SetExcel), new PropertyMetadata(null));
        private static readonly DependencyProperty AutoReadItemsProperty =
            DependencyProperty.Register(nameof(AutoReadItems), typeof(List<ComboBoxEditItem>), typeof(SetExcel), new PropertyMetadata(null));
        private static readonly DependencyProperty CanAutoReadProperty =
            DependencyProperty.Register(nameof(CanAutoRead), typeof(bool), typeof(SetExcel), new PropertyMetadata(false));

        private List<string> TableNameItems
        {
            get { return GetValue(TableNameItemsProperty) as List<string>; }
            set { SetValue(TableNameItemsProperty, value); }
        }

        private List<string> FieldItems
        {
            get { return GetValue(FieldItemsProperty) as List<string>; }
            set { SetValue(FieldItemsProperty, value); }
        }

        private List<ComboBoxEditItem> ConditionTypeItems
        {
            get { return GetValue(ConditionTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(ConditionTypeItemsProperty, value); }
        }

        private List<ComboBoxEditItem> AutoReadItems
        {
            get { return GetValue(AutoReadItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(AutoReadItemsProperty, value); }
        }

        private bool CanAutoRead
        {
            get { return (bool)GetValue(CanAutoReadProperty); }
            set { SetValue(CanAutoReadProperty, value); }
        }
        #endregion

        #region Fields
        private readonly ArrayOfEditFieldItem m_oFieldItems;
        private readonly ArrayOfEditConditionItemExcel m_oConditionItems;
        private readonly ArrayOfEditSortItemExcel m_oSortItems;
        private readonly List<string> m_oFieldTypeItems;
        private readonly List<string> m_oCompareTypeItems;
        private readonly List<string> m_oCompareTargetItems;
        private readonly List<string> m_oSortOrderItems;
        private readonly List<ComboBoxContent> m_oInputNameItems;
        #endregion

        public SetExcel(ExcelSettings oSettings, ArrayOfInputObject oInputObjects)
            : base()
        {
            InitializeComponent();
            this.Title = GetString(Const.ResourceKeys.WindowTitle);
            // A null settings object becomes an empty one, so MyData is never null after
            // construction.
            this.DataContext = oSettings ?? new ExcelSettings();
            // A null input object list is treated as no inputs, which leaves the input-name and
            // auto-read lists empty.
            oInputObjects = oInputObjects ?? new ArrayOfInputObject();

            m_oFieldItems = ArrayOfEditFieldItem.Create(MyData.ExcelFields, oInputObjects);
            m_oConditionItems = ArrayOfEditConditionItemExcel.Create(MyData.ExcelConditionItems, oInputObjects);
            m_oSortItems = ArrayOfEditSortItemExcel.Create(MyData.ExcelSortItems, oInputObjects);
            // The null entry is the grid's placeholder row for a new entry. Each list keeps at
            // most one placeholder, always last, and drops it only while the list holds its
            // maximum of real rows.
            m_oConditionItems.Add(null);
            // Same placeholder rule as for the condition list.
            m_oSortItems.Add(null);
            grdCtrlField.ItemsSource = m_oFieldItems;
            grdCtrlExtract.ItemsSource = m_oConditionItems;
            grdCtrlSort.ItemsSource = m_oSortItems;

            ConditionTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumExcelConditionType));
            m_oFieldTypeItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumExcelFieldType));
            m_oCompareTypeItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumRelationalOperator));
            m_oCompareTargetItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumExcelCompareTarget));
            m_oSortOrderItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumSortOrderInput));
            // Only plain input items (not row items) can be compared against, and they are listed
            // in input order.
            m_oInputNameItems = oInputObjects
                .Where(o => o.InputObjectType == InputSetting.EnumInputObjectType.Input && !o.IsRow)
                .OrderBy(o => o.InputOrder)
                .Select(o => new ComboBoxContent(o.ObjectID, o.Name))
                .ToList();

            // The order matters. Columns need the sheet name, and the auto-read list is built
            // after the search flags.
            this.LoadTableNames();
            this.LoadFieldNames();
            this.UpdateIsExtract();
            this.CreateAutoReadItems();
        }

        private ExcelSettings MyData
        {
            get { return DataContext as ExcelSettings; }
        }

        #region Workbook, sheet and columns

        /// <summary>ブックのシート名の一覧（読めない場合は空）</summary>
        private void LoadTableNames()
        {
            List<string> oNames = new List<string>();
            string sPath = this.GetWorkbookPath();
            // A missing file or a read failure leaves an empty sheet list instead of stopping the
            // dialog.
            if (!string.IsNullOrEmpty(sPath) && System.IO.File.Exists(sPath))
            {
                try
                {
                    oNames = LibExcelReader.GetTableNames(sPath) ?? new List<string>();
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }
            }
            TableNameItems = oNames;
        }

        /// <summary>シートの列名の一覧（先頭行を列名にするかに従う）</summary>
        private void LoadFieldNames()
        {
            List<string> oNames = new List<string>();
            string sPath = this.GetWorkbookPath();
            // A sheet must be chosen as well; otherwise, as on failure, the column list is empty.
            if (!string.IsNullOrEmpty(sPath) && !string.IsNullOrEmpty(MyData.TableName) && System.IO.File.Exists(sPath))
            {
                try
                {
                    // Whether the first row is taken as column names changes the names returned,
                    // so the columns are reloaded when that box changes.
                    DataTable oTable = LibExcelReader.GetDataTable(sPath, MyData.TableName, MyData.SetFirstRowDataAsFieldName);
                    if (oTable != null)
                    {
                        oNames = oTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }
            }
            FieldItems = oNames;
        }

        private string GetWorkbookPath()
        {
            // An empty file name gives an empty path, which makes both loaders return empty lists.
            return string.IsNullOrEmpty(MyData.FileName) ? string.Empty : Manager.File.GetLoadSaveFilePath(MyData.FileName);
        }

        private void ReferenceCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectInputData);
            oDialog.Title = GetString(Const.ResourceKeys.FileDialogTitle);
            oDialog.Filter = Const.ExcelFilter;
            oDialog.FileName = this.GetWorkbookPath();
            if (oDialog.ShowDialog(this) != EnumResult.OK)
            {
                return;
            }
            MyData.FileName = Manager.File.GetRelativeFilePath(oDialog.FileName);
            this.LoadTableNames();
            // After a new workbook is picked, the current sheet is kept if it exists there, and
            // the first sheet is used otherwise. A workbook with no readable sheets leaves the
            // sheet name as it was.
            if (TableNameItems.Count > 0 && !TableNameItems.Contains(MyData.TableName))
            {
                MyData.TableName = TableNameItems[0];
            }
            this.LoadFieldNames();
        }

        /// <summary>
        /// A different sheet means different column names for all three grids.
        /// </summary>
        private void drpTableName_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            this.LoadFieldNames();
        }

        private void chkFirstRow_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            this.LoadFieldNames();
        }

        #endregion

        #region Grids

        private void grdViewField_ShownEditor(object sender, EditorEventArgs e)
        {
            ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
            if (oEditor != null && e.Column.FieldName == "FieldName")
            {
                // The list is assigned each time an editor opens, so it always reflects the
                // current columns.
                oEditor.ItemsSource = FieldItems;
            }
        }

        private void grdViewExtract_ShownEditor(object sender, EditorEventArgs e)
        {
            ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
            if (oEditor == null)
            {
                return;
            }
            switch (e.Column.FieldName)
            {
                case "FieldName":
                    oEditor.ItemsSource = FieldItems;
                    break;
                case "CustomFieldType":
                    oEditor.ItemsSource = m_oFieldTypeItems;
                    break;
                case "CustomCompareType":
                    oEditor.ItemsSource = m_oCompareTypeItems;
                    break;
                case "CustomCompareTarget":
                    oEditor.ItemsSource = m_oCompareTargetItems;
                    break;
                case "CustomCompareData":
                    oEditor.ItemsSource = m_oInputNameItems;
                    break;
            }
        }

        private void grdViewSort_ShownEditor(object sender, EditorEventArgs e)
        {
            ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
            if (oEditor == null)
            {
                return;
            }
            switch (e.Column.FieldName)
            {
                case "FieldName":
                    oEditor.ItemsSource = FieldItems;
                    break;
                case "CustomFieldType":
                    oEditor.ItemsSource = m_oFieldTypeItems;
                    break;
                case "CustomOrderType":
                    oEditor.ItemsSource = m_oSortOrderItems;
                    break;
            }
        }

        /// <summary>空行（null）に値が入ったら条件行にし、次の空行を用意する</summary>
        private void grdViewExtract_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Only picking a column name in the placeholder turns it into a real condition. The
            // first null slot is replaced and a fresh placeholder is appended if the limit allows.
            if (e.Row == null && e.Value != null && e.Column.FieldName == "FieldName")
            {
                int nIndex = m_oConditionItems.IndexOf(null);
                if (nIndex >= 0)
                {
                    m_oConditionItems[nIndex] = new EditConditionItemExcel { FieldName = e.Value as string };
                    AddNullRow(m_oConditionItems, Const.MaxConditionItem);
                }
            }
        }

        private void grdViewExtract_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // A change to the compare target or to the compared item affects the marks and the
            // auto-read list.
            this.UpdateIsExtract();
            this.CreateAutoReadItems();
        }

        private void grdViewSort_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.Row == null && e.Value != null && e.Column.FieldName == "FieldName")
            {
                int nIndex = m_oSortItems.IndexOf(null);
                if (nIndex >= 0)
                {
                    m_oSortItems[nIndex] = new EditSortItemExcel { FieldName = e.Value as string };
                    AddNullRow(m_oSortItems, Const.MaxSortItem);
                }
            }
        }

        private void grdCtrlExtract_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            EditConditionItemExcel oItem = grdCtrlExtract.GetRowByListIndex(e.ListSourceRowIndex) as EditConditionItemExcel;
            switch (e.Column.FieldName)
            {
                case "CustomNumber":
                    NumberCell(e, oItem != null);
                    break;
                case "CustomFieldType":
                    if (oItem != null) { EnumCell(e, () => oItem.FieldType, v => oItem.FieldType = v); }
                    break;
                case "CustomCompareType":
                    if (oItem != null) { EnumCell(e, () => oItem.CompareType, v => oItem.CompareType = v); }
                    break;
                case "CustomCompareTarget":
                    if (oItem != null) { EnumCell(e, () => oItem.CompareTarget, v => oItem.CompareTarget = v); }
                    break;
                case "CustomCompareData":
                    if (oItem == null) { break; }
                    if (e.IsGetData)
                    {
                        // One column serves both compare targets. It shows the input item's name
                        // when comparing with an input item, and the fixed text otherwise.
                        e.Value = oItem.CompareTarget == EnumExcelCompareTarget.Input ? oItem.ItemName : oItem.FixedData;
                    }
                    else if (oItem.CompareTarget == EnumExcelCompareTarget.Input)
                    {
                        // The value is matched by display text first, then taken from the open
                        // editor's selected item. If neither gives a ComboBoxContent, the previous
                        // ID and name stay.
                        ComboBoxContent oContent = m_oInputNameItems.FirstOrDefault(c => c.ToString() == (e.Value as string))
                            ?? (grdViewExtract.ActiveEditor as ComboBoxEdit)?.SelectedItem as ComboBoxContent;
                        if (oContent != null)
                        {
                            oItem.ObjectID = oContent.GetValue() as string;
                            oItem.ItemName = oContent.ToString();
                        }
                    }
                    else
                    {
                        // For fixed data the text is stored as typed, and a non-string value
                        // becomes null.
                        oItem.FixedData = e.Value as string;
                    }
                    break;
            }
        }

        private void grdCtrlSort_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            EditSortItemExcel oItem = grdCtrlSort.GetRowByListIndex(e.ListSourceRowIndex) as EditSortItemExcel;
            switch (e.Column.FieldName)
            {
                case "CustomNumber":
                    NumberCell(e, oItem != null);
                    break;
                case "CustomFieldType":
                    if (oItem != null) { EnumCell(e, () => oItem.FieldType, v => oItem.FieldType = v); }
                    break;
                case "CustomOrderType":
                    if (oItem != null) { EnumCell(e, () => oItem.SortOrderType, v => oItem.SortOrderType = v); }
                    break;
            }
        }

        /// <summary>列挙値の列（表示文字列で出し入れする）</summary>
        private static void EnumCell<TEnum>(GridColumnDataEventArgs e, Func<TEnum> fGet, Action<TEnum> fSet)
        {
            if (e.IsGetData)
            {
                e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(TEnum), fGet());
            }
            else
            {
                // The display string is converted back into the enum value before it is stored.
                fSet((TEnum)DisplayStringAttributeInput.GetEnumValue(typeof(TEnum), e.Value as string));
            }
        }

        /// <summary>行番号の列（空行は *）</summary>
        private static void NumberCell(GridColumnDataEventArgs e, bool bHasItem)
        {
            if (e.IsGetData)
            {
                // Numbers are 1-based, so list index 0 shows as 1. The placeholder shows "*".
                e.Value = bHasItem ? (object)(e.ListSourceRowIndex + 1) : "*";
            }
        }

        /// <summary>
        /// Switching the selection mode switches the marks and the availability of auto-read on or
        /// off.
        /// </summary>
        private void TargetSelection_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            this.UpdateIsExtract();
            this.CreateAutoReadItems();
        }

        /// <summary>項目一覧の検索対象（条件で入力項目と比べる項目）を更新する</summary>
        private void UpdateIsExtract()
        {
            foreach (EditFieldItem oItem in m_oFieldItems)
            {
                // An item is marked only in condition mode and only when some condition compares
                // against its ID.
                oItem.IsExtract = MyData.TargetSelection == EnumExcelTargetSelection.Condition
                    && m_oConditionItems.ContainsObjectID(oItem.ObjectID);
            }
        }

        /// <summary>自動読込のきっかけにできる入力項目（条件で比べている入力項目）</summary>
        private void CreateAutoReadItems()
        {
            // The stored selection is saved before AutoReadItems is replaced and written back
            // afterwards. This covers the case where the combo bound to the new list changes it.
            // The ID is kept even if it is no longer in the list; OK checks it.
            string sSelected = MyData.AutoReadObjectID;
            // This gives one entry per compared input item, even when several conditions compare
            // the same item. The display name is taken from the first of them.
            AutoReadItems = m_oConditionItems
                .Where(o => o != null && o.CompareTarget == EnumExcelCompareTarget.Input && !string.IsNullOrEmpty(o.ObjectID))
                .GroupBy(o => o.ObjectID)
                .Select(g => new ComboBoxEditItem { Tag = g.Key, Content = new ComboBoxContent(g.Key, g.First().ItemName) })
                .ToList();
            MyData.AutoReadObjectID = sSelected;
            // Auto-read is offered only in condition mode and only when at least one condition
            // compares against an input item.
            CanAutoRead = MyData.TargetSelection == EnumExcelTargetSelection.Condition && AutoReadItems.Count > 0;
        }

        #endregion

        #region List commands

        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertRow(m_oConditionItems, FocusedItem(grdViewExtract), new EditConditionItemExcel(), Const.MaxConditionItem);
            // Adding a row can change which input items are compared, so the auto-read list is
            // rebuilt.
            this.CreateAutoReadItems();
        }

        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The limit counts real rows only; the placeholder is not counted.
            e.CanExecute = m_oConditionItems.Count(o => o != null) < Const.MaxConditionItem;
        }

        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteRow(m_oConditionItems, FocusedItem(grdViewExtract));
            this.UpdateIsExtract();
            // Deleting may remove the last condition for an input item, so both the marks and the
            // auto-read list are refreshed.
            this.CreateAutoReadItems();
        }

        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The placeholder cannot be deleted because it is not an EditConditionItemExcel.
            e.CanExecute = FocusedItem(grdViewExtract) is EditConditionItemExcel;
        }

        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MoveRow(m_oConditionItems, FocusedItem(grdViewExtract), -1);
        }

        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanMoveRow(m_oConditionItems, FocusedItem(grdViewExtract), -1);
        }

        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MoveRow(m_oConditionItems, FocusedItem(grdViewExtract), 1);
        }

        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanMoveRow(m_oConditionItems, FocusedItem(grdViewExtract), 1);
        }

        private void Sort_AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertRow(m_oSortItems, FocusedItem(grdViewSort), new EditSortItemExcel(), Const.MaxSortItem);
        }

        private void Sort_AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_oSortItems.Count(o => o != null) < Const.MaxSortItem;
        }

        private void Sort_DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteRow(m_oSortItems, FocusedItem(grdViewSort));
        }

        private void Sort_DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = FocusedItem(grdViewSort) is EditSortItemExcel;
        }

        private void Sort_MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MoveRow(m_oSortItems, FocusedItem(grdViewSort), -1);
        }

        private void Sort_MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanMoveRow(m_oSortItems, FocusedItem(grdViewSort), -1);
        }

        private void Sort_MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MoveRow(m_oSortItems, FocusedItem(grdViewSort), 1);
        }

        private void Sort_MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanMoveRow(m_oSortItems, FocusedItem(grdViewSort), 1);
        }

        /// <summary>グリッドでフォーカスのある行の項目（無ければ null）</summary>
        private static object FocusedItem(MlTableView oView)
        {
            int nRowHandle;
            object oItem;
            // This returns null when nothing is focused.
            return oView.GetFocusedItem(out nRowHandle, out oItem) ? oItem : null;
        }

        /// <summary>空行は常に末尾に一つ（上限に達していなければ）</summary>
        private static void AddNullRow<T>(IList<T> oItems, int nMax) where T : class
        {
            if (!oItems.Contains(null) && oItems.Count(o => o != null) < nMax)
            {
                oItems.Add(null);
            }
        }

        /// <summary>フォーカス行の前（フォーカスが無い・空行なら空行の前）に挿入する</summary>
        private static void InsertRow<T>(IList<T> oItems, object oFocused, T oNew, int nMax) where T : class
        {
            // The new row goes before the focused row. With no focused row, or with the
            // placeholder focused, it goes before the placeholder, or at the end if there is none.
            int nIndex = oFocused is T ? oItems.IndexOf((T)oFocused) : oItems.IndexOf(null);
            if (nIndex < 0)
            {
                nIndex = oItems.Count;
            }
            oItems.Insert(nIndex, oNew);
            // Reaching the limit removes the placeholder. For example, 99 rows plus a placeholder,
            // then one insert, gives 100 rows and no placeholder.
            if (oItems.Count(o => o != null) >= nMax)
            {
                oItems.Remove(null);
            }
        }

        private static void DeleteRow<T>(IList<T> oItems, object oFocused) where T : class
        {
            if (oFocused is T)
            {
                oItems.Remove((T)oFocused);
            }
            // int.MaxValue skips the limit check so that a placeholder removed at the limit comes
            // back after a deletion. Without a focused row this still restores a missing
            // placeholder.
            AddNullRow(oItems, int.MaxValue);
        }

        private static bool CanMoveRow<T>(IList<T> oItems, object oFocused, int nDirection) where T : class
        {
            if (!(oFocused is T))
            {
                return false;
            }
            int nTarget = oItems.IndexOf((T)oFocused) + nDirection;
            // A row may not swap with the placeholder, which keeps the placeholder last.
            return nTarget >= 0 && nTarget < oItems.Count && oItems[nTarget] != null;
        }

        private static void MoveRow<T>(IList<T> oItems, object oFocused, int nDirection) where T : class
        {
            if (!CanMoveRow(oItems, oFocused, nDirection))
            {
                return;
            }
            int nIndex = oItems.IndexOf((T)oFocused);
            T oSwap = oItems[nIndex + nDirection];
            oItems[nIndex + nDirection] = (T)oFocused;
            oItems[nIndex] = oSwap;
        }

        #endregion

        #region OK

        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Pending cell edits are committed first so that the values being checked include what
            // is still open in an editor.
            grdViewField.PostEditor();
            grdViewExtract.PostEditor();
            grdViewSort.PostEditor();

            if (string.IsNullOrEmpty(MyData.FileName))
            {
                this.Warn(Const.ResourceKeys.W_FileNoSelect);
                return;
            }
            if (string.IsNullOrEmpty(MyData.TableName))
            {
                this.Warn(Const.ResourceKeys.W_TableNoSelect);
                return;
            }

            ArrayOfExcelField oFields = new ArrayOfExcelField();
            // Rows with no column chosen are left out. At least one mapped row is required.
            foreach (EditFieldItem oItem in m_oFieldItems.Where(o => !string.IsNullOrEmpty(o.FieldName)))
            {
                oFields.Add(ExcelField.Create(oItem.ObjectID, oItem.FieldName));
            }
            if (oFields.Count == 0)
            {
                this.Warn(Const.ResourceKeys.W_FieldNoSelect);
                return;
            }

            ArrayOfExcelConditionItem oConditions = new ArrayOfExcelConditionItem();
            // Conditions are collected only in condition mode. In any other mode an empty
            // condition list is saved.
            if (MyData.TargetSelection == EnumExcelTargetSelection.Condition)
            {
                foreach (EditConditionItemExcel oItem in m_oConditionItems.Where(o => o != null))
                {
                    if (string.IsNullOrEmpty(oItem.FieldName))
                    {
                        this.Warn(Const.ResourceKeys.W_FieldNameEmpty);
                        return;
                    }
                    // A condition that compares with an input item must name an ID found among the
                    // field grid's items.
                    if (oItem.CompareTarget == EnumExcelCompareTarget.Input && !m_oFieldItems.ContainsObjectID(oItem.ObjectID))
                    {
                        this.Warn(Const.ResourceKeys.W_InputItemInValid);
                        return;
                    }
                    oConditions.Add(ExcelConditionItem.Create(oItem.FieldName, oItem.FieldType, oItem.CompareType, oItem.CompareTarget, oItem.FixedData, oItem.ObjectID));
                }
            }

            ArrayOfExcelSortItem oSorts = new ArrayOfExcelSortItem();
            foreach (EditSortItemExcel oItem in m_oSortItems.Where(o => o != null))
            {
                if (string.IsNullOrEmpty(oItem.FieldName))
                {
                    this.Warn(Const.ResourceKeys.W_FieldNameEmptySort);
                    return;
                }
                oSorts.Add(ExcelSortItem.Create(oItem.FieldName, oItem.FieldType, oItem.SortOrderType, oItem.ObjectID));
            }

            // When auto-read is unavailable or unticked, both the flag and the ID are cleared.
            // Otherwise the chosen ID must be among the field items.
            if (!CanAutoRead || !MyData.IsAutoRead)
            {
                MyData.IsAutoRead = false;
                MyData.AutoReadObjectID = string.Empty;
            }
            else if (!m_oFieldItems.ContainsObjectID(MyData.AutoReadObjectID))
            {
                this.Warn(Const.ResourceKeys.W_AutoReadItemInValid);
                return;
            }

            // The three lists are written only after every check passes, so a warning leaves the
            // stored lists unchanged. Properties bound directly, such as the file and the sheet,
            // are already edited in place.
            MyData.ExcelFields = oFields;
            MyData.ExcelConditionItems = oConditions;
            MyData.ExcelSortItems = oSorts;

            DialogResult = true;
            Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK stays disabled unless the DataContext is an ExcelSettings.
            e.CanExecute = MyData != null;
        }

        private void Warn(string sKey)
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString(sKey), MessageBoxButton.OK, null, "#AppName#");
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        #endregion
    }
}
