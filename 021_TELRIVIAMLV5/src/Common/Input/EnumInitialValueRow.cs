namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 行入力項目の初期化タイミング列挙型
    /// </summary>
    public enum EnumInitialValueRow
    {
        /// <summary>
        /// フォーカス取得時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueRow.GetFocus")]
        GetFocus = 0,

        /// <summary>
        /// フォーカス消失時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueRow.LostFocus")]
        LostFocus = 1
    }
}
