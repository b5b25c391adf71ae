namespace TELRIVIA.MLV5.MLSort.Windows
{
    /// <summary>作業ステップ</summary>
    public enum EnumWorkWindow
    {
        /// <summary>入力項目の設定</summary>
        Input,

        /// <summary>ソートアイテムの設定</summary>
        SortItemView,
    }
}
