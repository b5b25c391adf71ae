using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタ内蔵フォントの寸法と修飾の範囲
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelvendor.example/MLV5/FontListSchema")]
    public class PrinterFont
    {
        #region フィールド

        private Int32 m_nWidth; // 文字幅(dot)
        private Int32 m_nHeight; // 文字高さ(dot)
        private Int32 m_nSmoothingZoomMin; // スムージング可能な拡大率下限(0:不可)
        private Int32 m_nBoldZoomMax; // 強調印字可能な拡大率上限(0:不可)
        private String m_sDescriptionCommand; // 解説印字コマンド

        #endregion

        #region 生成

        public PrinterFont()
        {
            Initialize();
        }

        /// <summary>
        /// Formatter deserialization skips the constructor, so defaults are set first and a field
        /// missing from the stream keeps 0 or an empty command.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            m_nWidth = 0;
            m_nHeight = 0;
            // Both zoom limits start at 0, which their comments define as not possible, so an
            // entry that omits them allows neither smoothing nor bold.
            m_nSmoothingZoomMin = 0;
            m_nBoldZoomMax = 0;
            m_sDescriptionCommand = string.Empty;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 文字幅(dot)
        /// </summary>
        public Int32 Width { get { return m_nWidth; } set { m_nWidth = value; } }
        /// <summary>
        /// 文字高さ(dot)
        /// </summary>
        public Int32 Height { get { return m_nHeight; } set { m_nHeight = value; } }
        /// <summary>
        /// スムージング可能な拡大率下限(0:不可)
        /// </summary>
        public Int32 SmoothingZoomMin { get { return m_nSmoothingZoomMin; } set { m_nSmoothingZoomMin = value; } }
        /// <summary>
        /// 強調印字可能な拡大率上限(0:不可)
        /// </summary>
        public Int32 BoldZoomMax { get { return m_nBoldZoomMax; } set { m_nBoldZoomMax = value; } }
        /// <summary>
        /// 解説印字コマンド
        /// </summary>
        public String DescriptionCommand { get { return m_sDescriptionCommand; } set { m_sDescriptionCommand = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    "文字幅(dot)", "文字高さ(dot)", "スムージング可能な拡大率下限(0:不可)", "強調印字可能な拡大率上限(0:不可)", "解説印字コマンド");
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
                // Columns follow TitleText order. Example: a 16 by 24 dot font without smoothing
                // or bold gives "16"<tab>"24"<tab>"0"<tab>"0"<tab>"".
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                    m_nWidth, m_nHeight, m_nSmoothingZoomMin, m_nBoldZoomMax, m_sDescriptionCommand);
            }
        }

        #endregion
    }
}
