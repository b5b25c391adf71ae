using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Table.Converters
{
    /// <summary>項目のHorizontalのコンバータ</summary>
    public class HorizontalAlignmentConverter : IValueConverter
    {
        #region "Method"
        /// <summary>Convert</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every input type other than Numeric, including a non-enum value, aligns left.
            HorizontalAlignment Result = HorizontalAlignment.Left;

            // 値取得
            if ((value is EnumInputType) && ((EnumInputType)value == EnumInputType.Numeric))
            {
                // Numeric values align right so digits line up in the column.
                Result = HorizontalAlignment.Right;
            }

            return Result;
        }

        /// <summary>ConvertBack</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way binding only; converting back always throws.
            throw new NotSupportedException();
        }
        #endregion
    }
}
