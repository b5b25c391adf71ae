/*
 * Loads, saves and converts layout files held as MLFile objects. Loading opens a stream and
 * deserializes it with XmlCorrectingDeserializer. It then runs the forced refresh steps and steps
 * the object toward the running application's file version. Saving writes the data to a sibling
 * temporary file and validates it by reading it back. It then copies the temporary file over the
 * target, validates the target again and deletes the temporary file, retrying by the shared static
 * settings. Partial saves reload the XML already on disk and overwrite only chosen elements.
 * ChangeFileVersion and the nested compatibility classes edit the object in place, one version
 * number at a time.
 */
namespace TELRIVIA.MLV5.Common.File
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Numerics;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Security.AccessControl;
    using System.Text;
    using System.Windows;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Common.CheckTable.Data;
    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Design.Data;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.InputSetting;
    using TELRIVIA.MLV5.Common.Print.Data;
    using TELRIVIA.MLV5.Common.Printer;
    using TELRIVIA.MLV5.Common.Table.Data;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;
    using DisplaySettings = TELRIVIA.MLV5.Common.Input.Data.DisplaySettings;
    using Table = TELRIVIA.MLV5.Common.Table.Data.Table;
    using WindowsFontSettings = TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

    #endregion

    /// <summary>
    /// ライブラリです。
    /// </summary>
    public partial class Library
    {

        #region file、コピー変更、Printer <--- MLS


        /// <summary>
        /// Decides whether a sheet type ID can be used under a file format and version. The
        /// branches are tried top to bottom and the first one that matches decides. MLV5 allows IDs
        /// up to 20. MLV6 below version 3 allows IDs up to 33. MLV6 below 7 also rejects 35 to 39,
        /// MLV6 from 7 on rejects 29, and MLV6 below 8 rejects the two variable form types. Formats
        /// other than these two always pass. Example: MLV6 version 2 with ID 36 fails at the second
        /// branch, while the same ID at version 10 passes every branch and returns true.
        /// </summary>
        public static bool IsAvailableSheet(EnumMLFileFormat eFileFormat, int nFileVersion, int nSheetTypeID)
        {
            if (eFileFormat == EnumMLFileFormat.MLV5 && nSheetTypeID > 20)
            {
                return false;
            }
            else if (eFileFormat == EnumMLFileFormat.MLV6 && nFileVersion < 3 && nSheetTypeID > 33)
            {
                return false;
            }
            else if (eFileFormat == EnumMLFileFormat.MLV6 && nFileVersion < 7 && (nSheetTypeID >= 35 && nSheetTypeID <= 39))
            {
                return false;
            }
            else if (eFileFormat == EnumMLFileFormat.MLV6 && nFileVersion >= 7 && nSheetTypeID == 29)
            {
                return false;
            }
            else if (eFileFormat == EnumMLFileFormat.MLV6 && nFileVersion < 8)
            {
                // This branch has no else, so an MLV6 file below version 8 whose ID is not one of
                // the two variable form types falls through to the final return and is accepted.
                // Example: MLV6 version 6 with ID 12 gets past the branches above and reaches true
                // here.
                if (nSheetTypeID == (int)EnumFormType.VariableNonSeparated || nSheetTypeID == (int)EnumFormType.VariableJournal)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Maps a stored printer model string to a printer object for layout conversion, or returns
        /// null when no mapping applies. There are two lookup tables. The first applies only to
        /// MLV5 files and MLV6 files below version 5. The second applies to MLV5 files and MLV6
        /// files below version 10, and it is consulted only when the first left the result null.
        /// Example: an MLV6 file at version 7 skips the first table, so a model listed only there
        /// yields null and the caller leaves the layout as it is. Unknown strings also yield null.
        /// </summary>
        public static TELRIVIA.MLV5.Common.Printer.Printer ConvertTelriviaPrinter(string sPrinterModel, EnumMLFileFormat eFileFormat, int nFileVersion)
        {
            if (string.IsNullOrEmpty(sPrinterModel))
            {
                return null;
            }

            TELRIVIA.MLV5.Common.Printer.Printer oPrinter = null;
            // Matching is an exact, case-sensitive switch on the whole model string; a string with
            // extra spaces or different case falls to default and leaves oPrinter null.
            if (eFileFormat == EnumMLFileFormat.MLV5 || (eFileFormat == EnumMLFileFormat.MLV6 && nFileVersion < 5))
            {
                switch (sPrinterModel)
                {
                    case "LR4NX-FA 08":
                        oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX-J 203dpi");
                        break;
                    case "LR4NX-FA 12":
                        oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX-J 305dpi");
                        break;
                    case "LR4NX-FA 24":
                        oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX-J 609dpi");
                        break;
                    default:
                        break;
                }
            }
            // The null test also covers the case where the first table matched but
            // ManagerBase.GetPrinter gave back nothing, so that model string gets a second chance
            // in the later table.
            if (oPrinter == null)
            {
                if (eFileFormat == EnumMLFileFormat.MLV5 || (eFileFormat == EnumMLFileFormat.MLV6 && nFileVersion < 10))
                {
                    switch (sPrinterModel)
                    {
                        case "CL4-SXR-J TT203":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX-J 203dpi");
                            break;
                        case "CL4-SXR-J TT305":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX-J 305dpi");
                            break;
                        case "CL4-SXR-J TT609":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX-J 609dpi");
                            break;
                        case "CL4-SXR TT203":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX 203dpi");
                            break;
                        case "CL4-SXR TT305":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX 305dpi");
                            break;
                        case "CL4-SXR TT609":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL4NX 609dpi");
                            break;
                        case "CL6-SXR-J TT203":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL6NX-J 203dpi");
                            break;
                        case "CL6-SXR-J TT305":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL6NX-J 305dpi");
                            break;
                        case "CL6-SXR TT203":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL6NX 203dpi");
                            break;
                        case "CL6-SXR TT305":
                            oPrinter = Common.Printer.ManagerBase.GetPrinter("TELRIVIA CL6NX 305dpi");
                            break;
                        default:
                            break;
                    }
                }
            }

            return oPrinter;
        }


        /// <summary>
        /// Opens a layout file in one of two share modes and reports failure through sError instead
        /// of throwing. Edit mode takes read-write access and lets other handles only read, so no
        /// one else can write while it is held. Refer mode reads and lets others read and write.
        /// Both use FileMode.OpenOrCreate, so a path that does not exist becomes a new empty file;
        /// LoadMLFile(string) checks existence before calling. The caller owns the returned stream
        /// and releases it with CloseMLFile.
        /// </summary>
        public static FileStream OpenMLFile(string sFilePath, EnumOpenMode eOpenMode, out string sError)
        {
            sError = string.Empty;
            FileStream oFileStream = null;
            try
            {
                // Any value of eOpenMode other than Edit, including values added to the enum
                // later, takes the refer branch.
                if (eOpenMode == EnumOpenMode.Edit)
                {
                    //編集モードの場合
                    oFileStream = new FileStream(sFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                }
                else
                {
                    //参照モードの場合
                    oFileStream = new FileStream(sFilePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
                }
                return oFileStream;
            }
            catch (Exception oEx)
            {
                // Only the message leaves this method; the exception object is dropped, and the
                // null return tells the caller to read sError.
                sError = oEx.Message;

                if (oFileStream != null)
                {
                    CloseMLFile(oFileStream);
                }
                return null;
            }
        }

        /// <summary>
        /// ファイルを開きます。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="eOpenMode">編集モードか参照モードか</param>
        /// <param name="bIsSkipHandle">例外発生時のハンドル処理を飛ばすか</param>
        /// <param name="sError">例外発生時にメッセージ、発生しなければ空</param>
        /// <returns>FileStream、開けなかった時はヌル</returns>
        public static FileStream OpenMLFile(string sFilePath, EnumOpenMode eOpenMode, bool bIsSkipHandle, out string sError)
        {
            // Same opening rules as the three-argument overload. bIsSkipHandle chooses between
            // turning a failure into a message with a null return and rethrowing it to the caller
            // with its original stack.
            sError = string.Empty;
            FileStream oFileStream = null;
            try
            {
                if (eOpenMode == EnumOpenMode.Edit)
                {
                    //編集モードの場合
                    oFileStream = new FileStream(sFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                }
                else
                {
                    //参照モードの場合
                    oFileStream = new FileStream(sFilePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
                }
                return oFileStream;
            }
            catch (Exception oEx)
            {
                if (oFileStream != null)
                {
                    CloseMLFile(oFileStream);
                }

                // When bIsSkipHandle is true, the throw statement below rethrows after the cleanup
                // and sError stays empty, so callers using that mode must catch the exception
                // themselves.
                if (false == bIsSkipHandle)
                {
                    sError = oEx.Message;
                }
                else
                {
                    throw;
                }
                
                return null;
            }
        }

        /// <summary>
        /// ファイルを逆シリアライズしてファイル内容を返します。
        /// </summary>
        /// <param name="oFileStream">MLファイルストリーム</param>
        /// <param name="sError">例外発生時にメッセージ、発生しなければ空</param>
        /// <returns>MLFile、失敗でヌル</returns> 
        public static MLFile LoadMLFile(FileStream oFileStream, out string sError)
        {
            // Every failure, whether from deserialization or from any refresh or conversion step,
            // ends up as a message in sError with a null result. A partly converted object is
            // never returned to the caller. A successful result has already been refreshed and
            // stepped toward the application's version.
            sError = string.Empty;
            try
            {
                // Reading uses XmlCorrectingDeserializer, the same class DoValidateSavedFile uses
                // to check saved files, while writing in SaveToTemporary uses a plain
                // XmlSerializer.
                XmlCorrectingDeserializer oSerializer = new XmlCorrectingDeserializer(typeof(MLFile));
                MLFile oMLFile = (MLFile)oSerializer.Deserialize(oFileStream);
                if (oMLFile != null)
                {
                    // A file that claims MLV6 but carries a FileVersion different from the
                    // application's is relabelled as MLV5, so the MLV5 stepping below handles it
                    // instead of the MLV6 steps. Example: an MLV6 file whose FileVersion is one
                    // below ApplicationFileVersion gets BackwardCompatible rather than the MLV6
                    // classes.
                    if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString()))
                    {
                        if (oMLFile.FileVersion != MLFile.ApplicationFileVersion) { oMLFile.CreatorProductName = EnumMLFileFormat.MLV5.ToString(); }
                    }

                    // The forced refresh runs on every successful deserialization, before any
                    // version stepping, and it sees the creator name as possibly rewritten just
                    // above.
                    ForcedRefreshParameters.Execute(ref oMLFile);

                    // MLV5 files are compared on FileVersion against ApplicationFileVersion; at
                    // most one of the two calls below runs, and a file at exactly the
                    // application's version runs neither.
                    if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString()))
                    {
                        if (MLFile.ApplicationFileVersion < oMLFile.FileVersion)
                        {
                            ForwardCompatible.Execute(ref oMLFile);
                        }

                        if (MLFile.ApplicationFileVersion > oMLFile.FileVersion)
                        {
                            BackwardCompatible.Execute(ref oMLFile);
                        }
                    }
                    else if (IsExecuteMLV6CompatibleByLoadFile()) // 常に実行
                    {
                        // Every other creator name, MLV6 included, is compared on MLFileVersion
                        // against ApplicationFileVersionMLV6. bIsLoadMLFile is passed as true, and
                        // each MLV6 version step in this document is either empty or runs its
                        // conversions only when that flag is false.
                        List<string> oConvertLog = null;

                        // Argument order matters: here ForwardCompatible_MLV6 walks from the
                        // application's version up to the newer file's version, visiting each
                        // number above the application's.
                        if (MLFile.ApplicationFileVersionMLV6 < oMLFile.MLFileVersion)
                        {
                            ForwardCompatible_MLV6.Execute(MLFile.ApplicationFileVersionMLV6
                                                         , oMLFile.MLFileVersion
                                                         , true // bIsLoadMLFile
                                                         , null // GetString
                                                         , ref oMLFile
                                                         , out oConvertLog);
                        }

                        // Here the file is older, and BackwardCompatible_MLV6 walks from the
                        // file's version up to the application's version. Example: a file at 4
                        // with an application at 6 visits steps 5 and 6.
                        if (MLFile.ApplicationFileVersionMLV6 > oMLFile.MLFileVersion)
                        {
                            BackwardCompatible_MLV6.Execute(oMLFile.MLFileVersion
                                                          , MLFile.ApplicationFileVersionMLV6
                                                          , true // bIsLoadMLFile
                                                          , null // GetString
                                                          , ref oMLFile
                                                          , out oConvertLog);
                        }
                    }
                }
                return oMLFile;
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
                return null;
            }
        }


        /// <summary>
        /// パスを指定してファイルを開いて逆シリアライズしてファイル内容を返します。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="sError">例外発生時にメッセージ、発生しなければ空</param>
        /// <returns>MLFile、失敗でヌル</returns>
        public static MLFile LoadMLFile(string sFilePath, out string sError)
        {
            // Combines OpenMLFile in refer mode with the stream overload of LoadMLFile. The
            // finally block closes the stream in every outcome: success, a null result from either
            // call, or an exception. The stream must stay open until deserialization and
            // conversion are done, which is why it is released only here.
            sError = string.Empty;
            FileStream oFileStream = null;
            try
            {
                // Existence is checked before opening because refer mode uses
                // FileMode.OpenOrCreate and would otherwise create an empty file at a missing
                // path. The exception is thrown only to reach the local catch, which turns its
                // default message into sError.
                if (!File.Exists(sFilePath))
                {
                    throw new FileNotFoundException(new FileNotFoundException().Message, sFilePath);
                }

                //ファイルを参照モードの条件で開く
                oFileStream = OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                if (oFileStream == null)
                {
                    // 引数でエラー返却されています
                    return null;
                }

                // 逆シリアライズ
                MLFile oMLFile = LoadMLFile(oFileStream, out sError);
                if (oMLFile == null)
                {
                    // 引数でエラー返却されています
                    return null;
                }
                return oMLFile;
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
                return null;
            }
            finally
            {
                if (oFileStream != null)
                {
                    //ファイルストリームを閉じる
                    CloseMLFile(oFileStream);
                    oFileStream = null;
                }
            }
        }

        /// <summary>
        /// ファイル、MLファイルを指定されたパスでシリアライズして保存します。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="oMLFile">保存するMLファイルの内容</param>
        /// <param name="sError">出力、エラーがあれば</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool SaveMLFile(string sFilePath, MLFile oMLFile, out string sError)
        {
            // Writes the whole MLFile to a path. It opens the path in edit mode, which keeps other
            // writers out while held, and runs the temporary-file save with its retries. On
            // success it clears the pop-up layout change flags on every Input. There is no catch
            // here, so an exception from flag clearing reaches the caller, but the finally block
            // still closes the stream.
            FileStream oFileStream = null;
            try
            {
                //ファイルストリームを取得。編集モードで開きます
                oFileStream = OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                if (oFileStream == null)
                {
                    // 引数でエラー返却されています
                    return false;
                }

                // This resolves to the FileStream overload of SaveFile, which retries on the
                // already open stream instead of reopening the path; the data is passed as object
                // and serialized by its runtime type.
                EnumSaveResult  Result = SaveFile(oFileStream, oMLFile, out sError);                
                // Any result other than OK leaves the change flags as they were and returns false;
                // the failure text is already in sError from SaveFile.
                if (Result != EnumSaveResult.OK)
                {
                    return false;
                }

                //保存後に古い入力インポートファイルの更新情報をクリアする
                ClearInputTableSettingsUpdatedFlags(oMLFile);
                
                return true;
            }
            finally
            {
                if (oFileStream != null)
                {
                    //ファイルストリームを閉じる
                    CloseMLFile(oFileStream);
                }
            }
        }


        /// <summary>
        /// ファイルストリーム、MLファイルを与えられたストリームに対して内容を保存します。
        /// </summary>
        /// <param name="oFileStream">ストリーム</param>
        /// <param name="oMLFile">MLファイル</param>
        /// <param name="sError">出力、エラーがあれば</param>
        /// <returns>保存結果を返します。</returns>
        public static EnumSaveResult SaveMLFile(FileStream oFileStream, MLFile oMLFile, out string sError)
        {
            // Same as the path overload, except the caller owns the stream: it is neither opened
            // nor closed here. The result code is returned instead of a boolean, so callers can
            // tell SaveError, OpenError and CopyError apart.
            EnumSaveResult Result = SaveFile(oFileStream, oMLFile, out sError);
            if (Result == EnumSaveResult.OK)
            {
                ClearInputTableSettingsUpdatedFlags(oMLFile);
            }
            return Result;
        }




        /// <summary>
        /// ファイルストリーム、MLファイルを与えられたストリームに対して部分的に保存します。
        /// </summary>      
        /// <param name="oFileStream">ストリーム</param>
        /// <param name="oMLFile">MLファイル</param>
        /// <param name="sError">出力、エラーがあれば</param>
        /// <returns>保存結果を返します。</returns>
        public static EnumSaveResult SaveMLFilePartially(FileStream oFileStream, MLFile oMLFile, out string sError)
        {
            // Merges the in-memory object into the XML already in the file instead of rewriting
            // all of it. The stream is rewound and parsed, and print-related paths are updated
            // relative to the file's folder. SetMLFileData then overwrites only chosen elements,
            // and the merged document goes through the same temporary-file save. Elements not
            // handled in SetMLFileData keep their on-disk content. Parse or merge exceptions are
            // not caught here and reach the caller.
            oFileStream.Seek(0, SeekOrigin.Begin);

            // Loading leaves the position at the end of the stream; no rewind is needed before
            // saving because CopyStreamData truncates the target and seeks to the start itself.
            XDocument oNowDoc = XDocument.Load(oFileStream);
            string sDirParh = Path.GetDirectoryName(oFileStream.Name);
            // This runs before SetMLFileData, which serializes oMLFile, so whatever this call
            // changes on the object is part of the copy the merge takes elements from.
            oMLFile.UpdatePathSettingOnPrint(sDirParh);
            // The loaded document is edited in place; after this call oNowDoc holds disk content
            // with the chosen in-memory sections laid over it.
            SetMLFileData(oNowDoc, oMLFile);

            EnumSaveResult Result = SaveFile(oFileStream, oNowDoc, out sError);
            if (Result == EnumSaveResult.OK)
            {
                ClearInputTableSettingsUpdatedFlags(oMLFile);
            }
            return Result;
        }

        /// <summary>
        /// ファイル、指定のファイルパスで任意のデータをシリアライズして保存します。
        /// </summary>
        /// <param name="sFilePath">保存するファイルパス</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        /// <param name="sError">例外発生時にメッセージ、発生しなければ空</param>
        /// <returns>保存結果</returns>
        public static EnumSaveResult SaveFile(string sFilePath, object oSaveData, out string sError, FileShare eFileShare = FileShare.Read)
        {
            // Saves any XML-serializable object or an XDocument to a path. Each attempt opens the
            // path anew inside a using block and runs SaveFile_TryExecute. An exception from the
            // attempt or from closing the stream triggers a retry after m_nIntervalRetrySaveFile
            // seconds, up to m_nLimitRetrySaveFile times. Example: with a limit of 3 there are
            // four attempts; at the fourth failure the counter is 3, the test 3 < 3 fails, and
            // SaveFile_CatchExecute turns the stage reached into the result and sError.
            EnumSaveResult Result = EnumSaveResult.SaveError;
            sError = string.Empty;

            string sMainPath = string.Empty;
            string sTempPath = string.Empty;
            // This must run before the loop, because the loop reads the retry limit and interval
            // that this call fills in on first use.
            LoadSaveFileSettings();

            int nCountRetried = 0;
            while (true)
            {
                try
                {
                    // FileMode.OpenOrCreate keeps the existing content on every attempt. The
                    // destination is cleared only when the try step copies from the validated
                    // temporary file.
                    using (FileStream oFileStream = new FileStream(sFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, eFileShare))
                    {
                        // Result is an out parameter, so a throw part way through leaves it at the
                        // stage reached, such as OpenError or CopyError, for the catch to use.
                        // Disposing the stream after a successful attempt can also throw with
                        // Result already at OK; if retries run out, SaveFile_CatchExecute reports
                        // that case as CopyError.
                        SaveFile_TryExecute(oFileStream, oSaveData, out sMainPath, out sTempPath, out Result);
                    }
                }
                catch(Exception oEx)
                {
                    // The saving status is set only on the first failure; the reset after the loop
                    // runs only when at least one failure happened, so the two calls always pair
                    // up.
                    if (nCountRetried == 0)  { UpdateSavingFileStatus(true); }

                    // The post-increment compares the counter before it grows, so a limit of zero
                    // gives exactly one attempt with no sleep and no retry.
                    if (nCountRetried++ < m_nLimitRetrySaveFile)
                    {                        
                        System.Threading.Thread.Sleep(m_nIntervalRetrySaveFile * 1000);
                        continue;
                    }
                    else
                    {
                        Result = SaveFile_CatchExecute(Result, oEx, sMainPath, sTempPath, out sError);
                    }  
                }
                // Reached after a successful attempt or after the final failure has been
                // converted; continue above skips this while retries remain.
                break;
            }                
            if (nCountRetried > 0) { UpdateSavingFileStatus(false); }
            
            //一時ファイルを削除する
            if (Result == EnumSaveResult.OK)
            {
                // The temporary file is removed only on success, and a failure to delete it is
                // ignored. After a failed save it stays beside the target, and the next save
                // replaces it because SaveToTemporary opens with FileMode.Create.
                string sError2 = null;
                DeleteFile(sTempPath, out sError2);
            }
            return Result;
        }

        /// <summary>
        /// ファイルストリーム、指定のストリームに任意のデータをシリアライズして保存します。
        /// </summary>
        /// <param name="oFileStream">ストリーム</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        /// <param name="sError">例外発生時にメッセージ、発生しなければ空</param>
        /// <returns>保存結果</returns>
        public static EnumSaveResult SaveFile(FileStream oFileStream, object oSaveData, out string sError)
        {
            // Stream variant of the temporary-file save. Every retry reuses the caller's open
            // stream, which stays open afterwards and is never closed here. SaveFile_TryExecute
            // derives the temporary path from the stream's Name, so this works only for a stream
            // opened on a real file path. Retry counting, status updates and the mapping of
            // failures to results work as in the path overload.
            EnumSaveResult Result = EnumSaveResult.SaveError;
            sError = string.Empty;

            string sMainPath = string.Empty;
            string sTempPath = string.Empty;
            LoadSaveFileSettings();

            int nCountRetried = 0;
            while (true)
            {
                try
                {
                    // A retry repeats the whole sequence: the temporary file is recreated and
                    // revalidated, and then copied over the target again.
                    SaveFile_TryExecute(oFileStream, oSaveData, out sMainPath, out sTempPath, out Result);
                }
                catch (Exception oEx)
                {
                    if (nCountRetried == 0) { UpdateSavingFileStatus(true); }

                    if (nCountRetried++ < m_nLimitRetrySaveFile)
                    {
                        System.Threading.Thread.Sleep(m_nIntervalRetrySaveFile * 1000);
                        continue;
                    }
                    else
                    {
                        Result = SaveFile_CatchExecute(Result, oEx, sMainPath, sTempPath, out sError);
                    }
                }
                break;
            }
            if (nCountRetried > 0) { UpdateSavingFileStatus(false); }

            //一時ファイルを削除する
            if (Result == EnumSaveResult.OK)
            {
                string sError2 = null;
                DeleteFile(sTempPath, out sError2);
            }
            return Result;
        }



        /// <summary>
        /// ファイルを閉じます、例外は握りつぶして閉じようとする。
        /// </summary>
        /// <param name="oFileStream">閉じるファイルストリーム</param>
        public static void CloseMLFile(FileStream oFileStream)
        {
            // A null stream is tolerated: Close then throws NullReferenceException, the empty
            // catch drops it, and the null check in finally skips Dispose. Errors from Close on a
            // real stream are dropped the same way, and Dispose still runs.
            try
            {
                oFileStream.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oFileStream != null)
                {
                    oFileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// ファイルを削除します。
        /// </summary>
        /// <param name="sFilePath">削除するファイルパス</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool DeleteFile(string sFilePath)
        {
            string sError;
            return DeleteFile(sFilePath, out sError);
        }

        /// <summary>
        /// ファイルを削除します。
        /// </summary>
        /// <param name="sFilePath">削除するファイルパス</param>
        /// <param name="sError">例外発生時のメッセージ、発生しなければ空</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool DeleteFile(string sFilePath, out string sError)
        {
            // A path with no file counts as success, so cleanup callers need not check first; only
            // a failing File.Delete, such as on a locked or read-only file, gives false with its
            // message in sError.
            sError = string.Empty;
            try
            {
                if (File.Exists(sFilePath))
                {
                    File.Delete(sFilePath);
                }
                return true;
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
            }
            return false;
        }

        /// <summary>
        /// フォルダを指定して、フォルダごと削除します。
        /// </summary>
        /// <param name="sFolder">削除するフォルダパス</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool DeleteFolder(string sFolder)
        {
            string sError;
            return DeleteFolder(sFolder, out sError);
        }

        /// <summary>
        /// フォルダを指定して、フォルダごと削除します。
        /// </summary>
        /// <param name="sFolder">削除するフォルダパス</param>
        /// <param name="sError">例外発生時のメッセージ、発生しなければ空</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool DeleteFolder(string sFolder, out string sError)
        {
            // Deletes the folder with all files and subfolders, since the recursive flag is true;
            // a missing folder counts as success, and any failure gives false with the message in
            // sError.
            sError = string.Empty;
            try
            {
                if (Directory.Exists(sFolder))
                {
                    Directory.Delete(sFolder, true);
                }
                return true;
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
            }
            return false;
        }

        /// <summary>
        /// 指定のフォルダパスのフォルダを作成します。
        /// </summary>
        /// <param name="sFolder">フォルダパス</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool CreateFolder(string sFolder)
        {
            string sError;
            return CreateFolder(sFolder, out sError);
        }

        /// <summary>
        /// 指定のフォルダパスのフォルダを作成します。
        /// </summary>
        /// <param name="sFolder">フォルダパス</param>
        /// <param name="sError">例外メッセージ、発生しなければ空</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool CreateFolder(string sFolder, out string sError)
        {
            // DirectoryInfo.Create also creates every missing parent folder and does nothing when
            // the folder already exists, so both cases return true; only an exception such as a
            // denied path gives false.
            sError = string.Empty;
            try
            {
                var oDir = new DirectoryInfo(sFolder);
                oDir.Create();
                return true;
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
            }
            return false;
        }

        /// <summary>
        /// テンポラルフォルダを作成します。
        /// </summary>
        /// <param name="sBaseFolder">作成するテンポラルフォルダのベースとなるパス</param>
        /// <param name="sTempFolder">出力、作成したフォルダのパス</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool CreateTempFolder(string sBaseFolder, out string sTempFolder)
        {
            // Draws random names under sBaseFolder until one is not an existing directory, then
            // creates that folder. The loop checks only directories, not files of the same name.
            // sTempFolder holds the chosen path even when creation fails and false is returned, so
            // callers should test the result before using it.
            sTempFolder = string.Empty;
            do
            {
                string sRandomName = Path.GetRandomFileName();
                sTempFolder = Path.Combine(sBaseFolder, sRandomName);
            }
            while (Directory.Exists(sTempFolder));

            return CreateFolder(sTempFolder);
        }

        /// <summary>
        /// テンポラルフォルダのパスを作成して作成したパスを返します。
        /// </summary>
        /// <returns>作成したテンポラルフォルダのパス</returns>
        public static string GetNewTempFolder()
        {
            // Picks a random name under the user's temp folder that no file or folder uses and
            // returns the full path without creating anything. The caller creates the folder, and
            // the name is free only at the moment of the check.
            string sTempPath;
            do
            {
                string sTemp = Path.GetTempPath();
                string sRandomName = Path.GetRandomFileName();
                sTempPath = Path.Combine(sTemp, sRandomName);
            } while ((File.Exists(sTempPath) || Directory.Exists(sTempPath)));

            return sTempPath;
        }

        /// <summary>
        /// テンポラルファイルのパスを作成して作成したパスを返します。
        /// </summary>
        /// <param name="sFolder">作成するテンポラルファイルのフォルダ</param>
        /// <returns>作成したテンポラルファイルのパス</returns>
        public static string GetNewTempFileName(string sFolder)
        {
            // Same as GetNewTempFolder but inside sFolder; nothing is created on disk, so the path
            // should be used promptly.
            string sTempPath;
            do
            {
                string sRandomName = Path.GetRandomFileName();
                sTempPath = Path.Combine(sFolder, sRandomName);
            } while ((File.Exists(sTempPath) || Directory.Exists(sTempPath)));

            return sTempPath;
        }
      
        /// <summary>
        /// ファイルが読み取り専用かどうかを得ます。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <returns>読み取り専用で真、それ以外で偽</returns>
        public static bool CheckReadOnly(string sFilePath)
        {
            // A missing file reports false. Otherwise only the ReadOnly attribute bit is tested,
            // not whether access rights allow writing.
            if (File.Exists(sFilePath))
            {
                FileAttributes oAttributes = File.GetAttributes(sFilePath);
                if ((oAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ファイルのセキュリティ設定を追加します。
        /// </summary>
        /// <param name="fileName">オブジェクト ファイルの名前</param>
        /// <param name="account">追加されるアクセス権ルールに関連付けられている ID および ユーザーの名前。</param>
        /// <param name="rights">アクセス権ルールの操作。</param>
        /// <param name="controlType">アクセス権を決定するアクセスの種類。</param>
        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {

            // FileSecurityオブジェクトを作成する
            FileSecurity fs = File.GetAccessControl(fileName);

            // FileSystemAccessRuleオブジェクトを作成する
            var rule = new FileSystemAccessRule(account, rights, controlType);

            // 結果をセットする
            fs.AddAccessRule(rule);
            // Reads the file's current access control list, adds the rule to it and writes the
            // whole list back, so existing rules are kept. Any exception from reading, building
            // the rule or writing propagates to the caller.
            File.SetAccessControl(fileName, fs);
        }

        /// <summary>
        /// DateTimeの変数から、日付と時刻の文字列を得ます。
        /// </summary>
        /// <param name="oDateTime">日時を表すDateTimeオブジェクト</param>
        /// <returns>変換した文字列</returns>
        public static string GetMLDateTimeString(DateTime oDateTime)
        {
            // Uses the current thread culture's short date and long time patterns joined by a
            // single space, so the same instant gives different text under different cultures.
            return string.Format("{0} {1}", oDateTime.ToShortDateString(), oDateTime.ToLongTimeString());
        }

        /// <summary>
        /// ファイル、パスの交換をします。
        /// </summary>
        /// <param name="ePathType">パス交換の種類</param>
        /// <param name="sSettingPath">変換するパス</param>
        /// <param name="sPreviousFolder">変換前、設定読み込み等した後のフォルダ</param>
        /// <param name="sAfterFolder">変換後、主に保存するフォルダ</param>
        /// <returns>成功で交換後のパス、失敗で入力パス</returns>
        public static string ExchangePath(EnumPathType ePathType, string sSettingPath, string sPreviousFolder, string sAfterFolder)
        {
            // Rebases a path stored in settings from the folder it was read against to a new
            // folder, in relative or absolute form. Empty input comes back unchanged. A rooted
            // path is made relative to sAfterFolder when Relative is requested and otherwise kept
            // as is. A relative path is first resolved against sPreviousFolder, then made relative
            // to sAfterFolder or rooted for it. Any exception from the LibString helpers returns
            // the original input, so a failed rebase never loses the setting.
            string sAddPath;
            try
            {
                // null and empty are passed through as they are, so callers cannot tell a rebased
                // empty path from an untouched one.
                if (string.IsNullOrEmpty(sSettingPath))
                {
                    sAddPath = sSettingPath;
                }
                else if (Path.IsPathRooted(sSettingPath))
                {
                    if (ePathType == EnumPathType.Relative)
                    {
                        //ベースフォルダに対しての相対パスを取得
                        sAddPath = LibString.GetRelativePathFromBaseFolder(sAfterFolder, sSettingPath);
                    }
                    else
                    {
                        sAddPath = sSettingPath;
                    }
                }
                else
                {
                    //ベースフォルダに対しての絶対パスを取得
                    string sBasePath = LibString.GetRootedPathFromBaseFolder(sPreviousFolder, sSettingPath);

                    if (ePathType == EnumPathType.Relative)
                    {
                        //ベースフォルダに対しての相対パスを取得
                        sAddPath = LibString.GetRelativePathFromBaseFolder(sAfterFolder, sBasePath);
                    }
                    else
                    {
                        sAddPath = LibString.GetRootedPathFromBasePath(sAfterFolder, sBasePath);
                    }
                }
            }
            catch (Exception)
            {
                return sSettingPath;
            }
            return sAddPath;
        }

        /// <summary>
        /// XDocument、XElementを指定してNameで得ます。
        /// </summary>
        /// <param name="oElement">子要素を持つXElement</param>
        /// <param name="sLocalName">要素名</param>
        /// <returns>該当する子要素</returns>
        public static XElement GetElement(XElement oElement, string sLocalName)
        {
            // Matches direct children by local name only, ignoring namespaces. Single throws
            // InvalidOperationException when there is no match or more than one. Many save helpers
            // in this class rely on that throw to fail when an expected element is missing.
            return oElement.Elements().Where(oItem => oItem.Name.LocalName.Equals(sLocalName)).Single();
        }

        /// <summary>
        /// XDocument、XElementを指定してNameで、その名前なのが何個あるか数えます。
        /// </summary>
        /// <param name="oElement">子要素を持つXElement</param>
        /// <param name="sLocalName">要素名</param>
        /// <returns>該当する子要素の数</returns>
        public static int CountElement(XElement oElement, string sLocalName)
        {
            // Counts direct children with the local name; a zero result lets callers test for an
            // element before GetElement would throw.
            return oElement.Elements().Where(oItem => oItem.Name.LocalName.Equals(sLocalName)).Count();
        }

        /// <summary>
        /// XDocument、XElementを指定してNameで得ます。
        /// </summary>
        /// <param name="oElement">子要素を持つXElement</param>
        /// <param name="sLocalName">要素名</param>
        /// <returns>該当する子要素を列挙、無ければ空のもの</returns>
        public static IEnumerable<XElement> GetElements(XElement oElement, string sLocalName)
        {
            // This is a lazy query over direct children only; callers that change the tree while
            // looping first copy it with ToList, as SetInputRowWidth does.
            return oElement.Elements().Where(oItem => oItem.Name.LocalName.Equals(sLocalName));
        }

        /// <summary>
        /// Sourceオブジェクトを、Targetオブジェクトと置き換えます
        /// </summary>
        /// <param name="oSource">置き換える要素を持つ要素</param>
        /// <param name="oTarget">置き換えられる要素を持つ要素</param>
        /// <param name="sLocalName">置き換える要素の名前</param>
        public static void ReplaceElement(XElement oSource, XElement oTarget, string sLocalName)
        {
            // Both lookups go through GetElement, so the name must occur exactly once under each
            // parent or this throws before anything changes in either tree.
            XElement oSourceEle = GetElement(oSource, sLocalName);
            XElement oTargetEle = GetElement(oTarget, sLocalName);
            // oSourceEle still belongs to its own tree, so LINQ to XML inserts a copy of it and
            // the source document is left intact.
            oTargetEle.ReplaceWith(oSourceEle);
        }



        /// <summary>
        /// ファイルパスを指定して書き込み時刻を得ます。
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <returns>成功で書き込み日時、失敗でヌル</returns>
        public static DateTime? TryGetLastWriteTime(string sFilePath)
        {
            // Any exception, such as an invalid path or denied access, becomes null. A missing
            // file does not throw here; the framework returns a fixed placeholder time instead.
            try
            {
                return File.GetLastWriteTime(sFilePath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 2つのファイルパスを比較します。ともに空の場合は、一致とみなします。
        /// </summary>
        /// <param name="sFilePath1">比較するファイルパス</param>
        /// <param name="sFilePath2">比較するファイルパス</param>
        /// <returns>一致の場合は真、一致しないものは偽</returns>
        public static bool EqualsFilePath(string sFilePath1, string sFilePath2)
        {
            // null and the empty string count as the same empty value, so one null and one empty
            // path are equal.
            if (string.IsNullOrEmpty(sFilePath1) && string.IsNullOrEmpty(sFilePath2))
            {
                //双方空
                return true;
            }

            if (string.IsNullOrEmpty(sFilePath1) && !string.IsNullOrEmpty(sFilePath2))
            {
                //片方のみ空
                return false;
            }
            if (!string.IsNullOrEmpty(sFilePath1) && string.IsNullOrEmpty(sFilePath2))
            {
                //片方のみ空
                return false;
            }

            // Both strings are upper-cased in the current culture, so the match ignores case.
            // Paths are not normalized, so different separators, relative segments or trailing
            // slashes make otherwise equal paths differ. Example: C:\Data\a.txt equals
            // c:\data\A.TXT, but C:\Data\.\a.txt does not.
            if (sFilePath1.ToUpper() == sFilePath2.ToUpper())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ファイルパスのコレクションに、ファイルパスが存在するかチェックする。
        /// </summary>
        /// <param name="sFiles">チェックするコレクション</param>
        /// <param name="sFilePath">探すファイルパス</param>
        /// <returns>一致するものがあれば真、なければ偽。</returns>
        public static bool ContainsFilePath(System.Collections.ObjectModel.Collection<string> sFiles, string sFilePath)
        {
            // Each entry is compared through EqualsFilePath, so a null or empty sFilePath matches
            // any null or empty entry. Count scans the whole collection even after the first
            // match.
            return sFiles.Where(delegate(string sFile)
            {
                return EqualsFilePath(sFile, sFilePath);
            }).Count() > 0;
        }

        /// <summary>
        /// 入力オブジェクトの行幅を設定
        /// </summary>
        public static void SetInputRowWidth(XDocument oNowDoc, MLFile oMLFile)
        {
            // Copies row widths from the in-memory object into the loaded document, for inputs
            // that are rows. Each Input element is matched to its object through its ObjectID
            // child. Elements with no matching object, or whose object is not a row, keep their
            // stored widths. GetElement throws when an Input lacks ObjectID, InputWidth or
            // EditDisplayWidth, and that exception propagates to the caller.
            IEnumerable<XElement> oInputElements = GetElements(GetElement(GetElement(oNowDoc.Root, "InputSettings")
                                                                        , "InputObjects")
                                                             , "Input").ToList();

            foreach (XElement oInputElement in oInputElements)
            {
                String strID = GetElement(oInputElement, "ObjectID").Value;

                // The as cast yields null for objects that are not Input, and those are skipped
                // the same way as IDs that match nothing.
                Input oInputObj = oMLFile.InputSettings.InputObjects.GetObject(strID) as Input;
                if (oInputObj != null && oInputObj.IsRow)
                {
                    GetElement(oInputElement, "InputWidth").SetValue(oInputObj.InputWidth);
                    GetElement(oInputElement, "EditDisplayWidth").SetValue(oInputObj.EditDisplayWidth);
                }
            }
        }

        /// <summary>
        /// 入力オブジェクトの拡大率を設定
        /// </summary>
        public static void SetInputZoomRatio(XDocument oNowDoc, MLFile oMLFile)
        {
            // The Zoom element is looked up before DisplaySettings is checked, so a document
            // without InputSettings, DisplaySettings or Zoom throws even when the object has
            // nothing to copy.
            XElement oZoomElement = GetElement(GetElement(GetElement(oNowDoc.Root, "InputSettings"), "DisplaySettings"), "Zoom");

            DisplaySettings oDisplaySettings = oMLFile.InputSettings.DisplaySettings;
            if(oDisplaySettings != null)
            {
                oZoomElement.SetValue(oDisplaySettings.Zoom);
            }
        }

        /// <summary>
        /// 変数シーケンスの保存値更新
        /// </summary>
        public static void SetSequenceSaveValue(XDocument oNowDoc, MLFile oMLFile)
        {
            // Writes sequence save values from the in-memory variables into the loaded document.
            // If the file is an MLV6 layout whose print settings have DetachPrintingInfo set, the
            // document is left as read.
            bool IsUpdate = true;
            var IsDetachPrintingInfoVer6 = (oMLFile.IsMLV6Layout()
                            && oMLFile.InputSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo);
            if (IsDetachPrintingInfoVer6)
            {
                IsUpdate = false;
            }
            if (IsUpdate == false)
            {
                return;
            }

            // VariableItem elements are paired with Variables by position, not by name, so the
            // document and the object must list variables in the same order. A count mismatch
            // throws InvalidOperationException instead of writing values to the wrong variables.
            List<XElement> oVarElements = GetElements(GetElement(oNowDoc.Root, "Variables"), "VariableItem").ToList();

            if (oVarElements.Count != oMLFile.Variables.Count)
            {
                throw new InvalidOperationException();
            }

            for (int i = 0; i < oMLFile.Variables.Count; i++)
            {
                VariableItem oVariableItem = oMLFile.Variables[i];
                // Only variables that report a save value are touched; the others keep whatever
                // the document already holds.
                if (oVariableItem.HasSaveValue)
                {
                    var SaveValueNode = GetElement(oVarElements[i], "SequenceSettings");
                    GetElement(SaveValueNode, "SaveValue").SetValue(oVariableItem.SequenceSettings.SaveValue);
                    // SetElementValue creates the element when the document lacks it and removes
                    // it when the value is null. It uses the namespace of SequenceSettings, so a
                    // newly created element matches its siblings.
                    SaveValueNode.SetElementValue(SaveValueNode.Name.Namespace + "SaveValueDateString", oVariableItem.SequenceSettings.SaveValueDateString);
                    SaveValueNode.SetElementValue(SaveValueNode.Name.Namespace + "SaveValueLastCharIndexesString", oVariableItem.SequenceSettings.SaveValueLastCharIndexesString);

                    // Judge values sit four levels below SequenceSettings; each level must occur
                    // exactly once, or GetElement throws and the whole save fails.
                    if (oVariableItem.HasJudgeValue)
                    {
                        List<XElement> oJudgeValueElements = GetElements(GetElement(GetElement(GetElement(SaveValueNode
                                                                                                        , "SequenceDetailSettings")
                                                                                          , "JudgeValueSettings")
                                                                           , "JudgeValues")
                                                                    , "JudgeValue").ToList();

                        SetJudgeSaveValue(oJudgeValueElements, oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues);
                    }
                }
            }
        }

        /// <summary>
        /// 分岐値シーケンスの保存値更新
        /// </summary>
        public static void SetJudgeSaveValue(List<XElement> oElements
                                        , ArrayOfJudgeValue oJudgeValues)
        {
            // Judge values and elements are paired by position; unequal counts throw
            // InvalidOperationException before any element is changed.
            if (oElements.Count != oJudgeValues.Count)
            {
                throw new InvalidOperationException();
            }

            for (int i = 0; i < oJudgeValues.Count; i++)
            {
                var SaveValue = string.Empty;
                var oNode = GetElement(oElements[i], "SaveValue");
                // XElement.SetValue rejects null, so a missing save value is written as empty text
                // instead.
                if (oJudgeValues[i].SaveValue != null)
                {
                    SaveValue = oJudgeValues[i].SaveValue;
                }
                oNode.SetValue(SaveValue);

            }
        }


        /// <summary>
        /// シーケンスファイルを保存します。
        /// </summary>
        /// <param name="oFileStream">シーケンスファイルストリーム</param>
        /// <param name="oSaveData">保存先オブジェクト</param>
        /// <param name="sErrorCode">エラーコード</param>
        /// <param name="sError">出力パラメータ　エラーメッセージ</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool SaveSequence(FileStream oFileStream, MLFile oSaveData, string sErrorCode, out string sError)
        {
            // Saves only the sequence save values into an open layout stream, with two layers of
            // retry. The first layer rereads the file and merges the values, retrying on
            // exceptions. The second is SaveFile's own retry. When both give up, ShowSaveFileError
            // decides whether the whole sequence starts again with a fresh counter. If no attempt
            // completes, the save values of the sequence variables are written to the save file
            // settings' log with the error code and message.
            sError = string.Empty;
            bool bComplete = false;
            XDocument oNowDoc = null;
            int nCountRetried = 0;
            bool bSucceedSaved = false;
            LoadSaveFileSettings();

            while (true)
            {
                bool bSuccess = true;

                // Once the document has been read and merged it is kept, so a pass started by a
                // true answer from ShowSaveFileError goes straight to SaveFile with the same
                // document.
                if (!bSucceedSaved)
                {
                    try
                    {
                        // The stream is rewound because it may have been read or written before,
                        // and XDocument.Load reads from the current position.
                        oFileStream.Seek(0, SeekOrigin.Begin);
                        oNowDoc = XDocument.Load(oFileStream);
                        SetSequenceSaveValue(oNowDoc, oSaveData);
                        bSucceedSaved = true;
                    }
                    catch (Exception oEx)
                    {
                        if (nCountRetried == 0) { UpdateSavingFileStatus(true); }

                        if (nCountRetried++ < m_nLimitRetrySaveFile)
                        {
                            System.Threading.Thread.Sleep(m_nIntervalRetrySaveFile * 1000);
                            continue;
                        }
                        else
                        {
                            sError = oEx.Message;
                            bSuccess = false;
                        }
                    }
                }
                if (nCountRetried > 0) { UpdateSavingFileStatus(false); }

                if (bSuccess)
                {
                    // SaveFile keeps this stream open and runs its own retry loop with the same
                    // limit and interval.
                    if (SaveFile(oFileStream, oNowDoc, out sError) == EnumSaveResult.OK)
                    {
                        bComplete = true;
                        break;
                    }
                    bSuccess = false;
                }

                if (bSuccess == false)
                {
                    // A false answer ends the loop with bComplete still false. A true answer
                    // resets the counter, so the next pass gets the full retry budget again.
                    if ( ShowSaveFileError(sErrorCode, sError, oFileStream.Name) == false)
                    {
                        break;
                    }
                    else
                    {
                        nCountRetried = 0;
                    }
                }
            }
            if (!bComplete)
            {
                // This collects "name":"value" pairs for every sequence variable of the in-memory
                // object, the values that did not reach the file.
                var CounterVal = GetSequenceSaveValues(oSaveData);
                if (m_oSaveFileSettings != null)
                {
                    var MessageText = GetErrorMessage(sErrorCode, Path.GetFileName(oFileStream.Name), new Object[] { oFileStream.Name });
                    m_oSaveFileSettings.OutputLogVariableValue(oFileStream.Name, DateTime.Now, CounterVal, sErrorCode, MessageText, sError);
                }
            }
            return bComplete;
        }


        /// <summary>
        /// MLFileSettingsを保存します。
        /// </summary>
        /// <param name="sMLFileSettingsPath">保存先ファイルパス</param>
        /// <param name="oSaveData">保存先オブジェクト</param>
        /// <param name="sErrorCode">エラーコード</param>
        /// <param name="sError">出力パラメータ　エラーメッセージ</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool SaveSequenceForMLFileSettings(string sMLFileSettingsPath, MLFileSettings oSaveData, string sErrorCode, out string sError)
        {
            // Saves an MLFileSettings object to a path, creating the parent folders as needed.
            // Opening the stream is retried like the other save paths, and then SaveFile writes
            // through the temporary-file mechanism with its own retries. On a final failure
            // ShowSaveFileError decides whether to loop again. The stream held when the loop ends
            // is closed before returning, whether or not the save completed.
            sError = string.Empty;
            bool bComplete = false;
            FileStream oFileStream = null;
            int nCountRetried = 0;
            LoadSaveFileSettings();

            while (true)
            {
                bool bSuccess = true;

                try
                {
                    // ファイルパスの親ディレクトリ取得
                    string sParentDirectory = System.IO.Path.GetDirectoryName(sMLFileSettingsPath);
                    // ディレクトリが存在しない場合は
                    // 再帰的に親ディレクトリを作る
                    if (!System.IO.Directory.Exists(sParentDirectory))
                    {
                        // CreateDirectory builds every missing level of the path in one call.
                        System.IO.Directory.CreateDirectory(sParentDirectory);
                    }

                    // FileMode.OpenOrCreate keeps the settings file's content. SaveFile clears it
                    // only when it copies from the validated temporary file.
                    oFileStream = new FileStream(sMLFileSettingsPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                }
                catch(Exception oEx)
                {
                    if (nCountRetried == 0) { UpdateSavingFileStatus(true); }

                    if (nCountRetried++ < m_nLimitRetrySaveFile)
                    {
                        System.Threading.Thread.Sleep(m_nIntervalRetrySaveFile * 1000);
                        continue;
                    }
                    else
                    {
                        sError = oEx.Message;
                        bSuccess = false;
                    }
                }
                finally
                {
                    // During retries bSuccess is still true, so this cleanup runs only after the
                    // final open failure; it closes and clears any stream before the error
                    // handling below.
                    if (!bSuccess && (oFileStream != null))
                    {
                        oFileStream.Close();
                        oFileStream = null;
                    }
                }
                if (nCountRetried > 0) { UpdateSavingFileStatus(false); }

                if (bSuccess)
                {
                    // SaveFile takes the temporary path from this stream's Name, so the temporary
                    // file is created beside the settings file.
                    if (SaveFile(oFileStream, oSaveData, out sError) == EnumSaveResult.OK)
                    {
                        bComplete = true;
                        break;
                    }
                    bSuccess = false;
                }

                if (bSuccess == false)
                {
                    if (ShowSaveFileError(sErrorCode, sError, sMLFileSettingsPath) == false)
                    {
                        break;
                    }
                    else
                    {
                        nCountRetried = 0;
                    }
                }
            }

            if (!bComplete)
            {
                // For this object, the counter items' names and values are logged instead of
                // sequence variables.
                var CounterVal = GetSequenceSaveValues(oSaveData);
                if (m_oSaveFileSettings != null)
                {
                    var MessageText = GetErrorMessage(sErrorCode, Path.GetFileName(sMLFileSettingsPath), new Object[] { sMLFileSettingsPath });
                    m_oSaveFileSettings.OutputLogVariableValue(sMLFileSettingsPath, DateTime.Now, CounterVal, sErrorCode, MessageText, sError);
                }
            }

            if (oFileStream != null)
            {
                oFileStream.Close();
            }

            return bComplete;
        }


        /// <summary>
        /// 同期側デフォルトプリンタを保存します。
        /// </summary>
        /// <param name="oFileStream">ファイルストリーム</param>
        /// <param name="oMLFile">保存する保存先データ</param>
        /// <param name="sError">出力、エラーがあれば</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool SaveDefaultPrinter(FileStream oFileStream, MLFile oMLFile, out string sError)
        {
            // Rewrites only the DefaultPrinter element of an open layout file with the in-memory
            // value. For an MLV6 layout with DetachPrintingInfo set, nothing is written and true
            // is returned, so callers see success. A missing or duplicated DefaultPrinter element
            // makes GetElement throw; that is reported as false with the message in sError.
            sError = string.Empty;

            
            bool IsUpdate = true;
            var IsDetachPrintingInfoVer6 = (oMLFile.IsMLV6Layout()
                            && oMLFile.InputSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo);
            if (IsDetachPrintingInfoVer6)
            {
                IsUpdate = false;
            }
            if (IsUpdate == false)
            {
                return true;
            }


            XDocument oNowDoc = null;
            try
            {
                oFileStream.Seek(0, SeekOrigin.Begin);
                oNowDoc = XDocument.Load(oFileStream);
                GetElement(oNowDoc.Root, "DefaultPrinter").SetValue(oMLFile.DefaultPrinter);
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
                return false;
            }
            // The edited document goes through the temporary-file save, so every other element is
            // written back exactly as it was read.
            if (SaveFile(oFileStream, oNowDoc, out sError) != EnumSaveResult.OK)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// PrintDestinationを保存します。
        /// </summary>
        /// <param name="oFileStream">ファイルストリーム</param>
        /// <param name="oMLFile">保存する保存先データ</param>
        /// <param name="sError">出力、エラーがあれば</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool SavePrintDestination(FileStream oFileStream, MLFile oMLFile, out string sError)
        {
            // Same pattern as SaveDefaultPrinter for the PrintDestination element. Under
            // DetachPrintingInfo on an MLV6 layout it is skipped with success. Otherwise the file
            // is reread, edited and saved through SaveFile.
            sError = string.Empty;


            bool IsUpdate = true;
            var IsDetachPrintingInfoVer6 = (oMLFile.IsMLV6Layout()
                            && oMLFile.InputSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo);
            if (IsDetachPrintingInfoVer6)
            {
                IsUpdate = false;
            }
            if (IsUpdate == false)
            {
                return true;
            }


            XDocument oNowDoc = null;
            try
            {
                oFileStream.Seek(0, SeekOrigin.Begin);
                oNowDoc = XDocument.Load(oFileStream);
                // GetElement throws when PrintDestination is missing or repeated, and the catch
                // below turns that into false with the message in sError.
                System.Xml.Linq.XElement oElement = GetElement(oNowDoc.Root, "PrintDestination");
                if (oElement != null)
                {
                    oElement.SetValue(oMLFile.PrintDestination);
                }
            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
                return false;
            }
            if (SaveFile(oFileStream, oNowDoc, out sError) != EnumSaveResult.OK)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// クラウドプリンタ設定を保存します。
        /// </summary>
        /// <param name="oFileStream">ファイルストリーム</param>
        /// <param name="oMLFile">保存する保存先データ</param>
        /// <param name="sError">出力、エラーがあれば</param>
        /// <returns>成功で真、失敗で偽</returns>
        public static bool SaveCloudPrinterSetting(FileStream oFileStream, MLFile oMLFile
                                                            , bool bIsPrintName, bool bIsPrintDeviceName, bool bIsPrintDeviceId
                                                            , bool bIsPrintGroupName, bool bIsPrintGroupFilter, bool bIsPrintGroupId
                                                            , out string sError)
        {
            // Writes the chosen cloud printer fields into the open layout file. Each flag selects
            // one element, and elements whose flag is false keep their stored value. Example: with
            // only bIsPrintName and bIsPrintGroupId true, CloudPrinterName and CloudPrinterGroupID
            // are updated and the other four stay as read. Any selected element that is missing
            // makes GetElement throw, and the method returns false before anything is saved.
            sError = string.Empty;


            bool IsUpdate = true;
            var IsDetachPrintingInfoVer6 = (oMLFile.IsMLV6Layout()
                            && oMLFile.InputSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings != null
                            && oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo);
            if (IsDetachPrintingInfoVer6)
            {
                IsUpdate = false;
            }
            if (IsUpdate == false)
            {
                return true;
            }


            XDocument oNowDoc = null;
            try
            {
                oFileStream.Seek(0, SeekOrigin.Begin);
                oNowDoc = XDocument.Load(oFileStream);

                //  出力クラウドプリンタ名
                if (bIsPrintName)
                {
                    GetElement(oNowDoc.Root, "CloudPrinterName").SetValue(oMLFile.CloudPrinterName);
                }

                //  クラウドプリンタデバイス
                if (bIsPrintDeviceName)
                {
                    GetElement(oNowDoc.Root, "CloudPrinterDeviceName").SetValue(oMLFile.CloudPrinterDeviceName);
                }
                if (bIsPrintDeviceId)
                {
                    GetElement(oNowDoc.Root, "CloudPrinterDeviceID").SetValue(oMLFile.CloudPrinterDeviceID);
                }

                //  クラウドプリンタグループ
                if (bIsPrintGroupName)
                {
                    GetElement(oNowDoc.Root, "CloudPrinterGroupName").SetValue(oMLFile.CloudPrinterGroupName);
                }
                if (bIsPrintGroupFilter)
                {
                    GetElement(oNowDoc.Root, "CloudPrinterGroupFilter").SetValue(oMLFile.CloudPrinterGroupFilter);
                }
                if (bIsPrintGroupId)
                {
                    GetElement(oNowDoc.Root, "CloudPrinterGroupID").SetValue(oMLFile.CloudPrinterGroupID);
                }

            }
            catch (Exception oEx)
            {
                sError = oEx.Message;
                return false;
            }
            if (SaveFile(oFileStream, oNowDoc, out sError) != EnumSaveResult.OK)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// ディレクトリに対するパターンにマッチするファイル名を列挙
        /// </summary>
        /// <param name="sPath">ファイルを検索するディレクトリのパス</param>
        /// <param name="sSearchPattern">検索文字列</param>
        /// <param name="eSearchOpt">トップディレクトリのみか、子ディレクトリも検索</param>
        /// <returns>ファイルパスを列挙したもの</returns>
        public static IEnumerable<string> EnumerateFiles(string sPath, string sSearchPattern, SearchOption eSearchOpt)
        {
            // Walks folders by calling itself for each subfolder instead of using one
            // all-directories query, so each subfolder gets its own catch. An
            // UnauthorizedAccessException raised while this method sets up a folder's enumeration
            // yields no files for that folder without stopping the rest. Files from subfolders
            // come first, then the folder's own files. Exceptions other than access errors
            // propagate.
            try
            {
                IEnumerable<string> rV = Enumerable.Empty<string>();
                if (eSearchOpt == SearchOption.AllDirectories)
                {
                    // The query is lazy, so subfolders are visited only as the caller enumerates
                    // the result, and each nested call's catch applies at that time.
                    rV = (from x in Directory.EnumerateDirectories(sPath)
                          from y in EnumerateFiles(x, sSearchPattern, eSearchOpt)
                          select y);
                }
                return rV.Concat(Directory.EnumerateFiles(sPath, sSearchPattern));
            }
            catch (UnauthorizedAccessException)
            {
                return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// 描画オブジェクトのWindowsフォントの互換に関する処理を行います。
        /// </summary>
        /// <param name="oObject">描画オブジェクト</param>
        public static void ExecuteDesignObjectTypeFaceCompatible(DesignObject oObject)
        {
            // Fills in typeface details for Windows-font text objects and barcode annotation text
            // that carry only a family name plus bold and italic flags. An object is handled only
            // when the Win32 family name and style are empty and stretch and weight are zero;
            // otherwise it is left alone. A lookup by name, culture, bold and italic that succeeds
            // sets every typeface field. A miss keeps the family for names listed by
            // GetPUDHinbanFamilyName and resets any other font to empty values.
            if (oObject.ObjectType == EnumObjectType.Text)
            {
                Common.Design.Data.Text oText = oObject as Common.Design.Data.Text;
                if (oText == null)
                {
                    return;
                }
                // Only the plain Windows font type reaches the lookup below; printer fonts and GDI
                // Windows fonts return unchanged.
                if (oText.FontType == EnumFontType.Printer)
                {
                    return;
                }
                if (oText.FontType == EnumFontType.WindowsGDI)
                {
                    return;
                }
                if (oText.FontType == EnumFontType.Windows)
                {
                    WindowsFontSettings oFontSettings = oText.FontTypeSettings as WindowsFontSettings;
                    if (oFontSettings != null &&
                        string.IsNullOrEmpty(oFontSettings.Win32FamilyName) &&
                        string.IsNullOrEmpty(oFontSettings.Style) &&
                        oFontSettings.Stretch == 0 &&
                        oFontSettings.Weight == 0)
                    {
                        TypeFaceItem oTypeFaceItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromFontFamily(oFontSettings.FontName,
                                                                                                                  oFontSettings.FontNameCaluture,
                                                                                                                  oFontSettings.IsBold,
                                                                                                                  oFontSettings.IsItalic);
                        if (oTypeFaceItem == null)
                        {
                            // A name in that list keeps its family name; only weight, stretch and
                            // the two Win32 name fields are cleared.
                            if (!string.IsNullOrEmpty(oFontSettings.FontName) &&
                                WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oFontSettings.FontName))
                            {
                                oFontSettings.Weight = 0;
                                oFontSettings.Stretch = 0;
                                oFontSettings.Win32FamilyName = string.Empty;
                                oFontSettings.Win32FamilyNameCulture = string.Empty;
                                return;
                            }
                            // Any other name with no matching typeface is reset to empty family
                            // names, Normal style and zero weight and stretch.
                            oText.SetWindowsFont(string.Empty,
                                                 string.Empty,
                                                 FontStyles.Normal,
                                                 0,
                                                 0,
                                                 string.Empty,
                                                 string.Empty,
                                                 true);
                            return;
                        }
                        oText.SetWindowsFont(oTypeFaceItem.FontFamilyName,
                                             oTypeFaceItem.FontFamilyNameCulture,
                                             oTypeFaceItem.Typeface.Style,
                                             oTypeFaceItem.FontWeight,
                                             oTypeFaceItem.FontStretch,
                                             oTypeFaceItem.Win32FamilyName,
                                             oTypeFaceItem.Win32FamilyNameCulture,
                                             true);
                        return;
                    }
                }
            }
            else if (oObject.ObjectType == EnumObjectType.Barcode)
            {
                Barcode oBarcode = oObject as Barcode;
                if (oBarcode == null)
                {
                    return;
                }
                var oCharFontSettings = oBarcode.CharDescriptionFontSettings;
                // Unlike the text branch, the barcode branch does not test a font type; the
                // annotation settings are processed whenever their Windows typeface fields are
                // empty.
                if (string.IsNullOrEmpty(oCharFontSettings.Win32FamilyName) &&
                    string.IsNullOrEmpty(oCharFontSettings.WindowsStyle) &&
                    oCharFontSettings.WindowsStretch == 0 &&
                    oCharFontSettings.WindowsWeight == 0)
                {
                    TypeFaceItem oTypeFaceItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromFontFamily(oCharFontSettings.WindowsFontName,
                                                                                                              oCharFontSettings.WindowsFontNameCaluture,
                                                                                                              oCharFontSettings.IsWindowsFontBold,
                                                                                                              oCharFontSettings.IsWindowsFontItalic);
                    if (oTypeFaceItem == null)
                    {
                        if (!string.IsNullOrEmpty(oCharFontSettings.WindowsFontName) &&
                            WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oCharFontSettings.WindowsFontName))
                        {
                            oCharFontSettings.WindowsWeight = 0;
                            oCharFontSettings.WindowsStretch = 0;
                            oCharFontSettings.Win32FamilyName = string.Empty;
                            oCharFontSettings.Win32FamilyNameCulture = string.Empty;
                            return;
                        }
                        oCharFontSettings.SetFont(string.Empty,
                                                  string.Empty,
                                                  FontStyles.Normal,
                                                  0,
                                                  0,
                                                  string.Empty,
                                                  string.Empty,
                                                  true);
                        return;
                    }
                    oCharFontSettings.SetFont(oTypeFaceItem.FontFamilyName,
                                              oTypeFaceItem.FontFamilyNameCulture,
                                              oTypeFaceItem.FontStyle,
                                              oTypeFaceItem.FontWeight,
                                              oTypeFaceItem.FontStretch,
                                              oTypeFaceItem.Win32FamilyName,
                                              oTypeFaceItem.Win32FamilyNameCulture,
                                              true);
                }
            }
        }

        #endregion file ---> MLS



        #region Tools＞ファイル変換

        /// <summary>
        /// GetStringDelegete
        /// 文言取得用デリゲート
        /// </summary>
        public static Func<string, string> GetStringDelegete = null;

        /// <summary>
        /// CompatibleMLV6Ver7rMQRSupportPrinter
        /// 非対応の印字装置から記号のrMQRを削除するために利用。
        /// </summary>
        public readonly static string[] CompatibleMLV6Ver7rMQRSupportPrinter = new string[] { "PW4NX-J",
                                                                                                   "PW4NX",
                                                                                                   "HA212R",
                                                                                                   "HA224R",
                                                                                                   "CF408T",
                                                                                                   "CL4NX-J 08",
                                                                                                   "CL4NX-J 12",
                                                                                                   "CL4NX-J 24",
                                                                                                   "CL4NX(203dpi)",
                                                                                                   "CL4NX(305dpi)",
                                                                                                   "CL4NX(609dpi)",
                                                                                                   "CL6NX-J 08(LEFT-JUSTIFY)",
                                                                                                   "CL6NX-J 08",
                                                                                                   "CL6NX-J 12(LEFT-JUSTIFY)",
                                                                                                   "CL6NX-J 12",
                                                                                                   "CL6NX(203dpi)",
                                                                                                   "CL6NX(305dpi)",
                                                                                                   "PW208",
                                                                                                   "PW208NX",
                                                                                                   "PW4NX-J",
                                                                                                   "PW4NX",
                                                                                                   "LR4NX-FA 08",
                                                                                                   "LR4NX-FA 12",
                                                                                                   "LR4NX-FA 24",
                                                                                                   "FX3-LX"
        };

        /// <summary>
        /// 保存失敗時のリトライ回数
        /// </summary>
        private static int m_nLimitRetrySaveFile = 0;

        /// <summary>
        /// 保存失敗時のリトライ間隔（秒）
        /// </summary>
        private static int m_nIntervalRetrySaveFile = 0;

        /// <summary>
        /// ファイル保存設定
        /// </summary>
        private static SaveFileSettings m_oSaveFileSettings = null;

        /// <summary>
        /// PrinterConvertLog
        /// プリンタ変換時に出力された変換ログが入る。
        /// </summary>
        public static List<string> PrinterConvertLog { get; set; } = null;

        #region 前方互換

        /// <summary>
        /// Called from LoadMLFile only for MLV5 files whose FileVersion is above
        /// ApplicationFileVersion.
        /// </summary>
        private static class ForwardCompatible
        {
            /// <summary>
            /// ファイルバージョンの前方互換処理
            /// </summary>
            /// <param name="oMLFile">MLFile</param>
            public static void Execute(ref MLFile oMLFile)
            {
                if(oMLFile == null)
                {
                    return;
                }
            }
        }

        #endregion

        #region 前方互換（Ver6拡張用）

        /// <summary>
        /// Steps an MLV6 object upward one version at a time; each version number with a case runs
        /// its class, and numbers without one are passed over.
        /// </summary>
        private static class ForwardCompatible_MLV6
        {
            public static void Execute(int nStartVersion, int nEndVersion,
                                      bool bIsLoadMLFile,
                                      System.Func<string, string> GetString,
                                      ref MLFile oMLFile,
                                      out List<string> lstConvertLog)
            {
                // The log always starts as a fresh empty list, and none of the upward steps add to
                // it.
                lstConvertLog = new List<string>();

                if (oMLFile == null)
                {
                    return;
                }

                // The start version itself is excluded and the end version included. Example:
                // start 4 and end 8 visit 5, 6, 7 and 8, running Compatible5, Compatible7 and
                // Compatible8, since 6 has no case. A start at or above the end runs nothing.
                for (var i = nStartVersion + 1; i <= nEndVersion; i++)
                {
                    switch (i)
                    {
                        case 1:
                            Compatible1.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 3:
                            Compatible3.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 5:
                            Compatible5.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 7:
                            Compatible7.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 8:
                            Compatible8.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        default:
                            break;
                    }
                }
            }

            #region 各前方互換処理

            #region バージョン１

            /// <summary>
            /// バージョン1での修正に関する処理を行います。
            /// </summary>
            private static class Compatible1
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    ExecuteXXX(ref oMLFile);
                }

                /// <summary>
                /// XXXに関する前方互換処理を行います。
                /// </summary>
                private static void ExecuteXXX(ref MLFile oMLFile)
                {
                    //何もしない
                }
            }

            #endregion

            #region バージョン３

            /// <summary>
            /// バージョン3での修正に関する処理を行います。
            /// </summary>
            private static class Compatible3
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    // Runs only when bIsLoadMLFile is false, so it applies from ChangeFileVersion
                    // but not from LoadMLFile, which passes true; the later classes use the same
                    // gate.
                    if (!bIsLoadMLFile)
                    {
                        ExecuteRFIDVariableCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// バージョン3でのRFID変数に関する互換処理
                /// </summary>
                private static void ExecuteRFIDVariableCompatible(ref MLFile oMLFile)
                {
                    // Moves RFID variables to the target-variable form of the filter.
                    // Target-variable use is switched on, and the filter value type is fixed to
                    // Variable. The filter value's variable number is cloned into the target
                    // field, or the target is cleared when there is none.
                    // BackwardCompatible_MLV6.Compatible3 performs the reverse copy.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.Variables == null)
                    {
                        return;
                    }

                    foreach (VariableItem oItem in oMLFile.Variables)
                    {
                        if (oItem != null)
                        {
                            if (oItem.Type == EnumVariableType.RFID)
                            {
                                RfidSettings oRfidSettings = oItem.RfidSettings;
                                if (oRfidSettings != null)
                                {
                                    oRfidSettings.IsUseFilterTargetVariable = true;

                                    //対応UHFはRFIDフィルタ値の変数を、変数（進捗値）でしか使用しないので確定にしておく
                                    oRfidSettings.RFIDFilterValue = EnumRFIDFilterValue.Variable;
                                    if (oRfidSettings.VariableNumberFilterValue != null)
                                    {
                                        oRfidSettings.VariableNumberFilterTargetVariable = oRfidSettings.VariableNumberFilterValue.Clone() as VariableNumber;
                                    }
                                    else
                                    {
                                        oRfidSettings.VariableNumberFilterTargetVariable = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region バージョン５

            /// <summary>
            /// バージョン5での修正に関する処理を行います。
            /// </summary>
            private static class Compatible5
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    // Two conversions: the IsExcelDialog flag is switched off, and trailing-space
                    // removal is switched off on front RFID objects.
                    if (!bIsLoadMLFile)
                    {
                        ExecuteIsExcelDialogSettingsCompatible(ref oMLFile);
                        ExecuteRFIDCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// 出力オプション設定の前方互換処理、Excel出力確認ダイアログをオフにする
                /// </summary>
                private static void ExecuteIsExcelDialogSettingsCompatible(ref MLFile oMLFile)
                {
                    // Each level of the settings chain is checked for null; any missing level
                    // leaves the file unchanged.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings.PrintOperationSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings.PrintOperationSettings.OtherSettings == null)
                    {
                        return;
                    }
                    oMLFile.InputSettings.PrintOperationSettings.OtherSettings.IsExcelDialog = false;
                }

                /// <summary>
                /// RFIDの[空白を削除しない]を初期化します。
                /// </summary>
                private static void ExecuteRFIDCompatible(ref MLFile oMLFile)
                {
                    // Only RFID objects on the front design are visited; each gets
                    // IsRemoveTrailingSpaces forced to false.
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings.FrontSettings == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                    {
                        foreach (DesignObject oDesgin in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                        {
                            if (oDesgin.ObjectType == EnumObjectType.Rfid)
                            {
                                Rfid oRfid = oDesgin as Rfid;
                                if (oRfid != null)
                                {
                                    oRfid.IsRemoveTrailingSpaces = false;
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region バージョン７

            /// <summary>
            /// バージョン7での修正に関する処理を行います。
            /// </summary>
            private static class Compatible7
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    if (!bIsLoadMLFile)
                    {
                        // Copies the int sequence range fields into their expansion fields; see
                        // ExecuteSequenceVariableForwardCompatible.
                        Library.ExecuteSequenceVariableForwardCompatible(ref oMLFile);
                    }
                }
            }

            #endregion

            #region バージョン８

            /// <summary>
            /// バージョン8での修正に関する処理を行います。
            /// </summary>
            private static class Compatible8
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    if (!bIsLoadMLFile)
                    {
                        // A negative vertical paper feed gets a default, and backward sheets get
                        // horizontal alignment clearing; see ExecutePaperFeedVCompatible.
                        Library.ExecutePaperFeedVCompatible(ref oMLFile);
                    }
                }
            }

            #endregion

            #endregion 各前方互換処理

        }

        #endregion

        #region 後方互換

        /// <summary>
        /// Upgrades MLV5 files that are older than the application. In order, it runs each numbered
        /// step whose threshold lies above the file's original version.
        /// </summary>
        private static class BackwardCompatible
        {
            /// <summary>
            /// バージョン互換処理
            /// 現在のファイルバージョンより古いファイルに対して、各バージョンの互換処理を行います。
            /// </summary>
            public static void Execute(ref MLFile oMLFile)
            {
                if (oMLFile == null) { return; }

                int m_nCurrentFileVersion = MLFile.ApplicationFileVersion;
                int m_nNowFileVersion = oMLFile.FileVersion;

                // This also guards against being called for a file that is not older; LoadMLFile
                // already checks the same condition before calling.
                if (m_nCurrentFileVersion <= m_nNowFileVersion) { return; }

                // Thresholds are tested against the unchanged FileVersion, so every applicable
                // step runs, oldest first: class N runs when FileVersion is at most N. Example:
                // FileVersion 5 runs Compatible5, 6, 7, 8, 9, 13, 22, 23 and 24, but not 1 or 3.
                if (oMLFile.FileVersion < 2)
                {
                    Compatible1.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 4)
                {
                    Compatible3.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 6)
                {
                    Compatible5.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 7)
                {
                    Compatible6.Execute(ref oMLFile);
                }
                if(oMLFile.FileVersion < 8)
                {
                    Compatible7.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 9)
                {
                    Compatible8.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 10)
                {
                    Compatible9.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 14)
                {
                    Compatible13.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 23)
                {
                    Compatible22.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 24)
                {
                    Compatible23.Execute(ref oMLFile);
                }
                if (oMLFile.FileVersion < 25)
                {
                    Compatible24.Execute(ref oMLFile);
                }
            }

            #region 各後方互換処理

            #region バージョン１

            private static class Compatible1
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteTableColumnSellection(ref oMLFile);
                    ExecuteCheckTableColumnSellection(ref oMLFile);
                    ExecutePriceSymbolSetting(ref oMLFile);
                }

                /// <summary>
                /// 入力帳票の表示項目設定を後方互換処理する
                /// </summary>
                private static void ExecuteTableColumnSellection(ref MLFile oMLFile)
                {
                    // Ensures each table has column selection settings and then makes every column
                    // visible. This includes each entry of IsValueVisibility, which is taken from
                    // a freshly built ColumnSelection when it is missing, so its length comes from
                    // that default.
                    if (oMLFile == null || oMLFile.Tables == null)
                    {
                        return;
                    }

                    foreach (Table oTable in oMLFile.Tables)
                    {
                        if (oTable != null)
                        {
                            //nullを作成する
                            if (oTable.ColumnSelection == null)
                            {
                                oTable.ColumnSelection = new TELRIVIA.MLV5.Common.Table.Data.ColumnSelection();
                            }
                            if (oTable.ColumnSelection.IsValueVisibility == null)
                            {
                                oTable.ColumnSelection.IsValueVisibility = new TELRIVIA.MLV5.Common.Table.Data.ColumnSelection().IsValueVisibility;
                            }
                            //すべてtrueにする
                            oTable.ColumnSelection.IsConvValueVisibility = true;
                            oTable.ColumnSelection.IsConvRangeVisibility = true;
                            oTable.ColumnSelection.IsConditionVisibility = true;
                            for (int i = 0; i < oTable.ColumnSelection.IsValueVisibility.Length; i++)
                            {
                                oTable.ColumnSelection.IsValueVisibility[i] = true;
                            }
                        }
                    }
                }

                /// <summary>
                /// チェック帳票の表示項目設定を後方互換処理する
                /// </summary>
                private static void ExecuteCheckTableColumnSellection(ref MLFile oMLFile)
                {
                    // Replaces missing or short column selections with a new default, then
                    // overwrites every item with a fresh one whose value and range visibility are
                    // on. Example: a check table with three items gets a default selection before
                    // the loop, since three is below five.
                    if (oMLFile == null || oMLFile.CheckTables == null)
                    {
                        return;
                    }

                    foreach (CheckTable oCheckTable in oMLFile.CheckTables)
                    {
                        if (oCheckTable != null)
                        {
                            //nullを作成する
                            if (oCheckTable.ColumnSelection == null)
                            {
                                oCheckTable.ColumnSelection = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection();
                            }

                            if (oCheckTable.ColumnSelection.Items == null)
                            {
                                oCheckTable.ColumnSelection = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection();
                            }
                            //項目数が少なければ初期化
                            if (oCheckTable.ColumnSelection.Items.Count() < 5)
                            {
                                oCheckTable.ColumnSelection = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection();
                            }

                            //すべてtrueを格納する
                            for (int i = 0; i < oCheckTable.ColumnSelection.Items.Count(); i++)
                            {
                                // A new item is built for each slot, so no two slots share one
                                // ColumnSelectionItem instance.
                                TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelectionItem oColumnSelectionItem = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelectionItem();
                                oColumnSelectionItem.IsValueVisibility = true;
                                oColumnSelectionItem.IsRangeVisibility = true;
                                oCheckTable.ColumnSelection.Items[i] = oColumnSelectionItem;
                            }
                        }
                    }
                }

                /// <summary>
                /// Resets currency symbol settings through SetPriceSymbol. This covers every
                /// price-type input whose edit settings are PriceSettings and every variable edit
                /// parameter that has symbol settings.
                /// </summary>
                private static void ExecutePriceSymbolSetting(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }

                    // 入力の単価設定
                    if (oMLFile.InputSettings != null &&
                        oMLFile.InputSettings.InputObjects != null)
                    {
                        foreach (Input oInput in oMLFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
                        {
                            if(oInput.EditDisplaySettings != null &&
                                oInput.EditDisplaySettings.EditType == EnumEditType.Price &&
                                oInput.EditDisplaySettings.EditTypeSettings is PriceSettings)
                            {
                                var oPriceSettings = oInput.EditDisplaySettings.EditTypeSettings as PriceSettings;
                               
                                if(oPriceSettings != null && oPriceSettings.PriceSymbolSettings != null)
                                {
                                    //通貨シンボル設定の初期化
                                    oPriceSettings.PriceSymbolSettings.SetPriceSymbol();
                                }

                            }
                        }
                    }

                    // 変数の単価設定
                    if(oMLFile.Variables != null)
                    {
                        foreach (VariableItem oVariable in oMLFile.Variables)
                        {
                            if(oVariable != null && oVariable.EditParameter != null && oVariable.EditParameter.PriceSymbolSettings != null)
                            {
                                //通貨シンボル設定の初期化
                                oVariable.EditParameter.PriceSymbolSettings.SetPriceSymbol();
                            }
                        }
                    }
                }
            }

            #endregion

            #region バージョン３

            /// <summary>
            /// 後方互換に関する処理を行います。
            /// </summary>
            private static class Compatible3
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteLayoutJudgeCompatible(ref oMLFile);
                }

                /// <summary>
                /// レイアウト判別の後方互換処理
                /// </summary>
                private static void ExecuteLayoutJudgeCompatible(ref MLFile oMLFile)
                {
                    // Turns on IsJudgeCompatible when the sort settings carry layout judge info;
                    // otherwise the file is left as is.
                    if (oMLFile == null || oMLFile.SortSettings == null || oMLFile.SortSettings.LayoutJudgeInfo == null)
                    {
                        return;
                    }

                    oMLFile.SortSettings.LayoutJudgeInfo.IsJudgeCompatible = true;
                }
            }

            #endregion

            #region バージョン５

            /// <summary>
            /// 後方互換に関する処理を行います。
            /// </summary>
            private static class Compatible5
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteTypeFaceCompatible(ref oMLFile);
                }

                /// <summary>
                /// フォントの互換に関する処理を行います。
                /// </summary>
                private static void ExecuteTypeFaceCompatible(ref MLFile oMLFile)
                {
                    // Re-resolves Windows font typefaces for front and back design objects through
                    // ExecuteDesignObjectTypeFaceCompatible, and for all input objects through the
                    // method below.
                    if (oMLFile.DesignSettings != null && oMLFile.DesignSettings != null)
                    {
                        foreach (DesignObject oDesignObject in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                        {
                            Library.ExecuteDesignObjectTypeFaceCompatible(oDesignObject);
                        }

                        foreach (DesignObject oDesignObject in oMLFile.DesignSettings.BackSettings.DesignObjects)
                        {
                            Library.ExecuteDesignObjectTypeFaceCompatible(oDesignObject);
                        }
                    }

                    if (oMLFile.InputSettings != null && oMLFile.InputSettings.InputObjects != null)
                    {
                        foreach (InputObject oInputObject in oMLFile.InputSettings.InputObjects)
                        {
                            ExecuteInputObjectTypeFaceCompatible(oInputObject);
                        }
                    }

                }
                /// <summary>
                /// 入力オブジェクトのフォントの互換に関する処理を行います。
                /// </summary>
                private static void ExecuteInputObjectTypeFaceCompatible(InputObject oInputObject)
                {
                    // Unlike ExecuteDesignObjectTypeFaceCompatible, this resolves every Input,
                    // Text and Button font without first checking that the detail fields are
                    // empty, so stored typeface details are replaced by the lookup result. An
                    // Input has two font settings, the input font and the edit display font, and
                    // both go through the same steps. Other input object types are left alone.
                    switch (oInputObject.InputObjectType)
                    {
                        case EnumInputObjectType.Input:

                            Input oInput = oInputObject as Input;

                            if (oInput == null)
                            {
                                break;
                            }

                            TypeFaceItem oInputInputItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromFontFamily(oInput.InputFontSettings.FontName,
                                                                                                    oInput.InputFontSettings.FontNameCaluture,
                                                                                                    oInput.InputFontSettings.IsBold,
                                                                                                    oInput.InputFontSettings.IsItalic);

                            // On a miss, a name returned by GetPUDHinbanFamilyName keeps its
                            // family and loses only the detail fields; any other name falls back
                            // to empty values with Normal style.
                            if (oInputInputItem == null)
                            {
                                //所定フォントの場合は、デフォルトフォントに変更を掛けない。
                                if (!string.IsNullOrEmpty(oInput.InputFontSettings.FontName) &&
                                    WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oInput.InputFontSettings.FontName))
                                {
                                    oInput.InputFontSettings.Weight = 0;
                                    oInput.InputFontSettings.Stretch = 0;
                                    oInput.InputFontSettings.Win32FamilyName = string.Empty;
                                    oInput.InputFontSettings.Win32FamilyNameCulture = string.Empty;
                                }
                                else
                                {
                                oInput.InputFontSettings.SetFont(string.Empty,
                                                                 string.Empty,
                                                                 FontStyles.Normal,
                                                                 0,
                                                                 0,
                                                                 string.Empty,
                                                                 string.Empty,
                                                                 true);
                                }
                            }
                            else
                            {
                                oInput.InputFontSettings.SetFont(oInputInputItem.FontFamilyName,
                                                                 oInputInputItem.FontFamilyNameCulture,
                                                                 oInputInputItem.FontStyle,
                                                                 oInputInputItem.FontWeight,
                                                                 oInputInputItem.FontStretch,
                                                                 oInputInputItem.Win32FamilyName,
                                                                 oInputInputItem.Win32FamilyNameCulture,
                                                                 true);
                            }


                            // The second lookup handles the edit display font of the same Input,
                            // with the same hit and miss rules as the first.
                            TypeFaceItem oInputTypeFaceItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromFontFamily(oInput.EditDisplaySettings.InputFontSettings.FontName,
                                                                                                    oInput.EditDisplaySettings.InputFontSettings.FontNameCaluture,
                                                                                                    oInput.EditDisplaySettings.InputFontSettings.IsBold,
                                                                                                    oInput.EditDisplaySettings.InputFontSettings.IsItalic);
                            if (oInputTypeFaceItem == null)
                            {
                                //所定フォントの場合は、デフォルトフォントに変更を掛けない。
                                if (!string.IsNullOrEmpty(oInput.EditDisplaySettings.InputFontSettings.FontName) &&
                                    WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oInput.EditDisplaySettings.InputFontSettings.FontName))
                                {
                                    oInput.EditDisplaySettings.InputFontSettings.Weight = 0;
                                    oInput.EditDisplaySettings.InputFontSettings.Stretch = 0;
                                    oInput.EditDisplaySettings.InputFontSettings.Win32FamilyName = string.Empty;
                                    oInput.EditDisplaySettings.InputFontSettings.Win32FamilyNameCulture = string.Empty;
                                }
                                else
                                {
                                oInput.EditDisplaySettings.InputFontSettings.SetFont(string.Empty,
                                                                                     string.Empty,
                                                                                     FontStyles.Normal,
                                                                                     0,
                                                                                     0,
                                                                                     string.Empty,
                                                                                     string.Empty,
                                                                                     true);
                            }
                            }
                            else
                            {
                                oInput.EditDisplaySettings.InputFontSettings.SetFont(oInputTypeFaceItem.FontFamilyName,
                                                                                     oInputTypeFaceItem.FontFamilyNameCulture,
                                                                                     oInputTypeFaceItem.FontStyle,
                                                                                     oInputTypeFaceItem.FontWeight,
                                                                                     oInputTypeFaceItem.FontStretch,
                                                                                     oInputTypeFaceItem.Win32FamilyName,
                                                                                     oInputTypeFaceItem.Win32FamilyNameCulture,
                                                                                     true);
                            }
                            break;
                        case EnumInputObjectType.Text:

                            TELRIVIA.MLV5.Common.Input.Data.Text oText = oInputObject as TELRIVIA.MLV5.Common.Input.Data.Text;

                            if (oText == null)
                            {
                                break;
                            }

                            // Text input objects have a single font setting, handled like the
                            // input font above.
                            TypeFaceItem oTextTypeFaceItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromFontFamily(oText.InputFontSettings.FontName,
                                                                                                    oText.InputFontSettings.FontNameCaluture,
                                                                                                    oText.InputFontSettings.IsBold,
                                                                                                    oText.InputFontSettings.IsItalic);
                            if (oTextTypeFaceItem == null)
                            {
                                //所定フォントの場合は、デフォルトフォントに変更を掛けない。
                                if (!string.IsNullOrEmpty(oText.InputFontSettings.FontName) &&
                                    WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oText.InputFontSettings.FontName))
                                {
                                    oText.InputFontSettings.Weight = 0;
                                    oText.InputFontSettings.Stretch = 0;
                                    oText.InputFontSettings.Win32FamilyName = string.Empty;
                                    oText.InputFontSettings.Win32FamilyNameCulture = string.Empty;
                                }
                                else
                                {
                                oText.InputFontSettings.SetFont(string.Empty,
                                                                string.Empty,
                                                                FontStyles.Normal,
                                                                0,
                                                                0,
                                                                string.Empty,
                                                                string.Empty,
                                                                true);
                                }
                            }
                            else
                            {
                                oText.InputFontSettings.SetFont(oTextTypeFaceItem.FontFamilyName,
                                                                oTextTypeFaceItem.FontFamilyNameCulture,
                                                                oTextTypeFaceItem.FontStyle,
                                                                oTextTypeFaceItem.FontWeight,
                                                                oTextTypeFaceItem.FontStretch,
                                                                oTextTypeFaceItem.Win32FamilyName,
                                                                oTextTypeFaceItem.Win32FamilyNameCulture,
                                                                true);
                            }
                            break;

                        case EnumInputObjectType.Button:
                            Button oButton = oInputObject as Button;

                            if (oButton == null)
                            {
                                break;
                            }

                            // Button objects likewise have a single font setting, with the same
                            // hit and miss rules.
                            TypeFaceItem oButtonTypeFaceItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromFontFamily(oButton.InputFontSettings.FontName,
                                                                                                    oButton.InputFontSettings.FontNameCaluture,
                                                                                                    oButton.InputFontSettings.IsBold,
                                                                                                    oButton.InputFontSettings.IsItalic);
                            if (oButtonTypeFaceItem == null)
                            {
                                //所定フォントの場合は、デフォルトフォントに変更を掛けない。
                                if (!string.IsNullOrEmpty(oButton.InputFontSettings.FontName) &&
                                    WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oButton.InputFontSettings.FontName))
                                {
                                    oButton.InputFontSettings.Weight = 0;
                                    oButton.InputFontSettings.Stretch = 0;
                                    oButton.InputFontSettings.Win32FamilyName = string.Empty;
                                    oButton.InputFontSettings.Win32FamilyNameCulture = string.Empty;
                                }
                                else
                                {
                                oButton.InputFontSettings.SetFont(string.Empty,
                                                                  string.Empty,
                                                                  FontStyles.Normal,
                                                                  0,
                                                                  0,
                                                                  string.Empty,
                                                                  string.Empty,
                                                                  true);
                                }
                            }
                            else
                            {
                                oButton.InputFontSettings.SetFont(oButtonTypeFaceItem.FontFamilyName,
                                                                  oButtonTypeFaceItem.FontFamilyNameCulture,
                                                                  oButtonTypeFaceItem.FontStyle,
                                                                  oButtonTypeFaceItem.FontWeight,
                                                                  oButtonTypeFaceItem.FontStretch,
                                                                  oButtonTypeFaceItem.Win32FamilyName,
                                                                  oButtonTypeFaceItem.Win32FamilyNameCulture,
                                                                  true);
                            }
                            break;
                    }
                }
            }

            #endregion

            #region バージョン６

            /// <summary>
            /// 後方互換に関する処理を行います。
            /// </summary>
            private static class Compatible6
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteSequencePrinterSettingsCompatible(ref oMLFile);
                }

                /// <summary>
                /// シーケンス変数のプリンタ設定の後方互換処理
                /// </summary>
                private static void ExecuteSequencePrinterSettingsCompatible(ref MLFile oMLFile)
                {
                    // For printer-type sequence variables, passes the current save value to
                    // SequencePrinterSettings.ExecuteBackwardCompatible. Null variables, other
                    // variable types and other sequence types are skipped.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.Variables == null)
                    {
                        return;
                    }

                    foreach (VariableItem oVariable in oMLFile.Variables)
                    {
                        if (oVariable == null)
                        {
                            continue;
                        }
                        if (oVariable.Type != EnumVariableType.Sequence)
                        {
                            continue;
                        }

                        SequenceSettings oSequenceSettings = oVariable.SequenceSettings;
                        if (oSequenceSettings == null)
                        {
                            continue;
                        }
                        if (oSequenceSettings.SequenceType == EnumSequenceType.Printer)
                        {
                             if(oSequenceSettings.SequencePrinterSettings != null)
                            {
                                oSequenceSettings.SequencePrinterSettings.ExecuteBackwardCompatible(oSequenceSettings.SaveValue);
                            }
                        }
                    }
                }
            }

            #endregion

            #region バージョン７

            /// <summary>
            /// バージョン7での修正に関する処理を行います。
            /// </summary>
            private static class Compatible7
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteMultipleSettingsCompatible(ref oMLFile);
                }

                /// <summary>
                /// 多面設定が有効な場合、多面設定を更新します。
                /// </summary>
                private static void ExecuteMultipleSettingsCompatible(ref MLFile oMLFile)
                {
                    // Rebuilds multiple-label arrangement through UpdateMultiple only when
                    // MultipleSettings.IsMultiple is true; otherwise the design is untouched.
                    if (oMLFile.DesignSettings != null &&
                        oMLFile.DesignSettings != null)
                    {
                        if (oMLFile.DesignSettings.MultipleSettings.IsMultiple == false)
                            return;
                        oMLFile.DesignSettings.UpdateMultiple();
                    }
                }
            }

            #endregion

            #region バージョン８

            /// <summary>
            /// バージョン8での修正に関する処理を行います。
            /// </summary>
            private static class Compatible8
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteOdbcSettingsCompatible(ref oMLFile);
                }

                /// <summary>
                /// ODBC設定の引用符の初期化
                /// </summary>
                private static void ExecuteOdbcSettingsCompatible(ref MLFile oMLFile)
                {
                    // Gives an empty ODBC quote text the value [ on the input settings and on each
                    // table; non-empty values are kept.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings != null &&
                        oMLFile.InputSettings.OdbcSettings != null &&
                        string.IsNullOrEmpty(oMLFile.InputSettings.OdbcSettings.QuoteText))
                    {
                        oMLFile.InputSettings.OdbcSettings.QuoteText = "[";
                    }
                    if (oMLFile.Tables != null)
                    {
                        foreach (Table oItemTable in oMLFile.Tables)
                        {
                            if (
                                oItemTable.OdbcSettings != null &&
                                string.IsNullOrEmpty(oItemTable.OdbcSettings.QuoteText))
                            {
                                oItemTable.OdbcSettings.QuoteText = "[";
                            }
                        }
                    }
                }
            }

            #endregion

            /// <summary>
            /// バージョン9での修正に関する処理を行います。
            /// </summary>
            private static class Compatible9
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteWindowsFontUICultureCompatible(ref oMLFile);
                }

                /// <summary>
                /// Windowsフォントの多言語フォント名対応に伴い
                /// Windowsフォント情報にUICulture情報を追加する
                /// </summary>
                private static void ExecuteWindowsFontUICultureCompatible(ref MLFile oMLFile)
                {
                    // Calls ExecuteUICultureBackwardCompatible on each Windows font setting. On
                    // the design side that means Windows-font text and barcode annotation fonts on
                    // both sides. On the input side it means the input, edit display, text and
                    // button fonts.
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if(oMLFile.DesignSettings != null)
                    {
                        if(oMLFile.DesignSettings.FrontSettings != null)
                        {
                            ExecuteDesginWindowsFontUICultureCompatible(oMLFile.DesignSettings.FrontSettings.DesignObjects);
                        }

                        if (oMLFile.DesignSettings.BackSettings != null)
                        {
                            ExecuteDesginWindowsFontUICultureCompatible(oMLFile.DesignSettings.BackSettings.DesignObjects);
                        }
                    }

                    if(oMLFile.InputSettings != null)
                    {
                        ExecuteInputWindowsFontUICultureCompatible(oMLFile.InputSettings.InputObjects);
                    }
                }

                /// <summary>
                /// デザインオブジェクトのWindowsFont設定のUICultureを設定する
                /// </summary>
                private static void ExecuteDesginWindowsFontUICultureCompatible(ArrayOfDesignObject oDesignObjects)
                {
                    if (oDesignObjects == null)
                    {
                        return;
                    }

                    foreach (var item in oDesignObjects)
                    {
                        if(item != null)
                        {
                            if(item.ObjectType == EnumObjectType.Text)
                            {
                                Common.Design.Data.Text oText = item as Common.Design.Data.Text;
                                if(oText != null && oText.FontType == EnumFontType.Windows)
                                {
                                    WindowsFontSettings oFontSettings = oText.FontTypeSettings as WindowsFontSettings;
                                    if(oFontSettings != null)
                                    {
                                        oFontSettings.ExecuteUICultureBackwardCompatible();
                                    }
                                }
                            }
                            else if(item.ObjectType == EnumObjectType.Barcode)
                            {
                                Barcode oBarcode = item as Barcode;
                                if(oBarcode != null)
                                {
                                    if (oBarcode.CharDescriptionFontSettings != null)
                                    {
                                        oBarcode.CharDescriptionFontSettings.ExecuteUICultureBackwardCompatible(); 
                                    }
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// 入力オブジェクトのWindowsFont設定のUICultureを設定する
                /// </summary>
                private static void ExecuteInputWindowsFontUICultureCompatible(ArrayOfInputObject oInputObjects)
                {
                    if(oInputObjects == null)
                    {
                        return;
                    }

                    foreach (var item in oInputObjects)
                    {
                        if(item != null)
                        {
                            if(item.InputObjectType == EnumInputObjectType.Input)
                            {
                                Input oInput = item as Input;
                                if(oInput != null)
                                {
                                    if(oInput.InputFontSettings != null)
                                    {
                                        oInput.InputFontSettings.ExecuteUICultureBackwardCompatible();
                                    }
                                    if(oInput.EditDisplaySettings != null && oInput.EditDisplaySettings.InputFontSettings != null)
                                    {
                                        oInput.EditDisplaySettings.InputFontSettings.ExecuteUICultureBackwardCompatible();
                                    }
                                }
                            }
                            else if(item.InputObjectType == EnumInputObjectType.Text)
                            {
                                TELRIVIA.MLV5.Common.Input.Data.Text oText = item as TELRIVIA.MLV5.Common.Input.Data.Text;
                                if(oText != null && oText.InputFontSettings != null)
                                {
                                    oText.InputFontSettings.ExecuteUICultureBackwardCompatible();
                                }
                            }
                            else if (item.InputObjectType == EnumInputObjectType.Button)
                            {
                                Button oButton = item as Button;
                                if (oButton != null && oButton.InputFontSettings != null)
                                {
                                    oButton.InputFontSettings.ExecuteUICultureBackwardCompatible();
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// バージョン14での修正に関する処理を行います。
            /// </summary>
            private static class Compatible13
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteDesignCommandDataTypeCompatible(ref oMLFile);
                }

                /// <summary>
                /// 描画オブジェクト印刷コマンドのデータタイプの互換処理を行います。
                /// </summary>
                private static void ExecuteDesignCommandDataTypeCompatible(ref MLFile oMLFile)
                {
                    // Calls SetCommandDataTypeBackwardComatible on every Command object on both
                    // design sides; other object types are skipped.
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings != null)
                    {
                        if (oMLFile.DesignSettings.FrontSettings != null)
                        {
                            ExecuteDesignCommandDataTypeCompatible(oMLFile.DesignSettings.FrontSettings.DesignObjects);
                        }

                        if (oMLFile.DesignSettings.BackSettings != null)
                        {
                            ExecuteDesignCommandDataTypeCompatible(oMLFile.DesignSettings.BackSettings.DesignObjects);
                        }
                    }
                }

                /// <summary>
                /// デザインオブジェクトの印刷コマンドのデータタイプを後方互換設定する
                /// </summary>
                private static void ExecuteDesignCommandDataTypeCompatible(ArrayOfDesignObject oDesignObjects)
                {
                    if (oDesignObjects == null)
                    {
                        return;
                    }

                    foreach (var item in oDesignObjects)
                    {
                        if (item != null)
                        {
                            if (item.ObjectType == EnumObjectType.Command)
                            {
                                Command oCommand = item as Command;
                                if (oCommand != null)
                                {
                                    oCommand.SetCommandDataTypeBackwardComatible();
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// バージョン23での修正に関する処理を行います。
            /// </summary>
            private static class Compatible22
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteTableTrimWhiteSpaceCompatible(ref oMLFile);
                    ExecuteCheckTableTrimWhiteSpaceCompatible(ref oMLFile);
                }

                /// <summary>
                /// 入力帳票の入力文字列最終文字がスペースの場合に削除するかを
                /// 初期化する
                /// </summary>
                private static void ExecuteTableTrimWhiteSpaceCompatible(ref MLFile oMLFile)
                {
                    // Sets IsEndCharWhiteSpaceTrimmable to true on every table, and the next
                    // method does the same for check tables, regardless of earlier values.
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.Tables != null)
                    {
                        foreach (Table oTable in oMLFile.Tables)
                        {
                            oTable.IsEndCharWhiteSpaceTrimmable = true;
                        }
                    }
                }

                /// <summary>
                /// チェック帳票の入力文字列最終文字がスペースの場合に削除するかを
                /// 初期化する
                /// </summary>
                private static void ExecuteCheckTableTrimWhiteSpaceCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.CheckTables != null)
                    {
                        foreach (CheckTable oCheckTable in oMLFile.CheckTables)
                        {
                            oCheckTable.IsEndCharWhiteSpaceTrimmable = true;
                        }
                    }
                }
            }

            /// <summary>
            /// バージョン24での修正に関する処理を行います。
            /// </summary>
            private static class Compatible23
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecutePassTimeSettingsCompatible(ref oMLFile);
                }

                /// <summary>
                /// 日付変数の経過時間設定を経過時間位置ごとに修正
                /// </summary>
                private static void ExecutePassTimeSettingsCompatible(ref MLFile oMLFile)
                {
                    // Moves the single pass-time variable reference into the slot for its add
                    // position and zeroes the shared one. Example: AddPosition Month with Variable
                    // Number 3 and Child 1 gives VariableMonth 3 and 1, and Variable becomes 0 and
                    // 0. A position outside the five cases fills no slot, but the shared reference
                    // is still zeroed.
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.Variables != null)
                    {
                        foreach (VariableItem oVariable in oMLFile.Variables)
                        {
                            if (oVariable.DateTimeSettings != null)
                            {
                                if (oVariable.DateTimeSettings.PassTimeSettings.IsPassTime)
                                {
                                    int nNumber = oVariable.DateTimeSettings.PassTimeSettings.Variable.Number;
                                    int nChild = oVariable.DateTimeSettings.PassTimeSettings.Variable.Child;

                                    switch (oVariable.DateTimeSettings.PassTimeSettings.AddPosition)
                                    {
                                        case EnumAddPosition.Year:
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableYear.Number = nNumber;
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableYear.Child = nChild;
                                            break;

                                        case EnumAddPosition.Month:
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableMonth.Number = nNumber;
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableMonth.Child = nChild;
                                            break;

                                        case EnumAddPosition.Day:
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableDay.Number = nNumber;
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableDay.Child = nChild;
                                            break;

                                        case EnumAddPosition.Hour:
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableHour.Number = nNumber;
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableHour.Child = nChild;
                                            break;

                                        case EnumAddPosition.Minute:
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableMin.Number = nNumber;
                                            oVariable.DateTimeSettings.PassTimeSettings.VariableMin.Child = nChild;
                                            break;
                                    }

                                    oVariable.DateTimeSettings.PassTimeSettings.Variable.Number = 0;
                                    oVariable.DateTimeSettings.PassTimeSettings.Variable.Child = 0;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// バージョン25での修正に関する処理を行います。
            /// </summary>
            private static class Compatible24
            {
                public static void Execute(ref MLFile oMLFile)
                {
                    ExecuteTransformFixedTax(ref oMLFile);
                }

                /// <summary>
                /// 消費税固定設定の消費税選択番号を-1に後方変換
                /// </summary>
                private static void ExecuteTransformFixedTax(ref MLFile oMLFile)
                {
                    // For fixed tax settings, both on variable edit parameters and on price-type
                    // inputs, sets TaxSelectionNumber to -1; settings that are not fixed keep
                    // their selection.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    
                    // 変数
                    if (oMLFile.Variables != null)
                    {
                        foreach (VariableItem oVariable in oMLFile.Variables)
                        {
                            if (oVariable != null && oVariable.EditParameter != null && oVariable.EditParameter.TaxEditSettings != null)
                            {
                                TaxEditSettings oTaxEditSettings = oVariable.EditParameter.TaxEditSettings;
                                if (oTaxEditSettings !=null && oTaxEditSettings.IsFixed)
                                {
                                    oTaxEditSettings.TaxSelectionNumber = -1;
                                }
                            }
                        }
                    }

                    // 入力
                    if (oMLFile.InputSettings != null && oMLFile.InputSettings.InputObjects != null)
                    {
                        foreach (Input oInput in oMLFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
                        {
                            if (oInput.EditDisplaySettings != null &&
                                oInput.EditDisplaySettings.EditType == EnumEditType.Price &&
                                oInput.EditDisplaySettings.EditTypeSettings is PriceSettings)
                            {
                                PriceSettings oPriceSettings = oInput.EditDisplaySettings.EditTypeSettings as PriceSettings;

                                if (oPriceSettings != null && oPriceSettings.TaxEditSettings.IsFixed)
                                {
                                    oPriceSettings.TaxEditSettings.TaxSelectionNumber = -1;
                                }
                            }
                        }
                    }
                }
            }

            #endregion 各後方互換処理
        }

        #endregion

        #region 後方互換（Ver6拡張用）

        /// <summary>
        /// Steps an MLV6 object downward. It is called with the target as start and the current
        /// version as end, and runs the step for each version above the target up to the current
        /// one.
        /// </summary>
        private static class BackwardCompatible_MLV6
        {
            public static void Execute(int nStartVersion, int nEndVersion,
                                      bool bIsLoadMLFile,
                                      System.Func<string, string> GetString,
                                      ref MLFile oMLFile,
                                      out List<string> lstConvertLog)
            {
                // lstConvertLog starts empty and is replaced by the list from Compatible7 when
                // version 7 is visited; the other steps do not write to it.
                lstConvertLog = new List<string>();

                if (oMLFile == null)
                {
                    return;
                }

                // Example: going from version 10 to 6 calls this with 6 and 10 and visits 7, 8, 9
                // and 10, where 9 has no case. Steps run in rising order, so the version 7
                // conversions happen before the version 10 printer conversion.
                for (var i = nStartVersion + 1; i <= nEndVersion; i++)
                {
                    switch (i)
                    {
                        case 1:
                            Compatible1.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 2:
                            Compatible2.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 3:
                            Compatible3.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 4:
                            Compatible4.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 5:
                            Compatible5.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 6:
                            Compatible6.Execute(bIsLoadMLFile, ref oMLFile);
                            break;
                        case 7:
                            Compatible7.Execute(bIsLoadMLFile, GetString, ref oMLFile, out lstConvertLog);
                            break;
                        case 8:
                            Compatible8.Execute(bIsLoadMLFile, GetString, ref oMLFile);
                            break;
                        case 10:
                            Compatible10.Execute(bIsLoadMLFile, GetString, ref oMLFile);
                            break;
                        default:
                            break;
                    }
                }
            }

            #region 各後方互換処理

            #region バージョン１

            /// <summary>
            /// バージョン1での修正に関する処理を行います。
            /// </summary>
            private static class Compatible1
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    ExecuteXXX(ref oMLFile);
                }

                /// <summary>
                /// XXXに関する後方互換処理を行います。
                /// </summary>
                private static void ExecuteXXX(ref MLFile oMLFile)
                {
                    //何もしない
                }
            }
            #endregion

            #region バージョン２

            /// <summary>
            /// バージョン2での修正に関する処理を行います。
            /// </summary>
            private static class Compatible2
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    // Both conversions run only when bIsLoadMLFile is false, so loading leaves
                    // annotation fonts and sensor types unchanged.
                    if (!bIsLoadMLFile)
                    {
                        ExecuteBarcodeAnnotationFontCompatible(ref oMLFile);
                        ExecuteSensorTypeCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// ガードバー無効の文字外アノテーションで、GDIのWindowsフォントを使用している場合に
                /// GDIを使用しない設定に変更する
                /// </summary>
                private static void ExecuteBarcodeAnnotationFontCompatible(ref MLFile oMLFile)
                {
                    // Switches guard-bar-disabled barcode annotations that use GDI Windows fonts
                    // to non-GDI Windows fonts on both design sides. Each changed barcode is
                    // opened with BeginInit and collected. The finally block calls EndInit on
                    // every collected barcode, so an exception part way through still closes each
                    // initialization that was begun.
                    if (oMLFile == null || oMLFile.DesignSettings == null)
                    {
                        return;
                    }
                    List<Barcode> olstBarcode = new List<Barcode>();
                    try
                    {
                        foreach (var oObj in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                        {
                            Barcode oBarcode = oObj as Barcode;
                            if (oBarcode != null)
                            {
                                if (oBarcode.AddCharDescription != EnumAddCharDescription.GuardbarDisabled)
                                    continue;
                                if (oBarcode.CharDescriptionFontSettings.FontType != EnumFontType.Windows)
                                    continue;
                                if (!oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI)
                                    continue;

                                // BeginInit comes before the two property changes, so both are
                                // applied within one initialization bracket that EndInit closes.
                                oBarcode.BeginInit();
                                oBarcode.CharDescriptionFontSettings.FontType = EnumFontType.Windows;
                                oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI = false;
                                olstBarcode.Add(oBarcode);
                            }
                        }
                        foreach (var oObj in oMLFile.DesignSettings.BackSettings.DesignObjects)
                        {
                            Barcode oBarcode = oObj as Barcode;
                            if (oBarcode != null)
                            {
                                if (oBarcode.AddCharDescription != EnumAddCharDescription.GuardbarDisabled)
                                    continue;
                                if (oBarcode.CharDescriptionFontSettings.FontType != EnumFontType.Windows)
                                    continue;
                                if (!oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI)
                                    continue;

                                oBarcode.BeginInit();
                                oBarcode.CharDescriptionFontSettings.FontType = EnumFontType.Windows;
                                oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI = false;
                                olstBarcode.Add(oBarcode);
                            }
                        }
                    }
                    finally
                    {
                        foreach (var o in olstBarcode)
                        {
                            o.EndInit();
                        }
                    }
                }

                /// <summary>
                /// センサー種別の後方互換処理
                /// ギャップ２～４ラベルをギャップラベルに変更する
                /// </summary>
                private static void ExecuteSensorTypeCompatible(ref MLFile oMLFile)
                {
                    // Folds the three numbered gap label sensor types into the plain gap label
                    // type; every other sensor type is kept.
                    if (oMLFile == null || oMLFile.DesignSettings == null || oMLFile.DesignSettings.SheetSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.GapLabel2 ||
                        oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.GapLabel3 ||
                        oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.GapLabel4)
                    {
                        oMLFile.DesignSettings.SheetSettings.SensorType = EnumSensorTypes.GapLabel;
                    }
                }
            }
            #endregion

            #region バージョン３

            /// <summary>
            /// バージョン3での修正に関する処理を行います。
            /// </summary>
            private static class Compatible3
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    // Both conversions are skipped on load and run only during an explicit version
                    // change.
                    if (!bIsLoadMLFile)
                    {
                        ExecuteRFIDVariableCompatible(ref oMLFile);
                        ExecuteSheetCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// バージョン3でのRFID変数に関する互換処理
                /// </summary>
                private static void ExecuteRFIDVariableCompatible(ref MLFile oMLFile)
                {
                    // This reverses the upward version 3 step. Target-variable use is switched
                    // off. When the filter is Variable, the target variable is copied back into
                    // the filter value field or cleared if absent; any other filter type clears
                    // the field.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.Variables == null)
                    {
                        return;
                    }

                    foreach (VariableItem oItem in oMLFile.Variables)
                    {
                        if (oItem != null)
                        {
                            if (oItem.Type == EnumVariableType.RFID)
                            {
                                RfidSettings oRfidSettings = oItem.RfidSettings;
                                if (oRfidSettings != null)
                                {
                                    oRfidSettings.IsUseFilterTargetVariable = false;

                                    if (oRfidSettings.RFIDFilterValue != EnumRFIDFilterValue.Variable)
                                    {
                                        oRfidSettings.VariableNumberFilterValue = null;
                                    }
                                    else
                                    {
                                        if (oRfidSettings.VariableNumberFilterTargetVariable != null)
                                        {
                                            oRfidSettings.VariableNumberFilterValue = oRfidSettings.VariableNumberFilterTargetVariable.Clone() as VariableNumber;
                                        }
                                        else
                                        {
                                            oRfidSettings.VariableNumberFilterValue = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// バージョン2で使用できないシートを選択している場合はシート種別を初期化する
                /// </summary>
                private static void ExecuteSheetCompatible(ref MLFile oMLFile)
                {
                    // Tests the sheet against MLV6 version 2. An unavailable sheet falls back to
                    // ID 0 with the RFID object flag off and no IC chip. Example: ID 34 fails,
                    // because version 2 allows at most 33.
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings.SheetSettings == null)
                    {
                        return;
                    }

                    if (!
                        Library.IsAvailableSheet(EnumMLFileFormat.MLV6
                                                , 2
                                                , oMLFile.DesignSettings.SheetSettings.SheetTypeID))
                    {
                        oMLFile.DesignSettings.SheetSettings.SheetTypeID = 0;
                        oMLFile.DesignSettings.SheetSettings.AddRFIDObj = false;
                        oMLFile.DesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
                    }
                }
            }
            #endregion

            #region バージョン４

            /// <summary>
            /// バージョン4での修正に関する処理を行います。
            /// </summary>
            private static class Compatible4
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    if (!bIsLoadMLFile)
                    {
                        ExecuterMQRCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// rMQRを削除する
                /// </summary>
                private static void ExecuterMQRCompatible(ref MLFile oMLFile)
                {
                    // Removes every rMQR two-dimensional code from both design sides, whatever the
                    // printer model.
                    if (oMLFile == null || oMLFile.DesignSettings == null)
                    {
                        return;
                    }
                    Library.RemoveSymbol(ref oMLFile, EnumSymbolTypes.RmQr);
                }
            }
            #endregion

            #region バージョン５

            /// <summary>
            /// バージョン5での修正に関する処理を行います。
            /// </summary>
            private static class Compatible5
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    // Four conversions run in order. The IsExcelDialog flag goes off, and HF RFIDs
                    // with the inlet type compared below are removed. Then the printer model is
                    // converted as for MLV6 version 4, and symbol and font changes follow for two
                    // specific model strings. The printer conversion comes first, so the model
                    // check sees the model name the conversion left.
                    if (!bIsLoadMLFile)
                    {
                        ExecuteIsExcelDialogSettingsCompatible(ref oMLFile);
                        ExecuteRFIDCompatible(ref oMLFile);
                        Library.ExecutePrinterCompatible(ref oMLFile
                                                       , EnumMLFileFormat.MLV6
                                                       , 4);
                        ExecutePrinterParameterCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// 出力オプション設定の後方互換処理、Excel出力確認ダイアログをオフにする
                /// </summary>
                private static void ExecuteIsExcelDialogSettingsCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings.PrintOperationSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.InputSettings.PrintOperationSettings.OtherSettings == null)
                    {
                        return;
                    }
                    oMLFile.InputSettings.PrintOperationSettings.OtherSettings.IsExcelDialog = false;
                }

                /// <summary>
                /// RFIDに関する互換処理
                /// </summary>
                private static void ExecuteRFIDCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings == null || oMLFile.DesignSettings.FrontSettings == null)
                    {
                        return;
                    }

                    // Only front design objects are examined for RFID removal.
                    var oDesguObj = oMLFile.DesignSettings.FrontSettings.DesignObjects;
                    if (oDesguObj == null)
                    {
                        return;
                    }

                    // ToList takes a snapshot so objects can be removed from the live collection
                    // while the loop runs; the same pattern recurs below and in RemoveSymbol.
                    foreach (DesignObject oDesgin in oDesguObj.ToList())
                    {
                        if (oDesgin != null)
                        {
                            if (oDesgin.ObjectType == EnumObjectType.Rfid)
                            {
                                Rfid oRfid = oDesgin as Rfid;

                                //対応帯域とICタグの組み合わせがHFかつI-CODE SLIX2だった場合、該当のICタグのRFIDを削除する
                                if ((oRfid.CommunicationBand == EnumCommunicationBand.HF) && (oRfid.InletType == EnumInletType.I_CODE_SLIX2))
                                {
                                    oDesguObj.Remove(oDesgin);
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// For the two model strings compared below, removes rMQR codes and swaps scalable
                /// printer fonts for their compatible names on both design sides. Any other model
                /// is left alone.
                /// </summary>
                private static void ExecutePrinterParameterCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings.PrinterModel == "PW4NX-J" || oMLFile.DesignSettings.PrinterModel == "PW4NX")
                    {
                        //記号類の削除対象プリンタなので記号の削除
                        Library.RemoveSymbol(ref oMLFile, EnumSymbolTypes.RmQr);

                        //スケーラブルフォントの印字装置フォントを変換する
                        if (oMLFile.DesignSettings.FrontSettings != null)
                        {
                            Library.ChangePrinterFont(oMLFile.DesignSettings.FrontSettings.DesignObjects
                                                     , EnumFontTypes.Scalable);
                        }
                        if (oMLFile.DesignSettings.BackSettings != null)
                        {
                            Library.ChangePrinterFont(oMLFile.DesignSettings.BackSettings.DesignObjects
                                                     , EnumFontTypes.Scalable);
                        }
                    }
                }

            }
            #endregion

            #region バージョン６

            /// <summary>
            /// バージョン6での修正に関する処理を行います。
            /// </summary>
            private static class Compatible6
            {
                public static void Execute(bool bIsLoadMLFile, ref MLFile oMLFile)
                {
                    if (!bIsLoadMLFile)
                    {
                        ExecuteRFIDInputFormatCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// 後方互換処理
                /// 入力形式が「バイナリ」のRFIDを削除する。
                /// </summary>
                private static void ExecuteRFIDInputFormatCompatible(ref MLFile oMLFile)
                {
                    // Removes RFID objects whose input format is binary. For HF the object's own
                    // InputFormat is checked, for UHF the format inside its UHFSettings; RFIDs on
                    // other bands are kept.
                    if (oMLFile == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings == null)
                    {
                        return;
                    }

                    if (oMLFile.DesignSettings.FrontSettings == null)
                    {
                        return;
                    }

                    var oDesguObj = oMLFile.DesignSettings.FrontSettings.DesignObjects;
                    if (oDesguObj == null)
                    {
                        return;
                    }

                    foreach (DesignObject oDesgin in oDesguObj.ToList())
                    {
                        if (oDesgin != null)
                        {
                            if (oDesgin.ObjectType == EnumObjectType.Rfid)
                            {
                                Rfid oRfid = oDesgin as Rfid;

                                //対応帯域がHF
                                if (oRfid.CommunicationBand == EnumCommunicationBand.HF
                                    && oRfid.InputFormat == EnumInputFormat.BINARY)
                                {
                                    oDesguObj.Remove(oDesgin);
                                }
                                //対応帯域がUHF
                                else if (oRfid.CommunicationBand == EnumCommunicationBand.UHF)
                                {
                                    //UHFの入力形式がバイナリ
                                    if ((oRfid.CommunicationBandSettings is UHFSettings)
                                        && ((oRfid.CommunicationBandSettings as UHFSettings).InputFormat == EnumInputFormat.BINARY))
                                    {
                                        oDesguObj.Remove(oDesgin);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region バージョン７

            /// <summary>
            /// バージョン7での修正に関する処理を行います。
            /// </summary>
            private static class Compatible7
            {
                /// <summary>
                /// lstConvertLog receives the clamp log from ExecuteSequenceVariableCompatible.
                /// Then rMQR codes are removed for listed printers, the sheet is checked against
                /// version 6, and date-time variable options are reset. On load the log stays
                /// empty.
                /// </summary>
                public static void Execute(bool bIsLoadMLFile, System.Func<string, string> GetString, ref MLFile oMLFile, out List<string> lstConvertLog)
                {
                    lstConvertLog = new List<string>();
                    if (!bIsLoadMLFile)
                    {
                        Library.ExecuteSequenceVariableCompatible(GetString, ref oMLFile, out lstConvertLog);
                        ExecuterMQRCompatible(ref oMLFile);
                        ExecuteSheetCompatible(ref oMLFile);
                        Library.ExecuteDateTimeVariableCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// 対象の印字装置から「rMQR」を削除する
                /// </summary>
                private static void ExecuterMQRCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null || oMLFile.DesignSettings == null)
                    {
                        return;
                    }

                    // The design's printer model must match an entry of
                    // CompatibleMLV6Ver7rMQRSupportPrinter exactly; a model not in the list keeps
                    // its rMQR codes.
                    if (CompatibleMLV6Ver7rMQRSupportPrinter.Contains(oMLFile.DesignSettings.PrinterModel))
                    {
                        Library.RemoveSymbol(ref oMLFile, EnumSymbolTypes.RmQr);
                    }
                }

                /// <summary>
                /// バージョン6で使用できないシートを選択している場合はシート種別を初期化する
                /// </summary>
                private static void ExecuteSheetCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings.SheetSettings == null)
                    {
                        return;
                    }

                    // Version 6 rejects sheet IDs 35 to 39 and the two variable form types; such a
                    // sheet resets to ID 0 with the RFID object flag off and no IC chip.
                    if (!
                        Library.IsAvailableSheet(EnumMLFileFormat.MLV6
                                                , 6
                                                , oMLFile.DesignSettings.SheetSettings.SheetTypeID))
                    {
                        oMLFile.DesignSettings.SheetSettings.SheetTypeID = 0;
                        oMLFile.DesignSettings.SheetSettings.AddRFIDObj = false;
                        oMLFile.DesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
                    }
                }
            }
            #endregion

            #region バージョン８

            /// <summary>
            /// バージョン8での修正に関する処理を行います。
            /// </summary>
            private static class Compatible8
            {
                public static void Execute(bool bIsLoadMLFile, System.Func<string, string> GetString, ref MLFile oMLFile)
                {
                    if (!bIsLoadMLFile)
                    {
                        ExecuteSheetCompatible(ref oMLFile);
                        // After the sheet check, relative positioning is cleared on every design
                        // object of both sides.
                        Library.ExecuteRelativePosSettingsConpatible(ref oMLFile);

                    }
                }

                /// <summary>
                /// バージョン7で使用できないシートを選択している場合はシート種別を初期化し、
                /// ジャーナルラベルはIマークラベルに変更する
                /// </summary>
                private static void ExecuteSheetCompatible(ref MLFile oMLFile)
                {
                    if (oMLFile == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings == null)
                    {
                        return;
                    }
                    if (oMLFile.DesignSettings.SheetSettings == null)
                    {
                        return;
                    }

                    // Version 7 rejects sheet 29 and the two variable form types. Only the sheet
                    // ID is reset here; the RFID options stay.
                    if (!
                        Library.IsAvailableSheet(EnumMLFileFormat.MLV6
                                                , 7
                                                , oMLFile.DesignSettings.SheetSettings.SheetTypeID))
                    {
                        oMLFile.DesignSettings.SheetSettings.SheetTypeID = 0;
                    }
                    // Independently of the sheet check, a journal label sensor always becomes an
                    // I-mark label.
                    if (oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.JournalLabel)
                    {
                        oMLFile.DesignSettings.SheetSettings.SensorType = EnumSensorTypes.IMarkLabel;
                    }
                }
            }
            #endregion

            #region 現バージョン

            /// <summary>
            /// バージョン10での修正に関する処理を行います。
            /// </summary>
            private static class Compatible10
            {
                public static void Execute(bool bIsLoadMLFile, System.Func<string, string> GetString, ref MLFile oMLFile)
                {
                    if (!bIsLoadMLFile)
                    {
                        ExecuteReversePrinterCompatible(ref oMLFile);
                    }
                }

                /// <summary>
                /// プリンター機種の後方変換 
                /// </summary>
                private static void ExecuteReversePrinterCompatible(ref MLFile oMLFile)
                {
                    // Converts the printer as for MLV6 version 9. Only the second model table in
                    // ConvertTelriviaPrinter applies, since 9 is not below 5 but is below 10.
                    Library.ExecutePrinterCompatible(ref oMLFile
                                                   , EnumMLFileFormat.MLV6
                                                   , 9);
                }
            }


            #endregion

            #endregion 各後方互換処理
        }

        #endregion



        /// <summary>
        /// 読み込み時にパラメータの強制反映を行います。
        /// </summary>
        private static class ForcedRefreshParameters
        {
            /// <summary>
            /// Runs on every load, before version stepping, in this fixed order. The sheet check
            /// uses the application's own MLV6 version, not the file's.
            /// </summary>
            public static void Execute(ref MLFile oMLFile)
            {
                ExecuteFixedVariableDataByLength(ref oMLFile);
                ExecuteFormatRemoveCharacter(ref oMLFile);
                ExecuteWindowsFontAlignGlyphSettings(ref oMLFile);
                ExecuteSetRFIDCommunicationBand(ref oMLFile);
                ExecuteCloneLayoutSettings(ref oMLFile);
                ExecuteChangeCutPrintNumber(ref oMLFile);
                ExecuteSheetCompatible(ref oMLFile);

                // The input check import reset applies to MLV5 files and to MLV6 files below
                // version 3; the creator name here is the one possibly rewritten in LoadMLFile.
                if (oMLFile != null && oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() ||
                    oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion < 3)
                {
                    Library.ExecuteIsInputCheckImportCompatible(ref oMLFile);
                }
            }

            /// <summary>
            /// 固定長文字列をバイト長さにあった文字列にする
            /// </summary>
            private static void ExecuteFixedVariableDataByLength(ref MLFile oMLFile)
            {
                // Resizes character fixed data of fixed variables to the variable's Length.
                // GetLengthString comes from an MLEdit built for the file's code page.
                if (oMLFile == null ||
                    oMLFile.Variables == null)
                {
                    return;
                }

                MLEdit oMLEdit = null;
                try
                {
                    oMLEdit = new MLEdit(oMLFile.CodePageName);
                }
                catch
                {
                    // If the file's code page name cannot be used to build an MLEdit, the
                    // Shift_JIS code page is used instead.
                    oMLEdit = new MLEdit("Shift_JIS");
                }

                foreach (VariableItem oVariable in oMLFile.Variables)
                {
                    if (oVariable != null &&
                       oVariable.Type == EnumVariableType.Fix &&
                       oVariable.FixSettings != null &&
                       oVariable.FixSettings.DataType == EnumFixedDataType.Char)
                    {
                        oVariable.FixSettings.FixedData = oMLEdit.GetLengthString(oVariable.FixSettings.FixedData
                                                                                , oVariable.Length);
                    }
                }
            }

            /// <summary>
            /// オリジナルレイアウト情報を更新する
            /// </summary>
            private static void ExecuteCloneLayoutSettings(ref MLFile oMLFile)
            {
                // Calls UpdateLayoutOriginalSettings with the design settings themselves as the
                // source.
                if (oMLFile == null)
                {
                    return;
                }
                
                if (oMLFile.DesignSettings != null &&
                    oMLFile.DesignSettings != null)
                {
                    oMLFile.DesignSettings.UpdateLayoutOriginalSettings(oMLFile.DesignSettings);
                }
            }

            /// <summary>
            /// 印字枚数が9999を超えるレイアウトを読み込んだ場合、9999に変更する
            /// </summary>
            private static void ExecuteChangeCutPrintNumber(ref MLFile oMLFile)
            {
                // Caps the print count at 9999. Example: 12000 becomes 9999, while 9999 and
                // smaller values are left alone.
                if (oMLFile == null ||
                    oMLFile.InputSettings == null ||
                    oMLFile.InputSettings.PrintOperationSettings == null ||
                    oMLFile.InputSettings.PrintOperationSettings.PrintSettings == null
                    )
                {
                    return;
                }

                // The test is strictly greater, so exactly 9999 passes through unchanged.
                if (oMLFile.InputSettings.PrintOperationSettings.PrintSettings.PrintNumber > 9999)
                {
                    oMLFile.InputSettings.PrintOperationSettings.PrintSettings.PrintNumber = 9999;
                }
            }


            /// <summary>
            /// 現在のバージョンで存在しないシートを選択しているレイアウトの場合
            /// シート種別を初期化する
            /// </summary>
            private static void ExecuteSheetCompatible(ref MLFile oMLFile)
            {
                // Uses the running application's MLV6 version, so a sheet unavailable under the
                // current version resets to ID 0 with the RFID object flag off and no IC chip.
                // This applies to MLV5 files too.
                if (oMLFile == null)
                {
                    return;
                }
                if (oMLFile.DesignSettings == null)
                {
                    return;
                }
                if (oMLFile.DesignSettings.SheetSettings == null)
                {
                    return;
                }

                if (!
                    Library.IsAvailableSheet(EnumMLFileFormat.MLV6
                                            , MLFile.ApplicationFileVersionMLV6
                                            , oMLFile.DesignSettings.SheetSettings.SheetTypeID))
                {
                    oMLFile.DesignSettings.SheetSettings.SheetTypeID = 0;
                    oMLFile.DesignSettings.SheetSettings.AddRFIDObj = false;
                    oMLFile.DesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
                }
            }

            /// <summary>
            /// 削除文字設定を初期化する
            /// </summary>
            private static void ExecuteFormatRemoveCharacter(ref MLFile oMLFile)
            {
                // For every variable, calls FormatRemoveCharacter on the remove-character settings
                // of its join settings and of its edit parameter.
                if (oMLFile == null ||
                    oMLFile.Variables == null)
                {
                    return;
                }

                foreach (VariableItem oVariable in oMLFile.Variables)
                {
                    if (oVariable.JoinSettings != null)
                    {
                        oVariable.JoinSettings.RemoveCharacterSettings.FormatRemoveCharacter();
                    }

                    if (oVariable.EditParameter != null && oVariable.EditParameter.RemoveCharacterSettings != null)
                    {
                        oVariable.EditParameter.RemoveCharacterSettings.FormatRemoveCharacter();
                    }
                }
            }

            /// <summary>
            /// Windowsフォントの描画前座標補正の設定を更新する
            /// </summary>
            private static void ExecuteWindowsFontAlignGlyphSettings(ref MLFile oMLFile)
            {
                // Passes the layout's device type to UpdateAlignGlyphSettings of every text object
                // on both sides.
                if (oMLFile == null || oMLFile.DesignSettings == null)
                {
                    return;
                }
                EnumDeviceType eDeviceType = oMLFile.DesignSettings.DeviceType;
                if (oMLFile.DesignSettings.FrontSettings != null)
                {
                    ExecuteWindowsFontAlignGlyphSettings(eDeviceType, oMLFile.DesignSettings.FrontSettings.DesignObjects);
                }
                if (oMLFile.DesignSettings.BackSettings != null)
                {
                    ExecuteWindowsFontAlignGlyphSettings(eDeviceType, oMLFile.DesignSettings.BackSettings.DesignObjects);
                }
            }

            /// <summary>
            /// 引数のデバイスタイプで文字オブジェクトの描画前座標補正の設定を更新する
            /// </summary>
            private static void ExecuteWindowsFontAlignGlyphSettings(EnumDeviceType eDeviceType, ArrayOfDesignObject oDesignObjects)
            {
                if (oDesignObjects == null)
                {
                    return;
                }

                foreach (DesignObject oObj in oDesignObjects)
                {
                    if (oObj != null)
                    {
                        if (oObj.ObjectType == EnumObjectType.Text)
                        {
                            Common.Design.Data.Text oText = oObj as Common.Design.Data.Text;
                            if (oText != null)
                            {
                                oText.UpdateAlignGlyphSettings(eDeviceType);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// 対応帯域を更新する
            /// </summary>
            private static void ExecuteSetRFIDCommunicationBand(ref MLFile oMLFile)
            {
                // Front RFID objects get HF when they have no band settings or the file is an MLV5
                // layout, and UHF otherwise.
                if (oMLFile.DesignSettings == null ||
                    oMLFile.DesignSettings.FrontSettings == null)
                {
                    return;
                }

                var oDesguObj = oMLFile.DesignSettings.FrontSettings.DesignObjects;
                if (oDesguObj == null)
                {
                    return;
                }

                foreach (DesignObject oDesgin in oDesguObj)
                {
                    if (oDesgin != null)
                    {
                        if (oDesgin.ObjectType == EnumObjectType.Rfid)
                        {
                            Rfid oRfid = oDesgin as Rfid;
                            // Example: an MLV6 layout RFID whose CommunicationBandSettings is
                            // present ends up as UHF, whatever band it was stored with.
                            if (oRfid.CommunicationBandSettings == null || oMLFile.IsMLV5Layout())
                            {
                                // I6以前はHF固定
                                oRfid.CommunicationBand = EnumCommunicationBand.HF;
                            }
                            else
                            {
                                oRfid.CommunicationBand = EnumCommunicationBand.UHF;
                            }
                        }
                    }

                }
            }
        }



        


        #endregion

        #region ファイルバージョン互換処理

        /// <summary>
        /// ファイルバージョンの互換性処理を行います。
        /// </summary>
        private static class CompatibleFileVersion
        {
            /// <summary>
            /// Records the target format and version on the object. For MLV5 the target goes into
            /// FileVersion. For MLV6, FileVersion is set to the application's and the target goes
            /// into MLFileVersion. OutputFileVersion always takes the target number cast to
            /// EnumMLFileVersion. Example: MLV6 with 6 gives FileVersion equal to
            /// ApplicationFileVersion, MLFileVersion 6 and OutputFileVersion 6.
            /// </summary>
            public static void SetFileVersion(EnumMLFileFormat eFileFormat, int nFileVersion, ref MLFile oMLFile)
            {
                if (oMLFile == null)
                {
                    return;
                }

                //現在のファイルバージョン情報を変更
                oMLFile.FileVersion = nFileVersion;

                //MLV6の時はファイルバージョン情報を現在システムと合わせる
                if (eFileFormat == EnumMLFileFormat.MLV6)
                {
                    oMLFile.FileVersion = MLFile.ApplicationFileVersion;
                    oMLFile.MLFileVersion = nFileVersion;
                }

                oMLFile.FileInfoSettings.FileFormat = eFileFormat;

                // 変換したシステムバージョン
                oMLFile.FileInfoSettings.OutputFileVersion = (EnumMLFileVersion)nFileVersion;
            }

            /// <summary>
            /// MLV5形式へのバージョン互換処理
            /// </summary>
            public static void Execute(System.Func<string, string> GetString
                                        , ref MLFile oMLFile, out List<string> lstConvertLog)
            {
                // Converts toward MLV5 by applying every step in order, whatever the source
                // version. SetFileVersion must run first, since the format test reads FileFormat
                // and the sheet check reads OutputFileVersion. lstConvertLog carries only the log
                // from the sequence clamp.
                lstConvertLog = new List<string>();

                // Objects whose recorded format is not MLV5 pass through unchanged, with an empty
                // log.
                if (oMLFile.FileInfoSettings.FileFormat == EnumMLFileFormat.MLV5)
                {
                    //バージョン００
                    ExecuteCommunicationBandCompatible(ref oMLFile);
                    //バージョン０１
                    ExecutePrinterFontCompatible(ref oMLFile);
                    //バージョン０２
                    ExecuteBarcodeAnnotationFontCompatible(ref oMLFile);
                    ExecuteSensorTypeCompatible(ref oMLFile);
                    //バージョン０３
                    ExecuterMQRCompatible(ref oMLFile);
                    ExecuteSheetCompatible(ref oMLFile);
                    //バージョン05
                    ExecutePrinterCompatible(ref oMLFile
                                   , EnumMLFileFormat.MLV6
                                   , 4);
                    //バージョン0７
                    Library.ExecuteSequenceVariableCompatible(GetString, ref oMLFile, out lstConvertLog);
                    Library.ExecuteDateTimeVariableCompatible(ref oMLFile);
                    //バージョン08
                    Library.ExecuteRelativePosSettingsConpatible(ref oMLFile);
                }
            }

            /// <summary>
            /// バージョン０での修正に関する互換処理を行います。
            /// </summary>
            private static void ExecuteCommunicationBandCompatible(ref MLFile oMLFile)
            {
                if (oMLFile == null || oMLFile.DesignSettings == null)
                {
                    return;
                }

                if (oMLFile.DesignSettings.FrontSettings != null)
                {
                    // Only the front design side is processed for communication band changes.
                    ChangeCommunicationBand(oMLFile.DesignSettings.FrontSettings.DesignObjects);
                }
            }

            /// <summary>
            /// 対応帯域がUHFのRFIDオブジェクトの対応帯域をHFに変更します
            /// </summary>
            private static void ChangeCommunicationBand(ArrayOfDesignObject oDesignObjects)
            {
                // Turns every UHF RFID object into HF; HF objects are left unchanged.
                if (oDesignObjects == null)
                {
                    return;
                }

                foreach (var item in oDesignObjects)
                {
                    if (item != null)
                    {
                        if (item.ObjectType == EnumObjectType.Rfid)
                        {
                            Rfid oRfid = item as Rfid;
                            if (oRfid != null)
                            {
                                if (oRfid.CommunicationBand == EnumCommunicationBand.UHF)
                                {
                                    oRfid.CommunicationBand = EnumCommunicationBand.HF;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// バージョン1での修正に関する互換処理を行います。
            /// </summary>
            private static void ExecutePrinterFontCompatible(ref MLFile oMLFile)
            {
                // Swaps printer fonts of the scalable or multilingual types for their compatible
                // names on both design sides.
                if (oMLFile == null || oMLFile.DesignSettings == null)
                {
                    return;
                }

                if (oMLFile.DesignSettings.FrontSettings != null)
                {
                    Library.ChangePrinterFont(oMLFile.DesignSettings.FrontSettings.DesignObjects, EnumFontTypes.Scalable, EnumFontTypes.Multilingual);
                }

                if (oMLFile.DesignSettings.BackSettings != null)
                {
                    Library.ChangePrinterFont(oMLFile.DesignSettings.BackSettings.DesignObjects, EnumFontTypes.Scalable, EnumFontTypes.Multilingual);
                }
            }

            /// <summary>
            /// ガードバー無効の文字外アノテーションで、GDIのWindowsフォントを使用している場合に
            /// GDIを使用しない設定に変更する
            /// </summary>
            private static void ExecuteBarcodeAnnotationFontCompatible(ref MLFile oMLFile)
            {
                // Same conversion as BackwardCompatible_MLV6.Compatible2. Guard-bar-disabled
                // annotations with GDI Windows fonts lose GDI. Each change is bracketed by
                // BeginInit, and the finally block calls EndInit.
                if (oMLFile == null || oMLFile.DesignSettings == null)
                {
                    return;
                }
                List<Barcode> olstBarcode = new List<Barcode>();
                try
                {
                    foreach (var oObj in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                    {
                        Barcode oBarcode = oObj as Barcode;
                        if (oBarcode != null)
                        {
                            if (oBarcode.AddCharDescription != EnumAddCharDescription.GuardbarDisabled)
                                continue;
                            if (oBarcode.CharDescriptionFontSettings.FontType != EnumFontType.Windows)
                                continue;
                            if (!oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI)
                                continue;

                            oBarcode.BeginInit();
                            oBarcode.CharDescriptionFontSettings.FontType = EnumFontType.Windows;
                            oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI = false;
                            olstBarcode.Add(oBarcode);
                        }
                    }
                    foreach (var oObj in oMLFile.DesignSettings.BackSettings.DesignObjects)
                    {
                        Barcode oBarcode = oObj as Barcode;
                        if (oBarcode != null)
                        {
                            if (oBarcode.AddCharDescription != EnumAddCharDescription.GuardbarDisabled)
                                continue;
                            if (oBarcode.CharDescriptionFontSettings.FontType != EnumFontType.Windows)
                                continue;
                            if (!oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI)
                                continue;

                            oBarcode.BeginInit();
                            oBarcode.CharDescriptionFontSettings.FontType = EnumFontType.Windows;
                            oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI = false;
                            olstBarcode.Add(oBarcode);
                        }
                    }
                }
                finally
                {
                    foreach (var o in olstBarcode)
                    {
                        o.EndInit();
                    }
                }
            }
            /// <summary>
            /// センサー種別の互換処理
            /// ギャップ２～４ラベルをギャップラベルに変更する
            /// </summary>
            private static void ExecuteSensorTypeCompatible(ref MLFile oMLFile)
            {
                // Gap label types 2 to 4 become the plain gap label.
                if (oMLFile == null || oMLFile.DesignSettings == null || oMLFile.DesignSettings.SheetSettings == null)
                {
                    return;
                }
                if (oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.GapLabel2 ||
                    oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.GapLabel3 ||
                    oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.GapLabel4)
                {
                    oMLFile.DesignSettings.SheetSettings.SensorType = EnumSensorTypes.GapLabel;
                }
            }


            /// <summary>
            /// 出力先バージョンで使用できないシートを選択しているレイアウトの場合
            /// シート種別を初期化する
            /// </summary>
            private static void ExecuteSheetCompatible(ref MLFile oMLFile)
            {
                // MLV5 rules ignore the version, so any sheet ID above 20 resets to ID 0 with the
                // RFID options off. Only in that case does a journal label sensor also become an
                // I-mark label.
                if (oMLFile == null)
                {
                    return;
                }
                if (oMLFile.FileInfoSettings == null)
                {
                    return;
                }
                if (oMLFile.DesignSettings == null)
                {
                    return;
                }
                if (oMLFile.DesignSettings.SheetSettings == null)
                {
                    return;
                }

                if (!
                    Library.IsAvailableSheet(EnumMLFileFormat.MLV5
                                            , (int)oMLFile.FileInfoSettings.OutputFileVersion
                                            , oMLFile.DesignSettings.SheetSettings.SheetTypeID))
                {
                    oMLFile.DesignSettings.SheetSettings.SheetTypeID = 0;
                    oMLFile.DesignSettings.SheetSettings.AddRFIDObj = false;
                    oMLFile.DesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
                    if (oMLFile.DesignSettings.SheetSettings.SensorType == EnumSensorTypes.JournalLabel)
                    {
                        oMLFile.DesignSettings.SheetSettings.SensorType = EnumSensorTypes.IMarkLabel;
                    }
                }
            }

            /// <summary>
            /// rMQRを削除する
            /// </summary>
            private static void ExecuterMQRCompatible(ref MLFile oMLFile)
            {
                // Removes all rMQR codes on both design sides.
                if (oMLFile == null || oMLFile.DesignSettings == null)
                {
                    return;
                }
                Library.RemoveSymbol(ref oMLFile, EnumSymbolTypes.RmQr);
            }

            /// <summary>
            /// バージョン5での修正に関する互換処理を行います。
            /// </summary>
            private static void ExecutePrinterCompatible(ref MLFile oMLFile, EnumMLFileFormat oFormat, int nFileVersion)
            {
                // Same printer conversion as Library.ExecutePrinterCompatible; the unqualified
                // call in Execute resolves to this nested copy. When GetStringDelegete is unset it
                // is filled with a function returning empty text, and that shared static value
                // stays for later callers.
                if (oMLFile == null)
                {
                    return;
                }

                if (oMLFile.DesignSettings == null)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Printer.Printer oConvertPrinter = Library.ConvertTelriviaPrinter(oMLFile.DesignSettings.PrinterModel, oFormat, nFileVersion);
                
                if (oConvertPrinter == null)
                {
                    return;
                }

                //文言取得デリゲート初期化
                if(Library.GetStringDelegete == null)
                {
                    //取得不可
                    Library.GetStringDelegete = delegate(string sValue)
                    {
                        return string.Empty;
                    };
                }

                List<string> lstConvertFonts = null;
                // The layout is converted from its current density and side setting to the target
                // printer's information before the model fields are overwritten below, so the
                // conversion reads the old values.
                TELRIVIA.MLV5.Common.Design.Library.ConvertLayoutParameter(oMLFile.DesignSettings
                                                                     , oMLFile.DesignSettings.PrinterDpm
                                                                     , oMLFile.DesignSettings.PrinterBothSide
                                                                     , oConvertPrinter.PrinterInfo
                                                                     , Common.Printer.ManagerBase.GetFonts()
                                                                     , oMLFile.InputSettings
                                                                     , true
                                                                     , true
                                                                     , GetStringDelegete
                                                                     , oMLFile.Variables
                                                                     , true
                                                                     , oMLFile
                                                                     , ref lstConvertFonts);

                oMLFile.DesignSettings.PrinterModel = oConvertPrinter.PrinterInfo.Device.Model;
                oMLFile.DesignSettings.PrinterDpm = oConvertPrinter.PrinterInfo.Device.Dpm;
                oMLFile.DesignSettings.PrinterBothSide = oConvertPrinter.PrinterInfo.Device.BothSide;

                // PrinterConvertLog keeps the font list only when at least one entry is non-empty.
                // Otherwise it is set to null, so it reflects the last conversion that reached
                // this point.
                if (lstConvertFonts != null && lstConvertFonts.Count > 0)
                {
                    if(!lstConvertFonts.All(s => s == string.Empty))
                    {
                        PrinterConvertLog = lstConvertFonts;
                        return;
                    }
                }
                PrinterConvertLog = null;
            }
        }

        #endregion


        #region Private Function

        /// <summary>
        /// テンポラルファイルのパスを作成します。
        /// </summary>
        /// <param name="sOriginalPath">ベースのファイルパス</param>
        /// <returns>作成したテンポラルのパス</returns>
        private static string CreateTempFilePath(string sOriginalPath)
        {
            // The temporary file sits beside the target with the TempExt suffix appended. Example:
            // layout.xml gives layout.xml$$.
            return string.Format("{0}{1}", sOriginalPath, Const.TempExt);
        }

        /// <summary>
        /// テンポラルファイルにデータをシリアライズして保存します。
        /// </summary>
        /// <param name="sTempPath">テンポラルのファイルパス</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        private static void SaveToTemporary(string sTempPath, object oSaveData)
        {
            // FileMode.Create truncates any temporary file left by an earlier failed save, and
            // FileShare.None keeps other handles out while writing. An XDocument is saved as it
            // is. Any other object is serialized with XmlSerializer for its runtime type through a
            // UTF-8 writer, and disposing that writer also closes the stream.
            using (var oStream = new FileStream(sTempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                if (oSaveData is XDocument)
                {
                    (oSaveData as XDocument).Save(oStream);
                    oStream.Flush();
                }
                else
                {
                    using (var oStreamWriter = new StreamWriter(oStream, Encoding.UTF8))
                    {
                        XmlSerializer oSerializer = new XmlSerializer(oSaveData.GetType());
                        oSerializer.Serialize(oStreamWriter, oSaveData);
                        oStreamWriter.Flush();
                    }
                }
            }
        }
        
        /// <summary>
        /// テンポラルファイルを読み込みストリームとして返します。
        /// </summary>
        /// <param name="sTempPath">テンポラルのファイルパス</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        /// <returns>テンポラルファイルのストリーム</returns>
        private static FileStream LoadTemporary(string sTempPath, object oSaveData)
        {
            // Reopens the temporary file read-only and unshared and validates it before the target
            // is touched. On a validation failure the stream is closed and the exception rethrown,
            // which leaves the result at OpenError in SaveFile_TryExecute. On success the caller
            // owns the stream.
            var oStream = new FileStream(sTempPath, FileMode.Open, FileAccess.Read, FileShare.None);
            try
            {
                DoValidateSavedFile(oStream, oSaveData);
            }
            catch
            {
                if (oStream != null)
                {
                    oStream.Close();
                    oStream.Dispose();
                    oStream = null;
                }
                throw;
            }
            return oStream;
        }


        /// <summary>
        /// テンポラルストリームのデータを指定ストリームにコピーします。
        /// </summary>
        /// <param name="oTargetStream">コピー先のストリーム</param>
        /// <param name="oSourceStream">コピー元のテンポラルのストリーム</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        private static void CopyStreamData(FileStream oTargetStream, FileStream oSourceStream, object oSaveData)
        {
            // 対象の一時ファイルからコピー
            oSourceStream.Seek(0, SeekOrigin.Begin);

            // コピー先ファイルをクリア
            oTargetStream.SetLength(0);

            // コピー先ストリームをクリア
            oTargetStream.Seek(0, SeekOrigin.Begin);
            // Truncation happens only here, after the temporary file has passed validation, so any
            // failure before this point leaves the target's old content in place.
            oTargetStream.Flush();

            // コピー
            int nReadBytes;
            // The copy moves blocks of 1,000,000 bytes until Read returns zero, so memory use
            // stays fixed whatever the file size.
            int intBufferSize = 1000000;
            byte[] bytBuffer = new byte[intBufferSize];
            try
            {
                while ((nReadBytes = oSourceStream.Read(bytBuffer, 0, intBufferSize)) != 0)
                {
                    oTargetStream.Write(bytBuffer, 0, nReadBytes);
                }
            }
            finally
            {
                // Flushed in finally, so the bytes written so far reach the file even when a write
                // throws.
                oTargetStream.Flush();
            }

            // The target is validated again after the copy; a failure here throws while
            // SaveFile_TryExecute still reports CopyError.
            DoValidateSavedFile(oTargetStream, oSaveData);
        }


        /// <summary>
        /// ストリーム内が指定したオブジェクトで逆シリアライズが可能かどうか
        /// </summary>
        /// <param name="oStream">確認するストリーム</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        private static void DoValidateSavedFile(FileStream oStream, object oSaveData)
        {
            // Validation is a read-back: it succeeds when the bytes parse, and any exception
            // signals failure. An XDocument only has to be well-formed XML. Other data must
            // deserialize with XmlCorrectingDeserializer as its runtime type. The parsed result is
            // discarded.
            oStream.Seek(0, SeekOrigin.Begin);
            if (oSaveData is XDocument)
            {
                XDocument oXDocument = XDocument.Load(oStream);

                return;
            }
            XmlCorrectingDeserializer oDeserializer = new XmlCorrectingDeserializer(oSaveData.GetType());
            oDeserializer.Deserialize(oStream);
        }


        /// <summary>
        /// Serializes the in-memory MLFile into a second document and copies chosen parts of it
        /// over the document loaded from disk; everything not copied keeps the disk version.
        /// FileType decides what is copied. Layouts get printer, cloud printer and print detail
        /// elements. Layouts and sort files get input settings, row widths, zoom and table display
        /// settings. Layouts and global files get sequence save values.
        /// </summary>
        private static void SetMLFileData(XDocument oNowDoc, MLFile oMLFile)
        {
            XDocument oResDoc = null;

            //オブジェクトごとシリアライズ
            using (var oMemory = new MemoryStream())
            {
                using (var oStream = new StreamWriter(oMemory, Encoding.UTF8))
                {
                    XmlSerializer oSerializer = new XmlSerializer(typeof(MLFile));
                    oSerializer.Serialize(oStream, oMLFile);
                    // The memory stream is rewound so XDocument.Load reads the serialized text
                    // from the start while the writer is still open.
                    oMemory.Seek(0, SeekOrigin.Begin);
                    oResDoc = XDocument.Load(oMemory);
                }
            }

            // In each ReplaceElement call below, the serialized document is the source and the
            // disk document the target, so the in-memory value wins for every listed element.
            if (oMLFile.FileType == EnumFileType.Layout)
            {
                //プリンタ情報
                ReplaceElement(oResDoc.Root, oNowDoc.Root, "DefaultPrinter");

                //クラウドプリンタ情報
                try
                {
                    // The cloud elements are replaced one by one inside a single try block. The
                    // first missing one ends the block, so elements after it in this list are not
                    // copied either.
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "CloudPrinterName");
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "CloudPrinterDeviceName");
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "CloudPrinterDeviceID");
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "PrintDestination");
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "CloudPrinterGroupFilter");
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "CloudPrinterGroupName");
                    ReplaceElement(oResDoc.Root, oNowDoc.Root, "CloudPrinterGroupID");
                }
                catch
                {
                    //要素が無い場合は置き換えない
                }
            }

            //デザイン
            if (oMLFile.FileType == EnumFileType.Layout)
            {
                //詳細設定部分
                XElement oOrgEle = GetElement(oResDoc.Root, "DesignSettings");
                XElement oNewEle = GetElement(oNowDoc.Root, "DesignSettings");

                XElement oOrgPDSEle = GetElement(oOrgEle, "PrintDetailSettings");
                XElement oNewPDSEle = GetElement(oNewEle, "PrintDetailSettings");

                // Only the speed, offset and print depth elements of the front print detail
                // settings are copied; other print detail values keep their disk content.
                ReplaceElement(oOrgPDSEle, oNewPDSEle, "HasSpeed");
                ReplaceElement(oOrgPDSEle, oNewPDSEle, "Speed");
                ReplaceElement(oOrgPDSEle, oNewPDSEle, "OffsetV");
                ReplaceElement(oOrgPDSEle, oNewPDSEle, "OffsetH");

                ReplaceElement(oOrgPDSEle, oNewPDSEle, "HasDepth");
                ReplaceElement(oOrgPDSEle, oNewPDSEle, "Depth");
                ReplaceElement(oOrgPDSEle, oNewPDSEle, "DepthRange");


                //裏詳細設定部分
                XElement oOrgBackEle = GetElement(oOrgEle, "BackPrintDetailSettings");
                XElement oNewBackEle = GetElement(oNewEle, "BackPrintDetailSettings");

                ReplaceElement(oOrgBackEle, oNewBackEle, "HasDepth");
                ReplaceElement(oOrgBackEle, oNewBackEle, "Depth");
				ReplaceElement(oOrgBackEle, oNewBackEle, "DepthRange");

            }

            //入力
            if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.Sort)
            {
                //その他
                XElement oOrgEle = GetElement(oResDoc.Root, "InputSettings");
                XElement oNewEle = GetElement(oNowDoc.Root, "InputSettings");

                //表示項目設定情報
                ReplaceElement(oOrgEle, oNewEle, "DisplaySettings");
                //印字動作設定
                ReplaceElement(oOrgEle, oNewEle, "PrintOperationSettings");
                //外部データ参照
                ReplaceElement(oOrgEle, oNewEle, "ExternalFileSettings");
                //データベース参照
                ReplaceElement(oOrgEle, oNewEle, "OdbcSettings");

                //Excel参照
                try
                {
                    // ExcelSettings is copied only when IsFileVersionAtLeast(3, MLV6, false)
                    // holds, and a missing element is ignored by the catch.
                    if (oMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false))
                    {
                        ReplaceElement(oOrgEle, oNewEle, "ExcelSettings");
                    }
                }
                catch
                {
                    //要素が無い場合は置き換えない
                }

                //プレビュー設定
                UpdatePreviewSettings(oOrgEle, oNewEle, "PreviewSettings");
            }

            //入力行情報
            if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.Sort)
            {
                SetInputRowWidth(oNowDoc, oMLFile);
            }

            //入力オブジェクト拡大率
            if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.Sort)
            {
                SetInputZoomRatio(oNowDoc, oMLFile);
            }
            
            //シーケンス変数の保存値を更新
            if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.Global)
            {
                // Sequence save values are written for layouts and global files but not for sort
                // files; SetSequenceSaveValue has its own DetachPrintingInfo skip.
                SetSequenceSaveValue(oNowDoc, oMLFile);
            }

            //入力表示項目情報
            SetTableDisplaySettings(oNowDoc, oMLFile, oResDoc);
        }

        /// <summary>
        /// プレビュー設定を更新する
        /// </summary>
        /// <param name="oSource">置き換える要素を持つ要素</param>
        /// <param name="oTarget">置き換えられる要素を持つ要素</param>
        /// <param name="sLocalName">要素名</param>
        private static void UpdatePreviewSettings(XElement oSource, XElement oTarget, string sLocalName)
        {
            // A document without PreviewSettings gets the serialized element inserted right after
            // InputObjects, which must occur exactly once. A document that has one gets it
            // replaced.
            if (0 == CountElement(oTarget, sLocalName))
            {
                // PreviewSettingsが含まれていなかったので挿入
                XElement oPreviewSettingsEle = GetElement(oSource, sLocalName);
                GetElement(oTarget, "InputObjects").AddAfterSelf(oPreviewSettingsEle);
            }
            else
            {
                ReplaceElement(oSource, oTarget, sLocalName);
            }
        }




        /// <summary>
        /// 表示項目設定の更新
        /// </summary>
        /// <param name="oNowDoc">保存先のドキュメント</param>
        /// <param name="oMLFile">MLファイル</param>
        /// <param name="oNewDoc">保存するドキュメント</param>
        private static void SetTableDisplaySettings(XDocument oNowDoc, MLFile oMLFile, XDocument oNewDoc)
        {
            // Pairs Input elements of the serialized and disk documents by the value of their
            // first ObjectID descendant, and copies TableDisplaySettings from serialized to disk.
            // An Input present on only one side is skipped. Each serialized Input is compared with
            // disk Inputs until a match, so the work grows with the product of the two counts.
            if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.Sort)
            {
                string strPropertyName = "ObjectID";

                IEnumerable<XElement> oNewEles =
                     GetElements(GetElement(GetElement(oNewDoc.Root, "InputSettings"), "InputObjects"), "Input");

                IEnumerable<XElement> oNowEles =
                    GetElements(GetElement(GetElement(oNowDoc.Root, "InputSettings"), "InputObjects"), "Input");

                foreach (XElement oNewEle in oNewEles)
                {
                    foreach (XElement oNowEle in oNowEles)
                    {
                        // First throws when an Input has no ObjectID descendant, and the search
                        // covers all depths, not only direct children.
                        XElement IDEle1 = oNewEle.Descendants().First(item => item.Name.LocalName == strPropertyName);
                        XElement IDEle2 = oNowEle.Descendants().First(item => item.Name.LocalName == strPropertyName);

                        if (IDEle1.Value == IDEle2.Value)
                        {
                            ReplaceElement(oNewEle, oNowEle, "TableDisplaySettings");
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存前の入力帳票のインポートファイル変更情報のクリア
        /// </summary>
        private static void ClearInputTableSettingsUpdatedFlags(MLFile oMLFile)
        {
            // Runs only after a successful save. It calls ClearDidFieldValuesChange on the pop-up
            // layout settings of each Input that has them; other input object types are skipped.
            if (oMLFile == null)
            {
                return;
            }

            if (oMLFile.InputSettings != null && oMLFile.InputSettings.InputObjects != null)
            {
                foreach (InputObject oInputObject in oMLFile.InputSettings.InputObjects)
                {
                    if (oInputObject != null && oInputObject is Input)
                    {
                        Input oInput = oInputObject as Input;
                        if (oInput.TableDisplaySettings != null && oInput.TableDisplaySettings.PopUpLayoutSettings != null)
                        {
                            oInput.TableDisplaySettings.PopUpLayoutSettings.ClearDidFieldValuesChange();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ファイル読み込み時にMLV6の互換処理を行うかどうか
        /// </summary>
        /// <returns>常に真</returns>
        private static bool IsExecuteMLV6CompatibleByLoadFile()
        {
            return true;
        }

        /// <summary>
        /// 保存処理を実行します。一時ファイルへ保存後、検証して指定ストリームへコピーします。
        /// </summary>
        /// <param name="oFileStream">保存先ストリーム</param>
        /// <param name="oSaveData">保存する任意のデータ</param>
        /// <param name="sMainPath">出力、保存先のパス</param>
        /// <param name="sTempPath">出力、一時ファイルのパス</param>
        /// <param name="eResult">出力、保存結果</param>
        private static void SaveFile_TryExecute(FileStream oFileStream, object oSaveData, out string sMainPath, out string sTempPath, out EnumSaveResult eResult)
        {
            // There are three stages, and each sets eResult before it starts, so a throw reports
            // where it stopped. SaveError covers writing the temporary file. OpenError covers
            // reopening and validating it. CopyError covers copying it over the target and
            // validating the target. Example: a serialization exception leaves SaveError, and an
            // invalid temporary file leaves OpenError.
            eResult = EnumSaveResult.SaveError;
            // The temporary path is derived from the target stream's Name, so both files share a
            // folder and sTempPath is reported to the caller for deletion.
            sMainPath = oFileStream.Name;
            sTempPath = CreateTempFilePath(sMainPath);
            SaveToTemporary(sTempPath, oSaveData);

            eResult = EnumSaveResult.OpenError;
            using (FileStream oTempStream = LoadTemporary(sTempPath, oSaveData))
            {
                eResult = EnumSaveResult.CopyError;
                CopyStreamData(oFileStream, oTempStream, oSaveData);
            }
            eResult = EnumSaveResult.OK;
        }

        /// <summary>
        /// 保存失敗時の結果とエラーメッセージを設定します。
        /// </summary>
        /// <param name="eResult">失敗時点の保存結果</param>
        /// <param name="oException">発生した例外</param>
        /// <param name="sMainPath">保存先のパス</param>
        /// <param name="sTempPath">一時ファイルのパス</param>
        /// <param name="sError">出力、エラーメッセージ</param>
        /// <returns>保存結果</returns>
        private static EnumSaveResult SaveFile_CatchExecute(EnumSaveResult eResult, Exception oException, string sMainPath, string sTempPath, out string sError)
        {
            // OK here means the work finished but a later step, such as closing the stream in the
            // path overload of SaveFile, threw; that case is reported as CopyError.
            if (eResult == EnumSaveResult.OK)
            {
                eResult = EnumSaveResult.CopyError;
            }
            sError = oException.Message;
            return eResult;
        }

        /// <summary>
        /// 保存中状態を更新します。
        /// </summary>
        /// <param name="bSaving">保存中かどうか</param>
        private static void UpdateSavingFileStatus(bool bSaving)
        {
        }

        /// <summary>
        /// 保存失敗時のエラーを表示します。
        /// </summary>
        /// <returns>再試行する場合は真</returns>
        private static bool ShowSaveFileError(string sErrorCode, string sError, string sFilePath)
        {
            return false;
        }

        /// <summary>
        /// ファイル保存設定を読み込みます。
        /// </summary>
        private static void LoadSaveFileSettings()
        {
            // Settings load once per process; after the first call, later calls return at once and
            // the retry values stay as loaded.
            if (m_oSaveFileSettings != null)
            {
                return;
            }

            SaveFileSettings oSettings = null;
            try
            {
                // A failed load or a missing section falls back to a default SaveFileSettings.
                oSettings = MaintenanceSettings.Load()?.SaveFileSettings;
            }
            catch
            {
                //読み込めない場合は既定値を使用する
            }
            finally
            {
                if (oSettings == null)
                {
                    oSettings = new SaveFileSettings();
                }
            }

            // These are the retry count and the interval in seconds used by every save loop in
            // this class.
            m_nLimitRetrySaveFile = oSettings.LimitRetry;
            m_nIntervalRetrySaveFile = oSettings.IntervalSecRetry;
            m_oSaveFileSettings = oSettings;

            //古いログファイルを削除する
            foreach (string sLogFile in m_oSaveFileSettings.GetDeleteLogFiles())
            {
                string sError;
                // Old log files reported by GetDeleteLogFiles are removed once, on first load, and
                // delete errors are ignored.
                DeleteFile(sLogFile, out sError);
            }
        }

        /// <summary>
        /// エラーメッセージを取得します。
        /// </summary>
        private static string GetErrorMessage(string sErrorCode, string sFileName, object[] sArgs)
        {
            return string.Empty;
        }

        /// <summary>
        /// シーケンス変数の保存値を取得します。
        /// </summary>
        /// <param name="oMLFile">MLファイル</param>
        /// <returns>"変数名":"保存値" 形式の配列</returns>
        private static string[] GetSequenceSaveValues(MLFile oMLFile)
        {
            // Builds one "name":"value" string per sequence variable that has settings. Example: a
            // variable Serial with save value 42 gives "Serial":"42". Without variables, an empty
            // array is returned.
            if (oMLFile == null || oMLFile.Variables == null)
            {
                return new string[0];
            }

            List<string> lstValues = new List<string>();
            foreach (VariableItem oVariable in oMLFile.Variables)
            {
                if (oVariable.Type == EnumVariableType.Sequence && oVariable.SequenceSettings != null)
                {
                    lstValues.Add("\"" + oVariable.Name + "\":\"" + oVariable.SequenceSettings.SaveValue + "\"");
                }
            }
            return lstValues.ToArray();
        }

        /// <summary>
        /// カウンタの値を取得します。
        /// </summary>
        /// <param name="oMLFileSettings">MLFileSettings</param>
        /// <returns>"カウンタ名":"値" 形式の配列</returns>
        private static string[] GetSequenceSaveValues(MLFileSettings oMLFileSettings)
        {
            // Uses the same format for each counter item. Example: a counter Lot with value 7
            // gives "Lot":"7".
            if (oMLFileSettings == null || oMLFileSettings.CounterItems == null)
            {
                return new string[0];
            }

            List<string> lstValues = new List<string>();
            foreach (Common.Print.Data.CounterItem oCounterItem in oMLFileSettings.CounterItems)
            {
                lstValues.Add("\"" + oCounterItem.Name + "\":\"" + oCounterItem.Value + "\"");
            }
            return lstValues.ToArray();
        }


        #region PrinterCompatiable
        /// <summary>
        /// Removes two-dimensional codes of the given symbol type from both design sides. ToList
        /// snapshots each collection, so removal does not disturb the loop.
        /// </summary>
        private static void RemoveSymbol(ref MLFile oMLFile, TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes eSymbol)
        {
            if (oMLFile == null || oMLFile.DesignSettings == null)
            {
                return;
            }
            //フロントデザインのオブジェクトから削除
            if (oMLFile.DesignSettings.FrontSettings != null)
            {
                ArrayOfDesignObject olstDesignObjects = oMLFile.DesignSettings.FrontSettings.DesignObjects;
                if (olstDesignObjects != null)
                {
                    foreach (DesignObject oObj in olstDesignObjects.ToList())
                    {
                        if (oObj.ObjectType == EnumObjectType.TwoDimensionCode)
                        {
                            TwoDimensionCode oMQR = oObj as TwoDimensionCode;
                            if (oMQR.TwoDimensionCodeType == eSymbol)
                            {
                                olstDesignObjects.Remove(oMQR);
                            }
                        }
                    }
                }
            }
            //バックデザインのオブジェクトから削除
            if (oMLFile.DesignSettings.BackSettings != null)
            {
                ArrayOfDesignObject olstDesignObjects = oMLFile.DesignSettings.BackSettings.DesignObjects;
                if (olstDesignObjects != null)
                {
                    foreach (DesignObject oObj in olstDesignObjects.ToList())
                    {
                        if (oObj.ObjectType == EnumObjectType.TwoDimensionCode)
                        {
                            TwoDimensionCode oMQR = oObj as TwoDimensionCode;
                            if (oMQR.TwoDimensionCodeType == eSymbol)
                            {
                                olstDesignObjects.Remove(oMQR);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// デザインの文字オブジェクトの印字装置フォントのうち対象フォントを互換フォントに変更する
        /// </summary>
        /// <param name="oDesignObjects">デザイン上のオブジェクトのコレクション</param>
        /// <param name="eFontTypeArgs">対象フォント</param>
        private static void ChangePrinterFont(ArrayOfDesignObject oDesignObjects, params EnumFontTypes[] eFontTypeArgs)
        {
            // Only text objects with printer fonts are considered. The font name is tested against
            // each requested font type in turn, and the first match stops the test. A match is
            // swapped for GetPrinterFontCompatible's result unless that is empty, in which case
            // the name stays.
            if (oDesignObjects == null)
            {
                return;
            }

            if (eFontTypeArgs == null)
            {
                return;
            }

            foreach (DesignObject oObj in oDesignObjects)
            {
                if (oObj.ObjectType == EnumObjectType.Text)
                {
                    Common.Design.Data.Text oText = oObj as Common.Design.Data.Text;
                    if (oText != null)
                    {
                        if (oText.FontType == EnumFontType.Printer)
                        {
                            PrinterFontSettings oFontTypeSettings = oText.FontTypeSettings as PrinterFontSettings;
                            if (oFontTypeSettings != null)
                            {
                                bool bRet = false;
                                foreach (EnumFontTypes oFontType in eFontTypeArgs)
                                {
                                    // The assignment inside the condition keeps the result of the
                                    // last test, so bRet is true only when the loop stopped on a
                                    // match.
                                    if (bRet = oFontTypeSettings.IsTargerFontType(oText.FontName, oFontType))
                                    {
                                        break;
                                    }
                                }
                                if (bRet)
                                {
                                    string sPrinterFontName = oFontTypeSettings.GetPrinterFontCompatible();
                                    if (!string.IsNullOrEmpty(sPrinterFontName))
                                    {
                                        oFontTypeSettings.FontName = sPrinterFontName;
                                    }
                                } 
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プリンター機種を変換し、レイアウトパラメータを変換先プリンタに合わせます。
        /// </summary>
        /// <param name="oMLFile">レイアウト情報</param>
        /// <param name="oFormat">システム種別</param>
        /// <param name="nFileVersion">ファイルバージョン</param>
        private static void ExecutePrinterCompatible(ref MLFile oMLFile, EnumMLFileFormat oFormat, int nFileVersion)
        {
            // Converts the layout to the printer that ConvertTelriviaPrinter maps the stored model
            // to. When no mapping applies, the layout and PrinterConvertLog are left unchanged.
            if (oMLFile == null)
            {
                return;
            }

            if (oMLFile.DesignSettings == null)
            {
                return;
            }

            TELRIVIA.MLV5.Common.Printer.Printer oConvertPrinter = ConvertTelriviaPrinter(oMLFile.DesignSettings.PrinterModel, oFormat, nFileVersion);

            if (oConvertPrinter == null)
            {
                return;
            }

            //文言取得デリゲート初期化
            if (GetStringDelegete == null)
            {
                //取得不可
                GetStringDelegete = delegate (string sValue)
                {
                    // This fallback returns empty text for every key; it is stored in the shared
                    // static field, so later conversions reuse it instead of building a new one.
                    return string.Empty;
                };
            }

            List<string> lstConvertFonts = null;
            // Conversion reads the current density and side setting as the source before the model
            // fields are overwritten below; reversing the order would convert from the target
            // values.
            TELRIVIA.MLV5.Common.Design.Library.ConvertLayoutParameter(oMLFile.DesignSettings
                                                                 , oMLFile.DesignSettings.PrinterDpm
                                                                 , oMLFile.DesignSettings.PrinterBothSide
                                                                 , oConvertPrinter.PrinterInfo
                                                                 , Common.Printer.ManagerBase.GetFonts()
                                                                 , oMLFile.InputSettings
                                                                 , true
                                                                 , true
                                                                 , GetStringDelegete
                                                                 , oMLFile.Variables
                                                                 , true
                                                                 , oMLFile
                                                                 , ref lstConvertFonts);

            oMLFile.DesignSettings.PrinterModel = oConvertPrinter.PrinterInfo.Device.Model;
            oMLFile.DesignSettings.PrinterDpm = oConvertPrinter.PrinterInfo.Device.Dpm;
            oMLFile.DesignSettings.PrinterBothSide = oConvertPrinter.PrinterInfo.Device.BothSide;

            // The font list is kept only when some entry is non-empty. An all-empty or missing
            // list resets PrinterConvertLog to null.
            if (lstConvertFonts != null && lstConvertFonts.Count > 0)
            {
                if (!lstConvertFonts.All(s => s == string.Empty))
                {
                    PrinterConvertLog = lstConvertFonts;
                    return;
                }
            }
            PrinterConvertLog = null;
        }
        #endregion


        #region SequenceSatus
        /// <summary>
        /// シーケンス変数の設定値を、変換先バージョンの上限・下限に収まるよう変換します。
        /// 変換した項目は変換ログに追加します。
        /// </summary>
        /// <param name="GetString">文言取得用デリゲート</param>
        /// <param name="oMLFile">レイアウト情報</param>
        /// <param name="lstConvertLog">変換ログ</param>
        private static void ExecuteSequenceVariableCompatible(System.Func<string, string> GetString, ref MLFile oMLFile, out List<string> lstConvertLog)
        {
            // Clamps sequence settings to the ranges of the older format and logs each clamp when
            // GetString is given. Layout sequences copy their wide expansion values into the int
            // fields. Start and end are clamped to -99999999 through 999999999, and the increment
            // to -99999999 through 99999999. Printer sequences parse StartValue in base 10 or 16
            // and replace it with a fixed cap string when it exceeds 99999999. Example:
            // StartRangeExpansion 1500000000 gives StartRange 999999999 and one log line.
            lstConvertLog = new List<string>();
            if (oMLFile == null)
            {
                return;
            }
            if (oMLFile.Variables == null)
            {
                return;
            }

            foreach (VariableItem oVariable in oMLFile.Variables)
            {
                if (oVariable != null)
                {
                    if (oVariable.Type == EnumVariableType.Sequence && 
                        oVariable.SequenceSettings != null)
                    {
                        if (oVariable.SequenceSettings.SequenceType == EnumSequenceType.Layout)
                        {
                            if (oVariable.SequenceSettings.SequenceLayoutSettings != null)
                            {
                                // A value inside the range is cast to int and copied unchanged;
                                // only values beyond a limit are replaced and logged.
                                if (oVariable.SequenceSettings.SequenceLayoutSettings.StartRangeExpansion < -99999999)
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.StartRange = -99999999;
                                    if (GetString != null)
                                    {
                                        // GetString supplies the message template for the key, and
                                        // the template receives the variable name and the clamped
                                        // value; with no GetString the change still happens but is
                                        // not logged.
                                        lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequenceLayoutStartRange"), oVariable.Name, -99999999));
                                    }
                                }
                                else if (oVariable.SequenceSettings.SequenceLayoutSettings.StartRangeExpansion > 999999999)
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.StartRange = 999999999;
                                    if (GetString != null)
                                    {
                                        lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequenceLayoutStartRange"), oVariable.Name, 999999999));
                                    }
                                }
                                else
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.StartRange = (int)oVariable.SequenceSettings.SequenceLayoutSettings.StartRangeExpansion;
                                }

                                if (oVariable.SequenceSettings.SequenceLayoutSettings.EndRangeExpansion < -99999999)
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.EndRange = -99999999;
                                    if (GetString != null)
                                    {
                                        lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequenceLayoutEndRange"), oVariable.Name, -99999999));
                                    }
                                }
                                else if (oVariable.SequenceSettings.SequenceLayoutSettings.EndRangeExpansion > 999999999)
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.EndRange = 999999999;
                                    if (GetString != null)
                                    {
                                        lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequenceLayoutEndRange"), oVariable.Name, 999999999));
                                    }
                                }
                                else
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.EndRange = (int)oVariable.SequenceSettings.SequenceLayoutSettings.EndRangeExpansion;
                                }

                                if (oVariable.SequenceSettings.SequenceLayoutSettings.IncrementsExpansion < -99999999)
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.Increments = -99999999;
                                    if (GetString != null)
                                    {
                                        lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequenceLayoutIncrements"), oVariable.Name, -99999999));
                                    }
                                }
                                else if (oVariable.SequenceSettings.SequenceLayoutSettings.IncrementsExpansion > 99999999)
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.Increments = 99999999;
                                    if (GetString != null)
                                    {
                                        lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequenceLayoutIncrements"), oVariable.Name, 99999999));
                                    }
                                }
                                else
                                {
                                    oVariable.SequenceSettings.SequenceLayoutSettings.Increments = (int)oVariable.SequenceSettings.SequenceLayoutSettings.IncrementsExpansion;
                                }
                            }
                        }
                        else if (oVariable.SequenceSettings.SequenceType == EnumSequenceType.Printer)
                        {
                            if (oVariable.SequenceSettings.SequencePrinterSettings != null)
                            {
                                try
                                {
                                    // The value stays zero when parsing fails, which is below the
                                    // cap, so an unparsable start value is left as it was.
                                    BigInteger nStartValue = 0;

                                    EnumSequenceBaseType eBaseType = oVariable.SequenceSettings.SequencePrinterSettings.BaseType;
                                    if (eBaseType == EnumSequenceBaseType.Base10)
                                    {
                                        try
                                        {
                                            nStartValue = BigInteger.Parse(oVariable.SequenceSettings.SequencePrinterSettings.StartValue);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else if (eBaseType == EnumSequenceBaseType.Base16)
                                    {
                                        try
                                        {
                                            string sStartValue = oVariable.SequenceSettings.SequencePrinterSettings.StartValue;
                                            // A leading 0 is added because hexadecimal parsing
                                            // into BigInteger treats a high first digit as a sign:
                                            // FF alone parses as -1, while 0FF parses as 255.
                                            sStartValue = (!string.IsNullOrWhiteSpace(sStartValue)) ? ("0" + sStartValue) : sStartValue;
                                            nStartValue = BigInteger.Parse(sStartValue, System.Globalization.NumberStyles.HexNumber);
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // The comparison is numeric for both bases; only the
                                    // replacement string differs by base, and bases other than 10
                                    // and 16 never exceed zero here.
                                    if (nStartValue > 99999999)
                                    {
                                        if (eBaseType == EnumSequenceBaseType.Base10)
                                        {
                                            oVariable.SequenceSettings.SequencePrinterSettings.StartValue = "99999999";
                                            if (GetString != null)
                                            {
                                                lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequencePrinterStartValue"), oVariable.Name, "99999999"));
                                            }
                                        }
                                        else if (eBaseType == EnumSequenceBaseType.Base16)
                                        {
                                            // 5F5E0FF（16）
                                            oVariable.SequenceSettings.SequencePrinterSettings.StartValue = "5F5E0FF";
                                            if (GetString != null)
                                            {
                                                lstConvertLog.Add(string.Format(GetString("ChangeFileVersionLog.SequencePrinterStartValue"), oVariable.Name, "5F5E0FF"));
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// シーケンスの拡張値に現在の値を設定する
        /// </summary>
        private static void ExecuteSequenceVariableForwardCompatible(ref MLFile oMLFile)
        {
            // Copies StartRange, EndRange and Increments of layout sequences into their expansion
            // fields, so the wider fields start from the current values.
            // ExecuteSequenceVariableCompatible copies the other way, with clamping.
            if (oMLFile == null)
            {
                return;
            }

            if (oMLFile.Variables == null)
            {
                return;
            }

            foreach (VariableItem oVariable in oMLFile.Variables)
            {
                if (oVariable != null)
                {
                    if (oVariable.Type == EnumVariableType.Sequence &&
                        oVariable.SequenceSettings != null)
                    {
                        if (oVariable.SequenceSettings.SequenceType == EnumSequenceType.Layout)
                        {
                            if (oVariable.SequenceSettings.SequenceLayoutSettings != null)
                            {
                                oVariable.SequenceSettings.SequenceLayoutSettings.StartRangeExpansion = oVariable.SequenceSettings.SequenceLayoutSettings.StartRange;
                                oVariable.SequenceSettings.SequenceLayoutSettings.EndRangeExpansion = oVariable.SequenceSettings.SequenceLayoutSettings.EndRange;
                                oVariable.SequenceSettings.SequenceLayoutSettings.IncrementsExpansion = oVariable.SequenceSettings.SequenceLayoutSettings.Increments;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region DateTimeVeriableStatus

        /// <summary>
        /// 日付変数の変数参照設定と経過時間の追加設定を初期化する
        /// </summary>
        /// <param name="oMLFile">レイアウト情報</param>
        private static void ExecuteDateTimeVariableCompatible(ref MLFile oMLFile)
        {
            // For every variable with date-time settings, a Variable type becomes Base. The
            // referenced variable is cleared, and the pass-time day, end-of-month and target
            // options are set to fixed values.
            if (oMLFile == null)
            {
                return;
            }

            if (oMLFile.Variables == null)
            {
                return;
            }

            foreach (VariableItem oVariable in oMLFile.Variables)
            {
                DateTimeSettings oDateTimeSettings = oVariable.DateTimeSettings;
                if (oDateTimeSettings != null)
                {
                    if (oDateTimeSettings.DateTimeType == EnumDateTimeType.Variable)
                    {
                        //変数を指定している場合は基本時刻に戻す
                        oDateTimeSettings.DateTimeType = EnumDateTimeType.Base;
                    }
                    //参照変数の初期化
                    oDateTimeSettings.ReferencedVariable = null;
                    oDateTimeSettings.PassTimeSettings.IsAdditionalDayAsOrdinal = false;
                    oDateTimeSettings.PassTimeSettings.IsEndOfMonth = false;
                    oDateTimeSettings.PassTimeSettings.TargetEndOfMonth = EnumTargetEndOfMonth.PreviousMonth;
                }
            }
        }
        #endregion


        /// <summary>
        /// デザインが持つ[相対配置]の設定を初期化する
        /// </summary>
        private static void ExecuteRelativePosSettingsConpatible(ref MLFile oMLFile)
        {
            // Clears UnderlyingObject and DistanceFromObject on every design object of both sides,
            // so no object stays positioned relative to another.
            if (oMLFile == null)
            {
                return;
            }

            if (oMLFile.DesignSettings == null)
            {
                return;
            }

            if (oMLFile.DesignSettings.FrontSettings != null)
            {
                foreach (DesignObject oObj in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                {
                    oObj.UnderlyingObject = string.Empty;
                    oObj.DistanceFromObject = 0;
                }
            }

            if (oMLFile.DesignSettings.BackSettings != null)
            {
                foreach (DesignObject oObj in oMLFile.DesignSettings.BackSettings.DesignObjects)
                {
                    oObj.UnderlyingObject = string.Empty;
                    oObj.DistanceFromObject = 0;
                }
            }

        }

        /// <summary>
        /// その他設定の用紙送りＶの互換処理
        /// </summary>
        private static void ExecutePaperFeedVCompatible(ref MLFile oMLFile)
        {
            // A negative PaperFeedV is replaced by 1.5 mm converted to dots with MmToDot at the
            // layout's printer density; zero and positive values stay. Separately, a backward
            // sheet direction sets IsClearingHorizontalAlignment.
            if (oMLFile == null)
            {
                return;
            }

            if (oMLFile.DesignSettings == null)
            {
                return;
            }
            if (oMLFile.DesignSettings.PrintDetailSettings == null)
            {
                return;
            }
            // Only negative values are treated as unset; the replacement depends on PrinterDpm, so
            // the same file converted at another density gets a different dot count.
            if (oMLFile.DesignSettings.PrintDetailSettings.PaperFeedV < 0)
            {
                oMLFile.DesignSettings.PrintDetailSettings.PaperFeedV = Common.Design.Library.MmToDot(oMLFile.DesignSettings.PrinterDpm, (decimal)1.5);
            }

            if (oMLFile.DesignSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward)
            {
                oMLFile.DesignSettings.PrintDetailSettings.IsClearingHorizontalAlignment = true;
            }
        }


        /// <summary>
        /// 入力パラメーター
        /// 入力チェックのインポート設定を初期化する
        /// </summary>
        public static void ExecuteIsInputCheckImportCompatible(ref MLFile oMLFile)
        {
            // Turns off IsInputCheckImport, returning early when any settings level on the way is
            // null.
            if (oMLFile == null)
            {
                return;
            }
            if (oMLFile.InputSettings == null)
            {
                return;
            }
            if (oMLFile.InputSettings.PrintOperationSettings == null)
            {
                return;
            }
            if (oMLFile.InputSettings.PrintOperationSettings.InputOperationSettings == null)
            {
                return;
            }
            oMLFile.InputSettings.PrintOperationSettings.InputOperationSettings.IsInputCheckImport = false;
        }






        /// <summary>
        /// ファイルバージョン変更処理
        /// </summary>
        /// <param name="eFileFormat">変更先システム種別</param>
        /// <param name="nFileVersion">変更先システムバージョン</param>
        /// <param name="bUseMLFileVersion">変更前バージョンとして、MLFile.MLFileVersion又はOutputFileVersion何れを使用するかを指定できる</param>
        /// <param name="GetString">文言取得用デリゲートです</param>
        /// <param name="oMLFile">レイアウト情報</param>
        /// <param name="lstConvertLog">変換ログ</param>
        public static void ChangeFileVersion(EnumMLFileFormat eFileFormat, int nFileVersion, bool bUseMLFileVersion, System.Func<string, string> GetString, ref MLFile oMLFile, out List<string> lstConvertLog)
        {
            // Converts the object to another format and version in place. The creator name is set
            // to the target format first. For an MLV5 target, the version fields are set and the
            // whole MLV5 chain runs. For an MLV6 target, the source version is read, MLV5-created
            // files get four initializations, and one of the two MLV6 step classes runs over the
            // gap before the version fields are written. Example: MLV6 version 10 to 6 visits
            // steps 7 through 10 downward.
            lstConvertLog = new List<string>();
            if (oMLFile == null)
            {
                return;
            }

            //前回保存したシステム区分をチェックする
            bool IsMLV5Layout = string.Equals(oMLFile.CreatorProductName, EnumMLFileFormat.MLV5.ToString(), StringComparison.InvariantCultureIgnoreCase);

            // The previous format was captured on the line above, before this overwrite; the
            // comparison ignores case.
            oMLFile.CreatorProductName = eFileFormat.ToString();
            // FileVersion is aligned with the application whenever the file now reports MLV6,
            // before any conversion runs.
            if (oMLFile.GetFileFormatFileVersion().Item1 == EnumMLFileFormat.MLV6)
            {
                // 古いプログラムで開くと読取前のバージョンへ戻る問題修正
                oMLFile.FileVersion = MLFile.ApplicationFileVersion; 
            }

            //バージョン互換
            int nNowFileVersion;
            // For an MLV5 target, SetFileVersion must come before Execute, because Execute reads
            // the FileFormat and OutputFileVersion it writes.
            if (eFileFormat == EnumMLFileFormat.MLV5)
            {
                nNowFileVersion = oMLFile.FileVersion;
                //ファイルバージョン情報を変更
                Library.CompatibleFileVersion.SetFileVersion(eFileFormat, nFileVersion, ref oMLFile);
                //バージョン互換
                Library.CompatibleFileVersion.Execute(GetString, ref oMLFile, out lstConvertLog);
            }
            else if (eFileFormat == EnumMLFileFormat.MLV6)
            {
                // bUseMLFileVersion chooses the source version: MLFileVersion, or the
                // OutputFileVersion recorded by an earlier SetFileVersion.
                nNowFileVersion = bUseMLFileVersion ? oMLFile.MLFileVersion : (int)oMLFile.FileInfoSettings.OutputFileVersion;
                // Files last saved as MLV5 get sensor command, dialog flag, sequence expansion and
                // paper feed initialization before the version stepping.
                if (IsMLV5Layout)
                {
                    ExecuteDesignSettingsCompatible(ref oMLFile);
                    ExecuteIsExcelDialogSettingsCompatible(ref oMLFile);
                    ExecuteVariableSettingsForwardCompatible(ref oMLFile);
                    ExecutePaperFeedVForwardCompatible(ref oMLFile);
                }

                //逆方向への変換を優先する
                if(nNowFileVersion > nFileVersion)
                {
                    // The downward pass runs from the target to the source version. The two
                    // conditions exclude each other, so at most one direction runs, and equal
                    // versions run neither.
                    Library.BackwardCompatible_MLV6.Execute(nFileVersion
                                                            , nNowFileVersion
                                                            , false
                                                            , GetString
                                                            , ref oMLFile
                                                            , out lstConvertLog);
                }
                //順方向への変換
                if(nNowFileVersion < nFileVersion)
                {
                    // The upward pass runs from the source to the target version; whichever call
                    // runs replaces lstConvertLog.
                    Library.ForwardCompatible_MLV6.Execute(nNowFileVersion
                                                         , nFileVersion
                                                         , false
                                                         , GetString
                                                         , ref oMLFile
                                                         , out lstConvertLog);
                }

                // ファイルバージョンのみ変更
                oMLFile.FileVersion = MLFile.ApplicationFileVersion;
                oMLFile.MLFileVersion = nFileVersion;
            }
        }

        /// <summary>
        /// ファイルバージョン情報を変更します。
        /// </summary>
        /// <param name="eFileFormat">変更先システム種別</param>
        /// <param name="nFileVersion">変更先システムバージョン</param>
        /// <param name="oMLFile">レイアウト情報</param>
        public static void SetFileVersion(EnumMLFileFormat eFileFormat, int nFileVersion, ref MLFile oMLFile)
        {
            // Public entry to CompatibleFileVersion.SetFileVersion; only the version and format
            // fields change, and no conversion runs.
            if (oMLFile == null)
            {
                return;
            }
            Library.CompatibleFileVersion.SetFileVersion(eFileFormat, nFileVersion, ref oMLFile);
        }

        /// <summary>
        /// 保存先バージョンに存在しないタグをシリアライズ対象外にします。
        /// </summary>
        /// <param name="oMLFile">レイアウト情報</param>
        public static void DeleteTagFromPrinterConvert(ref MLFile oMLFile)
        {
            // Marks parts of the object so serialization leaves out tags the target version does
            // not know. An MLV5 layout gets every flag set. An MLV6 layout gets only the flags for
            // versions after its MLFileVersion, up to the application's MLV6 version.
            if (oMLFile == null)
            {
                return;
            }

            // The MLV5 branch sets flags for every later version at once, because such a file
            // knows none of the MLV6 tags.
            if (oMLFile.IsMLV5Layout())
            {
                if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.PrintDetailSettings != null)
                {
                    oMLFile.DesignSettings.PrintDetailSettings.IsIgnoreSerializationMLV6Ver1 = true;
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.PrintOperationSettings != null)
                {
                    if (oMLFile.InputSettings.PrintOperationSettings.PrintSettings != null)
                    {
                        oMLFile.InputSettings.PrintOperationSettings.PrintSettings.IsIgnoreSerializationMLV6Ver1 = true;
                    }
                    if (oMLFile.InputSettings.PrintOperationSettings.InputOperationSettings != null)
                    {
                        oMLFile.InputSettings.PrintOperationSettings.InputOperationSettings.IsIgnoreSerializationMLV6Ver3 = true;
                    }
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.ExternalFileSettings != null)
                {
                    var oExternalFileSettings = oMLFile.InputSettings.ExternalFileSettings;
                    if (oExternalFileSettings.FixedFileSettings != null && oExternalFileSettings.FixedFileSettings.FixedFieldSettings != null)
                    {
                        oExternalFileSettings.FixedFileSettings.FixedFieldSettings.IsIgnoreSerializationMLV6Ver3 = true;
                    }
                    if (oExternalFileSettings.VariableFileSettings != null)
                    {
                        oExternalFileSettings.VariableFileSettings.IsIgnoreSerializationMLV6Ver3 = true;
                        if (oExternalFileSettings.VariableFileSettings.VariableFieldSettings != null)
                        {
                            oExternalFileSettings.VariableFileSettings.VariableFieldSettings.IsIgnoreSerializationMLV6Ver3 = true;
                        }
                    }
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.OdbcSettings != null)
                {
                    oMLFile.InputSettings.OdbcSettings.IsIgnoreSerializationMLV6Ver3 = true;
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.ExcelSettings != null)
                {
                    oMLFile.InputSettings.ExcelSettings.IsIgnoreSerializationMLV6Ver3 = true;
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.ErrorSettings != null)
                {
                    oMLFile.InputSettings.PrintOperationSettings.ErrorSettings.IsIgnoreSerializationMLV6Ver3 = true;
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.OtherSettings != null)
                {
                    oMLFile.InputSettings.PrintOperationSettings.OtherSettings.IsIgnoreSerializationMLV6Ver5 = true;
                }
                if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.PrintDetailSettings != null)
                {
                    oMLFile.DesignSettings.PrintDetailSettings.IsIgnoreSerializationMLV6Ver8 = true;
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.ErrorSettings != null)
                {
                    oMLFile.InputSettings.PrintOperationSettings.ErrorSettings.IsIgnoreSerializationMLV6Ver9 = true;
                }
                if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.FrontSettings != null && oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                {
                    // On the front side, RFID objects also get their Ver1 and Ver5 flags; the back
                    // side loop below sets only the object and printer-font flags.
                    foreach (DesignObject oObj in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                    {
                        oObj.IsIgnoreSerializationMLV6Ver8 = true;
                        if (oObj.ObjectType == EnumObjectType.Text)
                        {
                            Common.Design.Data.Text oText = oObj as Common.Design.Data.Text;
                            if (oText != null && oText.FontType == EnumFontType.Printer)
                            {
                                PrinterFontSettings oFontSettings = oText.FontTypeSettings as PrinterFontSettings;
                                if (oFontSettings != null)
                                {
                                    oFontSettings.IsIgnoreSerializationMLV6Ver1 = true;
                                }
                            }
                        }
                        else if (oObj.ObjectType == EnumObjectType.Rfid)
                        {
                            Rfid oRfid = oObj as Rfid;
                            if (oRfid != null)
                            {
                                oRfid.IsIgnoreSerializationMLV6Ver1 = true;
                                oRfid.IsIgnoreSerializationMLV6Ver5 = true;
                            }
                        }
                    }
                }
                if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.BackSettings != null && oMLFile.DesignSettings.BackSettings.DesignObjects != null)
                {
                    foreach (DesignObject oObj in oMLFile.DesignSettings.BackSettings.DesignObjects)
                    {
                        oObj.IsIgnoreSerializationMLV6Ver8 = true;
                        if (oObj.ObjectType == EnumObjectType.Text)
                        {
                            Common.Design.Data.Text oText = oObj as Common.Design.Data.Text;
                            if (oText != null && oText.FontType == EnumFontType.Printer)
                            {
                                PrinterFontSettings oFontSettings = oText.FontTypeSettings as PrinterFontSettings;
                                if (oFontSettings != null)
                                {
                                    oFontSettings.IsIgnoreSerializationMLV6Ver1 = true;
                                }
                            }
                        }
                    }
                }
                if (oMLFile.Variables != null)
                {
                    foreach (VariableItem oVariable in oMLFile.Variables)
                    {
                        if (oVariable != null)
                        {
                            oVariable.IsIgnoreSerializationMLV6Ver1 = true;
                            if (oVariable.SequenceSettings != null && oVariable.SequenceSettings.SequenceLayoutSettings != null)
                            {
                                oVariable.SequenceSettings.SequenceLayoutSettings.IsIgnoreSerializationMLV6Ver7 = true;
                            }
                            if (oVariable.DateTimeSettings != null)
                            {
                                oVariable.DateTimeSettings.IsIgnoreSerializationMLV6Ver7 = true;
                            }
                            if (oVariable.DateTimeSettings != null && oVariable.DateTimeSettings.PassTimeSettings != null)
                            {
                                oVariable.DateTimeSettings.PassTimeSettings.IsIgnoreSerializationMLV6Ver7 = true;
                            }
                        }
                    }
                }
                if (oMLFile.InputSettings != null && oMLFile.InputSettings.InputObjects != null)
                {
                    foreach (InputObject oInputObject in oMLFile.InputSettings.InputObjects.Where(o => o.InputObjectType == EnumInputObjectType.Button))
                    {
                        ((Button)oInputObject).IsIgnoreSerializationMLV6Ver5 = true;
                    }
                }
            }
            else if (oMLFile.IsMLV6Layout())
            {
                // Case N sets the flags named for version N+1, so a file at version N has every
                // later tag suppressed. Example: if ApplicationFileVersionMLV6 were 10, a file at
                // 6 would visit 6, 7, 8 and 9, setting the Ver7, Ver8 and Ver9 flags; 9 has no
                // case.
                for (int nVersion = oMLFile.MLFileVersion; nVersion < MLFile.ApplicationFileVersionMLV6; nVersion++)
                {
                    switch (nVersion)
                    {
                        case 2:
                            if (oMLFile.InputSettings != null)
                            {
                                if (oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.InputOperationSettings != null)
                                {
                                    oMLFile.InputSettings.PrintOperationSettings.InputOperationSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                }
                                if (oMLFile.InputSettings.ExternalFileSettings != null && oMLFile.InputSettings.ExternalFileSettings.FixedFileSettings != null && oMLFile.InputSettings.ExternalFileSettings.FixedFileSettings.FixedFieldSettings != null)
                                {
                                    oMLFile.InputSettings.ExternalFileSettings.FixedFileSettings.FixedFieldSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                }
                                if (oMLFile.InputSettings.ExternalFileSettings != null && oMLFile.InputSettings.ExternalFileSettings.VariableFileSettings != null)
                                {
                                    oMLFile.InputSettings.ExternalFileSettings.VariableFileSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                    if (oMLFile.InputSettings.ExternalFileSettings.VariableFileSettings.VariableFieldSettings != null)
                                    {
                                        oMLFile.InputSettings.ExternalFileSettings.VariableFileSettings.VariableFieldSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                    }
                                }
                                if (oMLFile.InputSettings.OdbcSettings != null)
                                {
                                    oMLFile.InputSettings.OdbcSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                }
                                if (oMLFile.InputSettings.ExcelSettings != null)
                                {
                                    oMLFile.InputSettings.ExcelSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                }
                                if (oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.ErrorSettings != null)
                                {
                                    oMLFile.InputSettings.PrintOperationSettings.ErrorSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                }
                            }
                            if (oMLFile.Variables != null)
                            {
                                foreach (VariableItem oVariable in oMLFile.Variables)
                                {
                                    if (oVariable != null && oVariable.Type == EnumVariableType.RFID)
                                    {
                                        RfidSettings oRfidSettings = oVariable.RfidSettings;
                                        if (oRfidSettings != null)
                                        {
                                            oRfidSettings.IsIgnoreSerializationMLV6Ver3 = true;
                                        }
                                    }
                                }
                            }
                            break;
                        case 4:
                            if (oMLFile.InputSettings != null && oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.OtherSettings != null)
                            {
                                oMLFile.InputSettings.PrintOperationSettings.OtherSettings.IsIgnoreSerializationMLV6Ver5 = true;
                            }
                            if (oMLFile.InputSettings != null && oMLFile.InputSettings.InputObjects != null)
                            {
                                foreach (InputObject oInputObject in oMLFile.InputSettings.InputObjects.Where(o => o.InputObjectType == EnumInputObjectType.Button))
                                {
                                    ((Button)oInputObject).IsIgnoreSerializationMLV6Ver5 = true;
                                }
                            }
                            if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.FrontSettings != null && oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                            {
                                foreach (DesignObject oObj in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                                {
                                    if (oObj.ObjectType == EnumObjectType.Rfid)
                                    {
                                        Rfid oRfid = oObj as Rfid;
                                        if (oRfid != null)
                                        {
                                            oRfid.IsIgnoreSerializationMLV6Ver5 = true;
                                        }
                                    }
                                }
                            }
                            break;
                        case 6:
                            if (oMLFile.Variables != null)
                            {
                                foreach (VariableItem oVariable in oMLFile.Variables)
                                {
                                    if (oVariable.SequenceSettings != null && oVariable.SequenceSettings.SequenceLayoutSettings != null)
                                    {
                                        oVariable.SequenceSettings.SequenceLayoutSettings.IsIgnoreSerializationMLV6Ver7 = true;
                                    }
                                    if (oVariable.DateTimeSettings != null)
                                    {
                                        oVariable.DateTimeSettings.IsIgnoreSerializationMLV6Ver7 = true;
                                    }
                                    if (oVariable.DateTimeSettings != null && oVariable.DateTimeSettings.PassTimeSettings != null)
                                    {
                                        oVariable.DateTimeSettings.PassTimeSettings.IsIgnoreSerializationMLV6Ver7 = true;
                                    }
                                }
                            }
                            break;
                        case 7:
                            if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.PrintDetailSettings != null)
                            {
                                oMLFile.DesignSettings.PrintDetailSettings.IsIgnoreSerializationMLV6Ver8 = true;
                            }
                            if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.FrontSettings != null && oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                            {
                                foreach (DesignObject oObj in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                                {
                                    oObj.IsIgnoreSerializationMLV6Ver8 = true;
                                }
                            }
                            if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.BackSettings != null && oMLFile.DesignSettings.BackSettings.DesignObjects != null)
                            {
                                foreach (DesignObject oObj in oMLFile.DesignSettings.BackSettings.DesignObjects)
                                {
                                    oObj.IsIgnoreSerializationMLV6Ver8 = true;
                                }
                            }
                            break;
                        case 8:
                            if (oMLFile.InputSettings != null && oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.ErrorSettings != null)
                            {
                                oMLFile.InputSettings.PrintOperationSettings.ErrorSettings.IsIgnoreSerializationMLV6Ver9 = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// レイアウトファイルに設定されたグローバル情報ファイルを読み込みます。
        /// </summary>
        /// <param name="oLayoutFile">レイアウト情報</param>
        /// <param name="sLayoutFilePath">レイアウトファイルのパス</param>
        /// <param name="sGlobalPath">出力、グローバル情報ファイルのパス</param>
        /// <returns>グローバル情報ファイル、読み込めなければヌル</returns>
        public static MLFile GetGlobalFile(MLFile oLayoutFile, string sLayoutFilePath, out string sGlobalPath)
        {
            // Resolves the global information file named in the layout against the layout's folder
            // and reads it directly with XmlCorrectingDeserializer. It skips the forced refresh
            // and version steps that LoadMLFile applies. A file whose FileType is not Global is
            // discarded. Any exception, including a failed open, yields null, while sGlobalPath
            // still holds the resolved path.
            MLFile oGlobalFile = null;
            sGlobalPath = string.Empty;

            // With no global file named, null is returned and sGlobalPath stays empty, which
            // callers can tell apart from a failed load by the path.
            if (!string.IsNullOrEmpty(oLayoutFile.DesignSettings.GlobalInformationFile))
            {
                sGlobalPath = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sLayoutFilePath), oLayoutFile.DesignSettings.GlobalInformationFile);
                try
                {
                    string sError;
                    using (FileStream oFileStream = OpenMLFile(sGlobalPath, EnumOpenMode.Refer, out sError))
                    {
                        XmlCorrectingDeserializer oSerializer = new XmlCorrectingDeserializer(typeof(MLFile));
                        oGlobalFile = oSerializer.Deserialize(oFileStream) as MLFile;
                        if (oGlobalFile.FileType != EnumFileType.Global)
                        {
                            oGlobalFile = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return oGlobalFile;
        }

        #endregion

        #region ファイルバージョン前方互換

        /// <summary>
        /// ファイルバージョン変更によるMLV5のDesignSettingsパラメータ初期化
        /// </summary>
        public static void ExecuteDesignSettingsCompatible(ref MLFile oMLFile)
        {
            // Applied when an MLV5-created file moves to MLV6. Sensor type command sending is
            // turned off, then trailing-space removal is turned off on every front RFID object. A
            // null FrontSettings ends the method after the first change.
            if (oMLFile == null)
            {
                return;
            }
            if (oMLFile.DesignSettings == null)
            {
                return;
            }
            if (oMLFile.DesignSettings.PrintDetailSettings == null)
            {
                return;
            }
            oMLFile.DesignSettings.PrintDetailSettings.IsSendSensorTypeCommand = false;
            if (oMLFile.DesignSettings.FrontSettings == null)
            {
                return;
            }

            if (oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
            {
                foreach (var item in oMLFile.DesignSettings.FrontSettings.DesignObjects)
                {
                    if (item.ObjectType == EnumObjectType.Rfid)
                    {
                        Rfid oObj = item as Rfid;
                        if (oObj != null)
                        {
                            oObj.IsRemoveTrailingSpaces = false;
                        }
                    }
                }
            }
        }
        #endregion
        
        #region バージョン変更時に行う前方互換処理

        /// <summary>
        /// ファイルバージョン変更によるMLV5のOtherSettingsパラメータ初期化
        /// </summary>
        public static void ExecuteIsExcelDialogSettingsCompatible(ref MLFile oMLFile)
        {
            // Public form of the IsExcelDialog reset, called from ChangeFileVersion when an
            // MLV5-created file moves to MLV6.
            if (oMLFile == null)
            {
                return;
            }
            if (oMLFile.InputSettings == null)
            {
                return;
            }
            if (oMLFile.InputSettings.PrintOperationSettings == null)
            {
                return;
            }
            if (oMLFile.InputSettings.PrintOperationSettings.OtherSettings == null)
            {
                return;
            }
            oMLFile.InputSettings.PrintOperationSettings.OtherSettings.IsExcelDialog = false;
        }

        /// <summary>
        /// ファイルバージョン変更によるMLV5のVariableSettingsパラメータ初期化
        /// </summary>
        public static void ExecuteVariableSettingsForwardCompatible(ref MLFile oMLFile)
        {
            // Delegates to ExecuteSequenceVariableForwardCompatible, which copies the int sequence
            // range fields into their expansion fields.
            ExecuteSequenceVariableForwardCompatible(ref oMLFile);
        }

        /// <summary>
        /// 用紙送りＶの前方互換
        /// </summary>
        public static void ExecutePaperFeedVForwardCompatible(ref MLFile oMLFile)
        {
            // Delegates to ExecutePaperFeedVCompatible, which sets a default for a negative
            // vertical feed and the alignment flag for backward sheets.
            ExecutePaperFeedVCompatible(ref oMLFile);
        }
        #endregion

        #region Const

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 一時ファイルの拡張子
            /// </summary>
            public const string TempExt = "$$";
        }

        /// <summary>
        /// 変換コマンドの定数
        /// </summary>
        public class ConstMLConvertCommand
        {
            public const string Log = "LOG";
            public const string FilenameCheck = "OUT";
        }

        #endregion

        #region SerializationBinder

        /// <summary>
        /// 共通ソースを含むアセンブリ間で型を読み替えるバインダーです。
        /// </summary>
        public sealed class CommonSourceAssemblySerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Maps type names recorded by assemblies that share this source onto the running
            /// assembly, so data written by one can bind to types in another. The assembly name and
            /// any assembly names embedded in the type name, as in generic arguments, are
            /// rewritten. The two are then joined with a comma and a space and resolved with
            /// Type.GetType, which returns null for a name it cannot find.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Assembly oCurrentAssembly = Assembly.GetExecutingAssembly();
                string sAssemblyName = GetBindingAssemblyName(assemblyName, oCurrentAssembly);
                string sTypeName = GetBindingTypeName(typeName, oCurrentAssembly);

                StringBuilder oBuilder = new StringBuilder();
                oBuilder.Append(sTypeName);
                oBuilder.Append(Const.TypeNamePrefix);
                oBuilder.Append(sAssemblyName);
                return Type.GetType(oBuilder.ToString());
            }

            /// <summary>
            /// 共通ソースのアセンブリ名であれば現在のアセンブリ名に読み替えます。
            /// </summary>
            private string GetBindingAssemblyName(string sOldAssemblyName, Assembly oCurrentAssembly)
            {
                string sAssemblyName = sOldAssemblyName;
                string[] sNames = new string[] { Const.CommonSourceAssemblyNames.AuthenticationFileGenerator,
                                                 Const.CommonSourceAssemblyNames.MLCommon,
                                                 Const.CommonSourceAssemblyNames.MLComponent,
                                                 Const.CommonSourceAssemblyNames.MLPreviewComponent,
                                                 Const.CommonSourceAssemblyNames.MLWebComponent,
                                                 Const.CommonSourceAssemblyNames.MLWatch,
                                                 Const.CommonSourceAssemblyNames.MLWatchUILibrary };
                // This is a substring test: any assembly name containing one of the listed names,
                // with or without version details, is replaced by the running assembly's full
                // name.
                if (sNames.Any(sName => sAssemblyName.Contains(sName)))
                {
                    sAssemblyName = oCurrentAssembly.FullName;
                }
                return sAssemblyName;
            }

            /// <summary>
            /// 型名に含まれる共通ソースのアセンブリ名を現在のアセンブリ名に読み替えます。
            /// </summary>
            private string GetBindingTypeName(string sOldTypeName, Assembly oCurrentAssembly)
            {
                string sTypeName = sOldTypeName;
                // Embedded names appear as ", Name, Version" inside the type name, so the search
                // text includes the comma before and the version marker after. Example: a generic
                // argument "Foo, MLCommon, Version=..." becomes "Foo, CurrentName, Version=...",
                // where CurrentName is the running assembly's short name.
                string sNewName = Const.TypeNamePrefix + oCurrentAssembly.GetName().Name + Const.TypeNameSuffix;
                string[] sNames = new string[] { Const.CommonSourceAssemblyNames.AuthenticationFileGenerator,
                                                 Const.CommonSourceAssemblyNames.MLCommon,
                                                 Const.CommonSourceAssemblyNames.MLComponent,
                                                 Const.CommonSourceAssemblyNames.MLPreviewComponent,
                                                 Const.CommonSourceAssemblyNames.MLWatch,
                                                 Const.CommonSourceAssemblyNames.MLWatchUILibrary,
                                                 Const.CommonSourceAssemblyNames.MLWebComponent };
                foreach (string sName in sNames)
                {
                    string sOldName = Const.TypeNamePrefix + sName + Const.TypeNameSuffix;
                    if (sTypeName.Contains(sOldName))
                    {
                        // Replace changes every occurrence of the first listed name found, and the
                        // method returns at once, so other listed names in the same type name stay
                        // as they were.
                        return sTypeName.Replace(sOldName, sNewName);
                    }
                }
                return sTypeName;
            }

            /// <summary>
            /// 定数
            /// </summary>
            public static class Const
            {
                public const int CommonSourceAssemblyCount = 7;
                /// <summary>
                /// This is the separator between type and assembly in an assembly-qualified name,
                /// and also the prefix when searching for embedded names.
                /// </summary>
                public const string TypeNamePrefix = ", ";
                public const string TypeNameSuffix = ", Version";

                public static class CommonSourceAssemblyNames
                {
                    public const string AuthenticationFileGenerator = "AuthenticationFileGenerator";
                    public const string MLCommon = "MLCommon";
                    public const string MLComponent = "MLComponent";
                    public const string MLPreviewComponent = "MLPreviewComponent";
                    public const string MLWatch = "MLWatch";
                    public const string MLWatchUILibrary = "MLWatchUILibrary";
                    public const string MLWebComponent = "MLWebComponent";
                }
            }
        }

        #endregion
    }
}
