using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLFileManager
{
    /// <summary>
    /// MLFileManager の WPF リソース(文字列辞書)の取扱いクラス
    /// </summary>
    internal sealed class LibResource
    {
        /// <summary>
        /// ResourceDictionary取得(パスは MLFileManager の src からの相対パス。読めなければ null)
        /// </summary>
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                ResourceDictionary oDict = new ResourceDictionary();
                oDict.Source = new Uri("/MLFileManager;component/" + sPath, UriKind.Relative);
                return oDict;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
