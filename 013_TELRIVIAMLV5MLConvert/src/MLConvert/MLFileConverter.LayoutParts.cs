/*
 * Converts one V4 layout (LayoutMainData) into a new MLFile, and also turns archived V4 input data
 * and preset CSV files into their new formats. ConvertLayout first sets instance state (file type,
 * paths, current data, cleared warnings) and then runs fixed steps: graphics, check tables,
 * tables, variables, design settings, input settings and design parameters, logging warnings as it
 * goes. ConvertGraphics fills a number-to-name map for local or global graphics, depending on
 * m_eConvertFileType, and ConvertGraphicName later reads from those maps. ConvertCheckTables
 * appends to the shared m_oGlobalCheckInfos list. The preset helpers parse CSV header cells shaped
 * like "SI[0002]name" into field positions and flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.MLConvert.App;
using TELRIVIA.MLV5.MLConvert.App.Data;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;

using Telrivia.MultiLabelist.LayoutFile;
using Telrivia.MultiLabelist.PrinterFile;

using Data = TELRIVIA.MLV5.Common.Preset.Data;
using Preset = TELRIVIA.MLV5.Common.Preset;
using Library = TELRIVIA.MLV5.Common.Design.Library;
using LibFile = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// MLファイル変換クラス
    /// </summary>
    public partial class MLFileConverter
    {
        #region private メソッド(ラベル変換)

        /// <summary>
        /// ラベル変換
        /// </summary>
        /// <param name="sConvertOldPath">変換元ファイルパス</param>
        /// <param name="sConvertNewPath">変換先ディレクトリパス</param> 
        /// <param name="oFileData">レイアウトデータ</param>
        /// <param name="sV4GlobalFilePath">V4入力情報(グローバル)パス</param>
        /// <param name="sV5GlobalFilePath">V5入力情報(グローバル)パス</param>
        /// <param name="oGlobalFile">V5入力情報(グローバル)</param>
        /// <returns>変換先ファイル</returns>
        private MLFile ConvertLayout
        (
            string sConvertOldPath,
            string sConvertNewPath,
            LayoutMainData oFileData,
            string sV4GlobalFilePath,
            string sV5GlobalFilePath,
            MLFile oGlobalFile
        )
        {
            // Only layouts whose data type is Layout and whose sheet purpose is Normal are
            // converted. For anything else the error header is set with the V4 file-type context
            // before throwing, so the error message names the kind of file.
            if (oFileData.DataType != LayoutDataTypes.Layout || oFileData.LayoutMain.SheetPurpose != SheetPurposes.Normal)
            {
                SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.MLV4FileType, EnumFileType.Layout);
                throw new MLConverterErrorException("MLConverterErrorException.InvalidLayoutType");
            }
            // These fields are set before any conversion step runs. ConvertGraphics reads
            // m_eConvertFileType to pick which name map to fill, and ConvertCheckTables copies the
            // two paths into its global check records. Clearing the warnings keeps messages from a
            // file converted earlier out of this run.
            this.m_eConvertFileType = EnumConvertFileType.Layout;
            this.m_sConvertOldPath = sConvertOldPath;
            this.m_sConvertNewPath = sConvertNewPath;
            this.m_oCurrentLayoutMainData = oFileData;
            this.m_oWarningMessageInfos.Clear();

            //レイアウトファイルオブジェクト作成
            MLFile oMLFile = new MLFile(EnumFileType.Layout);
            this.m_oLayoutFile = oMLFile;
            // The new file's default printer is taken from the driver name in the V4 print
            // settings.
            oMLFile.DefaultPrinter = oFileData.LayoutPrintMain.PrinterDriverName;

            //グラフィック情報変換
            this.ConvertGraphics(oMLFile, oFileData);

            // EUDC data produces only one warning here, however many entries exist.
            if(oFileData.EudcMain.EudcDatas.Count > 0)
            {
                this.OutputWarningLog(GetString("W_EudcDatas.log"));
            }

            // Memory card use counts if the layout or the print settings enable it, or if any
            // single graphic does. The loop stops at the first such graphic, and at most one
            // warning is logged.
            bool hasMemoryCardSetting = false;
            if(oFileData.LayoutMain.MemoryCardUse || oFileData.LayoutPrintMain.MemoryCardUse)
            {
                hasMemoryCardSetting = true;
            }
            else
            {
                foreach(GraphicObject oGraphic in oFileData.GraphicMain.GraphicDatas)
                {
                    if(oGraphic.MemoryCardUse)
                    {
                        hasMemoryCardSetting = true;
                        break;
                    }
                }
            }
            if(hasMemoryCardSetting)
            {
                this.OutputWarningLog(GetString("W_MemoryCardUse.log"));
            }
            
            //パレット情報取得
            this.ConvertCheckTables(oMLFile, oFileData);
            this.ConvertTables(oMLFile, oFileData);
            this.ConvertVariables(oMLFile, oFileData, true);
            this.ConvertDesignSettings(oMLFile, oFileData);

            //入力情報
            this.ConvertInputSettings(oMLFile, oFileData, sV4GlobalFilePath);
            // LastVariableNumber is set only when at least one variable exists, because Max throws
            // on an empty sequence. Example: variable numbers 3, 7 and 5 give 7.
            var enumNumbers = oMLFile.Variables.Select(oItem => oItem.Number.Number);
            if(enumNumbers.Count() > 0)
            {
                oMLFile.LastVariableNumber = oMLFile.Variables.Select(oItem => oItem.Number.Number).Max();
            }
            // The global file may be null. In that case null is passed as the global variable
            // list, and only the layout's own variables and the V5 global path are used.
            this.CheckInputObjects(oMLFile, oGlobalFile);
            oMLFile.InputSettings.InputObjects.UpdateVariableSetting(oMLFile.Variables, sV5GlobalFilePath, oGlobalFile != null ? oGlobalFile.Variables : null);
            
            //ボタンP表示時のInputWidthを設定
            List<Input> listInputItem = oMLFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
            if(listInputItem != null || listInputItem.Count > 0)
            {
                foreach (Input oInput in listInputItem)
                {
                    // Each input that shows a popup button is widened by 16 to make room for the
                    // button. Example: a width of 100 becomes 116.
                    if (oInput.IsShownPopupButton(false))
                    {
                        oInput.InputWidth = oInput.InputWidth + 16;
                    }
                }
            }
            
            //デザインへのパラメータ変換
            bool bDisuseDoubleSided = false;
            // Double-sided printing is marked as not used only when the layout is one of exactly
            // two related layouts and the printer object supports double-sided printing. The flag
            // goes into ConvertLayoutParameter.
            if (oFileData.LayoutMain.IsRelatedLayout && oFileData.LayoutMain.RelatedLayoutCount == 2)
            {
                if (this.m_oPrinterObject.DoubleSidedAvailable)
                {
                    bDisuseDoubleSided = true;
                }
            }

            // listComment starts as null and is filled through the ref argument. Each string it
            // returns is written to the warning log below.
            List<string> listComment = null;
            // The design parameters are converted using the printer's dots-per-mm value, its
            // printer info and font list, and the file's input settings and variables. GetString
            // is passed as the message lookup.
            Library.ConvertLayoutParameter
                (
                    oMLFile.DesignSettings,
                    this.m_oPrinter.PrinterInfo.Device.Dpm,
                    bDisuseDoubleSided,
                    this.m_oPrinter.PrinterInfo,
                    TELRIVIA.MLV5.MLConvert.Manager.Printer.Fonts,
                    oMLFile.InputSettings,
                    false,
                    false,
                    MLFileConverter.GetString,
                    oMLFile.Variables,
                    true,
                    oMLFile,
                    ref listComment
                );

            foreach (string sComment in listComment)
            {
                this.OutputWarningLog(sComment);
            }

            // When the front design has objects outside the label, the outside palette is shown at
            // the bottom of the front display.
            if (oMLFile.DesignSettings.FrontSettings.DesignObjects.HasOutsideObject)
            {
                oMLFile.DesignSettings.FrontDisplaySettings.ItemSettings.OutsidePalleteVisibility = EnumOutsidePaletteVisibility.VisibleAtBottomSide;
            }

            // The back side gets the same outside-palette setting only when the device prints both
            // sides, there are two related layouts, the second layout has objects, and the back
            // design has outside objects.
            if (this.m_oPrinter.PrinterInfo.Device.BothSide && oFileData.LayoutMain.RelatedLayoutCount == 2)
            {
                if (oFileData.LayoutMain.LayoutObjects[1].Count > 0 && oMLFile.DesignSettings.BackSettings.DesignObjects.HasOutsideObject)
                {
                    oMLFile.DesignSettings.BackDisplaySettings.ItemSettings.OutsidePalleteVisibility = EnumOutsidePaletteVisibility.VisibleAtBottomSide;
                }
            }

            //更新履歴
            oMLFile.FileInfoSettings.UserName = this.m_oOption.Basic.Creator;
            // The path type defaults to relative and becomes absolute only when the V4 data says
            // absolute.
            oMLFile.FileInfoSettings.PathType = EnumPathType.Relative;
            if (oFileData.PathType == PathTypes.Absolute)
            {
                oMLFile.FileInfoSettings.PathType = EnumPathType.Absolute;
            }
            // The history item is built from FileInfoSettings, so it is created after the user
            // name and path type have been set.
            UpdateHistoryItem oUpdateHistoryItem = this.CreateUpdateHistoryItem(oMLFile.FileInfoSettings);
            oMLFile.SetUpdateHistory(oUpdateHistoryItem);

            // ODBC settings are output after the file is fully built, just before it is returned.
            this.OutputOdbcSettings();
            return oMLFile;
        }
        #endregion // private メソッド(ラベル変換)

        #region 入力情報変換

        /// <summary>
        /// 内部ファイル変換(入力情報)
        /// </summary>
        /// <param name="sConvertOldPath">変換元ファイルパス</param>
        /// <param name="sConvertNewPath">変換先ディレクトリパス</param>
        /// <param name="oInputObjects">入力情報一覧</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>結果</returns>
        private EnumConvertInternalFileResult ConvertInternalFile
        (
            string sConvertOldPath,
            string sConvertNewPath,
            IList<Telrivia.MultiLabelist.LayoutFile.InputObject> oInputObjects,
            out string sError
        )
        {
            // sError ends up holding the CreateFolder error text, the extractor's output text, or
            // the caught exception message, depending on where the process stopped.
            sError = string.Empty;

            string sTempFolderPath = string.Empty;
            string sTempFolderPath2 = string.Empty;
            string sCurDir = string.Empty;
            bool bError = false;

            try
            {
                //作業フォルダ作成
                LibFile.CreateTempFolder(System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("SystemDrive") + System.IO.Path.DirectorySeparatorChar), out sTempFolderPath);
                if (LibFile.CreateFolder(sTempFolderPath, out sError) == false)
                {
                    return EnumConvertInternalFileResult.E_Open;
                }

                //作業フォルダ作成2
                sTempFolderPath2 = LibFile.GetNewTempFolder();
                if (LibFile.CreateFolder(sTempFolderPath2, out sError) == false)
                {
                    return EnumConvertInternalFileResult.E_Open;
                }

                //作業フォルダ変更(ML_Convert4)
                sCurDir = System.Environment.CurrentDirectory;
                System.Environment.CurrentDirectory = sTempFolderPath;

                //解凍処理実行
                string sUnlhaPara =
                    @"x -ngm1 -o2 -h1 -r2 -jf0 -jso1 -jts256 " +
                    string.Format("\"{0}\"", sConvertOldPath) +
                    " " +
                    string.Format("\"{0}\\\"", sTempFolderPath);

                // The 1024-character buffer receives the extractor's output text. A nonzero result
                // turns that text, with CR and LF removed, into sError and returns E_Open.
                StringBuilder oSb = new StringBuilder(1024);
                int nResult = Unlha(IntPtr.Zero, sUnlhaPara, oSb, oSb.Capacity);

                //作業フォルダ(ML_Convert4)復元
                System.Environment.CurrentDirectory = sCurDir;

                if (nResult != 0)
                {
                    sError = oSb.ToString();
                    sError = sError.Replace("\r", string.Empty);
                    sError = sError.Replace("\n", string.Empty);
                    return EnumConvertInternalFileResult.E_Open;
                }

                // 変換「入力情報」
                string sFileNameOnly = System.IO.Path.GetFileNameWithoutExtension(sConvertOldPath);
                this.CreateInternalFile(sTempFolderPath, sTempFolderPath2, sFileNameOnly, oInputObjects);
                // bError is set only after the internal file has been created. So an exception
                // thrown while zipping yields E_Save, while an earlier exception yields E_Convert.
                bError = true;

                //ZIP圧縮
                LibZip.CreateZip(sConvertNewPath, sTempFolderPath2, false);

                return EnumConvertInternalFileResult.OK;
            }
            catch (Exception ex)
            {
                // The exception goes to the manager's handler only if that manager exists. In
                // every case the message is stored in sError and the exception header is cleared.
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
                }

                sError = GetMLConvertExceptionMessage(ex);
                ClearMLConvertExceptionHeader();
            }
            finally
            {
                // This runs on every return path. It restores the directory and deletes whichever
                // work folders were assigned paths.
                if (string.IsNullOrEmpty(sCurDir) == false)
                {
                    System.Environment.CurrentDirectory = sCurDir;
                }
                if (string.IsNullOrEmpty(sTempFolderPath) == false)
                {
                    LibFile.DeleteFolder(sTempFolderPath);
                }
                if (string.IsNullOrEmpty(sTempFolderPath2) == false)
                {
                    LibFile.DeleteFolder(sTempFolderPath2);
                }
            }

            if (bError)
            {
                return EnumConvertInternalFileResult.E_Save;
            }
            // Reaching here means an exception was caught before the internal file was created.
            return EnumConvertInternalFileResult.E_Convert;
        }

        #endregion // 入力情報変換

        #region プリセットファイル変換

        /// <summary>
        /// プリセットファイル変換
        /// </summary>
        /// <param name="sLayoutPath">レイアウトファイルパス</param>
        /// <param name="sConvertOldPath">変換元ファイルパス</param>
        /// <param name="sConvertNewPath">変換先ディレクトリパス</param>
        /// <param name="oFileType">変換先ファイル種別</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>結果</returns>
        private EnumConvertPresetFileResult ConvertPresetFile
        (
            string sLayoutPath,
            string sConvertOldPath,
            string sConvertNewPath,
            EnumFileType oFileType,
            out string sError
        )
        {
            sError = string.Empty;

            bool bError = false;

            PresetFileResource oPresetFileResource = null;
            Preset.Data.FieldSettings oNewFieldSettings = null;
            Preset.Data.FieldSettings oOldFieldSettings = null;
            FileStream oPresetSettingsStream = null;
            PresetSettings oPresetSettings = null;

            try
            {
                //EntryMaster.xmlへ情報を記録
                bool bPresetSettingsCreateNew = PresetSettings.IsCreateNew;
                oPresetSettingsStream = PresetSettings.GetFileStream();
                if (bPresetSettingsCreateNew)
                {
                    oPresetSettings = new PresetSettings();
                }
                else
                {
                    oPresetSettings = PresetSettings.Load(oPresetSettingsStream);
                }
                EnumResult eResult = EnumResult.Cancel;
                // Layout targets are registered with AddLayout and every other file type with
                // AddSort. The settings are then saved back through the same stream.
                if (oFileType == EnumFileType.Layout)
                {
                    eResult = oPresetSettings.AddLayout(sLayoutPath, false);
                }
                else
                {
                    eResult = oPresetSettings.AddSort(sLayoutPath, false);
                }
                oPresetSettings.Save(oPresetSettingsStream);

                //データファイル読み込み
                using (CustomStreamReader sr = new CustomStreamReader(sConvertOldPath, Encoding.GetEncoding("shift_jis")))
                {
                    int nRow = 0;
                    sr.DelimiteredCharacter = ',';
                    sr.QuotedCharacter = '"';
                    sr.HasFieldsEnclosedInQuotes = true;
                    sr.TrimWhiteSpace = false;
                    sr.IsUseCrCodeNewLineOnReadFields = false;
                    MLEncoding oEncoding = new MLEncoding("shift_jis");

                    while (sr.EndOfData == false)
                    {
                        // CSVの読み込み
                        string[] arrayFileData = sr.ReadFields();
                        // The first row is the header. New field settings come from all current V5
                        // input items, the header is mapped onto a copy of them to give the old
                        // column positions, and the new settings are updated from that mapping
                        // before the preset data file for the layout path is opened.
                        if (nRow == 0)
                        {
                            ArrayOfInputObject inputObjects = this.GetCurrentMLV5InputObjects();
                            var oEnableSearchKeyInputItems = inputObjects.GetInputItems(EnumGetInputItemsMask.All);
                            oNewFieldSettings = Preset.Data.FieldSettings.Create(oEnableSearchKeyInputItems);
                            oOldFieldSettings = this.CreateOldFieldSettings(arrayFileData, oNewFieldSettings);
                            oNewFieldSettings.Update(oOldFieldSettings);

                            oPresetFileResource = new PresetFileResource(sLayoutPath, oFileType);
                            oPresetFileResource.OpenDataFile();
                            oPresetFileResource.FieldSettings = oNewFieldSettings;
                            oPresetFileResource.PresetRecords = new ArrayOfPresetRecord();
                            nRow++;
                        }
                        else
                        {
                            // Each later row becomes a record marked Updated. Its values are read
                            // from the old column positions and placed according to the new field
                            // settings.
                            Preset.Data.PresetRecord oPresetRecord = Preset.Data.PresetRecord.Create(arrayFileData, oOldFieldSettings, oNewFieldSettings, oEncoding, EnumPresetRecordStatus.Updated);
                            oPresetFileResource.PresetRecords.Add(oPresetRecord);
                            oPresetRecord = null;
                            nRow++;
                            // nRow also counts the header, so nRow - 1 is the number of records.
                            // Example: if MaxRecordCount were 1000, record 1001 makes nRow 1002,
                            // and 1001 > 1000 throws the over-limit message.
                            if ((nRow - 1) > Preset.Data.PresetRecordBase.MaxRecordCount)
                            {
                                //「エントリ可能行数の上限を超えています。」例外
                                string error = Preset.StringResource.MessageBoxText.GetOutOfRangeEntryRecordCount(Preset.Data.PresetRecordBase.MaxRecordCount);
                                throw new Exception(error);
                            }
                        }
                    }

                    // Any save failure is rethrown as the load-failed message with an empty detail
                    // and the trailing CR/LF trimmed. That text then reaches sError through the
                    // outer catch.
                    try
                    {
                        oPresetFileResource.SaveDataFile();
                    }
                    catch
                    {
                        //「データファイルの読み込みに失敗しました。(ファイル名：%1　詳細：%2 )」例外
                        throw new Exception(Preset.StringResource.MessageBoxText.GetLoadPresetDataFailed(sConvertOldPath, string.Empty).TrimEnd(new char[] { '\r', '\n' }));
                    }

                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }

                return EnumConvertPresetFileResult.OK;
            }
            catch (Exception ex)
            {
                // Same handling as the internal-file conversion: an optional manager handler, then
                // the message into sError and the header cleared.
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
                }

                sError = GetMLConvertExceptionMessage(ex);
                ClearMLConvertExceptionHeader();
            }
            finally
            {
                // The settings stream and the preset resource are disposed here, whether the
                // conversion succeeded or failed.
                if (oPresetSettings != null)
                {
                    oPresetSettings = null;
                }
                if(oPresetSettingsStream != null)
                {
                    oPresetSettingsStream.Dispose();
                    oPresetSettingsStream = null;
                }
                if (oPresetFileResource != null)
                {
                    oPresetFileResource.Dispose();
                    oPresetFileResource = null;
                }
                oNewFieldSettings = null;
                oOldFieldSettings = null;
            }

            if (bError)
            {
                return EnumConvertPresetFileResult.E_Save;
            }
            // Reaching here means an exception was caught, and sError holds its message.
            return EnumConvertPresetFileResult.E_Convert;
        }

        /// <summary>
        /// FieldSettingsを作成
        /// </summary>
        /// <param name="sArrayFileData">CSVデータ一覧</param>
        /// <param name="oNewFieldSettings">FieldSettings</param>
        /// <returns>FieldSettings</returns>
        private Preset.Data.FieldSettings CreateOldFieldSettings(string[] sArrayFileData, Preset.Data.FieldSettings oNewFieldSettings)
        {
            // Column indexes and flags are written onto the field informations of the clone
            // returned by Clone. The caller then passes that clone to Update on the new settings.
            Preset.Data.FieldSettings oOldFieldSettings = (Preset.Data.FieldSettings)oNewFieldSettings.Clone();
            foreach (Preset.Data.FieldInformation oFieldSettings in oOldFieldSettings.FieldInformations)
            {
                string sID = oFieldSettings.ObjectID;
                string sFieldType = oFieldSettings.FieldType.ToString();
                string sName = oFieldSettings.Name;
                // For each field, the header cells are scanned left to right and the first match
                // wins. A cell matches when both its converted ID and its name equal the field's,
                // or when it has no bracket number and its name equals the field type name.
                // Example: "E[]Cut" has an empty number and the name CutQuantity, so it matches
                // the CutQuantity field as an editable, non-key column. Fields with no matching
                // cell keep their cloned values.
                for (int i = 0; i <= sArrayFileData.GetUpperBound(0); i++)
                {
                    ReferenceLocationTypes eReferenceLocation = HasGlovalValue(sArrayFileData[i]);
                    string sNo = GetValuesNo(sArrayFileData[i]);
                    string sConvertID = this.ConvertInputItemObjectID(eReferenceLocation, sNo);
                    string sValueName = GetValuesName(sArrayFileData[i]);
                    if ((sID == sConvertID && sName == sValueName) || (sNo == string.Empty && sFieldType == sValueName))
                    {
                        oFieldSettings.FieldIndex = i;
                        oFieldSettings.IsSearchKey = HasSearchKey(sArrayFileData[i]);
                        oFieldSettings.IsEditable = HasEditable(sArrayFileData[i]);
                        break;
                    }
                }
            }
            return oOldFieldSettings;
        }

        /// <summary>
        /// 名称を取得
        /// </summary>
        /// <param name="sData">ラベル取込ファイル "SI[0002]部品文字"</param>
        /// <returns>"部品文字"</returns>
        private static string GetValuesName(string sData)
        {
            string sResult = string.Empty;

            // The name is everything after the first "]", and an empty string when there is no
            // "]". Example: "SI[0002]部品文字" gives "部品文字". The exact name "Cut" is replaced by the
            // CutQuantity field type name so that it can match a field type.
            int nIndex = sData.IndexOf("]");
            if (0 <= nIndex)
            {
                sResult = sData.Substring(nIndex + 1);
                if (sResult == "Cut")
                {
                    sResult = EnumFieldType.CutQuantity.ToString();
                }
            }

            return sResult;
        }

        /// <summary>
        /// NO番号を取得
        /// </summary>
        /// <param name="sData">ラベル取込ファイル "SI[0002]部品文字"</param>
        /// <returns>"0002"</returns>
        private static string GetValuesNo(string sData)
        {
            string sResult = string.Empty;

            // The number is the text between the first "[" and the next "]", and an empty string
            // when there is no "[". Example: "SI[0002]部品文字" gives "0002". A "[" with no "]" after
            // it makes Substring throw.
            int nIndex = sData.IndexOf("[");
            if (0 <= nIndex)
            {
                int nLastIndex = sData.Substring(nIndex + 1).IndexOf("]");
                sResult = sData.Substring(nIndex + 1, nLastIndex);
            }

            return sResult;
        }

        /// <summary>
        /// グローバル情報が存在するか
        /// </summary>
        /// <param name="sData">ラベル取込ファイル "SI[0002]部品文字"</param>
        /// <returns>存在したらtrue</returns>
        private static ReferenceLocationTypes HasGlovalValue(string sData)
        {
            var eResult = ReferenceLocationTypes.Local;

            // Only the prefix before the first "[" is checked, case-sensitively, for "G". Example:
            // "SI[0002]…" is Local and "GS[0002]…" is Global. A cell with no "[" is Local.
            int nValueNoIndex = sData.IndexOf("[");
            if (0 <= nValueNoIndex)
            {
                eResult = sData.Substring(0, nValueNoIndex).Contains("G") ?
                    ReferenceLocationTypes.Global : ReferenceLocationTypes.Local;
            }

            return eResult;
        }

        /// <summary>
        /// 検索キー対象か
        /// </summary>
        /// <param name="sData">ラベル取込ファイル "SI[0002]部品文字"</param>
        /// <returns>検索キー対象ならtrue</returns>
        private static bool HasSearchKey(string sData)
        {
            bool bResult = false;

            // The prefix before the first "[" is checked, case-sensitively, for "S". Example:
            // "SI[0002]…" is a search key and "E[0002]…" is not. A cell with no "[" gives false.
            int nValueNoIndex = sData.IndexOf("[");
            if (0 <= nValueNoIndex)
            {
                bResult = sData.Substring(0, nValueNoIndex).Contains("S") ? true : false;
            }

            return bResult;
        }

        /// <summary>
        /// 編集対象か
        /// </summary>
        /// <param name="sData">ラベル取込ファイル "SI[0002]部品文字"</param>
        /// <returns>編集対象ならtrue</returns>
        private static bool HasEditable(string sData)
        {
            bool bResult = false;
            // The prefix before the first "[" is checked, case-sensitively, for "E". Example:
            // "SE[0002]…" is editable and "SI[0002]…" is not. A cell with no "[" gives false.
            int nValueNoIndex = sData.IndexOf("[");
            if (0 <= nValueNoIndex)
            {
                bResult = sData.Substring(0, nValueNoIndex).Contains("E") ? true : false;
            }

            return bResult;
        }

        #endregion // プリセットファイル変換

        #region グラフィック情報変換

        /// <summary>
        /// グラフィック情報変換
        /// </summary>
        /// <param name="oMLFile">変換先ファイル</param>
        /// <param name="oFileData">ファイルデータ</param>
        private void ConvertGraphics(MLFile oMLFile, LayoutMainData oFileData)
        {
            // The sorted list maps each V4 graphic number to its unique new name. The names list
            // tracks the names already used in this file.
            SortedList<string, string> oGraphicNameInfos = new SortedList<string, string>();
            List<string> names = new List<string>();

            foreach (GraphicObject oGraphicObject in oFileData.GraphicMain.GraphicDatas)
            {
                try
                {
                    int nPixelWidth = 0;
                    int nPixelHeight = 0;
                    byte[] oGraphicData = null;
                    // A bitmap that fails to convert does not stop the conversion. The graphic is
                    // kept with zero size and no data, and a warning naming it is logged.
                    try
                    {
                        ConvertBimap(oGraphicObject.BitmapData.Bitmap, EnumImageCompensation.SimpleBinarization, out nPixelWidth, out nPixelHeight, out oGraphicData);
                    }
                    catch
                    {
                        nPixelWidth = 0;
                        nPixelHeight = 0;
                        oGraphicData = null;
                        this.OutputWarningLog(string.Format(GetString("W_GraphicData.log"), oGraphicObject.Name));
                    }
                    // int.Parse throws on a number that is not numeric. The outer catch then sets
                    // the graphics error header and rethrows.
                    Graphic oGraphic = new Graphic()
                    {
                        Number = int.Parse(oGraphicObject.No),
                        PixelWidth = nPixelWidth,
                        PixelHeight = nPixelHeight,
                        GraphicData = oGraphicData,
                    };
                    string sNewName = oGraphicObject.Name;
                    // A repeated name is replaced by GetPasteName with a limit of 128. If no name
                    // can be produced, conversion stops with an error.
                    if (names.Contains(sNewName))
                    {
                        if (LibString.GetPasteName(names, sNewName, 128, out sNewName) == false)
                        {
                            throw new MLConverterErrorException("MLConverterErrorException.ConvertGraphics");
                        }
                    }
                    oGraphic.Name = sNewName;
                    names.Add(sNewName);
                    // SortedList.Add throws when two graphics share the same number, so that also
                    // stops the conversion through the outer catch.
                    oGraphicNameInfos.Add(oGraphicObject.No, sNewName);
                    oMLFile.Graphics.Add(oGraphic);
                }
                catch
                {
                    this.SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.Graphics, oGraphicObject);
                    throw;
                }
            }

            //名称情報にコピー
            if (this.m_eConvertFileType == EnumConvertFileType.Layout)
            {
                //レイアウトファイル(ローカル)
                this.m_oLocalGraphicNameInfos = oGraphicNameInfos;
            }
            else if (this.m_eConvertFileType == EnumConvertFileType.Global)
            {
                //グローバルファイル
                this.m_oGlobalGraphicNameInfos = oGraphicNameInfos;
            }
        }

        /// <summary>
        /// グローバルのグラフィック情報取得
        /// </summary>
        /// <param name="oFileData">ファイルデータ</param>
        private void CreateGlobalGraphicInfos(LayoutMainData oFileData)
        {
            SortedList<string, string> oGraphicNameInfos = new SortedList<string, string>();
            List<string> names = new List<string>();

            // Names are produced in the same order and by the same rule as in ConvertGraphics, so
            // the global map holds the same names without the bitmaps being converted.
            foreach (GraphicObject oGraphicObject in oFileData.GraphicMain.GraphicDatas)
            {
                string sNewName = oGraphicObject.Name;
                if (names.Contains(sNewName))
                {
                    if (LibString.GetPasteName(names, sNewName, 128, out sNewName) == false)
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertGraphics");
                    }
                }
                names.Add(sNewName);
                oGraphicNameInfos.Add(oGraphicObject.No, sNewName);
            }
            //名称情報にコピー
            this.m_oGlobalGraphicNameInfos = oGraphicNameInfos;
        }

        /// <summary>
        /// グラフィック名称変換
        /// </summary>
        /// <param name="eReferenceLocationTypes">参照先位置</param>
        /// <param name="sGraphicNo">変換元グラフィック名称</param>
        /// <returns>変換後名称</returns>
        private string ConvertGraphicName
        (
            ReferenceLocationTypes eReferenceLocationTypes,
            string sGraphicNo
        )
        {
            SortedList<string, string> oGraphicNameInfos = null;
            if (eReferenceLocationTypes == ReferenceLocationTypes.Local)
            {
                oGraphicNameInfos = this.m_oLocalGraphicNameInfos;
            }
            else if (eReferenceLocationTypes == ReferenceLocationTypes.Global)
            {
                oGraphicNameInfos = this.m_oGlobalGraphicNameInfos;
            }
            // An empty string comes back when the location is neither Local nor Global, when the
            // matching map has not been built, or when the number is not in it.
            if (oGraphicNameInfos == null)
            {
                return string.Empty;
            }

            if (oGraphicNameInfos.ContainsKey(sGraphicNo) == false)
            {
                return string.Empty;
            }
            else
            {
                return oGraphicNameInfos[sGraphicNo];
            }
        }

        /// <summary>
        /// ビットマップ変換
        /// </summary>
        /// <param name="oBitmap">変換元ビットマップ</param>
        /// <param name="eCompensation">使用する補正</param>
        /// <param name="nPixelWidth">ピクセル単位の幅</param>
        /// <param name="nPixelHeight">ピクセル単位の高さ</param>
        /// <param name="oGraphicData">グラフィックオブジェクトの画像データ</param>
        private static void ConvertBimap
        (
            Bitmap oBitmap,
            EnumImageCompensation eCompensation,
            out int nPixelWidth,
            out int nPixelHeight,
            out byte[] oGraphicData
        )
        {
            // The bitmap is copied, saved as BMP into memory and loaded as a WPF BitmapImage
            // inside the stream's using block. Its pixel width and height come from that image.
            Bitmap oTempBmp = new Bitmap(oBitmap);

            BitmapImage oBitmapImage = null;
            using (MemoryStream oStream = new MemoryStream())
            {
                oTempBmp.Save(oStream, System.Drawing.Imaging.ImageFormat.Bmp);
                oStream.Position = 0;
                oBitmapImage = new BitmapImage();
                oBitmapImage.BeginInit();
                oBitmapImage.StreamSource = oStream;
                oBitmapImage.EndInit();

                nPixelWidth = oBitmapImage.PixelWidth;
                nPixelHeight = oBitmapImage.PixelHeight;

                //画像補正方法
                switch (eCompensation)
                {
                    // None returns BGRA32 pixels and Halftone returns 1bpp halftone pixels.
                    // SimpleBinarization and any other value return 1bpp pixels thresholded at
                    // 128. ConvertGraphics always passes SimpleBinarization.
                    case EnumImageCompensation.None:
                        //4階調補正(明度変換)
                        oGraphicData = LibImage.GetBitmapBgra32Pixels(oBitmapImage);
                        break;

                    case EnumImageCompensation.Halftone:
                        //中間調補正
                        oGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapImage);
                        break;

                    case EnumImageCompensation.SimpleBinarization:
                    default:
                        //しきい値補正
                        oGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapImage, 128);
                        break;
                }
            }
        }

        #endregion

        #region パレット情報変換

        /// <summary>
        /// パレット情報(照合パレット)変換
        /// </summary>
        /// <param name="oMLFile">生成したMLFile</param>
        /// <param name="oFileData">ファイルデータ</param>
        private void ConvertCheckTables(MLFile oMLFile, LayoutMainData oFileData)
        {
            // Check-table names are made unique in the same way as graphic names, with a 128 limit
            // passed to GetPasteName.
            List<string> names = new List<string>();

            foreach (CheckObject oCheckObject in oFileData.CheckMain.CheckDatas)
            {
                try
                {
                    CheckTable oCheckTable = new CheckTable()
                    {
                        IsMaskCharDisable = false,
                    };
                    string sNewName = oCheckObject.Name;
                    if (names.Contains(sNewName))
                    {
                        if (LibString.GetPasteName(names, sNewName, 128, out sNewName) == false)
                        {
                            throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckTables");
                        }
                    }
                    oCheckTable.Name = sNewName;
                    names.Add(sNewName);

                    // A Number key gives a numeric input type. Every other key type gives a
                    // character input type.
                    TableKeyTypes eTableKeyTypes = oCheckObject.KeyType;
                    if (eTableKeyTypes == TableKeyTypes.Number)
                    {
                        oCheckTable.InputType = EnumInputType.Numeric;
                    }
                    else
                    {
                        oCheckTable.InputType = EnumInputType.Char;
                    }

                    // チェック表表示列を変換
                    this.ConvertCheckTableColumnVisibility(oCheckObject, ref oCheckTable);

                    //存在している場合に警告
                    bool isRangeSettings = false;
                    foreach (CheckRecord oCheckRecord in oCheckObject.Records)
                    {
                        // Each record fills the five columns A to E, in that order, with the
                        // default condition.
                        ArrayOfCheckTableDataItem oDataRow = ArrayOfCheckTableDataItem.Create();
                        oDataRow[0].Value = oCheckRecord.DataA;
                        oDataRow[0].Range = oCheckRecord.DataARange;
                        oDataRow[0].Condition = EnumCheckTableCondition.Equal;
                        oDataRow[1].Value = oCheckRecord.DataB;
                        oDataRow[1].Range = oCheckRecord.DataBRange;
                        oDataRow[1].Condition = EnumCheckTableCondition.Equal;
                        oDataRow[2].Value = oCheckRecord.DataC;
                        oDataRow[2].Range = oCheckRecord.DataCRange;
                        oDataRow[2].Condition = EnumCheckTableCondition.Equal;
                        oDataRow[3].Value = oCheckRecord.DataD;
                        oDataRow[3].Range = oCheckRecord.DataDRange;
                        oDataRow[3].Condition = EnumCheckTableCondition.Equal;
                        oDataRow[4].Value = oCheckRecord.DataE;
                        oDataRow[4].Range = oCheckRecord.DataERange;
                        oDataRow[4].Condition = EnumCheckTableCondition.Equal;
                        oCheckTable.DataRows.Add(oDataRow);


                        // The flag is set when any of the five columns in any row has a range. The
                        // warning is logged only for character tables, and only once per table.
                        if(string.IsNullOrEmpty(oDataRow[0].Range) == false
                            || string.IsNullOrEmpty(oDataRow[1].Range) == false
                            || string.IsNullOrEmpty(oDataRow[2].Range) == false
                            || string.IsNullOrEmpty(oDataRow[3].Range) == false
                            || string.IsNullOrEmpty(oDataRow[4].Range) == false
                            )
                        {
                            isRangeSettings = true;
                        }
                        

                    }

                    if(isRangeSettings)
                    {
                        if(oCheckTable.InputType == EnumInputType.Char)
                        {
                            OutputWarningLog(string.Format(GetString("W_CheckTableValueRangeExist.log"), oCheckTable.Name));
                        }
                    }

                    //依存パレットルールリスト情報を作成する。
                    GlobalFileInfo oGlobalCheckInfo = new GlobalFileInfo()
                    {
                        OldPath = m_sConvertOldPath,
                        OldInfo = oCheckObject.No,
                        OldName = oCheckObject.Name,
                        NewPath = m_sConvertNewPath,
                        NewName = oCheckTable.Name,
                    };

                    this.m_oGlobalCheckInfos.Add(oGlobalCheckInfo);

                    oMLFile.CheckTables.Add(oCheckTable);
                }
                catch
                {
                    // Any failure sets the check-table error header for this object before
                    // rethrowing, so the error names the table that failed.
                    this.SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.CheckTables, oCheckObject);
                    throw;
                }
            }
        }

        #endregion // パレット情報変換
    }
}
