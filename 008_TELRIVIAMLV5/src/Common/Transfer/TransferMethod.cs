/*
 * Kinds of transfer operation; Unknown comes first, so it is the default value.
 */
namespace TELRIVIA.MLV5.Common.Transfer;

public enum TransferMethod
{
    Unknown,

    List,
    DeleteFile,
    Upload
}
