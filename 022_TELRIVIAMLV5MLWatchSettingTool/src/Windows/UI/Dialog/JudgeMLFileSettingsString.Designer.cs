namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog {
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
    internal class JudgeMLFileSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal JudgeMLFileSettingsString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString", typeof(JudgeMLFileSettingsString).Assembly);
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
        ///   Add に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddButtonContent {
            get {
                return ResourceManager.GetString("AddButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   詳細設定 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AdvancedSettingsExpanderHeader {
            get {
                return ResourceManager.GetString("AdvancedSettingsExpanderHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   追加 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemAddContent {
            get {
                return ResourceManager.GetString("BarItemAddContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行を追加 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemAddDescription {
            get {
                return ResourceManager.GetString("BarItemAddDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemDeleteContent {
            get {
                return ResourceManager.GetString("BarItemDeleteContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行を削除 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemDeleteDescription {
            get {
                return ResourceManager.GetString("BarItemDeleteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   下へ に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveDownContent {
            get {
                return ResourceManager.GetString("BarItemMoveDownContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行を下へ移動します に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveDownDescription {
            get {
                return ResourceManager.GetString("BarItemMoveDownDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上へ に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveUpContent {
            get {
                return ResourceManager.GetString("BarItemMoveUpContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行を上へ移動します に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveUpDescription {
            get {
                return ResourceManager.GetString("BarItemMoveUpDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CancelButtonContent {
            get {
                return ResourceManager.GetString("CancelButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteButtonContent {
            get {
                return ResourceManager.GetString("DeleteButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キー に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnKeyHeader {
            get {
                return ResourceManager.GetString("GridColumnKeyHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区分・パターン に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnLayoutHeader {
            get {
                return ResourceManager.GetString("GridColumnLayoutHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnNumberHeader {
            get {
                return ResourceManager.GetString("GridColumnNumberHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録したMLファイルは、情報タグが付いている場合は、「区分」で、付いていない場合は、「パターン」で判定を行います。「キー」には、判定対象のMLファイルパスを直接、又はワイルドカード（*、?）で指定してください。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   大文字と小文字を区別する に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsIgnoreCaseCheckBoxContent {
            get {
                return ResourceManager.GetString("IsIgnoreCaseCheckBoxContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   先頭または後尾にスペースや改行のような制御文字がある場合は無視する に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsIgnoreLeadingAndTrailingWhitespaceCheckBoxContent {
            get {
                return ResourceManager.GetString("IsIgnoreLeadingAndTrailingWhitespaceCheckBoxContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   下へ に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MoveDownButtonContent {
            get {
                return ResourceManager.GetString("MoveDownButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上へ に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MoveUpButtonContent {
            get {
                return ResourceManager.GetString("MoveUpButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string OkButtonContent {
            get {
                return ResourceManager.GetString("OkButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   手動判定結果設定 - #Title# に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
