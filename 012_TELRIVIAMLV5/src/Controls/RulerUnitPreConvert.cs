using System;
using System.Globalization;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 編集値の前変換を作ります：値（座標単位, ドット密度, 対象）から、ドットの値を座標単位の値にする変換。
    /// </summary>
    public class RulerUnitPreConvert : IMultiValueConverter
    {
        /// <summary>共用のインスタンス</summary>
        public static RulerUnitPreConvert Current { get; } = new RulerUnitPreConvert();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return Create(values, false);
        }

        /// <summary>値（座標単位, ドット密度, 対象）から単位の変換を作ります（bToDot: 座標単位の値をドットの値にする向き）</summary>
        internal static object Create(object[] values, bool bToDot)
        {
            // Fewer than two values, or a first value that is not a coordinate unit, gives null
            // instead of a converter. Only the unit and the density are read.
            if (values.Length < 2 || !(values[0] is EnumCoordinateUnit eUnit)) { return null; }
            UnitConverter.ConvertParam oParam = new UnitConverter.ConvertParam();
            // One side of the conversion is always Dot; bToDot only chooses which side the bound
            // unit takes.
            oParam.BaseUnit = bToDot ? eUnit : EnumCoordinateUnit.Dot;
            oParam.Unit = bToDot ? EnumCoordinateUnit.Dot : eUnit;
            // The density is read with the invariant culture, so a density given as text converts
            // the same under any UI culture. A density that is not IConvertible is never assigned.
            if (values[1] is IConvertible) { oParam.Density = System.Convert.ToDouble(values[1], CultureInfo.InvariantCulture); }
            return new ParamConverter(oParam);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>決まったパラメータで UnitConverter を使う変換</summary>
        private class ParamConverter : IValueConverter
        {
            private readonly UnitConverter.ConvertParam m_oParam;
            private readonly UnitConverter m_oConverter = new UnitConverter();

            public ParamConverter(UnitConverter.ConvertParam oParam) { m_oParam = oParam; }

            /// <summary>
            /// The fixed parameter given at creation is used; the parameter passed by the binding
            /// is ignored.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return m_oConverter.Convert(value, targetType, m_oParam, culture);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return m_oConverter.ConvertBack(value, targetType, m_oParam, culture);
            }
        }
    }
}
