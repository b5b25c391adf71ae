/*
 * Shows the license expiration date in a guide label and lets the user pick, with two radio
 * buttons, which wizard page comes next. The constructor reads the settings once for the label.
 * NextPage reads them again when the second option is chosen, so the edition passed on reflects
 * the settings at the time of the click. The Loaded handler preselects the first option, so
 * normally one choice is checked by the time NextPage runs.
 */
using System.Windows;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey
{
    /// <summary>
    /// ソフトウェアキーの認証方式を選択する画面
    /// </summary>
    public partial class AuthenticationTimed : WizardUserControl
    {
        #region ** コンスト定義 **

        /// <summary>
        /// コンスト定義クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>
                /// 案内文
                /// </summary>
                public struct GuidContent
                {
                    /// <summary>
                    /// 内容
                    /// </summary>
                    public const string Content = "Guide.Content";
                }
            }
        }
        #endregion

        #region ** コンストラクタ **

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationTimed"/> class.
        /// </summary>
        public AuthenticationTimed()
        {
            // InitializeCompont
            InitializeComponent();

            // ボタン制御
            btnBack_Visibility = Visibility.Visible;
            btnNext_Visibility = Visibility.Visible;

            // 案内ラベルの設定
            string nExpitationDaysToString = LoadLicenseSettings().ExpirationDate.ToShortDateString();
            // The expiration date is passed as a format argument to the guide resource and appears
            // in the current culture's short date form.
            guideContent.Content = GetString(Const.ResourceKey.GuidContent.Content, nExpitationDaysToString);

            // ヘルプトピック設定
            HelpId = "MLLicenseAuthentication_Window_Main_Software_AuthenticationTimed";
        }
        #endregion

        #region ** パブリック メソッド **

        /// <summary>
        /// モジュールページで表示する画面を取得します。
        /// </summary>
        /// <returns>
        /// モジュールページ画面
        /// </returns>
        public override WizardUserControl NextPage()
        {
            // Stays null when neither radio button is checked. IsChecked is a nullable bool, so
            // comparing with true treats both false and null as not chosen.
            WizardUserControl oPage = null;
            if (rdoAuthorized.IsChecked == true)
            {
                oPage = new ActivateSoftwareKey();
            }
            else if (rdoUsed.IsChecked == true)
            {
                // The edition is passed as text and read fresh from the settings, not cached from
                // the constructor.
                oPage = new AuthenticationResult(LoadLicenseSettings().Edition.ToString());
            }

            return oPage;
        }
        #endregion

        #region ** イベント ハンドラ **

        /// <summary>
        /// WizardUserControlのLoadedイベント処理
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納している オブジェクト</param>
        private void WizardUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 初期選択を設定
            rdoAuthorized.IsChecked = true;
        }
        #endregion //イベント ハンドラ
    }
}
