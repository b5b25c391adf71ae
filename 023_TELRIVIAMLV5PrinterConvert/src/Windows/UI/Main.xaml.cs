/*
 * Code-behind of the main window. The constructor builds the MainViewModel, binds the window to it
 * and the embedded convert view to its conversion view model, and places the log manager's LogView
 * in the log panel. When the window is closing, it stays open while the conversion view model
 * reports that it is not idle, with a warning shown first if it is searching or converting.
 * GetString looks up a string resource by key and expands its escape sequences, and an overload
 * also formats the result with arguments.
 */
using System;
using System.Text;

using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.PrinterConvert.Properties;

namespace TELRIVIA.MLV5.PrinterConvert.Windows.UI
{
    public partial class Main
    {
        #region メンバー変数
        /// <summary>
        /// メイン画面ビューモデルのガワ
        /// </summary>
        private MainViewModel m_oViewModel;
        #endregion

        #region プロパティ
        /// <summary>
        /// メイン画面ビューモデル プロパティー
        /// </summary>
        public MainViewModel ViewModel
        {
            get { return this.m_oViewModel; }
            set { this.m_oViewModel = value; }
        }
        #endregion

        #region コンストラクタ・デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Main()
        {
            InitializeComponent();

            OperatingSystem oOS = Environment.OSVersion;
            // Major and Minor must each meet their own threshold; for example, 6.1 passes and 6.0
            // does not.
            if (oOS.Version.Major >= 6 && oOS.Version.Minor >= 1)
            {
                this.IsAeroMode = true;
            }

            this.ViewModel = new MainViewModel();

            // The window binds to MainViewModel, while the convert view is given the nested
            // conversion view model, so its bindings resolve against that object instead.
            this.DataContext = this.ViewModel;
            convertview.DataContext = this.ViewModel.PrinterConvertViewModel;
            // The log view comes from the singleton's log manager through the static Manager.Log;
            // the window does not create it.
            this.dxddpnLog.Content = TELRIVIA.MLV5.PrinterConvert.Manager.Log.LogView;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ウィンドウの終了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any non-idle state cancels the close, but only Search and Convert show a message, so
            // any other busy state blocks the close without a message.
            if (!m_oViewModel.PrinterConvertViewModel.IsApplicationIdle)
            {
                if (m_oViewModel.PrinterConvertViewModel.Status == EnumStatus.Search)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString("Message.I_NotClosingForSearch"), MessageBoxButton.OK, null, "#AppName#");
                }
                else if (m_oViewModel.PrinterConvertViewModel.Status == EnumStatus.Convert)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString("Message.I_NotClosingForConvert"), MessageBoxButton.OK, null, "#AppName#");
                }
                // Setting Cancel keeps the window open; the user has to close it again once the
                // work has finished.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// リソースを取得します。
        /// </summary>
        /// <param name="sKey">リソースキー</param>
        /// <returns>リソース文字列</returns>
        private string GetString(string sKey)
        {
            // FindResource throws if the key is not found; a resource that is not a string becomes
            // null through the as cast before it reaches ConvertEscapeSequence.
            return LibString.ConvertEscapeSequence(this.FindResource(sKey) as string);
        }

        /// <summary>
        /// リソースを取得します。
        /// </summary>
        /// <param name="sKey">リソースキー</param>
        /// <param name="oArgs">書式項目</param>
        /// <returns>リソース文字列</returns>
        private string GetString(string sKey, params object[] oArgs)
        {
            string sFormat = this.GetString(sKey);

            // A missing or empty format gives null and skips formatting.
            if (string.IsNullOrEmpty(sFormat))
            {
                return null;
            }
            else
            {
                // A format error is caught and gives null; for example, "{1}" with a single
                // argument fails here.
                try
                {
                    return string.Format(sFormat, oArgs);
                }
                catch
                {
                    return null;
                }
            }
        }

        #endregion メソッド
    }
}
