/*
 * Provides license activation and deactivation. Each method packs the product code, install code,
 * name and deactivation key, together with the license server URL from StaticConst, into a request
 * object. It hands that request to the matching transfer object and returns that object's
 * response. IsLicenseLog is passed to every Execute call.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Transfer.License;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// License転送処理
    /// </summary>
    public class LicenseTransfer
    {
        /// <summary>
        /// ライセンスログ出力有無
        /// </summary>
        private bool m_bIsLicenseLog;
        /// <summary>
        /// Read when Activate or Deactivate runs, so a change only affects later calls.
        /// </summary>
        public bool IsLicenseLog
        {
            get { return m_bIsLicenseLog; }
            set { m_bIsLicenseLog = value; }
        }

        /// <summary>
        /// 認証
        /// </summary>
        /// <returns></returns>
        public ActivateResponse Activate(string sProductcd, string sInstallcd, string sName, string sDeactivationkey)
        {
            // リクエスト構造体を作成して、
            ActivateRequest request = new ActivateRequest();
            // The argument order must match SetValues: server URL, product code, install code,
            // name, deactivation key.
            request.SetValues(
                StaticConst.SoftwareLicenseServerURL,
                sProductcd,
                sInstallcd,
                sName,
                sDeactivationkey);

            // リクエストから実行する
            Activate transfer = new Activate();
            // The request is attached with SetRequest before Execute is called on the same
            // transfer object.
            transfer.SetRequest(request);

            return transfer.Execute(m_bIsLicenseLog);
        }

        /// <summary>
        /// 解除
        /// </summary>
        /// <returns></returns>
        public DeactivateResponse Deactivate(string sProductcd, string sInstallcd, string sName, string sDeactivationkey)
        {
            // Deactivation uses the same parameters and server URL as activation; only the
            // request, transfer and response types differ.
            DeactivateRequest request= new DeactivateRequest();
            request.SetValues(
                StaticConst.SoftwareLicenseServerURL,
                sProductcd,
                sInstallcd,
                sName,
                sDeactivationkey);

            // リクエストから実行する
            Deactivate transfer = new Deactivate();
            transfer.SetRequest(request);

            // The logging flag is passed to Execute the same way as in Activate.
            return transfer.Execute(m_bIsLicenseLog);
        }
    }
}
