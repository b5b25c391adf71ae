/*
 * Stores design-screen defaults for a printer: a default template number, a default sensor type
 * and a grid spacing in dots. On construction and before formatter deserialization, Initialize
 * sets them to 0, GapLabel and 0. After such deserialization, the sensor value is passed to
 * EnumValidation.DoValidateDefinedEnumValue. TitleText and ParameterText give a three-column,
 * tab-separated header row and value row.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのデザイン情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Design
    {
        #region フィールド

        private Int32 m_nDefaultTemplate;
        private EnumSensorTypes m_eDefaultSensor;
        private Int32 m_nGridInterval; //デザイン画面のグリッド表示間隔(dot)

        #endregion

        #region 生成

        public Design()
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
        /// Runs only after all fields are restored, so the check sees the loaded sensor type rather
        /// than the GapLabel default. XmlSerializer does not call this hook.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            EnumValidation.DoValidateDefinedEnumValue(m_eDefaultSensor);
        }

        protected void Initialize()
        {
            m_nDefaultTemplate = 0;
            m_eDefaultSensor = EnumSensorTypes.GapLabel;
            m_nGridInterval = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：デフォルト規定用紙
        /// </summary>
        public Int32 DefaultTemplate { get { return m_nDefaultTemplate; } set { m_nDefaultTemplate = value; } }
        /// <summary>
        /// 設定：デフォルトセンサー種類
        /// </summary>
        public EnumSensorTypes DefaultSensor { get { return m_eDefaultSensor; } set { m_eDefaultSensor = value; } }
        /// <summary>
        /// 設定：デザイン画面のグリッド表示間隔(dot)
        /// </summary>
        public Int32 GridInterval { get { return m_nGridInterval; } set { m_nGridInterval = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"", "デフォルト規定用紙", "デフォルトセンサー種類", "デザイン画面のグリッド表示間隔(dot)");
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
                // string.Format writes the enum by its name when the value is defined, so the
                // middle column holds text such as GapLabel rather than a number.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"", m_nDefaultTemplate, m_eDefaultSensor, m_nGridInterval);
            }
        }

        #endregion
    }
}
