/*
 * Owns the main window and its view models for the preset printing screen. InitializeMain must run
 * first: it builds the window, binds MainViewModel, StatusBarViewModel and KeyGuidanceViewModel as
 * data contexts, and subscribes to application status changes. ShowMain then restores the saved
 * ribbon and window layout and shows the application's main window. The panel methods forward to
 * the window, and the panel-state properties report false until it exists. Status bar setters read
 * the focused preset record, temporarily make its ML file current on the shared file manager, and
 * switch back in a finally block.
 */
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.MLPresetPrint.App;
using TELRIVIA.MLV5.MLPresetPrint.Windows.UI;
using TELRIVIA.MLV5.MLPresetPrint.Windows.UI.View;
using System;
using System.IO;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows
{
    /// <summary>
    /// Construction leaves every window and view-model field null; members that touch the window
    /// depend on InitializeMain having been called first.
    /// </summary>
    public class Manager : CommonManagerBase
    {
        #region -- Variable ----
        /// <summary>
        /// MainWindow
        /// </summary>
        private Main m_oMain;
        /// <summary>
        /// メイン画面ViewModel
        /// </summary>
        private MainViewModel m_oMainViewModel;
        /// <summary>
        /// ステータスバーViewModel
        /// </summary>
        private StatusBarViewModel m_oStatusBarViewModel;
        /// <summary>
        /// キーガイダンスViewModel
        /// </summary>
        private KeyGuidanceViewModel m_oKeyGuidanceViewModel;
        /// <summary>
        /// Windowのレイアウトバージョン
        /// </summary>
        private bool m_bIsUnmatchWindowLayoutVersion;
        #endregion

        #region -- Public event ----
        /// <summary>
        /// クリップボードデータが変更された通知が行われた時
        /// </summary>
        public event EventHandler ClipboardChanged;
        #endregion

        #region -- Constructor ----
        /// <summary>
        /// Constructor
        /// </summary>
        public Manager()
        {
            // ダブルクリックエラー回避のため、ClassManager:_WindowManagerで初期化は行わない
        }
        #endregion

        #region -- Public property ----
        /// <summary>
        /// メイン画面ViewModel
        /// </summary>
        public MainViewModel MainViewModel
        {
            // Null until InitializeMain creates it, as are the other two view-model properties
            // below.
            get { return m_oMainViewModel; }
        }
        /// <summary>
        /// ステータスバーViewModel
        /// </summary>
        public StatusBarViewModel StatusBarViewModel
        {
            get { return m_oStatusBarViewModel; }
        }
        /// <summary>
        /// キーガイダンスViewModel
        /// </summary>
        public KeyGuidanceViewModel KeyGuidanceViewModel
        {
            get { return m_oKeyGuidanceViewModel; }
        }

        /// <summary>
        /// Each Is...Closed property reads the docking panel's IsClosed flag. Before InitializeMain
        /// it returns false, which means "not closed" even though no panel exists yet.
        /// </summary>
        public bool IsPresetDataViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdPresetDataViewPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsDateViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdDateViewPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsNumericKeyViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdNumericKeyViewPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsPreviewViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdPreviewViewPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsLayoutListViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdLayoutListPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsSortListViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdSortListPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsLogViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdLogViewPanel.IsClosed;
                }

                return bReturn;
            }
        }
        public bool IsErrorViewPanelClosed
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.dxdErrorViewPanel.IsClosed;
                }

                return bReturn;
            }
        }
        /// <summary>
        /// WPF IsVisible is false when the control or any ancestor is hidden or the window is not
        /// shown, so this and IsStatusBarVisible can return false while the control's own
        /// Visibility is Visible.
        /// </summary>
        public bool IsKeyGuidanceVisible
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.ctrlKeyGuidance.IsVisible;
                }

                return bReturn;
            }
        }
        public bool IsStatusBarVisible
        {
            get
            {
                bool bReturn = false;
                if (Main != null)
                {
                    bReturn = Main.StatusBar.IsVisible;
                }

                return bReturn;
            }
        }
        #endregion

        #region -- Private property ----
        /// <summary>
        /// Private alias over m_oMain, used so the null checks below read as Main.
        /// </summary>
        private Main Main
        {
            get { return m_oMain; }
        }
        #endregion

        #region -- Public method ----
        /// <summary>
        /// メイン画面の初期化
        /// </summary>
        /// <returns></returns>
        public Main InitializeMain()
        {
            // MainWindow初期化
            m_oMain = new Main();

            // ViewModel初期化
            m_oMainViewModel = new MainViewModel();
            // The preset data view model comes from the application-wide preset manager, so this
            // window and the status bar setters below read the same focused record.
            m_oMainViewModel.PresetDataViewModel = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel;

            // MainWindowのDataContext設定
            m_oMain.DataContext = this.MainViewModel;

            // ステータスバーViewModel初期化
            m_oStatusBarViewModel = new StatusBarViewModel();
            // The status bar and the key guidance control get their own DataContext, which
            // replaces the MainViewModel they would otherwise inherit from the window.
            m_oMain.StatusBar.DataContext = this.StatusBarViewModel;
            // Must come after StatusBarViewModel is assigned, because SetStatusBarLayoutName
            // writes to it directly.
            SetStatusBarLayoutName();

            // キーガイダンスViewModel初期化
            m_oKeyGuidanceViewModel = new KeyGuidanceViewModel();
            m_oMain.ctrlKeyGuidance.DataContext = this.KeyGuidanceViewModel;

            // CommandBinding設定
            m_oMainViewModel.SetCommandBindings(m_oMain);

            // App_StatusChanged発生時の処理を追加
            TELRIVIA.MLV5.MLPresetPrint.Manager.App.StatusChanged += new TELRIVIA.MLV5.MLPresetPrint.App.Manager.StatusChangedEventHandler(App_StatusChanged);

            // ShowMain displays Application.Current.MainWindow, not this field, so the returned
            // window is shown only once it has been made the application's main window.
            return m_oMain;
        }
        /// <summary>
        /// メイン画面を表示
        /// </summary>
        public bool ShowMain()
        {
            // Returns false without restoring or showing anything when no main window is set, so
            // the caller can tell that nothing was displayed.
            if (Application.Current.MainWindow == null)
            {
                return false;
            }

            if (Main != null)
            {
                // Ribbonデザインレストア
                Main.RestoreRibbonDesign();
                // Windowデザインレストア
                if (!Main.RestoreWindowDesign())
                {
                    // 異常時はNumericKeyWindowを閉じるだけ
                    CloseNumericKeyWindow();
                }
                // The caption is reset after the layout restore, so any title the restored layout
                // carried is replaced.
                Main.ResetWindowCaption();
            }

            // The window is forced to Maximized after the layout restore and before Show, so it
            // first appears maximized whatever size was restored.
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.ShowInTaskbar = true;
            Application.Current.MainWindow.Activate();
            // 00.01.03(仕様書変更) テンプレート選択 ※再描画必要
            Main.dxbbtnDataViewTypePage.IsEnabled = false;
            // The two assignments must stay together: the off-then-on toggle forces the redraw,
            // while the first line alone would leave the button disabled.
            Main.dxbbtnDataViewTypePage.IsEnabled = true;

            return true;
        }
        /// <summary>
        /// メイン画面を閉じる
        /// </summary>
        public void CloseMain()
        {
            if(Application.Current.MainWindow == null)
            {
                return;
            }

            Application.Current.MainWindow.Close();
        }
        public void UpdateMainWindowTitle()
        {
            // This and the forwarders below without a guard dereference Main directly, so
            // InitializeMain must have run before they are called.
            Main.UpdateTitile();
        }
        public void ActivePresetDataWindow()
        {
            Main.ActivePresetDataWindow();
        }
        /// <summary>
        /// 日付設定パネルを表示
        /// </summary>
        public void ActiveDateWindow()
        {
            // The date and numeric-key panel methods return silently before InitializeMain, so
            // ShowMain can call CloseNumericKeyWindow during a failed layout restore.
            if (Main == null)
            {
                return;
            }
            Main.ActiveDateWindow();
        }
        /// <summary>
        /// 日付設定パネルを閉じる
        /// </summary>
        public void CloseDateWindow()
        {
            if (Main == null)
            {
                return;
            }
            Main.CloseDateWindow();
        }
        /// <summary>
        /// テンキーパネルを表示
        /// </summary>
        public void ActiveNumericKeyWindow()
        {
            if (Main == null)
            {
                return;
            }
            Main.ActiveNumericKeyWindow();
        }
        /// <summary>
        /// テンキーパネルを閉じる
        /// </summary>
        public void CloseNumericKeyWindow()
        {
            if (Main == null)
            {
                return;
            }
            Main.CloseNumericKeyWindow();
        }
        /// <summary>
        /// プレビューパネルを表示
        /// </summary>
        public void ActivePrevieWindow()
        {
            Main.ActivePreviewWindow();
        }
        /// <summary>
        /// プレビューパネルを閉じる
        /// </summary>
        public void ClosePreviewWindow()
        {
            Main.ClosePreviewWindow();
        }
        /// <summary>
        /// 指定一覧パネルを表示
        /// </summary>
        /// <param name="eListWindow">パネル種別</param>
        public void ActiveListWindow(EnumListWindow eListWindow)
        {
            Main.ActiveListWindow(eListWindow);
        }
        /// <summary>
        /// 指定一覧パネルを閉じる
        /// </summary>
        /// <param name="eListWindow">パネル種別</param>
        public void CloseListWindow(EnumListWindow eListWindow)
        {
            Main.CloseListWindow(eListWindow);
        }
        /// <summary>
        /// キーガイダンスパネルを表示
        /// </summary>
        public void ShowGuidance()
        {
            Main.ShowGuidance();
        }
        /// <summary>
        /// キーガイダンスパネルを閉じる
        /// </summary>
        public void CloseGuidance()
        {
            Main.CloseGuidance();
        }
        /// <summary>
        /// ステータスバーパネルを表示
        /// </summary>
        public void ShowStatus()
        {
            Main.ShowStatus();
        }
        /// <summary>
        /// ステータスバーパネルを閉じる
        /// </summary>
        public void CloseStatus()
        {
            Main.CloseStatus();
        }
        /// <summary>
        /// 全ての操作行為のキーガイダンスの活性状態を設定
        /// </summary>
        public void RefreshAllCanExecute()
        {
            // Enum.GetValues yields every defined EnumKeyOperation once. Each value is passed with
            // null instead of a fixed true or false, leaving the choice of state to
            // KeyGuidanceViewModel.RefreshCanExecute.
            var oList = Enum.GetValues(typeof(EnumKeyOperation));
            if (oList == null)
            {
                return;
            }

            foreach (var oValue in oList)
            {
                if (oValue == null)
                {
                    continue;
                }

                if (!(oValue is EnumKeyOperation))
                {
                    continue;
                }

                RefreshCanExecute((EnumKeyOperation)oValue, null);
            }

        }
        /// <summary>
        /// キーガイダンスの活性状態を指定する。
        /// </summary>
        /// <param name="eKeyOperation">操作行為</param>
        /// <param name="bCanExecute">指定する活性状態</param>
        public void RefreshCanExecute(EnumKeyOperation eKeyOperation, bool? bCanExecute)
        {
            // Calls made before InitializeMain are dropped instead of failing, because the
            // guidance view model does not exist yet.
            if (KeyGuidanceViewModel == null)
            {
                return;
            }
            KeyGuidanceViewModel.RefreshCanExecute(eKeyOperation, bCanExecute);
        }
        #endregion
        /// <summary>
        /// クリップボードデータが変更された通知が発生した時
        /// </summary>
        public void NotifyClipboardChanged()
        {
            // Raises ClipboardChanged with EventArgs.Empty; with no subscribers nothing happens.
            if (ClipboardChanged != null)
            {
                ClipboardChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// ステータスバーの状態バー情報設定
        /// </summary>
        public void SetStatusBarAllInfo()
        {
            // The four setters that read the focused record's ML file each switch the current file
            // and restore it on their own, so each call here is self-contained and the order does
            // not affect the values shown.
            SetStatusBarLayoutName();
            SetStatusBarSortName();
            SetStatusBarDeviceType();
            SetStatusBarPrinterModel();
            SetStatusBarDriverName();
            SetStatusBarRecordStatus();
            SetStatusBarVisibleRowCount();
            SetStatusBarPaperSensorSize();
        }
        /// <summary>
        /// ステータスバーの状態バーレイアウト名を設定
        /// </summary>
        public void SetStatusBarLayoutName()
        {
            // The layout name is always shown, even when null or empty, unlike the sort name
            // below.
            string sLayoutName = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFileName;

            // 常に表示
            StatusBarViewModel.IsLayoutNameVisible = true;
            StatusBarViewModel.LayoutName = sLayoutName;
        }
        /// <summary>
        /// ステータスバーの状態バーソート名を設定
        /// </summary>
        public void SetStatusBarSortName()
        {
            // A null or empty sort file name hides the sort field, but the value is still stored
            // in SortName.
            string sSortName = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordSortFileName;

            // ソート名表記がある場合に状態バーを表示する
            StatusBarViewModel.IsSortNameVisible = string.IsNullOrEmpty(sSortName) ? false : true;
            StatusBarViewModel.SortName = sSortName;
        }
        /// <summary>
        /// ステータスバーの状態バー装置タイプを設定
        /// </summary>
        public void SetStatusBarDeviceType()
        {
            // The current path is saved before switching, so the finally block can restore it even
            // if reading the focused record's file throws. Without the restore, later code would
            // keep working on the focused record's file.
            string sFilePath = TELRIVIA.MLV5.MLPresetPrint.Manager.File.FilePath;

            try
            {
                // Makes the focused record's ML file current, which GetCurrentLayoutFile reads on
                // the next line.
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);

                EnumDeviceType? eDeviceType = null;

                MLFile oMLFile = TELRIVIA.MLV5.MLPresetPrint.Manager.File.GetCurrentLayoutFile();
                if (oMLFile != null && oMLFile.DesignSettings != null)
                {
                    eDeviceType = oMLFile.DesignSettings.DeviceType;
                }

                string sValue = string.Empty;
                // A missing file or missing design settings leaves the device type empty instead
                // of showing a display string.
                if(eDeviceType != null)
                {
                    sValue = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumDeviceType), (EnumDeviceType)eDeviceType);
                }
                StatusBarViewModel.DeviceType = sValue;


            }
            finally
            {
                // Restores the file that was current before this setter ran, whether or not the
                // body succeeded.
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(sFilePath);
            }
        }
        /// <summary>
        /// ステータスバーの状態バープリンタ機種を設定
        /// </summary>
        public void SetStatusBarPrinterModel()
        {
            string sFilePath = TELRIVIA.MLV5.MLPresetPrint.Manager.File.FilePath;

            try
            {
                // Same switch, read and restore pattern as SetStatusBarDeviceType, here reading
                // the printer model.
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);

                string sValue = string.Empty;
                MLFile oMLFile = TELRIVIA.MLV5.MLPresetPrint.Manager.File.GetCurrentLayoutFile();
                if (oMLFile != null && oMLFile.DesignSettings != null)
                {
                    // プリンタ機種を取得
                    sValue = oMLFile.DesignSettings.PrinterModel;
                }
                StatusBarViewModel.PrinterModel = sValue;
            }
            finally
            {
                // Restores the previously current file, as in the other file-reading setters.
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(sFilePath);
            }
        }
        /// <summary>
        /// ステータスバーの状態バードライバー名を設定
        /// </summary>
        public void SetStatusBarDriverName()
        {
            string sFilePath = TELRIVIA.MLV5.MLPresetPrint.Manager.File.FilePath;

            try
            {
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);

                string sValue = string.Empty;
                MLFile oMLFile = TELRIVIA.MLV5.MLPresetPrint.Manager.File.GetCurrentLayoutFile();
                if (oMLFile != null && oMLFile.DesignSettings != null)
                {
                    // デフォルトプリンタを取得
                    sValue = oMLFile.DefaultPrinter;
                }
                // レイアウトファイルにデフォルトプリンタ指定がある場合のみ行う
                if (TELRIVIA.MLV5.MLPresetPrint.Manager.File.MLFile != null && !string.IsNullOrEmpty(TELRIVIA.MLV5.MLPresetPrint.Manager.File.MLFile.DefaultPrinter)
                    && !TELRIVIA.MLV5.MLPresetPrint.Manager.File.MLFile.IsMLV5Layout()
                    && TELRIVIA.MLV5.MLPresetPrint.Manager.App.IsOnlineLicense)
                {
                    // Driver名に(Local)を追加する。
                    sValue += StringResource.StatusBar.LocalPrinterPrefix;
                }

                // The name comes from the focused record's file. The suffix test reads
                // Manager.File.MLFile while that file is still current. The LocalPrinterPrefix
                // resource is appended only for a non-MLV5 layout that has a default printer,
                // under an online license.
                StatusBarViewModel.DriverName = sValue;
            }
            finally
            {
                // Restores the previously current file, as in the other file-reading setters.
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(sFilePath);
            }
        }
        /// <summary>
        /// ステータスバーの状態バー件数を設定
        /// </summary>
        public void SetStatusBarRecordStatus()
        {
            // Both values are copied once from the focused record; the status bar shows them
            // unchanged until this runs again.
            StatusBarViewModel.RecordStatus = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordStatus;
            StatusBarViewModel.SelectedRecordNumber = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordNumber;
        }
        /// <summary>
        /// ステータスバーの状態バー予約数を設定
        /// </summary>
        public void SetStatusBarVisibleRowCount()
        {
            // The reservation count shown is the preset model's ReserveCount, copied once per
            // call.
            StatusBarViewModel.VisibleRowCount = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.ReserveCount;
        }
        /// <summary>
        /// ステータスバーの状態バー用紙サイズを設定
        /// </summary>
        public void SetStatusBarPaperSensorSize()
        {
            string sFilePath = TELRIVIA.MLV5.MLPresetPrint.Manager.File.FilePath;

            try
            {
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);

                string sValue = string.Empty;
                MLFile oMLFile = TELRIVIA.MLV5.MLPresetPrint.Manager.File.GetCurrentLayoutFile();
                if (oMLFile != null && oMLFile.DesignSettings != null)
                {
                    // Only the printer device type adds the sensor type to the height and width;
                    // every other device type, such as cards, uses the size-only format. The
                    // arguments go in the order height, width, then sensor display text, so the
                    // resource's placeholders must follow that order.
                    if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                    {
                        sValue = string.Format(
                            StringResource.StatusBar.PaperSensorSizeContent,
                            oMLFile.DesignSettings.SheetSettings.SheetHeight,
                            oMLFile.DesignSettings.SheetSettings.SheetWidth,
                            DisplayStringAttributeDesign.GetEnumDisplayString(oMLFile.DesignSettings.SheetSettings.SensorType.GetType(),
                                oMLFile.DesignSettings.SheetSettings.SensorType));
                    }
                    else
                    {
                        // カードは高さと幅のみ
                        sValue = string.Format(StringResource.StatusBar.PaperSizeContent, 
                            oMLFile.DesignSettings.SheetSettings.SheetHeight, 
                            oMLFile.DesignSettings.SheetSettings.SheetWidth);
                    }
                }
                // Empty when the file or its design settings are missing.
                StatusBarViewModel.PaperSensorSize = sValue;
            }
            finally
            {
                // Restores the previously current file, as in the other file-reading setters.
                TELRIVIA.MLV5.MLPresetPrint.Manager.File.ChangeCurrentMLFile(sFilePath);
            }
        }

        /// <summary>
        /// アプリケーションのステータスが変更された時
        /// </summary>
        /// <param name="eOldApplicationStatus">変更前のステータス</param>
        /// <param name="eNewApplicationStatus">変更後のステータス</param>
        private void App_StatusChanged(EnumApplicationStatus eOldApplicationStatus, EnumApplicationStatus eNewApplicationStatus)
        {
            // アプリケーションのステータスがDefault以外ならPresetDataの動作を無効化する
            TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.IsEnabled = (eNewApplicationStatus == EnumApplicationStatus.Default);

            // メニュー系キーガイダンスの更新
            MainViewModel.FileCommand.AllCommandCanExecute();
            // Each command group recomputes its own CanExecute, so menu guidance follows the new
            // status, such as disabling commands while a print is running.
            MainViewModel.HomeCommand.AllCommandCanExecute();
            MainViewModel.EditCommand.AllCommandCanExecute();
            MainViewModel.ViewCommand.AllCommandCanExecute();


            // プリセットデータ系キーガイダンスの更新
            if(MainViewModel.PresetDataViewModel is MainCmdBase)
            {
                (MainViewModel.PresetDataViewModel as MainCmdBase).AllCommandCanExecute();
            }

            // ステータスバー情報更新
            SetStatusBarAllInfo();

            // NumericKeyWindow,DateWindow系キーガイダンスの更新
            RefreshAllCanExecute();

            // Only a transition out of RunningPrint restores focus; for example RunningPrint to
            // Default refocuses the preset view, which the first line of this handler has already
            // re-enabled.
            if (eOldApplicationStatus == EnumApplicationStatus.RunningPrint)
            {
                // 印刷実行からの復帰時は、フォーカスを当てなおす
                TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.SetFocusCommand.Execute(null);
            }
        }
    }
}
