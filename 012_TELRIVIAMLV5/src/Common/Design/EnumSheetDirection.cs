namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// シート伝送順
    /// </summary>
    public enum EnumSheetDirection
    {
        /// <summary>
        /// 前方
        /// </summary>
        [DisplayString(ResourceKey = "EnumSheetDirection.Forward")]
        Forward,

        /// <summary>
        /// 後方
        /// </summary>
        [DisplayString(ResourceKey = "EnumSheetDirection.Backward")]
        Backward,

        // Named by MLDesign (014)
        Cross,
    }
}
