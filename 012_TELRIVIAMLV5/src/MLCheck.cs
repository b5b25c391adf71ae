/*
 * Validation rules for input strings. Each public method tests one rule, such as character class,
 * date fields, required input, byte length, check digit, check-table membership, significant
 * digits or date range, and reports the result as a bool or enum plus an out error code. The only
 * instance state is the MLEncoding built from the constructor's code page; it never changes after
 * construction, so the methods can be called in any order. Some checks are built from others:
 * IsVCode runs IsAllLength and IsCheckDigit with inline settings, and IsDateRange gets its bounds
 * from GetOffsetDate.
 */
using System;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// テンプレートチェッククラス
    /// </summary>
    public class MLCheck
    {
        #region private変数
        /// <summary> 文字コードクラス </summary>
        private MLEncoding m_oMLEncoding;
        #endregion

        #region コンストラクタ・デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sCodePageName">文字コードページ</param>
        public MLCheck(string sCodePageName)
        {
            // The encoding is fixed for the instance's lifetime. LenB, IsDigit and the check-table
            // search all measure in this code page, so in a multi-byte code page byte counts and
            // character counts differ.
            m_oMLEncoding = new MLEncoding(sCodePageName);
        }
        #endregion

        #region public関数
        /// <summary>
        /// 指定したターゲットの文字が指定した文字態区分であることをチェックします。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <param name="eInputTypeCheck">文字態区分</param>
        /// <param name="sItemName">アイテム名</param>
        /// <param name="nInputCheckRowNumber">チェック行番号</param>
        /// <param name="sError">エラー文字列</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool CheckType(string sTarget, EnumInputTypeCheck eInputTypeCheck, string sItemName, int nInputCheckRowNumber, out string sError)
        {
            // sError starts empty, so every path that returns true, including input types with no
            // case below, hands back an empty message.
            sError = string.Empty;
            EnumValidateResult eResult;

            //----- チェック処理-----
            switch (eInputTypeCheck)
            {
                //・数値(半角数字)
                case EnumInputTypeCheck.Numeric:
                    // Each case passes one input type to LibUI.ValidateString as a validation
                    // type. OK and Empty both count as success, so an empty value is never
                    // rejected here and required input has to be checked separately with
                    // IsNecessity. Any other result returns false with sError as ValidateString
                    // set it.
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.Digit, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;
                //・英文字(半角大小英字)
                case EnumInputTypeCheck.Alpha:
                    // Alpha validates with AlphaOrWhiteSpace, so half-width spaces are accepted;
                    // AlphaNumeric likewise uses NumericAlphaOrWhiteSpace.
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.AlphaOrWhiteSpace, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;
                //・英数字(半角大小英字+数字)
                case EnumInputTypeCheck.AlphaNumeric:
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.NumericAlphaOrWhiteSpace, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;
                //・半角(半角区分)
                case EnumInputTypeCheck.SingleByte:
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.Half, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;
                //・全角(全角区分)
                case EnumInputTypeCheck.MultiByte:
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.Wide, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;

                // Hex, CODE39 and CODEBER_NW7 follow the same OK-or-Empty rule, each with its own
                // validation type.
                case EnumInputTypeCheck.Hex:
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.Hex, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;

                case EnumInputTypeCheck.CODE39:
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.CODE39, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;

                case EnumInputTypeCheck.CODEBER_NW7:
                    eResult = LibUI.ValidateString(sTarget, false, null, null, EnumValidateType.CODEBER_NW7, sItemName, out sError);
                    if (eResult == EnumValidateResult.OK || eResult == EnumValidateResult.Empty)
                        break;
                    else
                        return false;
                // Input types without a case here are not validated and return true.
                default:
                    break;
            }
            //---- チェック処理 END -----
            return true;
        }

        /// <summary>
        /// 指定したターゲットの文字列が日時であることをチェックします。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <param name="oDateTimeFormatSettings">日時フォーマット</param>
        /// <param name="bIsCheckCommonInputData">共通データチェックか</param>
        /// <param name="eDateResult">結果</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsDate(string sTarget, DateTimeFormatSettings oDateTimeFormatSettings, bool bIsCheckCommonInputData, out EnumInputCheckDateResult eDateResult)
        {
            // Fields are checked in a fixed order (year, month, day, hour, minute, week) and
            // checking stops at the first failure. So a value with a missing month and a bad day
            // reports only the month's FormatError.
            eDateResult = EnumInputCheckDateResult.OK;
            // A null result means the text does not fit the format at all. bIsCheckCommonInputData
            // is passed straight through to the parser.
            InputTime oInputTime = InputTime.GetInputTime(sTarget, oDateTimeFormatSettings.Format, bIsCheckCommonInputData);
            if (oInputTime == null)
            {
                eDateResult = EnumInputCheckDateResult.FormatError;
                return false;
            }
            // For each field the settings require, absence is a FormatError and an out-of-range
            // value is that field's own error. Fields not required are ignored even when present
            // and out of range.
            if (oDateTimeFormatSettings.IsYear == true)
            {
                if (!oInputTime.HasYear)
                {
                    eDateResult = EnumInputCheckDateResult.FormatError;
                    return false;
                }
                // Accepted years, 1 to 9999, match the span DateTime can represent.
                if (oInputTime.Year <= 0 || oInputTime.Year > 9999)
                {
                    eDateResult = EnumInputCheckDateResult.YearError;
                    return false;
                }
            }
            if (oDateTimeFormatSettings.IsMonth == true)
            {
                if (!oInputTime.HasMonth)
                {
                    eDateResult = EnumInputCheckDateResult.FormatError;
                    return false;
                }
                if (oInputTime.Month < 1 || oInputTime.Month > 12)
                {
                    eDateResult = EnumInputCheckDateResult.MonthError;
                    return false;
                }
            }
            if (oDateTimeFormatSettings.IsDay == true)
            {
                if (!oInputTime.HasDay)
                {
                    eDateResult = EnumInputCheckDateResult.FormatError;
                    return false;
                }
                // The day is tested only against 1..31, not against the month's length, so day 31
                // with month 2 passes this check.
                if (oInputTime.Day < 1 || oInputTime.Day > 31)
                {
                    eDateResult = EnumInputCheckDateResult.DayError;
                    return false;
                }
            }
            if (oDateTimeFormatSettings.IsHour == true)
            {
                if (!oInputTime.HasHour)
                {
                    eDateResult = EnumInputCheckDateResult.FormatError;
                    return false;
                }
                if (oInputTime.Hour < 0 || oInputTime.Hour > 23)
                {
                    eDateResult = EnumInputCheckDateResult.HourError;
                    return false;
                }
            }
            if (oDateTimeFormatSettings.IsMinute == true)
            {
                if (!oInputTime.HasMinute)
                {
                    eDateResult = EnumInputCheckDateResult.FormatError;
                    return false;
                }
                if (oInputTime.Minute < 0 || oInputTime.Minute > 59)
                {
                    eDateResult = EnumInputCheckDateResult.MinuteError;
                    return false;
                }
            }
            // Week is checked in a different order from the other fields. A null Week gives
            // WeekError before HasWeek is looked at, so FormatError appears only when Week has a
            // value but HasWeek is false.
            if (oDateTimeFormatSettings.IsWeek == true)
            {
                if (!oInputTime.Week.HasValue)
                {
                    eDateResult = EnumInputCheckDateResult.WeekError;
                    return false;
                }
                if (!oInputTime.HasWeek)
                {
                    eDateResult = EnumInputCheckDateResult.FormatError;
                    return false;
                }
                // Only values DayOfWeek defines, 0 (Sunday) through 6 (Saturday), pass.
                if (Enum.IsDefined(typeof(DayOfWeek), oInputTime.Week) == false)
                {
                    eDateResult = EnumInputCheckDateResult.WeekError;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 必須入力チェック
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsNecessity(string sTarget)
        {
            //文字がなければFalse
            if (string.IsNullOrEmpty(sTarget) == true)
                return false;
            //全角半角スペースはFalseに
            if (string.IsNullOrEmpty(sTarget.Replace("　", "  ").Trim()) == true)
                return false;
            return true;
        }

        /// <summary>
        /// 固定桁チェック
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="nLength">固定桁長さ</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsAllLength(string sTarget,int nLength)
        { 
            // Compares the byte count in this instance's code page, not the character count. In a
            // double-byte code page such as Shift_JIS, "AB" and "あ" are both 2 bytes, so both pass
            // with nLength 2. A null target counts as 0 bytes.
            if(m_oMLEncoding.LenB(sTarget) == nLength)
                return true;
            return false;
        }
        /// <summary>
        /// チェックディジットのチェック
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="oCheckDigitSettingsInput">入力設定</param>
        /// <param name="eError">エラー</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsCheckDigit(string sTarget, CheckDigitSettingsBase oCheckDigitSettingsInput, out EnumCheckDigitError eError)
        {
            // The target includes its check digit. Anything shorter than two characters cannot
            // hold data plus a digit and fails with LengthError.
            eError = EnumCheckDigitError.OK;
            //チェックディジットエラー
            if (sTarget.Length < 2)
            {
                eError = EnumCheckDigitError.LengthError;
                return false;
            }
            string sCheckData;
            string sCheckDigit;
            // CODE39_MOD43 takes the last two characters as the check part, so "ABC12" splits into
            // data "ABC" and check "12". A two-character target is all data with an empty check
            // part, so it matches only if the calculated digit is empty.
            if (oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.CODE39_MOD43)
            {
                //For ADD Type
                if (sTarget.Length > 2)
                {
                    sCheckData = sTarget.Substring(0, sTarget.Length - 2);
                    sCheckDigit = sTarget.Substring(sTarget.Length - 2);
                }
                else
                {
                    sCheckData = sTarget;
                    sCheckDigit = string.Empty;
                }
            }
            else
            {
                // Every other type takes just the last character as the digit, so "12345" gives
                // data "1234" and check "5".
                sCheckData = sTarget.Substring(0, sTarget.Length - 1);
                sCheckDigit = sTarget.Substring(sTarget.Length - 1);
            }
            // Check digit Mod なバーコードのときは数字のみかチェック
            if (oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.JAN_EAN_MOD10
                || oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.JAN_EAN_MOD11
                || oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.UPC_E_MOD10
                || oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_7DR
                || oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_7DSR
                || oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_9DR
                || oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_9DSR)
            {
                // For these numeric types the whole target, check digit included, must be
                // half-width digits. Other types skip this test.
                if (m_oMLEncoding.IsDigit(sTarget) == false)
                {
                    eError = EnumCheckDigitError.DigitError;
                    return false;
                }
            }
            // MLEdit is built from Manager.File.CodePageName, not from the code page this instance
            // was constructed with.
            MLEdit oMLEdit = new MLEdit(Manager.File.CodePageName);
            string sCreateCheckDigit;
            // A failed calculation gives CalculationError. Otherwise the computed digit must equal
            // the extracted one exactly, as an ordinal, case-sensitive string comparison.
            if (!oMLEdit.CalculateCheckDigit(sCheckData, oCheckDigitSettingsInput, out sCreateCheckDigit))
            {
                eError = EnumCheckDigitError.CalculationError;
                return false;
            }
            if (sCreateCheckDigit != sCheckDigit)
            {
                eError = EnumCheckDigitError.UnmatchError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// チェックテーブル一致検索
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="oCheckTableSettings">入力設定</param>
        /// <param name="sBaseFolder">ベースフォルダ(全体検索を行うとき使用)</param>
        /// <param name="oLayoutFile">レイアウトのファイル(全体検索を行うとき使用)</param>
        /// <param name="eError">エラー</param>
        /// <param name="sGlobalFilePath">グローバルのファイルパス</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public EnumSearchResult SearchCheckTable(string sTarget,
            CheckTableSettings oCheckTableSettings,
            string sBaseFolder,
            MLFile oLayoutFile,
            out EnumCheckTableError eError,
            out string sGlobalFilePath)
        {
            // Both out values are reset first so that every early return leaves them defined. The
            // return is a search result, not a bool.
            eError = EnumCheckTableError.OK;
            sGlobalFilePath = string.Empty;
            ArrayOfCheckTable checkTables = null;
            //全体検索の場合はファイルを取得して確認
            if (oCheckTableSettings.CheckTableReference == EnumCheckTableReference.Local)
                checkTables = oLayoutFile.CheckTables;
            else
            {
                // Any reference other than Local reads the tables from a separate file. A relative
                // GlobalCheckTableFile is resolved against sBaseFolder, so sBaseFolder matters
                // only on this path and oLayoutFile only for Local.
                string sGlobalCheckTableFilePath = oCheckTableSettings.GlobalCheckTableFile;
                if(!System.IO.Path.IsPathRooted(sGlobalCheckTableFilePath))
                    sGlobalCheckTableFilePath = LibString.GetRootedPathFromBaseFolder(sBaseFolder, sGlobalCheckTableFilePath);

                // The resolved path is handed back before loading, so the caller can name the file
                // even when the result is Error.
                sGlobalFilePath = sGlobalCheckTableFilePath;
                //そのファイルを持っているかチェック
                MLFile referFile = Manager.File.GetReferFile(sGlobalCheckTableFilePath);
                //ない場合新規に開く
                if (referFile == null)
                {
                    string sMessage;
                    // The file is loaded from disk only when Manager.File does not already hold
                    // it. The loader's sMessage is not passed on, and a null file becomes
                    // GetCheckTableError.
                    referFile = TELRIVIA.MLV5.Common.File.Library.LoadMLFile(sGlobalCheckTableFilePath, out sMessage);
                    if (referFile == null)
                    {
                        //ファイルが開けない
                        eError = EnumCheckTableError.GetCheckTableError;
                        return EnumSearchResult.Error;
                    }
                }
                checkTables = referFile.CheckTables;
            }
            // Covers a layout or referenced file whose CheckTables is null.
            if (checkTables == null)
            {
                //チェックテーブルが取得できなかった
                eError = EnumCheckTableError.GetCheckTableError;
                return EnumSearchResult.Error;
            }
            // The final result and eError come from ArrayOfCheckTable.SearchCheckTable, given the
            // table name, condition number, target and this instance's encoding.
            return checkTables.SearchCheckTable(oCheckTableSettings.CheckTableName,
                oCheckTableSettings.ConditionNumber,
                sTarget,
                m_oMLEncoding,
                out eError);
        }

        /// <summary>
        /// 丸目チェック
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="nLength">範囲バイト数</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsMarume(string sTarget,int nLength)
        {
            //チェックの対象となる文字列
            string sCheckTarget = sTarget;
            //初期化
            int nLengthOfInputValue = sTarget.Length;
            // Gathers digits starting from the first non-zero digit. chrBase starts at '1', so
            // leading zeros are skipped, and any character outside '0'-'9' is always skipped. That
            // includes signs, commas, decimal points and full-width digits, since the comparison
            // is by character code.
            StringBuilder sNumericChar = new StringBuilder();
            //0が含まれている数字1~9の数
            int nCountOfNumeric = 0;
            char chrBase = '1';
            //入力文字列のうち1~9の文字だけ取り出して連結する
            for (int nCounter = 0; nCounter < nLengthOfInputValue; nCounter++)
            {
                //半角1以上9以下の数字かどうか
                if (sCheckTarget[nCounter].CompareTo(chrBase) >= 0
                    && sCheckTarget[nCounter].CompareTo('9') <= 0)
                {
                    //文字を取り出す
                    sNumericChar.Append(sCheckTarget[nCounter]);
                    // Once a digit 1-9 has been found, the lower bound drops to '0' so later zeros
                    // are kept. For example, "001,200.50" gathers "120050".
                    chrBase = '0';
                    //その文字は1以上9以下の数字だったのでカウンタインクリメント
                    nCountOfNumeric++;
                }
            }
            //文字数が0でなければ連結した文字列に限定して
            //チェックを行う
            if (nCountOfNumeric > 0)
            {
                //末尾連続ゼロ数
                int nCountOfTailZero = 0;
                // Counts the zeros at the end of the gathered digits. Significant digits are the
                // gathered count minus these zeros.
                string sLastDigit = sNumericChar.ToString();
                // Scans backward from the last gathered digit and stops at the first non-zero one.
                for (int nCounter = nCountOfNumeric - 1; nCounter >= 0; nCounter--)
                {
                    if (sLastDigit[nCounter] != '0')
                        break;

                    nCountOfTailZero++;
                }

                //丸目判定
                if (nCountOfNumeric - nCountOfTailZero <= nLength)
                    return true;
            }
            // Also reached when no digit 1-9 appears, so "0", "000" and the empty string fail for
            // any nLength. In the traced example, "120050" has 6 digits with 1 trailing zero,
            // giving 5 significant digits: nLength 5 passes and 4 fails.
            return false;
        }

        /// <summary>
        /// 指定年、月、日分対象日時からずらした日時を取得
        /// </summary>
        /// <param name="dtTargetDate">対象日時</param>
        /// <param name="oDateOffsetSettings">オフセットデータ</param>
        /// <returns>計算後の日時</returns>
        public DateTime GetOffsetDate(DateTime dtTargetDate, DateOffsetSettings oDateOffsetSettings)
        {
            // Year, month and day offsets are applied one after another in that order, and each
            // Add clamps to a valid day. For example, the 31st plus one month lands on the next
            // month's last day before the days are added, so the order affects the result. Any
            // InputPastOrFuture other than Future subtracts. A result outside DateTime's range
            // throws ArgumentOutOfRangeException.
            DateTime dtDate = dtTargetDate;
            if (oDateOffsetSettings.InputPastOrFuture == EnumInputPastOrFuture.Future)
            {
                dtDate = dtDate.AddYears(oDateOffsetSettings.Year);
                dtDate = dtDate.AddMonths(oDateOffsetSettings.Month);
                dtDate = dtDate.AddDays(oDateOffsetSettings.Day);
            }
            else
            {
                dtDate = dtDate.AddYears(oDateOffsetSettings.Year * -1);
                dtDate = dtDate.AddMonths(oDateOffsetSettings.Month * -1);
                dtDate = dtDate.AddDays(oDateOffsetSettings.Day * -1);
            }
            return dtDate;
        }

        /// <summary>
        /// 日付の有効期間チェック
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="sFormat">日付フォーマット</param>
        /// <param name="oDateRangeSettings">日付のオフセットデータ</param>
        /// <param name="dtSystemDate">システム日時</param>
        /// <param name="dtBaseDate">指定日時</param>
        /// <param name="eError">エラー</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsDateRange(string sTarget, string sFormat, DateRangeSettings oDateRangeSettings,
            DateTime dtSystemDate, DateTime dtBaseDate, out EnumCheckDateRangeError eError)
        {
            eError = EnumCheckDateRangeError.OK;
            // Parsed with bIsCheckCommonInputData false. A null result means the text does not fit
            // sFormat and gives FormatError.
            InputTime oInputTime = InputTime.GetInputTime(sTarget, sFormat, false);
            if (oInputTime == null)
            {
                eError = EnumCheckDateRangeError.FormatError;
                return false;
            }
            // GetDateTime, given dtSystemDate, yields the input's own date. The Input and
            // InputBase targets keep this value.
            DateTime dtMaintenanceMaterialDate = oInputTime.GetDateTime(dtSystemDate);
            try
            {
                switch (oDateRangeSettings.TargetDate)
                {
                    // For Base and System the parsed fields are amounts, not a date. They are
                    // added to dtBaseDate or dtSystemDate in year, month, day, hour, minute order,
                    // so Year 1 and Month 6 on System gives the system date plus one year and six
                    // months. Fields the format lacks add nothing.
                    case EnumTargetDateRange.Base:
                        dtMaintenanceMaterialDate = dtBaseDate;
                        if (oInputTime.HasYear)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddYears(oInputTime.Year);
                        if (oInputTime.HasMonth)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddMonths(oInputTime.Month);
                        if (oInputTime.HasDay)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddDays(oInputTime.Day);
                        if (oInputTime.HasHour)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddHours(oInputTime.Hour);
                        if (oInputTime.HasMinute)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddMinutes(oInputTime.Minute);
                        break;
                    case EnumTargetDateRange.System:
                        dtMaintenanceMaterialDate = dtSystemDate;
                        if (oInputTime.HasYear)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddYears(oInputTime.Year);
                        if (oInputTime.HasMonth)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddMonths(oInputTime.Month);
                        if (oInputTime.HasDay)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddDays(oInputTime.Day);
                        if (oInputTime.HasHour)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddHours(oInputTime.Hour);
                        if (oInputTime.HasMinute)
                            dtMaintenanceMaterialDate = dtMaintenanceMaterialDate.AddMinutes(oInputTime.Minute);
                        break;
                    // Input and InputBase compare the date parsed from the input itself.
                    case EnumTargetDateRange.Input:
                        //とくに何もなし
                        break;
                    case EnumTargetDateRange.InputBase:
                        //とくに何もなし
                        break;
                }
            }
            catch (ArgumentException)
            {
                // Catching ArgumentException also catches the ArgumentOutOfRangeException that the
                // Add calls throw when a sum leaves DateTime's range.
                eError = EnumCheckDateRangeError.GetDateExceptionError;
                return false;
            }
            // Bounds are measured from the system date, except for InputBase, which measures from
            // dtBaseDate. The Base target still measures from the system date.
            DateTime dtBase = dtSystemDate;
            if (oDateRangeSettings.TargetDate == EnumTargetDateRange.InputBase)
                dtBase = dtBaseDate;
            //指定年月日以前の場合
            if (oDateRangeSettings.IsLower == true)
            {
                DateTime dtLower;
                try
                {
                    // The lower bound is the base shifted by LowerDateOffset. A shift outside
                    // DateTime's range counts as LowerError.
                    dtLower = GetOffsetDate(dtBase, oDateRangeSettings.LowerDateOffset);
                }
                catch (ArgumentOutOfRangeException)
                {
                    eError = EnumCheckDateRangeError.LowerError;
                    return false;
                }
                // Only year, month and day are compared, so time of day is ignored and any time on
                // the bound's own day passes. With a lower bound on day 10, day 10 passes and day
                // 9 fails.
                if (dtMaintenanceMaterialDate.Year < dtLower.Year)
                {
                    eError = EnumCheckDateRangeError.LowerError;
                    return false;
                }
                else if ((dtMaintenanceMaterialDate.Year == dtLower.Year)
                    && (dtMaintenanceMaterialDate.Month < dtLower.Month))
                {
                    eError = EnumCheckDateRangeError.LowerError;
                    return false;
                }
                else if ((dtMaintenanceMaterialDate.Year == dtLower.Year)
                    && (dtMaintenanceMaterialDate.Month == dtLower.Month)
                    && (dtMaintenanceMaterialDate.Day < dtLower.Day))
                {
                    eError = EnumCheckDateRangeError.LowerError;
                    return false;
                }
            }

            //指定年月日以後の場合
            if (oDateRangeSettings.IsUpper == true)
            {
                DateTime dtUpper;
                try
                {
                    // Mirrors the lower check using UpperDateOffset. A later year, month or day
                    // than the bound fails, and the bound's own day passes.
                    dtUpper = GetOffsetDate(dtBase, oDateRangeSettings.UpperDateOffset);
                }
                catch (ArgumentOutOfRangeException)
                {
                    eError = EnumCheckDateRangeError.UpperError;
                    return false;
                }
                if (dtMaintenanceMaterialDate.Year > dtUpper.Year)
                {
                    eError = EnumCheckDateRangeError.UpperError;
                    return false;
                }
                else if ((dtMaintenanceMaterialDate.Year == dtUpper.Year)
                    && (dtMaintenanceMaterialDate.Month > dtUpper.Month))
                {
                    eError = EnumCheckDateRangeError.UpperError;
                    return false;
                }
                else if ((dtMaintenanceMaterialDate.Year == dtUpper.Year)
                    && (dtMaintenanceMaterialDate.Month == dtUpper.Month)
                    && (dtMaintenanceMaterialDate.Day > dtUpper.Day))
                {
                    eError = EnumCheckDateRangeError.UpperError;
                    return false;
                }
            }
            // True when every enabled bound holds, and also when neither IsLower nor IsUpper is
            // set.
            return true;
        }

        /// <summary>
        /// スペシャルのチェック
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="sParameter">パラメータ</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsSpecial(string sTarget, string sParameter)
        {
            return false;
        }

        /// <summary>
        /// VCodeチェックを実行するか否かの判定
        /// </summary>
        /// <param name="sParameter">特殊機能パラメータ</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsExecuteVCodeCheck(string sParameter)
        {
            //文字列がVCODEか
            if (string.Compare(sParameter, 0, "VCODE", 0, 5) != 0)
                return false;

            // Reached when the first five characters equal "VCODE" under the default
            // culture-sensitive, case-sensitive comparison. "VCODE,ITEM" passes; "vcode" and
            // "VCOD" do not.
            return true;
        }

        /// <summary>
        /// VCodeチェックで使用するアイテム名の取得
        /// VCODE必須で指定したアイテム名を取得する。
        /// </summary>
        /// <param name="sParameter">特殊機能パラメータ</param>
        /// <param name="sVCodeItemName">指定したアイテム名</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool IsGetVCodeCheckItemName(string sParameter, out string sVCodeItemName)
        {
            sVCodeItemName = string.Empty;
            if (string.IsNullOrEmpty(sParameter))
                return false;

            //','を探す
            int nCommaIndex = sParameter.IndexOf(',');
            if (nCommaIndex < 0)
                return false;

            //アイテム名部分を抜き出す
            sVCodeItemName = sParameter.Substring(nCommaIndex + 1);
            // Everything after the first comma becomes the item name, untrimmed. "VCODE,ITEM"
            // gives "ITEM", "VCODE,A,B" gives "A,B", and "VCODE," gives an empty name but still
            // returns true.
            return true;
        }
        /// <summary>
        /// Checks a VCODE in order: half-width digits only, exactly nLength bytes, a valid final
        /// check digit, then an optional leading-digit rule chosen by sSpecial. The first failure
        /// sets eError and returns false.
        /// </summary>
        public bool IsVCode(string sTarget, int nLength, string sSpecial, out EnumCheckSpecialeError eError)
        {
            eError = EnumCheckSpecialeError.OK;
            //VCodeエラー
            if (!m_oMLEncoding.IsDigit(sTarget))
            {
                eError = EnumCheckSpecialeError.VCodeDigitError;
                return false;
            }
            if (!this.IsAllLength(sTarget, nLength))
            {
                eError = EnumCheckSpecialeError.VCodeAllLengthError;
                return false;
            }
            //インプットテーブルにチェックディジットで入れられているのと同等のチェック
            CheckDigitSettingsBase oCheckDigitSettings = new CheckDigitSettingsBase()
                {
                    CheckDigitType = EnumCheckDigitType.CUSTOM,
                    AddType = EnumCheckDigitAddType.Division,
                    Modulus = 10,
                    IsComplement = true,
                    ReplaceType = EnumCheckDigitReplaceType.Error,
                    IsRepeat = false,
                    Weight = "1212121212121212121212121"
                };
            // The inline settings describe a CUSTOM modulus-10 digit with weights alternating 1
            // and 2. Because the type is CUSTOM, IsCheckDigit takes only the last character as the
            // digit and skips its own digit test, which IsDigit above already covered. Any
            // IsCheckDigit error becomes VCodeCheckDigitError, including LengthError for targets
            // under two characters.
            EnumCheckDigitError eCheckDigitError;
            if (!this.IsCheckDigit(sTarget, oCheckDigitSettings, out eCheckDigitError))
            {
                //VCodeエラー
                eError = EnumCheckSpecialeError.VCodeCheckDigitError;
                return false;
            }

            // Without sSpecial, only the digit, length and check-digit tests apply.
            if (string.IsNullOrEmpty(sSpecial))
            {
                //特殊機能なし
                return true;
            }
            //同じに先頭文字
            char chrTargetFirst = sTarget[0];
            // The first character of sSpecial decides which leading digits the target may have. 1,
            // 2, 6, 7, 8 or 9 allow 1, 2, 3 or 9; 3 allows 4, 5, 6, 8 or 9; 4 allows 7 or 9; any
            // other character adds no rule. For example, sSpecial starting with 3 and a target
            // starting with 7 gives VCodeInvalidValueError.
            char chrSpecialFirst = sSpecial[0];
            if (chrSpecialFirst == '1' || chrSpecialFirst == '2' || chrSpecialFirst == '6'
                || chrSpecialFirst == '7' || chrSpecialFirst == '8' || chrSpecialFirst == '9')
            {
                if (chrTargetFirst != '1' && chrTargetFirst != '2' && chrTargetFirst != '3' && chrTargetFirst != '9')
                {
                    //VCodeエラー
                    eError = EnumCheckSpecialeError.VCodeInvalidValueError;
                    return false;
                }
            }
            else if (chrSpecialFirst == '3')
            {
                if (chrTargetFirst != '4' && chrTargetFirst != '5' && chrTargetFirst != '6'
                    && chrTargetFirst != '8' && chrTargetFirst != '9')
                {
                    //VCodeエラー
                    eError = EnumCheckSpecialeError.VCodeInvalidValueError;
                    return false;
                }
            }
            else if (chrSpecialFirst == '4' && chrTargetFirst != '7' && chrTargetFirst != '9')
            {
                //VCodeエラー
                eError = EnumCheckSpecialeError.VCodeInvalidValueError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// クロスチェック実行
        /// </summary>
        /// <param name="sCheckedValue">比較文字列</param>
        /// <param name="sCompareValue">計算に使用する文字列</param>
        /// <returns>チェック結果(true=成功/false=失敗)</returns>
        public bool ExecuteCrossCheck(string sCheckedValue, string sCompareValue)
        {
            //サイズなどの確認
            if (m_oMLEncoding.LenB(sCheckedValue) != 13 || m_oMLEncoding.LenB(sCompareValue) != 13)
                return false;
            // Both values must be exactly 13 bytes. Only their first seven characters are then
            // used: each is run through CheckDigit.Calculate with weights alternating 1 and 3,
            // modulus 10 and identical options. The check passes when the two computed digits are
            // equal, so characters 8 to 13 never affect the result.
            int nModulus = 10;
            int[] arrWeight = { 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1 };
            //先頭から7桁までで計算する
            string sCalculatedValue = LanbeVo.Barcode.Data.CheckDigit.Calculate(sCheckedValue.Substring(0, 7), arrWeight,
                                        LanbeVo.Barcode.Data.CheckDigit.AdditionMethodTypes.All, nModulus,
                                        true, LanbeVo.Barcode.Data.CheckDigit.OverflowBehaviorTypes.LastDigit);
            //比較文字列の7桁目までで計算する
            string sCalculatedValue2 = LanbeVo.Barcode.Data.CheckDigit.Calculate(sCompareValue.Substring(0, 7), arrWeight,
                                        LanbeVo.Barcode.Data.CheckDigit.AdditionMethodTypes.All, nModulus,
                                        true, LanbeVo.Barcode.Data.CheckDigit.OverflowBehaviorTypes.LastDigit);
            //判定
            if (sCalculatedValue != sCalculatedValue2)
                return false;
            return true;
        }
        #endregion
    }
}
