/*
 * Renders a circle, ellipse, quadrant or semicircle into a WPF DrawingGroup that can be shown
 * directly or wrapped in a DrawingBrush. The instance Show passes the shape's data, pixel size,
 * colors and pixel converter to the static Show, which hands them to GetBrush. GetBrush fills the
 * group and produces a clip geometry, which Show stores in DrawGroup and Clip before
 * InvalidateVisual makes OnRender replay the group's children. The on color's alpha becomes a
 * drawing opacity, and an alpha of zero makes GetBrush cut the border band out of the clip rather
 * than paint it.
 */
using Size = System.Windows.Size;
using Arc = TELRIVIA.MLV5.Common.Design.EnumArc;

using System;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class CircleShapeContent : ShapeContentBase
    {
        public void Show(CircleShape oShape, Color oOnColor, Color oOffColor)
        {
            Geometry oClipGeometry;
            // This group is passed into GetBrush rather than left null, so it is the very group
            // GetBrush draws into and that OnRender later replays.
            DrawingGroup oDrawingGroup = new DrawingGroup();

            Show(oShape.ViewModel.MyData, oShape.PixelSize, oOnColor, oOffColor, oShape.GetPixel, out oClipGeometry, oShape.DeviceType, oDrawingGroup);

            DrawGroup = oDrawingGroup;
            Clip = oClipGeometry;
            this.InvalidateVisual();
        }

        public static void Show(Circle oCircle, Size oPixelSize, Color oOnColor, Color oOffColor, Func<int, double> fGetPixel, out Geometry oClipGeometry, EnumDeviceType oDeviceType, DrawingGroup oGroup = null)
        {
            // GetBrush reassigns this out parameter, so the final clip is null unless the on color
            // is fully transparent and drawing succeeds.
            oClipGeometry = new RectangleGeometry();
            GetBrush(oCircle, oPixelSize, oOnColor, oOffColor, fGetPixel, false, out oClipGeometry, oDeviceType, oGroup);
        }

        /// <summary>
        /// Circle, Ellipse에 뿌려질 Brush를 얻는 함수
        /// </summary>
        /// <param name="oCircle"></param>
        /// <param name="oPixelSize"></param>
        /// <param name="oOnColor"></param>
        /// <param name="oOffColor"></param>
        /// <param name="fGetPixel"></param>
        /// <param name="bPrint"></param>
        /// <param name="oClipGeometry"></param>
        /// <param name="oDeviceType"></param>
        /// <param name="oGroup"></param>
        /// <returns></returns>
        public static Brush GetBrush(Circle oCircle, Size oPixelSize, Color oOnColor, Color oOffColor, Func<int, double> fGetPixel, bool bPrint, out Geometry oClipGeometry, EnumDeviceType oDeviceType = EnumDeviceType.TelriviaPrinter, DrawingGroup oGroup = null)
        {
            // Stays null unless the clip step near the end runs, so an exception caught below
            // leaves no clip.
            oClipGeometry = null;

            try
            {
                // Callers may supply a group to draw into, as Show does; otherwise a new one backs
                // the returned brush.
                if (oGroup == null)
                {
                    oGroup = new DrawingGroup();
                }

                // The on color's alpha is split off: brushes use the opaque RGB and the alpha is
                // applied later with PushOpacity, so A = 128 gives an opacity of about 0.502.
                double opacity = oOnColor.A / 255.0;
                SolidColorBrush ScrB = new SolidColorBrush(Color.FromArgb(255, oOnColor.R, oOnColor.G, oOnColor.B));
                SolidColorBrush oOffBrush = new SolidColorBrush(oOffColor);

                // A fully transparent on color would paint nothing, so in that case the border is
                // carved out of the clip geometry further down.
                bool bClipNeeding = (oOnColor.A == 0);
                // The drawing space is the pixel size placed at the origin; a 100x40 size gives
                // the center (50,20).
                Rect oRect = new Rect(oPixelSize);
                Point oCenter = new Point(oRect.Width / 2, oRect.Height / 2);
                double fThickness = fGetPixel(oCircle.BorderThickness);
                bool bFillShape = oCircle.IsBackground;
                // A border at least as thick as either half-dimension would leave no interior, so
                // the shape is filled instead; with 100x40, any thickness of 20 or more forces a
                // fill.
                if (fThickness >= oCenter.X || fThickness >= oCenter.Y)
                {
                    bFillShape = true;
                }

                if (bFillShape)
                {
                    // A filled shape has no border, so the zero thickness also removes the
                    // half-thickness inset from the radii and arc points below.
                    fThickness = 0;
                }

                Brush oBackgroundBrush;
                // On the printer device an unfilled shape gets no interior brush because the off
                // color already covers the whole rectangle; other devices paint the interior with
                // the off brush.
                if (oDeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    oBackgroundBrush = bFillShape ? ScrB : null;
                }
                else
                {
                    oBackgroundBrush = bFillShape ? ScrB : oOffBrush;
                }


                Pen oBorderPen = new Pen(ScrB, fThickness);
                oBorderPen.DashStyle = Library.GetDashStyle(oCircle.LineType);

                // Radii are inset by half the thickness so the stroke, which is centered on the
                // outline, stays inside the rectangle; 100x40 with thickness 4 gives radii 48 and
                // 18.
                EllipseGeometry oEllipse = new EllipseGeometry(oCenter, oCenter.X - fThickness / 2, oCenter.Y - fThickness / 2);
                PathFigure oPathFigure = new PathFigure();
                //기본세팅
                oPathFigure.IsClosed = false;
                Size oArcR = new Size(oCenter.X - fThickness / 2, oCenter.Y - fThickness / 2);
                // Each arc case traces a clockwise outline whose arcs are stroked while its
                // straight segments pass isStroked false, so a filled quadrant reaches the center
                // as a pie slice but its border draws only the curve.
                switch (oCircle.Arc)
                {
                    case Arc.UpperRightQuadrant:    //우측 상단 사분원
                        oPathFigure.StartPoint = new Point(oCenter.X, 0 + fThickness / 2);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oRect.Width - fThickness / 2, oCenter.Y - fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oRect.Width - fThickness / 2, oCenter.Y), false));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oCenter.X, oCenter.Y), false));
                        break;
                    case Arc.LowerRightQuadrant:    //우측 하단 사분원
                        oPathFigure.StartPoint = new Point(oRect.Width - fThickness / 2, oCenter.Y);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oCenter.X + fThickness / 2, oRect.Height - fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oCenter.X, oRect.Height - fThickness / 2), false));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oCenter.X, oCenter.Y), false));
                        break;
                    case Arc.LowerLeftQuadrant:
                        oPathFigure.StartPoint = new Point(oCenter.X, oRect.Height - fThickness / 2);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(0 + fThickness / 2, oCenter.Y + fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new LineSegment(new Point(0 + fThickness / 2, oCenter.Y), false));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oCenter.X, oCenter.Y), false));
                        break;
                    case Arc.UpperLeftQuadrant:
                        oPathFigure.StartPoint = new Point(0 + fThickness / 2, oCenter.Y);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oCenter.X - fThickness / 2, 0 + fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oCenter.X, 0 + fThickness / 2), false));
                        oPathFigure.Segments.Add(new LineSegment(new Point(oCenter.X, oCenter.Y), false));
                        break;
                    // Each semicircle is two quarter arcs, running from one axis point through the
                    // middle of the curved side to the opposite axis point.
                    case Arc.RightSemicircle:   //우측 반원
                        oPathFigure.StartPoint = new Point(oCenter.X, 0 + fThickness / 2);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oRect.Width - fThickness / 2, oCenter.Y), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oCenter.X, oRect.Height - fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        break;
                    case Arc.LowerSemicircle:   //하단 반원
                        oPathFigure.StartPoint = new Point(oRect.Width - fThickness / 2, oCenter.Y);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oCenter.X, oRect.Height - fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new ArcSegment(new Point(0 + fThickness / 2, oCenter.Y), oArcR, 0, false, SweepDirection.Clockwise, true));
                        break;
                    case Arc.LeftSemicircle:
                        oPathFigure.StartPoint = new Point(oCenter.X, oRect.Height - fThickness / 2);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(0 + fThickness / 2, oCenter.Y), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oCenter.X, 0 + fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        break;
                    case Arc.UpperSemicircle:
                        oPathFigure.StartPoint = new Point(0 + fThickness / 2, oCenter.Y);
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oCenter.X, 0 + fThickness / 2), oArcR, 0, false, SweepDirection.Clockwise, true));
                        oPathFigure.Segments.Add(new ArcSegment(new Point(oRect.Width - fThickness / 2, oCenter.Y), oArcR, 0, false, SweepDirection.Clockwise, true));
                        break;
                    // Any other Arc value leaves no figure, and the full ellipse is drawn instead.
                    default:
                        oPathFigure = null;
                        break;
                }

                using (DrawingContext dc = oGroup.Open())
                {
                    // The printer background fills the whole rectangle with the off color; other
                    // devices draw the rectangle with no brush and no pen.
                    if (oDeviceType == EnumDeviceType.TelriviaPrinter)
                    {
                        dc.DrawRectangle(oOffBrush, null, oRect);
                    }
                    else
                    {
                        dc.DrawRectangle(null, null, oRect);
                    }

                    //opacity를 이용하여 color 바꾸기
                    if (oPathFigure == null)
                    {
                        // In the fill branches the opacity applies to the fill, while in the
                        // border branches the background is drawn at full opacity and only the
                        // border pen is faded.
                        if (bFillShape)
                        {
                            dc.PushOpacity(opacity);
                            dc.DrawGeometry(oBackgroundBrush, null, oEllipse);
                        }
                        else
                        {
                            dc.DrawGeometry(oBackgroundBrush, null, oEllipse);
                            dc.PushOpacity(opacity);
                            dc.DrawGeometry(null, oBorderPen, oEllipse);
                        }
                    }
                    else
                    {
                        PathGeometry oPath = new PathGeometry();
                        oPath.Figures.Add(oPathFigure);
                        if (bFillShape)
                        {
                            dc.PushOpacity(opacity);
                            dc.DrawGeometry(oBackgroundBrush, null, oPath);
                        }
                        else
                        {
                            dc.DrawGeometry(oBackgroundBrush, null, oPath);
                            dc.PushOpacity(opacity);
                            dc.DrawGeometry(null, oBorderPen, oPath);
                        }
                    }
                    // Each branch pushes exactly one opacity, so this single Pop balances it.
                    dc.Pop();
                }


                //원하지 않는 영역 제외시키기 위한 처리
                GeometryGroup ggEllipseGrop = new GeometryGroup();
                // These rectangles cover the parts of the ellipse that lie outside the chosen
                // quadrant or half; Nonzero unions them, and a full circle leaves the group empty.
                ggEllipseGrop.FillRule = FillRule.Nonzero;
                switch (oCircle.Arc)
                {
                    case Arc.UpperRightQuadrant:
                        // Upper-right keeps only the top-right quarter, so both the left half and
                        // the bottom half are excluded.
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, 0, oCenter.X, oRect.Height)));
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, oCenter.Y, oRect.Width, oCenter.Y)));
                        break;
                    case Arc.LowerRightQuadrant:
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, 0, oCenter.X, oRect.Height)));
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, 0, oRect.Width, oCenter.Y)));
                        break;
                    case Arc.LowerLeftQuadrant:
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(oCenter.X, 0, oCenter.X, oRect.Height)));
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, 0, oRect.Width, oCenter.Y)));
                        break;
                    case Arc.UpperLeftQuadrant:
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(oCenter.X, 0, oCenter.X, oRect.Height)));
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, oCenter.Y, oRect.Width, oCenter.Y)));
                        break;
                    case Arc.RightSemicircle:   //우측 반원
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, 0, oCenter.X, oRect.Height)));
                        break;
                    case Arc.LowerSemicircle:   //하단 반원
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, 0, oRect.Width, oCenter.Y)));
                        break;
                    case Arc.LeftSemicircle:
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(oCenter.X, 0, oCenter.X, oRect.Height)));
                        break;
                    case Arc.UpperSemicircle:
                        ggEllipseGrop.Children.Add(new RectangleGeometry(new Rect(0, oCenter.Y, oRect.Width, oCenter.Y)));
                        break;
                }

                //Clip할 필요가 있는가
                if (bClipNeeding)
                {
                    //굵기로 생기는 도형을 만듬
                    EllipseGeometry oOssifiedEllipse = new EllipseGeometry(oCenter, oCenter.X - fThickness / 2, oCenter.Y - fThickness / 2);
                    // Widening the outline with the border pen gives the band the stroke covers,
                    // and removing the excluded rectangles leaves only the band along the visible
                    // arc.
                    PathGeometry oBorderEllipseWithThickness = Geometry.Combine(oOssifiedEllipse.GetWidenedPathGeometry(oBorderPen), ggEllipseGrop, GeometryCombineMode.Exclude, null);
                    // The clip is the whole rectangle minus that band, so the border shows as a
                    // hole through the background rather than as painted color.
                    oClipGeometry = Geometry.Combine(new RectangleGeometry(oRect), oBorderEllipseWithThickness, GeometryCombineMode.Exclude, null);
                }

                // The brush wraps the same group, so a group supplied by the caller ends up filled
                // as well.
                return new DrawingBrush(oGroup);
            }
            catch
            {
            }
            // Any exception during drawing is swallowed and yields a null brush.
            return null;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Replays the group that Show filled; until Show runs DrawGroup is null and only the
            // base rendering happens.
            if (DrawGroup != null)
            {
                foreach (var child in DrawGroup.Children)
                {
                    dc.DrawDrawing(child);
                }
            }

            base.OnRender(dc);
        }



        public CircleShapeContent()
        {
        }
    }
}
