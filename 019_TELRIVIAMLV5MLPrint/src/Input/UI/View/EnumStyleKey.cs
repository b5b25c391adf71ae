namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    /// <summary>
    /// 入力画面のリソースにあるスタイルのキー
    /// </summary>
    public enum EnumStyleKey
    {
        /// <summary>
        /// 数値（No.列）セルのスタイル
        /// </summary>
        NumCellStyle,
    }
}
