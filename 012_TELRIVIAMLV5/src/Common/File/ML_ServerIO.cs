/*
 * Lists the files and folders under the Public and Design folders at a SAS connection's address
 * and marks each as cached when the same relative path exists under the local Cache folder in the
 * user's application data. Both remote and cached entries are reduced to relative, forward-slash
 * names and matched with a case-insensitive comparer. A separate method copies a file to a
 * destination path and reports success as a tuple instead of throwing.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Treats paths that differ only in letter case, under the invariant culture, as equal. The
    /// hash uses the same comparer, so equal paths always hash alike.
    /// </summary>
    public class MLFilePathComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj);
        }
    }

    public class ServerFilesIO
    {
        /// <summary>
        /// Returns one entry per file and per subfolder, because EnumerateFileSystemEntries yields
        /// both. The two remote folders and the two local cache folders must exist, or enumeration
        /// throws DirectoryNotFoundException.
        /// </summary>
        public static SasFile[] GetFiles(Common.App.Data.ServerConnectionSettings serverSettings)
        {
            //遠端
            string sRootDirectory = string.Empty;
            // Only SAS settings supply a root; with any other settings the root stays empty.
            if (serverSettings.ConnectionSettings is SASConnectionSettings)
            {
                sRootDirectory = (serverSettings.ConnectionSettings as SASConnectionSettings).Address;
            }

            List<SasFile> oSasFiles = new List<SasFile>();

            //要載入的目錄
            string sPublicDirectory = "Public";
            string sDesignDirectory = "Design";

            //本機
            string sLocalRootDirectory = CommonIO.GetPathWithLongPathPrefix(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"));
            string sLocalCacheDirectory = System.IO.Path.Combine(sLocalRootDirectory, "Cache");

            //本機--正確
            string sLocalCachePublicDirectory = System.IO.Path.Combine(sLocalCacheDirectory, "Public");
            //本機--開發
            string sLocalCacheDesignDirectory = System.IO.Path.Combine(sLocalRootDirectory, "Cache\\Design");

            //遠端的所有的目錄
            var oPublicFiles = System.IO.Directory.EnumerateFileSystemEntries(
                System.IO.Path.Combine(sRootDirectory, sPublicDirectory),
                "*", System.IO.SearchOption.AllDirectories);

            var oDesignFiles = System.IO.Directory.EnumerateFileSystemEntries(
                System.IO.Path.Combine(sRootDirectory, sDesignDirectory),
                "*", System.IO.SearchOption.AllDirectories);

            List<string> oAllFiles = new List<string>();
            oAllFiles.AddRange(oPublicFiles);
            oAllFiles.AddRange(oDesignFiles);

            //把遠端目錄的root路徑移除，剩下的路徑名稱加到清單裏
            List<string> oRemoteAllFiles = new List<string>();
            foreach (var item in oAllFiles)
            {
                //把“遠端目錄的root路徑”移除
                string sName = GetPathWithBaseUrlRemoved(sRootDirectory, item);
                // For a root R, the entry R\Public\a\b.xml becomes \Public\a\b.xml and then
                // /Public/a/b.xml, the form the local names are also reduced to.
                sName = sName.Replace("\\", "/");
                oRemoteAllFiles.Add(sName); //剩下的路徑名稱加到清單裏
            }

            //本機的所有的目錄相關
            var oCachePublicFiles = System.IO.Directory.EnumerateFileSystemEntries(
                sLocalCachePublicDirectory,
                "*", System.IO.SearchOption.AllDirectories);

            var oCacheDesignFiles = System.IO.Directory.EnumerateFileSystemEntries(
                sLocalCacheDesignDirectory,
                "*", System.IO.SearchOption.AllDirectories);

            List<string> oAllCacheFiles = new List<string>();
            oAllCacheFiles.AddRange(oCachePublicFiles);
            oAllCacheFiles.AddRange(oCacheDesignFiles);

            //把本機目錄的“區域目錄的root路徑”移除，剩下的路徑名稱加到清單裏
            List<string> oLocalAllFiles = new List<string>();
            foreach (var item in oAllCacheFiles)
            {
                string sName = GetPathWithBaseUrlRemoved(sLocalCacheDirectory, item);
                sName = sName.Replace("\\", "/");
                oLocalAllFiles.Add(sName);
            }

            MLFilePathComparer oStringComparer = new MLFilePathComparer();
            //建立遠端目錄相關資訊
            foreach (var sName in oRemoteAllFiles)
            {
                //判斷遠端的目錄資訊是否有存在在區域目錄下
                bool bIsCachedFile = false;
                // Contains scans the whole local list for each remote name, so matching costs
                // remote count times local count comparisons. Case is ignored, so /Public/A.xml
                // matches /public/a.xml.
                if(oLocalAllFiles.Contains(sName, oStringComparer))
                {
                    bIsCachedFile = true;
                }
                // For /Public/a/b.xml this gives Directory /Public/a, Name b and FileName b.xml.
                // GetDirectoryName returns backslashes on Windows, hence the second Replace.
                SasFile oSasFile = new SasFile
                {
                    Directory = System.IO.Path.GetDirectoryName(sName).Replace("\\", "/"),
                    FullDirectory = sName,
                    Name = System.IO.Path.GetFileNameWithoutExtension(sName),
                    FileName = System.IO.Path.GetFileName(sName),
                    Cached = bIsCachedFile
                };

                oSasFiles.Add(oSasFile);
            }

            return oSasFiles.ToArray();
        }

        /// <summary>
        /// 傳送檔案到另一個目錄
        /// </summary>
        /// <param name="sourceFileName">左邊本機檔案來源的路徑</param>
        /// <param name="destFileName">右邊本機檔案目的資料夾路徑</param>
        public static (bool,Exception) TransferFileToDestination(string sourceFileName, string destFileName)
        {            
            // Any failure, from opening the source through the copy, is caught and returned with
            // false, so callers must check the tuple.
            Exception exception = null;
            bool isSuccess = false;
            try
            {
                // FileShare.ReadWrite lets the source be read while other handles still have it
                // open for reading or writing.
                using (FileStream srcStream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {//都實現了 IDisposable 接口 ,调用的类被回收时 ,Dispose() 方法就会被強制自動调用 ,強制这些类非托管的资源,会释放掉. 

                    string sMLFileFullPath = destFileName;
                    string sMLFileDir = Path.GetDirectoryName(sMLFileFullPath);

                    //如果沒有資料夾，就建立
                    if (!System.IO.Directory.Exists(sMLFileDir))
                    {
                        System.IO.Directory.CreateDirectory(sMLFileDir);
                    }

                    // FileMode.Create overwrites an existing destination, truncating it before the
                    // copy.
                    using (var dstStream = new FileStream(sMLFileFullPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        srcStream.CopyTo(dstStream);
                        dstStream.Flush();    
                    }  
                }
                isSuccess = true;

            }
            catch (Exception ex)
            {
                exception = ex;
                isSuccess = false;
            }

            return (isSuccess, exception);
        }

        /// <summary>
        /// 取得相對位置
        /// </summary>
        /// <param name="basePath">遠端目錄的root路徑</param>
        /// <param name="fullPath">目錄路徑</param>
        /// <returns>剩下的路徑名稱</returns>
        private static string GetPathWithBaseUrlRemoved(string basePath, string fullPath)
        {
            // Replace removes every occurrence of basePath, not only a leading one, and matches
            // case exactly.
            return fullPath.Replace(basePath, string.Empty);
        }
    }
}
