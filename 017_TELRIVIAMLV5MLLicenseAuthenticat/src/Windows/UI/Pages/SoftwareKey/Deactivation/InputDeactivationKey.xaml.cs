/*
 * Runs the deactivation page that marks the application as authenticated as soon as it is
 * constructed. It offers a command that opens a license web page for the entered deactivation key.
 * The key comes from the LicenseSettings data context, is normalised and placed into the page's
 * query string. The command is always enabled.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Deactivation {
    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.Authenticate;
    /// <summary>
    /// InputDeactivationKey.xaml の相互作用ロジック
    /// </summary>
    public partial class InputDeactivationKey : WizardUserControl {
        public static RoutedCommand InputDeactivationKeyCommand = new RoutedCommand();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InputDeactivationKey() {
            this.InitializeComponent();

            this.btnFinish_Visibility = System.Windows.Visibility.Visible;//Ver4.0.0.35 ボタンが非表示なのを修正

            // Set in the constructor, so the flag changes as soon as the page is created, before
            // it is shown or loaded.
            App.IsAuthenticated = true;//Issue 5557 登録解除時に再立ち上げ時ライセンス未登録のメッセージが出ないように
        }

        private LicenseSettings MyData {
            get {
                return this.DataContext as LicenseSettings;
            }
        }

        /// <summary>
        /// 解除キーの照会コマンドが実行された際の処理です。
        /// </summary>
        /// <param name="sender"> イベント発行元オブジェクト </param>
        /// <param name="e"> RoutedEventArgs I/F</param>
        private void InputDeactivationKeyCommandExecuted(object sender, ExecutedRoutedEventArgs e) {

            try {
                // A null key becomes an empty query value rather than failing.
                string DeactivationKey = MyData.DeactivationKey;
                if (DeactivationKey == null) {
                    DeactivationKey = string.Empty;
                }

                // Hyphens are removed, so a key typed as "ABCD-EFGH" is sent as "ABCDEFGH".
                DeactivationKey = DeactivationKey.Replace("-", "");

                // Passing a URL to Process.Start opens it with the system's default handler,
                // normally the browser.
                Process.Start(string.Format(@"https://license.example/mlv6_license/Default.aspx?deactivationkey={0}", DeactivationKey));
            }
            catch (Exception ex) {
                // Any exception, including one from a missing data context or a failed launch,
                // goes to HandleException and is not rethrown.
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// 解除キーの照会コマンドが実行可能かどうかを確認するメソッド。
        /// </summary>
        /// <param name="sender"> イベント発行元オブジェクト </param>
        /// <param name="e"> CanExecuteRoutedEventArgのオブジェクト</param>
        private void InputDeactivationKeyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The command is always available, even when no key has been entered.
            e.CanExecute = true;
        }
    }
}
