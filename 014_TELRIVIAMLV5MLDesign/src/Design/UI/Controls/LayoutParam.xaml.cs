/*
 * Edits a label layout's sheet settings (printer model, sheet or paper type, sensor type, sheet
 * size, paper source, orientation and a global info file) and writes the choices into a
 * DesignSettings object taken from DataContext. The control runs in one of two modes. Sensor mode
 * applies when IsEditOptionMode is set or when the device type is the one UpdateVisibleControl
 * tests first; sheet entries then come from printer templates, and the sensor list is tied to the
 * sheet choice. Driver mode applies otherwise; sheet entries and paper sources then come from the
 * Windows printer driver, and sizes come from PaperSize values. Most refresh paths must rebuild
 * lists first, then select entries, then recompute spinner limits, because each step reads the
 * combo selection the previous step set. DataContext must be a DesignSettings before Loaded runs,
 * because nearly every method reads m_oDesignSettings.
 */
using DevExpress.Data;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

#nullable disable
namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
  using Manager = TELRIVIA.MLV5.MLDesign.Manager;
  public partial class LayoutParam : LingualUserControl
  {
    /// <summary>
    /// Sheet entries shown in drpSheetType. One list instance is reused: each rebuild clears and
    /// refills it, then assigns it again as ItemsSource.
    /// </summary>
    private List<SheetItem> m_oSheetItems = new List<SheetItem>();
    /// <summary>
    /// Sensor entries shown in drpSensorType, filled from the current printer's sensor flags and,
    /// for variable label sheets, limited to the journal label sensor.
    /// </summary>
    private List<SensorItem> m_oSensorItems = new List<SensorItem>();
    /// <summary>
    /// Paper source entries from the printer driver, shown in drpSourceType in driver mode.
    /// </summary>
    private List<PaperSourceItem> m_oPaperSourceItems = new List<PaperSourceItem>();
    /// <summary>
    /// Holds the unit choices offered to the XAML; the constructor fills it from
    /// EnumCoordinateUnit.
    /// </summary>
    public static readonly DependencyProperty UnitTypeItemsProperty = DependencyProperty.Register(nameof (UnitTypeItems), typeof (List<ComboBoxEditItem>), typeof (LayoutParam), new PropertyMetadata((PropertyChangedCallback) null));
    /// <summary>
    /// The DesignSettings taken from DataContext in grdRoot_DataContextChanged; it stays null until
    /// a DesignSettings is assigned.
    /// </summary>
    private DesignSettings m_oDesignSettings;
    /// <summary>
    /// Absolute path checked by the previous bteGlobalInfoFile_Validate call, so an unchanged path
    /// can reuse the cached result instead of loading the file again.
    /// </summary>
    private string m_sOldDoValidateGlobalFilePath = string.Empty;
    /// <summary>
    /// Error text from the last real check of the global info file; an empty string means that
    /// check passed.
    /// </summary>
    private string m_sOldGlobalFilePathValidationError = string.Empty;
    /// <summary>
    /// Defaults to true; the getter is private, so only this class and XAML bindings can read it.
    /// </summary>
    public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register(nameof (IsDefault), typeof (bool), typeof (LayoutParam), new PropertyMetadata((object) true));

    public LayoutParam()
    {
      this.InitializeComponent();
      // Fills the combo items after InitializeComponent so the XAML elements exist when the
      // property value is set.
      this.UnitTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof (EnumCoordinateUnit));
    }

    public List<ComboBoxEditItem> UnitTypeItems
    {
      get => this.GetValue(LayoutParam.UnitTypeItemsProperty) as List<ComboBoxEditItem>;
      private set => this.SetValue(LayoutParam.UnitTypeItemsProperty, value);
    }

    public bool IsDefault
    {
      private get => (bool) this.GetValue(LayoutParam.IsDefaultProperty);
      set => this.SetValue(LayoutParam.IsDefaultProperty, (object) value);
    }

    public bool IsEditOptionMode { get; set; }

    public bool IsOptionSensorTypeCompatible { get; set; }

    public FormatFileVersionData FormatFileVersionData { get; set; }

    /// <summary>
    /// Returns true when the user must fix something before the layout is accepted, after showing a
    /// message or moving focus; false means the checks passed. The spinner values are written into
    /// the sheet settings even when a check fails. The size range checks run only for multiple
    /// layouts, and they use the minimums from DesignSettings and the current spinner maximums.
    /// </summary>
    public bool ShowMessageBox()
    {
      // The global info file check only counts while its editor is visible; on failure, focus
      // moves there so the user sees the error.
      if (this.bteGlobalInfoFile.Visibility == Visibility.Visible && this.bteGlobalInfoFile.ShowMessageBox())
      {
        this.bteGlobalInfoFile.Focus();
        return true;
      }
      this.m_oDesignSettings.SheetSettings.SheetHeight = this.spnSizeH.Value;
      this.m_oDesignSettings.SheetSettings.SheetWidth = this.spnSizeW.Value;
      if (this.m_oDesignSettings.MultipleSettings.IsMultiple)
      {
        string Explanation;
        decimal sheetWidthMin = this.m_oDesignSettings.GetSheetWidthMin(true);
        decimal doubleMaxValue = Convert.ToDecimal(this.spnSizeW.MaxValue);
        // Width must lie between GetSheetWidthMin(true) and the MaxValue that SetValidationRange
        // or Loaded set on the spinner; any result other than OK shows the explanation and stops
        // the check.
        if (LibUI.ValidateNumber((object) this.spnSizeW.Value, new decimal?(), new decimal?(), new decimal?(sheetWidthMin), new decimal?(doubleMaxValue), this.GetString("MessageBoxText.W_SheetWidth"), out Explanation) != EnumValidateResult.OK)
        {
          MessageBoxBase.ShowWarnningLevelMessage(Explanation, MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
          return true;
        }
        decimal paperHeightMin = this.m_oDesignSettings.GetSheetHeightMin(true);
        doubleMaxValue = Convert.ToDecimal(this.spnSizeH.MaxValue);
        if (LibUI.ValidateNumber((object) this.spnSizeH.Value, new decimal?(), new decimal?(), new decimal?(paperHeightMin), new decimal?(doubleMaxValue), this.GetString("MessageBoxText.W_SheetHeight"), out Explanation) != EnumValidateResult.OK)
        {
          MessageBoxBase.ShowWarnningLevelMessage(Explanation, MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Switches between the sensor controls and the paper source and landscape controls. It does
    /// nothing when DataContext is not a DesignSettings, so callers may use it before a binding
    /// exists.
    /// </summary>
    public void UpdateVisibleControl()
    {
      if (!(this.DataContext is DesignSettings dataContext))
        return;
      if (this.IsEditOptionMode || dataContext.DeviceType == EnumDeviceType.TelriviaPrinter)
      {
        this.lblSensorType.Visibility = Visibility.Visible;
        this.drpSensorType.Visibility = Visibility.Visible;
        this.lblSourceType.Visibility = Visibility.Collapsed;
        this.drpSourceType.Visibility = Visibility.Collapsed;
        this.lblLandscape.Visibility = Visibility.Collapsed;
        this.tglLandscape.Visibility = Visibility.Collapsed;
        // The multi-label caption is enabled only in sensor mode; in driver mode it is greyed out.
        this.lblMultiLabel.IsEnabled = true;
      }
      else
      {
        this.lblSensorType.Visibility = Visibility.Collapsed;
        this.drpSensorType.Visibility = Visibility.Collapsed;
        this.lblSourceType.Visibility = Visibility.Visible;
        this.drpSourceType.Visibility = Visibility.Visible;
        this.lblLandscape.Visibility = Visibility.Visible;
        this.tglLandscape.Visibility = Visibility.Visible;
        this.lblMultiLabel.IsEnabled = false;
      }
    }

    /// <summary>
    /// Rebuilds the sensor list from the current sheet selection, then resets the stored sensor
    /// type to the printer default if the list no longer holds it.
    /// </summary>
    public void UpdateControl()
    {
      this.SetSensorItems();
      this.UpdateSensorType();
    }

    /// <summary>
    /// Applies a printer picked by the user. The DPM is captured before ConvertPrinter runs because
    /// ConvertPrinter overwrites PrinterDpm and needs the old value to rescale the layout. With a
    /// new model, the sheet and sensor types may fall back to the printer defaults, the layout is
    /// converted, and every list is rebuilt in dependency order. With the same model, only a color
    /// printer in driver mode refreshes its driver data and paper lists.
    /// </summary>
    public void ChangePrinterModel(PrinterInfo oPrinterInfo)
    {
      string model = this.m_oDesignSettings.PrinterModel;
      double printerDpm = this.m_oDesignSettings.PrinterDpm;
      if (model != oPrinterInfo.Device.Model)
      {
        // A variable label sheet falls back to the defaults when the new printer reports no
        // minimum height (zero or less) for that variable kind: non-separated or journal.
        if (this.m_oDesignSettings.SheetSettings.IsVariableLabel && oPrinterInfo.Area.VariableLabel && (this.m_oDesignSettings.SheetSettings.SheetTypeID == (int)EnumFormType.VariableNonSeparated && oPrinterInfo.Area.VariableNonSeparateMinHeight <= 0 || this.m_oDesignSettings.SheetSettings.SheetTypeID == (int)EnumFormType.VariableJournal && oPrinterInfo.Area.VariableJournalMinHeight <= 0))
        {
          this.m_oDesignSettings.SheetSettings.SheetTypeID = oPrinterInfo.Design.DefaultTemplate;
          this.m_oDesignSettings.SheetSettings.SensorType = oPrinterInfo.Design.DefaultSensor;
        }
        // This resets every non-variable-label sheet to the printer defaults, and also any sheet
        // whose sensor the new printer does not support. For example, a variable journal sheet
        // with a supported sensor and a positive journal minimum height keeps its type.
        if (!oPrinterInfo.Sensor.IsSupport(this.m_oDesignSettings.SheetSettings.SensorType) || !this.m_oDesignSettings.SheetSettings.IsVariableLabel)
        {
          this.m_oDesignSettings.SheetSettings.SheetTypeID = oPrinterInfo.Design.DefaultTemplate;
          this.m_oDesignSettings.SheetSettings.SensorType = oPrinterInfo.Design.DefaultSensor;
        }
        this.ConvertPrinter(oPrinterInfo, printerDpm);
        // Sheet items must be selected before the sensor list is built, because SetSensorItems
        // reads drpSheetType.SelectedItem to decide whether only the journal sensor applies.
        this.SetSheetItems();
        this.SetSelectSheetItem();
        this.SetSensorItems();
        this.SetSelectSensorItem();
        this.SetValidationRange();
      }
      else
      {
        if (this.IsEditOptionMode || this.m_oDesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
          return;
        // A PrinterSettings with only the name set lets the driver supply the current paper sizes
        // and sources for this model.
        PrinterSettings settings = new PrinterSettings()
        {
          PrinterName = oPrinterInfo.Device.Model
        };
        this.m_oDesignSettings.UpdatePrinterDriver(settings, Manager.Printer.GetDriverName(settings.PrinterName), false);
        // Keeps the printer manager's DPM for this model equal to the value just read from the
        // driver into the design settings.
        Manager.Printer.UpdatePrinterDriverDpm(this.m_oDesignSettings.PrinterModel, this.m_oDesignSettings.PrinterDpm);
        this.SetSheetItems();
        this.SetSelectSheetItem();
        this.SetPaperSourceItems();
        this.SetSelectPaperSourceItem();
        this.SetLandScape();
        // Runs after SetLandScape so the selected paper's size is stored in the current
        // orientation.
        this.SetSelectPaperSheetSize();
      }
    }

    public void UpdateSheetItems()
    {
      this.SetSheetItems();
      this.SetSelectSheetItem();
    }

    /// <summary>
    /// Sets the size spinner limits from the printer's maximum printable area. It runs only in
    /// sensor mode, with printers loaded and a model set. For a label sheet, the left and right
    /// label gaps are subtracted from the maximum width. For example, a width of 800 dots with gaps
    /// of 16 and 16 allows 768 dots before Dot2MM converts the value to millimetres. When a
    /// template is selected and fits both limits, its size is also written to the spinners.
    /// </summary>
    private void SetValidationRange()
    {
      if (!Manager.Printer.HasPrinters || string.IsNullOrEmpty(this.m_oDesignSettings.PrinterModel) || !this.IsEditOptionMode && this.m_oDesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter)
        return;
      decimal num1 = 0M;
      decimal num2 = 0M;
      MLV5.Common.Printer.Printer oPrinter = Manager.Printer.Printers[this.m_oDesignSettings.PrinterModel];
      if (oPrinter != null && oPrinter.HasPrinterInfo)
      {
        // The maximum sheet size depends on whether print area expansion is on, so this method
        // must run again after the print detail settings change.
        IntSize sheetSizeMax = oPrinter.PrinterInfo.Area.GetSheetSizeMax(this.m_oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion);
        SheetItem selectedItem = this.drpSheetType.SelectedItem as SheetItem;
        if (selectedItem != null)
        {
          if ((this.IsEditOptionMode || this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) && selectedItem.SheetType == EnumSheetType.Label)
          {
            num1 = sheetSizeMax.Height;
            // The label gaps take up printer width, so only what remains is available for the
            // label itself.
            num2 = sheetSizeMax.Width - this.m_oDesignSettings.PrintDetailSettings.LabelGapL - this.m_oDesignSettings.PrintDetailSettings.LabelGapR;
          }
          else
          {
            num1 = sheetSizeMax.Height;
            num2 = sheetSizeMax.Width;
          }
        }
        this.spnSizeH.MaxValue = new decimal?(oPrinter.PrinterInfo.Device.Dot2MM(num1));
        this.spnSizeW.MaxValue = new decimal?(oPrinter.PrinterInfo.Device.Dot2MM(num2));
        // Both minimums are fixed at 0.1, whatever the printer is.
        this.spnSizeH.MinValue = new decimal?(0.1M);
        this.spnSizeW.MinValue = new decimal?(0.1M);
        if (selectedItem == null || selectedItem.Template == null)
          return;
        decimal num3 = selectedItem.Template.Height;
        decimal doubleMaxValue1 = Convert.ToDecimal(this.spnSizeH.MaxValue);
        // The template size is copied only when both dimensions fit. Otherwise the spinners keep
        // their values and drpSheetType_SelectedIndexChanged warns the user.
        if (num3 <= doubleMaxValue1)
        {
          num3 = selectedItem.Template.Width;
          decimal doubleMaxValue2 = Convert.ToDecimal(this.spnSizeW.MaxValue);
          if (num3 <= doubleMaxValue2)
          {
            this.spnSizeH.Value = selectedItem.Template.Height;
            this.spnSizeW.Value = selectedItem.Template.Width;
          }
        }
      }
    }

    /// <summary>
    /// Converts the selected driver paper size into millimetres and stores it in the sheet settings
    /// and the spinners. PaperSize dimensions are in hundredths of an inch. For example, a Width of
    /// 827 becomes 8.27 inches, then 210.058 mm, rounded to 210 for a standard paper kind or to
    /// 210.1 for a custom kind.
    /// </summary>
    private void SetSelectPaperSheetSize()
    {
      if (!(this.drpSheetType.SelectedItem is SheetItem selectedItem))
        return;
      PaperSize realPaperSize = new PaperSize()
      {
        RawKind = selectedItem.PaperKindForDriver,
        Width = selectedItem.WidthForDriver,
        Height = selectedItem.HeightForDriver
      };
      // A custom kind keeps one decimal place; named paper kinds are rounded to whole millimetres.
      int digits = 0;
      if (realPaperSize.Kind == PaperKind.Custom)
        digits = 1;
      // In landscape, the driver's height becomes the sheet width and its width becomes the sheet
      // height, so the stored size follows the orientation on screen.
      if (this.m_oDesignSettings.ColorPrinterSettings.LandScape)
      {
        this.m_oDesignSettings.SheetSettings.SheetWidth = (decimal) Math.Round((double) realPaperSize.Height / 100.0 * 25.4, digits);
        this.m_oDesignSettings.SheetSettings.SheetHeight = (decimal) Math.Round((double) realPaperSize.Width / 100.0 * 25.4, digits);
      }
      else
      {
        this.m_oDesignSettings.SheetSettings.SheetWidth = (decimal) Math.Round((double) realPaperSize.Width / 100.0 * 25.4, digits);
        this.m_oDesignSettings.SheetSettings.SheetHeight = (decimal) Math.Round((double) realPaperSize.Height / 100.0 * 25.4, digits);
      }
      this.spnSizeH.Value = this.m_oDesignSettings.SheetSettings.SheetHeight;
      this.spnSizeW.Value = this.m_oDesignSettings.SheetSettings.SheetWidth;
      // The size spinners can be edited only when the raw kind is 256 and Kind reports Custom;
      // every other paper kind has its size fixed by the driver.
      if (realPaperSize.Kind == PaperKind.Custom && realPaperSize.RawKind == 256)
        this.ShowEnableSheetSize(true);
      else
        this.ShowEnableSheetSize(false);
    }

    private void ShowEnableSheetSize(bool bIsEnable)
    {
      if (bIsEnable)
      {
        this.spnSizeH.IsEnabled = true;
        this.spnSizeW.IsEnabled = true;
      }
      else
      {
        this.spnSizeH.IsEnabled = false;
        this.spnSizeW.IsEnabled = false;
      }
    }

    /// <summary>
    /// Binds the two inch labels one way to the millimetre sheet height and width, so they refresh
    /// whenever the settings change. UnitConverter receives mm as the base unit, inch as the
    /// target, a localized format string and the design dot density. The bindings are recreated on
    /// every DataContext change, so they always point at the current DesignSettings.
    /// </summary>
    private void SetDataContextBinding()
    {
      System.Windows.Data.Binding binding1 = new System.Windows.Data.Binding("SheetSettings.SheetHeight");
      binding1.Mode = BindingMode.OneWay;
      binding1.Converter = new UnitConverter();
      UnitConverter.ConvertParam convertParam1 = new UnitConverter.ConvertParam();
      convertParam1.BaseUnit = EnumCoordinateUnit.Mm;
      convertParam1.Unit = EnumCoordinateUnit.Inch;
      convertParam1.StringFormat = this.GetString("SizeHinch.Content");
      convertParam1.Density = Manager.Design.DotDensity;
      binding1.ConverterParameter = convertParam1;
      this.lblSizeHinch.SetBinding(ContentControl.ContentProperty, binding1);
      System.Windows.Data.Binding binding2 = new System.Windows.Data.Binding("SheetSettings.SheetWidth");
      binding2.Mode = BindingMode.OneWay;
      binding2.Converter = new UnitConverter();
      UnitConverter.ConvertParam convertParam2 = new UnitConverter.ConvertParam();
      convertParam2.BaseUnit = EnumCoordinateUnit.Mm;
      convertParam2.Unit = EnumCoordinateUnit.Inch;
      convertParam2.StringFormat = this.GetString("SizeWinch.Content");
      convertParam2.Density = Manager.Design.DotDensity;
      binding2.ConverterParameter = convertParam2;
      this.lblSizeWinch.SetBinding(ContentControl.ContentProperty, binding2);
    }

    /// <summary>
    /// Rebuilds the sheet list for the current printer. In sensor mode it holds generic label and
    /// tag entries built without a template, up to two journal label entries, and the printer
    /// templates the printer's sensors and the file format allow. In driver mode it holds one entry
    /// per driver paper size. With no printers, no model or no printer info, the list stays empty.
    /// </summary>
    private void SetSheetItems()
    {
      this.m_oSheetItems.Clear();
      if (Manager.Printer.HasPrinters && !string.IsNullOrEmpty(this.m_oDesignSettings.PrinterModel))
      {
        MLV5.Common.Printer.Printer oPrinter = Manager.Printer.Printers[this.m_oDesignSettings.PrinterModel];
        if (oPrinter != null && oPrinter.HasPrinterInfo)
        {
          if (this.IsEditOptionMode || this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
          {
            if (oPrinter.PrinterInfo.Sensor.LabelSupport)
              this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.IMarkLabel, (Templates) null, this.IsEditOptionMode));
            if (oPrinter.PrinterInfo.Sensor.TagSupport)
              this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.CenterHoleTag, (Templates) null, this.IsEditOptionMode));
            // The journal label entries need file format MLV5 at version 8 or later. In
            // option-edit mode that version comes from FormatFileVersionData, and it counts as not
            // met when no such data is set; otherwise it comes from the open file.
            bool flag = false;
            if (this.IsEditOptionMode)
            {
              if (this.FormatFileVersionData != null)
                flag = this.FormatFileVersionData.FileFormat == EnumMLFileFormat.MLV5 && (int) this.FormatFileVersionData.MLFileVersion >= 8;
            }
            else
              flag = Manager.File.MLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV5, false);
            // The journal entries are also left out for multiple layouts, which is why
            // bneMultiLabel_DefaultButtonClick rebuilds this list after the multiple settings
            // change.
            if (flag && oPrinter.PrinterInfo.Sensor.JournalLabel && oPrinter.PrinterInfo.Area.VariableLabel && !this.m_oDesignSettings.MultipleSettings.IsMultiple)
            {
              // The numbers 60 and 61 go to SheetItem as given. Each entry is added only when the
              // printer reports a positive minimum height for that variable kind, the same test
              // ChangePrinterModel uses.
              if (oPrinter.PrinterInfo.Area.VariableNonSeparateMinHeight > 0)
                this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.JournalLabel, (Templates) null, this.IsEditOptionMode, 60));
              if (oPrinter.PrinterInfo.Area.VariableJournalMinHeight > 0)
                this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.JournalLabel, (Templates) null, this.IsEditOptionMode, 61));
            }
            if (oPrinter.PrinterInfo.Templates != null)
              this.m_oSheetItems.AddRange(oPrinter.PrinterInfo.Templates.Where<Templates>(oElement =>
              {
                bool flag1 = false;
                if (oElement.Type == EnumSensorTypes.CenterHoleTag && oPrinter.PrinterInfo.Sensor.CenterHoleTag)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.GapLabel && oPrinter.PrinterInfo.Sensor.GapLabel)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.IMarkLabel && oPrinter.PrinterInfo.Sensor.IMarkLabel)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.IMarkTag && oPrinter.PrinterInfo.Sensor.IMarkTag)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.RoundRectTag && oPrinter.PrinterInfo.Sensor.RoundRectTag)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.SideHoleTag && oPrinter.PrinterInfo.Sensor.SideHoleTag)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.GapLabel2 && oPrinter.PrinterInfo.Sensor.GapLabel2)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.GapLabel3 && oPrinter.PrinterInfo.Sensor.GapLabel3)
                  flag1 = true;
                else if (oElement.Type == EnumSensorTypes.GapLabel4 && oPrinter.PrinterInfo.Sensor.GapLabel4)
                  flag1 = true;
                EnumMLFileFormat fileFormat;
                EnumMLFileVersion mlFileVersion;
                // In option-edit mode the format and version come from FormatFileVersionData;
                // otherwise they come from the open file's output version.
                if (this.IsEditOptionMode)
                {
                  fileFormat = this.FormatFileVersionData.FileFormat;
                  mlFileVersion = this.FormatFileVersionData.MLFileVersion;
                }
                else
                {
                  fileFormat = Manager.File.MLFile.FileInfoSettings.FileFormat;
                  mlFileVersion = Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
                }
                if (!MLV5.Common.File.Library.IsAvailableSheet(fileFormat, (int) mlFileVersion, oElement.Id))
                  flag1 = false;
                return flag1;
              }).Select<Templates, SheetItem>(oElement => new SheetItem(oElement.Type, oElement, this.IsEditOptionMode)));
          }
          else
          {
            PrinterSettings printerSettings = this.m_oDesignSettings.CreatePrinterModelSettings();
            if (printerSettings.IsValid)
            {
              foreach (PaperSize paperSize in printerSettings.PaperSizes)
                this.m_oSheetItems.Add(new SheetItem(paperSize.RawKind, paperSize.PaperName, paperSize.Width, paperSize.Height, this.IsEditOptionMode));
            }
            else
              this.m_oSheetItems.Clear();
          }
        }
      }
      // The same list instance is assigned again, so ItemsSource is set to null first; otherwise
      // WPF would treat the assignment as unchanged and keep showing the old entries.
      this.drpSheetType.ItemsSource = null;
      this.drpSheetType.ItemsSource = this.m_oSheetItems;
    }

    /// <summary>
    /// Selects the sheet entry that matches the stored settings. In sensor mode the match needs
    /// both SheetTypeID and SheetType; in driver mode it needs the driver paper kind. When nothing
    /// matches, a generic entry (Id 0) seen during the loop is selected instead, and the settings
    /// are rewritten to that entry with RFID cleared. If no fallback exists, the selection is
    /// cleared.
    /// </summary>
    private void SetSelectSheetItem()
    {
      // Clearing the index first stops a stale selection from the previous list from surviving
      // when no entry matches.
      this.drpSheetType.SelectedIndex = -1;
      SheetItem sheetItem1 = null;
      if (this.IsEditOptionMode || this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
      {
        foreach (SheetItem sheetItem2 in this.m_oSheetItems)
        {
          if (sheetItem2.Id == this.m_oDesignSettings.SheetSettings.SheetTypeID && sheetItem2.SheetType == this.m_oDesignSettings.SheetSettings.SheetType)
          {
            this.drpSheetType.SelectedItem = sheetItem2;
            break;
          }
          // Only entries visited before an exact match can become the fallback, because the loop
          // breaks as soon as it finds a match.
          if (sheetItem2.Id == 0 && this.m_oDesignSettings.SheetSettings.SheetType == sheetItem2.SheetType)
            sheetItem1 = sheetItem2;
          // For a WEIGHING sheet, the first generic entry of any type becomes the fallback, unless
          // a later generic WEIGHING entry replaces it through the previous check.
          if (sheetItem2.Id == 0 && this.m_oDesignSettings.SheetSettings.SheetType == EnumSheetType.WEIGHING && sheetItem1 == null)
            sheetItem1 = sheetItem2;
        }
        // Variable label sheets lock the height editor and the multi-label button; any other sheet
        // unlocks both.
        if (SheetSettings.IsVariableLabelId(this.m_oDesignSettings.SheetSettings.SheetTypeID))
        {
          this.grdSizeH.IsEnabled = false;
          this.bneMultiLabel.IsEnabled = false;
        }
        else
        {
          this.grdSizeH.IsEnabled = true;
          this.bneMultiLabel.IsEnabled = true;
        }
      }
      else
      {
        foreach (SheetItem sheetItem3 in this.m_oSheetItems)
        {
          if (sheetItem3.PaperKindForDriver == this.m_oDesignSettings.ColorPrinterSettings.PaperKind)
          {
            this.drpSheetType.SelectedItem = sheetItem3;
            break;
          }
        }
      }
      if (this.drpSheetType.SelectedItem != null)
        return;
      if (sheetItem1 != null)
      {
        this.drpSheetType.SelectedItem = sheetItem1;
        // The fallback is written back into the settings, so the stored sheet type always names an
        // entry that is actually listed.
        this.m_oDesignSettings.SheetSettings.SheetTypeID = sheetItem1.Id;
        this.m_oDesignSettings.SheetSettings.AddRFIDObj = false;
        this.m_oDesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
      }
      else
        this.drpSheetType.UnselectAllItems();
    }

    /// <summary>
    /// Rebuilds the sensor list for the current printer. When the printer supports journal labels
    /// and the selected sheet is a variable label, the list holds only the journal label sensor.
    /// Otherwise it holds one entry for each supported sensor, and GapLabel2 to GapLabel4 are
    /// offered only when the file or option settings allow them. This method reads
    /// drpSheetType.SelectedItem, so the sheet selection must be set before it runs.
    /// </summary>
    private void SetSensorItems()
    {
      this.m_oSensorItems.Clear();
      if (Manager.Printer.HasPrinters && !string.IsNullOrEmpty(this.m_oDesignSettings.PrinterModel))
      {
        MLV5.Common.Printer.Printer printer = Manager.Printer.Printers[this.m_oDesignSettings.PrinterModel];
        if (printer != null && printer.HasPrinterInfo)
        {
          if (!(this.drpSheetType.SelectedItem is SheetItem selectedItem))
            selectedItem = null;
          if (printer.PrinterInfo.Sensor.JournalLabel && selectedItem != null && SheetSettings.IsVariableLabelId(selectedItem.Id))
          {
            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.JournalLabel));
          }
          else
          {
            if (printer.PrinterInfo.Sensor.IMarkLabel)
              this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.IMarkLabel));
            if (printer.PrinterInfo.Sensor.GapLabel)
              this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel));
            if (printer.PrinterInfo.Sensor.CenterHoleTag)
              this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.CenterHoleTag));
            if (printer.PrinterInfo.Sensor.SideHoleTag)
              this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.SideHoleTag));
            if (printer.PrinterInfo.Sensor.IMarkTag)
              this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.IMarkTag));
            if (printer.PrinterInfo.Sensor.RoundRectTag)
              this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.RoundRectTag));
            bool flag = false;
            // In option-edit mode, the extra gap sensors appear only when
            // IsOptionSensorTypeCompatible is false; otherwise the MLV5 file must be version 2 or
            // later.
            if (this.IsEditOptionMode)
            {
              if (!this.IsOptionSensorTypeCompatible)
                flag = true;
            }
            else if (Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV5))
              flag = true;
            if (flag)
            {
              if (printer.PrinterInfo.Sensor.GapLabel2)
                this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel2));
              if (printer.PrinterInfo.Sensor.GapLabel3)
                this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel3));
              if (printer.PrinterInfo.Sensor.GapLabel4)
                this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel4));
            }
          }
        }
      }
      // Reset to null for the same reason as the sheet list: the list instance is reused.
      this.drpSensorType.ItemsSource = null;
      this.drpSensorType.ItemsSource = this.m_oSensorItems;
    }

    /// <summary>
    /// Keeps the stored sensor type inside the current sensor list. When the stored type is
    /// missing, it falls back to the printer's DefaultSensor and selects that entry. When the
    /// stored type is listed, neither the settings nor the selection are changed.
    /// </summary>
    private void UpdateSensorType()
    {
      if (!Manager.Printer.HasPrinters || string.IsNullOrEmpty(this.m_oDesignSettings.PrinterModel))
        return;
      MLV5.Common.Printer.Printer printer = Manager.Printer.Printers[this.m_oDesignSettings.PrinterModel];
      bool flag = false;
      if (printer == null || !printer.HasPrinterInfo)
        return;
      foreach (SensorItem mOSensorItem in this.m_oSensorItems)
      {
        if (mOSensorItem.Type == this.m_oDesignSettings.SheetSettings.SensorType)
        {
          flag = true;
          break;
        }
      }
      if (flag)
        return;
      this.m_oDesignSettings.SheetSettings.SensorType = printer.PrinterInfo.Design.DefaultSensor;
      this.SetSelectSensorItem();
    }

    /// <summary>
    /// Selects the first sensor entry whose Type equals the stored sensor type; when none matches,
    /// the combo selection is left as it is.
    /// </summary>
    private void SetSelectSensorItem()
    {
      foreach (SensorItem mOSensorItem in this.m_oSensorItems)
      {
        if (mOSensorItem.Type == this.m_oDesignSettings.SheetSettings.SensorType)
        {
          this.drpSensorType.SelectedItem = mOSensorItem;
          break;
        }
      }
    }

    /// <summary>
    /// Rebuilds the paper source list from the printer driver. It returns at once when no settings
    /// exist yet, or when the control is neither in option-edit mode nor on a color printer; in
    /// that case the list has already been cleared but is not reassigned to the combo.
    /// </summary>
    private void SetPaperSourceItems()
    {
      this.m_oPaperSourceItems.Clear();
      if (this.m_oDesignSettings == null || !this.IsEditOptionMode && this.m_oDesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
        return;
      if (Manager.Printer.HasPrinters && !string.IsNullOrEmpty(this.m_oDesignSettings.PrinterModel))
      {
        PrinterSettings printerSettings = this.m_oDesignSettings.CreatePrinterModelSettings();
        if (printerSettings.IsValid)
        {
          foreach (PaperSource paperSource in printerSettings.PaperSources)
            this.m_oPaperSourceItems.Add(new PaperSourceItem(paperSource.RawKind, paperSource.SourceName));
        }
        else
          this.m_oPaperSourceItems.Clear();
      }
      this.drpSourceType.ItemsSource = null;
      this.drpSourceType.ItemsSource = this.m_oPaperSourceItems;
    }

    private void SetSelectPaperSourceItem()
    {
      // Selects the paper source whose raw kind equals the stored PaperSourceKind. With no match,
      // all items are unselected, so no stale source stays shown.
      this.drpSourceType.SelectedIndex = -1;
      foreach (PaperSourceItem paperSourceItem in this.m_oPaperSourceItems)
      {
        if (paperSourceItem.SourceKind == this.m_oDesignSettings.ColorPrinterSettings.PaperSourceKind)
        {
          this.drpSourceType.SelectedItem = paperSourceItem;
          break;
        }
      }
      if (this.drpSourceType.SelectedItem != null)
        return;
      this.drpSourceType.UnselectAllItems();
    }

    /// <summary>
    /// Moves the sensor selection to suit the sheet the user picked. A generic label or tag entry
    /// (Id 0) selects the first sensor of that sheet type. A variable journal sheet selects the
    /// journal label sensor. Any other sheet selects the sensor whose Type equals the sheet's Type.
    /// If the list has no such sensor, or the sheet's Type matches no branch, the sensor selection
    /// does not change. Setting SelectedItem here raises drpSensorType_SelectedIndexChanged, which
    /// stores the new sensor type.
    /// </summary>
    private void SetSensorTypeBySheetType()
    {
      if (!(this.drpSheetType.SelectedItem is SheetItem selectedItem))
        return;
      // Generic entries are matched by sheet type rather than sensor type, so any label sensor (or
      // tag sensor) counts as a match.
      if (selectedItem.Id == 0 && selectedItem.SheetType == EnumSheetType.Label)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.SheetType == EnumSheetType.Label)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Id == 0 && selectedItem.SheetType == EnumSheetType.Tag)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.SheetType == EnumSheetType.Tag)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (SheetSettings.IsVariableLabelId(selectedItem.Id) && selectedItem.Type == EnumSensorTypes.JournalLabel)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.JournalLabel)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.IMarkLabel)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.IMarkLabel)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.GapLabel)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.GapLabel)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.CenterHoleTag)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.CenterHoleTag)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.SideHoleTag)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.SideHoleTag)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.IMarkTag)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.IMarkTag)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.RoundRectTag)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.RoundRectTag)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.GapLabel2)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.GapLabel2)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else if (selectedItem.Type == EnumSensorTypes.GapLabel3)
      {
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.GapLabel3)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
      else
      {
        if (selectedItem.Type != EnumSensorTypes.GapLabel4)
          return;
        foreach (SensorItem mOSensorItem in this.m_oSensorItems)
        {
          if (mOSensorItem.Type == EnumSensorTypes.GapLabel4)
          {
            this.drpSensorType.SelectedItem = mOSensorItem;
            break;
          }
        }
      }
    }

    /// <summary>
    /// The reverse of SetSensorTypeBySheetType: it selects the generic sheet entry (Id 0) of the
    /// sensor's sheet type, recomputes the spinner limits for that entry, stores its Id and clears
    /// RFID. Because the size spinners call it too, editing a size moves the sheet selection to
    /// that generic entry. A sensor whose sheet type is neither Label nor Tag leaves the sheet as
    /// it is.
    /// </summary>
    private void SetSheetTypeBySensorType()
    {
      if (!(this.drpSensorType.SelectedItem is SensorItem selectedItem))
        return;
      if (selectedItem.SheetType == EnumSheetType.Label)
      {
        foreach (SheetItem mOSheetItem in this.m_oSheetItems)
        {
          if (mOSheetItem.Id == 0 && mOSheetItem.SheetType == EnumSheetType.Label)
          {
            this.drpSheetType.SelectedItem = mOSheetItem;
            // The limits are recomputed right after the selection changes, because
            // SetValidationRange reads the selected entry to decide whether label gaps are
            // subtracted.
            this.SetValidationRange();
            this.m_oDesignSettings.SheetSettings.SheetTypeID = mOSheetItem.Id;
            this.m_oDesignSettings.SheetSettings.AddRFIDObj = false;
            this.m_oDesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
            break;
          }
        }
      }
      else
      {
        if (selectedItem.SheetType != EnumSheetType.Tag)
          return;
        foreach (SheetItem mOSheetItem in this.m_oSheetItems)
        {
          if (mOSheetItem.Id == 0 && mOSheetItem.SheetType == EnumSheetType.Tag)
          {
            this.drpSheetType.SelectedItem = mOSheetItem;
            this.SetValidationRange();
            this.m_oDesignSettings.SheetSettings.SheetTypeID = mOSheetItem.Id;
            this.m_oDesignSettings.SheetSettings.AddRFIDObj = false;
            this.m_oDesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Sets the orientation button image; while landscape is on, the button shows the portrait
    /// image, which is the state a click would switch to.
    /// </summary>
    private void SetLandScape()
    {
      if (this.m_oDesignSettings.ColorPrinterSettings.LandScape)
        this.imgLandscape.Source = new BitmapImage(new Uri("/MLDesign;component/Images/Design/Portrait_24.png", UriKind.Relative));
      else
        this.imgLandscape.Source = new BitmapImage(new Uri("/MLDesign;component/Images/Design/Landscape_24.png", UriKind.Relative));
    }

    /// <summary>
    /// Converts the layout to another printer. The old DPM must be passed in because the stored
    /// value is replaced here. In sensor mode, the layout is converted first, then model, DPM and
    /// double-sided flag are copied from the printer manager's info for the new model. In driver
    /// mode, the layout is converted only if the driver settings are valid, and the new model
    /// becomes the file's default printer. With the same model, only a color printer is converted,
    /// using its current driver settings.
    /// </summary>
    private void ConvertPrinter(PrinterInfo oNewPrinter, double nOldDpm)
    {
      ArrayOfVariable aoVariables = null;
      if (this.m_oDesignSettings.PrinterModel != oNewPrinter.Device.Model)
      {
        // PrinterInfo is looked up again by model from the printer manager, and the copied model,
        // DPM and double-sided values come from that entry, not from oNewPrinter.
        PrinterInfo printerInfo = Manager.Printer.Printers[oNewPrinter.Device.Model].PrinterInfo;
        if (this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
        {
          // Conversion runs before PrinterModel and PrinterDpm are overwritten, so it still sees
          // the old printer's values in m_oDesignSettings.
          Manager.Design.ConvertLayoutParameter(this.m_oDesignSettings, nOldDpm, this.m_oDesignSettings.PrinterBothSide, oNewPrinter, aoVariables, false, false);
          this.m_oDesignSettings.PrinterModel = printerInfo.Device.Model;
          this.m_oDesignSettings.PrinterDpm = printerInfo.Device.Dpm;
          this.m_oDesignSettings.PrinterBothSide = printerInfo.Device.BothSide;
        }
        else
        {
          PrinterSettings driverSettings = new PrinterSettings()
          {
            PrinterName = printerInfo.Device.Model
          };
          if (driverSettings.IsValid)
            Manager.Design.ConvertPrinterDriverLayoutParameter(this.m_oDesignSettings, nOldDpm, this.m_oDesignSettings.PrinterBothSide, oNewPrinter, driverSettings, aoVariables, false, true);
          Manager.File.MLFile.DefaultPrinter = oNewPrinter.Device.Model;
        }
      }
      else
      {
        if (this.m_oDesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
          return;
        PrinterInfo printerInfo = Manager.Printer.Printers[oNewPrinter.Device.Model].PrinterInfo;
        PrinterSettings printerSettings = this.m_oDesignSettings.CreatePrinterModelSettings();
        Manager.Design.ConvertPrinterDriverLayoutParameter(this.m_oDesignSettings, nOldDpm, this.m_oDesignSettings.PrinterBothSide, oNewPrinter, printerSettings, aoVariables, false, true);
        this.m_oDesignSettings.ColorPrinterSettings = this.m_oDesignSettings.ColorPrinterSettings;
      }
    }

    /// <summary>
    /// Opens the printer selection dialog, passing the option format and version when
    /// FormatFileVersionData is set and null otherwise. Only an OK result applies the new printer;
    /// any exception goes to HandleException.
    /// </summary>
    private void bneModel_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      try
      {
        PrinterInfo oPrinterInfo;
        if (Manager.Design.SelectPrinter(this.m_oDesignSettings, out oPrinterInfo, false, this.FormatFileVersionData?.FileFormat, this.FormatFileVersionData?.MLFileVersion) != EnumResult.OK)
          return;
        this.ChangePrinterModel(oPrinterInfo);
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Applies a sheet choice, but only when the combo has keyboard focus, so selections made in
    /// code by SetSelectSheetItem and the other helpers do not copy template values again. A
    /// template entry copies its gaps or cut position, hatching, perforation and RFID settings. In
    /// sensor mode the template size is also copied, provided it fits the spinner limits. In driver
    /// mode the paper kind and its size are stored and the margins updated.
    /// </summary>
    private void drpSheetType_SelectedIndexChanged(object sender, RoutedEventArgs e)
    {
      try
      {
        if (!this.drpSheetType.IsKeyboardFocusWithin)
          return;
        // The limits are recomputed before the template size is compared with spinner MaxValue, so
        // the comparison uses the newly selected entry.
        this.SetValidationRange();
        SheetItem selectedItem = this.drpSheetType.SelectedItem as SheetItem;
        if (selectedItem != null)
        {
          if (selectedItem.Id != 0 && selectedItem.Template != null)
          {
            if (selectedItem.SheetType == EnumSheetType.Label)
            {
              this.m_oDesignSettings.PrintDetailSettings.LabelGapV = selectedItem.Template.GapHeight;
              this.m_oDesignSettings.PrintDetailSettings.LabelGapL = selectedItem.Template.GapLeft;
              this.m_oDesignSettings.PrintDetailSettings.LabelGapR = selectedItem.Template.GapRight;
            }
            else if (selectedItem.SheetType != EnumSheetType.WEIGHING)
              this.m_oDesignSettings.PrintDetailSettings.CutPos = selectedItem.Template.CutPos;
            this.m_oDesignSettings.PrintDetailSettings.AreaFillTopRange = selectedItem.Template.Hatching;
            // A zero hatching or perforation value also turns off the matching display flag.
            this.m_oDesignSettings.PrintDetailSettings.HasAreaFillDisplay = selectedItem.Template.Hatching != 0;
            this.m_oDesignSettings.PrintDetailSettings.PerforatedLinePos = selectedItem.Template.Perforating;
            this.m_oDesignSettings.PrintDetailSettings.HasPerforatedLineDisplay = selectedItem.Template.Perforating != 0;
            this.m_oDesignSettings.SheetSettings.AddRFIDObj = selectedItem.Template.AddRFIDObj;
            this.m_oDesignSettings.SheetSettings.RFIDICChip = selectedItem.Template.RFIDICChip;
          }
          if (this.IsEditOptionMode || this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
          {
            this.spnSizeH.IsEnabled = true;
            this.spnSizeW.IsEnabled = true;
            if (selectedItem.SheetType == EnumSheetType.Label && selectedItem.Id != 0 && selectedItem.Template != null)
            {
              // A label template larger than the printer's maximum area is refused. After the
              // warning, the selection is moved to the generic label entry through DelayedExecute
              // instead of being set inside this handler. The handler returns early, so the sensor
              // list is not refreshed.
              if (selectedItem.Template.Height > this.spnSizeH.MaxValue || selectedItem.Template.Width > this.spnSizeW.MaxValue)
              {
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CannotSelectSheet"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
                e.Source.DelayedExecute(() =>
                {
                  foreach (SheetItem mOSheetItem in this.m_oSheetItems)
                  {
                    if (mOSheetItem.Id == 0 && mOSheetItem.SheetType == EnumSheetType.Label)
                    {
                      this.drpSheetType.SelectedItem = mOSheetItem;
                      break;
                    }
                  }
                });
                return;
              }
              this.m_oDesignSettings.SheetSettings.SheetHeight = selectedItem.Template.Height;
              this.m_oDesignSettings.SheetSettings.SheetWidth = selectedItem.Template.Width;
            }
            this.m_oDesignSettings.SheetSettings.SheetTypeID = selectedItem.Id;
            // Generic entries and entries without a template carry no RFID settings, so the RFID
            // fields are cleared.
            if (selectedItem.Id == 0 || selectedItem.Template == null)
            {
              this.m_oDesignSettings.SheetSettings.AddRFIDObj = false;
              this.m_oDesignSettings.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
            }
          }
          else
            this.m_oDesignSettings.ColorPrinterSettings.PaperKind = selectedItem.PaperKindForDriver;
        }
        if (this.IsEditOptionMode || this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
        {
          // The sensor list depends on whether the new sheet is a variable label, so it is rebuilt
          // before the matching sensor is selected.
          this.SetSensorItems();
          this.SetSensorTypeBySheetType();
          if (SheetSettings.IsVariableLabelId(selectedItem.Id))
          {
            this.grdSizeH.IsEnabled = false;
            this.bneMultiLabel.IsEnabled = false;
          }
          else
          {
            this.grdSizeH.IsEnabled = true;
            this.bneMultiLabel.IsEnabled = true;
          }
        }
        else
        {
          // In driver mode the paper size must be stored before UpdateMargin runs, so the margins
          // are computed for the new size.
          this.SetSelectPaperSheetSize();
          this.m_oDesignSettings.UpdateMargin();
        }
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Stores the sensor type on every selection change, including those made in code, so
    /// SetSensorTypeBySheetType and SetSelectSensorItem keep the settings in step. The matching
    /// sheet type is changed only when the user changes the sensor.
    /// </summary>
    private void drpSensorType_SelectedIndexChanged(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.drpSensorType.SelectedItem is SensorItem selectedItem)
          this.m_oDesignSettings.SheetSettings.SensorType = selectedItem.Type;
        if (!this.drpSensorType.IsKeyboardFocusWithin)
          return;
        this.SetSheetTypeBySensorType();
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Stores a height typed by the user, then moves the sheet to the generic entry of the current
    /// sensor's sheet type. Changes made in code, such as SetValidationRange copying a template
    /// size, are ignored by the focus check.
    /// </summary>
    private void spnSizeH_EditValueChanged(object sender, EditValueChangedEventArgs e)
    {
      try
      {
        if (!this.spnSizeH.IsKeyboardFocusWithin)
          return;
        this.m_oDesignSettings.SheetSettings.SheetHeight = this.spnSizeH.Value;
        this.SetSheetTypeBySensorType();
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Same as the height handler, for the width.
    /// </summary>
    private void spnSizeW_EditValueChanged(object sender, EditValueChangedEventArgs e)
    {
      try
      {
        if (!this.spnSizeW.IsKeyboardFocusWithin)
          return;
        this.m_oDesignSettings.SheetSettings.SheetWidth = this.spnSizeW.Value;
        this.SetSheetTypeBySensorType();
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Opens the global info file dialog from the current path. On OK, it writes the chosen path
    /// into the editor and pushes it to the binding source, which triggers validation.
    /// </summary>
    private void bteGlobalInfoFile_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      try
      {
        string strFilePath = this.bteGlobalInfoFile.EditValue as string;
        string strInitialDirectoryPath;
        if (Manager.File.SelectGlobalInfoFileName(Window.GetWindow(this), ref strFilePath, out strInitialDirectoryPath) != EnumResult.OK)
          return;
        this.bteGlobalInfoFile.EditValue = strFilePath;
        this.bteGlobalInfoFile.UpdateSource(false, false);
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Validates the global info file path. The path is made absolute after a round trip through
    /// the relative form, and compared with the previously validated path. If it is unchanged, the
    /// cached error is reused instead of loading the file again. A changed path must pass the file
    /// name rules, load as an ML file and have FileType Global. An empty path counts as valid and
    /// clears the cache.
    /// </summary>
    private void bteGlobalInfoFile_Validate(object sender, ValidationEventArgs e)
    {
      try
      {
        string relativeFilePath = Manager.File.GetRelativeFilePath(e.Value as string);
        string path = Manager.File.GetAbsoluteFilePath(relativeFilePath);
        bool flag = MLV5.Common.File.Library.EqualsFilePath(path, this.m_sOldDoValidateGlobalFilePath);
        // The cached path is updated before the visibility check, so a path checked while the
        // editor is hidden still counts as seen on the next call.
        this.m_sOldDoValidateGlobalFilePath = path;
        if (this.bteGlobalInfoFile.Visibility != Visibility.Visible)
          return;
        string Explanation;
        EnumValidateResult enumValidateResult = LibUI.ValidateString(path, false, new int?(0), new int?(this.bteGlobalInfoFile.MaxLength), EnumValidateType.FileName, this.GetString("ItemName.FileName"), out Explanation);
        if (enumValidateResult == EnumValidateResult.OK)
        {
          if (flag)
          {
            // For an unchanged path, an empty cached error means the last load succeeded, so the
            // path is valid without reading the file again.
            if (string.IsNullOrEmpty(this.m_sOldGlobalFilePathValidationError))
            {
              e.IsValid = true;
            }
            else
            {
              e.IsValid = false;
              e.SetError(this.m_sOldGlobalFilePathValidationError, ErrorType.Warning);
            }
          }
          else
          {
            // The cache is cleared before loading, so a successful load leaves it empty and the
            // next unchanged-path check passes.
            this.m_sOldGlobalFilePathValidationError = string.Empty;
            string errorMessage;
            MLFile mlFile = MLV5.Common.File.Library.LoadMLFile(path, out errorMessage);
            if (mlFile == null)
            {
              e.IsValid = false;
              this.m_sOldGlobalFilePathValidationError = this.GetString("Validate.W_GlobalInfoReadFailed", errorMessage);
              e.SetError(this.m_sOldGlobalFilePathValidationError, ErrorType.Warning);
            }
            else if (mlFile.FileType != EnumFileType.Global)
            {
              e.IsValid = false;
              this.m_sOldGlobalFilePathValidationError = this.GetString("Validate.W_GlobalInfoFileType");
              e.SetError(this.m_sOldGlobalFilePathValidationError, ErrorType.Warning);
            }
            else
              e.IsValid = true;
          }
        }
        else
        {
          // Every result other than OK or Empty, such as a name that is too long or not a valid
          // file name, is stored and reported as a warning.
          if (enumValidateResult != EnumValidateResult.Empty)
          {
            e.IsValid = false;
            this.m_sOldGlobalFilePathValidationError = Explanation;
            e.SetError(this.m_sOldGlobalFilePathValidationError, ErrorType.Warning);
            return;
          }
          e.IsValid = true;
          this.m_sOldGlobalFilePathValidationError = string.Empty;
        }
      }
      catch (Exception ex)
      {
        // A failure is shown as a validation warning with the exception text. HandleException
        // receives false here, unlike the other handlers.
        this.HandleException(ex, false);
        e.IsValid = false;
        e.SetError(ex.Message, ErrorType.Warning);
      }
    }

    /// <summary>
    /// Pushes the current spinner sizes into the settings, then opens the multiple layout dialog on
    /// a reference to the current MultipleSettings. On OK, the result is stored and the limits and
    /// sheet list are rebuilt, because multiple layouts exclude the journal label entries and
    /// change the size checks.
    /// </summary>
    private void bneMultiLabel_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      try
      {
        this.m_oDesignSettings.SheetSettings.SheetHeight = this.spnSizeH.Value;
        this.m_oDesignSettings.SheetSettings.SheetWidth = this.spnSizeW.Value;
        MultipleSettings oMultipleSettings = this.m_oDesignSettings.MultipleSettings;
        if (Manager.Design.SetMulti(this.m_oDesignSettings, ref oMultipleSettings) != EnumResult.OK)
          return;
        this.m_oDesignSettings.MultipleSettings = oMultipleSettings;
        this.SetValidationRange();
        this.SetSheetItems();
        this.SetSelectSheetItem();
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Edits print details in a dialog through a temporary DesignSettings. It carries the current
    /// model, device type and sheet, print detail, back print and color printer settings, and the
    /// format version in option-edit mode. On OK, clones of the edited sheet and detail objects
    /// replace the stored ones. For the printer device type, but not in option-edit mode, the sheet
    /// entry matching the new settings is selected again. The spinner limits are always recomputed,
    /// because the label gaps and print area expansion affect them.
    /// </summary>
    private void btnSetDetail_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The spinner values are stored first, so the dialog starts from the size currently shown.
        this.m_oDesignSettings.SheetSettings.SheetHeight = this.spnSizeH.Value;
        this.m_oDesignSettings.SheetSettings.SheetWidth = this.spnSizeW.Value;
        DesignSettings oDesignSettings = new DesignSettings();
        oDesignSettings.PrinterModel = this.m_oDesignSettings.PrinterModel;
        oDesignSettings.DeviceType = this.m_oDesignSettings.DeviceType;
        oDesignSettings.SheetSettings = this.m_oDesignSettings.SheetSettings;
        oDesignSettings.PrintDetailSettings = this.m_oDesignSettings.PrintDetailSettings;
        oDesignSettings.BackPrintDetailSettings = this.m_oDesignSettings.BackPrintDetailSettings;
        oDesignSettings.ColorPrinterSettings = this.m_oDesignSettings.ColorPrinterSettings;
        FormatFileVersionData oFormatFileVersionData = null;
        if (this.IsEditOptionMode)
          oFormatFileVersionData = this.FormatFileVersionData;
        if (Manager.Design.SetPrintDetail(this.m_oDesignSettings.PrinterModel, this.m_oDesignSettings.CoordinateUnit, oDesignSettings, oFormatFileVersionData) != EnumResult.OK)
          return;
        this.m_oDesignSettings.SheetSettings = oDesignSettings.SheetSettings.Clone() as SheetSettings;
        this.m_oDesignSettings.PrintDetailSettings = oDesignSettings.PrintDetailSettings.Clone() as PrintDetailSettings;
        this.m_oDesignSettings.BackPrintDetailSettings = oDesignSettings.BackPrintDetailSettings.Clone() as BackPrintDetailSettings;
        if (this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
        {
          foreach (SheetItem mOSheetItem in this.m_oSheetItems)
          {
            if (mOSheetItem.Id == this.m_oDesignSettings.SheetSettings.SheetTypeID && mOSheetItem.SheetType == this.m_oDesignSettings.SheetSettings.SheetType)
            {
              this.drpSheetType.SelectedItem = mOSheetItem;
              break;
            }
          }
        }
        this.SetValidationRange();
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Captures the new DesignSettings; any other DataContext is ignored and the previous settings
    /// are kept. The limits and inch-label bindings are rebuilt for the new object.
    /// </summary>
    private void grdRoot_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        if (!(this.DataContext is DesignSettings))
          return;
        this.m_oDesignSettings = this.DataContext as DesignSettings;
        this.SetValidationRange();
        this.SetDataContextBinding();
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Builds the initial state. Sheet entries are built and selected first, then either the sensor
    /// list or the driver paper sources and orientation, then the limits and spinner values. The
    /// spinner values are set after SetValidationRange, so a template size it copied is replaced by
    /// the stored sheet size. The compact edition disables the global info file editor and the
    /// multi-label button at the end, overriding the states set earlier.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        this.SetSheetItems();
        this.SetSelectSheetItem();
        if (this.IsEditOptionMode || this.m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
        {
          this.SetSensorItems();
          this.SetSelectSensorItem();
          this.bneMultiLabel.IsEnabled = true;
          if (this.m_oDesignSettings.SheetSettings.IsVariableLabel)
          {
            this.grdSizeH.IsEnabled = false;
            this.bneMultiLabel.IsEnabled = false;
          }
          else
          {
            this.grdSizeH.IsEnabled = true;
            this.bneMultiLabel.IsEnabled = true;
          }
        }
        else
        {
          this.SetPaperSourceItems();
          this.SetSelectPaperSourceItem();
          this.SetLandScape();
          // In driver mode the spinners use a fixed range from 1 to 1456 instead of limits from
          // printer info.
          this.spnSizeH.MaxValue = new decimal?(1456M);
          this.spnSizeH.MinValue = new decimal?(1M);
          this.spnSizeW.MaxValue = new decimal?(1456M);
          this.spnSizeW.MinValue = new decimal?(1M);
          PaperSize paperSize = new PaperSize()
          {
            RawKind = this.m_oDesignSettings.ColorPrinterSettings.PaperKind
          };
          // Uses the same raw kind 256 and Custom test as SetSelectPaperSheetSize to decide
          // whether the size can be edited.
          if (paperSize.Kind == PaperKind.Custom && paperSize.RawKind == 256)
            this.ShowEnableSheetSize(true);
          else
            this.ShowEnableSheetSize(false);
          this.bneMultiLabel.IsEnabled = true;
        }
        this.SetValidationRange();
        this.spnSizeH.Value = this.m_oDesignSettings.SheetSettings.SheetHeight;
        this.spnSizeW.Value = this.m_oDesignSettings.SheetSettings.SheetWidth;
        this.UpdateVisibleControl();
        if (!Manager.App.IsCompactEdition)
          return;
        this.bteGlobalInfoFile.IsEnabled = false;
        this.bneMultiLabel.IsEnabled = false;
      }
      catch (Exception ex)
      {
        this.HandleException(ex, true);
      }
    }

    /// <summary>
    /// Toggles landscape, swaps sheet width and height, and rotates the four margins a quarter
    /// turn. The rotation on the way back is the inverse of the one on the way in. Example: T5 B10
    /// L3 R7 becomes T3 B7 L10 R5 in landscape, and switching back restores T5 B10 L3 R7.
    /// </summary>
    private void tglLandscape_Click(object sender, RoutedEventArgs e)
    {
      this.m_oDesignSettings.ColorPrinterSettings.LandScape = !this.m_oDesignSettings.ColorPrinterSettings.LandScape;
      this.SetLandScape();
      // All margins and sizes are read before any is written, because each new value depends on
      // another side's old value.
      decimal sheetWidth = this.m_oDesignSettings.SheetSettings.SheetWidth;
      decimal sheetHeight = this.m_oDesignSettings.SheetSettings.SheetHeight;
      decimal marginTop = this.m_oDesignSettings.PrintDetailSettings.MarginTop;
      decimal marginBottom = this.m_oDesignSettings.PrintDetailSettings.MarginBottom;
      decimal marginLeft = this.m_oDesignSettings.PrintDetailSettings.MarginLeft;
      decimal marginRight = this.m_oDesignSettings.PrintDetailSettings.MarginRight;
      if (this.m_oDesignSettings.ColorPrinterSettings.LandScape)
      {
        this.m_oDesignSettings.PrintDetailSettings.MarginTop = marginLeft;
        this.m_oDesignSettings.PrintDetailSettings.MarginBottom = marginRight;
        this.m_oDesignSettings.PrintDetailSettings.MarginLeft = marginBottom;
        this.m_oDesignSettings.PrintDetailSettings.MarginRight = marginTop;
      }
      else
      {
        this.m_oDesignSettings.PrintDetailSettings.MarginTop = marginRight;
        this.m_oDesignSettings.PrintDetailSettings.MarginBottom = marginLeft;
        this.m_oDesignSettings.PrintDetailSettings.MarginLeft = marginTop;
        this.m_oDesignSettings.PrintDetailSettings.MarginRight = marginBottom;
      }
      // The spinners are set before the settings; no focus is involved, so their change handlers
      // do not write the values a second time.
      this.spnSizeW.Value = sheetHeight;
      this.spnSizeH.Value = sheetWidth;
      this.m_oDesignSettings.SheetSettings.SheetWidth = sheetHeight;
      this.m_oDesignSettings.SheetSettings.SheetHeight = sheetWidth;
    }

    /// <summary>
    /// Stores the chosen paper source's raw kind; a cleared selection leaves the stored kind
    /// unchanged.
    /// </summary>
    private void drpSourceType_SelectedIndexChanged(object sender, RoutedEventArgs e)
    {
      if (!(this.drpSourceType.SelectedItem is PaperSourceItem selectedItem))
        return;
      this.m_oDesignSettings.ColorPrinterSettings.PaperSourceKind = selectedItem.SourceKind;
    }

    /// <summary>
    /// Resource key names matching the literal strings passed to GetString in this control.
    /// </summary>
    private class Const
    {
      public struct ResourceKeys
      {
        public struct ItemName
        {
          public const string FileName = "ItemName.FileName";
        }

        public struct MessageBoxText
        {
          public const string W_CannotSelectSheet = "MessageBoxText.W_CannotSelectSheet";
          public const string W_SheetWidth = "MessageBoxText.W_SheetWidth";
          public const string W_SheetHeight = "MessageBoxText.W_SheetHeight";
        }

        public struct Validate
        {
          public const string W_GlobalInfoReadFailed = "Validate.W_GlobalInfoReadFailed";
          public const string W_GlobalInfoFileType = "Validate.W_GlobalInfoFileType";
        }
      }
    }
  }
}
