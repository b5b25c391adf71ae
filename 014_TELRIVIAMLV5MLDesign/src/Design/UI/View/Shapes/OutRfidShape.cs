/*
 * Draws an output RFID object on the design surface as a framed label and keeps its frame colour
 * and error tooltip current. The constructor, OnRefresh and every data property change call Show,
 * which runs CheckError and passes its result, together with the global-data flag, to the base
 * class's ShowColor. CheckError gathers error texts for the object. A multi-label setting ends it
 * at once. Otherwise HF objects get size and variable checks on one data area, other bands get EPC
 * and optional USER checks through UHFSettings, and the print-condition check runs last. The
 * tooltip is rebuilt or cleared on each run.
 */
using System;
using System.ComponentModel;
using System.Text;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    /// <summary>
    /// アウトオブジェクトのRfid形状を表すクラス
    /// </summary>
    public class OutRfidShape : OutShapeBase
    {
        /// <summary>
        /// アウトオブジェクトのRfid形状クラスの新しい インスタンスを生成します。
        /// </summary>
        /// <param name="oObjectViewModel">RFIDビューモデル</param>
        /// <param name="oViewModel">デザインビューモデル</param>
        public OutRfidShape(OutRfidViewModel oObjectViewModel, DesignViewModel oViewModel) :
            base(EnumShapeType.OutRfid, oObjectViewModel, oViewModel)
        {
            // データのプロパティ変更イベントを追加
            this.ObjectData.PropertyChanged += ObjectData_PropertyChanged;

            // 見た目描写
            this.CanDropVariable = true;
            // Initial draw. Without it, the frame colour and tooltip stay unset until the first
            // property change or OnRefresh call.
            this.Show();
        }

        /// <summary>
        /// ビューモデルを取得します。
        /// </summary>
        public OutRfidViewModel ViewModel
        {
            // The as cast yields null when DataContext is not an OutRfidViewModel. Show and
            // CheckError use this property without a null check, so they rely on DataContext being
            // that type.
            get { return (this.DataContext as OutRfidViewModel); }
        }

        /// <summary>
        /// リフレッシュ
        /// </summary>
        public override void OnRefresh()
        {
            // Reruns the whole check. That check also reads state outside this object's data, such
            // as registered variables, the global file and the design settings, and changes to
            // that state raise no PropertyChanged here.
            this.Show();
        }

        /// <summary>
        /// 見た目を描写
        /// </summary>
        private void Show()
        {
            // エラー表示
            bool bErrored = CheckError();

            // 枠表示
            this.ShowColor(
                bErrored, this.ViewModel.MyData.HasGlobalDataReference);
        }

        #region IC情報出力設定

        /// <summary>
        /// エラーをチェックします。
        /// </summary>
        private bool CheckError()
        {
            // Collects error texts from every check below. Its count decides the return value, and
            // its ToString becomes the tooltip text.
            var oErrorList = new UniqueList<string>();
            string sError;

            // マルチラベル印字時エラー
            if (m_oViewModel.Settings.MultipleSettings.IsMultiple)
            {
                // A multi-label setting rules out RFID entirely. The tooltip shows only this
                // message, and none of the data or print-condition checks run.
                sError = this.GetString("ErrorTip.MultipleAndRfid");
                oErrorList.AddItem(sError);
                this.ToolTip = this.CreateErrorTip(oErrorList.ToString());
                return true;
            }

            // エンコーディング作成
            var oEncoding = new MLEncoding(TELRIVIA.MLV5.MLDesign.Manager.File.CodePageName);

            // 通信バンド判定
            bool bISO15693IC =
                (this.ViewModel.MyData.CommunicationBand == EnumCommunicationBand.HF) ?
                true : false;

            // ファイルバージョン判定
            bool bVersion5 = TELRIVIA.MLV5.MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, false);
            // Both flags are read from the loaded file. bVersion5 decides whether HF
            // trailing-space removal and the HEX limit apply; bVersion6 decides whether the BINARY
            // limit applies.
            bool bVersion6 = TELRIVIA.MLV5.MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false);

            // Only the HF band takes this branch, where a single data area is checked. Every other
            // band goes to the EPC/USER checks, and those run only when the band settings are
            // UHFSettings.
            if (bISO15693IC)
            {
                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                        // A null or empty paste string adds the empty-data error and skips the
                        // size check.
                        if (string.IsNullOrEmpty(this.ViewModel.MyData.PasteData))
                        {
                            // 貼り付け時、文字列が未設定
                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.PasteEmpty"));
                        }
                        else
                        {
                            // 貼り付け時、文字列が設定済
                            var sPasteData = this.ViewModel.MyData.PasteData;
                            // Trailing spaces are trimmed before measuring only when the file is
                            // at least version 5 and the option is on. The same text can therefore
                            // pass on a newer file and fail on an older one. Example: "AB  "
                            // measures two characters shorter when trimmed.
                            if (bVersion5 == true && this.ViewModel.MyData.IsRemoveTrailingSpaces == true)
                            {
                                sPasteData = sPasteData.TrimEnd();
                            }
                            // Length is measured with LenB on the encoding built from the file's
                            // code page name, not with the string's character count.
                            var intDataLength = oEncoding.LenB(sPasteData);
                            int intMaxDataBytes = 0;

                            // The limit depends on input format and file version. HEX uses
                            // MaxDataBytesHEX only from version 5, and BINARY uses
                            // MaxDataBytesBinary only from version 6. Anything else, including HEX
                            // or BINARY on older files, falls back to MaxDataBytes.
                            if (bVersion5 && this.ViewModel.MyData.InputFormat == EnumInputFormat.HEX)
                            {
                                intMaxDataBytes = this.ViewModel.MyData.MaxDataBytesHEX;
                            }
                            else if (bVersion6 && this.ViewModel.MyData.InputFormat == EnumInputFormat.BINARY)
                            {
                                intMaxDataBytes = this.ViewModel.MyData.MaxDataBytesBinary;
                            }
                            else
                            {
                                intMaxDataBytes = this.ViewModel.MyData.MaxDataBytes;
                            }

                            // A length equal to the limit passes. The error text carries the limit
                            // chosen above; for example, 33 bytes against MaxDataBytes 32 reports
                            // 32.
                            if (intDataLength <= intMaxDataBytes)
                            {
                                // 貼り付け時、文字バイト数が最大バイト数制限内
                            }
                            else
                            {
                                // 貼り付け時、文字バイト数が最大バイト数制限外
                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.DataOverSize", intMaxDataBytes));
                            }
                        }
                        break;
                    case EnumDataType.Variable:
                        // An invalid variable number is an error on HF. The UHF branch below adds
                        // no error in that case.
                        if (this.ViewModel.MyData.VariableNumber.IsValid == false)
                        {
                            // 変数バーコードGUID無
                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.VariableEmpty"));
                        }
                        else
                        {
                            switch (this.ViewModel.MyData.VariableReference)
                            {
                                case EnumVariableReference.Local:
                                    // ローカル変数の場合
                                    VariableItem oVariableItemLocal;
                                    // A false return means the number has no local registration.
                                    // The out item is used only on success.
                                    if (TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariable(this.ViewModel.MyData.VariableNumber, out oVariableItemLocal) == false)
                                    {
                                        //ローカル変数未登録
                                        oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.LocalVariableUnregistered"));
                                    }
                                    else
                                    {
                                        //ローカル変数登録済
                                        var intLocalDataLength = oVariableItemLocal.Length + oEncoding.LenB(this.ViewModel.MyData.VariablePrefix) + oEncoding.LenB(this.ViewModel.MyData.VariableSuffix);
                                        // The variable's stored length plus the LenB of prefix and
                                        // suffix is compared. Example: length 10 with a one-byte
                                        // prefix and a two-byte suffix gives 13, which fails a
                                        // limit of 12.
                                        int intMaxDataBytes = 0;

                                        // Same limit selection as for pasted data. The three
                                        // copies of this selection must be kept in step.
                                        if (bVersion5 && this.ViewModel.MyData.InputFormat == EnumInputFormat.HEX)
                                        {
                                            intMaxDataBytes = this.ViewModel.MyData.MaxDataBytesHEX;
                                        }
                                        else if (bVersion6 && this.ViewModel.MyData.InputFormat == EnumInputFormat.BINARY)
                                        {
                                            intMaxDataBytes = this.ViewModel.MyData.MaxDataBytesBinary;
                                        }
                                        else
                                        {
                                            intMaxDataBytes = this.ViewModel.MyData.MaxDataBytes;
                                        }

                                        if (intLocalDataLength <= intMaxDataBytes)
                                        {
                                            // ローカル変数バイト数が最大バイト数制限内
                                        }
                                        else
                                        {
                                            // ローカル変数バイト数が最大バイト数制限外
                                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.DataOverSize", intMaxDataBytes));
                                        }
                                    }
                                    break;
                                // A global lookup first requires a global information file.
                                // Without one, the tip names the missing file rather than the
                                // variable.
                                case EnumVariableReference.Global:
                                    // グローバル変数の場合
                                    if (TELRIVIA.MLV5.MLDesign.Manager.File.HasGlobal == false)
                                    {
                                        //グローバル情報ファイル未登録
                                        oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.GlobalInfoFileUnregistered"));
                                    }
                                    else
                                    {
                                        // The global list's GetVariable returns null for an
                                        // unregistered number, and null is the only failure
                                        // checked here.
                                        var oGlobalVariable = TELRIVIA.MLV5.MLDesign.Manager.File.GlobalFile.Variables.GetVariable(this.ViewModel.MyData.VariableNumber);
                                        if (oGlobalVariable == null)
                                        {
                                            //グローバル変数未登録
                                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.GlobalVariableUnregistered"));
                                        }
                                        else
                                        {
                                            //グローバル変数登録済
                                            var intGlobalDataLength = oGlobalVariable.Length + oEncoding.LenB(this.ViewModel.MyData.VariablePrefix) + oEncoding.LenB(this.ViewModel.MyData.VariableSuffix);
                                            // Same sum as the local case: the global variable's
                                            // length plus the prefix and suffix bytes.
                                            int intMaxDataBytes = 0;

                                            // Same version- and format-dependent limit selection
                                            // as the paste and local cases.
                                            if (bVersion5 && this.ViewModel.MyData.InputFormat == EnumInputFormat.HEX)
                                            {
                                                intMaxDataBytes = this.ViewModel.MyData.MaxDataBytesHEX;
                                            }
                                            else if (bVersion6 && this.ViewModel.MyData.InputFormat == EnumInputFormat.BINARY)
                                            {
                                                intMaxDataBytes = this.ViewModel.MyData.MaxDataBytesBinary;
                                            }
                                            else
                                            {
                                                intMaxDataBytes = this.ViewModel.MyData.MaxDataBytes;
                                            }

                                            if (intGlobalDataLength <= intMaxDataBytes)
                                            {
                                                // グローバル変数バイト数が最大バイト数制限内
                                            }
                                            else
                                            {
                                                // グローバル変数バイト数が最大バイト数制限外
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.DataOverSize", intMaxDataBytes));
                                            }
                                        }
                                    }
                                    break;
                                // Any other reference kind adds no error.
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // UHFの場合、UHFのイニシャライズプロパティから情報を取得
                if (this.ViewModel.MyData.CommunicationBandSettings is UHFSettings)
                {
                    // Bands other than HF whose settings are not UHFSettings get no data checks at
                    // all, only the print-condition check at the end.
                    UHFSettings uhf = this.ViewModel.MyData.CommunicationBandSettings as UHFSettings;

                    // This switch checks only pasted data. Variable data is handled by the
                    // separate if after it, and other data types by neither.
                    switch (uhf.DataTypeUHF)
                    {
                        case EnumDataType.Paste:
                            string _temp_EPC;
                            // A null or empty EPC paste adds no error, and all EPC length and
                            // multiple checks are skipped.
                            if (!string.IsNullOrEmpty(uhf.PasteDataEPC))
                            {
                                // Unlike HF, trimming here follows only the UHF option, with no
                                // file-version condition.
                                if (uhf.IsRemoveTrailingSpaces == true)
                                {
                                    _temp_EPC = uhf.PasteDataEPC.TrimEnd();
                                }
                                else
                                {
                                    _temp_EPC = uhf.PasteDataEPC;
                                }
                                int intDataLength = oEncoding.LenB(_temp_EPC);
                                // The minimum applies only to non-empty data. A string of spaces
                                // that trims to nothing therefore passes the minimum, maximum and
                                // multiple checks, since 0 is a multiple of every unit.
                                if (intDataLength != 0)
                                {
                                    // EPCデータ格納バイト数有
                                    if (intDataLength < this.ViewModel.MyData.MinDataBytesEPC)
                                    {
                                        //EPC最小桁数未満
                                        oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCMinLengthError"), this.ViewModel.MyData.MinDataBytesEPC));
                                    }
                                }
                                // The maximum check runs even at length 0. The message is built
                                // with string.Format, whereas the HF path passes the limit to
                                // GetString.
                                if (this.ViewModel.MyData.MaxDataBytesEPC < intDataLength)
                                {
                                    //EPC最大桁数オーバー
                                    oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCMaxLengthError"), this.ViewModel.MyData.MaxDataBytesEPC));
                                }

                                // The data length must be a multiple of the unit the MLUHF command
                                // writes in, and that unit depends on the chip and input format.
                                // For None, M730 and M750 it is 4 for Hex, 16 for Binary and 2
                                // otherwise; MonzaR6 takes double the units.
                                switch (uhf.ICChip)
                                {
                                    // These three chips share one unit table. Chips not listed in
                                    // this switch get no multiple check.
                                    case EnumICChip.None:
                                    case EnumICChip.M730:
                                    case EnumICChip.M750:
                                        int MLUHFdata;
                                        switch (uhf.InputFormat)
                                        {
                                            case EnumInputFormat.HEX:
                                                MLUHFdata = 4;
                                                break;
                                            case EnumInputFormat.BINARY:
                                                MLUHFdata = 16;
                                                break;
                                            default:
                                                //デザインとMLUHFコマンドは単位が違うので補正。
                                                MLUHFdata = 2;
                                                break;
                                        }
                                        // Example: 24 characters in Binary gives 24 % 16 = 8, so
                                        // the tip reports a required multiple of 16. The same 24
                                        // in Hex passes because 24 % 4 = 0.
                                        if (0 != intDataLength % MLUHFdata)
                                        {
                                            //EPC MLUHFコマンドで倍数エラー
                                            oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCMultipleLengthError"), MLUHFdata));
                                        }
                                        break;
                                    // MonzaR6 uses double the units: 8 for Hex, 32 for Binary
                                    // and 4 otherwise. A 12-character Hex EPC therefore passes on
                                    // the other chips but fails here.
                                    case EnumICChip.MonzaR6:
                                        int rfidData;
                                        switch (uhf.InputFormat)
                                        {
                                            case EnumInputFormat.HEX:
                                                rfidData = 8;
                                                break;
                                            case EnumInputFormat.BINARY:
                                                rfidData = 32;
                                                break;
                                            default:
                                                //デザインとMLUHFコマンドは単位が違うので補正。
                                                rfidData = 4;
                                                break;
                                        }
                                        // Example: 20 Binary characters fail with unit 32, since
                                        // 20 % 32 = 20. Six characters in the default format fail
                                        // with unit 4.
                                        if (0 != intDataLength % rfidData)
                                        {
                                            //EPC MLUHFコマンドで倍数エラー
                                            oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCMultipleLengthError"), rfidData));
                                        }
                                        break;
                                }
                            }

                            // USER paste checks run only when the USER area is enabled. They run
                            // whether or not the EPC paste was empty.
                            if (uhf.IsEnableUSER == true)
                            {
                                string _temp_USER;
                                if (!string.IsNullOrEmpty(uhf.PasteDataUSER))
                                {
                                    //貼り付け時、USER変数が設定済
                                    if (uhf.IsRemoveTrailingSpaces == true)
                                    {
                                        _temp_USER = uhf.PasteDataUSER.TrimEnd();
                                    }
                                    else
                                    {
                                        _temp_USER = uhf.PasteDataUSER;
                                    }
                                    int intDataLength = oEncoding.LenB(_temp_USER);
                                    // Same rules as EPC, using the USER minimum and maximum. An
                                    // empty result after trimming passes all of them.
                                    if (intDataLength != 0)
                                    {
                                        // USERデータ格納バイト数有
                                        if (intDataLength < this.ViewModel.MyData.MinDataBytesUSER)
                                        {
                                            //USER最小桁数未満
                                            oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateUSERMinLengthError"), this.ViewModel.MyData.MinDataBytesUSER));
                                        }
                                    }
                                    if (this.ViewModel.MyData.MaxDataBytesUSER < intDataLength)
                                    {
                                        //USER最大桁数オーバー
                                        oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateUSERMaxLengthError"), this.ViewModel.MyData.MaxDataBytesUSER));
                                    }

                                    // Only the chips with a USER area, None and M750, enforce a
                                    // USER multiple check.
                                    switch (uhf.ICChip)
                                    {
                                        case EnumICChip.None:
                                        case EnumICChip.M750:
                                            int MLUHFdata;
                                            switch (uhf.InputFormat)
                                            {
                                                case EnumInputFormat.HEX:
                                                    MLUHFdata = 4;
                                                    break;
                                                case EnumInputFormat.BINARY:
                                                    MLUHFdata = 16;
                                                    break;
                                                default:
                                                    //デザインとMLUHFコマンドは単位が違うので補正。
                                                    MLUHFdata = 2;
                                                    break;
                                            }
                                            // Example: 6 Hex characters gives 6 % 4 = 2, which
                                            // adds the tip with 4. M730 and MonzaR6 skip this
                                            // check.
                                            if (0 != intDataLength % MLUHFdata)
                                            {
                                                //USER MLUHFコマンドで倍数エラー
                                                oErrorList.AddItem(string.Format(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateUSERMultipleLengthError"), MLUHFdata));
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // Variable checks sit outside the paste switch. An invalid EPC or USER
                    // variable number adds no error here.
                    if (uhf.DataTypeUHF == EnumDataType.Variable)
                    {
                        //EPC
                        if (uhf.VariableNumberEPC.IsValid == true)
                        {
                            switch (uhf.VariableReferenceEPC)
                            {
                                case EnumVariableReference.Local:
                                    // ローカル変数の場合
                                    VariableItem oVariableItemLocal;
                                    oVariableItemLocal = null;
                                    // This covers an unregistered local EPC variable. The RFID and
                                    // length checks below run only for a registered one.
                                    if (TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariable(uhf.VariableNumberEPC, out oVariableItemLocal) == false)
                                    {
                                        //EPCローカル変数未登録
                                        oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.EPCLocalVariableUnregistered"));
                                    }
                                    else
                                    {
                                        //ローカル変数登録済
                                        if (oVariableItemLocal != null && oVariableItemLocal.Type == EnumVariableType.RFID)
                                        {
                                            // RFID設定変数の場合、変数のEPCバイト数固定値を確認。
                                            var rfidSitei = oVariableItemLocal.RfidSettings.RFIDConfiguration;
                                            // RFID settings variables use a fixed EPC size.
                                            // Configurations ordered at or below
                                            // GIAI (every 96-bit scheme) need at least 96 EPC
                                            // bits, so the byte-length checks are skipped for
                                            // them.
                                            if ((rfidSitei <= EnumRFIDConfiguration.GIAI) && this.ViewModel.MyData.MaxDataBitEPC < 96)
                                            {
                                                //バイト数が固定値と違う
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCVariableBitLengthError"));
                                            }
                                        }
                                        else
                                        {
                                            // For non-RFID variables the stored length is checked
                                            // against the EPC byte limits. The minimum applies
                                            // only when the length is non-zero and trailing-space
                                            // removal is on. Example: MinDataBytesEPC 4 and length
                                            // 2 adds the minimum tip with removal on and nothing
                                            // with it off.
                                            if (oVariableItemLocal.Length != 0 && oVariableItemLocal.Length < this.ViewModel.MyData.MinDataBytesEPC && uhf.IsRemoveTrailingSpaces == true)
                                            {
                                                //EPC最小桁数未満
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCMinLengthError", this.ViewModel.MyData.MinDataBytesEPC));
                                            }
                                            // The maximum is checked for every non-RFID variable,
                                            // whatever the trailing-space option.
                                            if (this.ViewModel.MyData.MaxDataBytesEPC < oVariableItemLocal.Length)
                                            {
                                                //EPC最大桁数オーバー
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.EPCDataOverSize", this.ViewModel.MyData.MaxDataBytesEPC));
                                            }
                                        }
                                    }
                                    break;
                                case EnumVariableReference.Global:
                                    // グローバル変数の場合
                                    if (TELRIVIA.MLV5.MLDesign.Manager.File.HasGlobal == false)
                                    {
                                        //グローバル情報ファイル未登録
                                        oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.GlobalInfoFileUnregistered"));
                                    }
                                    else
                                    {
                                        // Same lookup as on HF, but with the EPC variable number.
                                        // Null means unregistered.
                                        var oGlobalVariable = TELRIVIA.MLV5.MLDesign.Manager.File.GlobalFile.Variables.GetVariable(uhf.VariableNumberEPC);
                                        if (oGlobalVariable == null)
                                        {
                                            //EPCグローバル変数未登録
                                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.EPCGlobalVariableUnregistered"));
                                        }
                                        else
                                        {
                                            //グローバル変数登録済
                                            if (oGlobalVariable != null && oGlobalVariable.Type == EnumVariableType.RFID)
                                            {
                                                // RFID設定変数の場合、変数のEPCバイト数固定値を確認。
                                                var rfidSitei = oGlobalVariable.RfidSettings.RFIDConfiguration;
                                                // Same configuration rule as for a local RFID
                                                // variable. For example, a configuration ordered at
                                                // or before GIAI with MaxDataBitEPC 64 adds the
                                                // bit-length tip.
                                                if ((rfidSitei <= EnumRFIDConfiguration.GIAI) && this.ViewModel.MyData.MaxDataBitEPC < 96)
                                                {
                                                    //バイト数が固定値と違う
                                                    oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCVariableBitLengthError"));
                                                }
                                            }
                                            else
                                            {
                                                // Same length rules as the local non-RFID EPC case,
                                                // applied to the global variable's length.
                                                if (oGlobalVariable.Length != 0 && oGlobalVariable.Length < this.ViewModel.MyData.MinDataBytesEPC && uhf.IsRemoveTrailingSpaces == true)
                                                {
                                                    //EPC最小桁数未満
                                                    oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateEPCMinLengthError", this.ViewModel.MyData.MinDataBytesEPC));
                                                }
                                                if (this.ViewModel.MyData.MaxDataBytesEPC < oGlobalVariable.Length)
                                                {
                                                    //EPC最大桁数オーバー
                                                    oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.EPCDataOverSize", this.ViewModel.MyData.MaxDataBytesEPC));
                                                }
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        // USER variable checks need the USER area enabled. Unlike EPC, an
                        // RFID-type variable gets no special rule here and is checked by length
                        // like any other.
                        if (uhf.IsEnableUSER == true)
                        {
                            //USER
                            if (uhf.VariableNumberUSER.IsValid == true)
                            {
                                switch (uhf.VariableReferenceUSER)
                                {
                                    case EnumVariableReference.Local:
                                        // ローカル変数の場合
                                        VariableItem oVariableItemLocal;
                                        oVariableItemLocal = null;
                                        // An unregistered local USER variable adds its own tip,
                                        // separate from the EPC one.
                                        if (TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariable(uhf.VariableNumberUSER, out oVariableItemLocal) == false)
                                        {
                                            //USERローカル変数未登録
                                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.USERLocalVariableUnregistered"));
                                        }
                                        else
                                        {
                                            //USERローカル変数登録済
                                            if (oVariableItemLocal.Length != 0 && oVariableItemLocal.Length < this.ViewModel.MyData.MinDataBytesUSER && uhf.IsRemoveTrailingSpaces == true)
                                            {
                                                //USER最小桁数未満
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateUSERMinLengthError", this.ViewModel.MyData.MinDataBytesUSER));
                                            }
                                            // The maximum applies whatever the trailing-space
                                            // option. The minimum above needs that option on and a
                                            // non-zero length.
                                            if (this.ViewModel.MyData.MaxDataBytesUSER < oVariableItemLocal.Length)
                                            {
                                                //USER最大桁数オーバー
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.USERDataOverSize", this.ViewModel.MyData.MaxDataBytesUSER));
                                            }
                                        }
                                        break;
                                    case EnumVariableReference.Global:
                                        // グローバル変数の場合
                                        if (TELRIVIA.MLV5.MLDesign.Manager.File.HasGlobal == false)
                                        {
                                            //グローバル情報ファイル未登録
                                            oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.GlobalInfoFileUnregistered"));
                                        }
                                        else
                                        {
                                            // Global USER lookup. Null means the number is not in
                                            // the global file.
                                            var oGlobalVariable = TELRIVIA.MLV5.MLDesign.Manager.File.GlobalFile.Variables.GetVariable(uhf.VariableNumberUSER);
                                            if (oGlobalVariable == null)
                                            {
                                                //USERグローバル変数未登録
                                                oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.USERGlobalVariableUnregistered"));
                                            }
                                            else
                                            {
                                                //グローバル変数登録済
                                                if (oGlobalVariable.Length != 0 && oGlobalVariable.Length < this.ViewModel.MyData.MinDataBytesUSER && uhf.IsRemoveTrailingSpaces == true)
                                                {
                                                    //USER最小桁数未満
                                                    oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.ValidateUSERMinLengthError", this.ViewModel.MyData.MinDataBytesUSER));
                                                }
                                                // The USER maximum is compared with the global
                                                // variable's stored length only; prefix and suffix
                                                // are not added on UHF.
                                                if (this.ViewModel.MyData.MaxDataBytesUSER < oGlobalVariable.Length)
                                                {
                                                    //USER最大桁数オーバー
                                                    oErrorList.AddItem(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("ErrorTip.Rfid.USERDataOverSize", this.ViewModel.MyData.MaxDataBytesUSER));
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // 印刷設定チェック
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.CheckPrintCondition(this.ViewModel.MyData, out sError) == false)
            {
                // The print-condition check runs for every band once the data checks finish. Only
                // the multi-label return skips it.
                oErrorList.AddItem(sError);
            }

            // Any collected error makes Show colour the frame as errored. With none, the tooltip
            // is set to null so an earlier error tip does not stay visible.
            if (oErrorList.Count > 0)
            {
                // エラー有
                this.ToolTip = this.CreateErrorTip(oErrorList.ToString());
                return true;
            }
            else
            {
                // エラー無
                this.ToolTip = null;
                return false;
            }
        }

        #endregion

        #region データ関連イベント

        /// <summary>
        /// データのプロパティ変更イベント
        /// </summary>
        /// <param name="sender">このイベントを発生させたオブジェクト</param>
        /// <param name="e">プロパティ変更イベントの情報</param>
        private void ObjectData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on the data reruns the full check, not just changes to RFID
            // fields.
            this.Show();
        }

        #endregion
    }
}
