/*
 * Code-behind for a themed dialog that edits a check table bound through DataContext, made up of a
 * name, an input type and grid rows whose items carry Value and Range entries, shown in five
 * Value, Range and Condition column groups. Before the data is accepted, ShowMessageBox runs the
 * name box's own check and then validates every visible Value and Range cell, warning about and
 * focusing the first bad one. The grid may hold one null placeholder row, which the paired
 * null-row helpers add and remove and which validation skips. A DialogUndoRedoManager is linked
 * back to the dialog when assigned, and private lists hold undo records of several kinds.
 * GetSortKey turns a grid column into the matching data-column enum.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region property

        /// <summary>
        /// Setting the manager also points its Dialog back at this window, so the two reference
        /// each other; assigning null only clears the link from this side.
        /// </summary>
        public DialogUndoRedoManager DialogUndoRedoManager
        {
            get { return m_oDialogUndoRedoManager; }
            set
            {
                m_oDialogUndoRedoManager = value;
                if (m_oDialogUndoRedoManager != null)
                {
                    m_oDialogUndoRedoManager.Dialog = this;
                }
            }
        }

        /// <summary>
        /// Typed view of DataContext that is null whenever DataContext is not a check table, which
        /// is why each helper below checks it before use.
        /// </summary>
        private TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable MyData
        {
            get { return DataContext as TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable; }
        }

        #endregion

        #region DependencyPRoperty

        /// <summary>
        /// These wrappers keep their values in dependency properties, so bindings in the dialog's
        /// XAML see changes made through them.
        /// </summary>
        private List<ComboBoxEditItem> InputTypeItems
        {
            get { return GetValue(InputTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(InputTypeItemsProperty, value); }
        }

        private List<string> ConditionItems
        {
            get { return GetValue(ConditionItemsProperty) as List<string>; }
            set { SetValue(ConditionItemsProperty, value); }
        }

        private int TestCheckCondition
        {
            // Read with a direct int cast, so the stored value must always be an int.
            get { return (int)GetValue(TestCheckConditionProperty); }
            set { SetValue(TestCheckConditionProperty, value); }
        }

        private List<ComboBoxEditItem> TestCheckConditionItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(TestCheckConditionItemsProperty); }
            set { SetValue(TestCheckConditionItemsProperty, value); }
        }

        private string TestData
        {
            get { return GetValue(TestDataProperty) as string; }
            set { SetValue(TestDataProperty, value); }
        }

        private string TestResult
        {
            get { return GetValue(TestResultProperty) as string; }
            set { SetValue(TestResultProperty, value); }
        }

        #endregion

        #region private member

        private string m_sOldTableName = string.Empty;

        private bool m_bInitialLoad;

        private bool m_bIsEdited;

        private ArrayOfCheckTableDataItem m_oEditObject;

        /// <summary>
        /// Each undo list is created empty with the dialog, so none is null before first use.
        /// </summary>
        private ArrayOfUndoAllInfo m_oUndoAllInfos = new ArrayOfUndoAllInfo();

        private ArrayOfUndoCheckTableNameInfo m_oUndoCheckTableNameInfos = new ArrayOfUndoCheckTableNameInfo();

        private ArrayOfUndoInputTypeInfo m_oUndoInputTypeInfos = new ArrayOfUndoInputTypeInfo();

        private ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo m_oUndoIsEndCharWhiteSpaceTrimmableInfos = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();

        private ArrayOfUndoDataRowsInfo m_oUndoDataRowsInfos = new ArrayOfUndoDataRowsInfo();

        private ArrayOfUndoDataRowItemInfo m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();

        private ArrayOfUndoColumnVisibilityInfo m_oUndoColumnVisibilityInfos = new ArrayOfUndoColumnVisibilityInfo();

        private ArrayOfUndoSortInfo m_oUndoSortInfos = new ArrayOfUndoSortInfo();

        private bool m_bUndoRedoRun;

        private DialogUndoRedoManager m_oDialogUndoRedoManager;

        #endregion

        #region Method

        public SetCheckTable()
        {
            // InitializeComponent builds the XAML controls used below, such as txtName, grdView
            // and the colN columns, so it must run before any method touches them.
            InitializeComponent();
        }

        /// <summary>
        /// Returns true when a problem was found and a warning shown, false when the data may be
        /// accepted; checking stops at the first failure, so only one message appears.
        /// </summary>
        private bool ShowMessageBox()
        {
            // Filled by each ValidateString call through its out parameter and shown only on
            // failure.
            var sMessage = string.Empty;
            // The name box runs its own check first; when that returns true, the row checks are
            // skipped entirely.
            if (txtName.ShowMessageBox())
            {
                return true;
            }

            if (MyData != null && MyData.DataRows != null)
            {
                // A table counts as empty when it has no rows or only the null placeholder; for
                // example DataRows = [null] has Count 1 and contains null, so the warning shows
                // and focus moves to the grid.
                if (MyData.DataRows.Count < 1 ||
                    (MyData.DataRows.Count == 1 && MyData.DataRows.Contains(null)))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_CheckTableNoData"),
                        MessageBoxButton.OK, null, "#AppName#");
                    Keyboard.Focus(grdView);
                    return true;
                }

                // Rows and items are checked in order, so the first invalid cell in reading order
                // is the one reported; null rows are skipped.
                for (var i = 0; i < MyData.DataRows.Count; i++)
                {
                    var oCheckTableData = MyData.DataRows[i];
                    if (oCheckTableData != null)
                    {
                        for (var j = 0; j < oCheckTableData.Count; j++)
                        {
                            EnumValidateResult enumValidateResult;

                            // Numeric tables validate cells with EnumValidateType.Digit and every
                            // other input type with EnumValidateType.None; the byte-length bounds
                            // from CheckTableDataItem.GetMaxByteLength() are the same in both
                            // branches.
                            if (MyData.InputType == EnumInputType.Numeric)
                            {
                                // Hidden columns are not validated, so content in a hidden Value
                                // or Range column never blocks acceptance.
                                if (MyData.ColumnSelection.GetColumnVisibility(j,
                                    EnumCheckTableDataColumnType.Value))
                                {
                                    // The item label uses j + 1, so the first item of a row is
                                    // reported as number 1.
                                    enumValidateResult = LibUI.ValidateString(oCheckTableData[j].Value,
                                        true, 0, CheckTableDataItem.GetMaxByteLength(), EnumValidateType.Digit,
                                        GetString("ItemName.Value", j + 1), out sMessage);
                                    // EmptyOK is accepted alongside OK, so a blank cell passes.
                                    if (enumValidateResult != EnumValidateResult.OK &&
                                        enumValidateResult != EnumValidateResult.EmptyOK)
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null,
                                            "#AppName#");
                                        // Focus moves to the Value cell of item j in the failing
                                        // row, so the user lands on the bad entry.
                                        SetFocusCheckTableValueColumn(oCheckTableData, j);
                                        return true;
                                    }
                                }

                                if (MyData.ColumnSelection.GetColumnVisibility(j,
                                    EnumCheckTableDataColumnType.Range))
                                {
                                    enumValidateResult = LibUI.ValidateString(oCheckTableData[j].Range,
                                        true, 0, CheckTableDataItem.GetMaxByteLength(), EnumValidateType.Digit,
                                        GetString("ItemName.Range", j + 1), out sMessage);
                                    if (enumValidateResult != EnumValidateResult.OK &&
                                        enumValidateResult != EnumValidateResult.EmptyOK)
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null,
                                            "#AppName#");
                                        SetFocusCheckTableRangeColumn(oCheckTableData, j);
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                // Same checks as the numeric branch, differing only in the
                                // validation type.
                                if (MyData.ColumnSelection.GetColumnVisibility(j,
                                    EnumCheckTableDataColumnType.Value))
                                {
                                    enumValidateResult = LibUI.ValidateString(oCheckTableData[j].Value,
                                        true, 0, CheckTableDataItem.GetMaxByteLength(), EnumValidateType.None,
                                        GetString("ItemName.Value", j + 1), out sMessage);
                                    if (enumValidateResult != EnumValidateResult.OK &&
                                        enumValidateResult != EnumValidateResult.EmptyOK)
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null,
                                            "#AppName#");
                                        SetFocusCheckTableValueColumn(oCheckTableData, j);
                                        return true;
                                    }
                                }

                                if (MyData.ColumnSelection.GetColumnVisibility(j,
                                    EnumCheckTableDataColumnType.Range))
                                {
                                    enumValidateResult = LibUI.ValidateString(oCheckTableData[j].Range,
                                        true, 0, CheckTableDataItem.GetMaxByteLength(), EnumValidateType.None,
                                        GetString("ItemName.Range", j + 1), out sMessage);
                                    if (enumValidateResult != EnumValidateResult.OK &&
                                        enumValidateResult != EnumValidateResult.EmptyOK)
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null,
                                            "#AppName#");
                                        SetFocusCheckTableRangeColumn(oCheckTableData, j);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached when every visible cell is OK or EmptyOK, and also when MyData or its
            // DataRows is null, since then there is nothing to check.
            return false;
        }

        /// <summary>
        /// Looks the name up among all existing check tables through Manager; a null name list
        /// counts as no match.
        /// </summary>
        public bool IsExistedCheckTableName(string sCheckTableName)
        {
            var oNames = Manager.CheckTable.GetCheckTables().GetNames();
            if (oNames == null)
            {
                return false;
            }

            if (oNames.Contains(sCheckTableName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the null placeholder row only when none exists and the row count is below
        /// Manager.CheckTable.MaxRecordCount, so the placeholder counts toward that limit; with a
        /// limit of 3 and rows [a, b], the null makes three and another row would be refused.
        /// Returns whether a row was added.
        /// </summary>
        private bool AddNullRowToCheckTableData()
        {
            if (MyData != null && MyData.DataRows != null)
            {
                if (!MyData.DataRows.Contains(null))
                {
                    if (MyData.DataRows.Count < Manager.CheckTable.MaxRecordCount)
                    {
                        MyData.DataRows.Add(null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first null row and returns true if one was removed; because the add helper
        /// never creates a second null, this clears the placeholder it made.
        /// </summary>
        private bool DeleteNullRowFromCheckTableData()
        {
            if (MyData != null && MyData.DataRows != null)
            {
                if (MyData.DataRows.Contains(null))
                {
                    return MyData.DataRows.Remove(null);
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a grid column to its data-column key by comparing it through Equals with each of
        /// the fifteen named columns, Value, Range and Condition for groups 1 to 5.
        /// </summary>
        private EnumCheckTableDataColumn GetSortKey(MlGridColumn oSortColumn)
        {
            // Stays in effect for a null or unmatched column, so such input gives the same key as
            // col1Value.
            var enumSortKey = EnumCheckTableDataColumn.Value1;
            if (oSortColumn != null)
            {
                if (oSortColumn.Equals(col1Value))
                {
                    enumSortKey = EnumCheckTableDataColumn.Value1;
                }
                else if (oSortColumn.Equals(col1Range))
                {
                    enumSortKey = EnumCheckTableDataColumn.Range1;
                }
                else if (oSortColumn.Equals(col1Condition))
                {
                    enumSortKey = EnumCheckTableDataColumn.Condition1;
                }
                else if (oSortColumn.Equals(col2Value))
                {
                    enumSortKey = EnumCheckTableDataColumn.Value2;
                }
                else if (oSortColumn.Equals(col2Range))
                {
                    enumSortKey = EnumCheckTableDataColumn.Range2;
                }
                else if (oSortColumn.Equals(col2Condition))
                {
                    enumSortKey = EnumCheckTableDataColumn.Condition2;
                }
                else if (oSortColumn.Equals(col3Value))
                {
                    enumSortKey = EnumCheckTableDataColumn.Value3;
                }
                else if (oSortColumn.Equals(col3Range))
                {
                    enumSortKey = EnumCheckTableDataColumn.Range3;
                }
                else if (oSortColumn.Equals(col3Condition))
                {
                    enumSortKey = EnumCheckTableDataColumn.Condition3;
                }
                else if (oSortColumn.Equals(col4Value))
                {
                    enumSortKey = EnumCheckTableDataColumn.Value4;
                }
                else if (oSortColumn.Equals(col4Range))
                {
                    enumSortKey = EnumCheckTableDataColumn.Range4;
                }
                else if (oSortColumn.Equals(col4Condition))
                {
                    enumSortKey = EnumCheckTableDataColumn.Condition4;
                }
                else if (oSortColumn.Equals(col5Value))
                {
                    enumSortKey = EnumCheckTableDataColumn.Value5;
                }
                else if (oSortColumn.Equals(col5Range))
                {
                    enumSortKey = EnumCheckTableDataColumn.Range5;
                }
                else if (oSortColumn.Equals(col5Condition))
                {
                    enumSortKey = EnumCheckTableDataColumn.Condition5;
                }
            }

            return enumSortKey;
        }

        #endregion
    }
}
