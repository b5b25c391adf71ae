using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 카드형으로 외형을 지원하는 그리드 컨트롤 (CardView 상속)
    /// </summary>
    public partial class MlCardView : CardView, IMlGridView
    {
        public MlCardView()
        {
            InitializeComponent();

            this.Loaded += MlCardView_Loaded;

            // Remove Default ContextMenu Item
            RemoveDefaultColumnContextMenu();

            // Initialize MlCardView Property
            InitializeProperty();
        }

        #region [(+) Visiable or Enabled False Properties]
        // Column 아이콘 메뉴 사용 금지
        new public bool AllowColumnFiltering
        {
            // Always reports false whatever the base value holds; the private setter forces the
            // base to false, so only this class can write through this member.
            get { return false; }
            private set { base.AllowColumnFiltering = false; }
        }

        // Column 아이콘 메뉴 사용 금지
        new public bool AllowDateTimeGroupIntervalMenu
        {
            get { return false; }
            private set { base.AllowDateTimeGroupIntervalMenu = false; }
        }

        // Column 아이콘 메뉴 사용 금지
        new public bool AllowFilterEditor
        {
            // Reports bool while the base property is a DefaultBoolean; the setter maps it to
            // DefaultBoolean.False, so this member can never switch the editor back on.
            get { return false; }
            private set { base.AllowFilterEditor = DevExpress.Utils.DefaultBoolean.False; }
        }

        // Column 아이콘 메뉴 사용 금지
        new public bool AllowGrouping
        {
            get { return false; }
            private set { base.AllowGrouping = false; }
        }

        // Column 이동 불가
        new public bool AllowMoveColumnToDropArea
        {
            get { return false; }
            private set { base.AllowMoveColumnToDropArea = false; }
        }

        // Column 아이콘 메뉴 사용 금지
        new public bool AllowSorting
        {
            get { return false; }
            private set { base.AllowSorting = false; }
        }

        // GroupPanel에 HeaderColumn 표시 안됨
        new public bool ShowGroupedColumns
        {
            get { return false; }
            private set { base.ShowGroupedColumns = false; }
        }

        // GroupPanel 표시 하지 않음
        new public bool ShowGroupPanel
        {
            get { return false; }
            private set { base.ShowGroupPanel = false; }
        }
        #endregion [(+) Visiable or Enabled False Properties]

        #region [(+) Focus Initialize Method (ShowButtonPanelFooter 기능이 없어서)]
        /// <summary>
        /// ItemsSource에 Binding되면 자동으로 포커싱 처리를 하는 기능 제공
        /// MlCheckListView.AllowInitializeFocus 공개 속성
        /// ShowButtonPanelFooter="True" 파라메터와 연관되어 있음
        /// 반드시 ItemsSource 바인딩없이 포커스 초기화를 진행하는 경우 AllowInitializeFocus 속성을 False로 설정해야 한다.
        /// </summary>
        public bool AllowInitializeFocus
        {
            get { return (bool)GetValue(AllowInitializeFocusProperty); }
            set { SetValue(AllowInitializeFocusProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so every MlCardView refocuses its first row on load and on each
        /// ItemsSource change unless a caller sets this to false before those events.
        /// </summary>
        public static readonly DependencyProperty AllowInitializeFocusProperty =
                DependencyProperty.Register("AllowInitializeFocus", typeof(bool), typeof(MlCardView), new PropertyMetadata(true));
        #endregion [(+) Focus Initialize Method (ShowButtonPanelFooter 기능이 없어서)]

        #region [(-) Private Read-Only Properties]
        /// <summary>
        /// Grid Item을 둘 이상 포함하고 Sort 가능한 상태인지 확인
        /// </summary>
        private bool CanExecuteMlSort
        {
            // Only sources implementing the generic IList<T> count; a non-generic IList or an
            // IEnumerable always yields false here even when it has items.
            get
            {
                IList oResourceItemsSource = null;
                if (Grid.ItemsSource != null && IsGenericsIList(Grid.ItemsSource.GetType()))
                {
                    oResourceItemsSource = (IList)Grid.ItemsSource;
                    if (oResourceItemsSource != null && oResourceItemsSource.Count > 0)
                    {
                        // ARRAY 바인딩의 경우, NEW ITEM ROW를 NULL 값으로 처리한다.
                        // NULL 값이 추가되는 OC에 대해서, NULL.Equals 메쏘드를 사용하는 실행 구문(Find)에 Error 발생
                        // 이를 방지하기 위해 Return 처리한다.
                        if (oResourceItemsSource.Contains(null) && oResourceItemsSource.Count == 1)
                        {
                            // A source whose only item is null holds just the new-item
                            // placeholder, so it is treated as having nothing to sort; a null
                            // among other items still yields true.
                            return false;
                        }
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion [(-) Private Read-Only Properties]

        #region [(-) Private Properties]
        /// <summary>
        /// Guards against adding the grid handlers twice when Loaded fires more than once, for
        /// example after the control is moved in the visual tree.
        /// </summary>
        private bool IsRegisterdItemsSourceChangedEvent { get; set; }
        #endregion [(-) Private Properties]

        #region [(+) Private Static Class : Localization Const]
        /// <summary>
        /// MlGridView에서 명시적으로 로컬 리소스를 구현해야 하는 ContextMenu 리소스
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Resource key strings for context menu entries; they must match the keys the grid
            /// resources are looked up by, so a typo silently loses the localized text.
            /// </summary>
            public struct ResourceKeys
            {
                public struct GridControl
                {
                    public const string MenuBestFitContent = "GridControl.MenuBestFitContent";
                    public const string MenuBestFitAllContent = "GridControl.MenuBestFitAllContent";
                    public const string MenuSortAscContent = "GridControl.MenuSortAscContent";
                    public const string MenuSortDecContent = "GridControl.MenuSortDecContent";
                }
            }
        }
        #endregion [(+) Private Static Class : Localization Const]

        #region [(+) Public Override Method : IMlGridView]
        /// <summary>
        /// 기존 그리드뷰의 데이터를 기반으로 새로운 포커스를 지정하는 핸들러
        /// ItemsSource가 ObservableCollection<T>으로 구성된 경우 객체 비교를 통해 정확히 포커스 위치를 찾아준다.
        /// 속성으로 AllowProperty 계열을 조정하여 HitInfo가 없는 공간 등과 같이 잘못된 명령어로 포커스가 변경되는 것 또한 방지할 수 있다.
        /// </summary>
        /// <param name="View"></param>
        /// <returns></returns>
        public bool SetGridFocus(object FocusedItem)
        {
            // Case Default
            // ObservableCollection<T>의 경우 비교 대상 객체가 동일하여도 RowHandle의 경우 비교 대상이 다른 객체(리스트 행지표)가 되므로 .Equals로 비교하는 것이 적절하다.
            // Item을 비교하는 경우 RowHandle을 비교하는 것보다 결과의 충실성이 높아진다.
            return MlGridView.SetGridFocus(this, FocusedItem);
        }

        /// <summary>
        /// 그리드 선택 Row와 포커스 Row가 동일한지 판단
        /// </summary>
        /// <returns>True:동일, False:그외</returns>
        public bool IsEqualSelectedRowFocusedRow()
        {
            return MlGridView.IsEqualSelectedRowFocusedRow(this);
        }

        /// <summary>
        /// Row 선택만으로 데이터가 변경되지 않는 DataRow 또는 NullRow(신규행 추가 행)가 선택 되었는지 판단한다.
        /// </summary>
        /// <param name="IsNullRowValid">NullRow(신규행 추가 행) 판단을 포함할 것인지"True:포함,False:미포함" </param>
        /// <returns>True:데이터행,False:그외</returns>
        public bool IsSelectedDataRow(bool IsNullRowValid = false)
        {
            return MlGridView.IsSelectedDataRow(this, IsNullRowValid);
        }

        /// <summary>
        /// 현재 포커스 상태의 HandleKey 및 데이터 모델을 반환
        /// </summary>
        /// <param name="RowHandle"></param>
        /// <param name="FocusedItem"></param>
        /// <returns></returns>
        public bool GetFocusedItem(out int RowHandle, out object FocusedItem)
        {
            return MlGridView.GetFocusedItem(this, out RowHandle, out FocusedItem);
        }

        /// <summary>
        /// 선택 된 항목이 하나만 선택 된 경우의 데이터 모델을 반환
        /// 선택된 항목은 둘 이상이나, 동일하거나 DataRowHandle 관계의 아닌 NullRowHandle  같은 경우 항목으로 선택 되는 경우에 대한 기본 검증
        /// </summary>
        /// <param name="SelectedItem"></param>
        /// <returns></returns>
        public bool GetSelectedItem(out object SelectedItem)
        {
            return MlGridView.GetSelectedItem(this, out SelectedItem);
        }

        /// <summary>
        /// 현재 포커싱 된 Row의 RowHandle 반환 (+음수의 GroupRow도 반환함)
        /// </summary>
        public int GetFocusedRowHandle()
        {
            return MlGridView.GetFocusedRowHandle(this);
        }

        /// <summary>
        /// 해당 그리드뷰의 포커스 위치를 초기화
        /// </summary>
        /// <param name="View"></param>
        public void InitializeFocus()
        {
            MlGridView.InitializeFocus(this);
        }
        #endregion [(+) Public Override Method : IMlGridView]

        #region [(-) Private Method]
        /// <summary>
        /// ContextMenu에서 원치 않는 항목(DefaultItem) 제거
        /// </summary>
        private void RemoveDefaultColumnContextMenu()
        {
            // Each action removes one built-in column menu entry by its ItemName; a name that
            // matches no item is simply not found, so misspelt names fail silently rather than
            // throwing.
            var oBarCleanFilterRemoveAction = new RemoveBarItemAndLinkAction();   // "필터 초기화"
            oBarCleanFilterRemoveAction.ItemName = "ClearFilter";
            // Customizations are added in the constructor, before any menu is built, so every
            // column menu the view opens already has these entries removed.
            this.ColumnMenuCustomizations.Add(oBarCleanFilterRemoveAction);

            var oBarGroupClearRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹 해제"
            oBarGroupClearRemoveAction.ItemName = "ItemClearGrouping";
            this.ColumnMenuCustomizations.Add(oBarGroupClearRemoveAction);

            var oBarGroupSortClearRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹 정렬 해제"
            oBarGroupSortClearRemoveAction.ItemName = "ItemClearGroupSummarySorting";
            this.ColumnMenuCustomizations.Add(oBarGroupSortClearRemoveAction);

            var oBarClearSortingRemoveAction = new RemoveBarItemAndLinkAction(); // "정렬 해제"
            oBarClearSortingRemoveAction.ItemName = "ItemClearSorting";
            this.ColumnMenuCustomizations.Add(oBarClearSortingRemoveAction);

            var orBarColumnChooserRemoveAction = new RemoveBarItemAndLinkAction(); // "열 선택 사용자 정의" 
            orBarColumnChooserRemoveAction.ItemName = "ItemColumnChooser";
            this.ColumnMenuCustomizations.Add(orBarColumnChooserRemoveAction);

            var orBarFilterEditorRemoveAction = new RemoveBarItemAndLinkAction(); // "필터 조건 사용자 정의"
            orBarFilterEditorRemoveAction.ItemName = "FilterEditor";
            this.ColumnMenuCustomizations.Add(orBarFilterEditorRemoveAction);

            // The FixedStyle entries together cover the left, none, right and parent items of the
            // column fixing menu; removing only some would leave a partial submenu.
            var oDevExxFixedStyleLeftRemoveAction = new RemoveBarItemAndLinkAction(); // "열 인설트"
            oDevExxFixedStyleLeftRemoveAction.ItemName = "FixedStyleLeft";
            this.ColumnMenuCustomizations.Add(oDevExxFixedStyleLeftRemoveAction);

            var oDevExxFixedStyleNoneRemoveAction = new RemoveBarItemAndLinkAction();
            oDevExxFixedStyleNoneRemoveAction.ItemName = "FixedStyleNone";
            this.ColumnMenuCustomizations.Add(oDevExxFixedStyleNoneRemoveAction);

            var oDevExxFixedStyleRightRemoveAction = new RemoveBarItemAndLinkAction();
            oDevExxFixedStyleRightRemoveAction.ItemName = "FixedStyleRight";
            this.ColumnMenuCustomizations.Add(oDevExxFixedStyleRightRemoveAction);

            var oDevExxFixedStyleRemoveAction = new RemoveBarItemAndLinkAction();
            oDevExxFixedStyleRemoveAction.ItemName = "FixedStyle";
            this.ColumnMenuCustomizations.Add(oDevExxFixedStyleRemoveAction);

            var oItemFullCollapseAction = new RemoveBarItemAndLinkAction(); // 모든 그룹 축소
            oItemFullCollapseAction.ItemName = "ItemFullCollapse";
            this.ColumnMenuCustomizations.Add(oItemFullCollapseAction);

            var oItemFullExpandAction = new RemoveBarItemAndLinkAction();  // 모든 그룹 펼치기
            oItemFullExpandAction.ItemName = "ItemFullExpand";
            this.ColumnMenuCustomizations.Add(oItemFullExpandAction);

            var oItemGroupBoxRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹핑 헤더박스에 끌어놓으세요."
            oItemGroupBoxRemoveAction.ItemName = "ItemGroupBox";
            this.ColumnMenuCustomizations.Add(oItemGroupBoxRemoveAction);

            var oItemGroupColumnRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹핑 해제"
            oItemGroupColumnRemoveAction.ItemName = "ItemGroupColumn";
            this.ColumnMenuCustomizations.Add(oItemGroupColumnRemoveAction);

            var oItemGroupSummaryEditor = new RemoveBarItemAndLinkAction(); // "요약 차트" (Object, System.Char)
            oItemGroupSummaryEditor.ItemName = "ItemGroupSummaryEditor";
            this.ColumnMenuCustomizations.Add(oItemGroupSummaryEditor);

            // The GroupInterval entries appear only for DateTime columns; they are removed here
            // even though AllowDateTimeGroupIntervalMenu is also turned off below.
            var oGroupIntervalRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹핑 단위" (System.DateTime)
            oGroupIntervalRemoveAction.ItemName = "GroupInterval";
            this.ColumnMenuCustomizations.Add(oGroupIntervalRemoveAction);

            var oGroupIntervalDayRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹 단위 일자" (System.DateTime)
            oGroupIntervalDayRemoveAction.ItemName = "GroupIntervalDay";
            this.ColumnMenuCustomizations.Add(oGroupIntervalDayRemoveAction);

            var oItemGroupIntervalMonthRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹 단위 월" (System.DateTime)
            oItemGroupIntervalMonthRemoveAction.ItemName = "GroupIntervalMonth";
            this.ColumnMenuCustomizations.Add(oItemGroupIntervalMonthRemoveAction);

            var oItemDateTimeGroupIntervalNoneRemoveAction = new RemoveBarItemAndLinkAction(); // "날짜 그룹 안함" (System.DateTime)
            oItemDateTimeGroupIntervalNoneRemoveAction.ItemName = "GroupIntervalNone";
            this.ColumnMenuCustomizations.Add(oItemDateTimeGroupIntervalNoneRemoveAction);

            var oGroupIntervalSmartRemoveAction = new RemoveBarItemAndLinkAction(); // "범위에 따라 그룹 설정" (System.DateTime)
            oGroupIntervalSmartRemoveAction.ItemName = "GroupIntervalSmart";
            this.ColumnMenuCustomizations.Add(oGroupIntervalSmartRemoveAction);

            var oItemGroupIntervalYearRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹 단위 연도" (System.DateTime)
            oItemGroupIntervalYearRemoveAction.ItemName = "GroupIntervalYear";
            this.ColumnMenuCustomizations.Add(oItemGroupIntervalYearRemoveAction);

            var oItemSearchAction = new RemoveBarItemAndLinkAction(); // "필터 행 표시 (검색엔진 > 미러링)"
            oItemSearchAction.ItemName = "SearchPanel";
            this.ColumnMenuCustomizations.Add(oItemSearchAction);

            var oItemSortAscendingRemoveAction = new RemoveBarItemAndLinkAction(); // "오름차순"
            oItemSortAscendingRemoveAction.ItemName = "ItemSortAscending";
            this.ColumnMenuCustomizations.Add(oItemSortAscendingRemoveAction);

            var oItemSortBySummaryRemoveAction = new RemoveBarItemAndLinkAction(); // "요약별 정렬"
            oItemSortBySummaryRemoveAction.ItemName = "ItemSortBySummary";
            this.ColumnMenuCustomizations.Add(oItemSortBySummaryRemoveAction);

            var oItemSortDescendingRemoveAction = new RemoveBarItemAndLinkAction(); // "내림차순"
            oItemSortDescendingRemoveAction.ItemName = "ItemSortDescending";
            this.ColumnMenuCustomizations.Add(oItemSortDescendingRemoveAction);

            var oItemUnBoundExpressionEditorRemoveAction = new RemoveBarItemAndLinkAction(); // "바인딩할 수 없는 수식 편집기"
            oItemUnBoundExpressionEditorRemoveAction.ItemName = "UnboundExpressionEditor";
            this.ColumnMenuCustomizations.Add(oItemUnBoundExpressionEditorRemoveAction);

            var oItemUnGroupColumnRemoveAction = new RemoveBarItemAndLinkAction(); // "그룹 제거"
            oItemUnGroupColumnRemoveAction.ItemName = "ItemUnGroupColumn";
            this.ColumnMenuCustomizations.Add(oItemUnGroupColumnRemoveAction);
        }

        /// <summary>
        /// MlGridView 속성 초기화
        /// </summary>
        private void InitializeProperty()
        {
            // 필수 Default 속성 반영
            this.AllowColumnFiltering = false;
            // Assigning through the hidden 'new' properties reaches the base properties via their
            // private setters, whatever value is written.
            this.AllowDateTimeGroupIntervalMenu = false;
            // Goes straight to the base because the hidden AllowFilterEditor is typed bool and
            // cannot carry a DefaultBoolean.
            base.AllowFilterEditor = DevExpress.Utils.DefaultBoolean.False;
            this.AllowGrouping = false;
            this.AllowMoveColumnToDropArea = false;
            this.AllowSorting = false;
            this.ShowGroupedColumns = false;
            this.ShowGroupPanel = false;
            this.NavigationStyle = GridViewNavigationStyle.Row;
            this.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            // With column headers hidden and column and group panel menus disabled, the column
            // menu removals above only matter if these settings are later turned back on.
            this.ShowColumnHeaders = false;
            this.AllowColumnMoving = false;
            this.ClipboardCopyAllowed = false;
            this.ClipboardCopyWithHeaders = false;
            this.ShowSearchPanelMode = ShowSearchPanelMode.Never;
            this.IsColumnMenuEnabled = false;       // 컬럼 헤더 우측 ContextMenu 표시 여부
            this.IsGroupPanelMenuEnabled = false;     // 그룹화 컬럼 우측 ContextMenu 표시 여부
            // Row and footer menus stay enabled while column and group menus are off, so a right
            // click on a card still opens a menu.
            this.IsRowCellMenuEnabled = true;    // Row Detail ContextMenu 표시 여부
            this.IsTotalSummaryMenuEnabled = true;  // Footer ContextMenu 표시 여부
            this.IsDeferredScrolling = false;    // 빠른 스크롤 지원 여부

            // 카드형 컨트롤의 경우 추가적인 설정
            // Card Control 기본 속성 설정
            this.CardLayout = DevExpress.Xpf.Grid.CardLayout.Rows;
            this.CardMargin = new Thickness(2);
            this.AllowCardResizing = false;

            // Footer 표시 여부
            this.ShowTotalSummary = false;

            // Home, Ctrl + Home 등 명령 처리가 가능하도록 처리
            this.IsHitTestVisible = true;
        }

        /// <summary>
        /// Sort 처리가 가능한 IList<T> 컬렉션인지 재귀로 상위 Interface 체크
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool IsGenericsIList(Type type)
        {
            // Checks only the interfaces of the runtime type, so a List<T> or an
            // ObservableCollection<T> passes and an array T[] also passes, since it implements
            // IList<T>.
            return type.GetInterfaces().Any(t =>
                t.IsGenericType
                && t.GetGenericTypeDefinition() == typeof(IList<>));
        }
        #endregion [(-) Private Method]

        #region [(+) Event Handler]
        /// <summary>
        /// WPF 표시가 완료된 시점이 Application 구동으로 인한 뷰 섹터 로드 중이 아닌 경우
        /// 그리드에 대한 이벤트를 수신하도록 처리
        /// WPF 구동 중에 Binding Event를 경유하여 무한 루프가 발생하는 경우 방지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MlCardView_Loaded(object sender, RoutedEventArgs e)
        {
            // 한 번만 등록
            if (!IsRegisterdItemsSourceChangedEvent && Grid != null)
            {
                // Set before subscribing so a reentrant Loaded during focus initialisation cannot
                // add the handlers a second time.
                IsRegisterdItemsSourceChangedEvent = true;
                // Grid is the parent GridControl; it can still be null when Loaded fires, in which
                // case nothing is registered and a later Loaded retries.
                Grid.Unloaded += Grid_Unloaded;
                Grid.ItemsSourceChanged += Grid_ItemsSourceChanged;

                // 이벤트 수신 자동 포커스 처리 활성화시
                if (this.AllowInitializeFocus) this.InitializeFocus();
            }
        }

        /// <summary>
        /// WPF 컨트롤 종료시 Event Handler 제거
        /// Grid의 ItemsSourceChanged는 중단되더라도 무의미함
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            // The flag is reset here, so after an unload and reload Loaded subscribes again
            // and focus is still initialised on source changes.
            if (IsRegisterdItemsSourceChangedEvent && Grid != null)
            {
                Grid.Unloaded -= Grid_Unloaded;
                Grid.ItemsSourceChanged -= Grid_ItemsSourceChanged;
                IsRegisterdItemsSourceChangedEvent = false;
            }
        }

        /// <summary>
        /// 그리드의 ItemsSource가 변경되는 시점에 그리드 포커스에 대한 초기화가 반드시 필요한 경우
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_ItemsSourceChanged(object sender, DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs e)
        {
            // 이벤트 수신 자동 포커스 처리 활성화시
            if (this.AllowInitializeFocus) this.InitializeFocus();
        }
        #endregion [(+) Event Handler]
    }
}
