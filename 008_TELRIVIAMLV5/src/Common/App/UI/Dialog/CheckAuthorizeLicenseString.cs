namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// ライセンス確認画面の表示文字列（CheckAuthorizeLicenseString.resx から読む）
    /// </summary>
    public class CheckAuthorizeLicenseString
    {
        /// <summary>
        /// Created on first use of ResourceManager and kept for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// All members are static. The internal constructor keeps code outside the assembly from
        /// creating instances.
        /// </summary>
        internal CheckAuthorizeLicenseString()
        {
        }

        /// <summary>
        /// Every string property goes through here, so the first string read builds the manager.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the namespace plus the .resx name as embedded in
                    // the assembly. Renaming either without the other makes lookups fail with
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager(
                        "TELRIVIA.MLV5.Common.App.UI.Dialog.CheckAuthorizeLicenseString", typeof(CheckAuthorizeLicenseString).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// When null, lookups use the current UI culture of the calling thread. Setting it changes
        /// the language of every property below.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string Title
        {
            // Each property looks up the key of its own name. GetString returns null when the key
            // is absent in the chosen culture and its fallbacks.
            get { return ResourceManager.GetString("Title", Culture); }
        }

        public static string BtnOther
        {
            get { return ResourceManager.GetString("BtnOther", Culture); }
        }

        public static string BtnReturn
        {
            get { return ResourceManager.GetString("BtnReturn", Culture); }
        }

        public static string BtnFinish
        {
            get { return ResourceManager.GetString("BtnFinish", Culture); }
        }

        public static string BtnRetry
        {
            get { return ResourceManager.GetString("BtnRetry", Culture); }
        }

        public static string BtnClose
        {
            get { return ResourceManager.GetString("BtnClose", Culture); }
        }

        public static string BtnNext
        {
            get { return ResourceManager.GetString("BtnNext", Culture); }
        }

        public static string BtnOffline
        {
            get { return ResourceManager.GetString("BtnOffline", Culture); }
        }

        public static string BtnDetail
        {
            get { return ResourceManager.GetString("BtnDetail", Culture); }
        }

        public static string RdoHASP
        {
            get { return ResourceManager.GetString("RdoHASP", Culture); }
        }

        public static string RdoTrial
        {
            get { return ResourceManager.GetString("RdoTrial", Culture); }
        }

        public static string LblOfflineExpirationDate
        {
            get { return ResourceManager.GetString("LblOfflineExpirationDate", Culture); }
        }

        public static string LblEnableOffline
        {
            get { return ResourceManager.GetString("LblEnableOffline", Culture); }
        }

        public static string LblExpirationDate
        {
            get { return ResourceManager.GetString("LblExpirationDate", Culture); }
        }

        public static string LblLastTime
        {
            get { return ResourceManager.GetString("LblLastTime", Culture); }
        }

        public static string Guide01
        {
            get { return ResourceManager.GetString("Guide01", Culture); }
        }

        public static string Guide02
        {
            get { return ResourceManager.GetString("Guide02", Culture); }
        }

        public static string Guide03
        {
            get { return ResourceManager.GetString("Guide03", Culture); }
        }

        public static string GuideHasp01
        {
            get { return ResourceManager.GetString("GuideHasp01", Culture); }
        }

        public static string GuideOnline01
        {
            get { return ResourceManager.GetString("GuideOnline01", Culture); }
        }

        public static string FailedAuthentication
        {
            get { return ResourceManager.GetString("FailedAuthentication", Culture); }
        }

        public static string LicenseTypeEvaluation
        {
            get { return ResourceManager.GetString("LicenseTypeEvaluation", Culture); }
        }

        public static string LicenseTypeSoftwareKey
        {
            get { return ResourceManager.GetString("LicenseTypeSoftwareKey", Culture); }
        }

        public static string GuideSoftwareKeyInitialized
        {
            get { return ResourceManager.GetString("GuideSoftwareKeyInitialized", Culture); }
        }

        public static string GuideSoftwareKeyInitializedError
        {
            get { return ResourceManager.GetString("GuideSoftwareKeyInitializedError", Culture); }
        }

        public static string GuideSoftwareKeyPublished
        {
            get { return ResourceManager.GetString("GuideSoftwareKeyPublished", Culture); }
        }

        public static string GuideSoftwareKeyExpired
        {
            get { return ResourceManager.GetString("GuideSoftwareKeyExpired", Culture); }
        }
    }
}
