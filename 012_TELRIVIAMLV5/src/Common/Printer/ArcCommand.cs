using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの円・円弧コマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class ArcCommand
    {
        #region フィールド

        private Boolean m_bExist; // コマンド対応
        private Int32 m_nRadiusMin; // 半径下限(dot)
        private Int32 m_nRadiusMax; // 半径上限(dot)
        private Int32 m_nThicknessMin; // 線の太さ下限(dot)
        private Int32 m_nThicknessMax; // 線の太さ上限(dot)

        #endregion

        #region 生成

        public ArcCommand()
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
            // By default the command is unsupported and every range is 0..0, so InBounds stays
            // false until Exist is set.
            m_bExist = false;
            m_nRadiusMin = 0;
            m_nRadiusMax = 0;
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
        /// 半径下限(dot)
        /// </summary>
        public Int32 RadiusMin { get { return m_nRadiusMin; } set { m_nRadiusMin = value; } }
        /// <summary>
        /// 半径上限(dot)
        /// </summary>
        public Int32 RadiusMax { get { return m_nRadiusMax; } set { m_nRadiusMax = value; } }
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
                    "コマンド対応", "半径下限(dot)", "半径上限(dot)", "線の太さ下限(dot)", "線の太さ上限(dot)");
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
                // Boolean is written as True or False, and each value is quoted and tab-separated.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    m_bExist, m_nRadiusMin, m_nRadiusMax, m_nThicknessMin, m_nThicknessMax);
            }
        }

        #endregion

        #region 判定

        /// <summary>
        /// 円（高さ・幅・線の太さ）をコマンドで描けるか
        /// </summary>
        public bool InBounds(int nHeight, int nWidth, int nThickness)
        {
            // Height and width are halved with integer division to give radii, so a height of 7 is
            // checked as radius 3. Both radii and the thickness must be in range.
            return m_bExist && InRadius(nHeight / 2) && InRadius(nWidth / 2) && InThickness(nThickness);
        }

        /// <summary>
        /// 角丸（半径・線の太さ）をコマンドで描けるか
        /// </summary>
        public bool InBounds(int nRadius, int nThickness)
        {
            return m_bExist && InRadius(nRadius) && InThickness(nThickness);
        }

        private bool InRadius(int nRadius)
        {
            // Both bounds are inclusive. If the minimum is above the maximum, no radius passes.
            return m_nRadiusMin <= nRadius && nRadius <= m_nRadiusMax;
        }

        private bool InThickness(int nThickness)
        {
            return m_nThicknessMin <= nThickness && nThickness <= m_nThicknessMax;
        }

        #endregion
    }
}
