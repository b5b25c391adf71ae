namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// ヘッダの出力タイミング列挙型
    /// </summary>
    public enum EnumHeaderOutputTiming
    {
        /// <summary>
        /// 作業開始時
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.Operation")]
        Operation = 0,

        /// <summary>
        /// 印刷切りが有効な切替単位設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.SortingCut")]
        SortingCut = 1,

        /// <summary>
        /// 行毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.Row")]
        Row = 2,

        /// <summary>
        /// 指定行数毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.Page")]
        Page = 3,

        /// <summary>
        /// 指定の入力値が切り替わる毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.ItemValue")]
        ItemValue = 4
    }
}
