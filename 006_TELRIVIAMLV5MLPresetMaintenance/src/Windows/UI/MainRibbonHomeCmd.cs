/*
 * Builds the home-ribbon print and default-setting commands as bindable dependency properties,
 * using the same pattern as the file menu. The constructor runs the initializers, and each
 * initializer adds a RibbonCommand built from an execute and can-execute pair to the inherited
 * Commands collection. Enablement draws on several managers. Printer selection and print
 * adjustment follow Manager.File.CanModifyLayoutSettings. Test and dump printing require a preset
 * layout or sort maintenance operation mode together with the Default status. Cancel defers
 * entirely to Manager.Print. Each can-execute check returns false when the manager it reads is
 * null, and each execute method checks CanExecute again before calling Manager.Print.
 */
using TELRIVIA.MLV5.Common.Design;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// ホームメニュー用のコマンドクラス
    /// </summary>
    public class MainRibbonHomeCmd : MainCmdBase
    {
        #region "印刷"
        /// <summary>
        /// "印刷"を初期化します。
        /// </summary>
        private void MainCmdPrintInitialize()
        {
            // Each command is stored in its property before being added, so bindings and Commands
            // share the instance; these print commands come after SetPrintAdjustCommand in the
            // collection because of the constructor order.
            this.SelectPrinterCommand = new RibbonCommand(SelectPrinterExecute, SelectPrinterCanExecute);
            this.Commands.Add(this.SelectPrinterCommand);

            this.PrintTestCommand = new RibbonCommand(PrintTestExecute, PrintTestCanExecute);
            this.Commands.Add(this.PrintTestCommand);

            this.PrintDumpCommand = new RibbonCommand(PrintDumpExecute, PrintDumpCanExecute);
            this.Commands.Add(this.PrintDumpCommand);

            this.PrintCancelCommand = new RibbonCommand(PrintCancelExecute, PrintCancelCanExecute);
            this.Commands.Add(this.PrintCancelCommand);
        }

        /// <summary>
        /// プリンタ選択コマンドを取得/設定します。
        /// </summary>
        public static readonly DependencyProperty SelectPrinterCommandProperty =
            DependencyProperty.Register("SelectPrinterCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public RibbonCommand SelectPrinterCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(SelectPrinterCommandProperty);
            }
            set
            {
                this.SetValue(SelectPrinterCommandProperty, value);
            }
        }

        public static readonly DependencyProperty PrintTestCommandProperty =
            DependencyProperty.Register("PrintTestCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public RibbonCommand PrintTestCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(PrintTestCommandProperty);
            }
            set
            {
                this.SetValue(PrintTestCommandProperty, value);
            }
        }

        public static readonly DependencyProperty PrintDumpCommandProperty =
            DependencyProperty.Register("PrintDumpCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public RibbonCommand PrintDumpCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(PrintDumpCommandProperty);
            }
            set
            {
                this.SetValue(PrintDumpCommandProperty, value);
            }
        }

        public static readonly DependencyProperty PrintCancelCommandProperty =
            DependencyProperty.Register("PrintCancelCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public RibbonCommand PrintCancelCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(PrintCancelCommandProperty);
            }
            set
            {
                this.SetValue(PrintCancelCommandProperty, value);
            }
        }

        private bool SelectPrinterCanExecute()
        {
            // A missing file manager disables the command instead of throwing; otherwise the file
            // manager alone decides whether layout settings may be changed.
            if (Manager.File == null) return false;

            return Manager.File.CanModifyLayoutSettings();
        }
        private void SelectPrinterExecute(object oParameter)
        {
            if (SelectPrinterCommand.CanExecute(null) == false) return;

            Manager.Print.SelectPrinter();
        }

        private bool PrintTestCanExecute()
        {
            if (Manager.App == null) return false;

            // The mode is checked before the status. For example, any operation mode other than
            // the two preset maintenance modes returns false even when ApplicationStatus is
            // Default.
            App.EnumOperationMode operationMode = Manager.App.OperationMode;
            if (operationMode != App.EnumOperationMode.PresetLayoutMaintenance &&
                operationMode != App.EnumOperationMode.PresetSortMaintenance) return false;

            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void PrintTestExecute(object oParameter)
        {
            if (PrintTestCommand.CanExecute(null) == false) return;

            Manager.Print.PrintTestStart();
        }

        private bool PrintDumpCanExecute()
        {
            if (Manager.App == null) return false;

            // Same two-stage rule as the test print: a preset maintenance mode is required first,
            // then the Default status.
            App.EnumOperationMode operationMode = Manager.App.OperationMode;
            if (operationMode != App.EnumOperationMode.PresetLayoutMaintenance &&
                operationMode != App.EnumOperationMode.PresetSortMaintenance) return false;

            //プロセスが走っている時は失敗。
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void PrintDumpExecute(object oParameter)
        {
            if (PrintDumpCommand.CanExecute(null) == false) return;

            Manager.Print.PrintDumpStart();
        }

        private bool PrintCancelCanExecute()
        {
            if (Manager.Print == null) return false;

            // The printer name and device type that PrintCancelCanExecute reports are discarded;
            // only its boolean result decides enablement.
            string sPrinter; EnumDeviceType deviceType;
            return Manager.Print.PrintCancelCanExecute(out sPrinter, out deviceType);
        }
        private void PrintCancelExecute(object oParameter)
        {
            // Cancels only while Manager.Print still reports that a cancel is possible; otherwise
            // the call is dropped.
            if (PrintCancelCommand.CanExecute(null) == false) return;

            Manager.Print.PrintCancel();
        }
        #endregion

        #region "標準設定"
        /// <summary>
        /// "標準設定"を初期化します。
        /// </summary>
        private void MainCmdSettingInitialize()
        {
            // The only command in this group; it is added to Commands before any print command.
            this.SetPrintAdjustCommand = new RibbonCommand(SetPrintAdjustExecute, SetPrintAdjustCanExecute);
            this.Commands.Add(this.SetPrintAdjustCommand);
        }

        /// <summary>
        /// 印刷設定の調整コマンドを取得/設定します。
        /// </summary>
        public static readonly DependencyProperty SetPrintAdjustCommandProperty =
            DependencyProperty.Register("SetPrintAdjustCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public RibbonCommand SetPrintAdjustCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(SetPrintAdjustCommandProperty);
            }
            set
            {
                this.SetValue(SetPrintAdjustCommandProperty, value);
            }
        }

        /// <summary>
        /// Uses the same enable rule as printer selection, so the two commands switch on and off
        /// together.
        /// </summary>
        private bool SetPrintAdjustCanExecute()
        {
            if (Manager.File == null) return false;

            return Manager.File.CanModifyLayoutSettings();
        }
        private void SetPrintAdjustExecute(object oParameter)
        {
            if (SetPrintAdjustCommand.CanExecute(null) == false) return;

            Manager.Print.SetPrintAdjust();
        }
        #endregion

        #region "初期化処理"
        /// <summary>
        /// MainRibbonHomeCmdクラスの新しいインスタンスを初期化します。
        /// </summary>
        public MainRibbonHomeCmd()
        {
            // Settings are initialized before printing, so SetPrintAdjustCommand is first in
            // Commands and each property stays null until its initializer runs.
            this.MainCmdSettingInitialize();
            this.MainCmdPrintInitialize();
        }
        #endregion
    }
}
