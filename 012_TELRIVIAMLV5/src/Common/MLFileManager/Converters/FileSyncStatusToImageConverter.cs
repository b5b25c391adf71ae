/*
 * Turns a file's sync status into the resource path of a 16-pixel status icon for one-way WPF
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.MLFileManager.Converters
{
    public class FileSyncStatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a component-resource path inside the MLCommon assembly; the icon file name
            // is filled into the {0} placeholder.
            var uriTemplate = "/MLCommon;component/Images/FileManager/{0}";
            if (value is FileSyncStatus)
            {
                switch ((FileSyncStatus)value)
                {
                    // Pending and Syncing fall through to the same in-progress icon.
                    case FileSyncStatus.Pending:
                    case FileSyncStatus.Syncing:
                        uriTemplate = string.Format(uriTemplate, "FileSyncInProgress_16.png");
                        break;
                    case FileSyncStatus.Complete:
                        uriTemplate = string.Format(uriTemplate, "FileSyncComplete_16.png");
                        break;
                    case FileSyncStatus.CompleteOffline:
                        uriTemplate = string.Format(uriTemplate, "FileSyncCompleteOffline_16.png");
                        break;
                }
                return uriTemplate;
            }
            // A value that is not a FileSyncStatus, including null, yields UnsetValue, so the
            // binding uses its fallback or default value.
            return System.Windows.DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
