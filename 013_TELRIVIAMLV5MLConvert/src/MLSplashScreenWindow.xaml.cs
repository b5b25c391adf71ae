/*
 * Splash window shown during startup through DevExpress's ISplashScreen contract. It shows the
 * assembly version, can be dragged with the left mouse button, and closes itself when
 * CloseSplashScreen is called.
 */
namespace TELRIVIA.MLV5.MLConvert
{
    public partial class MLSplashScreenWindow : System.Windows.Window, DevExpress.Xpf.Core.ISplashScreen
    {

        private System.Windows.Resources.StreamResourceInfo m_oStreamResourceInfo;

        public MLSplashScreenWindow()
        {
            // Takes the culture of the application's dispatcher thread, so text built here formats
            // the same as on the main UI thread even when this window is created on another
            // thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;
            this.InitializeComponent();
            this.tbVersion.Text = "Ver." + string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        public void Progress(double value)
        {
        }

        public void CloseSplashScreen()
        {

            if (m_oStreamResourceInfo != null) {
                m_oStreamResourceInfo.Stream.Close();
                m_oStreamResourceInfo.Stream.Dispose();
                m_oStreamResourceInfo = null;
            }

            this.Close();
        }

        public void SetProgressState(bool isIndeterminate)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held, so an event without a pressed
            // button is ignored.
            if (e.ButtonState != System.Windows.Input.MouseButtonState.Pressed) {
                return;
            } else {
                this.DragMove();
            }
        }
    }
}
