namespace TELRIVIA.MLV5.MLPrint.InternalData
{
    /// <summary>
    /// 内部データ一覧の並び替え列を指定する列挙型
    /// </summary>
    public enum EnumInternalDataListSortKey
    {
        /// <summary>
        /// ラベルファイルを開いたときに存在した内容
        /// </summary>
        IsLastRead = 0,

        /// <summary>
        /// データ名
        /// </summary>
        DataName,

        /// <summary>
        /// 作成時間
        /// </summary>
        CreateTime,

        /// <summary>
        /// 更新時間
        /// </summary>
        UpdateTime,

        /// <summary>
        /// コメント
        /// </summary>
        Comment,
    }
}
