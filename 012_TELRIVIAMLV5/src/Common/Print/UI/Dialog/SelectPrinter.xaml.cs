/*
 * Shows a printer-selection dialog bound to a SelectPrinterParam and, when the device type is
 * ColorPrinter, keeps a PrintTicket matched to the chosen printer. The two constructors differ
 * only in whether the layout-name row is shown with the file name. For color printers the ticket
 * is taken from the existing settings or built from printer settings, is rebuilt on every
 * PrinterSelectedChanged from the child control, and can be edited in the driver properties dialog
 * through PropertyCommand. OK, reached by button or by double-clicking a printer, writes the
 * printer name and ticket back into the param and closes with DialogResult true.
 */
using System;
using System.Data;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;


using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Print.Data;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
    /// <summary>
    /// SelectPrinter.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectPrinter : ThemedWindowBase
    {
        #region Constant

        private class Const
        {
            /// <summary>
            /// リソースキー定義
            /// </summary>
            public struct ResourceKeys
            {
                public struct Window
                {
                    /// <summary>
                    /// Resource key passed to GetString in both constructors to load the window
                    /// title.
                    /// </summary>
                    public const string Title = "Window.Title";
                }
            }
        }

        #endregion Constant

        /// <summary>
        /// Static, so every instance of the dialog shares these commands; PrinterDoubleClick runs
        /// OKCommand through this shared instance.
        /// </summary>
        public static RoutedCommand PropertyCommand = new RoutedCommand();
        public static RoutedCommand OKCommand = new RoutedCommand();

        #region Field

        /// <summary>
        /// 呼び出し元から受け取ったデザイン画面設定情報
        /// </summary>
        DesignSettings m_oSettings = null;

        /// <summary>
        /// 印刷設定情報
        /// </summary>
        private PrintTicket m_oPrintTicket = null;

        #endregion Field

        #region Constructor

        /// <summary>
        /// Used when there is no layout file, so the layout-name row is collapsed and emptied.
        /// </summary>
        public SelectPrinter(Data.SelectPrinterParam oParam)
        {
            InitializeComponent();

            this.Title = this.GetString(Const.ResourceKeys.Window.Title);
            this.grdLayoutName.Visibility = Visibility.Collapsed;
            this.txtLayoutName.Text = string.Empty;

            this.ctlSelectPrinter.PrinterDoubleClick += this.PrinterDoubleClick;

            // DataContext must be set before anything reads MyData, because MyData is just a cast
            // of DataContext.
            this.DataContext = oParam;

            this.m_oSettings = oParam.DesignSettings;

            // Only color printers get a ticket and a PrinterSelectedChanged handler; for other
            // device types m_oPrintTicket stays null.
            if (this.m_oSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.InitialColorPrinter(oParam);
            }

            SetHelpID();
        }

        public SelectPrinter(string sFilePath, SelectPrinterParam oParam)
        {
            InitializeComponent();

            this.Title = this.GetString(Const.ResourceKeys.Window.Title);
            this.grdLayoutName.Visibility = Visibility.Visible;
            // GetFileName strips the directory, so a path such as folder\sample.lay shows as
            // sample.lay.
            this.txtLayoutName.Text = System.IO.Path.GetFileName(sFilePath);

            this.ctlSelectPrinter.PrinterDoubleClick += this.PrinterDoubleClick;

            this.DataContext = oParam;

            this.m_oSettings = oParam.DesignSettings;

            if (this.m_oSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.InitialColorPrinter(oParam);
            }

            SetHelpID();
        }

        #endregion Constructor

        #region Property

        /// <summary>
        /// The data of underlying model.
        /// </summary>
        private SelectPrinterParam MyData
        {
            // The as-cast gives null when DataContext is not a SelectPrinterParam, and the
            // CanExecute handlers dereference it without a check.
            get { return this.DataContext as SelectPrinterParam; }
        }

        #endregion Property

        #region Event

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is queued on the dispatcher, so it runs after the current Loaded handling
            // instead of inside it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ctlSelectPrinter.lstPrinter.Focus();
            }));
        }

        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the double-click handler added in the constructor, so the child control no
            // longer invokes this window.
            this.ctlSelectPrinter.PrinterDoubleClick -= this.PrinterDoubleClick;
        }


        /// <summary>
        /// プリンタ変更時のイベント
        /// ※プリンタドライバのプロパティ変更時に、データへのセットタイミングが
        ///   Grid列幅の変更処理より先になるため、列幅制御ロジック混ぜると
        ///   プロパティ変更時のみ列幅がおかしくなる可能性大。
        /// </summary>
        private void ctlSelectPrinter_PrinterSelectedChanged()
        {
            // The param is read from the child control's DataContext; if that is not a
            // SelectPrinterParam, the previous ticket is kept.
            var oCurrent = this.ctlSelectPrinter.DataContext as SelectPrinterParam;
            if (oCurrent != null)
            {
                System.Drawing.Printing.PrinterSettings oPSettings =
                    oCurrent.DesignSettings.LayoutDesignSettings.CreateOutputPrinterSettings(oCurrent.PrinterName, Manager.Printer.GetDriverName(oCurrent.PrinterName));

                // Replaces the whole ticket, so driver-property edits made for the previously
                // selected printer are lost on each printer change.
                this.m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPSettings);
            }
        }

        private void PrinterDoubleClick()
        {
            // CanExecute is checked first, so double-clicking a printer that is invalid for the
            // device type does nothing; a null target makes WPF route the command from the focused
            // element.
            if (OKCommand.CanExecute(null, null))
            {
                OKCommand.Execute(null, null);
            }
        }


        /// <summary>
        /// プリンタのプロパティコマンド実行時の処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">コマンドイベント引数</param>
        private void PropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var oCurrent = this.ctlSelectPrinter.DataContext as SelectPrinterParam;
            if (oCurrent != null)
            {
                // 親ウインドウのハンドル
                IntPtr iHnd = new WindowInteropHelper(Window.GetWindow(this)).Handle;

                // Passed by ref so the driver dialog can replace m_oPrintTicket; OKCommandExecuted
                // later stores it in the settings.
                Manager.Printer.GetPrinterDriverProperties(iHnd, oCurrent.PrinterName, ref this.m_oPrintTicket);
            }
        }

        private void PropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // デフォルト値
            e.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData.PrinterItems == null)
            {
                return;
            }

            if (this.MyData.PrinterItems.Count < 1)
            {
                return;
            }

            if (this.MyData.DesignSettings == null)
            {
                return;
            }

            // The properties button applies only to color printers, because only they keep a
            // PrintTicket here.
            if (this.MyData.DesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
            {
                return;
            }

            // 各デバイスタイプに合わないプリンター選択してたらコマンドを押下できなくする。
            if (!Manager.Print.IsValidPrinter(this.MyData.PrinterName, this.m_oSettings.DeviceType))
            {
                return;
            }

            e.CanExecute = true;
        }

        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A true result from ShowMessageBox keeps the dialog open without saving anything.
            if (this.ctlSelectPrinter.ShowMessageBox(this.m_oSettings.DeviceType))
            {
                return;
            }

            // Only color printers copy the name and ticket back; for other device types the param
            // is left unchanged by this method.
            if (this.MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                var oCurrent = this.ctlSelectPrinter.DataContext as SelectPrinterParam;
                if (oCurrent != null)
                {
                    // プリンター名
                    this.MyData.PrinterName = oCurrent.PrinterName;
                }

                this.MyData.DesignSettings.OutputPrintTicket = this.m_oPrintTicket;
            }

            this.DialogResult = true;

            this.Close();
        }

        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // デフォルト値
            e.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData.PrinterItems == null)
            {
                return;
            }

            if (this.MyData.PrinterItems.Count < 1)
            {
                return;
            }

            //----- 各デバイスタイプに合わないプリンター選択してたら他押下出来なくする -----
            if (!Manager.Print.IsValidPrinter(this.MyData.PrinterName, this.m_oSettings.DeviceType))
            {
                return;
            }

            e.CanExecute = true;
        }
        #endregion Event

        /// <summary>
        /// ヘルプボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from showing help goes to HandleException, so it does not escape the
            // click handler.
            try
            {
                // ヘルプ実行
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oEx)
            {
                // エラー処理
                this.HandleException(oEx, true);
            }
        }

        /// <summary>
        /// カラープリンタパラメータの初期化
        /// </summary>
        /// <param name="oParam">パラメータ</param>
        private void InitialColorPrinter(SelectPrinterParam oParam)
        {
            //--- プリントチケット情報の取得
            if (this.m_oSettings.OutputPrintTicket == null)
            {
                // 印刷設定情報
                System.Drawing.Printing.PrinterSettings oPSettings =
                    oParam.DesignSettings.CreateOutputPrinterSettings(oParam.PrinterName, Manager.Printer.GetDriverName(oParam.PrinterName));

                this.m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPSettings);
            }
            else
            {
                this.m_oPrintTicket = this.m_oSettings.OutputPrintTicket;
            }

            // Subscribed only here, so the ticket is rebuilt on a printer change only for color
            // printers.
            this.ctlSelectPrinter.PrinterSelectedChanged +=
                this.ctlSelectPrinter_PrinterSelectedChanged;
        }

        /// <summary>
        /// 呼び出し元によってヘルプIDを切り替える。
        /// </summary>
        private void SetHelpID()
        {
            // 呼び出し元が違うときの調整
            switch (Manager.App.ApplicationType)
            {
                // MLDesign
                case EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_TestPrint_SelectPrinter";
                    break;

                // MLPrint
                case EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_Print_SelectPrinter";
                    break;

                // MLPresetMaintenance
                case EnumApplicationType.MLPresetMaintenance:
                    this.HelpId = "MLPresetMaintenance_Dialog_Print_SelectPrinter";
                    break;

                // MLPresetPrint、MLSort
                case EnumApplicationType.MLPresetPrint:
                case EnumApplicationType.MLSort:
                    this.HelpId = "MLPresetPrint_Dialog_Print_SelectPrinter";
                    break;
            }
        }
    }
}
