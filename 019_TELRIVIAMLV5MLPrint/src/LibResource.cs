using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLPrint
{
    /// <summary>
    /// WPFリソース(Resource)の取扱いクラス（MLPrint アセンブリのリソースを読む）
    /// </summary>
    internal sealed class LibResource
    {
        /// <summary>
        /// ResourceDictionary取得
        /// </summary>
        /// <param name="sPath">MLPrint アセンブリ内の相対パス（例 "App/String.xaml"）</param>
        /// <returns>ResourceDictionary（読めない場合は null）</returns>
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                // Setting Source loads the dictionary at once, so a wrong path throws here and is
                // turned into null.
                return new ResourceDictionary { Source = new Uri("/MLPrint;component/" + sPath, UriKind.Relative) };
            }
            catch
            {
                return null;
            }
        }
    }
}
