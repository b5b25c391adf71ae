/*
 * Maps a check table input type to a horizontal alignment: Numeric aligns right, and every other
 * value, including null, aligns left.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.Converters
{
    public class HorizontalAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Convert the horizontal alignment by input type
        /// </summary>
        /// <param name="value">Input type</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>the converted horizontal alignment</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;

            // The type test comes before the cast, so null or a value of another type falls
            // through to Left instead of throwing.
            if (value is Common.CheckTable.EnumInputType
                && (Common.CheckTable.EnumInputType)value == Common.CheckTable.EnumInputType.Numeric)
            {
                horizontalAlignment = HorizontalAlignment.Right;
            }

            return horizontalAlignment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target conversion is supported; a two-way binding that tries to
            // convert back gets this exception.
            throw new NotSupportedException();
        }
    }
}
