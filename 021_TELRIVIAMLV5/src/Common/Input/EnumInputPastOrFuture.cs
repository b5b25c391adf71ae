namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 日付範囲設定時の基準日より過去か未来かの指定
    /// </summary>
    public enum EnumInputPastOrFuture
    {
       /// <summary>
        /// 過去
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputPastOrFuture.Past")]
        Past = 0,

        /// <summary>
        /// 未来
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputPastOrFuture.Future")]
        Future = 1
    }
}
