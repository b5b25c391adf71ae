using TELRIVIA.MLV5.Common.Transfer.Error;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// 認証の呼び出し先: 監視コントローラを渡された画面はそれに、渡されていない画面
    /// （アプリケーションの起動時にManagerBaseが開く画面）はManager.Appに認証させる。
    /// </summary>
    public partial class CheckAuthorizeLicense
    {
        /// <summary>HASP認証を行い、得た編集種別を返す</summary>
        private EnumOperateEdition AuthenticateHASP(out EnumLicenseAuthResult eLicenseAuthResult)
        {
            // Every method here takes the same route: the monitoring controller when one was
            // passed, otherwise Manager.App. Both paths must be kept in step when one changes.
            if (m_oController != null)
            {
                return m_oController.AuthenticateHASP(false, out eLicenseAuthResult);
            }
            // Manager.App gives the edition through OperateEdition rather than a return value. It
            // is read only after authentication has run, so it reflects this result.
            Manager.App.AuthenticateHASP(false, out eLicenseAuthResult);
            return Manager.App.OperateEdition;
        }

        /// <summary>オンライン認証のスレッドID（接頭辞とスレッドID特定文字）</summary>
        private string GetSasThreadID()
        {
            if (m_oController != null)
            {
                // The ID is the prefix followed directly by the thread character, with no
                // separator.
                return m_oController.GetSasThreadIDPrefix() + m_oController.SasThreadIDCharacter;
            }
            return Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;
        }

        /// <summary>オンライン認証を行う</summary>
        private void AuthenticateOnline(string sThreadID, out EnumLicenseAuthResult eLicenseAuthResult, out AuthenticationErrorData oAuthenticationErrorData)
        {
            if (m_oController != null)
            {
                m_oController.AuthenticateOnline(false, sThreadID, out eLicenseAuthResult, out oAuthenticationErrorData);
                return;
            }
            Manager.App.AuthenticateOnline(false, sThreadID, out eLicenseAuthResult, out oAuthenticationErrorData);
        }

        /// <summary>稼働エディションを設定する</summary>
        private void SetOperationEdition(EnumOperateEdition eOperateEdition)
        {
            if (m_oController != null)
            {
                m_oController.SetOperationEdition(eOperateEdition);
                return;
            }
            Manager.App.SetOperateEdition(eOperateEdition);
        }

        /// <summary>HASP認証で起動するかを設定する</summary>
        private void SetIsStartHASP(bool bStartHASP)
        {
            if (m_oController != null)
            {
                m_oController.SetIsStartHASP(bStartHASP);
                return;
            }
            Manager.App.IsStartHASP = bStartHASP;
        }

        /// <summary>オフラインで起動するかを設定する</summary>
        private void SetIsStartOffline(bool bStartOffline)
        {
            if (m_oController != null)
            {
                m_oController.SetIsStartOffline(bStartOffline);
                return;
            }
            Manager.App.SetIsStartOffline(bStartOffline);
        }
    }
}
