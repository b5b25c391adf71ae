using System;
using System.Collections.Generic;
using System.Text;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// バーコードデータの編集クラス
    /// </summary>
    [Serializable]
    public class AIEdit
    {
        /// <summary>
        /// Groups the two-character codes, each starting with '&gt;', that InsertFunction and the
        /// separator step write into barcode text and that RemoveFuctionCode removes again.
        /// </summary>
        private class Const
        {
            public struct CtrlCode
            {
                /// <summary>B → C</summary>
                public const string FucBtoC = ">C";
                /// <summary>C → B</summary>
                public const string FucCtoB = ">D";
                /// <summary>GS1-128ﾓｰﾄﾞ</summary>
                public const string Fuc1 = ">F";
                /// <summary>ﾀｲﾌﾟBﾓｰﾄﾞ</summary>
                public const string FucB = ">H";
                /// <summary>ﾀｲﾌﾟCﾓｰﾄﾞ</summary>
                public const string FucC = ">I";
                /// <summary>半角不等号 '>'</summary>
                public const string GreaterThanSign = ">J";
            } // public struct CtrlCode
        } // private class Const

        /// <summary>
        /// Every lookup by AI string searches this list. Only Create and CreateRFID add to it, so
        /// an AIEdit made with new has no settings and the conversion methods fail on the first AI
        /// they look up, reporting it in sErrorAI.
        /// </summary>
        private ArrayOfAISettingInfo m_oAISettingInfos = new ArrayOfAISettingInfo();

        /// <summary>
        /// オブジェクトを登録します。
        /// </summary>
        /// <param name="oVariableItem"></param>
        /// <param name="oArrayOfVariable"></param>
        /// <returns></returns>
        public static AIEdit Create(VariableItem oVariableItem, ArrayOfVariable oArrayOfVariable)
        {
            AIEdit oAIEdit = new AIEdit();

            // Only direct children of oVariableItem.Number whose Type is AI contribute, in the
            // order GetChildVariables returns them. A variable with no AI children yields an
            // object with an empty list.
            foreach (VariableItem oChildVariableItem in oArrayOfVariable.GetChildVariables(oVariableItem.Number))
            {
                if (oChildVariableItem.Type == EnumVariableType.AI)
                {
                    oAIEdit.m_oAISettingInfos.Add(oChildVariableItem.AISettingInfo);
                }
            }

            return oAIEdit;
        }

        /// <summary>
        /// RFID情報のオブジェクトを登録します。
        /// </summary>
        /// <param name="oVariableItem"></param>
        /// <returns></returns>
        public static AIEdit CreateRFID(VariableItem oVariableItem)
        {
            AIEdit oAIEdit = new AIEdit();

            AISettingInfo settingInfo = null;
            AISettingInfo snInfo = null;

            // SGTIN is the only configuration that registers two settings, GTIN first and then the
            // serial number. SSCC, GRAI and GIAI register one each. Any other configuration leaves
            // both null, so the object gets no settings.
            switch (oVariableItem.RfidSettings.RFIDConfiguration)
            {
                case EnumRFIDConfiguration.SGTIN:
                    settingInfo = oVariableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN;
                    snInfo = oVariableItem.RfidSettings.SGTINSettings.AISettingInfoSN;
                    break;
                case EnumRFIDConfiguration.SSCC:
                    settingInfo = oVariableItem.RfidSettings.SSCCSettings.AISettingInfo;
                    break;
                case EnumRFIDConfiguration.GRAI:
                    settingInfo = oVariableItem.RfidSettings.GRAISettings.AISettingInfo;
                    break;
                case EnumRFIDConfiguration.GIAI:
                    settingInfo = oVariableItem.RfidSettings.GIAISettings.AISettingInfo;
                    break;
            }

            // Null settings are skipped, so the list holds only real entries.
            if (settingInfo != null)
            {
                oAIEdit.m_oAISettingInfos.Add(settingInfo);
            }

            if (snInfo != null)
            {
                oAIEdit.m_oAISettingInfos.Add(snInfo);
            }

            return oAIEdit;
        }

        /// <summary>
        /// 編集情報文字列作成
        /// </summary>
        /// <param name="oArrayAI"></param>
        /// <param name="oArrayData"></param>
        /// <param name="sOutData"></param>
        /// <returns></returns>
        public static bool MakeString(System.Collections.Specialized.StringCollection oArrayAI, System.Collections.Specialized.StringCollection oArrayData, out string sOutData)
        {
            // Joins AI i and data i as AI<-->data and puts another "<-->" between pairs, which is
            // the format DividString splits. For example, AIs {"01","10"} with data {"123","AB"}
            // give "01<-->123<-->10<-->AB". oArrayData needs at least as many items as oArrayAI,
            // since it is indexed up to the AI count. No AIs give an empty string, and the result
            // is true on every path.
            sOutData = string.Empty;

            StringBuilder sbOutData = new StringBuilder();
            int len = oArrayAI.Count;

            for (int i = 0; i < len; i++)
            {
                string sAI = oArrayAI[i];
                string sData = oArrayData[i];

                // The separator is added only once the builder holds text, so it sits between
                // pairs and not at the start.
                if (sbOutData.Length > 0)
                {
                    sbOutData.Append("<-->");
                }
                sbOutData.Append(sAI);
                sbOutData.Append("<-->");
                sbOutData.Append(sData);

            }

            sOutData = sbOutData.ToString();

            return true;
        }

        /// <summary>
        /// 編集情報文字列作成
        /// </summary>
        /// <param name="oArrayAI"></param>
        /// <param name="oArrayData"></param>
        /// <param name="sOutData">AI+文字列1+文charA+文字列2+...と続いて作成した文字列</param>
        /// <returns></returns>
        public static bool MakeRFIDString(System.Collections.Specialized.StringCollection oArrayAI, System.Collections.Specialized.StringCollection oArrayData, out string sOutData)
        {
            // Builds the same AI<-->data text, by the same steps, as MakeString. No
            // "<-RFID_Filter->" suffix is added here.
            sOutData = string.Empty;

            StringBuilder sbOutData = new StringBuilder();
            int len = oArrayAI.Count;

            for (int i = 0; i < len; i++)
            {
                string sAI = oArrayAI[i];
                string sData = oArrayData[i];

                if (sbOutData.Length > 0)
                {
                    sbOutData.Append("<-->");
                }
                sbOutData.Append(sAI);
                sbOutData.Append("<-->");
                sbOutData.Append(sData);

            }

            sOutData = sbOutData.ToString();

            return true;
        }

        /// <summary>
        /// TEXT ｺﾏﾝﾄﾞ向け編集情報文字列作成
        /// </summary>
        /// <param name="sInData"></param>
        /// <param name="sOutData"></param>
        /// <param name="sErrorAI"></param>
        /// <returns></returns>
        public bool MakeTextString(MLEncoding oMLEncoding, string sInData, out string sOutData, out string sErrorAI)
        {
            sOutData = string.Empty;
            sErrorAI = string.Empty;

            ArrayOfAISettingInfo oAISettingInfos = m_oAISettingInfos;

            System.Collections.Specialized.StringCollection aryAICollection;
            System.Collections.Specialized.StringCollection aryDataCollection;

            // Pairs come from the "<-->" text, and Math.Min below drops an AI left without data:
            // "01<-->123<-->10" converts only AI 01.
            DividString(sInData, out aryAICollection, out aryDataCollection);

            StringBuilder sbOutData = new StringBuilder();
            int len = Math.Min(aryAICollection.Count, aryDataCollection.Count);
            for (int i = 0; i < len; ++i)
            {
                string sAI = aryAICollection[i];
                AISettingInfo oAISettingInfo = oAISettingInfos.GetAISettingInfo(sAI);
                // An AI missing from m_oAISettingInfos stops the whole conversion. sErrorAI names
                // it, sOutData stays empty and pairs already converted are discarded.
                if (oAISettingInfo == null)
                {
                    sErrorAI = sAI;
                    return false;
                }

                string sData = aryDataCollection[i];

                string sOutAI;
                string sOutData_ = null;
                oAISettingInfo.ConvData(oMLEncoding, sData, out sOutAI, out sOutData_);

                // Pairs are concatenated with no separator between them, so each AI is found again
                // only by its markers.
                sbOutData.Append('\u0007');//AIｺｰﾄﾞ開始ｺｰﾄﾞ
                sbOutData.Append(sOutAI);
                sbOutData.Append('\u0008');//AIｺｰﾄﾞ終了ｺｰﾄﾞ
                sbOutData.Append(sOutData_);
            }

            sOutData = sbOutData.ToString();
            return true;
        }

        /// <summary>
        /// Same TEXT conversion as MakeTextString, except the input may end with an RFID filter
        /// suffix. DividStringRFID strips it and reports it through nFilterValue: -1 when absent or
        /// unreadable, -2 for the fixed-error mark. nFilterValue is set before any AI lookup, so
        /// callers get it even when the method returns false.
        /// </summary>
        public bool MakeTextStringRFID(MLEncoding oMLEncoding, string sInData, out string sOutData, out string sErrorAI, out int nFilterValue)
        {
            sOutData = string.Empty;
            sErrorAI = string.Empty;

            nFilterValue = -1;

            ArrayOfAISettingInfo oAISettingInfos = m_oAISettingInfos;

            System.Collections.Specialized.StringCollection aryAICollection;
            System.Collections.Specialized.StringCollection aryDataCollection;

            DividStringRFID(sInData, out aryAICollection, out aryDataCollection, out nFilterValue);

            StringBuilder sbOutData = new StringBuilder();
            int len = Math.Min(aryAICollection.Count, aryDataCollection.Count);
            for (int i = 0; i < len; ++i)
            {
                string sAI = aryAICollection[i];
                AISettingInfo settingInfo = oAISettingInfos.GetAISettingInfo(sAI);
                if (settingInfo == null)
                {
                    sErrorAI = sAI;
                    return false;
                }

                string sData = aryDataCollection[i];

                string sOutAI;
                string sOutData_ = null;
                settingInfo.ConvData(oMLEncoding, sData, out sOutAI, out sOutData_);

                sbOutData.Append('\u0007');//AIｺｰﾄﾞ開始ｺｰﾄﾞ
                sbOutData.Append(sOutAI);
                sbOutData.Append('\u0008');//AIｺｰﾄﾞ終了ｺｰﾄﾞ
                sbOutData.Append(sOutData_);
            }

            sOutData = sbOutData.ToString();
            return true;
        }

        /// <summary>
        /// BARCODE ｺﾏﾝﾄﾞ向け編集情報文字列作成
        /// </summary>
        /// <param name="sInData"></param>
        /// <param name="sOutData"></param>
        /// <param name="sErrorAI"></param>
        /// <param name="bExpanded"></param>
        /// <param name="bGS1DatabarNotExpanded"></param>
        /// <param name="bGS1DataMatrix"></param>
        /// <param name="bGS1QRCode"></param>
        /// <param name="bGS1_128"></param>
        /// <returns></returns>
        /// <remarks>
        /// GS1-128ﾓｰﾄﾞ以降のﾊﾞｰｺｰﾄﾞはﾀｲﾌﾟとの切り替えを自動で行う.
        /// GS1-128ﾓｰﾄﾞ: (01)%%%%%%%%%%%%%0%:20:%%@15:210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟB=>ﾀｲﾌﾟC : (01)%%%%%%%%%%%%%0%(20)%%@>I>F(15)210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟB<=ﾀｲﾌﾟC : (20)%%@(01)%%%%%%%%%%%%%0%(15)210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟC=>ﾀｲﾌﾟB : (20)%%@>H>F(01)%%%%%%%%%%%%%0%(15)210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟC<=ﾀｲﾌﾟB : (01)%%%%%%%%%%%%%0%>F(20)%%@(15)210731%45%@>FA'A'B-123-456
        /// </remarks>
        public bool MakeBarcodeString(MLEncoding oMLEncoding, string sInData, bool bExpanded, bool bGS1DatabarNotExpanded
                                            , bool bGS1DataMatrix, bool bGS1QRCode
                                            ,  bool bGS1_128
                                            , out string sOutData, out string sErrorAI)
        {
            sOutData = string.Empty;
            sErrorAI = string.Empty;
            ArrayOfAISettingInfo oAISettingInfos = m_oAISettingInfos;

            System.Collections.Specialized.StringCollection aryAICollection;
            System.Collections.Specialized.StringCollection aryDataCollection;
            DividString(sInData, out aryAICollection, out aryDataCollection);

            StringBuilder sbOutData = new StringBuilder();
            int len = Math.Min(aryAICollection.Count, aryDataCollection.Count);
            for (int i = 0; i < len; ++i)
            {
                string sAI = aryAICollection[i];
                AISettingInfo oAISettingInfo = oAISettingInfos.GetAISettingInfo(sAI);
                if (oAISettingInfo == null)
                {
                    sErrorAI = sAI;
                    return false;
                }

                string sData = aryDataCollection[i];

                string sOutAI;
                string sOutData_ = null;

                // Unlike the TEXT methods, a failing ConvData ends the method here, and sErrorAI
                // gets the AI text ConvData returned rather than the input AI.
                if (!oAISettingInfo.ConvData(oMLEncoding, sData, out sOutAI, out sOutData_))
                {
                    sErrorAI = sOutAI;
                    return false;
                }

                sbOutData.Append('\u0007');//AIｺｰﾄﾞ開始ｺｰﾄﾞ
                sbOutData.Append(sOutAI);
                sbOutData.Append('\u0008');//AIｺｰﾄﾞ終了ｺｰﾄﾞ
                sbOutData.Append(sOutData_);

                if (oAISettingInfo.IsVariable() && i < (len - 1))
                {
                    if (bGS1DataMatrix)
                    {
                        sbOutData.Append('\u001B');
                        sbOutData.Append('1');
                    }
                    else
                    {
                        sbOutData.Append("\t");
                    }
                }
            }

            sOutData = sbOutData.ToString();

            // A non-expanded GS1 DataBar is handled like the expanded form from here on, so its
            // tabs also become '#'.
            if (bGS1DatabarNotExpanded)
            {
                bExpanded = true;
            }

            if (bExpanded)
            {
                // Expanded output only has each tab swapped for '#'. DataMatrix text holds no
                // tabs, so for it nothing changes.
                sOutData = sOutData.Replace("\t", "#");
            }
            else
            {
                if (!bGS1DataMatrix)
                {
                    if (bGS1QRCode)
                    {
                        // '@' is doubled before the tabs become "@1", so an '@' from the data
                        // reads as "@@" and stays apart from the inserted separators; doing it in
                        // the other order would double the separators too. For example, "A@B"
                        // followed by a tab becomes "A@@B@1".
                        sOutData = InsertGS1QRcodeFunction(sOutData);
                        sOutData = sOutData.Replace("\t", "@1");
                    }
                    else
                    {
                        // Other symbologies first get Type B/Type C switching from InsertFunction.
                        // The tabs pass through that step unchanged and only then become the ">F"
                        // code, as in the remarks' examples.
                        sOutData = InsertFunction(sOutData, bGS1_128);
                        sOutData = sOutData.Replace("\t", Const.CtrlCode.Fuc1);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// BARCODE ｺﾏﾝﾄﾞ向け編集情報文字列作成
        /// </summary>
        /// <param name="sInData"></param>
        /// <param name="sOutData"></param>
        /// <param name="sErrorAI"></param>
        /// <param name="bExpanded"></param>
        /// <param name="bGS1DatabarNotExpanded"></param>
        /// <param name="bGS1DataMatrix"></param>
        /// <param name="bGS1QRCode"></param>
        /// <returns></returns>
        /// <remarks>
        /// GS1-128ﾓｰﾄﾞ以降のﾊﾞｰｺｰﾄﾞはﾀｲﾌﾟとの切り替えを自動で行う.
        /// GS1-128ﾓｰﾄﾞ: (01)%%%%%%%%%%%%%0%:20:%%@15:210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟB=>ﾀｲﾌﾟC : (01)%%%%%%%%%%%%%0%(20)%%@>I>F(15)210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟB<=ﾀｲﾌﾟC : (20)%%@(01)%%%%%%%%%%%%%0%(15)210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟC=>ﾀｲﾌﾟB : (20)%%@>H>F(01)%%%%%%%%%%%%%0%(15)210731%45%@>FA'A'B-123-456
        /// ﾀｲﾌﾟC<=ﾀｲﾌﾟB : (01)%%%%%%%%%%%%%0%>F(20)%%@(15)210731%45%@>FA'A'B-123-456
        /// </remarks>
        public bool MakeBarcodeStringRFID(MLEncoding oMLEncoding, string sInData, bool bExpanded, bool bGS1DatabarNotExpanded
                                            , bool bGS1DataMatrix, bool bGS1QRCode
                                            , out string sOutData, out string sErrorAI, out int nFilterValue)
        {
            // Follows MakeBarcodeString step by step, with two differences. The input may carry an
            // RFID filter suffix, reported through nFilterValue before any AI is looked up.
            // InsertFunction is always called with bGS1_128 false, so a '>' in the data is not
            // rewritten to ">J".
            sOutData = string.Empty;
            sErrorAI = string.Empty;

            nFilterValue = -1;

            ArrayOfAISettingInfo oAISettingInfos = m_oAISettingInfos;

            System.Collections.Specialized.StringCollection aryAICollection;
            System.Collections.Specialized.StringCollection aryDataCollection;

            DividStringRFID(sInData, out aryAICollection, out aryDataCollection, out nFilterValue);

            StringBuilder sbOutData = new StringBuilder();
            int len = Math.Min(aryAICollection.Count, aryDataCollection.Count);
            for (int i = 0; i < len; ++i)
            {
                string sAI = aryAICollection[i];
                AISettingInfo settingInfo = oAISettingInfos.GetAISettingInfo(sAI);
                if (settingInfo == null)
                {
                    sErrorAI = sAI;
                    return false;
                }

                string sData = aryDataCollection[i];

                string sOutAI;
                string sOutData_ = null;

                if (!settingInfo.ConvData(oMLEncoding, sData, out sOutAI, out sOutData_))
                {
                    sErrorAI = sOutAI;
                    return false;
                }

                sbOutData.Append('\u0007');//AIｺｰﾄﾞ開始ｺｰﾄﾞ
                sbOutData.Append(sOutAI);
                sbOutData.Append('\u0008');//AIｺｰﾄﾞ終了ｺｰﾄﾞ
                sbOutData.Append(sOutData_);

                if (settingInfo.IsVariable() && i < (len - 1))
                {
                    if (bGS1DataMatrix)
                    {
                        sbOutData.Append('\u001B');
                        sbOutData.Append('1');
                    }
                    else
                    {
                        sbOutData.Append("\t");
                    }
                }
            }

            sOutData = sbOutData.ToString();

            if (bGS1DatabarNotExpanded)
            {
                bExpanded = true;
            }

            if (bExpanded)
            {
                sOutData = sOutData.Replace("\t", "#");
            }
            else
            {
                if (!bGS1DataMatrix)
                {
                    if (bGS1QRCode)
                    {
                        sOutData = InsertGS1QRcodeFunction(sOutData);
                        sOutData = sOutData.Replace("\t", "@1");
                    }
                    else
                    {
                        sOutData = InsertFunction(sOutData, false);
                        sOutData = sOutData.Replace("\t", Const.CtrlCode.Fuc1);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// TEXT ｺﾏﾝﾄﾞ向け編集情報文字列作成
        /// </summary>
        /// <param name="sInData"></param>
        /// <param name="sOutData"></param>
        /// <param name="sErrorAI"></param>
        /// <returns></returns>
        public bool MakeRFIDString(MLEncoding oMLEncoding, string sInData, string sAI, bool bEnableAIFormatError, out string sOutData, out string sErrorAI, out int nFilterValue)
        {
            // Returns the converted data of the one AI named by sAI, without the AI text or
            // markers. Only the first pair whose AI equals sAI is used; if none matches, the
            // result is true with an empty sOutData. sAI must not be null, since Equals is called
            // on it for each non-empty input AI.
            sOutData = string.Empty;
            sErrorAI = string.Empty;

            nFilterValue = -1;

            ArrayOfAISettingInfo oAISettingInfos = m_oAISettingInfos;

            System.Collections.Specialized.StringCollection aryAICollection;
            System.Collections.Specialized.StringCollection aryDataCollection;

            DividStringRFID(sInData, out aryAICollection, out aryDataCollection, out nFilterValue);

            StringBuilder sbOutData = new StringBuilder();
            int len = Math.Min(aryAICollection.Count, aryDataCollection.Count);
            for (int i = 0; i < len; ++i)
            {
                string sInputAI = aryAICollection[i];

                // Pairs with an empty AI are skipped before the comparison; for example, "<-->123"
                // splits into AI "" and data "123".
                if (string.IsNullOrEmpty(sInputAI))
                {
                    continue;
                }

                // This is an exact, case-sensitive string match.
                if (sAI.Equals(sInputAI) == false)
                {
                    continue;
                }

                AISettingInfo settingInfo = oAISettingInfos.GetAISettingInfo(sInputAI);
                if (settingInfo == null)
                {
                    sErrorAI = sInputAI;
                    return false;
                }

                string sData = aryDataCollection[i];

                string sOutAI;
                string sOutData_ = null;
                if (!settingInfo.ConvData(oMLEncoding, sData, out sOutAI, out sOutData_))
                {
                    // When bEnableAIFormatError is false, a failed conversion is not an error: the
                    // method goes on and returns whatever ConvData put into its data output.
                    if (bEnableAIFormatError)
                    {
                        sErrorAI = sOutAI;
                        return false;
                    }

                }

                sbOutData.Append(sOutData_);

                // A later pair with the same AI is never looked at.
                break;
            }

            sOutData = sbOutData.ToString();
            return true;
        }

        /// <summary>
        /// FuctionCodeを除外する
        /// </summary>
        /// <param name="ObjectData">除外前のオブジェクトデータ</param>
        /// <returns>string 除外後のオブジェクトデータ</returns>
        public static string RemoveFuctionCode(string ObjectData)
        {
            string objectData = ObjectData;

            if (string.IsNullOrEmpty(objectData))
            {
                return string.Empty;
            }

            if (objectData.Contains(Const.CtrlCode.Fuc1))
            {
                objectData = objectData.Replace(Const.CtrlCode.Fuc1.ToString(), "");
            }

            if (objectData.Contains(Const.CtrlCode.FucB))
            {
                objectData = objectData.Replace(Const.CtrlCode.FucB.ToString(), "");
            }

            if (objectData.Contains(Const.CtrlCode.FucBtoC))
            {
                objectData = objectData.Replace(Const.CtrlCode.FucBtoC.ToString(), "");
            }

            if (objectData.Contains(Const.CtrlCode.FucC))
            {
                objectData = objectData.Replace(Const.CtrlCode.FucC.ToString(), "");
            }

            if (objectData.Contains(Const.CtrlCode.FucCtoB))
            {
                objectData = objectData.Replace(Const.CtrlCode.FucCtoB.ToString(), "");
            }

            // ">J" is handled last. Turning it into '>' earlier could let that '>' join the next
            // character into one of the codes above: ">JF" would become ">F" and then be removed.
            if (objectData.Contains(Const.CtrlCode.GreaterThanSign))
            {
                objectData = objectData.Replace(Const.CtrlCode.GreaterThanSign.ToString(), ">");
            }

            return objectData;
        }

        /// <summary>
        /// 指定AIのみであるか
        /// </summary>
        /// <param name="sData"></param>
        /// <param name="sAI"></param>
        /// <returns></returns>
        public bool IsOnlyAIContained(string sData, string sAI)
        {
            if (string.IsNullOrEmpty(sData))
            {
                return false;
            }
            if (string.IsNullOrEmpty(sAI))
            {
                return false;
            }

            // True only when sData splits into exactly one AI and that AI equals sAI. "01<-->123"
            // with sAI "01" is true; "01<-->123<-->10<-->AB" is false. Null or empty sData or sAI
            // give false.
            bool ret = false;

            System.Collections.Specialized.StringCollection aryAICollection;
            System.Collections.Specialized.StringCollection aryDataCollection;
            DividString(sData, out aryAICollection, out aryDataCollection);
            if (aryAICollection != null)
            {
                if ((aryAICollection.Contains(sAI) == true) && (aryAICollection.Count == 1))
                {
                    ret = true;
                }

            }

            return ret;
        }

        /// <summary>
        /// Splits text on "&lt;--&gt;" and hands the pieces in turn to the AI list and the data
        /// list, starting with AI. Null or empty input gives two empty lists. An empty piece
        /// between two separators is kept as an empty entry. A trailing "&lt;--&gt;" adds nothing,
        /// because the loop stops once the rest is empty, so "01&lt;--&gt;" yields AI "01" with no
        /// data.
        /// </summary>
        private void DividString(string sData, out System.Collections.Specialized.StringCollection oArrayAI, out System.Collections.Specialized.StringCollection oArrayData)
        {
            bool isAI = true;

            oArrayAI = new System.Collections.Specialized.StringCollection();
            oArrayData = new System.Collections.Specialized.StringCollection();
            string sDivisionalString;

            string w_sData = sData;

            while (string.IsNullOrEmpty(w_sData) == false)
            {
                int pos = w_sData.IndexOf("<-->");
                if (pos < 0)
                {
                    sDivisionalString = w_sData;
                    w_sData = string.Empty;
                }
                else
                {
                    sDivisionalString = w_sData.Substring(0, pos);
                    w_sData = w_sData.Substring(pos + "<-->".Length);
                }

                if (isAI == true)
                {
                    oArrayAI.Add(sDivisionalString);
                }
                else
                {
                    oArrayData.Add(sDivisionalString);
                }

                // A piece's role depends only on its position, never on its content.
                isAI = isAI == true ? false : true;

            }
        }

        /// <summary>
        /// Splits like DividString after cutting off an optional "&lt;-RFID_Filter-&gt;" suffix and
        /// reading the filter value from it. sData must not be null here, since IndexOf is called
        /// on it directly.
        /// </summary>
        private void DividStringRFID(string sData, out System.Collections.Specialized.StringCollection oArrayAI, out System.Collections.Specialized.StringCollection oArrayData, out int nFilterValue)
        {
            bool isAI = true;

            oArrayAI = new System.Collections.Specialized.StringCollection();
            oArrayData = new System.Collections.Specialized.StringCollection();

            nFilterValue = -1;

            string sDivisionalString;

            // Everything after the first marker is read as the filter. The exact text
            // "@FilterValueFixedError@" gives -2; otherwise the single character right after the
            // marker is parsed. "01<-->123<-RFID_Filter->3" gives 3, and "…->12" gives 1. "…->x"
            // gives -1, and so does a marker with nothing after it, because Substring throws and
            // the catch resets the value.
            int pos_RFIDFilter = sData.IndexOf("<-RFID_Filter->");
            if (pos_RFIDFilter >= 0)
            {
                if (sData.Length >= pos_RFIDFilter + "<-RFID_Filter->".Length)
                {
                    string errMark = sData.Substring(pos_RFIDFilter + "<-RFID_Filter->".Length);
                    if ((!string.IsNullOrEmpty(errMark)) && (errMark.Equals("@FilterValueFixedError@")))
                    {
                        nFilterValue = -2;
                    }
                    else
                    {
                        try
                        {
                            string filterValue = sData.Substring(pos_RFIDFilter + "<-RFID_Filter->".Length, 1);
                            nFilterValue = int.Parse(filterValue);
                        }
                        catch
                        {
                            nFilterValue = -1;
                        }
                    }
                }
                // The marker and everything after it are removed before splitting, so the filter
                // text never becomes an AI or data piece.
                sData = sData.Remove(pos_RFIDFilter);
            }

            string w_sData = sData;

            while (string.IsNullOrEmpty(w_sData) == false)
            {
                int pos = w_sData.IndexOf("<-->");
                if (pos < 0)
                {
                    sDivisionalString = w_sData;
                    w_sData = string.Empty;

                }
                else
                {
                    sDivisionalString = w_sData.Substring(0, pos);
                    w_sData = w_sData.Substring(pos + "<-->".Length);
                }

                if (isAI == true)
                {
                    oArrayAI.Add(sDivisionalString);
                }
                else
                {
                    oArrayData.Add(sDivisionalString);
                }

                isAI = isAI == true ? false : true;

            }

        }

        private string InsertFunction(string sData, bool bGS1_128)
        {
            const string BarcodeTypeFunction2 = Const.CtrlCode.FucB + Const.CtrlCode.Fuc1;
            const string BarcodeTypeFunction3 = Const.CtrlCode.FucC;

            string formatterData = sData;

            StringBuilder sbOutData = new StringBuilder();
            int setTypeLength;

            int nextTypeLength = 2;
            int mode = 0;

            while (string.IsNullOrEmpty(formatterData) == false)
            {
                setTypeLength = IsCodeCCount(formatterData);

                // A C run shorter than the current threshold, including 0 when the text starts
                // with a letter, is written in Type B together with the B run that follows it.
                if (setTypeLength < nextTypeLength)
                {
                    //ﾀｲﾌﾟB
                    if (mode != 2)
                    {
                        //ﾌｧﾝｸｼｮﾝｺｰﾄﾞを頭につけます
                        if (string.IsNullOrEmpty(sbOutData.ToString()))
                        {
                            // An empty builder means this is the opening run, which needs the mode
                            // code plus Fuc1; later runs need only the switch code.
                            sbOutData.Append(BarcodeTypeFunction2);
                        }
                        else
                        {
                            sbOutData.Append(Const.CtrlCode.FucCtoB);
                        }

                    }

                    //ﾀｲﾌﾟBで先に取得
                    if (setTypeLength > 0)
                    {
                        // The short C-able prefix is written as Type B text instead of switching.
                        // For example, "AB12CD" stays all Type B as ">H>FAB12CD", because after
                        // the first pass its "12" run is only 2 long.
                        sbOutData.Append(formatterData.Substring(0, setTypeLength));
                        formatterData = formatterData.Substring(setTypeLength);
                    }

                    //ﾀｲﾌﾟBを取得
                    if ((setTypeLength = IsCodeBCount(formatterData)) > 0)
                    {
                        // IsCodeBCount always takes the first character, even a digit, so each
                        // pass consumes at least one character and the loop ends. The run then
                        // stops before the next digit.
                        if (bGS1_128 == false)
                        {
                            sbOutData.Append(formatterData.Substring(0, setTypeLength));
                            formatterData = formatterData.Substring(setTypeLength);
                        }
                        else//GS1-128使用時は「＞」をローテーションｺｰﾄﾞに変更
                        {
                            // In GS1-128 mode a literal '>' in a B run becomes ">J" so it is not
                            // read as a code. C runs need no such step, because they hold only
                            // digits and separator characters.
                            StringBuilder sbAI = new StringBuilder(formatterData.Substring(0, setTypeLength));
                            sbAI.Replace(">", Const.CtrlCode.GreaterThanSign);
                            sbOutData.Append(sbAI.ToString());
                            formatterData = formatterData.Substring(setTypeLength);
                        }
                    }

                    // mode holds the current type: 0 for none yet, 2 for B, 3 for C. Consecutive
                    // runs of the same type therefore get no repeated code.
                    mode = 2;
                }
                else
                {
                    //ﾀｲﾌﾟC
                    if (mode != 3)
                    {
                        if (string.IsNullOrEmpty(sbOutData.ToString()))
                        {
                            sbOutData.Append(BarcodeTypeFunction3 + Const.CtrlCode.Fuc1);
                        }
                        else
                        {
                            sbOutData.Append(Const.CtrlCode.FucBtoC);
                        }

                    }

                    // The whole C-able prefix is written at once. Its length never splits a digit
                    // pair, because IsCodeCCount counts digits only in twos.
                    sbOutData.Append(formatterData.Substring(0, setTypeLength));
                    formatterData = formatterData.Substring(setTypeLength);
                    mode = 3;
                }

                // From the second pass on, a C run must be at least 4 characters long to justify a
                // switch.
                nextTypeLength = 4;
            }
            return sbOutData.ToString();
        }

        private int IsCodeCCount(string sData)
        {
            bool isCodeC = false;

            int intCodeCCount = 0;
            int intCCount = 0;

            foreach (char data in sData)
            {
                if (isCodeC == true)
                {
                    // Only the AI markers may sit between the two digits of a pair; they are held
                    // in intCCount until the second digit arrives. A tab there ends the count, so
                    // "1", tab, "2" gives 0.
                    if (data == '\u0007' || data == '\u0008')
                    {
                        intCCount = intCCount + 1;
                    }
                    else if (char.IsDigit(data))
                    {
                        intCodeCCount = intCodeCCount + intCCount;
                        intCodeCCount = intCodeCCount + 2;
                        isCodeC = false;
                    }
                    else
                    {
                        return intCodeCCount;
                    }
                }
                else
                {
                    if (data == '\t' || data == '\u0007' || data == '\u0008')
                    {
                        intCodeCCount++;
                    }

                    //切り替えを２桁だけから２回以上続く数値に変更
                    else if (char.IsDigit(data))
                    {
                        isCodeC = true;
                    }
                    else
                    {
                        return intCodeCCount;
                    }
                    // The held marker count only matters inside an open pair, so it is cleared on
                    // every step outside one.
                    intCCount = 0;
                }
            }
            // Reaching the end with a pair still open likewise leaves out the unpaired digit.
            return intCodeCCount;
        }

        /// <summary>
        /// Counts the Type B run at the start of sData: the first character whatever it is, then
        /// each following character up to the next digit. "A'B-123" gives 4, "3" gives 1 and an
        /// empty string gives 0.
        /// </summary>
        private int IsCodeBCount(string sData)
        {
            int intCodeBCount = 0;
            bool first = true;
            string buffer = sData;
            while (string.IsNullOrEmpty(buffer) == false)
            {
                if (first == true)
                {
                    if (string.IsNullOrEmpty(buffer))
                    {
                        break;
                    }
                    intCodeBCount++;
                    first = false;
                }
                else
                {
                    if (char.IsDigit(buffer[0]))
                    {
                        break;
                    }

                    intCodeBCount++;

                }
                if (string.IsNullOrEmpty(buffer) == false)
                {
                    buffer = buffer.Substring(1);
                }

            }
            return intCodeBCount;
        }

        /// <summary>
        /// 半角@を@@に変換します。
        /// </summary>
        /// <param name="sData"></param>
        /// <returns></returns>
        private string InsertGS1QRcodeFunction(string sData)
        {
            if (!string.IsNullOrEmpty(sData))
            {
                sData = sData.Replace("@", "@@");
            }
            return sData;
        }

    }
}
