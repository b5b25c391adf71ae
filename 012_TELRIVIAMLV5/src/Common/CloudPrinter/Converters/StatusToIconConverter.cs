/*
 * A WPF value converter that picks a 16-pixel status icon for a cloud-printer status text. It uses
 * the same localized status matching and the same order of checks as RowBackgroundConverter.
 * Images are loaded from relative resource paths through LibResource.GetBitmapImage. The
 * conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Converters
{
    public class StatusToIconConverter : IValueConverter
    {
        #region Constant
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
        #endregion

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null && value is string && !string.IsNullOrEmpty(value.ToString()))
            {
                var status = value.ToString();
                // Unconnected, Pause, Offline, Printing and Online need an exact match with their
                // localized text. Pause and Offline share the warning icon, while Printing and
                // Online share the normal printer icon.
                if(status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Unconnected)))
                {
                    return LibResource.GetBitmapImage("CloudPrinter/PrintLight_16.png");
                }
                else if(status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Pause)) 
                        || status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Offline)))
                {
                    return LibResource.GetBitmapImage("CloudPrinter/Warning_16.png");
                }
                else if(status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Printing)) 
                        || status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Online)))
                {
                    return LibResource.GetBitmapImage("CloudPrinter/Print_16.png");
                }
                else if(status.Contains(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Error)))
                {
                    return LibResource.GetBitmapImage("CloudPrinter/Error_16.png");
                }
            }
            // Null, non-string, empty or unmatched input falls back to the same icon as Online and
            // Printing, so an unknown status looks like a working printer.
            return LibResource.GetBitmapImage("CloudPrinter/Print_16.png");
        }

        /// <summary>
        /// ConvertBack returns null, so a binding that writes back gets no value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
