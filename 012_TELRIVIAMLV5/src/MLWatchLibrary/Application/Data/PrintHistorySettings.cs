using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.String;
using EnumResult = TELRIVIA.MLV5.MLWatchLibrary.EnumResult;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 印刷履歴の設定。印刷履歴はイベントログ（情報）に書き、処理したデータファイルはバックアップフォルダに残す。
    /// </summary>
    [Serializable]
    public class PrintHistorySettings : MLWatchDataBase
    {
        public const int BackupRetentionMaxValue = 1000;

        private bool m_bIsEnable;
        private string m_sBackupFolderPath = Path.Combine(Common.App.ManagerBase.CommonDataFolder, "MLWatch", "Backup");
        private int m_nBackupRetention = 10;

        /// <summary>印刷履歴のイベントログの種類（情報）</summary>
        public static EnumLogLevel EventLogType
        {
            get { return EnumLogLevel.Information; }
        }

        /// <summary>データファイルをバックアップするか</summary>
        public bool IsEnable { get { return m_bIsEnable; } set { SetValue(ref m_bIsEnable, value); } }

        /// <summary>バックアップフォルダ（監視フォルダの番号ごとのサブフォルダに置く）</summary>
        public string BackupFolderPath { get { return m_sBackupFolderPath; } set { SetValue(ref m_sBackupFolderPath, value); } }

        /// <summary>監視フォルダごとに残すバックアップの数</summary>
        public int BackupRetention { get { return m_nBackupRetention; } set { SetValue(ref m_nBackupRetention, value); } }

        /// <summary>
        /// 印刷履歴の1件をイベントログに書く（サービスのログレベルが情報を出さない場合は書かない）
        /// </summary>
        public EnumResult WriteHistory(Controller ApplicationController, string Entry)
        {
            // With no controller or settings the entry is still written. It is skipped only when
            // the service log level excludes Information.
            if (ApplicationController != null && ApplicationController.MLWatchSettings != null
                && !ApplicationController.MLWatchSettings.ServiceSettings.CanWriteEventLog(EventLogType))
            {
                return EnumResult.OK;
            }
            try
            {
                LibEventLog.WriteEntry(Incident.EventLog.EventSourceName, Incident.EventLog.EventLogName, Entry, EventLogEntryType.Information);
                return EnumResult.OK;
            }
            catch (Exception)
            {
                // A failed event log write returns Skip and raises no incident.
                return EnumResult.Skip;
            }
        }

        /// <summary>データファイルを監視フォルダ番号のバックアップフォルダにコピーする</summary>
        public EnumResult CopyFileToBackupFolder(Incident.Controller IncidentController, int FolderNumber, string FilePath)
        {
            try
            {
                string sFolder = GetBackupFolder(FolderNumber);
                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(sFolder);
                // The name is a timestamp to the millisecond plus the original name, in the form
                // yyyyMMddHHmmssfff_name. The same file copied twice within one millisecond
                // overwrites the first copy.
                string sBackupPath = Path.Combine(sFolder, string.Format("{0:yyyyMMddHHmmssfff}_{1}", DateTime.Now, Path.GetFileName(FilePath)));
                System.IO.File.Copy(FilePath, sBackupPath, true);
                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                // Any failure, including creating the folder, goes to the incident controller, and
                // its result is returned.
                return IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderBackupFileCopyFailed, FolderNumber, FilePath, oException);
            }
        }

        /// <summary>監視フォルダ番号のバックアップのうち、保持数を超えた古いものを削除する</summary>
        public void DeleteBackupFiles(Incident.Controller IncidentController, int FolderNumber)
        {
            string[] sFiles;
            try
            {
                string sFolder = GetBackupFolder(FolderNumber);
                if (!Directory.Exists(sFolder))
                {
                    return;
                }
                sFiles = Directory.GetFiles(sFolder);
            }
            catch (Exception oException)
            {
                IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderBackupFileGetFilesFailed, FolderNumber, oException);
                return;
            }

            // 新しいものから保持数-1件を残す（このあと1件コピーするため）
            foreach (string sFile in sFiles.OrderByDescending(s => System.IO.File.GetCreationTime(s)).Skip(Math.Max(0, m_nBackupRetention - 1)))
            {
                try
                {
                    // A file that cannot be deleted raises its own incident, and the loop goes on
                    // with the rest.
                    System.IO.File.Delete(sFile);
                }
                catch (Exception oException)
                {
                    IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderBackupFileDeleteFailed, FolderNumber, sFile, oException);
                }
            }
        }

        private string GetBackupFolder(int FolderNumber)
        {
            // The folder number is zero-based and the subfolder one-based, so FolderNumber 0 uses
            // the subfolder "1".
            return Path.Combine(m_sBackupFolderPath, (FolderNumber + 1).ToString());
        }

        public bool DoValidate()
        {
            ClearInvalidMessage();
            // The backup folder is checked only when backup is enabled. The retention is always
            // checked.
            if (m_bIsEnable && (string.IsNullOrEmpty(m_sBackupFolderPath) || !Path.IsPathRooted(m_sBackupFolderPath)
                || m_sBackupFolderPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0))
            {
                AddInvalidMessage(InvalidMLWatchSettings.PrintHistorySettingsBackupFolderPathInvalid);
            }
            // The retention must be at least 1. DeleteBackupFiles keeps retention - 1 files before
            // each copy.
            if (m_nBackupRetention < 1 || BackupRetentionMaxValue < m_nBackupRetention)
            {
                AddInvalidMessage(InvalidMLWatchSettings.PrintHistorySettingsBackupRetentionOutOfRange);
            }
            return IsValid;
        }

        public override object Clone()
        {
            return new PrintHistorySettings { IsEnable = m_bIsEnable, BackupFolderPath = m_sBackupFolderPath, BackupRetention = m_nBackupRetention };
        }
    }
}
