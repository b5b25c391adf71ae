using System.Text;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 基本情報
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterListSchema")]
    public class BasicInfo
    {
        #region メンバ変数

        /// <summary>
        /// モデル名
        /// </summary>
        private string m_sModel;

        /// <summary>
        /// プリンタ名
        /// </summary>
        private LocalizeString m_lsName;

        /// <summary>
        /// 解説
        /// </summary>
        private LocalizeString m_lsDescription;

        /// <summary>
        /// 国コード
        /// </summary>
        private string m_sCountry;

        /// <summary>
        /// コードページ
        /// </summary>
        private string m_sCodepage;

        /// <summary>
        /// 有効/無効
        /// </summary>
        private bool m_bEnable;

        /// <summary>
        /// エンコーディング
        /// </summary>
        [System.NonSerialized]
        private Encoding m_oEncoding;

        /// <summary>
        /// サポート終了
        /// </summary>
        private bool m_bEndOfSupport;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BasicInfo()
        {
            // New instances use the system default encoding until a code page is set.
            this.Initialize();
        }

        /// <summary>
        /// 逆シリアル化された際に呼び出されるメソッド
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Resets to defaults before binary deserialization fills the fields.
            this.Initialize();
        }

        /// <summary>
        /// 逆シリアル化した後に呼び出されるメソッド
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Binary deserialization sets the field without the Codepage setter, so the encoding
            // is rebuilt here from the stored code page, if one was stored.
            if (!string.IsNullOrEmpty(m_sCodepage))
            {
                this.SetEncoding();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            m_sModel = string.Empty;
            m_lsName = null;
            m_lsDescription = null;
            m_sCountry = string.Empty;
            m_sCodepage = string.Empty;
            m_bEnable = false;
            // The default stays only while no code page has been given.
            m_oEncoding = System.Text.Encoding.Default;
            m_bEndOfSupport = false;
        }

        #region メンバ プロパティ

        /// <summary>
        /// モデル名
        /// </summary>
        public string Model
        {
            get { return m_sModel; }
            set { m_sModel = value; }
        }

        /// <summary>
        /// プリンタ名
        /// </summary>
        public LocalizeString Name
        {
            get { return m_lsName; }
            set { m_lsName = value; }
        }

        /// <summary>
        /// 解説
        /// </summary>
        public LocalizeString Description
        {
            get { return m_lsDescription; }
            set { m_lsDescription = value; }
        }

        /// <summary>
        /// 国コード
        /// </summary>
        [XmlElement(DataType = "language")]
        public string Country
        {
            get { return m_sCountry; }
            set { m_sCountry = value; }
        }

        /// <summary>
        /// コードページ
        /// </summary>
        public string Codepage
        {
            get { return m_sCodepage; }
            set
            {
                m_sCodepage = value;
                // Each assignment rebuilds the encoding, so an unknown or empty name throws here.
                this.SetEncoding();
            }
        }

        /// <summary>
        /// 有効/無効
        /// </summary>
        public bool Enable
        {
            get { return m_bEnable; }
            set { m_bEnable = value; }
        }

        /// <summary>
        /// プリンタ向け文字列コードエンコーディング
        /// </summary>
        [XmlIgnore]
        public System.Text.Encoding PrinterEncoding
        {
            get
            {
                return m_oEncoding;
            }
        }

        /// <summary>
        /// サポート終了
        /// </summary>
        public bool EndOfSupport
        {
            get { return m_bEndOfSupport; }
            set { m_bEndOfSupport = value; }
        }
        #endregion

        /// <summary>
        /// プリンタ向けのバイト配列を取得する
        /// </summary>
        /// <param name="s">変換する文字列</param>
        /// <returns>バイト配列</returns>
        public byte[] GetBytes(string s)
        {
            // Text is encoded with the printer's code page, so characters it cannot hold follow
            // that encoding's fallback.
            return m_oEncoding.GetBytes( s );
        }

        /// <summary>
        /// プリンタ向け文字列コードエンコーディングを作成する
        /// </summary>
        private void SetEncoding()
        {
            // GetEncoding takes a name, so Codepage must be a valid encoding name or
            // ArgumentException is thrown.
            m_oEncoding = System.Text.Encoding.GetEncoding(m_sCodepage);
        }
    }
}
