/*
 * Lists the running applications passed in by the caller and keeps that list current by polling
 * TELRIVIA.MLV5.Manager.App.CheckRunningMLApplication every five seconds from a DispatcherTimer.
 * When a poll returns an empty list, the window stops the timer and closes with DialogResult true.
 * The constructor and the timer handler both rebuild the shared StringBuilder and the same label
 * from it. One button launches the settings tool with the admin password as an escaped
 * command-line argument, and Cancel closes with DialogResult false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>ML 실행 확인 컨트롤</summary>
    public partial class CheckRunningApplication : ThemedWindowBase
    {
        #region 필드
        /// <summary>타이머</summary>
        DispatcherTimer m_oTimer = null;
        /// <summary>실행중인 어플리케이션 정보</summary>
        StringBuilder m_sbApplication = new StringBuilder();
        #endregion

        #region 생성자
        /// <summary>생성자</summary>
        /// <param name="lstRunningApp">Running Application List</param>
        /// <param name="bRunningMLWatch">ML.Watch 실행 여부</param>
        public CheckRunningApplication(List<string> lstRunningApp, bool bRunningMLWatch, EnumCheckRunningApplicationType eCheckRunningApplicationType)
        {
            // InitializeComponent must run first, because it assigns the lblGuide,
            // lblRunningApplication and button fields used below.
            this.InitializeComponent();

            //윈도우 타이틀 바 설정
            this.Title = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), TELRIVIA.MLV5.Manager.App.ApplicationType);

            //실행중인 어플리케이션 정보
            this.m_sbApplication.Clear();
            // Each entry is followed by a line break, so the label shows one application per line.
            foreach (string sApp in lstRunningApp)
            {
                this.m_sbApplication.Append(sApp);
                this.m_sbApplication.AppendLine();
            }

            //Guide 문자열 설치
            string sGuide = this.GetString("Guide.Label");
            // The guide resource is a format string whose placeholder takes the reason text; for
            // any other type value neither branch runs and the template is shown unformatted.
            if (eCheckRunningApplicationType == EnumCheckRunningApplicationType.AccountChange)
            {
                sGuide = string.Format(sGuide, this.GetString("Guide.CheckRunningApplication.AccountChange.Label"));
            }
            else if (eCheckRunningApplicationType == EnumCheckRunningApplicationType.EnvironmentSettingsImport)
            {
                sGuide = string.Format(sGuide, this.GetString("Guide.CheckRunningApplication.EnvironmentSettingsImport.Label"));
            }

            this.lblGuide.Content = sGuide;
            this.lblRunningApplication.Content = this.m_sbApplication.ToString();

            //ML.Watch 실행 확인에 따라 버튼 가시 화
            btnLaunchMLWatchSettingTool.Visibility = bRunningMLWatch ? Visibility.Visible : Visibility.Collapsed;
            // Cancel is shown only for EnvironmentSettingsImport, so in the other cases the
            // DialogResult false route through btnCancel_Click is not offered.
            btnCancel.Visibility = eCheckRunningApplicationType == EnumCheckRunningApplicationType.EnvironmentSettingsImport
                ? Visibility.Visible : Visibility.Collapsed;

            //도움말 ID 설정
            switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
            {
                // For application types other than these two, HelpId is not set here and keeps
                // whatever value it already had.
                case EnumApplicationType.MLMaintenance:
                    {
                        this.HelpId = "MLMaintenance_Dialog_App_CheckRunningApplication";
                        break;
                    }
                case EnumApplicationType.LicenseAuthentication:
                    {
                        this.HelpId = "MLLicenseAuthentication_Dialog_App_CheckRunningApplication";
                        break;
                    }
            }
            //타이머 세팅
            this.m_oTimer = new DispatcherTimer();
            // TimeSpan(0, 0, 5) is hours, minutes and seconds, so the list is re-checked every
            // five seconds; the first check runs only after one full interval.
            this.m_oTimer.Interval = new TimeSpan(0, 0, 5);
            this.m_oTimer.Tick += new EventHandler(this.TimerCheckRunningApplication);
            this.m_oTimer.Start();
        }
        #endregion

        #region 메서드
        /// <summary>타이머 이벤트</summary>
        /// <param name="sender">이벤트를 발생시킨 개체이벤트 데이터</param>
        private void TimerCheckRunningApplication(object sender, EventArgs e)
        {
            bool bRunningMLWatch = false;
            // The out parameter comes from the same call as the list, so the button visibility
            // matches the same snapshot.
            List<string> lstRunningApplication = TELRIVIA.MLV5.Manager.App.CheckRunningMLApplication(out bRunningMLWatch);
            // Clearing first stops entries from earlier ticks from piling up in the label.
            this.m_sbApplication.Clear();

            if (lstRunningApplication.Count > 0)
            {
                foreach (string sApp in lstRunningApplication)
                {
                    this.m_sbApplication.Append(sApp);
                    this.m_sbApplication.AppendLine();
                }
                // Only the application label and the settings-tool button are refreshed; the guide
                // text and Cancel visibility keep their constructor values.
                this.lblRunningApplication.Content = this.m_sbApplication.ToString();
                //ML.Watch 실행중 확인에 따라 버튼 가시화
                btnLaunchMLWatchSettingTool.Visibility = bRunningMLWatch ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                this.m_sbApplication.Clear();

                //타이머 실행 종료.
                this.m_oTimer.Stop();
                // DialogResult true tells the caller that none of the listed applications is still
                // running.
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>윈도우 닫히기 이벤트</summary>
        /// <param name="sender">이벤트를 발생시킨 개체이벤트 데이터</param>
        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // The null check keeps the handler from failing if it runs while m_oTimer is unset.
            if (this.m_oTimer != null)
            {
                this.m_oTimer.Stop();
            }
        }

        /// <summary>ML.Watch 설정 툴 실행</summary>
        /// <param name="sender">이벤트를 발생시킨 개체이벤트 데이터</param>
        private void btnLaunchMLWatchSettingTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sSplachSkipArgument = CheckRunningApplication.Const.SplachSkipArgument;
                // The escaped password goes inside the quotes of PasswordArgumentFormat, so a
                // password abc gives the argument string /ss /pw:"abc".
                string sPasswordArgument = string.Format(CheckRunningApplication.Const.PasswordArgumentFormat, CheckRunningApplication.EscapeArgument(TELRIVIA.MLV5.Manager.App.MaintenanceSettings.AdminPassword));
                StringBuilder sbArgument = new StringBuilder();
                sbArgument.Append(sSplachSkipArgument);
                sbArgument.Append(" ");
                sbArgument.Append(sPasswordArgument);

                using (Process oProcess = new Process())
                {
                    oProcess.StartInfo.FileName = CheckRunningApplication.Const.MLWatchSettingToolFilePath;
                    oProcess.StartInfo.Arguments = sbArgument.ToString();
                    oProcess.Start();
                    // WaitForExit blocks the UI thread until the tool exits, so the window stops
                    // responding and no timer tick runs until then; the using block then disposes
                    // the Process.
                    oProcess.WaitForExit();
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException, false);
                // A failure, such as no tool at the resolved path, is shown as a warning with the
                // exception message, and the dialog stays open.
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.LaunchMLWathSettingToolFailded", oException.Message), MessageBoxButton.OK);
            }
        }

        /// <summary>명령줄 인수 이스케이프</summary>
        /// <param name="sValue">인수 값</param>
        private static string EscapeArgument(string sValue)
        {
            // Null or empty input is returned unchanged; string.Format renders a null argument as
            // empty, so both cases give /pw:"".
            if (string.IsNullOrEmpty(sValue))
            {
                return sValue;
            }
            // Follows Windows command-line quoting: the backslashes before each quote are doubled
            // and the quote is escaped, so a\"b becomes a\\\"b, which the parser reads back as
            // a\"b.
            string sEscaped = Regex.Replace(sValue, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the format adds a closing quote after the
            // value, so C:\dir\ becomes C:\dir\\ and the final quote is not read as escaped.
            return Regex.Replace(sEscaped, @"(\\+)$", @"$1$1");
        }

        /// <summary>Cancel 버튼 클릭 이벤트</summary>
        /// <param name="sender">이벤트를 발생시킨 개체이벤트 데이터</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // DialogResult false lets the caller tell a cancel apart from the list emptying,
                // which sets true.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }
        #endregion

        #region 이벤트


        /// <summary>Help 버튼 클릭 이벤트</summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is set only for the two application types handled in the constructor.
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }
        #endregion

        #region 상수
        /// <summary>
        /// 상수 정의 클래스
        /// </summary>
        private static class Const
        {
            /// <summary>MLWatchSettingTool 파일 명</summary>
            private static readonly string m_sMLWatchSettingToolFileName = "MLWatchSettingTool.exe";
            /// <summary>MLWatchSettingTool 파일 경로</summary>
            private static readonly string m_sMLWatchSettingToolFilePath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), m_sMLWatchSettingToolFileName);
            /// <summary>
            /// 스플래시 건너뛰기 인수
            /// </summary>
            private static readonly string m_sSplachSkipArgument = "/ss";
            /// <summary>
            /// 비밀번호 인수
            /// </summary>
            private static readonly string m_sPasswordArgumentFormat = "/pw:\"{0}\"";
            /// <summary>MLWatchSettingTool 파일 명</summary>
            public static string MLWatchSettingToolFileName
            {
                get { return m_sMLWatchSettingToolFileName; }
            }

            /// <summary>MLWatchSettingTool 파일 경로</summary>
            public static string MLWatchSettingToolFilePath
            {
                get { return m_sMLWatchSettingToolFilePath; }
            }

            /// <summary>
            /// 스플래시 건너뛰기 인수
            /// </summary>
            public static string SplachSkipArgument
            {
                get { return m_sSplachSkipArgument; }
            }

            /// <summary>
            /// 비밀번호 인수
            /// </summary>
            public static string PasswordArgumentFormat
            {
                get { return m_sPasswordArgumentFormat; }
            }
        }
        #endregion
    }
}
