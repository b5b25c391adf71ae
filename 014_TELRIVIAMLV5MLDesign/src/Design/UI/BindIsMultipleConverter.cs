/*
 * Maps a boolean binding value to a string taken from a Dictionary<bool, string> passed as the
 * converter parameter; ConvertBack returns the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;    // CultureInfo
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI
{
    /// <summary>
    /// 真偽値を、パラメーターの辞書で対応する文字列に変換するコンバーターです。
    /// </summary>
    public class BindIsMultipleConverter : IValueConverter
    {
        /// <summary>
        /// 真偽値に対応する文字列へ変換します。
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,CultureInfo culture)
        {
            string strConvert = "";
            Dictionary<bool, string> dicConvert = parameter as Dictionary<bool, string>;

            bool boolVal;
            // Text that doesn't parse as a boolean counts as false, and a missing key yields an
            // empty string before the conversion to targetType.
            bool.TryParse(value.ToString(), out boolVal);

            if (dicConvert.ContainsKey(boolVal))
            {
                strConvert = dicConvert[boolVal];
            }

            return System.Convert.ChangeType(strConvert, targetType);
        }

        /// <summary>
        /// 使用しません。
        /// </summary>
        /// <returns>一律でvalueを返却します。</returns>
        public object ConvertBack(object value, Type targetType, object parameter,
                                              CultureInfo culture)
        {
            //使用しません
            return value;
        }
    }
}
