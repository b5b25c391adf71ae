using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using Environment = System.Environment;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    using File = System.IO.File;

    /// <summary>
    /// Static helpers for the local cache: flag files sit beside the file they describe, named by
    /// appending an extension to its full path.
    /// </summary>
    public static class CommonIO
    {
        public const string UPLOAD_EXTENSION = ".upload";
        public const string DELETE_EXTENSION = ".delete";
        public const string BACKUP_FILE_EXTENSION = ".bak";
        public const string DOWNLOAD_FILE_EXTENSION = ".download";
        public const string RELATEDFILES_EXTENSION = ".relatedfiles";
        public const string METADATA_EXTENSION = ".mlfmdx";
        public const string WORKDIR_EXTENSION = ".workdir";
        public const string WORKFILE_EXTENSION = ".workfile";
        public const string DATAFOLDER_EXTENSION = ".data";

        public const string DUMMY_FILE = "dummy.file";

        public const string SCHEME = "ml-file-manager:///";
        /// <summary>
        /// Limit used both for single names and, with a 20 character buffer, for whole flag-file
        /// paths.
        /// </summary>
        private const int MAX_NAME_LENGTH = 255;

        #region Properties

        public static string BaseRootPath // ml-file-manager:///
        {
            get
            {
                // Every cache path hangs off this folder under the roaming application data
                // folder; GetFullPath and GetRelativePath assume it.
                return GetPathWithLongPathPrefix(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"));
            }
        }

        public static string CacheRootPath
        {
            get
            {
                return GetPathWithLongPathPrefix(Path.Combine(BaseRootPath, "Cache")); //ml-file-manager:///Cache
            }
        }

        public static string CachePendingPath
        {
            get
            {
                return GetPathWithLongPathPrefix(Path.Combine(BaseRootPath, "CachePending")); //ml-file-manager:///CachePending
            }
        }

        public static string CacheFolderName
        {
            get
            {
                return "Cache";
            }
        }

        public static string HomeFolderName
        {
            get
            {
                return "Home";
            }
        }
        #endregion

        /// <summary>
        /// This function will check if the target file is a backup file or not
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to check</param>
        /// <returns>Return boolean (true: if the file is backup file, else: false)</returns>
        public static bool IsFileBackupFile(this string targetFileFullPathWithExtension)
        {
            // Uses StartsWith on the extension, so ".bak" and ".bak1" both count as backup files.
            return Path.GetExtension(targetFileFullPathWithExtension).StartsWith(BACKUP_FILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsDataFolder(string targetFolderFullPath)
        {
            return targetFolderFullPath.EndsWith(DATAFOLDER_EXTENSION, StringComparison.InvariantCultureIgnoreCase);
        }

        #region File and Folder Utility Functions
        /// <summary>
        /// This function will make the target file as marked for upload
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to be marked for upload</param>
        public static void MarkFileForUpload(string targetFileFullPathWithExtension)
        {
            // The flag file is the target path plus ".upload", so the check covers the longer name
            // that will actually be created.
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            string uploadFilePath = targetFileFullPathWithExtension + UPLOAD_EXTENSION;
            if (IsPathTooLongIncludingBuffer(uploadFilePath))
            {
                throw new PathTooLongException();
            }
            // Creating the flag truncates any existing one; marking twice leaves a single empty
            // flag.
            File.Create(uploadFilePath).Dispose();
        }

        /// <summary>
        /// This function will make the target file as marked for download
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to be marked for download</param>
        public static void MarkFileForDownload(string targetFileFullPathWithExtension)
        {
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            File.Create(targetFileFullPathWithExtension + DOWNLOAD_FILE_EXTENSION).Dispose();
        }

        /// <summary>
        /// This function will check if the target file is marked for upload or not
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to check</param>
        /// <returns>Return boolean (true: if the file is marked for upload, else: false)</returns>
        public static bool IsFileMarkedForUpload(string targetFileFullPathWithExtension)
        {
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            string uploadFilePath = targetFileFullPathWithExtension + UPLOAD_EXTENSION;
            if (IsPathTooLongIncludingBuffer(uploadFilePath))
            {
                throw new PathTooLongException();
            }
            // Throws instead of returning false when the flag path would be too long, so callers
            // probing long paths must expect PathTooLongException.
            return File.Exists(uploadFilePath);
        }

        public static bool IsMarkedForUploadFlagFile(this string targetFileFullPathWithExtension)
        {
			// Ordinal, case-sensitive compare, unlike the download and metadata checks.
			return Path.GetExtension(targetFileFullPathWithExtension) == UPLOAD_EXTENSION;
		}

        /// <summary>
        /// This function will make the target file as marked for deletion
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to be marked for deletion</param>
        public static void MarkFileForDeletion(string targetFileFullPathWithExtension)
        {
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            File.Create(targetFileFullPathWithExtension + DELETE_EXTENSION).Dispose();
        }

        /// <summary>
        /// This function will check if the target file is marked for deletion or not
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to check</param>
        /// <returns>Return boolean (true: if the file is marked for deletion, else: false)</returns>
        public static bool IsFileMarkedForDeletion(string targetFileFullPathWithExtension)
        {
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            return File.Exists(targetFileFullPathWithExtension + DELETE_EXTENSION);
        }

        public static bool IsMarkedForDeletionFlagFile(this string targetFileFullPathWithExtension)
        {
			return Path.GetExtension(targetFileFullPathWithExtension) == DELETE_EXTENSION;
		}

        /// <summary>
        /// This function will check if the target file is marked for download or not
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to check</param>
        /// <returns>Return boolean (true: if the file is marked for download, else: false)</returns>
        public static bool IsFileMarkedForDownload(this string targetFileFullPathWithExtension)
        {
            if (string.IsNullOrWhiteSpace(targetFileFullPathWithExtension))
            {
                return false;
            }
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            // Checks the path's own extension rather than a sibling flag file, so it is true only
            // when given the ".download" flag file itself.
            return string.Equals(Path.GetExtension(targetFileFullPathWithExtension), DOWNLOAD_FILE_EXTENSION, 
                                 StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsMarkedForDownloadFlagFile(string targetFileFullPathWithExtension)
        {
			return string.Equals(Path.GetExtension(targetFileFullPathWithExtension),
								 DOWNLOAD_FILE_EXTENSION,
								 StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// This function will check if the target file is a dummy file or not
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to check</param>
        /// <returns>Return boolean (true: if the file is dummy file, else: false)</returns>
        public static bool IsFileDummyFile(this string targetFileFullPathWithExtension)
        {
            if (string.IsNullOrWhiteSpace(targetFileFullPathWithExtension))
            {
                return false;
            }
            targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
            return string.Equals(Path.GetFileName(targetFileFullPathWithExtension), DUMMY_FILE,
                                 StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsFileRequireSyncing(string targetFileFullPathWithExtension)
        {
            // Order matters: the upload check runs first and can throw PathTooLongException before
            // the other checks are reached.
            return IsFileMarkedForUpload(targetFileFullPathWithExtension) ||
                   IsFileMarkedForDeletion(targetFileFullPathWithExtension) ||
                   IsFileMarkedForDownload(targetFileFullPathWithExtension) ||
                   File.Exists(GetPathWithLongPathPrefix(targetFileFullPathWithExtension) + DOWNLOAD_FILE_EXTENSION);
        }

        public static bool IsFileRelatedFilesFile(this string targetFileFullPathWithExtension)
        {
			return Path.GetExtension(targetFileFullPathWithExtension) == RELATEDFILES_EXTENSION;
		}

		public static bool IsFileMetadataFile(this string targetFileFullPathWithExtension)
        {
			return string.Equals(Path.GetExtension(targetFileFullPathWithExtension), 
				                 METADATA_EXTENSION,
				                 StringComparison.InvariantCultureIgnoreCase);
		}

        public static bool IsFileMLFile(this string targetFileFullPathWithExtension)
        {
            if (string.IsNullOrWhiteSpace(targetFileFullPathWithExtension))
            {
                // Empty or whitespace paths throw here, while most other checks in this class
                // return false.
                throw new ArgumentNullException("targetFileFullPathWithExtension");
            }
			targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
			string extension = Path.GetExtension(targetFileFullPathWithExtension);
            // Matching ignores case, so ".PNG" and ".png" are both accepted.
            return new[]
                {
                    ".mllayx", ".mlhtlx", ".mlglex", ".mltblx", ".mlchkx", ".mldenx", ".mlpslx", ".mlpsfx", ".mllay",
                    ".mlgle", ".mltbl", ".mlchk", ".mlden", ".mlpsl", ".mlpsf",
                    ".bmp", ".gif", ".jpg", ".jpeg", ".jpe", ".jfif", ".png", ".tif", ".tiff", ".wmf", ".emf"
                }.Contains(extension, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// This function will check if the target file is a work file or not
        /// </summary>
        /// <param name="targetFileFullPathWithExtension">The file to check</param>
        /// <returns>Return boolean (true: if the file is work file, else: false)</returns>
        public static bool IsFileMarkedAsWorkFile(string targetFileFullPathWithExtension)
        {
			targetFileFullPathWithExtension = GetPathWithLongPathPrefix(targetFileFullPathWithExtension);
			return File.Exists(targetFileFullPathWithExtension + WORKFILE_EXTENSION);
        }

        public static bool IsFileWorkFile(string targetFileFullPathWithExtension)
        {
			return string.Equals(Path.GetExtension(targetFileFullPathWithExtension),
				                 WORKFILE_EXTENSION,
				                 StringComparison.InvariantCultureIgnoreCase);
		}

        /// <summary>
        /// Calculate Md5 hash of the file
        /// </summary>
        /// <param name="filename">The name of the file to calculate</param>
        /// <returns>Md5 checksum string</returns>
        public static string CalculateFileMD5Hash(string filename)
        {
			if (string.IsNullOrWhiteSpace(filename))
		    {
                // Empty string means "no hash"; callers cannot tell a missing file from an empty
                // path.
                return string.Empty;
		    }
			filename = GetPathWithLongPathPrefix(filename);
            if (!File.Exists(filename))
            {
                return string.Empty;
            }
            using (var md5 = MD5.Create())
            {
                // ReadWrite sharing lets the hash be taken while another process still has the
                // file open for writing.
                using (var stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Lowercase hex without dashes, 32 characters for MD5.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
		}
		#endregion

		#region === File manipulator methods ===
		public static (bool Result, Exception Exception) TransferFileToDestination(string sourceFileName, string destFileName)
		{
            sourceFileName = GetPathWithLongPathPrefix(sourceFileName);
            destFileName = GetPathWithLongPathPrefix(destFileName);
            // The result pair reports success and any exception instead of throwing; CopyFile
            // throws when it reports failure.
            return ServerFilesIO.TransferFileToDestination(sourceFileName, destFileName);
		}

		/// <summary>
		/// This function will move the file
		/// </summary>
		/// <param name="sourceFileName">The original file location</param>
		/// <param name="destFileName">The destination file location</param>
		/// <param name="isFileMarkedForDeletion"></param>
		public static void MoveFile(string sourceFileName, string destFileName, bool isFileMarkedForDeletion = true)
        {
	        sourceFileName = GetPathWithLongPathPrefix(sourceFileName);
			destFileName = GetPathWithLongPathPrefix(destFileName);
            // The copy is always flagged for upload; the source is only flagged for deletion,
            // never removed here.
            CopyFile(sourceFileName, destFileName, true);
            if (isFileMarkedForDeletion)
            {
                MarkFileForDeletion(sourceFileName);
            }
        }

        /// <summary>
        /// This function will copy the file
        /// </summary>
        /// <param name="sourceFileName">The original file location</param>
        /// <param name="destFileName">The destination file location</param>
        /// <param name="markFileForUpload"></param>
        public static void CopyFile(string sourceFileName, string destFileName, bool markFileForUpload=true)
        {
	        sourceFileName = GetPathWithLongPathPrefix(sourceFileName);
			destFileName = GetPathWithLongPathPrefix(destFileName);
	        var transferResult = TransferFileToDestination(sourceFileName, destFileName);
	        if (!transferResult.Item1)
	        {
	            throw new IOException("Transfer failed.", transferResult.Item2);
	        }
			if (markFileForUpload)
            {
                // Runs only after a successful transfer.
                MarkFileForUpload(destFileName);
			}
		}

        /// <summary>
        /// This function will replace the target file by source file
        /// </summary>
        /// <param name="sourceFileName">The original file location</param>
        /// <param name="destFileName">The destination file location</param>
        /// <param name="createBackup">Flag to create backup or not for the destination file</param>
        public static void ReplaceFile(string sourceFileName, string destFileName, bool createBackup=false)
        {
	        sourceFileName = GetPathWithLongPathPrefix(sourceFileName);
	        destFileName = GetPathWithLongPathPrefix(destFileName);
	        // Backup name is the destination path plus ".bak".
	        string backupFile = destFileName + BACKUP_FILE_EXTENSION;
            if (createBackup && File.Exists(destFileName))
            {
                // Copies the destination to the backup without flagging it for deletion, then
                // the next call replaces it.
                MoveFile(destFileName, backupFile, false);
            }
			MoveFile(sourceFileName, destFileName);
		}
		#endregion

		/// <summary>
		/// This function will create an empty file
		/// </summary>
		/// <param name="targetFileWithFullPath">The path of the file to be empty</param>
		public static void CreateEmptyFile(string targetFileWithFullPath)
        {
			targetFileWithFullPath = GetPathWithLongPathPrefix(targetFileWithFullPath);
			string parentFoler = Path.GetDirectoryName(targetFileWithFullPath);
            if (!Directory.Exists(parentFoler))
            {
                Directory.CreateDirectory(parentFoler);
            }
            // File.Create overwrites an existing file with an empty one.
            File.Create(targetFileWithFullPath).Dispose();
        }

        public static void PopulateEmptyFolder(string newFolderPath)
        {
            if (string.IsNullOrWhiteSpace(newFolderPath))
            {
                throw new ArgumentNullException();
            }
            newFolderPath = GetPathWithLongPathPrefix(newFolderPath);
            // A folder is represented on the server by a placeholder file, so an empty folder can
            // still be synced.
            string dummyFile = Path.Combine(newFolderPath, DUMMY_FILE);
            
            if (IsPathTooLongIncludingBuffer(dummyFile))
            {
	            throw new PathTooLongException();
			}
            if (!Directory.Exists(newFolderPath))
            {
                Directory.CreateDirectory(newFolderPath);
            }
            // Only a newly created placeholder is flagged, so calling this again does not queue
            // another upload.
            if (!File.Exists(dummyFile))
            {
                File.Create(dummyFile).Dispose();
				MarkFileForUpload(dummyFile);
            }
        }

		/// <summary>
		/// This function will return true if the given path is a file path
		/// </summary>
		/// <param name="path">The path to be check</param>
		/// <returns>Return a boolean (true: it's a file, flase: it's a folder)</returns>
		public static bool IsFile(string path)
        {
            try
            {
	            path = GetPathWithLongPathPrefix(path);
                FileAttributes attr = File.GetAttributes(path);
                //detect whether its a directory or file
                return (attr & FileAttributes.Directory) != FileAttributes.Directory;
            }
            catch (Exception ex)
            {
                if (ex is FileNotFoundException || ex is DirectoryNotFoundException)
                {
                    // For a path that does not exist, the presence of an extension decides:
                    // "a\b.txt" is a file, "a\b" a folder.
                    return !string.IsNullOrWhiteSpace(Path.GetExtension(path));
                }
                // Other failures, such as access denied, report the path as a folder.
                return false;
            }
        }

		/// <summary>
		/// This function will return the full path of the target file/folder
		/// </summary>
		/// <param name="relativePath">The relative path of the target file/folder</param>
		/// <returns>Return a string (the target full path)</returns>
		public static string GetFullPath(string relativePath)
		{
			if (string.IsNullOrWhiteSpace(relativePath))
				return string.Empty;
            string rootPath = CacheRootPath;
            char charSlash = '\\';
            // Paths already starting with "Cache" are resolved against the base root so the folder
            // is not doubled.
            if (relativePath.StartsWith(CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                 rootPath = BaseRootPath;
            }
            else if(relativePath.StartsWith(HomeFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                // A leading "Home" segment is replaced by "Cache": "Home\Design\x" becomes
                // "<base>\Cache\Design\x".
                string[] parts = relativePath.Split(charSlash);
                List<string> newParts = new List<string>() { CacheFolderName };
                for (int i = 1; i < parts.Length; ++i)
                {
                    newParts.Add(parts[i]);
                }
                rootPath = BaseRootPath;
                relativePath = string.Join(charSlash.ToString(), newParts);
            }
			return Path.Combine(rootPath, relativePath.TrimStart(new char[] { charSlash }));
		}

        /// <summary>
        /// Gets the relative path to the specified file, relative to the specified path.
        /// </summary>
        /// <param name="fullPath">The full file path.</param>
        /// <param name="fromPath">The base path from which to calculate a relative path to the file.</param>
        /// <returns>The relative path to the file.</returns>
		public static string GetRelativePath(string fullPath, string fromPath = null)
		{
			if (string.IsNullOrWhiteSpace(fullPath))
		    {
		        throw new ArgumentNullException("fullPath");
		    }
			fullPath = GetPathWithLongPathPrefix(fullPath);
		    if (string.IsNullOrWhiteSpace(fromPath))
		    {
		        fromPath = CacheRootPath;
		    }
            if (!string.IsNullOrWhiteSpace(fromPath))
		    {
		        fromPath = GetPathWithLongPathPrefix(fromPath);
		    }
		    // Removes every occurrence of fromPath, not just a leading one, then strips leading
		    // backslashes.
		    return fullPath.Replace(fromPath, string.Empty).TrimStart(new []{'\\'});
		}

        public static bool IsServerPath(string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
            {
                throw new ArgumentNullException();
            }
            return fullPath.StartsWith(SCHEME, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string GetServerPath(string localPath)
        {
            if (string.IsNullOrWhiteSpace(localPath))
            {
                throw new ArgumentNullException();
            }
            // Paths outside CacheRootPath pass through unchanged, so the result then holds a full
            // local path after the scheme.
            string relativeLocalPath = GetRelativePath(localPath).Replace('\\', '/');
            return SCHEME + relativeLocalPath;
        }

        /// <summary>
        /// This function will get the local path of the target file from the server path
        /// </summary>
        /// <param name="serverPath">The server path of the file</param>
        /// <returns>Return a string (local path)</returns>
        public static string GetLocalPathFromServerPath(string serverPath)
        {
            if (string.IsNullOrWhiteSpace(serverPath))
            {
                throw new ArgumentNullException();
            }
            if (!serverPath.StartsWith(SCHEME, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException();
            }
            return GetFullPath(serverPath.Replace(SCHEME, string.Empty).Replace('/', '\\'));
        }

		public static bool IsFileLocked(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (!file.Exists)
            {
                return false;
            }
            FileStream stream = null;

            try
            {
                // Opening with no sharing fails with IOException if any other handle is open; that
                // failure is read as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                // Only IOException counts as locked; other errors such as access denied propagate.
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
                throw new InvalidOperationException();
            }
            try
            {
                // True if any file in the tree is locked; enumeration errors are reported as not
                // locked.
                return directory.EnumerateFiles("*", SearchOption.AllDirectories).Any(f => IsFileLocked(f));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes and recreates both cache folders; any failure is ignored and may leave a folder
        /// missing or partly emptied.
        /// </summary>
        public static void ClearCacheRootAndCachePendingFolder()
        {
            if (Directory.Exists(CacheRootPath))
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(CacheRootPath);
                    //!!! RECURSIVE DELETE, BEWARE !!!
                    dir.Delete(true);
                    dir.Create();
                }
                catch
                {
                }
            }

            if (Directory.Exists(CachePendingPath))
            {
                try
                {
					DirectoryInfo dir = new DirectoryInfo(CachePendingPath);
                    //!!! RECURSIVE DELETE, BEWARE !!!
                    dir.Delete(true);
                    dir.Create();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This function will determine if the target file/folder is in Server or not
        /// </summary>
        /// <param name="fullPath">The file/folder to be determined</param>
        /// <returns></returns>
        public static bool IsItemInServer(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return false;
            }
	        fullPath = GetPathWithLongPathPrefix(fullPath);
            // Ordinal, case-sensitive prefix test, unlike the folder checks below which ignore
            // case.
            return fullPath.StartsWith(CacheRootPath);
        }

        public static bool IsItemInPublicFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath))
            {
                throw new ArgumentNullException("itemPath");
            }
            
            var publicFolderPath = Path.Combine(CacheRootPath, "Public");
            // Prefix test, so a sibling such as "PublicOld" also matches.
            return itemPath.StartsWith(publicFolderPath, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsItemInDesignFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath))
            {
                throw new ArgumentNullException("itemPath");
            }

            var designFolderPath = Path.Combine(CacheRootPath, "Design");
            return itemPath.StartsWith(designFolderPath, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsItemInConfigFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath))
            {
                throw new ArgumentNullException("itemPath");
            }

            var configFolderPath = Path.Combine(CacheRootPath, "Config");
            return itemPath.StartsWith(configFolderPath, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsItemInHistoriesFolder(string itemPath)
        {
            if (string.IsNullOrWhiteSpace(itemPath))
            {
                throw new ArgumentNullException("itemPath");
            }

            var historiesFolderPath = Path.Combine(CacheRootPath, "Histories");
            return itemPath.StartsWith(historiesFolderPath, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string GetPathWithLongPathPrefix(string path)
        {
            if (path == null)
            {
                return null;
            }
            if (path == string.Empty)
            {
                return string.Empty;
            }
            return path;
        }

        public static bool IsNameTooLong(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }
            // A name of exactly 255 characters already counts as too long.
            return name.Length >= MAX_NAME_LENGTH;
        }

        public static bool IsPathTooLongIncludingBuffer(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            // Reserves 20 characters for appended flag extensions; a 235 character path already
            // counts as too long.
            return path.Length + 20 >= MAX_NAME_LENGTH;
        }
    }
}
