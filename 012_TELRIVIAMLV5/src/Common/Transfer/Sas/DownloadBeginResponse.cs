/*
 * Reply for dl_begin with an integer status and a URL string. Absent keys leave Status at 0 and
 * Url null.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class DownloadBeginResponse : Response
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
