/*
 * Shows a dialog where the user picks a sample layout from a grid, filters it by drop-downs and
 * text fields, switches between a card view and a table view, and closes with the chosen layout.
 * On the first Loaded event the code loads the sample layout settings, creates the view model
 * (which takes a cloned layout list), subscribes to its property changes, builds the drop-down
 * lists, and applies the initial display type. A change to the view model's DisplayType runs
 * ChangeDisplayType, which swaps the grid view on the dispatcher and then restores the filter and
 * selection. The search command turns the view model's search fields into a filter string for the
 * grid. OK validates the selection and sets DialogResult to true, after which
 * GetSelectedSampleLayout returns that view model's selection.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.File.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>サンプルレイアウトからレイアウト作成画面</summary>
    public partial class CreateLayoutFromSample : ThemedWindowBase
    {
        #region ■ 定数定義 ■

        /// <summary>
        /// Holds resource keys passed to GetString. The strings are lookup keys, not the text that
        /// is displayed.
        /// </summary>
        private class Const
        {
            // リソースキー
            public struct ResourceKeys
            {
                /// <summary>対象ウインド</summary>
                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                /// <summary>メッセージ</summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// The first key is formatted with the exception message when loading the
                    /// settings fails in Loaded. The second is shown by IsValidSelectSample when
                    /// nothing is selected.
                    /// </summary>
                    public const string W_CreateSampleLayoutList = "MessageBoxText.W_CreateSampleLayoutList";
                    public const string W_NotSelectSampleLayout = "MessageBoxText.W_NotSelectSampleLayout";
                }

                /// <summary>表示タイプ項目</summary>
                public struct DisplayTypeItem
                {
                    public const string Icon = "DrpDisplayTypeItemIcon.Content";
                    public const string Detail = "DrpDisplayTypeItemDetail.Content";
                }

                /// <summary>検索用ドロップダウン項目</summary>
                public struct SearchDropDownItem
                {
                    /// <summary>
                    /// Label for the entry put at index 0 of every search drop-down. That entry's
                    /// Tag is an empty string, and SearchSampleLayouts adds no clause for an empty
                    /// search value.
                    /// </summary>
                    public const string None = "DrpSearchItemNone.Content";
                }
            }
        }

        /// <summary>表示タイプ</summary>
        private enum EnumDisplayType
        {
            /// <summary>アイコン表示</summary>
            Icon,
            /// <summary>詳細表示</summary>
            Detail,
        }

        #endregion

        #region ■ 変数定義 ■

        /// <summary>検索ボタンのコマンド</summary>
        public static RoutedCommand SearchCommand = new RoutedCommand();

        /// <summary>OKボタンのコマンド</summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>キャンセルボタンのコマンド</summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region ■ 初期処理 ■

        /// <summary>コンストラクタ</summary>
        public CreateLayoutFromSample()
        {
            // Only the title is set here. The view model and the lists are created in the first
            // Loaded event.
            this.InitializeComponent();

            // タイトル
            this.Title = this.GetString(Const.ResourceKeys.Window.Title);
        }

        #endregion

        #region ■ プロパティ ■

        /// <summary>ビューモデル</summary>
        private ViewModel MyData => this.DataContext as ViewModel;

        /// <summary>画面の初期化が完了したかどうか</summary>
        private bool IsInitialLoaded { get; set; }

        #region ドロップダウンリスト

        /// <summary>用途のリスト項目</summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> SearchUseItems
        {
            get { return this.GetValue(SearchUseItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { this.SetValue(SearchUseItemsProperty, value); }
        }
        /// <summary>
        /// Registered with a null default. The list stays null until InitializeDropDownList assigns
        /// a whole new list, and it is never changed item by item afterwards.
        /// </summary>
        private static readonly DependencyProperty SearchUseItemsProperty =
            DependencyProperty.Register(
                "SearchUseItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(CreateLayoutFromSample), new PropertyMetadata(null));

        /// <summary>プリンタモデルのリスト項目</summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> SearchPrinterModelItems
        {
            get { return this.GetValue(SearchPrinterModelItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { this.SetValue(SearchPrinterModelItemsProperty, value); }
        }
        /// <summary>
        /// Items in this list carry the printer model as Tag and the printer's name as Content, so
        /// the shown text differs from the value that is filtered on.
        /// </summary>
        private static readonly DependencyProperty SearchPrinterModelItemsProperty =
            DependencyProperty.Register(
                "SearchPrinterModelItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(CreateLayoutFromSample), new PropertyMetadata(null));

        /// <summary>用紙サイズのリスト項目</summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> SearchPaperSizeItems
        {
            get { return this.GetValue(SearchPaperSizeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { this.SetValue(SearchPaperSizeItemsProperty, value); }
        }
        private static readonly DependencyProperty SearchPaperSizeItemsProperty =
            DependencyProperty.Register(
                "SearchPaperSizeItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(CreateLayoutFromSample), new PropertyMetadata(null));

        /// <summary>表示タイプのリスト項目</summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> DisplayTypeItems
        {
            get { return this.GetValue(DisplayTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { this.SetValue(DisplayTypeItemsProperty, value); }
        }
        private static readonly DependencyProperty DisplayTypeItemsProperty =
            DependencyProperty.Register(
                "DisplayTypeItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(CreateLayoutFromSample), new PropertyMetadata(null));

        #endregion

        /// <summary>最適化が実行されたかどうか</summary>
        private bool IsExecuteInitializeBestFit { get; set; }

        #endregion

        #region ■ 外部制御メソッド ■

        /// <summary>選択されたサンプルレイアウトを取得する</summary>
        public SampleLayout GetSelectedSampleLayout()
        {
            // Returns null both before the first Loaded (when DataContext is not yet a ViewModel)
            // and when no row is selected.
            if (this.MyData != null)
                return this.MyData.SelectedSampleLayout;
            return null;
        }

        #endregion

        #region ■ 内部制御メソッド ■

        /// <summary>選択のバリデーション</summary>
        private bool IsValidSelectSample()
        {
            // アイテム無し
            if (this.MyData == null || this.MyData.SelectedSampleLayout == null)
            {
                // Warns and returns false, so OkCommandExecuted leaves the window open and leaves
                // DialogResult unset.
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectSampleLayout),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
                return false;
            }

            return true;
        }

        /// <summary>ドロップダウンリストを初期化する</summary>
        private void InitializeDropDownList()
        {
            //// 表示タイプ
            List<ComboBoxEditItem> oDisplayTypeItems = new List<ComboBoxEditItem>()
            {
                new ComboBoxEditItem()
                {
                    // Each Tag holds an EnumDisplayType value and each Content holds the localized
                    // label. The order is Icon first, then Detail.
                    Tag = EnumDisplayType.Icon,
                    Content = this.GetString(Const.ResourceKeys.DisplayTypeItem.Icon)
                },
                new ComboBoxEditItem()
                {
                    Tag = EnumDisplayType.Detail,
                    Content = this.GetString(Const.ResourceKeys.DisplayTypeItem.Detail)
                }
            };
            // The display type list is assigned before the try block, so it exists even if
            // building the search lists below throws.
            this.DisplayTypeItems = oDisplayTypeItems;
            //// 用途
            List<ComboBoxEditItem> oSearchUseItems = new List<ComboBoxEditItem>();
            //// プリンタモデル
            List<ComboBoxEditItem> oSearchPrinterModelItems = new List<ComboBoxEditItem>();
            //// 用紙サイズ
            List<ComboBoxEditItem> oSearchPaperSizeItems = new List<ComboBoxEditItem>();

            // If anything in this try throws (for example, MyData is null or the printer lookup
            // fails), the finally block still adds the None entries and assigns all three lists.
            // Each drop-down therefore has at least one item, and the exception then reaches the
            // catch in ThemedWindowBase_Loaded.
            try
            {
                // 画面表示用にコピーする
                if (this.MyData.SampleLayouts != null)
                {
                    //// 用途のリスト項目を作成する
                    List<string> oSearchUseValues = this.MyData.SampleLayouts
                        .Where(oItem => !string.IsNullOrWhiteSpace(oItem.Use))
                        .OrderBy(oItem => oItem.Use)
                        .Select(oItem => oItem.Use)
                        .Distinct()
                        .ToList();
                    // Null, empty and whitespace-only values are skipped, and the rest are sorted
                    // before Distinct. For example, uses "B", "A", "B" give the items "A" and "B".
                    if (oSearchUseValues.Count > 0)
                    {
                        // Concat onto the empty list followed by ToList produces a new list. The
                        // None entry is added at the front later, in the finally block.
                        oSearchUseItems = oSearchUseItems.Concat(
                            oSearchUseValues
                                .Select(oItem => new ComboBoxEditItem
                                {
                                    Tag = oItem,
                                    Content = oItem,
                                })).ToList();
                    }

                    //// プリンタモデルのリスト項目を作成する
                    List<string> oSearchPrinterModelValues = this.MyData.SampleLayouts
                        .Where(oItem => !string.IsNullOrWhiteSpace(oItem.PrinterModel))
                        .Select(oItem => oItem.PrinterModel)
                        .Distinct()
                        .ToList();
                    // Model values are not sorted. The order of the resulting items follows the
                    // order of the printers returned by ValidatePrinters.
                    if (oSearchPrinterModelValues.Count > 0)
                    {
                        // プリンタが取得できなければ何もしない
                        TELRIVIA.MLV5.Common.Printer.Printer[] oPrinters = Manager.Printer.Printers.ValidatePrinters();
                        // Only models of printers returned by ValidatePrinters get an item, so a
                        // sample's model with no matching printer cannot be picked here.
                        foreach (TELRIVIA.MLV5.Common.Printer.Printer oValidPrinter in oPrinters)
                        {
                            // 表示名をプリンター名にして、モデル名を値にする
                            IEnumerable<BasicInfo> oMatchingValidPrinterInfo = oSearchPrinterModelValues.Where(
                                    (sModelName) => string.Equals(oValidPrinter.BasicInfo.Model, sModelName))
                                    .Select((sModelName) => oValidPrinter.BasicInfo);
                            // Because the model values are distinct, each printer matches at most
                            // one of them and adds at most one item. For example, two printers of
                            // model "M" give two items, both with Tag "M" and each with its own
                            // printer name.
                            if (oMatchingValidPrinterInfo != null && oMatchingValidPrinterInfo.Count() > 0)
                            {
                                oSearchPrinterModelItems = oSearchPrinterModelItems.Concat(
                                    oMatchingValidPrinterInfo
                                        .Select(oItem => new ComboBoxEditItem
                                        {
                                            Tag = oItem.Model,
                                            Content = oItem.Name.ToString(),
                                        })).ToList();
                            }
                        }
                    }

                    //// 用紙サイズのリスト項目を作成する
                    List<string> oSearchPaperSizeValues = this.MyData.SampleLayouts
                        .Where(oItem => !string.IsNullOrWhiteSpace(oItem.PaperSize))
                        .OrderBy(oItem => oItem.PaperSize)
                        .Select(oItem => oItem.PaperSize)
                        .Distinct()
                        .ToList();
                    // Built the same way as the use list: blanks are skipped, values are sorted,
                    // and duplicates are removed.
                    if (oSearchPaperSizeValues.Count > 0)
                    {
                        oSearchPaperSizeItems = oSearchPaperSizeItems.Concat(
                            oSearchPaperSizeValues
                                .Select(oItem => new ComboBoxEditItem
                                {
                                    Tag = oItem,
                                    Content = oItem,
                                })).ToList();
                    }
                }
            }
            finally
            {
                // ドロップダウンリストのリスト項目に先頭にNoneを追加する
                oSearchUseItems.Insert(0, new ComboBoxEditItem()
                {
                    Tag = string.Empty,
                    Content = this.GetString(Const.ResourceKeys.SearchDropDownItem.None),
                });
                // None is inserted at index 0 after the real items are built, so it stays first
                // whatever the sort order.
                oSearchPrinterModelItems.Insert(0, new ComboBoxEditItem()
                {
                    Tag = string.Empty,
                    Content = this.GetString(Const.ResourceKeys.SearchDropDownItem.None),
                });
                oSearchPaperSizeItems.Insert(0, new ComboBoxEditItem()
                {
                    Tag = string.Empty,
                    Content = this.GetString(Const.ResourceKeys.SearchDropDownItem.None),
                });

                // ドロップダウンリストのリスト項目を格納する
                this.SearchUseItems = oSearchUseItems;
                // Each property receives a new list object, so any binding to it picks up the
                // whole list in one change.
                this.SearchPrinterModelItems = oSearchPrinterModelItems;
                this.SearchPaperSizeItems = oSearchPaperSizeItems;

                // ドロップダウンリストの初期表示を行う
                this.drpSearchUse.SelectedIndex = 0;
                // UpdateSource is called right after setting index 0, so the None selection
                // reaches the binding source and the search starts with no condition.
                this.drpSearchUse.UpdateSource(false, false);
                this.drpSearchPrinterModel.SelectedIndex = 0;
                this.drpSearchPrinterModel.UpdateSource(false, false);
                this.drpSearchPaperSize.SelectedIndex = 0;
                this.drpSearchPaperSize.UpdateSource(false, false);
            }
        }

        /// <summary>表示タイプを変更する</summary>
        private void ChangeDisplayType()
        {
            // Returns early if the view model is missing, which happens when the Loaded setup
            // failed before DataContext was set.
            if (this.MyData == null)
                return;

            // 一時変数に値を格納
            CriteriaOperator oFilterCriteria = this.grdCtrl.FilterCriteria;
            // The filter and selection are captured before the view is swapped and restored
            // afterwards, so switching views keeps the current search result and the selected row.
            object oSelectedItem = this.grdCtrl.SelectedItem;

            try
            {
                // Icon is the enum's default value, so a new ViewModel starts in Icon and the
                // first call from Loaded installs the card view.
                switch (this.MyData.DisplayType)
                {
                    case EnumDisplayType.Detail:
                        // テーブルビューを設定する（コントロールのInitializedを発火させない為に、ビューを差し替えてる）
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The swap is queued at DataBind priority instead of running now. The
                            // restore queued in finally has the same priority and runs after it,
                            // because the dispatcher keeps first-in, first-out order within a
                            // priority.
                            this.grdCtrl.View = (MlTableView)this.grdCtrl.FindResource("TableView");
                        }), System.Windows.Threading.DispatcherPriority.DataBind);

                        // 最適列幅を列ヘッダの幅、およびすべてのセルの内容に基づいて計算し、ウィンドウが閉じてからセルの最適幅を設定する（ウィンドウのLocationプロパティをCenterScreenにした時にDataBindで位置が変わらないように、1回だけ設定する）
                        if (this.IsExecuteInitializeBestFit)
                            return;
                        // Best fit runs only once per window. An early return still passes through
                        // finally, so the filter and selection restore is queued even when best
                        // fit is skipped.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Loaded priority is lower than DataBind, so this runs after the table
                            // view is set. If the user has switched back to Icon by then, nothing
                            // is done and the flag stays false, so a later switch to Detail tries
                            // again.
                            if (!(this.grdCtrl.View is MlTableView))
                                return;

                            ((this.grdCtrl.View as MlTableView)).BestFitColumn(this.colNumber);

                            // Set only after BestFitColumn has run on the number column.
                            this.IsExecuteInitializeBestFit = true;
                        }), System.Windows.Threading.DispatcherPriority.Loaded);

                        break;
                    case EnumDisplayType.Icon:
                        // カードビューを設定する（コントロールのInitializedを発火させない為に、ビューを差し替えてる）
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Like the table view, the card view is taken from the grid's
                            // resources instead of being constructed here.
                            this.grdCtrl.View = (MlCardView)this.grdCtrl.FindResource("CardView");
                        }), System.Windows.Threading.DispatcherPriority.DataBind);
                        break;
                }
            }
            finally
            {
                // ビューの一時変数に値を格納
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs after the view swap queued above, because both actions have DataBind
                    // priority and this one was queued later.
                    this.grdCtrl.FilterCriteria = oFilterCriteria;
                    this.grdCtrl.SelectedItem = oSelectedItem;
                }), System.Windows.Threading.DispatcherPriority.DataBind);
            }
        }

        #endregion

        #region ■ イベント関数 ■

        #region Windowイベント

        /// <summary>Loaded時の処理</summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            #region Loaded初回のみ

            // Loaded can fire more than once for the same window. This flag limits the setup to
            // the first time.
            if (this.IsInitialLoaded == false)
            {
                #region サンプルレイアウト取得
                // A failure here is reported and setup continues. If the settings or their layout
                // list are then null, the ViewModel constructor leaves SampleLayouts null and each
                // search drop-down contains only None.
                try
                {
                    // サンプルレイアウトの設定を読込する
                    MLDesign.Manager.App.LoadSampleLayoutSettings();
                }
                catch (Exception ex)
                {
                    // 起動には問題ないので続行する
                    MessageBoxBase.ShowWarnningLevelMessage(
                        this.GetString(Const.ResourceKeys.MessageBoxText.W_CreateSampleLayoutList, ex.Message),
                        Caption: "#AppName#");
                }
                #endregion

                try
                {
                    #region  初期値設定
                    // DataContext must be set first, because MyData, the event subscription and
                    // InitializeDropDownList all read it.
                    this.DataContext = new ViewModel();

                    // プロパティ変更を監視
                    this.MyData.PropertyChanged += ViewModel_PropertyChanged;

                    this.InitializeDropDownList();
                    #endregion
                }
                catch (Exception ex)
                {
                    // Setup errors are shown as a warning, and the finally block below still runs.
                    MessageBoxBase.ShowWarnningLevelMessage(ex.Message, Caption: "#AppName#");
                }
                finally
                {
                    // 初期表示
                    this.ChangeDisplayType();

                    // Set even after a failure, so the setup is not retried on a later Loaded.
                    this.IsInitialLoaded = true;
                }
            }
            #endregion
        }

        #endregion

        #region ViewModelイベント

        /// <summary>ViewModelプロパティ変更イベント</summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only DisplayType triggers work here. Changes to the search fields do not filter the
            // grid until the search command runs.
            switch (e.PropertyName)
            {
                case "DisplayType":
                    // Runs each time the view model's DisplayType actually changes, because its
                    // setter ignores assigning the current value.
                    this.ChangeDisplayType();
                    break;
            }
        }

        #endregion

        #region 一覧イベント

        /// <summary>カスタム表示列の値取得時</summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // 行データ取得
            if (!(this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is SampleLayout))
                return;

            // 取得 - 番号
            if (ReferenceEquals(e.Column, this.colNumber) && e.IsGetData)
            {
                // 行番号
                int iVisibleRowIndex = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex));

                // Shows the 1-based visible position, not the position in the source list, so
                // numbers follow the current sort and filter. For example, a row at list index 5
                // that is shown first displays "1".
                e.Value = (iVisibleRowIndex + 1).ToString();
            }
        }

        /// <summary>一覧ソート実行</summary>
        private void MlTableView_RequestSort(EnumSortOrder eOldSortOrder,
                                             MlGridColumn oOldSortedColumn,
                                             EnumSortOrder eNewSortOrder,
                                             MlGridColumn oNewSortedColumn)
        {
        }

        /// <summary>一覧ダブルクリック実行</summary>
        private void MlTableView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // 左クリック以外は処理しない
            if (e.ChangedButton != MouseButton.Left)
                return;

            // The double-click handler works with either view type as long as it derives from
            // GridViewBase.
            GridViewBase oView = this.grdCtrl.View as GridViewBase;
            // Covers the case where the grid's current view is not a GridViewBase.
            if (oView == null)
                return;

            // 行が選択されているかチェック
            if (!MlGridView.IsDataRowHandle(oView.GetRowHandleByMouseEventArgs(e)))
                return;

            // 行がダブルクリックされた場合はOKボタン押下と同イベントを実行する
            OkCommand.Execute(sender, oView);
        }
        #endregion

        #region ボタンイベント
        
        /// <summary>検索ボタン押下時</summary>
        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.SearchSampleLayouts();
        }

        /// <summary>検索ボタン実行判定時</summary>
        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>OKボタン押下時</summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 選択時のバリデーション
            if (this.IsValidSelectSample() == false)
                return;

            // Reached only after validation passes. The selection stays in the view model for
            // GetSelectedSampleLayout.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>OKボタン実行判定時</summary>
        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables OK only when a row is selected. OkCommandExecuted still runs
            // IsValidSelectSample, which shows a warning if the selection is missing.
            e.CanExecute = (this.MyData != null
                            && this.MyData.SelectedSampleLayout != null);
        }

        /// <summary>キャンセルボタン押下時</summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes with DialogResult false. The view model and its selection are left unchanged.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>キャンセルボタン実行判定時</summary>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>ヘルプボタン押下時</summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Help is opened through the application manager with this window's HelpId. Any
                // exception goes to HandleException instead of escaping the click handler.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

        #endregion

        #region ■ その他 ■

        /// <summary>サンプルレイアウトを検索して取得する</summary>
        private void SearchSampleLayouts()
        {
            // A null MyData or an invalid filter string throws inside this try and is reported as
            // a warning.
            try
            {
                // Builds a filter in the DevExpress criteria language. Each non-empty field adds a
                // parenthesized clause, and " and " is added only when a clause already exists.
                // When every field is empty the string is empty, so the grid shows all rows.
                StringBuilder oFilterString = new StringBuilder();

                // 用途
                if (!string.IsNullOrEmpty(this.MyData.SearchUse))
                {
                    // Each single quote is doubled so a value stays inside its quoted literal. For
                    // example, use "A'B" gives ([Use] = 'A''B').
                    oFilterString.Append(string.Format("([{0}] = '{1}')", "Use", this.MyData.SearchUse.Replace("'", "''")));
                }

                // プリンタモデル
                if (!string.IsNullOrEmpty(this.MyData.SearchPrinterModel))
                {
                    if (oFilterString.Length > 0) oFilterString.Append(" and ");

                    // Drop-down values are matched exactly. For the printer model this is the
                    // item's Tag (the model), not the printer name that is shown.
                    oFilterString.Append(string.Format("([{0}] = '{1}')", "PrinterModel", this.MyData.SearchPrinterModel.Replace("'", "''")));
                }

                // 用紙サイズ
                if (!string.IsNullOrEmpty(this.MyData.SearchPaperSize))
                {
                    if (oFilterString.Length > 0) oFilterString.Append(" and ");

                    oFilterString.Append(string.Format("([{0}] = '{1}')", "PaperSize", this.MyData.SearchPaperSize.Replace("'", "''")));
                }

                // タイトル
                if (!string.IsNullOrEmpty(this.MyData.SearchTitle))
                {
                    if (oFilterString.Length > 0) oFilterString.Append(" and ");

                    // Title and comment use LIKE with % on both sides, so they match any value
                    // containing the text. For example, "x" gives ([Title] LIKE '%x%').
                    oFilterString.Append(string.Format("([{0}] LIKE '%{1}%')", "Title", this.MyData.SearchTitle.Replace("'", "''")));
                }

                // 説明
                if (!string.IsNullOrEmpty(this.MyData.SearchComment))
                {
                    if (oFilterString.Length > 0) oFilterString.Append(" and ");

                    oFilterString.Append(string.Format("([{0}] LIKE '%{1}%')", "Comment", this.MyData.SearchComment.Replace("'", "''")));
                }

                // 検索する
                this.grdCtrl.FilterString = oFilterString.ToString();
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, Caption: "#AppName#");
            }
        }

        #endregion

        #region ■ タスクメソッド ■

        #region ビューモデル

        /// <summary>ビューモデル</summary>
        private class ViewModel : MLDataBase
        {
            #region 変数定義

            #region 画面項目

            /// <summary>表示タイプ</summary>
            private EnumDisplayType m_eDisplayType;

            /// <summary>展開された検索項目</summary>
            private bool m_bIsExpancedSearch;

            /// <summary>検索条件（用途）</summary>
            private string m_sSearchUse = string.Empty;

            /// <summary>検索条件（プリンタモデル）</summary>
            private string m_sSearchPrinterModel = string.Empty;

            /// <summary>検索条件（用紙サイズ）</summary>
            private string m_sSearchPaperSize = string.Empty;

            /// <summary>検索条件（タイトル）</summary>
            private string m_sSearchTitle = string.Empty;

            /// <summary>検索条件（説明）</summary>
            private string m_sSearchComment = string.Empty;

            /// <summary>サンプルレイアウト設定</summary>
            private ArrayOfSampleLayout m_oSampleLayouts;

            /// <summary>選択サンプルレイアウト</summary>
            private SampleLayout m_oSelectedSampleLayout;
            #endregion

            #endregion

            #region コンストラクタ

            /// <summary>コンストラクタ</summary>
            public ViewModel()
            {
                // If no settings or no layout list exist, SampleLayouts stays null, and
                // InitializeDropDownList then builds lists that contain only None.
                if (MLDesign.Manager.App.SampleLayoutSettings == null || MLDesign.Manager.App.SampleLayoutSettings.SampleLayouts == null)
                    return;

                // 画面表示用にコピーする
                this.SampleLayouts = (MLDesign.Manager.App.SampleLayoutSettings.SampleLayouts.Clone()) as ArrayOfSampleLayout;
            }

            #endregion

            #region プロパティ

            #region 画面項目

            /// <summary>表示タイプ</summary>
            public EnumDisplayType DisplayType
            {
                get { return this.m_eDisplayType; }
                set
                {
                    // Returning early on an equal value means no PropertyChanged is raised, so
                    // picking the current display type again does not rebuild the grid view.
                    if (this.m_eDisplayType == value)
                        return;

                    this.m_eDisplayType = value;
                    // ViewModel_PropertyChanged listens for this name and calls ChangeDisplayType.
                    this.NotifyPropertyChanged("DisplayType");
                }
            }

            /// <summary>展開された検索項目</summary>
            public bool IsExpancedSearch
            {
                get { return this.m_bIsExpancedSearch; }
                set
                {
                    if (this.m_bIsExpancedSearch == value)
                        return;

                    this.m_bIsExpancedSearch = value;
                    this.NotifyPropertyChanged("IsExpancedSearch");
                }
            }

            /// <summary>検索条件（用途）</summary>
            public string SearchUse
            {
                get { return this.m_sSearchUse; }
                set
                {
                    if (this.m_sSearchUse == value)
                        return;

                    this.m_sSearchUse = value;
                    this.NotifyPropertyChanged("SearchUse");
                }
            }

            /// <summary>検索条件（プリンタモデル）</summary>
            public string SearchPrinterModel
            {
                get { return this.m_sSearchPrinterModel; }
                set
                {
                    if (this.m_sSearchPrinterModel == value)
                        return;

                    this.m_sSearchPrinterModel = value;
                    this.NotifyPropertyChanged("SearchPrinterModel");
                }
            }

            /// <summary>検索条件（用紙サイズ）</summary>
            public string SearchPaperSize
            {
                get { return this.m_sSearchPaperSize; }
                set
                {
                    if (this.m_sSearchPaperSize == value)
                        return;

                    this.m_sSearchPaperSize = value;
                    this.NotifyPropertyChanged("SearchPaperSize");
                }
            }

            /// <summary>検索条件（タイトル）</summary>
            public string SearchTitle
            {
                get { return this.m_sSearchTitle; }
                set
                {
                    if (this.m_sSearchTitle == value)
                        return;

                    this.m_sSearchTitle = value;
                    this.NotifyPropertyChanged("SearchTitle");
                }
            }

            /// <summary>検索条件（説明）</summary>
            public string SearchComment
            {
                get { return this.m_sSearchComment; }
                set
                {
                    if (this.m_sSearchComment == value)
                        return;

                    this.m_sSearchComment = value;
                    this.NotifyPropertyChanged("SearchComment");
                }
            }

            /// <summary>サンプルレイアウト設定</summary>
            public ArrayOfSampleLayout SampleLayouts
            {
                get { return this.m_oSampleLayouts; }
                set
                {
                    if (this.m_oSampleLayouts == value)
                        return;

                    this.m_oSampleLayouts = value;
                    this.NotifyPropertyChanged("SampleLayouts");
                }
            }

            /// <summary>選択サンプルレイアウト</summary>
            public SampleLayout SelectedSampleLayout
            {
                get { return this.m_oSelectedSampleLayout; }
                set
                {
                    if (this.m_oSelectedSampleLayout == value)
                        return;

                    this.m_oSelectedSampleLayout = value;
                    this.NotifyPropertyChanged("SelectedSampleLayout");
                }
            }
            #endregion

            #endregion

            #region メソッド

            /// <summary>複製生成</summary>
            public override object Clone()
            {
                // Copies everything except SelectedSampleLayout. The new instance's constructor
                // first loads the layouts from settings, and the SampleLayouts initializer then
                // replaces them with a clone of this one's list, or with null if this one's list
                // is null.
                return new ViewModel()
                {
                    DisplayType = this.DisplayType,
                    IsExpancedSearch = this.IsExpancedSearch,
                    SearchUse = this.SearchUse,
                    SearchPrinterModel = this.SearchPrinterModel,
                    SearchPaperSize = this.SearchPaperSize,
                    SearchTitle = this.SearchTitle,
                    SearchComment = this.SearchComment,
                    SampleLayouts = (this.SampleLayouts != null) ? this.SampleLayouts.Clone() as ArrayOfSampleLayout : null,
                };
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
