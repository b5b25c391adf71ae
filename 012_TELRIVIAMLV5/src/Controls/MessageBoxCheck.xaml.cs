using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 確認のみのメッセージボックス（メッセージ、アイコン、任意で詳細のスタックトレース）
    /// </summary>
    public partial class MessageBoxCheck : ThemedWindowBase
    {
        public MessageBoxCheck(string sMessage, MessageBoxImage eImage)
            : this(sMessage, eImage, null)
        {
        }

        public MessageBoxCheck(string sMessage, MessageBoxImage eImage, string sStackTrace)
        {
            this.InitializeComponent();

            this.Title = Manager.App.Name;
            this.txtMsg.Text = sMessage;
            this.iconMsg.Source = GetIconSource(eImage);
            // A null or empty stack trace leaves the box at its initial visibility.
            if (!string.IsNullOrEmpty(sStackTrace))
            {
                this.txtStackTrace.Text = sStackTrace;
                this.txtStackTrace.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// メッセージの種類のシステムアイコン（None は無し）
        /// </summary>
        private static BitmapSource GetIconSource(MessageBoxImage eImage)
        {
            Icon oIcon;
            switch (eImage)
            {
                case MessageBoxImage.Error:
                    oIcon = SystemIcons.Error;
                    break;
                case MessageBoxImage.Warning:
                    oIcon = SystemIcons.Warning;
                    break;
                case MessageBoxImage.Question:
                    oIcon = SystemIcons.Question;
                    break;
                case MessageBoxImage.Information:
                    oIcon = SystemIcons.Information;
                    break;
                // MessageBoxImage.None and any other value give no icon, and the image stays
                // empty.
                default:
                    return null;
            }
            // Turns the system icon handle into a WPF image. Int32Rect.Empty takes the whole icon
            // at its own size.
            return Imaging.CreateBitmapSourceFromHIcon(oIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult needs the window to be shown with ShowDialog. The caller then
            // receives true.
            this.DialogResult = true;
            this.Close();
        }
    }
}
