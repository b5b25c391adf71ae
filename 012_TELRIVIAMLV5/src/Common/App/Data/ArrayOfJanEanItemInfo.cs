/*
 * Holds a list of JanEanItemInfo entries. Clone builds a new list by cloning each entry in order,
 * and OutputParam writes every entry's parameter lines to one StreamWriter in list order by
 * calling each item's own OutputParam.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 配列クラス(JanEanItemInfoクラス)の定義。
	/// </summary>
	[Serializable()]
	public class ArrayOfJanEanItemInfo : MLDataCollectionBase<JanEanItemInfo> {
		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			ArrayOfJanEanItemInfo clone = new ArrayOfJanEanItemInfo();
			foreach (JanEanItemInfo I in this) {
				clone.Add(I.Clone() as JanEanItemInfo);
			}
			return clone;
		}

		/// <summary>
		/// ファイルへのパラメータ出力（JanEanItemInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			foreach (JanEanItemInfo inf in this) {
				inf.OutputParam(stream);
			}
		}
	}
}
