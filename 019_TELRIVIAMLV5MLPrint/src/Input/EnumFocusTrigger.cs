namespace TELRIVIA.MLV5.MLPrint.Input
{
    /// <summary>
    /// 可変テキスト欄にフォーカスが移動する入力キー種別を表す列挙型
    /// </summary>
    public enum EnumFocusTrigger
    {
        /// <summary>
        /// エンターキー[Enter]
        /// </summary>
        EnterKey = 0,

        /// <summary>
        /// 左カーソルキー←
        /// </summary>
        LeftKey,

        /// <summary>
        /// 右カーソルキー→
        /// </summary>
        RightKey,

        /// <summary>
        /// 上カーソルキー↑
        /// </summary>
        UpKey,

        /// <summary>
        /// 下カーソルキー↓
        /// </summary>
        DownKey,

        /// <summary>
        /// タブキー[Tab]
        /// </summary>
        TabKey,

        /// <summary>
        /// シフトタブキー[Shift][Tab]
        /// </summary>
        ShiftTabKey,

        /// <summary>
        /// Shift+Enter key. Its value is implicitly 7, one past ShiftTabKey, so adding keys above
        /// it renumbers it.
        /// </summary>
        ShiftEnterKey,
    }
}
