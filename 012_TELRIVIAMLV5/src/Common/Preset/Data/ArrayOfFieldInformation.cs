/*
 * Holds the field descriptions of a preset and answers lookups by field role or by ObjectID,
 * returning the first match in collection order or null. The Set methods rewrite one flag on every
 * item in a single pass. Call-key, cut-quantity and print-quantity fields are forced editable and
 * visible whatever list is passed. GetInputValueIndex chains the ObjectID lookup with the item's
 * own InputValuesIndex, so a caller can go from an ID to a position in an input value list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// 対象項目コレクションクラス
	/// </summary>
	public class ArrayOfFieldInformation : MLDataCollectionBase<FieldInformation> 
	{
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Each item is cloned into a new collection, so changing a field in the copy leaves
			// the original's FieldInformation objects untouched.
			ArrayOfFieldInformation oCloneItem = new ArrayOfFieldInformation();
			foreach(FieldInformation oInfo in this)
			{
				oCloneItem.Add(oInfo.Clone() as FieldInformation);
			}
			return oCloneItem;
		}

		public FieldInformation GetCallKey()
		{
			var oFinds = this.Where(oItem => oItem.IsCallKeyField);
			// With no call-key field the result is null. With several, the first in collection
			// order is returned and the rest are ignored.
			if (oFinds == null || oFinds.Count() < 1) return null;
			return oFinds.First();
		}
		/// <summary>
		/// 必須出力数量項目の取得
		/// </summary>
		/// <returns></returns>
		public FieldInformation GetCutQuantity()
		{
			var oFinds = this.Where(oItem => oItem.IsCutQuantityField);
			if (oFinds == null || oFinds.Count() < 1) return null;
			return oFinds.First();
		}
	
		/// <summary>
		/// 印字数量項目の取得
		/// </summary>
		/// <returns></returns>
		public FieldInformation GetPrintQuantity()
		{
			var oFinds = this.Where(oItem => oItem.IsPrintQuantityField);
			if (oFinds == null || oFinds.Count() < 1) return null;
			return oFinds.First();
		}
		
		/// <summary>
		/// 対象の項目情報の取得
		/// </summary>
		/// <param name="ObjectID"></param>
		/// <returns></returns>
		public FieldInformation GetFieldInformation(string ObjectID)
		{
			// ObjectID is compared with string ==, which is ordinal and case-sensitive, so "Code"
			// does not find "code".
			var oFinds = this.Where(oItem => oItem.ObjectID == ObjectID);
			if (oFinds == null || oFinds.Count() < 1) return null;
			return oFinds.First();
		}

		/// <summary>
		/// 検索キーのオブジェクトIdの取得
		/// </summary>
		/// <returns></returns>
		public string GetSearchKeyId()
		{
			var oTargets = this.Where(oItem => oItem.IsSearchKey).Select(oItem => oItem.ObjectID);
			// Empty string is returned both when no item is a search key and when more than one
			// is. With two flagged items the caller gets "" just as with none.
			if (oTargets.Count() != 1)
				return string.Empty;
			return oTargets.ToArray()[0];
		}

		/// <summary>
		/// 検索キーの設定
		/// </summary>
		/// <param name="ObjectID"></param>
		public void SetSearchKey(string ObjectID)
		{
			foreach(FieldInformation oItem in this)
			{
				// Non-input fields are skipped, so their IsSearchKey keeps whatever value it had.
				// Among input fields only those whose ObjectID equals the argument become true,
				// and an unknown ID clears them all.
				if (oItem.IsInputField == false)
					continue;
				if (oItem.ObjectID == ObjectID)
					oItem.IsSearchKey = true;
				else
					oItem.IsSearchKey = false;
			}
		}

		/// <summary>
		/// 編集可能オブジェクトIdの取得
		/// </summary>
		/// <returns></returns>
		public string[] GetEditableFields()
		{
			var oQuery = this.Where(oItem => oItem.IsEditable).Select(oItem => oItem.ObjectID).ToArray();
			return oQuery;
		}

		/// <summary>
		/// 編集可能オブジェクトIdの設定
		/// </summary>
		/// <param name="ObjectIDs"></param>
		public void SetEditableFields(IEnumerable<string> ObjectIDs)
		{
			foreach (FieldInformation oItem in this)
			{
				// The three role fields stay editable even if absent from ObjectIDs. A null list
				// makes every other field non-editable. Contains walks the sequence once per item.
				if (oItem.IsCallKeyField || oItem.IsCutQuantityField || oItem.IsPrintQuantityField)
				{
					oItem.IsEditable = true;
				}
				else if (ObjectIDs != null && ObjectIDs.Contains(oItem.ObjectID))
				{
					oItem.IsEditable = true;
				}
				else
				{
					oItem.IsEditable = false;
				}
			}
		}

		/// <summary>
		/// 利用可能項目リストの取得
		/// </summary>
		/// <returns></returns>
		public string[] GetVisibleFields()
		{
			var oQuery = this.Where(oItem => oItem.IsVisible).Select(oItem => oItem.ObjectID).ToArray();
			return oQuery;
		}

		/// <summary>
		/// 利用可能項目リストの設定
		/// </summary>
		/// <param name="ObjectIDs"></param>
		public void SetVisibleFields(IEnumerable<string> ObjectIDs)
		{
			foreach (FieldInformation oItem in this)
			{
				// Same rule as SetEditableFields, applied to IsVisible: role fields always stay
				// visible, and a null list hides all others.
				if (oItem.IsCallKeyField || oItem.IsCutQuantityField || oItem.IsPrintQuantityField)
				{
					oItem.IsVisible = true;
				}
				else if (ObjectIDs != null && ObjectIDs.Contains(oItem.ObjectID))
				{
					oItem.IsVisible = true;
				}
				else
				{
					oItem.IsVisible = false;
				}
			}
		}

		/// <summary>
		/// -1 comes back both for an unknown ID and for a field that is neither input nor print
		/// quantity, because InputValuesIndex returns -1 there.
		/// </summary>
		public int GetInputValueIndex(string ObjectID)
		{
			FieldInformation oInfo = GetFieldInformation(ObjectID);
			if (oInfo == null) return -1;
			return oInfo.InputValuesIndex;
		}
	}
}
