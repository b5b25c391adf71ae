/*
 * Loads WPF resources by path and returns null instead of throwing. GetDictionary reads a
 * ResourceDictionary from a relative URI. GetBitmapImage reads an image from the MLConvert
 * assembly's embedded Images folder.
 */
namespace TELRIVIA.MLV5.MLConvert
{
    internal sealed class LibResource
    {
        public static System.Windows.ResourceDictionary GetDictionary(string sPath)
        {
            try {
                System.Windows.ResourceDictionary oResource = new System.Windows.ResourceDictionary();
                oResource.Source = new System.Uri(sPath, System.UriKind.Relative);
                return oResource;
            } catch {
                return null;
            }
        }

        public static System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string sImagePath)
        {
            try {
                string sUri = Const.ImageUri + sImagePath;
                return new System.Windows.Media.Imaging.BitmapImage(new System.Uri(sUri, System.UriKind.Absolute));
            } catch {
                return null;
            }
        }

        private class Const
        {
            public const string ImageUri = "pack://application:,,,/MLConvert;component/Images/";
        }
    }
}
