using System.Collections.Generic;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.SasIot
{
    /// <summary>
    /// Push notice of the SAS server through the IoT hub: the files changed on the server.
    /// </summary>
    [JsonObject]
    public class IOTIF001
    {
        [JsonProperty("notifications")]
        public List<Notification> Notifications { get; set; } = new List<Notification>();

        [JsonObject]
        public class Notification
        {
            [JsonProperty("directory")]
            public string Directory { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("extension")]
            public string Extension { get; set; }

            [JsonProperty("md5")]
            public string MD5Checksum { get; set; }
        }
    }
}
