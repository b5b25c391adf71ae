using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLPrint.Input.Converters
{
    /// <summary>
    /// ヘッダー入力欄の背景色：入力チェックでエラー（"1"）なら明細のエラー表示と同じ色、それ以外は項目の背景色（ConverterParameter）
    /// </summary>
    public class InputCheckHeaderBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact string "1" means error. Non-string values become null through "as"
            // and get the normal colour.
            if (string.Equals(value as string, "1"))
            {
                // This is opaque (alpha 255) light yellow.
                return new SolidColorBrush(Color.FromArgb(255, 255, 255, 192));
            }
            // ConverterParameter must be a Color instance, not a colour string. Anything else
            // returns null and leaves the background unset.
            return (parameter is Color) ? new SolidColorBrush((Color)parameter) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. Edits never write back through this converter.
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// ヘッダー入力欄の文字色：入力チェックでエラー（"1"）なら赤、それ以外は項目の文字色（ConverterParameter）
    /// </summary>
    public class InputCheckHeaderForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The same "1" rule as the background converter applies, so both colours switch
            // together.
            if (string.Equals(value as string, "1"))
            {
                return Brushes.Red;
            }
            return (parameter is Color) ? new SolidColorBrush((Color)parameter) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
