namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 置換対象の種類を示す列挙型
    /// </summary>
    public enum EnumReplaceType
    {
        /// <summary>
        /// 置換無し
        /// </summary>
        None = 0,

        /// <summary>
        /// システム日付
        /// </summary>
        SystemDateTime = 1,

        /// <summary>
        /// 基準日付
        /// </summary>
        BaseDateTime = 2
    }
}
