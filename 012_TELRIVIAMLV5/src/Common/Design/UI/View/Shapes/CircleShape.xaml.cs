/*
 * Draws a circle area shape on the design surface, and through a static helper builds a standalone
 * element for printing. The constructor fills in missing line and background colors, turns the
 * background off on color-printer devices, sets the edit capabilities and draws once. Every redraw
 * goes through Show. Show runs on placement, refresh, printer change and data or color property
 * changes. It picks colors by device type, draws through ctlBaseContent, reapplies the overlays
 * and sizes canvas1. Color-change handlers are removed and re-added on placement and load, and
 * removed on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class CircleShape : AreaShapeBase, IDisposable
    {
        /// <summary>
        /// Remembers whether the previous Show asked for the back-object overlay, so the overlay is
        /// still requested once after it turns off. For example, bOverlayBack true, then false,
        /// then false passes true, true, false to ShowOverlay.
        /// </summary>
        private bool m_bReverse;
        /// <summary>
        /// Snapshot of the device type taken at construction and returned by DeviceType. Show and
        /// ShowOverlay read the current m_oViewModel.Settings.DeviceType instead.
        /// </summary>
        private EnumDeviceType m_oDeviceType;

        /// <summary>
        /// One lock shared by all CircleShape instances; only the InitializeComponent calls are
        /// serialized by it.
        /// </summary>
        private static object m_oLockObject;

        static CircleShape()
        {
            m_oLockObject = new object();
        }

        public CircleShape(CircleViewModelBase oCircleViewModel, DesignViewModelBase oViewModel) :
            base(EnumShapeType.Circle, oCircleViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
        {
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            m_oDeviceType = oViewModel.Settings.DeviceType;
            this.DataContext = oCircleViewModel;

            m_bReverse = false;

            // This writes to the passed view model's data itself, so on color printers the object
            // loses its background setting for every later user of that data.
            if (oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                oCircleViewModel.MyData.IsBackground = false;
            }


            // Show, OnPlaced and the Loaded/Unloaded handlers dereference both color objects
            // without null checks, so they must be filled in here.
            if (oCircleViewModel.MyData.LineColor == null)
            {
                oCircleViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Black);
            }

            if (oCircleViewModel.MyData.BackGroundColor == null)
            {
                oCircleViewModel.MyData.BackGroundColor = new ObjectColorSettings(Colors.Transparent);
            }

            this.CanDropVariable = false;
            this.CanMoveX = true;
            this.CanRotate = true;
            this.ResizeHandle = EnumResizeHandle.All;

            // Show returns early while the data is initializing or before the shape is placed, so
            // this call may draw nothing; OnPlaced draws again once placed.
            this.Show();
        }

        /// <summary>
        /// Yields null if DataContext has been set to anything other than a CircleViewModelBase.
        /// </summary>
        public CircleViewModelBase ViewModel
        {
            get
            {
                return this.DataContext as CircleViewModelBase;
            }
        }

        /// <summary>
        /// When this is false, GetAreaShapeBrush returns null and Show collapses the shape.
        /// </summary>
        public override bool IsEnableObject
        {
            get
            {
                return (this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview);
            }
        }

        public EnumDeviceType DeviceType
        {
            get
            {
                return m_oDeviceType;
            }
        }       

        public override UIElementCollection ShapeContents
        {
            get
            {
                return base.ShapeContents;
            }
        }

        /// <summary>
        /// Builds a temporary shape from ObjectData, places it at the origin with the data's
        /// rectangle and rotation, and forces a draw. It then moves canvas1 into a new Grid of the
        /// same size. The shape is disposed when the using block ends, but canvas1 lives on as the
        /// grid's child.
        /// </summary>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Circle ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            using (CircleShape oShape = new CircleShape(new CircleViewModelBase(ObjectData), oDesignViewModel))
            {
                oShape.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oShape.OnRefresh();
                
                // Save out Grid Place
                oRelativeShapePlace = oShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                // Create each Grid
                Grid oGrid = new Grid() { Height = oShape.Height, Width = oShape.Width };
                oGrid.BeginInit();

                // A WPF element can have only one parent, so canvas1 is released from the shape's
                // contents before it is added to the grid.
                oShape.ShapeContents.Clear();
                oGrid.Children.Add(oShape.canvas1);

                // The shape's transform objects are added to new groups as they are, not cloned.
                TransformGroup m_oTransLayoutGroup = new TransformGroup();
                if (oShape.LayoutTransform != null)
                {
                    m_oTransLayoutGroup.Children.Add(oShape.LayoutTransform);
                }
                oGrid.LayoutTransform = m_oTransLayoutGroup;

                // TransformGroup applies its children in order: the shape's own transform, then
                // the sheet rotation, then the mirror. For example, a point at (10,0) rotated 180
                // becomes (-10,0), and mirroring then gives (10,0).
                TransformGroup m_oTransGroup = new TransformGroup();
                if (oShape.RenderTransform != null)
                {
                    m_oTransGroup.Children.Add(oShape.RenderTransform);
                }
                // These transforms use the grid's render origin; oRelativeShapePlace was computed
                // above from the same two flags.
                if (bIsSheetRotated)
                {
                    m_oTransGroup.Children.Add(new RotateTransform(180));
                }
                if (bIsMirrorRotated)
                {
                    m_oTransGroup.Children.Add(new ScaleTransform(-1, 1));
                }
                oGrid.RenderTransform = m_oTransGroup;
                oGrid.EndInit();

                oUI = oGrid;
            }
        }        

        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // The old clip and both red overlays are cleared first, so they do not linger when
            // GetOverlayClip now returns null for them.
            ctlBaseContent.Clip = null;

            HideRedOverlay();
            HideRedErrorOverlay();

            Geometry oGClip;
            Geometry oGRed;
            Geometry oGRedError;
            Geometry oGBack;
            Geometry oGClipForColor;

            GetOverlayClip(out oGClip, out oGBack, out oGRed, out oGRedError, out oGClipForColor);

            ctlBaseContent.Clip = oGClip;

            if (oGRed != null) { ShowRedOverlay(oGRed); }
            if (oGRedError != null) { ShowRedErrorOverlay(oGRedError); }

            // The color clip is applied to the whole control only outside edit mode on
            // color-printer devices.
            if (!ObjectViewModel.IsEditMode && m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.Clip = oGClipForColor;
            }

            if (bBack)
            {
                ShowBackObjectsOverlay();
            }

            if (bFrontReverse)
            {
                ShowFrontReverseObjects();
            }
        }

        public override Brush GetAreaShapeBrush()
        {
            if (!this.IsEnableObject)
            {
                return null;
            }

            // Wraps the live DrawingGroup held by ctlBaseContent rather than a snapshot of it.
            return new DrawingBrush(DrawGroup);
        }

        public override DrawingGroup DrawGroup
        {
            get
            {
                return ctlBaseContent.DrawGroup;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Handlers are detached while Show runs, so color changes raised during drawing cannot
        /// call back into Show. The remove-then-add pair leaves exactly one subscription per color
        /// object.
        /// </summary>
        protected override void OnPlaced(bool bCreatingNew)
        {
            ViewModel.MyData.LineColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
            this.Show();
            ViewModel.MyData.LineColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
        }

        public override void OnRefresh()
        {
            this.Show();
        }

        protected override void OnPrinterChanged()
        {
            // Redraws only once a printer is set; the base handler runs after the redraw in both
            // cases.
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                this.Show();
            }

            base.OnPrinterChanged();
        }

        private void Show()
        {
            // Any exception thrown while drawing stops Show without reaching the caller.
            try
            {
                if (ViewModel.MyData.IsBeginingInit)
                {
                    return;
                }

                if (!IsPlaced)
                {
                    return;
                }

                // The shape is made visible first. When it is disabled and nothing has been drawn
                // yet, Show returns visible. Otherwise it collapses the shape but still redraws.
                this.Visibility = Visibility.Visible;
                if (!this.IsEnableObject)
                {
                    if (ctlBaseContent.DrawGroup == null)
                    {
                        return;
                    }
                    this.Visibility = Visibility.Collapsed;
                }

                Boolean bHasError = false;
                // Errors are checked only in edit mode; CheckError also sets or clears the
                // tooltip.
                if (ViewModel.IsEditMode)
                {
                    bHasError = this.CheckError();
                }                

                Color shapeColor, backgroundColor;
                Color redColor, redErrorColor;
                Boolean bOverlayBack;

                // Printer devices take all colors from GetColor. Other devices use the print
                // colors of the line and background color objects directly, never overlay the back
                // objects, and show status from the object attribute.
                if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {                  
                    this.GetColor(bHasError, ViewModel.MyData.HasGlobalDataReference, out shapeColor, out backgroundColor, out redColor, out redErrorColor, out bOverlayBack);
                }
                else
                {
                    bOverlayBack = false;
                    EnumAttributeType oAttributeType = base.GetObjectAttribute(bHasError, ViewModel.MyData.HasGlobalInfoReference);
                    shapeColor = ViewModel.MyData.LineColor.PrintColor;
                    redColor = ViewModel.MyData.LineColor.PrintColor;
                    backgroundColor = ViewModel.MyData.BackGroundColor.PrintColor;
                    redErrorColor = ViewModel.MyData.BackGroundColor.PrintColor;

                    this.DisplayColorObjectStatus(oAttributeType, false, false);
                }                

                ctlBaseContent.Show(this, shapeColor, backgroundColor);

                // The front-reverse overlay is always requested; the back overlay follows the rule
                // kept in m_bReverse.
                ShowOverlay(bOverlayBack || m_bReverse, true);
                m_bReverse = bOverlayBack;

                // The canvas is sized to the shape's pixel size and pinned top-left.
                canvas1.Width = this.PixelWidth;
                canvas1.Height = this.PixelHeight;
                canvas1.VerticalAlignment = VerticalAlignment.Top;
                canvas1.HorizontalAlignment = HorizontalAlignment.Left;
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Collects failure reasons from the print-area check, the color-variable check
        /// (color-printer devices only) and the print-condition check. With any reasons, the
        /// tooltip is built from the list and the method returns true; otherwise the tooltip is
        /// cleared.
        /// </summary>
        private Boolean CheckError()
        {
            var oErrors = new UniqueList<String>();

            String sErrorReason;

            if (!this.CheckRectInPrintArea(out sErrorReason))
            {
                oErrors.AddItem(sErrorReason);
            }

            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter && !ViewModel.CheckColorVariable(out sErrorReason))
            {
                oErrors.AddItem(sErrorReason);
            }

            if (!this.ViewModel.CheckPrintCondition(out sErrorReason))
            {
                oErrors.AddItem(sErrorReason);
            }

            if (oErrors.Count > 0)
            {
                this.ViewModel.ToolTip = this.CreateErrorTip(oErrors.ToString());
                return true;
            }

            this.ViewModel.ToolTip = null;

            return false;
        }

      /// <summary>
      /// Removing before adding keeps one handler per color object, however often the control is
      /// loaded.
      /// </summary>
      private void CircleShape_Loaded(object sender, RoutedEventArgs e)
      {
         ViewModel.MyData.LineColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
         ViewModel.MyData.BackGroundColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
         ViewModel.MyData.LineColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
         ViewModel.MyData.BackGroundColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
      }
      private void CircleShape_Unloaded(object sender, RoutedEventArgs e)
      {
         ViewModel.MyData.LineColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
         ViewModel.MyData.BackGroundColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
      }
      /// <summary>
      /// The base handler always runs first. Mouse-operation and size property names stop there, so
      /// for example a "Width" change does not redraw. Any other name, including changes from the
      /// two color objects, calls Show.
      /// </summary>
      protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "CanMouseOperation":
                case "Width":
                case "Height":
                case "AreaShapeWidth":
                case "AreaShapeHeight":
                    return;

                default:
                    break;
            }

            this.Show();
        }
    }
}
