/*
 * Holds a variable's symbol settings: symbol type, a wizard flag, the barcode type and its AI
 * parameters, with setters that notify only on change. IsComposite is not stored; it is worked out
 * from BarcodeType through the printer symbol table. For that reason XML serialization skips it
 * and Clone does not copy it.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
	[Serializable]
	public class SymbolSettings : MLDataBase
	{
        private EnumSymbolType m_eSymbolType;
        public EnumSymbolType SymbolType
        {
            get { return m_eSymbolType; }
            set
            {
                if (value != m_eSymbolType)
                {
                    m_eSymbolType = value;
                    NotifyPropertyChanged("SymbolType");
                }
            }
        }

        private bool m_bIsSymbolWizard;
        public bool IsSymbolWizard
        {
            get
            {
                return m_bIsSymbolWizard;
            }
            set
            {
                if (value != m_bIsSymbolWizard)
                {
                    m_bIsSymbolWizard = value;
                    NotifyPropertyChanged("IsSymbolWizard");
                }
            }
        }
        [XmlIgnore]
        public bool IsComposite
        {
            get
            {
                // The group is looked up each time the property is read, so it follows BarcodeType
                // at once, though no change notification is raised for IsComposite itself.
                EnumSymbolGroup oGroup = Manager.Printer.Symbols.GetGroup(m_eBarcodeType);
                return oGroup == EnumSymbolGroup.Composition;
            }
        }
        
        /// <summary>
        /// The default for new objects, including the one Clone creates before BarcodeType is
        /// copied over.
        /// </summary>
        private EnumSymbolTypes m_eBarcodeType = EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite;
        /// <summary>
        /// symbol 類型
        /// </summary>
        public EnumSymbolTypes BarcodeType
        {
            get
            {
                return m_eBarcodeType;
            }
            set
            {
                if (value != m_eBarcodeType)
                {
                    m_eBarcodeType = value;
                    NotifyPropertyChanged("BarcodeType");
                }
            }
        }

        /// <summary>
        /// Starts as a new instance, so Clone assigns null explicitly when the source has no
        /// AIParameter.
        /// </summary>
        private AIParameter m_oAIParameter = new AIParameter();
        /// <summary>
        /// AI ParameterSettings
        /// </summary>
        [XmlElement(IsNullable = true)]
        public AIParameter AIParameter
        {
            get { return m_oAIParameter; }
            set
            {
                if (value != m_oAIParameter)
                {
                    m_oAIParameter = value;
                    NotifyPropertyChanged("AIParameter");
                }
            }
        }

        public override object Clone()
        {
            // Scalar values are copied through their setters; only AIParameter needs a separate
            // deep copy below.
            SymbolSettings data = new SymbolSettings()
            {
                SymbolType = SymbolType,
                IsSymbolWizard = IsSymbolWizard,
                BarcodeType = BarcodeType
            };

            if (AIParameter != null)
            {
                data.AIParameter = AIParameter.Clone() as AIParameter;
            }
            else
            {
                data.AIParameter = null;
            }
            return data;
        }
    }
}
