/*
 * JSON body for dl_complete. It sends file_id, request_session_id and status_kind, all as strings.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public partial class DownloadCompleteRequest : Request
    {
        [JsonProperty("file_id")]
        public string FileId { get; set; }

        [JsonProperty("request_session_id")]
        public string RequestSessionId { get; set; }

        [JsonProperty("status_kind")]
        public string StatusKind { get; set; }
    }
}
