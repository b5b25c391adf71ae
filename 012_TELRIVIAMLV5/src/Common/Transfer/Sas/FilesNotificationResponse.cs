/*
 * Reply for files_notification; it declares no fields of its own.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [JsonObject]
    public class FilesNotificationResponse : Response
    {
    }
}
