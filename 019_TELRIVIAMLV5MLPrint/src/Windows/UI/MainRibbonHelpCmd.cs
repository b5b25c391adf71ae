/*
 * Supplies the six commands behind the Help tab of the main ribbon: online help, manual, web
 * manual, PDF manual, support information and download site. The constructor builds each
 * RibbonCommand from an execute delegate and a can-execute delegate, stores it in its dependency
 * property and adds it to the inherited Commands collection. Every command is available only while
 * Manager.App.ApplicationStatus is Default, and the support command also needs
 * SupportInformation.IsEnableSupportIcon to return true. Each execute method checks its own
 * command again before acting, then calls a Manager.App method, opens a URL taken from Manager.App
 * through Process.Start, or shows the support dialog modally.
 */
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using System.Diagnostics;
using System.Windows;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>
    /// メイン画面のリボンのヘルプタブのラベル文言指定クラス
    /// </summary>
    public class MainRibbonHelpCmd
        : MainCmdBase
    {
        #region =============== Constants ==================

        /// <summary>
        /// Nests the resource file path so that it is reached as Const.ResourceKeys.ResourceFile.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public const string ResourceFile = "Windows/UI/MainString.xaml";
            }
        }

        #endregion =============== Constants ==================

        #region =============== Dependency Properties ==================

        /// <summary>
        /// [オンラインヘルプ]ボタンのコマンド
        /// </summary>
        public static readonly DependencyProperty OnlineHelpCommandProperty =
            DependencyProperty.Register("OnlineHelpCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        /// <summary>
        /// [マニュアル]ボタンのコマンド
        /// </summary>
        public static readonly DependencyProperty ManualCommandProperty =
            DependencyProperty.Register("ManualCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        /// <summary>
        /// [マニュアル（Web）]ボタンのコマンド
        /// </summary>
        public static readonly DependencyProperty ManualWebCommandProperty =
            DependencyProperty.Register("ManualWebCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        /// <summary>
        /// [マニュアル（PDF）]ボタンのコマンド
        /// </summary>
        public static readonly DependencyProperty ManualPdfCommandProperty =
            DependencyProperty.Register("ManualPdfCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        /// <summary>
        /// [サポート情報]ボタンのコマンド
        /// </summary>
        public static readonly DependencyProperty SupportCommandProperty =
            DependencyProperty.Register("SupportCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        /// <summary>
        /// [ダウンロードサイト]ボタンのコマンド
        /// </summary>
        public static readonly DependencyProperty DownloadCommandProperty =
            DependencyProperty.Register("DownloadCommand", typeof(RibbonCommand), typeof(MainRibbonHelpCmd));

        #endregion =============== Dependency Properties ==================

        #region =============== Constructor ==================

        /// <summary>
        /// Building the commands here gives each instance its own command objects; the dependency
        /// properties are registered without a default, so they stay null until this runs.
        /// </summary>
        public MainRibbonHelpCmd()
        {
            MainCmdHelpInitialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void MainCmdHelpInitialize()
        {
            // [オンラインヘルプ]ボタンのコマンド
            OnlineHelpCommand = new RibbonCommand(obj => OnlineHelpExecute(obj), () => OnlineHelpCanExecute());
            // Each command is both exposed through its property and added to Commands. The lambdas
            // read the properties only when invoked, so the order in which the six are created
            // does not matter.
            Commands.Add(OnlineHelpCommand);

            // [マニュアル]ボタンのコマンド
            ManualCommand = new RibbonCommand(obj => ManualExecute(obj), () => ManualCanExecute());
            Commands.Add(ManualCommand);

            // [マニュアル（Web）]ボタンのコマンド
            ManualWebCommand = new RibbonCommand(obj => ManualWebExecute(obj), () => ManualWebCanExecute());
            Commands.Add(ManualWebCommand);

            // [マニュアル（PDF）]ボタンのコマンド
            ManualPdfCommand = new RibbonCommand(obj => ManualPdfExecute(obj), () => ManualPdfCanExecute());
            Commands.Add(ManualPdfCommand);

            // [サポート情報]ボタンのコマンド
            SupportCommand = new RibbonCommand(obj => SupportExecute(obj), () => SupportCanExecute());
            Commands.Add(SupportCommand);

            // [ダウンロードサイト]ボタンのコマンド
            DownloadCommand = new RibbonCommand(obj => DownloadExecute(obj), () => DownloadCanExecute());
            Commands.Add(DownloadCommand);
        }

        #endregion =============== Constructor ==================

        #region =============== Properties ==================

        /// <summary>
        /// オンラインヘルプ
        /// </summary>
        public RibbonCommand OnlineHelpCommand
        {
            // The getter casts with as, so it yields null if the property was never set or holds a
            // value of another type. The Execute methods rely on the constructor having set it.
            get { return GetValue(OnlineHelpCommandProperty) as RibbonCommand; }
            // The setter goes through SetValue, so a command assigned later replaces the one built
            // in the constructor, and the Execute guards then consult the replacement.
            set { SetValue(OnlineHelpCommandProperty, value); }
        }

        /// <summary>
        /// マニュアル
        /// </summary>
        public RibbonCommand ManualCommand
        {
            get { return GetValue(ManualCommandProperty) as RibbonCommand; }
            set { SetValue(ManualCommandProperty, value); }
        }

        /// <summary>
        /// マニュアル（Web）
        /// </summary>
        public RibbonCommand ManualWebCommand
        {
            get { return GetValue(ManualWebCommandProperty) as RibbonCommand; }
            set { SetValue(ManualWebCommandProperty, value); }
        }

        /// <summary>
        /// マニュアル（PDF）
        /// </summary>
        public RibbonCommand ManualPdfCommand
        {
            get { return GetValue(ManualPdfCommandProperty) as RibbonCommand; }
            set { SetValue(ManualPdfCommandProperty, value); }
        }

        /// <summary>
        /// サポート情報
        /// </summary>
        public RibbonCommand SupportCommand
        {
            get { return GetValue(SupportCommandProperty) as RibbonCommand; }
            set { SetValue(SupportCommandProperty, value); }
        }

        /// <summary>
        /// ダウンロードサイト
        /// </summary>
        public RibbonCommand DownloadCommand
        {
            get { return GetValue(DownloadCommandProperty) as RibbonCommand; }
            set { SetValue(DownloadCommandProperty, value); }
        }

        #endregion =============== Properties ==================

        #region =============== Private Method ==================

        #region ヘルプ

        /// <summary>
        /// [オンラインヘルプ]ボタン
        /// </summary>
        private bool OnlineHelpCanExecute()
        {
            // 初期画面起動完了後、かつ[オンラインヘルプ]が使用可
            return (Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default);
        }

        /// <summary>
        /// [オンラインヘルプ]ボタン
        /// </summary>
        private void OnlineHelpExecute(object oParameter)
        {
            // Execute asks its own command again whether it may run, so a call that bypasses the
            // enabled state of the button still does nothing unless the status is Default.
            // oParameter is not used.
            if (!OnlineHelpCommand.CanExecute(null))
            {
                return;
            }

            // [オンラインヘルプ]ボタンに関するメイン処理
            Manager.App.ShowHelp();
            return;
        }

        /// <summary>
        /// [マニュアル]ボタン
        /// </summary>
        private bool ManualCanExecute()
        {
            // 初期画面起動完了後、かつ[マニュアル]ボタンが使用可
            return (Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default);
        }

        /// <summary>
        /// [マニュアル]ボタン
        /// </summary>
        private void ManualExecute(object oParameter)
        {
            if (!ManualCommand.CanExecute(null))
            {
                return;
            }

            // [マニュアル]ボタンに関するメイン処理
            try
            {
                // The manual and web manual buttons both open the same WebManualURL. Any exception
                // from Process.Start is caught and dropped, so a failed launch shows no message
                // and leaves the screen as it was.
                Process.Start(Manager.App.WebManualURL);
            }
            catch
            {
                // 処理なし
            }

            return;
        }

        /// <summary>
        /// [マニュアル（Web）]ボタン
        /// </summary>
        private bool ManualWebCanExecute()
        {
            // 初期画面起動完了後、かつ[マニュアル（Web）]ボタンが使用可
            return (Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default);
        }

        /// <summary>
        /// [マニュアル（Web）]ボタン
        /// </summary>
        private void ManualWebExecute(object oParameter)
        {
            if (!ManualWebCommand.CanExecute(null))
            {
                return;
            }

            // [マニュアル（Web）]ボタンに関するメイン処理
            try
            {
                // Same target and same handling as ManualExecute; only the command and its guard
                // differ.
                Process.Start(Manager.App.WebManualURL);
            }
            catch
            {
                // 処理なし
            }

            return;
        }

        /// <summary>
        /// [マニュアル（PDF）]ボタン
        /// </summary>
        private bool ManualPdfCanExecute()
        {
            // 初期画面起動完了後、かつ[マニュアル（PDF）]ボタンが使用可
            return (Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default);
        }

        /// <summary>
        /// [マニュアル（PDF）]ボタン
        /// </summary>
        private void ManualPdfExecute(object oParameter)
        {
            // Unlike the two manual buttons, the PDF manual is not opened by URL here but handed
            // to Manager.App.ShowManualPdf.
            if (!ManualPdfCommand.CanExecute(null))
            {
                return;
            }

            // [マニュアル（PDF）]ボタンに関するメイン処理
            Manager.App.ShowManualPdf();

            return;
        }

        /// <summary>
        /// [サポート情報]ボタン
        /// </summary>
        /// <returns>
        /// [サポート情報]がクリック可能条件を満たす場合:True
        /// [サポート情報]がクリック可能条件を満たさない場合:False
        /// </returns>
        private bool SupportCanExecute()
        {
            // ①アプリケーションが、初期画面起動完了後、かつ
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
            {
                // The status is tested first, so the support-information check is not called while
                // the application is outside Default.
                return false;
            }

            // ②サポート情報が他アプリケーションにて入力済み
            return SupportInformation.IsEnableSupportIcon();
        }

        /// <summary>
        /// [サポート情報]ボタン
        /// </summary>
        /// <param name="oParameter"></param>
        private void SupportExecute(object oParameter)
        {
            // The dialog is shown with ShowDialog, so this method returns only after the user
            // closes it.
            if (!SupportCommand.CanExecute(null))
            {
                return;
            }

            // サポート情報ダイアログ
            new TELRIVIA.MLV5.Common.App.UI.Dialog.SupportInformation().ShowDialog();
        }

        /// <summary>
        /// [ダウンロードサイト]ボタン
        /// </summary>
        private bool DownloadCanExecute()
        {
            // 初期画面起動完了後、かつ[ダウンロードサイト]ボタンが使用可
            return (Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default);
        }

        /// <summary>
        /// [ダウンロードサイト]ボタンのメイン処理
        /// </summary>
        private void DownloadExecute(object oParameter)
        {
            // Same guard pattern as the other buttons: the parameter is ignored, and availability
            // depends only on the application status being Default.
            if (!DownloadCommand.CanExecute(null))
            {
                return;
            }

            // [ダウンロードサイト]ボタンのメイン処理
            try
            {
                // The download site address comes from Manager.App.DownloadSiteURL, and as with
                // the manual, a failed launch is silently ignored.
                Process.Start(Manager.App.DownloadSiteURL);
            }
            catch
            {
                // 処理なし
            }

            return;
        }

        #endregion ヘルプ

        #endregion =============== Private Method ==================
    }
}
