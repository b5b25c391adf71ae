namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// ストップ文字設定
    /// </summary>
    public enum EnumStopCharForCode39
    {
        /// <summary>
        /// *
        /// </summary>
        [DisplayString(ResourceKey = "EnumStopCharForCode39.Aster")]
        Aster,
    }
}
