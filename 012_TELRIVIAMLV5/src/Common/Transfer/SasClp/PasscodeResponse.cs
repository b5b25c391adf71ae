using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// パスコード発行の結果
    /// </summary>
    [JsonObject]
    public class PasscodeResponse : Response
    {
    }
}
