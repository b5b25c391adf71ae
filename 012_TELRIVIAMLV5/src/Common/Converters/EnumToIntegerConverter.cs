/*
 * Converts a defined enum value to its int value and, in reverse, converts an int back to a member
 * of the enum type given as the converter parameter. Any input that fails a check yields
 * UnsetValue instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    public class EnumToIntegerConverter : IValueConverter
    {
        /// <summary>
        /// Returns the integer value of the enum value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 無効な値が渡されたらなにもしない。
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Convert requires a Type parameter but does not otherwise read it; the value's own
            // type drives the later checks.
            if (!(parameter is Type))
            {
                return DependencyProperty.UnsetValue;
            }

            if (!value.GetType().IsEnum)
            {
                return DependencyProperty.UnsetValue;
            }

            // Combined flag values that no member declares are rejected here.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            // Unboxing to int succeeds only when the enum's underlying type is int.
            return (int)value;
        }

        /// <summary>
        /// Returns the value of the enum type given in parameter that matches the integer value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 無効な値が渡されたらなにもしない。
            if (!(value is int))
            {
                return DependencyProperty.UnsetValue;
            }

            // パラメータにはEnumのTypeを入れる。
            if (!(parameter is Type))
            {
                return DependencyProperty.UnsetValue;
            }

            var oType = (Type)parameter;

            if (!oType.IsEnum)
            {
                return DependencyProperty.UnsetValue;
            }

            // Example: a value of 2 passes only if the parameter enum declares a member whose
            // value is 2.
            if (!Enum.IsDefined(oType, value))
            {
                return DependencyProperty.UnsetValue;
            }

            // Parsing the numeric string "2" gives that member, boxed as the enum type.
            return Enum.Parse(oType, value.ToString());
        }
    }
}
