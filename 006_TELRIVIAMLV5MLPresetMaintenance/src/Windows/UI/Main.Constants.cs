/*
 * Holds the fixed values Main reads: the two clipboard-chain message numbers its window hook
 * switches on, the name of the mutex that serializes access to the settings files, the element
 * names of the ribbon settings XML, and the major and minor numbers stamped into the saved ribbon
 * settings and window layout.
 */
using System.Xml;

using TELRIVIA.MLV5.MLPresetMaintenance.Windows;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Layout.Core;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;

using TELRIVIA.MLV5.Common.Windows.UI.View;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.View;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    public partial class Main
    {
        /// <summary>
        /// 定数値の管理クラスです。
        /// </summary>
        private static class Const
        {
            /// <summary>
            /// Matched in HwndSourceHook: the first reports a clipboard change, the second reports
            /// a viewer leaving the chain.
            /// </summary>
            public const int WM_DRAWCLIPBOARD = 0x308;
            public const int WM_CHANGECBCHAIN = 0x30D;

            /// <summary>
            /// The "Global\" prefix puts the mutex in the machine-wide kernel namespace, so
            /// instances in other sessions share it.
            /// </summary>
            public const string MLPresetMaintenanceMutexName = "Global\\WindowMLPresetMaintenance";

            /// <summary>
            /// アプリケーション デザインファイルの管理情報
            /// </summary>
            public static class ApplicationDesignFile
            {
                /// <summary>
                /// SaveRibbonDesign writes these element names and RestoreRibbonDesign looks them
                /// up, so renaming one makes files saved earlier lose that setting.
                /// </summary>
                public static class XmlElement
                {
                    public const string RibbonControl = "RibbonControl";
                    public static class RibbonControlElement
                    {
                        public const string FileVersion = "FileVersion";
                        public const string ToolbarItemLinks = "ToolbarItemLinks";
                        public const string ToolbarShowMode = "ToolbarShowMode";
                        public const string IsMinimized = "IsMinimized";
                        public const string IsKeyGuidanceVisible = "IsKeyGuidanceVisible";
                        public const string IsStatusBarVisible = "IsStatusBarVisible";
                    }
                }
            }

            /// <summary>
            /// アプリケーションの設定ファイルのバージョン情報
            /// </summary>
            public static class ApplicationSettingsAppVersion
            {
                /// <summary>
                /// Only Major is compared on restore; a file with a different major is ignored,
                /// while a different minor is accepted.
                /// </summary>
                public const int Major = 1;
                public const int Minor = 0;
            }

            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_WarnClosingMainWindow = "MessageBoxText.W_WarnClosingMainWindow";

                }
            }

            /// <summary>
            /// ウィンドウレイアウトのバージョン情報
            /// </summary>
            public static class WindowLayoutAppVersion
            {
                /// <summary>
                /// dxdLayoutManager_LayoutUpgrade applies the same rule to the docking layout.
                /// </summary>
                public const int Major = 1;
                public const int Minor = 0;
            }
        }
    }
}
