/*
 * JSON body for files_notification. It sends a forced_update integer flag and the file ids in
 * files as a JSON array of integers.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [JsonObject]
    public class FilesNotificationRequest : Request
    {
        [JsonProperty("forced_update")]
        public int ForcedUpdate { get; set; }

        [JsonProperty("files")]
        public int[] Files { get; set; }
    }
}
