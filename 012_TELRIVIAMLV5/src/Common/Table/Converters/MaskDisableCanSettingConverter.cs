/*
 * Multi-binding converter that returns true only when a CheckDigit128A to D table type is paired
 * with Char input. Any other pair, or a value of the wrong type, gives false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Table.Converters
{
    /// <summary>マスク無効化可能設定のコンバータ</summary>
    public class MaskDisableCanSettingConverter : IMultiValueConverter
    {
        #region "Method"
        /// <summary>Convert</summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Boolean Result = false;

            // 値取得
            if ((values[0] is EnumTableType) && (values[1] is EnumInputType))
            {
                EnumTableType eTableType = (EnumTableType)values[0];
                EnumInputType eInputType = (EnumInputType)values[1];

                // For example, CheckDigit128B with Char gives true, but CheckDigit128B with
                // Numeric gives false.
                if (((eTableType == EnumTableType.CheckDigit128A) || (eTableType == EnumTableType.CheckDigit128B) ||
                     (eTableType == EnumTableType.CheckDigit128C) || (eTableType == EnumTableType.CheckDigit128D)) &&
                     (eInputType == EnumInputType.Char))
                {
                    Result = true;
                }
            }

            return Result;
        }

        /// <summary>ConvertBack</summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
