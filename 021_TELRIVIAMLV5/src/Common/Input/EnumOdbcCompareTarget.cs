namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 比較対象種別列挙型
    /// </summary>
    public enum EnumOdbcCompareTarget
    {
        /// <summary>
        /// 入力欄
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcCompareTarget.Input")]
        Input = 0,

        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcCompareTarget.Fixed")]
        Fixed = 1     
    }
}
