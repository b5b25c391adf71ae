/*
 * Builds the file paths used for command files and deletes command files that have outlived the
 * retention period. GetFilePath picks a name by command type: per-record files combine the hex ID,
 * a zero-padded record number and the record count; the per-request form combines the hex ID with
 * the fixed suffix "F2"; the binary and Base64 types get a fresh temporary file instead.
 * DeleteFiles scans the configured command folder and removes old files. Both naming forms match
 * its search pattern. Every failure is reported to the incident controller rather than thrown.
 */
using System;
using System.IO;
using System.Threading;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Data
{
    internal static class Command
    {
        #region コマンドファイル関連

        static public string GetFilePath(string BaseFolder, uint ID, int RecordNumber, int RecordCount, EnumCommandType CommandType)
        {
            string sFileName;

            switch (CommandType)
            {
                //-------------------
                // コマンドカレバコ
                //-------------------
                case EnumCommandType.FileEachRecord:
                    // For example, ID 0x1A, record 5 of 12 gives "0000001A_0000000005_12.mlcmd"
                    // under BaseFolder.
                    sFileName = string.Format("{0:X8}_{1:D10}_{2:D}.mlcmd", ID, RecordNumber, RecordCount);
                    return Path.Combine(BaseFolder, sFileName);

                //-------------------
                // コマンドカレバコ (一括)
                //-------------------
                case EnumCommandType.FileEachRequested:
                    sFileName = string.Format("{0:X8}_{1}.mlcmd", ID, "F2");
                    return Path.Combine(BaseFolder, sFileName);

                //-------------------
                // バイナリ (直接印刷するため不要)
                //-------------------
                case EnumCommandType.CommamdBinary:
                case EnumCommandType.CommamdBase64:
                    // Path.GetTempFileName creates an empty file in the user's temp folder and
                    // returns its path, so BaseFolder, ID and record values are ignored for these
                    // types.
                    return Path.GetTempFileName();

                //-------------------
                // 不明
                //-------------------
                case EnumCommandType.Unknown:
                // Unknown or any other value throws InvalidOperationException, so callers must
                // pass a concrete command type.
                default:
                    throw new InvalidOperationException();
            }
        }

        static public void DeleteFiles(CancellationToken StopToken, Incident.Controller IncidentController, NetworkWatchSettings NetworkWatchSettings)
        {
            try
            {
                string sFolderPath = NetworkWatchSettings.CommandFolderPath;
                if (!Directory.Exists(sFolderPath))
                {
                    return;
                }

                // Both names built by GetFilePath contain an underscore and end in ".mlcmd", so
                // this pattern matches both forms; subfolders are not searched.
                string sSearchPattern = "*_*.mlcmd";
                string[] sFilePaths = Directory.GetFiles(sFolderPath, sSearchPattern, SearchOption.TopDirectoryOnly);
                if (sFilePaths == null || sFilePaths.Length < 1)
                {
                    return;
                }

                foreach (string sFilePath in sFilePaths)
                {
                    try
                    {
                        // Cancellation is checked before each file, so a stop request leaves the
                        // remaining files for a later run.
                        if (StopToken.IsCancellationRequested)
                        {
                            return;
                        }

                        DateTime creationTime = File.GetCreationTime(sFilePath);
                        // Age is measured in fractional days from creation time; with a retention
                        // of 7, a file exactly 7 days old is kept and one 7.5 days old is deleted.
                        if ((DateTime.Now - creationTime).TotalDays <= NetworkWatchSettings.CommandFileRetention)
                        {
                            continue;
                        }

                        File.Delete(sFilePath);
                    }
                    catch (Exception exception)
                    {
                        // The per-file catch reports the failure and lets the loop continue with
                        // the next file; the outer catch handles failures while listing the
                        // folder.
                        object[] args = new object[] { exception };
                        IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchCommandFileDeleteFailed, args);
                    }
                }
            }
            catch (Exception exception)
            {
                object[] args = new object[] { exception };
                IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchCommandFileDeleteFailed, args);
            }
        }

        #endregion コマンドファイル関連
    }
}
