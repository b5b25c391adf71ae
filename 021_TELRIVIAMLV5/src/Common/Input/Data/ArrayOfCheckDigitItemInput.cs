/*
 * Holds check-digit item inputs as a serializable collection; Clone creates an empty collection
 * and appends each item's own Clone result in order, adding null for null entries so positions
 * match the source.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable()]
	public class ArrayOfCheckDigitItemInput : MLDataCollectionBase<CheckDigitItemInput>
	{
		public ArrayOfCheckDigitItemInput()
			: base()
		{
		}

		public override object Clone()
		{
			ArrayOfCheckDigitItemInput clone = new ArrayOfCheckDigitItemInput();
			foreach (CheckDigitItemInput item in this)
			{
				if (item == null)
				{
					clone.Add(null);
				}
				else
				{
					clone.Add(item.Clone() as CheckDigitItemInput);
				}
			}
			return clone;
		}
	}
}
