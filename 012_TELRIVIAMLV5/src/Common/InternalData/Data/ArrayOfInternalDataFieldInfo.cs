/*
 * Holds the list of field-mapping entries that is stored in an internal data info file. The
 * mapping constructor turns a SortedList keyed by object ID into entries. Clone copies each entry
 * so the copy shares no items with the source.
 */
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InternalData.Data
{
	/// <summary>
	/// 内部データ値情報リスト
	/// </summary>
	public class ArrayOfInternalDataFieldInfo : MLDataCollectionBase<InternalDataFieldInfo>
	{
		#region Construct destruct

		public ArrayOfInternalDataFieldInfo()
		{
		}

		/// <summary>
		/// Entries are added in the SortedList's key order; a null argument yields an empty list.
		/// </summary>
		public ArrayOfInternalDataFieldInfo(SortedList<string, InputData.FieldInfo> oInfos)
		{
			if (oInfos != null)
			{
				foreach (string sObjectID in oInfos.Keys)
				{
					Add(new InternalDataFieldInfo(sObjectID, oInfos[sObjectID].FieldIndex, oInfos[sObjectID].IsRow));
				}
			}
		}

		#endregion

		#region Clone
		public override object Clone()
		{
			ArrayOfInternalDataFieldInfo result = new ArrayOfInternalDataFieldInfo();

			foreach (InternalDataFieldInfo item in this)
			{
				result.Add(item.Clone() as InternalDataFieldInfo);
			}

			return result;
		}
		#endregion
	}
}
