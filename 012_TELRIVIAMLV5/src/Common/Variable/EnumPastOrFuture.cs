using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 日時
    #region 過去・未来区分
    /// <summary>
    /// 過去・未来区分
    /// </summary>
    public enum EnumPastOrFuture
    {
        /// <summary>
        /// 過去
        /// </summary>
        [DisplayString(ResourceKey = "EnumPastOrFuture.Past")]
        Past = 0,
        /// <summary>
        /// 未来
        /// </summary>
        [DisplayString(ResourceKey = "EnumPastOrFuture.Future")]
        Future = 1
    };
    #endregion
    #endregion
}
