
/*
 * Converts print-speed settings for WPF binding between stored PrintSettings values and
 * NetworkPrintDefaltSettingsString display text. Convert and ConvertBack each translate the
 * layout-dependent and printer-dependent values and return any other string as received, so the
 * two methods form a matched pair.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Converters
{
    internal class SpeedConverter : IValueConverter
    {
        /// <summary>
        /// Exact, case-sensitive comparison, as in the darkness and offset converters.
        /// </summary>
        private const StringComparison eStringComparison = StringComparison.Ordinal;

        /// <summary>
        /// For example, a stored value equal to SpeedValuePrinterDpendent fails the first check,
        /// matches the second, and returns its display text. An int value is not a string, so it
        /// comes back as an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.SpeedValueLayoutDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.SpeedValueLayoutDpendent;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.SpeedValuePrinterDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.SpeedValuePrinterDpendent;
            }
            return sText;
        }

        /// <summary>
        /// Display text goes back to the stored value. Unmatched text returns unchanged, and
        /// missing text returns as an empty string rather than null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.SpeedValueLayoutDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.SpeedValueLayoutDpendent;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.SpeedValuePrinterDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.SpeedValuePrinterDpendent;
            }
            return sText;
        }
    }
}
