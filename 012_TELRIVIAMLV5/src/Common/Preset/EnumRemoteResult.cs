namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// 別スレッドで行った処理(検索)の結果
    /// </summary>
    public enum EnumRemoteResult
    {
        /// <summary>成功</summary>
        Success,
        /// <summary>失敗(例外が起きた)</summary>
        Error,
    }
}
