/*
 * Converts a bool to Visibility, where the parameter "Hidden" chooses Hidden instead of Collapsed
 * for the not-shown case, and converts Visibility back to bool.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    public class BooleanToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true gives Visible, and false, null and non-bool values all get the
            // not-shown state. The parameter must be null or a string, because it is cast
            // directly.
            Visibility oVisibility = Visibility.Collapsed;
            if (!string.IsNullOrEmpty((string)parameter) && string.Compare((string)parameter, "Hidden", true) == 0) oVisibility = Visibility.Hidden;
            // A null value is checked for before GetType is called on it.
            if (value != null && typeof(bool) == value.GetType() && ((bool)value) == true) oVisibility = Visibility.Visible;
            return oVisibility;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden and Collapsed both map back to false.
            if (value != null && value is Visibility && (Visibility)value == Visibility.Visible)
                return true;
            else
                return false;
        }
    }
}
