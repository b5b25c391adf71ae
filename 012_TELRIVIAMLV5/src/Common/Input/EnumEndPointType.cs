namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 終点の種類
    /// </summary>
    public enum EnumEndPointType
    {
        /// <summary>
        /// ∧
        /// </summary>
        [DisplayString(ResourceKey = "EnumEndPointType.None")]
        None = 0,

        /// <summary>
        /// △
        /// </summary>
        [DisplayString(ResourceKey = "EnumEndPointType.Triangle")]
        Triangle = 1,

        /// <summary>
        /// ○
        /// </summary>
        [DisplayString(ResourceKey = "EnumEndPointType.Circle")]
        Circle = 2
    }
}
