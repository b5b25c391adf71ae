/*
 * Builds WPF drawings for a rectangle shape with an on (border) color and an off (fill) color, and
 * renders them under a clip. The instance Show passes a shape's data and pixel converters to the
 * static Show, which always asks GetBrush for print output into a DrawingGroup. Show stores the
 * group and clip on the control, and InvalidateVisual leads to OnRender, which replays the group's
 * drawings inside that clip. GetBrush can also be called alone, with bPrint false to get a plain
 * solid brush for background shapes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class RectangleShapeContent : ShapeContentBase
    {
        /// <summary>
        /// Builds a fresh group on each call, so content from an earlier call is replaced rather
        /// than added to.
        /// </summary>
        public void Show(RectangleShape oShape, Color oOnColor, Color oOffColor)
        {
            var oGroup = new DrawingGroup();

            Geometry oClipGeometry;
            Show(
                oShape.ViewModel.MyData,
                oShape.PixelSize,
                oShape.PixelHeight,
                oShape.PixelWidth,
                oOnColor,
                oOffColor,
                oShape.GetPixel,
                oShape.GetPixelX,
                oShape.GetPixelY,
                out oClipGeometry,
                oShape.DeviceType,
                oGroup);

            DrawGroup = oGroup;
            ClipGeometry = oClipGeometry;

            InvalidateVisual();
        }

        /// <summary>
        /// Forwards to GetBrush with bPrint fixed to true and discards the brush; callers receive
        /// the drawings only through oGroup and the clip only through oClipGeometry.
        /// </summary>
        public static void Show(
            Rectangle oRectangle,
            Size oPixelSize,
            double nPixelHeight,
            double nPixelWidth,
            Color oOnColor,
            Color oOffColor,
            Func<int, double> fGetPixel,
            Func<int, double> fGetPixelX,
            Func<int, double> fGetPixelY,
            out Geometry oClipGeometry,
            EnumDeviceType oDeviceType,
            DrawingGroup oGroup = null)
        {
            oClipGeometry = new RectangleGeometry();
            GetBrush(oRectangle, oPixelSize, nPixelHeight, nPixelWidth, oOnColor, oOffColor, fGetPixel, fGetPixelX, fGetPixelY, true, out oClipGeometry, oDeviceType, oGroup);
        }

        /// <summary>
        /// Returns a brush for the rectangle and outputs a clip outline only for transparent
        /// borders on TelriviaPrinter. Any exception yields null.
        /// </summary>
        public static Brush GetBrush(
            Rectangle oRectangle,
            Size oPixelSize,
            double nPixelHeight,
            double nPixelWidth,
            Color oOnColor,
            Color oOffColor,
            Func<int, double> fGetPixel,
            Func<int, double> fGetPixelX,
            Func<int, double> fGetPixelY,
            bool bPrint,
            out Geometry oClipGeometry,
            EnumDeviceType oDeviceType = EnumDeviceType.TelriviaPrinter,
            DrawingGroup oGroup = null)
        {
            // 반환 값 초기화.
            oClipGeometry = null;

            try
            {
                // A group supplied by the caller is filled in place, and the returned DrawingBrush
                // wraps that same group.
                if (oGroup == null)
                    oGroup = new DrawingGroup();

                // The on color's alpha becomes a drawing opacity, e.g. A = 128 gives about 0.50.
                // The brush below is forced opaque, so any transparency comes only from
                // PushOpacity.
                double nOGOpasity = (double)oOnColor.A / (double)255;
                SolidColorBrush oOnBrush = new SolidColorBrush(new Color() { A = 255, R = oOnColor.R, G = oOnColor.G, B = oOnColor.B });
                SolidColorBrush oOffBrush = new SolidColorBrush(oOffColor);
                // A fully transparent on color marks a hollow border: on the TelriviaPrinter
                // device its outline is cut out through the clip instead of being drawn.
                bool isTransparent = oOnColor.A == 0;

                // The draw area starts at the origin and has the pixel size; every edge position
                // below is measured from it.
                Rect rectDrawArea = new Rect(oPixelSize);

                // BorderThickness 가로, 세로 값이 같다면 좌우 상하 동일한 컬러로 그린다.
                if (oRectangle.BorderThicknessH == oRectangle.BorderThicknessV)
                {
                    // In this branch one thickness, converted by fGetPixel, serves all four sides.
                    double nPixelBorderThickness = fGetPixel.Invoke(oRectangle.BorderThicknessH);
                    Pen oPen = new Pen(oOnBrush, nPixelBorderThickness);
                    bool bIsBackground = oRectangle.IsBackground;
                    // Background shapes are filled entirely with the on color and skip the border
                    // and corner handling.
                    if (bIsBackground)
                    {
                        // Without printing, the opaque on brush is returned; no opacity is applied
                        // and the group is left untouched.
                        if (bPrint == false)
                            return oOnBrush;

                        using (DrawingContext dc = oGroup.Open())
                        {
                            dc.PushOpacity(nOGOpasity);
                            dc.DrawRectangle(oOnBrush, null, rectDrawArea);
                            dc.Pop();
                        }

                        return new DrawingBrush(oGroup);
                    }

                    double nCornerRadius = fGetPixel.Invoke(oRectangle.CornerRadius);
                    oPen.DashStyle = Library.GetDashStyle(oRectangle.LineType);

                    GeometryGroup oMyGeometryGroups = new GeometryGroup();
                    oMyGeometryGroups.FillRule = FillRule.Nonzero;

                    using (DrawingContext dc = oGroup.Open())
                    {
                        // A border reaching half of either side would overlap itself, so it is
                        // clamped to half the smaller side and treated as a full fill. For 100 x
                        // 40 pixels and thickness 30, the thickness becomes 20 and the off fill is
                        // skipped.
                        if ((nPixelBorderThickness >= (nPixelHeight / 2)) || (nPixelBorderThickness >= (nPixelWidth / 2)))
                        {
                            // [Height 기준 or Width 기준] 작은쪽의 반.
                            if (nPixelHeight > nPixelWidth)
                                nPixelBorderThickness = nPixelWidth / 2;
                            else
                                nPixelBorderThickness = nPixelHeight / 2;

                            oPen = new Pen(oOnBrush, nPixelBorderThickness);

                            bIsBackground = true;
                        }

                        // The outline is inset by half the thickness because a pen strokes
                        // centered on its path. With 100 x 40 and thickness 4 the rectangle is (2,
                        // 2, 96, 36), which keeps the stroke inside the draw area.
                        var oRG = new RectangleGeometry(new Rect(
                            nPixelBorderThickness / 2, nPixelBorderThickness / 2,
                            rectDrawArea.Width - nPixelBorderThickness, rectDrawArea.Height - nPixelBorderThickness),
                            nCornerRadius, nCornerRadius);

                        // On the printer the off color fills the whole square area beneath the
                        // border; on other devices it fills only the inset, rounded outline.
                        if (oDeviceType == EnumDeviceType.TelriviaPrinter)
                        {
                            if (bIsBackground == false)
                                dc.DrawRectangle(oOffBrush, null, rectDrawArea);

                            // 투명도 설정
                            dc.PushOpacity(nOGOpasity);

                            // Transparent borders are collected as filled outlines instead of
                            // strokes, so they can be subtracted when the clip is built.
                            if (isTransparent)
                                oMyGeometryGroups.Children.Add(oRG.GetWidenedPathGeometry(oPen));
                            else
                                dc.DrawGeometry(null, oPen, oRG);
                        }
                        else
                        {
                            if (bIsBackground == false)
                                dc.DrawGeometry(oOffBrush, null, oRG);

                            // 투명도 설정
                            dc.PushOpacity(nOGOpasity);

                            // Line 그림
                            dc.DrawGeometry(null, oPen, oRG);
                        }

                        // Closes the opacity pushed in either device branch. After the context
                        // closes, the gathered outlines are excluded from the full area, leaving
                        // holes where the border would sit.
                        dc.Pop();
                    }

                    // 뚫린 그림이라면 ClipGeometry를 반환한다.
                    if (isTransparent && oDeviceType == EnumDeviceType.TelriviaPrinter)
                        oClipGeometry = Geometry.Combine(new RectangleGeometry(rectDrawArea), oMyGeometryGroups, GeometryCombineMode.Exclude, null);

                    return new DrawingBrush(oGroup);
                }

                // 가로, 세로 크기가 다르다면 각각 4변에 그려준다.
                else
                {
                    // Horizontal thickness is measured along Y through fGetPixelY for the top and
                    // bottom edges. Vertical thickness covers the left and right edges.
                    double nWidthH = fGetPixelY.Invoke(oRectangle.BorderThicknessH);
                    double nWidthV = fGetPixelX.Invoke(oRectangle.BorderThicknessV);
                    // Either thickness reaching half of its matching dimension fills the shape,
                    // e.g. a top/bottom thickness of 20 on a height of 40.
                    bool bIsBackground = oRectangle.IsBackground;

                    // 너무 커서 꽉채워야 할 경우.
                    if (nWidthH >= (nPixelHeight / 2) || nWidthV >= (nPixelWidth / 2))
                    {
                        bIsBackground = true;
                    }

                    // IsBackground : 50% 이상인 경우, 꽉 채움
                    if (bIsBackground == true)
                    {
                        if (bPrint == false)
                            return oOnBrush;

                        using (DrawingContext dc = oGroup.Open())
                        {
                            dc.PushOpacity(nOGOpasity);
                            dc.DrawRectangle(oOnBrush, null, rectDrawArea);
                            dc.Pop();
                        }

                        return new DrawingBrush(oGroup);
                    }

                    // Border로 4변에 그림
                    Pen oPen = new Pen(oOnBrush, nWidthH);
                    // This pen uses the horizontal thickness for the top and bottom edges. It is
                    // replaced by a pen with the vertical thickness before the left and right
                    // edges, so this order must be kept.
                    oPen.DashStyle = Library.GetDashStyle(oRectangle.LineType);

                    GeometryGroup oMyGeometryGroups = new GeometryGroup();
                    oMyGeometryGroups.FillRule = FillRule.Nonzero;

                    using (DrawingContext dc = oGroup.Open())
                    {
                        // The printer fills the whole area with the off color. Other devices fill
                        // the area inset by half of each thickness, e.g. 100 x 40 with vertical 6
                        // and horizontal 4 gives (3, 2, 94, 36).
                        if (oDeviceType == EnumDeviceType.TelriviaPrinter)
                        {
                            dc.DrawRectangle(oOffBrush, null, rectDrawArea);
                        }
                        else
                        {
                            Rect rectBg = new Rect(nWidthV / 2, nWidthH / 2, rectDrawArea.Width - nWidthV, rectDrawArea.Height - nWidthH);
                            dc.DrawRectangle(oOffBrush, null, rectBg);
                        }

                        dc.PushOpacity(nOGOpasity);

                        // 상단
                        double nPixelBorderWidthH = nWidthH / 2;
                        // Each edge is a full-length line set half a thickness in from its side,
                        // so its stroke reaches the outer edge and the corners are covered where
                        // lines overlap.
                        var oDirLineUpper = new LineGeometry(new Point(0, nPixelBorderWidthH), new Point(rectDrawArea.Width, nPixelBorderWidthH));
                        if (isTransparent)
                            oMyGeometryGroups.Children.Add(oDirLineUpper.GetWidenedPathGeometry(oPen));
                        else
                            dc.DrawGeometry(null, oPen, oDirLineUpper);

                        // 하단
                        nPixelBorderWidthH = rectDrawArea.Height - nPixelBorderWidthH;
                        // The bottom line mirrors the top one, e.g. height 40 and thickness 4 put
                        // it at y = 38.
                        var oDirLineLower = new LineGeometry(new Point(0, nPixelBorderWidthH), new Point(rectDrawArea.Width, nPixelBorderWidthH));
                        if (isTransparent)
                            oMyGeometryGroups.Children.Add(oDirLineLower.GetWidenedPathGeometry(oPen));
                        else
                            dc.DrawGeometry(null, oPen, oDirLineLower);

                        //세로선 설정
                        oPen = new Pen(oOnBrush, nWidthV);

                        // 좌측
                        double nPixelBorderWidthV = nWidthV / 2;
                        var oDirLineLeft = new LineGeometry(new Point(nPixelBorderWidthV, 0), new Point(nPixelBorderWidthV, rectDrawArea.Height));
                        if (isTransparent)
                            oMyGeometryGroups.Children.Add(oDirLineLeft.GetWidenedPathGeometry(oPen));
                        else
                            dc.DrawGeometry(null, oPen, oDirLineLeft);

                        // 우측
                        nPixelBorderWidthV = rectDrawArea.Width - nPixelBorderWidthV;
                        // The right line mirrors the left one, e.g. width 100 and thickness 6 put
                        // it at x = 97.
                        var oDirLineRight = new LineGeometry(new Point(nPixelBorderWidthV, 0), new Point(nPixelBorderWidthV, rectDrawArea.Height));
                        if (isTransparent)
                            oMyGeometryGroups.Children.Add(oDirLineRight.GetWidenedPathGeometry(oPen));
                        else
                            dc.DrawGeometry(null, oPen, oDirLineRight);

                        // Pops the opacity; as in the equal-thickness branch, transparent printer
                        // borders then become holes in the clip.
                        dc.Pop();
                    }

                    // 뚫린 그림이라면 ClipGeometry를 반환한다.
                    if (isTransparent && oDeviceType == EnumDeviceType.TelriviaPrinter)
                        oClipGeometry = Geometry.Combine(new RectangleGeometry(rectDrawArea), oMyGeometryGroups, GeometryCombineMode.Exclude, null);

                    return new DrawingBrush(oGroup);
                }
            }
            catch
            {
            }

            // Reached only after an exception, so the clip output keeps the null set at the start.
            return null;
        }

        /// <summary>
        /// Draws nothing unless visible; otherwise each stored drawing is replayed inside the clip
        /// that Show set, and the clip is popped before the base rendering runs.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            if (Visibility != Visibility.Visible)
                return;

            dc.PushClip(ClipGeometry);

            // DrawGroup can be null before the first Show; in that case the clip is only pushed
            // and popped.
            if (DrawGroup != null)
            {
                foreach (Drawing d in DrawGroup.Children)
                {
                    dc.DrawDrawing(d);
                }
            }

            dc.Pop();
            base.OnRender(dc);
        }
    }
}
