namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// 更新種別 ApacheServerMLData＜＝＞［MLV5Local］
    /// </summary>
    public enum TransferTypes
    {
        /// <summary>ダウンロード</summary>
        Download = 0,
        /// <summary>アップロード</summary>
        Upload = 1
    }
}
