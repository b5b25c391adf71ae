namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 切り替えタイミング種別を列挙をする
    /// </summary>
    public enum EnumSortingMarkCutType
    {
        /// <summary>
        /// プリンタに依存
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Printer")]
        Printer = 0,

        /// <summary>
        /// 無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Disable")]
        Disable = 1,

        /// <summary>
        /// 行毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Row")]
        Row = 2,

        /// <summary>
        /// 指定行数毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Page")]
        Page = 3,

        /// <summary>
        /// 指定の入力値の切り替わり毎
        /// </summary>          
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.ItemValue")]
        ItemValue = 4,

        /// <summary>
        /// 作業開始時
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Operation")]
        Operation = 5,

        /// <summary>
        /// 印刷番号の切り替わり毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.PrintNumber")]
        PrintNumber = 6
    }
}
