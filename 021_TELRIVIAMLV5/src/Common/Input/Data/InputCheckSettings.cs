/*
 * Gathers the input conditions for one field: whether checking is on, an input-type rule, required
 * and leading-zero flags, and one extra validation chosen by OtherCheckType. That validation's
 * settings are held in an untyped object. The settings object may be any of six settings classes,
 * and the XmlElement attributes on it let XML serialization write and read whichever one is
 * present, under an element named for its type. OtherCheckType and the settings object are stored
 * independently; nothing here keeps them in agreement. Clone copies the flags and enums, and
 * clones the settings object by testing its concrete type.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力条件指定用設定クラス
    /// </summary>
    [Serializable]
    public class InputCheckSettings : MLDataBase
    {
        #region メンバ変数

        /// <summary>入力条件設定を行うか</summary>
        bool m_bIsInputCheck;

        /// <summary>入力タイプによる条件設定</summary>
        EnumInputTypeCheck m_eInputTypeCheck;

        /// <summary>必須かどうか</summary>
        bool m_bIsInputRequired;

        /// <summary>先行ゼロ入力の補完を行うか</summary>
        bool m_bIsCompletion;

        /// <summary>検証の種類</summary>
        EnumOtherCheckType m_eOtherCheckType;

        /// <summary>検証用の設定</summary>
        object m_oOtherCheckTypeSettings;

        #endregion

        #region プロパティ
        /// <summary>
        /// 入力条件設定を行うか
        /// </summary>
        public bool IsInputCheck
        {
            get
            {
                return m_bIsInputCheck;
            }
            set
            {
                if (value != m_bIsInputCheck)
                {
                    m_bIsInputCheck = value;
                    NotifyPropertyChanged("IsInputCheck");
                }
            }
        }

        /// <summary>
        /// 入力タイプによる条件設定
        /// </summary>
        public EnumInputTypeCheck InputTypeCheck
        {
            get
            {
                return m_eInputTypeCheck;
            }
            set
            {
                if (value != m_eInputTypeCheck)
                {
                    m_eInputTypeCheck = value;
                    NotifyPropertyChanged("InputTypeCheck");
                }
            }
        }

        /// <summary>
        /// 必須かどうか
        /// </summary>
        public bool IsInputRequired
        {
            get
            {
                return m_bIsInputRequired;
            }
            set
            {
                if (value != m_bIsInputRequired)
                {
                    m_bIsInputRequired = value;
                    NotifyPropertyChanged("IsInputRequired");
                }
            }
        }

        /// <summary>
        /// 先行ゼロ入力の補完を行うか
        /// </summary>
        public bool IsCompletion
        {
            get
            {
                return m_bIsCompletion;
            }
            set
            {
                if (value != m_bIsCompletion)
                {
                    m_bIsCompletion = value;
                    NotifyPropertyChanged("IsCompletion");
                }
            }
        }

        /// <summary>
        /// 検証の種類
        /// </summary>
        public EnumOtherCheckType OtherCheckType
        {
            get
            {
                return m_eOtherCheckType;
            }
            set
            {
                if (value != m_eOtherCheckType)
                {
                    m_eOtherCheckType = value;
                    NotifyPropertyChanged("OtherCheckType");
                }
            }
        }

        /// <summary>
        /// 検証用の設定
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(CheckDigitSettingsInput))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(CheckTableSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(PriceRoundCheckSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(ConditionSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(DateRangeSettings))]
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(SpecialCheckSettings))]
        public object OtherCheckTypeSettings
        {
            get
            {
                return m_oOtherCheckTypeSettings;
            }
            set
            {
                // The untyped value is compared by reference, so any new settings object notifies
                // even if its contents match the old one.
                if (value != m_oOtherCheckTypeSettings)
                {
                    m_oOtherCheckTypeSettings = value;
                    NotifyPropertyChanged("OtherCheckTypeSettings");
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // The new instance starts with default flags and enums, and each setter then copies
            // the source value.
            InputCheckSettings oSerial = new InputCheckSettings()
            {
                IsInputCheck = this.IsInputCheck,
                InputTypeCheck = this.InputTypeCheck,
                IsInputRequired = this.IsInputRequired,
                IsCompletion = this.IsCompletion,
                OtherCheckType = this.OtherCheckType,
            };
            // Each supported settings type is tested in turn and cloned through its own Clone. The
            // copy has the same concrete type as the source, so it serializes under the same
            // element.
            if(OtherCheckTypeSettings is CheckDigitSettingsInput)
            {
                oSerial.OtherCheckTypeSettings = (OtherCheckTypeSettings as CheckDigitSettingsInput).Clone() as CheckDigitSettingsInput;
            }
            else if (OtherCheckTypeSettings is CheckTableSettings)
            {
                oSerial.OtherCheckTypeSettings = (OtherCheckTypeSettings as CheckTableSettings).Clone() as CheckTableSettings;
            }
            else if (OtherCheckTypeSettings is PriceRoundCheckSettings)
            {
                oSerial.OtherCheckTypeSettings = (OtherCheckTypeSettings as PriceRoundCheckSettings).Clone() as PriceRoundCheckSettings;
            }
            else if (OtherCheckTypeSettings is ConditionSettings)
            {
                oSerial.OtherCheckTypeSettings = (OtherCheckTypeSettings as ConditionSettings).Clone() as ConditionSettings;
            }
            else if (OtherCheckTypeSettings is DateRangeSettings)
            {
                oSerial.OtherCheckTypeSettings = (OtherCheckTypeSettings as DateRangeSettings).Clone() as DateRangeSettings;
            }
            else if (OtherCheckTypeSettings is SpecialCheckSettings)
            {
                oSerial.OtherCheckTypeSettings = (OtherCheckTypeSettings as SpecialCheckSettings).Clone() as SpecialCheckSettings;
            }
            else
            {
                // A null settings value, or one of a type not tested above, leaves the clone with
                // no settings object.
                oSerial.OtherCheckTypeSettings = null;
            }

            return oSerial;
        }
        #endregion
    }
}
