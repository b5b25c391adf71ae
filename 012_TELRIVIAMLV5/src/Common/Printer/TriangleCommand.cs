using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの三角形コマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class TriangleCommand
    {
        #region フィールド

        private Boolean m_bExist; // コマンド対応
        private Int32 m_nHeightMin; // 高さ下限(dot)
        private Int32 m_nHeightMax; // 高さ上限(dot)
        private Int32 m_nWidthMin; // 幅下限(dot)
        private Int32 m_nWidthMax; // 幅上限(dot)
        private Int32 m_nThicknessMin; // 線の太さ下限(dot)
        private Int32 m_nThicknessMax; // 線の太さ上限(dot)

        #endregion

        #region 生成

        public TriangleCommand()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before stream fields are set, so limits missing from the stream stay at their
        /// defaults.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // With Exist false and every limit 0, a definition that omits this command never
            // passes InBounds.
            m_bExist = false;
            m_nHeightMin = 0;
            m_nHeightMax = 0;
            m_nWidthMin = 0;
            m_nWidthMax = 0;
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
        /// 高さ下限(dot)
        /// </summary>
        public Int32 HeightMin { get { return m_nHeightMin; } set { m_nHeightMin = value; } }
        /// <summary>
        /// 高さ上限(dot)
        /// </summary>
        public Int32 HeightMax { get { return m_nHeightMax; } set { m_nHeightMax = value; } }
        /// <summary>
        /// 幅下限(dot)
        /// </summary>
        public Int32 WidthMin { get { return m_nWidthMin; } set { m_nWidthMin = value; } }
        /// <summary>
        /// 幅上限(dot)
        /// </summary>
        public Int32 WidthMax { get { return m_nWidthMax; } set { m_nWidthMax = value; } }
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
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    "コマンド対応", "高さ下限(dot)", "高さ上限(dot)", "幅下限(dot)", "幅上限(dot)", "線の太さ下限(dot)", "線の太さ上限(dot)");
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
                // Columns follow TitleText order; Exist prints as True or False.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    m_bExist, m_nHeightMin, m_nHeightMax, m_nWidthMin, m_nWidthMax, m_nThicknessMin, m_nThicknessMax);
            }
        }

        #endregion

        #region 判定

        /// <summary>
        /// 三角形（高さ・幅・線の太さ）をコマンドで描けるか
        /// </summary>
        public bool InBounds(int nHeight, int nWidth, int nThickness)
        {
            // Every bound is inclusive, all three must hold, and Exist false rejects any size. The
            // argument order is height, width, thickness. Example: height 10 to 500, width 10 to
            // 500, thickness 1 to 10 accept (500, 10, 1) but reject (500, 10, 0) on thickness.
            return m_bExist
                && m_nHeightMin <= nHeight && nHeight <= m_nHeightMax
                && m_nWidthMin <= nWidth && nWidth <= m_nWidthMax
                && m_nThicknessMin <= nThickness && nThickness <= m_nThicknessMax;
        }

        #endregion
    }
}
