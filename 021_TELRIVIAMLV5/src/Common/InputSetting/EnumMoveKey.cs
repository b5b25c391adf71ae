/*
 * Lists the four directions used as movement keys.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// 移動キーの列挙型
    /// </summary>
    public enum EnumMoveKey
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3
    }
}
