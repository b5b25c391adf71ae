namespace TELRIVIA.MLV5.MLWatchUILibrary.String
{
    /// <summary>
    /// 共通コントロール（ThemedWindowBase, MLTableView）の表示文字列のリソース。
    /// </summary>
    public class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null makes lookups follow the current UI culture, unless Culture is set.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use without a lock. A race only builds a second manager that
                // replaces the first.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's namespace and file name.
                    // Otherwise every property below throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager(
                        "TELRIVIA.MLV5.MLWatchUILibrary.String.Resource",
                        typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string ApplicationHelpShowFailedMessage
        {
            // Returns null when the key is absent, so callers showing this text get an empty
            // message rather than an exception.
            get { return ResourceManager.GetString("ApplicationHelpShowFailedMessage", resourceCulture); }
        }

        public static string MLTableViewMenuSortAscContent
        {
            get { return ResourceManager.GetString("MLTableViewMenuSortAscContent", resourceCulture); }
        }

        public static string MLTableViewMenuSortDecContent
        {
            get { return ResourceManager.GetString("MLTableViewMenuSortDecContent", resourceCulture); }
        }

        public static string MLTableViewMenuBestFitContent
        {
            get { return ResourceManager.GetString("MLTableViewMenuBestFitContent", resourceCulture); }
        }

        public static string MLTableViewMenuBestFitAllContent
        {
            get { return ResourceManager.GetString("MLTableViewMenuBestFitAllContent", resourceCulture); }
        }

        public static string ApplicationDualStartUpError
        {
            get { return ResourceManager.GetString("ApplicationDualStartUpError", resourceCulture); }
        }
    }
}
