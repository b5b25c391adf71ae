/*
 * Converts between TextWrapping and bool in the reverse of the class name's order. Convert turns a
 * TextWrapping into true or false, and ConvertBack turns a bool back into a TextWrapping, with the
 * parameter choosing which wrapping mode true stands for.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    ///  UI用のBoolean⇔TextWrapping変換クラス
    /// </summary>
    public class BooleanToTextWrappingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is TextWrapping))
            {
                return DependencyProperty.UnsetValue;
            }

            switch ((TextWrapping)value)
            {
                // Both wrapping modes count as true, so Wrap and WrapWithOverflow cannot be told
                // apart after conversion.
                case TextWrapping.WrapWithOverflow:case TextWrapping.Wrap:
                    return true;
                case TextWrapping.NoWrap:
                    return false;
                default:
                    // Reached only for values outside the declared members, such as an integer
                    // cast to TextWrapping.
                    return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 無効な値が渡されたら変換しない。
            if (!(value is bool))
            {
                return DependencyProperty.UnsetValue;
            }

            var wrapping = TextWrapping.Wrap;

            // The parameter "WrapWithOverflow", compared ignoring case, makes true map back to
            // WrapWithOverflow; any other parameter, or none, gives Wrap.
            if (parameter != null && parameter.ToString().Equals("WrapWithOverflow", StringComparison.CurrentCultureIgnoreCase))
            {
                wrapping = TextWrapping.WrapWithOverflow;
            }

            if ((bool)value)
            {
                return wrapping;
            }
            else
            {
                return TextWrapping.NoWrap;
            }
        }


    }
}
