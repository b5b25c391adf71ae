namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// 稼働中アプリ確認の処理種类
    /// </summary>
    public enum EnumCheckRunningApplicationType
    {
        /// <summary>アカウント切り替え</summary>
        AccountChange,

        /// <summary>環境設定インポート</summary>
        EnvironmentSettingsImport,
    }
}
