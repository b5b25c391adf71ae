/*
 * Asks for a device number and closes with a true dialog result only when something other than
 * whitespace was typed; otherwise it shows a warning and stays open.
 */
using System.Windows;

using DX = DevExpress.Xpf;
using CO = TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog
{
    /// <summary>
    /// [UI]デバイス番号入力ウィンドウを表現するクラスです。
    /// </summary>
    public partial class DeviceNo : CO.ThemedWindowBase
    {
        #region コンストラクタ
        /// <summary>
        /// [UI]デバイス番号入力ウィンドウクラスのインスタンスを初期化します。
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">
        /// 初期表示に必要なファイルを特定できません。
        /// </exception>
        public DeviceNo()
        {
            this.InitializeComponent();

            this.Title = GetString(Const.ResourceKey.Window.Title);
        }
        #endregion

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.tedDeviceNo.Focus();
        }

        private bool Validate(out string sWarning)
        {
            // Null, empty and whitespace-only text such as "   " are rejected; any other text,
            // including text with leading or trailing spaces, passes unchanged.
            if (string.IsNullOrWhiteSpace(this.tedDeviceNo.Text))
            {
                sWarning = GetString(Const.ResourceKey.MessageBoxText.W_NotEntered);
                return false;
            }
            // OK
            sWarning = string.Empty;
            return true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!this.Validate(out string sWarning))
            {
                CO.MessageBoxBase.ShowWarnningLevelMessage(sWarning);
                return;
            }
            // Closes the modal window, making ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
