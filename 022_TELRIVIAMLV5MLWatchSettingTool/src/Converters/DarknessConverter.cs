
/*
 * Maps a print-darkness setting between its stored PrintSettings value and the display text from
 * NetworkPrintDefaltSettingsString for WPF binding. Only the layout-dependent and
 * printer-dependent values are translated, in each direction. Any other string passes through
 * unchanged, so other entries reach both the control and the source as they are.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Converters
{
    internal class DarknessConverter : IValueConverter
    {
        /// <summary>
        /// Ordinal, case-sensitive matching, so only an exact-case stored or display value is
        /// translated.
        /// </summary>
        private const StringComparison eStringComparison = StringComparison.Ordinal;

        /// <summary>
        /// A null or non-string value becomes an empty string. Otherwise the text is compared with
        /// the layout-dependent constant and then the printer-dependent one, and the first match
        /// wins.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.DarknessValueLayoutDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.DarknessValueLayoutDpendent;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.DarknessValuePrinterDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.DarknessValuePrinterDpendent;
            }
            return sText;
        }

        /// <summary>
        /// Reverse of Convert, keyed on the display texts, so a value picked in the control is
        /// stored in its PrintSettings form.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.DarknessValueLayoutDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.DarknessValueLayoutDpendent;
            }
            else if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.DarknessValuePrinterDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.DarknessValuePrinterDpendent;
            }
            return sText;
        }
    }
}
