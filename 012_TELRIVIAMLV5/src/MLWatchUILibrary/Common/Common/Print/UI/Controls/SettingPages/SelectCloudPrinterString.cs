namespace TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.Print.UI.Controls.SettingPages
{
    /// <summary>
    /// クラウドプリンター選択画面の表示文字列のリソース（XAML の res: と画面のコードが参照する）。
    /// </summary>
    public class SelectCloudPrinterString
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null makes each lookup use the thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SelectCloudPrinterString()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use without a lock. Concurrent first calls may each create one,
                // and the last assignment wins.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the namespace and file name of the embedded
                    // resource. If the type or file moves without this string changing, every
                    // lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager(
                        "TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.Print.UI.Controls.SettingPages.SelectCloudPrinterString",
                        typeof(SelectCloudPrinterString).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The field is static, so setting this changes the language of every string in this class,
        /// on every screen at once.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string BtnCancel_Content
        {
            // Unlike DestinationCaption there is no fallback. A missing key returns null and a
            // missing resource throws, so XAML bound to these shows nothing or fails.
            get { return ResourceManager.GetString("BtnCancel_Content", resourceCulture); }
        }

        public static string BtnOk_Content
        {
            get { return ResourceManager.GetString("BtnOk_Content", resourceCulture); }
        }

        public static string BtnUpdate_Content
        {
            get { return ResourceManager.GetString("BtnUpdate_Content", resourceCulture); }
        }

        public static string GridHeader_Detail
        {
            get { return ResourceManager.GetString("GridHeader_Detail", resourceCulture); }
        }

        public static string GridHeader_DeviceName
        {
            get { return ResourceManager.GetString("GridHeader_DeviceName", resourceCulture); }
        }

        public static string GridHeader_DeviceSerialNo
        {
            get { return ResourceManager.GetString("GridHeader_DeviceSerialNo", resourceCulture); }
        }

        public static string GridHeader_GroupName
        {
            get { return ResourceManager.GetString("GridHeader_GroupName", resourceCulture); }
        }

        public static string GridHeader_PrinterName
        {
            get { return ResourceManager.GetString("GridHeader_PrinterName", resourceCulture); }
        }

        public static string GridHeader_Status
        {
            get { return ResourceManager.GetString("GridHeader_Status", resourceCulture); }
        }

        public static string GroupFilterItemOwn_Content
        {
            get { return ResourceManager.GetString("GroupFilterItemOwn_Content", resourceCulture); }
        }

        public static string GuideText_SelectCloudPrinter
        {
            get { return ResourceManager.GetString("GuideText_SelectCloudPrinter", resourceCulture); }
        }

        public static string LblGroupFilter_Content
        {
            get { return ResourceManager.GetString("LblGroupFilter_Content", resourceCulture); }
        }

        public static string MessageBoxText_W_NotSelected
        {
            get { return ResourceManager.GetString("MessageBoxText_W_NotSelected", resourceCulture); }
        }

        public static string PrintDestination_Content
        {
            get { return ResourceManager.GetString("PrintDestination_Content", resourceCulture); }
        }

        public static string StatusBar_Completed
        {
            get { return ResourceManager.GetString("StatusBar_Completed", resourceCulture); }
        }

        /// <summary>
        /// The property name and the resource key share this exact spelling. Renaming one without
        /// the other makes the lookup return null.
        /// </summary>
        public static string StatusBar_GetttingPrinter
        {
            get { return ResourceManager.GetString("StatusBar_GetttingPrinter", resourceCulture); }
        }

        /// <summary>
        /// Same spelling rule as the key above.
        /// </summary>
        public static string StatusBar_GetttingPrinterDetail
        {
            get { return ResourceManager.GetString("StatusBar_GetttingPrinterDetail", resourceCulture); }
        }

        public static string StatusBar_Unauthenticated
        {
            get { return ResourceManager.GetString("StatusBar_Unauthenticated", resourceCulture); }
        }

        public static string StatusBar_UnconnectedNetwork
        {
            get { return ResourceManager.GetString("StatusBar_UnconnectedNetwork", resourceCulture); }
        }

        public static string StatusBar_UnconnectedServer
        {
            get { return ResourceManager.GetString("StatusBar_UnconnectedServer", resourceCulture); }
        }

        public static string Window_Title
        {
            get { return ResourceManager.GetString("Window_Title", resourceCulture); }
        }
    }
}
