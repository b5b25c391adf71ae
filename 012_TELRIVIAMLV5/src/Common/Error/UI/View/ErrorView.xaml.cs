/*
 * Code-behind for an error list view that wraps a grid named grdView and reads its view model from
 * DataContext. Focus and selection requests go to the grid. When the grid asks to re-sort, column
 * names are turned into error-list sort keys and passed, with the old and new sort orders, to
 * Manager.Error.Sort. A left double-click on a data row runs the view model's help command.
 */
using System;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Error.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Error.UI.View
{
    /// <summary>
    /// ErrorView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ErrorView
    {
        public ErrorView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 뷰모델 주입전에 컨트롤의 이벤트에 핸들러를 연결하는 경우를 함부로 사용하지 말자.
        /// 아래 컨텍스트 참고
        /// </summary>
        public ErrorViewModel ViewModel
        {
            // Yields null when DataContext is unset or is not an ErrorViewModel, so callers such
            // as the double-click handler must check for null first.
            get { return this.DataContext as ErrorViewModel; }
        }

        /// <summary>
        /// 해당 항목으로 focus한다.
        /// </summary>
        public bool ShowErrorItem(ErrorItem oErrorItem)
        {
            return this.grdView.SetGridFocus(oErrorItem);
        }

        public ErrorItem GetSelectedErrorItem()
        {
            object oErrorItem;

            // Returns null when the grid reports no selection. Otherwise the item is cast, which
            // also gives null if the selection is not an ErrorItem.
            if (this.grdView.GetSelectedItem(out oErrorItem) == false)
            {
                return null;
            }

            return oErrorItem as ErrorItem;
        }

        #region 헬퍼

        /// <summary>
        /// Any unrecognised column name, for example "colX", falls back to Type, the same key used
        /// when no column applies.
        /// </summary>
        private EnumErrorListSortKey ColumnNameToSortKey(string sName)
        {
            switch (sName)
            {
                case "colType":
                    return EnumErrorListSortKey.Type;
                case "colTime":
                    return EnumErrorListSortKey.Time;
                case "colDescription":
                    return EnumErrorListSortKey.Description;
                case "colCode":
                    return EnumErrorListSortKey.Code;
                case "colFileName":
                    return EnumErrorListSortKey.FileName;
                default:
                    return EnumErrorListSortKey.Type;
            }
        }

        #endregion

        #region 이벤트 핸들러

        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn,
            EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // Both keys start as Type so that Sort always receives a defined key. For a first sort
            // with no previous column, it gets None paired with Type for the old side.
            EnumErrorListSortKey eOldKey = EnumErrorListSortKey.Type;
            EnumErrorListSortKey eNewKey = EnumErrorListSortKey.Type;

            if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
            {
                eOldKey = this.ColumnNameToSortKey(oOldSortedColumn.Name);
            }

            if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
            {
                eNewKey = this.ColumnNameToSortKey(oNewSortedColumn.Name);
            }

            Manager.Error.Sort(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);
        }

        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (this.ViewModel == null)
            {
                return;
            }

            // Clicks on headers or empty space yield a handle that is not a data row, so no help
            // is shown for them.
            if (MlGridView.IsDataRowHandle(this.grdView.GetRowHandleByMouseEventArgs(e)) == false)
            {
                return;
            }

            // 옵션에서 도움말표시 기능을 끄는 경우, 버튼의 Visibility가 Collapsed이므로 Execute할 수 없다.
            this.ViewModel.ShowHelpCommand.Execute(sender, this.grdView);
        }

        #endregion
    }
}
