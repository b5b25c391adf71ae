namespace TELRIVIA.MLV5.MLWatchLibrary.Application
{
    /// <summary>
    /// MLWatch の定数
    /// </summary>
    public static class Const
    {
        /// <summary>MLWatch の Windows サービス名</summary>
        public const string MLWatchServiceName = "TELRIVIA MLV6 MLWatch";
    }
}
