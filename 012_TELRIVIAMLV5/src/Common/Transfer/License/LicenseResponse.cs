using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.License
{
    /// <summary>
    /// ソフトウェアライセンスサーバーの応答。StatusCode は HTTP ステータス、Message はサーバーのメッセージ。
    /// </summary>
    [JsonObject]
    public class LicenseResponse
    {
        /// <summary>
        /// Excluded from the JSON and filled in separately, so the HTTP status is kept next to the
        /// server's message.
        /// </summary>
        [JsonIgnore]
        public int StatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>ライセンス認証の応答（発行されたライセンスキー）</summary>
    public class ActivateResponse : LicenseResponse
    {
        [JsonProperty("license_key")]
        public string LicenseKey { get; set; }
    }

    /// <summary>ライセンス解除の応答</summary>
    public class DeactivateResponse : LicenseResponse
    {
    }
}
