using System.Windows;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;

    /// <summary>
    /// ファイルタブ・アプリケーションメニューの画面操作クラス
    /// </summary>
    public class MainRibbonFileCmd : MainCmdBase
    {
        #region 依存関係プロパティ

        /// <summary>
        /// These properties are registered without metadata, so each defaults to null until the
        /// constructor assigns a command. Bindings made earlier see null.
        /// </summary>
        public static readonly DependencyProperty FileOpenCommandProperty = DependencyProperty.Register("FileOpenCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenLayoutCommandProperty = DependencyProperty.Register("FileOpenLayoutCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenSortCommandProperty = DependencyProperty.Register("FileOpenSortCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenRecentCommandProperty = DependencyProperty.Register("FileOpenRecentCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileShowInfoCommandProperty = DependencyProperty.Register("FileShowInfoCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCloseCommandProperty = DependencyProperty.Register("FileCloseCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppEditOptionCommandProperty = DependencyProperty.Register("AppEditOptionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowHelpCommandProperty = DependencyProperty.Register("AppShowHelpCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowVersionCommandProperty = DependencyProperty.Register("AppShowVersionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppExitCommandProperty = DependencyProperty.Register("AppExitCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainRibbonFileCmd()
        {
            // Every command is created and then added to Commands. When adding a command, keep
            // both steps together.
            this.FileOpenCommand = new RibbonCommand(this.FileOpenExecute, this.IsFree);
            this.Commands.Add(this.FileOpenCommand);
            this.FileOpenLayoutCommand = new RibbonCommand(this.FileOpenLayoutExecute, this.IsFree);
            this.Commands.Add(this.FileOpenLayoutCommand);
            this.FileOpenSortCommand = new RibbonCommand(this.FileOpenSortExecute, this.IsFree);
            this.Commands.Add(this.FileOpenSortCommand);
            // Opening a recent file needs its own check: the free state and at least one recent
            // file.
            this.FileOpenRecentCommand = new RibbonCommand(this.FileOpenRecentExecute, this.FileOpenRecentCanExecute);
            this.Commands.Add(this.FileOpenRecentCommand);
            // Info and Close need an open file in addition to the free state.
            this.FileShowInfoCommand = new RibbonCommand(this.FileShowInfoExecute, this.IsFileOpenedAndFree);
            this.Commands.Add(this.FileShowInfoCommand);
            this.FileCloseCommand = new RibbonCommand(this.FileCloseExecute, this.IsFileOpenedAndFree);
            this.Commands.Add(this.FileCloseCommand);

            this.AppEditOptionCommand = new RibbonCommand(this.AppEditOptionExecute, this.IsFree);
            this.Commands.Add(this.AppEditOptionCommand);
            this.AppShowHelpCommand = new RibbonCommand(this.AppShowHelpExecute, this.IsFree);
            this.Commands.Add(this.AppShowHelpCommand);
            this.AppShowVersionCommand = new RibbonCommand(this.AppShowVersionExecute, this.IsFree);
            this.Commands.Add(this.AppShowVersionCommand);
            this.AppExitCommand = new RibbonCommand(this.AppExitExecute, this.IsFree);
            this.Commands.Add(this.AppExitCommand);
        }

        #endregion

        #region プロパティ

        /// <summary>開く（レイアウト・並び順）</summary>
        public RibbonCommand FileOpenCommand
        {
            get { return this.GetValue(FileOpenCommandProperty) as RibbonCommand; }
            set { this.SetValue(FileOpenCommandProperty, value); }
        }

        /// <summary>レイアウトを開く</summary>
        public RibbonCommand FileOpenLayoutCommand
        {
            get { return this.GetValue(FileOpenLayoutCommandProperty) as RibbonCommand; }
            set { this.SetValue(FileOpenLayoutCommandProperty, value); }
        }

        /// <summary>並び順ファイルを開く</summary>
        public RibbonCommand FileOpenSortCommand
        {
            get { return this.GetValue(FileOpenSortCommandProperty) as RibbonCommand; }
            set { this.SetValue(FileOpenSortCommandProperty, value); }
        }

        /// <summary>最近使ったファイルを開く（引数：ファイルパス）</summary>
        public RibbonCommand FileOpenRecentCommand
        {
            get { return this.GetValue(FileOpenRecentCommandProperty) as RibbonCommand; }
            set { this.SetValue(FileOpenRecentCommandProperty, value); }
        }

        /// <summary>ファイル情報</summary>
        public RibbonCommand FileShowInfoCommand
        {
            get { return this.GetValue(FileShowInfoCommandProperty) as RibbonCommand; }
            set { this.SetValue(FileShowInfoCommandProperty, value); }
        }

        /// <summary>閉じる</summary>
        public RibbonCommand FileCloseCommand
        {
            get { return this.GetValue(FileCloseCommandProperty) as RibbonCommand; }
            set { this.SetValue(FileCloseCommandProperty, value); }
        }

        /// <summary>オプション</summary>
        public RibbonCommand AppEditOptionCommand
        {
            get { return this.GetValue(AppEditOptionCommandProperty) as RibbonCommand; }
            set { this.SetValue(AppEditOptionCommandProperty, value); }
        }

        /// <summary>ヘルプ</summary>
        public RibbonCommand AppShowHelpCommand
        {
            get { return this.GetValue(AppShowHelpCommandProperty) as RibbonCommand; }
            set { this.SetValue(AppShowHelpCommandProperty, value); }
        }

        /// <summary>バージョン情報</summary>
        public RibbonCommand AppShowVersionCommand
        {
            get { return this.GetValue(AppShowVersionCommandProperty) as RibbonCommand; }
            set { this.SetValue(AppShowVersionCommandProperty, value); }
        }

        /// <summary>終了</summary>
        public RibbonCommand AppExitCommand
        {
            get { return this.GetValue(AppExitCommandProperty) as RibbonCommand; }
            set { this.SetValue(AppExitCommandProperty, value); }
        }

        #endregion

        #region 使用可チェック

        /// <summary>
        /// 状態が[待機中]であれば使用できる
        /// </summary>
        private bool IsFree()
        {
            // With no App yet, report busy so that every command is disabled.
            if (Manager.App == null) return false;
            return (Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default);
        }

        /// <summary>
        /// ファイルを開いていて、状態が[待機中]であれば使用できる
        /// </summary>
        private bool IsFileOpenedAndFree()
        {
            // IsFree runs first because it checks App for null, so App is non-null on the next
            // line.
            if (!this.IsFree()) return false;
            return (Manager.App.OperationMode != App.EnumOperationMode.Closed);
        }

        /// <summary>
        /// 最近使ったファイルがあれば使用できる
        /// </summary>
        private bool FileOpenRecentCanExecute()
        {
            if (!this.IsFree()) return false;
            // The recent list is fetched on every check, and an empty list disables the command.
            return (Manager.File.GetRecentFiles().Count > 0);
        }

        #endregion

        #region 実行処理

        private void FileOpenExecute(object oParameter)
        {
            // Execute checks CanExecute again, so a call that arrives after the state changed does
            // nothing. The checks ignore the parameter, so null is passed.
            if (!this.FileOpenCommand.CanExecute(null)) return;
            Manager.File.Open();
        }

        private void FileOpenLayoutExecute(object oParameter)
        {
            if (!this.FileOpenLayoutCommand.CanExecute(null)) return;
            Manager.File.OpenLayout();
        }

        private void FileOpenSortExecute(object oParameter)
        {
            if (!this.FileOpenSortCommand.CanExecute(null)) return;
            Manager.File.OpenSort();
        }

        private void FileOpenRecentExecute(object oParameter)
        {
            if (!this.FileOpenRecentCommand.CanExecute(null)) return;
            // The parameter is the file path from the recent list. A non-string, null or empty
            // value is ignored without a message.
            string sFilePath = oParameter as string;
            if (string.IsNullOrEmpty(sFilePath)) return;
            // A recent entry carries only a path, so the type is passed as Unknown.
            Manager.File.Open(sFilePath, EnumFileType.Unknown);
        }

        private void FileShowInfoExecute(object oParameter)
        {
            if (!this.FileShowInfoCommand.CanExecute(null)) return;
            Manager.File.ShowInfo();
        }

        private void FileCloseExecute(object oParameter)
        {
            if (!this.FileCloseCommand.CanExecute(null)) return;
            Manager.File.Close();
        }

        private void AppEditOptionExecute(object oParameter)
        {
            if (!this.AppEditOptionCommand.CanExecute(null)) return;
            Manager.App.EditOption();
        }

        private void AppShowHelpExecute(object oParameter)
        {
            if (!this.AppShowHelpCommand.CanExecute(null)) return;
            Manager.App.ShowHelp();
        }

        private void AppShowVersionExecute(object oParameter)
        {
            if (!this.AppShowVersionCommand.CanExecute(null)) return;
            Manager.App.ShowVersion();
        }

        private void AppExitExecute(object oParameter)
        {
            if (!this.AppExitCommand.CanExecute(null)) return;
            Manager.App.Exit();
        }

        #endregion
    }
}
