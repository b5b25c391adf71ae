/*
 * Holds a single range text for print density in a serializable wrapper. Its constructor and its
 * OnDeserializing hook both reset the text to an empty string through Initialize, and ToString
 * returns that text unchanged.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの印画濃度レンジ情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class DepthRanges
    {
        #region フィールド

        private String m_sRange; //レンジ情報

        #endregion

        #region 生成

        public DepthRanges()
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
            m_sRange = string.Empty;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：レンジ情報
        /// </summary>
        public String Range { get { return m_sRange; } set { m_sRange = value; } }

        #endregion

        #region メソッド

        /// <summary>
        /// テキスト出力
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // This relies on Range being non-null. Initialize supplies an empty string, but a null
            // assigned through the property would make this call throw.
            return Range.ToString();
        }

        #endregion
    }
}
