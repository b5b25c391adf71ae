/*
 * Maps a bool binding value to a DevExpress GridViewNavigationStyle: true gives the style named by
 * the converter parameter, false gives None, and any other value gives UnsetValue. ConvertBack
 * throws, so only one-way bindings can use it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// DXGridView EditMode設定用 Boolean値とGridViewNavigationStyleの変換を行います。
    /// </summary>
    public class BooleanToGridViewNavigationStyle : IValueConverter
    {
        /// <summary>
        /// Change BooleanToGridViewNavigationStyle
        /// </summary>
        /// <param name="value">BooleanValue</param>
        /// <param name="targetType">Not Use</param>
        /// <param name="parameter">Default Value:Row</param>
        /// <param name="culture">Not Use</param>
        /// <returns>GridViewNavigationStyle</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Row is kept unless the parameter is a non-empty string equal, ignoring case, to
            // "Row" or "Cell"; for example, "cell" selects Cell.
            GridViewNavigationStyle eType = GridViewNavigationStyle.Row;
            if (parameter is string && !string.IsNullOrEmpty(parameter as string))
            {
                if (string.Compare(parameter as string, GridViewNavigationStyle.Row.ToString(), true) == 0) eType = GridViewNavigationStyle.Row;
                else if (string.Compare(parameter as string, GridViewNavigationStyle.Cell.ToString(), true) == 0) eType = GridViewNavigationStyle.Cell;
            }

            // Null and non-bool values give UnsetValue whatever the parameter says.
            if (!(value is bool)) return DependencyProperty.UnsetValue;
            if ((bool)value == true) return eType;
            // False switches grid navigation off regardless of the parameter.
            return GridViewNavigationStyle.None;
        }

        /// <summary>
        /// Not Use
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
