
namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// 参照テーブルタブのデータ記述セルの条件に記載する比較
    /// </summary>
    public enum EnumTableCondition
    {
        /// <summary>=</summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCondition.Equal")]
        Equal,
        /// <summary>!=</summary>
        [DisplayStringAttribute(ResourceKey="EnumTableCondition.NotEqual")]
        NotEqual,
    }
}
