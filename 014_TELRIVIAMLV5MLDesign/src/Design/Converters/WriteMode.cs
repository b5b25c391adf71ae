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
        /// Print mode to write mode: Condition and NotPrint map across, and every other mode becomes Write.
        /// </summary>
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            EnumWriteMode Result = EnumWriteMode.Write;

            if (oValue is EnumPrintMode)
            {
                switch ((EnumPrintMode)oValue)
                {
                    case EnumPrintMode.Condition:
                        Result = EnumWriteMode.Condition;
                        break;

                    case EnumPrintMode.NotPrint:
                        Result = EnumWriteMode.NotWrite;
                        break;

                    default:
                        break;
                }
            }

            return Result;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            // Write mode back to print mode: Write and any unmapped mode become Print.
            EnumPrintMode Result = EnumPrintMode.Print;

            if (oValue is EnumWriteMode)
            {
                switch ((EnumWriteMode)oValue)
                {
                    case EnumWriteMode.Condition:
                        Result = EnumPrintMode.Condition;
                        break;

                    case EnumWriteMode.NotWrite:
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
