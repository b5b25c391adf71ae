/*
 * Turns a two-dimension code or a composite symbol from a label design into printer command bytes
 * and registers them for output. Each build method first asks whether an earlier command can be
 * reused. That lookup goes by the object's data when it has any, otherwise by its name, and on a
 * hit all generation is skipped. Otherwise the method fetches a command template by symbol type
 * and sub key, then fills in location, settings and length placeholders as text. The template is
 * turned into bytes, and the data (plus a cipher part for Security QR) is spliced in at its
 * placeholder so multi-byte encodings survive. Last, the object is recorded so later objects can
 * reuse the result.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class BodyCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// Per-build holder that both build methods reset to a fresh instance before filling a
        /// template, so nothing from the previous object's build carries into the next one.
        /// </summary>
        private GeneratedCommand m_oPregeneratedCommand = null;

        /// <summary>
        /// Precondition: TwoDimensionCodeSettings must be the settings class that matches
        /// TwoDimensionCodeType, because every 'as' cast below is dereferenced without a null check
        /// and a mismatch ends in a NullReferenceException.
        /// </summary>
        private void BuildTwoDimensionCodeObjectCommand(TwoDimensionCode oTwoDimensionCode, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            // A symbol type missing from the printer's supported list is rejected with an error
            // key before any reuse lookup or template work is done.
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oTwoDimensionCode.TwoDimensionCodeType))
            {
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            string sName = oTwoDimensionCode.Name;
            bool bPreviousSBPLCommandExist = false;

            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                // With data present, the reuse lookup is keyed on the data. The result tells
                // whether an earlier command was reused, which decides if the rest of the build
                // runs.
                bPreviousSBPLCommandExist = BuildCommadWithPreviousSBPLCommand_object(oTwoDimensionCode, sDesignObjectData, oDesignSettings);
            }
            else
            {
                // With no data, the lookup falls back to the object's name.
                bPreviousSBPLCommandExist = BuildCommadWithPreviousSBPLCommand_string(oTwoDimensionCode, sName, oDesignSettings);
            }

            if (!bPreviousSBPLCommandExist)
            {
                EnumMicroPDFMode? enMode = null;
                EnumInputMode? enInputMode = null;
                bool bIsSecurityQR = false;
                bool bIsLineCountAuto = false;
                bool bIsRMQR = false;
                // Collects only what GetSumbolSubKey needs to choose a template variant. Types
                // with no case here, such as PDF417, DataMatrix and MaxiCode, leave both modes
                // null and all flags false.
                switch (oTwoDimensionCode.TwoDimensionCodeType)
                {
                    case EnumSymbolTypes.MicroPdf:
                        enMode = (oTwoDimensionCode.TwoDimensionCodeSettings as MicroPDFSettings).Mode;
                        break;
                    case EnumSymbolTypes.MicroQr:
                        enInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings).InputMode;
                        break;
                    case EnumSymbolTypes.QrCode_Model1:
                        enInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings).InputMode;
                        break;
                    case EnumSymbolTypes.QrCode_Model2:
                        enInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings).InputMode;
                        break;
                    case EnumSymbolTypes.SecurityQr:
                        enInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings).InputMode;
                        bIsSecurityQR = true;
                        break;
                    case EnumSymbolTypes.Gs1_QrCode:
                        enInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings).InputMode;
                        break;
                    case EnumSymbolTypes.RmQr:
                        enInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings).InputMode;
                        // The line count is treated as automatic only when the rMQR version is
                        // Auto. That flag feeds the sub key so an automatic-size template can be
                        // chosen.
                        bIsLineCountAuto = (oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings).Version == EnumRMQRVersion.Auto;
                        bIsRMQR = true;
                        break;
                }
                // rMQR always counts as version-capable. Security QR never does, even on a printer
                // that reports QR version support. Every other QR type follows the printer's flag.
                bool bIsQRCodeVersionSupport = (m_oPrinter.PrinterInfo.SymbolCommand.QRCodeVersionSupport && !bIsSecurityQR) || bIsRMQR;

                string sSubKey = GetSumbolSubKey(oTwoDimensionCode.TwoDimensionCodeType.ToString(), null, null, enMode, enInputMode, bIsQRCodeVersionSupport, bIsLineCountAuto);
                Encoding eData = Encoding.Default;
                // The data encoding defaults to Encoding.Default. Only QR-family settings can
                // change it, and it later picks which length and byte converter is used.
                if (oTwoDimensionCode.TwoDimensionCodeSettings is BaseQRSettings)
                {
                    BaseQRSettings oQRCodeSettings = oTwoDimensionCode.TwoDimensionCodeSettings as BaseQRSettings;
                    // Plain QR types in a non-binary input mode use the printer's own encoding.
                    // GS1 QR, rMQR, and any QR in binary mode use the chosen DataEncoding instead.
                    // A DataEncoding value outside the three cases leaves Encoding.Default in
                    // place.
                    if (!(oQRCodeSettings is GS1QRSettings || oQRCodeSettings is RMQRSettings) && oQRCodeSettings.InputMode != EnumInputMode.Binary)
                    {
                        eData = m_oPrinter.BasicInfo.PrinterEncoding;
                    }
                    else
                    {
                        switch (oQRCodeSettings.DataEncoding)
                        {
                            case EnumDataEncoding.IBM00858:
                                eData = Encoding.GetEncoding("IBM00858");
                                break;
                            case EnumDataEncoding.ShiftJIS:
                                eData = Encoding.GetEncoding("shift_jis");
                                break;
                            case EnumDataEncoding.UTF8:
                                eData = Encoding.UTF8;
                                break;
                        }
                    }
                }

                bool bIsCipherManual = false;
                bool bIsCipherAuto = false;
                bool bIsMaxiMode2Or3 = false;
                if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.SecurityQr)
                {
                    SecurityQRSettings oSecurityQrSetting = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;
                    // The data is passed by ref so the check can rewrite it before it is split
                    // below. When ciphered data is present, Auto input mode selects the auto
                    // cipher flag and any other mode selects the manual one, so at most one flag
                    // is ever set.
                    if (HasSecurityQRCipheredData(oSecurityQrSetting, ref sDesignObjectData))
                    {
                        bIsCipherAuto = oSecurityQrSetting.InputMode == EnumInputMode.Auto;
                        bIsCipherManual = !bIsCipherAuto;
                    }
                }
                if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.MaxiCode)
                {
                    MAXICodeSettings oMaxiCodeSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;
                    // Mode2 and Delivery_AlphaNumeric both count as the structured mode. The flag
                    // chooses the template and also gates the service class, country and post code
                    // placeholders further down.
                    bIsMaxiMode2Or3 = oMaxiCodeSettings.Mode == EnumMAXICodeMode.Mode2 || oMaxiCodeSettings.Mode == EnumMAXICodeMode.Delivery_AlphaNumeric;
                }

                ReplaceAnyCommandParam oReplaceParam = new ReplaceAnyCommandParam()
                {
                    SQRCipherManual = bIsCipherManual,
                    SQRCipherAuto = bIsCipherAuto,
                    MaxiMode2or3 = bIsMaxiMode2Or3,
                };

                m_oPregeneratedCommand = new GeneratedCommand();

                // Cache data is built only when command diversion is on. Otherwise null flows
                // through GetCommand, ReplaceLocateCommand and RegistCommand.
                SBPLCacheData oCacheData = IsPreviousCommandDiversion ? new SBPLCacheData() : null;
                if (oCacheData != null)
                {
                    oCacheData.Name = oTwoDimensionCode.Name;
                }

                // The type name and sub key select the template. The replace params steer the
                // cipher and MaxiCode variants inside it.
                string sCommand = GetCommand(oTwoDimensionCode.TwoDimensionCodeType.ToString(), sSubKey, oReplaceParam, ref oCacheData);

                // Rotation and X/Y are applied before any type-specific placeholder is filled.
                ReplaceLocateCommand(oTwoDimensionCode.Rotation, oTwoDimensionCode.X, oTwoDimensionCode.Y, oDesignSettings, ref sCommand, ref oCacheData);


                // replacing subkey
                int iReplacedCellLength = 0;
                // Set only in the Security QR case. It is read only when a cipher flag is set, and
                // those flags are only ever set for Security QR.
                string sCipherDelimiter = string.Empty;
                switch (oTwoDimensionCode.TwoDimensionCodeType)
                {
                    case EnumSymbolTypes.Pdf417:
                        PDF417Settings oPdf417 = oTwoDimensionCode.TwoDimensionCodeSettings as PDF417Settings;
                        // Each ReplaceBodyParam call swaps one bracketed placeholder in the
                        // template text for values taken from the settings.
                        ReplaceBodyParam("[ModuleWidth]", ref sCommand, new object[] { oPdf417.MinModuleWidth }, null);
                        ReplaceBodyParam("[ModuleHeight]", ref sCommand, new object[] { oPdf417.MinModulePitch }, null);
                        ReplaceBodyParam("[SecurityLevel]", ref sCommand, new object[] { oPdf417.SecurityLevel }, null);
                        // Both the auto flag and the explicit count are passed, so the formatting
                        // can choose between the automatic value and the explicit one.
                        ReplaceBodyParam("[DataCodeword]", ref sCommand, new object[] { oPdf417.IsAutoDataCodeWord, oPdf417.DataCodeWord }, null);
                        ReplaceBodyParam("[SymbolLines]", ref sCommand, new object[] { oPdf417.IsAutoSymbolLineCount, oPdf417.SymbolLineCount }, null);
                        ReplaceBodyParam("[Truncate]", ref sCommand, new object[] { oPdf417.IsTruncationPrint }, null);
                        break;
                    case EnumSymbolTypes.MicroPdf:
                        MicroPDFSettings oMicroPdf = oTwoDimensionCode.TwoDimensionCodeSettings as MicroPDFSettings;
                        ReplaceBodyParam("[ModuleWidth]", ref sCommand, new object[] { oMicroPdf.MinModuleWidth }, null);
                        ReplaceBodyParam("[ModuleHeight]", ref sCommand, new object[] { oMicroPdf.MinModulePitch }, null);
                        ReplaceBodyParam("[MicroPdfDataCodeword]", ref sCommand, new object[] { oMicroPdf.DataCodeWord }, null);
                        // MicroPDF always passes false for the auto flag, so its line count is
                        // always taken explicitly.
                        ReplaceBodyParam("[SymbolLines]", ref sCommand, new object[] { false, oMicroPdf.SymbolLineCount }, null);
                        break;
                    case EnumSymbolTypes.DataMatrix:
                        var oDataMatrix = oTwoDimensionCode.TwoDimensionCodeSettings as DataMatrixECC200Settings;
                        ReplaceBodyParam("[CellSizeX]", ref sCommand, new object[] { oDataMatrix.CellSizeH }, null);
                        ReplaceBodyParam("[CellSizeY]", ref sCommand, new object[] { oDataMatrix.CellSizeV }, null);
                        ReplaceBodyParam("[CellNumber]", ref sCommand, new object[] { oDataMatrix.CellParLine }, null);
                        ReplaceBodyParam("[CellLines]", ref sCommand, new object[] { oDataMatrix.LineCount }, null);
                        // AutoNullCount is the target byte length that the data is later padded up
                        // to with zero bytes. It stays 0 for every other type, so no padding
                        // happens for them.
                        iReplacedCellLength = oDataMatrix.AutoNullCount;
                        break;
                    case EnumSymbolTypes.Gs1_DataMatrix:
                        var oGS1DataMatrix = oTwoDimensionCode.TwoDimensionCodeSettings as GS1DataMatrixSettings;
                        ReplaceBodyParam("[CellSizeX]", ref sCommand, new object[] { oGS1DataMatrix.CellSizeH }, null);
                        ReplaceBodyParam("[CellSizeY]", ref sCommand, new object[] { oGS1DataMatrix.CellSizeV }, null);
                        ReplaceBodyParam("[CellNumber]", ref sCommand, new object[] { oGS1DataMatrix.CellParLine }, null);
                        ReplaceBodyParam("[CellLines]", ref sCommand, new object[] { oGS1DataMatrix.LineCount }, null);
                        iReplacedCellLength = oGS1DataMatrix.AutoNullCount;
                        break;
                    case EnumSymbolTypes.QrCode_Model1:
                        QRModelOneSettings oQrModelOne = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings;
                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sCommand, new object[] { oQrModelOne.ErrorCorrectionLevel }, null);
                        ReplaceBodyParam("[CellSize]", ref sCommand, new object[] { oQrModelOne.CellSize }, null);
                        ReplaceBodyParam("[DataMode]", ref sCommand, new object[] { oQrModelOne.InputMode }, null);
                        // The version enum is passed as its integer value rather than as the enum
                        // itself.
                        ReplaceBodyParam("[Version]", ref sCommand, new object[] { (int)oQrModelOne.Version }, null);
                        break;
                    case EnumSymbolTypes.QrCode_Model2:
                        QRModelTwoSettings oQrModelTwo = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings;
                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sCommand, new object[] { oQrModelTwo.ErrorCorrectionLevel }, null);
                        ReplaceBodyParam("[CellSize]", ref sCommand, new object[] { oQrModelTwo.CellSize }, null);
                        ReplaceBodyParam("[DataMode]", ref sCommand, new object[] { oQrModelTwo.InputMode }, null);
                        ReplaceBodyParam("[Version]", ref sCommand, new object[] { (int)oQrModelTwo.Version }, null);
                        break;
                    case EnumSymbolTypes.SecurityQr:
                        SecurityQRSettings oSecurityQr = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;
                        sCipherDelimiter = oSecurityQr.SeparatorSymbol;
                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sCommand, new object[] { oSecurityQr.ErrorCorrectionLevel }, null);
                        ReplaceBodyParam("[CellSize]", ref sCommand, new object[] { oSecurityQr.CellSize }, null);
                        ReplaceBodyParam("[CipherKey]", ref sCommand, new object[] { oSecurityQr.EncryptionKey }, null);
                        ReplaceBodyParam("[CipherDataMode]", ref sCommand, new object[] { oSecurityQr.InputMode }, null);
                        // The same input mode fills both the cipher data mode and the data mode
                        // placeholders.
                        ReplaceBodyParam("[DataMode]", ref sCommand, new object[] { oSecurityQr.InputMode }, null);
                        break;
                    case EnumSymbolTypes.MicroQr:
                        MicroQRSettings oMicroQr = oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings;
                        ReplaceBodyParam("[MicroQRErrorCollectionLevel]", ref sCommand, new object[] { oMicroQr.ErrorCorrectionLevel }, null);
                        ReplaceBodyParam("[CellSize]", ref sCommand, new object[] { oMicroQr.CellSize }, null);
                        ReplaceBodyParam("[DataMode]", ref sCommand, new object[] { oMicroQr.InputMode }, null);
                        ReplaceBodyParam("[Version]", ref sCommand, new object[] { (int)oMicroQr.Version }, null);
                        break;
                    case EnumSymbolTypes.MaxiCode:
                        MAXICodeSettings oMAXICode = oTwoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;
                        ReplaceBodyParam("[Mode]", ref sCommand, new object[] { oMAXICode.Mode }, null);
                        // Service class, country and post code are filled only for the structured
                        // modes, so the other modes' templates keep none of these fields.
                        if (bIsMaxiMode2Or3)
                        {
                            ReplaceBodyParam("[ServiceClass]", ref sCommand, new object[] { oMAXICode.ServiceClass }, null);
                            ReplaceBodyParam("[CountryCode]", ref sCommand, new object[] { oMAXICode.CountryCode }, null);
                            // Mode is passed along with the post code so its format can depend on
                            // the mode.
                            ReplaceBodyParam("[PostCode]", ref sCommand, new object[] { oMAXICode.Mode, oMAXICode.PostCode }, null);
                        }
                        break;
                    case EnumSymbolTypes.Gs1_QrCode:
                        GS1QRSettings oGs1Qr = oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings;
                        ReplaceBodyParam("[ErrorCollectionLevel]", ref sCommand, new object[] { oGs1Qr.ErrorCorrectionLevel }, null);
                        ReplaceBodyParam("[CellSize]", ref sCommand, new object[] { oGs1Qr.CellSize }, null);
                        ReplaceBodyParam("[Version]", ref sCommand, new object[] { (int)oGs1Qr.Version }, null);
                        break;
                    case EnumSymbolTypes.RmQr:
                        var oRmqr = oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings;
                        ReplaceBodyParam("[RMQRErrorCollectionLevel]", ref sCommand, new object[] { oRmqr.ErrorCorrectionLevel }, null);
                        ReplaceBodyParam("[CellSize]", ref sCommand, new object[] { oRmqr.CellSize }, null);
                        ReplaceBodyParam("[Version]", ref sCommand, new object[] { (int)oRmqr.Version }, null);
                        // RowFixed is rMQR-only and sits alongside the version, which may be Auto.
                        ReplaceBodyParam("[RowFixed]", ref sCommand, new object[] { oRmqr.RowFixed }, null);
                        break;
                }

                string sCipher = string.Empty;
                string sData = string.Empty;
                // Splits ciphered data at the first separator. With separator "|": "KEY|HELLO"
                // gives cipher "KEY" and data "HELLO". "|HELLO" gives an empty cipher and data
                // "HELLO". "KEY|" gives cipher "KEY" and empty data. Input without the separator
                // becomes data only.
                if (bIsCipherManual || bIsCipherAuto)
                {
                    int iDataLength = 0;
                    if (!string.IsNullOrEmpty(sDesignObjectData) && sDesignObjectData.Contains(sCipherDelimiter))
                    {
                        int iCipherDelimiterPos = sDesignObjectData.IndexOf(sCipherDelimiter);
                        if (iCipherDelimiterPos > 0)
                        {
                            sCipher = sDesignObjectData.Substring(0, iCipherDelimiterPos);
                        }
                        if (iCipherDelimiterPos < 0)
                        {
                            sData = sDesignObjectData;
                        }
                        else if (iCipherDelimiterPos < sDesignObjectData.Length - 1)
                        {
                            sData = sDesignObjectData.Substring(iCipherDelimiterPos + 1);
                        }
                    }
                    else
                    {
                        sData = sDesignObjectData;
                    }
                    // The generic count is the fallback. The three branches below replace it when
                    // eData is one of the known encodings, so the cipher length is measured in the
                    // same encoding its bytes are written in.
                    iDataLength = GetDataLength(sCipher);
                    if (eData == Encoding.UTF8)
                    {
                        iDataLength = GetDataLengthUTF8(sCipher);
                    }
                    else if (eData == Encoding.GetEncoding("shift_jis"))
                    {
                        iDataLength = GetDataLengthShiftJIS(sCipher);
                    }
                    else if (eData == Encoding.GetEncoding("IBM00858"))
                    {
                        iDataLength = GetDataLengthIBM00858(sCipher);
                    }
                    // An empty cipher always reports length 0, whatever the encoding counters
                    // would give.
                    ReplaceBodyParam("[CipherLength]", ref sCommand, new object[] { string.IsNullOrEmpty(sCipher) ? 0 : iDataLength }, null);
                    // The encoding is passed here so the data length can be worked out in the same
                    // encoding used to produce the data bytes.
                    ReplaceBodyParam("[DataLength]", ref sCommand, new object[] { sData }, eData);
                    // The DataMatrix length placeholders get the split data and the padding
                    // target, which is 0 outside the DataMatrix types.
                    ReplaceBodyParam("[DataLengthDataMatrix]", ref sCommand, new object[] { sData, iReplacedCellLength }, null);
                    ReplaceBodyParam("[DataLengthGS1DataMatrix]", ref sCommand, new object[] { sData, iReplacedCellLength }, null);
                }
                else
                {
                    // Without a cipher, the whole design data is used for every length
                    // placeholder.
                    ReplaceBodyParam("[DataLength]", ref sCommand, new object[] { sDesignObjectData }, eData);
                    ReplaceBodyParam("[DataLengthDataMatrix]", ref sCommand, new object[] { sDesignObjectData, iReplacedCellLength }, null);
                    ReplaceBodyParam("[DataLengthGS1DataMatrix]", ref sCommand, new object[] { sDesignObjectData, iReplacedCellLength }, null);
                }

                // The template becomes bytes before the data is inserted, so multi-byte data is
                // never re-encoded with the template's encoding. The character index of "[Data]"
                // is reused as a byte offset, which holds only while every character before it
                // encodes to a single byte.
                byte[] baSBPLCommand = m_oAscIIEncoding.Encoding.GetBytes(sCommand);
                var iIndexData = sCommand.IndexOf("[Data]");
                if (iIndexData >= 0)
                {
                    byte[] baData = null;
                    // When a cipher is present, only the part after the separator becomes the data
                    // bytes. Otherwise the whole design data is used.
                    if (bIsCipherManual || bIsCipherAuto)
                    {
                        if (eData == Encoding.UTF8)
                        {
                            baData = GetByteDataUTF8(sData);
                        }
                        else if (eData == Encoding.GetEncoding("shift_jis"))
                        {
                            baData = GetByteDataShiftJIS(sData);
                        }
                        else if (eData == Encoding.GetEncoding("IBM00858"))
                        {
                            baData = GetByteDataIBM00858(sData);
                        }
                        else
                        {
                            baData = GetByteData(sData);
                        }
                    }
                    else
                    {
                        // The converter matches eData, so the byte count agrees with the length
                        // written into [DataLength]. Encodings other than the three listed go
                        // through the generic GetByteData.
                        if (eData == Encoding.UTF8)
                        {
                            baData = GetByteDataUTF8(sDesignObjectData);
                        }
                        else if (eData == Encoding.GetEncoding("shift_jis"))
                        {
                            baData = GetByteDataShiftJIS(sDesignObjectData);
                        }
                        else if (eData == Encoding.GetEncoding("IBM00858"))
                        {
                            baData = GetByteDataIBM00858(sDesignObjectData);
                        }
                        else
                        {
                            baData = GetByteData(sDesignObjectData);
                        }
                    }

                    // A null result leaves the "[Data]" placeholder in the command untouched.
                    if (baData != null)
                    {
                        long lLength = baData.Length;

                        // Bug#29355
                        if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_DataMatrix)
                        {
                            // GS1 DataMatrix counts 2 extra bytes against the padding target. With
                            // AutoNullCount 20 and 10 data bytes, plain DataMatrix gets 10 zero
                            // bytes (20 total), while GS1 DataMatrix gets 8 (18 total).
                            lLength += 2;
                        }

                        // Padding happens only when the target exceeds the counted length. Longer
                        // data is never truncated.
                        if (iReplacedCellLength > lLength)
                        {
                            byte[] baAddtionalData = new byte[iReplacedCellLength - lLength];
                            for (long i = 0; i < baAddtionalData.Length; i++)
                            {
                                baAddtionalData[i] = 0;
                            }
                            baData = baData.Concat(baAddtionalData).ToArray();
                        }
                        // The placeholder's bytes are replaced by the data bytes at the index
                        // found in the text form of the command.
                        baSBPLCommand = ReplaceByteData(baSBPLCommand, iIndexData, "[Data]".Length, baData);
                    }
                }

                if (bIsCipherManual || bIsCipherAuto)
                {
                    // The cipher position is taken from the command text and spliced into the byte
                    // array that already holds the inserted data.
                    var iIndexCipher = sCommand.IndexOf("[Cipher]");
                    if (iIndexCipher >= 0)
                    {
                        byte[] baCipher = null;
                        // The cipher bytes use the same encoding choice as the data, matching how
                        // [CipherLength] was counted.
                        if (eData == Encoding.UTF8)
                        {
                            baCipher = GetByteDataUTF8(sCipher);
                        }
                        else if (eData == Encoding.GetEncoding("shift_jis"))
                        {
                            baCipher = GetByteDataShiftJIS(sCipher);
                        }
                        else if (eData == Encoding.GetEncoding("IBM00858"))
                        {
                            baCipher = GetByteDataIBM00858(sCipher);
                        }
                        else
                        {
                            baCipher = GetByteData(sCipher);
                        }

                        if (baCipher != null)
                        {
                            baSBPLCommand = ReplaceByteData(baSBPLCommand, iIndexCipher, "[Cipher]".Length, baCipher);
                        }
                    }
                }

                // Registers the finished bytes together with the cache data, which is null when
                // diversion is off.
                RegistCommand(oTwoDimensionCode, baSBPLCommand, oDesignSettings, oCacheData);
            }

            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                // Runs whether or not a reused command was found, so the object is always recorded
                // under the same key kind that the lookup at the top used.
                AddPreviousSBPLCommand_object(oTwoDimensionCode, sDesignObjectData);
            }
            else
            {
                AddPreviousSBPLCommand_string(oTwoDimensionCode, sName);
            }
        }

        /// <summary>
        /// Follows the same reuse-or-generate path as the two-dimension build, with a counter step
        /// added. The data is always converted with the generic GetByteData, with no encoding
        /// choice.
        /// </summary>
        private void BuildCompositeSymbolObjectCommand(CompositeSymbol oCompositeSymbol, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oCompositeSymbol.CompositeType))
            {
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            string sName = oCompositeSymbol.Name;

            bool bPreviousSBPLCommandExist = false;

            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                bPreviousSBPLCommandExist = BuildCommadWithPreviousSBPLCommand_object(oCompositeSymbol, sDesignObjectData, oDesignSettings);
            }
            else
            {
                bPreviousSBPLCommandExist = BuildCommadWithPreviousSBPLCommand_string(oCompositeSymbol, sName, oDesignSettings);
            }

            if (!bPreviousSBPLCommandExist)
            {
                // Composite symbols choose their template from the type name alone, since every
                // mode and flag argument is null.
                string sSubKey = GetSumbolSubKey(oCompositeSymbol.CompositeType.ToString(), null, null, null, null, null, null);

                SequencePrinterInfo oSequencePrinterInfo = null;
                // Sequence info is looked up only for variable data. A null result means no
                // counter is used.
                if (oCompositeSymbol.DataType == EnumDataType.Variable)
                {
                    oSequencePrinterInfo = GetSequencePrinterInfo(oCompositeSymbol.VariableReference1, oCompositeSymbol.VariableNumber1);
                }

                bool bIsCounter = false;
                if (oSequencePrinterInfo != null)
                {
                    bIsCounter = true;
                }

                // The Counter flag lets GetCommand choose the template variant that carries
                // counter placeholders.
                ReplaceAnyCommandParam oReplaceParam = new ReplaceAnyCommandParam()
                {
                    Counter = bIsCounter
                };

                m_oPregeneratedCommand = new GeneratedCommand();

                SBPLCacheData oCacheData = IsPreviousCommandDiversion ? new SBPLCacheData() : null;
                if (oCacheData != null)
                {
                    oCacheData.Name = oCompositeSymbol.Name;
                }

                string sCommand = GetCommand(oCompositeSymbol.CompositeType.ToString(), sSubKey, oReplaceParam, ref oCacheData);

                ReplaceLocateCommand(oCompositeSymbol.Rotation, oCompositeSymbol.X, oCompositeSymbol.Y, oDesignSettings, ref sCommand, ref oCacheData);

                if (bIsCounter)
                {
                    // Counter placeholders are filled after location but before the bar and data
                    // placeholders.
                    ReplaceCounterCommand(oSequencePrinterInfo, ref sCommand);
                }

                // replacing subkey
                ReplaceBodyParam("[BarExpand]", ref sCommand, new object[] { oCompositeSymbol.Magnification }, null);
                // Bar height and segment come straight from the symbol. Magnification fills
                // [BarExpand].
                ReplaceBodyParam("[BarHeight]", ref sCommand, new object[] { oCompositeSymbol.CompositeHeight }, null);
                ReplaceBodyParam("[Segment]", ref sCommand, new object[] { oCompositeSymbol.Segment }, null);

                // As in the two-dimension build, the placeholder index found in the text is used
                // as the byte offset.
                byte[] baSBPLCommand = m_oAscIIEncoding.Encoding.GetBytes(sCommand);
                var iIndexData = sCommand.IndexOf("[Data]");
                if (iIndexData >= 0)
                {
                    byte[] baData = GetByteData(sDesignObjectData);

                    if (baData != null)
                    {
                        // Bug#29378
                        if (Design.Library.IsGs1DataBarNotExpanded(oCompositeSymbol.CompositeType) && sDesignObjectData.StartsWith("\u0007" + "01") && oCompositeSymbol.DataType == EnumDataType.Variable)
                        {
                            // For a GS1 DataBar type that is not the expanded kind, with variable
                            // data starting with the given prefix, the bytes are trimmed. Bytes
                            // 0-1 and byte 15 are dropped, bytes 2-14 and 16 onward are kept, and
                            // the length shrinks by 3. The guard needs at least 17 bytes, so 20
                            // bytes become 17: 13 copied from offset 2 and 4 from offset 16.
                            if ((baData.Length - 3) > 0 && baData.Length - 16 > 0)
                            {
                                byte[] dataSam = new byte[baData.Length - 3];
                                Array.Copy(baData, 2, dataSam, 0, 13);
                                Array.Copy(baData, 16, dataSam, 13, baData.Length - 16);

                                baData = dataSam;
                            }
                        }

                        baSBPLCommand = ReplaceByteData(baSBPLCommand, iIndexData, "[Data]".Length, baData);
                    }
                }

                // Registers the composite command. The object is then recorded for reuse, keyed by
                // data when present and by name otherwise.
                RegistCommand(oCompositeSymbol, baSBPLCommand, oDesignSettings, oCacheData);
            }

            if (!string.IsNullOrEmpty(sDesignObjectData))
            {
                AddPreviousSBPLCommand_object(oCompositeSymbol, sDesignObjectData);
            }
            else
            {
                AddPreviousSBPLCommand_string(oCompositeSymbol, sName);
            }
        }
    }
}
