namespace TELRIVIA.MLV5.MLPrint.App
{
    /// <summary>
    /// オペレーションモードを表す列挙型
    /// </summary>
    public enum EnumOperationMode
    {
        /// <summary>
        /// 未起動(ファイルが開く前)を表す値
        /// </summary>
        Closed = 0,

        /// <summary>
        /// (ラベル)レイアウトモードを表す値
        /// </summary>
        PrintLayout = 1,

        /// <summary>
        /// (ラベル)並び替えモードを表す値
        /// </summary>
        PrintSort = 2,

        /// <summary>
        /// 以下は MLPrint では設定されないモード
        /// </summary>
        Offline = 3,
        NewData = 4,
        PreSetting = 5,
        RemoteCommmand = 6,
    }
}
