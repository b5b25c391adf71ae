using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 印刷依頼の終了通知の結果
    /// </summary>
    [JsonObject]
    public class PrintFinishResponse : Response
    {
    }
}
