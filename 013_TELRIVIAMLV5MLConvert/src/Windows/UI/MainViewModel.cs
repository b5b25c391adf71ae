/*
 * View model for the main window's ribbon. It exposes help, environment, version and download-site
 * commands as dependency properties and holds the conversion view's model. CommandInitialize
 * creates each command with CanAlways, so all four stay enabled, and adds each one to the Commands
 * collection inherited from MainCmdBase. The Execute methods hand off to the application manager.
 */
namespace TELRIVIA.MLV5.MLConvert.Windows.UI
{
    public class MainViewModel : MainCmdBase
    {
        /// <summary>
        /// Registered with MainViewModel as owner; GetValue and SetValue below work because
        /// MainCmdBase makes this a DependencyObject. As with any DependencyObject, instances
        /// belong to the thread that created them.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HelpCommandProperty = System.Windows.DependencyProperty.Register("HelpCommand", typeof(RibbonCommand), typeof(MainViewModel));

        public static readonly System.Windows.DependencyProperty EnvCommandProperty = System.Windows.DependencyProperty.Register("EnvCommand", typeof(RibbonCommand), typeof(MainViewModel));

        public static readonly System.Windows.DependencyProperty VersionCommandProperty = System.Windows.DependencyProperty.Register("VersionCommand", typeof(RibbonCommand), typeof(MainViewModel));

        public static readonly System.Windows.DependencyProperty DownloadSiteCommandProperty = System.Windows.DependencyProperty.Register("DownloadSiteCommand", typeof(RibbonCommand), typeof(MainViewModel));

        /// <summary>
        /// Created along with the view model. Main.xaml.cs reads it once to set convertview's
        /// DataContext, so a later replacement through the setter raises PropertyChanged but does
        /// not reach that view.
        /// </summary>
        private TELRIVIA.MLV5.MLConvert.MLConvert.UI.View.ConvertViewModel m_oConvertViewModel = new TELRIVIA.MLV5.MLConvert.MLConvert.UI.View.ConvertViewModel();

        public MainViewModel()
        {
            this.CommandInitialize();
        }

        private void CommandInitialize()
        {
            // Each command is both stored in its property for binding and added to Commands.
            // Leaving out the Add would keep the property set but leave the command out of that
            // collection.
            this.HelpCommand = new RibbonCommand(HelpExecute, CanAlways);
            this.Commands.Add(HelpCommand);
            this.EnvCommand = new RibbonCommand(EnvExecute, CanAlways);
            this.Commands.Add(EnvCommand);
            this.VersionCommand = new RibbonCommand(VersionExecute, CanAlways);
            this.Commands.Add(VersionCommand);
            this.DownloadSiteCommand = new RibbonCommand(DownloadSiteExecute, CanAlways);
            this.Commands.Add(DownloadSiteCommand);
        }

        public RibbonCommand HelpCommand {
            get { return (RibbonCommand)GetValue(HelpCommandProperty); }
            set { SetValue(HelpCommandProperty, value); }
        }

        public RibbonCommand EnvCommand {
            get { return (RibbonCommand)GetValue(EnvCommandProperty); }
            set { SetValue(EnvCommandProperty, value); }
        }

        public RibbonCommand VersionCommand {
            get { return (RibbonCommand)GetValue(VersionCommandProperty); }
            set { SetValue(VersionCommandProperty, value); }
        }

        public RibbonCommand DownloadSiteCommand {
            get { return (RibbonCommand)GetValue(DownloadSiteCommandProperty); }
            set { SetValue(DownloadSiteCommandProperty, value); }
        }

        public TELRIVIA.MLV5.MLConvert.MLConvert.UI.View.ConvertViewModel ConvertViewModel {
            get { return this.m_oConvertViewModel; }
            set {
                this.m_oConvertViewModel = value;
                NotifyPropertyChanged("ConvertViewModel");
            }
        }

        public void HelpExecute(object oParameter)
        {
            TELRIVIA.MLV5.MLConvert.Manager.App.ShowHelp();
        }

        public void EnvExecute(object oParameter)
        {
            TELRIVIA.MLV5.MLConvert.Manager.App.ShowEnvironment();
        }

        public void VersionExecute(object oParameter)
        {
            TELRIVIA.MLV5.MLConvert.Manager.App.ShowVersion();
        }

        public void DownloadSiteExecute(object oParameter)
        {
            try {
                // Opens the download address with the shell's default handler. Any failure to
                // start it, such as a missing or invalid address, is swallowed, so the command
                // then does nothing.
                System.Diagnostics.Process.Start(TELRIVIA.MLV5.MLConvert.Manager.App.DownloadSiteURL);
            }
            catch {
            }
        }
    }
}
