/*
 * Describes one RFID item: a data-type text and an item name, each with a localized form, an item
 * type, fixed data, a CDTarget flag, a length, and a variable name kept out of both binary and XML
 * serialization. The constructor and the binary-deserialization hook both call Initialize for
 * defaults. Clone copies every field, and OutputParam writes every field except the variable name
 * as a quoted, tab-separated label and value line.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// RFID項目情報クラスの定義。
	/// </summary>
	[Serializable()]
	public class RFIDVariableItemInfo : MLDataBase {
		/// <summary>
		/// データ指定
		/// </summary>
		private String m_sDataType;
		
		/// <summary>
		/// データ指定(ローカライズ用)
		/// </summary>
		private LocalizeString m_oLocalizeDataType;

		/// <summary>
		/// 項目名
		/// </summary>
		private String m_sItemName;

		/// <summary>
		/// 項目名(ローカライズ用)
		/// </summary>
		private LocalizeString m_oLocalizeItemName;

		/// <summary>
		/// RFID項目タイプ
		/// </summary>
		private EnumRFIDVariableItemType m_eRFIDVariableItemType;

		/// <summary>
		/// 固定値
		/// </summary>
		private String m_sFixedData;

		/// <summary>
		/// CD対象
		/// </summary>
		private bool m_bCDTarget;

		/// <summary>
		/// 文字列長
		/// </summary>
		private Int32 m_nLength;

		/// <summary>
		/// 変数名
		/// </summary>
		/// <remarks>
		/// このメンバは XML シリアライズの対象にしえはいけません．
		/// </remarks>
		[NonSerialized]
		private String m_sVariableName;


		/// <summary>
		/// データ指定を取得、設定します。
		/// </summary>
		public String DataType {
			get {
				return m_sDataType;
			}
			set {
				// Setters compare before assigning, so an unchanged value raises no notification.
				// The two LocalizeString setters skip both the check and the notification.
				if (value != m_sDataType) {
					m_sDataType = value;
					this.NotifyPropertyChanged("DataType");
				}
			}
		}

		/// <summary>
		/// データ指定(ローカライズ用)を取得、設定します。
		/// </summary>
		public LocalizeString LocalizeDataType {
			get {
				return m_oLocalizeDataType;
			}
			set {
				m_oLocalizeDataType = value;
			}
		}

		/// <summary>
		/// 項目名を取得、設定します。
		/// </summary>
		public String ItemName {
			get {
				return m_sItemName;
			}
			set {
				if (value != m_sItemName) {
					m_sItemName = value;
					this.NotifyPropertyChanged("ItemName");
				}
			}
		}

		/// <summary>
		/// 項目名(ローカライズ用)を取得、設定します。
		/// </summary>
		public LocalizeString LocalizeItemName {
			get {
				return m_oLocalizeItemName;
			}
			set {
				m_oLocalizeItemName = value;
			}
		}

		/// <summary>
		/// RFID項目タイプを取得、設定します。
		/// </summary>
		public EnumRFIDVariableItemType RFIDVariableItemType {
			get {
				return m_eRFIDVariableItemType;
			}
			set {
				if (value != m_eRFIDVariableItemType) {
					m_eRFIDVariableItemType = value;
					this.NotifyPropertyChanged("RFIDVariableItemType");
				}
			}
		}

		/// <summary>
		/// 固定値を取得、設定します。
		/// </summary>
		public String FixedData {
			get {
				return m_sFixedData;
			}
			set {
				if (value != m_sFixedData) {
					m_sFixedData = value;
					this.NotifyPropertyChanged("FixedData");
				}
			}
		}

		/// <summary>
		/// CD対象を取得、設定します。
		/// </summary>
		public bool CDTarget {
			get {
				return m_bCDTarget;
			}
			set {
				if (value != m_bCDTarget) {
					m_bCDTarget = value;
					this.NotifyPropertyChanged("CDTarget");
				}
			}
		}

		/// <summary>
		/// 文字列長を取得、設定します。
		/// </summary>
		public Int32 Length {
			get {
				return m_nLength;
			}
			set {
				if (value != m_nLength) {
					m_nLength = value;
					this.NotifyPropertyChanged("Length");
				}
			}
		}

		/// <summary>
		/// 変数名を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public String VariableName {
			get {
				return m_sVariableName;
			}
			// This field is NonSerialized and XmlIgnore, so after either kind of deserialization
			// it holds the empty string that Initialize set.
			set {
				if (value != m_sVariableName) {
					m_sVariableName = value;
					this.NotifyPropertyChanged("VariableName");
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
			// Binary deserialization skips the constructor, so this hook supplies the defaults
			// that stored fields then overwrite.
			Initialize();
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		protected void Initialize() {
			// The localized fields are not reset here, so they start as null.
			m_sDataType = String.Empty;
			m_sItemName = String.Empty;
			// The item type defaults to JoinInput. Unlike the template classes, no OnDeserialized
			// check of the enum value follows.
			m_eRFIDVariableItemType = EnumRFIDVariableItemType.JoinInput;
			m_sFixedData = String.Empty;
			m_bCDTarget = false;
			// Length starts at zero, and the setter accepts any Int32, negatives included.
			m_nLength = 0;
			m_sVariableName = String.Empty;
		}
		#endregion

		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタ。
		/// </summary>
		public RFIDVariableItemInfo() {
			Initialize();
		}
		#endregion

		#region === インスタンスメソッド ===

		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override Object Clone() {
			// LocalizeDataType and LocalizeItemName are copied by reference into the clone.
			RFIDVariableItemInfo clone = new RFIDVariableItemInfo();

			// The clone was just initialized, so only fields that differ from the defaults raise
			// notifications on it during these assignments.
			clone.DataType = this.DataType;
			clone.LocalizeDataType = this.LocalizeDataType;
			clone.ItemName = this.ItemName;
			clone.LocalizeItemName = this.LocalizeItemName;
			clone.RFIDVariableItemType = this.RFIDVariableItemType;
			clone.FixedData = this.FixedData;
			clone.CDTarget = this.CDTarget;
			clone.Length = this.Length;
			// The runtime variable name is copied too, so a clone keeps it even though
			// serialization drops it.
			clone.VariableName = this.VariableName;

			return clone;
		}
		#endregion

		/// <summary>
		/// ファイルへのパラメータ出力（RFIDVariableItemInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			stream.WriteLine("\"データ指定\"\t\"{0}\"", DataType);
			stream.WriteLine("\"データ指定(ローカライズ用)\"\t\"{0}\"", LocalizeDataType);
			stream.WriteLine("\"項目名\"\t\"{0}\"", ItemName);
			stream.WriteLine("\"項目名(ローカライズ用)\"\t\"{0}\"", LocalizeItemName);
			stream.WriteLine("\"データ種類\"\t\"{0}\"", RFIDVariableItemType);
			stream.WriteLine("\"固定値\"\t\"{0}\"", FixedData);
			// The bool formats as True or False inside the quotes.
			stream.WriteLine("\"C/D対象\"\t\"{0}\"", CDTarget);
			// VariableName is not written, so the output lists only stored fields.
			stream.WriteLine("\"データ長\"\t\"{0}\"", Length);
		}
	}
}
