/*
 * Sync directions taken by the SyncWithPath operation: Upload, Download or All.
 */
namespace TELRIVIA.MLV5.Common.MLFileManager;

#region

#endregion

public enum EnumSyncType
{
    Upload,
    Download,
    All
}
