namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// スタート文字設定
    /// </summary>
    public enum EnumStartCharForCode39
    {
        /// <summary>
        /// *
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartCharForCode39.Aster")]
        Aster,
    }
}
