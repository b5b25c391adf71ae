using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Globalization;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// カルチャ情報を格納するクラスの定義です。
	/// </summary>
	[Serializable]
	public class MLCultureInfo : MLDataBase {
		/// <summary>
		/// カルチャ名（ja-JP など）
		/// </summary>
		private string m_sCultureName;

		/// <summary>
		/// 言語コード 3byte パディング含む（jpn など）
		/// </summary>
		private string m_sLanguageName;

		/// <summary>
		/// コードページ名（shift_JIS など）
		/// </summary>
		private string m_sCodePageName;

		#region === プロパティ ===

		/// <summary>
		/// カルチャ名（ja-JP など）
		/// </summary>
		public string CultureName {
			get { return m_sCultureName; }
			set { m_sCultureName = value; }
		}

		/// <summary>
		/// 言語コード 3byte パディング含む（jpn など）
		/// </summary>
		public string LanguageName {
			get { return m_sLanguageName; }
			set { m_sLanguageName = value; }
		}

		/// <summary>
		/// コードページ名（shift_JIS など）
		/// </summary>
		public string CodePageName {
			get { return m_sCodePageName; }
			set { m_sCodePageName = value; }
		}

		/// <summary>
		/// カルチャ名を解析して CultureInfo クラスで取得します
		/// </summary>
		[XmlIgnore]
		public CultureInfo Culture {
			// A new CultureInfo is built on every read. If CultureName is not a culture name the
			// runtime knows, the getter throws instead of returning null.
			get { return new CultureInfo(this.CultureName); }
		}

		/// <summary>
		/// 言語コードを解析して CultureInfo クラスで取得します
		/// </summary>
		[XmlIgnore]
		public CultureInfo UICulture {
			// Built from LanguageName rather than CultureName, so the UI culture can differ from
			// the formatting culture. An unknown code throws here too.
			get { return new CultureInfo(this.LanguageName); }
		}
		#endregion

		/// <summary>
		/// デフォルトのコンストラクタ
		/// </summary>
		public MLCultureInfo() {
			Initialize();
		}

		/// <summary>
		/// データのクローンを作成します。
		/// </summary>
		/// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
		public override object Clone() {
			// Strings are immutable, so copying the references is enough to give an independent
			// copy.
			return new MLCultureInfo {
				CultureName = this.CultureName,
				LanguageName = this.LanguageName,
				CodePageName = this.CodePageName
			};
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		protected void Initialize() {
			this.m_sCultureName = String.Empty;
			this.m_sLanguageName = String.Empty;
			this.m_sCodePageName = String.Empty;
		}

		/// <summary>
		/// インスタンスのデシリアライズ前に実行されます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		[OnDeserializing]
		protected void OnDeserializing(StreamingContext context) {
			// The serializer does not run the constructor, so fields are reset here before stored
			// values are applied. Fields missing from the stream keep these empty defaults.
			Initialize();
		}
		/// <summary>
		/// ファイルへのパラメータ出力
		/// </summary>
		/// <param name="stream">出力するStreamクラス</param>
		public void OutputParam(StreamWriter stream) {
			// Each line is a quoted key, a tab and a quoted value. Values are not escaped, so a
			// quote inside a value breaks the pairing.
			stream.WriteLine("\"カルチャ名\"\t\"{0}\"", CultureName);
			stream.WriteLine("\"言語コード\"\t\"{0}\"", LanguageName);
			stream.WriteLine("\"コードページ名\"\t\"{0}\"", CodePageName);
		}
	}
}
