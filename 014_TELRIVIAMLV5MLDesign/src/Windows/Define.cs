namespace TELRIVIA.MLV5.MLDesign.Windows
{
    /// <summary>
    /// リストウィンドウを種類別にまとめてあります。
    /// </summary>
    public enum EnumListWindow
    {
        /// <summary>
        /// No values are set, so they start at 0 in declaration order; reordering changes the
        /// numbers.
        /// </summary>
        Variable, // 変数一覧表
        Table, // 表一覧
        CheckTable, // チェック表一覧表
        Graphic, // 図形一覧
    }

    /// <summary>
    /// ワークウィンドウを種類別でまとめてあります。
    /// </summary>
    public enum EnumWorkWindow
    {
        /// <summary>
        /// The back-side windows sit directly after their front-side windows; the implicit
        /// numbering depends on this order.
        /// </summary>
        Design, // デザイン
        DesignBack, // 裏デザイン
        Input, // 発行　
        Table, // 表
        TableBack, // 裏表
        None = -1, // アクティブな作業ウィンドウなし
        DesignFront = Design, // 表デザイン (Design の別名)
        Work = Design, // 作業ウィンドウ表面 (Design の別名)
    }
}
