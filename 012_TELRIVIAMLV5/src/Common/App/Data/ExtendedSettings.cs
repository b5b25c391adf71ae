/*
 * Holds extended settings for XML serialization: a file version that defaults to the current
 * application constant, plus the IsWinFontGDIDrawing and IsPreviousCommandDiversion flags, which
 * both default to true. Its setters store new values without raising change notifications, and
 * Clone copies all three values.
 */
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// 拡張設定クラスの定義
	/// </summary>
	[XmlRoot(Namespace = "http://www.telrivia.example/MLV5/ExtendedSettings.xsd", IsNullable = false)]
	public class ExtendedSettings : MLDataBase {
		/// <summary>
		/// ファイルバージョンを取得、設定します。
		/// </summary>
		public int FileVersion {
			get {
				return m_nFileVersion;
			}
			set {
				if (m_nFileVersion != value) {
					m_nFileVersion = value;
				}
			}
		}

		/// <summary>
		/// 定数クラス
		/// </summary>
		private class Const {
			/// <summary>
			/// 拡張設定ファイルバージョン
			/// </summary>
			public const int ApplicationFileVersion = 1;
		}

		/// <summary>
		/// 拡張設定ファイルバージョンを取得します。
		/// </summary>
		[XmlIgnore]
		public static int ApplicationFileVersion {
			// Static and XmlIgnore, so it is never written to the file. A caller can compare it
			// with a loaded FileVersion.
			get { return ExtendedSettings.Const.ApplicationFileVersion; }
		}

		/// <summary>
		/// ファイルバージョン
		/// </summary>
		private int m_nFileVersion = Const.ApplicationFileVersion;

		public bool IsWinFontGDIDrawing {
			get {
				return m_bIsWinFontGDIDrawing;
			}
			set {
				if (m_bIsWinFontGDIDrawing != value) {
					m_bIsWinFontGDIDrawing = value;
				}
			}
		}

		/// <summary>
		/// Windowsフォント GDI描画
		/// </summary>
		private bool m_bIsWinFontGDIDrawing = true;

		public bool IsPreviousCommandDiversion {
			get {
				return m_bIsPreviousCommandDiversion;
			}
			set {
				if (m_bIsPreviousCommandDiversion != value) {
					m_bIsPreviousCommandDiversion = value;
				}
			}
		}

		/// <summary>
		/// 前コマンド連携
		/// </summary>
		private bool m_bIsPreviousCommandDiversion = true;
		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタです。
		/// </summary>
		public ExtendedSettings() {
		}
		#endregion

		#region === インスタンスメソッド ===

		/// <summary>
		/// インスタンスのクローンを作成します。
		/// </summary>
		/// <returns>作成されたメンバの値のコピーを含む新しいインスタンス</returns>
		public override object Clone() {
			// The setters are plain stores, so building the clone raises no notifications.
			return new ExtendedSettings {
				FileVersion = this.FileVersion,
				IsWinFontGDIDrawing = this.IsWinFontGDIDrawing,
				IsPreviousCommandDiversion = this.IsPreviousCommandDiversion
			};
		}
		#endregion
	}
}
