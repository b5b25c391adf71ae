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
    internal class FolderSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FolderSettingsString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.FolderSettingsString", typeof(FolderSettingsString).Assembly);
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
        ///   「追加」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemAddContent {
            get {
                return ResourceManager.GetString("BarItemAddContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「帳票フォルダ情報を追加します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemAddDescription {
            get {
                return ResourceManager.GetString("BarItemAddDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「削除」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemDeleteContent {
            get {
                return ResourceManager.GetString("BarItemDeleteContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択した行を削除します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemDeleteDescription {
            get {
                return ResourceManager.GetString("BarItemDeleteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「下に移動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveDownContent {
            get {
                return ResourceManager.GetString("BarItemMoveDownContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択した行を一つ下に移動します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveDownDescription {
            get {
                return ResourceManager.GetString("BarItemMoveDownDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「上に移動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveUpContent {
            get {
                return ResourceManager.GetString("BarItemMoveUpContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択した行を一つ上に移動します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveUpDescription {
            get {
                return ResourceManager.GetString("BarItemMoveUpDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「データファイルパスの選択」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DataFileNameFileDialogTitle {
            get {
                return ResourceManager.GetString("DataFileNameFileDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-----データ-----」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DestinationTypeDropDownListData {
            get {
                return ResourceManager.GetString("DestinationTypeDropDownListData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-----帳票-----」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DestinationTypeDropDownListMLFile {
            get {
                return ResourceManager.GetString("DestinationTypeDropDownListMLFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「追加」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoAddButtonContent {
            get {
                return ResourceManager.GetString("FolderInfoAddButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「固定データ」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoDataDesitinationFixedFileValue {
            get {
                return ResourceManager.GetString("FolderInfoDataDesitinationFixedFileValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「データファイル内の動的選択」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoDataDesitinationVariableFileValue {
            get {
                return ResourceManager.GetString("FolderInfoDataDesitinationVariableFileValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「固定帳票」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoDataMLFileSettingFixedFileValue {
            get {
                return ResourceManager.GetString("FolderInfoDataMLFileSettingFixedFileValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「データファイルパスの動的選択」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoDataMLFileSettingVariableFileValue {
            get {
                return ResourceManager.GetString("FolderInfoDataMLFileSettingVariableFileValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「削除」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoDeleteButtonContent {
            get {
                return ResourceManager.GetString("FolderInfoDeleteButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「MLWatchService帳票フォルダ一覧に無効な帳票フォルダが存在するため、保存に失敗しました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoHasInvalid {
            get {
                return ResourceManager.GetString("FolderInfoHasInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「下に移動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoMoveDownButtonContent {
            get {
                return ResourceManager.GetString("FolderInfoMoveDownButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「上に移動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoMoveUpButtonContent {
            get {
                return ResourceManager.GetString("FolderInfoMoveUpButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「帳票印刷」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfiguration {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「[分割印刷設定]が有効ではないため採番できません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationDisabledDividePrintJob {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationDisabledDividePrintJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「[ファイルイジェクト・カット設定]が有効ではないため採番できません。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationDisabledEjectCut {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationDisabledEjectCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「分割印刷 コピー毎で印刷」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationDividePrintJobCopyCount {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationDividePrintJobCopyCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「分割印刷 ファイル毎で印刷」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationDividePrintJobFile {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationDividePrintJobFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「分割印刷 配置毎で印刷」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationDividePrintJobLayout {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationDividePrintJobLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「分割印刷 データ行毎で印刷」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationDividePrintJobRecord {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationDividePrintJobRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ファイル毎でイジェクト・カット」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationEjectCutFile {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationEjectCutFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「カットのみ」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationEjectCutNone {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationEjectCutNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「[ファイルイジェクト・カット設定] イジェクト・カットのみ」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationEjectCutValue {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationEjectCutValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「印刷しない」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderInfoPrintConfigurationNoneValue {
            get {
                return ResourceManager.GetString("FolderInfoPrintConfigurationNoneValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「保存先フォルダの選択」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FolderPathFolderDialogTitle {
            get {
                return ResourceManager.GetString("FolderPathFolderDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「データファイルパス」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnDataFileHeader {
            get {
                return ResourceManager.GetString("GridColumnDataFileHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「宛先」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnDestinationHeader {
            get {
                return ResourceManager.GetString("GridColumnDestinationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダパス」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnFolderHeader {
            get {
                return ResourceManager.GetString("GridColumnFolderHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「帳票ファイルパス」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnMLFileHeader {
            get {
                return ResourceManager.GetString("GridColumnMLFileHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「No」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnNumberHeader {
            get {
                return ResourceManager.GetString("GridColumnNumberHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「帳票印刷」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnPrintConfiguration {
            get {
                return ResourceManager.GetString("GridColumnPrintConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「備考」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnRemarksHeader {
            get {
                return ResourceManager.GetString("GridColumnRemarksHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「LabelView 5 帳票(*.mlv5)|*.mlv5」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MLFilePathFileDialogFilter {
            get {
                return ResourceManager.GetString("MLFilePathFileDialogFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「帳票ファイルパスの選択」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MLFilePathFileDialogTitle {
            get {
                return ResourceManager.GetString("MLFilePathFileDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-----データ-----」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MLFileSettingTypeDropDownListData {
            get {
                return ResourceManager.GetString("MLFileSettingTypeDropDownListData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-----固定-----」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MLFileSettingTypeDropDownListFixed {
            get {
                return ResourceManager.GetString("MLFileSettingTypeDropDownListFixed", resourceCulture);
            }
        }
    }
}
