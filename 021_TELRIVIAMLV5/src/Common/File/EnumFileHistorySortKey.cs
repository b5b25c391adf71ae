/*
 * Seven keys valued 0 to 6, with UpdateTime first and the default.
 */
namespace TELRIVIA.MLV5.Common.File
{
  /// <summary>
  /// ファイルヒストリのソートキー
  /// </summary>
  public enum EnumFileHistorySortKey
  {
    UpdateTime,
    Title,
    Comment,
    UserName,
    ComputerName,
    OS,
    Program
  }
}
