/*
 * Builds the list of paper names a printer offers, starting from the printer's installed name. The
 * name is looked up in the shared printer manager. Free-size label and tag entries come first when
 * the printer's sensor supports them, then one name per template. Null means no list, which
 * happens for non-string input, no printers, an unknown name or missing printer info.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 用紙の一覧を取得するクラス
    /// </summary>
    public class PaperItems : IValueConverter
    {
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            if (oValue is string)
            {
                string sPrinterName = (string)oValue;
                List<string> oPaperItemList = new List<string>();
                // Both checks guard the lookup, so a null or empty name never reaches the printer
                // collection.
                if (Manager.Printer.HasPrinters && !string.IsNullOrEmpty(sPrinterName))
                {
                    Common.Printer.Printer oPrinter = Manager.Printer.Printers[sPrinterName];
                    if (oPrinter != null && oPrinter.HasPrinterInfo)
                    {
                        if (oPrinter.PrinterInfo.Sensor.LabelSupport)
                        {
                            oPaperItemList.Add("フリーサイズ（ラベル）");
                        }
                        if (oPrinter.PrinterInfo.Sensor.TagSupport)
                        {
                            oPaperItemList.Add("フリーサイズ（タグ）");
                        }
                        // The list is returned only when the printer reports templates; without
                        // them the method falls through to null.
                        if (oPrinter.PrinterInfo.Templates != null)
                        {
                            oPaperItemList.AddRange(oPrinter.PrinterInfo.Templates.Select(oElement => oElement.Name.ToString()));
                            
                            return oPaperItemList;
                        }
                    }
                }
            }
            return null;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            throw new NotImplementedException();
        }
    }
}
