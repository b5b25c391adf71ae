/*
 * Builds the ribbon's View commands that open, close or toggle the main window's date, preview,
 * layout list, sort list, log, error and numeric-key panels, plus the key guidance and the status
 * bar. The constructor runs five initializers, which create RibbonCommand objects from private
 * execute and can-execute pairs, store them in dependency properties for the ribbon to bind to,
 * and add commands to the inherited Commands collection. Every feature has a toggle, a Show and a
 * Close command. The toggle reads the current state from Manager.Window and passes both its
 * enabled state and its execution on to Show or Close. Show and Close check the shared Manager
 * objects for null and check the panel state, and their execute methods ask their own command's
 * CanExecute again before calling the window method.
 */
using TELRIVIA.MLV5.MLPresetPrint;
using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// Because its properties use GetValue and SetValue with DependencyProperty keys, instances
    /// store their commands in the WPF dependency property store, where ribbon bindings can read
    /// them by name.
    /// </summary>
    public class MainRibbonViewCmd : MainCmdBase
    {
        // コンストラクタ
        public MainRibbonViewCmd()
        {
            // The five initializers do not depend on each other. Within each one, the toggle's
            // delegates reach the Show and Close properties only when they are invoked. All three
            // commands must therefore be assigned before the toggle's CanExecute is first queried,
            // or the toggle would read a null property.
            MainCmdViewDateInitialize();
            MainCmdViewPreviewInitialize();
            MainCmdViewListInitialize();
            MainCmdViewGuidanceInitialize();
            MainCmdViewNumericKeyInitialize();
        }

        #region Date ・ 日付表示変更機能メニュー実装
        #region Initialze ・ 日付表示変更機能メニュー初期化処理

        /// <summary>
        /// Creates the toggle first, then Show and Close. Construction order does not matter here,
        /// because the toggle reads the other two properties only inside its delegates.
        /// </summary>
        private void MainCmdViewDateInitialize()
        {
            // 日付表示変更機能表示/非表示
            DateViewCommand =
                new RibbonCommand(DateViewExecute, DateViewCanExecute);
            // Adding the command to the base class's Commands collection puts it in the set the
            // base class manages. Show and Close are added the same way below.
            Commands.Add(DateViewCommand);

            // 日付表示変更機能表示
            ShowDateViewCommand =
                new RibbonCommand(ShowDateViewExecute, ShowDateViewCanExecute);
            Commands.Add(ShowDateViewCommand);

            // 日付表示変更機能非表示
            CloseDateViewCommand =
                new RibbonCommand(CloseDateViewExecute, CloseDateViewCanExecute);
            Commands.Add(CloseDateViewCommand);
        }

        #endregion Initialze ・ 日付表示変更機能メニュー初期化処理

        #region Properties ・ 日付表示変更機能プロパティ

        // 日付表示変更機能表示/非表示
        public RibbonCommand DateViewCommand
        {
            // The `as` cast yields null if the property was never set or holds some other type.
            // Until MainCmdViewDateInitialize runs, this returns null.
            get { return GetValue(DateViewCommandProperty) as RibbonCommand; }
            // The value goes through SetValue, so property-changed notification reaches any
            // binding that targets DateViewCommand.
            set { SetValue(DateViewCommandProperty, value); }
        }
        /// <summary>
        /// Registered with no metadata, so the default is null. The owner type is this class, so
        /// the key can only be read on MainRibbonViewCmd instances.
        /// </summary>
        public static readonly DependencyProperty DateViewCommandProperty =
            DependencyProperty.Register("DateViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 日付表示変更機能表示
        public RibbonCommand ShowDateViewCommand
        {
            get { return GetValue(ShowDateViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowDateViewCommandProperty, value); }
        }
        /// <summary>
        /// Registered like DateViewCommandProperty. The Show command lives in its own property so
        /// the ribbon can bind a dedicated "show" button apart from the toggle.
        /// </summary>
        public static readonly DependencyProperty ShowDateViewCommandProperty =
            DependencyProperty.Register("ShowDateViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 日付表示変更機能非表示
        public RibbonCommand CloseDateViewCommand
        {
            get { return GetValue(CloseDateViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseDateViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseDateViewCommandProperty =
            DependencyProperty.Register("CloseDateViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));

        #endregion Properties ・ 日付表示変更機能プロパティ

        #region Function ・ 日付表示変更機能メニュー機能
        // 日付表示変更機能表示/非表示
        private bool DateViewCanExecute()
        {
            // Starts as false, so a null Manager.Window leaves the toggle disabled without
            // reaching either sub-command.
            bool isEnabled = false;
            if (!(Manager.Window is null))
            {
                // The toggle takes its enabled state from whichever action the current panel state
                // calls for. For example, with the panel closed and Manager.Date null,
                // ShowDateViewCanExecute returns false, so the toggle is disabled even though the
                // window exists.
                if (Manager.Window.IsDateViewPanelClosed)
                {
                    isEnabled = ShowDateViewCommand.CanExecute(null);
                }
                else
                {
                    isEnabled = CloseDateViewCommand.CanExecute(null);
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Runs when the toggle is clicked and hands the actual work to Show or Close according to
        /// the panel state at that moment.
        /// </summary>
        private void DateViewExecute(object oParameter)
        {
            // Re-checking here guarantees that Manager.Window is non-null on the next statement,
            // because DateViewCanExecute returns false when the window is null.
            if (!DateViewCommand.CanExecute(null))
            {
                return;
            }

            // The state is read again at execution time. Show and Close then each repeat their own
            // check before acting, so a panel that changed state in between is not opened or
            // closed twice.
            if (Manager.Window.IsDateViewPanelClosed)
            {
                ShowDateViewCommand.Execute(null);
            }
            else
            {
                CloseDateViewCommand.Execute(null);
            }
        }

        // 日付表示変更機能表示
        private bool ShowDateViewCanExecute()
        {
            // All five shared objects must exist, even though the execute step only calls a method
            // on Manager.Window. A null App, Date, DateView or MainViewModel keeps the date panel
            // from being opened.
            if (Manager.App is null)
            {
                return false;
            }
            if (Manager.Date is null)
            {
                return false;
            }
            if (Manager.Date.DateView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            if (Manager.Window.MainViewModel is null)
            {
                return false;
            }
            // Show is offered only while the panel is closed. Close below requires the opposite,
            // so for one state of IsDateViewPanelClosed at most one of the two can be enabled.
            if (!Manager.Window.IsDateViewPanelClosed)
            {
                return false;
            }
            
            return true;
        }

        private void ShowDateViewExecute(object oParameter)
        {
            // This guard stops ActiveDateWindow from being reached with a null window or an
            // already open panel when Execute is called directly rather than through an enabled
            // button.
            if(!ShowDateViewCommand.CanExecute(null))
            {
                return;
            }

            // Reached only after every null check in ShowDateViewCanExecute has passed, so
            // Manager.Window is known to be non-null here.
            Manager.Window.ActiveDateWindow();
        }

        // 日付表示変更機能非表示
        private bool CloseDateViewCanExecute()
        {
            // Uses the same null checks as ShowDateViewCanExecute, so closing the date panel is
            // also blocked while App, Date, DateView or MainViewModel is missing.
            if (Manager.App is null)
            {
                return false;
            }
            if (Manager.Date is null)
            {
                return false;
            }
            if (Manager.Date.DateView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            if (Manager.Window.MainViewModel is null)
            {
                return false;
            }
            // A closed panel disables Close. Example: IsDateViewPanelClosed true gives false here
            // and true in ShowDateViewCanExecute, and the toggle then follows the Show result.
            if (Manager.Window.IsDateViewPanelClosed)
            {
                return false;
            }
            
            return true;
        }

        private void CloseDateViewExecute(object oParameter)
        {
            // Same guard pattern as Show. A disabled Close command does nothing when executed.
            if (!CloseDateViewCommand.CanExecute(null))
            {
                return;
            }
            // Manager.Window is non-null here because CloseDateViewCanExecute checked it before
            // returning true.
            Manager.Window.CloseDateWindow();
        }
        #endregion Function ・ 日付表示変更機能メニュー機能

        #endregion Date ・ 日付表示変更機能メニュー実装
        #region Preview ・ プレビューウィンドウ操作メニュー実装

        #region Initialze ・ プレビューウィンドウ操作メニュー初期化処理

        /// <summary>
        /// Same toggle, Show and Close pattern as the date commands, but for the preview window.
        /// Its checks depend only on Manager.Window.
        /// </summary>
        private void MainCmdViewPreviewInitialize()
        {
            // プレビューウィンドウ表示/非表示
            PreviewViewCommand =
                new RibbonCommand(PreviewViewExecute, PreviewViewCanExecute);
            // The preview toggle is registered before its Show and Close commands, as in the date
            // initializer. Its delegates reach the other two only when invoked.
            Commands.Add(PreviewViewCommand);

            // プレビューウィンドウ表示
            ShowPreviewViewCommand =
                new RibbonCommand(ShowPreviewViewExecute, ShowPreviewViewCanExecute);
            Commands.Add(ShowPreviewViewCommand);

            // プレビューウィンドウ非表示
            ClosePreviewViewCommand =
                new RibbonCommand(ClosePreviewViewExecute, ClosePreviewViewCanExecute);
            Commands.Add(ClosePreviewViewCommand);
        }

        #endregion Initialze ・ プレビューウィンドウ操作メニュー初期化処理

        #region Properties ・ プレビューウィンドウ操作メニュープロパティ
        // プレビューウィンドウ表示/非表示
        public RibbonCommand PreviewViewCommand
        {
            // Returns null until MainCmdViewPreviewInitialize assigns the command.
            get { return GetValue(PreviewViewCommandProperty) as RibbonCommand; }
            set { SetValue(PreviewViewCommandProperty, value); }
        }
        public static readonly DependencyProperty PreviewViewCommandProperty =
            DependencyProperty.Register("PreviewViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // プレビューウィンドウ表示
        public RibbonCommand ShowPreviewViewCommand
        {
            get { return GetValue(ShowPreviewViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowPreviewViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowPreviewViewCommandProperty =
            DependencyProperty.Register("ShowPreviewViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // プレビューウィンドウ非表示
        public RibbonCommand ClosePreviewViewCommand
        {
            get { return GetValue(ClosePreviewViewCommandProperty) as RibbonCommand; }
            set { SetValue(ClosePreviewViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ClosePreviewViewCommandProperty =
            DependencyProperty.Register("ClosePreviewViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        #endregion Properties ・ プレビューウィンドウ操作メニュープロパティ

        #region Function ・ プレビューウィンドウ操作メニュー機能
        // プレビューウィンドウ表示/非表示
        private bool PreviewViewCanExecute()
        {
            // Preview depends only on Manager.Window, so whenever a window exists the toggle is
            // enabled. If the panel is closed, Show's check passes; if it is open, Close's check
            // passes.
            if (Manager.Window is null)
            {
                return false;
            }
            // The closed flag decides which sub-command's result is returned. No extra null checks
            // are needed here because the Show and Close checks cover Manager.Window themselves.
            if (Manager.Window.IsPreviewViewPanelClosed)
            {
                return ShowPreviewViewCommand.CanExecute(null);
            }
            else
            {
                return ClosePreviewViewCommand.CanExecute(null);
            }
        }
        private void PreviewViewExecute(object oParameter)
        {
            // Guarding on the toggle ensures Manager.Window is non-null before
            // IsPreviewViewPanelClosed is read below.
            if (!PreviewViewCommand.CanExecute(null))
            {
                return;
            }

            // Chooses Show for a closed panel and Close for an open one. The chosen command then
            // checks its own state once more.
            if (Manager.Window.IsPreviewViewPanelClosed)
            {
                ShowPreviewViewCommand.Execute(null);
            }
            else
            {
                ClosePreviewViewCommand.Execute(null);
            }
        }

        // プレビューウィンドウ表示
        private bool ShowPreviewViewCanExecute()
        {
            // With no main window there is no preview panel to open, so Show stays disabled.
            if(Manager.Window is null)
            {
                return false;
            }
            // An already open preview panel disables Show, which keeps ActivePrevieWindow from
            // being called for a visible panel.
            if (!Manager.Window.IsPreviewViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void ShowPreviewViewExecute(object oParameter)
        {
            // Execute can be called without the ribbon having checked first, so it asks CanExecute
            // itself.
            if (!ShowPreviewViewCommand.CanExecute(null))
            {
                return;
            }
            // Reached only with a non-null window and a closed preview panel.
            Manager.Window.ActivePrevieWindow();
        }

        // プレビューウィンドウ非表示
        private bool ClosePreviewViewCanExecute()
        {
            // Close needs the same window as Show, but the inverse panel state.
            if (Manager.Window is null)
            {
                return false;
            }
            // A closed preview panel disables Close, the mirror of the check in
            // ShowPreviewViewCanExecute.
            if (Manager.Window.IsPreviewViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void ClosePreviewViewExecute(object oParameter)
        {
            // Re-checks before closing, so a second Close on an already closed panel does nothing.
            if (!ClosePreviewViewCommand.CanExecute(null))
            {
                return;
            }
            // Manager.Window is non-null here because ClosePreviewViewCanExecute checked it.
            Manager.Window.ClosePreviewWindow();
        }
        #endregion Function ・ プレビューウィンドウ操作メニュー機能

        #endregion Preview ・ プレビューウィンドウ操作メニュー実装
        #region List ・ リスト操作メニュー実装

        #region Initialze ・ リスト操作メニュー初期化処理

        /// <summary>
        /// Registers four groups of toggle, Show and Close commands, each in that order. The layout
        /// and sort groups depend on Manager.Preset; the log and error groups depend on
        /// Manager.App, Manager.Log or Manager.Error, and on MainViewModel.
        /// </summary>
        private void MainCmdViewListInitialize()
        {
            // レイアウトリストウィンドウ表示/非表示
            LayoutListViewCommand =
                new RibbonCommand(LayoutListViewExecute, LayoutListViewCanExecute);
            // The layout list toggle, Show and Close are added in that order; the sort, log and
            // error groups below follow the same sequence.
            Commands.Add(LayoutListViewCommand);

            // レイアウトリストウィンドウ表示
            ShowLayoutListViewCommand =
                new RibbonCommand(ShowLayoutListViewExecute, ShowLayoutListViewCanExecute);
            Commands.Add(ShowLayoutListViewCommand);

            // レイアウトリストウィンドウ非表示
            CloseLayoutListViewCommand =
                new RibbonCommand(CloseLayoutListViewExecute, CloseLayoutListViewCanExecute);
            Commands.Add(CloseLayoutListViewCommand);


            // 並び順リストウィンドウ表示/非表示
            SortListViewCommand =
                new RibbonCommand(SortListViewExecute, SortListViewCanExecute);
            Commands.Add(SortListViewCommand);

            // 並び順リストウィンドウ表示
            ShowSortListViewCommand =
                new RibbonCommand(ShowSortListViewExecute, ShowSortListViewCanExecute);
            Commands.Add(ShowSortListViewCommand);

            // 並び順リストウィンドウ非表示
            CloseSortListViewCommand =
                new RibbonCommand(CloseSortListViewExecute, CloseSortListViewCanExecute);
            Commands.Add(CloseSortListViewCommand);


            // ログウィンドウ表示/非表示
            LogViewCommand =
                new RibbonCommand(LogViewExecute, LogViewCanExecute);
            Commands.Add(LogViewCommand);

            // ログウィンドウ表示
            ShowLogViewCommand =
                new RibbonCommand(ShowLogViewExecute, ShowLogViewCanExecute);
            Commands.Add(ShowLogViewCommand);

            // ログウィンドウ非表示
            CloseLogViewCommand =
                new RibbonCommand(CloseLogViewExecute, CloseLogViewCanExecute);
            Commands.Add(CloseLogViewCommand);


            // エラーウィンドウ表示/非表示
            ErrorViewCommand =
                new RibbonCommand(ErrorViewExecute, ErrorViewCanExecute);
            Commands.Add(ErrorViewCommand);

            // エラーウィンドウ表示
            ShowErrorViewCommand =
                new RibbonCommand(ShowErrorViewExecute, ShowErrorViewCanExecute);
            Commands.Add(ShowErrorViewCommand);

            // エラーウィンドウ非表示
            CloseErrorViewCommand =
                new RibbonCommand(CloseErrorViewExecute, CloseErrorViewCanExecute);
            Commands.Add(CloseErrorViewCommand);
        }

        #endregion Initialze ・ リスト操作メニュー初期化処理

        #region Properties ・ リスト操作メニュープロパティ
        // レイアウトリストウィンドウ表示/非表示
        public RibbonCommand LayoutListViewCommand
        {
            // Returns null until MainCmdViewListInitialize has run.
            get { return GetValue(LayoutListViewCommandProperty) as RibbonCommand; }
            set { SetValue(LayoutListViewCommandProperty, value); }
        }
        /// <summary>
        /// Registered with no default metadata, so the initial value is null, as for the other
        /// command keys in this class.
        /// </summary>
        public static readonly DependencyProperty LayoutListViewCommandProperty =
            DependencyProperty.Register("LayoutListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // レイアウトリストウィンドウ表示
        public RibbonCommand ShowLayoutListViewCommand
        {
            get { return GetValue(ShowLayoutListViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowLayoutListViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowLayoutListViewCommandProperty =
            DependencyProperty.Register("ShowLayoutListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // レイアウトリストウィンドウ非表示
        public RibbonCommand CloseLayoutListViewCommand
        {
            get { return GetValue(CloseLayoutListViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseLayoutListViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseLayoutListViewCommandProperty =
            DependencyProperty.Register("CloseLayoutListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 並び順リストウィンドウ表示/非表示
        public RibbonCommand SortListViewCommand
        {
            get { return GetValue(SortListViewCommandProperty) as RibbonCommand; }
            set { SetValue(SortListViewCommandProperty, value); }
        }
        public static readonly DependencyProperty SortListViewCommandProperty =
            DependencyProperty.Register("SortListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 並び順リストウィンドウ表示
        public RibbonCommand ShowSortListViewCommand
        {
            get { return GetValue(ShowSortListViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowSortListViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowSortListViewCommandProperty =
            DependencyProperty.Register("ShowSortListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 並び順リストウィンドウ非表示
        public RibbonCommand CloseSortListViewCommand
        {
            get { return GetValue(CloseSortListViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseSortListViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseSortListViewCommandProperty =
            DependencyProperty.Register("CloseSortListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // ログウィンドウ表示/非表示
        public RibbonCommand LogViewCommand
        {
            get { return GetValue(LogViewCommandProperty) as RibbonCommand; }
            set { SetValue(LogViewCommandProperty, value); }
        }
        public static readonly DependencyProperty LogViewCommandProperty =
            DependencyProperty.Register("LogViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // ログウィンドウ表示
        public RibbonCommand ShowLogViewCommand
        {
            get { return GetValue(ShowLogViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowLogViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowLogViewCommandProperty =
            DependencyProperty.Register("ShowLogViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // ログウィンドウ非表示
        public RibbonCommand CloseLogViewCommand
        {
            get { return GetValue(CloseLogViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseLogViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseLogViewCommandProperty =
            DependencyProperty.Register("CloseLogViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // エラーウィンドウ表示/非表示
        public RibbonCommand ErrorViewCommand
        {
            get { return GetValue(ErrorViewCommandProperty) as RibbonCommand; }
            set { SetValue(ErrorViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ErrorViewCommandProperty =
            DependencyProperty.Register("ErrorViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // エラーウィンドウ表示
        public RibbonCommand ShowErrorViewCommand
        {
            get { return GetValue(ShowErrorViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowErrorViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowErrorViewCommandProperty =
            DependencyProperty.Register("ShowErrorViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // エラーウィンドウ非表示
        public RibbonCommand CloseErrorViewCommand
        {
            get { return GetValue(CloseErrorViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseErrorViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseErrorViewCommandProperty =
            DependencyProperty.Register("CloseErrorViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));

        #endregion Properties ・ リスト操作メニュープロパティ

        #region Function ・ リスト操作メニュー機能
        // レイアウトリストウィンドウ表示/非表示
        private bool LayoutListViewCanExecute()
        {
            // Like the other toggles, a missing window disables the layout list toggle before
            // either sub-command is consulted.
            if (Manager.Window is null)
            {
                return false;
            }
            // Selects which sub-command decides the toggle's state. With a loaded preset and a
            // closed panel, Show returns true and so does the toggle.
            if(Manager.Window.IsLayoutListViewPanelClosed)
            {
                return ShowLayoutListViewCommand.CanExecute(null);
            }
            else
            {
                return CloseLayoutListViewCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Toggle for the layout list panel. The work is done by the Show or Close command below.
        /// </summary>
        private void LayoutListViewExecute(object oParameter)
        {
            if (!LayoutListViewCommand.CanExecute(null))
            {
                return;
            }

            // The state is read again here, because it may differ from when the ribbon last
            // evaluated CanExecute.
            if(Manager.Window.IsLayoutListViewPanelClosed)
            {
                ShowLayoutListViewCommand.Execute(null);
            }
            else
            {
                CloseLayoutListViewCommand.Execute(null);
            }
        }

        // レイアウトリストウィンドウ表示
        private bool ShowLayoutListViewCanExecute()
        {
            // The layout list view object under Manager.Preset must exist before the panel can be
            // opened or closed. While Manager.Preset is null, both commands stay disabled.
            if (Manager.Preset is null)
            {
                return false;
            }
            if (Manager.Preset.LayoutListView is null)
            {
                return false;
            }
            // The window check comes after the preset checks. Any single null among the three
            // gives false.
            if (Manager.Window is null)
            {
                return false;
            }
            // Show is enabled only while the layout list panel is closed.
            if (!Manager.Window.IsLayoutListViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void ShowLayoutListViewExecute(object oParameter)
        {
            // Guards the call below, so Manager.Window is non-null and the panel is closed when
            // ActiveListWindow runs.
            if (!ShowLayoutListViewCommand.CanExecute(null))
            {
                return;
            }
            // The EnumListWindow value tells the shared ActiveListWindow method which list panel
            // to bring up. The sort, log and error commands call the same method with their own
            // values.
            Manager.Window.ActiveListWindow(EnumListWindow.LayoutList);
        }

        // レイアウトリストウィンドウ非表示
        private bool CloseLayoutListViewCanExecute()
        {
            // Closing requires the same preset objects as opening, so a missing LayoutListView
            // also blocks hiding the panel.
            if (Manager.Preset is null)
            {
                return false;
            }
            if (Manager.Preset.LayoutListView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            // A closed layout list panel leaves nothing to close, so Close is disabled.
            if (Manager.Window.IsLayoutListViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void CloseLayoutListViewExecute(object oParameter)
        {
            // Re-checks the Close preconditions before any call on Manager.Window.
            if (!CloseLayoutListViewCommand.CanExecute(null))
            {
                return;
            }
            // CloseListWindow is the shared counterpart of ActiveListWindow, and LayoutList picks
            // the panel.
            Manager.Window.CloseListWindow(EnumListWindow.LayoutList);
        }

        // 並び順リストウィンドウ表示/非表示
        private bool SortListViewCanExecute()
        {
            // The sort list toggle follows the same rules as the layout list toggle, but reads
            // IsSortListViewPanelClosed.
            if (Manager.Window is null)
            {
                return false;
            }
            // Closed leads to the Show check and open leads to the Close check. Both also require
            // Manager.Preset.SortListView.
            if (Manager.Window.IsSortListViewPanelClosed)
            {
                return ShowSortListViewCommand.CanExecute(null);
            }
            else
            {
                return CloseSortListViewCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Toggle execution for the sort list. It returns early whenever the toggle is disabled.
        /// </summary>
        private void SortListViewExecute(object oParameter)
        {
            if (!SortListViewCommand.CanExecute(null))
            {
                return;
            }

            // The branch mirrors SortListViewCanExecute, so the command executed is the same one
            // whose check enabled the toggle.
            if (Manager.Window.IsSortListViewPanelClosed)
            {
                ShowSortListViewCommand.Execute(null);
            }
            else
            {
                CloseSortListViewCommand.Execute(null);
            }
        }

        // 並び順リストウィンドウ表示
        private bool ShowSortListViewCanExecute()
        {
            // The sort list shares Manager.Preset with the layout list but needs its own
            // SortListView. A preset holding only a LayoutListView enables the layout commands but
            // not these.
            if (Manager.Preset is null)
            {
                return false;
            }
            if (Manager.Preset.SortListView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            // An open sort list panel disables Show.
            if (!Manager.Window.IsSortListViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void ShowSortListViewExecute(object oParameter)
        {
            // The guard ensures the window exists and the panel is closed before ActiveListWindow
            // is called.
            if (!ShowSortListViewCommand.CanExecute(null))
            {
                return;
            }
            // The SortList value selects the sort list panel in the shared list-window method.
            Manager.Window.ActiveListWindow(EnumListWindow.SortList);
        }

        // 並び順リストウィンドウ非表示
        private bool CloseSortListViewCanExecute()
        {
            // Same preconditions as ShowSortListViewCanExecute, except that the panel state test
            // is inverted below.
            if (Manager.Preset is null)
            {
                return false;
            }
            if (Manager.Preset.SortListView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            // A closed sort list panel disables Close.
            if (Manager.Window.IsSortListViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void CloseSortListViewExecute(object oParameter)
        {
            if (!CloseSortListViewCommand.CanExecute(null))
            {
                return;
            }
            // Reached only after CloseSortListViewCanExecute has confirmed a non-null window and
            // an open panel.
            Manager.Window.CloseListWindow(EnumListWindow.SortList);
        }

        // ログウィンドウ表示/非表示
        private bool LogViewCanExecute()
        {
            // The log toggle needs Manager.Window before it reads the panel flag below.
            if (Manager.Window is null)
            {
                return false;
            }
            // Closed delegates to Show, open delegates to Close. Both require Manager.App,
            // Manager.Log, LogView and MainViewModel, so a missing log object disables the toggle
            // in either state.
            if (Manager.Window.IsLogViewPanelClosed)
            {
                return ShowLogViewCommand.CanExecute(null);
            }
            else
            {
                return CloseLogViewCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Toggle execution for the log panel. The sub-command it calls repeats its own checks.
        /// </summary>
        private void LogViewExecute(object oParameter)
        {
            if (!LogViewCommand.CanExecute(null))
            {
                return;
            }

            // The state is read again at execution time to choose between Show and Close.
            if (Manager.Window.IsLogViewPanelClosed)
            {
                ShowLogViewCommand.Execute(null);
            }
            else
            {
                CloseLogViewCommand.Execute(null);
            }
        }

        // ログウィンドウ表示
        private bool ShowLogViewCanExecute()
        {
            // Unlike the list commands that depend on the preset, the log commands require the
            // application object and the main view model as well as the log view.
            if (Manager.App is null)
            {
                return false;
            }
            if (Manager.Log is null)
            {
                return false;
            }
            // The log view object must exist, or there is no log panel to show.
            if (Manager.Log.LogView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            // A main window without a MainViewModel still disables the log commands, even though
            // only Manager.Window is called afterwards.
            if (Manager.Window.MainViewModel is null)
            {
                return false;
            }
            // Show is enabled only while the log panel is closed.
            if (!Manager.Window.IsLogViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void ShowLogViewExecute(object oParameter)
        {
            // The guard keeps ActiveListWindow from running unless every object checked above
            // exists.
            if (!ShowLogViewCommand.CanExecute(null))
            {
                return;
            }
            // Log is the EnumListWindow value for the log panel in the shared list-window method.
            Manager.Window.ActiveListWindow(EnumListWindow.Log);
        }

        // ログウィンドウ非表示
        private bool CloseLogViewCanExecute()
        {
            // The same five null checks as for showing, so the log panel cannot be hidden while
            // any of those objects is missing.
            if (Manager.App is null)
            {
                return false;
            }
            if (Manager.Log is null)
            {
                return false;
            }
            if (Manager.Log.LogView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            if (Manager.Window.MainViewModel is null)
            {
                return false;
            }
            // A closed log panel disables Close, which keeps the two log commands mutually
            // exclusive.
            if (Manager.Window.IsLogViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void CloseLogViewExecute(object oParameter)
        {
            // Re-checks before closing, so a direct Execute on a closed panel has no effect.
            if (!CloseLogViewCommand.CanExecute(null))
            {
                return;
            }
            // Manager.Window is non-null here because CloseLogViewCanExecute returned true.
            Manager.Window.CloseListWindow(EnumListWindow.Log);
        }

        // エラーウィンドウ表示/非表示
        private bool ErrorViewCanExecute()
        {
            // The error toggle needs Manager.Window before it reads the panel flag below.
            if (Manager.Window is null)
            {
                return false;
            }
            // Closed delegates to Show, open delegates to Close. Both require Manager.App,
            // Manager.Error, ErrorView and MainViewModel.
            if (Manager.Window.IsErrorViewPanelClosed)
            {
                return ShowErrorViewCommand.CanExecute(null);
            }
            else
            {
                return CloseErrorViewCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Toggle execution for the error panel, guarded by the toggle's own CanExecute.
        /// </summary>
        private void ErrorViewExecute(object oParameter)
        {
            if (!ErrorViewCommand.CanExecute(null))
            {
                return;
            }

            // Chooses Show or Close from the current error panel state.
            if (Manager.Window.IsErrorViewPanelClosed)
            {
                ShowErrorViewCommand.Execute(null);
            }
            else
            {
                CloseErrorViewCommand.Execute(null);
            }
        }

        // エラーウィンドウ表示
        private bool ShowErrorViewCanExecute()
        {
            // The error commands follow the log commands' pattern, with Manager.Error and
            // ErrorView in place of the log objects.
            if (Manager.App is null)
            {
                return false;
            }
            if (Manager.Error is null)
            {
                return false;
            }
            // Without an ErrorView object, both error commands stay disabled.
            if (Manager.Error.ErrorView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            if (Manager.Window.MainViewModel is null)
            {
                return false;
            }
            // An open error panel disables Show.
            if (!Manager.Window.IsErrorViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void ShowErrorViewExecute(object oParameter)
        {
            // The guard ensures all required objects exist and the panel is closed before the
            // window call.
            if (!ShowErrorViewCommand.CanExecute(null))
            {
                return;
            }
            // Error is the EnumListWindow value for the error panel in the shared list-window
            // method.
            Manager.Window.ActiveListWindow(EnumListWindow.Error);
        }

        // エラーウィンドウ非表示
        private bool CloseErrorViewCanExecute()
        {
            // Closing the error panel requires the same objects as opening it.
            if (Manager.App is null)
            {
                return false;
            }
            if (Manager.Error is null)
            {
                return false;
            }
            if (Manager.Error.ErrorView is null)
            {
                return false;
            }
            if (Manager.Window is null)
            {
                return false;
            }
            if (Manager.Window.MainViewModel is null)
            {
                return false;
            }
            // A closed error panel disables Close.
            if (Manager.Window.IsErrorViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void CloseErrorViewExecute(object oParameter)
        {
            // Re-checks before closing, so a second Close on a closed panel does nothing.
            if (!CloseErrorViewCommand.CanExecute(null))
            {
                return;
            }
            // CloseListWindow with Error hides the error panel. The window is non-null here
            // because of the guard.
            Manager.Window.CloseListWindow(EnumListWindow.Error);
        }
        #endregion Function ・ リスト操作メニュー機能

        #endregion List ・ リスト操作メニュー実装
        #region Guidance ・ 案内表示メニュー機能実装

        #region Initialze ・ 案内表示メニュー機能初期化処理

        /// <summary>
        /// Creates the key guidance and status bar commands. Unlike the panel groups, these read
        /// the visibility flags IsKeyGuidanceVisible and IsStatusBarVisible instead of closed
        /// flags.
        /// </summary>
        private void MainCmdViewGuidanceInitialize()
        {
            // 案内表示/非表示
            GuidanceViewCommand =
                new RibbonCommand(GuidanceViewExecute, GuidanceViewCanExecute);
            Commands.Add(GuidanceViewCommand);

            // 案内表示
            ShowGuidanceViewCommand =
                new RibbonCommand(ShowGuidanceViewExecute, ShowGuidanceViewCanExecute);
            Commands.Add(GuidanceViewCommand);

            // 案内非表示
            CloseGuidanceViewCommand =
                new RibbonCommand(CloseGuidanceViewExecute, CloseGuidanceViewCanExecute);
            Commands.Add(GuidanceViewCommand);

            // ステータスバー表示/非表示
            StatusViewCommand =
                new RibbonCommand(StatusViewExecute, StatusViewCanExecute);
            Commands.Add(StatusViewCommand);

            // ステータスバー表示
            ShowStatusViewCommand =
                new RibbonCommand(ShowStatusViewExecute, ShowStatusViewCanExecute);
            Commands.Add(StatusViewCommand);

            // ステータスバー非表示
            CloseStatusViewCommand =
                new RibbonCommand(CloseStatusViewExecute, CloseStatusViewCanExecute);
            Commands.Add(StatusViewCommand);
        }

        #endregion Initialze ・ 案内表示

        #region Properties ・ 案内表示項目変更プロパティ
        // 案内表示/非表示
        public RibbonCommand GuidanceViewCommand
        {
            // Returns null until MainCmdViewGuidanceInitialize assigns the guidance toggle.
            get { return GetValue(GuidanceViewCommandProperty) as RibbonCommand; }
            set { SetValue(GuidanceViewCommandProperty, value); }
        }
        /// <summary>
        /// Registered with a null default, like every other command key in this class.
        /// </summary>
        public static readonly DependencyProperty GuidanceViewCommandProperty =
            DependencyProperty.Register("GuidanceViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 案内表示
        public RibbonCommand ShowGuidanceViewCommand
        {
            get { return GetValue(ShowGuidanceViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowGuidanceViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowGuidanceViewCommandProperty =
            DependencyProperty.Register("ShowGuidanceViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // 案内非表示
        public RibbonCommand CloseGuidanceViewCommand
        {
            get { return GetValue(CloseGuidanceViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseGuidanceViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseGuidanceViewCommandProperty =
            DependencyProperty.Register("CloseGuidanceViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // ステータスバー表示/非表示
        public RibbonCommand StatusViewCommand
        {
            // Returns null until the status bar toggle has been created.
            get { return GetValue(StatusViewCommandProperty) as RibbonCommand; }
            set { SetValue(StatusViewCommandProperty, value); }
        }
        /// <summary>
        /// Registered with a null default, like the other command keys.
        /// </summary>
        public static readonly DependencyProperty StatusViewCommandProperty =
            DependencyProperty.Register("StatusViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // ステータスバー表示
        public RibbonCommand ShowStatusViewCommand
        {
            get { return GetValue(ShowStatusViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowStatusViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowStatusViewCommandProperty =
            DependencyProperty.Register("ActivateStatusViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // ステータスバー非表示
        public RibbonCommand CloseStatusViewCommand
        {
            get { return GetValue(CloseStatusViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseStatusViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseStatusViewCommandProperty =
            DependencyProperty.Register("CloseStatusViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        #endregion Properties ・ 案内表示項目変更プロパティ

        #region Function ・ 案内表示項目変更機能
        // 案内表示/非表示
        private bool GuidanceViewCanExecute()
        {
            // Guidance requires only Manager.Window, so the toggle is enabled whenever a window
            // exists.
            if (Manager.Window is null)
            {
                return false;
            }
            // The visibility flag is the reverse of the closed flags used elsewhere. Not visible
            // leads to the Show check and visible leads to the Close check. Example: hidden
            // guidance makes ShowGuidanceViewCanExecute return true, so the toggle is enabled.
            if (!Manager.Window.IsKeyGuidanceVisible)
            {
                return ShowGuidanceViewCommand.CanExecute(null);
            }
            else
            {
                return CloseGuidanceViewCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Toggle execution for the key guidance. It returns early when the toggle is disabled.
        /// </summary>
        private void GuidanceViewExecute(object oParameter)
        {
            if (!GuidanceViewCommand.CanExecute(null))
            {
                return;
            }

            // Uses the same inverted visibility test as the can-execute method, so the command
            // chosen matches the one that enabled the toggle.
            if (!Manager.Window.IsKeyGuidanceVisible)
            {
                ShowGuidanceViewCommand.Execute(null);
            }
            else
            {
                CloseGuidanceViewCommand.Execute(null);
            }
        }

        // 案内表示
        private bool ShowGuidanceViewCanExecute()
        {
            // No window means no guidance area to show.
            if (Manager.Window is null)
            {
                return false;
            }
            // Guidance that is already visible disables Show.
            if (Manager.Window.IsKeyGuidanceVisible)
            {
                return false;
            }
            return true;
        }
        private void ShowGuidanceViewExecute(object oParameter)
        {
            // The guard ensures Manager.Window is non-null and the guidance is hidden before
            // ShowGuidance runs.
            if (!ShowGuidanceViewCommand.CanExecute(null))
            {
                return;
            }

            // Reached only when the guidance is currently hidden.
            Manager.Window.ShowGuidance();
        }

        // 案内非表示
        private bool CloseGuidanceViewCanExecute()
        {
            // Close has the same window requirement as Show.
            if (Manager.Window is null)
            {
                return false;
            }
            // Hidden guidance leaves nothing to close, so Close is disabled.
            if (!Manager.Window.IsKeyGuidanceVisible)
            {
                return false;
            }
            return true;
        }
        private void CloseGuidanceViewExecute(object oParameter)
        {
            // Re-checks before hiding, so the call below only runs on a visible guidance area.
            if (!CloseGuidanceViewCommand.CanExecute(null))
            {
                return;
            }
            // Manager.Window is non-null here because CloseGuidanceViewCanExecute checked it.
            Manager.Window.CloseGuidance();
        }

        // ステータスバー表示/非表示
        private bool StatusViewCanExecute()
        {
            // The status bar toggle has the same shape as the guidance toggle but reads
            // IsStatusBarVisible.
            if (Manager.Window is null)
            {
                return false;
            }
            // Not visible leads to the Show check and visible leads to the Close check. With a
            // window present, one of the two is always true, so the toggle is enabled.
            if (!Manager.Window.IsStatusBarVisible)
            {
                return ShowStatusViewCommand.CanExecute(null);
            }
            else
            {
                return CloseStatusViewCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Toggle execution for the status bar, guarded by the toggle's own CanExecute.
        /// </summary>
        private void StatusViewExecute(object oParameter)
        {
            if (!StatusViewCommand.CanExecute(null))
            {
                return;
            }

            // The state is read again at execution time to pick Show or Close.
            if (!Manager.Window.IsStatusBarVisible)
            {
                ShowStatusViewCommand.Execute(null);
            }
            else
            {
                CloseStatusViewCommand.Execute(null);
            }
        }

        // ステータスバー表示
        private bool ShowStatusViewCanExecute()
        {
            // No window means no status bar to show.
            if (Manager.Window is null)
            {
                return false;
            }
            // A status bar that is already visible disables Show.
            if (Manager.Window.IsStatusBarVisible)
            {
                return false;
            }
            return true;
        }

        private void ShowStatusViewExecute(object oParameter)
        {
            // The guard ensures the window exists and the status bar is hidden before ShowStatus
            // is called.
            if (!ShowStatusViewCommand.CanExecute(null))
            {
                return;
            }

            // Reached only when the status bar is currently hidden.
            Manager.Window.ShowStatus();
        }

        // ステータスバー非表示
        private bool CloseStatusViewCanExecute()
        {
            // Close needs the same window as Show.
            if (Manager.Window is null)
            {
                return false;
            }
            // A hidden status bar disables Close.
            if (!Manager.Window.IsStatusBarVisible)
            {
                return false;
            }
            return true;
        }
        private void CloseStatusViewExecute(object oParameter)
        {
            // Re-checks before hiding the status bar.
            if (!CloseStatusViewCommand.CanExecute(null))
            {
                return;
            }
            // Manager.Window is non-null here because CloseStatusViewCanExecute checked it.
            Manager.Window.CloseStatus();
        }
        #endregion Function ・ 案内表示項目変更機能

        #endregion Guidance ・ 案内表示項目メニュー機能実装
        #region NumericKey ・ テンキー入力ウィンドウ操作メニュー実装

        #region Initialze ・ テンキー入力ウィンドウ操作メニュー初期化処理

        /// <summary>
        /// The numeric-key window commands depend only on Manager.Window and
        /// IsNumericKeyViewPanelClosed. Their execute methods use an "Executed" suffix but are
        /// wired the same way as the other groups.
        /// </summary>
        private void MainCmdViewNumericKeyInitialize()
        {
            // テンキー入力ウィンドウ表示/非表示
            NumericKeyViewCommand =
                new RibbonCommand(NumericKeyViewExecuted, NumericKeyViewCanExecute);
            // The numeric-key toggle is added to Commands before its Show and Close commands, as
            // in the other groups.
            Commands.Add(NumericKeyViewCommand);

            // テンキー入力ウィンドウ表示
            ShowNumericKeyViewCommand =
                new RibbonCommand(ShowNumericKeyViewExecuted, ShowNumericKeyViewCanExecute);
            Commands.Add(ShowNumericKeyViewCommand);

            // テンキー入力ウィンドウ非表示
            CloseNumericKeyViewCommand =
                new RibbonCommand(CloseNumericKeyViewExecuted, CloseNumericKeyViewCanExecute);
            Commands.Add(CloseNumericKeyViewCommand);
        }

        #endregion Initialze ・ テンキー入力ウィンドウ操作メニュー初期化処理

        #region Properties ・ テンキー入力ウィンドウ操作メニュープロパティ
        // テンキー入力ウィンドウ表示/非表示
        public RibbonCommand NumericKeyViewCommand
        {
            // Returns null until MainCmdViewNumericKeyInitialize assigns the toggle.
            get { return GetValue(NumericKeyViewCommandProperty) as RibbonCommand; }
            set { SetValue(NumericKeyViewCommandProperty, value); }
        }
        /// <summary>
        /// Registered with a null default and this class as owner.
        /// </summary>
        public static readonly DependencyProperty NumericKeyViewCommandProperty =
            DependencyProperty.Register("NumericKeyViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // テンキー入力ウィンドウ表示
        public RibbonCommand ShowNumericKeyViewCommand
        {
            get { return GetValue(ShowNumericKeyViewCommandProperty) as RibbonCommand; }
            set { SetValue(ShowNumericKeyViewCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowNumericKeyViewCommandProperty =
            DependencyProperty.Register("ShowNumericKeyViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));


        // テンキー入力ウィンドウ非表示
        public RibbonCommand CloseNumericKeyViewCommand
        {
            get { return GetValue(CloseNumericKeyViewCommandProperty) as RibbonCommand; }
            set { SetValue(CloseNumericKeyViewCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseNumericKeyViewCommandProperty =
            DependencyProperty.Register("CloseNumericKeyViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));

        #endregion Properties ・ テンキー入力ウィンドウ操作メニュープロパティ

        #endregion NumericKey ・ テンキー入力ウィンドウ操作メニュー実装

        #region Function ・ テンキー入力ウィンドウ操作メニュー機能

        // テンキー入力ウィンドウ表示/非表示
        private bool NumericKeyViewCanExecute()
        {
            // A missing window disables the numeric-key toggle.
            if (Manager.Window is null)
            {
                return false;
            }
            // Closed delegates to Show, open delegates to Close. Since both need only the window,
            // the toggle is enabled whenever a window exists.
            if (Manager.Window.IsNumericKeyViewPanelClosed)
            {
                return ShowNumericKeyViewCommand.CanExecute(null);
            }
            else
            {
                return CloseNumericKeyViewCommand.CanExecute(null);
            }
        }

        /// <summary>
        /// Toggle execution for the numeric-key window. The sub-command repeats its own check.
        /// </summary>
        private void NumericKeyViewExecuted(object oParameter)
        {
            if (!NumericKeyViewCommand.CanExecute(null))
            {
                return;
            }

            // The state is read again at execution time, so the branch matches the current panel
            // state.
            if (Manager.Window.IsNumericKeyViewPanelClosed)
            {
                ShowNumericKeyViewCommand.Execute(null);
            }
            else
            {
                CloseNumericKeyViewCommand.Execute(null);
            }
        }

        // テンキー入力ウィンドウ表示
        private bool ShowNumericKeyViewCanExecute()
        {
            // No window means there is no numeric-key panel to open.
            if(Manager.Window is null)
            {
                return false;
            }
            // An already open numeric-key panel disables Show.
            if(!Manager.Window.IsNumericKeyViewPanelClosed)
            {
                return false;
            }
            return true;
        }

        private void ShowNumericKeyViewExecuted(object oParameter)
        {
            // The guard ensures the window exists and the panel is closed before
            // ActiveNumericKeyWindow runs.
            if(!ShowNumericKeyViewCommand.CanExecute(null))
            {
                return;
            }

            // Reached only with a non-null window and a closed numeric-key panel.
            Manager.Window.ActiveNumericKeyWindow();
        }

        // テンキー入力ウィンドウ非表示
        private bool CloseNumericKeyViewCanExecute()
        {
            // Close has the same window requirement as Show.
            if (Manager.Window is null)
            {
                return false;
            }
            // A closed numeric-key panel disables Close.
            if (Manager.Window.IsNumericKeyViewPanelClosed)
            {
                return false;
            }
            return true;
        }
        private void CloseNumericKeyViewExecuted(object oParameter)
        {
            // Re-checks before closing, so a direct Execute on a closed panel does nothing.
            if(!CloseNumericKeyViewCommand.CanExecute(null))
            {
                return;
            }
            // Manager.Window is non-null here because CloseNumericKeyViewCanExecute returned true.
            Manager.Window.CloseNumericKeyWindow();
        }
        #endregion Function ・ テンキー入力ウィンドウ操作メニュー機能
    }
}
