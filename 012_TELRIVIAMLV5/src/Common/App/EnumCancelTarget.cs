namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 取消対象種類
    /// </summary>
    public enum EnumCancelTarget
    {
        /// <summary>
        /// 全て
        /// </summary>
        [DisplayString(ResourceKey = "EnumCancelTarget.All")]
        All,

        /// <summary>
        /// 処置済み
        /// </summary>
        [DisplayString(ResourceKey = "EnumCancelTarget.Printed")]
        Printed,
    }
}
