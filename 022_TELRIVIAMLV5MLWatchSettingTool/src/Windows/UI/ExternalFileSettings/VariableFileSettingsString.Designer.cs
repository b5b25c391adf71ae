namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder が StronglyTypedResourceBuilder
    // クラスを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class VariableFileSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal VariableFileSettingsString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings.VariableFileSettingsSt" +
                            "ring", typeof(VariableFileSettingsString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup 操作の現在のスレッドの CurrentUICulture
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
        ///   Ansi に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EncodingTypeDropDownListAnsi {
            get {
                return ResourceManager.GetString("EncodingTypeDropDownListAnsi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Unicode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EncodingTypeDropDownListUnicode {
            get {
                return ResourceManager.GetString("EncodingTypeDropDownListUnicode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   UTF8 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EncodingTypeDropDownListUtf8 {
            get {
                return ResourceManager.GetString("EncodingTypeDropDownListUtf8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エンコードタイプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EncodingTypeGroupHeader {
            get {
                return ResourceManager.GetString("EncodingTypeGroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エンコードタイプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EncodingTypeLabel {
            get {
                return ResourceManager.GetString("EncodingTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CSV に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFormatDropDownListCsv {
            get {
                return ResourceManager.GetString("FileFormatDropDownListCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   その他 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFormatDropDownListOther {
            get {
                return ResourceManager.GetString("FileFormatDropDownListOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PRN に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFormatDropDownListPrn {
            get {
                return ResourceManager.GetString("FileFormatDropDownListPrn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TXT に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFormatDropDownListTxt {
            get {
                return ResourceManager.GetString("FileFormatDropDownListTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル形式 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFormatGroupHeader {
            get {
                return ResourceManager.GetString("FileFormatGroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル形式 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileFormatLable {
            get {
                return ResourceManager.GetString("FileFormatLable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   先頭行をスキップする に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsRemoveQuateMarkCheckBox {
            get {
                return ResourceManager.GetString("IsRemoveQuateMarkCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   先頭行をスキップする に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsSkipFirstLineCheckBox {
            get {
                return ResourceManager.GetString("IsSkipFirstLineCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引用符 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string QuateMarkGroupHeader {
            get {
                return ResourceManager.GetString("QuateMarkGroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   デフォルト値で囲む に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string RemoveQuateMarkLabel {
            get {
                return ResourceManager.GetString("RemoveQuateMarkLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区切り文字 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SeparatorLabel {
            get {
                return ResourceManager.GetString("SeparatorLabel", resourceCulture);
            }
        }
    }
}
