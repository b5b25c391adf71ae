/*
 * Main application window. It binds to a MainViewModel, gives the conversion view its own view
 * model, hosts the log view, and sets the title from string resources and application state. When
 * loaded it closes the DevExpress splash screen, and on resize it refreshes the conversion grid.
 * It refuses to close while the conversion view model reports the application as busy.
 */
namespace TELRIVIA.MLV5.MLConvert.Windows.UI
{
    public partial class Main : DevExpress.Xpf.Core.ThemedWindow
    {

        private MainViewModel m_oViewModel = null;

        public Main()
        {
            // InitializeComponent must run first, because it creates convertview, dxddpnLog and
            // the other named elements used below.
            this.InitializeComponent();
            ViewModel = new MainViewModel();
            DataContext = ViewModel;

            this.convertview.DataContext = ViewModel.ConvertViewModel;
            UpdateTitle();

            // UpdateTitle runs first so the conversion view receives the finished title.
            this.convertview.Title = this.Title;
            this.dxddpnLog.Content = TELRIVIA.MLV5.MLConvert.Manager.Log.LogView;
        }

        public MainViewModel ViewModel {
            get { return m_oViewModel; }
            set { m_oViewModel = value; }
        }

        private void UpdateTitle()
        {
            // The format's {0} gets the edition name and {1} the application name; the evaluation
            // suffix is appended after formatting.
            this.Title = GetString("Title.FileConverter", TELRIVIA.MLV5.MLConvert.Manager.App.OperateEditionName, TELRIVIA.MLV5.MLConvert.Manager.App.Name) + Common.App.ManagerBase.EvaluationTitle;
            this.OfflineMode.Visibility = (TELRIVIA.MLV5.MLConvert.Manager.App.IsStartOffline == true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private string GetString(string sKey)
        {
            string sResult = base.FindResource(sKey) as string;
            return LibString.ConvertEscapeSequence(sResult);
        }

        private string GetString(string sKey, params object[] oArgs)
        {
            string sFormat = GetString(sKey);
            if (string.IsNullOrEmpty(sFormat) == true) {
                return null;
            }
            try {
                return string.Format(sFormat, oArgs);
            }
            catch {
                return null;
            }
        }

        private void ShowExceptionMessage(string sTextKey, System.Exception oException)
        {
            bool bIsError = false;
            string sErrorMessage = string.Empty;

            try {
                // If the text lookup throws, sErrorMessage stays empty and the box still shows the
                // exception message on its own.
                if (string.IsNullOrEmpty(sTextKey)) {
                    sErrorMessage = string.Empty;
                } else {
                    sErrorMessage = GetString(sTextKey);
                }
            } catch {
                bIsError = false;
            }

            if (bIsError == false) {
                // The message is the resource text on its own line followed by the exception's
                // message. If both are missing, an empty message is shown.
                System.Text.StringBuilder oMessage = new System.Text.StringBuilder();
                if (string.IsNullOrEmpty(sErrorMessage) == false) {
                    oMessage.AppendLine(sErrorMessage);
                }

                if (oException != null) {
                    oMessage.Append(oException.Message);
                }

                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(oMessage.ToString());
            }
        }

        private void HandleException(System.Exception oException, bool bShowMessage)
        {
            this.HandleException("", oException, bShowMessage);
        }

        /// <summary>
        /// The exception is always written to the log; a message box appears only when bShowMessage
        /// is true.
        /// </summary>
        private void HandleException(string sTextKey, System.Exception oException, bool bShowMessage)
        {
            TELRIVIA.MLV5.MLConvert.Manager.App.OutputExceptionLog(oException);
            if (bShowMessage) {
                ShowExceptionMessage(sTextKey, oException);
            }
        }

        private void ThemedWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The main window is activated after the splash screen closes so that it takes focus.
            if (DevExpress.Xpf.Core.DXSplashScreen.IsActive) {
                DevExpress.Xpf.Core.DXSplashScreen.Close();
                this.Activate();
            }
            UpdateTitle();
        }

        private void ThemedWindow_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            TELRIVIA.MLV5.MLConvert.Manager.Window.ConvertListRefresh();
        }

        private void ThemedWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled whenever the conversion view model is not idle. The user gets a
            // message only during conversion; other busy states cancel silently.
            if (this.ViewModel.ConvertViewModel.IsApplicationIdle == false) {

                if (this.ViewModel.ConvertViewModel.Status == Common.App.EnumStatus.Convert) {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowInformationLevelMessage(GetString("Message.I_NotClosingForConvert"));
                }
                e.Cancel = true;
            }
        }
    }
}
