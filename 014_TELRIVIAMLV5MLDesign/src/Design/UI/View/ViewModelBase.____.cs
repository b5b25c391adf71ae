/*
 * Implements cut, copy, paste and delete for the design view. Cut and delete gather the selected
 * objects and any group member objects passed in. They record them in an undo buffer while they
 * are still in the design, then remove them between StartObjectsEditing and CompleteObjectsEditing
 * for the current sheet. Both rely on AddRemovedObjectUndoInfo, which also collects the affected
 * groups and reports variable use, and on RemoveObjectsFromGroup, which prunes group membership
 * and stale group selections. Paste renames the clipboard objects, offsets or centres them, adds
 * them with copied groups, registers undo after insertion and rebuilds the selection. When a
 * removed or pasted object uses local or global variables, Manager.Input.DesignChanged receives
 * the registered undo buffer item.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Library = TELRIVIA.MLV5.Common.Design.Library;
using EnumOperationMode = TELRIVIA.MLV5.Common.Design.EnumOperationMode;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    #region [ public Method : EditCut, EditCopy, EditPaste, EditDelete]

    public partial class ViewModelBase
    {
        /// <summary>
        /// 剪切选择的对象
        /// </summary>
        /// <param name="oGroups"></param>
        /// <param name="oGroupObjects"></param>
        protected virtual void EditCut( ArrayOfDesignGroup oGroups = null, ArrayOfDesignObject oGroupObjects = null )
        {
            // Without a loaded object list there is nothing to cut. The null defaults below let
            // callers omit both group arguments.
            if( DesignObjects == null )
                return;
            if( oGroups == null )
                oGroups = new ArrayOfDesignGroup();
            if( oGroupObjects == null )
                oGroupObjects = new ArrayOfDesignObject();

            // Becomes true once any cut object uses variables, so the input side is told about the
            // change after editing completes.
            bool bHasVariable = false;
            // Working list that combines plain selected objects and group member objects. Undo
            // recording and group pruning run over this combined list, while the clipboard
            // receives the two lists separately.
            ArrayOfDesignObject oCutObjects = new ArrayOfDesignObject();
            foreach( DesignObject oSelectObj in m_oSelectedObjects )
                oCutObjects.Add( oSelectObj );
            foreach( DesignObject oGroupObj in oGroupObjects )
                oCutObjects.Add( oGroupObj );

            // The clipboard is filled before anything is removed, so it captures the objects as
            // they still are in the design.
            Manager.Design.SetClipboard( m_oSelectedObjects, oGroups, oGroupObjects );

            // Undo entries are added while the objects are still in DesignObjects, because
            // AddRemovedObjectUndoInfo records each object's current index.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo( IsFrontSheet, EnumOperationMode.Cut );
            foreach( DesignObject oCutObj in oCutObjects )
            {
                // This call may also append groups under the object's selected root group to
                // oGroups. For that reason the groups are added to the undo info only after this
                // loop.
                if( AddRemovedObjectUndoInfo( oUndoInfo, oCutObj, oGroups ) )
                    bHasVariable = true;
            }
            foreach( DesignGroupItem oGroupItem in oGroups )
                oUndoInfo.Add( oGroupItem );
            oUndoInfo.Regist();

            // Selected objects and group member objects are held in separate lists, so they are
            // removed with two calls. Group membership is then pruned by name for the combined
            // set.
            Manager.Design.StartObjectsEditing( IsFrontSheet );
            DesignObjects.Remove( m_oSelectedObjects );
            DesignObjects.Remove( oGroupObjects );
            RemoveObjectsFromGroup( oCutObjects );
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );

            if( bHasVariable )
                Manager.Input.DesignChanged( oUndoInfo.BufferItem );
        }

        /// <summary>
        /// 复制选择的对象
        /// </summary>
        /// <param name="oGroups"></param>
        /// <param name="oGroupObjects"></param>
        protected virtual void EditCopy( ArrayOfDesignGroup oGroups = null, ArrayOfDesignObject oGroupObjects = null )
        {
            // Copy only fills the clipboard; the design, undo buffer and selection are left as
            // they are. Null group arguments are passed on unchanged.
            Manager.Design.SetClipboard( m_oSelectedObjects, oGroups, oGroupObjects );
        }

        /// <summary>
        /// 粘贴剪贴板中的对象或图像
        /// </summary>
        /// <param name="oNewPasteGrp">粘贴后生成的组</param>
        /// <returns></returns>
        protected virtual ArrayOfDesignObject EditPaste( out ArrayOfDesignGroup oNewPasteGrp )
        {
            // oNewPasteGrp starts empty, so callers always receive a list even when nothing is
            // pasted or the clipboard holds no groups.
            oNewPasteGrp = new ArrayOfDesignGroup();
            ArrayOfDesignObject oPasteObjects = null;
            ArrayOfDesignGroup oPasteGroups = new ArrayOfDesignGroup();
            ArrayOfDesignObject oPasteGroupObjects = null;
            // Placement comes from the design screen options; an image paste overrides it below.
            EnumPasteType ePasteType = Manager.App.OptionData.DesignScreen.PasteType;
            bool bIsImage = false;

            // Design-object data on the clipboard takes priority. Only when it is absent does the
            // code try to build graphic objects from a file drop list or a bitmap.
            if( !Manager.Design.GetClipboard( out oPasteObjects, out oPasteGroups, out oPasteGroupObjects ) )
            {
                if( GetImageFromClipboard( out oPasteObjects ) )
                {
                    // Image objects are positioned by MoveToCenter further down, so the
                    // option-driven offset must not also apply.
                    ePasteType = EnumPasteType.SamePosition;
                    bIsImage = true;
                }
                else
                {
                    // Neither design data nor an image was found, so the list built by
                    // GetImageFromClipboard is returned and the design is unchanged.
                    return oPasteObjects;
                }
            }

            // oAllObjects merges top-level and group member objects, so the capacity check,
            // renaming, offsets, undo and the variable check cover both. The selection later uses
            // only oPasteObjects.
            ArrayOfDesignObject oAllObjects = new ArrayOfDesignObject();
            bool bHasLargeImage = false;
            foreach( DesignObject oPasteObj in oPasteObjects )
            {
                oAllObjects.Add( oPasteObj );
                // CheckLargeImage is no longer called once one graphic has been flagged.
                if( oPasteObj is Common.Design.Data.Graphic && !bHasLargeImage )
                    bHasLargeImage = Manager.Design.CheckLargeImage( oPasteObj );
            }
            if( oPasteGroupObjects != null )
            {
                foreach( DesignObject oPasteGroupObj in oPasteGroupObjects )
                {
                    oAllObjects.Add( oPasteGroupObj );
                    if( oPasteGroupObj is Common.Design.Data.Graphic && !bHasLargeImage )
                        bHasLargeImage = Manager.Design.CheckLargeImage( oPasteGroupObj );
                }
            }

            // If the sheet cannot take all the pasted objects, the method returns before any
            // renaming or insertion.
            if( !Manager.Design.CanAddObjects( IsBackSheet, oAllObjects ) )
                return oPasteObjects;

            foreach( DesignObject oNewObj in oAllObjects )
            {
                // The old name is kept so group membership and underlying-object references can be
                // redirected after the rename.
                string sOldName = oNewObj.Name.Clone() as string;
                oNewObj.Name = Manager.Design.GetPastedName( oNewObj.Name );

                DesignGroupItem oRenameGroup;
                // A pasted group that lists the old name has it replaced with the new one, so the
                // group still refers to its pasted member.
                if( oPasteGroups != null && sOldName != oNewObj.Name && oPasteGroups.ContainsGroup( sOldName, out oRenameGroup ) )
                {
                    oRenameGroup.Items.Remove( sOldName );
                    oRenameGroup.Items.Add( oNewObj.Name );
                }

                // On a variable label, any pasted object whose UnderlyingObject pointed at the old
                // name is redirected to the new name, which keeps the relation inside the pasted
                // set.
                if( Manager.Design.IsVariableLabel() )
                {
                    foreach( DesignObject oUnderlyingObj in oAllObjects.Where( o => sOldName.Equals( o.UnderlyingObject ) ) )
                    {
                        oUnderlyingObj.UnderlyingObject = oNewObj.Name;
                    }
                }

                // Other paste types shift each object by the configured PastePosition in
                // millimetres. The coordinate is converted from dots to mm, offset, and converted
                // back at the current dot density. For example, with PastePosition 2 each object
                // moves 2 mm right and 2 mm down.
                if( ePasteType != EnumPasteType.SamePosition && ePasteType != EnumPasteType.CeneterOfPaper )
                {
                    double dOffset = (double)Manager.App.OptionData.DesignScreen.PastePosition;
                    double dX = Library.DotToMm( Manager.Design.DotDensity, oNewObj.X );
                    oNewObj.X = Library.MmToDot( Manager.Design.DotDensity, dX + dOffset );
                    double dY = Library.DotToMm( Manager.Design.DotDensity, oNewObj.Y );
                    oNewObj.Y = Library.MmToDot( Manager.Design.DotDensity, dY + dOffset );
                }

                // Removing the handler before adding it stops it from being attached a second time
                // when it was already attached once.
                oNewObj.PropertyChanged -= DesignObject_PropertyChanged;
                oNewObj.PropertyChanged += DesignObject_PropertyChanged;
            }

            Manager.Design.StartObjectsEditing( IsFrontSheet );
            DesignObjects.Add( oAllObjects, false );
            if( oPasteGroups != null )
            {
                // The clipboard groups are copied before being added. This copy is what the caller
                // receives and what centring, undo and selection use.
                oNewPasteGrp = DesignGroup.Copy( oPasteGroups );
                DesignGroup.Add( oNewPasteGrp, false );
            }

            // Centring uses the combined bounding rectangle of all top-level pasted shapes and all
            // members of their root groups, so the pasted set moves as one block and keeps its
            // internal layout.
            if( ePasteType == EnumPasteType.CeneterOfPaper )
            {
                ArrayOfAreaShape oPasteShapes = new ArrayOfAreaShape();
                List<int> oRootGroupIds = new List<int>();
                // Root ids are collected without duplicates, so a nested group is centred once
                // through its root.
                foreach( DesignGroupItem oNewGroup in oNewPasteGrp )
                {
                    int nRootId = DesignGroup.GetRootGroupId( oNewGroup.GroupID );
                    if( !oRootGroupIds.Contains( nRootId ) )
                        oRootGroupIds.Add( nRootId );
                }

                IntRect oPasteRect = IntRect.Empty;
                foreach( DesignObject oPasteObj in oPasteObjects )
                {
                    AreaShapeBase oShape = Manager.Design.GetAreaShape( oPasteObj.Name );
                    if( oShape != null )
                    {
                        // Only top-level pasted objects go into oPasteShapes. Group members widen
                        // the rectangle here but are moved through MoveToGroupCenter.
                        oPasteRect.Union( oShape.DotRectEx );
                        oPasteShapes.Add( oShape );
                    }
                }
                foreach( int nGroupId in oRootGroupIds )
                {
                    foreach( string sItemName in DesignGroup.GetGroupAllItems( nGroupId ) )
                    {
                        AreaShapeBase oGroupShape = Manager.Design.GetAreaShape( sItemName );
                        if( oGroupShape != null )
                            oPasteRect.Union( oGroupShape.DotRectEx );
                    }
                }

                MoveToObjectCenter( oPasteShapes, EnumCenterMoveType.Center, oPasteRect );
                MoveToGroupCenter( EnumCenterMoveType.Center, oRootGroupIds, oPasteRect );
            }

            // Each pasted image is centred on its own against an empty rectangle, and its FileName
            // is cleared. IsCreating, which CreateNewGraphicPaste set, is reset here.
            if( bIsImage )
            {
                foreach( DesignObject oImageObj in oPasteObjects )
                {
                    AreaShapeBase oImageShape = Manager.Design.GetAreaShape( oImageObj.Name );
                    if( oImageShape != null )
                        MoveToCenter( oImageShape, EnumCenterMoveType.Center, IntRect.Empty );

                    Common.Design.Data.Graphic oGraphic = oImageObj as Common.Design.Data.Graphic;
                    if( oGraphic != null )
                    {
                        oGraphic.FileName = "";
                        if( !bHasLargeImage )
                            bHasLargeImage = Manager.Design.CheckLargeImage( oImageObj );
                    }
                    oImageObj.IsCreating = false;
                }
            }

            // A single warning covers every graphic that CheckLargeImage flagged.
            if( bHasLargeImage )
            {
                MessageBoxBase.ShowWarnningLevelMessage( Manager.Design.GetString( "Message.InsertLargeColorGraphic" ), MessageBoxButton.OK, null, "#AppName#" );
            }

            // Undo is registered after insertion, so each recorded index is the object's new
            // position in DesignObjects.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo( IsFrontSheet, EnumOperationMode.Paste );
            foreach( DesignObject oUndoObj in oAllObjects )
            {
                oUndoInfo.Add( DesignObjects.IndexOf( oUndoObj ), oUndoObj );
                if( Manager.Design.Settings.SheetSettings.IsVariableLabel )
                    AddRelativeUndoInfo( oUndoInfo, oUndoObj );
            }
            foreach( DesignGroupItem oUndoGroup in oNewPasteGrp )
                oUndoInfo.Add( oUndoGroup );
            oUndoInfo.Regist();

            // Group members count too, as they do for cut and delete.
            bool bHasVariable = oAllObjects.Any( o => o.GetLocalVariableNumbers().Count > 0 || o.GetGlobalVariableNumbers().Count > 0 );
            // The new selection holds only top-level pasted objects. AddSelectObject also selects
            // the root group of any object that belongs to one.
            m_oSelectedObjects.Clear();
            foreach( DesignObject oSelectObj in oPasteObjects )
                AddSelectObject( oSelectObj );

            // Pasted groups are then selected by root id, taken from the pasted group list, with
            // duplicates skipped.
            SelectedGroupObjects.Clear();
            List<int> oSelectGroupIds = new List<int>();
            foreach( DesignGroupItem oSelectGroup in oNewPasteGrp )
            {
                int nSelectRootId = oNewPasteGrp.GetRootGroupId( oSelectGroup.GroupID );
                if( !oSelectGroupIds.Contains( nSelectRootId ) )
                    oSelectGroupIds.Add( nSelectRootId );
            }
            foreach( int nSelectGroupId in oSelectGroupIds )
                SelectedGroupObjects.Add( nSelectGroupId );

            // Editing is completed only after the selection has been rebuilt.
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );

            if( bHasVariable )
                Manager.Input.DesignChanged( oUndoInfo.BufferItem );

            return oPasteObjects;
        }

        /// <summary>
        /// 删除选择的对象
        /// </summary>
        /// <param name="oGroups"></param>
        /// <param name="oGroupObjects"></param>
        protected virtual void EditDelete( ArrayOfDesignGroup oGroups = null, ArrayOfDesignObject oGroupObjects = null )
        {
            // Delete follows the same steps as EditCut without touching the clipboard, and it also
            // tracks RFID objects.
            if( DesignObjects == null )
                return;
            if( oGroups == null )
                oGroups = new ArrayOfDesignGroup();
            if( oGroupObjects == null )
                oGroupObjects = new ArrayOfDesignObject();

            bool bHasVariable = false;
            // Unlike cut, both selected and group member objects are removed through this single
            // combined list.
            ArrayOfDesignObject oDeleteObjects = new ArrayOfDesignObject();
            foreach( DesignObject oSelectObj in m_oSelectedObjects )
                oDeleteObjects.Add( oSelectObj );
            foreach( DesignObject oGroupObj in oGroupObjects )
                oDeleteObjects.Add( oGroupObj );

            bool bHasICChip = false;
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo( IsFrontSheet, EnumOperationMode.Delete );
            foreach( DesignObject oDeleteObj in oDeleteObjects )
            {
                if( AddRemovedObjectUndoInfo( oUndoInfo, oDeleteObj, oGroups ) )
                    bHasVariable = true;
                // Deleting an RFID object triggers ChangeICChip after removal, inside the same
                // editing bracket.
                if( oDeleteObj.ObjectType == EnumObjectType.Rfid )
                    bHasICChip = true;
            }
            foreach( DesignGroupItem oGroupItem in oGroups )
                oUndoInfo.Add( oGroupItem );
            oUndoInfo.Regist();

            Manager.Design.StartObjectsEditing( IsFrontSheet );
            DesignObjects.Remove( oDeleteObjects );
            RemoveObjectsFromGroup( oDeleteObjects );
            if( bHasICChip )
                Manager.Design.ChangeICChip();
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );

            if( bHasVariable )
                Manager.Input.DesignChanged( oUndoInfo.BufferItem );
        }

        /// <summary>
        /// 把要移除的对象（包括相对对象和所属的组）登记到撤销缓冲
        /// </summary>
        /// <returns>对象是否使用变量</returns>
        private bool AddRemovedObjectUndoInfo( MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo, DesignObject oObject, ArrayOfDesignGroup oGroups )
        {
            // The object itself is marked as not being a relative-relation entry;
            // AddRelativeUndoInfo marks its related objects true.
            oObject.UndoRedoRelativeRelationObject = false;
            // The index must be read while the object is still in DesignObjects.
            oUndoInfo.Add( DesignObjects.IndexOf( oObject ), oObject );

            if( Manager.Design.Settings.SheetSettings.IsVariableLabel )
                AddRelativeUndoInfo( oUndoInfo, oObject );

            // If the object belongs to a selected group, every id returned by GetGroupAllIDs for
            // that group is added to oGroups once. Those groups are then recorded with the undo
            // info by the caller.
            SelectGroupItem oSelectItem = SelectedGroupObjects.FirstOrDefault( grp => grp.DesignObjects.Contains( oObject ) );
            if( oSelectItem != null )
            {
                foreach( int nId in DesignGroup.GetGroupAllIDs( oSelectItem.GroupId ) )
                {
                    DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault( grp => grp.GroupID == nId );
                    if( oGroupItem != null && !oGroups.Contains( oGroupItem ) )
                        oGroups.Add( oGroupItem );
                }
            }

            // Returns true when the object uses at least one local or global variable number.
            return oObject.GetLocalVariableNumbers().Count > 0 || oObject.GetGlobalVariableNumbers().Count > 0;
        }

        /// <summary>
        /// 把相对对象登记到撤销缓冲
        /// </summary>
        private void AddRelativeUndoInfo( MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo, DesignObject oObject )
        {
            // Related objects that are not found in DesignObjects (index -1) are skipped.
            foreach( DesignObject oRelativeObj in DesignObjects.GetAllRelativeRelationObjects( oObject.Name ) )
            {
                int nIndex = DesignObjects.IndexOf( oRelativeObj );
                if( nIndex != -1 )
                {
                    oRelativeObj.UndoRedoRelativeRelationObject = true;
                    oUndoInfo.Add( nIndex, oRelativeObj );
                }
            }
        }

        /// <summary>
        /// 从组中移除对象，并整理组和选择的组
        /// </summary>
        private void RemoveObjectsFromGroup( ArrayOfDesignObject oObjects )
        {
            // Removed names are stripped from every group. RefreshGroupList then deletes groups
            // that are left with one item or none.
            foreach( DesignGroupItem oGroupItem in DesignGroup )
            {
                foreach( DesignObject oObj in oObjects )
                {
                    if( oGroupItem.Items.Contains( oObj.Name ) )
                        oGroupItem.Items.Remove( oObj.Name );
                }
            }

            RefreshGroupList();

            // The loop walks backwards so that removals do not shift indices still to be visited.
            // Any selected group whose id no longer exists in DesignGroup is dropped.
            for( int nIndex = SelectedGroupObjects.Count - 1; nIndex >= 0; nIndex-- )
            {
                int nGroupId = SelectedGroupObjects[nIndex].GroupId;
                if( DesignGroup.FirstOrDefault( grp => grp.GroupID == nGroupId ) == null )
                    SelectedGroupObjects.Remove( nGroupId );
            }
        }
    }
}

    #endregion
