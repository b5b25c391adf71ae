/*
 * A modal dialog that collects a name for a new folder. On load it sets its title and queues focus
 * to the name box. On OK it rejects a blank name, an over-long name and a name with characters
 * from Path.GetInvalidFileNameChars, in that order, and closes with DialogResult true only when
 * all three checks pass. Each failed check shows a warning, leaves the dialog open and returns
 * focus to the name box from the finally block. The caller reads NewFolderName after the dialog
 * closes, and gets the text as typed, with no trimming.
 */
using System;
using System.IO;

using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLFileManager.Dialogs
{
    /// <summary>
    /// CreateNewFolder.xaml の相互作用ロジック
    /// </summary>
    public partial class CreateNewFolder : ThemedWindowBase
    {
        #region public プロパティ

        /// <summary>
        /// 新しいフォルダ名
        /// </summary>
        public string NewFolderName
        {
            // Reads the text box directly, so the value is whatever the box holds when read; the
            // OK handler validates this same value.
            get { return txtNewFolderName.Text; }
        }

        #endregion
        #region コンストラクタ

        /// <summary>
        /// CreateNewFolderクラスのインスタンスを初期化します
        /// </summary>
        public CreateNewFolder()
        {
            InitializeComponent();
        }

        #endregion
        #region イベント ハンドラ

        private void MyLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Title = GetString("Title.Content");

                // フォーカスする
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // BeginInvoke runs this later on the UI thread, after the current handler
                    // returns, so the text box is ready to take keyboard focus.
                    txtNewFolderName.Focus();
                }));
            }
            catch (Exception ex)
            {
                // 例外を処理する
                HandleException(ex);
            }
        }

        /// <summary>
        /// OKボタンをクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Set by any failing check so the finally block can put focus back in the text box,
            // even though those checks leave through an early return.
            bool requestFocus = false;
            try
            {
                // A whitespace-only name such as "   " is rejected here, before the length and
                // character checks run.
                if (string.IsNullOrWhiteSpace(NewFolderName))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_EnterFolderName"), System.Windows.MessageBoxButton.OK);
                    requestFocus = true;
                    return;
                }

                // MaxLengthを超えている
                if (CommonIO.IsNameTooLong(NewFolderName))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NameMaxLengthExceeded"), System.Windows.MessageBoxButton.OK);
                    requestFocus = true;
                    return;
                }

                // 禁止文字が含まれている
                if (NewFolderName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                {
                    // Reached when any invalid file name character appears, for example a name
                    // containing '?' or '/'.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_InvalidFolderName"), System.Windows.MessageBoxButton.OK);
                    requestFocus = true;
                    return;
                }

                // No folder is created here; the dialog only hands back the name with DialogResult
                // true.
                DialogResult = true;
                Close();
            }
            finally
            {
                // Runs on every exit path; the flag is still false on success, so a closed dialog
                // gets no focus request.
                if (requestFocus)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        txtNewFolderName.Focus();
                    }));
                }
            }
        }

        /// <summary>
        /// ヘルプボタンをクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A failure while showing help goes to HandleException instead of escaping the click
            // handler.
            try
            {
                // ヘルプを表示する
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                // 例外を処理する
                HandleException(ex);
            }
        }
        #endregion
    }
}
