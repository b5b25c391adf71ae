/*
 * Chooses fixed (0) or variable (1) RFID data; no display-string keys.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// RFID用のデータの格納先
    /// </summary>
    public enum EnumRfidVariableType
    {
        Fixed = 0,
        Variable = 1,
    }
}
