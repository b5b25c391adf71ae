namespace TELRIVIA.MLV5.MLWatchUILibrary.Application
{
    /// <summary>
    /// 監視設定ツールの画面のヘルプID（HelpInfo.ShowHelp に渡す）
    /// </summary>
    public static class HelpIdDictionary
    {
        /// <summary>ライセンス確認画面</summary>
        public const string CheckAuthorizeLicenseDialog = "MLWatchSettingTool_Dialog_App_CheckAuthorizeLicense";
    }
}
