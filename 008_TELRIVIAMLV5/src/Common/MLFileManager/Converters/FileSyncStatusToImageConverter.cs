/*
 * Gives the pack path of a file-sync status icon for a FileSyncStatus value, to be used as an
 * image source in XAML.
 */
using System;
using System.Globalization;
using System.Windows;

namespace TELRIVIA.MLV5.Common.MLFileManager.Converters
{
    public class FileSyncStatusToImageConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The {0} placeholder is filled with the icon file name for the matched status.
            string imagePath = "/MLCommon;component/Images/FileManager/{0}";

            if (value is FileSyncStatus)
            {
                switch ((FileSyncStatus)value)
                {
                    // Preparing and syncing share the in-progress icon.
                    case FileSyncStatus.ReadyInProgress:
                    case FileSyncStatus.SyncInProgress:
                        imagePath = string.Format(imagePath, "FileSyncInProgress_16.png");
                        break;
                    case FileSyncStatus.SyncComplete:
                        imagePath = string.Format(imagePath, "FileSyncComplete_16.png");
                        break;
                    case FileSyncStatus.SyncCompleteOffline:
                        imagePath = string.Format(imagePath, "FileSyncCompleteOffline_16.png");
                        break;
                    default:
                        break;
                }
                return imagePath;
            }

            // A non-FileSyncStatus value, including null, returns UnsetValue, so the binding falls
            // back to its FallbackValue or default.
            return DependencyProperty.UnsetValue;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
