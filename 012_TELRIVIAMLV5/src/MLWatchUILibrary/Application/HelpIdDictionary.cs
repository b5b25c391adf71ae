namespace TELRIVIA.MLV5.MLWatchUILibrary.Application
{
    /// <summary>
    /// 監視設定ツールの画面のヘルプID（HelpInfo.ShowHelp に渡す）
    /// </summary>
    public static class HelpIdDictionary
    {
        /// <summary>ライセンス確認画面</summary>
        public const string CheckAuthorizeLicenseDialog = "MLWatchSettingTool_Dialog_App_CheckAuthorizeLicense";
        /// <summary>メイン画面</summary>
        public const string Main = "MLWatchSettingTool_Window_Main";
        /// <summary>バージョン情報画面</summary>
        public const string AboutDialog = "MLWatchSettingTool_Dialog_About";
        /// <summary>レイアウト判定画面</summary>
        public const string JudgeMLFileSettingsDialog = "MLWatchSettingTool_Dialog_JudgeMLFileSettings";
        /// <summary>レイアウト判定の項目設定画面</summary>
        public const string JudgeMLFileFieldSettingsDialog = "MLWatchSettingTool_Dialog_JudgeMLFileFieldSettings";
        /// <summary>プリンター判定画面</summary>
        public const string JudgeDestinationSettingsDialog = "MLWatchSettingTool_Dialog_JudgeDestinationSettings";
        /// <summary>プリンター判定の項目設定画面</summary>
        public const string JudgeDestinationFieldSettingsDialog = "MLWatchSettingTool_Dialog_JudgeDestinationFieldSettings";
        /// <summary>ネットワーク監視設定画面</summary>
        public const string SetNetworkConfigurationDialog = "MLWatchSettingTool_Dialog_SetNetworkConfiguration";
        /// <summary>印刷設定画面</summary>
        public const string SetPrintConfigurationDialog = "MLWatchSettingTool_Dialog_SetPrintConfiguration";
    }
}
