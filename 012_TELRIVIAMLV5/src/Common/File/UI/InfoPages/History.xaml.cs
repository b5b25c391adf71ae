/*
 * Shows a file's history entries in a grid and sorts them when the grid view requests a sort. A
 * column name is mapped to a sort key, and the items are ordered with LINQ by that key and
 * direction. The ordered list is handed to the bound ArrayOfHistoryItem's own Sort method, which
 * reorders the collection itself. Failures from that method appear as a warning box. The control
 * also fits column widths once on the first grid load, and hands focus keys to the hosting Info
 * window's buttons and category list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Controls;


namespace TELRIVIA.MLV5.Common.File.UI.InfoPages
{
    //=========================================================
    // History
    //=========================================================
    public partial class History : LingualUserControl
    {
        private class Const
        {
        }

        /// <summary>
        /// A one-shot flag, set in the constructor and cleared on the first grid load. Column
        /// best-fit therefore runs only once, not on every reload.
        /// </summary>
        private bool m_bBestFit = false;
        public History()
        {
            InitializeComponent();
            m_bBestFit = true;
        }

        #region Private methods
        /// <summary>
        /// Null whenever the grid's ItemsSource is unset or is not an ArrayOfHistoryItem. Sort then
        /// returns an error without showing any message.
        /// </summary>
        private ArrayOfHistoryItem HistoryItems { get { return dxggrdHistory.ItemsSource as ArrayOfHistoryItem; } }
        /// <summary>
        /// Maps the grid column's Name, not its header text, to a sort key. Renaming a column in
        /// XAML makes it silently fall back to UpdateTime.
        /// </summary>
        private EnumFileHistorySortKey ColumnNameToSortKey(string sName)
        {
            switch (sName)
            {
                case "colUpdateTime":
                    return EnumFileHistorySortKey.UpdateTime;
                case "colTitle":
                    return EnumFileHistorySortKey.Title;
                case "colComment":
                    return EnumFileHistorySortKey.Comment;
                case "colUserName":
                    return EnumFileHistorySortKey.UserName;
                case "colComputerName":
                    return EnumFileHistorySortKey.ComputerName;
                case "colOS":
                    return EnumFileHistorySortKey.OS;
                case "colProgram":
                    return EnumFileHistorySortKey.Program;
                default:
                    return EnumFileHistorySortKey.UpdateTime;
            }
        }
        /// <summary>
        /// Returns Error without touching the items when there are no items or the new order is
        /// None. A failure inside SortExecute also returns Error, after the user has been warned.
        /// </summary>
        private EnumResult Sort(EnumSortOrder eOldOrder, EnumFileHistorySortKey eOldKey, EnumSortOrder eNewOrder, EnumFileHistorySortKey eNewKey)
        {
            if (HistoryItems == null || HistoryItems.Count <= 0)
            {
                return EnumResult.Error;
            }

            bool bResult = true;
            // bResult here means "ascending". It is passed to SortExecute as bAscending.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    {
                        return EnumResult.Error;
                    }
                case EnumSortOrder.Ascending:
                    {
                        bResult = true;
                        break;
                    }
                case EnumSortOrder.Descending:
                    {
                        bResult = false;
                        break;
                    }
            }

            string sMessage;
            // SortExecute's message is shown only when it reports failure. A successful sort
            // updates the collection silently.
            if (this.SortExecute(bResult, eNewKey, out sMessage) == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }
        /// <summary>
        /// Each key follows the same pattern. A LINQ orderby on the matching property, ascending or
        /// descending, is materialised with ToList and passed to HistoryItems.Sort, which returns
        /// success and fills sMessage. LINQ ordering is stable and uses the default comparer of the
        /// property's type, so equal values keep their current relative order.
        /// </summary>
        private bool SortExecute(bool bAscending, EnumFileHistorySortKey eNewKey, out string sMessage)
        {
            sMessage = string.Empty;

            // A key that matches no case leaves bResult true and sMessage empty, and the items are
            // left as they were.
            bool bResult = true;
            switch (eNewKey)
            {
                case EnumFileHistorySortKey.UpdateTime:
                    {
                        if (bAscending)
                        {
                            // ToList runs the query before HistoryItems.Sort is called. The
                            // collection is therefore read in full before that method reorders it.
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.UpdateTime
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.UpdateTime descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
                case EnumFileHistorySortKey.Title:
                    {
                        if (bAscending)
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.Title
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.Title descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
                case EnumFileHistorySortKey.Comment:
                    {
                        if (bAscending)
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.Comment
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.Comment descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
                case EnumFileHistorySortKey.UserName:
                    {
                        if (bAscending)
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.UserName
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.UserName descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
                case EnumFileHistorySortKey.ComputerName:
                    {
                        if (bAscending)
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.ComputerName
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.ComputerName descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
                case EnumFileHistorySortKey.OS:
                    {
                        if (bAscending)
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.OS
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.OS descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
                case EnumFileHistorySortKey.Program:
                    {
                        if (bAscending)
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.Program
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        else
                        {
                            var oTemp = from oItem in this.HistoryItems
                                        orderby oItem.Program descending
                                        select oItem;
                            bResult = this.HistoryItems.Sort(oTemp.ToList(), out sMessage);
                        }
                        break;
                    }
            }
            return bResult;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// BestFitColumns runs only on the first Loaded event. A later reload keeps any widths the
        /// user has set.
        /// </summary>
        private void dxggrdHistory_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.m_bBestFit == true)
            {
                this.m_bBestFit = false;
                this.dxgtvwHistory.BestFitColumns();
            }
        }
        private void dxggrdHistory_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            #region OK버튼/CANCEL버튼/LISTBOX에 포커스주기
            // Focus is redirected only when the control is hosted in an Info window. Otherwise the
            // key goes through untouched.
            Info oWindow = Window.GetWindow(this) as Info;
            if (oWindow != null)
            {
                // The second focus order is the first one reversed. Whatever MoveFocusTab returns
                // becomes e.Handled, so the grid skips the key only when the helper reports it as
                // consumed.
                e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { oWindow.btnOK, oWindow.btnCancel, oWindow.lstCategory }, new UIElement[] { oWindow.lstCategory, oWindow.btnCancel, oWindow.btnOK });
            }
            #endregion
        }
        /// <summary>
        /// Translates the grid view's sort request into sort keys and runs Sort. For example, an
        /// Ascending request on colTitle gives the Title key and ascending order, so the items are
        /// reordered by Title.
        /// </summary>
        private void dxgtvwHistory_RequestSort(EnumSortOrder eOldSortOrder, Controls.MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, Controls.MlGridColumn oNewSortedColumn)
        {
            // UpdateTime is the default when the order is None or no column is given. With a None
            // new order, Sort returns Error without reordering anything.
            EnumFileHistorySortKey eOldKey = EnumFileHistorySortKey.UpdateTime;
            EnumFileHistorySortKey eNewKey = EnumFileHistorySortKey.UpdateTime;

            if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
            {
                eOldKey = this.ColumnNameToSortKey(oOldSortedColumn.Name);
            }

            if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
            {
                eNewKey = this.ColumnNameToSortKey(oNewSortedColumn.Name);
            }

            // The Result value is ignored here. Any failure has already been reported to the user
            // inside Sort.
            this.Sort(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);
        }
        #endregion
    }
}
