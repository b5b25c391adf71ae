/*
 * JSON body for delete_file, naming the file to remove under the key file_id.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class DeleteFileRequest : Request
    {
        [JsonProperty("file_id")]
        public string FileId { get; set; }
    }
}
