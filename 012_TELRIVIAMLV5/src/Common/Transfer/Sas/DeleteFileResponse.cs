/*
 * Reply for delete_file; it declares no fields of its own.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class DeleteFileResponse : Response
    {
    }
}
