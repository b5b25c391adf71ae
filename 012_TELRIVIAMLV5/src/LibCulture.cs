/*
 * Provides the fixed default culture names and picks which culture-named subfolder under a base
 * folder to use. All folder lookups funnel into the CultureInfo-and-file overload, which walks a
 * fixed fallback chain and tests each candidate with IsExistCultureFolder, optionally requiring a
 * given file inside the folder. The string overloads first turn the name into a CultureInfo, using
 * the installed OS UI culture when the name cannot be turned into one.
 */
using System.Globalization;
using System.IO;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// MLV5用カルチャー共通関数
    /// </summary>
    public static class LibCulture
    {
        #region MLデフォルトカルチャ

        /// <summary>
        /// MLデフォルトカルチャ
        /// </summary>
        private static class Const
        {
            /// <summary>
            /// MLデフォルトカルチャ名
            /// </summary>
            public static readonly string MLDefaultCultureName;

            /// <summary>
            /// MLデフォルトUIカルチャ名
            /// </summary>
            public static readonly string MLDefaultUICultureName;

            /// <summary>
            /// static constructor
            /// </summary>
            static Const()
            {
                // The default formatting culture and the default UI culture differ: Japanese
                // (Japan) for formatting, English for UI text.
                MLDefaultCultureName = "ja-JP";
                MLDefaultUICultureName = "en";
            }
        }

        #endregion

        #region Culture関係

        /// <summary>
        /// MLデフォルトカルチャ名取得
        /// </summary>
        /// <returns></returns>
        public static string GetMLDefaultCultureName()
        {
            return Const.MLDefaultCultureName;
        }

        /// <summary>
        /// MLデフォルトCultureInfo取得
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetMLDefaultCulture()
        {
            // A new CultureInfo is built on each call, so a caller that changes it does not affect
            // other callers.
            return new CultureInfo(GetMLDefaultCultureName());
        }

        /// <summary>
        /// MLデフォルトUIカルチャ名取得
        /// </summary>
        /// <returns></returns>
        public static string GetMLDefaultUICultureName()
        {
            return Const.MLDefaultUICultureName;
        }

        /// <summary>
        /// MLデフォルトUICultureInfo取得
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetMLDefaultUICulture()
        {
            // "en" is a neutral culture, with a language but no region.
            return new CultureInfo(GetMLDefaultUICultureName());
        }

        /// <summary>
        /// カルチャディレクトリ名を取得する
        /// </summary>
        /// <param name="baseFolderPath">カルチャディレクトリのあるベースフォルダのパス</param>
        /// <param name="cultureName">カルチャ名</param>
        /// <returns></returns>
        public static string GetCultureFolderName(string baseFolderPath, string cultureName)
        {
            // An empty file name means only the folder's existence is checked.
            return GetCultureFolderName(baseFolderPath, cultureName, string.Empty);
        }

        /// <summary>
        /// カルチャディレクトリ名を取得する
        /// </summary>
        /// <param name="baseFolderPath">カルチャディレクトリのあるベースフォルダのパス</param>
        /// <param name="cultureName">カルチャ名</param>
        /// <param name="targetFileName">特定のファイル名が存在するかのチェックを行う場合に指定</param>
        /// <returns></returns>
        public static string GetCultureFolderName(string baseFolderPath, string cultureName, string targetFileName)
        {
            // cultureName指定引数の内容が、OSが持っている言語でない場合があるため、
            // try～catch～でインストールされているOS言語を返す
            CultureInfo cultureInfo;
            try
            {
                // The constructor throws for unknown names and for null; the bare catch turns any
                // such failure into the fallback below.
                cultureInfo = new CultureInfo(cultureName);
            }
            catch
            {
                // InstalledUICulture reflects the OS installation language, not the current
                // thread's UI culture.
                cultureInfo = CultureInfo.InstalledUICulture;
            }

            return GetCultureFolderName(baseFolderPath, cultureInfo, targetFileName);
        }


        /// <summary>
        /// カルチャディレクトリ名を取得する
        /// </summary>
        /// <param name="baseFolderPath">カルチャディレクトリのあるベースフォルダのパス</param>
        /// <param name="cultureInfo">カルチャ</param>
        /// <returns></returns>
        public static string GetCultureFolderName(string baseFolderPath, CultureInfo cultureInfo)
        {
            return GetCultureFolderName(baseFolderPath, cultureInfo, string.Empty);
        }

        /// <summary>
        /// カルチャディレクトリ名を取得する
        /// </summary>
        /// <param name="baseFolderPath">カルチャディレクトリのあるベースフォルダのパス</param>
        /// <param name="cultureInfo">カルチャ</param>
        /// <param name="targetFileName">特定のファイル名が存在するかのチェックを行う場合に指定</param>
        /// <returns>カルチャ名が、名称が存在しない場合空文字列を返す</returns>
        public static string GetCultureFolderName(string baseFolderPath, CultureInfo cultureInfo, string targetFileName)
        {
            string cultureFolderName = string.Empty;

            //
            // OS言語に一致があるかチェック
            //
            cultureFolderName = cultureInfo.Name;
            // Candidates are tried in this order: full culture name, its two-letter language,
            // en-US, en, ja-JP, ja; the first match wins. For example, with de-AT requested and
            // only an en folder present, de-AT, de and en-US fail and en is returned.
            if (IsExistCultureFolder(baseFolderPath, cultureFolderName, targetFileName))
            {
                return cultureFolderName;
            }

            //
            // OSの親カルチャに一致があるかチェック
            //
            cultureFolderName = cultureInfo.TwoLetterISOLanguageName;
            // Language-only fallback; for zh-TW this is zh.
            if (IsExistCultureFolder(baseFolderPath, cultureFolderName, targetFileName))
            {
                return cultureFolderName;
            }

            //
            // 検索に"en-US"を使用する一致があるかチェック
            //
            cultureFolderName = "en-US";
            if (IsExistCultureFolder(baseFolderPath, cultureFolderName, targetFileName))
            {
                return cultureFolderName;
            }

            //
            // 検索に"en"を使用する一致があるかチェック
            //
            cultureFolderName = "en";
            if (IsExistCultureFolder(baseFolderPath, cultureFolderName, targetFileName))
            {
                return cultureFolderName;
            }

            //
            // 検索に"ja-JP"を使用する一致があるかチェック
            //
            cultureFolderName = "ja-JP";
            if (IsExistCultureFolder(baseFolderPath, cultureFolderName, targetFileName))
            {
                return cultureFolderName;
            }

            //
            // 検索に"ja"を使用する一致があるかチェック
            //    
            cultureFolderName = "ja";
            if (IsExistCultureFolder(baseFolderPath, cultureFolderName, targetFileName))
            {
                return cultureFolderName;
            }

            // An empty result means no candidate folder exists or none holds targetFileName;
            // combining it with baseFolderPath gives the base folder itself.
            return string.Empty;
        }

        /// <summary>
        /// 指定したカルチャ対象が存在するかチェックする
        /// </summary>
        /// <param name="baseFolderPath"></param>
        /// <param name="cultureName"></param>
        /// <param name="targetFileName"></param>
        /// <returns></returns>
        private static bool IsExistCultureFolder(string baseFolderPath, string cultureName, string targetFileName)
        {
            // baseFolderPathフォルダの中をチェックする
            // フォルダのチェック
            string cultureFolderPath = Path.Combine(baseFolderPath, cultureName);
            // The culture name is combined as one path segment; a missing folder fails at once,
            // without checking the file.
            if (!Directory.Exists(cultureFolderPath))
            {
                return false;
            }

            // ファイルのチェック
            if (string.IsNullOrEmpty(targetFileName))
            {
                // 全てが一致すれば、通過
                return true;
            }
            else
            {
                // ファイルの存在有無を確認
                if (!File.Exists(Path.Combine(cultureFolderPath, targetFileName)))
                {
                    // When a file name is given, the folder counts only if that file sits directly
                    // inside it, not in a subfolder.
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
