/*
 * Describes one JAN/EAN template: a configuration name used as the lookup key, a display name and
 * its localized form, a symbol type, and its own list of items. The constructor and the
 * binary-deserialization hook both run Initialize, so fields missing from a stream keep known
 * defaults, and the symbol type is validated after restore. Clone deep-copies the item list, and
 * OutputParam writes the template's own lines before the item lines.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// JANEANテンプレート情報クラスの定義。
	/// </summary>
	[Serializable]
	public class JanEanTemplateInfo : MLDataBase {
		/// <summary>
		/// 構成名
		/// </summary>
		private String m_sConfigurationName;

		/// <summary>
		/// 構成名(表示用)
		/// </summary>
		private String m_sDisplayName;

		/// <summary>
		/// 構成名(表示用)(ローカライズ用)
		/// </summary>
		private LocalizeString m_oLocalizeDisplayName;

		/// <summary>
		/// シンボルタイプ
		/// </summary>
		private EnumSymbolTypes m_eSymbolTypes;

		/// <summary>
		/// JANEAN項目情報
		/// </summary>
		private ArrayOfJanEanItemInfo m_oJanEanItemInfos;

		/// <summary>
		/// 構成名を取得、設定します。
		/// </summary>
		public String ConfigurationName {
			get {
				return m_sConfigurationName;
			}
			set {
				if (value != m_sConfigurationName) {
					m_sConfigurationName = value;
					this.NotifyPropertyChanged("ConfigurationName");
				}
			}
		}

		/// <summary>
		/// 構成名(表示用)を取得、設定します。
		/// </summary>
		public String DisplayName {
			get {
				return m_sDisplayName;
			}
			set {
				if (value != m_sDisplayName) {
					m_sDisplayName = value;
					this.NotifyPropertyChanged("DisplayName");
				}
			}
		}

		/// <summary>
		/// 構成名(表示用)(ローカライズ用)を取得、設定します。
		/// </summary>
		public LocalizeString LocalizeDisplayName {
			get {
				return m_oLocalizeDisplayName;
			}
			// Unlike the other setters, this one stores the value without comparing and without
			// raising a notification.
			set {
				m_oLocalizeDisplayName = value;
			}
		}

		/// <summary>
		/// シンボルタイプを取得、設定します。
		/// </summary>
		public EnumSymbolTypes SymbolTypes {
			get {
				return m_eSymbolTypes;
			}
			set {
				if (value != m_eSymbolTypes) {
					m_eSymbolTypes = value;
					this.NotifyPropertyChanged("SymbolTypes");
				}
			}
		}

		/// <summary>
		/// JANEAN項目情報を取得、設定します。
		/// </summary>
		public ArrayOfJanEanItemInfo JanEanItemInfos {
			get {
				return m_oJanEanItemInfos;
			}
			set {
				// The comparison is by reference, so assigning a different list with equal
				// contents still notifies.
				if (value != m_oJanEanItemInfos) {
					m_oJanEanItemInfos = value;
					this.NotifyPropertyChanged("JanEanItemInfos");
				}
			}
		}

		#region === 初期化 ===

		/// <summary>
		/// インスタンスのデシリアライズ前に実行されます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		[OnDeserializing]
		protected void OnDeserializing(StreamingContext context) {
			// Binary deserialization skips the constructor, so this runs Initialize before fields
			// are read, and the stored values then replace the defaults.
			Initialize();
		}

		/// <summary>
		/// デシリアライズ後に実行されます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context) {
			EnumValidation.DoValidateDefinedEnumValue(m_eSymbolTypes);
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		protected void Initialize() {
			m_sConfigurationName = String.Empty;
			m_sDisplayName = String.Empty;
			m_eSymbolTypes = EnumSymbolTypes.JanEan13;
			// Each instance gets its own empty list, so JanEanItemInfos is non-null unless null is
			// assigned or deserialized.
			m_oJanEanItemInfos = new ArrayOfJanEanItemInfo();
		}
		#endregion

		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタ。
		/// </summary>
		public JanEanTemplateInfo() {
			Initialize();
		}
		#endregion

		#region === インスタンスメソッド ===

		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override Object Clone() {
			JanEanTemplateInfo clone = new JanEanTemplateInfo();

			clone.ConfigurationName = this.ConfigurationName;
			clone.DisplayName = this.DisplayName;
			clone.SymbolTypes = this.SymbolTypes;

			// A null item list stays null in the clone instead of keeping the empty list the
			// constructor created.
			if (JanEanItemInfos != null) {
				clone.JanEanItemInfos = this.JanEanItemInfos.Clone() as ArrayOfJanEanItemInfo;
			} else {
				clone.JanEanItemInfos = null;
			}

			return clone;
		}
		#endregion

		/// <summary>
		/// ファイルへのパラメータ出力（JanEanTemplteInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			stream.WriteLine("\"構成名\"\t\"{0}\"", ConfigurationName);
			stream.WriteLine("\"構成名(表示用)\"\t\"{0}\"", DisplayName);
			// Initialize never sets LocalizeDisplayName, so it may be null, and null formats as
			// nothing between the quotes.
			stream.WriteLine("\"構成名(表示用)(ローカライズ用)\"\t\"{0}\"", LocalizeDisplayName);
			stream.WriteLine("\"シンボルタイプ\"\t\"{0}\"", SymbolTypes);
			// Item lines follow the template lines with no separator. A null item list throws
			// here.
			JanEanItemInfos.OutputParam(stream);
		}
	}
}
