/*
 * Keeps numbered backup copies of a design file rotating on disk after a save. It also supplies
 * handlers used by the rest of the manager: inserting an RFID object from the printer template of
 * the current sheet, restarting the autosave when options change, undoing and redoing file info
 * settings, and listing server files for the open and save dialogs on a background worker. The
 * backup routine works with file names of the form name.bakN, where N runs from 1 to the
 * configured maximum file count. It also handles a marked form ending in "!!" and temporary ".toN"
 * names that it creates and resolves within the same call. The server listing reads the shared
 * file cache or the SAS server, then narrows the result by publish folder, home folder and file
 * type before handing it to the dialog through the worker's result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using Library = TELRIVIA.MLV5.Common.File.Library;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.File
{
    public partial class Manager : ManagerBase
    {
        /// <summary>
        /// Shifts existing backups up one number, wrapping past the maximum to 1, then turns the
        /// backup named by sBackupFileName into the next number, with extra handling when that name
        /// carries a "!!" marker. Files placed on the server are marked for upload as they are
        /// written. Every path ends in EnumResult.OK, so callers cannot tell from the result
        /// whether any rename happened.
        /// </summary>
        private EnumResult UpdateBackupFiles(string sFilePath, FileStream oSaveFileStream, string sBackupFileName, List<string> oCurrentValidBackupFiles, int? nCurrentBackupNo)
        {
            // For a file on the server only the opened state of the backup manager decides; for a
            // local file the skip-on-restore flag must also be off, otherwise the method does
            // nothing and returns OK.
            if (CommonIO.IsItemInServer(sFilePath) ? BackupFileStateManager.IsOpened : (BackupFileStateManager.IsOpened && !SkipBackupOnRestore && !CommonIO.IsItemInServer(sFilePath)))
            {
                //update backup files
                FileInfo fileInfo = new FileInfo(sBackupFileName);
                // Captured before any renames so the "!!" step near the end can stamp the newest
                // backup with the time the marked file had on entry.
                DateTime dateTime = fileInfo.LastWriteTime;

                // The reversal happens in place, so the caller's list is left reversed. If the
                // caller passes ascending numbers, walking from the highest down means bak3 moves
                // to bak4 before bak2 moves to bak3, so no move deletes a backup that has not been
                // shifted yet.
                oCurrentValidBackupFiles.Reverse();
                int? validIndex = null;


                foreach (string sBackupFile in oCurrentValidBackupFiles.ToList())
                {
                    string ext = Path.GetExtension(sBackupFile);
                    // Only extensions of the form .bakN take part; a marked name such as ".bak3!!"
                    // leaves "3!!" after the replace, which fails to parse and is skipped.
                    if (ext.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ext = ext.Replace(".bak", string.Empty);
                        if (int.TryParse(ext, out int result))
                        {
                            // Next number with wrap-around: with a maximum of 5, bak2 becomes bak3
                            // and bak5 becomes bak1.
                            int nResult = result + 1;

                            if (nResult > MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                            {
                                nResult = 1;
                            }
                            string sDir = Path.GetDirectoryName(sBackupFile);
                            string sFileNameWithoutExt = Path.GetFileNameWithoutExtension(sBackupFile);

                            string sNewFile = Path.Combine(sDir, sFileNameWithoutExt);

                            bool foundResult = true;

                            //extra check
                            var backFiles = Directory.GetFiles(sDir, sFileNameWithoutExt + ".bak*");

                            // Scans the directory again and skips the move if another file with
                            // this same number is already present on disk.
                            for (int i = 0; i < backFiles.Length; i++)
                            {
                                string sExt = Path.GetExtension(backFiles[i]);
                                if (sExt.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sExt = sExt.Replace(".bak", string.Empty);
                                    if (int.TryParse(sExt, out int sResult))
                                    {
                                        // The path comparison ignores case, so the file itself, as
                                        // listed by the directory scan, does not count as a
                                        // duplicate of its own number.
                                        if (sResult == result && !string.Equals(backFiles[i], sBackupFile, StringComparison.OrdinalIgnoreCase))
                                        {
                                            foundResult = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (foundResult)
                            {
                                // Target name is rebuilt from the base without its last extension,
                                // e.g. folder\doc.mllayx.bak2 with nResult 3 gives
                                // folder\doc.mllayx.bak3; an existing file at the target is
                                // deleted first because File.Move does not overwrite.
                                string sMoveto = string.Format("{0}.bak{1}", sNewFile, nResult);

                                try
                                {
                                    if (System.IO.File.Exists(sMoveto))
                                    {
                                        System.IO.File.Delete(sMoveto);
                                    }
                                    System.IO.File.Move(sBackupFile, sMoveto);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                    }
                }

                {
                    // Second phase works on the backup being promoted; the folder, base name and
                    // extension read here are reused by the rename and "!!" steps below, and
                    // itemsToUpload collects every server path marked for upload along the way.
                    string sDir = Path.GetDirectoryName(sBackupFileName);
                    string sFileNameWithoutExt = Path.GetFileNameWithoutExtension(sBackupFileName);
                    string sToBeMovedExt = Path.GetExtension(sBackupFileName);

                    List<string> itemsToUpload = new List<string>();

                    // A trailing "!!" marks the backup; higher numbered marked backups are shifted
                    // before it is renamed.
                    if (sToBeMovedExt.EndsWith("!!"))
                    {
                        // Only marked siblings of the same base name are gathered; the natural
                        // sort orders numbers by value, so bak10 sorts after bak9, and index is
                        // the position of the promoted file, or -1 if it is not listed, in which
                        // case every listed file is visited.
                        var validFiles = Directory.GetFiles(sDir, sFileNameWithoutExt + ".bak*").Where(x => Path.GetExtension(x).Contains("!!")).ToList();
                        validFiles.Sort(new FileNameNaturalSortComparer());
                        int index = validFiles.IndexOf(sBackupFileName);

                        List<string> files_to_check = validFiles.ToList().AsEnumerable().ToList();

                        //move all existing valid files
                        for (int i = files_to_check.Count - 1; i > index; i--)
                        {
                            var backup_file = files_to_check[i];

                            string bdir = Path.GetDirectoryName(backup_file);
                            string bFilename = Path.GetFileNameWithoutExtension(backup_file);
                            string bext = Path.GetExtension(backup_file);
                            if (bext.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                            {
                                bext = bext.Replace(".bak", string.Empty);
                                // Only a remainder that parses as an integer reaches the shifting
                                // logic; that integer is the number of this backup.
                                if (int.TryParse(bext, out int nResult))
                                {
                                    bool new_bak = false;
                                    int newStartIndex = nResult;

                                    // At or above the maximum count the slot moves one up, e.g.
                                    // bak4 with a maximum of 5 and five files targets slot 5.
                                    if (files_to_check.Count() >= MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                    {
                                        newStartIndex = nResult + 1;
                                    }

                                    // Wrap past the maximum: slot 6 with a maximum of 5 becomes 1,
                                    // or 2 when the current backup number is 1.
                                    if (newStartIndex > MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                    {
                                        if (nCurrentBackupNo.Value == 1)
                                        {
                                            newStartIndex = 2;
                                        }
                                        else
                                        {
                                            newStartIndex = 1;
                                        }
                                    }

                                    // Setting validIndex here stops the plain rename further down,
                                    // since this branch places the files itself; new_bak enables
                                    // the shifting block below.
                                    if (nCurrentBackupNo != null)
                                    {
                                        validIndex = newStartIndex;
                                        new_bak = true;
                                    }

                                    // Both names point at the chosen slot; old_bak_file is
                                    // recomputed inside the shifting loop while new_bak_file stays
                                    // fixed as the destination for the copy after it.
                                    string old_bak_file = Path.Combine(bdir, string.Format("{0}{1}{2}", bFilename, ".bak", newStartIndex));
                                    string new_bak_file = Path.Combine(bdir, string.Format("{0}{1}{2}", bFilename, ".bak", newStartIndex));
                                    try
                                    {
                                        // The save stream is closed before its file is copied; the
                                        // copy then overwrites the main design file path and
                                        // queues it for upload when that path is on the server.
                                        if (oSaveFileStream != null)
                                        {
                                            Library.CloseMLFile(oSaveFileStream);
                                        }

                                        FileInfo origInfo = new FileInfo(oSaveFileStream.Name);
                                        origInfo.CopyTo(BackupFileStateManager.MainMLFilePath, overwrite: true);
                                        if (CommonIO.IsItemInServer(BackupFileStateManager.MainMLFilePath))
                                        {
                                            CommonIO.MarkFileForUpload(BackupFileStateManager.MainMLFilePath);
                                            itemsToUpload.Add(BackupFileStateManager.MainMLFilePath);
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                    // Shifting uses two passes: each existing backup from the
                                    // chosen slot upward is first renamed to a temporary name
                                    // ending in ".toN", and only then are all temporary names
                                    // turned into their final .bakN names, so no rename lands on a
                                    // file that still has to move.
                                    if (new_bak)
                                    {
                                        string bakUplodadName = ".to";

                                        old_bak_file = Path.Combine(bdir, string.Format("{0}{1}{2}", bFilename, ".bak", newStartIndex));
                                        int nextIndexBak = newStartIndex + 1;

                                        int smallerIndex = newStartIndex - 1;

                                        // The copy-from-main case applies when the current backup
                                        // is the first or the last number; MaxFileCountChanged is
                                        // true when fewer marked files exist than the maximum
                                        // allows.
                                        bool doCopyFromMainNew = nCurrentBackupNo == 1 || nCurrentBackupNo == MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount;

                                        bool MaxFileCountChanged = files_to_check.Count < MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount;

                                        int extraFilenameCheck = 1;


                                        // With the set full the range stops one position earlier;
                                        // with fewer files than the maximum it runs to the end of
                                        // the list.
                                        if (files_to_check.Count < MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                        {
                                            extraFilenameCheck = 0;
                                        }

                                        // Example: chosen slot 2 with three files and a maximum of
                                        // 5 gives backCheck 1 and 2, so up to two backups, bak2
                                        // and bak3, are renamed, to bak2.to3 and bak3.to4.
                                        for (int backCheck = smallerIndex; backCheck < files_to_check.Count - (extraFilenameCheck); backCheck++)
                                        {
                                            int nextFileExt = nextIndexBak;

                                            old_bak_file = Path.Combine(bdir, string.Format("{0}{1}{2}", bFilename, ".bak", newStartIndex));

                                            // With nextFileExt one above newStartIndex the
                                            // temporary name is base.bakS.toT, e.g. doc.bak2.to3
                                            // for slot 2, which the final pass turns into
                                            // doc.bak3.
                                            string move_to_file = Path.Combine(bdir, string.Format("{0}{1}{2}{3}{4}", bFilename, ".bak", nextFileExt == newStartIndex ? newStartIndex : (nextFileExt - 1), bakUplodadName, nextFileExt));



                                            // The counters advance only when the expected backup
                                            // exists, so after the first gap every later iteration
                                            // looks for the same missing file and nothing more is
                                            // renamed.
                                            if (System.IO.File.Exists(old_bak_file))
                                            {
                                                // Rename only when one of these holds, and not when
                                                // the current backup number lies above this slot
                                                // outside the copy-from-main case, nor when the
                                                // current backup number is the maximum.
                                                if (!string.Equals(old_bak_file, new_bak_file) || doCopyFromMainNew || MaxFileCountChanged)
                                                {
                                                    if (!(nCurrentBackupNo > newStartIndex && !doCopyFromMainNew))
                                                    {
                                                        if (nCurrentBackupNo != MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                                        {
                                                            if (System.IO.File.Exists(move_to_file))
                                                            {
                                                                System.IO.File.Delete(move_to_file);
                                                            }

                                                            // A locked backup that is the save stream's own file
                                                            // is released by closing that stream, so the move
                                                            // can proceed.
                                                            if (CommonIO.IsFileLocked(new FileInfo(old_bak_file)))
                                                            {
                                                                if(oSaveFileStream != null && string.Equals(old_bak_file,oSaveFileStream.Name, StringComparison.OrdinalIgnoreCase))
                                                                {
                                                                    Library.CloseMLFile(oSaveFileStream);
                                                                }
                                                            }

                                                            System.IO.File.Move(old_bak_file, move_to_file);
                                                        }
                                                    }
                                                }

                                                nextIndexBak = nextFileExt + 1;
                                                newStartIndex++;
                                            }
                                        }

                                        // The processed backup is copied into the fixed
                                        // destination slot unless it already is that file; with
                                        // the set full the source is then deleted so the count
                                        // does not grow.
                                        if (System.IO.File.Exists(backup_file))
                                        {
                                            if (!string.Equals(backup_file, new_bak_file))
                                            {
                                                System.IO.File.Copy(backup_file, new_bak_file, true);
                                            }

                                            if (files_to_check.Count >= MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                            {
                                                System.IO.File.Delete(backup_file);
                                            }
                                        }

                                        // Collects every ".to" temporary name in the folder, not
                                        // only those of this base name; entries whose remainder
                                        // does not parse as an integer are left in place.
                                        var toExts = Directory.GetFiles(bdir).Where(l => Path.GetExtension(l).StartsWith(bakUplodadName)).ToList();

                                        foreach (string toFile in toExts)
                                        {
                                            string toFileName = Path.GetFileNameWithoutExtension(toFile);
                                            // Example: doc.bak2.to3 gives extension ".to3" and
                                            // number 3; stripping the file name twice leaves doc,
                                            // so the file becomes doc.bak3, replacing any existing
                                            // doc.bak3.
                                            string sourceExt = Path.GetExtension(toFile).Replace(bakUplodadName, string.Empty);
                                            string sourceFile = null;
                                            if (int.TryParse(sourceExt, out int result2))
                                            {
                                                string sFileNameWithoutExt2 = Path.GetFileNameWithoutExtension(toFileName);

                                                sourceFile = Path.Combine(bdir, string.Format("{0}{1}{2}", sFileNameWithoutExt2, ".bak", result2));

                                                if (System.IO.File.Exists(sourceFile))
                                                {
                                                    System.IO.File.Delete(sourceFile);
                                                }
                                                System.IO.File.Move(toFile, sourceFile);

                                                if (CommonIO.IsItemInServer(sourceFile))
                                                {
                                                    CommonIO.MarkFileForUpload(sourceFile);
                                                    itemsToUpload.Add(sourceFile);
                                                }
                                            }
                                        }

                                        // With the set full only the highest marked backup is
                                        // processed before the loop stops.
                                        if (files_to_check.Count >= MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The marker is dropped so the rename below sees a plain .bakN extension.
                        sToBeMovedExt = sToBeMovedExt.Replace("!!", string.Empty);
                    }

                    // then rename restore file to bak!#
                    {
                        // Plain rename: for .bakN with N+1 not above the maximum the file moves to
                        // .bak(N+1), e.g. doc.bak2 to doc.bak3; at N equal to the maximum, or when
                        // the marked branch set validIndex, nothing is renamed. For a marked name,
                        // oldFileName is the unmarked name.
                        string oldFileName = Path.Combine(sDir, sFileNameWithoutExt + sToBeMovedExt);
                        if (sToBeMovedExt.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                        {
                            sToBeMovedExt = sToBeMovedExt.Replace(".bak", string.Empty);
                            if (int.TryParse(sToBeMovedExt, out int result))
                            {
                                int nResult = result + 1;
                                if (nResult <= MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                                {
                                    string newFile = Path.Combine(sDir, string.Format("{0}{1}{2}", sFileNameWithoutExt, ".bak", nResult));

                                    if (validIndex == null)
                                    {
                                        if (System.IO.File.Exists(newFile))
                                        {
                                            System.IO.File.Delete(newFile);
                                        }
                                        System.IO.File.Move(oldFileName, newFile);

                                        if (CommonIO.IsItemInServer(newFile))
                                        {
                                            CommonIO.MarkFileForUpload(newFile);
                                            itemsToUpload.Add(newFile);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Extension is read again from the original name because sToBeMovedExt was
                    // changed above.
                    sToBeMovedExt = Path.GetExtension(sBackupFileName);

                    if (sToBeMovedExt.Contains("!!"))
                    {
                        sToBeMovedExt = sToBeMovedExt.Replace("!!", string.Empty);
                        // The marked file is copied onto its unmarked name and then removed;
                        // sBackupFileName is reassigned only within this method.
                        string originalLocal = sBackupFileName;

                        sBackupFileName = Path.Combine(sDir, sFileNameWithoutExt + sToBeMovedExt);

                        // Newest file by last write time among every .bak* file in the folder,
                        // regardless of base name; it receives the time the marked file had on
                        // entry.
                        var dirFiles = Directory.EnumerateFiles(Path.GetDirectoryName(sBackupFileName)).Where(b => Path.GetExtension(b).StartsWith(".bak")).ToList();

                        FileInfo fileToCompare = null;
                        foreach (var file in dirFiles)
                        {
                            FileInfo fInfo = new FileInfo(file);
                            if (fileToCompare == null)
                            {
                                fileToCompare = fInfo;
                            }
                            else
                            {
                                if (fInfo.LastWriteTime > fileToCompare.LastWriteTime)
                                {
                                    fileToCompare = fInfo;
                                }
                            }
                        }


                        if (fileToCompare != null)
                        {
                            System.IO.File.SetLastWriteTime(fileToCompare.FullName, dateTime);
                        }

                        try
                        {
                            // Copy with overwrite then delete, rather than a move, so an existing
                            // unmarked file is replaced; its write time is then set to now so it
                            // becomes the newest backup.
                            System.IO.File.Copy(originalLocal, sBackupFileName, overwrite: true);
                            System.IO.File.Delete(originalLocal);
                            System.IO.File.SetLastWriteTime(sBackupFileName, DateTime.Now);
                        }
                        catch(Exception ex)
                        {

                        }
                    }

                    if (itemsToUpload != null)
                    {
                        Task.Run(async delegate
                        {
                        }
                        );
                    }
                }
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// Adds an RFID object to the layout when the sheet type of the file matches a printer
        /// template that asks for one. Only the first template with a matching id counts. The IC
        /// chip of the template is mapped to the design enum, with None and any unlisted value
        /// giving EnumICChip.None.
        /// </summary>
        private void InsertRFIDObject(MLFile oMLFile)
        {
            try
            {
                // A missing sheet setting or a sheet type id of 0 means no template is looked up,
                // so nothing is inserted.
                if (oMLFile.DesignSettings.SheetSettings != null && oMLFile.DesignSettings.SheetSettings.SheetTypeID != 0)
                {
                    {
                        // Printers is indexed by the printer model of the file; the checks below
                        // require a printer with info and a template list.
                        Common.Printer.Printer oPrinter = MLDesign.Manager.Printer.Printers[oMLFile.DesignSettings.PrinterModel];
                        if (oPrinter != null && oPrinter.HasPrinterInfo && oPrinter.PrinterInfo.Templates != null)
                        {
                            foreach (Templates template in oPrinter.PrinterInfo.Templates)
                            {
                                if (template.Id == oMLFile.DesignSettings.SheetSettings.SheetTypeID)
                                {
                                    // A matching template with AddRFIDObj false ends the search
                                    // without inserting.
                                    if (template.AddRFIDObj == false)
                                    {
                                        break;
                                    }

                                    EnumICChip enumICChip;
                                    switch (template.RFIDICChip)
                                    {
                                        case EnumRFIDICChipTypes.MonzaR6:
                                            enumICChip = EnumICChip.MonzaR6;
                                            break;
                                        case EnumRFIDICChipTypes.M730:
                                            enumICChip = EnumICChip.M730;
                                            break;
                                        case EnumRFIDICChipTypes.M750:
                                            enumICChip = EnumICChip.M750;
                                            break;
                                        case EnumRFIDICChipTypes.None:
                                        default:
                                            enumICChip = EnumICChip.None;
                                            break;
                                    }

                                    // Inserted with bIsCreateLayout set, then the front view, if
                                    // one exists, is refreshed to show it.
                                    MLDesign.Manager.Design.InsertRFIDObject(oMLFile.DesignSettings.SheetSettings, bIsCreateLayout: true, eICChip: enumICChip);

                                    if (MLDesign.Manager.Design.DesignFrontView != null)
                                    {
                                        MLDesign.Manager.Design.DesignFrontView.RefreshItemDisplayByCreateLayout();
                                    }
                                    break;
                                }
                            }
                        }

                    }
                    return;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Restarts the autosave after an option change. Waiting and starting happen under the
        /// autosave lock, so another caller that takes the same lock cannot run between them.
        /// </summary>
        private void App_OptionChanged()
        {
            lock (m_oAutoSave.LockObject)
            {
                this.m_oAutoSave.Wait();
                this.m_oAutoSave.Start();
            }
        }

        /// <summary>
        /// Undo for file info settings: the current settings are stored in the redo item before
        /// being replaced, so a later redo can restore them. Only items of this manager's type with
        /// FileInfoSettings data and an open file are applied, and the status bar is refreshed
        /// after each.
        /// </summary>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            foreach (MyUndoRedoItem oItem in oUndoItem.GetFunctionItems(this.TypeName))
            {
                if (oItem.Type == EnumBufferType.FileInfoSettings &&
                    this.MLFile != null &&
                    oItem.Data is FileInfoSettings)
                {
                    oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(this.MLFile.FileInfoSettings));
                    this.MLFile.FileInfoSettings = (oItem.Data as FileInfoSettings).Clone() as FileInfoSettings;
                    MLDesign.Manager.Window.UpdateStatusBarDisplay();
                }
            }
        }

        /// <summary>
        /// Redo assigns a clone of the buffered settings to the open file; unlike undo it writes
        /// nothing into another buffer item.
        /// </summary>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            foreach (MyUndoRedoItem oItem in oBufferItem.GetFunctionItems(this.TypeName))
            {
                if (oItem.Type == EnumBufferType.FileInfoSettings &&
                    this.MLFile != null &&
                    oItem.Data is FileInfoSettings)
                {
                    this.MLFile.FileInfoSettings = (oItem.Data as FileInfoSettings).Clone() as FileInfoSettings;
                    MLDesign.Manager.Window.UpdateStatusBarDisplay();
                }
            }
        }

        /// <summary>
        /// Background-worker handler that builds the file list for the server open or save dialog.
        /// A shared-folder server is listed from the service cache, a SAS server through
        /// ServerFilesIO. The list is then filtered and returned in e.Result as open or save
        /// arguments, and e.Cancel is set if cancellation was requested at any checkpoint.
        /// </summary>
        private void ServerDialog_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ServerDialogArgument argument = (ServerDialogArgument)e.Argument;

            SasDialogType oType = argument.DialogType;

            System.ComponentModel.BackgroundWorker dialogWorker = sender as System.ComponentModel.BackgroundWorker;
            Exception exception = null;
            SasFile[] oSasFiles = new SasFile[0];
            // sNextSessionId is not changed anywhere here, so results carry an empty session id.
            string sNextSessionId = string.Empty;
            ServerSettings oServerManager = MLDesign.Manager.App.MaintenanceSettings.ServerSettings;
            ServerConnectionSettings oServerConnection = MLDesign.Manager.App.ServerConnectionSettings;
            EnumServerType enumType = MLDesign.Manager.App.ServerConnectionSettings.ServerType;
            bool connected = false;
            Dictionary<string, SasFileViewModel> oFilesInCache = new Dictionary<string, SasFileViewModel>();
            FileManagerServiceClient oClient = FileManagerServiceClient.Create();
            // Only the listing below has catch blocks; a failure in Open, CanConnectToServer or
            // GetAllFilesFromCache leaves DoWork, and BackgroundWorker reports it in the completed
            // event's Error. The finally closes the client unless it is faulted.
            try
            {
                oClient.Open();

                connected = oClient.CanConnectToServer();

                oFilesInCache = oClient.GetAllFilesFromCache();
                try
                {
                    // For a shared folder each cache entry becomes a SasFile, created only when
                    // the entry has none; the new object is stored back on the cache entry.
                    if (enumType == EnumServerType.SharedFolder)
                    {
                        try
                        {
                            var sasFiles = new List<SasFile>();
                            foreach (var file_record in oFilesInCache)
                            {
                                var tryZip = file_record.Value; ;
                                if (tryZip.SasFile == null)
                                {
                                    // Example: key Team\Public\tag.mllayx gives FileName
                                    // tag.mllayx, Name tag, Extension mllayx and Directory
                                    // /Team/Public; IsOffline follows the connectivity check.
                                    tryZip.SasFile = new SasFile()
                                    {
                                        FileName = Path.GetFileName(file_record.Key),
                                        Name = Path.GetFileNameWithoutExtension(file_record.Key),
                                        Extension = Path.GetExtension(file_record.Key).Replace(".", string.Empty),
                                        Directory = new string(Path.GetDirectoryName(file_record.Key).Replace('\\', '/').Prepend<char>('/').ToArray()),
                                        Cached = true,
                                        IsOffline = connected == false
                                    };
                                }
                                sasFiles.Add(tryZip.SasFile);
                            }

                            oSasFiles = sasFiles.ToArray();
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                        }

                    }
                    else if (enumType == EnumServerType.SAS)
                    {
                        oSasFiles = ServerFilesIO.GetFiles(oServerConnection);
                    }
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            }
            finally
            {
                if (oClient != null && oClient.State != CommunicationState.Faulted)
                {
                    oClient.Close();
                }
            }



            // The home folder uses backslashes while listed directories use forward slashes, so
            // both filters below convert between them.
            string homeFolder = oServerManager.HomeFolder;

            // For publishing, only files under /Public, or /Home/Public when a home folder Home is
            // set, are kept; files with no directory are dropped.
            if (argument.IsPublishFile && oSasFiles != null)
            {
                string publicFolderName = "/Public";
                if (!string.IsNullOrWhiteSpace(homeFolder))
                {
                    publicFolderName = "/" + homeFolder.Replace('\\', '/') + "/Public";
                }

                oSasFiles = oSasFiles.Where(s => !string.IsNullOrWhiteSpace(s.Directory) && s.Directory.StartsWith(publicFolderName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            }

            // Strips the home folder from each directory by skipping as many parts as the home
            // folder has: home folder Team\Shared and directory /Team/Shared/Public give Public,
            // without a leading slash.
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                foreach (var file in oSasFiles)
                {
                    string[] folderNames = homeFolder.Split('\\');
                    string[] dirNames = file.Directory.Replace('/', '\\').Split('\\').Where(s => string.IsNullOrWhiteSpace(s) == false).ToArray();
                    dirNames = dirNames.ToList().Skip(folderNames.Length).ToArray();
                    file.Directory = string.Join("/", dirNames);
                }

            }

            // Keeps files whose extension matches the requested type, plus any entry named
            // dummy.file; for a type with no listed extension the match is against the empty
            // string.
            if (oSasFiles != null && argument.FileType != EnumFileType.Unknown)
            {
                string extension = string.Empty;
                switch (argument.FileType)
                {
                    case EnumFileType.Layout:
                        extension = "mllayx";
                        break;
                    case EnumFileType.HeadTail:
                        extension = "mlhtlx";
                        break;
                    case EnumFileType.Global:
                        extension = "mlglex";
                        break;
                    case EnumFileType.GlobalTable:
                        extension = "mltblx";
                        break;
                    case EnumFileType.GlobalCheckTable:
                        extension = "mlchkx";
                        break;
                    case EnumFileType.Sort:
                        extension = "mldenx";
                        break;
                    default:
                        break;
                }

                oSasFiles = oSasFiles.Where(s => string.Equals(s.Extension, extension, StringComparison.InvariantCultureIgnoreCase) || string.Equals(s.FileName, "dummy.file", StringComparison.InvariantCultureIgnoreCase)).ToArray();
            }


            // Cancellation is checked before the error is handled, so a cancelled run returns
            // without throwing.
            if (dialogWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            if (exception != null)
            {
                // A SOAP fault whose detail type is WebException falls back to the cached files,
                // each marked offline when it had no SasFile yet; any other error is rethrown so
                // the worker reports it.
                FaultException<ExceptionDetail> oSoapException = exception as FaultException<ExceptionDetail>;
                if (oSoapException != null && oSoapException.Detail.Type == typeof(WebException).ToString())
                {
                    var sasFiles = new List<SasFile>();
                    foreach (var file_record in oFilesInCache)
                    {
                        SasFile oNew = new SasFile();

                        if (file_record.Value.SasFile != null)
                        {
                            oNew = file_record.Value.SasFile;
                        }
                        else
                        {
                            oNew.FileName = Path.GetFileName(file_record.Key);
                            oNew.Name = Path.GetFileNameWithoutExtension(file_record.Key);
                            oNew.Directory = new string(Path.GetDirectoryName(file_record.Key).Replace('\\', '/').Prepend<char>('/').ToArray());
                            oNew.IsOffline = true;
                        }

                        sasFiles.Add(oNew);
                    }

                    oSasFiles = sasFiles.ToArray();
                }
                else
                {
                    throw exception;
                }
            }




            if (dialogWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            switch (oType)
            {
                case SasDialogType.Open:
                    {
                        e.Result = new ServerOpenFileArgs()
                        {
                            DialogType = oType,
                            SasFiles = oSasFiles,
                            NextSessionId = sNextSessionId,
                            IsPublishFile = argument.IsPublishFile
                        };
                        break;
                    }
                // Saving needs a live connection, so a failed connectivity check raises
                // CannotConnectToServerException even when a list was built.
                case SasDialogType.Save:
                    {
                        if (connected == false)
                        {
                            throw new CannotConnectToServerException();
                        }

                        e.Result = new ServerSaveFileArgs()
                        {
                            DialogType = oType,
                            SasFiles = oSasFiles,
                            NextSessionId = sNextSessionId,
                            IsPublishFile = argument.IsPublishFile
                        };
                        break;
                    }
                // Only Open and Save dialog types are handled.
                default:
                    {
                        throw new NotSupportedException();
                    }
            }

            // This last check runs after e.Result is set, so a late cancellation still sets
            // e.Cancel.
            if (dialogWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }
    }
}
