using System;
using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLFileManager.Dialogs
{
    /// <summary>
    /// 管理モード(書き込み)に入るためのパスワード入力。メンテナンス設定のサーバー設定にある管理モードパスワードと同じときだけ OK で閉じる。
    /// </summary>
    public partial class EnableAdminMode : ThemedWindowBase
    {
        public EnableAdminMode()
        {
            InitializeComponent();
            Title = GetString("Window.Title");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Missing maintenance or server settings fall back to an empty string. The comparison
            // below is ordinal and case-sensitive.
            string adminModePassword = Manager.App.MaintenanceSettings?.ServerSettings?.AdminModePassword ?? string.Empty;
            if (pasPassword.Password != adminModePassword)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PasswordIncorrect"));
                // A wrong entry keeps the dialog open, clears the box and refocuses it, so the
                // user retypes from scratch.
                pasPassword.Clear();
                pasPassword.Focus();
                return;
            }
            DialogResult = true;
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is queued through the dispatcher so it runs after Loaded has finished.
            Dispatcher.BeginInvoke((Action)(() => pasPassword.Focus()));
        }
    }
}
