/*
 * Builds WPF resources from paths, returning null instead of throwing when a dictionary or image
 * cannot be created, so callers must handle null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.Imaging;
using Res = TELRIVIA.MLV5.IMConvert.Properties.Resources;

namespace TELRIVIA.MLV5.IMConvert
{
    internal sealed class LibResource
    {
        private class Const
        {
            public const string ImageUri = "pack://application:,,,/IMConvert;component/Images/";
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                // sPath is resolved relative to the application, as with IMConvert/String.xaml in
                // IMConvert.Manager.
                return new ResourceDictionary { Source = new Uri(sPath, UriKind.Relative) };
            }
            catch
            {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static BitmapImage GetBitmapImage(string sImagePath)
        {
            try
            {
                return new BitmapImage(new Uri(Const.ImageUri + sImagePath, UriKind.Absolute));
            }
            catch
            {
                return null;
            }
        }
    }
}
