/*
 * Records a printer's font-command limits: maximum character pitch and line pitch in dots, a
 * maximum zoom factor, and four support flags. Initialize runs on construction and before
 * formatter deserialization, setting every field to zero or false except the zoom limit. The
 * values are plain settings read through properties. TitleText and ParameterText render them as a
 * seven-column, tab-separated header row and value row.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのフォントコマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class FontCommand
    {
        #region フィールド

        /// <summary>
        /// A zero pitch limit is the starting value and stays in place unless a loaded definition
        /// sets another one.
        /// </summary>
        private Int32 m_nPitchMax; //文字間ピッチ上限(dot)
        private Int32 m_nLinePitchMax; //行間ピッチ上限(dot)
        /// <summary>
        /// Stored as a whole multiplier, so a fractional zoom limit cannot be represented.
        /// </summary>
        private Int32 m_nZoomMax; //拡大率上限(倍)
        private Boolean m_bSmoothing; //スムージングサポート
        private Boolean m_bBold; //強調印字サポート
        private Boolean m_bProportional; //プロポーショナルサポート
        private Boolean m_bJisToShiftJis; //JIS→シフトJIS変換対象プリンタ

        #endregion

        #region 生成

        public FontCommand()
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
            m_nPitchMax = 0;
            m_nLinePitchMax = 0;
            // Zoom starts at 1 rather than 0, so an instance that never receives a value reports a
            // 1x limit instead of a zero multiplier.
            m_nZoomMax = 1;
            m_bSmoothing = false;
            m_bBold = false;
            m_bProportional = false;
            m_bJisToShiftJis = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：文字間ピッチ上限(dot)
        /// </summary>
        public Int32 PitchMax { get { return m_nPitchMax; } set { m_nPitchMax = value; } }
        /// <summary>
        /// 設定：行間ピッチ上限(dot)
        /// </summary>
        public Int32 LinePitchMax { get { return m_nLinePitchMax; } set { m_nLinePitchMax = value; } }
        /// <summary>
        /// 設定：拡大率上限(倍)
        /// </summary>
        public Int32 ZoomMax { get { return m_nZoomMax; } set { m_nZoomMax = value; } }
        /// <summary>
        /// 設定：スムージングサポート
        /// </summary>
        public Boolean Smoothing { get { return m_bSmoothing; } set { m_bSmoothing = value; } }
        /// <summary>
        /// 設定：強調印字サポート
        /// </summary>
        public Boolean Bold { get { return m_bBold; } set { m_bBold = value; } }
        /// <summary>
        /// 設定：プロポーショナルサポート
        /// </summary>
        public Boolean Proportional { get { return m_bProportional; } set { m_bProportional = value; } }
        /// <summary>
        /// 設定：JIS→シフトJIS変換対象プリンタ
        /// </summary>
        public Boolean JisToShiftJis { get { return m_bJisToShiftJis; } set { m_bJisToShiftJis = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // The header labels follow the same order as the values in ParameterText:
                // character pitch, line pitch and zoom, then the four flags.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    "文字間ピッチ上限(dot)", "行間ピッチ上限(dot)", "拡大率上限(倍)", "スムージングサポート",
                    "強調印字サポート", "プロポーショナルサポート", "JIS→シフトJIS変換対象プリンタ");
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
                // Each value is quoted and tab-separated; booleans print as True or False, and
                // integers print in plain form.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    m_nPitchMax, m_nLinePitchMax, m_nZoomMax, m_bSmoothing,
                    m_bBold, m_bProportional, m_bJisToShiftJis);
            }
        }

        #endregion
    }
}
