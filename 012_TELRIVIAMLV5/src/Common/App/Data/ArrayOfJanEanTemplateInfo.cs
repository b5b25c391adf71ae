/*
 * Holds JanEanTemplateInfo entries that can be cloned entry by entry, looked up by configuration
 * name, and written in list order to one StreamWriter, each template followed by its nested items.
 */
using System;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 配列クラス(JanEanTemplateInfoクラス)の定義。
	/// </summary>
	[Serializable()]
	public class ArrayOfJanEanTemplateInfo : MLDataCollectionBase<JanEanTemplateInfo> {
		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			ArrayOfJanEanTemplateInfo clone = new ArrayOfJanEanTemplateInfo();
			foreach (JanEanTemplateInfo I in this) {
				clone.Add(I.Clone() as JanEanTemplateInfo);
			}
			return clone;
		}

		/// <summary>
		/// JANEAN構成名を指定して、JANEANテンプレート情報を参照します。
		/// </summary>
		/// <param name="sConfigurationName">JANEAN構成名</param>
		/// <returns>JANEANテンプレート情報</returns>
		public JanEanTemplateInfo GetJanEanTemplateInfo(string sConfigurationName) {
			// Returns the first entry whose ConfigurationName matches with ordinal, case-sensitive
			// equality, or null when nothing matches or the list is empty. An entry whose
			// ConfigurationName is null throws here.
			return this.Where(oItem => oItem.ConfigurationName.Equals(sConfigurationName)).FirstOrDefault();
		}

		/// <summary>
		/// ファイルへのパラメータ出力（JanEanTemplateInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			foreach (JanEanTemplateInfo inf in this) {
				inf.OutputParam(stream);
			}
		}
	}
}
