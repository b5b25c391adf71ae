using System;
using System.Globalization;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 編集値の後変換を作ります：値（座標単位, ドット密度, 対象）から、座標単位の値をドットの値にする変換。
    /// </summary>
    public class RulerUnitPostConvert : IMultiValueConverter
    {
        /// <summary>共用のインスタンス</summary>
        public static RulerUnitPostConvert Current { get; } = new RulerUnitPostConvert();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns a value converter, not a converted number. It turns values in the bound unit
            // into dots, the opposite direction to RulerUnitPreConvert.
            return RulerUnitPreConvert.Create(values, true);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
