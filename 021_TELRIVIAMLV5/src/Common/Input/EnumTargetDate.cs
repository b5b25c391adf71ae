namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 日付設定の基準日種別列挙型
    /// </summary>
    public enum EnumTargetDate
    {
        /// <summary>
        /// 入力欄項目
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDate.Input")]
        Input = 0,

        /// <summary>
        /// 基準日
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDate.Base")]
        Base = 1,

        /// <summary>
        /// システム日付
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDate.System")]
        System = 2
    }
}
