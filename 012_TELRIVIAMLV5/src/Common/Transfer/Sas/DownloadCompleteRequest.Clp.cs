using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// クラウドプリンターの dl_complete（SasClpTransfer.DownloadComplete）で送る項目。
    /// ファイル管理の dl_complete では設定しないので、未設定の時はボディに載せない。
    /// </summary>
    public partial class DownloadCompleteRequest
    {
        /// <summary>
        /// Nullable, so an unset id is left out of the body rather than sent as 0.
        /// </summary>
        [JsonProperty("print_req_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? print_req_id { get; set; }

        [JsonProperty("file_name", NullValueHandling = NullValueHandling.Ignore)]
        public string file_name { get; set; }
    }
}
