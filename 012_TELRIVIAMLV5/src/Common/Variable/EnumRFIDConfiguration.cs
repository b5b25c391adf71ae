/*
 * Declares two RFID item enums whose members each carry a display-string resource key.
 * EnumRFIDFilterValue lists filter values with explicit numbers 0 through 7, a range that fits in
 * three bits, and EnumRFIDConfiguration picks the identifier scheme, numbered 0 to 3.
 */
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.Variable
{
    #region RFID Item

    #region フィルター値/ItemReference
    /// <summary>
    /// フィルター値の列挙型定義クラス
    /// </summary>
    public enum EnumRFIDFilterValue
    {
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.AllOthers")]
        AllOthers = 0,
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.POSItem")]
        POSItem = 1,
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.RailVehicle")]
        RailVehicle = 2,
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.Case")]
        Case = 3,
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.InnerPack")]
        InnerPack = 4,
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.UnitLoad")]
        UnitLoad = 5,
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.Component")]
        Component = 6,
        /// <summary>
        /// Variable takes the top value, 7; a further filter member would need 8 and so a fourth
        /// bit.
        /// </summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.Variable")]
        Variable = 7,
    }
    #endregion

    #region 適用領域
    /// <summary>
    /// 適用領域の列挙型定義クラス
    /// </summary>
    public enum EnumRFIDConfiguration
    {
        /// <summary>
        /// SGTIN, SSCC, GRAI and GIAI are GS1 EPC identifier schemes, and their explicit numbers
        /// keep each value fixed if members are reordered.
        /// </summary>
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.SGTIN")]
        SGTIN = 0,
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.SSCC")]
        SSCC = 1,
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.GRAI")]
        GRAI = 2,
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.GIAI")]
        GIAI = 3,
    }

    #endregion

    #endregion
}
