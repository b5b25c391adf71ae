namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// データ囲い文字のデフォルト
    /// </summary>
    public enum EnumDefaultSurroundChar
    {
        /// <summary>
        /// ダブルクオーテーション
        /// </summary>
        [DisplayString(ResourceKey = "EnumDefaultSurroundChar.DoubleQuotation")]
        DoubleQuotation,

        /// <summary>
        /// アポストロフィー
        /// </summary>
        [DisplayString(ResourceKey = "EnumDefaultSurroundChar.Apostrophe")]
        Apostrophe
    }
}
