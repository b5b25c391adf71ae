using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 無し
    #region シンボル種別
    /// <summary>
    /// シンボル種別
    /// </summary>
    public enum EnumSymbolType
    {
        /// <summary>
        /// アプリケーション識別子
        /// </summary>
        [DisplayString(ResourceKey = "EnumSymbolType.AI")]
        AI,
        /// <summary>
        /// High Capacity ADC Media
        /// </summary>
        [DisplayString(ResourceKey = "EnumSymbolType.HighCapacityADCMedia")]
        HighCapacityADCMedia,
        // Named by MLDesign (014)
        RSS,
    };
    #endregion
    #endregion
}
