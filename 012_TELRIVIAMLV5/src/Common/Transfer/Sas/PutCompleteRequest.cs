using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// put_complete のボディ
    /// </summary>
    [JsonObject]
    public class PutCompleteRequest : Request
    {
        /// <summary>
        /// Identifies the file whose upload, begun with put_begin, is being completed.
        /// </summary>
        [JsonProperty("file_id")]
        public string FileId { get; set; }
    }
}
