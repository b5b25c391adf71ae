namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// プリセット定義画面でページ間を移動するときなどに利用するEnumクラス
    /// </summary>
    public enum EnumMovePageTarget
    {
        /// <summary>
        /// Top is the first member and so the default value 0.
        /// </summary>
        Top,
        Previous,
        Next,
        Last,
        New,

        // Other names the preset programs use for the same targets.
        First = Top,
        TopPage = Top,
        Page_Top = Top,
        PrevPage = Previous,
        Page_Prev = Previous,
        NextPage = Next,
        Page_Next = Next,
        LastPage = Last,
        Page_Last = Last,
        NewRecord = New,
        NewPage = New,
        Page_New = New,
    }
}
