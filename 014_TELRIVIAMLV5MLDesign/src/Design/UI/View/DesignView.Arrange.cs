/*
 * Implements the arrange commands that align or evenly space the selected design objects, and the
 * checks that enable them. Each command runs between CommandExecuteStart and CommandExecuteEnd,
 * records the selected shapes and selected groups in an undo step, registers that step, and only
 * then moves anything. The target edge or centre comes from the bounding rectangle of the whole
 * selection. The sheet rotation decides which data-space edge or axis matches the on-screen
 * direction the command names. Loose shapes are aligned through m_oAreaSelectedShapes, while each
 * selected group is fetched with GetGroupShapes and aligned as one unit with its own bounding
 * rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 配置関係です。
    /// </summary>
    public partial class DesignViewModel
    {
        #region コマンド

        #region 選択オブジェクトを右にそろえるコマンド
        /// <summary>
        /// 「選択オブジェクトを右にそろえる」メニューから呼び出されます。
        /// </summary>
        /// <param name="oParameter">パラメータが渡されます。</param>
        public void OnArrangeAlignRight(object oParameter)
        {
            // CommandExecuteStart is called inside the try, so the finally block calls
            // CommandExecuteEnd(true) even if starting or aligning throws, and the start/end pair
            // is always closed.
            try
            {
                this.CommandExecuteStart(true);

                // The undo step is recorded under EditAlignments for the sheet side given by
                // IsFrontSheet. Unlike the top, bottom and middle commands, this one adds only the
                // selected shapes and groups, not objects linked to them by a relative relation.
                MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditAlignments);
                int iIndex = -1;

                // Each selected shape, group members included, is added together with its position
                // in DesignObjects so the undo step can put it back at that index.
                foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
                {
                    iIndex = this.DesignObjects.IndexOf(oShape.ObjectData);
                    oUndoBufferInfo.Add(iIndex, oShape.ObjectData);
                }
                // Selected groups are looked up by ID in DesignGroup. A selected ID with no
                // matching group entry is skipped rather than added as null.
                foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
                {
                    DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oGroupItem != null)
                    {
                        oUndoBufferInfo.Add(oGroupItem);
                    }
                }
                // Registration happens before any shape moves, so the undo step is recorded ahead
                // of the change it will reverse.
                oUndoBufferInfo.Regist();

                // The target is the bounding rectangle of the whole selection, groups included.
                // For example, shapes spanning X 10..40 and 60..100 give a rectangle whose right
                // edge is at 100.
                IntRect oRect = this.AreaSelectedShapesWithGroup.DotRect;
                // "Right" on screen is a different data edge for each sheet rotation: right at 0,
                // bottom at 90, left at 180 and top at 270 degrees.
                switch (this.DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                        {
                            // Loose selected shapes are aligned one by one against the shared
                            // target rectangle.
                            this.m_oAreaSelectedShapes.AlignRight(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                // Each selected group is aligned as one unit. Its member shapes
                                // and their current combined rectangle are passed together with
                                // the target rectangle.
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignRight(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation90:
                        {
                            // At 90 degrees the screen's right side lies along the data bottom, so
                            // bottom alignment is used for both loose shapes and groups.
                            this.m_oAreaSelectedShapes.AlignBottom(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignBottom(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation180:
                        {
                            // At 180 degrees the sheet is upside down, so the screen's right edge
                            // is the data left edge.
                            this.m_oAreaSelectedShapes.AlignLeft(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignLeft(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation270:
                        {
                            // At 270 degrees the screen's right side lies along the data top.
                            this.m_oAreaSelectedShapes.AlignTop(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignTop(oRect, oGroupRect);
                            }
                            break;
                        }
                }
            }
            finally
            {
                // Always reached, so the command bracket opened by CommandExecuteStart(true) is
                // closed with the matching flag.
                this.CommandExecuteEnd(true);
            }
        }
        #endregion
        #region 選択オブジェクトを垂直中心にそろえるコマンド
        /// <summary>
        /// 「選択オブジェクトを垂直中心にそろえる」が実行可能かを取得します。
        /// </summary>
        public bool CanArrangeAlignCenter()
        {
            // Starts disabled and is switched on only when every condition below holds.
            bool bCan = false;
            // This holds only when no member inside a group is selected on its own,
            // OutSelectedShapes is empty, and at least two units are selected. Each selected group
            // counts once, so one group plus one loose shape gives 1 + 1 = 2 and enables the
            // command.
            if (!this.HasSelectGroupSubObject && this.OutSelectedShapes.Count == 0 && (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count) >= 2)
            {
                bCan = true;
            }

            return bCan;
        }
        /// <summary>
        /// 「選択オブジェクトを垂直中心にそろえる」メニューから呼び出されます。
        /// </summary>
        /// <param name="oParameter">パラメータが渡されます。</param>
        public void OnArrangeAlignCenter(object oParameter)
        {
            try
            {
                this.CommandExecuteStart(true);

                // As with right alignment, only the selected shapes and groups are recorded, under
                // EditAlignments.
                MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditAlignments);
                int iIndex = -1;

                // Every selected shape is stored with its DesignObjects index before anything
                // moves.
                foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
                {
                    iIndex = this.DesignObjects.IndexOf(oShape.ObjectData);
                    oUndoBufferInfo.Add(iIndex, oShape.ObjectData);
                }
                // Group entries are matched by GroupID, and IDs with no entry in DesignGroup are
                // left out.
                foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
                {
                    DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oGroupItem != null)
                    {
                        oUndoBufferInfo.Add(oGroupItem);
                    }
                }
                // The undo step is registered before the centring below changes any position.
                oUndoBufferInfo.Regist();

                // Both loose shapes and groups are centred on the midpoint of this shared
                // rectangle. For example, a span of X 10..100 gives a centre of 55.
                IntRect oRect = this.AreaSelectedShapesWithGroup.DotRect;

                // The vertical centre line on screen is the data X axis at 0 and 180 degrees,
                // because a half turn keeps the axes. At 90 and 270 degrees it is the data Y axis,
                // because a quarter turn swaps them.
                switch (this.DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:
                        {
                            this.m_oAreaSelectedShapes.AlignCenterX(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                // A group is passed with its own rectangle so it is centred as a
                                // block rather than member by member.
                                oShape.AlignCenterX(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:
                        {
                            this.m_oAreaSelectedShapes.AlignCenterY(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignCenterY(oRect, oGroupRect);
                            }
                            break;
                        }
                }
            }
            finally
            {
                // Runs even when centring throws, closing the command bracket.
                this.CommandExecuteEnd(true);
            }
        }
        #endregion
        #region 選択オブジェクトを水平方向に均等配置するコマンド
        /// <summary>
        /// 「選択オブジェクトを水平方向に均等にする」が実行可能かを取得します。
        /// </summary>
        public bool CanArrangeAlignHorizontalEven()
        {
            // Starts disabled and is enabled only by the stricter count below.
            bool bCan = false;
            // Even spacing needs at least three selected units. For example, two groups and one
            // loose shape give 2 + 1 = 3, while two units leave the command disabled.
            if (!this.HasSelectGroupSubObject && this.OutSelectedShapes.Count == 0 && (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count) >= 3)
            {
                bCan = true;
            }

            return bCan;
        }
        /// <summary>
        /// 「選択オブジェクトを水平方向に均等にする」メニューから呼び出されます。
        /// </summary>
        /// <param name="oParameter">パラメータが渡されます。</param>
        public void OnArrangeAlignHorizontalEven(object oParameter)
        {
            try
            {
                // This command opens the same start/end bracket as the alignment commands, with
                // the same flag.
                this.CommandExecuteStart(true);

                // This command records its undo step as equal spacing (EditEquivalent), while the
                // other arrange commands here record alignments.
                MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.UndoBufferInfo(this.IsFrontSheet, EnumOperationMode.EditEquivalent);
                // The index is reused for each shape as it is recorded below.
                int iIndex = -1;

                // Every selected shape is recorded with its DesignObjects index, in the same way
                // as for alignment.
                foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
                {
                    iIndex = this.DesignObjects.IndexOf(oShape.ObjectData);
                    oUndoBufferInfo.Add(iIndex, oShape.ObjectData);
                }
                foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
                {
                    // Only groups that exist in DesignGroup are added to the undo step.
                    DesignGroupItem oGroupItem = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oGroupItem != null)
                    {
                        oUndoBufferInfo.Add(oGroupItem);
                    }
                }
                // Registered before the spacing pass below computes or applies any new position.
                oUndoBufferInfo.Regist();

                // Builds one entry per unit to be spaced. Each group collapses into a single entry
                // with its union rectangle, and each loose shape gets an entry of its own.
                List<AlignEvenItem> oGroup = new List<AlignEvenItem>();

                foreach (AreaShapeBase shape in AreaSelectedShapesWithGroup)
                {
                    DesignGroupItem oGroupItem = null;
                    // ContainsGroup looks up the shape by name and, when the shape belongs to a
                    // group, returns that group through oGroupItem.
                    if (this.DesignGroup.ContainsGroup(shape.ObjectData.Name, out oGroupItem))
                    {
                        // A group is added only the first time one of its members is met, and
                        // later members are skipped. A group of four selected members therefore
                        // becomes one entry, not four.
                        if (oGroup.Count(itm => itm.GroupId == oGroupItem.GroupID) > 0)
                        {
                            continue;
                        }
                        // The rectangle starts empty and grows by union with each member found in
                        // AreaShapes. A member name with no matching shape adds nothing to the
                        // rectangle.
                        IntRect oRect = IntRect.Empty;
                        ArrayOfAreaShape oSubShapes = new ArrayOfAreaShape();
                        foreach (string groupName in this.DesignGroup.GetGroupAllItems(oGroupItem.GroupID))
                        {
                            AreaShapeBase oSubShape = this.AreaShapes.FirstOrDefault(obj => obj.ObjectData.Name == groupName);
                            if (oSubShape != null)
                            {
                                oRect.Union(oSubShape.DotRect);
                            }
                            oSubShapes.Add(oSubShape);
                        }
                        // The group entry takes the rotation of whichever member was met first,
                        // along with the group ID and the member shapes.
                        oGroup.Add(new AlignEvenItem(oRect, shape.Rotation, oGroupItem.GroupID, oSubShapes));
                    }
                    else
                    {
                        // A loose shape's entry rectangle is built from its dot position and dot
                        // size.
                        IntRect oRect = new IntRect(shape.DotX, shape.DotY, shape.DotWidth, shape.DotHeight);
                        oGroup.Add(new AlignEvenItem(oRect, shape.Rotation, shape));
                    }
                }

                // Horizontal spacing on screen is data X at 0 and 180 degrees and data Y at 90 and
                // 270 degrees, matching the axis swap used by the centring commands.
                switch (this.DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:
                        AlignEvenX(oGroup);
                        break;
                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:
                        AlignEvenY(oGroup);
                        break;
                }

                // 名称未選択の印字位置のY座標(横方向)が重なると見えなくなるため
                // 原点位置を再描画する
                if (this.DisplaySettings.AdjustScreen == true)
                {
                    // This runs only when AdjustScreen is already on. Setting it to false and then
                    // back to true leaves it on, but the value changes twice.
                    this.DisplaySettings.AdjustScreen = false;
                    this.DisplaySettings.AdjustScreen = true;
                }

            }
            finally
            {
                // Closes the command bracket even if building entries or spacing throws.
                this.CommandExecuteEnd(true);
            }
        }
        #endregion

        #region 選択オブジェクトを上にそろえるコマンド
        /// <summary>
        /// 「選択オブジェクトを上にそろえる」が実行可能かを取得します。
        /// </summary>
        public bool CanArrangeAlignTop()
        {
            // Starts disabled, and the same conditions as the other two-unit alignment checks
            // apply.
            bool bCan = false;
            // At least two units are needed, with selected groups counted once each. No lone
            // member of a group may be selected, and OutSelectedShapes must be empty.
            if (!this.HasSelectGroupSubObject && this.OutSelectedShapes.Count == 0 && (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count) >= 2)
            {
                bCan = true;
            }

            return bCan;
        }
        /// <summary>
        /// 「選択オブジェクトを上にそろえる」メニューから呼び出されます。
        /// </summary>
        /// <param name="oParameter">パラメータが渡されます。</param>
        public void OnArrangeAlignTop(object oParameter)
        {
            try
            {
                // Opens the command bracket inside the try so the finally block always closes it.
                this.CommandExecuteStart(true);

                // Unlike right and centre alignment, this command also records objects linked by a
                // relative relation when the sheet uses a variable label.
                MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditAlignments);
                int iIndex = -1;

                foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
                {
                    // The relative-relation flag is cleared on each selected shape before it is
                    // recorded. Only related objects reached through the loop below have it set to
                    // true.
                    oShape.ObjectData.UndoRedoRelativeRelationObject = false;
                    iIndex = this.DesignObjects.IndexOf(oShape.ObjectData);
                    oUndoBufferInfo.Add(iIndex, oShape.ObjectData);

                    // 可変印字くくりの時は、他オブジェクトも判定する
                    // 可変くくり対象の場合にはUndo対象に登録する
                    if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
                    {
                        // GetAllRelativeRelationObjects is queried by the selected shape's name
                        // and can add several related objects for one shape.
                        foreach (DesignObject oRelativeObj in this.DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
                        {
                            iIndex = this.DesignObjects.IndexOf(oRelativeObj);
                            // A related object not present in DesignObjects (index -1) is neither
                            // flagged nor recorded.
                            if (iIndex != -1)
                            {
                                oRelativeObj.UndoRedoRelativeRelationObject = true;
                                oUndoBufferInfo.Add(iIndex, oRelativeObj);
                            }
                        }
                    }
                }

                // Groups are recorded after the shapes and related objects, and only when
                // DesignGroup holds a matching ID.
                foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
                {
                    DesignGroupItem oGroupItem = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oGroupItem != null)
                    {
                        oUndoBufferInfo.Add(oGroupItem);
                    }
                }
                // Registration covers the selected shapes, their related objects and the groups,
                // all before any move.
                oUndoBufferInfo.Regist();

                // The top edge of this selection-wide rectangle is the target for both loose
                // shapes and groups.
                IntRect oRect = this.AreaSelectedShapesWithGroup.DotRect;
                // "Top" on screen is the data top at 0 degrees, right at 90, bottom at 180 and
                // left at 270. This is the right-alignment mapping turned by a quarter.
                switch (DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                        {
                            this.m_oAreaSelectedShapes.AlignTop(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                // Each group is aligned by its combined rectangle so its members
                                // keep their positions relative to one another.
                                oShape.AlignTop(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation90:
                        {
                            this.m_oAreaSelectedShapes.AlignRight(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignRight(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation180:
                        {
                            this.m_oAreaSelectedShapes.AlignBottom(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignBottom(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation270:
                        {
                            this.m_oAreaSelectedShapes.AlignLeft(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignLeft(oRect, oGroupRect);
                            }
                            break;
                        }
                }
            }
            finally
            {
                // Always closes the bracket, even if alignment throws.
                this.CommandExecuteEnd(true);
            }
        }
        #endregion
        #region 選択オブジェクトを下にそろえるコマンド
        /// <summary>
        /// 「選択オブジェクトを下にそろえる」が実行可能かを取得します。
        /// </summary>
        public bool CanArrangeAlignBottom()
        {
            // Enabled only with two or more units selected, no lone group member selected and
            // OutSelectedShapes empty.
            bool bCan = false;
            if (!this.HasSelectGroupSubObject && OutSelectedShapes.Count == 0 && (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count) >= 2)
            {
                bCan = true;
            }

            return bCan;
        }
        /// <summary>
        /// 「選択オブジェクトを下にそろえる」メニューから呼び出されます。
        /// </summary>
        /// <param name="oParameter">パラメータが渡されます。</param>
        public void OnArrangeAlignBottom(object oParameter)
        {
            try
            {
                this.CommandExecuteStart(true);

                // Recorded under EditAlignments, with related objects added when the sheet uses a
                // variable label.
                MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditAlignments);
                int iIndex = -1;

                foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
                {
                    // The flag is reset on each selected shape before it is stored. Related
                    // objects found below get it set to true.
                    oShape.ObjectData.UndoRedoRelativeRelationObject = false;
                    iIndex = DesignObjects.IndexOf(oShape.ObjectData);
                    oUndoBufferInfo.Add(iIndex, oShape.ObjectData);

                    // 可変印字くくりの時は、他オブジェクトも判定する
                    // 可変くくり対象の場合にはUndo対象に登録する
                    if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
                    {
                        // Every related object of the shape is checked against DesignObjects
                        // before it is flagged and recorded.
                        foreach (DesignObject oRelativeObj in this.DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
                        {
                            iIndex = this.DesignObjects.IndexOf(oRelativeObj);
                            if (iIndex != -1)
                            {
                                oRelativeObj.UndoRedoRelativeRelationObject = true;
                                oUndoBufferInfo.Add(iIndex, oRelativeObj);
                            }
                        }
                    }
                }

                foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
                {
                    DesignGroupItem oGroupItem = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oGroupItem != null)
                    {
                        oUndoBufferInfo.Add(oGroupItem);
                    }
                }
                // Registered before the bottom alignment changes any position.
                oUndoBufferInfo.Regist();

                IntRect oRect = this.AreaSelectedShapesWithGroup.DotRect;
                // "Bottom" on screen is data bottom at 0 degrees, left at 90, top at 180 and right
                // at 270, which is the opposite of the top-alignment mapping.
                switch (DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                        {
                            this.m_oAreaSelectedShapes.AlignBottom(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignBottom(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation90:
                        {
                            this.m_oAreaSelectedShapes.AlignLeft(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignLeft(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation180:
                        {
                            this.m_oAreaSelectedShapes.AlignTop(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignTop(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation270:
                        {
                            this.m_oAreaSelectedShapes.AlignRight(oRect);

                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignRight(oRect, oGroupRect);
                            }
                            break;
                        }
                }
            }
            finally
            {
                // Closes the command bracket whether or not alignment succeeded.
                this.CommandExecuteEnd(true);
            }
        }
        #endregion
        #region 選択オブジェクトを水平中心にそろえるコマンド
        /// <summary>
        /// 「選択オブジェクトを水平中心にそろえる」が実行可能かを取得します。
        /// </summary>
        public bool CanArrangeAlignMiddle()
        {
            // The same two-unit threshold applies as for the other alignment commands, with groups
            // counted once.
            bool bCan = false;
            if (!this.HasSelectGroupSubObject && OutSelectedShapes.Count == 0 && (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count) >= 2)
            {
                bCan = true;
            }

            return bCan;
        }
        /// <summary>
        /// 「選択オブジェクトを水平中心にそろえる」メニューから呼び出されます。
        /// </summary>
        /// <param name="oParameter">パラメータが渡されます。</param>
        public void OnArrangeAlignMiddle(object oParameter)
        {
            try
            {
                this.CommandExecuteStart(true);

                // Like top and bottom alignment, this command records related objects when the
                // sheet uses a variable label.
                MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditAlignments);
                int iIndex = -1;

                foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
                {
                    // The flag is cleared per selected shape so that only related objects recorded
                    // below are marked true.
                    oShape.ObjectData.UndoRedoRelativeRelationObject = false;
                    iIndex = DesignObjects.IndexOf(oShape.ObjectData);
                    oUndoBufferInfo.Add(iIndex, oShape.ObjectData);

                    // 可変印字くくりの時は、他オブジェクトも判定する
                    // 可変くくり対象の場合にはUndo対象に登録する
                    if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
                    {
                        foreach (DesignObject oRelativeObj in this.DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
                        {
                            iIndex = this.DesignObjects.IndexOf(oRelativeObj);
                            // Related objects missing from DesignObjects are skipped.
                            if (iIndex != -1)
                            {
                                oRelativeObj.UndoRedoRelativeRelationObject = true;
                                oUndoBufferInfo.Add(iIndex, oRelativeObj);
                            }
                        }
                    }
                }

                foreach (SelectGroupItem oSelectItem in SelectedGroupObjects)
                {
                    DesignGroupItem oGroupItem = this.DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oGroupItem != null)
                    {
                        oUndoBufferInfo.Add(oGroupItem);
                    }
                }
                // The undo step holds shapes, related objects and groups as they were before the
                // move.
                oUndoBufferInfo.Regist();

                IntRect oRect = this.AreaSelectedShapesWithGroup.DotRect;
                // The horizontal centre line on screen is data Y at 0 and 180 degrees and data X
                // at 90 and 270 degrees, which is the reverse of the vertical-centre command.
                switch (DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:
                        {
                            this.m_oAreaSelectedShapes.AlignCenterY(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignCenterY(oRect, oGroupRect);
                            }
                            break;
                        }
                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:
                        {
                            this.m_oAreaSelectedShapes.AlignCenterX(oRect);
                            foreach (int iGroupID in SelectedGroupObjects.Keys)
                            {
                                ArrayOfAreaShape oShape = this.GetGroupShapes(iGroupID);
                                IntRect oGroupRect = oShape.DotRect;
                                oShape.AlignCenterX(oRect, oGroupRect);
                            }
                            break;
                        }
                }
            }
            finally
            {
                // Runs even on failure, ending the command bracket.
                this.CommandExecuteEnd(true);
            }
        }
        #endregion
        #region 選択オブジェクトを垂直方向に均等配置するコマンド
        /// <summary>
        /// 「選択オブジェクトを垂直方向に均等にする」が実行可能かを取得します。
        /// </summary>
        public bool CanArrangeAlignVerticalEvent()
        {
            // Starts disabled and uses the same three-unit threshold as horizontal even spacing.
            bool bCan = false;
            // Enabled only with at least three selected units, counting each group once, with no
            // lone group member selected and OutSelectedShapes empty. For example, three loose
            // shapes give 0 + 3 = 3.
            if (!this.HasSelectGroupSubObject && OutSelectedShapes.Count == 0 && (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count) >= 3)
            {
                bCan = true;
            }

            return bCan;
        }
        #endregion

        #endregion
    }
}
