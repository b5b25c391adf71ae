/*
 * Gives typed access to this tool's console messages, which live in a XAML resource dictionary.
 * Load reads the dictionary once into a hidden FrameworkElement. Each nested class property then
 * fetches one entry by key through GetString, which looks the key up with FindResource and passes
 * the text through LibString.ConvertEscapeSequence. Load must succeed before any property is read,
 * because GetString dereferences m_oResource without a check. Several messages are format strings
 * that callers fill with string.Format or Console.WriteLine.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.XmlBinaryConvert.App
{
    static class StringResource
    {
        #region [Fields]

        /// <summary>
        /// Null until Load succeeds. It is put back to null on failure, so a later Load call tries
        /// again.
        /// </summary>
        private static FrameworkElement m_oResource = null;

        #endregion

        #region [Class]

        class Const
        {
            public class ItemsSource
            {
                /// <summary>
                /// 値を取得するパス
                /// </summary>
                internal const string Path = "pack://application:,,,/XmlBinaryConvert;component/App/StringResource.xaml";
            }
        }

        #endregion	

        #region [Load]

        /// <summary>
        /// リソースの読み込み
        /// </summary>
        public static void Load()
        {
            // Once loaded, further calls do nothing.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();

                try
                {
                    ResourceDictionary oResourceDicrionary = new ResourceDictionary();
                    oResourceDicrionary.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResourceDicrionary;
                }
                catch
                {
                    // Any failure while creating or assigning the dictionary is swallowed here.
                    // The only trace left is the null holder.
                    m_oResource = null;
                }
            }
        }

        #endregion

        #region [GetString]

        /// <summary>
        /// 指定したキーのリソースを取得します。
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <returns>リソース</returns>
        private static string GetString(string sKey)
        {
            // FindResource throws when the key is absent. The "as string" cast yields null for an
            // entry that is not a string.
            return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
        }

        /// <summary>
        /// 指定したキーのリソースに非同期変数で指定したデータを挿入したものを取得します。
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <param name="oArgs">非同期変数で指定するデータ</param>
        /// <returns>リソース</returns>
        private static string GetString(string sKey, params object[] oArgs)
        {
            // Returns null for a null or empty format and also when formatting throws; for
            // example, "{2}" with only two arguments raises FormatException. Calls with a key
            // alone bind to the overload above, not to this params form.
            string sFormat = GetString(sKey);
            if (string.IsNullOrEmpty(sFormat))
            {
                return null;
            }
            string sResult;
            try
            {
                sResult = string.Format(sFormat, oArgs);
            }
            catch
            {
                sResult = null;
            }
            return sResult;
        }

        #endregion

        #region [Resource]

        /// <summary>
        /// 機能：ヘルプ表示
        /// </summary>
        public static class Help
        {
            public static string Message
            {
                get
                {
                    // Printed on its own when help is requested or no arguments are given.
                    return GetString("Help.Message");
                }
            }
        }

        /// <summary>
        /// 機能：情報表示
        /// </summary>
        public static class Information
        {
            public static string StartApplication
            {
                get
                {
                    // Program fills {0} with the application name, {1} with the file version and
                    // {2} with the current time.
                    return GetString("Information.StartApplication");
                }
            }

            public static string StartConvert
            {
                get
                {
                    // Program passes file type, path, mode and overwrite flag as {0} to {3}.
                    return GetString("Information.StartConvert");
                }
            }

            public static string ExistFile
            {
                get
                {
                    // Shown when the destination exists and "/O" was not given.
                    return GetString("Information.ExistFile");
                }
            }

            public static string SameFile
            {
                get
                {
                    // Shown when the destination resolves to the source file itself.
                    return GetString("Information.SameFile");
                }
            }

            public static string CompletedConvert
            {
                get
                {
                    return GetString("Information.CompletedConvert");
                }
            }

            public static string EndApplication
            {
                get
                {
                    // Program fills {0} with the current time.
                    return GetString("Information.EndApplication");
                }
            }
        }

        /// <summary>
        /// 機能：警告メッセージ表示
        /// </summary>
        public static class Warning
        {
            public static string NotingFile
            {
                get
                {
                    // Shown when the source file does not exist.
                    return GetString("Warning.NotingFile");
                }
            }

            public static string Convert
            {
                get
                {
                    // Program passes the exception message as {0}.
                    return GetString("Warning.Convert");
                }
            }
        }

        /// <summary>
        /// 機能：エラーメッセージ表示
        /// </summary>
        public static class Error
        {
            public static string InitializeApplication
            {
                get
                {
                    // Program passes the initialisation error text as {0}.
                    return GetString("Error.InitializeApplication");
                }
            }

            public static string CommandLineArgs
            {
                get
                {
                    // Program passes the "/"-joined list of missing items as {0}.
                    return GetString("Error.CommandLineArgs");
                }
            }

            public static string ArgFileType
            {
                get
                {
                    // Text for a missing type, joined by Program into the command-line error.
                    return GetString("Error.ArgFileType");
                }
            }

            public static string ArgMode
            {
                get
                {
                    return GetString("Error.ArgMode");
                }
            }

            public static string ArgPath
            {
                get
                {
                    return GetString("Error.ArgPath");
                }
            }

        }
        #endregion
    }
}
