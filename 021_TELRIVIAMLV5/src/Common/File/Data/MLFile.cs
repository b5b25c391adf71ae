/*
 * Holds one application document, such as a layout, head/tail, global, global table, global check
 * table or sort file, as an XML-serializable object. The typed constructor creates only the
 * sections each file type uses and leaves the rest null. Each backing-field property reports
 * changes through NotifyPropertyChanged. ShouldSerialize methods keyed on CreatorProductName
 * decide which newer elements XmlSerializer writes. The other members walk these sections: they
 * test whether a file fits compact or basic settings, collect and rebase referenced file paths
 * through ExchangePath, repair Windows font errors, keep an update history capped at
 * Const.HistoryMax, and compare file versions. Many of these walkers catch exceptions and return a
 * fallback, so a partly built object gives false, null or an unchanged path instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Log;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// MLFile のクラスです。
    /// </summary>
    [Serializable]    
    [XmlRoot(Namespace = "http://www.telrivia.co.jp/MLV5/MLFile", ElementName = "MLFile")]
    public class MLFile : MLDataBase
    {
        #region Private Variable

        /// <summary>作成製品名</summary>
        private string m_sCreatorProductName;
        /// <summary>作成製品バージョン</summary>
        private string m_sCreatorProductVersion;
        /// <summary>ファイルタイプ</summary>
        private EnumFileType m_eFileType;
        /// <summary>印刷先</summary>
        private EnumPrintDestination m_ePrintDestination;
        /// <summary>デザイン情報</summary>
        private DesignSettings m_oDesignSettings;
        /// <summary>入力情報</summary>
        private InputSettings m_oInputSettings;
        /// <summary>最終番号</summary>
        private int m_nLastVariableNumber;
        /// <summary>変数情報</summary>
        private ArrayOfVariable m_oVariables;
        /// <summary>テーブル情報</summary>
        private ArrayOfTable m_oTables;
        /// <summary>照合テーブル情報</summary>
        private ArrayOfCheckTable m_oCheckTables;
        /// <summary>描画情報</summary>
        private ArrayOfGraphic m_oGraphics;
        /// <summary>仕分け情報</summary>
        private SortSettings m_oSortSettings;
        /// <summary>ファイルバージョン</summary>
        private int m_nFileVersion = Const.ApplicationFileVersion;
        /// <summary>MLファイルバージョン</summary>
        private int m_nMLFileVersion = Const.ApplicationFileVersionMLV6;
        /// <summary>デフォルトプリンタ</summary>
        private string m_sDefaultPrinter = string.Empty;
        /// <summary>クラウドプリンタ名</summary>
        private string m_sCloudPrinterName = string.Empty;
        /// <summary>クラウドプリンタデバイス名</summary>
        private string m_sCloudPrinterDeviceName = string.Empty;
        /// <summary>クラウドプリンタデバイスID</summary>
        private int m_nCloudPrinterDeviceID = -1;
        /// <summary>クラウドプリンタのプリンターグループのフィルター条件</summary>
        private string m_sCloudPrinterGroupFilter = string.Empty;
        /// <summary>クラウドプリンタのプリンターグループのGUID</summary>
        private string m_sCloudPrinterGroupID = string.Empty;
        /// <summary>クラウドプリンタのプリンターグループ名</summary>
        private string m_sCloudPrinterGroupName = string.Empty;
        /// <summary>コードページ名</summary>
        private string m_sCodePageName = "Shift_JIS";
        /// <summary>ファイル情報</summary>
        private FileInfoSettings m_oFileInfoSettings = new FileInfoSettings();
        /// <summary>更新経歴</summary>
        private UpdateHistory m_oUpdateHistory = new UpdateHistory();
        /// <summary>バックアップ設定</summary>
        private BackupSettings m_oBackupSettings = new BackupSettings();
        /// <summary>最終コール画像設定</summary>
        private LastCallGraphicSettings m_oLastCallGraphicSettings = new LastCallGraphicSettings();

        #endregion Private Variable

        #region Constructor

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public MLFile()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="eFileType">ファイルタイプ</param>
        public MLFile(EnumFileType eFileType)
        {
            // A new file is always stamped with the MLV6 product name, the same string as
            // ApplicationCreatorProductNameMLV6. Because of that, every ShouldSerialize method
            // keyed on the creator name returns true for freshly created files, and IsMLV6Layout
            // is true.
            this.CreatorProductName = "MLV6";
            try
            {
                // The version comes from the file of the executing assembly. EscapedCodeBase is
                // turned into a Uri so that LocalPath gives a plain file-system path for
                // FileVersionInfo. Any failure along this chain, such as an unreadable file, is
                // caught below and leaves an empty version string instead of aborting
                // construction.
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                this.CreatorProductVersion = fvi.ProductVersion;
            }
            catch
            {
                this.CreatorProductVersion = string.Empty;
            }
            this.CodePageName = "Shift_JIS";

            // Each file type gets only the sections it uses, and the sections not created here
            // stay null. Callers therefore have to null-check sections per type; for example,
            // HasGlobalObject reads InputSettings only for Layout. A type not listed in the switch
            // gets no sections, and FileType is never assigned, so it keeps the zero value of
            // EnumFileType.
            switch (eFileType)
            {
                case EnumFileType.Layout:
                    // Layout is the only type that receives design, input, variables, tables,
                    // check tables and graphics together. Its SortSettings stays null.
                    this.FileType = eFileType;
                    this.DesignSettings = new DesignSettings();
                    this.InputSettings = new InputSettings();
                    this.Variables = new ArrayOfVariable();
                    this.Tables = new ArrayOfTable();
                    this.CheckTables = new ArrayOfCheckTable();
                    this.Graphics = new ArrayOfGraphic();

                    break;
                // HeadTail files carry only a design and variables. InputSettings stays null,
                // which is why HasGlobalObject skips the input check for this type.
                case EnumFileType.HeadTail:
                    this.FileType = eFileType;
                    this.DesignSettings = new DesignSettings();
                    this.Variables = new ArrayOfVariable();

                    break;
                // Global files hold shared variables and graphics but no design, so the
                // design-walking members below find DesignSettings null for them.
                case EnumFileType.Global:
                    this.FileType = eFileType;
                    this.Variables = new ArrayOfVariable();
                    this.Graphics = new ArrayOfGraphic();

                    break;
                // GlobalTable files hold only the table collection.
                case EnumFileType.GlobalTable:
                    this.FileType = eFileType;
                    this.Tables = new ArrayOfTable();

                    break;
                // GlobalCheckTable files hold only the check-table collection.
                case EnumFileType.GlobalCheckTable:
                    this.FileType = eFileType;
                    this.CheckTables = new ArrayOfCheckTable();

                    break;
                // Sort files get input settings and sort settings built with the true argument;
                // every other section stays null.
                case EnumFileType.Sort:
                    this.FileType = eFileType;
                    this.InputSettings = new InputSettings();
                    this.SortSettings = new SortSettings(true);
                    break;
            }
        }

        #endregion Constructor

        #region Public Property

        /// <summary>
        /// m_sCreatorProductName のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CreatorProductName
        {
            get { return this.m_sCreatorProductName; }
            set
            {
                // Assigning the value already stored does nothing and raises no notification. Each
                // backing-field setter in this class follows the same compare-then-notify pattern.
                // For strings the comparison is by value and case-sensitive, so "mlv6" replacing
                // "MLV6" does notify.
                if (value != this.m_sCreatorProductName)
                {
                    this.m_sCreatorProductName = value;
                    NotifyPropertyChanged("CreatorProductName");
                }
            }
        }

        /// <summary>
        /// m_sCreatorProductVersion のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CreatorProductVersion
        {
            get { return this.m_sCreatorProductVersion; }
            set
            {
                if (value != this.m_sCreatorProductVersion)
                {
                    this.m_sCreatorProductVersion = value;
                    NotifyPropertyChanged("CreatorProductVersion");
                }
            }
        }

        /// <summary>
        /// m_eFileType のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public EnumFileType FileType
        {
            get { return this.m_eFileType; }
            set
            {
                if (value != this.m_eFileType)
                {
                    this.m_eFileType = value;
                    NotifyPropertyChanged("FileType");
                }
            }
        }

        /// <summary>
        /// ファイルバージョンを取得・設定します。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int FileVersion
        {
            // Starts at Const.ApplicationFileVersion from the field initializer and is replaced
            // when the loaded XML contains the element. IsFileVersionAtLeast compares against this
            // value, and so does GetFileFormatFileVersion for files not identified as MLV6.
            get { return this.m_nFileVersion; }
            set
            {
                if (value != this.m_nFileVersion)
                {
                    m_nFileVersion = value;
                    NotifyPropertyChanged("FileVersion");
                }
            }
        }

        /// <summary>
        /// MLファイルバージョンを取得・設定します。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int MLFileVersion
        {
            // Starts at Const.ApplicationFileVersionMLV6. When a loaded document has no
            // MLFileVersion element, XmlSerializer leaves the initializer value in place, so such
            // a file reads as the current MLV6 file version.
            get { return this.m_nMLFileVersion; }
            set
            {
                if (value != this.m_nMLFileVersion)
                {
                    m_nMLFileVersion = value;
                    NotifyPropertyChanged("MLFileVersion");
                }
            }
        }
        /// <summary>
        /// MLファイルバージョンのシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeMLFileVersion()
        {
            // XmlSerializer calls a ShouldSerialize method for the matching property and omits the
            // element when it returns false. The name test ignores case, so "mlv6" also counts
            // here, even though IsMLV6Layout compares case-sensitively and would return false for
            // the same file.
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// アプリケーションのファイルバージョンのシリアライズが行われるか判断する処理です。
        /// </summary>
        [XmlIgnore]
        public static int ApplicationFileVersion
        {
            // Static properties are never written by XmlSerializer. They expose the Const values
            // to callers outside this class.
            get { return Const.ApplicationFileVersion; }
        }
        /// <summary>
        /// アプリケーションのファイルバージョンMLV6のシリアライズが行われるか判断する処理です。
        /// </summary>
        [XmlIgnore]
        public static int ApplicationFileVersionMLV6
        {
            get { return Const.ApplicationFileVersionMLV6; }
        }

        /// <summary>
        /// MLV5で作成されたレイアウトか判断するための文字
        /// </summary>
        [XmlIgnore]
        public static string ApplicationCreatorProductNameMLV5
        {
            // The string is the enum member name, "MLV5". IsMLV5Layout compares it with
            // CreatorProductName case-sensitively.
            get { return EnumMLFileFormat.MLV5.ToString(); }
        }

        /// <summary>
        /// MLV6で作成されたレイアウトか判断するための文字
        /// </summary>
        [XmlIgnore]
        public static string ApplicationCreatorProductNameMLV6
        {
            get { return EnumMLFileFormat.MLV6.ToString(); }
        }

        /// <summary>
        /// 空白を保持するための xml:space 属性
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "xml:space")]
        public string xmlspace = "preserve";

        /// <summary>
        /// アプリケーションのファイル形式
        /// </summary>
        [XmlIgnore]
        public static EnumMLFileFormat ApplicationFileFormat
        {
            // A fixed format value that does not depend on any loaded file.
            get { return EnumMLFileFormat.MLV6; }
        }

        /// <summary>
        /// m_sDefaultPrinter のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string DefaultPrinter
        {
            // Starts as an empty string, not null, so string comparisons and serialization see an
            // empty element for new files.
            get { return this.m_sDefaultPrinter; }
            set
            {
                if (value != this.m_sDefaultPrinter)
                {
                    this.m_sDefaultPrinter = value;
                    NotifyPropertyChanged("DefaultPrinter");
                }
            }
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public string OldDefaultPrinter { get; set; }

        /// <summary>
        /// m_sCloudPrinterName のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterName
        {
            get { return this.m_sCloudPrinterName; }
            set
            {
                if (value != this.m_sCloudPrinterName)
                {
                    this.m_sCloudPrinterName = value;
                    NotifyPropertyChanged("CloudPrinterName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタ名のシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeCloudPrinterName()
        {
            // Same creator-name rule as MLFileVersion. For a file whose creator is not MLV6, none
            // of the cloud printer elements are written, and they keep their initializer values
            // when such a file is read back.
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterName { get; set; }

        /// <summary>
        /// m_sCloudPrinterDeviceName のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterDeviceName
        {
            get { return this.m_sCloudPrinterDeviceName; }
            set
            {
                if (value != this.m_sCloudPrinterDeviceName)
                {
                    this.m_sCloudPrinterDeviceName = value;
                    NotifyPropertyChanged("CloudPrinterDeviceName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタデバイス名のシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeCloudPrinterDeviceName()
        {
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterDeviceName { get; set; }

        /// <summary>
        /// m_nCloudPrinterDeviceID のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int CloudPrinterDeviceID
        {
            // Starts at -1 from the field initializer rather than 0.
            get { return this.m_nCloudPrinterDeviceID; }
            set
            {
                if (value != this.m_nCloudPrinterDeviceID)
                {
                    this.m_nCloudPrinterDeviceID = value;
                    NotifyPropertyChanged("CloudPrinterDeviceID");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタデバイスIDのシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeCloudPrinterDeviceID()
        {
            // XmlSerializer has no IsNullable handling for a value type such as int, so this
            // method is the only thing that keeps the element out of non-MLV6 files.
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public int OldCloudPrinterDeviceID { get; set; }

        /// <summary>
        /// m_ePrintDestination のプロパティ取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public EnumPrintDestination PrintDestination
        {
            get { return this.m_ePrintDestination; }
            set
            {
                if (value != this.m_ePrintDestination)
                {
                    this.m_ePrintDestination = value;
                    NotifyPropertyChanged("PrintDestination");
                }
            }
        }
        /// <summary>
        /// Keeps PrintDestination out of the XML unless CreatorProductName equals MLV6 ignoring
        /// case, matching the cloud printer fields.
        /// </summary>
        public bool ShouldSerializePrintDestination()
        {
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public EnumPrintDestination OldPrintDestination { get; set; }

        /// <summary>
        /// クラウドプリンタのプリンターグループのGUIDを取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterGroupID
        {
            get { return this.m_sCloudPrinterGroupID; }
            set
            {
                // The operands are reversed compared with the other setters, but the result is the
                // same: a new value is stored and notified only when it differs.
                if (this.m_sCloudPrinterGroupID != value)
                {
                    this.m_sCloudPrinterGroupID = value;
                    NotifyPropertyChanged("CloudPrinterGroupID");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタのプリンターグループGUIDのシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeCloudPrinterGroupID()
        {
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterGroupID { get; set; }

        /// <summary>
        /// クラウドプリンタのプリンターグループのフィルター条件を取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterGroupFilter
        {
            get { return this.m_sCloudPrinterGroupFilter; }
            set
            {
                if (this.m_sCloudPrinterGroupFilter != value)
                {
                    this.m_sCloudPrinterGroupFilter = value;
                    NotifyPropertyChanged("CloudPrinterGroupFilter");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタのプリンターグループのフィルター条件のシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeCloudPrinterGroupFilter()
        {
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterGroupFilter { get; set; }

        /// <summary>
        /// クラウドプリンタのプリンターグループ名を取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterGroupName
        {
            get { return this.m_sCloudPrinterGroupName; }
            set
            {
                if (this.m_sCloudPrinterGroupName != value)
                {
                    this.m_sCloudPrinterGroupName = value;
                    NotifyPropertyChanged("CloudPrinterGroupName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタのプリンターグループ名のシリアライズが行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeCloudPrinterGroupName()
        {
            return string.Equals(CreatorProductName, ApplicationCreatorProductNameMLV6, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元の情報。情報の受け渡し用
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterGroupName { get; set; }

        /// <summary>
        /// コードページ名を取得・設定を行います。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CodePageName
        {
            // Defaults to Shift_JIS both in the field initializer and in the typed constructor.
            get { return this.m_sCodePageName; }
            set
            {
                if (this.m_sCodePageName != value)
                {
                    m_sCodePageName = value;
                    NotifyPropertyChanged("CodePageName");
                }
            }
        }

        /// <summary>
        /// ファイル情報を取得・設定します。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public FileInfoSettings FileInfoSettings
        {
            // Created by the field initializer. UpdatePathSetting and UpdatePathSettingOnPrint
            // read FileInfoSettings.PathType on every rebase, so assigning null here would make
            // those calls throw.
            get { return m_oFileInfoSettings; }
            set
            {
                if (value != m_oFileInfoSettings)
                {
                    m_oFileInfoSettings = value;
                    NotifyPropertyChanged("FileInfoSettings");
                }
            }
        }

        /// <summary>
        /// デザイン情報を取得・設定します。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(DesignSettings), IsNullable = true)]
        public DesignSettings DesignSettings
        {
            // IsNullable = true makes XmlSerializer write a null DesignSettings as an element
            // marked xsi:nil instead of leaving it out. File types without a design round-trip as
            // null.
            get { return m_oDesignSettings; }
            set
            {
                if (value != m_oDesignSettings)
                {
                    m_oDesignSettings = value;
                    NotifyPropertyChanged("DesignSettings");
                }
            }
        }

        /// <summary>
        /// 入力情報を取得・設定します。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(InputSettings), IsNullable = true)]
        public InputSettings InputSettings
        {
            get { return m_oInputSettings; }
            set
            {
                if (value != m_oInputSettings)
                {
                    m_oInputSettings = value;
                    NotifyPropertyChanged("InputSettings");
                }
            }
        }

        /// <summary>
        /// 最終番号を取得・設定します。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int LastVariableNumber
        {
            // A plain counter with no range checks here. Clone copies it, and
            // ConvertHeadTailFromLayout leaves it unchanged while replacing Variables.
            get { return m_nLastVariableNumber; }
            set
            {
                if (value != m_nLastVariableNumber)
                {
                    m_nLastVariableNumber = value;
                    NotifyPropertyChanged("LastVariableNumber");
                }
            }
        }

        /// <summary>
        /// 変数情報を取得・設定します。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Variable.Data", Type = typeof(VariableItem), IsNullable = true)]
        public ArrayOfVariable Variables
        {
            // XmlArrayItem places each VariableItem in the Variable.Data namespace. Nullable items
            // are written as nil elements.
            get { return m_oVariables; }
            set
            {
                if (value != m_oVariables)
                {
                    m_oVariables = value;
                    NotifyPropertyChanged("Variables");
                }
            }
        }
        /// <summary>
        /// テーブル情報を取得・設定します。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Table.Data", Type = typeof(TELRIVIA.MLV5.Common.Table.Data.Table))]
        public ArrayOfTable Tables
        {
            get { return m_oTables; }
            set
            {
                if (value != m_oTables)
                {
                    m_oTables = value;
                    NotifyPropertyChanged("Tables");
                }
            }
        }

        /// <summary>
        /// 照合テーブル情報を取得・設定します。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.CheckTable.Data", Type = typeof(CheckTable.Data.CheckTable))]
        public ArrayOfCheckTable CheckTables
        {
            get { return m_oCheckTables; }
            set
            {
                if (value != m_oCheckTables)
                {
                    m_oCheckTables = value;
                    NotifyPropertyChanged("CheckTables");
                }
            }
        }
        /// <summary>
        /// 描画情報を取得・設定します。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Graphic.Data", Type = typeof(TELRIVIA.MLV5.Common.Graphic.Data.Graphic), IsNullable = false)]
        public ArrayOfGraphic Graphics
        {
            get { return m_oGraphics; }
            set
            {
                if (value != m_oGraphics)
                {
                    m_oGraphics = value;
                    NotifyPropertyChanged("Graphics");
                }
            }
        }
        /// <summary>
        /// 仕分け情報を取得・設定します。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Sort.Data", Type = typeof(TELRIVIA.MLV5.Common.Sort.Data.SortSettings), IsNullable = true)]
        public SortSettings SortSettings
        {
            get { return m_oSortSettings; }
            set
            {
                if (value != m_oSortSettings)
                {
                    m_oSortSettings = value;
                    NotifyPropertyChanged("SortSettings");
                }
            }
        }

        /// <summary>
        /// バックアップ設定を取得・設定します。
        /// </summary>
        public BackupSettings BackupSettings
        {
            // With no XmlElement attribute, the default element name BackupSettings in the root
            // namespace is used.
            get { return m_oBackupSettings; }
            set
            {
                if (value != m_oBackupSettings)
                {
                    m_oBackupSettings = value;
                    NotifyPropertyChanged("BackupSettings");
                }
            }
        }
        /// <summary>
        /// バックアップ設定をを取得・設定が行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeBackupSettings()
        {
            // IsFileVersionAtLeast is called without bCheckComponent, so it returns true
            // immediately and BackupSettings is always serialized.
            return IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6);
        }

        /// <summary>
        /// 最終コール画像設定を取得・設定します。
        /// </summary>
        public LastCallGraphicSettings LastCallGraphicSettings
        {
            get { return m_oLastCallGraphicSettings; }
            set
            {
                if (value != m_oLastCallGraphicSettings)
                {
                    m_oLastCallGraphicSettings = value;
                    NotifyPropertyChanged("LastCallGraphicSettings");
                }
            }
        }
        /// <summary>
        /// 最終コール画像設定を取得・設定が行われるか判断する処理です。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeLastCallGraphicSettings()
        {
            // Same as above: the default bCheckComponent of false makes this return true, so
            // LastCallGraphicSettings is always serialized whatever the version number.
            return IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6);
        }

        /// <summary>
        /// アプリケーションが更新された経歴
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.File.Data", Type = typeof(UpdateHistory), IsNullable = false)]
        public UpdateHistory UpdateHistory
        {
            // Starts as a new UpdateHistory. SetUpdateHistory, GetLastUpdateHistory and
            // IsTrialLastUpdate each return a fallback when it is null.
            get{ return m_oUpdateHistory; }
            set
            {
                if (value != m_oUpdateHistory)
                {
                    m_oUpdateHistory = value;
                    NotifyPropertyChanged("UpdateHistory");
                }
            }
        }

        /// <summary>
        /// 設定コンパクト化対応済みチェック
        /// </summary>
        [XmlIgnore]
        public bool CanCompactSettings
        {
            get
            {
                // The checks run in order and the first disqualifying setting returns false. If
                // any nested object is null where it is dereferenced, for example
                // PrintOperationSettings, the exception is caught and the result is also false.
                try
                {
                    #region デザイン設定

                    if (DesignSettings != null)
                    {
                        // A file that points at a global information file is never treated as
                        // compactable.
                        if (!string.IsNullOrEmpty(DesignSettings.GlobalInformationFile))
                        {
                            return false;
                        }
                        
                        // 両面印刷
                        if (DesignSettings.MultipleSettings != null)
                        {
                            // Multiple (double-sided) printing disqualifies the file, regardless
                            // of what the individual objects report.
                            if (DesignSettings.MultipleSettings.IsMultiple)
                            {
                                return false;
                            }
                        }

                        #region 表面

                        // 設定コンパクト化対応していないデザインオブジェクト
                        if (DesignSettings.FrontSettings != null)
                        {
                            // Count() > 0 walks the whole sequence even after a match; the result
                            // is the same as asking whether any front object reports it cannot
                            // compact.
                            if (DesignSettings.FrontSettings.DesignObjects
                                .Where(oItem => !oItem.CanCompactSetting).Count() > 0)
                            {
                                return false;
                            }

                            // 条件印刷
                            if (DesignSettings.FrontSettings.DesignObjects
                                .Where(oItem => oItem.PrintMode == EnumPrintMode.Condition)
                                .Count() > 0)
                            {
                                // Any front object printed conditionally disqualifies the file,
                                // even if that object itself reports CanCompactSetting.
                                return false;
                            }
                        }

                        #endregion 表面

                        #region 裏面

                        // 設定コンパクト化対応していないデザインオブジェクト
                        if (DesignSettings.BackSettings != null)
                        {
                            // The back side repeats both front checks, and only when BackSettings
                            // exists.
                            if (DesignSettings.BackSettings.DesignObjects
                                .Where(oItem => !oItem.CanCompactSetting).Count() > 0)
                            {
                                return false;
                            }

                            // 条件印刷
                            if (DesignSettings.BackSettings.DesignObjects
                                .Where(oItem => oItem.PrintMode == EnumPrintMode.Condition)
                                .Count() > 0)
                            {
                                return false;
                            }
                        }
                        #endregion 裏面
                    }

                    #endregion デザイン設定

                    #region 変数記号

                    // Variables are checked per item with the same CanCompactSetting flag that
                    // design objects use.
                    if (this.Variables != null)
                    {
                        // 設定コンパクト化対応していない変数記号
                        if (this.Variables.Where(oItem => !oItem.CanCompactSetting).Count() > 0)
                        {
                            return false;
                        }
                    }

                    #endregion 変数記号

                    #region 入力

                    // Only the header and tail output flags are read. PrintOperationSettings and
                    // HeaderTailSettings are dereferenced without null checks, so a missing one
                    // ends in the catch with false.
                    if (InputSettings != null)
                    {
                        #region 印刷設定

                        #region ヘッダー設定

                        // A layout that writes a header file disqualifies compaction.
                        if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                        {
                            return false;
                        }

                        #endregion ヘッダー設定

                        #region フッタ設定

                        // Likewise, tail output disqualifies compaction.
                        if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                        {
                            return false;
                        }

                        #endregion フッタ設定
                        #endregion 印刷設定
                    }

                    #endregion 入力

                    // Reached only when no design, variable or input check returned false.
                    return true;
                }
                catch
                {
                }
                // Any exception in the checks above makes the file count as not compactable.
                return false;
            }
        }

        /// <summary>
        /// 簡易設定対応済みチェック
        /// </summary>
        [XmlIgnore]
        public bool CanBasicSetting
        {
            get
            {
                // A narrower test than CanCompactSettings: it looks only at the CanBasicSetting
                // flag of front and back design objects and variables. It ignores multiple
                // printing, the global information file, conditional printing and header or tail
                // output.
                try
                {
                    #region デザイン設定

                    if (DesignSettings != null)
                    {
                        #region 表面

                        // 簡易設定対応していないデザインオブジェクト
                        if (DesignSettings.FrontSettings != null)
                        {
                            if (DesignSettings.FrontSettings.DesignObjects
                                .Where(oItem => !oItem.CanBasicSetting).Count() > 0)
                            {
                                return false;
                            }
                        }

                        #endregion 表面

                        #region 裏面

                        // 簡易設定対応していないデザインオブジェクト
                        if (DesignSettings.BackSettings != null)
                        {
                            if (DesignSettings.BackSettings.DesignObjects
                                .Where(oItem => !oItem.CanBasicSetting).Count() > 0)
                            {
                                return false;
                            }
                        }
                        #endregion 裏面
                    }

                    #endregion デザイン設定

                    #region 変数記号

                    if (this.Variables != null)
                    {
                        // 簡易設定対応していない変数記号
                        if (this.Variables.Where(oItem => !oItem.CanBasicSetting).Count() > 0)
                        {
                            return false;
                        }
                    }

                    #endregion 変数記号

                    // Every design object and variable reported CanBasicSetting.
                    return true;
                }
                catch
                {
                }
                // An exception while checking, such as a null DesignObjects collection, is
                // reported as not supporting basic settings.
                return false;
            }
        }

        /// <summary>
        /// 体験版が保存したかをチェック
        /// true = 前回保存が体験版であったと判定される
        /// </summary>
        [XmlIgnore]
        public bool IsTrialLastUpdate
        {
            get
            {
                // A missing UpdateHistory or missing Create entry returns false, meaning not
                // trial. Any exception returns true, so a read failure is treated as trial.
                try
                {
                    if (UpdateHistory == null)
                    {
                        return false;
                    }

                    if (UpdateHistory.Create == null)
                    {
                        return false;
                    }
                    
                    //最終保存情報が存在しない場合は、Createを参照
                    if (UpdateHistory.Logs != null && UpdateHistory.Logs.Count > 0 && UpdateHistory.Logs.Last() != null)
                    {
                        // Reads the element at the end of Logs. SetUpdateHistory inserts new
                        // entries at index 0 and trims from the end, so this is the entry at the
                        // far end from index 0.
                        return UpdateHistory.Logs.Last().IsTrial;
                    }
                    else
                    {
                        // With an empty or null Logs list, or a null last entry, the trial flag of
                        // the creation record decides the result.
                        return UpdateHistory.Create.IsTrial;
                    }
                }
                catch
                {
                }
                // Reached only through the catch, so a failure reads as a trial save.
                return true;
            }
        }
        #endregion Public Property

        #region Public Method

        /// <summary>
        /// オブジェクトの複製を行います。
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The parameterless constructor creates no sections, so every value and section is
            // copied explicitly below. Fields not assigned here, such as xmlspace, keep their
            // initializer values.
            MLFile oItem = new MLFile();

            #region プロパティのコピー

            // Plain values are copied as they are, including the XmlIgnore Old* values, so a clone
            // keeps the pending previous printer settings that serialization would drop.
            oItem.CreatorProductName = this.CreatorProductName;
            oItem.CreatorProductVersion = this.CreatorProductVersion;
            oItem.FileType = this.FileType;
            oItem.FileVersion = this.FileVersion;
            oItem.MLFileVersion = this.MLFileVersion;
            oItem.DefaultPrinter = this.DefaultPrinter;
            oItem.OldDefaultPrinter = this.OldDefaultPrinter;
            oItem.CloudPrinterName = this.CloudPrinterName;
            oItem.CloudPrinterDeviceName = this.CloudPrinterDeviceName;
            oItem.CloudPrinterDeviceID = this.CloudPrinterDeviceID;
            oItem.PrintDestination = this.PrintDestination;
            oItem.CloudPrinterGroupID = this.CloudPrinterGroupID;
            oItem.CloudPrinterGroupFilter = this.CloudPrinterGroupFilter;
            oItem.CloudPrinterGroupName = this.CloudPrinterGroupName;
            oItem.OldCloudPrinterName = this.OldCloudPrinterName;
            oItem.OldCloudPrinterDeviceName = this.OldCloudPrinterDeviceName;
            oItem.OldCloudPrinterDeviceID = this.OldCloudPrinterDeviceID;
            oItem.OldPrintDestination = this.OldPrintDestination;
            oItem.OldCloudPrinterGroupFilter = this.OldCloudPrinterGroupFilter;
            oItem.OldCloudPrinterGroupName = this.OldCloudPrinterGroupName;
            oItem.OldCloudPrinterGroupID = this.OldCloudPrinterGroupID;
            oItem.LastVariableNumber = this.LastVariableNumber;
            oItem.CodePageName = this.CodePageName;

            // Each section is deep-copied through its own Clone and cast with as. A null section
            // stays null, and a Clone result of another type would also become null.
            if (this.FileInfoSettings != null)
            {
                oItem.FileInfoSettings = this.FileInfoSettings.Clone() as FileInfoSettings;
            }
            else
            {
                oItem.FileInfoSettings = null;
            }
            if (this.DesignSettings != null)
            {
                oItem.DesignSettings = this.DesignSettings.Clone() as DesignSettings;
            }
            else
            {
                oItem.DesignSettings = null;
            }
            if (this.InputSettings != null)
            {
                oItem.InputSettings = this.InputSettings.Clone() as InputSettings;
            }
            else
            {
                oItem.InputSettings = null;
            }
            if (this.Variables != null)
            {
                oItem.Variables = this.Variables.Clone() as ArrayOfVariable;
            }
            else
            {
                oItem.Variables = null;
            }

            if (this.Tables != null)
            {
                oItem.Tables = this.Tables.Clone() as ArrayOfTable;
            }
            else
            {
                oItem.Tables = null;
            }

            if (this.CheckTables != null)
            {
                oItem.CheckTables = this.CheckTables.Clone() as ArrayOfCheckTable;
            }
            else
            {
                oItem.CheckTables = null;
            }

            if (this.Graphics != null)
            {
                oItem.Graphics = this.Graphics.Clone() as ArrayOfGraphic;
            }
            else
            {
                oItem.Graphics = null;
            }

            if (this.SortSettings != null)
            {
                oItem.SortSettings = this.SortSettings.Clone() as SortSettings;
            }
            else
            {
                oItem.SortSettings = null;
            }

            if (this.UpdateHistory != null)
            {
                oItem.UpdateHistory = this.UpdateHistory.Clone() as UpdateHistory;
            }
            else
            {
                oItem.UpdateHistory = null;
            }

            // These two sections are cloned without a null check. They are non-null from the field
            // initializers unless a caller has assigned null to them.
            oItem.BackupSettings = this.BackupSettings.Clone() as BackupSettings;

            oItem.LastCallGraphicSettings = this.LastCallGraphicSettings.Clone() as LastCallGraphicSettings;
            #endregion プロパティのコピー

            // The clone shares no section objects with the source, as far as each section's Clone
            // goes.
            return oItem;
        }
        /// <summary>
        /// Turns a Layout or V4Layout file into a head/tail file in place. It empties the design
        /// objects and groups on both sides but keeps the rest of the design settings, resets
        /// variables and update history, and drops input, tables, check tables, graphics and sort
        /// settings. It returns false for any other type, or when a step throws.
        /// </summary>
        public bool ConvertHeadTailFromLayout()
        {
            try
            {
                if (this.FileType == EnumFileType.Layout || this.FileType == EnumFileType.V4Layout)
                {
                    // FileType is switched before the design is touched. If DesignSettings is
                    // null, the exception that follows returns false with FileType already set to
                    // HeadTail and nothing else changed.
                    this.FileType = EnumFileType.HeadTail;

                    // The collections are replaced with new empty ones rather than cleared, so any
                    // outside code holding the old collection keeps its items.
                    if (this.DesignSettings.FrontSettings != null)
                    {
                        this.DesignSettings.FrontSettings.DesignObjects = new ArrayOfDesignObject();
                        this.DesignSettings.FrontSettings.DesignGroups = new ArrayOfDesignGroup();
                    }
                    if (this.DesignSettings.BackSettings != null)
                    {
                        this.DesignSettings.BackSettings.DesignObjects = new ArrayOfDesignObject();
                        this.DesignSettings.BackSettings.DesignGroups = new ArrayOfDesignGroup();
                    }

                    // Input settings are set to null because a head/tail file carries none; this
                    // matches the HeadTail branch of the typed constructor.
                    this.InputSettings = null;

                    // Variables get a new empty collection, not null, as HeadTail files expect a
                    // variables section.
                    this.Variables = new ArrayOfVariable();

                    this.Tables = null;
                    this.CheckTables = null;
                    this.Graphics = null;

                    this.SortSettings = null;

                    // The converted file starts a fresh history, so Create is null until the next
                    // SetUpdateHistory call.
                    this.UpdateHistory = new UpdateHistory();
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// 参照しているファイル一覧を取得する処理です。
        /// </summary>
        /// <returns></returns>
        public List<string> GetReferFileNames(bool bResetFilePath = false)
        {
            // Collects each referenced global check table, header, tail and global table file
            // once, in the order first met. With bResetFilePath it also cuts each stored path down
            // to its file name. Names are collected before the reset, so the list still holds the
            // original paths.
            List<string> oRetList = new List<string>();
            try
            {
                #region デザイン設定
                // Front design objects are read without checking FrontSettings for null. A null
                // there throws and the catch returns null for the whole call.
                if (DesignSettings != null)
                {
                    #region 表面

                    // 条件印刷
                    foreach (string sFileName in DesignSettings.FrontSettings.DesignObjects
                        .Where(oItem => oItem.PrintMode.Equals(EnumPrintMode.Condition) &&
                            oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable)
                        .Select(oItem => oItem.PrintConditionSettings.GlobalCheckFileName))
                    {
                        // Duplicates are dropped with List.Contains, which compares strings
                        // exactly. "C:\Data\A.chk" and "c:\data\a.chk" are therefore both kept.
                        if (!oRetList.Contains(sFileName))
                        {
                            oRetList.Add(sFileName);
                        }
                    }

                    // ファイルパス変更
                    if (bResetFilePath)
                    {
                        // The front reset covers every object whose condition type is
                        // GlobalCheckTable, whatever its print mode.
                        foreach (DesignObject oItem in DesignSettings.FrontSettings.DesignObjects
                            .Where(oItem => oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable))
                        {
                            if (oItem.PrintConditionSettings != null)
                            {
                                // Path.GetFileName keeps only the last segment; for example,
                                // "C:\Data\check.ctb" is stored as "check.ctb".
                                oItem.PrintConditionSettings.GlobalCheckFileName = Path.GetFileName(oItem.PrintConditionSettings.GlobalCheckFileName);
                            }
                        }
                    }
                    #endregion 表面

                    #region 裏面

                    // 条件印刷
                    if (DesignSettings.BackSettings != null)
                    {
                        // The back side is optional here, unlike the front, and is skipped when
                        // BackSettings is null.
                        foreach (string sFileName in DesignSettings.BackSettings.DesignObjects
                            .Where(oItem => oItem.PrintMode.Equals(EnumPrintMode.Condition) &&
                                oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable)
                            .Select(oItem => oItem.PrintConditionSettings.GlobalCheckFileName))
                        {
                            if (!oRetList.Contains(sFileName))
                            {
                                oRetList.Add(sFileName);
                            }
                        }

                        // ファイルパス変更
                        if (bResetFilePath)
                        {
                            // The back reset uses the same filter as the back collection:
                            // conditional print mode plus a GlobalCheckTable condition.
                            foreach (DesignObject oItem in DesignSettings.BackSettings.DesignObjects
                                .Where(oItem => oItem.PrintMode.Equals(EnumPrintMode.Condition) &&
                                    oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable))
                            {
                                if (oItem.PrintConditionSettings != null)
                                {
                                    oItem.PrintConditionSettings.GlobalCheckFileName = Path.GetFileName(oItem.PrintConditionSettings.GlobalCheckFileName);
                                }
                            }
                        }
                    }
                    #endregion 裏面
                }
                #endregion デザイン設定

                #region 入力
                // Header and tail names are added only when their output flag is set, so an unused
                // file name is neither listed nor reset.
                if (InputSettings != null)
                {
                    #region ヘッダー設定

                    if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                    {
                        // The header file name is added as stored, which may be a full or relative
                        // path depending on PathType.
                        string sFileName = InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName;

                        if (!oRetList.Contains(sFileName))
                        {
                            oRetList.Add(sFileName);
                        }

                        // ファイルパス変更
                        if (bResetFilePath)
                        {
                            // The header path is reset only after its original value has been
                            // added to the result.
                            InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName = Path.GetFileName(InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName);
                        }
                    }
                    #endregion ヘッダー設定

                    #region フッタ設定
                    // Same handling for the tail file as for the header.
                    if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                    {
                        string sFileName = InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName;

                        if (!oRetList.Contains(sFileName))
                        {
                            oRetList.Add(sFileName);
                        }

                        // ファイルパス変更
                        if (bResetFilePath)
                        {
                            InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName = Path.GetFileName(InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName);
                        }
                    }
                    #endregion フッタ設定

                    #region 入力項目
                    // 入力項目毎の情報を取得。
                    List<TELRIVIA.MLV5.Common.Input.Data.Input> oInputList = InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);

                    // GetInputItems with the All mask returns the input items from the input
                    // objects. A null result skips the table and check-table scan.
                    if (oInputList != null)
                    {
                        // テーブル表示
                        foreach (string sFileName in oInputList
                            .Where(oItem => oItem.TableDisplaySettings.IsTableDisplay &&
                                oItem.TableDisplaySettings.TableReference == EnumTableReference.Global)
                            .Select(oItem => oItem.TableDisplaySettings.GlobalTableFile))
                        {
                            // Only items that show a table and reference a global table contribute
                            // a file name.
                            if (!oRetList.Contains(sFileName))
                            {
                                oRetList.Add(sFileName);
                            }
                        }

                        // ファイルパス変更
                        if (bResetFilePath)
                        {
                            // The reset filter does not require IsTableDisplay, so a global table
                            // path is shortened even on items that do not currently display a
                            // table.
                            foreach (TELRIVIA.MLV5.Common.Input.Data.Input oItem in oInputList
                                .Where(oItem => oItem.TableDisplaySettings.TableReference == EnumTableReference.Global))
                            {
                                if (oItem.TableDisplaySettings != null)
                                {
                                    // TableDisplaySettings is null-checked here, but the Where
                                    // filter above already dereferenced it, so a null would have
                                    // thrown before this point.
                                    oItem.TableDisplaySettings.GlobalTableFile = Path.GetFileName(oItem.TableDisplaySettings.GlobalTableFile);
                                }
                            }
                        }

                        // その他チェック - 照合テーブル
                        IEnumerable<CheckTableSettings> oCheckTableSettingsList = oInputList
                            .Where(oItem => oItem.InputCheckSettings.IsInputCheck &&
                                oItem.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                            .Select(oItem => oItem.InputCheckSettings.OtherCheckTypeSettings).Cast<CheckTableSettings>();

                        // ファイル名取得
                        foreach (string sFileName in oCheckTableSettingsList
                            .Where(oItem => oItem.CheckTableReference == EnumCheckTableReference.Global)
                            .Select(oItem => oItem.GlobalCheckTableFile))
                        {
                            // oCheckTableSettingsList is a deferred query that is re-run for each
                            // loop. Cast<CheckTableSettings> throws if an item's
                            // OtherCheckTypeSettings is another type, and the catch then returns
                            // null for the whole call.
                            if (!oRetList.Contains(sFileName))
                            {
                                oRetList.Add(sFileName);
                            }
                        }

                        // ファイルパス変更
                        if (bResetFilePath)
                        {
                            // The reset runs the same query again; it changes only
                            // GlobalCheckTableFile, which the filter does not read, so the same
                            // items are visited.
                            foreach (CheckTableSettings oItem in oCheckTableSettingsList
                                .Where(oItem => oItem.CheckTableReference == EnumCheckTableReference.Global))
                            {
                                if (oItem.GlobalCheckTableFile != null)
                                {
                                    // As with other paths, only the file name is kept, for example
                                    // "D:\Shared\list.ctb" becomes "list.ctb".
                                    oItem.GlobalCheckTableFile = Path.GetFileName(oItem.GlobalCheckTableFile);
                                }
                            }
                        }
                    }
                    #endregion 入力項目
                }
                #endregion 入力

                #region 変数記号
                // Variables contribute only when table conversion is enabled and the table
                // reference is Global.
                if (this.Variables != null)
                {
                    // 参照テーブル
                    foreach (string sFileName in this.Variables.Where(oItem =>
                                oItem.EditParameter.TableConvertSettings.IsEnabled &&
                                oItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Global)
                        .Select(oItem => oItem.EditParameter.TableConvertSettings.GlobalTableFile))
                    {
                        // Variable table files share the same duplicate check as every earlier
                        // source, so a table used by both an input and a variable appears once.
                        if (!oRetList.Contains(sFileName))
                        {
                            oRetList.Add(sFileName);
                        }
                    }

                    // ファイルパス変更
                    if (bResetFilePath)
                    {
                        // ファイルパス変更
                        foreach (VariableItem oItem in this.Variables.Where(oItem =>
                                oItem.EditParameter.TableConvertSettings.IsEnabled &&
                                oItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Global))
                        {
                            if (oItem.EditParameter.TableConvertSettings != null)
                            {
                                // TableConvertSettings was already dereferenced by the filter, so
                                // this null check never sees null.
                                oItem.EditParameter.TableConvertSettings.GlobalTableFile = Path.GetFileName(oItem.EditParameter.TableConvertSettings.GlobalTableFile);
                            }
                        }
                    }
                }
                #endregion 変数記号

                // A successful walk returns the list, which may be empty when nothing refers to
                // another file.
                return oRetList;
            }
            catch
            {
                // Any failure returns null, not the names gathered so far. Paths already shortened
                // before the failure stay shortened.
                return null;
            }
        }
        /// <summary>
        /// パス設定情報を基に各パスの更新を行います。
        /// </summary>
        /// <param name="sPreviousFolder">変更前フォルダ</param>
        /// <param name="sAfterFolder">変更後フォルダ</param>
        /// <returns></returns>
        public bool UpdatePathSetting(string sPreviousFolder, string sAfterFolder)
        {
            // Rebases every stored file path against sAfterFolder according to
            // FileInfoSettings.PathType, section by section, then the print-time paths. Changes
            // are made in place, and an exception part way through leaves the earlier sections
            // already changed while returning false.
            try
            {
                #region Design
                if (DesignSettings != null)
                {
                    // PathType is read once for the design pass; the later sections read
                    // this.FileInfoSettings.PathType again on each call.
                    EnumPathType ePathType = this.FileInfoSettings.PathType;

                    #region 設定元と現行の同一処理

                    // sPreviousFolder is used only in this design call; every other section is
                    // rebased through ExchangePath with sAfterFolder alone.
                    DesignSettings.UpdateFilePathSetting(ePathType, sPreviousFolder, sAfterFolder);
                    #endregion 設定元と現行の同一処理
                }
                #endregion Design

                #region Input
                if (InputSettings != null)
                {
                    // An empty image name is skipped so that ExchangePath does not turn it into a
                    // path.
                    if (!string.IsNullOrEmpty(InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName))
                    {
                        InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName = ExchangePath(
                            InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName, sAfterFolder, this.FileInfoSettings.PathType);
                    }
                    // 入力項目
                    foreach (InputObject oItem in InputSettings.InputObjects)
                    {
                        // Input objects are handled by their type value and cast to the matching
                        // class. An object whose type does not match its class would throw
                        // InvalidCastException and end the whole update with false.
                        if (oItem.InputObjectType == EnumInputObjectType.Input)
                        {
                            TELRIVIA.MLV5.Common.Input.Data.Input oInput = (TELRIVIA.MLV5.Common.Input.Data.Input)oItem;

                            // テーブル表示
                            if (oInput.HasVariableTable || oInput.IsDirectTable)
                            {
                                // Only global table references are paths; local tables live inside
                                // this file and need no rebasing.
                                if (oInput.TableDisplaySettings.TableReference == EnumTableReference.Global)
                                {
                                    oInput.TableDisplaySettings.GlobalTableFile = ExchangePath(
                                        oInput.TableDisplaySettings.GlobalTableFile, sAfterFolder, this.FileInfoSettings.PathType);
                                }
                            }

                            // その他制御とチェック - 照合テーブル
                            if (oInput.InputCheckSettings.IsInputCheck &&
                                oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                            {
                                // OtherCheckTypeSettings is cast directly, so it has to be
                                // CheckTableSettings whenever OtherCheckType is CheckTable.
                                CheckTableSettings oCheckTable = (CheckTableSettings)oInput.InputCheckSettings.OtherCheckTypeSettings;

                                if (oCheckTable.CheckTableReference == EnumCheckTableReference.Global)
                                {
                                    oCheckTable.GlobalCheckTableFile = ExchangePath(
                                        oCheckTable.GlobalCheckTableFile, sAfterFolder, this.FileInfoSettings.PathType);
                                }
                            }
                        }
                        // 画像
                        if (oItem.InputObjectType == EnumInputObjectType.Image)
                        {
                            TELRIVIA.MLV5.Common.Input.Data.Image oImgage = (TELRIVIA.MLV5.Common.Input.Data.Image)oItem;
                            // Image file names are rebased unconditionally, including empty ones.
                            oImgage.FileName = ExchangePath(oImgage.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                        }
                        if (oItem.InputObjectType == EnumInputObjectType.Button)
                        {
                            TELRIVIA.MLV5.Common.Input.Data.Button oButton = (TELRIVIA.MLV5.Common.Input.Data.Button)oItem;
                            // A button's application path follows its own start method, converted
                            // to a path type, rather than the file's PathType. Its button image
                            // still uses the file's PathType.
                            oButton.ApplicationName = ExchangePath(oButton.ApplicationName, sAfterFolder, Library.ChangeStartMethodToPathType(oButton.StartMethod));
                            oButton.ButtonImageSettings.FileName = ExchangePath(oButton.ButtonImageSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                        }
                    }
                }
                #endregion Input

                #region Variable
                // 参照テーブル
                if (Variables != null)
                {
                    // The selected TableConvertSettings objects are changed directly, so each
                    // variable's settings are updated in place.
                    foreach (TableConvertSettings oSetting in Variables.Where(oItem =>
                            oItem.EditParameter.TableConvertSettings.IsEnabled &&
                            oItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Global)
                    .Select(oItem => oItem.EditParameter.TableConvertSettings))
                    {
                        oSetting.GlobalTableFile = ExchangePath(oSetting.GlobalTableFile, sAfterFolder, this.FileInfoSettings.PathType);
                    }
                }
                #endregion Variable

                #region Table
                if (Tables != null)
                {
                    // A table can hold both a fixed-field source and an Excel source; each
                    // non-empty file name is rebased independently.
                    foreach (TELRIVIA.MLV5.Common.Table.Data.Table oItem in Tables)
                    {
                        // 固定テーブル
                        if (oItem.FieldSettings != null && !string.IsNullOrEmpty(oItem.FieldSettings.FileName))
                        {
                            oItem.FieldSettings.FileName = ExchangePath(oItem.FieldSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                        }
                        // Excelテーブル
                        if (oItem.ExcelSettings != null && !string.IsNullOrEmpty(oItem.ExcelSettings.FileName))
                        {
                            oItem.ExcelSettings.FileName = ExchangePath(oItem.ExcelSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                        }
                    }
                }
                #endregion Table

                #region Sort
                if (SortSettings != null)
                {
                    // 仕分けレイアウト情報
                    foreach (LayoutInfo oItem in SortSettings.LayoutInfos)
                    {
                        // Sort layout entries and judge values are rebased without empty checks.
                        // SortSettings.LayoutInfos and LayoutJudgeInfo must be non-null, or the
                        // catch returns false.
                        oItem.FileName = ExchangePath(oItem.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                    }

                    // 仕分け判定情報
                    foreach (LayoutJudgeValue oItem in SortSettings.LayoutJudgeInfo.JudgeValues)
                    {
                        // Judge value file names follow the same rule as the layout entries above.
                        oItem.FileName = ExchangePath(oItem.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                    }
                }
                #endregion Sort

                // The print-time paths are rebased last, through the same method that is callable
                // on its own.
                UpdatePathSettingOnPrint(sAfterFolder);

                return true;
            }
            catch
            {
                // No rollback happens: paths rebased before the exception keep their new values.
                return false;
            }
        }
        /// <summary>
        /// 印刷時のパス設定情報を更新する処理です。
        /// </summary>
        /// <param name="sAfterFolder"></param>
        public void UpdatePathSettingOnPrint(string sAfterFolder)
        {
            // Rebases only the external input file and the enabled header and tail files. It has
            // no try block, so callers other than UpdatePathSetting see its exceptions.
            if (InputSettings != null)
            {
                // An empty external file name is left empty.
                if (!string.IsNullOrEmpty(InputSettings.ExternalFileSettings.FileName))
                {
                    InputSettings.ExternalFileSettings.FileName = ExchangePath(InputSettings.ExternalFileSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                }
                // Header and tail names are rebased only when their output flag is on, the same
                // rule GetReferFileNames uses.
                if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                {
                    InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName = ExchangePath(InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName, sAfterFolder, this.FileInfoSettings.PathType);
                }
                if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                {
                    InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName = ExchangePath(InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName, sAfterFolder, this.FileInfoSettings.PathType);
                }
            }
        }
        /// <summary>
        /// WindowsFontエラーあり
        /// </summary>
        /// <param name="verifyForFontErrorsOnly"></param>
        /// <param name="designObjectHasFontError"></param>
        /// <param name="inputObjectHasFontError"></param>
        /// <param name="designItemsWithFontErrors"></param>
        /// <param name="inputItemsWithFontErrors"></param>
        /// <returns></returns>
        public bool WindowsFontRecovery(bool verifyForFontErrorsOnly, out bool designObjectHasFontError, out bool inputObjectHasFontError, out IEnumerable<DesignObject> designItemsWithFontErrors, out IEnumerable<InputObject> inputItemsWithFontErrors)
        {
            // The out values start as false and null. With no DesignSettings,
            // designItemsWithFontErrors stays null; with no InputSettings,
            // inputItemsWithFontErrors stays null.
            designObjectHasFontError = false;
            inputObjectHasFontError = false;
            designItemsWithFontErrors = null;
            inputItemsWithFontErrors = null;

            List<DesignObject> oDesignObsWithFontErrors = new List<DesignObject>();

            if (DesignSettings != null)
            {
                // フォントエラーがあったデザインオブジェクト取得
                if (DesignSettings.FrontSettings != null)
                {
                    IEnumerable<DesignObject> designItemsWithFontErrorsOps;

                    // Front and back are processed by the same helper. Each call reports whether
                    // that side had any flagged object and returns the flagged objects.
                    designObjectHasFontError = this.DesignFontRecoveryProcessor(verifyForFontErrorsOnly, this.DesignSettings.FrontSettings, out designItemsWithFontErrorsOps);
                    oDesignObsWithFontErrors.AddRange(designItemsWithFontErrorsOps);
                }

                if (DesignSettings.BackSettings != null)
                {
                    IEnumerable<DesignObject> designItemsWithFontErrorsOps;

                    // Non-short-circuit | makes the back side run, and its items get collected,
                    // even when the front already reported an error.
                    designObjectHasFontError = designObjectHasFontError | this.DesignFontRecoveryProcessor(verifyForFontErrorsOnly, DesignSettings.BackSettings, out designItemsWithFontErrorsOps);
                    oDesignObsWithFontErrors.AddRange(designItemsWithFontErrorsOps);
                }

                // The combined list holds the front items first, then the back items, each as
                // captured before recovery.
                designItemsWithFontErrors = oDesignObsWithFontErrors;
            }

            if (InputSettings != null)
            {
                // The input item sequence returned here is a deferred query, so it is re-evaluated
                // each time the caller enumerates it, unlike the design list.
                inputObjectHasFontError = this.InputFontRecoveryProcessor(verifyForFontErrorsOnly, this.InputSettings, out inputItemsWithFontErrors);
            }

            // True means neither design nor input objects had a font error; any error gives false,
            // whether or not recovery ran.
            return !(designObjectHasFontError || inputObjectHasFontError);
        }

        /// <summary>
        /// 更新履歴を設定
        /// </summary>
        /// <param name="oItem"></param>
        /// <returns></returns>
        public bool SetUpdateHistory(UpdateHistoryItem oItem)
        {
            // Records a save: the first call sets Create, and every call puts the item at the
            // front of Logs. A null Logs list throws and the catch returns false.
            try
            {
                // 投入バージョンが古く、ロードしきれていない場合はfalse
                if (this.UpdateHistory == null)
                {
                    return false;
                }

                // 新規作成バージョン
                if (this.UpdateHistory.Create == null)
                {
                    // Create is filled only once, so later calls never replace the creation
                    // record.
                    this.UpdateHistory.Create = oItem;
                }

                // Index 0 always holds the newest item; GetLastUpdateHistory reads it from there.
                this.UpdateHistory.Logs.Insert(0, oItem);

                // Oldest entries are removed from the end until Const.HistoryMax remain. With 100
                // entries, inserting a new one gives 101 and one removal brings it back to 100.
                while (this.UpdateHistory.Logs.Count > Const.HistoryMax)
                {
                    this.UpdateHistory.Logs.RemoveAt(this.UpdateHistory.Logs.Count - 1);
                }
                // The same item object may now be both Create and Logs[0].
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 最後に保存したアプリケーションのバージョンを取得
        /// </summary>
        /// <returns></returns>
        public string GetLastUpdateApplicationVersion()
        {
            //更新履歴がない場合は、作成時のバージョン
            string sVersion = this.m_sCreatorProductVersion;

            // A file with no logged saves reports the creator version set when it was first built.
            UpdateHistoryItem oHistory = GetLastUpdateHistory();
            if (oHistory != null)
            {
                sVersion = oHistory.ApplicationVersion;
            }

            return sVersion;
        }

        /// <summary>
        /// 最終更新履歴を取得
        /// </summary>
        /// <returns></returns>
        public UpdateHistoryItem GetLastUpdateHistory()
        {
            // Returns the item at index 0 of Logs, which SetUpdateHistory makes the newest. A null
            // history, an empty list or an exception returns null.
            try
            {
                // 投入バージョンが古く、ロードしきれていない場合はnull
                if (this.UpdateHistory == null)
                {
                    return null;
                }

                // 更新がされていない場合はnull
                if (this.UpdateHistory.Logs.Count <= 0)
                {
                    return null;
                }
                // Count was checked above, so index 0 exists.
                return this.UpdateHistory.Logs[0];
            }
            catch
            {
            }

            return null;
        }

        
        /// <summary>
        /// 対象が外部参照を行っているか
        /// trueはグローバル系を持っている
        /// </summary>
        /// <returns></returns>
        public bool HasGlobalObject()
        {
            // Only Layout and HeadTail files are examined; every other type returns false.
            // DesignSettings and Variables are dereferenced without null checks, so they must
            // exist for these two types, as the typed constructor creates them.
            if (this.FileType == EnumFileType.Layout || this.FileType == EnumFileType.HeadTail)
            {
                if (this.DesignSettings.FrontSettings != null)
                {
                    if (this.DesignSettings.FrontSettings.DesignObjects.HasGlobalVariable())
                    {
                        return true;
                    }
                    if (this.DesignSettings.FrontSettings.DesignObjects.HasGlobalGraphic())
                    {
                        return true;
                    }
                }
                if (this.DesignSettings.BackSettings != null)
                {
                    if (this.DesignSettings.BackSettings.DesignObjects.HasGlobalVariable())
                    {
                        return true;
                    }
                    if (this.DesignSettings.BackSettings.DesignObjects.HasGlobalGraphic())
                    {
                        return true;
                    }
                }
                // InputSettings is consulted only for Layout, since HeadTail files have none.
                if (this.FileType == EnumFileType.Layout && this.InputSettings.InputObjects.HasGlobalVariable())
                {
                    return true;
                }
                // Variables are checked for global graphics and global external characters after
                // the design and input checks; the first match returns true.
                if (this.Variables.HasGlobalGraphic())
                {
                    return true;
                }
                if (this.Variables.HasGlobalExternalChar())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// デフォルトサイズ設定
        /// </summary>
        public static bool SetGraphicDefaultSize(MLFile oLayoutFile, MLFile oGlobalFile)
        {
            // A null layout, or a file that is neither Layout nor HeadTail, returns false without
            // changes.
            if (oLayoutFile == null)
            {
                return false;
            }

            // レイアウトまたはヘッドテールの場合のみ処理
            if (oLayoutFile.FileType != EnumFileType.Layout && oLayoutFile.FileType != EnumFileType.HeadTail)
            {
                return false;
            }

            bool bRetFlag = false;
            if (oLayoutFile.DesignSettings.FrontSettings != null && oLayoutFile.DesignSettings.FrontSettings.DesignObjects != null)
            {
                // The global file's Graphics is passed only when a global file is given; otherwise
                // global calls cannot be resolved and are left as they are.
                bRetFlag = SetGraphicDefaultSize(oLayoutFile.DesignSettings.FrontSettings.DesignObjects, oLayoutFile.Graphics, (oGlobalFile == null) ? null : oGlobalFile.Graphics);
            }

            if (oLayoutFile.DesignSettings.BackSettings != null && oLayoutFile.DesignSettings.BackSettings.DesignObjects != null)
            {
                bRetFlag = SetGraphicDefaultSize(oLayoutFile.DesignSettings.BackSettings.DesignObjects, oLayoutFile.Graphics, (oGlobalFile == null) ? null : oGlobalFile.Graphics);
            }

            return bRetFlag;
        }
        /// <summary>
        /// 保存時に不要な情報を削除します
        /// </summary>
        public void RemoveUnusedInfobySave()
        {
            // IsFileVersionAtLeast is called without bCheckComponent and returns true, so
            // bIsOldLayout is false and only the HF condition below can clear settings.
            bool bIsOldLayout = !IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6);

            #region コレクタに保存する設定を整理 (MLV5ファイルと相互運用に関する情報)

            if (this.DesignSettings != null && this.DesignSettings.FrontSettings != null && this.DesignSettings.FrontSettings.DesignObjects != null)
            {
                foreach (DesignObject oDesign in this.DesignSettings.FrontSettings.DesignObjects)
                {
                    // Only front design objects are examined, and only those typed as Rfid.
                    if (oDesign.ObjectType == EnumObjectType.Rfid)
                    {
                        Rfid oDesignRfid = oDesign as Rfid;

                        // UHF band settings are dropped when the object's band is HF. Setting them
                        // to null keeps them out of the saved XML.
                        if (oDesignRfid.CommunicationBandSettings != null &&
                            oDesignRfid.CommunicationBandSettings is UHFSettings &&
                           (oDesignRfid.CommunicationBand == EnumCommunicationBand.HF || bIsOldLayout))
                        {
                            // 方式がHFの場合、保存しない　または　MLV5互換設定で保存しない場合
                            oDesignRfid.CommunicationBandSettings = null;
                        }
                    }
                }
            }

            #endregion コレクタに保存する設定を整理 (MLV5ファイルと相互運用に関する情報)
        }
        /// <summary>
        /// 指定ファイルバージョンとソフトのバージョンを比較
        /// falseは元のファイルのほうが少ない値
        /// </summary>
        /// <returns></returns>
        public bool IsFileVersionAtLeast(int nFileVersion, EnumMLFileFormat eMLFileFormat, bool bCheckComponent = false)
        {
            // With the default bCheckComponent of false, every call returns true without looking
            // at the file, which is how the ShouldSerialize methods and RemoveUnusedInfobySave
            // call it.
            if (!bCheckComponent)
            {
                return true;
            }

            if (this == null)
            {
                return false;
            }

            //最低のバージョンより小さな場合は false
            if (nFileVersion < 1)
            {
                // A requested version below 1 always returns false.
                return false;
            }

            // The file counts as MLV5 only when CreatorProductName is exactly "MLV5". Any other
            // value, including null or an unknown name, is treated as MLV6.
            EnumMLFileFormat et = IsMLV5Layout() ? EnumMLFileFormat.MLV5 : EnumMLFileFormat.MLV6;

            // If the file's format compares below the requested one, it cannot meet the request. A
            // request for MLV5 on a file treated as MLV6 always ends in false, through this test
            // or the final else.
            if (et < eMLFileFormat)
            {
                return false;
            }
            else if (et == EnumMLFileFormat.MLV5 ||
                (eMLFileFormat == EnumMLFileFormat.MLV6 && FileVersion != ApplicationFileVersion))
            {
                //旧のままのチェック値

                //少ない値の場合はfalse
                if (this.FileVersion < nFileVersion)
                {
                    // The legacy counter FileVersion is compared when the file is MLV5, or when
                    // MLV6 is requested and FileVersion differs from Const.ApplicationFileVersion.
                    return false;
                }
            }
            else if (eMLFileFormat == EnumMLFileFormat.MLV6)
            {
                //新しい情報のチェック値

                //少ない値の場合はfalse
                if (this.MLFileVersion < nFileVersion)
                {
                    // For an MLV6 file with FileVersion equal to Const.ApplicationFileVersion,
                    // MLFileVersion is compared instead. With MLFileVersion 10, a request for (9,
                    // MLV6) passes and a request for (11, MLV6) returns false.
                    return false;
                }
            }
            else
            {
                // Reached only for a requested format the branches above do not cover.
                return false;
            }

            return true;
        }

        /// <summary>
        /// MLV5レイアウトか判定
        /// </summary>
        /// <returns></returns>
        public bool IsMLV5Layout()
        {
            // Case-sensitive exact match; a null creator name gives false.
            return ApplicationCreatorProductNameMLV5.Equals(this.m_sCreatorProductName);
        }

        /// <summary>
        /// MLV6レイアウトか判定
        /// </summary>
        /// <returns></returns>
        public bool IsMLV6Layout()
        {
            return ApplicationCreatorProductNameMLV6.Equals(this.m_sCreatorProductName);
        }

        /// <summary>
        /// カレントのファイル種別・ファイルバージョンを取得
        /// </summary>
        /// <returns></returns>
        public (EnumMLFileFormat eFileFormat, int ApplicationFileVersion, int nFileVersion) GetFileFormatFileVersion()
        {
            // TryParse is case-sensitive here. On failure eFileFormat stays at the zero value of
            // EnumMLFileFormat, and a numeric string would parse as that number.
            Enum.TryParse(this.CreatorProductName, out EnumMLFileFormat eFileFormat);
            int nApplicationFileVersion = ApplicationFileVersion;
            int nFileVersion = this.FileVersion;

            // For MLV6 the pair becomes (Const.ApplicationFileVersionMLV6, MLFileVersion);
            // otherwise it is (Const.ApplicationFileVersion, FileVersion). An MLV6 file with
            // MLFileVersion 8 returns (MLV6, 10, 8).
            if (eFileFormat == EnumMLFileFormat.MLV6)
            {
                nApplicationFileVersion = ApplicationFileVersionMLV6;
                nFileVersion = this.MLFileVersion;
            }
            return (eFileFormat, nApplicationFileVersion, nFileVersion);
        }

        /// <summary>
        /// True only for a file whose creator is exactly MLV6 and whose print settings have
        /// DetachPrintingInfo set. A missing InputSettings or print settings object is caught and
        /// read as false.
        /// </summary>
        public bool IsDetachPrintingInfo()
        {
            try
            {
                return ( IsMLV6Layout() && InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion Public Method

        #region Public Static Method    

        /// <summary>
        /// RootPathが異なっているかチェック
        /// 同じならば相対パスになる
        /// 違う場合にはRootPathから始まる絶対パスになる
        /// ExchangePath済みであればそのまま相対パスを返す
        /// </summary>
        /// <param name="sSettingPath">チェック対象のファイルのパス</param>
        /// <param name="sBasePath">基礎となるPath</param>
        /// <param name="ePathType">パス種別</param>
        /// <returns></returns>
        public static string ExchangePath(string sSettingPath, string sBasePath, EnumPathType ePathType)
        {
            // Converts sSettingPath for sBasePath according to ePathType. Relative mode turns
            // rooted paths on the same root into relative ones; any other mode turns relative
            // paths into rooted ones. Paths already in the target form are returned unchanged, and
            // any exception also returns the input.
            try
            {
                // ルートから始まるパス
                if (Path.IsPathRooted(sSettingPath))
                {
                    if (ePathType == EnumPathType.Relative)
                    {
                        // Roots are compared as plain strings. A setting on "D:\" against a base
                        // on "C:\" stays absolute, and so does "c:\" against "C:\".
                        if (Path.GetPathRoot(sBasePath) != Path.GetPathRoot(sSettingPath))
                        {
                            return sSettingPath;
                        }

                        // Same root: the path becomes relative to sBasePath through LibString.
                        return LibString.GetRelativePathFromBaseFolder(sBasePath, sSettingPath);
                    }
                    else
                    {
                        return sSettingPath;
                    }
                }
                else
                {
                    // An already relative path, or a null one (IsPathRooted returns false for
                    // null), is returned unchanged in Relative mode.
                    if (ePathType == EnumPathType.Relative)
                    {
                        return sSettingPath;
                    }
                    else
                    {
                        // In the non-relative mode a relative path is resolved against sBasePath
                        // through LibString.
                        return LibString.GetRootedPathFromBaseFolder(sBasePath, sSettingPath);
                    }
                }
            }
            catch
            {
            }
            // Only the catch reaches this line, so a failing conversion leaves the stored path as
            // it was.
            return sSettingPath;
        }
        #endregion Public Static Method

        #region Private Static Method

        /// <summary>
        /// デザインオブジェクトのデフォルトサイズを設定
        /// </summary>
        /// <param name="DesignObjects"></param>
        /// <param name="LocalGraphics"></param>
        /// <param name="GlobalGraphics"></param>
        /// <returns></returns>
        private static bool SetGraphicDefaultSize(ArrayOfDesignObject DesignObjects, ArrayOfGraphic LocalGraphics, ArrayOfGraphic GlobalGraphics)
        {
            // Brings DefaultSize of graphic design objects in line with their current sizes. It
            // returns true if at least one object's DefaultSize changed, and false for a null or
            // graphic-free collection.
            if (DesignObjects == null)
            {
                return false;
            }

            ///<summary>描画オブジェクトのみ取得</summary>
            IEnumerable<Design.Data.Graphic> oDesignGraphicItems = DesignObjects.Where(oItem => oItem.ObjectType == EnumObjectType.Graphic && oItem as Design.Data.Graphic != null).Select(oItem => oItem as Design.Data.Graphic);
            // Objects are kept only when the type is Graphic and the as cast succeeds. Count() < 1
            // runs the query once more before the loop runs it again.
            if (oDesignGraphicItems == null || oDesignGraphicItems.Count() < 1)
            {
                return false;
            }

            ///<summary>戻り値用</summary>
            bool bRetFlag = false;

            ///<summary>更新処理</summary>
            foreach (Design.Data.Graphic oItem in oDesignGraphicItems)
            {
                // Normal graphics entered through MLGraphicEntry, and preset calls, take their
                // pasted pixel size as the default.
                if ((oItem.GraphicType == EnumGraphicType.Normal && (oItem.EntryMethod == EnumEntryMethod.MLGraphicEntry))
                    || (oItem.GraphicType == EnumGraphicType.Call && (oItem.CallType == EnumCallType.Preset))
                   )
                {
                    //デフォルトサイズと保存サイズが一致する場合は、スルー
                    if (oItem.DefaultSize.Width == oItem.PastePixelWidth &&
                        oItem.DefaultSize.Height == oItem.PastePixelHeight)
                    {
                        // Unchanged sizes are skipped so they do not set the return flag.
                        continue;
                    }
                    else
                    {
                        // For example, DefaultSize 100x50 with a pasted size of 120x50 becomes
                        // 120x50 and the method returns true.
                        bRetFlag = true;
                    }

                    //スタイルによって違うのは面倒なので、最終保存サイズをデフォルトサイズに転換
                    oItem.DefaultSize = new IntSize(oItem.PastePixelWidth, oItem.PastePixelHeight);
                }
                else if (oItem.GraphicType == EnumGraphicType.Call)
                {
                    //スタイルによって違うのは面倒なので、最終保存サイズをデフォルトサイズに転換
                    Common.Graphic.Data.Graphic oGraphic = null;

                    // Local and global calls look up the called graphic by CallName in the
                    // matching collection. A missing collection or a name not found leaves
                    // oGraphic null and the object untouched.
                    switch (oItem.CallType)
                    {
                        ///<summary>プリセットの場合はデフォの呼出は不可なので - スルー</summary>
                        case EnumCallType.Preset:
                            continue;
                        case EnumCallType.Local:
                            if (LocalGraphics != null) { oGraphic = LocalGraphics.GetGraphic(oItem.CallName); }
                            break;
                        case EnumCallType.Global:
                            if (GlobalGraphics != null) { oGraphic = GlobalGraphics.GetGraphic(oItem.CallName); }
                            break;
                    }
                    // The default comes from the stored graphic's pixel size, not from the pasted
                    // size used for presets above.
                    if (oGraphic != null)
                    {
                        //デフォルトサイズと保存サイズが一致する場合は、スルー
                        if (oItem.DefaultSize.Width == oGraphic.PixelWidth &&
                            oItem.DefaultSize.Height == oGraphic.PixelHeight)
                        {
                            continue;
                        }
                        else
                        {
                            bRetFlag = true;
                        }
                        // The size is replaced only when it differs from the graphic's pixel size,
                        // and that change sets the return flag.
                        oItem.DefaultSize = new IntSize(oGraphic.PixelWidth, oGraphic.PixelHeight);
                    }
                }
            }

            // Changes made before a later object is skipped are kept; the flag only reports
            // whether any happened.
            return bRetFlag;
        }
        /// <summary>
        /// 指定デザインFONTエラーチェック
        /// </summary>
        /// <param name="verificationOnly"></param>
        /// <param name="designObjectSettings"></param>
        /// <param name="itemsWithFontErrors"></param>
        /// <returns></returns>
        private bool DesignFontRecoveryProcessor(bool verificationOnly, DesignObjectSettings designObjectSettings, out IEnumerable<DesignObject> itemsWithFontErrors)
        {
            // Returns true when any object on this side was flagged IsWindowsFontError. In
            // verification-only mode it stops at the first flagged object without repairing it;
            // otherwise it repairs every flagged object and then those flagged
            // IsWindowsFontErrorOnNotUse.
            bool bIsWindowsFontError = false;

            // This out value is a snapshot taken before recovery, so it keeps every object that
            // had IsWindowsFontError set when the check began.
            itemsWithFontErrors = designObjectSettings.DesignObjects.Where(oItem => oItem.IsWindowsFontError).ToList();

            // Iterating the snapshot list means recovery cannot change which objects this loop
            // visits.
            foreach (DesignObject oItem in itemsWithFontErrors)
            {
                bIsWindowsFontError = true;
                if (verificationOnly)
                {
                    // 全フォント検証前に終了する
                    return bIsWindowsFontError;
                }
                // Reached only when verification is off, so every flagged object is repaired.
                oItem.WindowsFontRecovery();
            }
            if (verificationOnly)
            {
                return bIsWindowsFontError;
            }

            // This second pass runs only in repair mode. It also covers objects whose font error
            // concerns settings not in use, which the first pass did not select.
            foreach (DesignObject oItem in designObjectSettings.DesignObjects.Where(oItem => oItem.IsWindowsFontErrorOnNotUse))
            {
                // すべての変数則クリア
                oItem.WindowsFontRecovery();
            }

            return bIsWindowsFontError;
        }
        /// <summary>
        /// 入力FONTエラーチェック
        /// </summary>
        /// <param name="verificationOnly"></param>
        /// <param name="inputSettings"></param>
        /// <param name="inputWindowsFontErrorItems"></param>
        /// <returns></returns>
        private bool InputFontRecoveryProcessor(bool verificationOnly, InputSettings inputSettings, out IEnumerable<InputObject> inputWindowsFontErrorItems)
        {
            // Same flow as the design helper, but the out sequence is not copied into a list.
            bool bIsWindowsFontError = false;

            // Because the Where query is deferred, a caller enumerating the out value after repair
            // sees only the objects still flagged at that moment.
            inputWindowsFontErrorItems = inputSettings.InputObjects.Where(oItem => oItem.IsWindowsFontError);

            foreach (InputObject oItem in inputWindowsFontErrorItems)
            {
                bIsWindowsFontError = true;
                if (verificationOnly)
                {
                    // 全フォント検証前に終了する
                    return bIsWindowsFontError;
                }
                oItem.WindowsFontRecovery();
            }
            if (verificationOnly)
            {
                return bIsWindowsFontError;
            }

            // As on the design side, objects flagged only for unused settings are repaired after
            // the main loop, and only in repair mode.
            foreach (InputObject oItem in inputSettings.InputObjects.Where(oItem => oItem.IsWindowsFontErrorOnNotUse))
            {
                // すべての変数則クリア
                oItem.WindowsFontRecovery();
            }

            // The result reflects the IsWindowsFontError pass alone; the second pass never changes
            // it.
            return bIsWindowsFontError;
        }
        #endregion Private Static Method

        #region Const Variable

        /// <summary>
        /// 定数値
        /// </summary>
        private class Const
        {
            /// <summary>アプリケーションのファイルバージョン</summary>
            public const int ApplicationFileVersion = 9999;
            /// <summary>アプリケーションのファイルバージョンMLV6</summary>
            public const int ApplicationFileVersionMLV6 = 10;
            /// <summary>更新起数</summary>
            public const int HistoryMax = 100;
        }

        #endregion Const Variable
    }
}
