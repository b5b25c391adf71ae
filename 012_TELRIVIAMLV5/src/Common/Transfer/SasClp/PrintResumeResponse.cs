using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 再開の結果
    /// </summary>
    [JsonObject]
    public class PrintResumeResponse : Response
    {
    }
}
