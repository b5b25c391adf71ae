namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls {
    /// <summary>
    ///   Strongly typed string resource class (written for the build: the keys its callers use; texts in FolderAdvancedSettingsString.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FolderAdvancedSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal FolderAdvancedSettingsString() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.FolderAdvancedSettingsString", typeof(FolderAdvancedSettingsString).Assembly);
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
        
        internal static string CancellationRequestFile {
            get {
                return ResourceManager.GetString("CancellationRequestFile", resourceCulture);
            }
        }
        
        internal static string CancellationRequestLabel {
            get {
                return ResourceManager.GetString("CancellationRequestLabel", resourceCulture);
            }
        }
        
        internal static string CancellationRequestRecord {
            get {
                return ResourceManager.GetString("CancellationRequestRecord", resourceCulture);
            }
        }
        
        internal static string MultiThreadIsUseCheckBox {
            get {
                return ResourceManager.GetString("MultiThreadIsUseCheckBox", resourceCulture);
            }
        }
        
        internal static string SetFileExtentionLabel {
            get {
                return ResourceManager.GetString("SetFileExtentionLabel", resourceCulture);
            }
        }
        
        internal static string SetFileIsUseCheckBox {
            get {
                return ResourceManager.GetString("SetFileIsUseCheckBox", resourceCulture);
            }
        }
    }
}
