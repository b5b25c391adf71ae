/*
 * Turns a boolean-like binding value into a background brush for WPF. The value's string form is
 * parsed as a bool: true gives light pink, and anything else gives transparent. It is also a
 * MarkupExtension, so XAML can use it inline as a converter without declaring it as a resource
 * first.
 */
namespace TELRIVIA.MLV5.Common.Print.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Data;
    using System.Windows.Markup;

    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// bool値に対応した背景色取得
    /// </summary>
    public class BooleanToColorBrush : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// bool値に対応した背景色取得
        /// </summary>
        /// <param name="value">設定値</param>
        /// <param name="targetType">対象型情報</param>
        /// <param name="parameter">オプション設定</param>
        /// <param name="culture">カルチャー設定</param>
        /// <returns>背景色</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Transparent is the fallback for null, false and any text that does not parse as
                // a bool.
                SolidColorBrush oColor = Brushes.Transparent;

                bool bValue;
                // Parsing value.ToString() accepts both a real bool and the text "True"/"false" in
                // any letter case, while "1", "yes" or null keep the transparent brush.
                if (value != null && bool.TryParse(value.ToString(), out bValue))
                {
                    if (bValue)
                    {
                        // Only a value that parses to true changes the brush.
                        oColor = Brushes.LightPink;
                    }
                }

                return oColor;
            }
            catch (Exception e)
            {
                // Any exception shows an error-level message box and gives the binding null
                // instead of a brush.
                MessageBoxBase.ShowErrorLevelMessage(e.Message, MessageBoxButton.OK);
                return null;
            }
        }

        /// <summary>
        /// 未実装
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>変換した値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always returns null whatever the input, so the converter only carries values from
            // source to target.
            return null;
        }

        /// <summary>
        /// convert Extension
        /// </summary>
        /// <param name="serviceProvider">serviceProvider</param>
        /// <returns>BooleanToColorBrushのインスタンス</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this lets the same instance act as the converter wherever the extension is
            // used in markup.
            return this;
        }
    }
}
