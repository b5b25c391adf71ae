/*
 * Stores one inclusive character range of the third table, the one Symbol consults for Code128
 * subtype C, as two hexBinary XML elements. Range checks compare only the first byte of each
 * array, and ParameterText prints those bytes as lowercase hex for the filter parameter table.
 * Both arrays start null and stay null when the XML omits them.
 */
#region Using Directives
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion // Using Directives

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// シンボルコード情報クラス
    /// </summary>
    [Serializable]
    [XmlType( Namespace = "http://www.printvendor.example/MLV5/SymbolListSchema" )]
    public class SymbolCode3
    {
        #region Private Members
        /// <summary>
        /// Only index 0 is read, both in Symbol.InCharRange3 and in ParameterText.
        /// </summary>
        private byte[] m_arrayCodeMin;
        private byte[] m_arrayCodeMax;
        #endregion // Private Members

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SymbolCode3()
        {
            this.Initialize();
        }

        /// <summary>
        /// デシリアライズ時に呼ばれる初期化メソッド
        /// </summary>
        /// <param name="context">Serialize context.</param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        protected void Initialize()
        {
            this.m_arrayCodeMin = null;
            this.m_arrayCodeMax = null;
        }
        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// 文字最小情報への参照／設定
        /// </summary>
        [XmlElement("CodeMin", DataType = "hexBinary")]
        public byte[] CodeMin
        {
            get
            {
                return this.m_arrayCodeMin;
            }
            set
            {
                this.m_arrayCodeMin = value;
            }
        }

        /// <summary>
        /// 文字最大情報への参照／設定
        /// </summary>
        [XmlElement("CodeMax", DataType = "hexBinary")]
        public byte[] CodeMax
        {
            get
            {
                return this.m_arrayCodeMax;
            }
            set
            {
                this.m_arrayCodeMax = value;
            }
        }
        #endregion // Public Properties

        #region Filter Parameter Table Properties
        /// <summary>
        /// フィルタ設定テーブル作成用の選択機能情報への参照
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                // Either array being empty yields an empty string; a null array throws, so both
                // CodeMin and CodeMax must be present.
                if (this.m_arrayCodeMin.Length == 0 ||
                    this.m_arrayCodeMax.Length == 0)
                {
                    return string.Empty;
                }
                // A single-value range prints as one hex byte, e.g. 30; a wider range prints as
                // min_max, e.g. 30_39, each as two lowercase digits.
                if (this.m_arrayCodeMin[0] == this.m_arrayCodeMax[0])
                {   // 最小コードと最大コードが同じ場合
                    return string.Format("{0,0:x2}"
                        , this.m_arrayCodeMin[0]);
                }
                // else
                return string.Format("{0,0:x2}_{1,0:x2}"
                    , this.m_arrayCodeMin[0]
                    , this.m_arrayCodeMax[0]);
            }
        }
        #endregion // Filter Parameter Table Properties
    }
}
