using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの白黒反転コマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class ReverseCommand
    {
        #region フィールド

        private Boolean m_bExist; // コマンド対応
        private Int32 m_nHorizontalMin; // 反転領域の幅下限(dot)
        private Int32 m_nHorizontalMax; // 反転領域の幅上限(dot)
        private Int32 m_nVerticalMin; // 反転領域の高さ下限(dot)
        private Int32 m_nVerticalMax; // 反転領域の高さ上限(dot)

        #endregion

        #region 生成

        public ReverseCommand()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before stream fields are set, so any limit missing from the stream stays at its
        /// default.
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
            m_nHorizontalMin = 0;
            m_nHorizontalMax = 0;
            m_nVerticalMin = 0;
            m_nVerticalMax = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コマンド対応
        /// </summary>
        public Boolean Exist { get { return m_bExist; } set { m_bExist = value; } }
        /// <summary>
        /// 反転領域の幅下限(dot)
        /// </summary>
        public Int32 HorizontalMin { get { return m_nHorizontalMin; } set { m_nHorizontalMin = value; } }
        /// <summary>
        /// 反転領域の幅上限(dot)
        /// </summary>
        public Int32 HorizontalMax { get { return m_nHorizontalMax; } set { m_nHorizontalMax = value; } }
        /// <summary>
        /// 反転領域の高さ下限(dot)
        /// </summary>
        public Int32 VerticalMin { get { return m_nVerticalMin; } set { m_nVerticalMin = value; } }
        /// <summary>
        /// 反転領域の高さ上限(dot)
        /// </summary>
        public Int32 VerticalMax { get { return m_nVerticalMax; } set { m_nVerticalMax = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    "コマンド対応", "反転領域の幅下限(dot)", "反転領域の幅上限(dot)", "反転領域の高さ下限(dot)", "反転領域の高さ上限(dot)");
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
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    m_bExist, m_nHorizontalMin, m_nHorizontalMax, m_nVerticalMin, m_nVerticalMax);
            }
        }

        #endregion

        #region 判定

        /// <summary>
        /// 反転領域（高さ・幅）をコマンドで指定できるか
        /// </summary>
        public bool InBounds(int nHeight, int nWidth)
        {
            // All bounds are inclusive and Exist is tested first. Height is checked against the
            // Vertical limits and width against the Horizontal ones, even though height comes
            // first in the arguments. Example: HorizontalMin 8 and HorizontalMax 800 accept width
            // 800 but reject 801.
            return m_bExist
                && m_nHorizontalMin <= nWidth && nWidth <= m_nHorizontalMax
                && m_nVerticalMin <= nHeight && nHeight <= m_nVerticalMax;
        }

        #endregion
    }
}
