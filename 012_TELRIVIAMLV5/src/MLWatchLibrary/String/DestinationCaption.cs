namespace TELRIVIA.MLV5.MLWatchLibrary.String
{
    using System;

    /// <summary>
    /// 送信先の表示名のリソース。DestinationCloudPrinter は振り分け設定で「クラウドプリンターへ送る」を表す送信先名として保存される。
    /// </summary>
    public class DestinationCaption
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal DestinationCaption()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use. There is no lock, so concurrent first calls may each build
                // a manager, and the last assignment is the one kept.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchLibrary.String.DestinationCaption", typeof(DestinationCaption).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>クラウドプリンターを表す送信先名（リソースが無い場合は既定の表記）</summary>
        public static string DestinationCloudPrinter
        {
            get { return GetString("DestinationCloudPrinter", "<Cloud Printer>"); }
        }

        private static string GetString(string sName, string sDefault)
        {
            try
            {
                // GetString returns null when the key is in no culture. The ?? then supplies the
                // default text, so this never returns null.
                return ResourceManager.GetString(sName, resourceCulture) ?? sDefault;
            }
            catch (global::System.Resources.MissingManifestResourceException)
            {
                // An assembly with no such embedded resource throws here instead of returning
                // null. That case is treated the same as a missing key.
                return sDefault;
            }
        }
    }
}
