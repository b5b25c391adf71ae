namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which indicates expected value types for header/block designation bits for DPMCode and QR model2
    /// </summary>
    public enum EnumHeadBlock
    {
        /// <summary>
        /// Left Side
        /// </summary>
        [DisplayString(ResourceKey="EnumHeadBlock.LeftSide")]
        LeftSide,
        /// <summary>
        /// Both Sides
        /// </summary>
        [DisplayString(ResourceKey="EnumHeadBlock.BothSides")]
        BothSides,
        /// <summary>
        /// Right Side
        /// </summary>
        [DisplayString(ResourceKey="EnumHeadBlock.RightSide")]
        RightSide
    }
}
