// Written for the build (missing from the first commit): MainWindow.xaml places this control and MainWindow.xaml.cs
// calls Initialize, BindMLWatchSettings and ShowInvalidMessage on it; no caller names a setting it edits, so it holds none.
using System;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    /// <summary>
    /// フォルダ監視の基本設定（メインウィンドウが初期化・再バインド・入力チェックを呼ぶ）
    /// </summary>
    public partial class FolderBasicSettings : UserControl
    {
        private RootController m_oRootControlelr;

        public FolderBasicSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// バインドされている設定
        /// </summary>
        private MLWatchSettings MyData
        {
            get { return this.DataContext as MLWatchSettings; }
            set { this.DataContext = value; }
        }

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
            MyData = m_oRootControlelr.ApplicationController.MLWatchSettings;
        }

        /// <summary>
        /// 入力エラーがあればメッセージを表示する（入力項目はない）
        /// </summary>
        public Boolean ShowInvalidMessage()
        {
            return false;
        }
    }
}
