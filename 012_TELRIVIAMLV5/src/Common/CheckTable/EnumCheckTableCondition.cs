namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// チェックテーブルデータの条件を選択する種類
    /// </summary>
    public enum EnumCheckTableCondition
    {
        /// <summary> = </summary>
        [DisplayString(ResourceKey = "EnumCheckTableCondition.Equal")]
        Equal,

        /// <summary> &lt;&gt; </summary>
        [DisplayString(ResourceKey = "EnumCheckTableCondition.NotEqual")]
        NotEqual,
        // 旧形式ファイル変換（MLConvert）が使う名前
        NONE,
    }
}
