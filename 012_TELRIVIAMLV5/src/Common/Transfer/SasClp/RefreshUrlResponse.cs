using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 転送用 URL の再発行結果
    /// </summary>
    [JsonObject]
    public class RefreshUrlResponse : Response
    {
    }
}
