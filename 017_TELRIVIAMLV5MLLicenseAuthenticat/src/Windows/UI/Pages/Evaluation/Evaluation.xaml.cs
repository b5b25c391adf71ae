/*
 * Confirms that the user wants to start the trial license for the installed edition, using Yes and
 * No buttons. The page is kept out of the page stack. On Next it loads the stored license
 * settings, or uses a new instance when no settings file exists. Evaluation is activated only when
 * no evaluation history is recorded, and the wizard then moves to the result page. Otherwise the
 * page stays where it is.
 */
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.MLLicenseAuthentication.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.Evaluation
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    public partial class Evaluation : WizardUserControl
    {

        #region リソースキー定義
        /// <summary>
        /// このクラスで使用するリソースキーを定義する
        /// </summary>
        private class Const
        {
            public struct ResourceKey
            {
                public struct AttentionText
                {
                    public const string Attention = "Attention.Content";
                }
            };
        };
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Evaluation()
        {
            this.InitializeComponent();
            this.btnYes_Visibility = System.Windows.Visibility.Visible;
            this.btnNo_Visibility = System.Windows.Visibility.Visible;
            this.IsAddPageStack = false;

            // The attention text gets the installed edition name as its format argument.
            this.textBlockAttention.Text = base.GetString(Const.ResourceKey.AttentionText.Attention, App.InstallEditionName);

            this.HelpId = "MLLicenseAuthentication_Window_Main_Evaluation";
        }
        #endregion

        #region Method(public)
        /// <summary>
        /// [次へ]ボタンクリック時に表示するページを返却する(通常は自分自身のインスタンスが入る)
        /// </summary>
        /// <returns>表示するページのインスタンス</returns>
        public override WizardUserControl NextPage()
        {
            WizardUserControl nextPage = null;

            LicenseSettings license = null;
            if (LicenseSettings.Exists())
            {
                // The discarded out value from Load is not used here.
                license = LicenseSettings.Load(out _);
            }
            else
            {
                license = new LicenseSettings();
            }

            // 取得したライセンス情報にEvaluationHistoryの情報があるかチェック
            if (license.EvaluationHistory == null)
            {
                // ない場合は、まだ評価版は体験していないのでアクティベートする
                // 既に正規アクティベートが行われているかどうか
                bool canCreate = license.ActualStatus != Status.Activated;
                // canCreate is false only when the actual status is already Activated; the
                // activation uses the edition derived from App.OperateEdition.
                ActivateSoftwareKeys.ActivateEvaluation(license, canCreate, App.GetEdition(App.OperateEdition));
                nextPage = new AuthenticationResult(App.InstallEditionName);
            }

            // When evaluation history already exists, nothing is activated and returning this
            // keeps the wizard on this page.
            if (nextPage == null)
            {
                nextPage = this;
            }

            return nextPage;
        }

        #endregion

    }
}
