/*
 * Builds a folder tree of view models from a flat array of SAS file entries, and flattens such a
 * tree again on request. InitializeSasFileViewModels groups the files by their Directory string
 * and makes a "Home" node for "/". It adds one child per distinct first path segment, then walks
 * each group's remaining segments, creating any missing folder node. At the deepest folder it
 * passes the group's files to AddSasFilesToNode. That method filters the entries, builds a local
 * path for each, and gets its state from GetItemSyncStatus. FlattenFiles and FlattenFolders
 * recurse over a finished tree and add file nodes or folder nodes to a list the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;

namespace TELRIVIA.MLV5.Common.Transfer
{
    public static class SasFileExplorer
    {
        /// <summary>
        /// Returns a sequence that holds one expanded Home node. A null array throws, and an empty
        /// array gives a Home node with no children. ignoreFlagFiles drops flag, backup, metadata
        /// and non-ML entries. isFromUI keeps a file only in the node that matches its own
        /// Directory.
        /// </summary>
        public static IEnumerable<SasFileViewModel> InitializeSasFileViewModels(SasFile[] sasFiles, bool ignoreFlagFiles = false, bool isFromUI = false)
        {
            if (sasFiles == null)
            {
                throw new ArgumentNullException(nameof(sasFiles));
            }

            // Each first-level segment is compared with these entries, ignoring case, so a
            // "design" or "PUBLIC" folder is marked IsSystemFolder.
            IEnumerable<string> systemCreatedDirectories = new List<string>() { "Design", "/Design", "/Design/", "/Public", "Public" };

            // Both passes below enumerate this grouping, and every group is non-empty. Keys are
            // the raw Directory strings, so "/Reports" and "Reports" form separate groups that
            // share the first-level node "/Reports/".
            IEnumerable<IGrouping<string, SasFile>> fileListingGroupedByDirectory = sasFiles.GroupBy(s => s.Directory);
            // root only carries the returned list. homeOrigin stands for "/" and receives the
            // files whose directory is empty or "/".
            SasFileViewModel root = new SasFileViewModel() { Directories = new List<SasFileViewModel>() };
            SasFileViewModel homeOrigin = new SasFileViewModel() { DisplayName = "Home", Directories = new List<SasFileViewModel>(), FullDirectory = "/", IsSystemFolder = true };

            #region create only the first-level directories

            // create the first sub-folders in home/root
            foreach (IGrouping<string, SasFile> group in fileListingGroupedByDirectory)
            {
                if (!string.IsNullOrEmpty(group.Key))
                {
                    string folder;
                    // Empty segments are dropped, so "/Reports/Q1/" gives [Reports, Q1] and
                    // "Reports" gives [Reports]. A key made only of slashes gives none and keeps
                    // its raw value.
                    string[] splitters = group.Key.Split('/').Where(s => !string.IsNullOrEmpty(s)).ToArray();
                    if (splitters.Length < 1)
                    {
                        // there are no '/' splitters; group.Key is already the root folder
                        folder = group.Key;
                    }
                    else
                    {
                        folder = splitters[0];
                    }

                    // A first-level node is added once per distinct segment, even when several
                    // groups share it, such as "/Reports" and "/Reports/Q1". These nodes get no
                    // Parent link.
                    if (homeOrigin.Directories.Where(n => n.DisplayName == folder).Count() <= 0
                        && folder != "/")
                    {
                        var isSystem = systemCreatedDirectories.Contains(folder, StringComparer.InvariantCultureIgnoreCase);
                        homeOrigin.Directories.Add(new SasFileViewModel()
                        {
                            DisplayName = folder, FullDirectory = $"/{folder}/",
                            IsSystemFolder = isSystem
                        });
                    }
                }
            }

            #endregion

            #region create directories after the first-level

            // populate remaining directories
            // GROUP 'IGrouping<string, SasFile> group'
            foreach (IGrouping<string, SasFile> group in fileListingGroupedByDirectory)
            {
                string directory = group.Key;

                bool isHome = false; // flag variable for home
                // An empty or "/" directory counts as home, and the group's files go straight onto
                // homeOrigin.
                if (string.IsNullOrEmpty(directory) || directory == "/")
                {
                    isHome = true;
                    directory = string.Empty;
                }

                List<string> subFolders = directory.Split('/').Where(s => !string.IsNullOrEmpty(s)).ToList();
                string topParentDirectory = string.Empty;

                if (subFolders.Count >= 1)
                {
                    #region set the top folder

                    // The first segment selects the first-level node made by the first pass. Only
                    // the remaining segments are walked below.
                    topParentDirectory = subFolders[0];
                    subFolders.RemoveAt(0);

                    #endregion
                }
                else
                {
                    // no sub-folders; this is a home-level directory
                    topParentDirectory = "/";
                }

                string[] subFolderArray = subFolders.ToArray();

                string formattedTopParentFolder = $"/{topParentDirectory}/";

                SasFileViewModel temp;
                if (isHome)
                {
                    formattedTopParentFolder = "/";
                    temp = homeOrigin;
                }
                else
                {
                    // This is an exact FullDirectory match in the "/name/" form. SingleOrDefault
                    // relies on the first pass having made one node per segment.
                    temp = homeOrigin.Directories.SingleOrDefault(s => s.FullDirectory == formattedTopParentFolder);
                }

                StringBuilder directoryString = new StringBuilder();

                // directoryString builds the FullDirectory of each nested level. For
                // "/Reports/Q1/Jan" it grows from "/Reports/" to "/Reports/Q1/" to
                // "/Reports/Q1/Jan/".
                directoryString.AppendFormat("/{0}/", topParentDirectory);

                // GROUP 'string bItem'
                if (subFolderArray.Length >= 1)
                {
                    for (int i = 0; i < subFolderArray.Length; i++)
                    {
                        string bItem = subFolderArray[i];

                        directoryString.AppendFormat("{0}/", bItem);

                        // When a group's intermediate folder already exists, the walk moves into
                        // that existing node; files are handed over only at the last segment.
                        if (temp.Directories.Any(s => s.FullDirectory == directoryString.ToString()))
                        {
                            // if this folder exists, go to the next folder
                            if (group.Any())
                            {
                                SasFileViewModel tempRet = temp.Directories
                                                               .SingleOrDefault(s => s.FullDirectory == directoryString.ToString());

                                // AddSasFilesToNode is called here only for the deepest segment.
                                if (i == subFolderArray.Length - 1)
                                {
                                    AddSasFilesToNode(tempRet, group, ignoreFlagFiles, isFromUI);
                                }
                                temp = tempRet;
                            }
                        }
                        else
                        {
                            // if this folder does not exist, create a folder
                            temp.Directories.Add(new SasFileViewModel()
                            {
                                DisplayName = bItem,
                                FullDirectory = directoryString.ToString(),
                                Parent = temp
                            });

                            // The new node becomes the current folder, so the next segment nests
                            // under it. The parent's children are then sorted so that folders
                            // (IsFile false) come before files, and the stable OrderBy keeps their
                            // order otherwise.
                            temp = temp.Directories.SingleOrDefault(s => s.FullDirectory == directoryString.ToString());

                            // after adding the directory, sort so that folders come before files
                            if (temp.Parent != null)
                            {
                                temp.Parent.Directories = temp.Parent.Directories.OrderBy(d => d.IsFile).ToList();
                            }

                            if (i == subFolderArray.Length - 1)
                            {
                                AddSasFilesToNode(temp, group, ignoreFlagFiles, isFromUI);
                            }
                        }
                    }
                }
                else
                {
                    // this is the final sub-folder in this group
                    AddSasFilesToNode(temp, group, ignoreFlagFiles, isFromUI);
                }
            }

            #endregion

            // The returned list contains only homeOrigin, which is expanded so its first level
            // shows at once.
            root.Directories.Add(homeOrigin);
            homeOrigin.IsExpanded = true;

            return root.Directories;
        }

        /// <summary>
        /// Appends one file node per entry of the group under targetNode, with Parent set to
        /// targetNode. A null target silently drops the whole group.
        /// </summary>
        private static void AddSasFilesToNode(SasFileViewModel targetNode, IGrouping<string, SasFile> sasFileGroup, bool ignoreFlagFiles, bool isFromUI)
        {
            if (targetNode == null)
            {
                // target node cannot be null
                return;
            }

            if (sasFileGroup == null)
            {
                throw new ArgumentNullException();
            }

            // GROUP 'SasFile file'
            foreach (SasFile file in sasFileGroup)
            {
                // The display name joins Name with the extension of FileName, so Name "model" with
                // FileName "a.dat" gives "model.dat". The ignore checks run on this name.
                string fileName = $"{file.Name}{System.IO.Path.GetExtension(file.FileName) }";
                bool isIgnoredFileType = fileName.IsFileDummyFile()
                                      || fileName.IsFileRelatedFilesFile()
                                      || fileName.IsFileBackupFile()
                                      || fileName.IsMarkedForDeletionFlagFile()
                                      || fileName.IsMarkedForUploadFlagFile()
                                      || fileName.IsFileMarkedForDownload()
                                      || fileName.IsFileMetadataFile()
                                      || !fileName.IsFileMLFile();

                // Without ignoreFlagFiles every entry is kept, including flag, backup, metadata
                // and non-ML files.
                if (ignoreFlagFiles && isIgnoredFileType)
                {
                    // do not add the ignored file type to the grid
                    continue;
                }

                string expectedFilePath = string.Empty;

                if (string.IsNullOrWhiteSpace(file.Directory))
                {
                    expectedFilePath = string.Empty;
                }
                else
                {
                    // Turns the slash directory into a relative Windows path, so "/Reports/Q1"
                    // with "a.dat" becomes "Reports\Q1\a.dat", and CommonIO.GetFullPath resolves
                    // that. A blank directory leaves the path empty.
                    expectedFilePath = System.IO.Path.Combine(file.Directory.Replace('/', '\\').TrimStart('\\'), fileName);
                    expectedFilePath = CommonIO.GetFullPath(expectedFilePath);
                }

                bool isCurrentDirectory = true;
                if (isFromUI)
                {
                    // From the UI, a file is kept only if its Directory equals the node's
                    // FullDirectory without trailing slashes, such as "/Reports/Q1" for node
                    // "/Reports/Q1/". It is also kept if the node is Home and the directory is
                    // empty or "/".
                    isCurrentDirectory = file.Directory == targetNode.FullDirectory.TrimEnd('/')
                                      || (targetNode.FullDirectory == "/" && (string.IsNullOrEmpty(file.Directory) || file.Directory == "/"));
                }

                if (isCurrentDirectory)
                {
                    targetNode.Directories.Add(new SasFileViewModel()
                    {
                        DisplayName = fileName,
                        SasFile = file,
                        IsFile = true,
                        Parent = targetNode,
                        Cached = file.Cached,
                        FileSyncStatus = GetItemSyncStatus(expectedFilePath, file.IsOffline)
                    });
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. An upload or deletion flag gives
        /// Syncing, a download flag gives Pending, and the offline flag gives CompleteOffline.
        /// Otherwise a local copy at filePath gives Complete, and no copy gives Pending.
        /// </summary>
        private static FileSyncStatus GetItemSyncStatus(string filePath, bool isOffline)
        {
            FileSyncStatus status = FileSyncStatus.Pending;

            if (CommonIO.IsFileMarkedForUpload(filePath) || CommonIO.IsFileMarkedForDeletion(filePath))
            {
                status = FileSyncStatus.Syncing;
            }
            else if (CommonIO.IsFileMarkedForDownload(filePath))
            {
                status = FileSyncStatus.Pending;
            }
            else if (isOffline)
            {
                status = FileSyncStatus.CompleteOffline;
            }
            else
            {
                status = System.IO.File.Exists(filePath) ? FileSyncStatus.Complete : FileSyncStatus.Pending;
            }

            return status;
        }

        /// <summary>
        /// Collects file nodes depth-first in tree order and appends them to list without clearing
        /// it. Recursion goes only into nodes that are not files.
        /// </summary>
        public static void FlattenFiles(IEnumerable<SasFileViewModel> viewModels, ref List<SasFileViewModel> list)
        {
            foreach (SasFileViewModel viewModel in viewModels)
            {
                if (viewModel.IsFile)
                {
                    list.Add(viewModel);
                    continue;
                }

                FlattenFiles(viewModel.Directories, ref list);
            }
        }

        public static void FlattenFolders(IEnumerable<SasFileViewModel> viewModels, ref List<SasFileViewModel> list)
        {
            foreach (SasFileViewModel viewModel in viewModels)
            {
                // A folder is collected as the Parent of a visited child, or as itself when it has
                // no children, and the two branches exclude each other. Nodes built without a
                // Parent, such as Home and the first-pass folders, enter only when empty or when a
                // child links to them.
                if (!list.Contains(viewModel.Parent) && viewModel.Parent != null)
                {
                    list.Add(viewModel.Parent);
                }
                else if (!viewModel.Directories.Any() && !viewModel.IsFile)
                {
                    list.Add(viewModel);
                }

                FlattenFolders(viewModel.Directories, ref list);
            }
        }
    }
}
