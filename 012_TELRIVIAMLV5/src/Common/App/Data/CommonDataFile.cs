using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 定義ファイル（サンプルレイアウト、プリセットグラフィック）が名指すファイルのパス。
    /// </summary>
    internal static class CommonDataFile
    {
        /// <summary>
        /// ファイル名が相対の場合は定義ファイルのフォルダからのパスにする。
        /// </summary>
        public static string GetFullPath(string sFileName, string sSettingsFilePath)
        {
            if (string.IsNullOrEmpty(sFileName) || Path.IsPathRooted(sFileName))
            {
                return sFileName;
            }
            // With no settings path the name stays relative to the current directory. For example,
            // "C:\Def\a.xml" with "img\b.png" gives "C:\Def\img\b.png".
            string sFolder = string.IsNullOrEmpty(sSettingsFilePath) ? string.Empty : Path.GetDirectoryName(sSettingsFilePath);
            return Path.Combine(sFolder, sFileName);
        }
    }
}
