/*
 * Converts between an integer tax-rate selection and the checked state of one of several numbered
 * buttons, each of which passes its own number as the converter parameter. Convert compares the
 * bound number with the parameter and yields true or false. ConvertBack hands the parameter back
 * as the new selection only when the button is checked and its number lies within the print tax
 * list of Manager.App.MaintenanceSettings. Input it cannot read yields
 * DependencyProperty.UnsetValue instead of a result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLPrint.Windows.Converters
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>
    /// 税率切替コンパーター
    /// </summary>
    public class SelectedUserTaxRateNumberConverter
        : IValueConverter
    {
        #region =============== IValueConverter Methods ==================

        /// <summary>
        /// 値がパラメーターと一致するかどうか判定する。
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">バインドターゲットプロパティの形式</param>
        /// <param name="parameter">パラメーター</param>
        /// <param name="culture">カルチャ情報</param>
        /// <returns>値がパラメーターと一致する場合:True>
        /// <returns>値がパラメーターと一致しない場合:False>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int iSelectedRateNumber;
            // Value and parameter are both read through ToString, so an int and a numeric string
            // such as "2" are treated alike; null or text like "abc" gives UnsetValue rather than
            // false.
            if ((value == null) || !int.TryParse(value.ToString(), out iSelectedRateNumber))
            {
                return DependencyProperty.UnsetValue;
            }

            int iParameter;
            if ((parameter == null) || !int.TryParse(parameter.ToString(), out iParameter))
            {
                return DependencyProperty.UnsetValue;
            }

            // Example: value 2 with parameter "2" returns true, while value 3 with parameter "2"
            // returns false.
            if (iSelectedRateNumber != iParameter)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// バインドターゲットからバインドソースへの更新時に、 ターゲットの値をソースの値に変換します。
        /// </summary>
        /// <param name="value">ターゲットのデータ。　「true」の場合のみ変換する</param>
        /// <param name="targetType">バインドソースプロパティの形式</param>
        /// <param name="parameter">パラメーター。　税率切替ボタンのラジオグループ番号(1～)をセットする。</param>
        /// <param name="culture">カルチャ情報</param>
        /// <returns>ターゲットのデータ<returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack needs the app instance and both settings objects before it looks at its
            // inputs, and a missing one ends it with UnsetValue.
            if (Manager.App == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (Manager.App.PrintTaxRateSettings == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (Manager.App.MaintenanceSettings == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (Manager.App.MaintenanceSettings.PrintTaxes == null)
            {
                return DependencyProperty.UnsetValue;
            }

            bool bCheck;
            if ((value == null) || !bool.TryParse(value.ToString(), out bCheck))
            {
                return DependencyProperty.UnsetValue;
            }

            int iParameter;
            if ((parameter == null) || !int.TryParse(parameter.ToString(), out iParameter))
            {
                return DependencyProperty.UnsetValue;
            }

            // 未チェック
            if (!bCheck)
            {
                // A button that became unchecked returns UnsetValue here, so only the button that
                // became checked produces a number.
                return DependencyProperty.UnsetValue;
            }

            // チェックされた税率切書ボタンの番号が設定できるパラメータの範囲内であるか
            if ((iParameter < 1) || (Manager.App.MaintenanceSettings.PrintTaxes.Count < iParameter))
            {
                return DependencyProperty.UnsetValue;
            }

            // Example: with three print taxes, a checked button with parameter "2" returns 2,
            // while "0" or "4" was turned away above with UnsetValue.
            return iParameter;
        }

        #endregion =============== IValueConverter Methods ==================
    }
}
