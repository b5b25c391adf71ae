/*
 * A printer-selection dialog that closes with DialogResult true and leaves the chosen printer's
 * PrinterInfo as its DataContext. The settings constructor shows a search area drop-down, a name
 * box and a result list. ShowRecord fills that list from Manager.Printer, filtered by area,
 * end-of-support option, name and ML file format and version. The SelectPrinterParam constructor
 * hides the search parts and shows an embedded driver list instead. ShowButton and OnSelected
 * branch on m_oSettings.DeviceType, not on which constructor ran: the list selection counts for
 * TelriviaPrinter, PrinterName for other types. OK and both double-click paths end in OnSelected,
 * and the one-time Loaded handler preselects the current model and sets focus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages;
using TELRIVIA.MLV5.Controls;
using System.Drawing.Printing;
namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SelectPrinter.xaml the visual logical
    /// </summary>
    public partial class SelectPrinter : ThemedWindowBase
    {
        #region ========== member variables ==========

        /// <summary>
        /// designated button enabled command
        /// </summary>
        public static RoutedCommand PropertyCommand = new RoutedCommand();

        /// <summary>
        /// Source of DeviceType, which picks the OK and selection logic, and of PrinterModel, which
        /// picks the initial area and list item.
        /// </summary>
        private DesignSettings m_oSettings;
        /// <summary>
        /// When true, SelectCurrentSettingPrinter leaves the list unselected even if the current
        /// model is present.
        /// </summary>
        private bool m_bUnselectPrinter;
        /// <summary>
        /// ML
        /// </summary>
        private EnumMLFileFormat? m_eMLFileFormat;

        /// <summary>
        /// ML
        /// </summary>
        private EnumMLFileVersion? m_eMLFileVersion;
        #endregion

        #region ========== constructor ==========

        /// <summary>
        /// constructor
        /// </summary>
        public SelectPrinter(DesignSettings oSettings, bool bUnselectPrinter=false, EnumMLFileFormat? eMLFileFormat = null, EnumMLFileVersion? eMLFileVersion = null)
        {
            InitializeComponent();

            this.m_oSettings = oSettings;
            this.m_bUnselectPrinter = bUnselectPrinter;
            this.m_eMLFileFormat = eMLFileFormat;
            this.m_eMLFileVersion = eMLFileVersion;
            this.Title = base.GetString("Window.Title");

            // Search mode: the expander and result list are shown and the driver control is hidden
            // but still takes space.
            this.expSearch.Visibility = Visibility.Visible;
            this.lstSearchResult.Visibility = Visibility.Visible;
            this.ctlSelectPrinter.Visibility = Visibility.Hidden;

            // Fills the list and sets OK before Loaded, so SelectCurrentSettingPrinter has items
            // to match when the window first loads.
            this.ShowInitial();

        }



        /// <summary>
        /// Driver mode leaves m_eMLFileFormat and m_eMLFileVersion null and m_bUnselectPrinter
        /// false, so ShowRecord falls back to the open file's format and version.
        /// </summary>
        public SelectPrinter(SelectPrinterParam oParam)
        {
            InitializeComponent();

            this.m_oSettings = oParam.DesignSettings;
            this.Title = base.GetString("WindowPrinterDrv.Title");

            this.ctlContent.GuideText = base.GetString("HeaderPrinterDrv.GuideText");

            this.expSearch.Visibility = Visibility.Collapsed;
            this.lstSearchResult.Visibility = Visibility.Collapsed;
            this.ctlSelectPrinter.Visibility = Visibility.Visible;
            // ShowButton and OnSelected read PrinterName from this DataContext, so it must be a
            // SelectPrinterParam for OK to work in this mode.
            this.ctlSelectPrinter.DataContext = oParam;

            // A double-click inside the embedded control finishes the dialog through the same
            // OnSelected path as OK.
            this.ctlSelectPrinter.PrinterDoubleClick += new TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages.SelectPrinter.PrinterDoubleClickDelegate(this.ctlSelectPrinter_PrinterDoubleClick);

            this.ShowInitial();

        }

        /// <summary>
        /// Set by the Loaded handler so that preselection and focus happen only on the first Loaded
        /// event.
        /// </summary>
        private bool IsInitialLoaded
        {
            get;
            set;
        }


        private SelectPrinterParam MyData
        {
            get { return base.DataContext as SelectPrinterParam; }
        }
        #endregion

        #region ========== member methods ==========

        /// <summary>
        /// Does nothing unless the window reports IsInitialized; otherwise it rebuilds the list as
        /// an initial call, which may switch the area, then refreshes OK.
        /// </summary>
        private void ShowInitial()
        {
            if (!this.IsInitialized) { return; }

            this.ShowRecord(true);
            this.ShowButton();
        }



        /// <summary>
        /// Selects the single list item whose BasicInfo.Model equals
        /// Manager.Design.Settings.PrinterModel; the m_oSettings checks only decide whether to try.
        /// </summary>
        private void SelectCurrentSettingPrinter()
        {
            try
            {
                if (this.lstSearchResult.ItemsSource == null) { return; }
                if (!(this.lstSearchResult.ItemsSource is IEnumerable<SearchResultItem>)) { return; }
                if (this.m_oSettings == null) { return; }
                if (string.IsNullOrWhiteSpace(this.m_oSettings.PrinterModel)) { return; }
                if (this.m_bUnselectPrinter) { return; }

                IEnumerable<SearchResultItem> enmrResultItem = ((this.lstSearchResult.ItemsSource) as IEnumerable<SearchResultItem>).Where(oItem => oItem != null && oItem.Printer != null && oItem.Printer.BasicInfo != null && oItem.Printer.BasicInfo.Model == Manager.Design.Settings.PrinterModel);

                // Zero or several matching items leave the current selection unchanged.
                if (enmrResultItem == null || enmrResultItem.Count() != 1) { return; }

                this.lstSearchResult.SelectedItem = enmrResultItem.First();

                // Scrolling is queued at DataBind priority so it runs after the selection change
                // has been processed by the list.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.lstSearchResult.ScrollIntoView(this.lstSearchResult.SelectedItem);
                }), System.Windows.Threading.DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Switches the area drop-down to the overseas item when the current model's printer has
        /// Country "foreign"; any other country keeps the area already chosen.
        /// </summary>
        private void SelectCurrentSettingArea()
        {
            // check
            if (this.m_oSettings == null) { return; }
            if (string.IsNullOrWhiteSpace(this.m_oSettings.PrinterModel)) { return; }

            // get current printer
            Common.Printer.Printer oPrinter = Manager.Printer.Printers[this.m_oSettings.PrinterModel];

            // check
            if (oPrinter == null || !oPrinter.HasPrinterInfo) { return; }

            // Case-sensitive exact comparison; a null Country would throw here.
            if (oPrinter.BasicInfo.Country.Equals("foreign"))
                this.drpSearchArea.SelectedItem = this.drpItemOversea;

        }

        /// <summary>
        /// OK state follows the same rules OnSelected checks, so OK is enabled only when OnSelected
        /// has something to use.
        /// </summary>
        private void ShowButton()
        {
            if (!this.IsInitialized) { return; }

            if (this.m_oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // Exactly one selected item enables OK; none or several disable it.
                if (this.lstSearchResult.SelectedItems.Count == Convert.ToInt32(1))
                {
                    this.btnOK.IsEnabled = true;
                }
                else
                {
                    this.btnOK.IsEnabled = false;
                }
            }
            else
            {
                // If the embedded control's DataContext is not a SelectPrinterParam, the button
                // keeps its previous state.
                SelectPrinterParam oParam = this.ctlSelectPrinter.DataContext as SelectPrinterParam;

                if (oParam != null)
                {
                    if (LibString.IsEmpty(oParam.PrinterName))
                    {
                        this.btnOK.IsEnabled = false;
                    }
                    else
                    {
                        this.btnOK.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the result list from the current area, name text and ML file settings; it is
        /// called on startup and on each search.
        /// </summary>
        private void ShowRecord(bool bInitial = false)
        {
            // With no area item selected the list is cleared and nothing else runs, including the
            // initial area adjustment.
            if (!(this.drpSearchArea.SelectedItem is ComboBoxEditItem))
            {
                this.lstSearchResult.ItemsSource = null;
                return;
            }

            // get search name
            string sSearchName;
            // An empty name becomes string.Empty, and IndexOf("") returns 0, so every printer
            // passes the name filter.
            if (this.txtSearchName.EditValue == null || string.IsNullOrEmpty(this.txtSearchName.EditValue.ToString()))
                sSearchName = string.Empty;
            else
                sSearchName = this.txtSearchName.EditValue.ToString();

            #region There is no printer
            Common.Printer.Printer[] aPrinters = null;

            // check printer count
            if (!Manager.Printer.HasPrinters)
            {
                this.lstSearchResult.ItemsSource = null;
                return;
            }

            // End-of-support models are included when the option is on or the temporary flag is
            // set; the same rule is repeated for the domestic and overseas arrays.
            if (Manager.App.OptionData.BasicSetting.DisplayEndOfSupportPrinterModel || Manager.App.TemporaryEnableEndOfSupportPrinter)        // check "End of Support Printer Display" menu state
                aPrinters = Manager.Printer.Printers.ValidatePrinters();
            else
                aPrinters = Manager.Printer.Printers.ValidateNonEndOfSupportPrinters();
            #endregion

            // Runs before the area is read below, so the first list is built for the area of the
            // current printer.
            if (bInitial)
                this.SelectCurrentSettingArea();

            #region Set each ML data
            EnumMLFileFormat eFileFormat;
            int iFileVersionMajor;

            // The constructor's format and version are used only when both were given; otherwise
            // the open file's settings or GetFileFormatFileVersion supply them, taking Item3 as
            // the major version.
            if (this.m_eMLFileFormat.HasValue && this.m_eMLFileVersion.HasValue)
            {
                eFileFormat = m_eMLFileFormat.Value;
                iFileVersionMajor = (int)m_eMLFileVersion.Value;
            }
            else
            {
                if (Manager.File.MLFile.FileInfoSettings != null)
                {
                    eFileFormat = Manager.File.MLFile.FileInfoSettings.FileFormat;
                    iFileVersionMajor = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
                }
                else
                {
                    var tplFileVersion = Manager.File.MLFile.GetFileFormatFileVersion();
                    eFileFormat = tplFileVersion.Item1;
                    iFileVersionMajor = tplFileVersion.Item3;
                }
            }
            #endregion

            ObservableCollection<SearchResultItem> oList = new ObservableCollection<SearchResultItem>();

            #region List add

            ComboBoxEditItem drpItem = (ComboBoxEditItem)this.drpSearchArea.SelectedItem;

            #region all
            // Three branches: the all item uses aPrinters, the domestic item uses the Ja arrays,
            // and any other item is treated as overseas.
            if (this.drpItemAll.Equals(drpItem))
            {
                IEnumerable<Common.Printer.Printer> enmrPrinters = aPrinters.Where(oItem =>
                {
                    // Case-sensitive substring match on the display name; for example, a search of
                    // "AB" keeps "XAB-1" because IndexOf returns 1.
                    return (!(oItem.BasicInfo.Name.ToString().IndexOf(sSearchName) == -1));
                });

                // limit by issue version.
                enmrPrinters = Manager.Printer.Printers.GetPrintersLimitedByFileVersion(enmrPrinters.ToArray(), eFileFormat, iFileVersionMajor);

                foreach (Common.Printer.Printer oPrinter in enmrPrinters)
                {
                    oList.Add(new SearchResultItem(oPrinter));
                }
            }
            #endregion

            #region domestic
            else if (this.drpItemDomestic.Equals(drpItem))
            {
                Common.Printer.Printer[] aSpecificPrinters;
                if (Manager.App.OptionData.BasicSetting.DisplayEndOfSupportPrinterModel || Manager.App.TemporaryEnableEndOfSupportPrinter)
                    aSpecificPrinters = Manager.Printer.Printers.JaPrinters;
                else
                    aSpecificPrinters = Manager.Printer.Printers.JaNonEndOfSupportPrinters;

                IEnumerable<Common.Printer.Printer> enmrPrinters = aSpecificPrinters.Where<Common.Printer.Printer>(oItem =>
                {
                    return (!(oItem.BasicInfo.Name.ToString().IndexOf(sSearchName) == -1));
                });

                // limit by issue version.
                enmrPrinters = Manager.Printer.Printers.GetPrintersLimitedByFileVersion(enmrPrinters.ToArray(), eFileFormat, iFileVersionMajor);

                foreach (Common.Printer.Printer oPrinter in enmrPrinters)
                {
                    oList.Add(new SearchResultItem(oPrinter));
                }
            }
            #endregion
            #region overseas
            else
            {
                Common.Printer.Printer[] aSpecificPrinters;
                if (Manager.App.OptionData.BasicSetting.DisplayEndOfSupportPrinterModel || Manager.App.TemporaryEnableEndOfSupportPrinter)
                    aSpecificPrinters = Manager.Printer.Printers.ForeignPrinters;
                else
                    aSpecificPrinters = Manager.Printer.Printers.ForeignNonEndOfSupportPrinters;

                IEnumerable<Common.Printer.Printer> enmrPrinters = aSpecificPrinters.Where(oItem =>
                {
                    return (!(oItem.BasicInfo.Name.ToString().IndexOf(sSearchName) == -1));
                });

                // limit by issue version.
                enmrPrinters = Manager.Printer.Printers.GetPrintersLimitedByFileVersion(enmrPrinters.ToArray(), eFileFormat, iFileVersionMajor);

                foreach (Common.Printer.Printer oPrinter in enmrPrinters)
                {
                    oList.Add(new SearchResultItem(oPrinter));
                }
            }
            #endregion
            #endregion

            // A new collection replaces ItemsSource on every call.
            this.lstSearchResult.ItemsSource = oList;
        }




        #region ========== method on handler event ==========

        /// <summary>
        /// The process of selected.
        /// </summary>
        private void OnSelected()
        {
            // Shared by OK and both double-click handlers; it sets DialogResult true, which closes
            // the dialog, unless an early return or exception stops it.
            try
            {
                #region 正更新処理
                // Several selected items or none return without closing.
                if (this.m_oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    if (this.lstSearchResult.SelectedItems == null || this.lstSearchResult.SelectedItems.Count <= 0)
                    {
                        return;
                    }

                    if (this.lstSearchResult.SelectedItems.Count > 1)
                    {
                        return;
                    }

                    SearchResultItem oPrinter = this.lstSearchResult.SelectedItems[0] as SearchResultItem;

                    if (oPrinter != null)
                    {
                        // The selection is handed back by making the chosen printer's PrinterInfo
                        // the window's DataContext.
                        this.DataContext = oPrinter.Printer.PrinterInfo;
                    }
                }
                else
                {
                    SelectPrinterParam oParam = this.ctlSelectPrinter.DataContext as SelectPrinterParam;

                    if (oParam != null)
                    {
                        // Driver mode queries the installed printer by name through
                        // System.Drawing.Printing; if IsValid is false, DataContext is not changed
                        // but DialogResult is still set.
                        PrinterSettings oPrinterSettings = new PrinterSettings();

                        oPrinterSettings.PrinterName = oParam.PrinterName;

                        if (oPrinterSettings.IsValid)
                        {
                            // PaperSize is in hundredths of an inch, so /100*25.4 gives
                            // millimetres; for example, 400 becomes 4 in, then 101.6, then 102 mm.
                            double dBWidth = Math.Round((double)oPrinterSettings.DefaultPageSettings.PaperSize.Width / 100.0 * 25.4);
                            double dBHeight = Math.Round((double)oPrinterSettings.DefaultPageSettings.PaperSize.Height / 100.0 * 25.4);
                            // Converts dots per inch to dots per millimetre, rounded to two
                            // places; for example, 203 dpi gives 7.99.
                            double dBDpm = Math.Round(Convert.ToDouble(oPrinterSettings.DefaultPageSettings.PrinterResolution.X) / 25.4, 2);

                            // The entry from the shared Manager.Printer.Printers collection is
                            // modified in place, and Dpm is assigned before the MM2Dot conversions
                            // on the same Device.
                            Common.Printer.Printer oPrinter = Manager.Printer.Printers[oParam.PrinterName];
                            if (oPrinter != null)
                            {
                                oPrinter.PrinterInfo.Device.Dpm = dBDpm;
                                oPrinter.PrinterInfo.Area.Width = oPrinter.PrinterInfo.Device.MM2Dot(dBWidth);
                                oPrinter.PrinterInfo.Area.Height = oPrinter.PrinterInfo.Device.MM2Dot(dBHeight);
                                this.DataContext = oPrinter.PrinterInfo;
                            }
                        }
                    }
                }
                #endregion

                base.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any failure goes to HandleException with true, and DialogResult is left unset.
                HandleException(ex, true);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.OnSelected();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.ShowRecord();
            this.ShowButton();
        }
        /// <summary>
        /// Only a left double-click whose hit point lies inside a ListBoxEditItem selects; clicks
        /// on empty space or other parts of the list are ignored.
        /// </summary>
        private void lstSearchResult_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            DependencyObject oUIElement = this.lstSearchResult.InputHitTest(e.GetPosition(this.lstSearchResult)) as DependencyObject;

            if (oUIElement == null)
            {
                return;
            }

            if (LayoutHelper.FindParentObject<ListBoxEditItem>(oUIElement) == null)
            {
                return;
            }
            this.OnSelected();
        }
        /// <summary>
        /// Each selection change updates OK against the one-item rule.
        /// </summary>
        private void lstSearchResult_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            this.ShowButton();
        }

        void ctlSelectPrinter_PrinterDoubleClick()
        {
            this.OnSelected();
        }

        #endregion
        #endregion

        /// <summary>
        /// The flag makes this run once even if Loaded fires again, and the finally block sets it
        /// even when preselection throws.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsInitialLoaded)
            {
                try
                {
                    SelectCurrentSettingPrinter();

                    // Telrivia devices focus the first element in the search expander; other types
                    // focus the embedded "lstPrinter" list.
                    if (this.m_oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                        this.expSearch.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    else
                    {
                        // PrinterDriverSelecter listbox focus
                        ListBoxEditBase oListBox = this.ctlSelectPrinter.FindName("lstPrinter") as ListBoxEditBase;
                        if (oListBox != null)
                        {
                            // Focus is deferred through the dispatcher rather than set during
                            // Loaded.
                            Dispatcher.BeginInvoke(new Action(() => { oListBox.Focus(); }));
                        }
                    }
                }
                finally
                {
                    IsInitialLoaded = true;
                }
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
    }

    #region class SearchResultItem

    /// <summary>
    /// a structure retains the search results
    /// </summary>
    public class SearchResultItem
    {
        /// <summary>
        /// image
        /// </summary>
        public BitmapImage BitmapImage { get; private set; }

        /// <summary>
        /// model name
        /// </summary>
        public string ModelName { get; private set; }

        /// <summary>
        /// description visibility
        /// </summary>
        public Visibility DescriptionVisibility { get; private set; }

        /// <summary>
        /// description
        /// </summary>
        public string DescriptionText { get; private set; }

        /// <summary>
        /// printer
        /// </summary>
        public Common.Printer.Printer Printer { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        public SearchResultItem(Common.Printer.Printer oPrinter)
        {
            // ModelName stays null when BasicInfo.Name is null.
            this.BitmapImage = oPrinter.PrinterImage;

            if (oPrinter.BasicInfo.Name != null)
                this.ModelName = oPrinter.BasicInfo.Name.ToString();

            // A missing or empty description sets Hidden, not Collapsed, so the description keeps
            // its layout space.
            if (oPrinter.BasicInfo.Description != null && !string.IsNullOrEmpty(oPrinter.BasicInfo.Description.ToString()))
            {
                this.DescriptionVisibility = Visibility.Visible;
                this.DescriptionText = oPrinter.BasicInfo.Description.ToString();
            }
            else
            {
                this.DescriptionVisibility = Visibility.Hidden;
                this.DescriptionText = string.Empty;
            }

            this.Printer = oPrinter;
        }
    }
    #endregion
}
