/*
 * Builds the object toolbar of the design window: a list of insertable object kinds whose
 * selection sets Manager.Design.MouseClickMode, plus side popups opened from some list items.
 * PopupBase is the base for those popups; when it is built with a source element it registers
 * itself as the main window's OpenedObjectBarPopup and hands focus back to that element when
 * closed. ObjectBar subscribes in its constructor to option, printer and main-window input events,
 * and ShowObjects recomputes which items are visible or enabled from printer capabilities, file
 * type and edition or mode flags. Only one popup is tracked at a time, in m_oPopupBase. Any
 * preview mouse or key press in the main window runs PopupClose, which sets m_bIsClosing so a
 * request for the same popup kind straight afterwards closes it instead of reopening it.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// オブジェクトバー、ポップアップの親クラス
    /// </summary>
    public abstract class PopupBase : Popup
    {
        /// <summary>
        /// Element that opened the popup and gets keyboard focus back from Close; it stays null
        /// when the parameterless constructor is used.
        /// </summary>
        UIElement m_oOpenSourceElement;

        protected PopupBase()
        {
            // Lets the popup take keyboard focus, so its OnKeyUp override can receive Escape and
            // Left.
            Focusable = true;
        }

        protected PopupBase(UIElement oOpenSourceElement)
        {
            m_oOpenSourceElement = oOpenSourceElement;
            Focusable = true;
            // Publishes this popup on the main window as the open object-bar popup; each newly
            // built popup replaces the previous value.
            Manager.Window.Main.OpenedObjectBarPopup = this;
        }

        /// <summary>
        /// Does nothing if the popup is already closed, so a repeated Close does not move focus
        /// again.
        /// </summary>
        protected void Close()
        {
            if (IsOpen)
            {
                IsOpen = false;
                if (m_oOpenSourceElement != null) m_oOpenSourceElement.Focus();
            }
        }

        /// <summary>
        /// Escape or Left closes the popup; Left is the reverse of the Right key that opens popups
        /// in lstObjects_PreviewKeyUp. Every other key goes to the base handler.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Escape || e.Key == Key.Left)
            {
                Close();
            }
            else
            {
                base.OnKeyUp(e);
            }
        }
    }

    /// <summary>
    /// オブジェクトバーを表す
    /// </summary>
    public partial class ObjectBar : UserControl
    {
        /// <summary>
        /// The single popup currently tracked by the bar; each Show*Popup call that does not toggle
        /// replaces it with a new instance.
        /// </summary>
        PopupBase m_oPopupBase;
        /// <summary>
        /// True only after PopupClose has just closed an open popup; the next PopupClose call
        /// resets it first.
        /// </summary>
        bool m_bIsClosing;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObjectBar()
        {
            this.InitializeComponent();

            // These handlers keep item visibility and popup state in step with application
            // options, the printer driver and input anywhere in the main window.
            Manager.App.OptionChanged += App_OptionChanged;
            Manager.Design.PrinterChanged += Design_PrinterChanged;
            Manager.Window.Main.PreviewMouseDown += Main_PreviewMouseDown;
            Manager.Window.Main.PreviewKeyDown += Main_PreviewKeyDown;
            ChangeSelect();
        }


        /// <summary>
        /// Forces the list selection back to the pointer item lstSelect. The first check covers an
        /// empty selection and the second covers any other item, so lstSelect is selected after
        /// both.
        /// </summary>
        public void ChangeSelect()
        {
            if (this.lstObjects.SelectedItem == null)
            {
                this.lstObjects.SelectedItem = this.lstSelect;
            }
            if (!this.lstObjects.SelectedItem.Equals(this.lstSelect))
            {
                this.lstObjects.SelectedItem = this.lstSelect;
            }
        }

        /// <summary>
        /// オブジェクトの表示設定
        /// </summary>
        public void ShowObjects()
        {
            // Returns without changing anything until the control, the application and the design
            // settings are ready; UserControl_Loaded and the change handlers call it again later.
            if (!IsInitialized) return;
            if (!Manager.App.IsInitialized) return;
            if (Manager.Design.Settings == null) return;

            bool bIsPrinter = (Manager.Design.Settings.DeviceType == Common.Design.EnumDeviceType.TelriviaPrinter);
            bool bIsAdvanceMode = Manager.App.IsAdvanceMode;
            bool bIsCompactEdition = Manager.App.IsCompactEdition;
            bool bIsFormE = Manager.File.FileType == EnumFileType.FormE;
            // Each capability flag is false when there is no PrinterInfo; RFID also requires that
            // the sheet is not a variable label.
            bool bExistsReverseCommand = Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.ReverseCommand.Exist;
            bool bExistsRedAreaCommand = Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.RedAreaCommand.Exist;
            bool bExistsRfidCommand = Manager.Design.PrinterInfo != null && Manager.Design.PrinterInfo.RfidCommand.Exist && !Manager.Design.Settings.SheetSettings.IsVariableLabel;
            bool bExistsBarcode = false;
            bool bExistsTwoDimensionCode = false;
            bool bExistsCompositeSymbol = false;
            // A symbol item is offered only if its group returns a non-empty array; a null array
            // counts as no symbols.
            if (Manager.Design.PrinterInfo != null)
            {
                Common.Printer.Symbol[] oCodes = null;
                oCodes = Manager.Design.PrinterInfo.GetSymbols(Common.Printer.EnumSymbolGroup.Barcode);
                bExistsBarcode = (oCodes != null && oCodes.Length > 0);
                oCodes = Manager.Design.PrinterInfo.GetSymbols(Common.Printer.EnumSymbolGroup.Dimension);
                bExistsTwoDimensionCode = (oCodes != null && oCodes.Length > 0);
                oCodes = Manager.Design.PrinterInfo.GetSymbols(Common.Printer.EnumSymbolGroup.Composition);
                bExistsCompositeSymbol = (oCodes != null && oCodes.Length > 0);
            }

            // PopupVisibility hides only an item's popup, while Visibility hides the whole list
            // item. Example: a FormE file on a printer with barcodes keeps lstBarcode visible but
            // collapses ctlBarcode's popup, so the check in lstObjects_PreviewKeyUp stops Right
            // from opening it.
            this.ctlText.PopupVisibility = (!bIsFormE ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            this.lstBarcode.Visibility = (bExistsBarcode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            this.ctlBarcode.PopupVisibility = (!bIsFormE ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            this.lstTwoDimensionCode.Visibility = (bExistsTwoDimensionCode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            this.ctlTwoDimensionCode.PopupVisibility = (!bIsFormE ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            // In the compact edition these items can still be shown but are disabled. Example:
            // advanced mode on the compact edition shows lstCompositeSymbol disabled, and
            // selecting it falls back to Select mode in lstObjects_SelectedIndexChanged.
            this.lstCompositeSymbol.Visibility = bExistsCompositeSymbol && bIsAdvanceMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; 
            this.lstCompositeSymbol.IsEnabled = !bIsCompactEdition;
            this.ctlCompositeSymbol.PopupVisibility = (!bIsFormE ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            // The graphic popup depends only on advanced mode and not on the FormE file type.
            this.ctlGraphic.PopupVisibility = bIsAdvanceMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.lstTable.IsEnabled = !bIsCompactEdition;
            // Reverse, red area, command and RFID items appear only for the printer device type,
            // and all except reverse also need advanced mode.
            this.lstReverse.Visibility = bIsPrinter && bExistsReverseCommand ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.lstRedArea.Visibility = bIsPrinter && bExistsRedAreaCommand && bIsAdvanceMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.lstRedArea.IsEnabled = !bIsCompactEdition;
            this.lstCommand.Visibility = bIsPrinter && bIsAdvanceMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.lstCommand.IsEnabled = !bIsCompactEdition;
            this.lstRfid.Visibility = bIsPrinter && bExistsRfidCommand && bIsAdvanceMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.lstRfid.IsEnabled = !bIsCompactEdition;
            this.lstSymbolWizard.Visibility = !bIsFormE && bIsAdvanceMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.lstSymbolWizard.IsEnabled = !bIsCompactEdition;
        }

        /// <summary>
        /// Toggles the text popup. If the tracked popup is a TextPopup that is open or was just
        /// closed by PopupClose, it is closed and no new popup is made. Otherwise a new popup is
        /// placed to the right of ctlText and does not stay open. Example: a mouse-down in the main
        /// window closes an open text popup and sets m_bIsClosing, so a ShowTextPopup call that
        /// follows leaves it closed.
        /// </summary>
        void ShowTextPopup()
        {
            if (m_oPopupBase != null)
            {
                if (m_bIsClosing || m_oPopupBase.IsOpen)
                {
                    if (m_oPopupBase is TextPopup)
                    {
                        m_oPopupBase.IsOpen = false;
                        return;
                    }
                }
            }
            m_oPopupBase = new TextPopup(this.ctlText);
            m_oPopupBase.PlacementTarget = this.ctlText;
            m_oPopupBase.Placement = PlacementMode.Right;
            m_oPopupBase.StaysOpen = false;
            m_oPopupBase.IsOpen = true;
            // Only the text popup is given focus here; the other popups are opened without this
            // call.
            m_oPopupBase.Focus();
        }

        /// <summary>
        /// Same toggle rule as ShowTextPopup, applied to BarcodePopup and anchored to ctlBarcode.
        /// </summary>
        void ShowBarcodePopup()
        {
            if (m_oPopupBase != null)
            {
                if (m_bIsClosing || m_oPopupBase.IsOpen)
                {
                    if (m_oPopupBase is BarcodePopup)
                    {
                        m_oPopupBase.IsOpen = false;
                        return;
                    }
                }
            }

            m_oPopupBase = new BarcodePopup(this.ctlBarcode);
            m_oPopupBase.PlacementTarget = this.ctlBarcode;
            m_oPopupBase.Placement = PlacementMode.Right;
            m_oPopupBase.StaysOpen = false;
            m_oPopupBase.IsOpen = true;
        }

        /// <summary>
        /// Same toggle rule, applied to TwoDimensionCodePopup and anchored to ctlTwoDimensionCode.
        /// </summary>
        void ShowTwoDimensionCodePopup()
        {
            if (m_oPopupBase != null)
            {
                if (m_bIsClosing || m_oPopupBase.IsOpen)
                {
                    if (m_oPopupBase is TwoDimensionCodePopup)
                    {
                        m_oPopupBase.IsOpen = false;
                        return;
                    }
                }
            }
            m_oPopupBase = new TwoDimensionCodePopup(this.ctlTwoDimensionCode);
            m_oPopupBase.PlacementTarget = this.ctlTwoDimensionCode;
            m_oPopupBase.Placement = PlacementMode.Right;
            m_oPopupBase.StaysOpen = false;
            m_oPopupBase.IsOpen = true;
        }

        /// <summary>
        /// Same toggle rule, applied to CompositeSymbolPopup and anchored to ctlCompositeSymbol.
        /// </summary>
        void ShowCompositeSymbolPopup()
        {
            if (m_oPopupBase != null)
            {
                if (m_bIsClosing || m_oPopupBase.IsOpen)
                {
                    if (m_oPopupBase is CompositeSymbolPopup)
                    {
                        m_oPopupBase.IsOpen = false;
                        return;
                    }
                }
            }
            m_oPopupBase = new CompositeSymbolPopup(this.ctlCompositeSymbol);
            m_oPopupBase.PlacementTarget = this.ctlCompositeSymbol;
            m_oPopupBase.Placement = PlacementMode.Right;
            m_oPopupBase.StaysOpen = false;
            m_oPopupBase.IsOpen = true;
        }

        /// <summary>
        /// Same toggle rule, applied to GraphicPopup and anchored to ctlGraphic.
        /// </summary>
        void ShowGraphicPopup()
        {
            if (m_oPopupBase != null)
            {
                if (m_bIsClosing || m_oPopupBase.IsOpen)
                {
                    if (m_oPopupBase is GraphicPopup)
                    {
                        m_oPopupBase.IsOpen = false;
                        return;
                    }
                }
            }
            m_oPopupBase = new GraphicPopup(this.ctlGraphic);
            m_oPopupBase.PlacementTarget = this.ctlGraphic;
            m_oPopupBase.Placement = PlacementMode.Right;
            m_oPopupBase.StaysOpen = false;
            m_oPopupBase.IsOpen = true;
        }

        /// <summary>
        /// Same toggle rule, applied to ShapePopup and anchored to ctlShape.
        /// </summary>
        void ShowShapePopup()
        {
            if (m_oPopupBase != null)
            {
                if (m_bIsClosing || m_oPopupBase.IsOpen)
                {
                    if (m_oPopupBase is ShapePopup)
                    {
                        m_oPopupBase.IsOpen = false;
                        return;
                    }
                }
            }
            m_oPopupBase = new ShapePopup(ctlShape);
            m_oPopupBase.PlacementTarget = ctlShape;
            m_oPopupBase.Placement = PlacementMode.Right;
            m_oPopupBase.StaysOpen = false;
            m_oPopupBase.IsOpen = true;
        }

        /// <summary>
        /// Runs on every preview mouse or key press in the main window. The popup stays open while
        /// the mouse is over it, so clicks inside it still work; otherwise an open popup is closed
        /// and m_bIsClosing records that for the next Show*Popup call.
        /// </summary>
        void PopupClose()
        {
            // Cleared on each call so the toggle only affects a Show*Popup call made before the
            // next input event.
            m_bIsClosing = false;
            if (m_oPopupBase == null) return;
            if (!m_oPopupBase.IsMouseOver && m_oPopupBase.IsOpen)
            {
                m_oPopupBase.IsOpen = false;
                m_bIsClosing = true;
            }
        }

        /// <summary>
        /// Selects the pointer item and applies visibility once loading is done, because
        /// ShowObjects returns early before initialization.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstSelect;
            ShowObjects();
        }

        void Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PopupClose();
        }

        void Main_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PopupClose();
        }

        /// <summary>
        /// Maps the selected list item to the designer's mouse click mode. A negative index, an
        /// item that is not a ListBoxEditItem, a disabled item or lstSelect all fall back to Select
        /// mode. An item not matched below leaves the mode unchanged.
        /// </summary>
        private void lstObjects_SelectedIndexChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.lstObjects.SelectedIndex < 0)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.Select;   // ポインタ
                return;
            }

            ListBoxEditItem oListBoxEditItem = this.lstObjects.SelectedItem as ListBoxEditItem;
            if (oListBoxEditItem == null || !oListBoxEditItem.IsEnabled)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.Select;   // ポインタ
                return;
            }
            if (oListBoxEditItem == this.lstSelect)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.Select;   // ポインタ
                return;
            }
            if (oListBoxEditItem == this.lstText)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTextPaste;
            }
            else if (oListBoxEditItem == this.lstBarcode)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertBarcodePaste;
            }
            else if (oListBoxEditItem == this.lstTwoDimensionCode)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTwoDimensionCodePaste;
            }
            else if (oListBoxEditItem == this.lstCompositeSymbol)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertCompositeSymbolPaste;
            }
            else if (oListBoxEditItem == this.lstGraphic)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertGraphicPaste;
            }
            else if (oListBoxEditItem == this.lstShape)
            {
                // The shape item starts line insertion.
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertLine;
            }
            else if (oListBoxEditItem == this.lstTable)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTable;
            }
            else if (oListBoxEditItem == this.lstReverse)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertReverse;
            }
            else if (oListBoxEditItem == this.lstRedArea)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertRedArea;
            }
            else if (oListBoxEditItem == this.lstCommand)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertCommand;
            }
            else if (oListBoxEditItem == this.lstRfid)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertRfid;
            }
            else if (oListBoxEditItem == this.lstSymbolWizard)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertSymbolWizard;
            }
        }

        /// <summary>
        /// Right opens the popup of the selected item when that popup is offered.
        /// </summary>
        private void lstObjects_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Right) return;
            if (this.lstObjects.SelectedItem == null) return;

            // The selected item may be a ListBoxEditItem whose content is an ObjectBarItem, or the
            // ObjectBarItem itself; if both tests match, the second one wins.
            MLV5.Controls.ObjectBarItem oObjectBarItem = null;
            if (this.lstObjects.SelectedItem is ListBoxEditItem)
                oObjectBarItem = (this.lstObjects.SelectedItem as ListBoxEditItem).Content as MLV5.Controls.ObjectBarItem;
            if (this.lstObjects.SelectedItem is MLV5.Controls.ObjectBarItem)
                oObjectBarItem = this.lstObjects.SelectedItem as MLV5.Controls.ObjectBarItem;
            if (oObjectBarItem == null || !oObjectBarItem.IsEnabled) return;
            // Skips items whose popup was collapsed by ShowObjects, for example in FormE files or
            // for graphics outside advanced mode.
            if (oObjectBarItem.PopupVisibility != System.Windows.Visibility.Visible) return;

            if (oObjectBarItem == this.ctlText)
            {
                ShowTextPopup();
            }
            else if (oObjectBarItem == this.ctlBarcode)
            {
                ShowBarcodePopup();
            }
            else if (oObjectBarItem == this.ctlTwoDimensionCode)
            {
                ShowTwoDimensionCodePopup();
            }
            else if (oObjectBarItem == this.ctlCompositeSymbol)
            {
                ShowCompositeSymbolPopup();
            }
            else if (oObjectBarItem == this.ctlGraphic)
            {
                ShowGraphicPopup();
            }
            else if (oObjectBarItem == this.ctlShape)
            {
                ShowShapePopup();
            }
        }

        /// <summary>
        /// Selects the matching list item before toggling its popup, so the list and the popup
        /// refer to the same object kind.
        /// </summary>
        private void ctlText_PopupOpened(object sender, EventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstText;
            ShowTextPopup();
        }

        /// <summary>
        /// Same pattern: select lstBarcode, then toggle its popup.
        /// </summary>
        private void ctlBarcode_PopupOpened(object sender, EventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstBarcode;
            ShowBarcodePopup();
        }

        /// <summary>
        /// Same pattern for the two-dimension code item.
        /// </summary>
        private void ctlTwoDimensionCode_PopupOpened(object sender, EventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstTwoDimensionCode;
            ShowTwoDimensionCodePopup();
        }

        /// <summary>
        /// Same pattern for the composite symbol item.
        /// </summary>
        private void ctlCompositeSymbol_PopupOpened(object sender, EventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstCompositeSymbol;
            ShowCompositeSymbolPopup();
        }

        /// <summary>
        /// Same pattern for the graphic item.
        /// </summary>
        private void ctlGraphic_PopupOpened(object sender, EventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstGraphic;
            ShowGraphicPopup();
        }

        /// <summary>
        /// Same pattern for the shape item.
        /// </summary>
        private void ctlShape_PopupOpened(object sender, EventArgs e)
        {
            this.lstObjects.SelectedItem = this.lstShape;
            ShowShapePopup();
        }

        /// <summary>
        /// オプション変更イベント
        /// </summary>
        private void App_OptionChanged()
        {
            // An option change can collapse the selected item. Example: leaving advanced mode
            // while lstCommand is selected collapses it, so the selection returns to the pointer
            // item.
            ShowObjects();
            ListBoxEditItem oListBoxEditItem = this.lstObjects.SelectedItem as ListBoxEditItem;
            if (oListBoxEditItem != null && oListBoxEditItem.Visibility == System.Windows.Visibility.Collapsed)
            {
                ChangeSelect();
            }
        }

        /// <summary>
        /// プリンタドライバ情報変更イベント
        /// </summary>
        private void Design_PrinterChanged(object sender, EventArgs e)
        {
            // After a printer change only visibility is refreshed; unlike an option change, the
            // current selection is not reset here.
            ShowObjects();
        }
    }
}
