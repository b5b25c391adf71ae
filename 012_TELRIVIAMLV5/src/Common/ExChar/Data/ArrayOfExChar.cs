/*
 * Deep-copies a serializable collection of ExChar items by cloning each element into a new list.
 */
using System;

namespace TELRIVIA.MLV5.Common.ExChar.Data
{
	[Serializable]
	public class ArrayOfExChar : MLDataCollectionBase<ExChar>
	{
		public override object Clone()
		{
			ArrayOfExChar oExChars = new ArrayOfExChar();

			foreach (ExChar oExChar in this)
			{
				oExChars.Add((ExChar)oExChar.Clone());
			}

			return oExChars;
		}
	}
}
