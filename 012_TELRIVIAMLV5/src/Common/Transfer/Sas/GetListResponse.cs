/*
 * Reply for get_list. It holds the server's count and the matching files under the key data.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [JsonObject]
    public class GetListResponse : Response
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("data")]
        public SasFile[] Files { get; set; }
    }
}
