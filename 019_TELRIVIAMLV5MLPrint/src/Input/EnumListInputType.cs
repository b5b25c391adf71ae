namespace TELRIVIA.MLV5.MLPrint.Input
{
    /// <summary>
    /// 一覧入力モードを定義する列挙型
    /// </summary>
    public enum EnumListInputType
    {
        /// <summary>
        /// No list input mode. As the zero value, it is the default for an unset field.
        /// </summary>
        None = 0,

        /// <summary>
        /// 表形式による入力
        /// </summary>
        Table,

        /// <summary>
        /// グラフィック画像(テーブル画像)による入力
        /// </summary>
        Graphic
    }
}
