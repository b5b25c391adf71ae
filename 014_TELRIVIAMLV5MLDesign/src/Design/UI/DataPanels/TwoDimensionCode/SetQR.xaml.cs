/*
 * Drives a WPF panel that edits the settings of a QR-family two-dimensional code (Model 1, Model
 * 2, Micro QR, Security QR, GS1 QR, rMQR) held in the parent Panel's Data object. The constructor
 * binds that object as DataContext and builds the combo box lists for the symbol type, and then
 * narrows them through the filter methods. Loading runs ShowInitial, which shows or enables
 * controls by symbol type, device and printer support, and clamps the cell size to its maximum.
 * Only after that does the shared m_bDataContextChanged flag turn true. From then on, each
 * *_Updated handler goes through SetBasicUpdated to notify the parent and rerun the filters, while
 * each *_Updating handler tells the parent an edit is starting. Focus changes show or clear the
 * matching help text in the parent's description area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetQR.xaml 的互動邏輯
    /// </summary>
    public partial class SetQR : PanelContentBase
    {
        /// <summary>
        /// Holds resource keys, not display text: each Title/Content pair is passed to GetString
        /// and then to the parent panel's ShowDescription when its editor gains keyboard focus, and
        /// the ValidateToolTip keys become validation messages.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 說明面板文字
            /// </summary>
            internal struct Description
            {
                /// <summary>
                /// 可讀取碼大小
                /// </summary>
                internal struct CellSize
                {
                    /// <summary>
                    /// Resource keys for the help text shown when the cell size spinner spnCellSize
                    /// gains focus.
                    /// </summary>
                    internal const string Title = "CellSize.DescriptionTitle";
                    internal const string Content = "CellSize.DescriptionContent";
                }
                /// <summary>
                /// QR Code 模型 1/2
                /// 可讀取碼大小不足警告
                /// </summary>
                internal struct CellSizeWarning
                {
                    /// <summary>
                    /// Keys for the help text of btnCellSizeWarning, which ShowUpdateCellSize makes
                    /// visible only when the cell size in mm is below the threshold.
                    /// </summary>
                    internal const string Title = "CellSizeWarning.DescriptionTitle";
                    internal const string Content = "CellSizeWarning.DescriptionContent";
                }
                /// <summary>
                /// QR Code 模型 2
                /// GS1 QR Code
                /// </summary>
                internal struct DataEncoding
                {
                    internal const string Title = "DataEncoding.DescriptionTitle";
                    internal const string Content = "DataEncoding.DescriptionContent";
                }
                /// <summary>
                /// QR Code Security
                /// 加密鍵
                /// </summary>
                internal struct EncryptionKey
                {
                    /// <summary>
                    /// Keys for the help shown on txtEncryptionKey, which ShowInitial makes visible
                    /// only for Security QR.
                    /// </summary>
                    internal const string Title = "EncryptionKey.DescriptionTitle";
                    internal const string Content = "EncryptionKey.DescriptionContent";
                }
                /// <summary>
                /// 錯誤修正水準
                /// </summary>
                internal struct ErrorCorrectionLevel
                {
                    internal const string Title = "ErrorCorrectionLevel.DescriptionTitle";
                    internal const string Content = "ErrorCorrectionLevel.DescriptionContent";
                }
                /// <summary>
                /// QR Code 模型 2
                /// 資料輸入模式
                /// </summary>
                internal struct InputMode
                {
                    internal const string Title = "InputMode.DescriptionTitle";
                    internal const string Content = "InputMode.DescriptionContent";
                }
                /// <summary>
                /// +RowFixed
                /// </summary>
                internal struct RowFixed
                {
                    /// <summary>
                    /// Keys for the help shown on drpRowFixed, which ShowInitial makes visible only
                    /// for rMQR.
                    /// </summary>
                    internal const string Title = "RowFixed.DescriptionTitle";
                    internal const string Content = "RowFixed.DescriptionContent";
                }
                /// <summary>
                /// QR Code Security
                /// 分隔符號
                /// </summary>
                internal struct SeparatorSymbol
                {
                    internal const string Title = "SeparatorSymbol.DescriptionTitle";
                    internal const string Content = "SeparatorSymbol.DescriptionContent";
                }
                /// <summary>
                /// QR Code 模型 2
                /// +Version
                /// </summary>
                internal struct Version
                {
                    internal const string Title = "Version.DescriptionTitle";
                    internal const string Content = "Version.DescriptionContent";
                }
            }
            /// <summary>
            /// 驗證提示
            /// </summary>
            internal struct ValidateToolTip
            {
                /// <summary>
                /// Passed to LibUI.ValidateNumber in spnCellSize_Validate as the tooltip text for
                /// an out-of-range cell size.
                /// </summary>
                internal const string CellSize = "CellSize.ValidateToolTip";
                /// <summary>
                /// QR Code Security
                /// 加密鍵
                /// </summary>
                internal const string EncryptionKey = "EncryptionKey.ValidateToolTip";
                /// <summary>
                /// QR Code Security
                /// 分隔符號
                /// </summary>
                internal const string SeparatorSymbol = "SeparatorSymbol.ValidateToolTip";
                /// <summary>
                /// QR Code Security
                /// 分隔符號
                /// </summary>
                internal const string SeparatorSymbolMessage = "SeparatorSymbol.ValidateToolTipMessage";
            }
        }
        /// <summary>
        /// 錯誤修正水準
        /// </summary>
        public static readonly DependencyProperty ErrorCorrectionLevelItemsProperty = DependencyProperty.Register("ErrorCorrectionLevelItems", typeof(List<ComboBoxEditItem>), typeof(SetQR));
        /// <summary>
        /// 錯誤修正水準
        /// </summary>
        public List<ComboBoxEditItem> ErrorCorrectionLevelItems
        {
            // Returns the list currently bound to the error correction level combo box; it is
            // replaced by the constructor and again by SetErrorCorrectionLevelFilter for Micro QR.
            get
            {
                return (List<ComboBoxEditItem>)this.GetValue(SetQR.ErrorCorrectionLevelItemsProperty);
            }
            // Private so that only this class replaces the list; assigning a new List, rather than
            // editing the old one, is what raises the dependency property change seen by bindings.
            private set
            {
                this.SetValue(SetQR.ErrorCorrectionLevelItemsProperty, value);
            }
        }
        /// <summary>
        /// 資料輸入模式
        /// </summary>
        public static readonly DependencyProperty InputModeItemsProperty = DependencyProperty.Register("InputModeItems", typeof(List<ComboBoxEditItem>), typeof(SetQR));
        /// <summary>
        /// 資料輸入模式
        /// </summary>
        public List<ComboBoxEditItem> InputModeItems
        {
            get
            {
                return (List<ComboBoxEditItem>)this.GetValue(SetQR.InputModeItemsProperty);
            }
            // Set once in the constructor and replaced again for Micro QR by SetInputModeFilter
            // after every committed edit.
            private set
            {
                this.SetValue(SetQR.InputModeItemsProperty, value);
            }
        }
        /// <summary>
        /// 登錄符號大小
        /// </summary>
        public static readonly DependencyProperty VersionItemsProperty = DependencyProperty.Register("VersionItems", typeof(List<ComboBoxEditItem>), typeof(SetQR));
        /// <summary>
        /// 登錄符號大小
        /// </summary>
        public List<ComboBoxEditItem> VersionItems
        {
            get
            {
                return (List<ComboBoxEditItem>)this.GetValue(SetQR.VersionItemsProperty);
            }
            // Set once in the constructor from the enum that matches the symbol type; no filter
            // replaces it afterwards.
            private set
            {
                this.SetValue(SetQR.VersionItemsProperty, value);
            }
        }
        /// <summary>
        /// +RowFixed
        /// </summary>
        public static readonly DependencyProperty RowFixedItemsProperty = DependencyProperty.Register("RowFixedItems", typeof(List<ComboBoxEditItem>), typeof(SetQR));
        /// <summary>
        /// +RowFixed
        /// </summary>
        public List<ComboBoxEditItem> RowFixedItems
        {
            get
            {
                return (List<ComboBoxEditItem>)this.GetValue(SetQR.RowFixedItemsProperty);
            }
            // Filled once from GetRowFixedItems with the fixed odd values 7 to 17.
            private set
            {
                this.SetValue(SetQR.RowFixedItemsProperty, value);
            }
        }
        /// <summary>
        /// 資料編碼
        /// GS1 QR Code
        /// </summary>
        public static readonly DependencyProperty DataEncodingTypesProperty = DependencyProperty.Register("DataEncodingTypesProperty", typeof(List<ComboBoxEditItem>), typeof(SetQR));
        /// <summary>
        /// 資料編碼
        /// GS1 QR Code
        /// </summary>
        public List<ComboBoxEditItem> DataEncodingTypes
        {
            get
            {
                return (List<ComboBoxEditItem>)this.GetValue(SetQR.DataEncodingTypesProperty);
            }
            // Filled once in the constructor from EnumDataEncoding; whether the combo box is
            // usable is decided separately by SetDataEncodingSettingsVisibility.
            private set
            {
                this.SetValue(SetQR.DataEncodingTypesProperty, value);
            }
        }

        /// <summary>
        /// Casts DataContext to the two-dimensional code data; returns null when DataContext is
        /// null or of another type, so callers that dereference it need the constructor's
        /// assignment to have happened.
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode MyData
        {
            get
            {
                var data = base.DataContext as TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode;
                if (data != null)
                {
                    return data;
                }

                return null;
            }
        }

        /// <summary>
        /// Owning panel: supplies the edited Data object, shows or clears the description text, and
        /// receives UpdatingData/UpdatedData calls around every edit.
        /// </summary>
        private Panel m_oParentPanel = null;
        /// <summary>
        /// True once ShowInitial has finished for the current DataContext;
        /// UserControlDataContextChanged clears it, and SetBasicUpdated does nothing while it is
        /// false.
        /// </summary>
        private bool m_bDataContextChanged = false;

        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="oParentPanel"></param>
        public SetQR(Panel oParentPanel)
        {
            // Must run first so the named controls exist before the filter and visibility methods
            // at the end of the constructor touch them.
            this.InitializeComponent();

            this.m_oParentPanel = oParentPanel;
            // DataContext has to be set before MyData is read on the next lines, because MyData is
            // just a cast of DataContext.
            this.DataContext = oParentPanel.Data;

            #region # 錯誤修正水準
            // Micro QR and rMQR each get their own error correction enum; every other symbol type,
            // Model 1, Model 2, Security and GS1 included, uses the general
            // EnumErrorCorrectionLevel.
            switch (MyData.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.MicroQr:
                    {
                        this.ErrorCorrectionLevelItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumMicroQRErrorCorrectionLevel));
                    }
                    break;
                case EnumSymbolTypes.RmQr:
                    {
                        this.ErrorCorrectionLevelItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumRMQRErrorCorrectionLevel));
                    }
                    break;
                default:
                    {
                        this.ErrorCorrectionLevelItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumErrorCorrectionLevel));
                        break;
                    }
            }

            #endregion

            #region # 資料輸入模式
            // Starts with every input mode; for Micro QR, SetInputModeFilter later narrows this
            // list by version.
            this.InputModeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumInputMode));
            #endregion

            #region # 登錄符號大小
            // Model 1, Micro QR and rMQR have their own version enums; Model 2, Security QR and
            // GS1 QR fall to the default EnumVersion list.
            switch (MyData.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.QrCode_Model1:
                    {
                        this.VersionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumModel1Version));
                        break;
                    }
                case EnumSymbolTypes.MicroQr:
                    {
                        this.VersionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumMicroVersion));
                        break;
                    }
                case EnumSymbolTypes.RmQr:
                    {
                        this.VersionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumRMQRVersion));
                        break;
                    }
                default:
                    {
                        this.VersionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumVersion));
                        break;
                    }
            }

            #endregion

            #region + RowFixed
            this.RowFixedItems = this.GetRowFixedItems();
            #endregion

            #region # 編碼格式
            this.DataEncodingTypes = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataEncoding));
            #endregion

            // These run after the lists are built because the two filters may replace
            // ErrorCorrectionLevelItems and InputModeItems and coerce the stored Micro QR values;
            // the same four calls run again in SetBasicUpdated after each edit.
            this.SetErrorCorrectionLevelFilter();
            this.SetInputModeFilter();
            this.SetDataEncodingSettingsVisibility();
            this.SetIsEnabledRowFixed();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sPropertyName"></param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Only a "CellSize" change is handled, refreshing the mm label and unreadable-size
            // warning; any other property name is ignored here.
            switch (sPropertyName)
            {
                case "CellSize":
                    {
                        this.ShowUpdateCellSize();
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化顯示資料
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                // An early return here still reaches the finally block, so the flag becomes true
                // even though nothing was laid out.
                if (!this.IsInitialized)
                {
                    return;
                }

                #region Model1, Model2, GS1 QRCode
                // The no-argument call resets the description area, the same call used when focus
                // leaves an editor.
                this.m_oParentPanel.ShowDescription();

                PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
                // Without printer info the method returns before any visibility or enabled state
                // is set and before the cell size maximum is updated, so the controls keep their
                // XAML defaults; the finally block still sets the flag.
                if (oPrinterInfo == null)
                {
                    return;
                }

                // Printer support decides whether the version combo is enabled for Model 1, Model
                // 2, Micro QR and GS1 QR; Security QR always disables it and rMQR always enables
                // it.
                bool bCanChangeVersion = oPrinterInfo.SymbolCommand.QRCodeVersionSupport;
                // Encryption key and separator appear only for Security QR, input mode is disabled
                // for GS1 QR and rMQR, and the row fixed combo appears only for rMQR; an unlisted
                // type leaves every control unchanged.
                switch (MyData.TwoDimensionCodeType)
                {
                    case EnumSymbolTypes.QrCode_Model1:
                    case EnumSymbolTypes.QrCode_Model2:
                    case EnumSymbolTypes.MicroQr:
                        this.lblEncryptionKey.Visibility = Visibility.Collapsed;
                        this.txtEncryptionKey.Visibility = Visibility.Collapsed;
                        this.lblSeparatorSymbol.Visibility = Visibility.Collapsed;
                        this.txtSeparatorSymbol.Visibility = Visibility.Collapsed;
                        this.lblInputMode.IsEnabled = true;
                        this.drpInputMode.IsEnabled = true;
                        this.lblVersion.IsEnabled = bCanChangeVersion;
                        this.drpVersion.IsEnabled = bCanChangeVersion;
                        this.lblRowFixed.Visibility = Visibility.Collapsed;
                        this.drpRowFixed.Visibility = Visibility.Collapsed;
                        break;
                    case EnumSymbolTypes.SecurityQr:
                        this.lblEncryptionKey.Visibility = Visibility.Visible;
                        this.txtEncryptionKey.Visibility = Visibility.Visible;
                        this.lblSeparatorSymbol.Visibility = Visibility.Visible;
                        this.txtSeparatorSymbol.Visibility = Visibility.Visible;
                        this.lblInputMode.IsEnabled = true;
                        this.drpInputMode.IsEnabled = true;
                        this.lblVersion.IsEnabled = false;
                        this.drpVersion.IsEnabled = false;
                        this.lblRowFixed.Visibility = Visibility.Collapsed;
                        this.drpRowFixed.Visibility = Visibility.Collapsed;
                        break;
                    case EnumSymbolTypes.Gs1_QrCode:
                        this.lblEncryptionKey.Visibility = Visibility.Collapsed;
                        this.txtEncryptionKey.Visibility = Visibility.Collapsed;
                        this.lblSeparatorSymbol.Visibility = Visibility.Collapsed;
                        this.txtSeparatorSymbol.Visibility = Visibility.Collapsed;
                        this.lblInputMode.IsEnabled = false;
                        this.drpInputMode.IsEnabled = false;
                        this.lblVersion.IsEnabled = bCanChangeVersion;
                        this.drpVersion.IsEnabled = bCanChangeVersion;
                        this.lblRowFixed.Visibility = Visibility.Collapsed;
                        this.drpRowFixed.Visibility = Visibility.Collapsed;
                        break;
                    case EnumSymbolTypes.RmQr:
                        this.lblEncryptionKey.Visibility = Visibility.Collapsed;
                        this.txtEncryptionKey.Visibility = Visibility.Collapsed;
                        this.lblSeparatorSymbol.Visibility = Visibility.Collapsed;
                        this.txtSeparatorSymbol.Visibility = Visibility.Collapsed;
                        this.lblInputMode.IsEnabled = false;
                        this.drpInputMode.IsEnabled = false;
                        this.lblVersion.IsEnabled = true;
                        this.drpVersion.IsEnabled = true;
                        this.lblRowFixed.Visibility = Visibility.Visible;
                        this.drpRowFixed.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;
                }

                EnumDeviceType deviceType = Manager.Design.Settings.DeviceType;

                #region + Reader Demo 模式
                // With the Reader device type, the version combo is enabled for Model 2 and GS1 QR
                // even when the printer reports no version support, overriding the values set in
                // the switch above.
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.Reader)
                {
                    if (MyData.TwoDimensionCodeType == EnumSymbolTypes.QrCode_Model2 ||
                            MyData.TwoDimensionCodeType == EnumSymbolTypes.Gs1_QrCode)
                    {
                        this.lblVersion.IsEnabled = true;
                        this.drpVersion.IsEnabled = true;
                    }
                }
                #endregion

                #region + 檢查可讀取碼大小
                // Runs before the mm display so that a cell size clamped down to the printer
                // maximum is what ShowUpdateCellSize converts.
                this.UpdateCellSizeMaxValue();

                // Only Model 2 and GS1 QR are passed on, because ShowUpdateCellSize computes a
                // millimetre value only for those two settings types.
                if (MyData.TwoDimensionCodeType == EnumSymbolTypes.QrCode_Model2 || 
                    MyData.TwoDimensionCodeType == EnumSymbolTypes.Gs1_QrCode)
                {
                    this.ShowUpdateCellSize();
                }
                #endregion

                #endregion

            }
            catch (Exception ex)
            {
                // Any exception during layout is routed to HandleException and the panel stays as
                // far as it got.
                this.HandleException(ex);
            }
            finally
            {
                // Set in finally so that later edits reach SetBasicUpdated after every path
                // through ShowInitial, including early returns and exceptions.
                this.m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// 顯示單位換算後的可讀取碼大小(mm)
        /// 檢查可讀取碼大小
        /// </summary>
        private void ShowUpdateCellSize()
        {
            // Before initialization the named controls cannot be relied on, so nothing is shown.
            if (!IsInitialized)
            {
                return;
            }

            // The millimetre label and the warning button belong only to the Reader device type;
            // any other device, or no settings at all, hides both.
            if (!Manager.Design.HasSettings ||
                Manager.Design.Settings.DeviceType != EnumDeviceType.Reader)
            {
                this.lblCellSizeValue.Visibility = Visibility.Collapsed;
                this.btnCellSizeWarning.Visibility = Visibility.Collapsed;
                return;
            }

            double mm = 0;

            if (MyData.TwoDimensionCodeType == EnumSymbolTypes.QrCode_Model2)
            {
                var settings = MyData.TwoDimensionCodeSettings as QRModelTwoSettings;
                if (settings != null)
                {
                    // Converts the cell size to millimetres by dividing by the design's dot
                    // density; if the settings object is not QRModelTwoSettings, mm stays 0, which
                    // is below the threshold and so shows the warning.
                    mm = settings.CellSize / Manager.Design.DotDensity;
                }
            }
            else if (MyData.TwoDimensionCodeType == EnumSymbolTypes.Gs1_QrCode)
            {
                var settings = MyData.TwoDimensionCodeSettings as GS1QRSettings;
                if (settings != null)
                {
                    mm = settings.CellSize / Manager.Design.DotDensity;
                }

            }
            else
            {
                // Other symbol types return without touching the label or the warning, so both
                // keep whatever visibility they had before.
                return;
            }

            this.lblCellSizeValue.Visibility = Visibility.Visible;
            // Four decimal places, so a cell size of 0.125 mm is shown as "(0.1250mm)".
            this.lblCellSizeValue.Content = string.Format("({0:0.0000}mm)", mm);

            // The threshold 5.0/30.0 is about 0.1667 mm: for example 0.125 mm shows the warning
            // button, while 0.2 mm hides it.
            if (mm < 5.0 / 30.0)
            {
                this.btnCellSizeWarning.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnCellSizeWarning.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 只做QR的檢查
        /// </summary>
        private void SetBasicUpdated()
        {
            // Does nothing until ShowInitial has run for the current DataContext, so values pushed
            // into the editors before loading neither notify the parent nor coerce the settings.
            if (this.m_bDataContextChanged)
            {
                // The parent is told the edit is done before the filters run, so any value a
                // filter coerces (for example a Micro QR input mode reset to Auto) is written
                // after that notification.
                this.m_oParentPanel.UpdatedData();

                // All four run after every edit because one change affects another control: the
                // Micro QR version narrows error correction and input modes, the input mode
                // decides data encoding, and the rMQR version decides row fixed.
                this.SetErrorCorrectionLevelFilter();
                this.SetInputModeFilter();
                this.SetDataEncodingSettingsVisibility();
                this.SetIsEnabledRowFixed();
            }
        }

        /// <summary>
        /// 判斷資料編碼設定的顯示與關閉
        /// </summary>
        private void SetDataEncodingSettingsVisibility()
        {
            // Sets IsEnabled rather than Visibility; settings that are not BaseQRSettings leave
            // the data encoding controls as they are.
            if (MyData.TwoDimensionCodeSettings is BaseQRSettings)
            {
                var settings = MyData.TwoDimensionCodeSettings as BaseQRSettings;
                // Data encoding is editable with Auto input mode, and always for GS1 QR and rMQR
                // settings; for example, Numeric mode on Model 2 disables it.
                if (settings.InputMode == EnumInputMode.Auto || settings is GS1QRSettings || settings is RMQRSettings)
                {
                    this.lblDataEncoding.IsEnabled = true;
                    this.drpDataEncoding.IsEnabled = true;
                }
                else
                {
                    this.lblDataEncoding.IsEnabled = false;
                    this.drpDataEncoding.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 判斷RowFixed的顯示與關閉
        /// </summary>
        private void SetIsEnabledRowFixed()
        {
            // Applies only to rMQR settings; for any other type the row fixed controls keep their
            // state, and ShowInitial hides them anyway.
            if (MyData.TwoDimensionCodeSettings is RMQRSettings)
            {
                // A fixed row count can be chosen only while the rMQR version is Auto; once a
                // specific version is picked, the row fixed combo is disabled.
                if ((MyData.TwoDimensionCodeSettings as RMQRSettings).Version == EnumRMQRVersion.Auto)
                {
                    lblRowFixed.IsEnabled = true;
                    drpRowFixed.IsEnabled = true;
                }
                else
                {
                    lblRowFixed.IsEnabled = false;
                    drpRowFixed.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 防錯過濾器
        /// 錯誤修正水準
        /// </summary>
        private void SetErrorCorrectionLevelFilter()
        {
            // Acts only on Micro QR settings; for other types the list built in the constructor is
            // kept.
            if (MyData.TwoDimensionCodeSettings is MicroQRSettings)
            {
                MicroQRSettings settings = this.MyData.TwoDimensionCodeSettings as MicroQRSettings;

                // The full list is rebuilt on every call, so narrowing for an earlier version does
                // not carry over after the version changes.
                var errorCorrectionLevels = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumMicroQRErrorCorrectionLevel));

                Predicate<ComboBoxEditItem> oComboBoxFilter = null;

                switch (settings.Version)
                {
                    case EnumMicroVersion.Version1:
                        {
                            // Version 1 offers only Undefined, and any other stored level is
                            // forced to Undefined so the data matches the single choice.
                            oComboBoxFilter = o => (EnumMicroQRErrorCorrectionLevel)o.Tag == EnumMicroQRErrorCorrectionLevel.Undefined;
                            if (settings.ErrorCorrectionLevel != EnumMicroQRErrorCorrectionLevel.Undefined)
                            {
                                settings.ErrorCorrectionLevel = EnumMicroQRErrorCorrectionLevel.Undefined;
                            }
                            break;
                        }
                    case EnumMicroVersion.Version2:
                    case EnumMicroVersion.Version3:
                        {
                            // Versions 2 and 3 list every level except Q_25, but a stored level is
                            // kept only if it is Undefined or L_7; any other value is reset to
                            // Undefined, even one still offered in the list.
                            oComboBoxFilter = o => (EnumMicroQRErrorCorrectionLevel)o.Tag != EnumMicroQRErrorCorrectionLevel.Q_25;
                            if (settings.ErrorCorrectionLevel != EnumMicroQRErrorCorrectionLevel.Undefined &&
                                settings.ErrorCorrectionLevel != EnumMicroQRErrorCorrectionLevel.L_7)
                            {
                                settings.ErrorCorrectionLevel = EnumMicroQRErrorCorrectionLevel.Undefined;
                            }
                            break;
                        }
                    // Auto and Version 4 set no filter: the full list is shown and the stored
                    // level is left untouched.
                    case EnumMicroVersion.Auto:
                        break;
                    case EnumMicroVersion.Version4:
                        break;
                    default:
                        break;
                }

                if (oComboBoxFilter != null)
                {
                    // Where with ToList yields a new list, so the assignment below raises a
                    // property change.
                    errorCorrectionLevels = errorCorrectionLevels.Where(o => oComboBoxFilter(o)).ToList();
                }

                // Assigned even when no filter applied, replacing the constructor's list with a
                // fresh full one.
                this.ErrorCorrectionLevelItems = errorCorrectionLevels;
            }
        }

        /// <summary>
        /// 防錯過濾器
        /// 資料模式
        /// </summary>
        private void SetInputModeFilter()
        {
            // Acts only on Micro QR settings; other types keep the constructor's full input mode
            // list.
            if (MyData.TwoDimensionCodeSettings is MicroQRSettings)
            {
                MicroQRSettings settings = this.MyData.TwoDimensionCodeSettings as MicroQRSettings;

                var inputModes = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumInputMode));

                Predicate<ComboBoxEditItem> oComboBoxFilter = null;

                switch (settings.Version)
                {
                    case EnumMicroVersion.Version1:
                        {
                            // Version 1 allows only Auto and Numeric; any other stored mode is
                            // reset to Auto.
                            oComboBoxFilter = o => (EnumInputMode)o.Tag == EnumInputMode.Auto || (EnumInputMode)o.Tag == EnumInputMode.Numeric;
                            if (settings.InputMode != EnumInputMode.Auto &&
                                settings.InputMode != EnumInputMode.Numeric)
                            {
                                settings.InputMode = EnumInputMode.Auto;
                            }
                            break;
                        }
                    case EnumMicroVersion.Version2:
                        {
                            // Version 2 also allows AlphaNumeric; any other stored mode is reset
                            // to Auto.
                            oComboBoxFilter = o => (EnumInputMode)o.Tag == EnumInputMode.Auto || (EnumInputMode)o.Tag == EnumInputMode.Numeric || (EnumInputMode)o.Tag == EnumInputMode.AlphaNumeric;
                            if (settings.InputMode != EnumInputMode.Auto &&
                                settings.InputMode != EnumInputMode.Numeric &&
                                settings.InputMode != EnumInputMode.AlphaNumeric)
                            {
                                settings.InputMode = EnumInputMode.Auto;
                            }
                            break;
                        }
                    // Auto, Version 3 and Version 4 set no filter, so the full list is shown and
                    // the stored mode is kept.
                    case EnumMicroVersion.Auto:
                        break;
                    case EnumMicroVersion.Version3:
                        break;
                    case EnumMicroVersion.Version4:
                        break;
                    default:
                        break;
                }

                if (oComboBoxFilter != null)
                {
                    inputModes = inputModes.Where(o => oComboBoxFilter(o)).ToList();
                }

                this.InputModeItems = inputModes;
            }
        }

        /// <summary>
        /// 更新 可讀取碼大小 的最大值
        /// </summary>
        private void UpdateCellSizeMaxValue()
        {
            // Unlike most methods here, this one tolerates a missing data object and simply leaves
            // the spinner maximum alone.
            if (this.MyData == null)
            {
                return;
            }

            // Every symbol type starts with the same maximum of 99; the switch below assigns 99 in
            // each case.
            int iCellSizeMax = 99;
            switch (this.MyData.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.QrCode_Model1:
                    iCellSizeMax = 99;
                    break;
                case EnumSymbolTypes.QrCode_Model2:
                    iCellSizeMax = 99;
                    break;
                case EnumSymbolTypes.MicroQr:
                    iCellSizeMax = 99;
                    break;
                case EnumSymbolTypes.SecurityQr:
                    iCellSizeMax = 99;
                    break;
                case EnumSymbolTypes.Gs1_QrCode:
                    iCellSizeMax = 99;
                    break;
                case EnumSymbolTypes.RmQr:
                    iCellSizeMax = 99;
                    break;
                default:
                    break;
            }

            var oPrinterInfo = Manager.Design.PrinterInfo;
            // Printer limits apply only when printer info exists, the device type is
            // TelriviaPrinter, and IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6) returns true;
            // otherwise the maximum stays 99.
            if (oPrinterInfo != null &&
                Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter &&
                Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6))
            {
                // Security QR takes its own printer maximum; Model 1, Model 2, GS1 QR and Micro QR
                // share the QR maximum, and rMQR is not listed, so it keeps 99.
                switch (this.MyData.TwoDimensionCodeType)
                {
                    case EnumSymbolTypes.QrCode_Model1:
                    case EnumSymbolTypes.QrCode_Model2:
                    case EnumSymbolTypes.Gs1_QrCode:
                    case EnumSymbolTypes.MicroQr:
                        iCellSizeMax = oPrinterInfo.SymbolCommand.TwoDCodeQRCodeCellSizeMax;
                        break;
                    case EnumSymbolTypes.SecurityQr:
                        iCellSizeMax = oPrinterInfo.SymbolCommand.TwoDCodeSecurityQRCellSizeMax;
                        break;
                }

                // Only values above the maximum are changed and nothing is raised: with a maximum
                // of 20, a stored CellSize of 32 becomes 20, and 12 stays 12.
                if (this.MyData.TwoDimensionCodeSettings is QRModelOneSettings)
                {
                    QRModelOneSettings settings = this.MyData.TwoDimensionCodeSettings as QRModelOneSettings;
                    #region # 檢查 可讀取碼大小
                    if (settings.CellSize > iCellSizeMax)
                    {
                        settings.CellSize = iCellSizeMax;
                    }
                    #endregion
                }
                else if (this.MyData.TwoDimensionCodeSettings is QRModelTwoSettings)
                {
                    QRModelTwoSettings settings = this.MyData.TwoDimensionCodeSettings as QRModelTwoSettings;
                    #region # 檢查 可讀取碼大小
                    if (settings.CellSize > iCellSizeMax)
                    {
                        settings.CellSize = iCellSizeMax;
                    }
                    #endregion
                }
                else if (this.MyData.TwoDimensionCodeSettings is MicroQRSettings)
                {
                    MicroQRSettings settings = this.MyData.TwoDimensionCodeSettings as MicroQRSettings;
                    #region # 檢查 可讀取碼大小
                    if (settings.CellSize > iCellSizeMax)
                    {
                        settings.CellSize = iCellSizeMax;
                    }
                    #endregion
                }
                else if (this.MyData.TwoDimensionCodeSettings is GS1QRSettings)
                {
                    GS1QRSettings settings = this.MyData.TwoDimensionCodeSettings as GS1QRSettings;
                    #region # 檢查 可讀取碼大小
                    if (settings.CellSize > iCellSizeMax)
                    {
                        settings.CellSize = iCellSizeMax;
                    }
                    #endregion
                }
                else if (this.MyData.TwoDimensionCodeSettings is SecurityQRSettings)
                {
                    SecurityQRSettings settings = this.MyData.TwoDimensionCodeSettings as SecurityQRSettings;
                    #region # 檢查 可讀取碼大小
                    if (settings.CellSize > iCellSizeMax)
                    {
                        settings.CellSize = iCellSizeMax;
                    }
                    #endregion
                }

                // rMQR is clamped only when the file version check also passes for 4; since rMQR
                // kept 99 above, the limit here is 99.
                if (Manager.File.IsMLFileVersionAtLeast(4, EnumMLFileFormat.MLV6) && this.MyData.TwoDimensionCodeType == EnumSymbolTypes.RmQr &&
                    (this.MyData.TwoDimensionCodeSettings is RMQRSettings))
                {
                    RMQRSettings settings = this.MyData.TwoDimensionCodeSettings as RMQRSettings;
                    if (settings.CellSize > iCellSizeMax)
                    {
                        settings.CellSize = iCellSizeMax;
                    }
                }
            }

            // The spinner maximum is set on every path that gets past the null check, so the
            // editor's limit matches the limit just used for clamping.
            this.spnCellSize.MaxValue = iCellSizeMax;
        }

        /// <summary>
        /// + RowFixed
        /// </summary>
        /// <returns></returns>
        private List<ComboBoxEditItem> GetRowFixedItems()
        {
            // Tag holds the integer and Content its text; only odd row counts from 7 to 17 are
            // offered.
            List<ComboBoxEditItem> items = new List<ComboBoxEditItem>();
            try
            {
                items.Add(new ComboBoxEditItem() { Tag = 7, Content = "7" });
                items.Add(new ComboBoxEditItem() { Tag = 9, Content = "9" });
                items.Add(new ComboBoxEditItem() { Tag = 11, Content = "11" });
                items.Add(new ComboBoxEditItem() { Tag = 13, Content = "13" });
                items.Add(new ComboBoxEditItem() { Tag = 15, Content = "15" });
                items.Add(new ComboBoxEditItem() { Tag = 17, Content = "17" });
            }
            catch (Exception ex)
            {
                // On an exception the list is emptied, so the combo box shows no choices rather
                // than a partial list.
                items.Clear();
                this.HandleException(ex);
            }
            return items;
        }

        #region Event
        /// <summary>
        /// 碼值相關說明顯示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when keyboard focus enters the sender: the matching help text is
            // then shown, and a sender not listed below shows nothing new.
            if ((bool)e.NewValue)// true:取得At false lost at
            {
                if (sender == this.drpErrorCorrectionLevel)
                {
                    string strTitle = this.GetString(Const.Description.ErrorCorrectionLevel.Title);
                    string strContent = this.GetString(Const.Description.ErrorCorrectionLevel.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.spnCellSize)
                {
                    string strTitle = this.GetString(Const.Description.CellSize.Title);
                    string strContent = this.GetString(Const.Description.CellSize.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.btnCellSizeWarning)
                {
                    string strTitle = this.GetString(Const.Description.CellSizeWarning.Title);
                    string strContent = this.GetString(Const.Description.CellSizeWarning.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.drpInputMode)
                {
                    string strTitle = this.GetString(Const.Description.InputMode.Title);
                    string strContent = this.GetString(Const.Description.InputMode.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.drpVersion)
                {
                    string strTitle = this.GetString(Const.Description.Version.Title);
                    string strContent = this.GetString(Const.Description.Version.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.drpRowFixed)
                {
                    string strTitle = this.GetString(Const.Description.RowFixed.Title);
                    string strContent = this.GetString(Const.Description.RowFixed.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.txtEncryptionKey)
                {
                    string strTitle = this.GetString(Const.Description.EncryptionKey.Title);
                    string strContent = this.GetString(Const.Description.EncryptionKey.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.txtSeparatorSymbol)
                {
                    string strTitle = this.GetString(Const.Description.SeparatorSymbol.Title);
                    string strContent = this.GetString(Const.Description.SeparatorSymbol.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
                else if (sender == this.drpDataEncoding)
                {
                    string strTitle = this.GetString(Const.Description.DataEncoding.Title);
                    string strContent = this.GetString(Const.Description.DataEncoding.Content);
                    this.m_oParentPanel.ShowDescription(strTitle, strContent);
                    return;
                }
            }
            else
            {
                // Losing focus resets the description area to its default, the same call
                // ShowInitial makes.
                this.m_oParentPanel.ShowDescription();
            }
        }

        /// <summary>
        /// 值回傳
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the flag stops SetBasicUpdated from acting on the new data; in the code
            // shown, only ShowInitial, run from UserControl_Loaded, sets it back to true.
            this.m_bDataContextChanged = false;
        }

        /// <summary>
        /// 事件
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Layout that depends on the printer and device settings is done on Loaded, after the
            // constructor has built the lists.
            this.ShowInitial();
        }

        /// <summary>
        /// 錯誤修正水準
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpErrorCorrectionLevel_Updating(object sender, EventArgs e)
        {
            // Every *_Updating handler makes the same call, telling the parent an edit is about to
            // be committed; the matching *_Updated handler then goes through SetBasicUpdated.
            this.m_oParentPanel.UpdatingData();
        }
        /// <summary>
        /// 錯誤修正水準
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpErrorCorrectionLevel_Updated(object sender, EventArgs e)
        {
            // A new error correction level needs no filter of its own, but the four filter passes
            // still run again.
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 可讀取碼大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnCellSize_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Validation runs only while keyboard focus is inside this panel, so values set in
            // code are not checked here and e keeps its incoming state.
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    string strMessage;

                    #region 取MinValue,MaxValue
                    // The bounds start at 1 to 99; a type not listed in the switch keeps them.
                    decimal value1 = decimal.One;
                    decimal value2 = 99M;

                    var oPrinterInfo = Manager.Design.PrinterInfo;
                    // Same condition that UpdateCellSizeMaxValue uses for printer limits, so the
                    // validator and the spinner maximum agree for most types.
                    bool canUseFWFunction = oPrinterInfo != null &&
                                Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter &&
                                Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6);

                    switch (m_oParentPanel.Data.TwoDimensionCodeType)
                    {
                        case EnumSymbolTypes.QrCode_Model1:
                            value1 = 1;
                            value2 = canUseFWFunction ? oPrinterInfo.SymbolCommand.TwoDCodeQRCodeCellSizeMax : 99;
                            break;
                        case EnumSymbolTypes.QrCode_Model2:
                            value1 = 1;
                            value2 = canUseFWFunction ? oPrinterInfo.SymbolCommand.TwoDCodeQRCodeCellSizeMax : 99;
                            break;
                        case EnumSymbolTypes.MicroQr:
                            value1 = 1;
                            value2 = canUseFWFunction ? oPrinterInfo.SymbolCommand.TwoDCodeQRCodeCellSizeMax : 99;
                            break;
                        case EnumSymbolTypes.SecurityQr:
                            value1 = 1;
                            value2 = canUseFWFunction ? oPrinterInfo.SymbolCommand.TwoDCodeSecurityQRCellSizeMax : 99;
                            break;
                        case EnumSymbolTypes.Gs1_QrCode:
                            value1 = 1;
                            value2 = canUseFWFunction ? oPrinterInfo.SymbolCommand.TwoDCodeQRCodeCellSizeMax : 99;
                            break;
                        case EnumSymbolTypes.RmQr:
                            value1 = 1;
                            // rMQR takes the general QR printer maximum here, while
                            // UpdateCellSizeMaxValue keeps 99 for rMQR.
                            value2 = canUseFWFunction ? oPrinterInfo.SymbolCommand.TwoDCodeQRCodeCellSizeMax : 99;
                            break;
                    }
                    #endregion
                    // With a maximum of 20, entering 25 fails: the editor is marked invalid and
                    // shows the message built from the CellSize tooltip key.
                    if (LibUI.ValidateNumber(e.Value, null, null, value1, value2, this.GetString(Const.ValidateToolTip.CellSize), out strMessage) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(strMessage);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    // An exception is passed to HandleException, and e.IsValid is left as it was
                    // before the call.
                    this.HandleException(ex);
                }
            }
        }
        private void spnCellSize_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        /// <summary>
        /// The mm label and the warning are refreshed through OnDataPropertyChanged when "CellSize"
        /// is reported, not in this handler.
        /// </summary>
        private void spnCellSize_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 警告事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCellSizeWarning_Click(object sender, RoutedEventArgs e)
        {
            // Shown when the warning button is clicked; the message comes from the
            // "MessageBoxText.W_UnreadableCellSize" resource key, with only an OK button.
            MessageBoxBase.ShowWarnningLevelMessage(
                 Manager.Design.GetString("MessageBoxText.W_UnreadableCellSize"),
                MessageBoxButton.OK,
                null,
                "#AppName#");
        }

        private void drpInputMode_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        private void drpInputMode_Updated(object sender, EventArgs e)
        {
            // For Micro QR the input mode is not narrowed by its own value, but data encoding is
            // enabled or disabled according to the new mode.
            this.SetBasicUpdated();
        }

        private void drpVersion_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        private void drpVersion_Updated(object sender, EventArgs e)
        {
            // A new version can coerce the stored Micro QR error correction level and input mode,
            // and it decides whether rMQR row fixed is enabled.
            this.SetBasicUpdated();
        }

        private void drpRowFixed_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        private void drpRowFixed_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        private void txtEncryptionKey_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Same rule as the cell size validator: nothing is checked unless keyboard focus is
            // inside this panel.
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    string strMessage;

                    #region 取MaxLength
                    int iMinLength = 0;
                    int iMaxLength = this.txtEncryptionKey.MaxLength;

                    // The key is validated only for Security QR; the other listed types return
                    // with e untouched, and an unlisted type uses the text box MaxLength with a
                    // minimum of 0.
                    switch (this.m_oParentPanel.Data.TwoDimensionCodeType)
                    {
                        case EnumSymbolTypes.QrCode_Model1:
                        case EnumSymbolTypes.QrCode_Model2:
                        case EnumSymbolTypes.MicroQr:
                        case EnumSymbolTypes.Gs1_QrCode:
                        case EnumSymbolTypes.RmQr:
                            return;
                        case EnumSymbolTypes.SecurityQr:
                            // Minimum and maximum are both 16, so a Security QR key must be
                            // exactly 16 characters long.
                            iMinLength = 16;
                            iMaxLength = 16;
                            break;
                    }
                    #endregion
                    if (LibUI.ValidateString(e.Value, true, iMinLength, iMaxLength, EnumValidateType.None, this.GetString(Const.ValidateToolTip.EncryptionKey), out strMessage) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(strMessage);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
        }
        private void txtEncryptionKey_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        private void txtEncryptionKey_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        private void txtSeparatorSymbol_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    string strMessage;

                    #region 取MaxLength
                    int iMinLength = 0;
                    int iMaxLength = this.txtSeparatorSymbol.MaxLength;

                    // As with the encryption key, only Security QR is validated; the other listed
                    // types return without checking.
                    switch (this.m_oParentPanel.Data.TwoDimensionCodeType)
                    {
                        case EnumSymbolTypes.QrCode_Model1:
                        case EnumSymbolTypes.QrCode_Model2:
                        case EnumSymbolTypes.MicroQr:
                        case EnumSymbolTypes.Gs1_QrCode:
                        case EnumSymbolTypes.RmQr:
                            return;
                        case EnumSymbolTypes.SecurityQr:
                            // The separator may be empty or a single character.
                            iMinLength = 0;
                            iMaxLength = 1;
                            break;
                    }
                    #endregion
                    if (LibUI.ValidateString(e.Value, true, iMinLength, iMaxLength, EnumValidateType.None, this.GetString(Const.ValidateToolTip.SeparatorSymbol), out strMessage) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(strMessage);
                        return;
                    }

                    // An empty string passes straight through; a one-character value is converted
                    // with Convert.ToChar, which also turns a null value into '\0' and so fails
                    // the range test below.
                    string sValue = e.Value as string;
                    if (sValue == null || sValue.Length > 0)
                    {
                        char c = Convert.ToChar(e.Value);
                        // Only printable ASCII from 0x21 to 0x7E is accepted, which excludes space
                        // and control characters: '#' (0x23) passes, a space (0x20) fails.
                        if (c < 0x21 || c > 0x7E)
                        {
                            strMessage = this.GetString(Const.ValidateToolTip.SeparatorSymbolMessage);
                            e.IsValid = false;
                            e.SetError(strMessage);
                            return;
                        }
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    // Exceptions during validation go to HandleException, and e keeps the state it
                    // had before the failing step.
                    this.HandleException(ex);
                }
            }
        }
        private void txtSeparatorSymbol_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        private void txtSeparatorSymbol_Updated(object sender, EventArgs e)
        {
            // A committed separator changes no other control's list, but the shared update path
            // still notifies the parent and reruns the filters.
            this.SetBasicUpdated();
        }

        private void drpDataEncoding_Updating(object sender, EventArgs e)
        {
            this.m_oParentPanel.UpdatingData();
        }
        private void drpDataEncoding_Updated(object sender, EventArgs e)
        {
            // Changing the data encoding does not change its own enabled state, since that depends
            // only on the input mode and the settings type.
            this.SetBasicUpdated();
        }
        #endregion
    }
}
