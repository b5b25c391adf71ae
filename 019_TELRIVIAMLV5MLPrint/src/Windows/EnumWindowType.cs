namespace TELRIVIA.MLV5.MLPrint.Windows
{
    /// <summary>
    /// 表示切替対象のウィンドウの種別
    /// </summary>
    public enum EnumWindowType
    {
        /// <summary>
        /// 入力エリア（カスタマイズドッキングウィンドウ）
        /// </summary>
        Input = 0,

        /// <summary>
        /// 日付リスト（カスタマイズドッキングウィンドウ）
        /// </summary>
        Date,

        /// <summary>
        /// プレビュー画面（カスタマイズドッキングウィンドウ）
        /// </summary>
        Preview,

        #region リストウインドウ(カスタマイズドッキングウィンドウ)

        /// <summary>
        /// ラベル一覧ウィンドウ
        /// </summary>
        LayoutList,

        /// <summary>
        /// 内部データウィンドウ
        /// </summary>
        InternalData,

        /// <summary>
        /// ログ表示画面ウィンドウ
        /// </summary>
        Log,

        /// <summary>
        /// Error display window. Members after Input have implicit values, so their numbers change
        /// with any reordering.
        /// </summary>
        Error,

        /// <summary>
        /// 数値キーボード
        /// </summary>
        NumericKey,

        /// <summary>
        /// No target window. It is the last member and is not zero, so an unset field defaults to
        /// Input, not None.
        /// </summary>
        None,
         #endregion
    }
}
