namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls {
    /// <summary>
    ///   Strongly typed string resource class (written for the build: the keys its callers use; texts in NetworkPrintDefaltSettingsString.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class NetworkPrintDefaltSettingsString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal NetworkPrintDefaltSettingsString() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.NetworkPrintDefaltSettingsString", typeof(NetworkPrintDefaltSettingsString).Assembly);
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
        
        internal static string CutLabel {
            get {
                return ResourceManager.GetString("CutLabel", resourceCulture);
            }
        }
        
        internal static string CutValueEachFile {
            get {
                return ResourceManager.GetString("CutValueEachFile", resourceCulture);
            }
        }
        
        internal static string CutValueEachRecord {
            get {
                return ResourceManager.GetString("CutValueEachRecord", resourceCulture);
            }
        }
        
        internal static string CutValuePrinterDpendent {
            get {
                return ResourceManager.GetString("CutValuePrinterDpendent", resourceCulture);
            }
        }
        
        internal static string DarknessLabel {
            get {
                return ResourceManager.GetString("DarknessLabel", resourceCulture);
            }
        }
        
        internal static string DarknessValueLayoutDpendent {
            get {
                return ResourceManager.GetString("DarknessValueLayoutDpendent", resourceCulture);
            }
        }
        
        internal static string DarknessValuePrinterDpendent {
            get {
                return ResourceManager.GetString("DarknessValuePrinterDpendent", resourceCulture);
            }
        }
        
        internal static string DataFolderDialogTitle {
            get {
                return ResourceManager.GetString("DataFolderDialogTitle", resourceCulture);
            }
        }
        
        internal static string DataFolderPathLabel {
            get {
                return ResourceManager.GetString("DataFolderPathLabel", resourceCulture);
            }
        }
        
        internal static string LayoutFolderDialogTitle {
            get {
                return ResourceManager.GetString("LayoutFolderDialogTitle", resourceCulture);
            }
        }
        
        internal static string LayoutFolderPathLabel {
            get {
                return ResourceManager.GetString("LayoutFolderPathLabel", resourceCulture);
            }
        }
        
        internal static string OffsetLabel {
            get {
                return ResourceManager.GetString("OffsetLabel", resourceCulture);
            }
        }
        
        internal static string OffsetUnitLabel {
            get {
                return ResourceManager.GetString("OffsetUnitLabel", resourceCulture);
            }
        }
        
        internal static string OffsetValueLayoutDpendent {
            get {
                return ResourceManager.GetString("OffsetValueLayoutDpendent", resourceCulture);
            }
        }
        
        internal static string OffsetXLabel {
            get {
                return ResourceManager.GetString("OffsetXLabel", resourceCulture);
            }
        }
        
        internal static string OffsetYLabel {
            get {
                return ResourceManager.GetString("OffsetYLabel", resourceCulture);
            }
        }
        
        internal static string SpeedLabel {
            get {
                return ResourceManager.GetString("SpeedLabel", resourceCulture);
            }
        }
        
        internal static string SpeedValueLayoutDpendent {
            get {
                return ResourceManager.GetString("SpeedValueLayoutDpendent", resourceCulture);
            }
        }
        
        internal static string SpeedValuePrinterDpendent {
            get {
                return ResourceManager.GetString("SpeedValuePrinterDpendent", resourceCulture);
            }
        }
    }
}
