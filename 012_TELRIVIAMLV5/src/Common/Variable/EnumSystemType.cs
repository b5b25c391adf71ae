using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Variable
{
    #region システム
    /// <summary>
    /// システム項目種別
    /// </summary>
    public enum EnumSystemType
    {
        /// <summary>
        /// 印刷印刷カウント
        /// </summary>
        [DisplayString(ResourceKey = "EnumSystemType.PrintNumber")]
        PrintNumber = 0,                         // 印刷印刷カウント
        /// <summary>
        /// 総印刷カウント
        /// </summary>
        [DisplayString(ResourceKey = "EnumSystemType.TotalPrintNumber")]
        TotalPrintNumber = 1,               // 総印刷カウント
        /// <summary>
        /// レイアウト名
        /// </summary>
        [DisplayString(ResourceKey = "EnumSystemType.LayoutName")]
        LayoutName = 2,                           // レイアウト名
        // Named by MLDesign (014)
        AutoLabel,
        Gs1DataBarApplicationIdentifier,
    };
    #endregion
}
