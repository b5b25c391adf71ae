/*
 * Edits the micro PDF settings of a two-dimensional code held in a parent panel's data. It does
 * this through a symbol-size drop-down, a mode drop-down and two spin editors for minimum module
 * width and pitch. The constructor binds DataContext to the parent panel's data and fills the mode
 * items. On load, ShowInitial selects the symbol-size row that matches the stored column and row
 * values, sets the spin maximums and then sets m_bDataContextChanged. Each editor reports Updating
 * and Updated to the parent panel, but Updated only reaches UpdatedData once that flag is set, and
 * a DataContext change clears it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetMicroPdf.xaml の相互作用ロジック
    /// </summary>
    public partial class SetMicroPdf : LingualUserControl
    {
        #region Const

        /// <summary>
        /// Resource keys for the description title and content of each field and for the validation
        /// tooltips; the handlers below pass the same key strings to GetString as literals.
        /// </summary>
        private class Const
        {
            internal struct Description
            {
                internal struct MinModulePitch
                {
                    internal const string Title = "MinModulePitch.DescriptionTitle";
                    internal const string Content = "MinModulePitch.DescriptionContent";
                }
                internal struct MinModuleWidth
                {
                    internal const string Title = "MinModuleWidth.DescriptionTitle";
                    internal const string Content = "MinModuleWidth.DescriptionContent";
                }
                internal struct Mode
                {
                    internal const string Title = "Mode.DescriptionTitle";
                    internal const string Content = "Mode.DescriptionContent";
                }
                internal struct SymbolSize
                {
                    internal const string Title = "SymbolSize.DescriptionTitle";
                    internal const string Content = "SymbolSize.DescriptionContent";
                }
            }

            internal struct ValidateToolTip
            {
                internal const string MinModuleWidth = "MinModuleWidth.ValidateToolTip";
                internal const string MinModulePitch = "MinModulePitch.ValidateToolTip";
            }
        }

        #endregion

        #region Member

        //parent panel
        private Panel m_oParentPanel;

        /// <summary>
        /// Set in the finally block of ShowInitial and cleared by UserControlDataContextChanged;
        /// while it is false, SetBasicUpdated does not call the parent's UpdatedData.
        /// </summary>
        private bool m_bDataContextChanged;  // データコンテキストが変更されたかどうかのフラグ

        #region ModeItems

        /// <summary>
        /// Registered as a dependency property so the mode drop-down can bind its items; the setter
        /// is private and is assigned once, in the constructor.
        /// </summary>
        public static readonly DependencyProperty ModeItemsProperty =
                DependencyProperty.Register("ModeItems", typeof(List<ComboBoxEditItem>), typeof(SetMicroPdf), new PropertyMetadata(null));

        public List<ComboBoxEditItem> ModeItems
        {
            get { return (List<ComboBoxEditItem>)this.GetValue(ModeItemsProperty); }
            private set { this.SetValue(ModeItemsProperty, value); }
        }

        #endregion

        #endregion

        #region Property

        //全データ
        private Common.Design.Data.TwoDimensionCode MyData
        {
            // Yields null whenever DataContext is not a TwoDimensionCode, including when it is
            // null; the validators and the symbol-size handler return early in that case.
            get
            {
                if (this.DataContext is Common.Design.Data.TwoDimensionCode)
                {
                    return (Common.Design.Data.TwoDimensionCode)this.DataContext;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetMicroPdf(Panel oParentPanel)
        {
            // The controls are created first, so setting DataContext next lets their bindings
            // resolve against the parent panel's data.
            InitializeComponent();

            m_oParentPanel = oParentPanel;
            this.DataContext = oParentPanel.Data;

            // One drop-down item is built for each value of the micro PDF mode enum.
            this.ModeItems = Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(Common.Design.EnumMicroPDFMode));
        }

        // 初期表示設定
        private void ShowInitial()
        {
            try
            {
                // If the control is not yet initialized, this returns early, but the finally block
                // below still runs and sets the flag.
                if (!this.IsInitialized)
                {
                    return;
                }

                // Called without a title or text, just as when focus leaves an editor.
                m_oParentPanel.ShowDescription();

                MicroPDFSettings settings = this.MyData.TwoDimensionCodeSettings as MicroPDFSettings;
                int value1 = settings.DataCodeWord;
                int value2 = settings.SymbolLineCount;
                // An item is chosen only when both its column value equals DataCodeWord and its
                // row value equals SymbolLineCount. For example, stored 2 and 8 select the item
                // with ColsValue 2 and RowsValue 8. The first match wins, and with no match the
                // selection is left as it was.
                foreach (ComboBoxEditItemColRow item in this.drpSymbolSize.Items)
                {
                    if (item.ColsValue.Equals(value1))
                    {
                        if (item.RowsValue.Equals(value2))
                        {
                            this.drpSymbolSize.SelectedItem = item;
                            break;
                        }
                    }
                }

                // Runs after the selection so the spin maximums follow the current printer
                // information.
                this.UpdateModuleMaxValue();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                // Runs even after a handled exception or the early return above, so later Updated
                // events reach the parent panel.
                m_bDataContextChanged = true;
            }
        }

        private void UpdateModuleMaxValue()
        {
            // Fallback limits used when the printer conditions below do not all hold: module width
            // 9, module pitch 24.
            Int32 maxmw = 9;
            Int32 maxmp = 24;

            //uPDF のモジュールウィッドと、モジュールピッチの最大値は設定値を反映する
            PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
            // All three checks must pass: printer information exists, the device type is the
            // printer type, and the file-version check with 2 and MLV6 succeeds. Only then are
            // both limits taken from the printer's symbol command.
            if(   oPrinterInfo != null
               && Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter
               && Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6))
            {
                maxmw = oPrinterInfo.SymbolCommand.TwoDCodePDFModuleWidthMax;
                maxmp = oPrinterInfo.SymbolCommand.TwoDCodePDFModulePitchMax;

                // Stored values above the new limits are lowered to them; for example, a width of
                // 12 against a maximum of 10 becomes 10.
                if (this.MyData.TwoDimensionCodeSettings is PDF417Settings)
                {
                    MicroPDFSettings settings = this.MyData.TwoDimensionCodeSettings as MicroPDFSettings;
                    if (settings.MinModuleWidth > maxmw)
                    {
                        settings.MinModuleWidth = maxmw;
                    }
                    if (settings.MinModulePitch > maxmp)
                    {
                        settings.MinModulePitch = maxmp;
                    }
                }
            }

            //最大値を変更
            this.spnMinModuleWidth.MaxValue = maxmw;
            // The spin maximums are set in either case, from the defaults or from the printer
            // limits.
            this.spnMinModulePitch.MaxValue = maxmp;
        }

        /// <summary>
        /// 基本情報の設定値：更新済
        /// </summary>
        private void SetBasicUpdated()
        {
            // The parent panel is told only after ShowInitial has run since the last DataContext
            // change.
            if (m_bDataContextChanged == true)
            {
                m_oParentPanel.UpdatedData();
            }
        }
        #endregion


        #region EventMethod

        /// <summary>
        /// ユーザーコントロール：ロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ShowInitial();
        }

        /// <summary>
        /// UIELEMENT：IsKeyboardFocusWithinChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On gaining focus, the description shown depends on which of the four editors raised
            // the event, and any other sender shows nothing. On losing focus, the parameterless
            // call is made.
            if ((bool)e.NewValue != false)
            {
                if (this.spnMinModuleWidth == sender)
                {
                    String strTitle = this.GetString("MinModuleWidth.DescriptionTitle");
                    String strDesc = this.GetString("MinModuleWidth.DescriptionContent");
                    m_oParentPanel.ShowDescription(strTitle, strDesc);
                }
                else if (this.spnMinModulePitch == sender)
                {
                    String strTitle = this.GetString("MinModulePitch.DescriptionTitle");
                    String strDesc = this.GetString("MinModulePitch.DescriptionContent");
                    m_oParentPanel.ShowDescription(strTitle, strDesc);
                }
                else if (this.drpSymbolSize == sender )
                {
                    String strTitle = this.GetString("SymbolSize.DescriptionTitle");
                    String strDesc = this.GetString("SymbolSize.DescriptionContent");
                    m_oParentPanel.ShowDescription(strTitle, strDesc);
                }
                else if( this.drpMode == sender )
                {
                    String strTitle = this.GetString("Mode.DescriptionTitle");
                    String strDesc = this.GetString("Mode.DescriptionContent");
                    m_oParentPanel.ShowDescription(strTitle, strDesc);
                }
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }

        /// <summary>
        /// ユーザーコントロール：DataContextが変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The flag stays false until ShowInitial runs again, so Updated events in the meantime
            // do not call UpdatedData.
            m_bDataContextChanged = false;  // データコンテキストの変更時にフラグをリセット
        }


        #region MinModuleWidth

        private void spnMinModuleWidth_Validate(object sender, ValidationEventArgs e)
        {
            // With no data, the event arguments are left unchanged.
            if (this.MyData == null) return;

            // Validation runs only while keyboard focus is inside this control; otherwise e keeps
            // whatever validity it already had.
            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    String strErrorMessage;

                    Int32 minval = 1;

                    //uPDF のモジュールウィッドと、モジュールピッチの最大値は設定値を反映する
                    PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
                    // The same default and printer condition as in UpdateModuleMaxValue, repeated
                    // here so the accepted range matches the spin maximum.
                    Int32 maxval = 9;
                    if(   oPrinterInfo != null
                       && Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter
                       && Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6))
                    {
                        maxval = oPrinterInfo.SymbolCommand.TwoDCodePDFModuleWidthMax;
                    }

                    // The accepted range is 1 to maxval. Any result other than OK marks the value
                    // invalid with a warning, so with the default maximum, 10 is rejected.
                    switch (LibUI.ValidateNumber(e.Value, null, null, minval, maxval, this.GetString("MinModuleWidth.ValidateToolTip"), out strErrorMessage))
                    {
                        case EnumValidateResult.OK:
                            e.IsValid = true;
                            break;
                        default:
                            e.IsValid = false;
                            e.SetError(strErrorMessage, ErrorType.Warning);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // An exception is passed to HandleException and leaves e as it was.
                    this.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Tells the parent panel an edit is starting; the matching Updated handler goes through
        /// SetBasicUpdated and its flag check.
        /// </summary>
        private void spnMinModuleWidth_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }

        private void spnMinModuleWidth_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        #endregion
        #region MinModulePitch

        private void spnMinModulePitch_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null) return;

            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    String strErrorMessage;

                    Int32 minval = 1;

                    //uPDF のモジュールウィッドと、モジュールピッチの最大値は設定値を反映する
                    PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
                    // Default pitch maximum of 24, so 25 is rejected unless the printer supplies a
                    // higher limit.
                    Int32 maxval = 24;
                    if(   oPrinterInfo != null
                       && Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter
                       && Manager.File.IsMLFileVersionAtLeast(2, EnumMLFileFormat.MLV6))
                    {
                        maxval = oPrinterInfo.SymbolCommand.TwoDCodePDFModulePitchMax;
                    }

                    switch (LibUI.ValidateNumber(e.Value, null, null, minval, maxval, this.GetString("MinModulePitch.ValidateToolTip"), out strErrorMessage))
                    {
                        case EnumValidateResult.OK:
                            e.IsValid = true;
                            break;
                        default:
                            e.IsValid = false;
                            e.SetError(strErrorMessage, ErrorType.Warning);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
        }

        private void spnMinModulePitch_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }

        private void spnMinModulePitch_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        #endregion
        #region SymbolSize

        private void drpSymbolSize_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // An index of -1 means nothing is selected, so there is nothing to write.
            if (this.drpSymbolSize.SelectedIndex < 0) return;
            if (this.MyData == null) return;

            // Writes happen only while keyboard focus is inside this control, so a selection made
            // from code without focus inside, such as in ShowInitial, leaves the stored values
            // alone.
            if (this.IsKeyboardFocusWithin == true)
            {
                try
                {
                    // UpdatingData is called before the settings change, and SetBasicUpdated in
                    // the finally block closes the pair.
                    m_oParentPanel.UpdatingData();

                    ComboBoxEditItemColRow comboboxitem = (ComboBoxEditItemColRow)this.drpSymbolSize.SelectedItem;

                    MicroPDFSettings settings = this.MyData.TwoDimensionCodeSettings as MicroPDFSettings;
                    // Columns map to DataCodeWord and rows to SymbolLineCount, the same mapping
                    // ShowInitial uses to find the item.
                    settings.DataCodeWord = comboboxitem.ColsValue;
                    settings.SymbolLineCount = comboboxitem.RowsValue;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
                finally
                {
                    // Runs even after a handled exception, so the parent panel still receives the
                    // update notice when the flag is set.
                    this.SetBasicUpdated();
                }
            }
        }

        /// <summary>
        /// Same Updating and Updated pairing as the spin editors, raised by the drop-down's own
        /// edit events.
        /// </summary>
        private void drpSymbolSize_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }

        private void drpSymbolSize_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion

        #region Mode
        
        /// <summary>
        /// No handler here writes the mode value; these two only report the change to the parent
        /// panel, with the Updated side gated by the flag.
        /// </summary>
        private void drpMode_Updating(object sender, EventArgs e)
        {
            m_oParentPanel.UpdatingData();
        }

        private void drpMode_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #endregion

    }
}
