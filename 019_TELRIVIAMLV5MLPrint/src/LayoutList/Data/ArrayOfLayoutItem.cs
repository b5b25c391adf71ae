/*
 * Holds layout items as a collection whose Clone builds a new collection of per-item clones, so
 * editing a copy's items leaves the source items unchanged.
 */
#region Using
using System.Windows;

using TELRIVIA.MLV5.Common;
#endregion

namespace TELRIVIA.MLV5.MLPrint.LayoutList.Data
{
	/// <summary>
	/// レイアウトアイテム格納クラス
	/// </summary>
	public class ArrayOfLayoutItem : MLDataCollectionBase<LayoutItem>
	{
		/// <summary>
		/// クローン
		/// </summary>
		/// <returns>コピー済情報</returns>
		public override object Clone()
		{
			ArrayOfLayoutItem oClone = new ArrayOfLayoutItem();
			foreach (LayoutItem oItem in this)
			{
				oClone.Add(oItem.Clone() as LayoutItem);
			}
			return oClone;
		}
	}
}
