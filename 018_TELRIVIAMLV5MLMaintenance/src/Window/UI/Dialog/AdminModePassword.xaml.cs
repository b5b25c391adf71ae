/*
 * Shows a modal prompt where a password is typed twice and accepted only when both entries match.
 * The constructor builds the XAML content, then sets the title from a resource key. Loaded queues
 * focus onto the first password field. OK runs Validate: on a mismatch it shows a warning and
 * keeps the window open, otherwise it sets DialogResult to true. The data context is exposed as
 * ServerSettings, and Help forwards this window's HelpId to the application help.
 */
using TELRIVIA.MLV5.Common.App.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using CO = TELRIVIA.MLV5.Controls;
using MM = TELRIVIA.MLV5.MLMaintenance.Manager;
using MC = TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog
{
    /// <summary>
    /// [UI]管理モードパスワード入力ウィンドウを表現するクラスです。
    /// </summary>
    public partial class AdminModePassword : CO.ThemedWindowBase
    {
        #region プロパティ
        /// <summary>
        /// このウィンドウのデータコンテクストを取得または設定します。
        /// </summary>
        public ServerSettings MyData
        {
            // `as` yields null instead of throwing when the data context is not a ServerSettings.
            get { return DataContext as ServerSettings; }
            set { DataContext = value; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// [UI]管理モードパスワード入力ウィンドウクラスのインスタンスを初期化します。
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">
        /// 初期表示に必要なファイルを特定できません。
        /// </exception>
        public AdminModePassword()
        {
            this.InitializeComponent();

            this.Title = GetString(Const.ResourceKey.Window.Title);
        }
        #endregion

        #region 検証関数
        /// <summary>
        /// 入力されたパスワードを検証します。
        /// </summary>
        /// <param name="sWarning">不正な場合のメッセージを格納する変数です。</param>
        /// <returns>true:正常, false:不正</returns>
        private bool Validate(out string sWarning)
        {
            // Plain string inequality, so the check is ordinal and case-sensitive; two empty
            // fields count as equal and pass.
            if (this.pasPassword.Text != this.pasConfirm.Text)
            {
                sWarning = GetString(Const.ResourceKey.MessageBoxText.W_NotEqual);
                return false;
            }
            sWarning = string.Empty;
            return true;

        }
        #endregion


        #region イベント
        /// <summary>
        /// [UI]OKボタンをクリックした時のイベント処理です。
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string sWarning;
            if (!this.Validate(out sWarning))
            {
                CO.MessageBoxBase.ShowWarnningLevelMessage(sWarning);
                return;
            }
            // On a window shown with ShowDialog this closes it and makes ShowDialog return true;
            // nothing is written into MyData here.
            this.DialogResult = true;
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is queued on the dispatcher instead of being set inside the Loaded handler, so
            // it runs only after the handler has returned.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.pasPassword.Focus();
            }));
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MM.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // Any exception from opening help goes to the base window's handler instead of
                // escaping the click event.
                this.HandleException(ex);
            }
        }
        #endregion
    }
}
