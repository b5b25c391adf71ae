// Written for the build (missing from the first commit): the base of FolderBasicSettings and NetworkBasicSettings.
// MainWindow.xaml places both controls and MainWindow.xaml.cs calls Initialize, BindMLWatchSettings and
// ShowInvalidMessage on them; their views (FolderBasicSettings.xaml, NetworkBasicSettings.xaml) edit the settings
// the watch service reads that no other panel edits.
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    /// <summary>
    /// 基本設定（メインウィンドウが初期化・再バインド・入力チェックを呼ぶ）
    /// </summary>
    public class BasicSettingsBase : UserControl
    {
        private RootController m_oRootControlelr;

        /// <summary>
        /// ルートコントローラ
        /// </summary>
        protected RootController RootControlelr
        {
            get { return m_oRootControlelr; }
        }

        /// <summary>
        /// バインドされている設定
        /// </summary>
        protected MLWatchSettings MyData
        {
            get { return this.DataContext as MLWatchSettings; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="RootControlelr">ルートコントローラ</param>
        public void Initialize(RootController RootControlelr)
        {
            m_oRootControlelr = RootControlelr;
            InitializeEditors();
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
        /// 入力エラーがあればメッセージを表示する
        /// </summary>
        public virtual Boolean ShowInvalidMessage()
        {
            return false;
        }

        /// <summary>
        /// 表示文字列と入力範囲を設定する
        /// </summary>
        protected virtual void InitializeEditors()
        {
        }

        /// <summary>
        /// 検証に失敗した設定のメッセージを表示する
        /// </summary>
        /// <returns>メッセージを表示したか</returns>
        protected static Boolean ShowInvalidMessage(Boolean IsValid, MLWatchDataBase Settings)
        {
            if (IsValid)
            {
                return false;
            }
            MessageBoxBase.ShowWarnningLevelMessage(InvalidMessageFormat.Conbine(Settings.GetInvalidMessage()), MessageBoxButton.OK);
            return true;
        }

        /// <summary>
        /// 設定変更時
        /// </summary>
        protected void Setting_Updated(object sender, EventArgs e)
        {
            if (m_oRootControlelr == null || m_oRootControlelr.ApplicationController == null
                || m_oRootControlelr.ApplicationController.MLWatchSettings == null)
            {
                return;
            }
            m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;
        }
    }
}
