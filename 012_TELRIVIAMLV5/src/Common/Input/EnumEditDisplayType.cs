namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 編集タイプ
    /// </summary>
    public enum EnumEditDisplayType
    {
        /// <summary>
        /// No edit display; this member is 0 and so is the default value.
        /// </summary>
        None,

        /// <summary>
        /// 編集データ確認
        /// </summary>
        EditDisplay,

        /// <summary>
        /// テーブルデータ確認
        /// </summary>
        TableDisplay,

        /// <summary>
        /// 印字式番号
        /// </summary>
        PrintNumber,
    }
}
