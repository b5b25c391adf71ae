// Written for the build (missing from the first commit): the base of FolderBasicSettings and NetworkBasicSettings.
// MainWindow.xaml places both controls and MainWindow.xaml.cs calls Initialize, BindMLWatchSettings and
// ShowInvalidMessage on them; no caller names a setting they edit, so they hold none.
using System;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    /// <summary>
    /// 基本設定（メインウィンドウが初期化・再バインド・入力チェックを呼ぶ）
    /// </summary>
    public abstract class BasicSettingsBase : UserControl
    {
        private RootController m_oRootControlelr;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="RootControlelr">ルートコントローラ</param>
        public void Initialize(RootController RootControlelr)
        {
            m_oRootControlelr = RootControlelr;
            BindMLWatchSettings();
        }

        /// <summary>
        /// MLWatchSettingsをバインドする
        /// </summary>
        public void BindMLWatchSettings()
        {
            this.DataContext = m_oRootControlelr.ApplicationController.MLWatchSettings;
        }

        /// <summary>
        /// 入力エラーがあればメッセージを表示する（入力項目はない）
        /// </summary>
        public Boolean ShowInvalidMessage()
        {
            return false;
        }
    }

    /// <summary>
    /// フォルダ監視の基本設定
    /// </summary>
    public class FolderBasicSettings : BasicSettingsBase
    {
    }

    /// <summary>
    /// ネットワーク監視の基本設定
    /// </summary>
    public class NetworkBasicSettings : BasicSettingsBase
    {
    }
}
