/*
 * Backs the ribbon's application menu with seven bindable RibbonCommand properties. The
 * constructor creates each command from an execute handler and a can-execute predicate, then adds
 * it to the Commands collection inherited from MainCmdBase. Every predicate enables its command
 * only while Manager.App.ApplicationStatus is Default, so the whole menu goes inactive under any
 * other status. Each execute handler re-tests its own command before acting. Most handlers forward
 * to a Manager.App method; the download-site handler passes a URL to Process.Start instead.
 */
using TELRIVIA.MLV5.MLPresetPrint.App;
using System.Diagnostics;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// Uses GetValue and SetValue, which it inherits through MainCmdBase, and the Commands
    /// collection that every initializer fills.
    /// </summary>
    public class MainRibbonFileCmd : MainCmdBase
    {
        // 应用程序 命令
        public static readonly DependencyProperty AppEditOptionCommandProperty = DependencyProperty.Register("AppEditOptionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowHelpCommandProperty = DependencyProperty.Register("AppShowHelpCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowEnvCommandProperty = DependencyProperty.Register("AppShowEnvCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowFileSearchCommandProperty = DependencyProperty.Register("AppShowFileSearchCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowVersionCommandProperty = DependencyProperty.Register("AppShowVersionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowDownloadSiteCommandProperty = DependencyProperty.Register("AppShowDownloadSiteCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppExitCommandProperty = DependencyProperty.Register("AppExitCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));

        /// <summary>
        /// Assigns each property before adding it to Commands. The execute handlers read these
        /// properties back to call CanExecute, so a handler running before its property is set
        /// would dereference null.
        /// </summary>
        private void MainCmdAppInitialize()
        {
            AppEditOptionCommand = new RibbonCommand(AppEditOptionExecute,
                                                     AppEditOptionCanExecute);
            Commands.Add(AppEditOptionCommand);

            AppShowHelpCommand = new RibbonCommand(AppShowHelpExecute,
                                                     AppShowHelpCanExecute);
            Commands.Add(AppShowHelpCommand);

            AppShowEnvCommand = new RibbonCommand(AppShowEnvExecute,
                                                     AppShowEnvCanExecute);
            Commands.Add(AppShowEnvCommand);

            AppShowFileSearchCommand = new RibbonCommand(AppShowFileSearchExecute,
                                                     AppShowFileSearchCanExecute);
            Commands.Add(AppShowFileSearchCommand);

            AppShowVersionCommand = new RibbonCommand(AppShowVersionExecute,
                                                     AppShowVersionCanExecute);
            Commands.Add(AppShowVersionCommand);

            AppShowDownloadSiteCommand = new RibbonCommand(AppShowDownloadSiteExecute,
                                                     AppShowDownloadSiteCanExecute);
            Commands.Add(AppShowDownloadSiteCommand);

            AppExitCommand = new RibbonCommand(AppExitExecute,
                                                     AppExitCanExecute);
            Commands.Add(AppExitCommand);
        }

        #region App

        /// <summary>
        /// Thin wrapper over the dependency property. Going through SetValue means a command
        /// replaced later is seen by anything bound to it. The six properties below follow the same
        /// pattern.
        /// </summary>
        public RibbonCommand AppEditOptionCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppEditOptionCommandProperty);
            }
            set
            {
                SetValue(AppEditOptionCommandProperty,
                         value);
            }
        }

        public RibbonCommand AppShowHelpCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppShowHelpCommandProperty);
            }
            set
            {
                SetValue(AppShowHelpCommandProperty,
                         value);
            }
        }

        public RibbonCommand AppShowEnvCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppShowEnvCommandProperty);
            }
            set
            {
                SetValue(AppShowEnvCommandProperty,
                         value);
            }
        }

        public RibbonCommand AppShowFileSearchCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppShowFileSearchCommandProperty);
            }
            set
            {
                SetValue(AppShowFileSearchCommandProperty,
                         value);
            }
        }

        public RibbonCommand AppShowVersionCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppShowVersionCommandProperty);
            }
            set
            {
                SetValue(AppShowVersionCommandProperty,
                         value);
            }
        }

        public RibbonCommand AppShowDownloadSiteCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppShowDownloadSiteCommandProperty);
            }
            set
            {
                SetValue(AppShowDownloadSiteCommandProperty,
                         value);
            }
        }

        public RibbonCommand AppExitCommand
        {
            get
            {
                return (RibbonCommand)GetValue(AppExitCommandProperty);
            }
            set
            {
                SetValue(AppExitCommandProperty,
                         value);
            }
        }

        /// <summary>
        /// Enabled only in the Default status. All seven predicates in this region apply this same
        /// single test, so letting the menu stay active in another status means changing each of
        /// them.
        /// </summary>
        private bool AppEditOptionCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        /// <summary>
        /// Returns early when its own command reports it cannot execute, so an invocation while the
        /// status is not Default does nothing. oParameter is never read by any handler in this
        /// class.
        /// </summary>
        private void AppEditOptionExecute(object oParameter)
        {
            if (!AppEditOptionCommand.CanExecute(null))
                return;

            Manager.App.EditOption();
        }

        private bool AppShowHelpCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void AppShowHelpExecute(object oParameter)
        {
            if (!AppShowHelpCommand.CanExecute(null))
                return;

            Manager.App.ShowHelp();
        }

        private bool AppShowEnvCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void AppShowEnvExecute(object oParameter)
        {
            if (!AppShowEnvCommand.CanExecute(null))
                return;

            Manager.App.ShowEnvironment();
        }

        private bool AppShowFileSearchCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void AppShowFileSearchExecute(object oParameter)
        {
            if (!AppShowFileSearchCommand.CanExecute(null))
                return;

            // Passes a fixed set of eight flags: the first six false and the last two true. Their
            // meaning is defined by ShowFileSearch.
            Manager.App.ShowFileSearch(false, false, false, false, false, false, true, true);
        }

        private bool AppShowVersionCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void AppShowVersionExecute(object oParameter)
        {
            if (!AppShowVersionCommand.CanExecute(null))
                return;

            Manager.App.ShowVersion();
        }

        private bool AppShowDownloadSiteCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void AppShowDownloadSiteExecute(object oParameter)
        {
            if (!AppShowDownloadSiteCommand.CanExecute(null))
                return;

            // Unlike the other handlers, this one does not go through a Manager.App method. It
            // hands the DownloadSiteURL string directly to Process.Start.
            Process.Start(Manager.App.DownloadSiteURL);
        }

        private bool AppExitCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void AppExitExecute(object oParameter)
        {
            if (!AppExitCommand.CanExecute(null))
                return;

            // Exit shares the Default-status gate, so the application cannot be left through this
            // command while any other status is active.
            Manager.App.Exit();
        }

        #endregion App

        /// <summary>
        /// Builds all seven commands during construction, so the properties hold commands as soon
        /// as the object exists.
        /// </summary>
        public MainRibbonFileCmd()
        {
            MainCmdAppInitialize();
        }
    }
}
