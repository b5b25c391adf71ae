/*
 * Holds RFIDVariableItemInfo entries. Clone builds a new list from per-entry clones, and
 * OutputParam writes every entry's lines to the same StreamWriter in list order.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 配列クラス(RFIDVariableItemInfoクラス)の定義。
	/// </summary>
	[Serializable()]
	public class ArrayOfRFIDVariableItemInfo : MLDataCollectionBase<RFIDVariableItemInfo> {
		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			ArrayOfRFIDVariableItemInfo clone = new ArrayOfRFIDVariableItemInfo();
			foreach (RFIDVariableItemInfo I in this) {
				// If an element's Clone returned some other type, the as-cast would add null at
				// that position.
				clone.Add(I.Clone() as RFIDVariableItemInfo);
			}
			return clone;
		}

		/// <summary>
		/// ファイルへのパラメータ出力（RFIDVariableItemInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			foreach (RFIDVariableItemInfo inf in this) {
				inf.OutputParam(stream);
			}
		}
	}
}
