/*
 * Code-behind for a docking window that lists table information in a DevExpress grid and sends the
 * list's toolbar and context-menu commands on to Manager.Table. The grid's ItemsSource is the
 * ArrayOfTable exposed through TableList. Each command pairs an Executed handler with a CanExecute
 * handler: the Executed handler first closes open popups and then acts, mostly through
 * Manager.Table, and the CanExecute handler checks the bound list, the row count against
 * Manager.Table.MaxTableCount, the selection or the clipboard. Sort requests from the grid are
 * translated into EnumTableListSortKey values for Manager.Table.SortTableList, and SetMlSortSymbol
 * marks a single column. Name search walks visible rows away from the focused row and wraps around
 * to the other end.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using Table = TELRIVIA.MLV5.Common.Table.Data.Table;

    /// <summary>
    /// 表情報一覧 - 表情報一覧画面クラス
    /// </summary>
    public partial class TableInfoView : DockWindowView
    {
        /// <summary>
        /// 表情報一覧 - メッセージボックス文字列定数群内部クラス
        /// </summary>
        private class Const
        {
            public Const() { }

            /// <summary>リソースキー</summary>
            public struct ResourceKeys
            {
                /// <summary>メッセージボックス文字列定数群</summary>
                public struct MessageBoxText
                {
                    /// <summary>W_アイテム未選択</summary>
                    public const string W_NotSelected = @"MessageBoxText.W_NotSelected";
                    /// <summary>W_検索文字列が見つからなかった</summary>
                    public const string W_SearchNotFound = @"MessageBoxText.W_SearchNotFound";
                }
            }
        }

        #region //--- MlDesign用コマンド定数 ------------------------------------------------------------
        /// <summary>表情報 - 追加ボタン</summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        /// <summary>表情報 - 変更ボタン</summary>
        public static RoutedCommand EditCommand = new RoutedCommand();
        /// <summary>表情報 - コピーボタン</summary>
        public static RoutedCommand CopyCommand = new RoutedCommand();
        /// <summary>表情報 - 貼付ボタン</summary>
        public static RoutedCommand PasteCommand = new RoutedCommand();
        /// <summary>表情報 - 削除ボタン</summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        /// <summary>表情報 - 取込ボタン</summary>
        public static RoutedCommand ImportCommand = new RoutedCommand();
        /// <summary>表情報 - 出力ボタン</summary>
        public static RoutedCommand ExportCommand = new RoutedCommand();
        /// <summary>表情報 - 検索文字列</summary>
        public static RoutedCommand SearchCommand = new RoutedCommand();
        /// <summary>表情報 - 先頭検索ボタン</summary>
        public static RoutedCommand SearchPrevCommand = new RoutedCommand();
        /// <summary>表情報 - 後方検索ボタン</summary>
        public static RoutedCommand SearchNextCommand = new RoutedCommand();
        /// <summary>表情報 - ヘルプボタン</summary>
        public static RoutedCommand HelpCommand = new RoutedCommand();
        #endregion //---------------------------------------------------------------------------------

        //排他用
        private static object m_oSyncRoot = new object();
        /// <summary>シングルトンパターンのインスタンス</summary>
        private static volatile TableInfoView m_oInstance;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TableInfoView()
        {
            // InitializeComponent builds the XAML-declared grid (grdCtrl, grdView), its columns,
            // the bar manager and the search item; every other member here works through those
            // controls, so none of them can be used before this call.
            InitializeComponent();
        }

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static TableInfoView Instance
        {
            get
            {
                // Double-checked locking: the unlocked null test skips the lock once the instance
                // exists, and the second test inside the lock stops two threads that both saw null
                // from each creating a window. The field is volatile so that a thread reading it
                // outside the lock sees the assigned reference.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        if (m_oInstance == null)
                        {
                            m_oInstance = new TableInfoView();
                        }
                    }
                }
                return m_oInstance;
            }
        }
        /// <summary>
        /// 表情報設定/取得
        /// </summary>
        public ArrayOfTable TableList
        {
            get
            {
                // Returns null when no source has been set or when the source is of another type,
                // which is why the CanExecute handlers below test it before using it.
                return grdCtrl.ItemsSource as ArrayOfTable;
            }
            set
            {
                grdCtrl.ItemsSource = value;
                // Assigning a new list also empties the search box, so the search-previous and
                // search-next commands stay disabled until text is entered again.
                BarItemSearch.EditValue = null;// 検索欄クリア
            }
        }

        #region パブリックメソッド
        /// <summary>
        /// リフレッシュ
        /// </summary>
        public void Refresh()
        {
            // RefreshData re-reads the bound list. The steps after it make focus and selection
            // agree, which Edit and Paste require through IsEqualSelectedRowFocusedRow.
            grdCtrl.RefreshData();
            // 新規選択処理
            if (grdCtrl.VisibleRowCount >= 0)
            {
                if (grdView.FocusedRow == null)
                {
                    if (grdView.SelectedRows.Count == 0)
                    {
                        // With nothing focused and nothing selected, the row at handle 0 is
                        // focused and that focused handle is then selected.
                        grdView.FocusedRow = grdCtrl.GetRow(0);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                    }
                    else
                    {
                        // With a selection but no focus, focus moves to the first selected row so
                        // the two match.
                        grdView.FocusedRow = grdView.SelectedRows[0];
                    }
                }
                else if (grdView.SelectedRows.Count == 0)
                {
                    // With a focused row but no selection, the focused row is selected.
                    grdView.SelectRow(grdView.FocusedRowHandle);
                }
            }
        }

        /// <summary>
        /// ソート記号の設定
        /// </summary>
        /// <param name="eSortedOrder">ソート順</param>
        /// <param name="eSortedKey">ソートキー</param>
        public void SetMlSortSymbol(EnumSortOrder eSortedOrder, EnumTableListSortKey eSortedKey)
        {
            // Clearing first means at most one column shows a sort mark; an unrecognised key
            // leaves every column cleared through the default branch.
            grdView.AllClearMlSortSymbol();
            switch (eSortedKey)
            {
                // 名称
                case EnumTableListSortKey.Name:
                    colName.MlSortOrder = eSortedOrder;
                    break;
                // 入力方式
                case EnumTableListSortKey.InputType:
                    colInputType.MlSortOrder = eSortedOrder;
                    break;
                // データ形式
                case EnumTableListSortKey.Type:
                    colType.MlSortOrder = eSortedOrder;
                    break;
                // データ数
                case EnumTableListSortKey.DataRows:
                    colDataRows.MlSortOrder = eSortedOrder;
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 選択中の表情報を取得する
        /// </summary>
        /// <returns>選択中の表情報</returns>
        private List<Table> GetSelectedTables()
        {
            // The result is never null. It is empty when no rows are selected or when none of the
            // selected handles resolves to an item of TableList, and its order follows the handles
            // returned by GetSelectedRowHandles.
            List<Table> aoTable = new List<Table>();
            int[] anRowHandles = grdView.GetSelectedRowHandles();
            if (anRowHandles == null || anRowHandles.Length < 1)
            {
                return aoTable;
            }
            foreach (int nRowHandle in anRowHandles)
            {
                // Handles that are not data rows are skipped, so only actual items reach the list.
                if (!MlGridView.IsDataRowHandle(nRowHandle))
                {
                    continue;
                }
                // Row handles follow the grid's own layout, while the list-source index is what
                // addresses TableList; the two range checks below keep that index inside the list.
                int nIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                if (nIndex < 0)
                {
                    // 通常到達しない
                    continue;
                }
                if (nIndex > TableList.Count - 1)
                {
                    // 通常到達しない
                    continue;
                }
                aoTable.Add(TableList[nIndex]);
            }
            return aoTable;
        }

        /// <summary>
        /// 前検索
        /// </summary>
        /// <param name="nStartVisibleRowIndex">開始行</param>
        /// <param name="nEndVisibleRowIndex">終了行</param>
        /// <param name="sSearchText">検索文字列</param>
        /// <returns>ヒットフラグ</returns>
        private bool SearchPrevRow(int nStartVisibleRowIndex, int nEndVisibleRowIndex, string sSearchText)
        {
            // Walks visible rows from nStartVisibleRowIndex down to nEndVisibleRowIndex, both ends
            // inclusive, and focuses the first table whose Name contains the text. If the start is
            // below the end, the loop body never runs and false is returned.
            if (TableList == null || TableList.Count < 1)
            {
                // 通常到達しない
                return false;
            }
            for (int nVisibleRowIndex = nStartVisibleRowIndex; nVisibleRowIndex >= nEndVisibleRowIndex; nVisibleRowIndex--)
            {
                int nRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nVisibleRowIndex);
                if (!MlGridView.IsDataRowHandle(nRowHandle))
                {
                    continue;
                }
                int nIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                if (nIndex < 0)
                {
                    // 通常到達しない
                    continue;
                }
                if (nIndex > TableList.Count - 1)
                {
                    // 通常到達しない
                    continue;
                }
                Table oTable = TableList[nIndex];
                if (oTable == null)
                {
                    continue;
                }

                // String.IndexOf(string) is a case-sensitive, culture-sensitive substring test, so
                // the text "ab" matches a name "Tab1" but not "TAB1".
                if (oTable.Name.IndexOf(sSearchText) >= 0)
                {
                    // SetGridFocus moves the grid to the hit, so the next search starts from that
                    // row.
                    grdView.SetGridFocus(oTable);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 後方検索
        /// </summary>
        /// <param name="nStartVisibleRowIndex">開始行</param>
        /// <param name="nEndVisibleRowIndex">終了行</param>
        /// <param name="sSearchText">検索文字列</param>
        /// <returns>ヒットフラグ</returns>
        private bool SearchNextRow(int nStartVisibleRowIndex, int nEndVisibleRowIndex, string sSearchText)
        {
            // Mirror of SearchPrevRow that walks visible indices upward, inclusive at both ends; a
            // start above the end gives no iterations and returns false.
            if (TableList == null || TableList.Count < 1)
            {
                // 通常到達しない
                return false;
            }
            for (int nVisibleRowIndex = nStartVisibleRowIndex; nVisibleRowIndex <= nEndVisibleRowIndex; nVisibleRowIndex++)
            {
                int nRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nVisibleRowIndex);
                if (!MlGridView.IsDataRowHandle(nRowHandle))
                {
                    continue;
                }
                int nIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                if (nIndex < 0)
                {
                    // 通常到達しない
                    continue;
                }
                if (nIndex > TableList.Count - 1)
                {
                    // 通常到達しない
                    continue;
                }
                Table oTable = TableList[nIndex];
                if (oTable == null)
                {
                    continue;
                }

                if (oTable.Name.IndexOf(sSearchText) >= 0)
                {
                    grdView.SetGridFocus(oTable);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// コンテキストメニューの非表示
        /// </summary>
        private void CloseContextMenu()
        {
            // Every command handler calls this first, so an open context menu or bar popup is
            // dismissed before the action runs or opens a dialog.
            dxbManager.CloseAllPopups();
        }
        #endregion

        #region コントロールのイベント
        /// <summary>
        /// 画面のキーダウンイベント
        /// </summary>
        private void DockWindowView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 「Ctrl」+ 「C」キーの押下
            if ((e.Key == Key.C) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                // コピー確認
                if (CopyCommand.CanExecute(sender, grdView))
                {
                    // Ctrl+C is forwarded to the copy command, with the grid view as target, only
                    // when CanExecute allows it; otherwise the key is left unhandled and continues
                    // to the focused control. Because the modifier test masks only Control,
                    // Ctrl+Shift+C also triggers it.
                    CopyCommand.Execute(sender, grdView);
                    e.Handled = true;
                    return;
                }
            }
            // 「Ctrl」+ 「V」キーの押下
            if ((e.Key == Key.V) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                if (PasteCommand.CanExecute(sender, grdView))
                {
                    // Ctrl+V follows the same pattern, and Handled stops the keystroke from being
                    // routed any further once the paste has run.
                    PasteCommand.Execute(sender, grdView);
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// グリッドビューソート要求イベント
        /// </summary>
        private void grdViewRequestSort(
            EnumSortOrder eOldSortOrder,    // ソート順(変更前)
            MlGridColumn oOldSortedColumn,  // ソート列(変更前)
            EnumSortOrder eNewSortOrder,    // ソート順(変更後)
            MlGridColumn oNewSortedColumn   // ソート列(変更後)
            )
        {
            // Both keys default to Name. That value is passed on unchanged when the sort order is
            // None, when the column is null, or when its name is not one of the four mapped
            // columns.
            EnumTableListSortKey eTableListOldSortKey = EnumTableListSortKey.Name;
            EnumTableListSortKey eTableListNewSortKey = EnumTableListSortKey.Name;
            if (eOldSortOrder != EnumSortOrder.None
                && oOldSortedColumn != null)
            {
                // Matching uses the XAML column names as strings, so renaming a column in the
                // markup makes it fall back to Name without any error.
                switch (oOldSortedColumn.Name)
                {
                    // 名称
                    case "colName":
                        eTableListOldSortKey = EnumTableListSortKey.Name;
                        break;
                    // 入力方式
                    case "colInputType":
                        eTableListOldSortKey = EnumTableListSortKey.InputType;
                        break;
                    // データ形式
                    case "colType":
                        eTableListOldSortKey = EnumTableListSortKey.Type;
                        break;
                    // データ数
                    case "colDataRows":
                        eTableListOldSortKey = EnumTableListSortKey.DataRows;
                        break;
                    default:
                        break;
                }
            }
            if (eNewSortOrder != EnumSortOrder.None
                && oNewSortedColumn != null)
            {
                switch (oNewSortedColumn.Name)
                {
                    // 名称
                    case "colName":
                        eTableListNewSortKey = EnumTableListSortKey.Name;
                        break;
                    // 入力方式
                    case "colInputType":
                        eTableListNewSortKey = EnumTableListSortKey.InputType;
                        break;
                    // データ形式
                    case "colType":
                        eTableListNewSortKey = EnumTableListSortKey.Type;
                        break;
                    // データ数
                    case "colDataRows":
                        eTableListNewSortKey = EnumTableListSortKey.DataRows;
                        break;
                    default:
                        break;
                }
            }
            // Sorting itself is delegated: both the previous and the new order and key go to
            // Manager.Table.SortTableList, and this handler does not change the grid.
            Manager.Table.SortTableList(
                eOldSortOrder,
                eTableListOldSortKey,
                eNewSortOrder,
                eTableListNewSortKey
            );
        }

        /// <summary>
        /// グリッドビューマウスダブルクリック
        /// </summary>
        private void grdViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // 左クリック判定
            if (e.ChangedButton != MouseButton.Left)
            {
                // Only a left double-click on a data row opens the edit; other buttons return
                // here, and clicks outside data rows return below.
                return;
            }

            int nRowHandle = grdView.GetRowHandleByMouseEventArgs(e);
            if (!MlGridView.IsDataRowHandle(nRowHandle))
            {
                return;
            }
            // CanExecute is not consulted here; EditCommandExecuted itself returns when focus and
            // selection differ.
            EditCommand.Execute(sender, grdView);
            return;
        }

        /// <summary>
        /// グリッドコントロール非連結列データ取得要求
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // No.
            if (e.Column.Name == colNo.Name && e.IsGetData)
            {
                // The No. column is unbound and numbered from the list-source index plus one, so
                // it follows the order of the bound list rather than the visible position. The
                // item at source index 0 shows "1".
                e.Value = (e.ListSourceRowIndex + 1).ToString();
            }
        }
        #endregion

        #region 画面のコマンド
        /// <summary>
        /// 追加ボタンクリック
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            Table oTable;
            // The table created and returned through the out parameter is not used here.
            Manager.Table.AddTable(out oTable);
        }

        /// <summary>
        /// 追加ボタン活性・非活性ハンドラ
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Adding is allowed only when a list is bound and it holds fewer than
            // Manager.Table.MaxTableCount tables. For example, with a maximum of 10 and 10 tables
            // already in the list, the button is disabled.
            if (TableList == null
                || grdCtrl.ItemsSource as ArrayOfTable == null
                || TableList.Count >= Manager.Table.MaxTableCount)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 変更ボタンクリック
        /// </summary>
        private void EditCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // 行フォーカスと行セレクト不一致は何もしない
            if (!grdView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            // Only a selected item that is a Table is passed to UpdateTable, and the updated table
            // returned through oTable is not used here.
            Table oTable;
            System.Object oRowObject;
            if (grdView.GetSelectedItem(out oRowObject)
                && oRowObject != null
                && oRowObject is Table)
            {
                // 表情報更新
                Manager.Table.UpdateTable(oRowObject as Table, out oTable);
            }
        }

        /// <summary>
        /// 変更ボタン活性・非活性ハンドラ
        /// </summary>
        private void EditCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit requires a bound list and a focused row that matches the selection, the same
            // test the Executed handler repeats.
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null || grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }

            // 行フォーカスと行セレクト不一致はダメ
            if (!grdView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// コピーボタンクリック
        /// </summary>
        private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();
                // 選択中の行の表情報
                List<Table> aoTable = GetSelectedTables();
                // The list may be empty if no selected handle mapped to a table. Exceptions from
                // gathering or copying are reported through HandleException instead of leaving the
                // command.
                Manager.Table.CopyTable(aoTable);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// コピーボタン活性・非活性ハンドラ
        /// </summary>
        private void CopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy is enabled once a data row is selected, as reported by
            // IsSelectedDataRow(false).
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null && grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }
            // 行選択をしていないときはダメ
            if (!grdView.IsSelectedDataRow(false))
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 貼付ボタンクリック
        /// </summary>
        private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();
                Table oTable = null;
                // With an empty list no target row is needed and PasteTable receives null.
                // Otherwise the paste target is the selected item, and the handler returns without
                // pasting when focus and selection differ or when no item is selected.
                if (TableList.Count > 0)
                {
                    // 行フォーカスと行セレクト不一致は貼付け不可
                    if (!grdView.IsEqualSelectedRowFocusedRow())
                    {
                        return;
                    }
                    // 選択中の項目
                    System.Object oRowObject;
                    if (!grdView.GetSelectedItem(out oRowObject))
                    {
                        return;
                    }
                    // A selected item that is not a Table becomes null through the as cast.
                    oTable = oRowObject as Table;
                }
                Manager.Table.PasteTable(oTable);
            }
            catch (Exception ex)
            {
                // Failures in the selection lookup or in PasteTable are shown through
                // HandleException rather than propagating.
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// 貼付ボタン活性・非活性ハンドラ
        /// </summary>
        private void PasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The checks run in order: bound list, room below MaxTableCount, clipboard content,
            // then row state.
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null || grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }
            // 最大枚数以上は貼り付け不可
            if (TableList.Count >= Manager.Table.MaxTableCount)
            {
                return;
            }
            // クリップボードの書き込まれたデータの参照の取得
            IDataObject oClipData = Clipboard.GetDataObject();
            // The clipboard must offer data in the format registered for List<Table>;
            // GetDataPresent(Type) looks it up by the type's full name.
            if (oClipData == null)
            {
                return;
            }
            // クリップボードにコピーしたものが表情報リストではない
            if (!oClipData.GetDataPresent(typeof(List<Table>)))
            {
                return;
            }
            // 表情報リストが０件ならばカーソル判定せず表示
            if (TableList.Count == 0)
            {
                // An empty list has no rows to focus, so paste is allowed without the focus check,
                // which matches PasteCommandExecuted passing null.
                e.CanExecute = true;
                return;
            }
            // 行フォーカスと行セレクト不一致はダメ
            if (!grdView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 削除ボタンクリック
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 選択中の行の表情報
            List<Table> aoTable = GetSelectedTables();
            // The selected tables go to Manager.Table.RemoveTable; if no selected handle resolved
            // to a table, an empty list is passed.
            Manager.Table.RemoveTable(aoTable);
        }

        /// <summary>
        /// 削除ボタン活性・非活性ハンドラ
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete is enabled once a data row is selected, the same rule as copy.
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null && grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }
            // 行選択をしていないときはダメ
            if (!grdView.IsSelectedDataRow(false))
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 取込ボタンクリック
        /// </summary>
        private void ImportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // Import is delegated entirely to Manager.Table.ImportTable.
            Manager.Table.ImportTable();
        }

        /// <summary>
        /// 取込ボタン活性・非活性ハンドラ
        /// </summary>
        private void ImportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the other handlers, the first test is Manager.Table.HasTables rather than the
            // bound list. Import then also needs a bound list that holds fewer than MaxTableCount
            // tables.
            e.CanExecute = false;
            // 表情報がなければ取り込みできない
            if (!Manager.Table.HasTables)
            {
                return;
            }
            // リストが取得できていなければダメ
            if (TableList == null)
            {
                return;
            }
            // 最大枚数以上は取り込み不可
            if (TableList.Count >= Manager.Table.MaxTableCount)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 出力ボタンクリック
        /// </summary>
        private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // Export is delegated to Manager.Table.ExportTable and is enabled only for a bound,
            // non-empty list.
            Manager.Table.ExportTable();
            return;
        }

        /// <summary>
        /// 出力ボタン活性・非活性ハンドラ
        /// </summary>
        private void ExportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null || grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }
            // 表情報が存在しなかったらだめ
            if (TableList.Count == 0)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 検索ボタンクリック
        /// </summary>
        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Puts keyboard focus in the search editor of the first link. SearchCommandCanExecute
            // makes sure that link exists and is a BarEditItemLink, so the cast that follows holds
            // whenever the command is enabled.
            CloseContextMenu();
            ((BarEditItemLink)BarItemSearch.Links[0]).Editor.Focus();
        }

        /// <summary>
        /// 検索ボタン活性・非活性ハンドラ
        /// </summary>
        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Each of these guards protects the Links[0] cast in SearchCommandExecuted.
            if (BarItemSearch.Links == null)
            {
                return;
            }
            if (BarItemSearch.Links.Count == 0)
            {
                return;
            }
            if (BarItemSearch.Links[0] as BarEditItemLink == null)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 前方検索ボタンクリック
        /// </summary>
        private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // EditValue is non-null here because SearchPrevCommandCanExecute disables the command
            // otherwise.
            string szSearchText = BarItemSearch.EditValue.ToString();
            bool bHitFlag = false;

            // With no focused data row, every visible row is scanned from last to first.
            if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
            {
                // グリッドのデータ行に未選択
                bHitFlag = SearchPrevRow(grdCtrl.VisibleRowCount - 1, 0, szSearchText);
                if (bHitFlag)
                {
                    // ヒット判定
                    return;
                }
            }
            else
            {
                // フォーカス行のビジュアルインデックスを取得
                int nFocusVisibleIndex = grdCtrl.GetRowVisibleIndexByHandle(grdView.FocusedRowHandle);
                // With a focused row, the first pass goes from the row above it up to the top, and
                // the second wraps to the bottom and walks down to the focused row itself.
                // Example: with 5 visible rows and focus at index 2, rows 1 and 0 are scanned,
                // then 4, 3 and 2.
                bHitFlag = SearchPrevRow(nFocusVisibleIndex - 1, 0, szSearchText);
                if (bHitFlag)
                {
                    // ヒット判定
                    return;
                }
                bHitFlag = SearchPrevRow(grdCtrl.VisibleRowCount - 1, nFocusVisibleIndex, szSearchText);
                if (bHitFlag)
                {
                    // ヒット判定
                    return;
                }
            }

            // Reached only when no pass found a match; the warning text is looked up by its
            // resource key.
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
        }

        /// <summary>
        /// 前方検索ボタン活性・非活性ハンドラ
        /// </summary>
        private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only for a bound, non-empty list with a non-null search value.
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null || grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }
            // 表情報が存在しなかったらだめ
            if (TableList.Count == 0)
            {
                return;
            }
            // 検索文字が未入力の場合ダメ
            if (BarItemSearch.EditValue == null)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 後方検索ボタンクリック
        /// </summary>
        private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // As in the previous-search handler, CanExecute makes sure EditValue is not null here.
            string szSearchText = BarItemSearch.EditValue.ToString();
            bool bHitFlag = false;

            // Without a focused data row, the whole grid is scanned from top to bottom.
            if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
            {
                // グリッドのデータ行に未選択
                bHitFlag = SearchNextRow(0, grdCtrl.VisibleRowCount - 1, szSearchText);
                if (bHitFlag)
                {
                    // ヒット判定
                    return;
                }
            }
            else
            {
                // フォーカス行のビジュアルインデックスを取得
                int nFocusVisibleIndex = grdCtrl.GetRowVisibleIndexByHandle(grdView.FocusedRowHandle);
                // The first pass scans from the row below the focused one to the last row, and the
                // second wraps from the top down to the focused row. Example: with 5 visible rows
                // and focus at index 2, rows 3 and 4 are scanned, then 0, 1 and 2.
                bHitFlag = SearchNextRow(nFocusVisibleIndex + 1, grdCtrl.VisibleRowCount - 1, szSearchText);
                if (bHitFlag)
                {
                    // ヒット判定
                    return;
                }
                bHitFlag = SearchNextRow(0, nFocusVisibleIndex, szSearchText);
                if (bHitFlag)
                {
                    // ヒット判定
                    return;
                }
            }

            // Shown only when neither pass matched.
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
        }

        /// <summary>
        /// 後方検索ボタン活性・非活性ハンドラ
        /// </summary>
        private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same enabling rules as the previous-search command.
            e.CanExecute = false;
            // リストが取得できていなければダメ
            if (TableList == null || grdCtrl.ItemsSource as ArrayOfTable == null)
            {
                return;
            }
            // 表情報が存在しなかったらだめ
            if (TableList.Count == 0)
            {
                return;
            }
            // 検索文字が未入力の場合ダメ
            if (BarItemSearch.EditValue == null)
            {
                return;
            }
            e.CanExecute = true;
            return;
        }

        /// <summary>
        /// ヘルプボタンクリック
        /// </summary>
        private void HelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // Opens the help topic identified by this key through Manager.App.
            Manager.App.ShowHelp("MLDesign_List_Table");
        }

        /// <summary>
        /// ヘルプボタン活性・非活性ハンドラ
        /// </summary>
        private void HelpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available, whatever the list or selection state.
            e.CanExecute = true;
        }
        #endregion
    }
}
