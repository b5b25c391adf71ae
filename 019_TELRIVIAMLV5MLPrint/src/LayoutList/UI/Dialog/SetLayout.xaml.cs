/*
 * Dialog window that edits one layout's print settings through five setting pages: printer
 * selection (local or cloud), head/tail, print adjustment, counter and other settings. Each page
 * is bound to a part of the SetLayoutParam given as DataContext. Choosing a category puts the
 * matching page into ctrlPage. Leaving a page runs that page's ShowMessageBox check, and if the
 * check fails the old page is selected again. OK runs every check in turn, writes the print ticket
 * back for colour printers and closes with DialogResult true. When cloud print is enabled and the
 * device is not a colour printer, a one-minute timer refreshes the cloud printer list while that
 * page is idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using System.IO;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLPrint.LayoutList.Data;

namespace TELRIVIA.MLV5.MLPrint.LayoutList.UI.Dialog
{
	using static TELRIVIA.MLV5.MLPrint.Manager;
	public partial class SetLayout : ThemedWindowBase
	{
		#region RoutedCommand

		/// <summary>
		/// These command objects are static, so every SetLayout window shares them, while the
		/// Executed and CanExecute handlers below decide for this window whether each one may run.
		/// </summary>
		public static RoutedCommand UpdateCommand = new RoutedCommand();
		public static RoutedCommand OKCommand = new RoutedCommand();
		public static RoutedCommand PropertyCommand = new RoutedCommand();

		#endregion

		#region DependencyProperty

		/// <summary>
		/// Combo items for the print destination, with a private setter. Loaded fills it with every
		/// EnumPrintDestination value, and SetPrintDestinationFilter replaces it with a list that
		/// has no CloudPrinter item.
		/// </summary>
		public List<ComboBoxEditItem> PrintDestinationItems
		{
			get { return GetValue(PrintDestinationItemsProperty) as List<ComboBoxEditItem>; }
			private set { SetValue(PrintDestinationItemsProperty, value); }
		}
		public static readonly DependencyProperty PrintDestinationItemsProperty =
			DependencyProperty.Register("PrintDestinationItems", typeof(List<ComboBoxEditItem>), typeof(SetLayout), new PropertyMetadata(null));

		/// <summary>
		/// True only when the destination is CloudPrinter, the cloud page exists, that page's own
		/// TimerGridRefresh is null or stopped, and the page reports CanPeriodicUpdate. Any other
		/// case yields false, and the periodic tick then does nothing.
		/// </summary>
		public bool IsCanPeriodicUpdate
		{
			get
			{
				if (MyData != null && MyData.SelectPrinterParam.PrintDestination == EnumPrintDestination.CloudPrinter)
				{
					if (m_oSelectCloudPrinterPage != null)
					{
						if (m_oSelectCloudPrinterPage.TimerGridRefresh == null || !m_oSelectCloudPrinterPage.TimerGridRefresh.IsEnabled)
						{
							if (m_oSelectCloudPrinterPage.CanPeriodicUpdate)
								return true;
						}
					}
				}

				return false;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Steps run in order. The pages are created before DataContext is set and before
		/// ShowCategory runs, because MyData is read through DataContext and ShowCategory may place
		/// a page into ctrlPage.
		/// </summary>
		public SetLayout(string sLayoutFullPath, SetLayoutParam oParam, TELRIVIA.MLV5.Common.File.Data.MLFile oLayoutFile, TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalFile)
		{
			// Set when the cloud list is refreshed at start, and cleared again for colour
			// printers. It decides whether the periodic timer is started.
			var isEnabledCloudPrintXsetting = false;
			
			InitializeComponent();
			Title = GetString(Const.ResourceKeys.Window.Title);
			this.txtLayoutName.Text = System.IO.Path.GetFileName(sLayoutFullPath);

			var isExpansion = false;
			var isExpansionGlobal = false;
			// A file counts as an expansion file when its version is at least 7 in MLV6 format. A
			// null file leaves the flag false, and the result only configures the counter page.
			if (oLayoutFile != null)
				isExpansion = oLayoutFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);

			if (oGlobalFile != null)
				isExpansionGlobal = oGlobalFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);

			this.m_oSelectPrinterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter();
			this.m_oSetHeadTailPage = new TELRIVIA.MLV5.Common.Input.UI.PrintActionPages.SetHeadTailPage(
				oParam.BaseFolder, oParam.DesignSettings);
			this.m_oPrintAdjustPage = new TELRIVIA.MLV5.Common.Print.UI.PrintAdjustPanels.PrintAdjustPage();
			this.m_oSetCounterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SetCounter();
			this.m_oSetCounterPage.Expansion = isExpansion;
			this.m_oSetCounterPage.ExpansionGlobal = isExpansionGlobal;
			this.m_oSetOtherPage = new TELRIVIA.MLV5.Common.Input.UI.PrintActionPages.SetOtherPage(
				oParam.Printer, true, oParam.DesignSettings, oParam.InputSettings);

			//プレビューパラメータのデータコンテキストを設定
			this.DataContext = oParam;

			//カテゴリ選択の表示処理
			ShowCategory();

			//各Pageにデータコンテキストを設定
			m_oSelectPrinterPage.DataContext = MyData.SelectPrinterParam;
			// The head/tail page and the other-settings page share the same PrintOperationSettings
			// object.
			m_oSetHeadTailPage.DataContext = MyData.PrintOperationSettings;
			m_oPrintAdjustPage.DataContext = MyData.PrintAdjustParam;
			m_oSetCounterPage.DataContext = MyData.CounterItems;
			m_oSetOtherPage.DataContext = MyData.PrintOperationSettings;

			// The two thread IDs share the App prefix and differ only in the appended character.
			// They are passed to the cloud page at creation and on every refresh.
			m_sSasThreadId = App.GetSasThreadIDPrefix() + App.SasThreadIDCharacter;
			m_sSasDialogThreadId = App.GetSasThreadIDPrefix() + TELRIVIA.MLV5.MLPrint.Manager.App.SasDialogThreadIDCharacter;

			m_oSelectCloudPrinterPage = new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter(m_sSasThreadId, m_sSasDialogThreadId);
			m_oSelectCloudPrinterPage.DataContext = MyData.SelectPrinterParam;
			// The cloud page raises this event at the start and end of a refresh. The handler
			// drives the progress bar and m_bRunningAPI.
			m_oSelectCloudPrinterPage.UpdatePrinterEvent += new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter.UpdatePrintereDelegate(UpdatePrinterEvent);

			// With cloud print enabled, the printer list is fetched at once. Otherwise the
			// destination is forced to LocalPrinter and the cloud choice is removed from the combo
			// items.
			if (MyData.SelectPrinterParam.IsDisableCloudPrint == false)
			{
				m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId);
				isEnabledCloudPrintXsetting = true;
			}
			else
			{
				MyData.SelectPrinterParam.PrintDestination = EnumPrintDestination.LocalPrinter;
				this.SetPrintDestinationFilter();
			}

			//プリンター選択ページの表示後に実行する処理を登録
			if (MyData.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter)
			{
				// Colour printers keep a print ticket. The stored OutputPrintTicket is reused if
				// there is one; otherwise a ticket is built from the printer settings of the
				// currently selected printer.
				if (MyData.DesignSettings.OutputPrintTicket == null)
				{
					System.Drawing.Printing.PrinterSettings printSetting = oParam.DesignSettings.CreateOutputPrinterSettings(oParam.SelectPrinterParam.PrinterName, TELRIVIA.MLV5.MLPrint.Manager.Printer.GetDriverName(oParam.SelectPrinterParam.PrinterName));
					this.m_oPrintTicket = TELRIVIA.MLV5.MLPrint.Manager.Printer.ConvertPrinterSettingsToPrintTicker(printSetting);
				}
				else
				{
					this.m_oPrintTicket = MyData.DesignSettings.OutputPrintTicket;
				}

				// Each change of local printer rebuilds m_oPrintTicket from scratch, so driver
				// properties edited for an earlier printer are discarded.
				m_oSelectPrinterPage.PrinterSelectedChanged += new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter.PrinterSelectedChangedDelegate(m_oSelectPrinterPage_PrinterSelectedChanged);
				// Colour printers never start the periodic cloud refresh, even when cloud print is
				// enabled.
				isEnabledCloudPrintXsetting = false;
			}

			if (isEnabledCloudPrintXsetting == true)
			{
				// TimeSpan(0, 1, 0) is one minute. A DispatcherTimer ticks on the UI thread, so
				// the tick handler can touch controls directly.
				this._timerPeriodicUpdate = new System.Windows.Threading.DispatcherTimer();
				this._timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0);
				this._timerPeriodicUpdate.Tick += TimerProc_PeriodicUpdate;

				if (this._timerPeriodicUpdate != null)
				{
					this._timerPeriodicUpdate.Start();
				}
			}
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Null when DataContext is not a SetLayoutParam. Most members use it without a null check,
		/// so DataContext must stay a SetLayoutParam.
		/// </summary>
		private SetLayoutParam MyData
		{
			get { return this.DataContext as SetLayoutParam; }
		}

		#endregion Properties

		#region Events

		#region WindowEvents

		/// <summary>
		/// Layout widths are only known after load, so the width is computed here. For example,
		/// 100+4 for the label, 400+5 for the name, 80+4 for the second label and 150+4 for the
		/// drop-down give 747, and adding 22 gives 769, which exceeds 700 and becomes the window
		/// width.
		/// </summary>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			//カテゴリ選択の表示処理
			ShowCategory();

			//フォームの幅を調整する
			var iSetWidth =
				(this.lblLayoutName.ActualWidth + 4) +
				(this.txtLayoutName.ActualWidth + 5) +
				(this.lblLayoutName1.ActualWidth + 4) +
				(this.drpPrintDestination.ActualWidth + 4);
			iSetWidth = iSetWidth + 18 + 4;
			if (iSetWidth > 700)
				Width = iSetWidth;

			// This list holds every destination, including CloudPrinter.
			this.PrintDestinationItems = TELRIVIA.MLV5.Common.App.DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));

			// Subscribed here and removed in Unloaded, so the handler stays attached only while
			// the window is loaded.
			MyData.SelectPrinterParam.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MyData_PropertyChanged);

			// Focus is queued on the dispatcher so it is applied after the loading work has
			// finished.
			this.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.lstCategory.Focus();
				}));
		}

		private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
		{
			// Removing with a new delegate instance works because delegate equality compares the
			// target and the method.
			MyData.SelectPrinterParam.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MyData_PropertyChanged);

			m_oSelectCloudPrinterPage.UpdatePrinterEvent -= new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter.UpdatePrintereDelegate(UpdatePrinterEvent);
			
			if (this._timerPeriodicUpdate != null)
			{
				this._timerPeriodicUpdate.Stop();
			}
		}

		#endregion WindowEvents

		/// <summary>
		/// e.OldValue is the content of the list item being left. If that page's check fails, the
		/// old item is selected again through a queued call, and m_bCancel makes the change event
		/// raised by that reselection return at once. Because of that early return, ShowCategory is
		/// not called and ctrlPage keeps showing the page that failed.
		/// </summary>
		private void lstCategory_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			//ページが切り替わる場合は、ページの入力チェックメソッドを実行する

			if (m_bCancel)
			{
				// The flag is reset at once, so it swallows exactly one change event.
				m_bCancel = false;
				return;
			}
			//プリンター選択ページの場合
			if (lstSelectPrinter.Content.Equals(e.OldValue))
			{
				// The printer page is checked with whichever checker matches the current
				// destination, local or cloud.
				if (MyData.SelectPrinterParam.PrintDestination != EnumPrintDestination.CloudPrinter)
				{
					if (m_oSelectPrinterPage.ShowMessageBox(MyData.DesignSettings.DeviceType))
					{
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							this.m_bCancel = true;
							this.lstCategory.SelectedItem = lstSelectPrinter;
							lstSelectPrinter.Focus();
						}));

						return;
					}
				}
				else
				{
					if (m_oSelectCloudPrinterPage.ShowMessageBox(MyData.DesignSettings.DeviceType))
					{
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							this.m_bCancel = true;
							this.lstCategory.SelectedItem = lstSelectPrinter;
							lstSelectPrinter.Focus();
						}));

						return;
					}
				}
			}

			//ヘッド／テールページの場合
			else if (lstHeaderTail.Content.Equals(e.OldValue))
			{
				//入力チェックメソッド実行
				if (m_oSetHeadTailPage.ShowMessageBox())
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						this.m_bCancel = true;
						this.lstCategory.SelectedItem = lstHeaderTail;
						lstHeaderTail.Focus();
					}));

					return;
				}
			}

			//印字調整ページの場合
			else if (lstSetPrintAdjust.Content.Equals(e.OldValue))
			{
				//入力チェックメソッド実行
				if (m_oPrintAdjustPage.ShowMessageBox())
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						this.m_bCancel = true;
						this.lstCategory.SelectedItem = lstSetPrintAdjust;
						lstSetPrintAdjust.Focus();
					}));

					return;
				}
			}

			//カウンタ設定ページの場合
			else if (lstSetCounter.Content.Equals(e.OldValue))
			{
				//入力チェックメソッド実行
				if (m_oSetCounterPage.ShowMessageBox())
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						this.m_bCancel = true;
						this.lstCategory.SelectedItem = lstSetCounter;
						lstSetCounter.Focus();
					}));

					return;
				}
			}

			//その他設定ページの場合
			else if (lstOtherSetting.Content.Equals(e.OldValue))
			{
				//入力チェックメソッド実行
				if (m_oSetOtherPage.ShowMessageBox())
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						this.m_bCancel = true;
						this.lstCategory.SelectedItem = lstOtherSetting;
						lstOtherSetting.Focus();
					}));

					return;
				}
			}

			//カテゴリ選択の表示処理
			ShowCategory();
		}

		/// <summary>
		/// The ticket is rebuilt from the layout design settings of the newly selected printer. A
		/// null DataContext leaves the current ticket unchanged.
		/// </summary>
		private void m_oSelectPrinterPage_PrinterSelectedChanged()
		{
			SelectPrinterParam oPrinterParam = m_oSelectPrinterPage.DataContext as SelectPrinterParam;
			if (oPrinterParam != null)
			{
				System.Drawing.Printing.PrinterSettings printSetting = oPrinterParam.DesignSettings.LayoutDesignSettings.CreateOutputPrinterSettings(oPrinterParam.PrinterName, TELRIVIA.MLV5.MLPrint.Manager.Printer.GetDriverName(oPrinterParam.PrinterName));
				this.m_oPrintTicket = TELRIVIA.MLV5.MLPrint.Manager.Printer.ConvertPrinterSettingsToPrintTicker(printSetting);
			}
		}

		/// <summary>
		/// Only the PrintDestination property is handled. It swaps ctrlPage between the local and
		/// cloud printer pages and shows the cloud buttons only for CloudPrinter.
		/// </summary>
		private void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "PrintDestination")
			{
				if (MyData.SelectPrinterParam.PrintDestination != EnumPrintDestination.CloudPrinter)
				{
					ctrlPage.Content = m_oSelectPrinterPage;
					grdCloudButton.Visibility = System.Windows.Visibility.Collapsed;
					return;
				}

				ctrlPage.Content = m_oSelectCloudPrinterPage;
				grdCloudButton.Visibility = System.Windows.Visibility.Visible;
			}
		}

		#endregion Events

		#region Commands

		/// <summary>
		/// The current cloud selection is backed up before a forced refresh, which is called with
		/// true as the third argument.
		/// </summary>
		private void UpdateCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (m_oSelectCloudPrinterPage != null)
			{
				m_oSelectCloudPrinterPage.BackupSelectedItem();
				m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId, true);
			}
		}

		/// <summary>
		/// The command stays disabled while a cloud refresh is running, as signalled by
		/// UpdatePrinterEvent, and before the window is loaded.
		/// </summary>
		private void UpdateCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			if (this.m_bRunningAPI == true)
				return;

			if (IsLoaded)
			{
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// The driver properties dialog is owned by this window's handle. Because the ticket is
		/// passed by ref, edits stay in m_oPrintTicket and reach the design settings only on OK.
		/// </summary>
		private void PropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (m_oSelectPrinterPage != null)
			{
				if (m_oSelectPrinterPage.DataContext is SelectPrinterParam)
				{
					SelectPrinterParam oPrinterParam = m_oSelectPrinterPage.DataContext as SelectPrinterParam;
					IntPtr handle = new System.Windows.Interop.WindowInteropHelper(System.Windows.Window.GetWindow(this)).Handle;
					TELRIVIA.MLV5.MLPrint.Manager.Printer.GetPrinterDriverProperties(handle, oPrinterParam.PrinterName, ref m_oPrintTicket);
				}
			}
		}

		/// <summary>
		/// The command is enabled only after load, for colour-printer designs, and when
		/// Print.IsValidPrinter accepts the model of the current printer.
		/// </summary>
		private void PropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			if (IsLoaded == false)
				return;
			if (MyData.DesignSettings == null)
				return;
			if (MyData.DesignSettings.DeviceType != TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter)
				return;

			if (Print.IsValidPrinter(MyData.Printer.PrinterInfo.Device.Model, MyData.DesignSettings.DeviceType) == false)
				return;

			e.CanExecute = true;
		}

		/// <summary>
		/// The checks run in a fixed order: printer, head/tail, print adjust, counter, then other.
		/// The first check that fails returns with the dialog left open.
		/// </summary>
		private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (MyData.SelectPrinterParam.PrintDestination != EnumPrintDestination.CloudPrinter)
			{
				if (m_oSelectPrinterPage.ShowMessageBox(MyData.DesignSettings.DeviceType))
					return;
			}
			else
			{
				// For cloud printing, the check is skipped only when the displayed page is the
				// cloud page and it already has a printer selected. If another page is showing,
				// selectedPage is null and the check runs.
				var selectedPage = ctrlPage.Content as TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter;
				if (selectedPage == null || selectedPage.IsSelectedPrinter == false)
				{
					if (m_oSelectCloudPrinterPage.ShowMessageBox(MyData.DesignSettings.DeviceType))
						return;
				}
			}

			//入力チェックメソッド実行
			if (m_oSetHeadTailPage.ShowMessageBox())
				return;

			//入力チェックメソッド実行
			if (m_oPrintAdjustPage.ShowMessageBox())
				return;

			//入力チェックメソッド実行
			if (m_oSetCounterPage.ShowMessageBox())
				return;

			//入力チェックメソッド実行
			if (m_oSetOtherPage.ShowMessageBox())
				return;

			// The ticket is written back only here, so closing the window any other way leaves
			// OutputPrintTicket as it was.
			if (MyData.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter)
			{
				MyData.DesignSettings.OutputPrintTicket = m_oPrintTicket;
			}

			this.DialogResult = true;
			Close();
		}

		/// <summary>
		/// OK is enabled as soon as the window has loaded; validation happens in the Executed
		/// handler instead.
		/// </summary>
		private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			if (IsLoaded)
				e.CanExecute = true;
		}

		#endregion Commands

		#region ==Method==

		/// <summary>
		/// カテゴリの表示処理
		/// </summary>
		private void ShowCategory()
		{
			// The property button is hidden first and shown again only on the printer page for
			// colour printers, so every other page leaves it hidden.
			btnProperty.Visibility = System.Windows.Visibility.Collapsed;

			//選択項目の取得
			var oContent = lstCategory.SelectedItem;
			// With no item selected, nothing changes: ctrlPage, the guide text and HelpId keep
			// their previous values.
			if (oContent != null)
			{
				//プリンター選択ページの場合
				if (oContent.Equals(lstSelectPrinter))
				{
					//ヘルプ表示文言を変更する
					dlgContent.GuideText = GetString(Const.ResourceKeys.GuideText.SelectPrinter);

					if (MyData.SelectPrinterParam.PrintDestination != EnumPrintDestination.CloudPrinter)
					{
						//各ページの表示処理
						ctrlPage.Content = m_oSelectPrinterPage;
						grdCloudButton.Visibility = System.Windows.Visibility.Collapsed;
					}
					else
					{
						//各ページの表示処理
						ctrlPage.Content = m_oSelectCloudPrinterPage;
						grdCloudButton.Visibility = System.Windows.Visibility.Visible;
					}

					if (MyData.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter)
					{
						btnProperty.Visibility = System.Windows.Visibility.Visible;
					}

					// The destination selector is shown only when cloud print is enabled, since
					// local printing is the only choice otherwise.
					if (MyData.SelectPrinterParam.IsDisableCloudPrint == false)
					{
						grdPrintDestination.Visibility = System.Windows.Visibility.Visible;
					}
					else
					{
						grdPrintDestination.Visibility = System.Windows.Visibility.Collapsed;
					}

					//ヘルプキーを切り替える
					HelpId = "MLPrint_Dialog_Setting_SetLayout_SelectPrinter";
				}
				//ヘッド／テールページの場合
				else if (oContent.Equals(lstHeaderTail))
				{
					//ヘルプ表示文言を変更する
					dlgContent.GuideText = GetString(Const.ResourceKeys.GuideText.HeaderTail);

					//各ページの表示処理
					ctrlPage.Content = m_oSetHeadTailPage;
					// Pages other than printer selection hide both the cloud buttons and the
					// destination selector.
					grdCloudButton.Visibility = System.Windows.Visibility.Collapsed;
					grdPrintDestination.Visibility = System.Windows.Visibility.Collapsed;

					//ヘルプキーを切り替える
					HelpId = "MLPrint_Dialog_Setting_SetLayout_SetHeadTail";
				}
				//印字調整ページの場合
				else if (oContent.Equals(lstSetPrintAdjust))
				{
					//ヘルプ表示文言を変更する
					dlgContent.GuideText = GetString(Const.ResourceKeys.GuideText.SetPrintAdjust);

					//各ページの表示処理
					ctrlPage.Content = m_oPrintAdjustPage;

					grdPrintDestination.Visibility = System.Windows.Visibility.Collapsed;
					grdCloudButton.Visibility = System.Windows.Visibility.Collapsed;

					//ヘルプキーを切り替える
					HelpId = "MLPrint_Dialog_Setting_SetLayout_PrintAdjust";
				}

				//カウンタ設定ページの場合
				else if (oContent.Equals(lstSetCounter))
				{
					//ヘルプ表示文言を変更する
					dlgContent.GuideText = GetString(Const.ResourceKeys.GuideText.SetCounter);

					//各ページの表示処理
					ctrlPage.Content = m_oSetCounterPage;
					grdCloudButton.Visibility = System.Windows.Visibility.Collapsed;

					grdPrintDestination.Visibility = System.Windows.Visibility.Collapsed;

					//ヘルプキーを切り替える
					HelpId = "MLPrint_Dialog_Setting_SetLayout_Counter";
				}

				//その他設定ページの場合
				else if (oContent.Equals(lstOtherSetting))
				{
					//ヘルプ表示文言を変更する
					dlgContent.GuideText = GetString(Const.ResourceKeys.GuideText.OtherSetting);

					//各ページの表示処理
					ctrlPage.Content = m_oSetOtherPage;
					grdCloudButton.Visibility = System.Windows.Visibility.Collapsed;

					grdPrintDestination.Visibility = System.Windows.Visibility.Collapsed;

					//ヘルプキーを切り替える
					HelpId = "MLPrint_Dialog_Setting_SetLayout_Other";
				}
			}
		}

		/// <summary>
		/// 印刷先の設定可能条件を反映する
		/// </summary>
		private void SetPrintDestinationFilter()
		{
			// The method runs from the constructor after DataContext is set, and returns without
			// doing anything if DataContext is not a SetLayoutParam.
			if (this.MyData == null)
				return;

			var items = TELRIVIA.MLV5.Common.App.DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
			// The filter keeps every item except the one whose Tag is CloudPrinter, and it relies
			// on each item's Tag holding an EnumPrintDestination.
			Predicate<ComboBoxEditItem> oComboBoxFilter = o => EnumPrintDestination.CloudPrinter != (EnumPrintDestination)o.Tag;

			//filter クラウドが無効な場合
			if (this.MyData.SelectPrinterParam.PrintDestination == EnumPrintDestination.CloudPrinter)
			{
				// A destination that is no longer offered is replaced by LocalPrinter, so the
				// combo never holds a value missing from its items.
				this.MyData.SelectPrinterParam.PrintDestination = EnumPrintDestination.LocalPrinter;
			}

			if (oComboBoxFilter != null)
				items = items.Where(o => oComboBoxFilter(o)).ToList();

			PrintDestinationItems = items;
		}

		/// <summary>
		/// bStart is true when a refresh begins and false when it ends. While it is true, the
		/// progress bar is visible, the update button is disabled and UpdateCommandCanExecute
		/// reports false.
		/// </summary>
		private void UpdatePrinterEvent(bool bStart)
		{
			this.pbeCloudPrinterProgress.Visibility = bStart ? Visibility.Visible : Visibility.Collapsed;
			this.btnUpdate.IsEnabled = !bStart;

			this.m_bRunningAPI = bStart;
		}

		#endregion ==Method==

	#region ==Periodic Update==

		/// <summary>
		/// Null unless the constructor started it. Unloaded stops it.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer _timerPeriodicUpdate;


		/// <summary>
		/// The tick refreshes only while IsCanPeriodicUpdate holds, so it does nothing when the
		/// destination is not cloud or the cloud page's own refresh timer is running.
		/// </summary>
		private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
		{
			if (this.IsCanPeriodicUpdate)
			{
				// CanExecute is re-evaluated on every tick so command-bound buttons follow the
				// refresh state.
				System.Windows.Input.CommandManager.InvalidateRequerySuggested();

				if (m_oSelectCloudPrinterPage != null)
				{
					m_oSelectCloudPrinterPage.RefreshPrinters(m_sSasThreadId, m_sSasDialogThreadId, true);
				}
			}
		}

	#endregion ==Periodic Update==

		/// <summary>
		/// Help opens for the HelpId that ShowCategory last set. Any exception is passed to
		/// HandleException instead of leaving the handler.
		/// </summary>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				MLPrint.Manager.App.ShowHelp(this.HelpId);
			}
			catch (System.Exception ex)
			{
				HandleException(ex);
			}
		}
	}
}


namespace TELRIVIA.MLV5.MLPrint.LayoutList.UI.Dialog
{
	partial class SetLayout
	{
		#region field

		//プリンタ選択ページ
		private TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter m_oSelectPrinterPage;

		//プリンタ選択ページ
		private TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectCloudPrinter m_oSelectCloudPrinterPage;

		//ヘッド／テールページ
		private TELRIVIA.MLV5.Common.Input.UI.PrintActionPages.SetHeadTailPage m_oSetHeadTailPage;

		//印字調整ページ
		private TELRIVIA.MLV5.Common.Print.UI.PrintAdjustPanels.PrintAdjustPage m_oPrintAdjustPage;

		//カウンタ設定ページ
		private TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SetCounter m_oSetCounterPage;

		//その他設定ページ
		private TELRIVIA.MLV5.Common.Input.UI.PrintActionPages.SetOtherPage m_oSetOtherPage;

		//キャンセルフラグ
		private bool m_bCancel;

		// sasスレッドのID
		private string m_sSasThreadId;
		private string m_sSasDialogThreadId;

		// 設定取得中かどうかのフラグ
		private bool m_bRunningAPI;

		/// <summary>
		/// The ticket is used only for colour printers. The constructor sets it, a printer change
		/// or the driver dialog replaces or edits it, and OK copies it to OutputPrintTicket.
		/// </summary>
		private System.Printing.PrintTicket m_oPrintTicket;

		private bool _canPeriodicUpdate = true;

		#endregion field


		#region Constants

		/// <summary>
		/// The new modifier hides the base window's Const, so GetString calls in this class resolve
		/// these keys.
		/// </summary>
		private new class Const
		{
			#region Nested Types

			public struct ResourceKeys
			{
				#region Nested Types

				public struct GuideText
				{
					#region Constants

					public const string SelectPrinter = "GuideText.SelectPrinter";
					public const string HeaderTail = "GuideText.HeaderTail";
					public const string SetPrintAdjust = "GuideText.SetPrintAdjust";
					public const string SetCounter = "GuideText.SetCounter";
					public const string OtherSetting = "GuideText.OtherSetting";

					#endregion Constants
				}

				public struct Window
				{
					#region Constants

					public const string Title = "Window.Title";

					#endregion Constants
				}

				#endregion Nested Types
			}

			#endregion Nested Types
		}

		#endregion Constants
	}
}
