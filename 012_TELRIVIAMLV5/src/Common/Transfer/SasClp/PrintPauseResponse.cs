using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 一時停止の結果
    /// </summary>
    [JsonObject]
    public class PrintPauseResponse : Response
    {
    }
}
