namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 固定長チェックで不正があった項目列挙型
    /// </summary>
    public enum EnumInvalidFixedFieldItem
    {
        /// <summary>
        /// Null
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.NullObject")]
        NullObject = 0,

        /// <summary>
        /// 開始位置不正
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.OutOfRangeOnStartPos")]
        OutOfRangeOnStartPos = 1,

        /// <summary>
        /// 終了位置が開始位置より前
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.StartPosOverEndPos")]
        StartPosOverEndPos = 2,

        /// <summary>
        /// 終了位置不正
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.InvalidValueOnEndPos")]
        InvalidValueOnEndPos = 3,

        /// <summary>
        /// 終了位置不正
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.OutOfRangeOnEndPos")]
        OutOfRangeOnEndPos = 4
    }
}
