/*
 * Defines one media template for a printer. It holds an id and a localized name, the sensor type,
 * paper size in millimetres, the gap, cut, hatching and perforation positions in dots, and RFID
 * settings. Initialize resets every field on construction and before formatter deserialization,
 * using GapLabel and None as the enum defaults. After formatter deserialization, the sensor type
 * is passed to EnumValidation.DoValidateDefinedEnumValue. Unlike the other printer definitions,
 * TitleText and ParameterText here join thirteen unquoted values with commas.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのテンプレート設定定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Templates
    {
        #region フィールド

        private Int32 m_nId; //テンプレートID
        private LocalizeString m_lsName; //テンプレート名
        private EnumSensorTypes m_eType; //センサー種類
        /// <summary>
        /// Paper size is in Decimal millimetres, while the gaps and positions below are in Int32
        /// dots. Converting between them needs a printer density, such as Device.MM2Dot(Decimal),
        /// which accepts this type directly.
        /// </summary>
        private Decimal m_nHeight; //用紙サイズ（縦）（単位：mm）
        private Decimal m_nWidth; //用紙サイズ（横）（単位：mm）
        private Int32 m_nGapHeight; //ラベルギャップ（縦）（単位：dot）
        private Int32 m_nGapRight; //ラベルギャップ（右）（単位：dot）
        private Int32 m_nGapLeft; //ラベルギャップ（左）（単位：dot）
        private Int32 m_nCutPos; //カット位置（タグ）（単位：dot）
        private Int32 m_nHatching; //網掛け位置（単位：dot）
        private Int32 m_nPerforating; //ミシン目位置（単位：dot）
        private Boolean m_bAddRFIDObj; //RFIDオブジェクト追加
        private EnumRFIDICChipTypes m_eRFIDICChip; //RFIDオブジェクトICチップ種類

        #endregion

        #region 生成

        public Templates()
        {
            Initialize();
        }

        #endregion

        #region デシリアライズにおける初期化・確認処理

        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Runs after the fields are restored, so the check sees the stored sensor type rather than
        /// the GapLabel default.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            EnumValidation.DoValidateDefinedEnumValue(m_eType);
        }

        protected void Initialize()
        {
            m_nId = 0;
            // The name starts as null, so ParameterText prints an empty second column and ToString
            // returns an empty text until a name is set.
            m_lsName = null;
            m_eType = EnumSensorTypes.GapLabel;
            m_nHeight = 0;
            m_nWidth = 0;
            m_nGapHeight = 0;
            m_nGapRight = 0;
            m_nGapLeft = 0;
            m_nCutPos = 0;
            m_nHatching = 0;
            m_nPerforating = 0;
            m_bAddRFIDObj = false;
            m_eRFIDICChip = EnumRFIDICChipTypes.None;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：テンプレートID
        /// </summary>
        public Int32 Id { get { return m_nId; } set { m_nId = value; } }
        /// <summary>
        /// 設定：テンプレート名
        /// </summary>
        public LocalizeString Name { get { return m_lsName; } set { m_lsName = value; } }
        /// <summary>
        /// 設定：センサー種類
        /// </summary>
        public EnumSensorTypes Type { get { return m_eType; } set { m_eType = value; } }
        /// <summary>
        /// 設定：用紙サイズ（縦）（単位：mm）
        /// </summary>
        public Decimal Height { get { return m_nHeight; } set { m_nHeight = value; } }
        /// <summary>
        /// 設定：用紙サイズ（横）（単位：mm）
        /// </summary>
        public Decimal Width { get { return m_nWidth; } set { m_nWidth = value; } }
        /// <summary>
        /// 設定：ラベルギャップ（縦）（単位：dot）
        /// </summary>
        public Int32 GapHeight { get { return m_nGapHeight; } set { m_nGapHeight = value; } }
        /// <summary>
        /// 設定：ラベルギャップ（右）（単位：dot）
        /// </summary>
        public Int32 GapRight { get { return m_nGapRight; } set { m_nGapRight = value; } }
        /// <summary>
        /// 設定：ラベルギャップ（左）（単位：dot）
        /// </summary>
        public Int32 GapLeft { get { return m_nGapLeft; } set { m_nGapLeft = value; } }
        /// <summary>
        /// 設定：カット位置（タグ）（単位：dot）
        /// </summary>
        public Int32 CutPos { get { return m_nCutPos; } set { m_nCutPos = value; } }
        /// <summary>
        /// 設定：網掛け位置（単位：dot）
        /// </summary>
        public Int32 Hatching { get { return m_nHatching; } set { m_nHatching = value; } }
        /// <summary>
        /// 設定：ミシン目位置（単位：dot）
        /// </summary>
        public Int32 Perforating { get { return m_nPerforating; } set { m_nPerforating = value; } }
        /// <summary>
        /// 設定：RFIDオブジェクト追加
        /// </summary>
        public Boolean AddRFIDObj { get { return m_bAddRFIDObj; } set { m_bAddRFIDObj = value; } }
        /// <summary>
        /// 設定：RFIDオブジェクトICチップ種類
        /// </summary>
        public EnumRFIDICChipTypes RFIDICChip { get { return m_eRFIDICChip; } set { m_eRFIDICChip = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // Thirteen comma-separated labels without quotes, in the same order as the values
                // that ParameterText writes.
                return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}",
                    "テンプレートID", "テンプレート名", "センサー種類", "用紙サイズ(縦)(mm)", "用紙サイズ(横)(mm)", "ラベルギャップ(縦)(dot)", "ラベルギャップ(右)(dot)",
                "ラベルギャップ(左)(dot)", "カット位置(タグ)(dot)", "網掛け位置(dot)", "ミシン目位置(dot)", "RFIDオブジェクト追加", "RFIDオブジェクトICチップ種類");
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
                // string.Format renders a null name as an empty field and calls ToString on a
                // LocalizeString that is set. Decimal sizes and enums use their default text
                // forms. Example: Id 3, a null name, GapLabel and a 50 x 30 mm sheet give a line
                // that starts with 3,,GapLabel,50,30.
                return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}",
                    m_nId, m_lsName, m_eType, m_nHeight, m_nWidth, m_nGapHeight, m_nGapRight, m_nGapLeft, m_nCutPos, m_nHatching, m_nPerforating, m_bAddRFIDObj, m_eRFIDICChip);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// テキスト出力
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Name stays null until it is set or loaded; an empty text is returned while it is null.
            return (Name == null) ? String.Empty : Name.ToString();
        }

        #endregion
    }
}
