/*
 * Backs the error-handling settings page, whose DataContext is a PrintOperationSettings. When the
 * DataContext changes, a missing ErrorSettings is created. On Loaded, three checkboxes are enabled
 * or disabled by the open file's MLV6 format version, and the same state is passed to Manager.App.
 */
using TELRIVIA.MLV5.Common.Input.Data;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Input.UI.PrintActionPages
{
    /// <summary>
    /// エラー処理設定
    /// </summary>
    public partial class SetErrorPage : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region フィールド
        #endregion

        #region プロパティ

        /// <summary>
        /// 作成データ・印刷設定データ
        /// </summary>
        private PrintOperationSettings MyData
        {
            get { return this.DataContext as PrintOperationSettings; }
        }

        #endregion

        #region 入力値　チェック

        /// <summary>
        /// Matches SetActionPage.ShowMessageBox in signature but has nothing to check, so it always
        /// returns false.
        /// </summary>
        public bool ShowMessageBox()
        {
            return false;
        }

        #endregion

        public SetErrorPage()
        {
            InitializeComponent();
        }

        #region イベント処理

        /// <summary>
        /// コントロールの読み込み完了時に発生するイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null) return;

            // Any exception, such as one from a null MLFile, is caught and ignored, leaving the
            // checkboxes not yet handled in their earlier state.
            try
            {
                //エクセルデータ処理
                if (!Manager.File.MLFile.IsFileVersionAtLeast(3, App.EnumMLFileFormat.MLV6))
                {
                    this.chkIsExcelTableConvert.IsEnabled = false;
                    Manager.App.SetUIComponentDisabled(this.chkIsExcelTableConvert, 3, App.EnumMLFileFormat.MLV6);
                }
                else
                {
                    this.chkIsExcelTableConvert.IsEnabled = true;
                    Manager.App.SetUIComponentEnabled(this.chkIsExcelTableConvert, 3, App.EnumMLFileFormat.MLV6);
                }
                //記号描画
                if (!Manager.File.MLFile.IsFileVersionAtLeast(9, App.EnumMLFileFormat.MLV6))
                {
                    this.chkIsSymbolDrawing.IsEnabled = false;
                    Manager.App.SetUIComponentDisabled(this.chkIsSymbolDrawing, 9, App.EnumMLFileFormat.MLV6);
                    this.chkIsAIDataConvert.IsEnabled = false;
                    Manager.App.SetUIComponentDisabled(this.chkIsAIDataConvert, 9, App.EnumMLFileFormat.MLV6);
                }
                else
                {
                    this.chkIsSymbolDrawing.IsEnabled = true;
                    Manager.App.SetUIComponentEnabled(this.chkIsSymbolDrawing, 9, App.EnumMLFileFormat.MLV6);
                    this.chkIsAIDataConvert.IsEnabled = true;
                    Manager.App.SetUIComponentEnabled(this.chkIsAIDataConvert, 9, App.EnumMLFileFormat.MLV6);
                }
            }
            catch
            {
                // do nothing.
            }
        }

        /// <summary>
        /// データコンテキストの変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null) return;

            if (this.MyData.ErrorSettings == null)
            {
                // Creates default ErrorSettings, so later reads of ErrorSettings through MyData
                // find an object.
                this.MyData.ErrorSettings = new TELRIVIA.MLV5.Common.Input.Data.ErrorSettings();
            }
        }

        #endregion
    }
}
