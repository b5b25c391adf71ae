/*
 * Lists files for a file manager and turns their full paths into relative names. Files from the
 * print-history layout, sort and sequence folders become "Histories\<loginId>\…", and files from
 * the shared application-data folder become "Config\<loginId>\…". Everything else is made relative
 * to a given source folder. The server type and folder settings are fixed in the constructor and
 * read by every method.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    public class FileIO
    {
        /// <summary>
        /// The machine-wide application data folder (ProgramData on a default install) plus
        /// TELRIVIA\MLV6.
        /// </summary>
        private string CommonDataFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6");
            }
        }


        public EnumServerType ServerType { get; private set; }

        public string LocalRootPath { get; private set; }

        public string ServerRootPath { get; private set; }

        public MaintenanceSettings MaintenanceSettings { get; private set; }


        public FileIO(EnumServerType serverType, string localRootPath, string serverRootPath, MaintenanceSettings maintenanceSettings)
        {
            this.ServerType = serverType;
            this.LocalRootPath = localRootPath;
            this.ServerRootPath = serverRootPath;
            this.MaintenanceSettings = maintenanceSettings;
        }


        /// <summary>
        /// With no path, it scans the configured local root; otherwise it scans the given folder.
        /// Either way, each path is made relative to LocalRootPath.
        /// </summary>
        public IEnumerable<string> GetLocalFileFolderLists(string path = null)
        {
            IEnumerable<FileInfo> fileInfos = string.IsNullOrWhiteSpace(path) ? this.FetchAllLocalFileInfos() : this.FetchAllLocalFileInfos(path);

            List<string> lists = new List<string>();
            foreach (var item in fileInfos)
            {
                lists.Add(this.GetPathWithoutPrefix(this.LocalRootPath, item.FullName));
            }

            return lists;
        }

        /// <summary>
        /// Only the SAS server type scans ServerRootPath; every other type returns null rather than
        /// an empty list.
        /// </summary>
        public IEnumerable<FileInfo> FetchAllServerFileInfos()
        {
            IEnumerable<FileInfo> fileInfos = null;
            switch (this.ServerType)
            {
                case EnumServerType.SAS:
                    fileInfos = this.FetchAllFiles(this.ServerRootPath, SearchOption.AllDirectories);
                    break;
                case EnumServerType.ML:
                    break;
                case EnumServerType.SASCPS:
                    break;
                case EnumServerType.SASCPSDispatchService:
                    break;
                default:
                    break;
            }

            return fileInfos;
        }

        /// <summary>
        /// Reads MaintenanceSettings.PrintHistoryInfo, so that object must not be null.
        /// </summary>
        public IEnumerable<FileInfo> FetchAllLocalFileInfos()
        {
            IEnumerable<FileInfo> localRootFiles = this.FetchAllFiles(this.LocalRootPath, SearchOption.AllDirectories);
            IEnumerable<FileInfo> layoutFiles = this.FetchAllFiles(this.MaintenanceSettings.PrintHistoryInfo.LayoutFolder, SearchOption.AllDirectories);
            IEnumerable<FileInfo> sortFiles = this.FetchAllFiles(this.MaintenanceSettings.PrintHistoryInfo.SortFolder, SearchOption.AllDirectories);
            IEnumerable<FileInfo> sequenceFiles = this.FetchAllFiles(this.MaintenanceSettings.PrintHistoryInfo.SequenceFolder, SearchOption.AllDirectories);

            IEnumerable<FileInfo> fileInfos = layoutFiles.Union(sortFiles).Union(sequenceFiles);
            Dictionary<string, FileInfo> distincts = new Dictionary<string, FileInfo>();
            foreach (var item in fileInfos)
            {
                if (!distincts.ContainsKey(item.FullName))
                {
                    distincts.Add(item.FullName, item);
                }
            }

            List<FileInfo> histories = new List<FileInfo>();
            foreach (var item in distincts.Keys)
            {
                FileInfo file;
                distincts.TryGetValue(item, out file);
                histories.Add(file);
            }

            // The returned list holds only the files found under LocalRootPath.
            List<FileInfo> fileInfoList = new List<FileInfo>();

            fileInfoList.AddRange(localRootFiles);

            return fileInfoList.AsEnumerable();
        }

        public IEnumerable<FileInfo> FetchAllLocalFileInfos(string path)
        {
            return this.FetchAllFiles(path, SearchOption.AllDirectories);
        }

        /// <summary>
        /// A missing folder, or a null path, gives an empty list instead of an exception.
        /// Directory.GetFiles can still throw, for example when access to a subfolder is denied.
        /// </summary>
        private IEnumerable<FileInfo> FetchAllFiles(string path, SearchOption searchOption = SearchOption.AllDirectories)
        {
            List<FileInfo> files = new List<FileInfo>();
            if (!Directory.Exists(path))
            {
                return files;
            }

            string[] fileNames = Directory.GetFiles(path, "*.*", searchOption);
            foreach (string fileName in fileNames)
            {
                files.Add(new FileInfo(fileName));
            }

            return files;
        }

        /// <summary>
        /// 로컬 파일에 대한 전체 경로에서 기준 경로 (RootPath, CommonLocalPath, MLPrintHistory_UserDefault Folder) 문자열를 제거하고 반환한다.
        /// </summary>
        public string GetPathWithoutPrefix(string sourceFolder, string fullPath)
        {
            // Null, empty or whitespace arguments are rejected before any settings are read.
            if (string.IsNullOrWhiteSpace(fullPath))
            {
                throw new ArgumentNullException("fullPath");
            }

            if (string.IsNullOrWhiteSpace(sourceFolder))
            {
                throw new ArgumentNullException("sourceFolder");
            }

            string loginId = string.Empty;
            try
            {
                // Any failure while loading connection settings leaves loginId empty. Path.Combine
                // skips empty parts, so the result is then "Histories\…" without a login segment.
                SASConnectionSettings oSASConnectionSettings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
                if (oSASConnectionSettings != null)
                {
                    loginId = oSASConnectionSettings.LoginId;
                }
            }
            catch (Exception)
            {
            }

            // The checks run in a fixed order (layout, sort, sequence, common data), and the first
            // folder that prefixes the path wins. The three history folder settings must not be
            // null, since StartsWith throws on null.
            if (fullPath.StartsWith(this.MaintenanceSettings.PrintHistoryInfo.LayoutFolder))
            {
                string relativePath = fullPath.Replace(this.MaintenanceSettings.PrintHistoryInfo.LayoutFolder, string.Empty).TrimStart(new char[] { '/', '\\' });
                return Path.Combine("Histories", loginId, relativePath);
            }
            else if (fullPath.StartsWith(this.MaintenanceSettings.PrintHistoryInfo.SortFolder))
            {
                string relativePath = fullPath.Replace(this.MaintenanceSettings.PrintHistoryInfo.SortFolder, string.Empty).TrimStart(new char[] { '/', '\\' });
                return Path.Combine("Histories", loginId, relativePath);
            }
            else if (fullPath.StartsWith(this.MaintenanceSettings.PrintHistoryInfo.SequenceFolder))
            {
                string relativePath = fullPath.Replace(this.MaintenanceSettings.PrintHistoryInfo.SequenceFolder, string.Empty).TrimStart(new char[] { '/', '\\' });
                return Path.Combine("Histories", loginId, relativePath);
            }
            else if (fullPath.StartsWith(this.CommonDataFolder))
            {
                string relativePath = fullPath.Replace(this.CommonDataFolder, string.Empty).TrimStart(new char[] { '/', '\\' });
                return Path.Combine("Config", loginId, relativePath);
            }

            // Fallback: sourceFolder "C:\Root" and path "C:\Root\x\y.txt" give "x\y.txt"; leading
            // separators are trimmed so the result stays relative.
            return fullPath.Replace(sourceFolder, string.Empty).TrimStart(new char[] { '/', '\\' });
        }
    }
}
