/*
 * Runs a modal dialog for editing print-adjustment settings held in a PrintAdjustParam, which
 * becomes the DataContext of the embedded adjust page. The one-argument constructor is for a new
 * setting and hides the layout-name row, while the two-argument one shows the file name of an
 * existing layout. On load the help topic is chosen by application type, the laid-out width
 * becomes the minimum and focus goes to the speed check box. OK is enabled only once loaded and
 * closes the dialog with a true result only when the page's check returns false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
    /// <summary>
    /// 印字調整(セット)ウィンドウ
    /// </summary>
    public partial class SetPrintAdjust : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        /// <summary>
        /// OKボタン押下(コマンド)
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();

        #region === コンストラクタ ===
        /// <summary>
        /// コンストラクタ(新規)
        /// </summary>
        /// <param name="oParam">印字調整データ</param>
        public SetPrintAdjust(Common.Print.Data.PrintAdjustParam oParam)
        {
            InitializeComponent();
            this.Title = GetString("Window.Title");

            // ガイドテキスト設定
            this.ctlContent.GuideText = (oParam.IsTelriviaPrinter) ? GetString("Header.TELRIVIA.GuideText") : GetString("Header.Driver.GuideText");

            // レイアウト名テキスト欄
            this.grdLayoutName.Visibility = System.Windows.Visibility.Collapsed;
            // Emptied as well as collapsed, so a new setting never carries a layout name.
            this.txtLayoutName.Text = string.Empty;

            // データを渡す
            this.DataContext = oParam;
        }
        /// <summary>
        /// コンストラクタ(編集)
        /// </summary>
        /// <param name="sFilePath">対象データ</param>
        /// <param name="oParam">印字調整データ</param>
        public SetPrintAdjust(System.String sFilePath, Common.Print.Data.PrintAdjustParam oParam)
        {
            InitializeComponent();
            this.Title = GetString("Window.Title");

            // ガイドテキスト設定
            this.ctlContent.GuideText = (oParam.IsTelriviaPrinter) ? GetString("Header.TELRIVIA.GuideText") : GetString("Header.Driver.GuideText");

            // レイアウト名テキスト欄
            this.grdLayoutName.Visibility = System.Windows.Visibility.Visible;
            // Only the name part of the path is shown, e.g. C:\work\sample.xml shows sample.xml.
            this.txtLayoutName.Text = System.IO.Path.GetFileName(sFilePath);

            // データを渡す
            this.DataContext = oParam;
        }
        #endregion

        // =========================================================
        // = ハンドラ
        // =========================================================
        #region <<ViewModel用ハンドラ定義>>

        /// <summary>
        /// ウィンドウ 初期表示
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベント データ</param>
        private void ThemedWindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // An application type not listed here leaves HelpId as it was, and that value is what
            // the help button later passes on.
            switch (Manager.App.ApplicationType)
            {
                case Common.App.EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_TestPrint_SetPrintAdjust";
                    break;

                case Common.App.EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_Setting_SetPrintAdjust";
                    break;

                case Common.App.EnumApplicationType.MLPresetMaintenance:
                    this.HelpId = "MLPresetMaintenance_Dialog_Setting_SetPrintAdjust";
                    break;

                case Common.App.EnumApplicationType.MLPresetPrint:
                    this.HelpId = "MLPresetPrint_Dialog_Setting_SetPrintAdjust";
                    break;
            }

            // コンテンツサイズが設定サイズ以下かチェック
            if (this.ActualWidth != 0 && this.MinWidth < this.ActualWidth)
            {
                // Pins the measured width as the minimum so the window cannot shrink below its
                // content; a width of 0, meaning not yet measured, is skipped.
                this.MinWidth = this.ActualWidth;
            }

            // フォーカス移動
            this.ctrlAdjustPage.chkHasSpeed.Focus();
        }

        /// <summary>
        /// OKコマンド　実行ハンドラ
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベント引数</param>
        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 入力チェック
            if (this.ctrlAdjustPage.ShowMessageBox())
            {
                // A true result from the page's check keeps the dialog open with DialogResult
                // unset, so the caller does not receive true yet.
                return;
            }

            // OK処理
            this.DialogResult = true;
            // In a window opened with ShowDialog, setting DialogResult already closes it; true is
            // the value the caller reads back.
            this.Close();
        }

        /// <summary>
        /// OKコマンド　実行可能チェックハンドラ
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベント引数</param>
        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled and turns on only after the Loaded handler has run, so OK cannot be
            // used before help, sizing and focus are set.
            e.CanExecute = false;

            if (this.IsLoaded)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// ヘルプ　ボタン押下ハンドラ
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベント引数</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ヘルプ表示
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // Any exception from showing help goes to the shared handler instead of leaving
                // the click handler.
                this.HandleException(ex, true);
            }
        }
        #endregion
    }
}
