namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings {
    /// <summary>
    ///   Strongly typed string resource class (written for the build: the keys its callers use; texts in FixedFileSettingsString.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FixedFileSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal FixedFileSettingsString() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings.FixedFileSettingsString", typeof(FixedFileSettingsString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string EncodingNameGroupHeader {
            get {
                return ResourceManager.GetString("EncodingNameGroupHeader", resourceCulture);
            }
        }
        
        internal static string EncodingNameLabel {
            get {
                return ResourceManager.GetString("EncodingNameLabel", resourceCulture);
            }
        }
        
        internal static string RecordSizeGroupHeader {
            get {
                return ResourceManager.GetString("RecordSizeGroupHeader", resourceCulture);
            }
        }
        
        internal static string RecordSizeLabel {
            get {
                return ResourceManager.GetString("RecordSizeLabel", resourceCulture);
            }
        }
        
        internal static string RecordSizeUnit {
            get {
                return ResourceManager.GetString("RecordSizeUnit", resourceCulture);
            }
        }
    }
}
