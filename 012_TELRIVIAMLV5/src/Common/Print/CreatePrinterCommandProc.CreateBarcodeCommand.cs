/*
 * Works out the data string that a printed two-dimensional code item or composite symbol item
 * sends to the printer, and returns it as the only element of a one-element array. Both methods
 * follow the same path. They look up the printer's symbol definition for the item's type, take
 * paste data or resolve variable data (with AI-format conversion), optionally trim trailing
 * spaces, and, when the settings ask for it, encode the result and run character-range and drawing
 * checks on a symbol object built from it. They share the instance fields m_oPrinter,
 * m_oLayoutFile, m_oPrintOperationSettings, m_oMLEncoding and m_bIsGenerateFixedDataCommands, and
 * reuse the single m_oStringBuilder. That builder is reset before each use, so its contents never
 * carry over between steps. A finally block writes the current string into the output array on
 * every exit, including error returns.
 */
#region Usings

using System;
using System.Linq;
using System.Text;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using LanbeVo;
using LanbeVo.Designer;
using LanbeVo.Designer.Drawing;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

#endregion // Usings

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// プリンタ用コマンド作成処理クラス
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
		#region Methods

		#region Methods(Etcetera)

		#region GetTwoDimensionCodeData

        /// <summary>
        /// 二次元シンボル印字項目データ取得処理
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oTwoDimensionCode">二次元シンボルクラス</param>
        /// <param name="sVariableData">外部検索データ文字列配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか否か</param>
        /// <param name="oData">シンボルデータ</param>
        /// <returns>True:成功、False:失敗</returns>
        private bool GetTwoDimensionCodeData(int nLayoutType, TwoDimensionCode oTwoDimensionCode, string[] sVariableData,
            bool bIsVariableLabel, out string[] oData)
        {
            // The array is allocated before the try block so the finally block can always fill
            // index 0. Every return, success or failure, therefore leaves oData[0] holding
            // whatever sData contained at that moment.
            oData = new string[1];
            // Starts empty, so a failure before any data is resolved (such as a missing printer
            // symbol) hands the caller an empty string rather than null.
            string sData = string.Empty;
            try
            {
                // プリンタ定義シンボル情報取得
                var oSymbol = m_oPrinter.PrinterInfo.Symbols
                    .Where(oItem => oItem.SymbolBasic.Type == oTwoDimensionCode.TwoDimensionCodeType)
                    .FirstOrDefault();
                // エラーチェック
                if (oSymbol == null)
                {
                    // 印字項目[%1]で使用しているプリンタ機種に該当する二次元シンボルが存在しません。
                    ShowError("Err07040101", oTwoDimensionCode.Name);
                    // Nothing else runs after this error. The finally block still publishes the
                    // empty sData.
                    return false;
                }
                // Stays null for paste data. The trailing-space step below checks for null before
                // reading IsBinaryData from it.
                VariableItem oVariableItem = null;
                // This flag gates both the escalation of AI conversion failures to errors and the
                // whole drawing check. It stays false when no layout file is set, so both of those
                // are skipped.
                bool bIsMLV6OrLater = false;
                if (m_oLayoutFile != null)
                {
                    // レイアウトファイルがテスト印字用の擬似レイアウト（2020/4/5現在、テスト印字プレビュー用での利用のみ）の場合はレイアウトファイルバージョンに依存しない、
                    bIsMLV6OrLater = m_oLayoutFile.IsFileVersionAtLeast(9,
                        EnumMLFileFormat.MLV6, true);
                }
                // データタイプにより処理を分岐
                if (oTwoDimensionCode.DataType == EnumDataType.Paste)
                {
                    // データタイプが直接入力設定の場合
                    sData = oTwoDimensionCode.PasteData;
                    // プレカットコマンドに「直接入力」の文字列をスキップさせる設定
                    oTwoDimensionCode.IsSkipPregenerateObject = false;
                    // 可変時レイアウト固定コマンド作成時は変数はスキップ
                    if (m_bIsGenerateFixedDataCommands && bIsVariableLabel)
                    {
                        // Only an item with a non-empty UnderlyingObject is skipped during
                        // fixed-data generation. Otherwise the paste data carries on through
                        // trimming, and the drawing check is later bypassed anyway because
                        // m_bIsGenerateFixedDataCommands is set.
                        if (!string.IsNullOrEmpty(oTwoDimensionCode.UnderlyingObject))
                        {
                            // LabelImageプレカットか、LayoutImageプレカットを選択している場合、プレカットコマンドに「直接入力」の文字列をスキップさせる設定
                            oTwoDimensionCode.IsSkipPregenerateObject = true;
                            // sData already holds the paste data here, so the finally block still
                            // publishes it even though the item is flagged to be skipped.
                            return true;
                        }
                    }
                }
                else
                {
                    // データタイプが可変データの場合
                    if (m_bIsGenerateFixedDataCommands)
                    {
                        // 可変時レイアウト固定コマンド作成時は変数はスキップ
                        sData = "@NOT_PRINT_ITEM@";
                        // This marker string reaches the caller through the finally block
                        // untouched: no prefix, suffix, trimming or validation is applied to it.
                        return true;
                    }
                    // 変数データ取得
                    if (!GetVariableData(nLayoutType, sVariableData, oTwoDimensionCode.VariableReference,
                        oTwoDimensionCode.VariableNumber, true, true, out oVariableItem, out sData))
                    {
                        // 印字項目[%1]に指定されている可変文字列が存在しません。\nレイアウト拡張ファイルの印字項目[%1]を確認してください。
                        ShowError("Err07010101", oTwoDimensionCode.Name);
                        // GetVariableData returning false means the referenced variable could not
                        // be resolved. The item fails here with an error, unlike the composite
                        // method, which tolerates one missing part.
                        return false;
                    }
                    // AIコード情報変数の場合
                    if (oVariableItem.Type == EnumVariableType.Symbol &&
                        oVariableItem.SymbolSettings.SymbolType == EnumSymbolType.AI)
                    {
                        // At most one of these four flags becomes true, chosen by the item's
                        // symbol type. Types outside the listed groups pass all four as false to
                        // MakeBarcodeString. The incremental flag below is always passed as false.
                        bool bGs1_DataBar_Expanded_Family = false;
                        bool bGs1_DataBar_Family          = false;
                        bool bGs1_DataMatrix              = false;
                        bool bGs1_QrCode                  = false;
                        // 更新フラグメントコードを有効にする場合True
                        // 連番AI(90)への対応
                        bool bIsIncrementalEnabled = false;

                        // EnumSymbolTypes.Gs1DataBar_Expanded/EnumSymbolTypes.Gs1DataBar_ExpandedStacked/
                        // EnumSymbolTypes.Gs1DataBar_ExpandedComposite/EnumSymbolTypes.Gs1DataBar_ExpandedStackedCompositeの場合はbIsGroupLinked=Trueで変換
                        if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Expanded ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                        {
                            // For example, Gs1DataBar_ExpandedStacked sets only this flag, and the
                            // later branches are not tested.
                            bGs1_DataBar_Expanded_Family = true;
                        }
                        // EnumSymbolTypes.Gs1DataBar_Omnidirectional/EnumSymbolTypes.Gs1DataBar_Truncated/
                        // EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional/EnumSymbolTypes.Gs1DataBar_Stacked/
                        // EnumSymbolTypes.Gs1DataBar_Limitedの場合はbIsGroupLinked=Falseで変換
                        else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Omnidirectional ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Truncated ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Stacked ||
                            oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Limited)
                        {
                            // The non-expanded DataBar types share this one flag.
                            bGs1_DataBar_Family = true;
                        }
                        else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_DataMatrix) {
                            // GS1 DataMatrix gets its own flag.
                            bGs1_DataMatrix = true;
                        }
                        else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_QrCode) {
                            // GS1 QR gets its own flag. Any other type leaves all four flags
                            // false.
                            bGs1_QrCode = true;
                        }
                        // Converts the raw AI-format variable value using the shared encoding.
                        // sData01 becomes the new data, while the second output is ignored in this
                        // method.
                        bool bStatus = oVariableItem.GetAIEdit().MakeBarcodeString(m_oMLEncoding, sData, bGs1_DataBar_Expanded_Family, bGs1_DataBar_Family,
                            bGs1_DataMatrix, bGs1_QrCode, bIsIncrementalEnabled, out string sData01, out string sData2);
                        // What happens on a failed conversion depends on settings. With an
                        // MLV6-or-later layout and IsAIDataConvert enabled, the item fails.
                        // Otherwise the data is blanked, a warning is shown, and processing
                        // continues.
                        if (!bStatus)
                        {
                            // AIチェックエラー
                            if (bIsMLV6OrLater && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                            {
                                // sData still holds the unconverted variable value at this point,
                                // and that is what the finally block publishes alongside the false
                                // result.
                                ShowError("Err07010102", oVariableItem.Name);
                                return false;
                            }
                            else
                            {
                                // AIデータ内に正しい"{}"形式のAIが存在しないため、空文字列に変換
                                sData01 = string.Empty;
                                // The warning does not stop processing. The empty conversion
                                // result still gets the prefix and suffix added below and goes on
                                // to the drawing check.
                                ShowError("Wrn07010102", oVariableItem.Name);
                            }
                        }
                        // Replaces the raw AI-format value with the converted string before the
                        // prefix and suffix are added.
                        sData = sData01;
                    }
                    // 概要データフォーマット
                    m_oStringBuilder.Length = 0;
                    // Prefix and suffix wrap only variable data, and only after any AI conversion.
                    // For example, prefix "A", data "123" and suffix "Z" give "A123Z". Paste data
                    // is never wrapped.
                    m_oStringBuilder.Append(oTwoDimensionCode.VariablePrefix);
                    m_oStringBuilder.Append(sData);
                    m_oStringBuilder.Append(oTwoDimensionCode.VariableSuffix);
                    sData = m_oStringBuilder.ToString();
                }
                // 末尾スペース除去
                if (oSymbol.VariableLength && oTwoDimensionCode.IsRemoveTrailingSpaces)
                {
                    // Trimming happens only when the printer's symbol definition is
                    // variable-length and the item asks for trailing spaces to be removed.
                    bool bIsBinaryData = false;
                    // 文字列入力用変数のバイナリ入力の場合はかつ、バイナリ入力フィールドで「0x05」入力時の対応
                    if (oTwoDimensionCode.DataType == EnumDataType.Variable && oVariableItem != null)
                    {
                        if (oVariableItem.IsBinaryData && !string.IsNullOrEmpty(sData) && sData[sData.Length - 1] == 0x05) {
                            bIsBinaryData = true;
                            // 17.08.02.R17 1次修正一覧202.[Q17080501]末尾の制御文字が\u0005のときはそのままにする
                            // 末尾の制御文字を削除したあとにTrimEndを行って、0x05を追加する('{' + '\u0005' + '}'の形式で入力された場合は末尾スペース除去が行われないため)
                            sData = sData.Remove(sData.Length - 1);
                        }
                    }
                    // バイナリ入力時は最末尾の制御コード「\u0005」を残して、残りの文字列にTrimEndを実施する
                    sData = sData.TrimEnd();
                    // Puts back the single 0x05 that was removed before trimming, so binary input
                    // keeps its final control character.
                    if (bIsBinaryData) {
                        // Clear has the same effect as setting Length to 0. The shared builder is
                        // emptied before reuse.
                        m_oStringBuilder.Clear();
                        m_oStringBuilder.Append(sData);
                        m_oStringBuilder.Append((char)0x05);
                        sData = m_oStringBuilder.ToString();
                    }
                }
                // LV2以降の場合はデータチェック
                if (bIsMLV6OrLater && m_oPrintOperationSettings.ErrorSettings.IsSymbolDrawing
                    && !m_bIsGenerateFixedDataCommands)
                {
                    // The drawing check runs only for an MLV6-or-later layout, with
                    // IsSymbolDrawing enabled, and outside fixed-data generation. Otherwise the
                    // method returns true with the data as prepared.
                    bool bIsDrawingTarget = false;
                    // PrintableObject reports whether this item is actually printed for the
                    // current data. Items that are not printed skip every check and succeed.
                    PrintableObject(nLayoutType, sVariableData, oTwoDimensionCode,
                        out bIsDrawingTarget);
                    // 印字対象の場合のみ二次元シンボルチェックを実施
                    if (bIsDrawingTarget)
                    {
                        Encoding oEncoding;
                        // The as cast yields null for settings that are not QR-based. The null
                        // checks below depend on that.
                        var oQrInputModeSettings = oTwoDimensionCode.TwoDimensionCodeSettings as BaseQRSettings;
                        // True for QR settings in binary input mode, and for any GS1QRSettings or
                        // RMQRSettings instance whatever its input mode. Only then may the item's
                        // DataEncoding override the printer codepage.
                        bool bIsQrSettingsForBinary =
                            (oQrInputModeSettings != null && oQrInputModeSettings.InputMode == EnumInputMode.Binary)
                            || (oQrInputModeSettings is GS1QRSettings) || (oQrInputModeSettings is RMQRSettings);
                        try
                        {
                            // With no printer, no basic info or no codepage, the platform default
                            // encoding is used and no DataEncoding override is considered.
                            if (m_oPrinter == null || m_oPrinter.BasicInfo == null || m_oPrinter.BasicInfo.Codepage == null)
                                oEncoding = Encoding.Default;
                            else
                            {
                                // The printer codepage is the base encoding. If GetEncoding
                                // throws, the catch below falls back to Encoding.Default.
                                oEncoding = Encoding.GetEncoding(m_oPrinter.BasicInfo.Codepage);

                                // 2019/11/01
                                // QRCodeModel1,2分析機能
                                // 連続QRCodeの文字コードに準拠、もしくはUTF-8に対応
                                if (bIsQrSettingsForBinary) {
                                    // Only these three DataEncoding values replace the printer
                                    // encoding. Any other value, or null settings, keeps the
                                    // codepage encoding chosen above.
                                    switch (oQrInputModeSettings?.DataEncoding) {
                                        case EnumDataEncoding.UTF8:
                                            oEncoding = Encoding.UTF8;
                                            break;
                                        case EnumDataEncoding.IBM00858:
                                            oEncoding = Encoding.GetEncoding("IBM00858");
                                            break;
                                        case EnumDataEncoding.ShiftJIS:
                                            oEncoding = Encoding.GetEncoding("shift_jis");
                                            break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Any failure while resolving an encoding, including an unknown name,
                            // falls back silently to the platform default instead of failing the
                            // item.
                            oEncoding = Encoding.Default;
                        }
                        try
                        {
                            // 入力データに対して二次元シンボルチェックを実行
                            byte[] bData         = oEncoding.GetBytes(sData);
                            // Exceptions from this validation land in the catch below. That catch
                            // also receives the exception thrown when the range check fails, so
                            // every validation failure reports the same error.
                            LibUI.ValidateSymbolData(bData, oTwoDimensionCode.Name, oTwoDimensionCode, oEncoding);
                            bool bIsValid = true;
                            // Checks the encoded bytes against the printer symbol's allowed
                            // character range, using the default Code128 type argument.
                            if (!oSymbol.InCharRange(bData, EnumCode128Types.Default)) {
                                bIsValid = false;
                            }
                            if (!bIsValid) {
                                // The message text is never shown. The throw only routes the
                                // failure into the shared catch.
                                throw new InvalidOperationException("SymbolDrawingError_TwoDimensionCode");
                            }
                        }
                        catch
                        {
                            // 印字項目[%1]の入力可能文字チェックに失敗しました。\n設定文字を見直してください。
                            ShowError("Err07010105", oTwoDimensionCode.Name);
                            return false;
                        }
                        // The bytes used to build the symbol object come from
                        // GetSymbolDrawingCheckByte, not from the bData used for the range check
                        // above.
                        byte[] bSymbolDrawingCheckByte = oTwoDimensionCode.GetSymbolDrawingCheckByte(sData, oEncoding, false);
                        // The returned object's runtime type selects which drawing check follows.
                        // An object matching none of the four types passes with no drawing check.
                        var    oSymbolObj = oTwoDimensionCode.GetSymbol(bSymbolDrawingCheckByte, m_oPrinter, false);
                        if (oSymbolObj is QRSymbol)
                        {
                            QRSymbol oTargetSymbol = (oSymbolObj as QRSymbol);
                            // Cell size and version are read from whichever QR settings class the
                            // item carries. Every QR variant exposes both values.
                            int nCellSize;
                            int iVersion;
                            var oTwoDimensionCodeSettings = oTwoDimensionCode.TwoDimensionCodeSettings;
                            if (oTwoDimensionCodeSettings is QRModelOneSettings)
                            {
                                nCellSize = ((QRModelOneSettings)oTwoDimensionCodeSettings).CellSize;
                                iVersion = ((int)((QRModelOneSettings)oTwoDimensionCodeSettings).Version);
                            }
                            else if (oTwoDimensionCodeSettings is QRModelTwoSettings)
                            {
                                nCellSize = ((QRModelTwoSettings)oTwoDimensionCodeSettings).CellSize;
                                iVersion = ((int)((QRModelTwoSettings)oTwoDimensionCodeSettings).Version);
                            }
                            else if (oTwoDimensionCodeSettings is MicroQRSettings)
                            {
                                nCellSize = ((MicroQRSettings)oTwoDimensionCodeSettings).CellSize;
                                iVersion = ((int)((MicroQRSettings)oTwoDimensionCodeSettings).Version);
                            }
                            else if (oTwoDimensionCodeSettings is SecurityQRSettings)
                            {
                                nCellSize = ((SecurityQRSettings)oTwoDimensionCodeSettings).CellSize;
                                iVersion = ((int)((SecurityQRSettings)oTwoDimensionCodeSettings).Version);
                            }
                            else if (oTwoDimensionCodeSettings is GS1QRSettings)
                            {
                                nCellSize = ((GS1QRSettings)oTwoDimensionCodeSettings).CellSize;
                                iVersion = ((int)((GS1QRSettings)oTwoDimensionCodeSettings).Version);
                            }
                            else if (oTwoDimensionCodeSettings is RMQRSettings)
                            {
                                nCellSize = ((RMQRSettings)oTwoDimensionCodeSettings).CellSize;
                                iVersion = ((int)((RMQRSettings)oTwoDimensionCodeSettings).Version);
                            }
                            else
                            {
                                // Settings of any other class fall back to cell size 1 and version
                                // 0 for the drawing check.
                                nCellSize = 1;
                                iVersion = 0;
                            }

                            // QR系コードかチェック
                            if (oTargetSymbol.GetSymbolDrawingResult(nCellSize, iVersion) != 0)
                            {
                                // 印字項目[%1]の図形生成チェックに失敗しました。\n設定値を見直してください。
                                ShowError("Err07010105", oTwoDimensionCode.Name);
                                // Any non-zero drawing result counts as failure and uses the same
                                // error code as the character check.
                                return false;
                            }
                        }
                        else if (oSymbolObj is Pdf417Symbol)
                        {
                            // PDF417-family symbols are checked with the minimum module width and
                            // pitch instead of a cell size.
                            Pdf417Symbol oTargetSymbol = (oSymbolObj as Pdf417Symbol);
                            // PDF417系シンボル
                            int nMinModuleWidth;
                            int nMinModulePitch;
                            var oTwoDimensionCodeSettings = oTwoDimensionCode.TwoDimensionCodeSettings;
                            if (oTwoDimensionCodeSettings is PDF417Settings)
                            {
                                var oPDFSettings = (PDF417Settings)oTwoDimensionCodeSettings;
                                nMinModuleWidth = oPDFSettings.MinModuleWidth;
                                nMinModulePitch = oPDFSettings.MinModulePitch;
                            }
                            else if (oTwoDimensionCodeSettings is MicroPDFSettings)
                            {
                                var oMicroPDFSettings = (MicroPDFSettings)oTwoDimensionCodeSettings;
                                nMinModuleWidth = oMicroPDFSettings.MinModuleWidth;
                                nMinModulePitch = oMicroPDFSettings.MinModulePitch;
                            }
                            else
                            {
                                // ありえないけど
                                nMinModuleWidth = 1;
                                // Settings outside the two PDF417 classes fall back to 1 and 1.
                                nMinModulePitch = 1;
                            }

                            // Pdf417Symbolかチェック
                            if (oTargetSymbol.GetSymbolDrawingResult(nMinModuleWidth, nMinModulePitch) != 0)
                            {
                                // 印字項目[%1]の図形生成チェックに失敗しました。\n設定値を見直してください。
                                ShowError("Err07010105", oTwoDimensionCode.Name);
                                return false;
                            }
                        }
                        else if (oSymbolObj is DataMatrixSymbol)
                        {
                            // DataMatrix-family symbols are checked with separate horizontal and
                            // vertical cell sizes, taken from the shared base settings class.
                            DataMatrixSymbol oTargetSymbol = (oSymbolObj as DataMatrixSymbol);
                            // DataMatrix系シンボル
                            int nCellSizeH;
                            int nCellSizeV;
                            var oTwoDimensionCodeSettings = oTwoDimensionCode.TwoDimensionCodeSettings;
                            if (oTwoDimensionCodeSettings is BaseDataMatrixSettings)
                            {
                                var oDataMatrixSettings = (BaseDataMatrixSettings)oTwoDimensionCodeSettings;
                                nCellSizeH = oDataMatrixSettings.CellSizeH;
                                nCellSizeV = oDataMatrixSettings.CellSizeV;
                            }
                            else
                            {
                                // ありえないけど
                                nCellSizeH = 1;
                                // Settings outside BaseDataMatrixSettings fall back to a 1 by 1
                                // cell.
                                nCellSizeV = 1;
                            }

                            // DataMatrixSymbolかチェック
                            if (oTargetSymbol.GetSymbolDrawingResult(nCellSizeH, nCellSizeV) != 0)
                            {
                                // 印字項目[%1]の図形生成チェックに失敗しました。\n設定値を見直してください。
                                ShowError("Err07010105", oTwoDimensionCode.Name);
                                return false;
                            }
                        }
                        else if (oSymbolObj is MaxiSymbol)
                        {
                            // MaxiCode symbols are checked with no size parameters.
                            MaxiSymbol oTargetSymbol = (oSymbolObj as MaxiSymbol);
                            // Maxiシンボル
                            if (oTargetSymbol.GetSymbolDrawingResult() != 0)
                            {
                                // 印字項目[%1]の図形生成チェックに失敗しました。\n設定値を見直してください。
                                ShowError("Err07010105", oTwoDimensionCode.Name);
                                return false;
                            }
                        }
                    }
                }
                // Reaching this line means every enabled check passed or was skipped. sData holds
                // the final prepared string.
                return true;
            }
            finally
            {
                // Runs after every return and before any exception propagates, so the caller's
                // array is always filled with the current sData.
                oData[0] = sData;
            }
        }

        #endregion // GetTwoDimensionCodeData

        #region GetCompositeSymbolData

        /// <summary>
        /// 複合シンボル印字項目データ取得処理
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oCompositeSymbol">複合シンボルクラス</param>
        /// <param name="sVariableData">外部検索データ文字列配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか否か</param>
        /// <param name="oData">シンボルデータ</param>
        /// <returns>True:成功、False:失敗</returns>
        private bool GetCompositeSymbolData(int nLayoutType, CompositeSymbol oCompositeSymbol,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData)
        {
            // The same output pattern as the two-dimensional method: the finally block always
            // stores sData, which stays empty until the two parts are joined below.
            oData = new string[1];
            string sData = string.Empty;
            try
            {
                // プリンタ定義シンボル情報取得
                var oSymbol = m_oPrinter.PrinterInfo.Symbols
                    .Where(oItem => oItem.SymbolBasic.Type == oCompositeSymbol.CompositeType) .FirstOrDefault();
                // エラーチェック
                if (oSymbol == null)
                {
                    // 印字項目[%1]で使用しているプリンタ機種に該当する複合シンボルが存在しません。
                    ShowError("Err07050101", oCompositeSymbol.Name);
                    // No matching composite symbol for this printer model. Both parts are left
                    // unresolved and the output is empty.
                    return false;
                }
                // The composite carries two parts. They are resolved separately and later joined
                // with '|' into sData.
                var sData1 = string.Empty;
                var sData2 = string.Empty;
                // Either item can stay null: always for paste data, or when its variable lookup
                // fails or is skipped.
                VariableItem oVariableItem1 = null;
                VariableItem oVariableItem2 = null;
                bool bIsMLV6OrLater = false;
                if (m_oLayoutFile != null)
                {
                    // レイアウトファイルがテスト印字用の擬似レイアウト（2020/4/5現在、テスト印字プレビュー用での利用のみ）の場合はレイアウトファイルバージョンに依存しない、
                    bIsMLV6OrLater = m_oLayoutFile.IsFileVersionAtLeast(9,
                        EnumMLFileFormat.MLV6, true);
                }
                // データタイプにより処理を分岐
                if (oCompositeSymbol.DataType == EnumDataType.Paste)
                {
                    // データタイプが直接入力設定の場合
                    sData1 = oCompositeSymbol.PasteData1;
                    // Paste data supplies both parts directly, with no AI conversion and no
                    // missing-part error.
                    sData2 = oCompositeSymbol.PasteData2;
                    // プレカットコマンドに「直接入力」の文字列をスキップさせる設定
                    oCompositeSymbol.IsSkipPregenerateObject = false;
                    // 可変時レイアウト固定コマンド作成時は変数はスキップ
                    if (m_bIsGenerateFixedDataCommands && bIsVariableLabel)
                    {
                        if (!string.IsNullOrEmpty(oCompositeSymbol.UnderlyingObject))
                        {
                            // 直接入力かつ、複合シンボルプレカットを選択している場合
                            // プレカットコマンドに「直接入力」の文字列をスキップさせる設定
                            oCompositeSymbol.IsSkipPregenerateObject = true;
                            // Unlike the two-dimensional method, the paste parts have not been
                            // joined into sData yet, so a skipped item publishes an empty string.
                            return true;
                        }
                    }
                }
                else
                {
                    // データタイプが可変データの場合
                    if (m_bIsGenerateFixedDataCommands)
                    {
                        // 可変時レイアウト固定コマンド作成時は変数はスキップ
                        sData = "@NOT_PRINT_ITEM@";
                        // This marker reaches the caller unchanged through the finally block,
                        // bypassing joining, trimming and validation.
                        return true;
                    }
                    // These flags record which parts resolved, so the item fails only when both
                    // are missing. bIsSkipData2 lets the part 1 AI check suppress part 2 entirely.
                    bool bIsVariableItem1 = false;
                    bool bIsVariableItem2 = false;
                    bool bIsSkipData2 = false;
                    // 変数データ取得
                    if (!GetVariableData(nLayoutType, sVariableData, oCompositeSymbol.VariableReference1,
                        oCompositeSymbol.VariableNumber1, true, true, out oVariableItem1, out sData1))
                    {
                        // A missing part 1 is not an error by itself. It simply contributes an
                        // empty string.
                        sData1 = string.Empty;
                    }
                    else
                    {
                        bIsVariableItem1 = true;
                        // AIコード情報変数の場合
                        if (oVariableItem1.Type == EnumVariableType.Symbol &&
                            oVariableItem1.SymbolSettings.SymbolType == EnumSymbolType.AI)
                        {
                            // Only the two DataBar family flags apply to composites. The
                            // DataMatrix, QR and incremental arguments are always passed as false
                            // below.
                            bool bGs1_DataBar_Expanded_Family = false;
                            bool bGs1_DataBar_Family          = false;
                            // EnumSymbolTypes.Gs1DataBar_Expanded/EnumSymbolTypes.Gs1DataBar_ExpandedStacked/
                            // EnumSymbolTypes.Gs1DataBar_ExpandedComposite/EnumSymbolTypes.Gs1DataBar_ExpandedStackedCompositeの場合はbIsGroupLinked=Trueで変換
                            if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                            {
                                bGs1_DataBar_Expanded_Family = true;
                            }
                            // EnumSymbolTypes.Gs1DataBar_Omnidirectional/EnumSymbolTypes.Gs1DataBar_Truncated/
                            // EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional/EnumSymbolTypes.Gs1DataBar_Stacked/
                            // EnumSymbolTypes.Gs1DataBar_Limitedの場合はbIsGroupLinked=Falseで変換
                            else if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite)
                            {
                                // The non-expanded DataBar composite types share this flag, which
                                // also enables the AI "01" restriction that follows.
                                bGs1_DataBar_Family = true;
                            }
                            // The AI editor is fetched once and used both for the "01" restriction
                            // and for the conversion.
                            var oAIEdit = oVariableItem1.GetAIEdit();
                            // 項目１にAI"01"以外が含まれる場合は項目１を空文字列とし、項目２は取得しない
                            if (bGs1_DataBar_Family && oAIEdit != null && !oAIEdit.IsOnlyAIContained(sData1, "01"))
                            {
                                // For non-expanded DataBar composites, part 1 must contain only AI
                                // "01". If IsOnlyAIContained returns false, part 1 is blanked and
                                // part 2 is never fetched.
                                bIsSkipData2 = true;
                                sData1 = string.Empty;
                            }
                            // The conversion still runs after a blanking, on the empty string, so
                            // a restriction hit can produce the AI warning or error below.
                            bool bStatus = oAIEdit
                                                 .MakeBarcodeString(m_oMLEncoding, sData1, bGs1_DataBar_Expanded_Family, bGs1_DataBar_Family, false, false, false, out string sData01, out string tDummy);
                            if (!bStatus)
                            {
                                // AIチェックエラー
                                if (bIsMLV6OrLater && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                {
                                    // An MLV6-or-later layout with IsAIDataConvert enabled turns
                                    // the conversion failure into a hard error, naming the part 1
                                    // variable.
                                    ShowError("Err07010102", oVariableItem1.Name);
                                    return false;
                                }
                                else
                                {
                                    // AIデータ内に正しい"{}"形式のAIが存在しないため、空文字列に変換
                                    sData01 = string.Empty;
                                    // Otherwise part 1 becomes empty, a warning is shown, and part
                                    // 2 is still processed.
                                    ShowError("Wrn07010102", oVariableItem1.Name);
                                }
                            }
                            // The converted text replaces part 1. The second conversion output is
                            // discarded here too.
                            sData1 = sData01;
                        }
                    }
                    // 項目１の処理で項目２の取得が不要となった場合、
                    // 項目２を取得しに行かず空文字列とする。
                    if (bIsSkipData2 || !GetVariableData(nLayoutType, sVariableData, oCompositeSymbol.VariableReference2,
                        oCompositeSymbol.VariableNumber2, true, true, out oVariableItem2, out sData2))
                    {
                        // Short-circuit: when bIsSkipData2 is set, GetVariableData is not called.
                        // oVariableItem2 stays null and bIsVariableItem2 stays false.
                        sData2 = string.Empty;
                    }
                    else
                    {
                        // Marks part 2 as resolved before conversion, so even an empty converted
                        // result counts toward the both-missing check.
                        bIsVariableItem2 = true;
                        // AIコード情報変数の場合
                        if (oVariableItem2.Type == EnumVariableType.Symbol &&
                            oVariableItem2.Type == EnumVariableType.Symbol &&
                            oVariableItem2.SymbolSettings.SymbolType == EnumSymbolType.AI)
                        {
                            bool bGs1_DataBar_Expanded_Family = false;
                            bool bGs1_DataBar_Family          = false;
                            // EnumSymbolTypes.Gs1DataBar_Expanded/EnumSymbolTypes.Gs1DataBar_ExpandedStacked/
                            // EnumSymbolTypes.Gs1DataBar_ExpandedComposite/EnumSymbolTypes.Gs1DataBar_ExpandedStackedCompositeの場合はbIsGroupLinked=Trueで変換
                            if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                            {
                                bGs1_DataBar_Expanded_Family = true;
                            }
                            // EnumSymbolTypes.Gs1DataBar_Omnidirectional/EnumSymbolTypes.Gs1DataBar_Truncated/
                            // EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional/EnumSymbolTypes.Gs1DataBar_Stacked/
                            // EnumSymbolTypes.Gs1DataBar_Limitedの場合はbIsGroupLinked=Falseで変換
                            else if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite ||
                                oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite)
                            {
                                bGs1_DataBar_Family = true;
                            }
                            // Part 2 goes through the same conversion, with the same family flags
                            // as part 1.
                            bool bStatus = oVariableItem2.GetAIEdit()
                                                 .MakeBarcodeString(m_oMLEncoding, sData2, bGs1_DataBar_Expanded_Family, bGs1_DataBar_Family, false, false, false, out string sData01, out string tDummy);
                            if (!bStatus)
                            {
                                // AIチェックエラー
                                if (bIsMLV6OrLater && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                {
                                    ShowError("Err07010102", oVariableItem2.Name);
                                    // Same escalation rule as for part 1, but this error names the
                                    // part 2 variable.
                                    return false;
                                }
                                else
                                {
                                    // AIデータ内に正しい"{}"形式のAIが存在しないため、空文字列に変換
                                    sData01 = string.Empty;
                                    // Part 2 becomes empty, so it will not be joined below because
                                    // bIsData2Exists tests for a non-empty string.
                                    ShowError("Wrn07010102", oVariableItem2.Name);
                                }
                            }
                            // Stores the converted part 2 text. It is still untrimmed at this
                            // point.
                            sData2 = sData01;
                        }
                    }
                    // 項目１，２共に変数データが取得できなかったときはエラー
                    if (!bIsVariableItem1 && !bIsVariableItem2)
                    {
                        // 印字項目[%1]に指定されている可変文字列が存在しません。\nレイアウト拡張ファイルの印字項目[%1]を確認してください。
                        ShowError("Err07010101", oCompositeSymbol.Name);
                        // Reached only when neither lookup succeeded. Part 1 resolving with part 2
                        // skipped by the "01" rule still counts as success.
                        return false;
                    }
                }

                // 項目2が存在する場合、データをコンバート
                bool bIsData2Exists = !string.IsNullOrEmpty(sData2);

                // 末尾スペース除去
                if (oSymbol.VariableLength && oCompositeSymbol.IsRemoveTrailingSpaces)
                {
                    // 項目2が存在する場合
                    if (bIsData2Exists) {
                        // When part 2 is non-empty, only part 2 is trimmed. Part 1 keeps any
                        // trailing spaces, since they end up before the '|' separator.
                        bool bIsBinaryData = false;
                        // 文字列入力用変数のバイナリ入力の場合はかつ、バイナリ入力フィールドで「0x05」入力時の対応
                        if (oCompositeSymbol.DataType == EnumDataType.Variable && oVariableItem2 != null) {
                            if (oVariableItem2.IsBinaryData && !string.IsNullOrEmpty(sData2) && sData2[sData2.Length - 1] == 0x05) {
                                // Same trailing 0x05 handling as in the two-dimensional method,
                                // applied to part 2's variable.
                                bIsBinaryData = true;
                                // 17.08.02.R17 1次修正一覧202.[Q17080501]末尾の制御文字が\u0005のときはそのままにする
                                // 末尾の制御文字を削除したあとにTrimEndを行って、0x05を追加する('{' + '\u0005' + '}'の形式で入力された場合は末尾スペース除去が行われないため)
                                sData2 = sData2.Remove(sData2.Length - 1);
                            }
                        }
                        // バイナリ入力時は最末尾の制御コード「\u0005」を残して、残りの文字列にTrimEndを実施する
                        sData2 = sData2.TrimEnd();
                        // Puts back the 0x05 removed before trimming.
                        if (bIsBinaryData) {
                            m_oStringBuilder.Clear();
                            m_oStringBuilder.Append(sData2);
                            m_oStringBuilder.Append((char)0x05);
                            sData2 = m_oStringBuilder.ToString();
                        }
                    // 項目1のみ存在する場合
                    } else {
                        // 項目1に区切り文字が含まれる場合
                        if (sData1.Contains('|')) {
                            // With no part 2, part 1 is trimmed only when it already contains '|'.
                            // For example, "A|B  " becomes "A|B", while "AB  " is left unchanged.
                            bool bIsBinaryData = false;
                            // 文字列入力用変数のバイナリ入力の場合はかつ、バイナリ入力フィールドで「0x05」入力時の対応
                            if (oCompositeSymbol.DataType == EnumDataType.Variable && oVariableItem1 != null) {
                                if (oVariableItem1.IsBinaryData && !string.IsNullOrEmpty(sData1) && sData1[sData1.Length - 1] == 0x05) {
                                    bIsBinaryData = true;
                                    // 17.08.02.R17 1次修正一覧202.[Q17080501]末尾の制御文字が\u0005のときはそのままにする
                                    // 末尾の制御文字を削除したあとにTrimEndを行って、0x05を追加する('{' + '\u0005' + '}'の形式で入力された場合は末尾スペース除去が行われないため)
                                    sData1 = sData1.Remove(sData1.Length - 1);
                                }
                            }
                            // バイナリ入力時は最末尾の制御コード「\u0005」を残して、残りの文字列にTrimEndを実施する
                            sData1 = sData1.TrimEnd();
                            // Puts back the 0x05 removed before trimming.
                            if (bIsBinaryData) {
                                m_oStringBuilder.Clear();
                                m_oStringBuilder.Append(sData1);
                                m_oStringBuilder.Append((char)0x05);
                                sData1 = m_oStringBuilder.ToString();
                            }
                        }
                    }
                }
                // データの結合
                m_oStringBuilder.Length = 0;
                // Joins the two parts. For example, "ABC" and "XYZ" give "ABC|XYZ". An empty part
                // 2 gives just "ABC", and an empty part 1 gives "|XYZ".
                m_oStringBuilder.Append(sData1);
                if (bIsData2Exists)
                {
                    m_oStringBuilder.Append('|');
                    m_oStringBuilder.Append(sData2);
                }
                sData = m_oStringBuilder.ToString();
                // LV2以降の場合はデータチェック
                if (bIsMLV6OrLater && m_oPrintOperationSettings.ErrorSettings.IsSymbolDrawing
                    && !m_bIsGenerateFixedDataCommands)
                {
                    // The same gating as the two-dimensional method: MLV6-or-later,
                    // IsSymbolDrawing enabled, and not fixed-data generation.
                    bool bIsDrawingTarget = false;
                    PrintableObject(nLayoutType, sVariableData, oCompositeSymbol,
                        out bIsDrawingTarget);
                    // 印字対象の場合のみ二次元シンボルチェックを実施
                    if (bIsDrawingTarget)
                    {
                        // Decides whether part 1 is shortened for validation further down. It is
                        // read before any bytes are produced.
                        bool bIsRemoveLastByte = LibUI.IsRemoveLastByte(oCompositeSymbol);
                        Encoding oEncoding;
                        // Here there is no DataEncoding override and no try/catch, so a failing
                        // GetEncoding call propagates out of the method after the finally block
                        // runs.
                        if (m_oPrinter == null || m_oPrinter.BasicInfo == null || m_oPrinter.BasicInfo.Codepage == null)
                            oEncoding = Encoding.Default;
                        else
                            oEncoding = Encoding.GetEncoding(m_oPrinter.BasicInfo.Codepage);
                        // Splits the joined string at the first '|'. For example, "ABC|XYZ" gives
                        // index 3, part 1 "ABC" and part 2 "XYZ". Index 0 means part 1 is absent,
                        // and -1 means part 2 is absent.
                        int    nIndex     = sData.IndexOf('|');
                        string sTempData2;
                        byte[] bData1;
                        byte[] bData2;
                        if (nIndex == 0)
                        {
                            // データ1が存在しない場合
                            sTempData2 = sData.Substring(1);
                            // A null array marks the absent part for the validators and the symbol
                            // builder.
                            bData1     = null;
                            bData2     = CommandBuilder.GetByteData(sTempData2, oEncoding, false);
                        }
                        else if (nIndex == -1)
                        {
                            // Data2が存在しない場合
                            var sTempData = sData;
                            sTempData2 = string.Empty;
                            bData1     = CommandBuilder.GetByteData(sTempData, oEncoding, false);
                            // Part 2 is absent, so its bytes are null.
                            bData2     = null;
                        }
                        else
                        {
                            // 両方のデータが存在する場合
                            var sTempData = sData.Substring(0, nIndex);
                            sTempData2 = sData.Substring(nIndex + 1);
                            bData1     = CommandBuilder.GetByteData(sTempData, oEncoding, false);
                            // Both parts are converted with the same printer encoding.
                            bData2     = CommandBuilder.GetByteData(sTempData2, oEncoding, false);
                        }
                        // 17.08.03.R08 2次修正一覧056.[Q17073101]GS1DataBar使用時の最終文字は制御文字の場合があるので1Byte目を0として仮定する
                        // 17.08.31.R17 1次修正一覧218.[Q17081403]複合シンボルの場合は末尾の文字を一時的に削る
                        if (bIsRemoveLastByte && bData1 != null) {
                            // データの文字数が16桁
                            string sTempData = m_oMLEncoding.Encoding.GetString(bData1);
                            // A 16-character part 1 starting with "01" is cut to its first 15
                            // characters, and then characters 2 to 14 are kept. For example,
                            // "0112345678901231" becomes "1234567890123". This affects only the
                            // bytes validated here: sData and the published output keep the full
                            // text.
                            if (!string.IsNullOrEmpty(sTempData) && sTempData.Length == 16
                                // 先頭の2桁が"01"
                                && sTempData.StartsWith("01")) {
                                // 17.09.01.R17 複合シンボルのみ最終文字を除常
                                sTempData = sTempData.Substring(0, 15);
                                // 先頭の"01"を除いた13桁を取得
                                sTempData = sTempData.Substring(2, 13);
                                // The shortened text is decoded with m_oMLEncoding but re-encoded
                                // with the printer encoding.
                                bData1 = CommandBuilder.GetByteData(sTempData, oEncoding, false);
                            }
                        }
                        // Both range checks run whatever the result of the first. Either failure
                        // throws into the shared catch, which reports the item error.
                        try
                        {
                            // 入力データに対してシンボルチェックを実行
                            LibUI.ValidateSymbolData(bData1, bData2, oCompositeSymbol.Name + "Data1",
                                oCompositeSymbol.Name + "Data2", oCompositeSymbol, oEncoding);
                            bool bIsValid = true;
                            if (!oSymbol.InCharRange(bData1, EnumCode128Types.Default)) {
                                bIsValid = false;
                            }
                            if (!oSymbol.InCharRange2(bData2)) {
                                bIsValid = false;
                            }
                            if (!bIsValid) {
                                throw new InvalidOperationException("SymbolDrawingError_CompositeSymbol");
                            }
                        }
                        catch
                        {
                            // 印字項目[%1]の入力可能文字チェックに失敗しました。\n設定文字を見直してください。
                            ShowError("Err07010105", oCompositeSymbol.Name);
                            return false;
                        }
                        // The drawing check only applies when the builder returns a
                        // GS1CompositeSymbol. Any other result passes unchecked.
                        var oSymbolObj = oCompositeSymbol.GetSymbol(bData1, bData2, 0, m_oPrinter);
                        if (oSymbolObj is GS1CompositeSymbol)
                        {
                            GS1CompositeSymbol oTargetSymbol = (oSymbolObj as GS1CompositeSymbol);
                            // The magnification serves as the cell size. The row count comes from
                            // the composite height, clamped to at least 1.
                            int                nCellSize     = oCompositeSymbol.Magnification;
                            int                nRowCount     = 1;
                            var                eSymbolType     = oTargetSymbol.SymbolType;
                            switch (eSymbolType)
                            {
                                case GS1CompositeSymbol.SymbolTypes.UpcA:
                                case GS1CompositeSymbol.SymbolTypes.UpcE:
                                    // UPC-A and UPC-E use the composite height directly as the row
                                    // count.
                                    nRowCount = Math.Max(oCompositeSymbol.CompositeHeight, 1);
                                    break;
                                default:
                                    // Other types divide by the magnification using integer
                                    // division. For example, height 10 and magnification 3 give 3
                                    // rows, and height 2 gives 0, raised to 1.
                                    nRowCount = Math.Max(oCompositeSymbol.CompositeHeight / oCompositeSymbol.Magnification, 1);
                                    break;
                            }
                            // 複合シンボルの図形生成チェック
                            if (oTargetSymbol.GetSymbolDrawingResult(nCellSize, nRowCount) != 0)
                            {
                                // 印字項目[%1]の図形生成チェックに失敗しました。\n設定値を見直してください。
                                ShowError("Err07010105", oCompositeSymbol.Name);
                                // A non-zero drawing result fails the item with the same error
                                // code as the character check.
                                return false;
                            }
                        }
                    }
                }
                // All enabled checks passed or were skipped. sData holds the joined parts.
                return true;
            }
            finally
            {
                // Runs on every exit path, so the caller's array always holds the current sData,
                // which is empty if the method returned before the join.
                oData[0] = sData;
            }
        }

        #endregion // GetCompositeSymbolData

		#endregion // Methods(Etcetera)

		#endregion // Methods
	}
}
