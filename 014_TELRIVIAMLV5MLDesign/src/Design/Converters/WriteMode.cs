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
        /// Print mode to write mode: CUT and PEEL map across, and every other mode becomes INIT.
        /// </summary>
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            EnumWriteMode Result = EnumWriteMode.INIT;

            if (oValue is EnumPrintMode)
            {
                switch ((EnumPrintMode)oValue)
                {
                    case EnumPrintMode.CUT:
                        Result = EnumWriteMode.CUT;
                        break;

                    case EnumPrintMode.PEEL:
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
            // Write mode back to print mode: INIT and any unmapped mode become NORMAL, so a round
            // trip of a mode other than CUT or PEEL does not keep its value.
            EnumPrintMode Result = EnumPrintMode.Print;

            if (oValue is EnumWriteMode)
            {
                switch ((EnumWriteMode)oValue)
                {
                    case EnumWriteMode.CUT:
                        Result = EnumPrintMode.CUT;
                        break;

                    case EnumWriteMode.PEEL:
                        Result = EnumPrintMode.PEEL;
                        break;

                    default:
                        break;
                }
            }

            return Result;
        }
    }
}
