using System.ServiceProcess;

namespace TELRIVIA.MLV5.MLFileManagerService
{
    internal static class Program
    {
        /// <summary>
        /// Runs the file manager service (started by the service control manager).
        /// </summary>
        private static void Main()
        {
            ServiceBase.Run(new MainService());
        }
    }
}
