namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷ジョブ分割用：詳細情報（ML-Watchから渡されるパラメータ）
    /// </summary>
    public enum EnumMLWatchDividePrintJob
    {
        /// <summary>レイアウト毎に印刷ジョブ生成</summary>        
        Layout = 0,
        /// <summary>ファイル毎に印刷ジョブ生成</summary>
        File = 1,
        /// <summary>レコード毎に印刷ジョブ生成</summary>
        Record = 2,
        /// <summary>部数毎に印刷ジョブ生成</summary>
        CopyCount = 3
    }
}
