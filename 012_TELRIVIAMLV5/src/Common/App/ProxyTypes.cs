namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// プロクシ種類
    /// </summary>
    public enum ProxyTypes
    {
        /// <summary>
        /// 使用しない
        /// </summary>
        None,

        /// <summary>
        /// システムの設定を使用する
        /// </summary>
        System,

        /// <summary>
        /// 手動構成
        /// </summary>
        Manual,
    }
}
