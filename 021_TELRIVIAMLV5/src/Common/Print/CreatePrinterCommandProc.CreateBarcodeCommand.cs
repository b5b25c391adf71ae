using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Design.Data.DefaultItem;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print.Data.Base;
using TELRIVIA.MLV5.Common.Print.Support;
using TELRIVIA.MLV5.Common.Settings;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using LanbeVo.Designer.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Print {
  /// <summary>
  /// プリントコマンド作成
  /// </summary>
  public partial class CreatePrinterCommandProc {

    /// <summary>
    /// 二次元コードのデータ取得処理
    /// </summary>
    /// <param name="nLayoutType">レイアウトパターン種別</param>
    /// <param name="oTwoDimensionCode">二次元コードオブジェクト</param>
    /// <param name="sVariableData">書き換えデータ</param>
    /// <param name="bIsVariableLabel">可変ラベルフラグ</param>
    /// <param name="oData">データ</param>
    /// <returns>
    /// true：取得成功
    /// false：取得失敗
    /// </returns>
    private bool GetTwoDimensionCodeData(int nLayoutType, TwoDimensionCode oTwoDimensionCode, string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

      // The array always has one slot. The finally block below copies sData into it on every exit,
      // so a false return still leaves the partial or empty string in oData[0]. The early true
      // returns hand back the paste data or the not-print marker.
      oData = new string[1];
      // Stays empty if the method fails before any data is taken, for example when the printer
      // lacks this code type.
      string sData = string.Empty;

      // This try has no catch. It only guarantees the finally assignment, and exceptions raised
      // inside it still reach the caller.
      try {
        // 二次元コード情報を取得
        Symbol oSymbol = m_oPrinter.PrinterInfo.Symbols
                         .Where(oItem => oItem.SymbolBasic.Type == oTwoDimensionCode.TwoDimensionCodeType)
                         .FirstOrDefault();

        // プリンタが対応していない場合
        if (oSymbol == null) {
          // The printer's symbol list has no entry for this code type, so nothing can be printed.
          // The object name fills the message, and oData[0] ends up empty.
          ShowError("Err07040101", oTwoDimensionCode.Name);
          return false;
        }

        // 変数情報
        VariableItem oVariable = null;

        // ML6以上には内部的に変換したデータを確認する
        bool IsMLV6Higher = false;
        // Without a layout file the version test is skipped and the object counts as older than
        // MLV6. That disables both the fatal AI conversion error and the whole drawing check
        // further down.
        if (this.m_oLayoutFile != null)
          IsMLV6Higher = this.m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);

        // Constant uses the paste data as it is, and every other data type is resolved as a
        // variable in the default branch.
        switch (oTwoDimensionCode.DataType) {
          case EnumDataType.Constant:
            // 固定データの場合
            sData = oTwoDimensionCode.PasteData;
            // 静的可変処理では、事前生成を使用するか判断
            oTwoDimensionCode.IsSkipPregenerateObject = false;
            // The skip flag is reset first so a value from an earlier call cannot carry over. It
            // is set only when fixed-data commands are generated for a variable label and the
            // object refers to an underlying pre-generated object. In that case the method returns
            // at once with the paste data and skips trimming and the drawing check.
            if (this.m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oTwoDimensionCode.UnderlyingObject)) {
              // 静的可変処理の場合かつ、外部参照する事前生成情報あり
              // つまり、事前生成が更新されていれば、コマンドは既に通知されているため、ここでは処理が不要なのです。
              oTwoDimensionCode.IsSkipPregenerateObject = true;
              return true;
            }
            break;
          // In fixed-data generation variable objects are not resolved at all.
          default:
            // 固定データ書き込み時は未出力対象とする
            if (this.m_bIsGenerateFixedDataCommands) {
              // The marker is stored in sData before the return, so the finally block passes it to
              // the caller as the data, together with a true result.
              sData = "@NOT_PRINT_ITEM@";
              return true;
            }
            else {
              // 変数データの場合
              if (!GetVariableData(nLayoutType, sVariableData,
                                 oTwoDimensionCode.VariableReference, oTwoDimensionCode.VariableNumber, true, true,
                                 out oVariable, out sData)) {
                // 取得に失敗した場合
                if (oTwoDimensionCode.VariableReference == EnumVariableReference.Global) {
                  // The message depends only on where the variable is looked up: the global
                  // settings or the per-label settings.
                  ShowError("Cmp00000321");                             // グローバルの設定値が大きい場合
                } else {
                  ShowError("Cmp00000320");                             // ラベル毎の設定値が大きい場合
                }
                return false;
              }

              // 自動生成の場合は強制的に書き換えます
              if (oVariable.Type == EnumVariableType.Symbol && oVariable.SymbolSettings.SymbolType == SymbolSettings.EnumSymbolType.Auto) {

                /*マズは事前整理をしていきます。*/
                bool IsGs1DataBarExpanded = false;
                bool IsGs1DataBarOmnidirectional = false;
                bool IsGs1DataMatrix = false;
                bool IsGs1QrCode = false;

                // The code type selects at most one of the four GS1 flags passed to
                // MakeBarcodeString. Any other type, such as a plain QR code, leaves all four
                // false.
                EnumSymbolTypes oEnum = oTwoDimensionCode.TwoDimensionCodeType;

                // GSワンデータバー拡張
                if (oEnum == EnumSymbolTypes.Gs1DataBar_Expanded || oEnum == EnumSymbolTypes.Gs1DataBar_ExpandedStacked || oEnum == EnumSymbolTypes.Gs1DataBar_ExpandedComposite || oEnum == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite) {
                  IsGs1DataBarExpanded = true;
                }
                // GSワンデータバー全方向
                else if (oEnum == EnumSymbolTypes.Gs1DataBar_Omnidirectional || oEnum == EnumSymbolTypes.Gs1DataBar_Truncated || oEnum == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional || oEnum == EnumSymbolTypes.Gs1DataBar_Stacked || oEnum == EnumSymbolTypes.Gs1DataBar_Limited) {
                  IsGs1DataBarOmnidirectional = true;
                }
                // GS1_DataMatrix
                else if (oEnum == EnumSymbolTypes.Gs1_DataMatrix) {
                  // Inside this branch the comparison is always true, so this is the same as
                  // assigning true.
                  IsGs1DataMatrix = oEnum == EnumSymbolTypes.Gs1_DataMatrix;
                }
                // GS1_QRCode
                else if (oEnum == EnumSymbolTypes.Gs1_QrCode) {
                  IsGs1QrCode = oEnum == EnumSymbolTypes.Gs1_QrCode;
                }
                /*↑ 事前整理おわり　以下ここから強制的問題の書き換え処理を行います。*/

                // AIVariableEdit.MakeBarcodeStringメソッドを使ってパターン判定処理を行います
                string sFinalValue;
                string sErrorID;
                // The returned AIEdit is used directly here, unlike the composite method, which
                // tests the first part's AIEdit for null.
                var oAIEdit = oVariable.GetAIEdit();
                bool result = oAIEdit.MakeBarcodeString(m_oMLEncoding, sData, IsGs1DataBarExpanded, IsGs1DataBarOmnidirectional, IsGs1DataMatrix, IsGs1QrCode, false, out sFinalValue, out sErrorID);

                // A conversion failure is fatal only for MLV6 or newer files with IsAIDataConvert
                // set. Otherwise a warning is shown and printing continues with an empty string in
                // place of the data. sErrorID is never read.
                if (!result) {
                  if (IsMLV6Higher && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert) {
                    ShowError("Err07010102", oVariable.Name);
                    return false;
                  }
                  else {
                    sFinalValue = string.Empty;
                    ShowError("Wrn07010102", oVariable.Name);
                  }
                }

                sData = sFinalValue;
              }

              // 前後の付加文字を付ける
              m_oStringBuilder.Length = 0;
              // m_oStringBuilder is a shared field, so its length is cleared just before this.
              // Prefix and suffix are added only to variable data, never to constant paste data.
              m_oStringBuilder.Append(oTwoDimensionCode.VariablePrefix);
              m_oStringBuilder.Append(sData);
              m_oStringBuilder.Append(oTwoDimensionCode.VariableSuffix);
              sData = m_oStringBuilder.ToString();
              break;
            }
        }

        // 入力文字列がバイナリデータの場合
        // 末尾最後にバイナリデータを見つけて削除する
        if (oSymbol.VariableLength && oTwoDimensionCode.IsRemoveTrailingSpaces) {
          // Trimming applies only when the printer symbol is variable length and the object asks
          // for trailing space removal.
          bool hasBinaryData = false;
          // A variable marked as binary data may end with character 5, which TrimEnd does not
          // remove. That character is cut off first, the spaces before it are trimmed, and it is
          // then appended again. Example: "AB  " plus char 5 becomes "AB" plus char 5.
          if (oTwoDimensionCode.DataType == EnumDataType.Variable && oVariable != null &&
              oVariable.IsBinaryData && !string.IsNullOrEmpty(sData) && sData[sData.Length - 1] == (char)5) {
            hasBinaryData = true;
            sData = sData.Remove(sData.Length - 1);
          }
          // For data without that marker this is a plain trim of trailing white space, and leading
          // white space is kept.
          sData = sData.TrimEnd();
          if (hasBinaryData) {
            this.m_oStringBuilder.Clear();
            this.m_oStringBuilder.Append(sData).Append((char)5);
            sData = this.m_oStringBuilder.ToString();
          }
        }

        // MLV6以上の場合
        if (IsMLV6Higher && m_oPrintOperationSettings.ErrorSettings.IsSymbolDrawing && !this.m_bIsGenerateFixedDataCommands) {
          // The drawing check runs only for MLV6 or newer layouts with IsSymbolDrawing enabled and
          // outside fixed-data generation.
          bool IsPrintableObject = false;
          // Any exception from PrintableObject is swallowed and leaves IsPrintableObject false,
          // which skips the whole check and lets the data through.
          try {
            PrintableObject(nLayoutType, sVariableData, oTwoDimensionCode, out IsPrintableObject);
          }
          catch { }
          if (IsPrintableObject) {
            // 描画チェック処理 シンボル
            // 入力モードがバイナリの場合
            bool hasBinarySQrSettings = false;
            // A QR-family settings object in binary input mode, or any GS1 QR or rMQR settings,
            // switches the byte conversion to the object's own DataEncoding instead of the printer
            // code page.
            var oSQrSettings = oTwoDimensionCode.TwoDimensionCodeSettings as BaseQRSettings;
            if (oSQrSettings != null &&
              (oSQrSettings.InputMode == EnumInputMode.Binary || oSQrSettings is GS1QRSettings || oSQrSettings is RMQRSettings)) {
              hasBinarySQrSettings = true;
            }

            // 使用してる文字コードを取得
            Encoding oEncoding;
            try {
              // Encoding.Default is used when no printer, basic info or code page is available.
              if (m_oPrinter == null || m_oPrinter.BasicInfo == null || m_oPrinter.BasicInfo.Codepage == null) {
                oEncoding = Encoding.Default;
              }
              else {
                oEncoding = Encoding.GetEncoding(m_oPrinter.BasicInfo.Codepage);

                // サイズ調査はExcel縛りではなく内部エンコードに対して
                // シンボルデータの場合
                if (hasBinarySQrSettings) {
                  // A DataEncoding other than these three cases keeps the printer code page
                  // encoding chosen just above.
                  switch (oSQrSettings?.DataEncoding) {

                    // UTF8の場合
                    case EnumDataEncoding.UTF8:
                      oEncoding = Encoding.UTF8;
                      break;

                    // IBM-850の場合
                    case EnumDataEncoding.IBM00858:
                      oEncoding = Encoding.GetEncoding("IBM00858");
                      break;

                    // Shift-JISの場合
                    case EnumDataEncoding.ShiftJIS:
                      oEncoding = Encoding.GetEncoding("shift_jis");
                      break;
                  }
                }
              }
            }
            catch {
              // Any failure to obtain an encoding, such as an unknown code page name, falls back
              // to Encoding.Default instead of failing the item.
              oEncoding = Encoding.Default;
            }

            // シンボル描画チェック
            try {
              // The byte count depends on the encoding chosen above. For example, a hiragana
              // character takes three bytes in UTF8 but two in Shift_JIS, which matters for
              // capacity checks.
              byte[] checkByteData = oEncoding.GetBytes(sData);
              LibUI.ValidateSymbolData(checkByteData, oTwoDimensionCode.Name, oTwoDimensionCode, oEncoding);
              bool bResult = true;
              // InCharRange tests the bytes against the printer symbol's allowed characters. The
              // explicit throw routes a range failure into the same catch as a validation
              // exception.
              if (!oSymbol.InCharRange(checkByteData, EnumCode128Types.Default)) {
                bResult = false;
              }
              if (!bResult) {
                throw new InvalidOperationException("SymbolDrawingError_TwoDimensionCode");
              }
            }
            catch {
              // Validation exceptions and character range failures both end in this same drawing
              // error for the object.
              ShowError("Err07010105", oTwoDimensionCode.Name);
              return false;
            }

            // 描画用データ取得
            byte[] byteData = oTwoDimensionCode.GetSymbolDrawingCheckByte(sData, oEncoding, false);

            // シンボルオブジェクト取得
            object oSymbolData = oTwoDimensionCode.GetSymbol(byteData, m_oPrinter, false);

            // シンボル描画チェック処理
            if (oSymbolData is QRSymbol) {
              // Only QR, PDF417, DataMatrix and MaxiCode symbol objects are drawing-checked. A
              // symbol object of any other class skips this step and is accepted.
              QRSymbol tmpSymbol = (oSymbolData as QRSymbol);

              // magni and version come from whichever QR settings type the object holds. An
              // unrecognised settings type falls back to magnification 1 and version 0.
              int magni;
              int version;
              object oSetting = oTwoDimensionCode.TwoDimensionCodeSettings;

              // QRコードモデル1の場合
              if (oSetting is QRModelOneSettings) {
                magni = ((QRModelOneSettings)oSetting).CellSize;
                version = (int)((QRModelOneSettings)oSetting).Version;
              }
              // QRコードモデル2の場合
              else if (oSetting is QRModelTwoSettings) {
                magni = ((QRModelTwoSettings)oSetting).CellSize;
                version = (int)((QRModelTwoSettings)oSetting).Version;
              }
              // マイクロQRコードの場合
              else if (oSetting is MicroQRSettings) {
                magni = ((MicroQRSettings)oSetting).CellSize;
                version = (int)((MicroQRSettings)oSetting).Version;
              }
              // セキュリティQRコードの場合
              else if (oSetting is SecurityQRSettings) {
                magni = ((SecurityQRSettings)oSetting).CellSize;
                version = (int)((SecurityQRSettings)oSetting).Version;
              }
              // GS1 QRコード規格の場合
              else if (oSetting is GS1QRSettings) {
                magni = ((GS1QRSettings)oSetting).CellSize;
                version = (int)((GS1QRSettings)oSetting).Version;
              }
              // rMQRコードの場合
              else if (oSetting is RMQRSettings) {
                magni = ((RMQRSettings)oSetting).CellSize;
                version = (int)((RMQRSettings)oSetting).Version;
              }
              else {
                magni = 1;
                version = 0;
              }

              // A nonzero drawing result means the symbol cannot be drawn with these values, so
              // the item fails.
              if (tmpSymbol.GetSymbolDrawingResult(magni, version) != 0) {
                ShowError("Err07010105", oTwoDimensionCode.Name);
                return false;
              }
            }
            else if (oSymbolData is Pdf417Symbol) {
              Pdf417Symbol tmpSymbol = (oSymbolData as Pdf417Symbol);

              int magni_x;
              int magni_y;
              // PDF417 and MicroPDF both use module width as the horizontal factor and module
              // pitch as the vertical factor. Other settings default to 1 and 1.
              object oSetting = oTwoDimensionCode.TwoDimensionCodeSettings;;

              // PDF417の場合
              if (oSetting is PDF417Settings) {
                PDF417Settings setting = (PDF417Settings)oSetting;
                magni_x = setting.MinModuleWidth;
                magni_y = setting.MinModulePitch;
              }
              // マイクロPDFの場合
              else if (oSetting is MicroPDFSettings) {
                MicroPDFSettings setting = (MicroPDFSettings)oSetting;
                magni_x = setting.MinModuleWidth;
                magni_y = setting.MinModulePitch;
              }
              else {
                magni_x = 1;
                magni_y = 1;
              }

              if (tmpSymbol.GetSymbolDrawingResult(magni_x, magni_y) != 0) {
                ShowError("Err07010105", oTwoDimensionCode.Name);
                return false;
              }
            }
            else if (oSymbolData is DataMatrixSymbol) {
              DataMatrixSymbol tmpSymbol = (oSymbolData as DataMatrixSymbol);

              int magni_x;
              int magni_y;
              object oSetting = oTwoDimensionCode.TwoDimensionCodeSettings;

              // DataMatrixの場合
              if (oSetting is BaseDataMatrixSettings) {
                // Any BaseDataMatrixSettings subtype supplies separate horizontal and vertical
                // cell sizes.
                BaseDataMatrixSettings setting = (BaseDataMatrixSettings)oSetting;
                magni_x = setting.CellSizeH;
                magni_y = setting.CellSizeV;
              }
              else {
                magni_x = 1;
                magni_y = 1;
              }

              if (tmpSymbol.GetSymbolDrawingResult(magni_x, magni_y) != 0) {
                ShowError("Err07010105", oTwoDimensionCode.Name);
                return false;
              }
            }
            else if (oSymbolData is MaxiSymbol) {
              // MaxiCode is checked without any size parameters.
              if ((oSymbolData as MaxiSymbol).GetSymbolDrawingResult() != 0) {
                ShowError("Err07010105", oTwoDimensionCode.Name);
                return false;
              }
            }
          } // if (IsPrintableObject) {
        }
      }
      finally {
        // This runs on every return path, including errors, so only the bool result tells success
        // from failure.
        oData[0] = sData;
      }
      return true;
    }

    /// <summary>
    /// 複合シンボルのデータ取得処理
    /// </summary>
    /// <param name="nLayoutType">レイアウトパターン種別</param>
    /// <param name="oCompositeSymbol">複合シンボルオブジェクト</param>
    /// <param name="sVariableData">書き換えデータ</param>
    /// <param name="bIsVariableLabel">可変ラベルフラグ</param>
    /// <param name="oData">データ</param>
    /// <returns>
    /// true：取得成功
    /// false：取得失敗
    /// </returns>
    private bool GetCompositeSymbolData(int nLayoutType, CompositeSymbol oCompositeSymbol, string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

      // Same one-slot contract as the two-dimensional code method. Here sData holds the joined
      // "part1|part2" string only after the join further down.
      oData = new string[1];
      string sData = string.Empty;

      try {

        // 複合シンボル情報を取得
        Symbol oSymbol = m_oPrinter.PrinterInfo.Symbols
                         .Where(oItem => oItem.SymbolBasic.Type == oCompositeSymbol.CompositeType)
                         .FirstOrDefault();

        // プリンタが対応していない場合
        if (oSymbol == null) {
          // The composite has its own error ID for a symbol type the printer does not list.
          ShowError("Err07050101", oCompositeSymbol.Name);
          return false;
        }

        // 複合シンボル用の連絡子
        string sDataPart1 = string.Empty;
        // The two halves are resolved separately and joined later with '|' as a separator.
        string sDataPart2 = string.Empty;

        // 変数情報
        VariableItem oVariable1 = null;
        VariableItem oVariable2 = null;

        // ML6以上には内部的に変換したデータを確認する
        bool IsMLV6Higher = false;
        if (this.m_oLayoutFile != null)
          IsMLV6Higher = this.m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);

        switch (oCompositeSymbol.DataType) {
          case EnumDataType.Constant:
            // 固定データの場合
            sDataPart1 = oCompositeSymbol.PasteData1;
            sDataPart2 = oCompositeSymbol.PasteData2;
            // 静的可変処理では、事前生成を使用するか判断
            oCompositeSymbol.IsSkipPregenerateObject = false;
            // Same skip rule as for two-dimensional codes. Because sData is still empty at this
            // point, this early return leaves an empty string in oData[0], not the paste data.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oCompositeSymbol.UnderlyingObject)) {
              // 静的可変処理の場合かつ、外部参照する事前生成情報あり
              // つまり、事前生成が更新されていれば、コマンドは既に通知されているため、ここでは処理が不要なのです。
              oCompositeSymbol.IsSkipPregenerateObject = true;
              return true;
            }
            break;
          default:
            // 固定データ書き込み時は処理終了
            if (m_bIsGenerateFixedDataCommands) { // 非印刷オブジェクト
              // The marker is stored in sData, so the finally block returns it as the data with a
              // true result.
              sData = "@NOT_PRINT_ITEM@";
              return true;
            }
            else {
              // 変数データの場合
              bool bResult = false;
              bool bErrorBarcode = false;

              // 1つ目の二次元コードの肝
              if (!GetVariableData(nLayoutType, sVariableData,
                                 oCompositeSymbol.VariableReference1, oCompositeSymbol.VariableNumber1, true, true,
                                 out oVariable1, out sDataPart1)) {
                // 取得に失敗した場合
                sDataPart1 = string.Empty;
              }
              else {
                bResult = true;

                // 自動生成の場合は強制的に書き換えます
                if (oVariable1.Type == EnumVariableType.Symbol && oVariable1.SymbolSettings.SymbolType == SymbolSettings.EnumSymbolType.Auto) {

                  /*マズは事前整理をしていきます。*/
                  bool IsGs1DataBarExpanded = false;
                  bool IsGs1DataBarOmnidirectional = false;

                  // Only the Expanded and Omnidirectional composite groups are told apart here.
                  // The DataMatrix and QR flags are always passed as false for composites.
                  EnumSymbolTypes oEnum = oCompositeSymbol.CompositeType;
                  // GSワンデータバー拡張
                  if (oEnum == EnumSymbolTypes.Gs1DataBar_Expanded || oEnum == EnumSymbolTypes.Gs1DataBar_ExpandedStacked || oEnum == EnumSymbolTypes.Gs1DataBar_ExpandedComposite || oEnum == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite) {
                    IsGs1DataBarExpanded = true;
                  }
                  // GSワンデータバー全方向
                  else if (oEnum == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite || oEnum == EnumSymbolTypes.Gs1DataBar_TruncatedComposite || oEnum == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite || oEnum == EnumSymbolTypes.Gs1DataBar_StackedComposite || oEnum == EnumSymbolTypes.Gs1DataBar_LimitedComposite) {
                    IsGs1DataBarOmnidirectional = true;
                  }

                  // AIVariableEdit.MakeBarcodeStringメソッドを使ってパターン判定処理を行います
                  string sFinalValue;
                  string sErrorID;
                  AIEdit oAIEdit = oVariable1.GetAIEdit();
                  // For the omnidirectional family the first part may contain AI 01 only. Data
                  // with any other AI empties the first part and sets bErrorBarcode.
                  if (IsGs1DataBarOmnidirectional) {
                    // AI01以外が含まれていたらエラーとする
                    if (oAIEdit != null && !oAIEdit.IsOnlyAIContained(sDataPart1, "01")) {
                      bErrorBarcode = true;
                      sDataPart1 = string.Empty;
                    }
                  }
                  // This call still runs when the part was just emptied, so the empty string goes
                  // through the same conversion.
                  bool result = oAIEdit.MakeBarcodeString(m_oMLEncoding, sDataPart1, IsGs1DataBarExpanded, IsGs1DataBarOmnidirectional, false, false, false, out sFinalValue, out sErrorID);

                  // Same rule as for two-dimensional codes: a fatal error only for MLV6 or newer
                  // files with IsAIDataConvert set, otherwise a warning and an empty part.
                  if (!result) {
                    if (IsMLV6Higher && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert) {
                      ShowError("Err07010102", oVariable1.Name);
                      return false;
                    }
                    else {
                      sFinalValue = string.Empty;
                      ShowError("Wrn07010102", oVariable1.Name);
                    }
                  }

                  sDataPart1 = sFinalValue;
                }
              }
              // When bErrorBarcode is true, short-circuit evaluation skips the second
              // GetVariableData call. oVariable2 stays null and the second part stays empty.
              if (bErrorBarcode || !GetVariableData(nLayoutType, sVariableData,
                                      oCompositeSymbol.VariableReference2, oCompositeSymbol.VariableNumber2, true, true,
                                      out oVariable2, out sDataPart2)) {
                // 取得に失敗した場合
                sDataPart2 = string.Empty;
              }
              else {
                bResult = true;

                // 自動生成の場合は強制的に書き換えます
                if (oVariable2.Type == EnumVariableType.Symbol && oVariable2.Type == EnumVariableType.Symbol && oVariable2.SymbolSettings.SymbolType == SymbolSettings.EnumSymbolType.Auto) {
                  // GSワンデータバーの場合判定する
                  bool IsGs1DataBarExpanded = false;
                  bool IsGs1DataBarOmnidirectional = false;
                  // The classification repeats the one for the first part and uses the same
                  // composite type.
                  if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite) {
                    IsGs1DataBarExpanded = true;
                  }
                  else if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite) {
                    IsGs1DataBarOmnidirectional = true;
                  }

                  // AIVariableEdit.MakeBarcodeStringメソッドを使ってパターン判定処理を行います
                  string sFinalValue;
                  string sErrorID;
                  // Unlike the first part, the second part's AIEdit is used without a null test.
                  bool result = oVariable2.GetAIEdit().MakeBarcodeString(m_oMLEncoding, sDataPart2, IsGs1DataBarExpanded, IsGs1DataBarOmnidirectional, false, false, false, out sFinalValue, out sErrorID);

                  if (!result) {
                    if (IsMLV6Higher && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert) {
                      ShowError("Err07010102", oVariable2.Name);
                      return false;
                    }
                    else {
                      sFinalValue = string.Empty;
                      ShowError("Wrn07010102", oVariable2.Name);
                    }
                  }

                  sDataPart2 = sFinalValue;
                }
              }

              // どちらも取得できない場合
              if (!bResult) {
                // The item fails only when neither variable could be read. The message follows the
                // second variable's reference kind.
                if (oCompositeSymbol.VariableReference2 == EnumVariableReference.Global) {
                  ShowError("Cmp00000321");                             // グローバルの設定値が大きい場合
                } else {
                  ShowError("Cmp00000320");                             // ラベル毎の設定値が大きい場合
                }
                return false;
              }
              break;
            }
        }

        // 連絡子の作成
        bool bIsPart2 = !string.IsNullOrEmpty(sDataPart2);

        // 入力文字列がバイナリデータの場合
        // 末尾最後にバイナリデータを見つけて削除する
        if (oSymbol.VariableLength && oCompositeSymbol.IsRemoveTrailingSpaces) {
          // 2つ目の二次元コードが存在しない場合
          if (!bIsPart2) {
            // With no second part, the first part is trimmed only when it contains '|'. Otherwise
            // it keeps its trailing spaces.
            if (sDataPart1.Contains('|')) {
              bool hasBinaryData = false;
              if (oCompositeSymbol.DataType == EnumDataType.Variable && oVariable1 != null &&
                  oVariable1.IsBinaryData && !string.IsNullOrEmpty(sDataPart1) && sDataPart1[sDataPart1.Length - 1] == (char)5) {
                hasBinaryData = true;
                sDataPart1 = sDataPart1.Remove(sDataPart1.Length - 1);
              }
              sDataPart1 = sDataPart1.TrimEnd();
              if (hasBinaryData) {
                this.m_oStringBuilder.Clear();
                this.m_oStringBuilder.Append(sDataPart1).Append((char)5);
                sDataPart1 = this.m_oStringBuilder.ToString();
              }
            }
          }
          // 2つ目の二次元コードが存在する場合
          else {
            // With a second part, only that part is trimmed and the first part is left unchanged.
            // The character 5 marker is handled as in the two-dimensional code method.
            bool hasBinaryData = false;
            if (oCompositeSymbol.DataType == EnumDataType.Variable && oVariable2 != null &&
                oVariable2.IsBinaryData && !string.IsNullOrEmpty(sDataPart2) && sDataPart2[sDataPart2.Length - 1] == (char)5) {
              hasBinaryData = true;
              sDataPart2 = sDataPart2.Remove(sDataPart2.Length - 1);
            }
            sDataPart2 = sDataPart2.TrimEnd();
            if (hasBinaryData) {
              this.m_oStringBuilder.Clear();
              this.m_oStringBuilder.Append(sDataPart2).Append((char)5);
              sDataPart2 = this.m_oStringBuilder.ToString();
            }
          }
        }

        // データ文字列
        m_oStringBuilder.Length = 0;
        // Example: parts "0112345678901231" and "10ABC" give "0112345678901231|10ABC". An empty
        // second part gives the first part alone, with no separator.
        m_oStringBuilder.Append(sDataPart1);
        if (bIsPart2) {
          m_oStringBuilder.Append('|');
          m_oStringBuilder.Append(sDataPart2);
        }
        sData = m_oStringBuilder.ToString();

        // MLV6以上の場合
        if (IsMLV6Higher && m_oPrintOperationSettings.ErrorSettings.IsSymbolDrawing && !this.m_bIsGenerateFixedDataCommands) {
          // Same gate as for two-dimensional codes. A swallowed PrintableObject exception also
          // skips the check here.
          bool IsPrintableObject = false;
          try {
            PrintableObject(nLayoutType, sVariableData, oCompositeSymbol, out IsPrintableObject);
          }
          catch { }
          if (IsPrintableObject) {

            // 描画チェック処理 シンボル
            // バーコード本体のデータをバイト配列として取得する
            bool isRemoveLastByte = Support.LibUI.IsRemoveLastByte(oCompositeSymbol);

            // 使用してる文字コードを取得
            Encoding oEncoding;
            // Here the encoding lookup has no try block and no per-settings override, so only the
            // printer code page or Encoding.Default is used.
            if (m_oPrinter == null || m_oPrinter.BasicInfo == null || m_oPrinter.BasicInfo.Codepage == null) {
              oEncoding = Encoding.Default;
            }
            else {
              oEncoding = Encoding.GetEncoding(m_oPrinter.BasicInfo.Codepage);
            }

            // 「|」は分割文字なので、データを分割してバイト配列を取得
            // 一度バイト配列にしないと検証入らないで2度手間になるがこの際それはしゃーねぇことにします
            int dividePoint = sData.IndexOf('|');
            string sByteData1;
            string sByteData2;
            byte[] byteData1;
            byte[] byteData2;
            // The first '|' splits the string. Index 0 means only a second part, -1 means no
            // second part, and any other index means both. Example: "ABC|10X" has dividePoint 3
            // and gives "ABC" and "10X". A null byte array marks a missing part.
            if (dividePoint == 0) {
              sByteData1 = string.Empty;
              sByteData2 = sData.Substring(1);
              byteData1 = null;
              byteData2 = CommandBuilder.GetByteData(sByteData2, oEncoding, false);
            }
            else if (dividePoint == -1) {
              sByteData1 = sData;
              sByteData2 = string.Empty;
              byteData1 = CommandBuilder.GetByteData(sByteData1, oEncoding, false);
              byteData2 = null;
            }
            else {
              sByteData1 = sData.Substring(0, dividePoint);
              sByteData2 = sData.Substring(dividePoint + 1);
              byteData1 = CommandBuilder.GetByteData(sByteData1, oEncoding, false);
              byteData2 = CommandBuilder.GetByteData(sByteData2, oEncoding, false);
            }

            // 文字列の末尾1文字を文字列から削除
            if (isRemoveLastByte && byteData1 != null) {
              // The first part's bytes are decoded with m_oMLEncoding but re-encoded with
              // oEncoding after cutting.
              string remove = m_oMLEncoding.Encoding.GetString(byteData1);
              if (!string.IsNullOrEmpty(remove)) {
                // Only a 16-character string starting with "01" is cut. The first Substring keeps
                // 15 characters and the second drops the leading "01", leaving 13. Example:
                // "0112345678901231" becomes "011234567890123" and then "1234567890123".
                if (remove.Length == 16) {
                  if (remove.StartsWith("01")) {
                    remove = remove.Substring(0, 15);
                    remove = remove.Substring(2, 13);
                    byteData1 = CommandBuilder.GetByteData(remove, oEncoding, false);
                  }
                }
              }
            }

            // シンボル描画チェック
            try {
              // Both parts are validated together, named with the suffixes "Data1" and "Data2",
              // and a null array stands for an absent part.
              LibUI.ValidateSymbolData(byteData1, byteData2, oCompositeSymbol.Name + "Data1", oCompositeSymbol.Name + "Data2", oCompositeSymbol, oEncoding);
              bool bResult = true;
              // InCharRange checks the first part and InCharRange2 the second. If either fails,
              // the throw below sends control to the catch.
              if (!oSymbol.InCharRange(byteData1, EnumCode128Types.Default)) {
                bResult = false;
              }
              if (!oSymbol.InCharRange2(byteData2)) {
                bResult = false;
              }
              if (!bResult) {
                throw new InvalidOperationException("SymbolDrawingError_CompositeSymbol");
              }
            }
            catch {
              ShowError("Err07010105", oCompositeSymbol.Name);
              return false;
            }

            // シンボルオブジェクト取得
            object oSymbolData = oCompositeSymbol.GetSymbol(byteData1, byteData2, 0, m_oPrinter);

            // シンボル描画チェック処理
            if (oSymbolData is GS1CompositeSymbol) {
              GS1CompositeSymbol tmpSymbol = (oSymbolData as GS1CompositeSymbol);

              // Only a GS1CompositeSymbol result is drawing-checked here, and any other returned
              // object is accepted.
              int magni = oCompositeSymbol.Magnification;
              int height = 1;
              switch (tmpSymbol.SymbolType) {
                case GS1CompositeSymbol.SymbolTypes.Gs1DataBar:
                case GS1CompositeSymbol.SymbolTypes.Gs1DataBarExpanded:
                  // DataBar and DataBar Expanded use CompositeHeight directly, and any value below
                  // 1 becomes 1.
                  height = Math.Max(oCompositeSymbol.CompositeHeight, 1);
                  break;
                default:
                  // Other linear types divide the height by the magnification using integer
                  // division. Example: height 10 and magnification 3 give 3, and a result of 0
                  // becomes 1.
                  height = Math.Max(oCompositeSymbol.CompositeHeight / oCompositeSymbol.Magnification, 1);
                  break;
              }
              if (tmpSymbol.GetSymbolDrawingResult(magni, height) != 0) {
                ShowError("Err07010105", oCompositeSymbol.Name);
                return false;
              }
            }
          } // if (IsPrintableObject) {
        }
      }
      finally {
        // Stores the joined string, or the marker or empty string from the early returns, whatever
        // the result.
        oData[0] = sData;
      }
      return true;
    }
  }
}
