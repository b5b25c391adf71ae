namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 印刷データの種類を列挙
    /// </summary>
    public enum EnumPrintDataType
    {
        /// <summary>
        /// 全てのデータ
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataType.All")]
        All = 0,

        /// <summary>
        /// 未印刷データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataType.NoPrint")]
        NoPrint = 1,

        /// <summary>
        /// 再印刷データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataType.RePrint")]
        RePrint = 2
    }
}
