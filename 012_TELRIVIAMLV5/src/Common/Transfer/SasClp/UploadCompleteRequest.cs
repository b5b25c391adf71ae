using System.Collections.Generic;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 印刷データのアップロード完了通知
    /// </summary>
    [JsonObject]
    public class UploadCompleteRequest : Request
    {
        [JsonProperty("print_req_id")]
        public int print_req_id { get; set; }

        /// <summary>
        /// Each entry pairs an uploaded file name with its md5_checksum; the list goes out with the
        /// request.
        /// </summary>
        [JsonProperty("file_infos")]
        public List<UploadCompleteResponseFileInfo> file_infos { get; set; }
    }
}
