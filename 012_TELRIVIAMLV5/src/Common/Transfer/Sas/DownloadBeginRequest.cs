/*
 * JSON body for dl_begin. It sends the file to fetch as file_id and a create_url value, both as
 * strings.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class DownloadBeginRequest : Request
    {
        [JsonProperty("file_id")]
        public string FileId { get; set; }

        [JsonProperty("create_url")]
        public string CreateUrl { get; set; }
    }
}
