/*
 * Renders print formats built from percent-delimited date and time tokens such as %YYYY% or %0M%,
 * and analyses those formats for sizing and hand entry. A static constructor builds
 * DateTimeFormatInfos, a catalogue of the tokens GetValue understands, each with a display name
 * and example from resource keys, a width, and whether it may be typed in or used as a fixed
 * value. GetValue, GetInputWeekValue, AnalyzeDateTimeFormat and GetMaskString all walk the format
 * with the same left-to-right scan, which pairs each % with the next %. Each then acts on every
 * token in its own way: rendering it from a DateTime, substituting a given weekday, adding up
 * widths and category flags, or emitting mask digits. AnalyzeDateTimeFormat reads the catalogue to
 * decide whether a format can be entered by hand, and GetValue uses two private helpers for the
 * day-of-year and week-of-year tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 日時フォーマット情報を管理するクラス。
    /// </summary>
    public class DateTimeFormat
    {
        #region Const

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            #region Public Structures

            /// <summary>
            /// リソースキー定義
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>
                /// Resource keys for the catalogue, in pairs: a Name key and an Example key for
                /// each token. The static constructor passes each key to Manager.GetString to fill
                /// the Name and Example properties. Inside this class, the path
                /// Const.ResourceKey.DateTimeFormat reaches this nested struct, not the enclosing
                /// class that has the same name. Changing a key string here changes which resource
                /// entry the constructor reads for that token.
                /// </summary>
                public struct DateTimeFormat
                {
                    /// <summary>
                    /// フォーマットデータ情報_西暦4桁名称
                    /// </summary>
                    public const string YearFourDigitName = "DateTimeFormat.YearFourDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_西暦4桁例
                    /// </summary>
                    public const string YearFourDigitExample = "DateTimeFormat.YearFourDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_西暦2桁名称
                    /// </summary>
                    public const string YearTwoDigitName = "DateTimeFormat.YearTwoDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_西暦2桁例
                    /// </summary>
                    public const string YearTwoDigitExample = "DateTimeFormat.YearTwoDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_西暦右詰2桁名称
                    /// </summary>
                    public const string YearTwoDigitRightName = "DateTimeFormat.YearTwoDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_西暦右詰2桁例
                    /// </summary>
                    public const string YearTwoDigitRightExample = "DateTimeFormat.YearTwoDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_西暦下１桁名称
                    /// </summary>
                    public const string YearOneDigitName = "DateTimeFormat.YearOneDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_西暦下１桁例
                    /// </summary>
                    public const string YearOneDigitExample = "DateTimeFormat.YearOneDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_和暦(JIS)_年情報名称
                    /// </summary>
                    public const string JapaneseYearName = "DateTimeFormat.JapaneseYearName";
                    /// <summary>
                    /// フォーマットデータ情報_和暦(JIS)_年情報例
                    /// </summary>
                    public const string JapaneseYearExample = "DateTimeFormat.JapaneseYearExample";

                    /// <summary>
                    /// フォーマットデータ情報_月情報名称
                    /// </summary>
                    public const string MonthName = "DateTimeFormat.MonthName";
                    /// <summary>
                    /// フォーマットデータ情報_月情報例
                    /// </summary>
                    public const string MonthExample = "DateTimeFormat.MonthExample";

                    /// <summary>
                    /// フォーマットデータ情報_月２桁名称
                    /// </summary>
                    public const string MonthTwoDigitName = "DateTimeFormat.MonthTwoDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_月２桁例
                    /// </summary>
                    public const string MonthTwoDigitExample = "DateTimeFormat.MonthTwoDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_月２桁右詰名称
                    /// </summary>
                    public const string MonthTwoDigitRightName = "DateTimeFormat.MonthTwoDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_月２桁右詰例
                    /// </summary>
                    public const string MonthTwoDigitRightExample = "DateTimeFormat.MonthTwoDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_月_英語名称
                    /// </summary>
                    public const string MonthEnglishName = "DateTimeFormat.MonthEnglishName";
                    /// <summary>
                    /// フォーマットデータ情報_月_英語例
                    /// </summary>
                    public const string MonthEnglishExample = "DateTimeFormat.MonthEnglishExample";

                    /// <summary>
                    /// フォーマットデータ情報_日情報名称
                    /// </summary>
                    public const string DayName = "DateTimeFormat.DayName";
                    /// <summary>
                    /// フォーマットデータ情報_日情報例
                    /// </summary>
                    public const string DayExample = "DateTimeFormat.DayExample";

                    /// <summary>
                    /// フォーマットデータ情報_日２桁名称
                    /// </summary>
                    public const string DayTwoDigitName = "DateTimeFormat.DayTwoDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_日２桁例
                    /// </summary>
                    public const string DayTwoDigitExample = "DateTimeFormat.DayTwoDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_日２桁右詰名称
                    /// </summary>
                    public const string DayTwoDigitRightName = "DateTimeFormat.DayTwoDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_日２桁右詰例
                    /// </summary>
                    public const string DayTwoDigitRightExample = "DateTimeFormat.DayTwoDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算日_３桁名称
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitName = "DateTimeFormat.JulianDayOfYearThreeDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算日_３桁例
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitExample = "DateTimeFormat.JulianDayOfYearThreeDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算日_３桁左詰名称
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitLeftName = "DateTimeFormat.JulianDayOfYearThreeDigitLeftName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算日_３桁左詰例
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitLeftExample = "DateTimeFormat.JulianDayOfYearThreeDigitLeftExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算日_３桁右詰名称
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitRightName = "DateTimeFormat.JulianDayOfYearThreeDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算日_３桁右詰例
                    /// </summary>
                    public const string JulianDayOfYearThreeDigitRightExample = "DateTimeFormat.JulianDayOfYearThreeDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算日_2桁名称
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitName = "DateTimeFormat.JulianDayOfYearTwoDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算日_2桁例
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitExample = "DateTimeFormat.JulianDayOfYearTwoDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算日_2桁左詰名称
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitLeftName = "DateTimeFormat.JulianDayOfYearTwoDigitLeftName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算日_2桁左詰例
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitLeftExample = "DateTimeFormat.JulianDayOfYearTwoDigitLeftExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算日_2桁右詰名称
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitRightName = "DateTimeFormat.JulianDayOfYearTwoDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算日_2桁右詰例
                    /// </summary>
                    public const string JulianDayOfYearTwoDigitRightExample = "DateTimeFormat.JulianDayOfYearTwoDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算週(00開始)名称
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroName = "DateTimeFormat.JulianWeekOfYearStartWidhZeroName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算週(00開始)例
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroExample = "DateTimeFormat.JulianWeekOfYearStartWidhZeroExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算週(00開始)左詰名称
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroLeftName = "DateTimeFormat.JulianWeekOfYearStartWidhZeroLeftName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算週(00開始)左詰例
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroLeftExample = "DateTimeFormat.JulianWeekOfYearStartWidhZeroLeftExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算週(00開始)右詰名称
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroRightName = "DateTimeFormat.JulianWeekOfYearStartWidhZeroRightName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算週(00開始)右詰例
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhZeroRightExample = "DateTimeFormat.JulianWeekOfYearStartWidhZeroRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算週(01開始)名称
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneName = "DateTimeFormat.JulianWeekOfYearStartWidhOneName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算週(01開始)例
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneExample = "DateTimeFormat.JulianWeekOfYearStartWidhOneExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算週(01開始)左詰名称
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneLeftName = "DateTimeFormat.JulianWeekOfYearStartWidhOneLeftName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算週(01開始)左詰例
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneLeftExample = "DateTimeFormat.JulianWeekOfYearStartWidhOneLeftExample";

                    /// <summary>
                    /// フォーマットデータ情報_年通算週(01開始)右詰名称
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneRightName = "DateTimeFormat.JulianWeekOfYearStartWidhOneRightName";
                    /// <summary>
                    /// フォーマットデータ情報_年通算週(01開始)右詰例
                    /// </summary>
                    public const string JulianWeekOfYearStartWidhOneRightExample = "DateTimeFormat.JulianWeekOfYearStartWidhOneRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_週(数値)名称
                    /// </summary>
                    public const string WeekNumericName = "DateTimeFormat.WeekNumericName";
                    /// <summary>
                    /// フォーマットデータ情報_週(数値)例
                    /// </summary>
                    public const string WeekNumericExample = "DateTimeFormat.WeekNumericExample";

                    /// <summary>
                    /// フォーマットデータ情報_週(日本語)名称
                    /// </summary>
                    public const string WeekJapaneseName = "DateTimeFormat.WeekJapaneseName";
                    /// <summary>
                    /// フォーマットデータ情報_週(日本語)例
                    /// </summary>
                    public const string WeekJapaneseExample = "DateTimeFormat.WeekJapaneseExample";

                    /// <summary>
                    /// フォーマットデータ情報_週(英語)名称
                    /// </summary>
                    public const string WeekEnglishName = "DateTimeFormat.WeekEnglishName";
                    /// <summary>
                    /// フォーマットデータ情報_週(英語)例
                    /// </summary>
                    public const string WeekEnglishExample = "DateTimeFormat.WeekEnglishExample";

                    /// <summary>
                    /// フォーマットデータ情報_１２時間表示(時)名称
                    /// </summary>
                    public const string Hour12HName = "DateTimeFormat.Hour12HName";
                    /// <summary>
                    /// フォーマットデータ情報_１２時間表示(時)例
                    /// </summary>
                    public const string Hour12HExample = "DateTimeFormat.Hour12HExample";

                    /// <summary>
                    /// フォーマットデータ情報_１２時間表示(０詰)名称
                    /// </summary>
                    public const string Hour12HTowDigitName = "DateTimeFormat.Hour12HTowDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_１２時間表示(０詰)例
                    /// </summary>
                    public const string Hour12HTowDigitExample = "DateTimeFormat.Hour12HTowDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_１２時間表示(右詰)名称
                    /// </summary>
                    public const string Hour12HTowDigitRightName = "DateTimeFormat.Hour12HTowDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_１２時間表示(右詰)例
                    /// </summary>
                    public const string Hour12HTowDigitRightExample = "DateTimeFormat.Hour12HTowDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_２４時間表示(時)名称
                    /// </summary>
                    public const string Hour24HName = "DateTimeFormat.Hour24HName";
                    /// <summary>
                    /// フォーマットデータ情報_２４時間表示(時)例
                    /// </summary>
                    public const string Hour24HExample = "DateTimeFormat.Hour24HExample";

                    /// <summary>
                    /// フォーマットデータ情報_２４時間表示(０詰)名称
                    /// </summary>
                    public const string Hour24HTowDigitName = "DateTimeFormat.Hour24HTowDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_２４時間表示(０詰)例
                    /// </summary>
                    public const string Hour24HTowDigitExample = "DateTimeFormat.Hour24HTowDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_２４時間表示(右詰)名称
                    /// </summary>
                    public const string Hour24HTowDigitRightName = "DateTimeFormat.Hour24HTowDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_２４時間表示(右詰)例
                    /// </summary>
                    public const string Hour24HTowDigitRightExample = "DateTimeFormat.Hour24HTowDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_分名称
                    /// </summary>
                    public const string MinuteName = "DateTimeFormat.MinuteName";
                    /// <summary>
                    /// フォーマットデータ情報_分例
                    /// </summary>
                    public const string MinuteExample = "DateTimeFormat.MinuteExample";

                    /// <summary>
                    /// フォーマットデータ情報_分(０詰)名称
                    /// </summary>
                    public const string MinuteTowDigitName = "DateTimeFormat.MinuteTowDigitName";
                    /// <summary>
                    /// フォーマットデータ情報_分(０詰)例
                    /// </summary>
                    public const string MinuteTowDigitExample = "DateTimeFormat.MinuteTowDigitExample";

                    /// <summary>
                    /// フォーマットデータ情報_分(右詰)名称
                    /// </summary>
                    public const string MinuteTowDigitRightName = "DateTimeFormat.MinuteTowDigitRightName";
                    /// <summary>
                    /// フォーマットデータ情報_分(右詰)例
                    /// </summary>
                    public const string MinuteTowDigitRightExample = "DateTimeFormat.MinuteTowDigitRightExample";

                    /// <summary>
                    /// フォーマットデータ情報_日本語AM/PM名称
                    /// </summary>
                    public const string APJapaneseName = "DateTimeFormat.APJapaneseName";
                    /// <summary>
                    /// フォーマットデータ情報_日本語AM/PM例
                    /// </summary>
                    public const string APJapaneseExample = "DateTimeFormat.APJapaneseExample";

                    /// <summary>
                    /// フォーマットデータ情報_英語AM/PM名称
                    /// </summary>
                    public const string apName = "DateTimeFormat.apName";
                    /// <summary>
                    /// フォーマットデータ情報_英語AM/PM例
                    /// </summary>
                    public const string apExample = "DateTimeFormat.apExample";

                    /// <summary>
                    /// フォーマットデータ情報_旬名称
                    /// </summary>
                    public const string SNName = "DateTimeFormat.SNName";
                    /// <summary>
                    /// フォーマットデータ情報_旬例
                    /// </summary>
                    public const string SNExample = "DateTimeFormat.SNExample";
                }
            }

            #endregion
        }
        #endregion

        #region "構造体定義"

        /// <summary>
        /// フォーマット文字列
        /// </summary>
        public static class Formats
        {
            /// <summary>
            /// 年通算日_常時3文字_0詰め
            /// </summary>
            public const string JulianDayOfYearThreeDigit = "%03JD%";
            /// <summary>
            /// 年通算日_3文字_左詰
            /// </summary>
            public const string JulianDayOfYearThreeDigitLeft = "%3JD%";
            /// <summary>
            /// 年通算日_常時3文字_右詰_半角スペース埋め（完全互換動作対応）
            /// </summary>
            public const string JulianDayOfYearThreeDigitRight = "%_3JD%";
            /// <summary>
            /// 年通算日_常時2文字
            /// </summary>
            public const string JulianDayOfYearTwoDigit = "%02JD%";
            /// <summary>
            /// 年通算日_常時2文字_左詰
            /// </summary>
            public const string JulianDayOfYearTwoDigitLeft = "%2JD%";
            /// <summary>
            /// 年通算日_常時2文字_右詰_半角スペース埋め（完全互換動作対応）
            /// </summary>
            public const string JulianDayOfYearTwoDigitRight = "%_2JD%";
            /// <summary>
            /// 年通算週(2文字・00開始)
            /// </summary>
            public const string JulianWeekOfYearStartWidhZero = "%0JW%";
            /// <summary>
            /// 年通算週(2文字・00開始)_左詰_半角スペース埋め
            /// </summary>
            public const string JulianWeekOfYearStartWidhZeroLeft = "%JW%";
            /// <summary>
            /// 年通算週(2文字・00開始)_右詰_半角スペース埋め（完全互換動作対応）
            /// </summary>
            public const string JulianWeekOfYearStartWidhZeroRight = "%_JW%";
            /// <summary>
            /// 年通算週(2文字・01開始)
            /// </summary>
            public const string JulianWeekOfYearStartWidhOne = "%0jw%";
            /// <summary>
            /// 年通算週(2文字・01開始)_左詰_半角スペース埋め
            /// </summary>
            public const string JulianWeekOfYearStartWidhOneLeft = "%jw%";
            /// <summary>
            /// 年通算週(2文字・01開始)_右詰_半角スペース埋め（完全互換動作対応）
            /// </summary>
            public const string JulianWeekOfYearStartWidhOneRight = "%_jw%";
        }
        #endregion

        #region Properties

        /// <summary>
        /// フォーマットデータ情報_名称格納用プロパティ
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// フォーマットデータ情報_フォーマット文字列
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// フォーマットデータ情報_例
        /// </summary>
        public string Example { get; set; }

        /// <summary>
        /// フォーマットデータ情報_長さ
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// フォーマットデータ情報_手入力可能フラグ　
        /// </summary>
        public bool CanInput { get; set; }

        /// <summary>
        /// フォーマットデータ情報_固定値書込可フラグ　
        /// </summary>
        public bool CanDefaultValue { get; set; }

        /// <summary>
        /// 日時情報の値フォーマット文字列リスト
        /// </summary>
        public static List<DateTimeFormat> DateTimeFormatInfos { get; set; }
        #endregion

        #region Init

        // 以下の%はフォーマット文字列なので、IntelliSenseエラー警告で表示されるが問題ない

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static DateTimeFormat()
        {
            // Catalogue of the tokens in display order, grouped as year, month, day, day and week
            // of year, weekday, hour, minute, AM/PM and ten-day period. For each token, Length
            // equals the amount AnalyzeDateTimeFormat adds to nMaxLength for it. CanInput marks
            // the tokens AnalyzeDateTimeFormat accepts for hand entry, and exactly those tokens
            // get digit placeholders in GetMaskString. Name and Example are fetched once here,
            // when the class is first used, not each time the list is read.
            List<DateTimeFormat> dateFormats = new List<DateTimeFormat>() {
                #region "西暦"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearFourDigitName) , Format = "%YYYY%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearFourDigitExample), Length = 4, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearTwoDigitName) , Format = "%YY%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearTwoDigitExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearTwoDigitRightName) , Format = "%_Y%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearTwoDigitRightExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearOneDigitName) , Format = "%Y%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.YearOneDigitExample), Length = 1, CanInput = false, CanDefaultValue = true },

                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JapaneseYearName) , Format = "%XX%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JapaneseYearExample), Length = 2, CanInput = false, CanDefaultValue = false },
                #endregion
                #region "月"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthName) , Format = "%MM%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthTwoDigitName) , Format = "%0M%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthTwoDigitExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthTwoDigitRightName) , Format = "%_M%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthTwoDigitRightExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthEnglishName) , Format = "%MMM%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MonthEnglishExample), Length = 3, CanInput = false, CanDefaultValue = true },
                #endregion
                #region "日"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.DayName) , Format = "%DD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.DayExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.DayTwoDigitName) , Format = "%0D%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.DayTwoDigitExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.DayTwoDigitRightName) , Format = "%_D%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.DayTwoDigitRightExample), Length = 2, CanInput = true, CanDefaultValue = true },
                #endregion
                #region "年通算日"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearThreeDigitName) , Format = "%03JD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearThreeDigitExample), Length = 3, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearThreeDigitLeftName) , Format = "%3JD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearThreeDigitLeftExample), Length = 3, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearThreeDigitRightName) , Format = "%_3JD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearThreeDigitRightExample), Length = 3, CanInput = false, CanDefaultValue = false },

                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearTwoDigitName) , Format = "%02JD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearTwoDigitExample), Length = 2, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearTwoDigitLeftName) , Format = "%2JD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearTwoDigitLeftExample), Length = 2, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearTwoDigitRightName) , Format = "%_2JD%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianDayOfYearTwoDigitRightExample), Length = 2, CanInput = false, CanDefaultValue = false },

                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhZeroName) , Format = "%0JW%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhZeroExample), Length = 2, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhZeroLeftName) , Format = "%JW%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhZeroLeftExample), Length = 2, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhZeroRightName) , Format = "%_JW%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhZeroRightExample), Length = 2, CanInput = false, CanDefaultValue = false },

                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhOneName) , Format = "%0jw%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhOneExample), Length = 2, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhOneLeftName) , Format = "%jw%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhOneLeftExample), Length = 2, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhOneRightName) , Format = "%_jw%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.JulianWeekOfYearStartWidhOneRightExample), Length = 2, CanInput = false, CanDefaultValue = false },
                #endregion
                #region "曜日"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.WeekNumericName) , Format = "%W%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.WeekNumericExample), Length = 1, CanInput = true, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.WeekJapaneseName) , Format = "%WW%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.WeekJapaneseExample), Length = 2, CanInput = false, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.WeekEnglishName) , Format = "%ww%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.WeekEnglishExample), Length = 3, CanInput = false, CanDefaultValue = true },
                #endregion
                #region "時"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour12HName) , Format = "%HH%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour12HExample), Length = 2, CanInput = false, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour12HTowDigitName) , Format = "%0H%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour12HTowDigitExample), Length = 2, CanInput = false, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour12HTowDigitRightName) , Format = "%_H%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour12HTowDigitRightExample), Length = 2, CanInput = false, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour24HName) , Format = "%2H%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour24HExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour24HTowDigitName) , Format = "%02H%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour24HTowDigitExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour24HTowDigitRightName) , Format = "%_2H%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.Hour24HTowDigitRightExample), Length = 2, CanInput = true, CanDefaultValue = true },
                #endregion
                #region "分"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MinuteName) , Format = "%FF%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MinuteExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MinuteTowDigitName) , Format = "%0F%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MinuteTowDigitExample), Length = 2, CanInput = true, CanDefaultValue = true },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.MinuteTowDigitRightName) , Format = "%_F%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.MinuteTowDigitRightExample), Length = 2, CanInput = true, CanDefaultValue = true },
                #endregion
                #region "午前/午後"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.APJapaneseName) , Format = "%AP%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.APJapaneseExample), Length = 4, CanInput = false, CanDefaultValue = false },
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.apName) , Format = "%ap%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.apExample), Length = 2, CanInput = false, CanDefaultValue = false },
                #endregion
                #region "旬"
                new DateTimeFormat { Name = Manager.GetString(Const.ResourceKey.DateTimeFormat.SNName) , Format = "%SN%", Example = Manager.GetString(Const.ResourceKey.DateTimeFormat.SNExample), Length = 4, CanInput = false, CanDefaultValue = false },
                #endregion
            };
            // AnalyzeDateTimeFormat looks up CanInput through this public static property. Because
            // the property has a public setter, anything assigned to it later replaces this
            // catalogue for that check.
            DateTimeFormatInfos = dateFormats;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// フォーマットデータの値を取得する。
        /// </summary>
        /// <param name="sFormat">フォーマット文字列</param>
        /// <param name="oDateTime">日時情報</param>
        /// <param name="oEncoding">エンコーディングインスタンス</param>
        /// <param name="bIsConvertWide">全角変換フラグ</param>
        /// <returns></returns>
        public static string GetValue(string sFormat, DateTime oDateTime, MLEncoding oEncoding, bool bIsConvertWide)
        {
            // Fixed English abbreviations indexed by Month - 1, so month 1 gives index 0, "Jan".
            // %MMM% therefore never depends on the current culture's month names.
            string[] sMonths = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

            // Output buffer. It stays empty when sFormat is null or empty, so GetValue returns an
            // empty string rather than null in that case.
            StringBuilder oSB = new StringBuilder();

            // A null format is treated like an empty one and skips the scan entirely, so neither
            // oDateTime nor oEncoding is touched.
            if (string.IsNullOrEmpty(sFormat) == false)
            {
                // nPosition is the index of the first character not yet copied or consumed. Each
                // pass moves it past the closing % of one token.
                int nPosition = 0;
                // Each pass handles one stretch of literal text and then one %...% token. The loop
                // ends only through the breaks taken when no further % exists or when an opening %
                // has no partner. Percent signs pair strictly left to right. In "A%B%%YY%", the
                // text "%B%" is taken as a token (unknown, so it is copied as is), and "%YY%" is
                // then read as the next token.
                while (true)
                {
                    //文字開始位置検索
                    int nStart = sFormat.IndexOf("%", nPosition);
                    //検索できなかった場合は終了
                    if (nStart == -1 || nStart >= sFormat.Length)
                    {
                        //文字数が残っている場合は、文字列を追記
                        if (sFormat.Length - nPosition > 0)
                        {
                            // Trailing literal text after the last token, such as "h" in "%2H%h",
                            // is copied unchanged before the loop ends.
                            oSB.Append(sFormat.Substring(nPosition, sFormat.Length - nPosition));
                            break;
                        }
                        else
                        {
                            // Nothing is left after the last token, for example when the format
                            // ends exactly in a closing %, so the loop simply ends.
                            break;
                        }
                    }

                    // Literal text between the previous token and this %, such as "/" in
                    // "%YYYY%/%0M%", is copied as is and never wide-converted, even when
                    // bIsConvertWide is set.
                    if (nStart > nPosition)
                    {
                        oSB.Append(sFormat.Substring(nPosition, nStart - nPosition));
                    }

                    //文字終了位置検索
                    int nEnd = sFormat.IndexOf("%", nStart + 1);
                    //検索できなかった場合は終了(フォーマットされていない半端な文字が発生)
                    if (nEnd == -1)
                    {
                        // An opening % with no closing partner. The rest of the string from that %
                        // on, for example "%YY" in "A%YY", is copied literally instead of being
                        // interpreted.
                        if (sFormat.Length - nStart > 0)
                        {
                            oSB.Append(sFormat.Substring(nStart, sFormat.Length - nStart));
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }

                    //検索した文字列を取得
                    string sFormatData = sFormat.Substring(nStart, nEnd - nStart + 1);

                    // Token matching is exact and case-sensitive and includes both % signs. "%WW%"
                    // is the Japanese weekday while "%ww%" is the English one, and "%JW%" counts
                    // weeks from 00 while "%jw%" counts from 01. Cases that check bIsConvertWide
                    // pass their text through oEncoding.ConvertWideString only when that flag is
                    // set. The day-of-year tokens also call oEncoding.RightB whatever the flag is.
                    switch (sFormatData)
                    {
                        #region "西暦(YYYY)"
                        // %YYYY% uses the custom "yyyy" specifier: the year as at least four
                        // digits, zero-padded if shorter.
                        case "%YYYY%":
                            {
                                //西暦4桁
                                string sValue = oDateTime.ToString("yyyy");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // %YY% uses "yy", the last two digits of the year zero-padded, so a year
                        // ending in 05 gives "05".
                        case "%YY%":
                            {
                                //西暦2桁
                                string sValue = oDateTime.ToString("yy");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "%y" is the single-character custom specifier; the leading % stops .NET
                        // from reading a lone "y" as the standard year-month pattern. It gives the
                        // year modulo 100 without padding, and "{0, 2}" then right-aligns that in
                        // two characters. A year ending in 05 becomes " 5", and one ending in 23
                        // stays "23".
                        case "%_Y%":
                            {
                                //西暦2桁右詰半角スペース埋め
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%y"));
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // %Y% is the last digit only, computed as Year % 10, so any year ending in
                        // 0 gives "0".
                        case "%Y%":
                            {
                                //西暦下1桁
                                string sValue = (oDateTime.Year % 10).ToString();
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // %XX% is the year number within the Japanese era that
                        // JapaneseCalendar.GetYear assigns to the date, unpadded. For dates before
                        // the earliest one JapaneseCalendar supports, GetYear throws
                        // ArgumentOutOfRangeException, and that exception leaves GetValue.
                        case "%XX%":
                            {
                                //和暦(JIS)
                                string sValue = new JapaneseCalendar().GetYear(oDateTime).ToString();
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        #endregion
                        #region "月(MM)"
                        // "%M" gives the month without padding, 1 to 12, so month 3 yields "3" and
                        // month 11 yields "11".
                        case "%MM%":
                            {
                                //月2桁
                                string sValue = oDateTime.ToString("%M");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "MM" zero-pads to two digits, so month 3 yields "03".
                        case "%0M%":
                            {
                                //月2桁右詰0詰め
                                string sValue = oDateTime.ToString("MM");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // The unpadded month is right-aligned to two places with a space, so month
                        // 3 yields " 3" and month 12 yields "12".
                        case "%_M%":
                            {
                                //月2桁右詰半角スペース埋め
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%M"));
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // The index is Month - 1 because Month runs from 1 to 12 and the array
                        // starts at 0. Month 12 gives index 11, "Dec", and the lookup can never go
                        // out of range for a valid DateTime.
                        case "%MMM%":
                            {
                                //月英語
                                string sValue = sMonths[oDateTime.Month - 1];
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        #endregion
                        #region "日(DD)"
                        // "%d" is the day of the month without padding, 1 to 31, so day 7 gives
                        // "7".
                        case "%DD%":
                            {
                                //日2桁
                                string sValue = oDateTime.ToString("%d");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "dd" zero-pads, so day 7 gives "07".
                        case "%0D%":
                            {
                                //日2桁右詰0詰め
                                string sValue = oDateTime.ToString("dd");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // Space-padded right alignment in two characters, so day 7 gives " 7" and
                        // day 25 gives "25".
                        case "%_D%":
                            {
                                //日2桁右詰半角スペース埋め
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%d"));
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        #endregion
                        #region "年通算日"
                        // The six day-of-year tokens differ only in composite format and digit
                        // count. "D3" and "D2" zero-pad, "{0}" leaves the number as is, and "{0,
                        // n}" pads with leading spaces. The helper first reduces the day of the
                        // year to its last nDigit digits; for example, day 45 gives "045" here.
                        case "%03JD%":
                            {
                                //年通算日3桁0詰め
                                oSB.Append(GetJulianDayOfYearValue("{0:D3}", 3, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // %3JD% is the plain number: day 7 gives "7" and day 123 gives "123".
                        case "%3JD%":
                            {
                                //年通算日3桁左詰
                                oSB.Append(GetJulianDayOfYearValue("{0}", 3, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // %_3JD% right-aligns to three characters with spaces: day 7 gives "  7"
                        // and day 45 gives " 45".
                        case "%_3JD%":
                            {
                                //年通算日3桁右詰半角スペース埋め
                                oSB.Append(GetJulianDayOfYearValue("{0, 3}", 3, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // The two-digit variants keep only the day of the year modulo 100, so day
                        // 123 gives "23" and day 207 gives "07" with this zero-padded form.
                        case "%02JD%":
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0:D2}", 2, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Unpadded two-digit form: day 207 becomes 207 % 100 = 7, which gives "7".
                        case "%2JD%":
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0}", 2, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Space-padded two-digit form: day 207 gives " 7" and day 123 gives "23".
                        case "%_2JD%":
                            {
                                oSB.Append(GetJulianDayOfYearValue("{0, 2}", 2, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Week-of-year tokens. The second argument is the starting number, 0 for
                        // the upper-case JW family and 1 for the lower-case jw family. The format
                        // chooses zero padding, no padding or space padding, as with the
                        // day-of-year tokens.
                        case "%0JW%":
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0:D2}", 0, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Unpadded week number counted from 0, so the first week gives "0".
                        case "%JW%":
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0}", 0, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Week number counted from 0, right-aligned in two characters, so the
                        // first week gives " 0".
                        case "%_JW%":
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0, 2}", 0, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Zero-padded week number counted from 1, so the first week gives "01".
                        case "%0jw%":
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0:D2}", 1, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Unpadded week number counted from 1, so the first week gives "1".
                        case "%jw%":
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0}", 1, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        // Week number counted from 1, right-aligned in two characters, so the
                        // first week gives " 1".
                        case "%_jw%":
                            {
                                oSB.Append(GetJulianWeekOfYearValue("{0, 2}", 1, oDateTime, oEncoding, bIsConvertWide));
                                break;
                            }
                        #endregion
                        #region "曜日(dd)"
                        // %W% is a weekday digit: Sunday is 0 and Saturday is 6, the same
                        // numbering as the DayOfWeek enum values. Wide conversion is applied per
                        // case when requested.
                        case "%W%":
                            {
                                //曜日数値
                                switch (oDateTime.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        {
                                            string sValue = "0";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Monday:
                                        {
                                            string sValue = "1";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Tuesday:
                                        {
                                            string sValue = "2";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Wednesday:
                                        {
                                            string sValue = "3";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Thursday:
                                        {
                                            string sValue = "4";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Friday:
                                        {
                                            string sValue = "5";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Saturday:
                                        {
                                            string sValue = "6";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                }
                                break;
                            }
                        // %WW% appends a single kanji for the weekday. It skips wide conversion
                        // because these characters are already full width, and
                        // AnalyzeDateTimeFormat adds a fixed 2, not a multiple of the wide width,
                        // for this token.
                        case "%WW%":
                            {
                                //曜日2桁
                                switch (oDateTime.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        {
                                            oSB.Append("日");
                                            break;
                                        }
                                    case DayOfWeek.Monday:
                                        {
                                            oSB.Append("月");
                                            break;
                                        }
                                    case DayOfWeek.Tuesday:
                                        {
                                            oSB.Append("火");
                                            break;
                                        }
                                    case DayOfWeek.Wednesday:
                                        {
                                            oSB.Append("水");
                                            break;
                                        }
                                    case DayOfWeek.Thursday:
                                        {
                                            oSB.Append("木");
                                            break;
                                        }
                                    case DayOfWeek.Friday:
                                        {
                                            oSB.Append("金");
                                            break;
                                        }
                                    case DayOfWeek.Saturday:
                                        {
                                            oSB.Append("土");
                                            break;
                                        }
                                }
                                break;
                            }
                        // %ww% uses fixed English three-letter names, independent of the current
                        // culture, and wide-converts them when requested.
                        case "%ww%":
                            {
                                //曜日3桁
                                switch (oDateTime.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        {
                                            string sValue = "Sun";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Monday:
                                        {
                                            string sValue = "Mon";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Tuesday:
                                        {
                                            string sValue = "Tue";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Wednesday:
                                        {
                                            string sValue = "Wed";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Thursday:
                                        {
                                            string sValue = "Thu";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Friday:
                                        {
                                            string sValue = "Fri";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                    case DayOfWeek.Saturday:
                                        {
                                            string sValue = "Sat";
                                            if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                            oSB.Append(sValue);
                                            break;
                                        }
                                }
                                break;
                            }
                        #endregion
                        #region "時間(HH)"
                        // "%h" is the 12-hour clock without padding, 1 to 12. Hour 0 and hour 12
                        // both give "12", and hour 15 gives "3".
                        case "%HH%":
                            {
                                //12時間表示(時)
                                string sValue = oDateTime.ToString("%h");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "hh" is the zero-padded 12-hour clock: hour 9 and hour 21 both give
                        // "09".
                        case "%0H%":
                            {
                                //12時間表示0詰
                                string sValue = oDateTime.ToString("hh");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // The 12-hour value is right-aligned in two characters with a space, so
                        // hour 21 gives " 9" and hour 23 gives "11".
                        case "%_H%":
                            {
                                //12時間表示右詰半角スペース埋め
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%h"));
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "%H" is the 24-hour clock without padding, 0 to 23, so hour 7 gives "7".
                        case "%2H%":
                            {
                                //24時間表示(時)
                                string sValue = oDateTime.ToString("%H");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "HH" zero-pads the 24-hour value, so hour 7 gives "07" and hour 0 gives
                        // "00".
                        case "%02H%":
                            {
                                //24時間表示0詰
                                string sValue = oDateTime.ToString("HH");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // The 24-hour value is space-padded to two characters, so hour 7 gives "
                        // 7".
                        case "%_2H%":
                            {
                                //24時間表示(時)
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%H"));
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        #endregion
                        #region "分(FF)"
                        // "%m" is minutes without padding, 0 to 59. Lower-case m means minutes in
                        // .NET custom formats, while upper-case M means month.
                        case "%FF%":
                            {
                                //分
                                string sValue = oDateTime.ToString("%m");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // "mm" zero-pads, so minute 5 gives "05".
                        case "%0F%":
                            {
                                //分0詰
                                string sValue = oDateTime.ToString("mm");
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        // Minutes are right-aligned in two characters with a space, so minute 5
                        // gives " 5".
                        case "%_F%":
                            {
                                //分右詰半角スペース埋め
                                string sValue = string.Format("{0, 2}", oDateTime.ToString("%m"));
                                if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                oSB.Append(sValue);
                                break;
                            }
                        #endregion
                        #region "午前/午後"
                        // Hour 12 and later counts as afternoon (午後), and hours 0 to 11 as morning
                        // (午前). Like %WW%, this text is appended without wide conversion, and
                        // AnalyzeDateTimeFormat adds a fixed 4 for it.
                        case "%AP%":
                            {
                                //日本語
                                if (oDateTime.Hour >= 12)
                                {
                                    oSB.Append("午後");
                                }
                                else
                                {
                                    oSB.Append("午前");
                                }
                                break;
                            }
                        // Uses the same noon boundary as %AP%: hour 12 gives "PM" and hour 0 gives
                        // "AM". Unlike the Japanese form, this text is wide-converted when
                        // requested.
                        case "%ap%":
                            //英語PM/AM
                            {
                                if (oDateTime.Hour >= 12)
                                {
                                    string sValue = "PM";
                                    if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                    oSB.Append(sValue);
                                }
                                else
                                {
                                    string sValue = "AM";
                                    if (bIsConvertWide) { sValue = oEncoding.ConvertWideString(sValue); }
                                    oSB.Append(sValue);
                                }
                                break;
                            }
                        #endregion
                        #region "旬"
                        // Splits the month by day number into thirds: days 1 to 10 give 上旬, days
                        // 11 to 20 give 中旬, and day 21 to the end of the month gives 下旬. Day 10 is
                        // still 上旬, and days 28 to 31 all fall into 下旬.
                        case "%SN%":
                            {
                                //SN 上旬中旬下旬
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
                                break;
                            }
                        #endregion
                        // Unknown tokens, including text caught between two literal percent signs,
                        // are copied with both % signs intact, so "%ABC%" stays "%ABC%".
                        default:
                            {
                                oSB.Append(sFormatData);
                                break;
                            }
                    }

                    // Scanning resumes right after the closing %, so that % cannot also open the
                    // next token.
                    nPosition = nEnd + 1;
                }
            }

            return oSB.ToString();
        }

        /// <summary>
        /// 指定したフォーマット文字列に指定曜日をセットし、印字データを作成する。
        /// </summary>
        /// <param name="sFormat">フォーマット文字列</param>
        /// <param name="eWeek">指定曜日</param>
        /// <returns></returns>
        public static string GetInputWeekValue(string sFormat, DayOfWeek eWeek)
        {
            // Uses the same scan as GetValue, but only %W% is replaced, by the digit for eWeek.
            // Every other token, whether GetValue knows it or not, is copied verbatim with its %
            // signs.
            StringBuilder oSB = new StringBuilder();

            if (string.IsNullOrEmpty(sFormat) == false)
            {
                // The pairing rules are the same as in GetValue: literal text is copied, and an
                // opening % without a partner is copied together with the rest of the string.
                int nPosition = 0;
                while (true)
                {
                    //文字開始位置検索
                    int nStart = sFormat.IndexOf("%", nPosition);
                    //検索できなかった場合は終了
                    if (nStart == -1 || nStart >= sFormat.Length)
                    {
                        //文字数が残っている場合は、文字列を追記
                        if (sFormat.Length - nPosition > 0)
                        {
                            oSB.Append(sFormat.Substring(nPosition, sFormat.Length - nPosition));
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (nStart > nPosition)
                    {
                        oSB.Append(sFormat.Substring(nPosition, nStart - nPosition));
                    }

                    //文字終了位置検索
                    int nEnd = sFormat.IndexOf("%", nStart + 1);
                    //検索できなかった場合は終了(フォーマットされていない半端な文字が発生)
                    if (nEnd == -1)
                    {
                        if (sFormat.Length - nStart > 0)
                        {
                            oSB.Append(sFormat.Substring(nStart, sFormat.Length - nStart));
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }

                    //検索した文字列を取得
                    string sFormatData = sFormat.Substring(nStart, nEnd - nStart + 1);

                    // Only the exact token %W% is substituted. No wide conversion is applied here,
                    // so the digit is always the plain ASCII character.
                    if (sFormatData == "%W%")
                    {
                        #region "曜日(dd)"
                        //曜日数値
                        switch (eWeek)
                        {
                            // eWeek maps to 0 for Sunday through 6 for Saturday. A value outside
                            // the seven named members matches no case, so nothing is appended and
                            // the token disappears from the output.
                            case DayOfWeek.Sunday:
                                {
                                    oSB.Append("0");
                                    break;
                                }
                            case DayOfWeek.Monday:
                                {
                                    oSB.Append("1");
                                    break;
                                }
                            case DayOfWeek.Tuesday:
                                {
                                    oSB.Append("2");
                                    break;
                                }
                            case DayOfWeek.Wednesday:
                                {
                                    oSB.Append("3");
                                    break;
                                }
                            case DayOfWeek.Thursday:
                                {
                                    oSB.Append("4");
                                    break;
                                }
                            case DayOfWeek.Friday:
                                {
                                    oSB.Append("5");
                                    break;
                                }
                            case DayOfWeek.Saturday:
                                {
                                    oSB.Append("6");
                                    break;
                                }
                        }
                        #endregion
                    }
                    else
                    {
                        // Any other token, for example "%YYYY%" or "%WW%", passes through
                        // unchanged for whatever processes the string next.
                        oSB.Append(sFormatData);
                    }

                    // Scanning resumes after the closing %, just as in GetValue.
                    nPosition = nEnd + 1;
                }
            }

            // Returns an empty string when sFormat is null or empty.
            return oSB.ToString();
        }

        /// <summary>
        /// 日時情報フォーマットを解析し、日時印字情報であるか判別する。
        /// </summary>
        /// <param name="sFormat">フォーマット文字列</param>
        /// <param name="sCodePageName">コードページ名</param>
        /// <param name="nCount">日時フォーマット文字列数</param>
        /// <param name="bYear">年フラグ</param>
        /// <param name="bMonth">月フラグ</param>
        /// <param name="bDay">日フラグ</param>
        /// <param name="bHour">時フラグ</param>
        /// <param name="bMinute">分フラグ</param>
        /// <param name="bWeek">週フラグ</param>
        /// <param name="bOther">その他フラグ</param>
        /// <param name="nMaxLength">最大文字数</param>
        /// <param name="nMaxMultiByteLength">最大文字数(マルチバイト文字)</param>
        /// <param name="bCanInput">手入力フラグ</param>
        /// <returns></returns>
        public static bool AnalyzeDateTimeFormat(string sFormat, string sCodePageName, out int nCount, out bool bYear, out bool bMonth, out bool bDay, out bool bHour, out bool bMinute, out bool bWeek, out bool bOther, out int nMaxLength, out int nMaxMultiByteLength, out bool bCanInput)
        {
            // Every out parameter gets its default first, as C# requires before any return.
            // bCanInput starts as true, and the code below only ever clears it.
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

            if (string.IsNullOrEmpty(sFormat))
            {
                // For a null or empty format, the method returns false with all the defaults
                // above, including nCount 0 and bCanInput still true.
                return false;
            }

            // Set when a %...% token is not one of the known ones. It makes the method return
            // false at the end, even if known tokens were also found.
            bool bHasFormat = false;

            // The encoding built for sCodePageName supplies the LenB byte counts used for literal
            // text and for the multiplier below.
            MLEncoding oEncoding = new MLEncoding(sCodePageName);
            // The LenB of one full-width zero is used as the per-character width of wide text:
            // each token adds its length times this value to nMaxMultiByteLength. If the code page
            // counts that character as 2, %YYYY% adds 4 to nMaxLength and 8 to
            // nMaxMultiByteLength.
            int nMultiByteLength = oEncoding.LenB("０");

            // Scans with the same % pairing as GetValue, so the lengths below line up with what
            // GetValue would produce token by token.
            int nPosition = 0;
            while (true)
            {
                //文字開始位置検索
                int nStart = sFormat.IndexOf("%", nPosition);
                //検索できなかった場合は終了
                if (nStart == -1 || nStart >= sFormat.Length)
                {
                    //文字数が残っている場合は、文字列を追記
                    if (sFormat.Length - nPosition > 0)
                    {
                        // Trailing literal text sets bOther and adds its own LenB to both totals,
                        // not the wide multiple, since GetValue copies literal text without wide
                        // conversion.
                        bOther = true;
                        nMaxLength = nMaxLength + oEncoding.LenB(sFormat.Substring(nPosition, sFormat.Length - nPosition));
                        nMaxMultiByteLength = nMaxMultiByteLength + oEncoding.LenB(sFormat.Substring(nPosition, sFormat.Length - nPosition));
                        break;
                    }
                    else
                    {
                        break;
                    }
                }

                //発見した文字の前に文字がある場合
                if (nStart > nPosition)
                {
                    // Literal text before a token is measured the same way, so in "%YYYY%/%0M%"
                    // the "/" adds its LenB to both totals.
                    bOther = true;
                    nMaxLength = nMaxLength + oEncoding.LenB(sFormat.Substring(nPosition, nStart - nPosition));
                    nMaxMultiByteLength = nMaxMultiByteLength + oEncoding.LenB(sFormat.Substring(nPosition, nStart - nPosition));
                }

                //文字終了位置検索
                int nEnd = sFormat.IndexOf("%", nStart + 1);
                //検索できなかった場合は終了(フォーマットされていない半端な文字が発生)
                if (nEnd == -1)
                {
                    if (sFormat.Length - nStart > 0)
                    {
                        // An opening % with no partner is measured as literal text, together with
                        // everything after it, and ends the scan.
                        bOther = true;
                        nMaxLength = nMaxLength + oEncoding.LenB(sFormat.Substring(nStart, sFormat.Length - nStart));
                        nMaxMultiByteLength = nMaxMultiByteLength + oEncoding.LenB(sFormat.Substring(nStart, sFormat.Length - nStart));
                        break;
                    }
                    else
                    {
                        break;
                    }
                }

                //検索した文字列を取得
                string sType = sFormat.Substring(nStart, nEnd - nStart + 1);

                //半角と全角で長さは変わらないように見えて、どちらも1byte・2bytes扱いなので、これで問題ない
                switch (sType)
                {
                    #region "年(yy)"
                    // Each known token increments nCount and sets the flag for its category. If an
                    // earlier token had already set that flag, bCanInput is cleared: a format with
                    // two year tokens such as "%YYYY%%YY%" still returns true, but it cannot be
                    // entered by hand.
                    case "%YYYY%":
                        {
                            //年(yyyy)
                            nCount = nCount + 1;
                            if (bYear) { bCanInput = false; }
                            bYear = true;
                            // %YYYY% adds 4 characters to nMaxLength and 4 wide widths to
                            // nMaxMultiByteLength.
                            nMaxLength = nMaxLength + 4;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 4;
                            break;
                        }
                    // %YY% and %_Y% both give two characters in GetValue, so they share one size.
                    case "%YY%":
                    case "%_Y%":
                        {
                            //年(yy)
                            nCount = nCount + 1;
                            if (bYear) { bCanInput = false; }
                            bYear = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    // %Y% is a single digit, adding 1 and one wide width.
                    case "%Y%":
                        {
                            //年(y)
                            nCount = nCount + 1;
                            if (bYear) { bCanInput = false; }
                            bYear = true;
                            nMaxLength = nMaxLength + 1;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength;
                            break;
                        }
                    // %XX% counts as a year token, so combining it with %YYYY% also clears
                    // bCanInput. Its catalogue entry also has CanInput false, so on its own it
                    // clears bCanInput in the lookup below.
                    case "%XX%":
                        {
                            //和暦(JIS)
                            nCount = nCount + 1;
                            if (bYear) { bCanInput = false; }
                            bYear = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    #endregion
                    #region "月(MM)"
                    // Month tokens share the month flag; %MM% is budgeted at two characters.
                    case "%MM%":
                        {
                            //月(MM)
                            nCount = nCount + 1;
                            if (bMonth) { bCanInput = false; }
                            bMonth = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    // %0M% and %_M% always give exactly two characters in GetValue.
                    case "%0M%":
                    case "%_M%":
                        {
                            //月(MM)
                            nCount = nCount + 1;
                            if (bMonth) { bCanInput = false; }
                            bMonth = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    // %MMM% is three letters, so it adds 3 and three wide widths.
                    case "%MMM%":
                        {
                            //月(MM)
                            nCount = nCount + 1;
                            if (bMonth) { bCanInput = false; }
                            bMonth = true;
                            nMaxLength = nMaxLength + 3;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 3;
                            break;
                        }
                    #endregion
                    #region "日(dd)"
                    // Day-of-month tokens set the day flag, which the day-of-year and %SN% tokens
                    // also use.
                    case "%DD%":
                        {
                            //日(dd)
                            nCount = nCount + 1;
                            if (bDay) { bCanInput = false; }
                            bDay = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    // %0D% and %_D% always give two characters.
                    case "%0D%":
                    case "%_D%":
                        {
                            //日(dd)
                            nCount = nCount + 1;
                            if (bDay) { bCanInput = false; }
                            bDay = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    #endregion
                    #region "年通算日"
                    // Day-of-year tokens share the day flag, so "%0D%%03JD%" clears bCanInput. The
                    // three-digit forms add 3 here, and the two-digit forms below add 2.
                    case "%03JD%":
                    case "%3JD%":
                    case "%_3JD%":
                        {
                            nCount = nCount + 1;
                            if (bDay) { bCanInput = false; }
                            bDay = true;
                            nMaxLength = nMaxLength + 3;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 3;
                            break;
                        }
                    case "%02JD%":
                    case "%2JD%":
                    case "%_2JD%":
                        {
                            nCount = nCount + 1;
                            if (bDay) { bCanInput = false; }
                            bDay = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    // All six week-of-year tokens use the week flag, which they share with the
                    // weekday tokens, and each adds 2.
                    case "%0JW%":
                    case "%JW%":
                    case "%_JW%":
                    case "%0jw%":
                    case "%jw%":
                    case "%_jw%":
                        {
                            nCount = nCount + 1;
                            if (bWeek) { bCanInput = false; }
                            bWeek = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    #endregion
                    #region "曜日(dd)"
                    // %W% is one digit, adding 1 and one wide width.
                    case "%W%":
                        {
                            //曜日(dd)
                            nCount = nCount + 1;
                            if (bWeek) { bCanInput = false; }
                            bWeek = true;
                            nMaxLength = nMaxLength + 1;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength;
                            break;
                        }
                    // %WW% adds a fixed 2 to both totals instead of using the multiplier, since
                    // GetValue appends its kanji without conversion.
                    case "%WW%":
                        {
                            //曜日(ddd)
                            nCount = nCount + 1;
                            if (bWeek) { bCanInput = false; }
                            bWeek = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + 2;
                            break;
                        }
                    // %ww% is three letters and is wide-convertible, so it uses the multiplier.
                    case "%ww%":
                        {
                            //曜日
                            nCount = nCount + 1;
                            if (bWeek) { bCanInput = false; }
                            bWeek = true;
                            nMaxLength = nMaxLength + 3;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 3;
                            break;
                        }
                    #endregion
                    #region "時間(HH)"
                    // The 12-hour tokens share the hour flag with the 24-hour tokens and the AM/PM
                    // tokens, and each adds 2.
                    case "%HH%":
                        {
                            //12時間表示(時)
                            nCount = nCount + 1;
                            if (bHour) { bCanInput = false; }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    case "%0H%":
                    case "%_H%":
                        //12時間表示
                        {
                            nCount = nCount + 1;
                            if (bHour) { bCanInput = false; }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    // The 24-hour tokens also add 2; unlike the 12-hour ones, their catalogue
                    // entries allow hand entry.
                    case "%2H%":
                        {
                            //24時間表示(時)
                            nCount = nCount + 1;
                            if (bHour) { bCanInput = false; }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    case "%02H%":
                    case "%_2H%":
                        {
                            nCount = nCount + 1;
                            if (bHour) { bCanInput = false; }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    #endregion
                    #region "分(FF)"
                    // Minute tokens set the minute flag and add 2 each.
                    case "%FF%":
                        {
                            nCount = nCount + 1;
                            if (bMinute) { bCanInput = false; }
                            bMinute = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    case "%0F%":
                    case "%_F%":
                        {
                            nCount = nCount + 1;
                            if (bMinute) { bCanInput = false; }
                            bMinute = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    #endregion
                    #region "午前/午後"
                    // %AP% shares the hour flag, so "%2H%%AP%" clears bCanInput. Like %WW%, it
                    // adds a fixed 4 to both totals because GetValue appends it unconverted.
                    case "%AP%":
                        {
                            //日本語
                            nCount = nCount + 1;
                            if (bHour) { bCanInput = false; }
                            bHour = true;
                            nMaxLength = nMaxLength + 4;
                            nMaxMultiByteLength = nMaxMultiByteLength + 4;
                            break;
                        }
                    // %ap% is two letters, wide-convertible, so it uses the multiplier.
                    case "%ap%":
                        {
                            //英語
                            nCount = nCount + 1;
                            if (bHour) { bCanInput = false; }
                            bHour = true;
                            nMaxLength = nMaxLength + 2;
                            nMaxMultiByteLength = nMaxMultiByteLength + nMultiByteLength * 2;
                            break;
                        }
                    #endregion
                    #region "旬"
                    // %SN% shares the day flag with %DD% and the day-of-year tokens, and adds a
                    // fixed 4 to both totals.
                    case "%SN%":
                        {
                            //旬
                            nCount = nCount + 1;
                            if (bDay) { bCanInput = false; }
                            bDay = true;
                            nMaxLength = nMaxLength + 4;
                            nMaxMultiByteLength = nMaxMultiByteLength + 4;
                            break;
                        }
                    #endregion
                    default:
                        //上記以外のフォーマット
                        {
                            // For an unknown token, bHasFormat forces a false result and bOther is
                            // set. The token's own LenB is added to nMaxLength, and
                            // nMaxMultiByteLength is left as it was.
                            bHasFormat = true;

                            bOther = true;
                            nMaxLength = nMaxLength + oEncoding.LenB(sType);
                            break;
                        }
                }

                //入力可能フラグがたっている場合、手入力できないフォーマットであれば入力可能フラグを落とす
                if (bCanInput)
                {
                    // While bCanInput is still true, the token must appear in DateTimeFormatInfos
                    // with CanInput set. An unknown token (no entry, so xItem is null) or a token
                    // such as %MMM% or %XX% clears it. Literal text is never looked up, so
                    // separators such as "/" do not affect bCanInput. Once bCanInput is false, the
                    // lookup is skipped.
                    var xItem = DateTimeFormatInfos.Where(oItem => oItem.Format.Equals(sType)).FirstOrDefault();
                    if (xItem == null || xItem.CanInput == false)
                    {
                        bCanInput = false;
                    }
                }

                // Scanning resumes after the closing % of the token just measured.
                nPosition = nEnd + 1;
            }

            //何も見つけられなかったら失格で
            if (nCount == 0)
            {
                // No recognised token at all, as with plain text or only unknown tokens, returns
                // false. The out values keep what was accumulated, such as bOther and nMaxLength.
                return false;
            }

            //見つからないフォーマットが出てきても失格で
            if (bHasFormat)
            {
                // Any unknown token makes the whole format invalid, even next to known ones:
                // "%YYYY%%ABC%" returns false with nCount 1.
                return false;
            }

            // True means at least one token was found and every token was known. For
            // "%YYYY%/%0M%/%0D%", the result is nCount 3, the year, month and day flags set,
            // bOther true from the slashes, bCanInput true, and nMaxLength 10 if each "/" is one
            // byte.
            return true;
        }

        /// <summary>
        /// 使用マスク種類を取得する。
        /// </summary>
        /// <param name="bIsUseMask">マスクを使用するか</param>
        /// <returns></returns>
        public static MaskType GetMaskType(bool bIsUseMask)
        {
            // Chooses the DevExpress Simple mask when masking is wanted, otherwise none.
            // GetMaskString produces the mask text that goes with the Simple type.
            return bIsUseMask ? MaskType.Simple : MaskType.None;
        }

        /// <summary>
        /// マスク文字列を取得する。
        /// </summary>
        /// <param name="sFormat">フォーマット文字列</param>
        /// <param name="sCodePageName">コードページ名</param>
        /// <returns></returns>
        public static string GetMaskString(string sFormat, string sCodePageName)
        {
            StringBuilder oSB = new StringBuilder();

            // A null or empty format gives an empty mask.
            if (string.IsNullOrEmpty(sFormat))
            {
                return oSB.ToString();
            }

            // Scans with the same % pairing as GetValue, so the mask positions line up with the
            // rendered text token by token.
            int nPosition = 0;
            while (true)
            {
                //文字開始位置検索
                int nStart = sFormat.IndexOf("%", nPosition);
                //検索できなかった場合は終了
                if (nStart == -1 || nStart >= sFormat.Length)
                {
                    //文字数が残っている場合は、文字列を追記
                    if (sFormat.Length - nPosition > 0)
                    {
                        // Trailing literal text is copied into the mask unchanged.
                        oSB.Append(sFormat.Substring(nPosition, sFormat.Length - nPosition));
                        break;
                    }
                    else
                    {
                        break;
                    }
                }

                if (nStart > nPosition)
                {
                    // Literal text between tokens, such as a "/" separator, is copied into the
                    // mask as is.
                    oSB.Append(sFormat.Substring(nPosition, nStart - nPosition));
                }

                //文字終了位置検索
                int nEnd = sFormat.IndexOf("%", nStart + 1);
                //検索できなかった場合は終了(フォーマットされていない半端な文字が発生)
                if (nEnd == -1)
                {
                    if (sFormat.Length - nStart > 0)
                    {
                        // An opening % with no partner is copied with the rest of the string.
                        oSB.Append(sFormat.Substring(nStart, sFormat.Length - nStart));
                        break;
                    }
                    else
                    {
                        break;
                    }
                }

                //検索した文字列を取得
                string sType = sFormat.Substring(nStart, nEnd - nStart + 1);

                // Tokens that the catalogue marks CanInput become runs of 9, one per unit of their
                // catalogue Length. Every other token stays in the mask as its literal text.
                switch (sType)
                {
                    #region "年(yy)"
                    // Append(9999) appends the integer's text "9999", the same as appending the
                    // string, giving four positions for the four-digit year.
                    case "%YYYY%":
                        {
                            //年(yyyy)
                            oSB.Append(9999);
                            break;
                        }
                    // %YY% and %_Y% both take two positions.
                    case "%YY%":
                    case "%_Y%":
                        {
                            //年(yy)
                            oSB.Append("99");
                            break;
                        }
                    #endregion
                    #region "月(MM)"
                    // Month tokens take two positions; Append(99) writes "99".
                    case "%MM%":
                        {
                            //月(MM)
                            oSB.Append(99);
                            break;
                        }
                    case "%0M%":
                    case "%_M%":
                        {
                            //月(MM)
                            oSB.Append(99);
                            break;
                        }
                    #endregion
                    #region "日(dd)"
                    // Day-of-month tokens take two positions. The day-of-year tokens are not
                    // input-capable and fall through to the default.
                    case "%DD%":
                        {
                            //日(dd)
                            oSB.Append(99);
                            break;
                        }
                    case "%0D%":
                    case "%_D%":
                        {
                            //日(dd)
                            oSB.Append(99);
                            break;
                        }
                    #endregion
                    #region "曜日(dd)"
                    // %W% is a single position, matching its one-digit output.
                    case "%W%":
                        {
                            //曜日(dd)
                            oSB.Append("9");
                            break;
                        }
                    #endregion
                    #region "時間(HH)"
                    // Only the 24-hour forms are input-capable, so only they get positions. The
                    // 12-hour forms fall through to the default.
                    case "%2H%":
                        {
                            //24時間表示(時)
                            oSB.Append(99);
                            break;
                        }
                    case "%02H%":
                    case "%_2H%":
                        {
                            oSB.Append(99);
                            break;
                        }
                    #endregion
                    #region "分(FF)"
                    // Minute tokens take two positions each.
                    case "%FF%":
                        {
                            oSB.Append(99);
                            break;
                        }
                    case "%0F%":
                    case "%_F%":
                        {
                            oSB.Append(99);
                            break;
                        }
                    #endregion
                    default:
                        //上記以外のフォーマット
                        {
                            // Anything else, including %Y%, %MMM%, %XX%, %WW% and the 12-hour
                            // tokens, is copied with its % signs.
                            oSB.Append(sType);
                            break;
                        }
                }

                nPosition = nEnd + 1;
            }

            return oSB.ToString();
        }
        #endregion

        /// <summary>
        /// 年通算日文字列取得
        /// </summary>
        /// <param name="sFormat">フォーマット文字列</param>
        /// <param name="nDigit">桁数</param>
        /// <param name="oDateTime">日時情報</param>
        /// <param name="oEncoding">エンコーディングインスタンス</param>
        /// <param name="bIsConvertWide">全角変換フラグ</param>
        /// <returns>印字文字列</returns>
        private static string GetJulianDayOfYearValue(string sFormat, int nDigit, DateTime oDateTime, MLEncoding oEncoding, bool bIsConvertWide)
        {
            // nUnit becomes 10 to the power nDigit: 1000 for 3 digits and 100 for 2. The modulo
            // below then keeps only the last nDigit digits of DayOfYear, which runs from 1 to 366.
            int nUnit = 1;

            // Multiplies by 10 once per digit; with nDigit 0, nUnit stays 1 and the modulo always
            // yields 0.
            for (int i = 0; i < nDigit; i++)
            {
                nUnit = nUnit * 10;
            }

            // Day 123 with nDigit 2 gives 123 % 100 = 23, and day 300 gives 0. With nDigit 3 the
            // value is unchanged, since 366 is below 1000.
            int nDayOfYear = oDateTime.DayOfYear % nUnit;

            // sFormat is a composite format with one argument: "{0:D3}" turns 45 into "045", "{0}"
            // into "45", and "{0, 3}" into " 45".
            string sValue = string.Format(sFormat, nDayOfYear);

            //右詰で指桁数分切り出しておく
            sValue = oEncoding.RightB(sValue, nDigit);

            // Wide conversion happens after the digits have been cut to nDigit, so the conversion
            // sees the final digits.
            if (bIsConvertWide)
            {
                sValue = oEncoding.ConvertWideString(sValue);
            }

            return sValue;
        }

        /// <summary>
        /// 年通算週文字列取得
        /// </summary>
        /// <param name="sFormat">フォーマット文字列</param>
        /// <param name="nStartWith">年通算週の開始(&0、&1)</param>
        /// <param name="oDateTime">日時情報</param>
        /// <param name="oEncoding">エンコーディングインスタンス</param>
        /// <param name="bIsConvertWide">全角変換フラグ</param>
        /// <returns>印字文字列</returns>
        private static string GetJulianWeekOfYearValue(string sFormat, int nStartWith, DateTime oDateTime, MLEncoding oEncoding, bool bIsConvertWide)
        {
            // Takes the weekday from the invariant culture's Gregorian calendar, so the current
            // culture's calendar does not affect the result.
            DayOfWeek eDayOfWeek = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(oDateTime);

            // Moves Monday to Wednesday forward three days, to the Thursday to Saturday of the
            // same Monday-based week. The week number is then taken from a day on or after that
            // week's Thursday. As a result, a late-December Monday to Wednesday in a week whose
            // Thursday is in January lands in week 1, as in ISO 8601 numbering. oDateTime is a
            // value-type copy, so the caller's value is unchanged.
            if (eDayOfWeek >= DayOfWeek.Monday && eDayOfWeek <= DayOfWeek.Wednesday)
            {
                oDateTime = oDateTime.AddDays(3);
            }

            // FirstFourDayWeek with Monday as the first day gives 1 to 53, and subtracting 1 gives
            // 0 to 52. An early-January date whose week belongs to the previous year gets that
            // year's 52 or 53, so 51 or 52 here.
            int nWeekOfYear = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(oDateTime, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday) - 1;

            // nStartWith 0 keeps the range 0 to 52, while 1 shifts it to 1 to 53. Calendar week 10
            // becomes 9, which gives "09" for %0JW% and "10" for %0jw%.
            string sValue = string.Format(sFormat, nWeekOfYear + nStartWith);

            // Wide conversion is applied only when requested, after formatting, so padding spaces
            // are converted along with the digits.
            if (bIsConvertWide)
            {
                sValue = oEncoding.ConvertWideString(sValue);
            }

            return sValue;
        }
    }
}
