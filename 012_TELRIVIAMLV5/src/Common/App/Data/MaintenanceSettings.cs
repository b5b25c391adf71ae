using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 保守・設定（全アプリ共通の設定。共通アプリケーションデータの MaintenanceSettings.xml）
    /// </summary>
    [XmlRoot(Namespace = "http://www.telrivia.co.jp/MLV5/MaintenanceSettings.xsd", IsNullable = false)]
    public class MaintenanceSettings : MLDataBase
    {
        #region 内部定数クラス

        private static class Const
        {
            /// <summary>
            /// This is a fixed, machine-wide path shared by every user. Load, Save and IsFileExists
            /// all use it.
            /// </summary>
            public static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6", "MaintenanceSettings.xml");
        }

        #endregion

        #region 内部変数

        private string m_sLanguageName = string.Empty;
        private string m_sCultureName = string.Empty;
        private string m_sCodePageName = string.Empty;
        private string m_sAdminPassword = string.Empty;
        private string m_sSerialNumber = string.Empty;
        /// <summary>
        /// Nested sections start non-null, so a new object can be saved straight away. Clone and
        /// the password checks still accept a null section.
        /// </summary>
        private ServerSettings m_oServerSettings = new ServerSettings();
        private BackupSettings m_oBackupSettings = new BackupSettings();
        private PrintHistory m_oPrintHistoryInfo = new PrintHistory();
        private ArrayOfPrintTax m_arrPrintTaxes = new ArrayOfPrintTax();
        private ArrayOfUserTax m_arrUserTaxes = new ArrayOfUserTax();
        private DefaultSetting m_oDefaultSetting = new DefaultSetting();
        private DebugSettings m_oDebugSettings = new DebugSettings();
        private BaseDateSetting m_oBaseDateSetting = new BaseDateSetting();
        private SaveFileSettings m_oSaveFileSettings = new SaveFileSettings();

        #endregion

        #region 公開プロパティ

        public string LanguageName
        {
            get { return m_sLanguageName; }
            set { if (m_sLanguageName != value) { m_sLanguageName = value; base.NotifyPropertyChanged("LanguageName"); } }
        }

        public string CultureName
        {
            get { return m_sCultureName; }
            set { if (m_sCultureName != value) { m_sCultureName = value; base.NotifyPropertyChanged("CultureName"); } }
        }

        public string CodePageName
        {
            get { return m_sCodePageName; }
            set { if (m_sCodePageName != value) { m_sCodePageName = value; base.NotifyPropertyChanged("CodePageName"); } }
        }

        /// <summary>
        /// 管理者パスワード（空なら未設定）
        /// </summary>
        public string AdminPassword
        {
            get { return m_sAdminPassword; }
            set { if (m_sAdminPassword != value) { m_sAdminPassword = value; base.NotifyPropertyChanged("AdminPassword"); } }
        }

        public string SerialNumber
        {
            get { return m_sSerialNumber; }
            set { if (m_sSerialNumber != value) { m_sSerialNumber = value; base.NotifyPropertyChanged("SerialNumber"); } }
        }

        public ServerSettings ServerSettings
        {
            get { return m_oServerSettings; }
            // Unlike the string properties, these setters notify even when the same instance is
            // assigned again.
            set { m_oServerSettings = value; base.NotifyPropertyChanged("ServerSettings"); }
        }

        public BackupSettings BackupSettings
        {
            get { return m_oBackupSettings; }
            set { m_oBackupSettings = value; base.NotifyPropertyChanged("BackupSettings"); }
        }

        public PrintHistory PrintHistoryInfo
        {
            get { return m_oPrintHistoryInfo; }
            set { m_oPrintHistoryInfo = value; base.NotifyPropertyChanged("PrintHistoryInfo"); }
        }

        /// <summary>
        /// 印刷時に選べる税率
        /// </summary>
        public ArrayOfPrintTax PrintTaxes
        {
            get { return m_arrPrintTaxes; }
            set { m_arrPrintTaxes = value; base.NotifyPropertyChanged("PrintTaxes"); }
        }

        /// <summary>
        /// ユーザー定義税率
        /// </summary>
        public ArrayOfUserTax UserTaxes
        {
            get { return m_arrUserTaxes; }
            set { m_arrUserTaxes = value; base.NotifyPropertyChanged("UserTaxes"); }
        }

        public DefaultSetting DefaultSetting
        {
            get { return m_oDefaultSetting; }
            set { m_oDefaultSetting = value; base.NotifyPropertyChanged("DefaultSetting"); }
        }

        public DebugSettings DebugSettings
        {
            get { return m_oDebugSettings; }
            set { m_oDebugSettings = value; base.NotifyPropertyChanged("DebugSettings"); }
        }

        public BaseDateSetting BaseDateSetting
        {
            get { return m_oBaseDateSetting; }
            set { m_oBaseDateSetting = value; base.NotifyPropertyChanged("BaseDateSetting"); }
        }

        /// <summary>
        /// ファイル保存設定
        /// </summary>
        public SaveFileSettings SaveFileSettings
        {
            get { return m_oSaveFileSettings; }
            set { m_oSaveFileSettings = value; base.NotifyPropertyChanged("SaveFileSettings"); }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 設定ファイルが存在するか
        /// </summary>
        public static bool IsFileExists()
        {
            return System.IO.File.Exists(Const.FilePath);
        }

        /// <summary>
        /// 設定ファイルから読み込む（ファイルが無い・読めないときは例外）
        /// </summary>
        public static MaintenanceSettings Load()
        {
            // FileMode.Open throws when the file is missing, so check IsFileExists first.
            // FileShare.Read lets other readers in but fails while Save holds the file.
            using (Stream oStream = new FileStream(Const.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer oSerializer = new XmlSerializer(typeof(MaintenanceSettings));
                return oSerializer.Deserialize(oStream) as MaintenanceSettings;
            }
        }

        /// <summary>
        /// 設定ファイルに保存する
        /// </summary>
        public void Save()
        {
            // FileStream does not create missing folders, so the folder has to exist before the
            // file is opened.
            Directory.CreateDirectory(Path.GetDirectoryName(Const.FilePath));
            // FileMode.Create truncates the old file before anything is written. If Serialize
            // throws, the file keeps only what was written so far. FileShare.None keeps readers
            // out until the write is done.
            using (Stream oStream = new FileStream(Const.FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                XmlSerializer oSerializer = new XmlSerializer(typeof(MaintenanceSettings));
                oSerializer.Serialize(oStream, this);
            }
        }

        /// <summary>
        /// 管理者パスワードと一致するか（未設定なら空文字列と一致）
        /// </summary>
        public bool CheckAdminPassword(string sPassword)
        {
            return IsSamePassword(m_sAdminPassword, sPassword);
        }

        /// <summary>
        /// 公開パスワードと一致するか（未設定なら空文字列と一致）
        /// </summary>
        public bool CheckPublishPassword(string sPassword)
        {
            // A missing ServerSettings gives null, which IsSamePassword treats as empty, so an
            // absent section matches an empty password.
            return IsSamePassword(m_oServerSettings?.PublishPassword, sPassword);
        }

        /// <summary>
        /// 基準日変更パスワードと一致するか（未設定なら空文字列と一致）
        /// </summary>
        public bool CheckBaseDatePassword(string sPassword)
        {
            return IsSamePassword(m_oBaseDateSetting?.Password, sPassword);
        }

        private static bool IsSamePassword(string sSettingPassword, string sPassword)
        {
            // Null and empty are equal on both sides. The comparison is ordinal, so "abc" does not
            // match "ABC" and no culture rules apply.
            return string.Equals(sSettingPassword ?? string.Empty, sPassword ?? string.Empty, StringComparison.Ordinal);
        }

        public override object Clone()
        {
            // This is a deep copy: each section is copied through its own Clone, and a null
            // section stays null in the copy. A property added to this class must also be added
            // here, or the copy drops it.
            return new MaintenanceSettings
            {
                LanguageName = m_sLanguageName,
                CultureName = m_sCultureName,
                CodePageName = m_sCodePageName,
                AdminPassword = m_sAdminPassword,
                SerialNumber = m_sSerialNumber,
                ServerSettings = m_oServerSettings == null ? null : m_oServerSettings.Clone() as ServerSettings,
                BackupSettings = m_oBackupSettings == null ? null : m_oBackupSettings.Clone() as BackupSettings,
                PrintHistoryInfo = m_oPrintHistoryInfo == null ? null : m_oPrintHistoryInfo.Clone() as PrintHistory,
                PrintTaxes = m_arrPrintTaxes == null ? null : m_arrPrintTaxes.Clone() as ArrayOfPrintTax,
                UserTaxes = m_arrUserTaxes == null ? null : m_arrUserTaxes.Clone() as ArrayOfUserTax,
                DefaultSetting = m_oDefaultSetting == null ? null : m_oDefaultSetting.Clone() as DefaultSetting,
                DebugSettings = m_oDebugSettings == null ? null : m_oDebugSettings.Clone() as DebugSettings,
                BaseDateSetting = m_oBaseDateSetting == null ? null : m_oBaseDateSetting.Clone() as BaseDateSetting,
                SaveFileSettings = m_oSaveFileSettings == null ? null : m_oSaveFileSettings.Clone() as SaveFileSettings,
            };
        }

        #endregion
    }
}
