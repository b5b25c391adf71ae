using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App
{
    /// <summary>
    /// 発行したインストールコードのキャッシュ（%ProgramData%\TELRIVIA\MLV6\LicenseActivationCache.xml）。
    /// 同じ製品コードで再発行したときに同じインストールコードを使い続けるために保存する。
    /// </summary>
    public static class GeneratedSoftwareKeysCache
    {
        /// <summary>
        /// Shared by all users on the machine: CommonApplicationData resolves to %ProgramData%, so
        /// the cache lives in the TELRIVIA\MLV6 folder under it.
        /// </summary>
        internal static string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6", "LicenseActivationCache.xml");

        public static bool Exists()
        {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>
        /// キャッシュを読み込む。無い、または読めない場合は null。
        /// </summary>
        public static LicenseActivationCache Retrieve()
        {
            // Any failure yields null: a missing, locked or malformed file all count as no cache.
            // Callers can't tell these cases apart.
            try
            {
                if (!Exists())
                {
                    return null;
                }
                // FileShare.Read lets other readers open the file at the same time, but a
                // concurrent Store (FileShare.None) will fail.
                using (FileStream oStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // A root element of another type gives null through "as" rather than an
                    // exception.
                    return new XmlSerializer(typeof(LicenseActivationCache)).Deserialize(oStream) as LicenseActivationCache;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Exceptions are not caught here. An I/O or permission failure reaches the caller, unlike
        /// Retrieve.
        /// </summary>
        public static void Store(LicenseActivationCache oCache)
        {
            // This does nothing if the folder already exists. It is needed on the first Store,
            // because FileStream won't create folders.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // FileMode.Create truncates any existing cache, so the file only ever holds the last
            // stored pair.
            using (FileStream oStream = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                new XmlSerializer(typeof(LicenseActivationCache)).Serialize(oStream, oCache);
            }
        }
    }
}
