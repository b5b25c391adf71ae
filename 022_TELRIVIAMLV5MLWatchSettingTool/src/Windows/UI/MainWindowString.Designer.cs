namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI {
    /// <summary>
    ///   Strongly typed string resource class (written for the build: the keys its callers use; texts in MainWindowString.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MainWindowString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal MainWindowString() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.MainWindowString", typeof(MainWindowString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BasicSettingsCommandFileRetentionLabel {
            get {
                return ResourceManager.GetString("BasicSettingsCommandFileRetentionLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsCommandFolderPathLabel {
            get {
                return ResourceManager.GetString("BasicSettingsCommandFolderPathLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsDaysUnit {
            get {
                return ResourceManager.GetString("BasicSettingsDaysUnit", resourceCulture);
            }
        }
        
        internal static string BasicSettingsErrorRetryCountLabel {
            get {
                return ResourceManager.GetString("BasicSettingsErrorRetryCountLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsErrorRetryWaitTimeLabel {
            get {
                return ResourceManager.GetString("BasicSettingsErrorRetryWaitTimeLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsIntervalLabel {
            get {
                return ResourceManager.GetString("BasicSettingsIntervalLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsIPAddressLabel {
            get {
                return ResourceManager.GetString("BasicSettingsIPAddressLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsPrintQueueSizeLabel {
            get {
                return ResourceManager.GetString("BasicSettingsPrintQueueSizeLabel", resourceCulture);
            }
        }
        
        internal static string BasicSettingsSecondsUnit {
            get {
                return ResourceManager.GetString("BasicSettingsSecondsUnit", resourceCulture);
            }
        }
        
        internal static string EvaluationEdition {
            get {
                return ResourceManager.GetString("EvaluationEdition", resourceCulture);
            }
        }
        
        internal static string EvaluationValidUntil {
            get {
                return ResourceManager.GetString("EvaluationValidUntil", resourceCulture);
            }
        }
        
        internal static string ExpanderAdvancedSettingsHeader {
            get {
                return ResourceManager.GetString("ExpanderAdvancedSettingsHeader", resourceCulture);
            }
        }
        
        internal static string ExpanderBasicSettingsHeader {
            get {
                return ResourceManager.GetString("ExpanderBasicSettingsHeader", resourceCulture);
            }
        }
        
        internal static string ExpanderFolderSettingsHeader {
            get {
                return ResourceManager.GetString("ExpanderFolderSettingsHeader", resourceCulture);
            }
        }
        
        internal static string ExpanderPrintDefaultSettingsHeader {
            get {
                return ResourceManager.GetString("ExpanderPrintDefaultSettingsHeader", resourceCulture);
            }
        }
        
        internal static string ExpanderServiceHeader {
            get {
                return ResourceManager.GetString("ExpanderServiceHeader", resourceCulture);
            }
        }
        
        internal static string ExportFileDialogFilter {
            get {
                return ResourceManager.GetString("ExportFileDialogFilter", resourceCulture);
            }
        }
        
        internal static string ExportFileDialogTitle {
            get {
                return ResourceManager.GetString("ExportFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string ExportPromptMessage {
            get {
                return ResourceManager.GetString("ExportPromptMessage", resourceCulture);
            }
        }
        
        internal static string FileSaveClosingPromptMessage {
            get {
                return ResourceManager.GetString("FileSaveClosingPromptMessage", resourceCulture);
            }
        }
        
        internal static string ImportFileDialogFilter {
            get {
                return ResourceManager.GetString("ImportFileDialogFilter", resourceCulture);
            }
        }
        
        internal static string ImportFileDialogTitle {
            get {
                return ResourceManager.GetString("ImportFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string ImportPromptMessage {
            get {
                return ResourceManager.GetString("ImportPromptMessage", resourceCulture);
            }
        }
        
        internal static string MenuItemExitContent {
            get {
                return ResourceManager.GetString("MenuItemExitContent", resourceCulture);
            }
        }
        
        internal static string MenuItemExitDescription {
            get {
                return ResourceManager.GetString("MenuItemExitDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemExportContent {
            get {
                return ResourceManager.GetString("MenuItemExportContent", resourceCulture);
            }
        }
        
        internal static string MenuItemExportDescription {
            get {
                return ResourceManager.GetString("MenuItemExportDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemFileContent {
            get {
                return ResourceManager.GetString("MenuItemFileContent", resourceCulture);
            }
        }
        
        internal static string MenuItemFileDescription {
            get {
                return ResourceManager.GetString("MenuItemFileDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemHelpContent {
            get {
                return ResourceManager.GetString("MenuItemHelpContent", resourceCulture);
            }
        }
        
        internal static string MenuItemHelpDescription {
            get {
                return ResourceManager.GetString("MenuItemHelpDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemImportContent {
            get {
                return ResourceManager.GetString("MenuItemImportContent", resourceCulture);
            }
        }
        
        internal static string MenuItemImportDescription {
            get {
                return ResourceManager.GetString("MenuItemImportDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemSaveContent {
            get {
                return ResourceManager.GetString("MenuItemSaveContent", resourceCulture);
            }
        }
        
        internal static string MenuItemSaveDescription {
            get {
                return ResourceManager.GetString("MenuItemSaveDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemSetJudgeLayoutContent {
            get {
                return ResourceManager.GetString("MenuItemSetJudgeLayoutContent", resourceCulture);
            }
        }
        
        internal static string MenuItemSetJudgeLayoutDescription {
            get {
                return ResourceManager.GetString("MenuItemSetJudgeLayoutDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemSetJudgePrinterContent {
            get {
                return ResourceManager.GetString("MenuItemSetJudgePrinterContent", resourceCulture);
            }
        }
        
        internal static string MenuItemSetJudgePrinterDescription {
            get {
                return ResourceManager.GetString("MenuItemSetJudgePrinterDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemSetNetworkConfigurationContent {
            get {
                return ResourceManager.GetString("MenuItemSetNetworkConfigurationContent", resourceCulture);
            }
        }
        
        internal static string MenuItemSetNetworkConfigurationDescription {
            get {
                return ResourceManager.GetString("MenuItemSetNetworkConfigurationDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemShowAboutContent {
            get {
                return ResourceManager.GetString("MenuItemShowAboutContent", resourceCulture);
            }
        }
        
        internal static string MenuItemShowAboutDescription {
            get {
                return ResourceManager.GetString("MenuItemShowAboutDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemShowHelpContent {
            get {
                return ResourceManager.GetString("MenuItemShowHelpContent", resourceCulture);
            }
        }
        
        internal static string MenuItemShowHelpDescription {
            get {
                return ResourceManager.GetString("MenuItemShowHelpDescription", resourceCulture);
            }
        }
        
        internal static string MenuItemToolContent {
            get {
                return ResourceManager.GetString("MenuItemToolContent", resourceCulture);
            }
        }
        
        internal static string MenuItemToolDescription {
            get {
                return ResourceManager.GetString("MenuItemToolDescription", resourceCulture);
            }
        }
        
        internal static string OfflineMode {
            get {
                return ResourceManager.GetString("OfflineMode", resourceCulture);
            }
        }
        
        internal static string ServiceControllIsBusyPromptMessage {
            get {
                return ResourceManager.GetString("ServiceControllIsBusyPromptMessage", resourceCulture);
            }
        }
        
        internal static string ServiceRestartCannotExecuteMessage {
            get {
                return ResourceManager.GetString("ServiceRestartCannotExecuteMessage", resourceCulture);
            }
        }
        
        internal static string ServiceRestartPromptMessage {
            get {
                return ResourceManager.GetString("ServiceRestartPromptMessage", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
