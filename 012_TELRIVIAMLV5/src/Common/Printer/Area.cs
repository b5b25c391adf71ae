/*
 * Holds one printer's printable-area limits in dots and turns them into maximum sizes for layout.
 * The eleven values are plain fields set through properties. The parameterless constructor and the
 * OnDeserializing hook both reset them through Initialize, so an instance read by XmlSerializer or
 * by a formatter starts from zeros before the stored values are applied. CanExpand is derived from
 * the two expand fields and drives both size methods, which return the expanded area only when the
 * caller asks for it and the printer has one. TitleText and ParameterText render a header row and
 * a value row whose columns are in the same order.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// テンプレートの領域の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Area
    {
        #region フィールド

        /// <summary>
        /// Height, width and the three invalid margins are independent inputs; GetSheetSizeMax adds
        /// only the right and left margins to a width.
        /// </summary>
        private Int32 m_nHeight; //印字領域（縦）（単位：dot）
        private Int32 m_nWidth; //印字領域（横）（単位：dot）
        private Int32 m_nInvalidHeight; //無効領域（縦）（単位：dot）
        private Int32 m_nInvalidRight; //無効領域（右）（単位：dot）
        private Int32 m_nInvalidLeft; //無効領域（左）（単位：dot）
        /// <summary>
        /// CanExpand is true only when both expand values are above zero; a zero or negative value
        /// in either one disables the expanded size.
        /// </summary>
        private Int32 m_nExpandHeight; //拡張領域（縦）（単位：dot）
        private Int32 m_nExpandWidth; //拡張領域（横）（単位：dot）
        /// <summary>
        /// The variable-length settings below are stored and exported, but no method in this class
        /// reads them.
        /// </summary>
        private Boolean m_bVariableLabel; //可変長ラベルサポート
        private Int32 m_nVariableNonSeparateMinHeight; //可変長（ノンセパラベル）縦下限サイズ（単位：dot）
        private Int32 m_nVariableJournalMinHeight; //可変長（ジャーナル紙）縦下限サイズ（単位：dot）
        private Int32 m_nVariableInvalidHeight; //可変長の無効領域（縦）（単位：dot）

        #endregion

        #region 生成

        public Area()
        {
            Initialize();
        }

        #endregion

        #region デシリアライズにおける初期化処理

        /// <summary>
        /// Formatter-based deserialization skips the constructor, so this hook gives the fields the
        /// same starting values a new instance has before stored data overwrites them.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            m_nHeight = 0;
            m_nWidth = 0;
            m_nInvalidHeight = 0;
            m_nInvalidRight = 0;
            m_nInvalidLeft = 0;
            m_nExpandHeight = 0;
            m_nExpandWidth = 0;
            m_bVariableLabel = false;
            m_nVariableNonSeparateMinHeight = 0;
            m_nVariableJournalMinHeight = 0;
            m_nVariableInvalidHeight = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：印字領域（縦）（単位：dot）
        /// </summary>
        public Int32 Height { get { return m_nHeight; } set { m_nHeight = value; } }
        /// <summary>
        /// 設定：印字領域（横）（単位：dot）
        /// </summary>
        public Int32 Width { get { return m_nWidth; } set { m_nWidth = value; } }
        /// <summary>
        /// 設定：無効領域（縦）（単位：dot）
        /// </summary>
        public Int32 InvalidHeight { get { return m_nInvalidHeight; } set { m_nInvalidHeight = value; } }
        /// <summary>
        /// 設定：無効領域（右）（単位：dot）
        /// </summary>
        public Int32 InvalidRight { get { return m_nInvalidRight; } set { m_nInvalidRight = value; } }
        /// <summary>
        /// 設定：無効領域（左）（単位：dot）
        /// </summary>
        public Int32 InvalidLeft { get { return m_nInvalidLeft; } set { m_nInvalidLeft = value; } }
        /// <summary>
        /// 設定：拡張領域（縦）（単位：dot）
        /// </summary>
        public Int32 ExpandHeight { get { return m_nExpandHeight; } set { m_nExpandHeight = value; } }
        /// <summary>
        /// 設定：拡張領域（横）（単位：dot）
        /// </summary>
        public Int32 ExpandWidth { get { return m_nExpandWidth; } set { m_nExpandWidth = value; } }
        /// <summary>
        /// プロパティ：拡張可能オブジェクト保持可否（参照専用）<br />
        /// </summary>
        [XmlIgnore]
        public Boolean CanExpand { get { return (0 < m_nExpandHeight) && (0 < m_nExpandWidth); } }
        /// <summary>
        /// 設定：可変長ラベルサポート
        /// </summary>
        public Boolean VariableLabel { get { return m_bVariableLabel; } set { m_bVariableLabel = value; } }
        /// <summary>
        /// 設定：可変長（ノンセパラベル）縦下限サイズ（単位：dot）
        /// </summary>
        public Int32 VariableNonSeparateMinHeight { get { return m_nVariableNonSeparateMinHeight; } set { m_nVariableNonSeparateMinHeight = value; } }
        /// <summary>
        /// 設定：可変長（ジャーナル紙）縦下限サイズ（単位：dot）
        /// </summary>
        public Int32 VariableJournalMinHeight { get { return m_nVariableJournalMinHeight; } set { m_nVariableJournalMinHeight = value; } }
        /// <summary>
        /// 設定：可変長の無効領域（縦）（単位：dot）
        /// </summary>
        public Int32 VariableInvalidHeight { get { return m_nVariableInvalidHeight; } set { m_nVariableInvalidHeight = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // Builds the header row from eleven quoted labels joined by tabs, in the same
                // order that ParameterText writes its values, so the two lines read as aligned
                // columns.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"",
                    "印字領域(縦)(dot)", "印字領域(横)(dot)", "無効領域(縦)(dot)", "無効領域(右)(dot)", "無効領域(左)(dot)",
                    "拡張領域(縦)(dot)", "拡張領域(横)(dot)", "可変長ラベルサポート", "可変長(ノンセパラベル)縦下限サイズ(dot)",
                    "可変長(ジャーナル紙)縦下限サイズ(dot)", "可変長 無効領域(縦)(dot)");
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
                // Each value is wrapped in double quotes and separated by a tab; booleans appear
                // as True or False, and numbers use the current culture's formatting.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"",
                    m_nHeight, m_nWidth, m_nInvalidHeight, m_nInvalidRight, m_nInvalidLeft, m_nExpandHeight, m_nExpandWidth,
                    m_bVariableLabel, m_nVariableNonSeparateMinHeight, m_nVariableJournalMinHeight, m_nVariableInvalidHeight);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 最大サイズを取得
        /// </summary>
        /// <param name="bExpand"></param>
        /// <returns></returns>
        public IntSize GetAreaSizeMax(bool bExpand)
        {
            // Example: ExpandWidth 1000 and ExpandHeight 1200 with bExpand true give 1000 x 1200.
            // If ExpandHeight is 0, CanExpand is false and the normal Width x Height is returned
            // instead, even though expansion was requested.
            if (bExpand && CanExpand)
            {
                return new IntSize(m_nExpandWidth, m_nExpandHeight);
            }
            return new IntSize(m_nWidth, m_nHeight);
        }

        /// <summary>
        /// 最大出力シートサイズを取得
        /// </summary>
        /// <param name="bExpand"></param>
        /// <returns></returns>
        public IntSize GetSheetSizeMax(bool bExpand)
        {
            if (bExpand && CanExpand)
            {
                // The sheet width adds both side invalid margins to the printable width, while the
                // height stays as it is. Example: ExpandWidth 1000, InvalidRight 16 and
                // InvalidLeft 24 give a width of 1040.
                return new IntSize(m_nExpandWidth + m_nInvalidRight + m_nInvalidLeft, m_nExpandHeight);
            }
            // The same rule applies to the normal area: Width 800 with margins of 16 and 24 gives
            // 840. InvalidHeight is not added to the height.
            return new IntSize(m_nWidth + m_nInvalidRight + m_nInvalidLeft, m_nHeight);
        }

        #endregion
    }
}
