using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Print.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// テスト印刷ダイアログ: 入力項目に値を入れてレイアウトを1枚印刷する。値は1ページ分の入力データにして
    /// 印刷処理(PrintLayout)に渡し、プレビューは TestPrintPreviewController が描く。
    /// </summary>
    public partial class TestPrint : ThemedWindowBase
    {
        private readonly TestPrintPreviewController m_oPreviewController;

        public TestPrint(TestPrintParam oParam)
        {
            InitializeComponent();
            DataContext = oParam;
            // The controller is created after InitializeComponent because it is given this window
            // and works with its controls.
            m_oPreviewController = new TestPrintPreviewController(this);
        }

        private TestPrintParam MyData
        {
            // This is null if DataContext has been replaced by something other than a
            // TestPrintParam. The handlers below do not check for that.
            get { return DataContext as TestPrintParam; }
        }

        /// <summary>ダイアログを開く(閉じるまで戻らない)</summary>
        public void ShowTestDialog()
        {
            // Owner is set before ShowDialog so the modal dialog stays above the main window.
            Owner = Manager.Window.Main;
            ShowDialog();
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
            m_oPreviewController.Init();
        }

        private void grdItems_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // Deferred through the dispatcher because, at CellEditEnding, the edited value has not
            // yet been written to the item. The preview then updates after the commit.
            Dispatcher.BeginInvoke((Action)(() => m_oPreviewController.UpdateArea()));
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            MyData.ClearAllValue();
            m_oPreviewController.UpdateArea();
        }

        private void btnSelectPrinter_Click(object sender, RoutedEventArgs e)
        {
            if (Manager.Print.SelectLayoutPrinter(false, MyData.LayoutPath, MyData.LayoutFile, false, false, true, false, null) == EnumResult.OK)
            {
                // Values are copied only when the printer selection returns OK. On cancel, the
                // previous destination and printer name are kept.
                MyData.PrintDestination = MyData.LayoutFile.PrintDestination;
                // For a cloud printer, the shown name is the group and printer joined by "/". For
                // example, group G and printer P give "G/P".
                MyData.PrinterName = MyData.LayoutFile.PrintDestination == Common.App.EnumPrintDestination.CloudPrinter
                    ? MyData.LayoutFile.CloudPrinterGroupName + "/" + MyData.LayoutFile.CloudPrinterName
                    : MyData.LayoutFile.DefaultPrinter;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A missing printer name stops the print before any temp folder or page file is
            // created.
            if (string.IsNullOrEmpty(MyData.PrinterName))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NoPrinter"));
                return;
            }
            string sDataFolder = Common.App.ManagerBase.TempFile;
            try
            {
                // 入れた値を1ページ1行の入力データにして印刷する
                System.IO.Directory.CreateDirectory(sDataFolder);
                // The entered values are saved as page 1, using the same field infos that
                // PrintLayout receives below.
                Manager.Input.SavePageInfoFile(sDataFolder, 1, MyData.FieldInfos, MyData.CreatePageInfoWithValue());
                PrintTargetInfo oTarget = new PrintTargetInfo(sDataFolder) { TotalPrintNumber = 1 };
                // A single target page numbered 1 with one row, matching the one page saved above.
                oTarget.Pages.Add(new PrintTargetPageInfo(1, new List<PrintTargetRowInfo> { new PrintTargetRowInfo(1, 1) }, 1));

                // IsRun is true only during the run. The finally block resets it, whether or not
                // the print fails.
                MyData.IsRun = true;
                PrintLayout oPrintLayout = new PrintLayout(
                    null, MyData.LayoutPath, null, MyData.LayoutFile, MyData.FieldInfos, oTarget,
                    DateTime.Now, DateTime.Now, false, null,
                    MyData.PrinterName, Manager.Printer.Printers[MyData.LayoutFile.DesignSettings.PrinterModel],
                    false, string.Empty, false, Manager.App.IsTrialEdition, false,
                    MyData.LayoutFile.CloudPrinterName, MyData.LayoutFile.CloudPrinterDeviceName, MyData.LayoutFile.CloudPrinterDeviceID,
                    MyData.PrintDestination, MyData.LayoutFile.CloudPrinterGroupName, MyData.LayoutFile.CloudPrinterGroupFilter,
                    Manager.App.GetSasThreadIDPrefix(), MyData.LayoutFile.CloudPrinterGroupID, false, true);
                oPrintLayout.Run();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                // The exception is handled first, then its message is shown with the print error
                // text.
                MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_Print", ex.Message));
            }
            finally
            {
                MyData.IsRun = false;
                // The data folder is deleted with all its contents after every attempt, whether it
                // succeeded or failed.
                if (System.IO.Directory.Exists(sDataFolder)) { System.IO.Directory.Delete(sDataFolder, true); }
            }
        }
    }
}
