/*
 * Builds the application-menu and file-menu ribbon commands and exposes each one as a dependency
 * property so the ribbon can bind to it. The constructor runs the two initializers. Each
 * initializer pairs an execute method with a can-execute method in a RibbonCommand and adds that
 * command to the Commands collection inherited from MainCmdBase. Every can-execute check reads the
 * shared Manager.App.ApplicationStatus, and save and close also require Manager.File.IsOpened.
 * Each execute method checks its own command's CanExecute again before forwarding to Manager.App,
 * Manager.File or Process.Start. So an invocation that arrives while the command is disabled does
 * nothing.
 */
using System;
using System.IO;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// ファイルメニュー用のコマンドクラス
    /// </summary>
    public class MainRibbonFileCmd : MainCmdBase
    {
        #region "アプリケーション"
        /// <summary>
        /// "アプリケーション"を初期化します。
        /// </summary>
        private void MainCmdAppInitialize()
        {
            // Each command is first stored in its dependency property and then added to Commands,
            // so ribbon bindings and the inherited collection hold the same instance; the Add
            // order sets the order of the application commands within Commands.
            this.AppEditOptionCommand = new RibbonCommand(AppEditOptionExecute, AppEditOptionCanExecute);
            this.Commands.Add(this.AppEditOptionCommand);

            this.AppShowHelpCommand = new RibbonCommand(AppShowHelpExecute, AppShowHelpCanExecute);
            this.Commands.Add(this.AppShowHelpCommand);

            this.AppShowEnvCommand = new RibbonCommand(AppShowEnvExecute, AppShowEnvCanExecute);
            this.Commands.Add(this.AppShowEnvCommand);

            this.AppShowFileSearchCommand = new RibbonCommand(AppShowFileSearchExecute, AppShowFileSearchCanExecute);
            this.Commands.Add(this.AppShowFileSearchCommand);

            this.AppShowVersionCommand = new RibbonCommand(AppShowVersionExecute, AppShowVersionCanExecute);
            this.Commands.Add(this.AppShowVersionCommand);

            this.AppShowDownloadSiteCommand = new RibbonCommand(AppShowDownloadSiteExecute, AppShowDownloadSiteCanExecute);
            this.Commands.Add(this.AppShowDownloadSiteCommand);

            this.AppExitCommand = new RibbonCommand(AppExitExecute, AppExitCanExecute);
            this.Commands.Add(this.AppExitCommand);
        }


        /// <summary>
        /// Registered without metadata, so the property reads null until MainCmdAppInitialize
        /// assigns it in the constructor; a binding evaluated earlier sees no command.
        /// </summary>
        public static readonly DependencyProperty AppEditOptionCommandProperty =
            DependencyProperty.Register("AppEditOptionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// 環境設定の表示コマンドを取得/設定します。
        /// </summary>
        public RibbonCommand AppEditOptionCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppEditOptionCommandProperty);
            }
            set
            {
                this.SetValue(AppEditOptionCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AppShowHelpCommandProperty =
            DependencyProperty.Register("AppShowHelpCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand AppShowHelpCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppShowHelpCommandProperty);
            }
            set
            {
                this.SetValue(AppShowHelpCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AppShowEnvCommandProperty =
            DependencyProperty.Register("AppShowEnvCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand AppShowEnvCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppShowEnvCommandProperty);
            }
            set
            {
                this.SetValue(AppShowEnvCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AppShowFileSearchCommandProperty =
            DependencyProperty.Register("AppShowFileSearchCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand AppShowFileSearchCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppShowFileSearchCommandProperty);
            }
            set
            {
                this.SetValue(AppShowFileSearchCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AppShowVersionCommandProperty =
            DependencyProperty.Register("AppShowVersionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand AppShowVersionCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppShowVersionCommandProperty);
            }
            set
            {
                this.SetValue(AppShowVersionCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AppShowDownloadSiteCommandProperty =
            DependencyProperty.Register("AppShowDownloadSiteCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand AppShowDownloadSiteCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppShowDownloadSiteCommandProperty);
            }
            set
            {
                this.SetValue(AppShowDownloadSiteCommandProperty, value);
            }
        }

        public static readonly DependencyProperty AppExitCommandProperty =
            DependencyProperty.Register("AppExitCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand AppExitCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(AppExitCommandProperty);
            }
            set
            {
                this.SetValue(AppExitCommandProperty, value);
            }
        }

        /// <summary>
        /// Every application-menu command uses this same rule, so all of them become disabled
        /// together whenever ApplicationStatus is anything other than Default.
        /// </summary>
        private bool AppEditOptionCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void AppEditOptionExecute(object oParameter)
        {
            // Repeats the enable check at run time, so a click that arrives after the status has
            // left Default is dropped silently instead of opening the options.
            if (AppEditOptionCommand.CanExecute(null) == false) return;
            Manager.App.EditOption();
        }

        private bool AppShowHelpCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void AppShowHelpExecute(object oParameter)
        {
            // Same guard as the other execute methods: a status other than Default makes this a
            // no-op.
            if (AppShowHelpCommand.CanExecute(null) == false) return;
            Manager.App.ShowHelp();
        }

        private bool AppShowEnvCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void AppShowEnvExecute(object oParameter)
        {
            if (AppShowEnvCommand.CanExecute(null) == false) return;
            Manager.App.ShowEnvironment();
        }

        private bool AppShowFileSearchCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void AppShowFileSearchExecute(object oParameter)
        {
            if (AppShowFileSearchCommand.CanExecute(null) == false) return;
            // Passes six false flags followed by two true ones; ShowFileSearch defines what each
            // position means.
            Manager.App.ShowFileSearch(false, false, false, false, false, false, true, 
                                       true);
        }

        private bool AppShowVersionCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void AppShowVersionExecute(object oParameter)
        {
            if (AppShowVersionCommand.CanExecute(null) == false) return;
            Manager.App.ShowVersion();
        }

        private bool AppShowDownloadSiteCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        /// <summary>
        /// The command parameter is ignored; the target always comes from
        /// Manager.App.DownloadSiteURL.
        /// </summary>
        private void AppShowDownloadSiteExecute(object oParameter)
        {
            if (AppShowDownloadSiteCommand.CanExecute(null) == false) return;
            // The URL string goes straight to Process.Start as the file to launch; nothing here
            // catches an exception from it, so a failure to start propagates to whoever invoked
            // the command.
            System.Diagnostics.Process.Start(Manager.App.DownloadSiteURL);
        }

        private bool AppExitCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void AppExitExecute(object oParameter)
        {
            if (AppExitCommand.CanExecute(null) == false) return;
            // Exit is reached only when the status is Default, so the application cannot be closed
            // from this command while it is in another status.
            Manager.App.Exit();
        }

        #endregion

        #region "ファイル"
        /// <summary>
        /// "ファイル"を初期化します。
        /// </summary>
        private void MainCmdFileInitialize()
        {
            // Same pattern as the application commands: the command is assigned to its property,
            // then added to Commands, and these six follow the seven application commands in the
            // collection.
            this.FileOpenCommand = new RibbonCommand(FileOpenExecute, FileOpenCanExecute);
            this.Commands.Add(this.FileOpenCommand);

            this.FileOpenLayoutCommand = new RibbonCommand(FileOpenLayoutExecute, FileOpenLayoutCanExecute);
            this.Commands.Add(this.FileOpenLayoutCommand);

            this.FileOpenSortCommand = new RibbonCommand(FileOpenSortExecute, FileOpenSortCanExecute);
            this.Commands.Add(this.FileOpenSortCommand);

            this.FileSaveCommand = new RibbonCommand(FileSaveExecute, FileSaveCanExecute);
            this.Commands.Add(this.FileSaveCommand);

            this.FileCloseCommand = new RibbonCommand(FileCloseExecute, FileCloseCanExecute);
            this.Commands.Add(this.FileCloseCommand);

            this.FileOpenRecentCommand = new RibbonCommand(FileOpenRecentExecute, FileOpenRecentCanExecute);
            this.Commands.Add(this.FileOpenRecentCommand);
        }


        /// <summary>
        /// No metadata is given, so the value stays null until MainCmdFileInitialize runs in the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty FileOpenCommandProperty =
            DependencyProperty.Register("FileOpenCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// ファイルを開くコマンドを取得/設定します。
        /// </summary>
        public RibbonCommand FileOpenCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(FileOpenCommandProperty);
            }
            set
            {
                this.SetValue(FileOpenCommandProperty, value);
            }
        }

        public static readonly DependencyProperty FileOpenLayoutCommandProperty =
            DependencyProperty.Register("FileOpenLayoutCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// ファイルを開く（レイアウト指定）コマンドを取得/設定します。
        /// </summary>
        public RibbonCommand FileOpenLayoutCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(FileOpenLayoutCommandProperty);
            }
            set
            {
                this.SetValue(FileOpenLayoutCommandProperty, value);
            }
        }

        public static readonly DependencyProperty FileOpenSortCommandProperty =
            DependencyProperty.Register("FileOpenSortCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// ファイルを開く（ソート指定）コマンドを取得/設定します。
        /// </summary>
        public RibbonCommand FileOpenSortCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(FileOpenSortCommandProperty);
            }
            set
            {
                this.SetValue(FileOpenSortCommandProperty, value);
            }
        }

        public static readonly DependencyProperty FileSaveCommandProperty =
            DependencyProperty.Register("FileSaveCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// ファイルを保存するコマンドを取得/設定します。
        /// </summary>
        public RibbonCommand FileSaveCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(FileSaveCommandProperty);
            }
            set
            {
                this.SetValue(FileSaveCommandProperty, value);
            }
        }

        public static readonly DependencyProperty FileCloseCommandProperty =
            DependencyProperty.Register("FileCloseCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand FileCloseCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(FileCloseCommandProperty);
            }
            set
            {
                this.SetValue(FileCloseCommandProperty, value);
            }
        }

        public static readonly DependencyProperty FileOpenRecentCommandProperty =
            DependencyProperty.Register("FileOpenRecentCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public RibbonCommand FileOpenRecentCommand
        {
            get
            {
                return (RibbonCommand)this.GetValue(FileOpenRecentCommandProperty);
            }
            set
            {
                this.SetValue(FileOpenRecentCommandProperty, value);
            }
        }

        /// <summary>
        /// Opening needs only the Default status; it does not matter whether a file is already
        /// open.
        /// </summary>
        private bool FileOpenCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void FileOpenExecute(object oParameter)
        {
            if (FileOpenCommand.CanExecute(null) == false) return;

            // EnumFileType.Unknown leaves the choice of file kind to Manager.File.Open, unlike the
            // Layout and Sort variants, which fix it.
            Manager.File.Open(EnumFileType.Unknown);
        }

        /// <summary>
        /// Unlike the other can-execute methods, this one accepts the command parameter, but it
        /// ignores it and applies only the status rule.
        /// </summary>
        private bool FileOpenLayoutCanExecute(object oParameter)
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void FileOpenLayoutExecute(object oParameter)
        {
            if (FileOpenLayoutCommand.CanExecute(null) == false) return;

            // A non-string parameter becomes null through the as cast. For example, a parameter of
            // 5 and an empty string both take the no-path branch and call
            // Open(EnumFileType.Layout), while a path string is opened directly as a layout.
            string sFilePath = oParameter as string;

            if (string.IsNullOrEmpty(sFilePath))
            {
                Manager.File.Open(EnumFileType.Layout);
            }
            else
            {
                Manager.File.Open(sFilePath, EnumFileType.Layout);
            }
        }

        private bool FileOpenSortCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        private void FileOpenSortExecute(object oParameter)
        {
            if (FileOpenSortCommand.CanExecute(null) == false) return;

            // Same branching as the layout command, but with EnumFileType.Sort: a null, empty or
            // non-string parameter calls the overload without a path.
            string sFilePath = oParameter as string;

            if (string.IsNullOrEmpty(sFilePath))
            {
                Manager.File.Open(EnumFileType.Sort);
            }
            else
            {
                Manager.File.Open(sFilePath, EnumFileType.Sort);
            }
        }

        /// <summary>
        /// Save and close require both the Default status and an open file; with no file open they
        /// stay disabled even when the application is otherwise idle.
        /// </summary>
        private bool FileSaveCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            return Manager.File.IsOpened;
        }
        private void FileSaveExecute(object oParameter)
        {
            if (FileSaveCommand.CanExecute(null) == false) return;

            Manager.File.Save();
        }

        /// <summary>
        /// Same two-part rule as save, so save and close are always enabled and disabled together.
        /// </summary>
        private bool FileCloseCanExecute()
        {
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            return Manager.File.IsOpened;
        }
        private void FileCloseExecute(object oParameter)
        {
            if (FileCloseCommand.CanExecute(null) == false) return;

            Manager.File.Close();
        }

        private bool FileOpenRecentCanExecute()
        {
            return Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default;
        }
        /// <summary>
        /// Expects the recent-file entry as the parameter and derives the file kind from its
        /// extension, because no type comes with the entry.
        /// </summary>
        private void FileOpenRecentExecute(object oParameter)
        {
            if (FileOpenRecentCommand.CanExecute(null) == false) return;

            // A null parameter makes the command do nothing, with no message.
            if (oParameter == null) return;

            // ToString accepts any object, so a non-string parameter is opened using its string
            // form as the path.
            string fn = oParameter.ToString();
            // The match is case-insensitive through ToLower. For example, "a.MLLAYX" gives
            // ".mllayx", which maps to Layout; ".mldenx" maps to Sort; a file with no extension or
            // any other extension keeps Unknown and is still passed to Open.
            string se = Path.GetExtension(fn);

            EnumFileType fileType = EnumFileType.Unknown;
            if (string.IsNullOrEmpty(se) == false)
            {
                switch (se.ToLower())
                {
                    case ".mllayx":
                        fileType = EnumFileType.Layout;
                        break;

                    case ".mldenx":
                        fileType = EnumFileType.Sort;
                        break;
                }
            }

            Manager.File.Open(fn, fileType);
        }

        #endregion

        #region "初期化処理"
        /// <summary>
        /// MainRibbonFileCmdクラスの新しいインスタンスを初期化します。
        /// </summary>
        public MainRibbonFileCmd()
        {
            // The application commands are added before the file commands, which fixes their
            // relative order in Commands; the property values are null until these calls run.
            this.MainCmdAppInitialize();
            this.MainCmdFileInitialize();
        }
        #endregion
    }
}
