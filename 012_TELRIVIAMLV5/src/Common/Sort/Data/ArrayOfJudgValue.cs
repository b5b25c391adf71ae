/*
 * Holds a list of judge values and deep-copies it, each entry of the new list being made by that
 * value's own Clone.
 */
using System;
namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 判定値のリスト
	/// </summary>
	[Serializable()]
	public class ArrayOfJudgValue : MLDataCollectionBase<JudgeValue>
	{
		/// <summary>
		/// 複製を作成する。
		/// </summary>
		/// <returns>オブジェクトの複製。</returns>
		public override object Clone()
		{
			var oArray = new ArrayOfJudgValue();
			oArray.Clear();

			foreach (JudgeValue oItem in this)
			{
				oArray.Add(oItem.Clone() as JudgeValue);
			}

			return oArray;
		}
	}
}
