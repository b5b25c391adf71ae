namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 回転
    /// </summary>
    public enum EnumRotation
    {
        /// <summary>
        /// 0°
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation0")]
        Rotation0,

        /// <summary>
        /// 90°
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation90")]
        Rotation90,

        /// <summary>
        /// 180°
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation180")]
        Rotation180,

        /// <summary>
        /// 270°
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation270")]
        Rotation270,
    }
}
