
/*
 * Translates the single layout-dependent offset value between its stored PrintSettings form and
 * its NetworkPrintDefaltSettingsString display text for WPF binding. Every other string is left
 * unchanged in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Converters
{
    internal class OffsetConverter : IValueConverter
    {
        private const StringComparison eStringComparison = StringComparison.Ordinal;

        /// <summary>
        /// Null, empty or non-string input yields an empty string. Only an exact ordinal match on
        /// the stored constant is replaced by its display text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.OffsetValueLayoutDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.OffsetValueLayoutDpendent;
            }
            return sText;
        }

        /// <summary>
        /// Inverse of Convert, so a round trip of the layout-dependent value restores its stored
        /// form.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sText = value as string;
            if (string.IsNullOrEmpty(sText))
            {
                sText = string.Empty;
            }
            if (string.Equals(sText, TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString.OffsetValueLayoutDpendent, eStringComparison)
                )
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.PrintSettings.OffsetValueLayoutDpendent;
            }
            return sText;
        }
    }
}
