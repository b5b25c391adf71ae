namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates ratio of WIDTH of wide element to WIDTH of narrow element
    /// </summary>
    public enum EnumBarRatio
    {
        /// <summary>
        /// 1:2
        /// </summary>
        [DisplayString(ResourceKey="EnumBarRatio.Narrow1_Wide2")]
        Narrow1_Wide2,
        /// <summary>
        /// 1:3
        /// </summary>
        [DisplayString(ResourceKey="EnumBarRatio.Narrow1_Wide3")]
        Narrow1_Wide3,
        /// <summary>
        /// 2:5
        /// </summary>
        [DisplayString(ResourceKey="EnumBarRatio.Narrow2_Wide5")]
        Narrow2_Wide5,
        /// <summary>
        /// Any ratio
        /// </summary>
        [DisplayString(ResourceKey="EnumBarRatio.AnyRatio")]
        AnyRatio
    }
}
