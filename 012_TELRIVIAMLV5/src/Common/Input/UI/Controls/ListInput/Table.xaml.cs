/*
 * Shows the rows of a named table in a DevExpress grid inside a popup editor and turns the chosen
 * row into the editor's text. When the DataContext becomes a TableListInputData, GetTable finds
 * the table in the loaded file or in a referred file, UpdateColumnVisibility lays out the columns,
 * and SetDataRows hands the rows to the grid. Clicking a row, pressing Return or moving the
 * focused row writes that row's value into InputValue. Setting InputValue from outside selects the
 * matching row, and setting InputKey to Up or Down moves the focus. On grid load the control gives
 * its owner a delegate for saving popup size and column widths, and m_bIsChangingValue stops its
 * own InputValue writes from coming back as a reselect.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Popups;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
namespace TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput
{
    /// <summary>
    /// Table
    /// </summary>
    public partial class Table : LingualUserControl, INotifyInputKey, IComponentConnector
    {
        #region Public
        public Table()
        {
            // Creates the named elements from the markup, among them grdCtrl, grdView and the five
            // columns, which every other member of this class uses.
            this.InitializeComponent();
        }

        /// <summary>
        /// Whether the OK button can be used.
        /// </summary>
        public bool CanOkButton
        {
            get { return (bool)this.GetValue(CanOkButtonProperty); }
            set { this.SetValue(CanOkButtonProperty, value); }
        }

        /// <summary>
        /// Error message of the popup.
        /// </summary>
        public string PopupContentError
        {
            get { return this.GetValue(PopupContentErrorProperty) as string; }
            set { this.SetValue(PopupContentErrorProperty, value); }
        }

        /// <summary>
        /// Hold the selected input value
        /// </summary>
        public string InputValue
        {
            // A change made from outside reaches OnPropertyChanged, which selects the first row
            // whose ConversionValue equals the new text; changes made by SetInputValue are skipped
            // there.
            get { return this.GetValue(InputValueProperty) as string; }
            set { this.SetValue(InputValueProperty, value); }
        }

        /// <summary>
        /// Key input passed to the list.
        /// </summary>
        public Nullable<Key> InputKey
        {
            // Only Up and Down have an effect. The property is set back to null once handled, so
            // the same key can be sent again and still counts as a change.
            get { return this.GetValue(InputKeyProperty) as Nullable<Key>; }
            set { this.SetValue(InputKeyProperty, value); }
        }

        /// <summary>
        /// Expected as the DataContext. For any other DataContext, MyData is null and most methods
        /// here return without doing anything.
        /// </summary>
        public class TableListInputData
        {
            /// <summary>
            /// Display settings of the table.
            /// </summary>
            public TableDisplaySettings TableDisplaySettings { get; set; }

            /// <summary>
            /// Handles which type of table the user is dealing with - a direct table or a global table reference. 
            /// </summary>
            public bool IsDirectTable { get; set; }

            /// <summary>
            /// Saves the current popup layout to the settings
            /// </summary>
            public Action UpdatePopUpLayoutSettings { get; set; }

            /// <summary>
            /// Notifies that the popup layout settings were updated
            /// </summary>
            public Action NotifyUpdatedPopUpLayoutSettings { get; set; }
        }
        #endregion

        #region Private
        /// <summary>
        /// Input value
        /// </summary>
        public static readonly DependencyProperty InputValueProperty = DependencyProperty.Register("InputValue", typeof(string), typeof(Table), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Key input
        /// </summary>
        public static readonly DependencyProperty InputKeyProperty = DependencyProperty.Register("InputKey", typeof(Nullable<Key>), typeof(Table), new PropertyMetadata(null));

        /// <summary>
        /// Error message of the popup
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty = DependencyProperty.Register("PopupContentError", typeof(string), typeof(Table), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Whether the OK button can be used
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty = DependencyProperty.Register("CanOkButton", typeof(bool), typeof(Table), new PropertyMetadata(false));

        /// <summary>
        /// Input type
        /// </summary>
        private static readonly DependencyProperty InputTypeProperty = DependencyProperty.Register("InputType", typeof(EnumInputType), typeof(Table), new PropertyMetadata(EnumInputType.Numeric));

        /// <summary>
        /// True while the FocusedRowHandleChanged handler is registered
        /// </summary>
        private bool m_bIsFocusedRowHandleChangedEventRegisterd = false;

        /// <summary>
        /// Item List
        /// </summary>
        private ArrayOfTableItem m_oDataRows = null;

        /// <summary>
        /// True while the input value is being set
        /// </summary>
        private bool m_bIsChangingValue = false;

        /// <summary>
        /// Null whenever the DataContext is missing or is not a TableListInputData; every caller
        /// checks for that first.
        /// </summary>
        private TableListInputData MyData
        {
            get { return this.DataContext as TableListInputData; }
        }

        private EnumInputType InputType
        {
            get { return (EnumInputType)this.GetValue(InputTypeProperty); }
            set { this.SetValue(InputTypeProperty, value); }
        }

        /// <summary>
        /// Working table built by GetTable; stays null when the table can't be found, which leaves
        /// the grid without new rows.
        /// </summary>
        private TELRIVIA.MLV5.Common.Table.Data.Table TableData { get; set; }

        /// <summary>
        /// Looks up TableDisplaySettings.TableName in the table collection that TableReference
        /// points to: the loaded file for Local, otherwise a referred file.
        /// </summary>
        private void GetTable()
        {
            // Cleared first so that each early return below leaves null, which SetDataRows and
            // UpdateColumnVisibility read as nothing to show.
            TableData = null;

            if (this.MyData == null || this.MyData.TableDisplaySettings == null)
            { return; }

            TELRIVIA.MLV5.Common.Table.Data.Table oGetTable = null;

            // Uses the currently loaded file's table.
            if (this.MyData.TableDisplaySettings.TableReference == EnumTableReference.Local)
            {
                // With no file loaded, or no table collection in it, there is nothing to look up.
                if (Manager.File.MLFile == null || Manager.File.MLFile.Tables == null)
                { return; }

                oGetTable = Manager.File.MLFile.Tables.GetTable(this.MyData.TableDisplaySettings.TableName);
            }
            // Attempts to find the refer file table, by using the file path provided.
            else
            {
                // The GlobalTableFile setting goes through GetLoadSaveFilePath first, and the
                // resulting path is passed to GetReferFile.
                File.Data.MLFile oReferFile = Manager.File.GetReferFile(Manager.File.GetLoadSaveFilePath(this.MyData.TableDisplaySettings.GlobalTableFile));

                if (oReferFile == null)
                { return; }
                if (oReferFile.Tables == null)
                { return; }

                oGetTable = oReferFile.Tables.GetTable(this.MyData.TableDisplaySettings.TableName);
            }

            if (oGetTable != null)
            {
                // TableData gets the result of Clone(), not the table held by the file; if the
                // cast fails, TableData stays null.
                TableData = oGetTable.Clone() as TELRIVIA.MLV5.Common.Table.Data.Table;
            }
        }

        /// <summary>
        /// Sets m_oDataRows and the grid's ItemsSource to the same DataRows object, so a reorder
        /// done by SortExecute and the list indexes the grid reports both refer to that one list.
        /// </summary>
        private void SetDataRows()
        {
            m_oDataRows = null;

            if (this.TableData == null)
            { return; }

            this.m_oDataRows = this.TableData.DataRows;

            this.grdCtrl.ItemsSource = this.m_oDataRows;
        }

        /// <summary>
        /// Number, ConversionValue and Value are always shown, while ConversionRange and Condition
        /// follow the table's ColumnSelection. nCurIndex counts the columns shown so far so they
        /// get gap-free positions: with Range hidden and Condition shown, the order is Number 0,
        /// ConversionValue 1, Condition 2, Value 3.
        /// </summary>
        private void UpdateColumnVisibility()
        {
            if (this.TableData == null || this.TableData.ColumnSelection == null)
            { return; }
            if (this.MyData == null || this.MyData.TableDisplaySettings == null)
            { return; }

            try
            {
                // BeginInit and EndInit, the latter in the finally block, group the visibility
                // changes into one update even if a step throws.
                this.grdCtrl.BeginInit();

                int nCurIndex = 0;

                if (UpdateColumnVisibility(this.colNumber, true, nCurIndex))
                {
                    nCurIndex++;
                }
                if (UpdateColumnVisibility(this.colConversionValue, true, nCurIndex))
                {
                    nCurIndex++;
                }
                if (UpdateColumnVisibility(this.colConversionRange, this.TableData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange), nCurIndex))
                {
                    nCurIndex++;
                }
                if (UpdateColumnVisibility(this.colCondition, this.TableData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.Condition), nCurIndex))
                {
                    nCurIndex++;
                }
                if (UpdateColumnVisibility(this.colValue, true, nCurIndex))
                {
                    nCurIndex++;
                }
            }
            finally
            {
                this.grdCtrl.EndInit();
            }
        }

        /// <summary>
        /// Returns whether the column ended up visible, so the caller knows whether to advance the
        /// index. A hidden column gets VisibleIndex -1, and a null column returns false without
        /// changes.
        /// </summary>
        private bool UpdateColumnVisibility(GridColumn ColumnObject, bool IsVisible, int VisibleIndex)
        {
            if (ColumnObject == null)
            { return false; }

            ColumnObject.Visible = IsVisible;
            ColumnObject.VisibleIndex = ColumnObject.Visible ? VisibleIndex : -1;

            return ColumnObject.Visible;
        }

        /// <summary>
        /// Writes the value of the row at nRowHandle into InputValue and returns true. It returns
        /// false when state is missing, the handle is not a data row, the popup editor is not a
        /// CustomPopupBase, or a write is already under way.
        /// </summary>
        private bool SetInputValue(int nRowHandle, EnumTextChangingTrigger eTrigger)
        {
            // Checks the state
            if (this.MyData == null || this.MyData.TableDisplaySettings == null || m_oDataRows == null)
            { return false; }

            // Rejects handles that are not data rows, for example a click on a header or on empty
            // space.
            if (!MlGridView.IsDataRowHandle(nRowHandle))
            { return false; }

            // Get the TableItem from the current row selected.
            TableItem oSelectedItem = m_oDataRows[this.grdCtrl.GetListIndexByRowHandle(nRowHandle)];

            if (oSelectedItem == null)
            { return false; }

            // The popup editor is reached through the TemplatedParent; only a CustomPopupBase
            // editor has the TextChangingTrigger used below.
            PopupContentControl oPopupContentControl = this.TemplatedParent as PopupContentControl;
            if (oPopupContentControl == null || oPopupContentControl.Editor == null || !(oPopupContentControl.Editor is CustomPopupBase))
            { return false; }

            CustomPopupBase oPopup = oPopupContentControl.Editor as CustomPopupBase;

            // The editor's trigger is set to eTrigger while InputValue changes, so the editor can
            // tell where the text came from. The old trigger is restored in the finally block.
            EnumTextChangingTrigger ePrevTrrigger = oPopup.TextChangingTrigger;
            oPopup.TextChangingTrigger = eTrigger;

            // Re-entry guard: a call made while this method is already writing InputValue returns
            // false instead of writing again.
            if (m_bIsChangingValue)
            { return false; }

            try
            {
                this.m_bIsChangingValue = true;

                // A direct table uses the cell chosen by TableCell, which is null when the row has
                // too few values; a global table reference uses the row's ConversionValue.
                if (this.MyData.IsDirectTable)
                {
                    this.InputValue = GetCellValue(oSelectedItem, (int)this.MyData.TableDisplaySettings.TableCell);
                }
                else
                {
                    this.InputValue = oSelectedItem.ConversionValue;
                }
            }
            finally
            {
                // Cleared in finally so that an exception from an InputValue change handler does
                // not leave later reselects blocked for good.
                this.m_bIsChangingValue = false;
                oPopup.TextChangingTrigger = ePrevTrrigger;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the control is not hosted in a popup editor.
        /// </summary>
        private void ClosePopupControl()
        {
            PopupContentControl oPopupContentControl = this.TemplatedParent as PopupContentControl;
            if (oPopupContentControl == null || oPopupContentControl.Editor == null)
            { return; }

            oPopupContentControl.Editor.ClosePopup();
        }

        /// <summary>
        /// Maps the clicked header to a sort key. A null column, or one without a case here such as
        /// colNumber, falls back to ConversionValue.
        /// </summary>
        private EnumTableSortKey GetSortKey(MlGridColumn oSortColumn)
        {
            EnumTableSortKey eKey = EnumTableSortKey.ConversionValue;

            if (oSortColumn != null)
            {
                // Sets the enum param based on the column that was clicked.               
                if (oSortColumn.Equals(this.colConversionValue))
                {
                    eKey = EnumTableSortKey.ConversionValue;
                }
                else if (oSortColumn.Equals(this.colConversionRange))
                {
                    eKey = EnumTableSortKey.ConversionRange;
                }
                else if (oSortColumn.Equals(this.colCondition))
                {
                    eKey = EnumTableSortKey.Condition;
                }
                else if (oSortColumn.Equals(this.colValue))
                {
                    eKey = EnumTableSortKey.Value;
                }
            }
            return eKey;
        }

        /// <summary>
        /// Orders the rows with LINQ by the chosen key and passes the ordered list to
        /// ArrayOfTableItem.Sort, which puts the rows in that order and reports success and a
        /// message. A key with no branch, such as Condition, changes nothing and returns true.
        /// </summary>
        private bool SortExecute(bool bAscending, EnumTableSortKey eNewKey, out string sMessage)
        {
            sMessage = string.Empty;
            bool bResult = true;

            if (m_oDataRows == null)
            { return false; }

            // BeginDataUpdate and EndDataUpdate, the latter in the finally block, keep the grid
            // from redrawing for each row while the list is reordered.
            this.grdCtrl.BeginDataUpdate();
            try
            {
                // Sorts only the Conversion Value/First header column. 
                if (eNewKey == EnumTableSortKey.ConversionValue)
                {
                    if (bAscending)
                    {
                        // OrderBy is stable, so rows with equal keys keep their current relative
                        // order.
                        var oTableSortItem = m_oDataRows.OrderBy(oSortItem => oSortItem.ConversionValue);
                        bResult = m_oDataRows.Sort(oTableSortItem.ToList(), out sMessage);
                    }
                    else
                    {
                        var oTableSortItem = m_oDataRows.OrderByDescending(oSortItem => oSortItem.ConversionValue);
                        bResult = m_oDataRows.Sort(oTableSortItem.ToList(), out sMessage);
                    }
                }
                // Sorts only the Conversion Range/Second header column.
                else if (eNewKey == EnumTableSortKey.ConversionRange)
                {
                    if (bAscending)
                    {
                        var oTableSortItem = m_oDataRows.OrderBy(oSortItem => oSortItem.ConversionRange);
                        bResult = m_oDataRows.Sort(oTableSortItem.ToList(), out sMessage);
                    }
                    else
                    {
                        var oTableSortItem = m_oDataRows.OrderByDescending(oSortItem => oSortItem.ConversionRange);
                        bResult = m_oDataRows.Sort(oTableSortItem.ToList(), out sMessage);
                    }
                }
                // Sorts by the value of the displayed table cell.
                else if (eNewKey == EnumTableSortKey.Value)
                {
                    // TableCell is the index into each row's Values. A row with fewer values sorts
                    // as null, which comes first when ascending and last when descending.
                    int nIndex = ((int)this.MyData.TableDisplaySettings.TableCell);

                    if (bAscending)
                    {
                        var oTableSortItem = m_oDataRows.OrderBy(oSortItem => GetCellValue(oSortItem, nIndex));
                        bResult = m_oDataRows.Sort(oTableSortItem.ToList(), out sMessage);
                    }
                    else
                    {
                        var oTableSortItem = m_oDataRows.OrderByDescending(oSortItem => GetCellValue(oSortItem, nIndex));
                        bResult = m_oDataRows.Sort(oTableSortItem.ToList(), out sMessage);
                    }
                }
                // Returning inside try still runs the finally block, so the grid's data update is
                // always closed.
                return bResult;
            }
            finally
            {
                this.grdCtrl.EndDataUpdate();
            }
        }

        /// <summary>
        /// Selected row movement with cursor key
        /// </summary>
        private void ChangeSelectedRowByInputKey()
        {
            if (this.InputKey == null)
            {
                return;
            }

            // Downward arrow
            if (this.InputKey == Key.Down)
            {
                // Reset before moving. The resulting property change carries no value, so
                // OnPropertyChanged ignores it and does not re-enter.
                this.InputKey = null;

                // If no data row has focus, Down focuses the first visible row. Otherwise it looks
                // for the focused row's visible index and moves one further; with 5 rows and focus
                // at index 4, 4+1<5 fails and focus stays.
                for (int nVisibleIndex = 0; nVisibleIndex < this.grdCtrl.VisibleRowCount; nVisibleIndex++)
                {
                    if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle))
                    {
                        this.grdView.ClearSelection();
                        this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByVisibleIndex(nVisibleIndex);
                        this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                        break;
                    }
                    else if (this.grdView.FocusedRowHandle == this.grdCtrl.GetRowHandleByVisibleIndex(nVisibleIndex) && (nVisibleIndex + 1) < this.grdCtrl.VisibleRowCount)
                    {
                        this.grdView.ClearSelection();
                        this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByVisibleIndex(nVisibleIndex + 1);
                        this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                        break;
                    }
                }
            }
            // Upward arrow
            else if (this.InputKey == Key.Up)
            {
                this.InputKey = null;

                // Mirror of the Down case: with no data row focused, focus goes to the last
                // visible row, and the first row does not move up.
                for (int nVisibleIndex = this.grdCtrl.VisibleRowCount - 1; nVisibleIndex >= 0; nVisibleIndex--)
                {
                    if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle))
                    {
                        this.grdView.ClearSelection();
                        this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByVisibleIndex(nVisibleIndex);
                        this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                        break;
                    }
                    else if (this.grdView.FocusedRowHandle == this.grdCtrl.GetRowHandleByVisibleIndex(nVisibleIndex) && ((nVisibleIndex - 1) >= 0))
                    {
                        this.grdView.ClearSelection();
                        this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByVisibleIndex(nVisibleIndex - 1);
                        this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                        break;
                    }
                }
            }

            // Also clears keys other than Up and Down, which cause no movement.
            this.InputKey = null;
        }

        /// <summary>
        /// Selects and focuses the first row in list order whose ConversionValue equals InputValue.
        /// The finally block clears the selection and sets FocusedRowHandle to int.MinValue when
        /// nothing matched, including when there are no rows.
        /// </summary>
        private void SetSelectedRowByInputValue()
        {
            bool bRowSelected = false;

            try
            {
                if (m_oDataRows == null)
                { return; }

                for (int nIndex = 0; nIndex < m_oDataRows.Count; nIndex++)
                {
                    TableItem oDataItem = m_oDataRows[nIndex];
                    if (oDataItem != null && oDataItem.ConversionValue == this.InputValue)
                    {
                        bRowSelected = true;
                        this.grdView.ClearSelection();
                        this.grdView.SelectRow(this.grdCtrl.GetRowHandleByListIndex(nIndex));
                        this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByListIndex(nIndex);
                        // The return inside try still runs the finally block, but bRowSelected is
                        // already true there, so the selection is kept.
                        return;
                    }
                }
            }
            finally
            {
                if (!bRowSelected)
                {
                    this.grdView.ClearSelection();
                    this.grdView.FocusedRowHandle = int.MinValue;
                }
            }
        }

        /// <summary>
        /// Applies saved widths to grid columns with the same Name. Saved entries with no matching
        /// column, or with a width of 0 or less, are skipped, and only Width is set.
        /// </summary>
        private void SetGridColumnWidth()
        {
            // Sets Column Width
            if (this.MyData != null && this.MyData.TableDisplaySettings != null && this.MyData.TableDisplaySettings.PopUpLayoutSettings != null && this.MyData.TableDisplaySettings.PopUpLayoutSettings.Columns != null && this.MyData.TableDisplaySettings.PopUpLayoutSettings.Columns.Count > 0)
            {
                this.MyData.TableDisplaySettings.PopUpLayoutSettings.Columns.ForEach((ColumnProperty column) =>
                {
                    // Finds the match GridColumn for adjusting columns to the saved position and width
                    var matchingColumn = this.grdCtrl.Columns.ToList().FirstOrDefault(grdCtrlColumn => grdCtrlColumn.Name == column.Name);
                    if (matchingColumn != null && column.ColumnWidth > 0d)
                    {
                        matchingColumn.Width = (GridColumnWidth)column.ColumnWidth;
                    }
                });
            }
        }

        /// <summary>
        /// Save a cache of the window size and column width when the window size changes
        /// </summary>
        private void SaveLayoutToMemory()
        {
            if (this.MyData == null)
            { return; }

            PopupContentControl oPopupContentControl = this.TemplatedParent as PopupContentControl;
            if (oPopupContentControl != null && oPopupContentControl.Editor != null)
            {
                // The popup's size is copied only when the control is hosted in a popup editor;
                // column widths are saved either way.
                this.MyData.TableDisplaySettings.PopUpLayoutSettings.SetSizeFromEditor(oPopupContentControl.Editor);
            }

            // Save Column Width property for when the current table is closed and reopened
            List<ColumnProperty> columnProperties = new List<ColumnProperty>();
            this.grdCtrl.Columns.ToList().ForEach((GridColumn column) =>
            {
                columnProperties.Add(new ColumnProperty()
                {
                    Name = column.Name,
                    ColumnWidth = column.ActualHeaderWidth
                });
            });
            this.MyData.TableDisplaySettings.PopUpLayoutSettings.Columns = columnProperties;

            // Check has values changed
            if (this.MyData.TableDisplaySettings.PopUpLayoutSettings.DidFieldValuesChange
                && this.MyData.NotifyUpdatedPopUpLayoutSettings != null)
            {
                this.MyData.NotifyUpdatedPopUpLayoutSettings();
            }
        }

        /// <summary>
        /// The row's value in the given table cell, or null when the row has no value there.
        /// </summary>
        private static string GetCellValue(TableItem oRow, int nCell)
        {
            // For example, a row with 3 values and nCell 3 gives null.
            return (oRow.Values != null && oRow.Values.Length > nCell) ? oRow.Values[nCell] : null;
        }

        /// <summary>
        /// Condition has a key, but grdView_RequestSort returns before sorting when this key is
        /// chosen.
        /// </summary>
        private enum EnumTableSortKey
        {
            ConversionValue = 0,
            ConversionRange = 1,
            Condition = 2,
            Value = 3,
        }
        #endregion

        #region Event
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Order matters: columns need TableData's ColumnSelection, so GetTable runs first, and the
        /// rows are bound last.
        /// </summary>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null || this.MyData.TableDisplaySettings == null)
            { return; }

            GetTable();
            UpdateColumnVisibility();
            SetDataRows();
        }

        private void grdView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.m_oDataRows == null)
            { return; }

            // Runs before the FocusedRowHandleChanged handler is attached, so focusing the row
            // that matches the current InputValue does not go through SetInputValue.
            SetSelectedRowByInputValue();

            // FocusedRowHandleChanged: Triggered whenever an element in the UI is selected. 
            // This event can occur when you press the down/up arrows on the keyboard or select a row by clicking the mouse. 
            if (!m_bIsFocusedRowHandleChangedEventRegisterd)
            {
                this.grdView.FocusedRowHandleChanged += grdView_FocusedRowHandleChanged;
                m_bIsFocusedRowHandleChangedEventRegisterd = true;
            }

            SetGridColumnWidth();

            if (this.MyData != null)
            {
                // Gives the owner a way to ask this control to save its layout; it is set each
                // time the grid loads.
                this.MyData.UpdatePopUpLayoutSettings = SaveLayoutToMemory;
            }
        }

        private void grdView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching on unload, paired with the flag, means the next load attaches the handler
            // exactly once.
            if (m_bIsFocusedRowHandleChangedEventRegisterd)
            {
                this.grdView.FocusedRowHandleChanged -= grdView_FocusedRowHandleChanged;
                m_bIsFocusedRowHandleChangedEventRegisterd = false;
            }
        }


        /// <summary>
        /// Takes the clicked row as input value and closes the popup
        /// </summary>
        private void grdView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the row under the mouse. When that is not a data row, SetInputValue returns
            // false and the popup stays open.
            if (!SetInputValue(this.grdView.GetRowHandleByMouseEventArgs(e), EnumTextChangingTrigger.ListInput))
            { return; }

            ClosePopupControl();
        }

        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            // Each move of the focused row, whether from a click, arrow keys or InputKey, updates
            // InputValue at once without closing the popup.
            SetInputValue(this.grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput);
        }

        private void grdView_KeyDown(object sender, KeyEventArgs e)
        {
            // Return takes the focused row and closes the popup; if no data row is focused, the
            // popup stays open.
            if (e.Key == Key.Return)
            {
                if (!SetInputValue(this.grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput))
                { return; }

                ClosePopupControl();
            }
        }

        /// <summary>
        /// Fills the unbound columns by matching each column's name; only reads are handled, so
        /// edits made in the grid are not stored. The Number column shows the 1-based visible
        /// position, so row numbers follow the current sort: the row at visible index 0 shows "1".
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            TableItem oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as TableItem;

            if (e.Column.Name == this.colNumber.Name && e.IsGetData)
            {
                if (oRowData != null)
                {
                    e.Value = (this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1).ToString();
                }
                else
                {
                    // A list index that yields no TableItem shows "*" in the Number column.
                    e.Value = "*";
                }
            }
            else if (e.Column.Name == this.colConversionValue.Name && e.IsGetData)
            {
                if (oRowData != null)
                {
                    e.Value = oRowData.ConversionValue;
                }
                else
                {
                    e.Value = null;
                }
            }
            else if (e.Column.Name == this.colConversionRange.Name && e.IsGetData)
            {
                if (oRowData != null)
                {
                    e.Value = oRowData.ConversionRange;
                }
                else
                {
                    e.Value = null;
                }
            }
            else if (e.Column.Name == this.colCondition.Name && e.IsGetData)
            {
                if (oRowData != null)
                {
                    // The Condition column shows the display string that
                    // DisplayStringAttributeTable returns for the EnumTableCondition value, not
                    // the raw value.
                    e.Value = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableCondition), oRowData.Condition);
                }
                else
                {
                    e.Value = null;
                }
            }
            else if (e.Column.Name == this.colValue.Name && e.IsGetData)
            {
                // Uses the same cell rule as GetCellValue and is null if any link from the row to
                // TableCell is missing.
                if (oRowData == null || oRowData.Values == null || this.MyData == null || this.MyData.TableDisplaySettings == null)
                {
                    e.Value = null;
                    return;
                }

                int nIndex = (int)this.MyData.TableDisplaySettings.TableCell;
                if (oRowData.Values.Length > nIndex)
                {
                    e.Value = oRowData.Values[nIndex];
                }
                else
                {
                    e.Value = null;
                }
            }
        }

        // Custom sorting when a column header is clicked
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            string sMessage = string.Empty;
            bool bAscending = true;

            // None returns without sorting, and an order with no case keeps the ascending default.
            switch (eNewSortOrder)
            {
                case EnumSortOrder.None:
                    return;
                case EnumSortOrder.Ascending:   // Ascending
                    bAscending = true;
                    break;
                case EnumSortOrder.Descending:  // Descending
                    bAscending = false;
                    break;
                default:    //no sorting
                    break;
            }

            if (oNewSortedColumn == null)
            {
                return;
            }

            // Determines and returns the specific table sort key based on the column that was clicked.
            // The condition column is not sorted.
            EnumTableSortKey eNewKey = GetSortKey(oNewSortedColumn);

            // The Condition column is never reordered here.
            if (eNewKey == EnumTableSortKey.Condition)
            { return; }

            // The success flag and message returned by Sort are not used here.
            SortExecute(bAscending, eNewKey, out sMessage);
        }
        #endregion

        #region Override
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == InputKeyProperty.Name)
            {
                // Ignores changes that set InputKey to null, including the resets done inside
                // ChangeSelectedRowByInputKey.
                if (!this.InputKey.HasValue)
                { return; }

                ChangeSelectedRowByInputKey();
            }
            else if (e.Property.Name == InputValueProperty.Name)
            {
                // Skips changes written by SetInputValue, so choosing a row does not trigger
                // another reselect.
                if (m_bIsChangingValue)
                { return; }

                SetSelectedRowByInputValue();
            }
        }
        #endregion

        private void LingualUserControl_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on IsKeyboardFocusWithin, and only when it goes from false to true; values
            // that are not bool count as false.
            if (e.Property.Name != IsKeyboardFocusWithinProperty.Name)
            { return; }

            bool bOldValue = false;
            bool bNewValue = false;

            if (e.OldValue is bool)
            {
                bOldValue = (bool)e.OldValue;
            }
            if (e.NewValue is bool)
            {
                bNewValue = (bool)e.NewValue;
            }

            if (!bOldValue && bNewValue)
            {
                LibUI.SetFocusByHwnSource(this);

               // Focusing the grid is queued on the dispatcher at Normal priority, so it runs
               // after the current focus change has finished rather than inside it.
               Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { this.grdCtrl.Focus(); }));
            }
        }
    }
}
