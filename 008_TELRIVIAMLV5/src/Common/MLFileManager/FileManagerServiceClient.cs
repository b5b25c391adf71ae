using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;
using static TELRIVIA.MLV5.Common.App.MultilingualModule;
namespace TELRIVIA.MLV5.Common.MLFileManager
{
    /// <summary>
    /// Note: Generated code may require at least .NET Framework 4.5 or .NET Core/Standard 2.0.
    /// </summary>
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class FileManagerServiceClient : System.ServiceModel.ClientBase<TELRIVIA.MLV5.Common.MLFileManager.IFileManagerService>, TELRIVIA.MLV5.Common.MLFileManager.IFileManagerService
    {
        public const string TCP_ENDPOINT_ADDRESS = "net.tcp://localhost:9000/MLFileManagerService";

        public FileManagerServiceClient()
        { }
        
        public FileManagerServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        { }
        
        public FileManagerServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        { }
        
        public FileManagerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        { }
        
        public FileManagerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        { }

        public static FileManagerServiceClient Create()
        {
            var netTcpBinding = new NetTcpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferPoolSize = int.MaxValue,
                OpenTimeout = TimeSpan.FromMinutes(3),
                SendTimeout = TimeSpan.FromMinutes(3)
            };

            var endpoint = new EndpointAddress(new Uri(TCP_ENDPOINT_ADDRESS));

            var client = new FileManagerServiceClient(netTcpBinding, endpoint);

            return client;
        }

        public bool? IsAuthenticated()
        {
            return base.Channel.IsAuthenticated();
        }
        
        public int? GetEdition()
        {
            return base.Channel.GetEdition();
        }

        public void Sync()
        {
            base.Channel.Sync();
        }

        public void Sync(string path, TELRIVIA.MLV5.Common.MLFileManager.EnumSyncType syncType)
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

        public (bool, bool, bool, bool) ServerFoldersInitialized()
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

        public bool? IsFileOnServerNewer(string cacheFilePath)
        {
            return base.Channel.IsFileOnServerNewer(cacheFilePath);
        }
    }
}
