/*
 * Draws a horizontal ruler as a tick-and-label image and keeps it in step with its scale settings.
 * Each overridden setting property stores its value through RulerBase and then redraws; those that
 * change the unit or axis also rebuild the tooltip. Show first checks that the control is
 * initialized and that every setting of the current mode is present. It then paints the same scale
 * twice: black on white into shpBase, and white on black into the hidden shpReverse. ShowMouseDrag
 * later reveals a band of shpReverse over the dragged span and clips that band out of shpBase,
 * which makes the range look inverted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Linq;
using System.Xml.Linq;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.App;
using Library = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.Controls
{
    public class HorizontalRuler : RulerBase
    {
        #region public

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HorizontalRuler()
            : base(true)
        {
            // イベントハンドラを登録
            this.SizeChanged += new SizeChangedEventHandler(This_SizeChanged);
        }


        /// <summary>
        /// 回転を設定/取得します。
        /// </summary>
        public override EnumRotation Rotation
        {
            get
            {
                return base.Rotation;
            }
            set
            {
                // The base setter must run first. It stores the value and records it as supplied,
                // and Show needs that record before it will draw.
                base.Rotation = value;
                Show();
                // The tooltip names the X axis for 0 and 180 degrees and the Y axis for 90 and
                // 270, so it has to change with the rotation.
                ShowToolTip();
            }
        }

        /// <summary>
        /// 拡大率を設定/取得します。
        /// </summary>
        public override int Zoom
        {
            get
            {
                return base.Zoom;
            }
            set
            {
                base.Zoom = value;
                Show();
            }
        }

        /// <summary>
        /// 単位を設定/取得します。
        /// </summary>
        public override EnumCoordinateUnit CoordinateUnit
        {
            get
            {
                return base.CoordinateUnit;
            }
            set
            {
                base.CoordinateUnit = value;
                Show();
                // The tooltip text includes the unit name, so a unit change needs a new tooltip as
                // well as a new image.
                ShowToolTip();
            }
        }

        /// <summary>
        /// 物理解像度(dpc)を設定/取得します。
        /// </summary>
        public override double DotDensity
        {
            get
            {
                return base.DotDensity;
            }
            set
            {
                base.DotDensity = value;
                Show();
            }
        }
        
        /// <summary>
        /// 開始ドットを設定/取得します。
        /// </summary>
        public override int StartDot
        {
            get
            {
                return base.StartDot;
            }
            set
            {
                base.StartDot = value;
                Show();
            }
        }

        /// <summary>
        /// 表示単位を設定/取得します。
        /// </summary>
        public override EnumDisplayUnit DisplayUnit
        {
            get
            {
                return base.DisplayUnit;
            }
            set
            {
                base.DisplayUnit = value;
                Show();
                ShowToolTip();
            }
        }

        /// <summary>
        /// 開始ピクセル数を設定/取得します。
        /// </summary>
        public override double StartPixel
        {
            get
            {
                return base.StartPixel;
            }
            set
            {
                base.StartPixel = value;
                Show();
            }
        }

        /// <summary>
        /// ルーラーを再描画します。
        /// </summary>
        public override void Show()
        {
            // 初期化完了
            if (!this.IsInitialized)
            {
                // Drawing is skipped until the control is initialized; later property sets or a
                // size change call Show again.
                return;
            }
            // ルーラーのスケールが規定されていない
            if (!HasParameter)
            {
                // HasParameter requires every setting of the current mode, design or graphic, to
                // have been assigned at least once, so a partly configured ruler stays blank.
                return;
            }
            // スケールはデザインだができていない
            if (IsDesign && DotDensity <= 0d)
            {
                // Design mode converts dots through DotDensity, so with a zero or negative density
                // the ruler is not drawn.
                return;
            }
            // 再表示する
            ShowShape(shpBase, Brushes.Black, Brushes.White);
            // Clearing the clip and hiding shpReverse drops any drag highlight, because the new
            // image may no longer line up with the old drag range.
            shpBase.Clip = null;
            ShowShape(shpReverse, Brushes.White, Brushes.Black);
            shpReverse.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// ルーラー表示用の設定情報を格納し、ルーラーを再描画します。
        /// </summary>
        /// <param name="eUnit">単位</param>
        /// <param name="eRotation">回転</param>
        /// <param name="nZoom">倍率</param>
        /// <param name="nDotDensity">物理解像度(dpc)</param>
        /// <param name="nStartDot">表示開始ドット</param>
        public override void Show(EnumCoordinateUnit eUnit, EnumRotation eRotation, int nZoom, double nDotDensity, int nStartDot)
        {
            // 設定を格納
            base.Show(eUnit, eRotation, nZoom, nDotDensity, nStartDot);
            // 再表示する
            Show();
        }

        /// <summary>
        /// ルーラー表示用の設定情報を格納し、ルーラーを再描画します。
        /// </summary>
        /// <param name="eUnit">表示単位</param>
        /// <param name="eRotation">回転</param>
        /// <param name="nZoom">倍率</param>
        /// <param name="nStartPixel">表示開始ピクセル数</param>
        public override void Show(EnumDisplayUnit eUnit, EnumRotation eRotation, int nZoom, int nStartPixel)
        {
            // 設定を格納
            base.Show(eUnit, eRotation, nZoom, nStartPixel);
            // 再表示する
            Show();
        }

        /// <summary>
        /// マウスドラッグの範囲をルーラー上に表示します。
        /// </summary>
        public override void ShowMouseDrag(Rect oRect)
        {
            // The drag band runs along the bottom edge and is DragThickness high. With an
            // ActualHeight of 24, its top is at 14 and its height is 10. Math.Max keeps the top at
            // 0 when the ruler is shorter than the band.
            double nLeft = Math.Max(0, this.ActualHeight - RulerBase.Const.DragThickness);
            double nHeight = this.ActualHeight - nLeft;
            Rect oDragRect = new Rect(oRect.X, nLeft, oRect.Width, nHeight);
            // Only the horizontal extent comes from the drag rectangle; intersecting with the
            // ruler's own bounds trims any part that lies outside the control.
            oDragRect.Intersect(ActualRect);
            // 矢印とマウスドラッグ範囲を非表示
            HideMousePointer();
            // HideMouseDrag resets both shapes first, so the clips set below replace those of an
            // earlier drag instead of adding to them.
            HideMouseDrag();
            // 一部を反転
            shpBase.Clip = Geometry.Combine(new RectangleGeometry(ActualRect), new RectangleGeometry(oDragRect), GeometryCombineMode.Exclude, null);
            shpReverse.Clip = new RectangleGeometry(oDragRect);
            shpReverse.Visibility = Visibility.Visible;
        }
        #endregion

        #region private

        /// <summary>
        /// シェイプにルーラーを表示
        /// </summary>
        /// <param name="oShape">底のシェイプ</param>
        /// <param name="oOnBrush">Onブラシ</param>
        /// <param name="oOffBrush">Offブラシ</param>
        private void ShowShape(Rectangle oShape, Brush oOnBrush, Brush oOffBrush)
        {
            // Rotations of 180 and 270 degrees run the scale from the right edge toward the left.
            bool bIsReverse = false;
            switch (Rotation)
            {
                case EnumRotation.Rotation180:
                case EnumRotation.Rotation270:
                    bIsReverse = true;
                    break;
            }
            double nStart = 0d;
            double nInter = 0d;
            double nOffset = 0d;
            // nOffset is where the visible area starts, in unscaled pixels. In design mode it is
            // derived from StartDot through DotDensity and Dpi; in graphic mode StartPixel is
            // already in pixels.
            if (IsDesign)
            {
                nOffset = Library.DotToPixel(DotDensity, StartDot, Dpi);
            }
            else
            {
                nOffset = StartPixel;
            }
            // nPoints is the last unscaled pixel position that fits: the visible width divided by
            // the zoom factor, plus the start offset. With ActualWidth 500, Zoom 200 and an offset
            // of 30, this gives Floor(250 + 30) = 280.
            double nPoints = Math.Floor(this.ActualWidth / (double)Scale + nOffset);
            // Each unit case below sets five values: nSmallInterValue (the minor step in that
            // unit), nInter (that step in screen pixels after zoom), sd (the first whole step at
            // or after the start), nStart (the screen distance from the edge to sd) and ed (the
            // last step that fits). An unknown unit throws.
            decimal sd, ed, nSmallInterValue;
            if (IsDesign)
            {
                switch (CoordinateUnit)
                {
                    case EnumCoordinateUnit.Mm: // ミリメートル
                        nSmallInterValue = 1M;
                        nInter = Library.MmToPixel(nSmallInterValue, Dpi) * (double)Scale;
                        decimal d = (decimal)Library.DotToMm(DotDensity, StartDot);
                        // The start is rounded up to the next whole millimetre. If StartDot
                        // corresponds to 12.3 mm, sd is 13 and the first tick is drawn 0.7 mm
                        // times the zoom factor from the edge.
                        sd = Math.Ceiling(d);
                        nStart = Library.MmToPixel((sd - d) * Scale, Dpi);
                        ed = (decimal)Library.PixelToMm(nPoints, Dpi);
                        // ed is rounded down to a whole step, so the loop stops at the last tick
                        // inside the visible range.
                        ed = Math.Floor(ed);
                        break;
                    case EnumCoordinateUnit.Inch: // インチ
                        nSmallInterValue = 0.1M;
                        nInter = Library.InchToPixel((double)nSmallInterValue, Dpi) * (double)Scale;
                        decimal i = (decimal)Library.DotToInch(DotDensity, StartDot);
                        // Inches use tenth-inch steps, so rounding works on tenths: a start of
                        // 0.23 inch gives sd = Ceiling(2.3) / 10 = 0.3.
                        sd = Math.Ceiling(i * 10) / 10M;
                        nStart = Library.InchToPixel((double)((sd - i) * Scale), Dpi);
                        ed = (decimal)Library.PixelToInch(nPoints, Dpi);
                        ed = Math.Floor(ed * 10) / 10M;
                        break;
                    case EnumCoordinateUnit.Dot: // ドット
                        nSmallInterValue = (decimal)DotDensity;
                        // In dot units one minor step is DotDensity dots; nInter converts that
                        // many dots, taking the integer part of DotDensity, to pixels and applies
                        // the zoom.
                        nInter = Library.DotToPixel(DotDensity, (int)DotDensity, Dpi) * (double)Scale;
                        decimal dot = StartDot;
                        // sd is the next multiple of DotDensity at or after StartDot; with a
                        // density of 12 and StartDot 30, it is Ceiling(2.5) * 12 = 36.
                        sd = Math.Ceiling(dot / nSmallInterValue) * nSmallInterValue;
                        int n = 0;
                        // The gap to sd is scaled by the zoom factor and truncated to a whole
                        // number of dots before it is converted to pixels.
                        n = (int)((sd - dot) * Scale);
                        nStart = Library.DotToPixel(DotDensity, n, Dpi);
                        ed = Library.PixelToDot(DotDensity, nPoints, Dpi);
                        ed = Math.Floor(ed / nSmallInterValue) * nSmallInterValue;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch (DisplayUnit)
                {
                    case EnumDisplayUnit.Mm: // ミリメートル
                        nSmallInterValue = 1M;
                        nInter = Library.MmToPixel(nSmallInterValue, Dpi) * (double)Scale;
                        // Graphic mode takes the start from StartPixel instead of StartDot; apart
                        // from that, the millimetre and inch cases match the design ones.
                        decimal d = (decimal)Library.PixelToMm(StartPixel, Dpi);
                        sd = Math.Ceiling(d);
                        nStart = Library.MmToPixel((sd - d) * Scale, Dpi);
                        ed = (decimal)Library.PixelToMm(nPoints, Dpi);
                        ed = Math.Floor(ed);
                        break;
                    case EnumDisplayUnit.Inch: // インチ
                        nSmallInterValue = 0.1M;
                        nInter = Library.InchToPixel((double)nSmallInterValue, Dpi) * (double)Scale;
                        decimal i = (decimal)Library.PixelToInch(StartPixel, Dpi);
                        sd = Math.Ceiling(i * 10) / 10M;
                        nStart = Library.InchToPixel((double)((sd - i) * Scale), Dpi);
                        ed = (decimal)Library.PixelToInch(nPoints, Dpi);
                        ed = Math.Floor(ed * 10) / 10M;
                        break;
                    // Pixel and dot display units share fixed steps of 10 unscaled pixels: minor
                    // ticks every 10, middle ticks every 50 and labelled ticks every 100. With
                    // StartPixel 37 and Zoom 100, sd is 40 and nStart is 3; for nPoints 280, ed is
                    // 280.
                    case EnumDisplayUnit.Pixel: // ピクセル
                    case EnumDisplayUnit.Dot: // ドット
                        nSmallInterValue = 10M;
                        nInter = (double)nSmallInterValue * (double)Scale;
                        decimal dot = (decimal)StartPixel;
                        sd = Math.Ceiling(dot / nSmallInterValue) * nSmallInterValue;
                        nStart = (double)((sd - dot) * Scale);
                        ed = (decimal)nPoints;
                        ed = Math.Floor(ed / nSmallInterValue) * nSmallInterValue;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            // A major step is ten minor steps and a middle step is five. In millimetres, for
            // example, the ruler labels every 10 mm and marks every 5 mm.
            decimal nBigInterValue = nSmallInterValue * 10M;
            decimal nMiddleInterValue = nSmallInterValue * 5M;
            // テキスト横のサイズ
            double nWidth = 10d * nInter - 2d;
            // テキスト縦のサイズ
            double nHeight = 20d;
            // In reverse rotation nStart is measured from the right edge, so the first tick lies
            // nStart pixels to the left of ActualWidth.
            double nActualStart = (bIsReverse ? this.ActualWidth - nStart : nStart);
            // ルーラーのシェイプを作成
            DrawingGroup oDrawing = new DrawingGroup();
            // All ticks and labels are recorded into one DrawingGroup and applied as the shape's
            // fill, instead of adding a child element for each tick.
            using (DrawingContext oDrawingContext = oDrawing.Open())
            {
                Pen oLinePen = new Pen(oOnBrush, 1d);
                // ルーラー背景
                oDrawingContext.DrawRectangle(oOffBrush, null, ActualRect);
                long nCount = 0;
                // Positions are stepped in decimal, so repeated additions of 0.1 stay exact and
                // the modulo tests below find multiples precisely. The screen position is
                // nActualStart plus or minus nCount times nInter.
                for (decimal nPosition = sd; nPosition <= ed; nPosition += nSmallInterValue)
                {
                    double nX;
                    if (bIsReverse)
                    {
                        nX = nActualStart - nInter * nCount;
                    }
                    else
                    {
                        nX = nActualStart + nInter * nCount;
                    }
                    // Each tick runs from nYLine down to the bottom edge. Minor ticks start at 22,
                    // middle ticks at 15 and major ticks at 2, so major ticks are the longest.
                    double nYLine = 22d;
                    if (nPosition % nBigInterValue == 0)
                    {
                        nYLine = 2d;
                        TextBlock oText = new TextBlock();
                        oText.FontFamily = this.FontFamily;
                        oText.Foreground = oOnBrush;
                        oText.Background = oOffBrush;
                        oText.FontSize = 10;
                        oText.Text = nPosition.ToString();
                        // The label is first measured without limits to learn its natural size,
                        // which decides whether it must shrink.
                        oText.Measure(new Size(Double.MaxValue, Double.MaxValue));
                        double nWRatio = 1d;
                        double nHRatio = 1d;
                        // A label may be no wider than the space between two major ticks less 2
                        // pixels, and no taller than 20 pixels. An oversized label is scaled down
                        // by separate width and height ratios and then measured again.
                        if (oText.DesiredSize.Width > nWidth)
                        {
                            nWRatio = nWidth / oText.DesiredSize.Width;
                        }
                        if (oText.DesiredSize.Height > nHeight)
                        {
                            nHRatio = nHeight / oText.DesiredSize.Height;
                        }
                        if (nWRatio != 1d || nHRatio != 1d)
                        {
                            oText.RenderTransform = new ScaleTransform(nWRatio, nHRatio);
                            oText.Measure(new Size(nWidth, nHeight));
                        }
                        // A VisualBrush paints the measured TextBlock into the drawing, because a
                        // drawing context draws brushes and geometry rather than UI elements.
                        VisualBrush oVisualBrush = new VisualBrush(oText);
                        if (bIsReverse)
                        {
                            // In reverse order the label sits to the left of its tick and is
                            // skipped if it would cross the left edge. In normal order it sits to
                            // the right and is skipped if it would pass ActualWidth.
                            if (nX - 1d - oText.DesiredSize.Width >= 0)
                            {
                                oDrawingContext.DrawRectangle(oVisualBrush, null, new Rect(new Point(nX - 1d - oText.DesiredSize.Width, 1d), oText.DesiredSize));
                            }
                        }
                        else
                        {
                            if (nX + 1d + oText.DesiredSize.Width <= this.ActualWidth)
                            {
                                oDrawingContext.DrawRectangle(oVisualBrush, null, new Rect(new Point(nX + 1d, 1d), new Size(oText.DesiredSize.Width, oText.DesiredSize.Height)));
                            }
                        }
                    }
                    else if (nPosition % nMiddleInterValue == 0)
                    {
                        nYLine = 15d;
                    }
                    oDrawingContext.DrawLine(oLinePen, new Point(nX, nYLine), new Point(nX, this.ActualHeight));
                    ++nCount;
                }
            }
            // Assigning a new DrawingBrush replaces the previous image entirely, so each call
            // draws from scratch.
            oShape.Fill = new DrawingBrush(oDrawing);
        }

        /// <summary>
        /// ツールチップを表示
        /// </summary>
        private void ShowToolTip()
        {
            // 単位文字列
            string sUnit;
            // Design mode takes the unit name from the coordinate unit. Graphic mode looks up a
            // localized resource string for each display unit, and an unknown value throws.
            if (IsDesign)
            {
                sUnit = Manager.Design.GetCoordinateUnitString(CoordinateUnit);
            }
            else
            {
                switch (DisplayUnit)
                {
                    case EnumDisplayUnit.Mm: // ミリメートル
                        sUnit = Manager.App.GetBaseString("DisplayUnit.Mm");
                        break;
                    case EnumDisplayUnit.Inch: // インチ
                        sUnit = Manager.App.GetBaseString("DisplayUnit.Inch");
                        break;
                    case EnumDisplayUnit.Pixel: // ピクセル
                        sUnit = Manager.App.GetBaseString("DisplayUnit.Pixel");
                        break;
                    case EnumDisplayUnit.Dot: // ドット
                        sUnit = Manager.App.GetBaseString("DisplayUnit.Dot");
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            // ツールチップを作成
            switch (Rotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    // GetString fills the resource text with the unit name. It returns null when
                    // the resource is empty or formatting fails, which leaves the control without
                    // a tooltip.
                    ToolTip = GetString("ToolTip.X", sUnit);
                    break;
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    ToolTip = GetString("ToolTip.Y", sUnit);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
        #endregion

        #region イベント ハンドラ
        private void This_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Redraws using the new ActualWidth and ActualHeight, which set both the visible range
            // and the tick lengths.
            Show();
        }
        #endregion


    }

}
