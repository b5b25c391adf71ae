using static TELRIVIA.MLV5.Manager;
using DevExpress.Xpf.Core;
using System.Windows;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 新しいバージョンで作成されたファイルを開く時の確認メッセージ
    ///   OKで開き続け、キャンセルでやめる(ShowDialogの結果 OK / Cancel)。
    /// </summary>
    public partial class MessageBoxForwardCompatible : ThemedWindowBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Message">メッセージ</param>
        public MessageBoxForwardCompatible(string Message)
        {
            this.InitializeComponent();
            this.Title = App.Name;
            this.txtMsg.Text = Message;
        }

        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A splash screen would cover the question; it is closed and this dialog activated.
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                    this.Activate();
                }
            }
            catch (System.Exception ex)
            {
                // A failure while closing the splash screen goes to HandleException, and the
                // dialog stays open.
                this.HandleException(ex, true);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // True tells the caller to go on opening the file.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // False tells the caller to stop opening the file.
            this.DialogResult = false;
            this.Close();
        }
    }
}
