/*
 * Keeps the time of the last service sync in an XML file in the user's application data folder.
 * Load and Exists use the default path when given a blank path. When no file exists, Load returns
 * a new empty log, so callers can read it, set LastSynced and call Save without a separate
 * first-run check.
 */
using System;
using System.IO;
using TELRIVIA.MLV5.Common.File;
using Environment = System.Environment;

namespace TELRIVIA.MLV5.Common.MLFileManager.Data
{
    using File = System.IO.File;

    public class ServiceSyncLog
    {
        #region === Static fields ===
		/// <summary>
		/// Resolves to the MLFileManager.Service.SyncLog.xml file under
		/// ApplicationData\TELRIVIA\MLV6, which every method here uses by default.
		/// </summary>
		private static string FilePath
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "TELRIVIA\\MLV6"), "MLFileManager.Service.SyncLog.xml");
            }
        }
        #endregion

        #region === Properties ===
        public DateTime? LastSynced { get; set; }
        #endregion

        #region === Serilization methods ===
        public static bool Exists(string filePath)
        {
			if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = FilePath;
            }
            return File.Exists(filePath);
        }

        public static ServiceSyncLog Load(string filePath = null)
        {
			if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = FilePath;
            }
            ServiceSyncLog data;
            if (Exists(filePath))
            {
                using (var fsr = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var serializer = new XmlCorrectingDeserializer(typeof(ServiceSyncLog));
                    // Because of the as-cast, Load returns null if the deserializer yields
                    // anything other than a ServiceSyncLog.
                    data = serializer.Deserialize(fsr) as ServiceSyncLog;
                }
            }
            else
            {
                return new ServiceSyncLog();
            }
            return data;
        }

        public void Save(string filePath = null)
        {
			if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = FilePath;
            }
            // FileMode.Create overwrites any existing log rather than appending to it.
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                string errorMessage;
                // A non-OK result becomes an IOException carrying the library's message, and the
                // finally block still closes the stream.
                if (Library.SaveFile(fs, this, out errorMessage) != EnumSaveResult.OK)
                {
                    throw new IOException(errorMessage);
                }
            }
            finally
            {
                if (fs != null)
                    Library.CloseMLFile(fs);
            }
        }
    #endregion
}
}
