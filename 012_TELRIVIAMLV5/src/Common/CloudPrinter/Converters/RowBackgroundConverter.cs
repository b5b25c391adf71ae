/*
 * A WPF value converter that turns a cloud-printer status text into a row background brush. It
 * compares the text with localized status strings fetched through Manager.GetString, so a match
 * depends on the current resource text rather than on fixed literals. The conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Converters
{
    public class RowBackgroundConverter : IValueConverter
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

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // White is the result for null, non-string or empty input, and for status text that
            // matches none of the checks.
            var result = Brushes.White;
            if(value != null && value is string && !string.IsNullOrEmpty(value.ToString()))
            {
                var status = value.ToString();
                // Unconnected, Pause, Offline, Printing and Online need an exact match with their
                // localized text.
                if(status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Unconnected)))
                {
                    result = Brushes.Gainsboro;
                }
                else if(status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Pause)) 
                    || status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Offline)))
                {
                    result = Brushes.LemonChiffon;
                }
                else if(status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Printing)) 
                    || status.Equals(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Online)))
                {
                    result = Brushes.LightBlue;
                }
                else if(status.Contains(Manager.GetString(Const.ResourceKeys.CloudPrintStatus.Error)))
                {
                    result = Brushes.LightPink;
                }
            }
            return result;
        }

        /// <summary>
        /// ConvertBack returns null, so a binding that writes back gets no value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
