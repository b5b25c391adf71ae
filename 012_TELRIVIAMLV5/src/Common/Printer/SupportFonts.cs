using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタが対応するフォント（フォント一覧のモデル名）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class SupportFonts
    {
        #region フィールド

        private String m_sModel; // フォントのモデル名

        #endregion

        #region 生成

        public SupportFonts()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before stream fields are set, so a model missing from the stream reads as an empty
        /// string.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // An entry without a model name reads as an empty string rather than null and prints
            // as "".
            m_sModel = string.Empty;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// フォントのモデル名
        /// </summary>
        public String Model { get { return m_sModel; } set { m_sModel = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"",
                    "フォントのモデル名");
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
                return string.Format("\"{0}\"",
                    m_sModel);
            }
        }

        #endregion
    }
}
