namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 順送り印字指定
    /// </summary>
    public enum EnumDividePrintJob
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumDividePrintJob.Disable")]
        Disable,

        /// <summary>
        /// 行単位
        /// </summary>
        [DisplayString(ResourceKey = "EnumDividePrintJob.Row")]
        Row,

        /// <summary>
        /// 印字カウント（部数）
        /// </summary>
        [DisplayString(ResourceKey = "EnumDividePrintJob.CopyCount")]
        CopyCount
    }
}
