namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// ヘッダーの入力項目初期値表示列挙型クラス
    /// </summary>
    public enum EnumInitialValueHead
    {
        /// <summary>
        /// 編集時表示
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueHead.Display")]
        Display = 0,

        /// <summary>
        /// フォーカス取得時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueHead.GetFocus")]
        GetFocus = 1,

        /// <summary>
        /// フォーカス消失時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueHead.LostFocus")]
        LostFocus = 2
    }
}
