using System;
using System.Globalization;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    /// <summary>
    /// 数値を変換するクラス
    /// <remarks>
    /// 印字モードと書込みモードを相互に変換する
    /// </remarks>
    /// </summary>
    public class WriteMode : IValueConverter
    {
        /// <summary>
        /// Print mode to write mode: Condition and NotPrint map across, and every other mode becomes INIT.
        /// </summary>
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            EnumWriteMode Result = EnumWriteMode.INIT;

            if (oValue is EnumPrintMode)
            {
                switch ((EnumPrintMode)oValue)
                {
                    case EnumPrintMode.Condition:
                        Result = EnumWriteMode.CUT;
                        break;

                    case EnumPrintMode.NotPrint:
                        Result = EnumWriteMode.PEEL;
                        break;

                    default:
                        break;
                }
            }

            return Result;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            // Write mode back to print mode: INIT and any unmapped mode become Print, so a round
            // trip of a mode other than Condition or NotPrint does not keep its value.
            EnumPrintMode Result = EnumPrintMode.Print;

            if (oValue is EnumWriteMode)
            {
                switch ((EnumWriteMode)oValue)
                {
                    case EnumWriteMode.CUT:
                        Result = EnumPrintMode.Condition;
                        break;

                    case EnumWriteMode.PEEL:
                        Result = EnumPrintMode.NotPrint;
                        break;

                    default:
                        break;
                }
            }

            return Result;
        }
    }
}
