/*
 * Converts MLV4 layout and sort data into MLV5 objects. It handles three kinds of design object
 * (command, RFID and red print area) and the full set of input settings. The design-object
 * converters fill their target in the same fixed order: basic properties, then placement, then
 * print conditions when the print mode is Condition, then variable references when the data is
 * variable. Each ConvertInputSettings overload first replaces m_oCurrentInputItemInfos. It then
 * converts print-operation and display settings, converts every input object into the target list,
 * renumbers Z order and input order, regenerates expressions, and finally converts external-file
 * and ODBC settings. Unsupported values raise MLConverterErrorException with a message key, and
 * per-object failures record an error header before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Drawing;
using System.Drawing.Printing;

using Telrivia.MultiLabelist.LayoutFile;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Log;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Error;

using InputObject = TELRIVIA.MLV5.Common.Input.Data.InputObject;
using DisplaySettings = TELRIVIA.MLV5.Common.Input.Data.DisplaySettings;

namespace TELRIVIA.MLV5.MLConvert.MLConvert {
    /// <summary>
    /// MLファイル変換クラス
    /// </summary>
    public partial class MLFileConverter {
        #region "現在のレイアウトオブジェクトを変換"

        /// <summary>現在のレイアウトオブジェクトを変換する</summary>
        /// <param name="oLayoutCommand">変換対象オブジェクト</param>
        /// <returns>変換結果</returns>
        private Command ConvertDesignObjectCommand(Telrivia.MultiLabelist.LayoutFile.LayoutCommand oLayoutCommand) {
            // Starts from neutral defaults: an empty name, a Local reference with an empty
            // VariableNumber, empty prefix and suffix, outside the design area, and send timing
            // Data. The variable fields keep these defaults unless the variable branch below
            // overwrites them. The source Command text is always copied into PasteCommand.
            Command oCommand = new Command {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutCommand.Rotation),
                PrintColor = ConvertPrintColor(oLayoutCommand.PrintColor),
                PrintMode = ConvertPrintMode(oLayoutCommand.Printable),
                CanMouseOperation = oLayoutCommand.MouseUnlock,
                DataType = ConvertDataType(oLayoutCommand.DataType),
                PasteCommand = oLayoutCommand.Command,
                VariableReference = EnumVariableReference.Local,
                VariableNumber = new VariableNumber(),
                VariablePrefix = string.Empty,
                VariableSuffix = string.Empty,
                IsDesignArea = false,
                SendTiming = EnumSendTiming.Data
            };
            // Called only after every initializer property, DataType included, has been assigned,
            // and before placement, print conditions and IsDataVariable are read below.
            oCommand.SetCommandDataTypeBackwardComatible();

            // 配置位置変換
            ConvertPosition(oLayoutCommand, oCommand);

            // 印字条件設定変換
            if (oCommand.PrintMode == EnumPrintMode.Condition) {
                // The print-condition helper takes a DesignObject by ref, so the command goes
                // through a base-typed local. Property changes made on that same instance show on
                // oCommand, but assigning a new object to the ref would only change this local.
                DesignObject oDesignObject = oCommand;
                ConvertPrintConditionSettings(oLayoutCommand, ref oDesignObject);
            }

            // 可変項目情報変換
            if (oCommand.IsDataVariable) {
                // InputType decides where the variable number comes from. Normal uses the source's
                // own variable type and number. LayoutName and TotalSheetCount use fixed Local
                // numbers from GetLayoutNameNo and GetTotalSheetCountNo. Any other InputType keeps
                // the initializer's Local reference and empty VariableNumber.
                switch (oLayoutCommand.InputType) {
                    case LayoutInputTypes.Normal:
                        oCommand.VariableReference = ConvertVariableReference(oLayoutCommand.VariableType);
                        oCommand.VariableNumber = ConvertVariableNumber(oLayoutCommand.VariableType, oLayoutCommand.VariableNo);
                        break;

                    case LayoutInputTypes.LayoutName:
                        oCommand.VariableReference = EnumVariableReference.Local;
                        oCommand.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetLayoutNameNo());
                        break;

                    case LayoutInputTypes.TotalSheetCount:
                        oCommand.VariableReference = EnumVariableReference.Local;
                        oCommand.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetTotalSheetCountNo());
                        break;
                }
                // For variable data the source Command text is also used as the variable prefix,
                // so the same text sits in both PasteCommand and VariablePrefix.
                oCommand.VariablePrefix = oLayoutCommand.Command;
            }

            return oCommand;
        }

        /// <summary>
        /// 現在のレイアウトオブジェクトを変換する（RFID）
        /// </summary>
        /// <param name="oLayoutCommand">変換対象オブジェクト</param>
        /// <returns>変換結果</returns>
        private Rfid ConvertDesignObjectRfid(Telrivia.MultiLabelist.LayoutFile.LayoutCommand oLayoutCommand) {
            // Built like a command, but the source text goes into PasteData, and the inlet type
            // and tag-error handling are converted as well. ConvertInletType throws for inlet
            // types it cannot map, so such an RFID aborts the conversion inside this initializer,
            // before placement is converted.
            Rfid oRfid = new Rfid {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutCommand.Rotation),
                PrintColor = ConvertPrintColor(oLayoutCommand.PrintColor),
                PrintMode = ConvertPrintMode(oLayoutCommand.Printable),
                CanMouseOperation = oLayoutCommand.MouseUnlock,
                DataType = ConvertDataType(oLayoutCommand.DataType),
                PasteData = oLayoutCommand.Command,
                VariableReference = EnumVariableReference.Local,
                VariableNumber = new VariableNumber(),
                VariablePrefix = string.Empty,
                VariableSuffix = string.Empty,
                InletType = ConvertInletType(oLayoutCommand.InletType),
                TagErrorIgnore = ConvertTagErrorIgnore(oLayoutCommand.TagErrorNeglect),
            };

            // 配置位置変換
            ConvertPosition(oLayoutCommand, oRfid);

            // 印字条件設定変換
            if (oRfid.PrintMode == EnumPrintMode.Condition) {
                DesignObject oDesignObject = oRfid;
                ConvertPrintConditionSettings(oLayoutCommand, ref oDesignObject);
            }

            // タグエラー無視
            if (oRfid.TagErrorIgnore == EnumTagErrorIgnore.Number) {
                // With the Number setting the raw source value, 2 or more, is kept as the retry
                // count.
                oRfid.TagErrorIgnoreNumber = oLayoutCommand.TagErrorNeglect;
            }
            // 動的変数の場合に可変項目情報を変換する
            if (oRfid.DataType == EnumDataType.Variable) {
                // Unlike the command converter, which tests IsDataVariable, this branch is entered
                // only when DataType is exactly Variable. The switch itself matches the command
                // converter case for case.
                switch (oLayoutCommand.InputType) {
                    case LayoutInputTypes.Normal:
                        oRfid.VariableReference = ConvertVariableReference(oLayoutCommand.VariableType);
                        oRfid.VariableNumber = ConvertVariableNumber(oLayoutCommand.VariableType, oLayoutCommand.VariableNo);
                        break;

                    case LayoutInputTypes.LayoutName:
                        oRfid.VariableReference = EnumVariableReference.Local;
                        oRfid.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetLayoutNameNo());
                        break;

                    case LayoutInputTypes.TotalSheetCount:
                        oRfid.VariableReference = EnumVariableReference.Local;
                        oRfid.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetTotalSheetCountNo());
                        break;
                }

                oRfid.VariablePrefix = oLayoutCommand.Command;
            }
            // Returns the RFID with TagErrorIgnoreNumber set only in the Number case above, so a
            // maintainer adding modes must extend both switches.
            return oRfid;
        }
        /// <summary>
        /// RFID挿入口タイプ変換
        /// </summary>
        /// <param name="eRfidInletTypes">挿入口タイプ</param>
        /// <returns>挿入口タイプ</returns>
        private static EnumInletType ConvertInletType(RfidInletTypes eRfidInletTypes) {
            // Only ICodeSli and TagitHfI have MLV5 equivalents. ICode, TagIt and myd throw with
            // the InvalidInletType key, and any other value throws with the ConvertInletType key,
            // so a caller can tell a known but unsupported inlet from an unknown one.
            switch (eRfidInletTypes) {
                case RfidInletTypes.ICodeSli:
                    return EnumInletType.I_CODE_SLI;

                case RfidInletTypes.TagitHfI:
                    return EnumInletType.TAG_IT_HF_I;

                case RfidInletTypes.ICode:
                case RfidInletTypes.TagIt:
                case RfidInletTypes.myd:
                    throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.InvalidInletType");

                default:
                    throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.ConvertInletType");
            }
        }

        /// <summary>
        /// タグエラー無し変換
        /// </summary>
        /// <param name="nTagErrorNeglect">タグエラー無し</param>
        /// <returns>タグエラー無し</returns>
        private static EnumTagErrorIgnore ConvertTagErrorIgnore(int nTagErrorNeglect) {
            // Example: a source value of 3 gives Number, and ConvertDesignObjectRfid then stores 3
            // as TagErrorIgnoreNumber. A value of 1 gives AutoRetry and leaves that number unset.
            switch (nTagErrorNeglect) {
                // 0 maps to None and 1 to AutoRetry; any other value, negatives included, maps to
                // Number.
                case 0: return EnumTagErrorIgnore.None;
                case 1: return EnumTagErrorIgnore.AutoRetry;
                default:return EnumTagErrorIgnore.Number;
            }
        }

        /// <summary>現在のレイアウト赤印刷領域オブジェクトを変換する</summary>
        /// <param name="oLayoutRed">変換対象オブジェクト</param>
        /// <returns>変換結果</returns>
        private RedArea ConvertDesignObjectRed(Telrivia.MultiLabelist.LayoutFile.LayoutRed oLayoutRed) {
            // Height is converted from millimetres to dots through m_oPrinter's device, so
            // m_oPrinter must be set before any red area is converted. HeadBlock comes from
            // ConvertHeadBlock, which throws for unknown area types, so a bad type stops the
            // conversion inside this initializer.
            RedArea oRedArea = new RedArea {
                Name = string.Empty,
                Rotation = MLFileConverter.ConvertRotation(oLayoutRed.Rotation),
                PrintColor = ConvertPrintColor(oLayoutRed.PrintColor),
                PrintMode = ConvertPrintMode(oLayoutRed.Printable),
                CanMouseOperation = oLayoutRed.MouseUnlock,
                Height = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutRed.Height),
                HeadBlock = ConvertHeadBlock(oLayoutRed.RedAreaType),
            };

            // 配置位置変換
            ConvertPosition(oLayoutRed, oRedArea);

            // 印字条件設定変換
            if (oRedArea.PrintMode == EnumPrintMode.Condition) {
                DesignObject oDesignObject = oRedArea;
                ConvertPrintConditionSettings(oLayoutRed, ref oDesignObject);
            }
            return oRedArea;
        }

        /// <summary>
        /// 赤印刷領域種別変換
        /// </summary>
        /// <param name="eRedAreaTypes">赤印刷領域種別</param>
        /// <returns>赤印刷領域種別</returns>
        private static EnumHeadBlock ConvertHeadBlock(RedAreaTypes eRedAreaTypes) {
            // 赤印刷領域種別
            switch (eRedAreaTypes) {
                // The left side, the right side and the whole width map to the head block of
                // the same side.
                case RedAreaTypes.LeftSide:
                    return EnumHeadBlock.LeftSide;

                case RedAreaTypes.RightSide:
                    return EnumHeadBlock.RightSide;

                case RedAreaTypes.Whole:
                    return EnumHeadBlock.BothSides;

                default:
                    // Any area type other than the three above ends the conversion, and the
                    // ConvertHeadBlock key identifies the failing step.
                    throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.ConvertHeadBlock");
            }
        }
        #endregion

        #region "MLV4パラメータセットファイルを変換"

        /// <summary>入力情報設定項目情報を変換する</summary>
        /// <param name="oMLFile">変換後ファイル情報</param>
        /// <param name="oFileData">変換前ファイル情報</param>
        /// <param name="sV4GlobalFilePath">パラメータセットで参照している大域変数情報</param>
        private void ConvertInputSettings(MLFile oMLFile, LayoutMainData oFileData, string sV4GlobalFilePath) {
            // 入力項目を設定する用のテーブル作成
            m_oCurrentInputItemInfos = CreateInputItemInfos(oFileData.LayoutMain.InputObjects);

            // 印字操作関連変換
            PrintOperationSettings oPrintOperationSettings = oMLFile.InputSettings.PrintOperationSettings;
            // The item-info table is assigned before any other step of this method. Everything
            // called afterwards therefore sees this file's Edit items rather than those left from
            // a previous conversion.
            ConvertPrintOperationSettings(oFileData, ref oPrintOperationSettings);

            // オブジェクト表示関連変換
            DisplaySettings oDisplaySettings = oMLFile.InputSettings.DisplaySettings;
            // Display settings take the grid interval from the main layout block and the remaining
            // values from the print block.
            ConvertDisplaySettings(oFileData.LayoutMain.InputGridInterval, oFileData.LayoutPrintMain, ref oDisplaySettings);

            // 総印字数
            int nTotalSheetCount = 0;

            // 生成した名前のリスト
            List<string> oNames = new List<string>();

            // 入力項目情報設定
            foreach (Telrivia.MultiLabelist.LayoutFile.InputObject oInputEdit in oFileData.LayoutMain.InputObjects) {
                // 変換を実施
                try {
                    // インプットオブジェクトから入力ファイル変換
                    InputObject oNewInput = ConvertInputObject(oInputEdit, sV4GlobalFilePath);

                    // 入力項目は名前未設定
                    if (oNewInput.InputObjectType != EnumInputObjectType.Input) {
                        // Non-input objects receive a generated name such as a localized type word
                        // followed by "-1". Input objects keep whatever name ConvertInputObject
                        // gave them, because CreateInputObjectName throws for the Input type.
                        oNewInput.Name = CreateInputObjectName(oNewInput.InputObjectType, oNames);
                    }

                    // Every name, input names included, is recorded so that later generated names
                    // cannot collide with any name already in the list.
                    oNames.Add(oNewInput.Name);

                    oMLFile.InputSettings.InputObjects.Add(oNewInput);

                    // 合成の場合は印字数含める
                    if (!oNewInput.IsRow) {
                        // Counts every object that is not a row. Example: three converted objects,
                        // one of them IsRow, give nTotalSheetCount 2, which is later passed to
                        // ConvertExternalFileSettings.
                        nTotalSheetCount++;
                    }
                }
                catch {
                    // Records which source object failed, then rethrows the original exception
                    // with its stack. Objects converted before the failure remain in the target
                    // list.
                    SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.InputObject, oInputEdit);
                    throw;
                }
            }

            // Zオーダー
            SetZOrder(oMLFile.InputSettings.InputObjects);

            // 入力順
            SetInputOrder(oMLFile.InputSettings.InputObjects);

            // 式を再生成する
            ParseExpression(oMLFile.InputSettings.InputObjects);

            // 外部ファイル関連オプション変換
            ExternalFileSettings oExternalFileSettings = oMLFile.InputSettings.ExternalFileSettings;
            // Z order, input order and expression regeneration run only after the whole list is
            // built, because ParseExpression hands the complete Input list to every expression it
            // rebuilds. The external-file step receives the non-row count gathered in the loop.
            ConvertExternalFileSettings(oFileData.LayoutPrintMain, ref oExternalFileSettings, nTotalSheetCount);

            // ODBC
            OdbcSettings oOdbcSettings = oMLFile.InputSettings.OdbcSettings;
            // ODBC settings are read from the whole file data rather than only the print block,
            // and they are converted last.
            ConvertOdbcSettings(oFileData, ref oOdbcSettings);
        }

        #endregion

        #region "MLV4ソートファイルを変換"

        /// <summary>入力情報設定項目情報を変換する</summary>
        /// <param name="oMLFile">変換後ファイル情報</param>
        /// <param name="oFileData">変換前ファイル情報</param>
        private void ConvertInputSettings(MLFile oMLFile, FuriwakeMainData oFileData) {
            // 入力項目を設定する用のテーブル作成
            m_oCurrentInputItemInfos = CreateInputItemInfos(oFileData.InputObjects);

            // 印字操作関連変換
            PrintOperationSettings oPrintOperationSettings = oMLFile.InputSettings.PrintOperationSettings;
            // The sort overload follows the layout flow. Its print-operation conversion has no
            // header/tail step, and it passes an empty string as the global file path to
            // ConvertInputObject.
            ConvertPrintOperationSettings(oFileData, ref oPrintOperationSettings);

            // オブジェクト表示関連変換
            DisplaySettings oDisplaySettings = oMLFile.InputSettings.DisplaySettings;
            ConvertDisplaySettings(oFileData.InputGridInterval, oFileData.FuriwakePrintMain, ref oDisplaySettings);

            // 可変項目情報
            int nCurrentVariableNumber = 1;

            // 総印字数
            int nTotalSheetCount = 0;

            // 生成した名前のリスト
            List<string> oNames = new List<string>();

            // 入力項目情報設定
            foreach (Telrivia.MultiLabelist.LayoutFile.InputObject oInputObject in oFileData.InputObjects) {
                // 変換を実施
                try {
                    // インプットオブジェクトから入力ファイル変換
                    InputObject oNewInput = ConvertInputObject(oInputObject, string.Empty);
                    // 設定対象項目種別毎に処理実施
                    if (oNewInput.InputObjectType == EnumInputObjectType.Input) {
                        (oNewInput as Input).VariableNumber.Number = nCurrentVariableNumber;
                        // Input objects are renumbered 1, 2, 3… in list order, overwriting the
                        // number ConvertInputObject set; other object types do not use up a
                        // number. Example: Input, Text, Input get 1, no number, and 2.
                        nCurrentVariableNumber++;
                    }
                    else {
                        // Naming matches the layout overload: only non-input objects get a
                        // generated unique name.
                        oNewInput.Name = CreateInputObjectName(oNewInput.InputObjectType, oNames);
                    }
                    oNames.Add(oNewInput.Name);

                    oMLFile.InputSettings.InputObjects.Add(oNewInput);

                    // 合成の場合は印字数含める
                    if (!oNewInput.IsRow) {
                        nTotalSheetCount++;
                    }
                }
                catch {
                    // As in the layout overload, the failing source object is recorded in the
                    // header before the exception is rethrown.
                    SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.InputObject, oInputObject);
                    throw;
                }
            }

            // Zオーダー
            SetZOrder(oMLFile.InputSettings.InputObjects);

            // 入力順
            SetInputOrder(oMLFile.InputSettings.InputObjects);

            // 式を再生成する
            ParseExpression(oMLFile.InputSettings.InputObjects);

            // 外部ファイル関連オプション変換
            ExternalFileSettings oExternalFileSettings = oMLFile.InputSettings.ExternalFileSettings;
            // The sort file's print block supplies the external-file options, together with the
            // count of non-row objects from the loop.
            ConvertExternalFileSettings(oFileData.FuriwakePrintMain, ref oExternalFileSettings, nTotalSheetCount);

            // ODBC
            OdbcSettings oOdbcSettings = oMLFile.InputSettings.OdbcSettings;
            // Converts the ODBC settings from the whole sort file data, after all input objects
            // have been converted.
            ConvertOdbcSettings(oFileData, ref oOdbcSettings);
        }

        #endregion

        #region "入力項目設定"

        /// <summary>現在変換対象の入力項目情報を返す</summary>
        /// <returns>現在変換対象の入力項目情報</returns>
        private IList<Telrivia.MultiLabelist.LayoutFile.InputObject> GetCurrentMLV4InputObjects() {
            // Chooses the MLV4 source list by m_eConvertFileType. For any file type other than
            // Sort or Layout it returns null, so callers must handle null.
            if (m_eConvertFileType == EnumConvertFileType.Sort) {
                return m_oCurrentSortMainData.InputObjects;
            }
            else if (m_eConvertFileType == EnumConvertFileType.Layout) {
                return m_oCurrentLayoutMainData.LayoutMain.InputObjects;
            }

            return null;
        }

        /// <summary>現在変換対象の入力項目情報を返す</summary>
        /// <returns>現在変換対象の入力項目情報</returns>
        private ArrayOfInputObject GetCurrentMLV5InputObjects() {
            // MLV5 counterpart: reads the list from m_oSortFile or m_oLayoutFile depending on the
            // same file type, and returns null for any other type.
            if (m_eConvertFileType == EnumConvertFileType.Sort) {
                return m_oSortFile.InputSettings.InputObjects;
            }
            else if (m_eConvertFileType == EnumConvertFileType.Layout) {
                return m_oLayoutFile.InputSettings.InputObjects;
            }

            return null;
        }

        /// <summary>生成したオブジェクトに設定する名前を生成する</summary>
        /// <param name="eInputObjectType">オブジェクト種別</param>
        /// <param name="oNames">生成済みの名前</param>
        /// <returns>生成した名前</returns>
        private static string CreateInputObjectName(EnumInputObjectType eInputObjectType, List<string> oNames) {
            // オブジェクトの表示名を生成
            string sName = string.Empty;

            // 種別毎に名前を生成して設定
            switch (eInputObjectType) {
                case EnumInputObjectType.Input:
                    // Input objects are never named here; both callers only reach this for
                    // non-input types. A type not listed in the switch leaves sName empty, which
                    // yields names such as "-1".
                    throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.CreateInputObjectName");

                case EnumInputObjectType.Text:
                    sName = GetString("InputObject.Text");
                    break;

                case EnumInputObjectType.Image:
                    sName = GetString("InputObject.Image");
                    break;

                case EnumInputObjectType.Button:
                    sName = GetString("InputObject.Button");
                    break;

                case EnumInputObjectType.Line:
                    sName = GetString("InputObject.Line");
                    break;

                case EnumInputObjectType.Rectangle:
                    sName = GetString("InputObject.Rectangle");
                    break;
            }
            //-----------------------------------------------------------
            // 名前重複なしを検索する
            //-----------------------------------------------------------
            for (Int32 n = 1; n <= Int32.MaxValue; n++) {
                // Tries suffixes from 1 upward and returns the first name not yet in the list,
                // using exact case-sensitive matching. Example: with "Text-1" and "Text-2" taken,
                // the result is "Text-3".
                string sTemp = sName + "-" + n.ToString();
                if (!oNames.Contains(sTemp)) {
                    return sTemp;
                }
            }

            return string.Empty;
        }

        /// <summary>入力項目名を生成</summary>
        /// <param name="oInputObjects">MLV4入力項目情報</param>
        /// <returns>入力項目の名称テーブル</returns>
        private static List<InputItemInfo> CreateInputItemInfos(IList<Telrivia.MultiLabelist.LayoutFile.InputObject> oInputObjects) {
            // 変換テーブル
            List<InputItemInfo> oInputItemInfos = new List<InputItemInfo>();

            foreach (Telrivia.MultiLabelist.LayoutFile.InputObject oInputObject in oInputObjects) {
                // Only Edit objects get an entry, and each one's ID comes from its own variable
                // type and number. Example: a Local variable 5 gets "ConvertItem-Local-5". Every
                // non-Local type is labelled Global, so a Global variable 5 gets
                // "ConvertItem-Global-5".
                if (oInputObject.ObjectType == InputObjectTypes.Edit) {
                    InputEdit oInputEdit = oInputObject as InputEdit;

                    InputItemInfo oInputItemInfo = new InputItemInfo {
                        ReferenceLocationTypes = oInputEdit.VariableType,
                        VariableNo = oInputEdit.VariableNo
                    };
                    if (oInputEdit.VariableType == ReferenceLocationTypes.Local) {
                        oInputItemInfo.ObjectID = string.Format("ConvertItem-Local-{0}", oInputEdit.VariableNo);
                    }
                    else {
                        oInputItemInfo.ObjectID = string.Format("ConvertItem-Global-{0}", oInputEdit.VariableNo);
                    }

                    oInputItemInfos.Add(oInputItemInfo);
                }
            }

            return oInputItemInfos;
        }

        /// <summary>MLV4レイアウトファイルから入力項目の参照情報を生成</summary>
        /// <param name="sMLV4LayoutPath">MLV4レイアウトファイルのパス</param>
        /// <param name="sMLV5LayoutPath">MLV5レイアウトファイルのパス</param>
        /// <returns>入力項目の名称テーブル</returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private List<InputItemInfo> CreateInputItemInfos(string sMLV4LayoutPath, string sMLV5LayoutPath) {
            // 変換テーブル
            List<InputItemInfo> oInputItemInfos = new List<InputItemInfo>();

            string sErrorMessage;
            // Loads the MLV5 layout first. On a load failure, or when the file is not a Layout,
            // the error header is set to the MLV5 path before throwing, so the message names the
            // file at fault.
            MLFile oMLV5LayoutFile = TELRIVIA.MLV5.Common.File.Library.LoadMLFile(sMLV5LayoutPath, out sErrorMessage);
            if (oMLV5LayoutFile == null) {
                SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.SortedLayoutName, sMLV5LayoutPath);
                throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.CreateInputItemInfosLoadFileError");
            }

            if (oMLV5LayoutFile.FileType != EnumFileType.Layout) {
                SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.SortedLayoutName, sMLV5LayoutPath);
                throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.CreateInputItemInfosFileTypeError");
            }

            // Walks the MLV4 and MLV5 lists in parallel by index. Each MLV4 Edit must sit opposite
            // an MLV5 Input, and each non-Edit opposite a non-Input; any mismatch throws. ObjectID
            // is taken from the MLV5 object, so the entries point at IDs that exist in that file.
            ArrayOfInputObject oMLV5InputObjects = oMLV5LayoutFile.InputSettings.InputObjects;
            try {
                // The using block disposes the loaded MLV4 data after the walk, including when a
                // mismatch exception leaves it early.
                using (LayoutMainData oLayoutMain = LayoutMainData.LoadMainDataFile(sMLV4LayoutPath)) {
                    int nInputObjectsIndex = 0;
                    foreach (Telrivia.MultiLabelist.LayoutFile.InputObject oInputObject in oLayoutMain.LayoutMain.InputObjects) {
                        if (oInputObject.ObjectType == InputObjectTypes.Edit) {
                            if (oMLV5InputObjects[nInputObjectsIndex].InputObjectType == EnumInputObjectType.Input) {
                                InputEdit oInputEdit = oInputObject as InputEdit;

                                InputItemInfo oInputItemInfo = new InputItemInfo {
                                    ReferenceLocationTypes = oInputEdit.VariableType,
                                    VariableNo = oInputEdit.VariableNo,
                                    ObjectID = oMLV5InputObjects[nInputObjectsIndex].ObjectID
                                };

                                oInputItemInfos.Add(oInputItemInfo);
                            }
                            else {
                                // 画面の仕様上、項目が一致しているはず
                                throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.CreateInputItemInfosInputObjectError");
                            }
                        }
                        else {
                            // 画面の仕様上、項目が一致しているはず
                            if (oMLV5InputObjects[nInputObjectsIndex].InputObjectType == EnumInputObjectType.Input) {
                                throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.CreateInputItemInfosInputObjectError");
                            }
                        }

                        ++nInputObjectsIndex;
                    }
                }
            }
            catch (Exception ex) {
                throw ex;
            }

            return oInputItemInfos;
        }

        /// <summary>Zオーダーを振りなおす</summary>
        /// <param name="oInputObjects">入力項目情報</param>
        private static void SetZOrder(ArrayOfInputObject oInputObjects) {
            // Zオーダーの最大値
            int nZOrder = 0;

            // 入力、ボタン以外を設定
            foreach (InputObject oInputObject in oInputObjects) {
                // Z order is assigned in three passes over the same list. Other objects come first
                // starting at 0, then buttons, then inputs on top, and each group keeps its list
                // order. Example: Text, Input, Button, Line get 0, 3, 2, 1.
                if (oInputObject.InputObjectType != EnumInputObjectType.Input &&
                    oInputObject.InputObjectType != EnumInputObjectType.Button) {
                    oInputObject.ZOrder = nZOrder;
                    nZOrder++;
                }
            }

            // ボタン上位を設定
            foreach (InputObject oInputObject in oInputObjects) {
                if (oInputObject.InputObjectType == EnumInputObjectType.Button) {
                    oInputObject.ZOrder = nZOrder;
                    nZOrder++;
                }
            }

            // 入力下位を設定
            foreach (InputObject oInputObject in oInputObjects) {
                if (oInputObject.InputObjectType == EnumInputObjectType.Input) {
                    oInputObject.ZOrder = nZOrder;
                    nZOrder++;
                }
            }
        }

        /// <summary>オブジェクトの入力順を設定する</summary>
        /// <param name="oInputObjects">MLV5入力オブジェクト一覧</param>
        private static void SetInputOrder(ArrayOfInputObject oInputObjects) {
            // バーコード、RFIDの合成以外の入力順の最大値を取得
            IEnumerable<Int32> nInputOrders = oInputObjects
                .Where(delegate(InputObject oObj) {
                    // Only non-row Input objects count toward the highest input order, so buttons
                    // are placed after them.
                    return oObj.InputObjectType == EnumInputObjectType.Input && !oObj.IsRow;
                })
                .Select(delegate(InputObject oObj) {
                    return oObj.InputOrder;
                });

            // Count() is checked first because Max throws on an empty sequence. Example: input
            // orders 1, 2 and 5 start buttons at 6; with no qualifying inputs, buttons start at 1.
            int nInputOrder = nInputOrders != null && nInputOrders.Count() > 0 ? nInputOrders.Max() + 1 : 1;
            
            // ボタンの入力順を再設定
            foreach (InputObject oObj in oInputObjects) {
                if (oObj.InputObjectType == EnumInputObjectType.Button) {
                    oObj.InputOrder = nInputOrder;
                    nInputOrder++;
                }
            }

            // 入力順を振りなおし（ボタン、バーコード、RFIDの合成は最後に再設定されている）
            oInputObjects.RenumberInputOrder();
        }

        /// <summary>式を再生成する</summary>
        /// <param name="oInputObjects">MLV5入力オブジェクト一覧</param>
        private static void ParseExpression(ArrayOfInputObject oInputObjects) {
            // Builds the Input-only list once and passes it to every CreateOperators call, so each
            // expression is rebuilt against all inputs.
            List<Input> oInputList = oInputObjects.Where(delegate(InputObject oObj) { return oObj.InputObjectType == EnumInputObjectType.Input; }).Select(delegate(InputObject oObj) { return (Input)oObj; }).ToList();

            foreach (Input oInput in oInputList) {
                // Expression edit inputs, and print-number inputs that use their own settings, get
                // their operators rebuilt with the "shift_jis" encoding name. The returned
                // expression text is not used here. An input matching both conditions is handled
                // only by the first branch.
                if (oInput.EditDisplayType == EnumEditDisplayType.EditDisplay && oInput.EditDisplaySettings.EditType == EnumEditType.Expression) {
                    string sExpression;
                    ((ExpressionSettings)oInput.EditDisplaySettings.EditTypeSettings).CreateOperators(oInputList, "shift_jis", true, out sExpression);
                }
                else if (oInput.IsPrintNumber && oInput.IsUsingPrintNumberSettings) {
                    string sExpression;
                    oInput.PrintNumberSettings.CreateOperators(oInputList, "shift_jis", true, out sExpression);
                }
            }
        }

        #endregion

        #region "印刷操作関連設定"

        /// <summary>印刷操作関連変換（レイアウトファイル）</summary>
        /// <param name="oFileData">レイアウトファイル情報</param>
        /// <param name="oSettings">変換結果</param>
        private void ConvertPrintOperationSettings(LayoutMainData oFileData, ref PrintOperationSettings oSettings) {
            // 印刷関連
            PrintSettings oPrintSettings = oSettings.PrintSettings;
            // Each sub-setting is read into a local and passed by ref. The helpers change the
            // objects already held by oSettings, so the locals need no writing back.
            ConvertPrintSettings(oFileData.LayoutPrintMain, ref oPrintSettings);

            // 入力操作関連
            InputOperationSettings oInputOperationSettings = oSettings.InputOperationSettings;
            ConvertInputOperationSettings(oFileData.LayoutPrintMain, ref oInputOperationSettings);

            // 先頭尾部
            HeaderTailSettings oHeaderTailSettings = oSettings.HeaderTailSettings;
            // Header/tail conversion needs the whole layout file data, not just the print block.
            // It exists only in this layout overload.
            ConvertHeaderTailSettings(oFileData, ref oHeaderTailSettings);

            // エラー発生時
            ErrorSettings oErrorSettings = oSettings.ErrorSettings;
            ConvertErrorSettings(oFileData.LayoutPrintMain, ref oErrorSettings);

            // その他
            OtherSettings oOtherSettings = oSettings.OtherSettings;
            ConvertOtherSettings(oFileData.LayoutPrintMain, ref oOtherSettings);
        }

        /// <summary>印刷操作関連変換（ソートファイル）</summary>
        /// <param name="oFileData">ソートファイル情報</param>
        /// <param name="oSettings">変換結果</param>
        private void ConvertPrintOperationSettings(FuriwakeMainData oFileData, ref PrintOperationSettings oSettings) {
            // 印刷関連
            PrintSettings oPrintSettings = oSettings.PrintSettings;
            // Sort files have no header/tail settings, so only print, input-operation, error and
            // other settings are converted from the sort print block.
            ConvertPrintSettings(oFileData.FuriwakePrintMain, ref oPrintSettings);

            // 入力操作関連
            InputOperationSettings oInputOperationSettings = oSettings.InputOperationSettings;
            ConvertInputOperationSettings(oFileData.FuriwakePrintMain, ref oInputOperationSettings);

            // エラー発生時
            ErrorSettings oErrorSettings = oSettings.ErrorSettings;
            ConvertErrorSettings(oFileData.FuriwakePrintMain, ref oErrorSettings);

            // その他
            OtherSettings oOtherSettings = oSettings.OtherSettings;
            ConvertOtherSettings(oFileData.FuriwakePrintMain, ref oOtherSettings);
        }

        /// <summary>印刷関連設定を変換する</summary>
        /// <param name="oLayoutPrintSettings">レイアウトファイル情報</param>
        /// <param name="oSettings">印刷関連設定</param>
        private static void ConvertPrintSettings(LayoutPrintSettings oLayoutPrintSettings, ref PrintSettings oSettings) {
            // ソートマーク位置
            oSettings.SortingMarkCutType = ConvertSortingMarkCutType(oLayoutPrintSettings.SortCutPosition);

            // 印刷枚数
            oSettings.PrintNumber = (int)oLayoutPrintSettings.SortCutSheetCount;

            // 印刷済状態保存方法
            oSettings.PrintDataType = ConvertPrintDataType(oLayoutPrintSettings.PrintedStatusSaveMode);

            // 印刷数量
            oSettings.PrintDataUnit = ConvertPrintDataUnit(oLayoutPrintSettings.PrintMode);
        }
        #endregion
    }
}
