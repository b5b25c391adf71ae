/*
 * Holds the serializable settings objects for several kinds of variable: sequence printing, AI,
 * fixed data, copy, join, sequence and date-time. Each class keeps its values in private fields
 * behind properties whose setters mostly raise NotifyPropertyChanged only when the new value
 * differs. Each class overrides Clone to build a new instance, cloning nested settings objects and
 * arrays where present and mirroring null members. SequencePrinterSettings validates a start-value
 * text in base 10, 16 or 36 against fixed limits and converts between that text and its
 * StartRange/EndRange integers. SequenceSettings owns one of these alongside layout, char and
 * detail settings, and picks the base and range strings according to SequenceType.
 */
using System;
using System.Numerics;

namespace TELRIVIA.MLV5.Common.Variable.Data {

    /// <summary>
    /// 連番印刷設定情報
    /// </summary>
    [Serializable]
    public class SequencePrinterSettings : MLDataBase {

        // 開始値
        private int m_nStartRange = 1;

        // 終了値
        private int m_nEndRange = 99;

        /// <summary>
        /// Base used to interpret StartValue. It is left at the enum's default value until it is
        /// set.
        /// </summary>
        private EnumSequenceBaseType m_eBaseType;

        /// <summary>
        /// The start value is kept as text so that it can hold base 16 or base 36 digits. It
        /// defaults to "1", and ExecuteForwardCompatible copies its parsed value into StartRange
        /// and EndRange.
        /// </summary>
        private string m_sStartValue = "1";

        /// <summary>
        /// Step between printed values. ExecuteBackwardCompatible uses its sign to decide whether
        /// the lower or the higher range bound becomes the start value.
        /// </summary>
        private int m_nIncrements = 1;

        /// <summary>
        /// Number of times the same value is printed. It defaults to 1 and is only stored and
        /// cloned in this class.
        /// </summary>
        private int m_nSameValuePrintNumber = 1;
    
        /// <summary>
        /// 値の基数を取得、または設定します。
        /// </summary>
        public EnumSequenceBaseType BaseType {
            get { return m_eBaseType; }
            set {
                // Notification fires only on a real change, so assigning the current value (as
                // Clone's initializer does for defaults) raises nothing. Every property setter
                // below follows the same pattern.
                if(value != m_eBaseType) {
                    m_eBaseType = value;
                    NotifyPropertyChanged("BaseType");
                }
            }
        }

        /// <summary>
        /// 開始値を取得、または設定します。
        /// </summary>
        public int StartRange {
            get { return m_nStartRange; }
            set {
                if(value != m_nStartRange) {
                    m_nStartRange = value;
                    NotifyPropertyChanged("StartRange");
                }
            }
        }

        /// <summary>
        /// 終了値を取得、または設定します。
        /// </summary>
        public int EndRange {
            get { return m_nEndRange; }
            set {
                if(value != m_nEndRange) {
                    m_nEndRange = value;
                    NotifyPropertyChanged("EndRange");
                }
            }
        }

        /// <summary>
        /// 66-3 開始値を取得、または設定します。
        /// </summary>
        public string StartValue {
            get { return m_sStartValue; }
            set {
                if (value != m_sStartValue) {
                    m_sStartValue = value;
                    NotifyPropertyChanged("StartValue");
                }
            }
        }
        
        /// <summary>
        /// 増分を取得、または設定します。
        /// </summary>
        public int Increments {
            get { return m_nIncrements; }
            set {
                if(value != m_nIncrements) {
                    m_nIncrements = value;
                    NotifyPropertyChanged("Increments");
                }
            }
        }

        /// <summary>
        /// 同値印刷数を取得、または設定します。
        /// </summary>
        public int SameValuePrintNumber {
            get { return m_nSameValuePrintNumber; }
            set {
                if(value != m_nSameValuePrintNumber) {
                    m_nSameValuePrintNumber = value;
                    NotifyPropertyChanged("SameValuePrintNumber");
                }
            }
        }

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // The initializer runs each property setter on a fresh instance. All six members are
            // value types, enums or an immutable string, so the copy shares no mutable state with
            // the original.
            return new SequencePrinterSettings {
                BaseType = BaseType,
                EndRange = EndRange,
                StartValue = StartValue,
                Increments = Increments,
                SameValuePrintNumber = SameValuePrintNumber,
                StartRange = StartRange
            };
        }
                
        /// <summary>
        /// 桁数制限上限値を取得します。
        /// </summary>
        public static int GetUpperLimitValue() {
            // Largest value DoValidateStartValue accepts, and the cap
            // ExecuteForwardCompatibleExpansion clamps StartRange to. It fits in an int, so a
            // clamped value can be cast without overflow.
            return 99999999;
        }

        /// <summary>
        /// 開始値、終了値のボックスで入力可能な桁数上限値を取得します。
        /// </summary>
        public static BigInteger GetUpperLimitValueExpansion() {
            // Parsed from a decimal string of nines on every call. DoValidateStartValueExpansion
            // rejects any parsed value above it.
            return BigInteger.Parse("999999999999999999999999999999999999999999999999999999999999999999999999999999999999999999999999999");
        }

