namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// ファイル形式とバージョン情報クラスの定義
	/// </summary>
	public class FormatFileVersionData {
		/// <summary>
		/// ファイル形式
		/// </summary>
		private EnumMLFileFormat m_eFileFormat;

		/// <summary>
		/// ファイルのバージョン情報
		/// </summary>
		private EnumMLFileVersion m_eMLFileVersion;

		///<summary>
		/// コンストラクタ
		/// </summary>
		public FormatFileVersionData(EnumMLFileFormat eFileFormat, EnumMLFileVersion eFileVersion) {
			// Values are stored as given, with no check that the enum values are defined.
			m_eFileFormat = eFileFormat;
			m_eMLFileVersion = eFileVersion;
		}

		/// <summary>
		/// ファイル形式を取得、設定します。
		/// </summary>
		public EnumMLFileFormat FileFormat {
			get {
				return m_eFileFormat;
			}
			set {
				m_eFileFormat = value;
			}
		}

		/// <summary>
		/// ファイルのバージョン情報を取得、設定します。
		/// </summary>
		public EnumMLFileVersion MLFileVersion {
			get {
				return m_eMLFileVersion;
			}
			set {
				m_eMLFileVersion = value;
			}
		}
	}
}
