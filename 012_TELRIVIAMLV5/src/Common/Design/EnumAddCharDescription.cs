namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 01:追加文字＿ガードバー使用
    /// </summary>
    public enum EnumAddCharDescription
    {
        /// <summary>
        /// なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.None")]
        None,

        /// <summary>
        /// なしガードバー相当
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.NoneGuardbarEnabled")]
        NoneGuardbarEnabled,

        /// <summary>
        /// 有り
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.Exist")]
        Exist,

        /// <summary>
        /// 有りガードバー相当
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.GuardbarEnabled")]
        GuardbarEnabled,

        /// <summary>
        /// 有りノーガードバー相当
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.GuardbarDisabled")]
        GuardbarDisabled,

        /// <summary>
        /// 上部
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.Top")]
        Top,

        /// <summary>
        /// 下部
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddCharDescription.Bottom")]
        Bottom,
    }
}
