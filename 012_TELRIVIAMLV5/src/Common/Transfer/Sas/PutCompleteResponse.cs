using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// put_complete の結果
    /// </summary>
    [JsonObject]
    public class PutCompleteResponse : Response
    {
        /// <summary>
        /// The file id the server reports; status and session id come from the headers.
        /// </summary>
        [JsonProperty("file_id")]
        public string FileId { get; set; }
    }
}
