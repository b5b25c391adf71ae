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
    internal class JudgeMLFileFieldSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal JudgeMLFileFieldSettingsString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileFieldSettingsString", typeof(JudgeMLFileFieldSettingsString).Assembly);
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
        ///   キャンセル に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CancelButtonContent {
            get {
                return ResourceManager.GetString("CancelButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   固定長 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileTypeDropDownListFixed {
            get {
                return ResourceManager.GetString("FileTypeDropDownListFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   可変長 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileTypeDropDownListVariable {
            get {
                return ResourceManager.GetString("FileTypeDropDownListVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル形式： に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileTypeLabel {
            get {
                return ResourceManager.GetString("FileTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了位置 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string FixedFileEndPositionLabel {
            get {
                return ResourceManager.GetString("FixedFileEndPositionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始位置 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string FixedFileStartPositionLabel {
            get {
                return ResourceManager.GetString("FixedFileStartPositionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ML ファイル形式を選択してください に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   判定先 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string JudgeDestinationFiledGroupHeader {
            get {
                return ResourceManager.GetString("JudgeDestinationFiledGroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   判定対象項目 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string JudgeLayoutFiledGroupHeader {
            get {
                return ResourceManager.GetString("JudgeLayoutFiledGroupHeader", resourceCulture);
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
        ///   ML ファイル形式 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行番号 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string VariableFileFieldNumberLabel {
            get {
                return ResourceManager.GetString("VariableFileFieldNumberLabel", resourceCulture);
            }
        }
    }
}
