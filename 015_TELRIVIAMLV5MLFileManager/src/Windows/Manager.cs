/*
 * Manages the local cache folder tree (Public, Design, Config and Histories under the cache root)
 * for the file-manager window, covering upload, download, cut/copy/paste, delete, rename, search
 * and sync-status display. Most operations change files in the cache and then set CommonIO upload
 * or deletion markers. Actual transfer is left to a service reached through
 * FileManagerServiceClient, which each call opens and closes. Cut and copy state lives in two
 * stacks refilled from the system clipboard through ClipboardChanged; pastes drain or read them
 * and broadcast a clear-stack message to running instances over WM_COPYDATA. Each shell copy is
 * followed by popping the shared FileOperationResults stack to learn the names actually written.
 */
using BrendanGrant.Helpers.FileAssociation;
using Microsoft.WindowsAPICodePack.Dialogs;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.MLFileManager.App.Data;
using TELRIVIA.MLV5.MLFileManager.Dialogs;
using TELRIVIA.MLV5.MLFileManager.Native;
using TELRIVIA.MLV5.MLFileManager.Native.FileOperations;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using File = System.IO.File;
using AppManager = TELRIVIA.MLV5.MLFileManager.Manager;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// Shared instance behind AppManager.Windows. Several members read AppManager.App paths and
    /// settings, so the application object must be set up before any of them run.
    /// </summary>
    public class Manager : CommonManagerBase
    {
        #region WindowsAPI

        /// <summary>
        /// Shell helper that writes a byte count as a short display string (for example "1.50 KB")
        /// into a caller-supplied buffer of bufferSize characters.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shlwapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern long StrFormatByteSize(long fileSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]StringBuilder buffer, int bufferSize);

        /// <summary>
        /// Shell helper that fills pszUniqueName with a name that does not yet exist.
        /// GetUniqueFileName passes only the long template, with no short template and no
        /// directory.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool PathMakeUniqueName(StringBuilder pszUniqueName, int cchMax, string pszTemplate, string pszLongPlate, string pszDir);
    
        #endregion

        #region Propeties

        public Version ApplicationDesignAppVersion
        {
            get
            {
                return new Version(1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Lives under BaseRootPath, not CacheRootPath, so it sits beside the cache folder rather
        /// than inside the synced tree.
        /// </summary>
        public string ServiceSyncLockFile
        {
            get
            {
                return Path.Combine(AppManager.App.BaseRootPath, "MLFileManager.Service.Sync.lock");
            }
        }

        /// <summary>
        /// Relative paths whose first segment begins with this text are rewritten by GetFullPath to
        /// the cache folder name.
        /// </summary>
        public string HomeFolderName
        {
            get
            {
                return "Home";
            }
        }

        /// <summary>
        /// Same location that MoveSelectedItem builds inline for its check on moves out of the
        /// Public area.
        /// </summary>
        public string PublicFolderPath
        {
            get
            {
                return Path.Combine(AppManager.App.CacheRootPath, "Public");
            }
        }

        public string DesignFolderPath
        {
            get
            {
                return Path.Combine(AppManager.App.CacheRootPath, "Design");
            }
        }

        public string ConfigFolderPath
        {
            get
            {
                return Path.Combine(AppManager.App.CacheRootPath, "Config");
            }
        }

        /// <summary>
        /// Assigned from outside. Most members here dereference it without a null check, so it must
        /// be set before they are called; only SelectedItemPath tolerates null.
        /// </summary>
        public MainWindowViewModel ViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Relative path of the folder shown in the view. Uploads, folder pastes, directory moves
        /// and searches resolve their target folder from it rather than from their own arguments.
        /// </summary>
        public string SelectedItemPath
        {
            get
            {
                if (ViewModel == null)
                {
                    return string.Empty;
                }

                return ViewModel.SelectedItemPath;
            }
        }

        /// <summary>
        /// Another top-level folder directly under the cache root, beside Public, Design and
        /// Config.
        /// </summary>
        public string HistoriesFolderPath
        {
            get
            { 
                return Path.Combine(AppManager.App.CacheRootPath, "Histories");
            }
        }

        /// <summary>
        /// Stored for other code to read; nothing in this class reads it.
        /// </summary>
        public WindowLaunchArgs WindowLaunchArgs
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Loads the window string table into a throwaway FrameworkElement and hands it to the base
        /// class, so that every GetString key used below resolves against "Windows/String.xaml".
        /// </summary>
        public Manager()
        {
            FrameworkElement recources = new FrameworkElement();
            recources.Resources = LibResource.GetDictionary("Windows/String.xaml");
            base.SetRecource(recources);

            // Subscribing its own handler means each NotifyClipboardChanged call reloads the
            // cut/copy stacks from whatever the clipboard now holds.
            this.ClipboardChanged += Manager_ClipboardChanged;
        }

        /// <summary>
        /// Raised only by NotifyClipboardChanged. The constructor's handler is always among its
        /// subscribers.
        /// </summary>
        public event EventHandler ClipboardChanged;

        /// <summary>
        /// Rebuilds stack contents from the clipboard: the items of an ItemClipboardData payload
        /// are pushed onto the copy or cut stack by operation type. Existing entries are not
        /// cleared. Clipboard access failures go to HandleException.
        /// </summary>
        private void Manager_ClipboardChanged(object sender, EventArgs e)
        {
            try
            {
                // A clipboard without the Serializable format, such as plain text copied
                // elsewhere, leaves both stacks untouched.
                if (!Clipboard.ContainsData(DataFormats.Serializable))
                {
                    return;
                }
                ItemClipboardData data = Clipboard.GetData(DataFormats.Serializable) as ItemClipboardData;
                if (data != null)
                {
                    IEnumerable<FileViewModel> items = data.Items;
                    ItemOperationType type = data.OperationType;

                    // Only Copy and Cut are handled; any other operation type is read and then
                    // ignored.
                    switch (type)
                    {
                        case ItemOperationType.Copy:
                            foreach (FileViewModel item in items)
                            {
                                // Stack.Contains uses the default equality of FileViewModel,
                                // unlike CutItems and CopyItems, which pass a
                                // FileViewModelComparer.
                                if (FileFolderCopyStack.Contains(item) == false)
                                {
                                    FileFolderCopyStack.Push(item);
                                }
                            }
                            break;
                        case ItemOperationType.Cut:
                            foreach (FileViewModel item in items)
                            {
                                if (FileFolderCutStack.Contains(item) == false)
                                {
                                    FileFolderCutStack.Push(item);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        #region Sync Log

        /// <summary>
        /// Each read loads the log from disk again, so callers copy it to a local before looping
        /// over many items. It makes five attempts back to back with no delay and swallows every
        /// exception.
        /// </summary>
        public ServiceSyncLog ServiceSyncLog
        {
            get
            {
                const int retryCount = 5;
                for (int i = 0; i < retryCount; i++)
                {
                    try
                    {
                        return ServiceSyncLog.Load();
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                // Reached only when all five loads threw. Callers pass the null on to
                // FileViewModel.Create.
                return null;
            }
        }

        #endregion

        #region File Cut,Copy,Paste

        public void CreateShortcut(string shortcutRelativePath, string targetFileLocation)
        {
            try
            {
                // Forward slashes are turned into backslashes first so that CommonIO.GetFullPath
                // and the file/folder test see a Windows path.
                string shortcutFullPath = CommonIO.GetFullPath(shortcutRelativePath.Replace('/', '\\'));

                // Default icon source: for a file it is used with index 0 if the association
                // lookup fails before assigning anything.
                string defaultShortcutIconFileLocation = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "shell32.dll");
                string shortcutIconFileLocation = defaultShortcutIconFileLocation;
                int shortcutIconFileIndex = 0;
                string shortcutFileName = string.Empty;

                // The shortcut takes the item's own last segment as its name, whether that item is
                // a file or a folder.
                if (CommonIO.IsFile(shortcutFullPath))
                {
                    shortcutFileName = Path.GetFileName(shortcutFullPath);
                }
                else
                {
                    DirectoryInfo info = new DirectoryInfo(shortcutFullPath);
                    shortcutFileName = info.Name;
                }

                // Icon lookup failures are ignored so the shortcut is still written with the
                // shell32 default.
                try
                {
                    // Folders get icon index 3 from shell32.dll.
                    if (!CommonIO.IsFile(shortcutFullPath))
                    {
                        shortcutIconFileLocation = defaultShortcutIconFileLocation;
                        shortcutIconFileIndex = 3;
                    }
                    else
                    {
                        // Extension → ProgID → DefaultIcon path and index. An extension with no
                        // registered program throws here and falls back to the defaults.
                        FileAssociationInfo associationInfo = new FileAssociationInfo(Path.GetExtension(shortcutRelativePath));
                        ProgramAssociationInfo progranAssociationInfo = new ProgramAssociationInfo(associationInfo.ProgID);
                        ProgramIcon programIcon = progranAssociationInfo.DefaultIcon;

                        shortcutIconFileLocation = programIcon.Path;
                        shortcutIconFileIndex = programIcon.Index;
                    }
                }
                catch (Exception)
                {
                }

                // The ".url" suffix is appended to the full item name, so "Report.xlsx" becomes
                // "Report.xlsx.url".
                string shortcutFileLocation = System.IO.Path.Combine(targetFileLocation, shortcutFileName + ".url");
                // A name clash is resolved by asking the shell for a unique variant in the same
                // folder, so an existing shortcut is never overwritten.
                if (File.Exists(shortcutFileLocation))
                {
                    shortcutFileLocation = this.GetUniqueFileName(shortcutFileLocation);
                }

                // UTF-16 with a byte-order mark. The overwrite flag is false, but the target was
                // made unique just above.
                using (StreamWriter writer = new StreamWriter(shortcutFileLocation, false, Encoding.Unicode))
                {
                    string relativePath = shortcutRelativePath.Replace('\\','/');
                    writer.WriteLine("[InternetShortcut]");
                    writer.WriteLine("URL=ml-file-manager:///" + relativePath);
                    writer.WriteLine(string.Format("IconIndex={0}", shortcutIconFileIndex));
                    writer.WriteLine("IconFile=" + shortcutIconFileLocation);
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                this.ShowExceptionMessage(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns a name in the same folder that does not exist yet, as produced by
        /// PathMakeUniqueName; the exact numbering format comes from the shell. A blank input
        /// throws before the native call.
        /// </summary>
        public string GetUniqueFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // 260 characters is the classic MAX_PATH limit and is passed as the capacity, so the
            // shell cannot write past the buffer.
            StringBuilder builder = new StringBuilder(260);
            PathMakeUniqueName(builder, builder.Capacity, null, fileName, null);
            return builder.ToString();
        }

        /// <summary>
        /// Stores the selected folder and view style in the settings object and saves it. Errors,
        /// including a missing ViewModel, are reported but not thrown.
        /// </summary>
        public void SaveFileManagerInformation()
        {
            try
            {
                AppManager.App.FileManagerSettings.LastAccessedPath = SelectedItemPath;
                AppManager.App.FileManagerSettings.ViewStyle = ViewModel.ViewStyle;

                AppManager.App.FileManagerSettings.Save();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Items waiting for a paste-as-move. PasteFileFromCut only peeks; removal happens inside
        /// MoveSelectedItem when its isCutting flag is true.
        /// </summary>
        public Stack<FileViewModel> FileFolderCutStack { get; set; } = new Stack<FileViewModel>();
        /// <summary>
        /// Items waiting for a paste-as-copy. PasteFileFromCopy enumerates this stack without
        /// popping, so the same items can be pasted again.
        /// </summary>
        public Stack<FileViewModel> FileFolderCopyStack { get; set; } = new Stack<FileViewModel>();
        /// <summary>
        /// Shared result stack read after every FileOperation.PerformOperations call in this class.
        /// Each reader pops it until empty, so results from one operation are not left for the
        /// next.
        /// </summary>
        public Stack<FileOperationResult> FileOperationResults { get; set; } = new Stack<FileOperationResult>();

        /// <summary>
        /// Resolves a view-relative path to an absolute one. A path starting with the cache folder
        /// name is rooted at BaseRootPath. A path starting with "Home" has its first segment
        /// replaced by the cache folder name and is rooted at BaseRootPath. Anything else is
        /// combined with CacheRootPath. Blank input throws.
        /// </summary>
        public string GetFullPath(string relativePath)
        {
            if (string.IsNullOrWhiteSpace(relativePath))
            {
                throw new ArgumentNullException("relativePath");
            }

            string rootPath = AppManager.App.CacheRootPath;
            char directorySeparatorChar = Path.DirectorySeparatorChar;
            // A plain prefix test: any first segment that begins with these characters matches,
            // not only an exact folder name.
            if (relativePath.StartsWith(AppManager.App.CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                rootPath = AppManager.App.BaseRootPath;
            }
            else if (relativePath.StartsWith(HomeFolderName, StringComparison.InvariantCultureIgnoreCase))
            {
                // For example, with a cache folder name of "Cache", "Home\Docs\a.txt" splits into
                // three parts, the first is replaced, and the result is "Cache\Docs\a.txt" under
                // BaseRootPath.
                string[] relativeParts = relativePath.Split(directorySeparatorChar);
                List<string> relativeParts1 = new List<string> { AppManager.App.CacheFolderName };
                for (int i = 1; i < relativeParts.Length; i++)
                {
                    relativeParts1.Add(relativeParts[i]);
                }
                rootPath = AppManager.App.BaseRootPath;
                relativePath = string.Join(directorySeparatorChar.ToString(), relativeParts1);
            }

            // Leading separators are trimmed because Path.Combine would treat "\Docs" as rooted
            // and drop rootPath altogether.
            return Path.Combine(rootPath, relativePath.TrimStart(directorySeparatorChar));
        }

        /// <summary>
        /// Inverse of the CacheRootPath case of GetFullPath. CommonIO does the path arithmetic.
        /// </summary>
        public string GetRelativePath(string fullPath)
        {
            return CommonIO.GetRelativePath(fullPath, AppManager.App.CacheRootPath);
        }

        /// <summary>
        /// Shows a multi-select dialog: a file picker with the default filter when uploading files,
        /// or a folder picker otherwise. Cancelling returns an empty array rather than null.
        /// </summary>
        public async Task<string[]> GetFilesFromOpenFileDialogAsync(bool isUploadFile)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog { Multiselect = true, IsFolderPicker = isUploadFile == false ? true : false };
            if (isUploadFile)
            {
                dialog.Filters.Add(new CommonFileDialogFilter(this.GetString("DefaultDialogFilter.Content"), this.GetString("DefaultDialogFilter.Extension")));
            }
            // ShowDialog is modal on the calling thread, so the method has already finished its
            // work before the await.
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
            {
                return new string[0];
            }
            // Task.FromResult wraps names that are already collected, so this completes
            // synchronously.
            return (await Task.FromResult(dialog.FileNames)).ToArray();
        }

        /// <summary>
        /// Copies external files and folders into the cache and marks them for upload. It filters
        /// oversize files, asks about name clashes and locked files, copies plain files and then
        /// folder contents, and triggers a resync of the destination if anything was copied.
        /// Missing names open a picker.
        /// </summary>
        public async Task UploadFilesAsync(string destinationRelativePath, bool isUploadFile, string[] fileNames = null, bool overwrite = false)
        {
            // An empty array is treated like null, so callers can pass either one to get the
            // dialog.
            if (fileNames == null || fileNames.Length == 0)
            {
                fileNames = await GetFilesFromOpenFileDialogAsync(isUploadFile);
            }

            if (fileNames != null && fileNames.Length > 0)
            {
                // Existing destination path → true once the user has agreed to overwrite it; the
                // file loop then forces overwrite for the matching source.
                Dictionary<string, bool> isFileLocked = new Dictionary<string, bool>();
                // Source path → existing destination file with the same name. It lets the file
                // loop find the isFileLocked entry for that source.
                Dictionary<string, string> isFolderPassed = new Dictionary<string, string>();

                // Clash checks use destinationRelativePath, while UploadFile writes into the
                // SelectedItemPath folder; the two agree only when this is the selected folder.
                string destPathAbsolutePath = CommonIO.GetFullPath(destinationRelativePath);
                DirectoryInfo destinationDirectoryInfo = new DirectoryInfo(destPathAbsolutePath);
                // Only files at the top level of the destination are checked, so a folder whose
                // name matches an existing folder is not treated as a clash.
                var files = destinationDirectoryInfo.GetFiles("*", SearchOption.TopDirectoryOnly);
                List<FileInfo> sameFiles = new List<FileInfo>();

                // 500 × 1024 × 1024 = 524,288,000 bytes. Files of that size or larger are refused
                // with a warning.
                long CapacityMax = 500 * 1024 * 1024; // 500mb

                // New Folder
                Dictionary<string, List<string>> originalFolders = new Dictionary<string, List<string>>();
                // Source folder → its subdirectories. The pass below turns these into dummy.file
                // entries so that empty subfolders also appear at the destination.
                Dictionary<string, List<string>> hasEmptyFolders = new Dictionary<string, List<string>>();
                // Iterates a snapshot list because fileNames is reassigned inside the loop when an
                // oversize file is removed.
                foreach (var uploadFile in fileNames.ToList())
                {
                    string fileName = CommonIO.GetPathWithLongPathPrefix(uploadFile);
                    FileInfo file = new FileInfo(fileName);
                    // FileInfo.Exists is false for directories, so folders never hit the size
                    // limit.
                    if (file.Exists && file.Length >= CapacityMax)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_FileUploadFailed_FileSizeExceeded", file.Name), MessageBoxButton.OK, null, "#AppName#");
                        // Removing the name from fileNames keeps it out of remainUploadFilesNames,
                        // which is built from fileNames further down.
                        fileNames = fileNames.Except(new List<string>() { uploadFile }).ToArray();
                        continue;
                    }
                    // The clash test compares only the last path segment, case-insensitively,
                    // against names in the destination folder.
                    FileInfo sameFile = files.FirstOrDefault(f => string.Equals(Path.GetFileName(f.FullName), file.Name, StringComparison.InvariantCultureIgnoreCase));
                    if (sameFile != null)
                    {
                        sameFiles.Add(sameFile);
                        isFolderPassed.Add(uploadFile, sameFile.FullName);
                        continue;
                    }

                    // Each folder is collected only once. A duplicate path in fileNames is skipped
                    // because its key is already present.
                    DirectoryInfo directories = new DirectoryInfo(fileName);
                    if (directories.Exists && !originalFolders.ContainsKey(fileName))
                    {
                        string parentPath = fileName;
                        List<string> copyStack = new List<string>();
                        List<string> copyStackEmpty = new List<string>();

                        // Marker path inside the source folder. UploadFile accepts it even though
                        // it may not exist and creates an empty file at the destination, which
                        // brings the folder itself into existence there.
                        string newDir = Path.Combine(directories.FullName, "dummy.file");
                        DirectoryInfo d = new DirectoryInfo(Path.Combine(destPathAbsolutePath, directories.Name));
                        // new DirectoryInfo never returns null, so only the Exists test decides
                        // whether the top-level marker is queued.
                        if (d != null)
                        {
                            if (!d.Exists)
                            {
                                copyStack.Add(newDir);
                            }
                        }

                        // Recursive walk: directories go to the empty-folder list and files to the
                        // copy list, so every nested file is copied individually later.
                        IEnumerable<System.IO.FileSystemInfo> infos = directories.EnumerateFileSystemInfos("*", System.IO.SearchOption.AllDirectories);
                        if (infos.Any())
                        {
                            foreach (var loop in infos)
                            {
                                if (CommonIO.IsFile(loop.FullName) == false)
                                {
                                    copyStackEmpty.Add(loop.FullName);
                                    continue;
                                }
                                copyStack.Add(loop.FullName);
                            }
                        }
                        // Registered even when the folder has no content, so a lone top-level
                        // folder still passes the "nothing left" check below.
                        originalFolders.Add(parentPath, copyStack);
                        hasEmptyFolders.Add(parentPath, copyStackEmpty);
                    }
                }
                // Iterates a copy of the dictionary so lookups on the original stay independent of
                // the enumeration.
                Dictionary<string, List<string>> newHasEmptyFolders = new Dictionary<string, List<string>>(hasEmptyFolders);
                foreach (var emptyFolders in newHasEmptyFolders)
                {
                    // The key is the source folder path; it is created only if it no longer
                    // exists.
                    DirectoryInfo d = new DirectoryInfo(emptyFolders.Key);
                    if (d != null && !d.Exists)
                    {
                        d.Create();
                    }

                    // For every subdirectory f, the file "f\dummy.file" is queued so the subfolder
                    // is recreated at the destination, whether or not it has files. For source
                    // C:\in\A with an empty subfolder B, C:\in\A\B\dummy.file is added to A's
                    // list.
                    if (newHasEmptyFolders.TryGetValue(emptyFolders.Key, out List<string> emptyDirectory))
                    {
                        List<string> originalFoldersList = new List<string>();
                        foreach (string f in emptyDirectory)
                        {
                            string newDir = Path.Combine(f, "dummy.file");
                            // The list being searched holds directory paths, so this excludes a
                            // marker only when a directory named dummy.file already exists at that
                            // spot.
                            if (!emptyDirectory.Any(p => string.Equals(p, newDir, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                originalFoldersList.Add(newDir);
                            }
                        }

                        // Markers are appended to the same list as the real files and are copied
                        // in the folder loop below.
                        if (originalFolders.ContainsKey(emptyFolders.Key))
                        {
                            var originalContentPath = originalFolders[emptyFolders.Key];
                            foreach (string p in originalFoldersList)
                            {
                                originalContentPath.Add(p);
                            }
                        }
                    }
                }

                // Same Files
                List<string> remainUploadFilesNames = new List<string>(fileNames);
                // Each clash is handled in turn with prompts: a file already queued for upload
                // only gets a warning, "No" to overwrite drops the source, and a locked file can
                // be retried or dropped.
                if (sameFiles.Any())
                {
                    foreach (var sameFile in sameFiles)
                    {
                        string fileName = CommonIO.GetPathWithLongPathPrefix(sameFile.FullName);

                        FileInfo file = new FileInfo(fileName);

                        // This branch warns and moves on; the matching source stays in
                        // remainUploadFilesNames and is still passed to UploadFile.
                        if (CommonIO.IsFileMarkedForUpload(fileName))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_FileAlreadyQueueForUpload", file.Name), MessageBoxButton.OK, null, "#AppName#");
                            continue;
                        }

                        // On "No", the source with the same file name is removed from the
                        // remaining list, so nothing overwrites the existing file.
                        if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_UploadConfirmOverwrite", file.Name), MessageBoxButton.YesNo, null, "#AppName#") != MessageBoxResult.Yes)
                        {
                            string skippedFile = remainUploadFilesNames.FirstOrDefault(f => string.Equals(Path.GetFileName(f), file.Name, StringComparison.InvariantCultureIgnoreCase));
                            if (!string.IsNullOrWhiteSpace(skippedFile))
                            {
                                remainUploadFilesNames.Remove(skippedFile);
                            }
                            continue;
                        }

                        // Re-checks the lock after every "Yes" (retry). "No" drops the source and
                        // leaves the loop; the record below is still written but no longer matches
                        // a remaining source.
                        while (CommonIO.IsFileLocked(file))
                        {
                            if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_ConfirmRetryUpload_FileIsLocked", file.Name), MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.No)
                            {
                                string remainFile = remainUploadFilesNames.FirstOrDefault(f => string.Equals(Path.GetFileName(f), file.Name, StringComparison.InvariantCultureIgnoreCase));
                                if (!string.IsNullOrWhiteSpace(remainFile))
                                {
                                    remainUploadFilesNames.Remove(remainFile);
                                }
                                break;
                            }
                        }

                        // Remembers that overwrite was already confirmed for this destination, so
                        // the file loop passes overwrite = true without asking again.
                        if (!isFileLocked.ContainsKey(sameFile.FullName))
                        {
                            isFileLocked.Add(sameFile.FullName, true);
                        }
                    }
                }

                // Failed cases check
                if (!remainUploadFilesNames.Any() && !originalFolders.Any())
                {
                    // All files were filtered out or declined and no folders were collected.
                    return;
                }

                // Any successful copy, file or folder content, is enough to resync the destination
                // at the end.
                int isSuccessCount = 0;

                // Files
                foreach (var remainUploadFile in remainUploadFilesNames)
                {
                    // Starts from the caller's overwrite flag; only sources that went through the
                    // clash prompts above are switched to true.
                    bool isFileOverwrite = overwrite;

                    // The source name leads to the existing destination path, which leads to the
                    // confirmation flag recorded above.
                    if (isFolderPassed.ContainsKey(remainUploadFile) && isFolderPassed.TryGetValue(remainUploadFile, out string sameFile))
                    {
                        if (isFileLocked.TryGetValue(sameFile, out bool isLocked))
                        {
                            if (isLocked)
                            {
                                // 이미 최초에 덮어쓰기 물어봤으므로
                                isFileOverwrite = true;
                            }
                            else
                            {
                                isFileOverwrite = overwrite;
                            }
                        }
                    }

                    // Folder paths are also in this list; UploadFile returns false for an existing
                    // directory, so they are skipped here and copied by the folder loop instead.
                    if (UploadFile(remainUploadFile, isFileOverwrite, out string targetFile))
                    {
                        isSuccessCount++;
                    }
                }

                // Folders
                foreach (var loop in originalFolders)
                {
                    // The relative target is rebuilt from the parent of the source root, so the
                    // root folder's own name is kept at the destination.
                    string originalSourcePath = loop.Key;
                    foreach (var nested in loop.Value)
                    {
                        FileInfo nestedInfo = new FileInfo(nested);
                        string adjustedRelativePath = string.Empty;
                        // A file directly in the source root maps to "<root name>": C:\in\A\x.txt
                        // becomes dest\A\x.txt.
                        if (string.Equals(originalSourcePath, nestedInfo.Directory.FullName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            adjustedRelativePath = nestedInfo.Directory.Name;
                        }
                        else
                        {
                            // A deeper file has the root's parent stripped: with root C:\in\A, the
                            // directory C:\in\A\B\c.txt lives in becomes "A\B", giving
                            // dest\A\B\c.txt.
                            if (nestedInfo.Directory.FullName.Length > originalSourcePath.Length)
                            {
                                DirectoryInfo parentInfo = new DirectoryInfo(originalSourcePath);
                                // Replace removes every occurrence of the parent path text, not
                                // only the leading one, before the separator is trimmed.
                                adjustedRelativePath = nestedInfo.Directory.FullName.Replace(parentInfo.Parent.FullName, string.Empty).TrimStart('\\').ToString();
                            }
                        }
                        // If neither branch matched, adjustedRelativePath stays empty and the file
                        // lands directly in the destination folder.
                        string destSubPath = Path.Combine(destPathAbsolutePath, adjustedRelativePath, nestedInfo.Name);

                        // Folder contents always overwrite. UploadFile also turns each dummy.file
                        // entry into an empty file at this target.
                        if (UploadFile(nested, true, out string targetFile, destSubPath))
                        {
                            isSuccessCount++;
                        }
                    }
                }

                // Refreshes the view only when something was written, so declining every prompt
                // leaves the view untouched.
                if (isSuccessCount > 0)
                {
                    await ViewModel.SyncDirectoryAsync(destinationRelativePath);
                }
            }
        }


        #region Sync

        /// <summary>
        /// Full sync of everything the service manages. Failures come back through exception rather
        /// than being thrown.
        /// </summary>
        public void Sync(out Exception exception)
        {
            SyncCore(out exception);
        }

        /// <summary>
        /// Targeted sync of one path in one direction, for example an upload right after a move.
        /// </summary>
        public void Sync(string path, EnumSyncType syncType, out Exception exception)
        {
            SyncCore(out exception, path, syncType);
        }

        /// <summary>
        /// Opens a fresh service client for each call and closes it in finally. A non-null
        /// exception out-parameter signals failure. The targeted call is used only when both path
        /// and syncType are supplied.
        /// </summary>
        private void SyncCore(out Exception exception, string path = null, EnumSyncType? syncType = null)
        {
            exception = null;
            try
            {
                // Client creation failures and exceptions from Close both end up in the outer
                // catch. A failure in Close replaces any exception recorded by the inner catch.
                FileManagerServiceClient client = FileManagerServiceClient.Create();
                try
                {
                    client.Open();
                    if (path != null && syncType != null)
                    {
                        client.Sync(path, syncType.Value);
                    }
                    else
                    {
                        client.Sync();
                    }
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                finally
                {
                    client.Close();
                }

            }
            catch (Exception ex)
            {
                exception = ex;
            }
        }

        #endregion

        /// <summary>
        /// Shows the properties dialog for the item. When the user confirms with a different
        /// display name it runs a rename through the view model. A null item does nothing.
        /// </summary>
        public async Task ShowPropertiesAsync(FileViewModel selectedItem)
        {
            if (selectedItem == null)
            {
                return;
            }

            Dialogs.Properties window = new Dialogs.Properties { DataContext = selectedItem, IsAdminMode = ViewModel.IsAdminMode };
            if (window.ShowDialog(AppManager.App.MainWindow) == EnumResult.OK)
            {
                // The comparison ignores case, so changing only the letter case in the dialog does
                // not start a rename.
                if (!string.Equals(window.DisplayName, selectedItem.DisplayName, StringComparison.InvariantCultureIgnoreCase))
                {
                    await ViewModel.RenameItemAsync(selectedItem, window.DisplayName);
                }
            }
        }

        public void ShowOfflineUnavailableWarningMessage()
        {
            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.W_OfflineUnavailable"), MessageBoxButton.OK, null, "#AppName#");
        }

        /// <summary>
        /// True only when the user answers Yes. Any other result, such as closing the box, counts
        /// as No.
        /// </summary>
        public bool ShowFileMaybeDifferentFromServerConfirmationMessage()
        {
            MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(this.GetString("MessageBoxText.Q_FileMaybeDifferentFromServer.Content"), MessageBoxButton.YesNo, null, "#AppName#");
            return result == MessageBoxResult.Yes;
        }

        public void ShowCannotRenameFileDueToFileBeingOpenedWarningMessage()
        {
            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CannotRenameItem_FileIsOpened"), MessageBoxButton.OK, null, "#AppName#");
        }

        public void ShowCannotRenameFolderWarningMessage()
        {
            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CannotRenameItem_FileInFolderInUse"), MessageBoxButton.OK, null, "#AppName#");
        }

        public void ShowExecutingCommandInOfflineModeMessage()
        {
            MessageBoxBase.ShowInformationLevelMessage(this.GetString("MessageBoxText.I_ExecutingCommandInOfflineMode"), MessageBoxButton.OK, null, "#AppName#");
        }

        /// <summary>
        /// Tri-state result: null when the dialog is cancelled, false when the folder exists or the
        /// path is too long (after a warning), and true once the folder is populated. Other
        /// exceptions propagate to the caller.
        /// </summary>
        public bool? CreateNewFolder(string currentDirectory, out string newFolderPath)
        {
            newFolderPath = string.Empty;

            CreateNewFolder dialog = new CreateNewFolder();
            // Modal, with no owner window passed.
            if (dialog.ShowDialog() == EnumResult.OK)
            {
                string newFolderDummyFile = Path.Combine(currentDirectory, dialog.NewFolderName);
                // Uses this class's GetFullPath, so currentDirectory is a view-relative path and
                // may start with "Home".
                string newFolderFullPath = GetFullPath(newFolderDummyFile);
                newFolderFullPath = CommonIO.GetPathWithLongPathPrefix(newFolderFullPath);

                // Checked before newFolderPath is set, so a clash leaves the out value empty.
                if (Directory.Exists(newFolderFullPath))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(string.Format(this.GetString("CreateNewFolderCommand.FolderAlreadyExists.Message"), dialog.NewFolderName), MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }

                // Set before creation is attempted, so a later "too long" result still reports the
                // intended path.
                newFolderPath = newFolderFullPath;

                try
                {
                    // Checked up front; the catch below handles the same condition when it is
                    // raised by the file system instead.
                    if (CommonIO.IsPathTooLongIncludingBuffer(newFolderFullPath))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("CreateNewFolderCommand.FolderNameTooLong.Message"), MessageBoxButton.OK, null, "#AppName#");
                        return false;
                    }

                    // CommonIO creates the folder; this is the only line here that writes to disk.
                    CommonIO.PopulateEmptyFolder(newFolderFullPath);
                }
                catch (Exception ex)
                {
                    // Only the path-too-long case becomes a warning and false; everything else is
                    // rethrown unchanged.
                    if (ex is System.IO.PathTooLongException)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("CreateNewFolderCommand.FolderNameTooLong.Message"), MessageBoxButton.OK, null, "#AppName#");
                        return false;
                    }

                    throw;
                }
                
                return true;
            }

            return null;
        }

        /// <summary>
        /// Starts another executable from the same folder as this assembly and passes the item's
        /// BreadcrumbPath wrapped in double quotes as its only argument. Launch errors are
        /// reported, not thrown.
        /// </summary>
        public void LaunchApplicationWithArgs(string targetAppName, FileViewModel fileViewModel)
        {
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), targetAppName), "\"" + fileViewModel.BreadcrumbPath + "\"");
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return;
            }
        }

        /// <summary>
        /// Copies the selected items and any items listed in their related-files sidecars to a
        /// folder the user picks. Only synced items are copied. A null selection throws, and an
        /// empty one returns before any dialog.
        /// </summary>
        public void DownloadFiles(IEnumerable<FileViewModel> selectedFiles)
        {
            if (selectedFiles == null)
            {
                throw new ArgumentNullException("selectedFiles");
            }

            if (!selectedFiles.Any())
            {
                return;
            }

            // A separate list so related items can be appended while the original selection is
            // still being enumerated.
            List<FileViewModel> downloadFiles = new List<FileViewModel>(selectedFiles);

            foreach (FileViewModel fileViewModel in selectedFiles)
            {
                string fileViewModelPath = fileViewModel.BreadcrumbPath;
                fileViewModelPath = CommonIO.GetPathWithLongPathPrefix(fileViewModelPath);

                // Sidecar name is the full item path plus ".relatedfiles", for example "a.mlx" →
                // "a.mlx.relatedfiles".
                string relatedFileName = fileViewModelPath + ".relatedfiles";
                if (File.Exists(relatedFileName))
                {
                    ArrayOfRelatedFile relatedFiles = new ArrayOfRelatedFile();

                    // Read or parse errors are swallowed and leave the empty list, so the item
                    // still downloads without its related files.
                    try
                    {
                        using (var readStream = File.OpenRead(relatedFileName))
                        {
                            var serializer = new XmlSerializer(typeof(ArrayOfRelatedFile));
                            relatedFiles = serializer.Deserialize(readStream) as ArrayOfRelatedFile;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Related file names are relative to the selected item's own folder.
                    foreach (var relatedFile in relatedFiles)
                    {
                        string parentDir = Path.GetDirectoryName(fileViewModelPath);
                        string relatedFileNamePath = Path.Combine(parentDir, relatedFile.FileName);

                        // Exact, case-sensitive match against the items currently listed in the
                        // view; related files not shown there are not added.
                        var find = ViewModel.FileFolderLists.FirstOrDefault(f => string.Equals(f.BreadcrumbPath, relatedFileNamePath));
                        if (find != null)
                        {
                            downloadFiles.Add(find);
                        }
                    }
                }
            }

            // downloadFiles always holds at least the original selection here, so this guard does
            // not fire after the empty check above.
            if (downloadFiles == null || downloadFiles.Count <= 0)
            {
                return;
            }

            // The target folder is chosen only after related items are collected; cancelling
            // copies nothing.
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
            {
                return;
            }
            string sourcePath = dialog.FileName;
            // Raised for the duration of the copies. The reset below is queued on the dispatcher
            // with a short delay.
            ViewModel.IsSyncing = true;
            // IsSynced is evaluated once per item before copying begins; unsynced selections are
            // skipped silently.
            foreach (var fileFullPath in downloadFiles.Where(f => f.IsSynced()).Select(f=>f.BreadcrumbPath).ToList())
            {
                this.DownloadFile(sourcePath, fileFullPath);
            }

            // Dispatcher.CurrentDispatcher belongs to the calling thread, so the reset runs on
            // that thread after about 100 ms.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(async () =>
            {
                await Task.Delay(100);
                ViewModel.IsSyncing = false;
            }));
        }

        /// <summary>
        /// Opens the file with its associated program. For non-ML files it hooks process exit so
        /// edits in the opened copy can be written back. Errors are reported rather than thrown.
        /// </summary>
        public void OpenFile(string absolutePath)
        {
            try
            {
                // ML files are launched without tracking, so closing them triggers no write-back.
                if (CommonIO.IsFileMLFile(absolutePath))
                {
                    Process.Start(absolutePath);
                }
                else
                {
                    // Process.Start returns null when no new process is started, for example when
                    // an already running program takes the file; no exit hook is attached then.
                    var openProcess = Process.Start(absolutePath);
                    if (openProcess != null)
                    {
                        openProcess.EnableRaisingEvents = true;
                        openProcess.Exited += Process_Exited;
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Opens a read stream first, which throws if the file is missing or cannot be read, and
        /// then launches the file. Nothing here catches exceptions.
        /// </summary>
        public void OpenFileAsReadOnly(string absolutePath)
        {
            File.OpenRead(absolutePath);

            Process.Start(absolutePath);
        }

        /// <summary>
        /// Exit handler for files opened through OpenFile. The opened copy sits in a subfolder, and
        /// its counterpart with the same name is one folder up. If the contents differ and admin
        /// mode is on, the user can overwrite the counterpart and upload it. Afterwards the
        /// subfolder is removed once none of its files is locked.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            Process sourceProc = sender as Process;
            if (sourceProc == null)
            {
                return;
            }
            
            // Exited fires on a thread-pool thread. The work is marshalled to the UI dispatcher
            // because it shows message boxes and reads the view model.
            Application.Current.Dispatcher.Invoke(delegate
            {
                try
                {
                    // StartInfo.FileName is the path passed to Process.Start in OpenFile.
                    string originalFilePath = sourceProc.StartInfo.FileName;
                    originalFilePath = CommonIO.GetPathWithLongPathPrefix(originalFilePath);

                    DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(originalFilePath));
                    // For an opened copy C:\cache\Docs\tmp\a.docx, the counterpart is
                    // C:\cache\Docs\a.docx.
                    string destPath = Path.Combine(info.Parent.FullName, Path.GetFileName(originalFilePath));
                    destPath = CommonIO.GetPathWithLongPathPrefix(destPath);

                    // MD5 of both files decides whether anything changed. Equal hashes skip the
                    // prompt entirely.
                    string sourceHash = CommonIO.CalculateFileMD5Hash(originalFilePath);
                    string destHash = CommonIO.CalculateFileMD5Hash(destPath);

                    // Outside admin mode, edits are never written back, though the temporary
                    // folder is still cleaned up.
                    if (!string.Equals(sourceHash, destHash) && ViewModel.IsAdminMode)
                    {
                        string fileName = Path.GetFileName(destPath);
                        if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString("MessageBoxText.Q_ConfirmOverwriteExistingFile", fileName), MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.Yes)
                        {
                            // Passing true also starts an immediate upload sync in the background.
                            OverwriteFileForUpload(originalFilePath, destPath, true);
                        }
                    }
                    
                    // Delete all check
                    if (!info.EnumerateFiles().Any(f => CommonIO.IsFileLocked(f)))
                    {
                        // Recursive delete of the whole temporary folder, including the opened
                        // copy.
                        Directory.Delete(info.FullName, true);
                    }
                }
                catch (Exception ex2)
                {
                    this.HandleException(ex2, true);
                }
            });

        }

        /// <summary>
        /// Copies sourceFile over targetFile, refreshes the target's metadata from the written
        /// file, and marks it for upload. With syncNow it also starts a targeted upload sync on a
        /// pool thread and ignores that sync's result.
        /// </summary>
        public void OverwriteFileForUpload(string sourceFile, string targetFile, bool syncNow)
        {
            var sourceFilePath = sourceFile;
            var originalFilePath = targetFile;

            string sourceFilePath2 = CommonIO.GetPathWithLongPathPrefix(sourceFilePath);
            originalFilePath = CommonIO.GetPathWithLongPathPrefix(originalFilePath);

            // Overwrite is true, so an existing target is replaced without a prompt.
            File.Copy(sourceFilePath2, originalFilePath, true);
            // Describes the target after the copy, so the metadata gets the new size and write
            // time.
            FileInfo sourceFileInfo = new FileInfo(originalFilePath);

            MLFileMetadata metadata = MLFileMetadata.Load(originalFilePath);
            if (metadata != null)
            {
                // Data update
                metadata.UpdatedAt = sourceFileInfo.LastWriteTimeUtc;
                // Cast to int in the default unchecked context: a file larger than 2,147,483,647
                // bytes wraps to a wrong value.
                metadata.FileSize = (int)sourceFileInfo.Length;

                // Saved only when metadata already exists for the target; a file without metadata
                // gets none here.
                metadata.Save();
            }

            // Marked whether or not syncNow is set, so the service uploads it on its next pass.
            CommonIO.MarkFileForUpload(originalFilePath);

            // Async로 수행해야 할 경우는 서비스로 수행할 것
            if (syncNow)
            {
                // Fire-and-forget: the caller returns at once and the sync exception is discarded.
                Task.Run(new Action(() =>
                {
                    Exception ex = null;
                    this.Sync(originalFilePath, EnumSyncType.Upload, out ex);
                }));
            }
        }

        /// <summary>
        /// Asks the service to download the item behind a cache entry, then opens the result. The
        /// download target is the entry's path without its extension. Failure shows a warning and
        /// errors are reported, not thrown.
        /// </summary>
        public void DownloadFileBackground(string fileAbsolutePath)
        {
            fileAbsolutePath = CommonIO.GetPathWithLongPathPrefix(fileAbsolutePath);

            string downloadFolder = Path.GetDirectoryName(fileAbsolutePath);
            // For C:\cache\Docs\a.docx, the download root becomes C:\cache\Docs\a.
            string fileName = Path.GetFileNameWithoutExtension(fileAbsolutePath);

            string destinationRoot = Path.Combine(downloadFolder, fileName);
            destinationRoot = CommonIO.GetPathWithLongPathPrefix(destinationRoot);

            FileManagerServiceClient client = FileManagerServiceClient.Create();
            try
            {
                client.Open();

                // A false result is treated as a failed download, and nothing is opened.
                if (client.DownloadFile(destinationRoot))
                {
                    Process.Start(destinationRoot);
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(string.Format(this.GetString("MessageBoxText.W_DownloadFileBackgroundFailed"), fileName), MessageBoxButton.OK, null, "#AppName#");
                    return;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return;
            }
            finally
            {
                // A faulted channel is not closed, because Close on a faulted WCF client throws.
                if (client != null && client.State != CommunicationState.Faulted)
                {
                    client.Close();
                }
            }
        }

        /// <summary>
        /// Moves every cut item into currentDirectory, top of the stack first. MoveSelectedItem
        /// pops each entry it handles. False from it stops the paste and leaves the remaining items
        /// queued; null means skip and continue. A blank directory throws.
        /// </summary>
        public bool PasteFileFromCut(string currentDirectory)
        {
            if (string.IsNullOrWhiteSpace(currentDirectory))
            {
                throw new ArgumentNullException("currentDirectory");
            }

            // Termination depends on MoveSelectedItem popping on each true or null path, since
            // Peek alone never shrinks the stack.
            while (FileFolderCutStack.Count > 0)
            {
                FileViewModel cutItem = FileFolderCutStack.Peek();

                // Only an explicit false stops the loop; a null result (item skipped) continues
                // with the next entry.
                if (this.MoveSelectedItem(currentDirectory, cutItem.BreadcrumbPath, true) == false)
                {
                    return false;
                }

            }

            // Once the stack is empty, every running instance is told to clear its own cut stack
            // as well.
            if (FileFolderCutStack.Count == 0)
            {
                SendClearStackMessage(ItemOperationType.Cut);
            }
            return true;
        }

        /// <summary>
        /// Empties one of the two stacks; other operation types are ignored.
        /// </summary>
        public void ClearFileFolderStack(ItemOperationType type)
        {
            switch (type)
            {
                case ItemOperationType.Copy:
                    FileFolderCopyStack.Clear();
                    break;
                case ItemOperationType.Cut:
                    FileFolderCutStack.Clear();
                    break;
            }
        }

        /// <summary>
        /// Public move that never touches the cut stack, because isCutting is false.
        /// </summary>
        public bool? MoveSelectedItem(string currentDirectory, string sourceItem)
        {
            return MoveSelectedItem(currentDirectory, sourceItem, false);
        }

        /// <summary>
        /// Raising the event triggers Manager_ClipboardChanged, which pulls the clipboard payload
        /// into the stacks.
        /// </summary>
        public void NotifyClipboardChanged()
        {
            ClipboardChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Places the items on the system clipboard under the Serializable format and immediately
        /// reloads the stacks from it. The payload must therefore survive clipboard serialization.
        /// </summary>
        public void AddToClipboard(IEnumerable<FileViewModel> item, ItemOperationType type)
        {
            ItemClipboardData data = new ItemClipboardData
            {
                Items = item,
                OperationType = type,
            };

            // Replaces whatever the clipboard held before.
            Clipboard.SetData(DataFormats.Serializable, data);
            NotifyClipboardChanged();
        }

        /// <summary>
        /// Broadcasts "clear this stack" to every process named MLFileManager, including this one,
        /// by sending WM_COPYDATA to each main window. Errors are reported, not thrown.
        /// </summary>
        public void SendClearStackMessage(ItemOperationType type)
        {
            try
            { 
                // Matches by process name only. A process without a main window has a zero handle
                // there.
                foreach (var proc in Process.GetProcessesByName("MLFileManager"))
                {
                    string args = WindowAction.GetClearStackAction(type);

                    NativeMethods.COPYDATASTRUCT strData;
                    // dwData carries the receiver's own window handle, not a numeric code.
                    strData.dwData = proc.MainWindowHandle;
                    strData.lpData = args;
                    // Length in characters plus one for the terminator. The message text is plain
                    // ASCII built by WindowAction.
                    strData.cbData = (args.Length + 1);

                    // SendMessage waits until each receiver has handled the message, so a hung
                    // instance blocks this loop.
                    NativeMethods.SendMessage(proc.MainWindowHandle, NativeMethods.WM_COPYDATA, IntPtr.Zero, ref strData);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Starts a new cut: it drops any pending copy, clears the cutting flag on the old cut
        /// items, flags the new ones, and puts them on the clipboard. The cut stack itself is
        /// refilled by the clipboard handler.
        /// </summary>
        public void CutItems(IEnumerable<FileViewModel> items)
        {
            // Cut and copy are exclusive, so a pending copy is discarded.
            if (FileFolderCopyStack.Any())
            {
                FileFolderCopyStack.Clear();
            }

            // Old items lose their cut styling before the stack is emptied.
            if (FileFolderCutStack.Any())
            {
                foreach (FileViewModel item in FileFolderCutStack)
                {
                    if (item.IsCutting)
                    {
                        item.IsCutting = false;
                    }
                }
                FileFolderCutStack.Clear();
            }

            // Only items collected here reach the clipboard.
            List<FileViewModel> newStackItems = new List<FileViewModel>();
            foreach (FileViewModel item in items)
            {
                // The stack was just emptied above, so this check passes for every item.
                if (!FileFolderCutStack.Contains(item, new FileViewModelComparer()))
                {
                    item.IsCutting = true;
                    newStackItems.Add(item);
                }
            }

            // An empty selection leaves the clipboard untouched.
            if (newStackItems.Any())
            {
                AddToClipboard(newStackItems, ItemOperationType.Cut);
            }
        }

        /// <summary>
        /// Starts a new copy: it flags the items as copying, cancels any pending cut, empties the
        /// copy stack, and puts the items on the clipboard so the handler refills it.
        /// </summary>
        public void CopyItems(IEnumerable<FileViewModel> items)
        {
            foreach (FileViewModel item in items)
            {
                item.IsCopying = true;
                item.IsCutting = false;
            }

            // Pending cut items lose their flag and the grid is redrawn so their cut styling
            // disappears.
            if (FileFolderCutStack.Any())
            {
                foreach (FileViewModel item in FileFolderCutStack)
                {
                    item.IsCutting = false;
                }

                // Needs ViewModel.MainWindow, so this path runs only with a window attached.
                ViewModel.MainWindow.GetGridControl().RefreshData();
                FileFolderCutStack.Clear();
            }

            // Emptied unconditionally so the clipboard reload starts from a clean stack.
            FileFolderCopyStack.Clear();

            List<FileViewModel> newStackItems = new List<FileViewModel>();
            foreach (FileViewModel item in items)
            {
                if (!FileFolderCopyStack.Contains(item, new FileViewModelComparer()))
                {
                    newStackItems.Add(item);
                }
            }

            if (newStackItems.Any())
            {
                AddToClipboard(newStackItems, ItemOperationType.Copy);
            }
        }

        /// <summary>
        /// Moves one file or folder. Returns true after a file move or any directory attempt, false
        /// when the user stops or the source equals the destination, and null to skip one item
        /// while a multi-item paste continues. With isCutting set it pops the cut stack on each
        /// exit path except the file-path-too-long one.
        /// </summary>
        private bool? MoveSelectedItem(string currentDirectory, string sourceItem, bool isCutting)
        {
            if (string.IsNullOrWhiteSpace(currentDirectory))
            {
                throw new ArgumentNullException("currentDirectory");
            }
            if (string.IsNullOrWhiteSpace(sourceItem))
            {
                throw new ArgumentNullException("sourceItem");
            }
            // Prefixed before the File/Directory test so long paths resolve.
            sourceItem = CommonIO.GetPathWithLongPathPrefix(sourceItem);
            // Built without a long-path prefix, while sourceItem now carries one; the prefix check
            // below compares the two as strings.
            string publicFolderDir = Path.Combine(AppManager.App.CacheRootPath, "Public");

            // The file branch targets currentDirectory; the directory branch further down targets
            // the selected folder instead.
            if (CommonIO.IsFile(sourceItem))
            {
                string fileName = Path.GetFileName(sourceItem);

                // currentDirectory is used as an absolute path here, with no Home or cache
                // mapping.
                string destPath = Path.Combine(currentDirectory, fileName);
                destPath = CommonIO.GetPathWithLongPathPrefix(destPath);

                bool overrideCase = false;

                FileInfo info = new FileInfo(sourceItem);
                bool isLocked = false;

                // Each "Yes" re-checks the lock; "No" abandons this file and returns null.
                while (CommonIO.IsFileLocked(info))
                {
                    if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CannotMoveFile_FileInUse", Path.GetFileName(sourceItem)), MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.No)
                    {
                        isLocked = true;
                        break;
                    }
                }

                // Null lets PasteFileFromCut move on to the next cut item.
                if (isLocked)
                {
                    if (isCutting == true)
                    {
                        FileFolderCutStack.Pop();
                    }
                    return null;
                }

                // Moving a file onto itself is refused with an information box. False stops the
                // whole paste.
                if (string.Equals(sourceItem, destPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    MessageBoxBase.ShowInformationLevelMessage(this.GetString("CutCommand.InfoSourceDestinationSame.Content"), MessageBoxButton.OK, null, "#AppName#");
                    if (isCutting == true)
                    {
                        FileFolderCutStack.Pop();
                    }
                    return false;
                }

                // 공용Root -> 홈Root
                if (sourceItem.StartsWith(publicFolderDir) && !destPath.StartsWith(publicFolderDir))
                {
                    // Moving out of the Public area needs confirmation. Declining stops the paste
                    // with false.
                    MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(string.Format(this.GetString("CutCommand.ConfirmMoveItemFromPublicFolder.Content"), fileName), MessageBoxButton.YesNo, null, "#AppName#");
                    if (result == MessageBoxResult.No)
                    {
                        if (isCutting == true)
                        {
                            FileFolderCutStack.Pop();
                        }
                        return false;
                    }
                }

                // Returns before the pop, so with isCutting the entry stays on the stack.
                if (CommonIO.IsPathTooLongIncludingBuffer(destPath))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("CutCommand.DestinationItemPathTooLong.Content", fileName), MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }

                // 대상 위치의 파일이 이미 존재하는 경우 덮어쓸건지 물어봄.
                if (File.Exists(destPath))
                {
                    // Default button is No, so pressing Enter keeps the existing file.
                    MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(string.Format(this.GetString("CutCommand.ConfirmOverwriteItem.Content"), fileName), MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#");
                    if (result != MessageBoxResult.Yes)
                    {
                        // With other items still queued, declining skips just this file (null).
                        // For the last item it ends the paste (false).
                        if (FileFolderCutStack.Count > 1)
                        {
                            if (isCutting == true)
                            {
                                FileFolderCutStack.Pop();
                            }
                            return null;
                        }

                        // 복사 취소
                        if (isCutting == true)
                        {
                            FileFolderCutStack.Pop();
                        }
                        return false;
                    }

                    overrideCase = true;
                }

                // Popped before the move, so an exception from here on does not leave the item on
                // the stack.
                if (isCutting == true)
                {
                    FileFolderCutStack.Pop();
                }

                // overrideCase is true only after the user confirmed overwriting above.
                CommonIO.ReplaceFile(sourceItem, destPath, overrideCase);

                // The login id names the per-user folder under Config that holds this file's data
                // folder.
                string loginId = string.Empty;
                try
                {
                    var conn = AppManager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                    if (conn != null)
                    {
                        loginId = conn.LoginId;
                    }
                }
                catch
                { }

                // Thrown after the file has already been moved, so the sidecar and data-folder
                // moves below do not happen in that case.
                if (string.IsNullOrWhiteSpace(loginId))
                {
                    throw new System.InvalidOperationException();
                }

                // Related files
                var relatedFileName = sourceItem + ".relatedfiles";
                if (File.Exists(relatedFileName))
                {
                    string destRelatedFileName = destPath + ".relatedfiles";

                    CommonIO.MoveFile(relatedFileName, destRelatedFileName, true);
                }

                // Properties & locks
                string sourceDataFolder = Path.Combine(AppManager.App.CacheRootPath, "Config", loginId, CommonIO.GetRelativePath(sourceItem, null) + ".data");
                string destDataFolder = Path.Combine(AppManager.App.CacheRootPath, "Config", loginId, CommonIO.GetRelativePath(destPath, null) + ".data");
                // The data folder is Config\<login id>\<relative path>.data. Its non-metadata
                // files are moved one by one with the source folder prefix replaced by the
                // destination one; the source folder itself is not removed here.
                if (Directory.Exists(sourceDataFolder))
                {
                    if (!Directory.Exists(destDataFolder))
                    {
                        Directory.CreateDirectory(destDataFolder);
                    }
                    foreach (FileInfo fileSource in new DirectoryInfo(sourceDataFolder).GetFiles("*", System.IO.SearchOption.AllDirectories))
                    {
                        string name = fileSource.FullName;
                        name = CommonIO.GetPathWithLongPathPrefix(name);

                        // Plain text replacement of the folder prefix, so nested files keep their
                        // subfolder structure under the destination.
                        string destination = name.Replace(sourceDataFolder, destDataFolder);
                        // Metadata files stay in the old data folder.
                        if (!CommonIO.IsFileMetadataFile(name))
                        {
                            CommonIO.MoveFile(name, destination, true);
                        }
                    }
                }
            }
            else // Directory
            {
                // Folders are copied then deleted through MoveItems and an upload sync is run on
                // the source path. Errors are reported, and true is returned regardless.
                DirectoryInfo info = new DirectoryInfo(sourceItem);

                // The destination comes from the selected view folder, not from currentDirectory.
                string currentPath = CommonIO.GetPathWithLongPathPrefix(CommonIO.GetFullPath(SelectedItemPath));

                string folderName = info.Name;
                string destPath = Path.Combine(currentPath, folderName);
                
                try
                {
                    if (string.Equals(sourceItem, destPath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBoxBase.ShowInformationLevelMessage(this.GetString("CutCommand.InfoSourceDestinationSame.Content"), MessageBoxButton.OK, null, "#AppName#");

                        if (isCutting == true)
                        {
                            FileFolderCutStack.Pop();
                        }

                        return false;
                    }

                    if (CommonIO.IsPathTooLongIncludingBuffer(destPath))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("CutCommand.DestinationItemPathTooLong.Content", folderName), MessageBoxButton.OK, null, "#AppName#");
                        return false;
                    }

                    // parentDir is not used by this caller.
                    this.MoveItems(sourceItem, destPath, folderName, out string parentDir);

                    Exception ex = null;
                    // Syncing the source path uploads the deletion markers MoveItems left there.
                    // Its exception is not checked.
                    AppManager.Windows.Sync(sourceItem, EnumSyncType.Upload, out ex);
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, true);
                }
                finally
                {
                    // Pops in finally, so the item leaves the cut stack even when the move threw.
                    // The earlier same-path exit already popped and does not pop twice only
                    // because the stack may then be empty.
                    if (FileFolderCutStack.Any())
                    {
                        if (isCutting == true)
                        {
                            FileFolderCutStack.Pop();
                        }
                    }
                }
            }

            // Also reached after a directory move that failed and was only reported.
            return true;
        }

        /// <summary>
        /// Copies a file or folder into the destination's parent under folderName and marks every
        /// copied non-metadata file for upload, leaving the source untouched.
        /// </summary>
        private void CopyItems(string sourceItem, string destinationPath, string folderName)
        {
            sourceItem = CommonIO.GetPathWithLongPathPrefix(sourceItem);
            destinationPath = CommonIO.GetPathWithLongPathPrefix(destinationPath);

            using (FileOperation operation = new FileOperation(new FileOperationProgressSink()))
            {
                // The shell copy may rename on a clash, which is why names are taken from the
                // results instead of from the arguments.
                operation.CopyItem(sourceItem, Path.GetDirectoryName(destinationPath), folderName, true);
                operation.PerformOperations();

                // Drains the shared results completely, even entries that are not PostCopyItem
                // events.
                while ((FileOperationResults != null) && (FileOperationResults.Count > 0))
                {
                    FileOperationResult result = FileOperationResults.Pop();
                    // Only completed-copy events matter; each one names one written item and its
                    // parent folder.
                    if (result != null && result.Event == FileOperationProgress.PostCopyItem)
                    {
                        string oldName = result.Item;
                        string fullPath = Path.Combine(result.Parent, oldName);
                        fullPath = CommonIO.GetPathWithLongPathPrefix(fullPath);

                        // Folders copied by the same operation also raise events; only files are
                        // marked.
                        if (CommonIO.IsFile(fullPath))
                        {
                            if (!CommonIO.IsFileMetadataFile(fullPath))
                            {
                                CommonIO.MarkFileForUpload(fullPath);
                            }
                        }
                    }
                }
            }
        }
       
        #region Move Directory & Sync

        /// <summary>
        /// Moves a file or folder by shell copy, then marks the source's files for deletion and
        /// moves its Config data folder to a sibling named folderName. RenameItem passes the same
        /// path for source and destination, so the copy lands in the same parent under the new
        /// name. COM errors are swallowed without a message.
        /// </summary>
        private void MoveItems(string sourceItem, string destinationPath, string folderName, out string parentDir)
        {
            parentDir = string.Empty;

            try
            {
                sourceItem = CommonIO.GetPathWithLongPathPrefix(sourceItem);
                destinationPath = CommonIO.GetPathWithLongPathPrefix(destinationPath);

                using (FileOperation operation = new FileOperation(new FileOperationProgressSink()))
                {
                    // The destination's parent folder plus folderName decides the final name.
                    operation.CopyItem(sourceItem, Path.GetDirectoryName(destinationPath), folderName, true);
                    operation.PerformOperations();
                    // Results are popped last-in first-out, so parentDir records the parent from
                    // the most recently pushed event.
                    while ((FileOperationResults != null) && (FileOperationResults.Count > 0))
                    {
                        FileOperationResult result = FileOperationResults.Pop();
                        if (result != null && result.Event == FileOperationProgress.PostCopyItem)
                        {
                            string oldName = result.Item;
                            string parent = result.Parent;
                            // Only the first popped parent is kept.
                            if(string.IsNullOrWhiteSpace(parentDir))
                            {
                                parentDir = parent;
                            }
                            string fullPath = Path.Combine(parent, oldName);
                            
                            if (CommonIO.IsFile(fullPath))
                            {
                                if (!CommonIO.IsFileMetadataFile(fullPath))
                                {
                                    CommonIO.MarkFileForUpload(fullPath);
                                }
                            }
                        }
                    }
                }

                // Delete
                DeleteItems(sourceItem, out List<FileInfo> itemsNotDeleted);

                // Sync
                MoveItemsInConfigFolder(sourceItem, folderName);
            }
            catch (Exception ex)
            {
                // Every non-COM error is reported; a COMException from the shell operation ends
                // the move silently.
                if (!(ex is System.Runtime.InteropServices.COMException))
                {
                    this.HandleException(ex, true);
                }
            }
        }

        /// <summary>
        /// Drag-and-drop move into destinationPath. It returns false when the item already sits
        /// there, when it stays locked, or on error. Otherwise it copies, marks copied files for
        /// upload with a fresh write time, and marks or deletes the source. It does not move the
        /// Config data folder. Message boxes are marshalled to the grid's dispatcher because this
        /// can run off the UI thread.
        /// </summary>
        public bool MoveItemsByDragDrop(string sourceItem, string destinationPath, out string parentDir, out string resultFileNameFullPath)
        {
            parentDir = string.Empty;
            resultFileNameFullPath = string.Empty;
            try
            {
                sourceItem = CommonIO.GetPathWithLongPathPrefix(sourceItem);
                destinationPath = CommonIO.GetPathWithLongPathPrefix(destinationPath);

                bool isItemFile = CommonIO.IsFile(sourceItem);

                // Dropping an item into the folder it already lives in is a no-op that returns
                // false.
                if (isItemFile)
                {
                    string dest = Path.Combine(destinationPath, Path.GetFileName(sourceItem));
                    if (string.Equals(sourceItem, dest, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
                else
                {
                    string dest = Path.Combine(destinationPath, Path.GetFileName(sourceItem));
                    if (string.Equals(sourceItem, dest, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }

                // Files are tested with a file lock check and folders with a directory-wide one.
                bool isFileLocked = false;

                do
                {
                    // If the dragged file is being edited or locked, e.g. a ppt file
                    isFileLocked = isItemFile ? CommonIO.IsFileLocked(new FileInfo(sourceItem)) : CommonIO.IsDirectoryLocked(new DirectoryInfo(sourceItem));

                    if (isFileLocked == false)
                    {
                        break;
                    }

                    MessageBoxResult result = MessageBoxResult.None;
                    // Blocks until the user answers on the UI thread; the answer is carried out
                    // through result.
                    ViewModel.MainWindow.GetGridControl().Dispatcher.Invoke(new Action(() =>
                    {
                        string messageBoxTextId = isItemFile ? "MessageBoxText.W_CannotMoveFile_FileInUse" : "MessageBoxText.W_CannotMoveFolder_FileInUse";

                        result = MessageBoxBase.ShowWarnningLevelMessage(this.GetString(messageBoxTextId, Path.GetFileName(sourceItem))
                                                                         , MessageBoxButton.YesNo, null, "#AppName#");
                    }));

                    // "Yes" loops back and tests the lock again; "No" gives up with isFileLocked
                    // still true.
                    if (result == MessageBoxResult.No)
                    {
                        break;
                    }
                }
                while (true);

                if (isFileLocked)
                {
                    return false;
                }

                // Copying into destinationPath keeps the original name unless the shell renames on
                // a clash.
                using (FileOperation operation = new FileOperation(new FileOperationProgressSink()))
                {
                    // The name is taken from the last segment, without the extension stripped, for
                    // files and folders alike.
                    string oldName = CommonIO.IsFile(sourceItem) ? Path.GetFileName(sourceItem) : new DirectoryInfo(sourceItem).Name;

                    operation.CopyItem(sourceItem, destinationPath, oldName, true);
                    operation.PerformOperations();
                    while ((FileOperationResults != null) && (FileOperationResults.Count > 0))
                    {
                        FileOperationResult result = FileOperationResults.Pop();
                        if (result != null && result.Event == FileOperationProgress.PostCopyItem)
                        {
                            oldName = result.Item;
                            string parent = result.Parent;
                            if (string.IsNullOrWhiteSpace(parentDir))
                            {
                                parentDir = parent;
                            }
                            string fullPath = Path.Combine(parent, oldName);
                           
                            // Overwritten on every completed-copy event, so it ends up as the path
                            // from the last popped, that is the earliest pushed, result.
                            resultFileNameFullPath = fullPath;
                            if (CommonIO.IsFile(fullPath))
                            {
                                if (!CommonIO.IsFileMetadataFile(fullPath))
                                {
                                    CommonIO.MarkFileForUpload(fullPath);
                                    try
                                    {
                                        // Stamps the copy with the current UTC time. Failures are
                                        // ignored because the copy is already marked for upload.
                                        File.SetLastWriteTimeUtc(fullPath, DateTime.UtcNow);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                // Delete
               if(CommonIO.IsFile(sourceItem))
               {
                    // A file source is only marked for deletion, and only when unlocked and still
                    // present.
                    DeleteFile(sourceItem);
               }
               else
               {
                    // A folder source goes through the recursive delete, which marks files or
                    // removes an effectively empty folder.
                    DeleteItems(sourceItem, out List<FileInfo> itemsNotDeleted);
                }

                // True even when some source files could not be marked for deletion.
                return true;
            }
            catch (Exception e)
            {
                // As in MoveItems, COM errors return false without a message; others are reported
                // on the UI thread.
                if (!(e is System.Runtime.InteropServices.COMException))
                {
                    ViewModel.MainWindow.GetGridControl().Dispatcher.Invoke(new Action(() =>
                    {
                        this.HandleException(e, true);
                    }));
                }

                return false;
            }
        }

        /// <summary>
        /// Moves a folder's Config data tree to a sibling folder named folderName. It empties that
        /// sibling, copies every file into it, marks the copies for upload, then deletes the source
        /// through DeleteItems and runs an upload sync. A sync failure is rethrown. It returns
        /// early when there is no data or the name is unchanged.
        /// </summary>
        private void MoveItemsInConfigFolder(string sourceItem, string folderName)
        {
            sourceItem = CommonIO.GetPathWithLongPathPrefix(sourceItem);
            string loginId = string.Empty;
            // Without an SAS connection loginId stays empty, and Path.Combine skips the empty
            // segment, giving Config\<relative path>.
            var conn = AppManager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
            if (conn != null)
            {
                loginId = conn.LoginId;
            }

            // Unlike the file case in MoveSelectedItem, folder data has no ".data" suffix.
            string sourceDataFolder = Path.Combine(AppManager.App.CacheRootPath, "Config", loginId, CommonIO.GetRelativePath(sourceItem,null));
            if (!Directory.Exists(sourceDataFolder))
            {
                return;
            }

            // Always a sibling of the source: only the last segment changes.
            string destDataFolder = Path.Combine(Path.GetDirectoryName(sourceDataFolder), folderName);
            // Ignoring case, a rename that changes only letter case counts as the same folder and
            // returns here.
            if (string.Equals(destDataFolder, sourceDataFolder, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
           
            // Any existing destination content is cleared first, because CopyTo below does not
            // overwrite and would throw on a clash.
            if (!Directory.Exists(destDataFolder))
            {
                Directory.CreateDirectory(destDataFolder);
            }
            DirectoryInfo di = new DirectoryInfo(destDataFolder);

            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }

            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                dir.Delete(true);
            }

            // The recursive listing keeps nested structure through the prefix replacement below.
            foreach (FileInfo fileSource in new DirectoryInfo(sourceDataFolder).GetFiles("*", System.IO.SearchOption.AllDirectories))
            {
                string destination = fileSource.FullName.Replace(sourceDataFolder, destDataFolder);
                destination = CommonIO.GetPathWithLongPathPrefix(destination);
                string parent = Path.GetDirectoryName(destination);
                if (!Directory.Exists(parent))
                {
                    Directory.CreateDirectory(parent);
                }
                // Copied, not moved; the source tree is removed afterwards by DeleteItems.
                fileSource.CopyTo(destination);

                if (CommonIO.IsFile(destination))
                {
                    if (!CommonIO.IsFileMetadataFile(destination))
                    {
                        CommonIO.MarkFileForUpload(destination);
                    }
                }
            }
            // Delete source data folder
            DeleteItems(sourceDataFolder, out List<FileInfo> itemsNotDeleted);

            // Uploads the new data tree right away through a fresh service client.
            Exception ex = null;
            AppManager.Windows.Sync(destDataFolder, EnumSyncType.Upload, out ex);

            if (ex != null)
            {
                // Rethrown so MoveItems reports it through its own catch.
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Marks a single existing, unlocked file for deletion. Folders, missing paths and locked
        /// files are left alone without any message.
        /// </summary>
        private void DeleteFile(string sourceItem)
        {
            if (!CommonIO.IsFile(sourceItem))
            {
                return;
            }

            if (!File.Exists(sourceItem))
            {
                return;
            }
           
            if (CommonIO.IsFile(sourceItem))
            {
                if (File.Exists(sourceItem))
                {
                    // A locked file is skipped silently; callers get no list of failures from this
                    // method.
                    if (!CommonIO.IsFileLocked(new FileInfo(sourceItem)))
                    {
                        CommonIO.MarkFileForDeletion(sourceItem);
                    }
                }
            }
        }
        /// <summary>
        /// Recursively marks every unlocked file under sourceItem for deletion and removes its
        /// metadata. Locked files are returned in itemsNotDeleted. A folder holding only sidecar or
        /// metadata files, or nothing at all, is deleted from disk immediately. A blank path
        /// throws, and a missing folder returns with an empty list.
        /// </summary>
        private void DeleteItems(string sourceItem, out List<FileInfo> itemsNotDeleted)
        {
            itemsNotDeleted = new List<FileInfo>();

            if (string.IsNullOrWhiteSpace(sourceItem))
            {
                throw new ArgumentNullException("sourceItem");
            }
            sourceItem = CommonIO.GetPathWithLongPathPrefix(sourceItem);

            DirectoryInfo dir = new DirectoryInfo(sourceItem);
            if (!dir.Exists)
            {
                return;
            }

            // Sidecar and metadata files are excluded, so they never get deletion markers of their
            // own.
            List<FileInfo> files = dir.EnumerateFiles("*.*", SearchOption.AllDirectories).Where(fileInfo => {
                string filePath = fileInfo.FullName;
                if (CommonIO.IsFileRelatedFilesFile(filePath) || CommonIO.IsFileMetadataFile(filePath))
                {
                    return false;
                }
                return true;
            }).ToList();

            // The folder is physically removed only when nothing qualifying is inside; otherwise
            // the files stay on disk with markers.
            if (files.Any())
            {
                foreach (FileInfo file in files)
                {
                    string fileName = file.FullName;
                    fileName = CommonIO.GetPathWithLongPathPrefix(fileName);

                    if (!CommonIO.IsFileLocked(file))
                    {
                        CommonIO.MarkFileForDeletion(fileName);

                        // The metadata goes as soon as the file is marked, before the service has
                        // processed the deletion.
                        if (MLFileMetadata.Exists(fileName))
                        {
                            MLFileMetadata.Delete(fileName);
                        }
                    }
                    else
                    {
                        // Locked files keep no marker and are listed so callers can show which
                        // ones stayed.
                        itemsNotDeleted.Add(file);
                    }
                }
            }
            else
            {
                // Errors from the recursive delete are handled without a message box.
                try
                {
                    Directory.Delete(sourceItem, true);
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Copies every item in the copy stack into currentDirectory. Files land there; folders
        /// land in the selected view folder. The stack is read, not popped, so the same items can
        /// be pasted again. Copy errors are reported per item, but a path-too-long result stops the
        /// paste with false.
        /// </summary>
        public bool PasteFileFromCopy(string currentDirectory)
        {
            if (string.IsNullOrWhiteSpace(currentDirectory))
            {
                throw new ArgumentNullException("currentDirectory");
            }

            // Prefixed once so every destination built from it is long-path capable.
            currentDirectory = CommonIO.GetPathWithLongPathPrefix(currentDirectory);

            // With a non-empty stack nothing is popped, so the clear broadcast at the end only
            // runs when the stack was empty to begin with.
            if (FileFolderCopyStack.Count > 0)
            {
                // Stack enumeration runs from the top, so the most recently added item is pasted
                // first.
                foreach (var copyItem in FileFolderCopyStack)
                {
                    string copyItemPath = copyItem.BreadcrumbPath;
                    copyItemPath = CommonIO.GetPathWithLongPathPrefix(copyItemPath);

                    if (CommonIO.IsFile(copyItemPath))
                    {
                        string fileName = Path.GetFileName(copyItemPath);
                        string destPath = Path.Combine(currentDirectory, fileName);

                        try
                        {
                            // A clash goes through the shell copy, which can store the copy under
                            // a new name instead of overwriting.
                            if (File.Exists(destPath))
                            {
                                // The length check runs only in the clash branch; the plain copy
                                // below has none.
                                if (CommonIO.IsPathTooLongIncludingBuffer(destPath))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("CopyCommand.DestinationItemPathTooLong.Content", fileName), MessageBoxButton.OK, null, "#AppName#");
                                    return false;
                                }

                                // The overwrite argument is true, but the final name is read back
                                // from the results, so destPath follows any renaming.
                                using (FileOperation operation = new FileOperation(new FileOperationProgressSink()))
                                {
                                    operation.CopyItem(copyItemPath, Path.GetDirectoryName(destPath), fileName, true);
                                    operation.PerformOperations();
                                    while ((FileOperationResults != null) && (FileOperationResults.Count > 0))
                                    {
                                        FileOperationResult result = FileOperationResults.Pop();
                                        if (result != null && result.Event == FileOperationProgress.PostCopyItem)
                                        {
                                            // destPath is updated so the sidecar copy below
                                            // follows the renamed file.
                                            fileName = result.Item;
                                            destPath = Path.Combine(currentDirectory, fileName);

                                            if (!CommonIO.IsFileMetadataFile(destPath))
                                            {
                                                CommonIO.MarkFileForUpload(destPath);
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // Without a clash the file is copied directly to its own name.
                                CommonIO.CopyFile(copyItemPath, destPath, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.HandleException(ex, true);
                        }

                        //로컬의 관련파일 복사
                        string relatedFileName = copyItemPath + ".relatedfiles";
                        // The sidecar is copied under the file's final name, which after a clash
                        // may differ from the source name.
                        if (File.Exists(relatedFileName))
                        {
                            string destRelatedFileName = destPath + ".relatedfiles";

                            CommonIO.CopyFile(relatedFileName, destRelatedFileName, true);
                        }


                    }
                    else // Directory
                    {
                        // Folder pastes ignore currentDirectory and use the selected view folder.
                        string currentPath = CommonIO.GetPathWithLongPathPrefix(CommonIO.GetFullPath(SelectedItemPath));

                        string folderName = new DirectoryInfo(copyItemPath).Name;
                        string destPath = Path.Combine(currentPath, folderName);

                        if (CommonIO.IsPathTooLongIncludingBuffer(destPath))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("CopyCommand.DestinationItemPathTooLong.Content", folderName), MessageBoxButton.OK, null, "#AppName#");
                            return false;
                        }

                        try
                        {
                            // The private CopyItems marks the copied files for upload.
                            this.CopyItems(copyItemPath, destPath, folderName);
                        }
                        catch (Exception ex)
                        {
                            this.HandleException(ex, true);
                        }
                    }
                }
            }

            // Other instances are told to clear only when this stack is empty.
            if (FileFolderCopyStack.Count == 0)
            {
                SendClearStackMessage(ItemOperationType.Copy);
            }
            return true;
        }

        /// <summary>
        /// Deletes view items after confirmation. Null means nothing happened (no selection or a
        /// rename in progress), false means refused or declined, true means processed.
        /// syncTargetDirectories gets the parent for files and the folder itself for folders;
        /// removedItems lists what can leave the view. A null list throws.
        /// </summary>
        public bool? DeleteItems(IList<FileViewModel> selectedItemViewModels, out List<string> syncTargetDirectories, out List<FileViewModel> removedItems)
        {
            syncTargetDirectories = new List<string>();
            removedItems = new List<FileViewModel>();

            if (selectedItemViewModels == null)
            {
                throw new ArgumentNullException("selectedItemViewModels");
            }


            string confirmDeleteSingleItemMessage = this.GetString("DeleteCommand.ConfirmDeleteSingleItem.Message");
            string confirmDeleteMultipleItemsMessage = this.GetString("DeleteCommand.ConfirmDeleteMultipleItems.Message");
            

            // An empty selection returns before any prompt.
            if (selectedItemViewModels.Count == 0)
            {
                return null;
            }
            // A single item gets a specific prompt with its name and a lock check that refuses
            // outright.
            if (selectedItemViewModels.Count == 1)
            {
                FileViewModel selectedItemViewModel = selectedItemViewModels[0];
                if (selectedItemViewModel.IsRenaming)
                {
                    return null;
                }

                // The lock message differs for files and folders.
                if (selectedItemViewModel.IsLocked())
                {
                    string messageCannotDeleteItemId = "DeleteCommand.CannotDeleteFile.Message";
                    if (!selectedItemViewModel.IsFile)
                    {
                        messageCannotDeleteItemId = "DeleteCommand.CannotDeleteFolder.Message";
                    }
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(messageCannotDeleteItemId), MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }

                // Default button is No, so Enter cancels the delete.
                MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(string.Format(confirmDeleteSingleItemMessage, selectedItemViewModel.DisplayName), MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#");
                if (result != MessageBoxResult.Yes)
                {
                    return false;
                }

                string fileFullPath = selectedItemViewModel.BreadcrumbPath;
                fileFullPath = CommonIO.GetPathWithLongPathPrefix(fileFullPath);
                if (CommonIO.IsFile(fileFullPath))
                {
                    // Unsynced files and files already marked get no new marker, but still leave
                    // the view and trigger a sync.
                    if (!CommonIO.IsFileMarkedForDeletion(fileFullPath))
                    {
                        if (selectedItemViewModel.IsSynced())
                        {
                            CommonIO.MarkFileForDeletion(fileFullPath);
                        }
                    }

                    // For a file, the folder containing it is synced.
                    syncTargetDirectories.Add(Path.GetDirectoryName(fileFullPath));
                    removedItems.Add(selectedItemViewModel);
                }
                else
                {
                    // The folder is processed through the recursive delete; locked files inside
                    // are listed to the user.
                    this.DeleteItems(fileFullPath, out List<FileInfo> itemsNotDeleted);

                    // A folder with locked content stays in the view, but its path is still queued
                    // for sync.
                    if (itemsNotDeleted != null && itemsNotDeleted.Any())
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (FileInfo fileInfo in itemsNotDeleted)
                        {
                            string relativePath = CommonIO.GetRelativePath(fileInfo.FullName, null);
                            sb.AppendLine(relativePath);
                        }
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("DeleteCommand.NotDeletedItemsList.Message", sb.ToString()), MessageBoxButton.OK, null, "#AppName#");
                    }
                    else
                    {
                        removedItems.Add(selectedItemViewModel);
                    }

                    // For a folder, the folder itself is synced.
                    syncTargetDirectories.Add(fileFullPath);
                }

                // True even when some files in the folder could not be marked.
                return true;
            }

            // 다중 삭제 안내 메세지 표시
            if (selectedItemViewModels.Any(f => f.IsRenaming))
            {
                return null;
            }

            // The multi-item prompt only shows a count; locked items are not checked before it.
            MessageBoxResult result2 = MessageBoxBase.ShowQuestionLevelMessage(string.Format(confirmDeleteMultipleItemsMessage, selectedItemViewModels.Count), MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#");
            if (result2 != MessageBoxResult.Yes)
            {
                return false;
            }

            // Each item is handled on its own; failures do not stop the rest.
            foreach (FileViewModel fileToDelete in selectedItemViewModels)
            {
                if (fileToDelete.IsFile)
                {
                    // Locked files in a multi-delete are skipped with no message and stay in the
                    // view.
                    if (!fileToDelete.IsLocked())
                    {
                        if (!CommonIO.IsFileMarkedForDeletion(fileToDelete.BreadcrumbPath))
                        {
                            if (fileToDelete.IsSynced())
                            {
                                CommonIO.MarkFileForDeletion(fileToDelete.BreadcrumbPath);
                            }
                        }

                        // A parent folder is added once per file, so the list can hold duplicates.
                        syncTargetDirectories.Add(Path.GetDirectoryName(fileToDelete.BreadcrumbPath));
                        removedItems.Add(fileToDelete);
                    }
                }
                else
                {
                    // Same recursive handling and locked-file listing as in the single-item case.
                    this.DeleteItems(fileToDelete.BreadcrumbPath, out List<FileInfo> itemsNotDeleted);
                    if (itemsNotDeleted != null && itemsNotDeleted.Any())
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (FileInfo fileInfo in itemsNotDeleted)
                        {
                            string relativePath = CommonIO.GetRelativePath(fileInfo.FullName, null);
                            sb.AppendLine(relativePath);
                        }
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("DeleteCommand.NotDeletedItemsList.Message", sb.ToString()), MessageBoxButton.OK, null, "#AppName#");
                    }
                    else
                    {
                        removedItems.Add(fileToDelete);
                    }

                    // Added whether or not some content stayed behind.
                    syncTargetDirectories.Add(fileToDelete.BreadcrumbPath);
                }
            }

            return true;
        }
        #endregion

        #region Render Status


        /// <summary>
        /// Looks up the display text for a status. Values without a case, for example any added
        /// later, map to an empty string.
        /// </summary>
        public string GetSyncStatusString(FileSyncStatus fileSyncStatus)
        {
            switch (fileSyncStatus)
            {
                case FileSyncStatus.Pending:
                    return this.GetString("SyncStatus.Pending");
                case FileSyncStatus.Syncing:
                    return this.GetString("SyncStatus.Syncing");
                case FileSyncStatus.Complete:
                    return this.GetString("SyncStatus.Complete");
                case FileSyncStatus.CompleteOffline:
                    return this.GetString("SyncStatus.CompleteOffline");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the legend text for one recent-sync threshold from its configured value and unit.
        /// Missing options or view settings give an empty string. An unlisted threshold formats the
        /// template with empty value and unit.
        /// </summary>
        public string GetLatestSyncThresholdString(FileSyncLatestThreshold fileSyncLatestThreshold)
        {
            Option options = AppManager.App.Option;
            string thresholdOneTimeUnit = string.Empty;

            // Option is read once from the app; a null at either level skips the formatting
            // entirely.
            if (options != null)
            {
                if (options.View != null)
                {
                    Option.ViewParam optionView = options.View;

                    string thresholdTimeUnitMinutes = this.GetString("LatestSyncStatusThresholdUnit.Minutes");
                    string thresholdTimeUnitHours = this.GetString("LatestSyncStatusThresholdUnit.Hours");

                    string thresholdLessThanTime = string.Empty;
                    string thresholdTime = string.Empty;
                    // Each threshold has its own unit and value. A unit other than Minutes is
                    // shown as hours.
                    switch (fileSyncLatestThreshold)
                    {
                        case FileSyncLatestThreshold.One:
                            thresholdLessThanTime = optionView.ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Minutes ? thresholdTimeUnitMinutes : thresholdTimeUnitHours;
                            thresholdTime = optionView.ThresholdOneTimeValue.ToString();
                            break;
                        case FileSyncLatestThreshold.Two:
                            thresholdLessThanTime = optionView.ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Minutes ? thresholdTimeUnitMinutes : thresholdTimeUnitHours;
                            thresholdTime = optionView.ThresholdTwoTimeValue.ToString();
                            break;
                        case FileSyncLatestThreshold.Three:
                            thresholdLessThanTime = optionView.ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Minutes ? thresholdTimeUnitMinutes : thresholdTimeUnitHours;
                            thresholdTime = optionView.ThresholdThreeTimeValue.ToString();
                            break;
                    }
                    // The resource template takes the value first and the unit second.
                    thresholdOneTimeUnit = this.GetString("LatestSyncStatusThreshold.Content", thresholdTime, thresholdLessThanTime);
                }
            }

            return thresholdOneTimeUnit;
        }
        #endregion

        #region Rename

        /// <summary>
        /// Checks a proposed name against the listed items and the path length and records the
        /// reason in EditOperationError. It returns false for a clash, a too-long path, an
        /// unchanged name (ignoring case), or a name that is blank or has nothing before its
        /// extension. Only clash and too-long set an error; the other false paths leave it as it
        /// was.
        /// </summary>
        private bool CanDoRename(FileViewModel fileViewModel, string newName, ObservableCollection<FileViewModel> fileFolderLists)
        {
            bool exist = false;
            string path = fileViewModel.BreadcrumbPath;
            path = CommonIO.GetPathWithLongPathPrefix(path);

            // Folder names come from DirectoryInfo.Name and file names from the last segment; both
            // include any extension.
            string oldName = fileViewModel.Type == FileType.Folder ? new DirectoryInfo(path).Name : Path.GetFileName(path);

            // Case-insensitive clash with any other item's name in the current listing.
            exist = fileFolderLists.Any(f => {
                string currentName = f.Type == FileType.Folder ? new DirectoryInfo(f.BreadcrumbPath).Name : Path.GetFileName(f.BreadcrumbPath);
                // An item whose name matches the old name exactly, case included, is skipped, so
                // the renamed item never clashes with itself.
                if (currentName == oldName)
                {
                    return false;
                }

                return string.Equals(currentName, newName, StringComparison.InvariantCultureIgnoreCase);
            });

            // The length test combines the item's parent folder with the new name and includes the
            // buffer CommonIO reserves.
            bool isTooLongPath = CommonIO.IsPathTooLongIncludingBuffer(Path.Combine(new DirectoryInfo(path).Parent.FullName, newName));
            // A clash wins over the length test, so only one reason is recorded.
            if (exist)
            {
                fileViewModel.EditOperationError = ItemEditOperationError.NameAlreadyExists;
            }
            else if (isTooLongPath)
            {
                fileViewModel.EditOperationError = ItemEditOperationError.NameTooLong;
                return false;
            }
            else
            {
                // Case-only changes are refused: "a.txt" to "A.txt" returns false without an error
                // code.
                if (string.Equals(oldName, newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                // Rejects names like ".txt", where the part before the extension is empty, as well
                // as blank names.
                if (string.IsNullOrWhiteSpace(newName) || string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(newName)) || string.IsNullOrWhiteSpace(Path.GetFileName(newName)))
                {
                    return false;
                }

                fileViewModel.EditOperationError = null;
            }

            return !exist;
        }

        /// <summary>
        /// Public rename check that reports the recorded reason to the user. A clash message
        /// appears only when uiConfirmation is set and Esc was not pressed; the too-long message
        /// always appears. Every other failure returns false silently.
        /// </summary>
        public bool CanDoRename(FileViewModel fileViewModel, string newName, bool uiConfirmation = false, bool escKeyPressed = false)
        {
            bool canDo = this.CanDoRename(fileViewModel, newName, this.ViewModel.FileFolderLists);

            if (!canDo)
            {

                // Editing cancelled with Esc must not pop a clash message.
                if (uiConfirmation && !escKeyPressed)
                {
                    if (fileViewModel.EditOperationError == ItemEditOperationError.NameAlreadyExists)
                    {
                        MessageBoxBase.ShowInformationLevelMessage(this.GetString("MessageBoxText.I_CannotRenameItem_NameAlreadyExists"), MessageBoxButton.OK, null, "#AppName#");
                        return false;
                    }
                }

                // Shown regardless of uiConfirmation, since the name cannot be used in any case.
                if (fileViewModel.EditOperationError == ItemEditOperationError.NameTooLong)
                {
                    MessageBoxBase.ShowInformationLevelMessage(this.GetString("MessageBoxText.I_CannotRenameItem_NameTooLong"), MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Renames a file together with its sidecar and its Config data files, starting a
        /// background sync when any data file moved. A folder goes through MoveItems with the new
        /// name in the same parent, which also moves its data tree. A null item returns with
        /// newParentDir still null.
        /// </summary>
        public void RenameItem(FileViewModel fileViewModel, string newName, out string newParentDir)
        {
            newParentDir = null;
            if (fileViewModel == null)
            {
                return;
            }

            if (fileViewModel.Type == FileType.File)
            {
                string oldName = Path.GetFileName(fileViewModel.BreadcrumbPath);
                // Trailing dots are dropped because Windows strips them from file names:
                // "report.txt." becomes "report.txt".
                string newName1 = newName.TrimEnd('.');
                // Ordinal comparison, so a case-only change still goes through the move.
                if (oldName != newName1)
                {
                    string parentDir = Path.GetDirectoryName(fileViewModel.BreadcrumbPath);

                    // The sidecar path is taken before the move, from the old name.
                    string oldRelatedFileName = Path.Combine(parentDir, oldName + ".relatedfiles");
                    oldRelatedFileName = CommonIO.GetPathWithLongPathPrefix(oldRelatedFileName);

                    // The file itself moves first; failures here propagate before any data files
                    // are touched.
                    CommonIO.MoveFile(fileViewModel.BreadcrumbPath, Path.Combine(parentDir, newName1), true);

                    //로컬의 관련파일 변경.
                    if (File.Exists(oldRelatedFileName))
                    {
                        string newRelatedFileName = Path.Combine(parentDir, newName1 + ".relatedfiles");
                        CommonIO.MoveFile(oldRelatedFileName, newRelatedFileName, true);
                    }

                    // An empty login id makes Path.Combine skip that segment, so the data folder
                    // is looked up directly under Config.
                    string loginId = string.Empty;
                    try
                    {
                        var conn = AppManager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                        if (conn != null)
                        {
                            loginId = conn.LoginId;
                        }
                    }
                    catch
                    {
                    }

                    // Set once any data file moved; it decides whether the background sync starts.
                    bool requestFinalSync = false;
                    // Built from the old BreadcrumbPath, so it points at the old "<name>.data"
                    // folder.
                    string dataFolder = Path.Combine(AppManager.App.CacheRootPath, "Config", loginId, CommonIO.GetRelativePath(fileViewModel.BreadcrumbPath, null) + ".data");

                    // Backup files for the old path. Each one is moved into the new "<name>.data"
                    // folder and renamed to the new file name with its own extension kept.
                    IEnumerable<string> backupFiles = MLFileBackupUtility.GetBackupFiles(fileViewModel.BreadcrumbPath, loginId, false);

                    if (backupFiles != null && backupFiles.Any())
                    {
                        foreach (var backupFile in backupFiles)
                        {
                            string backupFileExt = Path.GetExtension(backupFile);
                            string source = backupFile;
                            source = CommonIO.GetPathWithLongPathPrefix(source);
                            // Two levels up from the backup file, then "<new name>.data\<new
                            // name><ext>": X\old.txt.data\old.txt.bak becomes
                            // X\new.txt.data\new.txt.bak.
                            string dest = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(backupFile)), newName1 + ".data", newName1 + backupFileExt);
                            // Locked backups stay under the old name and are skipped without a
                            // message.
                            if (CommonIO.IsFileLocked(new FileInfo(source)))
                            {
                                continue;
                            }

                            CommonIO.MoveFile(source, dest, true);
                            if (!requestFinalSync)
                            {
                                requestFinalSync = true;
                            }
                        }
                    }

                    // Internal data and layout files in the old data folder are carried over as
                    // well.
                    if (Directory.Exists(dataFolder))
                    {
                        // Internal data files keep their own base name and move into the new data
                        // folder: ...\old.txt.data\v1.mlbakx becomes ...\new.txt.data\v1.mlbakx.
                        string internalDataFileExtension = ".mlbakx";

                        // .data 폴더 처리
                        IEnumerable<string> internalDataFiles = Directory.EnumerateFiles(dataFolder, "*", SearchOption.TopDirectoryOnly).Where(f => string.Equals(Path.GetExtension(f), internalDataFileExtension, StringComparison.InvariantCultureIgnoreCase));
                        // Only the top level of the data folder is searched, and the extension
                        // match ignores case.
                        foreach (string internalDataFile in internalDataFiles)
                        {
                            string internalDataSubFile = internalDataFile;

                            string parentDestDir = Path.GetDirectoryName(Path.GetDirectoryName(internalDataSubFile));
                            internalDataSubFile = CommonIO.GetPathWithLongPathPrefix(internalDataSubFile);
                            // The destination folder is rebuilt from the grandparent of the file,
                            // that is the folder that holds the ".data" folders.
                            string destFile = Path.Combine(CommonIO.GetPathWithLongPathPrefix(parentDestDir), newName1 + ".data", Path.GetFileNameWithoutExtension(internalDataSubFile) + internalDataFileExtension);

                            if (CommonIO.IsFileLocked(new FileInfo(internalDataSubFile)))
                            {
                                continue;
                            }

                            CommonIO.MoveFile(internalDataSubFile, destFile, true);
                            if (!requestFinalSync)
                            {
                                requestFinalSync = true;
                            }
                        }

                        // .data 폴더 레이아웃 설정 파일 처리
                        {
                            // The layout file is named after the old name without its extension,
                            // and is renamed to the new one: old.mllayxsetting in old.txt.data
                            // becomes new.mllayxsetting in new.txt.data.
                            string layoutSettingFile = Path.Combine(dataFolder, Path.GetFileNameWithoutExtension(fileViewModel.BreadcrumbPath) + ".mllayxsetting");
                            if (File.Exists(layoutSettingFile))
                            {
                                string layoutSettingSourceFile = layoutSettingFile;

                                string parentDestDir = Path.GetDirectoryName(Path.GetDirectoryName(layoutSettingFile));
                                layoutSettingSourceFile = CommonIO.GetPathWithLongPathPrefix(layoutSettingSourceFile);
                                // Only moved when unlocked; a locked layout file keeps its old
                                // name.
                                string layoutSettingDestFile = Path.Combine(CommonIO.GetPathWithLongPathPrefix(parentDestDir), newName1 + ".data", Path.GetFileNameWithoutExtension(newName1) + ".mllayxsetting");

                                if (!CommonIO.IsFileLocked(new FileInfo(layoutSettingSourceFile)))
                                {
                                    CommonIO.MoveFile(layoutSettingSourceFile, layoutSettingDestFile, true);
                                    if (!requestFinalSync)
                                    {
                                        requestFinalSync = true;
                                    }
                                }
                            }
                        }
                    }

                    // Sync now
                    if (requestFinalSync)
                    {
                        // Runs on a pool thread without awaiting, so the rename returns before the
                        // sync finishes. The folder synced is the one that contains the data
                        // folders.
                        Task.Run(async () =>
                        {
                            await ViewModel.SyncDirectoryAsync(Path.GetDirectoryName(dataFolder), true);
                        });
                    }
                }
            }
            else
            {
                // Same source and destination with the new name: MoveItems copies into the same
                // parent, then marks the old folder's files for deletion.
                this.MoveItems(fileViewModel.BreadcrumbPath, fileViewModel.BreadcrumbPath, newName, out newParentDir);
            }
        }

        #endregion

        #region Search

        /// <summary>
        /// Asks the service whether the server is reachable. Null means the service itself could
        /// not be reached or failed, which callers can tell apart from false.
        /// </summary>
        public bool? IsOnline()
        {
            try
            {
                FileManagerServiceClient client = FileManagerServiceClient.Create();
                {
                    try
                    {
                        client.Open();
                        bool isOnline = client.CanConnectToServer();
                        return isOnline;
                    }
                    finally
                    {
                        client.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return null;
            }
        }

        /// <summary>
        /// Full server listing keyed by path. Null on any error, reported without a message box.
        /// </summary>
        public Dictionary<string, SasFileViewModel> GetServerFileLists()
        {
            try
            {
                FileManagerServiceClient client = FileManagerServiceClient.Create();
                {
                    try
                    {
                        client.Open();
                        Dictionary<string, SasFileViewModel> files = client.GetAllFilesFromServer();
                        return files;
                    }
                    finally
                    {
                        // Closed only if the channel is not faulted, since Close on a faulted WCF
                        // channel throws.
                        if (client != null && client.State != CommunicationState.Faulted)
                        {
                            client.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return null;
            }
        }

        /// <summary>
        /// Searches the selected folder recursively on disk for names containing searchString, with
        /// case-sensitive matching. Marker, sidecar and metadata entries are left out, and backups
        /// and data folders appear only when hidden files are shown. Each hit gets a status from
        /// its markers and the online flag. Enumeration errors propagate.
        /// </summary>
        public List<FileViewModel> SearchItemInCache(string searchString)
        {
            IList<FileViewModel> files = new List<FileViewModel>();

            // Everything under the selected folder is listed up front, files and folders alike; a
            // very large tree is fully materialized before filtering.
            List<string> all = Directory.EnumerateFileSystemEntries(CommonIO.GetPathWithLongPathPrefix(CommonIO.GetFullPath(ViewModel.SelectedItemPath)), "*.*", SearchOption.AllDirectories).ToList();

            List<string> fileItems = new List<string>();
            if (all != null)
            {
                // Folders are matched on their last segment and files on their file name;
                // string.Contains is ordinal and case-sensitive.
                fileItems = all.Where(item => {
                    item = CommonIO.GetPathWithLongPathPrefix(item);
                    if (CommonIO.IsFile(item))
                    {
                        if (Path.GetFileName(item).Contains(searchString))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (new DirectoryInfo(item).Name.Contains(searchString))
                        {
                            return true;
                        }
                    }
                    return false;
                }).ToList();
            }


            // Loaded once for the whole result list instead of once per hit.
            ServiceSyncLog serviceSyncLog = this.ServiceSyncLog;
            foreach (string fileItem in fileItems)
            {
                string fileName = fileItem;
                fileName = CommonIO.GetPathWithLongPathPrefix(fileName);

                // Each check removes one kind of helper file the cache keeps beside real items.
                if (CommonIO.IsFileDummyFile(fileName))
                {
                    continue;
                }
                if (CommonIO.IsFileRelatedFilesFile(fileName))
                {
                    continue;
                }
                if (CommonIO.IsMarkedForDeletionFlagFile(fileName))
                {
                    continue;
                }
                if (CommonIO.IsMarkedForDownloadFlagFile(fileName))
                {
                    continue;
                }
                if (CommonIO.IsMarkedForUploadFlagFile(fileName))
                {
                    continue;
                }
                if (CommonIO.IsFileMetadataFile(fileName))
                {
                    continue;
                }
                // Backup files appear only when the view shows hidden files; the data-folder check
                // below follows the same rule.
                if (CommonIO.IsFileBackupFile(fileName))
                {
                    if (!ViewModel.ShowHiddenFiles)
                    {
                        continue;
                    }
                }
                if (CommonIO.IsDataFolder(fileName))
                {
                    if (!ViewModel.ShowHiddenFiles)
                    {
                        continue;
                    }
                }

                // Offline is the default; a known online view upgrades it to Complete.
                FileSyncStatus fileSyncStatus = FileSyncStatus.CompleteOffline;

                if (ViewModel.IsOnline == true)
                {
                    fileSyncStatus = FileSyncStatus.Complete;
                }

                // Any pending marker overrides both, so an item waiting for upload shows as
                // Syncing even offline.
                if (CommonIO.IsFileMarkedForDeletion(fileName) || CommonIO.IsFileMarkedForDownload(fileName) || CommonIO.IsFileMarkedForUpload(fileName))
                {
                    fileSyncStatus = FileSyncStatus.Syncing;
                }

                // The original path without the extra prefix is given to the view model, while the
                // checks above used the prefixed form.
                FileViewModel result = FileViewModel.Create(fileItem, CommonIO.IsFile(fileName) ? FileType.File : FileType.Folder, fileSyncStatus, serviceSyncLog);
                files.Add(result);
            }

            return files.ToList();
        }

        /// <summary>
        /// Builds a view item for a server search hit under the cache root. The item is Pending
        /// when no local copy exists or the local copy was written before the server's update time,
        /// and Complete otherwise. Only a missing local copy sets isNotDownloaded.
        /// </summary>
        public FileViewModel CreateFileViewModelFromSasFileViewModel(string relativePath, SasFileViewModel sasFileViewModel, ServiceSyncLog serviceSyncLog)
        {
            string absolutePath = Path.Combine(AppManager.App.CacheRootPath, relativePath);

            FileSyncStatus fileSyncStatus = FileSyncStatus.Complete;
            // Checks files only; a folder hit always counts as not downloaded.
            bool serverSearchResultExists = File.Exists(absolutePath);
            if (serverSearchResultExists == false)
            {
                fileSyncStatus = FileSyncStatus.Pending;
            }
            else
            {
                if (serverSearchResultExists)
                {
                    FileInfo localFile = new FileInfo(absolutePath);
                    // For example, a local file last written at 10:00 UTC against a server update
                    // at 10:05 is Pending.
                    if (localFile.LastWriteTimeUtc < sasFileViewModel.SasFile.UpdateAt)
                    {
                        fileSyncStatus = FileSyncStatus.Pending;
                    }
                }
            }

            // An outdated local copy is Pending but still counts as downloaded.
            bool isNotDownloaded = fileSyncStatus == FileSyncStatus.Pending && !serverSearchResultExists;
            DateTime? registeredAt = null;
            DateTime? updatedAt = null;
            var sasFile = sasFileViewModel.SasFile;
            if (sasFile != null)
            {
                // Both server times are converted to local time for display; .Value assumes the
                // server always sends them.
                registeredAt = sasFile.RegisteredAt.Value.ToLocalTime();
                updatedAt = sasFile.UpdateAt.Value.ToLocalTime();
            }

            FileViewModel serverSearchResult = FileViewModel.Create(absolutePath, FileType.File, fileSyncStatus, serviceSyncLog, isNotDownloaded, registeredAt, updatedAt);
            return serverSearchResult;
        }

        /// <summary>
        /// Two modes. Given a cached list, it filters that list to items under the selected folder
        /// whose display name contains searchString, ignoring case. Otherwise it asks the service
        /// and keeps hits whose relative path starts with the selected folder. Helper files are
        /// dropped in both modes; service errors are reported and yield the results collected so
        /// far.
        /// </summary>
        public List<FileViewModel> SearchItemInServer(string searchString, List<FileViewModel> cache = null)
        {
            List<FileViewModel> searchResults = new List<FileViewModel>();

            // With a cache list no service call is made at all.
            if (cache != null)
            {
                string currentPath = CommonIO.GetFullPath(ViewModel.SelectedItemPath);
                foreach (FileViewModel result in cache)
                {
                    string parent = result.BreadcrumbPath;
                    parent = CommonIO.GetPathWithLongPathPrefix(parent);

                    // Keeps only items under the selected folder, as an ignore-case prefix test on
                    // the full path.
                    if (parent.StartsWith(currentPath, StringComparison.InvariantCultureIgnoreCase) == false)
                    {
                        continue;
                    }

                    if (CommonIO.IsFileDummyFile(parent))
                    {
                        continue;
                    }
                    if (CommonIO.IsFileRelatedFilesFile(parent))
                    {
                        continue;
                    }
                    if (CommonIO.IsMarkedForDeletionFlagFile(parent))
                    {
                        continue;
                    }
                    if (CommonIO.IsMarkedForUploadFlagFile(parent))
                    {
                        continue;
                    }
                    if (CommonIO.IsFileMetadataFile(parent))
                    {
                        continue;
                    }
                    if (CommonIO.IsFileBackupFile(parent))
                    {
                        if (!ViewModel.ShowHiddenFiles)
                        {
                            continue;
                        }
                    }
                    if (CommonIO.IsDataFolder(parent))
                    {
                        if (!ViewModel.ShowHiddenFiles)
                        {
                            continue;
                        }
                    }

                    string resultFileDisplayName = result.DisplayName;
                    // Unlike the on-disk search, this match ignores case.
                    if (resultFileDisplayName.IndexOf(searchString, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        searchResults.Add(result);
                    }
                }
            }
            else
            {
                // A fresh client per search, closed in finally unless faulted.
                FileManagerServiceClient client = FileManagerServiceClient.Create();
                try
                {
                    try
                    {
                        client.Open();

                        // Converts the selected folder to the relative form the server uses for
                        // its keys.
                        string searchBeginRelativePath = CommonIO.GetRelativePath(CommonIO.GetFullPath(ViewModel.SelectedItemPath), null);

                        // The server search spans everything; the scope is narrowed here by
                        // relative-path prefix.
                        var serverSearchResults = client.Search(searchString).Where(i => i.Key.StartsWith(searchBeginRelativePath, StringComparison.InvariantCultureIgnoreCase));
                        ServiceSyncLog serviceSyncLog = this.ServiceSyncLog;
                        foreach (KeyValuePair<string, SasFileViewModel> serverSearchResult in serverSearchResults)
                        {
                            // Server keys are relative to the cache root, so the local path is
                            // rebuilt under it.
                            string absolutePath = Path.Combine(AppManager.App.CacheRootPath, serverSearchResult.Key);
                            if (CommonIO.IsFileDummyFile(absolutePath))
                            {
                                continue;
                            }
                            if (CommonIO.IsFileRelatedFilesFile(absolutePath))
                            {
                                continue;
                            }
                            if (CommonIO.IsMarkedForDeletionFlagFile(absolutePath))
                            {
                                continue;
                            }
                            if (CommonIO.IsMarkedForUploadFlagFile(absolutePath))
                            {
                                continue;
                            }

                            searchResults.Add(this.CreateFileViewModelFromSasFileViewModel(serverSearchResult.Key, serverSearchResult.Value, serviceSyncLog));
                        }
                    }
                    finally
                    {
                        if (client != null && client.State != CommunicationState.Faulted)
                        {
                            client.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, true);
                }
            }

            return searchResults;
        }

        #endregion

        #region AdminMode
        /// <summary>
        /// True only when the admin dialog closes with OK; verifying what was entered is left to
        /// the dialog.
        /// </summary>
        public bool CanEnableAdminMode()
        {
            EnableAdminMode window = new EnableAdminMode();
            var result = window.ShowDialog();
            return result == EnumResult.OK;
        }
        #endregion

        #region CanBrowse
        /// <summary>
        /// Asks the user to allow browsing one of the special folders. An unknown item shows an
        /// empty question but still returns the answer.
        /// </summary>
        public bool CanBrowseFolderSyncItem(FolderSyncItem folderSyncItem)
        {
            string message;
            switch (folderSyncItem)
            {
                case FolderSyncItem.Public:
                    message = this.GetString("MessageBoxText.Q_EnableCanBrowsePublicFolder");
                    break;
                case FolderSyncItem.Design:
                    message = this.GetString("MessageBoxText.Q_EnableCanBrowseDesignFolder");
                    break;
                case FolderSyncItem.Config:
                    message = this.GetString("MessageBoxText.Q_EnableCanBrowseConfigFolder");
                    break;
                case FolderSyncItem.Histories:
                    message = this.GetString("MessageBoxText.Q_EnableCanBrowseHistoriesFolder");
                    break;
                default:
                    message = string.Empty;
                    break;
            }

            // Only an explicit Yes counts as consent.
            MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(message, MessageBoxButton.YesNo, null, "#AppName#");
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Sets CanBrowse on the matching in-memory sync option and returns true. False when no
        /// option matches or any step throws. Nothing is saved here.
        /// </summary>
        public bool SetCanBrowseFolderSyncItem(FolderSyncItem folderSyncItem)
        {
            try
            {
                // The first option for the item wins if several match.
                var foldetrSyncOptions = AppManager.App.MaintenanceSettings.ServerSettings.SyncSettings.FolderSyncOptions.FirstOrDefault(f => f.Item == folderSyncItem);
                if (foldetrSyncOptions != null)
                { 
                    foldetrSyncOptions.CanBrowse = true;
                }
                else
                {
                    return false;
                }
               
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Files Explorer Related
        /// <summary>
        /// Lists files of a folder as view items, top level only or recursively. Marker, sidecar,
        /// metadata and download-flag files are skipped, though dummy files can be let back in. A
        /// null folder throws and a missing folder returns an empty list. Items that fail to build
        /// are dropped silently.
        /// </summary>
        public IEnumerable<FileViewModel> GetFiles(DirectoryInfo directoryInfo, bool allFilesAllDirectories = false, bool includeDummyFile = false, bool skipQueryFileAttributes = false)
        {
            if (directoryInfo == null)
            {
                throw new ArgumentNullException("directoryInfo");
            }

            if (!directoryInfo.Exists)
            {
                return new List<FileViewModel>();
            }

            // Get all files on root dir of requested dir

            List<FileViewModel> fileItems = new List<FileViewModel>();
            // Enumeration is lazy, so files deleted while it runs are caught by the existence
            // check in the loop.
            IEnumerable<FileInfo> allFiles = directoryInfo.EnumerateFiles();

            if (allFilesAllDirectories)
            {
                // Recursive mode is used by DownloadFile to collect every file under a folder.
                allFiles = directoryInfo.EnumerateFiles("*.*", SearchOption.AllDirectories);
            }

            // One sync-log load shared by every item in this listing.
            ServiceSyncLog serviceSyncLog = this.ServiceSyncLog;
            foreach (var f in allFiles)
            {
                string file = f.FullName;
                // Skips files that vanished between enumeration and this point.
                if (File.Exists(file))
                {
                    // Skip flag, dummy, related and metadata files
                    if (!CommonIO.IsMarkedForDeletionFlagFile(file) && !CommonIO.IsMarkedForUploadFlagFile(file) && !CommonIO.IsFileDummyFile(file) && !CommonIO.IsFileRelatedFilesFile(file) && !CommonIO.IsFileMarkedForDownload(file) && !CommonIO.IsFileMetadataFile(file) || includeDummyFile && CommonIO.IsFileDummyFile(file))
                    {
                        // && binds tighter than ||, so a file passes when none of the skip tests
                        // hit, or when includeDummyFile is set and it is a dummy file.
                        FileSyncStatus fileSyncStatus = this.GetItemSyncStatus(file);
                        try
                        {
                            FileViewModel newItem = FileViewModel.Create(file, FileType.File, fileSyncStatus, serviceSyncLog, isSkipQueryFileAttributes: skipQueryFileAttributes);
                            fileItems.Add(newItem);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            return fileItems;
        }

        /// <summary>
        /// The main window's listing of a cache folder: its subfolders (hidden and system folders
        /// left out, .data folders only with hidden files shown), then its files (GetFiles, backup
        /// files only with hidden files shown), ordered by the view's sort property and direction.
        /// </summary>
        public List<FileViewModel> GetDirectoryItems(DirectoryInfo directoryInfo, bool showHiddenFiles, string sortByPropertyName, ListSortDirection sortDirection, bool skipQueryFileAttributes = false)
        {
            List<FileViewModel> items = new List<FileViewModel>();
            // A missing folder gives an empty list rather than an exception.
            if (!directoryInfo.Exists)
            {
                return items;
            }

            ServiceSyncLog serviceSyncLog = this.ServiceSyncLog;
            // Folders carrying the Hidden or System attribute are never listed, even when hidden
            // files are shown.
            foreach (DirectoryInfo folder in directoryInfo.EnumerateDirectories().Where(d => (d.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0))
            {
                // Data folders follow the showHiddenFiles switch, unlike attribute-hidden folders.
                if (CommonIO.IsDataFolder(folder.FullName) && !showHiddenFiles)
                {
                    continue;
                }
                items.Add(FileViewModel.Create(folder.FullName, FileType.Folder, this.GetItemSyncStatus(folder.FullName), serviceSyncLog, isSkipQueryFileAttributes: skipQueryFileAttributes));
            }
            // Folders come first in the unsorted list; backup files pass only when hidden files
            // are shown.
            items.AddRange(this.GetFiles(directoryInfo, skipQueryFileAttributes: skipQueryFileAttributes).Where(f => showHiddenFiles || !CommonIO.IsFileBackupFile(f.BreadcrumbPath)));

            // The sort key is looked up by property name on FileViewModel. A blank or unknown name
            // returns the list in folders-then-files order.
            PropertyDescriptor sortProperty = string.IsNullOrWhiteSpace(sortByPropertyName) ? null : TypeDescriptor.GetProperties(typeof(FileViewModel)).Find(sortByPropertyName, false);
            if (sortProperty == null)
            {
                return items;
            }
            // Folders and files are sorted together by the property value, so its values must be
            // comparable with each other.
            return (sortDirection == ListSortDirection.Ascending
                ? items.OrderBy(i => sortProperty.GetValue(i))
                : items.OrderByDescending(i => sortProperty.GetValue(i))).ToList();
        }

        /// <summary>
        /// Status from markers first: upload or deletion means Syncing, then a download marker
        /// means Pending, otherwise Complete online or CompleteOffline. Any exception, such as a
        /// missing ViewModel, also gives CompleteOffline.
        /// </summary>
        public FileSyncStatus GetItemSyncStatus(string name)
        {
            try
            {
                FileSyncStatus fileSyncStatus = FileSyncStatus.Complete;

                // -> Syncing
                if (CommonIO.IsFileMarkedForUpload(name) || CommonIO.IsFileMarkedForDeletion(name))
                {
                    // Upload and deletion markers win over a download marker on the same item.
                    fileSyncStatus = FileSyncStatus.Syncing;
                }
                // -> Pending
                else if (CommonIO.IsFileMarkedForDownload(name))
                {
                    fileSyncStatus = FileSyncStatus.Pending;
                }
                else
                {
                    // A null or false online flag both count as offline.
                    if (ViewModel.IsOnline == true)
                    {
                        fileSyncStatus = FileSyncStatus.Complete;
                    }
                    else 
                    {
                        fileSyncStatus = FileSyncStatus.CompleteOffline;
                    }
                }

                return fileSyncStatus;

            }
            catch (Exception)
            {
                // Falls back to the offline status rather than throwing.
                return FileSyncStatus.CompleteOffline;
            }
        }

        /// <summary>
        /// Builds the hover text: name, type, size and update time for files; name and update time
        /// for folders, or just the name when the folder has no update time. Static, so it reads
        /// strings from AppManager.Windows. A null item throws.
        /// </summary>
        public static string GetItemToolTip(FileViewModel fileViewModel)
        {
            if (fileViewModel == null)
            {
                throw new ArgumentNullException("fileViewModel");
            }

            string itemToolTip;

            if (fileViewModel.IsFile)
            {
                // "g" is the short date plus short time pattern of the current culture, after
                // converting to local time.
                itemToolTip = AppManager.Windows.GetString("ItemToolTip.File.Content", fileViewModel.DisplayName, fileViewModel.FileTypeName, fileViewModel.FileSizeString, fileViewModel.UpdatedDate.ToLocalTime().ToString("g"));
            }
            else 
            {
                // DateTime.MinValue marks a folder with no recorded update time.
                if (fileViewModel.UpdatedDate != DateTime.MinValue)
                {
                    itemToolTip = AppManager.Windows.GetString("ItemToolTip.Folder.Content", fileViewModel.DisplayName, fileViewModel.UpdatedDate.ToLocalTime().ToString("g"));
                }
                else
                {
                    itemToolTip = AppManager.Windows.GetString("ItemToolTip.Folder.NameOnly.Content", fileViewModel.DisplayName);
                }
            }
            
            return itemToolTip;
        }

        #endregion

        #region Upload & Download

        /// <summary>
        /// Copies one source into the cache, into the selected folder or to specifiedTargetPath,
        /// and marks the result for upload. It returns false for a directory source or a too-long
        /// destination, with a warning in the second case. A missing source throws unless a target
        /// path is given. targetFile receives the final destination.
        /// </summary>
        private bool UploadFile(string sourceFile, bool overwrite, out string targetFile, string specifiedTargetPath = null)
        {
            targetFile = string.Empty;
            // A missing source is accepted only when a target path is given, which is how
            // dummy.file markers for new folders get through.
            if (!File.Exists(sourceFile))
            {
                // Directories are refused without an exception; the folder loop in
                // UploadFilesAsync copies their contents instead.
                if (Directory.Exists(sourceFile))
                {
                    return false;
                }
                // Without a target path a missing source is an error; FileNotFoundException
                // carries no file name here.
                if (specifiedTargetPath == null)
                {
                    throw new FileNotFoundException();
                }
            }

            string sourceFileName = Path.GetFileName(sourceFile);

            // Without a specified target the selected view folder is the destination; an empty
            // SelectedItemPath makes GetFullPath throw.
            string destinationFileName = GetFullPath(SelectedItemPath);

            sourceFile = CommonIO.GetPathWithLongPathPrefix(sourceFile);
            destinationFileName = CommonIO.GetPathWithLongPathPrefix(destinationFileName);

            string destinationFile = Path.Combine(destinationFileName, sourceFileName);
            // A specified target replaces the default path completely, file name included.
            if (!string.IsNullOrWhiteSpace(specifiedTargetPath))
            {
                destinationFile = specifiedTargetPath;
            }

            if (CommonIO.IsPathTooLongIncludingBuffer(destinationFile))
            {
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_FileUploadFailed_NameTooLong", sourceFileName), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // Clash handling: with overwrite the file is replaced; without it, the shell copy
            // decides the final name.
            if (File.Exists(destinationFile))
            {
                if (overwrite)
                {
                    CommonIO.CopyFile(sourceFile, destinationFile, true);
                }
                else
                {
                    // Copies into the selected folder under the source name; a renamed result is
                    // read back from the results below.
                    using (FileOperation operation = new FileOperation(new FileOperationProgressSink()))
                    {
                        operation.CopyItem(sourceFile, destinationFileName, sourceFileName, true);
                        operation.PerformOperations();
                        while ((FileOperationResults != null) && (FileOperationResults.Count > 0))
                        {
                            FileOperationResult result = FileOperationResults.Pop();
                            if (result != null && result.Event == FileOperationProgress.PostCopyItem)
                            {
                                // Tracks the name the shell actually used so targetFile and the
                                // upload marker point at the real file.
                                sourceFileName = result.Item;
                                destinationFile = Path.Combine(destinationFileName, sourceFileName);
                            }
                        }
                    }
                }
            }
            else
            {
                // A dummy marker with a target path becomes an empty file there, so the source
                // marker never has to exist.
                if ((specifiedTargetPath != null) && string.Equals(Path.GetFileName(sourceFile), "dummy.file", StringComparison.InvariantCultureIgnoreCase))
                {
                    CommonIO.CreateEmptyFile(destinationFile);
                }
                else
                {
                    CommonIO.CopyFile(sourceFile, destinationFile, true);
                }
            }

            targetFile = destinationFile;
            // Every successful path ends with the upload marker on the final file.
            CommonIO.MarkFileForUpload(destinationFile);

            return true;
        }

        /// <summary>
        /// Copies one cache item out to destinationAbsolutePath. A file gets a unique name on clash
        /// plus its data files. A folder has every synced file copied with its structure, each with
        /// its data files. A folder with no synced files is recreated empty.
        /// </summary>
        private void DownloadFile(string destinationAbsolutePath, string itemFullPath)
        {
            destinationAbsolutePath = CommonIO.GetPathWithLongPathPrefix(destinationAbsolutePath);
            itemFullPath = CommonIO.GetPathWithLongPathPrefix(itemFullPath);

            // Used only for its Name in the file branch.
            DirectoryInfo info = new DirectoryInfo(itemFullPath);
            if (CommonIO.IsFile(itemFullPath))
            {
                // File Copied
                string destination = System.IO.Path.Combine(destinationAbsolutePath, info.Name);
                if (File.Exists(destination))
                {
                    // Existing files at the destination are never overwritten; the copy gets a
                    // shell-generated unique name instead.
                    destination = GetUniqueFileName(destination);
                }

                // The overwrite argument is false, which is consistent with the unique name chosen
                // above.
                CommonIO.CopyFile(itemFullPath, destination, false);

                // Data Folder
                DownloadFileDataFolder(itemFullPath, destination);
            }
            else
            {
                #region Directory
                // The chosen destination folder is created if missing before the folder contents
                // are copied.
                if (!Directory.Exists(destinationAbsolutePath))
                {
                    Directory.CreateDirectory(destinationAbsolutePath);
                }

                DirectoryInfo dir = new DirectoryInfo(itemFullPath);

                // Recursive listing through GetFiles, so helper files are excluded and only synced
                // files are copied.
                List<FileViewModel> newerFiles = AppManager.Windows.GetFiles(dir, true).Where(f => f.IsSynced()).ToList();

                // Files
                if (newerFiles.Any())
                {
                    foreach (var file in newerFiles)
                    {
                        // Move to Download destination
                        string parent = Path.GetDirectoryName(itemFullPath);
                        // Swaps the item's parent path for the destination: item C:\cache\Docs\A
                        // with file C:\cache\Docs\A\b.txt and destination D:\out gives
                        // D:\out\A\b.txt.
                        string relative = file.BreadcrumbPath.Replace(parent, destinationAbsolutePath);
                        CommonIO.CopyFile(file.BreadcrumbPath, relative, false);

                        // Data Folder
                        DownloadFileDataFolder(file.BreadcrumbPath, relative);
                    }
                }
                else
                {
                    // Directory
                    if (dir.Exists)
                    {
                        // No synced files: only the folder itself, D:\out\A in the example above,
                        // is created.
                        string destination = System.IO.Path.Combine(destinationAbsolutePath, dir.Name);

                        if (!Directory.Exists(destination))
                        {
                            Directory.CreateDirectory(destination);
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Copies the non-metadata files of an item's Config data folder into "&lt;copy&gt;.data"
        /// beside the downloaded copy. Missing data folders are skipped. Existing destination files
        /// are not overwritten.
        /// </summary>
        private void DownloadFileDataFolder(string itemFullPath, string destinationFile)
        {
            itemFullPath = CommonIO.GetPathWithLongPathPrefix(itemFullPath);
            destinationFile = CommonIO.GetPathWithLongPathPrefix(destinationFile);

            string loginId = string.Empty;
            try
            {
                var conn = AppManager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                if (conn != null)
                {
                    loginId = conn.LoginId;
                }
            }
            catch
            { }

            // Same Config\<login id>\<relative path>.data layout used by moves and renames.
            string dataFolder = Path.Combine(AppManager.App.CacheRootPath, "Config", loginId, CommonIO.GetRelativePath(itemFullPath, null) + ".data");
            if (Directory.Exists(dataFolder))
            {
                // parent -> ~.data exists
                string newDataFolder = Path.Combine(Path.GetDirectoryName(destinationFile), Path.GetFileName(destinationFile) + ".data");
                // Recursive listing, but every file lands flat in the new folder, so nested names
                // can collide.
                foreach (var subFile in new DirectoryInfo(dataFolder).GetFiles("*", SearchOption.AllDirectories).Where(f => !CommonIO.IsFileMetadataFile(f.FullName)))
                {
                    string destName = subFile.FullName;
                    string newDest = Path.Combine(newDataFolder, Path.GetFileName(subFile.FullName));

                    string source = CommonIO.GetPathWithLongPathPrefix(destName);
                    string dest = CommonIO.GetPathWithLongPathPrefix(newDest);

                    CommonIO.CopyFile(source, dest, false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the text sent by SendClearStackMessage as WM_COPYDATA payload:
        /// "action=&lt;name&gt;" followed by "&amp;key=value" pairs.
        /// </summary>
        public static class WindowAction
        {
            /// <summary>
            /// Format for the leading action pair; the action name fills {0}.
            /// </summary>
            const string BaseArgs = "action={0}";
            public const char Separator = '&';

            public static string ClearStackArgs
            {
                get
                {
                    return string.Format(BaseArgs, "ClearStack");
                }
            }

            public const string ArgTypeKeyword = "type";
            public static string GetClearStackAction(ItemOperationType type)
            {
                // For a cut this yields "action=ClearStack&type=Cut", with the enum value written
                // by its name.
                return $"{ClearStackArgs}{Separator}{ArgTypeKeyword}={type}";
            }
        }
    }
}
