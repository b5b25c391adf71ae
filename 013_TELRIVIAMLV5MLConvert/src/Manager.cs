/*
 * Application-wide singleton that owns the sub-managers (app, log, printer, conversion, windows,
 * files), the string resources, and the options read from the command line. The first access to
 * Instance, to any static property, or to Create builds it. The constructor loads String.xaml into
 * a host element, creates each sub-manager, and parses the command line last, so the options are
 * filled before any accessor returns. Static properties read through Instance, so callers can
 * write Manager.Log or Manager.TargetPath without holding a reference, while the message methods
 * are instance members reached through Manager.Instance.
 */
namespace TELRIVIA.MLV5.MLConvert
{
    public sealed class Manager
    {
        /// <summary>
        /// Lock object guarding singleton creation in both Instance and Create.
        /// </summary>
        private static object m_oSyncRoot = new object();
        /// <summary>
        /// Volatile, so a thread that sees a non-null value in the unlocked check in Instance also
        /// sees the fully constructed object.
        /// </summary>
        private static volatile Manager m_oInstance;

        /// <summary>
        /// Bare element used only to host the String.xaml dictionary, so that FindResource can look
        /// keys up in it.
        /// </summary>
        private System.Windows.FrameworkElement m_oResource = null;
        private Localizer m_oLocalizer = null;

        private TELRIVIA.MLV5.MLConvert.App.Manager m_oApp = null;
        private TELRIVIA.MLV5.MLConvert.Log.Manager m_oLog = null;
        private TELRIVIA.MLV5.MLConvert.Printer.Manager m_oPrinter = null;
        private TELRIVIA.MLV5.MLConvert.MLConvert.Manager m_oConvert = null;
        private TELRIVIA.MLV5.MLConvert.Windows.Manager m_oWindow = null;
        private TELRIVIA.MLV5.MLConvert.File.Manager m_oFile = null;

        private bool m_bIsCheckOnly = false;

        /// <summary>
        /// Stays empty unless a non-switch argument was given; IsAuto becomes true once it is
        /// non-empty.
        /// </summary>
        private string m_sTargetPath = string.Empty;
        private string m_sMutexName = string.Empty;
        private string m_sInfoMapName = string.Empty;
        private string m_sSendMapName = string.Empty;
        private string m_sRecvMapName = string.Empty;

        private Manager()
        {
            m_oResource = new System.Windows.FrameworkElement();
            m_oResource.Resources = LibResource.GetDictionary(@"String.xaml");
            m_oLocalizer = new Localizer();
            m_oApp = new TELRIVIA.MLV5.MLConvert.App.Manager();
            m_oLog = new TELRIVIA.MLV5.MLConvert.Log.Manager();
            m_oPrinter = new TELRIVIA.MLV5.MLConvert.Printer.Manager();
            m_oConvert = new MLConvert.Manager();
            m_oWindow = new Windows.Manager();
            m_oFile = new TELRIVIA.MLV5.MLConvert.File.Manager();
            ParseCommandLine();
        }

        public static Manager Instance {
            get {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from building two
                // instances.
                if (m_oInstance == null) {
                    lock (m_oSyncRoot) {
                        if (m_oInstance == null) {
                            m_oInstance = new Manager();
                        }
                    }
                }
                return m_oInstance;
            }
        }

        public static bool IsAuto {
            // True when a target path was passed on the command line. For example, an argument
            // like C:\data\a.ml gives true, while switches alone, such as /c, give false.
            get { return (string.IsNullOrEmpty(TELRIVIA.MLV5.MLConvert.Manager.Instance.m_sTargetPath) == false); }
        }

        public static bool IsCheckOnly {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_bIsCheckOnly; }
        }

