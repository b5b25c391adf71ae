using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Input
{
    /// <summary>
    /// 入力（外部ファイルの取込・書出）の文字列リソース
    /// </summary>
    public class StringResource
    {
        /// <summary>文字列リソースのパス</summary>
        private const string Path = "pack://application:,,,/MLPresetMaintenance;component/Input/String.xaml";

        /// <summary>文字列リソース</summary>
        private static FrameworkElement m_oResource;

        /// <summary>
        /// 文字列リソースを読み込みます。
        /// </summary>
        public static void Load()
        {
            // Only the first call loads the dictionary and later calls do nothing. There is no
            // lock, so two threads must not run Load at the same time.
            if (m_oResource == null)
            {
                // The element is only a holder, so FindResource can search its Resources.
                m_oResource = new FrameworkElement();
                m_oResource.Resources = new ResourceDictionary { Source = new Uri(Path) };
            }
        }

        /// <summary>
        /// 文字列を取得します。
        /// </summary>
        private static string GetString(string sKey)
        {
            // Load must run first, or m_oResource is null. A missing key makes FindResource throw,
            // and a non-string resource reaches the conversion as null.
            return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
        }

        /// <summary>
        /// ファイルダイアログの文字列
        /// </summary>
        public static class FileDialog
        {
            /// <summary>取込ダイアログのタイトル</summary>
            public static string ImportExternalFileTitle
            {
                // Nothing is cached, so every get searches the dictionary again.
                get { return GetString("ImportExternalFileDialog.Title"); }
            }

            /// <summary>書出ダイアログのタイトル</summary>
            public static string SaveExternalFileTitle
            {
                get { return GetString("SaveExternalFileDialog.Title"); }
            }

            /// <summary>外部ファイルのフィルタ</summary>
            public static string ExternalFileFilter
            {
                get { return GetString("ExternalFileDialog.Filter"); }
            }
        }
    }
}
