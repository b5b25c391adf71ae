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
    internal class ResponseCode {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResponseCode() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchLibrary.String.ResponseCode", typeof(ResponseCode).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string _000_Success {
            get {
                return ResourceManager.GetString("_000_Success", resourceCulture);
            }
        }
        
        internal static string _001_RequestInvalidFormat {
            get {
                return ResourceManager.GetString("_001_RequestInvalidFormat", resourceCulture);
            }
        }
        
        internal static string _002_EditionNotAvailable {
            get {
                return ResourceManager.GetString("_002_EditionNotAvailable", resourceCulture);
            }
        }
        
        internal static string _005_DoWorkingBackgroundProcess {
            get {
                return ResourceManager.GetString("_005_DoWorkingBackgroundProcess", resourceCulture);
            }
        }
        
        internal static string _006_PrintQueueSizeOutOfRange {
            get {
                return ResourceManager.GetString("_006_PrintQueueSizeOutOfRange", resourceCulture);
            }
        }
        
        internal static string _010_IdNumberNotAssigned {
            get {
                return ResourceManager.GetString("_010_IdNumberNotAssigned", resourceCulture);
            }
        }
        
        internal static string _010_LayoutNotAssigned {
            get {
                return ResourceManager.GetString("_010_LayoutNotAssigned", resourceCulture);
            }
        }
        
        internal static string _011_IdNumberInvalid {
            get {
                return ResourceManager.GetString("_011_IdNumberInvalid", resourceCulture);
            }
        }
        
        internal static string _011_LayoutNotExists {
            get {
                return ResourceManager.GetString("_011_LayoutNotExists", resourceCulture);
            }
        }
        
        internal static string _012_LayoutPathOutOfRange {
            get {
                return ResourceManager.GetString("_012_LayoutPathOutOfRange", resourceCulture);
            }
        }
        
        internal static string _013_LayoutNotAvailableColorEdition {
            get {
                return ResourceManager.GetString("_013_LayoutNotAvailableColorEdition", resourceCulture);
            }
        }
        
        internal static string _014_LayoutNotAvailableColorMakeCommand {
            get {
                return ResourceManager.GetString("_014_LayoutNotAvailableColorMakeCommand", resourceCulture);
            }
        }
        
        internal static string _014_LayoutNotAvailableColorMultiSession {
            get {
                return ResourceManager.GetString("_014_LayoutNotAvailableColorMultiSession", resourceCulture);
            }
        }
        
        internal static string _020_DataTypeNotAssigned {
            get {
                return ResourceManager.GetString("_020_DataTypeNotAssigned", resourceCulture);
            }
        }
        
        internal static string _020_RecordNumberNotAssigned {
            get {
                return ResourceManager.GetString("_020_RecordNumberNotAssigned", resourceCulture);
            }
        }
        
        internal static string _021_DataTypeNotDefined {
            get {
                return ResourceManager.GetString("_021_DataTypeNotDefined", resourceCulture);
            }
        }
        
        internal static string _021_RecordNumberInvalid {
            get {
                return ResourceManager.GetString("_021_RecordNumberInvalid", resourceCulture);
            }
        }
        
        internal static string _030_DataValueNotAssigned {
            get {
                return ResourceManager.GetString("_030_DataValueNotAssigned", resourceCulture);
            }
        }
        
        internal static string _031_DataValueFileNotExists {
            get {
                return ResourceManager.GetString("_031_DataValueFileNotExists", resourceCulture);
            }
        }
        
        internal static string _032_DataValueFileEmpty {
            get {
                return ResourceManager.GetString("_032_DataValueFileEmpty", resourceCulture);
            }
        }
        
        internal static string _033_DataValueInvalidFormatExecute {
            get {
                return ResourceManager.GetString("_033_DataValueInvalidFormatExecute", resourceCulture);
            }
        }
        
        internal static string _033_DataValueInvalidFormatRequest {
            get {
                return ResourceManager.GetString("_033_DataValueInvalidFormatRequest", resourceCulture);
            }
        }
        
        internal static string _034_DataValueFilePathOutOfRange {
            get {
                return ResourceManager.GetString("_034_DataValueFilePathOutOfRange", resourceCulture);
            }
        }
        
        internal static string _040_PrintSettingsInvalidFormat {
            get {
                return ResourceManager.GetString("_040_PrintSettingsInvalidFormat", resourceCulture);
            }
        }
        
        internal static string _050_CommandTypeNotAssigned {
            get {
                return ResourceManager.GetString("_050_CommandTypeNotAssigned", resourceCulture);
            }
        }
        
        internal static string _050_PrinterCaptionNotAssigned {
            get {
                return ResourceManager.GetString("_050_PrinterCaptionNotAssigned", resourceCulture);
            }
        }
        
        internal static string _051_CommandTypeNotDefined {
            get {
                return ResourceManager.GetString("_051_CommandTypeNotDefined", resourceCulture);
            }
        }
        
        internal static string _051_PrinterCaptionNotExists {
            get {
                return ResourceManager.GetString("_051_PrinterCaptionNotExists", resourceCulture);
            }
        }
        
        internal static string _052_PrinterCaptionOutOfRange {
            get {
                return ResourceManager.GetString("_052_PrinterCaptionOutOfRange", resourceCulture);
            }
        }
        
        internal static string _060_TransactionLogNotExists {
            get {
                return ResourceManager.GetString("_060_TransactionLogNotExists", resourceCulture);
            }
        }
        
        internal static string _061_IdNumberCannotPublish {
            get {
                return ResourceManager.GetString("_061_IdNumberCannotPublish", resourceCulture);
            }
        }
        
        internal static string _062_UndefinedError {
            get {
                return ResourceManager.GetString("_062_UndefinedError", resourceCulture);
            }
        }
        
        internal static string _Minus_MLComponentError {
            get {
                return ResourceManager.GetString("_Minus_MLComponentError", resourceCulture);
            }
        }
    }
}
