/*
 * Lists sync scopes, Upload, Download or All, passed with a path to IFileManagerService.Sync.
 */
namespace TELRIVIA.MLV5.Common.MLFileManager;

public enum EnumSyncType
{
    Upload,
    Download,
    All,    
}
