namespace TELRIVIA.MLV5.Common.File
{
    using System;
    using System.IO;

    /// <summary>
    /// ライブラリです。（お試し版の体験フォルダ: お試し版はこのフォルダ直下のファイルだけを開き、保存する）
    /// </summary>
    public partial class Library
    {
        #region お試し版

        /// <summary>
        /// お試し版の体験フォルダ（共有ドキュメント\TELRIVIA\MLV6）
        /// </summary>
        private static string TrialFolder
        {
            // CommonDocuments is shared by all users, so every account uses the same folder.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6"); }
        }

        /// <summary>
        /// お試し版の体験フォルダが無ければ作成する。
        /// </summary>
        public static void CreateTrielFolder()
        {
            // Does nothing if the folder already exists, and creates any missing parent folders.
            Directory.CreateDirectory(TrialFolder);
        }

        /// <summary>
        /// お試し版で保存するファイル種別ごとの固定のファイルパス（体験フォルダ直下）を取得する。
        /// </summary>
        /// <returns>表にない種別は空文字</returns>
        public static string GetTrialFilePath(EnumFileType eFileType)
        {
            FileTypeInfo oInfo;
            return FileTypeInfo.GetEqualFileTypeInfo(eFileType, out oInfo) ? (oInfo.TrialPath ?? string.Empty) : string.Empty;
        }

        /// <summary>
        /// ファイルが体験フォルダの直下にあるかどうか（お試し版はそれ以外のファイルを開けない）。
        /// </summary>
        public static bool CheckTrialFilePath(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
            {
                return false;
            }
            // GetFullPath resolves relative paths and ".." segments before comparing. Only the
            // direct parent folder is compared, so files in subfolders do not match.
            string sFolder = Path.GetDirectoryName(Path.GetFullPath(sFilePath));
            // Trailing separators are trimmed on both sides and case is ignored, so the same
            // folder written differently still matches.
            return string.Equals(sFolder.TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(TrialFolder).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
