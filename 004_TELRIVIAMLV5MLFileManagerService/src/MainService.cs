using System;
using System.ServiceModel;
using System.ServiceProcess;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.MLFileManagerService.Controllers;

namespace TELRIVIA.MLV5.MLFileManagerService
{
    /// <summary>
    /// The Windows service "TELRIVIA MLV6 MLFileManager": hosts the file manager (SASController) for the programs
    /// at net.tcp://localhost:9000/MLFileManagerService.
    /// </summary>
    public class MainService : ServiceBase
    {
        public const string MainServiceName = "TELRIVIA MLV6 MLFileManager";

        private SASController _controller;
        private ServiceHost _serviceHost;

        public MainService()
        {
            ServiceName = MainServiceName;
        }

        /// <summary>
        /// Creates the controller (user impersonation, settings, licence, folders, first sync), starts the pending-cache
        /// check (refused unless the licence is online) and opens the WCF endpoint.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            _controller = new SASController();
            _controller.InitializeCachePendingFolderCheck();

            _serviceHost = new ServiceHost(_controller, new Uri(FileManagerServiceClient.TCP_ENDPOINT_ADDRESS));
            var behavior = _serviceHost.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            behavior.InstanceContextMode = InstanceContextMode.Single;
            behavior.ConcurrencyMode = ConcurrencyMode.Multiple;
            _serviceHost.AddServiceEndpoint(typeof(IFileManagerService), new NetTcpBinding()
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferPoolSize = int.MaxValue
            }, string.Empty);
            _serviceHost.Open();
        }

        protected override void OnStop()
        {
            _serviceHost?.Close();
            _serviceHost = null;
            _controller?.Dispose();
            _controller = null;
        }
    }
}
