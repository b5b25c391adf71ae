/*
 * Groups the area shapes of a selection so they can be measured, hit-tested, moved, aligned and
 * rotated as one. Bounds are unions of each shape's rectangles. Grid moves take their step from
 * the edge of that union, so the whole group snaps together. Every move runs in one of two modes.
 * When a relative-setting list is given, shapes whose data names match it stay put, with their
 * vertical-move and distance flags cleared until the rest have moved; otherwise every shape moves.
 * Rotations share one pivot taken from the rotatable shapes only.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ArrayOfAreaShape : ArrayOfShape<AreaShapeBase>
    {
        public ArrayOfAreaShape()
            : base()
        {
        }
        /// <summary>
        /// Builds a collection that holds the same shape instances as oInstance, in the same order;
        /// a null argument leaves the collection empty.
        /// </summary>
        public ArrayOfAreaShape(ArrayOfAreaShape oInstance)
        {
            if (oInstance == null)
                return;

            foreach (AreaShapeBase oShape in oInstance)
            {
                this.Add(oShape);
            }
        }
        /// <summary>
        /// Bounding box of all shapes in dot coordinates, built by unioning each shape's DotRect
        /// into a local that starts at IntRect.Empty; the grid moves and CenterPoint read it.
        /// </summary>
        public IntRect DotRect
        {
            get
            {
                IntRect oRect = IntRect.Empty;
                foreach (AreaShapeBase oShape in this)
                {
                    oRect.Union(oShape.DotRect);
                }
                return oRect;
            }
        }
        /// <summary>
        /// Pixel bounds of the group, using each shape's rotated pixel rectangle; since WPF's
        /// Rect.Empty unions to the other rectangle, an empty collection returns Rect.Empty.
        /// </summary>
        public Rect PixelRect
        {
            get
            {
                Rect oRect = Rect.Empty;
                foreach (AreaShapeBase oShape in this)
                {
                    oRect.Union(oShape.PixelRectWithRotation);
                }
                return oRect;
            }
        }
        /// <summary>
        /// Center of the bounds of all shapes; unlike the private GetCenterPoint used for rotation,
        /// it includes shapes that cannot rotate.
        /// </summary>
        public IntPoint CenterPoint
        {
            get
            {
                return this.DotRect.Center;
            }
        }
        /// <summary>
        /// True only when no shape refuses mouse operation, so an empty collection yields true.
        /// </summary>
        public bool CanMouseOperation
        {
            get {
                foreach (AreaShapeBase oShape in this)
                {
                    if (!oShape.CanMouseOperation)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Needs at least one shape and every shape to allow rotation; an empty collection yields
        /// false, unlike CanMouseOperation.
        /// </summary>
        public bool CanRotate
        {
            get
            {
                if (this.Count == 0)
                    return false;

                foreach (AreaShapeBase oShape in this)
                {
                    if (!oShape.CanRotate)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True as soon as any shape reports its handle under the mouse; false when the collection
        /// is empty.
        /// </summary>
        public bool IsHandleMouseOver
        {
            get
            {
                foreach (AreaShapeBase oShape in this)
                {
                    if (oShape.IsHandleMouseOver)
                        return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Returns a new collection of the shapes hit at oPoint, in this collection's order;
        /// bSelectedArea only decides whether IsHitTest gets true as its second argument.
        /// </summary>
        public ArrayOfAreaShape GetShapesOnPoint(Point oPoint, bool bSelectedArea = false)
        {
            ArrayOfAreaShape oShapes = new ArrayOfAreaShape();
            foreach (AreaShapeBase oShape in this)
            {
                if(bSelectedArea)
                {
                    if (oShape.IsHitTest(oPoint, true))
                        oShapes.Add(oShape);
                }
                else
                {
                    if (oShape.IsHitTest(oPoint))
                        oShapes.Add(oShape);
                }
            }
            return oShapes;
        }
        /// <summary>
        /// Passes the canvas origin on to each shape; the collection keeps no origin of its own.
        /// </summary>
        public void AlignCanvasOriginPoint(Point oOriginPoint)
        {
            foreach (AreaShapeBase oShape in this)
            {
                oShape.AlignCanvasOriginPoint(oOriginPoint);
            }
        }

        /// <summary>
        /// Moves the group by nOffset in eMoveDirection and returns true if at least one shape's
        /// Move reported success.
        /// </summary>
        public bool Move(EnumMoveDirection eMoveDirection, int nOffset
            , List<AreaShapeBase> oRelativeSettingShapeList)
        {
            //상태바메시지 체크용
            bool bIsValid = false;
            //선택 화살표 이동
            if (oRelativeSettingShapeList != null
                && oRelativeSettingShapeList.Count > 0)
            {
                // Shapes named in oRelativeSettingShapeList go to oMoveYList and are not moved at
                // all; the rest go to oMoveList.
                List<AreaShapeBase> oMoveYList = new List<AreaShapeBase>();
                List<AreaShapeBase> oMoveList = new List<AreaShapeBase>();
                foreach (AreaShapeBase oShape in this)
                {
                    // Matching is by ObjectData.Name, not by reference, so a shape counts as
                    // related when any listed shape has the same name.
                    if (oRelativeSettingShapeList
                            .Exists(o => o.ObjectData.Name.Equals(oShape.ObjectData.Name)))
                    {
                        // While the other shapes move, related shapes have vertical movement and
                        // distance calculation switched off.
                        oShape.CanMoveY = false;
                        oShape.ObjectData.IsCalDistanceFromObj = false;
                        oMoveYList.Add(oShape);
                    }
                    else
                    {
                        oMoveList.Add(oShape);
                    }
                }

                foreach (AreaShapeBase oMove in oMoveList)
                {
                    if (oMove.Move(eMoveDirection, nOffset))
                    {
                        bIsValid = true;
                    }
                }

                // After the moves, both flags are set back to true whatever they held before the
                // call; the same restore follows in every grid move below.
                foreach (AreaShapeBase oMove in oMoveYList)
                {
                    oMove.CanMoveY = true;
                    oMove.ObjectData.IsCalDistanceFromObj = true;
                }
            }
            //일반적인 이동
            else
            {
                // Without a relative list, every shape moves by the same offset.
                foreach (AreaShapeBase oShape in this)
                {
                    //상태바메시지 체크
                    if (oShape.Move(eMoveDirection, nOffset))
                        bIsValid = true;
                }
            }

            return bIsValid;
        }
        /// <summary>
        /// Moves the group left so its left edge lands on a grid line. Returns false without moving
        /// when nGridInterval is zero or negative, which also keeps the modulo below from dividing
        /// by zero.
        /// </summary>
        public bool MoveLeftAdjustGrid(int nGridInterval
            , List<AreaShapeBase> oRelativeSettingShapeList)
        {
            //상태바메시지 체크용
            bool bIsValid = false;
            if (nGridInterval <= 0)
                return bIsValid;

            IntRect rt = this.DotRect;
            // Distance from the left edge back to the grid line below it. For example, Left 23
            // with interval 10 gives 3 and lands on 20. When the edge is already aligned (Left
            // 20), the remainder is 0, so a full interval is used and the group lands on 10; each
            // call therefore moves.
            int nOffset = rt.Left % nGridInterval;
            if (nOffset == 0)
                nOffset = nGridInterval;

            // The split into moved shapes and held related shapes works as in Move.
            if (oRelativeSettingShapeList != null
                && oRelativeSettingShapeList.Count > 0)
            {
                List<AreaShapeBase> oMoveYList = new List<AreaShapeBase>();
                List<AreaShapeBase> oMoveList = new List<AreaShapeBase>();
                foreach (AreaShapeBase oShape in this)
                {
                    if (oRelativeSettingShapeList
                            .Exists(o => o.ObjectData.Name.Equals(oShape.ObjectData.Name)))
                    {
                        oShape.CanMoveY = false;
                        oShape.ObjectData.IsCalDistanceFromObj = false;
                        oMoveYList.Add(oShape);
                    }
                    else
                    {
                        oMoveList.Add(oShape);
                    }
                }

                foreach (AreaShapeBase oMove in oMoveList)
                {
                    if (oMove.Move(EnumMoveDirection.Left, nOffset))
                    {
                        bIsValid = true;
                    }
                }

                foreach(AreaShapeBase oMove in oMoveYList)
                {
                    oMove.CanMoveY = true;
                    oMove.ObjectData.IsCalDistanceFromObj = true;
                }
            }
            //일반적인 이동
            else
            {
                foreach (AreaShapeBase oShape in this)
                {
                    //상태바메시지 체크
                    if (oShape.Move(EnumMoveDirection.Left, nOffset))
                        bIsValid = true;
                }
            }

            return bIsValid;
        }
        /// <summary>
        /// Same as MoveLeftAdjustGrid but upward, with the step taken from the group's top edge.
        /// </summary>
        public bool MoveUpAdjustGrid(int nGridInterval
            , List<AreaShapeBase> oRelativeSettingShapeList)
        {
            //상태바메시지 체크용
            bool bIsValid = false;
            if (nGridInterval <= 0)
                return bIsValid;

            IntRect rt = this.DotRect;
            // For example, Top 47 with interval 10 gives 7 and lands on 40; Top 40 uses a full 10
            // and lands on 30.
            int nOffset = rt.Top % nGridInterval;
            if (nOffset == 0)
                nOffset = nGridInterval;

            if (oRelativeSettingShapeList != null
                && oRelativeSettingShapeList.Count > 0)
            {
                List<AreaShapeBase> oMoveYList = new List<AreaShapeBase>();
                List<AreaShapeBase> oMoveList = new List<AreaShapeBase>();
                foreach (AreaShapeBase oShape in this)
                {
                    if (oRelativeSettingShapeList
                            .Exists(o => o.ObjectData.Name.Equals(oShape.ObjectData.Name)))
                    {
                        oShape.CanMoveY = false;
                        oShape.ObjectData.IsCalDistanceFromObj = false;
                        oMoveYList.Add(oShape);
                    }
                    else
                    {
                        oMoveList.Add(oShape);
                    }
                }

                foreach (AreaShapeBase oMove in oMoveList)
                {
                    if (oMove.Move(EnumMoveDirection.Up, nOffset))
                    {
                        bIsValid = true;
                    }
                }

                foreach(AreaShapeBase oMove in oMoveYList)
                {
                    oMove.CanMoveY = true;
                    oMove.ObjectData.IsCalDistanceFromObj = true;
                }
            }
            //일반적인 이동
            else
            {
                foreach (AreaShapeBase oShape in this)
                {
                    //상태바메시지 체크
                    if (oShape.Move(EnumMoveDirection.Up, nOffset))
                        bIsValid = true;
                }
            }

            return bIsValid;
        }
        /// <summary>
        /// Moves the group right so its right edge lands on the next grid line above it.
        /// </summary>
        public bool MoveRightAdjustGrid(int nGridInterval
            , List<AreaShapeBase> oRelativeSettingShapeList)
        {
            //상태바메시지 체크용
            bool bIsValid = false;
            if (nGridInterval <= 0)
                return bIsValid;

            IntRect rt = this.DotRect;
            // Distance up to the next grid line. For example, Right 23 with interval 10 gives 10 -
            // 3 = 7 and lands on 30. An aligned edge (Right 30) gives 10 - 0 = 10, so the group
            // still moves, to 40, without a special case.
            int nOffset = nGridInterval - (rt.Right % nGridInterval);

            if (oRelativeSettingShapeList != null
                && oRelativeSettingShapeList.Count > 0)
            {
                List<AreaShapeBase> oMoveYList = new List<AreaShapeBase>();
                List<AreaShapeBase> oMoveList = new List<AreaShapeBase>();
                foreach (AreaShapeBase oShape in this)
                {
                    if (oRelativeSettingShapeList
                            .Exists(o => o.ObjectData.Name.Equals(oShape.ObjectData.Name)))
                    {
                        oShape.CanMoveY = false;
                        oShape.ObjectData.IsCalDistanceFromObj = false;
                        oMoveYList.Add(oShape);
                    }
                    else
                    {
                        oMoveList.Add(oShape);
                    }
                }

                foreach (AreaShapeBase oMove in oMoveList)
                {
                    if (oMove.Move(EnumMoveDirection.Right, nOffset))
                    {
                        bIsValid = true;
                    }
                }

                foreach(AreaShapeBase oMove in oMoveYList)
                {
                    oMove.CanMoveY = true;
                    oMove.ObjectData.IsCalDistanceFromObj = true;
                }
            }
            //일반적인 이동
            else
            {
                foreach (AreaShapeBase oShape in this)
                {
                    //상태바메시지 체크
                    if (oShape.Move(EnumMoveDirection.Right, nOffset))
                        bIsValid = true;
                }
            }

            return bIsValid;
        }
        /// <summary>
        /// Downward counterpart of MoveRightAdjustGrid, stepping from the group's bottom edge.
        /// </summary>
        public bool MoveDownAdjustGrid(int nGridInterval
            , List<AreaShapeBase> oRelativeSettingShapeList)
        {
            //상태바메시지 체크용
            bool bIsValid = false;
            if (nGridInterval <= 0)
                return bIsValid;

            IntRect rt = this.DotRect;
            // For example, Bottom 55 with interval 20 gives 20 - 15 = 5 and lands on 60.
            int nOffset = nGridInterval - (rt.Bottom % nGridInterval);

            if (oRelativeSettingShapeList != null
                && oRelativeSettingShapeList.Count > 0)
            {
                List<AreaShapeBase> oMoveYList = new List<AreaShapeBase>();
                List<AreaShapeBase> oMoveList = new List<AreaShapeBase>();
                foreach (AreaShapeBase oShape in this)
                {
                    if (oRelativeSettingShapeList
                            .Exists(o => o.ObjectData.Name.Equals(oShape.ObjectData.Name)))
                    {
                        oShape.CanMoveY = false;
                        oShape.ObjectData.IsCalDistanceFromObj = false;
                        oMoveYList.Add(oShape);
                    }
                    else
                    {
                        oMoveList.Add(oShape);
                    }
                }

                foreach (AreaShapeBase oMove in oMoveList)
                {
                    if (oMove.Move(EnumMoveDirection.Down, nOffset))
                    {
                        bIsValid = true;
                    }
                }

                foreach(AreaShapeBase oMove in oMoveYList)
                {
                    oMove.CanMoveY = true;
                    oMove.ObjectData.IsCalDistanceFromObj = true;
                }
            }
            //일반적인 이동
            else
            {
                foreach (AreaShapeBase oShape in this)
                {
                    //상태바메시지 체크
                    if (oShape.Move(EnumMoveDirection.Down, nOffset))
                        bIsValid = true;
                }
            }

            return bIsValid;
        }
        /// <summary>
        /// Passes IntRect.Empty as the group rectangle, so every shape's top is set straight to
        /// oRect.Top.
        /// </summary>
        public void AlignTop(IntRect oRect)
        {
            this.AlignTop(oRect, IntRect.Empty);
        }
        /// <summary>
        /// With a non-empty oGroupRect, each shape keeps its offset from the group's top. For
        /// example, group top 100, shape top 130 and oRect top 40 set the shape's top to 70, so the
        /// group moves as a block.
        /// </summary>
        public void AlignTop(IntRect oRect, IntRect oGroupRect)
        {
            int nStandardTop = 0;
            foreach (AreaShapeBase oShape in this)
            {
                // The offset is reset for each shape so one shape's offset never carries over to
                // the next.
                nStandardTop = 0;
                if(!oGroupRect.Equals(IntRect.Empty))
                {
                    if(oShape.DotTop != oGroupRect.Top)
                    {
                        nStandardTop = oShape.DotTop - oGroupRect.Top;
                    }
                }
                oShape.DotTop = oRect.Top + nStandardTop;
            }
        }
        public void AlignBottom(IntRect oRect)
        {
            this.AlignBottom(oRect, IntRect.Empty);
        }
        /// <summary>
        /// Bottom counterpart of AlignTop: the offset is the shape's bottom minus the group's
        /// bottom, added to oRect.Bottom.
        /// </summary>
        public void AlignBottom(IntRect oRect, IntRect oGroupRect)
        {
            int nStandardBottom = 0;
            foreach (AreaShapeBase oShape in this)
            {
                nStandardBottom = 0;
                if (!oGroupRect.Equals(IntRect.Empty))
                {
                    if (oShape.DotBottom != oGroupRect.Bottom)
                    {
                        nStandardBottom = oShape.DotBottom - oGroupRect.Bottom;
                    }
                }
                oShape.DotBottom = oRect.Bottom + nStandardBottom;
            }
        }
        public void AlignLeft(IntRect oRect)
        {
            AlignLeft(oRect, IntRect.Empty);
        }
        /// <summary>
        /// Aligns left edges the way AlignTop aligns tops, but leaves shapes whose object type is
        /// RedArea where they are.
        /// </summary>
        public void AlignLeft(IntRect oRect, IntRect oGroupRect)
        {
            int nStandardLeft = 0;
            foreach (AreaShapeBase oShape in this)
            {
                nStandardLeft = 0;
                if (!oGroupRect.Equals(IntRect.Empty))
                {
                    if (oShape.DotLeft != oGroupRect.Left)
                    {
                        nStandardLeft = oShape.DotLeft - oGroupRect.Left;
                    }
                }
                // The offset is already computed at this point, but a RedArea shape is skipped and
                // keeps its position.
                if (oShape.ObjectData.ObjectType == EnumObjectType.RedArea)
                    continue;

                oShape.DotLeft = oRect.Left + nStandardLeft;
            }
        }
        public void AlignRight(IntRect oRect)
        {
            AlignRight(oRect, IntRect.Empty);
        }
        /// <summary>
        /// Right-edge version of AlignLeft, which also skips RedArea shapes.
        /// </summary>
        public void AlignRight(IntRect oRect, IntRect oGroupRect)
        {
            int nStandardRight = 0;
            foreach (AreaShapeBase oShape in this)
            {
                nStandardRight = 0;
                if (!oGroupRect.Equals(IntRect.Empty))
                {
                    if (oShape.DotRight != oGroupRect.Right)
                    {
                        nStandardRight = oShape.DotRight - oGroupRect.Right;
                    }
                }
                if (oShape.ObjectData.ObjectType == EnumObjectType.RedArea)
                    continue;

                oShape.DotRight = oRect.Right + nStandardRight;
            }
        }
        public void AlignCenterX(IntRect oRect)
        {
            AlignCenterX(oRect, IntRect.Empty);
        }
        /// <summary>
        /// Sets each shape's DotAlignCenterX to the center of oRect, keeping the shape's offset
        /// from the group center when oGroupRect is given; RedArea shapes are skipped.
        /// </summary>
        public void AlignCenterX(IntRect oRect, IntRect oGroupRect)
        {
            int nStandardCenterX = 0;
            foreach (AreaShapeBase oShape in this)
            {
                nStandardCenterX = 0;
                if(!oGroupRect.Equals(IntRect.Empty))
                {
                    if(oShape.DotAlignCenterX != oGroupRect.Center.X)
                    {
                        nStandardCenterX = oShape.DotAlignCenterX - oGroupRect.Center.X;
                    }
                }

                if (oShape.ObjectData.ObjectType == EnumObjectType.RedArea)
                    continue;

                oShape.DotAlignCenterX = oRect.Center.X + nStandardCenterX;
            }
        }
        public void AlignCenterY(IntRect oRect)
        {
            AlignCenterY(oRect, IntRect.Empty);
        }
        /// <summary>
        /// Vertical-center version; unlike AlignCenterX, it moves RedArea shapes too.
        /// </summary>
        public void AlignCenterY(IntRect oRect, IntRect oGroupRect)
        {
            int nStandardCenterY = 0;
            foreach (AreaShapeBase oShape in this)
            {
                nStandardCenterY = 0;
                if (!oGroupRect.Equals(IntRect.Empty))
                {
                    if (oShape.DotAlignCenterY != oGroupRect.Center.Y)
                    {
                        nStandardCenterY = oShape.DotAlignCenterY - oGroupRect.Center.Y;
                    }
                }
                oShape.DotAlignCenterY = oRect.Center.Y + nStandardCenterY;
            }
        }
        /// <summary>
        /// The pivot is computed once, before the loop, so every shape turns about the same point
        /// even though earlier shapes have already moved when later ones rotate.
        /// </summary>
        public void RotateRight90()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                oShape.RotateRight90(oCenterPoint);
            }
        }
        public void RotateLeft90()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                oShape.RotateLeft90(oCenterPoint);
            }
        }
        public void Rotate180()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                oShape.Rotate180(oCenterPoint);
            }
        }
        /// <summary>
        /// Brings every shape to Rotation0 about the shared pivot, choosing the turn from its
        /// current ObjectData.Rotation: Rotation90 turns right 90, Rotation270 turns left 90, and
        /// Rotation180 turns 180. A shape already at Rotation0 only gets MoveRotateCenter with
        /// angle 0; any other rotation value is left alone.
        /// </summary>
        public void UpdateRotate0()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                switch (oShape.ObjectData.Rotation)
                {
                    case EnumRotation.Rotation0: oShape.MoveRotateCenter(oCenterPoint, 0); break;
                    case EnumRotation.Rotation90: oShape.RotateRight90(oCenterPoint); break;
                    case EnumRotation.Rotation180: oShape.Rotate180(oCenterPoint); break;
                    case EnumRotation.Rotation270: oShape.RotateLeft90(oCenterPoint); break;
                }
            }
        }
        /// <summary>
        /// Same scheme with Rotation90 as the target: from 0 the code turns left 90, from 180 right
        /// 90, and from 270 it turns 180; a shape already at 90 only gets MoveRotateCenter with 90.
        /// </summary>
        public void UpdateRotate90()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                switch (oShape.ObjectData.Rotation)
                {
                    case EnumRotation.Rotation0: oShape.RotateLeft90(oCenterPoint); break;
                    case EnumRotation.Rotation90: oShape.MoveRotateCenter(oCenterPoint, 90); break;
                    case EnumRotation.Rotation180: oShape.RotateRight90(oCenterPoint); break;
                    case EnumRotation.Rotation270: oShape.Rotate180(oCenterPoint); break;
                }
            }
        }
        /// <summary>
        /// Target Rotation180: from 0 the shape turns 180, from 90 it turns left, from 270 it turns
        /// right, and at 180 it is only recentered.
        /// </summary>
        public void UpdateRotate180()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                switch (oShape.ObjectData.Rotation)
                {
                    case EnumRotation.Rotation0: oShape.Rotate180(oCenterPoint); break;
                    case EnumRotation.Rotation90: oShape.RotateLeft90(oCenterPoint); break;
                    case EnumRotation.Rotation180: oShape.MoveRotateCenter(oCenterPoint, 180); break;
                    case EnumRotation.Rotation270: oShape.RotateRight90(oCenterPoint); break;
                }
            }
        }
        /// <summary>
        /// Target Rotation270: from 0 the shape turns right, from 90 it turns 180, from 180 it
        /// turns left, and at 270 it is only recentered.
        /// </summary>
        public void UpdateRotate270()
        {
            IntPoint oCenterPoint = GetCenterPoint();
            foreach (AreaShapeBase oShape in this)
            {
                switch (oShape.ObjectData.Rotation)
                {
                    case EnumRotation.Rotation0: oShape.RotateRight90(oCenterPoint); break;
                    case EnumRotation.Rotation90: oShape.Rotate180(oCenterPoint); break;
                    case EnumRotation.Rotation180: oShape.RotateLeft90(oCenterPoint); break;
                    case EnumRotation.Rotation270: oShape.MoveRotateCenter(oCenterPoint, 270); break;
                }
            }
        }
        /// <summary>
        /// Pivot for group rotation: the center of the union of the rotatable shapes' bounds, so
        /// shapes with CanRotate false do not shift it.
        /// </summary>
        private IntPoint GetCenterPoint()
        {
            IntRect dotRect = IntRect.Empty;
            foreach (AreaShapeBase oShape in this)
            {
                if (oShape.CanRotate)
                {
                    IntRect rt = oShape.DotRect;
                    // For a Line shape whose data is a Line with Free direction, the rectangle
                    // comes from GetFreeLineRect instead of DotRect; other lines keep DotRect.
                    if (oShape.ShapeType == EnumShapeType.Line)
                    {
                        Line oLine = oShape.ObjectData as Line;
                        if (oLine != null)
                        {
                            if (oLine.Direction == EnumDirection.Free)
                            {
                                rt = oLine.GetFreeLineRect();
                            }
                        }
                    }
                    dotRect.Union(rt);
                }
            }
            return dotRect.Center;
        }
    }
}
