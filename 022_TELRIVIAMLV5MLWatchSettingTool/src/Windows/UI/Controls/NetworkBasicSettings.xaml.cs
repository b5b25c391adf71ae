// Written for the build (missing from the first commit): see BasicSettingsBase.cs.
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    /// <summary>
    /// ネットワーク監視の基本設定（待ち受けアドレス、印刷要求の数、コマンドファイルのフォルダと保持日数）。
    /// 入力はネットワーク監視の時、保存の前にメインウィンドウが NetworkWatchSettings.DoValidate で検証する。
    /// </summary>
    public partial class NetworkBasicSettings : BasicSettingsBase
    {
        public NetworkBasicSettings()
        {
            InitializeComponent();
        }

        protected override void InitializeEditors()
        {
            lblIPAddress.Content = MainWindowString.BasicSettingsIPAddressLabel;
            lblPrintQueueSize.Content = MainWindowString.BasicSettingsPrintQueueSizeLabel;
            lblCommandFolderPath.Content = MainWindowString.BasicSettingsCommandFolderPathLabel;
            lblCommandFileRetention.Content = MainWindowString.BasicSettingsCommandFileRetentionLabel;
            lblCommandFileRetentionUnit.Content = MainWindowString.BasicSettingsDaysUnit;

            // The path length and spinner limits reuse the NetworkWatchSettings constants, so the
            // editors accept the same range that validation checks.
            txtCommandFolderPath.MaxLength = NetworkWatchSettings.FilePathMaxLength;
            // The print queue needs at least one entry, while a retention of zero days is allowed.
            spnPrintQueueSize.MinValue = 1;
            spnPrintQueueSize.MaxValue = NetworkWatchSettings.PrintQueueSizeMaxValue;
            spnCommandFileRetention.MinValue = 0;
            spnCommandFileRetention.MaxValue = NetworkWatchSettings.RetentionMaxValue;
        }
    }
}
