using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    /// <summary>
    /// Keeps local cache files in sync with server storage through empty sibling flag files. For
    /// example, "a.mllay.upload" next to "a.mllay" marks that file for upload.
    /// </summary>
    public static class CommonIO
    {
        public const string UPLOAD_EXTENSION = ".upload";
        public const string DELETE_EXTENSION = ".delete";
        public const string BACKUP_FILE_EXTENSION = ".bak";
        public const string DOWNLOAD_FILE_EXTENSION = ".download";      
        public const string RELATEDFILES_EXTENSION = ".relatedfiles";
        public const string WORKDIR_EXTENSION = ".workdir";
        public const string WORKFILE_EXTENSION = ".workfile";
        public const string DATAFOLDER_EXTENSION = ".data";
        public const string DUMMY_FILE = "dummy.file";
        public const string SCHEME = "ml-file-manager:///";
        /// <summary>
        /// Used both for name checks and for whole path length checks.
        /// </summary>
        private const int MAX_NAME_LENGTH = 255;
        
        public static string BaseRootPath
        {
            // %ROAMING%\TELRIVIA\MLV6
            get
            {
                // This resolves to %APPDATA%\TELRIVIA\MLV6, the base of the Cache and CachePending
                // folders.
                return CommonIO.GetPathWithLongPathPrefix(Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6"));
            }
        }

        // Section of directories in '%ROAMING%\TELRIVIA\MLV6'        
        public static string CacheRootPath
        {
            // Main MLFileManager Working Directory.
            // %ROAMING%\TELRIVIA\MLV6\Cache
            get { return CommonIO.GetPathWithLongPathPrefix(Path.Combine(CommonIO.BaseRootPath, @"Cache")); }
        }
        /// <summary>
        /// A sibling of Cache under the base root, not a folder inside Cache.
        /// </summary>
        public static string CachePendingPath
        {
            // TELRIVIA.MLV5.Common.File.ServerFileHelper.DownloadSyncingRequiredFilesFromServer
            // %ROAMING%\TELRIVIA\MLV6\CachePending
            get { return CommonIO.GetPathWithLongPathPrefix(Path.Combine(CommonIO.BaseRootPath, @"CachePending")); }
        }
        
        // Relative paths syntax. To indicate that it is path starting from Cache or User folder (constructing filepath from ServerPath)
        public static string CacheFolderName { get { return @"Cache"; } }
        /// <summary>
        /// Server relative paths that start with this name are mapped to the Cache folder by
        /// GetFullPath.
        /// </summary>
        public static string HomeFolderName { get { return @"Home"; } }

        // utilities.

        public static bool IsFileBackupFile(string targetFileFullPathWithExtension)
        {
            // Warning : Alias not checked in this function.
            return Path.GetExtension(targetFileFullPathWithExtension).StartsWith(CommonIO.BACKUP_FILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A plain suffix test on the string; the directory does not have to exist.
        /// </summary>
        public static bool IsDataFolder(string targetFolderFullPath)
        {
            return targetFolderFullPath.EndsWith(CommonIO.DATAFOLDER_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }
        
        /// <summary>
        /// File to Upload to server.
        /// </summary>
        /// <param name="targetFileFullPathWithExtension"></param>
        public static void MarkFileForUpload(string targetFileFullPathWithExtension)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            // The flag file name is the full file name plus ".upload", so "x.png" becomes
            // "x.png.upload".
            string newFilePath = targetFileFullPathWithExtension + CommonIO.UPLOAD_EXTENSION;

            // Throws when the flag path plus a 20 character margin reaches 255 characters, rather
            // than creating a flag file that could not be renamed later.
            if (CommonIO.IsPathTooLongIncludingBuffer(newFilePath))
            {
                throw new PathTooLongException();
            }

            // File.Create truncates a flag that already exists, so marking twice leaves one empty
            // flag.
            System.IO.File.Create(newFilePath).Dispose();
        }

        public static void MarkFileForDownload(string targetFileFullPathWithExtension)
        {
            // filepath is fullpath (in CacheRootPath) (client)

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            // Unlike upload marking, there is no length check here, so a long path fails inside
            // File.Create instead.
            System.IO.File.Create(targetFileFullPathWithExtension + CommonIO.DOWNLOAD_FILE_EXTENSION).Dispose();
        }

        public static bool IsFileMarkedForUpload(string targetFileFullPathWithExtension)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            string newFilePath = targetFileFullPathWithExtension + CommonIO.UPLOAD_EXTENSION;

            if (CommonIO.IsPathTooLongIncludingBuffer(newFilePath))
            {
                throw new PathTooLongException();
            }

            return System.IO.File.Exists(newFilePath);
        }

        public static bool IsMarkedForUploadFlagFile(string targetFileFullPathWithExtension)
        {
            // Compared case-sensitively, unlike the download and work file checks.
            return Path.GetExtension(targetFileFullPathWithExtension) == CommonIO.UPLOAD_EXTENSION;                       
        }

        /// <summary>
        /// Marked for server to delete this file. Called when Rename,Delete.
        /// </summary>
        /// <param name="targetFileFullPathWithExtension"></param>
        public static void MarkFileForDeletion(string targetFileFullPathWithExtension)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            // Leaves the data file in place; only the flag records the pending server delete.
            // There is no length check here.
            System.IO.File.Create(targetFileFullPathWithExtension + CommonIO.DELETE_EXTENSION).Dispose();
        }

        public static bool IsFileMarkedForDeletion(string targetFileFullPathWithExtension)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            
            return System.IO.File.Exists(targetFileFullPathWithExtension + CommonIO.DELETE_EXTENSION);
        }

        public static bool IsMarkedForDeletionFlagFile(string targetFileFullPathWithExtension)
        {
            return Path.GetExtension(targetFileFullPathWithExtension) == CommonIO.DELETE_EXTENSION;
        }
        
        /// <summary>
        /// Looks at the path's own extension and not at a sibling flag file, so it is true only
        /// when the path is itself a ".download" file.
        /// </summary>
        public static bool IsFileMarkedForDownload(string targetFileFullPathWithExtension)
        {
            if (string.IsNullOrWhiteSpace(targetFileFullPathWithExtension)) return false;

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            
            return string.Equals(Path.GetExtension(targetFileFullPathWithExtension), CommonIO.DOWNLOAD_FILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsMarkedForDownloadFlagFile(string targetFileFullPathWithExtension)
        {
            return string.Equals(Path.GetExtension(targetFileFullPathWithExtension), CommonIO.DOWNLOAD_FILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// If user recreate a folder named 'Label1' in ProductSeriesProject, dummy file will be added.
        /// Ex) ProductSeriesProject/Label1/dummy.file
        /// </summary>
        /// <param name="targetFileFullPathWithExtension"></param>
        /// <returns></returns>
        public static bool IsFileDummyFile(string targetFileFullPathWithExtension)
        {
            if (string.IsNullOrWhiteSpace(targetFileFullPathWithExtension)) return false;

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            return string.Equals(Path.GetFileName(targetFileFullPathWithExtension), CommonIO.DUMMY_FILE, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Upload, delete and download are checked through sibling flags, and download also through
        /// the path's own extension. The upload check can throw PathTooLongException.
        /// </summary>
        public static bool IsFileRequireSyncing(string targetFileFullPathWithExtension)
        {
            return CommonIO.IsFileMarkedForUpload(targetFileFullPathWithExtension)
                    || CommonIO.IsFileMarkedForDeletion(targetFileFullPathWithExtension)
                    || CommonIO.IsFileMarkedForDownload(targetFileFullPathWithExtension)
                    || System.IO.File.Exists(CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension) + CommonIO.DOWNLOAD_FILE_EXTENSION);
        }

        public static bool IsFileRelatedFilesFile(string targetFileFullPathWithExtension)
        {
            // Compared case-sensitively.
            return System.IO.Path.GetExtension(targetFileFullPathWithExtension) == CommonIO.RELATEDFILES_EXTENSION;
        }

        /// <summary>
        /// Null or whitespace input throws instead of returning false. Both the newer names ending
        /// in "x" and the older ones count, along with common image types, all compared without
        /// regard to case.
        /// </summary>
        public static bool IsFileMLFile(string targetFileFullPathWithExtension)
        {
            if (string.IsNullOrWhiteSpace(targetFileFullPathWithExtension))
                throw new ArgumentNullException("targetFileFullPathWithExtension");

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            string extension = System.IO.Path.GetExtension(targetFileFullPathWithExtension);
            string[] fileExtensions = new string[] { ".mllayx", ".mlhtlx", ".mlglex", ".mltblx", 
                                                     ".mlchkx", ".mldenx", ".mlpslx", ".mlpsfx", 
                                                     ".mllay", ".mlgle", ".mltbl", 
                                                     ".mlchk", ".mlden", ".mlpsl", ".mlpsf",
                                                     ".bmp", ".gif", ".jpg", ".jpeg", ".jpe", ".jfif", ".png", ".tif", ".tiff", ".wmf", ".emf"
                                                   };
            
            return fileExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase);
        }

        public static bool IsFileMarkedAsWorkFile(string targetFileFullPathWithExtension)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileFullPathWithExtension = CommonIO.GetPathWithLongPathPrefix(targetFileFullPathWithExtension);

            return System.IO.File.Exists(targetFileFullPathWithExtension + CommonIO.WORKFILE_EXTENSION);
        }

        public static bool IsFileWorkFile(string targetFileFullPathWithExtension)
        {
            return string.Equals(Path.GetExtension(targetFileFullPathWithExtension), CommonIO.WORKFILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns an empty string for a blank or missing file. Otherwise the result is 32
        /// lowercase hex characters with no dashes. FileShare.ReadWrite lets the hash run while
        /// another process has the file open for writing.
        /// </summary>
        public static string CalculateFileMD5Hash(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename)) return string.Empty;
            
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            filename = CommonIO.GetPathWithLongPathPrefix(filename);

            if (!System.IO.File.Exists(filename)) return string.Empty; 

            using (MD5 md5 = MD5.Create())
            {

                using (var stream = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var hash = md5.ComputeHash(stream);
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
               
            }
        }

        /// <summary>
        /// This file copy function uses sourceFileName(specified as fullpath) and destFileName(specified as fullpath).
        /// This method will be called in ML functions responsible for sync with cloud storage.
        ///     ServerFileHelper.DownloadSyncingRequiredFilesFromServer <br></br>
        ///     ServerFileHelper.UploadSyncingRequiredFilesToServer <br></br>
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        /// <returns></returns>
        public static (bool, Exception) TransferFileToDestination(string sourceFileName, string destFileName)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            sourceFileName = CommonIO.GetPathWithLongPathPrefix(sourceFileName);
            destFileName = CommonIO.GetPathWithLongPathPrefix(destFileName);

            // The success flag and exception are returned and not thrown, so callers have to check
            // the tuple themselves; CopyFile throws when it reports failure.
            return ServerFilesIO.TransferFileToDestination(sourceFileName, destFileName);
        }

        /// <summary>
        /// This file copy function uses sourceFileName(specified as fullpath) and destFileName(specified as fullpath).
        /// Called when items are dragged and dropped or edit folder name
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        public static void MoveFile(string sourceFileName, string destFileName, bool isFileMarkedForDeletion = true)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            sourceFileName = CommonIO.GetPathWithLongPathPrefix(sourceFileName);
            destFileName = CommonIO.GetPathWithLongPathPrefix(destFileName);

            // Passes true as markFileForUpload, so the destination is always flagged for upload.
            CommonIO.CopyFile(sourceFileName, destFileName, true);
            
            // When this is true, the source is flagged for server deletion instead of being
            // removed locally, so the local source file stays.
            if (isFileMarkedForDeletion)
            {
                CommonIO.MarkFileForDeletion(sourceFileName);
            }
        }

        /// <summary>
        /// This file copy function uses sourceFileName(specified as fullpath) and destFileName(specified as fullpath).
        /// Used all over MLFileManager for file management.
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        public static void CopyFile(string sourceFileName, string destFileName, bool markFileForUpload = true)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            sourceFileName = CommonIO.GetPathWithLongPathPrefix(sourceFileName);
            destFileName = CommonIO.GetPathWithLongPathPrefix(destFileName);

            // A failed transfer throws, so the upload mark below is set only after a successful one.
            var transferResult = CommonIO.TransferFileToDestination(sourceFileName, destFileName);
            if (!transferResult.Item1)
            {
                throw new IOException("Transfer failed.", transferResult.Item2);
            }

            if (markFileForUpload)
            {
                CommonIO.MarkFileForUpload(destFileName);
            }
        }

        /// <summary>
        /// This file copy function uses sourceFileName(specified as fullpath) and destFileName(specified as fullpath).
        /// No papular function.
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        public static void ReplaceFile(string sourceFileName, string destFileName, bool createBackup = false)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            sourceFileName = CommonIO.GetPathWithLongPathPrefix(sourceFileName);
            destFileName = CommonIO.GetPathWithLongPathPrefix(destFileName);

            // The backup is the destination path plus BACKUP_FILE_EXTENSION.
            string backupFile = destFileName + CommonIO.BACKUP_FILE_EXTENSION;
            
            if (createBackup && System.IO.File.Exists(destFileName))
            {
                // Passes false so the destination is not flagged for deletion, but the backup copy
                // is flagged for upload through CopyFile.
                MoveFile(destFileName, backupFile, false);
            }

            MoveFile(sourceFileName, destFileName, true);
        }

        public static void CreateEmptyFile(string targetFileWithFullPath)
        {
            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            targetFileWithFullPath = CommonIO.GetPathWithLongPathPrefix(targetFileWithFullPath);

            // GetDirectoryName returns null for a root path, and Directory.Exists(null) is false,
            // so CreateDirectory would then throw.
            string directory = Path.GetDirectoryName(targetFileWithFullPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            System.IO.File.Create(targetFileWithFullPath).Dispose();
        }

        public static void PopulateEmptyFolder(string newFolderPath)
        {
            if (string.IsNullOrWhiteSpace(newFolderPath))
                throw new ArgumentNullException();

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            newFolderPath = CommonIO.GetPathWithLongPathPrefix(newFolderPath);

            // Server storage may not keep empty folders, so a dummy file flagged for upload lets
            // the folder exist on the server.
            string dummyFilePath = Path.Combine(newFolderPath, CommonIO.DUMMY_FILE);

            // Checked before any directory is created, so a path that is too long leaves nothing
            // behind on disk.
            if (CommonIO.IsPathTooLongIncludingBuffer(dummyFilePath))
            {
                throw new PathTooLongException();
            }

            if (!Directory.Exists(newFolderPath))
            {
                Directory.CreateDirectory(newFolderPath);
            }

            // An existing dummy file is not flagged again.
            if (!System.IO.File.Exists(dummyFilePath))
            {
                System.IO.File.Create(dummyFilePath).Dispose();
                CommonIO.MarkFileForUpload(dummyFilePath);
            }
        }

        /// <summary>
        /// Specified path(fullpath) should be pointed file.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFile(string path)
        {
            try
            {
                // To check whether filepath already has long-path prefix. If not present, addded this prefix.
                path = CommonIO.GetPathWithLongPathPrefix(path);

                FileAttributes attr = System.IO.File.GetAttributes(path);
                // An existing path counts as a file unless it has the Directory attribute.
                return !((attr & FileAttributes.Directory) == FileAttributes.Directory);
                
            }
            catch (Exception ex)
            {
                if (ex is FileNotFoundException || ex is DirectoryNotFoundException)
                {
                    // For a path that does not exist, guess from its text: any extension means a
                    // file. So "Label1" gives false and "a.png" gives true.
                    return !string.IsNullOrWhiteSpace(Path.GetExtension(path));
                }

                return false;
            }
        }

        /// <summary>
        /// Return Absolute filepath 
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public static string GetFullPath(string relativePath)
        {
            if (string.IsNullOrWhiteSpace(relativePath)) return string.Empty;
            
            string basePath = CacheRootPath;
            char slash = '\\';

            // "Cache\x" resolves under the base root, so the Cache segment from the relative path
            // is kept.
            if (relativePath.StartsWith(CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                // For universality. 
                // This functions works in the way that any absolute path in server having paths that start with @"Cache" will work in server.
                // Same results are derived from MLFileManager.GetLocalPathFromServerPath

                basePath = BaseRootPath;
            }
            else if (relativePath.StartsWith(HomeFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Cover the case of Public,Design Folder                
                string[] strParts = relativePath.Split(slash);
                
                // Swaps the leading "Home" segment for "Cache", so "Home\Public\a" becomes
                // <base>\Cache\Public\a.
                List<string> targetParts = new List<string>() { CacheFolderName };

                for (int n = 1; n < strParts.Length; n++)
                    targetParts.Add(strParts[n]);

                basePath = BaseRootPath;
                relativePath = string.Join(slash.ToString(), targetParts);
            }

            // Any other relative path goes under CacheRootPath, and leading backslashes are
            // removed first so Path.Combine does not treat it as rooted.
            return Path.Combine(basePath, relativePath.TrimStart(slash));
        }

        /// <summary>
        /// Return Relative filepath 
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="fromPath"></param>
        /// <returns></returns>
        public static string GetRelativePath(string fullPath, string fromPath = null)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentNullException(nameof(fullPath));

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            fullPath = CommonIO.GetPathWithLongPathPrefix(fullPath);

            if (string.IsNullOrWhiteSpace(fromPath))
            {
                fromPath = CacheRootPath;
            }

            if (!string.IsNullOrWhiteSpace(fromPath))
            {
                // To check whether filepath already has long-path prefix. If not present, addded this prefix.
                fromPath = CommonIO.GetPathWithLongPathPrefix(fromPath);
            }

            // Replace removes every occurrence of fromPath, not only a prefix, and it is
            // case-sensitive. A path outside fromPath comes back unchanged, apart from trimmed
            // leading backslashes.
            return fullPath.Replace(fromPath, string.Empty).TrimStart('\\');
        }
        
        public static bool IsServerPath(string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentNullException();

            return fullPath.StartsWith(CommonIO.SCHEME, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string GetServerPath(string localPath)
        {
            if (string.IsNullOrWhiteSpace(localPath))
                throw new ArgumentNullException();

            string rPath = CommonIO.GetRelativePath(localPath).Replace('\\', '/');

            return CommonIO.SCHEME + rPath;
        }

        public static string GetLocalPathFromServerPath(string serverPath)
        {
            if (string.IsNullOrWhiteSpace(serverPath))
                throw new ArgumentNullException();
            if (!serverPath.StartsWith(CommonIO.SCHEME, StringComparison.InvariantCultureIgnoreCase))
                throw new ArgumentException();

            // Replace removes every occurrence of the scheme and matches case exactly, even though
            // the StartsWith check above ignores case.
            return CommonIO.GetFullPath(serverPath.Replace(CommonIO.SCHEME, string.Empty).Replace('/', '\\'));
        }

        //lock file exclusion
        public static bool IsFileLocked(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (!file.Exists) return false;

            FileStream stream = null;

            try
            {
                // Asking for exclusive access fails with IOException if another handle is open,
                // and that is taken as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        public static bool IsDirectoryLocked(DirectoryInfo directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!directory.Exists)
            {
                // A missing directory throws, while a missing file in IsFileLocked returns false.
                throw new InvalidOperationException();
            }

            try
            {
                return directory.EnumerateFiles("*", SearchOption.AllDirectories).Any(f => IsFileLocked(f));
            }
            catch (Exception)
            {
                // Any error while enumerating, such as denied access, is reported as not locked.
                return false;
            }
        }

        /// <summary>
        /// This function will be called when Home Directory is shifted.
        /// </summary>
        public static void ClearCacheRootAndCachePendingFolder()
        {
            #region ROAMING\TELRIVIA\MLV6\Cache folder deletion.
            // ROAMING\TELRIVIA\MLV6\Cache folder deletion.
            if (Directory.Exists(CacheRootPath))
            {
                try
                {
                    DirectoryInfo directory = new DirectoryInfo(CacheRootPath);
                    // Deletes and then recreates the folder, so it exists again but empty. Errors
                    // are swallowed, so part of the contents may be left.
                    directory.Delete(true);

                    directory.Create();
                }
                catch
                { }
            }
            #endregion            

            #region ROAMING\TELRIVIA\MLV6\CachePending folder deletion.
            // ROAMING\TELRIVIA\MLV6\CachePending folder deletion.
            if (Directory.Exists(CachePendingPath))
            {
                try
                {
                    DirectoryInfo cachePendingDirectory = new DirectoryInfo(CachePendingPath);
                    cachePendingDirectory.Delete(true);

                    cachePendingDirectory.Create();
                }
                catch
                { }
            }
            #endregion
        }

        public static bool IsItemInServer(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath)) return false;

            // To check whether filepath already has long-path prefix. If not present, addded this prefix.
            fullPath = CommonIO.GetPathWithLongPathPrefix(fullPath);

            // An ordinal, case-sensitive prefix test against the cache root.
            return fullPath.StartsWith(CommonIO.CacheRootPath);
        }

        public static bool IsItemInPublicFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath)) throw new ArgumentNullException(nameof(itemPath));

            // Prefix match only, so a sibling named like "Public2" also counts as being inside
            // Public.
            string publicFolderName = System.IO.Path.Combine(CacheRootPath, "Public");
            return itemPath.StartsWith(publicFolderName, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsItemInDesignFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath)) throw new ArgumentNullException(nameof(itemPath));

            string designFolderName = System.IO.Path.Combine(CacheRootPath, "Design");
            return itemPath.StartsWith(designFolderName, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsItemInConfigFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath)) throw new ArgumentNullException(nameof(itemPath));

            string configFolderName = System.IO.Path.Combine(CacheRootPath, "Config");
            return itemPath.StartsWith(configFolderName, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsItemInHistoriesFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath)) throw new ArgumentNullException(nameof(itemPath));

            string historiesFolderName = System.IO.Path.Combine(CacheRootPath, "Histories");
            return itemPath.StartsWith(historiesFolderName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Allow MLFileManager to have Legacy path support
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetPathWithLongPathPrefix(string path)
        {
            // Returns the path unchanged apart from turning null and empty into themselves; no
            // prefix is added.
            if (path == null) return null;
            if (path == string.Empty) return "";

            return path;
        }

        public static bool IsNameTooLong(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return false;

            // A name of exactly 255 characters already counts as too long.
            return name.Length >= MAX_NAME_LENGTH;
        }

        public static bool IsPathTooLongIncludingBuffer(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return false;

            // Keeps a 20 character margin, so any path of 235 characters or more counts as too
            // long.
            return path.Length + 20 >= MAX_NAME_LENGTH;
        }
    }
}
