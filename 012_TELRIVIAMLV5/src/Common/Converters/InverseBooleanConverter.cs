using System;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// bool を反転する(bool 以外は false として扱う)
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // null or a non-bool value converts to true.
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same inversion back, so a two-way binding round-trips.
            return !(value is bool && (bool)value);
        }
    }
}
