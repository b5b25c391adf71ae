/*
 * Shows file counter items in a DevExpress grid and sorts them itself when the grid view raises
 * RequestSort. The handler maps the new column name to a sort key. Sort turns the new order into
 * an ascending flag, and SortExecute builds a list ordered by Type or Count and hands it to the
 * item collection's own Sort method. The grid's ItemsSource is the state both sorting methods read
 * through CounterItems. Column best-fit runs once, on the first Loaded, and keys pressed in the
 * grid are passed to LibUI.MoveFocusTab with controls of the hosting Info window.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.File.UI.InfoPages
{
    public partial class Counter : LingualUserControl
    {
        #region Private

        #region Const
        private class Const
        {
            public Const() { }
        }
        #endregion

        #region Variable
        /// <summary>
        /// Set true in the constructor and cleared on the first Loaded, so best-fit runs only once
        /// even though Loaded can fire again when the control is re-attached to the visual tree.
        /// </summary>
        private bool m_bBestFit;
        #endregion

        #region Property
        /// <summary>
        /// Read from the grid on each access. It is null when ItemsSource is not an
        /// ArrayOfCounterItem, and Sort checks for that before sorting.
        /// </summary>
        private ArrayOfCounterItem CounterItems
        {
            get { return dxggrdCounter.ItemsSource as ArrayOfCounterItem; }
        }
        #endregion
        #endregion

        #region Public

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public Counter()
        {
            InitializeComponent();

            m_bBestFit = true;
        }

        #endregion

        #region Method

        /// <summary>
        /// <para>Name     : ColumnNameToSortKey</para>
        /// <para>Overview : カラム名からカウンターソートキーへ変換する。</para>
        /// <para>Param.   : in sName : カウンター項目のカラム名</para>
        /// <para>Return   : ソートキー</para>
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private EnumFileCounterSortKey ColumnNameToSortKey(string sName)
        {
            // The names come from the grid column's Name, so renaming colType or colCount in the
            // XAML changes which key is returned here.
            switch (sName)
            {
                case @"colType": return EnumFileCounterSortKey.Type;
                case @"colCount": return EnumFileCounterSortKey.Count;
            }

            // Any other name, including null or empty, falls back to Type, so an unknown column
            // sorts by Type instead of failing.
            return EnumFileCounterSortKey.Type;
        }

        /// <summary>
        /// <para>Name     : Sort</para>
        /// <para>Overview : カウンターを並び替える</para>
        /// <para>Param.   : in eOldOrder : 前回ソート順序</para>
        /// <para>Param.   : in eOldKey   : 前回ソートキー</para>
        /// <para>Param.   : in eNewOrder : 今回ソート順序</para>
        /// <para>Param.   : in eNewKey   : 今回ソートキー</para>
        /// <para>Return   : 処理結果</para>
        /// </summary>
        /// <param name="eOldOrder"></param>
        /// <param name="eOldKey"></param>
        /// <param name="eNewOrder"></param>
        /// <param name="eNewKey"></param>
        /// <returns></returns>
        private EnumResult Sort(
            EnumSortOrder eOldOrder,
            EnumFileCounterSortKey eOldKey,
            EnumSortOrder eNewOrder,
            EnumFileCounterSortKey eNewKey
        )
        {
            // 項目が含まれていない場合はソートしない
            if (CounterItems == null || CounterItems.Count <= 0) return EnumResult.Error;

            bool bAscending = true;

            // 「無し」が指定されている場合はソートしない
            switch (eNewOrder)
            {
                // None stops here with Error before anything is reordered. RequestSort leaves the
                // key at Type in that case, so the key is never used.
                case EnumSortOrder.None:
                    return EnumResult.Error;

                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;

                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            // On failure, the message filled in by the collection's Sort is shown as a warning and
            // Error is returned. On success nothing is shown.
            if (!SortExecute(bAscending, eNewKey, out string sMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage,
                    MessageBoxButton.OK,
                    null,
                    @"#AppName#");
                return EnumResult.Error;
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// <para>Name     : SortExecute</para>
        /// <para>Overview : カウンターを並ぶ替える</para>
        /// <para>Param.   : in bAscending : 昇順かどうか</para>
        /// <para>Param.   : in eNewKey    : 今回ソートキー</para>
        /// <para>Param.   : out sMessage  : メッセージ</para>
        /// <para>Return   : 成功可否</para>
        /// </summary>
        /// <param name="bAscending"></param>
        /// <param name="eNewKey"></param>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private bool SortExecute(bool bAscending, EnumFileCounterSortKey eNewKey, out string sMessage)
        {
            sMessage = string.Empty;
            bool bResult = true;

            // A key other than Type or Count matches no case, so nothing is reordered and true is
            // returned with an empty message.
            switch (eNewKey)
            {
                case EnumFileCounterSortKey.Type:
                   
                    if (bAscending)
                    {
                        // ToList runs the deferred OrderBy before CounterItems.Sort changes the
                        // collection the query reads from. OrderBy is stable, so items with equal
                        // Type keep their current relative order.
                        var query = CounterItems.OrderBy(oItem => oItem.Type);
                        bResult = CounterItems.Sort(query.ToList(), out sMessage);
                    }
                    else
                    {
                        var query = CounterItems.OrderByDescending(oItem => oItem.Type);
                        bResult = CounterItems.Sort(query.ToList(), out sMessage);
                    }

                    break;
                   
                case EnumFileCounterSortKey.Count:

                    if (bAscending)
                    {
                        // Same pattern as Type. For example, counts 5, 2, 5 become 2, 5, 5 here,
                        // with the two 5s in their earlier order, and 5, 5, 2 in the descending
                        // branch.
                        var query = CounterItems.OrderBy(oItem => oItem.Count);
                        bResult = CounterItems.Sort(query.ToList(), out sMessage);
                    }
                    else
                    {
                        var query = CounterItems.OrderByDescending(oItem => oItem.Count);
                        bResult = CounterItems.Sort(query.ToList(), out sMessage);
                    }
                    
                    break;
            }

            return bResult;
        }
        #endregion
        #endregion

        #region Events

        #region Local Events

        private void dxggrdCounter_Loaded(object sender, RoutedEventArgs e)
        {
            // 最適サイズに設定
            if (m_bBestFit)
            {
                m_bBestFit = false;
                dxgtvwCounter.BestFitColumns();
            }
        }
        private void dxggrdCounter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only when the control sits in an Info window; otherwise the key event is left
            // as it is and the grid's normal navigation applies.
            if (Window.GetWindow(this) is Info infoWindow)
            {
                // The two arrays list the same three Info window controls in opposite orders, and
                // the result of MoveFocusTab decides whether the key counts as handled.
                e.Handled = LibUI.MoveFocusTab(
                    e,
                    new UIElement[]
                    {
                        infoWindow.btnOK,
                        infoWindow.btnCancel,
                        infoWindow.lstCategory
                    },
                    new UIElement[]
                    {
                        infoWindow.lstCategory,
                        infoWindow.btnCancel,
                        infoWindow.btnOK,
                    });
            }
        }

        #endregion

        #region Grid View Events

        /// <summary>
        /// <para>Name     : dxgtvwCounter_RequestSort</para>
        /// <para>Overview : ソートが要求された</para>
        /// <para>Param.   : in eOldSortOrder      : 前回のソート順序</para>
        /// <para>Param.   : in oOldSortedColumn   : 前回のソートカラム</para>
        /// <para>Param.   : in eNewSortOrder      : 今回に適用するソート順序</para>
        /// <para>Param.   : in oNewSortedColumn   : 今回に適用するソートカラム</para>
        /// <para>Return   : なし</para>
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void dxgtvwCounter_RequestSort(
            EnumSortOrder eOldSortOrder,
            MlGridColumn oOldSortedColumn,
            EnumSortOrder eNewSortOrder,
            MlGridColumn oNewSortedColumn
        )
        {
            // Both keys start as Type, and stay Type whenever the order is None or no column is
            // given.
            EnumFileCounterSortKey eOldKey = EnumFileCounterSortKey.Type;
            EnumFileCounterSortKey eNewKey = EnumFileCounterSortKey.Type;

            if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
            {
                eOldKey = ColumnNameToSortKey(oOldSortedColumn.Name);
            }

            if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
            {
                eNewKey = ColumnNameToSortKey(oNewSortedColumn.Name);
            }

            // Example: clicking colCount for descending order gives eNewKey Count, and Sort then
            // calls SortExecute(false, Count).
            Sort(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);
        }
        #endregion
        #endregion
    }
}
