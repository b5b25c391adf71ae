namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 可変長チェックで不正があった項目列挙型
    /// </summary>
    public enum EnumInvalidVariableFieldItem
    {
        /// <summary>
        /// Null
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidVariableFieldItem.NullObject")]
        NullObject = 0,

        /// <summary>
        /// 出力可能フィールド数不正
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidVariableFieldItem.OutOfRangeOnFieldNumber")]
        OutOfRangeOnFieldNumber = 1
    }
}
