/*
 * Holds how an input's edited value is shown: whether edit display is on, whether the edited
 * result appears inside the printed field, the display position, the font settings, the edit type,
 * and an object holding settings for that edit type. Setters notify only when the value changes.
 * EditTypeSettings is typed as Object so it can carry one of five settings classes, and both XML
 * serialization and Clone handle exactly those five. Nothing here keeps its runtime type in step
 * with EditType.
 */
using System;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 編集表示用の入力設定情報を格納するデータクラスです。
    /// </summary>
    [Serializable]
    public class EditDisplaySettings : MLDataBase
    {
		public EditDisplaySettings()
            : base()
        {
        }

        private Boolean m_bIsEditDisplay;

        /// <summary>
        /// 編集表示させる
        /// </summary>
        public Boolean IsEditDisplay
        {
            get { return m_bIsEditDisplay; }
            set
            {
                if (value != m_bIsEditDisplay)
                {
                    m_bIsEditDisplay = value;
                    NotifyPropertyChanged("IsEditDisplay");
                }
            }
        }

        /// <summary>
        /// Defaults to true, so a new instance shows the edited result in the printed field unless
        /// this is turned off.
        /// </summary>
        private Boolean m_bIsFieldInsideDisplay = true;

        /// <summary>
        /// ４：編集結果を印字内容に表示
        /// </summary>
        public Boolean IsFieldInsideDisplay
        {
            get { return m_bIsFieldInsideDisplay; }
            set
            {
                if (value != m_bIsFieldInsideDisplay)
                {
                    m_bIsFieldInsideDisplay = value;
                    NotifyPropertyChanged("IsFieldInsideDisplay");
                }
            }
        }

        private EnumDisplayPos m_eDisplayPos = EnumDisplayPos.Right;

        /// <summary>
        /// 表示位置
        /// </summary>
        public EnumDisplayPos DisplayPos
        {
            get { return m_eDisplayPos; }
            set
            {
                if (value != m_eDisplayPos)
                {
                    m_eDisplayPos = value;
                    NotifyPropertyChanged("DisplayPos");
                }
            }
        }

        /// <summary>
        /// Starts as a fresh instance; it can be set to null, and Clone keeps that null.
        /// </summary>
        private InputFontSettings m_oInputFontSettings = new InputFontSettings();

        /// <summary>
        /// フォント情報
        /// </summary>
        public InputFontSettings InputFontSettings
        {
            get { return m_oInputFontSettings; }
            set
            {
                if (value != m_oInputFontSettings)
                {
                    m_oInputFontSettings = value;
                    NotifyPropertyChanged("InputFontSettings");
                }
            }
        }

        private EnumEditType m_eEditType;

        /// <summary>
        /// 編集タイプ
        /// </summary>
        public EnumEditType EditType
        {
            get { return m_eEditType; }
            set
            {
                if (value != m_eEditType)
                {
                    m_eEditType = value;
                    NotifyPropertyChanged("EditType");
                }
            }
        }

        /// <summary>
        /// A new instance starts with price settings whatever EditType holds, and EditType itself
        /// starts at the enum's zero value. The XmlElement attributes on the property list the five
        /// types the XML serializer may write and read for this value.
        /// </summary>
        private Object m_oEditTypeSettings = new PriceSettings();

        /// <summary>
        /// 編集タイプごとの個別設定情報
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(PriceSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(CheckDigitSettingsInput))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(DateSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(ExpressionSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(PriceRoundSettings))]
        public Object EditTypeSettings
        {
            get { return m_oEditTypeSettings; }
            set
            {
                if (value != m_oEditTypeSettings)
                {
                    m_oEditTypeSettings = value;
                    NotifyPropertyChanged("EditTypeSettings");
                }
            }
        }

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            // Value settings are copied in the initializer. The two reference members follow, so
            // the copy shares no nested object with the original.
            EditDisplaySettings oClone = new EditDisplaySettings()
            {
                IsEditDisplay = this.IsEditDisplay,
                IsFieldInsideDisplay = this.IsFieldInsideDisplay,
                DisplayPos = this.DisplayPos,
                EditType = this.EditType
            };

            if (this.InputFontSettings != null)
            {
                // A null font setting stays null in the copy instead of being replaced by a fresh
                // default.
                oClone.InputFontSettings = this.InputFontSettings.Clone() as InputFontSettings;
            }
            else
            {
                oClone.InputFontSettings = null;
            }

            // Each known settings type is deep-copied through its own Clone. A null value, or an
            // object of any type outside the five, leaves the copy with null.
            if (this.EditTypeSettings is PriceSettings)
            {
                oClone.EditTypeSettings = (this.EditTypeSettings as PriceSettings).Clone() as PriceSettings;
            }
            else if (this.EditTypeSettings is CheckDigitSettingsInput)
            {
                oClone.EditTypeSettings = (this.EditTypeSettings as CheckDigitSettingsInput).Clone() as CheckDigitSettingsInput;
            }
            else if (this.EditTypeSettings is DateSettings)
            {
                oClone.EditTypeSettings = (this.EditTypeSettings as DateSettings).Clone() as DateSettings;
            }
            else if (this.EditTypeSettings is ExpressionSettings)
            {
                oClone.EditTypeSettings = (this.EditTypeSettings as ExpressionSettings).Clone() as ExpressionSettings;
            }
            else if (this.EditTypeSettings is PriceRoundSettings)
            {
                oClone.EditTypeSettings = (this.EditTypeSettings as PriceRoundSettings).Clone() as PriceRoundSettings;
            }
            else
            {
                oClone.EditTypeSettings = null;
            }

            return oClone;
        }
    }
}
