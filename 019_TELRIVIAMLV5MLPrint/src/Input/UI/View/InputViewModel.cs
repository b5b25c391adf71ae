/*
 * Serves as the data context of the input screen: it keeps bindable state such as page numbers,
 * search text, filter and sort conditions, header brushes and area flags, and exposes ribbon and
 * routed commands whose handlers forward to Manager.Input. The constructor first builds the ribbon
 * commands and adds them to the inherited Commands list, then fills a private
 * CommandBindingCollection that SetCommandBindings later attaches to an InputView. Most Execute
 * handlers re-ask their own command's CanExecute before acting, and all page moves funnel through
 * PageCommand with a page number. CurrentFilterValues and its change handler keep IsFiltered in
 * step with the filter texts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.MLPrint.Input.Data;
using TELRIVIA.MLV5.MLPrint.Windows;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
    /// <summary>
    /// Input画面用のデータコンテキストクラス
    /// </summary>
    public class InputViewModel : WorkWindowViewModelBase
    {
        /// <summary>
        /// TopPageコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty TopPageCommandProperty = DependencyProperty.Register("TopPageCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// PrevPageコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty PrevPageCommandProperty = DependencyProperty.Register("PrevPageCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// NextPageコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty NextPageCommandProperty = DependencyProperty.Register("NextPageCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// LastPageコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty LastPageCommandProperty = DependencyProperty.Register("LastPageCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// Pageコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty PageCommandProperty = DependencyProperty.Register("PageCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// Searchコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register("SearchCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// SetFocusコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SetFocusCommandProperty = DependencyProperty.Register("SetFocusCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// Filterコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty FilterCommandProperty = DependencyProperty.Register("FilterCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// ShowFilterコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty ShowFilterCommandProperty = DependencyProperty.Register("ShowFilterCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// CloseFilterコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty CloseFilterCommandProperty = DependencyProperty.Register("CloseFilterCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// ClearFilterコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty ClearFilterCommandProperty = DependencyProperty.Register("ClearFilterCommand", typeof(RibbonCommand), typeof(InputViewModel));

        /// <summary>
        /// ListInputコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty ListInputCommandProperty = DependencyProperty.Register("ListInputCommand", typeof(RibbonCommand), typeof(InputViewModel));
                
        /// <summary>
        /// SearchPrevコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SearchPrevCommandProperty = DependencyProperty.Register("SearchPrevCommand", typeof(RoutedCommand), typeof(InputViewModel));

        /// <summary>
        /// SearchNextコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SearchNextCommandProperty = DependencyProperty.Register("SearchNextCommand", typeof(RoutedCommand), typeof(InputViewModel));

        /// <summary>
        /// ApplicationRunコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty ApplicationRunCommandProperty = DependencyProperty.Register("ApplicationRunCommand", typeof(RoutedCommand), typeof(InputViewModel));

        /// <summary>
        /// DataClearコマンドの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty DataClearCommandProperty = DependencyProperty.Register("DataClearCommand", typeof(RoutedCommand), typeof(InputViewModel));

        /// <summary>
        /// ルーテッドコマンドのバインディング
        /// </summary>
        private CommandBindingCollection m_oRoutedCommandBindings;

        /// <summary>
        /// 編集有効
        /// </summary>
        private bool m_bIsEnabled = true;

        /// <summary>
        /// 編集有効
        /// </summary>
        public bool IsEnabled
        {
            // Starts as true, so the screen is editable until something assigns false.
            get { return m_bIsEnabled; }
            set
            {
                // Comparing first means assigning the same value raises no PropertyChanged, so
                // bindings are not refreshed for nothing; every setter in this class that calls
                // NotifyPropertyChanged follows this pattern.
                if (m_bIsEnabled != value)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// ヘッダー領域がバインドされているか
        /// </summary>
        private bool m_bHasHeaderArea;

        /// <summary>
        /// ヘッダー領域がバインドされているか
        /// </summary>
        public bool HasHeaderArea
        {
            get
            {
                // Starts as false, like HasRowArea and ShowRowAreaAlways below, until a caller
                // reports that the area is bound.
                return m_bHasHeaderArea;
            }
            set
            {
                if (m_bHasHeaderArea != value)
                {
                    m_bHasHeaderArea = value;
                    NotifyPropertyChanged("HasHeaderArea");
                } 
            }
        }

        /// <summary>
        /// 行領域がバインドされているか
        /// </summary>
        private bool m_bHasRowArea;

        /// <summary>
        /// 行領域がバインドされているか
        /// </summary>
        public bool HasRowArea
        {
            get
            { 
                return m_bHasRowArea;
            }
            set
            {
                if (m_bHasRowArea != value)
                {
                    m_bHasRowArea = value;
                    NotifyPropertyChanged("HasRowArea");
                } 
            }
        }

        /// <summary>
        /// 行領域を常に表示するか
        /// </summary>
        private bool m_bShowRowAreaAlways;

        /// <summary>
        /// 行領域を常に表示するか
        /// </summary>
        public bool ShowRowAreaAlways
        {
            get
            {
                return m_bShowRowAreaAlways;
            }
            set
            {
                if (m_bShowRowAreaAlways != value)
                {
                    m_bShowRowAreaAlways = value;
                    NotifyPropertyChanged("ShowRowAreaAlways");
                } 
            }
        }

        /// <summary>
        /// Filterが表示されているか
        /// </summary>
        private bool m_bIsFilterVisible = true;
        /// <summary>
        /// Starts as true. FilterCanExecute and FilterExecute read Manager.Input.IsFilterVisible
        /// rather than this property when they decide between showing and closing the filter.
        /// </summary>
        public bool IsFilterVisible
        {
            get { return m_bIsFilterVisible; }
            set
            {
                if (m_bIsFilterVisible != value)
                {
                    m_bIsFilterVisible = value;
                    NotifyPropertyChanged("IsFilterVisible");
                }
            }
        }

        /// <summary>
        /// ヘッダー領域の背景色
        /// </summary>
        private SolidColorBrush m_oHeaderAreaColorBrush = Brushes.Transparent;

        /// <summary>
        /// ヘッダー領域の背景色
        /// </summary>
        public SolidColorBrush HeaderAreaColorBrush
        {
            get
            {
                return m_oHeaderAreaColorBrush;
            }
            set
            {
                // Brushes are compared by reference, so assigning a new SolidColorBrush with the
                // same color still counts as a change and raises the notification. The default is
                // Brushes.Transparent, never null.
                if (this.m_oHeaderAreaColorBrush != value)
                {
                    this.m_oHeaderAreaColorBrush = value;
                    NotifyPropertyChanged("HeaderAreaColorBrush");
                }
            }
        }

        /// <summary>
        /// ヘッダー領域の背景画像
        /// </summary>
        private Brush m_oHeaderAreaImageBrush;

        /// <summary>
        /// ヘッダー領域の背景画像
        /// </summary>
        public Brush HeaderAreaImageBrush
        {
            get
            {
                return m_oHeaderAreaImageBrush;
            }
            set
            {
                // Starts as null; as with the color brush, the comparison is by reference and not
                // by what the brush draws.
                if (this.m_oHeaderAreaImageBrush != value)
                {
                    this.m_oHeaderAreaImageBrush = value;
                    NotifyPropertyChanged("HeaderAreaImageBrush");
                }
            }
        }

        /// <summary>
        /// 現在の項目情報群
        /// </summary>
        private SortedList<string, InputData.FieldInfo> m_oCurrentFieldInofs;

        /// <summary>
        /// 現在の項目情報群
        /// </summary>
        public SortedList<string, InputData.FieldInfo> CurrentFieldInfos
        {
            get
            {
                return m_oCurrentFieldInofs;
            }
            set
            {
                // Only replacing the whole SortedList raises the notification; adding or removing
                // entries in the current list raises none, because SortedList has no change
                // events. Entries stay ordered by their string key under the default string
                // comparer.
                if (value != m_oCurrentFieldInofs)
                {
                    m_oCurrentFieldInofs = value;
                    NotifyPropertyChanged("CurrentFieldInfos");
                }
            }
        }

        #region [ページ範囲 ]

        /// <summary>
        /// 現在のページ番号
        /// </summary>
        private int m_nCurrentPageNumber;

        /// <summary>
        /// 現在のページ番号
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                return m_nCurrentPageNumber;
            }
            set
            {
                // Both the number and its text form are updated only when the number actually
                // changes.
                if (m_nCurrentPageNumber != value)
                {
                    m_nCurrentPageNumber = value;
                    NotifyPropertyChanged("CurrentPageNumber");
                    // Keeps the text form in step: setting 12 makes CurrentPageNumberString "12".
                    // The reverse is not done, so writing the string property leaves
                    // CurrentPageNumber as it was.
                    CurrentPageNumberString = m_nCurrentPageNumber.ToString();
                }
            }
        }

        /// <summary>
        /// 現在のページ番号(文字列)
        /// </summary>
        private string m_nCurrentPageNumberString = "0";

        /// <summary>
        /// 現在のページ番号(文字列)
        /// </summary>
        public string CurrentPageNumberString
        {
            get
            {
                return m_nCurrentPageNumberString;
            }
            set
            {
                // The field starts as "0" so that it matches the integer default of
                // CurrentPageNumber before any page has been set.
                if (m_nCurrentPageNumberString != value)
                {
                    m_nCurrentPageNumberString = value;
                    NotifyPropertyChanged("CurrentPageNumberString");
                }
            }
        }

        /// <summary>
        /// 総印刷ページ数
        /// </summary>
        private int m_nTotalPageNumber;

        /// <summary>
        /// 総印刷ページ数
        /// </summary>
        public int TotalPageNumber
        {
            get
            {
                return m_nTotalPageNumber;
            }
            set
            {
                // LastPageCanExecute and LastPageExecute use Manager.Input.TotalPageNumber, not
                // this property, to find the last page.
                if (m_nTotalPageNumber != value)
                {
                    m_nTotalPageNumber = value;
                    NotifyPropertyChanged("TotalPageNumber");
                }
            }
        }

        #endregion [ページ範囲 ]

        #region [ 検索・フィルター ]

        /// <summary>
        /// 検索文字列
        /// </summary>
        private string m_sSearchText = String.Empty;

        /// <summary>
        /// 検索文字列
        /// </summary>
        public string SearchText
        {
            get
            {
                return m_sSearchText;
            }
            set
            {
                // Starts as String.Empty rather than null; the comparison is by string value, so
                // assigning an equal string raises nothing.
                if (m_sSearchText != value)
                {
                    m_sSearchText = value;
                    NotifyPropertyChanged("SearchText");
                }
            }
        }

        /// <summary>
        /// 大文字/小文字を区別するか
        /// </summary>
        private bool m_bSearchMatchCase;

        /// <summary>
        /// 大文字/小文字を区別するか
        /// </summary>
        public bool SearchMatchCase
        {
            get
            {
                return m_bSearchMatchCase;
            }
            set
            {
                if (m_bSearchMatchCase != value)
                {
                    m_bSearchMatchCase = value;
                    NotifyPropertyChanged("SearchMatchCase");
                }
            }
        }

        /// <summary>
        /// 現在のフィルター条件
        /// </summary>
        private ObservableCollection<string> m_oCurrentFilterValues;

        /// <summary>
        /// 現在のフィルター条件
        /// </summary>
        public ObservableCollection<string> CurrentFilterValues
        {
            get
            {
                return m_oCurrentFilterValues;
            }
            set
            {
                // Unsubscribing from the old collection before the field is overwritten means a
                // replaced collection no longer calls m_oCurrentFilterValues_CollectionChanged,
                // which would otherwise recompute IsFiltered and re-raise notifications while it
                // is no longer the current one.
                if (m_oCurrentFilterValues != value)
                {
                    // 古いフィルター条件のコレクション変更イベントの購読を解除
                    if (m_oCurrentFilterValues != null) m_oCurrentFilterValues.CollectionChanged -= m_oCurrentFilterValues_CollectionChanged;

                    //値を保持
                    m_oCurrentFilterValues = value;

                    // 新たなフィルター条件のコレクション変更イベントの購読を開始
                    if (m_oCurrentFilterValues != null) m_oCurrentFilterValues.CollectionChanged += m_oCurrentFilterValues_CollectionChanged;

                    // The notification is raised before IsFiltered is recomputed, so listeners of
                    // CurrentFilterValues may still see the previous IsFiltered value during their
                    // handler.
                    NotifyPropertyChanged("CurrentFilterValues");
                    // Recomputed on each reassignment: assigning null or a list of only empty
                    // strings makes IsFiltered false, while a list holding "abc" makes it true.
                    IsFiltered = IsFilteredExecuted();
                }
            }
        }

        /// <summary>
        /// フィルタ中であるか
        /// </summary>
        private bool m_bIsFiltered;

        /// <summary>
        /// フィルタ中であるか
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return m_bIsFiltered;
            }
            set
            {
                // Within this class the value comes only from IsFilteredExecuted, in the
                // CurrentFilterValues setter and in the collection change handler.
                if (m_bIsFiltered != value)
                {
                    m_bIsFiltered = value;
                    NotifyPropertyChanged("IsFiltered");
                }
            }
        }

        /// <summary>
        /// 現在のソート条件
        /// </summary>
        private ObservableCollection<EnumSortOrderInput> m_oCurrentSortInfos;

        /// <summary>
        /// 現在のソート条件
        /// </summary>
        public ObservableCollection<EnumSortOrderInput> CurrentSortInfos
        {
            // Unlike CurrentFilterValues, no collection event is subscribed here, so adding or
            // removing sort entries in place raises no CurrentSortInfos notification; only
            // reassigning the collection does.
            get { return m_oCurrentSortInfos; }
            set
            {
                if (m_oCurrentSortInfos != value)
                {
                    m_oCurrentSortInfos = value;
                    NotifyPropertyChanged("CurrentSortInfos");
                }
            }
        }

        #endregion [ 検索・フィルター ]

        #region [ ページ ]

        /// <summary>
        /// 現在の入力ページに関する情報
        /// </summary>
        private InputData.PageInfo m_oCurrentPageInfo = new InputData.PageInfo();

        /// <summary>
        /// 現在の入力ページに関する情報
        /// </summary>
        public InputData.PageInfo CurrentPageInfo
        {
            get
            {
                return m_oCurrentPageInfo;
            }
            set
            {
                // The field starts with a new PageInfo, so reads return an instance until a caller
                // assigns null.
                if (m_oCurrentPageInfo != value)
                {
                    m_oCurrentPageInfo = value;
                    NotifyPropertyChanged("CurrentPageInfo");
                }
            }
        }

        /// <summary>
        /// 次の検索で訪れたページ
        /// </summary>
        private HashSet<int> m_oSearchNextVisitedPages = new HashSet<int>();

        /// <summary>
        /// 次の検索で訪れたページ
        /// </summary>
        public HashSet<int> SearchNextVisitedPages
        {
            // Only a getter: the set is created once with the view model and callers change its
            // contents in place, which raises no property notification. Being a HashSet, adding a
            // page number that is already present has no effect.
            get { return m_oSearchNextVisitedPages; }
        }

        /// <summary>
        /// 前の検索で訪れたページ
        /// </summary>
        private HashSet<int> m_oSearchPrevVisitedPages = new HashSet<int>();

        /// <summary>
        /// 前の検索で訪れたページ
        /// </summary>
        public HashSet<int> SearchPrevVisitedPages
        {
            // Kept separately from the next-search set, so the two search directions track their
            // visited page numbers independently.
            get { return m_oSearchPrevVisitedPages; }
        }

        #endregion [ ページ ]

        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        public InputViewModel()
            : base()
        {
            // リボンコマンドの初期化
            RibbonCommandInitialize();

            // ルーテッドコマンドの初期化
            RoutedCommandInitialize();
        }

        /// <summary>
        /// TopPageコマンドの取得・設定
        /// </summary>
        public RibbonCommand TopPageCommand
        {
            // The value lives in the dependency property; the `as` cast gives null if it is unset
            // or holds another type. RibbonCommandInitialize assigns every ribbon command property
            // in the constructor, so reads after construction return the created command.
            get { return GetValue(TopPageCommandProperty) as RibbonCommand; }
            set { SetValue(TopPageCommandProperty, value); }
        }

        /// <summary>
        /// PrevPageコマンドの取得・設定
        /// </summary>
        public RibbonCommand PrevPageCommand
        {
            get { return GetValue(PrevPageCommandProperty) as RibbonCommand; }
            set { SetValue(PrevPageCommandProperty, value); }
        }

        /// <summary>
        /// NextPageコマンドの取得・設定
        /// </summary>
        public RibbonCommand NextPageCommand
        {
            get { return GetValue(NextPageCommandProperty) as RibbonCommand; }
            set { SetValue(NextPageCommandProperty, value); }
        }

        /// <summary>
        /// LastPageコマンドの取得・設定
        /// </summary>
        public RibbonCommand LastPageCommand
        {
            get { return GetValue(LastPageCommandProperty) as RibbonCommand; }
            set { SetValue(LastPageCommandProperty, value); }
        }

        /// <summary>
        /// Pageコマンドの取得・設定
        /// </summary>
        public RibbonCommand PageCommand
        {
            get { return GetValue(PageCommandProperty) as RibbonCommand; }
            set { SetValue(PageCommandProperty, value); }
        }

        /// <summary>
        /// Searchコマンドの取得・設定
        /// </summary>
        public RibbonCommand SearchCommand
        {
            get { return GetValue(SearchCommandProperty) as RibbonCommand; }
            set { SetValue(SearchCommandProperty, value); }
        }

        /// <summary>
        /// SetFocusコマンドの取得・設定
        /// </summary>
        public RibbonCommand SetFocusCommand
        {
            get { return GetValue(SetFocusCommandProperty) as RibbonCommand; }
            set { SetValue(SetFocusCommandProperty, value); }
        }

        /// <summary>
        /// Filterコマンドの取得・設定
        /// </summary>
        public RibbonCommand FilterCommand
        {
            get { return GetValue(FilterCommandProperty) as RibbonCommand; }
            set { SetValue(FilterCommandProperty, value); }
        }

        /// <summary>
        /// ShowFilterコマンドの取得・設定
        /// </summary>
        public RibbonCommand ShowFilterCommand
        {
            get { return GetValue(ShowFilterCommandProperty) as RibbonCommand; }
            set { SetValue(ShowFilterCommandProperty, value); }
        }

        /// <summary>
        /// CloseFilterコマンドの取得・設定
        /// </summary>
        public RibbonCommand CloseFilterCommand
        {
            get { return GetValue(CloseFilterCommandProperty) as RibbonCommand; }
            set { SetValue(CloseFilterCommandProperty, value); }
        }

        /// <summary>
        /// ClearFilterコマンドの取得・設定
        /// </summary>
        public RibbonCommand ClearFilterCommand
        {
            get { return GetValue(ClearFilterCommandProperty) as RibbonCommand; }
            set { SetValue(ClearFilterCommandProperty, value); }
        }

        /// <summary>
        /// ListInputコマンドの取得・設定
        /// </summary>
        public RibbonCommand ListInputCommand
        {
            get { return GetValue(ListInputCommandProperty) as RibbonCommand; }
            set { SetValue(ListInputCommandProperty, value); }
        }

        /// <summary>
        /// SearchPrevコマンドの取得・設定
        /// </summary>
        public RoutedCommand SearchPrevCommand
        {
            // Same pattern for the routed commands, which RoutedCommandInitialize assigns in the
            // constructor; SetValue raises change notification through the dependency property
            // system, not through NotifyPropertyChanged.
            get { return GetValue(SearchPrevCommandProperty) as RoutedCommand; }
            set { SetValue(SearchPrevCommandProperty, value); }
        }

        /// <summary>
        /// SearchNextコマンドの取得・設定
        /// </summary>
        public RoutedCommand SearchNextCommand
        {
            get { return GetValue(SearchNextCommandProperty) as RoutedCommand; }
            set { SetValue(SearchNextCommandProperty, value); }
        }

        /// <summary>
        /// ApplicationRunコマンドの取得・設定
        /// </summary>
        public RoutedCommand ApplicationRunCommand
        {
            get { return GetValue(ApplicationRunCommandProperty) as RoutedCommand; }
            set { SetValue(ApplicationRunCommandProperty, value); }
        }

        /// <summary>
        /// DataClearコマンドの取得・設定
        /// </summary>
        public RoutedCommand DataClearCommand
        {
            get { return GetValue(DataClearCommandProperty) as RoutedCommand; }
            set { SetValue(DataClearCommandProperty, value); }
        }

        /// <summary>
        /// コマンドバインディングの設定
        /// </summary>
        /// <param name="oView">InputView画面オブジェクト</param>
        public void SetCommandBindings(InputView oView)
        {
            // Routed commands find their handlers only through CommandBindings on elements in the
            // route, so SearchNextCommand and the others raised within the view reach the handlers
            // below only after this has run. A null view, or a collection not yet built, makes the
            // call do nothing.
            if (oView != null && m_oRoutedCommandBindings != null)
            {
                // ルーテッドコマンドのバインディングをUIエレメントに登録
                foreach (CommandBinding oBinding in m_oRoutedCommandBindings)
                {
                    if (oBinding == null) continue;
                    // The binding objects themselves are added, so the view's CommandBindings call
                    // back into this view model instance's private handlers.
                    oView.CommandBindings.Add(oBinding);
                }
            }
        }

        /// <summary>
        /// 切り取り可能かどうか
        /// </summary>
        /// <returns>切り取り可能／切り取り不可</returns>
        private bool CutCanExecute()
        {
            // A null Manager.Input disables the command, so the ribbon button stays inactive until
            // the input manager exists; the remaining decision belongs to CanCutRow.
            if (Manager.Input == null) return false;
            if (Manager.Input.CanCutRow() == false) return false;
            return true;
        }

        /// <summary>
        /// 切り取り処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>現在選択されている行を切り取る</remarks>
        private void CutExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (CutCommand.CanExecute(null) == false) return;
            // Reached only after the check above returned true, which already included
            // Manager.Input being non-null, so no separate null test is needed; the copy, paste,
            // delete and select-all handlers rely on the same guard.
            Manager.Input.CutRow();
        }

        /// <summary>
        /// コピー可能かどうか
        /// </summary>
        /// <returns>コピー可能／コピー不可</returns>
        private bool CopyCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanCopyRow() == false) return false;
            return true;
        }

        /// <summary>
        /// コピー処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>現在選択されている行をコピーする</remarks>
        private void CopyExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (CopyCommand.CanExecute(null) == false) return;
            Manager.Input.CopyRow();
        }

        /// <summary>
        /// 貼り付け可能かどうか
        /// </summary>
        /// <returns>貼り付け可能／貼り付け不可</returns>
        private bool PasteCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanPasteRow() == false) return false;
            return true;
        }

        /// <summary>
        /// 貼り付け処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>現在選択されている行の前にクリップボードの内容を貼り付ける</remarks>
        private void PasteExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (PasteCommand.CanExecute(null) == false) return;
            // Which row the content goes before, and what is pasted, is decided inside PasteRow;
            // this handler only forwards.
            Manager.Input.PasteRow();
        }

        /// <summary>
        /// 削除可能かどうか
        /// </summary>
        /// <returns>削除可能／削除不可</returns>
        private bool DeleteCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanDeleteRow() == false) return false;
            return true;
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>現在選択されている行を削除する</remarks>
        private void DeleteExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (DeleteCommand.CanExecute(null) == false) return;
            Manager.Input.DeleteRow();
        }

        /// <summary>
        /// 全選択可能かどうか
        /// </summary>
        /// <returns>全選択可能／全選択不可</returns>
        private bool SelectAllCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanSelectAllRow() == false) return false;
            return true;
        }

        /// <summary>
        /// 全選択処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>現在のページに行を全選択します</remarks>
        private void SelectAllExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (SelectAllCommand.CanExecute(null) == false) return;
            Manager.Input.SelectAllRow();
        }

        /// <summary>
        /// TopPageが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool TopPageCanExecute()
        {
            // Asks PageCommand about page 1, so the rule for whether the first page can be shown
            // lives in one place, Manager.Input.CanUpdatePage, reached through PageCanExecute.
            return PageCommand.CanExecute(1);
        }

        /// <summary>
        /// TopPage処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>先頭のページに移動する</remarks>
        private void TopPageExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (TopPageCommand.CanExecute(null) == false) return;
            // The page number is passed as a boxed int; PageCanExecute and PageExecute turn it
            // back into an int through ToString and parsing.
            PageCommand.Execute(1);
        }

        /// <summary>
        /// PrevPageが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool PrevPageCanExecute()
        {
            // On page 1 this asks PageCommand about page 0; there is no range check here, so the
            // answer depends entirely on CanUpdatePage.
            return PageCommand.CanExecute(CurrentPageNumber - 1);
        }

        /// <summary>
        /// PrevPage処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>前のページに移動する</remarks>
        private void PrevPageExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (PrevPageCommand.CanExecute(null) == false) return;
            // The target is derived from CurrentPageNumber again, and PageExecute re-validates it
            // with CanUpdatePage before moving.
            PageCommand.Execute(CurrentPageNumber - 1);
        }

        /// <summary>
        /// NextPageが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool NextPageCanExecute()
        {
            // The first test covers the normal case where the next page already exists. When it
            // fails, the block below still allows the move from the last page so that a new page
            // can be started.
            if (PageCommand.CanExecute(CurrentPageNumber + 1) == false)
            {
                if (Manager.Input == null) return false;
                // The input manager must be in a state where commands may run, and no new page may
                // already be pending, before a move past the last page is offered.
                if (Manager.Input.CanCommandExecuteState() == false) return false;
                if (Manager.Input.HasNewPage) return false;
                // (Total + 1) != (Current + 1) is the same as Total != Current, so the fallback
                // applies only on the last page: with Total 5, Current 5 passes and Current 4
                // returns false.
                if ((Manager.Input.TotalPageNumber + 1) != (CurrentPageNumber + 1)) return false;
            }
            // True either because page Current + 1 already passes CanUpdatePage, or because every
            // fallback condition above held.
            return true;
        }

        /// <summary>
        /// NextPage処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>次のページに移動する</remarks>
        private void NextPageExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (NextPageCommand.CanExecute(null) == false) return;

            // New行作成
            if (Manager.Input.HasNewPage == false && CurrentPageNumber == Manager.Input.TotalPageNumber) Manager.Input.SetNewPageFlag();
            // With Total 5 on page 5, the flag is set above and page 6 is requested; PageExecute
            // asks CanUpdatePage(6) again and returns without moving if it still refuses.
            PageCommand.Execute(CurrentPageNumber + 1);
        }

        /// <summary>
        /// LastPageが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool LastPageCanExecute()
        {
            // The null test is needed here because the argument for PageCommand is read from
            // Manager.Input before PageCanExecute would perform its own null check.
            if (Manager.Input == null) return false;
            // The last page is Manager.Input.TotalPageNumber, not the view model's TotalPageNumber
            // property, so the two can differ if nothing keeps them in step.
            return PageCommand.CanExecute(Manager.Input.TotalPageNumber);
        }

        /// <summary>
        /// LastPage処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>最後のページに移動する</remarks>
        private void LastPageExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (LastPageCommand.CanExecute(null) == false) return;
            // Reads TotalPageNumber from Manager.Input again at execution time, so the move
            // targets the total as it stands now, and PageExecute validates it once more.
            PageCommand.Execute(Manager.Input.TotalPageNumber);
        }

        /// <summary>
        /// Pageが可能かどうか
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <returns></returns>
        private bool PageCanExecute(object oParameter)
        {
            // A null parameter, for example from a ribbon control bound without CommandParameter,
            // disables the command.
            if (oParameter == null) return false;

            // パラメータの型は番号(数値)
            int nPageNumber = 0;
            // Anything whose ToString parses as an int is accepted, so a boxed 3 and the string
            // "3" both give 3; "abc" or "3.5" return false. The default integer style also allows
            // surrounding white space and a sign, so " -1 " parses as -1.
            if (int.TryParse(oParameter.ToString(), out nPageNumber) == false) return false;
            if (Manager.Input == null) return false;
            // No range check is made here; a page such as 0, produced by PrevPage on page 1, is
            // judged only by CanUpdatePage.
            if (Manager.Input.CanUpdatePage(nPageNumber) == false) return false;
            return true;
        }

        /// <summary>
        /// Page処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>指定のページに移動する</remarks>
        private void PageExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (PageCommand.CanExecute(oParameter) == false) return;
            // int.Parse does not fail here because the same text has just been parsed successfully
            // by PageCanExecute through PageCommand.CanExecute.
            Manager.Input.UpdatePage(int.Parse(oParameter.ToString()));
        }

        /// <summary>
        /// SearchCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool SearchCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanMoveFocusSearch() == false) return false;
            return true;
        }

        /// <summary>
        /// Search処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>検索入力テキストボックスにフォーカスを移す</remarks>
        private void SearchExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (SearchCommand.CanExecute(null) == false) return;
            // Moves keyboard focus to the search input through the input manager; nothing here
            // changes SearchText.
            Manager.Input.MoveFocusSearch();
        }

        /// <summary>
        /// FilterCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool FilterCanExecute()
        {
            // The checks on Manager.Input and its ViewModel come first, so the toggle stays
            // disabled until the input manager and its view model both exist.
            if (Manager.Input == null) return false;

            // ViewModelが生成済みか
            if (Manager.Input.ViewModel == null) return false;

            // Filter表示状態であるか
            if (Manager.Input.IsFilterVisible == false) return ShowFilterCommand.CanExecute(null);
            // Availability mirrors whichever command the toggle would run: with the filter hidden
            // it is ShowFilterCommand's answer, with it visible CloseFilterCommand's.
            return CloseFilterCommand.CanExecute(null);
        }

        /// <summary>
        /// Filter処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>フィルター入力の表示・非表示を切り替える</remarks>
        private void FilterExecute(object oParameter)
        {
            // The direction is decided from Manager.Input.IsFilterVisible at call time. The guard
            // is left to the chosen command, since ShowFilterExecute and CloseFilterExecute each
            // re-check their own CanExecute before acting.
            if (Manager.Input.IsFilterVisible == false)
            {
                ShowFilterCommand.Execute(null);
            }
            else
            {
                CloseFilterCommand.Execute(null);
            };
        }

        /// <summary>
        /// ShowFilterCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool ShowFilterCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanShowFilter() == false) return false;
            return true;
        }

        /// <summary>
        /// ShowFilter処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>フィルター入力を表示する</remarks>
        private void ShowFilterExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (ShowFilterCommand.CanExecute(null) == false) return;
            // Shows the filter input through the input manager; the view model's IsFilterVisible
            // is not changed by this handler.
            Manager.Input.ShowFilter();
        }

        /// <summary>
        /// CloseFilterCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool CloseFilterCanExecute()
        {
            if (Manager.Input == null) return false;
            if (Manager.Input.CanCloseFilter() == false) return false;
            return true;
        }

        /// <summary>
        /// CloseFilter処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>フィルター入力を閉じる</remarks>
        private void CloseFilterExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (CloseFilterCommand.CanExecute(null) == false) return;
            Manager.Input.CloseFilter();
        }

        /// <summary>
        /// ClearFilterCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool ClearFilterCanExecute()
        {
            if (Manager.Input == null) return false;
            // Whether any filter condition is left to clear is judged by CanClearFilter, not by
            // this view model's IsFiltered.
            if (Manager.Input.CanClearFilter() == false) return false;
            return true;
        }

        /// <summary>
        /// ClearFilter処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>フィルター条件をクリアする</remarks>
        private void ClearFilterExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (ClearFilterCommand.CanExecute(null) == false) return;
            // Clears the conditions through the input manager; IsFiltered here changes only if
            // CurrentFilterValues is reassigned or one of its entries is replaced.
            Manager.Input.ClearFilter();
        }

        /// <summary>
        /// SetFocusCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool SetFocusCanExecute()
        {
            // SetFocusExecute checks this and then queues SetFocusToTopObject on the application
            // dispatcher at Background priority, so focus moves after pending higher-priority work
            // such as layout and rendering; Manager.Input is read when the queued action runs, not
            // when the command executes.
            if (Manager.Input == null) return false;
            if (Manager.Input.CanSetFocusToTopObject() == false) return false;
            return true;
        }

        /// <summary>
        /// SetFocus処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>先頭オブジェクトにフォーカスを設定する</remarks>
        private void SetFocusExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (SetFocusCommand.CanExecute(null) == false) return;

            //更新
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // 先頭オブジェクトにフォーカスを設定する
                Manager.Input.SetFocusToTopObject();
            }));
        }

        /// <summary>
        /// ListCommandが可能かどうか
        /// </summary>
        /// <returns></returns>
        private bool ListInputCanExecute()
        {
            // Starts as false, so a missing input manager disables the list command.
            bool bCanExecute = false;
            if (Manager.Input != null)
            {
                bCanExecute = Manager.Input.CanShowListWindow();
            }

            // 入力画面の時はリボンメニューのみコマンドを更新する
            if (Manager.Window.ActivePanelType == EnumWindowType.Input)
            {
                // A CanExecute query also pushes its result to Manager.Window.RefreshCanExecute,
                // but only while the input panel is active; the value passed is the same one
                // returned below.
                Manager.Window.RefreshCanExecute(EnumKeyOperation.SearchNext, bCanExecute);
            }

            return bCanExecute;
        }

        /// <summary>
        /// ListInput処理
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        /// <remarks>一覧画面を表示する</remarks>
        private void ListInputExecute(object oParameter)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (ListInputCommand.CanExecute(null) == false) return;
            // Opens the list window through the input manager after the guard above.
            Manager.Input.ShowListWindow();
        }

        /// <summary>
        /// SearchPrev可能かどうか
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">CanExecuteRoutedEventArgs変数</param>
        private void SearchPrevCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts from false so the routed command stays disabled when Manager.Input is null;
            // the final e.CanExecute is what both the command system and the window refresh below
            // receive.
            e.CanExecute = false;
            if (Manager.Input != null)
            {
                e.CanExecute = Manager.Input.CanSearchPrev();
            }

            // 入力画面の時はリボンメニューのみコマンドを更新する
            if (Manager.Window.ActivePanelType == EnumWindowType.Input)
            {
                // When another panel is active, nothing is sent to Manager.Window, so its
                // SearchPrev state stays as it was.
                Manager.Window.RefreshCanExecute(EnumKeyOperation.SearchPrev, e.CanExecute);
            }
        }

        /// <summary>
        /// SearchPrev処理
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">ExecutedRoutedEventArgs変数</param>
        private void SearchPrevExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs through the CommandBinding made in RoutedCommandInitialize once
            // SetCommandBindings has put it on the view.
            Manager.Input.SearchPrev();
        }

        /// <summary>
        /// SearchNext可能かどうか
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">CanExecuteRoutedEventArgs変数</param>
        private void SearchNextCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (Manager.Input != null)
            {
                // Mirrors SearchPrevCanExecute: false without an input manager, otherwise the
                // input manager's CanSearchNext answer.
                e.CanExecute = Manager.Input.CanSearchNext();
            }

            // 入力画面の時はリボンメニューのみコマンドを更新する
            if (Manager.Window.ActivePanelType == EnumWindowType.Input)
            {
                Manager.Window.RefreshCanExecute(EnumKeyOperation.SearchNext, e.CanExecute);
            }
        }

        /// <summary>
        /// SearchNext処理
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">ExecutedRoutedEventArgs変数</param>
        private void SearchNextExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Input.SearchNext();
        }

        /// <summary>
        /// ApplicationRun可能かどうか
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">CanExecuteRoutedEventArgs変数</param>
        private void ApplicationRunCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (Manager.Input != null)
            {
                // The `as` cast yields null for a missing parameter or one of another type, which
                // leaves CanExecute false.
                ApplicationRunArgs oArgs = e.Parameter as ApplicationRunArgs;
                if (oArgs != null)
                {
                    // 起動時の挙動をチェック
                    e.CanExecute = Manager.Input.CanApplicationRun();
                }
            }
        }

        /// <summary>
        /// ApplicationRun処理
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">ExecutedRoutedEventArgs変数</param>
        private void ApplicationRunExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (ApplicationRunCommand.CanExecute(e.Parameter, null) == false) return;
            // A null target in the CanExecute call above routes the query from the element with
            // keyboard focus; when it reaches ApplicationRunCanExecute, a true answer means the
            // parameter was an ApplicationRunArgs, so the cast here yields that object.
            Manager.Input.ApplicationRun(e.Parameter as ApplicationRunArgs);
        }

        /// <summary>
        /// DataClear可能かどうか
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">CanExecuteRoutedEventArgs変数</param>
        private void DataClearCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (Manager.Input != null)
            {
                // Only the input manager's state is checked, not the parameter. DataClearExecute
                // unboxes the parameter as EnumDataClearTarget, so callers must pass that enum
                // value; a string throws InvalidCastException and a null parameter throws
                // NullReferenceException.
                e.CanExecute = Manager.Input.CanDataClear();
            }
        }

        /// <summary>
        /// DataClear処理
        /// </summary>
        /// <param name="sender">実行者</param>
        /// <param name="e">ExecutedRoutedEventArgs変数</param>
        private void DataClearExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // CanExecuteをチェックして実行可能でなければ処理しない
            if (DataClearCommand.CanExecute(e.Parameter, null) == false) return;

            // 指定の領域データをクリアする
            Manager.Input.DataClear((EnumDataClearTarget)e.Parameter);
        }

        /// <summary>
        /// リボンコマンドの初期化
        /// </summary>
        private void RibbonCommandInitialize()
        {
            // 切り取り
            CutCommand = new RibbonCommand(CutExecute, CutCanExecute);
            // Each command is assigned to its property and then added to Commands. CutCommand,
            // CopyCommand, PasteCommand, DeleteCommand and SelectAllCommand are properties of the
            // base class; the others are the dependency properties declared above.
            Commands.Add(CutCommand);

            // コピー
            CopyCommand = new RibbonCommand(CopyExecute, CopyCanExecute);
            Commands.Add(CopyCommand);

            // 貼り付け
            PasteCommand = new RibbonCommand(PasteExecute, PasteCanExecute);
            Commands.Add(PasteCommand);

            // 削除
            DeleteCommand = new RibbonCommand(DeleteExecute, DeleteCanExecute);
            Commands.Add(DeleteCommand);

            // 全選択
            SelectAllCommand = new RibbonCommand(SelectAllExecute, SelectAllCanExecute);
            Commands.Add(SelectAllCommand);

            // Search
            SearchCommand = new RibbonCommand(SearchExecute, SearchCanExecute);
            Commands.Add(SearchCommand);

            // TopPage
            TopPageCommand = new RibbonCommand(TopPageExecute, TopPageCanExecute);
            // Top, Prev, Next and Last call PageCommand from their handlers, which are invoked
            // through the command objects rather than during this setup.
            Commands.Add(TopPageCommand);

            // PrevPage
            PrevPageCommand = new RibbonCommand(PrevPageExecute, PrevPageCanExecute);
            Commands.Add(PrevPageCommand);

            // NextPage
            NextPageCommand = new RibbonCommand(NextPageExecute, NextPageCanExecute);
            Commands.Add(NextPageCommand);

            // LastPage
            LastPageCommand = new RibbonCommand(LastPageExecute, LastPageCanExecute);
            Commands.Add(LastPageCommand);

            // Page
            PageCommand = new RibbonCommand(PageExecute, PageCanExecute);
            // PageCommand is the only ribbon command whose handlers use their parameter, a page
            // number; every other handler here ignores it.
            Commands.Add(PageCommand);

            //SetFocusCommand
            SetFocusCommand = new RibbonCommand(SetFocusExecute, SetFocusCanExecute);
            Commands.Add(SetFocusCommand);

            //Filter
            FilterCommand = new RibbonCommand(FilterExecute, FilterCanExecute);
            // FilterCommand's handlers call ShowFilterCommand and CloseFilterCommand, which are
            // assigned just below.
            Commands.Add(FilterCommand);

            // ShowFilter
            ShowFilterCommand = new RibbonCommand(ShowFilterExecute, ShowFilterCanExecute);
            Commands.Add(ShowFilterCommand);

            // CloseFilter
            CloseFilterCommand = new RibbonCommand(CloseFilterExecute, CloseFilterCanExecute);
            Commands.Add(CloseFilterCommand);

            // ClearFilter
            ClearFilterCommand = new RibbonCommand(ClearFilterExecute, ClearFilterCanExecute);
            Commands.Add(ClearFilterCommand);

            //ListInputCommand
            ListInputCommand = new RibbonCommand(ListInputExecute, ListInputCanExecute);
            Commands.Add(ListInputCommand);
        }

        /// <summary>
        /// ルーテッドコマンドの初期化
        /// </summary>
        private void RoutedCommandInitialize()
        {
            // ルーテッドコマンドのバインディング変数の宣言
            m_oRoutedCommandBindings = new CommandBindingCollection();

            // 前へ
            SearchPrevCommand = new RoutedCommand();
            // Each routed command is a new RoutedCommand with no name or input gestures; its
            // handlers are reachable only through this collection once SetCommandBindings attaches
            // it to the view.
            m_oRoutedCommandBindings.Add(new CommandBinding(SearchPrevCommand, SearchPrevExecute, SearchPrevCanExecute));

            // 次へ
            SearchNextCommand = new RoutedCommand();
            m_oRoutedCommandBindings.Add(new CommandBinding(SearchNextCommand, SearchNextExecute, SearchNextCanExecute));

            // アプリケーション起動
            ApplicationRunCommand = new RoutedCommand();
            m_oRoutedCommandBindings.Add(new CommandBinding(ApplicationRunCommand, ApplicationRunExecute, ApplicationRunCanExecute));

            // データクリア
            DataClearCommand = new RoutedCommand();
            // The DataClear binding pairs the unboxing DataClearExecute with a CanExecute that
            // does not look at the parameter, so the parameter's type is the caller's
            // responsibility.
            m_oRoutedCommandBindings.Add(new CommandBinding(DataClearCommand, DataClearExecute, DataClearCanExecute));
        }

        /// <summary>
        /// フィルタ中であるか判定する
        /// </summary>
        /// <returns>true:フィルタ中、false:フィルタ中でない</returns>
        private bool IsFilteredExecuted()
        {
            // A null collection, as before any conditions are assigned, counts as not filtered.
            if (CurrentFilterValues == null)
            {
                return false;
            }

            // Only entries with real text count: ["", null, "A"] has one such entry and gives
            // true, while ["", null] has none and gives false.
            var condition = CurrentFilterValues
                .Where(oValue => !string.IsNullOrEmpty(oValue));

            if (condition == null)
            {
                return false;
            }

            // Count enumerates every non-empty entry; no entries means no active condition.
            if (condition.Count() < 1)
            {
                return false;
            }

            return true;
        }

        #region [ イベント ]

        /// <summary>
        /// フィルタ条件が変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_oCurrentFilterValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only notifications carrying both old and new items pass, which for
            // ObservableCollection means Replace and Move. Add, Remove and Reset carry at most one
            // of the two lists and are ignored here, so for them IsFiltered changes only when the
            // collection itself is reassigned.
            if (e.NewItems != null && e.OldItems != null && e.NewItems.Count > 0 && e.OldItems.Count > 0)
            {
                // ObservableCollection raises single-item notifications, so the first element of
                // each list is the changed value; `as` gives null for anything that is not a
                // string.
                string sOldValue = e.OldItems[0] as string;
                string sNewValue = e.NewItems[0] as string;

                // A Move carries the same string in both lists, and a Replace may write an equal
                // value, such as "A" over "A"; both return without recomputing or notifying.
                if (sOldValue == sNewValue)
                {
                    return;
                }

                // フィルタ中であるか判定
                IsFiltered = IsFilteredExecuted();
                // Raised again for the same collection instance so that bindings reading
                // CurrentFilterValues as a whole re-evaluate after an entry changes; the property
                // setter only fires when a different collection is assigned.
                NotifyPropertyChanged("CurrentFilterValues");
            }
        }

        #endregion [ イベント ]
    }
}
