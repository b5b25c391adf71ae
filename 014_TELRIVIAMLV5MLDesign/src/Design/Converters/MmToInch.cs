/*
 * Shows a millimetre value as inch text for a binding. Double and decimal inputs go through the
 * shared Library helpers, anything else shows as empty, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    /// <summary>
    /// 数値を変換するクラス
    /// <remarks>
    /// MMをInchに変換する(この先いろんな使い道がでそうなので作ってみた)
    /// </remarks>
    /// </summary>
    public class MmToInch : IValueConverter
    {
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            // Boxed values unbox only as their exact type, so an int input matches neither branch
            // and shows empty.
            if (oValue is double)
            {
                return (Library.ToInchString(Library.MmToInch((double)oValue)));
            }
            else if(oValue is decimal)
            {
                return (Library.ToInchString(Library.MmToInch((decimal)oValue)));
            }
            return string.Empty;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            throw new NotImplementedException();
        }
    }
}
