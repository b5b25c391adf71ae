namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 始点の種類
    /// </summary>
    public enum EnumStartPointType
    {
        /// <summary>
        /// ∧
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.None")]
        None = 0,

        /// <summary>
        /// △
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.Triangle")]
        Triangle = 1,

        /// <summary>
        /// ○
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.Circle")]
        Circle = 2
    }
}
