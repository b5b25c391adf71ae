using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.MLPrint.InternalData.Converters
{
    /// <summary>
    /// 最後に読み込んだデータの印（true の時だけ画像を返す）
    /// </summary>
    public class BoolToImageSourceConverter : IValueConverter
    {
        /// <summary>最後に読み込んだデータの印の画像</summary>
        private const string LastReadImageUri = "pack://application:,,,/MLPrint;component/Images/InternalData/LastRead.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives an image. False, null and non-bool values show nothing.
            if (value is bool && (bool)value)
            {
                // A new BitmapImage is created on each conversion.
                return new BitmapImage(new Uri(LastReadImageUri, UriKind.Absolute));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a one-way binding only, and a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}
