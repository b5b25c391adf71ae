namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 印字制御
    /// </summary>
    public enum EnumCharControl
    {
        /// <summary>
        /// なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumCharControl.None")]
        None,

        /// <summary>
        /// 折り返し
        /// </summary>
        [DisplayString(ResourceKey = "EnumCharControl.Wrap")]
        Wrap,

        /// <summary>
        /// 縮める
        /// </summary>
        [DisplayString(ResourceKey = "EnumCharControl.Shrink")]
        Shrink,

        /// <summary>
        /// 幅縮小
        /// </summary>
        [DisplayString(ResourceKey = "EnumCharControl.ShrinkWidth")]
        ShrinkWidth,

        /// <summary>
        /// エリア幅
        /// </summary>
        [DisplayString(ResourceKey = "EnumCharControl.Area")]
        Area
    }
}
