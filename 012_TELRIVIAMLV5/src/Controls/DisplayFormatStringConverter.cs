using System;
using System.Globalization;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 座標単位(EnumCoordinateUnit)から数値の表示書式を作ります。ドットは整数、mm・インチは小数
    /// （パラメータの桁数を 0 埋め、パラメータが無ければ 4 桁まで 0 を省く）。
    /// </summary>
    public class DisplayFormatStringConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>共用のインスタンス</summary>
        public static DisplayFormatStringConverter Current { get; } = new DisplayFormatStringConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a coordinate unit, including null, gives null, so the binding
            // falls back to its own formatting.
            if (!(value is EnumCoordinateUnit eUnit)) { return null; }
            if (eUnit == EnumCoordinateUnit.Dot) { return "0"; }
            // The parameter is a fixed decimal count: 2 gives "0.00", so 1.5 shows "1.50". Without
            // it, 1.5 shows "1.5" and 1.23456 shows "1.2346".
            return parameter == null ? "##0.####" : "0." + new string('0', System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture));
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first value is used. An empty array is treated as null.
            return Convert(values.Length > 0 ? values[0] : null, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
