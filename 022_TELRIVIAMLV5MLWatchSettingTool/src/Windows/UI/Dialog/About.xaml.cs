using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    /// <summary>
    /// About.xaml の相互作用ロジック
    /// </summary>
    public partial class About : ThemedWindowBase
    {
        /// <summary>
        /// バージョン取得用のパス
        /// </summary>
        static private class Const
        {
            /// <summary>
            /// MLWatch.exe のパス
            /// </summary>
            static readonly private string m_sMLWatchPath;

            /// <summary>
            /// MLWatchSettingTool.exe のパス
            /// </summary>
            static readonly private string m_sMLWatchSettingToolPath;

            /// <summary>
            /// 静的メンバのコンストラクタ
            /// </summary>
            static Const()
            {
                // These are bare file names; GetVersionString joins them to the directory of the
                // executing assembly.
                m_sMLWatchPath = "MLWatch.exe";
                m_sMLWatchSettingToolPath = "MLWatchSettingTool.exe";
            }

            /// <summary>
            /// MLWatch.exe のパスを取得します。
            /// </summary>
            static public string MLWatchPath
            {
                get
                {
                    return m_sMLWatchPath;
                }
            }

            /// <summary>
            /// MLWatchSettingTool.exe のパスを取得します。
            /// </summary>
            static public string MLWatchSettingToolPath
            {
                get
                {
                    return m_sMLWatchSettingToolPath;
                }
            }
        }

        /// <summary>
        /// インストールエディション
        /// </summary>
        private EnumEdition m_eInstallEdition;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="InstallEdition">インストールされているエディション</param>
        public About(EnumEdition InstallEdition)
        {
            // Must be set before SetUiString runs, because the product label formats this value as
            // the enum's text.
            this.m_eInstallEdition = InstallEdition;

            // SetUiString writes to named controls, so they must exist first.
            this.InitializeComponent();

            this.SetUiString();

            // btnHelp_Click passes this id to pick the help topic.
            this.HelpId = HelpIdDictionary.AboutDialog;
        }

        #region -- Private Methods

        /// <summary>
        /// UI の文字列を設定します。
        /// </summary>
        private void SetUiString()
        {
            // The full namespace is needed because the nested Const class here would otherwise
            // hide the library's Const.
            string sMLWatchDisplayName = TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchDisplayName;
            string sMLWatchSettingToolDisplayName = TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchSettingToolDisplayName;

            this.Title = string.Format(AboutString.Title, sMLWatchSettingToolDisplayName);
            this.ctlContent.GuideText = string.Format(AboutString.GuideText, sMLWatchSettingToolDisplayName);

            // Product comes from the running assembly's attribute, not from either inspected
            // executable.
            AssemblyProductAttribute pat = (AssemblyProductAttribute)System.Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));

            // For example, a product "P" with an edition value named E gives "P E".
            this.lblProduct.Text = string.Format("{0} {1}", pat.Product, this.m_eInstallEdition);

            this.lblMLWatchVerCaption.Text = string.Format(AboutString.ApplicationVersionCaption, sMLWatchDisplayName);
            // Gets null if the file is absent and an empty string if reading it fails.
            this.lblMLWatchVer.Text = GetVersionString(Const.MLWatchPath);

            this.lblMLWatchSTVerCaption.Text = string.Format(AboutString.ApplicationVersionCaption, sMLWatchSettingToolDisplayName);
            this.lblMLWatchSTVer.Text = GetVersionString(Const.MLWatchSettingToolPath);

            Assembly executingAssemblyForCopyright = Assembly.GetExecutingAssembly();
            AssemblyCopyrightAttribute cat = (AssemblyCopyrightAttribute)System.Attribute.GetCustomAttribute(executingAssemblyForCopyright, typeof(AssemblyCopyrightAttribute));
            this.lblCopyright.Text = cat.Copyright;

            this.lblNotes.Text = AboutString.Notes;
            this.btnOK.Content = AboutString.OkButtonContent;
            this.btnDownloadSite.Content = AboutString.BtnDownloadSiteContent;
        }

        /// <summary>
        /// アプリケーションのバージョンとプロセスの種別の文字列を取得します。
        /// </summary>
        /// <param name="FileName">バージョン取得対象ファイル名</param>
        /// <returns>アプリケーションのバージョンとプロセスの種別の文字列</returns>
        public string GetVersionString(string FileName)
        {
            try
            {
                // Converting EscapedCodeBase through Uri.LocalPath turns escaped characters such
                // as %20 back into a normal file path.
                string exePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), FileName);

                if (!File.Exists(exePath))
                {
                    return null;
                }

                // Reads the assembly manifest without loading it; a file that is not a .NET
                // assembly throws, and the catch below handles that.
                AssemblyName an = AssemblyName.GetAssemblyName(exePath);
                if (an == null)
                {
                    return null;
                }

                string sProcessKind;
                // The bitness text describes the process showing this dialog, not the inspected
                // file.
                if (Environment.Is64BitProcess)
                {
                    sProcessKind = AboutString.Application64BitProcess;
                }
                else
                {
                    sProcessKind = AboutString.Application32BitProcess;
                }

                return string.Format(AboutString.ApplicationVersion, an.Version, sProcessKind);
            }
            catch
            {
                // Every exception gives an empty string, unlike the null returned for a missing
                // file.
                return string.Empty;
            }
        }
        #endregion

        #region -- Event Handlers

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ヘルプファイルを表示
                HelpInfo.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // A help failure is shown as a warning rather than thrown, and the "#AppName#"
                // text is passed as it stands.
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }

        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            // Opens the page through the shell's default handler; unlike help, nothing here
            // catches a failure.
            Process.Start("https://www.vendor.example/support/printertool/multi_labelist_v6/download/");
        }
        #endregion
    }
}
