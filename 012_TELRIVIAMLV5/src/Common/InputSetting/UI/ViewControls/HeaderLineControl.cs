/*
 * Draws one line item of an input layout on a WPF canvas. The parts are a solid or dashed stroke,
 * optional triangle or circle end caps, a print-position marker and two drag handles, all children
 * of this Canvas, which sits at the data object's X/Y on the parent canvas. The constructor builds
 * the children, subscribes to the data object's PropertyChanged and calls ShowAll; after that,
 * each property change redraws only the parts it affects. Dragging a handle shows a temporary
 * resizing frame and, when the drag ends, passes the scale-corrected offset to
 * Manager.InputSetting.ResizeMouse, so the geometry changes only through the data object.
 * Selection and move feedback are driven from outside through ShowSelectedAdorner,
 * ShowMovingAdorner and their Hide counterparts, and Dispose detaches everything.
 */
using System;
using System.Dynamic;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// Acts both as the view of the line and as its selection target; IsHead and IsMain both always
    /// report true.
    /// </summary>
    public class HeaderLineControl : Canvas, IInputViewControl, IInputHeaderSelection
    {
        /// <summary>
        /// Sizes in drawing units. Below each thickness limit, a fixed cap size is used so the caps
        /// stay visible on thin lines.
        /// </summary>
        class Const
        {
            //base
            internal const double LineOnePoint = 1;

            /// <summary>
            /// Triangle length is 8 when StrokeThickness is under 2, otherwise three times the
            /// thickness; for example, thickness 4 gives 12.
            /// </summary>
            internal const double TrianleStrokeThicknessLimit = 2f;
            internal const double TrianleStrokeThicknessLimitValue = 8f;

            /// <summary>
            /// Circle radius is 4 when StrokeThickness is under 2, otherwise 1.5 times the
            /// thickness; thickness 4 gives radius 6, so the circle is 12 across.
            /// </summary>
            internal const double EllipseStrokeThicknessLimit = 2f;
            internal const double EllipseStrokeThicknessLimitValue = 4f;

            /// <summary>
            /// Both values are divided by m_nScale when applied, so handles keep a steady on-screen
            /// size; at scale 2, a thumb is 3 units wide with a 0.5-unit border.
            /// </summary>
            internal const double HandleThickness = 1.0;
            internal const double BorderThickness = 6.0;
        }
        #region Private Member

        /// <summary>
        /// Visible stroke. At triangle ends it is pulled back from the base point by one unit less
        /// than the triangle length, so it ends just inside the arrowhead's base instead of running
        /// past its tip.
        /// </summary>
        Line m_oLine = null;

        /// <summary>
        /// Arrowhead whose tip sits on the base start point; it is rotated by StartPointAngle.
        /// </summary>
        Polygon m_oTriangleStart = null;

        Polygon m_oTriangleEnd = null;

        Ellipse m_oEllipseStart = null;

        Ellipse m_oEllipseEnd = null;




        /// <summary>
        /// Parent canvas that holds this control; Dispose removes the control from it.
        /// </summary>
        Canvas m_oCanvas = null;

        /// <summary>
        /// Data object cast with "as", so it is null when the object passed in is not a Line.
        /// </summary>
        Input.Data.Line m_oInputObject = null;

        /// <summary>
        /// Zoom factor, 1.0 until ShowSelectedAdorner stores a new one; it sizes the handles and
        /// converts drag offsets back to data units.
        /// </summary>
        double m_nScale = 1.0;

        /// <summary>
        /// Local copy of the data object's CanMouseOperation; its setter also refreshes the
        /// manager's selection.
        /// </summary>
        bool m_bCanMouseOperation = false;

        /// <summary>
        /// While set, ShowLineColor paints every part PeachPuff instead of the data color.
        /// </summary>
        bool m_bMultiSelect = false;

        /// <summary>
        /// True between ShowSelectedAdorner and HideSelectedAdorner; IsHandleMouseOver answers
        /// false outside that span.
        /// </summary>
        bool m_bAddSelectedAdorner = false;

        /// <summary>
        /// Tracks whether the moving frame is currently in the adorner layer, so it is added only
        /// once and removed only if present.
        /// </summary>
        bool m_bAddMovingAdorner = false;
        FrameAdorner m_oMovingAdorner = null;
        /// <summary>
        /// Small marker centred on the start point, shown while the line is selected.
        /// </summary>
        Border m_oPrintPosition = null;
        /// <summary>
        /// Drag handles centred on the two base points; their drag events drive the resizing frame.
        /// </summary>
        ShapeThumb m_oStartPos = null;
        ShapeThumb m_oEndPos = null;

        /// <summary>
        /// Same add-once bookkeeping as the moving frame, for the frame shown while a handle is
        /// dragged.
        /// </summary>
        bool m_bAddResizingAdorner = false;
        FrameAdorner m_oResizingAdorner = null;
        /// <summary>
        /// Transparent line that always spans the untrimmed base points. The drag handlers read
        /// endpoints from it, and the moving frame finds its adorner layer through it.
        /// </summary>
        Line m_oResizeLine = null;

        #endregion

        #region Interface

        /// <summary>
        /// Children are added in drawing order: stroke and resize line first, then caps, marker and
        /// handles on top.
        /// </summary>
        public HeaderLineControl(Canvas oCanvas, Input.Data.InputObject oInputObject)
        {
            m_oCanvas = oCanvas;
            m_oInputObject = oInputObject as Input.Data.Line;

            this.Focusable = false;

            m_oLine = new Line();
            m_oLine.Focusable = false;
            Children.Add(m_oLine);

            m_oResizeLine = new Line();
            m_oResizeLine.Focusable = false;
            // A transparent stroke keeps the resize line invisible while its coordinates stay
            // usable.
            m_oResizeLine.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            Children.Add(m_oResizeLine);

            m_oTriangleStart = new Polygon();
            m_oTriangleStart.Focusable = false;
            Children.Add(m_oTriangleStart);

            m_oTriangleEnd = new Polygon();
            m_oTriangleEnd.Focusable = false;
            Children.Add(m_oTriangleEnd);

            m_oEllipseStart = new Ellipse();
            m_oEllipseStart.Focusable = false;
            Children.Add(m_oEllipseStart);

            m_oEllipseEnd = new Ellipse();
            m_oEllipseEnd.Focusable = false;
            Children.Add(m_oEllipseEnd);


            m_oPrintPosition = new System.Windows.Controls.Border();
            m_oPrintPosition.Focusable = false;
            m_oPrintPosition.Visibility = Visibility.Collapsed;
            this.Children.Add(m_oPrintPosition);

            m_oStartPos = new ShapeThumb();
            m_oStartPos.Focusable = false;
            m_oStartPos.Visibility = Visibility.Collapsed;
            // Both handles share DragStarted and DragCompleted; DragCompleted tells them apart by
            // sender.
            m_oStartPos.DragDelta += HandleStart;
            m_oStartPos.DragStarted += DragStarted;
            m_oStartPos.DragCompleted += DragCompleted;
            this.Children.Add(m_oStartPos);

            m_oEndPos = new ShapeThumb();
            m_oEndPos.Focusable = false;
            m_oEndPos.Visibility = Visibility.Collapsed;
            m_oEndPos.DragDelta += HandleEnd;
            m_oEndPos.DragStarted += DragStarted;
            m_oEndPos.DragCompleted += DragCompleted;
            this.Children.Add(m_oEndPos);

            // Must run before ShowAll: MoveLinePoint centres the marker and handles using the
            // Width and Height that Initial gives them.
            Initial();

            // Both frames adorn the visible stroke; they are attached to a layer only when first
            // shown.
            m_oMovingAdorner = new FrameAdorner(m_oLine, EnumFrameAdorner.LineMoving);

            m_oResizingAdorner = new FrameAdorner(m_oLine, EnumFrameAdorner.LineMoving);

            // From here on, every data change reaches the view through PropertyChanged.
            m_oInputObject.PropertyChanged += PropertyChanged;

            //顯示畫面
            ShowAll();
        }

        /// <summary>
        /// Full redraw. ShowLine runs before SetZOrder and the mouse setting, and it already
        /// repositions caps and handles through MoveLinePoint.
        /// </summary>
        private void ShowAll()
        {
            // With no Line data, only the stroke is hidden and nothing else is drawn.
            if (m_oInputObject == null)
            {
                m_oLine.Visibility = Visibility.Collapsed;
                return;
            }

            ShowLine();
            ShowLineType();
            ShowLineColor();
            ShowStrokeThickness();
            ShowLineStartPoint();
            ShowLineEndPoint();
            SetZOrder();

            //設定是否可以操作(滑鼠)
            CanMouseOperation = m_oInputObject.CanMouseOperation;
        }

        /// <summary>
        /// Places this canvas at X/Y, so all Base coordinates are local to it. It then sets the
        /// visible stroke's ends, pulling each triangle end back along the line; the resize line
        /// keeps the raw points.
        /// </summary>
        private void ShowLine()
        {
            // Angle in degrees, because it is converted with /180*PI below.
            double nAngle = Library.GetAngle(m_oInputObject.BaseX1, m_oInputObject.BaseY1, m_oInputObject.BaseX2, m_oInputObject.BaseY2);

            Canvas.SetTop(this, m_oInputObject.Y);
            Canvas.SetLeft(this, m_oInputObject.X);

            if (m_oInputObject.StartPointType == EnumStartPointType.Triangle)
            {

                // The line is pulled back one unit less than the triangle length; with thickness
                // 4, the triangle is 12 long and the pull-back is 11.
                double nTriangleSize = GetTriangleSize();
                nTriangleSize = nTriangleSize - 1;

                // Only magnitudes are kept; the direction enums decide whether to add or subtract.
                // If the angle is 0, cos is 1 and sin is 0, so a left-to-right line with thickness
                // 4 gets X1 = BaseX1 + 11 and Y1 unchanged.
                double nXAngle = Math.Abs(Math.Cos(nAngle / 180.0 * Math.PI)) % 90;
                double nYAngle = Math.Abs(Math.Sin(nAngle / 180.0 * Math.PI)) % 90;

                // With direction None, the coordinate stays on the base point even when the end is
                // a triangle.
                if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.None)
                {
                    m_oLine.X1 = m_oInputObject.BaseX1;
                }
                else if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.LeftToRight)
                {
                    m_oLine.X1 = m_oInputObject.BaseX1 + (nXAngle * nTriangleSize);
                }
                else if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.RightToLeft)
                {
                    m_oLine.X1 = m_oInputObject.BaseX1 - (nXAngle * nTriangleSize);
                }

                if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.None)
                {
                    m_oLine.Y1 = m_oInputObject.BaseY1;
                }
                else if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.TopToBottom)
                {
                    m_oLine.Y1 = m_oInputObject.BaseY1 + (nYAngle * nTriangleSize);
                }
                else if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.BottomToTop)
                {
                    m_oLine.Y1 = m_oInputObject.BaseY1 - (nYAngle * nTriangleSize);
                }
            }
            else
            {
                m_oLine.X1 = m_oInputObject.BaseX1;
                m_oLine.Y1 = m_oInputObject.BaseY1;
            }


            // Mirrors the start-end logic with the signs reversed, so both ends move toward the
            // middle of the line.
            if (m_oInputObject.EndPointType == EnumEndPointType.Triangle)
            {
                double nTriangleSize = GetTriangleSize();
                nTriangleSize = nTriangleSize - 1;

                double nXAngle = Math.Abs(Math.Cos(nAngle / 180.0 * Math.PI)) % 90;
                double nYAngle = Math.Abs(Math.Sin(nAngle / 180.0 * Math.PI)) % 90;

                if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.None)
                {
                    m_oLine.X2 = m_oInputObject.BaseX2;
                }
                else if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.LeftToRight)
                {
                    m_oLine.X2 = m_oInputObject.BaseX2 - (nXAngle * nTriangleSize);
                }
                else if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.RightToLeft)
                {
                    m_oLine.X2 = m_oInputObject.BaseX2 + (nXAngle * nTriangleSize);
                }

                if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.None)
                {
                    m_oLine.Y2 = m_oInputObject.BaseY2;
                }
                else if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.TopToBottom)
                {
                    m_oLine.Y2 = m_oInputObject.BaseY2 - (nYAngle * nTriangleSize);
                }
                else if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.BottomToTop)
                {
                    m_oLine.Y2 = m_oInputObject.BaseY2 + (nYAngle * nTriangleSize);
                }
            }
            else
            {
                m_oLine.X2 = m_oInputObject.BaseX2;
                m_oLine.Y2 = m_oInputObject.BaseY2;
            }


            // The resize line always keeps the untrimmed base points, so handles and frames follow
            // the real endpoints.
            m_oResizeLine.X1 = m_oInputObject.BaseX1;
            m_oResizeLine.Y1 = m_oInputObject.BaseY1;
            m_oResizeLine.X2 = m_oInputObject.BaseX2;
            m_oResizeLine.Y2 = m_oInputObject.BaseY2;
            MoveLinePoint();
        }

        /// <summary>
        /// WPF dash lengths are multiples of StrokeThickness, so with thickness 2, Dot gives 2-unit
        /// dashes and 2-unit gaps. nAdjust scales every pattern together.
        /// </summary>
        private void ShowLineType()
        {
            double nAdjust = 1;
            switch (m_oInputObject.LineType)
            {
                case EnumLineType.Solid:
                    m_oLine.StrokeDashArray = null;
                    break;
                case EnumLineType.Dot:
                    m_oLine.StrokeDashArray = new DoubleCollection() { 1 * nAdjust, 1 * nAdjust };
                    break;
                case EnumLineType.Dash:
                    m_oLine.StrokeDashArray = new DoubleCollection() { 2 * nAdjust, 1 * nAdjust };
                    break;
                case EnumLineType.Chain:
                    // Chain is one long dash, a gap, one short dash and a gap; ChainDouble repeats
                    // the short dash and gap twice.
                    m_oLine.StrokeDashArray = new DoubleCollection() { 4 * nAdjust, 1.5 * nAdjust, 1 * nAdjust, 1.5 * nAdjust };
                    break;
                case EnumLineType.ChainDouble:
                    m_oLine.StrokeDashArray = new DoubleCollection() { 4 * nAdjust, 1.5 * nAdjust, 1 * nAdjust, 1.5 * nAdjust, 1 * nAdjust, 1.5 * nAdjust };
                    break;
                default:
                    m_oLine.StrokeDashArray = null;
                    break;
            }
        }

        /// <summary>
        /// Called again by Show/HideSelectedAdorner, so selection state switches the colours.
        /// </summary>
        private void ShowLineColor()
        {
            if (m_bMultiSelect == true)
            {
                Opacity = 1;
                m_oLine.Stroke = new SolidColorBrush(System.Windows.Media.Colors.PeachPuff);
                m_oTriangleStart.Fill = new SolidColorBrush(System.Windows.Media.Colors.PeachPuff);
                m_oTriangleEnd.Fill = new SolidColorBrush(System.Windows.Media.Colors.PeachPuff);
                m_oEllipseStart.Fill = new SolidColorBrush(System.Windows.Media.Colors.PeachPuff);
                m_oEllipseEnd.Fill = new SolidColorBrush(System.Windows.Media.Colors.PeachPuff);
            }
            else
            {
                // The colour's alpha moves to the whole control's Opacity and the brushes get the
                // opaque colour. The composited group then fades evenly instead of darkening where
                // the caps overlap the stroke; alpha 128 gives Opacity of about 0.502.
                Opacity = (double)m_oInputObject.LineColor.A / 255.0;

                System.Windows.Media.Color oColor = m_oInputObject.LineColor;
                oColor.A = 255;

                m_oLine.Stroke = new SolidColorBrush(oColor);
                m_oTriangleStart.Fill = new SolidColorBrush(oColor);
                m_oTriangleEnd.Fill = new SolidColorBrush(oColor);
                m_oEllipseStart.Fill = new SolidColorBrush(oColor);
                m_oEllipseEnd.Fill = new SolidColorBrush(oColor);
            }
        }

        /// <summary>
        /// Cap sizes depend on thickness, so the caps and handles are laid out again.
        /// </summary>
        private void ShowStrokeThickness()
        {
            m_oLine.StrokeThickness = m_oInputObject.StrokeThickness;

            MoveLinePoint();
        }

        /// <summary>
        /// Any type other than Triangle or Circle hides both start caps.
        /// </summary>
        private void ShowLineStartPoint()
        {
            switch (m_oInputObject.StartPointType)
            {
                case EnumStartPointType.Triangle:
                    m_oTriangleStart.Visibility = Visibility.Visible;
                    m_oEllipseStart.Visibility = Visibility.Collapsed;
                    break;
                case EnumStartPointType.Circle:
                    m_oTriangleStart.Visibility = Visibility.Collapsed;
                    m_oEllipseStart.Visibility = Visibility.Visible;
                    break;
                default:
                    m_oTriangleStart.Visibility = Visibility.Collapsed;
                    m_oEllipseStart.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Same choice as the start cap, applied to the end cap.
        /// </summary>
        private void ShowLineEndPoint()
        {
            switch (m_oInputObject.EndPointType)
            {
                case EnumEndPointType.Triangle:
                    m_oTriangleEnd.Visibility = Visibility.Visible;
                    m_oEllipseEnd.Visibility = Visibility.Collapsed;
                    break;
                case EnumEndPointType.Circle:
                    m_oTriangleEnd.Visibility = Visibility.Collapsed;
                    m_oEllipseEnd.Visibility = Visibility.Visible;
                    break;
                default:
                    m_oTriangleEnd.Visibility = Visibility.Collapsed;
                    m_oEllipseEnd.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Length of each triangle cap, from the thickness rule in Const.
        /// </summary>
        private double GetTriangleSize()
        {
            if (m_oInputObject.StrokeThickness < Const.TrianleStrokeThicknessLimit)
            {
                return Const.TrianleStrokeThicknessLimitValue;
            }
            else
            {
                return m_oInputObject.StrokeThickness * 3;
            }
        }

        /// <summary>
        /// Returns a radius; MoveLinePoint doubles it for the ellipse size.
        /// </summary>
        private double GetEllipseSize()
        {
            if (m_oInputObject.StrokeThickness < Const.EllipseStrokeThicknessLimit)
            {
                return Const.EllipseStrokeThicknessLimitValue;
            }
            else
            {
                return m_oInputObject.StrokeThickness * 1.5;
            }
        }

        /// <summary>
        /// Lays out caps, marker and handles on the raw base points. Triangles are drawn with the
        /// tip at their local origin and the base at x = size, spanning ±size/2; size 12 gives
        /// (0,0), (12,-6), (12,6).
        /// </summary>
        private void MoveLinePoint(){
            double nTriangleSize = GetTriangleSize();

            m_oTriangleStart.Points = new PointCollection() { 
                new Point(0,0),
                new Point(nTriangleSize,nTriangleSize/2.0 * -1),
                new Point(nTriangleSize,nTriangleSize/2.0),
                new Point(0,0)
            };

            m_oTriangleEnd.Points = new PointCollection() { 
                new Point(0,0),
                new Point(nTriangleSize,nTriangleSize/2.0 * -1),
                new Point(nTriangleSize,nTriangleSize/2.0),
                new Point(0,0)
            };

            // The origin is placed on the endpoint, and RotateTransform turns around that origin,
            // so the tip stays on the endpoint at any angle.
            Canvas.SetTop(m_oTriangleStart, m_oInputObject.BaseY1);
            Canvas.SetLeft(m_oTriangleStart, m_oInputObject.BaseX1);

            Canvas.SetTop(m_oTriangleEnd, m_oInputObject.BaseY2);
            Canvas.SetLeft(m_oTriangleEnd, m_oInputObject.BaseX2);

            m_oTriangleStart.RenderTransform = new RotateTransform(m_oInputObject.StartPointAngle);
            m_oTriangleEnd.RenderTransform = new RotateTransform(m_oInputObject.EndPointAngle);

            double nEllipseSize = GetEllipseSize();

            m_oEllipseStart.Height = nEllipseSize * 2;
            m_oEllipseStart.Width = nEllipseSize * 2;

            m_oEllipseEnd.Height = nEllipseSize * 2;
            m_oEllipseEnd.Width = nEllipseSize * 2;

            // Circles are centred on the endpoints; radius 6 gives a 12×12 ellipse whose left edge
            // is at BaseX1 - 6.
            Canvas.SetTop(m_oEllipseStart, m_oInputObject.BaseY1 - (m_oEllipseStart.Height / 2.0));
            Canvas.SetLeft(m_oEllipseStart, m_oInputObject.BaseX1 - (m_oEllipseStart.Width / 2.0));

            Canvas.SetTop(m_oEllipseEnd, m_oInputObject.BaseY2 - (m_oEllipseEnd.Height / 2.0));
            Canvas.SetLeft(m_oEllipseEnd, m_oInputObject.BaseX2 - (m_oEllipseEnd.Width / 2.0));


            // The marker and the start handle are centred on the start point, so on a selected
            // line they overlap.
            Canvas.SetTop(m_oPrintPosition, m_oInputObject.BaseY1 - (m_oPrintPosition.Height / 2.0));
            Canvas.SetLeft(m_oPrintPosition, m_oInputObject.BaseX1 - (m_oPrintPosition.Width / 2.0));


            Canvas.SetTop(m_oStartPos, m_oInputObject.BaseY1 - (m_oStartPos.Height / 2.0));
            Canvas.SetLeft(m_oStartPos, m_oInputObject.BaseX1 - (m_oStartPos.Width / 2.0));

            Canvas.SetTop(m_oEndPos, m_oInputObject.BaseY2 - (m_oEndPos.Height / 2.0));
            Canvas.SetLeft(m_oEndPos, m_oInputObject.BaseX2 - (m_oEndPos.Width / 2.0));
        }

        /// <summary>
        /// Z-index is set on this control within the parent canvas, not on its children.
        /// </summary>
        private void SetZOrder()
        {
            SetZIndex(this, m_oInputObject.ZOrder);
        }

        /// <summary>
        /// At construction scale 1, the marker is 6×6.
        /// </summary>
        void BuildAdornerPrintPos(ref Border oBorder)
        {
            oBorder.Width = oBorder.Height = Const.BorderThickness / m_nScale;
            oBorder.Background = Brushes.SpringGreen;
        }

        /// <summary>
        /// Only the start handle gets the green fill of the print-position marker; the end handle
        /// is white. Border thickness is 1/scale.
        /// </summary>
        void BuildAdornerCorner(ref ShapeThumb oCornerThumb, Cursor oCustomizedCursor, bool bPrintPosition)
        {
            oCornerThumb.Cursor = oCustomizedCursor;
            oCornerThumb.Height = oCornerThumb.Width = Const.BorderThickness / m_nScale;
            oCornerThumb.Opacity = 1;
            if (bPrintPosition == true)
            {
                oCornerThumb.Border.Background = Brushes.SpringGreen;
            }
            else
            {
                oCornerThumb.Border.Background = Brushes.White;
            }
            oCornerThumb.Border.BorderThickness = new Thickness(Const.HandleThickness / m_nScale);
            oCornerThumb.Border.BorderBrush = Brushes.Black;
        }

        /// <summary>
        /// Uses m_nScale as it stands, which is 1.0 during construction.
        /// </summary>
        private void Initial()
        {

            BuildAdornerPrintPos(ref m_oPrintPosition);

            BuildAdornerCorner(ref m_oStartPos, Cursors.SizeAll, true);

            BuildAdornerCorner(ref m_oEndPos, Cursors.SizeAll, false);


        }

        /// <summary>
        /// Adds the frame to this control's adorner layer on first use. If no layer exists yet,
        /// nothing is shown and the flag stays false, so the next call tries again. Points are in
        /// this control's local coordinates.
        /// </summary>
        void ShowResizingFrame(Point oSPoint, Point EPoint)
        {
            if (m_bAddResizingAdorner == false)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Add(m_oResizingAdorner);
                    m_bAddResizingAdorner = true;
                }
                else
                {
                    return;
                }
            }
            m_oResizingAdorner.Show(oSPoint, EPoint, m_nScale);
        }

        /// <summary>
        /// The flag is reset even when the layer can no longer be found, so a later show will add
        /// the frame again.
        /// </summary>
        void HideResizingFrame()
        {
            if (m_bAddResizingAdorner == true)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(m_oResizingAdorner);
                }
                m_bAddResizingAdorner = false;
            }
        }

        /// <summary>
        /// Matches the data object's property names as strings; names not listed are ignored.
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "X":
                case "Y":
                case "Width":
                case "Height":
                case "StartPointX":
                case "StartPointY":
                case "EndPointX":
                case "EndPointY":
                    ShowLine();
                    break;
                case "LineType":
                    ShowLineType();
                    break;
                case "LineColor":
                    ShowLineColor();
                    break;
                case "StrokeThickness":
                    // Thickness changes the triangle size and so the pull-back, hence both calls.
                    ShowStrokeThickness();
                    ShowLine();
                    break;
                case "StartPointType":
                    // Changing the cap type changes whether that end is trimmed, so the stroke is
                    // recomputed too.
                    ShowLineStartPoint();
                    ShowLine();
                    break;
                case "EndPointType":
                    ShowLineEndPoint();
                    ShowLine();
                    break;
                case "ZOrder":
                    SetZOrder();
                    break;
                // Rotation-related properties are accepted explicitly and cause no redraw.
                case "RotatedLeft":
                case "RotatedTop":
                case "RotatedWidth":
                case "RotatedHeight":
                    break;
                case "CanMouseOperation":
                    CanMouseOperation = m_oInputObject.CanMouseOperation;
                    break;
            }
        }

        /// <summary>
        /// Only the dragged end moves and the other end stays where it is. The handle itself is not
        /// moved during the drag, so its offset is measured from where the drag began and is added
        /// to the unmoved resize-line point.
        /// </summary>
        private void HandleStart(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Point startPoint = new Point(m_oResizeLine.X1 + e.HorizontalChange, m_oResizeLine.Y1 + e.VerticalChange);
            Point endPoint = new Point(m_oResizeLine.X2, m_oResizeLine.Y2);
            ShowResizingFrame(startPoint, endPoint);
        }

        private void HandleEnd(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Point startPoint = new Point(m_oResizeLine.X1, m_oResizeLine.Y1);
            Point endPoint = new Point(m_oResizeLine.X2 + e.HorizontalChange, m_oResizeLine.Y2 + e.VerticalChange);
            ShowResizingFrame(startPoint, endPoint);
        }

        /// <summary>
        /// Shows the frame at the current geometry as soon as dragging begins, before any movement.
        /// </summary>
        private void DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            Point startPoint = new Point(m_oResizeLine.X1, m_oResizeLine.Y1);
            Point endPoint = new Point(m_oResizeLine.X2, m_oResizeLine.Y2);
            ShowResizingFrame(startPoint, endPoint);
        }

        /// <summary>
        /// The screen offset is divided by the scale before it reaches the manager. 30 pixels at
        /// scale 1.5 becomes 20 units, and true marks the start handle.
        /// </summary>
        private void DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            //將暫時的框格先隱藏
            HideResizingFrame();
            if (sender.Equals(m_oStartPos))
            {
                Manager.InputSetting.ResizeMouse(true, (e.HorizontalChange / m_nScale), (e.VerticalChange / m_nScale), this);
            }
            else
            {
                Manager.InputSetting.ResizeMouse(false, (e.HorizontalChange / m_nScale), (e.VerticalChange / m_nScale), this);
            }
        }
        #endregion

        #region IInputViewControl Member

        public bool IsHead
        {
            get
            {
                return true;
            }
        }

        public bool IsMain
        {
            get
            {
                return true;
            }
        }

        public TELRIVIA.MLV5.Common.Input.Data.InputObject InputObject
        {
            get
            {
                return m_oInputObject;
            }
        }
        /// <summary>
        /// Detaches the control from the parent canvas, removes its children and unsubscribes from
        /// the data object before clearing the references. Thumb handlers are removed before the
        /// thumb fields are nulled.
        /// </summary>
        public void Dispose()
        {
            //先釋放掉框格
            m_oMovingAdorner = null;
            m_oResizingAdorner = null;

            if (m_oCanvas != null)
            {
                if (m_oCanvas.Children.Contains(this))
                {
                    m_oCanvas.Children.Remove(this);
                }
            }
            
            if (this.Children.Count > 0)
            {
                this.Children.Clear();
            }

            if (m_oInputObject != null)
            {
                m_oInputObject.PropertyChanged -= PropertyChanged;
            }
                                

            m_oCanvas = null;
            m_oLine = null;
            m_oResizeLine = null;
            m_oInputObject = null;
            m_oTriangleStart = null;
            m_oTriangleEnd = null;
            m_oEllipseStart = null;
            m_oEllipseEnd = null;
            m_oPrintPosition = null;

            if (m_oStartPos != null)
            {
                m_oStartPos.DragDelta -= HandleStart;
                m_oStartPos.DragStarted -= DragStarted;
                m_oStartPos.DragCompleted -= DragCompleted;
            }
            m_oStartPos = null;

            if (m_oEndPos != null)
            {
                m_oEndPos.DragDelta -= HandleEnd;
                m_oEndPos.DragStarted -= DragStarted;
                m_oEndPos.DragCompleted -= DragCompleted;
            }
            m_oEndPos = null;
        }
        #endregion

        #region IInputHeaderSelection Member

        /// <summary>
        /// Every assignment calls ShowSelection on the manager when one exists, even if the value
        /// does not change.
        /// </summary>
        public bool CanMouseOperation
        {
            get
            {
                return m_bCanMouseOperation;
            }
            set
            {
                m_bCanMouseOperation = value;

                if (Manager.InputSetting != null)
                {
                    Manager.InputSetting.ShowSelection();
                }
            }
        }

        /// <summary>
        /// Collapsed handles never report mouse-over, so with EnumResizeHandle.None this stays
        /// false.
        /// </summary>
        public bool IsHandleMouseOver
        {
            get
            {
                if (m_bAddSelectedAdorner == false)
                {
                    return false;
                }

                if (m_oStartPos.IsMouseOver == true)
                {
                    return true;
                }

                if (m_oEndPos.IsMouseOver == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Multi-select shows no handles. A single selection shows all handles unless mouse
        /// operation is off.
        /// </summary>
        public void ShowSelectedAdorner(double nScale, EnumRotation eRotation, bool bMultiSelect)
        {
            if (bMultiSelect == true)
            {
                m_bMultiSelect = true;
                ShowSelectedAdorner(nScale, eRotation, EnumResizeHandle.None);
            }
            else
            {
                m_bMultiSelect = false;
                EnumResizeHandle eHandle = EnumResizeHandle.All;
                if (CanMouseOperation == false)
                {
                    eHandle = EnumResizeHandle.None;
                }
                ShowSelectedAdorner(nScale, eRotation, eHandle);
            }
        }

        /// <summary>
        /// Stores the scale, recolours and always shows the print marker. Any eHandle other than
        /// None shows both handles.
        /// </summary>
        public void ShowSelectedAdorner(double nScale, EnumRotation eRotation,EnumResizeHandle eHandle)
        {
            m_bAddSelectedAdorner = true;
            ShowLineColor();
            
            m_nScale = nScale;

            m_oPrintPosition.Visibility = Visibility.Visible;

            if (eHandle == EnumResizeHandle.None)
            {
                m_oStartPos.Visibility = Visibility.Collapsed;
                m_oEndPos.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_oStartPos.Visibility = Visibility.Visible;
                m_oEndPos.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears multi-select first, so ShowLineColor returns to the data colour.
        /// </summary>
        public void HideSelectedAdorner()
        {
            m_bMultiSelect = false;
            m_bAddSelectedAdorner = false;
            ShowLineColor();

            m_oPrintPosition.Visibility = Visibility.Collapsed;
            m_oStartPos.Visibility = Visibility.Collapsed;
            m_oEndPos.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Finds the adorner layer through the resize line and adds the frame once, the same way as
        /// the resizing frame. The frame's start comes from the vector, and its end keeps the
        /// line's EndPoint minus StartPoint offset.
        /// </summary>
        public void ShowMovingAdorner(Vector oVector, double nScale)
        {
            if (m_bAddMovingAdorner == false)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(m_oResizeLine);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Add(m_oMovingAdorner);
                    m_bAddMovingAdorner = true;
                }
                else
                {
                    return;
                }
            }

            double nStartPointX;
            double nEndPointX;

            double nStartPointY;
            double nEndPointY;

            // For RightToLeft, BaseX1 is added to both ends. Otherwise, with StartPointX 10,
            // EndPointX 50 and vector X 5, the start is 5 and the end is 5 - 10 + 50 = 45.
            if (m_oInputObject.LineHorizontalDirection == EnumLineHorizontalDirection.RightToLeft)
            {
                nStartPointX = oVector.X + m_oInputObject.BaseX1;
                nEndPointX = oVector.X - m_oInputObject.StartPointX + m_oInputObject.EndPointX + m_oInputObject.BaseX1;
            }
            else
            {
                nStartPointX = oVector.X;
                nEndPointX = oVector.X - m_oInputObject.StartPointX + m_oInputObject.EndPointX;
            }

           // Vertical coordinates follow the same rule, adding BaseY1 for BottomToTop.
           if (m_oInputObject.LineVerticalDirection == EnumLineVerticalDirection.BottomToTop)
            {
                nStartPointY = oVector.Y + m_oInputObject.BaseY1;
                nEndPointY = oVector.Y - m_oInputObject.StartPointY + m_oInputObject.EndPointY + m_oInputObject.BaseY1;
            }
            else
            {
                nStartPointY = oVector.Y;
                nEndPointY = oVector.Y - m_oInputObject.StartPointY + m_oInputObject.EndPointY;
            }

            Point oStartPoint = new Point(nStartPointX, nStartPointY);
            Point oEndPoint = new Point(nEndPointX, nEndPointY);

            m_oMovingAdorner.Show(oStartPoint, oEndPoint, nScale);
        }

        /// <summary>
        /// Uses the resize line's layer, the same one ShowMovingAdorner added the frame to.
        /// </summary>
        public void HideMovingAdorner()
        {
            if (m_bAddMovingAdorner == true)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(m_oResizeLine);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(m_oMovingAdorner);
                }
                m_bAddMovingAdorner = false;
            }
        }

        /// <summary>
        /// Point hits on this control always report false; derived classes may override.
        /// </summary>
        public virtual bool IsHitTest(Point oPoint, double nScale)
        {
            return false;
        }

        

        /// <summary>
        /// Both data endpoints must lie in the rectangle, edges included, and no scale is applied,
        /// so oRect must use data units. For a rectangle (0,0,100,100), start (10,10) and end
        /// (120,10) give false.
        /// </summary>
        public bool Within(Rect oRect, double nScale)
        {
            if (oRect.Contains(new Point(m_oInputObject.StartPointX, m_oInputObject.StartPointY)) == false)
            {
                return false;
            }
            if (oRect.Contains(new Point(m_oInputObject.EndPointX, m_oInputObject.EndPointY)) == false)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
