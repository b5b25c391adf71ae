/*
 * Shows a command object on the design surface as a bordered caption whose color comes from
 * GetColor. The constructor allows variable drops, horizontal moves and rotation, gives no resize
 * handles and draws once. Every redraw goes through Show, which is called on placement, refresh,
 * printer change and any data property change except CanMouseOperation. In edit mode Show runs
 * CheckError, which also sets or clears the error tooltip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class CommandShape : AreaShapeBase, IDisposable
    {
        /// <summary>
        /// One lock shared by all CommandShape instances; only the InitializeComponent calls are
        /// serialized by it.
        /// </summary>
        private static object m_oLockObject;

        static CommandShape()
        {
            m_oLockObject = new object();
        }

        public CommandShape(CommandViewModelBase oCommandViewModel, DesignViewModelBase oViewModel) :
            base(EnumShapeType.Command, oCommandViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
        {
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            this.DataContext = oCommandViewModel;

            this.CanDropVariable = true;
            this.CanMoveX = true;
            this.CanRotate = true;
            // No resize handles: the shape can be moved and rotated but not resized by dragging.
            this.ResizeHandle = EnumResizeHandle.None;

            this.Show();
        }

        private CommandViewModelBase ViewModel
        {
            get
            {
                return this.DataContext as CommandViewModelBase;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void OnPlaced(bool bCreatingNew)
        {
            this.Show();
        }

        public override void OnRefresh()
        {
            this.Show();
        }

        protected override void OnPrinterChanged()
        {
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                this.Show();
            }

            base.OnPrinterChanged();
        }

        private void Show()
        {
            // Nothing is drawn while the data is initializing or before placement; OnPlaced calls
            // Show again.
            if (ViewModel.MyData.IsBeginingInit)
            {
                return;
            }

            if (!IsPlaced)
            {
                return;
            }

            Boolean bHasError = false;
            if (ViewModel.IsEditMode)
            {
                bHasError = this.CheckError();
            }

            Color shapeColor, backgroundColor;
            Color redColor, redErrorColor;
            Boolean bOverlayBack;

            this.GetColor(bHasError, ViewModel.MyData.HasGlobalDataReference, out shapeColor, out backgroundColor, out redColor, out redErrorColor, out bOverlayBack);

            // One brush serves both the border and the caption, so both always show the same
            // color.
            var oBrush = new SolidColorBrush(shapeColor);

            this.brdShape.BorderBrush = oBrush;
            this.lblCaption.Foreground = oBrush;
        }

        private Boolean CheckError()
        {
            var oErrors = new UniqueList<String>();

            String sErrorReason;

            // A data-variable command is checked only by its location in the print area; other
            // commands are checked by their full rectangle.
            if (ViewModel.MyData.IsDataVariable)
            {
                if (!this.CheckLocationInPrintArea(out sErrorReason))
                {
                    oErrors.AddItem(sErrorReason);
                }
            }
            else if (!this.CheckRectInPrintArea(out sErrorReason))
            {
                oErrors.AddItem(sErrorReason);
            }

            // The variable and file-data checks depend on separate flags, so both can run and add
            // reasons for the same object.
            if (ViewModel.MyData.IsDataVariable && !ViewModel.CheckVariable(out sErrorReason))
            {
                oErrors.AddItem(sErrorReason);
            }

            if (ViewModel.MyData.IsDataFile && !ViewModel.CheckFileData(out sErrorReason))
            { 
                oErrors.AddItem(sErrorReason);
            }

            if (!this.ViewModel.CheckPrintCondition(out sErrorReason))
            {
                oErrors.AddItem(sErrorReason);
            }

            // With any reasons, the tooltip is built from the list's text and the method returns
            // true; otherwise the tooltip is cleared.
            if (oErrors.Count > 0)
            {
                this.ViewModel.ToolTip = this.CreateErrorTip(oErrors.ToString());
                return true;
            }

            this.ViewModel.ToolTip = null;

            return false;
        }

        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);
            // Only CanMouseOperation skips the redraw; every other property name, size changes
            // included, calls Show.
            if (e.PropertyName == "CanMouseOperation")
            {
                return;
            }

            this.Show();
        }
    }
}
