/*
 * Wraps one shared ServiceController for the Windows service named "TELRIVIA MLV6 MLFileManager".
 * Each method calls Refresh first, because the controller caches its status.
 */
using System;
using System.ServiceProcess;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    public class ServiceManager
    {
        private static readonly ServiceController serviceController = new ServiceController("TELRIVIA MLV6 MLFileManager");

        private const string SERVICE_NAME = "TELRIVIA MLV6 MLFileManager";

        public static ServiceController ServiceController
        {
            get
            {
                return serviceController;
            }
        }

        /// <summary>
        /// Any exception, such as the service not being installed, is reported as not running.
        /// </summary>
        public static bool IsRunning()
        {
            try
            {
                serviceController.Refresh();
                return serviceController.Status == ServiceControllerStatus.Running;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Does not wait for the service to reach Running. ServiceController.Start throws if the
        /// service is already running or cannot be started.
        /// </summary>
        public static void Start()
        {
            serviceController.Refresh();
            serviceController.Start();
        }

        public static void Stop()
        {
            serviceController.Refresh();
            // A service that refuses to stop is left alone without an error.
            if (serviceController.CanStop)
            {
                serviceController.Stop();
                // Blocks with no timeout until the service reports Stopped.
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// Unlike IsRunning, exceptions here are not caught and reach the caller.
        /// </summary>
        public static bool IsStopped()
        {
            serviceController.Refresh();
            return serviceController.Status == ServiceControllerStatus.Stopped;
        }
    }
}
