/*
 * Renders a triangle into a WPF DrawingGroup. The instance Show passes the shape's data, pixel
 * size and unit converter to the static path, stores the resulting group and clip, and invalidates
 * the element so that OnRender replays each drawing. GetBrush does the work: it builds a triangle
 * with its apex at top center and its base along the bottom of the pixel rect, measures how far
 * the pen's stroke overhangs that rect, and rebuilds the triangle with vertices adjusted for that
 * overhang. It then draws a backing rect, the fill and the outline. Any exception yields a null
 * brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes {
    public class TriangleShapeContent : ShapeContentBase {

        public void Show(TriangleShape oShape, Color oOnColor, Color oOffColor, bool bReverse) {
            Geometry oClip = null;
            DrawingGroup oDrawGroup = new DrawingGroup();
            Show(oShape.ViewModel.MyData, oShape.PixelSize, oOnColor, oOffColor, bReverse, oShape.GetPixel, out oClip, oShape.DeviceType, oDrawGroup);

            // Use DrawingGroup instead of TextBlock->Brush for performance
            this.DrawGroup = oDrawGroup;
			this.Clip = oClip;
            InvalidateVisual();
        }

        public static void Show(Triangle oTriangle, Size oPixelSize, Color oOnColor, Color oOffColor, bool bReverse, System.Func<int, double> fGetPixel, out Geometry oClip, EnumDeviceType oDeviceType, DrawingGroup oGroup = null) {
            // GetBrush reassigns this out parameter, so after the call it is null unless the on
            // color's alpha is 0.
            oClip = new RectangleGeometry();
            GetBrush(oTriangle, oPixelSize, oOnColor, oOffColor, bReverse, fGetPixel, false, out oClip, oDeviceType, oGroup);
        }

        public static Brush GetBrush(Triangle oTriangle, Size oPixelSize, Color oOnColor, Color oOffColor, bool bReverse, System.Func<int, double> fGetPixel, bool bPrint, out Geometry oClipGeometry, EnumDeviceType oDeviceType = EnumDeviceType.TelriviaPrinter, DrawingGroup oGroup = null) {
            oClipGeometry = null;
            try {
                if (null == oGroup) {
                    oGroup = new DrawingGroup();
                }

                // The on color's alpha becomes a separate opacity, and the on brush itself is
                // opaque. For example, A=51 gives 0.2, which is applied through PushOpacity below.
                double dbOpacity = (double)oOnColor.A / 255;
                SolidColorBrush oBrushOn = new SolidColorBrush(new Color() { A = 255, R = oOnColor.R, G = oOnColor.G, B = oOnColor.B });
                SolidColorBrush oBrushOff = new SolidColorBrush(oOffColor);
                // The stroke-excluding clip is produced only when alpha is exactly 0.
                bool bOnColorHasTransparency = oOnColor.A == 0;
                Rect oDesignShapeRect = new Rect(oPixelSize);
                Point oDesignShapeCenterPoint = new Point(oDesignShapeRect.Width / 2, oDesignShapeRect.Height / 2);

                double dbThickness = fGetPixel(oTriangle.BorderThickness);
                bool bBackground = oTriangle.IsBackground;
                // A border that reaches the center turns the triangle into a solid fill. For
                // example, with a 40x20 pixel size the center is (20,10), so a thickness of 10
                // meets Y and forces background mode with zero thickness.
                if (dbThickness >= oDesignShapeCenterPoint.X || dbThickness >= oDesignShapeCenterPoint.Y) {
                    bBackground = true;
                }
                if (bBackground) {
                    dbThickness = 0;
                }
                
                Brush oOnBrush;

                // In preview mode (not for print), if disable printer, use transparent color
                if (EnumDeviceType.TelriviaPrinter == oDeviceType) {
                    oOnBrush = (bBackground) ? oBrushOn : null;
                } else {
                    oOnBrush = (bBackground) ? oBrushOn : oBrushOff;
                }

                Pen oPen = new Pen(oBrushOn, dbThickness);
                oPen.DashStyle = Library.GetDashStyle(oTriangle.LineType);

                PathFigure oPF = new PathFigure();
                oPF.IsClosed = true;
                oPF.StartPoint = new Point(oDesignShapeCenterPoint.X, 0);
                oPF.Segments.Add(new LineSegment(new Point(0, oDesignShapeRect.Bottom), true));
                oPF.Segments.Add(new LineSegment(new Point(oDesignShapeRect.Right, oDesignShapeRect.Bottom), true));

                PathGeometry oPG = new PathGeometry { Figures = { oPF } };
                // The render bounds include the pen, so dbDistX and dbDistY measure how much the
                // stroke grows the shape beyond the design rect.
                Rect oDrawingRect = oPG.GetRenderBounds(oPen);
                double dbDistX = oDrawingRect.Size.Width - oDesignShapeRect.Width;
                double dbDistY = oDrawingRect.Size.Height - oDesignShapeRect.Height;

                // Calc render geometry height side
                Point oPF1Point = new Point(-oDrawingRect.X, oDesignShapeRect.Height - (dbThickness / 2));
                Point oPF2Point = new Point(oDesignShapeRect.Width - dbDistX / 2, oDesignShapeRect.Height - (dbThickness / 2));
                Point oPF3Point = new Point(oDesignShapeCenterPoint.X, dbDistY - (dbThickness / 2));

                PathFigure pathFigure = new PathFigure();
                pathFigure.IsClosed = true;
                pathFigure.StartPoint = new Point(oPF3Point.X, oPF3Point.Y);
                pathFigure.Segments.Add(new LineSegment(new Point(oPF1Point.X, oPF1Point.Y), true));
                pathFigure.Segments.Add(new LineSegment(new Point(oPF2Point.X, oPF2Point.Y), true));

                PathGeometry pathGeometry = new PathGeometry();
                pathGeometry.Figures.Add(pathFigure);

                Rect targetPathRect = pathGeometry.GetRenderBounds(oPen);

                // Opening the group replaces its previous contents with this drawing.
                using (DrawingContext dc = oGroup.Open()) {
                    // In preview mode (not for print), if disable printer, use transparent color
                    if (EnumDeviceType.TelriviaPrinter == oDeviceType) {
                        // The backing rect is always drawn. The transparent variant paints
                        // nothing, but it still makes the drawing's bounds span targetPathRect.
                        dc.DrawRectangle(oBrushOff, null, targetPathRect);
                    } else {
                        dc.DrawRectangle(new SolidColorBrush(Colors.Transparent), null, targetPathRect);
                    }

                    // In background mode the opacity dims the fill. Otherwise the fill is drawn at
                    // full strength and only the outline is dimmed.
                    if (bBackground) {
                        dc.PushOpacity(dbOpacity);
                        dc.DrawGeometry(oOnBrush, null, pathGeometry);
                    } else {
                        dc.DrawGeometry(oOnBrush, null, pathGeometry);
                        dc.PushOpacity(dbOpacity);
                        dc.DrawGeometry(null, oPen, pathGeometry);
                    }
                    // This Pop balances the single PushOpacity taken in either branch.
                    dc.Pop();
                }

                if (bOnColorHasTransparency) {
                    // Subtracting the widened stroke from the bounds leaves the outline band as a
                    // hole in the clip.
                    oClipGeometry = Geometry.Combine(new RectangleGeometry(targetPathRect), pathGeometry.GetWidenedPathGeometry(oPen), GeometryCombineMode.Exclude, null);
                }

                return new DrawingBrush(oGroup);
            } catch { // NOSONAR
            }
            return null;
        }

        /// <summary>
        /// Each child drawing of the stored group is replayed before base rendering.
        /// </summary>
        protected override void OnRender(DrawingContext dc) {
            if (null != this.DrawGroup) {
                foreach (var oItem in this.DrawGroup.Children) {
                    dc.DrawDrawing(oItem);
                }
            }
            base.OnRender(dc);
        }
    }
}
