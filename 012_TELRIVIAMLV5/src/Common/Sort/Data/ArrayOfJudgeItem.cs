/*
 * Holds the judge items in judge-number order, deep-copies them through each item's Clone, and
 * maps an item back to its judge number.
 */
namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 判定項目のリスト。
	/// </summary>
	[System.Serializable()]
	public class ArrayOfJudgeItem : MLDataCollectionBase<JudgeItem>
	{
		/// <summary>
		/// 複製を作成する。
		/// </summary>
		/// <returns>オブジェクトの複製。</returns>
		public override object Clone()
		{
			var oArray = new ArrayOfJudgeItem();
			oArray.Clear();
			foreach (JudgeItem Item in this)
			{
				oArray.Add(Item.Clone() as JudgeItem);
			}

			return oArray;
		}

		/// <summary>
		/// 指定した判定項目に対応する判定No.を取得する。
		/// </summary>
		/// <param name="oJudgeItem">取得する判定No.に対応する判定項目。</param>
		/// <returns>判定Noつまりインデックス＋１を返します。</returns>
		public int JudgeNoOf(JudgeItem oJudgeItem)
		{
			// Judge numbers are 1-based, so the item at index 0 is judge No. 1; an item not in the
			// list gives IndexOf -1 and so returns 0.
			return this.IndexOf(oJudgeItem) + 1;
		}
	}
}
