using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 画面表示に使う Windows フォント（プリンタフォントの代替表示）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
    public partial class LogFont
    {
        #region フィールド

        private String m_sFaceName; // フォント名
        private String m_sFaceNameProportional; // プロポーショナル用フォント名
        private Int32 m_nHeight; // 高さ(dot)
        private Int32 m_nWidth; // 幅(dot)

        #endregion

        #region 生成

        public LogFont()
        {
            Initialize();
        }

        /// <summary>
        /// Formatter deserialization does not run the constructor, so this sets the defaults first
        /// and fields absent from the stream keep empty names and 0.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Resets only the four fields of this part; the GDI fields in the other part are not
        /// touched and stay 0 on a new object.
        /// </summary>
        protected void Initialize()
        {
            m_sFaceName = string.Empty;
            m_sFaceNameProportional = string.Empty;
            m_nHeight = 0;
            m_nWidth = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// フォント名
        /// </summary>
        public String FaceName { get { return m_sFaceName; } set { m_sFaceName = value; } }
        /// <summary>
        /// プロポーショナル用フォント名
        /// </summary>
        public String FaceNameProportional { get { return m_sFaceNameProportional; } set { m_sFaceNameProportional = value; } }
        /// <summary>
        /// 高さ(dot)
        /// </summary>
        public Int32 Height { get { return m_nHeight; } set { m_nHeight = value; } }
        /// <summary>
        /// 幅(dot)
        /// </summary>
        public Int32 Width { get { return m_nWidth; } set { m_nWidth = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"",
                    "フォント名", "プロポーショナル用フォント名", "高さ(dot)", "幅(dot)");
            }
        }

        /// <summary>
        /// 【参照のみ】パラメータ行のテキスト
        /// </summary>
        [XmlIgnore]
        public String ParameterText
        {
            get
            {
                // Columns must stay in TitleText order. Example: empty names, Height 24 and Width
                // 12 give ""<tab>""<tab>"24"<tab>"12".
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"",
                    m_sFaceName, m_sFaceNameProportional, m_nHeight, m_nWidth);
            }
        }

        #endregion
    }
}
