namespace TELRIVIA.MLV5.MLPrint.Windows
{
    /// <summary>
    /// カスタマイズドッキングウィンドウの種類リスト
    /// </summary>
    public enum EnumListWindow
    {
        /// <summary>
        /// ラベル一覧ウィンドウ
        /// </summary>
        LayoutList = 0,

        /// <summary>
        /// 内部データ
        /// </summary>
        InternalData,

        /// <summary>
        /// ログ表示画面
        /// </summary>
        Log,

        /// <summary>
        /// Error display window. Its value follows Log implicitly, so inserting members above it
        /// shifts it.
        /// </summary>
        Error,
    }
}
