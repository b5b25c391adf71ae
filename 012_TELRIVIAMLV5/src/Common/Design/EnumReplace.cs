namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 置き換え方法
    /// </summary>
    public enum EnumReplace
    {
        /// <summary>
        /// 10,11 は 0
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplace.TenAndElevenToZero")]
        TenAndElevenToZero,

        /// <summary>
        /// 10,0 11,1
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplace.TenToZeroElevenToOne")]
        TenToZeroElevenToOne,

        /// <summary>
        /// エラー
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplace.Error")]
        Error,
    }
}
