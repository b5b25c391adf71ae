using DevExpress.Utils.Localization;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.MLWatchUILibrary.String;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    ///		MLTableView.xaml の相互作用ロジック
    /// </summary>
    public partial class MlTableView : TableView, IMlGridView
    {
        #region　Member
        /// <summary>
        /// ソート要求
        /// </summary>
        /// <param name="eOldSortOrder">現在のソート順序</param>
        /// <param name="oOldSortedColumn">現在ソートされている列</param>
        /// <param name="eNewSortOrder">要求されたソート順序</param>
        /// <param name="oNewSortedColumn">ソートする列</param>
        public delegate void RequestSortEventHandler(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn,
                                                     EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn);

        /// <summary>
        /// Raised by NotifyRequestSort only after the MlSortOrder markers have been moved. It
        /// passes the previous order and column (None and null when nothing was marked) and the new
        /// ones. The view never reorders rows itself, so a subscriber has to sort the data. Whether
        /// a handler is attached also matters: the header-click path, MlSort and the custom
        /// column-menu items are only active while at least one handler exists.
        /// </summary>
        public event RequestSortEventHandler RequestSort; // ISO対応ソート成功イベント

        /// <summary>
        /// Column whose header menu was last opened with the custom sort items shown.
        /// RaiseShowGridMenu sets it, and BarSortAsc_ItemClick and BarSortDec_ItemClick act on it,
        /// since their own event arguments carry no column.
        /// </summary>
        private MlGridColumn m_oColumnMenuOpendColumn; // メニューを開いた列
        /// <summary>
        /// True from the moment MlTableView_Loaded hooks the Grid events until Grid_Unloaded
        /// removes them. It keeps a repeated Loaded from attaching the handlers a second time,
        /// which would clear markers and initialise focus twice per source change.
        /// </summary>
        private bool m_bIsRegisterdItemsSourceChangedEvent = false; // 【一時対策】ItemsSouceChangedイベント登録したかのフラグ
        #endregion End of Member

        #region DependencyProperty

        /// <summary>
        /// Registered in the static constructor with default true. It is read on Loaded and on
        /// every ItemsSourceChanged to decide whether InitializeFocus runs automatically.
        /// </summary>
        public static readonly DependencyProperty AllowInitializeFocusProperty;

        #endregion End of DependencyProperty

        #region Constructor
        /// <summary>
        /// ライブラリコンストラクタ
        /// </summary>
        public MlTableView()
        {
            // InitializeComponent runs first because it creates the BarSortAsc and BarSortDec
            // items whose Content is replaced at the end of this constructor.
            InitializeComponent();
            // Adds removal actions for the built-in column menu entries, so the stock sort, group,
            // filter and fixed-column items do not appear next to the custom sort items.
            RemoveDefaultColumnContextMenu();   // 標準のコンテキストメニュー削除

            // プロパティ非表示のためSetterを無効化
            AllowColumnFiltering = false;               // 列フィルタ（列ヘッダーオートフィルタ）の利用を制御させる
            AllowDateTimeGroupIntervalMenu = false;     // グループ化のグループ間隔オプションの表示を制御させる
            // AllowFilterEditor is hidden below by a bool property, so the DefaultBoolean base
            // property is set directly here. The neighbouring lines go through the private setters
            // of the hiding properties, which ignore the assigned value and write false to the
            // base.
            base.AllowFilterEditor = DevExpress.Utils.DefaultBoolean.False;      // フィルタ編集メニューを制御させる
            AllowGrouping = false;                      // グループ化を制御させる
            AllowMoveColumnToDropArea = false;          // グループ化パネルのドラッグ操作を制御
            // With base sorting disabled, clicking a header does not sort the rows in the grid;
            // ordering comes only from the RequestSort subscriber.
            AllowSorting = false;                       // ソートを制御させる
            ShowGroupedColumns = false;                 // グループ化された列を明示的に表示するかどうか
            ShowGroupPanel = false;                     // グループ化パネルの表示
            // 標準機能利用時のみ
            ShowFilterPanelMode = DevExpress.Xpf.Grid.ShowFilterPanelMode.Never;    // 列フィルターパネルにボタンが表示されるかどうか
            ShowColumnHeaders = true;                   // 列整列ボタンの表示を制御
            AllowColumnMoving = false;                  // 列の入れ替え
            ClipboardCopyAllowed = false;               // 行のコピー
            ClipboardCopyWithHeaders = false;           // コピー時にヘッダーをコピー
            ShowSearchPanelMode = ShowSearchPanelMode.Hidden;   // 表示領域上部にできる検索パネルの表示制御 
            UseLightweightTemplates = DevExpress.Xpf.Grid.UseLightweightTemplates.None;    // 仮想化の有無

            #region 標準右クリック文言変更
            // 拡張した文言をXamlに設定できない？ので下記で書いています
            BarSortAsc.Content = Resource.MLTableViewMenuSortAscContent;
            // Both custom menu items take localised text from the string resources; the standard
            // best-fit texts are changed separately through CustomDXGridLocalizer.
            BarSortDec.Content = Resource.MLTableViewMenuSortDecContent;
            #endregion
        }

        /// <summary>
        /// Runs once for the type, before the first instance is used.
        /// XtraLocalizer&lt;GridControlStringId&gt;.Active is static, so the replaced best-fit
        /// texts apply to every DevExpress grid in the process, not only to this view.
        /// </summary>
        static MlTableView()
        {
            // Default true means a page that leaves the property alone gets automatic focus
            // initialisation on load and on each data source change.
            AllowInitializeFocusProperty =
                DependencyProperty.Register("AllowInitializeFocus", typeof(bool), typeof(MlTableView),
                new PropertyMetadata(true));

            #region 標準右クリック文言変更_Localizer
            //Localizer変更して右メニューの標準文言を変更する
            XtraLocalizer<DevExpress.Xpf.Grid.GridControlStringId>.Active = new CustomDXGridLocalizer();
            #endregion
        }

        #endregion End of Constructor

        #region Proterty
        /// <summary>
        /// Each hiding property here always reports false, and its private setter ignores the value
        /// and forces the base property to false. Hiding only applies to code typed as MlTableView;
        /// code holding a TableView reference still reaches the base members.
        /// </summary>
        new public bool AllowColumnFiltering { get {return false;} private set {base.AllowColumnFiltering = false;} }
        new public bool AllowDateTimeGroupIntervalMenu { get {return false;} private set {base.AllowDateTimeGroupIntervalMenu = false;} }
        /// <summary>
        /// Reports bool instead of the base DefaultBoolean; its setter writes DefaultBoolean.False.
        /// </summary>
        new public bool AllowFilterEditor { get { return false; } private set { base.AllowFilterEditor = DevExpress.Utils.DefaultBoolean.False; } }
        new public bool AllowGrouping { get {return false;} private set{base.AllowGrouping = false;} }
        new public bool AllowMoveColumnToDropArea { get {return false;} private set {base.AllowMoveColumnToDropArea = false;} }
        new public bool AllowSorting { get {return false;} private set {base.AllowSorting = false;} }
        new public bool ShowGroupedColumns { get {return false;} private set{base.ShowGroupedColumns = false;} }
        new public bool ShowGroupPanel { get {return false;} private set {base.ShowGroupPanel = false;} }

        /// <summary>
        /// 初回起動時の情報取得を自動で行うかの指定フラグ
        /// trueで自動でフォーカス初期化,swtichオン、falseは未処理
        /// TextInputBoxDisplayTImingをSelectedRow設定の場合、switch移管時
        /// Gridのフォーカス初期化処理を実施出来ていないため、falseにして
        /// 各Pageで個別に初期化し制御するためのフラグです
        /// </summary>
        public bool AllowInitializeFocus
        {
            // Backed by the dependency property, so it can be bound or styled. The value is read
            // at event time, so a change after load affects later ItemsSourceChanged handling.
            get { return (bool)GetValue(AllowInitializeFocusProperty); }
            set { this.SetValue(AllowInitializeFocusProperty, value); }
        }

        /// <summary>
        /// ISO対応ソートメニュー実行可否
        /// </summary>
        private bool CanExecuteMlSort
        {
            // True only when ItemsSource is a generic IList, as judged by
            // MlGridView.IsGenericsIList, that has at least one element and is not a list whose
            // single element is null. Example: [null] gives false, [null, a] gives true, and an
            // empty list or a non-list source gives false.
            get
            {
                IList oSource = null;

                if (null != Grid.ItemsSource && MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
                {
                    oSource = (IList)Grid.ItemsSource;

                    if (oSource != null && 0 < oSource.Count)
                    {
                                // 空行ならば不成立（明示的な要素の削除によって空行要素が残っているため
                        if (oSource.Contains(null) && 1 == oSource.Count)
                        {
                            return false;
                        }

                        return true;
                    }
                }

                return false;
            }
        }

        #endregion End of Proterty

        #region Method

        /// <summary>
        /// 指定したデータの挿入
        /// 新規行の入力方式と挿入した際のフォーカスをさせる行に関しては
        /// 添付するマトリックスを参照してください
        /// マトリックスにない入力方式と挿入時にフォーカスする行情報を取得した場合は開発漏れですので
        /// 気付いた人は開発者に連絡してください
        /// </summary>
        /// <param name="eNewRowType">          新規行の入力方式（TextInput,DialogInput,None）</param>
        /// <param name="eInsertRowTrigger">    挿入した際にScanLogに記録される際の入力メソッド（Paste,Add,Insert,TextInput）</param>
        /// <param name="oInsertItems">          新規行に挿入したいデータの配列</param>
        public bool InsertRow(EnumNewRowType eNewRowType, EnumInsertRowTrigger eInsertRowTrigger, IList oInsertItems)
        {
            // ItemsSource is dereferenced without a null check, so a source must be assigned
            // before calling. A source that is not a generic IList returns false before anything
            // changes.
            IList oSource = null;

            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return false;
            }

            oSource = (IList)Grid.ItemsSource;

            // 選択されている行数チェック
            if (IsMultiRowSelected())
            {
                // Inserts are placed relative to one focused row, so they are refused while two or
                // more rows are selected.
                return false;
            }

            // 現在のフォーカス行の保持
            int nFocusedRowHandle = 0;
            object oFocusedRowBeforeInsert;
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRowBeforeInsert))
            {
                // Only an empty source may continue without a focused row; with rows present and
                // no focus, the insert is abandoned.
                if (0 != oSource.Count) { return false; }
                // A handle of -1 makes GetRowPositionOnInsert classify the focus as None. The None
                // row of the tables only offers Top or no insert position.
                nFocusedRowHandle = -1;
            }

            // Gridに対して挿入する行の位置、挿入した際にフォーカスさせる行の取得
            EnumInsertPosition eInsertPosition = EnumInsertPosition.UnderFocusedRow ;
            EnumFocusedRowAfterInsert eFocusedRowAfterInsert = EnumFocusedRowAfterInsert.FocusedRow;
            // Both outputs come from the same cell of the two lookup tables. False means the
            // combination is not offered, and nothing has been changed yet.
            if (false == GetRowPositionOnInsert(eNewRowType, eInsertRowTrigger, nFocusedRowHandle, out eInsertPosition, out eFocusedRowAfterInsert))
            {
                return false;
            }

            // データソースに対して要素を挿入するIndex値の取得
            int nInsertIndexOfDataSource = 0;
            // Turns the chosen position into a list index of the data source. Indices outside
            // 0..Count are rejected here, before any insert.
            if (false == GetInsertIndexOfDataSource(nFocusedRowHandle, eInsertPosition, oSource, out nInsertIndexOfDataSource))
            {
                return false;
            }

            // 挿入する行を指定
            if (null == oInsertItems || 0 == oInsertItems.Count) { return false; }

            // The list edits are bracketed by BeginDataUpdate and EndDataUpdate, so the grid
            // refreshes once after all items are in instead of once per Insert.
            this.ViewInfo.Grid.BeginDataUpdate();

            for (int i = 0; i < oInsertItems.Count; i++)
            {
                // Items go in at consecutive indices and keep their order. Example: start index 2
                // with items A, B, C puts A at 2, B at 3 and C at 4, and the element previously at
                // 2 moves to 5.
                oSource.Insert(nInsertIndexOfDataSource + i, oInsertItems[i]);
            }

            this.ViewInfo.Grid.EndDataUpdate();


            // 挿入後にフォーカスさせる行
            if (false == SetFocusToRowAfterInsert(eFocusedRowAfterInsert, oFocusedRowBeforeInsert, oInsertItems[oInsertItems.Count - 1]))
            {
                // A false result here still leaves the new items in the source; it only reports
                // that focus could not be placed. The last inserted item is the target when the
                // table asks for BottomInsertedRows.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Single-item counterpart of the list overload. It runs the same checks and table lookups
        /// in the same order, makes one Insert at the computed index, and uses the item itself as
        /// the BottomInsertedRows focus target.
        /// </summary>
        public bool InsertRow(EnumNewRowType eNewRowType, EnumInsertRowTrigger eInsertRowTrigger, object oInsertItem)
        {
            IList oSource = null;

            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return false;
            }

            oSource = (IList)Grid.ItemsSource;

            // 選択されている行数チェック
            if (IsMultiRowSelected())
            {
                return false;
            }

            // 現在のフォーカス行の保持
            int nFocusedRowHandle = 0;
            object oFocusedRowBeforeInsert;
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRowBeforeInsert))
            {
                if (0 != oSource.Count) { return false; }
                nFocusedRowHandle = -1;
            }

            // Gridに対して挿入する行の位置、挿入した際にフォーカスさせる行の取得
            EnumInsertPosition eInsertPosition = EnumInsertPosition.UnderFocusedRow;
            EnumFocusedRowAfterInsert eFocusedRowAfterInsert = EnumFocusedRowAfterInsert.FocusedRow;
            if (false == GetRowPositionOnInsert(eNewRowType, eInsertRowTrigger, nFocusedRowHandle, out eInsertPosition, out eFocusedRowAfterInsert))
            {
                return false;
            }

            // データソースに対して要素を挿入するIndex値の取得
            int nInsertIndexOfDataSource = 0;
            if (false == GetInsertIndexOfDataSource(nFocusedRowHandle, eInsertPosition, oSource, out nInsertIndexOfDataSource))
            {
                return false;
            }

            // 挿入する行を指定
            if (null == oInsertItem) { return false; }


            this.ViewInfo.Grid.BeginDataUpdate();
            // A null item was refused above, so this method never adds a null element to the
            // source.
            oSource.Insert(nInsertIndexOfDataSource, oInsertItem);
            this.ViewInfo.Grid.EndDataUpdate();

            // 挿入後にフォーカスさせる行
            if (false == SetFocusToRowAfterInsert(eFocusedRowAfterInsert, oFocusedRowBeforeInsert, oInsertItem))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 指定した行の削除
        /// </summary>
        /// <param name="oDeleteItems">削除する行</param>
        public bool DeleteRow(IList oDeleteItems)
        {
            // Removes every item of oDeleteItems from ItemsSource. It then focuses the first row
            // at or below the old focus that was not deleted, or, if there is none, the last
            // remaining visible row.
            IList oSource = null;

            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return false;
            }

            oSource = (IList)Grid.ItemsSource;

            // 削除する行の存在チェック
            if (false == IsExistRequestItem(oDeleteItems, oSource))
            {
                // Every requested item must exist in the source, and one missing item cancels the
                // whole delete. An empty list passes this check, removes nothing and still runs
                // the refocus steps.
                return false;
            }

            // 現在のフォーカス行の保持
            int nFocusedRowHandle = 0;
            object oFocusedRowBeforeInsert;
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRowBeforeInsert))
            {
                // Deletion needs a focused row even though the rows are given explicitly, because
                // the next focus row is searched downward from it.
                return false;
            }

            // 削除後にフォーカスさせる行の取得
            object oFocusedRowAfterDelete = null;
            // The next focus row is chosen before removal, while row handles still describe the
            // current rows. It is held as an item reference, so it still identifies the same row
            // after the list shrinks.
            if (false == GetFocusedRowAfterDelete(nFocusedRowHandle, oDeleteItems, out oFocusedRowAfterDelete))
            {
                return false;
            }


            // 削除する行を指定
            if (null == oDeleteItems) { return false; }


            this.ViewInfo.Grid.BeginDataUpdate();
            
            foreach (object item in oDeleteItems)
            {
                // Each item is removed by equality through IList.Remove, which takes out its first
                // occurrence in the source.
                oSource.Remove(item);
            }

            this.ViewInfo.Grid.EndDataUpdate();

            // 削除後にフォーカスさせる行
            if (null != oFocusedRowAfterDelete)
            {
                // The surviving row found earlier is refocused by item, because its row handle has
                // shifted after removal.
                if (false == SetGridFocus(oFocusedRowAfterDelete)) { return false; }
            }
            else if (0 < Grid.VisibleRowCount)
            {
                // 末尾行を取得出来なければ末尾にフォーカスをあてる
                var oBottom = Grid.GetRow(Grid.VisibleRowCount - 1);
                // Reached when every row from the old focus down was deleted. Example: rows A, B,
                // C with focus on B, deleting B and C, leaves A as the last visible row, and A
                // gets focus.
                if (false == SetGridFocus(oBottom)) { return false; }
            }

            return true;
        }

        /// <summary>
        /// 指定した行の削除(DeleteRowのオーバーロード)
        /// </summary>
        /// <param name="oDeleteItem">削除する行</param>
        public bool DeleteRow(object oDeleteItem)
        {
            // Single-item delete. Unlike the list overload, it does not first check that the item
            // is in the source; otherwise it uses the same order: read focus, pick the next row,
            // remove, refocus.
            IList oSource = null;

            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return false;
            }

            oSource = (IList)Grid.ItemsSource;

            // 現在のフォーカス行の保持
            int nFocusedRowHandle = 0;
            object oFocusedRowBeforeInsert;
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRowBeforeInsert))
            {
                return false;
            }

            // 削除後にフォーカスさせる行の取得
            object oFocusedRowAfterDelete = null;
            if (false == GetFocusedRowAfterDelete(nFocusedRowHandle, oDeleteItem, out oFocusedRowAfterDelete))
            {
                return false;
            }


            // 削除する行を指定
            if (null == oDeleteItem) { return false; }

            this.ViewInfo.Grid.BeginDataUpdate();
            oSource.Remove(oDeleteItem);
            this.ViewInfo.Grid.EndDataUpdate();

            // 削除後にフォーカスさせる行
            if (null != oFocusedRowAfterDelete)
            {
                if (false == SetGridFocus(oFocusedRowAfterDelete)) { return false; }
            }
            else if (0 < Grid.VisibleRowCount)
            {
                // 末尾行を取得出来なければ末尾にフォーカスをあてる
                var oBottom = Grid.GetRow(Grid.VisibleRowCount - 1);
                if (false == SetGridFocus(oBottom)) { return false; }
            }

            return true; 
        }

        /// <summary>
        /// 指定した行へフォーカスを移す
        /// </summary>
        /// <param name="FocusedItem">フォーカスしたい行</param>
        public bool SetGridFocus(object FocusedItem)
        {
            // Delegates to the shared MlGridView helper with this view. The insert and delete
            // paths rely on its bool result to report that focus could not be placed.
            return MlGridView.SetGridFocus(this, FocusedItem);
        }

        /// <summary>
        /// 現在のフォーカス行、行ハンドラ取得
        /// </summary>
        /// <param name="RowHandle">行ハンドラの戻し値</param>
        /// <param name="FocusedItem">
        /// 成功 フォーカス行取得
        /// 失敗 フォーカス行取得出来ていない
        /// </param>
        public bool GetFocusedItem(out int RowHandle, out object FocusedItem)
        {
            // The out values come from the MlGridView helper. Callers here treat false as 'no
            // focused row', and each operation decides whether it can continue without one.
            return MlGridView.GetFocusedItem(this, out RowHandle, out FocusedItem);
        }

        /// <summary>
        /// 現在の選択行取得
        /// </summary>
        /// <param name="SelectedItem">戻し値 選択行</param>
        /// <returns>成功・失敗</returns>
        public bool GetSelectedItem(out object SelectedItem)
        {
            // Delegates to the MlGridView helper with this view; the out value and result come
            // from there.
            return MlGridView.GetSelectedItem(this, out SelectedItem);
        }

        /// <summary>
        /// ヘッダ表示（ISO", "▲）をUIに反映するソート要求
        /// </summary>
        /// <param name="eRequestOrder">ソート順序</param>
        /// <param name="RequestColumn">ソートの起点となる列</param>
        /// <returns>
        /// 成功 ソート成功(ソートイベントの実行メソッドがnullでなくDBソート実行後）
        /// 失敗 ソート失敗
        /// </returns>
        public EnumResult MlSort(EnumSortOrder eRequestOrder, MlGridColumn RequestColumn)
        {
            // Counterpart of a header click that can be called from code; the caller gives the
            // order instead of cycling it. Error is returned when no RequestSort handler is
            // attached, when None is requested, or when more than one column already carries a
            // marker. It does not check the column's AllowMlSorting or CanExecuteMlSort.
            EnumSortOrder eOldSortOrder = EnumSortOrder.None;
            MlGridColumn oOldSortedColumn = null;

            // 列順序交換が成功したらソートイベント実行
            if (null != RequestSort && EnumSortOrder.None != eRequestOrder)
            {
                // 現在のソされている列取得
                if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out oOldSortedColumn))
                {
                    // 列ソートイベント実行
                    if (true == ExchangeMlSortOrderProperty(eRequestOrder, RequestColumn))
                    {
                        // The old order and column are read before ExchangeMlSortOrderProperty
                        // overwrites the markers, so the handler receives both states.
                        NotifyRequestSort(eOldSortOrder, oOldSortedColumn, eRequestOrder, RequestColumn);
                        return EnumResult.OK;
                    }
                }
            }

            return EnumResult.Error;
        }

        /// <summary>
        /// グリッドビューの列に適用されているソートの順序、ソートされている列を取得
        /// </summary>
        /// <param name="eSortOrder">④現在のソート順</param>
        /// <param name="oSortedColumn">④現在ソートされている列</param>
        /// <returns>成功・失敗</returns>
        public EnumResult GetSortedColumn(out EnumSortOrder eSortOrder, out MlGridColumn oSortedColumn)
        {
            // Outputs default to None and null. Callers get these when no column is marked and
            // also when Error is returned.
            eSortOrder = EnumSortOrder.None;
            oSortedColumn = null;

            // 表示中の列及びプロパティ取得
            List<MlGridColumn> oSortedColumns = new List<MlGridColumn>();
            // Only visible columns are examined, and the is test also accepts classes derived from
            // MlGridColumn. A hidden column keeps its marker without being counted.
            foreach (GridColumn column in VisibleColumns)
            {
                if (column is MlGridColumn &&
                    EnumSortOrder.None != ((MlGridColumn)column).MlSortOrder)
                {
                    oSortedColumns.Add((MlGridColumn)column);
                }
            }

            // 表示し始めはソート行がなくても良い
            if (0 == oSortedColumns.Count)
            {
                // Having no marker at all is valid, for example right after a data source change
                // has cleared them.
                return EnumResult.OK;
            }
            else if (1 == oSortedColumns.Count)
            {
                if (EnumSortOrder.None != oSortedColumns[0].MlSortOrder)
                {
                    oSortedColumn = oSortedColumns[0];
                    eSortOrder = oSortedColumns[0].MlSortOrder;
                }
                return EnumResult.OK;
            }

            // ソート行が複数以上あるのはおかしい
            return EnumResult.Error;
        }

        // ISO対応ソートシンボル全消去
        public void AllClearMlSortSymbol()
        {
            // Visits only visible columns and matches the exact type MlGridColumn, so derived
            // column types and hidden columns keep their MlSortOrder.
            foreach (GridColumn column in VisibleColumns)
            {
                if (typeof(MlGridColumn) == column.GetType())
                {
                    (column as MlGridColumn).MlSortOrder = EnumSortOrder.None;
                }
            }
        }

        /// <summary>
        /// グリッドのフォーカス初期化
        /// 09_回数券印刷指示における初回起動時の
        /// 各ページで個別にフォーカス制御するために
        /// 共通メソッドの表記を修正
        /// </summary>
        public void InitializeFocus()
        {
            // Called on Loaded and on each data source change when AllowInitializeFocus is true;
            // pages that set it to false call this themselves.
            MlGridView.InitializeFocus(this);
        }

        public bool IsEqualSelectedRowFocusedRow()
        {
            // Delegates the comparison of selected and focused row to the MlGridView helper.
            return MlGridView.IsEqualSelectedRowFocusedRow(this);
        }

        /// <summary>
        /// 選択されている行がデータソースにデータを持つ行かの判定
        /// 選択されたデータソースがnullのとき（空行以外を削除したとき）、返却値はデフォルトfalse
        /// オプション引数をtrueで渡した場合と返却値はデフォルトtrue
        /// </summary>
        /// <param name="IsNullRowValid">trueでnull行の選択状態をvalidとし、trueを返す</param>
        /// <returns>選択行状態</returns>
        public bool IsSelectedDataRow(bool IsNullRowValid = false)
        {
            // IsNullRowValid is passed through unchanged; the decision is made in the MlGridView
            // helper.
            return MlGridView.IsSelectedDataRow(this, IsNullRowValid);
        }

        public int GetFocusedRowHandle()
        {
            // Delegates to the MlGridView helper; the insert and delete paths here read the handle
            // through GetFocusedItem instead.
            return MlGridView.GetFocusedRowHandle(this);
        }

        #region 共通化準備/共通化済み関数
        /// <summary>
        /// 行選択の判定
        /// </summary>
        /// <returns>
        /// True 複数行選択
        /// False 以外
        /// </returns>
        private bool IsMultiRowSelected()
        {
            // A null list, or a count of 0 or 1, counts as a single selection. Example: 1 selected
            // row returns false, 2 return true.
            IList SelectedRows = base.SelectedRows;
            if (null == SelectedRows || 2 > SelectedRows.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 要求された行と末尾行が同じかの判定
        /// </summary>
        /// <param name="oRequestItems">判定する行</param>
        /// <returns>
        /// True フォーカス行=末尾行
        /// False フォーカス行≠末尾行
        /// </returns>
        private bool IsRequestBottomRow(IList oRequestItems)
        {
            // AddNewCore等追加後のため、VisibleRowCount-1とは完全に一致しない可能性あり
            int nRowHandle = Grid.GetRowHandleByVisibleIndex(Grid.VisibleRowCount - 1);
            // The bottom row is found by mapping the last visible index to a row handle and then
            // fetching that handle's item, instead of using VisibleRowCount - 1 as a handle.
            object oBottom = Grid.GetRow(nRowHandle);

            if (oRequestItems.Contains(oBottom))
            {
                return true;
            }
            return false;
        }
        // 各種引数のシグネチャ違いのオーバーロード
        private bool IsRequestBottomRow(object oRequestItem)
        {
            // AddNewCore等追加後のため、VisibleRowCount-1とは完全に一致しない可能性あり
            int nRowHandle = Grid.GetRowHandleByVisibleIndex(Grid.VisibleRowCount - 1);
            object oBottom = Grid.GetRow(nRowHandle);

            // The comparison calls Equals on oRequestItem, so the item passed in must not be null.
            if (oRequestItem.Equals(oBottom))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 削除する行がデータソースに存在するかの確認
        /// </summary>
        /// <returns>
        /// True 存在する
        /// False 存在しない
        /// </returns>
        private bool IsExistRequestItem(IList oRequestItems, IList oGridDataSource)
        {
            // Every requested item must be contained in the source; the first missing one ends the
            // check with false. An empty request list returns true.
            for (int i = 0; i < oRequestItems.Count; i++)
            {
                if (false == oGridDataSource.Contains(oRequestItems[i]))
                {
                    return false;
                }
            }

            return true;
        }
        // 各種引数のシグネチャ違いのオーバーロード
        private bool IsExistRequestItem(object oRequestItem, IList oGridData)
        {
            // Single-item form of the containment check against the source.
            if (false == oGridData.Contains(oRequestItem))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フォーカス行の位置と入力方式から、挿入する行の位置と挿入後にフォーカスさせる行を取得
        /// </summary>
        /// <param name="eNewRowType">新規行の入力方式</param>
        /// <param name="eInsertRowTrigger">挿入の契機</param>
        /// <param name="nFocusedRowHandle">現在のフォーカス行ハンドル</param>
        /// <param name="eInsertPosition">挿入する行の位置</param>
        /// <param name="eFocusedRowAfterInsert">挿入後にフォーカスさせる行</param>
        /// <returns>成功・失敗</returns>
        private bool GetRowPositionOnInsert(EnumNewRowType eNewRowType, EnumInsertRowTrigger eInsertRowTrigger, int nFocusedRowHandle,
                                            out EnumInsertPosition eInsertPosition, out EnumFocusedRowAfterInsert eFocusedRowAfterInsert)
        {
            // Both out parameters are assigned first because every return path, including the
            // early false returns, must leave them set.
            eInsertPosition = EnumInsertPosition.UnderFocusedRow;
            eFocusedRowAfterInsert = EnumFocusedRowAfterInsert.FocusedRow;

            // 挿入前のフォーカス行の位置判定
            EnumFocusedRowBeforeInsert eFocusedRowBeforeInsert;
            // Classifies the focus into a table row. A negative handle or an empty grid is None
            // (3); handle 0 in a grid of two or more rows is Top (0); the last index is Bottom
            // (2), which also covers handle 0 when there is only one row; anything else is Middle
            // (1). The handle is compared with visible row counts, so it is treated as a visible
            // position.
            if (0 > nFocusedRowHandle || 0 == Grid.VisibleRowCount)
            {
                eFocusedRowBeforeInsert = EnumFocusedRowBeforeInsert.None;
            }
            else if (0 == nFocusedRowHandle && 0 != Grid.VisibleRowCount - 1)
            {
                eFocusedRowBeforeInsert = EnumFocusedRowBeforeInsert.Top;
            }
            else if (Grid.VisibleRowCount - 1 == nFocusedRowHandle)
            {
                eFocusedRowBeforeInsert = EnumFocusedRowBeforeInsert.Bottom;
            }
            else
            {
                eFocusedRowBeforeInsert = EnumFocusedRowBeforeInsert.Middle;
            }

            // A None input type is rejected here, after classification and before any table
            // lookup.
            if (EnumNewRowType.None == eNewRowType)
            {
                return false;
            }

            // マトリックスの参照位置
            int nRowIndex = (int)eFocusedRowBeforeInsert;
            // Each trigger owns two adjacent columns, one per input type: column = trigger * 2 +
            // input type. Example: Add (1) with DialogInput (1) gives column 3; with focus on a
            // Middle row (1), the tables give UnderBottomRow and BottomRow.
            int nColumnIndex = (int)eInsertRowTrigger * 2 + (int)eNewRowType;
            // Bounds are checked against InsertPosition only. FocusedRowAfterCreate must therefore
            // be at least the same shape; both are currently 4 by 8.
            if (Const.InsertPosition.GetLength(0) - 1 < nRowIndex)
            {
                return false;
            }
            if (Const.InsertPosition.GetLength(1) - 1 < nColumnIndex)
            {
                return false;
            }

            eInsertPosition = Const.InsertPosition[nRowIndex, nColumnIndex];
            // A None cell marks a focus position, trigger and input type combination that is not
            // supported. Example: Paste with TextInput on an empty grid reads InsertPosition[3,
            // 0], which is None.
            if (EnumInsertPosition.None == eInsertPosition)
            {
                return false;
            }

            eFocusedRowAfterInsert = Const.FocusedRowAfterCreate[nRowIndex, nColumnIndex];
            // The two tables are kept in parallel, and a None here rejects the combination even
            // though the insert position alone was valid.
            if (EnumFocusedRowAfterInsert.None == eFocusedRowAfterInsert)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// データソースに対して要素を挿入するIndex値の取得
        /// </summary>
        /// <param name="nFocusedRowHandle">現在のフォーカス行ハンドル</param>
        /// <param name="eInsertPosition">挿入する行の位置</param>
        /// <param name="oGridDataSource">データソース</param>
        /// <param name="nInsertIndexOfDataSource">挿入するIndex値</param>
        /// <returns>成功・失敗</returns>
        private bool GetInsertIndexOfDataSource(int nFocusedRowHandle, EnumInsertPosition eInsertPosition,
                                                IList oGridDataSource, out int nInsertIndexOfDataSource)
        {
            // Positions relative to the focused row go through GetListIndexByRowHandle, so they
            // follow the order of the source list, not the displayed order. UnderBottomRow appends
            // and Top prepends. Example: focus on a row stored at list index 4 gives 5 for
            // UnderFocusedRow and 4 for UpperFocusedRow.
            nInsertIndexOfDataSource = 0;
            switch (eInsertPosition)
            {
                case EnumInsertPosition.UnderFocusedRow:
                    nInsertIndexOfDataSource = Grid.GetListIndexByRowHandle(nFocusedRowHandle) + 1;
                    break;
                case EnumInsertPosition.UpperFocusedRow:
                    nInsertIndexOfDataSource = Grid.GetListIndexByRowHandle(nFocusedRowHandle);
                    break;
                case EnumInsertPosition.UnderBottomRow:
                    nInsertIndexOfDataSource = oGridDataSource.Count;
                    break;
                case EnumInsertPosition.Top:
                    nInsertIndexOfDataSource = 0;
                    break;

                default:
                    return false;
            }

            // データソースの範囲外は不成立
            if (0 > nInsertIndexOfDataSource || oGridDataSource.Count < nInsertIndexOfDataSource)
            {
                // Count itself is allowed, because inserting at Count appends; only negative
                // values or values past Count fail.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 挿入した後にフォーカスさせる行を指定し実行
        /// </summary>
        /// <param name="eAfterFocus">挿入後にフォーカスさせる行の種別</param>
        /// <param name="oFocusedRowBeforeInsert">挿入前のフォーカス行</param>
        /// <param name="oBottomOfInsertRow">挿入した行の最下段</param>
        /// <returns>成功・失敗</returns>
        private bool SetFocusToRowAfterInsert( EnumFocusedRowAfterInsert eAfterFocus,
                                                      object oFocusedRowBeforeInsert, 
                                                      object oBottomOfInsertRow)
        {
            // The focus target is resolved to an item, not a handle. It is either the last
            // inserted item, the row that was focused before the insert, or the item of the last
            // visible row after the insert.
            object oRequestFocusRow = null;
            switch (eAfterFocus)
            {
                case EnumFocusedRowAfterInsert.BottomInsertedRows:
                    oRequestFocusRow = oBottomOfInsertRow;
                    break;
                case EnumFocusedRowAfterInsert.FocusedRow:
                    oRequestFocusRow = oFocusedRowBeforeInsert;
                    break;
                case EnumFocusedRowAfterInsert.BottomRow:
                    // Uses VisibleRowCount - 1 directly as the row handle. It is read after
                    // EndDataUpdate, so the count already includes the new rows.
                    oRequestFocusRow = Grid.GetRow(Grid.VisibleRowCount - 1);
                    break;

                default:
                    return false;
            }

            // Focus placement is delegated to SetGridFocus; its false result is passed up as the
            // insert's result.
            if (false == SetGridFocus(oRequestFocusRow)) { return false; }

            return true;
        }

        /// <summary>
        /// 削除した後にフォーカスさせる行を取得
        /// </summary>
        /// <param name="nFocusedRowHandle">現在のフォーカス行ハンドル</param>
        /// <param name="oDeleteItems">削除する行</param>
        /// <param name="oFocusedRowAfterDelete">削除後にフォーカスさせる行</param>
        /// <returns>成功・失敗</returns>
        private bool GetFocusedRowAfterDelete(int nFocusedRowHandle, IList oDeleteItems, out object oFocusedRowAfterDelete)
        {
            // Walks row handles from the current focus down to VisibleRowCount - 1 and returns the
            // first row item not listed for deletion; null means every row from the focus down is
            // being deleted. It always returns true. Example: rows A, B, C, D with focus on B,
            // deleting B and C, returns D.
            oFocusedRowAfterDelete = null;

            // 選択している行から下部にスキャン
            for (int nRowHandle = nFocusedRowHandle; nRowHandle < Grid.VisibleRowCount; nRowHandle++)
            {
                object oCurrentRow = Grid.GetRow(nRowHandle);

                // 指定した行を回避
                if (false == oDeleteItems.Contains(oCurrentRow))
                {
                    oFocusedRowAfterDelete = oCurrentRow;
                    break;
                }
            }

            return true;
        }

        // シグネチャ違いのオーバーロード
        private bool GetFocusedRowAfterDelete(int nFocusedRowHandle, object oDeleteItem, out object oFocusedRowAfterDelete)
        {
            oFocusedRowAfterDelete = null;

            // 選択している行から下部にスキャン
            for (int nRowHandle = nFocusedRowHandle; nRowHandle < Grid.VisibleRowCount; nRowHandle++)
            {
                object oCurrentRow = Grid.GetRow(nRowHandle);

                // 指定した行を回避
                if (false == object.Equals(oCurrentRow, oDeleteItem))
                {
                    // object.Equals is used for the comparison, so a null row or a null item does
                    // not throw here.
                    oFocusedRowAfterDelete = oCurrentRow;
                    break;
                }
            }

            // Returns true even when no row was found; callers check the out value for null
            // instead.
            return true;
        }

        /// <summary>
        /// 標準の列コンテキストメニュー項目を削除
        /// </summary>
        private void RemoveDefaultColumnContextMenu()
        {
            // The strings are item names of built-in DevExpress column menu entries. Each one
            // becomes a RemoveBarItemAndLinkAction in ColumnMenuCustomizations, which is applied
            // when the column menu is built.
            string[] aRemoveItemNames =
            {
                "ClearFilter",
                "ItemClearGrouping",
                "ItemClearGroupSummarySorting",
                "ItemClearSorting",
                "ItemColumnChooser",
                "FilterEditor",
                "FixedStyleLeft",
                "FixedStyleNone",
                "FixedStyleRight",
                "FixedStyle",
                "ItemFullCollapse",
                "ItemFullExpand",
                "ItemGroupBox",
                "ItemGroupColumn",
                "ItemGroupSummaryEditor",
                "GroupInterval",
                "GroupIntervalDay",
                "GroupIntervalMonth",
                "GroupIntervalNone",
                "GroupIntervalSmart",
                "GroupIntervalYear",
                "ItemSortAscending",
                "ItemSortBySummary",
                "ItemSortDescending",
                "UnboundExpressionEditor",
                "ItemUnGroupColumn",
            };

            foreach (string sItemName in aRemoveItemNames)
            {
                DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction oAction = new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction();
                oAction.ItemName = sItemName;
                ColumnMenuCustomizations.Add(oAction);
            }
        }

        #region　enum,const

        /// <summary>
        /// The numeric values 0 to 3 are the row index into both Const tables, so the member order
        /// must match the table row order.
        /// </summary>
        enum EnumFocusedRowBeforeInsert
        {
            /// <summary>
            /// フォーカス行 = 最上行
            /// （注：最上行からの新規行を誰かが要求したら3区分に分割して分岐処理に方法を変更する）
            /// </summary>
            Top,

            /// <summary>
            /// フォーカス行 ≠ 末尾行 かつ フォーカス行 ≠ 先頭行
            /// </summary>
            Middle,

            /// <summary>
            /// フォーカス行 = 末尾行
            /// </summary>
            Bottom,

            None,
        }

        /// <summary>
        /// Values read from Const.InsertPosition. GetInsertIndexOfDataSource turns each one into a
        /// list index, and None marks an unsupported combination.
        /// </summary>
        enum EnumInsertPosition
        {
            UnderFocusedRow,
            UpperFocusedRow,
            UnderBottomRow,
            Top,

            None,
        }

        /// <summary>
        /// Values read from Const.FocusedRowAfterCreate and resolved to a row item in
        /// SetFocusToRowAfterInsert; None marks an unsupported combination.
        /// </summary>
        enum EnumFocusedRowAfterInsert
        {
            FocusedRow,
            BottomInsertedRows,
            BottomRow,

            None,
        }

        /// <summary>
        /// TextInput (0) and DialogInput (1) form the low part of the table column index. None is
        /// -1 and is refused before any lookup.
        /// </summary>
        public enum EnumNewRowType
        {
            TextInput,
            DialogInput,

            None = -1
        }

        /// <summary>
        /// Values 0 to 3 each select a pair of table columns, so reordering the members changes
        /// which pair each trigger reads.
        /// </summary>
        public enum EnumInsertRowTrigger
        {
            Paste,
            Add,
            Insert,
            TextInput
        }

        public enum EnumDeleteRowType
        {
            Cut,
            Delete
        }

        /// <summary>
        /// Two parallel 4 by 8 tables indexed [focus position, trigger * 2 + input type]. The same
        /// cell is always read from both, so an edit to one cell usually needs a matching edit in
        /// the other table.
        /// </summary>
        private class Const
        {
            public static readonly EnumInsertPosition[,] InsertPosition =
            new EnumInsertPosition[,]
            {
                //挿入系(貼付、行挿入)  挿入系(連続入力、テキスト入力)   追加系(貼付、行追加)    追加系(連続入力、テキスト入力)
                //要求     対応          要求     対応                    要求     対応          要求     対応
                //上部     上          上部     上                      上部     末尾          上部     末尾                   1列目が 最上行
                {EnumInsertPosition.UnderFocusedRow ,EnumInsertPosition.UnderFocusedRow , EnumInsertPosition.None ,EnumInsertPosition.UnderBottomRow   ,EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.None, EnumInsertPosition.None},
                //上部     上          上部     上                      上部     末尾          上部     末尾                   2列目が 最上行
                {EnumInsertPosition.UnderFocusedRow ,EnumInsertPosition.UnderFocusedRow , EnumInsertPosition.None ,EnumInsertPosition.UnderBottomRow   ,EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.None, EnumInsertPosition.None},
                //上部     上          上部     上                      上部     末尾          上部     末尾                   3列目が 最上行
                {EnumInsertPosition.UpperFocusedRow ,EnumInsertPosition.UnderFocusedRow , EnumInsertPosition.UpperFocusedRow ,EnumInsertPosition.UnderBottomRow   ,EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UnderBottomRow, EnumInsertPosition.None},

                //上部     上          上部     上                      上部     末尾          上部     末尾                   4列目が 最上行
                { EnumInsertPosition.None, EnumInsertPosition.Top, EnumInsertPosition.None, EnumInsertPosition.Top, EnumInsertPosition.None, EnumInsertPosition.Top, EnumInsertPosition.None, EnumInsertPosition.None},
            };

            /// <summary>
            /// Must keep the shape of InsertPosition, because GetRowPositionOnInsert checks only
            /// InsertPosition's bounds before indexing both tables.
            /// </summary>
            public static readonly EnumFocusedRowAfterInsert[,] FocusedRowAfterCreate =
            new EnumFocusedRowAfterInsert[,]
            {
            //挿入系(貼付、行挿入)  挿入系(連続入力、テキスト入力)      追加系(貼付、行追加)    追加系(連続入力、テキスト入力)
            //要求     対応               要求     対応                      要求     対応             要求     対応

            // 最上段行からすべて挿入するときはFocusedRowBeforeInsert

            //最下段           最下段      最末尾行     最下段
            {EnumFocusedRowAfterInsert.BottomInsertedRows,  EnumFocusedRowAfterInsert.BottomInsertedRows,      EnumFocusedRowAfterInsert.None          ,EnumFocusedRowAfterInsert.BottomRow    ,EnumFocusedRowAfterInsert.BottomInsertedRows,EnumFocusedRowAfterInsert.FocusedRow, EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.None},
            //最下段           最下段      最末尾行     最下段
            {EnumFocusedRowAfterInsert.BottomInsertedRows,  EnumFocusedRowAfterInsert.BottomInsertedRows,      EnumFocusedRowAfterInsert.None          ,EnumFocusedRowAfterInsert.BottomRow    ,EnumFocusedRowAfterInsert.BottomInsertedRows,EnumFocusedRowAfterInsert.FocusedRow, EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.None},
            //末尾             末尾        末尾         末尾         最下段                    先頭列挿入系    先頭列挿入系
            {EnumFocusedRowAfterInsert.BottomRow,           EnumFocusedRowAfterInsert.BottomRow,                EnumFocusedRowAfterInsert.BottomRow     ,EnumFocusedRowAfterInsert.BottomRow    ,EnumFocusedRowAfterInsert.BottomInsertedRows,EnumFocusedRowAfterInsert.FocusedRow, EnumFocusedRowAfterInsert.FocusedRow, EnumFocusedRowAfterInsert.None},
            //末尾             末尾        末尾         末尾         末尾                      末尾            末尾
            {EnumFocusedRowAfterInsert.BottomRow,           EnumFocusedRowAfterInsert.BottomRow,                EnumFocusedRowAfterInsert.BottomRow     ,EnumFocusedRowAfterInsert.BottomRow    ,EnumFocusedRowAfterInsert.BottomRow,EnumFocusedRowAfterInsert.BottomRow, EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.None},
            };
        }

        /// <summary>
        /// 右クリックメニューの標準文言を変更するLocalizer
        /// </summary>
        private class CustomDXGridLocalizer : GridControlLocalizer
        {
            /// <summary>
            /// The base strings are filled first, and the two best-fit entries are overwritten
            /// afterwards. Any exception is swallowed, leaving the string table as it was when the
            /// failure happened.
            /// </summary>
            protected override void PopulateStringTable()
            {
                try
                {
                    base.PopulateStringTable();

                    string sBestFit = string.Empty;
                    string sBestFitAll = string.Empty;
                    sBestFit = Resource.MLTableViewMenuBestFitContent;
                    sBestFitAll = Resource.MLTableViewMenuBestFitAllContent;
                    AddString(GridControlStringId.MenuColumnBestFit, sBestFit);
                    AddString(GridControlStringId.MenuColumnBestFitColumns, sBestFitAll);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Implementation

        /// <summary>
        /// A header click counts as a sort request only when the hit test reports a header button,
        /// the original source is exactly a GridColumnHeader whose button is pressed, and the
        /// column is exactly MlGridColumn. The order then cycles None to Ascending, Ascending to
        /// Descending, and Descending back to Ascending, so clicking can never unsort a column.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            var hitInfo = CalcHitInfo(e.OriginalSource as DependencyObject);
            // マウス左クリックがグリッドビューの列ヘッダボタンだったら
            if(TableViewHitTest.Button == hitInfo.HitTest &&
               typeof(GridColumnHeader) == e.OriginalSource.GetType() &&
               true == (e.OriginalSource as System.Windows.Controls.Button).IsPressed&&
               typeof(MlGridColumn) == hitInfo.Column.GetType())
            {
                // Besides the column's own AllowMlSorting, a RequestSort handler must be attached
                // and the data must pass CanExecuteMlSort; otherwise no sort is requested and only
                // the base handling runs.
                MlGridColumn oColumn = hitInfo.Column as MlGridColumn;
                //Isoソート可能な列だったら&Grid_RequestSortにメソッド登録されていたら（ソート要求できる）   ＆＆  行数がnullでない行がオブジェクトされていたら
                if (oColumn.AllowMlSorting && null != RequestSort && CanExecuteMlSort)
                {
                    // 列順序交換処理
                    EnumSortOrder eRequestSortOrder = EnumSortOrder.None;
                    if (oColumn.MlSortOrder == EnumSortOrder.None) { eRequestSortOrder = EnumSortOrder.Ascending; }
                    else if (oColumn.MlSortOrder == EnumSortOrder.Ascending) { eRequestSortOrder = EnumSortOrder.Descending; }
                    else if (oColumn.MlSortOrder == EnumSortOrder.Descending) { eRequestSortOrder = EnumSortOrder.Ascending; }

                    EnumSortOrder eOldSortOrder;
                    MlGridColumn oOldSortedColumn;
                    // 現在ソートされている列取得
                    if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out oOldSortedColumn))
                    {
                        // 列ソートイベント実行
                        if (true == ExchangeMlSortOrderProperty(eRequestSortOrder, oColumn))
                        {
                            // If more than one column is already marked, GetSortedColumn returns
                            // Error and no sort is requested for this click.
                            NotifyRequestSort(eOldSortOrder, oOldSortedColumn, eRequestSortOrder, oColumn);
                        }
                    }
                }
            }

            //両方とも呼び出したいので、先に処理を記述し後からベースメソッド実行
            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// In a column menu, the custom sort items are shown only for an MlGridColumn with
        /// AllowMlSorting while a RequestSort handler is attached. When CanExecuteMlSort is false,
        /// the items are disabled rather than hidden.
        /// </summary>
        protected override void RaiseShowGridMenu(GridMenuEventArgs e)
        {
            //ここからメニューが開かれるときの処理

            if (GridMenuType.Column == e.MenuType)
            {
                // ISOソートメニュー表示
                if (e.MenuInfo.Column is MlGridColumn oColumn)
                {
                    // ISO規格対応ソートボタン表示
                    if (oColumn.AllowMlSorting && null != RequestSort)
                    {
                        BarSortAsc.IsVisible = BarSortDec.IsVisible = BarSeparator.IsVisible = true;
                        // Remembered for the menu item handlers, which run after the menu is shown
                        // and have no column of their own.
                        m_oColumnMenuOpendColumn = oColumn;

                        // 実行する文言は共通リソースで扱う
                        // 空行ならば不成立（明示的な要素の削除によって空行要素が残っているため）
                        if (!CanExecuteMlSort)
                        {
                            BarSortAsc.IsEnabled = false;
                            BarSortDec.IsEnabled = false;
                            BarSeparator.IsEnabled = false;
                        }
                        else
                        {
                            BarSortAsc.IsEnabled = true;
                            BarSortDec.IsEnabled = true;
                            BarSeparator.IsEnabled = true;
                        }
                    }
                    else
                    {
                        BarSortAsc.IsVisible = false;
                        BarSortDec.IsVisible = false;
                        BarSeparator.IsVisible = false;
                    }
                }
                else
                {
                    BarSortAsc.IsVisible = false;
                    BarSortDec.IsVisible = false;
                    BarSeparator.IsVisible = false;
                }
            }

            //先にベースの処理する
            base.RaiseShowGridMenu(e);
            // Past this point only row-cell menus are handled; a menu whose type has no value also
            // continues.
            if (e.MenuType.HasValue && GridMenuType.RowCell != e.MenuType.Value) return;
            
            // セルを編集中の場合はコンテキストメニューのグリッド表示項目を非表示にする
            bool display=true;
            // While a cell editor is open, every BarItemLink in RowCellMenuCustomizations is
            // hidden; the next menu opened without an editor shows them again.
            if (e.Source.ActiveEditor != null)
            {
                display = false;
            }

            // コンテキストメニューのグリッド表示項目に表示状態を反映する
            for (int i = ((System.Collections.ObjectModel.Collection<DevExpress.Xpf.Bars.IBarManagerControllerAction>)e.Source.RowCellMenuCustomizations).Count; 0 < i; i--)
            {
                // Entries that are not BarItemLink are left as they are.
                DevExpress.Xpf.Bars.BarItemLink gridLink = e.Source.RowCellMenuCustomizations[i - 1] as DevExpress.Xpf.Bars.BarItemLink;
                if (null != gridLink)
                    gridLink.IsVisible = display;
            }

        }

        /// <summary>
        /// 右クリックISO昇順ソート実行イベント
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void BarSortAsc_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Requests ascending order on the column saved when the menu opened. GetSortedColumn
            // must still report at most one marked column. The event is raised even when that
            // column is already ascending.
            EnumSortOrder eOldSortOrder = EnumSortOrder.None;
            MlGridColumn oOldSortedColumn = null;

            // 列順序交換が成功したらソートイベント実行
            // ソートイベント実行
            if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out oOldSortedColumn))
            {
                // プロパティ列ソートイベント実行
                if (true == ExchangeMlSortOrderProperty(EnumSortOrder.Ascending, m_oColumnMenuOpendColumn))
                {
                    NotifyRequestSort(eOldSortOrder, oOldSortedColumn, EnumSortOrder.Ascending, m_oColumnMenuOpendColumn);
                }
            }
        }

        /// <summary>
        /// 右クリックISO降順ソート実行イベント
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void BarSortDec_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Same flow as the ascending item, with Descending as the requested order.
            EnumSortOrder eOldSortOrder = EnumSortOrder.None;
            MlGridColumn oOldSortedColumn = null;

            // 列順序交換が成功したらソートイベント実行
            // ソートイベント実行
            if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out oOldSortedColumn))
            {
                // プロパティ列ソートイベント実行
                if (true == ExchangeMlSortOrderProperty(EnumSortOrder.Descending, m_oColumnMenuOpendColumn))
                {
                    NotifyRequestSort(eOldSortOrder, oOldSortedColumn, EnumSortOrder.Descending, m_oColumnMenuOpendColumn);
                }
            }
        }

        /// <summary>
        /// EnterKey押下時の、フォーカス行初期化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            

            // Only Return and Tab get extra handling; every other key goes straight to the base
            // handler and returns.
            if (e.Key != Key.Return && e.Key != Key.Tab)
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            // 日付型はEnter押下するとCombBox開くので、Enter押下でコンボボックスのポップアップを閉じる
            if (ActiveEditor != null && ActiveEditor is DevExpress.Xpf.Editors.ComboBoxEdit comboBoxEdit)
            {
                if (comboBoxEdit.IsPopupOpen)
                {
                    comboBoxEdit.ClosePopup();
                }
            }

            // 行ハンドル保持
            int nFocusedRowHandle = FocusedRowHandle;

            // プレビューキーダウン
            base.OnPreviewKeyDown(e);

            // 行ハンドルの変更がない場合は行初期化しない
            if (FocusedRowHandle == nFocusedRowHandle) { return; }

            // Runs only when the base handling moved the focused row, and then resets the
            // selection to that single row, so the selection follows focus. Example: focus on
            // handle 3 and Return moving it to 4 leaves only row 4 selected.
            ClearSelection();
            SelectRow(FocusedRowHandle);
        }

        #endregion End of Implementation

        #region Event

        /// <summary>
        /// ロード時にGridのイベントを登録し、フォーカスを初期化する
        /// </summary>
        private void MlTableView_Loaded(object sender, RoutedEventArgs e)
        {
            // Hooks only when not already hooked and Grid exists. If Grid is null at load, neither
            // the events nor the initial focus are set up for that load.
            if (!m_bIsRegisterdItemsSourceChangedEvent && null != Grid)
            {
                m_bIsRegisterdItemsSourceChangedEvent = true;
                Grid.Unloaded += Grid_Unloaded;
                Grid.ItemsSourceChanged += Grid_ItemsSourceChanged;

                if (AllowInitializeFocus)
                {
                    // Initial focus is set only together with hooking, so a second Loaded without
                    // an Unloaded in between does not reset focus.
                    InitializeFocus();
                }
            }
        }

        /// <summary>
        /// Gridのアンロード時にイベント登録を解除する
        /// </summary>
        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            // The flag is reset after unhooking. A later Loaded therefore hooks the events again.
            if (m_bIsRegisterdItemsSourceChangedEvent && null != Grid)
            {
                Grid.Unloaded -= Grid_Unloaded;
                Grid.ItemsSourceChanged -= Grid_ItemsSourceChanged;
                m_bIsRegisterdItemsSourceChangedEvent = false;
            }
        }

        /// <summary>
        /// データソース変更時にソートシンボルを消去し、フォーカスを初期化する
        /// </summary>
        private void Grid_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            // The markers described the previous data. A new source arrives in whatever order it
            // already has, so no column stays marked.
            AllClearMlSortSymbol();

            if (AllowInitializeFocus)
            {
                InitializeFocus();
            }
        }

        //イベント処理
        private void NotifyRequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn,
                                       EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // The call goes through this local copy of the delegate, so one snapshot of
            // subscribers is invoked.
            RequestSortEventHandler handler = RequestSort;
            if (null != RequestSort)
            {
                // PostEditor commits the value of an open cell editor before the handler runs, so
                // the sort works on the edited value.
                PostEditor();

                // ISOソートイベント実行
                handler(eOldSortOrder, oOldSortedColumn, eNewSortOrder, oNewSortedColumn);
            }
        }

        #region 共通化済み関数
        /// <summary>
        /// SortOrder, SortColumn属性値を交換実行
        /// </summary>
        /// <param name="eRequestSortOrder">変更するソート順</param>
        /// <param name="SortColumn">変更するソートの起点となる列</param>
        /// <returns>
        /// True 交換成功
        /// False 交換失敗
        /// </returns>
        private bool ExchangeMlSortOrderProperty(EnumSortOrder eRequestSortOrder, MlGridColumn SortColumn)
        {
            // Sets the requested order on SortColumn and None on every other visible column of
            // exact type MlGridColumn, leaving at most one marker among them. If SortColumn is not
            // among the visible columns, all markers are cleared. It always returns true.
            foreach (GridColumn column in VisibleColumns)
            {
                if (typeof(MlGridColumn) == column.GetType())
                {
                    MlGridColumn oColumn = column as MlGridColumn;
                    if (column.Equals(SortColumn))
                    {
                        oColumn.MlSortOrder = eRequestSortOrder;
                    }
                    else
                    {
                        oColumn.MlSortOrder = EnumSortOrder.None;
                    }
                }
            }

            return true;
        }
        #endregion

        #endregion End of Event
    }
}
