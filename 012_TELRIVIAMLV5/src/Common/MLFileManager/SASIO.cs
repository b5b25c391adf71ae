/*
 * Finds the local cache folders for a SAS server and asks the file manager service to sync an
 * item. The Public and Design paths reload the maintenance settings on every read to find the home
 * folder under the cache root.
 */
using System;
using System.IO;
using TELRIVIA.MLV5.Common.File;
using Environment = System.Environment;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    public class SasIO
    {
        public static string RootPath
        {
            get
            {
                // This is the same location as CommonIO.CacheRootPath:
                // ApplicationData\TELRIVIA\MLV6\Cache.
                return CommonIO.GetPathWithLongPathPrefix(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"), "Cache"));
            }
        }

        public static string PublicFolderPath
        {
            get
            {
                string homeFolder;
                try
                {
					homeFolder = TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings.Load().ServerSettings.HomeFolder;
                }
                catch
                {
                    // If the settings cannot be loaded, Path.Combine skips the empty home folder,
                    // giving RootPath\Public instead of RootPath\<home>\Public.
                    homeFolder = string.Empty;
                }
                return Path.Combine(RootPath, homeFolder, "Public");
            }
        }

        public static string DesignFolderPath
        {
            get
            {
                string homeFolder;
                try
                {
	                homeFolder = TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings.Load().ServerSettings.HomeFolder;
				}
                catch
                {
                    homeFolder = string.Empty;
                }
                return Path.Combine(RootPath, homeFolder, "Design");
            }
        }

        public static void SyncItem(string itemPath, EnumSyncType syncType)
        {
		    var service = FileManagerServiceClient.Create();
		    try
		    {
			    service.Open();
			    service.Sync(itemPath, syncType);
		    }
		    finally
		    {
			    // A faulted channel is not closed, because Close would throw on it; any other
			    // channel is closed even when Sync throws.
			    if (service != null && service.State != System.ServiceModel.CommunicationState.Faulted)
			    {
				    service.Close();
			    }
		    }
		}
    }
}
