/*
 * Maps a printer's installed name to its model name through the application manager for display.
 * Non-string input shows empty.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 数値を変換するクラス
    /// <remarks>
    /// String（プリンタのインストール名）に対して、プリンタのモデル名を出力する
    /// </remarks>
    /// </summary>
    public class PrinterModel : IValueConverter
    {
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            if (oValue is string)
            {
                return Manager.App.GetPrinterName((string)oValue);
            }

            return string.Empty;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            // Returns the value unchanged, so a two-way binding writes the displayed model name
            // text back to the source.
            return oValue;
        }
    }
}
