using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 取り消しの結果
    /// </summary>
    [JsonObject]
    public class PrintCancelResponse : Response
    {
    }
}
