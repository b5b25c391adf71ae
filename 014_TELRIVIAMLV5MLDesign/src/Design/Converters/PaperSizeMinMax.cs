/*
 * Gives numeric limits for paper size inputs. The converter parameter picks height or width and
 * minimum or maximum, and the result is converted to whatever type the binding target asks for.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    /// <summary>
    /// 用紙に対する限界サイズを出力するクラス
    /// </summary>
    public class PaperSizeMinMax : IValueConverter
    {
        public object Convert(object oValue, Type oTargetType,object oParameter, CultureInfo oCulture)
        {
            // Starts as a boxed int 0, which is returned for a wrong value type, a missing
            // parameter or an unlisted size type.
            var result = (object)0;

            if (oValue is PaperInfo && oParameter is EnumPaperSizeType)
            {
                PaperInfo oPaperItem = (PaperInfo)oValue;
                switch ((EnumPaperSizeType)oParameter)
                {
                    case EnumPaperSizeType.HeightMax:
                        result = 999.9;
                        break;
                    case EnumPaperSizeType.HeightMin:
                        result = 0.1;
                        break;
                    case EnumPaperSizeType.WidthMax:
                        result = 999.9;
                        break;
                    case EnumPaperSizeType.WidthMin:
                        result = 0.1;
                        break;
                    default:
                        break;
                }
            }

            // ChangeType adapts the result to the target: HeightMax bound to a double gives 999.9,
            // and bound to a decimal gives 999.9m.
            return System.Convert.ChangeType(result, oTargetType);
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            throw new NotImplementedException();
        }
    }
}
