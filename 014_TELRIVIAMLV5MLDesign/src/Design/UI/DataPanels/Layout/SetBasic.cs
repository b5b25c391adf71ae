/*
 * Runs a WPF settings panel for a design's basic print setup: printer or driver, sheet type,
 * sensor type, sheet size, paper source, orientation and global information file, all stored in
 * the DesignSettings held as DataContext. Assigning MyData runs ShowInitial, which fills the
 * dropdowns from printer capabilities or the Windows driver and selects the entries matching the
 * settings. OnDesignSettingsChanged repeats only the refreshes a named property needs. A
 * TelriviaPrinter uses sensors, templates and dot-based maxima, while a ColorPrinter uses driver
 * paper sizes, sources and landscape. User edits are wrapped in SetBasicUpdating/SetBasicUpdated,
 * which report to the parent panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Printing;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.MLDesign.Design.UI.Controls;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Layout
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    // 界面ロジック
    public partial class SetBasic : PanelContentBase
    {
        // 変数定義
        private Panel m_oParentPanel = null;    // 親のパネル

        /// <summary>
        /// Backing list for drpSheetType. SetSheetItems clears and refills this same instance and
        /// then rebinds it, and the selection helpers search it by Id, SheetType or driver paper
        /// kind.
        /// </summary>
        private List<SheetItem> m_oSheetItems = new List<SheetItem>();
        /// <summary>
        /// Backing list for drpSensorType, rebuilt by SetSensorItems. It stays empty for a
        /// ColorPrinter because SetSensorItems returns early for any device type other than
        /// TelriviaPrinter.
        /// </summary>
        private List<SensorItem> m_oSensorItems = new List<SensorItem>();
        /// <summary>
        /// Backing list for drpSourceType. It is filled only for a ColorPrinter, from the driver's
        /// PaperSources, and matched against ColorPrinterSettings.PaperSourceKind.
        /// </summary>
        private List<PaperSourceItem> m_oPaperSourceItems = new List<PaperSourceItem>();

        /// <summary>
        /// Holds the last warning raised for a global information path that failed to load or was
        /// not a global file. Validation shows it again when the same path returns without a loaded
        /// global, and clears it for an empty value or a different path.
        /// </summary>
        private string m_sOldGlobalFilePathValidationError = string.Empty;
        // bteGlobalInfoFileのバリデーションを行った最終結果

        private bool m_bDataContextChanged = false; // DataContextが変更されたか

        /// <summary>
        /// The parent panel stored here later supplies the default description, the
        /// IsSourceUpdating flag and the UpdatingData/UpdatedData calls that record edits.
        /// </summary>
        public SetBasic( Panel oParentPanel )
            : base( oParentPanel )
        {
            // 画面の設定
            this.InitializeComponent();

            // 親を格納
            this.m_oParentPanel = oParentPanel;

            return;
        }

        // 項目表示用
        public DesignSettings MyData
        {
            // A DataContext of any other type reads back as null, and every refresh helper checks
            // for that before touching settings.
            get
            {
                return this.DataContext as DesignSettings;
            }
            set
            {
                // Setting DataContext first lets UserControlDataContextChanged clear
                // m_bDataContextChanged. ShowInitial then rebuilds the controls and sets the flag
                // again in its finally block, so SetBasicUpdated reports nothing to the parent
                // while new data is being displayed.
                this.DataContext = value;
                this.ShowInitial();
            }
        }

        // フォーカスを設定する
        public override void SetFocus()
        {
            // The printer model button receives focus when the panel is focused.
            this.btePrinterModel.Focus();
            return;
        }

        // 設計データが更新した際の処理
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // A null name means the whole design was replaced and triggers a full rebuild through
            // MyData. Each named case refreshes only the lists and ranges that depend on that
            // property. UpdateDeviceType runs after the switch in every case, including names not
            // listed.
            switch (sPropertyName)
            {
                // 設計データ全体の変更時
                case null:
                    // Assigning Manager.Design.Settings through MyData runs ShowInitial, so the
                    // panel moves to the new settings object and rebuilds every list.
                    this.MyData = Manager.Design.Settings;
                    break;

                // プリンタ変更時
                case "PrinterModel":
                case "PrinterDpm":
                    this.ShowUpdatePrinter();
                    break;

                // 用紙設定変更時
                case "SheetSettings":
                // File version gates journal-label entries and template availability in
                // SetSheetItems, so these changes rebuild and reselect the sheet list before the
                // device-specific refresh.
                case "ColorPrinterSettings":
                case "FileVersion":
                    this.SetSheetItems();
                    this.SetSelectSheetItem();
                    if (this.MyData != null)
                    {
                        if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
                        {
                            // On a file-version change the sensor is derived from the sheet only
                            // while the sheet dropdown lacks keyboard focus.
                            // SetSensorTypeBySheetType reads the sensor list as it stands, before
                            // SetSensorItems rebuilds it below.
                            if ((sPropertyName.Equals("FileVersion")) && (!this.drpSheetType.IsKeyboardFocusWithin))
                            {
                                this.SetSensorTypeBySheetType();
                            }
                            this.SetSensorItems();

                            // Selects the rebuilt entry whose Type equals
                            // SheetSettings.SensorType. If none matches, this loop selects
                            // nothing.
                            foreach (SensorItem oSensor in this.m_oSensorItems)
                            {
                                if (oSensor.Type == this.MyData.SheetSettings.SensorType)
                                {
                                    this.drpSensorType.SelectedItem = oSensor;
                                    break;
                                }
                            }
                            // Maxima are recomputed for the newly selected sheet and both size
                            // spinners are enabled. A variable label then has its height spinner
                            // disabled again.
                            this.SetValidationRange();
                            this.ShowEnableSheetSize(true);
                            if (this.MyData.SheetSettings.IsVariableLabel)
                            {
                                this.ShowDisableSheetHeight(false);
                            }
                        }
                        else
                        {
                            // A default PaperSize given the stored RawKind reports the matching
                            // Kind. Height and width stay editable only when Kind is Custom and
                            // RawKind is 256; every other raw kind disables them.
                            PaperSize oPaperSize = new PaperSize();
                            oPaperSize.RawKind = this.MyData.ColorPrinterSettings.PaperKind;
                            if ((oPaperSize.Kind == PaperKind.Custom)
                                && (oPaperSize.RawKind == 256))
                            {
                                this.ShowEnableSheetSize(true);
                            }
                            else
                            {
                                this.ShowEnableSheetSize(false);
                            }
                            foreach (PaperSourceItem oSource in this.m_oPaperSourceItems)
                            {
                                if (oSource.SourceKind == MyData.ColorPrinterSettings.PaperSourceKind)
                                {
                                    this.drpSourceType.SelectedItem = oSource;
                                    break;
                                }
                            }
                            this.SetLandScape();
                        }
                        // Multi-up layout depends on sheet size and type, so it is recalculated
                        // after every sheet-related refresh that had settings to work on.
                        this.MyData.UpdateMultiple();
                    }
                    break;

                // 印刷オプション変更時
                case "PrintDetailSettings":
                    // Print options such as IsPrintAreaExpansion and the label gaps feed the
                    // maxima in SetValidationRange, so the selection and ranges are recomputed.
                    this.SetSelectSheetItem();
                    this.SetValidationRange();
                    break;

                // 多面付け設定変更時
                case "MultipleSettings":
                    // Multiple settings affect the sheet list, because journal-label entries are
                    // offered only when IsMultiple is false.
                    this.SetSheetItems();
                    this.SetSelectSheetItem();
                    this.SetValidationRange();
                    break;

                case "PaperKind":
                    // A driver paper change copies the selected paper's size into SheetSettings.
                    // Only then are margins and multi-up recalculated, since both depend on that
                    // size.
                    this.SetUpdatePaperSheetSize();
                    this.MyData.UpdateMargin();
                    this.MyData.UpdateMultiple();
                    break;
                case "SheetHeight":
                case "SheetWidth":
                    if (this.MyData != null)
                    {
                        this.MyData.UpdateMultiple();
                    }
                    break;

                // An RFID chip change on a template sheet (nonzero SheetTypeID) moves the
                // selection to the generic entry for the current sensor's sheet type. SheetTypeID
                // is then forced to 0, detaching the design from the template.
                case "ChangeRFIDICChip":
                    if (this.MyData.SheetSettings.SheetTypeID != 0)
                    {
                        this.SetSheetTypeBySensorType();
                        this.MyData.SheetSettings.SheetTypeID = 0;
                    }
                    break;
            }

            this.UpdateDeviceType();
            return;
        }

        // 初期表示
        private void ShowInitial()
        {
            // The finally block runs on every exit, including the early return for null data.
            // Validation is therefore always switched back on, and m_bDataContextChanged always
            // ends true after a display pass.
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 操作の説明を表示します
                this.m_oParentPanel.ShowDescription();

                // 機種に合わせる
                this.UpdateDeviceType();

                // 単位を合わせる
                this.ShowUpdateUnit();

                // In the compact edition the global information label and editor are disabled, and
                // nothing in this panel enables them again.
                if (Manager.App.IsCompactEdition)
                {
                    this.lblGlobalInfoFileContent.IsEnabled = false;
                    this.bteGlobalInfoFile.IsEnabled = false;
                }
               
                // Sheets are built and selected before sensors because SetSensorItems reads
                // drpSheetType.SelectedItem to decide whether only the journal-label sensor is
                // offered.
                this.SetSheetItems();
                this.SetSelectSheetItem();
                if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // センサの種類の初期化
                    this.SetSensorItems();
                    this.SetSelectSensorItem();

                    this.SetValidationRange();

                    // 通常はセンサータイプを確認して取得するので、初期化時に用紙タイプを変えると、センサータイプを上書きしてしまう。
                    if (this.drpSensorType.SelectedItem == null)
                    {
                        // Reached only when no sensor matched SheetSettings.SensorType. The sensor
                        // is then taken from the selected sheet and written back into the
                        // settings.
                        this.SetSensorTypeBySheetType();
                    }

                    // 用紙サイズの有効・無効を合わせる
                    this.ShowEnableSheetSize(true);
                    if (this.MyData.SheetSettings.IsVariableLabel)
                    {
                        this.ShowDisableSheetHeight(false);
                    }

                    // Paper source and orientation apply only to a driver. Their grids are Hidden
                    // rather than Collapsed, so they keep their layout space.
                    this.grdSourceType.Visibility = System.Windows.Visibility.Hidden;

                    this.grdLandscape.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    // 用紙ソースの初期化
                    this.SetPaperSourceItems();
                    this.SetSelectPaperSourceItem();

                    // 縦置き横置きの初期化
                    this.SetLandScape();

                    // プリンタドライバの時のサイズを補正
                    this.spnSheetHeight.MaxValue = new decimal(14560, 0, 0, false, 1);
                    // With scale 1, new decimal(14560, 0, 0, false, 1) is 1456.0 and new
                    // decimal(10, 0, 0, false, 1) is 1.0. Both spinners therefore accept 1.0 to
                    // 1456.0 for a driver, in place of the printer-based maxima that
                    // SetValidationRange sets for a TelriviaPrinter.
                    this.spnSheetHeight.MinValue = new decimal(10, 0, 0, false, 1);

                    this.spnSheetWidth.MaxValue = new decimal(14560, 0, 0, false, 1);
                    this.spnSheetWidth.MinValue = new decimal(10, 0, 0, false, 1);

                    // 用紙のタイプを確認して、ユーザー定義ならば、高さと幅を有効に
                    PaperSize oPaperSize = new PaperSize();
                    oPaperSize.RawKind = this.MyData.ColorPrinterSettings.PaperKind;
                    // The same editability rule as for a driver paper change applies: only a
                    // Custom kind with RawKind 256 keeps height and width editable.
                    if ((oPaperSize.Kind == PaperKind.Custom)
                        && (oPaperSize.RawKind == 256))
                    {
                        this.ShowEnableSheetSize(true);
                    }
                    else
                    {
                        this.ShowEnableSheetSize(false);
                    }

                    // A driver shows both the paper source and orientation grids.
                    this.grdSourceType.Visibility = System.Windows.Visibility.Visible;

                    this.grdLandscape.Visibility = System.Windows.Visibility.Visible;
                }
            }
            finally
            {
                // 範囲チェックをオンに復帰
                this.spnSheetHeight.CausesValidation = true;
                // Restores range checking in case SetValidationRange's own try/finally was
                // interrupted, and on the null-data path.
                this.spnSheetWidth.CausesValidation = true;

                // From here on, SetBasicUpdated may forward edit completions to the parent panel.
                this.m_bDataContextChanged = true;   // DataContextに変更あり
            }

            return;
        }

        // プリンタ変更時
        private void ShowUpdatePrinter()
        {
            // After a printer change the sheet list is rebuilt first. A TelriviaPrinter then gets
            // sensors and ranges; a driver gets its paper size copied into the settings, its paper
            // sources and the orientation image.
            this.SetSheetItems();
            this.SetSelectSheetItem();

            if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.SetSensorItems();
                this.SetSelectSensorItem();
                this.SetValidationRange();
            }
            else
            {
                // SetUpdatePaperSheetSize reads the sheet selected just above, so it must follow
                // SetSelectSheetItem.
                this.SetUpdatePaperSheetSize();
                this.SetPaperSourceItems();
                this.SetSelectPaperSourceItem();
                this.SetLandScape();
            }
            // Forces an immediate layout pass so the rebound dropdowns show their new content.
            this.UpdateLayout();
        }

        // 単位を表示します
        private void ShowUpdateUnit()
        {
            // The unit text is looked up with the inch coordinate-unit string as its format
            // argument, and both size labels share it.
            string sUnit = GetString("LblUnit.Content", Manager.Design.GetCoordinateUnitString(EnumCoordinateUnit.Inch));
            this.lblSheetHeightInchUnit.Content = sUnit;
            this.lblSheetWidthInchUnit.Content = sUnit;

            return;
        }

        // シートの情報を設定します
        private void SetSheetItems()
        {
            // Cleared first, so null settings, no printers or an empty model name leave an empty
            // list bound to the dropdown.
            this.m_oSheetItems.Clear();

            if (this.MyData == null)
            {
                return;
            }

            // Items are added only when printers are registered and a model name is set.
            if (Manager.Printer.HasPrinters
                && !string.IsNullOrEmpty(this.MyData.PrinterModel))
            {
                if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // The printer is looked up by model name. A null result, or one without
                    // PrinterInfo, adds no TelriviaPrinter items.
                    Common.Printer.Printer oPrinter = Manager.Printer.Printers[this.MyData.PrinterModel];
                    if (oPrinter != null && oPrinter.HasPrinterInfo)
                    {
                        // 定形紙の情報を登録します
                        if (oPrinter.PrinterInfo.Sensor.LabelSupport)
                        {
                            // Generic label and tag entries carry a sensor type and no template.
                            // SetSelectSheetItem and SetSensorTypeBySheetType treat Id 0 entries
                            // as the generic choices.
                            this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.IMarkLabel, null));
                        }
                        if (oPrinter.PrinterInfo.Sensor.TagSupport)
                        {
                            this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.CenterHoleTag, null));
                        }
                        // Journal-label entries need an MLV6 file of version 8 or later, printer
                        // support for journal labels and variable-label areas, and a design that
                        // is not multi-up. Id 60 is added when VariableNonSeparateMinHeight is
                        // positive, Id 61 when VariableJournalMinHeight is positive;
                        // SetRFIDObjBySheetType checks both Ids.
                        if ((Manager.File.MLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6, false))
                             && (oPrinter.PrinterInfo.Sensor.JournalLabel)
                             && (oPrinter.PrinterInfo.Area.VariableLabel)
                             && !this.MyData.MultipleSettings.IsMultiple)
                        {
                            if (oPrinter.PrinterInfo.Area.VariableNonSeparateMinHeight > 0)
                            {
                                this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.JournalLabel, null, false, 60));
                            }
                            if (oPrinter.PrinterInfo.Area.VariableJournalMinHeight > 0)
                            {
                                this.m_oSheetItems.Add(new SheetItem(EnumSensorTypes.JournalLabel, null, false, 61));
                            }
                        }

                        // テンプレートの用紙サイズ情報を登録します
                        if (oPrinter.PrinterInfo.Templates != null)
                        {
                            // A printer template is kept only when the printer's sensor flag for
                            // the template's type is set and Library.IsAvailableSheet accepts its
                            // Id for the current file format and output version. A type missing
                            // from the chain is dropped because result starts false. Each kept
                            // template becomes a SheetItem carrying that template.
                            this.m_oSheetItems.AddRange(
                                oPrinter.PrinterInfo.Templates.Where(
                                oElement =>
                                {
                                    Boolean result = false;
                                    if (oElement.Type == EnumSensorTypes.CenterHoleTag)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.CenterHoleTag)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.GapLabel)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.GapLabel)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.IMarkLabel)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.IMarkLabel)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.IMarkTag)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.IMarkTag)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.RoundRectTag)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.RoundRectTag)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.SideHoleTag)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.SideHoleTag)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.GapLabel2)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.GapLabel2)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.GapLabel3)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.GapLabel3)
                                        {
                                            result = true;
                                        }
                                    }
                                    else if (oElement.Type == EnumSensorTypes.GapLabel4)
                                    {
                                        if (oPrinter.PrinterInfo.Sensor.GapLabel4)
                                        {
                                            result = true;
                                        }
                                    }
                                    // バージョン情報を確認して、利用不可能な用紙は追加しない
                                    if (!(TELRIVIA.MLV5.Common.File.Library.IsAvailableSheet(Manager.File.MLFile.FileInfoSettings.FileFormat, (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion, oElement.Id)))
                                    {
                                        result = false;
                                    }
                                    return result;
                                }).Select(
                                oElement => new SheetItem(oElement.Type, oElement)
                                )
                           );
                        }
                    }
                }
                else
                {
                    // プリンタドライバ
                    PrinterSettings oSettings = new PrinterSettings();
                    // For a driver, a new PrinterSettings named after the model lists its
                    // PaperSizes. Each becomes an item holding RawKind, name, width and height,
                    // with PaperSize sizes given in hundredths of an inch.
                    oSettings.PrinterName = this.MyData.PrinterModel;
                    if (oSettings.IsValid)
                    {
                        // ドライバーの一覧を設定
                        foreach (PaperSize oSheet in oSettings.PaperSizes)
                        {
                            this.m_oSheetItems.Add(new SheetItem(oSheet.RawKind, oSheet.PaperName, oSheet.Width, oSheet.Height));
                        }
                    }
                    else
                    {
                        this.m_oSheetItems.Clear();
                    }

                }
            }

            // ItemsSource is set to null first to force a rebind, because assigning the same list
            // instance again would not refresh the dropdown.
            this.drpSheetType.ItemsSource = null;
            this.drpSheetType.ItemsSource = this.m_oSheetItems;

            return;
        }

        // プリンタ情報から現在選択すべきシートを選択状態にします
        private void SetSelectSheetItem()
        {
            // Clearing the selection first means SelectedItem is null afterwards unless a match is
            // found, which the fallback check at the end relies on.
            this.drpSheetType.SelectedIndex = -1;

            SheetItem oFirstRollItem = null;

            if (this.MyData == null)
            {
                return;
            }

            if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // 熱転写プリンタの場合
                foreach (SheetItem oSheet in this.m_oSheetItems)
                {
                    // A TelriviaPrinter match needs both Id and SheetType to equal the settings.
                    // Otherwise an Id 0 entry of the same sheet type is noted as fallback, later
                    // ones overwriting earlier ones: for two Id 0 Label entries A then B with no
                    // exact match, B is chosen. For a Journal sheet type, the first Id 0 entry of
                    // any type is noted if nothing is yet.
                    bool bFindTag = oSheet.Id == this.MyData.SheetSettings.SheetTypeID;
                    bool bFindType = oSheet.SheetType == this.MyData.SheetSettings.SheetType;

                    if (bFindTag && bFindType)
                    {
                        this.drpSheetType.SelectedItem = oSheet;
                        break;
                    }
                    else if (oSheet.Id == 0 && this.MyData.SheetSettings.SheetType == oSheet.SheetType)
                    {
                        oFirstRollItem = oSheet;
                    }
                    else if (oSheet.Id == 0 && this.MyData.SheetSettings.SheetType == EnumSheetType.Journal && oFirstRollItem == null)
                        oFirstRollItem = oSheet;  // あとで一連続紙があるかもしれないので
                    else continue;
                }
            }
            else
            {
                // ドライバの場合
                foreach (SheetItem oSheet in this.m_oSheetItems)
                {
                    // For a driver, only PaperKindForDriver is compared with
                    // ColorPrinterSettings.PaperKind. The first match wins and there is no
                    // fallback.
                    if (oSheet.PaperKindForDriver == this.MyData.ColorPrinterSettings.PaperKind)
                    {
                        this.drpSheetType.SelectedItem = oSheet;
                        break;
                    }
                    else
                        continue;
                }
            }

            // With no match, the fallback is selected and written back: SheetTypeID takes the
            // fallback's Id and the RFID settings are cleared, so the settings stop naming an
            // unlisted sheet. Without a fallback the dropdown is left with nothing selected.
            if (null == this.drpSheetType.SelectedItem)
            {
                if (oFirstRollItem != null)
                {
                    this.drpSheetType.SelectedItem = oFirstRollItem;
                    this.MyData.SheetSettings.SheetTypeID = oFirstRollItem.Id;
                    this.MyData.SheetSettings.AddRFIDObj = false;
                    this.MyData.SheetSettings.RFIDICChip = EnumRFIDICChipTypes.None;
                }
                else this.drpSheetType.UnselectAllItems();
            }

            return;
        }

        // センサの情報を設定します
        private void SetSensorItems()
        {
            // The early returns for null settings or a non-Telrivia device come before the rebind
            // at the end, leaving this list empty.
            this.m_oSensorItems.Clear();

            if (this.MyData == null)
            {
                return;
            }
            if (this.MyData.DeviceType != EnumDeviceType.TelriviaPrinter)
            {
                return;
            }

            if (Manager.Printer.HasPrinters
                && !string.IsNullOrEmpty(this.MyData.PrinterModel))
            {
                Common.Printer.Printer oPrinter = Manager.Printer.Printers[this.MyData.PrinterModel];
                if (oPrinter != null && oPrinter.HasPrinterInfo)
                {
                    // 可変長ラベルが選択されているかを判定します
                    SheetItem oSheet = (this.drpSheetType.SelectedItem as SheetItem);
                    // When the printer supports journal labels and the selected sheet has a
                    // variable-label Id, JournalLabel is the only sensor offered. Otherwise the
                    // supported sensors are added in a fixed order, and that order decides the
                    // first match in SetSensorTypeBySheetType.
                    if (oPrinter.PrinterInfo.Sensor.JournalLabel && oSheet != null && SheetSettings.IsVariableLabelId(oSheet.Id))
                    {
                        this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.JournalLabel));
                    }
                    else 
                    {
                        // 通常紙の情報を登録します

                        if (oPrinter.PrinterInfo.Sensor.IMarkLabel)
                        {
                            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.IMarkLabel));
                        }
                        if (oPrinter.PrinterInfo.Sensor.GapLabel)
                        {
                            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel));
                        }

                        if (oPrinter.PrinterInfo.Sensor.CenterHoleTag)
                        {
                            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.CenterHoleTag));
                        }
                        if (oPrinter.PrinterInfo.Sensor.SideHoleTag)
                        {
                            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.SideHoleTag));
                        }
                        if (oPrinter.PrinterInfo.Sensor.IMarkTag)
                        {
                            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.IMarkTag));
                        }
                        if (oPrinter.PrinterInfo.Sensor.RoundRectTag)
                        {
                            this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.RoundRectTag));
                        }

                        // ファイルバージョンが２以上であり
                        if (Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6))
                        {
                            // GapLabel2 to GapLabel4 are offered only for files of MLV6 version 2
                            // or later, even when the printer supports them.
                            if (oPrinter.PrinterInfo.Sensor.GapLabel2)
                            {
                                this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel2));
                            }
                            if (oPrinter.PrinterInfo.Sensor.GapLabel3)
                            {
                                this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel3));
                            }
                            if (oPrinter.PrinterInfo.Sensor.GapLabel4)
                            {
                                this.m_oSensorItems.Add(new SensorItem(EnumSensorTypes.GapLabel4));
                            }
                        }
                    }
                }
            }

            // Rebinding through null makes the dropdown show the refilled list instance.
            this.drpSensorType.ItemsSource = null;
            this.drpSensorType.ItemsSource = this.m_oSensorItems;

            return;
        }

        // プリンタ情報から現在選択すべきセンサを選択状態にします
        private void SetSelectSensorItem()
        {
            // Chooses the first entry whose Type equals SheetSettings.SensorType. Unlike
            // SetSelectSheetItem, it does not reset the selection first or select anything when
            // there is no match.
            foreach (SensorItem oSensor in this.m_oSensorItems)
            {
                if (oSensor.Type == this.MyData.SheetSettings.SensorType)
                {
                    this.drpSensorType.SelectedItem = oSensor;
                    break;
                }
            }

            return;
        }

        // 給紙方法の情報を設定します
        private void SetPaperSourceItems()
        {
            // Paper sources exist only for a ColorPrinter whose model names a valid driver. Each
            // driver PaperSource becomes an item of RawKind and SourceName.
            this.m_oPaperSourceItems.Clear();

            if (this.MyData == null)
            {
                return;
            }
            if (this.MyData.DeviceType != EnumDeviceType.ColorPrinter)
            {
                return;
            }

            if (Manager.Printer.HasPrinters
                && !string.IsNullOrEmpty(this.MyData.PrinterModel))
            {
                PrinterSettings oSettings = new PrinterSettings();
                oSettings.PrinterName = this.MyData.PrinterModel;
                if (oSettings.IsValid)
                {
                    // ドライバーの一覧を設定
                    foreach (PaperSource oSource in oSettings.PaperSources)
                    {
                        this.m_oPaperSourceItems.Add(new PaperSourceItem(oSource.RawKind, oSource.SourceName));
                    }
                }
                else
                {
                    this.m_oPaperSourceItems.Clear();
                }
            }

            this.drpSourceType.ItemsSource = null;
            this.drpSourceType.ItemsSource = this.m_oPaperSourceItems;

            return;
        }

        // 現在選択すべき給紙方法を選択状態にします
        private void SetSelectPaperSourceItem()
        {
            // After a reset, the entry matching ColorPrinterSettings.PaperSourceKind is selected.
            // With no match, UnselectAllItems leaves the dropdown empty.
            this.drpSourceType.SelectedIndex = -1;
            foreach (PaperSourceItem oSource in this.m_oPaperSourceItems)
            {
                if (oSource.SourceKind == MyData.ColorPrinterSettings.PaperSourceKind)
                {
                    this.drpSourceType.SelectedItem = oSource;
                    break;
                }
            }
            if (null == this.drpSourceType.SelectedItem)
            {
                this.drpSourceType.UnselectAllItems();
            }

            return;
        }

        // 縦横置を設定します
        private void SetLandScape()
        {
            if (this.MyData == null)
            {
                return;
            }

            // The orientation image is chosen from ColorPrinterSettings.LandScape and loaded as an
            // application resource through a relative pack path. UpdateLayout below refreshes it
            // at once.
            if (this.MyData.ColorPrinterSettings.LandScape == true)
            {
                this.imgLandscape.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/MLDesign;component/Images/Design/Portrait_24.png", UriKind.Relative));
            }
            else
            {
                this.imgLandscape.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/MLDesign;component/Images/Design/Landscape_24.png", UriKind.Relative));
            }
            this.imgLandscape.UpdateLayout();
            return;
        }

        /// <summary>
        /// 機種の種類に合わせて表示を切り替えます。
        /// </summary>
        private void UpdateDeviceType()
        {
            // Only the printer label text and the sensor grid depend on device type here; the
            // source and orientation grids are switched in ShowInitial.
            if (this.MyData == null)
            {
                return;
            }

            if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.lblPrinterModelContent.Content = this.GetString("LblPrinterModel.Content");
                this.grdSensorType.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.lblPrinterModelContent.Content = this.GetString("LblPrinterDriver.Content");
                this.grdSensorType.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        // 入力可能幅を設定します
        private void SetValidationRange()
        {
            // Ranges are computed only for a TelriviaPrinter; driver ranges are the fixed values
            // set in ShowInitial.
            if (this.MyData == null)
            {
                return;
            }
            if (this.MyData.DeviceType != EnumDeviceType.TelriviaPrinter)
            {
                return;
            }

            if (Manager.Printer.HasPrinters
                && !string.IsNullOrEmpty(this.MyData.PrinterModel))
            {
                decimal decMax = 0;
                decimal decWidthMax = 0;

                Common.Printer.Printer oPrinter = Manager.Printer.Printers[this.MyData.PrinterModel];
                if (oPrinter != null && oPrinter.HasPrinterInfo)
                {
                    // Maximum sheet size comes in dots from the printer's area data and depends on
                    // IsPrintAreaExpansion. Height and width maxima start from it even when no
                    // sheet is selected.
                    IntSize oMaxSheetSize = (oPrinter.PrinterInfo.Area.
                        GetSheetSizeMax(this.MyData.PrintDetailSettings.IsPrintAreaExpansion));

                    decMax = oMaxSheetSize.Height;
                    decWidthMax = oMaxSheetSize.Width;

                    SheetItem oSheet = (this.drpSheetType.SelectedItem as SheetItem);
                    if (oSheet != null)
                    {
                        // For a label sheet the usable width loses both side gaps, while height is
                        // unchanged. For example, a width maximum of 832 dots with LabelGapL 16
                        // and LabelGapR 16 leaves 800 dots before Dot2MM converts it.
                        if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter && oSheet.SheetType == EnumSheetType.Label)
                        {
                            decMax = oMaxSheetSize.Height;
                            decWidthMax = oMaxSheetSize.Width - this.MyData.PrintDetailSettings.LabelGapL - this.MyData.PrintDetailSettings.LabelGapR;
                        }
                        else
                        {
                            decMax = oMaxSheetSize.Height;
                            decWidthMax = oMaxSheetSize.Width;
                        }
                    }

                    // Range checking is off while the bounds move, so the current value is not
                    // validated against a half-updated range. The finally block switches it back
                    // on even if Dot2MM throws.
                    try
                    {
                        // 範囲チェックを一時的にオフに
                        this.spnSheetHeight.CausesValidation = false;
                        this.spnSheetWidth.CausesValidation = false;

                        this.spnSheetHeight.MaxValue = oPrinter.PrinterInfo.Device.Dot2MM(decMax);
                        this.spnSheetWidth.MaxValue = oPrinter.PrinterInfo.Device.Dot2MM(decWidthMax);

                        // new decimal(1, 0, 0, false, 1) is 0.1, the lowest height and width
                        // accepted for a TelriviaPrinter.
                        this.spnSheetHeight.MinValue = new decimal(1, 0, 0, false, 1);
                        this.spnSheetWidth.MinValue = new decimal(1, 0, 0, false, 1);
                    }
                    finally
                    {
                        // 範囲チェックをオンに復帰
                        this.spnSheetHeight.CausesValidation = true;
                        this.spnSheetWidth.CausesValidation = true;
                    }

                    // 用紙サイズが TEMPLATE の範囲におさまっているか確認
                    if (oSheet != null && oSheet.Template != null)
                    {
                        // The template's size is copied into SheetSettings only when both its
                        // height and width are within the new spinner maxima. A template that does
                        // not fit leaves the stored size untouched.
                        if (oSheet.Template.Height <= this.spnSheetHeight.MaxValue.Value)
                        {
                            if (oSheet.Template.Width <= this.spnSheetWidth.MaxValue.Value)
                            {
                                this.MyData.SheetSettings.SheetHeight = oSheet.Template.Height;
                                this.MyData.SheetSettings.SheetWidth = oSheet.Template.Width;
                            }
                        }
                    }
                }
            }

            return;
        }

        // 縦横の値を合わせます
        private void SetUpdatePaperSheetSize()
        {
            // Converts the selected driver paper from hundredths of an inch to millimetres (÷100 ×
            // 25.4), swapping the axes when LandScape is set. A Custom kind keeps one decimal;
            // others round to whole millimetres. For example, width 850 gives 215.9 for Custom and
            // 216 otherwise, and in landscape that value becomes SheetHeight.
            SheetItem oSheet = (this.drpSheetType.SelectedItem as SheetItem);
            if (oSheet != null)
            {
                PaperSize oPaperSize = new PaperSize();
                oPaperSize.RawKind = oSheet.PaperKindForDriver;
                oPaperSize.Width = oSheet.WidthForDriver;
                oPaperSize.Height = oSheet.HeightForDriver;
                int iRoundNum = 0;
                if (oPaperSize.Kind == PaperKind.Custom)
                {
                    iRoundNum = 1;
                }
                if (this.MyData.ColorPrinterSettings.LandScape == true)
                {
                    this.MyData.SheetSettings.SheetWidth = (decimal)Math.Round((double)oPaperSize.Height / 100 * 25.4, iRoundNum);
                    this.MyData.SheetSettings.SheetHeight = (decimal)Math.Round((double)oPaperSize.Width / 100 * 25.4, iRoundNum);
                }
                else
                {
                    this.MyData.SheetSettings.SheetWidth = (decimal)Math.Round((double)oPaperSize.Width / 100 * 25.4, iRoundNum);
                    this.MyData.SheetSettings.SheetHeight = (decimal)Math.Round((double)oPaperSize.Height / 100 * 25.4, iRoundNum);
                }
                // After copying the size, only a Custom kind with RawKind 256 leaves the spinners
                // editable.
                if (oPaperSize.Kind == PaperKind.Custom
                    && oPaperSize.RawKind == 256)
                {
                    this.ShowEnableSheetSize(true);
                }
                else
                {
                    this.ShowEnableSheetSize(false);
                }
            }
        }

        // 用紙サイズの有効・無効を合わせる
        private void ShowEnableSheetSize(bool bIsEnable)
        {
            if (bIsEnable)
            {
                this.spnSheetHeight.IsEnabled = true;
                this.spnSheetWidth.IsEnabled = true;
            }
            else
            {
                this.spnSheetHeight.IsEnabled = false;
                this.spnSheetWidth.IsEnabled = false;
            }
        }

        // ユーザーが入力を受付けなようにします
        private void ShowDisableSheetHeight(bool bIsEnable)
        {
            // Sets only the height spinner's enabled state to the argument. Callers pass false for
            // variable labels, whose height is not user-editable.
            this.spnSheetHeight.IsEnabled = bIsEnable;
        }

        #region Control Event

        /// <summary>
        /// 入力内容を更新します
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo SetBasicUpdating()
        {
            // Returns the parent's undo buffer info only once loaded; otherwise returns null, so
            // handlers firing during construction do not open an update.
            if (this.IsLoaded)
            {
                return this.m_oParentPanel.UpdatingData();
            }
            return null;
        }

        /// <summary>
        /// 入力内容の更新が終了したことを通知します
        /// </summary>
        private void SetBasicUpdated()
        {
            // DataContextが変更時のみ
            if (this.IsLoaded && this.m_bDataContextChanged)
            {
                // Reports completion only when loaded and after ShowInitial has finished for the
                // current DataContext, so control changes during a display pass are not recorded
                // as edits.
                this.m_oParentPanel.UpdatedData();
            }
            return;
        }

        // ロードしたときに変更されました
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared on each DataContext change; ShowInitial sets it back in its finally block.
            this.m_bDataContextChanged = false;
            return;
        }

        // プリンタの選択
        private void btePrinterModel_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Buffer info and the current DPM are captured before the selection dialog. The old
            // DPM goes to ConvertPrinterDriverLayoutParameter, while the Telrivia conversion uses
            // Manager.Design.DotDensity.
            Design.Manager.DesignUndoBufferInfo oBufferInfo = this.SetBasicUpdating();
            double dblDpm = this.MyData.PrinterDpm;

            PrinterInfo oPrinterInfo;
            // Only an OK result from SelectPrinter continues. Any other result changes nothing and
            // calls no SetBasicUpdated.
            if (Manager.Design.SelectPrinter(this.MyData, out oPrinterInfo, false) == EnumResult.OK)
            {
                // 変更前の変数を複製して保持し、変更後の変数の数と比較します
                var oSrcVariableItem = Manager.Variable.GetVariables();
                // oSrcVariableItem is what the conversions and RemoveRFIDVariable receive.
                // arrayOfTemporally, produced by Clone before them, is counted against it
                // afterwards.
                ArrayOfVariable arrayOfTemporally = Manager.Variable.GetVariables().Clone() as ArrayOfVariable;
                List<VariableNumber> l_variableNumber;

                // With an editable open file or active editing, switching to a different model
                // requires confirmation, and any answer but Yes returns before any change. Without
                // that state, the else branch converts directly without asking.
                if (Manager.File.OpenState == EnumOpenState.OpenedEditOK || Manager.File.IsEditing)
                {
                    string sPrinterModel = oPrinterInfo.Device.Model;
                    if (this.MyData.PrinterModel != sPrinterModel)
                    {
                        if (MessageBoxBase.ShowQuestionLevelMessage(this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter ? this.GetString("Message.Q_ChangePrinter") : this.GetString("Message.Q_ChangePrinterDriver"),
                            MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#") != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        // The Telrivia path rescales the layout for the new printer, removes RFID
                        // variables it cannot use, and only then stores model, DPM and both-side
                        // flags. Choosing the same Telrivia model converts nothing. BeginInit and
                        // EndInit on every front and back object are paired through finally, even
                        // on an exception.
                        if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
                        {
                            try
                            {
                                foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                                {
                                    oDesignObject.BeginInit();
                                }

                                foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                                {
                                    oDesignObject.BeginInit();
                                }
                                Manager.Design.ConvertLayoutParameter(this.MyData, Manager.Design.DotDensity, Manager.Design.HasBack, oPrinterInfo, oSrcVariableItem, true, false);
                                Manager.Design.RemoveRFIDVariable(oSrcVariableItem, oPrinterInfo, true, this.MyData.SheetSettings.IsVariableLabel);

                                this.MyData.PrinterModel = oPrinterInfo.Device.Model;
                                this.MyData.PrinterDpm = oPrinterInfo.Device.Dpm;
                                this.MyData.PrinterBothSide = oPrinterInfo.Device.BothSide;
                            }
                            finally
                            {
                                foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                                {
                                    oDesignObject.EndInit();
                                }

                                foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                                {
                                    oDesignObject.EndInit();
                                }
                            }
                        }
                    }
                    // A driver design is reconverted whenever this branch runs, even for an
                    // unchanged name, and MyData itself is also held in BeginInit/EndInit.
                    if (this.MyData.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        try
                        {
                            this.MyData.BeginInit();
                            foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                            {
                                oDesignObject.BeginInit();
                            }

                            foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                            {
                                oDesignObject.BeginInit();
                            }

                            {
                                PrinterSettings oPrinterSettings = new PrinterSettings();
                                oPrinterSettings.PrinterName = oPrinterInfo.Device.Model;
                                // The default printer and RFID variables change only when the
                                // chosen driver name is valid. ShowUpdatePrinter runs in either
                                // case, still inside the init bracket, to rebuild the lists for
                                // the new driver.
                                if (oPrinterSettings.IsValid)
                                {
                                    Manager.Design.ConvertPrinterDriverLayoutParameter(this.MyData, dblDpm, Manager.Design.HasBack, oPrinterInfo, oPrinterSettings, oSrcVariableItem, true, true);
                                    Manager.File.MLFile.DefaultPrinter = oPrinterSettings.PrinterName;
                                    Manager.Design.RemoveRFIDVariable(oSrcVariableItem, oPrinterInfo, false, false);
                                }

                                this.ShowUpdatePrinter();
                            }
                        }
                        finally
                        {
                            this.MyData.EndInit();
                            foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                            {
                                oDesignObject.EndInit();
                            }

                            foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                            {
                                oDesignObject.EndInit();
                            }
                        }
                    }
                }
                else
                {
                    // No editable file is open, so the same conversions as above run without a
                    // confirmation question.
                    try
                    {
                        this.MyData.BeginInit();
                        foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                        {
                            oDesignObject.BeginInit();
                        }

                        foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                        {
                            oDesignObject.BeginInit();
                        }

                        if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
                        {
                            Manager.Design.ConvertLayoutParameter(this.MyData, Manager.Design.DotDensity, Manager.Design.HasBack, oPrinterInfo, oSrcVariableItem, true, false);
                            Manager.Design.RemoveRFIDVariable(oSrcVariableItem, oPrinterInfo, true, this.MyData.SheetSettings.IsVariableLabel);

                            this.MyData.PrinterModel = oPrinterInfo.Device.Model;
                            this.MyData.PrinterDpm = oPrinterInfo.Device.Dpm;
                            this.MyData.PrinterBothSide = oPrinterInfo.Device.BothSide;
                        }
                        else
                        {
                            PrinterSettings oPrinterSettings = new PrinterSettings();
                            oPrinterSettings.PrinterName = oPrinterInfo.Device.Model;
                            if (oPrinterSettings.IsValid)
                            {
                                Manager.Design.ConvertPrinterDriverLayoutParameter(this.MyData, dblDpm, Manager.Design.HasBack, oPrinterInfo, oPrinterSettings, oSrcVariableItem, true, true);
                                Manager.File.MLFile.DefaultPrinter = oPrinterSettings.PrinterName;
                                Manager.Design.RemoveRFIDVariable(oSrcVariableItem, oPrinterInfo, false, false);
                            }

                            this.ShowUpdatePrinter();
                        }
                    }
                    finally
                    {
                        this.MyData.EndInit();
                        foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                        {
                            oDesignObject.EndInit();
                        }

                        foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                        {
                            oDesignObject.EndInit();
                        }
                    }
                }

                // The design change is recorded against the buffer item obtained when the update
                // began.
                Manager.Input.DesignChanged(oBufferInfo.BufferItem);

                // パラメータの取捨選択がされたあとの、パラメータ数を使って、
                // 更新ループをして
                l_variableNumber = new List<VariableNumber>();
                // Variables are re-notified only when the count changed and some remain. Each
                // distinct Number is collected once, so numbers 3, 3, 5 give [3, 5]. Global files
                // skip the notification.
                if (arrayOfTemporally != null && oSrcVariableItem != null && arrayOfTemporally.Count() != oSrcVariableItem.Count() && oSrcVariableItem.Count() > 0)
                {
                    foreach (var oVariableItem in oSrcVariableItem)
                    {
                        if (!l_variableNumber.Contains(oVariableItem.Number))
                            l_variableNumber.Add(oVariableItem.Number);
                    }
                    if (Manager.File.FileType != EnumFileType.Global)
                    {
                        if (l_variableNumber.Count > 0)
                        {
                            Manager.Design.VariableChanged(l_variableNumber, oBufferInfo.BufferItem);

                        }
                    }
                }

                // プリンタが変更された
                oBufferInfo.PrinterChanged = true;
                // PrinterChanged is set on the buffer info before SetBasicUpdated hands the
                // finished update to the parent.
                this.SetBasicUpdated();
            }
        }

        /// <summary>
        /// Ignores events before load or initialization, an empty selection, null data and source
        /// updates in progress. This keeps rebinds done by SetSheetItems from writing back into the
        /// settings.
        /// </summary>
        private void drpSheetType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if(!this.IsLoaded)
            {
                return;
            }

            if (!this.IsInitialized)
            {
                return;
            }
            if (this.drpSheetType.SelectedIndex < 0)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.m_oParentPanel.IsSourceUpdating)
            {
                // ソース更新中は抜ける
                return;
            }

            // Ranges are recomputed first so the template size check below compares against maxima
            // for the new selection.
            this.SetValidationRange();

            // 用紙選択肢の更新などで変わったことの同期
            SheetItem oItem = this.drpSheetType.SelectedItem as SheetItem;
            if (oItem != null)
            {
                if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    this.spnSheetHeight.IsEnabled = true;
                    this.spnSheetWidth.IsEnabled = true;

                    // A template sheet copies its settings into the design: label templates set
                    // the vertical and side gaps, others set the cut position. Hatching and
                    // perforation set their values and enable their display when nonzero, and RFID
                    // settings are copied before the front view is notified.
                    if ((oItem.Id != 0)
                        && (oItem.Template != null))
                    {
                        if (oItem.SheetType == EnumSheetType.Label)
                        {
                            this.MyData.PrintDetailSettings.LabelGapV =
                                oItem.Template.GapHeight;
                            this.MyData.PrintDetailSettings.LabelGapL =
                                oItem.Template.GapLeft;
                            this.MyData.PrintDetailSettings.LabelGapR =
                                oItem.Template.GapRight;
                        }
                        else
                        {
                            this.MyData.PrintDetailSettings.CutPos =
                                oItem.Template.CutPos;
                        }

                        this.MyData.PrintDetailSettings.AreaFillTopRange =
                            oItem.Template.Hatching;
                        this.MyData.PrintDetailSettings.HasAreaFillDisplay =
                            (oItem.Template.Hatching != 0);

                        this.MyData.PrintDetailSettings.PerforatedLinePos =
                            oItem.Template.Perforating;
                        this.MyData.PrintDetailSettings.HasPerforatedLineDisplay =
                            (oItem.Template.Perforating != 0);

                        this.MyData.SheetSettings.AddRFIDObj = oItem.Template.AddRFIDObj;
                        this.MyData.SheetSettings.RFIDICChip = oItem.Template.RFIDICChip;

                        Manager.Design.DesignFrontView.ViewModel.NotifySettingsChanged();
                    }

                    // 通常紙のサイズ確認
                    if ((oItem.SheetType == EnumSheetType.Label)
                        && (oItem.Id != 0)
                        && (oItem.Template != null))
                    {
                        // A label template larger than the current maxima triggers a warning. The
                        // first generic label entry is then selected through DelayedExecute, after
                        // this handler ends, which raises this handler again. The return skips the
                        // SheetTypeID write, so the settings keep the previous Id until then.
                        if ((oItem.Template.Height > this.spnSheetHeight.MaxValue)
                            || (oItem.Template.Width > this.spnSheetWidth.MaxValue))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString("Message.W_CannotSelectSheet"),
                                MessageBoxButton.OK, null, "#AppName#");

                            // メッセージボックス表示後に一連続紙デフォルトに変更
                            DevExpress.Data.DelayedExecutionExtension.DelayedExecute(e.Source, () =>
                            {
                                foreach (SheetItem oNomalItem in this.m_oSheetItems)
                                {
                                    if (oNomalItem.Id == 0
                                    && oNomalItem.SheetType == EnumSheetType.Label)
                                    {
                                        this.drpSheetType.SelectedItem = oNomalItem;
                                        break;
                                    }
                                }
                            });
                            return;
                        }
                    }

                    // The sheet Id is stored only after the size check passes. Variable labels
                    // then lose an editable height.
                    this.MyData.SheetSettings.SheetTypeID = oItem.Id;

                    // 可変長サイズは固定
                    if (this.MyData.SheetSettings.IsVariableLabel)
                    {
                        this.ShowDisableSheetHeight(false);
                    }
                }
                else
                {
                    // For a driver, PaperKind is written while every front and back object is in
                    // BeginInit. The "PaperKind" case of OnDesignSettingsChanged is where size,
                    // margins and multi-up are recomputed.
                    try
                    {
                        foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                        {
                            oDesignObject.BeginInit();
                        }

                        foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                        {
                            oDesignObject.BeginInit();
                        }

                        this.MyData.ColorPrinterSettings.PaperKind = oItem.PaperKindForDriver;
                        Manager.Design.DesignFrontView.ViewModel.NotifySettingsChanged();
                    }
                    finally
                    {
                        foreach (DesignObject oDesignObject in this.MyData.FrontSettings.DesignObjects)
                        {
                            oDesignObject.EndInit();
                        }

                        foreach (DesignObject oDesignObject in this.MyData.BackSettings.DesignObjects)
                        {
                            oDesignObject.EndInit();
                        }
                    }
                }
            }

            // The object bar is refreshed for every accepted selection, including ones made by
            // code; the steps after the focus check run only for user choices.
            Manager.Window.UpdateObjectBar();

            if (!this.drpSheetType.IsKeyboardFocusWithin)
            {
                // Mainでフォーカスを持たせた場合はユーザが触っていないので、以下の処理は実施しない
                return;
            }

            // センサータイプが連動して変更されました
            this.SetSensorItems();
            // Sensors are rebuilt for the new sheet before one is chosen, because a variable-label
            // sheet limits the list to JournalLabel. RFID objects are then matched to the sheet,
            // and the update is opened and closed so the parent records it.
            this.SetSensorTypeBySheetType();

            this.SetRFIDObjBySheetType();

            // 用紙変更の更新終了
            this.SetBasicUpdating();
            this.SetBasicUpdated();
        }

        // コントロールが更新開始した際に呼び出される処理
        private void drpSheetType_Updating(object sender, EventArgs e)
        {
            // The control's Updating and Updated events bracket an edit; these handlers forward
            // them to the parent through the shared helpers.
            this.SetBasicUpdating();
            return;
        }

        // コントロールが更新終了した際に呼び出される処理
        private void drpSheetType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
            return;
        }
		
        /// <summary>
        /// Uses the same guards as the sheet handler.
        /// </summary>
        private void drpSensorType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (!this.IsInitialized)
            {
                return;
            }
            if (this.drpSensorType.SelectedIndex < 0)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.m_oParentPanel.IsSourceUpdating)
            {
                // ソース更新中は抜ける
                return;
            }

            // Keyboard focus is also required before SensorType is written, so sensor selections
            // made by code never change the settings.
            if (!this.drpSensorType.IsKeyboardFocusWithin)
            {
                // Mainでフォーカスを持たせた場合はユーザが触っていないので、以下の処理は実施しない
                return;
            }
            // センサ変更の更新開始
            SensorItem oItem = this.drpSensorType.SelectedItem as SensorItem;
            // After the sensor is stored, the sheet switches to the generic entry for the sensor's
            // sheet type, so a template sheet is replaced whenever the user changes the sensor.
            if (oItem != null)
            {
                this.MyData.SheetSettings.SensorType = oItem.Type;
            }

            // 選択可能な用紙を確認して、その用紙を表示
            this.SetSheetTypeBySensorType();

            this.SetBasicUpdating();
            this.SetBasicUpdated();
            return;
        }

        // 用紙の種類に合わせてセンサの種類を選択します
        private void SetSensorTypeBySheetType()
        {
            // For a generic (Id 0) label or tag sheet, the first listed sensor of the same sheet
            // type is chosen and stored. Because SetSensorItems adds IMarkLabel before GapLabel, a
            // generic label on a printer supporting both gets IMarkLabel.
            SheetItem oItem = this.drpSheetType.SelectedItem as SheetItem;
            if (oItem != null)
            {
                if ((oItem.Id == 0) && (oItem.SheetType == EnumSheetType.Label))
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.SheetType == EnumSheetType.Label)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if ((oItem.Id == 0) && (oItem.SheetType == EnumSheetType.Tag))
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.SheetType == EnumSheetType.Tag)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                // 可変長ラベルを選択
                else if (SheetSettings.IsVariableLabelId(oItem.Id) && oItem.Type == EnumSensorTypes.JournalLabel)
                {
                    // A variable-label sheet of journal-label type selects the JournalLabel
                    // sensor, which SetSensorItems makes the only entry for such sheets.
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.JournalLabel)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.IMarkLabel)
                {
                    // Template sheets select the sensor whose Type equals the sheet's type. If the
                    // printer's list lacks it, neither the dropdown nor the settings change.
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.IMarkLabel)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.GapLabel)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.GapLabel)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.CenterHoleTag)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.CenterHoleTag)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.SideHoleTag)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.SideHoleTag)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.IMarkTag)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.IMarkTag)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.RoundRectTag)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.RoundRectTag)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.GapLabel2)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.GapLabel2)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.GapLabel3)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.GapLabel3)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
                else if (oItem.Type == EnumSensorTypes.GapLabel4)
                {
                    foreach (SensorItem oSensor in this.m_oSensorItems)
                    {
                        if (oSensor.Type == EnumSensorTypes.GapLabel4)
                        {
                            this.drpSensorType.SelectedItem = oSensor;
                            this.MyData.SheetSettings.SensorType = oSensor.Type;
                            return;
                        }
                    }
                }
            }
        }


        // RFIDオブジェクトを付け外しする
        private void SetRFIDObjBySheetType()
        {
            // Journal-label entries (Ids 60 and 61) have their RFID objects deleted and RFID
            // variables removed, using the PrinterInfo looked up by model name.
            SheetItem oItem = this.drpSheetType.SelectedItem as SheetItem;

            if (oItem != null)
            {
                // 可変長ラベルはRFIDを外す
                if (oItem.Id == 60 || oItem.Id == 61) 
                {
                    Manager.Design.DeleteRFIDObject(Manager.Design.Settings.GetDesignObjects(false));
                    var arrayOfVariable = Manager.Variable.GetVariables();
                    var PrinterInfo = Manager.Printer.Printers[this.MyData.PrinterModel].PrinterInfo;
                    if (PrinterInfo != null)
                    {
                        Manager.Design.RemoveRFIDVariable(arrayOfVariable, PrinterInfo, false, true);
                    }

                }
                // テンプレートがRFID付加の場合はRFIDオブジェクトを付加
                else if (oItem.Template != null && oItem.Template.AddRFIDObj == true)
                {
                    // A template flagged AddRFIDObj inserts an RFID object with no IC chip type.
                    // Other sheets leave existing RFID objects untouched.
                    Manager.Design.InsertRFIDObject(Manager.Design.Settings.SheetSettings, false, EnumICChip.None);
                }
            }
        }


        // センサの種類に合わせて用紙の種類を選択します
        private void SetSheetTypeBySensorType()
        {
            // Selects the first generic (Id 0) sheet whose SheetType matches the sensor's and
            // refreshes ranges for it. With no such sheet, or a sensor sheet type other than Label
            // or Tag, nothing changes.
            SensorItem oItem = this.drpSensorType.SelectedItem as SensorItem;
            if (oItem != null)
            {
                // テンプレートを選択
                if (oItem.SheetType == EnumSheetType.Label)
                {
                    foreach (SheetItem oSheet in this.m_oSheetItems)
                    {
                        if (oSheet.Id == 0 && oSheet.SheetType == EnumSheetType.Label)
                        {
                            this.drpSheetType.SelectedItem = oSheet;
                            SetValidationRange();// 有効値を取り直さないと、使われているシートの一番小さい有効値の実用外の数値になるので
                            return;
                        }
                    }
                }
                else if (oItem.SheetType == EnumSheetType.Tag)
                {
                    foreach (SheetItem oSheet in this.m_oSheetItems)
                    {
                        if (oSheet.Id == 0 && oSheet.SheetType == EnumSheetType.Tag)
                        {
                            this.drpSheetType.SelectedItem = oSheet;
                            SetValidationRange();
                            return;
                        }
                    }

                }

            }
        }

        // センサ変更のの更新終了
        private void drpSensorType_Updating(object sender, EventArgs e)
        {
            // Forwards the sensor dropdown's edit start to the parent.
            this.SetBasicUpdating();
            return;
        }
        private void drpSensorType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
            return;
        }
        #region 特徴


        // 用紙幅選択の有効幅の選択制限を設定します
        private void spnSheetHeight_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }
            // The value is always accepted. An out-of-range height only shows the warning button,
            // and the typed value stays.
            e.IsValid = true;

            // 有効範囲を確認する
            string sMessage;
           
            // The minimum comes from the settings and the maximum from the spinner's current
            // MaxValue. A null MaxValue converts to 0.
            decimal dMin = this.MyData.GetSheetHeightMin(true);
            decimal dMax = Convert.ToDecimal(this.spnSheetHeight.MaxValue);
            if (LibUI.ValidateNumber(e.Value, null, null, dMin, dMax, this.GetString("SheetHeight.ValidateToolTip"), out sMessage)
                == EnumValidateResult.OK)
            {
                this.btnSheetHeightWarn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.btnSheetHeightWarn.Visibility = System.Windows.Visibility.Visible;
            }

            return;
        }
         

        // 用紙幅選択の変更時に、用紙の種類をロールに変更する
        private void spnSheetHeight_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (!this.spnSheetHeight.IsKeyboardFocusWithin)
            {
                // Mainでフォーカスを持たせた場合はユーザが触っていないので、以下の処理は実施しない
                return;
            }
            // A typed height moves the sheet to the generic entry for the current sensor's sheet
            // type, so a template stays selected only while its size is untouched. Values set by
            // code lack focus and are ignored above.
            this.SetSheetTypeBySensorType();
            return;
        }

        // 高さ値が更新開始した際に呼び出される処理
        private void spnSheetHeight_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
            return;
        }

        // 高さ値が更新終了した際に呼び出される処理
        private void spnSheetHeight_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
            return;
        }

        // 用紙幅選択の有効幅の選択制限を設定します
        private void spnSheetWidth_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }
            // As for height, the value is always accepted and only the warning button reflects the
            // range check.
            e.IsValid = true;

            // 有効範囲を確認する
            string sMessage;
            // The minimum comes from GetSheetWidthMin and the maximum from the width spinner's
            // MaxValue, which is Dot2MM of the gap-reduced width for labels.
            decimal dMin = this.MyData.GetSheetWidthMin(true);
            decimal dMax = Convert.ToDecimal(this.spnSheetWidth.MaxValue);
            if (LibUI.ValidateNumber(e.Value, null, null, dMin, dMax, this.GetString("SheetWidth.ValidateToolTip"), out sMessage)
                == EnumValidateResult.OK)
            {
                this.btnSheetWidthWarn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.btnSheetWidthWarn.Visibility = System.Windows.Visibility.Visible;
            }

            return;
        }

        // 用紙幅選択の変更時に、用紙の種類をロールに変更する
        private void spnSheetWidth_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (!this.spnSheetWidth.IsKeyboardFocusWithin)
            {
                // Mainでフォーカスを持たせた場合はユーザが触っていないので、以下の処理は実施しない
                return;
            }
            // A typed width switches to the generic sheet for the current sensor, just as for
            // height.
            this.SetSheetTypeBySensorType();
            return;
        }

        // 幅値が更新開始した際に呼び出される処理
        private void spnSheetWidth_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
            return;
        }

        // 幅値が更新終了した際に呼び出される処理
        private void spnSheetWidth_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
            return;
        }

        #endregion // 特徴
        // Landscapeのトグルボタンが押されたとき
        private void tglLandscape_Click(object sender, RoutedEventArgs e)
        {
            // Opens an update, flips LandScape and refreshes the orientation image. It then
            // rotates all four margins and swaps height and width, so the page is described in the
            // new orientation.
            this.SetBasicUpdating();
            // 実際のロジック
            this.MyData.ColorPrinterSettings.LandScape = !this.MyData.ColorPrinterSettings.LandScape;
            this.SetLandScape();
            decimal decTemp;
            decTemp = this.MyData.SheetSettings.SheetWidth;
            // 上下左右の余白の値を入れ替える
            decimal decMarginTop, decMarginBottom, decMarginLeft, decMarginRight;
            decMarginTop = this.MyData.PrintDetailSettings.MarginTop;
            decMarginBottom = this.MyData.PrintDetailSettings.MarginBottom;
            decMarginLeft = this.MyData.PrintDetailSettings.MarginLeft;
            decMarginRight = this.MyData.PrintDetailSettings.MarginRight;
            // Going to landscape maps left→top, right→bottom, bottom→left and top→right; going
            // back applies the inverse. With top 1, bottom 2, left 3, right 4, landscape gives 3,
            // 4, 2, 1, and toggling again restores 1, 2, 3, 4.
            if (this.MyData.ColorPrinterSettings.LandScape == true)
            {
                this.MyData.PrintDetailSettings.MarginTop = decMarginLeft;
                this.MyData.PrintDetailSettings.MarginBottom = decMarginRight;
                this.MyData.PrintDetailSettings.MarginLeft = decMarginBottom;
                this.MyData.PrintDetailSettings.MarginRight = decMarginTop;
            }
            else
            {
                this.MyData.PrintDetailSettings.MarginTop = decMarginRight;
                this.MyData.PrintDetailSettings.MarginBottom = decMarginLeft;
                this.MyData.PrintDetailSettings.MarginLeft = decMarginTop;
                this.MyData.PrintDetailSettings.MarginRight = decMarginBottom;
            }
            // 高さおよび幅の値を入れ替える
            this.MyData.SheetSettings.SheetWidth = this.MyData.SheetSettings.SheetHeight;
            // decTemp kept the old width, so 100 × 150 (width × height) becomes 150 × 100.
            this.MyData.SheetSettings.SheetHeight = decTemp;

            // Multi-up is recalculated for the swapped size before the update is reported.
            this.MyData.UpdateMultiple();

            this.SetBasicUpdated() ;
            return;
        }

        // グローバル情報の選択
        private void bteGlobalInfoFile_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // The current path is passed by ref to the selection dialog. Cancel returns silently.
            // OK with a non-null path writes it and pushes it to the bound source, which runs
            // validation and the update events; other results show the error message.
            string sEditValue = this.bteGlobalInfoFile.EditValue as string;
            string sErrorMessage;
            switch (Manager.File.SelectGlobalInfoFileName(this, ref sEditValue, out sErrorMessage))
            {
                case EnumResult.Cancel:
                    return;
                case EnumResult.OK:
                    // プロパティ-を更新
                    if (sEditValue != null)
                    {
                        this.bteGlobalInfoFile.EditValue = sEditValue;
                        this.bteGlobalInfoFile.UpdateSource(false);
                    }
                    break;
                default:
                    // エラーメッセージを表示
                    MessageBoxBase.ShowErrorLevelMessage(sErrorMessage,
                        MessageBoxButton.OK, null, "#AppName#");
                    break;
            }

            return;
        }

        // グローバル情報の有効性を確認します
        private void bteGlobalInfoFile_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }
            // The path is checked only when a file is open for editing or reference. Otherwise it
            // is accepted unchanged.
            EnumOpenState enumCheck = Manager.File.OpenState;
            if (!(enumCheck == EnumOpenState.OpenedEditOK || enumCheck == EnumOpenState.OpenedReferOnly))
            {
                e.IsValid = true;
                return;
            }

            // バリデータが違うのでのために、プロパティー ウィンドウ開いていたらKeybordFocus外れてしまう。ユーザー操作ではないので、何もしないでOKリターンする。
            if (this.IsKeyboardFocusWithin)
            {
                // 絶対ファイル名にする
                string sRelativeName = Manager.File.GetRelativeFilePath(e.Value as string);
                // The value is made relative and then absolute through Manager.File before
                // checking, so comparisons use the absolute form.
                string sAbsoluteName = Manager.File.GetAbsoluteFilePath(sRelativeName);

                string sMessage = "";

                // TypeError marks the path invalid, and an empty path is accepted while clearing
                // the stored error. Other results not listed leave e.IsValid as it arrived.
                switch (LibUI.ValidateString(sAbsoluteName, false, null, null,
                    EnumValidateType.FileName, GetString("GlobalInfoFile.ValidateToolTip"), out sMessage))
                {
                    case EnumValidateResult.TypeError:
                        e.IsValid = false;
                        e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        break;
                    case EnumValidateResult.Empty:
                        e.IsValid = true;   // 空のファイルが入ってきた場合は問題ない
                        m_sOldGlobalFilePathValidationError = string.Empty;
                        break;
                    case EnumValidateResult.OK:
                        // A path equal to the current global file is valid when a global is
                        // loaded. Without one, the stored error is shown again if present;
                        // otherwise the path is accepted, so repeated validations from other
                        // property updates do not fail.
                        if (Library.EqualsFilePath(sAbsoluteName, Manager.Design.GetGlobalInformationPath()))
                        {
                            // 現在のグローバル情報ファイルと一致する場合は
                            if (Manager.File.HasGlobal)
                            {
                                // グローバルがある場合はエラーではない
                                e.IsValid = true;
                            }
                            else
                            {
                                // グローバル情報がない場合
                                if (string.IsNullOrEmpty(this.m_sOldGlobalFilePathValidationError))
                                {
                                    // 前のエラーがない場合は エディタの更新、（他のプロパティー更新）のたびに先に戻って NG になるので、
                                    e.IsValid = true;
                                }
                                else
                                {
                                    // やり直し決定時には 前回のエラーをつけてNG
                                    e.IsValid = false;
                                    // The previous load or type failure is reattached, so
                                    // re-validating the same path after a failed set still reports
                                    // why.
                                    e.SetError(this.m_sOldGlobalFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                }
                            }
                        }
                        else
                        {
                            // A different path resets the stored error and loads the file. A load
                            // failure or a non-Global file type records a new error, shows it, and
                            // marks the value invalid.
                            m_sOldGlobalFilePathValidationError = string.Empty;
                            // ファイルから情報取得できなければエラーにする
                            string sErrorMessage;
                            MLFile oFile = Library.LoadMLFile(sAbsoluteName, out sErrorMessage);
                            if (oFile == null)
                            {
                                e.IsValid = false;
                                m_sOldGlobalFilePathValidationError = GetString("Validate.W_GlobalInfoReadFailed", sErrorMessage);
                                e.SetError(m_sOldGlobalFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                            }
                            else
                            {
                                // ファイル種別を確認します
                                if (oFile.FileType != EnumFileType.Global)
                                {
                                    e.IsValid = false;
                                    m_sOldGlobalFilePathValidationError = GetString("Validate.W_GlobalInfoFileType");
                                    e.SetError(m_sOldGlobalFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                }
                                else
                                {
                                    e.IsValid = true;
                                }
                                
                            }
                        }
                        break;
                }
            }
            return;
        }

        // グローバル情報が更新開始した際に呼び出される処理
        private void bteGlobalInfoFile_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
            return;
        }

        // グローバル情報が更新終了した際に呼び出される処理
        private void bteGlobalInfoFile_Updated(object sender, EventArgs e)
        {
            string sErrorMessage;
            // The path is applied to the design. On failure a warning appears, the editor
            // re-validates, and SetBasicUpdated is skipped, so no completed update is reported.
            if (!Manager.Design.SetGlobalInformationFile(this.bteGlobalInfoFile.EditValue as string, out sErrorMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage,
                    MessageBoxButton.OK, null, "#AppName#");
                this.bteGlobalInfoFile.DoValidate();
                return;
            }
            this.SetBasicUpdated();
            return;
        }

        private void drpSourceType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (!this.IsInitialized)
            {
                return;
            }
            if (this.drpSourceType.SelectedIndex < 0)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.m_oParentPanel.IsSourceUpdating)
            {
                // ソース更新中は抜ける
                return;
            }

            // ソースを変更したら、設定値を変更する
            PaperSourceItem oItem = drpSourceType.SelectedItem as PaperSourceItem;
            if (oItem != null)
            {
                // PaperSourceKind is written before the focus check, so source selections made by
                // code also update the settings.
                MyData.ColorPrinterSettings.PaperSourceKind = oItem.SourceKind;
            }

            // Only user selections open and close an update with the parent.
            if (!this.drpSourceType.IsKeyboardFocusWithin)
            {
                // Mainでフォーカスを持たせた場合はユーザが触っていないので、以下の処理は実施しない
                return;
            }

            this.SetBasicUpdating();
            this.SetBasicUpdated();
            return;
        }

        private void btnWidthWarn_Click(object sender, RoutedEventArgs e)
        {
            // The warning text is formatted with only the minimum width from the settings.
            decimal dMin = MyData.GetSheetWidthMin(true);
            string sMessage = null;
            sMessage = string.Format(Manager.Design.GetString("Validate.W_SheetWidth"), dMin);

            MessageBoxBase.ShowWarnningLevelMessage(sMessage,
                MessageBoxButton.OK, null, "#AppName#");
        }

        private void btnSheetHeightWarn_Click(object sender, RoutedEventArgs e)
        {
            decimal dMin = MyData.GetSheetHeightMin(true);
            string sMessage = null;
            sMessage = string.Format(Manager.Design.GetString("Validate.W_SheetHeight"), dMin);

            MessageBoxBase.ShowWarnningLevelMessage(sMessage,
                MessageBoxButton.OK, null, "#AppName#");
        }
		
        #region FocusCheck
        // 説明の表示
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Gaining focus shows the title and content resource keys for whichever control sent
            // the event. Each comparison is independent.
            if ((bool)e.NewValue == true)
            {
                if (sender == this.btePrinterModel)
                {
                    this.ShowDescription(Const.Description.PrinterModel.Title, Const.Description.PrinterModel.Content);
                }
                if (sender == this.drpSheetType)
                {
                    this.ShowDescription(Const.Description.SheetType.Title, Const.Description.SheetType.Content);
                }
                if (sender == this.drpSensorType)
                {
                    this.ShowDescription(Const.Description.SensorType.Title, Const.Description.SensorType.Content);
                }
                if (sender == this.spnSheetHeight)
                {
                    this.ShowDescription(Const.Description.SheetHeight.Title, Const.Description.SheetHeight.Content);
                }
                if (sender == this.spnSheetWidth)
                {
                    this.ShowDescription(Const.Description.SheetWidth.Title, Const.Description.SheetWidth.Content);
                }
                if (sender == this.bteGlobalInfoFile)
                {
                    this.ShowDescription(Const.Description.GlobalInfoFile.Title, Const.Description.GlobalInfoFile.Content);
                }
                if (sender == this.drpSourceType)
                {
                    this.ShowDescription(Const.Description.PaperSourceType.Title, Const.Description.PaperSourceType.Content);
                }
                if (sender == this.tglLandscape)
                {
                    this.ShowDescription(Const.Description.LandScape.Title, Const.Description.LandScape.Content);
                }
            }
            else
            {
                // Losing focus restores the parent panel's general description.
                this.m_oParentPanel.ShowDescription();
            }
            return;
        }
        #endregion

        #endregion

        // 定数定義
        private class Const
        {
            /// <summary>
            /// Resource keys for the description title and content of each focusable control,
            /// resolved through ShowDescription.
            /// </summary>
            internal struct Description
            {
                internal struct GlobalInfoFile
                {
                    internal const string Title = "GlobalInfoFile.DescriptionTitle";
                    internal const string Content = "GlobalInfoFile.DescriptionContent";
                }
                internal struct LandScape
                {
                    internal const string Title = "Landscape.DescriptionTitle";
                    internal const string Content = "Landscape.DescriptionContent";
                }
                internal struct PaperSourceType
                {
                    internal const string Title = "PaperSourceType.DescriptionTitle";
                    internal const string Content = "PaperSourceType.DescriptionContent";
                }
                internal struct PrinterModel
                {
                    internal const string Title = "PrinterModel.DescriptionTitle";
                    internal const string Content = "PrinterModel.DescriptionContent";
                }
                internal struct SensorType
                {
                    internal const string Title = "SensorType.DescriptionTitle";
                    internal const string Content = "SensorType.DescriptionContent";
                }
                internal struct SheetHeight
                {
                    internal const string Title = "SheetHeight.DescriptionTitle";
                    internal const string Content = "SheetHeight.DescriptionContent";
                }
                internal struct SheetType
                {
                    internal const string Title = "SheetType.DescriptionTitle";
                    internal const string Content = "SheetType.DescriptionContent";
                }
                internal struct SheetWidth
                {
                    internal const string Title = "SheetWidth.DescriptionTitle";
                    internal const string Content = "SheetWidth.DescriptionContent";
                }
            }
            internal struct GlobalInfoFile
            {
                internal struct Length
                {
                    /// <summary>
                    /// Length bounds 0 to 128 for the global information file value.
                    /// </summary>
                    internal const int Min = 0;
                    internal const int Max = 128;
                }
            }
            internal struct LblUnit
            {
                /// <summary>
                /// The same key appears as a literal in ShowUpdateUnit.
                /// </summary>
                internal const string Content = "LblUnit.Content";
            }
            internal struct ValidateMessage
            {
                /// <summary>
                /// Same keys as the literals formatted in the warning button handlers.
                /// </summary>
                internal const string SheetHeight = "Validate.W_SheetHeight";
                internal const string SheetWidth = "Validate.W_SheetWidth";
            }
            internal struct ValidateToolTip
            {
                internal const string PrinterModel = "PrinterModel.ValidateToolTip";
                internal const string SheetHeight = "SheetHeight.ValidateToolTip";
                internal const string SheetWidth = "SheetWidth.ValidateToolTip";
                internal const string GlobalInfoFile = "GlobalInfoFile.ValidateToolTip";
            }
        }
    }
	
}
