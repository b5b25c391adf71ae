namespace TELRIVIA.MLV5.Common.File
{
    using System.IO;

    /// <summary>
    /// ライブラリです。（ファイル種別：FileTypeInfo の表を引く）
    /// </summary>
    public partial class Library
    {
        #region ファイル種別

        /// <summary>
        /// ファイルダイアログのフィルタを取得する。
        /// </summary>
        /// <param name="eFileType">ファイル種別（Unknown = すべてのファイル）</param>
        /// <returns>フィルタ（表にない種別は空文字）</returns>
        public static string GetFilter(EnumFileType eFileType)
        {
            FileTypeInfo oInfo;
            // Unknown gives the all-files filter only if the table has an entry for it.
            return FileTypeInfo.GetEqualFileTypeInfo(eFileType, out oInfo) ? oInfo.Filter : string.Empty;
        }

        /// <summary>
        /// ファイル種別の表示名を取得する。
        /// </summary>
        public static string GetFileTypeName(EnumFileType eFileType)
        {
            FileTypeInfo oInfo;
            return FileTypeInfo.GetEqualFileTypeInfo(eFileType, out oInfo) ? oInfo.FileTypeName : string.Empty;
        }

        /// <summary>
        /// バックアップファイル名（プレフィックス）を取得する。
        /// </summary>
        /// <returns>バックアップを作らない種別は空文字</returns>
        public static string GetCreateBackupFileName(EnumFileType eFileType)
        {
            FileTypeInfo oInfo;
            return FileTypeInfo.GetEqualFileTypeInfo(eFileType, out oInfo) ? oInfo.CreateBackupFileName : string.Empty;
        }

        /// <summary>
        /// ファイル名の拡張子からファイル種別を取得する。
        /// </summary>
        /// <returns>知らない拡張子は Unknown</returns>
        public static EnumFileType GetFileType(string sFileName)
        {
            FileTypeInfo oInfo;
            // Null or empty names return before Path.GetExtension is called.
            if (string.IsNullOrEmpty(sFileName)) return EnumFileType.Unknown;
            // The extension goes to the lookup with its leading dot, as Path.GetExtension gives
            // it. GetFileExt returns the same extension without the dot.
            return FileTypeInfo.GetEqualExtensionInfo(Path.GetExtension(sFileName), out oInfo) ? oInfo.FileType : EnumFileType.Unknown;
        }

        #endregion
    }
}
