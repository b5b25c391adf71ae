/*
 * Shows a warning icon next to a name and a message. A shared static lock serializes
 * InitializeComponent across all instances; after that the icon is loaded from resources and both
 * texts are set.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives
{
    public partial class ErrorTip : UserControl
    {
        /// <summary>
        /// インスタンス取得用の排他オブジェクト
        /// </summary>
        private static object m_oLockObject;

        #region Constructor

        static ErrorTip()
        {
            // instance for exclusion object
            m_oLockObject = new object();
        }

        /// <summary>
        /// ErrorTipのインスタンスを生成します。
        /// </summary>
        public ErrorTip(string sName, string sMessage)
        {
            lock (m_oLockObject)
            {
                this.InitializeComponent();
            }

            BitmapImage oIconImage = LibResource.GetBitmapImage("Warning_24.png");
            // Freezing makes the bitmap read-only, which WPF requires before it can be used from
            // another thread.
            if (oIconImage.CanFreeze) oIconImage.Freeze();
            this.imgIcon.Source = oIconImage;
            this.lblName.Text = sName;
            this.lblMessage.Text = sMessage;
        }
        #endregion
    }
}
