namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 日時変換種類
    /// </summary>
    public enum EnumDateConvertType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// 基準日
        /// </summary>
        BaseDate,

        /// <summary>
        /// システム日
        /// </summary>
        SystemDate,
    }
}
