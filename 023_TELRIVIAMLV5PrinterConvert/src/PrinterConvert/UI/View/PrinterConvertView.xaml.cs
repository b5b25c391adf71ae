/*
 * Code-behind for a WPF view that shows printer-convert items from a PrinterConvertViewModel in a
 * grid and keeps a file-count label in step with the list. The constructor creates the view model
 * and sets the first count. After that, a data-context-change handler subscribes to the list's
 * CollectionChanged event, and each list change rewrites the label. When a column header asks for
 * a sort, RequestSort passes the column name to SortExecute. SortExecute builds a reordered
 * snapshot, hands it to the list's own Sort method, and renumbers every item. The folder dialog
 * and the Loaded handler both write SearchFolder on the same view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.Data;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View
{
    using Manager = TELRIVIA.MLV5.PrinterConvert.Manager;

    public partial class PrinterConvertView : LingualUserControl
    {
        #region Constructor

        /// <summary>
        /// PrinterConvertView
        /// </summary>
        public PrinterConvertView()
        {
            InitializeComponent();
            // Skips creating the view model in the designer, so the view model's constructor and
            // data loading do not run at design time.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The DataContext has to be set before the next line, because the ViewModel getter
                // reads DataContext and would otherwise return a new instance that is not attached
                // to the view.
                this.DataContext = new PrinterConvertViewModel();

                // Sets the label once at start-up; ConvertList_CollectionChanged refreshes it
                // after that, using the same resource key and the current count.
                beditNum.Content = GetString("beditFileCount.Content", this.ViewModel.ConvertList.Count);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// the search view model
        /// </summary>
        public PrinterConvertViewModel ViewModel
        {
            get
            {
                // When DataContext is null or of some other type, this returns a new view model on
                // each call; it is not stored, so changes made through it are lost.
                return this.DataContext as PrinterConvertViewModel ?? new PrinterConvertViewModel();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Editing change convert list view sort.
        /// </summary>
        /// <param name="bIsEnable">is Enable</param>
        public void EditingChangeConvertList(bool bIsEnable)
        {
            // Only these five columns change their header-sort ability here; the other sortable
            // columns in SortExecute keep whatever setting they already have.
            this.grdColFileName.AllowMlSorting = bIsEnable;
            this.grdColFileType.AllowMlSorting = bIsEnable;
            this.grdColCreateDateTime.AllowMlSorting = bIsEnable;
            this.grdColUpdateDateTime.AllowMlSorting = bIsEnable;
            this.grdColConvertStatus.AllowMlSorting = bIsEnable;
        }

        /// <summary>
        /// Set Grid Focus
        /// </summary>
        /// <param name="oItem">the search list item</param>
        public void SetGridFocus(PrinterCovertItem oItem)
        {
            this.dxgtbvSerch.SetGridFocus(oItem);
        }

        /// <summary>
        /// Set Default Sort
        /// </summary>
        public void AllClearMlSortSymbol()
        {
            this.dxgtbvSerch.AllClearMlSortSymbol();
        }

        /// <summary>
        /// Get Convert Status Sort Order
        /// </summary>
        /// <returns>Sort Order</returns>
        private int GetConvertStatusSortOrder(EnumConvertStatus eConvertStatus)
        {
            // Gives each status a sort rank. Unknown statuses get 0, so they come first in an
            // ascending sort and last in a descending one.
            switch(eConvertStatus)
            {
                case EnumConvertStatus.Converting : return 1;
                case EnumConvertStatus.BeforeConvert : return 2;
                case EnumConvertStatus.ConvertedOK : return 3;
                case EnumConvertStatus.ConvertedError : return 4;
                default : return 0;
            }
        }

        /// <summary>
        /// SortExecute
        /// </summary>
        /// <param name="eSortOrder">sort order</param>
        /// <param name="sSortColumnName">sort Column Name</param>
        /// <param name="sMessage">the error message</param>
        private bool SortExecute(EnumSortOrder eSortOrder, string sSortColumnName, out string sMessage)
        {
            // Stays empty unless the list's Sort method sets it, for example when no column case
            // matches.
            sMessage = string.Empty;
            bool bResult = false;
            // Keeps the current cursor so the finally block can put it back after the wait cursor,
            // even if sorting throws.
            Cursor cursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                // Stops the grid from refreshing while the list is reordered and renumbered. The
                // matching EndDataUpdate is in finally, so the two stay paired on the early return
                // and on exceptions.
                this.grdCtrl.BeginDataUpdate();
                List<PrinterCovertItem> oSortObject = null;
                // The key is the grid column's Name. A name with no case leaves oSortObject null,
                // and the method then returns false.
                switch(sSortColumnName)
                {
                    //FileName
                    case "grdColFileName":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            // OrderBy is a stable sort, so items with equal file names keep their
                            // current order. ToList takes a snapshot before the collection itself
                            // is changed.
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.FileName).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.FileName).ToList();
                        }
                        break;
                    //FileType
                    case "grdColFileType":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            // The key is an enum, so items sort by the enum's underlying numeric
                            // value, not by its displayed text.
                            oSortObject = this.ViewModel.ConvertList.OrderBy<PrinterCovertItem, EnumSearchFileType>(oSortItem => oSortItem.FileType).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending<PrinterCovertItem, EnumSearchFileType>(oSortItem => oSortItem.FileType).ToList();
                        }
                        break;
                    //CreateDateTime
                    case "grdColCreateDateTime":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            // DateTime keys sort in time order, so ascending puts the oldest
                            // creation time first.
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.CreateDateTime).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.CreateDateTime).ToList();
                        }
                        break;
                    //UpdateDateTime
                    case "grdColUpdateDateTime":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.UpdateDateTime).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.UpdateDateTime).ToList();
                        }
                        break;
                    //ConvertStatus
                    case "grdColConvertStatus":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            // Status order for ascending sort: Converting (1), BeforeConvert (2),
                            // ConvertedOK (3), ConvertedError (4). Any other status maps to 0 and so sorts
                            // before Converting.
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => GetConvertStatusSortOrder(oSortItem.ConvertStatus)).ToList();
                        }
                        else
                        {
                            // Descending reverses the ranks: ConvertedError (4), ConvertedOK (3),
                            // BeforeConvert (2), Converting (1), then any unknown status (0).
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => GetConvertStatusSortOrder(oSortItem.ConvertStatus)).ToList();
                        }
                        break;
                    //InputItemsCount
                    case "grdColInputItemsCount":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            // An int key sorts by number, so a count of 10 comes after 9, not
                            // before 2 as it would in text order.
                            oSortObject = this.ViewModel.ConvertList.OrderBy<PrinterCovertItem, int>(oSortItem => oSortItem.InputItemsCount).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending<PrinterCovertItem, int>(oSortItem => oSortItem.InputItemsCount).ToList();
                        }
                        break;
                    //PaperSize
                    case "grdColPaperSize":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.PaperSize).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.PaperSize).ToList();
                        }
                        break;
                    //DefaultPrinter
                    case "grdColDefaultPrinter":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.DefaultPrinter).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.DefaultPrinter).ToList();
                        }
                        break;
                    //PrinterModel
                    case "grdColPrinterModel":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.PrinterModel).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.PrinterModel).ToList();
                        }
                        break;
                    //SensorType
                    case "grdColSensorType":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.SensorType).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.SensorType).ToList();
                        }
                        break;
                    //FileVersion
                    case "grdColFileVersion":
                        if(eSortOrder == EnumSortOrder.Ascending)
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderBy(oSortItem => oSortItem.FileVersion).ToList();
                        }
                        else
                        {
                            oSortObject = this.ViewModel.ConvertList.OrderByDescending(oSortItem => oSortItem.FileVersion).ToList();
                        }
                        break;
                }
                // Only reached as null when the column name matched no case. The grid is left
                // unchanged and the result is false.
                if(oSortObject == null)
                {
                    return bResult;
                }
                // The reordering itself is done by the list's Sort method, which gets the sorted
                // snapshot and supplies both the success flag and the message.
                bResult = this.ViewModel.ConvertList.Sort(oSortObject, out sMessage);
                // Renumbers by the new order whatever bResult is. For example, three items ordered
                // C, A, B after the sort get No 1, 2, 3 in that order.
                int iNo = 1;
                foreach(PrinterCovertItem oItem in this.ViewModel.ConvertList)
                {
                    oItem.No = iNo;
                    iNo += 1;
                }
            }
            finally
            {
                // Lets the grid redraw once with the final order and numbers, then restores the
                // saved cursor.
                this.grdCtrl.EndDataUpdate();
                this.Cursor = cursor;
            }
            return bResult;
        }

        /// <summary>
        /// bteFolderSerch_DefaultButtonClick
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void bteFolderSerch_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog type tells the dialog which folder setting it is for; the title is a
            // localized string, and creating new folders is turned off.
            CustomOpenFolderDialog oFolder = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectPrinterConvertFolder);
            oFolder.Title = GetString("convertFolder.Description");
            oFolder.ShowNewFolderButton = false;
            // SearchFolder changes only when the result is OK; cancelling leaves the current
            // folder as it is.
            if(oFolder.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
            {
                this.ViewModel.SearchFolder = oFolder.FilePath ;
            }
        }

        /// <summary>
        /// LingualUserControl_DataContextChanged
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the DependencyPropertyChanged arguments</param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(this.ViewModel == null)
            {
                return;
            }
            // Removing the handler before adding it means that repeated data-context changes on
            // the same list do not stack duplicate handlers. Removing a handler that was never
            // added does nothing.
            this.ViewModel.ConvertList.CollectionChanged -= ConvertList_CollectionChanged;
            this.ViewModel.ConvertList.CollectionChanged += ConvertList_CollectionChanged;
        }

        /// <summary>
        /// ConvertList_CollectionChanged
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the NotifyCollection Changed arguments</param>
        private void ConvertList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every kind of list change (add, remove, replace, move, reset) and formats
            // the current count into the localized label.
            beditNum.Content = GetString("beditFileCount.Content", this.ViewModel.ConvertList.Count);
        }

        /// <summary>
        /// grdCtrl_PreviewKeyDown
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the KeyEventArgs</param>
        private void grdCtrl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Cell Value Changing
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the cell value chang event handler argument</param>
        private void dxgtbvSerch_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Commits the active editor's value to the bound item while it is being edited, so the
            // item sees the change without waiting for the cell to lose focus.
            this.dxgtbvSerch.PostEditor();
        }

        /// <summary>
        /// dxgtbvSerch_RequestSort
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void dxgtbvSerch_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            string sMessage = string.Empty;
            // A null new column means there is nothing to sort by, so no sort runs and no message
            // is shown.
            if(oNewSortedColumn == null)
            {
                return;
            }

            // The column's Name must match one of the case labels in SortExecute; otherwise the
            // sort returns false.
            if(!SortExecute(eNewSortOrder, oNewSortedColumn.Name, out sMessage))
            {
                // Shows the message from SortExecute as a warning when the sort fails.
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// On load, the search folder is restored from the stored initial-folder setting for this
        /// dialog type.
        /// </summary>
        private void PrinterConvertView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The stored folder is read only when the settings file exists; otherwise
                // SearchFolder keeps its current value.
                if (System.IO.File.Exists(Manager.File.GetInitialFolderFilePath()))
                {
                    string folder = Manager.File.GetInitialFolder(EnumFileDialogType.SelectPrinterConvertFolder);
                    ViewModel.SearchFolder = folder;
                }
            }
        }

        #endregion
    }
}
