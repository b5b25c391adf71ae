/*
 * Renders a table shape as a WPF DrawingGroup and handles the editing gestures on it: dragging a
 * grid line, selecting a rectangle of cells, and merging or splitting the selected cells. Show
 * builds the group through the static GetBrush, which draws the body, border and grid lines,
 * appends the drag guide and the selection box through callbacks, and computes the clip geometry.
 * Drag and selection state lives in instance fields that the Move and Select methods read and
 * reset. Both overlays are found again in the group by their shared brush instance. Hit testing,
 * moving and selecting rely on the TableShape stored by the first Show overload, so that overload
 * must run first; OnRender then draws the group in two opacity passes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// Holds the shape, its drawing, the drag state and the cell selection for one table on screen;
    /// the row and column numbers it keeps are 1-based, with 0 meaning none.
    /// </summary>
    public class TableShapeContent : ShapeContentBase
    {
        #region Fields

        /// <summary>
        /// Set only by the first Show overload; hit testing, line moving and selection read its
        /// pixel conversions and its ViewModel.MyData table, so those calls need that Show to have
        /// run.
        /// </summary>
        private TableShape m_oShape;

        /// <summary>
        /// True while the line being dragged is horizontal; MoveLineBegin sets it, and MoveLine and
        /// MoveCommit read it to decide whether the Y or the X coordinate changes.
        /// </summary>
        private bool m_bMovingHorizontalLine = false;
        /// <summary>
        /// Index in DrawGroup.Children of the line being dragged, or -1 when no drag is under way;
        /// MoveLineBegin sets it and InitializeMoveLine resets it.
        /// </summary>
        private int m_nMovingChildIndex = -1;
        /// <summary>
        /// 1-based position of the dragged line in the table's VerticalLocation or
        /// HorizontalLocation list, so MoveCommit writes entry m_nMovingLocationNumber - 1; 0 means
        /// no location matched.
        /// </summary>
        private int m_nMovingLocationNumber = 0;
        /// <summary>
        /// Pixel rectangle of the drag guide. MoveLine updates it, ShowMovingLine draws it only
        /// when its width or height is above zero, and MoveCommit takes the new line position from
        /// its X or Y.
        /// </summary>
        private Rect m_oMovingLine = new Rect();

        /// <summary>
        /// Half-transparent fill shared by the selection box and the drag guide. Both overlays get
        /// this same instance, so GetSelectedChildrenIndex and GetMovingLineChildrenIndex can find
        /// them in the group by comparing brushes.
        /// </summary>
        private System.Windows.Media.Brush m_oSelectedBrush = new SolidColorBrush(Color.FromArgb(128, TableShape.Const.SelectedColor.R, TableShape.Const.SelectedColor.G, TableShape.Const.SelectedColor.B));

        /// <summary>
        /// Anchor row of the selection, 1-based; BeginSelectCell sets it only while it is 0, so
        /// later drags keep the same anchor.
        /// </summary>
        private int m_nSelectStartRow = 0;
        private int m_nSelectStartCol = 0;
        /// <summary>
        /// End cell, updated on each SelectCell hit; it may lie above or left of the anchor, which
        /// GetSelectedArea and GetSelectedRect put in order.
        /// </summary>
        private int m_nSelectEndRow = 0;
        private int m_nSelectEndCol = 0;

        /// <summary>
        /// Static, so every instance shares it, and the last GetBrush call sets it from the
        /// on-color alpha.
        /// </summary>
        private static double m_nOpacity = 0;

        /// <summary>
        /// This instance's on-color opacity, set by Show. OnRender applies it to every child that has a pen.
        /// </summary>
        private double m_nRenderOpacity = 0;
        #endregion

        #region Methods
        /// <summary>
        /// Returns true when the selection spans more than one cell and at least one boundary
        /// inside it is not yet combined. Example: rows 2 to 3 in column 1 give nRow 1 and 2 with
        /// nCol 0; only nRow 1 passes the row test, so GetLowerCombine(2, 1) alone decides, and no
        /// right boundary is checked because the selection has one column.
        /// </summary>
        public bool CanSelectedCellCombine(Data.Table oTable)
        {
            bool bRet = false;

            int nTopRow;
            int nBottomRow;
            int nLeftCol;
            int nRightCol;
            this.GetSelectedArea(out nTopRow, out nBottomRow, out nLeftCol, out nRightCol);

            // A single selected cell, or no selection at all with all four values 0, has no inner
            // boundary, so nothing can be combined.
            if ((nBottomRow - nTopRow) < 1 && (nRightCol - nLeftCol) < 1) return bRet;

            // The loops run 0-based; the table getters receive nRow + 1 and nCol + 1 because they
            // take 1-based numbers.
            for (int nRow = nTopRow - 1; nRow < nBottomRow; nRow++)
            {
                for (int nCol = nLeftCol - 1; nCol < nRightCol; nCol++)
                {
                    // The lower boundary is tested only for rows above the last selected row and
                    // above the last table row, so the edge under the selection's bottom row is
                    // never considered.
                    if (nRow < (nBottomRow - 1) && nRow < (oTable.RowCount - 1))
                    {
                        if (oTable.GetLowerCombine(nRow + 1, nCol + 1) == false)
                        {
                            bRet = true;
                            break;
                        }
                    }
                    // Same rule for right boundaries: only columns left of the last selected
                    // column and of the last table column.
                    if (nCol < (nRightCol - 1) && nCol < (oTable.ColumnCount - 1))
                    {
                        if (oTable.GetRightCombine(nRow + 1, nCol + 1) == false)
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
                // The inner break leaves only the column loop; this check ends the row loop once a
                // boundary has been found.
                if (bRet == true) break;
            }

            return bRet;
        }

        /// <summary>
        /// Mirror of CanSelectedCellCombine: returns true as soon as one inner boundary of a
        /// multi-cell selection is already combined, so a selection with nothing merged inside it
        /// cannot be split.
        /// </summary>
        public bool CanSelectedCellSplit(Data.Table oTable)
        {
            bool bRet = false;

            int nTopRow;
            int nBottomRow;
            int nLeftCol;
            int nRightCol;
            this.GetSelectedArea(out nTopRow, out nBottomRow, out nLeftCol, out nRightCol);

            // A single cell or an empty selection has no inner boundary to split.
            if ((nBottomRow - nTopRow) < 1 && (nRightCol - nLeftCol) < 1) return bRet;

            for (int nRow = nTopRow - 1; nRow < nBottomRow; nRow++)
            {
                for (int nCol = nLeftCol - 1; nCol < nRightCol; nCol++)
                {
                    if (nRow < (nBottomRow - 1) && nRow < (oTable.RowCount - 1))
                    {
                        if (oTable.GetLowerCombine(nRow + 1, nCol + 1) == true)
                        {
                            bRet = true;
                            break;
                        }
                    }
                    if (nCol < (nRightCol - 1) && nCol < (oTable.ColumnCount - 1))
                    {
                        if (oTable.GetRightCombine(nRow + 1, nCol + 1) == true)
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
                if (bRet == true) break;
            }

            return bRet;
        }

        /// <summary>
        /// 입력된 데이타 모델로 도형 Visual Content를 표시합니다.
        /// </summary>
        /// <param name="oPixelSize">픽셀 사이즈</param>
        /// <param name="oTable">테이블 데이타 모델</param>
        /// <param name="oOnColor">유효 컬러 객체</param>
        /// <param name="oOffColor">무효 컬러 객체</param>
        public void Show(TableShape oShape, System.Windows.Size oPixelSize, Data.Table oTable, Color oOnColor, Color oOffColor)
        {
            // The shape is stored before drawing because the second overload is handed its
            // GetPixel, GetPixelX and GetPixelY methods, and the hit-test and selection methods
            // use it afterwards.
            this.m_oShape = oShape;
            Geometry oClipGeometry = null;
            // A new group on every call; once assigned it replaces DrawGroup whole, so line
            // positions and overlays edited in the old group are rebuilt from the table and the
            // current drag and selection fields.
            DrawingGroup oGroup = new DrawingGroup();
            this.Show(oPixelSize, oTable, oOnColor, oOffColor, this.m_oShape.GetPixel, this.m_oShape.GetPixelX, this.m_oShape.GetPixelY, out oClipGeometry, this.m_oShape.DeviceType, oGroup);

            // The clip from GetBrush is applied to this element, so on a printer device with a
            // transparent on-color the cut-out border and line areas draw nothing of this shape.
            this.DrawGroup = oGroup;
            this.Clip = oClipGeometry;
            this.InvalidateVisual();
        }

        /// <summary>
        /// 입력된 데이타 모델로 도형 Visual Content를 표시합니다.
        /// </summary>
        /// <param name="oPixelSize">픽셀 사이즈</param>
        /// <param name="oTable">테이블 데이타 모델</param>
        /// <param name="oOnColor">유효 컬러 객체</param>
        /// <param name="oOffColor">무효 컬러 객체</param>
        /// <param name="fGetPixel">dot to pixel function</param>
        /// <param name="fGetPixelX">dot to x pixel function</param>
        /// <param name="fGetPixelY">dot to y pixel function</param>
        public void Show(Size oPixelSize, Data.Table oTable, Color oOnColor, Color oOffColor, System.Func<int, double> fGetPixel, System.Func<int, double> fGetPixelX, System.Func<int, double> fGetPixelY, out Geometry oClipGeometry, EnumDeviceType oDeviceType, System.Windows.Media.DrawingGroup oGroup = null)
        {
            // GetBrush writes the final clip into the same out parameter, replacing this value.
            oClipGeometry = new RectangleGeometry();
            // The instance methods travel as delegates because GetBrush is static; the guide and
            // selection overlays depend on this instance's fields, so GetBrush itself needs no
            // instance state.
            Action<DrawingGroup> aShowMovingLine = this.ShowMovingLine;
            Action<Data.Table, DrawingGroup> aShowSelectedCell = this.ShowSelectedCell;

            GetBrush(oTable, oPixelSize, oOnColor, oOffColor, fGetPixel, fGetPixelX, fGetPixelY, aShowMovingLine, aShowSelectedCell, false, out oClipGeometry, oDeviceType, oGroup);
            // Alpha 255 gives 1.0 and alpha 128 gives about 0.502; GetBrush paints every on-color
            // pen opaque and OnRender applies this value to the pen-carrying children instead.
            this.m_nRenderOpacity = oOnColor.A / 255.0;
        }

        /// <summary>
        /// 테이블 데이터로 브러시를 구합니다.
        /// </summary>
        /// <param name="oTable">테이블 데이터 모델</param>
        /// <param name="oPixelSize">픽셀</param>
        /// <param name="oOnColor">유효색상</param>
        /// <param name="oOffColor">무효색상</param>
        /// <param name="fGetPixel">dot to pixel function</param>
        /// <param name="fGetPixelX">dot to x pixel function</param>
        /// <param name="fGetPixelY">dot to y pixel function</param>
        /// <param name="aShowMovingLine">횡 이동선 그림 메서드</param>
        /// <param name="aShowSelectedCell">선택 셀 그림 메서드</param>
        /// <param name="bPrint">PDF, PNG, 인쇄출력 여부</param>
        /// <param name="oClipGeometry">영역제한기하학</param>
        /// <returns>브러시</returns>
        public static System.Windows.Media.Brush GetBrush(Data.Table oTable, System.Windows.Size oPixelSize, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor, System.Func<int, double> fGetPixel, System.Func<int, double> fGetPixelX, System.Func<int, double> fGetPixelY, Action<DrawingGroup> aShowMovingLine, Action<Data.Table, DrawingGroup> aShowSelectedCell, bool bPrint, out System.Windows.Media.Geometry oClipGeometry, EnumDeviceType oDeviceType = EnumDeviceType.TelriviaPrinter, System.Windows.Media.DrawingGroup oGroup = null)
        {
            // Builds the table drawing into oGroup. The order is the body fill, then the border,
            // then the horizontal lines, then the vertical lines, then the moving guide, then the
            // selection. When the on-color is transparent on a TelriviaPrinter device, the lines
            // are cut out of the clip instead of being drawn.
            oClipGeometry = null;
            // With no group supplied, a fresh one is made and reaches the caller only inside the
            // returned DrawingBrush.
            if (oGroup == null) oGroup = new System.Windows.Media.DrawingGroup();
            m_nOpacity = oOnColor.A / 255.0;
            // The on-brush is forced opaque; the on-color alpha is kept in m_nOpacity and
            // m_nRenderOpacity instead, so overlapping strokes are drawn solid and faded together
            // by OnRender's single PushOpacity.
            var oOnBrush = new SolidColorBrush(new Color() { A = 255, R = oOnColor.R, G = oOnColor.G, B = oOnColor.B });

            var oOffBrush = new SolidColorBrush(oOffColor);
            // Only a fully transparent on-color (A == 0) counts as transparent; any other alpha
            // still draws the lines.
            bool bOnTransparent = (oOnColor.A == 0);

            var rectPixelSize = new System.Windows.Rect(oPixelSize);

            // Border thickness in pixels; it sets both the border pen width and the inset of the
            // body rectangle.
            var nHorizontalWidth = fGetPixel(oTable.BorderThickness);
            var nCornerRadius = fGetPixel(oTable.CornerRadius);

            var oPen = new System.Windows.Media.Pen(oOnBrush, nHorizontalWidth);
            oPen.DashStyle = Library.GetDashStyle(EnumLineType.Solid);
            // Starts as the shape's rounded outline; intersecting it with the plain pixel
            // rectangle below leaves that rounded rectangle as the base of the clip.
            GeometryGroup oClip = new GeometryGroup();
            oClip.Children.Add(new RectangleGeometry(rectPixelSize, nCornerRadius, nCornerRadius));
            // Collects the border and line areas that the clip later cuts out or adds; Nonzero
            // makes overlapping line rectangles act as one area.
            GeometryGroup oExcludeGeometry = new GeometryGroup();
            oExcludeGeometry.FillRule = FillRule.Nonzero;

            // Open replaces any drawings already in the group, so each call rebuilds the table
            // from scratch; overlays are appended only after this context closes.
            using (var oContext = oGroup.Open())
            {
                // Insets the body by half the border so the border stroke, centred on the body
                // edge, stays inside the shape. Example: 100 x 50 pixels with a 4-pixel border
                // gives a body at (2, 2) sized 96 x 46; SetWidth and SetHeight turn a negative
                // size into 0 when the border is wider than the shape.
                var oBodyRect = new System.Windows.Rect(nHorizontalWidth / 2, nHorizontalWidth / 2, SetWidth(rectPixelSize.Width - nHorizontalWidth), SetHeight(rectPixelSize.Height - nHorizontalWidth));

                // Draw Body Rect Off Color.
                double nBodyCornerRadius = 0;
                // The body radius shrinks by half the border so the inner corner follows the outer
                // rounded corner. Example: radius 10 with border 4 gives 8; a radius of 2 or less
                // with that border leaves square body corners.
                if (nCornerRadius > 0 && nCornerRadius > nHorizontalWidth / 2)
                {
                    nBodyCornerRadius = nCornerRadius - (nHorizontalWidth / 2);
                }
                RectangleGeometry oRectBody = new RectangleGeometry(oBodyRect, nBodyCornerRadius, nBodyCornerRadius);
                // The body is filled with the off-color and no pen, which places it in OnRender's
                // full-opacity pass.
                oContext.DrawGeometry(oOffBrush, null, oRectBody);

                if (oDeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    if (bOnTransparent)
                    {// 배경투명 사용시, 가로선 세로선 부분옵니다.
                        // The widened outline is the area the border stroke would cover; it is cut
                        // out of the clip further down instead of being painted.
                        oExcludeGeometry.Children.Add(oRectBody.GetWidenedPathGeometry(oPen));
                    }
                    else
                    {// 개별 무효색상 사용일 경우는 선을 그립니다.
                        oContext.DrawGeometry(null, oPen, oRectBody);
                    }
                }
                else
                {
                    // Other device types always stroke the border, even when the on-color is
                    // transparent.
                    oContext.DrawGeometry(null, oPen, oRectBody);
                }
                GeometryCollection oGeoCollection;

                // When bOnTransparent is true the line methods return rectangles instead of
                // drawing; these join oExcludeGeometry on every device type, but only the
                // TelriviaPrinter branch below cuts them from the clip.
                DrawHorizontalLine(oContext, oPixelSize, fGetPixel, fGetPixelX, oTable, oOnBrush, bOnTransparent, out oGeoCollection);
                GeometryCollection oGeoCollection2;
                if (oGeoCollection.Count > 0)
                {
                    foreach (var geo in oGeoCollection)
                    {
                        oExcludeGeometry.Children.Add(geo);
                    }
                }

                DrawVerticalLine(oContext, oPixelSize, fGetPixel, fGetPixelY, oTable, oOnBrush, bOnTransparent, out oGeoCollection2);
                if (oGeoCollection2.Count > 0)
                {
                    foreach (var geo in oGeoCollection2)
                    {
                        oExcludeGeometry.Children.Add(geo);
                    }
                }
            }

            // Called after the context is closed, so the guide and then the selection box come
            // after every table drawing in Children, which matches MoveCommit's guard that
            // requires a child after the moved line.
            aShowMovingLine(oGroup);

            aShowSelectedCell(oTable, oGroup);

            // Exclude subtracts the border and line areas from the rounded outline, leaving
            // see-through gaps where the lines would be. In the other branch Union adds the
            // collected areas to the outline, which leaves the rounded outline alone when nothing
            // was collected.
            if (bOnTransparent && (oDeviceType == EnumDeviceType.TelriviaPrinter))
            {
                var commited = Geometry.Combine(new RectangleGeometry(rectPixelSize), oClip, GeometryCombineMode.Intersect, null);
                oClipGeometry = Geometry.Combine(commited, oExcludeGeometry, GeometryCombineMode.Exclude, null);
            }
            else
            {
                var commited = Geometry.Combine(new RectangleGeometry(rectPixelSize), oClip, GeometryCombineMode.Intersect, null);
                oClipGeometry = Geometry.Combine(commited, oExcludeGeometry, GeometryCombineMode.Union, null);
            }

            var oBrush = new DrawingBrush(oGroup);

            return oBrush;
        }


        /// <summary>
        /// Mouse Point에 가로 이동선에 포함되면 true를 반환합니다.
        /// </summary>
        /// <param name="oMousePoint"></param>
        /// <param name="oChildIndex"></param>
        /// <returns></returns>
        public bool CanMoveHorizontalLine(Point oMousePoint, Data.Table oTable, out int oChildIndex)
        {
            // Hit testing walks the drawn group, not the table, so nothing is found before Show
            // has built a group.
            oChildIndex = -1;
            bool bCanMove = false;
            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null) return bCanMove;

            // A band across the table width and as tall as a horizontal line; its Y is moved onto
            // each row boundary below.
            Rect rectPixelSize = new Rect(0, 0, this.m_oShape.GetPixelX(oTable.Width) /* Chnage based Table.Width */, this.m_oShape.GetPixelY(oTable.HorizontalLineThickness));
            for (int index = 0; index < oShapeGroup.Children.Count; index++)
            {
                GeometryDrawing oChild = oShapeGroup.Children[index] as GeometryDrawing;
                if (oChild == null) continue;
                if (oChild.Geometry is LineGeometry == false) continue;

                // A child is a candidate only when its bounds contain the point; the band test
                // then requires the point to lie within the line thickness around one of the
                // VerticalLocation entries.
                if (oChild.Bounds.Contains(oMousePoint))
                {
                    foreach (int nLocationY in oTable.VerticalLocation)
                    {
                        rectPixelSize.Y = this.m_oShape.GetPixelX(nLocationY - oTable.HorizontalLineThickness / 2); // 세로선 설정을 위치한 곳으로 출력합니다. 하지만 그릴 때는 x,y를 바꿔서 그립니다.
                        if (rectPixelSize.Contains(oMousePoint) == true)
                        {
                            bCanMove = true;
                            // The outer loop has no break, so a later matching child overwrites
                            // this index; scanning upward, the highest matching index is the one
                            // returned.
                            oChildIndex = index;
                            break;
                        }
                    }
                }
            }

            return bCanMove;
        }

        /// <summary>
        /// Mouse Point에 세로 이동선에 포함되면 true를 반환합니다.
        /// </summary>
        /// <param name="oMousePoint"></param>
        /// <param name="oChildIndex"></param>
        /// <returns></returns>
        public bool CanMoveVerticalLine(Point oMousePoint, Data.Table oTable, out int oChildIndex)
        {
            oChildIndex = -1;
            bool bCanMove = false;
            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null) return bCanMove;

            // A band as wide as a vertical line and as tall as the table; its X is moved onto each
            // column boundary below.
            Rect rectPixelSize = new Rect(0, 0, this.m_oShape.GetPixelX(oTable.VerticalLineThickness), this.m_oShape.GetPixelY(oTable.Height));
            for (int index = oShapeGroup.Children.Count - 1; index >= 0; index--) // 최근꺼부터 순서대로 검색합니다.
            {
                GeometryDrawing oChild = oShapeGroup.Children[index] as GeometryDrawing;
                if (oChild == null) continue;
                if (oChild.Geometry is LineGeometry == false) continue;

                if (oChild.Bounds.Contains(oMousePoint))
                {
                    foreach (int nLocationX in oTable.HorizontalLocation)
                    {
                        rectPixelSize.X = this.m_oShape.GetPixelX(nLocationX - oTable.VerticalLineThickness / 2); // ← 이전에는 세로선 바깥부터 계산해서 마우스 모양의 판별이 미세조정 되었었음
                        if (rectPixelSize.Contains(oMousePoint) == true)
                        {
                            bCanMove = true;
                            // The loop runs from the last child down and never stops early, so the
                            // last assignment wins and the lowest matching index is the one
                            // returned.
                            oChildIndex = index;
                            break;
                        }
                    }
                }
            }

            return bCanMove;
        }

        /// <summary>
        /// 이동선을 이동합니다.
        /// </summary>
        /// <param name="oMovePoint">마우스 이동위치</param>
        /// <param name="oPixelSize">픽셀</param>
        public void MoveLine(Point oMovePoint, Size oPixelSize)
        {
            // Only updates the guide rectangle; the guide becomes visible when Show next rebuilds
            // the group and ShowMovingLine adds it.
            if (this.DrawGroup == null) return;

            if (this.m_bMovingHorizontalLine == true)
            {
                // A horizontal guide spans the full pixel width with its top at the mouse Y and a
                // height of one dot in pixels; the vertical case mirrors this on X.
                this.m_oMovingLine.X = 0;
                this.m_oMovingLine.Y = oMovePoint.Y;

                this.m_oMovingLine.Width = oPixelSize.Width;
                this.m_oMovingLine.Height = this.m_oShape.GetPixelY(1);
            }
            else
            {
                this.m_oMovingLine.X = oMovePoint.X;
                this.m_oMovingLine.Y = 0;

                this.m_oMovingLine.Width = this.m_oShape.GetPixelX(1);
                this.m_oMovingLine.Height = oPixelSize.Height;
            }
        }

        /// <summary>
        /// Move 초기화
        /// </summary>
        public bool MoveLineBegin(TableShape oShape, int oChildIndex, bool bMovingHorizontalLine, double nDotDensity, out double nMoveMinLocation, out double nMoveMaxLocation)
        {
            bool bCanMove = false;
            nMoveMinLocation = 0;
            nMoveMaxLocation = 0;
            Data.Table oTable = null;

            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null)
            {
                return bCanMove;
            }

            // Stored before the index check, so a failed begin still leaves these two fields set
            // until InitializeMoveLine runs.
            this.m_nMovingChildIndex = oChildIndex;
            this.m_bMovingHorizontalLine = bMovingHorizontalLine;

            if (oChildIndex < 0 || oShapeGroup.Children.Count <= oChildIndex) return bCanMove;

            GeometryDrawing oChild = oShapeGroup.Children[this.m_nMovingChildIndex] as GeometryDrawing;

            if (oChild != null)
            {
                // The child is read as a line; its start point in pixels is converted back to dots
                // and must equal a stored location exactly to match.
                Point oPoint = (oChild.Geometry as LineGeometry).StartPoint;

                if (this.m_bMovingHorizontalLine == true)
                {
                    // Example: if the start point converts to 300 dots and VerticalLocation is
                    // [150, 300], index 1 matches and the location number becomes 2.
                    int nHorizontalDot = Library.PixelToDot(nDotDensity, oPoint.Y, LibImage.DpiY);
                    for (int index = 0; index < oShape.ViewModel.MyData.VerticalLocation.Count; index++)
                    {
                        if (oShape.ViewModel.MyData.VerticalLocation[index] == nHorizontalDot)
                        {
                            this.m_nMovingLocationNumber = index + 1;

                            // The limits are read from a clone of the table, so computing them
                            // leaves the live data untouched.
                            oTable = oShape.ViewModel.MyData.Clone() as Data.Table;

                            // The lower limit is the top edge of this location number plus its top
                            // border thickness, the upper limit the bottom edge of the next number
                            // minus its bottom border thickness, both in pixels, giving the range
                            // between the neighbouring edges.
                            nMoveMinLocation = this.m_oShape.GetPixelY(oTable.GetTopLocation(this.m_nMovingLocationNumber)) + this.m_oShape.GetPixelY(oTable.GetTopBorderThickness(this.m_nMovingLocationNumber));
                            nMoveMaxLocation = this.m_oShape.GetPixelY(oTable.GetBottomLocation(this.m_nMovingLocationNumber + 1)) - this.m_oShape.GetPixelY(oTable.GetBottomBorderThickness(this.m_nMovingLocationNumber + 1));

                            bCanMove = true;

                            break;
                        }
                    }
                }
                else
                {
                    // Same lookup on X, using HorizontalLocation and the horizontal DPI.
                    int nVerticalDot = Library.PixelToDot(nDotDensity, oPoint.X, LibImage.DpiX);
                    for (int index = 0; index < oShape.ViewModel.MyData.HorizontalLocation.Count; index++)
                    {
                        if (oShape.ViewModel.MyData.HorizontalLocation[index] == nVerticalDot)
                        {
                            this.m_nMovingLocationNumber = index + 1;

                            oTable = oShape.ViewModel.MyData.Clone() as Data.Table;

                            nMoveMinLocation = this.m_oShape.GetPixelX(oTable.GetLeftLocation(this.m_nMovingLocationNumber)) + this.m_oShape.GetPixelX(oTable.GetLeftBorderThickness(this.m_nMovingLocationNumber));
                            nMoveMaxLocation = this.m_oShape.GetPixelX(oTable.GetRightLocation(this.m_nMovingLocationNumber + 1)) - this.m_oShape.GetPixelX(oTable.GetRightBorderThickness(this.m_nMovingLocationNumber + 1));

                            bCanMove = true;

                            break;
                        }
                    }
                }
            }

            return bCanMove;
        }

        /// <summary>
        /// 이동을 저장합니다.
        /// </summary>
        public void MoveCommit(TableShape oShape, double nDotDensity)
        {
            // Every exit except the -1 case resets the drag fields.
            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null)
            {
                this.InitializeMoveLine();
                return;
            }

            // Requires at least one child after the dragged line, where the appended guide sits;
            // otherwise the drag is dropped and nothing changes.
            if (oShapeGroup.Children.Count - 1 <= this.m_nMovingChildIndex)
            {
                this.InitializeMoveLine();
                return;
            }

            // No drag is in progress; here the fields are left as they are.
            if (this.m_nMovingChildIndex == -1) return;

            // A copy is kept because the child at this index is replaced below, and its brush and
            // pen are reused on the new line.
            var oOldDrawing = oShapeGroup.Children[this.m_nMovingChildIndex].Clone() as GeometryDrawing;

            Rect rectBounds;
            // Removes the guide. GetMovingLineChildrenIndex returns the first child with the
            // shared brush, and returns -1 while a full selection is set, in which case nothing is
            // removed.
            int nRemoveIndex = this.GetMovingLineChildrenIndex(out rectBounds);
            if (nRemoveIndex >= 0) oShapeGroup.Children.RemoveAt(nRemoveIndex);

            if (oOldDrawing != null)
            {
                Point oPoint = (oOldDrawing.Geometry as LineGeometry).StartPoint;
                Point oSecondPoint = (oOldDrawing.Geometry as LineGeometry).EndPoint;

                if (this.m_bMovingHorizontalLine == true)
                {
                    // The line keeps its length; only its Y, or its X for a vertical line, moves
                    // to the guide's top or left edge.
                    oPoint.Y = this.m_oMovingLine.Y;
                    oSecondPoint.Y = this.m_oMovingLine.Y;
                }
                else
                {
                    oPoint.X = this.m_oMovingLine.X;
                    oSecondPoint.X = this.m_oMovingLine.X;
                }

                var oOldBrush = oOldDrawing.Brush;
                var oOldPen = oOldDrawing.Pen;
                var oLineGeometry = new LineGeometry(oPoint, oSecondPoint);

                // The old brush and pen go onto the new drawing, so the line looks the same at its
                // new place.
                oShapeGroup.Children[this.m_nMovingChildIndex] = new GeometryDrawing(oOldBrush, oOldPen, oLineGeometry);
            }

            // The position written to the table is read back from the new geometry.
            var oChild = oShapeGroup.Children[this.m_nMovingChildIndex] as GeometryDrawing;
            if (oChild != null)
            {
                Point oPoint = (oChild.Geometry as LineGeometry).StartPoint;
                if (this.m_bMovingHorizontalLine == true)
                {
                    // The number must be a valid 1-based position; 0, left by a begin that found
                    // no match, skips the write.
                    if (this.m_nMovingLocationNumber > 0 && oShape.ViewModel.MyData.VerticalLocation.Count >= this.m_nMovingLocationNumber)
                    {
                        // Marks the list as set before one of its entries is changed.
                        if (oShape.ViewModel.MyData.HasVerticalLocation == false) oShape.ViewModel.MyData.HasVerticalLocation = true;

                        // The entry is changed between UpdateBegin and UpdateEnd; the pixel Y is
                        // converted back to dots with the vertical DPI.
                        oShape.ViewModel.MyData.VerticalLocationUpdateBegin();
                        oShape.ViewModel.MyData.VerticalLocation[this.m_nMovingLocationNumber - 1] = Library.PixelToDot(nDotDensity, oPoint.Y, LibImage.DpiY);
                        oShape.ViewModel.MyData.VerticalLocationUpdateEnd();
                    }
                }
                else
                {
                    if (this.m_nMovingLocationNumber > 0 && oShape.ViewModel.MyData.HorizontalLocation.Count >= this.m_nMovingLocationNumber)
                    {
                        if (oShape.ViewModel.MyData.HasHorizontalLocation == false) oShape.ViewModel.MyData.HasHorizontalLocation = true;

                        oShape.ViewModel.MyData.HorizontalLocationUpdateBegin();
                        oShape.ViewModel.MyData.HorizontalLocation[this.m_nMovingLocationNumber - 1] = Library.PixelToDot(nDotDensity, oPoint.X, LibImage.DpiX);
                        oShape.ViewModel.MyData.HorizontalLocationUpdateEnd();
                    }
                }
            }

            this.InitializeMoveLine();
        }

        /// <summary>
        /// 이동선을 롤백합니다.
        /// </summary>
        public void MoveRollBack()
        {
            // Undoes a drag by removing the guide while leaving the line and the table unchanged;
            // the same guards as MoveCommit apply.
            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null)
            {
                this.InitializeMoveLine();
                return;
            }

            if (oShapeGroup.Children.Count - 1 <= this.m_nMovingChildIndex)
            {
                this.InitializeMoveLine();
                return;
            }

            var oOldDrawing = oShapeGroup.Children[this.m_nMovingChildIndex].Clone() as GeometryDrawing;

            Rect rectBounds;
            int nRemoveIndex = this.GetMovingLineChildrenIndex(out rectBounds);
            if (nRemoveIndex >= 0) oShapeGroup.Children.RemoveAt(nRemoveIndex);

            // Clears the drag fields so the next ShowMovingLine adds no guide.
            this.InitializeMoveLine();
        }

        /// <summary>
        /// 셀 선택을 시작합니다.
        /// </summary>
        /// <returns>성공하면 true, 실패하면 false를 반환합니다.</returns>
        public bool BeginSelectCell(Point oMousePoint)
        {
            bool bStart = false;

            try
            {
                // An anchor that is already set in both row and column is kept, so a press while a
                // selection exists continues from the same anchor.
                if (this.m_nSelectStartRow == 0 || this.m_nSelectStartCol == 0)
                {
                    int nStartRow = 0;
                    int nStartCol = 0;
                    bStart = this.GetMousePointCellArea(oMousePoint, out nStartRow, out nStartCol);
                    // A miss returns false here, and the finally block below still clears the
                    // selection on this early return.
                    if (bStart == false) return bStart;

                    this.m_nSelectStartRow = nStartRow;
                    this.m_nSelectStartCol = nStartCol;
                }
                else
                {
                    bStart = true;
                }
            }
            finally
            {
                // Any failure, including a point outside every cell, resets all four selection
                // fields.
                if (bStart == false)
                {
                    this.InitializeSelectCell();
                }
            }

            return bStart;
        }

        /// <summary>
        /// 셀 선택을 저장합니다.
        /// </summary>
        public void CommitSelectCell(TableShape oShape)
        {
            // Ends only the drag state; the selection fields and any drawn selection box stay as
            // they are.
            this.m_nMovingChildIndex = -1;
            this.m_bMovingHorizontalLine = false;
            this.m_nMovingLocationNumber = 0;
        }

        /// <summary>
        /// 셀 선택을 초기화합니다.
        /// </summary>
        public void ClearSelectedCell()
        {
            try
            {
                DrawingGroup oShapeGroup = this.DrawGroup;
                if (oShapeGroup == null) return;

                // The lookup needs the selection fields still set, which is why the reset waits
                // for the finally block.
                int nRemoveIndex = this.GetSelectedChildrenIndex();
                if (nRemoveIndex >= 0) oShapeGroup.Children.RemoveAt(nRemoveIndex);
            }
            finally
            {
                // Runs even when DrawGroup is null, so the selection fields are always cleared.
                this.InitializeSelectCell();
            }
        }

        /// <summary>
        /// 셀을 선택합니다.
        /// </summary>
        /// <param name="oMousePoint"></param>
        public void SelectCell(Point oMousePoint)
        {
            int nEndRow = 0;
            int nEndCol = 0;
            // Points outside every cell are ignored, leaving the previous selection as it was.
            if (this.GetMousePointCellArea(oMousePoint, out nEndRow, out nEndCol) == true)
            {
                this.m_nSelectEndRow = nEndRow;
                this.m_nSelectEndCol = nEndCol;

                // Combines the stored anchor with the new end; GetSelectedRect orders them, so
                // dragging up or left also works.
                Rect rectSelectArea = this.GetSelectedRect(this.m_oShape.ViewModel.MyData, this.m_nSelectStartRow, this.m_nSelectStartCol, nEndRow, nEndCol);

                // Only a rectangle with both sides zero, which GetSelectedRect returns when it
                // gives up, clears the selection; a box that is zero on one side only is still
                // drawn.
                if (rectSelectArea.Height == 0 && rectSelectArea.Width == 0)
                {
                    this.ClearSelectedCell();
                }
                else
                {
                    DrawingGroup oShapeGroup = this.DrawGroup;
                    if (oShapeGroup == null) return;

                    GeometryDrawing oChild = this.CreateEditingGeometry(rectSelectArea);

                    // Replaces the existing box in place or appends one. The guide carries the
                    // same brush, so the search returns whichever of the two comes first in
                    // Children.
                    int nReplaceIndex = this.GetSelectedChildrenIndex();
                    if (nReplaceIndex < 0)
                    {
                        oShapeGroup.Children.Add(oChild);
                    }
                    else
                    {
                        oShapeGroup.Children[nReplaceIndex] = oChild;
                    }
                }
            }
        }

        /// <summary>
        /// 셀을 합칩니다.
        /// </summary>
        public void CombineCell(Data.Table oTable)
        {
            int nTopRow;
            int nBottomRow;
            int nLeftCol;
            int nRightCol;
            this.GetSelectedArea(out nTopRow, out nBottomRow, out nLeftCol, out nRightCol);

            // Sets every lower flag except in the bottom selected row, and every right flag except
            // in the right selected column, so each boundary inside the selection becomes
            // combined. The flags form a row-major array of ColumnCount per row. Example: rows 2
            // to 3, columns 1 to 2, ColumnCount 4 set lower indices 4 and 5 and right indices 4
            // and 8.
            try
            {
                oTable.LowerCombineUpdateBegin();
                for (int nRow = nTopRow - 1; nRow < nBottomRow - 1; nRow++)
                {
                    for (int nCol = nLeftCol - 1; nCol <= nRightCol - 1; nCol++)
                    {
                        oTable.LowerCombin[nRow * oTable.ColumnCount + nCol] = true;
                    }
                }
            }
            finally
            {
                // The finally block pairs UpdateBegin with UpdateEnd, also when an assignment
                // throws.
                oTable.LowerCombineUpdateEnd();
            }

            try
            {
                oTable.RightCombineUpdateBegin();
                // Right flags: columns left of the last selected one, over every selected row
                // including the bottom one.
                for (int nCol = nLeftCol - 1; nCol < nRightCol - 1; nCol++)
                {
                    for (int nRow = nTopRow - 1; nRow <= nBottomRow - 1; nRow++)
                    {
                        oTable.RightCombine[nRow * oTable.ColumnCount + nCol] = true;
                    }
                }
            }
            finally
            {
                oTable.RightCombineUpdateEnd();
            }
        }

        /// <summary>
        /// 셀을 분할합니다.
        /// </summary>
        public void SplitCell(Data.Table oTable)
        {
            int nTopRow;
            int nBottomRow;
            int nLeftCol;
            int nRightCol;
            this.GetSelectedArea(out nTopRow, out nBottomRow, out nLeftCol, out nRightCol);

            // Same index ranges as CombineCell, but clearing the flags so every boundary inside
            // the selection is split again.
            try
            {
                oTable.LowerCombineUpdateBegin();
                for (int nRow = nTopRow - 1; nRow < nBottomRow - 1; nRow++)
                {
                    for (int nCol = nLeftCol - 1; nCol <= nRightCol - 1; nCol++)
                    {
                        oTable.LowerCombin[nRow * oTable.ColumnCount + nCol] = false;
                    }
                }
            }
            finally
            {
                // UpdateEnd runs even when an assignment throws.
                oTable.LowerCombineUpdateEnd();
            }

            try
            {
                oTable.RightCombineUpdateBegin();
                for (int nCol = nLeftCol - 1; nCol < nRightCol - 1; nCol++)
                {
                    for (int nRow = nTopRow - 1; nRow <= nBottomRow - 1; nRow++)
                    {
                        oTable.RightCombine[nRow * oTable.ColumnCount + nCol] = false;
                    }
                }
            }
            finally
            {
                // Same pairing for the right flags.
                oTable.RightCombineUpdateEnd();
            }
        }

        /// <summary>
        /// 데이터가 변경된 경우 도형을 업데이트 합니다.
        /// </summary>
        /// <param name="oTable">테이블</param>
        public void UpdateData(Data.Table oTable)
        {
            // Only a selection with an anchor is adjusted. An end beyond the new size is pulled
            // back to the last row or column, and an anchor beyond it clears that axis. Example:
            // with 5 rows, end row 7 becomes 5, while anchor row 6 sets both row fields to 0.
            if (this.m_nSelectStartRow > 0 && this.m_nSelectStartCol > 0)
            {
                if (this.m_nSelectEndRow > oTable.RowCount) this.m_nSelectEndRow = oTable.RowCount;
                if (this.m_nSelectStartRow > oTable.RowCount)
                {
                    this.m_nSelectStartRow = 0;
                    this.m_nSelectEndRow = 0;
                }

                if (this.m_nSelectEndCol > oTable.ColumnCount) this.m_nSelectEndCol = oTable.ColumnCount;
                if (this.m_nSelectStartCol > oTable.ColumnCount)
                {
                    this.m_nSelectStartCol = 0;
                    this.m_nSelectEndCol = 0;
                }
            }
        }

        /// <summary>
        /// 이동선 변수를 초기화합니다.
        /// </summary>
        private void InitializeMoveLine()
        {
            // Resetting the guide to zero size stops ShowMovingLine from drawing it on the next
            // rebuild.
            this.m_nMovingChildIndex = -1;
            this.m_bMovingHorizontalLine = false;
            this.m_nMovingLocationNumber = 0;

            this.m_oMovingLine.X = 0;
            this.m_oMovingLine.Y = 0;
            this.m_oMovingLine.Width = 0;
            this.m_oMovingLine.Height = 0;
        }

        /// <summary>
        /// 선택 셀 변수를 초기화합니다.
        /// </summary>
        private void InitializeSelectCell()
        {
            // All zero is the no-selection state that GetSelectedChildrenIndex and GetSelectedRect
            // test for.
            this.m_nSelectStartRow = 0;
            this.m_nSelectStartCol = 0;
            this.m_nSelectEndRow = 0;
            this.m_nSelectEndCol = 0;
        }

        /// <summary>
        /// 선택 색상이 포함된 자식의 index를 반환합니다.
        /// </summary>
        /// <returns></returns>
        private int GetSelectedChildrenIndex()
        {
            int nIndex = -1;

            // Searching is skipped only when all four fields are 0; one nonzero field is enough to
            // search.
            if (this.m_nSelectStartRow == 0 && this.m_nSelectStartCol == 0 && this.m_nSelectEndRow == 0 && this.m_nSelectEndCol == 0) return nIndex;

            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null) return nIndex;

            for (int index = 0; index < oShapeGroup.Children.Count; index++)
            {
                GeometryDrawing oChild = oShapeGroup.Children[index] as GeometryDrawing;
                if (oChild == null) continue;
                if (oChild.Brush == null) continue;

                // The first child whose brush equals m_oSelectedBrush wins; that can be the guide
                // as well as the selection box.
                if (oChild.Brush.Equals(this.m_oSelectedBrush) == true)
                {
                    nIndex = index;
                    break;
                }
            }

            return nIndex;
        }

        /// <summary>
        /// 이동 선 색상이 포함된 자식의 index를 반환합니다.
        /// </summary>
        /// <returns></returns>
        private int GetMovingLineChildrenIndex(out Rect oBounds)
        {
            oBounds = new Rect();
            int nIndex = -1;

            // While a complete selection exists, with all four fields positive, it returns -1, so
            // a guide removal cannot take out the selection box.
            if (this.m_nSelectStartRow > 0 && this.m_nSelectStartCol > 0 && this.m_nSelectEndRow > 0 && this.m_nSelectEndCol > 0) return nIndex;

            DrawingGroup oShapeGroup = this.DrawGroup;
            if (oShapeGroup == null) return nIndex;

            for (int index = 0; index < oShapeGroup.Children.Count; index++)
            {
                GeometryDrawing oChild = oShapeGroup.Children[index] as GeometryDrawing;
                if (oChild == null) continue;
                if (oChild.Brush == null) continue;

                if (oChild.Brush.Equals(this.m_oSelectedBrush) == true)
                {
                    oBounds = oChild.Bounds;
                    nIndex = index;
                    break;
                }
            }

            return nIndex;
        }

        /// <summary>
        /// Edit 선 지오메트리를 생성합니다.
        /// </summary>
        /// <param name="oRect"></param>
        /// <returns></returns>
        private GeometryDrawing CreateEditingGeometry(Rect oRect)
        {
            // A default pen is non-null, so the overlay lands in OnRender's faded pass together
            // with the other pen-carrying children.
            Pen oPen = new Pen();
            Geometry oGeometry = new RectangleGeometry(oRect);

            return new GeometryDrawing(this.m_oSelectedBrush, oPen, oGeometry);
        }

        /// <summary>
        /// Moving 라인을 표시합니다.
        /// </summary>
        /// <param name="oGroup"></param>
        private void ShowMovingLine(DrawingGroup oGroup)
        {
            // A zero-size guide, as InitializeMoveLine leaves it, adds nothing.
            if (this.m_oMovingLine.Width > 0 || this.m_oMovingLine.Height > 0)
            {
                GeometryDrawing oChild = this.CreateEditingGeometry(this.m_oMovingLine);
                oGroup.Children.Add(oChild);
            }
        }

        /// <summary>
        /// 선택된 셀을 표시합니다.
        /// </summary>
        /// <param name="oTable"></param>
        /// <param name="oGroup"></param>
        private void ShowSelectedCell(Data.Table oTable, DrawingGroup oGroup)
        {
            // The box is redrawn only when the current DrawGroup still holds a brush-matched
            // child; during Show the new group is not yet assigned, so this sees the previous
            // drawing, and after ClearSelectedCell nothing is found.
            if (this.GetSelectedChildrenIndex() >= 0)
            {
                Rect oSelectRect = this.GetSelectedRect(oTable, this.m_nSelectStartRow, this.m_nSelectStartCol, this.m_nSelectEndRow, this.m_nSelectEndCol);
                if (oSelectRect.Height > 0 && oSelectRect.Width > 0)
                {
                    GeometryDrawing oChild = this.CreateEditingGeometry(oSelectRect);
                    oGroup.Children.Add(oChild);
                }
                else
                {
                    // A box that has no size on either side, for example after rows were removed,
                    // drops the selection.
                    this.InitializeSelectCell();
                }
            }
        }

        /// <summary>
        /// 테이블 가로 라인을 그립니다.
        /// </summary>
        /// <param name="oContext">DrawingContext</param>
        /// <param name="oTable">Table 데이타 모델</param>
        /// <param name="oOnBrush">유효 Brush</param>
        /// <param name="bOnTransparent">유효색상이 투명 여부 확인</param>
        private static void DrawHorizontalLine(DrawingContext oContext, Size oPixelSize, System.Func<int, double> fGetPixel, System.Func<int, double> fGetPixelX, Data.Table oTable, SolidColorBrush oOnBrush, bool bOnTransparent, out GeometryCollection oGeoCollection)
        {
            // Each rect from the table becomes one line run: its Y is used as the line's centre
            // and its X and Width give the run.
            oGeoCollection = new GeometryCollection();
            Rect rectPixelSize = new Rect(oPixelSize);
            double nHoriaontalaWidth = fGetPixel(oTable.HorizontalLineThickness);
            foreach (var rect in oTable.GetHorizontalLinesRect(oPixelSize, fGetPixel, fGetPixelX))
            {
                // Each line gets its own solid pen at the horizontal line thickness.
                var oPen = new Pen(oOnBrush, nHoriaontalaWidth);
                oPen.DashStyle = Library.GetDashStyle(EnumLineType.Solid);
                if (bOnTransparent)
                {
                    // For the clip, the line becomes a rectangle moved up by half the line width
                    // so it is centred on Y; its height comes from the table rect.
                    RectangleGeometry oRectGeometry = new RectangleGeometry(new Rect(rect.X, rect.Y - nHoriaontalaWidth / 2, rect.Width, rect.Height));
                    oGeoCollection.Add(oRectGeometry);
                }
                else
                {
                    var oPoint = new Point(rect.X, rect.Y);
                    Point oSecondPoint;

                    // Runs past the right edge are cut at the pixel width. Example: a run from X
                    // 80 with width 40 in a 100-pixel shape ends at 100, not 120.
                    if (rect.X + rect.Width > rectPixelSize.Width) // 오른쪽 마진을 넘는 경우면
                        oSecondPoint = new Point(rectPixelSize.Width, rect.Y);
                    else // 아니면
                        oSecondPoint = new Point(rect.X + rect.Width, rect.Y);

                    oContext.DrawLine(oPen, oPoint, oSecondPoint);
                }
            }
        }

        /// <summary>
        /// 테이블 세로 라인을 그립니다.
        /// </summary>
        /// <param name="oContext">DrawingContext</param>
        /// <param name="oTable">Table 데이타 모델</param>
        /// <param name="oOnBrush">유효 Brush</param>
        /// <param name="bOnTransparent">유효색상이 투명 여부 확인</param>
        private static void DrawVerticalLine(DrawingContext oContext, Size oPixelSize, System.Func<int, double> fGetPixel, System.Func<int, double> fGetPixelY, Data.Table oTable, SolidColorBrush oOnBrush, bool bOnTransparent, out GeometryCollection oGeoCollection)
        {
            // Mirror of DrawHorizontalLine on the other axis, using the vertical line thickness.
            oGeoCollection = new GeometryCollection();
            Rect rectPixelSize = new Rect(oPixelSize);
            double nVerticalWidth = fGetPixel(oTable.VerticalLineThickness);
            foreach (var rect in oTable.GetVerticalLinesRect(oPixelSize, fGetPixel, fGetPixelY))
            {
                var oPen = new Pen(oOnBrush, nVerticalWidth);
                oPen.DashStyle = Library.GetDashStyle(EnumLineType.Solid);
                if (bOnTransparent)
                {
                    // Moved left by half the line width so the rectangle is centred on the line's
                    // X.
                    RectangleGeometry oRectGeometry = new RectangleGeometry(new Rect(rect.X - nVerticalWidth / 2, rect.Y, rect.Width, rect.Height));
                    oGeoCollection.Add(oRectGeometry);
                }
                else
                {
                    var oPoint = new Point(rect.X, rect.Y);
                    Point oSecondPoint;

                    // Runs past the bottom edge are cut at the pixel height. Example: Y 30 with
                    // height 50 in a 60-pixel shape ends at 60.
                    if (rect.Y + rect.Height > rectPixelSize.Height) // 아래쪽 마진을 넘어 오른쪽에 선 그리는 경우
                        oSecondPoint = new Point(rect.X, rectPixelSize.Height);
                    else // 아니면
                        oSecondPoint = new Point(rect.X, rect.Y + rect.Height);

                    oContext.DrawLine(oPen, oPoint, oSecondPoint);
                }
            }
        }

        /// <summary>
        /// Hit-tests a pixel point against row and column bands and returns 1-based numbers; true
        /// only when both are found. Rows: the first band runs from half the border to the first
        /// VerticalLocation, middle bands lie between neighbours, the last runs from the last
        /// location to the pixel height. Example: locations mapping to 50 and 100 pixels in a
        /// 150-pixel-high shape put Y 70 in row 2 and Y 120 in row 3.
        /// </summary>
        private bool GetMousePointCellArea(Point oTargetPoint, out int nRow, out int nCol)
        {
            bool bRet = false;
            nRow = 0;
            nCol = 0;

            double nSearchMinSize = 0;
            double nSearchMaxSize = 0;

            bool bIsLastCell = false;
            for (int nIndex = 0; nIndex < this.m_oShape.ViewModel.MyData.VerticalLocation.Count + 1; nIndex++)
            {
                if (nIndex == 0)
                {
                    // With no locations the table has a single row, and bIsLastCell leaves its
                    // band open at the bottom.
                    nSearchMinSize = this.m_oShape.GetPixelY(this.m_oShape.ViewModel.MyData.BorderThickness) / 2;
                    if (this.m_oShape.ViewModel.MyData.VerticalLocation.Count <= 0)
                    {
                        bIsLastCell = true;
                    }
                    else
                    {
                        nSearchMaxSize = this.m_oShape.GetPixelY(this.m_oShape.ViewModel.MyData.VerticalLocation[nIndex]);
                    }
                }
                else if (nIndex < this.m_oShape.ViewModel.MyData.VerticalLocation.Count)
                {
                    nSearchMinSize = this.m_oShape.GetPixelY(this.m_oShape.ViewModel.MyData.VerticalLocation[nIndex - 1]);
                    nSearchMaxSize = this.m_oShape.GetPixelY(this.m_oShape.ViewModel.MyData.VerticalLocation[nIndex]);
                }
                else if (nIndex == this.m_oShape.ViewModel.MyData.VerticalLocation.Count)
                {
                    var nLocation = this.m_oShape.GetPixelY(this.m_oShape.ViewModel.MyData.BorderThickness) / 2;

                    nSearchMinSize = this.m_oShape.GetPixelY(this.m_oShape.ViewModel.MyData.VerticalLocation[nIndex - 1]);
                    nSearchMaxSize = this.m_oShape.PixelSize.Height;
                }

                // The lower bound is inclusive and the upper exclusive, so a point exactly on a
                // location falls into the following band; Y above half the border, or at or past
                // the pixel height, finds no row.
                if (nSearchMinSize <= oTargetPoint.Y && (oTargetPoint.Y < nSearchMaxSize || bIsLastCell == true))
                {
                    nRow = nIndex + 1;
                    break;
                }
            }

            nSearchMinSize = 0;
            nSearchMaxSize = 0;
            bIsLastCell = false;
            // Columns use the same bands on X, with HorizontalLocation and the pixel width.
            for (int nIndex = 0; nIndex < this.m_oShape.ViewModel.MyData.HorizontalLocation.Count + 1; nIndex++)
            {
                if (nIndex == 0)
                {
                    nSearchMinSize = this.m_oShape.GetPixelX(this.m_oShape.ViewModel.MyData.BorderThickness) / 2;
                    if (this.m_oShape.ViewModel.MyData.HorizontalLocation.Count <= 0)
                    {
                        bIsLastCell = true;
                    }
                    else
                    {
                        nSearchMaxSize = this.m_oShape.GetPixelX(this.m_oShape.ViewModel.MyData.HorizontalLocation[nIndex]);
                    }
                }
                else if (nIndex < this.m_oShape.ViewModel.MyData.HorizontalLocation.Count)
                {
                    nSearchMinSize = this.m_oShape.GetPixelX(this.m_oShape.ViewModel.MyData.HorizontalLocation[nIndex - 1]);
                    nSearchMaxSize = this.m_oShape.GetPixelX(this.m_oShape.ViewModel.MyData.HorizontalLocation[nIndex]);
                }
                else if (nIndex == this.m_oShape.ViewModel.MyData.HorizontalLocation.Count)
                {
                    var nLocation = this.m_oShape.GetPixelX(this.m_oShape.ViewModel.MyData.BorderThickness) / 2;

                    nSearchMinSize = this.m_oShape.GetPixelX(this.m_oShape.ViewModel.MyData.HorizontalLocation[nIndex - 1]);
                    nSearchMaxSize = this.m_oShape.PixelSize.Width;
                }

                if (nSearchMinSize <= oTargetPoint.X && (oTargetPoint.X < nSearchMaxSize || bIsLastCell == true))
                {
                    nCol = nIndex + 1;
                    break;
                }
            }

            // A row or column still at 0 means the point missed; BeginSelectCell then clears the
            // selection and SelectCell ignores the point.
            if (nRow > 0 && nCol > 0)
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Builds the pixel rectangle covering the selected cells, from the top-left cell's top and
        /// left edges to the bottom-right cell's bottom and right edges as the table reports them.
        /// </summary>
        private Rect GetSelectedRect(Data.Table oTable, int nStartRow, int nStartCol, int nEndRow, int nEndCol)
        {
            Rect oRet;
            oRet = new Rect();

            int nTopRow = nStartRow;
            int nBottomRow = nEndRow;
            int nLeftCol = nStartCol;
            int nRightCol = nEndCol;

            // The swap reads the fields rather than the arguments; at both call sites the
            // arguments equal the fields, so the ordering is the same.
            if (this.m_nSelectStartRow > this.m_nSelectEndRow)
            {
                nTopRow = this.m_nSelectEndRow;
                nBottomRow = this.m_nSelectStartRow;
            }

            if (this.m_nSelectStartCol > this.m_nSelectEndCol)
            {
                nLeftCol = this.m_nSelectEndCol;
                nRightCol = this.m_nSelectStartCol;
            }

            // Find Corner.
            if (nTopRow == 0 && nBottomRow == 0 && nLeftCol == 0 && nRightCol == 0)
            {
                return oRet;
            }
            // With nothing selected, or with a bottom or right edge that is not positive, an empty
            // rectangle is returned, which SelectCell treats as a clear.
            int nLeft = oTable.GetLeftLocation(nLeftCol);
            int nTop = oTable.GetTopLocation(nTopRow);
            int nBottom = oTable.GetBottomLocation(nBottomRow);
            if (nBottom <= 0) return oRet;
            int nRight = oTable.GetRightLocation(nRightCol);
            if (nRight <= 0) return oRet;

            double nTopPos = 0;
            double nBottomPos = 0;
            double nLeftPos = 0;
            double nRightPos = 0;

            // Edge cells are pulled in by half the border so the box stays inside the border
            // stroke, like the body rectangle in GetBrush. Example: a 4-pixel border moves the
            // first row's top down by 2.
            if (nTopRow == 1)
            {
                nTopPos = this.m_oShape.GetPixelY(oTable.BorderThickness) / 2;
            }
            oRet.Y = this.m_oShape.GetPixelY(nTop) + nTopPos;

            // The last row is VerticalLocation.Count + 1, since n locations split the table into n
            // + 1 rows.
            if (nBottomRow == (oTable.VerticalLocation.Count + 1))
            {
                nBottomPos = this.m_oShape.GetPixelY(oTable.BorderThickness) / 2;
            }
            // Clamped so a border wider than the cell gives a height of 0 instead of a negative
            // one.
            oRet.Height = SetHeight(this.m_oShape.GetPixelY(nBottom) - oRet.Y - nBottomPos);

            if (nLeftCol == 1)
            {
                nLeftPos = this.m_oShape.GetPixelX(oTable.BorderThickness) / 2;
            }
            oRet.X = this.m_oShape.GetPixelX(nLeft) + nLeftPos;

            // The last column is HorizontalLocation.Count + 1, matched the same way as the last
            // row.
            if (nRightCol == (oTable.HorizontalLocation.Count + 1))
            {
                nRightPos = this.m_oShape.GetPixelX(oTable.BorderThickness) / 2;
            }
            oRet.Width = SetWidth(this.m_oShape.GetPixelX(nRight) - oRet.X - nRightPos);

            return oRet;
        }

        /// <summary>
        /// Returns the selection with top &lt;= bottom and left &lt;= right. Example: anchor (3, 4)
        /// and end (1, 2) give rows 1 to 3 and columns 2 to 4.
        /// </summary>
        private void GetSelectedArea(out int nTopRow, out int nBottomRow, out int nLeftCol, out int nRightCol)
        {
            nTopRow = this.m_nSelectStartRow;
            nBottomRow = this.m_nSelectEndRow;
            nLeftCol = this.m_nSelectStartCol;
            nRightCol = this.m_nSelectEndCol;

            if (this.m_nSelectStartRow > this.m_nSelectEndRow)
            {
                nTopRow = this.m_nSelectEndRow;
                nBottomRow = this.m_nSelectStartRow;
            }

            if (this.m_nSelectStartCol > this.m_nSelectEndCol)
            {
                nLeftCol = this.m_nSelectEndCol;
                nRightCol = this.m_nSelectStartCol;
            }
        }

        /// <summary>
        /// A WPF Rect throws on a negative width or height, so negative values become 0 before they
        /// reach one.
        /// </summary>
        private static double SetWidth(double nWidth)
        {
            if (nWidth < 0) return 0;
            return nWidth;
        }

        /// <summary>
        /// Same clamp for heights.
        /// </summary>
        private static double SetHeight(double nHeight)
        {
            if (nHeight < 0) return 0;
            return nHeight;
        }
        #endregion
        #region Overriden Methods
        /// <summary>
        /// Draws children with no pen first at full opacity, then every child with a pen under
        /// m_nRenderOpacity. The body fill, the selection box and the moving guide are all built with a
        /// pen, so they fade with the on-color alpha. Lines drawn through DrawLine are not
        /// GeometryDrawing children, so neither pass picks them up.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without a group only the base class output is drawn.
            if (this.DrawGroup != null)
            {
                // 투명하지 않은 객체를 그립니다. (펜 색이 없으면 안쪽 도형입니다.)
                foreach (var oChild in this.DrawGroup.Children)
                {
                    var oDrawing = oChild as GeometryDrawing;
                    if (oDrawing == null) continue;
                    // Pen-less children, such as the off-color body fill, are drawn without the
                    // fade.
                    if (oDrawing.Pen != null) continue;
                    drawingContext.DrawDrawing(oChild);
                }

                // 투명한 객체를 그립니다.
                drawingContext.PushOpacity(this.m_nRenderOpacity);
                // Pen-carrying children, including the selection box and the guide, are drawn
                // under the pushed opacity; at alpha 0 they vanish entirely.
                foreach (var oChild in this.DrawGroup.Children)
                {
                    var oDrawing = oChild as GeometryDrawing;
                    if (oDrawing == null) continue;
                    if (oDrawing.Pen == null) continue;
                    drawingContext.DrawDrawing(oChild);
                }
                // Pops the opacity pushed above so base.OnRender draws at full opacity.
                drawingContext.Pop();
            }

            base.OnRender(drawingContext);
        }
        #endregion
    }
}
