using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml.Serialization;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.Data.ExcelSettings;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.IO;
using TELRIVIA.MLV5.Common.Print.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Controls;
using String = TELRIVIA.MLV5.Common.App.StringResource;

namespace TELRIVIA.MLV5.Common.App
{
	/// <summary>
	/// Abstract base for each tool's manager. The constructor writes this instance to Manager.App,
	/// so whichever manager was constructed last is the one that static returns, and helpers such
	/// as CreateRecentItemLinks and CloseRetryCloudPrintDialog reach the manager through it.
	/// </summary>
	public abstract class ManagerBase : CommonManagerBase
	{
		#region Class

		/// <summary>
		/// Fixed values behind ProductVersion, the URL properties, ApplicationFileFormat and
		/// ApplicationFileVersion, the help folder used by ShowManual, and the executable names in
		/// FileName, of which MLDesignFileName returns one.
		/// </summary>
		private class Const
		{
			public const string ProductVersion = "Multi LABELIST V6 Ver.6.2.6";
			public const string DownloadSiteURL = "https://www.vendor.example/support/printertool/multi_labelist_v6/";
			public const string WebManualURL = "https://www.vendor.example/support/printertool/multi_labelist_v6/webmanual_data/manual/ml_hindex_ug.html";
			/// <summary>
			/// Subfolder of the application base directory under which ShowManual looks for a
			/// culture folder that contains Manual.pdf.
			/// </summary>
			public const string HelpFolderName = "HelpSettings";
			public const EnumMLFileFormat FileFormat = EnumMLFileFormat.MLV6;
			public const EnumMLFileVersion FileVersion = EnumMLFileVersion.Ver10;
			// ReSharper disable InconsistentNaming

			// ---------- 実行ファイル名 ----------
			public struct FileName
			{
				public const string MLDesign = "MLDesign.exe";
				public const string MLSort = "MLSort.exe";
				public const string MLPrint = "MLPrint.exe";
				public const string MLPresetMaintenance = "MLPresetMaintenance.exe";
				public const string MLPresetPrint = "MLPresetPrint.exe";
				public const string MLMaintenance = "MLMaintenance.exe";
				public const string MLConvert = "MLConvert.exe";
				public const string MLWatch = "MLWatch.exe";
				public const string MLWatchSettingTool = "MLWatchSettingTool.exe";
				public const string MLFileManager = "MLFileManager.exe";
				public const string MLFileManagerService = "MLFileManagerService.exe";
			}
		}
		#endregion
		#region Field
		/// <summary>
		/// Filled by LoadCommonSettings during Initialize. InstallFolder, InstallEdition and
		/// therefore ParseOperateEdition and InstallEditionName dereference it, so they need a
		/// successful Initialize first.
		/// </summary>
		private CommonSettings m_oCommonSettings;
		/// <summary>
		/// Read by Initialize for the culture and default font settings, and by LoadCommonSettings
		/// and the lazy path properties for LanguageName, so it has to be loaded
		/// (InitMaintenanceSettings or the property) before Initialize runs.
		/// </summary>
		private MaintenanceSettings m_oMaintenanceSettings;
		/// <summary>
		/// Baseline that IsChangedMaintenanceSettings compares against. The MaintenanceSettings
		/// setter captures a clone only on its first non-null assignment, and
		/// SaveMaintenanceSettings reloads it from disk after each upload. LoadMaintenanceSettings
		/// writes m_oMaintenanceSettings directly and so takes no snapshot.
		/// </summary>
		public MaintenanceSettings m_oOldMaintenanceSettings;
		private ServerConnectionSettings m_oServerConnectionSettings;
		private LicenseAuthenticationSettings m_oLicenseAuthenticationSettings;
        private SampleLayoutSettings m_oSampleLayoutSettings;
        private PresetGraphicSettings m_oPresetGraphicSettings;
        private AppendixSettings m_oAppendixSettings;
        private UserProfileSettings m_oUserProfileSettings;
        private ExcelSettings m_oExcelSettings;
        private ExtendedSettings m_oExtendedSettings;
        /// <summary>
        /// Menu glyphs for the recent-file list, picked by file extension in CreateRecentItemLinks;
        /// each manager instance loads its own copies when it is constructed.
        /// </summary>
        private BitmapImage m_oHistoryLayoutImage = LibResource.GetBitmapImage("File/OpenLayout_16.png");
        private BitmapImage m_oHistoryHeadTailImage = LibResource.GetBitmapImage("File/OpenHeadTail_16.png");
        private BitmapImage m_oHistoryGlobalImage = LibResource.GetBitmapImage("File/OpenGlobal_16.png");
        private BitmapImage m_oHistoryTableImage = LibResource.GetBitmapImage("File/OpenTable_16.png");
        private BitmapImage m_oHistoryCheckTableImage = LibResource.GetBitmapImage("File/OpenCheck_16.png");
        private BitmapImage m_oHistorySortImage = LibResource.GetBitmapImage("File/OpenSort_16.png");
        /// <summary>
        /// Becomes true only after AuthorizeLicense completes a full pass through its file-based
        /// branch; a non-UI MLPrint then reuses the stored edition instead of authenticating again.
        /// </summary>
        private bool m_bIsExecutedAuthenticate;
		/// <summary>
		/// These three paths are cached on first read by their properties. The culture folder is
		/// resolved from MaintenanceSettings.LanguageName at that moment, so a later language
		/// change does not move a path that has already been cached on this instance.
		/// </summary>
		private string m_sSampleLayoutSettingsFilePath;
		private string m_sPresetGraphicSettingsFilePath;
        private string m_sExcelSettingsFilePath;
        /// <summary>
        /// Per-instance license settings loaded at the end of Initialize; OperateEditionName tests
        /// it for null before reading IsFalsificated, and IsTrialEdition reads its evaluation
        /// history.
        /// </summary>
        private LicenseSettings m_oLicenseSettings;
		/// <summary>
		/// Static, so every manager in the process sees the same value. AuthenticateHASP sets it
		/// from whether the key was reported inserted, and while it is true neither the evaluation
		/// edition name nor the evaluation title is shown.
		/// </summary>
		private static bool m_bIsHASPAuthenticated;
		/// <summary>
		/// The start-mode flags: trial and offline make AuthorizeLicense keep the current edition
		/// unless bIgnoreTempFlags is true, HASP forces the HASP path, and any of the three turns
		/// IsAvailableCloudPrinter off.
		/// </summary>
		private bool m_bIsStartHASP = false;
		private bool m_bIsStartTrial = false;
		/// <summary>
		/// Both are handed to OnlineSAS.Authenticate by AuthenticateOnline; they stay null unless
		/// SetSasTransfer and SetSasClpManager (or their property setters) have filled them.
		/// </summary>
		private SasTransfer m_oSasTransfer;
		private SasClpManager m_oSasClpManager;
		private bool m_bIsStartOffline = false;
		/// <summary>
		/// Written only by AuthenticateOnline, true when the server response reports
		/// UseCloudPrintings equal to 1; if no response object comes back the previous value is
		/// kept.
		/// </summary>
		private bool m_bIsAvailableCloudPrinter;
		/// <summary>
		/// Replaced by a fresh list in CreateComponentInfo, so a reference obtained before
		/// Initialize keeps pointing at this empty initial list.
		/// </summary>
		private List<ComponentInfo> m_oComponentList = new List<ComponentInfo>();
		#endregion
		#region Static Field
		/// <summary>
		/// Static cache for IsEvaluationMode and EvaluationTitle, filled lazily by
		/// LoadStaticLicenseSettings and not reloaded once set; it is separate from the
		/// per-instance m_oLicenseSettings that Initialize loads.
		/// </summary>
		private static LicenseSettings m_oStaticLicenseSettings;
		/// <summary>
		/// Backing stores for SupportInfoLicenceType and HASPSupportInfo, written in the finally
		/// blocks of the Authenticate methods so they reflect the last attempt even when it threw.
		/// </summary>
		private static EnumSupportInfoLicenseType m_eSupportInfoLicenseType;
		private static LibHASP.strHASPInfo m_oHASPSupportInfo;
		#endregion
		#region Property
		/// <summary>
		/// Protected so a derived manager can supply the text returned by ApplicationVersion; it
		/// starts empty.
		/// </summary>
		protected string m_sApplicationVersion = string.Empty;
        /// <summary>
        /// Starts at NotAllow, which CanStartUpEdition rejects, so AuthorizeBoot fails unless an
        /// authentication path, ParseOperateEdition or SetOperateEdition assigns an allowed edition
        /// first.
        /// </summary>
        private EnumOperateEdition m_eOperateEdition = EnumOperateEdition.NotAllow;

        /// <summary>
        /// When a derived manager sets it to false before Initialize, the user profile and extended
        /// settings files are not read and defaults are used; a false value also lets MLPrint reuse
        /// an earlier authentication.
        /// </summary>
        private bool m_bIsCreateUIElement = true;
        /// <summary>
        /// Created eagerly and exposed read-only, so PrintTaxRateSettings is never null.
        /// </summary>
        private PrintTaxRateSettings m_oPrintTaxRateSettings = new PrintTaxRateSettings();
		#endregion
		#region Constructor
        /// <summary>
        /// Thread-ID suffixes generated once per instance; prefix plus random part gives 18
        /// characters for each (5 + 13 and 6 + 12), the same length as the default suffix below.
        /// </summary>
        private string m_sSasPrintThreadIDCharacter = "PRINT" + GetSasThreadIdRandomCharacter(13);
		private string m_sSasDialogThreadIDCharacter = "DIALOG" + GetSasThreadIdRandomCharacter(12);
		/// <summary>
		/// Separate edition slot for the print/sort tool, read and written only through
		/// OperateEditionPrintSort; nothing in this class derives it.
		/// </summary>
		private EnumOperateEdition m_eOperateEditionPrintSort = EnumOperateEdition.NotAllow;
		/// <summary>
		/// Default 18 random characters; AuthorizeLicense puts the two-letter code from
		/// GetSasThreadIDPrefix in front, giving 20 characters for most application types.
		/// </summary>
		private string m_sSasThreadIDCharacter = GetSasThreadIdRandomCharacter();

		/// <summary>
		/// The base receives the string resource path. Registering as Manager.App happens before
		/// any other setup so code reached later through that static finds this instance. Outside a
		/// WPF application Application.Current is null and no Exit handler is attached, so Excel
		/// automation is then not released on exit.
		/// </summary>
		protected ManagerBase() : base("Common/App/String.xaml")
		{
			Manager.App = this;
			if (Application.Current != null)
			{
				Application.Current.Exit += Current_Exit;
			}
		}
        #endregion

        #region .Net Property
        /// <summary>
        /// Returns the constant product text, independent of the executing assembly's own version.
        /// </summary>
        public string ProductVersion
        {
            get { return Const.ProductVersion; }
        }

        /// <summary>
        /// Filled by CreateComponentInfo during Initialize; read it after Initialize has run.
        /// </summary>
        public List<ComponentInfo> ComponentList
        {
            get { return m_oComponentList; }
        }

        /// <summary>
        /// アプリケーション名称を取得・設定する。
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// アプリケーション種類を取得・設定する。
        /// </summary>
        public EnumApplicationType ApplicationType
        {
            get;
            set;
        }

        /// <summary>
        /// アプリケーションのUIテーマを取得・設定する
        /// </summary>
        public EnumApplicationTheme ApplicationTheme
        {
            // Fixed value with no setter, so every application reports the same theme.
            get
            {
                return EnumApplicationTheme.Seven;
            }
        }

        /// <summary>
        /// Only derived managers can change it, and it has to be set before Initialize to affect
        /// which settings files are loaded.
        /// </summary>
        public bool IsCreateUIElement
        {
            get { return m_bIsCreateUIElement; }
            protected set
            {
                if (value != m_bIsCreateUIElement)
                {
                    m_bIsCreateUIElement = value;
                }
            }
        }

        public Window MainWindow
        {
            get;
            set;
        }
        #endregion
        #region Common Data/App Folder Property
        /// <summary>
        /// インストールフォルダのルートパスを取得する。
        /// </summary>
        public string InstallFolder
        {
            // Needs m_oCommonSettings, which is null until Initialize has loaded the common
            // settings.
            get { return m_oCommonSettings.InstallFolder; }
        }

        /// <summary>
        /// 文化圏情報名を取得する。
        /// </summary>
        public string CultureName
        {
            // Reads the culture straight from the current maintenance settings object, so it
            // follows any replacement made through the MaintenanceSettings setter.
            get { return m_oMaintenanceSettings.CultureName; }
        }

        /// <summary>
        /// 共有フォルダのパスを取得する。
        /// </summary>
        public static string CommonDataFolder
        {
            // Machine-wide data folder under the common application data location; the sample
            // layout and preset graphic settings are resolved below it, and
            // SaveSettingsFileToServer builds the same path inline.
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6"); }
        }

        /// <summary>
        /// ユーザー固有データフォルダのパスを取得する。
        /// </summary>
        public static string DataFolder
        {
            // Per-user roaming data folder; it holds the temp folder, the user profile and
            // extended settings files, the online switch file and the restore flag file.
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6"); }
        }

        /// <summary>
        /// テンポラリフォルダのパスを取得する。
        /// </summary>
        /// <remarks>
        /// ユーザー固有データフォルダのパスに"Temp"を連結し、存在しなければ、ディレクトリを作成する。
        /// </remarks>
        public static string TempFolder
        {
            get
            {
                var sPath = Path.Combine(DataFolder, "Temp");
                // CreateDirectory does nothing when the folder already exists, so every read of
                // this property checks, and if needed creates, the folder on disk.
                Directory.CreateDirectory(sPath);
                return sPath;
            }
        }

