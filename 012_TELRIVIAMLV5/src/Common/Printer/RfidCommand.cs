using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのRFIDコマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class RfidCommand
    {
        #region フィールド

        private Boolean m_bExist; // コマンド対応
        private Boolean m_bUHFSupport; // UHF帯サポート

        #endregion

        #region 生成

        public RfidCommand()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before stream fields are set, so flags missing from the stream read as false.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // Nothing here ties UHFSupport to Exist, so reading UHFSupport alone does not tell
            // whether the command exists.
            m_bExist = false;
            m_bUHFSupport = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コマンド対応
        /// </summary>
        public Boolean Exist { get { return m_bExist; } set { m_bExist = value; } }
        /// <summary>
        /// UHF帯サポート
        /// </summary>
        public Boolean UHFSupport { get { return m_bUHFSupport; } set { m_bUHFSupport = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"\t\"{1}\"",
                    "コマンド対応", "UHF帯サポート");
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
                // Columns follow TitleText order; both flags print as True or False.
                return string.Format("\"{0}\"\t\"{1}\"",
                    m_bExist, m_bUHFSupport);
            }
        }

        #endregion
    }
}