        public static string TargetPath {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_sTargetPath; }
        }

        public static string MutexName {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_sMutexName; }
        }

        public static string InfoMapName {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_sInfoMapName; }
        }

        public static string SendMapName {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_sSendMapName; }
        }

        public static string RecvMapName {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_sRecvMapName; }
        }

        public static TELRIVIA.MLV5.MLConvert.App.Manager App {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oApp; }
        }
        public static TELRIVIA.MLV5.MLConvert.Log.Manager Log {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oLog; }
        }

        public static TELRIVIA.MLV5.MLConvert.Printer.Manager Printer {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oPrinter; }
        }
        public static TELRIVIA.MLV5.MLConvert.MLConvert.Manager Convert {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oConvert; }
        }
        public static TELRIVIA.MLV5.MLConvert.Windows.Manager Window {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oWindow; }
        }

        public static TELRIVIA.MLV5.MLConvert.File.Manager File {
            get { return TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oFile; }
        }

        /// <summary>
        /// Performs the same creation as Instance without returning it, so startup can force
        /// construction, and with it the command-line parse, at a chosen point. Later calls do
        /// nothing.
        /// </summary>
        public static void Create()
        {
            lock (m_oSyncRoot) {
                if (m_oInstance == null) {
                    m_oInstance = new Manager();
                }
            }
        }

        public static void CreateUIElement()
        {
            TELRIVIA.MLV5.MLConvert.Manager.Instance.m_oLog.CreateUIElement();
        }

        public static string GetString(string sKey)
        {
            return TELRIVIA.MLV5.MLConvert.Manager.Instance.GetPrivateString(sKey);
        }

        public static object GetResource(object oKey)
        {
            return TELRIVIA.MLV5.MLConvert.Manager.Instance.GetPrivateResource(oKey);
        }

        /// <summary>
        /// Shows the precision warning as a modal dialog centred on the screen and returns after
        /// the user closes it.
        /// </summary>
        public void ShowConvertPrecision()
        {
            string sMessage = GetPrivateString("Message.W_ConvertPrecision");
            Controls.MessageBoxCheck oMessageBox = new Controls.MessageBoxCheck(sMessage, System.Windows.MessageBoxImage.Exclamation);
            oMessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            oMessageBox.ShowDialog();
        }

        public void ShowDualStartUpError()
        {
            Controls.MessageBoxBase.ShowWarnningLevelMessage(Common.App.StringResource.MessageBoxText.DualStartUp);
        }

        public void ShowInitialError(string sError)
        {
            LibUI.ShowInitialError(Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }

        public void ShowOptionNotExistMessage()
        {
            Controls.MessageBoxBase.ShowWarnningLevelMessage(GetPrivateString("Message.W_OptionNotExist"));
        }

        public void ShowOptionNotExistAutoMessage()
        {
            Controls.MessageBoxBase.ShowWarnningLevelMessage(GetPrivateString("Message.W_OptionNotExistAuto"));
        }

        /// <summary>
        /// FindResource throws when the key is found nowhere. A resource that is not a string
        /// becomes null before the escape conversion.
        /// </summary>
        private string GetPrivateString(string sKey)
        {
            string sResult = m_oResource.FindResource(sKey) as string;
            return LibString.ConvertEscapeSequence(sResult);
        }

        /// <summary>
        /// Returns null both when the looked-up format is empty and when string.Format fails, for
        /// example when the format contains {2} but only two arguments are given.
        /// </summary>
        private string GetPrivateString(string sKey, params object[] oArgs)
        {
            string sFormat = GetPrivateString(sKey);
            if (string.IsNullOrEmpty(sFormat) == true) {
                return null;
            }
            try {
                return string.Format(sFormat, oArgs);
            }
            catch {
                return null;
            }
        }

        private object GetPrivateResource(object oKey)
        {
            return m_oResource.FindResource(oKey);
        }

        /// <summary>
        /// Walks the arguments after index 0, which is the executable path. Each argument is tested
        /// in the order /c, /m, /i, /s, /r by a case-insensitive substring match, and the first
        /// match wins. An argument that starts with '/' and matches no switch is ignored. Any other
        /// non-empty argument becomes the target path, and the last such argument wins.
        /// </summary>
        private void ParseCommandLine()
        {
            // Set when a switch took its value from the following argument, so the next pass skips
            // that argument instead of treating it as a target path.
            bool bIsContinuableOption = false;
            string[] oArgs = System.Environment.GetCommandLineArgs();

            if (oArgs.Length > 1) {
                for (int nI = 1; nI <= oArgs.Length - 1; nI++) {
                    string sTemp = string.Empty;

                    if (bIsContinuableOption) {
                        bIsContinuableOption = false;
                        continue;
                    }

                    if (oArgs[nI].ToLower().Contains(Const.CommandLine.IsCheckOnly)) {
                        m_bIsCheckOnly = true;

                    } else if (oArgs[nI].ToLower().Contains(Const.CommandLine.MutexName)) {
                        // The value may follow the switch in the same argument or come as the next
                        // one. "/m:Name" becomes ":Name" after the switch is removed, then "Name"
                        // after leading colons are trimmed. "/m" followed by "Name" leaves an
                        // empty string, so the next argument is taken and flagged for skipping.
                        // Only the exact lower-case and upper-case spellings of the switch are
                        // removed.
                        sTemp = oArgs[nI].Replace(Const.CommandLine.MutexName.ToLower(), "").Replace(Const.CommandLine.MutexName.ToUpper(), "");
                        if (sTemp.Contains(":")) {
                            sTemp = sTemp.TrimStart(':');
                        }
                        // If the switch is the last argument, no value follows and the name stays
                        // empty.
                        if (string.IsNullOrEmpty(sTemp) && oArgs.Length > nI + 1) {
                            bIsContinuableOption = true;
                            sTemp = oArgs[nI + 1];
                        }
                        m_sMutexName = sTemp;


                    } else if (oArgs[nI].ToLower().Contains(Const.CommandLine.InfoMapName)) {
                        // Same value rules as the mutex switch: the value comes inline after an
                        // optional colon, or from the next argument.
                        sTemp = oArgs[nI].Replace(Const.CommandLine.InfoMapName.ToLower(), "").Replace(Const.CommandLine.InfoMapName.ToUpper(), "");
                        if (sTemp.Contains(":")) {
                            sTemp = sTemp.TrimStart(':');
                        }
                        if (string.IsNullOrEmpty(sTemp) && oArgs.Length > nI + 1) {
                            bIsContinuableOption = true;
                            sTemp = oArgs[nI + 1];
                        }
                        m_sInfoMapName = sTemp;

                    } else if (oArgs[nI].ToLower().Contains(Const.CommandLine.SendMapName)) {
                        // Same inline-or-next-argument rule as the mutex switch.
                        sTemp = oArgs[nI].Replace(Const.CommandLine.SendMapName.ToLower(), "").Replace(Const.CommandLine.SendMapName.ToUpper(), "");
                        if (sTemp.Contains(":")) {
                            sTemp = sTemp.TrimStart(':');
                        }
                        if (string.IsNullOrEmpty(sTemp) && oArgs.Length > nI + 1) {
                            bIsContinuableOption = true;
                            sTemp = oArgs[nI + 1];
                        }
                        m_sSendMapName = sTemp;

                    } else if (oArgs[nI].ToLower().Contains(Const.CommandLine.RecvMapName)) {
                        // Same inline-or-next-argument rule as the mutex switch.
                        sTemp = oArgs[nI].Replace(Const.CommandLine.RecvMapName.ToLower(), "").Replace(Const.CommandLine.RecvMapName.ToUpper(), "");
                        if (sTemp.Contains(":")) {
                            sTemp = sTemp.TrimStart(':');
                        }
                        if (string.IsNullOrEmpty(sTemp) && oArgs.Length > nI + 1) {
                            bIsContinuableOption = true;
                            sTemp = oArgs[nI + 1];
                        }
                        m_sRecvMapName = sTemp;

                    } else {
                        if (string.IsNullOrEmpty(oArgs[nI]) == false) {
                            // Arguments that start with '/' but matched no switch, such as /x, are
                            // dropped here rather than taken as a path.
                            if ((oArgs[nI].Length >= 1) && (oArgs[nI][0] != '/')) {
                                m_sTargetPath = oArgs[nI];
                            }
                        }
                    }
                }
            }
        }

        private class Const
        {
            public struct CommandLine
            {
                /// <summary>
                /// Switches are compared against lower-cased arguments, so these values must stay
                /// lower case for the Contains tests to match.
                /// </summary>
                public const string IsCheckOnly = @"/c";
                public const string MutexName = @"/m";
                public const string InfoMapName = @"/i";
                public const string SendMapName = @"/s";
                public const string RecvMapName = @"/r";
            }
        }
    }
}
