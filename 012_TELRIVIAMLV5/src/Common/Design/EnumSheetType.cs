namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// シート種類
    /// </summary>
    public enum EnumSheetType
    {
        /// <summary>
        /// ラベル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSheetType.Label")]
        Label,

        /// <summary>
        /// タグ
        /// </summary>
        [DisplayString(ResourceKey = "EnumSheetType.Tag")]
        Tag,

        /// <summary>
        /// ジャーナル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSheetType.Journal")]
        Journal,

        // Named by MLDesign (014)
        WEIGHING,
    }
}
