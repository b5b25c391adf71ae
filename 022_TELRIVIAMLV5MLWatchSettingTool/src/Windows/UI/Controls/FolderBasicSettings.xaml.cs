// Written for the build (missing from the first commit): see BasicSettingsBase.cs.
using System;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    /// <summary>
    /// フォルダ監視の基本設定（監視間隔、エラー時の再試行）
    /// </summary>
    public partial class FolderBasicSettings : BasicSettingsBase
    {
        public FolderBasicSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// フォルダ監視の時、監視の動作設定を検証してメッセージを表示する
        /// </summary>
        public override Boolean ShowInvalidMessage()
        {
            // Nothing is validated or shown when there is no data or the service is not watching
            // folders.
            if (MyData == null || MyData.ServiceSettings.IsFolderWatch == false)
            {
                return false;
            }
            MonitoringSettings oSettings = MyData.MonitoringSettings;
            // The validation result depends on the running edition as well as the settings
            // themselves.
            return ShowInvalidMessage(oSettings.DoValidate(RootControlelr.ApplicationController.OperateEdition), oSettings);
        }

        protected override void InitializeEditors()
        {
            lblInterval.Content = MainWindowString.BasicSettingsIntervalLabel;
            lblIntervalUnit.Content = MainWindowString.BasicSettingsSecondsUnit;
            lblErrorRetryCount.Content = MainWindowString.BasicSettingsErrorRetryCountLabel;
            lblErrorRetryWaitTime.Content = MainWindowString.BasicSettingsErrorRetryWaitTimeLabel;
            lblErrorRetryWaitTimeUnit.Content = MainWindowString.BasicSettingsSecondsUnit;

            // The interval limits come from IntervalSettings. The retry limits come from
            // MonitoringSettings.
            spnInterval.MinValue = IntervalSettings.IntervalMinValue;
            spnInterval.MaxValue = IntervalSettings.IntervalMaxValue;
            // Zero is allowed here, so no retries and no wait time are valid entries.
            spnErrorRetryCount.MinValue = 0;
            spnErrorRetryCount.MaxValue = MonitoringSettings.ErrorRetryCountMaxValue;
            spnErrorRetryWaitTime.MinValue = 0;
            spnErrorRetryWaitTime.MaxValue = MonitoringSettings.ErrorRetryWaitTimeMaxValue;
        }
    }
}
