/*
 * Keeps a date/time display format string together with facts derived from it: whether it is
 * valid, which units it contains (year, month, day, hour, minute, weekday, other text), its
 * maximum length and multi-byte length, whether keyboard input is allowed, and the smallest and
 * largest units present as numeric levels. The derived values are never set directly. SetField
 * recomputes all of them through DateTimeFormat.AnalyzeDateTimeFormat whenever the format changes,
 * either through the Format setter with the system default code page or through SetFormat with a
 * printer code page. The derived properties are excluded from XML, so a deserialized instance gets
 * them back only when its Format setter runs.
 */
using System;
using System.Text;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 自動日時用の入力設定情報を格納するデータクラスです。
    /// </summary>
    [Serializable]
    public class DateTimeFormatSettings : MLDataBase
    {
		public DateTimeFormatSettings()
            : base()
        {
        }

        /// <summary>
        /// Until Format changes or SetFormat is called, SetField has not run. In that state IsValid
        /// and every flag are false, the counts are 0, MinLevel is int.MaxValue and MaxLevel is
        /// int.MinValue.
        /// </summary>
        private string m_sFormat = string.Empty;

        /// <summary>
        /// 表示書式
        /// </summary>
        public string Format
        {
            get { return m_sFormat; }
            set
            {
                if (value != m_sFormat)
                {
                    m_sFormat = value;
                    // The empty argument makes SetField fall back to Encoding.Default.WebName, so
                    // lengths computed here follow the system code page rather than the printer's.
                    this.SetField("");
                    NotifyPropertyChanged("Format");
                }
            }
        }

        Boolean m_bIsValid;
        /// <summary>
        /// 入力書式が正常か
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsValid
        {
            get { return m_bIsValid; }
        }
        int m_nFormCount;
        /// <summary>
        /// 1つでも"F"を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int FormCount
        {
            get { return m_nFormCount; }
        }
        Boolean m_bIsYear;
        /// <summary>
        /// 年を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsYear
        {
            get { return m_bIsYear; }
        }
        Boolean m_bIsMonth;
        /// <summary>
        /// 月を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsMonth
        {
            get { return m_bIsMonth; }
        }
        Boolean m_bIsDay;
        /// <summary>
        /// 日を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsDay
        {
            get { return m_bIsDay; }
        }
        Boolean m_bIsHour;
        /// <summary>
        /// 時を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsHour
        {
            get { return m_bIsHour; }
        }
        Boolean m_bIsMinute;
        /// <summary>
        /// 分を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsMinute
        {
            get { return m_bIsMinute; }
        }
        Boolean m_bIsWeek;
        /// <summary>
        /// 曜日を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsWeek
        {
            get { return m_bIsWeek; }
        }
        /// <summary>
        /// 「曜日」のみか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsWeekOnly
        {
            get
            {
                // True only when the weekday is present and none of the units from year to minute
                // are. IsOther is not tested, so a format with a weekday plus literal text still
                // counts as weekday only.
                if (IsYear || IsMonth || IsDay || IsHour || IsMinute || (!IsWeek))
                {
                    return false;
                }
                return true;
            }
        }

        Boolean m_bIsOther;
        /// <summary>
        /// 曜日以外の文字列を含んでいるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsOther
        {
            get { return m_bIsOther; }
        }

        int m_nMinLevel = int.MaxValue;
        /// <summary>
        /// 含んでいる最小のレベル
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int MinLevel
        {
            get { return m_nMinLevel; }
        }
        int m_nMaxLevel = int.MinValue;
        /// <summary>
        /// 含んでいる最大のレベル
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int MaxLevel
        {
            get { return m_nMaxLevel; }
        }

        int m_nMaxLength;
        /// <summary>
        /// 最大文字数
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int MaxLength
        {
            get { return m_nMaxLength; }
        }

        int m_nMaxMultiByteLength;
        /// <summary>
        /// 最大文字数
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int MaxMultiByteLength
        {
            get { return m_nMaxMultiByteLength; }
        }

        Boolean m_bCanInput;
        /// <summary>
        /// キーボード入力可能か
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean CanInput
        {
            get { return m_bCanInput; }
        }

        /// <summary>
        /// 文字数、各情報などを更新する
        /// </summary>
        /// <param name="sCodePageName">プリンタのCodePage名(Shift-JISなど)</param>
        private void SetField(string sCodePageName = "")
        {
            if (string.IsNullOrEmpty(sCodePageName))
            {
                sCodePageName = System.Text.Encoding.Default.WebName;
            }

            // 各フィールドへ無条件に代入(エラーの場合は初期値になる)
            int nFormCount;
            {
                Boolean bIsYear;
                Boolean bIsMonth;
                Boolean bIsDay;
                Boolean bIsHour;
                Boolean bIsMinute;
                Boolean bIsWeek;
                Boolean bIsOther;
                int nMaxLength;
                int nMaxMultiByteLength;
                Boolean bCanInput;

                // Every result is written back even when the analysis reports the format as
                // invalid. The fields then hold whatever AnalyzeDateTimeFormat put into its out
                // parameters and keep nothing from the previous format.
                m_bIsValid = DateTimeFormat.AnalyzeDateTimeFormat(m_sFormat,
                    sCodePageName,
                    out nFormCount,
                    out bIsYear,
                    out bIsMonth,
                    out bIsDay,
                    out bIsHour,
                    out bIsMinute,
                    out bIsWeek,
                    out bIsOther,
                    out nMaxLength,
                    out nMaxMultiByteLength,
                    out bCanInput);

                m_nFormCount = nFormCount;
                m_bIsYear = bIsYear;
                m_bIsMonth = bIsMonth;
                m_bIsDay = bIsDay;
                m_bIsHour = bIsHour;
                m_bIsMinute = bIsMinute;
                m_bIsWeek = bIsWeek;
                m_bIsOther = bIsOther;
                m_nMaxLength = nMaxLength;
                m_nMaxMultiByteLength = nMaxMultiByteLength;
                m_bCanInput = bCanInput;
            }

            // 文字数以外の情報更新
            {
                // 最大回転レベル
                // レベルの考え方が全く逆になっているので大小関係が逆になっていることに注意！
                // (レベルは数値が大きいほど短周期なので回転数も多くなる)
                if (IsYear)
                {
                    // Levels run year 4, month 3, day 2, hour 1, minute 0, and MaxLevel takes the
                    // largest unit present. For a format with month and hour, this chain stops at
                    // month and gives 3.
                    m_nMaxLevel = 4;
                }
                else if (IsMonth)
                {
                    m_nMaxLevel = 3;
                }
                else if (IsDay)
                {
                    m_nMaxLevel = 2;
                }
                else if (IsHour)
                {
                    m_nMaxLevel = 1;
                }
                else if (IsMinute)
                {
                    m_nMaxLevel = 0;
                }
                else
                {
                    // With no unit from year to minute, as in a weekday-only format, MaxLevel
                    // stays at int.MinValue, below any real level.
                    m_nMaxLevel = int.MinValue;
                }

                // 最小回転レベル
                if (IsMinute)
                {
                    // MinLevel takes the smallest unit present by testing from minute upward. The
                    // month-and-hour format gives 1 here, so MinLevel <= MaxLevel whenever any
                    // unit is present.
                    m_nMinLevel = 0;
                }
                else if (IsHour)
                {
                    m_nMinLevel = 1;
                }
                else if (IsDay)
                {
                    m_nMinLevel = 2;
                }
                else if (IsMonth)
                {
                    m_nMinLevel = 3;
                }
                else if (IsYear)
                {
                    m_nMinLevel = 4;
                }
                else
                {
                    // With no unit, MinLevel is int.MaxValue, the reverse of MaxLevel, so the pair
                    // reads as an empty range.
                    m_nMinLevel = int.MaxValue;
                }
            }

        }

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            // Only the format text is copied. Assigning it through the setter makes the copy run
            // its own analysis with the default code page.
            DateTimeFormatSettings oClone = new DateTimeFormatSettings()
            {
                Format = this.Format
            };

            return oClone;
        }

        /// <summary>
        /// 書式を設定します
        /// </summary>
        /// <param name="sCodePageName">プリンタのCodePage名(Shift-JISなど)</param>
        /// <param name="sFormat">書式</param>
        public void SetFormat(string sCodePageName, string sFormat)
        {
            // Assigns the field directly and always analyses again with the given code page, even
            // when the text is unchanged. Unlike the Format setter, it raises no change
            // notification.
            m_sFormat = sFormat;
            this.SetField(sCodePageName);
        }
    }
}
