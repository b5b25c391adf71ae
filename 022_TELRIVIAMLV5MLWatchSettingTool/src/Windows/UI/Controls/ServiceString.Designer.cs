namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ServiceString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ServiceString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.ServiceString", typeof(ServiceString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        
        /// <summary>
        ///   「EventLog」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EventLogLabel {
            get {
                return ResourceManager.GetString("EventLogLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「詳細」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EventLogLevelInformation {
            get {
                return ResourceManager.GetString("EventLogLevelInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラー入力時出力レベル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EventLogLevelLabel {
            get {
                return ResourceManager.GetString("EventLogLevelLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「警告」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EventLogLevelWarning {
            get {
                return ResourceManager.GetString("EventLogLevelWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「イベントログビューアーを開く」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EventViewrLaunchButtonContent {
            get {
                return ResourceManager.GetString("EventViewrLaunchButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchServiceSettingツールが変更されています。タスクの設定を保存してから、サービスを起動してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsFileSaveOnServiceStartPromptMessage {
            get {
                return ResourceManager.GetString("IsFileSaveOnServiceStartPromptMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「イベントビューアオープンに失敗しました」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LauntchEventViewerFailed {
            get {
                return ResourceManager.GetString("LauntchEventViewerFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWebAPIがインストールされていません」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MLWebAPINotInstallIconToolTip {
            get {
                return ResourceManager.GetString("MLWebAPINotInstallIconToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchService再開」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ServiceOperationContinue {
            get {
                return ResourceManager.GetString("ServiceOperationContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「停止操作」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ServiceOperationLabel {
            get {
                return ResourceManager.GetString("ServiceOperationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchService一時停止」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ServiceOperationPause {
            get {
                return ResourceManager.GetString("ServiceOperationPause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchService開始」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ServiceOperationStart {
            get {
                return ResourceManager.GetString("ServiceOperationStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchService停止」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ServiceOperationStop {
            get {
                return ResourceManager.GetString("ServiceOperationStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchServicスタートアップの種類設定が失敗しました」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartTypeSetFailed {
            get {
                return ResourceManager.GetString("StartTypeSetFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「自動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartupTypeAutomatic {
            get {
                return ResourceManager.GetString("StartupTypeAutomatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「自動（短縮起動）」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartupTypeDelayedAuto {
            get {
                return ResourceManager.GetString("StartupTypeDelayedAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「無効」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartupTypeDisabled {
            get {
                return ResourceManager.GetString("StartupTypeDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「スタートアップの種類」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartupTypeLabel {
            get {
                return ResourceManager.GetString("StartupTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「手動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartupTypeManual {
            get {
                return ResourceManager.GetString("StartupTypeManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「スタートアップの種類を設定」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StartupTypeSetButtonContent {
            get {
                return ResourceManager.GetString("StartupTypeSetButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「停止操作画面状態更新に失敗しました」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusChangeTimeoutPrompt {
            get {
                return ResourceManager.GetString("StatusChangeTimeoutPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一時停止中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusContinuePending {
            get {
                return ResourceManager.GetString("StatusContinuePending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ステータス」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusLabel {
            get {
                return ResourceManager.GetString("StatusLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「サービスが未登録」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusNotInstalled {
            get {
                return ResourceManager.GetString("StatusNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一時停止」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusPaused {
            get {
                return ResourceManager.GetString("StatusPaused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一時停止中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusPausePending {
            get {
                return ResourceManager.GetString("StatusPausePending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「実行中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusRunning {
            get {
                return ResourceManager.GetString("StatusRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「起動中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusStartPending {
            get {
                return ResourceManager.GetString("StatusStartPending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「停止」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusStopped {
            get {
                return ResourceManager.GetString("StatusStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「停止中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string StatusStopPending {
            get {
                return ResourceManager.GetString("StatusStopPending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダ監視」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string WatchTypeFolder {
            get {
                return ResourceManager.GetString("WatchTypeFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「監視種類」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string WatchTypeLabel {
            get {
                return ResourceManager.GetString("WatchTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ネットワーク監視」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string WatchTypeNetwork {
            get {
                return ResourceManager.GetString("WatchTypeNetwork", resourceCulture);
            }
        }
    }
}
