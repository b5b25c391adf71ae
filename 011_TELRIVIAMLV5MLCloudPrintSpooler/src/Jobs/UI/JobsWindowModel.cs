/*
 * Backs the print-jobs window for one printer by building ribbon commands that the XAML binds to
 * through dependency properties. Each command pairs an execute handler with a can-execute check.
 * Pause and resume go through the SasClpManager singleton using this model's thread id, then
 * report any access exception and refresh the job list. Cancelling jobs is handed to the owning
 * view. Refresh, close and shortcut creation act on the command parameter when it is a JobsWindow,
 * not on View. Several can-execute checks swallow exceptions and answer false, so a missing
 * printer or grid disables the command instead of failing.
 */
namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Jobs.UI
{
    using DevExpress.Xpf.Grid;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.CloudPrinter;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.MLCloudPrintSpooler.App;
    using TELRIVIA.MLV5.MLCloudPrintSpooler.App.Data;
    using Manager = TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;
    using System;
    using System.Windows;

    /// <summary>
    /// Model for JobsWindow.xamlで使用されるデータの定義や各プロパティでのバインド設定を行います。
    /// </summary>
    public class JobsWindowModel : MainCmdBase
    {
        /// <summary>
        /// Registering each command as a dependency property lets the window bind ribbon items to
        /// it by name. The CLR properties below only wrap GetValue and SetValue on these keys.
        /// </summary>
        public static readonly DependencyProperty PauseCommandProperty = DependencyProperty.Register("PauseCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty ResumeCommandProperty = DependencyProperty.Register("ResumeCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty CancelAllCommandProperty = DependencyProperty.Register("CancelAllCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty RefreshCommandProperty = DependencyProperty.Register("RefreshCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty PrinterPropertyCommandProperty = DependencyProperty.Register("PrinterPropertyCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty CreateShortcutCommandProperty = DependencyProperty.Register("CreateShortcutCommandCommand", typeof(RibbonCommand), typeof(JobsWindowModel));
        public static readonly DependencyProperty HelpCommandProperty = DependencyProperty.Register("HelpCommand", typeof(RibbonCommand), typeof(JobsWindowModel));

        /// <summary>
        /// SASプロトコル状態 変更時デリゲート
        /// </summary>
        public delegate void SASAPIStatusChangedEventHandler();
        /// <summary>
        /// SASプロトコル状態 変更時通知
        /// </summary>
        public event SASAPIStatusChangedEventHandler SASAPIStatusChanged;

        /// <summary>
        /// Set only in the constructor. The handlers and most can-execute checks read the current
        /// printer and grid through this view.
        /// </summary>
        public JobsWindow View { get; }

        /// <summary>
        /// Passed to every pause and resume call on SasClpManager, so all operations from one
        /// window share one id for its lifetime.
        /// </summary>
        private string ThreadId { get; set; }

        public JobsWindowModel(JobsWindow view)
        {
            View = view;

            // The id is the application's SAS thread prefix followed by the result of
            // GetSasThreadIdRandomCharacter called with 18, so two windows get different ids even
            // for the same printer.
            ThreadId = Manager.App.GetSasThreadIDPrefix() + Common.App.ManagerBase.GetSasThreadIdRandomCharacter(18);

            // View and ThreadId are assigned first because the command handlers created here read
            // both.
            CommandInitialize();
        }

        #region - Command -
        /// <summary>
        /// 一時停止
        /// </summary>
        public RibbonCommand PauseCommand { get { return (RibbonCommand)GetValue(PauseCommandProperty); } set { SetValue(PauseCommandProperty, value); } }

        /// <summary>
        /// 再開
        /// </summary>
        public RibbonCommand ResumeCommand { get { return (RibbonCommand)GetValue(ResumeCommandProperty); } set { SetValue(ResumeCommandProperty, value); } }

        /// <summary>
        /// すべてキャンセル
        /// </summary>
        public RibbonCommand CancelAllCommand { get { return (RibbonCommand)GetValue(CancelAllCommandProperty); } set { SetValue(CancelAllCommandProperty, value); } }

        /// <summary>
        /// リフレッシュ
        /// </summary>
        public RibbonCommand RefreshCommand { get { return (RibbonCommand)GetValue(RefreshCommandProperty); } set { SetValue(RefreshCommandProperty, value); } }

        /// <summary>
        /// 閉じる
        /// </summary>
        public RibbonCommand CloseCommand { get { return (RibbonCommand)GetValue(CloseCommandProperty); } set { SetValue(CloseCommandProperty, value); } }

        /// <summary>
        /// キャンセル
        /// </summary>
        public RibbonCommand CancelCommand { get { return (RibbonCommand)GetValue(CancelCommandProperty); } set { SetValue(CancelCommandProperty, value); } }

        /// <summary>
        /// プリンタプロパティ
        /// </summary>
        public RibbonCommand PrinterPropertyCommand { get { return (RibbonCommand)GetValue(PrinterPropertyCommandProperty); } set { SetValue(PrinterPropertyCommandProperty, value); } }

        /// <summary>
        /// ショートカットを作成
        /// </summary>
        public RibbonCommand CreateShortcutCommand { get { return (RibbonCommand)GetValue(CreateShortcutCommandProperty); } set { SetValue(CreateShortcutCommandProperty, value); } }

        /// <summary>
        /// ヘルプ
        /// </summary>
        public RibbonCommand HelpCommand { get { return (RibbonCommand)GetValue(HelpCommandProperty); } set { SetValue(HelpCommandProperty, value); } }

        /// <summary>
        /// コマンドを初期化
        /// </summary>
        private void CommandInitialize()
        {
            // Each command gets an execute delegate and a can-execute delegate, then is added to
            // the base class Commands collection alongside its dependency-property assignment.
            PauseCommand = new RibbonCommand(this.PauseCommandExecuted, this.PauseCommandCanExecuted);
            this.Commands.Add(PauseCommand);

            ResumeCommand = new RibbonCommand(this.ResumeCommandExecuted, this.ResumeCommandCanExecuted);
            this.Commands.Add(ResumeCommand);

            CancelAllCommand = new RibbonCommand(this.CancelAllCommandExecuted, this.CancelAllCommandCanExecuted);
            this.Commands.Add(CancelAllCommand);

            RefreshCommand = new RibbonCommand(this.RefreshCommandExecuted, this.RefreshCommandCanExecuted);
            this.Commands.Add(RefreshCommand);

            CloseCommand = new RibbonCommand(this.CloseCommandExecuted, this.CanAlways);
            this.Commands.Add(CloseCommand);

            CancelCommand = new RibbonCommand(this.CancelCommandExecuted, this.CancelCommandCanExecuted);
            this.Commands.Add(CancelCommand);

            PrinterPropertyCommand = new RibbonCommand(this.PrinterPropertyCommandExecuted, this.PrinterPropertyCommandCanExecuted);
            this.Commands.Add(PrinterPropertyCommand);

            CreateShortcutCommand = new RibbonCommand(this.CreateShortcutCommandExecuted, this.CreateShortcutCommandCanExecuted);
            this.Commands.Add(CreateShortcutCommand);

            HelpCommand = new RibbonCommand(this.HelpCommandExecuted, this.HelpCommandCanExecuted);
            this.Commands.Add(HelpCommand);
        }

        /// <summary>
        /// 一時停止実行
        /// </summary>
        private void PauseCommandExecuted(object oParameter)
        {
            try
            {
                // The printer is read once into a local so the null check and the manager call use
                // the same object.
                SasClpDataPrinter viewPrinterData = View.Printer;
                if (viewPrinterData != null)
                {
                    // Nothing is sent unless the user answers Yes. The prompt text comes from the
                    // Message.PausePrinting resource with the printer name inserted, and the
                    // printer name is also the caption.
                    if (MessageBox.Show(Manager.App.GetString("Message.PausePrinting", viewPrinterData.PrinterName), viewPrinterData.PrinterName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        SasClpManager objManager = SasClpManager.GetInstance;

                        // bClearSession is passed as true on this call.
                        objManager.PrintPause(ThreadId, viewPrinterData.DeviceId, bClearSession: true);
                        // Failures are not thrown by PrintPause. They are read back from
                        // GetSasAccessException afterwards and turned into an operation-specific
                        // message for the pause operation.
                        Exception exc = objManager.GetSasAccessException;
                        if (exc != null)
                        {
                            string sMessage = Manager.App.GetOperationErrorMessageString(exc, EnumPrinterOperation.PausePrinting);
                            Manager.App.ShowErrorMessage(sMessage, View.Printer.PrinterName);
                        }
                        // The job list is refreshed whether or not an error was shown, so the grid
                        // reflects the printer's actual state after the attempt.
                        View.RefreshJobs(bTempThreadId: true);
                    }
                }
            }
            catch { }      
        }
        /// <summary>
        /// 一時停止実行可否
        /// </summary>
        private bool PauseCommandCanExecuted()
        {
            try
            {
                // Enabled only while the printer is not paused, which is the mirror of
                // ResumeCommandCanExecuted. When View.Printer is null, the exception is caught and
                // the method returns false.
                return !View.Printer.IsPause;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// 再開実行
        /// </summary>
        private void ResumeCommandExecuted(object oParameter)
        {
            try
            {
                // Same flow as PauseCommandExecuted: confirm with the user, call PrintResume with
                // this ThreadId, show any access exception for the resume operation, then refresh
                // the jobs.
                SasClpDataPrinter viewPrinterData = View.Printer;
                if (viewPrinterData != null)
                {
                    if (MessageBox.Show(Manager.App.GetString("Message.ResumePrinting", viewPrinterData.PrinterName), viewPrinterData.PrinterName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        SasClpManager objManager = SasClpManager.GetInstance;

                        objManager.PrintResume(ThreadId, viewPrinterData.DeviceId, bClearSession: true);
                        Exception exc = objManager.GetSasAccessException;
                        if (exc != null)
                        {
                            string sMessage = Manager.App.GetOperationErrorMessageString(exc, EnumPrinterOperation.ResumePrinting);
                            Manager.App.ShowErrorMessage(sMessage, View.Printer.PrinterName);
                        }
                        View.RefreshJobs(bTempThreadId: true);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// 再開実行可否
        /// </summary>
        private bool ResumeCommandCanExecuted()
        {
            try
            {
                // Enabled only while the printer is paused. With a printer present, exactly one of
                // pause and resume is enabled at a time.
                return View.Printer.IsPause;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// すべてキャンセル実行
        /// </summary>
        private void CancelAllCommandExecuted(object oParameter)
        {
            // The view performs the whole cancellation. bAllJobs set to true asks it to cancel
            // every job rather than the selected one.
            View.CancelJobs(bAllJobs: true);
        }
        /// <summary>
        /// すべてキャンセル実行可否
        /// </summary>
        private bool CancelAllCommandCanExecuted()
        {
            try
            {
                // Enabled when the printer has at least one job. A null printer or job list
                // throws, which is caught and yields false.
                return View.Printer.Jobs.Count != 0;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// リフレッシュ実行
        /// </summary>
        private void RefreshCommandExecuted(object oParameter)
        {
            (oParameter as JobsWindow)?.RefreshJobs();
        }
        /// <summary>
        /// リフレッシュ実行可否
        /// </summary>
        private bool RefreshCommandCanExecuted()
        {
            // Enabled only when SasClpManager reports, via SasJobAccessFinish, that job access for
            // this printer's device id has finished. There is no try block here.
            return SasClpManager.GetInstance.SasJobAccessFinish(View.Printer.DeviceId);
        }

        /// <summary>
        /// 閉じる実行
        /// </summary>
        private void CloseCommandExecuted(object oParameter)
        {
            (oParameter as JobsWindow)?.Close();
        }

        /// <summary>
        /// キャンセル実行
        /// </summary>
        private void CancelCommandExecuted(object oParameter)
        {
            // With no argument, the view cancels according to its own selection.
            // CancelCommandCanExecuted keeps this disabled until a job row is selected.
            View.CancelJobs();
        }
        /// <summary>
        /// キャンセル実行可否
        /// </summary>
        private bool CancelCommandCanExecuted()
        {
            try
            {
                // Enabled only when the grid's selected item is a SasCplDataPrinterJob. A null
                // selection makes the is test false, and a missing grid is caught and yields
                // false.
                return View.gridCtrl.SelectedItem is SasCplDataPrinterJob;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// プリンタプロパティ実行
        /// </summary>
        private void PrinterPropertyCommandExecuted(object oParameter)
        {
            // Opens the property dialog for the view's current printer. The command is always
            // enabled.
            Manager.App.ShowPrinterProperty(View.Printer);
        }
        /// <summary>
        /// プリンタプロパティ実行可否
        /// </summary>
        private bool PrinterPropertyCommandCanExecuted()
        {
            return true;
        }

        /// <summary>
        /// ショートカットを作成
        /// </summary>
        private void CreateShortcutCommandExecuted(object oParameter)
        {
            // When the parameter is not a JobsWindow, the printer name stays empty and the
            // confirmation is shown without it.
            string printerNmae = string.Empty;
            if (oParameter is JobsWindow jobsWindow)
            {
                printerNmae = jobsWindow.Printer.PrinterName;
            }
            // The question defaults to No. The text comes from the view's resources via
            // GetResourceString, so a missing key gives an empty message rather than an exception.
            if (MessageBoxBase.ShowQuestionLevelMessage(
                    GetResourceString("MessageShow.CreateShortcut"),
                    MessageBoxButton.YesNo,
                    MessageBoxResult.No,
                    printerNmae) == MessageBoxResult.Yes)
            {
                // Checked again after the dialog because the shortcut needs the window's printer.
                // A non-JobsWindow parameter ends the command here even after a Yes.
                if (!(oParameter is JobsWindow jobWindow))
                {
                    return;
                }

                // The shortcut is written to the current user's desktop and identified by the
                // printer's account name and device id taken from PrinterPropertyParam.
                PrinterPropertyParam printerPropertyParam = PrinterPropertyParam.Create(jobWindow.Printer);
                string desktopFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                Manager.App.CreateShortcut(desktopFolder, printerPropertyParam.AccountName, printerPropertyParam.DeviceId);
            }
        }
        /// <summary>
        /// ショートカットを作成可否
        /// </summary>
        private bool CreateShortcutCommandCanExecuted()
        {
            // Always enabled. Whether a shortcut is actually made depends on the parameter and the
            // user's answer in CreateShortcutCommandExecuted.
            return true;
        }

        /// <summary>
        /// ヘルプ実行
        /// </summary>
        private void HelpCommandExecuted(object oParameter)
        {
            // Opens help at the topic key for the job window's application menu. The command is
            // always enabled.
            Manager.App.ShowHelp("MLCloudPrintSpooler_JobWindowApplicationMenu");
        }
        /// <summary>
        /// ヘルプ実行可否
        /// </summary>
        private bool HelpCommandCanExecuted()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// 文字列を取得します。
        /// </summary>
        private string GetResourceString(string sKey)
        {
            try
            {
                // Any exception from the view's lookup is swallowed and an empty string is
                // returned, so callers such as CreateShortcutCommandExecuted never fail on a
                // missing resource.
                return View.GetResourceString(sKey);
            }
            catch { }

            return "";
        }
    }
}
