/*
 * Values run None 0, EditDisplay 1, TableDisplay 2, PrintNumber 3.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	/// <summary>
	/// 表示切替
	/// </summary>
	public enum EnumEditDisplayType
	{
		None,
		EditDisplay,
		TableDisplay,
		PrintNumber
	}
}
