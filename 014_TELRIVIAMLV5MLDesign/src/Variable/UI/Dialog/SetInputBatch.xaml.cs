/*
 * Runs a dialog where the user lists variable names and lengths in a grid, by typing, by importing
 * a CSV or text file, or by adding, deleting and reordering rows, and returns the list when OK is
 * pressed. The grid is bound to one ArrayOfBatchCreateItem, which normally ends in a null entry
 * that serves as the row where a new name is typed; the command, import, edit and OK handlers each
 * add, move or remove that null to keep it last and to respect the item cap given to the
 * constructor. Every edit and the OK button run the name validation, which stores a message on
 * each item. The grid reads that message through IDXDataErrorInfo and shows it as a warning. On OK
 * the list, without the null, is put in DataContext and DialogResult is set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    /// <summary>
    /// 変数一括作成ダイアログ
    /// </summary>
    public partial class SetInputBatch : ThemedWindowBase
    {
        #region コマンド

        /// <summary>
        /// Commands for adding, deleting and moving grid rows; each has an Executed and a
        /// CanExecute handler below.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        #endregion

        #region 依存プロパティ

        /// <summary>
        /// Names already taken elsewhere; an item whose name is in this list fails validation, and
        /// a null list skips that check.
        /// </summary>
        public static readonly DependencyProperty UsedVariableNamesProperty =
            DependencyProperty.Register("UsedVariableNames", typeof(List<string>)
            , typeof(SetInputBatch), new PropertyMetadata(null));

        /// <summary>
        /// 使用済み変数名
        /// </summary>
        public List<string> UsedVariableNames
        {
            get { return GetValue(UsedVariableNamesProperty) as List<string>; }
            set { SetValue(UsedVariableNamesProperty, value); }
        }

        #endregion

        #region 内部変数

        /// <summary>
        /// Cap on the number of entries in the grid list; the add command, the import, the delete
        /// and the new-row editing each compare the list count with it.
        /// </summary>
        private int m_nMaxItemCount;
        /// <summary>
        /// Rows shown in the grid; besides BatchCreateItem objects it usually holds one trailing
        /// null entry.
        /// </summary>
        private ArrayOfBatchCreateItem m_oArrayOfBatchCreateItem = new ArrayOfBatchCreateItem();

        #endregion

        #region 定数

        /// <summary>
        /// Resource keys passed to GetString for the dialog's texts and validation messages.
        /// </summary>
        private class Const
        {
            public struct ResourceKey
            {
                public struct Dialog
                {
                    public const string Title = "Dialog.Title";
                    public const string Filter = "Dialog.Filter";
                }
                public struct ItemName
                {
                    public const string VariableName = "ItemName.VariableName";
                }
                public struct Validate
                {
                    public const string InvalidName = "Validate.InvalidName";
                    public const string ExistedName = "Validate.ExistedName";
                    public const string MultipleName = "Validate.MultipleName";
                }
                public struct Window
                {
                    public const string Title = "Window.Title";
                }
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The null entry is added before binding, so the grid opens with only the empty row for
        /// typing a first name.
        /// </summary>
        public SetInputBatch(int nMaxItemCount)
        {
            InitializeComponent();
            Title = GetString(Const.ResourceKey.Window.Title);
            m_nMaxItemCount = nMaxItemCount;
            m_oArrayOfBatchCreateItem.Add(null);
            grdCtrl.ItemsSource = m_oArrayOfBatchCreateItem;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Closes every popup of the bar manager, so a command started from a context menu does not
        /// leave the menu open.
        /// </summary>
        private void CloseContextMenu()
        {
            dxbManager.CloseAllPopups();
        }

        /// <summary>
        /// Runs the item check on every non-null entry; each result is stored on the item, not
        /// returned.
        /// </summary>
        private void DoValidateBatchCreateList()
        {
            if (null == m_oArrayOfBatchCreateItem) return;

            foreach (var loItem in m_oArrayOfBatchCreateItem.Where(oElement => null != oElement))
            {
                DoValidateBatchCreateItem(loItem);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure sets the message: length 1 to 128 through
        /// LibUI.ValidateString, a name made only of spaces, a name repeated in the list, then a
        /// name in UsedVariableNames. An empty message marks the item valid.
        /// </summary>
        private void DoValidateBatchCreateItem(BatchCreateItem oItem)
        {
            if (null == oItem) return;

            string lsMessage;
            if (LibUI.ValidateString(oItem.Name, false, 1, 128, EnumValidateType.None
                , GetString(Const.ResourceKey.ItemName.VariableName), out lsMessage) != EnumValidateResult.OK)
            {
                oItem.InvalidNameMessage = lsMessage;
                return;
            }
            // Half-width spaces are trimmed first, then ideographic spaces; for example a name of
            // two half-width spaces followed by one U+3000 becomes empty and is rejected.
            if (!string.IsNullOrEmpty(oItem.Name) && string.IsNullOrEmpty(oItem.Name.Trim(' ').Trim('\u3000')))
            {
                oItem.InvalidNameMessage = GetString(Const.ResourceKey.Validate.InvalidName);
                return;
            }
            // The item counts itself, so a count above one means another row has the same name;
            // with two rows named "a", both get the duplicate message.
            if (m_oArrayOfBatchCreateItem.Where(oElement => null != oElement)
                .Count(oBatchCreateItem => oBatchCreateItem.Name == oItem.Name) > 1)
            {
                oItem.InvalidNameMessage = GetString(Const.ResourceKey.Validate.MultipleName);
                return;
            }
            if (null != UsedVariableNames && UsedVariableNames.Contains(oItem.Name))
            {
                oItem.InvalidNameMessage = GetString(Const.ResourceKey.Validate.ExistedName, oItem.Name);
                return;
            }
            oItem.InvalidNameMessage = string.Empty;
        }

        /// <summary>
        /// Returns true when any item is invalid after a fresh validation: it warns about the first
        /// invalid item only, puts keyboard focus in the grid and, if the row can be focused, moves
        /// to its name column. Returns false when every item is valid.
        /// </summary>
        private bool ShowMessageBox()
        {
            DoValidateBatchCreateList();
            grdCtrl.RefreshData();
            foreach (var loItem in m_oArrayOfBatchCreateItem.Where(oElement => null != oElement))
            {
                if (string.IsNullOrEmpty(loItem.InvalidNameMessage)) continue;

                MessageBoxBase.ShowWarnningLevelMessage(loItem.InvalidNameMessage, MessageBoxButton.OK, null, "#AppName#");
                Keyboard.Focus(grdView);
                if (grdView.SetGridFocus(loItem))
                {
                    grdView.FocusedColumn = colName;
                }
                return true;
            }
            return false;
        }

        #endregion

        #region イベント

        /// <summary>
        /// Fits the width of the row-number column once the window has loaded.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            grdView.BestFitColumn(colNumber);
        }

        /// <summary>
        /// Closes any open cell editor, then inserts a new empty item through the grid view.
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();
                if (null != grdView.ActiveEditor)
                {
                    grdView.CloseEditor();
                }
                var loItem = new BatchCreateItem();
                grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, loItem);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// When the selected row is not the focused row, the handler returns with CanExecute left
        /// at its default of false. The count includes the trailing null, so the add is blocked one
        /// entry sooner while the null is present. A failure leaves the command enabled.
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow()) return;

                if (!(grdCtrl.ItemsSource is ArrayOfBatchCreateItem))
                {
                    e.CanExecute = false;
                    return;
                }
                e.CanExecute = m_oArrayOfBatchCreateItem.Count < m_nMaxItemCount;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// The selected rows are copied into a separate list before DeleteRow is called. Afterwards
        /// the null entry is appended again if the delete removed it and the count is still within
        /// the cap.
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();
                if (null != grdView.ActiveEditor)
                {
                    grdView.CloseEditor();
                }
                var loDeleteItems = new List<BatchCreateItem>();
                foreach (BatchCreateItem loItem in grdView.SelectedRows)
                {
                    loDeleteItems.Add(loItem);
                }
                grdView.DeleteRow(loDeleteItems);
                if (!m_oArrayOfBatchCreateItem.Contains(null) && m_oArrayOfBatchCreateItem.Count <= m_nMaxItemCount)
                {
                    m_oArrayOfBatchCreateItem.Add(null);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Enabled only when the grid view reports a selected data row; otherwise CanExecute stays
        /// false.
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsSelectedDataRow(false)) return;
                e.CanExecute = true;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Moves the selected item one place up in the list and refreshes the grid so the new order
        /// and the row numbers are shown.
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();
                if (null != grdView.ActiveEditor)
                {
                    grdView.CloseEditor();
                }
                object loSelectedItem;
                if (grdView.GetSelectedItem(out loSelectedItem))
                {
                    m_oArrayOfBatchCreateItem.Up((BatchCreateItem)loSelectedItem);
                }
                grdCtrl.RefreshData();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Disabled when the selected item is already at index 0 of the list, or when no item is
        /// selected.
        /// </summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow()) return;

                object loSelectedItem;
                e.CanExecute = grdView.GetSelectedItem(out loSelectedItem)
                    && null != loSelectedItem
                    && !loSelectedItem.Equals(m_oArrayOfBatchCreateItem[0]);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Moves the selected item one place down in the list and refreshes the grid.
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();
                if (null != grdView.ActiveEditor)
                {
                    grdView.CloseEditor();
                }
                object loSelectedItem;
                if (grdView.GetSelectedItem(out loSelectedItem))
                {
                    m_oArrayOfBatchCreateItem.Down((BatchCreateItem)loSelectedItem);
                }
                grdCtrl.RefreshData();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// With the null entry present it is taken to be last, so the last real item sits at
        /// Count-2; for example in [a, b, null] the count is 3 and b at index 1 cannot move down.
        /// Without the null the limit is index Count-1.
        /// </summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow()) return;

                object loSelectedItem;
                if (grdView.GetSelectedItem(out loSelectedItem) && null != loSelectedItem)
                {
                    int lnCount = m_oArrayOfBatchCreateItem.Count;
                    if (m_oArrayOfBatchCreateItem.Contains(null))
                    {
                        if (lnCount >= 2 && !loSelectedItem.Equals(m_oArrayOfBatchCreateItem[lnCount - 2]))
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                    else if (!loSelectedItem.Equals(m_oArrayOfBatchCreateItem[lnCount - 1]))
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Reads a comma-separated file with double-quoted fields and no whitespace trimming, in
        /// the encoding the user picks in the dialog. The first record gives one item per field,
        /// each with length 1. Every later record raises each item's length to the largest byte
        /// count seen in its column under that encoding. Reading finishes before the grid list is
        /// touched, so a failure while parsing leaves the list as it was and shows the import error
        /// message.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            var loDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectCsvOrTxt);
            loDialog.Title = GetString(Const.ResourceKey.Dialog.Title);
            loDialog.Filter = GetString(Const.ResourceKey.Dialog.Filter);
            loDialog.IsMultiSelect = false;
            loDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
            if (!loDialog.ShowDialog(this).Equals(EnumResult.OK)) return;

            var loImportItems = new List<BatchCreateItem>();
            var loEncoding = LibString.GetEncoding(loDialog.EncodeType);
            try
            {
                using (var loReader = new CustomStreamReader(loDialog.FileName, loEncoding))
                {
                    loReader.DelimiteredCharacter = ',';
                    loReader.QuotedCharacter = '"';
                    loReader.HasFieldsEnclosedInQuotes = true;
                    loReader.TrimWhiteSpace = false;
                    while (!loReader.EndOfData)
                    {
                        string[] lsFields = loReader.ReadFields();
                        // The first record is recognised by the item list still being empty.
                        if (0 == loImportItems.Count)
                        {
                            // 1行目は変数名
                            foreach (string lsField in lsFields)
                            {
                                string lsName = lsField;
                                if (!string.IsNullOrEmpty(lsName))
                                {
                                    // Line breaks inside a quoted header field are removed so the
                                    // name stays on one line.
                                    lsName = lsName.Replace("\r", "");
                                    lsName = lsName.Replace("\n", "");
                                }
                                loImportItems.Add(new BatchCreateItem { Name = lsName, Length = 1 });
                            }
                        }
                        else
                        {
                            // 2行目以降はデータ長の最大値を取得
                            int lnIndex = 0;
                            foreach (string lsField in lsFields)
                            {
                                // Length is measured in bytes, not characters; for example "abc"
                                // counts 3 in UTF-8, and a field shorter than the current maximum
                                // leaves the length unchanged.
                                int lnByteCount = loEncoding.GetByteCount(lsField);
                                if (lnByteCount > loImportItems[lnIndex].Length)
                                {
                                    loImportItems[lnIndex].Length = lnByteCount;
                                }
                                lnIndex++;
                            }
                        }
                    }
                }

                // The null entry is removed first so imported items go before it; items beyond the
                // cap are dropped, and the null returns only if room is left.
                if (m_oArrayOfBatchCreateItem.Contains(null))
                {
                    m_oArrayOfBatchCreateItem.Remove(null);
                }
                foreach (var loItem in loImportItems)
                {
                    if (m_oArrayOfBatchCreateItem.Count < m_nMaxItemCount)
                    {
                        m_oArrayOfBatchCreateItem.Add(loItem);
                    }
                }
                if (m_oArrayOfBatchCreateItem.Count < m_nMaxItemCount)
                {
                    m_oArrayOfBatchCreateItem.Add(null);
                }
            }
            catch (Exception ex)
            {
                MLDesign.Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowErrorLevelMessage(GetString("Message.Ex_ImportFromFile"), MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// When any name is invalid the dialog stays open. Otherwise the null entry is removed and
        /// the items are handed over as a new List in DataContext before DialogResult closes the
        /// window.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (ShowMessageBox()) return;

            if (m_oArrayOfBatchCreateItem.Contains(null))
            {
                m_oArrayOfBatchCreateItem.Remove(null);
            }
            DataContext = m_oArrayOfBatchCreateItem.ToList();
            DialogResult = true;
        }

        /// <summary>
        /// The first block handles typing into the empty input row, where e.Row is null. If the
        /// grid is below the cap and the last visible row is focused, a new item is inserted just
        /// before the trailing null so the null stays last; at the cap the null is replaced by an
        /// item. That case then returns at the type check below.
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            bool lbIgnoreIme = false;
            string lsEditText = string.Empty;
            if (null == e.OldValue && null != e.Value && null == e.Row)
            {
                var loTextEdit = grdView.ActiveEditor as TextEditBase;
                // For an editor that ignores IME validation, its current text is kept so it can be
                // restored into a reopened editor.
                if (null != loTextEdit && loTextEdit.IgnoreIMEValidate)
                {
                    lbIgnoreIme = true;
                    lsEditText = null != loTextEdit.EditValue ? loTextEdit.EditValue.ToString() : string.Empty;
                }

                if (grdCtrl.VisibleRowCount < m_nMaxItemCount)
                {
                    if (grdView.FocusedRowHandle >= grdCtrl.VisibleRowCount - 1)
                    {
                        m_oArrayOfBatchCreateItem.Insert(m_oArrayOfBatchCreateItem.Count - 1, new BatchCreateItem());
                    }
                }
                else if (m_oArrayOfBatchCreateItem.Contains(null))
                {
                    m_oArrayOfBatchCreateItem.Remove(null);
                    m_oArrayOfBatchCreateItem.Add(new BatchCreateItem());
                }
            }

            // A change is skipped when the old and new values are the same reference or equal in
            // either direction.
            if (!(e.Row is BatchCreateItem) || e.Value == e.OldValue) return;
            if (null != e.OldValue && e.OldValue.Equals(e.Value)) return;
            if (null != e.Value && e.Value.Equals(e.OldValue)) return;

            if (lbIgnoreIme && !string.IsNullOrEmpty(lsEditText))
            {
                grdView.ShowEditor();
                if (null != grdView.ActiveEditor)
                {
                    grdView.ActiveEditor.EditValue = lsEditText;
                }
            }
            // The editor value is posted to the row before the name is copied and the list is
            // validated.
            grdView.PostEditor();

            if (e.Column.Name == "colName")
            {
                // int.MinValue is treated as meaning that the focused row has no list index; the
                // name is copied only when the index is in range, the entry is not null and the
                // name differs.
                int lnListIndex = grdCtrl.GetListIndexByRowHandle(grdView.FocusedRowHandle);
                if (int.MinValue != lnListIndex
                    && m_oArrayOfBatchCreateItem.Count > lnListIndex
                    && null != e.Value
                    && null != m_oArrayOfBatchCreateItem[lnListIndex]
                    && m_oArrayOfBatchCreateItem[lnListIndex].Name != e.Value.ToString())
                {
                    m_oArrayOfBatchCreateItem[lnListIndex].Name = e.Value.ToString();
                }
            }
            // Every row is revalidated because a change to one name can create or clear a
            // duplicate on another row; the grid is refreshed and the editor reopened.
            DoValidateBatchCreateList();
            grdCtrl.RefreshData();
            grdView.ShowEditor();
        }

        private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A Delete key that comes while a cell editor is open is left to the editor; otherwise
            // the rows are deleted and the key is marked handled.
            if (Key.Delete != e.Key) return;
            if (null != grdView.ActiveEditor) return;

            DeleteCommand.Execute(null, grdCtrl);
            e.Handled = true;
        }

        /// <summary>
        /// The number column shows a 1-based visible position for real items, so the row at visible
        /// index 0 shows 1; any other row, such as the null entry, shows "*".
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.Name != "colNumber" || !e.IsGetData) return;

            if (grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is BatchCreateItem)
            {
                e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                return;
            }
            e.Value = "*";
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MLDesign.Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        #endregion

        #region データクラス

        /// <summary>
        /// 一括作成項目
        /// </summary>
        public class BatchCreateItem : MLDataBase, IDXDataErrorInfo
        {
            /// <summary>
            /// New items start with an empty name and length 1.
            /// </summary>
            private string m_sName = string.Empty;
            private int m_nLength = 1;

            public string Name
            {
                get { return m_sName; }
                set
                {
                    // Change notification is raised only when the value actually changes.
                    if (value == m_sName) return;
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }

            public int Length
            {
                get { return m_nLength; }
                set
                {
                    if (value == m_nLength) return;
                    m_nLength = value;
                    NotifyPropertyChanged("Length");
                }
            }

            /// <summary>
            /// Set by the validation; it raises no change notification, and the callers refresh the
            /// grid after validating.
            /// </summary>
            public string InvalidNameMessage { get; set; }

            /// <summary>
            /// Copies name and length only; the validation message is not carried over.
            /// </summary>
            public override object Clone()
            {
                return new BatchCreateItem { m_sName = Name, m_nLength = Length };
            }

            /// <summary>
            /// Only the Name column gets an error, and only as a warning, when a validation message
            /// is present.
            /// </summary>
            void IDXDataErrorInfo.GetPropertyError(string propertyName, ErrorInfo info)
            {
                if (propertyName == "Name" && !string.IsNullOrEmpty(InvalidNameMessage))
                {
                    SetErrorInfo(info, InvalidNameMessage, ErrorType.Warning);
                }
            }

            /// <summary>
            /// No row-level error is reported.
            /// </summary>
            void IDXDataErrorInfo.GetError(ErrorInfo info)
            {
            }

            private void SetErrorInfo(ErrorInfo info, string errorText, ErrorType errorType)
            {
                info.ErrorText = errorText;
                info.ErrorType = errorType;
            }
        }

        /// <summary>
        /// 一括作成項目の一覧
        /// </summary>
        public class ArrayOfBatchCreateItem : MLDataCollectionBase<BatchCreateItem>
        {
            /// <summary>
            /// Builds a new list holding a Clone of each item in the same order.
            /// </summary>
            public override object Clone()
            {
                var loClone = new ArrayOfBatchCreateItem();
                foreach (var loItem in this)
                {
                    loClone.Add((BatchCreateItem)loItem.Clone());
                }
                return loClone;
            }
        }

        #endregion
    }
}
