/*
 * Maps a cloud printer's status text to a 16-pixel icon, obtained from
 * MLV5.LibResource.GetBitmapImage by relative path, by comparing it with the localized strings in
 * CloudPrinterStringResource. It follows the same order of checks as the row background converter,
 * so each status gets a matching colour and icon. Any other input falls back to the normal print
 * icon.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Converters
{
    public class StatusToIconConverter : IValueConverter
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
        /// Exact matches are tested first, so only text that equals none of them is checked for
        /// containing the error string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is string && !string.IsNullOrEmpty(value.ToString()))
            {
                string sValue = value.ToString();
                if (sValue.Equals(MLV5.MLWatchUILibrary.Common.Common.CloudPrinter.CloudPrinterStringResource.Status_Unconnected))
                {
                    // Unconnected printers show the light print icon.
                    return MLV5.LibResource.GetBitmapImage("CloudPrinter/PrintLight_16.png");
                }
                else if (sValue.Equals(MLV5.MLWatchUILibrary.Common.Common.CloudPrinter.CloudPrinterStringResource.Status_Pause) || sValue.Equals(MLV5.MLWatchUILibrary.Common.Common.CloudPrinter.CloudPrinterStringResource.Status_Offline))
                {
                    return MLV5.LibResource.GetBitmapImage("CloudPrinter/Warning_16.png");
                }
                else if (sValue.Equals(MLV5.MLWatchUILibrary.Common.Common.CloudPrinter.CloudPrinterStringResource.Status_Printing) || sValue.Equals(MLV5.MLWatchUILibrary.Common.Common.CloudPrinter.CloudPrinterStringResource.Status_Online))
                {
                    return MLV5.LibResource.GetBitmapImage("CloudPrinter/Print_16.png");
                }
                else if (sValue.Contains(MLV5.MLWatchUILibrary.Common.Common.CloudPrinter.CloudPrinterStringResource.Status_Error))
                {
                    return MLV5.LibResource.GetBitmapImage("CloudPrinter/Error_16.png");
                }
            }

            // Also reached for null, non-string and empty values, and for any unrecognised status.
            return MLV5.LibResource.GetBitmapImage("CloudPrinter/Print_16.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
