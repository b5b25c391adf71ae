using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの2色印字（赤領域）コマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class RedAreaCommand
    {
        #region フィールド

        private Boolean m_bExist; // コマンド対応

        #endregion

        #region 生成

        public RedAreaCommand()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before stream fields are set because formatter deserialization skips the
        /// constructor, so a missing Exist reads as false.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            m_bExist = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コマンド対応
        /// </summary>
        public Boolean Exist { get { return m_bExist; } set { m_bExist = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"",
                    "コマンド対応");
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
                // A Boolean formats as True or False, so the row is always "True" or "False".
                return string.Format("\"{0}\"",
                    m_bExist);
            }
        }

        #endregion
    }
}
