/*
 * Two start-point alignments for a command: left (0) and right (1).
 */
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 起点種類を定義する
    /// </summary>
    public enum EnumCommandAlignment
    {
        Left = 0,
        Right = 1
    }
}
