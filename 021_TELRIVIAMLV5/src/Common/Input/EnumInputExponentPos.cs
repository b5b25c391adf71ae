namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力指数の変更する位置の種類
    /// </summary>
    public enum EnumInputExponentPos
    {
        /// <summary>
        /// 先頭指数から
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputExponentPos.Top")]
        Top = 0,

        /// <summary>
        /// 終終指数まで
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputExponentPos.End")]
        End = 1
    }
}
