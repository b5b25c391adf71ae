namespace TELRIVIA.MLV5.Common.App.Data.ExcelSettings
{
    /// <summary>
    /// Excel仕様書の設定ファイル（アプリのフォルダ\ExcelSettings\言語\ExcelSettings.xml）
    /// </summary>
    public static class Const {
        
        /// <summary>設定ファイルのフォルダ（アプリのフォルダから）</summary>
        public const string SetingsFolder = "ExcelSettings";
        
        /// <summary>設定ファイル名</summary>
        public const string SetingsFileName = "ExcelSettings.xml";
    }
    
    /// <summary>
    /// Excel仕様書の設定（設定ファイルのルート）
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class ExcelSettings {
        
        /// <summary>
        /// XmlSerializer maps each public read-write property to a child element with the
        /// property's name, in the namespace on the type. Renaming a property or changing the
        /// namespace makes existing settings files skip that element, leaving the property null.
        /// The same holds for every class in this file.
        /// </summary>
        private ExcelTemplates m_oExcelTemplates;
        
        /// <summary>仕様書のテンプレート</summary>
        public ExcelTemplates ExcelTemplates {
            get {
                return this.m_oExcelTemplates;
            }
            set {
                this.m_oExcelTemplates = value;
            }
        }
    }
    
    /// <summary>
    /// 仕様書ごとのテンプレート
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class ExcelTemplates {
        
        /// <summary>
        /// Each template kind is optional in the file. Only kinds whose element is present get an
        /// object; the others stay null, so callers check each one before use.
        /// </summary>
        private FormatTemplate m_oFormatTemplate;
        
        private LocateTemplate m_oLocateTemplate;
        
        private FixedFileTemplate m_oFixedFileTemplate;
        
        private VariableFileTemplate m_oVariableFileTemplate;
        
        private InputTemplate m_oInputTemplate;
        
        /// <summary>定型書式仕様書</summary>
        public FormatTemplate FormatTemplate {
            get {
                return this.m_oFormatTemplate;
            }
            set {
                this.m_oFormatTemplate = value;
            }
        }
        
        /// <summary>定位置仕様書</summary>
        public LocateTemplate LocateTemplate {
            get {
                return this.m_oLocateTemplate;
            }
            set {
                this.m_oLocateTemplate = value;
            }
        }
        
        /// <summary>固定長ファイル仕様書</summary>
        public FixedFileTemplate FixedFileTemplate {
            get {
                return this.m_oFixedFileTemplate;
            }
            set {
                this.m_oFixedFileTemplate = value;
            }
        }
        
        /// <summary>可変長ファイル仕様書</summary>
        public VariableFileTemplate VariableFileTemplate {
            get {
                return this.m_oVariableFileTemplate;
            }
            set {
                this.m_oVariableFileTemplate = value;
            }
        }
        
        /// <summary>入力仕様書</summary>
        public InputTemplate InputTemplate {
            get {
                return this.m_oInputTemplate;
            }
            set {
                this.m_oInputTemplate = value;
            }
        }
    }
    
    /// <summary>
    /// 定型書式仕様書のテンプレート
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class FormatTemplate {
        
        /// <summary>
        /// Stored exactly as written in the file, relative to the application folder. It is not
        /// combined, checked or normalized here.
        /// </summary>
        private string m_sTemplatePath;
        
        /// <summary>
        /// Null when the settings element is absent. Code that walks down to a CellSetting has to
        /// guard every level.
        /// </summary>
        private FormatTemplateSettings m_oFormatTemplateSettings;
        
        /// <summary>テンプレートブックのパス（アプリのフォルダから）</summary>
        public string TemplatePath {
            get {
                return this.m_sTemplatePath;
            }
            set {
                this.m_sTemplatePath = value;
            }
        }
        
        /// <summary>テンプレートのセル</summary>
        public FormatTemplateSettings FormatTemplateSettings {
            get {
                return this.m_oFormatTemplateSettings;
            }
            set {
                this.m_oFormatTemplateSettings = value;
            }
        }
    }
    
    /// <summary>
    /// 定位置仕様書のテンプレート
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class LocateTemplate {
        
        /// <summary>
        /// Same shape as FormatTemplate. It is a separate type because its settings property, and
        /// so its XML element, is named LocateTemplateSettings.
        /// </summary>
        private string m_sTemplatePath;
        
        private LocateTemplateSettings m_oLocateTemplateSettings;
        
        /// <summary>テンプレートブックのパス（アプリのフォルダから）</summary>
        public string TemplatePath {
            get {
                return this.m_sTemplatePath;
            }
            set {
                this.m_sTemplatePath = value;
            }
        }
        
        /// <summary>テンプレートのセル</summary>
        public LocateTemplateSettings LocateTemplateSettings {
            get {
                return this.m_oLocateTemplateSettings;
            }
            set {
                this.m_oLocateTemplateSettings = value;
            }
        }
    }
    
    /// <summary>
    /// 固定長ファイル仕様書のテンプレート
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class FixedFileTemplate {
        
        /// <summary>
        /// Same shape again. Its settings element is FixedFileTemplateSettings, so a file written
        /// for one template kind cannot be read as another.
        /// </summary>
        private string m_sTemplatePath;
        
        private FixedFileTemplateSettings m_oFixedFileTemplateSettings;
        
        /// <summary>テンプレートブックのパス（アプリのフォルダから）</summary>
        public string TemplatePath {
            get {
                return this.m_sTemplatePath;
            }
            set {
                this.m_sTemplatePath = value;
            }
        }
        
        /// <summary>テンプレートのセル</summary>
        public FixedFileTemplateSettings FixedFileTemplateSettings {
            get {
                return this.m_oFixedFileTemplateSettings;
            }
            set {
                this.m_oFixedFileTemplateSettings = value;
            }
        }
    }
    
    /// <summary>
    /// 可変長ファイル仕様書のテンプレート
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class VariableFileTemplate {
        
        /// <summary>
        /// The variable-length counterpart of FixedFileTemplate. Its settings element is
        /// VariableFileTemplateSettings.
        /// </summary>
        private string m_sTemplatePath;
        
        private VariableFileTemplateSettings m_oVariableFileTemplateSettings;
        
        /// <summary>テンプレートブックのパス（アプリのフォルダから）</summary>
        public string TemplatePath {
            get {
                return this.m_sTemplatePath;
            }
            set {
                this.m_sTemplatePath = value;
            }
        }
        
        /// <summary>テンプレートのセル</summary>
        public VariableFileTemplateSettings VariableFileTemplateSettings {
            get {
                return this.m_oVariableFileTemplateSettings;
            }
            set {
                this.m_oVariableFileTemplateSettings = value;
            }
        }
    }
    
    /// <summary>
    /// 定型書式仕様書のセル
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class FormatTemplateSettings {
        
        /// <summary>
        /// Groups where values, the image and the parts table go on the format sheet. Each member
        /// is a cell location, not a value.
        /// </summary>
        private FormatDataCells m_oFormatDataCells;
        
        /// <summary>
        /// One cell each for the image and for the parts table. The table's extent is not recorded
        /// here, only its cell name.
        /// </summary>
        private CellSetting m_oFormatImageCell;
        
        private CellSetting m_oFormatTableCell;
        
        /// <summary>基本項目のセル</summary>
        public FormatDataCells FormatDataCells {
            get {
                return this.m_oFormatDataCells;
            }
            set {
                this.m_oFormatDataCells = value;
            }
        }
        
        /// <summary>画像を貼るセル</summary>
        public CellSetting FormatImageCell {
            get {
                return this.m_oFormatImageCell;
            }
            set {
                this.m_oFormatImageCell = value;
            }
        }
        
        /// <summary>部品一覧の表のセル</summary>
        public CellSetting FormatTableCell {
            get {
                return this.m_oFormatTableCell;
            }
            set {
                this.m_oFormatTableCell = value;
            }
        }
    }
    
    /// <summary>
    /// 定位置仕様書のセル
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class LocateTemplateSettings {
        
        /// <summary>
        /// Same layout as FormatTemplateSettings, but every element name carries the Locate prefix
        /// instead of Format.
        /// </summary>
        private LocateDataCells m_oLocateDataCells;
        
        private CellSetting m_oLocateImageCell;
        
        private CellSetting m_oLocateTableCell;
        
        /// <summary>基本項目のセル</summary>
        public LocateDataCells LocateDataCells {
            get {
                return this.m_oLocateDataCells;
            }
            set {
                this.m_oLocateDataCells = value;
            }
        }
        
        /// <summary>画像を貼るセル</summary>
        public CellSetting LocateImageCell {
            get {
                return this.m_oLocateImageCell;
            }
            set {
                this.m_oLocateImageCell = value;
            }
        }
        
        /// <summary>部品一覧の表のセル</summary>
        public CellSetting LocateTableCell {
            get {
                return this.m_oLocateTableCell;
            }
            set {
                this.m_oLocateTableCell = value;
            }
        }
    }
    
    /// <summary>
    /// 固定長ファイル仕様書のセル
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class FixedFileTemplateSettings {
        
        /// <summary>
        /// The file templates have no image cell. The field definition table takes that role.
        /// </summary>
        private FixedFileDataCells m_oFixedFileDataCells;
        
        private CellSetting m_oFieldDefinitionTableCell;
        
        /// <summary>基本項目のセル</summary>
        public FixedFileDataCells FixedFileDataCells {
            get {
                return this.m_oFixedFileDataCells;
            }
            set {
                this.m_oFixedFileDataCells = value;
            }
        }
        
        /// <summary>項目定義の表のセル</summary>
        public CellSetting FieldDefinitionTableCell {
            get {
                return this.m_oFieldDefinitionTableCell;
            }
            set {
                this.m_oFieldDefinitionTableCell = value;
            }
        }
    }
    
    /// <summary>
    /// 可変長ファイル仕様書のセル
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class VariableFileTemplateSettings {
        
        private VariableFileDataCells m_oVariableFileDataCells;
        
        /// <summary>
        /// Same element name as in FixedFileTemplateSettings. Only the parent element tells the two
        /// apart when the file is read.
        /// </summary>
        private CellSetting m_oFieldDefinitionTableCell;
        
        /// <summary>基本項目のセル</summary>
        public VariableFileDataCells VariableFileDataCells {
            get {
                return this.m_oVariableFileDataCells;
            }
            set {
                this.m_oVariableFileDataCells = value;
            }
        }
        
        /// <summary>項目定義の表のセル</summary>
        public CellSetting FieldDefinitionTableCell {
            get {
                return this.m_oFieldDefinitionTableCell;
            }
            set {
                this.m_oFieldDefinitionTableCell = value;
            }
        }
    }
    
    /// <summary>
    /// 定型書式仕様書の基本項目
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class FormatDataCells {
        
        /// <summary>
        /// The four common cells come from BasicDataCells. Only the reduction rate is specific to
        /// the format sheet.
        /// </summary>
        private BasicDataCells m_oBasicDataCells;
        
        private CellSetting m_oReductionRateCell;
        
        /// <summary>共通の基本項目</summary>
        public BasicDataCells BasicDataCells {
            get {
                return this.m_oBasicDataCells;
            }
            set {
                this.m_oBasicDataCells = value;
            }
        }
        
        /// <summary>縮小率</summary>
        public CellSetting ReductionRateCell {
            get {
                return this.m_oReductionRateCell;
            }
            set {
                this.m_oReductionRateCell = value;
            }
        }
    }
    
    /// <summary>
    /// 定位置仕様書の基本項目
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class LocateDataCells {
        
        /// <summary>
        /// Repeats FormatDataCells' two members and adds three more. There is no shared base class,
        /// so a change to one is not carried to the other.
        /// </summary>
        private BasicDataCells m_oBasicDataCells;
        
        private CellSetting m_oReductionRateCell;
        
        private CellSetting m_oCutPositionCell;
        
        private CellSetting m_oVerticalPositionUnitCell;
        
        private CellSetting m_oHorizontalPositionUnitCell;
        
        /// <summary>共通の基本項目</summary>
        public BasicDataCells BasicDataCells {
            get {
                return this.m_oBasicDataCells;
            }
            set {
                this.m_oBasicDataCells = value;
            }
        }
        
        /// <summary>縮小率</summary>
        public CellSetting ReductionRateCell {
            get {
                return this.m_oReductionRateCell;
            }
            set {
                this.m_oReductionRateCell = value;
            }
        }
        
        /// <summary>カット位置</summary>
        public CellSetting CutPositionCell {
            get {
                return this.m_oCutPositionCell;
            }
            set {
                this.m_oCutPositionCell = value;
            }
        }
        
        /// <summary>縦位置の単位</summary>
        public CellSetting VerticalPositionUnitCell {
            get {
                return this.m_oVerticalPositionUnitCell;
            }
            set {
                this.m_oVerticalPositionUnitCell = value;
            }
        }
        
        /// <summary>横位置の単位</summary>
        public CellSetting HorizontalPositionUnitCell {
            get {
                return this.m_oHorizontalPositionUnitCell;
            }
            set {
                this.m_oHorizontalPositionUnitCell = value;
            }
        }
    }
    
    /// <summary>
    /// 固定長ファイル仕様書の基本項目
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class FixedFileDataCells {
        
        /// <summary>
        /// Every Cell property names where a value is written, not the value itself. Any one of
        /// them may be null if its element is left out of the file.
        /// </summary>
        private BasicDataCells m_oBasicDataCells;
        
        private CellSetting m_oModeCell;
        
        private CellSetting m_oFileTypeCell;
        
        private CellSetting m_oRecordLengthCell;
        
        private CellSetting m_oHeaderLengthCell;
        
        private CellSetting m_oRowLengthCell;
        
        private CellSetting m_oRowCountCell;
        
        /// <summary>
        /// Holds the cell for this option's setting. The option's own yes/no value is not stored in
        /// this class.
        /// </summary>
        private CellSetting m_oNotReadOverLengthCell;
        
        private CellSetting m_oEncodingCell;
        
        /// <summary>共通の基本項目</summary>
        public BasicDataCells BasicDataCells {
            get {
                return this.m_oBasicDataCells;
            }
            set {
                this.m_oBasicDataCells = value;
            }
        }
        
        /// <summary>モード</summary>
        public CellSetting ModeCell {
            get {
                return this.m_oModeCell;
            }
            set {
                this.m_oModeCell = value;
            }
        }
        
        /// <summary>ファイル種別</summary>
        public CellSetting FileTypeCell {
            get {
                return this.m_oFileTypeCell;
            }
            set {
                this.m_oFileTypeCell = value;
            }
        }
        
        /// <summary>レコード長</summary>
        public CellSetting RecordLengthCell {
            get {
                return this.m_oRecordLengthCell;
            }
            set {
                this.m_oRecordLengthCell = value;
            }
        }
        
        /// <summary>ヘッダ長</summary>
        public CellSetting HeaderLengthCell {
            get {
                return this.m_oHeaderLengthCell;
            }
            set {
                this.m_oHeaderLengthCell = value;
            }
        }
        
        /// <summary>行の長さ</summary>
        public CellSetting RowLengthCell {
            get {
                return this.m_oRowLengthCell;
            }
            set {
                this.m_oRowLengthCell = value;
            }
        }
        
        /// <summary>行数</summary>
        public CellSetting RowCountCell {
            get {
                return this.m_oRowCountCell;
            }
            set {
                this.m_oRowCountCell = value;
            }
        }
        
        /// <summary>長さを超えた分を読まない</summary>
        public CellSetting NotReadOverLengthCell {
            get {
                return this.m_oNotReadOverLengthCell;
            }
            set {
                this.m_oNotReadOverLengthCell = value;
            }
        }
        
        /// <summary>文字コード</summary>
        public CellSetting EncodingCell {
            get {
                return this.m_oEncodingCell;
            }
            set {
                this.m_oEncodingCell = value;
            }
        }
    }
    
    /// <summary>
    /// 可変長ファイル仕様書の基本項目
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class VariableFileDataCells {
        
        /// <summary>
        /// Shares ModeCell, FileTypeCell and RowCountCell names with FixedFileDataCells, but they
        /// are declared separately. Editing one class does not change the other.
        /// </summary>
        private BasicDataCells m_oBasicDataCells;
        
        private CellSetting m_oModeCell;
        
        private CellSetting m_oFileTypeCell;
        
        private CellSetting m_oSeparatorCell;
        
        private CellSetting m_oSkipFirstLineCell;
        
        private CellSetting m_oQuotationCell;
        
        private CellSetting m_oHeaderCountCell;
        
        private CellSetting m_oRowItemCountCell;
        
        private CellSetting m_oRowCountCell;
        
        private CellSetting m_oReadLineEndCell;
        
        /// <summary>共通の基本項目</summary>
        public BasicDataCells BasicDataCells {
            get {
                return this.m_oBasicDataCells;
            }
            set {
                this.m_oBasicDataCells = value;
            }
        }
        
        /// <summary>モード</summary>
        public CellSetting ModeCell {
            get {
                return this.m_oModeCell;
            }
            set {
                this.m_oModeCell = value;
            }
        }
        
        /// <summary>ファイル種別</summary>
        public CellSetting FileTypeCell {
            get {
                return this.m_oFileTypeCell;
            }
            set {
                this.m_oFileTypeCell = value;
            }
        }
        
        /// <summary>区切り文字</summary>
        public CellSetting SeparatorCell {
            get {
                return this.m_oSeparatorCell;
            }
            set {
                this.m_oSeparatorCell = value;
            }
        }
        
        /// <summary>1行目を読み飛ばす</summary>
        public CellSetting SkipFirstLineCell {
            get {
                return this.m_oSkipFirstLineCell;
            }
            set {
                this.m_oSkipFirstLineCell = value;
            }
        }
        
        /// <summary>引用符</summary>
        public CellSetting QuotationCell {
            get {
                return this.m_oQuotationCell;
            }
            set {
                this.m_oQuotationCell = value;
            }
        }
        
        /// <summary>ヘッダ項目数</summary>
        public CellSetting HeaderCountCell {
            get {
                return this.m_oHeaderCountCell;
            }
            set {
                this.m_oHeaderCountCell = value;
            }
        }
        
        /// <summary>行の項目数</summary>
        public CellSetting RowItemCountCell {
            get {
                return this.m_oRowItemCountCell;
            }
            set {
                this.m_oRowItemCountCell = value;
            }
        }
        
        /// <summary>行数</summary>
        public CellSetting RowCountCell {
            get {
                return this.m_oRowCountCell;
            }
            set {
                this.m_oRowCountCell = value;
            }
        }
        
        /// <summary>行末まで読む</summary>
        public CellSetting ReadLineEndCell {
            get {
                return this.m_oReadLineEndCell;
            }
            set {
                this.m_oReadLineEndCell = value;
            }
        }
    }
    
    /// <summary>
    /// 仕様書に共通の基本項目のセル
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class BasicDataCells {
        
        /// <summary>
        /// Used by all four sheet kinds. A change here alters the expected file layout for every
        /// template at once.
        /// </summary>
        private CellSetting m_oCreateDateCell;
        
        private CellSetting m_oUserNameCell;
        
        private CellSetting m_oFormatNameCell;
        
        private CellSetting m_oSheetTypeCell;
        
        /// <summary>作成日</summary>
        public CellSetting CreateDateCell {
            get {
                return this.m_oCreateDateCell;
            }
            set {
                this.m_oCreateDateCell = value;
            }
        }
        
        /// <summary>作成者</summary>
        public CellSetting UserNameCell {
            get {
                return this.m_oUserNameCell;
            }
            set {
                this.m_oUserNameCell = value;
            }
        }
        
        /// <summary>フォーマット名</summary>
        public CellSetting FormatNameCell {
            get {
                return this.m_oFormatNameCell;
            }
            set {
                this.m_oFormatNameCell = value;
            }
        }
        
        /// <summary>用紙種別</summary>
        public CellSetting SheetTypeCell {
            get {
                return this.m_oSheetTypeCell;
            }
            set {
                this.m_oSheetTypeCell = value;
            }
        }
    }
    
    /// <summary>
    /// 値や表・画像を書き込むセル
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telrivia.co.jp/MLV5/ExcelSettings.xsd")]
    public class CellSetting {
        
        /// <summary>
        /// Kept as the string read from the file. It is not parsed or checked as an A1 address or a
        /// defined name here, and it is null when the element is missing.
        /// </summary>
        private string m_sCellName;
        
        /// <summary>セル名（A1 形式または名前付きセル）</summary>
        public string CellName {
            get {
                return this.m_sCellName;
            }
            set {
                this.m_sCellName = value;
            }
        }
    }
}
