namespace TELRIVIA.MLV5.Common.MLFileManager
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FileManagerServiceClient : System.ServiceModel.ClientBase<IFileManagerService>, IFileManagerService
    {
        public const string TCP_ENDPOINT_ADDRESS = "net.tcp://localhost:9000/MLFileManagerService";
        public FileManagerServiceClient()
        {
        }


        public FileManagerServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }


        public FileManagerServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }


        public FileManagerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }


        public FileManagerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public static FileManagerServiceClient Create()
        {
            return new FileManagerServiceClient(
                new NetTcpBinding()
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferPoolSize = int.MaxValue,
                    OpenTimeout = System.TimeSpan.FromMinutes(3),
                    SendTimeout = System.TimeSpan.FromMinutes(3)
                }
                , new EndpointAddress(new System.Uri(TCP_ENDPOINT_ADDRESS))
            );
        }
        public System.Nullable<bool> IsAuthenticated()
        {
            return base.Channel.IsAuthenticated();
        }

        public System.Nullable<int> GetEdition()
        {
            return base.Channel.GetEdition();
        }

        public void Sync()
        {
            base.Channel.Sync();
        }

        public void Sync(string path, EnumSyncType syncType)
        {
            base.Channel.Sync(path, syncType);
        }

        public void DeletePendingCache(string itemRelativePath)
        {
            base.Channel.DeletePendingCache(itemRelativePath);
        }

        public Dictionary<string, TELRIVIA.MLV5.Common.Transfer.UI.ViewModel.SasFileViewModel> GetAllFilesFromCache()
        {
            return base.Channel.GetAllFilesFromCache();
        }

        public Dictionary<string, TELRIVIA.MLV5.Common.Transfer.UI.ViewModel.SasFileViewModel> GetAllFilesFromServer()
        {
            return base.Channel.GetAllFilesFromServer();
        }

        public Dictionary<string, TELRIVIA.MLV5.Common.Transfer.UI.ViewModel.SasFileViewModel> GetFilesFromServer(string path)
        {
            return base.Channel.GetFilesFromServer(path);
        }

        public bool DownloadFile(string targetFilePath)
        {
            return base.Channel.DownloadFile(targetFilePath);
        }

        public bool CanConnectToServer()
        {
            return base.Channel.CanConnectToServer();
        }

        public void InitializeFolders()
        {
            base.Channel.InitializeFolders();
        }

        public void InitializeFolders(bool initializeLocalFolders, bool initializeServerFolders)
        {
            base.Channel.InitializeFolders(initializeLocalFolders, initializeServerFolders);
        }

        public bool LocalFoldersInitialized()
        {
            return base.Channel.LocalFoldersInitialized();
        }

        public (bool PublicFolderInitialized, bool DesignFolderInitialized, bool HistoriesFolderInitialized, bool ConfigFolderInitialized) ServerFoldersInitialized()
        {
            return base.Channel.ServerFoldersInitialized();
        }

        public bool UploadFile(string sourceFilePath, string targetFilePath)
        {
            return base.Channel.UploadFile(sourceFilePath, targetFilePath);
        }

        public bool DownloadFile(TELRIVIA.MLV5.Common.Transfer.UI.ViewModel.SasFileViewModel viewModel, string file)
        {
            return base.Channel.DownloadFile(viewModel, file);
        }

        public Dictionary<string, TELRIVIA.MLV5.Common.Transfer.UI.ViewModel.SasFileViewModel> Search(string searchString)
        {
            return base.Channel.Search(searchString);
        }

        public System.Nullable<bool> IsFileOnServerNewer(string cacheFilePath)
        {
            return base.Channel.IsFileOnServerNewer(cacheFilePath);
        }
    }
}
