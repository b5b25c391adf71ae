/*
 * Shows the graphics of the open design as a dockable WPF view built on a DevExpress grid. The
 * grid switches between a table view with a preview image and a card view, and only rows of the
 * selected group are shown. Toolbar and menu commands check their CanExecute conditions against
 * GraphicList and the grid selection, then hand the real work to MLDesign.Manager.Graphic. Name
 * search walks the visible rows forward or backward and wraps around. Pressing on a row and then
 * moving the mouse starts a drag carrying all selected graphics. A single shared instance is
 * reached through Instance.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.View
{
    /// <summary>
    /// GraphicInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class GraphicInfoView : DockWindowView
    {
        /// <summary>
        /// Holds resource keys for message texts; W_SearchNotFound is passed to GetString when a
        /// Prev or Next search finds no match.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_NotSelected = "MessageBoxText.W_NotSelected";
                    public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                }
            }
        }

        /// <summary>
        /// 追加
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        /// <summary>
        /// 編集
        /// </summary>
        public static RoutedCommand EditCommand = new RoutedCommand();

        /// <summary>
        /// 削除
        /// </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary>
        /// インポート
        /// </summary>
        public static RoutedCommand ImportCommand = new RoutedCommand();

        /// <summary>
        /// エクスポート
        /// </summary>
        public static RoutedCommand ExportCommand = new RoutedCommand();

        /// <summary>
        /// 番号設定
        /// </summary>
        public static RoutedCommand SetNumberCommand = new RoutedCommand();

        /// <summary>
        /// 表示タイプ切り替え
        /// </summary>
        public static RoutedCommand DisplayTypeCommand = new RoutedCommand();

        /// <summary>
        /// 検索
        /// </summary>
        public static RoutedCommand SearchCommand = new RoutedCommand();

        /// <summary>
        /// 前へ
        /// </summary>
        public static RoutedCommand SearchPrevCommand = new RoutedCommand();

        /// <summary>
        /// 次へ
        /// </summary>
        public static RoutedCommand SearchNextCommand = new RoutedCommand();

        /// <summary>
        /// ヘルプ
        /// </summary>
        public static RoutedCommand HelpCommand = new RoutedCommand();

        #region シングルトン、スレッドセーフ実装
        /// <summary>スレッドロック用オブジェクト</summary>
        private static object m_oSyncRoot = new Object();
        /// <summary>インスタンス格納用変数</summary>
        private static volatile GraphicInfoView m_oInstance = null;
        /// <summary>
        /// インスタンスを返す
        /// </summary>
        public static GraphicInfoView Instance
        {
            // Double-checked locking: the outer null test skips the lock once the instance exists.
            // The inner test stops two threads that both passed the outer test from each building
            // a view. The field is volatile, so a thread reading outside the lock sees the
            // finished reference.
            get
            {
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        if (m_oInstance == null)
                        {
                            m_oInstance = new GraphicInfoView();
                        }
                    }
                }
                return m_oInstance;
            }
        }
        #endregion

        /// <summary>
        /// GraphicGroup 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty GraphicGroupProperty =
            DependencyProperty.Register(
                "GraphicGroup",
                typeof(EnumGroup),
                typeof(GraphicInfoView),
                new PropertyMetadata(EnumGroup.Group0)
                );

        /// <summary>
        /// DisplayType 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty DisplayTypeProperty =
            DependencyProperty.Register(
                "DisplayType",
                typeof(EnumDisplayType),
                typeof(GraphicInfoView),
                new PropertyMetadata(EnumDisplayType.Detail, DisplayTypePropertyChanged)
                );

        /// <summary>
        /// GraphicGroupItems 依存関係プロパティ
        /// </summary>
        private static readonly DependencyProperty GraphicGroupItemsProperty =
            DependencyProperty.Register(
                "GraphicGroupItems",
                typeof(List<ComboBoxEditItem>),
                typeof(GraphicInfoView),
                new PropertyMetadata(null)
                );

        /// <summary>
        /// 前回のグラフィック選択番号
        /// </summary>
        private EnumGroup m_eOldGraphicGroup;

        /// <summary>
        /// マウスボタンが下がった状態でドラッグが可能かどうか
        /// </summary>
        private bool m_bDragStarted;

        /// <summary>
        /// GraphicInfoViewのデフォルトコンスラクタ。 new GraphicInfoView()
        /// </summary>
        public GraphicInfoView()
        {
            // InitializeComponent must run first, because ChangeDisplayType and the combo list
            // need grdCtrl, scrPreview and the XAML resources. ChangeDisplayType is then called
            // directly: DisplayType starts at its registered default, Detail, and WPF does not
            // raise the change callback for a default value, so without this call the grid view
            // would never be set.
            InitializeComponent();

            // リストの表示設定
            ChangeDisplayType();

            // 選択番号の作成
            GraphicGroupItems = DisplayStringAttributeGraphic.CreateComboBoxEditItemsForEnum(typeof(EnumGroup));
        }

        #region プロパティ
        /// <summary>
        /// グラフィックリスト
        /// </summary>
        public ArrayOfGraphic GraphicList
        {
            // Returns null both when no source is set and when the source is not an
            // ArrayOfGraphic, so the null checks on GraphicList in the handlers below also mean
            // "no graphic list loaded".
            get { return grdCtrl.ItemsSource as ArrayOfGraphic; }
            set
            {
                grdCtrl.ItemsSource = value;

                // Clears the search box each time a new list is assigned. SearchPrev and
                // SearchNext can execute only while EditValue is non-null, so both stay disabled
                // until new text is entered.
                BarItemSearch.EditValue = null;
            }
        }

        /// <summary>
        /// グラフィック選択番号
        /// </summary>
        public EnumGroup GraphicGroup
        {
            get { return (EnumGroup)GetValue(GraphicGroupProperty); }
            set { SetValue(GraphicGroupProperty, value); }
        }

        /// <summary>
        /// 表示タイプ
        /// </summary>
        public EnumDisplayType DisplayType
        {
            get { return (EnumDisplayType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }

        /// <summary>
        /// グラフィック選択番号リスト
        /// </summary>
        private List<ComboBoxEditItem> GraphicGroupItems
        {
            get { return GetValue(GraphicGroupItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(GraphicGroupItemsProperty, value); }
        }
        #endregion

        /// <summary>
        /// 画面更新
        /// </summary>
        public void Refresh()
        {
            // レイアウトが未構成時のエラー回避
            if (grdCtrl.ItemsSource is ArrayOfGraphic)
            {
                // Reloading and re-filtering run only with a real list. The group filter is
                // applied again after the reload, so the rows stay limited to the current
                // GraphicGroup.
                grdCtrl.RefreshData();

                SetFilter();
            }

            // Brings focus and selection into line, four cases: no focus and no selection focuses
            // and selects row 0; no focus with a selection focuses the first selected row; focus
            // without a selection selects the focused row; focus and selection together are left
            // as they are.
            if (grdCtrl.VisibleRowCount >= 0
                && grdCtrl.View is GridViewBase)
            {
                GridViewBase oView = grdCtrl.View as GridViewBase;
                if (oView.FocusedRow == null)
                {
                    if (oView.SelectedRows.Count == 0)
                    {
                        // フォーカス行も選択行もない場合、先頭行にフォーカスして選択する
                        oView.FocusedRow = grdCtrl.GetRow(0);
                        // Reads FocusedRowHandle right after FocusedRow was assigned above, so the
                        // row selected here is the row just focused; the two steps must stay in
                        // this order.
                        oView.SelectRow(oView.FocusedRowHandle);
                    }
                    else
                    {
                        // 先頭行の選択行にフォーカスを設定
                        oView.FocusedRow = oView.SelectedRows[0];
                    }
                }
                else
                {
                    if (oView.SelectedRows.Count == 0)
                    {
                        // フォーカス行があり、選択行がない場合
                        oView.SelectRow(oView.FocusedRowHandle);
                    }
                }
            }

            // 選択アイコンの表示を行う
            ShowSelectedIcon();
        }

        /// <summary>
        /// ソートシンボルを設定
        /// </summary>
        /// <param name="eSortedOrder"></param>
        /// <param name="eSortedKey"></param>
        public void SetMlSortSymbol(EnumSortOrder eSortedOrder, EnumGraphicListSortKey eSortedKey)
        {
            // Card views have no sort symbols, so the method only acts on the table view; the
            // is-test and the null test both leave it when the view is anything else.
            if (!(grdCtrl.View is MlTableView)) { return; }
            MlTableView tableView = grdCtrl.View as MlTableView;
            if (tableView == null) { return; }

            // ソート表記を全クリアして再設定。
            tableView.AllClearMlSortSymbol();
            // Every symbol has already been cleared, so only the column for Number or Name gets
            // the new order; any other key leaves all columns without a symbol.
            switch (eSortedKey)
            {
                case EnumGraphicListSortKey.Number:
                    colNumber.MlSortOrder = eSortedOrder;
                    break;
                case EnumGraphicListSortKey.Name:
                    colName.MlSortOrder = eSortedOrder;
                    break;
            }
        }

        /// <summary>
        /// フィルター設定
        /// </summary>
        public void SetFilter()
        {
            // Writes the integer value of the GraphicGroup enum as the auto-filter of colGroup, so
            // the grid shows only rows whose group column equals that number. Refresh calls this
            // after each reload.
            colGroup.AutoFilterValue = (int)GraphicGroup;
        }

        #region リスト用メソッド
        /// <summary>
        /// 選択中の Graphic を取得する
        /// </summary>
        /// <returns>選択中の Graphic リスト</returns>
        private List<TELRIVIA.MLV5.Common.Graphic.Data.Graphic> GetSelectedGraphics()
        {
            // Gives back an empty list, never null, when the view is not a GridViewBase, so
            // callers such as Delete can pass the result on without a null check.
            List<TELRIVIA.MLV5.Common.Graphic.Data.Graphic> oList = new List<TELRIVIA.MLV5.Common.Graphic.Data.Graphic>();

            if (!(grdCtrl.View is GridViewBase))
            {
                return oList;
            }

            GridViewBase oView = grdCtrl.View as GridViewBase;
            foreach (TELRIVIA.MLV5.Common.Graphic.Data.Graphic item in oView.SelectedRows)
            {
                oList.Add(item);
            }
            return oList;
        }

        /// <summary>
        /// 選択アイコンの表示を行う
        /// </summary>
        private void ShowSelectedIcon()
        {
            // oImg stays null, which clears the preview, when no data row has focus, the list is
            // null or empty, or the mapped index falls outside the list.
            System.Windows.Media.ImageSource oImg = null;
            if (!(grdCtrl.View is GridViewBase))
            {
                return;
            }

            GridViewBase oView = grdCtrl.View as GridViewBase;
            // フォーカスが当たっている場合
            if (MlGridView.IsDataRowHandle(oView.FocusedRowHandle)
                && GraphicList != null && GraphicList.Count >= 1)
            {
                // Row handles follow the grid's sorted and filtered order, not the list order, so
                // the handle is turned into a list index before GraphicList is indexed. The bounds
                // check keeps a stale index from reading past the end.
                int nIndex = grdCtrl.GetListIndexByRowHandle(oView.FocusedRowHandle);
                if (nIndex >= 0 && GraphicList.Count - 1 >= nIndex)
                {
                    oImg = GraphicList[nIndex].BitmapSource;
                }
            }
            imgGraphic.Source = oImg;
        }

        /// <summary>
        /// 検索文字列で一致した最初の行を検索する
        /// </summary>
        /// <param name="nStartVisibleRowIndex">画面上検索開始位置</param>
        /// <param name="nEndVisibleRowIndex">画面上検索終了位置</param>
        /// <param name="sSearchText">検索文字列</param>
        /// <returns>見つけ込めたかどうか</returns>
        private bool SearchPrevRow(int nStartVisibleRowIndex, int nEndVisibleRowIndex, string sSearchText)
        {
            // Walks visible indices downward from the start to the end, both inclusive, and stops
            // at the first match. If the start is below the end the loop never runs: focus on
            // visible row 0 gives a start of -1, so that pass finds nothing.
            if (GraphicList == null || GraphicList.Count < 1)
            {
                return false;
            }

            for (int nVisibleRowIndex = nStartVisibleRowIndex; nVisibleRowIndex >= nEndVisibleRowIndex; nVisibleRowIndex--)
            {
                int nRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nVisibleRowIndex);
                // Rows that are not data rows are skipped and the walk goes on.
                if (MlGridView.IsDataRowHandle(nRowHandle))
                {
                    int nIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                    if (nIndex >= 0 && GraphicList.Count - 1 >= nIndex)
                    {
                        TELRIVIA.MLV5.Common.Graphic.Data.Graphic oGraphic = GraphicList[nIndex];
                        // Matching is a case-sensitive, culture-sensitive substring test on Name
                        // through string.IndexOf(string). An empty search text matches the first
                        // data row scanned, because IndexOf("") returns 0.
                        if (oGraphic != null && oGraphic.Name.IndexOf(sSearchText) >= 0)
                        {
                            // A match is only reported as found when the focus can be moved to it.
                            // A view without IMlGridView returns false, so the caller goes on
                            // searching or shows the not-found message.
                            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
                            if (oIMlGridView == null)
                            {
                                return false;
                            }
                            oIMlGridView.SetGridFocus(oGraphic);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 検索文字列で一致した最初の行を検索する
        /// </summary>
        /// <param name="nStartVisibleRowIndex">画面上検索開始位置</param>
        /// <param name="nEndVisibleRowIndex">画面上検索終了位置</param>
        /// <param name="sSearchText">検索文字列</param>
        /// <returns>見つけ込めたかどうか</returns>
        private bool SearchNextRow(int nStartVisibleRowIndex, int nEndVisibleRowIndex, string sSearchText)
        {
            // Mirror of SearchPrevRow, walking upward with both ends inclusive. A start past the
            // end gives no pass: focus on the last of 5 rows gives a start of 5 and an end of 4.
            if (GraphicList == null || GraphicList.Count < 1)
            {
                return false;
            }

            for (int nVisibleRowIndex = nStartVisibleRowIndex; nVisibleRowIndex <= nEndVisibleRowIndex; nVisibleRowIndex++)
            {
                int nRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nVisibleRowIndex);
                if (MlGridView.IsDataRowHandle(nRowHandle))
                {
                    int nIndex = grdCtrl.GetListIndexByRowHandle(nRowHandle);
                    if (nIndex >= 0 && GraphicList.Count - 1 >= nIndex)
                    {
                        TELRIVIA.MLV5.Common.Graphic.Data.Graphic oGraphic = GraphicList[nIndex];
                        // Same name-matching rule as SearchPrevRow, so both directions find the
                        // same set of rows.
                        if (oGraphic != null && oGraphic.Name.IndexOf(sSearchText) >= 0)
                        {
                            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
                            if (oIMlGridView == null)
                            {
                                return false;
                            }
                            oIMlGridView.SetGridFocus(oGraphic);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        #region UI更新系メソッド
        /// <summary>
        /// 右クリックメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // すべてのポップアップ（右クリックメニュー）を閉じる
            dxbManager.CloseAllPopups();
        }
        #endregion

        #region D&Dドラッグ
        /// <summary>
        /// データオブジェクト作成
        /// </summary>
        /// <returns></returns>
        private GraphicDragDrop CreateDataObject()
        {
            // Collects every selected row into a new ArrayOfGraphic, so a multi-row selection is
            // dragged together. It returns null when the view is not a GridViewBase.
            GraphicDragDrop oDragDrop;
            ArrayOfGraphic oGraphicList = new ArrayOfGraphic();

            // グラフィック情報をデータオブジェクトに格納（複数選択を考慮）
            if (!(grdCtrl.View as GridViewBase is GridViewBase))
            {
                return null;
            }

            GridViewBase oView = grdCtrl.View as GridViewBase;
            foreach (TELRIVIA.MLV5.Common.Graphic.Data.Graphic oItem in oView.SelectedRows)
            {
                oGraphicList.Add(oItem);
            }

            // ファイルをオープンしている場合は，ファイルパスを格納
            if (MLDesign.Manager.File.FileType == EnumFileType.Global)
            {
                // When the open file's type is Global, the drag object also carries FilePath;
                // otherwise it holds only the graphic list.
                oDragDrop = new GraphicDragDrop(MLDesign.Manager.File.FilePath, oGraphicList);
            }
            else
            {
                oDragDrop = new GraphicDragDrop(oGraphicList);
            }

            return oDragDrop;
        }
        #endregion

        #region プロパティチェンジ処理
        /// <summary>
        /// 表示タイプを変更する
        /// </summary>
        private void ChangeDisplayType()
        {
            // Detail puts in the TableView resource and shows the preview pane; Icon puts in the
            // CardView resource and collapses the pane. Any other value leaves the current view
            // unchanged. FindResource throws if the named resource is missing from grdCtrl's
            // reach.
            switch (DisplayType)
            {
                case EnumDisplayType.Detail:
                    scrPreview.Visibility = Visibility.Visible;
                    grdCtrl.View = (MlTableView)grdCtrl.FindResource("TableView");
                    break;
                case EnumDisplayType.Icon:
                    scrPreview.Visibility = Visibility.Collapsed;
                    grdCtrl.View = (MlCardView)grdCtrl.FindResource("CardView");
                    break;
            }
        }

        /// <summary>
        /// DisplayType プロパティの値が変更された通知を受ける
        /// </summary>
        /// <param name="o">対象のオブジェクトを表す DependencyObject</param>
        /// <param name="e">変更イベントをレポートするためのイベントデータ</param>
        private static void DisplayTypePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // The static callback receives the changed object and casts it back to the view. Any
            // change to DisplayType, whether from a binding or from the toggle command, therefore
            // swaps the grid view.
            var oControl = o as GraphicInfoView;
            if (oControl == null)
            {
                return;
            }
            // 表示タイプ変更
            oControl.ChangeDisplayType();
        }
        #endregion

        #region イベントハンドラ
        #region グリッド系
        /// <summary>
        /// ソート
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // Both keys start as Number and stay Number when the order is None, the column is
            // null, or the column's Name matches neither case label. Both old and new values are
            // then passed to SortGraphicList together.
            EnumGraphicListSortKey eOldSortedKey = EnumGraphicListSortKey.Number;
            EnumGraphicListSortKey eNewSortedKey = EnumGraphicListSortKey.Number;

            if ((eOldSortOrder != EnumSortOrder.None) && (oOldSortedColumn != null))
            {
                switch (oOldSortedColumn.Name)
                {
                    case "ColNumber":
                        eOldSortedKey = EnumGraphicListSortKey.Number;
                        break;
                    case "colName":
                        eOldSortedKey = EnumGraphicListSortKey.Name;
                        break;
                }
            }
            if ((eNewSortOrder != EnumSortOrder.None) && (oNewSortedColumn != null))
            {
                switch (oNewSortedColumn.Name)
                {
                    case "ColNumber":
                        eNewSortedKey = EnumGraphicListSortKey.Number;
                        break;
                    case "colName":
                        eNewSortedKey = EnumGraphicListSortKey.Name;
                        break;
                }
            }

            // 変更操作管理へ登録
            MLDesign.Manager.Graphic.SortGraphicList(eOldSortOrder, eOldSortedKey, eNewSortOrder, eNewSortedKey);
        }

        /// <summary>
        /// グリッドビュー ダブルクリック処理
        /// </summary>
        /// <remarks>編集コマンドを実行する</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only left-button double-clicks start an edit.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (!(grdCtrl.View is GridViewBase))
            {
                return;
            }

            GridViewBase oView = grdCtrl.View as GridViewBase;
            // Double-clicks on headers, group rows or empty space give no data row handle and are
            // ignored.
            if (!MlGridView.IsDataRowHandle(oView.GetRowHandleByMouseEventArgs(e)))
            {
                return;
            }

            // Executes EditCommand with the view as parameter and the clicked element as target,
            // so it runs through the same command binding as the menu item.
            EditCommand.Execute(sender, oView);
        }

        /// <summary>
        /// フォーカス行変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            // Focus changes raised while the view is being built, before Loaded, are ignored.
            if (!IsLoaded) { return; }
            // 選択アイコンの表示を行う
            ShowSelectedIcon();
        }

        /// <summary>
        /// グリッドビュー（画面内容） マウスお下げ操作処理（MouseLeftButtonDownイベント前に発生イベント）
        /// </summary>
        private void grdView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Arms or disarms the drag. In the table view, a press whose hit test is Stub clears
            // m_bDragStarted and returns. In the card view every press is checked. Other views are
            // ignored.
            GridViewBase oView = null;
            if (grdCtrl.View is TELRIVIA.MLV5.Controls.MlTableView)
            {
                // リストの場合：「行選択」「グリッドビュー」のとき、D&D可能とする
                TELRIVIA.MLV5.Controls.MlTableView tableview = grdCtrl.View as TELRIVIA.MLV5.Controls.MlTableView;
                if (tableview == null)
                { return; }

                TableViewHitInfo info = tableview.CalcHitInfo(e.OriginalSource as DependencyObject);
                if (TableViewHitTest.Stub == info.HitTest)
                {
                    m_bDragStarted = false;
                    return;
                }
                oView = tableview;
            }
            else if (grdCtrl.View is MlCardView)
            {
                // プレビューの場合：D&D可能とする。
                TELRIVIA.MLV5.Controls.MlCardView cardview = grdCtrl.View as TELRIVIA.MLV5.Controls.MlCardView;
                if (cardview == null)
                { return; }

                oView = cardview;
            }
            else
            {
                return;
            }

            if (oView == null)
            { return; }

            // Sets the flag only when the press maps to a row handle other than Int32.MinValue;
            // otherwise the flag keeps its earlier value.
            if (oView.GetRowHandleByMouseEventArgs(e) != Int32.MinValue)
            {
                m_bDragStarted = true;
            }
        }

        /// <summary>
        /// グリッドビュー（画面内容） マウス移動操作
        /// </summary>
        private void grdView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Repeats the view and hit-test checks from the button-down handler, so moving onto a
            // Stub area disarms a drag even after a press armed it.
            GridViewBase oView = null;
            if (grdCtrl.View is TELRIVIA.MLV5.Controls.MlTableView)
            {
                // リストの場合：「行選択」「グリッドビュー」のとき、D&D可能とする
                TELRIVIA.MLV5.Controls.MlTableView tableview = grdCtrl.View as TELRIVIA.MLV5.Controls.MlTableView;
                if (tableview == null)
                { return; }

                TableViewHitInfo info = tableview.CalcHitInfo(e.OriginalSource as DependencyObject);
                if (TableViewHitTest.Stub == info.HitTest)
                {
                    m_bDragStarted = false;
                    return;
                }
                oView = tableview;
            }
            else if (grdCtrl.View is MlCardView)
            {
                // プレビューの場合：D&D可能とする。
                TELRIVIA.MLV5.Controls.MlCardView cardview = grdCtrl.View as TELRIVIA.MLV5.Controls.MlCardView;
                if (cardview == null)
                { return; }

                oView = cardview;
            }
            else
            {
                return;
            }

            // A drag starts only after an earlier press set the flag. There is no distance
            // threshold here, so the first move that passes these checks starts it.
            if (!m_bDragStarted)
            {
                return;
            }

            if (oView == null)
            {
                return;
            }

            // D&Dスタート
            GraphicDragDrop oDragDrop = CreateDataObject();
            // No drag starts when the selection is empty.
            if (oDragDrop.GraphicItemList.Count > 0)
            {
                // DoDragDrop blocks until the drop ends. The flag is then cleared, so another drag
                // needs a new button press.
                DragDrop.DoDragDrop(oView, oDragDrop, DragDropEffects.Copy | DragDropEffects.Move);
            }
            // マウスボタンを上げた
            m_bDragStarted = false;
        }
        #endregion

        #region 表示設定系
        /// <summary>
        /// グラフィック選択番号を変更開始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarItemGroup_Updating(object sender, EventArgs e)
        {
            // 設定情報更新前のグラフィック選択番号を保持する
            m_eOldGraphicGroup = GraphicGroup;
        }

        /// <summary>
        /// グラフィック選択番号を変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarItemGroup_Updated(object sender, EventArgs e)
        {
            // ロード中は直前の情報が反映されているので、変更かけられない。
            if (!IsLoaded) { return; }

            // グラフィック選択番号情報については、ドキュメントオブジェクトの情報が保持すべき設定情報と異なるため、
            // ドキュメントオブジェクトの情報を直接更新する。
            MLDesign.Manager.Graphic.UpdateGraphicGroup(m_eOldGraphicGroup, GraphicGroup);
        }
        #endregion

        #region コマンド発行系
        /// <summary>
        /// 追加実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            TELRIVIA.MLV5.Common.Graphic.Data.Graphic oGraphic;
            // The new graphic returned through out is not used here; the preview is refreshed
            // right after the manager call.
            MLDesign.Manager.Graphic.AddGraphic(out oGraphic);
            // 選択アイコンの表示を行う
            ShowSelectedIcon();
        }

        /// <summary>
        /// 追加実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while the list is below MaxGraphicCount. If that limit were 100, 99
            // graphics would enable Add and 100 would disable it.
            e.CanExecute = false;
            if (GraphicList != null
                && grdCtrl.ItemsSource is ArrayOfGraphic && GraphicList.Count < MLDesign.Manager.Graphic.MaxGraphicCount)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// 編集実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // 選択既定の行を取得
            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
            // Re-checks the CanExecute conditions, because a double-click runs this handler
            // through EditCommand.Execute as well.
            if (oIMlGridView == null)
            {
                return;
            }
            if (!oIMlGridView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            TELRIVIA.MLV5.Common.Graphic.Data.Graphic oGraphic;
            object targetrow;
            // Edits only when GetSelectedItem succeeds and yields a Graphic; the updated graphic
            // returned through out is not used here.
            if (oIMlGridView.GetSelectedItem(out targetrow) && targetrow != null)
            {
                if (null == (targetrow as TELRIVIA.MLV5.Common.Graphic.Data.Graphic))
                {
                    return;
                }
                MLDesign.Manager.Graphic.UpdateGraphic(targetrow as TELRIVIA.MLV5.Common.Graphic.Data.Graphic, out oGraphic);
            }

        }

        /// <summary>
        /// 編集実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when a graphic list is shown and IsEqualSelectedRowFocusedRow holds,
            // the same test the Executed handler repeats.
            e.CanExecute = false;

            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
            if (oIMlGridView == null) { return; }

            if (GraphicList == null || !(grdCtrl.ItemsSource is ArrayOfGraphic))
            {
                return;
            }
            // 選択中の行を取得
            if (!oIMlGridView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 削除実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // 選択行を取得
            List<TELRIVIA.MLV5.Common.Graphic.Data.Graphic> oList = GetSelectedGraphics();

            // Passes every selected graphic, in SelectedRows order, to the manager in one call, so
            // a multi-row selection is removed as one request.
            MLDesign.Manager.Graphic.RemoveGraphic(oList);
        }

        /// <summary>
        /// 削除実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Enabled only with a shown list and a selected data row, as reported by
            // IsSelectedDataRow(false).
            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
            if (oIMlGridView == null) { return; }


            if (GraphicList == null || !(grdCtrl.ItemsSource is ArrayOfGraphic))
            {
                return;
            }
            // 選択中の行を取得
            if (!oIMlGridView.IsSelectedDataRow(false))
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// インポート実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // Import runs entirely in the manager; this view refreshes through Refresh or a new
            // GraphicList.
            MLDesign.Manager.Graphic.ImportGraphic();
        }

        /// <summary>
        /// インポート実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Import needs HasGraphics, a loaded list and room below MaxGraphicCount. A list
            // already at the limit keeps the command disabled.
            if (!MLDesign.Manager.Graphic.HasGraphics)
            {
                return;
            }

            if (GraphicList == null)
            {
                return;
            }

            if (GraphicList.Count >= MLDesign.Manager.Graphic.MaxGraphicCount)
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// エクスポート実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // Export is handed to the manager with no arguments.
            MLDesign.Manager.Graphic.ExportGraphic();
        }

        /// <summary>
        /// エクスポート実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Export needs at least one graphic in the shown list.
            if (GraphicList != null
                && grdCtrl.ItemsSource is ArrayOfGraphic && GraphicList.Count != 0)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// 番号設定実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetNumberCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // Number setting is handed to the manager with no arguments.
            MLDesign.Manager.Graphic.SetGraphicNumber();
        }

        /// <summary>
        /// 番号設定実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetNumberCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Enabled only when the list holds at least one graphic.
            if (GraphicList == null || GraphicList.Count < 1)
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 表示タイプ切り替え実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayTypeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // Flips between Detail and Icon. Setting DisplayType fires DisplayTypePropertyChanged,
            // which swaps the grid view. An enum value outside these two throws
            // InvalidOperationException.
            switch (DisplayType)
            {
                case EnumDisplayType.Detail:
                    DisplayType = EnumDisplayType.Icon;
                    break;
                case EnumDisplayType.Icon:
                    DisplayType = EnumDisplayType.Detail;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 表示タイプ切り替え実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayTypeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Enabled whenever a list is loaded, even an empty one.
            if (GraphicList == null)
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 検索実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // Moves keyboard focus into the search editor of the first link; CanExecute has
            // already confirmed that Links[0] is a BarEditItemLink.
            BarEditItemLink link = BarItemSearch.Links[0] as BarEditItemLink;
            link.Editor.Focus();
        }

        /// <summary>
        /// 検索実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Enabled only when the search item has at least one link and the first one is an edit
            // link.
            if (BarItemSearch.Links != null && BarItemSearch.Links.Count > 0
                && BarItemSearch.Links[0] is BarEditItemLink)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// 前へ実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // グリッドがオブジェクト選択インタフェースで形成されている場合
            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
            // Search moves focus through IMlGridView.SetGridFocus, so without that interface
            // nothing happens and no message is shown.
            if (oIMlGridView == null) { return; }


            // EditValue is non-null here, because SearchPrevCommandCanExecute requires it.
            string sSearchText = BarItemSearch.EditValue.ToString();
            // With no focused data row, the whole grid is scanned from the last visible row up to
            // row 0.
            if (!MlGridView.IsDataRowHandle(oIMlGridView.GetFocusedRowHandle()))
            {
                // 検索開始
                if (SearchPrevRow(grdCtrl.VisibleRowCount - 1, 0, sSearchText))
                {
                    return;
                }
            }
            else
            {
                // Wraps around: with 5 visible rows and focus on row 2, the first pass checks rows
                // 1 and 0, the second checks 4, 3 and 2. The focused row is tried last, so it is
                // found again only when no other row matches.
                int nVisibleRowIndex = grdCtrl.GetRowVisibleIndexByHandle(oIMlGridView.GetFocusedRowHandle());
                // 現在のフォーカス位置の１行前を検索開始
                if (SearchPrevRow(nVisibleRowIndex - 1, 0, sSearchText))
                {
                    return;
                }

                // 末尾から検索し、現在のフォーカス位置まで検索開始
                if (SearchPrevRow(grdCtrl.VisibleRowCount - 1, nVisibleRowIndex, sSearchText))
                {
                    return;
                }
            }

            // Shown only when every pass failed, using the not-found message key.
            MessageBoxBase.ShowWarnningLevelMessage(
                GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound)
                ,
                MessageBoxButton.OK
                ,
                null
                ,
                "#AppName#"
                );
        }


        /// <summary>
        /// 前へ実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Needs a non-empty list and some search text; assigning GraphicList clears the text
            // and so disables this.
            if (GraphicList != null
                && grdCtrl.ItemsSource is ArrayOfGraphic && GraphicList.Count != 0
                && BarItemSearch.EditValue != null)
            {
                e.CanExecute = true;
            }
        }


        /// <summary>
        /// 次へ実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // グリッドがオブジェクト選択インタフェースで形成されている場合
            IMlGridView oIMlGridView = grdCtrl.View as IMlGridView;
            // As with Prev, a view without IMlGridView makes the command do nothing.
            if (oIMlGridView == null) { return; }


            string sSearchText = BarItemSearch.EditValue.ToString();
            // With no focused data row, the scan runs from row 0 to the last visible row.
            if (!MlGridView.IsDataRowHandle(oIMlGridView.GetFocusedRowHandle()))
            {
                // 検索開始
                if (SearchNextRow(0, grdCtrl.VisibleRowCount - 1, sSearchText))
                {
                    return;
                }
            }
            else
            {
                // フォーカスされているGraphicを検索対象家から外す
                int nVisibleRowIndex = grdCtrl.GetRowVisibleIndexByHandle(oIMlGridView.GetFocusedRowHandle());
                // 現在のフォーカス位置の１行先を検索開始
                if (SearchNextRow(nVisibleRowIndex + 1, grdCtrl.VisibleRowCount - 1, sSearchText))
                {
                    // With 5 visible rows and focus on row 2, this first pass checks rows 3 and 4.
                    return;
                }

                // 先頭から検索を行う。
                if (SearchNextRow(0, nVisibleRowIndex, sSearchText))
                {
                    // The wrap-around pass checks rows 0 to 2, so the focused row is tried last
                    // and is found again only when no other row matches.
                    return;
                }
            }

            // Same warning as the Prev search, raised after all passes fail.
            MessageBoxBase.ShowWarnningLevelMessage(
                GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound)
                ,
                MessageBoxButton.OK
                ,
                null
                ,
                "#AppName#"
                );
        }

        /// <summary>
        /// 次へ実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Same conditions as SearchPrevCommandCanExecute, so Prev and Next are enabled and
            // disabled together.
            if (GraphicList != null
                && grdCtrl.ItemsSource is ArrayOfGraphic && GraphicList.Count != 0
                && BarItemSearch.EditValue != null)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// ヘルプ実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 右クリックメニューを閉じる
            CloseContextMenu();

            // Opens help with the topic key for the graphic list.
            MLDesign.Manager.App.ShowHelp("MLDesign_List_Graphic");
        }

        /// <summary>
        /// ヘルプ実行可能かどうかを判定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available, whatever the list state.
            e.CanExecute = true;
        }
        #endregion
        #endregion
    }
}
