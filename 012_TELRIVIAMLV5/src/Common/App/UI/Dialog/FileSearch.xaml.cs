/*
 * Code-behind for a themed dialog that searches folders for the application's file kinds, lists
 * the hits in a sortable grid and saves them as a text report. The constructor creates a
 * FileSearchModel as DataContext and seeds its search flags; every later step reads that model
 * through SearchModel. The model calls back into SearchStartSetting before a search and
 * SearchCompleteSetting after it. Between those calls, column sorting is switched off and the
 * expander states recorded at the start are enforced. Sorting, the file-count label and the report
 * writer all read the model's SearchList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;
using Microsoft.WindowsAPICodePack.Dialogs;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using System.Text;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.App.Data;
using System.Collections.Specialized;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.LayoutControl;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    public partial class FileSearch : ThemedWindowBase
    {
        /// <summary>
        /// Dependency property for the date-range choices; it holds a List of ComboBoxEditItem with
        /// a null default. It is filled once in the constructor from EnumDateDesignation.
        /// </summary>
        public readonly static DependencyProperty DateDesignationItemsProperty = DependencyProperty.Register("DateDesignationItems", typeof(List<ComboBoxEditItem>), typeof(FileSearch), new PropertyMetadata(null));

        /// <summary>
        /// Expander states captured by SearchStartSetting. While the model is not idle, the
        /// expander handlers force each expander back to these values, so toggles made during a
        /// search are undone.
        /// </summary>
        private bool bMLV5ExpanderState;
        private bool bMLV4ExpanderState;
        private bool bOptionExpanderState;

        /// <summary>
        /// Each bool sets one version-5 file-type flag on the model, in parameter order. The
        /// version-4 flags keep whatever default the new model gives them.
        /// </summary>
        public FileSearch(bool V5Lay, bool V5Htl, bool V5Gle, bool V5Tbl, bool V5Chk, bool V5Den, bool V5Psl, bool V5Psf)
        {
            InitializeComponent();
            // Picks the help topic id for the running application type. Any type not listed leaves
            // HelpId unchanged.
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    HelpId = "MLDesign_Dialog_App_FileSearch";
                    break;
                case EnumApplicationType.MLSort:
                    HelpId = "MLSort_Dialog_App_FileSearch";
                    break;
                case EnumApplicationType.MLPrint:
                    HelpId = "MLPrint_Dialog_App_FileSearch";
                    break;
                case EnumApplicationType.MLMaintenance:
                    HelpId = "MLMaintenance_Dialog_App_FileSearch";
                    break;
                case EnumApplicationType.MLPresetMaintenance:
                    HelpId = "MLPresetMaintenance_Dialog_App_FileSearch";
                    break;
                case EnumApplicationType.MLPresetPrint:
                    HelpId = "MLPresetPrint_Dialog_App_FileSearch";
                    break;
            }
            // DataContext must be set before any SearchModel access. Otherwise the getter would
            // hand back a separate new model each time, and the flags below would be lost.
            DataContext = new FileSearchModel();
            SearchModel.IsSearchMLV5LayoutFile = V5Lay;
            SearchModel.IsSearchMLV5HeaderTailFile = V5Htl;
            SearchModel.IsSearchMLV5GrobalFile = V5Gle;
            SearchModel.IsSearchMLV5GrobalTableFile = V5Tbl;
            SearchModel.IsSearchMLV5GrobalCheckTableFile = V5Chk;
            SearchModel.IsSearchMLV5SortFile = V5Den;
            SearchModel.IsSearchMLV5PresetLayoutFile = V5Psl;
            SearchModel.IsSearchMLV5PresetSortFile = V5Psf;

            // The combo items are built from the enum's display-string attributes, so their order
            // and text follow EnumDateDesignation.
            DateDesignationItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumDateDesignation));

            // The label is set once here for the initial count. After that, the CollectionChanged
            // subscription keeps it current on every add, remove or reset of SearchList.
            this.beditNum.Content = GetString("beditFileCount.Content", SearchModel.SearchList.Count);
            ((INotifyCollectionChanged)SearchModel.SearchList).CollectionChanged += SearchList_CollectionChanged;

            // Hooks the dialog into the model's search lifecycle. The model invokes these
            // delegates around a search, which lets the window check dates, lock sorting and
            // record expander states.
            SearchModel.SearchStartSetting += new FileSearchModel.SearchStartSettingDelegate(SearchStartSetting);
            SearchModel.SearchCompleteSetting += new FileSearchModel.SearchCompleteSettingDelegate(SearchCompleteSetting);
        }

        public List<ComboBoxEditItem> DateDesignationItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(DateDesignationItemsProperty); }
            private set { SetValue(DateDesignationItemsProperty, value); }
        }

        /// <summary>
        /// Returns DataContext as a FileSearchModel. If DataContext is some other object or null,
        /// the getter returns a fresh model that is not stored anywhere, so writes to it are
        /// discarded.
        /// </summary>
        public FileSearchModel SearchModel
        {
            get
            {
                FileSearchModel oModel = DataContext as FileSearchModel;
                if (oModel == null)
                {
                    return new FileSearchModel();
                }

                return oModel;
            }
        }

        /// <summary>
        /// Re-orders SearchList by one grid column and then renumbers the rows. The switch maps the
        /// grid column's control name to a property and direction. It returns false with an empty
        /// message when the name is not one of the five sortable columns. Otherwise it returns the
        /// result of SearchList.Sort, which also supplies sMessage.
        /// </summary>
        private bool SortExecute(EnumSortOrder bAscending, string sSortColumnName, out string sMessage)
        {
            sMessage = String.Empty;
            bool isSortingSuccess = false;
            Cursor oldCursor = this.Cursor;
            // The previous cursor is saved so the finally block can restore it on every exit path,
            // including the early return and exceptions.
            this.Cursor = Cursors.Wait;

            try
            {
                // Grid refreshes are suspended while the list is rebuilt and renumbered; the
                // matching EndDataUpdate is in the finally block.
                this.grdCtrl.BeginDataUpdate();

                // LINQ OrderBy and OrderByDescending are stable sorts, so rows with equal keys
                // keep their current relative order.
                List<SearchItem> SortResult = null;
                switch (sSortColumnName)
                {
                    case "grdColFileName":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                SortResult = SearchModel.SearchList.OrderBy(oSortItem => oSortItem.FileName).ToList();
                            }
                            else
                            {
                                SortResult = SearchModel.SearchList.OrderByDescending(oSortItem => oSortItem.FileName).ToList();
                            }
                        }
                        break;
                    case "grdColFileType":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                SortResult = SearchModel.SearchList.OrderBy(oSortItem => oSortItem.FileType).ToList();
                            }
                            else
                            {
                                SortResult = SearchModel.SearchList.OrderByDescending(oSortItem => oSortItem.FileType).ToList();
                            }
                        }
                        break;
                    case "grdColSize":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                SortResult = SearchModel.SearchList.OrderBy(oSortItem => oSortItem.DataSize).ToList();
                            }
                            else
                            {
                                SortResult = SearchModel.SearchList.OrderByDescending(oSortItem => oSortItem.DataSize).ToList();
                            }
                        }
                        break;
                    case "grdColCreateDateTime":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                SortResult = SearchModel.SearchList.OrderBy(oSortItem => oSortItem.CreateDateTime).ToList();
                            }
                            else
                            {
                                SortResult = SearchModel.SearchList.OrderByDescending(oSortItem => oSortItem.CreateDateTime).ToList();
                            }
                        }
                        break;
                    case "grdColUpdateDateTime":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                SortResult = SearchModel.SearchList.OrderBy(oSortItem => oSortItem.UpdateDateTime).ToList();
                            }
                            else
                            {
                                SortResult = SearchModel.SearchList.OrderByDescending(oSortItem => oSortItem.UpdateDateTime).ToList();
                            }
                        }
                        break;
                }

                // An unmatched column name leaves SortResult null. The method then exits through
                // finally without touching the list.
                if (SortResult == null)
                {
                    return isSortingSuccess;
                }

                // SearchList is updated in place from the ordered copy, so the grid binding and
                // the CollectionChanged handler stay attached to the same collection.
                isSortingSuccess = SearchModel.SearchList.Sort(SortResult, out sMessage);

                //No再設定
                int No = 1;
                // No is reassigned from 1 to match the new visual order. For example, three rows
                // sorted by size descending become 1, 2 and 3 from largest to smallest, whatever
                // their numbers were before.
                foreach (SearchItem Item in SearchModel.SearchList)
                {
                    Item.No = No;
                    No++;
                }
            }
            finally
            {
                // Always runs, pairing with BeginDataUpdate so the grid is never left frozen and
                // the wait cursor is never left on.
                this.grdCtrl.EndDataUpdate();
                this.Cursor = oldCursor;
            }

            return isSortingSuccess;
        }


        /// <summary>
        /// Builds the file-category text for the saved report. It reads oSaveParameter, the
        /// parameters recorded for the search, rather than the live checkboxes.
        /// </summary>
        private string GetSearchFileCategory()
        {
            // Stays null when no category flag is set, so the report line then ends right after
            // its label.
            string sRetWord = null;
            // Extensions are added version-5 first, then version 4, each group in a fixed order.
            List<string> tCateList = new List<string>();

            //MLv5
            if (SearchModel.oSaveParameter.IsSearchMLV5LayoutFile)
            {
                tCateList.Add("mllayx");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5HeaderTailFile)
            {
                tCateList.Add("mlhtlx");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5GrobalFile)
            {
                tCateList.Add("mlglex");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5GrobalTableFile)
            {
                tCateList.Add("mltblx");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5GrobalCheckTableFile)
            {
                tCateList.Add("mlchkx");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5SortFile)
            {
                tCateList.Add("mldenx");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5PresetLayoutFile)
            {
                tCateList.Add("mlpslx");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV5PresetSortFile)
            {
                tCateList.Add("mlpsfx");
            }

            //MLv4
            if (SearchModel.oSaveParameter.IsSearchMLV4LayoutFile)
            {
                tCateList.Add("mllay");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV4GrobalFile)
            {
                tCateList.Add("mlgle");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV4GrobalTableFile)
            {
                tCateList.Add("mltbl");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV4GrobalCheckTableFile)
            {
                tCateList.Add("mlchk");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV4SortFile)
            {
                tCateList.Add("mlden");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV4PresetLayoutFile)
            {
                tCateList.Add("mlpsl");
            }
            if (SearchModel.oSaveParameter.IsSearchMLV4PresetSortFile)
            {
                tCateList.Add("mlpsf");
            }

            // Joins the list with commas and no spaces. For example, with the version-5 layout
            // flag and the version-4 sort flag set, the result is "mllayx,mlden".
            for (int iLoop = 0; iLoop < tCateList.Count; iLoop++)
            {
                if (iLoop == 0)
                {
                    sRetWord = tCateList[iLoop];
                }
                else
                {
                    sRetWord = sRetWord + "," + tCateList[iLoop];
                }
            }
            return sRetWord;
        }

        //34033リスト編集中にソートできないように制御
        public void EditingChangeConvertList(bool bIsEnable)
        {
            // Turns ML sorting on or off for the five sortable columns together. The No column is
            // not included. It is called with false when a search starts and with true when it
            // completes.
            grdColFileName.AllowMlSorting = bIsEnable;
            grdColFileType.AllowMlSorting = bIsEnable;
            grdColSize.AllowMlSorting = bIsEnable;
            grdColCreateDateTime.AllowMlSorting = bIsEnable;
            grdColUpdateDateTime.AllowMlSorting = bIsEnable;
        }

        #region イベントハンドラ
        /// <summary>
        /// Sets the localized title once the window is loaded and sizes the No column to its
        /// content. Any exception goes to HandleException with true.
        /// </summary>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Title = GetString("Window.Title");

                this.dxgtbvSerch.BestFitColumn(this.grdColNo);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Blocks closing while the model reports it is not idle. The information message appears
        /// only when the status is Search; any other busy status cancels the close silently.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if(!SearchModel.IsApplicationIdle)
            {
                if (SearchModel.Status == EnumStatus.Search)
                {
                    MessageBoxBase.ShowInformationLevelMessage(GetString("Message.I_NotClosingForSearch"), MessageBoxButton.OK, null, "#AppName#");
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs before a search starts. When a date filter is active and EndDate is earlier than
        /// BeginDate, it shows a warning and returns false. In that case the sort state and
        /// expander states are left untouched. Equal dates pass the check.
        /// </summary>
        private bool SearchStartSetting()
        {
            if (SearchModel.DateDesignation != EnumDateDesignation.None)
            {
                if (SearchModel.EndDate < SearchModel.BeginDate)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("Message.E_DateDesignation"), MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }
            }

            // Sorting is disabled and the sort arrows are cleared because the result list is about
            // to be rebuilt, so any earlier sort order no longer applies.
            EditingChangeConvertList(false);
            //検索結果のソート状態を初期化
            dxgtbvSerch.AllClearMlSortSymbol();

            //ExpanderStateの維持
            bMLV5ExpanderState = expSearchV5Files.IsExpanded;
            // These snapshots become the states the expander handlers restore while the search
            // runs.
            bMLV4ExpanderState = expSearchv4Files.IsExpanded;
            bOptionExpanderState = expSearchOption.IsExpanded;

            return true;
        }

        /// <summary>
        /// Called by the model after a search ends; it only re-enables column sorting.
        /// </summary>
        private void SearchCompleteSetting()
        {
            EditingChangeConvertList(true);
        }
        /// <summary>
        /// Refreshes the count label from SearchList.Count on every collection change, including
        /// clears and individual adds during a search.
        /// </summary>
        private void SearchList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.beditNum.Content = GetString("beditFileCount.Content", SearchModel.SearchList.Count);
        }

        /// <summary>
        /// Shows the folder picker owned by this window. Only an OK result overwrites SearchFolder;
        /// cancelling keeps the previous path.
        /// </summary>
        private void bteSerchFolder_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var dialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileSearchFolder);
            dialog.Title = GetString("searchFolder.Description");
            dialog.ShowNewFolderButton = false;
            EnumResult result = dialog.ShowDialog(Window.GetWindow(this));
            if (result == EnumResult.OK)
            {
                string dirPath = dialog.FilePath;
                this.SearchModel.SearchFolder = dirPath;
            }
        }

        /// <summary>
        /// Pushes the editor value into the bound item on every change instead of waiting for the
        /// cell to lose focus.
        /// </summary>
        private void dxgtbvSerch_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            this.dxgtbvSerch.PostEditor();
        }

        /// <summary>
        /// Called by the grid view when the user asks for a new sort; only the new column and order
        /// are used.
        /// </summary>
        private void dxgtbvSerch_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            string sMessage = string.Empty;

            // A null new column means there is nothing to sort, so the request is ignored without
            // a message.
            if (oNewSortedColumn == null)
            {
                return;
            }

            //ソート処理
            if (!this.SortExecute(eNewSortOrder, oNewSortedColumn.Name, out sMessage))
            {
                // Shows whatever message SortExecute produced when the sort did not succeed.
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return;
            }   
        }

        /// <summary>
        /// Writes the current results to a text file the user chooses. The file starts with a
        /// header describing the saved search parameters, followed by one comma-separated line per
        /// row.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveFileSearchResult);
                dialog.Title = GetString("Dialog.Title");
                dialog.Filter = GetString("Dialog.Filter");
                EnumResult result = dialog.ShowDialog(Window.GetWindow(this));
                if (result == EnumResult.OK)
                {
                    // The header is built from oSaveParameter, so it describes the search that
                    // produced the list even if the dialog fields were edited afterwards.
                    StringBuilder informationSb = new StringBuilder();
                    informationSb.AppendLine(GetString("FileSaveSearchSetting.Text"));
                    informationSb.AppendLine(GetString("FileSaveFolderName.Text") + SearchModel.oSaveParameter.SearchFolder);
                    informationSb.Append(GetString("FileSaveSubFolder.Text"));
                    // Append without a line break followed by AppendLine keeps each label and its
                    // value on the same line.
                    if (SearchModel.oSaveParameter.IsSearchSubFolder == true)
                    {
                        informationSb.AppendLine(GetString("FileSaveSubFolderValid.Text"));
                    }
                    else
                    {
                        informationSb.AppendLine(GetString("FileSaveSubFolderInvalid.Text"));
                    }
                    informationSb.AppendLine(GetString("FileSaveFileCategory.Text") + GetSearchFileCategory());
                    informationSb.AppendLine(GetString("FileSaveFileName.Text") + SearchModel.oSaveParameter.SearchFileName);
                    informationSb.Append(GetString("FileSaveDateRange.Text") + SearchModel.oSaveParameter.DateDesignationString);
                    // The date range is added in yyyy/MM/dd form only when a date designation was
                    // used. Otherwise an empty AppendLine just ends the line started by the range
                    // label.
                    if (SearchModel.oSaveParameter.DateDesignation != EnumDateDesignation.None)
                    {
                        informationSb.AppendLine("(" + SearchModel.oSaveParameter.BeginDate.ToString("yyyy/MM/dd") + " ～ " + SearchModel.oSaveParameter.EndDate.ToString("yyyy/MM/dd") + ")");
                    }
                    else
                    {
                        informationSb.AppendLine("");
                    }
                    // SearchDate is written through its default ToString conversion.
                    informationSb.AppendLine(GetString("FileSaveSearchDate.Text") + SearchModel.SearchDate);

                    informationSb.AppendLine("");
                    informationSb.AppendLine(GetString("FileSaveSearchResult.Text", SearchModel.SearchList.Count));

                    informationSb.AppendLine(GetString("FileSaveItems.Text"));
                    // Rows are written in the list's current order, so a sorted grid produces a
                    // sorted file.
                    foreach (var item in SearchModel.SearchList)
                    {
                        informationSb.Append(item.No.ToString());
                        informationSb.Append("," + item.FileName);
                        informationSb.Append("," + item.FileTypeString);
                        informationSb.Append("," + item.DataSize.ToString());
                        informationSb.Append("," + item.CreateDateTime);
                        informationSb.Append("," + item.UpdateDateTime);
                        // The parenthesised row number follows the update time directly, with no
                        // comma. A row numbered 3 therefore ends with "(3" plus the suffix.
                        informationSb.AppendLine("(" + item.No.ToString() + "件目)");
                    }
                    // Written as UTF-16 with Encoding.Unicode, which also emits a byte-order mark.
                    // An existing file at that path is overwritten.
                    System.IO.File.WriteAllText(dialog.FileName, informationSb.ToString(), System.Text.Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to HandleException with false, and the user is then
                // shown the save-error text followed by the exception message.
                HandleException(ex, false);

                StringBuilder sb = new StringBuilder();
                sb.Append(GetString("E_SaveFile"));
                sb.Append(System.Environment.NewLine);
                sb.Append(ex.Message);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sb.ToString(), MessageBoxButton.OK, null, "#AppName#");
                return;
            }
        }

        /// <summary>
        /// Close still goes through Window_Closing, so this button cannot close the window while a
        /// search is busy.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Opens the help topic chosen in the constructor.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Re-lays out the grid rows after the window is resized.
        /// </summary>
        private void ThemedWindowBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// If the expander is opened during a search, it is reset to the recorded state. Outside a
        /// search, the handler does nothing.
        /// </summary>
        private void expSearchV5Files_Expanded(object sender, RoutedEventArgs e)
        {
            //検索中のEXPCを制御
            if (!SearchModel.IsApplicationIdle)
            {
                // The comparison keeps the handler from setting the property when the state
                // already matches.
                if (expSearchV5Files.IsExpanded != bMLV5ExpanderState)
                {
                    expSearchV5Files.IsExpanded = bMLV5ExpanderState;
                }                
            }
        }

        /// <summary>
        /// Does the same reset as the Expanded handler. It also refreshes the grid on every
        /// collapse, busy or not, because the grid gains the freed space.
        /// </summary>
        private void expSearchV5Files_Collapsed(object sender, RoutedEventArgs e)
        {
            //検索中のEXPCを制御
            if (!SearchModel.IsApplicationIdle)
            {
                if (expSearchV5Files.IsExpanded != bMLV5ExpanderState)
                {
                    expSearchV5Files.IsExpanded = bMLV5ExpanderState;
                }
            }

            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// Version-4 expander counterpart of the version-5 handlers, enforcing bMLV4ExpanderState
        /// during a search.
        /// </summary>
        private void expSearchv4Files_Expanded(object sender, RoutedEventArgs e)
        {
            //検索中のEXPCを制御
            if (!SearchModel.IsApplicationIdle)
            {
                if (expSearchv4Files.IsExpanded != bMLV4ExpanderState)
                {
                    expSearchv4Files.IsExpanded = bMLV4ExpanderState;
                }
            }
        }

        /// <summary>
        /// Version-4 collapse handler: it enforces the recorded state during a search and refreshes
        /// the grid on every collapse.
        /// </summary>
        private void Searchv4Files_Collapsed(object sender, RoutedEventArgs e)
        {
            //検索中のEXPCを制御
            if (!SearchModel.IsApplicationIdle)
            {
                if (expSearchv4Files.IsExpanded != bMLV4ExpanderState)
                {
                    expSearchv4Files.IsExpanded = bMLV4ExpanderState;
                }
            }
            
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// Search-option expander counterpart, enforcing bOptionExpanderState while the model is
        /// busy.
        /// </summary>
        private void expSearchOption_Expanded(object sender, RoutedEventArgs e)
        {
            //検索中のEXPCを制御
            if (!SearchModel.IsApplicationIdle)
            {
                if (expSearchOption.IsExpanded != bOptionExpanderState)
                {
                    expSearchOption.IsExpanded = bOptionExpanderState;
                }
            }
        }

        /// <summary>
        /// Search-option collapse handler: it restores the recorded state during a search and
        /// refreshes the grid on every collapse.
        /// </summary>
        private void searchOption_Collapsed(object sender, RoutedEventArgs e)
        {
            //検索中のEXPCを制御
            if (!SearchModel.IsApplicationIdle)
            {
                if (expSearchOption.IsExpanded != bOptionExpanderState)
                {
                    expSearchOption.IsExpanded = bOptionExpanderState;
                }
            }

            this.grdCtrl.RefreshData();
        }

        #endregion

        
        /// <summary>
        /// Handles key presses in the grid and hands Tab-style focus movement to
        /// LibUI.MoveFocusTab, which decides whether the key is consumed.
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement[] MoveFocusList_First = { this.btnSave, this.btnClose };
            // The second array lists the search controls from the stop button back up to the
            // option expander, in reverse layout order.
            UIElement[] MoveFocusList_Last = { this.btnSearchStop, this.btnSearchExecute, this.txtEndDateRange, this.txtBeginDateRange, this.drpDateDesignation, this.txtSearchFileName, this.expSearchOption };

            // Handled takes the helper's result. Afterwards, if focus has landed on the option
            // expander itself, it is passed on to the next element.
            e.Handled = LibUI.MoveFocusTab(e, MoveFocusList_First, MoveFocusList_Last);
            //検索オプションにフォーカスが入っている場合は、次の要素へフォーカスを移す。
            if (expSearchOption.IsFocused) { expSearchOption.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); }
        }
    }
}
