/*
 * Keeps backup copies of an ML file in a sibling folder named after the file plus ".data", with
 * names such as "report.ml.bak3". GetBackupFolderPath derives that folder, and GetBackupFiles
 * lists the ".bak" entries in it, creating the folder by default. CreateBackup picks the next
 * number in a rotation capped by a limit, copies the stream being saved into that backup file,
 * then reloads the ML file from disk and saves it into the same stream. DeleteOldBackupFiles
 * removes backups older than a day limit, marking server-held items for deletion and then syncing
 * the folder.
 */
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.Common.File
{
    public static class MLFileBackupUtility
    {
        /// <summary>
        /// 取得ml檔案的備份目錄
        /// </summary>
        /// <param name="mlFilePath">ml檔案路徑</param>
        /// <returns>ml檔案的備份目錄</returns>
        public static string GetBackupFolderPath(string mlFilePath)
        {
            // A whitespace-only path is rejected the same way as null, with ArgumentNullException.
            if(string.IsNullOrWhiteSpace(mlFilePath))
            {
                throw new ArgumentNullException(nameof(mlFilePath));
            }

            string sMLFileName = Path.GetFileName(mlFilePath);
            // For example, "C:\docs\report.ml" gives "C:\docs\report.ml.data", keeping the full
            // file name including its extension.
            return Path.Combine(Path.GetDirectoryName(mlFilePath), sMLFileName + ".data");
        }

        /// <summary>
        /// 取得ml檔案的備份檔案路徑清單
        /// </summary>
        /// <param name="sFilePath">ml檔案路徑</param>
        /// <param name="sLoginId">備份檔所屬的ml檔連線帳號。如果是local加密檔案，備份檔名的登入帳號是使用ALL</param>
        /// <param name="bAutoCreateFolder">如果ml檔案的備份目錄不存在時，是否自動建立備份檔目錄</param>
        public static IEnumerable<string> GetBackupFiles(string sFilePath, string sLoginId, bool bAutoCreateFolder = true)
        {
            List<string> oBackupFiles = new List<string>();
            string sBackupFolderPath = GetBackupFolderPath(sFilePath);

            bool bExists = Directory.Exists(sBackupFolderPath);
            if (!bExists)
            {
                if (bAutoCreateFolder)
                {
                    Directory.CreateDirectory(sBackupFolderPath);
                }
            }

            // This second check is needed because when bAutoCreateFolder is false a missing folder
            // is not created, and the caller gets an empty list.
            if (!Directory.Exists(sBackupFolderPath))
            {
                return oBackupFiles;
            }

            foreach (var item in Directory.EnumerateFiles(sBackupFolderPath))
            {
                string sFileName = Path.GetFileName(item);
                // A name matches when it begins with the ML file's name and its last extension
                // begins with ".bak". For example, "report.ml.bak3" has extension ".bak3", so it
                // is kept.
                if (sFileName.StartsWith(Path.GetFileName(sFilePath), StringComparison.InvariantCultureIgnoreCase) &&
                    Path.GetExtension(sFileName).StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                {
                    oBackupFiles.Add(item);
                }
            }

            oBackupFiles.Sort(new FileNameNaturalSortComparer());

            return oBackupFiles;
        }

        /// <param name="oCurrentFileStream">表示當前執行儲存檔案動作之檔案。(內在加密)</param>
        /// <param name="oCurrentMLFile">表示當前執行儲存檔案動作之檔案。(內在加密)</param>
        /// <param name="sNewBackupFilePath">建立備份檔案的路徑</param>
        public static EnumResult CreateBackup(string sFilePath, string sLoginId, int nFileBackupUpperLimit, 
            FileStream oSaveFileStream, MLFile oSaveFile, 
            FileStream oCurrentFileStream, MLFile oCurrentMLFile,
            out string sNewBackupFilePath, out string sCreateNewBackupError)
        {
            sNewBackupFilePath = string.Empty;
            var oBackupFiles = GetBackupFiles(sFilePath, sLoginId);

            string sMLFileName_WithoutExtName = string.Empty;

            string sExtName = null;
            // The newest backup is taken as the greatest full path under default string ordering,
            // not under the natural-sort order of the list.
            if (oBackupFiles.Any())
            {
                //備份檔名的反序 取的第一個檔名，也同時表示最新的檔名
                string sLastBackupFileName = Path.GetFileName(oBackupFiles.OrderByDescending(f => f).FirstOrDefault());
                string[] sFileNameParts = sLastBackupFileName.Split('.');

                List<string> oMLFileExtensions = new List<string>();
                FileTypeInfo.FileTypeInfos.ForEach(f =>
                {
                    if (!string.IsNullOrWhiteSpace(f.Ext))
                    {
                        oMLFileExtensions.Add(f.Ext);
                    }
                });
                // The first dot-separated part that equals a known FileTypeInfo extension becomes
                // sExtName. If no part matches, it stays null and formats as empty text below.
                for (int i = 0; i < sFileNameParts.Length; i++)
                {
                    //副檔名的格式
                    string sPart = sFileNameParts[i].ToLowerInvariant();
                    if (oMLFileExtensions.Contains(sPart))
                    {
                        sExtName = sPart;
                        break;
                    }
                }

                sMLFileName_WithoutExtName = Path.GetFileNameWithoutExtension(sFilePath);
            }
            else
            {
                // With no backups yet, the extension comes from the ML file path without its dot,
                // and a non-zero counter is reset so numbering starts again.
                sMLFileName_WithoutExtName = Path.GetFileNameWithoutExtension(sFilePath);
                sExtName = Path.GetExtension(sFilePath).Replace(".", string.Empty);
                if(oSaveFile.BackupSettings.CurrentNo != 0)
                {
                    oSaveFile.BackupSettings.ResetCurrentNo();
                }                
            }

            // The counter wraps around. With a limit of 3, a CurrentNo of 3 becomes 4 and then 1,
            // so the oldest slot "bak1" is written again. With a limit of 0 or less, it is always
            // 1.
            oSaveFile.BackupSettings.CurrentNo++;
            if (oSaveFile.BackupSettings.CurrentNo > nFileBackupUpperLimit)
            {
                oSaveFile.BackupSettings.CurrentNo = 1;
            }

            // When the file being saved is the one currently open, the open file's counter is kept
            // in step with the saved one.
            if(string.Equals(sFilePath, oCurrentFileStream.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                oCurrentMLFile.BackupSettings.CurrentNo = oSaveFile.BackupSettings.CurrentNo;
            }

            //是否建立備份檔的資料夾
            string sBackupFolderPath = Path.Combine(Path.GetDirectoryName(sFilePath), Path.GetFileName(sFilePath) + ".data");
            if (!Directory.Exists(sBackupFolderPath))
            {
                System.IO.Directory.CreateDirectory(sBackupFolderPath);
            }

            // For example, "report.ml" with sExtName "ml" and CurrentNo 2 gives "report.ml.bak2".
            sMLFileName_WithoutExtName += string.Format(".{0}{1}{2}", sExtName, ".bak", oSaveFile.BackupSettings.CurrentNo);
            sNewBackupFilePath = System.IO.Path.Combine(sBackupFolderPath, sMLFileName_WithoutExtName);
            //建立到備份檔案的FileStream
            using FileStream oBackupFileStream = new FileStream(sNewBackupFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

            //把要存檔的資料複製到備份檔案裏
            oSaveFileStream.CopyTo(oBackupFileStream);
            // The backup stream is rewound after the raw copy, so the save below writes from the
            // start of the backup file.
            oBackupFileStream.Seek(0, System.IO.SeekOrigin.Begin); //移動檔案位置指標
            oBackupFileStream.Flush();

            string sInnerErrorMessage;
            // The ML file is loaded again from sFilePath on disk and written into the backup
            // stream opened above.
            var oBackupMLFile = Library.LoadMLFile(sFilePath, out sInnerErrorMessage);

            var result = Library.SaveMLFile(oBackupFileStream, oBackupMLFile, out sCreateNewBackupError);
            // Any save result other than OK is reported as Error, with its message in
            // sCreateNewBackupError.
            if(result != EnumSaveResult.OK)
            {
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 刪除超過保留天數的備份檔案
        /// </summary>
        public static EnumResult DeleteOldBackupFiles(string sFilePath, string sLoginId, int nBackupRetentionLimitDay, out Exception oException)
        {
            oException = null;

            try
            {
                var oBackupFiles = GetBackupFiles(sFilePath, sLoginId);
                // This is worked out before any deletion. It is true only when backups exist and
                // every one of them is a server item.
                bool bBackupFilesInServer = oBackupFiles != null
                        && oBackupFiles.Count() > 0
                        && oBackupFiles.All(f => Common.MLFileManager.CommonIO.IsItemInServer(f));
                string sBackupFolderPath = GetBackupFolderPath(sFilePath);                

                if (oBackupFiles != null)
                {
                    foreach (var sBackupFile in oBackupFiles)
                    {
                        FileInfo oFileInfo = new FileInfo(sBackupFile);
                        if(!oFileInfo.Exists)
                        {
                            continue;
                        }

                        // Local files are aged by their last write time. Server items use their
                        // metadata's UpdatedAt in local time instead. A missing UpdatedAt becomes
                        // DateTime.MinValue, which is far past any limit.
                        DateTime oBackupDateTime = oFileInfo.LastWriteTime;
                        bool bBackupFileInServer = Common.MLFileManager.CommonIO.IsItemInServer(sBackupFile);
                        if(bBackupFileInServer)
                        {
                            File.Data.MLFileMetadata oBackupMetadata = File.Data.MLFileMetadata.Load(sBackupFile);
                            if(oBackupMetadata != null)
                            {
                                oBackupDateTime = oBackupMetadata.UpdatedAt.GetValueOrDefault().ToLocalTime();
                            }
                        }

                        //備份檔存在的時間是否超過備份天數限制
                        if ((DateTime.Now.Subtract(oBackupDateTime)).Days > nBackupRetentionLimitDay)
                        {
                            // Only whole days count. An age of 7 days 23 hours is 7, so with a
                            // limit of 7 the file is kept. Server items are only marked for
                            // deletion, while local files are deleted directly.
                            if (Common.MLFileManager.CommonIO.IsItemInServer(oFileInfo.FullName))
                            {
                                CommonIO.MarkFileForDeletion(oFileInfo.FullName);
                            }
                            else
                            {
                                oFileInfo.Delete();
                            }
                        }
                    }

                    if (bBackupFilesInServer)
                    {
                        // A single sync of the backup folder after the loop passes the deletion
                        // marks on to the server.
                        SasIO.SyncItem(sBackupFolderPath, Common.MLFileManager.EnumSyncType.All);
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception ends the loop early. Files deleted before it stay deleted, and the
                // exception is returned to the caller.
                oException = ex;
                return EnumResult.Error;
            }
        }
    }
}
