/*
 * Holds a variable's calculation settings: a calculation type plus four optional child settings
 * objects. Each property raises NotifyPropertyChanged only when the new value differs from the
 * stored one. Clone returns a deep copy by cloning each non-null child and keeping nulls as null.
 */
using System;
using TELRIVIA.MLV5.Common.Input.Data;
using System.Xml.Serialization;
namespace TELRIVIA.MLV5.Common.Variable.Data
{
	[Serializable]
	public class CalculateSettings : MLDataBase
	{
        private EnumCalculateType m_eCalculateType;
        /// <summary>
        /// The enum is compared by value, so assigning the current type raises no notification.
        /// </summary>
        public EnumCalculateType CalculateType
        {
            get { return m_eCalculateType; }
            set
            {
                if (value != m_eCalculateType)
                {
                    m_eCalculateType = value;
                    NotifyPropertyChanged("CalculateType");
                }
            }
        }

        /// <summary>
        /// Unlike the other three children, this one starts as a new instance; a fresh object has
        /// ExpressionSettings set and the others null.
        /// </summary>
        private ExpressionSettings m_oExpressionSettings = new ExpressionSettings();
        /// <summary>
        /// With IsNullable = true, XmlSerializer writes a null child as an element marked xsi:nil,
        /// so null survives a save and reload.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public ExpressionSettings ExpressionSettings
        {
            get { return m_oExpressionSettings; }
            set
            {
                // != is used on a class type, so assigning the same instance raises no
                // notification.
                if (value != m_oExpressionSettings)
                {
                    m_oExpressionSettings = value;
                    NotifyPropertyChanged("ExpressionSettings");
                }
            }
        }

        private CheckDigitSettingsVariable m_oCheckDigitSettings;
        [XmlElement(IsNullable = true)]
        public CheckDigitSettingsVariable CheckDigitSettings
        {
            get { return m_oCheckDigitSettings; }
            set
            {
                if (value != m_oCheckDigitSettings)
                {
                    m_oCheckDigitSettings = value;
                    NotifyPropertyChanged("CheckDigitSettings");
                }
            }
        }

        private PriceCheckCodeSettings m_oPriceCheckCodeSettings;
        [XmlElement(IsNullable = true)]
        public PriceCheckCodeSettings PriceCheckCodeSettings
        {
            get { return m_oPriceCheckCodeSettings; }
            set
            {
                if (value != m_oPriceCheckCodeSettings)
                {
                    m_oPriceCheckCodeSettings = value;
                    NotifyPropertyChanged("PriceCheckCodeSettings");
                }
            }
        }

        private PriceRoundSettings m_oPriceRoundSettings;
        [XmlElement(IsNullable = true)]
        public PriceRoundSettings PriceRoundSettings
        {
            get { return m_oPriceRoundSettings; }
            set
            {
                if (value != m_oPriceRoundSettings)
                {
                    m_oPriceRoundSettings = value;
                    NotifyPropertyChanged("PriceRoundSettings");
                }
            }
        }

        public override object Clone()
        {
            // Setting CalculateType in the initializer raises a notification only if it differs
            // from the enum default.
            CalculateSettings data = new CalculateSettings()
            {
                CalculateType = CalculateType
            };

            if (ExpressionSettings != null)
            {
                // If the child's Clone returns a different type, the as cast yields null.
                data.ExpressionSettings = ExpressionSettings.Clone() as ExpressionSettings;
            }
            else
            {
                // Null must be assigned explicitly here because the new object was created with
                // its own ExpressionSettings instance.
                data.ExpressionSettings = null;
            }

            if (CheckDigitSettings != null)
            {
                data.CheckDigitSettings = CheckDigitSettings.Clone() as CheckDigitSettingsVariable;
            }
            else
            {
                data.CheckDigitSettings = null;
            }

            if (PriceCheckCodeSettings != null)
            {
                data.PriceCheckCodeSettings = PriceCheckCodeSettings.Clone() as PriceCheckCodeSettings;
            }
            else
            {
                data.PriceCheckCodeSettings = null;
            }

            if (PriceRoundSettings != null)
            {
                data.PriceRoundSettings = PriceRoundSettings.Clone() as PriceRoundSettings;
            }
            else
            {
                data.PriceRoundSettings = null;
            }
            return data;
        }
    }
}
