/*
 * Builds the print action settings page, a WPF user control whose DataContext is a
 * PrintOperationSettings. The constructor reads the running application type and the open file to
 * pick one of four setting paths and a device type. SetItemVisibility then shows or collapses the
 * page's sections from those two values. When the DataContext changes, a missing PrintSettings is
 * created. On Loaded, the combo box item lists are built from enums, and the detach option is
 * selected and enabled by file version and storage. spnNumberValidate and ShowMessageBox look at
 * the match count only when the sort mark cut type is PrintNumber.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static TELRIVIA.MLV5.Common.Input.Data.PrintSettings;
using Image = System.Windows.Controls.Image;

namespace TELRIVIA.MLV5.Common.Input.UI.PrintActionPages
{
    /// <summary>
    /// 処理設定
    /// </summary>
    public partial class SetActionPage : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region　子クラス定義

        /// <summary>
        /// 処理設定のインスタンス作成経路
        /// </summary>
        private enum EnumActionSettingType
        {
            /// <summary>
            /// MLデザインからのインスタンス作成
            /// </summary>
            MLDesign,

            /// <summary>
            /// MLソートからのインスタンス作成
            /// </summary>
            MLSort,

            /// <summary>
            /// MLプリントでレイアウトファイルを印刷する場合からのインスタンス作成
            /// </summary>
            MLPrintLayout,

            /// <summary>
            /// MLプリントでソートファイルを印刷する場合からのインスタンス作成
            /// </summary>
            MLPrintSort,
        }

        #endregion

        #region 定数定義

        /// <summary>
        /// Resource keys passed to GetString, one for the field name used in validation messages
        /// and one for the Windows font risk warning text.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    //上一致数/下一致数
                    public const string Number = "ItemName.Number";
                }

                public struct WindowsFontPrintType
                {
                    //リスク表示
                    public const string Risk = "WindowsFontPrintType.Risk";
                }
            }
        }

        #endregion

        #region フィールド
        #endregion

        #region プロパティ

        /// <summary>
        /// ソートマーク切断タイプ
        /// </summary>
        public static readonly DependencyProperty SortingMarkCutTypeItemsProperty = DependencyProperty.Register(nameof(SortingMarkCutTypeItems), typeof(List<ComboBoxEditItem>), typeof(SetActionPage), new PropertyMetadata(null));
        /// <summary>
        /// 印刷データの種類
        /// </summary>
        public static readonly DependencyProperty PrintDataTypeItemsProperty = DependencyProperty.Register(nameof(PrintDataTypeItems), typeof(List<ComboBoxEditItem>), typeof(SetActionPage), new PropertyMetadata(null));
        /// <summary>
        /// 印刷データの単位
        /// </summary>
        public static readonly DependencyProperty PrintDataUnitItemsProperty = DependencyProperty.Register(nameof(PrintDataUnitItems), typeof(List<ComboBoxEditItem>), typeof(SetActionPage), new PropertyMetadata(null));

        /// <summary>
        /// ソートマーク切断タイプ
        /// </summary>
        public List<ComboBoxEditItem> SortingMarkCutTypeItems
        {
            get
            {
                // The as cast yields null until UserControlLoaded has assigned a list, and the
                // list stays null if the DataContext was never a PrintOperationSettings.
                return this.GetValue(SortingMarkCutTypeItemsProperty) as List<ComboBoxEditItem>;
            }
            // The setter is private, so only UserControlLoaded replaces the list; being a
            // dependency property, each replacement is seen by anything bound to it.
            private set
            {
                this.SetValue(SortingMarkCutTypeItemsProperty, value);
            }
        }

        /// <summary>
        /// 印刷データの種類
        /// </summary>
        public List<ComboBoxEditItem> PrintDataTypeItems
        {
            get
            {
                return this.GetValue(PrintDataTypeItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                this.SetValue(PrintDataTypeItemsProperty, value);
            }
        }

        /// <summary>
        /// 印刷データの単位
        /// </summary>
        public List<ComboBoxEditItem> PrintDataUnitItems
        {
            get
            {
                return this.GetValue(PrintDataUnitItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                this.SetValue(PrintDataUnitItemsProperty, value);
            }
        }

        /// <summary>
        /// Null whenever the DataContext is missing or is not a PrintOperationSettings, which is
        /// why each event handler checks it before use.
        /// </summary>
        private PrintOperationSettings MyData
        {
            get { return this.DataContext as PrintOperationSettings; }
        }

        /// <summary>
        /// 印刷分割のアイテム
        /// </summary>
        private static readonly DependencyProperty DividePrintJobItemsProperty = DependencyProperty.Register(nameof(DividePrintJobItems), typeof(List<ComboBoxEditItem>), typeof(SetActionPage), new PropertyMetadata(null));

        /// <summary>
        /// 印刷分割アイテム
        /// </summary>
        private List<ComboBoxEditItem> DividePrintJobItems
        {
            // Stored in a dependency property like the public lists, and filled from
            // EnumDividePrintJob in UserControlLoaded.
            get { return this.GetValue(DividePrintJobItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(DividePrintJobItemsProperty, value); }
        }

        /// <summary>
        /// 処理設定のインスタンス作成経路
        /// </summary>
        private EnumActionSettingType ActionSettingType { get; set; }

        /// <summary>
        /// デバイスタイプ
        /// </summary>
        private EnumDeviceType? DeviceType { get; set; }

        /// <summary>
        /// Printer ドライバーの Windows フォントドロップダウンリスト(データ)
        /// </summary>
        private static readonly DependencyProperty WindowsFontPrintTypeItemsProperty = DependencyProperty.Register(nameof(WindowsFontPrintTypeItems), typeof(List<ComboBoxEditItem>), typeof(SetActionPage), new PropertyMetadata(null));

        /// <summary>
        /// Printer ドライバーの Windows フォントドロップダウンリスト(データ)
        /// </summary>
        private List<ComboBoxEditItem> WindowsFontPrintTypeItems
        {
            // Filled from EnumWindowsFontPrintType in UserControlLoaded; the dropdown's visibility
            // is decided separately in SetItemVisibility.
            get { return this.GetValue(WindowsFontPrintTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(WindowsFontPrintTypeItemsProperty, value); }
        }
        #endregion

        #region 入力値チェック

        /// <summary>
        /// Returns true only when the cut type is PrintNumber and the match count spinner's own
        /// ShowMessageBox returns true. For every other cut type it returns false without
        /// consulting the spinner. It expects MyData to be set and dereferences PrintSettings
        /// directly.
        /// </summary>
        public bool ShowMessageBox()
        {
            if (EnumSortingMarkCutType.PrintNumber == MyData.PrintSettings.SortingMarkCutType)
            {
                if (this.spnNumber.ShowMessageBox())
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        public SetActionPage()
        {
            // The spinner accepts values up to 9999, while spnNumberValidate separately passes 1
            // to 6 as its limits.
            int pageMaxValue = 9999;

            // InitializeComponent must run first because it creates spnNumber and the other named
            // controls used below.
            this.InitializeComponent();
            // These defaults stay in force for any application type not listed below. They also
            // stay for MLPrint types when the file is neither Layout nor Sort, and the page then
            // behaves as MLDesign with no device type.
            this.ActionSettingType = EnumActionSettingType.MLDesign;
            this.DeviceType = null;
            this.spnNumber.MaxValue = pageMaxValue;

            switch (Manager.App.ApplicationType)
            {
                case App.EnumApplicationType.MLDesign:
                    {
                        this.ActionSettingType = EnumActionSettingType.MLDesign;
                        // Only the design and layout-print paths record a device type; the sort
                        // paths leave it null, so every device-type test in SetItemVisibility is
                        // false for them.
                        this.DeviceType = Manager.File.MLFile.DesignSettings.DeviceType;

                        break;
                    }
                case App.EnumApplicationType.MLSort:
                    {
                        this.ActionSettingType = EnumActionSettingType.MLSort;

                        break;
                    }
                case App.EnumApplicationType.MLPrint:
                case App.EnumApplicationType.MLPresetPrint:
                case App.EnumApplicationType.MLPresetMaintenance:
                    {
                        // For example, MLPresetPrint with a Sort file yields MLPrintSort.
                        // SetItemVisibility then shows the timing section, because MLPresetPrint
                        // does not set isExucution.
                        switch (Manager.File.FileType)
                        {
                            case EnumFileType.Layout:
                                {
                                    this.ActionSettingType = EnumActionSettingType.MLPrintLayout;
                                    this.DeviceType = Manager.File.MLFile.DesignSettings.DeviceType;

                                    break;
                                }
                            case EnumFileType.Sort:
                                {
                                    this.ActionSettingType = EnumActionSettingType.MLPrintSort;

                                    break;
                                }
                        }

                        break;
                    }
            }

            // Must come last, since it reads both ActionSettingType and DeviceType set above.
            this.SetItemVisibility();
        }

        /// <summary>
        /// 適用可能なタブの表示変更
        /// </summary>
        private void SetItemVisibility()
        {
            // True only for MLPrint and MLPresetMaintenance; under those, the print paths hide the
            // timing and data setting controls.
            bool isExucution = false;

            switch (Manager.App.ApplicationType)
            {
                case App.EnumApplicationType.MLPrint:
                case App.EnumApplicationType.MLPresetMaintenance:
                    {
                        isExucution = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            bool isTimingShow = false;
            bool isTimingNoteShow = false;
            bool isDataSettingShow = false;
            bool isDataTargetShow = false;
            bool isDivideShow = false;
            bool isLastSortShow = false;
            // Starts true and is narrowed after the switch, only for the design and layout paths.
            bool isWindowsFontPrintTypeShow = true;

            switch (this.ActionSettingType)
            {
                case EnumActionSettingType.MLDesign:
                    {
                        // DeviceType is nullable, so a null value compares unequal here and hides
                        // both the timing combo and the divide dropdown.
                        isTimingShow = this.DeviceType == EnumDeviceType.TelriviaPrinter;
                        isTimingNoteShow = false;
                        isDataSettingShow = true;
                        isDataTargetShow = true;
                        isDivideShow = this.DeviceType == EnumDeviceType.ColorPrinter;
                        isLastSortShow = false;
                        break;
                    }
                case EnumActionSettingType.MLSort:
                    {
                        isTimingShow = true;
                        isTimingNoteShow = true;
                        isDataSettingShow = true;
                        isDataTargetShow = true;
                        isDivideShow = true;
                        isLastSortShow = true;
                        break;
                    }
                case EnumActionSettingType.MLPrintLayout:
                    {
                        // For example, a layout printed from MLPrint on a TelriviaPrinter hides
                        // timing, while the same layout under MLPresetPrint shows it.
                        isTimingShow = !isExucution && this.DeviceType == EnumDeviceType.TelriviaPrinter;
                        isTimingNoteShow = false;
                        isDataSettingShow = !isExucution;
                        isDataTargetShow = !isExucution;
                        isDivideShow = this.DeviceType == EnumDeviceType.ColorPrinter;
                        isLastSortShow = false;
                        break;
                    }
                case EnumActionSettingType.MLPrintSort:
                    {
                        // Example: a Sort file under MLPrint gives isExucution true, so timing,
                        // its note and both data combos collapse, while the divide dropdown and
                        // its note stay visible.
                        isTimingShow = !isExucution;
                        isTimingNoteShow = !isExucution;
                        isDataSettingShow = !isExucution;
                        isDataTargetShow = !isExucution;
                        isDivideShow = true;
                        isLastSortShow = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Each flag maps true to Visible and false to Collapsed, so a hidden section also
            // gives up its layout space.
            this.cmbTiming.Visibility = isTimingShow ? Visibility.Visible : Visibility.Collapsed;
            this.imgTimingNote.Visibility = isTimingNoteShow ? Visibility.Visible : Visibility.Collapsed;
            if (!isTimingShow)
            {
                // Hidden rather than Collapsed keeps the number field's layout space. This method
                // only ever hides it and never makes it visible again.
                this.StcNumber.Visibility = Visibility.Hidden;
            }
            this.cmbDataType.Visibility = isDataSettingShow ? Visibility.Visible : Visibility.Collapsed;
            this.cmbDataTarget.Visibility = isDataTargetShow ? Visibility.Visible : Visibility.Collapsed;
            this.drpDividePrintJob.Visibility = isDivideShow ? Visibility.Visible : Visibility.Collapsed;
            // The divide note follows isLastSortShow, not isDivideShow, so on the design and
            // layout paths it is collapsed even when the divide dropdown is visible.
            this.imgDividePrintJobNote.Visibility = isLastSortShow ? Visibility.Visible : Visibility.Collapsed;
            if (!isDivideShow)
            {
                //バインド中のプロパティにnullで値変更不可
                var target = this.imgCopyCountNote;
                var property = Image.VisibilityProperty;
                // The binding is cleared only when one exists; afterwards the copy count note
                // keeps the local Collapsed value instead of following its bound source.
                if (BindingOperations.IsDataBound(target, property))
                {
                    BindingOperations.ClearBinding(target, property);
                }
                this.imgCopyCountNote.Visibility = Visibility.Collapsed;
            }

            // Sort paths keep the Windows font dropdown visible for any device. Other paths show
            // it only for a ColorPrinter, and that device type is read from the open file's design
            // settings rather than from the DeviceType property.
            if (this.ActionSettingType != EnumActionSettingType.MLSort && this.ActionSettingType != EnumActionSettingType.MLPrintSort)
            {
                isWindowsFontPrintTypeShow = isWindowsFontPrintTypeShow && Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter;
            }
            this.drpWindowsFontPrintType.Visibility = isWindowsFontPrintTypeShow ? Visibility.Visible : Visibility.Collapsed;

            //オンラインバージョン切替ファイルの存在確認
            App.ManagerBase.OnlineVersionSwitchFileExists();
        }

        #region イベント処理

        /// <summary>
        /// コントロールの読み込み完了時に発生するイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so each load rebuilds the item lists and the detach
            // combo; with no PrintOperationSettings, nothing is built.
            if (this.MyData == null) return;

            //Viewがセットされたときの処理
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // ソートマーク切断タイプコンボボックスアイテムの作成
                this.SortingMarkCutTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumSortingMarkCutType));

                // With IsMultiple set, the row, page, item value and operation cut types are
                // disabled, and any other types in the list stay enabled.
                if (MyData.IsMultiple) {
                    LibUI.SetIsEnabledItemSource(this.SortingMarkCutTypeItems, EnumSortingMarkCutType.Row, false);
                    LibUI.SetIsEnabledItemSource(this.SortingMarkCutTypeItems, EnumSortingMarkCutType.Page, false);
                    LibUI.SetIsEnabledItemSource(this.SortingMarkCutTypeItems, EnumSortingMarkCutType.ItemValue, false);
                    LibUI.SetIsEnabledItemSource(this.SortingMarkCutTypeItems, EnumSortingMarkCutType.Operation, false);
                }

                //印刷データ種別コンボボックスアイテムの作成
                this.PrintDataTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDataType));
                //印刷データ単位（秒／枚）コンボボックスアイテムの作成
                this.PrintDataUnitItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDataUnit));

                // 印刷分割アイテムの作成
                this.DividePrintJobItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumDividePrintJob));

                // Windows フォント印刷タイプコンボボックスアイテムの作成
                this.WindowsFontPrintTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumWindowsFontPrintType));

                // Cleared first so a repeated load does not duplicate entries. Yes is added before
                // No, so index 0 carries Tag true and index 1 carries Tag false, matching the
                // selection below.
                this.cmbDetachPrintingInfo.Items.Clear();
                this.cmbDetachPrintingInfo.Items.Add(new ComboBoxEditItem() { Content = GetString("DetachPrintingInfo.Yes"), Tag = true });
                this.cmbDetachPrintingInfo.Items.Add(new ComboBoxEditItem() { Content = GetString("DetachPrintingInfo.No"), Tag = false });
                // Reads PrintSettings without a null check, relying on
                // UserControlDataContextChanged having created it.
                if (this.MyData.PrintSettings.DetachPrintingInfo)
                {
                    this.cmbDetachPrintingInfo.SelectedIndex = 0;
                }
                else
                {
                    this.cmbDetachPrintingInfo.SelectedIndex = 1;
                }
                // Disables the option for a loaded file older than version 1 of the MLV6 format.
                // When no file is loaded, the enabled branch is taken. For a file saved on the
                // server, only the combo is disabled and its label stays enabled.
                if (Manager.File.MLFile != null && !Manager.File.MLFile.IsFileVersionAtLeast(1, App.EnumMLFileFormat.MLV6))
                {
                    this.cmbDetachPrintingInfo.IsEnabled = false;
                    this.lblDetachPrintingInfo.IsEnabled = false;
                    Manager.App.SetUIComponentEnabled(this.cmbDetachPrintingInfo, 1, App.EnumMLFileFormat.MLV6, false);
                }
                else
                {
                    Manager.App.SetUIComponentEnabled(this.cmbDetachPrintingInfo, 1, App.EnumMLFileFormat.MLV6, true);
                    if (Manager.File.IsSavedOnServer)
                    {
                        this.cmbDetachPrintingInfo.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// データコンテキストの変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null) return;

            if (this.MyData.PrintSettings == null)
            {
                // Creates default PrintSettings, so Loaded, validation and ShowMessageBox can read
                // PrintSettings members directly.
                this.MyData.PrintSettings = new PrintSettings();
            }
        }

        /// <summary>
        /// 上一致数/下一致数のValidationを行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnNumberValidate(object sender, ValidationEventArgs e)
        {
            // These limits go to LibUI.ValidateNumber together with the spinner's own MinValue and
            // MaxValue (9999 from the constructor); how they combine is decided in that method.
            int minPrintNumber = 1;
            int maxPrintNumber = 6;

            if (this.MyData == null || this.MyData.PrintSettings == null)
            {
                return;
            }

            // For any other cut type the value is left alone, neither marked valid nor invalid.
            if (EnumSortingMarkCutType.PrintNumber != MyData.PrintSettings.SortingMarkCutType)
            {
                return;
            }

            string message;
            if (LibUI.ValidateNumber(e.Value,
                                     minPrintNumber,
                                     maxPrintNumber,
                                     this.spnNumber.MinValue,
                                     this.spnNumber.MaxValue,
                                     GetString(Const.ResourceKeys.ItemName.Number),
                                     out message) != EnumValidateResult.OK)
            {
                // The failure is reported at Warning level with the message built by
                // ValidateNumber, which receives the localized match count label as the field
                // name.
                e.IsValid = false;
                e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;
        }

        /// <summary>
        /// クリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWindowsFontPrintTypeRisk_Click(object sender, RoutedEventArgs e)
        {
            // Shows the localized risk text as a warning with a single OK button; the button
            // result is not used.
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.WindowsFontPrintType.Risk), MessageBoxButton.OK, null, "#AppName#");
        }

        #endregion
    }
}
