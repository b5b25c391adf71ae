namespace TELRIVIA.MLV5.MLWatchLibrary.String {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、
    // /str オプションと共に ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class IncidentMessage {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IncidentMessage() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchLibrary.String.IncidentMessage", typeof(IncidentMessage).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AuthenticateInvalid {
            get {
                return ResourceManager.GetString("AuthenticateInvalid", resourceCulture);
            }
        }
        
        internal static string AuthenticateInvalidOnline {
            get {
                return ResourceManager.GetString("AuthenticateInvalidOnline", resourceCulture);
            }
        }
        
        internal static string AuthenticateInvalidOnlineAsSuccess {
            get {
                return ResourceManager.GetString("AuthenticateInvalidOnlineAsSuccess", resourceCulture);
            }
        }
        
        internal static string AuthenticateInvalidOperateEdition {
            get {
                return ResourceManager.GetString("AuthenticateInvalidOperateEdition", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationCommonSettingsLoadFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationCommonSettingsLoadFailed", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationControllerFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationControllerFailed", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationLicenseAuthenticationSettingsLoadFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationLicenseAuthenticationSettingsLoadFailed", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationMaintenanceSettingsLoadFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationMaintenanceSettingsLoadFailed", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationMaintenanceSettingsNotExists {
            get {
                return ResourceManager.GetString("InitializeApplicationMaintenanceSettingsNotExists", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationMLWatchConfigInvalid {
            get {
                return ResourceManager.GetString("InitializeApplicationMLWatchConfigInvalid", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationMLWatchConfigLoadFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationMLWatchConfigLoadFailed", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationMLWatchSettingsInvalid {
            get {
                return ResourceManager.GetString("InitializeApplicationMLWatchSettingsInvalid", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationMLWatchSettingsLoadFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationMLWatchSettingsLoadFailed", resourceCulture);
            }
        }
        
        internal static string InitializeApplicationServerConnectionSettingsLoadFailed {
            get {
                return ResourceManager.GetString("InitializeApplicationServerConnectionSettingsLoadFailed", resourceCulture);
            }
        }
        
        internal static string InitializeIncidentControllerFailed {
            get {
                return ResourceManager.GetString("InitializeIncidentControllerFailed", resourceCulture);
            }
        }
        
        internal static string InitializeMonitoringControllerFailed {
            get {
                return ResourceManager.GetString("InitializeMonitoringControllerFailed", resourceCulture);
            }
        }
        
        internal static string InitializeWindowControllerFailed {
            get {
                return ResourceManager.GetString("InitializeWindowControllerFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderBackupFileCopyFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderBackupFileCopyFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderBackupFileDeleteFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderBackupFileDeleteFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderBackupFileGetFilesFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderBackupFileGetFilesFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeDataMLFileJudgeKeyNotExists {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeDataMLFileJudgeKeyNotExists", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeDataMLFileLoadFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeDataMLFileLoadFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeDataPrinterCaptionNotExists {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeDataPrinterCaptionNotExists", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeExternalFileSettingsInconsistent {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeExternalFileSettingsInconsistent", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeFixedPrinterCaptionNotExists {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeFixedPrinterCaptionNotExists", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileAnalyzeMLFilePrinterCaptionNotExists {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileAnalyzeMLFilePrinterCaptionNotExists", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileMoveFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileMoveFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDataFileSetFileDeleteFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderDataFileSetFileDeleteFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderDifferentPrinterCaption {
            get {
                return ResourceManager.GetString("MonitoringFolderDifferentPrinterCaption", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderFileGetLastWriteTimeFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderFileGetLastWriteTimeFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderGetFilesFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderGetFilesFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderIsExistsSetFileFailed {
            get {
                return ResourceManager.GetString("MonitoringFolderIsExistsSetFileFailed", resourceCulture);
            }
        }
        
        internal static string MonitoringFolderSettingsInvalid {
            get {
                return ResourceManager.GetString("MonitoringFolderSettingsInvalid", resourceCulture);
            }
        }
        
        internal static string NetworkWatchCommandFileDeleteFailed {
            get {
                return ResourceManager.GetString("NetworkWatchCommandFileDeleteFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchCommunicationReceiveFailed {
            get {
                return ResourceManager.GetString("NetworkWatchCommunicationReceiveFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchCommunicationSendFailed {
            get {
                return ResourceManager.GetString("NetworkWatchCommunicationSendFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchGetCommandResponseFailed {
            get {
                return ResourceManager.GetString("NetworkWatchGetCommandResponseFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchGetCommandResponseSuccessed {
            get {
                return ResourceManager.GetString("NetworkWatchGetCommandResponseSuccessed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchGetStatusResponseFailed {
            get {
                return ResourceManager.GetString("NetworkWatchGetStatusResponseFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchGetStatusResponseSuccessed {
            get {
                return ResourceManager.GetString("NetworkWatchGetStatusResponseSuccessed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchMakeCommandExecuteFailed {
            get {
                return ResourceManager.GetString("NetworkWatchMakeCommandExecuteFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchMakeCommandResponseFailed {
            get {
                return ResourceManager.GetString("NetworkWatchMakeCommandResponseFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchMakeCommandResponseSuccessed {
            get {
                return ResourceManager.GetString("NetworkWatchMakeCommandResponseSuccessed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchOutputExecuteFailed {
            get {
                return ResourceManager.GetString("NetworkWatchOutputExecuteFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchOutputResponseFailed {
            get {
                return ResourceManager.GetString("NetworkWatchOutputResponseFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchOutputResponseSuccessed {
            get {
                return ResourceManager.GetString("NetworkWatchOutputResponseSuccessed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchPrintHistoryWriteEntryFailed {
            get {
                return ResourceManager.GetString("NetworkWatchPrintHistoryWriteEntryFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchSocketAccepted {
            get {
                return ResourceManager.GetString("NetworkWatchSocketAccepted", resourceCulture);
            }
        }
        
        internal static string NetworkWatchSocketDisconnected {
            get {
                return ResourceManager.GetString("NetworkWatchSocketDisconnected", resourceCulture);
            }
        }
        
        internal static string NetworkWatchTransaactionLogDeleteFailed {
            get {
                return ResourceManager.GetString("NetworkWatchTransaactionLogDeleteFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchTransaactionLogSaveFailed {
            get {
                return ResourceManager.GetString("NetworkWatchTransaactionLogSaveFailed", resourceCulture);
            }
        }
        
        internal static string NetworkWatchUndefinedRequest {
            get {
                return ResourceManager.GetString("NetworkWatchUndefinedRequest", resourceCulture);
            }
        }
        
        internal static string PrintComponentCloudPrintMLV5Layout {
            get {
                return ResourceManager.GetString("PrintComponentCloudPrintMLV5Layout", resourceCulture);
            }
        }
        
        internal static string PrintComponentColorPrinter {
            get {
                return ResourceManager.GetString("PrintComponentColorPrinter", resourceCulture);
            }
        }
        
        internal static string PrintComponentDifferentPrinterCaption {
            get {
                return ResourceManager.GetString("PrintComponentDifferentPrinterCaption", resourceCulture);
            }
        }
        
        internal static string PrintComponentOperationFailed {
            get {
                return ResourceManager.GetString("PrintComponentOperationFailed", resourceCulture);
            }
        }
        
        internal static string PrintHistoryWriteEntryFailed {
            get {
                return ResourceManager.GetString("PrintHistoryWriteEntryFailed", resourceCulture);
            }
        }
        
        internal static string PrintTraceLogDeleteFailed {
            get {
                return ResourceManager.GetString("PrintTraceLogDeleteFailed", resourceCulture);
            }
        }
        
        internal static string RestartingForProcessHandleCountError {
            get {
                return ResourceManager.GetString("RestartingForProcessHandleCountError", resourceCulture);
            }
        }
        
        internal static string RestartingForProcessMemorySizeError {
            get {
                return ResourceManager.GetString("RestartingForProcessMemorySizeError", resourceCulture);
            }
        }
        
        internal static string RestartingForSystemMemoryUsageError {
            get {
                return ResourceManager.GetString("RestartingForSystemMemoryUsageError", resourceCulture);
            }
        }
        
        internal static string UnexpectedIncident {
            get {
                return ResourceManager.GetString("UnexpectedIncident", resourceCulture);
            }
        }
    }
}
