using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.License
{
    /// <summary>
    /// ソフトウェアライセンスサーバーへのリクエスト（認証・解除で共通の項目）。
    /// 接続先 URL はボディには載らない。
    /// </summary>
    [JsonObject]
    public class LicenseRequest
    {
        /// <summary>
        /// Used only to build the URI and kept out of the JSON body.
        /// </summary>
        [JsonIgnore]
        public string ServerUrl { get; set; }

        [JsonProperty("product_code")]
        public string ProductCode { get; set; }

        [JsonProperty("install_code")]
        public string InstallCode { get; set; }

        [JsonProperty("pc_name")]
        public string Name { get; set; }

        /// <summary>
        /// Under Newtonsoft's default settings a null property is still written as JSON null.
        /// </summary>
        [JsonProperty("deactivation_key")]
        public string DeactivationKey { get; set; }

        /// <summary>
        /// Overwrites all five values, including with null.
        /// </summary>
        public void SetValues(string sServerUrl, string sProductcd, string sInstallcd, string sName, string sDeactivationkey)
        {
            this.ServerUrl = sServerUrl;
            this.ProductCode = sProductcd;
            this.InstallCode = sInstallcd;
            this.Name = sName;
            this.DeactivationKey = sDeactivationkey;
        }
    }

    /// <summary>ライセンス認証リクエスト</summary>
    public class ActivateRequest : LicenseRequest
    {
    }

    /// <summary>ライセンス解除リクエスト</summary>
    public class DeactivateRequest : LicenseRequest
    {
    }
}
