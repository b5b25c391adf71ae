/*
 * Holds the validation and conversion rules for one AI, plus a collection that looks them up by AI
 * number. AnalyzeAICheckFormat parses CheckFormat into a character class and minimum and maximum
 * lengths. These are not serialized and are rebuilt whenever CheckFormat is assigned and after
 * binary deserialization. ConvData trims the input, runs Convert (check digit, date, zero
 * suppression), then ConvertEx (AI suffix from data length or decimal places, zero padding), then
 * CheckData, which tests the length bounds and the character class through CheckType. The
 * conversion steps and CheckData measure and cut data through the MLEncoding passed in.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using LanbeVo.Barcode.Data;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// AI設定情報クラス .
    /// </summary>
    [Serializable]
    public class AISettingInfo : MLDataBase
        , ICloneable
    {
        private string m_sAINumber;                 //AI識別番号
        private int m_nAILength;                    //AI桁数
        private string m_sDisplayFormat;            //表示書式
        private string m_sClass;                    //分類
        private LocalizeString m_oLocalizeClass;    //分類(ローカライズ用)
        private string m_sDescription;              //説明
        private LocalizeString m_oLocalizeDescription;              //説明(ローカライズ用)
        /// <summary>
        /// Treated as a flag set: Convert and ConvertEx test individual bits with &amp;, and
        /// CheckType and DoVaridateLength use HasFlag, so several special types can apply together.
        /// </summary>
        private EnumSpecialTypeAI m_eSpacialTypeAI; //特殊AI種別
        /// <summary>
        /// Source of the derived check type and length bounds; only the part after the first '+' is
        /// analyzed.
        /// </summary>
        private string m_sCheckFormat;              //チェック書式


        #region プロパティ

        /// <summary>
        /// 属性：AI識別番号 を取得、設定します。
        /// </summary>
        public string AINumber
        {
            get 
            {
                return m_sAINumber;
            }
            set
            {
                if (value != m_sAINumber)
                {
                    m_sAINumber = value;
                    NotifyPropertyChanged("AINumber");
                }
            }
        }
        /// <summary>
        /// 属性：AI桁数 を取得、設定します。
        /// </summary>
        public int AILength
        {
            get 
            {
                return m_nAILength;
            }
            set
            {
                if (value != m_nAILength)
                {
                    m_nAILength = value;
                    NotifyPropertyChanged("AILength");
                }
            }
        }
        /// <summary>
        /// 属性：表示書式 を取得、設定します。
        /// </summary>
        public string DisplayFormat
        {
            get 
            {
                return m_sDisplayFormat;
            }
            set
            {
                if (value != m_sDisplayFormat)
                {
                    m_sDisplayFormat = value;
                    NotifyPropertyChanged("DisplayFormat");
                }
            }
        }
        /// <summary>
        /// 属性：分類 を取得、設定します。
        /// </summary>
        public string Class
        {
            get 
            {
                return m_sClass;
            }
            set
            {
                if (value != m_sClass)
                {
                    m_sClass = value;
                    NotifyPropertyChanged("Class");
                }
            }
        }

        /// <summary>
        /// 属性：分類(ローカライズ用) を取得、設定します。
        /// </summary>
        public LocalizeString LocalizeClass
        {
            get
            {
                return m_oLocalizeClass;
            }
            set
            {
                m_oLocalizeClass = value;
            }
        }

        /// <summary>
        /// 属性：説明 を取得、設定します。
        /// </summary>
        public string Description
        {
            get 
            {
                return m_sDescription;
            }
            set
            {
                if (value != m_sDescription)
                {
                    m_sDescription = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }
        
        /// <summary>
        /// 属性：説明(ローカライズ用) を取得、設定します。
        /// </summary>
        public LocalizeString LocalizeDescription
        {
            get
            {
                return m_oLocalizeDescription;
            }
            set
            {
                m_oLocalizeDescription = value;
            }
        }

        /// <summary>
        /// 属性：特殊AI種別 を取得、設定します。
        /// </summary>
        public EnumSpecialTypeAI SpacialTypeAI
        {
            get 
            {
                return m_eSpacialTypeAI;
            }
            set
            {
                if (value != m_eSpacialTypeAI)
                {
                    m_eSpacialTypeAI = value;
                    NotifyPropertyChanged("SpacialTypeAI");
                }
            }
        }

        /// <summary>
        /// 属性：チェック書式 を取得、設定します。
        /// </summary>
        public string CheckFormat
        {
            get 
            {
                return m_sCheckFormat;
            }
            set
            {
                if (value != m_sCheckFormat)
                {
                    m_sCheckFormat = value;
                    NotifyPropertyChanged("CheckFormat");
                }
                // Runs even when the value is unchanged, so every assignment of CheckFormat
                // recomputes AICheckType, MinLength and MaxLength. This covers assignment from
                // code, from Clone and from any serializer that uses the setter.
                AnalyzeAICheckFormat();
            }
        }

        /// <summary>
        /// 属性：AICheckType を取得します。
        /// </summary>
        [XmlIgnore]
        public EnumAICheckType AICheckType
        {
            // Derived and read-only. It is excluded from both XML and binary serialization, so its
            // value comes only from AnalyzeAICheckFormat or from the default Numeric set by
            // Initialize.
            get
            {
                return m_eAICheckType;
            }
        }
        /// <summary>
        /// 属性：チェック種別
        /// </summary>
        [NonSerialized]
        private EnumAICheckType m_eAICheckType;


        /// <summary>
        /// 属性：MinLength を取得します。
        /// </summary>
        [XmlIgnore]
        public int MinLength
        {
            // MinLength and MaxLength are the bounds parsed from CheckFormat and are equal for a
            // fixed-length format; both start at 0 from Initialize.
            get
            {
                return m_nMinLength;
            }
        }
        /// <summary>
        /// 属性：最小桁数
        /// </summary>
        [NonSerialized]
        private int m_nMinLength;


        /// <summary>
        /// 属性：MaxLength を取得します。
        /// </summary>
        [XmlIgnore]
        public int MaxLength
        {
            get
            {
                return m_nMaxLength;
            }
        }
        /// <summary>
        /// 属性：最大桁数
        /// </summary>
        [NonSerialized]
        private int m_nMaxLength;

        /// <summary>
        /// 属性：AI 8010 であるか調査します。
        /// </summary>
        [XmlIgnore]
        public bool IsAI8010
        {
            get
            {
                // A null AI number is not 8010; otherwise the match is exact and ordinal, so
                // "08010" or " 8010" do not count.
                if (m_sAINumber == null)
                {
                    return false;
                }

                return m_sAINumber.Equals("8010");
            }
        }
        #endregion


        #region メソッド (Protected)
        /// <summary>
        /// メソッド：デシリアライズ時の処理を実行します。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        /// <returns>処理なし</returns>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Runs before the formatter restores fields, resetting everything, including the
            // non-serialized check type and bounds.
            Initialize();
        }
        /// <summary>
        /// メソッド：デシリアライズした後の処理を実行します。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        /// <returns>処理なし</returns>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The serialized fields have been restored by now. The two enum fields are handed to
            // EnumValidation, and the derived check type and bounds are rebuilt, because binary
            // deserialization bypasses the CheckFormat setter.
            EnumValidation.DoValidateDefinedEnumValue(m_eSpacialTypeAI);
            EnumValidation.DoValidateDefinedEnumValue(m_eAICheckType);
            AnalyzeAICheckFormat();
        }
        #endregion
        #region メソッド (Private)
        /// <summary>
        /// メソッド：初期化を実行します。
        /// </summary>
        /// <param name="なし">処理なし</param>
        /// <returns>処理なし</returns>
        protected void Initialize()
        {
            m_sAINumber = string.Empty;
            m_nAILength = 0;
            m_sDisplayFormat = string.Empty;
            m_sClass = string.Empty;
            m_sDescription = string.Empty;
            m_eSpacialTypeAI = EnumSpecialTypeAI.None;
            m_sCheckFormat = string.Empty;
            // The type stays Numeric with bounds 0 and 0 until a check format is analyzed.
            m_eAICheckType = EnumAICheckType.Numeric;
            m_nMinLength = 0;
            m_nMaxLength = 0;
        }

        /// <summary>
        /// メソッド：チェック書式を解析します.
        /// </summary>
        /// <param name="なし">処理なし</param>
        /// <returns>処理なし</returns>
        private void AnalyzeAICheckFormat()
        {
            // A null CheckFormat makes IndexOf throw, and the empty catch then leaves all derived
            // fields as they were. Any exception stops the analysis where it happens, so fields
            // assigned before it keep their new values.
            try
            {
                // 解析文字列を退避
                string sTmpCheckFormat = m_sCheckFormat;

                // 先頭の区切り文字を除去するため "+" をサーチ
                int nPos = sTmpCheckFormat.IndexOf("+");
                // Only the first '+' matters: for "n4+an1...15" the analyzed text becomes
                // "an1...15".
                if (0 <= nPos)
                {
                    // 区切り文字が見つかったら最後に退避
                    sTmpCheckFormat = sTmpCheckFormat.Substring(nPos + 1);
                }

                // 文字指定文字列をチェックして文字タイプを取得
                if (2 < sTmpCheckFormat.Length && sTmpCheckFormat.Substring(0, 2) == "an")
                {
                    // The length guards require at least one character after the prefix. So "n"
                    // alone falls through to the default Numeric, while "an" alone is matched by
                    // the "a" branch as Alpha with "n" left over.
                    sTmpCheckFormat = sTmpCheckFormat.Substring(2);
                    m_eAICheckType = EnumAICheckType.NumericAlpha;
                }
                else if (1 < sTmpCheckFormat.Length && sTmpCheckFormat.Substring(0, 1) == "n")
                {
                    sTmpCheckFormat = sTmpCheckFormat.Substring(1);
                    m_eAICheckType = EnumAICheckType.Numeric;
                }
                else if (1 < sTmpCheckFormat.Length && sTmpCheckFormat.Substring(0, 1) == "a")
                {
                       sTmpCheckFormat = sTmpCheckFormat.Substring(1);
                       m_eAICheckType = EnumAICheckType.Alpha;
                }
                else
                {
                    // 文字指定文字列が無ければ全て数値の場合？
                    m_eAICheckType = EnumAICheckType.Numeric;
                }

                // 数値指定文字列が "..." で区切られいるか調査
                nPos = sTmpCheckFormat.IndexOf("...");
                // Without "..." the remaining text is a single fixed length used for both bounds.
                // With it, the text before the three dots gives the minimum and the text after
                // gives the maximum. For "an1...15", MinLength comes from "1" and MaxLength from
                // "15", and the type is NumericAlpha.
                if (nPos < 0)
                {
                    m_nMinLength = LibString.ToInt(sTmpCheckFormat, 0);
                    m_nMaxLength = LibString.ToInt(sTmpCheckFormat, 0);
                }
                else
                {
                    m_nMinLength = LibString.ToInt(sTmpCheckFormat.Substring(0, nPos), 0);
                    m_nMaxLength = LibString.ToInt(sTmpCheckFormat.Substring(nPos + 3), 0);
                }
            }
            catch (Exception)
            {
                // 何もしない
            }
        }
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// 初期化を行います.
        /// </summary>
        public AISettingInfo()
        {
            Initialize();
        }
        #endregion
        #region ICloneable メンバ (Public)
        /// <summary>
        /// メソッド：クローンを作成します。
        /// </summary>
        /// <returns>AISettingInfoのクローンインスタンス。</returns>
        public override object Clone()
        {
            // The derived check values are not copied directly. They are rebuilt when
            // CheckFormat is assigned.
            AISettingInfo oAISettingInfo = new AISettingInfo
            {
                AINumber = this.AINumber,
                AILength = this.AILength,
                DisplayFormat = this.DisplayFormat,
                Class = this.Class,
                LocalizeClass = this.LocalizeClass,
                Description = this.Description,
                LocalizeDescription = this.LocalizeDescription,
                SpacialTypeAI = this.SpacialTypeAI,
                CheckFormat = this.CheckFormat,
            };
            return oAISettingInfo;
        }
        #endregion
        #region メソッド (Public)
        /// <summary>
        /// 引数データがチェック書式に従っているかチェックを行います。
        /// </summary>
        /// <param name="sData">チェック対象データ。</param>
        /// <returns>True:チェック書式にあったデータ、False:あっていないデータ。</returns>
        public bool CheckType( string sData, string sCodePageName)
        {
            // Builds an MLEncoding from the code page name on every call, then applies the same
            // check as the overload below.
            MLEncoding oMLEncoding = new MLEncoding(sCodePageName);

            return CheckType(sData, oMLEncoding);
        }

        /// <summary>
        /// （READONLY）引数データがチェック書式に従っているかチェックを行います。
        /// </summary>
        /// <param name="sData">チェック対象データ。</param>
        /// <returns>True:チェック書式にあったデータ、False:あっていないデータ。</returns>
        public bool CheckType(string sData, MLEncoding oMLEncoding)
        {
            // Data rejected by oMLEncoding.IsHalf fails before any character is examined. If empty
            // data gets past this check, it passes every check type, because the loops never run.
            if (!oMLEncoding.IsHalf(sData))
            {
                return false;
            }
            // 小数の場合は小数点を許可する
            bool bIsDecimal = false;
            string sDecimalSeparator = string.Empty;
            if(SpacialTypeAI.HasFlag(EnumSpecialTypeAI.DecimalLen)
                || SpacialTypeAI.HasFlag(EnumSpecialTypeAI.DecimaVariablelLen))
            {
                bIsDecimal = true;
                // Uses the current thread culture's currency decimal separator, for example "."
                // under en-US and "," under de-DE. It is compared one character at a time, and in
                // Numeric data any number of occurrences is accepted.
                sDecimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            }

            switch (AICheckType)
            {
                case EnumAICheckType.Numeric:
                    // Char.IsDigit accepts any Unicode decimal digit, not only '0' to '9'. For a
                    // decimal AI under en-US, "12.5" passes this loop, while under de-DE the same
                    // value must be written "12,5".
                    for (int i = 0; i < sData.Length; i++)
                    {
                        // チェックエラーで終了するので「!」で否定
                        if (!(Char.IsDigit(sData, i)))
                        {
                            if (bIsDecimal && sDecimalSeparator == sData[i].ToString())
                            {
                                continue;
                            }
                            return false;
                        }
                    }
                    break;
                case EnumAICheckType.Alpha:
                    for (int i = 0; i < sData.Length; i++)
                    {
                        // チェックエラーで終了するので「!」で否定
                        if (!(Char.IsUpper(sData, i) || Char.IsLower(sData, i)))
                        {
                            // Upper- and lower-case letters pass. Any other character passes only
                            // if its code is in 32–47, 58–61, 63–64, 91–94 or 96–123, or equals
                            // 126, so a digit (48–57) fails under Alpha.
                            int nTmpData = sData[i];

                            // !"#$%&'()*+,-./
                            if (nTmpData < 32 || 47 < nTmpData)
                            {
                                // :;<=
                                if (nTmpData < 58 || 61 < nTmpData)
                                {
                                    // ?@
                                    if (nTmpData < 63 || 64 < nTmpData)
                                    {
                                        // [\]^
                                        if (nTmpData < 91 || 94 < nTmpData)
                                        {
                                            // `{|}
                                            if (nTmpData < 96 || 123 < nTmpData)
                                            {
                                                // ~
                                                if (nTmpData != 126)
                                                {
                                                    // 上記チェック、何処にもヒットしなかったのでエラー
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case EnumAICheckType.NumericAlpha:
                    for (int i = 0; i < sData.Length; i++)
                    {
                        // チェックエラーで終了するので「!」で否定
                        if (!(Char.IsDigit(sData, i) || Char.IsUpper(sData, i)))
                        {
                            // 8010以外の場合
                            if (!IsAI8010)
                            {
                                // Outside AI 8010, lower-case letters also pass, and other
                                // characters pass only with codes 33–34, 37–47, 58–63 or 95; a
                                // space (32), for instance, fails.
                                if (!Char.IsLower(sData, i))
                                {
                                    int nTmpData = sData[i];

                                    // !"
                                    if (nTmpData < 33 || 34 < nTmpData)
                                    {
                                        // %&'()*+,-./
                                        if (nTmpData < 37 || 47 < nTmpData)
                                        {
                                            // :;<=>?
                                            if (nTmpData < 58 || 63 < nTmpData)
                                            {
                                                // _
                                                if (nTmpData != 95)
                                                {
                                                    // 上記チェック、何処にもヒットしなかったのでエラー
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // 8010は 半角大文字、数字、-#/ のみ
                                if (Char.IsLower(sData, i))
                                {
                                    // For AI 8010 a lower-case letter fails at once. Besides
                                    // digits and upper-case letters, only codes 35, 45 and 47 are
                                    // let through below.
                                    return false;
                                }

                                int nTmpData = sData[i];

                                if (nTmpData == 35)
                                {
                                    // '#'
                                    continue;
                                }

                                if (nTmpData == 45)
                                {
                                    // '-'
                                    continue;
                                }

                                if (nTmpData == 47)
                                {
                                    // '/'
                                    continue;
                                }
                                
                                return false;
                            }
                        }
                    }
                    break;
            }

            // Reached when no character failed for the current check type.
            return true;
        }


        /// <summary>
        /// 引数データに対して PARAM 記載通り、変換を行います変換文字列に対して AI チェック書式仕様に従っているか調査します。
        /// </summary>
        /// <param name="sInData">変換対象データ。</param>
        /// <param name="sAI">変換されたデータに対応する AI。</param>
        /// <param name="sOutData">変換されたデータ。</param>
        /// <remarks>基本的には LIBRAY 関数の 'A_LIB_AI_ConvData' の Perl 互換</remarks>
        /// <returns>True:チェック書式にあったデータ、False:あっていないデータ</returns>
        public bool ConvData(MLEncoding oMLEncoding, string sInData, out string sAI, out string sOutData)
        {
            // sAI starts as the configured AI number and may be replaced by ConvertEx. After any
            // false return past the trimming step, sOutData holds partly or fully converted text
            // rather than the input.
            sAI = m_sAINumber;
            sOutData = string.Empty;

            // A null input fails with sOutData empty. Otherwise only trailing whitespace, line
            // breaks included, is removed, and text that becomes empty fails.
            if (sInData == null)
            {
                return false;
            }

            // 後ろの改行、空白はカット
            sOutData = sInData.TrimEnd();

            if (string.IsNullOrEmpty(sOutData))
            {
                return false;
            }

            // 変換処理
            if (!Convert(oMLEncoding, ref sOutData))
            {
                return false;
            }

            // 拡張変換処理
            if (!ConvertEx(oMLEncoding, ref sAI, ref sOutData))
            {
                return false;
            }

            // データの長さ、データタイプチェック
            if (!CheckData(oMLEncoding, sOutData))
            {
                return false;
            }

            // True only after all three stages pass in order: Convert on the trimmed text,
            // ConvertEx on its result, and CheckData on the final form. As a result, the length
            // bounds apply after point removal and padding.
            return true;
        }
        /// <summary>
        /// チェック書式が可変桁になっているか確認を行います。
        /// </summary>
        /// <returns>True:可変桁になっている When。False:可変桁になっていない。</returns>
        public bool IsVariable()
        {
            // Searches the whole check format for "...", including any part before '+', and throws
            // if CheckFormat is null.
            if (m_sCheckFormat.IndexOf("...") < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a length supplied by the caller against MinLength and MaxLength, with an
        /// allowance for decimal AIs; CheckData applies the same bounds without this allowance.
        /// </summary>
        public bool DoVaridateLength(int nDataLength)
        {
            bool bIsDecimal = false;
            if (SpacialTypeAI.HasFlag(EnumSpecialTypeAI.DecimalLen)
                || SpacialTypeAI.HasFlag(EnumSpecialTypeAI.DecimaVariablelLen))
            {
                bIsDecimal = true;
            }

            // 小数ではない場合は下限バリデートする
            if (nDataLength < MinLength && false == bIsDecimal)
            {
                return false;
            }


            // Decimal AIs skip the lower bound and may exceed MaxLength by one character for the
            // point. With MaxLength 6 a decimal AI passes at 7 and fails at 8, while a non-decimal
            // AI with bounds 6 and 6 fails at 5 or 7.
            if (MaxLength < nDataLength)
            {
                // 小数の場合
                if (bIsDecimal)
                {
                    // AI最大+小数点一文字(1BYTE)まではOK
                    if (MaxLength + 1 < nDataLength)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
        #region メソッド (Private)
        /// <summary>
        /// データに対して因に応じてパラメータ記載通り変換を行います。（メイン処理）
        /// </summary>
        /// <param name="sData">変換対象。</param>
        /// <returns>成否。</returns>
        private bool Convert(MLEncoding oMLEncoding, ref string sData)
        {
            // With no special type the data is returned unchanged. Otherwise the conversions run
            // in the fixed order check digit, date, zero suppression, each only when its bit is
            // set, and the first failure stops the chain.
            if (SpacialTypeAI == EnumSpecialTypeAI.None)
            {
                return true;
            }

            if ((m_eSpacialTypeAI & EnumSpecialTypeAI.CdReplace) == EnumSpecialTypeAI.CdReplace)
            {
                if (!ConvertCD(oMLEncoding, ref sData))
                {
                    return false;
                }
            }

            if ((m_eSpacialTypeAI & EnumSpecialTypeAI.Date) == EnumSpecialTypeAI.Date)
            {
                if (!ConvertDate(oMLEncoding, ref sData))
                {
                    return false;
                }
            }

            if ((m_eSpacialTypeAI & EnumSpecialTypeAI.ZeroSuppression) == EnumSpecialTypeAI.ZeroSuppression)
            {
                // Zero suppression applies only to variable-length formats. The text is parsed as
                // a decimal with the current culture and rewritten with no decimal places, so
                // "000123" becomes "123", and text that fails to parse becomes "0".
                if (IsVariable())
                {
                    decimal iTmp = 0;
                    decimal.TryParse(sData, out iTmp); 
                    sData = iTmp.ToString("F0", System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return true;
        }

        /// <summary>
        /// 引数データに対してシリアル番号区分を CD 区分に変換し、チェックデジットを付加します。
        /// </summary>
        /// <param name="sData">CD 区分。</param>
        /// <returns>変換成否</returns>
        private bool ConvertCD(MLEncoding oMLEncoding, ref string sData)
        {
            // Lengths and cuts are in LenB/LeftB units of the given encoding. At least two units
            // are needed, because the last one is dropped and replaced by the computed check
            // digit.
            int nMaxLength = oMLEncoding.LenB(sData);

            if (nMaxLength < 2)
            {
                return false;
            }

            // 最後に付けるチェックデジットを切り捨てる
            String sProcessData = oMLEncoding.LeftB(sData, nMaxLength - 1);

            // モジュラス10ウェイトを付けて Int配列を作成
            // チェックデジット算出

            bool bFlag = true;

            // チェックデジットサーチ開始位置
            if (nMaxLength % 2 == 0)
            {
                // 偶数の場合は 1から。数字か入ったら次のデータを入れるフラグかける
                bFlag = false;
            }

            // Weights alternate between 1 and 3 so that, whatever n is, the weight at index n-1 is
            // 1 and the one at index n-2 is 3. For example, n = 5 gives 1,3,1,3,1 and n = 4 gives
            // 3,1,3,1. The array has n entries, while sProcessData has n-1 units.
            int[] arr = new int[nMaxLength];

            for (int nLoop = 0; nLoop < nMaxLength; nLoop++)
            {
                if (bFlag)
                {
                    arr[nLoop] = 1;
                }
                else
                {
                    arr[nLoop] = 3;
                }

                // フラグ反転
                bFlag = !bFlag;
            }

            // チェックデジットサーチ
            string sCheckData = string.Empty;

            try
            {
                // An exception from CheckDigit.Calculate or an empty result makes the conversion
                // fail. Otherwise the returned digit text replaces the dropped last unit, so
                // "12345" becomes "1234" followed by the computed digit.
                sCheckData = CheckDigit.Calculate(sProcessData, arr
                    , CheckDigit.AdditionMethodTypes.All
                    , 10
                    , true
                    , CheckDigit.OverflowBehaviorTypes.Zero);
            }
            catch
            {
                return false;
            }

            if (string.IsNullOrEmpty(sCheckData))
            {
                return false;
            }

            // チェックデジットを付けて返却
            sData = sProcessData + sCheckData;

            return true;
        }

        /// <summary>
        /// 引数データに対して日付形式を変換し、チェック違反だった場合は FALSE を返します。
        /// YYMMDD を YYMMDD 形式に変換をおこなう。
        /// ゼロ補間はきっちりと行う。
        /// "330" は NG
        /// </summary>
        /// <param name="sData">日付形式 [YYMMDD]</param>
        /// <returns>FALSE:存在しない日付。True:分割成功</returns>
        private bool ConvertDate(MLEncoding oMLEncoding, ref string sData)
        {
            // Only 4 to 6 units are accepted, so "330" fails here on length.
            int nLength = oMLEncoding.LenB(sData);

            if (nLength < 4 || nLength > 6)
            {
                return false;
            }

            // 数字のみ
            if (!oMLEncoding.IsDigit(sData, false))
            {
                return false;
            }

            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;

            // Positions are 1-based: the year comes from units 1–2, the month from units 3–4, and
            // the day, when present, from unit 5 onward. So "0812" gives year 8, month 12 and day
            // 0, and "08125" gives day 5.
            int.TryParse(oMLEncoding.LeftB(sData, 2), out nYear);
            int.TryParse(oMLEncoding.MidB(sData, 3, 2), out nMonth);

            if (nLength > 4)
            {
                int.TryParse(oMLEncoding.MidB(sData, 5, nLength - 4), out nDay);
            }

            // Each part is parsed from at most two digits, so it is always within 0–99 by this
            // point.
            if (nYear < 0 || 99 < nYear)
            {
                return false;
            }

            if (nMonth < 0 || 99 < nMonth)
            {
                return false;
            }

            if (nDay < 0 || 99 < nDay)
            {
                return false;
            }

            // Rewrites the date as six zero-padded digits using invariant formatting: "0812"
            // becomes "081200" and "08125" becomes "081205".
            sData = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:D2}{1:D2}{2:D2}", nYear, nMonth, nDay);

            return true;
        }

        /// <summary>
        /// 引数データに対して拡張変換を行います。
        /// </summary>
        /// <param name="sAI">[in] 
        /// 変換対象。
        /// [out]
        ///  変換されたデータに対応する AI。
        ///  Ex. 3801 or 7001 or 8001。
        /// </param>
        /// <param name="sData">[in] 
        /// 変換対象。
        /// [out]
        /// 変換されたデータ。
        /// </param>
        /// <returns>成否。</returns>
        private bool ConvertEx(MLEncoding oMLEncoding, ref string sAI, ref string sData)
        {
            // With the Len bit set, the AI becomes the configured number followed by the data's
            // LenB length in decimal; for example, "31" with five-unit data gives "315".
            if ((m_eSpacialTypeAI & EnumSpecialTypeAI.Len) == EnumSpecialTypeAI.Len)
            {
                // *********************************************
                //　動的なAIの算出
                //  AIの最後はデータ長さ
                //  Ex. "31",
                //  Ex. "7003",
                //  Ex. "8008",
                // *********************************************
                sAI = string.Format("{0}{1:D}", m_sAINumber, oMLEncoding.LenB(sData));
            }

            // This branch runs after the Len branch and overwrites sAI when both bits are set.
            if ((m_eSpacialTypeAI & EnumSpecialTypeAI.DecimalLen) == EnumSpecialTypeAI.DecimalLen
                || (m_eSpacialTypeAI & EnumSpecialTypeAI.DecimaVariablelLen) == EnumSpecialTypeAI.DecimaVariablelLen)
            {
                // *********************************************
                // 10進長の算出
                // *********************************************

                // データ 「30000.123」 が入ってきたら 「30000」 「.123」 に分割
                string sNumber, sDecimal;

                // For "12.50" the split gives "12" and "5", because trailing zeros are dropped. An
                // AI number "310" then becomes "3101", and the data becomes "125" with no point.
                DevideNumberDecimal(oMLEncoding, sData, out sNumber, out sDecimal);

                // 桁数取得
                sAI = string.Format("{0}{1:D}", m_sAINumber, oMLEncoding.LenB(sDecimal));

                // 再構成
                sData = sNumber + sDecimal;

                // ExX0の場合、ゼロ補間の処理が入る。Max桁数までを基本にして、不足分ゼロ補間を行う。
                // 変数側Maxまでゼロ補間する
                if ((m_eSpacialTypeAI & EnumSpecialTypeAI.DecimalLen) == EnumSpecialTypeAI.DecimalLen
                    && m_nMinLength == m_nMaxLength)
                {
                    // Fixed-length DecimalLen formats are left-padded with '0' up to MaxLength, so
                    // with bounds 6 and 6 "125" becomes "000125". Longer data is left as it is,
                    // and CheckData then rejects it.
                    int nDataLength = oMLEncoding.LenB(sData);

                    if (nDataLength < m_nMaxLength)
                    {
                        sData = new string('0', m_nMaxLength - nDataLength) + sData;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// 数字部、小数部分に分割する
        /// </summary>
        private void DevideNumberDecimal(MLEncoding oMLEncoding, string sData, out string sNumber, out string sDecimal)
        {
            sNumber = string.Empty;
            sDecimal = string.Empty;

            // 前の改行、空白は取る
            // 前後空白取引は、上記で実施。前のゼロ、前の空白はカットする
            string sWorkData = sData;
            // Leading whitespace is removed here; trailing whitespace was already trimmed in
            // ConvData before this point.
            sWorkData = sWorkData.TrimStart();

            // 免許証対策
            // 不正データ排除するために、"0123456789.のホワイトリストにする
            string sAfterCutWhiteListData = LibString.SpanIncluding(sWorkData, "0123456789.");

            // The first result keeps digits and points, the second only digits. When their lengths
            // are equal, no point follows the integer digits and the fraction is empty.
            string sNewTmpData = LibString.SpanIncluding(sAfterCutWhiteListData, "0123456789");

            // 小数点作成
            if(sAfterCutWhiteListData.Length == sNewTmpData.Length)
            {
                sWorkData = string.Empty;
            }
            else
            {
                // MidB positions are 1-based, hence the +2, which skips the integer digits and the
                // point itself: for "30000.123" the fraction text is "123".
                sWorkData = oMLEncoding.MidB(sAfterCutWhiteListData, oMLEncoding.LenB(sNewTmpData) + 2);
            }

            // 前のゼロを捨てる。
            sNewTmpData = sNewTmpData.TrimStart(new char[] { '0' });
            // Leading zeros are dropped, so "007" becomes "7" and "0" becomes empty.
            sNumber = sNewTmpData;

            string sAfterCheckData = LibString.SpanIncluding(sWorkData, "0123456789");

            // 後のゼロを捨てる。
            sAfterCheckData = sAfterCheckData.TrimEnd(new char[] { '0' });
            // Trailing zeros are dropped, so ".500" contributes "5" and ".000" contributes
            // nothing, which gives an AI suffix of 0 in ConvertEx.
            sDecimal = sAfterCheckData;
        }


        /// <summary>
        /// ・チェック書式内の□+桁数仕様に従っているかチェックを行います。
        /// </summary>
        /// <param name="sData">チェック対象データ。</param>
        /// <returns>TRUE:チェック書式にあったデータ。FALSE:あっていないデータ。</returns>
        private bool CheckData(MLEncoding oMLEncoding, string sData)
        {
            // Length is measured with LenB on the converted data and must lie within MinLength and
            // MaxLength inclusive, with no decimal allowance. The characters are then checked
            // against AICheckType.
            int nTmpMaxLength = oMLEncoding.LenB(sData);

            if (nTmpMaxLength < m_nMinLength || nTmpMaxLength > m_nMaxLength)
            {
                return false;
            }

            if (!CheckType(sData, oMLEncoding))
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes the nine persisted settings as quoted, tab-separated lines; the derived check
            // type and length bounds are not written.
            stream.WriteLine("\"AI識別番号\"\t\"{0}\"", this.AINumber);
            stream.WriteLine("\"AI桁数\"\t\"{0}\"", this.AILength);
            stream.WriteLine("\"表示書式\"\t\"{0}\"", this.DisplayFormat);
            stream.WriteLine("\"分類\"\t\"{0}\"", this.Class);
            stream.WriteLine("\"分類(ローカライズ用)\"\t\"{0}\"", this.LocalizeClass);
            stream.WriteLine("\"説明\"\t\"{0}\"", this.Description);
            stream.WriteLine("\"説明(ローカライズ用)\"\t\"{0}\"", this.LocalizeDescription);
            stream.WriteLine("\"特殊AI種別\"\t\"{0}\"", this.SpacialTypeAI);
            stream.WriteLine("\"チェック書式\"\t\"{0}\"", this.CheckFormat);
        }
    }
    /// <summary>
    /// AI設定情報コレクションクラス .
    /// </summary>
    [Serializable]
    public class ArrayOfAISettingInfo : MLDataCollectionBase<AISettingInfo>
        , ICloneable
    {
        #region ICloneable メンバ
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>ArrayOfAISettingInfoのクローンインスタンス。</returns>
        public override object Clone()
        {
            // Clones each setting in order. Each clone recomputes its check type and bounds when
            // its CheckFormat is assigned.
            ArrayOfAISettingInfo oArrayOfAISettingInfo = new ArrayOfAISettingInfo();
            foreach (AISettingInfo oTmpAISettingInfo in this)
            {
                oArrayOfAISettingInfo.Add((oTmpAISettingInfo.Clone() as AISettingInfo));
            }
            return oArrayOfAISettingInfo;
        }
        #endregion ICloneable メンバ
        /// <summary>
        /// 指定されたAI識別番号に紐づくAI設定情報を取得を行います。
        /// </summary>
        /// <param name="sAINumber">(I)調査対象文字列。</param>
        /// <returns>AIインフォクラス。</returns>
        public AISettingInfo GetAISettingInfo(string sAINumber)
        {
            // Returns the first setting, in collection order, whose AINumber equals the argument
            // by ordinal, case-sensitive comparison, or null if none matches. Every entry's
            // AINumber must be non-null, because Equals is called on it.
            return this.Where(oItem => oItem.AINumber.Equals(sAINumber)).FirstOrDefault();
        }
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes each setting's nine lines in collection order.
            foreach (AISettingInfo oAISettingInfo in this)
            {
                oAISettingInfo.OutputParam(stream);
            }
        }
    }

}
