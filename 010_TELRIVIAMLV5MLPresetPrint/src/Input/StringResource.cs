/*
 * Loads a XAML resource dictionary of display strings into a static FrameworkElement and serves
 * them by key to the FileDialog properties. Load must run before any property is read, because
 * GetString dereferences the static element without a null check. Each lookup converts escape
 * sequences in the found string before returning it.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Input
{
    /// <summary>
    /// 文字列リソース
    /// </summary>
    public class StringResource
    {
        #region Private Constants
        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            #region Public Classes
            /// <summary>
            /// アイテムソース
            /// </summary>
            internal class ItemsSource
            {
                #region Public Constants
                /// <summary>
                /// パス
                /// </summary>
                public const string Path = "pack://application:,,,/MLPresetPrint;component/Input/String.xaml";
                #endregion Public Constants
            }
            #endregion Public Classes
        }
        #endregion Private Constants

        #region Private Static Fields
        /// <summary>文字列リソース</summary>
        private static FrameworkElement m_oResource;
        #endregion Private Static Fields

        #region Public Static Methods
        /// <summary>
        /// 文字列リソースを読み込む。
        /// </summary>
        public static void Load()
        {
            // Loading happens only once; later calls do nothing while the element is set.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();
                try
                {
                    ResourceDictionary oResource = new ResourceDictionary();
                    // Setting Source loads the dictionary from the pack URI inside this
                    // application's assembly; a missing or malformed file throws here and is
                    // caught below.
                    oResource.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResource;
                }
                catch
                {
                    // On any load failure the element is reset to null, so a later Load call tries
                    // again instead of keeping an element that has no dictionary.
                    m_oResource = null;
                }
            }
        }
        #endregion Public Static Methods

        #region Private Static Methods
        /// <summary>
        /// 文字列リソースを取得する。
        /// </summary>
        /// <param name="sKey">文字列リソースキー</param>
        /// <returns>文字列リソース文字列</returns>
        private static string GetString(string sKey)
        {
            // FindResource throws when the key is absent, and a resource that is not a string
            // becomes null before ConvertEscapeSequence is called.
            return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
        }

        /// <summary>
        /// 文字列リソースを取得する。
        /// </summary>
        /// <param name="sKey">文字列リソースキー</param>
        /// <param name="oArgs">String.Format引数</param>
        /// <returns>文字列リソース文字列</returns>
        private static string GetString(string sKey, params object[] oArgs)
        {
            string sFormat = GetString(sKey);
            // A missing or empty format string returns null instead of formatting.
            if (string.IsNullOrEmpty(sFormat))
            {
                return null;
            }

            try
            {
                // For example, the format "{0} files" with argument 3 gives "3 files"; a
                // placeholder index beyond the supplied arguments throws FormatException, which is
                // caught and turned into null.
                return string.Format(sFormat, oArgs);
            }
            catch
            {
                return null;
            }
        }
        #endregion Private Static Methods

        #region Public Static Classes
        /// <summary>
        /// ファイルのダイアログボックスのリソース 
        /// </summary>
        public static class FileDialog
        {
            /// <summary>
            /// 外部ファイルファイル取り込みタイトル
            /// </summary>
            public static string ImportExternalFileTitle
            {
                // Each property reads the dictionary on every access; only the dictionary itself
                // is kept, not the strings.
                get { return GetString("ImportExternalFileDialog.Title"); }
            }

            /// <summary>
            /// 外部ファイル保存タイトル
            /// </summary>
            public static string SaveExternalFileTitle
            {
                get { return GetString("SaveExternalFileDialog.Title"); }
            }

            /// <summary>
            /// 外部ファイル文字列 
            /// </summary>
            public static string ExternalFileFilter
            {
                get { return GetString("ExternalFileDialog.Filter"); }
            }
        }
        #endregion Public Static Classes
    }
}
