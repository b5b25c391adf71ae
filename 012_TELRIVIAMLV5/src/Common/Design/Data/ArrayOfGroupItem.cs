/*
 * An int collection kept in insertion order; Clone builds a new list and adds each element in the
 * same order.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data{
	/// <summary>
	/// グループ対象順に格納するリスト(保存形式には配列にしてXMLに保存するためクラスにしてます)
	/// </summary>
	[Serializable]
	public class ArrayOfGroupItem : MLDataCollectionBase<int>{
		#region IDeepCloneable メンバ
		public override object Clone(){
			ArrayOfGroupItem oList = new ArrayOfGroupItem();
			foreach(int nItem in this){
				oList.Add(nItem);
			}

			return oList;
		}
		#endregion
	}
}
