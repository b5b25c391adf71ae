/*
 * Renders a line shape, with optional circle or triangle end caps, into a WPF drawing and shows it
 * on this element. The instance Show hands the shape's data, pixel size and pixel-conversion
 * function to the static Show, which calls GetBrush. GetBrush works out the end points in pixels,
 * builds the cap geometries and records everything into a DrawingGroup, or returns only a clip
 * geometry when the on color is fully transparent outside printing. The instance Show then stores
 * that group and clip and invalidates the element, and OnRender replays the group's children.
 * GetEndPoint is a separate integer helper that turns the line's span and diagonal direction into
 * a signed end offset.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class LineShapeContent : ShapeContentBase
    {
        #region Const
        /// <summary>
        /// Cap sizing thresholds used by GetTriangleSize and GetEllipseSize: a stroke thinner than
        /// the limit gets the fixed value instead of a size scaled from the thickness.
        /// </summary>
        private class Const
        {
            internal const double TrianleStrokeThicknessLimit = 2d;
            internal const double TrianleStrokeThicknessLimitValue = 8d;
            internal const double EllipseStrokeThicknessLimit = 2d;
            internal const double EllipseStrokeThicknessLimitValue = 4d;
        }
        #endregion


        /// <summary>
        /// Draws into a fresh DrawingGroup and stores it as DrawGroup along with Clip.
        /// InvalidateVisual makes WPF call OnRender again, which replays the stored group. When
        /// GetBrush takes its transparent-color path, the group stays empty and only the clip
        /// carries the line.
        /// </summary>
        public void Show(LineShape oShape, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor, bool bReverse)
        {
            System.Windows.Media.Geometry oClipGeometry;
            var oGroup = new System.Windows.Media.DrawingGroup();
            Show(
                oShape.ViewModel.MyData,
                oShape.PixelSize,
                oOnColor,
                oOffColor,
                bReverse,
                oShape.GetPixel,
                out oClipGeometry,
                oGroup);

            DrawGroup = oGroup;
            Clip = oClipGeometry;

            this.InvalidateVisual();
        }

        /// <summary>
        /// Non-print entry into GetBrush; the brush it returns is discarded, so the caller only
        /// gets the drawing recorded into oGroup and the clip geometry.
        /// </summary>
        public static void Show(Data.Line oLine, System.Windows.Size oPixelSize, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor, bool bReverse, Func<int, double> fGetPixel, out System.Windows.Media.Geometry oClipGeometry, System.Windows.Media.DrawingGroup oGroup = null)
        {
            oClipGeometry = new System.Windows.Media.RectangleGeometry();
            GetBrush(oLine, oPixelSize, oOnColor, oOffColor, bReverse, fGetPixel, false, out oClipGeometry, oGroup);
        }

        /// <summary>
        /// Returns a DrawingBrush over the recorded group, or the off-color brush when only a clip
        /// is produced. The line always starts at the local origin, and its other end is found from
        /// the direction, so coordinates are relative to the shape's own box. Any exception is
        /// swallowed and null is returned, with oClipGeometry left null.
        /// </summary>
        public static System.Windows.Media.Brush GetBrush(
            Data.Line oLine,
            System.Windows.Size oPixelSize,
            System.Windows.Media.Color oOnColor,
            System.Windows.Media.Color oOffColor,
            bool bReverse,
            Func<int, double> fGetPixel,
            bool bPrint,
            out System.Windows.Media.Geometry oClipGeometry,
            System.Windows.Media.DrawingGroup oGroup = null)
        {
            oClipGeometry = null;

            try
            {
                if (oGroup == null)
                {
                    oGroup = new System.Windows.Media.DrawingGroup();
                }

                // The on color's alpha is pulled out here and the pen brush is built fully opaque.
                // Opacity is then applied once through PushOpacity, so where the line and its caps
                // overlap the alpha does not build up.
                var oColorOpacityDouble = (double)(oOnColor.A) / (double)(255);
                var oOnColorBrush = new System.Windows.Media.SolidColorBrush(new Color
                {
                    A = 255,
                    R = oOnColor.R,
                    G = oOnColor.G,
                    B = oOnColor.B
                });
                var oOffColorBrush = new System.Windows.Media.SolidColorBrush(oOffColor);
                // The drawing area spans from (0,0) to the shape's pixel size; it is the off-color
                // fill when reversed and the outer box of the clip.
                var oRegion = new Rect(oPixelSize);

                var oStrokeThickness = fGetPixel(oLine.StrokeThickness);
                var nLineLength = fGetPixel(oLine.LineLength);
                EllipseGeometry oStartEllipse = null;
                EllipseGeometry oEndEllipse = null;
                PathGeometry oStartTriangle = new PathGeometry();
                PathGeometry oEndTriangle = new PathGeometry();
                Point oPoint_Start;
                Point oPoint_End;
                Point oEndPointBase = default(Point);

                // Horizontal and vertical lines are offset by half the stroke so the whole stroke
                // stays inside the box; for example, a thickness of 4 puts a horizontal line at y
                // = 2, and its stroke covers 0 to 4. Only free lines get caps.
                switch (oLine.Direction)
                {
                    case EnumDirection.Horizontal:
                        oPoint_Start = new Point(0, oStrokeThickness / 2d);
                        oPoint_End = new Point(nLineLength, oStrokeThickness / 2d);

                        break;
                    case EnumDirection.Vertical:
                        oPoint_Start = new Point(oStrokeThickness / 2d, 0);
                        oPoint_End = new Point(oStrokeThickness / 2d, nLineLength);

                        break;
                    default:
                        // The triangle size is worked out once and shared by both ends; it also
                        // tells the point helpers how far to pull the line back from each tip.
                        double TriangleHalfSize = 0;

                        if (oLine.StartPointType == EnumStartPointType.Triangle || oLine.EndPointType == EnumEndPointType.Triangle)
                        {
                            TriangleHalfSize = GetTriangleSize(oStrokeThickness);
                        }

                        // For a start triangle, the drawn line starts inside the arrow rather than
                        // at the origin. oEndPointBase keeps the true end, where the end
                        // triangle's tip is placed.
                        oPoint_Start = GetFreeStartPoint(oLine, fGetPixel, TriangleHalfSize, out var oStartPointBase);
                        oPoint_End = GetFreeEndPoint(oLine, fGetPixel, TriangleHalfSize, out oEndPointBase);

                        double oEllipseSize = 0;

                        // EllipseGeometry takes radii, so with a thickness of 4 each circle cap
                        // has radius 6 and is centred on the line end point it belongs to.
                        if (oLine.StartPointType == EnumStartPointType.Circle || oLine.EndPointType == EnumEndPointType.Circle)
                        {
                            oEllipseSize = GetEllipseSize(oStrokeThickness);
                        }

                        switch (oLine.StartPointType)
                        {
                            case EnumStartPointType.Triangle:
                                {
                                    // The arrow's tip is at (0,0) and its base is at x = size,
                                    // spanning ±size/2; with size 12 the corners are (0,0),
                                    // (12,-6) and (12,6). Rotation happens later at draw time.
                                    var oPathFigure = new PathFigure();
                                    oPathFigure.IsClosed = true;
                                    oPathFigure.StartPoint = new Point(0, 0);
                                    oPathFigure.Segments.Add(new LineSegment(new Point(TriangleHalfSize, TriangleHalfSize / 2d * -1d), true));
                                    oPathFigure.Segments.Add(new LineSegment(new Point(TriangleHalfSize, TriangleHalfSize / 2d), true));

                                    oStartTriangle.Figures.Add(oPathFigure);
                                }

                                break;
                            case EnumStartPointType.Circle:
                                {
                                    oStartEllipse = new EllipseGeometry(oPoint_Start, oEllipseSize, oEllipseSize);                              
                                }

                                break;
                        }

                        switch (oLine.EndPointType)
                        {
                            case EnumEndPointType.Triangle:
                                {
                                    // Same arrow shape as the start cap; at draw time it is
                                    // rotated by EndPointAngle and then moved so its tip lands on
                                    // the end point.
                                    var oPathFigure = new PathFigure();
                                    oPathFigure.IsClosed = true;
                                    oPathFigure.StartPoint = new Point(0, 0);
                                    oPathFigure.Segments.Add(new LineSegment(new Point(TriangleHalfSize, TriangleHalfSize / 2d * -1d), true));
                                    oPathFigure.Segments.Add(new LineSegment(new Point(TriangleHalfSize, TriangleHalfSize / 2d), true));

                                    oEndTriangle.Figures.Add(oPathFigure);                                 
                                }

                                break;
                            case EnumEndPointType.Circle:
                                {
                                    oEndEllipse = new EllipseGeometry(oPoint_End, oEllipseSize, oEllipseSize);
                                }

                                break;
                        }
                        break;
                }
                // On screen, a fully transparent on color draws nothing. The region is returned as
                // a clip with the widened, dashed stroke cut out, so whatever this clip is applied
                // to shows everywhere except along the line. The off-color brush goes back as the
                // fill.
                if (bPrint == false && oOnColor.A == 0)
                {
                    var oLineGeometry = new LineGeometry(oPoint_Start, oPoint_End);
                    var oPen = new System.Windows.Media.Pen(oOnColorBrush, oStrokeThickness);

                    oPen.DashStyle = Library.GetDashStyle(oLine.LineType);
                    var oLinePathGeometry = oLineGeometry.GetWidenedPathGeometry(oPen);

                    oClipGeometry = System.Windows.Media.Geometry.Combine(
                      new System.Windows.Media.RectangleGeometry(oRegion),
                      oLinePathGeometry,
                      System.Windows.Media.GeometryCombineMode.Exclude,
                      null);

                    return oOffColorBrush;
                }

                using (var oDC = oGroup.Open())
                {
                    // The reversed background is drawn before PushOpacity, so the on color's alpha
                    // does not fade it.
                    if (bReverse == true)
                    {
                        oDC.DrawRectangle(oOffColorBrush, null, oRegion);
                    }

                    oDC.PushOpacity(oColorOpacityDouble);

                    var oPen = new System.Windows.Media.Pen(oOnColorBrush, oStrokeThickness);

                    oPen.DashStyle = Library.GetDashStyle(oLine.LineType);
                    oDC.DrawLine(oPen, oPoint_Start, oPoint_End);

                    if (oStartEllipse != null)
                    {
                        oDC.DrawGeometry(oOnColorBrush, null, oStartEllipse);
                    }

                    // The start arrow is rotated about the origin, which is also where the line
                    // begins, so its tip stays at the start.
                    if (oStartTriangle != null)
                    {
                        oDC.PushTransform(new RotateTransform(oLine.StartPointAngle));
                        oDC.DrawGeometry(oOnColorBrush, null, oStartTriangle);
                        oDC.Pop();
                    }

                    if (oEndEllipse != null)
                    {
                        oDC.DrawGeometry(oOnColorBrush, null, oEndEllipse);
                    }

                    if (oEndTriangle != null)
                    {
                        // Rotation goes before translation in the group, so the arrow turns about
                        // its own tip and is then moved to the end point.
                        TransformGroup oTransformGroup = new TransformGroup();
                        RotateTransform oRotateTransform = new RotateTransform(oLine.EndPointAngle);
                        TranslateTransform oTranslateTransform = new TranslateTransform(oEndPointBase.X, oEndPointBase.Y);

                        oTransformGroup.Children.Add(oRotateTransform);
                        oTransformGroup.Children.Add(oTranslateTransform);

                        oDC.PushTransform(oTransformGroup);

                        oDC.DrawGeometry(oOnColorBrush, null, oEndTriangle);
                        oDC.Pop();
                    }

                    // Pops the PushOpacity above; every inner PushTransform has already been
                    // popped.
                    oDC.Pop();
                }

                return new System.Windows.Media.DrawingBrush(oGroup);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// 방향에 따른 선의 끝점 계산
        /// </summary>
        /// <param name="oLine"></param>
        /// <returns></returns>
        public static IntPoint GetEndPoint(Data.Line oLine)
        {
            IntPoint oReturnPoints = new IntPoint();

            var nX = 0;
            var nY = 0;


            switch (oLine.Rotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    nX = Math.Abs(oLine.EndX - oLine.X);
                    nY = Math.Abs(oLine.EndY - oLine.Y);
                    break;
            }


            switch (oLine.FreeLineDirection)
            {
                case EnumFreeDirection.NWSE: oReturnPoints = new IntPoint(nX, nY); break;
                case EnumFreeDirection.SWNE: oReturnPoints = new IntPoint(nX, -nY); break;
                case EnumFreeDirection.NESW: oReturnPoints = new IntPoint(-nX, nY); break;
                case EnumFreeDirection.SENW: oReturnPoints = new IntPoint(-nX, -nY); break;
                default: break;
            }

            return oReturnPoints;
        }
        /// <summary>
        /// Without a start triangle the line begins at (0,0). With one, the start moves inward by
        /// (size - 1) along the line's angle, which is treated as degrees. For example, at angle 0
        /// with size 12 and LeftToRight, the start becomes (11, 0). The sign comes from the
        /// horizontal and vertical direction settings, not from the coordinates.
        /// </summary>
        private static Point GetFreeStartPoint(Data.Line oLine, Func<int, double> fGetPixel, double nTriangleSize, out Point oBasePoint)
        {
            oBasePoint = new Point(0, 0);

            Point oReturnPoints = oBasePoint;

            if (oLine.StartPointType == EnumStartPointType.Triangle)
            {
                nTriangleSize -= 1;

                var nAngle = TELRIVIA.MLV5.Common.InputSetting.Library.GetAngle(oLine.X, oLine.Y, oLine.EndX, oLine.EndY);
                double dAngleW = Math.Abs(Math.Cos((nAngle / 180D) * Math.PI)) % 90;
                double dAngleH = Math.Abs(Math.Sin((nAngle / 180D) * Math.PI)) % 90;

                switch (oLine.LineHorizontalDirection)
                {
                    case EnumLineHorizontalDirection.LeftToRight: oReturnPoints.X = dAngleW * nTriangleSize; break;
                    case EnumLineHorizontalDirection.RightToLeft: oReturnPoints.X = -(dAngleW * nTriangleSize); break;
                    default: oReturnPoints.X = 0; break;
                }
                switch (oLine.LineVerticalDirection)
                {
                    case EnumLineVerticalDirection.TopToBottom: oReturnPoints.Y = dAngleH * nTriangleSize; break;
                    case EnumLineVerticalDirection.BottomToTop: oReturnPoints.Y = -(dAngleH * nTriangleSize); break;
                    default: oReturnPoints.Y = 0; break;
                }
            }

            return oReturnPoints;
        }


        /// <summary>
        /// The base point is the pixel span from start to end, signed by comparing X with EndX and
        /// Y with EndY. For example, X = 10 and EndX = 4 gives a negative X offset of fGetPixel(6).
        /// The point is returned through oBasePoint unchanged, so the end arrow can sit on the true
        /// end.
        /// </summary>
        private static Point GetFreeEndPoint(Data.Line oLine, Func<int, double> fGetPixel, double nTriangleSize, out Point oBasePoint)
        {
            var nX = Math.Abs(oLine.EndX - oLine.X);
            var nY = Math.Abs(oLine.EndY - oLine.Y);

            oBasePoint = new Point(fGetPixel(nX), fGetPixel(nY));

            if (oLine.X <= oLine.EndX)
            {
                if (oLine.Y <= oLine.EndY)
                {
                    oBasePoint = new Point(fGetPixel(nX), fGetPixel(nY));
                }
                else
                {
                    oBasePoint = new Point(fGetPixel(nX), -fGetPixel(nY));
                }
            }
            else if (oLine.Y <= oLine.EndY)
            {
                oBasePoint = new Point(-fGetPixel(nX), fGetPixel(nY));
            }
            else
            {
                oBasePoint = new Point(-fGetPixel(nX), -fGetPixel(nY));
            }

            Point oReturnPoints = oBasePoint;


            // With an end triangle, the returned point is pulled back toward the start by the same
            // (size - 1) projection used for the start cap, so the stroke stops inside the arrow
            // instead of poking past its tip.
            if (oLine.EndPointType == EnumEndPointType.Triangle)
            {
                nTriangleSize -= 1;

                var nAngle = TELRIVIA.MLV5.Common.InputSetting.Library.GetAngle(oLine.X, oLine.Y, oLine.EndX, oLine.EndY);
                double dAngleW = Math.Abs(Math.Cos((nAngle / 180D) * Math.PI)) % 90;
                double dAngleH = Math.Abs(Math.Sin((nAngle / 180D) * Math.PI)) % 90;

                switch (oLine.LineHorizontalDirection)
                {
                    case EnumLineHorizontalDirection.LeftToRight: oReturnPoints.X = oBasePoint.X - (dAngleW * nTriangleSize); break;
                    case EnumLineHorizontalDirection.RightToLeft: oReturnPoints.X = oBasePoint.X + (dAngleW * nTriangleSize); break;
                    default: oReturnPoints.X = oBasePoint.X; break;
                }
                switch (oLine.LineVerticalDirection)
                {
                    case EnumLineVerticalDirection.TopToBottom: oReturnPoints.Y = oBasePoint.Y - (dAngleH * nTriangleSize); break;
                    case EnumLineVerticalDirection.BottomToTop: oReturnPoints.Y = oBasePoint.Y + (dAngleH * nTriangleSize); break;
                    default: oReturnPoints.Y = oBasePoint.Y; break;
                }
            }
            return oReturnPoints;

        }

        /// <summary>
        /// Arrow length for a stroke: a fixed 8 below a thickness of 2, otherwise three times the
        /// thickness (a thickness of 4 gives 12).
        /// </summary>
        private static double GetTriangleSize(double nThickness)
        {
            double nReturnValue = 0;

            if (nThickness < Const.TrianleStrokeThicknessLimit)
            {
                nReturnValue = Const.TrianleStrokeThicknessLimitValue;
            }
            else
            {
                nReturnValue = nThickness * 3;
            }
            return nReturnValue;
        }

        /// <summary>
        /// Circle cap radius: a fixed 4 below a thickness of 2, otherwise 1.5 times the thickness
        /// (a thickness of 4 gives 6).
        /// </summary>
        private static double GetEllipseSize(double nThickness)
        {
            double nReturnValue = 0;

            if (nThickness < Const.EllipseStrokeThicknessLimit)
            {
                nReturnValue = Const.EllipseStrokeThicknessLimitValue;
            }
            else
            {
                nReturnValue = nThickness * 1.5;
            }
            return nReturnValue;
        }


        /// <summary>
        /// Replays the children of the group recorded by Show, one by one, before the base
        /// rendering; until Show has run, DrawGroup is null and nothing of the line is drawn.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            if (DrawGroup != null)
            {
                foreach (var oItem in DrawGroup.Children)
                {
                    drawingContext.DrawDrawing(oItem);
                }
            }

            base.OnRender(drawingContext);
        }
    }

}
