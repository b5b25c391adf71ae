using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// パスコードの発行依頼（アクセストークン・セッションIDなしで送る）
    /// </summary>
    [JsonObject]
    public class PasscodeRequest : Request
    {
        /// <summary>
        /// The names match the server keys, and ClpApi.Passcode reads them to build the masked log
        /// body.
        /// </summary>
        [JsonProperty("company_id")]
        public string company_id { get; set; }

        [JsonProperty("login_id")]
        public string login_id { get; set; }

        [JsonProperty("password")]
        public string password { get; set; }
    }
}
