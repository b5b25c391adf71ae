/*
 * Holds the judge values of a layout and deep-copies them, each entry of the new list made by that
 * value's own Clone.
 */
namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// レイアウトの判定値リスト
	/// </summary>
	[System.Serializable()]
	public class ArrayOfLayoutJudgValue : MLDataCollectionBase<LayoutJudgeValue>
	{
		/// <summary>
		/// 複製を作成する。
		/// </summary>
		/// <returns>オブジェクトの複製。</returns>
		public override object Clone()
		{
			var oArray = new ArrayOfLayoutJudgValue();

			foreach (var oJudgeValue in this)
			{
				oArray.Add(oJudgeValue.Clone() as LayoutJudgeValue);
			}

			return oArray;
		}
	}
}
