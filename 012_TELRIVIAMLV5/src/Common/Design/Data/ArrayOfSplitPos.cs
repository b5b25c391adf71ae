/*
 * Serializable SplitPos collection whose Clone adds a clone of each element to a new collection,
 * so the copies stay independent.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// SplitPos 목록을 가지고 있는 클래스
	/// </summary>
	[Serializable]
	public class ArrayOfSplitPos : MLDataCollectionBase<SplitPos>
	{
		public override object Clone()
		{
			ArrayOfSplitPos newArray = new ArrayOfSplitPos();
			foreach (SplitPos arrayElement in this)
			{
				newArray.Add(arrayElement.Clone() as SplitPos);
			}
			return newArray;
		}
	}
}
