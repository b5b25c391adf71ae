/*
 * Holds RFIDVariableTemplateInfo entries. It clones them entry by entry, finds one by
 * configuration name, and writes each template with its nested items to a StreamWriter in list
 * order.
 */
using System;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 配列クラス(RFIDVariableTemplateInfoクラス)の定義。
	/// </summary>
	[Serializable()]
	public class ArrayOfRFIDVariableTemplateInfo : MLDataCollectionBase<RFIDVariableTemplateInfo> {
		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			ArrayOfRFIDVariableTemplateInfo clone = new ArrayOfRFIDVariableTemplateInfo();
			foreach (RFIDVariableTemplateInfo I in this) {
				clone.Add(I.Clone() as RFIDVariableTemplateInfo);
			}
			return clone;
		}

		/// <summary>
		/// RFID構成名を指定して、RFIDテンプレート情報を参照します。
		/// </summary>
		/// <param name="sConfigurationName">RFID構成名</param>
		/// <returns>RFIDテンプレート情報</returns>
		public RFIDVariableTemplateInfo GetRFIDVariableTemplateInfo(string sConfigurationName) {
			// Uses ordinal, case-sensitive equality and returns the first match. It returns null
			// when no entry matches or the list is empty, and an entry with a null
			// ConfigurationName throws.
			return this.Where(oItem => oItem.ConfigurationName.Equals(sConfigurationName)).FirstOrDefault();
		}

		/// <summary>
		/// ファイルへのパラメータ出力（RFIDVariableTemplteInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			foreach (RFIDVariableTemplateInfo inf in this) {
				inf.OutputParam(stream);
			}
		}
	}
}
