/*
 * Runs the dialog for picking a cloud printer, hosting a SettingPages.SelectCloudPrinter page that
 * shares this window's SelectPrinterParam as its DataContext. Each constructor builds the page and
 * subscribes to its UpdatePrinterEvent. It then decides whether periodic refresh is allowed (not
 * for the device type tested here, and not when cloud printing is disabled), refreshes the printer
 * list, and may start a one-minute DispatcherTimer. While the page reports a refresh in progress,
 * m_bRunningAPI and the disabled Update button block the Update and OK commands. Each timer tick
 * stops the timer and refreshes the list, and the page's UpdatePeriodicPrinterEvent starts the
 * timer again. Closing unsubscribes the handlers, stops the timer and hides the window.
 */
using System;
using System.ComponentModel;
using System.Printing;
using System.Windows;
using System.Windows.Input;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;
using TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.Print.UI.Dialog;
using SettingPages = TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages;


namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
    /// <summary>
    /// SelectCloudPrinter.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SelectCloudPrinter
    {
        #region [Declare variable Area]

        #region [ResourceKeys]

        /// <summary>
        /// Groups resource key strings by UI area as dotted names such as
        /// "GuideText.SelectCloudPrinter".
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                public struct GuideText
                {
                    public const string SelectLocalPrinter = "GuideText.SelectLocalPrinter";
                    public const string SelectCloudPrinter = "GuideText.SelectCloudPrinter";
                }

                public struct MessageBoxText
                {
                    public const string W_UpdateCloudPrinter = "MessageBoxText.W_UpdateCloudPrinter";
                }
            }
        }

        #endregion [ResourceKeys]

        /// <summary>
        /// UpdateCommand, OKCommand, PropertyCommand and CancelCommand have matching Executed and
        /// CanExecute handlers below. Because the fields are static, every instance of this dialog
        /// shares the same command objects.
        /// </summary>
        public static RoutedCommand UpdateCommand = new RoutedCommand();
        public static RoutedCommand SASSettingCommand = new RoutedCommand();

        public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand PropertyCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        SettingPages.SelectPrinter m_oSelectLocalPrinterPage;
        SettingPages.SelectCloudPrinter m_oSelectCloudPrinterPage;

        //오색인식 cancel 
        bool m_bCancel = false;

        /// <summary>
        /// Taken from oParam.DesignSettings in the constructors. OKCommandCanExecute reads its
        /// DeviceType when validating the chosen cloud printer.
        /// </summary>
        DesignSettings m_oSettings = null;
        private PrintTicket m_oPrintTicket = null;

        //내장 프린터 데이터 update시 creatioin image 반복실행 문제수정
        private bool m_bRunningAPI = false;

        //dialog cancel 여부.
        private bool m_bDialogCancel = false;


        /// <summary>
        /// Passed to the page in its constructor, to every RefreshPrinters call, and to the Update
        /// and timer paths. The constructor for the colour-recognition button sets it to empty.
        /// </summary>
        private string m_sSasThreadId = string.Empty;
        /// <summary>
        /// Both constructors set this to empty and pass it to the page unchanged.
        /// </summary>
        private string m_sSasDialogThreadId = string.Empty;


        // 주기적인 프린터 정보 업데이트.
        private System.Windows.Threading.DispatcherTimer _timerPeriodicUpdate;
        private bool _canPeriodicUpdate = true;

        //TestPrint 여부 TestPrint의 경우 prn 파일이 만들어지지 않음.
        private bool m_bIsTestPrint;

        #endregion [Declare variable Area]


        #region [Initializing Function Area]

        /// <summary>
        /// Entry for normal and test printing. A test print shows the layout-name grid with empty
        /// text. The printer list is refreshed at startup when periodic update is allowed and the
        /// destination is CloudPrinter, or when printing a test page.
        /// </summary>
        public SelectCloudPrinter(SelectPrinterParam oParam, bool bIsAutoPrint, bool bIsTestPrint, string sSasThreadId)
        {
            bool enablePeriodicUpdate = true;
            bool bIsStartup = false;


            InitializeComponent();
            this.Title = SelectCloudPrinterString.Window_Title;

            this.lblLayoutName1.Content = SelectCloudPrinterString.PrintDestination_Content;

            this.btnOk.Content = SelectCloudPrinterString.BtnOk_Content;
            this.btnCancel.Content = SelectCloudPrinterString.BtnCancel_Content;
            this.btnUpdate.Content = SelectCloudPrinterString.BtnUpdate_Content;

            btnOk.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnCancel.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnUpdate.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnHelp.Style = (Style)Application.Current.Resources["HeaderButtonStyle"];

            //Test Print 일 경우 사용
            this.grdLayoutName.Visibility = (bIsTestPrint) ? Visibility.Visible : Visibility.Collapsed;
            this.brdLayoutName.Visibility = (bIsTestPrint) ? Visibility.Collapsed : Visibility.Visible;
            this.txtLayoutName.Text = String.Empty;


            // SAS 인 경우 스레드 Id 가져오기.
            // SAS 페이지 Unload 시 SAS Traffic 을 멈추기 위해 필요하다.
            m_sSasThreadId = sSasThreadId;
            m_sSasDialogThreadId = string.Empty; ;


            // The handler is subscribed before any RefreshPrinters call, so the progress bar and
            // the Update button follow the first refresh as well.
            m_oSelectCloudPrinterPage = new SettingPages.SelectCloudPrinter(m_sSasThreadId, m_sSasDialogThreadId);
            m_oSelectCloudPrinterPage.UpdatePrinterEvent += new SettingPages.SelectCloudPrinter.UpdatePrintereDelegate(UpdatePrinterEvent);

            // DataContext must be set before ShowCategoryByMyData, because that method and MyData
            // read it.
            this.DataContext = oParam;

            this.m_oSettings = oParam.DesignSettings;
            m_bIsTestPrint = bIsTestPrint;

            this.ShowCategoryByMyData();

            // The page gets the same SelectPrinterParam instance, so a printer chosen on the page
            // is seen through MyData here.
            this.m_oSelectCloudPrinterPage.DataContext = this.MyData;
            // 연동 Mobile F/W 버전이 5.74 이상 일 경우에만 지원.
            if (oParam.DesignSettings.DeviceType == EnumDeviceType.TELRIVIA_M17D)
            {
                // For this one device type there is no periodic update. The else branch below then
                // forces the destination to InternalPrinter.
                enablePeriodicUpdate = false;
            }

            // Language 에 따른 Cloud / MES 지원 유무 추가.
            enablePeriodicUpdate = enablePeriodicUpdate && !MyData.IsDisableCloudPrint;


            bIsStartup = true;
            // There are three cases. Allowed with a CloudPrinter destination: refresh with the
            // startup flag and hide the destination selector. Otherwise, a test print: refresh
            // with false and leave the selector visible. Otherwise: force InternalPrinter and hide
            // the selector.
            if (enablePeriodicUpdate && MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                this.m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId, bIsStartup);

                if (bIsAutoPrint && MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    this.SetPrintDestinationFilter(EnumPrintDestination.InternalPrinter);
                }

                this.grdPrintDestination.Visibility = Visibility.Collapsed;
            }

            else if (bIsTestPrint) {
                this.m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId, false);

            }
            else
            {
                MyData.PrintDestination = EnumPrintDestination.InternalPrinter;
                this.SetPrintDestinationFilter(EnumPrintDestination.CloudPrinter);
                this.grdPrintDestination.Visibility = Visibility.Collapsed;
            }

            // 연동 Mobile F/W 버전이 5.74 이상 일 경우에만 지원.
            if (enablePeriodicUpdate)
            {
                // A one-minute interval; TimeSpan(0, 1, 0) means 0 hours, 1 minute, 0 seconds. The
                // timer exists only when periodic update is allowed, which is why other code uses
                // null checks on it.
                _timerPeriodicUpdate = new System.Windows.Threading.DispatcherTimer();
                _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0);
                _timerPeriodicUpdate.Tick += new EventHandler(this.TimerProc_PeriodicUpdate);
                // Work 스레드 실행 시 1분 후 timer 동작이 되도록 튜닝.
                if (m_bRunningAPI == false)
                {
                    // m_bRunningAPI is true here only if the page has already raised
                    // UpdatePrinterEvent(true) during RefreshPrinters. In that case the timer
                    // stays stopped until the page raises UpdatePeriodicPrinterEvent(true).
                    this.UpdatePeriodicPrinterEvent(true);
                }

                // This is subscribed after the first start, so the page can stop the timer during
                // its own refreshes and start it again afterwards.
                this.m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent += new SettingPages.SelectCloudPrinter.UpdatePeriodicPrinter(UpdatePeriodicPrinterEvent);
            }

        }

        /// <summary>
        /// 오색인식 버튼 누를 때 생성자 함수.
        /// </summary>
        /// <param name="sLayoutFullPath"></param>
        /// <param name="oParam"></param>
        /// <param name="bIsAutoPrint"></param>
        public SelectCloudPrinter(string sLayoutFullPath, SelectPrinterParam oParam, bool bIsAutoPrint)
        {
            // Differs from the other constructor in three ways. The layout file name is always
            // shown, the SAS thread id is empty, and bIsAutoPrint is passed as RefreshPrinters'
            // third argument. When periodic update is allowed, the destination selector stays
            // visible.
            bool enablePeriodicUpdate = true;

            InitializeComponent();
            this.Title = SelectCloudPrinterString.Window_Title;

            this.lblLayoutName1.Content = SelectCloudPrinterString.PrintDestination_Content;

            this.btnOk.Content = SelectCloudPrinterString.BtnOk_Content;
            this.btnCancel.Content = SelectCloudPrinterString.BtnCancel_Content;
            this.btnUpdate.Content = SelectCloudPrinterString.BtnUpdate_Content;

            btnOk.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnCancel.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnUpdate.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnHelp.Style = (Style)Application.Current.Resources["HeaderButtonStyle"];


            // Only the file-name part is shown: a full path ending in \Labels\A.lbl displays
            // A.lbl.
            txtLayoutName.Text = System.IO.Path.GetFileName(sLayoutFullPath);


            m_sSasThreadId = string.Empty;
            m_sSasDialogThreadId = string.Empty;

            m_oSelectCloudPrinterPage = new SettingPages.SelectCloudPrinter(m_sSasThreadId, m_sSasDialogThreadId);
            m_oSelectCloudPrinterPage.UpdatePrinterEvent += new SettingPages.SelectCloudPrinter.UpdatePrintereDelegate(UpdatePrinterEvent);

            this.DataContext = oParam;

            this.m_oSettings = oParam.DesignSettings;

            this.ShowCategoryByMyData();

            this.m_oSelectCloudPrinterPage.DataContext = this.MyData;

            // 연동 Mobile F/W 버전이 5.74 이상 일 경우에만 지원.
            if (oParam.DesignSettings.DeviceType == EnumDeviceType.TELRIVIA_M17D)
            {
                enablePeriodicUpdate = false;
            }
            // Language 에 따른 Cloud / MES 지원 유무 추가.
            enablePeriodicUpdate = enablePeriodicUpdate && !MyData.IsDisableCloudPrint;


            if (enablePeriodicUpdate)
            {
                // Unlike the first constructor, this refresh does not depend on the destination
                // already being CloudPrinter.
                this.m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId, bIsAutoPrint);
                if (bIsAutoPrint && MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    this.SetPrintDestinationFilter(EnumPrintDestination.InternalPrinter);
                }
            }

            else
            {
                MyData.PrintDestination = EnumPrintDestination.InternalPrinter;
                this.SetPrintDestinationFilter(EnumPrintDestination.CloudPrinter);
                this.grdPrintDestination.Visibility = Visibility.Collapsed;
            }

            // 연동 Mobile F/W 버전이 5.74 이상 일 경우에만 지원.
            if (enablePeriodicUpdate)
            {
                _timerPeriodicUpdate = new System.Windows.Threading.DispatcherTimer();
                _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0);
                _timerPeriodicUpdate.Tick += new EventHandler(this.TimerProc_PeriodicUpdate);
                // Work 스레드 실행 시 1분 후 timer 동작이 되도록 튜닝.
                if (m_bRunningAPI == false)
                {
                    this.UpdatePeriodicPrinterEvent(true);
                }

                this.m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent += new SettingPages.SelectCloudPrinter.UpdatePeriodicPrinter(UpdatePeriodicPrinterEvent);
            }

        }

        #endregion [Initializing Function Area]


        #region [Override & Event handler Function Area]


        /// <summary>
        /// True only when all of these hold: MyData exists with a CloudPrinter destination, the
        /// page exists, the page's TimerGridRefresh is null or disabled, and the page reports
        /// CanPeriodicUpdate. Any other state makes the timer tick do nothing.
        /// </summary>
        public bool IsCanPeriodicUpdate
        {
            get
            {
                if (this.MyData != null && this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter
                    && this.m_oSelectCloudPrinterPage != null)
                {
                    if (this.m_oSelectCloudPrinterPage.TimerGridRefresh == null
                        || (this.m_oSelectCloudPrinterPage.TimerGridRefresh != null
                        && this.m_oSelectCloudPrinterPage.TimerGridRefresh.IsEnabled == false))
                    {
                        if (this.m_oSelectCloudPrinterPage.CanPeriodicUpdate == true)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Returns null when DataContext is not a SelectPrinterParam. Several callers check for
        /// null first.
        /// </summary>
        SelectPrinterParam MyData
        {
            get { return DataContext as SelectPrinterParam; }
        }

        /// <summary>
        /// 구동방식별 보이게 한다.
        /// </summary>
        private void ShowCategoryByMyData()
        {
            // 버튼 비표시
            this.btnProperty.Visibility = Visibility.Collapsed;

            // Only CloudPrinter is handled. For any other destination, the property button stays
            // Collapsed and the hosted page and help id are left unchanged.
            if (this.MyData != null)
            {
	            switch (MyData.PrintDestination)
	            {
		             case EnumPrintDestination.CloudPrinter:
		                this.dlgContent.GuideText = SelectCloudPrinterString.GuideText_SelectCloudPrinter;
		                this.ctrlPage.Content = m_oSelectCloudPrinterPage;

						this.btnProperty.Visibility = Visibility.Hidden;
						this.grdCloudButton.Visibility = Visibility.Visible;

                        this.HelpId = HelpIdDictionary.SelectCloudPrinterDialog;

					break;
                }
            }
        }

        /// <summary>
        /// Goes through CanExecute so a double-click obeys the same conditions as the OK button.
        /// With a null target, the routed command is sent to the element that has keyboard focus.
        /// </summary>
        void PrinterDoubleClick()
        {
            if (OKCommand.CanExecute(null, null))
            {
                OKCommand.Execute(null, null);
            }
        }

        /// <summary>
        /// 업데일 이벤트 발생시
        /// </summary>
        /// <param name="bStart"></param>
        void UpdatePrinterEvent(bool bStart)
        {
            
            // bStart true means a refresh is running: the progress bar is shown, Update is
            // disabled, and m_bRunningAPI blocks UpdateCommandCanExecute. OKCommandCanExecute also
            // reads btnUpdate.IsEnabled.
            this.pbeCloudPrinterProgress.Visibility = (bStart) ? Visibility.Visible : Visibility.Collapsed;
            this.btnUpdate.IsEnabled = !bStart;
            this.m_bRunningAPI = bStart;           
        }

        // 작업쓰레드 실행 전까지 Timer 멈추도록 함.
        // 실행 시 지웠던 timer 살리도록 함.
        void UpdatePeriodicPrinterEvent(bool bStart)
        {
            // The null-conditional calls make this a no-op when periodic update was never enabled
            // and no timer was created.
            if (bStart == true)
            {
                _timerPeriodicUpdate?.Start();
            
            }
            else
            {
                _timerPeriodicUpdate?.Stop();
            }
        }


        private void SetPrintDestinationFilter(EnumPrintDestination eDeletePrintDestination)
        {
        }

        /// <summary>
        /// Runs ShowCategoryByMyData again once the window has loaded. It then widens the window
        /// when the header row needs more than 700 units.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.ShowCategoryByMyData();

            // Adds the four measured header widths to fixed gaps of 4+5+4+4 = 17. The next line
            // adds 22 more. For widths 100, 300, 150 and 200, that gives 750 + 39 = 789, above
            // 700, so Width becomes 789. A total of 700 or less leaves Width unchanged.
            double dTemp = this.lblLayoutName.ActualWidth
                    + 4
                    + this.txtLayoutName.ActualWidth
                    + 5
                    + this.lblLayoutName1.ActualWidth
                    + 4
                    + this.drpPrintDestination.ActualWidth
                    + 4;

            dTemp = dTemp + 18 + 4;

            if (dTemp > 700)
            {
                this.Width = dTemp;
            }

            if (this.MyData != null)
            {
                // MyData_PropertyChanged reacts to changes of the destination. Unloaded removes
                // this handler again.
                this.MyData.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
            }


            // BeginInvoke runs the focus call and the test-print auto-selection after the current
            // dispatcher work, once loading has finished.
            Dispatcher.BeginInvoke(new Action(() => {
                drpPrintDestination.Focus();

                //Test Print 일 경우 SAS Printer 에 설정되면 자동 선택처리.
                if(this.m_bIsTestPrint) {
                    this.m_oSelectCloudPrinterPage.SelectSasClpDataPrinter();
                }
            }));
        }

        /// <summary>
        /// Removes the handlers added in the constructors and in Loaded. Removing a new delegate
        /// instance works because delegates compare equal by target and method, and removing one
        /// that is already gone has no effect.
        /// </summary>
        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            //메모리 해제 추가..
            m_oSelectCloudPrinterPage.UpdatePrinterEvent -= new SettingPages.SelectCloudPrinter.UpdatePrintereDelegate(UpdatePrinterEvent);
            m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent -= new SettingPages.SelectCloudPrinter.UpdatePeriodicPrinter(UpdatePeriodicPrinterEvent);

            if (this.MyData != null)
            {
                this.MyData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
            }

        }

        /// <summary>
        /// Also unsubscribes, so the page stops calling back once closing starts. A handler already
        /// removed in Unloaded is simply not found the second time.
        /// </summary>
        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            m_oSelectCloudPrinterPage.UpdatePrinterEvent -= new SettingPages.SelectCloudPrinter.UpdatePrintereDelegate(UpdatePrinterEvent);
            m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent -= new SettingPages.SelectCloudPrinter.UpdatePeriodicPrinter(UpdatePeriodicPrinterEvent);

            // 창을 끌 때 Timer를 멈추지 않으면 프로그램 정상적으로 끝나지 않음.
            if (_timerPeriodicUpdate != null)
            {
                _timerPeriodicUpdate.Stop();
            }

            // m_bDialogCancel is set to true only by CancelCommandExecuted, and in that case the
            // close is cancelled. In every case the window is then hidden.
            e.Cancel = this.m_bDialogCancel;
            this.Hide();
        }

        void m_oSelectLocalPrinterPage_PrinterSelectedChanged()
        {
        }

        /// <summary>
        /// Only a PrintDestination change matters here. The cloud page is put back as content, and
        /// ShowCategoryByMyData is applied again.
        /// </summary>
        void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PrintDestination")
            {
                this.ctrlPage.Content = this.m_oSelectCloudPrinterPage;
                this.grdCloudButton.Visibility = Visibility.Visible;
		


                //이전 페이지와 동일한 페이지를 오픈할 경우 명령이 동작하지 않아 실행하였음.
                this.ShowCategoryByMyData();
            }
        }

        #endregion Override & Event handler Function Area]

        #region [Command]

        private void PropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Enabled only after loading, with non-null DesignSettings, and only for the single device
        /// type compared here. Every other case leaves it false.
        /// </summary>
        private void PropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            //로딩 이전..
            if (!this.IsLoaded) { return; }

            if (MyData.DesignSettings == null) { return; }

            if (MyData.DesignSettings.DeviceType != EnumDeviceType.TELRIVIA_M17D)
            {
                return;
            }

            e.CanExecute = true;
        }      

        /// <summary>
        /// 업데이트 버튼 실행.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The page's current selection is backed up before the list is refreshed. The third
            // argument is true, as on the timer path.
            if (this.m_oSelectCloudPrinterPage != null)
            {
                m_oSelectCloudPrinterPage.BackupSelectedItem();
                m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId, true);
            }
        }

        /// <summary>
        /// Disabled while a refresh is running (m_bRunningAPI) and before the window has loaded.
        /// </summary>
        private void UpdateCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (m_bRunningAPI == true)
            {
                return;
            }


            if (this.IsLoaded)
            {
                e.CanExecute = true;
            }

        }

        /// <summary>
        /// Sets m_bDialogCancel so the Closing handler cancels the close and hides the window.
        /// </summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.m_bDialogCancel = true;
            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (this.IsLoaded)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// If no printer is selected on the hosted page, the page's ShowMessageBox decides: a true
        /// result keeps the dialog open. Otherwise the destination is set to CloudPrinter and the
        /// dialog returns true.
        /// </summary>
        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            
            if (this.MyData != null)
            {

                //Auto Preview 실행에서는 오류 UI를 나타내지 않기 위해 사용.
                SettingPages.SelectCloudPrinter oSasPrinterPage = this.ctrlPage.Content as SettingPages.SelectCloudPrinter;
                if (oSasPrinterPage == null || oSasPrinterPage.IsSelectedPrinter == false)
                {
                    //Preview Form 의 경우 MessageBox 대신 Image 처리한다.
                    if (m_oSelectCloudPrinterPage.ShowMessageBox(this.MyData.DesignSettings.DeviceType) == true)
                    {
                        return;
                    }
                }

                this.MyData.PrintDestination = EnumPrintDestination.CloudPrinter;
            }

            this.m_bDialogCancel = false;
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The checks run in order and later ones override earlier ones. First, a non-empty
        /// CloudPrinterItems list with a valid name and device id enables OK. Next, a disabled
        /// Update button (a refresh running) turns it off. Last, a printer selected on the page
        /// turns it back on.
        /// </summary>
        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null) { return; }

            if (this.IsLoaded)
            {

                if (this.MyData.CloudPrinterItems != null && this.MyData.CloudPrinterItems.Count > 0
                    && this.m_oSelectCloudPrinterPage.IsValidCloudPrinter(this.MyData.CloudPrinterName
                    , this.m_oSettings.DeviceType, this.MyData.CloudPrinterDeviceID, false) == true )
                {
                    e.CanExecute = true;

                }

                if (this.btnUpdate.IsEnabled == false) { e.CanExecute = false; }


                // IP 선택 되면 OK 버튼 표시
                if (this.ctrlPage.Content is SettingPages.SelectCloudPrinter == true)
                {
                    // The is test above already ensures the as cast is non-null, so only
                    // IsSelectedPrinter decides here.
                    SettingPages.SelectCloudPrinter oSasPrinterPage = this.ctrlPage.Content as SettingPages.SelectCloudPrinter;
                    if (oSasPrinterPage != null && oSasPrinterPage.IsSelectedPrinter == true)
                    {
                        e.CanExecute = true;
                    }
                }



            }
        }

        /// <summary>
        /// Any exception from opening help is shown as a warning message instead of propagating.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                HelpInfo.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // 도움말 오픈 실패.
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
            }
        }

        /// <summary>
        /// Does nothing unless IsCanPeriodicUpdate holds. The timer stays stopped after a refresh
        /// starts until the page raises UpdatePeriodicPrinterEvent(true).
        /// </summary>
        private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
        {
        
            if (this.IsCanPeriodicUpdate == true)
            {
                // Makes WPF run the CanExecute handlers again, so the buttons reflect the current
                // state before the refresh.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                // The timer is stopped first so no further tick fires while the refresh is in
                // progress.
                _timerPeriodicUpdate?.Stop();
                this.m_oSelectCloudPrinterPage.RefreshPrinters(this.m_sSasThreadId, this.m_sSasDialogThreadId, true);
            }
        
        }
        #endregion [Command]
    }
}
