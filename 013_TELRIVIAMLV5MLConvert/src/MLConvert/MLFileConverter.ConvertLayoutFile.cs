using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telrivia.MultiLabelist;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.MLConvert;
using TELRIVIA.MLV5.Common.Preset.Data;

using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {
        /// <summary>
        /// Converts sLayoutPath and everything it refers to. A non-empty sSortPath selects Sort
        /// mode, which changes how errors are logged and lets non-normal sheets go on to the type
        /// check instead of returning SkipHeadTail. The attribute lets the .NET Framework hand
        /// corrupted-state exceptions such as access violations to the catch blocks below, so such
        /// a failure ends as Error with a cause instead of ending the process.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public EnumConvertResult ConvertLayoutFile(string sLayoutPath, string sSortPath = "")
        {
            // Reset on each call, so true afterwards means only that this call found the main
            // output already listed in m_oConvertedFiles and returned Skip without a new
            // conversion.
            m_bConverted = false;
            string sErr = string.Empty;

            // Any non-empty sort path means Sort mode, even if the path points nowhere; the mode
            // is read again when a non-normal sheet is met and in both catch blocks to choose the
            // log format.
            if (!string.IsNullOrEmpty(sSortPath))
            {
                m_eConvertFileMode = EnumConvertFileMode.Sort;
            }
            else
            {
                m_eConvertFileMode = EnumConvertFileMode.Layout;
            }
            m_sSortPath = sSortPath;
            m_sTargetPath = sLayoutPath;

            // Per-call state is cleared before any work: the refer-file cause and the warning flag
            // decide the final result at the end, so values left from an earlier file would turn a
            // clean conversion into Error.
            m_eReferFileProgressErrorCause = null;
            m_sConvertErrorMessage = string.Empty;
            m_bIsWarning = false;
            // Environment.CurrentDirectory is process-wide, so the caller's value is saved here
            // and put back in the outer finally on every exit path, including returns and
            // exceptions.
            string sOrgCurrentDir = Environment.CurrentDirectory;
            bool bMainDataLoaded = false;

            try
            {
                // A missing file is reported as E_FileOpen without logging and without touching
                // the current directory.
                if (System.IO.File.Exists(sLayoutPath) == false)
                {
                    m_eProgressErrorCause = EnumProgressErrorCause.E_FileOpen;
                    return EnumConvertResult.Error;
                }

                //ドライブ・フォルダを変更。
                Environment.CurrentDirectory = Path.GetDirectoryName(sLayoutPath);
                // The flag is true only while LoadMainDataFile runs; if that call throws, the
                // general catch sees true and reports E_FileOpen instead of E_Exception, without
                // logging a message.
                bMainDataLoaded = true;
                // The using block disposes the main data on every return inside it; referenced
                // files loaded below are disposed separately by the inner finally before this
                // dispose runs.
                using (LayoutMainData oMainData = LayoutMainData.LoadMainDataFile(sLayoutPath))
                {
                    bMainDataLoaded = false;
                    // A load that returns null instead of throwing is treated the same as a
                    // missing file.
                    if (oMainData == null)
                    {
                        m_eProgressErrorCause = EnumProgressErrorCause.E_FileOpen;
                        return EnumConvertResult.Error;
                    }

                    // In Layout mode header and tail sheets are not converted on their own, since
                    // they are converted as references of the layout that uses them; the caller
                    // gets SkipHeadTail and no error cause is set.
                    if (m_eConvertFileMode == EnumConvertFileMode.Layout && oMainData.LayoutMain.SheetPurpose != SheetPurposes.Normal)
                    {
                        return EnumConvertResult.SkipHeadTail;
                    }

                    //レイアウトのみ変換可能。
                    if (oMainData.DataType != LayoutDataTypes.Layout || oMainData.LayoutMain.SheetPurpose != SheetPurposes.Normal)
                    {
                        SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.MLV4FileType, EnumFileType.Layout);
                        throw new MLConverterErrorException("MLConverterErrorException.InvalidLayoutType");
                    }

                    // Runs before the related-layout check, which reads m_oPrinterObject and
                    // m_oPrinter.
                    if (SetPrinterInfo(oMainData) == false)
                    {
                        m_eProgressErrorCause = EnumProgressErrorCause.E_SelectPrinter;
                        return EnumConvertResult.Error;
                    }

                    // A layout that is not related, or has a count of 0 or 1, passes. A count of 2
                    // needs both the printer object's double-sided flag and the device's BothSide
                    // flag, otherwise E_RelatedLayout. A count of 3 or more is always
                    // E_RelatedLayout.
                    if (oMainData.LayoutMain.IsRelatedLayout && oMainData.LayoutMain.RelatedLayoutCount > 1)
                    {
                        if (oMainData.LayoutMain.RelatedLayoutCount == 2)
                        {
                            if (m_oPrinterObject.DoubleSidedAvailable == false || m_oPrinter.PrinterInfo.Device.BothSide == false)
                            {
                                m_eProgressErrorCause = EnumProgressErrorCause.E_RelatedLayout;
                                return EnumConvertResult.Error;
                            }
                        }
                        else
                        {
                            m_eProgressErrorCause = EnumProgressErrorCause.E_RelatedLayout;
                            return EnumConvertResult.Error;
                        }
                    }

                    // The main output path is worked out before any referenced file is touched, so
                    // an automatic skip, an empty path or a Skip or Stop answer costs no further
                    // loading or conversion.
                    string sOutFilePath = GetOutputFilePath(sLayoutPath, EnumFileType.Layout);
                    // A path already in m_oConvertedFiles means this converter has written it
                    // earlier; the result is Skip with m_bConverted true, which sets it apart from
                    // the Skip chosen by the callback below, where m_bConverted stays false.
                    if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sOutFilePath) && m_oConvertedFiles.Contains(sOutFilePath))
                    {
                        m_bConverted = true;
                        return EnumConvertResult.Skip;
                    }

                    // Checked after the list lookup, but the lookup already ignores empty paths,
                    // so an empty path always ends here as E_OutPathError.
                    if (string.IsNullOrEmpty(sOutFilePath))
                    {
                        m_eProgressErrorCause = EnumProgressErrorCause.E_OutPathError;
                        return EnumConvertResult.Error;
                    }
                    // Skip and Stop end the call here; any other answer goes on to conversion. The
                    // variable is reused for every later callback answer in this method.
                    EnumOutputAction eNextAct = m_fCheckFile(sOutFilePath);
                    if (eNextAct == EnumOutputAction.Skip)
                    {
                        return EnumConvertResult.Skip;
                    }
                    else if (eNextAct == EnumOutputAction.Stop)
                    {
                        return EnumConvertResult.Stop;
                    }

                    // Declared outside the try so the finally below can dispose whatever was
                    // loaded, whichever return or exception ends the block.
                    LayoutMainData oHead = null;
                    LayoutMainData oTail = null;
                    LayoutMainData oGlobalData = null;

                    // Every referenced table that loads is kept in one of these lists until the
                    // end of the call and disposed in the finally, not at the end of its own loop
                    // pass.
                    List<LayoutMainData> oGlobalDataList = new List<LayoutMainData>();
                    List<LayoutMainData> oGlobalCheckDataList = new List<LayoutMainData>();

                    try
                    {
                        //ヘッダシートファイル変換
                        string sHeadPath = string.Empty;
                        // A header sheet that is switched on but has no name, or that fails to
                        // load, only sets W_ReferFileOpen and logs; oHead stays null, so every
                        // later header step is skipped and sHeadOutPath stays empty.
                        if (oMainData.LayoutMain.HeadSheetPrint)
                        {
                            sHeadPath = oMainData.LayoutMain.HeadSheetLayoutName;
                            if (string.IsNullOrEmpty(sHeadPath))
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                OutputLog(GetString("StsReferList.log"),
                                          string.Format(GetString("StsExCreateError.log"), GetString("HeadNameError.log")));
                            }
                            else
                            {
                                // Stored names are made absolute against the layout's own path
                                // only when the main file keeps relative paths; with absolute path
                                // storage the stored name is used as it is.
                                if (oMainData.PathType == PathTypes.Relative)
                                {
                                    sHeadPath = LibString.GetRootedPathFromBasePath(sLayoutPath, sHeadPath);
                                }
                                oHead = LoadMainDataFile(sHeadPath);
                                if (oHead == null)
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                    OutputLog(GetString("StsReferList.log"),
                                              string.Format(GetString("StsExCreateError.log"), GetString("HeadListError.log")));
                                }
                            }
                        }

                        //テールシートファイル変換
                        string sTailPath = string.Empty;
                        // Same handling as the header sheet; a missing or unloadable tail sheet
                        // leaves oTail null and sTailPath as given.
                        if (oMainData.LayoutMain.TailSheetPrint)
                        {
                            sTailPath = oMainData.LayoutMain.TailSheetLayoutName;
                            if (string.IsNullOrEmpty(sTailPath))
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                OutputLog(GetString("StsReferList.log"),
                                          string.Format(GetString("StsExCreateError.log"), GetString("TailNameError.log")));
                            }
                            else
                            {
                                if (oMainData.PathType == PathTypes.Relative)
                                {
                                    sTailPath = LibString.GetRootedPathFromBasePath(sLayoutPath, sTailPath);
                                }
                                oTail = LoadMainDataFile(sTailPath);
                                if (oTail == null)
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                    OutputLog(GetString("StsReferList.log"),
                                              string.Format(GetString("StsExCreateError.log"), GetString("TailListError.log")));
                                }
                            }
                        }

                        //GLOBALファイル変換
                        string sGlobalPath = oMainData.GlobalDataName;
                        // No global name simply means no global file; unlike a missing header or
                        // tail name this sets no warning.
                        if (string.IsNullOrEmpty(sGlobalPath))
                        {
                            oGlobalData = null;
                        }
                        else
                        {
                            if (oMainData.PathType == PathTypes.Relative)
                            {
                                sGlobalPath = LibString.GetRootedPathFromBasePath(sLayoutPath, sGlobalPath);
                            }
                            // On success the loaded global is also stored in
                            // m_oCurrentGlobalMainData for other members to use; on failure
                            // oGlobalData stays null and the whole global stage below is skipped.
                            oGlobalData = LoadMainDataFile(sGlobalPath);
                            if (oGlobalData != null)
                            {
                                m_oCurrentGlobalMainData = oGlobalData;
                            }
                            else
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                OutputLog(GetString("StsReferList.log"),
                                          string.Format(GetString("StsExCreateError.log"), GetString("GlobalListError.log")));
                            }
                        }

                        // Table names are gathered from header, tail, global and main layout in
                        // that order, each with its own source path passed in so that names stored
                        // in that file can be resolved against it; the tables are then converted
                        // in this order.
                        List<string> sGlobalTableNames = new List<string>();

                        if (oHead != null)
                        {
                            AddGlobalTableFileNames(sHeadPath, oHead, sGlobalTableNames);
                        }
                        if (oTail != null)
                        {
                            AddGlobalTableFileNames(sTailPath, oTail, sGlobalTableNames);
                        }
                        if (oGlobalData != null)
                        {
                            AddGlobalTableFileNames(sGlobalPath, oGlobalData, sGlobalTableNames);
                        }
                        AddGlobalTableFileNames(sLayoutPath, oMainData, sGlobalTableNames);

                        // Check table names are gathered in the same order from the same files,
                        // separately from the plain table list.
                        List<string> sGlobalCheckTableNames = new List<string>();

                        if (oHead != null)
                        {
                            AddGlobalCheckTableFileNames(sHeadPath, oHead, sGlobalCheckTableNames);
                        }
                        if (oTail != null)
                        {
                            AddGlobalCheckTableFileNames(sTailPath, oTail, sGlobalCheckTableNames);
                        }
                        if (oGlobalData != null)
                        {
                            AddGlobalCheckTableFileNames(sGlobalPath, oGlobalData, sGlobalCheckTableNames);
                        }
                        AddGlobalCheckTableFileNames(sLayoutPath, oMainData, sGlobalCheckTableNames);

                        // Each pass checks for cancellation, works out the output path, then
                        // either skips the file (already converted or refused by the callback) or
                        // converts and saves it. The source is loaded in both cases. Failures in
                        // one table are logged as refer-file warnings and the loop goes on to the
                        // next name.
                        foreach (string file in sGlobalCheckTableNames)
                        {
                            if (m_oWorker != null && m_oWorker.CancellationPending)
                            {
                                return EnumConvertResult.Cancel;
                            }

                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                    file),
                                      GetString("StsExConvertStart.log"));

                            // The output path comes from the source table path with the
                            // GlobalCheckTable file type; an empty result is handled as
                            // W_ReferPath below.
                            string sChkTblOutPath = GetOutputFilePath(file, EnumFileType.GlobalCheckTable);

                            bool bConverted = false;
                            // An automatic skip forces eNextAct to Skip so the shared skip branch
                            // further down handles it; bConverted is kept only to choose between
                            // the plain skip log and the automatic skip log.
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sChkTblOutPath) && m_oConvertedFiles.Contains(sChkTblOutPath))
                            {
                                bConverted = true;
                                eNextAct = EnumOutputAction.Skip;
                            }
                            if (bConverted == false)
                            {
                                // Without an output path the table is neither loaded nor asked
                                // about; the pass ends with a W_ReferPath warning.
                                if (string.IsNullOrEmpty(sChkTblOutPath))
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                            file),
                                              string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                                    continue;
                                }
                                // Stop from the callback ends the whole call, not just this table;
                                // the inner finally still disposes all tables loaded so far.
                                eNextAct = m_fCheckFile(sChkTblOutPath);
                                if (eNextAct == EnumOutputAction.Stop)
                                {
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                            file),
                                              GetString("StsExConvertStop.log"));
                                    return EnumConvertResult.Stop;
                                }
                            }

                            // Loaded even for a skipped table, because AppendGlobalCheckInfos
                            // below needs its data; a load failure only logs W_ReferFileOpen and
                            // the pass ends.
                            LayoutMainData oRefObj = LoadMainDataFile(file);
                            if (oRefObj == null)
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                       file),
                                         string.Format(GetString("StsExConvertError.log"), GetString("E_Load.log")));
                            }
                            else
                            {
                                // Added to the dispose list before the skip or convert decision,
                                // so the data is disposed in the finally whichever branch follows.
                                oGlobalCheckDataList.Add(oRefObj);
                                if (eNextAct == EnumOutputAction.Skip)
                                {
                                    //変換しない部分の印字データ・簡易入力情報を追加
                                    AppendGlobalCheckInfos(file, sChkTblOutPath, oRefObj);
                                    if (!bConverted)
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                                file),
                                                  GetString("StsExConvertSkip.log"));
                                    }
                                    else
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                                file),
                                                  GetString("StsExConvertSkipAuto.log"));
                                    }
                                    continue;
                                }

                                // On a null result sErr carries the reason used in the log; the
                                // table's info is still appended so the data it holds is not lost,
                                // and the pass ends with W_ReferConvert.
                                MLFile oChkOut = ConvertGlobalCheckTable(file, sChkTblOutPath, oRefObj, out sErr);
                                if (oChkOut == null)
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);
                                    //エラーでも文書情報はとっておく
                                    AppendGlobalCheckInfos(file, sChkTblOutPath, oRefObj);
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                            file),
                                              string.Format(GetString("StsExConvertError.log"), sErr));
                                    continue;
                                }
                                else
                                {
                                    // Save sequence shared by every output in this method: create
                                    // the output folder, set the path settings with the output
                                    // folder as both arguments, then save. A failed save is only a
                                    // W_ReferFileSave warning here, and the path is not recorded
                                    // as converted.
                                    CreateFolder(sChkTblOutPath);
                                    oChkOut.UpdatePathSetting(Path.GetDirectoryName(sChkTblOutPath), Path.GetDirectoryName(sChkTblOutPath));
                                    if (Common.File.Library.SaveMLFile(sChkTblOutPath, oChkOut, out sErr) == false)
                                    {
                                        SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                                file),
                                                 string.Format(GetString("StsExConvertError.log"), GetString("E_Save.log")));
                                        continue;
                                    }
                                    else
                                    {
                                        //作成したテーブルを記録する。
                                        if (m_oConvertedFiles != null)
                                        {
                                            // Recording the saved path lets later tables, and
                                            // later calls on this converter, skip the same output
                                            // automatically.
                                            m_oConvertedFiles.Add(sChkTblOutPath);
                                        }
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"),
                                                                file),
                                                 string.Format(GetString("StsExConvertEnd.log"), sChkTblOutPath));
                                    }
                                }
                            }
                        }

                        // Same steps as the check table loop, but with the GlobalTable file type,
                        // the AppendGlobalTableInfos helper, ConvertGlobalTable and the
                        // oGlobalDataList dispose list.
                        foreach (string file in sGlobalTableNames)
                        {
                            if (m_oWorker != null && m_oWorker.CancellationPending)
                            {
                                return EnumConvertResult.Cancel;
                            }

                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                    file),
                                      GetString("StsExConvertStart.log"));


                            // The output path comes from the source table path with the
                            // GlobalTable file type; an empty result is handled as W_ReferPath
                            // below.
                            string sRefOutPath = GetOutputFilePath(file, EnumFileType.GlobalTable);

                            bool bConverted = false;
                            // As in the check table loop, an automatic skip forces eNextAct to
                            // Skip and bConverted only chooses which skip message is logged.
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sRefOutPath) && m_oConvertedFiles.Contains(sRefOutPath))
                            {
                                bConverted = true;
                                eNextAct = EnumOutputAction.Skip;
                            }
                            if (bConverted == false)
                            {
                                if (string.IsNullOrEmpty(sRefOutPath))
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                            file),
                                              string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                                    continue;
                                }
                                // Stop from the callback ends the whole call, not just this table;
                                // Skip falls through to the load and the skip branch below.
                                eNextAct = m_fCheckFile(sRefOutPath);
                                if (eNextAct == EnumOutputAction.Stop)
                                {
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                            file),
                                              GetString("StsExConvertStop.log"));
                                    return EnumConvertResult.Stop;
                                }
                            }

                            // Loaded even for a skipped table, because AppendGlobalTableInfos
                            // needs its data; a load failure logs W_ReferFileOpen and the pass
                            // ends.
                            LayoutMainData oRefObj = LoadMainDataFile(file);
                            if (oRefObj == null)
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);
                                OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                       file),
                                         string.Format(GetString("StsExConvertError.log"), GetString("E_Load.log")));
                            }
                            else
                            {
                                // Added to the dispose list before the skip or convert decision,
                                // so the finally disposes it in every case.
                                oGlobalDataList.Add(oRefObj);
                                if (eNextAct == EnumOutputAction.Skip)
                                {
                                    //変換しない部分の印字データ・簡易入力情報を追加
                                    AppendGlobalTableInfos(file, sRefOutPath, oRefObj);
                                    if (!bConverted)
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                                file),
                                                  GetString("StsExConvertSkip.log"));
                                    }
                                    else
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                                file),
                                                  GetString("StsExConvertSkipAuto.log"));
                                    }
                                    continue;
                                }

                                // A null result keeps the table's info through
                                // AppendGlobalTableInfos and ends the pass with W_ReferConvert and
                                // the reason in sErr.
                                MLFile oRefOut = ConvertGlobalTable(file, sRefOutPath, oRefObj, out sErr);
                                if (oRefOut == null)
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);
                                    //エラーでも文書情報はとっておく
                                    AppendGlobalTableInfos(file, sRefOutPath, oRefObj);
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                            file),
                                              string.Format(GetString("StsExConvertError.log"), sErr));
                                    continue;
                                }
                                else
                                {
                                    CreateFolder(sRefOutPath);
                                    oRefOut.UpdatePathSetting(Path.GetDirectoryName(sRefOutPath), Path.GetDirectoryName(sRefOutPath));
                                    if (Common.File.Library.SaveMLFile(sRefOutPath, oRefOut, out sErr) == false)
                                    {
                                        SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                                file),
                                                 string.Format(GetString("StsExConvertError.log"), GetString("E_Save.log")));
                                        continue;
                                    }
                                    else
                                    {
                                        //作成したテーブルを記録する。
                                        if (m_oConvertedFiles != null)
                                        {
                                            m_oConvertedFiles.Add(sRefOutPath);
                                        }
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"),
                                                                file),
                                                 string.Format(GetString("StsExConvertEnd.log"), sRefOutPath));
                                    }
                                }
                            }
                        }
                        // Both stay empty or null when there is no global file, when its output
                        // path is empty or when converting it fails. Header, tail and layout then
                        // get a null global object, and without an output path no
                        // GlobalInformationFile is written.
                        string sGlobalOutPath = string.Empty;
                        MLFile oGlobalObj =  null;
                        //GLOBALファイル変換
                        if (oGlobalData != null)
                        {
                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                    sGlobalPath),
                                      GetString("StsExConvertStart.log"));

                            bool bConverted = false;

                            // Unlike the table loops, an automatic skip does not change eNextAct;
                            // bConverted alone covers both the automatic skip and a Skip from the
                            // callback.
                            sGlobalOutPath = GetOutputFilePath(sGlobalPath, EnumFileType.Global);
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sGlobalOutPath) && m_oConvertedFiles.Contains(sGlobalOutPath))
                            {
                                bConverted = true;
                            }

                            // An empty output path only logs W_ReferPath; the global is neither
                            // converted nor loaded from an earlier output, so oGlobalObj stays
                            // null.
                            if (string.IsNullOrEmpty(sGlobalOutPath))
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);
                                OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                        sGlobalPath),
                                          string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                            }
                            else
                            {
                                if (bConverted == false)
                                {
                                    eNextAct = m_fCheckFile(sGlobalOutPath);
                                    if (eNextAct == EnumOutputAction.Skip)
                                    {
                                        bConverted = true;
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                     sGlobalPath),
                                          GetString("StsExConvertSkip.log"));
                                    }
                                    else if (eNextAct == EnumOutputAction.Stop)
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                     sGlobalPath),
                                          GetString("StsExConvertStop.log"));
                                        return EnumConvertResult.Stop;
                                    }
                                }
                                else
                                {
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                 sGlobalPath),
                                      GetString("StsExConvertSkipAuto.log"));
                                }

                                if (!bConverted)
                                {
                                    // ConvertGlobal gets both source and output paths with the
                                    // loaded data; on a null result only W_ReferConvert is logged,
                                    // and oGlobalObj stays null.
                                    MLFile oGlobalOut = ConvertGlobal(sGlobalPath, sGlobalOutPath, oGlobalData, out sErr);
                                    if (oGlobalOut == null)
                                    {
                                        SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                                sGlobalPath),
                                                  string.Format(GetString("StsExConvertError.log"), sErr));
                                    }
                                    else
                                    {
                                        // Set before saving, so header, tail and layout still
                                        // receive the converted global object even if the save
                                        // below fails.
                                        oGlobalObj = oGlobalOut;
                                        CreateFolder(sGlobalOutPath);
                                        oGlobalOut.UpdatePathSetting(Path.GetDirectoryName(sGlobalOutPath), Path.GetDirectoryName(sGlobalOutPath));
                                        if (Common.File.Library.SaveMLFile(sGlobalOutPath, oGlobalOut, out sErr) == false)
                                        {
                                            SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);
                                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                                    sGlobalPath),
                                                      string.Format(GetString("StsExConvertError.log"), GetString("E_Save.log")));
                                        }
                                        else
                                        {
                                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"),
                                                                    sGlobalPath),
                                                      string.Format(GetString("StsExConvertEnd.log"), sGlobalOutPath));
                                            //作成したグローバルファイルを記録する。
                                            if (m_oConvertedFiles != null)
                                            {
                                                m_oConvertedFiles.Add(sGlobalOutPath);
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // グローバルの自動挿入相当分を作成だけして保持しておく。
                                    SortedList<string, VariableNumber> oVarNumList = new SortedList<string, VariableNumber>();
                                    SortedList<string, string> oVarNameList = new SortedList<string, string>();
                                    // A skipped global is not converted, so its variable and
                                    // graphic information is built from the source data here
                                    // instead; the lists are filled by ref and then replace
                                    // m_oGlobalVariableNum and m_oGlobalVariableName.
                                    CreateVariableInfos(oGlobalData, ref oVarNumList, ref oVarNameList);
                                    m_oGlobalVariableNum = oVarNumList;
                                    m_oGlobalVariableName = oVarNameList;
                                    CreateGlobalGraphicInfos(oGlobalData);

                                    // The earlier output is loaded so the later stages still have
                                    // a global object to pass on. If it cannot be loaded the
                                    // exception below ends the whole call with E_Convert, unlike
                                    // other reference problems, which are only warnings.
                                    oGlobalObj = Common.File.Library.LoadMLFile(sGlobalOutPath, out sErr);

                                    if (oGlobalObj == null)
                                    {
                                        throw new MLConverterErrorException("MLConverterErrorException.LoadConvertedGlobalInfo");
                                    }
                                }
                            }
                        }

                        // Cancellation is checked between stages as well as inside the table
                        // loops; the inner finally still disposes everything loaded.
                        if (m_oWorker != null && m_oWorker.CancellationPending)
                        {
                            return EnumConvertResult.Cancel;
                        }

                        //ヘッダシートファイル変換
                        string sHeadOutPath = string.Empty;
                        // Header stage, same shape as the global stage: automatic skip, callback,
                        // then convert and save. It needs sGlobalOutPath and oGlobalObj from the
                        // global stage, which is why it runs after it.
                        if (oHead != null)
                        {
                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                    sHeadPath),
                                      GetString("StsExConvertStart.log"));

                            bool bConverted = false;

                            // HeadTail is the file type used for both header and tail outputs; an
                            // empty result logs W_ReferPath and leaves the header unconverted.
                            sHeadOutPath = GetOutputFilePath(sHeadPath, EnumFileType.HeadTail);
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sHeadOutPath) && m_oConvertedFiles.Contains(sHeadOutPath))
                            {
                                bConverted = true;
                            }

                            if (string.IsNullOrEmpty(sHeadOutPath))
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);
                                OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                        sHeadPath),
                                          string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                            }
                            else
                            {
                                if (bConverted == false)
                                {
                                    // The callback decides only for this header file; Skip counts
                                    // as converted, so the header is not converted but
                                    // sHeadOutPath is still passed to the main layout.
                                    eNextAct = m_fCheckFile(sHeadOutPath);
                                    if (eNextAct == EnumOutputAction.Skip)
                                    {
                                        bConverted = true;
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                     sHeadPath),
                                          GetString("StsExConvertSkip.log"));
                                    }
                                    else if (eNextAct == EnumOutputAction.Stop)
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                     sHeadPath),
                                          GetString("StsExConvertStop.log"));
                                        return EnumConvertResult.Stop;
                                    }
                                }
                                else
                                {
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                 sHeadPath),
                                      GetString("StsExConvertSkipAuto.log"));
                                }

                                if (!bConverted)
                                {
                                    // Set before ConvertHeadTail so that converter can tell a
                                    // header from a tail; the tail stage sets Tail the same way.
                                    m_eConvertFileType = EnumConvertFileType.Head;
                                    MLFile oHeadOut = ConvertHeadTail(sHeadPath, sHeadOutPath, oHead, out sErr);
                                    if (oHeadOut == null)
                                    {
                                        SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                                sHeadPath),
                                                  string.Format(GetString("StsExConvertError.log"), sErr));
                                    }
                                    else
                                    {
                                        //メインファイルのグラフィックのサイズを参照している部分にセットしておく
                                        MLFile.SetGraphicDefaultSize(oHeadOut, oGlobalObj);

                                        CreateFolder(sHeadOutPath);
                                        // The global link is written only when the header file
                                        // itself names a global and a global output path exists.
                                        // The path is set even if converting or saving the global
                                        // failed, since sGlobalOutPath is filled before those
                                        // steps.
                                        if (!string.IsNullOrEmpty(oHead.GlobalDataName) && !string.IsNullOrEmpty(sGlobalOutPath))
                                        {
                                            oHeadOut.DesignSettings.GlobalInformationFile = sGlobalOutPath;
                                        }
                                        oHeadOut.UpdatePathSetting(Path.GetDirectoryName(sHeadOutPath), Path.GetDirectoryName(sHeadOutPath));
                                        // A failed header save is only a W_ReferFileSave warning;
                                        // sHeadOutPath keeps its value and the main layout still
                                        // refers to it.
                                        if (Common.File.Library.SaveMLFile(sHeadOutPath, oHeadOut, out sErr) == false)
                                        {
                                            SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);
                                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                                    sHeadPath),
                                                      string.Format(GetString("StsExConvertError.log"), GetString("E_Save.log")));
                                        }
                                        else
                                        {
                                            //作成したヘッダファイルを記録する。
                                            if (m_oConvertedFiles != null)
                                            {
                                                m_oConvertedFiles.Add(sHeadOutPath);
                                            }
                                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                                    sHeadPath),
                                                      string.Format(GetString("StsExConvertEnd.log"), sHeadOutPath));
                                        }
                                    }
                                }
                            }
                        }

                        // Second cancellation point, between the header and tail stages.
                        if (m_oWorker != null && m_oWorker.CancellationPending)
                        {
                            return EnumConvertResult.Cancel;
                        }

                        //テールシートファイル変換
                        string sTailOutPath = string.Empty;
                        // Tail stage, identical to the header stage except for the Tail file type
                        // flag and the tail variables.
                        if (oTail != null)
                        {
                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                    sTailPath),
                                      GetString("StsExConvertStart.log"));

                            bool bConverted = false;

                            // Uses the same HeadTail file type as the header; an empty result logs
                            // W_ReferPath and leaves the tail unconverted.
                            sTailOutPath = GetOutputFilePath(sTailPath, EnumFileType.HeadTail);
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sTailOutPath) && m_oConvertedFiles.Contains(sTailOutPath))
                            {
                                bConverted = true;
                            }

                            if (string.IsNullOrEmpty(sTailOutPath))
                            {
                                SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);
                                OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                        sTailPath),
                                          string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                            }
                            else
                            {
                                if (bConverted == false)
                                {
                                    // Skip from the callback counts as converted, so the tail is
                                    // not converted but sTailOutPath is still passed to the main
                                    // layout.
                                    eNextAct = m_fCheckFile(sTailOutPath);
                                    if (eNextAct == EnumOutputAction.Skip)
                                    {
                                        bConverted = true;
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                          sTailPath),
                                               GetString("StsExConvertSkip.log"));
                                    }
                                    else if (eNextAct == EnumOutputAction.Stop)
                                    {
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                          sTailPath),
                                               GetString("StsExConvertStop.log"));
                                        return EnumConvertResult.Stop;
                                    }
                                }
                                else
                                {
                                    OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                          sTailPath),
                                               GetString("StsExConvertSkipAuto.log"));
                                }

                                if (!bConverted)
                                {
                                    m_eConvertFileType = EnumConvertFileType.Tail;
                                    MLFile oTailOut = ConvertHeadTail(sTailPath, sTailOutPath, oTail, out sErr);
                                    if (oTailOut == null)
                                    {
                                        SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);
                                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                                sTailPath),
                                                  string.Format(GetString("StsExConvertError.log"), sErr));
                                    }
                                    else
                                    {
                                        //メインファイルのグラフィックのサイズを参照している部分にセットしておく
                                        MLFile.SetGraphicDefaultSize(oTailOut, oGlobalObj);

                                        CreateFolder(sTailOutPath);
                                        // As for the header, the global link is written only when
                                        // the tail file names a global and a global output path
                                        // exists.
                                        if (!string.IsNullOrEmpty(oTail.GlobalDataName) && !string.IsNullOrEmpty(sGlobalOutPath))
                                        {
                                            oTailOut.DesignSettings.GlobalInformationFile = sGlobalOutPath;
                                        }
                                        oTailOut.UpdatePathSetting(Path.GetDirectoryName(sTailOutPath), Path.GetDirectoryName(sTailOutPath));
                                        if (Common.File.Library.SaveMLFile(sTailOutPath, oTailOut, out sErr) == false)
                                        {
                                            SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);
                                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                                    sTailPath),
                                                      string.Format(GetString("StsExConvertError.log"), GetString("E_Save.log")));
                                        }
                                        else
                                        {
                                            //作成したテールファイルを記録する。
                                            if (m_oConvertedFiles != null)
                                            {
                                                m_oConvertedFiles.Add(sTailOutPath);
                                            }
                                            OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"),
                                                                    sTailPath),
                                                      string.Format(GetString("StsExConvertEnd.log"), sTailOutPath));
                                        }
                                    }
                                }
                            }
                        }

                        // Last cancellation point before the main layout is converted and saved.
                        if (m_oWorker != null && m_oWorker.CancellationPending)
                        {
                            return EnumConvertResult.Cancel;
                        }


                        // The main layout gets the global source path, its output path and the
                        // converted or reloaded global object; these are empty or null when the
                        // global stage produced nothing.
                        MLFile oOut = ConvertLayout(sLayoutPath, sOutFilePath, oMainData, sGlobalPath,
                                                    sGlobalOutPath, oGlobalObj);

                        MLFile.SetGraphicDefaultSize(oOut, oGlobalObj);
                        CreateFolder(sOutFilePath);
                        if (!string.IsNullOrEmpty(oMainData.GlobalDataName) && !string.IsNullOrEmpty(sGlobalOutPath))
                        {
                            oOut.DesignSettings.GlobalInformationFile = sGlobalOutPath;
                        }
                        // Header and tail output names are written only if the converted layout
                        // asks for them. Each is empty when that sheet was not loaded or had no
                        // output path, but keeps its value when its conversion or save failed.
                        if (oOut.InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                        {
                            oOut.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName = sHeadOutPath;
                        }
                        if (oOut.InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                        {
                            oOut.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName = sTailOutPath;
                        }

                        oOut.UpdatePathSetting(Path.GetDirectoryName(sOutFilePath), Path.GetDirectoryName(sOutFilePath));
                        // Unlike reference files, a failed save of the main layout ends the call
                        // with E_FileSave; the path is not recorded, and the internal data and
                        // preset steps below do not run.
                        if (Common.File.Library.SaveMLFile(sOutFilePath, oOut, out sErr) == false)
                        {
                            m_eProgressErrorCause = EnumProgressErrorCause.E_FileSave;
                            return EnumConvertResult.Error;
                        }

                        // The main output is recorded only after a successful save, so a later
                        // call for the same output path returns Skip at the automatic check near
                        // the top.
                        if (m_oConvertedFiles != null)
                        {
                            m_oConvertedFiles.Add(sOutFilePath);
                        }

                        //独自機能のデータ変換
                        if (m_bIsInternalDataConvert)
                        {
                            // Internal data sits in a folder named after the layout file without
                            // its extension, next to the layout; for example Forms\label.lay is
                            // matched by the folder Forms\label. A missing folder simply means
                            // there is no internal data.
                            string sInternalDir = Path.Combine(Path.GetDirectoryName(sLayoutPath),
                                                               Path.GetFileNameWithoutExtension(sLayoutPath));
                            if (Directory.Exists(sInternalDir))
                            {
                                // Only .mlbak files directly in that folder are taken, and the
                                // list is read in full before the loop so the folder is not walked
                                // while output is written.
                                List<string> sInternalFiles = Directory.EnumerateFiles(sInternalDir, "*.mlbak", SearchOption.TopDirectoryOnly).Select(file => file).ToList();

                                foreach (string file in sInternalFiles)
                                {
                                    if (m_oWorker != null && m_oWorker.CancellationPending)
                                    {
                                        return EnumConvertResult.Cancel;
                                    }

                                    OutputLog(string.Format(GetString("StsInternal.log"), file),
                                              GetString("StsExInternalStart.log"));
                                    bool bConverted = false;

                                    // The target name comes from the converted layout path and the
                                    // .mlbak file name without extension, and is then passed
                                    // through GetOutputFilePath with the Unknown type. These
                                    // outputs are not looked up in or added to m_oConvertedFiles,
                                    // so the callback is asked each time.
                                    string sOutFile = Common.InternalData.ManagerBase.GetInternalDataFilePath(sOutFilePath, EnumFileType.Layout,
                                                                                                  Path.GetFileNameWithoutExtension(file),
                                                                                                  false, string.Empty);
                                    string sOutInternalPath = GetOutputFilePath(sOutFile, EnumFileType.Unknown);
                                    if (string.IsNullOrEmpty(sOutInternalPath))
                                    {
                                        SetReferFileErrorCause(EnumProgressErrorCause.W_InternalPath);
                                        OutputLog(string.Format(GetString("StsInternal.log"), file),
                                              string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                                    }
                                    else
                                    {
                                        // Stop ends the whole call after the layout has already
                                        // been saved and recorded; Skip leaves this one file
                                        // unconverted.
                                        eNextAct = m_fCheckFile(sOutInternalPath);
                                        if (eNextAct == EnumOutputAction.Skip)
                                        {
                                            bConverted = true;
                                            OutputLog(string.Format(GetString("StsInternal.log"), file),
                                                         GetString("StsExConvertSkip.log"));
                                        }
                                        else if (eNextAct == EnumOutputAction.Stop)
                                        {
                                            OutputLog(string.Format(GetString("StsInternal.log"), file),
                                                         GetString("StsExConvertStop.log"));
                                            return EnumConvertResult.Stop;
                                        }

                                        if (!bConverted)
                                        {
                                            CreateFolder(sOutInternalPath);
                                            // The main layout's InputObjects are passed in, which
                                            // is possible because oMainData is still held open by
                                            // the using block. Each failure kind maps to its own
                                            // internal-data warning, and the loop goes on to the
                                            // next file.
                                            EnumConvertInternalFileResult eResult = ConvertInternalFile(file, sOutInternalPath,
                                                                                                        oMainData.LayoutMain.InputObjects, out sErr);
                                            if (eResult == EnumConvertInternalFileResult.E_Open)
                                            {
                                                SetReferFileErrorCause(EnumProgressErrorCause.W_InternalFileOpen);
                                                OutputLog(string.Format(GetString("StsInternal.log"), file),
                                                     string.Format(GetString("StsExInternalError.log"), GetString("E_Load.log")));
                                            }
                                            else if (eResult == EnumConvertInternalFileResult.E_Convert)
                                            {
                                                SetReferFileErrorCause(EnumProgressErrorCause.W_InternalConvert);
                                                OutputLog(string.Format(GetString("StsInternal.log"), file),
                                                     string.Format(GetString("StsExInternalError.log"), sErr));
                                            }
                                            else if (eResult == EnumConvertInternalFileResult.E_Save)
                                            {
                                                SetReferFileErrorCause(EnumProgressErrorCause.W_InternalFileSave);
                                                OutputLog(string.Format(GetString("StsInternal.log"), file),
                                                     string.Format(GetString("StsExInternalError.log"), GetString("E_Save.log")));
                                            }
                                            else
                                            {
                                                OutputLog(string.Format(GetString("StsInternal.log"), file),
                                                     string.Format(GetString("StsExInternalEnd.log"), sOutInternalPath));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //抜取入力パターン変換
                        if (m_bIsPresetDataConvert)
                        {
                            // The preset file sits next to the layout under the same name with the
                            // .mlpsl extension; for example Forms\label.lay pairs with
                            // Forms\label.mlpsl. Only this one file is checked, so there is one
                            // cancellation check instead of a loop.
                            string sPresetFile = Path.Combine(Path.GetDirectoryName(sLayoutPath),
                                                               Path.GetFileNameWithoutExtension(sLayoutPath) + ".mlpsl");
                            if (System.IO.File.Exists(sPresetFile))
                            {
                                if (m_oWorker != null && m_oWorker.CancellationPending)
                                {
                                    return EnumConvertResult.Cancel;
                                }

                                OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                            GetString("StsExInternalStart.log"));
                                bool bConverted = false;

                                // The preset output path is derived from the converted layout's
                                // output path, not from the source preset path.
                                string sOutPresetFile = PresetDataFile.GetPresetLayoutFilePath(sOutFilePath);
                                if (string.IsNullOrEmpty(sOutPresetFile))
                                {
                                    SetReferFileErrorCause(EnumProgressErrorCause.W_PresetPath);
                                    OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                          string.Format(GetString("StsExConvertError.log"), GetString("E_OutPath.log")));
                                }
                                else
                                {
                                    // Stop ends the whole call after the layout has already been
                                    // saved; Skip leaves the preset unconverted and only logs it.
                                    eNextAct = m_fCheckFile(sOutPresetFile);
                                    if (eNextAct == EnumOutputAction.Skip)
                                    {
                                        bConverted = true;
                                        OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                                     GetString("StsExConvertSkip.log"));
                                    }
                                    else if (eNextAct == EnumOutputAction.Stop)
                                    {
                                        OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                                     GetString("StsExConvertStop.log"));
                                        return EnumConvertResult.Stop;
                                    }

                                    if (!bConverted)
                                    {
                                        CreateFolder(sOutPresetFile);
                                        // ConvertPresetFile gets the new layout output path as
                                        // well as both preset paths. Open, convert and save
                                        // failures map to their own preset warnings, and only a
                                        // result that is none of these logs the end message.
                                        EnumConvertPresetFileResult eResult =
                                            ConvertPresetFile(sOutFilePath, sPresetFile, sOutPresetFile,
                                                              EnumFileType.Layout, out sErr);
                                        if (eResult == EnumConvertPresetFileResult.E_Open)
                                        {
                                            SetReferFileErrorCause(EnumProgressErrorCause.W_PresetFileOpen);
                                            OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                                 string.Format(GetString("StsExPresetError.log"), GetString("E_Load.log")));
                                        }
                                        else if (eResult == EnumConvertPresetFileResult.E_Convert)
                                        {
                                            SetReferFileErrorCause(EnumProgressErrorCause.W_PresetConvert);
                                            OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                                 string.Format(GetString("StsExPresetError.log"), sErr));
                                        }
                                        else if (eResult == EnumConvertPresetFileResult.E_Save)
                                        {
                                            SetReferFileErrorCause(EnumProgressErrorCause.W_PresetFileSave);
                                            OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                                 string.Format(GetString("StsExPresetError.log"), GetString("E_Save.log")));
                                        }
                                        else
                                        {
                                            OutputLog(string.Format(GetString("StsPreset.log"), sPresetFile),
                                                 string.Format(GetString("StsExPresetEnd.log"), sOutPresetFile));
                                        }
                                    }
                                }
                            }
                        }

                    }
                    finally
                    {
                        // Runs on every exit from the inner try, including the Stop and Cancel
                        // returns and exceptions on their way to the outer catch blocks; the main
                        // data itself is disposed afterwards by the using statement.
                        if (oHead != null)
                        {
                            oHead.Dispose();
                            oHead = null;
                        }

                        if (oTail != null)
                        {
                            oTail.Dispose();
                            oTail = null;
                        }

                        if (oGlobalData != null)
                        {
                            oGlobalData.Dispose();
                            oGlobalData = null;
                        }

                        // Tables that loaded are disposed here whether they were converted,
                        // skipped or failed, since they are added to these lists before any of
                        // those branches run.
                        foreach (LayoutMainData oRefData in oGlobalDataList)
                        {
                            oRefData.Dispose();
                        }
                        oGlobalDataList.Clear();
                        foreach (LayoutMainData oRefData in oGlobalCheckDataList)
                        {
                            oRefData.Dispose();
                        }
                        oGlobalCheckDataList.Clear();
                    }
                }

                // Refer-file errors override warnings. A clean conversion that still has warnings
                // also returns Error, with W_Parameter as its cause.
                if (m_eReferFileProgressErrorCause == null)
                {
                    if (m_bIsWarning)
                    {
                        m_eProgressErrorCause = EnumProgressErrorCause.W_Parameter;
                        return EnumConvertResult.Error;
                    }
                    return EnumConvertResult.OK;
                }
                else
                {
                    // The refer-file cause is whatever SetReferFileErrorCause left during this
                    // call; it becomes the reported cause even though the main layout was saved.
                    m_eProgressErrorCause = m_eReferFileProgressErrorCause.Value;
                    return EnumConvertResult.Error;
                }
            }
            catch (MLConverterErrorException exME)
            {
                // Manager.Convert is checked for null before the exception is handed on; the
                // message and the result below do not depend on that call.
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null) TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(exME, false);
                try
                {
                    // The message is built from the exception together with the header set before
                    // the throw. In Layout mode it is logged alone; in Sort mode it is logged
                    // against the layout file's path so the sort log shows which file failed.
                    m_sConvertErrorMessage = GetMLConvertExceptionMessage(exME);
                    if (m_eConvertFileMode == EnumConvertFileMode.Layout)
                    {
                        OutputLog(string.Format(GetString("StsError.log"), m_sConvertErrorMessage), string.Empty);
                    }
                    else
                    {
                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"), sLayoutPath), string.Format(GetString("StsError.log"), m_sConvertErrorMessage));
                    }
                    m_eProgressErrorCause = EnumProgressErrorCause.E_Convert;
                }
                catch
                {
                    // Reached only if building or logging the message throws; a fixed base string
                    // is logged instead and the cause becomes E_Exception rather than E_Convert.
                    if (m_eConvertFileMode == EnumConvertFileMode.Layout)
                    {
                        OutputLog(string.Format(GetString("StsError.log"), TELRIVIA.MLV5.MLConvert.Manager.Convert.GetBaseString("Sts.E_Exception")), string.Empty);
                    }
                    else
                    {
                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"), sLayoutPath), string.Format(GetString("StsError.log"), TELRIVIA.MLV5.MLConvert.Manager.Convert.GetBaseString("Sts.E_Exception")));
                    }
                    m_eProgressErrorCause = EnumProgressErrorCause.E_Exception;
                }

                return EnumConvertResult.Error;
            }
            catch (Exception exNoraml)
            {
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null) TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(exNoraml, false);
                // True only when the exception came out of loading the main file, which is
                // reported as an open failure without a log entry; any later exception is logged
                // and reported as E_Exception.
                if (bMainDataLoaded)
                {
                    m_eProgressErrorCause = EnumProgressErrorCause.E_FileOpen;
                }
                else
                {
                    // Other exceptions are logged in the same two formats as converter errors,
                    // chosen by the Layout or Sort mode.
                    string sErrMsg = GetMLConvertExceptionMessage(exNoraml);
                    if (m_eConvertFileMode == EnumConvertFileMode.Layout)
                    {
                        OutputLog(string.Format(GetString("StsError.log"), sErrMsg), string.Empty);
                    }
                    else
                    {
                        OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"), sLayoutPath), string.Format(GetString("StsError.log"), sErrMsg));
                    }
                    m_eProgressErrorCause = EnumProgressErrorCause.E_Exception;
                }
                return EnumConvertResult.Error;
            }
            finally
            {
                // Clears the exception header whether or not it was set, and puts back the
                // caller's current directory, because the process keeps the layout's folder as its
                // current directory otherwise.
                ClearMLConvertExceptionHeader();
                Environment.CurrentDirectory = sOrgCurrentDir;
            }
        }
    }
}
