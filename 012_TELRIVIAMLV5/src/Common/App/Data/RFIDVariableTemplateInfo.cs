/*
 * Describes one RFID template: a configuration name used as a lookup key, a display name and its
 * localized form, an RFID configuration, a GS1CompanyPrefixDigit count, and its own list of RFID
 * items. The constructor and the binary-deserialization hook share Initialize, so a template
 * starts with SGTIN, 9 and an empty item list. The configuration enum is validated once all fields
 * are restored. Clone deep-copies the item list, and OutputParam writes the template lines and
 * then the item lines.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// RFIDテンプレート情報クラスの定義。
	/// </summary>
	[Serializable()]
	public class RFIDVariableTemplateInfo : MLDataBase {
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
		/// RFID構成
		/// </summary>
		private EnumRFIDConfiguration m_eRFIDConfiguration;

		/// <summary>
		/// 事業者コード桁数
		/// </summary>
		private int m_nGS1CompanyPrefixDigit;

		/// <summary>
		/// RFID項目情報
		/// </summary>
		private ArrayOfRFIDVariableItemInfo m_oRFIDVariableItemInfos;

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
			// This stores the value without comparison or notification. Clone does not assign it,
			// so a clone's value is null.
			set {
				m_oLocalizeDisplayName = value;
			}
		}

		/// <summary>
		/// RFID構成を取得、設定します。
		/// </summary>
		public EnumRFIDConfiguration RFIDConfiguration {
			get {
				return m_eRFIDConfiguration;
			}
			set {
				if (value != m_eRFIDConfiguration) {
					m_eRFIDConfiguration = value;
					this.NotifyPropertyChanged("RFIDConfiguration");
				}
			}
		}

		/// <summary>
		/// 事業者コード桁数を取得、設定します。
		/// </summary>
		public int GS1CompanyPrefixDigit {
			get {
				return m_nGS1CompanyPrefixDigit;
			}
			set {
				// There is no range check, so any int, including 0 or a negative, is stored and
				// notified.
				if (value != m_nGS1CompanyPrefixDigit) {
					m_nGS1CompanyPrefixDigit = value;
					this.NotifyPropertyChanged("GS1CompanyPrefixDigit");
				}
			}
		}

		/// <summary>
		/// RFID項目情報を取得、設定します。
		/// </summary>
		public ArrayOfRFIDVariableItemInfo RFIDVariableItemInfos {
			get {
				return m_oRFIDVariableItemInfos;
			}
			set {
				// The comparison is by reference, so a new list with equal contents still raises
				// the notification.
				if (value != m_oRFIDVariableItemInfos) {
					m_oRFIDVariableItemInfos = value;
					this.NotifyPropertyChanged("RFIDVariableItemInfos");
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
			// This runs before stored fields are read, so fields absent from the stream keep the
			// Initialize defaults.
			Initialize();
		}

		/// <summary>
		/// デシリアライズ後に実行されます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context) {
			// This runs after every field is restored, so the value validated is the one read from
			// the stream.
			EnumValidation.DoValidateDefinedEnumValue(m_eRFIDConfiguration);
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		protected void Initialize() {
			m_sConfigurationName = String.Empty;
			m_sDisplayName = String.Empty;
			m_eRFIDConfiguration = EnumRFIDConfiguration.SGTIN;
			// New and binary-deserialized templates start with 9 as GS1CompanyPrefixDigit.
			m_nGS1CompanyPrefixDigit = 9;
			m_oRFIDVariableItemInfos = new ArrayOfRFIDVariableItemInfo();
		}
		#endregion

		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタ。
		/// </summary>
		public RFIDVariableTemplateInfo() {
			Initialize();
		}
		#endregion

		#region === インスタンスメソッド ===

		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override Object Clone() {
			RFIDVariableTemplateInfo clone = new RFIDVariableTemplateInfo();

			clone.ConfigurationName = this.ConfigurationName;
			clone.DisplayName = this.DisplayName;
			clone.RFIDConfiguration = this.RFIDConfiguration;
			clone.GS1CompanyPrefixDigit = this.GS1CompanyPrefixDigit;

			// A null item list is kept null in the clone rather than left as the empty list the
			// constructor made.
			if (RFIDVariableItemInfos != null) {
				clone.RFIDVariableItemInfos = this.RFIDVariableItemInfos.Clone() as ArrayOfRFIDVariableItemInfo;
			} else {
				clone.RFIDVariableItemInfos = null;
			}

			return clone;
		}
		#endregion

		/// <summary>
		/// ファイルへのパラメータ出力（RFIDVariableTemplteInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			stream.WriteLine("\"構成名\"\t\"{0}\"", ConfigurationName);
			stream.WriteLine("\"構成名(表示用)\"\t\"{0}\"", DisplayName);
			stream.WriteLine("\"構成名(表示用)(ローカライズ用)\"\t\"{0}\"", LocalizeDisplayName);
			stream.WriteLine("\"RFID構成\"\t\"{0}\"", RFIDConfiguration);
			// For a value of 9 this writes the quoted label, a tab, then "9" in quotes.
			stream.WriteLine("\"GS1事業者コードの桁数\"\t\"{0}\"", GS1CompanyPrefixDigit);
			// Items follow the template lines with no separator. A null item list throws
			// NullReferenceException here.
			RFIDVariableItemInfos.OutputParam(stream);
		}
	}
}
