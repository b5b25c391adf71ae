namespace TELRIVIA.MLV5.MLWatchLibrary.String {
    using System;
    
    
    /// <summary>
    ///   表示向けの厳密に型指定されたリソース クラスです。指定された言語を使用するその他のリソースを検索するための解決策など、
    ///   ResouceManager では、この強く型指定されたリソース クラスを使ってリソースを検索します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスによって ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class InvalidMLWatchSettings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal InvalidMLWatchSettings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchLibrary.String.InvalidMLWatchSettings", typeof(InvalidMLWatchSettings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資源ルックアップの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string FileVersionForwardCompatibility {
            get {
                return ResourceManager.GetString("FileVersionForwardCompatibility", resourceCulture);
            }
        }
        
        public static string FileVersionOutOfRange {
            get {
                return ResourceManager.GetString("FileVersionOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfo {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfo", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoCloudPrinterDestinationInvalidOnlineLicense {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoCloudPrinterDestinationInvalidOnlineLicense", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoCloudPrinterDestinationNotExists {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoCloudPrinterDestinationNotExists", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataDestinationOnMultiThread {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataDestinationOnMultiThread", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataFileNameEmpty {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataFileNameEmpty", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataFileNameInvalidChars {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataFileNameInvalidChars", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataFileNameOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataFileNameOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataFilePathDuplicated {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataFilePathDuplicated", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataFileTypeInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataFileTypeInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataFileTypeNotDefined {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataFileTypeNotDefined", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDataMLFileDestinationNotFixedOnMultiThread {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDataMLFileDestinationNotFixedOnMultiThread", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDestinationGroupOutOfRangeOnMultiThread {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDestinationGroupOutOfRangeOnMultiThread", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoDestinationTypeNotDefined {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoDestinationTypeNotDefined", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoExternalFileEncodingInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoExternalFileEncodingInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoExternalFileInvalidEncoding {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoExternalFileInvalidEncoding", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFixedDestinationNotExists {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFixedDestinationNotExists", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFixedFileEndPositionOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFixedFileEndPositionOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFixedFileRecordSizeInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFixedFileRecordSizeInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFixedFileRecordSizeOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFixedFileRecordSizeOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFixedFileStartPositionOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFixedFileStartPositionOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFolderInfoCountOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFolderInfoCountOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFolderPathAccessError {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFolderPathAccessError", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFolderPathEmpty {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFolderPathEmpty", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFolderPathNotExists {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFolderPathNotExists", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoFolderPathOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoFolderPathOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathColorPrinterLayout {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathColorPrinterLayout", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathDestinationNotExists {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathDestinationNotExists", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathEmpty {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathEmpty", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathFixedFileRecordOutofRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathFixedFileRecordOutofRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathHasSaveSequenceDuplicatedOnMultiThread {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathHasSaveSequenceDuplicatedOnMultiThread", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathInvalidMLFileType {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathInvalidMLFileType", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathLoadFailed {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathLoadFailed", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathMLV5FormatLayout {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathMLV5FormatLayout", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathNotExists {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathNotExists", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoMLFilePathPrintDestinationCloudPrinter {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoMLFilePathPrintDestinationCloudPrinter", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileFieldNumberOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileFieldNumberOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileFileFormatInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileFileFormatInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileInvalidFileFormat {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileInvalidFileFormat", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileIsRemoveQuateMarkInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileIsRemoveQuateMarkInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileIsSkipFirstLineInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileIsSkipFirstLineInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileQuateMarkDuplicated {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileQuateMarkDuplicated", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileQuateMarkInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileQuateMarkInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileQuateMarkOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileQuateMarkOutOfRange", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileSeparatorInconsistent {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileSeparatorInconsistent", resourceCulture);
            }
        }
        
        public static string FolderSettingsFolderInfoVariableFileSeparatorOutOfRange {
            get {
                return ResourceManager.GetString("FolderSettingsFolderInfoVariableFileSeparatorOutOfRange", resourceCulture);
            }
        }
        
        public static string JudgeDestinationSettingsJudgeDestinationInfo {
            get {
                return ResourceManager.GetString("JudgeDestinationSettingsJudgeDestinationInfo", resourceCulture);
            }
        }
        
        public static string JudgeDestinationSettingsJudgeDestinationInfoCloudPrinterCaptionNotFound {
            get {
                return ResourceManager.GetString("JudgeDestinationSettingsJudgeDestinationInfoCloudPrinterCaptionNotFound", resourceCulture);
            }
        }
        
        public static string JudgeDestinationSettingsJudgeDestinationInfoCountOutOfRange {
            get {
                return ResourceManager.GetString("JudgeDestinationSettingsJudgeDestinationInfoCountOutOfRange", resourceCulture);
            }
        }
        
        public static string JudgeDestinationSettingsJudgeDestinationInfoKeyEmpty {
            get {
                return ResourceManager.GetString("JudgeDestinationSettingsJudgeDestinationInfoKeyEmpty", resourceCulture);
            }
        }
        
        public static string JudgeDestinationSettingsJudgeDestinationInfoKeyOutOfRange {
            get {
                return ResourceManager.GetString("JudgeDestinationSettingsJudgeDestinationInfoKeyOutOfRange", resourceCulture);
            }
        }
        
        public static string JudgeDestinationSettingsJudgeDestinationInfoPrinterCaptionNotFound {
            get {
                return ResourceManager.GetString("JudgeDestinationSettingsJudgeDestinationInfoPrinterCaptionNotFound", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfo {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfo", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoCountOutOfRange {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoCountOutOfRange", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoKeyEmpty {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoKeyEmpty", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoKeyOutOfRange {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoKeyOutOfRange", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoMLFilePathColorPrinterLayout {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoMLFilePathColorPrinterLayout", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoMLFilePathEmpty {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoMLFilePathEmpty", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoMLFilePathInvalidMLFileType {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoMLFilePathInvalidMLFileType", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoMLFilePathLoadFailed {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoMLFilePathLoadFailed", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoMLFilePathNotExists {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoMLFilePathNotExists", resourceCulture);
            }
        }
        
        public static string JudgeMLFileSettingsJudgeMLFileInfoMLFilePathOutOfRange {
            get {
                return ResourceManager.GetString("JudgeMLFileSettingsJudgeMLFileInfoMLFilePathOutOfRange", resourceCulture);
            }
        }
        
        public static string MLWatchSettings {
            get {
                return ResourceManager.GetString("MLWatchSettings", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsCancellationRequestNotDefined {
            get {
                return ResourceManager.GetString("MonitoringSettingsCancellationRequestNotDefined", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsErrorRetryCountOutOfRange {
            get {
                return ResourceManager.GetString("MonitoringSettingsErrorRetryCountOutOfRange", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsErrorRetryWaitTimeOutOfRange {
            get {
                return ResourceManager.GetString("MonitoringSettingsErrorRetryWaitTimeOutOfRange", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsIntervalSettingsIntervalOutofRange {
            get {
                return ResourceManager.GetString("MonitoringSettingsIntervalSettingsIntervalOutofRange", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsMultiThreadSettingsThreadCountOutofRange {
            get {
                return ResourceManager.GetString("MonitoringSettingsMultiThreadSettingsThreadCountOutofRange", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsSetFileSettingsSetFileExtentionEmpty {
            get {
                return ResourceManager.GetString("MonitoringSettingsSetFileSettingsSetFileExtentionEmpty", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsSetFileSettingsSetFileExtentionInvalidChars {
            get {
                return ResourceManager.GetString("MonitoringSettingsSetFileSettingsSetFileExtentionInvalidChars", resourceCulture);
            }
        }
        
        public static string MonitoringSettingsSetFileSettingsSetFileExtentionOutofRange {
            get {
                return ResourceManager.GetString("MonitoringSettingsSetFileSettingsSetFileExtentionOutofRange", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsCommandFileRetentionOutOfRange {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsCommandFileRetentionOutOfRange", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsCommandFolderPathInvalid {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsCommandFolderPathInvalid", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsDataFileEncodingNameInvalid {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsDataFileEncodingNameInvalid", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsDataFolderPathInvalid {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsDataFolderPathInvalid", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsIPAddressInvalid {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsIPAddressInvalid", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsLayoutFolderPathInvalid {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsLayoutFolderPathInvalid", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsMessageEncodingNameInvalid {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsMessageEncodingNameInvalid", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsPortNumberOutOfRange {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsPortNumberOutOfRange", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsPrintQueueSizeOutOfRange {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsPrintQueueSizeOutOfRange", resourceCulture);
            }
        }
        
        public static string NetworkWatchSettingsTransactionLogRetention {
            get {
                return ResourceManager.GetString("NetworkWatchSettingsTransactionLogRetention", resourceCulture);
            }
        }
        
        public static string PrintHistorySettingsBackupFolderPathInvalid {
            get {
                return ResourceManager.GetString("PrintHistorySettingsBackupFolderPathInvalid", resourceCulture);
            }
        }
        
        public static string PrintHistorySettingsBackupRetentionOutOfRange {
            get {
                return ResourceManager.GetString("PrintHistorySettingsBackupRetentionOutOfRange", resourceCulture);
            }
        }
        
        public static string PrintSettingsCutInvalid {
            get {
                return ResourceManager.GetString("PrintSettingsCutInvalid", resourceCulture);
            }
        }
        
        public static string PrintSettingsDarknessInvalid {
            get {
                return ResourceManager.GetString("PrintSettingsDarknessInvalid", resourceCulture);
            }
        }
        
        public static string PrintSettingsOffsetXInvalid {
            get {
                return ResourceManager.GetString("PrintSettingsOffsetXInvalid", resourceCulture);
            }
        }
        
        public static string PrintSettingsOffsetYInvalid {
            get {
                return ResourceManager.GetString("PrintSettingsOffsetYInvalid", resourceCulture);
            }
        }
        
        public static string PrintSettingsSpeedInvalid {
            get {
                return ResourceManager.GetString("PrintSettingsSpeedInvalid", resourceCulture);
            }
        }
        
        public static string ServiceSettingsLogLevelNotDefined {
            get {
                return ResourceManager.GetString("ServiceSettingsLogLevelNotDefined", resourceCulture);
            }
        }
        
        public static string ServiceSettingsWatchTypeNetworkNotAvailableEdition {
            get {
                return ResourceManager.GetString("ServiceSettingsWatchTypeNetworkNotAvailableEdition", resourceCulture);
            }
        }
        
        public static string ServiceSettingsWatchTypeNotDefined {
            get {
                return ResourceManager.GetString("ServiceSettingsWatchTypeNotDefined", resourceCulture);
            }
        }
        
        public static string TraceSettingsPrintTraceLogFolderPathInvalid {
            get {
                return ResourceManager.GetString("TraceSettingsPrintTraceLogFolderPathInvalid", resourceCulture);
            }
        }
        
        public static string TraceSettingsPrintTraceLogRetentionOutOfRange {
            get {
                return ResourceManager.GetString("TraceSettingsPrintTraceLogRetentionOutOfRange", resourceCulture);
            }
        }
    }
}
