namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 制御形式クラス
    /// </summary>
    public enum EnumSetPrintActionType
    {
        /// <summary>
        /// MLDesign
        /// </summary>
        MLDesign = 0,

        /// <summary>
        /// MLSortクラス
        /// </summary>
        MLSort,

        /// <summary>
        /// MLPrintLayout
        /// </summary>
        MLPrintLayout,
        
        /// <summary>
        /// MLPrintSort
        /// </summary>
        MLPrintSort,
        
        /// <summary>
        /// MLPresetLayout
        /// </summary>
        MLPresetLayout,

        /// <summary>
        /// MLPresetSortedLayout
        /// </summary>
        MLPresetSortedLayout,

        /// <summary>
        /// MLPresetSort
        /// </summary>
        MLPresetSort
    }
}
