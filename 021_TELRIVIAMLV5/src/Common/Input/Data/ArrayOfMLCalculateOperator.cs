/*
 * Holds calculate operators as a serializable collection; Clone creates an empty collection and
 * appends each operator's Clone result in order, adding null for null entries so indexes stay
 * aligned with the source.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable()]
	public class ArrayOfMLCalculateOperator : MLDataCollectionBase<MLCalculateOperator>
	{
		public ArrayOfMLCalculateOperator()
			: base()
		{
		}

		public override object Clone()
		{
			ArrayOfMLCalculateOperator clone = new ArrayOfMLCalculateOperator();
			foreach (MLCalculateOperator item in this)
			{
				if (item == null)
				{
					clone.Add(null);
				}
				else
				{
					clone.Add(item.Clone() as MLCalculateOperator);
				}
			}
			return clone;
		}
	}
}