        /// <summary>
        /// 桁数制限下限値を取得します。
        /// </summary>
        public static int GetLowerLimitValue() {
            // Shared lower bound for both validators, so any parsed value below zero fails.
            return 0;
        }
        /// <summary>
        /// 66-3 開始値の規格についての検証結果を取得します。新規作成で開始値テキストボックスを初期化する際にも使用するのでパブリックです。
        /// </summary>
        public static bool DoValidateStartValue(EnumSequenceBaseType eBaseType, string sStartValue, out int nValue) {
            // nValue is assigned first so it has a value on every early return.
            // ExecuteForwardCompatible reads it even when this method returns false.
            nValue = 0;

            // 先頭の空白を除去
            if (string.IsNullOrEmpty(sStartValue)) return false;
            // Upper-casing lets lower-case hex and base 36 letters match the upper-case allowed
            // sets below. TrimStart removes only leading white space, so text that is only white
            // space is rejected on the next line.
            string sTmpStartValue = sStartValue.ToUpper().TrimStart();
            if (string.IsNullOrEmpty(sTmpStartValue)) return false;

            // 許容文字以外の数値文字を除去
            switch (eBaseType) {
            case EnumSequenceBaseType.Base10:
                // The text is reduced with LibString.SpanIncluding against the digits allowed for
                // the chosen base. If nothing remains, the check after the switch returns false.
                sTmpStartValue = LibString.SpanIncluding(sTmpStartValue, "0123456789");
                break;
            case EnumSequenceBaseType.Base16:
                sTmpStartValue = LibString.SpanIncluding(sTmpStartValue, "0123456789ABCDEF");
                break;
            case EnumSequenceBaseType.Base36:
                sTmpStartValue = LibString.SpanIncluding(sTmpStartValue, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ");
                break;
            // Any other base type is rejected here, for example Other, so GetBase is reached only
            // with the three bases it supports.
            default:
                return false;
            }
            if (string.IsNullOrEmpty(sTmpStartValue)) return false;

            // int 化してみて範囲内かどうか
            try {
                // Any exception from LibString.NToInt is caught and reported as false. Because the
                // assignment never completes, nValue keeps the 0 set above.
                nValue = LibString.NToInt(sTmpStartValue, GetBase(eBaseType));
            } catch {
                return false;
            }
            // The range checks come after the assignment. When false is returned here, nValue
            // still holds the out-of-range parsed number, not 0.
            if (nValue < GetLowerLimitValue()) return false;
            if (nValue > GetUpperLimitValue()) return false;
            return true;
        }

        /// <summary>
        /// Same checks as DoValidateStartValue, but parsed into a BigInteger and limited by
        /// GetUpperLimitValueExpansion, so values far longer than eight decimal digits are
        /// accepted. Base 36 is read digit by digit in base 36.
        /// </summary>
        public static bool DoValidateStartValueExpansion(EnumSequenceBaseType eBaseType, string sStartValue, out BigInteger biValue) {
            // Same contract as DoValidateStartValue: biValue is 0 on every early return before
            // parsing.
            biValue = 0;

            // 先頭の空白を除去
            if (string.IsNullOrEmpty(sStartValue)) return false;
            // Same normalisation as the int validator: upper-case, then strip leading white space,
            // then reject text that is left empty.
            string sTmpStartValue = sStartValue.ToUpper().TrimStart();
            if (string.IsNullOrEmpty(sTmpStartValue)) return false;

            // 許容文字以外の数値文字を除去
            switch (eBaseType) {
                case EnumSequenceBaseType.Base10:
                    sTmpStartValue = LibString.SpanIncluding(sTmpStartValue, "0123456789");
                    break;
                case EnumSequenceBaseType.Base16:
                    sTmpStartValue = LibString.SpanIncluding(sTmpStartValue, "0123456789ABCDEF");
                    break;
                case EnumSequenceBaseType.Base36:
                    sTmpStartValue = LibString.SpanIncluding(sTmpStartValue, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ");
                    break;
                default:
                    return false;
            }
            if (string.IsNullOrEmpty(sTmpStartValue)) return false;

            // big integer 化してみて範囲内かどうか
            try {
                // 16進数の場合は負数と解釈されないよう先頭に0を付けてHexNumberで解析する
                if (eBaseType == EnumSequenceBaseType.Base16) { 
                    // BigInteger hex parsing treats a leading digit of 8 or above as a sign bit,
                    // so "FF" alone would give -1. With the zero prepended, "0FF" gives 255.
                    sTmpStartValue = "0" + sTmpStartValue;
                    biValue = BigInteger.Parse(sTmpStartValue, System.Globalization.NumberStyles.HexNumber);
                } else if (eBaseType == EnumSequenceBaseType.Base36) {
                    // BigInteger.Parse has no base 36 style, so the digits are accumulated by
                    // hand. Each step multiplies by 36 and adds the character's position in the
                    // alphabet string; for example, "Z1" gives 35*36 + 1 = 1261.
                    foreach (char c in sTmpStartValue) {
                        biValue = biValue * 36 + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c);
                    }
                } else
                {
                    // Base 10 uses the default integer number style.
                    biValue = BigInteger.Parse(sTmpStartValue);
                }
            } catch {
                return false;
            }
            // Both limits are applied to the full-precision value, and nothing here narrows it to
            // int. When false is returned for being out of range, biValue keeps the parsed number.
            if(biValue < GetLowerLimitValue()) return false;
            if (biValue > GetUpperLimitValueExpansion()) return false;
            return true;
        }

        /// <summary>
        /// 66-3 前方互換のため。
        /// </summary>
        public void ExecuteForwardCompatible() {
            int nValue = new int();
            // The validation result is not consulted. Both bounds take nValue, which is 0 when the
            // text is rejected before or during conversion, and the parsed number when only the
            // limit check failed.
            DoValidateStartValue(BaseType, StartValue, out nValue);

            // Both bounds get the same value, which collapses the range to the single start value.
            StartRange = nValue;
            EndRange = nValue;
        }

        public void ExecuteForwardCompatibleExpansion() {
            BigInteger bTmpValue = 0;
            // Same flow as ExecuteForwardCompatible, but through the BigInteger validator. For
            // example, BaseType Base16 with StartValue "ff" parses to 255, so both bounds become
            // 255.
            DoValidateStartValueExpansion(BaseType, StartValue, out bTmpValue);

            // Values above 99999999 are clamped before the explicit int conversion, so a very long
            // start value yields StartRange 99999999 instead of an OverflowException from the
            // cast.
            StartRange = bTmpValue > GetUpperLimitValue() ? GetUpperLimitValue() : (int)bTmpValue;
            // EndRange copies the already clamped StartRange, so the two always match after this
            // method.
            EndRange = StartRange;
        }

        /// <summary>
        /// 66-3 後方互換のため。
        /// </summary>
        public void ExecuteBackwardCompatible(string sSaveValue) {
            try {
                // If the saved text, read as a base-10 integer, lies within the current range, it
                // becomes StartValue unchanged.
                if (IsInRangeForBackwardCompatible(sSaveValue)) {
                    StartValue = sSaveValue;
                } else {
                    int nValue;
                    // Otherwise the start comes from the range itself. A zero or positive
                    // increment starts at the lower bound and a negative one at the higher.
                    // Example: StartRange 1 and EndRange 99 give 1 for Increments 1 and 99 for
                    // Increments -1.
                    if (0 <= Increments) {
                        if (StartRange <= EndRange) {
                            nValue = StartRange;
                        } else {
                            nValue = EndRange;
                        }
                    } else {
                        if (StartRange > EndRange) {
                            nValue = StartRange;
                        } else {
                            nValue = EndRange;
                        }
                    }

                    try {
                        // The chosen number is written back as text in BaseType's base. If this
                        // throws, for example from GetBase with an unsupported base type,
                        // StartValue is left as it was.
                        StartValue = LibString.IntToN(nValue, GetBase(BaseType));
                    } catch {
                    }
                }
            } finally {
                // Runs even if the branches above throw. It re-reads StartValue so StartRange and
                // EndRange end up equal to the resulting start value.
                ExecuteForwardCompatible();
            }
        }

        /// <summary>
        /// sSequenceValue が 開始値〜終了値の範囲内かどうか
        /// </summary>
        private bool IsInRangeForBackwardCompatible(string sSequenceValue) {
            // Null or empty saved text is never in range, so the caller falls back to the
            // range-based start.
            if (string.IsNullOrEmpty(sSequenceValue)) return false;

            // まずは int 化
            int nValue;
            try {
                // The saved text is read in base 10 whatever BaseType is. Any conversion failure
                // counts as out of range.
                nValue = LibString.NToInt(sSequenceValue, 10);
            } catch {
                return false;
            }

            // MAX, MIN の範囲内？
            if (System.Math.Max(StartRange, EndRange) < nValue) return false;
            if (System.Math.Min(StartRange, EndRange) > nValue) return false;

            return true;
        }

        /// <summary>
        /// 基数から、LibString基底を取得
        /// </summary>
        private static int GetBase(EnumSequenceBaseType eBaseType) {
            // Maps the three supported base types to the radix LibString takes. Any other value
            // throws InvalidOperationException, which DoValidateStartValue avoids by returning
            // early and ExecuteBackwardCompatible catches.
            switch (eBaseType) {
            case EnumSequenceBaseType.Base10:
                return 10;
            case EnumSequenceBaseType.Base16:
                return 16;
            case EnumSequenceBaseType.Base36:
                return 36;
            default:
                throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// AI情報
    /// </summary>
    [Serializable]
    public class AIParameter : MLDataBase {

        private bool m_bIsManual;
        private string m_sConfigurationName = string.Empty;
        /// <summary>
        /// The item collection starts as an empty instance. Only the setter, or Clone from a null
        /// source, makes it null.
        /// </summary>
        private ArrayOfEditAIItem m_oItems = new ArrayOfEditAIItem();

        /// <summary>
        /// 手動モードならTrueを取得、または設定します
        /// </summary>
        public bool IsManual {
            get {
                return m_bIsManual;
            }
            set {
                if (value != m_bIsManual) {
                    m_bIsManual = value;
                    NotifyPropertyChanged("IsManual");
                }
            }
        }

        /// <summary>
        /// コンフィグレーション名を取得、または設定します
        /// </summary>
        public string ConfigurationName {
            get {
                return m_sConfigurationName;
            }
            set {
                if(value != m_sConfigurationName){
                    m_sConfigurationName = value;
                    NotifyPropertyChanged("ConfigurationName");
                }
            }
        }

        /// <summary>
        /// コンフィグレーションに設定した編集項目を取得、または設定します
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public ArrayOfEditAIItem Items {
            get {
                // XmlIgnore keeps this collection out of XML written by XmlSerializer, but Clone
                // still copies it.
                return m_oItems;
            }
            set {
                if (value != m_oItems) {
                    m_oItems = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // The two scalar members go through the initializer, and the collection is cloned
            // separately below.
            AIParameter oAIParameter = new AIParameter {
                ConfigurationName = this.ConfigurationName,
                IsManual = this.IsManual
            };

            if (this.Items != null) {
                // The collection is copied through its own Clone and cast with as. A Clone
                // returning another type would therefore leave Items null rather than throw.
                oAIParameter.Items = this.Items.Clone() as ArrayOfEditAIItem;
            } else {
                // This explicit null matters. Without it, the copy would keep the empty collection
                // created by its field initializer instead of mirroring the null source.
                oAIParameter.Items = null;
            }

            return oAIParameter;
        }
        
    }

    /// <summary>
    /// 固定データ設定情報
    /// </summary>
    [Serializable]
    public class FixSettings : MLDataBase {

        private EnumFixedDataType m_eDataType;

        /// <summary>
        /// Fixed data starts as an empty string rather than null.
        /// </summary>
        private string m_sFixedData = string.Empty;
        private bool m_bIsFixString;

        /// <summary>
        /// 固定データのデータ形式を取得、または設定します。
        /// </summary>
        public EnumFixedDataType DataType {
            get { return m_eDataType; }
            set {
                if(value != m_eDataType) {
                    m_eDataType = value;
                    NotifyPropertyChanged("DataType");
                }
            }
        }

        /// <summary>
        /// 固定データを取得、または設定します。
        /// </summary>
        public string FixedData {
            get { return m_sFixedData; }
            set {
                if(value != m_sFixedData) {
                    m_sFixedData = value;
                    NotifyPropertyChanged("FixedData");
                }
            }
        }

        // ML-6汎用プロトコル対応
        public bool IsFixString {
            get {
                return m_bIsFixString;
            }
            set {
                if(value != m_bIsFixString) {
                    m_bIsFixString = value;
                    NotifyPropertyChanged("IsFixString");
                }
            }
        }

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // The members are an enum, a string and a bool, so the initializer alone produces a
            // full copy.
            return new FixSettings {
                DataType = DataType,
                FixedData = FixedData,
                IsFixString = IsFixString
            };
        }

    }

    /// <summary>
    /// ラベル切り出し/切り出し同時再入力コピー情報
    /// </summary>
    [Serializable]
    public class CopySettings : MLDataBase {

        private EnumCopyTiming m_eTiming;

        /// <summary>
        /// The source variable starts as a new VariableNumber, and Clone copies it through
        /// VariableNumber.Clone.
        /// </summary>
        private VariableNumber m_oCopyVariable = new VariableNumber();
        /// <summary>
        /// Start and end positions default to 0 and are only stored and cloned in this class.
        /// </summary>
        private int m_nStartPos;
        private int m_nEndPos;

        /// <summary>
        /// 処理のタイミングを取得、または設定します。
        /// </summary>
        public EnumCopyTiming Timing {
            get { return m_eTiming; }
            set {
                if(value != m_eTiming) {
                    m_eTiming = value;
                    NotifyPropertyChanged("Timing");
                }
            }
        }

        /// <summary>
        /// コピー元の値を取得、または設定します。
        /// </summary>
        public VariableNumber CopyVariable {
            get { return m_oCopyVariable; }
            set {
                if(value != m_oCopyVariable) {
                    m_oCopyVariable = value;
                    NotifyPropertyChanged("CopyVariable");
                }
            }
        }

        /// <summary>
        /// 開始位置を取得、または設定します。
        /// </summary>
        public int StartPos {
            get { return m_nStartPos; }
            set {
                if(value != m_nStartPos) {
                    m_nStartPos = value;
                    NotifyPropertyChanged("StartPos");
                }
            }
        }

        /// <summary>
        /// 終了位置を取得、または設定します。
        /// </summary>
        public int EndPos {
            get { return m_nEndPos; }
            set {
                if(value != m_nEndPos) {
                    m_nEndPos = value;
                    NotifyPropertyChanged("EndPos");
                }
            }
        }

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // Positions and timing are copied by value. The referenced variable is cloned below so
            // the copy does not share it.
            CopySettings oCopySettings = new CopySettings {
                EndPos = this.EndPos,
                StartPos = this.StartPos,
                Timing = this.Timing
            };

            if (this.CopyVariable != null) {
                oCopySettings.CopyVariable = this.CopyVariable.Clone() as VariableNumber;
            } else {
                // Mirrors a null source. Without this, the copy would keep its own freshly created
                // VariableNumber.
                oCopySettings.CopyVariable = null;
            }
            return oCopySettings;
        }

    }


    /// <summary>
    /// 連結情報
    /// </summary>
    [Serializable]
    public class JoinSettings : MLDataBase {

        /// <summary>
        /// The three nested settings and the item list are created eagerly, so a new JoinSettings
        /// has no null members until a setter assigns one.
        /// </summary>
        private RemoveCharacterSettings m_oRemoveCharacterSettings = new RemoveCharacterSettings();
        private AlignmentJoinSettings m_oAlignmentJoinSettings = new AlignmentJoinSettings();
        private CrossCheckSettings m_oCrossCheckSettings = new CrossCheckSettings();

        private ArrayOfEditJoinItem m_oItems = new ArrayOfEditJoinItem();
        private bool m_bIsRemoveEndSpace;

        // ML-5NX現行フォーマット
        private bool m_bIsSymbolWizard;
        /// <summary>
        /// The barcode type defaults to JanEan13.
        /// </summary>
        private TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes m_eBarcodeType = TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.JanEan13;
        // ML-5NX現行フォーマット

        /// <summary>
        /// 文字列削除設定を取得、または設定します。
        /// </summary>
        public RemoveCharacterSettings RemoveCharacterSettings {
            get { return m_oRemoveCharacterSettings; }
            set {
                if(value != m_oRemoveCharacterSettings) {
                    m_oRemoveCharacterSettings = value;
                    NotifyPropertyChanged("RemoveCharacterSettings");
                }
            }
        }

        /// <summary>
        /// 変数の文字列をそろえて結合する設定を取得、または設定します。
        /// </summary>
        public AlignmentJoinSettings AlignmentJoinSettings {
            get { return m_oAlignmentJoinSettings; }
            set {
                if(value != m_oAlignmentJoinSettings) {
                    m_oAlignmentJoinSettings = value;
                    NotifyPropertyChanged("AlignmentJoinSettings");
                }
            }
        }


        /// <summary>
        /// 変数の文字列を同じものを結合する設定を取得、または設定します。
        /// </summary>
        public CrossCheckSettings CrossCheckSettings {
            get { return m_oCrossCheckSettings; }
            set {
                if(value != m_oCrossCheckSettings) {
                    m_oCrossCheckSettings = value;
                    NotifyPropertyChanged("CrossCheckSettings");
                }
            }
        }

        /// <summary>
        /// 最後の文字が半角スペースかどうかを取得、または設定します。
        /// </summary>
        public bool IsRemoveEndSpace {
            get {
                return m_bIsRemoveEndSpace;
            }
            set {
                if (value != m_bIsRemoveEndSpace) {
                    m_bIsRemoveEndSpace = value;
                    NotifyPropertyChanged("IsRemoveEndSpace");
                }
            }
        }

        /// <summary>
        /// 連結の項目を取得、または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public ArrayOfEditJoinItem Items {
            // XmlIgnore keeps the item list out of XML written by XmlSerializer, but Clone still
            // copies it.
            get { return m_oItems; }
            set {
                if (value != m_oItems) {
                    m_oItems = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        // ML-5NX現行フォーマット
        /// <summary>
        /// シンボルウィザードかどうか
        /// </summary>
        public bool IsSymbolWizard {
            get {
                return m_bIsSymbolWizard;
            }
            set {
                if(value != m_bIsSymbolWizard) {
                    m_bIsSymbolWizard = value;
                    NotifyPropertyChanged("IsSymbolWizard");
                }
            }
        }

        /// <summary>
        /// バーコードタイプを取得、または設定します
        /// </summary>
        public TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes BarcodeType {
            get {
                return m_eBarcodeType;
            }
            set {
                if(value != m_eBarcodeType) {
                    m_eBarcodeType = value;
                    NotifyPropertyChanged("BarcodeType");
                }
            }
        }
        // ML-5NX現行フォーマット

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // Flags and barcode type are copied by value. Each nested object and the item list
            // follow, each cloned through its own Clone or set to null to match a null source.
            JoinSettings oJoinSettings = new JoinSettings {
                IsSymbolWizard = this.IsSymbolWizard,
                BarcodeType = this.BarcodeType,
                IsRemoveEndSpace = this.IsRemoveEndSpace
            };

            if (this.RemoveCharacterSettings != null) {
                oJoinSettings.RemoveCharacterSettings = this.RemoveCharacterSettings.Clone() as RemoveCharacterSettings;
            } else {
                // Needed because the new instance's field initializer already created a
                // RemoveCharacterSettings. The same applies to the three null branches that
                // follow.
                oJoinSettings.RemoveCharacterSettings = null;
            }

            if (this.AlignmentJoinSettings != null) {
                oJoinSettings.AlignmentJoinSettings = this.AlignmentJoinSettings.Clone() as AlignmentJoinSettings;
            } else {
                oJoinSettings.AlignmentJoinSettings = null;
            }

            if (this.CrossCheckSettings != null) {
                oJoinSettings.CrossCheckSettings = this.CrossCheckSettings.Clone() as CrossCheckSettings;
            } else {
                oJoinSettings.CrossCheckSettings = null;
            }

            if (this.Items != null) {
                oJoinSettings.Items = this.Items.Clone() as ArrayOfEditJoinItem;
            } else {
                oJoinSettings.Items = null;
            }

            return oJoinSettings;
        }

    }

    /// <summary>
    /// 連番情報
    /// </summary>
    [Serializable]
    public class SequenceSettings : MLDataBase {

        /// <summary>
        /// Selects which nested settings GetBase and the range-string methods read.
        /// </summary>
        private EnumSequenceType m_eSequenceType;
        private bool m_bIsInput;

        /// <summary>
        /// Layout and detail settings are created up front, while printer and char settings start
        /// null and exist only once assigned. GetBase for a Printer sequence therefore needs
        /// SequencePrinterSettings to have been set.
        /// </summary>
        private SequenceLayoutSettings m_oSequenceLayoutSettings = new SequenceLayoutSettings();
        private SequencePrinterSettings m_oSequencePrinterSettings = null;
        private SequenceCharSettings m_oSequenceCharSettings = null;
        private SequenceDetailSettings m_oSequenceDetailSettings = new SequenceDetailSettings();

        /// <summary>
        /// The saved value and its not-yet-committed counterpart both start empty, and Clone copies
        /// both.
        /// </summary>
        private string m_sSaveValue = string.Empty;
        private string m_sSaveValueTemp = string.Empty;

        /// <summary>
        /// The date and both index arrays are XmlIgnore'd on their properties. Their values reach
        /// XML through SaveValueDateString and the two IndexesString properties instead.
        /// </summary>
        private DateTime? m_dtSaveValueDate;
        private int[] m_nSaveValueLastCharIndexes;
        private int[] m_nSaveValueTempLastCharIndexes;

        /// <summary>
        /// 66-3 連番規定を取得、または設定します。
        /// </summary>
        public EnumSequenceType SequenceType {
            get { return m_eSequenceType; }
            set {
                if(value != m_eSequenceType) {
                    m_eSequenceType = value;
                    NotifyPropertyChanged("SequenceType");
                }
            }
        }

        /// <summary>
        /// 66-3&67 入力値か（print1の場合はFalse）
        /// </summary>
        public bool IsInput {
            get { return m_bIsInput; }
            set {
                if(value != m_bIsInput) {
                    m_bIsInput = value;
                    NotifyPropertyChanged("IsInput");
                }
            }
        }

        /// <summary>
        /// 66-3&67-4 レイアウト位置連番詳細情報
        /// </summary>
        public SequenceLayoutSettings SequenceLayoutSettings {
            get { return m_oSequenceLayoutSettings; }
            set {
                if(value != m_oSequenceLayoutSettings) {
                    m_oSequenceLayoutSettings = value;
                    NotifyPropertyChanged("SequenceLayoutSettings");
                }
            }
        }


        /// <summary>
        /// 66-3&67-4 連番印刷設定情報です。
        /// </summary>
        public SequencePrinterSettings SequencePrinterSettings {
            get { return m_oSequencePrinterSettings; }
            set {
                if (value != m_oSequencePrinterSettings) {
                    m_oSequencePrinterSettings = value;
                    NotifyPropertyChanged("SequencePrinterSettings");
                }
            }
        }

        /// <summary>
        /// 文字単位連番
        /// </summary>
        public SequenceCharSettings SequenceCharSettings {
            get { return m_oSequenceCharSettings; }
            set {
                if(value != m_oSequenceCharSettings) {
                    m_oSequenceCharSettings = value;
                    NotifyPropertyChanged("SequenceCharSettings");
                }
            }
        }

        /// <summary>
        /// 66-3 連番（登録順）情報です。
        /// </summary>
        public SequenceDetailSettings SequenceDetailSettings {
            get { return m_oSequenceDetailSettings; }
            set {
                if(value != m_oSequenceDetailSettings) {
                    m_oSequenceDetailSettings = value;
                    NotifyPropertyChanged("SequenceDetailSettings");
                }
            }
        }

        /// <summary>
        /// ユーザ保存値を取得、または設定します。
        /// </summary>
        public string SaveValue {
            get { return m_sSaveValue; }
            set {
                if(value != m_sSaveValue) {
                    m_sSaveValue = value;
                    NotifyPropertyChanged("SaveValue");
                }
            }
        }

        /// <summary>
        /// 変更確定前のユーザ保存値を取得、または設定します。
        /// </summary>
        public string SaveValueTemp {
            get { return m_sSaveValueTemp; }
            set {
                if(value != m_sSaveValueTemp) {
                    m_sSaveValueTemp = value;
                    NotifyPropertyChanged("SaveValueTemp");
                }
            }
        }

        /// <summary>
        /// 保存時の システム日付
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public DateTime? SaveValueDate {
            get { return m_dtSaveValueDate; }
            set {
                if(value != m_dtSaveValueDate) {
                    m_dtSaveValueDate = value;
                    NotifyPropertyChanged("SaveValueDate");
                }
            }
        }

        /// <summary>
        /// 印刷完了時の 先頭 or 末尾 の位置配列
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int[] SaveValueLastCharIndexes {
            get { return m_nSaveValueLastCharIndexes; }
            set {
                if(value != m_nSaveValueLastCharIndexes) {
                    m_nSaveValueLastCharIndexes = value;
                    NotifyPropertyChanged("SaveValueLastCharIndexes");
                }
            }
        }

        /// <summary>
        /// 変更確定前の 先頭 or 末尾 の位置配列
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int[] SaveValueTempLastCharIndexes {
            get { return m_nSaveValueTempLastCharIndexes; }
            set {
                if (value != m_nSaveValueTempLastCharIndexes) {
                    m_nSaveValueTempLastCharIndexes = value;
                    NotifyPropertyChanged("SaveValueTempLastCharIndexes");
                }
            }
        }

        /// <summary>
        /// 保存時の システム日付(string)
        /// </summary>
        public string SaveValueDateString {
            get {
                if (m_dtSaveValueDate == null) return string.Empty;
                // "O" is the round-trip format, so the text keeps full precision and the DateTime
                // kind for DateTime.Parse to read back.
                return m_dtSaveValueDate.Value.ToString("O");
            }
            set {
                try {
                    // For null or empty text, the null assignment is followed by DateTime.Parse
                    // throwing, and the catch also yields null; any unparseable text likewise
                    // clears the date. Unlike the typed setters, this one writes the field
                    // directly and raises no change notification.
                    if (string.IsNullOrEmpty(value)) m_dtSaveValueDate = null;
                    m_dtSaveValueDate = DateTime.Parse(value);
                } catch {
                    m_dtSaveValueDate = null;
                }
            }
        }

        /// <summary>
        /// 印刷完了時の 先頭 or 末尾 の位置配列(string)
        /// </summary>
        public string SaveValueLastCharIndexesString {
            get {
                // The getter joins the array with commas, and the setter parses text back through
                // the private GetIndexes overloads.
                return GetIndexes(m_nSaveValueLastCharIndexes);
            }
            set {
                // Writing the field directly skips SaveValueLastCharIndexes, so no change
                // notification is raised. An empty array round-trips as empty text and comes back
                // as null.
                m_nSaveValueLastCharIndexes = GetIndexes(value);
            }
        }

        /// <summary>
        /// 変更確定前の 先頭 or 末尾 の位置配列(string)
        /// </summary>
        public string SaveValueTempLastCharIndexesString {
            get {
                return GetIndexes(m_nSaveValueTempLastCharIndexes);
            }
            set {
                // Same string round trip as SaveValueLastCharIndexesString, for the
                // not-yet-committed index array, and likewise raises no notification.
                m_nSaveValueTempLastCharIndexes = GetIndexes(value);
            }
        }

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // SaveValueDate is a nullable DateTime, so assigning it copies the value. The
            // reference-type members are cloned below.
            SequenceSettings oSequenceSettings = new SequenceSettings {
                SequenceType = this.SequenceType,
                IsInput = this.IsInput,
                SaveValue = this.SaveValue,
                SaveValueTemp = this.SaveValueTemp,
                SaveValueDate = this.SaveValueDate
            };

            if (this.SequenceLayoutSettings != null) {
                oSequenceSettings.SequenceLayoutSettings = this.SequenceLayoutSettings.Clone() as SequenceLayoutSettings;
            } else {
                // Setting null matters for layout and detail settings, whose fields start with new
                // instances. For printer and char settings it simply matches the field default.
                oSequenceSettings.SequenceLayoutSettings = null;
            }

            if(this.SequencePrinterSettings != null) {
                oSequenceSettings.SequencePrinterSettings = this.SequencePrinterSettings.Clone() as SequencePrinterSettings;
            } else {
                oSequenceSettings.SequencePrinterSettings = null;
            }

            if(this.SequenceCharSettings != null) {
                oSequenceSettings.SequenceCharSettings = this.SequenceCharSettings.Clone() as SequenceCharSettings;
            } else {
                oSequenceSettings.SequenceCharSettings = null;
            }

            if(this.SequenceDetailSettings != null) {
                oSequenceSettings.SequenceDetailSettings = this.SequenceDetailSettings.Clone() as SequenceDetailSettings;
            } else {
                oSequenceSettings.SequenceDetailSettings = null;
            }

            if (this.SaveValueLastCharIndexes != null) {
                // Array.Clone makes a new int array with the same elements, so later edits to
                // either array do not affect the other.
                oSequenceSettings.SaveValueLastCharIndexes = this.SaveValueLastCharIndexes.Clone() as int[];
            } else {
                oSequenceSettings.SaveValueLastCharIndexes = null;
            }

            if (this.SaveValueTempLastCharIndexes != null) {
                oSequenceSettings.SaveValueTempLastCharIndexes = this.SaveValueTempLastCharIndexes.Clone() as int[];
            } else {
                oSequenceSettings.SaveValueTempLastCharIndexes = null;
            }

            return oSequenceSettings;
        }

        /// <summary>
        /// 基底を取得
        /// </summary>
        public int GetBase() {
            // The base comes from the nested settings chosen by SequenceType. Layout also allows
            // Other, returning OtherBaseType, while Printer supports only 10, 16 and 36. Char and
            // any other type throw InvalidOperationException.
            switch (this.SequenceType) {
            case EnumSequenceType.Layout:
                switch (this.SequenceLayoutSettings.BaseType) {
                case EnumSequenceBaseType.Base10: return 10;
                case EnumSequenceBaseType.Base16: return 16;
                case EnumSequenceBaseType.Base36: return 36;
                case EnumSequenceBaseType.Other: return this.SequenceLayoutSettings.OtherBaseType;
                default:
                    throw new InvalidOperationException();
                }
            case EnumSequenceType.Printer:
                switch (this.SequencePrinterSettings.BaseType) {
                case EnumSequenceBaseType.Base10: return 10;
                case EnumSequenceBaseType.Base16: return 16;
                case EnumSequenceBaseType.Base36: return 36;
                default:
                    throw new InvalidOperationException();
                }
            default:
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 開始値(最小値)を取得
        /// </summary>
        public string GetMinValueString() {
            // Only layout sequences give a range string here: StartRange is formatted with
            // LibString.IntToN in the base from GetBase. Printer, Char and any other type throw
            // InvalidOperationException.
            switch(this.SequenceType) {
            case EnumSequenceType.Layout:
                return LibString.IntToN(this.SequenceLayoutSettings.StartRange, this.GetBase());
            case EnumSequenceType.Printer:
                throw new InvalidOperationException();
            case EnumSequenceType.Char:
                throw new InvalidOperationException();
            default:
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Same as GetMinValueString, but formats StartRangeExpansion with LibString.LongToN
        /// instead of StartRange with IntToN.
        /// </summary>
        public string GetExpansionMinValueString() {
            switch (this.SequenceType) {
                case EnumSequenceType.Layout:
                    return LibString.LongToN(this.SequenceLayoutSettings.StartRangeExpansion, this.GetBase());
                case EnumSequenceType.Printer:
                    throw new InvalidOperationException();
                case EnumSequenceType.Char:
                    throw new InvalidOperationException();
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 終了値(最大値)を取得
        /// </summary>
        public string GetMaxValueString() {
            // Mirror of GetMinValueString for the end of the range, formatting EndRange in the
            // base from GetBase.
            switch(this.SequenceType) {
            case EnumSequenceType.Layout:
                return LibString.IntToN(this.SequenceLayoutSettings.EndRange, this.GetBase());
            case EnumSequenceType.Printer:
                throw new InvalidOperationException();
            case EnumSequenceType.Char:
                throw new InvalidOperationException();
            default:
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Mirror of GetExpansionMinValueString, formatting EndRangeExpansion with
        /// LibString.LongToN. Non-layout types throw.
        /// </summary>
        public string GetExpansionMaxValueString() {
            switch (this.SequenceType) {
                case EnumSequenceType.Layout:
                    return LibString.LongToN(this.SequenceLayoutSettings.EndRangeExpansion, this.GetBase());
                case EnumSequenceType.Printer:
                    throw new InvalidOperationException();
                case EnumSequenceType.Char:
                    throw new InvalidOperationException();
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Joins the indexes with commas; for example, {3, 7} gives "3,7". Null or empty input
        /// gives an empty string.
        /// </summary>
        private static string GetIndexes(int[] nIndexes) {
            try {
                string strIndexes = string.Empty;
                if (nIndexes == null || nIndexes.Length == 0) return strIndexes;

                for (int i = 0; i < nIndexes.Length; i++) {
                    // Every number's text is non-empty, so the separator is skipped only before
                    // the first element.
                    if (!string.IsNullOrEmpty(strIndexes)) {
                        strIndexes += ",";
                    }
                    strIndexes += nIndexes[i].ToString();
                }
                return strIndexes;
            } catch {
                return string.Empty;
            }
        }
        /// <summary>
        /// Splits on commas and parses each piece with int.Parse, so "3,7" gives {3, 7}. Empty text
        /// gives null, and a piece that fails to parse, such as the empty piece in "3,,7", makes
        /// the whole result null.
        /// </summary>
        private static int[] GetIndexes(string sIndexes) {
            try {
                int[] nIndexes = null;
                if (string.IsNullOrEmpty(sIndexes)) return nIndexes;
                string[] sIndexesWk = sIndexes.Split(',');
                nIndexes = new int[sIndexesWk.Length];

                for (int i = 0; i < sIndexesWk.Length; i++) {
                    nIndexes[i] = int.Parse(sIndexesWk[i]);
                }
                return nIndexes;
            } catch {
                return null;
            }
        }

    }

    /// <summary>
    /// 時間情報
    /// </summary>
    [Serializable]
    public class DateTimeSettings : MLDataBase {

        private bool m_bIsInput;
        /// <summary>
        /// Format settings, referenced variable, pass-time settings and increase variable all start
        /// as new instances, so Clone's null branches only matter after a setter assigns null.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.DateTimeFormatSettings m_oDateTimeFormatSettings = new TELRIVIA.MLV5.Common.Input.Data.DateTimeFormatSettings();
        private EnumDateTimeType m_eDateTimeType;
        private VariableNumber m_oReferencedVariable = new VariableNumber();
        private PassTimeSettings m_oPassTimeSettings = new PassTimeSettings();
        private VariableNumber m_oIncreaseVariable = new VariableNumber();
        private EnumCharType m_eCharType;
        /// <summary>
        /// False by default. It is XmlIgnore'd, and Clone does not copy it, so a clone starts with
        /// false.
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver7 = false;

        /// <summary>
        /// 外部入力の利用有無を取得、または設定します。
        /// </summary>
        public bool IsInput {
            get { return m_bIsInput; }
            set {
                if(value != m_bIsInput) {
                    m_bIsInput = value;
                    NotifyPropertyChanged("IsInput");
                }
            }
        }

        /// <summary>
        /// 整形情報設定を取得、または設定します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.DateTimeFormatSettings DateTimeFormatSettings {
            get {
                return m_oDateTimeFormatSettings;
            }
            set {
                if (value != m_oDateTimeFormatSettings) {
                    m_oDateTimeFormatSettings = value;
                    NotifyPropertyChanged("DateTimeFormatSettings");
                }
            }
        }

        /// <summary>
        /// 時間選択の種別を取得、または設定します。
        /// </summary>
        public EnumDateTimeType DateTimeType {
            get {
                return m_eDateTimeType;
            }
            set {
                if(value != m_eDateTimeType) {
                    m_eDateTimeType = value;
                    NotifyPropertyChanged("DateTimeType");
                }
            }
        }

        /// <summary>
        /// 参照変数を取得、または設定します。
        /// </summary>
        public VariableNumber ReferencedVariable {
            get {
                return m_oReferencedVariable;
            }
            set {
                if (value != m_oReferencedVariable) {
                    m_oReferencedVariable = value;
                    NotifyPropertyChanged("ReferencedVariable");
                }
            }
        }

        // ML-5NXでは未使用のためXmlにシリアライズしない
        public bool ShouldSerializeReferencedVariable() {
            // XmlSerializer calls this to decide whether to write ReferencedVariable. It returns
            // true when no MLFile is loaded and the ignore flag is false, or when a loaded MLFile
            // is at least version 7 in the MLV6 format. With a file loaded, the flag has no
            // effect.
            return ((m_bIsIgnoreSerializationMLV6Ver7 == false && TELRIVIA.MLV5.Manager.File.MLFile == null) || ((TELRIVIA.MLV5.Manager.File.MLFile != null && TELRIVIA.MLV5.Manager.File.IsMLFileVersionAtLeast(7, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6) == true)));
        }
        
        /// <summary>
        /// 経過時間情報（整形情報設定の配下項目）を取得、または設定します。
        /// </summary>
        public PassTimeSettings PassTimeSettings {
            get {
                return m_oPassTimeSettings;
            }
            set {
                if(value != m_oPassTimeSettings) {
                    m_oPassTimeSettings = value;
                    NotifyPropertyChanged("PassTimeSettings");
                }
            }
        }


        /// <summary>
        /// ML-5NXの仕様では本プロパティを使わない。
        /// しかし、シリアライズ先へのML-6汎用プロトコルで定義されている
        /// </summary>
        public VariableNumber IncreaseVariable {
            // Only stored and cloned in this class. Unlike ReferencedVariable it has no
            // ShouldSerialize method here, so nothing in this class suppresses its serialization.
            get {
                return m_oIncreaseVariable;
            }
            set {
                if(value != m_oIncreaseVariable) {
                    m_oIncreaseVariable = value;
                    NotifyPropertyChanged("IncreaseVariable");
                }
            }
        }

        /// <summary>
        /// 半角全角区分を取得、または設定します。
        /// </summary>
        public EnumCharType CharType {
            get {
                return m_eCharType;
            }
            set {
                if (value != m_eCharType) {
                    m_eCharType = value;
                    NotifyPropertyChanged("CharType");
                }
            }
        }

        /// <summary>
        /// ML-5NXではXmlにIncreaseVariableをシリアライズしない
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsIgnoreSerializationMLV6Ver7 {
            // Within this class, the flag is read only by ShouldSerializeReferencedVariable, and
            // there it matters only while no MLFile is loaded.
            get {
                return m_bIsIgnoreSerializationMLV6Ver7;
            }
            set {
                if (value != m_bIsIgnoreSerializationMLV6Ver7) {
                    m_bIsIgnoreSerializationMLV6Ver7 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver7");
                }
            }
        }

        /// <summary>
        /// 値をコピーしたインスタンスを作成します。
        /// </summary>
        public override object Clone() {
            // Enum and bool members are copied by value, and the four nested objects are cloned
            // below. IsIgnoreSerializationMLV6Ver7 is not copied.
            DateTimeSettings oDateTimeSettings = new DateTimeSettings {
                CharType = this.CharType,
                DateTimeType = this.DateTimeType,
                IsInput = this.IsInput
            };

            if (this.DateTimeFormatSettings != null) {
                oDateTimeSettings.DateTimeFormatSettings = this.DateTimeFormatSettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.DateTimeFormatSettings;
            } else {
                oDateTimeSettings.DateTimeFormatSettings = null;
            }
            if (this.ReferencedVariable != null) {
                oDateTimeSettings.ReferencedVariable = this.ReferencedVariable.Clone() as VariableNumber;
            } else {
                oDateTimeSettings.ReferencedVariable = null;
            }

            if (this.PassTimeSettings != null) {
                oDateTimeSettings.PassTimeSettings = this.PassTimeSettings.Clone() as PassTimeSettings;
            } else {
                oDateTimeSettings.PassTimeSettings = null;
            }

            if (this.IncreaseVariable != null) {
                oDateTimeSettings.IncreaseVariable = this.IncreaseVariable.Clone() as VariableNumber;
            } else {
                oDateTimeSettings.IncreaseVariable = null;
            }

            return oDateTimeSettings;
        }

    }

}
