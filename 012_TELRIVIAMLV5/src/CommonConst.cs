namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 共通の定数（ファイルの場所）
    /// </summary>
    public static class CommonConst
    {
        public static class FilePath
        {
            /// <summary>ユーザーごとのローカルデータ</summary>
            public static class LocalData
            {
                public static class MLFileManager
                {
                    /// <summary>ファイルマネージャのキャッシュのルート（その下に Public、Design などのフォルダ）</summary>
                    public static string CacheBasePath
                    {
                        get { return Common.MLFileManager.CommonIO.CacheRootPath; }
                    }
                }
            }
        }
    }
}
