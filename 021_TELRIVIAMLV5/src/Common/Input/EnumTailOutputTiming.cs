namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// テールの出力タイミング列挙型
    /// </summary>
    public enum EnumTailOutputTiming
    {
        /// <summary>
        /// 作業終了時
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.Operation")]
        Operation = 0,

        /// <summary>
        /// 印刷切りが有効な切替単位設定
        /// </summary>              
        [DisplayString(ResourceKey = "EnumTailOutputTiming.SortingCut")]
        SortingCut = 1,

        /// <summary>
        /// 行終了毎
        /// </summary>               
        [DisplayString(ResourceKey = "EnumTailOutputTiming.Row")]
        Row = 2,

        /// <summary>
        /// 指定行数毎
        /// </summary>                 
        [DisplayString(ResourceKey = "EnumTailOutputTiming.Page")]
        Page = 3,

        /// <summary>
        /// 指定の入力値が切り替わる直前
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.ItemValue")]
        ItemValue = 4
    }
}
