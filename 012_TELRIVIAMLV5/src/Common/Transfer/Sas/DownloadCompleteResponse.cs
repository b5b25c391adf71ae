/*
 * Reply for dl_complete. Here status is a string, unlike the integer status of
 * DownloadBeginResponse. file_size is a long, so sizes above the int limit of about 2 GiB still
 * fit.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class DownloadCompleteResponse : Response
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("file_id")]
        public string FileId { get; set; }

        [JsonProperty("file_size")]
        public long FileSize { get; set; }
    }
}
