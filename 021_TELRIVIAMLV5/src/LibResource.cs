/*
 * Builds WPF pack URIs for resources compiled into assemblies, and uses them to load resource
 * dictionaries, bitmap images and theme files. GetUri and GetDictionary resolve paths against a
 * root built from this assembly's own name and cached in two static fields. GetBitmapImage and
 * AddTheme use the fixed MLCommon component folders instead. All four public methods catch every
 * exception: the first three then return null, and AddTheme returns without merging anything.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// LibResource の概要の説明です
    /// </summary>
    internal sealed class LibResource
    {
        /// <summary>
        /// ローカルファイルのルートパス名
        /// </summary>
        private class Const
        {
            /// <summary>リソースファイルのパス名</summary>
            public const string LocalAssemblyRoot = "pack://application:,,,";
            /// <summary>リソースファイルのパス名</summary>
            public const string RootUri = "/MLCommon;component/";
            /// <summary>リソースファイルのパス名</summary>
            public const string ImageUri = RootUri + "Images/";
            /// <summary>リソースファイルのパス名</summary>
            public const string ThemeUri = RootUri + "Themes/";
        }

        // 1度だけアセンブリ名を得るパスを生成するための変数
        private static bool m_bGetAssemblyName = false;
        // アセンブリ名から得られるパス
        private static string m_sAssemblyRootPath = string.Empty;

        // アセンブリ名から得られるパス
        private static string AssemblyRootPath
        {
            // Builds the assembly-relative root on first use and returns the cached value after
            // that.
            get
            {
                // 1度だけアセンブリ名を得るパスを生成する
                if (m_bGetAssemblyName == false)
                {
                    // The flag is set only after the path has been built. If building fails, the
                    // empty string is returned and the next access tries again.
                    try
                    {
                        System.Reflection.Assembly oAssembly = typeof(LibResource).Assembly;
                        string sRootPath = Const.LocalAssemblyRoot +
                            "/" +
                            oAssembly.GetName().Name +
                            ";component/";
                        m_sAssemblyRootPath = sRootPath;
                        m_bGetAssemblyName = true;
                    }
                    catch (System.Exception)
                    {
                        ;
                    }
                }
                return m_sAssemblyRootPath;
            }    //end get
        }
        /// <summary>
        /// LibResource()
        /// </summary>
        /// <param name="sPath">パスだけの相対パス</param>
        /// <returns>Uri</returns> 
        public static System.Uri GetUri(string sPath)
        {
            try
            {
                // The relative path is appended to the cached root, so "Themes/Base.xaml" becomes
                // ".../Foo;component/Themes/Base.xaml". If the root is still empty, the path alone
                // becomes a relative Uri.
                Uri oUri = new Uri(AssemblyRootPath + sPath, UriKind.RelativeOrAbsolute);
                return oUri;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// LibResource()
        /// </summary>
        /// <param name="sPath">パス＋ファイル名を含んだ相対ファイル</param>
        /// <returns>ResourceDictionary</returns> 
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                ResourceDictionary oDic = new ResourceDictionary();
                // Setting Source is what loads the XAML. Any exception raised here, including one
                // from a Uri that failed to build, ends in the catch and gives null.
                oDic.Source = GetUri(sPath);
                return oDic;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// LibResource()
        /// </summary>
        /// <param name="sImagePath">イメージディレクトリ以下の相対ファイルパス</param>
        /// <returns>BitmapImage</returns> 
        public static BitmapImage GetBitmapImage(string sImagePath)
        {
            try
            {
                // Images are resolved under the fixed MLCommon Images folder, not under this
                // assembly's root. For example, "icon.png" gives
                // ".../MLCommon;component/Images/icon.png".
                BitmapImage btm = new BitmapImage(
                    new Uri("pack://application:,,,/MLCommon;component/Images/" + sImagePath, 
                    UriKind.RelativeOrAbsolute));
                return btm;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// ThemeFile(ResourceDictionary)を追加する
        /// </summary>
        /// <param name="sThemePath">テーマファイルの相対ファイルパス</param>
        public static void AddTheme(string sThemePath)
        {
            try
            {
                // With no running WPF Application there is no resource collection to merge into,
                // so the call does nothing.
                if (Application.Current == null)
                {
                    return;
                }
                ResourceDictionary oDic = new ResourceDictionary();
                // ThemeUri produces an application-relative pack path, for example
                // "/MLCommon;component/Themes/" followed by the given file.
                string sPath = Const.ThemeUri + sThemePath;
                oDic.Source = new Uri(sPath, UriKind.RelativeOrAbsolute);
                // Each call appends another dictionary, so calling twice with the same path merges
                // it twice rather than replacing it.
                Application.Current.Resources.MergedDictionaries.Add(oDic);
            }
            catch (Exception)
            {
                ;   // 致命的なエラーではないので処理は続ける
            }
        }
    }
}
