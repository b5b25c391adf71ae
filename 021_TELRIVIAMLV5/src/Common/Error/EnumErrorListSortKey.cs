/*
 * Values run Type 0, Time 1, Description 2, Code 3, FileName 4.
 */
namespace TELRIVIA.MLV5.Common.Error
{
	/// <summary>
	/// エラーリストのソートキー列挙型
	/// </summary>
	public enum EnumErrorListSortKey
	{
		Type,
		Time,
		Description,
		Code,
		FileName
	}
}
