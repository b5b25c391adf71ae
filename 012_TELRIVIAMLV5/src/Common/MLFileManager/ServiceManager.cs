/*
 * Controls and queries the file manager Windows service through one shared ServiceController. Each
 * method refreshes the controller before reading its status, because the controller keeps the
 * status from its last refresh.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    public class ServiceManager
    {
        private const string SERVICE_NAME = "TELRIVIA MLV6 MLFileManager";
        private static readonly ServiceController serviceController = new ServiceController(SERVICE_NAME);

        public static ServiceController ServiceController
        {
            get
            {
                return serviceController;
            }
        }

        public static bool IsRunning()
        {
            try
            {
                serviceController.Refresh();
                return serviceController.Status == ServiceControllerStatus.Running;
            }
            catch (Exception)
            {
                // Any error while reading the status, such as the service not being installed, is
                // reported as not running.
                return false;
            }
        }

        public static void Start()
        {
            serviceController.Refresh();
            // Start returns once the request is sent; it does not wait for the service to reach
            // Running.
            serviceController.Start();
        }

        public static void Stop()
        {
            serviceController.Refresh();
            // Stop is requested only when the service accepts it, and WaitForStatus then blocks
            // with no timeout until the service reports Stopped.
            if (serviceController.CanStop)
            {
                serviceController.Stop();
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
            }
        }

        public static bool IsStopped()
        {
            // A service that is not installed yet (its registration batch has not run) counts as
            // stopped.
            if (!ServiceController.GetServices().Any(oService => oService.ServiceName == SERVICE_NAME))
            {
                return true;
            }
            serviceController.Refresh();
            return serviceController.Status == ServiceControllerStatus.Stopped;
        }
    }
}
