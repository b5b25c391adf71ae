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
    }
}
