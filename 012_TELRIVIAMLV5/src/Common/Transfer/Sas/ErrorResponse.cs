/*
 * Error reply parsed by every operation here when the server answers with a failure status. It
 * holds a message and a map of error details. It carries both DataContract and Json attributes, so
 * either serializer maps its members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [DataContract]
    [JsonObject]
    public class ErrorResponse : Response
    {
        [JsonProperty("error_msg")]
        [DataMember]
        public string ErrorMessage { get; set; }

        [JsonProperty("errors")]
        [DataMember]
        public Dictionary<string, object> Errors { get; set; }
    }
}
