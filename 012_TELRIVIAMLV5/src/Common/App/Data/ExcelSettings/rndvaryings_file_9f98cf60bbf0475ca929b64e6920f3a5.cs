/*
 * Holds the settings that describe an Excel input template as plain objects that can be serialized
 * to XML: a template file path plus nested groups of cell settings. Data flows down from
 * InputTemplate to InputTemplateSettings, which holds the data cells and the image and table
 * cells. InputDataCells then groups the basic data cells with a reduction-rate cell. No member
 * checks or derives anything, and each property just stores what the serializer or caller assigns,
 * so any part may be null.
 */
namespace TELRIVIA.MLV5.Common.App.Data.ExcelSettings
{
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Places the type in the ExcelSettings schema namespace so XmlSerializer reads and writes it
    /// there; the serializer relies on the implicit parameterless constructor and the public
    /// read-write properties.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class InputTemplate {
        
        private string m_sTemplatePath;
        
        private InputTemplateSettings m_oInputTemplateSettings;
        
        public string TemplatePath {
            get {
                return this.m_sTemplatePath;
            }
            set {
                this.m_sTemplatePath = value;
            }
        }
        
        public InputTemplateSettings InputTemplateSettings {
            get {
                return this.m_oInputTemplateSettings;
            }
            set {
                this.m_oInputTemplateSettings = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class InputTemplateSettings {
        
        /// <summary>
        /// Stays null when deserialized XML lacks this element, so readers should check it before
        /// use.
        /// </summary>
        private InputDataCells m_oInputDataCells;
        
        private CellSetting m_oInputImageCell;
        
        private CellSetting m_oInputTableCell;
        
        public InputDataCells InputDataCells {
            get {
                return this.m_oInputDataCells;
            }
            set {
                this.m_oInputDataCells = value;
            }
        }
        
        public CellSetting InputImageCell {
            get {
                return this.m_oInputImageCell;
            }
            set {
                this.m_oInputImageCell = value;
            }
        }
        
        public CellSetting InputTableCell {
            get {
                return this.m_oInputTableCell;
            }
            set {
                this.m_oInputTableCell = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class InputDataCells {
        
        private BasicDataCells m_oBasicDataCells;
        
        private CellSetting m_oReductionRateCell;
        
        public BasicDataCells BasicDataCells {
            get {
                return this.m_oBasicDataCells;
            }
            set {
                this.m_oBasicDataCells = value;
            }
        }
        
        public CellSetting ReductionRateCell {
            get {
                return this.m_oReductionRateCell;
            }
            set {
                this.m_oReductionRateCell = value;
            }
        }
    }
}
