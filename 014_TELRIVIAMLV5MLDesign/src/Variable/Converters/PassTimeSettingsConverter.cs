/*
 * Turns a variable's pass-time (time added or subtracted) settings into one line of display text
 * for a one-way WPF binding, since ConvertBack returns null. Convert picks the disabled text, the
 * fixed-value text or the variable-based text. When Manager.File.IsMLFileVersionAtLeast(7, MLV6)
 * is true, it also appends the ordinal-day and end-of-month parts built by the two helper methods.
 * All wording comes from resource strings fetched through Manager.Variable.GetString with the keys
 * in Const, so those format strings decide where each argument appears. Any exception is handed to
 * the variable manager, and an empty string is shown instead.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    ///     値変換のコンバータクラス(変数の加減算時刻用)
    /// </summary>
    public class PassTimeSettingsConverter : IValueConverter
    {
        // --------------------------------------------------------------------------------
        // 変数の「経過時間」の情報を表示形式に合わせて表示する。
        // --------------------------------------------------------------------------------

        // --------------------------------------------------------------------------------
        // 定数
        // --------------------------------------------------------------------------------

        /// <summary>
        ///     定数
        /// </summary>
        class Const
        {
            /// <summary>
            ///     リソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                ///     加減算時刻
                /// </summary>
                public struct PassTimeSettings
                {
                    /// <summary>
                    /// Resource keys for Manager.Variable.GetString. Disable serves two roles: it
                    /// is the whole text when pass time is off, and it is the "off" suffix of both
                    /// version-7 parts.
                    /// </summary>
                    public const string Enable = "PassTimeSettings.Enable";
                    public const string Disable = "PassTimeSettings.Disable";
                    /// <summary>
                    /// FixedFormat takes six arguments: the past/future display string, then year,
                    /// month, day, hour and minute as plain integers.
                    /// </summary>
                    public const string FixedFormat = "PassTimeSettings.FixedFormat";
                    public const string VariableFormat = "PassTimeSettings.VariableFormat";
                    /// <summary>
                    /// MultipleVariablesFormat takes five names, in year, month, day, hour, minute
                    /// order, from GetPassTimeVariableDisplayText.
                    /// </summary>
                    public const string MultipleVariablesFormat = "PassTimeSettings.MultipleVariablesFormat";
                    public const string NoAddition = "PassTimeSettings.NoAddition";
                    public const string AdditionalDayAsOrdinal = "PassTimeSettings.AdditionalDayAsOrdinal";
                    public const string EndOfMonth = "PassTimeSettings.EndOfMonth";
                }
            }
        }

        // --------------------------------------------------------------------------------
        // 公開関数
        // --------------------------------------------------------------------------------

        /// <summary>
        ///     値を変換する @param[in] value    値 @param[in] targetType
        ///     変換後の型@param[in] parameter  パラメータ @param[in] culture    言語カルチャー
        /// </summary>
        /// <returns>変換された値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 結果
            string sResult = string.Empty;

            try
            {
                // Values that are not PassTimeSettings, null included, skip every branch, so the
                // binding shows an empty string.
                if (value is PassTimeSettings)
                {
                    PassTimeSettings oPassTimeSettings = value as PassTimeSettings;

                    // When pass time is off, only the Disable text is shown. The version-7
                    // suffixes below are not appended in that case either.
                    if (oPassTimeSettings.IsPassTime == false)
                    {
                        sResult = Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.Disable);
                    }
                    else
                    {
                        // Only Fixed uses the stored numbers. Every other type is treated as
                        // variable-based and shows variable names instead.
                        if (oPassTimeSettings.Type == EnumPassTimeType.Fixed)
                        {
                            // 固定値時
                            sResult = string.Format(
                                Manager.Variable.GetString(
                                    Const.ResourceKeys.PassTimeSettings.FixedFormat),
                                    oPassTimeSettings.PastOrFuture.GetEnumDisplayString(),
                                    oPassTimeSettings.Year.ToString(),
                                    oPassTimeSettings.Month.ToString(),
                                    oPassTimeSettings.Day.ToString(),
                                    oPassTimeSettings.Hour.ToString(),
                                    oPassTimeSettings.Minute.ToString());
                        }
                        else
                        {
                            // 可変値時
                            sResult = GetPassTimeVariableDisplayText(oPassTimeSettings);
                        }

                        // Version-7形式以降ならば
                        if (Manager.File.IsMLFileVersionAtLeast(7, Common.App.EnumMLFileFormat.MLV6))
                        {
                            // The two suffixes are appended directly with no separator added here,
                            // so any spacing must come from the resource strings. For older file
                            // versions the text ends after the fixed or variable part.
                            sResult += GetAdditionalDayAsOrdinalText(oPassTimeSettings);
                            sResult += GetEndOfMonthText(oPassTimeSettings);
                        }
                    }
                }

                return sResult;
            }
            catch (Exception oException)
            {
                // After the exception is passed on, control falls through to return an empty
                // string, so a failed conversion shows blank rather than a partly built text.
                Manager.Variable.HandleException(oException, false);
            }

            return string.Empty;
        }

        /// <summary>
        ///     逆変換を実行する
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">変換後の型</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">言語カルチャー</param>
        /// <returns>逆変換後の値</returns>
        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting display text back to settings is not supported; null is returned for any
            // input.
            return null;
        }

        // --------------------------------------------------------------------------------
        // 非公開関数
        // --------------------------------------------------------------------------------

        /// <summary>
        ///     加減算時刻(可変値時)の表示テキストを取得する
        /// </summary>
        /// <param name="oPassTimeSettings">加減算時刻設定</param>
        /// <returns>"西暦年:変数1, 月:(追加なし), 日:(追加なし), 時:(追加なし) 分:(追加なし)"に該当する文字列</returns>
        string GetPassTimeVariableDisplayText(PassTimeSettings oPassTimeSettings)
        {
            // 西暦年 月 日 時 秒(分) の順にリストに格納
            List<VariableNumber> oNumbers = new List<VariableNumber>();
            // The order of these five Adds fixes which setting fills placeholders {0} to {4} of
            // MultipleVariablesFormat.
            oNumbers.Add(oPassTimeSettings.VariableYear);
            oNumbers.Add(oPassTimeSettings.VariableMonth);
            oNumbers.Add(oPassTimeSettings.VariableDay);
            oNumbers.Add(oPassTimeSettings.VariableHour);
            oNumbers.Add(oPassTimeSettings.VariableMin);

            List<string> oValidNames = new List<string>();

            // Each slot adds exactly one string, so the list always holds five entries no matter
            // which variables are set.
            foreach (var oNumber in oNumbers)
            {
                if (oNumber.IsValid == false)
                {
                    // VariableNumberが無効な場合(追加なし)と表示
                    oValidNames.Add(Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.NoAddition));
                }
                else
                {
                    // VariableNumberが有効なら変名を取得しOK
                    VariableItem oVariable = null;
                    // A valid number whose variable cannot be found adds an empty string, which
                    // keeps its slot so later names do not shift. Example: year found as "Qty",
                    // month valid but not found, and the rest invalid gives "Qty", "", then three
                    // NoAddition texts.
                    if (Manager.Variable.GetVariable(oNumber, out oVariable) == false)
                    {
                        oValidNames.Add(string.Empty);
                    }
                    else
                    {
                        oValidNames.Add(oVariable.Name);
                    }
                }
            }

            // The string array is passed as the params object array itself, so each name fills its
            // own placeholder instead of the whole array filling {0}.
            return string.Format(
                Manager.Variable.GetString(
                    Const.ResourceKeys.PassTimeSettings.MultipleVariablesFormat),
                    oValidNames.ToArray());
        }


        /// <summary>
        ///     加減算時刻(Version-7形式以降、序数加算有無の表示テキストを取得する
        /// </summary>
        /// <param name="oPassTimeSettings">加減算時刻設定</param>
        /// <returns></returns>
        string GetAdditionalDayAsOrdinalText(PassTimeSettings oPassTimeSettings)
        {
            // The result is the label followed by the Enable text when IsAdditionalDayAsOrdinal is
            // true, and by the Disable text otherwise.
            string sAdditionalDayAsOrdinal = Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.AdditionalDayAsOrdinal);
            if (oPassTimeSettings.IsAdditionalDayAsOrdinal)
            {
                sAdditionalDayAsOrdinal += Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.Enable);
            }
            else
            {
                sAdditionalDayAsOrdinal += Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.Disable);
            }
            return sAdditionalDayAsOrdinal;
        }
        /// <summary>
        ///     加減算時刻(Version-7形式以降、月末計算)の表示テキストを取得する
        /// </summary>
        /// <param name="oPassTimeSettings">加減算時刻設定</param>
        /// <returns></returns>
        string GetEndOfMonthText(PassTimeSettings oPassTimeSettings)
        {
            // Starts from the EndOfMonth label. When end-of-month is off, the Disable text
            // follows; otherwise the target month's display string from the switch below follows.
            string sEndOfMonth = Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.EndOfMonth);
            if (oPassTimeSettings.IsEndOfMonth)
            {
                // Only PreviousMonth and CurrentMonth append a display name. Any other value leaves just the
                // EndOfMonth label.
                switch (oPassTimeSettings.TargetEndOfMonth)
                {
                    case EnumTargetEndOfMonth.CurrentMonth:
                        {
                            sEndOfMonth += EnumTargetEndOfMonth.CurrentMonth.GetEnumDisplayString();
                        }
                        break;
                    case EnumTargetEndOfMonth.PreviousMonth:
                        {
                            sEndOfMonth += EnumTargetEndOfMonth.PreviousMonth.GetEnumDisplayString();
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                sEndOfMonth += Manager.Variable.GetString(Const.ResourceKeys.PassTimeSettings.Disable);
            }
            return sEndOfMonth;
        }
    }
}
