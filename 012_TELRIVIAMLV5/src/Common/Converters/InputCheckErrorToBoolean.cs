using System;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// 入力チェックの結果(エラー文字列、またはエラー有無の bool)を、エラーが有るか(bool)にする
    /// </summary>
    public class InputCheckErrorToBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return (bool)value;
            }
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
