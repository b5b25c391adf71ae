using System.Windows;

namespace TELRIVIA.MLV5.MLSort.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;

    /// <summary>
    /// ファイルタブのコマンド(新規作成、作成ウィザード、開く、保存、名前を付けて保存、情報、閉じる、オプション、ヘルプ、バージョン、終了)。
    /// 各コマンドはファイル・アプリのマネージャにつなぐ。
    /// </summary>
    public class MainRibbonFileCmd : MainCmdBase
    {
        public MainRibbonFileCmd()
        {
            // Save, save as, info and close can run only while a file is open; the other commands
            // can always run. Every command goes into Commands in the order it is created here.
            FileCreateCommand = Create(o => Manager.File.CreateSort(), CanAlways);
            FileCreateWizardCommand = Create(o => Manager.File.CreateWizard(), CanAlways);
            FileOpenCommand = Create(o => Manager.File.Open(), CanAlways);
            FileOpenSortCommand = Create(o => Manager.File.OpenSort(), CanAlways);
            FileSaveCommand = Create(o => Manager.File.Save(), () => Manager.File.IsOpened);
            FileSaveAsCommand = Create(o => Manager.File.SaveAs(), () => Manager.File.IsOpened);
            FileShowInfoCommand = Create(o => Manager.File.ShowInfo(), () => Manager.File.IsOpened);
            FileCloseCommand = Create(o => Manager.File.Close(), () => Manager.File.IsOpened);
            AppEditOptionCommand = Create(o => Manager.App.EditOption(), CanAlways);
            AppShowHelpCommand = Create(o => Manager.App.ShowHelp(), CanAlways);
            AppShowVersionCommand = Create(o => Manager.App.ShowVersion(), CanAlways);
            AppExitCommand = Create(o => Manager.App.Exit(), CanAlways);
        }

        #region コマンド
        /// <summary>
        /// Each property wraps the dependency property below. Bindings and styles go straight to
        /// the dependency property, so any logic added to these accessors would be bypassed.
        /// </summary>
        public RibbonCommand FileCreateCommand { get { return (RibbonCommand)GetValue(FileCreateCommandProperty); } set { SetValue(FileCreateCommandProperty, value); } }
        public RibbonCommand FileCreateWizardCommand { get { return (RibbonCommand)GetValue(FileCreateWizardCommandProperty); } set { SetValue(FileCreateWizardCommandProperty, value); } }
        public RibbonCommand FileOpenCommand { get { return (RibbonCommand)GetValue(FileOpenCommandProperty); } set { SetValue(FileOpenCommandProperty, value); } }
        public RibbonCommand FileOpenSortCommand { get { return (RibbonCommand)GetValue(FileOpenSortCommandProperty); } set { SetValue(FileOpenSortCommandProperty, value); } }
        public RibbonCommand FileSaveCommand { get { return (RibbonCommand)GetValue(FileSaveCommandProperty); } set { SetValue(FileSaveCommandProperty, value); } }
        public RibbonCommand FileSaveAsCommand { get { return (RibbonCommand)GetValue(FileSaveAsCommandProperty); } set { SetValue(FileSaveAsCommandProperty, value); } }
        public RibbonCommand FileShowInfoCommand { get { return (RibbonCommand)GetValue(FileShowInfoCommandProperty); } set { SetValue(FileShowInfoCommandProperty, value); } }
        public RibbonCommand FileCloseCommand { get { return (RibbonCommand)GetValue(FileCloseCommandProperty); } set { SetValue(FileCloseCommandProperty, value); } }
        public RibbonCommand AppEditOptionCommand { get { return (RibbonCommand)GetValue(AppEditOptionCommandProperty); } set { SetValue(AppEditOptionCommandProperty, value); } }
        public RibbonCommand AppShowHelpCommand { get { return (RibbonCommand)GetValue(AppShowHelpCommandProperty); } set { SetValue(AppShowHelpCommandProperty, value); } }
        public RibbonCommand AppShowVersionCommand { get { return (RibbonCommand)GetValue(AppShowVersionCommandProperty); } set { SetValue(AppShowVersionCommandProperty, value); } }
        public RibbonCommand AppExitCommand { get { return (RibbonCommand)GetValue(AppExitCommandProperty); } set { SetValue(AppExitCommandProperty, value); } }

        /// <summary>
        /// XAML and bindings find these by name, so each name must match its wrapper property.
        /// Registering the same name twice on this owner type throws.
        /// </summary>
        public static readonly DependencyProperty FileCreateCommandProperty = Register("FileCreateCommand");
        public static readonly DependencyProperty FileCreateWizardCommandProperty = Register("FileCreateWizardCommand");
        public static readonly DependencyProperty FileOpenCommandProperty = Register("FileOpenCommand");
        public static readonly DependencyProperty FileOpenSortCommandProperty = Register("FileOpenSortCommand");
        public static readonly DependencyProperty FileSaveCommandProperty = Register("FileSaveCommand");
        public static readonly DependencyProperty FileSaveAsCommandProperty = Register("FileSaveAsCommand");
        public static readonly DependencyProperty FileShowInfoCommandProperty = Register("FileShowInfoCommand");
        public static readonly DependencyProperty FileCloseCommandProperty = Register("FileCloseCommand");
        public static readonly DependencyProperty AppEditOptionCommandProperty = Register("AppEditOptionCommand");
        public static readonly DependencyProperty AppShowHelpCommandProperty = Register("AppShowHelpCommand");
        public static readonly DependencyProperty AppShowVersionCommandProperty = Register("AppShowVersionCommand");
        public static readonly DependencyProperty AppExitCommandProperty = Register("AppExitCommand");
        #endregion

        #region メソッド
        /// <summary>
        /// All of these share the type RibbonCommand and the owner MainRibbonFileCmd. With no
        /// metadata they default to null until the constructor sets them.
        /// </summary>
        private static DependencyProperty Register(string sName)
        {
            return DependencyProperty.Register(sName, typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        }

        private RibbonCommand Create(System.Action<object> oExecute, System.Func<bool> oCanExecute)
        {
            // A command built with new RibbonCommand outside Create would be missing from
            // Commands.
            RibbonCommand oCommand = new RibbonCommand(oExecute, oCanExecute);
            Commands.Add(oCommand);
            return oCommand;
        }
        #endregion
    }
}
