using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの罫線・枠線コマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class LineCommand
    {
        #region フィールド

        private Boolean m_bExist; // コマンド対応
        private Int32 m_nLengthMin; // 線の長さ下限(dot)
        private Int32 m_nLengthMax; // 線の長さ上限(dot)
        private Int32 m_nThicknessMin; // 線の太さ下限(dot)
        private Int32 m_nThicknessMax; // 線の太さ上限(dot)

        #endregion

        #region 生成

        public LineCommand()
        {
            Initialize();
        }

        /// <summary>
        /// The fields are reset before the stream values are read, so any field absent from the
        /// stream keeps the defaults below.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // The range defaults of 0..0 together with Exist false make every check below return
            // false.
            m_bExist = false;
            m_nLengthMin = 0;
            m_nLengthMax = 0;
            m_nThicknessMin = 0;
            m_nThicknessMax = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コマンド対応
        /// </summary>
        public Boolean Exist { get { return m_bExist; } set { m_bExist = value; } }
        /// <summary>
        /// 線の長さ下限(dot)
        /// </summary>
        public Int32 LengthMin { get { return m_nLengthMin; } set { m_nLengthMin = value; } }
        /// <summary>
        /// 線の長さ上限(dot)
        /// </summary>
        public Int32 LengthMax { get { return m_nLengthMax; } set { m_nLengthMax = value; } }
        /// <summary>
        /// 線の太さ下限(dot)
        /// </summary>
        public Int32 ThicknessMin { get { return m_nThicknessMin; } set { m_nThicknessMin = value; } }
        /// <summary>
        /// 線の太さ上限(dot)
        /// </summary>
        public Int32 ThicknessMax { get { return m_nThicknessMax; } set { m_nThicknessMax = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // The five columns must match ParameterText in order, so change both together.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    "コマンド対応", "線の長さ下限(dot)", "線の長さ上限(dot)", "線の太さ下限(dot)", "線の太さ上限(dot)");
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
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    m_bExist, m_nLengthMin, m_nLengthMax, m_nThicknessMin, m_nThicknessMax);
            }
        }

        #endregion

        #region 判定

        /// <summary>
        /// 横線をコマンドで描けるか
        /// </summary>
        public bool InHorizontal(int nLength, int nThickness)
        {
            // Horizontal and vertical lines are checked against the same length and thickness
            // limits.
            return m_bExist && InLength(nLength) && InThickness(nThickness);
        }

        /// <summary>
        /// 縦線をコマンドで描けるか
        /// </summary>
        public bool InVertical(int nLength, int nThickness)
        {
            return m_bExist && InLength(nLength) && InThickness(nThickness);
        }

        /// <summary>
        /// 枠（高さ・縦線の太さ・幅・横線の太さ）をコマンドで描けるか
        /// </summary>
        public bool InRectangle(int nHeight, int nThicknessV, int nWidth, int nThicknessH)
        {
            // Both sides must pass one length range. With LengthMax 400, a frame 100 high and 500
            // wide fails even though the height fits.
            return m_bExist && InLength(nHeight) && InLength(nWidth) && InThickness(nThicknessV) && InThickness(nThicknessH);
        }

        private bool InLength(int nLength)
        {
            // Both bounds are inclusive. If the minimum is above the maximum, no length passes.
            return m_nLengthMin <= nLength && nLength <= m_nLengthMax;
        }

        private bool InThickness(int nThickness)
        {
            return m_nThicknessMin <= nThickness && nThickness <= m_nThicknessMax;
        }

        #endregion
    }
}
