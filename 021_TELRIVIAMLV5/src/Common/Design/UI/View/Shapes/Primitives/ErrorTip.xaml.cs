/*
 * Shows an error tip made of a warning icon, a name and a message. The constructor builds the XAML
 * content under a static lock shared by all instances. It then loads the icon from an embedded
 * resource of the executing assembly, freezes it, and fills the two text fields from its
 * arguments.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives
{
    /// <summary>
    /// Interaction logic for ErrorTip.xaml
    /// </summary>
    public partial class ErrorTip : UserControl
    {
        #region オブジェクト

        /// <summary>
        /// LockObject
        /// </summary>
        private static readonly object m_oLockObject = new object();

        #endregion

        #region コンストラクタ
        static ErrorTip()
        {
            // 何もしない
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sName"></param>
        /// <param name="sMessage"></param>
        public ErrorTip(string sName, string sMessage)
        {
            // The lock is static, so no two ErrorTips run InitializeComponent at the same time.
            lock (m_oLockObject)
            {
                this.InitializeComponent();
            }

            // リソースからイメージを作成する
            BitmapImage oBitmapImage;
            string sAssemblyName = string.Empty;
            sAssemblyName = "TELRIVIA.MLV5.MLWatchLibrary";

            // The resource name is the assembly name followed by the image's folder path and file
            // name, and it must match an embedded resource in this assembly.
            string sImagePath = string.Format("{0}.Common.Images.Warning_24.png", sAssemblyName);
            oBitmapImage = new BitmapImage();
            oBitmapImage.BeginInit();
            oBitmapImage.StreamSource = Assembly.GetExecutingAssembly().GetManifestResourceStream(sImagePath);
            oBitmapImage.EndInit();
            if (oBitmapImage.CanFreeze)
            {
                oBitmapImage.Freeze();
            }
            this.imgIcon.Source = oBitmapImage;

            this.lblName.Text = sName;
            this.lblMessage.Text = sMessage;
        }
        #endregion
    }
}
