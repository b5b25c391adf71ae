/*
 * WPF value converter that picks a cell background: a null value or the string "-" gives light
 * gray, and anything else gives transparent. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLSort.Sort.Converter
{
    /// <summary>
    /// 要素中身がなければ背景色を灰色に変える。
    /// </summary>
    public class ChgColorByUnUse : IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush ret = Brushes.Transparent;

            // Only null or exactly "-" turns the cell gray; an empty string or whitespace stays
            // transparent, and a non-string value never equals "-".
            if (value == null || value.Equals("-"))
            {
                ret = Brushes.LightGray;
            }

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
