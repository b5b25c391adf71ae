/*
 * A WCF service contract for a file manager that works with a local cache and a server. It covers
 * checking authentication and edition, syncing, listing, searching, downloading and uploading
 * files, and initializing local and server folders. File listings come back as dictionaries of
 * string keys to SasFileViewModel entries. Several operations return nullable bool or int, so they
 * can give null as well as a value.
 */
namespace TELRIVIA.MLV5.Common.MLFileManager;

using System.Collections.Generic;
using System.ServiceModel;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;

[ServiceContract]
public interface IFileManagerService
{
    [OperationContract]
    bool? IsAuthenticated();

    [OperationContract]
    int? GetEdition();

    /// <summary>
    /// WCF does not allow two operations with the same name, so each overload has its own Name:
    /// Sync and SyncWithPath.
    /// </summary>
    [OperationContract(Name = "Sync")]
    void Sync();

    [OperationContract(Name = "SyncWithPath")]
    void Sync(string path, EnumSyncType syncType);

    [OperationContract]
    void DeletePendingCache(string itemRelativePath);

    /**
     * files in cache
     */

    [OperationContract]
    Dictionary<string, SasFileViewModel> GetAllFilesFromCache();

    /**
     * files on Server
     */

    [OperationContract]
    Dictionary<string, SasFileViewModel> GetAllFilesFromServer();

    [OperationContract]
    Dictionary<string, SasFileViewModel> GetFilesFromServer(string path);

    [OperationContract]
    bool DownloadFile(string targetFilePath);

    [OperationContract(Name = "DownloadFileWithViewModelAndFile")]
    bool DownloadFile(SasFileViewModel viewModel, string file);

    [OperationContract]
    bool CanConnectToServer();

    [OperationContract(Name = "InitializeFolders")]
    void InitializeFolders();

    [OperationContract(Name = "InitializeFoldersWithOptions")]
    void InitializeFolders(bool initializeLocalFolders, bool initializeServerFolders);

    [OperationContract]
    bool LocalFoldersInitialized();

    [OperationContract]
    (bool localPendingFolderInitialized, bool localCacheFolderInitialized, bool localDownloadFolderInitialized, bool serverFolderInitialized) ServerFoldersInitialized();

    [OperationContract]
    bool UploadFile(string sourceFilePath, string targetFilePath);

    [OperationContract]
    Dictionary<string, SasFileViewModel> Search(string searchString);

    [OperationContract]
    bool? IsFileOnServerNewer(string cacheFilePath);
}
