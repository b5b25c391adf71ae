using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// put_begin の結果。Url にファイル本体を HTTP PUT し、FileId で put_complete を送る。
    /// </summary>
    [JsonObject]
    public class PutBeginResponse : Response
    {
        [JsonProperty("file_id")]
        public string FileId { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
