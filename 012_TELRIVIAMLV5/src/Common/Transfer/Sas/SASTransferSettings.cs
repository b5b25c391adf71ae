using System;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// SAS 通信で使用する設定（接続設定にプロキシ・ソフトウェア名・対象ファイル名を加えたもの）
    /// </summary>
    [Serializable()]
    public class SASTransferSettings : SASConnectionSettings
    {
        /// <summary>
        /// These defaults keep CompanyId and ProxyInfoSettings non-null, so they can be read
        /// without null checks.
        /// </summary>
        public SASTransferSettings()
        {
            this.CompanyId = string.Empty;
            this.ProxyInfoSettings = new ProxyInfoSettings();
            this.SoftwareName = StaticConst.SOFTWARENAME;
        }

        /// <summary>
        /// 保存済みの接続設定とプロキシ設定から作成する
        /// </summary>
        public SASTransferSettings(SASConnectionSettings oConnectionSettings, ProxyInfoSettings oProxyInfoSettings)
            : this()
        {
            // CopyTo does not copy SasFileName or SoftwareName, so both keep the values set by
            // this().
            if (oConnectionSettings != null)
            {
                this.CopyTo(this, oConnectionSettings);
                // The company id sent in authentication comes from the stored SasCompanyId.
                this.CompanyId = oConnectionSettings.SasCompanyId;
            }
            if (oProxyInfoSettings != null)
            {
                // The given proxy object is shared, not copied; only Clone produces an independent
                // copy.
                this.ProxyInfoSettings = oProxyInfoSettings;
            }
        }

        /// <summary>
        /// 企業ID（認証リクエストの company_id）
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// プロキシ設定
        /// </summary>
        public ProxyInfoSettings ProxyInfoSettings { get; set; }

        /// <summary>
        /// 対象ファイル名（get_list の検索条件）
        /// </summary>
        public string SasFileName { get; set; }

        /// <summary>
        /// リクエストヘッダーに載せるソフトウェア名
        /// </summary>
        public string SoftwareName { get; set; }

        public override object Clone()
        {
            SASTransferSettings oReturn = new SASTransferSettings();
            this.CopyTo(oReturn, this);
            oReturn.CompanyId = this.CompanyId;
            // The proxy settings are cloned so that edits to the copy do not reach the original.
            oReturn.ProxyInfoSettings = this.ProxyInfoSettings != null ? this.ProxyInfoSettings.Clone() as ProxyInfoSettings : null;
            oReturn.SasFileName = this.SasFileName;
            oReturn.SoftwareName = this.SoftwareName;
            return oReturn;
        }

        private void CopyTo(SASTransferSettings oTarget, SASConnectionSettings oSource)
        {
            oTarget.Address = oSource.Address;
            oTarget.SasCompanyId = oSource.SasCompanyId;
            oTarget.LoginId = oSource.LoginId;
            oTarget.Password = oSource.Password;
            oTarget.DeviceName = oSource.DeviceName;
            oTarget.DeviceId = oSource.DeviceId;
            oTarget.Passcode = oSource.Passcode;
        }
    }
}
