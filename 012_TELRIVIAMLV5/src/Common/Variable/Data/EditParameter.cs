/*
 * Holds the serializable settings that describe how an input value is edited: variable references,
 * check-code and rounding ranges, pass-time date shifts, and character removal, addition and
 * replacement, with EditParameter grouping the text-edit settings. Each setter stores the new
 * value and raises NotifyPropertyChanged with the property name, but only when the value differs.
 * Clone methods build a new object, copy scalar members through the setters, and deep-copy nested
 * settings by calling their own Clone, keeping null where the source holds null. PassTimeSettings
 * also shifts a DateTime or a DayOfWeek by fixed amounts or by counts parsed from caller-supplied
 * strings, then applies ordinal-day and end-of-month adjustments. Its ShouldSerialize methods
 * consult Manager.File so the XML serializer writes three newer members only in the cases they
 * allow.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input.Data;
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 変数型
    /// </summary>
    [Serializable]
    public class VariableNumber : MLDataBase
    {
        /// <summary>
        /// 変数番号
        /// </summary>
        private int m_nNumber = 0;
        /// <summary>
        /// 変数番号
        /// </summary>
        public int Number
        {
            get { return this.m_nNumber; }
            set {
                // The notification fires only on a real change, so assigning the current value
                // again (for example Number = 5 while it is already 5) leaves listeners untouched;
                // every setter in this file follows the same pattern.
                if (value != this.m_nNumber)
                {
                    this.m_nNumber = value;
                    this.NotifyPropertyChanged("Number");
                }
            }
        }
        /// <summary>
        /// 複数個選択子番号
        /// </summary>
        private int m_nChild = 0;
        /// <summary>
        /// 複数個選択子番号
        /// </summary>
        public int Child
        {
            // Child starts at 0 and is compared by Equals and copied by Clone, but IsValid does
            // not look at it, so a reference with Number 0 stays invalid whatever Child holds.
            get { return this.m_nChild; }
            set {
                if (value != this.m_nChild)
                {
                    this.m_nChild = value;
                    this.NotifyPropertyChanged("Child");
                }
            }
        }

        /// <summary>
        /// 有効かどうか
        /// </summary>
        [XmlIgnore]
        public bool IsValid
        {
            get
            {
                // Validity rests on Number alone: Number 0 with Child 3 gives false, while Number
                // 5 with Child 0 gives true; ValidateAdditionalDay relies on this to reject an
                // unset day variable.
                if(this.m_nNumber == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The copy starts from the defaults of 0 and receives both values through the setters,
            // so the new object shares no state with this one.
            VariableNumber ret = new VariableNumber();
            ret.Child = this.Child;
            ret.Number = this.Number;
            return ret;
        }

        /// <summary>
        /// 同値確認
        /// </summary>
        /// <param name="oObj">比較対象</param>
        /// <returns>同値であればTrue</returns>
        public override bool Equals(object oObj)
        {
            // The as cast yields null both for a null argument and for an object of any other
            // type, so either case returns false before any field is compared.
            VariableNumber target = oObj as VariableNumber;
            if(target == null)
            {
                return false;
            }
            // Both fields must match: Number 4 with Child 1 differs from Number 4 with Child 2.
            if(this.Number == target.Number && this.Child == target.Child)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ハッシュ値
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// チェックコード定義
    /// </summary>
    [Serializable]
    public class PriceCheckCodeSettings : MLDataBase
    {
        /// <summary>
        /// 入力データ
        /// </summary>
        private VariableNumber m_oVariableNumber = new VariableNumber();
        /// <summary>
        /// 入力データ
        /// </summary>
        public VariableNumber VariableNumber
        {
            // The default is a fresh VariableNumber with Number 0, so IsValid is false until a
            // number is assigned.
            get { return this.m_oVariableNumber; }
            set
            {
                // The setter accepts null; Clone carries a null here over to the copy instead of
                // the constructor's default instance.
                if (value != this.m_oVariableNumber)
                {
                    this.m_oVariableNumber = value;
                    this.NotifyPropertyChanged("VariableNumber");
                }
            }
        }
        /// <summary>
        /// 開始位置
        /// </summary>
        private int m_nStartPos = 1;
        /// <summary>
        /// 開始位置
        /// </summary>
        public int StartPos
        {
            // Both positions start at 1; the setters take any int, and this class itself does not
            // compare StartPos with EndPos.
            get { return this.m_nStartPos; }
            set
            {
                if (value != this.m_nStartPos)
                {
                    this.m_nStartPos = value;
                    this.NotifyPropertyChanged("StartPos");
                }
            }
        }
        /// <summary>
        /// 終了位置
        /// </summary>
        private int m_nEndPos = 1;
        /// <summary>
        /// 終了位置
        /// </summary>
        public int EndPos
        {
            get { return this.m_nEndPos; }
            set
            {
                if (value != this.m_nEndPos)
                {
                    this.m_nEndPos = value;
                    this.NotifyPropertyChanged("EndPos");
                }
            }
        }
        /// <summary>
        /// チェックコードエラー判定文字
        /// </summary>
        private string m_sErrorChar = string.Empty;
        /// <summary>
        /// チェックコードエラー判定文字
        /// </summary>
        public string ErrorChar
        {
            // Starts as an empty string; because string inequality compares contents, assigning an
            // equal string raises no notification, and null is accepted as a distinct value.
            get { return this.m_sErrorChar; }
            set
            {
                if (value != this.m_sErrorChar)
                {
                    this.m_sErrorChar = value;
                    this.NotifyPropertyChanged("ErrorChar");
                }
            }
        }
        /// <summary>
        /// 入力値改定後計算用フラグ
        /// </summary>
        private bool m_bIsAfterEditTax = false;
        /// <summary>
        /// 入力値改定後計算用フラグ
        /// </summary>
        public bool IsAfterEditTax
        {
            // Defaults to false and is copied as-is by Clone; nothing in this class reads it.
            get { return this.m_bIsAfterEditTax; }
            set
            {
                if (value != this.m_bIsAfterEditTax)
                {
                    this.m_bIsAfterEditTax = value;
                    this.NotifyPropertyChanged("IsAfterEditTax");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Scalars are copied first through the setters; their order does not matter because no
            // setter depends on another member.
            PriceCheckCodeSettings ret = new PriceCheckCodeSettings();
            ret.EndPos = this.EndPos;
            ret.ErrorChar = this.ErrorChar;
            ret.IsAfterEditTax = this.IsAfterEditTax;
            ret.StartPos = this.StartPos;
            // The nested reference is cloned rather than shared, so later edits to the copy's
            // VariableNumber leave the source untouched; a null source replaces the default
            // instance the constructor made with null.
            if (this.VariableNumber != null)
            {
                ret.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableNumber = null;
            }
            
            return ret;
        }
    }

    /// <summary>
    /// 指数部抽出
    /// </summary>
    [Serializable]
    public class PriceRoundSettings : MLDataBase
    {
        /// <summary>
        /// 端数処理桁数
        /// </summary>
        private int m_nLength = 1;
        /// <summary>
        /// 端数処理桁数
        /// </summary>
        public int Length
        {
            // Starts at 1; the setter accepts any int, including zero or negative values.
            get { return this.m_nLength; }
            set
            {
                if (value != this.m_nLength)
                {
                    this.m_nLength = value;
                    this.NotifyPropertyChanged("Length");
                }
            }
        }

        /// <summary>
        /// 指数部抽出判定順序
        /// </summary>
        private bool m_bIsReverse = false;
        /// <summary>
        /// 指数部抽出判定順序
        /// </summary>
        public bool IsReverse
        {
            // Defaults to false; Clone copies it unchanged.
            get { return this.m_bIsReverse; }
            set
            {
                if (value != this.m_bIsReverse)
                {
                    this.m_bIsReverse = value;
                    this.NotifyPropertyChanged("IsReverse");
                }
            }
        }

        /// <summary>
        /// 指数部抽出位置
        /// </summary>
        private EnumExponentPos m_eExponentPos;
        /// <summary>
        /// 指数部抽出位置
        /// </summary>
        public EnumExponentPos ExponentPos
        {
            // With no initializer the backing field starts at the enum value 0, and that is the
            // value a newly created object reports.
            get { return this.m_eExponentPos; }
            set
            {
                if (value != this.m_eExponentPos)
                {
                    this.m_eExponentPos = value;
                    this.NotifyPropertyChanged("ExponentPos");
                }
            }
        }

        /// <summary>
        /// 端数処理方法
        /// </summary>
        private EnumRoundType m_eRoundType;
        /// <summary>
        /// 端数処理方法
        /// </summary>
        public EnumRoundType RoundType
        {
            // Like ExponentPos, the backing field begins at the enum value 0.
            get { return this.m_eRoundType; }
            set
            {
                if (value != this.m_eRoundType)
                {
                    this.m_eRoundType = value;
                    this.NotifyPropertyChanged("RoundType");
                }
            }
        }

        /// <summary>
        /// 端数処理データ
        /// </summary>
        private VariableNumber m_oVariableNumber = new VariableNumber();
        /// <summary>
        /// 端数処理データ
        /// </summary>
        public VariableNumber VariableNumber
        {
            // Starts as an unset VariableNumber (Number 0); the setter also accepts null.
            get { return this.m_oVariableNumber; }
            set
            {
                if (value != this.m_oVariableNumber)
                {
                    this.m_oVariableNumber = value;
                    this.NotifyPropertyChanged("VariableNumber");
                }
            }
        }
        /// <summary>
        /// 開始位置
        /// </summary>
        private int m_nStartPos = 1;
        /// <summary>
        /// 開始位置
        /// </summary>
        public int StartPos
        {
            // The StartPos, EndPos, ErrorChar and IsAfterEditTax members mirror
            // PriceCheckCodeSettings, with the same defaults of 1, 1, empty string and false.
            get { return this.m_nStartPos; }
            set
            {
                if (value != this.m_nStartPos)
                {
                    this.m_nStartPos = value;
                    this.NotifyPropertyChanged("StartPos");
                }
            }
        }
        /// <summary>
        /// 終了位置
        /// </summary>
        private int m_nEndPos = 1;
        /// <summary>
        /// 終了位置
        /// </summary>
        public int EndPos
        {
            get { return this.m_nEndPos; }
            set
            {
                if (value != this.m_nEndPos)
                {
                    this.m_nEndPos = value;
                    this.NotifyPropertyChanged("EndPos");
                }
            }
        }
        /// <summary>
        /// エラー判定文字
        /// </summary>
        private string m_sErrorChar = string.Empty;
        /// <summary>
        /// エラー判定文字
        /// </summary>
        public string ErrorChar
        {
            get { return this.m_sErrorChar; }
            set
            {
                if (value != this.m_sErrorChar)
                {
                    this.m_sErrorChar = value;
                    this.NotifyPropertyChanged("ErrorChar");
                }
            }
        }
        /// <summary>
        /// 入力値改定後計算用フラグ
        /// </summary>
        private bool m_bIsAfterEditTax = false;
        /// <summary>
        /// 入力値改定後計算用フラグ
        /// </summary>
        public bool IsAfterEditTax
        {
            get { return this.m_bIsAfterEditTax; }
            set
            {
                if (value != this.m_bIsAfterEditTax)
                {
                    this.m_bIsAfterEditTax = value;
                    this.NotifyPropertyChanged("IsAfterEditTax");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // All eight scalar members are copied before the nested reference; enum values are
            // copied by value.
            PriceRoundSettings ret = new PriceRoundSettings();
            ret.EndPos = this.EndPos;
            ret.ErrorChar = this.ErrorChar;
            ret.ExponentPos = this.ExponentPos;
            ret.IsAfterEditTax = this.IsAfterEditTax;
            ret.IsReverse = this.IsReverse;
            ret.Length = this.Length;
            ret.RoundType = this.RoundType;
            ret.StartPos = this.StartPos;
            // Same deep-copy rule as in PriceCheckCodeSettings: a fresh clone of the nested
            // reference, or null when the source holds null.
            if (this.VariableNumber != null)
            {
                ret.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableNumber = null;
            }

            return ret;
        }
    }

    /// <summary>
	/// 通過時間データ定義
    /// </summary>
    [Serializable]
    public class PassTimeSettings : MLDataBase
    {
        /// <summary>
		/// 通過時間表示に使用するかどうか
        /// </summary>
        private bool m_bIsPassTime = false;
        /// <summary>
		/// 通過時間表示に使用するかどうか
        /// </summary>
        public bool IsPassTime
        {
            // When false, AddPassTimeToDateTime and AddPassTimeToWeek return their input unchanged
            // and ValidateAdditionalDay reports true.
            get { return this.m_bIsPassTime; }
            set
            {
                if (value != this.m_bIsPassTime)
                {
                    this.m_bIsPassTime = value;
                    this.NotifyPropertyChanged("IsPassTime");
                }
            }
        }
        /// <summary>
		/// 通過時間の設定方法
        /// </summary>
        private EnumPassTimeType m_eType = EnumPassTimeType.Fixed;
        /// <summary>
		/// 通過時間の設定方法
        /// </summary>
        public EnumPassTimeType Type
        {
            // Defaults to Fixed; any value other than Fixed makes the Add methods parse counts
            // from their string arguments instead of reading Year through Minute.
            get { return this.m_eType; }
            set
            {
                if (value != this.m_eType)
                {
                    this.m_eType = value;
                    this.NotifyPropertyChanged("Type");
                }
            }
        }
        /// <summary>
        /// 通過時間の設定方向
        /// </summary>
        private EnumPastOrFuture m_ePastOrFuture = EnumPastOrFuture.Future;
        /// <summary>
        /// 通過時間の設定方向
        /// </summary>
        public EnumPastOrFuture PastOrFuture
        {
            // Defaults to Future and only affects the Fixed branch: Future multiplies each amount
            // by 1, anything else by -1.
            get { return this.m_ePastOrFuture; }
            set
            {
                if (value != this.m_ePastOrFuture)
                {
                    this.m_ePastOrFuture = value;
                    this.NotifyPropertyChanged("PastOrFuture");
                }
            }
        }
        /// <summary>
        /// 設定（年）
        /// </summary>
        private int m_nYear = 0;
        /// <summary>
        /// 設定（年）
        /// </summary>
        public int Year
        {
            // Year, Month, Day, Hour and Minute all start at 0 and hold unsigned-looking amounts
            // whose sign comes from PastOrFuture; a negative value stored here is flipped once
            // more by that sign.
            get { return this.m_nYear; }
            set
            {
                if (value != this.m_nYear)
                {
                    this.m_nYear = value;
                    this.NotifyPropertyChanged("Year");
                }
            }
        }
        /// <summary>
        /// 設定（月）
        /// </summary>
        private int m_nMonth = 0;
        /// <summary>
        /// 設定（月）
        /// </summary>
        public int Month
        {
            get { return this.m_nMonth; }
            set
            {
                if (value != this.m_nMonth)
                {
                    this.m_nMonth = value;
                    this.NotifyPropertyChanged("Month");
                }
            }
        }
        /// <summary>
        /// 設定（日）
        /// </summary>
        private int m_nDay = 0;
        /// <summary>
        /// 設定（日）
        /// </summary>
        public int Day
        {
            get { return this.m_nDay; }
            set
            {
                if (value != this.m_nDay)
                {
                    this.m_nDay = value;
                    this.NotifyPropertyChanged("Day");
                }
            }
        }
        /// <summary>
        /// 設定（時）
        /// </summary>
        private int m_nHour = 0;
        /// <summary>
        /// 設定（時）
        /// </summary>
        public int Hour
        {
            get { return this.m_nHour; }
            set
            {
                if (value != this.m_nHour)
                {
                    this.m_nHour = value;
                    this.NotifyPropertyChanged("Hour");
                }
            }
        }
        /// <summary>
        /// 設定（分）
        /// </summary>
        private int m_nMinute = 0;
        /// <summary>
        /// 設定（分）
        /// </summary>
        public int Minute
        {
            get { return this.m_nMinute; }
            set
            {
                if (value != this.m_nMinute)
                {
                    this.m_nMinute = value;
                    this.NotifyPropertyChanged("Minute");
                }
            }
        }
        /// <summary>
        /// 設定（可変、古い形式）
        /// </summary>
        private VariableNumber m_oVariable = new VariableNumber();
        /// <summary>
        /// 設定（可変、古い形式）
        /// </summary>
        public VariableNumber Variable
        {
            // Variable and each of the five per-unit references start as fresh VariableNumber
            // instances with Number 0; the setters also accept null.
            get { return this.m_oVariable; }
            set
            {
                if (value != this.m_oVariable)
                {
                    this.m_oVariable = value;
                    this.NotifyPropertyChanged("Variable");
                }
            }
        }
        /// <summary>
        /// 設定（可変、年）
        /// </summary>
        private VariableNumber m_oVariableYear = new VariableNumber();
        /// <summary>
        /// 設定（可変、年）
        /// </summary>
        public VariableNumber VariableYear
        {
            get { return this.m_oVariableYear; }
            set
            {
                if (value != this.m_oVariableYear)
                {
                    this.m_oVariableYear = value;
                    this.NotifyPropertyChanged("VariableYear");
                }
            }
        }
        /// <summary>
        /// 設定（可変、月）
        /// </summary>
        private VariableNumber m_oVariableMonth = new VariableNumber();
        /// <summary>
        /// 設定（可変、月）
        /// </summary>
        public VariableNumber VariableMonth
        {
            get { return this.m_oVariableMonth; }
            set
            {
                if (value != this.m_oVariableMonth)
                {
                    this.m_oVariableMonth = value;
                    this.NotifyPropertyChanged("VariableMonth");
                }
            }
        }
        /// <summary>
        /// 設定（可変、日）
        /// </summary>
        private VariableNumber m_oVariableDay = new VariableNumber();
        /// <summary>
        /// 設定（可変、日）
        /// </summary>
        public VariableNumber VariableDay
        {
            // ValidateAdditionalDay requires this reference to be non-null and valid when Type is
            // Variable and the ordinal-day option is on.
            get { return this.m_oVariableDay; }
            set
            {
                if (value != this.m_oVariableDay)
                {
                    this.m_oVariableDay = value;
                    this.NotifyPropertyChanged("VariableDay");
                }
            }
        }
        /// <summary>
        /// 設定（可変、時）
        /// </summary>
        private VariableNumber m_oVariableHour = new VariableNumber();
        /// <summary>
        /// 設定（可変、時）
        /// </summary>
        public VariableNumber VariableHour
        {
            get { return this.m_oVariableHour; }
            set
            {
                if (value != this.m_oVariableHour)
                {
                    this.m_oVariableHour = value;
                    this.NotifyPropertyChanged("VariableHour");
                }
            }
        }
        /// <summary>
        /// 設定（可変、分）
        /// </summary>
        private VariableNumber m_oVariableMin = new VariableNumber();
        /// <summary>
        /// 設定（可変、分）
        /// </summary>
        public VariableNumber VariableMin
        {
            get { return this.m_oVariableMin; }
            set
            {
                if (value != this.m_oVariableMin)
                {
                    this.m_oVariableMin = value;
                    this.NotifyPropertyChanged("VariableMin");
                }
            }
        }

        /// <summary>
        /// 加算位置
        /// </summary>
        private EnumAddPosition m_eAddPosition;
        /// <summary>
        /// 加算位置
        /// </summary>
        public EnumAddPosition AddPosition
        {
            // No initializer, so it starts at the enum value 0; Clone copies it.
            get { return this.m_eAddPosition; }
            set
            {
                if (value != this.m_eAddPosition)
                {
                    this.m_eAddPosition = value;
                    this.NotifyPropertyChanged("AddPosition");
                }
            }
        }
        /// <summary>
        /// 日数序数扱いフラグ
        /// </summary>
        private bool m_bIsAdditionalDayAsOrdinal = false;
        /// <summary>
        /// 日数序数扱いフラグ
        /// </summary>
        public bool IsAdditionalDayAsOrdinal
        {
            // When true, only the day count is applied and it is first moved one step toward zero,
            // so a count of 1 leaves the date unchanged and a count of 0 is rejected.
            get { return this.m_bIsAdditionalDayAsOrdinal; }
            set
            {
                if (value != this.m_bIsAdditionalDayAsOrdinal)
                {
                    this.m_bIsAdditionalDayAsOrdinal = value;
                    this.NotifyPropertyChanged("IsAdditionalDayAsOrdinal");
                }
            }
        }

        /// <summary>
        /// IsAdditionalDayAsOrdinal属性のシリアライズ制御
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeIsAdditionalDayAsOrdinal()
        {
            // The XML serializer calls this to decide whether to write IsAdditionalDayAsOrdinal.
            // With no file loaded it writes the member unless IsIgnoreSerializationMLV6Ver7 is
            // set; with a file loaded the flag is ignored and the member is written only when
            // IsMLFileVersionAtLeast(7, MLV6) is true. So a loaded file below that version drops
            // the member, and so does the flag being set while no file is loaded.
            if (this.m_bIsIgnoreSerializationMLV6Ver7 == false
                && Manager.File.MLFile == null)
            {
                return true;
            }
            else if (Manager.File.MLFile != null
                && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 月末指定フラグ
        /// </summary>
        private bool m_bIsEndOfMonth = false;
        /// <summary>
        /// 月末指定フラグ
        /// </summary>
        public bool IsEndOfMonth
        {
            // When true, AddPassTimeToDateTime moves the shifted result to a month end after all
            // other additions, using TargetEndOfMonth to pick which month.
            get { return this.m_bIsEndOfMonth; }
            set
            {
                if (value != this.m_bIsEndOfMonth)
                {
                    this.m_bIsEndOfMonth = value;
                    this.NotifyPropertyChanged("IsEndOfMonth");
                }
            }
        }

        /// <summary>
        /// IsEndOfMonth属性のシリアライズ制御
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeIsEndOfMonth()
        {
            // Same decision as for IsAdditionalDayAsOrdinal: write when no file is loaded and the
            // ignore flag is off, or when the loaded file passes the version check, and skip
            // otherwise.
            if (this.m_bIsIgnoreSerializationMLV6Ver7 == false
                && Manager.File.MLFile == null)
            {
                return true;
            }
            else if (Manager.File.MLFile != null
                && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 月末指定の対象月
        /// </summary>
        private EnumTargetEndOfMonth m_eTargetEndOfMonth = EnumTargetEndOfMonth.PreviousMonth;
        /// <summary>
        /// 月末指定の対象月
        /// </summary>
        public EnumTargetEndOfMonth TargetEndOfMonth
        {
            // Defaults to PreviousMonth; EndOfMonthExecute treats any value other than
            // CurrentMonth the same way as PreviousMonth.
            get { return this.m_eTargetEndOfMonth; }
            set
            {
                if (value != this.m_eTargetEndOfMonth)
                {
                    this.m_eTargetEndOfMonth = value;
                    this.NotifyPropertyChanged("TargetEndOfMonth");
                }
            }
        }

        /// <summary>
        /// TargetEndOfMonth属性のシリアライズ制御
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeTargetEndOfMonth()
        {
            // Same decision as for the other two ShouldSerialize methods, so all three members are
            // written or skipped together.
            if (this.m_bIsIgnoreSerializationMLV6Ver7 == false
                && Manager.File.MLFile == null)
            {
                return true;
            }
            else if (Manager.File.MLFile != null
                && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6))
            {
                return true;
            }
            return false;
        }

        /// <summary>
		/// 年に加算できるかどうか
        /// </summary>
        private bool m_bCanYear = false;
        /// <summary>
		/// 年に加算できるかどうか
        /// </summary>
        [XmlIgnore]
        public bool CanYear
        {
            // The five Can flags are marked XmlIgnore, so they never appear in the serialized form
            // and revert to false on load; InitCanDataTime sets them all at once.
            get { return this.m_bCanYear; }
            set
            {
                if (value != this.m_bCanYear)
                {
                    this.m_bCanYear = value;
                    this.NotifyPropertyChanged("CanYear");
                }
            }
        }
        /// <summary>
		/// 月に加算できるかどうか
        /// </summary>
        private bool m_bCanMonth = false;
        /// <summary>
		/// 月に加算できるかどうか
        /// </summary>
        [XmlIgnore]
        public bool CanMonth
        {
            get { return this.m_bCanMonth; }
            set
            {
                if (value != this.m_bCanMonth)
                {
                    this.m_bCanMonth = value;
                    this.NotifyPropertyChanged("CanMonth");
                }
            }
        }
        /// <summary>
		/// 日に加算できるかどうか
        /// </summary>
        private bool m_bCanDay = false;
        /// <summary>
		/// 日に加算できるかどうか
        /// </summary>
        [XmlIgnore]
        public bool CanDay
        {
            get { return this.m_bCanDay; }
            set
            {
                if (value != this.m_bCanDay)
                {
                    this.m_bCanDay = value;
                    this.NotifyPropertyChanged("CanDay");
                }
            }
        }
        /// <summary>
		/// 時に加算できるかどうか
        /// </summary>
        private bool m_bCanHour = false;
        /// <summary>
		/// 時に加算できるかどうか
        /// </summary>
        [XmlIgnore]
        public bool CanHour
        {
            get { return this.m_bCanHour; }
            set
            {
                if (value != this.m_bCanHour)
                {
                    this.m_bCanHour = value;
                    this.NotifyPropertyChanged("CanHour");
                }
            }
        }
        /// <summary>
		/// 分に加算できるかどうか
        /// </summary>
        private bool m_bCanMinute = false;
        /// <summary>
		/// 分に加算できるかどうか
        /// </summary>
        [XmlIgnore]
        public bool CanMinute
        {
            get { return this.m_bCanMinute; }
            set
            {
                if (value != this.m_bCanMinute)
                {
                    this.m_bCanMinute = value;
                    this.NotifyPropertyChanged("CanMinute");
                }
            }
        }

        /// <summary>
        /// ML6Ver.7のシリアライズ無効化フラグ
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver7 = false;
        /// <summary>
        /// ML6Ver.7のシリアライズ無効化フラグ
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver7
        {
            // Marked XmlIgnore, so it is never saved; the ShouldSerialize methods consult it only
            // while Manager.File.MLFile is null.
            get { return this.m_bIsIgnoreSerializationMLV6Ver7; }
            set
            {
                if (value != this.m_bIsIgnoreSerializationMLV6Ver7)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver7 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver7");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Scalars and the Can flags are copied through the setters; the six VariableNumber
            // references follow, each cloned on its own.
            PassTimeSettings ret = new PassTimeSettings();
            ret.AddPosition = this.AddPosition;
            ret.Day = this.Day;
            ret.Hour = this.Hour;
            ret.IsPassTime = this.IsPassTime;
            ret.Minute = this.Minute;
            ret.Month = this.Month;
            ret.PastOrFuture = this.PastOrFuture;
            ret.Type = this.Type;
            ret.Year = this.Year;
            ret.IsAdditionalDayAsOrdinal = this.IsAdditionalDayAsOrdinal;
            ret.IsEndOfMonth = this.IsEndOfMonth;
            ret.TargetEndOfMonth = this.TargetEndOfMonth;
            ret.CanYear = this.CanYear;
            ret.CanMonth = this.CanMonth;
            ret.CanDay = this.CanDay;
            ret.CanHour = this.CanHour;
            ret.CanMinute = this.CanMinute;
            // Each reference is cloned or kept null independently, so a copy with a null
            // VariableYear can still carry a cloned VariableDay.
            if (this.Variable != null)
            {
                ret.Variable = this.Variable.Clone() as VariableNumber;
            }
            else
            {
                ret.Variable = null;
            }
			if (this.VariableYear != null)
            {
                ret.VariableYear = this.VariableYear.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableYear = null;
            }
			if (this.VariableMonth != null)
            {
                ret.VariableMonth = this.VariableMonth.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableMonth = null;
            }
			if (this.VariableDay != null)
            {
                ret.VariableDay = this.VariableDay.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableDay = null;
            }
			if (this.VariableHour != null)
            {
                ret.VariableHour = this.VariableHour.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableHour = null;
            }
			if (this.VariableMin != null)
            {
                ret.VariableMin = this.VariableMin.Clone() as VariableNumber;
            }
            else
            {
                ret.VariableMin = null;
            }

            return ret;
        }

        /// <summary>
        /// 加算可能項目初期化
        /// </summary>
        /// <param name="bCanValue">値</param>
        public void InitCanDataTime(bool bCanValue)
        {
            // The backing fields are written directly, bypassing the setters, so no
            // PropertyChanged event is raised for any of the five flags even when their values
            // change.
            this.m_bCanYear = bCanValue;
            this.m_bCanMonth = bCanValue;
            this.m_bCanDay = bCanValue;
            this.m_bCanHour = bCanValue;
            this.m_bCanMinute = bCanValue;
        }

        /// <summary>
		/// 通過時間から値を計算する
        /// </summary>
        /// <param name="dtTarget">現在値</param>
        /// <param name="sPassTimeVariableYearData">通過時間可変、年、入力データ</param>
        /// <param name="sPassTimeVariableMonthData">通過時間可変、月、入力データ</param>
        /// <param name="sPassTimeVariableDayData">通過時間可変、日、入力データ</param>
        /// <param name="sPassTimeVariableHourData">通過時間可変、時、入力データ</param>
        /// <param name="sPassTimeVariableMinData">通過時間可変、分、入力データ</param>
        /// <returns>加算した値</returns>
        public DateTime AddPassTimeToDateTime(DateTime dtTarget,
            string sPassTimeVariableYearData,
            string sPassTimeVariableMonthData,
            string sPassTimeVariableDayData,
            string sPassTimeVariableHourData,
            string sPassTimeVariableMinData)
        {
            // Rebuilding from Ticks keeps the same clock value but gives a DateTime whose Kind is
            // Unspecified, whatever Kind dtTarget had.
            DateTime dtRetVal = new DateTime(dtTarget.Ticks);
            // With pass time disabled none of the parsing or arithmetic below runs.
            if (this.IsPassTime == false)
            {
                return dtRetVal;
            }

            try
            {
                int nAddYear;
                int nAddMonth;
                int nAddDate;
                int nAddHour;
                int nAddMin;
                // Fixed amounts take their sign from PastOrFuture, so Past with Day 3 and Hour 2
                // gives -3 days and -2 hours.
                if (this.Type == EnumPassTimeType.Fixed)
                {
                    int nInt = (this.PastOrFuture == EnumPastOrFuture.Future) ? 1 : -1;
                    nAddYear = this.Year * nInt;
                    nAddMonth = this.Month * nInt;
                    nAddDate = this.Day * nInt;
                    nAddHour = this.Hour * nInt;
                    nAddMin = this.Minute * nInt;
                }
                else
                {
                    // For any non-Fixed type the five counts come from the caller's strings and
                    // PastOrFuture is not applied, so a backward shift has to arrive as a negative
                    // number in the string.
                    LibString.TryParse(sPassTimeVariableYearData, 0, out nAddYear);
                    LibString.TryParse(sPassTimeVariableMonthData, 0, out nAddMonth);
                    LibString.TryParse(sPassTimeVariableDayData, 0, out nAddDate);
                    LibString.TryParse(sPassTimeVariableHourData, 0, out nAddHour);
                    LibString.TryParse(sPassTimeVariableMinData, 0, out nAddMin);
                }
                // In ordinal mode only the day count is used; the year, month, hour and minute
                // counts computed above are ignored.
                if (this.IsAdditionalDayAsOrdinal == true)
                {
                    // A count of 3 becomes 2 and -3 becomes -2; a count of 0 makes
                    // AdditionalDayAsOrdinalExecute throw DateTimeEditException, which
                    // ValidateAdditionalDay lets callers detect beforehand.
                    nAddDate = this.AdditionalDayAsOrdinalExecute(nAddDate);
                    dtRetVal = dtRetVal.AddDays(nAddDate);
                }
                else
                {
                    // Units are added from largest to smallest, and the order changes results near
                    // month ends: from the 30th of a 31-day month followed by a 28-day month,
                    // adding one month clips to the 28th and one day then gives the 1st, whereas
                    // adding the day first would land on the 28th.
                    dtRetVal = dtRetVal.AddYears(nAddYear);
                    dtRetVal = dtRetVal.AddMonths(nAddMonth);
                    dtRetVal = dtRetVal.AddDays(nAddDate);
                    dtRetVal = dtRetVal.AddHours(nAddHour);
                    dtRetVal = dtRetVal.AddMinutes(nAddMin);
                }
                // The month-end adjustment runs on the already shifted value, so the month it
                // targets is taken from the result, not from dtTarget.
                if (this.IsEndOfMonth == true)
                {
                    dtRetVal = this.EndOfMonthExecute(dtRetVal);
                }
            }
            catch(ArgumentOutOfRangeException ex)
            {
                // DateTime arithmetic raises ArgumentOutOfRangeException when a result would fall
                // outside the representable range; it is wrapped with the original exception
                // attached, while other exception types pass through unchanged.
                throw new DateTimeEditOutOfRangeException(ex);
            }
            
            return dtRetVal;
        }

        /// <summary>
		/// 通過時間から値を計算する（曜日式）
        /// </summary>
        /// <param name="eTarget">現在値</param>
        /// <param name="sPassTimeVariableYearData">通過時間可変、年、入力データ</param>
        /// <param name="sPassTimeVariableMonthData">通過時間可変、月、入力データ</param>
        /// <param name="sPassTimeVariableDayData">通過時間可変、日、入力データ</param>
        /// <param name="sPassTimeVariableHourData">通過時間可変、時、入力データ</param>
        /// <param name="sPassTimeVariableMinData">通過時間可変、分、入力データ</param>
        /// <returns>加算した値</returns>
        public DayOfWeek AddPassTimeToWeek(DayOfWeek eTarget,
            string sPassTimeVariableYearData,
            string sPassTimeVariableMonthData,
            string sPassTimeVariableDayData,
            string sPassTimeVariableHourData,
            string sPassTimeVariableMinData)
        {
            // Disabled pass time returns the weekday as given, without reading any of the strings.
            if (this.IsPassTime == false)
            {
                return eTarget;
            }

            int nAddDay;
            if (this.Type == EnumPassTimeType.Fixed)
            {
                // Day is given the same past or future sign that AddPassTimeToDateTime
                // applies. Only the day part matters for a weekday, so year, month, hour and
                // minute are not read.
                nAddDay = (this.PastOrFuture == EnumPastOrFuture.Future) ? this.Day : -this.Day;
            }
            else
            {
                // For any non-Fixed type only the day string is parsed; the other four strings are
                // accepted for symmetry with AddPassTimeToDateTime but are not read.
                LibString.TryParse(sPassTimeVariableDayData, 0, out nAddDay);
            }
            // The same one-step-toward-zero adjustment as for dates, and a count of 0 throws
            // DateTimeEditException here as well, uncaught by this method.
            if (this.IsAdditionalDayAsOrdinal == true)
            {
                nAddDay = this.AdditionalDayAsOrdinalExecute(nAddDay);
            }

            // The % binds before +, so only the remainder of the day count is added; in C# the
            // remainder keeps the dividend's sign and lies in -6 to 6, so for a defined weekday
            // the sum lies in -6 to 12. Monday (1) with -10 gives 1 + (-3) = -2.
            int nAfterDate = (int)(eTarget + nAddDay % 7);
            // Negative sums wrap by adding 7 and sums above 6 wrap by taking % 7: -2 becomes 5
            // (Friday), and Saturday (6) plus 9 gives 6 + 2 = 8, which becomes 1 (Monday); for a
            // defined weekday one pass suffices.
            while (nAfterDate < 0 || 6 < nAfterDate)
            {
                if (nAfterDate < 0)
                {
                    nAfterDate = 7 + (nAfterDate);
                }
                else
                {
                    nAfterDate = nAfterDate % 7;
                }
            }
            // The cast below is reached only with a value that DayOfWeek defines; otherwise
            // DateTimeEditOutOfRangeException is thrown, the same type the date method uses for
            // range failures.
            if (Enum.IsDefined(typeof(DayOfWeek), nAfterDate) == false)
            {
                throw new DateTimeEditOutOfRangeException();
            }
            return (DayOfWeek)nAfterDate;
        }

        /// <summary>
		/// 日数序数扱いと、0かどうかのチェック
        /// </summary>
        /// <returns>判定</returns>
        public bool ValidateAdditionalDay()
        {
            // Without pass time or without ordinal mode there is no zero-day case to reject, so
            // the settings pass.
            if (this.IsPassTime == false
                || this.IsAdditionalDayAsOrdinal == false)
            {
                return true;
            }
            // For Fixed settings the signed day count is built exactly as in
            // AddPassTimeToDateTime, so the check matches what the calculation would see.
            if (this.Type == EnumPassTimeType.Fixed)
            {
                int nInt = (this.PastOrFuture == EnumPastOrFuture.Future) ? 1 : -1;
                int nAddDate = this.Day * nInt;
                try
                {
                    // The returned value is discarded; only whether the call throws matters, and
                    // it throws only for a zero count, so Day 0 yields false and any nonzero Day
                    // passes.
                    this.AdditionalDayAsOrdinalExecute(nAddDate);
                }
                catch (DateTimeEditException)
                {
                    return false;
                }
            }
            else if (this.Type == EnumPassTimeType.Variable)
            {
                // For Variable settings the count exists only as a string passed to the Add
                // methods later, so the check can only require that a day variable is chosen,
                // meaning non-null with a nonzero Number.
                if (this.VariableDay == null || this.VariableDay.IsValid == false)
                {
                    return false;
                }
            }

            // Any Type other than Fixed or Variable passes without a day check.
            return true;
        }

        /// <summary>
        /// 日数序数扱いのロジック
        /// </summary>
        /// <param name="nAddDate">加算日数</param>
        /// <returns>処理後の加算日数</returns>
        private int AdditionalDayAsOrdinalExecute(int nAddDate)
        {
            // The count moves one step toward zero: 5 becomes 4 and -5 becomes -4, so counting
            // starts from the start day itself.
            if (nAddDate > 0)
            {
                nAddDate--;
            }
            else if (nAddDate < 0)
            {
                nAddDate++;
            }
            else
            {
                // Zero has no ordinal meaning here, so it raises DateTimeEditException;
                // ValidateAdditionalDay turns that into false and both Add methods let it
                // propagate.
                throw new DateTimeEditException();
            }
            return nAddDate;
        }

        /// <summary>
        /// 月末指定のロジック
        /// </summary>
        /// <param name="dtDate">日付</param>
        /// <returns>処理後の日付</returns>
        private DateTime EndOfMonthExecute(DateTime dtDate)
        {
            // The date is moved to day 1 of its month, keeping hour, minute, second, millisecond
            // and Kind; ticks below a millisecond are dropped by this constructor.
            dtDate = new DateTime(dtDate.Year, dtDate.Month, 1, dtDate.Hour, dtDate.Minute, dtDate.Second, dtDate.Millisecond, dtDate.Kind);
            // Starting from day 1, stepping back one day reaches the previous month's last day;
            // stepping forward a month first reaches the current month's last day. For a date in
            // mid-April, PreviousMonth gives March 31 and CurrentMonth gives April 30.
            switch (this.TargetEndOfMonth)
            {
                case EnumTargetEndOfMonth.PreviousMonth:
                    break;
                // AddMonths(1) from day 1 never clips, since every month has a first day, so the
                // day step that follows always lands on the true month end.
                case EnumTargetEndOfMonth.CurrentMonth:
                    dtDate = dtDate.AddMonths(1);
                    break;
            }
            // In the first month DateTime can represent, PreviousMonth makes this step throw
            // ArgumentOutOfRangeException, which AddPassTimeToDateTime wraps.
            dtDate = dtDate.AddDays(-1);
            return dtDate;
        }
    }

    /// <summary>
    /// 文字追加パラメータ
    /// </summary>
    [Serializable]
    public class AddCharacterSettings : MLDataBase
    {
        /// <summary>
        /// 文字列追加を設定するかどうか
        /// </summary>
        private bool m_bIsEnabled = false;
        /// <summary>
        /// 文字列追加を設定するかどうか
        /// </summary>
        public bool IsEnabled
        {
            // Defaults to false; Position and AddChar are kept as stored whether or not this flag
            // is set.
            get { return this.m_bIsEnabled; }
            set
            {
                if (value != this.m_bIsEnabled)
                {
                    this.m_bIsEnabled = value;
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// 文字列追加の位置
        /// </summary>
        private EnumAddCharPosition m_ePosition;
        /// <summary>
        /// 文字列追加の位置
        /// </summary>
        public EnumAddCharPosition Position
        {
            // No initializer, so Position starts at the enum value 0.
            get { return this.m_ePosition; }
            set
            {
                if (value != this.m_ePosition)
                {
                    this.m_ePosition = value;
                    this.NotifyPropertyChanged("Position");
                }
            }
        }
        /// <summary>
        /// 追加文字列
        /// </summary>
        private string m_sAddChar = string.Empty;
        /// <summary>
        /// 追加文字列
        /// </summary>
        public string AddChar
        {
            // Starts empty; as with the other string members, only a change in content raises a
            // notification.
            get { return this.m_sAddChar; }
            set
            {
                if (value != this.m_sAddChar)
                {
                    this.m_sAddChar = value;
                    this.NotifyPropertyChanged("AddChar");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // All three members are value types or strings, so copying them through the setters is
            // enough for an independent copy.
            AddCharacterSettings ret = new AddCharacterSettings();
            ret.AddChar = this.AddChar;
            ret.IsEnabled = this.IsEnabled;
            ret.Position = this.Position;
            return ret;
        }
    }

    /// <summary>
    /// ArrayOfReplaceItem
    /// </summary>
    [Serializable]
    public class ArrayOfReplaceItem : MLDataCollectionBase<ReplaceItem>
    {
        /// <summary>
        /// パラメータのクローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Each item is cloned in enumeration order and added to a new collection, so the copy
            // holds no ReplaceItem instance shared with the source and keeps the same sequence.
            ArrayOfReplaceItem ret = new ArrayOfReplaceItem();
            foreach(ReplaceItem oItem in this)
            {
                ret.Add(oItem.Clone() as ReplaceItem);
            }
            return ret;
        }
    }

    /// <summary>
    /// 入力データ編集パラメータ
    /// </summary>
    [Serializable]
    public class EditParameter : MLDataBase
    {
        /// <summary>
        /// HTMLタグ除去パラメータ
        /// </summary>
        private TableConvertSettings m_oTableConvertSettings = new TableConvertSettings();
        /// <summary>
        /// HTMLタグ除去パラメータ
        /// </summary>
        public TableConvertSettings TableConvertSettings
        {
            // Every nested settings member of EditParameter starts as its own new instance, and
            // each setter accepts null, which Clone preserves.
            get { return this.m_oTableConvertSettings; }
            set
            {
                if (value != this.m_oTableConvertSettings)
                {
                    this.m_oTableConvertSettings = value;
                    this.NotifyPropertyChanged("TableConvertSettings");
                }
            }
        }
        /// <summary>
        /// 改行除去
        /// </summary>
        private bool m_bRemoveLineFeed = false;
        /// <summary>
        /// 改行除去
        /// </summary>
        public bool RemoveLineFeed
        {
            // Defaults to false; like the other scalar members here it is copied directly by
            // Clone.
            get { return this.m_bRemoveLineFeed; }
            set
            {
                if (value != this.m_bRemoveLineFeed)
                {
                    this.m_bRemoveLineFeed = value;
                    this.NotifyPropertyChanged("RemoveLineFeed");
                }
            }
        }
        /// <summary>
        /// 特定文字列除去パラメータ
        /// </summary>
        private RemoveCharacterSettings m_oRemoveCharacterSettings = new RemoveCharacterSettings();
        /// <summary>
        /// 特定文字列除去パラメータ
        /// </summary>
        public RemoveCharacterSettings RemoveCharacterSettings
        {
            // The instance held here is the one whose FormatRemoveCharacter trims RemoveChar to a
            // single character.
            get { return this.m_oRemoveCharacterSettings; }
            set
            {
                if (value != this.m_oRemoveCharacterSettings)
                {
                    this.m_oRemoveCharacterSettings = value;
                    this.NotifyPropertyChanged("RemoveCharacterSettings");
                }
            }
        }
        /// <summary>
        /// 税込計算定義
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.TaxEditSettings m_oTaxEditSettings = new TELRIVIA.MLV5.Common.Input.Data.TaxEditSettings();
        /// <summary>
        /// 税込計算定義
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.TaxEditSettings TaxEditSettings
        {
            // The type is written with its full namespace, and Clone casts the result of this
            // object's own Clone back to that type.
            get { return this.m_oTaxEditSettings; }
            set
            {
                if (value != this.m_oTaxEditSettings)
                {
                    this.m_oTaxEditSettings = value;
                    this.NotifyPropertyChanged("TaxEditSettings");
                }
            }
        }
        /// <summary>
        /// カンマ編集値
        /// </summary>
        private EnumCommaEdit m_eCommaEdit;
        /// <summary>
        /// カンマ編集値
        /// </summary>
        public EnumCommaEdit CommaEdit
        {
            // No initializer, so CommaEdit starts at the enum value 0.
            get { return this.m_eCommaEdit; }
            set
            {
                if (value != this.m_eCommaEdit)
                {
                    this.m_eCommaEdit = value;
                    this.NotifyPropertyChanged("CommaEdit");
                }
            }
        }
        /// <summary>
        /// 通貨処理定義
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.PriceSymbolSettings m_oPriceSymbolSettings = new TELRIVIA.MLV5.Common.Input.Data.PriceSymbolSettings();
        /// <summary>
        /// 通貨処理定義
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.PriceSymbolSettings PriceSymbolSettings
        {
            // Starts as a new PriceSymbolSettings instance and is deep-copied by Clone like the
            // other nested settings.
            get { return this.m_oPriceSymbolSettings; }
            set
            {
                if (value != this.m_oPriceSymbolSettings)
                {
                    this.m_oPriceSymbolSettings = value;
                    this.NotifyPropertyChanged("PriceSymbolSettings");
                }
            }
        }
        /// <summary>
        /// 文字追加パラメータ
        /// </summary>
        private AddCharacterSettings m_oAddCharacterSettings = new AddCharacterSettings();
        /// <summary>
        /// 文字追加パラメータ
        /// </summary>
        public AddCharacterSettings AddCharacterSettings
        {
            // Holds the AddCharacterSettings defined above, whose IsEnabled starts false.
            get { return this.m_oAddCharacterSettings; }
            set
            {
                if (value != this.m_oAddCharacterSettings)
                {
                    this.m_oAddCharacterSettings = value;
                    this.NotifyPropertyChanged("AddCharacterSettings");
                }
            }
        }
        /// <summary>
        /// 編集後値の位置揃え
        /// </summary>
        private EnumAlignmentEdit m_eAlignment;
        /// <summary>
        /// 編集後値の位置揃え
        /// </summary>
        public EnumAlignmentEdit Alignment
        {
            // No initializer, so Alignment starts at the enum value 0.
            get { return this.m_eAlignment; }
            set
            {
                if (value != this.m_eAlignment)
                {
                    this.m_eAlignment = value;
                    this.NotifyPropertyChanged("Alignment");
                }
            }
        }
        /// <summary>
        /// 文字置換パラメータ
        /// </summary>
        private ReplaceSettings m_oReplaceSettings = new ReplaceSettings();
        /// <summary>
        /// 文字置換パラメータ
        /// </summary>
        public ReplaceSettings ReplaceSettings
        {
            // The ReplaceSettings held here owns an ArrayOfReplaceItem, and Clone copies the list
            // item by item.
            get { return this.m_oReplaceSettings; }
            set
            {
                if (value != this.m_oReplaceSettings)
                {
                    this.m_oReplaceSettings = value;
                    this.NotifyPropertyChanged("ReplaceSettings");
                }
            }
        }
        /// <summary>
        /// ゼロ補間
        /// </summary>
        private bool m_bZeroFilling = false;
        /// <summary>
        /// ゼロ補間
        /// </summary>
        public bool ZeroFilling
        {
            // Defaults to false.
            get { return this.m_bZeroFilling; }
            set
            {
                if (value != this.m_bZeroFilling)
                {
                    this.m_bZeroFilling = value;
                    this.NotifyPropertyChanged("ZeroFilling");
                }
            }
        }
        /// <summary>
        /// 特殊文字列編集パラメータ
        /// </summary>
        private SpecialEditSettings m_oSpecialEditSettings = new SpecialEditSettings();
        /// <summary>
        /// 特殊文字列編集パラメータ
        /// </summary>
        public SpecialEditSettings SpecialEditSettings
        {
            // Starts as a new SpecialEditSettings instance.
            get { return this.m_oSpecialEditSettings; }
            set
            {
                if (value != this.m_oSpecialEditSettings)
                {
                    this.m_oSpecialEditSettings = value;
                    this.NotifyPropertyChanged("SpecialEditSettings");
                }
            }
        }

        /// <summary>
        /// パラメータのクローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The four scalar members are copied first, then each of the seven nested settings
            // objects is cloned on its own.
            EditParameter ret = new EditParameter();
            ret.Alignment = this.Alignment;
            ret.CommaEdit = this.CommaEdit;
            ret.RemoveLineFeed = this.RemoveLineFeed;
            ret.ZeroFilling = this.ZeroFilling;
            // Each nested member is either a fresh clone or null, mirroring the source, so no
            // settings object is shared between the original and the copy.
            if (this.TableConvertSettings != null)
            {
                ret.TableConvertSettings = this.TableConvertSettings.Clone() as TableConvertSettings;
            }
            else
            {
                ret.TableConvertSettings = null;
            }
            if (this.RemoveCharacterSettings != null)
            {
                ret.RemoveCharacterSettings = this.RemoveCharacterSettings.Clone() as RemoveCharacterSettings;
            }
            else
            {
                ret.RemoveCharacterSettings = null;
            }
            if (this.TaxEditSettings != null)
            {
                ret.TaxEditSettings = this.TaxEditSettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.TaxEditSettings;
            }
            else
            {
                ret.TaxEditSettings = null;
            }
            if (this.PriceSymbolSettings != null)
            {
                ret.PriceSymbolSettings = this.PriceSymbolSettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.PriceSymbolSettings;
            }
            else
            {
                ret.PriceSymbolSettings = null;
            }
            if (this.AddCharacterSettings != null)
            {
                ret.AddCharacterSettings = this.AddCharacterSettings.Clone() as AddCharacterSettings;
            }
            else
            {
                ret.AddCharacterSettings = null;
            }
            if (this.ReplaceSettings != null)
            {
                ret.ReplaceSettings = this.ReplaceSettings.Clone() as ReplaceSettings;
            }
            else
            {
                ret.ReplaceSettings = null;
            }
            if (this.SpecialEditSettings != null)
            {
                ret.SpecialEditSettings = this.SpecialEditSettings.Clone() as SpecialEditSettings;
            }
            else
            {
                ret.SpecialEditSettings = null;
            }

            return ret;
        }
    }

    /// <summary>
    /// 特定文字列除去パラメータ
    /// </summary>
    [Serializable]
    public class RemoveCharacterSettings : MLDataBase
    {
        /// <summary>
        /// 特定文字列を除去するかどうか
        /// </summary>
        private bool m_bIsEnabled = false;
        /// <summary>
        /// 特定文字列を除去するかどうか
        /// </summary>
        public bool IsEnabled
        {
            // Defaults to false; RemoveChar is kept as stored whether or not this flag is set.
            get { return this.m_bIsEnabled; }
            set
            {
                if (value != this.m_bIsEnabled)
                {
                    this.m_bIsEnabled = value;
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// 除去する文字列
        /// </summary>
        private string m_sRemoveChar = string.Empty;
        /// <summary>
        /// 除去する文字列
        /// </summary>
        public string RemoveChar
        {
            // Starts empty; FormatRemoveCharacter shortens it to one character.
            get { return this.m_sRemoveChar; }
            set
            {
                if (value != this.m_sRemoveChar)
                {
                    this.m_sRemoveChar = value;
                    this.NotifyPropertyChanged("RemoveChar");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Both members are a bool and a string, so copying them through the setters yields an
            // independent copy.
            RemoveCharacterSettings ret = new RemoveCharacterSettings();
            ret.IsEnabled = this.IsEnabled;
            ret.RemoveChar = this.RemoveChar;
            return ret;
        }

        /// <summary>
        /// 除去する文字列をフォーマット
        /// </summary>
        public void FormatRemoveCharacter()
        {
            // A null or empty value is left as it is, which also keeps Substring from being called
            // on null or on a string shorter than one character.
            if (string.IsNullOrEmpty(this.m_sRemoveChar) == true)
            {
                return;
            }

            // Only the first character is kept, so "abc" becomes "a"; the field is written
            // directly, so no PropertyChanged event is raised for RemoveChar.
            this.m_sRemoveChar = this.m_sRemoveChar.Substring(0, 1);
        }
    }

    /// <summary>
    /// 文字置換定義
    /// </summary>
    [Serializable]
    public class ReplaceItem : MLDataBase
    {
        /// <summary>
        /// 置換前文字
        /// </summary>
        private string m_sBeforeChar = string.Empty;
        /// <summary>
        /// 置換前文字
        /// </summary>
        public string BeforeChar
        {
            // Starts empty; the setter accepts null.
            get { return this.m_sBeforeChar; }
            set
            {
                if (value != this.m_sBeforeChar)
                {
                    this.m_sBeforeChar = value;
                    this.NotifyPropertyChanged("BeforeChar");
                }
            }
        }

        /// <summary>
        /// 置換後文字
        /// </summary>
        private string m_sAfterChar = string.Empty;
        /// <summary>
        /// 置換後文字
        /// </summary>
        public string AfterChar
        {
            // Starts empty, the same as BeforeChar.
            get { return this.m_sAfterChar; }
            set
            {
                if (value != this.m_sAfterChar)
                {
                    this.m_sAfterChar = value;
                    this.NotifyPropertyChanged("AfterChar");
                }
            }
        }

        /// <summary>
        /// 方向
        /// </summary>
        private EnumReplaceDirection m_eDirection;
        /// <summary>
        /// 方向
        /// </summary>
        public EnumReplaceDirection Direction
        {
            // No initializer, so Direction starts at the enum value 0.
            get { return this.m_eDirection; }
            set
            {
                if (value != this.m_eDirection)
                {
                    this.m_eDirection = value;
                    this.NotifyPropertyChanged("Direction");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // All three members are strings or an enum, so the copy is independent after plain
            // assignment.
            ReplaceItem oRet = new ReplaceItem();
            oRet.AfterChar = this.AfterChar;
            oRet.BeforeChar = this.BeforeChar;
            oRet.Direction = this.Direction;
            return oRet;
        }
    }

    /// <summary>
    /// 文字置換パラメータ
    /// </summary>
    [Serializable]
    public class ReplaceSettings : MLDataBase
    {
        /// <summary>
        /// 文字を置換するかどうか
        /// </summary>
        private bool m_bIsEnabled = false;
        /// <summary>
        /// 文字を置換するかどうか
        /// </summary>
        public bool IsEnabled
        {
            // Defaults to false; the Items list is kept as stored whether or not this flag is set.
            get { return this.m_bIsEnabled; }
            set
            {
                if (value != this.m_bIsEnabled)
                {
                    this.m_bIsEnabled = value;
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// 置換文字対リスト
        /// </summary>
        private ArrayOfReplaceItem m_oItems = new ArrayOfReplaceItem();
        /// <summary>
        /// 置換文字対リスト
        /// </summary>
        public ArrayOfReplaceItem Items
        {
            // Starts as an empty ArrayOfReplaceItem; the setter replaces the whole list and
            // accepts null.
            get { return this.m_oItems; }
            set
            {
                if (value != this.m_oItems)
                {
                    this.m_oItems = value;
                    this.NotifyPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// 二重置換を無効化するかどうか
        /// </summary>
        private bool m_bDoubleSubstitutionInvalidity = false;
        /// <summary>
        /// 二重置換を無効化するかどうか
        /// </summary>
        public bool DoubleSubstitutionInvalidity
        {
            // Defaults to false and is copied by Clone; nothing in this class reads it.
            get { return this.m_bDoubleSubstitutionInvalidity; }
            set
            {
                if (value != this.m_bDoubleSubstitutionInvalidity)
                {
                    this.m_bDoubleSubstitutionInvalidity = value;
                    this.NotifyPropertyChanged("DoubleSubstitutionInvalidity");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The two flags are copied before the list, which gets a deep copy.
            ReplaceSettings oRet = new ReplaceSettings();
            oRet.DoubleSubstitutionInvalidity = this.DoubleSubstitutionInvalidity;
            oRet.IsEnabled = this.IsEnabled;
            // ArrayOfReplaceItem.Clone copies each ReplaceItem, so editing a pair in the copy
            // leaves the source list unchanged; a null list stays null.
            if (this.Items != null)
            {
                oRet.Items = this.Items.Clone() as ArrayOfReplaceItem;
            }
            else
            {
                oRet.Items = null;
            }
            return oRet;
        }
    }
}
