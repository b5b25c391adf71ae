/*
 * Lists page move targets: Top, Previous, Next, Last and New.
 */
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// プリセット定義画面でページ間を移動するときなどに利用するEnumクラス
    /// </summary>
    public enum EnumMovePageTarget
    {
        Top,
        Previous,
        Next,
        Last,
        New
    }
}
