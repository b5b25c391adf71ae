/*
 * Six insertion popups, one per object kind (barcode, graphic, shape, text, composite symbol,
 * two-dimension code), turn a list choice into an insertion mode. Each constructor builds its XAML
 * content and then hides or disables list entries depending on the application edition, the file
 * type or the device settings. Pressing Return or releasing a mouse button over the list calls
 * DoItemSelection. That method reads the selected ListBoxEditItem, maps its ObjectBarItem content
 * to an EnumMouseClickMode value and closes the popup. Writing Manager.Design.MouseClickMode is
 * the only state these popups change outside themselves, and a popup closes only after it has
 * written one.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    #region Barcode Popup

    /// <summary>Barcode 오브젝트 Popup 입니다.</summary>
    public partial class BarcodePopup : PopupBase
    {
        /// <summary>Barcode 오브젝트 Popup 의 새 인스턴스를 생성합니다.</summary>
        public BarcodePopup(UIElement oOpenSourceElement)
            : base(oOpenSourceElement)
        {
            // InitializeComponent has to run before the checks below, because the list entries
            // they hide or disable are created by it.
            InitializeComponent();

            // Basic mode hides the three advanced barcode entries completely, so they take no room
            // in the list.
            if (Manager.App.IsBasicMode)
            {
                this.lstGS1Databar.Visibility = Visibility.Collapsed;
                this.lstGS1_128.Visibility = Visibility.Collapsed;
                this.lstCode128.Visibility = Visibility.Collapsed;                
            }

            // Compact edition keeps these entries in place but disabled. Both checks run, so basic
            // mode together with compact edition leaves them hidden and disabled.
            if (Manager.App.IsCompactEdition)
            {
                this.lstGS1Databar.IsEnabled = false;
                this.lstGS1_128.IsEnabled = false;
                this.lstCode128.IsEnabled = false;                
            }

            // Any exception while reading the device type is swallowed. The entries then stay as
            // the edition checks left them, and the popup still opens.
            try
            {
                // GS1 Databar stays visible only for the TelriviaPrinter device type. For any
                // other device it is hidden, even outside basic mode.
                if (Manager.Design.Settings.DeviceType != Common.Design.EnumDeviceType.TelriviaPrinter)
                {
                    this.lstGS1Databar.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {

            }
        }

        /// <summary>선택된 항목 작업을 실행합니다.</summary>
        private void DoItemSelection()
        {
            // The selection is unwrapped with two safe casts: the selected entry must be a
            // ListBoxEditItem and its Content an ObjectBarItem. Otherwise oItem is null.
            ObjectBarItem oItem = ((lstItems.SelectedItem as DevExpress.Xpf.Editors.ListBoxEditItem)?.Content as ObjectBarItem);
            
            // If nothing is selected, the content has the wrong type or the item is disabled, the
            // method returns here. The mode is not changed and the popup stays open.
            if (oItem == null || oItem.IsEnabled == false)
            {
                return;
            }

            // Items are matched by reference against the named controls. A new entry needs its own
            // branch here, or it falls through to the final else.
            if (oItem == this.ctlPaste)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertBarcodePaste;
            }
            else if (oItem == this.ctlInput)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertBarcodeInput;
            }
            else if (oItem == this.ctlGS1Databar)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertBarcodeGS1Databar;
            }
            else if (oItem == this.ctlGS1_128)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertBarcodeGS1_128;
            }
            else if (oItem == this.ctlCode128)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertBarcodeCode128;
            }
            else
            {
                // An unmatched item leaves the current mouse click mode as it was and keeps the
                // popup open.
                return;
            }            

            // This line is reached only on paths that set a mode, so the popup never closes
            // without one being chosen.
            this.Close();
        }

        /// <summary>컨트롤 포커스를 설정합니다.</summary>
        protected override void OnOpened(EventArgs e)
        {
            // Focus goes to the first entry when the popup opens, so keyboard input reaches the
            // list and Return can pick an item without the mouse.
            this.ctlPaste.Focus();

            base.OnOpened(e);
        }

        /// <summary>미리보기 키 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only Return triggers a selection. Other keys, such as the arrows, only move the list
            // selection that DoItemSelection later reads.
            if (e.Key == Key.Return)
            {
                DoItemSelection();
            }
        }

        /// <summary>미리보기 마우스 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button release runs the selection, even over the entry that is already
            // selected. DoItemSelection reads the current SelectedItem, not the event source.
            DoItemSelection();
        }
    }

    #endregion

    #region Graphic Popup

    /// <summary>Graphic 오브젝트 Popup 입니다.</summary>
    public partial class GraphicPopup : PopupBase
    {
        /// <summary>Graphic 오브젝트 Popup 의 새 인스턴스를 생성합니다.</summary>
        /// <param name="oOpenSourceElement">이 컨트롤을 연 소스 요소입니다.</param>
        public GraphicPopup(UIElement oOpenSourceElement)
            : base(oOpenSourceElement)
        {
            InitializeComponent();

            // Compact edition disables the Call and Input entries and leaves Paste usable.
            if (Manager.App.IsCompactEdition)
            {
                this.lstCall.IsEnabled = false;
                this.lstInput.IsEnabled = false;
            }

            // Input is hidden only for layout files. The else branch makes it visible again, so
            // its visibility depends only on the current file type.
            if (Manager.File.FileType == EnumFileType.Layout)
            {
                this.lstInput.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lstInput.Visibility = Visibility.Visible;
            }            
        }

        /// <summary>선택된 항목 작업을 실행합니다.</summary>
        private void DoItemSelection()
        {
            // The same two-step cast as in the barcode popup applies here. A non-matching
            // selection ends as null and is ignored.
            ObjectBarItem oItem = ((lstItems.SelectedItem as DevExpress.Xpf.Editors.ListBoxEditItem)?.Content as ObjectBarItem);

            if (oItem == null || oItem.IsEnabled == false)
            {
                return;
            }

            if (oItem == this.ctlPaste)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertGraphicPaste;
            }
            else if (oItem == this.ctlCall)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertGraphicCall;
            }
            else if (oItem == this.ctlInput)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertGraphicInput;
            }
            else
            {
                // Any other item keeps the popup open and leaves the mode unchanged.
                return;
            }           

            this.Close();
        }

        /// <summary>컨트롤 포커스를 설정합니다.</summary>
        protected override void OnOpened(EventArgs e)
        {
            // Paste is the first entry, so it gets focus so that Return works at once.
            this.ctlPaste.Focus();

            base.OnOpened(e);
        }

        /// <summary>미리보기 키 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoItemSelection();
            }
        }

        /// <summary>미리보기 마우스 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DoItemSelection();
        }
    }

    #endregion

    #region Shape Popup

    /// <summary>Shape 오브젝트 Popup 입니다.</summary>
    public partial class ShapePopup : PopupBase
    {
        /// <summary>Shape 오브젝트 Popup 의 새 인스턴스를 생성합니다.</summary>
        /// <param name="oOpenSourceElement">이 컨트롤을 연 소스 요소입니다.</param>
        public ShapePopup(UIElement oOpenSourceElement)
            : base(oOpenSourceElement)
        {
            // Shape entries have no edition or file type limits, so all four stay as the XAML
            // defines them.
            InitializeComponent();
        }

        /// <summary>선택된 항목 작업을 실행합니다.</summary>
        private void DoItemSelection()
        {
            ObjectBarItem oItem = ((lstItems.SelectedItem as DevExpress.Xpf.Editors.ListBoxEditItem)?.Content as ObjectBarItem);

            if (oItem == null || oItem.IsEnabled == false)
            {
                return;
            }

            // Line, Rectangle, Triangle and Circle each map to their own insert mode. Anything
            // else is ignored by the final else.
            if (oItem == this.ctlLine)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertLine;
            }
            else if (oItem == this.ctlRectangle)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertRectangle;
            }
            else if (oItem == this.ctlTriangle)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTriangle;
            }
            else if (oItem == this.ctlCircle)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertCircle;
            }
            else
            {
                return;
            }           

            this.Close();
        }

        /// <summary>컨트롤 포커스를 설정합니다.</summary>
        protected override void OnOpened(EventArgs e)
        {
            // Line gets the initial focus here because this popup has no Paste entry.
            this.ctlLine.Focus();

            base.OnOpened(e);
        }

        /// <summary>미리보기 키 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoItemSelection();
            }
        }

        /// <summary>미리보기 마우스 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DoItemSelection();
        }
    }

    #endregion

    #region Text Popup

    /// <summary>Text 오브젝트 Popup 입니다.</summary>
    public partial class TextPopup : PopupBase
    {
        /// <summary>Text 오브젝트 Popup 의 새 인스턴스를 생성합니다.</summary>
        /// <param name="oOpenSourceElement">이 컨트롤을 연 소스 요소입니다.</param>
        public TextPopup(UIElement oOpenSourceElement)
            : base(oOpenSourceElement)
        {
            InitializeComponent();

            // Compact edition disables the Sequence and DateTime entries, while Paste and Input
            // stay available.
            if (Manager.App.IsCompactEdition)
            {
                this.lstSequence.IsEnabled = false;
                this.lstDateTime.IsEnabled = false;
            }
        }

        /// <summary>선택된 항목 작업을 실행합니다.</summary>
        private void DoItemSelection()
        {
            ObjectBarItem oItem = ((lstItems.SelectedItem as DevExpress.Xpf.Editors.ListBoxEditItem)?.Content as ObjectBarItem);

            if (oItem == null || oItem.IsEnabled == false)
            {
                return;
            }

            if (oItem == this.ctlPaste)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTextPaste;
            }
            else if (oItem == this.ctlInput)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTextInput;
            }
            else if (oItem == this.ctlSequence)
            {
                // Sequence and DateTime can only be reached here when they are enabled, because
                // disabled items were rejected above.
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTextSequence;
            }
            else if (oItem == this.ctlDateTime)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTextDateTime;
            }
            else
            {
                return;
            }          

            this.Close();
        }

        /// <summary>컨트롤 포커스를 설정합니다.</summary>
        protected override void OnOpened(EventArgs e)
        {
            this.ctlPaste.Focus();

            base.OnOpened(e);
        }

        /// <summary>미리보기 키 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoItemSelection();
            }
        }

        /// <summary>미리보기 마우스 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DoItemSelection();
        }
    }

    #endregion

    #region CompositeSymbol Popup

    /// <summary>CompositeSymbol 오브젝트 Popup 입니다.</summary>
    public partial class CompositeSymbolPopup : PopupBase
    {
        /// <summary>CompositeSymbol 오브젝트 Popup 의 새 인스턴스를 생성합니다.</summary>
        public CompositeSymbolPopup(UIElement oOpenSourceElement)
            : base(oOpenSourceElement)
        {
            // No entries are hidden or disabled in this popup. Only Paste and Input map to a mode.
            InitializeComponent();
        }

        /// <summary>선택된 항목 작업을 실행합니다.</summary>
        private void DoItemSelection()
        {
            ObjectBarItem oItem = ((lstItems.SelectedItem as DevExpress.Xpf.Editors.ListBoxEditItem)?.Content as ObjectBarItem);

            if (oItem == null || oItem.IsEnabled == false)
            {
                return;
            }

            if (oItem == this.ctlPaste)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertCompositeSymbolPaste;
            }
            else if (oItem == this.ctlInput)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertCompositeSymbolInput;
            }
            else
            {
                // Any other selection leaves the popup open without changing the mode.
                return;
            }

            this.Close();
        }

        /// <summary>컨트롤 포커스를 설정합니다.</summary>
        protected override void OnOpened(EventArgs e)
        {
            this.ctlPaste.Focus();

            base.OnOpened(e);
        }

        /// <summary>미리보기 키 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoItemSelection();
            }
        }

        /// <summary>미리보기 마우스 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            DoItemSelection();
        }
    }

    #endregion

    #region TwoDimensionCode Popup    

    /// <summary>TwoDimensionCode 오브젝트 Popup 입니다.</summary>
    public partial class TwoDimensionCodePopup : PopupBase
    {
        /// <summary>TwoDimensionCode 오브젝트 Popup 의 새 인스턴스를 생성합니다.</summary>
        public TwoDimensionCodePopup(UIElement oOpenSourceElement)
            : base(oOpenSourceElement)
        {
            // As with the composite symbol popup, both entries stay enabled in every edition.
            InitializeComponent();
        }

        /// <summary>선택된 항목 작업을 실행합니다.</summary>
        private void DoItemSelection()
        {
            ObjectBarItem oItem = ((lstItems.SelectedItem as DevExpress.Xpf.Editors.ListBoxEditItem)?.Content as ObjectBarItem);

            if (oItem == null || oItem.IsEnabled == false)
            {
                return;
            }

            if (oItem == this.ctlPaste)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTwoDimensionCodePaste;
            }
            else if (oItem == this.ctlInput)
            {
                Manager.Design.MouseClickMode = EnumMouseClickMode.InsertTwoDimensionCodeInput;
            }
            else
            {
                // An unmatched selection returns before Close, so the popup stays open.
                return;
            }   

            this.Close();
        }

        /// <summary>컨트롤 포커스를 설정합니다.</summary>
        protected override void OnOpened(EventArgs e)
        {
            this.ctlPaste.Focus();

            base.OnOpened(e);
        }

        /// <summary>미리보기 키 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoItemSelection();
            }
        }

        /// <summary>미리보기 마우스 업 이벤트 처리기 입니다.</summary>
        private void lstItems_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // This runs the same selection path as the other popups, for any mouse button release
            // over the list.
            DoItemSelection();
        }
    }

    #endregion
}
