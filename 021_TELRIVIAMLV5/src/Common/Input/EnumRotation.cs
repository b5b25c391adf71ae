namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 回転角を表す列挙型
    /// </summary>
    public enum EnumRotation
    {
        /// <summary>
        /// 回転なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation0")]
        Rotation0 = 0,

        /// <summary>
        /// 90度回転
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation90")]
        Rotation90 = 1,

        /// <summary>
        /// 180度回転
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation180")]
        Rotation180 = 2,

        /// <summary>
        /// 270度回転
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation270")]
        Rotation270 = 3
    }
}
