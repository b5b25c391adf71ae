using System;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// Turns an input-check error flag of a record ("0" = no error, "1" = error, as the preset
    /// and input records store it in HasInputError/HasInputErrors) into a bool: true when the
    /// field has an error. Anything other than "1" (null, empty, "0") is no error.
    /// </summary>
    public class InputCheckErrorToBoolean : IValueConverter
    {
        /// <summary>エラーありを表すフラグ値</summary>
        private const string HasError = "1";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return value;
            }
            return string.Equals(value as string, HasError, StringComparison.Ordinal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value is bool && (bool)value) ? HasError : "0";
        }
    }
}
