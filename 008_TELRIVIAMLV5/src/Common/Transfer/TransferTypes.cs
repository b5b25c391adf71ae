/*
 * Transfer directions with explicit values: Download is 0 and Upload is 1.
 */
namespace TELRIVIA.MLV5.Common.Transfer;

public enum TransferTypes
{
    Download = 0x0,
    Upload = 0x1
}
