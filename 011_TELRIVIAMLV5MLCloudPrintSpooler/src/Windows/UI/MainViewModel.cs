/*
 * Backs the main window's printer grid. It registers nine ribbon commands as dependency
 * properties, each built from an execute handler and a can-execute check, and several of those
 * checks read the selection on the view's grid. The group filter property turns a chosen group
 * name into a grid filter expression. Pause and resume work through the selected printers one at a
 * time: for each one that needs the change they call the singleton manager, refresh that printer's
 * jobs, and pump messages until the manager reports the job access finished. The view must be
 * passed to the constructor, because the filter setter and most checks read its grid.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLCloudPrintSpooler.App;
using TELRIVIA.MLV5.MLCloudPrintSpooler.App.Data;
using TELRIVIA.MLV5.MLCloudPrintSpooler.Jobs.UI;
using static TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Window = System.Windows.Window;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Windows.UI
{
    /// <summary>
    /// Main の ViewModel
    /// </summary>
    class MainViewModel : MainCmdBase
    {
        #region プロパティ
        /// <summary>MainView</summary>
        public Main View { get; set; }
        /// <summary>スレッドID</summary>
        public string ThreadId { get; set; }
        #endregion プロパティ

        #region DependencyPropertys
        /// <summary>バージョンコマンド</summary>
        public static readonly DependencyProperty VersionCommandProperty = DependencyProperty.Register("VersionCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>終了コマンド</summary>
        public static readonly DependencyProperty ExitCommandProperty = DependencyProperty.Register("ExitCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>プリンタジョブ表示コマンド</summary>
        public static readonly DependencyProperty PrinterJobsShowCommandProperty = DependencyProperty.Register("PrinterJobsShowCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>印刷一時停止コマンド</summary>
        public static readonly DependencyProperty PrintPauseCommandProperty = DependencyProperty.Register("PrintPauseCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>印刷再開コマンド</summary>
        public static readonly DependencyProperty PrintResumeCommandProperty = DependencyProperty.Register("PrintResumeCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>更新コマンド</summary>
        public static readonly DependencyProperty RefreshCommandProperty = DependencyProperty.Register("RefreshCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>プリンタプロパティコマンド</summary>
        public static readonly DependencyProperty PrinterPropertyCommandProperty = DependencyProperty.Register("PrinterPropertyCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>ショートカット作成コマンド</summary>
        public static readonly DependencyProperty CreateShortcutCommandProperty = DependencyProperty.Register("CreateShortcutCommand", typeof(RibbonCommand), typeof(MainViewModel));
        /// <summary>ヘルプコマンド</summary>
        public static readonly DependencyProperty HelpCommandProperty = DependencyProperty.Register("HelpCommand", typeof(RibbonCommand), typeof(MainViewModel));

        #endregion DependencyPropertys

        /// <summary>
        /// Parameterless notification that uses the handler type declared at the end of the class.
        /// </summary>
        public event SASAPIStatusChangedEventHandler SASAPIStatusChanged;

        #region フィールド変数
        /// <summary>
        /// Backing field for GroupFilterValue. It starts empty, so the constructor's assignment of
        /// the all-groups token differs from it and passes the setter's equality check.
        /// </summary>
        private string m_sGroupFilterValue = string.Empty;
        /// <summary>
        /// Backing field for IsEnableGroupFilter. It starts enabled and is changed only through the
        /// property, which raises the change notification.
        /// </summary>
        private bool m_bIsEnableGroupFilter = true;
        /// <summary>
        /// Job detail windows keyed by an int. The close-all and refresh-commands methods only walk
        /// its values, and closing them all empties it.
        /// </summary>
        private Dictionary<int, JobsWindow> dicJobs = new Dictionary<int, JobsWindow>();
        #endregion フィールド変数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view">View</param>
        public MainViewModel(Main view)
        {
            // The view must be stored before the filter assignment below, because the
            // GroupFilterValue setter applies the filter to View.gridCtrl.
            View = view;

            //コマンドイニシャライズ
            CommandInitialize();

            //グループフィルター初期化
            this.GroupFilterValue = "(ALL_Groups)";
        }

        /// <summary>
        /// グループフィルターの許可設定（LAN:false）
        /// </summary>
        public bool IsEnableGroupFilter
        {
            get
            {
                return this.m_bIsEnableGroupFilter;
            }

            set
            {
                // An equal value returns early, so bound controls get no redundant
                // PropertyChanged.
                if (value == this.m_bIsEnableGroupFilter)
                {
                    return;
                }
                this.m_bIsEnableGroupFilter = value;
                this.NotifyPropertyChanged("IsEnableGroupFilter");
            }
        }

        /// <summary>
        /// グループフィルター
        /// {GETTER} 現在の値を返す
        /// {SETTER} グループ名に合わせてグリッドを更新する
        /// </summary>
        public string GroupFilterValue
        {
            get
            {
                return this.m_sGroupFilterValue;
            }
            set
            {
                // Strings compare by value here, so reassigning the same group name neither
                // touches the grid nor raises a notification.
                if (value == this.m_sGroupFilterValue)
                {
                    return;
                }
                this.m_sGroupFilterValue = value;
                // Without a view or grid the value is still stored and notified, but no filter
                // expression is set on any grid.
                if (this.View != null && this.View.gridCtrl != null)
                {
                    string allGroups = "(ALL_Groups)";
                    string ownGroup = "(Own_Group)";
                    // The all-groups token becomes an empty string, which clears the grid filter
                    // further down.
                    string val = (!string.IsNullOrEmpty(m_sGroupFilterValue) && m_sGroupFilterValue.Equals(allGroups)) ? string.Empty : m_sGroupFilterValue;
                    // Only the last occurrence of the own-group token is removed. For example,
                    // "Sales(Own_Group)" becomes "Sales".
                    val = (!string.IsNullOrEmpty(val) && val.Contains(ownGroup)) ? this.RemoveAtLast(val, ownGroup) : val;
                    // Wraps the name as a quoted literal for the criteria syntax and doubles any
                    // single quote inside it. For example, A'B becomes 'A''B'.
                    val = string.IsNullOrEmpty(val) ? val : string.Format("'{0}'", val.Replace("'", "''"));
                    // An empty value clears the filter. Any other value shows only rows whose
                    // GroupName column equals the literal, e.g. [GroupName] = 'Sales'.
                    this.View.gridCtrl.FilterString = string.IsNullOrEmpty(val) ? string.Empty : string.Format("[GroupName] = {0}", val);
                }
                // Raised after the grid filter is updated, and also when there is no grid.
                this.NotifyPropertyChanged("GroupFilterValue");
            }
        }

        #region プリンタジョブ表示
        /// <summary>
        /// プリンタジョブ表示
        /// </summary>
        /// <param name="gridCtrl">グリッドコントロール</param>
        public void ShowJobsWindow(GridControl gridCtrl)
        {
            // Only the focused SelectedItem is used. A missing selection, or one that is not a
            // printer, does nothing.
            SasClpDataPrinter selectPrinterData = gridCtrl.SelectedItem as SasClpDataPrinter;
            if (selectPrinterData == null)
            {
                return;
            }
            // Opening the job window is left to the job manager, and this method adds nothing to
            // dicJobs.
            Manager.Job.ShowJobWindow(selectPrinterData);
        }

        /// <summary>
        /// ジョブ詳細ウィンドウを全て閉じる
        /// </summary>
        public void CloseAllJobsWindow()
        {
            // Only visible windows are closed. Null or hidden entries are still dropped by the
            // Clear that follows.
            foreach (var window in this.dicJobs.Values)
            {
                if (window != null && window.IsVisible)
                {
                    window.Close();
                }
            }
            // The dictionary is cleared after the loop ends, because changing it while enumerating
            // its values would throw.
            this.dicJobs.Clear();
        }

        /// <summary>
        /// 表示しているジョブ詳細ウィンドウの「全て」Commandを更新
        /// </summary>
        public void UpdateJobWindowAllCommandCanExecute()
        {
            // Only visible windows whose DataContext is a JobsWindowModel are asked to re-evaluate
            // their all-jobs commands. Any other entry is skipped.
            foreach (var window in this.dicJobs.Values)
            {
                if (window != null && window.IsVisible && window.DataContext is JobsWindowModel)
                {
                    ((JobsWindowModel)window.DataContext).AllCommandCanExecute();
                }
            }
        }
        #endregion

        #region コマンド
        #region コマンドインスタンス作成
        /// <summary>
        /// Each command gets its execute and can-execute delegates. It is stored in its dependency
        /// property so bindings can reach it, and it is added to the Commands collection, which is
        /// not declared in this class.
        /// </summary>
        void CommandInitialize()
        {
            this.VersionCommand = new RibbonCommand(VersionCommandExecuted, CanAlways);
            this.Commands.Add(this.VersionCommand);

            this.ExitCommand = new RibbonCommand(ExitCommandExecuted, CanAlways);
            this.Commands.Add(this.ExitCommand);

            this.PrinterJobsShowCommand = new RibbonCommand(PrinterJobsShowCommandExecuted, PrinterJobsShowCommandCanExecuted);
            this.Commands.Add(this.PrinterJobsShowCommand);

            this.PrintPauseCommand = new RibbonCommand(PrintPauseCommandExecuted, PrintPauseCommandCanExecuted);
            this.Commands.Add(this.PrintPauseCommand);

            this.PrintResumeCommand = new RibbonCommand(PrintResumeCommandExecuted, PrintResumeCommandCanExecuted);
            this.Commands.Add(this.PrintResumeCommand);

            this.RefreshCommand = new RibbonCommand(RefreshCommandExecuted, RefreshCommandCanExecuted);
            this.Commands.Add(this.RefreshCommand);

            this.PrinterPropertyCommand = new RibbonCommand(PrinterPropertyCommandExecuted, PrinterPropertyCommandCanExecuted);
            this.Commands.Add(this.PrinterPropertyCommand);

            this.CreateShortcutCommand = new RibbonCommand(CreateShortcutCommandExecuted, CreateShortcutCommandCanExecuted);
            this.Commands.Add(this.CreateShortcutCommand);

            this.HelpCommand = new RibbonCommand(HelpCommandExecuted, CanAlways);
            this.Commands.Add(this.HelpCommand);
        }
        #endregion

        #region コマンド定義
        /// <summary>バージョンコマンド</summary>
        public RibbonCommand VersionCommand
        {
            // Each command property is a plain wrapper over its dependency property, so code and
            // bindings see the same instance.
            get { return (RibbonCommand)GetValue(VersionCommandProperty); }
            set { SetValue(VersionCommandProperty, value); }
        }

        /// <summary>終了コマンド</summary>
        public RibbonCommand ExitCommand
        {
            get { return (RibbonCommand)GetValue(ExitCommandProperty); }
            set { SetValue(ExitCommandProperty, value); }
        }

        /// <summary>プリンタジョブ表示コマンド</summary>
        public RibbonCommand PrinterJobsShowCommand
        {
            get { return (RibbonCommand)GetValue(PrinterJobsShowCommandProperty); }
            set { SetValue(PrinterJobsShowCommandProperty, value); }
        }

        /// <summary>印刷一時停止コマンド</summary>
        public RibbonCommand PrintPauseCommand
        {
            get { return (RibbonCommand)GetValue(PrintPauseCommandProperty); }
            set { SetValue(PrintPauseCommandProperty, value); }
        }

        /// <summary>印刷再開コマンド</summary>
        public RibbonCommand PrintResumeCommand
        {
            get { return (RibbonCommand)GetValue(PrintResumeCommandProperty); }
            set { SetValue(PrintResumeCommandProperty, value); }
        }

        /// <summary>更新コマンド</summary>
        public RibbonCommand RefreshCommand
        {
            get { return (RibbonCommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }

        /// <summary>プリンタプロパティコマンド</summary>
        public RibbonCommand PrinterPropertyCommand
        {
            get { return (RibbonCommand)GetValue(PrinterPropertyCommandProperty); }
            set { SetValue(PrinterPropertyCommandProperty, value); }
        }

        /// <summary>ショートカット作成コマンド</summary>
        public RibbonCommand CreateShortcutCommand
        {
            get { return (RibbonCommand)GetValue(CreateShortcutCommandProperty); }
            set { SetValue(CreateShortcutCommandProperty, value); }
        }

        /// <summary>ヘルプコマンド</summary>
        public RibbonCommand HelpCommand
        {
            get { return (RibbonCommand)GetValue(HelpCommandProperty); }
            set { SetValue(HelpCommandProperty, value); }
        }
        #endregion

        #region コマンド処理
        /// <summary>
        /// バージョン情報コマンド
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void VersionCommandExecuted(object oParameter)
        {
            // Showing the version is left entirely to the application manager, and the parameter
            // is ignored.
            Manager.App.ShowVersion();
        }

        /// <summary>
        /// 終了コマンド
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void ExitCommandExecuted(object oParameter)
        {
            (oParameter as Main)?.Close();
        }

        /// <summary>
        /// プリンタジョブ表示コマンド
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void PrinterJobsShowCommandExecuted(object oParameter)
        {
            // The ribbon passes the grid itself as the parameter, so the job window opens for its
            // focused printer.
            this.ShowJobsWindow(oParameter as GridControl);
        }
        
        /// <summary>
        /// プリンタジョブ表示コマンド
        /// </summary>
        /// <returns>実行の可否</returns>
        bool PrinterJobsShowCommandCanExecuted()
        {
            // Any exception, for example from a missing view or grid, disables the command instead
            // of propagating.
            try
            {
                GridControl gridCtrl = this.View.gridCtrl;
                SasClpDataPrinter selectPrinterData = null;
                // Two or more selected rows leave selectPrinterData null, so multi-selection
                // disables the command. Zero or one row falls back to the focused item.
                if (gridCtrl.SelectedItems == null || gridCtrl.SelectedItems.Count <= 1)
                {
                    selectPrinterData = gridCtrl.SelectedItem as SasClpDataPrinter;
                }
                return (selectPrinterData != null);
            }
            catch { return false; }
        }

        /// <summary>
        /// 印刷一時停止
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void PrintPauseCommandExecuted(object oParameter)
        {
            IList selectedItems = (oParameter as GridControl).SelectedItems;
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }
            #region メッセージ作成
            // The first selected row supplies the printer name and device name for the
            // single-printer message and title.
            SasClpDataPrinter printer = selectedItems[0] as SasClpDataPrinter;
            // With several rows the template is formatted with the count, e.g. 3. With one row it
            // gets the printer name as {0} and the device name as {1}.
            string msgConfirm = selectedItems.Count > 1 ? this.GetResourceString("MessageShow.PrintPauseMultiple") : this.GetResourceString("MessageShow.PrintPause");
            // リソースから取得した文字列にプリンタ名を表示
            string confirm = selectedItems.Count > 1 ? string.Format(msgConfirm, selectedItems.Count) 
                                                                : string.Format(msgConfirm, printer.PrinterName, printer.DeviceName);
            // タイトルはプリンター名(上段のプリンタインスタンスから取得)
            string msgTitle = selectedItems.Count > 1 ? this.GetResourceString("MessageShow.PrintPauseTitle") : printer.PrinterName;

            #endregion

            // Nothing is paused unless the user answers Yes.
            bool isResult = (MessageBox.Show(confirm, msgTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);

            if (isResult)
            {
                // The loop works on a fixed array of the selected rows, because pumping messages
                // below lets the UI run while it is going.
                SasClpDataPrinter[] array = new SasClpDataPrinter[selectedItems.Count];
                selectedItems.CopyTo(array, 0);

                SasClpManager instance = SasClpManager.GetInstance;
                foreach (SasClpDataPrinter printerData in array)
                {
                    // Printers that are already paused are skipped, so a mixed selection pauses
                    // only the running ones.
                    if (!printerData.IsPause)
                    {
                        instance.PrintPause(this.ThreadId, printerData.DeviceId, true);
                        // A non-null exception after the call is shown as an error for this
                        // printer, and the loop still goes on to the remaining printers.
                        Exception ex = instance.GetSasAccessException;
                        if (ex != null)
                        {
                            string message = Manager.App.GetOperationErrorMessageString(ex, App.EnumPrinterOperation.PausePrinting);
                            Manager.App.ShowErrorMessage(message, printerData.PrinterName);
                        }
                        // This printer's jobs are refreshed even when the pause failed. The wait
                        // below then holds until the manager reports that this device's job access
                        // is finished.
                        this.View.RefreshJobs(string.Empty, printerData.DeviceId);
                        // Pumps messages between checks, so the window stays responsive. The next
                        // printer starts only after this one's job access ends.
                        while (!SasClpManager.GetInstance.SasJobAccessFinish(printerData.DeviceId))
                        {
                            LibSystemResource.PumpMessage(1);
                        }
                    }
                }
                // Job windows are refreshed once, after every selected printer has been handled.
                Manager.Job.RefreshJobWindow();
            }
        }

        /// <summary>
        /// 印刷一時停止コマンド
        /// </summary>
        /// <returns>実行の可否</returns>
        bool PrintPauseCommandCanExecuted()
        {
            // Enabled only when at least one selected row is not yet paused. An empty selection
            // disables it, and so does any exception, including an invalid cast of a row in the
            // typed foreach.
            try
            {
                IList selectedItems = this.View.gridCtrl.SelectedItems;
                if (selectedItems == null || selectedItems.Count == 0)
                {
                    return false;
                }

                bool flg = false;
                foreach (SasClpDataPrinter printerData in selectedItems)
                {
                    if (!printerData.IsPause)
                    {
                        flg = true;
                        break;
                    }
                }
                return flg;
            }
            catch { return false; }
        }

        /// <summary>
        /// 印刷再開
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void PrintResumeCommandExecuted(object oParameter)
        {
            IList selectedItems = (oParameter as GridControl).SelectedItems;
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return;
            }
            #region メッセージ作成
            // Builds the message the same way as pause, but with the resume resource keys and
            // title.
            SasClpDataPrinter printer = selectedItems[0] as SasClpDataPrinter;
            string msgConfirm = selectedItems.Count > 1 ? this.GetResourceString("MessageShow.PrintResumeMultiple") : this.GetResourceString("MessageShow.PrintResume");
            // リソースから取得した文字列にプリンタ名を表示
            string confirm = selectedItems.Count > 1 ? string.Format(msgConfirm, selectedItems.Count)
                                                                : string.Format(msgConfirm, printer.PrinterName, printer.DeviceName);
            // タイトルはプリンター名(上段のプリンタインスタンスから取得)
            string msgTitle = selectedItems.Count > 1 ? this.GetResourceString("MessageShow.PrintResumeTitle") : printer.PrinterName;

            #endregion

            bool isResult = (MessageBox.Show(confirm, msgTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);

            if (isResult)
            {
                SasClpDataPrinter[] array = new SasClpDataPrinter[selectedItems.Count];
                selectedItems.CopyTo(array, 0);

                SasClpManager instance = SasClpManager.GetInstance;
                foreach (SasClpDataPrinter printerData in array)
                {
                    // Only paused printers are resumed, and running ones are skipped.
                    if (printerData.IsPause)
                    {
                        instance.PrintResume(this.ThreadId, printerData.DeviceId, true);
                        Exception ex = instance.GetSasAccessException;
                        if (ex != null)
                        {
                            string message = Manager.App.GetOperationErrorMessageString(ex, App.EnumPrinterOperation.ResumePrinting);
                            Manager.App.ShowErrorMessage(message, printerData.PrinterName);
                        }
                        // Refreshes this printer's jobs and then waits, pumping messages, until
                        // its job access finishes, so the devices are handled one after another.
                        this.View.RefreshJobs(string.Empty, printerData.DeviceId);
                        while (!SasClpManager.GetInstance.SasJobAccessFinish(printerData.DeviceId))
                        {
                            LibSystemResource.PumpMessage(1);
                        }
                    }
                }
                Manager.Job.RefreshJobWindow();
            }
        }
        
        /// <summary>
        /// 印刷再開コマンド
        /// </summary>
        /// <returns>実行の可否</returns>
        bool PrintResumeCommandCanExecuted()
        {
            // Mirror of the pause check: enabled once any selected row is paused, and disabled on
            // an empty selection or any exception.
            try
            {
                IList selectedItems = this.View.gridCtrl.SelectedItems;
                if (selectedItems == null || selectedItems.Count == 0)
                {
                    return false;
                }

                bool flg = false;
                foreach (SasClpDataPrinter printerData in selectedItems)
                {
                    if (printerData.IsPause)
                    {
                        flg = true;
                        break;
                    }
                }
                return flg;
            }
            catch { return false; }
        }

        /// <summary>
        /// 更新コマンド
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void RefreshCommandExecuted(object oParameter)
        {
            Main view = oParameter as Main;
            // The thread ID prefix is the manager's prefix followed by its separator character.
            string idPrefix = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;
            // A parameter that is not the main window does nothing, even though the prefix has
            // already been built.
            if (view == null)
            {
                return;
            }
            // The view reloads its printers using the prefix, passing true as its second argument.
            view.RefreshPrinters(idPrefix, true);
        }

        /// <summary>
        /// 更新コマンド
        /// </summary>
        /// <returns>実行の可否</returns>
        bool RefreshCommandCanExecuted()
        {
            try
            {
                // Disabled while the view reports a grid refresh in progress. If reading that
                // throws, the command stays enabled, unlike the other checks, which fall back to
                // false.
                return !this.View.IsGridRefresh;
            }
            catch { return true; }
        }

        /// <summary>
        /// プリンタプロパティコマンド
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void PrinterPropertyCommandExecuted(object oParameter)
        {
            // Uses the focused item. The check below enables this command only when at most one
            // row is selected and the focused item is a printer.
            Manager.App.ShowPrinterProperty((oParameter as GridControl).SelectedItem as SasClpDataPrinter);
        }
        
        /// <summary>
        /// プリンタプロパティコマンド
        /// </summary>
        /// <returns>実行の可否</returns>
        bool PrinterPropertyCommandCanExecuted()
        {
            // Same rule as the job window check. Because the exception is swallowed, retBool keeps
            // its false value on failure.
            bool retBool = false;
            try
            {
                GridControl gridCtrl = this.View.gridCtrl;
                SasClpDataPrinter selectPrinterData = null;
                if (gridCtrl.SelectedItems == null || gridCtrl.SelectedItems.Count <= 1)
                {
                    selectPrinterData = gridCtrl.SelectedItem as SasClpDataPrinter;
                }
                retBool = (selectPrinterData != null);
            }
            catch { }

            return retBool;
        }

        /// <summary>
        /// ショートカット作成
        /// </summary>
        /// <param name="parameter">コマンドパラメーター</param>
        void CreateShortcutCommandExecuted(object parameter)
        {
            Main mainWin = parameter as Main;

            // Only a main window parameter can create a shortcut, and anything else returns
            // silently.
            if (mainWin == null)
            {
                return;
            }

            SasClpDataPrinter printer = mainWin.gridCtrl.SelectedItem as SasClpDataPrinter;
            // Turns the focused printer into the account name and device ID that the question and
            // the shortcut use.
            PrinterPropertyParam printerPropertyParam = PrinterPropertyParam.Create(printer);

            // The question defaults to No and gets the account name as its message argument.
            var confirm = MessageBoxBase.ShowQuestionLevelMessage(GetResourceString("MessageShow.CreateShortcut"), MessageBoxButton.YesNo, MessageBoxResult.No, printerPropertyParam.AccountName);
            if (confirm == MessageBoxResult.Yes)
            {
                // The shortcut goes to the current user's desktop folder, and the account name and
                // device ID are handed to the application manager.
                string desktopFullPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                Manager.App.CreateShortcut(desktopFullPath, printerPropertyParam.AccountName, printerPropertyParam.DeviceId);
            }

        }

        /// <summary>
        /// ショートカット作成
        /// </summary>
        /// <returns>実行の可否</returns>
        bool CreateShortcutCommandCanExecuted()
        {
            // Same selection rule as the property check: at most one selected row and a printer
            // focused. An exception leaves it false.
            bool retBool = false;
            try
            {
                GridControl gridCtrl = this.View.gridCtrl;
                SasClpDataPrinter selectPrinterData = null;
                if (gridCtrl.SelectedItems == null || gridCtrl.SelectedItems.Count <= 1)
                {
                    selectPrinterData = gridCtrl.SelectedItem as SasClpDataPrinter;
                }
                retBool = (selectPrinterData != null);
            }
            catch { }
            return retBool;
        }

        /// <summary>
        /// ヘルプコマンド
        /// </summary>
        /// <param name="oParameter">コマンドパラメーター</param>
        void HelpCommandExecuted(object oParameter)
        {
            // Opens help at the application menu topic key.
            Manager.App.ShowHelp("MLCloudPrintSpooler_ApplicationMenu");
        }
        #endregion
        #endregion

        #region ユーティリティ
        /// <summary>
        /// リソース文字列から指定したキー文字列の取得（失敗すると空白）
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns>取得した文字列（失敗時は空文字）</returns>
        private string GetResourceString(string sKey)
        {
            // Any exception yields empty text. Formatting an empty template then gives an empty
            // message rather than throwing.
            string sResutl = "";
            try
            {
                this.View.GetResourceString(sKey);

                sResutl = this.View.GetResourceString(sKey);
            }
            catch
            {
                return "";
            }
            return sResutl;
        }

        /// <summary>
        /// source文字列の最後のtarget文字列を1つ削除します。
        /// </summary>
        /// <param name="source">処理対象の文字列</param>
        /// <param name="target">処理対象から削除する文字列</param>
        /// <returns>sourceの最後に現れるtargetを1つ削除した文字列</returns>
        private string RemoveAtLast(string source, string target)
        {
            // Null or empty input, or a target longer than the source, is returned unchanged.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target) || source.Length < target.Length)
            {
                return source;
            }
            // LastIndexOf finds the final occurrence, so "A(Own_Group)B(Own_Group)" becomes
            // "A(Own_Group)B". The target must be present, and GroupFilterValue checks Contains
            // before calling this.
            return source.Remove(source.LastIndexOf(target), target.Length);
        }

        /// <summary>
        /// Handler type for SASAPIStatusChanged. It takes no arguments and returns nothing.
        /// </summary>
        public delegate void SASAPIStatusChangedEventHandler();

        #endregion
    }
}
