/*
 * Owns the main window and the three view models bound to it, and is the one place through which
 * the rest of the program shows, closes and rearranges that window's panes. InitializeMain must
 * run first: it creates the window and view models, sets their data contexts and subscribes
 * App_StatusChanged to application status changes, and most other methods use the objects it
 * creates. On a mode or status change, the handler switches the screen between its closed and
 * opened layouts, updates the preset data view and input settings, and re-evaluates the CanExecute
 * state of the ribbon and key guidance commands. It then refills the status bar through the
 * SetStatusBar methods, which read the current mode to choose between the file manager's open file
 * and the focused preset record's layout file.
 */
using DevExpress.Xpf.Layout.Core;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.MLPresetMaintenance.App;
using TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI;
using TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.View;
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows
{
    using EnumOperationMode = TELRIVIA.MLV5.MLPresetMaintenance.App.EnumOperationMode;

    /// <summary>
    /// UIにアクセスするクラスです。
    /// </summary>
    public class Manager : CommonManagerBase
    {
        #region -Field-

        #region #m_oMain メイン画面
        /// <summary>
        /// メイン画面
        /// </summary>
        private Main m_oMain;
        #endregion

        #region #m_oMainViewModel メイン画面ViewModelクラス
        /// <summary>
        /// メイン画面ViewModelクラス
        /// </summary>
        private UI.MainViewModel m_oMainViewModel;
        #endregion

        #region #m_oStatusBarViewModel ステータスバー表示ViewModelクラス
        /// <summary>
        /// ステータスバー表示ViewModelクラス
        /// </summary>
        private UI.StatusBarViewModel m_oStatusBarViewModel;
        #endregion

        #region #m_oKeyGuidanceViewModel キーガイダンスViewModelクラス
        /// <summary>
        /// キーガイダンスViewModelクラス
        /// </summary>
        private UI.View.KeyGuidanceViewModel m_oKeyGuidanceViewModel;
        #endregion

        #endregion

        #region -Constractor-

        #region  Manager() コンストラクタ
        /// <summary>
        /// UIマネージャクラスのコンストラクタです。
        /// </summary>
        public Manager()
        {
        }
        #endregion
        #endregion

        #region -Event-

        #region #ClipboardChanged() クリップボードに変更が行われた場合
        /// <summary>
        /// クリップボードに変更が行われた場合のハンドラ
        /// </summary>
        public event EventHandler ClipboardChanged;
        #endregion

        #endregion

        #region -Property-

        #region +MainViewModel メイン画面ViewModelクラス
        /// <summary>
        /// メイン画面ViewModelクラスを取得します。
        /// </summary>
        public MainViewModel MainViewModel
        {
            get
            {
                // Null until InitializeMain runs. App_StatusChanged uses it without a check, which
                // holds because that handler is only subscribed by InitializeMain after this field
                // is set.
                return this.m_oMainViewModel;
            }
        }
        #endregion

        #region +StatusBarViewModel ステータスバー表示ViewModelクラス
        /// <summary>
        /// ステータスバー表示ViewModelクラスを取得します。
        /// </summary>
        public StatusBarViewModel StatusBarViewModel
        {
            get
            {
                // Also null before InitializeMain. Every SetStatusBar method writes to it without
                // a null check, so they depend on InitializeMain having run.
                return this.m_oStatusBarViewModel;
            }
        }
        #endregion

        #region ~KeyGuidanceViewModel キーガイダンスViewModelクラス
        /// <summary>
        /// キーガイダンスViewModelクラスを取得します。
        /// </summary>
        public KeyGuidanceViewModel KeyGuidanceViewModel
        {
            get
            {
                // Null before InitializeMain. RefreshCanExecute tests for that and does nothing
                // while it is null.
                return this.m_oKeyGuidanceViewModel;
            }
        }
        #endregion

        #region +IsPresetDataViewPanelClosed プリセットデータ一覧ペインが閉じているかどうか
        /// <summary>
        /// プリセットデータ一覧ペインが閉じているかどうか
        /// </summary>
        public bool IsPresetDataViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                // With no main window, the pane is reported as open (false) instead of throwing.
                // The other pane and visibility properties below follow the same rule.
                if (this.Main != null)
                {
                    // Reads the docking panel's closed state on every get; nothing is cached in
                    // this manager.
                    bIsClosed = Main.dxdPresetDataViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }
        #endregion

        #region +IsPreviewViewPanelClosed プレビューペインを閉じているかどうか
        /// <summary>
        /// プレビューペインを閉じているかどうか
        /// </summary>
        public bool IsPreviewViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    // Same fallback for the preview pane: false when no window exists yet.
                    bIsClosed = Main.dxdPreviewViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }
        #endregion
        #region +IsLayoutListViewPanelClosed メッセージ選択一覧ペインを閉じているかどうか
        /// <summary>
        /// メッセージ選択一覧ペインを閉じているかどうか
        /// </summary>
        public bool IsLayoutListViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    // Same fallback for the message selection list pane.
                    bIsClosed = Main.dxdLayoutListPanel.IsClosed;
                }

                return bIsClosed;
            }
        }
        #endregion

        #region +IsSortListViewPanelClosed 色選択一覧ペインを閉じているかどうか
        /// <summary>
        /// 色選択一覧ペインを閉じているかどうか
        /// </summary>
        public bool IsSortListViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    // Same fallback for the colour selection list pane.
                    bIsClosed = Main.dxdSortListPanel.IsClosed;
                }

                return bIsClosed;
            }
        }
        #endregion

        #region + IsKeyGuidanceVisible キーガイダンスが表示状態かどうか
        /// <summary>
        /// キーガイダンスが表示状態かどうか
        /// </summary>
        public bool IsKeyGuidanceVisible
        {
            get
            {
                bool bIsKeyGuidanceVisible = false;

                if (this.Main != null)
                {
                    // The value comes straight from the key guidance control, so ShowGuidance and
                    // CloseGuidance on Main decide what this returns.
                    bIsKeyGuidanceVisible = Main.ctrlKeyGuidance.IsVisible;
                }

                return bIsKeyGuidanceVisible;
            }
        }
        #endregion

        #region + IsStatusBarVisible ステータスバーが表示状態かどうか
        /// <summary>
        /// ステータスバーが表示状態かどうか
        /// </summary>
        public bool IsStatusBarVisible
        {
            get
            {
                bool bIsStatusBarVisible = false;

                if (this.Main != null)
                {
                    // Likewise read from the status bar control that ShowStatus and CloseStatus
                    // act on.
                    bIsStatusBarVisible = Main.StatusBar.IsVisible;
                }

                return bIsStatusBarVisible;
            }
        }
        #endregion

        #region -Main メイン画面
        /// <summary>
        /// メイン画面を取得します。
        /// </summary>
        private Main Main
        {
            get
            {
                // Returns the window created by InitializeMain. ShowMain and CloseMain work on
                // Application.Current.MainWindow instead, and nothing here checks that the two are
                // the same object.
                return this.m_oMain;
            }
        }
        #endregion

        #endregion

        #region -Method-

        #region +InitializeMain() メイン画面を初期化します。
        /// <summary>
        /// メイン画面を初期化します。
        /// </summary>
        /// <returns>メイン画面</returns>
        public Main InitializeMain()
        {
            // Each call builds a new window and new view models and replaces any earlier ones held
            // in the fields.
            this.m_oMain = new Main();
            this.m_oMainViewModel = new UI.MainViewModel();
            // The preset data view model is taken from the preset manager instead of being created
            // here, so the main screen and the preset manager share one instance. It is attached
            // before the view model becomes the window's DataContext.
            this.m_oMainViewModel.PresetDataViewModel = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel;
            this.m_oMain.DataContext = this.MainViewModel;
            // The status bar and key guidance controls each get their own view model as
            // DataContext, instead of the main one.
            this.m_oStatusBarViewModel = new UI.StatusBarViewModel();
            this.m_oMain.StatusBar.DataContext = this.StatusBarViewModel;
            this.m_oKeyGuidanceViewModel = new UI.View.KeyGuidanceViewModel();
            this.m_oMain.ctrlKeyGuidance.DataContext = this.KeyGuidanceViewModel;
            // Command bindings are installed after all DataContexts are set, on the fully wired
            // window.
            this.m_oMainViewModel.SetCommandBindings(this.m_oMain);

            // Subscribed last, once every field the handler touches has been assigned.
            MLV5.MLPresetMaintenance.Manager.App.StatusChanged += this.App_StatusChanged;

            // The window is only built here; ShowMain is what shows it.
            return this.m_oMain;
        }
        #endregion

        #region +ShowMain メイン画面を表示します。
        /// <summary>
        /// メイン画面を表示します。
        /// </summary>
        /// <returns>true:正常終了 false:異常終了</returns>
        public bool ShowMain()
        {
            // Returns false when the application has no main window, so there is nothing to show.
            if (Application.Current.MainWindow == null)
            {
                return false;
            }

            if (this.Main != null)
            {
                // The ribbon design is restored and the closed-screen layout applied before the
                // window appears. This step is skipped if InitializeMain has not run.
                this.Main.RestoreRibbonDesign();

                this.Main.UpdateClosedScreen();
            }

            // The state is set to Maximized before Show, so the window appears maximized.
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.ShowInTaskbar = true;
            return true;
        }
        #endregion

        #region +CloseMain メイン画面を閉じます。
        /// <summary>
        /// メイン画面を閉じます。
        /// </summary>
        public void CloseMain()
        {
            // Does nothing when there is no main window; otherwise the window's normal Close path
            // runs.
            if (Application.Current.MainWindow == null)
            {
                return;
            }

            Application.Current.MainWindow.Close();
        }
        #endregion

        #region +UpdateMainWindowTitle() メインウインドウのタイトルバーを更新します。
        /// <summary>
        /// メインウインドウのタイトルバーを更新します。
        /// </summary>
        public void UpdateMainWindowTitle()
        {
            // This and the delegating methods below use Main directly, so they need InitializeMain
            // to have run first.
            this.Main.UpdateTitile();
        }
        #endregion
        #region +UpdateClosedScreen() 終了画面の初期状態に更新します。
        /// <summary>
        /// 終了画面の初期状態に更新します。
        /// </summary>
        public void UpdateClosedScreen()
        {
            this.Main.UpdateClosedScreen();
        }
        #endregion

        #region +UpdateOpenedScreen() 通常画面を初期状態に更新します。
        /// <summary>
        /// 通常画面を初期状態に更新します。
        /// </summary>
        public void UpdateOpenedScreen()
        {
            // These two screen updates are what App_StatusChanged calls when the operation mode
            // changes.
            this.Main.UpdateOpenedScreen();
        }
        #endregion

        #region +ActivePresetDataWindow() プリセットデータ一覧画面をアクティブにします。
        /// <summary>
        /// プリセットデータ一覧画面をアクティブにします。
        /// </summary>
        public void ActivePresetDataWindow()
        {
            this.Main.ActivePresetDataWindow();
        }
        #endregion

        #region +ActivePrevieWindow() プレビュー画面をアクティブにします。
        /// <summary>
        /// プレビュー画面をアクティブにします。
        /// </summary>
        public void ActivePrevieWindow()
        {
            this.Main.ActivePreviewWindow();
        }
        #endregion

        #region +ClosePreviewWindow() プレビュー画面を閉じます。
        /// <summary>
        /// プレビュー画面を閉じます。
        /// </summary>
        public void ClosePreviewWindow()
        {
            this.Main.ClosePreviewWindow();
        }
        #endregion

        #region +ActiveListWindow(EnumListWindow eListWindow) メッセージか選択することができるレイアウトの一覧もしくは色選択一覧ペインをアクティブにします。
        /// <summary>
        /// メッセージか選択することができるレイアウトの一覧もしくは色選択一覧ペインアクティブにします。
        /// </summary>
        /// <param name="eListWindow">メッセージを選択することができるレイアウトの一覧 or 色選択一覧</param>
        public void ActiveListWindow(EnumListWindow eListWindow)
        {
            // eListWindow selects which list pane to activate; Main makes that choice.
            this.Main.ActiveListWindow(eListWindow);
        }
        #endregion

        #region +CloseListWindow(EnumListWindow eListWindow) メッセージ選択一覧、色選択一覧ペインのどちらかもしくは両方を閉じます。
        /// <summary>
        /// メッセージ選択レイアウト一覧ペインもしくは色選択一覧を閉じます。
        /// </summary>
        /// <param name="eListWindow">メッセージを選択することができるレイアウトの一覧か色選択一覧</param>
        public void CloseListWindow(EnumListWindow eListWindow)
        {
            // eListWindow chooses which list pane or panes Main closes.
            this.Main.CloseListWindow(eListWindow);
        }
        #endregion

        #region +ShowGuidance() キーガイダンスを表示します。
        /// <summary>
        /// キーガイダンスを表示します。
        /// </summary>
        public void ShowGuidance()
        {
            this.Main.ShowGuidance();
        }
        #endregion

        #region +CloseGuidance() キーガイダンスを閉じます。
        /// <summary>
        /// キーガイダンスを閉じます。
        /// </summary>
        public void CloseGuidance()
        {
            this.Main.CloseGuidance();
        }
        #endregion

        #region +ShowStatus() ステータスバーを表示します。
        /// <summary>
        /// ステータスバーを表示します。
        /// </summary>
        public void ShowStatus()
        {
            this.Main.ShowStatus();
        }
        #endregion

        #region +CloseStatus() ステータスバーを閉じます。
        /// <summary>
        /// ステータスバーを閉じます。
        /// </summary>
        public void CloseStatus()
        {
            this.Main.CloseStatus();
        }
        #endregion

        #region +RefreshAllCanExecute() キーガイダンスの全操作を実行可能かどうかをチェックし反映します。
        /// <summary>
        /// キーガイダンスの全操作を実行可能かどうかをチェックし反映します。
        /// </summary>
        public void RefreshAllCanExecute()
        {
            // Walks every value of EnumKeyOperation, so an operation added to the enum is
            // refreshed here without changing this method.
            Array oGuidanceArrayKey = Enum.GetValues(typeof(EnumKeyOperation));

            if (oGuidanceArrayKey != null)
            {
                foreach (object oKey in oGuidanceArrayKey)
                {
                    // For values from this enum, the type test only guards the cast that follows.
                    if (((oKey != null) && (oKey is EnumKeyOperation)))
                    {
                        // bCanExecute is left at null for every operation. Callers that know a
                        // specific state call RefreshCanExecute directly with a value.
                        this.RefreshCanExecute((EnumKeyOperation)oKey);
                    }
                }
            }
        }
        #endregion

        #region +RefreshCanExecute(EnumKeyOperation eKeyOperation, Nullable<bool> bCanExecute) キーガイダンスの実行可能かどうかを反映します。
        /// <summary>
        /// キーガイダンスの実行可能かどうかを反映します。
        /// </summary>
        /// <param name="eKeyOperation">キー操作種別</param>
        /// <param name="bCanExecute">実行可能かどうか</param>
        public void RefreshCanExecute(EnumKeyOperation eKeyOperation, bool? bCanExecute = null)
        {
            // Before InitializeMain there is no key guidance view model, so the call is dropped.
            if (this.KeyGuidanceViewModel != null)
            {
                // bCanExecute is passed through as given, null included; KeyGuidanceViewModel
                // decides what null means.
                this.KeyGuidanceViewModel.RefreshCanExecute(eKeyOperation, bCanExecute);
            }
        }
        #endregion

        #region +NotifyClipboardChanged() クリップボードに変更が行われたことを通知します。
        /// <summary>
        /// クリップボードに変更が行われたことを通知します。
        /// </summary>
        public void NotifyClipboardChanged()
        {
            // With no subscribers the event is null and nothing happens. Otherwise the sender is
            // this manager and the arguments are EventArgs.Empty.
            if (this.ClipboardChanged != null)
            {
                this.ClipboardChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region -ステータスバー表示用

        #region +SetStatusBarAllInfo() すべてのステータスバーに表示される情報を設定します。
        /// <summary>
        /// すべてのステータスバーに表示される情報を設定します。
        /// </summary>
        public void SetStatusBarAllInfo()
        {
            // Each setter reads the operation mode itself and writes its own status bar fields, so
            // these six calls do not depend on each other.
            this.SetStatusBarLayoutName();
            this.SetStatusBarDeviceType();
            this.SetStatusBarPrinterModel();
            this.SetStatusBarDriverName();
            this.SetStatusBarRecordStatus();
            this.SetStatusBarVisibleRowCount();
        }
        #endregion

        #region +SetStatusBarLayoutName() ステータスバーのレイアウト名に表示する情報を設定します。
        /// <summary>
        /// ステータスバーのレイアウト名に表示する情報を設定します。
        /// </summary>
        public void SetStatusBarLayoutName()
        {
            bool bIsLayoutVisible = false;
            string sLayoutName = string.Empty;

            // The layout name is shown only in PresetSortMaintenance, where it is the focused
            // record's layout file name. In every other mode the field is cleared to an empty
            // string and hidden.
            if (MLV5.MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.PresetSortMaintenance)
            {
                bIsLayoutVisible = true;
                sLayoutName = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFileName;
            }

            this.StatusBarViewModel.LayoutName = sLayoutName;

            this.StatusBarViewModel.IsLayoutNameVisible = bIsLayoutVisible;
        }
        #endregion

        #region +SetStatusBarDeviceType() ステータスバーの機種に表示する情報を設定します。
        /// <summary>
        /// ステータスバーの機種に表示する情報を設定します。
        /// </summary>
        public void SetStatusBarDeviceType()
        {
            // Null means no device type could be found. It ends up as an empty string, as in
            // Closed mode.
            EnumDeviceType? eDeviceType = null;
            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case EnumOperationMode.PresetLayoutMaintenance:
                    // In layout maintenance the device type comes from the file manager's open
                    // file; this path has no DesignSettings null check.
                    eDeviceType = MLV5.MLPresetMaintenance.Manager.File.MLFile.DesignSettings.DeviceType;

                    break;
                case EnumOperationMode.PresetSortMaintenance:
                    TELRIVIA.MLV5.Common.File.Data.MLFile oFile = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFile;

                    // In sort maintenance the focused record's layout file is used only if it
                    // exists, is a Layout file and has DesignSettings; otherwise the device type
                    // stays null.
                    if (oFile != null &&
                               oFile.FileType == TELRIVIA.MLV5.EnumFileType.Layout &&
                               oFile.DesignSettings != null)
                    
                    {
                        eDeviceType = oFile.DesignSettings.DeviceType;
                    }
                    break;
            }

            string sDeviceType = string.Empty;

            if (eDeviceType != null)
            {
                // The enum member is turned into its display string through
                // DisplayStringAttributeDesign, not into its identifier.
                sDeviceType = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumDeviceType), (EnumDeviceType)eDeviceType);
            }

            this.StatusBarViewModel.DeviceType = sDeviceType;
        }
        #endregion

        #region +SetStatusBarPrinterModel() ステータスバーのプリンタ機種名に表示する情報を設定します。
        /// <summary>
        /// ステータスバーのプリンタ機種名に表示する情報を設定します。
        /// </summary>
        public void SetStatusBarPrinterModel()
        {
            string sPrinterModel = string.Empty;

            // Same choice of source as SetStatusBarDeviceType. Any other mode, Closed included,
            // leaves an empty string.
            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case EnumOperationMode.PresetLayoutMaintenance:
                    // The layout maintenance path again reads DesignSettings without a null check.
                    sPrinterModel = MLV5.MLPresetMaintenance.Manager.File.MLFile.DesignSettings.PrinterModel;
                    break;
                case EnumOperationMode.PresetSortMaintenance:
                    TELRIVIA.MLV5.Common.File.Data.MLFile oFile = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFile;

                    if (oFile != null &&
                               oFile.FileType == TELRIVIA.MLV5.EnumFileType.Layout &&
                               oFile.DesignSettings != null)

                    {
                        sPrinterModel = oFile.DesignSettings.PrinterModel;
                    }
                    break;
            }
        

            this.StatusBarViewModel.PrinterModel = sPrinterModel;
        }
        #endregion

        #region +SetStatusBarDriverName() ステータスバーのドライバ名に表示する情報を設定します。
        /// <summary>
        /// ステータスバーのドライバ名に表示する情報を設定します。
        /// </summary>
        public void SetStatusBarDriverName()
        {
            string sDriverName = string.Empty;

            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case EnumOperationMode.PresetLayoutMaintenance:
                    // The local printer prefix is added only when the default printer name is
                    // non-empty, the open file is not an MLV5 layout and the license is online.
                    // For example, printer "P1" under those conditions gives the prefix followed
                    // by "P1", while an MLV5 layout gives just "P1".
                    if (!string.IsNullOrEmpty(MLV5.MLPresetMaintenance.Manager.File.MLFile.DefaultPrinter) &&
                            !MLV5.MLPresetMaintenance.Manager.File.MLFile.IsMLV5Layout() &&
                            MLV5.MLPresetMaintenance.Manager.App.IsOnlineLicense)
                    {
                        sDriverName += StringResource.StatusBar.LocalPrinterPrefix;
                    }
                    // With an empty or null DefaultPrinter the condition above fails and this
                    // append adds nothing, so the driver name stays empty.
                    sDriverName += MLV5.MLPresetMaintenance.Manager.File.MLFile.DefaultPrinter;

                    break;
                case EnumOperationMode.PresetSortMaintenance:
                    TELRIVIA.MLV5.Common.File.Data.MLFile oFile = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFile;

                    // Sort mode shows the focused layout file's DefaultPrinter as it is, never
                    // with the prefix and with no DesignSettings check.
                    if (oFile != null &&
                               oFile.FileType == TELRIVIA.MLV5.EnumFileType.Layout)

                    {
                        sDriverName = oFile.DefaultPrinter;
                    }
                    break;
            }


            this.StatusBarViewModel.DriverName = sDriverName;
        }
        #endregion

        #region +SetStatusBarRecordStatus() ステータスバーのレコードステータスに表示する情報を設定します。
        /// <summary>
        /// ステータスバーのレコードステータスに表示する情報を設定します。
        /// </summary>
        public void SetStatusBarRecordStatus()
        {
            // With no file open both fields are cleared to null. Layout and sort modes copy them from
            // the focused record. Any other mode leaves the previous values in place.
            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case EnumOperationMode.Closed:
                    this.StatusBarViewModel.RecordStatus = null;
                    this.StatusBarViewModel.SelectedRecordNumber = null;
                    return;
                case EnumOperationMode.PresetSortMaintenance:
                case EnumOperationMode.PresetLayoutMaintenance:
                    break;
                default:
                    return;
            }

            this.StatusBarViewModel.RecordStatus = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordStatus;
            this.StatusBarViewModel.SelectedRecordNumber = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordNumber;
        }
        #endregion

        #region +SetStatusBarVisibleRowCount() ステータスバーのフォーカスされているレコードの行数に表示する情報を設定します。
        /// <summary>
        /// ステータスバーのフォーカスされているレコードの行数に表示する情報を設定します。
        /// </summary>
        public void SetStatusBarVisibleRowCount()
        {
            // Same rule as the record status: null with no file open, the record entry count in sort
            // and layout modes, unchanged otherwise.
            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case EnumOperationMode.Closed:
                    this.StatusBarViewModel.VisibleRowCount = null;
                    return;
                case EnumOperationMode.PresetSortMaintenance:
                case EnumOperationMode.PresetLayoutMaintenance:
                    break;
                default:
                    return;
            }

            this.StatusBarViewModel.VisibleRowCount = MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.RecordEntryCount;
        }
        #endregion

        #endregion

        #region #App_StatusChanged(EnumOperationMode eOldOperationMode, EnumApplicationStatus eOldApplicationStatus, EnumOperationMode eNewOperationMode, EnumApplicationStatus eNewApplicationStatus) アプリケーションの状態が変更された場合の動作(アプリケーションの状態変化のハンドラ)
        /// <summary>
        /// アプリケーションの状態が変更された場合の動作(アプリケーションの状態変化のハンドラ)
        /// </summary>
        /// <param name="eOldOperationMode">以前の動作の状態</param> 
        /// <param name="eOldApplicationStatus">以前のアプリケーションの状態</param> 
        /// <param name="eNewOperationMode">新しい動作の状態</param> 
        /// <param name="eNewApplicationStatus">新しいアプリケーションの状態</param> 
        private void App_StatusChanged(EnumOperationMode eOldOperationMode, EnumApplicationStatus eOldApplicationStatus, EnumOperationMode eNewOperationMode, EnumApplicationStatus eNewApplicationStatus)
        {
            // The preset data view is enabled only while the new status is Default. This runs on
            // every change, even when the mode stays the same.
            MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.IsEnabled = (eNewApplicationStatus == EnumApplicationStatus.Default);

            // The screen layout changes only when the operation mode itself changes; a change in
            // status alone skips this block.
            if (eOldOperationMode != eNewOperationMode)
            {
                switch (eNewOperationMode)
                {
                    case EnumOperationMode.Closed:
                        // The window design is saved first, before the preset view, the input
                        // settings and the screen are switched to the closed state.
                        this.Main.SaveWindowDesign();
                        MLV5.MLPresetMaintenance.Manager.Preset.UpdateClosedPresetDataView();
                        MLV5.MLPresetMaintenance.Manager.Input.UpdateInputSettings();

                        this.UpdateClosedScreen();
                        break;
                    case EnumOperationMode.PresetSortMaintenance:
                    case EnumOperationMode.PresetLayoutMaintenance:
                        // Opening runs in the reverse order of closing: screen first, then input
                        // settings, then the preset data view.
                        this.UpdateOpenedScreen();
                        MLV5.MLPresetMaintenance.Manager.Input.UpdateInputSettings();
                        MLV5.MLPresetMaintenance.Manager.Preset.UpdateOpenedPresetDataView();
                        break;
                    default:
                        // A mode other than Closed and the two maintenance modes raises
                        // InvalidOperationException from inside the status-change handler.
                        throw new InvalidOperationException();
                }
            }


            // キーガイダンス内の操作可能かどうか制御するコマンドの判定を更新
            this.MainViewModel.FileCommand.AllCommandCanExecute();
            this.MainViewModel.HomeCommand.AllCommandCanExecute();
            this.MainViewModel.EditCommand.AllCommandCanExecute();
            this.MainViewModel.ViewCommand.AllCommandCanExecute();
            // The preset data view model's commands are refreshed too, but only when it derives
            // from MainCmdBase.
            if (this.MainViewModel.PresetDataViewModel is MainCmdBase)
            {
                (this.MainViewModel.PresetDataViewModel as MainCmdBase).AllCommandCanExecute();
            }


            // The status bar and key guidance refresh after the mode-specific updates above, so
            // they read the preset data view as it is after the switch.
            this.SetStatusBarAllInfo();
            this.RefreshAllCanExecute();

            // Whenever the previous status was RunningPrint, focus goes back to the preset data
            // view, whatever the new status is.
            if (eOldApplicationStatus == EnumApplicationStatus.RunningPrint)
            {
                MLV5.MLPresetMaintenance.Manager.Preset.PresetDataViewModel.SetFocusCommand.Execute(null);
            }
        }
        #endregion

        #endregion
    }
}
