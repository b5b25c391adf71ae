using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 送信完了通知の結果
    /// </summary>
    [JsonObject]
    public class PrintRequestCompleteResponse : Response
    {
        /// <summary>
        /// A single name, so the reply can point at only one failing file.
        /// </summary>
        [JsonProperty("error_file_name")]
        public string error_file_name { get; set; }
    }
}
