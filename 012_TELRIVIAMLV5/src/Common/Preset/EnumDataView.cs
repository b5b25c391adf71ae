/*
 * Lists the two data views a screen switches between, PageView and ListView.
 */
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// プリセット定義画面で利用するデータビューを切り替えるEnumクラス
    /// </summary>
    public enum EnumDataView
    {
        PageView,
        ListView
    }
}
