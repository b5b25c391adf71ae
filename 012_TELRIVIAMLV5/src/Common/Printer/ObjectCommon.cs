/*
 * Wraps a single capability flag for two-colour printing support in the same serializable pattern
 * as the other printer definitions. Initialize clears it on construction and before formatter
 * deserialization, and TitleText and ParameterText give a single quoted header and value for
 * export.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのオブジェクト共通の機能定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class ObjectCommon
    {
        #region フィールド

        private Boolean m_bTwoColor; //2色印字サポート

        #endregion

        #region 生成

        public ObjectCommon()
        {
            Initialize();
        }

        #endregion

        #region デシリアライズにおける初期化処理

        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            m_bTwoColor = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：2色印字サポート
        /// </summary>
        public Boolean TwoColor { get { return m_bTwoColor; } set { m_bTwoColor = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // There is only one column, so no tab separator is needed, and the label and the
                // value line up one to one.
                return string.Format("\"{0}\"", "2色印字サポート");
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
                // The flag prints as True or False inside double quotes, which matches the quoting
                // used by the multi-column classes.
                return string.Format("\"{0}\"", m_bTwoColor);
            }
        }

        #endregion
    }
}
