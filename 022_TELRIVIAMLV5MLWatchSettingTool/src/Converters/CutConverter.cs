
/*
 * Translates a print-cut setting between its stored value in PrintSettings and the text shown from
 * NetworkPrintDefaltSettingsString, for use as a WPF binding converter. Convert maps stored values
 * to display text, and ConvertBack maps display text back to stored values. Each method compares
 * against the same three paired constants and passes any other string through unchanged, so a
 * known value makes a full round trip back to its stored form.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Converters
{
    internal class CutConverter : IValueConverter
    {
        /// <summary>
        /// Case-insensitive ordinal matching, unlike the other converters, so a value that differs
        /// from a constant only in letter case still maps.
        /// </summary>
        private const StringComparison eStringComparison = StringComparison.OrdinalIgnoreCase;

        /// <summary>
        /// A null or non-string value first becomes an empty string, so the method never returns
        /// null. The text is then checked against the three stored values in order, and the first
        /// match wins.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.CutValueEachFile, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.CutValueEachFile;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.CutValueEachRecord, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.CutValueEachRecord;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.CutValuePrinterDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.CutValuePrinterDpendent;
            }
            // Unmatched text, such as an entry outside the three constants, is returned as
            // received so the binding still shows it.
            return sText;
        }

        /// <summary>
        /// Mirror of Convert, keyed on the display texts, so a value chosen in the control is
        /// written back to the source in its stored form.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.CutValueEachFile, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.CutValueEachFile;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.CutValueEachRecord, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.CutValueEachRecord;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.CutValuePrinterDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.CutValuePrinterDpendent;
            }
            return sText;
        }
    }
}
