using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタが対応するシンボル（シンボル種別）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class SupportSymbols
    {
        #region フィールド

        private EnumSymbolTypes m_eType; // シンボル種別

        #endregion

        #region 生成

        public SupportSymbols()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before stream fields are set, so a type missing from the stream keeps the default
        /// below.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // This is the enum member with value 0, so an entry without a type reads as that
            // member instead of failing.
            m_eType = default(EnumSymbolTypes);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// シンボル種別
        /// </summary>
        public EnumSymbolTypes Type { get { return m_eType; } set { m_eType = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"",
                    "シンボル種別");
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
                // The enum prints by member name; a value with no matching member prints as its
                // number.
                return string.Format("\"{0}\"",
                    m_eType);
            }
        }

        #endregion
    }
}
