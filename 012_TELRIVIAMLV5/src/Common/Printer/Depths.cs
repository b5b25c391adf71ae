/*
 * Pairs a print-density value with an optional localized description. Construction and formatter
 * deserialization both run Initialize, which leaves the value empty and the description null until
 * stored data or a caller fills them in. ToString yields only the density text.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの印画濃度情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Depths
    {
        #region フィールド

        private String m_sDepth; //印画濃度
        /// <summary>
        /// Stays null unless it is set, so code that reads Description must allow for a null value.
        /// </summary>
        private LocalizeString m_lsDescription; //説明

        #endregion

        #region 生成

        public Depths()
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
            m_sDepth = string.Empty;
            m_lsDescription = null;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：印画濃度
        /// </summary>
        public String Depth { get { return m_sDepth; } set { m_sDepth = value; } }
        /// <summary>
        /// 設定：説明
        /// </summary>
        public LocalizeString Description { get { return m_lsDescription; } set { m_lsDescription = value; } }

        #endregion

        #region メソッド

        /// <summary>
        /// テキスト出力
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Returns the density text only, not the description. Depth must be non-null, or this
            // call throws.
            return Depth.ToString();
        }

        #endregion
    }
}
