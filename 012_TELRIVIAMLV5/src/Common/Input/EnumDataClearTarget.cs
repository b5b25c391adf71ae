namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力データ初期化対象
    /// </summary>
    public enum EnumDataClearTarget
    {
        /// <summary>
        /// 全データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataClearTarget.All")]
        All,

        /// <summary>
        /// 行
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataClearTarget.Row")]
        Row,

        /// <summary>
        /// 印字式番号
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataClearTarget.PrintNumber")]
        PrintNumber
    }
}
