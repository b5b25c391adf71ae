namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog {
    /// <summary>
    ///   Localized strings for SetNetworkConfiguration
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SetNetworkConfigurationString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SetNetworkConfigurationString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.SetNetworkConfigurationString", typeof(SetNetworkConfigurationString).Assembly);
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
        ///   「データファイルエンコーディング:」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DataFileEncodingNameLabel {
            get {
                return ResourceManager.GetString("DataFileEncodingNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「通信印刷設定」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「マルチセッション印刷」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsMultiSessionPrintCheckBox {
            get {
                return ResourceManager.GetString("IsMultiSessionPrintCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「メッセージエンコーディング:」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageEncodingNameLabel {
            get {
                return ResourceManager.GetString("MessageEncodingNameLabel", resourceCulture);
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
        ///   「ポート番号:」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string PortNumberLabel {
            get {
                return ResourceManager.GetString("PortNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「通信印刷設定」 に類似した型のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
