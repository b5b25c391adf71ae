namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 比較データ指定
    /// </summary>
    public enum EnumExcelCompareTarget
    {
        /// <summary>
        /// 入力データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelCompareTarget.Input")]
        Input,

        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelCompareTarget.Fixed")]
        Fixed
    }
}
