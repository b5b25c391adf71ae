/*
 * Loads, creates and saves global table and global check table files through Library, and starts
 * new designer instances, the MLConvert tool and the output-file dialog. Load overloads taking
 * only a path open the file in Refer mode and close the stream before returning, so only the
 * MLFile data survives. Create and Edit-mode load overloads hand the open stream back to the
 * caller, who later passes it to the matching Save method. Save refreshes any entry GetReferFile
 * holds for that path and queues a background upload when the file belongs to the server. The
 * private Notify helpers at the end raise the manager's file lifecycle events.
 */
namespace TELRIVIA.MLV5.MLDesign.File
{
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Core.Native;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.MLConvert;
    using TELRIVIA.MLV5.Common.MLConvert.UI.Dialog;
    using EnumFileType = TELRIVIA.MLV5.EnumFileType;
    using TELRIVIA.MLV5.Common.MLFileManager;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.MLDesign.File.Data;
    using TELRIVIA.MLV5.MLDesign.File.UI;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;

    public partial class Manager : ManagerBase
    {
        /// <summary>
        /// Saves a global file under any path, opening it in Edit mode here and handing the
        /// still-open stream back through oFileStream. The stream is not closed in this method, not
        /// even after a failed save, so closing it is the caller's job.
        /// </summary>
        public EnumResult SaveGlobalInformationFile(string sFilePath, TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalFile, out System.IO.FileStream oFileStream, out string sError)
        {
            oFileStream = null;
            sError = string.Empty;
            try
            {
                oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                if (oFileStream == null) return EnumResult.Error;

                // Path settings are recomputed from this.Folder and the directory of the file
                // actually opened, before anything is written, so the saved settings match the
                // file's real location.
                oGlobalFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(oFileStream.Name));

                EnumSaveResult res = Library.SaveMLFile(oFileStream, oGlobalFile, out sError);
                if (res != EnumSaveResult.OK)
                {
                    // The library's error text is wrapped in the global table save message, so the
                    // caller gets one combined string.
                    sError = string.Format(GetString("MessageBoxText.W_SaveGlobalTableFile"), sError);
                    return EnumResult.Error;
                }

                // The manager's own copy and its write time are updated only when a global stream
                // is already held and the names match. Saving any other file leaves that state
                // alone.
                if (m_oGlobalFileStream != null)
                {
                    if (oFileStream.Name == m_oGlobalFileStream.Name)
                    {
                        m_oGlobalFile = oGlobalFile;
                        // The write time is read back after the save, so the stored value reflects
                        // this write and not an earlier one.
                        m_dtGlobalWriteTime = Library.TryGetLastWriteTime(oFileStream.Name);
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Read-only load: the path is first resolved through GetGlobalLoadSaveFilePath. The file
        /// is opened in Refer mode, type-checked, and its stream closed in the finally block, so no
        /// handle stays open whatever the outcome.
        /// </summary>
        public EnumResult LoadGlobalTableFile(string sFilePath, out TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalTableFile, out string sError)
        {
            FileStream oFileStream = null;
            oGlobalTableFile = null;
            sError = string.Empty;
            try
            {
                string sGlobalFilePath = GetGlobalLoadSaveFilePath(sFilePath);
                // A missing file gets its own not-found message instead of whatever error
                // LoadMLFile would report.
                if (!File.Exists(sGlobalFilePath))
                {
                    sError = GetString("MessageBoxText.W_GlobalTableFileNotFound");
                    return EnumResult.Error;
                }

                EnumResult result = LoadMLFile(sGlobalFilePath, EnumOpenMode.Refer, out oFileStream, out oGlobalTableFile, out sError);
                if (result != EnumResult.OK) return result;

                // A readable file of another type is rejected, but oGlobalTableFile keeps the
                // loaded object, so callers must check the result before using it.
                if (oGlobalTableFile.FileType != EnumFileType.GlobalTable)
                {
                    sError = GetString("MessageBoxText.W_GlobalTableMismatch");
                    return EnumResult.Error;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
            finally
            {
                // Runs on success, on every early return and after an exception, and releases the
                // Refer-mode stream.
                if (oFileStream != null) Library.CloseMLFile(oFileStream);
            }
        }

        /// <summary>
        /// Opens or creates the target in Edit mode and pairs it with a new, empty GlobalTable
        /// MLFile. Nothing is written until SaveGlobalTableFile is called with this stream.
        /// </summary>
        public EnumResult CreateGlobalTableFile(string sFilePath, out System.IO.FileStream oFileStream, out TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalTableFile, out string sError)
        {
            oFileStream = null;
            oGlobalTableFile = null;
            sError = string.Empty;
            try
            {
                oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                // On a failed open, sError already holds the text set by OpenMLFile, and
                // oGlobalTableFile stays null.
                if (oFileStream == null) return EnumResult.Error;
                oGlobalTableFile = new TELRIVIA.MLV5.Common.File.Data.MLFile(EnumFileType.GlobalTable);
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Edit-mode load: the stream stays open and is returned for a later SaveGlobalTableFile
        /// call. When the type check fails, the open stream is still handed back through
        /// oFileStream.
        /// </summary>
        public EnumResult LoadGlobalTableFile(string sFilePath, out System.IO.FileStream oFileStream, out TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalTableFile, out string sError)
        {
            oFileStream = null;
            oGlobalTableFile = null;
            sError = string.Empty;
            try
            {
                EnumResult result = LoadMLFile(sFilePath, EnumOpenMode.Edit, out oFileStream, out oGlobalTableFile, out sError);
                if (result != EnumResult.OK) return result;

                if (oGlobalTableFile.FileType != EnumFileType.GlobalTable)
                {
                    sError = GetString("MessageBoxText.W_GlobalTableMismatch");
                    return EnumResult.Error;
                }

                // An entry is replaced only when GetReferFile already returns one for this path.
                // Files with no such entry are not added.
                if (GetReferFile(sFilePath) != null)
                {
                    SetReferFile(sFilePath, oGlobalTableFile);
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Writes the table through a stream opened earlier by CreateGlobalTableFile or the
        /// Edit-mode load. The stream is left open.
        /// </summary>
        public EnumResult SaveGlobalTableFile(System.IO.FileStream oFileStream, TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalTableFile, out string sError)
        {
            sError = string.Empty;
            try
            {
                oGlobalTableFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(oFileStream.Name));

                EnumSaveResult res = Library.SaveMLFile(oFileStream, oGlobalTableFile, out sError);
                if (res != EnumSaveResult.OK)
                {
                    sError = string.Format(GetString("MessageBoxText.W_SaveGlobalTableFile"), sError);
                    return EnumResult.Error;
                }

                // Keeps any GetReferFile entry for this file in line with what was just saved. The
                // stream's Name is used as the key.
                if (GetReferFile(oFileStream.Name) != null)
                {
                    SetReferFile(oFileStream.Name, oGlobalTableFile);
                }

                // The name is copied into a local so the background task captures a plain string
                // and not the stream.
                string sFileName = oFileStream.Name;
                if (CommonIO.IsItemInServer(sFileName))
                {
                    CommonIO.MarkFileForUpload(sFileName);
                    // The upload runs on the thread pool and is not awaited. OK is returned before
                    // it finishes, and any exception inside SyncItem never reaches this method.
                    Task.Run(() => SasIO.SyncItem(sFileName, EnumSyncType.Upload));
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Read-only check-table load. The path is resolved through GetLoadSaveFilePath, not the
        /// global variant. There is no separate existence check, so a missing file is reported
        /// through LoadMLFile's result and sError.
        /// </summary>
        public EnumResult LoadGlobalCheckTableFile(string sFilePath, out TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalCheckTableFile, out string sError)
        {
            FileStream oFileStream = null;
            oGlobalCheckTableFile = null;
            sError = string.Empty;
            try
            {
                EnumResult result = LoadMLFile(GetLoadSaveFilePath(sFilePath), EnumOpenMode.Refer, out oFileStream, out oGlobalCheckTableFile, out sError);
                if (result != EnumResult.OK) return result;

                // A file of another type yields the check-table mismatch message and Error, and
                // the stream is still closed by the finally block.
                if (oGlobalCheckTableFile.FileType != EnumFileType.GlobalCheckTable)
                {
                    sError = GetString("MessageBoxText.W_GlobalCheckTableMismatch");
                    return EnumResult.Error;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
            finally
            {
                if (oFileStream != null) Library.CloseMLFile(oFileStream);
            }
        }

        /// <summary>
        /// Same flow as CreateGlobalTableFile, but the new in-memory file has the GlobalCheckTable
        /// type.
        /// </summary>
        public EnumResult CreateGlobalCheckTableFile(string sFilePath, out System.IO.FileStream oFileStream, out TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalCheckTableFile, out string sError)
        {
            oFileStream = null;
            oGlobalCheckTableFile = null;
            sError = string.Empty;
            try
            {
                oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                if (oFileStream == null) return EnumResult.Error;
                oGlobalCheckTableFile = new TELRIVIA.MLV5.Common.File.Data.MLFile(EnumFileType.GlobalCheckTable);
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Edit-mode counterpart of the read-only check-table load. The stream stays open for
        /// SaveGlobalCheckTableFile, and an existing GetReferFile entry is replaced with the loaded
        /// data.
        /// </summary>
        public EnumResult LoadGlobalCheckTableFile(string sFilePath, out System.IO.FileStream oFileStream, out TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalCheckTableFile, out string sError)
        {
            oFileStream = null;
            oGlobalCheckTableFile = null;
            sError = string.Empty;
            try
            {
                EnumResult result = LoadMLFile(sFilePath, EnumOpenMode.Edit, out oFileStream, out oGlobalCheckTableFile, out sError);
                if (result != EnumResult.OK) return result;

                if (oGlobalCheckTableFile.FileType != EnumFileType.GlobalCheckTable)
                {
                    sError = GetString("MessageBoxText.W_GlobalCheckTableMismatch");
                    return EnumResult.Error;
                }

                if (GetReferFile(sFilePath) != null)
                {
                    SetReferFile(sFilePath, oGlobalCheckTableFile);
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Mirrors SaveGlobalTableFile, but uses the check-table save message: path settings are
        /// updated, the data is written, the GetReferFile entry is refreshed and a background
        /// upload is queued for server items.
        /// </summary>
        public EnumResult SaveGlobalCheckTableFile(System.IO.FileStream oFileStream, TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalCheckTableFile, out string sError)
        {
            sError = string.Empty;
            try 
            {
                oGlobalCheckTableFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(oFileStream.Name));
                    
                EnumSaveResult res = Library.SaveMLFile(oFileStream, oGlobalCheckTableFile, out sError);
                if (res != EnumSaveResult.OK)
                {
                    sError = string.Format(GetString("MessageBoxText.W_SaveGlobalCheckTableFile"), sError);
                    return EnumResult.Error;
                }

                if (GetReferFile(oFileStream.Name) != null)
                {
                    SetReferFile(oFileStream.Name, oGlobalCheckTableFile);
                }

                string sFileName = oFileStream.Name;
                if (CommonIO.IsItemInServer(sFileName))
                {
                    CommonIO.MarkFileForUpload(sFileName);
                    Task.Run(() => SasIO.SyncItem(sFileName, EnumSyncType.Upload));
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Starts a new process from this same executable, whose path comes from the executing
        /// assembly's code base converted to a local path. Command-line switches chosen by
        /// eStartMLDesignType tell that instance what to create or open. The method returns as soon
        /// as the process starts and does not wait for it.
        /// </summary>
        public EnumResult StartMLDesign(EnumStartMLDesignType eStartMLDesignType, string sFilePath, CreateHeadTailParameter oParam, string sTempPath, out string sError)
        {
            sError = string.Empty;
            System.Diagnostics.Process oProcess = null;
            try
            {
                oProcess = new System.Diagnostics.Process();

                oProcess.StartInfo.FileName = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;

                StringBuilder sbArg = new StringBuilder();
                switch (eStartMLDesignType)
                {
                    case EnumStartMLDesignType.CreateLayout:
                        sbArg.Append("/t:Layout /s");
                        break;
                    case EnumStartMLDesignType.CreateLayoutFromSample:
                        // Create-from-sample puts the sample path first, passed through
                        // LibString.SurroundDoubleQuatation, followed by the type switch.
                        sbArg.Append(string.Format("{0} /t:SampleLayout /s", LibString.SurroundDoubleQuatation(sFilePath)));
                        break;
                    case EnumStartMLDesignType.CreateHeadTail:
                        sbArg.Append("/t:HeadTail /s");

                        // With a null oParam, only "/t:HeadTail /s" is passed. For a Layout
                        // condition with a relative global file, the arguments become /t:HeadTail
                        // /s /hl:<temp> /hg:On /hf:<global> /hr:Relative, with both paths passed
                        // through SurroundDoubleQuatation.
                        if (oParam != null)
                        {
                            if (oParam.CreateHeadTailCondition == EnumCreateHeadTailCondition.Layout)
                            {
                                sbArg.Append(string.Format(" /hl:{0}", LibString.SurroundDoubleQuatation(sTempPath)));
                            }

                            if (oParam.IsGlobal)
                            {
                                sbArg.Append(" /hg:On");
                                sbArg.Append(string.Format(" /hf:{0}", LibString.SurroundDoubleQuatation(oParam.GlobalFilePath)));

                                // Any path type other than Relative is sent as Absolute.
                                if (oParam.GlobalPathType == EnumPathType.Relative)
                                {
                                    sbArg.Append(" /hr:Relative");
                                }
                                else
                                {
                                    sbArg.Append(" /hr:Absolute");
                                }
                            }
                            else
                            {
                                sbArg.Append(" /hg:Off");
                            }
                        }
                        break;
                    case EnumStartMLDesignType.CreateGlobal:
                        sbArg.Append("/t:Global /s");
                        break;
                    case EnumStartMLDesignType.CreateGlobalTable:
                        sbArg.Append("/t:GlobalTable /s");
                        break;
                    case EnumStartMLDesignType.CreateGlobalCheckTable:
                        sbArg.Append("/t:GlobalCheck /s");
                        break;
                    // These three cases share one label and branch inside it. Open passes only the
                    // file and /s, while the two list modes add /t:GlobalList with /gt:Val for
                    // variables or /gt:Gph for graphics.
                    case EnumStartMLDesignType.Open:
                    case EnumStartMLDesignType.ListVariable:
                    case EnumStartMLDesignType.ListGraphic:
                        if (eStartMLDesignType == EnumStartMLDesignType.ListVariable)
                        {
                            sbArg.Append(string.Format("{0} /s /t:GlobalList /gt:Val", LibString.SurroundDoubleQuatation(sFilePath)));
                        }
                        else if (eStartMLDesignType == EnumStartMLDesignType.ListGraphic)
                        {
                            sbArg.Append(string.Format("{0} /s /t:GlobalList /gt:Gph", LibString.SurroundDoubleQuatation(sFilePath)));
                        }
                        else
                        {
                            sbArg.Append(string.Format("{0} /s", LibString.SurroundDoubleQuatation(sFilePath)));
                        }
                        break;
                    case EnumStartMLDesignType.CreateGraphic:
                        // Graphic creation reuses the Global type switch and adds /gt:Gph.
                        sbArg.Append(string.Format("/t:Global /s /gt:Gph", LibString.SurroundDoubleQuatation(sFilePath)));
                        break;
                    // Unlisted types pass no switches, so the new instance starts with empty
                    // arguments, or with only /IsCompact.
                    default:
                        break;
                }

                // The compact flag is appended after every case, so the started instance matches
                // the edition this instance runs in.
                if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition) sbArg.Append(" /IsCompact");

                oProcess.StartInfo.Arguments = sbArg.ToString();

                oProcess.Start();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
            }
            return EnumResult.Error;
        }

        /// <summary>
        /// Runs MLConvert.exe from this assembly's directory on sFilePath with /c, and blocks until
        /// it exits. The method returns false only when starting or waiting throws. Any exit code
        /// still yields true, with the outcome carried in nConvertResult.
        /// </summary>
        public bool StartMLConvert(string sFilePath, out bool bShowError, out int nConvertResult, out string sError)
        {
            bShowError = true;
            // -1 remains the result only when an exception stops the process before its exit code
            // is read.
            nConvertResult = -1;
            sError = string.Empty;
            System.Diagnostics.Process oProcess = null;
            try
            {
                oProcess = new System.Diagnostics.Process();

                string sPath = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                oProcess.StartInfo.FileName = Path.Combine(sPath, "MLConvert.exe");
                oProcess.StartInfo.Arguments = LibString.SurroundDoubleQuatation(sFilePath) + " /c";

                oProcess.Start();
                oProcess.WaitForExit();
                nConvertResult = oProcess.ExitCode;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                HandleException(ex, false);
                return false;
            }
            finally
            {
                // The process is closed and disposed on every path. ExitCode has already been
                // copied into nConvertResult, so its value survives the disposal.
                if (oProcess != null)
                {
                    oProcess.Close();
                    oProcess.Dispose();
                }
            }

            if (nConvertResult == 0) // Success convert
            {
                // The log dialog opens after the converter has exited and is modal. Its
                // ConvertResult then replaces the exit code, and bShowError is cleared so the
                // caller does not report an error of its own.
                MLV4FileConvertLog oLog = new MLV4FileConvertLog((sFilePath));
                oLog.ShowDialog();
                bShowError = false;
                nConvertResult = oLog.ConvertResult;
            }
            return true;
        }

        /// <summary>
        /// Edits a clone in the SetOutPutFile window, so the caller's object stays untouched unless
        /// the dialog returns OK. Only then is the ref argument switched to the edited clone,
        /// replacing the reference instead of copying the values. The dialog's result is returned
        /// unchanged.
        /// </summary>
        public EnumResult SetOutPutFile(ref TELRIVIA.MLV5.Common.MLConvert.Data.OutPutFile oOutputFile)
        {
            try
            {
                TELRIVIA.MLV5.Common.MLConvert.Data.OutPutFile oTempOutputFile = oOutputFile.Clone();

                SetOutPutFile wndOutPutFile = new SetOutPutFile();
                wndOutPutFile.DataContext = oTempOutputFile;

                Exception oException = null;
                EnumResult eRes = wndOutPutFile.ShowDialog(out oException);

                switch (eRes)
                {
                    case EnumResult.OK:
                        oOutputFile = oTempOutputFile;
                        break;
                    case EnumResult.Error:
                        // An error raised inside the dialog comes back through oException and is
                        // passed to HandleException with the E_SetOutPutFile message key. Cancel
                        // or any other result falls to default and changes nothing.
                        HandleException("MessageBoxText.E_SetOutPutFile", oException, true);
                        break;
                    default:
                        break;
                }

                return eRes;
            }
            catch (Exception ex)
            {
                HandleException("MessageBoxText.E_SetOutPutFile", ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Each of the five Notify helpers raises its event only when a handler is attached, and
        /// passes its arguments through unchanged.
        /// </summary>
        private void NotifyCreated(EnumFileType eFileType, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile)
        {
            if (Created != null) Created(eFileType, oMLFile);
        }
        private void NotifyOpened(string sFilePath, EnumFileType eFileType, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile)
        {
            if (Opened != null) Opened(sFilePath, eFileType, oMLFile);
        }
        private void NotifySaved(string sFilePath, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile)
        {
            if (Saved != null) Saved(sFilePath, oMLFile);
        }
        private void NotifySavedAs(string sOldFilePath, string sNewFilePath, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile)
        {
            if (SavedAs != null) SavedAs(sOldFilePath, sNewFilePath, oMLFile);
        }
        private void NotifyClosed(TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile)
        {
            if (Closed != null) Closed(oMLFile);
        }
    }
}
