/*
 * Chooses a row background brush from a cloud printer's status text by comparing it with the
 * localized status strings in CloudPrinterStringResource. Non-string, null or empty input, and any
 * status that matches nothing, gives white.
 */
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.CloudPrinter;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Converters
{
    public class RowBackgroundConverter : IValueConverter
    {
        private class Const
        {
            public struct ResourceKeys
            {
                public struct CloudPrintStatus
                {
                    public const string Online = "CloudPrintStatus.Online";
                    public const string Error = "CloudPrintStatus.Error";
                    public const string Unconnected = "CloudPrintStatus.Unconnected";
                    public const string Pause = "CloudPrintStatus.Pause";
                    public const string Printing = "CloudPrintStatus.Printing";
                    public const string Offline = "CloudPrintStatus.Offline";
                }
            }
        }

        /// <summary>
        /// The exact-match checks run before the Error check, so a status equal to Unconnected,
        /// Pause, Offline, Printing or Online never reaches the Contains test.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // White is the default for anything not matched below.
            System.Windows.Media.SolidColorBrush oBrush = System.Windows.Media.Brushes.White;

            if (value != null && value is string && !string.IsNullOrEmpty(value.ToString()))
            {
                string sValue = value.ToString();
                if (sValue.Equals(CloudPrinterStringResource.Status_Unconnected))
                {
                    oBrush = Brushes.Gainsboro;
                }
                else if (sValue.Equals(CloudPrinterStringResource.Status_Pause) || sValue.Equals(CloudPrinterStringResource.Status_Offline))
                {
                    oBrush = Brushes.LemonChiffon;
                }
                else if (sValue.Equals(CloudPrinterStringResource.Status_Printing) || sValue.Equals(CloudPrinterStringResource.Status_Online))
                {
                    oBrush = Brushes.LightBlue;
                }
                else if (sValue.Contains(CloudPrinterStringResource.Status_Error))
                {
                    oBrush = Brushes.LightPink;
                }
            }
            return oBrush;
        }

        /// <summary>
        /// The binding is one-way; nothing is converted back.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
