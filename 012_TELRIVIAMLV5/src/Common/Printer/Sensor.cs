/*
 * Records which media and sensor types a printer supports as ten independent flags. Initialize
 * clears them all on construction and before formatter deserialization. LabelSupport and
 * TagSupport fold the flags into two summary answers, and IsSupport maps an EnumSensorTypes value
 * to its single flag, so callers can ask about one sensor type or a whole family. TitleText and
 * ParameterText give a seven-column, tab-separated export.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// テンプレートのセンサー情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Sensor
    {
        #region フィールド

        private Boolean m_bIMarkLabel; //アイマークラベルサポート
        private Boolean m_bGapLabel; //ギャップラベルサポート
        private Boolean m_bCenterHoleTag; //センターホールタグサポート
        private Boolean m_bSideHoleTag; //横ホールタグサポート
        private Boolean m_bRoundRectTag; //角Rタグサポート
        private Boolean m_bIMarkTag; //アイマークタグサポート
        /// <summary>
        /// The three numbered gap-label flags are separate switches. Each maps to its own
        /// EnumSensorTypes value in IsSupport and counts toward LabelSupport.
        /// </summary>
        private Boolean m_bGapLabel2; //ギャップラベルサポート
        private Boolean m_bGapLabel3; //ギャップラベルサポート
        private Boolean m_bGapLabel4; //ギャップラベルサポート
        /// <summary>
        /// The journal flag is reported by IsSupport and exported in ParameterText, but it is not
        /// part of LabelSupport or TagSupport.
        /// </summary>
        private Boolean m_bJournalLabel; //ジャーナルラベル(センサ無効)サポート

        #endregion

        #region 生成

        public Sensor()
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
            m_bIMarkLabel = false;
            m_bGapLabel = false;
            m_bCenterHoleTag = false;
            m_bSideHoleTag = false;
            m_bRoundRectTag = false;
            m_bIMarkTag = false;
            m_bGapLabel2 = false;
            m_bGapLabel3 = false;
            m_bGapLabel4 = false;
            m_bJournalLabel = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：アイマークラベルサポート
        /// </summary>
        public Boolean IMarkLabel { get { return m_bIMarkLabel; } set { m_bIMarkLabel = value; } }
        /// <summary>
        /// 設定：ギャップラベルサポート
        /// </summary>
        public Boolean GapLabel { get { return m_bGapLabel; } set { m_bGapLabel = value; } }
        /// <summary>
        /// 設定：センターホールタグサポート
        /// </summary>
        public Boolean CenterHoleTag { get { return m_bCenterHoleTag; } set { m_bCenterHoleTag = value; } }
        /// <summary>
        /// 設定：横ホールタグサポート
        /// </summary>
        public Boolean SideHoleTag { get { return m_bSideHoleTag; } set { m_bSideHoleTag = value; } }
        /// <summary>
        /// 設定：角Rタグサポート
        /// </summary>
        public Boolean RoundRectTag { get { return m_bRoundRectTag; } set { m_bRoundRectTag = value; } }
        /// <summary>
        /// 設定：アイマークタグサポート
        /// </summary>
        public Boolean IMarkTag { get { return m_bIMarkTag; } set { m_bIMarkTag = value; } }
        /// <summary>
        /// 設定：ギャップラベルサポート2
        /// </summary>
        public Boolean GapLabel2 { get { return m_bGapLabel2; } set { m_bGapLabel2 = value; } }
        /// <summary>
        /// 設定：ギャップラベルサポート3
        /// </summary>
        public Boolean GapLabel3 { get { return m_bGapLabel3; } set { m_bGapLabel3 = value; } }
        /// <summary>
        /// 設定：ギャップラベルサポート4
        /// </summary>
        public Boolean GapLabel4 { get { return m_bGapLabel4; } set { m_bGapLabel4 = value; } }
        /// <summary>
        /// 設定：ジャーナルラベル(センサ無効)サポート
        /// </summary>
        public Boolean JournalLabel { get { return m_bJournalLabel; } set { m_bJournalLabel = value; } }

        /// <summary>
        /// プロパティ：ラベルサポート有無
        /// </summary>
        [XmlIgnore]
        public Boolean LabelSupport
        {
            // True if any of the five label flags is set: the mark label or one of the four
            // gap-label flags. Example: if only GapLabel3 is true, the result is true.
            get { return (m_bIMarkLabel || m_bGapLabel || m_bGapLabel2 || m_bGapLabel3 || m_bGapLabel4); }
        }

        /// <summary>
        /// プロパティ：タグサポート有無
        /// </summary>
        [XmlIgnore]
        public Boolean TagSupport
        {
            // True if any of the four tag flags is set; the label flags and the journal flag do
            // not count here.
            get { return (m_bCenterHoleTag || m_bSideHoleTag || m_bRoundRectTag || m_bIMarkTag); }
        }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // Seven labels that match the seven values ParameterText writes, in the same
                // order; the numbered gap-label flags have no column here.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    "アイマークラベルサポート", "ギャップラベルサポート", "センターホールタグサポート", "横ホールタグサポート", "角Rタグサポート", "アイマークタグサポート", "ジャーナルラベル(センサ無効)サポート");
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
                // Values come in the header's order, each quoted and tab-separated, with booleans
                // written as True or False.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"",
                    m_bIMarkLabel, m_bGapLabel, m_bCenterHoleTag, m_bSideHoleTag, m_bRoundRectTag, m_bIMarkTag, m_bJournalLabel);
            }
        }

        #endregion

        #region メソッド

        #region サポート・最大値取得系

        /// <summary>
        /// Answers for one sensor type by switching to its flag. Example:
        /// EnumSensorTypes.RoundRectTag returns m_bRoundRectTag, whatever the other flags hold.
        /// </summary>
        public Boolean IsSupport(EnumSensorTypes eSensorType)
        {
            // Starts as false, so any enum value without a case, including an undefined value cast
            // to the enum, reports as unsupported.
            Boolean bSupport = false;

            switch (eSensorType)
            {
                case EnumSensorTypes.IMarkLabel:
                    bSupport = m_bIMarkLabel; break;
                case EnumSensorTypes.GapLabel:
                    bSupport = m_bGapLabel; break;
                case EnumSensorTypes.CenterHoleTag:
                    bSupport = m_bCenterHoleTag; break;
                case EnumSensorTypes.SideHoleTag:
                    bSupport = m_bSideHoleTag; break;
                case EnumSensorTypes.IMarkTag:
                    bSupport = m_bIMarkTag; break;
                case EnumSensorTypes.RoundRectTag:
                    bSupport = m_bRoundRectTag; break;
                case EnumSensorTypes.GapLabel2:
                    bSupport = m_bGapLabel2; break;
                case EnumSensorTypes.GapLabel3:
                    bSupport = m_bGapLabel3; break;
                case EnumSensorTypes.GapLabel4:
                    bSupport = m_bGapLabel4; break;
                case EnumSensorTypes.JournalLabel:
                    bSupport = m_bJournalLabel; break;
            }

            return bSupport;
        }

        #endregion

        #endregion
    }
}
