/*
 * Runs the print-destination dialog, letting the user choose a local printer or a cloud printer
 * and confirming the choice into the SelectPrinterParam it receives as its DataContext. Two
 * content pages, one for local and one for cloud printers, share that same param object, and
 * ShowCategoryByMyData swaps which page is shown whenever PrintDestination changes. For colour
 * printers, a PrintTicket is kept in m_oPrintTicket, edited through the driver's property sheet
 * and written back into DesignSettings only on OK. When the destination combo is shown, a
 * one-minute DispatcherTimer refreshes the cloud list. The cloud page starts and stops that timer
 * through UpdatePeriodicPrinterEvent and reports running refreshes through UpdatePrinterEvent,
 * which gates the Update and OK commands.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.Print.UI.Controls.SettingPages;
using static TELRIVIA.MLV5.Manager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
	/// <summary>
	/// Interaction logic for SelectCloudPrinter.xaml
	/// </summary>
	public partial class SelectCloudPrinter : ThemedWindowBase
	{
        /// <summary>
        /// Resource keys passed to GetString to look up localised text in the merged
        /// SelectCloudPrinterString dictionary.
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

	    /// <summary>
	    /// Routed commands bound from the XAML; each has an Executed/CanExecute handler pair
	    /// further down, and PrinterDoubleClick reuses OKCommand.
	    /// </summary>
	    public static RoutedCommand UpdateCommand = new RoutedCommand();
	    public static RoutedCommand SASSettingCommand = new RoutedCommand();
	    public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand PropertyCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

#region Member

        /// <summary>
        /// Both pages are created once per dialog and reused, so swapping ctrlPage.Content keeps
        /// each page's state and selection.
        /// </summary>
        private TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter m_oSelectLocalPrinterPage = null;
        private TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter m_oSelectCloudPrinterPage = null;
        /// <summary>
        /// Stays true while a cloud refresh reported by UpdatePrinterEvent is in progress;
        /// UpdateCommandCanExecute refuses a second refresh while it is set.
        /// </summary>
        private bool m_bCancel = false;
        private bool _canPeriodicUpdate = true;
        private DesignSettings m_oSettings = null;//출력용 체크
        /// <summary>
        /// Working copy of the colour-printer ticket: built from the driver or taken from
        /// DesignSettings in the constructor, rebuilt on printer change, edited by the property
        /// sheet, and copied back only in OKCommandExecuted.
        /// </summary>
        private PrintTicket m_oPrintTicket = null;
        private bool m_bRunningAPI = false;
        /// <summary>
        /// Set by CancelCommandExecuted and cleared by OKCommandExecuted; ThemedWindowBase_Closing
        /// copies it into e.Cancel.
        /// </summary>
        private bool m_bDialogCancel = false;
        /// <summary>
        /// Thread id strings handed to the cloud page on every RefreshPrinters call; the dialog id
        /// is always the SAS prefix plus the dialog character.
        /// </summary>
        private string m_sSasThreadId = string.Empty;
        private string m_sSasDialogThreadId = string.Empty;
        private DispatcherTimer _timerPeriodicUpdate;
        private bool m_bIsTestPrint = false;

#endregion

#region Dependency Property

        /// <summary>
        /// Holds the items of the destination combo; SetPrintDestinationFilter replaces the whole
        /// list rather than editing it.
        /// </summary>
        public static readonly DependencyProperty PrintDestinationItemsProperty =
                    DependencyProperty.Register("PrintDestinationItems", typeof(List<ComboBoxEditItem>), typeof(SelectCloudPrinter));
        public List<ComboBoxEditItem> PrintDestinationItems
        {
            get { return GetValue(PrintDestinationItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(PrintDestinationItemsProperty, value); }
        }

        /// <summary>
        /// True only when every condition holds: param present, destination is CloudPrinter, cloud
        /// page exists, its own grid-refresh timer is absent or stopped, and the page reports
        /// CanPeriodicUpdate. TimerProc_PeriodicUpdate checks this, so a tick never overlaps the
        /// page's own refresh.
        /// </summary>
        public bool IsCanPeriodicUpdate
        {
            get
            {
                if (MyData != null)
                {
                    if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        if (m_oSelectCloudPrinterPage != null)
                        {
                            if (m_oSelectCloudPrinterPage.TimerGridRefresh == null || m_oSelectCloudPrinterPage.TimerGridRefresh.IsEnabled == false)
                            {
                                if (m_oSelectCloudPrinterPage.CanPeriodicUpdate)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }
#endregion

#region Proeprty

        /// <summary>
        /// Null whenever DataContext is not a SelectPrinterParam, which is why most handlers test
        /// it first.
        /// </summary>
        private SelectPrinterParam MyData { get { return this.DataContext as SelectPrinterParam; } }

#endregion
        

	    /// <summary>
		/// Generated MLDesign/MLPrint
		/// </summary>
        public SelectCloudPrinter(SelectPrinterParam oParam, bool bIsAutoPrint, bool bIsTestPrint,string sSasThreadId)
        {
            bool bIsShowPrintDestination = true;
            InitializeComponent();
            Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/Print/UI/Dialog/SelectCloudPrinterString.xaml")); 
            Resources.MergedDictionaries.Add(LibResource.GetDictionary("Controls/ButtonResource.xaml"));
            this.Title = GetString(Const.ResourceKeys.Window.Title);
            this.lblLayoutName1.Content = this.GetString("PrintDestination.Content");
            this.btnOk.Content = this.GetString("BtnOk.Content");
            this.btnCancel.Content = this.GetString("BtnCancel.Content");
            this.btnUpdate.Content = this.GetString("BtnUpdate.Content");
            btnOk.Style = (Style)Resources["BaseButtonStyle"];
            btnCancel.Style = (Style)Resources["BaseButtonStyle"];
            btnUpdate.Style = (Style)Resources["BaseButtonStyle"];
            btnHelp.Style = (Style)Resources["HeaderButtonStyle"];

            //layoutdesignview -> MLPrint -> MLPrint deviceoption LayoutPrintNameVisible true 일DP만 true 처리
            this.grdLayoutName.Visibility = bIsTestPrint ? Visibility.Visible : Visibility.Collapsed;
            this.brdLayoutName.Visibility = bIsTestPrint ? Visibility.Collapsed : Visibility.Visible;

            this.txtLayoutName.Text = string.Empty;
            this.m_sSasThreadId = sSasThreadId;
            // Built the same way in both constructors; only m_sSasThreadId differs, since here it
            // comes from the caller.
            this.m_sSasDialogThreadId = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasDialogThreadIDCharacter;
            m_oSelectLocalPrinterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter();
            m_oSelectCloudPrinterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter(this.m_sSasThreadId,this.m_sSasDialogThreadId);
            // Subscribed before DataContext is set and before RefreshPrinters, so events raised
            // during the first refresh already reach this dialog.
            m_oSelectLocalPrinterPage.PrinterDoubleClick += PrinterDoubleClick;
            m_oSelectCloudPrinterPage.UpdatePrinterEvent += UpdatePrinterEvent;

            this.DataContext = oParam;
            m_oSettings = oParam.DesignSettings;
            m_bIsTestPrint = bIsTestPrint;
            // The first ShowCategoryByMyData call picks the initial page; it runs again on Loaded
            // and on every PrintDestination change.
            ShowCategoryByMyData();
            m_oSelectLocalPrinterPage.DataContext = MyData;
            m_oSelectCloudPrinterPage.DataContext = MyData;

            // For colour printers, the ticket is prepared up front and the destination combo is
            // hidden, which forces local printing.
            if (oParam.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                if (this.MyData.DesignSettings.OutputPrintTicket == null)
                {
                    //아직 PrintTicket 이 샏정이 안됐다면 드라이버로부터 PrintTicket을 설정하도록 함
                    PrinterSettings oPrinterSettings = oParam.DesignSettings.CreateOutputPrinterSettings(oParam.PrinterName, Manager.Printer.GetDriverName(oParam.PrinterName));
                    m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
                }
                else
                {
                    m_oPrintTicket = this.MyData.DesignSettings.OutputPrintTicket;
                }
                m_oSelectLocalPrinterPage.PrinterSelectedChanged += m_oSelectLocalPrinterPage_PrinterSelectedChanged;
                // Cloud printing is also suppressed when the param disables it, so the combo is
                // never offered without a working cloud lookup.
                bIsShowPrintDestination = false;
            }
            bIsShowPrintDestination = bIsShowPrintDestination && !this.MyData.IsDisableCloudPrint; //170613 추가, Cloudprinter 조회 Class 가 안떳을때 True 이면 Dialog 에서 먹통 되던 것 개선

            // Starts with every EnumPrintDestination value; later filters remove one value from a
            // freshly built list.
            this.PrintDestinationItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
            // With auto print and a cloud destination, LocalPrinter is removed from the combo so
            // the user cannot switch away.
            if (bIsShowPrintDestination && this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                m_oSelectCloudPrinterPage.RefreshPrinters(this.m_sSasThreadId, this.m_sSasDialogThreadId, false);
                if (bIsAutoPrint == true)
                {
                    if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        SetPrintDestinationFilter(EnumPrintDestination.LocalPrinter);
                    }
                }
            }
            else if (m_bIsTestPrint)
            {
                //TestPrint 진입시 -> m_oSelectCloudPrinterPage.RefreshPrinters(true) 를 갱신해도 Focus 가 Local 에 머무르는 현상을 해결
                m_oSelectCloudPrinterPage.RefreshPrinters(this.m_sSasThreadId, this.m_sSasDialogThreadId, false); 
            }
            else if (!bIsShowPrintDestination)
            {
                // Forces the local destination and removes CloudPrinter from the combo before
                // hiding the whole destination row.
                this.MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
                SetPrintDestinationFilter(EnumPrintDestination.CloudPrinter);
                this.grdPrintDestination.Visibility = Visibility.Collapsed;
            }

            // The periodic timer only exists when the destination combo is shown;
            // UpdatePeriodicPrinterEvent uses ?. so it does nothing when the timer is null.
            if (bIsShowPrintDestination)
            {
                _timerPeriodicUpdate = new DispatcherTimer();
                _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0); //주기 1분
                _timerPeriodicUpdate.Tick += TimerProc_PeriodicUpdate;
                // m_bRunningAPI can only be true here if the first RefreshPrinters raised
                // UpdatePrinterEvent(true) without a matching false; in that case the timer is
                // left for the page to start.
                if (!m_bRunningAPI)
                {
                    UpdatePeriodicPrinterEvent(true);
                }
                // From here on the cloud page controls the timer through this event;
                // ThemedWindowBase_Unloaded and ThemedWindowBase_Closing remove the handler.
                m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent += UpdatePeriodicPrinterEvent;
            }
        }

        /// <summary>
        /// Same setup as the first constructor, except that the layout name comes from a path, the
        /// SAS thread id is built locally, and there is no test-print handling.
        /// </summary>
        public SelectCloudPrinter(string sLayoutFullPath, SelectPrinterParam oParam, bool bIsAutoPrint)
        {
            bool bIsShowPrintDestination = true;
            InitializeComponent();
            Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/Print/UI/Dialog/SelectCloudPrinterString.xaml"));
            Resources.MergedDictionaries.Add(LibResource.GetDictionary("Controls/ButtonResource.xaml"));
            this.Title = GetString(Const.ResourceKeys.Window.Title);
            this.lblLayoutName1.Content = this.GetString("PrintDestination.Content");
            this.btnOk.Content = this.GetString("BtnOk.Content");
            this.btnCancel.Content = this.GetString("BtnCancel.Content");
            this.btnUpdate.Content = this.GetString("BtnUpdate.Content");
            btnOk.Style = (Style)Resources["BaseButtonStyle"];
            btnCancel.Style = (Style)Resources["BaseButtonStyle"];
            btnUpdate.Style = (Style)Resources["BaseButtonStyle"];
            btnHelp.Style = (Style)Resources["HeaderButtonStyle"];
            // Shows only the file name; for example, C:\Layouts\Label1.xml is shown as Label1.xml.
            this.txtLayoutName.Text = System.IO.Path.GetFileName(sLayoutFullPath);
            // Uses SasThreadIDCharacter here, where the first constructor takes the id from its
            // caller.
            this.m_sSasThreadId = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;
            this.m_sSasDialogThreadId = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasDialogThreadIDCharacter;
            m_oSelectLocalPrinterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter();
            m_oSelectCloudPrinterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter(this.m_sSasThreadId, this.m_sSasDialogThreadId);
            m_oSelectLocalPrinterPage.PrinterDoubleClick += PrinterDoubleClick;
            m_oSelectCloudPrinterPage.UpdatePrinterEvent += UpdatePrinterEvent;

            this.DataContext = oParam;
            m_oSettings = oParam.DesignSettings;
            ShowCategoryByMyData();
            m_oSelectLocalPrinterPage.DataContext = MyData;
            m_oSelectCloudPrinterPage.DataContext = MyData;

            if (oParam.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                if (this.MyData.DesignSettings.OutputPrintTicket == null)
                {
                    //아직 PrintTicket 이 샏정이 안됐다면 드라이버로부터 PrintTicket을 설정하도록 함
                    PrinterSettings oPrinterSettings = oParam.DesignSettings.CreateOutputPrinterSettings(oParam.PrinterName, Manager.Printer.GetDriverName(oParam.PrinterName));
                    m_oPrintTicket = TELRIVIA.MLV5.Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
                }
                else
                {
                    m_oPrintTicket = this.MyData.DesignSettings.OutputPrintTicket;
                }
                m_oSelectLocalPrinterPage.PrinterSelectedChanged += m_oSelectLocalPrinterPage_PrinterSelectedChanged;
                bIsShowPrintDestination = false;
            }
            bIsShowPrintDestination = bIsShowPrintDestination && !this.MyData.IsDisableCloudPrint; //170613 추가, Cloudprinter 조회 Class 가 안떳을때 True 이면 Dialog 에서 먹통 되던 것 개선

            this.PrintDestinationItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
            if (bIsShowPrintDestination)
            {
                // Here bIsAutoPrint is passed to RefreshPrinters and the refresh runs whatever the
                // current destination is, whereas the first constructor always passes false and
                // refreshes only for a cloud destination.
                m_oSelectCloudPrinterPage.RefreshPrinters(this.m_sSasThreadId, this.m_sSasDialogThreadId, bIsAutoPrint);
                if (bIsAutoPrint == true)
                {
                    if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        SetPrintDestinationFilter(EnumPrintDestination.LocalPrinter);
                    }
                }
            }
            else
            {
                this.MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
                SetPrintDestinationFilter(EnumPrintDestination.CloudPrinter);
                this.grdPrintDestination.Visibility = Visibility.Collapsed;
            }
            if (bIsShowPrintDestination)
            {
                _timerPeriodicUpdate = new DispatcherTimer();
                _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0); //주기 1분
                _timerPeriodicUpdate.Tick += TimerProc_PeriodicUpdate;
                if (!m_bRunningAPI)
                {
                    UpdatePeriodicPrinterEvent(true);
                }
                m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent += UpdatePeriodicPrinterEvent;
            }
        }


        #region SelectPrinter Methods

        /// <summary>
        /// Sets the guide text, the shown page, the property-button visibility and the help id from
        /// PrintDestination. A destination that is neither local nor cloud leaves the property
        /// button collapsed and changes nothing else.
        /// </summary>
        private void ShowCategoryByMyData()
        {
            // Reset first, so the property button stays visible only for a local colour printer.
            this.btnProperty.Visibility = Visibility.Collapsed;

            if (MyData != null)
            {
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    this.dlgContent.GuideText = this.GetString(Const.ResourceKeys.GuideText.SelectLocalPrinter);
                    this.ctrlPage.Content = m_oSelectLocalPrinterPage;
                    if (MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        this.btnProperty.Visibility = Visibility.Visible;
                    }
                    this.grdCloudButton.Visibility = Visibility.Collapsed;
                    // Application types other than MLDesign and MLPrint keep whatever HelpId was
                    // already set.
                    switch (Manager.App.ApplicationType)
                    {
                        case EnumApplicationType.MLDesign:
                            this.HelpId = "MLDesign_Dialog_Print_SettingPages_SelectPrinter"; //navigator 포함
                            break;
                        case EnumApplicationType.MLPrint:
                            this.HelpId = "MLPrint_Dialog_Print_SettingPages_SelectPrinter"; //navigator 포함
                            break;
                    }
                }
                else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    this.dlgContent.GuideText = this.GetString(Const.ResourceKeys.GuideText.SelectCloudPrinter);
                    this.ctrlPage.Content = m_oSelectCloudPrinterPage;
                    // Hidden rather than Collapsed, so the button keeps its layout space while the
                    // cloud page is shown.
                    this.btnProperty.Visibility = Visibility.Hidden;
                    this.grdCloudButton.Visibility = Visibility.Visible;
                    switch (Manager.App.ApplicationType)
                    {
                        case EnumApplicationType.MLDesign:
                            this.HelpId = "MLDesign_Dialog_Print_SettingPages_SelectCloudPrinter"; //navigator 포함
                            break;
                        case EnumApplicationType.MLPrint:
                            this.HelpId = "MLPrint_Dialog_Print_SettingPages_SelectCloudPrinter"; //navigator 포함
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 프린터를 더블클릭했을 때 작동
        /// </summary>
        private void PrinterDoubleClick()
        {
            //Ok
            if (SelectCloudPrinter.OKCommand.CanExecute(null, null))
            {
                // Going through OKCommand's CanExecute means a double click obeys the same rules
                // as the OK button.
                SelectCloudPrinter.OKCommand.Execute(null, null);
            }
        }

        /// <summary>
        /// Update 버튼을 누를 때, 프로그레스 바 표시
        /// </summary>
        /// <param name="bStart"></param>
        private void UpdatePrinterEvent(bool bStart)
        {
            // While a refresh runs, the progress bar is shown and the Update button is disabled;
            // OKCommandCanExecute also reads btnUpdate.IsEnabled.
            this.pbeCloudPrinterProgress.Visibility = bStart ? Visibility.Visible : Visibility.Collapsed;
            this.btnUpdate.IsEnabled = !bStart;
            m_bRunningAPI = bStart;
        }

        /// <summary>
        /// 자동 업데이트 이벤트
        /// </summary>
        /// <param name="bStart"></param>
        private void UpdatePeriodicPrinterEvent(bool bStart)
        {
            // The tick handler stops the timer before each refresh; the cloud page restarts it
            // through this method.
            if (bStart)
            {
                _timerPeriodicUpdate?.Start();
            }
            else
            {
                _timerPeriodicUpdate?.Stop();
            }
        }

        #endregion

        #region Private Methods
#region Private Methods

        private void SetPrintDestinationFilter(EnumPrintDestination eDeletePrintDestination)
        {
            if (MyData == null)
            {
                return;
            }

            // The list is rebuilt from the enum on every call, so only the value passed in is
            // removed; earlier removals do not carry over.
            var oItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
            //Filter 갱신
            Predicate<ComboBoxEditItem> oComboBoxFilter = null;
            // Compares each item's Tag, which holds the enum value the item stands for.
            oComboBoxFilter = o => { return (EnumPrintDestination)o.Tag != eDeletePrintDestination;};
            if (oComboBoxFilter != null)
            {
                oItems = oItems.Where(o => oComboBoxFilter(o)).ToList();
            }
            this.PrintDestinationItems = oItems;
        }

        #endregion

#region Framemork Eventhandler

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {

            // Runs again once the window is loaded, after the XAML bindings have set the combo's
            // selected item.
            ShowCategoryByMyData(); //SelectedItem 설정을 마지막으로

            // Widens the window to fit the header row: the four control widths plus 17 of spacing
            // and 22 of right padding. For example, controls totalling 690 give 729, which exceeds
            // 700, so Width becomes 729. Totals of 700 or less keep the XAML width.
            double dWidth = lblLayoutName.ActualWidth + 4 +
                            txtLayoutName.ActualWidth + 5 +
                            lblLayoutName1.ActualWidth + 4 +
                            drpPrintDestination.ActualWidth + 4;
            dWidth += 9 + 4 + 9; //오른쪽 border padding, 
            //최소사이즈 700((+ 60))만 변경된 것, 큰 width 는 height 변경이 없으니 그대로 유지
            if(dWidth > 700)
            {
                this.Width = dWidth;
            }

            if (this.MyData != null)
            {
                // Subscribed on Loaded and removed on Unloaded, so destination changes only swap
                // pages while the window is loaded.
                MyData.PropertyChanged += MyData_PropertyChanged;
            }

            // Deferred through the dispatcher so the focus and the SAS printer selection happen
            // after the current layout pass has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                drpPrintDestination.Focus();

                if (m_bIsTestPrint)
                {
                    m_oSelectCloudPrinterPage.SelectSasClpDataPrinter();
                }
            }));
        }

        /// <summary>
        /// 윈도우가 닫혔습니다.
        /// </summary>
        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches this dialog from both pages' events; ThemedWindowBase_Closing repeats these
            // removals, which has no effect once the handler is gone.
            m_oSelectLocalPrinterPage.PrinterDoubleClick -= PrinterDoubleClick;
            m_oSelectCloudPrinterPage.UpdatePrinterEvent -= UpdatePrinterEvent;
            m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent -= UpdatePeriodicPrinterEvent;

            if (this.MyData != null)
            {
                MyData.PropertyChanged -= MyData_PropertyChanged;
            }
        }

        /// <summary>
        /// Stops the periodic timer on any close. When m_bDialogCancel is set the close is
        /// cancelled, and in every case the window is hidden.
        /// </summary>
        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {

            m_oSelectLocalPrinterPage.PrinterDoubleClick -= PrinterDoubleClick;
            m_oSelectCloudPrinterPage.UpdatePrinterEvent -= UpdatePrinterEvent;
            m_oSelectCloudPrinterPage.UpdatePeriodicPrinterEvent -= UpdatePeriodicPrinterEvent;
            if (this._timerPeriodicUpdate != null)
            {
                _timerPeriodicUpdate.Stop();
            }

            if (m_bDialogCancel == true)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
            this.Hide();
        }

#endregion

#region MySelectPrinterPage Eventhandler

        /// <summary>
        /// Subscribed only for colour printers. Each change of local printer rebuilds the ticket
        /// from LayoutDesignSettings for the new printer and driver, replacing any edits made
        /// through the property sheet.
        /// </summary>
        void m_oSelectLocalPrinterPage_PrinterSelectedChanged()
        {
            SelectPrinterParam oParam = m_oSelectLocalPrinterPage.DataContext as SelectPrinterParam ;
            if (oParam != null)
            {
                PrinterSettings oPrinterSettings = oParam.DesignSettings.LayoutDesignSettings.CreateOutputPrinterSettings(oParam.PrinterName, Manager.Printer.GetDriverName(oParam.PrinterName));
                m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
            }
        }

        /// <summary>
        /// 프린터를 선택하면 오른쪽 버튼의 표시 구조가 변경되도록 함
        /// </summary>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only destination changes matter here; the page swap is applied directly, and
            // ShowCategoryByMyData then sets the guide text, help id and property button to match.
            if (e.PropertyName == "PrintDestination")
            {
                if (MyData.PrintDestination != EnumPrintDestination.CloudPrinter)
                {
                    this.ctrlPage.Content = m_oSelectLocalPrinterPage;
                    grdCloudButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.ctrlPage.Content = m_oSelectCloudPrinterPage;
                    grdCloudButton.Visibility = Visibility.Visible;
                }
                ShowCategoryByMyData();
            }
        }

#endregion

#region Property Eventhandler

        /// <summary>
        /// 출력장치 Properties를 설정합니다.    
        /// Color Printer만 표시하도록 조건이 있음
        /// </summary>
        private void PropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SelectPrinterParam oParam = m_oSelectLocalPrinterPage.DataContext as SelectPrinterParam ;
            if (oParam != null)
            {
                // The dialog's window handle is passed to the driver call; m_oPrintTicket goes by
                // ref so the call can replace it with the edited ticket.
                IntPtr Handle = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
                Manager.Printer.GetPrinterDriverProperties(Handle, oParam.PrinterName, ref m_oPrintTicket);
            }
        }

        /// <summary>
        /// Color Printer만 표시하도록 조건이 있음
        /// </summary>
        private void PropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts false, and each failed check returns early, so the command is enabled only
            // when every condition passes.
            e.CanExecute = false;
            if (this.IsLoaded == false)
            {
                return;
            }
            if (MyData.DesignSettings == null)
            {
                return;
            }
            if (MyData.DesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
            {
                return;
            }

            // Checks the printer against the device type in m_oSettings, which is set once from
            // the param in the constructor.
            if (Manager.Print.IsValidPrinter(MyData.PrinterName, m_oSettings.DeviceType) == false)
            {
                return;
            }

            e.CanExecute = true;
        }
#endregion

#region Update Eventhandler
        private void UpdateCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if(m_oSelectCloudPrinterPage!=null)
            {
                // Calls BackupSelectedItem on the page before RefreshPrinters rebuilds the cloud
                // list.
                m_oSelectCloudPrinterPage.BackupSelectedItem();
                m_oSelectCloudPrinterPage.RefreshPrinters(this.m_sSasThreadId, this.m_sSasDialogThreadId, true);
            }
        }

        /// <summary>
        /// Update 커맨드 용
        /// </summary>
        private void UpdateCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Blocks a second refresh while one reported through UpdatePrinterEvent is still
            // running.
            if (m_bRunningAPI)
            {
                return;
            }
            if (this.IsLoaded == true)
            {
                e.CanExecute = true;
            }
        }
#endregion

#region Cancel Eventhandler
        /// <summary>
        /// 다이얼로그를 취소합니다.
        /// </summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The DialogResult of false is what the caller sees; m_bDialogCancel is the flag that
            // ThemedWindowBase_Closing reads.
            this.DialogResult = false;
            m_bDialogCancel = true;
            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (this.IsLoaded == true)
            {
                e.CanExecute = true;
            }
        }
#endregion

        #region Ok Eventhandler
        /// <summary>
        /// Ok
        /// </summary>
        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (MyData != null)
            {
                // A true result from ShowMessageBox means a message was shown, and the dialog
                // stays open so the user can choose again.
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    if (m_oSelectLocalPrinterPage.ShowMessageBox(MyData.DesignSettings.DeviceType))
                    {
                        //메세지 박스를 보여주고, 다이얼로그를 닫지 않음
                        return;
                    }

                    // The edited ticket is committed to the settings only here, so cancelling
                    // discards any property-sheet changes.
                    if (MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        this.MyData.DesignSettings.OutputPrintTicket = m_oPrintTicket;
                    }
                    MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
                }
                else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    // The page is read back from ctrlPage, so the selection check applies to
                    // whatever page is actually shown.
                    var oCloudPrinter = this.ctrlPage.Content as TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter;
                    if (oCloudPrinter == null || oCloudPrinter.IsSelectedPrinter == false)
                    {
                        if (m_oSelectCloudPrinterPage.ShowMessageBox(MyData.DesignSettings.DeviceType))
                        {
                            //메세지 박스를 보여주고, 다이얼로그를 닫지 않음
                            return;
                        }
                    }
                    MyData.PrintDestination = EnumPrintDestination.CloudPrinter;
                }
            }

            // Cleared so that ThemedWindowBase_Closing lets this close go through.
            m_bDialogCancel = false;
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Ok 커맨드 용
        /// </summary>
        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MyData == null)
            {
                return;
            }

            if (this.IsLoaded == true)
            {
                // When cloud printing is unavailable, the local rule applies even with a cloud
                // destination: there must be at least one local printer, and the chosen one must
                // be valid.
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter ||
                    Manager.App.IsAvailableCloudPrinter == false)
                {
                    if (MyData.PrinterItems != null && MyData.PrinterItems.Count > 0 && Manager.Print.IsValidPrinter(MyData.PrinterName, m_oSettings.DeviceType))
                    {
                        e.CanExecute = true;
                    }
                }
                else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    // The three cloud checks run in order, and each can overwrite the previous
                    // result.
                    if (MyData.CloudPrinterItems != null && MyData.CloudPrinterItems.Count > 0 && Manager.Print.IsValidCloudPrinter(MyData.CloudPrinterName, m_oSettings.DeviceType, MyData.CloudPrinterDeviceID, false))
                    {
                        e.CanExecute = true;
                    }
                    // A running refresh, shown by the disabled Update button, turns OK off again.
                    if (btnUpdate.IsEnabled == false)
                    {
                        e.CanExecute = false;
                    }

                    var oCloudPrinter = this.ctrlPage.Content as TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter;
                    // This last check wins: a selected cloud printer without the cannot-connect
                    // icon re-enables OK even during a refresh. For example, Update disabled, a
                    // printer selected and no icon gives true.
                    if (oCloudPrinter != null && oCloudPrinter.IsSelectedPrinter && !oCloudPrinter.IsShowCannotConnectToServerIcon())
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

#endregion

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // Errors from the help viewer go to HandleException instead of escaping the click
                // handler.
                this.HandleException(ex, true);
            }
        }

        private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
        {
            // When the check fails, the tick does nothing and the timer keeps running, so the next
            // minute tries again.
            if (IsCanPeriodicUpdate)
            {
                // Asks WPF to re-run every CanExecute, so the command buttons reflect the refresh
                // state right away.
                CommandManager.InvalidateRequerySuggested();
                // Stopped before RefreshPrinters, so a slow refresh cannot be overlapped by the
                // next tick; the page restarts the timer through UpdatePeriodicPrinterEvent.
                _timerPeriodicUpdate?.Stop();
                m_oSelectCloudPrinterPage.RefreshPrinters(this.m_sSasThreadId, this.m_sSasDialogThreadId, true);
            }
        }
#endregion
	}
}
