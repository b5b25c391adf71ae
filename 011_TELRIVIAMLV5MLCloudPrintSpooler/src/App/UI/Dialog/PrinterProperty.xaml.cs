/*
 * Shows the property window for one printer. The constructor binds the given parameter object as
 * DataContext, so the XAML bindings and MyData both read from it. It also hides the offline panel
 * when the server connection check succeeds. The close and help buttons pass any exception to the
 * base window's HandleException.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.MLCloudPrintSpooler.App.Data;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;

    public partial class PrinterProperty : MLV5.Controls.ThemedWindowBase
    {
        #region コンストラクタ

        /// <summary>
        /// データバインド用インスタンス
        /// </summary>
        /// <param name="oParam">対象プリンターのパラメーター</param>

        public PrinterProperty(PrinterPropertyParam oParam)
        {
            this.InitializeComponent();

            this.Title = GetString("Window.Title");

            // MyData casts this back with as, so it yields null if the context is ever replaced by
            // an object of another type.
            this.DataContext = oParam;
            this.ShowInTaskbar = true;

            // The check runs once, at construction: grdOffline stays visible when it fails and is
            // not re-checked while the window is open. Hidden keeps the panel's layout space,
            // unlike Collapsed.
            if (Common.MLFileManager.IO.NetworkIO.CanConnectToServer())
            {
                grdOffline.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 対象プリンターのパラメーター
        /// </summary>
        private PrinterPropertyParam MyData
        {
            get
            {
                return this.DataContext as PrinterPropertyParam;
            }
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// 読み込んだ時に走るイベント
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PrinterPropertyParam oParam = this.MyData;
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        #region コントロールイベント

        /// <summary>
        /// 閉じるボタン 選択した時に走るイベント
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        /// <summary>
        /// ヘルプボタン 選択した時に走るイベント
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント引数</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is a member of the base window; Manager.App opens the help for it, and a
                // failure is reported through HandleException instead of escaping the handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        #endregion

        #endregion
    }
}
