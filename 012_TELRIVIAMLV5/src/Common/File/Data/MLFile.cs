/*
 * Holds the whole content of one label file (layout, head/tail, shared, table, check-table or sort
 * file) as an object graph that XmlSerializer reads and writes under the MLFile root element. The
 * constructor that takes a file type decides which sub-settings exist: a section that is not
 * created stays null, and code that walks the file (path rewriting, reference collection,
 * compaction checks) treats null as "section absent". Every property setter stores the value and
 * calls NotifyPropertyChanged only when the value differs. The printer-destination and
 * cloud-printer elements, and MLFileVersion, are written only when CreatorProductName equals the
 * MLV6 format name, through XmlSerializer's ShouldSerialize convention. The class also deep-clones
 * itself, converts a layout into a head/tail file, switches stored paths between relative and
 * absolute, repairs missing Windows fonts, keeps a bounded update history and fills in default
 * sizes of graphic objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;
using ArrayOfCheckTable = TELRIVIA.MLV5.Common.CheckTable.Data.ArrayOfCheckTable;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// MLファイル。
    /// </summary>
    [Serializable()]
    [XmlRoot(Namespace = "http://www.labelmaker.example/MLV5/MLFile", ElementName = "MLFile")]
    public class MLFile: MLDataBase
    {
        #region 定数クラス

        /// <summary>
        /// 定数クラス。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// m_nFileVersion and m_nMLFileVersion start at these two values. HistoryMax caps
            /// UpdateHistory.Logs in SetUpdateHistory.
            /// </summary>
            public const int ApplicationFileVersion = 9999;
            public const int ApplicationFileVersionMLV6 = 10;
            /// <summary>
            /// With a cap of 100, SetUpdateHistory inserting into a list that already holds 100
            /// entries grows it to 101, and the trimming loop then removes the entry at index 100,
            /// so the list is back at 100.
            /// </summary>
            public const int HistoryMax = 100;
        }

        #endregion // 定数クラス

        /// <summary>
        /// 保存を行うマシーンにインストールされているアプリケーション名。
        /// </summary>
        private string m_sCreatorProductName;

        /// <summary>
        /// 保存を行うマシーンにインストールされているアプリケーションバージョン(FVX)。
        /// </summary>
        private string m_sCreatorProductVersion;

        /// <summary>
        /// ファイル種別。
        /// </summary>
        private EnumFileType m_eFileType;

        /// <summary>
        /// ファイルバージョン。
        /// <para>保存を行うマシーンにインストールされているアプリケーションのファイルバージョン。</para>
        /// </summary>
        private int m_nFileVersion = Const.ApplicationFileVersion;

        /// <summary>
        /// ファイルバージョン。
        /// <para>保存を行うマシーンにインストールされているアプリケーションのファイルバージョン。</para>
        /// </summary>
        private int m_nMLFileVersion = Const.ApplicationFileVersionMLV6;

        /// <summary>
        /// デフォルトプリンター名。
        /// </summary>
        private string m_sDefaultPrinter = string.Empty;

        /// <summary>
        /// 印字宛先。
        /// </summary>
        private EnumPrintDestination m_ePrintDestination;

        /// <summary>
        /// クラウドプリンター名。
        /// </summary>
        private string m_sCloudPrinterName = string.Empty;

        /// <summary>
        /// クラウドプリンターデバイス名。
        /// </summary>
        private string m_sCloudPrinterDeviceName = string.Empty;

        /// <summary>
        /// クラウドプリンターデバイスID。
        /// </summary>
        private int m_nCloudPrinterDeviceID = VALUE_NUMERIC.MINUS_ONE_INTEGER;

        /// <summary>
        /// クラウドプリンターグループフィルター。
        /// </summary>
        private string m_sCloudPrinterGroupFilter = string.Empty;

        /// <summary>
        /// クラウドプリンターグループID。
        /// </summary>
        private string m_sCloudPrinterGroupID = string.Empty;

        /// <summary>
        /// クラウドプリンターグループ名。
        /// </summary>
        private string m_sCloudPrinterGroupName = string.Empty;

        /// <summary>
        /// 文字コード名。
        /// </summary>
        private string m_sCodePageName = "Shift_JIS";

        /// <summary>
        /// ファイル情報設定。
        /// </summary>
        private FileInfoSettings m_oFileInfoSettings = new FileInfoSettings();

        /// <summary>
        /// 変更履歴情報設定。
        /// </summary>
        private UpdateHistory m_oUpdateHistory = new UpdateHistory();

        /// <summary>
        /// バックアップ情報設定。
        /// </summary>
        private BackupSettings m_oBackupSettings = new BackupSettings();

        /// <summary>
        /// 最終呼出し画像設定。
        /// </summary>
        private LastCallGraphicSettings m_oLastCallGraphicSettings = new LastCallGraphicSettings();

        /// <summary>
        /// デザイン条件。
        /// </summary>
        private DesignSettings m_oDesignSettings;

        /// <summary>
        /// 入力条件。
        /// </summary>
        private InputSettings m_oInputSettings;

        /// <summary>
        /// 変数入力項目最終番号。
        /// </summary>
        private int m_nLastVariableNumber;

        /// <summary>
        /// 変数情報。
        /// </summary>
        private ArrayOfVariable m_oVariables;

        /// <summary>
        /// テーブル情報。
        /// </summary>
        private ArrayOfTable m_oTables;

        /// <summary>
        /// チェックテーブル情報。
        /// </summary>
        private ArrayOfCheckTable m_oCheckTables;

        /// <summary>
        /// 画像情報。
        /// </summary>
        private ArrayOfGraphic m_oGraphics;

        /// <summary>
        /// 分類印刷パラメーター条件。
        /// </summary>
        private TELRIVIA.MLV5.Common.Sort.Data.SortSettings m_oSortSettings;

        /// <summary>
        /// 空白文字の扱い。
        /// </summary>
        [XmlAttribute(AttributeName = "xml:space")]
        public string xmlspace = "preserve";

        /// <summary>
        /// 空白で作成する。
        /// </summary>
        public MLFile()
        {
            // NOP
        }

        /// <summary>
        /// 初期値で作成する。
        /// </summary>
        /// <param name="eFileType">ファイル種別</param>
        public MLFile(EnumFileType eFileType)
        {
            // アプリケーション情報を取得
            this.m_sCreatorProductName = ApplicationCreatorProductNameMLV6;
            // If Manager.App is null the version field is not assigned and stays null, while an
            // exception while reading ProductVersion sets it to an empty string instead; callers
            // can therefore see either null or empty for an unknown version.
            try
            {
                if (TELRIVIA.MLV5.Manager.App != null)
                {
                    this.m_sCreatorProductVersion = TELRIVIA.MLV5.Manager.App.ProductVersion;
                }
            }
            catch
            {
                this.m_sCreatorProductVersion = string.Empty;
            }

            // 文字コードの取得
            this.m_sCodePageName = "Shift_JIS";
            // Shift_JIS is kept only when the application or its maintenance settings are missing;
            // otherwise the maintenance value replaces it as is, including a null or empty value.
            if (TELRIVIA.MLV5.Manager.App != null &&
                TELRIVIA.MLV5.Manager.App.MaintenanceSettings != null)
            {
                this.m_sCodePageName = TELRIVIA.MLV5.Manager.App.MaintenanceSettings.CodePageName;
            }

            // システム初期値の作成
            switch (eFileType)
            {
                // A layout file gets every section except SortSettings, which stays null. Each
                // case also sets m_eFileType, so a type not listed here, which falls to the
                // default branch, leaves the field at the enum's default value and every optional
                // section null.
                case EnumFileType.Layout:     // レイアウトファイル
                    this.m_eFileType = eFileType;
                    this.m_oDesignSettings = new DesignSettings();
                    this.m_oInputSettings = new InputSettings();
                    this.m_oVariables = new ArrayOfVariable();
                    this.m_oTables = new ArrayOfTable();
                    this.m_oCheckTables = new ArrayOfCheckTable();
                    this.m_oGraphics = new ArrayOfGraphic();
                    break;
                // A head/tail file has no InputSettings, so the input-related parts of
                // GetReferFileNames, UpdatePathSetting and CanCompactSettings skip it.
                case EnumFileType.HeadTail:      // ヘッドテールファイル
                    this.m_eFileType = eFileType;
                    this.m_oDesignSettings = new DesignSettings();
                    this.m_oVariables = new ArrayOfVariable();
                    break;
                // A shared file carries only variables and graphics; its Graphics collection is
                // what SetGraphicDefaultSize receives as the global graphics for Global call
                // types.
                case EnumFileType.Global:      // 共通ファイル
                    this.m_eFileType = eFileType;
                    this.m_oVariables = new ArrayOfVariable();
                    this.m_oGraphics = new ArrayOfGraphic();
                    break;
                // Only the table list exists here, so the path rewriting in UpdatePathSetting
                // touches just the Field and Excel file names of these tables.
                case EnumFileType.GlobalTable:      // 共通テーブルファイル
                    this.m_eFileType = eFileType;
                    this.m_oTables = new ArrayOfTable();
                    break;
                // Only the check-table list is created; every other optional section of this file
                // type stays null.
                case EnumFileType.GlobalCheckTable:      // 共通チェックテーブルファイル
                    this.m_eFileType = eFileType;
                    this.m_oCheckTables = new ArrayOfCheckTable();
                    break;
                // A sort file pairs InputSettings with SortSettings; UpdatePathSetting later
                // rewrites the file names held in SortSettings.LayoutInfos and
                // LayoutJudgeInfo.JudgeValues.
                case EnumFileType.Sort:      // 分類印刷パラメーター条件ファイル
                    this.m_eFileType = eFileType;
                    this.m_oInputSettings = new InputSettings();
                    this.m_oSortSettings = new SortSettings(true);
                    break;
                // Any other value, for example V4Layout, creates no sections and leaves the file
                // type unset, so such an object has only the fields that carry initializers.
                default:
                    break;
            }
        }

        #region プロパティ

        /// <summary>
        /// 保存を行うマシーンにインストールされているアプリケーション名を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CreatorProductName
        {
            get { return this.m_sCreatorProductName; }
            set
            {
                // For strings the != operator compares content, so assigning an equal string
                // raises no notification; this same compare-then-notify pattern is used by every
                // settable property below.
                if (value != this.m_sCreatorProductName)
                {
                    this.m_sCreatorProductName = value;
                    this.NotifyPropertyChanged("CreatorProductName");
                }
            }
        }

        /// <summary>
        /// 保存を行うマシーンにインストールされているアプリケーションバージョン(FVX)を取得または設定する。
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
                    this.NotifyPropertyChanged("CreatorProductVersion");
                }
            }
        }

        /// <summary>
        /// ファイル種別を取得または設定する。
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
                    this.NotifyPropertyChanged("FileType");
                }
            }
        }

        /// <summary>
        /// MLV6未満の場合のファイルバージョンを取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int FileVersion
        {
            get { return this.m_nFileVersion; }
            set
            {
                if (value != this.m_nFileVersion)
                {
                    this.m_nFileVersion = value;
                    this.NotifyPropertyChanged("FileVersion");
                }
            }
        }

        /// <summary>
        /// MLV6以上の場合のファイルバージョンを取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int MLFileVersion
        {
            get { return this.m_nMLFileVersion; }
            set
            {
                if (value != this.m_nMLFileVersion)
                {
                    this.m_nMLFileVersion = value;
                    this.NotifyPropertyChanged("MLFileVersion");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、ファイルバージョンを保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeMLFileVersion()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // XmlSerializer calls ShouldSerializeMLFileVersion by name before writing
                // MLFileVersion. The comparison ignores case, so a creator name of "mlv6" or
                // "MLV6" both write the element, and any other name, including null, omits it.
                return true;
            }
            // When the element is omitted, loading the file leaves m_nMLFileVersion at its initial
            // value from Const.
            return false;
        }

        /// <summary>
        /// アプリケーションのファイルバージョンを取得する。
        /// <para>Warninngが出ないように取得用のプロパティを作成。</para>
        /// </summary>
        [XmlIgnore]
        public static int ApplicationFileVersion
        {
            // Static, so serialization never touches it; it exposes the Const value that a new
            // instance puts into m_nFileVersion.
            get { return Const.ApplicationFileVersion; }
        }

        /// <summary>
        /// アプリケーションのファイルバージョンを取得する。
        /// <para>Warninngが出ないように取得用のプロパティを作成。</para>
        /// </summary>
        [XmlIgnore]
        public static int ApplicationFileVersionMLV6
        {
            // Returns the initial value of m_nMLFileVersion, which GetFileFormatFileVersion also
            // reports for MLV6 files.
            get { return Const.ApplicationFileVersionMLV6; }
        }

        /// <summary>
        /// MLV5アプリケーション名を取得する。
        /// <para>Warninngが出ないように取得用のプロパティを作成。</para>
        /// </summary>
        [XmlIgnore]
        public static string ApplicationCreatorProductNameMLV5
        {
            // Enum ToString yields the member name, so this is the text "MLV5" that IsMLV5Layout
            // compares CreatorProductName against.
            get { return TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV5.ToString(); }
        }

        /// <summary>
        /// MLV6アプリケーション名を取得する
        /// <para>Warninngが出ないように取得用のプロパティを作成。</para>
        /// </summary>
        [XmlIgnore]
        public static string ApplicationCreatorProductNameMLV6
        {
            // The typed constructor stores this name, so every MLFile created with a file type
            // starts as an MLV6 file and all MLV6-gated ShouldSerialize methods return true for
            // it.
            get { return TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(); }
        }

        /// <summary>
        /// MLファイルのフォーマットを取得する
        /// <para>Warninngが出ないように取得用のプロパティを作成。</para>
        /// </summary>
        [XmlIgnore]
        public static EnumMLFileFormat ApplicationFileFormat
        {
            // Fixed to MLV6 regardless of what an opened file's CreatorProductName says.
            get { return EnumMLFileFormat.MLV6; }
        }


        /// <summary>
        /// デフォルトプリンター名を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string DefaultPrinter
        {
            // Serialized for every creator, unlike the cloud-printer properties that follow, which
            // are gated on the MLV6 creator name.
            get { return this.m_sDefaultPrinter; }
            set
            {
                if (value != this.m_sDefaultPrinter)
                {
                    this.m_sDefaultPrinter = value;
                    this.NotifyPropertyChanged("DefaultPrinter");
                }
            }
        }

        /// <summary>
        /// 変更前取得用のデフォルトプリンター名を取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public string OldDefaultPrinter { get; set; }

        /// <summary>
        /// クラウドプリンター名を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterName
        {
            // OldCloudPrinterName and the other Old* properties are XmlIgnore, so they never reach
            // the file; Clone copies them so a cloned instance can still compare against the
            // previous values.
            get { return this.m_sCloudPrinterName; }
            set
            {
                if (value != this.m_sCloudPrinterName)
                {
                    m_sCloudPrinterName = value;
                    this.NotifyPropertyChanged("CloudPrinterName");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、クラウドプリンター名を保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeCloudPrinterName()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Same rule as the other MLV6 gates: written only when CreatorProductName matches
                // the MLV6 name case-insensitively.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用のクラウドプリンター名を取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterName { get; set; }

        /// <summary>
        /// クラウドプリンターデバイス名を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterDeviceName
        {
            get { return this.m_sCloudPrinterDeviceName; }
            set
            {
                if (value != this.m_sCloudPrinterDeviceName)
                {
                    m_sCloudPrinterDeviceName = value;
                    this.NotifyPropertyChanged("CloudPrinterDeviceName");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、クラウドプリンターデバイス名を保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeCloudPrinterDeviceName()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Gate for the device name element, identical to the cloud-printer name gate.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用のクラウドプリンターデバイス名を取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterDeviceName { get; set; }

        /// <summary>
        /// クラウドプリンターデバイスIDを取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int CloudPrinterDeviceID
        {
            // The field starts at VALUE_NUMERIC.MINUS_ONE_INTEGER rather than zero, so a file that
            // never set a device still carries that value when saved.
            get { return this.m_nCloudPrinterDeviceID; }
            set
            {
                if (value != this.m_nCloudPrinterDeviceID)
                {
                    m_nCloudPrinterDeviceID = value;
                    this.NotifyPropertyChanged("CloudPrinterDeviceID");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、クラウドプリンターデバイスIDを保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeCloudPrinterDeviceID()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Gate for the device ID element; for a non-MLV6 creator the element is skipped
                // and loading leaves the field at its initial value.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用のクラウドプリンターデバイスIDを取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public int OldCloudPrinterDeviceID { get; set; }

        /// <summary>
        /// 印字宛先を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public EnumPrintDestination PrintDestination
        {
            // PrintDestination has no field initializer, so before it is set it holds the enum's
            // default value.
            get { return this.m_ePrintDestination; }
            set
            {
                if (value != this.m_ePrintDestination)
                {
                    this.m_ePrintDestination = value;
                    this.NotifyPropertyChanged("PrintDestination");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、印字宛先を保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializePrintDestination()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Gate for PrintDestination, following the MLV6 creator-name rule.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用の印字宛先を取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public EnumPrintDestination OldPrintDestination { get; set; }

        /// <summary>
        /// クラウドプリンターグループIDを取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterGroupID
        {
            get { return this.m_sCloudPrinterGroupID; }
            set
            {
                if (value != this.m_sCloudPrinterGroupID)
                {
                    m_sCloudPrinterGroupID = value;
                    this.NotifyPropertyChanged("CloudPrinterGroupID");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、クラウドプリンターグループIDを保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeCloudPrinterGroupID()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Gate for the group ID element.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用のクラウドプリンターグループIDを取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterGroupID { get; set; }

        /// <summary>
        /// クラウドプリンターグループフィルターを取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterGroupFilter
        {
            get { return this.m_sCloudPrinterGroupFilter; }
            set
            {
                if (value != this.m_sCloudPrinterGroupFilter)
                {
                    m_sCloudPrinterGroupFilter = value;
                    this.NotifyPropertyChanged("CloudPrinterGroupFilter");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、クラウドプリンターグループフィルターを保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeCloudPrinterGroupFilter()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Gate for the group filter element.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用のクラウドプリンターグループフィルターを取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterGroupFilter { get; set; }

        /// <summary>
        /// クラウドプリンターグループ名を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CloudPrinterGroupName
        {
            get { return this.m_sCloudPrinterGroupName; }
            set
            {
                if (value != this.m_sCloudPrinterGroupName)
                {
                    m_sCloudPrinterGroupName = value;
                    this.NotifyPropertyChanged("CloudPrinterGroupName");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、クラウドプリンターグループ名を保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeCloudPrinterGroupName()
        {
            // mlv6 のとき
            if (string.Equals(this.CreatorProductName, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Gate for the group name element; these seven gates all use the same comparison,
                // so changing the rule means changing each one.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 変更前取得用のクラウドプリンターグループ名を取得または設定する。
        /// <para>XML生成対象外。</para>
        /// </summary>
        [XmlIgnore]
        public string OldCloudPrinterGroupName { get; set; }

        /// <summary>
        /// 文字コード名を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CodePageName
        {
            // Not gated; written for every creator, and the constructor fills it from the
            // maintenance settings when they exist.
            get { return this.m_sCodePageName; }
            set
            {
                if (value != this.m_sCodePageName)
                {
                    this.m_sCodePageName = value;
                    this.NotifyPropertyChanged("CodePageName");
                }
            }
        }

        /// <summary>
        /// ファイル情報設定を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public FileInfoSettings FileInfoSettings
        {
            // Its PathType is read by UpdatePathSetting and UpdatePathSettingOnPrint for every
            // conversion, so setting this to null makes those methods fail.
            get { return this.m_oFileInfoSettings; }
            set
            {
                if (value != this.m_oFileInfoSettings)
                {
                    this.m_oFileInfoSettings = value;
                    this.NotifyPropertyChanged("FileInfoSettings");
                }
            }
        }

        /// <summary>
        /// デザイン条件を取得または設定する。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(DesignSettings), IsNullable = true)]
        public DesignSettings DesignSettings
        {
            // IsNullable = true makes XmlSerializer write a null section as an element marked
            // xsi:nil instead of leaving it out, so files of types without design settings still
            // carry the element.
            get { return this.m_oDesignSettings; }
            set
            {
                if (value != this.m_oDesignSettings)
                {
                    this.m_oDesignSettings = value;
                    this.NotifyPropertyChanged("DesignSettings");
                }
            }
        }

        /// <summary>
        /// 入力条件を取得または設定する。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(InputSettings), IsNullable = true)]
        public InputSettings InputSettings
        {
            // Null for head/tail, shared, table and check-table files; most methods here check for
            // null before using it.
            get { return this.m_oInputSettings; }
            set
            {
                if (value != this.m_oInputSettings)
                {
                    this.m_oInputSettings = value;
                    this.NotifyPropertyChanged("InputSettings");
                }
            }
        }

        /// <summary>
        /// 変数入力項目最終番号を取得または設定する。
        /// </summary>
        [XmlElement(IsNullable = false)]
        public int LastVariableNumber
        {
            // Plain counter stored in the file; nothing in this class increments it.
            get { return this.m_nLastVariableNumber; }
            set
            {
                if (value != this.m_nLastVariableNumber)
                {
                    this.m_nLastVariableNumber = value;
                    this.NotifyPropertyChanged("LastVariableNumber");
                }
            }
        }

        /// <summary>
        /// 変数情報を取得または設定する。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Variable.Data", Type = typeof(VariableItem), IsNullable = true)]
        public ArrayOfVariable Variables
        {
            // Each VariableItem is written as an array item in the variable namespace; a null item
            // is written as nil because IsNullable is true.
            get { return this.m_oVariables; }
            set
            {
                if (value != this.m_oVariables)
                {
                    this.m_oVariables = value;
                    this.NotifyPropertyChanged("Variables");
                }
            }
        }

        /// <summary>
        /// テーブル情報を取得または設定する。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Table.Data", Type = typeof(Table.Data.Table))]
        public ArrayOfTable Tables
        {
            // Items are serialized as Table.Data.Table elements in the table namespace.
            get { return this.m_oTables; }
            set
            {
                if (value != this.m_oTables)
                {
                    this.m_oTables = value;
                    this.NotifyPropertyChanged("Tables");
                }
            }
        }

        /// <summary>
        /// チェックテーブル情報を取得または設定する。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.CheckTable.Data", Type = typeof(CheckTable.Data.CheckTable))]
        public ArrayOfCheckTable CheckTables
        {
            get { return this.m_oCheckTables; }
            set
            {
                if (value != this.m_oCheckTables)
                {
                    this.m_oCheckTables = value;
                    this.NotifyPropertyChanged("CheckTables");
                }
            }
        }

        /// <summary>
        /// 画像情報を取得または設定する。
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Graphic.Data", Type = typeof(Graphic.Data.Graphic), IsNullable = false)]
        public ArrayOfGraphic Graphics
        {
            // IsNullable = false on the item attribute means null items inside the list are not
            // written as nil elements.
            get { return this.m_oGraphics; }
            set
            {
                if (value != this.m_oGraphics)
                {
                    this.m_oGraphics = value;
                    this.NotifyPropertyChanged("Graphics");
                }
            }
        }

        /// <summary>
        /// 分類印刷パラメーター条件を取得または設定する。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Sort.Data", Type = typeof(TELRIVIA.MLV5.Common.Sort.Data.SortSettings), IsNullable = true)]
        public TELRIVIA.MLV5.Common.Sort.Data.SortSettings SortSettings
        {
            // The fully qualified type keeps the Sort.Data class apart from the property of the
            // same name.
            get { return this.m_oSortSettings; }
            set
            {
                if (value != this.m_oSortSettings)
                {
                    this.m_oSortSettings = value;
                    this.NotifyPropertyChanged("SortSettings");
                }
            }
        }

        /// <summary>
        /// バックアップ情報設定を取得または設定する。
        /// </summary>
        public BackupSettings BackupSettings
        {
            // No XML attribute, so it is written under its property name, subject to
            // ShouldSerializeBackupSettings.
            get { return this.m_oBackupSettings; }
            set
            {
                if (value != this.m_oBackupSettings)
                {
                    this.m_oBackupSettings = value;
                    this.NotifyPropertyChanged("BackupSettings");
                }
            }
        }

        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、バージョン情報を保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeBackupSettings()
        {
            // Written only when IsFileVersionAtLeast reports at least version 1 of the MLV6
            // format; the comparison itself is done by ManagerBase.IsMLFileVersionAtLeast on this
            // instance.
            return this.IsFileVersionAtLeast(1, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, false);
        }

        /// <summary>
        /// 最終呼出し画像情報設定を取得または設定する。
        /// </summary>
        public LastCallGraphicSettings LastCallGraphicSettings
        {
            get { return this.m_oLastCallGraphicSettings; }
            set
            {
                if (value != this.m_oLastCallGraphicSettings)
                {
                    this.m_oLastCallGraphicSettings = value;
                    this.NotifyPropertyChanged("LastCallGraphicSettings");
                }
            }
        }
        /// <summary>
        /// シリアライズ要否。
        /// <para>保存するレイアウトが過去バージョンの場合のとき、バージョン情報を保存しないようにするためのメソッドです。</para>
        /// </summary>
        /// <returns>要のとき真、不要のとき偽</returns>
        public bool ShouldSerializeLastCallGraphicSettings()
        {
            // Same mechanism as BackupSettings, but with a threshold of version 9 of the MLV6
            // format.
            return this.IsFileVersionAtLeast(9, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, false);
        }

        /// <summary>
        /// 変更履歴情報設定を取得または設定する。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.File.Data", Type = typeof(UpdateHistory), IsNullable = false)]
        public UpdateHistory UpdateHistory
        {
            // SetUpdateHistory and GetLastUpdateHistory both return their failure value when this
            // is null.
            get { return this.m_oUpdateHistory; }
            set
            {
                if (value != this.m_oUpdateHistory)
                {
                    this.m_oUpdateHistory = value;
                    this.NotifyPropertyChanged("UpdateHistory");
                }
            }
        }

        /// <summary>
        /// システム設定の圧縮が可能か。
        /// </summary>
        [XmlIgnore()]
        public bool CanCompactSettings
        {
            get
            {
                // Each check below can veto compaction by returning false at the first obstacle;
                // any exception thrown while walking the nested settings, for example from a
                // missing nested object, also ends in false.
                try
                {
                    // デザイン設定
                    if (this.DesignSettings != null)
                    {
                        // リンク共通ファイル名が入っている
                        if (!string.IsNullOrEmpty(this.DesignSettings.GlobalInformationFile))
                        {
                            // A layout linked to a shared information file cannot be compacted.
                            return false;
                        }

                        // 複数面動作が複数面
                        if ((this.DesignSettings.MultipleSettings != null)
                            && (this.DesignSettings.MultipleSettings.IsMultiple))
                        {
                            // Multiple-face operation blocks compaction only when MultipleSettings
                            // exists and IsMultiple is true.
                            return false;
                        }

                        // 表面
                        if (this.DesignSettings.FrontSettings != null)
                        {
                            // 表面デザインオブジェクトに「圧縮可能設定」ではないオブジェクトが存在する
                            if (this.DesignSettings.FrontSettings.DesignObjects.Where(oItem => !oItem.CanCompactSetting).Count() > 0)
                            {
                                // One front object whose CanCompactSetting is false is enough to
                                // refuse.
                                return false;
                            }

                            // 表面デザインオブジェクトに「条件印刷」のオブジェクトが存在する
                            if (this.DesignSettings.FrontSettings.DesignObjects.Where(oItem => oItem.PrintMode == EnumPrintMode.Condition).Count() > 0)
                            {
                                // Objects printed under a condition also block compaction,
                                // independent of their own CanCompactSetting flag.
                                return false;
                            }
                        }

                        // 裏面
                        if (this.DesignSettings.BackSettings != null)
                        {
                            // 裏面デザインオブジェクトに「圧縮可能設定」ではないオブジェクトが存在する
                            if (this.DesignSettings.BackSettings.DesignObjects.Where(oItem => !oItem.CanCompactSetting).Count() > 0)
                            {
                                // The back face repeats the two front-face checks when
                                // BackSettings exists.
                                return false;
                            }

                            // 裏面デザインオブジェクトに「条件印刷」のオブジェクトが存在する
                            if (this.DesignSettings.BackSettings.DesignObjects.Where(oItem => oItem.PrintMode == EnumPrintMode.Condition).Count() > 0)
                            {
                                return false;
                            }
                        }
                    }

                    // 変数登録
                    if (this.Variables != null)
                    {
                        // 変数登録に「圧縮可能設定」ではないオブジェクトが存在する
                        if (this.Variables.Where(oItem => !oItem.CanCompactSetting).Count() > 0)
                        {
                            // Variables are checked with the same CanCompactSetting flag as design
                            // objects.
                            return false;
                        }
                    }

                    // 入力条件
                    if (this.InputSettings != null)
                    {
                        // ヘッダー印刷設定有無
                        if (this.InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                        {
                            // Header output blocks compaction; PrintOperationSettings and
                            // HeaderTailSettings are read without null checks, so a missing one
                            // lands in the catch and yields false.
                            return false;
                        }
                        // テール印刷設定有無
                        if (this.InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                        {
                            return false;
                        }
                    }

                    // Reached only when every present section passed, so a file with no design,
                    // variable or input sections, such as a table file, returns true.
                    return true;
                }
                catch
                {
                }

                // Only reached after an exception was swallowed above.
                return false;
            }
        }

        /// <summary>
        /// システム設定の基本設定が可能か。
        /// </summary>
        [XmlIgnore()]
        public bool CanBasicSetting
        {
            get
            {
                // A narrower test than CanCompactSettings: it checks only CanBasicSetting on
                // design objects and variables, and ignores the shared file link, multiple faces,
                // conditional printing and header/tail output.
                try
                {
                    // デザイン設定
                    if (this.DesignSettings != null)
                    {
                        // 表面
                        if (this.DesignSettings.FrontSettings != null)
                        {
                            // 表面デザインオブジェクトに「基本設定可能設定」ではないオブジェクトが存在する
                            if (this.DesignSettings.FrontSettings.DesignObjects.Where(oItem => !oItem.CanBasicSetting).Count() > 0)
                            {
                                return false;
                            }
                        }

                        // 裏面
                        if (this.DesignSettings.BackSettings != null)
                        {
                            // 裏面デザインオブジェクトに「基本設定可能設定」ではないオブジェクトが存在する
                            if (this.DesignSettings.BackSettings.DesignObjects.Where(oItem => !oItem.CanBasicSetting).Count() > 0)
                            {
                                return false;
                            }
                        }
                    }

                    // 変数登録
                    if (this.Variables != null)
                    {
                        // 変数登録に「基本設定可能設定」ではないオブジェクトが存在する
                        if (this.Variables.Where(oItem => !oItem.CanBasicSetting).Count() > 0)
                        {
                            return false;
                        }
                    }

                    // True when no front, back or variable item refused basic setting, including
                    // when those sections are null.
                    return true;
                }
                catch
                {
                }

                // Only reached after an exception.
                return false;
            }
        }

        /// <summary>
        /// トライアルで最終更新されているか取得する。
        /// <para>XMLのバージョンが古い場合は、古いXMLはトライアルではないので、必ずfalseを返す（考慮しない）。</para>
        /// </summary>
        [XmlIgnore()]
        public bool IsTrialLastUpdate
        {
            get
            {
                try
                {
                    // UpdateHistoryがnull
                    if (this.UpdateHistory == null)
                    {
                        // A file without history is treated as not trial.
                        return false;
                    }
                    // Createがnull
                    if (this.UpdateHistory.Create == null)
                    {
                        // Without a Create entry the result is false even if Logs holds entries.
                        return false;
                    }

                    // The trial flag of the entry at the end of Logs decides, provided the list is
                    // non-empty and that entry is non-null.
                    if (this.UpdateHistory.Logs != null
                        && this.UpdateHistory.Logs.Count > 0
                        && this.UpdateHistory.Logs.Last() != null)
                    {
                        // 最後に記録したのがトライアル
                        return this.UpdateHistory.Logs.Last().IsTrial;
                    }

                    // With no usable log entry, the creation entry's trial flag decides.
                    return this.UpdateHistory.Create.IsTrial;
                }
                catch
                {
                }
                // An exception during the checks reports the file as trial.
                return true;
            }
        }

        #endregion // プロパティ

        #region 複製

        /// <summary>
        /// このインスタンスの複製を作成する。
        /// </summary>
        /// <returns>複製したインスタンス。</returns>
        public override object Clone()
        {
            // The object initializer runs through the property setters, so the new instance raises
            // NotifyPropertyChanged for each value that differs from its field initializer; for
            // example, copying a FileVersion equal to the initial constant raises nothing.
            MLFile oClone = new MLFile()
            {
                CreatorProductName = this.CreatorProductName,
                CreatorProductVersion = this.CreatorProductVersion,
                FileType = this.FileType,
                FileVersion = this.FileVersion,
                MLFileVersion = this.MLFileVersion,
                DefaultPrinter = this.DefaultPrinter,
                OldDefaultPrinter = this.OldDefaultPrinter,
                CloudPrinterName = this.CloudPrinterName,
                CloudPrinterDeviceName = this.CloudPrinterDeviceName,
                CloudPrinterDeviceID = this.CloudPrinterDeviceID,
                PrintDestination = this.PrintDestination,
                CloudPrinterGroupID = this.CloudPrinterGroupID,
                CloudPrinterGroupFilter = this.CloudPrinterGroupFilter,
                CloudPrinterGroupName = this.CloudPrinterGroupName,
                OldCloudPrinterName = this.OldCloudPrinterName,
                OldCloudPrinterDeviceName = this.OldCloudPrinterDeviceName,
                OldCloudPrinterDeviceID = this.OldCloudPrinterDeviceID,
                OldPrintDestination = this.OldPrintDestination,
                OldCloudPrinterGroupFilter = this.OldCloudPrinterGroupFilter,
                OldCloudPrinterGroupName = this.OldCloudPrinterGroupName,
                OldCloudPrinterGroupID = this.OldCloudPrinterGroupID,
                LastVariableNumber = this.LastVariableNumber,
                CodePageName = this.CodePageName,
            };

            // ファイル情報設定
            if (this.FileInfoSettings != null)
            {
                // FileInfoSettings and the other sections are cloned through their own Clone
                // methods; the as cast gives null if Clone returns another type.
                oClone.FileInfoSettings = this.FileInfoSettings.Clone() as FileInfoSettings;
            }
            else
            {
                // The parameterless constructor has already created a FileInfoSettings, so an
                // explicit null is needed for the clone to match a source whose section is null.
                oClone.FileInfoSettings = null;
            }

            // デザイン条件
            if (this.DesignSettings != null)
            {
                // DesignSettings starts as null on the parameterless instance, so the else
                // branch's null assignment does not change it and raises no notification.
                oClone.DesignSettings = this.DesignSettings.Clone() as DesignSettings;
            }
            else
            {
                oClone.DesignSettings = null;
            }

            // 入力条件
            if (this.InputSettings != null)
            {
                // Deep copy of the input conditions; the clone and the source share no
                // InputSettings instance.
                oClone.InputSettings = this.InputSettings.Clone() as InputSettings;
            }
            else
            {
                oClone.InputSettings = null;
            }

            // 変数情報
            if (this.Variables != null)
            {
                // The list is cloned as a whole through ArrayOfVariable.Clone.
                oClone.Variables = this.Variables.Clone() as ArrayOfVariable;
            }
            else
            {
                oClone.Variables = null;
            }

            // テーブル情報
            if (this.Tables != null)
            {
                // Tables are copied through ArrayOfTable.Clone, so the clone holds a separate list
                // instance.
                oClone.Tables = this.Tables.Clone() as ArrayOfTable;
            }
            else
            {
                oClone.Tables = null;
            }

            // チェックテーブル情報
            if (this.CheckTables != null)
            {
                // Check tables are copied through ArrayOfCheckTable.Clone.
                oClone.CheckTables = this.CheckTables.Clone() as ArrayOfCheckTable;
            }
            else
            {
                oClone.CheckTables = null;
            }

            // 画像情報
            if (this.Graphics != null)
            {
                // Graphics are copied through ArrayOfGraphic.Clone.
                oClone.Graphics = this.Graphics.Clone() as ArrayOfGraphic;
            }
            else
            {
                oClone.Graphics = null;
            }

            // 分類印刷パラメーター条件
            if (this.SortSettings != null)
            {
                // Sort settings are copied through their own Clone.
                oClone.SortSettings = this.SortSettings.Clone() as TELRIVIA.MLV5.Common.Sort.Data.SortSettings;
            }
            else
            {
                oClone.SortSettings = null;
            }

            // 変更履歴情報設定
            if (this.UpdateHistory != null)
            {
                // As with FileInfoSettings, the parameterless instance already has an
                // UpdateHistory, so null must be assigned explicitly.
                oClone.UpdateHistory = this.UpdateHistory.Clone() as UpdateHistory;
            }
            else
            {
                oClone.UpdateHistory = null;
            }

            // バックアップ情報設定
            oClone.BackupSettings = this.BackupSettings.Clone() as BackupSettings;
            // 最終呼出し画像情報設定
            oClone.LastCallGraphicSettings = this.LastCallGraphicSettings.Clone() as LastCallGraphicSettings;

            // The xmlspace field is not copied; the clone keeps its initializer value.
            return oClone;
        }

        #endregion // 複製

        #region 交換

        /// <summary>
        /// <paramref name="Edition"/> でこのMLファイルを操作できるか検証する。
        /// </summary>
        /// <param name="Edition">動作可能エディション。</param>
        /// <param name="InvalidMessage">無効のときのメッセージ。</param>
        /// <returns>可能のとき真、不可のとき偽。</returns>
        public bool DovalidateEditionFileType(EnumOperateEdition Edition, out string InvalidMessage)
        {
            // Empty unless a check below fails, so callers can display it only on a false result.
            InvalidMessage = string.Empty;

            switch (this.FileType)
            {
                // Layout and head/tail files are the only types whose device type is examined.
                case EnumFileType.Layout:
                case EnumFileType.HeadTail:
                    // プラス版以下の場合は動作させない
                    if (this.DesignSettings != null && 
                        this.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter && 
                        !AuthenticateBase.IsAvailableColorPrinter(Edition))
                    {
                        // A color-printer design opened by an edition for which
                        // AuthenticateBase.IsAvailableColorPrinter returns false is refused with
                        // the PlusOpen resource text.
                        InvalidMessage = StringResource.MessageBoxText.PlusOpen;
                        // Only this case returns false; a null DesignSettings passes.
                        return false;
                    }
                    break;
                default:
                    break;
            }
            // Every other file type is accepted without checks.
            return true;
        }

        /// <summary>
        /// レイアウトファイルからヘッドテールファイルに変換する。
        /// <para>常に上書きのためCopy処理は行わない</para>
        /// </summary>
        /// <returns>真：成功、偽：失敗。</returns>
        public bool ConvertHeadTailFromLayout()
        {
            // Converts this instance in place; any exception inside the block, such as a null
            // DesignSettings, falls to the final false.
            try
            {
                // 処理をシンプルにするためファイル種別はレイアウトファイルとし以外は対象外
                if (this.FileType == EnumFileType.Layout || this.FileType == EnumFileType.V4Layout)
                {
                    // ファイル種別変更
                    this.FileType = EnumFileType.HeadTail;
                    // The design settings object itself is kept, so paper and device settings
                    // survive; only the objects and groups of each face are replaced with empty
                    // collections.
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
                    // A head/tail file has no input conditions, tables, check tables, graphics or
                    // sort settings, matching what the HeadTail constructor case creates, except
                    // that DesignSettings keeps its existing content.
                    this.InputSettings = null;
                    this.Variables = new ArrayOfVariable();
                    this.Tables = null;
                    this.CheckTables = null;
                    this.Graphics = null;
                    this.SortSettings = null;
                    // History restarts empty: no Create entry and no logs, so IsTrialLastUpdate
                    // reports false until SetUpdateHistory runs.
                    this.UpdateHistory = new UpdateHistory();
                    // Success is reported only for Layout or V4Layout sources.
                    return true;
                }
            }
            catch
            {
            }
            // Other file types are left unchanged and return false, as does an exception.
            return false;
        }


        #endregion // 交換

        #region パス

        /// <summary>
        /// 整合性確認用に必要なファイルネームを取得する。
        /// </summary>
        /// <param name="bResetFilePath">ファイルパス初期化要否。初期化を行う場合は真。</param> 
        /// <returns>整合性確認に必要なファイルパス。</returns>
        public List<string> GetReferFileNames(bool bResetFilePath = false)
        {
            // Names are collected in order of first appearance; duplicates are skipped with
            // List.Contains, which compares strings exactly, so "C:\a.xml" and "c:\a.xml" are both
            // kept.
            var FileNames = new List<string>();
            // Any exception returns null rather than the partly filled list, so callers must
            // distinguish null from an empty list.
            try
            {
                #region デザイン設定
                // FrontSettings is used without a null check; a design without a front face
                // reaches the catch and the method returns null.
                if (this.DesignSettings != null)
                {
                    #region 表面
                    // 整合性確認に必要なグローバルチェックの取得
                    foreach (var oItem in this.DesignSettings.FrontSettings.DesignObjects
                        .Where(oItem => oItem.PrintMode.Equals(EnumPrintMode.Condition))
                        .Where(oItem => oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable)
                        .Select(oItem => oItem.PrintConditionSettings.GlobalCheckFileName))
                    {
                        // 既に存在するパスではない場合
                        if (!FileNames.Contains(oItem))
                        {
                            // A null or empty file name is added like any other value.
                            FileNames.Add(oItem);
                        }
                    }
                    // ファイルのパス名を変更する場合（インポート時）
                    if (bResetFilePath)
                    {
                        // パス部は不要なので、ファイルのみセットする。
                        foreach (var oItem in this.DesignSettings.FrontSettings.DesignObjects.Where(oItem => oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable))
                        {
                            // The front reset loop selects by condition type alone, so it strips
                            // paths of GlobalCheckTable objects whatever their PrintMode; the
                            // names were already collected above, so the returned list keeps the
                            // full paths.
                            if (oItem.PrintConditionSettings != null)
                            {
                                // パス部を削除し、ファイル名のみ格納する
                                oItem.PrintConditionSettings.GlobalCheckFileName = Path.GetFileName(oItem.PrintConditionSettings.GlobalCheckFileName);
                            }
                        }
                    }
                    #endregion
                    #region 裏面
                    // The back face is optional here, unlike the front.
                    if (this.DesignSettings.BackSettings != null)
                    {
                        // 整合性確認に必要なグローバルチェックの取得
                        foreach (var oItem in this.DesignSettings.BackSettings.DesignObjects
                            .Where(oItem => oItem.PrintMode.Equals(EnumPrintMode.Condition))
                            .Where(oItem => oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable)
                            .Select(oItem => oItem.PrintConditionSettings.GlobalCheckFileName))
                        {
                            // 既に存在するパスではない場合
                            if (!FileNames.Contains(oItem))
                            {
                                FileNames.Add(oItem);
                            }
                        }
                        // ファイルのパス名を変更する場合（インポート時）
                        if (bResetFilePath)
                        {
                            // パス部は不要なので、ファイルのみセットする。
                            foreach (var oItem in this.DesignSettings.BackSettings.DesignObjects.Where(oItem => oItem.PrintMode.Equals(EnumPrintMode.Condition) && oItem.PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable))
                            {
                                if (oItem.PrintConditionSettings != null)
                                {
                                    // パス部を削除し、ファイル名のみ格納する
                                    oItem.PrintConditionSettings.GlobalCheckFileName = Path.GetFileName(oItem.PrintConditionSettings.GlobalCheckFileName);
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region 入力条件
				
                // 対象がヘッテール・レイアウトの時
                if (this.InputSettings != null)
                {
                    // ヘッダー印刷ファイル名
                    if (this.InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                    {
                        // 既に存在するパスではない場合
                        string sFileName = this.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName;
                        // The header file name is collected only while header output is enabled,
                        // even if that name is empty.
                        if (!FileNames.Contains(sFileName))
                        {
                            // Path.GetFileName below turns, for example, "D:\data\head.xml" into
                            // "head.xml" when bResetFilePath is set.
                            FileNames.Add(sFileName);
                        }
                        // ファイルのパス名を変更する場合（インポート時）
                        if (bResetFilePath)
                        {
                            // パス部を削除し、ファイル名のみ格納する
                            this.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName = Path.GetFileName(this.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName);
                        }
                    }
                    // テール印刷ファイル名
                    if (this.InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                    {
                        // 既に存在するパスではない場合
                        string sFileName = this.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName;
                        // The tail file follows the same rule as the header, gated by
                        // HasTailOutput.
                        if (!FileNames.Contains(sFileName))
                        {
                            FileNames.Add(sFileName);
                        }
                        // ファイルのパス名を変更する場合（インポート時）
                        if (bResetFilePath)
                        {
                            // パス部を削除し、ファイル名のみ格納する
                            this.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName = Path.GetFileName(this.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName);
                        }
                    }

                    // 入力項目リスト
                    List<Input.Data.Input> oInputs = this.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
                    // GetInputItems with the All mask supplies the input items scanned for global
                    // table and check-table files.
                    if (oInputs != null)
                    {
                        // グローバルテーブル
                        foreach (var oItem in oInputs.Where(oItem => oItem.TableDisplaySettings.IsTableDisplay
                            && oItem.TableDisplaySettings.TableReference == EnumTableReference.Global)
                            .Select(oItem => oItem.TableDisplaySettings.GlobalTableFile))
                        {
                            // 既に存在するパスではない場合
                            if (!FileNames.Contains(oItem))
                            {
                                // Only items showing a table with a global reference contribute
                                // their GlobalTableFile.
                                FileNames.Add(oItem);
                            }
                        }
                        // ファイルのパス名を変更する場合（インポート時）
                        if (bResetFilePath)
                        {
                            // パス部は不要なので、ファイルのみセットする。
                            foreach (var oItem in oInputs.Where(oItem => oItem.TableDisplaySettings.TableReference == EnumTableReference.Global))
                            {
                                // The reset loop ignores IsTableDisplay and strips the path of
                                // every input with a global table reference.
                                if (oItem.TableDisplaySettings != null)
                                {
                                    // パス部を削除し、ファイル名のみ格納する
                                    oItem.TableDisplaySettings.GlobalTableFile = Path.GetFileName(oItem.TableDisplaySettings.GlobalTableFile);
                                }
                            }
                        }

                        // グローバルチェックテーブル
                        var oCheckTableSettings = oInputs
                            .Where(oItem => oItem.InputCheckSettings.IsInputCheck && oItem.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                            .Select(oItem => oItem.InputCheckSettings.OtherCheckTypeSettings).Cast<CheckTableSettings>();
                        // Cast throws if an item's OtherCheckTypeSettings is not
                        // CheckTableSettings; that exception ends in the catch and returns null.
                        // The query is deferred and is evaluated again by the reset loop.
                        foreach (var oItem in oCheckTableSettings
                            .Where(oItem => oItem.CheckTableReference == EnumCheckTableReference.Global)
                            .Select(oItem => oItem.GlobalCheckTableFile))
                        {
                            // 既に存在するパスではない場合
                            if (!FileNames.Contains(oItem))
                            {
                                // Only global check-table references are collected; local
                                // references keep no external file.
                                FileNames.Add(oItem);
                            }
                        }
                        // ファイルのパス名を変更する場合（インポート時）
                        if (bResetFilePath)
                        {
                            // パス部は不要なので、ファイルのみセットする。
                            foreach (var oItem in oCheckTableSettings.Where(oItem => oItem.CheckTableReference == EnumCheckTableReference.Global))
                            {
                                // Null names are skipped here, so Path.GetFileName is only given
                                // non-null names.
                                if (oItem.GlobalCheckTableFile != null)
                                {
                                    // パス部を削除し、ファイル名のみ格納する
                                    oItem.GlobalCheckTableFile = Path.GetFileName(oItem.GlobalCheckTableFile);
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 変数登録
                // 登録項目リスト
                if (this.Variables != null)
                {
                    // グローバルテーブル
                    foreach (var oItem in this.Variables.Where(oItem => oItem.EditParameter.TableConvertSettings.IsEnabled
                        && oItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Global)
                        .Select(oItem => oItem.EditParameter.TableConvertSettings.GlobalTableFile))
                    {
                        // 既に存在するパスではない場合
                        if (!FileNames.Contains(oItem))
                        {
                            // Variables contribute their global table files only when table
                            // conversion is enabled.
                            FileNames.Add(oItem);
                        }
                    }
                    // ファイルのパス名を変更する場合（インポート時）
                    if (bResetFilePath)
                    {
                        // パス部は不要なので、ファイルのみセットする。
                        foreach (var oItem in this.Variables.Where(oItem => oItem.EditParameter.TableConvertSettings.IsEnabled && oItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Global))
                        {
                            // Both conditions are repeated here, so only the same variables
                            // collected above get their paths stripped.
                            if (oItem.EditParameter.TableConvertSettings != null)
                            {
                                // パス部を削除し、ファイル名のみ格納する
                                oItem.EditParameter.TableConvertSettings.GlobalTableFile = Path.GetFileName(oItem.EditParameter.TableConvertSettings.GlobalTableFile);
                            }
                        }
                    }
                }
                #endregion

                // May be empty when no section references an external file.
                return FileNames;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// パス設定を更新する。
        /// </summary>
        /// <param name="sPreviousFolder">従来の基準となるフォルダーパス。</param>
        /// <param name="sAfterFolder">新規の基準となるフォルダーパス。</param>
        /// <returns>真：処理した、偽：処理していない。</returns>
        public bool UpdatePathSetting(string sPreviousFolder, string sAfterFolder)
        {
            // パス未指定の項目がある場合は同一のパスが指定されるように変換する必要がある
            try
            {
                #region 設計設定
                // Design settings convert their own paths and are the only part that receives
                // sPreviousFolder; every other section below uses only sAfterFolder.
                if (this.DesignSettings != null)
                {
                    // パスの設定代理人の生成
                    EnumPathType ePathType = this.FileInfoSettings.PathType;
                    // 設計条件のパス切り替え
                    this.DesignSettings.UpdateFilePathSetting(ePathType, sPreviousFolder, sAfterFolder);
                }
                #endregion

                #region 入力条件
                if (this.InputSettings != null)
                {
                    // 画像ファイル
                    if (!string.IsNullOrEmpty(this.InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName))
                    {
                        // Each ExchangePath call below uses FileInfoSettings.PathType, so
                        // FileInfoSettings must not be null; the display image is converted only
                        // when a name is set.
                        this.InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName
                            = ExchangePath(this.InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName, sAfterFolder, this.FileInfoSettings.PathType);
                    }

                    // 入力項目
                    foreach (InputObject oInputObject in this.InputSettings.InputObjects)
                    {
                        #region 共通
                        // The object type selects the cast; a wrong pairing of type value and
                        // class would throw and end in the catch.
                        if (oInputObject.InputObjectType == EnumInputObjectType.Input)
                        {
                            // テーブル参照
                            Input.Data.Input oInput = (Input.Data.Input)oInputObject;
                            // Global table paths are rewritten only for inputs that use a table at
                            // all.
                            if (oInput.HasVariableTable || oInput.IsDirectTable)
                            {
                                if (oInput.TableDisplaySettings.TableReference == EnumTableReference.Global)
                                {
                                    // グローバルテーブルファイル
                                    oInput.TableDisplaySettings.GlobalTableFile = ExchangePath(oInput.TableDisplaySettings.GlobalTableFile, sAfterFolder, this.FileInfoSettings.PathType);
                                }
                            }
                            // チェックテーブル参照
                            if (oInput.InputCheckSettings.IsInputCheck && oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable)
                            {
                                // The cast is safe only because the check type was just tested as
                                // CheckTable.
                                CheckTableSettings oCheckTableSettings = (CheckTableSettings)oInput.InputCheckSettings.OtherCheckTypeSettings;
                                if (oCheckTableSettings.CheckTableReference == EnumCheckTableReference.Global)
                                {
                                    // グローバルテーブルファイル
                                    oCheckTableSettings.GlobalCheckTableFile = ExchangePath(oCheckTableSettings.GlobalCheckTableFile, sAfterFolder, this.FileInfoSettings.PathType);
                                }
                            }
                        }
                        #endregion

                        #region 画像
                        if (oInputObject.InputObjectType == EnumInputObjectType.Image)
                        {
                            // 画像ファイル
                            Image oInput = (Image)oInputObject;
                            // Image file names are converted even when empty; ExchangePath decides
                            // what an empty name becomes.
                            oInput.FileName = ExchangePath(oInput.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                        }
                        #endregion

                        #region ファイル起動ボタン
                        if (oInputObject.InputObjectType == EnumInputObjectType.Button)
                        {
                            // 実行ファイル名
                            Button oInput = (Button)oInputObject;
                            // The executable path uses a path type derived from the button's
                            // StartMethod instead of the file-wide PathType, while its button
                            // image follows the file-wide setting.
                            oInput.ApplicationName = ExchangePath(oInput.ApplicationName, sAfterFolder, Input.Library.ChangeStartMethodToPathType(oInput.StartMethod));
                            // ファイルボタンイメージパス
                            oInput.ButtonImageSettings.FileName = ExchangePath(oInput.ButtonImageSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                        }
                        #endregion
                    }
                }
                #endregion

                #region 変数登録（InputSetting にない変数登録取得項目）
                // グローバルテーブル
                if (this.Variables != null)
                {
                    // Select returns the TableConvertSettings objects themselves, so assigning
                    // GlobalTableFile changes the variables directly.
                    foreach (var oItem in this.Variables.Where(oItem => oItem.EditParameter.TableConvertSettings.IsEnabled
                        && oItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Global)
                        .Select(oItem => oItem.EditParameter.TableConvertSettings))
                    {
                        // グローバルテーブルファイル
                        oItem.GlobalTableFile = ExchangePath(oItem.GlobalTableFile, sAfterFolder, this.FileInfoSettings.PathType);
                    }
                }
                #endregion

                #region テーブル
                // Only non-empty text and Excel source names are converted.
                if (this.Tables != null)
                {
                    foreach (Table.Data.Table oItem in this.Tables)
                    {
                        // テキスト
                        if (oItem.FieldSettings != null)
                        {
                            if (!string.IsNullOrEmpty(oItem.FieldSettings.FileName))
                            {
                                oItem.FieldSettings.FileName = ExchangePath(oItem.FieldSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                            }
                        }
                        // EXCEL
                        if (oItem.ExcelSettings != null)
                        {
                            if (!string.IsNullOrEmpty(oItem.ExcelSettings.FileName))
                            {
                                oItem.ExcelSettings.FileName = ExchangePath(oItem.ExcelSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                            }
                        }
                    }
                }
                #endregion

                #region 分類印刷パラメーター条件
                // Both the layout list and the judge values are rewritten, which assumes
                // LayoutJudgeInfo is present.
                if (this.SortSettings != null)
                {
                    foreach (var oItem in this.SortSettings.LayoutInfos)
                    {
                        oItem.FileName = ExchangePath(oItem.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                    }
                    foreach (var oItem in this.SortSettings.LayoutJudgeInfo.JudgeValues)
                    {
                        oItem.FileName = ExchangePath(oItem.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                    }
                }
                #endregion

                // The external input file and header/tail files are converted last through the
                // shared print-time method, so both entry points convert them the same way.
                this.UpdatePathSettingOnPrint(sAfterFolder);
                // True means every section was walked without an exception.
                return true;
            }
            catch
            {
            }
            // An exception stops the walk; sections rewritten before it keep their new paths.
            return false;
        }

        /// <summary>
        /// 印刷中パス設定更新
        /// </summary>
        /// <param name="sAfterFolder">ファイルパス</param>
        public void UpdatePathSettingOnPrint(string sAfterFolder)
        {
            #region 入力条件
            // 印刷物で起動状態中
            if (this.InputSettings != null)
            {
                #region 外部ファイル入力
                // 入力ファイル
                if (!string.IsNullOrEmpty(this.InputSettings.ExternalFileSettings.FileName))
                {
                    // This method has no try block, so exceptions reach the caller; when called
                    // from UpdatePathSetting they are caught there.
                    this.InputSettings.ExternalFileSettings.FileName
                        = ExchangePath(this.InputSettings.ExternalFileSettings.FileName, sAfterFolder, this.FileInfoSettings.PathType);
                }
                #endregion

                #region ヘッダー/テール印刷
                // Header and tail names are converted only while their output flags are on,
                // matching how GetReferFileNames collects them.
                if (this.InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                {
                    this.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName
                        = ExchangePath(this.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName, sAfterFolder, this.FileInfoSettings.PathType);
                }
                // テール印刷設定有無
                if (this.InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                {
                    this.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName
                        = ExchangePath(this.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName, sAfterFolder, this.FileInfoSettings.PathType);
                }
                #endregion
            }
            #endregion
        }
        #endregion // パス


        #region フォント
        /// <summary>
        /// Windowsフォントの復元
        /// </summary>
        /// <param name="verifyForFontErrorsOnly">true:フォントエラー確認のみの場合。<para>false:フォントエラーを復元する場合</para></param>
        /// <param name="designObjectHasFontError">レイアウトにフォントエラーが存在する場合はtrue。<para>存在しない場合false</para></param>
        /// <param name="inputObjectHasFontError">入力条件フォームにフォントエラーが存在する場合はtrue。<para>存在しない場合false</para></param>
        /// <param name="designItemsWithFontErrors">フォントエラー発生中のデザイン項目</param>
        /// <param name="inputItemsWithFontErrors">フォントエラー発生中の入力項目</param>
        /// <returns>フォントエラーが 1 件も無い場合、Trueを返却します、それ以外は False が返却されます。</returns>
        public bool WindowsFontRecovery(bool verifyForFontErrorsOnly, out bool designObjectHasFontError, out bool inputObjectHasFontError, out IEnumerable<DesignObject> designItemsWithFontErrors, out IEnumerable<InputObject> inputItemsWithFontErrors)
        {      
            // All outputs are set first; designItemsWithFontErrors stays null when there are no
            // design settings, but is a list, possibly empty, whenever they exist.
            designObjectHasFontError = false;
            inputObjectHasFontError = false;
            designItemsWithFontErrors = null;
            inputItemsWithFontErrors = null;
            List<DesignObject> tempErrorLists = new List<DesignObject>();

            // In verify-only mode each face stops at its first error, but the back face and input
            // conditions are still checked.
            if (this.DesignSettings != null)
            {         
                if (this.DesignSettings.FrontSettings != null)
                {
                    IEnumerable<DesignObject> designItemsWithFontErrorsFront;
                    // Windowsフォントのエラーフォームを検出し、復元する。
                    designObjectHasFontError = DesignFontRecoveryProcessor(verifyForFontErrorsOnly, this.DesignSettings.FrontSettings, out designItemsWithFontErrorsFront);
                    // The processor returns a snapshot taken before any repair, so the list
                    // keeps every object that had a font error.
                    tempErrorLists.AddRange(designItemsWithFontErrorsFront);
                }

                if (this.DesignSettings.BackSettings != null)
                {
                    IEnumerable<DesignObject> designItemsWithFontErrorsBack;
                    // Windowsフォントのエラーフォームを検出し、復元する。
                    designObjectHasFontError |= DesignFontRecoveryProcessor(verifyForFontErrorsOnly, this.DesignSettings.BackSettings, out designItemsWithFontErrorsBack);
                    tempErrorLists.AddRange(designItemsWithFontErrorsBack);
                }
                // Front items come before back items in the combined list.
                designItemsWithFontErrors = tempErrorLists;
            }

            if (this.InputSettings != null)
            {
                // Windowsフォントのエラーフォームを検出し、復元する。
                inputObjectHasFontError = InputFontRecoveryProcessor(verifyForFontErrorsOnly, this.InputSettings, out inputItemsWithFontErrors);
            }
            // True only when neither part found an error; for example, one front font error with
            // clean input returns false.
            return (!(designObjectHasFontError | inputObjectHasFontError));
        }
        #endregion // フォント

        #region 整合性

        /// <summary>
        /// 更新履歴設定
        /// </summary>
        /// <param name="oItem">設定値</param>
        /// <returns>設定成否</returns>
        public bool SetUpdateHistory(UpdateHistoryItem oItem)
        {
            // A null Logs list or any other exception returns false.
            try
            {
                if (this.UpdateHistory == null)
                {
                    // Without a history object nothing is recorded.
                    return false;
                }

                // nullなら設定
                if (this.UpdateHistory.Create == null)
                {
                    // The first item ever recorded becomes Create and also the first log entry;
                    // later calls leave Create unchanged.
                    this.UpdateHistory.Create = oItem;
                }

                // 更新履歴設定
                this.UpdateHistory.Logs.Insert(0, oItem);

                // 上限値以上は削除する、単体テストで複数回通ると過去履歴が無しが有りになることを回避

                while (this.UpdateHistory.Logs.Count > Const.HistoryMax)
                {
                    // Trimming removes from the end; newest entries are inserted at index 0, so
                    // the oldest ones go first.
                    this.UpdateHistory.Logs.RemoveAt(this.UpdateHistory.Logs.Count - 1);
                }

                // True after the item has been recorded and the list trimmed.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 最終更新履歴を取得する。
        /// </summary>
        /// <returns>最終更新履歴。取得できなかったときはnull。</returns>
        public UpdateHistoryItem GetLastUpdateHistory()
        {
            try
            {
                if (this.UpdateHistory == null)
                {
                    return null;
                }
                // An empty list means no last update.
                if (this.UpdateHistory.Logs.Count <= 0)
                {
                    return null;
                }
                // Index 0 holds the item most recently passed to SetUpdateHistory.
                return this.UpdateHistory.Logs[0];
            }
            catch
            {
                // Covers a null Logs list.
                return null;
            }
        }

        /// <summary>
        /// 最終更新アプリケーションバージョン情報を取得する。
        /// </summary>
        /// <returns>アプリケーションバージョン情報。取得できなかった場合は保存されているバージョン情報を返す。</returns>
        public string GetLastUpdateApplicationVersion()
        {
            // Starts from the version stored at creation, which may be null or empty.
            var sVersion = this.m_sCreatorProductVersion;

            // 更新履歴。
            var oUpdateHistoryItem = this.GetLastUpdateHistory();
            if (oUpdateHistoryItem != null)
            {
                // A recorded history entry takes priority even if its ApplicationVersion is null.
                sVersion = oUpdateHistoryItem.ApplicationVersion;
            }

            return sVersion;
        }

        #endregion // 整合性
    
        #region 判定

        /// <summary>
        /// グローバルオブジェクト有無判定
        /// </summary>
        /// <returns>真/偽</returns>
        public bool HasGlobalObject()
        {
            // Only layout and head/tail files are examined; DesignSettings and Variables are used
            // without null checks and there is no try block, so a missing section throws to the
            // caller.
            switch (this.FileType)
            {
                case EnumFileType.Layout:
                case EnumFileType.HeadTail:

                    // 表面
                    if (this.DesignSettings.FrontSettings != null)
                    {
                        // グローバル変数が一件でもある
                        if (this.DesignSettings.FrontSettings.DesignObjects.HasGlobalVariable())
                        {
                            // One global variable in the front objects is enough.
                            return true;
                        }

                        // グローバル画像が一件でもある
                        if (this.DesignSettings.FrontSettings.DesignObjects.HasGlobalGraphic())
                        {
                            return true;
                        }
                    }

                    // 裏面
                    if (this.DesignSettings.BackSettings != null)
                    {
                        // グローバル変数が一件でもある
                        if (this.DesignSettings.BackSettings.DesignObjects.HasGlobalVariable())
                        {
                            return true;
                        }

                        // グローバル画像が一件でもある
                        if (this.DesignSettings.BackSettings.DesignObjects.HasGlobalGraphic())
                        {
                            return true;
                        }
                    }

                    // 入力項目
                    if (this.FileType == EnumFileType.Layout)
                    {
                        // グローバル変数が一件でもある
                        if (this.InputSettings.InputObjects.HasGlobalVariable())
                        {
                            // Input objects are checked only for layout files, since head/tail
                            // files have no InputSettings.
                            return true;
                        }
                    }

                    // 変数情報
                    // グローバル画像が一件でもある
                    if (this.Variables.HasGlobalGraphic())
                    {
                        // Variables that show a global graphic count as global objects.
                        return true;
                    }

                    // 変数登録属性(Unicode)以外でのグローバルチェック
                    if (this.Variables.HasGlobalExternalChar())
                    {
                        // A global external-character reference in the variables also counts.
                        return true;
                    }
                    break;
                default:
                    break;
            }

            // Reached when no check matched or the file type is not examined.
            return false;
        }
        #endregion

        #region 画像

        /// <summary>
        /// 画像のデフォルトサイズ登録
        /// </summary>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="oGlobalFile">共通ファイル</param>
        /// <returns>成否</returns>
        static public bool SetGraphicDefaultSize(MLFile oLayoutFile, MLFile oGlobalFile)
        {
            if (oLayoutFile == null)
            {
                // A null layout file cannot be processed.
                return false;
            }

            switch (oLayoutFile.FileType)
            {
                case EnumFileType.Layout:
                case EnumFileType.HeadTail:
                    break;
                default:
                    // Other file types have no design objects to size.
                    return false;
            }

            var ok = false;

            // 表面
            if (oLayoutFile.DesignSettings.FrontSettings != null && oLayoutFile.DesignSettings.FrontSettings.DesignObjects != null)
            {
                // The shared file is optional; without it, Global call types find no graphic and
                // are skipped.
                ok = SetGraphicDefaultSize(oLayoutFile.DesignSettings.FrontSettings.DesignObjects, oLayoutFile.Graphics, oGlobalFile == null ? null : oGlobalFile.Graphics);
            }
            // 裏面
            if (oLayoutFile.DesignSettings.BackSettings != null && oLayoutFile.DesignSettings.BackSettings.DesignObjects != null)
            {
                // OR keeps true when the front face changed and the back face did not.
                ok |= SetGraphicDefaultSize(oLayoutFile.DesignSettings.BackSettings.DesignObjects, oLayoutFile.Graphics, oGlobalFile == null ? null : oGlobalFile.Graphics);
            }

            // True when any graphic on either face received a new default size.
            return ok;
        }

        #endregion // 画像

        #region 保存時の不要情報削除
        /// <summary>
        /// 保存時の不要情報を削除する
        /// </summary>
        public void RemoveUnusedInfobySave()
        {
            // True when IsFileVersionAtLeast reports below version 1 of the MLV6 format, meaning
            // the save targets the older format.
            bool bisMLV5FileVersion = !this.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6);
            // 表面
            if (this.DesignSettings != null && this.DesignSettings.FrontSettings != null && this.DesignSettings.FrontSettings.DesignObjects != null)
            {
                // Only the front face is scanned here.
                foreach (DesignObject oDesignObject in this.DesignSettings.FrontSettings.DesignObjects)
                {
                    // RFIDの場合情報のクリア処理
                    if (oDesignObject.ObjectType == EnumObjectType.Rfid)
                    {
                        // The as cast yields null if an object marked Rfid is another class.
                        Rfid oRFID = oDesignObject as Rfid;
                        // UHF用の設定がHF時または過去バージョン保存時には不要な項目を削除
                        if (oRFID.CommunicationBandSettings != null)
                        {
                            // UHF settings are dropped when the band is HF or the target format is
                            // the older one; other band settings are kept in both cases.
                            if (oRFID.CommunicationBandSettings is UHFSettings && (oRFID.CommunicationBand == EnumCommunicationBand.HF || bisMLV5FileVersion))
                            {
                                // 必要な情報でないため、破棄
                                oRFID.CommunicationBandSettings = null;
                            }
                        }
                    }
                }
            }
        }

        #endregion // 保存時の不要情報削除


        #region バージョン

        /// <summary>
        /// MLファイルのバージョンが指定された「アプリケーション側のMLファイルバージョン以上か」判定します。
        /// <para>(例)指定するバージョン側の方が大きい場合「アプリケーション<paramref name="nFileVersion"/>」</para>
        /// <para>(例)指定バージョンと等しい場合「準じ」</para>
        /// <para>(例)指定バージョン側の方が小さい場合「アプリケーション＞<paramref name="nFileVersion"/>」</para>
        /// <para>引数</para>
        /// </summary>
        /// <param name="nFileVersion">比較対象ファイルバージョン</param>
        /// <param name="eMLFileFormat">Mlファイルのフォーマット</param>
        /// <param name="bCheckComponent">詳細比較するか？デフォルトfalse</param>
        /// <returns>MLファイルバージョン以上なら真。MLファイルバージョン以下なら偽。</returns>
        public bool IsFileVersionAtLeast(int nFileVersion, EnumMLFileFormat eMLFileFormat, bool bCheckComponent = false)
        {
            // bCheckComponent is not passed on; the comparison is made by ManagerBase on this
            // instance.
            return ManagerBase.IsMLFileVersionAtLeast(this, nFileVersion, eMLFileFormat);
        }
        /// <summary>
        /// このレイアウトがMLV5製かどうかを取得する。
        /// </summary>
        /// <returns>製作したものがMLV5のとき真、不明又は他のとき偽。</returns>
        public bool IsMLV5Layout()
        {
            // string.Equals here is case-sensitive, unlike the ShouldSerialize gates; a creator
            // name of "mlv6" therefore writes the MLV6 elements while IsMLV6Layout returns false.
            return ApplicationCreatorProductNameMLV5.Equals(this.m_sCreatorProductName);
        }
        /// <summary>
        /// このレイアウトがMLV6製かどうかを取得する。
        /// </summary>
        /// <returns>製作したものがMLV6のとき真、不明又は他のとき偽。</returns>        
        public bool IsMLV6Layout()
        {
            // Exact comparison with the MLV6 name.
            return ApplicationCreatorProductNameMLV6.Equals(this.m_sCreatorProductName);
        }

        /// <summary>
        /// ファイルフォーマットとファイルバージョンを返却する
        /// </summary>
        /// <returns>ファイルフォーマットとファイルバージョンを返却する</returns>
        public (EnumMLFileFormat eMLFileFormat, int nApplicationFileVersion, int nMVFileVersion) GetFileFormatFileVersion()
        {
            // Enum.TryParse is case-sensitive here; on failure, for example a null name,
            // eFileFormat keeps the enum's default value.
            _ = Enum.TryParse<EnumMLFileFormat>(this.CreatorProductName, out EnumMLFileFormat eFileFormat);
            // The MLV5-style defaults come from the application constant and FileVersion.
            int nApplicationFileVersion = ApplicationFileVersion;
            int nMVFileVersion = this.FileVersion;
            if (eFileFormat == EnumMLFileFormat.MLV6)
            {
                // For an MLV6 creator both values switch: with MLFileVersion 7 the result is
                // (MLV6, the MLV6 constant, 7).
                nApplicationFileVersion = ApplicationFileVersionMLV6;
                nMVFileVersion = this.MLFileVersion;
            }
            // The second element is the application's constant, not a value read from the file.
            return (eFileFormat, nApplicationFileVersion, nMVFileVersion);

        }

        #endregion // バージョン

        #region 後付印刷

        /// <summary>
        /// 後付印刷時にレイアウトファイルを再読込出来るかどうかを判定する。
        /// </summary>
        /// <returns>
        /// true:可能
        /// false:不可能
        /// </returns>
        public bool IsDetachPrintingInfo()
        {
            // InputSettings, PrintOperationSettings and PrintSettings are not null-checked; a
            // missing one throws and is reported as false.
            try
            {
                // MLV6のレイアウトファイルであり、レイアウトファイルの再読込が可能か
                return this.IsMLV6Layout() && this.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            }
            catch (Exception)
            {
                // A file without input conditions, such as a head/tail file, ends here.
                return false;
            }
        }
        #endregion


        //★静的メソッド（パス）         

        /// <summary>
        /// 相対パス絶対パス切替
        /// </summary>
        /// <param name="sSettingPath">
        /// 保存対象のパス設定値
        /// </param>
        /// <param name="sBasePath">
        /// ファイルがNULLや空白の場合、処理を行わない
        /// </param>
        /// <param name="ePathType">
        /// 取得したいパスタイプ
        /// </param>
        /// <returns>
        /// sSettingPath を対象のタイプに切り替えたもの。
        /// sSettingPath がnull や空白の場合：指定のプロパティの設定値
        /// sBasePath が null や空白の場合 で 絶対パスの場合：変更せずに返却
        /// </returns>
        static public string ExchangePath(string sSettingPath, string sBasePath, EnumPathType ePathType)
        {
            // Returns the input unchanged in three of the four combinations; only
            // rooted-to-relative on the same root and relative-to-absolute call LibString.
            try
            {
                // 現状、絶対パスから相対パスには変換できる
                // 相対パスを絶対パスに変換するには、絶対パスの基準が必要。
                //  └たとえば C:¥temp のときtemp を C:¥program files(x86)¥TELRIVIA¥MLV6¥TestContentsFolder にすると
                //     必要な「C:¥program files(x86)¥TELRIVIA¥MLV6¥TestContentsFolder¥temp」が出てこない。
                // ・sBasePath が指定されているか？
                //  └指定されていない場合は、絶対パス固定
                // ・sSettingPath が絶対パスか？
                //  └絶対パスの場合は、sBasePath と比較
                //     └対象で相対パスの時
                //        └sSettingPath を sBasePath でしようして相対パスに変更
                //     └対象で絶対パスの時
                //        └sSettingPath が sBasePath から等価の場合：相対パスへ変更
                //        └sSettingPath が sBasePath から異なる場合
                //           └絶対パスへ変更
                //  └sSettingPath が 相対パスの場合
                //     └対象で絶対パスの時
                //        └この場合絶対パスに変更する必要があるかを特定する必要がある
                //           └とりあえず絶対パスでコードはかく、変更できないのはしょうがない
                //     └対象で相対パスの時
                //        └なにもしない
                if (System.IO.Path.IsPathRooted(sSettingPath))
                {
                    // A rooted path becomes relative only when relative paths are requested.
                    if (EnumPathType.Relative == ePathType)
                    {
                        // 基底パスより異なるルートと判定された場合
                        if (Path.GetPathRoot(sBasePath) != Path.GetPathRoot(sSettingPath))
                        {
                            // 元々の絶対パスのままにする
                            return sSettingPath;
                        }
                        // The root strings are compared exactly, so "D:\x\a.png" against base
                        // "C:\work" stays absolute, as do roots that differ only in letter case.
                        return LibString.GetRelativePathFromBaseFolder(sBasePath, sSettingPath);
                    }
                    else
                    {
                        // An absolute path is already in the requested absolute form.
                        return sSettingPath;
                    }
                }
                else
                {
                    if (EnumPathType.Relative == ePathType)
                    {
                        // A relative path is kept as is when relative paths are wanted.
                        return sSettingPath;
                    }
                    else
                    {
                        // A relative path is resolved against the base folder by LibString.
                        return LibString.GetRootedPathFromBaseFolder(sBasePath, sSettingPath);
                    }
                }
            }
            catch
            {
            }
            // Reached only after an exception; the original value is returned.
            return sSettingPath;
        }

        //★静的メソッド（画像）        
        /// <summary>
        /// 図形のデフォルトサイズを設定する。
        /// </summary>
        /// <param name="DesignObjects">デザイン項目</param>
        /// <param name="LocalGraphics">レイアウトファイル側の画像情報</param>
        /// <param name="GlobalGraphics">共通ファイル側の画像情報</param> 
        /// <returns>デフォルトサイズを設定出来ていればtrue。設定不要や設定出来ていなければfalseを返却。</returns>
        static private bool SetGraphicDefaultSize(ArrayOfDesignObject DesignObjects, ArrayOfGraphic LocalGraphics, ArrayOfGraphic GlobalGraphics)
        {
            // リスト取得
            if (DesignObjects == null)
            {
                // No design objects means nothing to set.
                return false;
            }
            // Both the type value and the class must match; as therefore never yields null here.
            var GraphicObjects = DesignObjects
                    .Where(oItem => oItem.ObjectType == EnumObjectType.Graphic && oItem is Design.Data.Graphic)
                    .Select(oItem => oItem as Design.Data.Graphic);
            if (GraphicObjects == null || GraphicObjects.Count() < 1)
            {
                // Faces without graphic objects report false.
                return false;
            }

            // Stays false unless at least one graphic's size actually changes.
            var ok = false;

            // && binds tighter than ||, so this branch takes (Paste and Capture) or (Call and
            // Preset). Both get their default size from the paste pixel size, not from a
            // registered graphic. A Call graphic with any other CallType falls through to the
            // lookup branch below.
            foreach (var oGraphic in GraphicObjects)
            {
                // 登録画像で直接指定
                if (oGraphic.GraphicType == EnumGraphicType.Paste && oGraphic.EntryMethod == Design.EnumEntryMethod.Capture
                    // 呼出画像
                    // 貼り付け時の縦横のサイズ
                    || oGraphic.GraphicType == EnumGraphicType.Call && oGraphic.CallType == EnumCallType.Preset)
                {
                    // この要素については設定不要(画像号機プロパティの設定を優先するため)
                    if (oGraphic.DefaultSize.Width == oGraphic.PastePixelWidth
                        && oGraphic.DefaultSize.Height == oGraphic.PastePixelHeight)
                    {
                        // Already matching sizes are left alone and do not make the result true.
                        continue;
                    }

                    // For example, a DefaultSize of 0×0 with a paste size of 120×80 becomes 120×80
                    // and sets ok.
                    ok = true;

                    // デフォルトサイズを設定
                    oGraphic.DefaultSize = new IntSize(oGraphic.PastePixelWidth, oGraphic.PastePixelHeight);
                }

                // 呼出
                else if (oGraphic.GraphicType == EnumGraphicType.Call)
                {
                    // 呼出先画像取得
                    Common.Graphic.Data.Graphic oTargetGraphic = null;
                    // Local and Global call types look up the named graphic; a call type not
                    // listed leaves the target null.
                    switch (oGraphic.CallType)
                    {
                        // プリセット
                        // 画像終了番号
                        case EnumCallType.Preset:
                            continue;
                        // 呼出種別がローカルの場合
                        // ローカル画像
                        case EnumCallType.Local:
                            // Local calls search this layout's own graphics by CallName.
                            oTargetGraphic = LocalGraphics == null ? null : LocalGraphics.GetGraphic(oGraphic.CallName);
                            break;
                        // 呼出種別がグローバルの場合
                        // グローバル画像
                        case EnumCallType.Global:
                            // Global calls search the shared file's graphics, which may be absent.
                            oTargetGraphic = GlobalGraphics == null ? null : GlobalGraphics.GetGraphic(oGraphic.CallName);
                            break;
                    }
                    if (oTargetGraphic == null)
                    {
                        // An unresolved name leaves DefaultSize as it is.
                        continue;
                    }

                    // The target graphic's pixel size is the reference value.
                    if (oGraphic.DefaultSize.Width == oTargetGraphic.PixelWidth
                        && oGraphic.DefaultSize.Height == oTargetGraphic.PixelHeight)
                    {
                        continue;
                    }

                    // Set only when the size is about to change.
                    ok = true;

                    // デフォルトサイズを設定
                    oGraphic.DefaultSize = new IntSize(oTargetGraphic.PixelWidth, oTargetGraphic.PixelHeight);
                }
            }

            // Shared by both faces through the public overload.
            return ok;
        }

        #region 非公開メソッド

        /// <summary>
        /// The ToList snapshot is taken before any repair, so the out list still names the repaired
        /// objects afterwards.
        /// </summary>
        private bool DesignFontRecoveryProcessor(bool verificationOnly,
            DesignObjectSettings designObjectSettings, out IEnumerable<DesignObject> itemsWithFontErrors)
        {
            // Becomes true at the first object with a font error.
            bool designObjectHasFontError = false;
            //フォントエラーの検証 フォントエラーが検出された場合は送信を停止する。
            itemsWithFontErrors = designObjectSettings.DesignObjects.Where(oItem => oItem.IsWindowsFontError).ToList();
            // In verify-only mode the loop stops at the first error, so objects after it are
            // neither checked nor repaired.
            foreach (var eachDesignObj in itemsWithFontErrors)
            {
                //フォントエラー検出！推奨フォントをデフォルトで復元する。
                designObjectHasFontError = true;
                if (verificationOnly)
                {
                    //フォントエラー検証のみで良い場合は、一件でもフォントエラーを検出したら終了。
                    return designObjectHasFontError;
                }
                //存在しないフォント設定
                eachDesignObj.WindowsFontRecovery();
            }
            // Verify-only with no errors returns false without repairing objects whose font error
            // is on an unused font.
            if (verificationOnly)
            {
                return designObjectHasFontError;
            }
            //使用していないフォントエラー
            foreach (var eachDesignObj in designObjectSettings.DesignObjects.Where(oItem => oItem.IsWindowsFontErrorOnNotUse))
            {
                //フォントエラー検出！推奨フォントをデフォルトで復元する。
                eachDesignObj.WindowsFontRecovery();
            }
            // Objects repaired only for unused fonts do not affect the result.
            return designObjectHasFontError;
        }

        /// <summary>
        /// Unlike the design list, the out sequence here is a deferred Where query: each
        /// enumeration rechecks IsWindowsFontError, so after repair it may yield fewer items.
        /// </summary>
        private bool InputFontRecoveryProcessor(bool verificationOnly, InputSettings inputSettings, out IEnumerable<InputObject> inputWindowsFontErrorItems)
        {
            // True as soon as one input object reports a font error.
            bool inputObjectHasFontError = false;

            //フォントエラーの検証 フォントエラーが検出された場合は送信を停止する。
            inputWindowsFontErrorItems = inputSettings.InputObjects
                .Where(oItem => oItem.IsWindowsFontError);
            // Enumerating the query here evaluates IsWindowsFontError item by item while repairs
            // happen.
            foreach (var eachDesignObj in inputWindowsFontErrorItems)
            {
                //フォントエラー検出！推奨フォントをデフォルトで復元する。
                inputObjectHasFontError = true;
                // Verification stops at the first error found.
                if (verificationOnly)
                {
                    //フォントエラー検証のみで良い場合は、一件でもフォントエラーを検出したら終了。
                    return inputObjectHasFontError;
                }
                //存在しないフォント設定
                eachDesignObj.WindowsFontRecovery();
            }
            // No input errors in verify-only mode returns false without touching unused-font
            // items.
            if (verificationOnly)
            {
                return inputObjectHasFontError;
            }
            //使用していないフォントエラー
            foreach (var eachInputObj in inputSettings.InputObjects.Where(oItem => oItem.IsWindowsFontErrorOnNotUse))
            {
                //フォントエラー検出！推奨フォントをデフォルトで復元する。
                eachInputObj.WindowsFontRecovery();
            }
            // The return reflects only errors on fonts in use.
            return inputObjectHasFontError;
        }
        #endregion //非公開メソッド
    }
}
