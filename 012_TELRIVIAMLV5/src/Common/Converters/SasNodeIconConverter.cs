/*
 * Turns a bound SasFileViewModel into a resource path string for a 16-pixel tree icon. Every
 * result has the form "/MLCommon;component/Images/{0}". Files with a listed extension get their
 * own image. Folders, unknown extensions and any value that is not a SasFileViewModel get the
 * folder image. The conversion is one-way.
 */
using System;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;

namespace TELRIVIA.MLV5.Common.Converters
{
    public class SasNodeIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string sRootpath = "/MLCommon;component/Images/{0}";
            // Fallback image, used unless a file's extension matches a case below.
            string sFilename = "File/Folder_16.png";

            SasFileViewModel oFile = value as SasFileViewModel;
            if (oFile != null)
            {
                if (oFile.IsFile == true)
                {
                    // The cases carry no leading dot, so Extension must hold the bare extension
                    // text to match. Matching ignores case, so "MLLAY" and "mllay" pick the same
                    // image.
                    switch (oFile.SasFile.Extension.ToLowerInvariant())
                    {
                        case "mlchkx":
                            sFilename = "File/mlchkx_16.png";
                            break;
                        case "mldenx":
                            sFilename = "File/mldenx_16.png";
                            break;
                        case "mlglex":
                            sFilename = "File/mlglex_16.png";
                            break;
                        case "mlhtlx":
                            sFilename = "File/mlhtlx_16.png";
                            break;
                        case "mllayx":
                            sFilename = "File/mllayx_16.png";
                            break;
                        case "mltblx":
                            sFilename = "File/mltblx_16.png";
                            break;
                        case "mllay":
                            sFilename = "File/mllay_16.png";
                            break;
                        // Unlisted extensions keep the folder image.
                        default:
                            break;
                    }
                }
            }

            return string.Format(sRootpath, sFilename);
        } 

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writing back yields nothing, so bindings using this converter are meant to run one
            // way.
            return null;
        }
    }
}
