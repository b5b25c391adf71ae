/*
 * Builds SBPL print command bytes for two-dimensional symbols and for composite symbols. Each
 * builder first rejects symbol types the printer does not list as supported. It then tries to
 * reuse a previously generated command, looked up by the object's data or, when that data is
 * empty, by its name. Only when no reused command was produced does it fetch a template through a
 * sub key, fill the settings, position and rotation placeholders, splice the encoded data bytes
 * in, and register the result. Both builders end by storing the object in the previous-command
 * history under the same key used for the lookup. They share m_oPrinter for capabilities and
 * encoding, and m_oPregeneratedCommand, which is reset before every template fetch.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷用SBPLコマンド作成
    /// </summary>
    public partial class BodyCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// 2次元シンボルコマンド生成
        /// </summary>
        /// <param name="oTwoDimensionCode"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildTwoDimensionCodeObjectCommand(TwoDimensionCode oTwoDimensionCode, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //対応プリンタか
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oTwoDimensionCode.TwoDimensionCodeType))
            {
                // Thrown before any history lookup or template work, so an unsupported type leaves
                // the previous-command history untouched.
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            //名前
            string sDesignObjectName = oTwoDimensionCode.Name;

            //引き継ぎコマンド生成済みフラグ
            bool isGenerated = false;

            //引継ぎのコマンドを生成できる場合
            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                // With non-empty data the history is searched by object plus data; a true result
                // means a command was already produced from history, and the whole template path
                // below is skipped.
                isGenerated = BuildCommadWithPreviousSBPLCommand_object(oTwoDimensionCode, sDesignObjectData, oDesignSettings);
            }
            else
            {
                // Null or empty data falls back to a lookup by the object's name; the history
                // update at the end splits the same way, so stores and lookups use matching keys.
                isGenerated = BuildCommadWithPreviousSBPLCommand_string(oTwoDimensionCode, sDesignObjectName, oDesignSettings);
            }

            //引き継ぎコマンド生成済みではない場合
            if (!isGenerated)
            {
                #region サブキー用情報

                //微細PDF417
                EnumMicroPDFMode? micropdfcodeMode = null;
                //2次元コード系
                EnumInputMode? inputMode = null;
                //バージョン自動
                bool qrcodeVersionSupport = false;
                //rMQRバージョン自動
                bool rmqrcodeVersionSupport = false;
                //セキュリティQRの場合の捨て文字有無
                bool securitQrCutSpace = false;

                // Collects the sub-key inputs. Each cast uses as, so a settings object of a
                // different class than the symbol type expects yields null, and the property read
                // then throws NullReferenceException. Types not listed here leave every sub-key
                // input at its default.
                switch (oTwoDimensionCode.TwoDimensionCodeType)
                {
                    case EnumSymbolTypes.MicroPdf:
                        // MicroPDF contributes only its mode to the sub key and sets no input
                        // mode.
                        micropdfcodeMode = (oTwoDimensionCode.TwoDimensionCodeSettings as MicroPDFSettings).Mode;
                        break;
                    case EnumSymbolTypes.MicroQr:
                        inputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings).InputMode;
                        break;
                    case EnumSymbolTypes.QrCode_Model1:
                        inputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings).InputMode;
                        break;
                    case EnumSymbolTypes.QrCode_Model2:
                        inputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings).InputMode;
                        break;
                    case EnumSymbolTypes.SecurityQr:
                        inputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings).InputMode;
                        // Marks security QR so that the printer's automatic-version capability is
                        // masked out for it in the next step.
                        securitQrCutSpace = true;
                        break;
                    case EnumSymbolTypes.Gs1_QrCode:
                        inputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings).InputMode;
                        break;
                    case EnumSymbolTypes.RmQr:
                        inputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings).InputMode;
                        rmqrcodeVersionSupport = (oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings).Version == EnumRMQRVersion.Auto;
                        // rMQR forces the version-support flag on whatever the printer reports,
                        // because the following step ORs this value with the printer capability;
                        // rmqrcodeVersionSupport is true only when the rMQR version is Auto.
                        qrcodeVersionSupport = true;
                        break;
                }

                //QRコード系でバージョン自動選択機構拡張を利用する場合
                qrcodeVersionSupport = (m_oPrinter.PrinterInfo.SymbolCommand.QRCodeVersionSupport && !securitQrCutSpace) || qrcodeVersionSupport;

                //サブキー取得
                string sSymbolSubKey = GetSumbolSubKey(oTwoDimensionCode.TwoDimensionCodeType.ToString(),
                    null,
                    null,
                    micropdfcodeMode,
                    inputMode,
                    qrcodeVersionSupport,
                    rmqrcodeVersionSupport);

                //バイナリデータの文字コード
                Encoding binaryEncoding = Encoding.Default;

                //2次元コードの場合
                if (oTwoDimensionCode.TwoDimensionCodeSettings is BaseQRSettings)
                {
                    //QRコード
                    BaseQRSettings setting = oTwoDimensionCode.TwoDimensionCodeSettings as BaseQRSettings;

                    //2次元コードのバイナリデータの文字コードを取得
                    if (setting is GS1QRSettings ||
                        setting is RMQRSettings ||
                        setting.InputMode == EnumInputMode.Binary)
                    {
                        // Only GS1 QR, rMQR or binary input mode reach this switch, and a
                        // DataEncoding other than the three cases keeps Encoding.Default. Non-QR
                        // settings such as PDF417, DataMatrix or MaxiCode never enter the
                        // enclosing block and also keep Encoding.Default.
                        switch (setting.DataEncoding)
                        {
                            case EnumDataEncoding.IBM00858:
                                binaryEncoding = Encoding.GetEncoding("IBM00858");
                                break;

                            case EnumDataEncoding.ShiftJIS:
                                binaryEncoding = Encoding.GetEncoding("shift_jis");
                                break;

                            case EnumDataEncoding.UTF8:
                                binaryEncoding = Encoding.UTF8;
                                break;
                        }
                    }
                    //上記以外の場合
                    else
                    {
                        //プリンタのコードページに合わせて存在しない文字へ置き換えや捨て文字を行う
                        binaryEncoding = m_oPrinter.BasicInfo.PrinterEncoding;
                    }
                }

                //セキュリティQR固有の対応
                bool isAutoCallSQR = false;
                // Both flags stay false for every type except security QR, and at most one of them
                // becomes true.
                bool isCipherSQR = false;
                // HasSecurityQRCipheredData takes the data by ref, so it may rewrite
                // sDesignObjectData before the splitting and length calculations below read it.
                if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.SecurityQr)
                {
                    //セキュリティQRの設定
                    SecurityQRSettings oSecurityQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;

                    //暗号化対象データがある場合は暗号化あり判定
                    if (HasSecurityQRCipheredData(oSecurityQRSettings, ref sDesignObjectData))
                    {
                        // With ciphered data present, Auto input mode selects the automatic
                        // variant and any other input mode selects the manual variant; the two
                        // flags are exclusive and reach the template lookup through replaceParams.
                        isAutoCallSQR = oSecurityQRSettings.InputMode == EnumInputMode.Auto ? true : false;

                        isCipherSQR = !isAutoCallSQR;
                    }
                }

                //MAXIcode version 2・3専用コマンドを利用するかどうか
                bool isMaxiMode2or3 = false;
                // Only the two delivery modes, numeric and alphanumeric, set this flag; it selects
                // the template variant and also gates the service class, country code and postal
                // code replacements further down.
                if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.MaxiCode)
                {
                    // The MAXI settings are read through as, so a mismatching settings class
                    // throws on the Mode read.
                    var byBullets_DataMatrix = oTwoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;
                    if (byBullets_DataMatrix.Mode == EnumMAXICodeMode.Delivery_Numeric || byBullets_DataMatrix.Mode == EnumMAXICodeMode.Delivery_AlphaNumeric)
                    {
                        isMaxiMode2or3 = true;
                    }
                }

                // GetCommand receives these flags so the template lookup can pick the variant
                // matching the security QR cipher mode or the MaxiCode delivery mode.
                var replaceParams = new ReplaceAnyCommandParam()
                {
                    SQRCipherManual = isCipherSQR,
                    SQRCipherAuto = isAutoCallSQR,
                    MaxiMode2or3 = isMaxiMode2or3
                };

                //デフォルトコマンドの取得
                m_oPregeneratedCommand = new GeneratedCommand();
                // A cache record exists only when IsPreviousCommandDiversion is set; otherwise
                // null is passed on. GetCommand, ReplaceLocateCommand and RegistCommand all
                // receive this same reference.
                SBPLCacheData cacheData = IsPreviousCommandDiversion ? cacheData = new SBPLCacheData()
                {
                    Name = oTwoDimensionCode.Name
                } : null;
                // m_oPregeneratedCommand was reset just before this call, so each object's
                // template fetch starts from a fresh GeneratedCommand.
                string sTmpCommand = GetCommand(oTwoDimensionCode.TwoDimensionCodeType.ToString(), sSymbolSubKey, replaceParams, ref cacheData);

                //回転、位置情報の組込み
                ReplaceLocateCommand(oTwoDimensionCode.Rotation, oTwoDimensionCode.X, oTwoDimensionCode.Y, oDesignSettings, ref sTmpCommand, ref cacheData);

                //データの長さに影響されない文字列の置き換え
                int nDummyLength = 0;
                // sBreakCharacter is filled only for security QR and nDummyLength only for the two
                // DataMatrix types; every other type leaves them empty and zero, which turns off
                // data splitting and zero padding.
                string sBreakCharacter = string.Empty;
                #region CommandReplace_Body
                switch (oTwoDimensionCode.TwoDimensionCodeType)
                {
                    //PDF417
                    case EnumSymbolTypes.Pdf417:
                        var byBullets_PDF417 = oTwoDimensionCode.TwoDimensionCodeSettings as PDF417Settings;

                        ReplaceBodyParam("[ModuleWidth]", ref sTmpCommand, new object[] { byBullets_PDF417.MinModuleWidth }, null);

                        ReplaceBodyParam("[ModuleHeight]", ref sTmpCommand, new object[] { byBullets_PDF417.MinModulePitch }, null);

                        ReplaceBodyParam("[SecurityLevel]", ref sTmpCommand, new object[] { byBullets_PDF417.SecurityLevel }, null);

                        // Data codewords and symbol line count are passed as an auto flag plus a
                        // value, so the replacement can choose between automatic sizing and the
                        // explicit count.
                        ReplaceBodyParam("[DataCodeword]", ref sTmpCommand, new object[] { byBullets_PDF417.IsAutoDataCodeWord, byBullets_PDF417.DataCodeWord }, null);

                        ReplaceBodyParam("[SymbolLines]", ref sTmpCommand, new object[] { byBullets_PDF417.IsAutoSymbolLineCount, byBullets_PDF417.SymbolLineCount }, null);

                        ReplaceBodyParam("[Truncate]", ref sTmpCommand, new object[] { byBullets_PDF417.IsTruncationPrint }, null);
                        break;

                    //微細PDF417
                    case EnumSymbolTypes.MicroPdf:
                        var byBullets_MicroPdf = oTwoDimensionCode.TwoDimensionCodeSettings as MicroPDFSettings;

                        ReplaceBodyParam("[ModuleWidth]", ref sTmpCommand, new object[] { byBullets_MicroPdf.MinModuleWidth }, null);

                        ReplaceBodyParam("[ModuleHeight]", ref sTmpCommand, new object[] { byBullets_MicroPdf.MinModulePitch }, null);

                        ReplaceBodyParam("[MicroPdfDataCodeword]", ref sTmpCommand, new object[] { byBullets_MicroPdf.DataCodeWord }, null);

                        // MicroPDF offers no auto option here: false is passed as the auto flag,
                        // so the explicit symbol line count is always used.
                        ReplaceBodyParam("[SymbolLines]", ref sTmpCommand, new object[] { false, byBullets_MicroPdf.SymbolLineCount }, null);
                        break;


                    //DataMatrix(ECC200)
                    case EnumSymbolTypes.DataMatrix:
                        var byBullets_DataMatrix = oTwoDimensionCode.TwoDimensionCodeSettings as DataMatrixECC200Settings;

                        ReplaceBodyParam("[CellSizeX]", ref sTmpCommand, new object[] { byBullets_DataMatrix.CellSizeH }, null);

                        ReplaceBodyParam("[CellSizeY]", ref sTmpCommand, new object[] { byBullets_DataMatrix.CellSizeV }, null);

                        ReplaceBodyParam("[CellNumber]", ref sTmpCommand, new object[] { byBullets_DataMatrix.CellParLine }, null);

                        ReplaceBodyParam("[CellLines]", ref sTmpCommand, new object[] { byBullets_DataMatrix.LineCount }, null);

                        // AutoNullCount becomes the minimum data length in bytes. The data is
                        // zero-padded up to it later, and the DataMatrix length placeholders also
                        // receive it.
                        nDummyLength = byBullets_DataMatrix.AutoNullCount;
                        break;

                    //GS1 DataMatrix
                    case EnumSymbolTypes.Gs1_DataMatrix:
                        var byBullets_GS1DataMatrix = oTwoDimensionCode.TwoDimensionCodeSettings as GS1DataMatrixSettings;

                        ReplaceBodyParam("[CellSizeX]", ref sTmpCommand, new object[] { byBullets_GS1DataMatrix.CellSizeH }, null);

                        ReplaceBodyParam("[CellSizeY]", ref sTmpCommand, new object[] { byBullets_GS1DataMatrix.CellSizeV }, null);

                        ReplaceBodyParam("[CellNumber]", ref sTmpCommand, new object[] { byBullets_GS1DataMatrix.CellParLine }, null);

                        ReplaceBodyParam("[CellLines]", ref sTmpCommand, new object[] { byBullets_GS1DataMatrix.LineCount }, null);

                        // Same as plain DataMatrix, except that the padding step counts two extra
                        // bytes for GS1 data.
                        nDummyLength = byBullets_GS1DataMatrix.AutoNullCount;
                        break;

                    //QR Model 1
                    case EnumSymbolTypes.QrCode_Model1:
                        var byBullets_QRModel1 = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings;

                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sTmpCommand, new object[] { byBullets_QRModel1.ErrorCorrectionLevel }, null);

                        ReplaceBodyParam("[CellSize]", ref sTmpCommand, new object[] { byBullets_QRModel1.CellSize }, null);

                        ReplaceBodyParam("[DataMode]", ref sTmpCommand, new object[] { byBullets_QRModel1.InputMode }, null);

                        // The version enum is written as its integer value, as for the other QR
                        // variants.
                        ReplaceBodyParam("[Version]", ref sTmpCommand, new object[] { (int)byBullets_QRModel1.Version }, null);
                        break;

                    //QR Model 2
                    case EnumSymbolTypes.QrCode_Model2:
                        var byBullets_QRModel2 = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings;

                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sTmpCommand, new object[] { byBullets_QRModel2.ErrorCorrectionLevel }, null);

                        ReplaceBodyParam("[CellSize]", ref sTmpCommand, new object[] { byBullets_QRModel2.CellSize }, null);

                        ReplaceBodyParam("[DataMode]", ref sTmpCommand, new object[] { byBullets_QRModel2.InputMode }, null);

                        ReplaceBodyParam("[Version]", ref sTmpCommand, new object[] { (int)byBullets_QRModel2.Version }, null);
                        break;

                    //セキュリティQR
                    case EnumSymbolTypes.SecurityQr:
                        var byBullets_SQR = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;
                        //置き換え文字列取得
                        sBreakCharacter = byBullets_SQR.SeparatorSymbol;

                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sTmpCommand, new object[] { byBullets_SQR.ErrorCorrectionLevel }, null);

                        ReplaceBodyParam("[CellSize]", ref sTmpCommand, new object[] { byBullets_SQR.CellSize }, null);

                        ReplaceBodyParam("[CipherKey]", ref sTmpCommand, new object[] { byBullets_SQR.EncryptionKey }, null);

                        ReplaceBodyParam("[CipherDataMode]", ref sTmpCommand, new object[] { byBullets_SQR.InputMode }, null);

                        // The one input mode fills both the cipher data mode placeholder and the
                        // plain data mode placeholder.
                        ReplaceBodyParam("[DataMode]", ref sTmpCommand, new object[] { byBullets_SQR.InputMode }, null);
                        break;

                    //微細QR
                    case EnumSymbolTypes.MicroQr:
                        var byBullets_MicroQr = oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings;

                        // Micro QR uses its own error correction placeholder name, as rMQR does
                        // below.
                        ReplaceBodyParam("[MicroQRErrorCollectionLevel]", ref sTmpCommand, new object[] { byBullets_MicroQr.ErrorCorrectionLevel }, null);

                        ReplaceBodyParam("[CellSize]", ref sTmpCommand, new object[] { byBullets_MicroQr.CellSize }, null);

                        ReplaceBodyParam("[DataMode]", ref sTmpCommand, new object[] { byBullets_MicroQr.InputMode }, null);

                        ReplaceBodyParam("[Version]", ref sTmpCommand, new object[] { (int)byBullets_MicroQr.Version }, null);
                        break;

                    //MAXIcode
                    case EnumSymbolTypes.MaxiCode:
                        var byBullets_MaxiCode = oTwoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;

                        ReplaceBodyParam("[Mode]", ref sTmpCommand, new object[] { byBullets_MaxiCode.Mode }, null);

                        // Service class, country code and postal code are replaced only in the
                        // delivery modes; in other modes this method leaves those placeholders
                        // untouched.
                        if (isMaxiMode2or3)
                        {
                            ReplaceBodyParam("[ServiceClass]", ref sTmpCommand, new object[] { byBullets_MaxiCode.ServiceClass }, null);

                            ReplaceBodyParam("[CountryCode]", ref sTmpCommand, new object[] { byBullets_MaxiCode.CountryCode }, null);

                            ReplaceBodyParam("[PostCode]", ref sTmpCommand, new object[] { byBullets_MaxiCode.Mode, byBullets_MaxiCode.PostCode }, null);
                        }
                        break;

                    case EnumSymbolTypes.Gs1_QrCode:
                        var byBullets_GS1QR = oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings;

                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sTmpCommand, new object[] { byBullets_GS1QR.ErrorCorrectionLevel }, null);

                        ReplaceBodyParam("[CellSize]", ref sTmpCommand, new object[] { byBullets_GS1QR.CellSize }, null);

                        ReplaceBodyParam("[Version]", ref sTmpCommand, new object[] { (int)byBullets_GS1QR.Version }, null);
                        break;

                    //rMQR
                    case EnumSymbolTypes.RmQr:
                        var byBullets_RMQR = oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings;

                        ReplaceBodyParam("[RMQRErrorCollectionLevel]", ref sTmpCommand, new object[] { byBullets_RMQR.ErrorCorrectionLevel }, null);

                        ReplaceBodyParam("[CellSize]", ref sTmpCommand, new object[] { byBullets_RMQR.CellSize }, null);

                        ReplaceBodyParam("[Version]", ref sTmpCommand, new object[] { (int)byBullets_RMQR.Version }, null);

                        ReplaceBodyParam("[RowFixed]", ref sTmpCommand, new object[] { byBullets_RMQR.RowFixed }, null);
                        break;
                }
                #endregion

                //データ分割後の文字列
                string sFirstData = string.Empty;
                // For security QR with ciphering, sFirstData holds the ciphered part and
                // sSecondData the plain part. Both stay empty otherwise, and the byte splicing
                // below reads them only in that case.
                string sSecondData = string.Empty;

                //セキュリティQR、暗号化ありの場合
                if (isAutoCallSQR || isCipherSQR)
                {
                    //置き換え文字列あり
                    if (!string.IsNullOrEmpty(sDesignObjectData) && sDesignObjectData.Contains(sBreakCharacter))
                    {
                        //データを分割
                        int nIndex = sDesignObjectData.IndexOf(sBreakCharacter);

                        //暗号化対象データ
                        if (nIndex > 0)
                        {
                            // With separator "|": "ABC|DEF" gives index 3, so sFirstData is "ABC"
                            // and sSecondData is "DEF"; "|DEF" gives index 0 and leaves sFirstData
                            // empty; "ABC|" leaves sSecondData empty because nIndex + 1 equals the
                            // length.
                            sFirstData = sDesignObjectData.Substring(0, nIndex);
                        }

                        //非暗号化対象データ
                        //EX)暗号化対象文字列を末尾に持つ場合など
                        if (nIndex < 0)
                        {
                            sSecondData = sDesignObjectData;
                        }
                        else
                        {
                            if (nIndex + 1 < sDesignObjectData.Length)
                            {
                                // Substring skips exactly one character after the position where
                                // the separator starts.
                                sSecondData = sDesignObjectData.Substring(nIndex + 1);
                            }
                        }
                    }
                    //置き換え文字列なし
                    else
                    {
                        // Without data, or without the separator in it, everything is treated as
                        // plain data and nothing is ciphered; null data makes sSecondData null.
                        sSecondData = sDesignObjectData;
                    }

                    //暗号化対象データ文字数
                    int nCipherLength = GetDataLength(sFirstData);

                    // The length routine is chosen by comparing binaryEncoding by reference with
                    // UTF-8 and with freshly requested Shift_JIS and IBM00858 encodings. Any other
                    // encoding, Encoding.Default included, keeps the GetDataLength result.
                    if (binaryEncoding == Encoding.UTF8)
                    {
                        nCipherLength = GetDataLengthUTF8(sFirstData);
                    }
                    else if (binaryEncoding == Encoding.GetEncoding("shift_jis"))
                    {
                        nCipherLength = GetDataLengthShiftJIS(sFirstData);
                    }
                    else if (binaryEncoding == Encoding.GetEncoding("IBM00858"))
                    {
                        nCipherLength = GetDataLengthIBM00858(sFirstData);
                    }

                    // An empty ciphered part writes 0, whatever the length routine returned.
                    ReplaceBodyParam("[CipherLength]", ref sTmpCommand, new object[] { (string.IsNullOrEmpty(sFirstData)) ? 0 : nCipherLength }, null);

                    //非暗号化対象データでデータ長計算
                    ReplaceBodyParam("[DataLength]", ref sTmpCommand, new object[] { sSecondData }, binaryEncoding);

                    // The plain part, not the whole data, feeds every data-length placeholder. The
                    // DataMatrix placeholders also receive the padding count, which is zero for
                    // security QR.
                    ReplaceBodyParam("[DataLengthDataMatrix]", ref sTmpCommand, new object[] { sSecondData, nDummyLength }, null);

                    ReplaceBodyParam("[DataLengthGS1DataMatrix]", ref sTmpCommand, new object[] { sSecondData, nDummyLength }, null);
                }
                else
                {
                    //データ長計算
                    ReplaceBodyParam("[DataLength]", ref sTmpCommand, new object[] { sDesignObjectData }, binaryEncoding);

                    //データマトリクス専用コマンドの場合はデータマトリクスとしてデータ長を算出
                    ReplaceBodyParam("[DataLengthDataMatrix]", ref sTmpCommand, new object[] { sDesignObjectData, nDummyLength }, null);

                    //GS1データマトリクス専用コマンドのデータ長
                    ReplaceBodyParam("[DataLengthGS1DataMatrix]", ref sTmpCommand, new object[] { sDesignObjectData, nDummyLength }, null);
                }


                //ASCII上のSBPLコマンド
                byte[] byCommand = m_oAscIIEncoding.Encoding.GetBytes(sTmpCommand);

                //文字データ置換
                int nBreakIndex = sTmpCommand.IndexOf("[Data]");
                // The character index found in sTmpCommand is used as the byte offset into
                // byCommand, which lines up only while each template character encodes to one
                // byte. A template without [Data] gets no data inserted at all.
                if (nBreakIndex >= 0)
                {
                    // If the chosen conversion returns null, byData stays null and the [Data]
                    // placeholder bytes stay in the command.
                    byte[] byData = null;

                    //データ分割、ユーザーバイナリ入力を使う場合
                    if (isAutoCallSQR || isCipherSQR)
                    {
                        //データ
                        if (binaryEncoding == Encoding.UTF8)
                        {
                            byData = GetByteDataUTF8(sSecondData);
                        }
                        else if (binaryEncoding == Encoding.GetEncoding("shift_jis"))
                        {
                            byData = GetByteDataShiftJIS(sSecondData);
                        }
                        else if (binaryEncoding == Encoding.GetEncoding("IBM00858"))
                        {
                            byData = GetByteDataIBM00858(sSecondData);
                        }
                        else
                        {
                            // Encodings other than the three named ones, such as the printer
                            // encoding or Encoding.Default, go through GetByteData.
                            byData = GetByteData(sSecondData);

                        }
                    }
                    else
                    {
                        //データ
                        if (binaryEncoding == Encoding.UTF8)
                        {
                            byData = GetByteDataUTF8(sDesignObjectData);
                        }
                        else if (binaryEncoding == Encoding.GetEncoding("shift_jis"))
                        {
                            byData = GetByteDataShiftJIS(sDesignObjectData);
                        }
                        else if (binaryEncoding == Encoding.GetEncoding("IBM00858"))
                        {
                            byData = GetByteDataIBM00858(sDesignObjectData);
                        }
                        else
                        {
                            byData = GetByteData(sDesignObjectData);
                        }

                    }

                    //データが正しくバイトデータに変換できた場合
                    if (byData != null)
                    {
                        long lDataLength = byData.Length;

                        if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_DataMatrix)
                        {
                            // Example: with AutoNullCount 10 and 5 data bytes, plain DataMatrix
                            // gets 5 zero bytes (10 in total). For GS1 DataMatrix the length
                            // counts as 7, so only 3 zero bytes are added (8 in total).
                            lDataLength += 2;
                        }

                        //GS1データマトリクスの場合はデータ+2、それ以外はデータ長
                        if (nDummyLength > lDataLength)
                        {
                            //ゼロ埋め補正
                            byte[] byAdd = new byte[nDummyLength - lDataLength];
                            for (long lIndex = 0; lIndex < byAdd.Length; lIndex++)
                            {
                                byAdd[lIndex] = 0;
                            }

                            //データ結合
                            byData = byData.Concat(byAdd).ToArray();
                        }

                        // Splices the data bytes in place of the six bytes of the [Data]
                        // placeholder, so the command grows or shrinks by the difference.
                        byCommand = ReplaceByteData(byCommand, nBreakIndex, "[Data]".Length, byData);
                    }
                }

                //ユーザーバイナリ入力を使う場合
                if (isAutoCallSQR || isCipherSQR)
                {
                    // The [Cipher] index is searched in sTmpCommand, the string taken before any
                    // byte replacement. The ciphered part is encoded with the same encoding choice
                    // as the plain data.
                    nBreakIndex = sTmpCommand.IndexOf("[Cipher]");
                    if (nBreakIndex >= 0)
                    {
                        byte[] byData = null;
                        if (binaryEncoding == Encoding.UTF8)
                        {
                            byData = GetByteDataUTF8(sFirstData);
                        }
                        else if (binaryEncoding == Encoding.GetEncoding("shift_jis"))
                        {
                            byData = GetByteDataShiftJIS(sFirstData);
                        }
                        else if (binaryEncoding == Encoding.GetEncoding("IBM00858"))
                        {
                            byData = GetByteDataIBM00858(sFirstData);
                        }
                        else
                        {
                            byData = GetByteData(sFirstData);
                        }

                        // A null conversion leaves the [Cipher] placeholder in place; the ciphered
                        // part is never zero-padded.
                        if (byData != null)
                        {
                            byCommand = ReplaceByteData(byCommand, nBreakIndex, "[Cipher]".Length, byData);
                        }
                    }
                }

                //登録
                RegistCommand(oTwoDimensionCode, byCommand, oDesignSettings, cacheData);

                #endregion
            }

            //次回作成用に印刷コマンドの履歴を更新
            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                // Runs whether the command came from history or from the template, so a later
                // object with the same data or name can reuse it.
                this.AddPreviousSBPLCommand_object(oTwoDimensionCode, sDesignObjectData);
            }
            else
            {
                this.AddPreviousSBPLCommand_string(oTwoDimensionCode, sDesignObjectName);
            }
        }

        /// <summary>
        /// 複合シンボルコマンド生成
        /// </summary>
        /// <param name="oCompositeSymbol"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="oDesignSettings"></param>
        private void BuildCompositeSymbolObjectCommand(CompositeSymbol oCompositeSymbol, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            //対応プリンタか
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oCompositeSymbol.CompositeType))
            {
                // As for two-dimensional codes, the type must appear in the printer's supported
                // symbol list before anything else happens.
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            //名前
            string sDesignObjectName = oCompositeSymbol.Name;

            //引き継ぎコマンド生成済みフラグ
            bool isGenerate = false;

            //引継ぎのコマンドを生成できる場合
            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                // Same history lookup as for two-dimensional codes: by data when present,
                // otherwise by name.
                isGenerate = BuildCommadWithPreviousSBPLCommand_object(oCompositeSymbol, sDesignObjectData, oDesignSettings);
            }
            else
            {
                isGenerate = BuildCommadWithPreviousSBPLCommand_string(oCompositeSymbol, sDesignObjectName, oDesignSettings);
            }

            // Composite symbols pass no sub-key options beyond the type name, so every optional
            // argument of GetSumbolSubKey is null.
            if (!isGenerate)
            {
                //サブキー取得
                string sSymbolSubKey = GetSumbolSubKey(oCompositeSymbol.CompositeType.ToString(),
                    null,
                    null,
                    null,
                    null,
                    null,
                    null);


                //カウンター有無
                SequencePrinterInfo oSPInfo = null;

                // A counter is looked up only for variable data, from the first variable reference
                // and number; fixed data never uses a counter.
                if (oCompositeSymbol.DataType == Design.EnumDataType.Variable)
                {
                    oSPInfo = GetSequencePrinterInfo(oCompositeSymbol.VariableReference1, oCompositeSymbol.VariableNumber1);
                }

                //カウンタ置換有無
                bool counter = false;

                // The counter flag selects the counter-capable template through replaceParams and
                // also triggers ReplaceCounterCommand after positioning.
                if (oSPInfo != null)
                {
                    counter = true;
                }

                var replaceParams = new ReplaceAnyCommandParam()
                {
                    Counter = counter
                };

                //デフォルトコマンドの取得
                m_oPregeneratedCommand = new GeneratedCommand();
                // As with two-dimensional codes, a cache record exists only when
                // IsPreviousCommandDiversion is set, and the same reference flows on to
                // RegistCommand.
                SBPLCacheData cacheData = IsPreviousCommandDiversion ? cacheData = new SBPLCacheData()
                {
                    Name = oCompositeSymbol.Name
                } : null;
                // Counter commands are replaced only after ReplaceLocateCommand has filled in
                // rotation and position on this template.
                string sTmpCommand = GetCommand(oCompositeSymbol.CompositeType.ToString(), sSymbolSubKey, replaceParams, ref cacheData);

                //回転、位置情報の組込み
                ReplaceLocateCommand(oCompositeSymbol.Rotation, oCompositeSymbol.X, oCompositeSymbol.Y, oDesignSettings, ref sTmpCommand, ref cacheData);

                //カウンター有の場合
                if (counter)
                {
                    //カウンタコマンドの置き換え
                    ReplaceCounterCommand(oSPInfo, ref sTmpCommand);
                }

                //拡大
                ReplaceBodyParam("[BarExpand]", ref sTmpCommand, new object[] { oCompositeSymbol.Magnification }, null);

                //高さ
                ReplaceBodyParam("[BarHeight]", ref sTmpCommand, new object[] { oCompositeSymbol.CompositeHeight }, null);

                //セグメント
                ReplaceBodyParam("[Segment]", ref sTmpCommand, new object[] { oCompositeSymbol.Segment }, null);

                //ASCII上のSBPLコマンド
                byte[] byCommand = m_oAscIIEncoding.Encoding.GetBytes(sTmpCommand);

                //文字データ置換
                int nBreakIndex = sTmpCommand.IndexOf("[Data]");
                // Composite data always goes through GetByteData; there is no encoding choice as
                // there is for the QR types.
                if (nBreakIndex >= 0)
                {
                    //データ
                    byte[] byData = GetByteData(sDesignObjectData);

                    //データが正しくバイトデータに変換できた場合
                    if (byData != null)
                    {
                        //GS1 DataBar - 展開型以外の場合はGS1設定を必要としないので、[00]を排除する
                        if (Design.Library.IsGs1DataBarNotExpanded(oCompositeSymbol.CompositeType)
                            && sDesignObjectData.StartsWith("\u000701")
                            && oCompositeSymbol.DataType == TELRIVIA.MLV5.Common.Design.EnumDataType.Variable
                            && byData.Length - 3 > 0
                            && byData.Length - 16 > 0)
                        {
                            // Applies only to non-expanded GS1 DataBar types with variable data
                            // that starts with U+0007 followed by "01" and is over 16 bytes long.
                            // Bytes 0, 1 and 15 are dropped by keeping 13 bytes from index 2 and
                            // the rest from index 16. Example: 20 bytes become 17, made of bytes
                            // 2–14 and 16–19.
                            byte[] byTmpData = new byte[byData.Length - 3];
                            Array.Copy(byData, 2, byTmpData, 0, 13);
                            Array.Copy(byData, 16, byTmpData, 13, byData.Length - 16);
                            byData = byTmpData;
                        }
                        // Replaces the six placeholder bytes with the data, which may have been
                        // shortened above.
                        byCommand = ReplaceByteData(byCommand, nBreakIndex, "[Data]".Length, byData);
                    }
                }

                //登録
                RegistCommand(oCompositeSymbol, byCommand, oDesignSettings, cacheData);
            }

            //次回作成用に印刷コマンドの履歴を更新
            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                // The history is updated even when the command came from history, using the same
                // data-or-name key as the lookup.
                this.AddPreviousSBPLCommand_object(oCompositeSymbol, sDesignObjectData);
            }
            else
            {
                this.AddPreviousSBPLCommand_string(oCompositeSymbol, sDesignObjectName);
            }
        }

    }
}
