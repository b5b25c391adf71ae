namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// タグエラー制御
    /// </summary>
    public enum EnumTagErrorIgnore
    {
        /// <summary>
        /// 制御しない
        /// </summary>
        [DisplayString(ResourceKey = "EnumTagErrorIgnore.None")]
        None = 0,

        /// <summary>
        /// 自動リトライ
        /// </summary>
        [DisplayString(ResourceKey = "EnumTagErrorIgnore.AutoRetry")]
        AutoRetry = 1,

        /// <summary>
        /// 回数
        /// </summary>
        [DisplayString(ResourceKey = "EnumTagErrorIgnore.Number")]
        Number = 2,
    }
}
