/*
 * Holds a partial date and time in which year, month, day, hour and minute use -1 to mean unset
 * and the day of week uses null. Each property raises a change notification through the base class
 * when its value actually changes. GetInputTime builds an instance by walking a format string of
 * percent-delimited tokens against an input string: it reads digits for each token, matches every
 * other format character literally, and returns null on any mismatch. Merge copies over only the
 * fields another instance has set. GetDateTime fills the unset fields from a base date, uses
 * IsDate to test the day, and rolls an out-of-range day into a neighbouring month.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class InputTime : MLDataBase
    {
        #region メンバー変数

        /// <summary>年</summary>
        private int m_nYear;
        /// <summary>月</summary>
        private int m_nMonth;
        /// <summary>日</summary>
        private int m_nDay;
        /// <summary>時</summary>
        private int m_nHour;
        /// <summary>分</summary>
        private int m_nMinute;

        /// <summary>曜日</summary>
        private DayOfWeek? m_eWeek;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InputTime()
        {
            // -1 is the unset sentinel that every Has property tests, so a fresh instance reports
            // no field as set; Week uses null for the same purpose.
            this.m_nYear = -1;
            this.m_nMonth = -1;
            this.m_nDay = -1;
            this.m_nHour = -1;
            this.m_nMinute = -1;
            this.m_eWeek = null;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 年
        /// </summary>
        /// <remarks>
        /// • 初期値：-1<br />
        /// • 設定可能値：整数<br />
        /// 　　　　　　　但し、"-1"は未設定時の初期値として予約しています。
        /// </remarks>
        public int Year
        {
            get { return this.m_nYear; }
            set
            {
                // The value is stored and NotifyPropertyChanged called only when it differs, so
                // assigning the current value raises nothing; no range is enforced, and assigning
                // -1 makes HasYear false again.
                if (value != this.m_nYear)
                {
                    this.m_nYear = value;
                    this.NotifyPropertyChanged("Year");
                }
            }
        }

        /// <summary>
        /// 月
        /// </summary>
        /// <remarks>
        /// • 初期値：-1<br />
        /// • 設定可能値：1 〜 12<br />
        /// 　　　　　　　但し、"-1"は未設定時の初期値として予約しています。
        /// </remarks>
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
        /// 日
        /// </summary>
        /// <remarks>
        /// • 初期値：-1<br />
        /// • 設定可能値：0 〜 31<br />
        /// 　　　　　　　但し、"-1"は未設定時の初期値として予約しています。
        /// </remarks>
        public int Day
        {
            get { return this.m_nDay; }
            set
            {
                // Day 0 is accepted because GetDateTime turns it into the last day of the previous
                // month.
                if (value != this.m_nDay)
                {
                    this.m_nDay = value;
                    this.NotifyPropertyChanged("Day");
                }
            }
        }

        /// <summary>
        /// 時
        /// </summary>
        /// <remarks>
        /// • 初期値：-1<br />
        /// • 設定可能値：0 〜 23<br />
        /// 　　　　　　　但し、"-1"は未設定時の初期値として予約しています。
        /// </remarks>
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
        /// 分
        /// </summary>
        /// <remarks>
        /// • 初期値：-1<br />
        /// • 設定可能値：0 〜 59<br />
        /// 　　　　　　　但し、"-1"は未設定時の初期値として予約しています。
        /// </remarks>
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
        /// 曜日
        /// </summary>
        /// <remarks>
        /// • 初期値：null<br />
        /// • 設定可能値：0 〜 6<br />
        /// </remarks>
        public DayOfWeek? Week
        {
            get { return this.m_eWeek; }
            set
            {
                if (value != this.m_eWeek)
                {
                    this.m_eWeek = value;
                    this.NotifyPropertyChanged("Week");
                }
            }
        }

        /// <summary>
        /// 年に値が入っているか
        /// </summary>
        public bool HasYear
        {
            // The Has properties compare against -1 (HasWeek against null), so a field holding -1
            // from any source reads as unset.
            get { return (this.m_nYear != -1); }
        }

        /// <summary>
        /// 月に値が入っているか
        /// </summary>
        public bool HasMonth
        {
            get { return (this.m_nMonth != -1); }
        }

        /// <summary>
        /// 日に値が入っているか
        /// </summary>
        public bool HasDay
        {
            get { return (this.m_nDay != -1); }
        }

        /// <summary>
        /// 時に値が入っているか
        /// </summary>
        public bool HasHour
        {
            get { return (this.m_nHour != -1); }
        }

        /// <summary>
        /// 分に値が入っているか
        /// </summary>
        public bool HasMinute
        {
            get { return (this.m_nMinute != -1); }
        }

        /// <summary>
        /// 曜日に値が入っているか
        /// </summary>
        public bool HasWeek
        {
            get { return this.m_eWeek.HasValue; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Fields are assigned directly rather than through the properties, so the new instance
            // raises no change notifications while it is filled.
            return new InputTime()
            {
                m_nYear = this.m_nYear,
                m_nMonth = this.m_nMonth,
                m_nDay = this.m_nDay,
                m_nHour = this.m_nHour,
                m_nMinute = this.m_nMinute,
            };
        }

        /// <summary>
        /// 日付情報取得処理
        /// </summary>
        /// <param name="oBaseDate">データが無かった際に、基準とする日付</param>
        /// <returns></returns>
        public DateTime GetDateTime(DateTime oBaseDate)
        {
            // Each component starts from oBaseDate and is replaced only when set: with only Day =
            // 5 set and a base of 2024-03-20 14:30, the parts become 2024, 3, 5, 14, 30. Hour and
            // minute are not range-checked here, so a value such as 24 makes the DateTime
            // constructor throw ArgumentOutOfRangeException.
            int nYear = oBaseDate.Year;
            if (this.HasYear)
            {
                nYear = this.m_nYear;
            }
            int nMonth = oBaseDate.Month;
            if (this.HasMonth)
            {
                nMonth = this.m_nMonth;
            }
            int nDay = oBaseDate.Day;
            if (this.HasDay)
            {
                nDay = this.m_nDay;
            }
            int nHour = oBaseDate.Hour;
            if (this.HasHour)
            {
                nHour = this.m_nHour;
            }
            int nMinute = oBaseDate.Minute;
            if (this.HasMinute)
            {
                nMinute = this.m_nMinute;
            }

            //日付が適切な値かを確認する（2月30日などを弾く）
            if (IsDate(nYear, nMonth, nDay))
            {
                //適切な日付の場合は、作成する
                return new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
            }
            else
            {
                //日付が意図していない値になる場合
                if ((nMonth < 1) || (nMonth > 12))
                {
                    // This branch runs only after IsDate rejected the date, and a month outside 1
                    // to 12 cannot be corrected by clamping, so it ends in DateTimeEditException;
                    // any remaining failure is a day outside the month.
                    throw new DateTimeEditException();
                }

                //月の最終日の取得
                int nLastDay = DateTime.DaysInMonth(nYear, nMonth);
                // The date is first clamped to the month's last day; when the day came from
                // oBaseDate, this clamp is the result, e.g. base day 31 with Month = 2 in 2023
                // gives February 28.
                DateTime oDate = new DateTime(nYear, nMonth, nLastDay, nHour, nMinute, 0);
                //もし、日に入力値があった場合は、入力値分、最終日からずらす
                if (this.HasDay)
                {
                    // An explicit day is treated as an offset from the last day, so overflow rolls
                    // forward and 0 rolls back: Day = 30 in February 2023 gives Feb 28 plus 2 =
                    // March 2, and Day = 0 gives Feb 28 minus 28 = January 31.
                    oDate = oDate.AddDays(nDay - nLastDay);
                }
                return oDate;
            }
        }

        /// <summary>
        /// 指定データが日付になるかを確認する
        /// </summary>
        /// <param name="nYear">年</param>
        /// <param name="nMonth">月</param>
        /// <param name="nDay">日</param>
        /// <returns></returns>
        public bool IsDate(int nYear, int nMonth, int nDay)
        {
            //月の最終日の取得
            if ((nMonth < 1) || (nMonth > 12))
            {
                // The month is tested first because DateTime.DaysInMonth throws
                // ArgumentOutOfRangeException for a month outside 1 to 12.
                return false;
            }
            int nLastDay = DateTime.DaysInMonth(nYear, nMonth);
            // DateTime.MinValue.Day is 1, so the lower bound rejects days below 1; nDay = 0, or
            // nDay = 30 in February, both return false.
            DateTime oDate = DateTime.MinValue;
            if ((oDate.Day > nDay) || (nDay > nLastDay))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 入力時間情報作成処理
        /// </summary>
        /// <param name="sInputValue">入力値</param>
        /// <param name="sFormat">書式設定の値</param>
        /// <param name="bSkipWeek">日付比較の際に、曜日の部分をスキップして比較する場合 = true</param>
        /// <returns></returns>
        public static InputTime GetInputTime(
            string sInputValue,
            string sFormat,
            bool bSkipWeek = false)
        {
            // Fields are filled as their tokens are recognised, so any field whose token is absent
            // from the format keeps its unset sentinel and is skipped by Merge or filled from the
            // base date by GetDateTime.
            InputTime oData = new InputTime();

            // The two positions advance independently because a token spans a fixed number of
            // format characters but only as many input characters as GetLength found: format
            // %YYYY%/%MM% against 2024/3 moves the format by 6, 1, 4 and the input by 4, 1, 1.
            int nFormatPos = 0;
            int nValuePos = 0;

            //解析を行う上で、書式が無いのは解析に影響するため、実施しない
            if (string.IsNullOrEmpty(sFormat))
            {
                // A null or empty format yields null rather than an empty instance.
                return null;
            }

            while (nFormatPos < sFormat.Length)
            {
                //入力値が無くなってしまった場合は終了
                if (sInputValue.Length <= nValuePos)
                {
                    // Input that runs out while format characters remain fails the whole parse;
                    // the reverse ends the loop normally, so input left after the last format
                    // character is ignored.
                    return null;
                }

                //--------------------------------------
                //日付を作る上で使用する文字を検索する
                //--------------------------------------
                if (CompareFormat(sFormat, nFormatPos, "%YYYY%"))
                {
                    //年の場合
                    int nLength = GetLength(
                        sFormat,
                        nFormatPos,
                        6,
                        4,
                        sInputValue,
                        nValuePos);
                    //長さが見つからなかったら失敗
                    if (nLength == 0)
                    {
                        return null;
                    }

                    // Up to four digit-or-space characters are read, so a short year such as 24
                    // before a separator is stored as the year 24; only the two-character tokens
                    // add 2000.
                    int nYear = 0;
                    if (!GetValue(sInputValue, nValuePos, nLength, out nYear))
                    {
                        return null;
                    }
                    oData.Year = nYear;

                    //長さ分だけ、進める
                    nFormatPos += 6;
                    nValuePos += nLength;
                }
                else if (CompareFormat(sFormat, nFormatPos, "%YY%") || CompareFormat(sFormat, nFormatPos, "%_Y%"))
                {
                    //年の場合
                    int nLength = GetLength(
                        sFormat,
                        nFormatPos,
                        4,
                        2,
                        sInputValue,
                        nValuePos);
                    //長さが見つからなかったら失敗
                    if (nLength == 0)
                    {
                        return null;
                    }

                    int nYear = 0;
                    if (!GetValue(sInputValue, nValuePos, nLength, out nYear))
                    {
                        return null;
                    }
                    // Two-digit years are always placed in the 2000s: 24 becomes 2024 and 99
                    // becomes 2099, and a single digit 5 becomes 2005.
                    oData.Year = nYear + 2000;

                    //長さ分だけ、進める
                    nFormatPos += 4;
                    nValuePos += nLength;
                }
                else if (CompareFormat(sFormat, nFormatPos, "%MM%") || CompareFormat(sFormat, nFormatPos, "%0M%") || CompareFormat(sFormat, nFormatPos, "%_M%"))
                {
                    //月の場合
                    int nLength = GetLength(
                        sFormat,
                        nFormatPos,
                        4,
                        2,
                        sInputValue,
                        nValuePos);
                    //長さが見つからなかったら失敗
                    if (nLength == 0)
                    {
                        return null;
                    }

                    // The month is stored as parsed without a 1 to 12 test; a value such as 13
                    // survives here and makes GetDateTime throw DateTimeEditException later.
                    int nMonth = 0;
                    if (!GetValue(sInputValue, nValuePos, nLength, out nMonth))
                    {
                        return null;
                    }
                    oData.Month = nMonth;

                    //長さ分だけ、進める
                    nFormatPos += 4;
                    nValuePos += nLength;
                }
                else if (CompareFormat(sFormat, nFormatPos, "%DD%") || CompareFormat(sFormat, nFormatPos, "%0D%") || CompareFormat(sFormat, nFormatPos, "%_D%"))
                {
                    //日の場合
                    int nLength = GetLength(
                        sFormat,
                        nFormatPos,
                        4,
                        2,
                        sInputValue,
                        nValuePos);
                    //長さが見つからなかったら失敗
                    if (nLength == 0)
                    {
                        return null;
                    }

                    // The day is also stored unchecked, which lets GetDateTime apply its roll-over
                    // rule to values such as 31 in a 30-day month.
                    int nDay = 0;
                    if (!GetValue(sInputValue, nValuePos, nLength, out nDay))
                    {
                        return null;
                    }
                    oData.Day = nDay;

                    //長さ分だけ、進める
                    nFormatPos += 4;
                    nValuePos += nLength;
                }
                else if (CompareFormat(sFormat, nFormatPos, "%W%"))
                {
                    //曜日の取得の場合
                    DayOfWeek eDayOfWeek;
                    // isJump records a tolerated failure: Week stays unset, but both positions
                    // still move past the token and one input character.
                    bool isJump = false;
                    // The day of week is read as a single digit, 0 to 6, not as a name; any other
                    // character fails the parse unless bSkipWeek is true.
                    if (!GetWeekValue(sInputValue, nValuePos, 1, out eDayOfWeek))
                    {
                        //曜日の取得に失敗した場合は、スキップする場合を判定
                        if (!bSkipWeek)
                        {
                            //スキップしない場合は失敗
                            return null;
                        }
                        else
                        {
                            //スキップする場合は、処理の中を飛ばすフラグを立てる
                            isJump = true;
                        }
                    }

                    if (!isJump)
                    {
                        oData.Week = eDayOfWeek;
                    }
                    //長さ分だけ、進める
                    nFormatPos += 3;
                    nValuePos += 1;
                }
                else if (CompareFormat(sFormat, nFormatPos, "%2H%") || CompareFormat(sFormat, nFormatPos, "%02H%") || CompareFormat(sFormat, nFormatPos, "%_2H%"))
                {
                    //時の場合
                    int nLength = GetLength(
                        sFormat,
                        nFormatPos,
                        4,
                        2,
                        sInputValue,
                        nValuePos);
                    //長さが見つからなかったら失敗
                    if (nLength == 0)
                    {
                        return null;
                    }

                    // The hour uses the same one- or two-character read as the other numeric
                    // tokens; with format %2H%:%FF% and input 9:05, the read stops at the colon
                    // and gives 9.
                    int nHour = 0;
                    if (!GetValue(sInputValue, nValuePos, nLength, out nHour))
                    {
                        return null;
                    }
                    oData.Hour = nHour;

                    //先頭に文字が付く表記の場合は、文字列数が異なる
                    if (CompareFormat(sFormat, nFormatPos, "%02H%") || CompareFormat(sFormat, nFormatPos, "%_2H%"))
                    {
                        // The prefixed spellings %02H% and %_2H% are five characters and %2H% is
                        // four, so the format position must advance by the length of the spelling
                        // that matched.
                        nFormatPos += 5;
                    }
                    else
                    {
                        nFormatPos += 4;
                    }
                    //長さ分だけ、進める
                    nValuePos += nLength;
                }
                else if (CompareFormat(sFormat, nFormatPos, "%FF%") || CompareFormat(sFormat, nFormatPos, "%0F%") || CompareFormat(sFormat, nFormatPos, "%_F%"))
                {
                    //分の場合
                    int nLength = GetLength(
                        sFormat,
                        nFormatPos,
                        4,
                        2,
                        sInputValue,
                        nValuePos);
                    //長さが見つからなかったら失敗
                    if (nLength == 0)
                    {
                        return null;
                    }

                    // The minute read takes at most two characters, so in 9:05 it takes 05 and
                    // parses it as 5.
                    int nMinute = 0;
                    if (!GetValue(sInputValue, nValuePos, nLength, out nMinute))
                    {
                        return null;
                    }
                    oData.Minute = nMinute;

                    //長さ分だけ、進める
                    nFormatPos += 4;
                    nValuePos += nLength;
                }
                else
                {
                    //不正チェック
                    if (!string.IsNullOrEmpty(sInputValue) && !string.IsNullOrEmpty(sFormat)
                        && (sInputValue.Length >= nValuePos)
                        && (sFormat .Length >= nFormatPos)
                        && (sFormat[nFormatPos] != sInputValue[nValuePos]))                    
                    {
                        // A format character that starts no recognised token must equal the input
                        // character exactly, so separators are matched literally; format %MM%/%DD%
                        // against 03-15 fails here at the hyphen.
                        return null;
                    }

                    //文字の場合は、ただ進める
                    ++nFormatPos;
                    // A literal character consumes exactly one character of the format and one of
                    // the input.
                    ++nValuePos;
                }
            }

            // Reaching this point only means the format was fully consumed; whether the values
            // form a real date is left to GetDateTime.
            return oData;
        }
        /// <summary>
        /// データをマージする
        /// </summary>
        /// <param name="oNewData">新しいデータ</param>
        public void Merge(InputTime oNewData)
        {
            //新しいデータがなかったら終了
            if (oNewData == null)
            {
                // A null source leaves this instance unchanged.
                return;
            }

            // Only fields the source has set are copied, and they go through the properties so
            // notifications fire; fields the source leaves unset never clear values already held
            // here.
            if (oNewData.HasYear)
            {
                this.Year = oNewData.Year;
            }
            if (oNewData.HasMonth)
            {
                this.Month = oNewData.Month;
            }
            if (oNewData.HasDay)
            {
                this.Day = oNewData.Day;
            }
            if (oNewData.HasHour)
            {
                this.Hour = oNewData.Hour;
            }
            if (oNewData.HasMinute)
            {
                this.Minute = oNewData.Minute;
            }
            if (oNewData.HasWeek)
            {
                this.Week = oNewData.Week;
            }
        }

        /// <summary>
        /// 書式設定と一致しているか
        /// </summary>
        /// <param name="sFormat">書式設定</param>
        /// <param name="nFormPos">書式設定の上位置</param>
        /// <param name="sTarget">対象の書式設定の文字列</param>
        /// <returns></returns>
        private static bool CompareFormat(string sFormat, int nFormPos, string sTarget)
        {
            int nTargetLength = sTarget.Length;
            // The length test keeps Substring from throwing ArgumentOutOfRangeException near the
            // end of the format; the comparison is exact and case-sensitive, so %mm% is not a
            // month token.
            if ((sFormat.Length - nFormPos >= nTargetLength) && (sFormat.Substring(nFormPos, nTargetLength) == sTarget))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 数値を取得する
        /// </summary>
        /// <param name="sInputValue">入力値</param>
        /// <param name="nDataPos">対象数値の座標</param>
        /// <param name="nLength">数字の長さ</param>
        /// <param name="nValue">戻り値</param>
        /// <returns></returns>
        private static bool GetValue(string sInputValue, int nDataPos, int nLength, out int nValue)
        {
            nValue = 0;

            //文字が足りなかったら失敗
            if ((sInputValue.Length - nDataPos) < nLength)
            {
                return false;
            }

            //指定箇所から、指定数の文字列を取り出して、数値化を行う
            if (!int.TryParse(sInputValue.Substring(nDataPos, nLength), out nValue))
            {
                // int.TryParse with default styles allows leading and trailing white space, so a
                // space-padded field such as " 7" parses as 7, while an all-space field fails and
                // makes the caller return null.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定文字数を取得する
        /// </summary>
        /// <param name="sFormat">書式設定</param>
        /// <param name="nFormPos">書式設定の上位置</param>
        /// <param name="sValue">入力値</param>
        /// <param name="nDataPos">データの上位置</param>
        /// <returns></returns>
        private static int GetLength(string sFormat, int nFormPos, int nFormatLength, int nMaxDataLength, string sInputValue, int nDataPos)
        {
            //残りが1文字だった場合は、それを返す
            if (sInputValue.Length - nDataPos == 1)
            {
                // With exactly one character left, it is returned as the length whatever it is, so
                // GetValue or GetWeekValue must reject a lone non-digit.
                return 1;
            }

            //入力値から、スペースや、数値以外になるまでの長さを取得する
            for (int i = 0; i < nMaxDataLength; ++i)
            {
                //入力値が終わったら、取れた長さで抜ける
                if (sInputValue.Length <= nDataPos + i)
                {
                    return i;
                }
                char cCheck = sInputValue[nDataPos + i];
                //数値か、スペース以外は抜ける
                if (!Char.IsDigit(cCheck) && (cCheck != ' '))
                {
                    // Digits and spaces both count, so " 5" is two characters long; if the first
                    // character is neither, the result is 0, which every caller treats as failure.
                    return i;
                }
            }

            // The read stops at nMaxDataLength even when more digits follow, so 123 under a
            // two-character token gives length 2 and leaves 3 to be matched against the next
            // format character.
            return nMaxDataLength;
        }

        /// <summary>
        /// 曜日の取得（文字ではなく、数値から変換する）
        /// </summary>
        /// <param name="sInputValue">入力値</param>
        /// <param name="nOffset">データの上位置</param>
        /// <param name="nLength">日付の数値の長さ</param>
        /// <param name="eValue">戻り値</param>
        /// <returns></returns>
        private static bool GetWeekValue(string sInputValue, int nDataPos, int nLength, out DayOfWeek eValue)
        {
            // Sunday is only a default for the out parameter; callers must use the return value to
            // know whether a day was read.
            eValue = DayOfWeek.Sunday;

            //残りが足りなかったら失敗
            if ((sInputValue.Length - nDataPos) < nLength)
            {
                return false;
            }

            //取得した値が数値に変換できなかったら失敗
            switch (sInputValue.Substring(nDataPos, nLength))
            {
                // The digits follow the DayOfWeek numbering, 0 for Sunday through 6 for Saturday.
                case "0":
                    eValue = DayOfWeek.Sunday;
                    break;
                case "1":
                    eValue = DayOfWeek.Monday;
                    break;
                case "2":
                    eValue = DayOfWeek.Tuesday;
                    break;
                case "3":
                    eValue = DayOfWeek.Wednesday;
                    break;
                case "4":
                    eValue = DayOfWeek.Thursday;
                    break;
                case "5":
                    eValue = DayOfWeek.Friday;
                    break;
                case "6":
                    eValue = DayOfWeek.Saturday;
                    break;
                default:
                    return false;
            }

            return true;
        }
        #endregion
    }
}
