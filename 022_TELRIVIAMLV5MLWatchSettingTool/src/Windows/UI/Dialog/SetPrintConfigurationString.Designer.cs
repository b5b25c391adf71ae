namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog {
    /// <summary>
    ///   Localized strings for SetPrintConfiguration
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SetPrintConfigurationString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SetPrintConfigurationString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.SetPrintConfigurationString", typeof(SetPrintConfigurationString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密な型付けを使用して、このリソースにアクセスします。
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
        ///   「キャンセル」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string CancelButtonContent {
            get {
                return ResourceManager.GetString("CancelButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「0回限」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DividePrintJobCopyCount {
            get {
                return ResourceManager.GetString("DividePrintJobCopyCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ファイル単位」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DividePrintJobFile {
            get {
                return ResourceManager.GetString("DividePrintJobFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「印刷ジョブ分割:」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DividePrintJobLabel {
            get {
                return ResourceManager.GetString("DividePrintJobLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「レイアウト単位」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DividePrintJobLayout {
            get {
                return ResourceManager.GetString("DividePrintJobLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「レコード単位」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DividePrintJobRecord {
            get {
                return ResourceManager.GetString("DividePrintJobRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「排出カット:」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string EjectCutLabel {
            get {
                return ResourceManager.GetString("EjectCutLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最終レコード印刷時に排出する」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string EjectCutLastRecordCheckBox {
            get {
                return ResourceManager.GetString("EjectCutLastRecordCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ファイル毎の最終レコード印刷時」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string EjectCutLastRecordFile {
            get {
                return ResourceManager.GetString("EjectCutLastRecordFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「デバイス単位」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string EjectCutLastRecordNone {
            get {
                return ResourceManager.GetString("EjectCutLastRecordNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「印刷設定を変更する場合は、各項目を選択して、設定値を入力してください。」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OK」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string OkButtonContent {
            get {
                return ResourceManager.GetString("OkButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「印刷設定」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
