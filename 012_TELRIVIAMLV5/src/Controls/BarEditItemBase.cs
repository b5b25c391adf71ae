using DevExpress.Xpf.Bars;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// リボン・ツールバーに置く編集項目の基底クラス（ページ番号の入力欄などに使う）。
    /// </summary>
    public class BarEditItemBase : BarEditItem
    {
    }
}
