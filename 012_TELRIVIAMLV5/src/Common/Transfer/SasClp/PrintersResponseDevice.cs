using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// グループに属するプリンター
    /// </summary>
    [JsonObject]
    public class PrintersResponseDevice
    {
        [JsonProperty("clp_device_id")]
        public int clp_device_id { get; set; }

        [JsonProperty("account_name")]
        public string account_name { get; set; }

        [JsonProperty("login_id")]
        public string login_id { get; set; }

        [JsonProperty("device_status")]
        public int device_status { get; set; }

        /// <summary>
        /// Kept as a string and not parsed here, so its format is whatever the server sends.
        /// </summary>
        [JsonProperty("last_login_at")]
        public string last_login_at { get; set; }
    }
}
