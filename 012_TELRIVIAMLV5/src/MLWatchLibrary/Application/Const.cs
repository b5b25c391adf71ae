namespace TELRIVIA.MLV5.MLWatchLibrary.Application
{
    /// <summary>
    /// MLWatch の定数
    /// </summary>
    public static class Const
    {
        /// <summary>MLWatch の Windows サービス名</summary>
        public const string MLWatchServiceName = "TELRIVIA MLV6 MLWatch";
        /// <summary>MLWatch の表示名</summary>
        public const string MLWatchDisplayName = "MLWatch";
        /// <summary>MLWatch 設定ツールの表示名</summary>
        public const string MLWatchSettingToolDisplayName = "MLWatch Setting Tool";
    }
}
