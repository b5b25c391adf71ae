/*
 * Extends the DevExpress grid TableView. Built-in sorting, grouping, filtering, column moving and
 * clipboard copy are switched off. Column-header clicks and the column-menu sort items only update
 * sort marks on the columns and raise RequestSort or RequestSortColumnInputCtrl, so reordering the
 * data is left to the subscriber. Rows are inserted into or removed from the grid's ItemsSource
 * list directly; the insert position and the row focused afterwards come from two tables keyed by
 * where the focus sits and by the request's trigger and row type. Focus and selection queries go
 * to static helpers in MlGridView with this view as argument. On load the view subscribes once to
 * the grid's ItemsSourceChanged, which clears the sort marks and may refocus, and Return and Tab
 * get extra handling for combo popups, Ctrl+Return newlines and selection that follows the focused
 * row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Utils;
using DevExpress.Utils.Localization;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Log;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// MlTableView.xaml の相互作用ロジック
    /// </summary>
    public partial class MlTableView : TableView, IMlGridView
    {
        #region リソースキー

        /// <summary>
        /// Keys passed to Manager.GetString to fetch the captions for the best-fit and sort menu
        /// items; the nested struct only groups the constants.
        /// </summary>
        private struct ResourceKeys
        {
            public struct GridControl
            {
                public const string MenuBestFitContent = "GridControl.MenuBestFitContent";
                public const string MenuBestFitAllContent = "GridControl.MenuBestFitAllContent";
                public const string MenuSortAscContent = "GridControl.MenuSortAscContent";
                public const string MenuSortDecContent = "GridControl.MenuSortDecContent";
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Column whose header menu was last opened with the sort items visible. It is set in
        /// RaiseShowGridMenu and read by the two sort item click handlers, which sort it. It is
        /// only assigned when that column allows ml sorting and RequestSort has a handler, and
        /// otherwise keeps its previous value.
        /// </summary>
        private MlGridColumn m_oColumnMenuOpendColumn;
        /// <summary>
        /// Guards against subscribing to the grid's events twice when Loaded fires more than once;
        /// Grid_Unloaded resets it so the next Loaded subscribes again.
        /// </summary>
        private bool m_bIsRegisterdItemsSourceChangedEvent;

        #endregion

        /// <summary>
        /// ソートボタンが押したときのイベント（MlGridView用）
        /// </summary>
        public event RequestSortEventHandler RequestSort;

        /// <summary>
        /// ソートボタンが押した時のイベント（ColumnInputControl用）
        /// </summary>
        public event RequestSortEventHandlerColumnInputCtrl RequestSortColumnInputCtrl;

        /// <summary>
        /// Handlers get the state before the request as found by GetSortedColumn (None and null
        /// when no column was marked) and the requested order and column. By the time they run, the
        /// marks on the columns have already been updated.
        /// </summary>
        public delegate void RequestSortEventHandler(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn);
        /// <summary>
        /// Carries only the new order and the column; unlike RequestSortEventHandler, no previous
        /// state is passed.
        /// </summary>
        public delegate void RequestSortEventHandlerColumnInputCtrl(EnumSortOrderInput eSortOrder, TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl oColumn);

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MlTableView()
            : base()
        {
            // Runs first so that the bar items whose captions are set at the end of this
            // constructor exist.
            InitializeComponent();

            // Registers removal actions for built-in column menu items; they take effect whenever
            // the column menu is built.
            RemoveDefaultColumnContextMenu();

            // Assignments through the hiding properties declared below discard the value and force
            // the base setting off; the remaining lines set base properties directly.
            this.AllowColumnFiltering = false;
            this.AllowDateTimeGroupIntervalMenu = false;
            // Written through base, so the grid receives DefaultBoolean.True, while the hiding
            // AllowFilterEditor property of this type reports false to its callers.
            base.AllowFilterEditor = DevExpress.Utils.DefaultBoolean.True;
            this.AllowGrouping = false;
            this.AllowMoveColumnToDropArea = false;
            this.AllowSorting = false;
            this.ShowGroupedColumns = false;
            this.ShowGroupPanel = false;
            this.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            this.ShowColumnHeaders = true;
            this.AllowColumnMoving = false;
            this.ClipboardCopyAllowed = false;
            this.ClipboardCopyWithHeaders = false;
            // The search panel stays hidden until opened by its hotkey.
            this.ShowSearchPanelMode = ShowSearchPanelMode.Hotkey;
            this.UseLightweightTemplates = DevExpress.Xpf.Grid.UseLightweightTemplates.None;

            string MenuSortAscContent = string.Empty;
            string MenuSortDecContent = string.Empty;
            // Captions for the ascending and descending sort items come from the resource manager,
            // so they follow the application's localisation rather than the grid's own strings.
            MenuSortAscContent = Manager.GetString(ResourceKeys.GridControl.MenuSortAscContent);
            MenuSortDecContent = Manager.GetString(ResourceKeys.GridControl.MenuSortDecContent);
            this.BarSortAsc.Content = MenuSortAscContent;
            this.BarSortDec.Content = MenuSortDecContent;
        }

        /// <summary>
        /// Replaces the static active localizer for GridControlStringId strings, so the change is
        /// process-wide and reaches every grid that reads those strings, not only instances of this
        /// view.
        /// </summary>
        private static void InitializeGridLocalizer()
        {
            XtraLocalizer<GridControlStringId>.Active = new CustomDXGridLocalizer();
        }
        /// <summary>
        /// Localizer that keeps the default grid strings except the two best-fit column menu
        /// captions, which are replaced by texts from the resource manager.
        /// </summary>
        private class CustomDXGridLocalizer : DevExpress.Xpf.Grid.GridControlLocalizer
        {
            protected override void PopulateStringTable()
            {
                try
                {
                    // The base table is filled first so every other string keeps its default;
                    // AddString then overwrites only the two entries.
                    base.PopulateStringTable();

                    string sMenuBestFitContent = string.Empty;
                    string sMenuBestFitAllContent = string.Empty;
                    sMenuBestFitContent = Manager.GetString(ResourceKeys.GridControl.MenuBestFitContent);
                    sMenuBestFitAllContent = Manager.GetString(ResourceKeys.GridControl.MenuBestFitAllContent);
                    AddString(GridControlStringId.MenuColumnBestFit, sMenuBestFitContent);
                    AddString(GridControlStringId.MenuColumnBestFitColumns, sMenuBestFitAllContent);
                }
                catch (Exception e)
                {
                    // Any failure, such as a resource lookup throwing, is logged and swallowed, so
                    // the exception does not propagate out of PopulateStringTable and the table
                    // keeps whatever was added before it.
                    Manager.App.OutputExceptionLog(e);
                }
            }
        }

        /// <summary>
        /// The static constructor runs once, before the first instance is created, so the custom
        /// localizer is active before any MlTableView builds its column menu.
        /// </summary>
        static MlTableView()
        {
            InitializeGridLocalizer();
        }
        #endregion

        #region IMlGridView メンバ

        #region プロパティ

        /// <summary>
        /// スティック強制フィルター（持ち込まない）
        /// </summary>
        public bool AllowColumnFiltering
        {
            // The getter always reports false and the setter forces the base value, so callers
            // (and views that set it in XAML) cannot turn this feature back on through this type.
            get { return (false); }
            set { base.AllowColumnFiltering = false; }
        }

        /// <summary>
        /// スティック日付強制フィルター（持ち込まない）
        /// </summary>
        public bool AllowDateTimeGroupIntervalMenu
        {
            // The setter is private and ignores the value given. These properties hide rather than
            // override the base members, so code holding the view as a TableView reads and writes
            // the base property directly.
            get { return (false); }
            private set { base.AllowDateTimeGroupIntervalMenu = false; }
        }

        /// <summary>
        /// スティック強制フィルター（持ち込まない）
        /// </summary>
        public bool AllowFilterEditor
        {
            get { return (false); }
            // Unlike the other locked properties, the setter writes DefaultBoolean.True to the
            // base while the getter still reports false.
            private set { base.AllowFilterEditor = DefaultBoolean.True; }
        }

        /// <summary>
        /// グループ化禁止（持ち込まない）
        /// </summary>
        public bool AllowGrouping
        {
            get { return (false); }
            private set { base.AllowGrouping = false; }
        }

        /// <summary>
        /// 列の複製禁止
        /// </summary>
        public bool AllowMoveColumnToDropArea
        {
            get { return (false); }
            private set { base.AllowMoveColumnToDropArea = false; }
        }

        /// <summary>
        /// ソート禁止（持ち込まない）
        /// </summary>
        public bool AllowSorting
        {
            get { return (false); }
            // Setting this from outside only forces base sorting off again; ordering is done
            // through RequestSort and the MlSortOrder marks instead.
            set { base.AllowSorting = false; }
        }

        /// <summary>
        /// グループ化ヘッダ非表示（スティック：Hidden）（持ち込まない）	
        /// </summary>
        public bool ShowGroupedColumns
        {
            get { return (false); }
            private set { base.ShowGroupedColumns = false; }
        }

        /// <summary>
        /// グループ化表示禁止（スティック：非表示）（持ち込まない）	
        /// </summary>
        public bool ShowGroupPanel
        {
            get { return (false); }
            // The public setter has the same effect: whatever is assigned, the base group panel
            // stays hidden.
            set { base.ShowGroupPanel = false; }
        }

        /// <summary>
        /// フォーカスをセット
        /// </summary>
        public static readonly DependencyProperty AllowInitializeFocusProperty = DependencyProperty.Register("AllowInitializeFocus", typeof(bool), typeof(MlTableView), new PropertyMetadata(true));

        /// <summary>
        /// 選択行に自動でフォーカスをセットできるかを取得、設定します。
        /// </summary>
        public bool AllowInitializeFocus
        {
            // Backed by AllowInitializeFocusProperty, which defaults to true; it is read on Loaded
            // and on every ItemsSourceChanged to decide whether InitializeFocus runs.
            get { return ((bool)GetValue(AllowInitializeFocusProperty)); }
            set { SetValue(MlTableView.AllowInitializeFocusProperty, value); }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// ソート機能を実行（実行できるかできないかをチェック）
        /// </summary>
        private bool CanExecuteMlSort
        {
            // True only when the source is a generic IList (as judged by
            // MlGridView.IsGenericsIList) with at least one item, and is not a list holding a
            // single null. Examples: [] gives false, [null] gives false, [a] gives true, [null, a]
            // gives true. A null source, or a source of another type, gives false.
            get
            {
                // ItemSource 存在チェック
                // ItemSource = IList
                // ItemSource.Count > 0
                // ItemSource.Contain(null) ? ItemSource.Count == 1
                IList oItems = null;
                if (null != Grid.ItemsSource && MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
                {
                    oItems = (IList)Grid.ItemsSource;
                    if (null != oItems && 0 < oItems.Count)
                    {
                        if (true == oItems.Contains(null) && 1 == oItems.Count)
                        {
                            return (false);
                        }
                        else
                        {
                            return (true);
                        }
                    }
                }
                return (false);
            }
        }

        /// <summary>
        /// 行の挿入
        /// 単行と選択時によって、挿入位置が異なる
        /// 挿入する行が無い場合は、失敗
        /// 見えている行数 0
        /// 選択した行 不明な行
        /// 選択した行と、加工する行が一致しない
        /// </summary>
        /// <param name="NewRowType">行の種類</param>
        /// <param name="InsertRowTrigger">行の挿入のトリガー</param>
        /// <param name="InsertItems">挿入する行内容</param>
        /// <returns>結果</returns>
        public bool InsertRow(EnumNewRowType eNewRowType, EnumInsertRowTrigger eInsertRowTrigger, IList oInsertItems)
        {
            // Each step returns false on failure: the source must be a generic IList, at most one
            // row may be selected, and a focused row must be found unless the source is empty. A
            // position and after-focus are then looked up in Const and an index in the source is
            // computed. Only after all this is the list modified, so every false before the insert
            // leaves the data unchanged.
            IList oGridDataSource = null;
            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return (false);
            }

            oGridDataSource = (IList)Grid.ItemsSource;

            // 複数行選択されているか
            if (true == IsMultiRowSelected())
            {
                // The insert is anchored on a single focused row, so with two or more rows
                // selected the call is refused.
                return (false);
            }

            // フォーカス行オブジェクト（見えている行）
            int nFocusedRowHandle;
            object oFocusedRow;
            // A missing focus is tolerated only when the source is empty. The handle -1 then makes
            // GetRowPositionOnInsert use the None row of the tables, whose cells only allow
            // inserting at Top.
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRow))
            {
                if (0 != oGridDataSource.Count)
                {
                    return (false);
                }
                nFocusedRowHandle = -1;
                // データソースが空でフォーカスされていない場合は例外的に続行
            }

            EnumInsertPosition eInsertPos = EnumInsertPosition.UnderFocusedRow;
            EnumFocusedRowAfterInsert eFocusedRowAfterInsert = EnumFocusedRowAfterInsert.FocusedRow;
            // Returns false when the row type is None or the table cell for this focus state,
            // trigger and row type holds None.
            if (false == GetRowPositionOnInsert(eNewRowType, eInsertRowTrigger, nFocusedRowHandle, out eInsertPos, out eFocusedRowAfterInsert))
            {
                return (false);
            }

            // 指定位置( テーブル.1行目 )
            int nInsertIndexOfDataSource = 0;
            // Converts the focused row handle through the grid into an index of the source list
            // for the chosen position.
            if (false == GetInsertIndexOfDataSource(nFocusedRowHandle, eInsertPos, oGridDataSource, out nInsertIndexOfDataSource))
            {
                return (false);
            }

            // 挿入する行
            if (null == oInsertItems || 0 == oInsertItems.Count)
            {
                // A null or empty item list is rejected here, after all position checks and before
                // the source is touched.
                return (false);
            }

            // 行の追加
            base.ViewInfo.Grid.BeginDataUpdate();
            // BeginDataUpdate and EndDataUpdate bracket the inserts so the grid refreshes once.
            // Items go in at consecutive indexes and keep their order: index 3 with items A and B
            // puts A at 3 and B at 4, and the old item 3 moves to 5.
            for (int nI = 0; nI < oInsertItems.Count; ++nI)
            {
                oGridDataSource.Insert(nInsertIndexOfDataSource + nI, oInsertItems[nI]);
            }
            // The update is ended before focusing so the inserted items are already rows of the
            // grid when SetGridFocus looks them up.
            base.ViewInfo.Grid.EndDataUpdate();

            // フォーカスの設定
            if (false == SetFocusToRowAfterInsert(eFocusedRowAfterInsert, oFocusedRow, oInsertItems[oInsertItems.Count - 1]))
            {
                // A false here comes after the items were inserted; only the focus could not be
                // set.
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// 行の挿入
        /// 単行と選択時によって、挿入位置が異なる
        /// 挿入する行が無い場合は、失敗
        /// 見えている行数 0
        /// 選択した行 不明な行
        /// 選択した行と、加工する行が一致しない
        /// </summary>
        /// <param name="NewRowType">行の種類</param>
        /// <param name="InsertRowTrigger">行の挿入のトリガー</param>
        /// <param name="InsertItem">挿入する行内容</param>
        /// <returns>結果</returns>
        public bool InsertRow(EnumNewRowType eNewRowType, EnumInsertRowTrigger eInsertRowTrigger, object oInsertItem)
        {
            // Same steps as the list overload, for one item. The insert happens only after all
            // checks pass, and the item itself counts as the bottom of the inserted rows when the
            // focus is chosen.
            IList oGridDataSource = null;
            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return (false);
            }

            oGridDataSource = (IList)Grid.ItemsSource;

            // 複数行選択されているか
            if (true == IsMultiRowSelected())
            {
                return (false);
            }

            // フォーカス行オブジェクト（見えている行）
            int nFocusedRowHandle;
            object oFocusedRow;
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRow))
            {
                if (0 != oGridDataSource.Count)
                {
                    return (false);
                }
                nFocusedRowHandle = -1;
                // データソースが空でフォーカスされていない場合は例外的に続行
            }

            EnumInsertPosition eInsertPos = EnumInsertPosition.UnderFocusedRow;
            EnumFocusedRowAfterInsert eFocusedRowAfterInsert = EnumFocusedRowAfterInsert.FocusedRow;
            if (false == GetRowPositionOnInsert(eNewRowType, eInsertRowTrigger, nFocusedRowHandle, out eInsertPos, out eFocusedRowAfterInsert))
            {
                return (false);
            }

            // 指定位置( テーブル.1行目 )
            int nInsertIndexOfDataSource = 0;
            if (false == GetInsertIndexOfDataSource(nFocusedRowHandle, eInsertPos, oGridDataSource, out nInsertIndexOfDataSource))
            {
                return (false);
            }

            // 挿入する行
            if (null == oInsertItem)
            {
                // A null item is refused after the position checks and before the source changes.
                return (false);
            }

            // 行の追加
            base.ViewInfo.Grid.BeginDataUpdate();
            oGridDataSource.Insert(nInsertIndexOfDataSource, oInsertItem);
            base.ViewInfo.Grid.EndDataUpdate();

            // フォーカスの設定
            if (false == SetFocusToRowAfterInsert(eFocusedRowAfterInsert, oFocusedRow, oInsertItem))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// 行の削除
        /// </summary>
        /// <param name="oDeleteItems">削除する行内容</param>
        /// <returns>結果</returns>
        public bool DeleteRow(IList oDeleteItems)
        {
            // Every item to delete must be in the source and a row must be focused. The row to
            // focus afterwards is chosen before anything is removed, because it is found among the
            // rows still shown. Failing checks return false with the data unchanged.
            IList oGridDataSource = null;
            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return (false);
            }


            oGridDataSource = (IList)Grid.ItemsSource;

            // 削除する行が、見えている行にあるか
            if (false == IsExistRequestItem(oDeleteItems, oGridDataSource))
            {
                // Each item is looked up with Contains, and one missing item fails the whole call.
                // An empty list passes and removes nothing.
                return (false);
            }

            // フォーカス行オブジェクト（見えている行）
            int nFocusedRowHandle;
            object oFocusedRow;
            // A focused row is required here even when the source is empty; without one nothing is
            // deleted.
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRow))
            {
                return (false);
            }

            // 削除後のフォーカス行（削除する行が下にあっても上にあっても）
            object oFocusedRowAfterDelete = null;
            // Scans from the focused row downwards for the first row not being deleted; null means
            // every row from the focus to the bottom is going away.
            if (false == GetFocusedRowAfterDelete(nFocusedRowHandle, oDeleteItems, out oFocusedRowAfterDelete))
            {
                return (false);
            }

            // 行の削除
            if (null == oDeleteItems)
            {
                return (false);
            }

            base.ViewInfo.Grid.BeginDataUpdate();
            // IList.Remove removes the first element equal to each item, so a duplicate in the
            // source loses one copy per listed item.
            foreach (object oDeleteItem in oDeleteItems)
            {
                oGridDataSource.Remove(oDeleteItem);
            }
            base.ViewInfo.Grid.EndDataUpdate();

            // Example with rows A, B, C, D and focus on B: deleting B and C focuses D, the first
            // survivor at or below the focus. Deleting C and D with focus on C finds no survivor,
            // so after removal the last remaining row, B, gets the focus.
            if (null != oFocusedRowAfterDelete)
            {
                // 削除したあとの上の行がある場合は、その行にフォーカスをセット
                if (false == SetGridFocus(oFocusedRowAfterDelete))
                {
                    return (false);
                }
            }
            else
            {
                // 削除したあとの上の行がない場合は、最後の行にフォーカスをセット
                if (0 < Grid.VisibleRowCount)
                {
                    // Read after EndDataUpdate, so this is the last row of the grid after the
                    // removal; with no rows left nothing is focused and the call still succeeds.
                    object oLastRow = Grid.GetRow(Grid.VisibleRowCount - 1);
                    if (false == SetGridFocus(oLastRow))
                    {
                        return (false);
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// 行の削除
        /// </summary>
        /// <param name="oDeleteItem">削除する行内容</param>
        /// <returns>結果</returns>
        public bool DeleteRow(object oDeleteItem)
        {
            // Same as the list overload for one item, except that the item is not checked against
            // the source first. Removing an item that is not in the list leaves the list
            // unchanged.
            IList oGridDataSource = null;
            if (false == MlGridView.IsGenericsIList(Grid.ItemsSource.GetType()))
            {
                return (false);
            }

            oGridDataSource = (IList)Grid.ItemsSource;

            // フォーカス行オブジェクト（見えている行）
            int nFocusedRowHandle;
            object oFocusedRow;
            if (false == GetFocusedItem(out nFocusedRowHandle, out oFocusedRow))
            {
                return (false);
            }

            // 削除後のフォーカス行（削除する行が下にあっても上にあっても）
            object oFocusedRowAfterDelete = null;
            // Rows are compared with object.Equals, so the first row at or below the focus that is
            // not equal to the item is chosen.
            if (false == GetFocusedRowAfterDelete(nFocusedRowHandle, oDeleteItem, out oFocusedRowAfterDelete))
            {
                return (false);
            }

            // 行の削除
            if (null == oDeleteItem)
            {
                return (false);
            }

            base.ViewInfo.Grid.BeginDataUpdate();
            oGridDataSource.Remove(oDeleteItem);
            base.ViewInfo.Grid.EndDataUpdate();

            if (null != oFocusedRowAfterDelete)
            {
                // 削除したあとの上の行がある場合は、その行にフォーカスをセット
                if (false == SetGridFocus(oFocusedRowAfterDelete))
                {
                    return (false);
                }
            }
            else
            {
                // 削除したあとの上の行がない場合は、最後の行にフォーカスをセット
                if (0 < Grid.VisibleRowCount)
                {
                    object oLastRow = Grid.GetRow(Grid.VisibleRowCount - 1);
                    if (false == SetGridFocus(oLastRow))
                    {
                        return (false);
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// テーブルのフォーカスをセット
        /// </summary>
        /// <param name="FocusedItem">セットする行の情報</param>
        public bool SetGridFocus(object FocusedItem)
        {
            // These wrappers pass this view to the static MlGridView helpers, which hold the focus
            // and selection logic.
            return MlGridView.SetGridFocus(this, FocusedItem);
        }

        /// <summary>
        /// テーブルのフォーカスを取得
        /// </summary>
        /// <param name="RowHandle">行オブジェクト</param>
        /// <param name="FocusedItem">見えている行数内の行のインデックス</param>
        /// <returns></returns>
        public bool GetFocusedItem(out int RowHandle, out object FocusedItem)
        {
            return MlGridView.GetFocusedItem(this, out RowHandle, out FocusedItem);
        }

        /// <summary>
        /// テーブルの選択行オブジェクトを取得
        /// </summary>
        /// <param name="SelectedItem">選択行オブジェクト</param>
        /// <returns></returns>
        public bool GetSelectedItem(out object SelectedItem)
        {
            return MlGridView.GetSelectedItem(this, out SelectedItem);
        }

        /// <summary>
        /// ミラーソートの開始
        /// </summary>
        /// <param name="eRequestOrder">リクエストしたソートオーダー</param>
        /// <param name="RequestColumn">ソートがリクエストされた列</param>
        /// <returns>処理結果</returns>
        public EnumResult MlSort(EnumSortOrder eRequestOrder, MlGridColumn RequestColumn)
        {
            // Programmatic version of a header click. It succeeds only when RequestSort has a
            // handler, the requested order is not None, and at most one column is currently
            // marked; then the marks are exchanged and the event is raised. Unlike the header
            // click, it checks neither AllowMlSorting nor whether the source can be sorted.
            EnumResult result;

            // The old state must be read before ExchangeMlSortOrderProperty overwrites the marks,
            // which is why the calls sit in this order inside the condition.
            EnumSortOrder eOldSortOrder;
            MlGridColumn oOldSortedColumn;

            // 前回のソートを取得
            if (null != RequestSort && EnumSortOrder.None != eRequestOrder &&
                EnumResult.OK == (result = GetSortedColumn(out eOldSortOrder, out oOldSortedColumn)) &&
                true == ExchangeMlSortOrderProperty(eRequestOrder, RequestColumn))
            {
                // SortOrder の変更を通知
                NotifyRequestSort(eOldSortOrder, oOldSortedColumn, eRequestOrder, RequestColumn);
                return (EnumResult.OK);
            }

            // Error is returned both when a precondition fails and when more than one column is
            // marked; in those cases no mark changes.
            return (EnumResult.Error);
        }

        /// <summary>
        /// ソートされている列を取得
        /// </summary>
        /// <param name="eSortOrder">現在のソート順</param>
        /// <param name="RequestColumn">現在ソートされている列</param>
        /// <returns></returns>
        public EnumResult GetSortedColumn(out EnumSortOrder eSortOrder, out MlGridColumn oSortedColumn)
        {
            // Outputs start as None and null, so callers get those on every path, including the
            // error path.
            eSortOrder = EnumSortOrder.None;
            oSortedColumn = null;

            // MlGridColumn をリストする
            List<MlGridColumn> oMlGridColumns = new List<MlGridColumn>();
            foreach (GridColumn oColumn in base.VisibleColumns)
            {
                // Uses is, so subclasses of MlGridColumn are counted here, while
                // AllClearMlSortSymbol and ExchangeMlSortOrderProperty match the exact type only.
                // Only visible columns are inspected.
                if (oColumn is MlGridColumn && EnumSortOrder.None != ((MlGridColumn)oColumn).MlSortOrder)
                {
                    oMlGridColumns.Add((MlGridColumn)oColumn);
                }
            }

            // oMyGridColumns が 0 の場合（通常処理）
            if (0 == oMlGridColumns.Count)
            {
                // No marked column is a normal state: the result is OK with None and null.
                return (EnumResult.OK);
            }
            // oMyGridColumns が 1 の場合（通常処理）
            else if (1 == oMlGridColumns.Count)
            {
                if (EnumSortOrder.None != oMlGridColumns[0].MlSortOrder)
                {
                    oSortedColumn = oMlGridColumns[0];
                    eSortOrder = oMlGridColumns[0].MlSortOrder;
                }
                return (EnumResult.OK);
            }
            // oMyGridColumns が複数の列でオブジェクトを持っている場合（異常処理）
            else
            {
                // Two or more marked columns is reported as Error with None and null; the sort
                // callers then change no marks and raise no event.
                return (EnumResult.Error);
            }
        }

        /// <summary>
        /// 全ての列の順番を設定なしに設定する
        /// </summary>
        public void AllClearMlSortSymbol()
        {
            // Only visible columns whose exact type is MlGridColumn are reset; hidden columns keep
            // their marks.
            foreach (GridColumn column in base.VisibleColumns)
            {
                if ( typeof(MlGridColumn) == column.GetType())
                {
                    ((MlGridColumn)column).MlSortOrder = EnumSortOrder.None;
                }
            }
        }

        /// <summary>
        /// テーブルにフォーカスをセットする
        /// </summary>
        public void InitializeFocus()
        {
            MlGridView.InitializeFocus(this);
        }

        /// <summary>
        /// フォーカスと選択が同じかを取得
        /// </summary>
        /// <returns>true：同一　false：選択形状無し</returns>
        public bool IsEqualSelectedRowFocusedRow()
        {
            return MlGridView.IsEqualSelectedRowFocusedRow(this);
        }

        /// <summary>
        /// 選択した行が、データ行かを取得
        /// </summary>
        /// <param name="IsNullRowValid">Null行が有効か（省略可）</param>
        /// <returns>選択した行が、データ行</returns>
        public bool IsSelectedDataRow(bool IsNullRowValid = false)
        {
            return MlGridView.IsSelectedDataRow(this, IsNullRowValid);
        }

        /// <summary>
        /// フォーカスされている行ですか。
        /// </summary>
        /// <returns></returns>
        public int GetFocusedRowHandle()
        {
            return MlGridView.GetFocusedRowHandle(this);
        }
        #endregion

        #endregion

        #region ローカル関数

        /// <summary>
        /// True for two or more selected rows; a null collection, or zero or one selected row,
        /// gives false.
        /// </summary>
        Boolean IsMultiRowSelected()
        {
            IList SelectedRows = this.SelectedRows;
            if (SelectedRows != null && 2 <= SelectedRows.Count)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Finds the last visible row by visible index, converts it to a handle and then to the row
        /// object, and reports whether the requested list contains that object.
        /// </summary>
        private bool IsRequestBottomRow(IList oRequestItems)
        {
            // ボトム行のオブジェクト
            int BottomRowHandle = Grid.GetRowHandleByVisibleIndex(Grid.VisibleRowCount - 1);
            object BottomRow = Grid.GetRow(BottomRowHandle);
            if (oRequestItems.Contains(BottomRow))
            {
                return (true);
            }
            return (false);
        }

        private bool IsRequestBottomRow(object oRequestItem)
        {
            // ボトム行のオブジェクト
            int BottomRowHandle = Grid.GetRowHandleByVisibleIndex(Grid.VisibleRowCount - 1);
            object BottomRow = Grid.GetRow(BottomRowHandle);

            // Calls Equals on the requested item, so the item must not be null.
            if (oRequestItem.Equals(BottomRow))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// True only if every requested item is in the source. It stops at the first missing item,
        /// and an empty request list gives true.
        /// </summary>
        private bool IsExistRequestItem(IList oRequestItems, IList oGridDataSource)
        {
            // 全ファイル分存在チェック
            for (int nI = 0; nI < oRequestItems.Count; ++nI)
            {
                if (false == oGridDataSource.Contains(oRequestItems[nI]))
                {
                    return (false);
                }
            }
            return (true);
        }

        private bool IsExistRequestItem(object oRequestItem, IList oGridData)
        {
            // 全ファイル分存在チェック
            if (false == oGridData.Contains(oRequestItem))
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Classifies where the focus sits, builds a column index from trigger and row type, and
        /// reads both tables at that cell. It returns false when the row type is None, an index is
        /// out of range, or either cell holds None.
        /// </summary>
        private bool GetRowPositionOnInsert(EnumNewRowType eNewRowType, EnumInsertRowTrigger eInsertRowTrigger, int nFocusedRowHandle, out EnumInsertPosition eInsertPosition, out EnumFocusedRowAfterInsert eFocusedRowAfterInsert)
        {
            eInsertPosition = EnumInsertPosition.UnderFocusedRow;
            eFocusedRowAfterInsert = EnumFocusedRowAfterInsert.FocusedRow;

            // 現在のフォーカスの状態
            int nFocusedRowBeforeInsert;

            // Focus state is None when there is no focused handle or no visible rows. It is Top
            // when the handle is 0 and at least two rows are shown, Bottom when the handle equals
            // the last visible position, and Middle otherwise. With a single row shown and
            // focused, the state is Bottom, not Top.
            if (0 > nFocusedRowHandle || 0 == this.Grid.VisibleRowCount)
            {
                nFocusedRowBeforeInsert = (int)EnumFocusedRowBeforeInsert.None;
            }
            else if (0 == nFocusedRowHandle && 0 != Grid.VisibleRowCount - 1)
            {
                nFocusedRowBeforeInsert = (int)EnumFocusedRowBeforeInsert.Top;
            }
            else if (Grid.VisibleRowCount - 1 == nFocusedRowHandle)
            {
                nFocusedRowBeforeInsert = (int)EnumFocusedRowBeforeInsert.Bottom;
            }
            else
            {
                nFocusedRowBeforeInsert = (int)EnumFocusedRowBeforeInsert.Middle;
            }

            // 単行|複数行の設定
            if (EnumNewRowType.None == eNewRowType)
            {
                return (false);
            }

            // Each trigger owns two adjacent columns, first for TextInput rows and then for
            // DialogInput rows. Example: Add is 1 and DialogInput is 1, so the column is 1 * 2 + 1
            // = 3.
            int nInsertPositionIndex = (int)eInsertRowTrigger * 2 + (int)eNewRowType;

            // Guards against enum values beyond the four table rows and eight columns.
            if (nFocusedRowBeforeInsert > Const.InsertPosition.GetLength(0) - 1)
            {
                return (false);
            }

            if (nInsertPositionIndex > Const.InsertPosition.GetLength(1) - 1)
            {
                return (false);
            }

            // Continuing the example with a Middle focus (row 1): InsertPosition[1, 3] is
            // UnderBottomRow and FocusedRowAfterCreate[1, 3] is BottomRow, so the rows are
            // appended and the last row gets the focus.
            eInsertPosition = Const.InsertPosition[nFocusedRowBeforeInsert, nInsertPositionIndex];

            if (EnumInsertPosition.None == eInsertPosition)
            {
                return (false);
            }

            eFocusedRowAfterInsert = Const.FocusedRowAfterCreate[nFocusedRowBeforeInsert, nInsertPositionIndex];

            if (EnumFocusedRowAfterInsert.None == eFocusedRowAfterInsert)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Maps the position to an index in the source list. The focused row's handle goes through
        /// GetListIndexByRowHandle, so the index refers to the source list and not to the grid's
        /// row handles.
        /// </summary>
        private bool GetInsertIndexOfDataSource(int nFocusedRowHandle, EnumInsertPosition eInsertPosition, IList oGridDataSource, out int nInsertIndexOfDataSource)
        {
            // 挿入位置を決める
            nInsertIndexOfDataSource = 0;
            switch (eInsertPosition)
            {
                case (EnumInsertPosition.UnderFocusedRow):
                    // Below the focused row: if the focused row is item 4 of the source, the new
                    // items start at 5.
                    nInsertIndexOfDataSource = Grid.GetListIndexByRowHandle(nFocusedRowHandle) + 1;
                    break;

                case (EnumInsertPosition.UpperFocusedRow):
                    nInsertIndexOfDataSource = Grid.GetListIndexByRowHandle(nFocusedRowHandle);
                    break;

                case (EnumInsertPosition.UnderBottomRow):
                    // Equals Count, so the items are appended after the last element of the
                    // source.
                    nInsertIndexOfDataSource = oGridDataSource.Count - 1 + 1;
                    break;

                case (EnumInsertPosition.Top):
                    // Reached from the None focus row, where Top is the only position allowed; for
                    // an empty source this is the only valid index.
                    nInsertIndexOfDataSource = 0;
                    break;
                default:
                    return (false);
            }

            // Valid indexes run from 0 to Count inclusive, with Count meaning append; any other
            // value fails.
            if (0 > nInsertIndexOfDataSource || oGridDataSource.Count < nInsertIndexOfDataSource)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Picks the row to focus from the table result: the last inserted item, the row focused
        /// before the insert, or the last visible row after the insert. It then focuses that row;
        /// None fails without changing the focus.
        /// </summary>
        private bool SetFocusToRowAfterInsert(EnumFocusedRowAfterInsert eAfterFocus, object oFocusedRowBeforeInsert, object oBottomOfInsertRow)
        {
            // 追加用フォーカスロウ
            object oFocusRow = null;
            // 挿入後のフォーカス位置を決定
            switch (eAfterFocus)
            {
                case (EnumFocusedRowAfterInsert.BottomInsertedRows):
                    oFocusRow = oBottomOfInsertRow;
                    break;
                case (EnumFocusedRowAfterInsert.FocusedRow):
                    oFocusRow = oFocusedRowBeforeInsert;
                    break;
                case (EnumFocusedRowAfterInsert.BottomRow):
                    // Read after the insert, so this is the grid's bottom row including any rows
                    // just appended.
                    oFocusRow = this.Grid.GetRow(this.Grid.VisibleRowCount - 1);
                    break;
                case (EnumFocusedRowAfterInsert.None):
                    return (false);
            }

            // 挿入した行にフォーカスを移動させる。
            if (false == SetGridFocus(oFocusRow))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Walks row handles from the focused one up to VisibleRowCount - 1 and takes the first row
        /// not in the delete list. It returns true even when none is found, leaving null.
        /// </summary>
        private bool GetFocusedRowAfterDelete(int nFocusedRowHandle, IList oDeleteItems, out object oFocusedRowAfterDelete)
        {
            oFocusedRowAfterDelete = null;
            // 選択している行に下の行が存在するか
            for (int i = nFocusedRowHandle; i < Grid.VisibleRowCount; ++i)
            {
                object oRow = Grid.GetRow(i);
                if (false == oDeleteItems.Contains(oRow))
                {
                    oFocusedRowAfterDelete = oRow;
                    break;
                }
            }
            return (true);
        }

        private bool GetFocusedRowAfterDelete(int nFocusedRowHandle, object oDeleteItem, out object oFocusedRowAfterDelete)
        {
            oFocusedRowAfterDelete = null;
            // 選択している行に下の行が存在するか
            for (int i = nFocusedRowHandle; i < Grid.VisibleRowCount; ++i)
            {
                object oRow = Grid.GetRow(i);
                if (false == object.Equals(oRow, oDeleteItem))
                {
                    oFocusedRowAfterDelete = oRow;
                    break;
                }
            }
            return (true);
        }

        /// <summary>
        /// Both tables are indexed [focus state, trigger * 2 + row type]. Rows follow
        /// EnumFocusedRowBeforeInsert (Top, Middle, Bottom, None). Columns come in pairs for Paste,
        /// Add, Insert and TextInput, each pair holding TextInput rows and then DialogInput rows.
        /// Reordering either enum shifts the lookups.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Read by column: Add with TextInput rows (column 2) and the TextInput trigger with
            /// TextInput rows (column 6) are allowed only with the focus on the bottom row, and
            /// column 7 is None everywhere. In an empty or unfocused grid only DialogInput rows can
            /// be inserted, and only at Top.
            /// </summary>
            public static readonly EnumInsertPosition[,] InsertPosition = new EnumInsertPosition[,] {
                {EnumInsertPosition.UnderFocusedRow, EnumInsertPosition.UnderFocusedRow, 
                    EnumInsertPosition.None, EnumInsertPosition.UnderBottomRow,
                    EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UpperFocusedRow, 
                    EnumInsertPosition.None, EnumInsertPosition.None},
                {EnumInsertPosition.UnderFocusedRow, EnumInsertPosition.UnderFocusedRow, 
                    EnumInsertPosition.None, EnumInsertPosition.UnderBottomRow,
                    EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UpperFocusedRow, 
                    EnumInsertPosition.None, EnumInsertPosition.None},
                {EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UnderFocusedRow, 
                    EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UnderBottomRow,
                    EnumInsertPosition.UpperFocusedRow, EnumInsertPosition.UpperFocusedRow, 
                    EnumInsertPosition.UnderBottomRow, EnumInsertPosition.None},
                {EnumInsertPosition.None, EnumInsertPosition.Top, 
                    EnumInsertPosition.None, EnumInsertPosition.Top,
                    EnumInsertPosition.None, EnumInsertPosition.Top, 
                    EnumInsertPosition.None, EnumInsertPosition.None},
            };

            /// <summary>
            /// Same cell layout as InsertPosition; a cell is usable only when both tables hold a
            /// value other than None there. For example, Paste with a TextInput row and the focus
            /// at Bottom inserts above the focused row and then focuses the last row.
            /// </summary>
            public static readonly EnumFocusedRowAfterInsert[,] FocusedRowAfterCreate = new EnumFocusedRowAfterInsert[,] {
                {EnumFocusedRowAfterInsert.BottomInsertedRows, EnumFocusedRowAfterInsert.BottomInsertedRows, 
                    EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.BottomRow,
                    EnumFocusedRowAfterInsert.BottomInsertedRows, EnumFocusedRowAfterInsert.FocusedRow, 
                    EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.None},
                {EnumFocusedRowAfterInsert.BottomInsertedRows, EnumFocusedRowAfterInsert.BottomInsertedRows, 
                    EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.BottomRow,
                    EnumFocusedRowAfterInsert.BottomInsertedRows, EnumFocusedRowAfterInsert.FocusedRow, 
                    EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.None},
                {EnumFocusedRowAfterInsert.BottomRow, EnumFocusedRowAfterInsert.BottomRow, 
                    EnumFocusedRowAfterInsert.BottomRow, EnumFocusedRowAfterInsert.BottomRow,
                    EnumFocusedRowAfterInsert.BottomInsertedRows, EnumFocusedRowAfterInsert.FocusedRow, 
                    EnumFocusedRowAfterInsert.FocusedRow, EnumFocusedRowAfterInsert.None},
                {EnumFocusedRowAfterInsert.BottomRow, EnumFocusedRowAfterInsert.BottomRow, 
                    EnumFocusedRowAfterInsert.BottomRow, EnumFocusedRowAfterInsert.BottomRow,
                    EnumFocusedRowAfterInsert.BottomRow, EnumFocusedRowAfterInsert.BottomRow, 
                    EnumFocusedRowAfterInsert.None, EnumFocusedRowAfterInsert.None},
            };
        }
        /// <summary>
        /// Values 0 to 3 are the row indexes of the Const tables, so the order of the members
        /// matters.
        /// </summary>
        private enum EnumFocusedRowBeforeInsert
        {
            Top,
            Middle,
            Bottom,
            None
        }
        /// <summary>
        /// SetFocusToRowAfterInsert acts on these; None marks a table cell where insertion is
        /// refused.
        /// </summary>
        private enum EnumFocusedRowAfterInsert
        {
            FocusedRow,
            BottomInsertedRows,
            BottomRow,
            None
        }
        /// <summary>
        /// None marks a table cell where insertion is refused.
        /// </summary>
        private enum EnumInsertPosition
        {
            UnderFocusedRow,
            UpperFocusedRow,
            UnderBottomRow,
            Top,
            None
        }
        /// <summary>
        /// TextInput and DialogInput (0 and 1) are the column offset within each trigger's pair;
        /// None is -1 and is rejected before the index is computed.
        /// </summary>
        public enum EnumNewRowType
        {
            TextInput,
            DialogInput,
            None = -1
        }
        /// <summary>
        /// The value times two gives the first of the trigger's two table columns, so the order of
        /// the members matters.
        /// </summary>
        public enum EnumInsertRowTrigger
        {
            Paste,
            Add,
            Insert,
            TextInput,
        }
        public enum EnumDeleteRowType
        {
            Cut,
            Delete,
        }
        #endregion

        #region ソートの処理

        /// <summary>
        /// ミラーソート中にリクエストされた通知
        /// </summary>
        /// <param name="eOldSortOrder">前回（現在ソートしている順序）のSortOrder</param>
        /// <param name="eNewSortOrder">今回（リクエスト）のSortOrder</param>
        private void NotifyRequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            RequestSortEventHandler temp = RequestSort;

            if (null != RequestSort)
            {
                // PostEditor commits the active cell editor's value before the handlers run, so
                // they see data that includes the pending edit.
                this.PostEditor();
                temp(eOldSortOrder, oOldSortedColumn, eNewSortOrder, oNewSortedColumn);
            }
        }

        /// <summary>
        /// ミラーソートで利用するコントロールの昇順降順・ソートなしの順序を変更する（列分）
        /// </summary>
        /// <param name="eRequestSortOrder">リクエストされたソートオーダー</param>
        /// <param name="SortColumn">ソートされる列</param>
        /// <returns></returns>
        private bool ExchangeMlSortOrderProperty(EnumSortOrder eRequestSortOrder, MlGridColumn SortColumn)
        {
            // Sets the requested order on the matching column and None on every other exact-type
            // MlGridColumn among the visible columns. At most one of those stays marked, so the
            // next GetSortedColumn does not report Error because of them. Returns true in all
            // cases.
            foreach (GridColumn oColumn in base.VisibleColumns)
            {
                // oColumn が MyGridColumn のオブジェクトを持っている場合、EnumSortOrder をリクエスト通りに変更
                if (typeof(MlGridColumn) == oColumn.GetType())
                {
                    MlGridColumn oMyGridColumn = oColumn as MlGridColumn;
                    // If the requested column is not among the visible columns, every column ends
                    // up with None.
                    if (oColumn.Equals(SortColumn))
                    {
                        oMyGridColumn.MlSortOrder = eRequestSortOrder;
                    }
                    else
                    {
                        oMyGridColumn.MlSortOrder = EnumSortOrder.None;
                    }
                }
            }
            return (true);
        }

        /// <summary>
        /// ソートボタンを押したときにSortOrderの通知
        /// </summary>
        /// <param name="eSortOrder">リクエストされたSortOrder</param>
        /// <param name="oColumn">ソートされる列</param>
        private void NotifyRequestSortColumnInputControl(EnumSortOrderInput eSortOrder, TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl oColumn)
        {
            // Unlike NotifyRequestSort, the active editor is not posted before the handler runs.
            if (null != RequestSortColumnInputCtrl)
            {
                RequestSortColumnInputCtrl(eSortOrder, oColumn);
            }
        }

        /// <summary>
        /// ミラーソートで利用するコントロールの昇順降順・ソートなしの順序を変更する（列分）
        /// </summary>
        /// <param name="eRequestSortOrder">リクエストされたソートオーダー</param>
        /// <param name="SortColumn">ソートされる列</param>
        /// <returns></returns>
        private bool ExchangeColomnSortOrderProperty(EnumSortOrderInput eSortOrder, TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl oColumnInput)
        {
            // Same exchange for ColumnInputControl columns, on SortInputMark, matching the exact
            // type.
            foreach (GridColumn oColumn in base.VisibleColumns)
            {
                // oColumn が MyGridColumn のオブジェクトを持っている場合、EnumSortOrder をリクエスト通りに変更
                if (oColumn.GetType() == typeof(TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl))
                {
                    TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl oMyGridColumn = oColumn as TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl;
                    if (oMyGridColumn.Equals(oColumnInput))
                    {
                        oMyGridColumn.SortInputMark = eSortOrder;
                    }
                    else
                    {
                        oMyGridColumn.SortInputMark = EnumSortOrderInput.None;
                    }
                }
            }
            return (true);
        }

        /// <summary>
        /// テーブルのベースのクリック
        /// ソートの際には、本処理を利用するService.Viewが見難くなるので、ベースで処理する
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            TableViewHitInfo viewHitInfo = CalcHitInfo(e.OriginalSource as DependencyObject);

            // Reacts only to a column header released while pressed in the header area; every
            // other release goes straight to base.
            if (TableViewHitTest.ColumnHeader == viewHitInfo.HitTest &&
               typeof(GridColumnHeader) == e.OriginalSource.GetType() &&
                (e.OriginalSource as Button).IsPressed)
            {
                // OnPreviewLeftMouseButtonUp のイベントの時のみ、本コードを配置しないとイベントが走る回数が多くなって処理をループする（原因不明）
                if (typeof(MlGridColumn) == viewHitInfo.Column.GetType())
                {
                    MlGridColumn cMyGridColumn = viewHitInfo.Column as MlGridColumn;

                    // Needs a column that allows ml sorting, a RequestSort handler, and a source
                    // that CanExecuteMlSort accepts.
                    if (true == cMyGridColumn.AllowMlSorting &&
                        null != RequestSort &&
                        true == CanExecuteMlSort)
                    {
                        // Each click cycles the order: None becomes Descending, and Descending
                        // becomes Ascending. On an Ascending column no branch matches and eOrder
                        // stays None, which clears the mark, so repeated clicks go Descending,
                        // Ascending, unsorted.
                        EnumSortOrder eOrder = EnumSortOrder.None;

                        // SortOrder を取得し、リクエストするオーダーを決める
                        if (EnumSortOrder.None == cMyGridColumn.MlSortOrder)
                        {
                            eOrder = EnumSortOrder.Descending;
                        }
                        else if (EnumSortOrder.Descending == cMyGridColumn.MlSortOrder)
                        {
                            eOrder = EnumSortOrder.Ascending;
                        }
                        else if (EnumSortOrder.None == cMyGridColumn.MlSortOrder)
                        {
                            eOrder = EnumSortOrder.Ascending;
                        }

                        // 昇順降順・ソートなしの順序を変更する
                        EnumSortOrder eOldSortOrder;
                        // The old state is read before the exchange, as in MlSort; nothing is
                        // raised if more than one column was marked.
                        MlGridColumn SortedColumn;

                        // 前回のソートを取得
                        if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out SortedColumn) &&
                            true == ExchangeMlSortOrderProperty(eOrder, cMyGridColumn))
                        {
                            // SortOrder の変更を通知
                            NotifyRequestSort(eOldSortOrder, SortedColumn, eOrder, cMyGridColumn);
                        }
                    }
                }
                else if (typeof(TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl) == viewHitInfo.Column.GetType())
                {
                    TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl ColInputCtrl = viewHitInfo.Column as TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl;

                    // This branch has no AllowMlSorting check; a handler and a sortable source are
                    // enough.
                    if (null != RequestSortColumnInputCtrl && true == CanExecuteMlSort)
                    {
                        // This starts at Ascending, and the branches below choose the next order
                        // from the current mark.
                        EnumSortOrderInput eOrder = EnumSortOrderInput.Ascending;

                        // SortOrder を取得し、リクエストするオーダーを決める
                        if (EnumSortOrderInput.None == ColInputCtrl.SortInputMark)
                        {
                            // With these branches, clicks go from None to Descending, from
                            // Descending to Ascending, and from Ascending back to Descending, so a
                            // ColumnInputControl header never returns to None by clicking.
                            eOrder = EnumSortOrderInput.Descending;
                        }
                        else if (EnumSortOrderInput.Descending == ColInputCtrl.SortInputMark)
                        {
                            eOrder = EnumSortOrderInput.Ascending;
                        }
                        else if (EnumSortOrderInput.Ascending == ColInputCtrl.SortInputMark)
                        {
                            eOrder = EnumSortOrderInput.Descending;
                        }

                        // 昇順降順・ソートなしの順序を変更する
                        if (true == ExchangeColomnSortOrderProperty(eOrder, ColInputCtrl))
                        {
                            // SortOrder の変更を通知
                            NotifyRequestSortColumnInputControl(eOrder, ColInputCtrl);
                        }
                    }
                }
            }

            // Base handling runs after the custom handling on every path.
            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// 右クリックメニューを開く前に、ソートボタンを制御
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void RaiseShowGridMenu(GridMenuEventArgs e)
        {
            // Grid のメニューを開く前に、テーブルにソート可能な列が存在するかを判定し、開こうとするメニューの項目の可視性を変更する
            if (e.MenuType == GridMenuType.Column)
            {
                // Column menus get the ascending and descending items and their separator only
                // when the column is an MlGridColumn that allows ml sorting and RequestSort has a
                // handler. The items are enabled only when CanExecuteMlSort holds, and every other
                // column menu hides them.
                if (e.MenuInfo.Column is MlGridColumn)
                {
                    MlGridColumn oColumn = e.MenuInfo.Column as MlGridColumn;

                    // 列がミラーソートのボタンを利用する
                    if (true == oColumn.AllowMlSorting)
                    {
                        // ソート機能の項目が存在する場合
                        if (null != RequestSort)
                        {
                            // ソートボタンを表示させる
                            this.BarSortAsc.IsVisible = true;
                            this.BarSortDec.IsVisible = true;
                            this.BarSeparator.IsVisible = true;
                            // Remembered for the item click handlers, which sort this column.
                            m_oColumnMenuOpendColumn = oColumn;

                            // ソートが可能かを判定
                            if (false == CanExecuteMlSort)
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
                            // ソートボタンを非表示にさせる
                            this.BarSortAsc.IsVisible = false;
                            this.BarSortDec.IsVisible = false;
                            this.BarSeparator.IsVisible = false;
                        }
                    }
                    else
                    {
                        // ソートボタンを非表示にさせる
                        this.BarSortAsc.IsVisible = false;
                        this.BarSortDec.IsVisible = false;
                        this.BarSeparator.IsVisible = false;
                    }
                }
                else
                {
                    // ソートボタンを非表示にさせる
                    this.BarSortAsc.IsVisible = false;
                    this.BarSortDec.IsVisible = false;
                    this.BarSeparator.IsVisible = false;
                }
            }

            // Base raises the menu after the visibility of the sort items has been set.
            base.RaiseShowGridMenu(e);

            // RowMenu
            if (null == e.MenuType || e.MenuType == GridMenuType.RowCell)
            {
                // 編集中はメニュー項目を非表示にする
                bool bIsVisible = (null == e.Source.ActiveEditor);
                // Visibility is reset on every open, so links hidden during editing reappear once
                // no editor is active; entries that are not BarItemLink keep their visibility.
                for (int i = 0; i < e.Source.RowCellMenuCustomizations.Count; ++i)
                {
                    BarItemLink oLink = e.Source.RowCellMenuCustomizations[i] as BarItemLink;
                    if (null != oLink)
                    {
                        oLink.IsVisible = bIsVisible;
                    }
                }
            }
        }

        /// <summary>
        /// 昇順ソートボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarSortAsc_ItemClick(object sender, ItemClickEventArgs e)
        {
            // 前回のソートを取得
            EnumSortOrder eOldSortOrder;
            // Uses the column recorded when the menu opened. The items are disabled when
            // CanExecuteMlSort fails, so that check is not repeated here; the old state is read
            // before the marks change.
            MlGridColumn oOldSortedColumn;
            if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out oOldSortedColumn) &&
                true == ExchangeMlSortOrderProperty(EnumSortOrder.Ascending, m_oColumnMenuOpendColumn))
            {
                //リクエストしたことを通知
                NotifyRequestSort(eOldSortOrder, oOldSortedColumn, EnumSortOrder.Ascending, m_oColumnMenuOpendColumn);
            }
        }

        /// <summary>
        /// 降順ソートボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarSortDec_ItemClick(object sender, ItemClickEventArgs e)
        {
            // 前回のソートを取得
            EnumSortOrder eOldSortOrder;
            // Same as the ascending handler, with Descending.
            MlGridColumn oOldSortedColumn;
            if (EnumResult.OK == GetSortedColumn(out eOldSortOrder, out oOldSortedColumn) &&
                true == ExchangeMlSortOrderProperty(EnumSortOrder.Descending, m_oColumnMenuOpendColumn))
            {
                //リクエストしたことを通知
                NotifyRequestSort(eOldSortOrder, oOldSortedColumn, EnumSortOrder.Descending, m_oColumnMenuOpendColumn);
            }
        }
        #endregion

        #region テーブルの右クリックメニューを削除する
        /// <summary>
        /// テーブルの右クリックメニューを削除する
        /// </summary>
        private void RemoveDefaultColumnContextMenu()
        {
            // Each action removes the built-in column menu item with that name, so the names must
            // match the grid's own item names exactly. Items not listed, such as the best-fit
            // entries whose captions the custom localizer changes, stay in the menu.
            DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction oDelMenu;

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ClearFilter";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemClearGrouping";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemClearGroupSummarySorting";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemClearSorting";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemColumnChooser";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "FilterEditor";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "FixedStyleLeft";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "FixedStyleNone";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "FixedStyleRight";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "FixedStyle";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemFullCollapse";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemFullExpand";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemGroupBox";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemGroupColumn";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemGroupSummaryEditor";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "GroupInterval";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "GroupIntervalDay";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "GroupIntervalMonth";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "GroupIntervalNone";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "GroupIntervalSmart";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "GroupIntervalYear";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemSortAscending";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemSortBySummary";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemSortDescending";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "UnboundExpressionEditor";
            this.ColumnMenuCustomizations.Add(oDelMenu);

            oDelMenu = new RemoveBarItemAndLinkAction();
            oDelMenu.ItemName = "ItemUnGroupColumn";
            this.ColumnMenuCustomizations.Add(oDelMenu);
        }
        #endregion

        /// <summary>
        /// Only Return and Tab get the extra handling; every other key goes straight to base.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // キーを押した時のオーバーライド処理を最適化
            if (e.Key != Key.Return && e.Key != Key.Tab)
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            bool bIsClosed = false;
            // If the active editor is a combo box with an open popup, the popup is closed. The key
            // is not marked handled, so it still goes on to base below.
            if (null != this.ActiveEditor && this.ActiveEditor is ComboBoxEdit)
            {
                // コンボボックスが展開していれば閉じて終了する。
                ComboBoxEdit oCombo = this.ActiveEditor as ComboBoxEdit;
                if(oCombo.IsPopupOpen)
                {
                    oCombo.ClosePopup();
                    // bIsClosed is set only if the popup reports closed after ClosePopup; it then
                    // blocks the Ctrl+Return newline branch.
                    if (!oCombo.IsPopupOpen)
                    {
                        bIsClosed = true;
                    }
                }
            }

            // Ctrl+リターンキーで改行を入れる挙動を行っているが、元から改行してしまうので修正させる
            if (e.Key == Key.Return && ModifierKeys.Control == Keyboard.Modifiers && !bIsClosed  && this.ActiveEditor is TextEdit)
            {
                // Ctrl alone (the modifiers must equal Control) with Return inside a text editor
                // inserts a newline through LibString.AddTextNewLine and marks the key handled.
                // Base therefore never sees the key, and the focused row does not change.
                TextEdit oText = this.ActiveEditor as TextEdit;

                if (null != oText)
                {
                    LibString.AddTextNewLine(oText);
                    e.Handled = true;
                    return;
                }
            }
            // フォーカスの行を保持する
            int nOldFocusedRowHandle = this.FocusedRowHandle;

            // 元々のイベントを呼ぶ
            base.OnPreviewKeyDown(e);


            // リターンキーで下に移動した後のフォーカスの行を取得
            int nNowFocusedRowHandle = this.FocusedRowHandle;
            // The focused handle is recorded before base runs, because base may move the focus,
            // for example Return moving to the next row. If the handle is unchanged, the selection
            // is left alone.
            if (nOldFocusedRowHandle == nNowFocusedRowHandle)
            {
                // 移動していないので処理を終了する
                return;
            }

            // テーブルの選択内容を削除する
            this.ClearSelection();
            // The selection is cleared and set to the newly focused row, so after moving from
            // handle 2 to 3 only row 3 is selected.
            this.SelectRow(nNowFocusedRowHandle);
        }

        /// <summary>
        /// Subscribes once per load of the grid. If Grid is still null nothing happens and the flag
        /// stays false, so a later Loaded can try again. The initial focus is set only together
        /// with the subscription.
        /// </summary>
        private void MlTableView_Loaded(object sender, RoutedEventArgs e)
        {
            if (false == m_bIsRegisterdItemsSourceChangedEvent && null != Grid)
            {
                m_bIsRegisterdItemsSourceChangedEvent = true;
                Grid.Unloaded += Grid_Unloaded;
                Grid.ItemsSourceChanged += Grid_ItemsSourceChanged;
                if (AllowInitializeFocus)
                {
                    InitializeFocus();
                }
            }
        }

        /// <summary>
        /// Removes both handlers and resets the flag, so loading the grid again subscribes once
        /// more without adding duplicates.
        /// </summary>
        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_bIsRegisterdItemsSourceChangedEvent && null != Grid)
            {
                Grid.Unloaded -= Grid_Unloaded;
                Grid.ItemsSourceChanged -= Grid_ItemsSourceChanged;
                m_bIsRegisterdItemsSourceChangedEvent = false;
            }
        }

        /// <summary>
        /// A new or cleared source no longer matches the marks, so all are reset before refocusing;
        /// no sort event is raised for this reset.
        /// </summary>
        private void Grid_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            // データのクリアや設定を行った場合、ソートアイコンを削除する
            AllClearMlSortSymbol();

            if (AllowInitializeFocus)
            {
                InitializeFocus();
            }
        }
    }
}
