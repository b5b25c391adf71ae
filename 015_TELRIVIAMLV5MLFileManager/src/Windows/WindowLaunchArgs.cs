using System;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// MLFileManager.exe の引数: "/admin"(管理モードで開く。管理モードのウィンドウが新しいウィンドウを開くときに渡す)と、
    /// ショートカット(.url)の "ml-file-manager:///相対パス"(そのフォルダーとその下だけを表示する。ファイルならその親フォルダー)。
    /// </summary>
    public class WindowLaunchArgs
    {
        public const string AdminArgument = "/admin";
        public static readonly string UriScheme = EnumUriSchemeType.ml_file_manager.ToDescription() + ":";

        /// <summary>キャッシュの中の相対パス('/' 区切り、ファイルのときはファイル名まで)</summary>
        public string SpecifiedPath { get; set; }

        /// <summary>SpecifiedPath がファイルのときのファイル名</summary>
        public string SpecifiedFileName { get; set; }

        public bool IsAdminMode { get; set; }

        /// <summary>引数を読む(cacheRootPath はフォルダーかファイルかを見分けるため)</summary>
        public static WindowLaunchArgs Parse(string[] args, string cacheRootPath)
        {
            WindowLaunchArgs launchArgs = new WindowLaunchArgs();
            // A null args array gives the defaults: not admin mode and no path.
            foreach (string arg in args ?? new string[0])
            {
                if (string.Equals(arg, AdminArgument, StringComparison.OrdinalIgnoreCase))
                {
                    launchArgs.IsAdminMode = true;
                }
                else if (arg.StartsWith(UriScheme, StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(arg.Substring(UriScheme.Length)).TrimStart('/').TrimEnd('/');
                    if (string.IsNullOrWhiteSpace(path))
                    {
                        continue;
                    }
                    launchArgs.SpecifiedPath = path;
                    // Anything that is not an existing cache folder counts as a file, including a
                    // path that does not exist.
                    if (!Directory.Exists(Path.Combine(cacheRootPath, path.Replace('/', Path.DirectorySeparatorChar))))
                    {
                        launchArgs.SpecifiedFileName = path.Split('/').Last();
                    }
                }
            }
            return launchArgs;
        }
    }
}
