/*
 * Draws a selection frame, a print-position marker and eight resize thumbs around a WPF element,
 * and turns thumb drags into a resize. The Update methods store the scale, rotations, visible
 * handles or print offset and call Render. Render rebuilds sizes, brushes, visibility and cursors,
 * and ArrangeOverride places the pieces around the element. A drag runs DragStarted, then one
 * DragDelta handler per step; each handler builds a preview rectangle relative to the element and
 * passes it to ShowResizingFrame. ShowResizingFrame clamps that rectangle to ResizeMinRect, stores
 * it, draws it in a separate FrameAdorner and raises Resizing. DragCompleted removes the preview
 * and, unless Escape cancelled the drag, applies the stored rectangle through IShapeAdornerTarget
 * or by changing the element's Canvas position and size.
 */
namespace TELRIVIA.MLV5.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using TELRIVIA.MLV5.Common.Design;

    public class ShapeAdorner : System.Windows.Documents.Adorner
    {
        #region Member variable

        // Adorner size
        public const double BorderThickness = 6;
        /// <summary>
        /// BorderThickness above and this value are screen-sized units; Render and ArrangeOverride
        /// divide them by m_nScale. At scale 2 the selection border, print marker and thumbs are
        /// therefore 3 units across, and each thumb outline is 0.5.
        /// </summary>
        public const double HandleThickness = 1;

        /// <summary>
        /// Holds the ten visuals created in Initialize, in insertion order: selection border first,
        /// then the eight thumbs, then the print marker last. WPF draws later children above
        /// earlier ones, so the marker lies over the thumbs.
        /// </summary>
        private VisualCollection m_oVisualChildren = null;

        // Adorner
        private Border m_oSelectionBorder = null;
        private Border m_oPrintPosition = null;
        private ShapeThumb m_oTopLeft = null;
        private ShapeThumb m_oTopCenter = null;
        private ShapeThumb m_oTopRight = null;
        private ShapeThumb m_oMiddleLeft = null;
        private ShapeThumb m_oMiddleRight = null;
        private ShapeThumb m_oBottomLeft = null;
        private ShapeThumb m_oBottomCenter = null;
        private ShapeThumb m_oBottomRight = null;

        // Print position
        private Point m_oPrintLocation = new Point(0, 0);

        /// <summary>
        /// Zoom factor. ArrangeOverride skips all arranging while it is zero or negative, and every
        /// size built in Render is divided by it.
        /// </summary>
        private double m_nScale = 1;
        /// <summary>
        /// Bit flags of the handles to show. GetHandleVisibility shows a thumb only when all bits
        /// of its own flag are set here.
        /// </summary>
        private EnumResizeHandle m_eHandle = EnumResizeHandle.All;

        // Rotation
        private EnumRotation m_eSheetRotation = EnumRotation.Rotation0;
        /// <summary>
        /// Each of these rotations matters only at 90 or 270 degrees. Render uses both to swap
        /// cursors, and EnforceSize uses the shape rotation to swap the parent's width and height
        /// when capping the element's maximum size.
        /// </summary>
        private EnumRotation m_eShapeRotation = EnumRotation.Rotation0;

        /// <summary>
        /// When false, EnforceSize still fixes an auto Width or Height but leaves MaxWidth and
        /// MaxHeight untouched.
        /// </summary>
        private bool m_bCanSetMax = true;

        // Resizing
        private ShapeThumb m_oResizingThumb = null;

        /// <summary>
        /// Tracks whether m_oResizingAdorner is currently in the adorner layer. ShowResizingFrame
        /// uses it to add the frame once per drag, and HideResizingFrame uses it to remove the
        /// frame only if it was added.
        /// </summary>
        private bool m_bAddResizingAdorner = false;
        private FrameAdorner m_oResizingAdorner = null;
        /// <summary>
        /// Last preview rectangle and handle passed to ShowResizingFrame. The rectangle is relative
        /// to the element's top-left corner, and DragCompleted applies it.
        /// </summary>
        private Rect m_oResizingRect;
        private EnumResizeHandle m_eResizingHandle;

        /// <summary>
        /// Set by Escape during a drag and cleared by DragStarted. While true, DragCompleted hides
        /// the preview without resizing.
        /// </summary>
        private bool m_bCancelResizing = false;

        #endregion

        #region Event

        /// <summary>
        /// Raised from ShowResizingFrame on each preview update, with the size-clamped rectangle
        /// relative to the element. It is not raised when no adorner layer is found.
        /// </summary>
        public event EventHandler<ResizingEventArgs> Resizing;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves m_bCanSetMax true. Neither constructor calls Render, so thumb sizes, brushes,
        /// visibility and cursors are first set by one of the Update methods.
        /// </summary>
        public ShapeAdorner(FrameworkElement oAdornedElement) : base(oAdornedElement)
        {
            this.Initialize();

            // Resizing adorner
            m_oResizingAdorner = new FrameAdorner(oAdornedElement, EnumFrameAdorner.SelectingArea);

            this.KeyDown += this.ShapeAdorner_KeyDown;
        }

        /// <summary>
        /// Same setup as the other constructor, but lets the caller turn off the parent-size cap
        /// that EnforceSize applies on each drag step.
        /// </summary>
        public ShapeAdorner(FrameworkElement oAdornedElement, bool bCanSetMax)
            : base(oAdornedElement)
        {
            m_bCanSetMax = bCanSetMax;

            this.Initialize();

            // Resizing adorner
            m_oResizingAdorner = new FrameAdorner(oAdornedElement, EnumFrameAdorner.SelectingArea);

            this.KeyDown += this.ShapeAdorner_KeyDown;
        }

        #endregion

        #region Property

        /// <summary>
        /// True when the pointer is over any one of the eight resize thumbs. The selection border
        /// and print marker are not hit-test visible and never count.
        /// </summary>
        public bool IsHandleMouseOver
        {
            get
            {
                if (m_oTopLeft.IsMouseOver == true) return true;
                if (m_oTopCenter.IsMouseOver == true) return true;
                if (m_oTopRight.IsMouseOver == true) return true;
                if (m_oMiddleLeft.IsMouseOver == true) return true;
                if (m_oMiddleRight.IsMouseOver == true) return true;
                if (m_oBottomLeft.IsMouseOver == true) return true;
                if (m_oBottomCenter.IsMouseOver == true) return true;
                if (m_oBottomRight.IsMouseOver == true) return true;

                return false;
            }
        }

        /// <summary>
        /// Only Width and Height are read. The drag handlers use them to keep the fixed edge in
        /// place, and ShowResizingFrame raises the preview size to them. The default value is a
        /// zero-sized Rect, so until it is set only the thumb's own size limits shrinking.
        /// </summary>
        public Rect ResizeMinRect { get; set; }

        #endregion

        #region Override property

        /// <summary>
        /// Matches the ten children added in Initialize; GetVisualChild indexes the same
        /// collection.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return m_oVisualChildren.Count; }
        }

        #endregion

        #region Public function

        /// <summary>
        /// Each single-value Update method stores its value and calls Render, which rebuilds the
        /// pieces and invalidates the visual. Call the setters only after construction, because
        /// Render uses the thumbs that Initialize creates.
        /// </summary>
        public void UpdateScale(double nScale)
        {
            m_nScale = nScale;

            this.Render();
        }

        public void UpdateSheetRotation(EnumRotation eSheetRotation)
        {
            m_eSheetRotation = eSheetRotation;

            this.Render();
        }

        public void UpdateShapeRotation(EnumRotation eShapeRotation)
        {
            m_eShapeRotation = eShapeRotation;

            this.Render();
        }

        public void UpdateHandle(EnumResizeHandle eHandle)
        {
            m_eHandle = eHandle;

            this.Render();
        }

        /// <summary>
        /// Sets all four values and then runs a single Render pass, instead of one pass per setter.
        /// </summary>
        public void UpdateParameter(double nScale, EnumRotation eSheetRotation, EnumRotation eShapeRotation, EnumResizeHandle eHandle)
        {
            m_nScale = nScale;
            m_eSheetRotation = eSheetRotation;
            m_eShapeRotation = eShapeRotation;
            m_eHandle = eHandle;

            this.Render();
        }

        /// <summary>
        /// The marker is arranged at the top-left thumb's spot plus this offset. At exactly (0,0),
        /// Render also fills the top-left thumb green.
        /// </summary>
        public void UpdatePrintPosition(Point oOffSetPoint)
        {
            m_oPrintLocation = oOffSetPoint;

            this.Render();
        }

        #endregion

        #region Override function

        protected override Visual GetVisualChild(int nIndex)
        {
            return m_oVisualChildren[nIndex];
        }

        /// <summary>
        /// Positions the children in the adorned element's coordinate space. It uses the element's
        /// DesiredSize, and uses this adorner's own DesiredSize as the slot size for each thumb and
        /// the marker. The given size is returned unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size oArrangeSize)
        {
            if (m_nScale > 0)
            {
                double nAdornedElementWidth = this.AdornedElement.DesiredSize.Width;
                double nAdornedElementheight = this.AdornedElement.DesiredSize.Height;
                double nHandleWidth = this.DesiredSize.Width;
                double nHandleheight = this.DesiredSize.Height;
                // Example: scale 2 gives an offset of 3. For a 100 by 50 element, the selection
                // border is then arranged at (-3, -3) with size 106 by 56, so its 3-unit band
                // wraps the element.
                double nShapeOffSet = BorderThickness / m_nScale;

                m_oSelectionBorder.Arrange(
                    new Rect(
                        -nShapeOffSet, 
                        -nShapeOffSet, 
                        nAdornedElementWidth + (2 * nShapeOffSet), 
                        nAdornedElementheight + (2 * nShapeOffSet)));

                // The print marker takes the top-left thumb's position shifted by
                // m_oPrintLocation.
                m_oPrintPosition.Arrange(
                    new Rect(
                        -((nHandleWidth + nShapeOffSet) / 2) + m_oPrintLocation.X, 
                        -((nHandleheight + nShapeOffSet) / 2) + m_oPrintLocation.Y, 
                        nHandleWidth, 
                        nHandleheight));

                // Left-column and top-row thumbs sit at -(slot + offset)/2. Centre thumbs use
                // (element size - slot)/2. Right-column and bottom-row thumbs use element size -
                // (slot - offset)/2.
                m_oTopLeft.Arrange(
                    new Rect(
                        -((nHandleWidth + nShapeOffSet) / 2), 
                        -((nHandleheight + nShapeOffSet) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oTopCenter.Arrange(
                    new Rect(
                        ((nAdornedElementWidth - nHandleWidth) / 2), 
                        -((nHandleheight + nShapeOffSet) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oTopRight.Arrange(
                    new Rect(
                        nAdornedElementWidth - ((nHandleWidth - nShapeOffSet) / 2), 
                        -((nHandleheight + nShapeOffSet) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oMiddleLeft.Arrange(
                    new Rect(
                        -((nHandleWidth + nShapeOffSet) / 2), 
                        ((nAdornedElementheight - nHandleheight) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oMiddleRight.Arrange(
                    new Rect(
                        nAdornedElementWidth - ((nHandleWidth - nShapeOffSet) / 2), 
                        ((nAdornedElementheight - nHandleheight) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oBottomLeft.Arrange(
                    new Rect(
                        -((nHandleWidth + nShapeOffSet) / 2), 
                        nAdornedElementheight - ((nHandleheight - nShapeOffSet) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oBottomCenter.Arrange(
                    new Rect(
                        ((nAdornedElementWidth - nHandleWidth) / 2), 
                        nAdornedElementheight - ((nHandleheight - nShapeOffSet) / 2), 
                        nHandleWidth, 
                        nHandleheight));

                m_oBottomRight.Arrange(
                    new Rect(
                        nAdornedElementWidth - ((nHandleWidth - nShapeOffSet) / 2), 
                        nAdornedElementheight - ((nHandleheight - nShapeOffSet) / 2), 
                        nHandleWidth, 
                        nHandleheight));
            }

            return oArrangeSize;
        }

        #endregion

        #region Fuction

        private void Initialize()
        {
            // Created with this adorner as parent, so each visual added below becomes one of its
            // visual children.
            m_oVisualChildren = new VisualCollection(this);

            // Selection
            m_oSelectionBorder = new Border();
            // The border and print marker ignore hit testing, so clicks pass through to the thumbs
            // and the element beneath.
            m_oSelectionBorder.IsHitTestVisible = false;
            m_oVisualChildren.Add(m_oSelectionBorder);

            // Top and Left
            m_oTopLeft = new ShapeThumb();
            // Each thumb has its own DragDelta handler but shares DragStarted and DragCompleted.
            // Those shared handlers work through m_oResizingThumb and the stored preview rectangle
            // rather than through the sender's handle.
            m_oTopLeft.DragDelta += this.HandleTopLeft;
            m_oTopLeft.DragStarted += this.DragStarted;
            m_oTopLeft.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oTopLeft);

            // Top and Center
            m_oTopCenter = new ShapeThumb();
            m_oTopCenter.DragDelta += this.HandleTopCenter;
            m_oTopCenter.DragStarted += this.DragStarted;
            m_oTopCenter.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oTopCenter);

            // Top and Right
            m_oTopRight = new ShapeThumb();
            m_oTopRight.DragDelta += this.HandleTopRight;
            m_oTopRight.DragStarted += this.DragStarted;
            m_oTopRight.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oTopRight);

            // Middle and Left
            m_oMiddleLeft = new ShapeThumb();
            m_oMiddleLeft.DragDelta += this.HandleMiddleLeft;
            m_oMiddleLeft.DragStarted += this.DragStarted;
            m_oMiddleLeft.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oMiddleLeft);

            // Middle and Right
            m_oMiddleRight = new ShapeThumb();
            m_oMiddleRight.DragDelta += this.HandleMiddleRight;
            m_oMiddleRight.DragStarted += this.DragStarted;
            m_oMiddleRight.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oMiddleRight);

            // Bottom and Left
            m_oBottomLeft = new ShapeThumb();
            m_oBottomLeft.DragDelta += this.HandleBottomLeft;
            m_oBottomLeft.DragStarted += this.DragStarted;
            m_oBottomLeft.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oBottomLeft);

            // Bottom and Center
            m_oBottomCenter = new ShapeThumb();
            m_oBottomCenter.DragDelta += this.HandleBottomCenter;
            m_oBottomCenter.DragStarted += this.DragStarted;
            m_oBottomCenter.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oBottomCenter);

            // Bottom and Right
            m_oBottomRight = new ShapeThumb();
            m_oBottomRight.DragDelta += this.HandleBottomRight;
            m_oBottomRight.DragStarted += this.DragStarted;
            m_oBottomRight.DragCompleted += this.DragCompleted;
            m_oVisualChildren.Add(m_oBottomRight);

            // Print position
            m_oPrintPosition = new Border();
            m_oPrintPosition.IsHitTestVisible = false;
            m_oVisualChildren.Add(m_oPrintPosition);
        }

        /// <summary>
        /// Only the frame thickness follows the zoom; the brush is fixed.
        /// </summary>
        private void BuildAdornerSelection(ref Border oBorder)
        {
            oBorder.BeginInit();
            oBorder.BorderThickness = new Thickness(BorderThickness / m_nScale);
            oBorder.BorderBrush = Brushes.PeachPuff;
            oBorder.EndInit();
        }

        /// <summary>
        /// The print marker is a filled square whose side shrinks as the scale grows.
        /// </summary>
        private void BuildAdornerPrintPos(ref Border oBorder)
        {
            oBorder.BeginInit();
            oBorder.Width = oBorder.Height = BorderThickness / m_nScale;
            oBorder.Background = Brushes.SpringGreen;
            oBorder.EndInit();
        }

        /// <summary>
        /// Used for all eight thumbs, edge thumbs included. bPrintPosition picks the green fill
        /// that marks the print position instead of white.
        /// </summary>
        private void BuildAdornerCorner(ref ShapeThumb oCornerThumb, Visibility eVisibility, Cursor oCustomizedCursor, bool bPrintPosition)
        {
            oCornerThumb.BeginInit();
            oCornerThumb.Visibility = eVisibility;
            oCornerThumb.Cursor = oCustomizedCursor;
            oCornerThumb.Height = oCornerThumb.Width = BorderThickness / m_nScale;
            oCornerThumb.Opacity = 1.0;
            oCornerThumb.Border.Background = (bPrintPosition == true) ? Brushes.SpringGreen : Brushes.White;
            oCornerThumb.Border.BorderThickness = new Thickness(HandleThickness / m_nScale);
            oCornerThumb.Border.BorderBrush = Brushes.Black;
            oCornerThumb.EndInit();
        }

        private void EnforceSize(FrameworkElement oAdornedElement)
        {
            // Double.Equals treats NaN as equal to NaN, so this detects an auto Width. The Width
            // is then fixed to the measured size, so the drag handlers can do arithmetic on Width
            // and Height.
            if (oAdornedElement.Width.Equals(Double.NaN))
                oAdornedElement.Width = oAdornedElement.DesiredSize.Width;

            if (oAdornedElement.Height.Equals(Double.NaN))
                oAdornedElement.Height = oAdornedElement.DesiredSize.Height;

            if (m_bCanSetMax == false)
            {
                return;
            }

            // Caps growth to the parent's actual size, and only when the Parent is a
            // FrameworkElement. With the shape turned 90 or 270 degrees, the parent's width caps
            // the element's height and vice versa.
            if (oAdornedElement.Parent is FrameworkElement)
            {
                FrameworkElement oParentElement = (FrameworkElement)oAdornedElement.Parent;
                switch (m_eShapeRotation)
                {
                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:
                        oAdornedElement.MaxHeight = oParentElement.ActualWidth;
                        oAdornedElement.MaxWidth = oParentElement.ActualHeight;
                        break;

                    default:
                        oAdornedElement.MaxHeight = oParentElement.ActualHeight;
                        oAdornedElement.MaxWidth = oParentElement.ActualWidth;
                        break;
                }
            }
        }

        private Visibility GetHandleVisibility(EnumResizeHandle eTarget)
        {
            // Flag test. Example: if m_eHandle holds only TopLeft and BottomRight, then TopCenter
            // returns Collapsed.
            if ((m_eHandle & eTarget) == eTarget)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        private void Render()
        {
            this.BuildAdornerSelection(ref m_oSelectionBorder);
            this.BuildAdornerPrintPos(ref m_oPrintPosition);

            // A sheet rotation of 90 or 270 degrees flips this flag, and so does a shape rotation
            // of 90 or 270. One quarter turn therefore swaps the cursors, while two quarter turns
            // (for example sheet 90 and shape 270) cancel out and restore them.
            bool bIsNormalCursor = true;
            switch (m_eSheetRotation)
            {
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    bIsNormalCursor = bIsNormalCursor.Equals(false);
                    break;
            }
            switch (m_eShapeRotation)
            {
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    bIsNormalCursor = bIsNormalCursor.Equals(false);
                    break;
            }

            // When the print location is (0,0), comparer becomes the top-left thumb, so only that
            // thumb gets the green fill. Otherwise comparer is a new thumb that equals none of the
            // eight, and all eight are white.
            ShapeThumb comparer = new ShapeThumb();
            if (m_oPrintLocation.X == 0 &&
                m_oPrintLocation.Y == 0)
            {
                comparer = m_oTopLeft;
            }

            // Swapped cursors trade NS with WE and NWSE with NESW, so each cursor follows the
            // on-screen direction of its handle after a quarter turn.
            this.BuildAdornerCorner(ref m_oTopLeft, this.GetHandleVisibility(EnumResizeHandle.TopLeft), (bIsNormalCursor == true) ? Cursors.SizeNWSE : Cursors.SizeNESW, m_oTopLeft == comparer);
            this.BuildAdornerCorner(ref m_oTopCenter, this.GetHandleVisibility(EnumResizeHandle.TopCenter), (bIsNormalCursor == true) ? Cursors.SizeNS : Cursors.SizeWE, m_oTopCenter == comparer);
            this.BuildAdornerCorner(ref m_oTopRight, this.GetHandleVisibility(EnumResizeHandle.TopRight), (bIsNormalCursor == true) ? Cursors.SizeNESW : Cursors.SizeNWSE, m_oTopRight == comparer);

            this.BuildAdornerCorner(ref m_oMiddleLeft, this.GetHandleVisibility(EnumResizeHandle.MiddleLeft), (bIsNormalCursor == true) ? Cursors.SizeWE : Cursors.SizeNS, m_oMiddleLeft == comparer);
            this.BuildAdornerCorner(ref m_oMiddleRight, this.GetHandleVisibility(EnumResizeHandle.MiddleRight), (bIsNormalCursor == true) ? Cursors.SizeWE : Cursors.SizeNS, m_oMiddleRight == comparer);

            this.BuildAdornerCorner(ref m_oBottomLeft, this.GetHandleVisibility(EnumResizeHandle.BottomLeft), (bIsNormalCursor == true) ? Cursors.SizeNESW : Cursors.SizeNWSE, m_oBottomLeft == comparer);
            this.BuildAdornerCorner(ref m_oBottomCenter, this.GetHandleVisibility(EnumResizeHandle.BottomCenter), (bIsNormalCursor == true) ? Cursors.SizeNS : Cursors.SizeWE, m_oBottomCenter == comparer);
            this.BuildAdornerCorner(ref m_oBottomRight, this.GetHandleVisibility(EnumResizeHandle.BottomRight), (bIsNormalCursor == true) ? Cursors.SizeNWSE : Cursors.SizeNESW, m_oBottomRight == comparer);

            this.InvalidateVisual();
        }

        private void ShowResizingFrame(Rect oRect, EnumResizeHandle eHandle)
        {
            // The rectangle and handle are recorded before the layer check, and the rectangle is
            // recorded again after the minimum-size clamp. DragCompleted later reads these values.
            m_oResizingRect = oRect;
            m_eResizingHandle = eHandle;

            // The frame adorner is added to the layer on the first call of a drag. If no layer is
            // found, the method returns before clamping, showing or raising Resizing, and only the
            // raw rectangle stays recorded.
            if (m_bAddResizingAdorner == false)
            {
                // Get the AdornerLayer of the element being viewed
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Add(m_oResizingAdorner);
                    m_bAddResizingAdorner = true;
                }
                else
                {
                    return;
                }
            }

            // Minimum width and height limit so that it can't be resized too much that it becomes too small
            if(oRect.Width < this.ResizeMinRect.Width)
            {
                oRect.Width =  this.ResizeMinRect.Width;
            }

            if (oRect.Height < this.ResizeMinRect.Height)
            {
                oRect.Height = this.ResizeMinRect.Height;
            }
            // Stored again so that DragCompleted applies the clamped size, not the raw one.
            m_oResizingRect = oRect;

            // Show Resizing Frame
            m_oResizingAdorner.Show(oRect, m_nScale);

            // fire event
            EventHandler<ResizingEventArgs> oHandler = this.Resizing;
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            if (oHandler != null)
            {
                oHandler.Invoke(this, new ResizingEventArgs(oRect));
            }
        }

        private void HideResizingFrame()
        {
            // The flag is reset even when no layer is found now, so the next drag tries to add the
            // frame again.
            if (m_bAddResizingAdorner == true)
            {
                // Get the AdornerLayer of the element being viewed
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oResizingAdorner);
                }

                m_bAddResizingAdorner = false;
            }
        }

        /// <summary>
        /// Used only by DragStarted, for the preview's starting size. A target supplies PixelSize;
        /// for any other element, Width and Height are read as they stand.
        /// </summary>
        private Size GetPixelSize(FrameworkElement oAdornedElement)
        {
            Size size;

            IShapeAdornerTarget target = oAdornedElement as IShapeAdornerTarget;
            if (target != null)
            {
                size = target.PixelSize;
            }
            else
            {
                size = new Size(oAdornedElement.Width, oAdornedElement.Height);
            }

            return size;
        }

        /// <summary>
        /// For a target this is PixelRect; otherwise it is the Canvas position with Width and
        /// Height. The drag handlers use only its Width and Height for the preview.
        /// </summary>
        private Rect GetPixelRect(FrameworkElement oAdornedElement)
        {
            Rect rect;

            IShapeAdornerTarget target = oAdornedElement as IShapeAdornerTarget;
            if (target != null)
            {
                rect = target.PixelRect;
            }
            else
            {
                double nLeft = Canvas.GetLeft(oAdornedElement);
                double nTop = Canvas.GetTop(oAdornedElement);
                double nWidth = oAdornedElement.Width;
                double nHeight = oAdornedElement.Height;
                // Unset Canvas offsets count as 0, so after this step only a NaN Width or Height
                // yields Rect.Empty.
                if (Double.IsNaN(nLeft)) nLeft = 0;
                if (Double.IsNaN(nTop)) nTop = 0;

                // Decision
                if (Double.IsNaN(nLeft) ||
                    Double.IsNaN(nTop) ||
                    Double.IsNaN(nWidth) ||
                    Double.IsNaN(nHeight))
                    return Rect.Empty;

                rect = new Rect(nLeft, nTop, nWidth, nHeight);
            }

            return rect;
        }

        /// <summary>
        /// Applies the final rectangle on DragCompleted. A target receives the rectangle and handle
        /// as is. Otherwise, Left and Top are offsets added to the element's Canvas position:
        /// dragging the left edge out by 10 gives X = -10 and width +10, which moves Canvas.Left 10
        /// to the left while the right edge stays put.
        /// </summary>
        private void Resize(FrameworkElement oAdornedElement, Rect oNewRect, EnumResizeHandle eHandle)
        {
            IShapeAdornerTarget target = oAdornedElement as IShapeAdornerTarget;
            if (target != null)
            {
                target.Resize(oNewRect, eHandle);
            }
            else
            {
                double nLeft = Canvas.GetLeft(oAdornedElement);
                double nTop = Canvas.GetTop(oAdornedElement);

                Canvas.SetLeft(oAdornedElement, nLeft + oNewRect.Left);
                Canvas.SetTop(oAdornedElement, nTop + oNewRect.Top);
                oAdornedElement.Width = oNewRect.Width;
                oAdornedElement.Height = oNewRect.Height;
            }
        }

        #endregion

        #region Event Function

        /// <summary>
        /// Top-left drag: width and height change opposite to the pointer delta, and neither drops
        /// below the thumb's own desired size. Example: at 100 wide, a horizontal change of -10
        /// gives width 110 and a preview X of -10.
        /// </summary>
        private void HandleTopLeft(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            double nOriginalWidth = oAdornedElement.Width;
            double nNewWidth = Math.Max(oAdornedElement.Width - e.HorizontalChange, oHitThumb.DesiredSize.Width);
            double nOriginalLeft = oRect.Left;
            oRect.X = nOriginalLeft - (nNewWidth - nOriginalWidth);
            oRect.Width = nNewWidth;

            double nOriginalHeight = oAdornedElement.Height;
            double nNewHeight = Math.Max(oAdornedElement.Height - e.VerticalChange, oHitThumb.DesiredSize.Height);
            double nOriginalTop = oRect.Top;
            oRect.Y = nOriginalTop - (nNewHeight - nOriginalHeight);
            oRect.Height = nNewHeight;

            // Only the values that feed the X and Y offsets are clamped, which keeps the
            // bottom-right corner anchored. Example: with width 100, a minimum of 90 and a drag to
            // 80, X becomes 10; ShowResizingFrame later raises the width to 90, so the right edge
            // stays at 100.
            nNewWidth = Math.Max(nNewWidth, this.ResizeMinRect.Width);
            nNewHeight = Math.Max(nNewHeight, this.ResizeMinRect.Height);

            // The preview rectangle is relative to the element's top-left corner, not to the pixel
            // position held in oRect.
            Rect oDrawRect = new Rect();
            oDrawRect.X = -(nNewWidth - nOriginalWidth);
            oDrawRect.Y = -(nNewHeight - nOriginalHeight);
            oDrawRect.Width = oRect.Width;
            oDrawRect.Height = oRect.Height;
            this.ShowResizingFrame(oDrawRect, EnumResizeHandle.TopLeft);
        }

        /// <summary>
        /// Top-centre drag changes only the height and the Y offset. Width comes from the pixel
        /// rectangle and X stays 0.
        /// </summary>
        private void HandleTopCenter(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            double nOriginalHeight = oAdornedElement.Height;
            double nNewHeight = Math.Max(oAdornedElement.Height - e.VerticalChange, oHitThumb.DesiredSize.Height);
            double nOriginalTop = oRect.Top;
            oRect.Height = nNewHeight;
            oRect.Y = nOriginalTop - (nNewHeight - nOriginalHeight);

            nNewHeight = Math.Max(nNewHeight, this.ResizeMinRect.Height);

            Rect oDrawRect = new Rect();
            oDrawRect.Y = -(nNewHeight - nOriginalHeight);
            oDrawRect.Width = oRect.Width;
            oDrawRect.Height = oRect.Height;
            this.ShowResizingFrame(oDrawRect, EnumResizeHandle.TopCenter);
        }

        /// <summary>
        /// Top-right drag: the width grows with the horizontal change while the left edge stays
        /// fixed. Height and the Y offset follow the same rule as in HandleTopLeft.
        /// </summary>
        private void HandleTopRight(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            oRect.Width = Math.Max(oAdornedElement.Width + e.HorizontalChange, oHitThumb.DesiredSize.Width);

            double nOriginalHeight = oAdornedElement.Height;
            double nNewHeigth = Math.Max(oAdornedElement.Height - e.VerticalChange, oHitThumb.DesiredSize.Height);
            double nOriginalTop = oRect.Top;
            oRect.Y = nOriginalTop - (nNewHeigth - nOriginalHeight);
            oRect.Height = nNewHeigth;

            nNewHeigth = Math.Max(nNewHeigth, this.ResizeMinRect.Height);

            Rect oDrawRect = new Rect();
            oDrawRect.Y = -(nNewHeigth - nOriginalHeight);
            oDrawRect.Width = oRect.Width;
            oDrawRect.Height = oRect.Height;
            this.ShowResizingFrame(oDrawRect, EnumResizeHandle.TopRight);
        }

        /// <summary>
        /// Middle-left drag: width and the X offset follow the rule in HandleTopLeft. Height comes
        /// from the pixel rectangle and Y stays 0.
        /// </summary>
        private void HandleMiddleLeft(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            double nOriginalWidth = oAdornedElement.Width;
            double nNewWidth = Math.Max(oAdornedElement.Width - e.HorizontalChange, oHitThumb.DesiredSize.Width);
            double nOriginalLeft = oRect.Left;
            oRect.X = nOriginalLeft - (nNewWidth - nOriginalWidth);
            oRect.Width = nNewWidth;

            nNewWidth = Math.Max(nNewWidth, this.ResizeMinRect.Width);

            Rect oDrawRect = new Rect();
            oDrawRect.X = -(nNewWidth - nOriginalWidth);
            oDrawRect.Width = oRect.Width;
            oDrawRect.Height = oRect.Height;
            this.ShowResizingFrame(oDrawRect, EnumResizeHandle.MiddleLeft);
        }

        /// <summary>
        /// Middle-right drag: only the width grows with the horizontal change, and the preview
        /// stays at the origin with the pixel rectangle's height. Since the left edge never moves,
        /// the size clamp in ShowResizingFrame is all that is needed.
        /// </summary>
        private void HandleMiddleRight(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            oRect.Width = Math.Max(oAdornedElement.Width + e.HorizontalChange, oHitThumb.DesiredSize.Width);

            Rect oDrawRect = new Rect();
            oDrawRect.Width = oRect.Width;
            oDrawRect.Height = oRect.Height;
            this.ShowResizingFrame(oDrawRect, EnumResizeHandle.MiddleRight);
        }

        /// <summary>
        /// Bottom-left drag: width and the X offset follow the left-edge rule, while the height
        /// grows with the vertical change and the top edge stays fixed.
        /// </summary>
        private void HandleBottomLeft(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            double nOriginalWidth = oAdornedElement.Width;
            double nNewWidth = Math.Max(oAdornedElement.Width - e.HorizontalChange, oHitThumb.DesiredSize.Width);
            double nOriginalLeft = oRect.Left;
            oRect.X = nOriginalLeft - (nNewWidth - nOriginalWidth);
            oRect.Width = nNewWidth;

            nNewWidth = Math.Max(nNewWidth, this.ResizeMinRect.Width);
            oRect.Height = Math.Max(e.VerticalChange + oAdornedElement.Height, oHitThumb.DesiredSize.Height);

            Rect oDrawRect = new Rect();
            oDrawRect.X = -(nNewWidth - nOriginalWidth);
            oDrawRect.Width = oRect.Width;
            oDrawRect.Height = oRect.Height;
            this.ShowResizingFrame(oDrawRect, EnumResizeHandle.BottomLeft);
        }

        /// <summary>
        /// Bottom-centre drag: only the height grows. Rect(Size) places the preview at the origin,
        /// so the top edge stays fixed.
        /// </summary>
        private void HandleBottomCenter(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            oRect.Height = Math.Max(e.VerticalChange + oAdornedElement.Height, oHitThumb.DesiredSize.Height);
            this.ShowResizingFrame(new Rect(oRect.Size), EnumResizeHandle.BottomCenter);
        }

        /// <summary>
        /// Bottom-right drag: both width and height grow with the pointer, so the top-left corner
        /// stays fixed at the origin.
        /// </summary>
        private void HandleBottomRight(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
            Thumb oHitThumb = sender as Thumb;

            if (oAdornedElement == null || oHitThumb == null)
            {
                return;
            }

            this.EnforceSize(oAdornedElement);

            Rect oRect = this.GetPixelRect(oAdornedElement);
            oRect.Width = Math.Max(oAdornedElement.Width + e.HorizontalChange, oHitThumb.DesiredSize.Width);
            oRect.Height = Math.Max(e.VerticalChange + oAdornedElement.Height, oHitThumb.DesiredSize.Height);
            this.ShowResizingFrame(new Rect(oRect.Size), EnumResizeHandle.BottomRight);
        }

        /// <summary>
        /// Acts only once a drag has started. Return ends the drag and keeps the preview. Escape
        /// sets the cancel flag before CancelDrag, so the DragCompleted that CancelDrag raises
        /// skips the resize. Every key that reaches the switch is marked handled.
        /// </summary>
        private void ShapeAdorner_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_oResizingThumb == null)
                return;

            switch (e.Key)
            {
                case Key.Return:
                    m_oResizingThumb.CancelDrag();
                    break;

                case Key.Escape:
                    m_bCancelResizing = true;
                    m_oResizingThumb.CancelDrag();
                    break;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Makes the adorner focusable and focuses it so that KeyDown reaches ShapeAdorner_KeyDown
        /// during the drag. It then shows the preview at the element's current size with handle
        /// All. If no DragDelta follows, DragCompleted applies that same size at offset 0.
        /// </summary>
        private void DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                this.Focusable = true;
                this.Focus();

                m_oResizingThumb = sender as ShapeThumb;

                m_bCancelResizing = false;

                FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;
                Rect oDrawRect = new Rect(this.GetPixelSize(oAdornedElement));
                this.ShowResizingFrame(
                    oDrawRect,
                    EnumResizeHandle.All);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gives focus back to the element and removes the preview. Unless Escape cancelled the
        /// drag, it then passes the last stored rectangle and handle to Resize.
        /// </summary>
        private void DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.Focusable = false;
            this.AdornedElement.Focus();

            this.HideResizingFrame();

            if (m_bCancelResizing == false)
            {
                FrameworkElement oAdornedElement = this.AdornedElement as FrameworkElement;

                this.Resize(oAdornedElement, m_oResizingRect, m_eResizingHandle);
            }
        }

        #endregion

        #region ResizingEventArgs

        /// <summary>
        /// Event data for Resizing: holds the clamped preview rectangle relative to the element.
        /// Rect is a struct, so later changes to the adorner's own rectangle do not alter it.
        /// </summary>
        public class ResizingEventArgs : EventArgs
        {
            #region Member variable

            private Rect m_oResizingRect;

            #endregion

            #region Constructor

            public ResizingEventArgs(Rect oResizingRect)
            {
                m_oResizingRect = oResizingRect;
            }

            #endregion

            #region Property

            public Rect ResizingRect
            {
                get { return m_oResizingRect; }
            }

            #endregion
        }

        #endregion
    }
}
