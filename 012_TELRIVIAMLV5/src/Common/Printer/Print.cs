/*
 * Stores a printer's output options. These are support flags for form overlay, eject cut, sort
 * mark and partial cut, plus limits for cut count, cut position in dots and issue quantity.
 * Initialize clears every field on construction and before formatter deserialization, so any limit
 * that is never set reads as zero. TitleText and ParameterText render the seven values as a
 * tab-separated header row and a matching value row.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの印刷情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Print
    {
        #region フィールド

        private Boolean m_bFormOverlay; //フォームオーバーレイサポート
        private Boolean m_bEjectCut; //排出カットサポート
        private Boolean m_bSortMark; //仕分けマークサポート
        /// <summary>
        /// The count limits are plain Int32 values with no range check here; zero is the default
        /// when nothing is loaded.
        /// </summary>
        private Int32 m_nSpecifiedQtyCut; //指定枚数カット上限
        private Boolean m_bPartialCut; //パーシャルカットサポート
        private Int32 m_nCutPosMax; //カット位置絶対値(dot)
        private Int32 m_nQuantityMax; //発行枚数上限

        #endregion

        #region 生成

        public Print()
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
            m_bFormOverlay = false;
            m_bEjectCut = false;
            m_bSortMark = false;
            m_nSpecifiedQtyCut = 0;
            m_bPartialCut = false;
            m_nCutPosMax = 0;
            m_nQuantityMax = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：フォームオーバーレイサポート
        /// </summary>
        public Boolean FormOverlay { get { return m_bFormOverlay; } set { m_bFormOverlay = value; } }
        /// <summary>
        /// 設定：排出カットサポート
        /// </summary>
        public Boolean EjectCut { get { return m_bEjectCut; } set { m_bEjectCut = value; } }
        /// <summary>
        /// 設定：仕分けマークサポート
        /// </summary>
        public Boolean SortMark { get { return m_bSortMark; } set { m_bSortMark = value; } }
        /// <summary>
        /// 設定：指定枚数カット上限
        /// </summary>
        public Int32 SpecifiedQtyCut { get { return m_nSpecifiedQtyCut; } set { m_nSpecifiedQtyCut = value; } }
        /// <summary>
        /// 設定：パーシャルカットサポート
        /// </summary>
        public Boolean PartialCut { get { return m_bPartialCut; } set { m_bPartialCut = value; } }
        /// <summary>
        /// 設定：カット位置絶対値(dot)
        /// </summary>
        public Int32 CutPosMax { get { return m_nCutPosMax; } set { m_nCutPosMax = value; } }
        /// <summary>
        /// 設定：発行枚数上限
        /// </summary>
        public Int32 QuantityMax { get { return m_nQuantityMax; } set { m_nQuantityMax = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // The column order here must match the argument order in ParameterText, because
                // the two rows are read as aligned columns.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    "フォームオーバーレイサポート", "排出カットサポート", "仕分けマークサポート", "指定枚数カット上限",
                    "パーシャルカットサポート", "カット位置絶対値(dot)", "発行枚数上限");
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
                // The values follow the header's order: three flags, the cut count, a flag, then
                // the cut position and the quantity limit, each quoted and tab-separated.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    m_bFormOverlay, m_bEjectCut, m_bSortMark, m_nSpecifiedQtyCut, m_bPartialCut, m_nCutPosMax, m_nQuantityMax);
            }
        }

        #endregion
    }
}
