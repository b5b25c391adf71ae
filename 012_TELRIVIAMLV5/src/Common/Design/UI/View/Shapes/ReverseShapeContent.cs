using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 反転表示の描画。
    /// Paints a reverse-printed shape's area in the on colour and reports, as one geometry, where
    /// the other shapes it reverses draw inside it. The owner (AreaShapeBase.ShowReverseOverlay)
    /// clips that geometry out of this content, so those shapes show through in their own
    /// (reversed) colours. The geometry is given in the unrotated sheet frame relative to the
    /// owner's top left corner in pixels; the owner's clip transform turns it into its frame.
    /// </summary>
    public class ReverseShapeContent : ShapeContentBase
    {
        /// <summary>
        /// 反転部分を描画する。
        /// </summary>
        /// <param name="oShape">反転するシェイプ</param>
        /// <param name="oAreaShapes">デザインの全シェイプ（背面から順）</param>
        /// <param name="bBack">背面のシェイプを反転する場合 true、手前のシェイプの場合 false</param>
        /// <param name="oOffColor">反転部分の地の色（塗らない場合の背景）</param>
        /// <param name="oOnColor">反転部分を塗る色</param>
        /// <param name="nVectorX">印字原点の回転による移動量 X（ドット）</param>
        /// <param name="nVectorY">印字原点の回転による移動量 Y（ドット）</param>
        /// <param name="oGeometryGroup">反転対象のシェイプが描く形状</param>
        /// <param name="bFill">反転部分を On の色で塗る場合 true（false なら Off の色）</param>
        public void Show(AreaShapeBase oShape, ArrayOfAreaShape oAreaShapes, bool bBack, Color oOffColor, Color oOnColor,
            int nVectorX, int nVectorY, out GeometryGroup oGeometryGroup, bool bFill)
        {
            // Nonzero so the outlines of overlapping shapes add up to one covered area; EvenOdd
            // would leave a hole wherever two outlines overlap.
            oGeometryGroup = new GeometryGroup { FillRule = FillRule.Nonzero };

            Size oSize = oShape.PixelSize;
            this.Width = oSize.Width;
            this.Height = oSize.Height;

            Rect oOwnRect = oShape.PixelRectWithRotation;
            if (oAreaShapes != null && !oOwnRect.IsEmpty)
            {
                // If the shape is not in the list, IndexOf gives -1, every other shape is skipped
                // and the geometry stays empty.
                int nOwnIndex = oAreaShapes.IndexOf(oShape);
                for (int i = 0; i < oAreaShapes.Count; i++)
                {
                    AreaShapeBase oOther = oAreaShapes[i];
                    if (oOther == oShape || nOwnIndex < 0)
                    {
                        continue;
                    }
                    // Behind means earlier in the stacking order, in front means later.
                    if (bBack != (i < nOwnIndex))
                    {
                        continue;
                    }
                    if (!oOther.IsEnableObject || oOther.Visibility != Visibility.Visible)
                    {
                        continue;
                    }
                    Rect oOtherRect = oOther.PixelRectWithRotation;
                    // Shapes whose rotated rectangle misses this shape's rectangle are skipped,
                    // since they cannot show through it.
                    if (oOtherRect.IsEmpty || Rect.Intersect(oOwnRect, oOtherRect).IsEmpty)
                    {
                        continue;
                    }
                    // The outline is in the other shape's own unrotated pixel frame; the
                    // transforms below move it into this shape's frame.
                    Geometry oOutline = GetDrawingGeometry(oOther.DrawGroup);
                    if (oOutline == null || oOutline.IsEmpty())
                    {
                        // A shape that gives no drawing is reversed over its whole rectangle.
                        oOutline = new RectangleGeometry(new Rect(oOther.PixelSize));
                    }
                    // Order matters: rotate first into the other shape's rotated bounding box,
                    // then shift by the offset between the two boxes. Example: the other box at
                    // (120, 40) and this box at (100, 30) give a shift of (20, 10).
                    TransformGroup oPlace = new TransformGroup();
                    oPlace.Children.Add(GetRotationTransform(oOther.Rotation, oOther.PixelSize));
                    oPlace.Children.Add(new TranslateTransform(oOtherRect.X - oOwnRect.X, oOtherRect.Y - oOwnRect.Y));
                    // The outline may be the other drawing's own Geometry or a frozen one. Setting
                    // Transform on the original would move the drawn shape, and on a frozen one it
                    // throws, so a modifiable copy is used.
                    oOutline = oOutline.Clone();
                    oOutline.Transform = oPlace;
                    oGeometryGroup.Children.Add(oOutline);
                }
            }

            DrawingGroup oGroup = new DrawingGroup();
            using (DrawingContext oContext = oGroup.Open())
            {
                // The content always covers the whole rectangle; the holes come only from the
                // owner clipping out the returned geometry.
                oContext.DrawRectangle(new SolidColorBrush(bFill ? oOnColor : oOffColor), null, new Rect(oSize));
            }
            this.DrawGroup = oGroup;
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (this.Visibility == Visibility.Visible && this.DrawGroup != null)
            {
                dc.DrawDrawing(this.DrawGroup);
            }
            base.OnRender(dc);
        }

        /// <summary>
        /// 回転していない形状の座標を、回転した形状の外接矩形の座標に移す（時計回り）。
        /// </summary>
        private static Transform GetRotationTransform(EnumRotation eRotation, Size oSize)
        {
            TransformGroup oGroup = new TransformGroup();
            switch (eRotation)
            {
                // A 90° clockwise turn sends (x, y) to (-y, x), so the box spans -Height..0 in x
                // and is shifted right by Height. Example: a 200 × 50 shape is shifted by 50.
                case EnumRotation.Rotation90:
                    oGroup.Children.Add(new RotateTransform(90));
                    oGroup.Children.Add(new TranslateTransform(oSize.Height, 0));
                    break;
                // 180° sends (x, y) to (-x, -y), so the shape is shifted back by its full width
                // and height.
                case EnumRotation.Rotation180:
                    oGroup.Children.Add(new RotateTransform(180));
                    oGroup.Children.Add(new TranslateTransform(oSize.Width, oSize.Height));
                    break;
                // 270° sends (x, y) to (y, -x), so the box spans -Width..0 in y and is shifted
                // down by Width.
                case EnumRotation.Rotation270:
                    oGroup.Children.Add(new RotateTransform(270));
                    oGroup.Children.Add(new TranslateTransform(0, oSize.Width));
                    break;
            }
            // For any other rotation the group stays empty and acts as identity.
            return oGroup;
        }

        /// <summary>
        /// 描画の形状（線は太さ込み、文字はグリフの輪郭、画像は矩形）。
        /// </summary>
        private static Geometry GetDrawingGeometry(Drawing oDrawing)
        {
            if (oDrawing == null)
            {
                return null;
            }
            DrawingGroup oGroup = oDrawing as DrawingGroup;
            if (oGroup != null)
            {
                GeometryGroup oChildren = new GeometryGroup { FillRule = FillRule.Nonzero };
                foreach (Drawing oChild in oGroup.Children)
                {
                    Geometry oChildGeometry = GetDrawingGeometry(oChild);
                    if (oChildGeometry != null)
                    {
                        oChildren.Children.Add(oChildGeometry);
                    }
                }
                if (oGroup.Transform != null)
                {
                    oChildren.Transform = oGroup.Transform;
                }
                if (oGroup.ClipGeometry != null)
                {
                    // Only the part the group's clip lets through is reversed.
                    return Geometry.Combine(oChildren, oGroup.ClipGeometry, GeometryCombineMode.Intersect, null);
                }
                return oChildren;
            }
            GeometryDrawing oGeometryDrawing = oDrawing as GeometryDrawing;
            if (oGeometryDrawing != null && oGeometryDrawing.Geometry != null)
            {
                // A solid brush with zero alpha paints nothing, so it counts as no fill; any other
                // brush type counts as painting.
                bool bFilled = oGeometryDrawing.Brush != null && !IsTransparent(oGeometryDrawing.Brush);
                bool bStroked = oGeometryDrawing.Pen != null && oGeometryDrawing.Pen.Thickness > 0 && oGeometryDrawing.Pen.Brush != null && !IsTransparent(oGeometryDrawing.Pen.Brush);
                if (bFilled && bStroked)
                {
                    // The widened path covers the half of the stroke outside the geometry, so
                    // thick borders are reversed in full.
                    return Geometry.Combine(oGeometryDrawing.Geometry, oGeometryDrawing.Geometry.GetWidenedPathGeometry(oGeometryDrawing.Pen), GeometryCombineMode.Union, null);
                }
                if (bStroked)
                {
                    return oGeometryDrawing.Geometry.GetWidenedPathGeometry(oGeometryDrawing.Pen);
                }
                // A drawing with neither a visible fill nor a visible stroke adds nothing.
                return bFilled ? oGeometryDrawing.Geometry : null;
            }
            GlyphRunDrawing oGlyphs = oDrawing as GlyphRunDrawing;
            if (oGlyphs != null && oGlyphs.GlyphRun != null)
            {
                // Text is reversed along its glyph outlines, not its bounding box.
                return oGlyphs.GlyphRun.BuildGeometry();
            }
            // Images and other drawings are reversed over their bounds; empty bounds add nothing.
            return oDrawing.Bounds.IsEmpty ? null : new RectangleGeometry(oDrawing.Bounds);
        }

        private static bool IsTransparent(Brush oBrush)
        {
            SolidColorBrush oSolid = oBrush as SolidColorBrush;
            return oSolid != null && oSolid.Color.A == 0;
        }
    }
}
