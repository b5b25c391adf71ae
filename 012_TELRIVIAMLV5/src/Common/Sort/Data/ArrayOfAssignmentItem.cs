/*
 * Holds the assignment items of one layout and offers a deep copy plus lookups by either of an
 * item's two IDs. Clone copies each item through its own Clone, so the new list shares no items
 * with this one. Both lookups scan in list order and return the first match, or null when none
 * matches.
 */
using System.Linq;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 割当のリスト
	/// </summary>
	[System.Serializable()]
	public class ArrayOfAssignmentItem : MLDataCollectionBase<AssignmentItem>
	{
		/// <summary>
		/// 複製を作成する。
		/// </summary>
		/// <returns>オブジェクトの複製。</returns>
		public override object Clone()
		{
			var oArray = new ArrayOfAssignmentItem();

			foreach (var oAssignmentItem in this)
			{
				oArray.Add(oAssignmentItem.Clone() as AssignmentItem);
			}

			return oArray;
		}

		/// <summary>
		/// 指定されたオブジェクトに対応する割当を取得する。
		/// </summary>
		/// <param name="sObjectID">オブジェクトIDを指定します。</param>
		public AssignmentItem GetItemFromLayout(string sObjectID)
		{
			// Matching uses string.Equals on each item's ObjectID, so it is ordinal and
			// case-sensitive.
			return (from oItem in this where oItem.ObjectID.Equals(sObjectID) select oItem).FirstOrDefault();
		}

		/// <summary>
		/// 指定されたオブジェクトに対応する割当を取得する。
		/// </summary>
		/// <param name="sObjectID">オブジェクトIDを指定します。</param>
		public AssignmentItem GetItemFromSort(string sObjectID)
		{
			return (from oItem in this where oItem.SortObjectID.Equals(sObjectID) select oItem).FirstOrDefault();
		}
	}
}
