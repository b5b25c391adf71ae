namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 送信時期
    /// </summary>
    public enum EnumSendTiming
    {
        /// <summary>
        /// データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumSendTiming.Data")]
        Data,

        /// <summary>
        /// 前
        /// </summary>
        [DisplayString(ResourceKey = "EnumSendTiming.Before")]
        Before,

        /// <summary>
        /// 後
        /// </summary>
        [DisplayString(ResourceKey = "EnumSendTiming.After")]
        After,
        // Named by MLDesign (014)
        AssemblyCommand,
        Timing,
        StartPrint,
    }
}
