/*
 * Keeps a list of MLCultureInfo entries. Clone copies it deeply, cloning each entry in turn into a
 * new list, and OutputParam writes the entries to a StreamWriter one after another, each through
 * its own OutputParam.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 配列クラス(MLCultureInfoクラス)の定義。
	/// </summary>
	[Serializable()]
	public class ArrayOfMLCultureInfo : MLDataCollectionBase<MLCultureInfo> {
		#region === インスタンスメソッド ===

		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			ArrayOfMLCultureInfo clone = new ArrayOfMLCultureInfo();
			foreach (var i in this) {
				clone.Add(i.Clone() as MLCultureInfo);
			}
			return clone;
		}

		/// <summary>
		/// ファイルへのパラメータ出力（MLCultureInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			foreach (var inf in this) {
				inf.OutputParam(stream);
			}
		}
		#endregion
	}
}
