/*
 * Shows an element only when the bound value is the boolean true; anything else, including null or
 * a non-bool, collapses it.
 */
using System;
using System.Globalization;
using System.Windows;

namespace TELRIVIA.MLV5.Common.MLFileManager.Converters
{
    public class FileFolderTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value == true)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue tells WPF no value is produced when converting back.
            return DependencyProperty.UnsetValue;
        }
    }
}
