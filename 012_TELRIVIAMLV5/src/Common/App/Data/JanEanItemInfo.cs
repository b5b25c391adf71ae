using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// JANEAN項目情報クラスの定義。
	/// </summary>
	[Serializable]
	public class JanEanItemInfo : MLDataBase {
		/// <summary>
		/// 項目名
		/// </summary>
		private String m_sItemName;
		
		/// <summary>
		/// 項目名(ローカライズ用)
		/// </summary>
		private LocalizeString m_oLocalizeItemName;

		/// <summary>
		/// 項目タイプ
		/// </summary>
		private EnumJanEanItemType m_eItemType;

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
		/// 項目名を取得、設定します。
		/// </summary>
		public String ItemName {
			get {
				return m_sItemName;
			}
			set {
				// Change notification fires only when the value really changes, so assigning the
				// same name again raises no event.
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
				// This setter raises no change notification, unlike the other properties.
				m_oLocalizeItemName = value;
			}
		}

		/// <summary>
		/// 項目タイプを取得、設定します。
		/// </summary>
		public EnumJanEanItemType ItemType {
			get {
				return m_eItemType;
			}
			set {
				if (value != m_eItemType) {
					m_eItemType = value;
					this.NotifyPropertyChanged("ItemType");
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
			Initialize();
		}

		/// <summary>
		/// デシリアライズ後に実行されます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context) {
			// Runs after the stored values are applied, so an ItemType number with no defined enum
			// member is caught here rather than later.
			EnumValidation.DoValidateDefinedEnumValue(m_eItemType);
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		protected void Initialize() {
			m_sItemName = String.Empty;
			// Input is the type used when nothing else is stored.
			m_eItemType = EnumJanEanItemType.Input;
			m_nLength = 0;
			// VariableName is not serialized, so after deserialization it is always this empty
			// string until someone sets it.
			m_sVariableName = String.Empty;
		}
		#endregion

		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタ。
		/// </summary>
		public JanEanItemInfo() {
			Initialize();
		}
		#endregion

		#region === インスタンスメソッド ===

		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override Object Clone() {
			// LocalizeItemName is copied by reference.
			JanEanItemInfo clone = new JanEanItemInfo();

			clone.ItemName = this.ItemName;
			clone.LocalizeItemName = this.LocalizeItemName;
			clone.ItemType = this.ItemType;
			clone.Length = this.Length;
			// The non-serialized VariableName is still copied, so a clone keeps it where a
			// deserialized copy would not.
			clone.VariableName = this.VariableName;

			return clone;
		}
		#endregion

		/// <summary>
		/// ファイルへのパラメータ出力（JanEanItemInfo）
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			stream.WriteLine("\"項目名\"\t\"{0}\"", ItemName);
			// The value is formatted with its ToString result, which is empty when
			// LocalizeItemName is null.
			stream.WriteLine("\"項目名(ローカライズ用)\"\t\"{0}\"", LocalizeItemName);
			stream.WriteLine("\"項目タイプ\"\t\"{0}\"", ItemType);
			stream.WriteLine("\"データ長\"\t\"{0}\"", Length);
		}
	}
}
