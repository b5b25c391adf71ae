/*
 * Handles the control events of the table settings dialog: the table and input type menus, two
 * option toggles, table name entry and the table item grid. Each setting has a pair of handlers.
 * The Updating handler saves the current value through a Backup method. Once m_bInitialLoad is
 * true, the Updated handler records the change as an undo step, mostly through Commit with the
 * matching EnumBufferType. The table type instead builds its own BufferItem, passes it to
 * ChangeTableType and then registers it. Grid cells are unbound and read from or written to the
 * row's TableItem, while keyboard shortcuts go to the grid's copy, paste, cut and delete commands.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    /// <summary>
    /// SetTable.xaml の相互作用ロジック
    /// </summary>
    public partial class SetTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region TableType

        /// <summary>
        /// Turns a checked table type menu item into that type's display string on
        /// BarItemTableType, so the choice reaches the bar editor rather than MyData directly. A
        /// click on the type MyData.Type already holds is ignored; for example, checking the CSV
        /// item while MyData.Type is Comma leaves EditValue unchanged.
        /// </summary>
        private void TableType_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!m_bInitialLoad) { return; }

            if (sender != null)
            {
                if (sender.Equals(MenuItemMlTable))
                {
                    // IsChecked is a nullable bool, so it is compared with true, and an unchecked
                    // or indeterminate item writes nothing.
                    if (MenuItemMlTable.IsChecked == true && MyData.Type != EnumTableType.ML)
                    {
                        BarItemTableType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableType), EnumTableType.ML);
                        return;
                    }
                }
                else if (sender.Equals(MenuItemCsvTable))
                {
                    if (MenuItemCsvTable.IsChecked == true && MyData.Type != EnumTableType.Comma)
                    {
                        BarItemTableType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableType), EnumTableType.Comma);
                        return;
                    }
                }
                else if (sender.Equals(MenuItemTabTable))
                {
                    if (MenuItemTabTable.IsChecked == true && MyData.Type != EnumTableType.Tab)
                    {
                        BarItemTableType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableType), EnumTableType.Tab);
                        return;
                    }
                }
                else if (sender.Equals(MenuItemCompatibleTable))
                {
                    if (MenuItemCompatibleTable.IsChecked == true && MyData.Type != EnumTableType.Compatible)
                    {
                        BarItemTableType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableType), EnumTableType.Compatible);
                        return;
                    }
                }
                else if (sender.Equals(MenuItemOdbcTable))
                {
                    if (MenuItemOdbcTable.IsChecked == true && MyData.Type != EnumTableType.Odbc)
                    {
                        BarItemTableType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableType), EnumTableType.Odbc);
                        return;
                    }
                }
                else if (sender.Equals(MenuItemExcelTable))
                {
                    if (MenuItemExcelTable.IsChecked == true && MyData.Type != EnumTableType.Excel)
                    {
                        BarItemTableType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableType), EnumTableType.Excel);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Saves the current table type through BackupTableType before the change is applied;
        /// unlike the Updated handler, it runs even before m_bInitialLoad is set.
        /// </summary>
        private void TableTypeUpdating(object sender, EventArgs e)
        {
            BackupTableType();
        }

        /// <summary>
        /// Records a table type change as one undo step and marks the dialog as edited.
        /// </summary>
        private void TableTypeUpdated(object sender, EventArgs e)
        {
            // Changes arriving before initial load ends create no undo entry and don't set
            // m_bIsEdited.
            if (!m_bInitialLoad) return;
            NotifyMenuItemTableTypeChanged();

            // The buffer item is created and filled with the Type entry before ChangeTableType
            // runs, so that call works on the same item that is registered afterwards, once the
            // change has been applied.
            BufferItem oBufferItem;
            CreateUndoBuffre(out oBufferItem);
            SetUndoBuffre(EnumBufferType.Type, oBufferItem);

            ChangeTableType(oBufferItem);
            RegisterUndoBufferItem(oBufferItem);

            // This handler only ever raises the flag; it never clears it.
            if (!m_bIsEdited)
            {
                m_bIsEdited = true;
            }
        }

        #endregion

        #region InputType

        /// <summary>
        /// Same pattern as the table type menu for the two input types: a checked item sets
        /// BarItemInputType to the display string of Char or Numeric, unless MyData.InputType
        /// already has that value.
        /// </summary>
        private void InputType_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!m_bInitialLoad) { return; }

            if (sender != null)
            {
                if (sender.Equals(MenuItemString))
                {
                    if (MenuItemString.IsChecked == true && MyData.InputType != EnumInputType.Char)
                    {
                        BarItemInputType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumInputType), EnumInputType.Char);
                        return;
                    }
                }
                else if (sender.Equals(MenuItemNumeric))
                {
                    if (MenuItemNumeric.IsChecked == true && MyData.InputType != EnumInputType.Numeric)
                    {
                        BarItemInputType.EditValue = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumInputType), EnumInputType.Numeric);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Saves the input type through BackupInputType ahead of the change, which Commit later
        /// records.
        /// </summary>
        private void InputTypeUpdating(object sender, EventArgs e)
        {
            BackupInputType();
        }

        /// <summary>
        /// The menu is notified of the new input type first, and the undo step is stored with
        /// Commit under EnumBufferType.InputType after that.
        /// </summary>
        private void InputTypeUpdated(object sender, EventArgs e)
        {
            if (!m_bInitialLoad) { return; }

            NotifyMenuItemInputTypeChanged();
            Commit(EnumBufferType.InputType);
        }
        /// <summary>
        /// Same backup-then-commit pairing as the input type, for the IsMaskCharDisable setting,
        /// with no menu to notify.
        /// </summary>
        private void MaskCharDisableUpdating(object sender, EventArgs e)
        {
            BackupIsMaskCharDisable();
        }

        private void MaskCharDisableUpdated(object sender, EventArgs e)
        {
            if (!m_bInitialLoad) { return; }
            Commit(EnumBufferType.IsMaskCharDisable);
        }

        /// <summary>
        /// Backup-then-commit pairing for the IsEndCharWhiteSpaceTrimmable setting; the commit is
        /// skipped before initial load ends, but the backup isn't.
        /// </summary>
        private void EndCharWhiteSpaceTrimmableUpdating(object sender, EventArgs e)
        {
            BackupIsEndCharWhiteSpaceTrimmable();
        }

        private void EndCharWhiteSpaceTrimmableUpdated(object sender, EventArgs e)
        {
            if (!m_bInitialLoad) { return; }
            Commit(EnumBufferType.IsEndCharWhiteSpaceTrimmable);
        }

        #endregion
        #region TableName

        /// <summary>
        /// Validates the table name in three steps and stops at the first failure with a Critical
        /// error. The steps are the general string check through LibUI.ValidateString, given 1 and
        /// txtName.MaxLength as bounds, then a check for names made only of blanks, then a
        /// uniqueness check. When MyData is null, the method returns without setting e.IsValid.
        /// </summary>
        private void txtNameValidate(object sender, ValidationEventArgs e)
        {
            string sErrorText = string.Empty;

            if (MyData == null) { return; }
            // Check Invalid 
            if (LibUI.ValidateString(e.Value, false, 1, txtName.MaxLength, EnumValidateType.None, base.GetString("ItemName.TableName"), out sErrorText) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sErrorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                return;
            }

            // Check Only Space Or Empty
            if (!string.IsNullOrEmpty(e.Value.ToString()) && string.IsNullOrEmpty(e.Value.ToString().Trim(' ').Trim('　')))
            {
                e.IsValid = false;
                e.SetError(base.GetString("Validate.InvalidName"), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                return;
            }

            // Check Exist Name
            if (!string.IsNullOrEmpty(m_sOldTableName) && m_sOldTableName == e.Value.ToString())
            {
                e.IsValid = true;
                return;
            }

            // Any other name is looked up with IsExistedTableName, and the entered name is passed
            // as the argument of the error message.
            if (IsExistedTableName((string)e.Value))
            {
                e.IsValid = false;
                e.SetError(base.GetString("Validate.IsExistedName", e.Value), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Saves the table name through BackupTableName before the edit is committed.
        /// </summary>
        private void txtNameUpdating(object sender, EventArgs e)
        {
            BackupTableName();
        }

        /// <summary>
        /// Records the name change with Commit under EnumBufferType.Name, but only after initial
        /// load.
        /// </summary>
        private void txtNameUpdated(object sender, EventArgs e)
        {
            if (!m_bInitialLoad) return;
            Commit(EnumBufferType.Name);
        }
        #endregion

        #region grid
        /// <summary>
        /// Supplies and stores the values of the unbound grid columns, chosen by column name. The
        /// row is fetched by list index and cast to TableItem. When the cast gives null, getters
        /// return null (or "*" for the number column) and setters do nothing.
        /// </summary>
        private void grdCtrlCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            var item = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as TableItem;

            if (e.Column.Name == "colNumber")
            {
                if (e.IsGetData)
                {
                    if (item != null)
                    {
                        // The number is the row's visible position plus one, so it follows the
                        // grid's current order; for example, a row at visible index 0 shows "1".
                        // The list index is turned into a row handle, and the handle into a
                        // visible index.
                        e.Value = (grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1).ToString();
                    }
                    else
                    {
                        e.Value = "*";
                    }
                }
            }
            else if (e.Column.Name == "colConversionValue")
            {
                if (e.IsGetData)
                {
                    if (item != null)
                    {
                        e.Value = item.ConversionValue;
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null)
                    {
                        // A cleared cell arrives as null and is stored as an empty string, so this
                        // setter never puts null into ConversionValue; ConversionRange follows the
                        // same rule.
                        item.ConversionValue = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colConversionRange")
            {
                if (e.IsGetData)
                {
                    if (item != null)
                    {
                        e.Value = item.ConversionRange;
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null)
                    {
                        item.ConversionRange = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colCondition")
            {
                if (e.IsGetData)
                {
                    if (item != null)
                    {
                        // The condition is shown as its enum display string and is parsed back
                        // from that string through GetEnumValue when the cell is set.
                        e.Value = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableCondition), item.Condition);
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null)
                    {
                        item.Condition = (EnumTableCondition)DisplayStringAttributeTable.GetEnumValue(typeof(EnumTableCondition), e.Value as string);
                    }
                }
            }
            else if (e.Column.Name == "colValueA")
            {
                // colValueA through colValueJ map to Values[0] through Values[9], each guarded by
                // a length check. With a three-element Values array, colValueD (index 3) reads as
                // null and a value typed into it is dropped.
                int index = 0;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueB")
            {
                int index = 1;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueC")
            {
                int index = 2;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueD")
            {
                int index = 3;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueE")
            {
                int index = 4;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueF")
            {
                int index = 5;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueG")
            {
                int index = 6;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueH")
            {
                int index = 7;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueI")
            {
                int index = 8;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
            else if (e.Column.Name == "colValueJ")
            {
                int index = 9;

                if (e.IsGetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        e.Value = item.Values[index];
                    }
                    else
                    {
                        e.Value = null;
                    }
                }
                else if (e.IsSetData)
                {
                    if (item != null && item.Values != null && item.Values.Length > index)
                    {
                        item.Values[index] = e.Value as string ?? string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Routes Ctrl+C, Ctrl+V, Ctrl+X and Delete to the grid commands, passing grdCtrl as both
        /// parameter and target, and marks the key handled so it goes no further. While a cell
        /// editor is open, each of these returns early without handling the key, leaving it to the
        /// editor's own text editing.
        /// </summary>
        private void grdViewPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers is masked, so Ctrl held together with other modifiers, such as
            // Ctrl+Shift+C, also matches.
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (grdView.ActiveEditor != null) return;
                CopyCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (grdView.ActiveEditor != null) return;
                PasteCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (grdView.ActiveEditor != null) return;
                CutCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                if (grdView.ActiveEditor != null) return;
                DeleteCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                // On Enter in the last visible column, the next row is selected unless the focused
                // row is the last one. With 5 visible rows and focused handle 2, handle 3 becomes
                // the only selected row. Enter isn't marked handled, so the key continues on to
                // the grid.
                var grid = sender as MlTableView;
                if (grid != null && grid.VisibleColumns.Last() == grid.Grid.CurrentColumn && grid.Grid.VisibleRowCount != grid.FocusedRowHandle + 1)
                {
                    grdView.ClearSelection();
                    grdView.SelectRow(grid.FocusedRowHandle + 1);
                }
            }
        }

        /// <summary>
        /// Takes a clone of the row when an editor opens on the focused cell, keeping the row's
        /// values from before the edit in m_oEditObject. A row that isn't a TableItem resets the
        /// field to null, and editors opening on other cells leave the saved copy as it is.
        /// </summary>
        private void grdViewShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
            {
                if (e.Row != null && e.Row is TableItem)
                {
                    m_oEditObject = (e.Row as TableItem).Clone() as TableItem;
                }
                else
                {
                    m_oEditObject = null;
                }
            }
        }

        /// <summary>
        /// Gives the condition column's combo box editor its items from ConditionItems each time
        /// the editor is shown; other columns, and editors that aren't a ComboBoxEdit, are left
        /// alone.
        /// </summary>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            if ((e.Column == null) || (e.Editor == null)) return;

            if (e.Column.Name == colCondition.Name && e.Editor is ComboBoxEdit)
            {
                (e.Editor as ComboBoxEdit).ItemsSource = ConditionItems;
            }
        }
        #endregion
    }
}
