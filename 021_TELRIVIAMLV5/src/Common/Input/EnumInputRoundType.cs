namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 丸め処理タイプ
    /// </summary>
    public enum EnumInputRoundType
    {
        /// <summary>
        /// 指数部
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputRoundType.Exponent")]
        Exponent = 0,

        /// <summary>
        /// 桁数
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputRoundType.Digit")]
        Digit = 1
    }
}
