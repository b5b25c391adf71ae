/*
 * Validates and maintains the table being edited in this dialog, which is read from the window's
 * DataContext as a Table. ShowMessageBox first runs the name box's own check, then picks one
 * validator by table type. Each validator shows a single warning, moves focus to the offending
 * cell or to the field-setting bar item, and returns true to report an error. ML and Compatible
 * tables may hold one null entry in DataRows as a placeholder row, added and removed by the
 * null-row helpers. GetSortKey maps a grid column to its data column, and one undo collection per
 * edited aspect backs the undo/redo manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Layout.Core;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetTable.xaml の相互作用ロジック
    /// </summary>
    public partial class SetTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region 定数・フィールド

        private bool m_bInitialLoad = false;
        private bool m_bIsEdited = false;
        private string m_sOldTableName = string.Empty;
        private TableItem m_oEditObject;

        /// <summary>
        /// Undo/redo manager attached through the DialogUndoRedoManager property, whose setter also
        /// links the manager back to this dialog.
        /// </summary>
        DialogUndoRedoManager m_oDialogUndoRedoManager;
        bool m_bUndoRedoRun = false;

        #endregion

        #region Undo情報

        /// <summary>
        /// One undo collection per edited aspect of the table: name, type, input type, flags, rows,
        /// column visibility, ODBC/Excel/field settings, single row items and sort.
        /// </summary>
        ArrayOfUndoAllInfo m_oUndoAllInfos = new ArrayOfUndoAllInfo();
        ArrayOfUndoTableNameInfo m_oUndoTableNameInfos = new ArrayOfUndoTableNameInfo();
        ArrayOfUndoTableTypeInfo m_oUndoTableTypeInfos = new ArrayOfUndoTableTypeInfo();
        ArrayOfUndoInputTypeInfo m_oUndoInputTypeInfos = new ArrayOfUndoInputTypeInfo();
        ArrayOfUndoIsMaskCharDisableInfo m_oUndoIsMaskCharDisableInfos = new ArrayOfUndoIsMaskCharDisableInfo();
        ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo m_oUndoIsEndCharWhiteSpaceTrimmableInfos = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();
        ArrayOfUndoDataRowsInfo m_oUndoDataRowsInfos = new ArrayOfUndoDataRowsInfo();
        ArrayOfUndoColumnVisibilityInfo m_oUndoColumnVisibilityInfos = new ArrayOfUndoColumnVisibilityInfo();
        ArrayOfUndoOdbcSettingsInfo m_oUndoOdbcSettingsInfos = new ArrayOfUndoOdbcSettingsInfo();
        ArrayOfUndoExcelSettingsInfo m_oUndoExcelSettingsInfos = new ArrayOfUndoExcelSettingsInfo();
        ArrayOfUndoFieldSettingsInfo m_oUndoFieldSettingsInfos = new ArrayOfUndoFieldSettingsInfo();
        ArrayOfUndoDataRowItemInfo m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
        ArrayOfUndoSortInfo m_oUndoSortInfos = new ArrayOfUndoSortInfo();

        #endregion

        public SetTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Item list for the table type selector, registered as a dependency property so XAML
        /// bindings can read it; the setter is private, so only this class assigns the list.
        /// </summary>
        public List<ComboBoxEditItem> TypeItems
        {
            get { return GetValue(TypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(TypeItemsProperty, value); }
        }
        public static readonly DependencyProperty TypeItemsProperty =
            DependencyProperty.Register("TypeItems", typeof(List<ComboBoxEditItem>), typeof(SetTable), new PropertyMetadata(null));

        /// <summary>
        /// Item list for the input type selector; like TypeItems, only this class can assign it.
        /// </summary>
        public List<ComboBoxEditItem> InputTypeItems
        {
            get { return GetValue(InputTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(InputTypeItemsProperty, value); }
        }
        public static readonly DependencyProperty InputTypeItemsProperty =
            DependencyProperty.Register("InputTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetTable), new PropertyMetadata(null));

        /// <summary>
        /// Plain string items for the condition column, exposed the same way as the other item
        /// lists.
        /// </summary>
        public List<string> ConditionItems
        {
            get { return GetValue(ConditionItemsProperty) as List<string>; }
            private set { SetValue(ConditionItemsProperty, value); }
        }
        public static readonly DependencyProperty ConditionItemsProperty =
            DependencyProperty.Register("ConditionItems", typeof(List<string>), typeof(SetTable), new PropertyMetadata(null));

        #region 公開プロパティ

        public DialogUndoRedoManager DialogUndoRedoManager 
        { 
            get { return m_oDialogUndoRedoManager; }
            // Assigning a manager points its Dialog back at this window; assigning null clears the
            // field and sets up no link.
            set 
            {
                m_oDialogUndoRedoManager = value;

                if (m_oDialogUndoRedoManager != null)
                    m_oDialogUndoRedoManager.Dialog = this;
            }
        }
        
        #endregion

        #region メソッド

        /// <summary>
        /// Null when DataContext is missing or is not a Table. The HasError methods use it without
        /// a null check, so they depend on ShowMessageBox having checked it first.
        /// </summary>
        private TELRIVIA.MLV5.Common.Table.Data.Table MyData
        {
            get { return this.DataContext as TELRIVIA.MLV5.Common.Table.Data.Table; }
        }

        /// <summary>
        /// Returns true when an error was reported. The name check runs first, so a bad name stops
        /// validation before any table check. Types not listed in the switch, and a null MyData,
        /// count as valid.
        /// </summary>
        private bool ShowMessageBox()
        {
            if (txtName.ShowMessageBox())
                return true;

            if (MyData != null)
            {
                switch (MyData.Type)
                {
                    case EnumTableType.ML:
                    case EnumTableType.Compatible:
                        return HasErrorTableSetting();
                    case EnumTableType.Odbc:
                        return HasErrorOdbcSetting();
                    case EnumTableType.Comma:
                    case EnumTableType.Tab:
                        return HasErrorFieldSetting();
                    case EnumTableType.Excel:
                        return HasErrorExcelSetting();
                }
            }

            return false;
        }

        /// <summary>
        /// A null name list means no name matches. The match uses List.Contains, which compares
        /// strings exactly, so names that differ only in case do not match.
        /// </summary>
        private bool IsExistedTableName(string sTableName)
        {
            List<string> oTableNames = Manager.Table.GetTables().GetNames();
            if (oTableNames == null)
            {
                return false;
            }

            return oTableNames.Contains(sTableName);
        }

        /// <summary>
        /// Checks ML and Compatible tables row by row and stops at the first failing cell, so at
        /// most one warning is shown.
        /// </summary>
        private bool HasErrorTableSetting()
        {
            string sMessage = string.Empty;

            if (MyData.DataRows != null)
            {
                // Rejects a table with no rows or with only the null placeholder row. For example,
                // DataRows = [null] has Count 1 and contains null, so it is rejected; [row, null]
                // passes this test.
                if (MyData.DataRows.Count < 1 || (MyData.DataRows.Count == 1 && MyData.DataRows.Contains(null)))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNoData"), MessageBoxButton.OK, null, "#AppName#");
                    Keyboard.Focus(this.grdView);
                    return true;
                }

                for (int i = 0; i < MyData.DataRows.Count; ++i)
                {
                    TableItem oItem = MyData.DataRows[i];
                    // The null placeholder row is skipped.
                    if (oItem != null)
                    {
                        EnumValidateResult enResult;

                        // Numeric input type validates the conversion columns with
                        // EnumValidateType.Digit, and any other input type uses None. In both
                        // cases only visible columns are checked, and EmptyOK is accepted, so
                        // blank cells pass.
                        if (MyData.InputType == EnumInputType.Numeric)
                        {
                            if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue))
                            {
                                enResult = LibUI.ValidateString(oItem.ConversionValue, true, 0, TableItem.GetMaxByteLength(), EnumValidateType.Digit, GetString("ItemName.ConversionValue"), out sMessage);
                                if (enResult != EnumValidateResult.OK && enResult != EnumValidateResult.EmptyOK)
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                                    SetFocusTableData(oItem, colConversionValue);
                                    return true;
                                }
                            }
                            if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange))
                            {
                                enResult = LibUI.ValidateString(oItem.ConversionRange, true, 0, TableItem.GetMaxByteLength(), EnumValidateType.Digit, GetString("ItemName.ConversionRange"), out sMessage);
                                if (enResult != EnumValidateResult.OK && enResult != EnumValidateResult.EmptyOK)
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                                    SetFocusTableData(oItem, colConversionRange);
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue))
                            {
                                enResult = LibUI.ValidateString(oItem.ConversionValue, true, 0, TableItem.GetMaxByteLength(), EnumValidateType.None, GetString("ItemName.ConversionValue"), out sMessage);
                                if (enResult != EnumValidateResult.OK && enResult != EnumValidateResult.EmptyOK)
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                                    SetFocusTableData(oItem, colConversionValue);
                                    return true;
                                }
                            }
                            if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange))
                            {
                                enResult = LibUI.ValidateString(oItem.ConversionRange, true, 0, TableItem.GetMaxByteLength(), EnumValidateType.None, GetString("ItemName.ConversionRange"), out sMessage);
                                if (enResult != EnumValidateResult.OK && enResult != EnumValidateResult.EmptyOK)
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                                    SetFocusTableData(oItem, colConversionRange);
                                    return true;
                                }
                            }
                        }

                        // Each value cell index is checked only if EnumTableCell defines a member
                        // with that number. Undefined indices are skipped, and so are cells whose
                        // column is hidden.
                        for (int iCell = 0; iCell < oItem.Values.Count(); ++iCell)
                        {
                            if (Enum.IsDefined(typeof(EnumTableCell), iCell))
                            {
                                // Parsing the integer's string gives the member with that numeric
                                // value, the same result as a cast.
                                EnumTableCell enTableCell = (EnumTableCell)Enum.Parse(typeof(EnumTableCell), iCell.ToString());
                                if (MyData.ColumnSelection.GetColumnVisibility(enTableCell))
                                {
                                    // Value cells are always validated as Digit, whatever the
                                    // table's input type is.
                                    enResult = LibUI.ValidateString(oItem.Values[iCell], true, 0, TableItem.GetMaxByteLength(), EnumValidateType.Digit, GetString("ItemName.Values", DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableCell), enTableCell)), out sMessage);
                                    if (enResult != EnumValidateResult.OK && enResult != EnumValidateResult.EmptyOK)
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                                        // Moves focus to the grid column that matches the failing
                                        // cell. A member outside A–J still gets the warning, but
                                        // focus is not moved.
                                        switch (enTableCell)
                                        {
                                            case EnumTableCell.A:
                                                SetFocusTableData(oItem, colValueA);
                                                break;
                                            case EnumTableCell.B:
                                                SetFocusTableData(oItem, colValueB);
                                                break;
                                            case EnumTableCell.C:
                                                SetFocusTableData(oItem, colValueC);
                                                break;
                                            case EnumTableCell.D:
                                                SetFocusTableData(oItem, colValueD);
                                                break;
                                            case EnumTableCell.E:
                                                SetFocusTableData(oItem, colValueE);
                                                break;
                                            case EnumTableCell.F:
                                                SetFocusTableData(oItem, colValueF);
                                                break;
                                            case EnumTableCell.G:
                                                SetFocusTableData(oItem, colValueG);
                                                break;
                                            case EnumTableCell.H:
                                                SetFocusTableData(oItem, colValueH);
                                                break;
                                            case EnumTableCell.I:
                                                SetFocusTableData(oItem, colValueI);
                                                break;
                                            case EnumTableCell.J:
                                                SetFocusTableData(oItem, colValueJ);
                                                break;
                                        }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Any missing piece of the ODBC settings (data source, table name, SQL command, or at
        /// least one field) produces the same generic warning. Focus then goes to the field-setting
        /// bar item.
        /// </summary>
        private bool HasErrorOdbcSetting()
        {
            if (MyData.OdbcSettings == null || string.IsNullOrEmpty(MyData.OdbcSettings.DataSource) ||
                string.IsNullOrEmpty(MyData.OdbcSettings.TableName) || string.IsNullOrEmpty(MyData.OdbcSettings.SqlCommand) ||
                MyData.OdbcSettings.OdbcFields == null || MyData.OdbcSettings.OdbcFields.Count < 1)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_OdbcNoSetting"), MessageBoxButton.OK, null, "#AppName#");
                BarItemSetField.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// bResult starts as true and is cleared only once every check has passed. Each early
        /// return therefore leaves it true, and the finally block shows the warning once for all of
        /// them.
        /// </summary>
        private bool HasErrorFieldSetting()
        {
            bool bResult = true;
            try
            {
                if (string.IsNullOrEmpty(MyData.FieldSettings.FileName))
                {
                    return bResult;
                }

                // The stored file name is converted to a path by GetLoadSaveFilePath before the
                // existence check.
                if (!System.IO.File.Exists(Manager.File.GetLoadSaveFilePath(MyData.FieldSettings.FileName)))
                {
                    return bResult;
                }

                // A field number below 1 is treated as not assigned.
                if (MyData.FieldSettings.ConversionValueField < 1)
                {
                    return bResult;
                }

                // At least one of the ten value field numbers must be 1 or more. For example, all
                // zero except ValueFields[3] = 2 passes. Reading ten entries needs an array of
                // that length; a shorter one throws, and that exception goes to the catch block.
                if (MyData.FieldSettings.ValueFields[0] < 1 &&
                    MyData.FieldSettings.ValueFields[1] < 1 &&
                    MyData.FieldSettings.ValueFields[2] < 1 &&
                    MyData.FieldSettings.ValueFields[3] < 1 &&
                    MyData.FieldSettings.ValueFields[4] < 1 &&
                    MyData.FieldSettings.ValueFields[5] < 1 &&
                    MyData.FieldSettings.ValueFields[6] < 1 &&
                    MyData.FieldSettings.ValueFields[7] < 1 &&
                    MyData.FieldSettings.ValueFields[8] < 1 &&
                    MyData.FieldSettings.ValueFields[9] < 1)
                {
                    return bResult;
                }

                bResult = false;
                return bResult;
            }
            catch (Exception ex)
            {
                // When an exception is thrown, HandleException runs and false is returned. bResult
                // is still true at that point, so the finally block shows the field warning as
                // well.
                HandleException(ex, false);
                return false;
            }
            finally
            {
                if (bResult)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_FieldNoSetting"), MessageBoxButton.OK, null, "#AppName#");
                }
            }
        }

        /// <summary>
        /// Same pattern as the ODBC check: a missing file name, table name or field list gives one
        /// warning, and focus goes to the field-setting bar item.
        /// </summary>
        private bool HasErrorExcelSetting()
        {
            if (MyData.ExcelSettings == null || string.IsNullOrEmpty(MyData.ExcelSettings.FileName) ||
                string.IsNullOrEmpty(MyData.ExcelSettings.TableName) ||
                MyData.ExcelSettings.ExcelFields == null || MyData.ExcelSettings.ExcelFields.Count < 1)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExcelNoSetting"), MessageBoxButton.OK, null, "#AppName#");
                BarItemSetField.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps at most one null placeholder row. One is added only for ML and Compatible tables,
        /// and only while the row count is below Manager.Table.MaxRecordCount. For example, with a
        /// limit of 100, a table of 99 rows gets the placeholder and reaches 100, while a table of
        /// 100 returns false. Returns true only when a row was added.
        /// </summary>
        private bool AddNullRowToTableData()
        {
            if (MyData == null || MyData.DataRows == null)
                return false;

            if (!MyData.DataRows.Contains(null))
            {
                switch (MyData.Type)
                {
                    case EnumTableType.ML:
                    case EnumTableType.Compatible:
                        if (MyData.DataRows.Count < Manager.Table.MaxRecordCount)
                        {
                            MyData.DataRows.Add(null);
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the first null entry and returns Remove's result. Because the add method keeps
        /// at most one null, this takes out the placeholder row.
        /// </summary>
        private bool DeleteNullRowFromTableData()
        {
            if (MyData == null || MyData.DataRows == null)
                return false;

            if (MyData.DataRows.Contains(null))
            {
                return MyData.DataRows.Remove(null);
            }

            return false;
        }

        /// <summary>
        /// Maps a sort column to its EnumTableDataColumn by comparing it with each named grid
        /// column. A null or unmatched column falls back to ConversionValue.
        /// </summary>
        private EnumTableDataColumn GetSortKey(MlGridColumn oSortColumn)
        {
            EnumTableDataColumn enResult = EnumTableDataColumn.ConversionValue;
            if (oSortColumn != null)
            {
                if (oSortColumn.Equals(colConversionValue))
                {
                    enResult = EnumTableDataColumn.ConversionValue;
                }
                else if (oSortColumn.Equals(colConversionRange))
                {
                    enResult = EnumTableDataColumn.ConversionRange;
                }
                else if (oSortColumn.Equals(colCondition))
                {
                    enResult = EnumTableDataColumn.Condition;
                }
                else if (oSortColumn.Equals(colValueA))
                {
                    enResult = EnumTableDataColumn.ValueA;
                }
                else if (oSortColumn.Equals(colValueB))
                {
                    enResult = EnumTableDataColumn.ValueB;
                }
                else if (oSortColumn.Equals(colValueC))
                {
                    enResult = EnumTableDataColumn.ValueC;
                }
                else if (oSortColumn.Equals(colValueD))
                {
                    enResult = EnumTableDataColumn.ValueD;
                }
                else if (oSortColumn.Equals(colValueE))
                {
                    enResult = EnumTableDataColumn.ValueE;
                }
                else if (oSortColumn.Equals(colValueF))
                {
                    enResult = EnumTableDataColumn.ValueF;
                }
                else if (oSortColumn.Equals(colValueG))
                {
                    enResult = EnumTableDataColumn.ValueG;
                }
                else if (oSortColumn.Equals(colValueH))
                {
                    enResult = EnumTableDataColumn.ValueH;
                }
                else if (oSortColumn.Equals(colValueI))
                {
                    enResult = EnumTableDataColumn.ValueI;
                }
                else if (oSortColumn.Equals(colValueJ))
                {
                    enResult = EnumTableDataColumn.ValueJ;
                }
            }
            return enResult;
        }
        #endregion
    }
}
