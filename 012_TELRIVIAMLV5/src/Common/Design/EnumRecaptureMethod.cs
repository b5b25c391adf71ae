namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 取り直し方法
    /// </summary>
    public enum EnumRecaptureMethod
    {
        /// <summary>
        /// 取り直しなし
        /// </summary>
        [DisplayString(ResourceKey = "EnumRecaptureMethod.None")]
        None,

        /// <summary>
        /// フルカラー
        /// </summary>
        [DisplayString(ResourceKey = "EnumRecaptureMethod.FullColor")]
        FullColor,

        /// <summary>
        /// 単純
        /// </summary>
        [DisplayString(ResourceKey = "EnumRecaptureMethod.Simple")]
        Simple,

        /// <summary>
        /// 中間調
        /// </summary>
        [DisplayString(ResourceKey = "EnumRecaptureMethod.HalfTone")]
        HalfTone
    }
}
