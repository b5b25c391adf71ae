/*
 * Expands date and time format strings built from %-delimited tokens, such as "%YYYY%/%0M%/%0D%",
 * into text. It also inspects the same strings to report which date parts they contain, how long
 * their output can be, and whether they can be typed in. A static table built in the static
 * constructor lists each token with its width and flags. AnalyzeDateTimeFormat looks tokens up in
 * that table to decide input capability, while GetValue, GetInputWeekValue and GetMaskString match
 * the token text directly. All four public methods share one scanning loop: copy literal text up
 * to a percent sign, take everything up to the next percent sign as one token, handle it, and
 * resume after the closing sign. Day-of-year and week-of-year tokens are handed to two private
 * helpers, and optional full-width conversion and byte lengths come from an MLEncoding instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 日時書式情報クラス。
    /// </summary>
    public class DateTimeFormat
    {
        #region 定数

        /// <summary>
        /// Groups resource key strings under ResourceKey.DateTimeFormat, with a Name key and an
        /// Example key for each token meaning. Each key's value is its own identifier prefixed with
        /// "DateTimeFormat.". Being private, these constants can only be referenced from inside
        /// this class.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Has no members of its own and only nests the DateTimeFormat struct of key constants,
            /// so the keys read as Const.ResourceKey.DateTimeFormat.Xxx.
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>
                /// リソースキー情報
                /// </summary>
                public struct DateTimeFormat
                {
                    /// <summary>
                    /// 4桁の年（西暦）.
                    /// </summary>
                    public const string YearFourDigitName = "DateTimeFormat.YearFourDigitName";
                    /// <summary>
                    /// 4桁の年（西暦）.
                    /// </summary>
                    public const string YearFourDigitExample = "DateTimeFormat.YearFourDigitExample";
                    /// <summary>
                    /// 2桁の年（00-99）.
                    /// </summary>
                    public const string YearTwoDigitName = "DateTimeFormat.YearTwoDigitName";
                    /// <summary>
                    /// 2桁の年（00-99）.
                    /// </summary>
                    public const string YearTwoDigitExample = "DateTimeFormat.YearTwoDigitExample";
                    /// <summary>
                    /// 2桁の年（ｘ0-ｘ9）.
                    /// </summary>
                    public const string YearTwoDigitRightName = "DateTimeFormat.YearTwoDigitRightName";
                    /// <summary>
                    /// 2桁の年（ｘ0-ｘ9）.
                    /// </summary>
                    public const string YearTwoDigitRightExample = "DateTimeFormat.YearTwoDigitRightExample";
                    /// <summary>
                    /// 1桁の年（0-9）.
                    /// </summary>
                    public const string YearOneDigitName = "DateTimeFormat.YearOneDigitName";
                    /// <summary>
                    /// 1桁の年（0-9）.
                    /// </summary>
                    public const string YearOneDigitExample = "DateTimeFormat.YearOneDigitExample";
                    /// <summary>
                    /// 和暦年.
                    /// </summary>
                    public const string JapaneseYearName = "DateTimeFormat.JapaneseYearName";
                    /// <summary>
                    /// 和暦年.
                    /// </summary>
                    public const string JapaneseYearExample = "DateTimeFormat.JapaneseYearExample";
                    /// <summary>
                    /// 月（1-12）.
                    /// </summary>
                    public const string MonthName = "DateTimeFormat.MonthName";
                    /// <summary>
                    /// 月（1-12）.
                    /// </summary>
                    public const string MonthExample = "DateTimeFormat.MonthExample";
                    /// <summary>
                    /// 月（01-12）.
                    /// </summary>
                    public const string MonthTwoDigitName = "DateTimeFormat.MonthTwoDigitName";
                    /// <summary>
                    /// 月（01-12）.
                    /// </summary>
                    public const string MonthTwoDigitExample = "DateTimeFormat.MonthTwoDigitExample";
                    /// <summary>
                    /// 月（ｘ1-ｘ2）.
                    /// </summary>
                    public const string MonthTwoDigitRightName = "DateTimeFormat.MonthTwoDigitRightName";
                    /// <summary>
                    /// 月（ｘ1-ｘ2）.
                    /// </summary>
                    public const string MonthTwoDigitRightExample = "DateTimeFormat.MonthTwoDigitRightExample";
                    /// <summary>
                    /// 月（英文）.
                    /// </summary>
                    public const string MonthEnglishName = "DateTimeFormat.MonthEnglishName";
                    /// <summary>
                    /// 月（英文）.
                    /// </summary>
                    public const string MonthEnglishExample = "DateTimeFormat.MonthEnglishExample";
                    /// <summary>
                    /// 日（1-31）.
                    /// </summary>
                    public const string DayName = "DateTimeFormat.DayName";
                    /// <summary>
                    /// 日（1-31）.
                    /// </summary>
                    public const string DayExample = "DateTimeFormat.DayExample";
                    /// <summary>
                    /// 日（01-31）.
                    /// </summary>
                    public const string DayTwoDigitName = "DateTimeFormat.DayTwoDigitName";
                    /// <summary>
                    /// 日（01-31）.
                    /// </summary>
                    public const string DayTwoDigitExample = "DateTimeFormat.DayTwoDigitExample";
                    /// <summary>
                    /// 日（ｘ1-ｘ2）.
                    /// </summary>
                    public const string DayTwoDigitRightName = "DateTimeFormat.DayTwoDigitRightName";
                    /// <summary>
                    /// 日（ｘ1-ｘ2）.
                    /// </summary>
                    public const string DayTwoDigitRightExample = "DateTimeFormat.DayTwoDigitRightExample";
                    /// <summary>
                    /// 年通算日（000-366）.
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitName = "DateTimeFormat.JulianDayOfYearThreeDigitName";
                    /// <summary>
                    /// 年通算日（000-366）.
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitExample = "DateTimeFormat.JulianDayOfYearThreeDigitExample";
                    /// <summary>
                    /// 年通算日（0-366）.
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitLeftName = "DateTimeFormat.JulianDayOfYearThreeDigitLeftName";
                    /// <summary>
                    /// 年通算日（0-366）.
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitLeftExample = "DateTimeFormat.JulianDayOfYearThreeDigitLeftExample";
                    /// <summary>
                    /// 年通算日（ｘ0-ｘ6）.
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitRightName = "DateTimeFormat.JulianDayOfYearThreeDigitRightName";
                    /// <summary>
                    /// 年通算日（ｘ0-ｘ6）.
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitRightExample = "DateTimeFormat.JulianDayOfYearThreeDigitRightExample";
                    /// <summary>
                    /// 年通算日（00-99）.
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitName = "DateTimeFormat.JulianDayOfYearTwoDigitName";
                    /// <summary>
                    /// 年通算日（00-99）.
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitExample = "DateTimeFormat.JulianDayOfYearTwoDigitExample";
                    /// <summary>
                    /// 年通算日（0-99）.
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitLeftName = "DateTimeFormat.JulianDayOfYearTwoDigitLeftName";
                    /// <summary>
                    /// 年通算日（0-99）.
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitLeftExample = "DateTimeFormat.JulianDayOfYearTwoDigitLeftExample";
                    /// <summary>
                    /// 年通算日（ｘ0-ｘ9）.
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitRightName = "DateTimeFormat.JulianDayOfYearTwoDigitRightName";
                    /// <summary>
                    /// 年通算日（ｘ0-ｘ9）.
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitRightExample = "DateTimeFormat.JulianDayOfYearTwoDigitRightExample";
                    /// <summary>
                    /// 年通算週（00-53）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroName = "DateTimeFormat.JulianWeekOfYearStartWidhZeroName";
                    /// <summary>
                    /// 年通算週（00-53）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroExample = "DateTimeFormat.JulianWeekOfYearStartWidhZeroExample";
                    /// <summary>
                    /// 年通算週（0-53）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroLeftName = "DateTimeFormat.JulianWeekOfYearStartWidhZeroLeftName";
                    /// <summary>
                    /// 年通算週（0-53）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroLeftExample = "DateTimeFormat.JulianWeekOfYearStartWidhZeroLeftExample";
                    /// <summary>
                    /// 年通算週（ｘ0-ｘ3）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroRightName = "DateTimeFormat.JulianWeekOfYearStartWidhZeroRightName";
                    /// <summary>
                    /// 年通算週（ｘ0-ｘ3）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroRightExample = "DateTimeFormat.JulianWeekOfYearStartWidhZeroRightExample";
                    /// <summary>
                    /// 年通算週（01-54）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneName = "DateTimeFormat.JulianWeekOfYearStartWidhOneName";
                    /// <summary>
                    /// 年通算週（01-54）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneExample = "DateTimeFormat.JulianWeekOfYearStartWidhOneExample";
                    /// <summary>
                    /// 年通算週（1-54）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneLeftName = "DateTimeFormat.JulianWeekOfYearStartWidhOneLeftName";
                    /// <summary>
                    /// 年通算週（1-54 ）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneLeftExample = "DateTimeFormat.JulianWeekOfYearStartWidhOneLeftExample";
                    /// <summary>
                    /// 年通算週（ｘ1-ｘ4 ）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneRightName = "DateTimeFormat.JulianWeekOfYearStartWidhOneRightName";
                    /// <summary>
                    /// 年通算週（ｘ1-ｘ4 ）.
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneRightExample = "DateTimeFormat.JulianWeekOfYearStartWidhOneRightExample";
                    /// <summary>
                    /// 曜日（0-6）.
                    /// </summary>
                    public const string WeekNumericName = "DateTimeFormat.WeekNumericName";
                    /// <summary>
                    /// 曜日（0-6）.
                    /// </summary>
                    public const string WeekNumericExample = "DateTimeFormat.WeekNumericExample";
                    /// <summary>
                    /// 曜日（日-土）.
                    /// </summary>
                    public const string WeekJapaneseName = "DateTimeFormat.WeekJapaneseName";
                    /// <summary>
                    /// 曜日（日-土）.
                    /// </summary>
                    public const string WeekJapaneseExample = "DateTimeFormat.WeekJapaneseExample";
                    /// <summary>
                    /// 曜日（Sun-Sat）.
                    /// </summary>
                    public const string WeekEnglishName = "DateTimeFormat.WeekEnglishName";
                    /// <summary>
                    /// 曜日（Sun-Sat）.
                    /// </summary>
                    public const string WeekEnglishExample = "DateTimeFormat.WeekEnglishExample";
                    /// <summary>
                    /// 12時間制の時（1-12）.
                    /// </summary>
                    public const string Hour12HName = "DateTimeFormat.Hour12HName";
                    /// <summary>
                    /// 12時間制の時（1-12）.
                    /// </summary>
                    public const string Hour12HExample = "DateTimeFormat.Hour12HExample";
                    /// <summary>
                    /// 12時間制の時（01-12）.
                    /// </summary>
                    public const string Hour12HTowDigitName = "DateTimeFormat.Hour12HTowDigitName";
                    /// <summary>
                    /// 12時間制の時（01-12）.
                    /// </summary>
                    public const string Hour12HTowDigitExample = "DateTimeFormat.Hour12HTowDigitExample";
                    /// <summary>
                    /// 12時間制の時（ｘ1-ｘ2）.
                    /// </summary>
                    public const string Hour12HTowDigitRightName = "DateTimeFormat.Hour12HTowDigitRightName";
                    /// <summary>
                    /// 12時間制の時（ｘ1-ｘ2）.
                    /// </summary>
                    public const string Hour12HTowDigitRightExample = "DateTimeFormat.Hour12HTowDigitRightExample";
                    /// <summary>
                    /// 24時間制の時（0-23）.
                    /// </summary>
                    public const string Hour24HName = "DateTimeFormat.Hour24HName";
                    /// <summary>
                    /// 24時間制の時（0-23）.
                    /// </summary>
                    public const string Hour24HExample = "DateTimeFormat.Hour24HExample";
                    /// <summary>
                    /// 24時間制の時（00-23）.
                    /// </summary>
                    public const string Hour24HTowDigitName = "DateTimeFormat.Hour24HTowDigitName";
                    /// <summary>
                    /// 24時間制の時（00-23）.
                    /// </summary>
                    public const string Hour24HTowDigitExample = "DateTimeFormat.Hour24HTowDigitExample";
                    /// <summary>
                    /// 24時間制の時（ｘ0-ｘ3）.
                    /// </summary>
                    public const string Hour24HTowDigitRightName = "DateTimeFormat.Hour24HTowDigitRightName";
                    /// <summary>
                    /// 24時間制の時（ｘ0-ｘ3）.
                    /// </summary>
                    public const string Hour24HTowDigitRightExample = "DateTimeFormat.Hour24HTowDigitRightExample";
                    /// <summary>
                    /// 分（0-59）.
                    /// </summary>
                    public const string MinuteName = "DateTimeFormat.MinuteName";
                    /// <summary>
                    /// 分（0-59）.
                    /// </summary>
                    public const string MinuteExample = "DateTimeFormat.MinuteExample";
                    /// <summary>
                    /// 分（00-59）.
                    /// </summary>
                    public const string MinuteTowDigitName = "DateTimeFormat.MinuteTowDigitName";
                    /// <summary>
                    /// 分（00-59）.
                    /// </summary>
                    public const string MinuteTowDigitExample = "DateTimeFormat.MinuteTowDigitExample";
                    /// <summary>
                    /// 分（ｘ0-ｘ5）.
                    /// </summary>
                    public const string MinuteTowDigitRightName = "DateTimeFormat.MinuteTowDigitRightName";
                    /// <summary>
                    /// 分（ｘ0-ｘ5）.
                    /// </summary>
                    public const string MinuteTowDigitRightExample = "DateTimeFormat.MinuteTowDigitRightExample";
                    /// <summary>
                    /// 12時間制の午前/午後.
                    /// </summary>
                    public const string APJapaneseName = "DateTimeFormat.APJapaneseName";
                    /// <summary>
                    /// 12時間制の午前/午後.
                    /// </summary>
                    public const string APJapaneseExample = "DateTimeFormat.APJapaneseExample";
                    /// <summary>
                    /// 12時間制のAM/PM.
                    /// </summary>
                    public const string apName = "DateTimeFormat.apName";
                    /// <summary>
                    /// 12時間制のAM/PM.
                    /// </summary>
                    public const string apExample = "DateTimeFormat.apExample";
                    /// <summary>
                    /// 旬.
                    /// </summary>
                    public const string SNName = "DateTimeFormat.SNName";
                    /// <summary>
                    /// 旬.
                    /// </summary>
                    public const string SNExample = "DateTimeFormat.SNExample";
                }
            }
        }

        /// <summary>
        /// 書式情報.
        /// </summary>
        public static class Formats
        {
            #region パブリック定数

            /// <summary>
            /// 年通算日（000-366）.
            /// </summary>
            public const string JulianDayOfYearThreeDigit = "%03JD%";
            /// <summary>
            /// 年通算日（0-366）.
            /// </summary>
            public const string JulianDayOfYearThreeDigitLeft = "%3JD%";
            /// <summary>
            /// 年通算日（ｘ0-ｘ6）.
            /// </summary>
            public const string JulianDayOfYearThreeDigitRight = "%_3JD%";
            /// <summary>
            /// 年通算日（00-99）.
            /// </summary>
            public const string JulianDayOfYearTwoDigit = "%02JD%";
            /// <summary>
            /// 年通算日（0-99）.
            /// </summary>
            public const string JulianDayOfYearTwoDigitLeft = "%2JD%";
            /// <summary>
            /// 年通算日（ｘ0-ｘ9）.
            /// </summary>
            public const string JulianDayOfYearTwoDigitRight = "%_2JD%";
            /// <summary>
            /// 年通算週（00-53）.
            /// </summary>
            public const string JulianWeekOfYearStartWidhZero = "%0JW%";
            /// <summary>
            /// 年通算週（0-53）.
            /// </summary>
            public const string JulianWeekOfYearStartWidhZeroLeft = "%JW%";
            /// <summary>
            /// 年通算週（ｘ0-ｘ3）.
            /// </summary>
            public const string JulianWeekOfYearStartWidhZeroRight = "%_JW%";
            /// <summary>
            /// 年通算週（01-54）.
            /// </summary>
            public const string JulianWeekOfYearStartWidhOne = "%0jw%";
            /// <summary>
            /// 年通算週（1-54 ）.
            /// </summary>
            public const string JulianWeekOfYearStartWidhOneLeft = "%jw%";
            /// <summary>
            /// 年通算週（ｘ1-ｘ4 ）.
            /// </summary>
            public const string JulianWeekOfYearStartWidhOneRight = "%_jw%"; 
            #endregion
        } 
        #endregion
        /// <summary>
        /// 名称を取得または設定します。
        /// </summary>
        public string Name
        {
            // Every entry the static constructor creates sets this to string.Empty.
            get;
            set;
        }
        /// <summary>
        /// 書式を取得または設定します。
        /// </summary>
        public string Format
        {
            // Holds the whole token including both percent signs, for example "%YYYY%".
            // AnalyzeDateTimeFormat compares it with Equals against the scanned token, which keeps
            // its delimiters. An entry whose value lacks the percent signs, or differs in letter
            // case, would never be found, and any format using that token would then report
            // bCanInput as false.
            get;
            set;
        }
        /// <summary>
        /// サンプルを取得または設定します。
        /// </summary>
        public string Example
        {
            // Every entry in the static table sets this to string.Empty.
            get;
            set;
        }
        /// <summary>
        /// 出力長を取得または設定します。
        /// </summary>
        public int Length
        {
            // Gives the number of characters each token reserves. For example, %YYYY% reserves 4
            // and %MMM% reserves 3. Tokens that GetValue may render as one or two digits, such as
            // %MM% or %HH%, still get 2, so the value reads as a maximum width. %AP% and %SN% get
            // 4 while rendering two Japanese characters, the same 4 that AnalyzeDateTimeFormat
            // adds to both of its length totals for them.
            get;
            set;
        }
        /// <summary>
        /// 入力可を取得または設定します。
        /// </summary>
        public bool CanInput
        {
            // When a token's entry has this false, or the token has no entry at all,
            // AnalyzeDateTimeFormat clears its bCanInput output. The sixteen tokens with true here
            // are %YYYY%, %YY%, %_Y%, the three month digit tokens, the three day digit tokens,
            // %W%, the three 24-hour tokens and the three minute tokens. These are exactly the
            // tokens GetMaskString replaces with 9s.
            get;
            set;
        }
        /// <summary>
        /// 既定値可を取得または設定します。
        /// </summary>
        public bool CanDefaultValue
        {
            // False for %XX%, for every day-of-year and week-of-year token, and for %W%, %AP%,
            // %ap% and %SN%. True for the remaining year, month, day, weekday-name, hour and
            // minute tokens.
            get;
            set;
        }
        /// <summary>
        /// 日時書式情報一覧を取得または設定します。
        /// </summary>
        public static List<DateTimeFormat> DateTimeFormatInfos
        {
            // A static list shared by every caller, filled once by the static constructor. Because
            // the setter is public, assigning a different list changes which tokens
            // AnalyzeDateTimeFormat treats as inputtable for all later calls.
            get;
            set;
        }
        /// <summary>
        /// 静的初期化を行います。
        /// </summary>
        static DateTimeFormat()
       { 
            
            #region 日時書式情報を設定
            // The static constructor runs before the class is first used, so this table exists
            // before AnalyzeDateTimeFormat searches it. Entries are ordered year, month, day,
            // day-of-year, week-of-year, weekday, hour, minute, AM/PM and the 旬 token. The lookup
            // takes the first entry whose Format matches, so if two entries shared a Format
            // string, the later one would never be consulted.
            DateTimeFormatInfos = new List<DateTimeFormat>()
            {
                 new DateTimeFormat()
                 { 
                    // Each Format value here must be spelled exactly like the case labels in
                    // GetValue and AnalyzeDateTimeFormat. The day-of-year and week-of-year entries
                    // use the Formats constants, so for those tokens the table and the switch
                    // statements share a single spelling.
                    Name = string.Empty,
                    Format = "%YYYY%",
                    Example = string.Empty,
                    Length = 4,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%YY%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%_Y%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%Y%",
                    Example = string.Empty,
                    Length = 1,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%XX%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%MM%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%0M%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%_M%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%MMM%",
                    Example = string.Empty,
                    Length = 3,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%DD%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%0D%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%_D%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                  new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigit,
                    Example = string.Empty,
                    Length = 3,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigitLeft,
                    Example = string.Empty,
                    Length = 3,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigitRight,
                    Example = string.Empty,
                    Length = 3,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigit,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigitLeft,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigitRight,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZero,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZeroLeft,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZeroRight,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOne,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,

                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOneLeft,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOneRight,
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty, 
                    Format = "%W%",
                    Example = string.Empty,
                    Length = 1,
                    CanInput = true,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%WW%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%ww%",
                    Example = string.Empty,
                    Length = 3,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                  new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%HH%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%0H%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%_H%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%2H%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%02H%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%_2H%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%FF%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%0F%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%_F%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = true,
                    CanDefaultValue = true,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%AP%",
                    Example = string.Empty,
                    Length = 4,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                    Format = "%ap%",
                    Example = string.Empty,
                    Length = 2,
                    CanInput = false,
                    CanDefaultValue = false,
                 },
                 new DateTimeFormat()
                 { 
                    Name = string.Empty,
                     Format = "%SN%",
                    Example = string.Empty,
                    Length = 4,
                    CanInput = false,
                    CanDefaultValue = false,
                 }
            };
            #endregion
        }

        /// <summary>
        /// 日付/時刻の変換を行います。
        /// </summary>
        /// <param name="sFormat">日時書式を取得または設定します。</param>
        /// <param name="oDateTime">取得する日時情報を取得または設定します。</param>
        /// <param name="bIsConvertWide">全角変換する場合は true、しない場合は false。</param>
        /// <param name="oEncoding">エンコーディング情報を取得または設定します。</param>
        /// <returns>日時情報</returns>
        public static string GetValue(string sFormat, System.DateTime oDateTime, MLEncoding oEncoding, bool bIsConvertWide)
        {
            // English month abbreviations fixed in code and indexed by Month - 1. Unlike the
            // DateTime.ToString calls below, which format with the current culture, the %MMM%
            // output therefore never varies with culture settings.
            string[] sMonthName = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            // Collects literal text and expanded tokens in the order they appear in sFormat.
            System.Text.StringBuilder oSB = new System.Text.StringBuilder();

            // A null or empty format returns an empty string without touching oEncoding.
            if (!string.IsNullOrEmpty(sFormat))
            {
                // Index of the first character not yet consumed. Each pass through the loop
                // consumes one run of literal text plus at most one token.
                int nLength = 0;
                // The loop ends only through the two breaks below: when no further percent sign
                // exists, or when an opening percent sign has no partner.
                while (true)
                {
                    // Searches for the next opening percent sign, starting at the first unconsumed
                    // character.
                    int nPos = sFormat.IndexOf("%", nLength);
                    // No percent sign remains. Any trailing literal, such as "日" after a final
                    // token, is copied as-is and the scan ends.
                    if (nPos == -1 || nPos >= sFormat.Length)
                    {
                        // Skips the append when the format ends exactly on a token's closing sign.
                        // For example, "%0D%" leaves nLength at 4, which equals the length, so
                        // nothing is left to copy.
                        if (sFormat.Length - nLength > 0)
                        {
                            oSB.Append(sFormat.Substring(nLength, sFormat.Length - nLength));
                        }
                        break;
                    }
                    else if (nPos > nLength)
                    {
                        // Copies the literal run between the previous token and this percent sign
                        // unchanged. Characters such as '/', ':' or '年' need no escaping.
                        oSB.Append(sFormat.Substring(nLength, nPos - nLength));
                    }
                    // The closing sign is searched from just after the opening one, so the text
                    // between the two signs is the token name.
                    int nNextPos = sFormat.IndexOf("%", nPos + 1);
                    // An opening sign with no partner is copied together with everything after it.
                    // For example, "%0M%/50%" with month 3 gives "03/50%": the "/50" is copied as
                    // literal text and the final "%" is copied by this branch.
                    if (nNextPos == -1)
                    {
                        if (sFormat.Length - nPos > 0)
                        {
                            oSB.Append(sFormat.Substring(nPos, sFormat.Length - nPos));
                        }
                        break;
                    }
                    // The token keeps both delimiters so it can match labels like "%YYYY%".
                    // Percent signs pair strictly left to right. In "50% off %YY%", the run "% off
                    // %" becomes a token and falls to the default branch, after which "YY" is
                    // copied as literal text and the last sign has no partner. The whole string
                    // comes back unchanged.
                    string sType = sFormat.Substring(nPos, (nNextPos - nPos) + 1);
                    switch (sType)
                    {
                        #region 4桁の年（西暦）
                        // "yyyy" gives the year padded to at least four digits, so year 2024 gives
                        // "2024". oEncoding is used only when bIsConvertWide is true, and the same
                        // pattern holds for every case below except the day-of-year tokens.
                        case "%YYYY%":
                            {
                                string sValue = oDateTime.ToString("yyyy");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 2桁の年（00-99）
                        // "yy" gives the last two digits of the year, zero-padded, so 2005 gives
                        // "05" and 2024 gives "24".
                        case "%YY%":
                            {
                                string sValue = oDateTime.ToString("yy");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 2桁の年（ｘ0-ｘ9）
                        // "%y" uses the single-letter custom specifier alone; the leading %
                        // prevents it from being read as a standard format. It gives the year
                        // modulo 100 without padding, and {0, 2} then right-aligns it with a
                        // space. Year 2005 gives " 5" and 2024 gives "24".
                        case "%_Y%":
                            {
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%y"));
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 1桁の年（0-9）
                        // Takes only the last digit of the year arithmetically, so 2024 gives "4"
                        // and 2030 gives "0".
                        case "%Y%":
                            {
                                string sValue = (oDateTime.Year % 10).ToString();
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 日本年号
                        // JapaneseCalendar.GetYear returns the year number within the era
                        // containing the date, without padding, so the output can be one or two
                        // characters. A date earlier than the calendar's supported range makes
                        // GetYear throw ArgumentOutOfRangeException. A new calendar object is
                        // created on every occurrence of the token.
                        case "%XX%":
                            {
                                System.Globalization.JapaneseCalendar oCal = new System.Globalization.JapaneseCalendar();
                                string sValue = oCal.GetYear(oDateTime).ToString();
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 月（1-12）
                        // "%M" gives the month without padding, so month 3 gives "3" and month 11
                        // gives "11".
                        case "%MM%":
                            {
                                string sValue = oDateTime.ToString("%M");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 月（01-12）
                        // "MM" zero-pads the month, so month 3 gives "03".
                        case "%0M%":
                            {
                                string sValue = oDateTime.ToString("MM");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 月（ｘ1-ｘ2）
                        // Right-aligns the unpadded month in two characters using a space rather
                        // than a zero, so month 3 gives " 3".
                        case "%_M%":
                            {
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%M"));
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 月（英文）
                        // DateTime.Month is always 1 to 12, so the index stays within 0 to 11.
                        // Month 9 gives "Sep". When widening is requested, the letters are
                        // converted as well.
                        case "%MMM%":
                            {
                                string sValue = sMonthName[oDateTime.Month - 1];
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 日（1-31）
                        // "%d" gives the day of the month without padding, so day 7 gives "7".
                        case "%DD%":
                            {
                                string sValue = oDateTime.ToString("%d");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 日（01-31）
                        // "dd" zero-pads the day, so day 7 gives "07".
                        case "%0D%":
                            {
                                string sValue = oDateTime.ToString("dd");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 日（ｘ1-ｘ2）
                        // Right-aligns the unpadded day with a space, so day 7 gives " 7".
                        case "%_D%":
                            {
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%d"));
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 年通算日（000-366）
                        // Pads the day of the year to three digits, so day 45 gives "045". The
                        // helper calls oEncoding.RightB whether or not widening is requested, so
                        // every day-of-year token needs a non-null oEncoding.
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigit:
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0:D3}", 3, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算日（0-366）
                        // No padding, so day 45 gives "45" and day 300 gives "300".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigitLeft:
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0}", 3, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算日（ｘ0-ｘ6）
                        // Right-aligns to width 3 with spaces, so day 45 gives " 45".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigitRight:
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0, 3}", 3, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算日（00-99）
                        // The two-digit variants pass nDigit 2, and the helper reduces the day of
                        // the year modulo 100 before formatting. Day 145 gives "45" and day 5
                        // gives "05".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigit:
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0:D2}", 2, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算日（0-99）
                        // Unpadded after reduction modulo 100, so day 105 gives "5".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigitLeft:
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0}", 2, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算日（ｘ0-ｘ9）
                        // Right-aligned to width 2 after reduction modulo 100, so day 105 gives "
                        // 5".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigitRight:
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0, 2}", 2, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算週（00-53）
                        // nStartWith 0 keeps the helper's zero-based week index, and D2 pads it. A
                        // week index of 5 gives "05".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZero:
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0:D2}", 0, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算週（0-53）
                        // Same zero-based index without padding, so index 5 gives "5".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZeroLeft:
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0}", 0, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算週（ｘ0-ｘ3）
                        // Same zero-based index right-aligned in two characters, so index 5 gives
                        // " 5".
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZeroRight:
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0, 2}", 0, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算週（01-54）
                        // nStartWith 1 adds one to the zero-based index, so the date that gives
                        // "05" under %0JW% gives "06" here.
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOne:
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0:D2}", 1, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算週（1-54 ）
                        // One-based week without padding, so "6" for the same date.
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOneLeft:
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0}", 1, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 年通算週（ｘ1-ｘ4 ）
                        // One-based week right-aligned with a space, so " 6" for the same date.
                        case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOneRight:
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0, 2}", 1, oDateTime, oEncoding, bIsConvertWide));
                            }
                            break;
                        #endregion
                        #region 曜日（0-6）
                        // Maps Sunday to "0" through Saturday to "6", which equals the integer
                        // value of System.DayOfWeek. The week for this token therefore starts on
                        // Sunday, unlike the Monday-based week-of-year helper.
                        case "%W%":
                            {
                                switch (oDateTime.DayOfWeek)
                                {
                                    // Each weekday branch repeats the same steps: fix the digit,
                                    // widen it if requested, then append it.
                                    case DayOfWeek.Sunday:
                                        {
                                            string sValue = "0";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Monday:
                                        {
                                            string sValue = "1";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Tuesday:
                                        {
                                            string sValue = "2";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Wednesday:
                                        {
                                            string sValue = "3";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Thursday:
                                        {
                                            string sValue = "4";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Friday:
                                        {
                                            string sValue = "5";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Saturday:
                                        {
                                            string sValue = "6";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                }
                            }
                            break;
                        #endregion
                        #region 曜日（日-土）
                        // Appends one Japanese weekday character. These branches ignore
                        // bIsConvertWide and never touch oEncoding.
                        case "%WW%":
                            {
                                switch (oDateTime.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        oSB.Append("日");
                                        break;
                                    case DayOfWeek.Monday:
                                        oSB.Append("月");
                                        break;
                                    case DayOfWeek.Tuesday:
                                        oSB.Append("火");
                                        break;
                                    case DayOfWeek.Wednesday:
                                        oSB.Append("水");
                                        break;
                                    case DayOfWeek.Thursday:
                                        oSB.Append("木");
                                        break;
                                    case DayOfWeek.Friday:
                                        oSB.Append("金");
                                        break;
                                    case DayOfWeek.Saturday:
                                        oSB.Append("土");
                                        break;
                                }
                            }
                            break;
                        #endregion
                        #region 曜日（Sun-Sat）
                        // Three-letter English weekday names are fixed in code rather than taken
                        // from the culture, and are widened letter by letter when requested.
                        case "%ww%":
                            {
                                switch (oDateTime.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        {
                                            string sValue = "Sun";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Monday:
                                        {
                                            string sValue = "Mon";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Tuesday:
                                        {
                                            string sValue = "Tue";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Wednesday:
                                        {
                                            string sValue = "Wed";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Thursday:
                                        {
                                            string sValue = "Thu";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Friday:
                                        {
                                            string sValue = "Fri";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                    case DayOfWeek.Saturday:
                                        {
                                            string sValue = "Sat";
                                            if (bIsConvertWide)
                                            {
                                                sValue = oEncoding.ConvertWideString(sValue);
                                            }
                                            oSB.Append(sValue);
                                        }
                                        break;
                                }
                            }
                            break;
                        #endregion
                        #region 12時間制の時（1-12）
                        // "%h" gives the 12-hour clock without padding, so hour 0 gives "12", hour
                        // 13 gives "1" and hour 12 gives "12".
                        case "%HH%":
                            {
                                string sValue = oDateTime.ToString("%h");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 12時間制の時（01-12）
                        // "hh" zero-pads the 12-hour value, so hour 9 and hour 21 both give "09",
                        // and hour 0 gives "12".
                        case "%0H%":
                            {
                                string sValue = oDateTime.ToString("hh");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 12時間制の時（ｘ1-ｘ2）
                        // Right-aligns the unpadded 12-hour value with a space, so hour 21 gives "
                        // 9".
                        case "%_H%":
                            {
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%h"));
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 24時間制の時（0-23）
                        // Uppercase "%H" is the 24-hour clock without padding, so hour 0 gives "0"
                        // and hour 21 gives "21".
                        case "%2H%":
                            {
                                string sValue = oDateTime.ToString("%H");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 24時間制の時（00-23）
                        // "HH" zero-pads the 24-hour value, so hour 0 gives "00" and hour 9 gives
                        // "09".
                        case "%02H%":
                            {
                                string sValue = oDateTime.ToString("HH");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 24時間制の時（ｘ0-ｘ3）
                        // Right-aligns the unpadded 24-hour value with a space, so hour 9 gives "
                        // 9".
                        case "%_2H%":
                            {
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%H"));
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 分（0-59）
                        // The F tokens produce minutes. Lowercase "%m" is minutes in .NET format
                        // strings, whereas uppercase M is the month. Minute 5 gives "5".
                        case "%FF%":
                            {
                                string sValue = oDateTime.ToString("%m");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 分（00-59）
                        // "mm" zero-pads minutes, so minute 5 gives "05".
                        case "%0F%":
                            {
                                string sValue = oDateTime.ToString("mm");
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 分（ｘ0-ｘ5）
                        // Right-aligns unpadded minutes with a space, so minute 5 gives " 5".
                        case "%_F%":
                            {
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%m"));
                                if (bIsConvertWide)
                                {
                                    sValue = oEncoding.ConvertWideString(sValue);
                                }
                                oSB.Append(sValue);
                            }
                            break;
                        #endregion
                        #region 12時間制の午前/午後
                        // Splits at noon: hour 12 gives 午後 and hour 0 gives 午前. The Japanese text
                        // is appended without wide conversion.
                        case "%AP%":
                            {
                                if (oDateTime.Hour >= 12)
                                {
                                    oSB.Append("午後");
                                }
                                else
                                {
                                    oSB.Append("午前");
                                }
                            }
                            break;
                        #endregion
                        #region 12時間制のAM/PM
                        // Uses the same noon split as %AP%, so hour 12 gives "PM" and hour 11
                        // gives "AM". These Latin letters, unlike the Japanese words, are widened
                        // when requested.
                        case "%ap%":
                            {
                                if (oDateTime.Hour >= 12)
                                {
                                    string sValue = "PM";

                                    if (bIsConvertWide)
                                    {
                                        sValue = oEncoding.ConvertWideString(sValue);
                                    }
                                    oSB.Append(sValue);
                                }
                                else
                                {
                                    string sValue = "AM";
                                    if (bIsConvertWide)
                                    {
                                        sValue = oEncoding.ConvertWideString(sValue);
                                    }
                                    oSB.Append(sValue);
                                }
                            }
                            break;
                        #endregion
                        #region 旬
                        // Days 1 to 10 give 上旬, days 11 to 20 give 中旬, and days 21 onward give 下旬.
                        // So day 10 gives 上旬, day 11 gives 中旬 and day 31 gives 下旬. No wide
                        // conversion is applied.
                        case "%SN%":
                            {
                                if (oDateTime.Day <= 10)
                                {
                                    oSB.Append("上旬");
                                }
                                else if (oDateTime.Day <= 20)
                                {
                                    oSB.Append("中旬");
                                }
                                else
                                {
                                    oSB.Append("下旬");
                                }
                            }
                            break;
                        #endregion
                        // An unrecognised token is copied with its delimiters. "%QQ%" comes back
                        // as "%QQ%", and "%%" comes back as "%%".
                        default:
                            oSB.Append(sType);
                            break;
                    }
                    // Resumes after the closing sign, so that sign can never open the next token.
                    // Adjacent tokens such as "%YY%%0M%" are therefore read as two tokens.
                    nLength = nNextPos + 1;
                }
            }
            // Returns the expanded text. An empty string comes back only when the format was null
            // or empty.
            return oSB.ToString();
        }

        /// <summary>
        /// 入力状態の曜日の取得を行います。
        /// </summary>
        /// <param name="sFormat">書式情報を指定します。</param>
        /// <param name="eWeek">取得する曜日情報を指定します。</param>
        /// <returns>
        /// 入力曜日情報を返却します。
        /// </returns>
        public static string GetInputWeekValue(string sFormat, System.DayOfWeek eWeek)
        {
            // Uses the same scanner as GetValue, but replaces only %W% with the digit for eWeek.
            // Every other token, %YYYY% included, is copied with its delimiters. For example,
            // "%YYYY%(%W%)" with Tuesday gives "%YYYY%(2)".
            System.Text.StringBuilder oSB = new System.Text.StringBuilder();

            // A null or empty format returns an empty string.
            if (!string.IsNullOrEmpty(sFormat))
            {
                int nLength = 0;
                while (true)
                {
                    int nPos = sFormat.IndexOf("%", nLength);
                    // No percent sign remains, so the trailing literal is copied and the scan
                    // ends.
                    if (nPos == -1 || nPos >= sFormat.Length)
                    {
                        if (sFormat.Length - nLength > 0)
                        {
                            oSB.Append(sFormat.Substring(nLength, sFormat.Length - nLength));
                        }
                        break;
                    }
                    else if (nPos > nLength)
                    {
                        oSB.Append(sFormat.Substring(nLength, nPos - nLength));
                    }
                    int nNextPos = sFormat.IndexOf("%", nPos + 1);
                    // An unmatched opening sign and everything after it are copied as literal
                    // text.
                    if (nNextPos == -1)
                    {
                        if (sFormat.Length - nPos > 0)
                        {
                            oSB.Append(sFormat.Substring(nPos, sFormat.Length - nPos));
                        }
                        break;
                    }
                    string sType = sFormat.Substring(nPos, (nNextPos - nPos) + 1);
                    // Matches only the exact text "%W%", so "%WW%" and "%ww%" are left as they
                    // are.
                    if (sType == "%W%")
                    {
                        // Uses the same Sunday-0 numbering as GetValue's %W% case. There is no
                        // encoding parameter, so the digit is never widened.
                        switch (eWeek)
                        {
                            case DayOfWeek.Sunday:
                                oSB.Append("0");
                                break;
                            case DayOfWeek.Monday:
                                oSB.Append("1");
                                break;
                            case DayOfWeek.Tuesday:
                                oSB.Append("2");
                                break;
                            case DayOfWeek.Wednesday:
                                oSB.Append("3");
                                break;
                            case DayOfWeek.Thursday:
                                oSB.Append("4");
                                break;
                            case DayOfWeek.Friday:
                                oSB.Append("5");
                                break;
                            case DayOfWeek.Saturday:
                                oSB.Append("6");
                                break;
                        }
                    }
                    else
                    {
                        // Any token other than %W%, recognised by GetValue or not, passes through
                        // unchanged.
                        oSB.Append(sType);
                    }
                    // Resumes after the closing sign, as in GetValue.
                    nLength = nNextPos + 1;
                }
            }
            return oSB.ToString();
        }
        /// <summary>
        /// 日時書式の解析を行います。
        /// </summary>
        /// <param name="sFormat">書式</param>
        /// <param name="sCodePageName">コードページ名</param>
        /// <param name="nCount">ユーザー定義文字数格納先</param>
        /// <param name="bYear">年含有フラグ格納先</param>
        /// <param name="bMonth">月含有フラグ格納先</param>
        /// <param name="bDay">日含有フラグ格納先</param>
        /// <param name="bHour">時含有フラグ格納先</param>
        /// <param name="bMinute">分含有フラグ格納先</param>
        /// <param name="bWeek">曜日含有フラグ格納先</param>
        /// <param name="bOther">その他不許可文字含有フラグ格納先</param>
        /// <param name="nMaxLength">最大長格納先</param>
        /// <param name="nMaxMultiByteLength">最大マルチバイト長格納先</param>
        /// <param name="bCanInput">入力可フラグ格納先</param>
        /// <returns>解析に成功した場合は true、それ以外は false。</returns>
        public static bool AnalyzeDateTimeFormat(string sFormat, string sCodePageName, out int nCount,
                                                        out bool bYear, out bool bMonth, out bool bDay, out bool bHour, out bool bMinute,
                                                        out bool bWeek, out bool bOther, out int nMaxLength, out int nMaxMultiByteLength, out bool bCanInput)
        {
            // Every out parameter is assigned before the argument check, so callers get defined
            // values even on the early false return. bCanInput starts true and is only ever
            // cleared.
            nCount = 0;
            bYear = false;
            bMonth = false;
            bDay = false;
            bHour = false;
            bMinute = false;
            bWeek = false;
            bOther = false;
            nMaxLength = 0;
            nMaxMultiByteLength = 0;
            bCanInput = true;
            int nPos;
            int nNextPos;
            string sType;
            // Records that an unrecognised token was seen. The scan still continues, so the length
            // totals cover the whole format.
            bool bAnalyzeError = false;

            //引数チェック
            if (string.IsNullOrEmpty(sFormat))
            {
                // A null or empty format returns false with all counts at zero and bCanInput still
                // true.
                return false;
            }

            // Built from the code-page name and used here only to measure byte lengths through
            // LenB.
            MLEncoding oEncoding = new MLEncoding(sCodePageName);

            // The length LenB reports for a full-width zero. It serves as the per-character
            // multiplier in nMaxMultiByteLength for tokens that can be widened. If it reports 2,
            // %YYYY% adds 8 there while adding 4 to nMaxLength.
            int nDoubleByte = oEncoding.LenB("０");

            // Index of the first unconsumed character, with the same scanning rules as GetValue.
            int nLength = 0;
            while (true)
            {
                nPos = sFormat.IndexOf("%", nLength);
                if (nPos == -1 || nPos >= sFormat.Length)
                {
                    // A trailing literal sets bOther, because the format contains text that is not
                    // a token. Its LenB is added to both totals, since literal text is never
                    // widened.
                    if (sFormat.Length - nLength > 0)
                    {
                        bOther = true;
                        nMaxLength = nMaxLength + oEncoding.LenB(sFormat.Substring(nLength, sFormat.Length - nLength));
                        nMaxMultiByteLength = nMaxMultiByteLength + oEncoding.LenB(sFormat.Substring(nLength, sFormat.Length - nLength));
                    }
                    break;
                }
                else if (nPos > nLength)
                {
                    // Literal text before a token is handled the same way. For example,
                    // "%YYYY%/%0M%", with LenB giving 1 for "/" and 2 for a full-width zero, ends
                    // with nMaxLength 7 and nMaxMultiByteLength 13.
                    bOther = true;
                    nMaxLength = nMaxLength + oEncoding.LenB(sFormat.Substring(nLength, nPos - nLength));
                    nMaxMultiByteLength = nMaxMultiByteLength + oEncoding.LenB(sFormat.Substring(nLength, nPos - nLength));
                }
                nNextPos = sFormat.IndexOf("%", nPos + 1);
                if (nNextPos == -1)
                {
                    if (sFormat.Length - nPos > 0)
                    {
                        // An unmatched sign and its tail are counted as literal text and set
                        // bOther but not bAnalyzeError. So "%YYYY%%" still returns true, with
                        // nCount 1.
                        bOther = true;
                        nMaxLength = nMaxLength + oEncoding.LenB(sFormat.Substring(nPos, sFormat.Length - nPos));
                        nMaxMultiByteLength = nMaxMultiByteLength + oEncoding.LenB(sFormat.Substring(nPos, sFormat.Length - nPos));
                    }
                    break;
                }
                // The token keeps both percent signs, matching the case labels and the table's
                // Format values.
                sType = sFormat.Substring(nPos, (nNextPos - nPos) + 1);
                switch (sType)
                {
                    #region 年
                    // Every recognised case adds to nCount and sets its category flag. A second
                    // token in the same category clears bCanInput. So "%YYYY%%YY%" yields nCount 2
                    // and bCanInput false, yet the method still returns true.
                    case "%YYYY%":
                        {
                            nCount++;
                            if (bYear == true)
                            {
                                bCanInput = false;
                            }
                            bYear = true;
                            nMaxLength = nMaxLength + 4;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 4);
                        }
                        break;
                    // Both two-digit year tokens reserve two characters, or two full-width
                    // characters in the multibyte total.
                    case "%YY%":
                    case "%_Y%":
                        {
                            nCount++;
                            if (bYear == true)
                            {
                                bCanInput = false;
                            }
                            bYear = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    // The last-digit year token reserves one character.
                    case "%Y%":
                        {
                            nCount++;
                            if (bYear == true)
                            {
                                bCanInput = false;
                            }
                            bYear = true;
                            nMaxLength = nMaxLength + 1;
                            nMaxMultiByteLength = nMaxMultiByteLength + nDoubleByte;
                        }
                        break;
                    // The era year counts in the year category, so combining %XX% with any other
                    // year token clears bCanInput. Two characters are reserved.
                    case "%XX%":
                        {
                            nCount++;
                            if (bYear == true)
                            {
                                bCanInput = false;
                            }
                            bYear = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 月
                    // %MM% reserves two characters even though GetValue renders months below 10
                    // with one digit.
                    case "%MM%":
                        {
                            nCount++;
                            if (bMonth == true)
                            {
                                bCanInput = false;
                            }
                            bMonth = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    // The padded and space-aligned month tokens both reserve exactly two
                    // characters.
                    case "%0M%":
                    case "%_M%":
                        {
                            nCount++;
                            if (bMonth == true)
                            {
                                bCanInput = false;
                            }
                            bMonth = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    // The English abbreviation reserves three characters, tripled by nDoubleByte
                    // in the multibyte total.
                    case "%MMM%":
                        {
                            nCount++;
                            if (bMonth == true)
                            {
                                bCanInput = false;
                            }
                            bMonth = true;
                            nMaxLength = nMaxLength + 3;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 3);
                        }
                        break;
                    #endregion
                    #region 日
                    // Day tokens reserve two characters whatever the padding style.
                    case "%DD%":
                        {
                            nCount++;
                            if (bDay == true)
                            {
                                bCanInput = false;
                            }
                            bDay = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    case "%0D%":
                    case "%_D%":
                        {
                            nCount++;
                            if (bDay == true)
                            {
                                bCanInput = false;
                            }
                            bDay = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 年日
                    // Day-of-year tokens share the day flag, so a format with both %0D% and %03JD%
                    // clears bCanInput. The three-digit forms reserve three characters.
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigit:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigitLeft:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearThreeDigitRight:
                        {
                            nCount++;
                            if (bDay == true)
                            {
                                bCanInput = false;
                            }
                            bDay = true;
                            nMaxLength = nMaxLength + 3;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 3);
                        }
                        break;
                    // The two-digit day-of-year forms reserve two characters, matching the
                    // modulo-100 output of GetJulianDayOfYearValue.
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigit:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigitLeft:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianDayOfYearTwoDigitRight:
                        {
                            nCount++;
                            if (bDay == true)
                            {
                                bCanInput = false;
                            }
                            bDay = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 年週
                    // Week-of-year tokens share the week flag with the weekday tokens, so
                    // "%W%%0JW%" clears bCanInput. All six forms reserve two characters.
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZero:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZeroLeft:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhZeroRight:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOne:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOneLeft:
                    case TELRIVIA.MLV5.Common.Input.DateTimeFormat.Formats.JulianWeekOfYearStartWidhOneRight:
                        {
                            nCount++;
                            if (bWeek == true)
                            {
                                bCanInput = false;
                            }
                            bWeek = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 曜日
                    // The weekday digit reserves one character, or nDoubleByte in the multibyte
                    // total.
                    case "%W%":
                        {
                            nCount++;
                            if (bWeek == true)
                            {
                                bCanInput = false;
                            }
                            bWeek = true;
                            nMaxLength = nMaxLength + 1;
                            nMaxMultiByteLength = nMaxMultiByteLength + nDoubleByte;
                        }
                        break;
                    // Adds a fixed 2 to both totals instead of a multiple of nDoubleByte, in line
                    // with GetValue appending one Japanese character without wide conversion.
                    case "%WW%":
                        {
                            nCount++;
                            if (bWeek == true)
                            {
                                bCanInput = false;
                            }
                            bWeek = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + 2;
                        }
                        break;
                    // The English weekday name reserves three characters.
                    case "%ww%":
                        {
                            nCount++;
                            if (bWeek == true)
                            {
                                bCanInput = false;
                            }
                            bWeek = true;
                            nMaxLength = nMaxLength + 3;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 3);
                        }
                        break;
                    #endregion
                    #region 時
                    // The 12-hour tokens share the hour flag with the 24-hour and AM/PM tokens. So
                    // "%HH%%02H%" clears bCanInput.
                    case "%HH%":
                        {
                            nCount++;
                            if (bHour == true)
                            {
                                bCanInput = false;
                            }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    case "%0H%":
                    case "%_H%":
                        {
                            nCount++;
                            if (bHour == true)
                            {
                                bCanInput = false;
                            }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    // The unpadded 24-hour token still reserves two characters, since hours 10 to
                    // 23 need two digits.
                    case "%2H%":
                        {
                            nCount++;
                            if (bHour == true)
                            {
                                bCanInput = false;
                            }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    // The padded and space-aligned 24-hour tokens reserve two characters.
                    case "%02H%":
                    case "%_2H%":
                        {
                            nCount++;
                            if (bHour == true)
                            {
                                bCanInput = false;
                            }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 分
                    // Minute tokens use their own flag and reserve two characters each.
                    case "%FF%":
                        {
                            nCount++;
                            if (bMinute == true)
                            {
                                bCanInput = false;
                            }
                            bMinute = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    case "%0F%":
                    case "%_F%":
                        {
                            nCount++;
                            if (bMinute == true)
                            {
                                bCanInput = false;
                            }
                            bMinute = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 午前/午後
                    // %AP% counts in the hour category. Pairing it with any hour token, such as
                    // "%HH%%AP%", therefore clears bCanInput. A fixed 4 is added to both totals,
                    // with no nDoubleByte scaling.
                    case "%AP%":
                        {
                            nCount++;
                            if (bHour == true)
                            {
                                bCanInput = false;
                            }
                            bHour = true;
                            nMaxLength = nMaxLength + 4;
                            nMaxMultiByteLength = nMaxMultiByteLength + 4;
                        }
                        break;
                    // %ap% also counts as hour. Its two Latin letters can be widened, so the
                    // multibyte total grows by twice nDoubleByte.
                    case "%ap%":
                        {
                            nCount++;
                            if (bHour == true)
                            {
                                bCanInput = false;
                            }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + (nDoubleByte * 2);
                        }
                        break;
                    #endregion
                    #region 旬
                    // The 旬 token counts in the day category and adds a fixed 4 to both totals, so
                    // "%0D%%SN%" clears bCanInput.
                    case "%SN%":
                        {
                            nCount++;
                            if (bDay == true)
                            {
                                bCanInput = false;
                            }
                            bDay = true;
                            nMaxLength = nMaxLength + 4;
                            nMaxMultiByteLength = nMaxMultiByteLength + 4;
                        }
                        break;
                    #endregion
                    #region その他
                    // An unrecognised token does not add to nCount. It sets bAnalyzeError and
                    // bOther, and its LenB is added to nMaxLength only, leaving
                    // nMaxMultiByteLength unchanged.
                    default:
                        {
                            bAnalyzeError = true;
                            bOther = true;
                            nMaxLength = nMaxLength + oEncoding.LenB(sType);
                        }
                        break;
                    #endregion
                }
                // The table check runs after every token, unknown ones included, but only while
                // bCanInput is still true. For example, "%HH%" alone passes the category checks,
                // but its entry has CanInput false, so bCanInput ends false.
                if (bCanInput == true)
                {
                    TELRIVIA.MLV5.Common.Input.DateTimeFormat oFormat = DateTimeFormatInfos.Where((oItem) =>
                    {
                        // String.Equals compares ordinally and case-sensitively, so the token must
                        // match a Format value exactly, delimiters included.
                        return oItem.Format.Equals(sType);
                    }).FirstOrDefault();

                    // A token with no entry, such as an unknown "%QQ%", or an entry marked not
                    // inputtable, both clear bCanInput.
                    if (oFormat == null || oFormat.CanInput == false)
                    {
                        bCanInput = false;
                    }
                }

                // Resumes after the closing sign, as the other scanners do.
                nLength = nNextPos + 1;
            }
            //ユーザ定義文字が無いか、解析できない文字があったか
            return (nCount == 0 || bAnalyzeError == true) ? false : true;
        }

        /// <summary>
        /// マスク文字列の作成を行います。
        /// </summary>
        /// <param name="sFormat">書式</param>
        /// <param name="sCodePageName">コードページ名</param>
        /// <returns>作成したマスク文字列</returns>
        public static string GetMaskString(string sFormat, string sCodePageName)
        {
            int nPos;
            int nNextPos;
            string sType;
            // Builds an input mask by replacing each inputtable token with 9s of its reserved
            // width and copying everything else. For example, "%YYYY%/%0M%/%0D% %02H%:%0F%" gives
            // "9999/99/99 99:99".
            System.Text.StringBuilder oSB = new System.Text.StringBuilder();

            //引数チェック
            if (string.IsNullOrEmpty(sFormat))
            {
                // A null or empty format gives an empty mask.
                return oSB.ToString();
            }

            int nLength = 0;
            while (true)
            {
                nPos = sFormat.IndexOf("%", nLength);
                // No percent sign remains, so the trailing literal is copied and the scan ends.
                if (nPos == -1 || nPos >= sFormat.Length)
                {
                    if (sFormat.Length - nLength > 0)
                    {
                        oSB.Append(sFormat.Substring(nLength, sFormat.Length - nLength));
                    }
                    break;
                }
                else if (nPos > nLength)
                {
                    oSB.Append(sFormat.Substring(nLength, nPos - nLength));
                }
                nNextPos = sFormat.IndexOf("%", nPos + 1);
                // An unmatched opening sign and its tail are copied as literal text.
                if (nNextPos == -1)
                {
                    if (sFormat.Length - nPos > 0)
                    {
                        oSB.Append(sFormat.Substring(nPos, sFormat.Length - nPos));
                    }
                    break;
                }
                sType = sFormat.Substring(nPos, (nNextPos - nPos) + 1);
                switch (sType)
                {
                    #region 年
                    // Appends the integer 9999 in its default formatting, which yields the text
                    // "9999". The integer 99 in the cases below likewise yields "99".
                    case "%YYYY%":
                        oSB.Append(9999);
                        break;
                    // Both two-digit year tokens become "99".
                    case "%YY%":
                    case "%_Y%":
                        oSB.Append("99");
                        break;
                    #endregion
                    #region 月
                    // %MM% is masked with two digits even though GetValue may render the month
                    // with one.
                    case "%MM%":
                        oSB.Append(99);
                        break;
                    case "%0M%":
                    case "%_M%":
                        oSB.Append(99);
                        break;
                    #endregion
                    #region 日
                    // All three day tokens become "99".
                    case "%DD%":
                        oSB.Append(99);
                        break;
                    case "%0D%":
                    case "%_D%":
                        oSB.Append(99);
                        break;
                    #endregion
                    #region 曜日
                    // A single 9 for the weekday digit, matching the one character
                    // GetInputWeekValue and GetValue produce for %W%.
                    case "%W%":
                        oSB.Append("9");
                        break;
                    #endregion
                    #region 時
                    // Only the 24-hour tokens are masked here. The 12-hour tokens fall to the
                    // default branch and are copied verbatim.
                    case "%2H%":
                        oSB.Append(99);
                        break;
                    case "%02H%":
                    case "%_2H%":
                        oSB.Append(99);
                        break;
                    #endregion
                    #region 分
                    // All three minute tokens become "99".
                    case "%FF%":
                        oSB.Append(99);
                        break;
                    case "%0F%":
                    case "%_F%":
                        oSB.Append(99);
                        break;
                    #endregion
                    // Any token without a case, including %MMM%, %Y%, %XX%, the day-of-year and
                    // week-of-year tokens, %AP% and %SN%, is copied with its delimiters.
                    default:
                        oSB.Append(sType);
                        break;
                }
                // Resumes after the closing sign.
                nLength = nNextPos + 1;
            }
            return oSB.ToString();
        }

        #region プライベートメソッド
        /// <summary>
        /// 入力状態の年通算日の取得を行います。
        /// </summary>
        /// <param name="sFormat">書式情報を指定します。</param>
        /// <param name="nDigit">桁数を指定します。</param>
        /// <param name="oDateTime">取得する日付情報を指定します。</param>
        /// <param name="oEncoding">エンコーディング情報を指定します。</param>
        /// <param name="bIsConvertWide">全角変換する場合は true、しない場合は false。</param>
        /// <returns>入力年通算日情報を返却します。</returns>
        private static string GetJulianDayOfYearValue(string sFormat, int nDigit, System.DateTime oDateTime, MLEncoding oEncoding, bool bIsConvertWide)
        {
            // Computes 10 to the power nDigit: 1000 for the three-digit tokens and 100 for the
            // two-digit ones.
            int nPower = 1;
            for (int i = 0; i < nDigit; i++)
            {
                nPower *= 10;
            }
            // DayOfYear runs from 1 to 366, and the modulo keeps its lowest nDigit digits. Day 366
            // with nDigit 2 becomes 66, and with nDigit 3 it stays 366.
            int nDayOfYear = oDateTime.DayOfYear % nPower;
            // The caller's pattern applies the padding. With day 66, "{0:D3}" gives "066", "{0}"
            // gives "66" and "{0, 3}" gives " 66".
            string sValue = string.Format(sFormat, nDayOfYear);
            // Passes the formatted text through oEncoding.RightB with nDigit before any widening.
            // This call happens on every path, so oEncoding must be non-null here.
            sValue = oEncoding.RightB(sValue, nDigit);
            // Widening comes last, after the width has been fixed by RightB.
            if (bIsConvertWide == true)
            {
                sValue = oEncoding.ConvertWideString(sValue);
            }
            return sValue;
        }
        /// <summary>
        /// 入力状態の年通算週の取得を行います。
        /// </summary>
        /// <param name="sFormat">書式情報を指定します。</param>
        /// <param name="nStartWith">0始まりか1始まりかを指定します。</param>
        /// <param name="oDateTime">取得する日付情報を指定します。</param>
        /// <param name="oEncoding">エンコーディング情報を指定します。</param>
        /// <param name="bIsConvertWide">全角変換する場合は true、しない場合は false。</param>
        /// <returns>入力年通算週情報を返却します。</returns>
        private static string GetJulianWeekOfYearValue(string sFormat, int nStartWith, System.DateTime oDateTime, MLEncoding oEncoding, bool bIsConvertWide)
        {
            // Takes the weekday from the invariant culture's Gregorian calendar, so the result
            // does not depend on the current culture's calendar.
            System.DayOfWeek eWeekDay = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(oDateTime);
            // Moves Monday to Wednesday dates forward three days, to the Thursday to Saturday of
            // the same Monday-started week. This is the well-known adjustment that makes
            // GetWeekOfYear with FirstFourDayWeek and Monday agree with ISO 8601 week numbers near
            // the end of a year.
            if ((eWeekDay >= DayOfWeek.Monday) && (eWeekDay <= DayOfWeek.Wednesday))
            {
                // For example, a Monday two days before the year ends moves onto a Thursday in the
                // new year and is then counted in week 1.
                oDateTime = oDateTime.AddDays(3);
            }
            // Subtracts one so the first week becomes 0. Early-January Friday to Sunday dates that
            // GetWeekOfYear places in the previous year's last week, 52 or 53, become 51 or 52.
            int nWeek = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(oDateTime, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday) - 1;
            // nStartWith restores a one-based count when it is 1. Calendar week 10 gives nWeek 9,
            // so "{0:D2}" yields "09" with nStartWith 0 and "10" with nStartWith 1.
            string sValue = string.Format(sFormat, nWeek + nStartWith);
            // Unlike the day-of-year helper, this one touches oEncoding only when widening is
            // requested.
            if (bIsConvertWide == true)
            {
                sValue = oEncoding.ConvertWideString(sValue);
            }
            return sValue;
        }
        #endregion
    }
}