        /// <summary>
        /// テンポラリフォルダにランダムな名称のファイルパスを取得する。
        /// </summary>
        public static string TempFile
        {
            get
            {
                // Random names are drawn until one is not already on disk; the file itself is not
                // created. Any exception, for example when the temp folder cannot be created, is
                // swallowed and the property returns an empty string, so callers must test for
                // empty.
                try
                {
                    var sFolder = TempFolder;
                    for (var i = 0; i < int.MaxValue; i++)
                    {
                        var sFile = Path.Combine(sFolder, Path.GetRandomFileName());
                        if (!System.IO.File.Exists(sFile)) { return sFile; }
                    }
                }
                catch { }
                return string.Empty;
            }
        }
        #endregion
        #region ApplicationSettings Common Property
        public CommonSettings CommonSettings
        {
            get { return m_oCommonSettings; }
            set { m_oCommonSettings = value; }
        }
        public MaintenanceSettings MaintenanceSettings
        {
            get { return m_oMaintenanceSettings; }
            set
            {
                // Replaces the current settings; the clone is taken only when no baseline exists
                // yet, so later assignments leave the baseline that change detection uses
                // untouched.
                m_oMaintenanceSettings = value;
                if (m_oOldMaintenanceSettings == null && m_oMaintenanceSettings != null)
                {
                    m_oOldMaintenanceSettings = value.Clone() as MaintenanceSettings;
                }
            }
        }
        public ServerConnectionSettings ServerConnectionSettings
        {
            get { return m_oServerConnectionSettings; }
            set { m_oServerConnectionSettings = value; }
        }
        public LicenseAuthenticationSettings LicenseAuthenticationSettings
        {
            get { return m_oLicenseAuthenticationSettings; }
            set { m_oLicenseAuthenticationSettings = value; }
        }
		public PrintTaxRateSettings PrintTaxRateSettings { get { return m_oPrintTaxRateSettings; } }
		#endregion
		#region ApplicationSettings SampleLayout Property
		public string SampleLayoutSettingsFilePath
		{
			get
			{
				// Built once as CommonDataFolder, the settings folder name, the culture folder
				// that LibCulture selects for the current LanguageName and file name, and the file
				// name; the empty-string test means a cached empty value is recomputed on the next
				// read.
				if (string.IsNullOrEmpty(m_sSampleLayoutSettingsFilePath))
				{
					string sTargetFolderPath = Path.Combine(CommonDataFolder, SampleLayoutSettings.FolderName);
					string sSettingFileName = SampleLayoutSettings.SettingsFileName;
					string sCultureFolderName = LibCulture.GetCultureFolderName(sTargetFolderPath, MaintenanceSettings.LanguageName, sSettingFileName);
					m_sSampleLayoutSettingsFilePath = Path.Combine(sTargetFolderPath, sCultureFolderName, sSettingFileName);
				}
				return m_sSampleLayoutSettingsFilePath;
			}
		}
		public SampleLayoutSettings SampleLayoutSettings
        {
            get { return m_oSampleLayoutSettings; }
            set { m_oSampleLayoutSettings = value; }
        }
		#endregion
		#region ApplicationSettings PresetGraphic Property
		public string PresetGraphicSettingsFilePath
		{
			get
			{
				// Same lazy pattern as SampleLayoutSettingsFilePath, rooted at the preset graphic
				// folder under CommonDataFolder.
				if (string.IsNullOrEmpty(m_sPresetGraphicSettingsFilePath))
				{
					string sTargetFolderPath = Path.Combine(CommonDataFolder, PresetGraphicSettings.FolderName);
					string sSettingFileName = PresetGraphicSettings.SettingsFileName;
					string sCultureFolderName = LibCulture.GetCultureFolderName(sTargetFolderPath, MaintenanceSettings.LanguageName, sSettingFileName);
					m_sPresetGraphicSettingsFilePath = Path.Combine(sTargetFolderPath, sCultureFolderName, sSettingFileName);
				}
				return m_sPresetGraphicSettingsFilePath;
			}
		}
		public PresetGraphicSettings PresetGraphicSettings
        {
            get { return m_oPresetGraphicSettings; }
            set { m_oPresetGraphicSettings = value; }
        }
        #endregion
        #region ApplicationSettings Appendix Property
        public AppendixSettings AppendixSettings
        {
            get { return m_oAppendixSettings; }
            set { m_oAppendixSettings = value; }
        }
        #endregion
        #region ApplicationSettings UserProfile Property
        public UserProfileSettings UserProfileSettings
        {
            get { return m_oUserProfileSettings; }
            set { m_oUserProfileSettings = value; }
        }
        /// <summary>
        /// Either settings object can allow Excel automation; a null object counts as not allowing
        /// it, so before Initialize (both still null) the result is false.
        /// </summary>
        public bool AllowExcelAutomation
        {
            get
            {
                if (this.AppendixSettings != null && this.AppendixSettings.AllowExcelAutomation)
                {
                    return true;
                }
                if (this.UserProfileSettings != null && this.UserProfileSettings.AllowExcelAutomation)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
        #region ApplicationSettings ExcelSettings Property
        public ExcelSettings ExcelSettings
        {
            get { return m_oExcelSettings; }
            set { m_oExcelSettings = value; }
        }
        public string ExcelSettingsFilePath
        {
            get
            {
                // Unlike the other lazily built paths, this one is rooted next to the executing
                // assembly: its escaped code base is turned back into a local path, then the
                // configured settings folder and the culture folder are appended.
                if (string.IsNullOrEmpty(m_sExcelSettingsFilePath))
                {
                    string sAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                    string sTargetFolderPath = Path.Combine(Path.GetDirectoryName(sAssemblyPath), TELRIVIA.MLV5.Common.App.Data.ExcelSettings.Const.SetingsFolder);
                    string sSettingFileName = TELRIVIA.MLV5.Common.App.Data.ExcelSettings.Const.SetingsFileName;
                    string sCultureFolderName = LibCulture.GetCultureFolderName(sTargetFolderPath, MaintenanceSettings.LanguageName, sSettingFileName);
                    m_sExcelSettingsFilePath = Path.Combine(sTargetFolderPath, sCultureFolderName, sSettingFileName);
                }
                return m_sExcelSettingsFilePath;
            }
        }
        public string ExcelFormatTemplatePath
        {
            get
            {
                // Each template path is recomputed on every read from the assembly folder plus a
                // relative path taken from ExcelSettings, so LoadExcelSettings must have succeeded
                // first or the read fails on null.
                string sAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(sAssemblyPath), ExcelSettings.ExcelTemplates.FormatTemplate.TemplatePath);
            }
        }
        public string ExcelLocateTemplatePath
        {
            get
            {
                string sAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(sAssemblyPath), ExcelSettings.ExcelTemplates.LocateTemplate.TemplatePath);
            }
        }
        public string ExcelFixedFileTemplatePath
        {
            get
            {
                string sAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(sAssemblyPath), ExcelSettings.ExcelTemplates.FixedFileTemplate.TemplatePath);
            }
        }
        public string ExcelVariableFileTemplatePath
        {
            get
            {
                string sAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(sAssemblyPath), ExcelSettings.ExcelTemplates.VariableFileTemplate.TemplatePath);
            }
        }
        public string ExcelInputTemplatePath
        {
            get
            {
                string sAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(sAssemblyPath), ExcelSettings.ExcelTemplates.InputTemplate.TemplatePath);
            }
        }
        #endregion
        #region ApplicationSettings Extended Property
        public ExtendedSettings ExtendedSettings
        {
            get { return m_oExtendedSettings; }
            set { m_oExtendedSettings = value; }
        }
        #endregion
        #region License Property
        /// <summary>
        /// インストールエディション[n]を取得する。
        /// </summary>
        public EnumEdition InstallEdition
        {
            // Comes from the loaded common settings, so it is only valid after Initialize.
            get { return m_oCommonSettings.Edition; }
        }

        /// <summary>
        /// Localized edition names read from the string resources on each access; the name
        /// properties below choose among them.
        /// </summary>
        public string EnterpriseName { get { return GetBaseString("Edition.Enterprise"); } }
        public string PlusName { get { return GetBaseString("Edition.Plus"); } }
        public string StandardName { get { return GetBaseString("Edition.Standard"); } }
        public string LiteName { get { return GetBaseString("Edition.Lite"); } }
        public string DesignerName { get { return GetBaseString("Edition.Designer"); } }
        public string TrialName { get { return GetBaseString("Edition.Trial"); } }
        public string CompactName { get { return GetBaseString("Edition.Compact"); } }
        public string EvaluationName { get { return GetBaseString("Edition.Evaluation"); } }

        /// <summary>
        /// Only the five installable editions have names here; any other install edition value
        /// throws InvalidOperationException rather than returning empty.
        /// </summary>
        public string InstallEditionName
        {
            get
            {
                switch (InstallEdition)
                {
                    case EnumEdition.Enterprise: return EnterpriseName;
                    case EnumEdition.Plus: return PlusName;
                    case EnumEdition.Standard: return StandardName;
                    case EnumEdition.Lite: return LiteName;
                    case EnumEdition.Designer: return DesignerName;
                    default: throw new InvalidOperationException();
                }
            }
        }

        public string OperateEditionName
        {
            get
            {
                string editionName = string.Empty;
                // Both trial editions map to the trial name and unlisted editions, NotAllow
                // included, to an empty string before the evaluation override below.
                switch (OperateEdition)
                {
                    case EnumOperateEdition.Enterprise: editionName = EnterpriseName; break;
                    case EnumOperateEdition.Plus: editionName = PlusName; break;
                    case EnumOperateEdition.Standard: editionName = StandardName; break;
                    case EnumOperateEdition.TrialPlus: editionName = TrialName; break;
                    case EnumOperateEdition.Trial: editionName = TrialName; break;
                    case EnumOperateEdition.Lite: editionName = LiteName; break;
                    case EnumOperateEdition.Designer: editionName = DesignerName; break;
                    case EnumOperateEdition.Compact: editionName = CompactName; break;
                    default: editionName = string.Empty; break;
                }
                // The authentication settings are read from disk on every call, before the
                // condition runs, so this getter always does file I/O.
                var settings = LicenseAuthenticationSettings.Load();
                // The evaluation name replaces the edition name only when evaluation mode is
                // active, no HASP key is recognised, the instance license settings are loaded with
                // IsFalsificated false, and the authentication file exists with license type
                // Trial.
                if (IsEvaluationMode && !IsHASPAuthenticated && m_oLicenseSettings != null && !m_oLicenseSettings.IsFalsificated && LicenseAuthenticationSettings.IsFileExists() && settings.License == LicenseAuthenticationType.Trial)
                {
                    editionName = EvaluationName;
                }
                return editionName;
            }
        }
        #endregion
        #region Getter/Setter Property
        /// <summary>
        /// 認証処理を実行済みかを取得する。
        /// </summary>
        public bool IsExecutedAuthenticate
        {
            get { return m_bIsExecutedAuthenticate; }
            private set
            {
                if (value == m_bIsExecutedAuthenticate) { return; }
                m_bIsExecutedAuthenticate = value;
            }
        }
        /// <summary>
        /// 動作エディション[n]を取得、設定する。
        /// </summary>
        public EnumOperateEdition OperateEdition
        {
            // Written by every authentication path, ParseOperateEdition callers and
            // SetOperateEdition; the edition query properties below all read this field.
            get { return m_eOperateEdition; }
            protected set { m_eOperateEdition = value; }
        }

        /// <summary>
        /// コンパクトエディションであるかを取得する。
        /// </summary>
        public bool IsCompactEdition
        {
            // Decided by AuthenticateBase from the current operate edition, so it changes whenever
            // an authentication path rewrites that edition.
            get { return AuthenticateBase.IsCompactEdition(m_eOperateEdition); }
        }

        /// <summary>
        /// トライアルエディションであるかを取得する。
        /// </summary>
        public bool IsTrialEdition
        {
            get
            {
                // Under evaluation conditions (evaluation mode, IsFalsificated false,
                // authentication file present with type Trial) the answer is the instance copy's
                // expiry flag; otherwise AuthenticateBase decides from the operate edition. It
                // reads m_oLicenseSettings directly, so Initialize must have loaded it.
                var settings = LicenseAuthenticationSettings.Load();
                if (IsEvaluationMode && !m_oLicenseSettings.IsFalsificated && LicenseAuthenticationSettings.IsFileExists() && settings.License == LicenseAuthenticationType.Trial)
                    return m_oLicenseSettings.EvaluationHistory.IsExpired;
                else
                    return AuthenticateBase.IsTrialEdition(m_eOperateEdition);
            }
        }

        /// <summary>
        /// カラー対象プリンタを利用可能であるかを判断する。
        /// </summary>
        public bool IsAvailableColorPrinter
        {
            get { return AuthenticateBase.IsAvailableColorPrinter(m_eOperateEdition); }
        }

        /// <summary>
        /// オンラインライセンスを利用しているかを取得する。
        /// </summary>
        public bool IsOnlineLicense
        {
            get
            {
                var result = false;
                // Either an Online license type or the debug NoOnlineAuthRestrictions switch makes
                // this true; both settings files are loaded from disk on every read.
                if (LicenseAuthenticationSettings.Load().License == LicenseAuthenticationType.Online)
                    result = true;
                if (MaintenanceSettings.Load().DebugSettings.NoOnlineAuthRestrictions)
                    result = true;
                return result;
            }
        }

        /// <summary>
        /// 最終ライセンス認証時に続いて試用してもLocalPrinterを利用可能であるかを取得する。
        /// </summary>
        /// <remarks>ローカルプリンター以外のオンラインライセンスは試用不可とする為、OnlineSAS_期間中は試用可能とする。</remarks>
        public bool IsLicenseExpiredLocalPrinter
        {
            get
            {
                var settings = LicenseAuthenticationSettings.Load();
                // Only Online licenses can report expiry; the check uses the last authentication
                // time via .Value, which throws when no time has been stored. Any other license
                // type gives false.
                if (settings.License == LicenseAuthenticationType.Online)
                {
                    return OnlineSAS.IsLicenseExpiredLocalPrinter(settings.OnlineAuthenticationInfo.LastAuthenticationTime.Value);
                }
                return false;
            }
        }

        /// <summary>
        /// トライアルエディションであるが動作、機能制限を無視すべきかを取得する。
        /// trueの場合、すべての機能を拡張メニューから実行できる。
        /// </summary>
        public bool IsIgnoreTrialEdition
        {
            // Example: a non-Online license gives false from IsLicenseExpiredLocalPrinter, so the
            // result is true unless trial start was chosen; an Online license past its
            // local-printer period gives false regardless of the trial flag.
            get { return !IsLicenseExpiredLocalPrinter && !IsStartTrial; }
		}

        /// <summary>
        /// ML-PrintSortの動作エディション[n]を取得、設定する。
        /// </summary>
        public EnumOperateEdition OperateEditionPrintSort
        {
            get { return m_eOperateEditionPrintSort; }
            set { m_eOperateEditionPrintSort = value; }
        }

        /// <summary>
        /// ML-Designの実行ファイル名を取得する。
        /// </summary>
        public string MLDesignFileName
        {
            get { return Const.FileName.MLDesign; }
        }

        /// <summary>
        /// アプリケーションのバージョンを取得する。
        /// </summary>
        public string ApplicationVersion
        {
            get { return m_sApplicationVersion; }
        }
        /// <summary>
        /// Static, so a HASP result from one manager is visible to every other manager and to the
        /// static EvaluationTitle.
        /// </summary>
        public static bool IsHASPAuthenticated
        {
            get { return m_bIsHASPAuthenticated; }
            set
            {
                if (m_bIsHASPAuthenticated == value) { return; }
                m_bIsHASPAuthenticated = value;
            }
        }
        /// <summary>
        /// トライアル実行フラグ
        /// </summary>
        public bool IsStartTrial
        {
            get { return m_bIsStartTrial; }
            set
            {
                if (m_bIsStartTrial == value) { return; }
                m_bIsStartTrial = value;
            }
        }
        /// <summary>
        /// HASP起動実行フラグ
        /// </summary>
        public bool IsStartHASP
        {
            get { return m_bIsStartHASP; }
            set
            {
                if (m_bIsStartHASP == value) { return; }
                m_bIsStartHASP = value;
            }
        }
        /// <summary>
        /// SasTransfer クラスを保持するプロパティ
        /// </summary>
        public SasTransfer SasTransfer
        {
            get { return m_oSasTransfer; }
            set
            {
                m_oSasTransfer = value;
            }
        }
        /// <summary>
        /// SasClpManagerクラスを保持するプロパティ
        /// </summary>
        public SasClpManager SasClpManager
        {
            get { return m_oSasClpManager; }
            set
            {
                m_oSasClpManager = value;
            }
        }

        /// <summary>
        /// SAS Thread-ID のランダム文字列
        /// SAS Thread-ID の仕様により、アプリケーション起動時に生成する
        /// ※ThreadIdの文字数は、32文字以内で紐付く機器が特定できる十分な文字数を設定してください。
        /// </summary>
        public string SasThreadIDCharacter
        {
            // Stays the same for the lifetime of the instance; AuthorizeLicense combines it with
            // the application prefix to form the thread ID passed to online authentication.
            get { return m_sSasThreadIDCharacter; }
        }

        /// <summary>
        /// SAS  Thread-ID のランダム文字列(印刷用)
        /// 印刷用のSASインスタンスを区別するために、アプリケーション起動時に生成する
        /// ※ThreadIdの文字数は、32文字以内で紐付く機器が特定できる十分な文字数を設定してください。
        /// </summary>
        public string SasPrintThreadIDCharacter
        {
            get { return m_sSasPrintThreadIDCharacter; }
        }

        /// <summary>
        /// SAS Thread-ID のランダム文字列(認証ダイアログ用)
        /// 認証ダイアログ用のSASインスタンスを区別するために、アプリケーション起動時に生成する
        /// ※ThreadIdの文字数は、32文字以内で紐付く機器が特定できる十分な文字数を設定してください。
        /// </summary>
        public string SasDialogThreadIDCharacter
        {
            get { return m_sSasDialogThreadIDCharacter; }
        }
        #endregion


        #region File Format Property
        /// <summary>
        /// Constants from Const, so every manager reports the same file format and version
        /// regardless of the loaded file.
        /// </summary>
        public EnumMLFileFormat ApplicationFileFormat { get { return Const.FileFormat; } }
        public EnumMLFileVersion ApplicationFileVersion { get { return Const.FileVersion; } }
        #endregion

        #region Edition Static Property
        /// <summary>
        /// アプリケーションがEvaluation Modeであるかを取得する。
        /// </summary>
        public static bool IsEvaluationMode
        {
            get
            {
                // Loads the static license cache on first use; if that load threw, the cache is
                // null and the next read tries to load it again.
                LoadStaticLicenseSettings();
                bool value = false;
                // Evaluation mode needs file version 2 or later, an evaluation history, and a
                // status other than Activated. Any missing piece gives false rather than an exception.
                if (m_oStaticLicenseSettings != null && m_oStaticLicenseSettings.FileVersion >= 2 && m_oStaticLicenseSettings.EvaluationHistory != null
                     && m_oStaticLicenseSettings.ActualStatus != Status.Activated)
                    value = !m_oStaticLicenseSettings.EvaluationHistory.IsExpired;
                return value;
            }
        }
        public static string EvaluationTitle
        {
            get
            {
                // Empty unless the same conditions that switch OperateEditionName to the
                // evaluation name hold, checked here against the static license cache; then the
                // evaluation end date is formatted into title text.
                LoadStaticLicenseSettings();
                string title = string.Empty;
                var settings = LicenseAuthenticationSettings.Load();
                if (IsEvaluationMode && !IsHASPAuthenticated && m_oStaticLicenseSettings != null && !m_oStaticLicenseSettings.IsFalsificated && LicenseAuthenticationSettings.IsFileExists() && settings.License == LicenseAuthenticationType.Trial)
                {
                    title = StringResource.ApplicationTitle.GetEvaluationValidUntilText(m_oStaticLicenseSettings.EvaluationHistory.EndDate);
                }
                return title;
            }
        }
        /// <summary>
        /// オフラインであるかを取得する。
        /// </summary>
        public bool IsStartOffline
        {
            // Also settable through SetIsStartOffline; while true, AuthorizeLicense keeps the
            // current edition and cloud printing stays unavailable.
            get { return m_bIsStartOffline; }
            set
            {
                if (m_bIsStartOffline == value) { return; }
                m_bIsStartOffline = value;
            }
        }
        public bool IsAvailableCloudPrinter
        {
            get
            {
                // Example: a successful online authentication with UseCloudPrintings 1 gives true
                // only while the offline, HASP and trial start flags are all false; setting any
                // one of them turns it off without changing the stored flag.
                return m_bIsAvailableCloudPrinter
                       && IsStartOffline == false
                       && IsStartHASP == false
                       && IsStartTrial == false;
            }
        }
        /// <summary>
        /// エンタープライズ版であるかを取得する。
        /// </summary>
        public bool IsEnterpriseEdition
        {
            // Decided by AuthenticateBase from the current operate edition.
            get { return AuthenticateBase.IsEnterpriseEdition(m_eOperateEdition); }
        }
        #endregion

        #region WebSite URL Property
        public string DownloadSiteURL
        {
            get { return Const.DownloadSiteURL; }
        }
        public string WebManualURL
        {
            get { return Const.WebManualURL; }
        }
        #endregion

        /// <summary>
        /// Builds the same per-user folder as DataFolder inline; only the presence of the switch
        /// file counts, and CreateComponentInfo uses the answer to add the file manager components.
        /// </summary>
        public static bool OnlineVersionSwitchFileExists()
        {
            string sDataFolderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6");
            string sSwitchFilePath = Path.Combine(sDataFolderPath, "Switch.OnlineVersion.mlv6");

            // ファイルの存在を確かめる。
            if (System.IO.File.Exists(sSwitchFilePath))
            {
                return true;
            }
            return false;
        }

        #region CloudPrinter Restore Property
        /// <summary>
        /// Assigned elsewhere; CloseRetryCloudPrintDialog disposes this dialog and sets the
        /// property back to null.
        /// </summary>
        public RetryCloudPrint RetryCloudPrintDialog { get; set; }

        public Action CancelCommandForRetryCloudPrintDialog { get; set; }

        /// <summary>
        /// Only computes the flag file path in the per-user data folder; nothing in this class
        /// creates, reads or deletes the file.
        /// </summary>
        public string RestoreOptionFilesFromServerFlagFile
        {
            get
            {
                string sDataFolderPath = DataFolder;
                return Path.Combine(sDataFolderPath, "Flag.RestoreOptionFilesFromServer.mlv6");
            }
        }

        #endregion

        #region Settings File Save/Load Property
        /// <summary>
        /// Fixed XML file locations in the per-user data folder, read by LoadUserProfileSettings
        /// and LoadExtendedSettings.
        /// </summary>
        private string UserProfileSettingsFilePath
        {
            get { return Path.Combine(DataFolder, "UserProfileSettings.xml"); }
        }
        private string ExtendedSettingsFilePath
        {
            get { return Path.Combine(DataFolder, "ExtendedSettings.xml"); }
        }
        #endregion

        #region LoadSettings Method
        /// <summary>
        /// The loader has already logged the exception and returned its raw message; this wrapper
        /// turns that into the localized load-failure message for the caller.
        /// </summary>
        public bool InitMaintenanceSettings(out string sError)
        {
            if (LoadMaintenanceSettings(out sError) == false)
            {
                sError = GetBaseString("Message.E_LoadMaintenanceSettings", sError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same wrapping as InitMaintenanceSettings; the loaded server connection settings are what
        /// SetSasClpManager later reads.
        /// </summary>
        public bool InitServerConnectionSettings(out string sError)
        {
            if (LoadServerConnectionSettings(out sError) == false)
            {
                sError = GetBaseString("Message.E_LoadServerConnectionSettings", sError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same wrapping; SetSasClpManager reads the license type from the settings loaded here, so
        /// call this before it.
        /// </summary>
        public bool InitLicenseAuthenticationSettings(out string sError)
        {
            if (LoadLicenseAuthenticationSettings(out sError) == false)
            {
                sError = GetBaseString("Message.E_LoadLicenseAuthenticationSettings", sError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初期化処理を行う。
        /// </summary>
        /// <returns>初期化結果（true:成功、false:失敗）</returns>
        public override bool Initialize(out string sError)
        {
            // Every exit reports through sError: empty on success, a localized message on each
            // failure path, including any unexpected exception caught by the outer handler.
            sError = string.Empty;

            try
            {

                // Rebuilt first, before any step that can fail, so ComponentList is populated even
                // when Initialize later returns false.
                CreateComponentInfo();

                // ----------------プロパティの初期化----------------
                // ソフトウェアのテーマを設定する。
                LibResource.AddTheme("aero2.normalcolor.xaml");

                // A missing or unreadable appendix file is not fatal: the error is logged and the
                // finally block guarantees a default AppendixSettings, which the font setup and
                // the garbage collection settings below read.
                try
                {
                    if (AppendixSettings.IsFileExists())
                    {
                        m_oAppendixSettings = AppendixSettings.Load();
                    }
                }
                catch (Exception ex)
                {
                    OutputExceptionLog(ex);
                }
                finally
                {
                    if (m_oAppendixSettings == null)
                    {
                        m_oAppendixSettings = new AppendixSettings();
                    }
                }

                // Needs m_oMaintenanceSettings already loaded; a null there, or any font failure,
                // is logged and ends Initialize with the font error message.
                try
                {
                    // 利用するフォントの情報を集める。
                    WindowsFontTypeFaces.Setting(
                    m_oMaintenanceSettings.CultureName,
                    m_oMaintenanceSettings.DefaultSetting.DesignWindowsFontName,
                    m_oMaintenanceSettings.DefaultSetting.DesignWindowsFontSize,
                    m_oMaintenanceSettings.DefaultSetting.InputWindowsFontName,
                    m_oMaintenanceSettings.DefaultSetting.InputWindowsFontSize,
					m_oAppendixSettings.IsEnableFallBackFont);

					WindowsFontTypeFaces oTypefaces = WindowsFontTypeFaces.GetInstance();
					WindowsFontGDIFontData oFontData = WindowsFontGDIFontData.GetInstance();
					// Design, sort, maintenance and conversion tools load both system typefaces
					// and GDI font data, the print tools load only the GDI font data, and any
					// other application type loads neither.
					switch (ApplicationType)
					{
						case EnumApplicationType.MLDesign:
						case EnumApplicationType.MLSort:
						case EnumApplicationType.MLMaintenance:
						case EnumApplicationType.MLConvert:
						case EnumApplicationType.PrinterConvert:
						case EnumApplicationType.SfmtxConvert:
							oTypefaces.LoadSystemTypefaces();
							oFontData.LoadSystemFontData();
							break;

						case EnumApplicationType.MLPrint:
						case EnumApplicationType.MLPresetMaintenance:
						case EnumApplicationType.MLPresetPrint:
							oFontData.LoadSystemFontData();
							break;
					}
                }
                catch (Exception ex)
                {
                    OutputExceptionLog(ex);
                    sError = GetBaseString("Message.E_GetWindowsFonts", ex.Message);
                    return false;
                }
                //-----------------------------------------------------

                // ----------------各種設定ファイルの読み込み----------------
                // アプリケーション共通設定
                if (LoadCommonSettings(out sError) == false)
                {
                    sError = GetBaseString("Message.E_LoadCommonSettings", sError);
                    return false;
                }
                //-------------------------------------------------------

                // ガベージコレクター関連
                LibSystemResource.SetGcCollectForcedThreshold(AppendixSettings.IsEnableGcCollectForced, AppendixSettings.GcCollectForcedThreshold);
                LibSystemResource.SetOnlyOnceGcCollect(AppendixSettings.IsEnableOnlyOnceGcCollect);

                //---ユーザープロファイル・拡張設定　UI要素を生成するときのみ
                try
                {
                    // Both loaders guarantee a non-null result in their own finally blocks, so a
                    // logged exception here still leaves usable default settings and Initialize
                    // carries on.
                    LoadUserProfileSettings();

                }
                catch (Exception ex)
                {
                    OutputExceptionLog(ex);
                }
                try
                {
                    LoadExtendedSettings();

                }
                catch (Exception ex)
                {
                    OutputExceptionLog(ex);
                }

                #region 機能情報の初期化
                // Skipped for PrinterConvert; the function information comes from the common
                // settings, so this must follow LoadCommonSettings.
                if (ApplicationType != EnumApplicationType.PrinterConvert && MLFunctions.Initialize(m_oCommonSettings.FunctionInfos) == false)
                {
                    sError = GetBaseString("Message.E_LoadFunction");
                    return false;
                }
                #endregion

                // Its result is ignored: a failed load leaves m_oLicenseSettings unchanged and
                // Initialize still succeeds.
                LoadLicenseSettings();

                // Set only on this path, after every earlier step has succeeded.
                IsInitialized = true;
                return true;
            }
            catch (Exception ex)
            {
                OutputExceptionLog(ex);
                sError = GetBaseString("Message.E_Initialize", ex.Message);
                return false;
            }
        }
        #endregion

        #region CheckPassword Method
        /// <summary>
        /// Order: license authentication, edition check, then the password dialog. Example: skip
        /// true and not from the installer returns OK at once; skip true from the installer still
        /// authenticates but then returns OK without the edition check or password.
        /// </summary>
        public EnumResult AuthorizeBoot(bool bIsSkipPassward, bool bIsLaunchedFromInstaller = false)
        {
            try
            {
                if (bIsSkipPassward && !bIsLaunchedFromInstaller)
                {
                    return EnumResult.OK;
                }

                // ライセンス認証失敗でエラーが発生していないかのチェック
                if (AuthorizeLicenseAndErrorCheck() != EnumResult.OK)
                {
                    return EnumResult.Cancel;
                }

                // 認証エラーの有無を取得する
                if (bIsLaunchedFromInstaller == false)
                {
                    string sAuthenticateError;
                    // Fails only when the edition is still NotAllow; the message is logged as an
                    // exception and shown as a warning before returning Error.
                    if (CanStartUpEdition(out sAuthenticateError) == false)
                    {
                        OutputExceptionLog(new InvalidOperationException(sAuthenticateError));
                        MessageBoxBase.ShowWarnningLevelMessage(sAuthenticateError);
                        return EnumResult.Error;
                    }

                    // Compact editions never show the password dialog.
                    if (IsCompactEdition)
                    {
                        return EnumResult.OK;
                    }

                    Exception oException;
                    // The password dialog binds to the current maintenance settings; an Error
                    // result is handled and shown, but the dialog's result is returned unchanged
                    // in every case.
                    EnumResult nResult = new Password { DataContext = m_oMaintenanceSettings }.ShowDialog(out oException);
                    if (nResult == EnumResult.Error)
                    {
                        HandleBaseException(oException, false);
                        MessageBoxBase.ShowErrorLevelMessage(String.MessageBoxText.GetAuthenticatePasswordFailed(oException));
                    }

                    return nResult;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception from authentication or the dialogs, including ParseOperateEdition
                // throwing for an unsupported install edition, is handled here and reported as a
                // password failure with result Error.
                HandleBaseException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(String.MessageBoxText.GetAuthenticatePasswordFailed(ex));
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// アプリケーションケーションライセンス認証、エラー情報取得をする
        /// </summary>
        /// <returns></returns>
        public EnumResult AuthorizeLicenseAndErrorCheck()
        {
            EnumOperateEdition eOperateEdition;
            EnumLicenseAuthResult eLicenseAuthResult;
            AuthenticationErrorData oAuthenticationErrorData;

            // The confirmation dialog appears when authentication failed or produced an edition
            // AuthenticateBase does not treat as operable; returning OK from that dialog lets
            // startup continue even though authentication failed.
            if (AuthorizeLicense(out eOperateEdition, out eLicenseAuthResult, out oAuthenticationErrorData) != EnumResult.OK || !AuthenticateBase.IsOperateEdition(eOperateEdition))
            {
                if (!CheckAuthorizeLicense(eOperateEdition, eLicenseAuthResult, oAuthenticationErrorData))
                {
                    return EnumResult.Cancel;
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// ライセンス認証を行い、稼働エディションを返す。
        /// </summary>
        /// <param name="bIgnoreTempFlags">一時フラグを無効化するか？</param>
        /// <returns>稼働エディション</returns>
        public EnumOperateEdition AuthorizeLicense(bool bIgnoreTempFlags = false)
        {
            EnumOperateEdition eOperateEdition;
            EnumLicenseAuthResult eLicenseAuthResult;
            AuthenticationErrorData oAuthenticationErrorData;

            // Convenience overload: the result code and error data are discarded and only the
            // edition, also stored in OperateEdition, is returned.
            AuthorizeLicense(out eOperateEdition, out eLicenseAuthResult, out oAuthenticationErrorData, bIgnoreTempFlags);
            return eOperateEdition;
        }
        #endregion

        #region CanStartUpEdition Method
        /// <summary>
        /// エディションチェックを行う
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool CanStartUpEdition(out string sError)
        {
            sError = string.Empty;
            {
                // Any edition other than NotAllow is accepted, trial and compact editions
                // included.
                if (OperateEdition != EnumOperateEdition.NotAllow)//system allow operation
                {
                    return true;
                }

                sError = GetBaseString("Message.W_NotAllowEdition");

                return false;
            }
        }
        #endregion

        #region ShowTrialEdition Method
        public void ConfirmTrialEdition()
        {
            // Shows a warning only; it does not change the edition or stop the caller.
            if (IsTrialEdition)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("Message.W_Trial"));
            }
        }

        public string GetOnlineLicenseOnlyMessage()
        {
            return GetBaseString("Message.W_OnlineLicenseOnly");
        }

        public string GetCloudPrintDisabledLicenseMessage()
        {
            return GetBaseString("Message.W_CloudPrintDisabledLicense");
        }

        public string GetDisabledForNotOnlineMessage()
        {
            return GetBaseString("Message.W_DisabledForNotOnline");
        }
        #endregion

        #region Show Method
        public bool ShowHelp(string sHelpId)
        {
            try
            {
                // Exceptions from the help viewer are handled with a message and turned into
                // false.
                HelpInfo.ShowHelp(sHelpId);
            }
            catch (Exception e)
            {
                HandleBaseException("Message.Ex_ShowHelp", e, true);
                return false;
            }
            return true;
        }

        public EnumResult ShowEnvironment()
        {
            try
            {
                Exception oException;
                // Dialogs report failures two ways: an Error result with an out exception, and a
                // thrown exception; both are handled with the same message key.
                EnumResult nResult = new UI.Dialog.Environment().ShowDialog(out oException);
                if (nResult == EnumResult.Error)
                {
                    HandleBaseException("Message.Ex_ShowEnvironment", oException, true);
                }
                return nResult;
            }
            catch (Exception e)
            {
                HandleBaseException("Message.Ex_ShowEnvironment", e, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// ファイル検索ダイアログを表示する。
        /// </summary>
        /// <returns>true:成功、false:失敗</returns>
        public EnumResult ShowFileSearch(bool V5Lay, bool V5Htl, bool V5Gle, bool V5Tbl, bool V5Chk, bool V5Den, bool V5Psl, bool V5Psf)
        {
            try
            {
                Exception oException;
                // The eight flags are passed straight to the file search dialog unchanged.
                EnumResult nResult = new FileSearch(V5Lay, V5Htl, V5Gle, V5Tbl, V5Chk, V5Den, V5Psl, V5Psf).ShowDialog(out oException);
                if (nResult == EnumResult.Error)
                {
                    HandleBaseException("Message.Ex_ShowFileSearch", oException, true);
                }
                return nResult;
            }
            catch (Exception e)
            {
                HandleBaseException("Message.Ex_ShowFileSearch", e, true);
                return EnumResult.Error;
            }
        }
        #endregion
        #region OutputLog Method

        public void OutputExceptionLog(Exception oException)
        {
            ExceptionLog.OutPut(oException);
        }

        #endregion

        #region SaveSettings Method
        public bool SaveMaintenanceSettings()
        {
            // ファイルを更新した場合は退避用のデータを最新に更新する
            return SaveMaintenanceSettings(m_oMaintenanceSettings);
        }
        /// <summary>
        /// Writes the given settings locally first, so the local file is updated even if the server
        /// step below throws.
        /// </summary>
        public bool SaveMaintenanceSettings(MaintenanceSettings oMaintenanceSettings)
        {
            try
            {
                oMaintenanceSettings.Save();

                // 接続時にキャッシュファイルが無い場合もサーバに保存する
                bool bIsExistsCacheFile = true;
                // The cache file is only checked for online licenses; otherwise it is treated as
                // present, so only a real change triggers the server step.
                if (IsOnlineLicense)
                {
                    string sSettingsFileCachePath = GetSettingsFileCachePath("MaintenanceSettings.xml");
                    bIsExistsCacheFile = System.IO.File.Exists(sSettingsFileCachePath);
                }

                // Uploads when the XML form of the current settings differs from the baseline, or
                // when an online license has no cached copy yet; afterwards the baseline is
                // reloaded from disk so the next save compares against what was just stored.
                if (IsChangedMaintenanceSettings() || !bIsExistsCacheFile)
                {
                    SaveSettingsFileToServer("MaintenanceSettings.xml");
                    m_oOldMaintenanceSettings = MaintenanceSettings.Load();
                }

                return true;
            }
            catch (Exception oException)
            {
                // Error reporting is marshalled to MainWindow's dispatcher with Invoke, so a call
                // from a worker thread waits until the message has been handled.
                MainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    HandleBaseException("Message.Ex_SaveMaintenance", oException, true);
                }));
                return false;
            }
        }

        public string GetInstallFilePath(string sFileName)
        {
            // Joins the file name to InstallFolder, which needs the common settings loaded by
            // Initialize.
            return System.IO.Path.Combine(InstallFolder, sFileName);
        }
        #endregion

        #region CloudPrinter SaveSettings/Option Method
        public bool IsMLFileManagerServiceRunning()
        {
            try
            {
                // Any exception while querying the service is treated as not running, which makes
                // the save methods skip the server step.
                return ServiceManager.IsRunning();
            }
            catch (Exception)
            {
                return false;
            }
        }

		public void ShowCannotCloseWindowMessageBox()
		{
			// Shown modally and centred on the screen; the result is not returned to the caller.
			MessageBoxCheck oMessageBoxCheck = new MessageBoxCheck(GetBaseString("MessageBoxText.W_WarnClosingMainWindow"), MessageBoxImage.Warning);
			oMessageBoxCheck.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			oMessageBoxCheck.ShowDialog();
		}

		private string GetSettingsFileCachePath(string sSettingsFileName)
        {
            // Cache path: the roaming data Cache folder with a long-path prefix, then Config, the
            // login ID, Settings and the file name. An empty login ID (not SAS or unreadable) is
            // dropped by Path.Combine, so the path then goes straight from Config to Settings.
            string sLoginId = GetServerLoginId();
            string sAppDataFolderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6", "Cache");
            sAppDataFolderPath = CommonIO.GetPathWithLongPathPrefix(sAppDataFolderPath);
            return Path.Combine(sAppDataFolderPath, "Config", sLoginId, "Settings", sSettingsFileName);
        }

        /// <summary>
        /// Ml_SettingsのMaintenanceSettings.xmlをローカル設定ファイル及びサーバーへアップロードする。
        /// </summary>
        /// <param name="sSettingsFileName">ローカルの設定ファイル名</param>
        public void SaveSettingsFileToServer(string sSettingsFileName)
        {
            // Nothing is copied or uploaded while the file manager service is not running.
            if (!IsMLFileManagerServiceRunning()) { return; }


            //WindowsForm形式のダイアログで実行
            MessageBoxCustomConfirmation messageBoxCustomConfirmation;

            //転送情報
            string sCommonDataFolderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6");
            // The local source is always MaintenanceSettings.xml in the common data folder, while
            // the cache entry is named by the argument.
            string sFilePath = Path.Combine(sCommonDataFolderPath, "MaintenanceSettings.xml");
            string configFilePathOnLocalCache = GetSettingsFileCachePath(sSettingsFileName);

            //Noneで初期化
            System.Nullable<bool> bServerUpdated = null;
            // 設定ファイルが既存しているか確認
            if (System.IO.File.Exists(configFilePathOnLocalCache))
            {
                // オプションファイル情報を取得
                MLFileMetadata oMetadata = MLFileMetadata.Load(configFilePathOnLocalCache);
                // With a cache entry present, the metadata's update time converted to local time
                // is compared with the local file's last write time; only a newer server copy asks
                // the user, otherwise, or when the metadata cannot be loaded, the local file wins.
                FileInfo fileLocal = new FileInfo(sFilePath);

                // オプションファイルのメタデータが有効であるか？
                if (oMetadata != null)
                {
                    // 更新日時を確認
                    if (oMetadata.UpdatedAt.Value.ToLocalTime() > fileLocal.LastWriteTime)
                    {
                        // ファイル内容に差異があるため、どちらを優先するか指定するダイアログを表示
                        messageBoxCustomConfirmation = new MessageBoxCustomConfirmation();
                        // If the dialog returns OK with neither IsServer nor IsLocal set,
                        // bServerUpdated stays null and nothing is transferred.
                        EnumResult eResult = messageBoxCustomConfirmation.ShowDialog();

                        // 選択ダイアログでキャンセルかエラーの場合は、
                        // サーバに対する更新も行わない。
                        if (eResult == EnumResult.Cancel ||
                            eResult == EnumResult.Error)
                        {
                            return;
                        }
                        // サーバファイルを優先する場合、サーバ保存は行わない。
                        else if (messageBoxCustomConfirmation.IsServer)
                        {
                            // Server wins: the cached copy is later copied over the local settings
                            // file and nothing is uploaded.
                            bServerUpdated = false;
                        }
                        // ローカルファイルを優先する場合、サーバ保存を行う。
                        else if (messageBoxCustomConfirmation.IsLocal)
                        {
                            // Local wins: the local file is uploaded at the end of the method.
                            bServerUpdated = true;
                        }
                    }
                    else
                    {
                        // ローカルファイルが優先。
                        bServerUpdated = true;
                    }
                }
                else
                {
                    // ローカルファイルが優先。
                    bServerUpdated = true;
                }
            }
            else
            {
                //ローカルへ上書き転送
                CommonIO.TransferFileToDestination(sFilePath, configFilePathOnLocalCache);

                // With no cache entry, the local file is copied into the cache and uploaded once,
                // unless an upload marker already sits beside it; bServerUpdated stays null, so no
                // second transfer follows.
                if (System.IO.File.Exists(configFilePathOnLocalCache) && !System.IO.File.Exists(configFilePathOnLocalCache + ".upload"))
                {
                    //サーバー更新フラグ設定
                    CommonIO.MarkFileForUpload(configFilePathOnLocalCache);

                    // サーバー保存
                    UploadSettingsFileToServer(sFilePath, configFilePathOnLocalCache);
                }
            }
            // Applies the decision: true uploads the local file, false copies the cache over the
            // local file, and null does nothing more.
            if (bServerUpdated == true)
            {
                //サーバー保存
                UploadSettingsFileToServer(sFilePath, configFilePathOnLocalCache);
            }
            else if (bServerUpdated == false)
            {
                //ローカル優先
                TELRIVIA.MLV5.Common.MLFileManager.CommonIO.TransferFileToDestination(configFilePathOnLocalCache, sFilePath);
            }
        }
       
        /// <summary>
        /// Ml_Settingsおよびローカル設定ファイルにオプションファイルをアップロードする。
        /// </summary>
        public void SaveOptionFileToServer(string sOptionFileName)
        {
            // Same decision flow as SaveSettingsFileToServer, but the source is the named file in
            // the per-user data folder and the cache entry sits under Options instead of Settings.
            if (!IsMLFileManagerServiceRunning()) { return; }

            //転送情報
            string sLoginId = GetServerLoginId();
            string sDataFolderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6");
            string sFilePath = Path.Combine(sDataFolderPath, sOptionFileName);
            string sAppDataFolderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6", "Cache");
            sAppDataFolderPath = CommonIO.GetPathWithLongPathPrefix(sAppDataFolderPath);
            // Mirrors GetSettingsFileCachePath except for the Options segment; an empty login ID
            // is likewise dropped from the path.
            string configFilePathOnLocalCache = Path.Combine(sAppDataFolderPath, "Config", sLoginId, "Options", sOptionFileName);

            //WindowsForm形式のダイアログで実行対応
            MessageBoxCustomConfirmation messageBoxCustomConfirmation;

            //Noneで初期化
            System.Nullable<bool> bServerUpdated = null;
            // 設定ファイルが既存しているか確認
            if (System.IO.File.Exists(configFilePathOnLocalCache))
            {
                // オプションファイル情報を取得
                MLFileMetadata oMetadata = MLFileMetadata.Load(configFilePathOnLocalCache);
                // Compared the same way as for settings files: a newer server timestamp asks the
                // user, otherwise the local option file is uploaded.
                FileInfo fileLocal = new FileInfo(sFilePath);

                // オプションファイルのメタデータが有効であるか？
                if (oMetadata != null)
                {
                    // 更新日時を確認
                    if (oMetadata.UpdatedAt.Value.ToLocalTime() > fileLocal.LastWriteTime)
                    {
                        // ファイル内容に差異があるため、どちらを優先するか指定するダイアログを表示
                        messageBoxCustomConfirmation = new MessageBoxCustomConfirmation();
                        // Cancel or Error leaves both copies as they are; an OK result with
                        // neither side chosen also transfers nothing.
                        EnumResult eResult = messageBoxCustomConfirmation.ShowDialog();

                        // 選択ダイアログでキャンセルかエラーの場合は、
                        // サーバに対する更新も行わない。
                        if (eResult == EnumResult.Cancel ||
                            eResult == EnumResult.Error)
                        {
                            return;
                        }
                        // サーバファイルを優先する場合、サーバ保存は行わない。
                        else if (messageBoxCustomConfirmation.IsServer)
                        {
                            bServerUpdated = false;
                        }
                        // ローカルファイルを優先する場合、サーバ保存を行う。
                        else if (messageBoxCustomConfirmation.IsLocal)
                        {
                            bServerUpdated = true;
                        }
                    }
                    else
                    {
                        // ローカルファイルが優先。
                        bServerUpdated = true;
                    }
                }
                else
                {
                    // ローカルファイルが優先。
                    bServerUpdated = true;
                }
            }
            else
            {
                //ローカルへ上書き転送
                CommonIO.TransferFileToDestination(sFilePath, configFilePathOnLocalCache);

                // A first save copies the option file into the cache and uploads it once, skipped
                // when an upload marker for that cache file already exists.
                if (System.IO.File.Exists(configFilePathOnLocalCache) && !System.IO.File.Exists(configFilePathOnLocalCache + ".upload"))
                {
                    //サーバー更新フラグ設定
                    CommonIO.MarkFileForUpload(configFilePathOnLocalCache);

                    // サーバー保存
                    UploadOptionFileToServer(sFilePath, configFilePathOnLocalCache);
                }
            }
            // Same final step as for settings files, using the option-file upload.
            if (bServerUpdated == true)
            {
                //サーバー保存
                UploadOptionFileToServer(sFilePath, configFilePathOnLocalCache);
            }
            else if (bServerUpdated == false)
            {
                //ローカル優先
                TELRIVIA.MLV5.Common.MLFileManager.CommonIO.TransferFileToDestination(configFilePathOnLocalCache, sFilePath);
            }
        }

        #endregion

        #region Others Method
        /// <summary>
        /// Returns the links twice, as the collection and as the oBarItemLink list. The counter
        /// advances only for files that are kept, so names and key tips stay consecutive when
        /// missing files are skipped; an exception stops the loop and returns the links built so
        /// far.
        /// </summary>
        public BarItemLinkCollection CreateRecentItemLinks(List<string> sFiles, ICommand oCommand, out List<BarItemLink> oBarItemLink, bool bDisplayFileType = true, bool bDisableChkRecentFile = false)
        {
            BarItemLinkCollection BarItemLinks = new BarItemLinkCollection();
            oBarItemLink = new List<BarItemLink>();

            try
            {
                int i = 1;
                foreach (string file in sFiles)
                {
                    FileInfo oFileInfo = null;
                    // With the existence check disabled no FileInfo is created, so missing files
                    // are listed too and the tooltip cannot show a last write time.
                    if (!bDisableChkRecentFile)
                    {
                        oFileInfo = new FileInfo(file);
                        if (!oFileInfo.Exists) { continue; } //存在しない場合はスキップ
                    }
                    //メニューのファイル名表示書式（V5だと「filename(FileType)」）
                    string formatType = "{0}({1})";
                    //何故かケースの上からは決められないので一旦省略形のままとしておく
                    if (!bDisplayFileType) { formatType = "{0}"; }

                    BarButtonItem oBarButton = new BarButtonItem();
                    oBarButton.Name = "File_" + i;
                    oBarButton.CategoryName = "DefFile";

                    //データテンプレート
                    Grid oGrid = new Grid();
                    TextBlock oTextBlock = new TextBlock();

                    //最終更新日時を記録
                    StringBuilder sbToolTip = new StringBuilder();
                    // The label is discarded along with the time when checks are disabled, leaving
                    // the second tooltip line empty.
                    sbToolTip.Append(Manager.App.GetBaseString("LastWriteTime.ToolTip"));
                    if (!bDisableChkRecentFile)
                    {
                        sbToolTip.Append(oFileInfo.LastWriteTime.ToString());
                    }
                    else
                    {
                        sbToolTip = new StringBuilder();
                    }

                    //我々が必要な情報は、（拡張子抜きの）ファイル名とファイルタイプ
                    string sFileName = Path.GetFileNameWithoutExtension(file);
                    //拡張子でレイアウトファイルのタイプを決定してその他の処理へ
                    switch (Path.GetExtension(file).ToLower())
                    {
                        case ".mllayx":
                            oTextBlock.Text = string.Format(formatType, sFileName, Manager.GetString("FileType.Layout"));
                            oBarButton.Glyph = m_oHistoryLayoutImage; break;
                        case ".mlhtlx":
                            oTextBlock.Text = string.Format(formatType, sFileName, Manager.GetString("FileType.HeadTail"));
                            oBarButton.Glyph = m_oHistoryHeadTailImage; break;
                        case ".mlglex":
                            oTextBlock.Text = string.Format(formatType, sFileName, Manager.GetString("FileType.Global"));
                            oBarButton.Glyph = m_oHistoryGlobalImage; break;
                        case ".mltblx":
                            oTextBlock.Text = string.Format(formatType, sFileName, Manager.GetString("FileType.GlobalTable"));
                            oBarButton.Glyph = m_oHistoryTableImage; break;
                        case ".mlchkx":
                            oTextBlock.Text = string.Format(formatType, sFileName, Manager.GetString("FileType.GlobalCheckTable"));
                            oBarButton.Glyph = m_oHistoryCheckTableImage; break;
                        case ".mldenx":
                            oTextBlock.Text = string.Format(formatType, sFileName, Manager.GetString("FileType.Sort"));
                            oBarButton.Glyph = m_oHistorySortImage; break;
                    }

                    oBarButton.Command = oCommand;
                    // The full path is the command parameter, so the command receives the file to
                    // open.
                    oBarButton.CommandParameter = file;

                    var oBarLink = oBarButton.CreateLink();
                    oBarLink.BarItemName = oBarButton.Name;
                    oBarLink.RibbonStyle = RibbonItemStyles.Default;

                    // 10件目からは英大文字が割り当てられていく(i=10 ⇒ A, i=11 ⇒ B)
                    if (i < 10)
                        oBarLink.KeyTip = Convert.ToString(i, 16);
                    else
                        oBarLink.KeyTip = ((char)(i + 55)).ToString();

                    oGrid.Name = @"ogrdFileRecent" + i;
                    // The path and tooltip text are XML-escaped here and the line break is written
                    // as character references, because this string is inserted into the XAML below
                    // without further escaping; the other values are escaped at insertion.
                    oGrid.ToolTip = string.Format("{0}&#xD;&#xA;{1}", System.Security.SecurityElement.Escape(file), System.Security.SecurityElement.Escape(sbToolTip.ToString()));

                    oTextBlock.Name = @"txt" + i;
                    // The button content comes from a DataTemplate parsed out of XAML text, so
                    // each inserted value must be valid XML attribute text or the parse throws and
                    // ends the loop.
                    var stringReader = new System.IO.StringReader(
                        string.Format(
                        "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
                            "<Grid Name=\"{0}\" ToolTip=\"{1}\">" +
                                "<TextBlock Name=\"{2}\" Text=\"{3}\"/>" +
                            "</Grid>" +
                         "</DataTemplate>",
                        System.Security.SecurityElement.Escape(oGrid.Name),
                        oGrid.ToolTip,
                        System.Security.SecurityElement.Escape(oTextBlock.Name),
                        System.Security.SecurityElement.Escape(oTextBlock.Text)));
                    var xmlReader = System.Xml.XmlReader.Create(stringReader);
                    oBarButton.ContentTemplate = System.Windows.Markup.XamlReader.Load(xmlReader) as System.Windows.DataTemplate;
                    BarItemLinks.Add(oBarLink);
                    oBarItemLink.Add(oBarLink);

                    i++;
                }
            }
            catch (Exception e)
            {
                HandleBaseException(e, false);
            }
            return BarItemLinks;
        }

        /// <summary>
        /// プリンタ名称を取得する。
        /// </summary>
        /// <param name="sPrinterModel">プリンタモデル名称</param>
        /// <returns></returns>
        public string GetPrinterName(string sPrinterModel)
        {
            try
            {
                // An unknown model, a missing entry or any null along the chain returns an empty
                // string.
                return Manager.Printer.Printers[sPrinterModel].BasicInfo.Name.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 編集プログラムを起動する。
        /// </summary>
        /// <param name="sFilePath">イメージファイルのパス</param>
        /// <param name='update'>イメージファイルを編集した場合の更新判定</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool StartupImageEditor(string sFilePath, out bool update)
        {
            // For a non-empty path the last write time is read before and after the modal editor
            // dialog, and update is true only if it changed. An empty path opens the dialog
            // without change tracking. GetLastWriteTime on a missing file returns a fixed
            // placeholder time, so a file created during editing also counts as updated.
            bool result = false;
            update = false;

            try
            {
                if (string.IsNullOrEmpty(sFilePath))
                {
                    result = StartupImageEditor(sFilePath);
                }
                else
                {
                    // 先にファイルのタイムスタンプを保存
                    var oPreDt = System.IO.File.GetLastWriteTime(sFilePath);

                    result = StartupImageEditor(sFilePath);

                    // 編集プログラムを開いた後のタイムスタンプと比較する
                    var oAftDt = System.IO.File.GetLastWriteTime(sFilePath);
                    update = !oPreDt.Equals(oAftDt);
                }
            }
            catch (Exception ex)
            {
                HandleBaseException("Message.Ex_StartupImageEditor", ex, true);
            }
            return result;
        }

        /// <summary>
        /// Excelプロパティファイルを読み込む。
        /// </summary>
        public void LoadExcelSettings()
        {
            // Exceptions for a missing or malformed file propagate to the caller; the field is
            // assigned only after deserialization succeeds, so a failure keeps the previous
            // ExcelSettings.
            using (System.IO.Stream stream = new System.IO.FileStream(this.ExcelSettingsFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(ExcelSettings));
                this.m_oExcelSettings =
                    (ExcelSettings)xmlSerializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// サンプルレイアウト定義ファイルを読み込む。
        /// </summary>
        public void LoadSampleLayoutSettings()
        {
            // The field is reset to empty settings before the read, so a failed read leaves empty
            // settings rather than the previous ones.
            m_oSampleLayoutSettings = new SampleLayoutSettings();
            using (Stream oStream = new FileStream(SampleLayoutSettingsFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SampleLayoutSettings));
                m_oSampleLayoutSettings = (SampleLayoutSettings)xmlSerializer.Deserialize(oStream);
            }
            // Rejects duplicate titles: two entries both titled "A" form a group with count 2, the
            // filtered query is non-empty and the method throws, leaving the loaded settings in
            // the field.
            var oGrpKeys = this.SampleLayoutSettings.SampleLayouts.GroupBy(oItem => oItem.Title)
                                                                  .Where(oTitleGroups => oTitleGroups.Count() > 1);
            if (oGrpKeys == null || oGrpKeys.Count() > 0)
            {
                throw new InvalidOperationException(GetBaseString("Message.E_MultipleSampleLayoutKey"));
            }
        }

        /// <summary>
        /// プリセットグラフィック定義ファイルを読み込む。
        /// </summary>
        public void LoadPresetGraphicSettings()
        {
            // Same reset-then-read pattern as sample layouts.
            m_oPresetGraphicSettings = new PresetGraphicSettings();
            using (Stream oStream = new FileStream(PresetGraphicSettingsFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(PresetGraphicSettings));
                m_oPresetGraphicSettings = (PresetGraphicSettings)xmlSerializer.Deserialize(oStream);
            }
            // Duplicate detection is by Name here rather than by title.
            var oGrpKeys = this.PresetGraphicSettings.PresetGraphics.GroupBy(oItem => oItem.Name)
                                                                    .Where(oTitleGroups => oTitleGroups.Count() > 1);
            if (oGrpKeys == null || oGrpKeys.Count() > 0)
            {
                throw new InvalidOperationException(GetBaseString("Message.E_MultiplePresetGraphicKey"));
            }
        }
        public bool ShowManual()
        {
            try
            {
                // The culture comes from the current thread's UI culture, not
                // MaintenanceSettings.LanguageName, when choosing the Manual.pdf folder under the
                // help folder; no matching folder raises FileNotFoundException, which is reported
                // like any other failure.
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
                string sTargetFolderPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Const.HelpFolderName);

                string sSettingFileName = "Manual.pdf";
                string sCultureFolderName = LibCulture.GetCultureFolderName(sTargetFolderPath, ci, sSettingFileName);
                if (string.IsNullOrEmpty(sCultureFolderName))
                {
                    throw new System.IO.FileNotFoundException(Manager.App.GetBaseString("Message.Ex_ShowManual"));
                }

                string sHelpFilePath = Path.Combine(sTargetFolderPath, sCultureFolderName, sSettingFileName);
                AcrobatReader.Run(sHelpFilePath, 0);
            }
            catch (Exception e)
            {
                HandleBaseException("Message.Ex_ShowManual", e, true);
                return false;
            }
            return true;
        }
        #endregion

        #region FileVersion Method
        /// <summary>
        /// オブジェクトを基準にファイルバージョン制約によるUI要素の有効/無効状態を設定する。
        /// </summary>
        /// <param name="oTargetObject">対象オブジェクト</param>
        /// <param name="nAvailableFileVersion">要素が有効な最小ファイルバージョン</param>
        /// <param name="eMLFileFormat">ファイル形式</param>
        /// <param name="bEnabled">有効/無効</param>
        public void SetUIComponentEnabled(FrameworkElement oTargetObject, int nAvailableFileVersion, EnumMLFileFormat eMLFileFormat, bool bEnabled)
        {
            // Unlike the DependencyObject overloads, this one also sets IsEnabled. A disabled
            // element gets a tooltip formatted with the format enum's name and the minimum
            // version, and show-on-disabled is turned on so the tooltip still appears.
            if (oTargetObject == null) { throw new ArgumentNullException("oTargetObject"); }

            if (bEnabled)
            {
                oTargetObject.IsEnabled = true;
                oTargetObject.ToolTip = null;
                ToolTipService.SetShowOnDisabled(oTargetObject, false);
            }
            else
            {
                oTargetObject.IsEnabled = false;
                oTargetObject.ToolTip = string.Format(GetBaseString("ToolTip.UIAvailableInFileVersion"),
                    eMLFileFormat,
                    nAvailableFileVersion);
                ToolTipService.SetShowOnDisabled(oTargetObject, true);
            }
        }

        /// <summary>
        /// オブジェクトを基準にファイルバージョン制約によるUI要素の有効/無効状態を設定する。
        /// </summary>
        /// <param name="oTargetObject">対象オブジェクト</param>
        /// <param name="nAvailableFileVersion">要素が有効な最小ファイルバージョン</param>
        /// <param name="eMLFileFormat">ファイル形式</param>
        /// <param name="bEnabled">有効/無効</param>
        private void SetUIComponentEnabledStatus(DependencyObject oTargetObject, int nAvailableFileVersion, EnumMLFileFormat eMLFileFormat, bool bEnabled)
        {
            // Changes only the tooltip state and leaves IsEnabled to the caller, which is why it
            // works on any DependencyObject.
            if (oTargetObject == null) { throw new ArgumentNullException("oTargetObject"); }

            if (bEnabled)
            {
                ToolTipService.SetShowOnDisabled(oTargetObject, false);
                ToolTipService.SetToolTip(oTargetObject, null);
            }
            else
            {
                ToolTipService.SetShowOnDisabled(oTargetObject, true);
                ToolTipService.SetToolTip(oTargetObject, string.Format(GetBaseString("ToolTip.UIAvailableInFileVersion"),
                    eMLFileFormat,
                    nAvailableFileVersion));
            }
        }

        /// <summary>
        /// オブジェクトを基準にファイルバージョン制約によるUI要素の有効/無効状態を非表示とする。
        /// </summary>
        /// <param name="oTargetObject">対象オブジェクト</param>
        /// <param name="nAvailableFileVersion">要素が有効な最小ファイルバージョン</param>
        /// <param name="eMLFileFormat">ファイル形式</param>
        public void SetUIComponentDisabled(DependencyObject oTargetObject, int nAvailableFileVersion, EnumMLFileFormat eMLFileFormat)
        {
            // Marks the element as requiring a later file version by attaching the explanatory
            // tooltip.
            SetUIComponentEnabledStatus(oTargetObject, nAvailableFileVersion, eMLFileFormat, false);
        }
        /// <summary>
        /// オブジェクトを基準にファイルバージョン制約によるUI要素の有効/無効状態を再表示とする。
        /// </summary>
        /// <param name="oTargetObject">対象オブジェクト</param>
        /// <param name="nAvailableFileVersion">要素が有効な最小ファイルバージョン</param>
        /// <param name="eMLFileFormat">ファイル形式</param>
        public void SetUIComponentEnabled(DependencyObject oTargetObject, int nAvailableFileVersion, EnumMLFileFormat eMLFileFormat)
        {
            // Clears the version tooltip; the version and format arguments are not used when
            // enabling.
            SetUIComponentEnabledStatus(oTargetObject, nAvailableFileVersion, eMLFileFormat, true);
        }


        /// <summary>
        /// オブジェクトを基準にライセンス制約によるUI要素の有効/無効状態を設定する。
        /// </summary>
        /// <param name="oTargetObject">対象オブジェクト</param>
        /// <param name="sTooltip">無効状態でのツールチップ表示メッセージ</param>
        /// <param name="bEnabled">有効/無効</param>
        public void SetUIComponentEnabled(FrameworkContentElement oTargetObject, string sTooltip, bool bEnabled)
        {
            // License variant: the caller supplies the tooltip text, and IsEnabled is again left
            // to the caller.
            if (oTargetObject == null) { throw new ArgumentNullException("oTargetObject"); }

            if (bEnabled)
            {
                ToolTipService.SetShowOnDisabled(oTargetObject, false);
                ToolTipService.SetToolTip(oTargetObject, null);
            }
            else
            {
                ToolTipService.SetShowOnDisabled(oTargetObject, true);
                ToolTipService.SetToolTip(oTargetObject, sTooltip);
            }
        }
        #endregion
        #region License Method
        /// <summary>
        /// ライセンス情報に従って権限の無うエディション稼働を禁止する。
        /// </summary>
        /// <param name="eOperateEdition">OUT OperateEdition【稼働エディション】</param>
        /// <param name="eLicenseAuthResult">OUT eLicenseAuthResult【認証結果】</param>
        /// <param name="oAuthenticationErrorData">OUT AuthenticationErrorData【認証エラー情報】</param>
        /// <param name="bIgnoreTempFlags">IN   IgnoreTempFlags【一時フラグを無効化するか？】</param>
        /// <remarks>
        /// ライセンス認証を実行しいずれのエディションでも許可されなかった場合はインストールエディションのデモ版とする。
        /// </remarks>
        public EnumResult AuthorizeLicense(out EnumOperateEdition eOperateEdition, out EnumLicenseAuthResult eLicenseAuthResult, out AuthenticationErrorData oAuthenticationErrorData, bool bIgnoreTempFlags = false)
        {

            // Defaults are NotAllow and no error data; every return path assigns
            // eLicenseAuthResult before leaving.
            eOperateEdition = EnumOperateEdition.NotAllow;
            oAuthenticationErrorData = null;



            // メンテナンス、ライセンス認証用プログラムは認証せず、即全制限解除とする。
            switch (ApplicationType)
            {
                case EnumApplicationType.MLMaintenance:
                case EnumApplicationType.MLPresetMaintenance:
                case EnumApplicationType.MLPresetPrint:
                case EnumApplicationType.LicenseAuthentication:
                    // Maintenance, preset and license tools skip authentication and run with the
                    // edition mapped from the install edition; this returns before
                    // IsExecutedAuthenticate is set.
                    OperateEdition = ParseOperateEdition();
                    eOperateEdition = OperateEdition;
                    eLicenseAuthResult = EnumLicenseAuthResult.OK;
                    return EnumResult.OK;
            }

            // A non-UI MLPrint authenticates only on its first call; later calls return the stored
            // edition with OK.
            if (ApplicationType == EnumApplicationType.MLPrint &&
                IsCreateUIElement == false &&
                IsExecutedAuthenticate)
            {
                eOperateEdition = OperateEdition;
                eLicenseAuthResult = EnumLicenseAuthResult.OK;
                return EnumResult.OK;
            }

            // 一時フラグを無効化するか(true：一時フラグを無効にしてライセンス認証を行う、false：通常)
            if (!bIgnoreTempFlags)
            {
                // トライアルエディション処理
                if (IsStartTrial || IsStartOffline)
                {
                    // Trial and offline starts keep whatever edition is already set; passing
                    // bIgnoreTempFlags true forces a real authentication instead.
                    eOperateEdition = OperateEdition;
                    eLicenseAuthResult = EnumLicenseAuthResult.OK;
                    return EnumResult.OK;
                }
            }

            // The HASP start flag overrides the license type stored in the file, and this path
            // returns before IsExecutedAuthenticate is set.
            if (IsStartHASP)
            {
                // HASP認証用

                AuthenticateHASP(false, out eLicenseAuthResult);
                eOperateEdition = OperateEdition;
                if (eLicenseAuthResult == EnumLicenseAuthResult.OK)
                {
                    return EnumResult.OK;
                }

                return EnumResult.Error;
            }
            else
            {
                // A missing authentication file, or an unknown license type, gives
                // LicenseNotSelected with the install edition's mapping, and the method then
                // returns Error.
                if (LicenseAuthenticationSettings.IsFileExists())
                {
                    var oSetting = LicenseAuthenticationSettings.Load();
                    // Example: MLDesign's prefix "DE" plus the 18-character suffix gives a
                    // 20-character thread ID; types without a prefix use the suffix alone.
                    string threadID = GetSasThreadIDPrefix() + SasThreadIDCharacter;
                    // 認証 
                    switch (oSetting.License)
                    {
                        case LicenseAuthenticationType.HASP:
                            AuthenticateHASP(false, out eLicenseAuthResult);
                            break;

                        case LicenseAuthenticationType.SoftwareKey:
                            AuthenticateSoftwareKeys(false, out eLicenseAuthResult);
                            break;

                        case LicenseAuthenticationType.Online:
                            AuthenticateOnline(false, threadID, out eLicenseAuthResult, out oAuthenticationErrorData);
                            break;

                        case LicenseAuthenticationType.Trial:
                            AuthenticateEvaluation(false, out eLicenseAuthResult);
                            break;

                        default:
                            eLicenseAuthResult = EnumLicenseAuthResult.LicenseNotSelected;
                            OperateEdition = ParseOperateEdition();
                            break;
                    }
                }
                else
                {
                    eLicenseAuthResult = EnumLicenseAuthResult.LicenseNotSelected;
                    OperateEdition = ParseOperateEdition();
                }
            }

            // 可動エディション
            eOperateEdition = OperateEdition;

            // 認証処理を実行した。
            IsExecutedAuthenticate = true;

            // Only an OK authentication result counts as success; the edition may still be allowed
            // when Error is returned.
            if (eLicenseAuthResult == EnumLicenseAuthResult.OK)
            {
                return EnumResult.OK;
            }

            return EnumResult.Error;// その他エラー（起動不可）
        }

        /// <summary>
        /// HASPプロテクトキーを利用したライセンス認証を行う。
        /// </summary>
        /// <param name="bForceAuth">ライセンス認証を強制するか？</param>
        /// <remarks>
        /// ライセンス認証失敗はライセンス認証結果に失敗したという意味では無い。
        /// 認証処理がかなわず実行できなかったことを表しており、ライセンス認証に失敗したわけでは無いことに注意すること。
        /// </remarks>
        public void AuthenticateHASP(bool bForceAuth, out EnumLicenseAuthResult eAuthResult)
        {
            // Starts from HASPAuthFailed and an empty info struct. The finally block publishes the
            // info and support type even when authentication throws, in which case the edition
            // becomes NotAllow.
            eAuthResult = EnumLicenseAuthResult.HASPAuthFailed;

            LibHASP oLibHASP = new LibHASP(ApplicationType, InstallEdition, OperateEdition);
            LibHASP.strHASPInfo oHASPAuthenticateInfo = new LibHASP.strHASPInfo();

            EnumSupportInfoLicenseType eSupportInfoLicenseType = EnumSupportInfoLicenseType.None;

            try
            {
                OperateEdition = oLibHASP.Authenticate(bForceAuth, out eAuthResult);
                // Tracks whether the key is inserted, not whether authentication succeeded.
                IsHASPAuthenticated = oLibHASP.IsHASPInserted;
                oHASPAuthenticateInfo = oLibHASP.GetAuthenticateInfo();
                // The support type becomes HASP only when the key reported an ID.
                if (oHASPAuthenticateInfo.sHasp_id != null)
                {
                    eSupportInfoLicenseType = EnumSupportInfoLicenseType.HASP;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                OperateEdition = EnumOperateEdition.NotAllow;
            }
            finally
            {
                HASPSupportInfo = oHASPAuthenticateInfo;
                SupportInfoLicenceType = eSupportInfoLicenseType;
            }
        }

        /// <summary>
        /// ソフトウェアキーを利用したライセンス認証を行う。
        /// </summary>
        /// <param name="bForceAuth">ライセンス認証を強制するか？</param>
        public void AuthenticateSoftwareKeys(bool bForceAuth, out EnumLicenseAuthResult eAuthResult)
        {
            // The Software support type is recorded only for an OK result. When the key object
            // reports a LastException it is handled, and an OK result is downgraded to
            // SoftwareKeyNotFailLoadLicense while an existing failure code is kept.
            eAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;

            EnumSupportInfoLicenseType eSupportInfoLicenseType = EnumSupportInfoLicenseType.None;

            try
            {
                SoftwareKeys oSoftwareKeys = new SoftwareKeys(ApplicationType, InstallEdition, OperateEdition);
                OperateEdition = oSoftwareKeys.Authenticate(bForceAuth, out eAuthResult);
                if (eAuthResult == EnumLicenseAuthResult.OK)
                {
                    eSupportInfoLicenseType = EnumSupportInfoLicenseType.Software;
                }

                if (oSoftwareKeys.LastException != null)
                {
                    HandleException(oSoftwareKeys.LastException, false);
                    eAuthResult = (eAuthResult != EnumLicenseAuthResult.OK) ? eAuthResult : EnumLicenseAuthResult.SoftwareKeyNotFailLoadLicense;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                OperateEdition = EnumOperateEdition.NotAllow;
                eAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
            }
            finally
            {
                SupportInfoLicenceType = eSupportInfoLicenseType;
            }
        }

        /// <summary>
        /// オンラインライセンスを利用したライセンス認証を行う。
        /// </summary>
        /// <param name="bForceAuth">ライセンス認証を強制するか？</param>
        /// <param name="sThreadID">Thread-ID</param>
        public void AuthenticateOnline(bool bForceAuth, string sThreadID, out EnumLicenseAuthResult eAuthResult, out AuthenticationErrorData oAuthenticationErrorData)
        {
            // The Online support type follows from an allowed edition rather than from the result
            // code, and the cloud printer flag changes only when a response object comes back.
            eAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
            oAuthenticationErrorData = null;

            EnumSupportInfoLicenseType eSupportInfoLicenseType = EnumSupportInfoLicenseType.None;

            try
            {
                oAuthenticationErrorData = null;
                AuthenticateResponse oAuthenticateResponse;
                OnlineSAS oOnlineSas = new OnlineSAS(ApplicationType, InstallEdition, OperateEdition);
                // Uses the SasTransfer and SasClpManager set up earlier; a thrown exception resets
                // the edition to NotAllow and the result to OnlineAuthFailed.
                OperateEdition = oOnlineSas.Authenticate(SasTransfer, SasClpManager, bForceAuth, sThreadID, out eAuthResult, out oAuthenticateResponse, out oAuthenticationErrorData);
                if (OperateEdition != EnumOperateEdition.NotAllow)
                {
                    eSupportInfoLicenseType = EnumSupportInfoLicenseType.Online;
                }

                if (oAuthenticateResponse != null)
                {
                    //ランタイムの内にCloudPrinterの利用可能を判定する為のフィールドをセット
                    m_bIsAvailableCloudPrinter = oAuthenticateResponse.UseCloudPrintings == 1;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                OperateEdition = EnumOperateEdition.NotAllow;
                eAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
            }
            finally
            {
                SupportInfoLicenceType = eSupportInfoLicenseType;
            }
        }

        /// <summary>
        /// Evaluationを利用したライセンス認証を行う。
        /// </summary>
        /// <param name="bForceAuth">ライセンス認証を強制するか？</param>
        public void AuthenticateEvaluation(bool bForceAuth, out EnumLicenseAuthResult eAuthResult)
        {
            // Reports SoftwareKeyAuthFailed by default; the Evaluation support type is set when
            // the returned edition is allowed, and the same LastException downgrade as software
            // keys applies.
            eAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;

            EnumSupportInfoLicenseType eSupportInfoLicenseType = EnumSupportInfoLicenseType.None;

            try
            {
                SoftwareKeys oSoftwareKeys = new SoftwareKeys(ApplicationType, InstallEdition, OperateEdition);
                OperateEdition = oSoftwareKeys.AuthenticateEvaluation(bForceAuth, out eAuthResult);
                if (OperateEdition != EnumOperateEdition.NotAllow)
                {
                    eSupportInfoLicenseType = EnumSupportInfoLicenseType.Evaluation;
                }

                if (oSoftwareKeys.LastException != null)
                {
                    HandleException(oSoftwareKeys.LastException, false);
                    eAuthResult = (eAuthResult != EnumLicenseAuthResult.OK) ? eAuthResult : EnumLicenseAuthResult.SoftwareKeyNotFailLoadLicense;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                OperateEdition = EnumOperateEdition.NotAllow;
                eAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
            }
            finally
            {
                SupportInfoLicenceType = eSupportInfoLicenseType;
            }
        }
        public void SetOperateEdition(EnumOperateEdition eEnumOperateEdition)
        {
            // Lets callers assign the edition directly, for example after a confirmation dialog,
            // without running any authentication.
            OperateEdition = eEnumOperateEdition;
        }
        public void SetIsStartOffline(bool bStartOffline)
        {
            IsStartOffline = bStartOffline;
        }
        /// <summary>
        /// SAS転送オブジェクトを作成する。
        /// </summary>
        public void SetSasTransfer()
        {
            SASConnectionSettings oSasConnectionSettings = null;
            string sExceptionMessage = string.Empty;

            ServerConnectionSettings oServerConnectionSettings = null;
            // A failure to load the server settings is logged and returns, leaving SasTransfer
            // unchanged.
            try
            {
                //サーバー設定のロード
                oServerConnectionSettings = ServerConnectionSettings.Load();
            }
            catch (Exception ex)
            {
                sExceptionMessage = ex.Message;
            }

            if (!string.IsNullOrEmpty(sExceptionMessage))
            {
                ExceptionLog.OutPut(new InvalidOperationException(sExceptionMessage));
                return;
            }

            // Only a SAS server type builds a transfer object; if the connection settings are not
            // SAS settings, null is passed as the connection argument.
            if (oServerConnectionSettings.ServerType == EnumServerType.SAS)
            {
                if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    oSasConnectionSettings = oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                }

                DeviceInfo oDeviceInfo = null;
                string sExMessage = string.Empty;
                if (DeviceInfo.Exists())
                {
                    oDeviceInfo = DeviceInfo.Load();
                }
                else
                {
                    oDeviceInfo = new DeviceInfo();
                }
                // A device without a serial number gets one generated and saved; a failed save is
                // logged and no transfer object is created.
                if (string.IsNullOrWhiteSpace(oDeviceInfo.DeviceSerialNo))
                {
                    oDeviceInfo.GenerateDeviceSerialNo();
                    try
                    {
                        oDeviceInfo.Save();
                    }
                    catch (Exception ex)
                    {
                        sExMessage = ex.Message;
                    }

                }
                if (!string.IsNullOrEmpty(sExMessage))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sExMessage));
                    return;
                }
                // Replaces any earlier transfer object; the proxy settings come from the same
                // server settings load.
                SasTransfer = new SasTransfer(oSasConnectionSettings, oServerConnectionSettings.ProxyInfoSettings, oDeviceInfo);
            }
        }
        /// <summary>
        /// オンラインライセンス（SASサーバー）の場合、ライセンス認証に使うクラウドクライアントを生成する。
        /// 起動時、設定を読み込んだ後、ライセンス認証の前に呼ぶ。
        /// </summary>
        public void SetSasClpManager()
        {
            // Reads the instance settings, so InitLicenseAuthenticationSettings and
            // InitServerConnectionSettings must have run first; for other combinations
            // SasClpManager is left as it was.
            if (LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online
                && ServerConnectionSettings.ServerType == EnumServerType.SAS)
            {
                SasClpManager = SasClpManager.GetInstance;
                SasClpManager.SoftwareName = Transfer.StaticConst.SOFTWARENAME;
            }
        }
        /// <summary>
        /// Thread-ID接頭文字の取得
        /// </summary>
        /// <returns></returns>
        public string GetSasThreadIDPrefix()
        {
            string sApplicationCharacter = string.Empty;

            // Two-letter code per application type; types with no case, such as PrinterConvert,
            // get an empty prefix.
            switch (ApplicationType)
            {
                // MLConvert
                case EnumApplicationType.MLConvert:
                    sApplicationCharacter = "CO";
                    break;
                // MLDesign
                case EnumApplicationType.MLDesign:
                    sApplicationCharacter = "DE";
                    break;
                // MLFileManager
                case EnumApplicationType.MLFileManager:
                    sApplicationCharacter = "FM";
                    break;
                // MLSort
                case EnumApplicationType.MLSort:
                    sApplicationCharacter = "SO";
                    break;
                // MLMaintenance
                case EnumApplicationType.MLMaintenance:
                    sApplicationCharacter = "MA";
                    break;
                // MLPresetMaintenance
                case EnumApplicationType.MLPresetMaintenance:
                    sApplicationCharacter = "PM";
                    break;
                // MLPresetPrint
                case EnumApplicationType.MLPresetPrint:
                    sApplicationCharacter = "PP";
                    break;
                // MLPrint
                case EnumApplicationType.MLPrint:
                    sApplicationCharacter = "PR";
                    break;
                // LicenseAuthentication
                case EnumApplicationType.LicenseAuthentication:
                    sApplicationCharacter = "LA";
                    break;
                // MLCloudPrintSpooler
                case EnumApplicationType.MLCloudPrintSpooler:
                    sApplicationCharacter = "CP";
                    break;
                // MLWatch
                case EnumApplicationType.MLWatch:
                    sApplicationCharacter = "WA";
                    break;
                // MLWatchSettingTool
                case EnumApplicationType.MLWatchSettingTool:
                    sApplicationCharacter = "WS";
                    break;
            }
            return sApplicationCharacter;
        }

        /// <summary>
        /// Thread-IDランダム文字列生成
        /// </summary>
        /// <param name="Length"></param>
        /// <returns></returns>
        public static string GetSasThreadIdRandomCharacter(int Length = 18)
        {
            // 67 allowed characters, space included. Seeding from a new GUID's hash, rather than a
            // clock-based default seed, keeps the three strings generated together at construction
            // from repeating each other.
            const string sActiveChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789@.-_ ";
            char[] sRandomChars = new char[Length];
            Random oRandom = new Random(Guid.NewGuid().GetHashCode());
            for (int i = 0; i < sRandomChars.Length; i++)
            {
                sRandomChars[i] = sActiveChars[oRandom.Next(sActiveChars.Length)];
            }
            string sGetThreadID = new string(sRandomChars);
            return sGetThreadID;
        }
        /// <summary>
        /// 起動している印刷インスタンスをチェックする。
        /// </summary>
        /// <param name="bMLWatch">out MLWatch起動時Flag</param>
        /// <returns>起動しているML5インスタンスのリスト</returns>
        public List<string> CheckRunningMLApplication(out bool bMLWatch)
        {
            // Matches processes by name and by a main module product major version of 6. Reading
            // MainModule can throw for processes the user cannot access, and any exception ends
            // the scan quietly, returning what was collected so far.
            List<string> oRunningApplicationNameList = new List<string>();
            bMLWatch = false;
            try
            {
                string[] oTargetProcessNames = new string[]
                {
                EnumApplicationType.MLDesign.ToString(),
                EnumApplicationType.MLSort.ToString(),
                EnumApplicationType.MLPrint.ToString(),
                EnumApplicationType.MLPresetMaintenance.ToString(),
                EnumApplicationType.MLPresetPrint.ToString(),
                EnumApplicationType.MLConvert.ToString(),
                EnumApplicationType.MLWatch.ToString(),
                EnumApplicationType.MLWatchSettingTool.ToString(),
                EnumApplicationType.MLFileManager.ToString(),
                EnumApplicationType.MLCloudPrintSpooler.ToString(),
                EnumApplicationType.PrinterConvert.ToString()
                };

                foreach (Process oProc in Process.GetProcesses().Where(p => oTargetProcessNames.Contains(p.ProcessName) && p.MainModule.FileVersionInfo.ProductMajorPart == 6))
                {
                    var result = GetApplicationName(oProc.ProcessName, out EnumApplicationType? eApplicationType);
                    // The MLWatch flag is set for every matching process, even when its display
                    // name is already in the list.
                    if (eApplicationType == EnumApplicationType.MLWatch)
                    {
                        bMLWatch = true;
                    }
                    if (!string.IsNullOrWhiteSpace(result) && !oRunningApplicationNameList.Contains(result))
                    {
                        var appName = result;
                        // A cloud print spooler without a main window handle gets the task-tray
                        // suffix on its display name.
                        if (eApplicationType == EnumApplicationType.MLCloudPrintSpooler && oProc.MainWindowHandle == IntPtr.Zero)
                        {
                            // トレイ起動時はウィンドウハンドルを持たないプロセスとして検索される為
                            appName += GetBaseString("CheckRunningApplication.AppInTaskTray");
                        }
                        oRunningApplicationNameList.Add(appName);
                    }
                }
            }
            catch
            {

            }
            return oRunningApplicationNameList;
        }
        /// <summary>
        /// アプリケーション種類を元にアプリケーション名を返す
        /// </summary>
        /// <param name="eEnumApplicationType">アプリケーション種類</param>
        /// <returns></returns>
        private string GetApplicationName(EnumApplicationType eEnumApplicationType)
        {
            // Display text comes from the enum member's display-string attribute.
            return DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), eEnumApplicationType);
        }
        /// <summary>
        /// プロセス名称を元にアプリケーション名を返す
        /// </summary>
        /// <param name="sApplicationName">プロセス名称</param>
        /// <returns></returns>
        private string GetApplicationName(string sApplicationName, out EnumApplicationType? eApplicationType)
        {
            // Process names not listed return an empty string with a null type, and the caller
            // then skips them.
            eApplicationType = null;
            switch (sApplicationName)
            {
                case nameof(EnumApplicationType.MLDesign):
                    eApplicationType = EnumApplicationType.MLDesign;
                    break;
                case nameof(EnumApplicationType.MLPrint):
                    eApplicationType = EnumApplicationType.MLPrint;
                    break;
                case nameof(EnumApplicationType.MLPresetMaintenance):
                    eApplicationType = EnumApplicationType.MLPresetMaintenance;
                    break;
                case nameof(EnumApplicationType.MLPresetPrint):
                    eApplicationType = EnumApplicationType.MLPresetPrint;
                    break;
                case nameof(EnumApplicationType.MLSort):
                    eApplicationType = EnumApplicationType.MLSort;
                    break;
                case nameof(EnumApplicationType.MLMaintenance):
                    eApplicationType = EnumApplicationType.MLMaintenance;
                    break;
                case nameof(EnumApplicationType.MLConvert):
                    eApplicationType = EnumApplicationType.MLConvert;
                    break;
                case nameof(EnumApplicationType.MLWatch):
                    eApplicationType = EnumApplicationType.MLWatch;
                    break;
                case nameof(EnumApplicationType.MLWatchSettingTool):
                    eApplicationType = EnumApplicationType.MLWatchSettingTool;
                    break;
                case nameof(EnumApplicationType.MLFileManager):
                    eApplicationType = EnumApplicationType.MLFileManager;
                    break;
                case nameof(EnumApplicationType.MLCloudPrintSpooler):
                    eApplicationType = EnumApplicationType.MLCloudPrintSpooler;
                    break;
                case nameof(EnumApplicationType.PrinterConvert):
                    eApplicationType = EnumApplicationType.PrinterConvert;
                    break;
                default:
                    return string.Empty;
            }
            return GetApplicationName(eApplicationType.Value);
        }
        /// <summary>
        /// リトライダイアログを閉じる
        /// </summary>
        public void CloseRetryCloudPrintDialog()
        {
            // Safe to call when no dialog is open. From a non-UI thread, BeginInvoke(...).Wait()
            // blocks until the dispatcher has disposed the dialog; the reference is cleared
            // afterwards in both cases.
            if (Manager.App.RetryCloudPrintDialog == null)
            {
                return;
            }
            if (Manager.App.MainWindow.Dispatcher.CheckAccess() == true)
            {
                Manager.App.RetryCloudPrintDialog.DisposeWindow();
            }
            else
            {
                Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Manager.App.RetryCloudPrintDialog.DisposeWindow();
                })).Wait();
            }
            Manager.App.RetryCloudPrintDialog = null;
        }
        public List<ComboBoxEditItem> GetMLFileVersionItems(EnumMLFileFormat eMLFileFormat)
        {
            // MLV5 keeps only Ver30, MLV6 keeps versions whose numeric value is at most
            // MLFile.ApplicationFileVersionMLV6, and any other format keeps all items; items whose
            // Tag is not a file version are dropped.
            var oMLFileVersionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion));
            switch (eMLFileFormat)
            {
                case EnumMLFileFormat.MLV5:
                    oMLFileVersionItems = oMLFileVersionItems.Where(o =>
                    {
                        if (o.Tag is EnumMLFileVersion)
                        {
                            var oVersion = (EnumMLFileVersion)o.Tag;
                            return oVersion == EnumMLFileVersion.Ver30;
                        }
                        return false;
                    }).ToList();
                    break;
                case EnumMLFileFormat.MLV6:
                    oMLFileVersionItems = oMLFileVersionItems.Where(o =>
                    {
                        if (o.Tag is EnumMLFileVersion)
                        {
                            var oVersion = (EnumMLFileVersion)o.Tag;
                            return (int)oVersion <= MLFile.ApplicationFileVersionMLV6;
                        }
                        return false;
                    }).ToList();
                    break;
                default:
                    break;
            }
            return oMLFileVersionItems;
        }

        /// <summary>
        /// webサイトへ接続出来るか確認する。
        /// </summary>
        /// <returns></returns>
        public bool CanEstablishConnection()
        {
            bool result;
            try
            {
                const string connectUrl = "https://clp.app-storage.example/";
                // Success means the whole response was downloaded through the configured proxy;
                // any failure, including loading the server settings, gives false.
                var webClient = NetworkIO.GetWebClient(ServerConnectionSettings.Load().ProxyInfoSettings);
                webClient.DownloadData(connectUrl);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
        #endregion

        #region PrivateMethod

        private void CreateComponentInfo()
        {
            // Nine fixed components are always listed; the two file manager components are added
            // only when the online switch file exists.
            m_oComponentList = new List<ComponentInfo>();
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLDesign.exe", "MLDesign.exe", false, true));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLSort.exe", "MLSort.exe", false, false));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLPrint.exe", "MLPrint.exe", true, false));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLPresetMaintenance.exe", "MLPresetMaintenance.exe", true, false));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLPresetPrint.exe", "MLPresetPrint.exe", true, false));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLMaintenance.exe", "MLMaintenance.exe", true, true));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLConvert.exe", "MLConvert.exe", false, true));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLWatch.exe", "MLWatch.exe", true, false));
            m_oComponentList.Add(new ComponentInfo("ComponentName.MLWatchSettingTool.exe", "MLWatchSettingTool.exe", true, false));

            if (OnlineVersionSwitchFileExists())
            {
                m_oComponentList.Add(new ComponentInfo("ComponentName.MLFileManager.exe", "MLFileManager.exe", true, false));
                m_oComponentList.Add(new ComponentInfo("ComponentName.MLFileManagerService.exe", "MLFileManagerService.exe", true, false));
            }
        }

        /// <summary>
        /// 共通設定を読み込む。
        /// </summary>
        private bool LoadCommonSettings(out string sError)
        {
            sError = string.Empty;

            try
            {
                // Loaded in binary format, then localized with the maintenance settings'
                // LanguageName, so maintenance settings must already be loaded.
                m_oCommonSettings = CommonSettings.Load(File.FileFormat.Binary);
                m_oCommonSettings = CommonSettings.Localize(m_oCommonSettings, m_oMaintenanceSettings.LanguageName);
                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
                OutputExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// メンテナンス設定を読み込む。
        /// </summary>
        private bool LoadMaintenanceSettings(out string sError)
        {
            sError = string.Empty;

            try
            {
                // The field is assigned only when Load succeeds; on failure it keeps its previous
                // value and the message is returned for wrapping.
                m_oMaintenanceSettings = MaintenanceSettings.Load();
                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
                OutputExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// サーバー接続設定を読み込む。
        /// </summary>
        private bool LoadServerConnectionSettings(out string sError)
        {
            sError = string.Empty;

            try
            {
                // Same pattern as the maintenance loader; SetSasTransfer loads its own copy
                // instead of using this one.
                m_oServerConnectionSettings = ServerConnectionSettings.Load();
                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
                OutputExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// ライセンス認証設定を読み込む。
        /// </summary>
        private bool LoadLicenseAuthenticationSettings(out string sError)
        {
            sError = string.Empty;

            try
            {
                // Same pattern; the loaded object is what SetSasClpManager and AuthorizeLicense's
                // callers read through the property.
                m_oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
                OutputExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// ユーザープロファイル設定ファイルを読み込む
        /// </summary>
        private void LoadUserProfileSettings()
        {
            try
            {
                // The finally block runs on every exit, early returns and exceptions included, so
                // the field is never null afterwards; a deserialization exception still propagates
                // to Initialize, which logs it.
                if (!this.IsCreateUIElement) { return; }

                string sFilePath = UserProfileSettingsFilePath;
                if (!System.IO.File.Exists(sFilePath))
                {
                    return;
                }

                using (System.IO.Stream stream = new System.IO.FileStream(sFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer =
                        new System.Xml.Serialization.XmlSerializer(typeof(UserProfileSettings));
                    this.m_oUserProfileSettings =
                        (UserProfileSettings)xmlSerializer.Deserialize(stream);
                    return;
                }
            }
            finally
            {
                if (this.m_oUserProfileSettings == null)
                {
                    this.m_oUserProfileSettings = new UserProfileSettings();
                }
            }
        }

        /// <summary>
        /// 拡張設定ファイルを読み込む
        /// </summary>
        private void LoadExtendedSettings()
        {
            try
            {
                // Same pattern as the user profile loader: no UI, no file or a failed read all
                // leave default ExtendedSettings.
                if (!this.IsCreateUIElement) { return; }

                string sFilePath = ExtendedSettingsFilePath;
                if (!System.IO.File.Exists(sFilePath))
                {
                    return;
                }

                using (Stream stream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlSerializer xmlSerializer =
                        new XmlSerializer(typeof(ExtendedSettings));
                    this.m_oExtendedSettings =
                        (ExtendedSettings)xmlSerializer.Deserialize(stream);
                    return;
                }
            }
            finally
            {
                if (this.m_oExtendedSettings == null)
                {
                    this.m_oExtendedSettings = new ExtendedSettings();
                }
            }
        }

        /// <summary>
        /// 編集プログラムを起動する。
        /// </summary>
        /// <param name="sFilePath">イメージファイルのパス</param>
        /// <returns>true:成功、false:失敗</returns>
        private bool StartupImageEditor(string sFilePath)
        {
            try
            {
                // Shows the graphic editing dialog modally, so the caller's timestamp comparison
                // happens after it closes.
                var view = new TELRIVIA.MLV5.Common.App.UI.Dialog.GraphicEditingMessage(sFilePath);
                view.ShowDialog();
            }
            catch (Exception e)
            {
                HandleBaseException("Message.Ex_StartupImageEditor", e, true);
                return false;
            }

            return true;
        }



        private bool LoadLicenseSettings()
        {
            try
            {
                Exception oException;
                // The out exception is not inspected; only a thrown exception makes this return
                // false, leaving the previous settings.
                m_oLicenseSettings = LicenseSettings.Load(out oException);

                return true;
            }
            catch (Exception)
            {
                //いっそ例外むし
                return false;
            }
        }

        private bool LoadLicenseAuthenticationSettings()
        {
            // Quiet overload of the authentication loader: it returns false without logging or an
            // error message.
            try
            {
                m_oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();

                return true;
            }
            catch (Exception)
            {
                //いっそ例外むし
                return false;
            }
        }

        private static void LoadStaticLicenseSettings()
        {
            try
            {
                // Loads only when the cache is empty, so later changes to the license file are not
                // seen by the static properties.
                if (m_oStaticLicenseSettings == null)
                {
                    Exception oException;
                    m_oStaticLicenseSettings = LicenseSettings.Load(out oException);
                }
            }
            catch (Exception)
            {
                //いっそ例外むし
                m_oStaticLicenseSettings = null;
            }
        }
        /// <summary>
        /// Static and overwritten by every authentication attempt, so it always describes the most
        /// recent one.
        /// </summary>
        public static EnumSupportInfoLicenseType SupportInfoLicenceType
        {
            get { return m_eSupportInfoLicenseType; }
            set
            {
                if (m_eSupportInfoLicenseType == value) { return; }
                m_eSupportInfoLicenseType = value;
            }
        }
        /// <summary>
        /// Holds the info from the last HASP attempt, or an empty struct when that attempt failed.
        /// </summary>
        public static LibHASP.strHASPInfo HASPSupportInfo
        {
            get { return m_oHASPSupportInfo; }
            set
            {
                m_oHASPSupportInfo = value;
            }
        }

        private bool CheckAuthorizeLicense(EnumOperateEdition eOperateEdition, EnumLicenseAuthResult eLicenseAuthResult, AuthenticationErrorData oAuthenticationErrorData)
        {
            try
            {
                // Reloads the authentication settings from disk for the dialog; any exception
                // counts as not confirmed.
                CheckAuthorizeLicense view = new CheckAuthorizeLicense(TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings.Load(),
                    eOperateEdition, eLicenseAuthResult, oAuthenticationErrorData);

                if (view.ShowDialog() != EnumResult.OK)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// インストールエディションから可動エディションを割り出す。
        /// </summary>
        /// <returns>EnumOperateEdition</returns>
        private EnumOperateEdition ParseOperateEdition()
        {
            // Only the five installable editions map; any other value throws
            // InvalidOperationException, which AuthorizeLicense does not catch.
            switch (InstallEdition)
            {
                case EnumEdition.Enterprise: return EnumOperateEdition.Enterprise;
                case EnumEdition.Plus: return EnumOperateEdition.Plus;
                case EnumEdition.Standard: return EnumOperateEdition.Standard;
                case EnumEdition.Designer: return EnumOperateEdition.Designer;
                case EnumEdition.Lite: return EnumOperateEdition.Lite;
                default: throw new InvalidOperationException();
            }
        }

        private string GetServerLoginId()
        {
            // Empty when the connection settings are not SAS settings or cannot be loaded.
            var sLoginId = string.Empty;

            try
            {
                var oSasConnectionSettings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
                if (oSasConnectionSettings != null)
                {
                    sLoginId = oSasConnectionSettings.LoginId;
                }
            }
            catch (Exception) { }

            return sLoginId;
        }

        private bool IsChangedMaintenanceSettings()
        {
            // Compares the XML forms of the current settings and the baseline; a null on either
            // side counts as unchanged.
            if (m_oMaintenanceSettings == null || m_oOldMaintenanceSettings == null) { return false; }

            string s = LibString.ToXmlString(m_oMaintenanceSettings);
            string s2 = LibString.ToXmlString(m_oOldMaintenanceSettings);

            if (!s.Equals(s2))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// サーバーへオプションファイルを保存する。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="configFilePathOnLocalCache"></param>
        private static void UploadOptionFileToServer(string sFilePath, string configFilePathOnLocalCache)
        {
            // Retries every 500 ms while the service endpoint is not found; any other exception
            // propagates after the finally block. A new client is created per attempt, and Close
            // is skipped for a faulted channel.
            FileManagerServiceClient oClient;
            bool bSucceeded = false;
            do
            {
                oClient = FileManagerServiceClient.Create();

                try
                {
                    oClient.Open();
                    oClient.UploadFile(sFilePath, configFilePathOnLocalCache);
                    bSucceeded = true;
                }
                catch (EndpointNotFoundException)
                {
                    // FileManagerServiceが起動していない場合は待機して再試行する。
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    if (oClient != null && oClient.State != CommunicationState.Faulted)
                        oClient.Close();
                }

            } while (!bSucceeded);
        }
        /// <summary>
        /// サーバーへ設定ファイルを保存する。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="configFilePathOnLocalCache"></param>
        private static void UploadSettingsFileToServer(string sFilePath, string configFilePathOnLocalCache)
        {
            // Same retry loop as the option upload, keeping settings and option uploads as
            // separate entry points.
            FileManagerServiceClient oClient;
            bool bSucceeded = false;
            do
            {
                oClient = FileManagerServiceClient.Create();

                try
                {
                    oClient.Open();
                    oClient.UploadFile(sFilePath, configFilePathOnLocalCache);
                    bSucceeded = true;
                }
                catch (EndpointNotFoundException)
                {
                    // FileManagerServiceが起動していない場合は待機して再試行する。
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                finally
                {
                    if (oClient != null && oClient.State != CommunicationState.Faulted)
                        oClient.Close();
                }

            } while (!bSucceeded);
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                // Runs on application exit; failures are ignored so shutdown continues.
                ExcelSpecification.ReleaseExcelAutomation();
            }
            catch { }
        }
        #endregion
    }
}
