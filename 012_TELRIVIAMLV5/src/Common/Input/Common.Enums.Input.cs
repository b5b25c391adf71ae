namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// フォーカス予約列挙体
    /// </summary>
    public enum EnumFocusPositionAfterPrint
    {
        /// <summary>
        /// 予定入力データの先頭ページまたは行に予約を行う
        /// </summary>
        [DisplayString(ResourceKey = "EnumFocusPositionAfterPrint.MoveToTop")]
        MoveToTop = 0,
        /// <summary>
        /// 予定入力データの指定した項目番号の項目に予約を行う
        /// </summary>
        [DisplayString(ResourceKey = "EnumFocusPositionAfterPrint.MoveToSpecifiedItem")]
        MoveToSpecifiedItem = 1,
        /// <summary>
        /// 現状維持
        /// </summary>
        [DisplayString(ResourceKey = "EnumFocusPositionAfterPrint.DontMove")]
        DontMove = 2,
    }
}
