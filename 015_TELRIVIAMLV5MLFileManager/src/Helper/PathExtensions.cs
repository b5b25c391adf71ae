namespace TELRIVIA.MLV5.Common.MLFileManager.Helper
{
    /// <summary>
    /// キャッシュ内のパスがどの同期フォルダー(Public/Design/Config/Histories)にあるかを調べる拡張メソッド
    /// </summary>
    public static class PathExtensions
    {
        /// <summary>
        /// These are thin wrappers so call sites can write path.IsItemInPublicFolder(). The rules
        /// themselves live in CommonIO.
        /// </summary>
        public static bool IsItemInPublicFolder(this string itemPath)
        {
            return CommonIO.IsItemInPublicFolder(itemPath);
        }

        public static bool IsItemInDesignFolder(this string itemPath)
        {
            return CommonIO.IsItemInDesignFolder(itemPath);
        }

        public static bool IsItemInConfigFolder(this string itemPath)
        {
            return CommonIO.IsItemInConfigFolder(itemPath);
        }

        public static bool IsItemInHistoriesFolder(this string itemPath)
        {
            return CommonIO.IsItemInHistoriesFolder(itemPath);
        }
    }
}
