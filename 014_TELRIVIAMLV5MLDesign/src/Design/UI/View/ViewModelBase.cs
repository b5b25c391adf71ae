/*
 * Holds the selection state and command helpers of a design sheet view model built on
 * DesignViewModelBase. Selection lives in two places: SelectedObjects holds individual objects,
 * and SelectedGroupObjects is keyed by group id, with each entry listing sub-objects picked inside
 * that group. SelectedObjectsWithGroup expands selected groups into their member objects and
 * appends the other selected objects. The Set, Flip and Add selection methods keep both stores in
 * step, and the CanEdit and CanArrange checks read the same state. Z-order commands register an
 * undo snapshot, reorder inside StartObjectsEditing and CompleteObjectsEditing, and report
 * failures by message box. Clipboard files and bitmaps become Graphic objects through
 * CreateNewGraphicPaste, and MoveToCenter places shapes on the sheet.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.MLDesign;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using System.Windows.Threading;
using TELRIVIA.MLV5.Controls;
using Library = TELRIVIA.MLV5.Common.Design.Library;
using EnumRotation = TELRIVIA.MLV5.Common.Design.EnumRotation;
using EnumOperationMode = TELRIVIA.MLV5.Common.Design.EnumOperationMode;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    #region [ public Attribute ]

    public partial class ViewModelBase : DesignViewModelBase
    {
        /// <summary>
        /// The parameterless constructor builds a front sheet with shape data. Both constructors
        /// pass Manager.Printer to the base and subscribe to clipboard changes.
        /// </summary>
        public ViewModelBase()
            : base( Manager.Printer, false, false, true )
        {
            ViewBaseInitialize();
        }

        /// <summary>
        /// bHasShapeData defaults to true, matching the parameterless constructor.
        /// </summary>
        public ViewModelBase( bool bIsBackSheet, bool bHasShapeData = true )
            : base( Manager.Printer, false, bIsBackSheet, bHasShapeData )
        {
            ViewBaseInitialize();
        }

        public bool HasSettings
        {
            get
            {
                if ( this.Settings == null )
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Falls back to dots when no settings are loaded.
        /// </summary>
        public EnumCoordinateUnit CoordinateUnit
        {
            get
            {
                if ( Settings == null )
                    return EnumCoordinateUnit.Dot;
                return Settings.CoordinateUnit;
            }
        }

        /// <summary>
        /// Any exception while reading the objects is treated as having no objects.
        /// </summary>
        public bool HasObject
        {
            get
            {
                try
                {
                    ArrayOfDesignObject oObjects = DesignObjects;
                    if ( oObjects == null )
                        return false;
                    return oObjects.HasObject;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Keyed by group id, each entry holds the sub-objects chosen inside that group. A root
        /// added fresh by AddSelectGroupObject starts with an empty list.
        /// </summary>
        private ArrayOfSelectGroup m_oSelectedGroupObjects = new ArrayOfSelectGroup();
        /// <summary>
        /// 选择了组图标时候，里面子对象的集合
        /// 类型：ArrayOfSelectGroup
        /// </summary>
        public virtual ArrayOfSelectGroup SelectedGroupObjects
        {
            get
            {
                // When no settings are loaded, the stored group selection is cleared on read, so
                // stale groups are never returned.
                if( Settings == null )
                {
                    //打开新的设计文件的时候，清空选择的数据
                    if( m_oSelectedGroupObjects.Count > 0 )
                    {
                        m_oSelectedGroupObjects.Clear();
                    }
                }
                return m_oSelectedGroupObjects;
            }
            set
            {
                m_oSelectedGroupObjects = value;
            }
        }
        /// <summary>
        /// 是否包括有效的组
        /// </summary>
        public bool HasSelectGroupObject
        {
            get
            {
                try
                {
                    // Any exception is treated as no selected group.
                    ArrayOfSelectGroup groups = SelectedGroupObjects;
                    if( groups == null )
                        return false;
                    return groups.HasGroup;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 选择的组没有子对象
        /// </summary>
        public bool HasSelectedGroupWithoutSubObject
        {
            get
            {
                try
                {
                    // True only when at least one group is selected and none of the selected
                    // groups has any sub-object chosen, which means only whole groups are
                    // selected.
                    if( m_oSelectedGroupObjects.Count > 0 )
                    {
                        //fix for mantis 7203
                        if( m_oSelectedGroupObjects.Values.Count( obj => obj.Count > 0 ) == 0 )
                            return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 选择了小组的图形的时候脂肪
        /// 如果没有组，返回SelectedObjects
        /// </summary>
        public ArrayOfDesignObject SelectedObjectsWithGroup
        {
            get
            {
                // Group members come first, in the order GetGroupAllItems gives them. Selected
                // objects not already present follow in selection order. Names with no matching
                // design object are skipped.
                ArrayOfDesignObject oDesignObjs = new ArrayOfDesignObject();
                foreach( int nGrpId in SelectedGroupObjects.Keys )
                {
                    foreach( string sName in DesignGroup.GetGroupAllItems( nGrpId ) )
                    {
                        DesignObject oDesignObj = DesignObjects.FirstOrDefault( obj => obj.Name == sName );
                        if( oDesignObj != null )
                        {
                            oDesignObjs.Add( oDesignObj );
                        }
                    }
                }
                //不在组中的对象
                foreach( DesignObject oSelectObj in SelectedObjects )
                {
                    //fix for 7184 keeping the order of SelectedObjects
                    if( !oDesignObjs.Contains( oSelectObj ) )
                        oDesignObjs.Add( oSelectObj );
                }
                return oDesignObjs;
            }
        }

        /// <summary>
        /// When true, arrange commands, GetArrangeObjects, group-only undo marking and the stepping
        /// methods act on SelectedObjects as sub-objects inside a group instead of expanding whole
        /// groups.
        /// </summary>
        private bool m_bHasSelectGroupSubObject = false;
        public bool HasSelectGroupSubObject
        {
            get
            {
                return m_bHasSelectGroupSubObject;
            }
            set
            {
                m_bHasSelectGroupSubObject = value;
            }
        }
        #endregion

        /// <summary>
        /// 根据剪贴板的图像生成新的图形对象
        /// </summary>
        public Common.Design.Data.Graphic CreateNewGraphicPaste( IntRect oDotRect, EnumRotation eRotation, string sFileName, EnumConvertMethod eConvertMethod, string sName = "", List<string> oExcludeNameList = null, BitmapSource oBitmapSource = null, int nSimpleGraphicAdjust = 128 )
        {
            // IsCreating is set on the new graphic; EditPaste clears it after placing a clipboard
            // image.
            Common.Design.Data.Graphic oGraphic = new Common.Design.Data.Graphic();
            oGraphic.SimpleGraphicAdjust = nSimpleGraphicAdjust;
            oGraphic.IsCreating = true;
            // An empty name means the graphic's default NameString is used as the base.
            if( sName == "" )
                sName = oGraphic.NameString;

            // The name is made unique while also skipping names in oExcludeNameList, so graphics
            // created in one batch get distinct names.
            string sNewName = Manager.Design.GetCreatedNewName( sName, oExcludeNameList, true, "{0}-{1}" );
            // When SetPasteParameter fails, a read-image warning is shown and null is returned,
            // which callers treat as a failed creation.
            if( !oGraphic.SetPasteParameter( sNewName, Manager.File.GetRelativeFilePath( sFileName ), sFileName, eConvertMethod, oDotRect, eRotation, Manager.Design.PrinterInfo, oBitmapSource ) )
            {
                MessageBoxBase.ShowWarnningLevelMessage( Manager.Design.GetString( "Message.E_ReadImage" ), MessageBoxButton.OK, null, "#AppName#" );
                oGraphic = null;
            }
            return oGraphic;
        }

        public bool IsObjectSelection( DesignObject oObject )
        {
            return SelectedObjects.Contains( oObject );
        }

        /// <summary>
        /// Clears both the plain and the group selection.
        /// </summary>
        public void ClearObjectSelection()
        {
            SelectedObjects.Clear();
            SelectedGroupObjects.Clear();
        }

        public void SetObjectSelection( DesignObject oObject, bool bIsIgnoreGroup = false )
        {
            bool bIsGroup = false;
            DesignGroupItem oGroupItem;
            // Unless groups are ignored, an object inside a group selects its root group and every
            // other selected group is dropped, leaving only that root.
            if( !bIsIgnoreGroup && DesignGroup.ContainsGroup( oObject.Name, out oGroupItem ) )
            {
                bIsGroup = true;
                AddSelectGroupObject( oObject, true, false );
                foreach( int nGroupId in SelectedGroupObjects.Keys.ToList() )
                {
                    if( nGroupId != DesignGroup.GetRootGroupId( oGroupItem.GroupID ) )
                        SelectedGroupObjects.Remove( nGroupId );
                }
            }
            else
            {
                SelectedGroupObjects.Clear();
            }

            // Nothing further changes when the object is already the only selected one.
            if( SelectedObjects.Count == 1 && SelectedObjects.Contains( oObject ) )
                return;

            try
            {
                // Change notifications are held back while the list is rebuilt, and finally
                // re-enables them even if adding throws.
                SelectedObjects.DisableCollectionChangedEvent();
                SelectedObjects.Clear();
                if( oObject != null )
                {
                    // For a group, SelectedObjects is filled from the sub-object lists of the
                    // selected groups rather than from the object itself.
                    if( bIsGroup )
                    {
                        foreach( ArrayOfDesignObject oGroupObjects in SelectedGroupObjects.Values )
                        {
                            foreach( DesignObject oGroupObj in oGroupObjects )
                                SelectedObjects.Add( oGroupObj );
                        }
                    }
                    else
                    {
                        SelectedObjects.Add( oObject );
                    }
                }
            }
            finally
            {
                SelectedObjects.EnableCollectionChangedEvent( true );
            }
        }

        public void SetObjectSelection( ArrayOfDesignObject oObjects )
        {
            if( oObjects == null )
                return;

            // Rebuilding is skipped when the same objects are already selected. The count is
            // compared against the group-expanded selection, then each object is checked in
            // SelectedObjects.
            if( SelectedObjectsWithGroup.Count == oObjects.Count )
            {
                bool bIsSame = true;
                foreach( DesignObject oObj in oObjects )
                {
                    if( !SelectedObjects.Contains( oObj ) )
                    {
                        bIsSame = false;
                        break;
                    }
                }
                if( bIsSame )
                    return;
            }

            try
            {
                SelectedObjects.DisableCollectionChangedEvent();
                SelectedObjects.Clear();
                SelectedGroupObjects.Clear();
                // An object belonging to a group adds its own group's id, not the root id, to
                // SelectedGroupObjects. Ungrouped objects go to SelectedObjects.
                foreach( DesignObject oSelectObj in oObjects )
                {
                    DesignGroupItem oGroupItem;
                    if( DesignGroup.ContainsGroup( oSelectObj.Name, out oGroupItem ) )
                        SelectedGroupObjects.Add( oGroupItem.GroupID );
                    else
                        SelectedObjects.Add( oSelectObj );
                }
            }
            finally
            {
                SelectedObjects.EnableCollectionChangedEvent( true );
            }
        }

        /// <summary>
        /// Toggles one object; RemoveSelectObject and AddSelectObject handle any group sub-object
        /// bookkeeping.
        /// </summary>
        public void FlipObjectSelection( DesignObject oObject )
        {
            if( SelectedObjects.Contains( oObject ) )
            {
                RemoveSelectObject( oObject );
                return;
            }
            AddSelectObject( oObject );
        }

        public void FlipObjectSelection( ArrayOfDesignObject oObjects )
        {
            if( oObjects == null )
                return;

            // Records the groups already toggled in this call, so several members of one group
            // flip it only once.
            List<int> oFlippedGroupIds = new List<int>();
            foreach( DesignObject oObj in oObjects )
            {
                int nGroupId = 0;
                DesignGroupItem oGroupItem;
                if( DesignGroup.ContainsGroup( oObj.Name, out oGroupItem ) )
                {
                    if( !oFlippedGroupIds.Contains( oGroupItem.GroupID ) )
                    {
                        // A group that is already selected is deselected. Otherwise its root is
                        // selected, and any of its members that were selected individually are
                        // removed from SelectedObjects.
                        if( SelectedGroupObjects.ContainsKey( oGroupItem.GroupID ) )
                        {
                            RemoveSelectGroup( oGroupItem.GroupID );
                            nGroupId = oGroupItem.GroupID;
                        }
                        else
                        {
                            nGroupId = AddSelectGroupObject( oObj, false, true );
                            foreach( string sGroupObjName in DesignGroup.GetGroupAllItems( nGroupId ) )
                            {
                                DesignObject oSelectObj = SelectedObjects.Where( obj => obj.Name == sGroupObjName ).FirstOrDefault();
                                if( oSelectObj != null )
                                    SelectedObjects.Remove( oSelectObj );
                            }
                        }
                        oFlippedGroupIds.Add( nGroupId );
                    }
                }
                else if( SelectedObjects.Contains( oObj ) )
                {
                    RemoveSelectObject( oObj );
                }
                else
                {
                    // Ungrouped objects are toggled directly in SelectedObjects.
                    SelectedObjects.Add( oObj );
                }
            }
        }

        /// <summary>
        /// With nothing selected, BottomObject is selected. Otherwise the current object is the
        /// selected one with the highest index in DesignObjects, or SelectedObjects.TopObject when
        /// a sub-object is singled out. The object after it in DesignObjects order is then
        /// selected, wrapping to BottomObject after the last. Groups are ignored, so one object
        /// ends up selected. Example: with objects [A, B, C] and B, C selected, the current object
        /// is C, nothing follows it, so BottomObject is chosen.
        /// </summary>
        public bool SelectAscendingObject()
        {
            if( !DesignObjects.HasObject )
            {
                ClearObjectSelection();
                return false;
            }
            if( !HasSelectedObject && !HasSelectGroupObject )
            {
                SetObjectSelection( DesignObjects.BottomObject, true );
                return true;
            }

            DesignObject oCurrentObj = null;
            if( HasSelectGroupSubObject )
            {
                oCurrentObj = SelectedObjects.TopObject;
            }
            else
            {
                for( int nIndex = DesignObjects.Count - 1; nIndex >= 0; nIndex-- )
                {
                    if( SelectedObjectsWithGroup.Contains( DesignObjects[nIndex] ) )
                    {
                        oCurrentObj = DesignObjects[nIndex];
                        break;
                    }
                }
                if( oCurrentObj == null )
                    return false;
            }

            DesignObject oNextObj = null;
            bool bFound = false;
            foreach( DesignObject oObj in DesignObjects )
            {
                if( bFound )
                {
                    oNextObj = oObj;
                    break;
                }
                if( object.ReferenceEquals( oObj, oCurrentObj ) )
                    bFound = true;
            }
            if( oNextObj == null )
                oNextObj = DesignObjects.BottomObject;

            SetObjectSelection( oNextObj, true );
            return true;
        }

        /// <summary>
        /// Mirror of SelectAscendingObject. With nothing selected, TopObject is chosen. Otherwise
        /// the current object is the selected one with the lowest index, or
        /// SelectedObjects.BottomObject for a sub-object. The object before it is selected, falling
        /// back to TopObject when it is first or not found.
        /// </summary>
        public bool SelectDescendingObject()
        {
            if( !DesignObjects.HasObject )
            {
                ClearObjectSelection();
                return false;
            }
            if( !HasSelectedObject && !HasSelectGroupObject )
            {
                SetObjectSelection( DesignObjects.TopObject, true );
                return true;
            }

            DesignObject oCurrentObj = null;
            if( HasSelectGroupSubObject )
            {
                oCurrentObj = SelectedObjects.BottomObject;
            }
            else
            {
                for( int nIndex = 0; nIndex < DesignObjects.Count; nIndex++ )
                {
                    if( SelectedObjectsWithGroup.Contains( DesignObjects[nIndex] ) )
                    {
                        oCurrentObj = DesignObjects[nIndex];
                        break;
                    }
                }
                if( oCurrentObj == null )
                    return false;
            }

            DesignObject oPrevObj = null;
            bool bFound = false;
            foreach( DesignObject oObj in DesignObjects )
            {
                if( object.ReferenceEquals( oObj, oCurrentObj ) )
                {
                    bFound = true;
                    break;
                }
                oPrevObj = oObj;
            }
            if( !bFound || oPrevObj == null )
                oPrevObj = DesignObjects.TopObject;

            SetObjectSelection( oPrevObj, true );
            return true;
        }

        /// <summary>
        /// Cut, copy and delete are allowed for a selected object, or for selected groups with no
        /// sub-object chosen inside them.
        /// </summary>
        public bool CanEditCut()
        {
            return HasSelectedObject || HasSelectedGroupWithoutSubObject;
        }

        public bool CanEditCopy()
        {
            return HasSelectedObject || HasSelectedGroupWithoutSubObject;
        }

        public bool CanEditPaste()
        {
            // Only the design clipboard check from Manager.Design decides whether paste is
            // enabled.
            return Manager.Design.HasClipboard();
        }

        public bool CanEditDelete()
        {
            return HasSelectedObject || HasSelectedGroupWithoutSubObject;
        }

        public bool CanEditSelectAll()
        {
            return HasObject;
        }

        /// <summary>
        /// The four arrange checks share the same guards and ask DesignObjects whether the
        /// GetArrangeObjects set can move.
        /// </summary>
        public bool CanArrangeBringToTop()
        {
            if( DesignObjects == null )
                return false;
            if( !HasSelectedObject && !HasSelectGroupObject )
                return false;
            return DesignObjects.CanBringToTop( GetArrangeObjects() );
        }

        public bool CanArrangeBringToFront()
        {
            if( DesignObjects == null )
                return false;
            if( !HasSelectedObject && !HasSelectGroupObject )
                return false;
            return DesignObjects.CanBringToFront( GetArrangeObjects() );
        }

        public bool CanArrangeSendToBottom()
        {
            if( DesignObjects == null )
                return false;
            if( !HasSelectedObject && !HasSelectGroupObject )
                return false;
            return DesignObjects.CanSendToBottom( GetArrangeObjects() );
        }

        public bool CanArrangeSendToBack()
        {
            if( DesignObjects == null )
                return false;
            if( !HasSelectedObject && !HasSelectGroupObject )
                return false;
            return DesignObjects.CanSendToBack( GetArrangeObjects() );
        }

        /// <summary>
        /// 从剪贴板的文件或图像生成图形对象
        /// </summary>
        public bool GetImageFromClipboard( out ArrayOfDesignObject oObjects )
        {
            // bResult stays false until at least one graphic is created. For a file list, a
            // failure on any file ends the loop with false, while oObjects keeps the graphics
            // already built.
            bool bResult = false;
            oObjects = new ArrayOfDesignObject();
            try
            {
                DesignObject oNewObj;
                // The default rectangle is passed to CreateNewGraphicPaste for every created
                // graphic.
                IntRect oDotRect = default( IntRect );
                if( Clipboard.GetDataObject() == null )
                    return false;

                // A file drop list is checked before bitmap data.
                if( Clipboard.ContainsFileDropList() )
                {
                    StringCollection oFiles = Clipboard.GetFileDropList();
                    if( oFiles == null )
                        return false;

                    List<string> oExcludeNames = new List<string>();
                    foreach( string sFile in oFiles )
                    {
                        // For this device type, each file first goes through SetGraphicAdjust with
                        // the main window as owner, and any result other than OK stops the loop.
                        // The adjusted SimpleGraphicAdjust value is then used with the Simple
                        // conversion.
                        if( Settings.DeviceType == EnumDeviceType.TelriviaPrinter )
                        {
                            Common.Design.Data.Graphic oGraphic = new Common.Design.Data.Graphic();
                            oGraphic.FileName = sFile;
                            DesignObject oAdjustObj = oGraphic;
                            if( Manager.Design.SetGraphicAdjust( Application.Current.MainWindow, ref oAdjustObj, true ) != EnumResult.OK )
                            {
                                bResult = false;
                                break;
                            }
                            oNewObj = CreateNewGraphicPaste( oDotRect, GetCreationShapeRotation(), sFile, EnumConvertMethod.Simple, "", oExcludeNames, null, oGraphic.SimpleGraphicAdjust );
                        }
                        else
                        {
                            oNewObj = CreateNewGraphicPaste( oDotRect, GetCreationShapeRotation(), sFile, EnumConvertMethod.None, "", oExcludeNames, null, 128 );
                        }

                        if( oNewObj == null )
                        {
                            bResult = false;
                            break;
                        }
                        oObjects.Add( oNewObj );
                        // Adding the new name to the exclusion list gives later files in the list
                        // distinct names.
                        oExcludeNames.Add( oNewObj.Name );
                        bResult = true;
                    }
                }
                else if( Clipboard.ContainsImage() )
                {
                    BitmapSource oImage = Clipboard.GetImage();
                    if( oImage != null )
                    {
                        if( Settings.DeviceType == EnumDeviceType.TelriviaPrinter )
                        {
                            oNewObj = CreateNewGraphicPaste( oDotRect, GetCreationShapeRotation(), "", EnumConvertMethod.Simple, "", null, oImage, 128 );
                        }
                        else
                        {
                            // For other devices the bitmap is converted to Bgr32 before the
                            // graphic is created.
                            oImage = new FormatConvertedBitmap( oImage, PixelFormats.Bgr32, null, 0d );
                            oNewObj = CreateNewGraphicPaste( oDotRect, GetCreationShapeRotation(), "", EnumConvertMethod.None, "", null, oImage, 128 );
                        }
                        if( oNewObj != null )
                        {
                            oObjects.Add( oNewObj );
                            bResult = true;
                        }
                    }
                }
            }
            catch( Exception ex )
            {
                // Any exception is handed to HandleException and reported as no image.
                Manager.Design.HandleException( ex, false );
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// With file-drop data, only a single file whose type LibImage reports as supported is
        /// accepted. Without file-drop data, the result depends on whether the system clipboard
        /// holds an image.
        /// </summary>
        public bool HasImageDataPresent( IDataObject oData )
        {
            if( oData.GetDataPresent( DataFormats.FileDrop ) )
            {
                string[] sFiles = oData.GetData( DataFormats.FileDrop, false ) as string[];
                if( sFiles == null )
                    return false;
                // More than one file is rejected.
                if( sFiles.Count() > 1 )
                    return false;
                if( !LibImage.IsSupportSaveImageFile( sFiles[0] ) )
                    return false;
            }
            else if( !Clipboard.ContainsImage() )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears conflicting sub-object selections before selecting the object. When the object
        /// was already a selected sub-object, its group's sub-objects are cleared; otherwise the
        /// sub-objects of other groups are cleared.
        /// </summary>
        public void AddSelectObject( DesignObject oObject )
        {
            ArrayOfDesignObject oRemoveObjects;
            RemoveSelectGroupObject( oObject, out oRemoveObjects );
            foreach( DesignObject oRemoveObj in oRemoveObjects )
                SelectedObjects.Remove( oRemoveObj );

            AddSelectGroupObject( oObject, false, false );

            if( oObject != null )
            {
                // For a grouped object, every selected object that is neither this object nor a
                // group member is dropped, and the sub-objects of the selected groups are added
                // without duplicates.
                if( DesignGroup.ContainsGroup( oObject.Name ) )
                {
                    for( int nIndex = SelectedObjects.Count - 1; nIndex >= 0; nIndex-- )
                    {
                        if( !SelectedObjects[nIndex].Equals( oObject ) && !DesignGroup.ContainsGroup( SelectedObjects[nIndex].Name ) )
                            SelectedObjects.RemoveAt( nIndex );
                    }
                    foreach( ArrayOfDesignObject oGroupObjects in SelectedGroupObjects.Values )
                    {
                        foreach( DesignObject oGroupObj in oGroupObjects )
                        {
                            if( !SelectedObjects.Contains( oGroupObj ) )
                                SelectedObjects.Add( oGroupObj );
                        }
                    }
                }
                else
                {
                    SelectedObjects.Add( oObject );
                }
            }
        }

        /// <summary>
        /// 把对象所属的根组加入选择的组
        /// </summary>
        /// <returns>根组的ID，不属于组时为0</returns>
        public int AddSelectGroupObject( DesignObject oObject, bool bIsFlip = false, bool bFromFlipObjectSelection = false )
        {
            // Returns the root group id, or 0 when the object is in no group. If the root is
            // already selected, bIsFlip clears its sub-object list first, and the object is
            // appended unless the call comes from FlipObjectSelection. A root not yet selected is
            // added with an empty list, so the object is not recorded as a sub-object. Example:
            // object X in group 5 under root 2, with root 2 unselected, adds entry 2 with an empty
            // list and returns 2.
            int nResultId = 0;
            DesignGroupItem oGroupItem;
            if( DesignGroup.ContainsGroup( oObject.Name, out oGroupItem ) )
            {
                int nRootId = DesignGroup.GetRootGroupId( oGroupItem.GroupID );
                if( SelectedGroupObjects.ContainsKey( nRootId ) )
                {
                    SelectGroupItem oSelectItem = SelectedGroupObjects.Where( grp => grp.GroupId == nRootId ).FirstOrDefault();
                    if( oSelectItem != null )
                    {
                        if( bIsFlip )
                            oSelectItem.DesignObjects.Clear();
                        if( !bFromFlipObjectSelection )
                            oSelectItem.DesignObjects.Add( oObject );
                    }
                }
                else
                {
                    SelectedGroupObjects.Add( nRootId, new ArrayOfDesignObject() );
                }
                nResultId = nRootId;
            }
            return nResultId;
        }

        /// <summary>
        /// 整理组：移除不存在的对象、只剩一个对象的组以及无效的选择组
        /// </summary>
        public void RefreshGroupList()
        {
            if( DesignGroup.Count == 0 )
                return;

            // Names of group items that have no matching design object are removed from their
            // groups.
            List<string> oRemoveNames = new List<string>();
            foreach( DesignGroupItem oGroupItem in DesignGroup )
            {
                foreach( string sName in oGroupItem.Items )
                {
                    if( DesignObjects.Count( obj => obj.Name == sName ) == 0 )
                        oRemoveNames.Add( sName );
                }
                foreach( string sRemoveName in oRemoveNames )
                    oGroupItem.Items.Remove( sRemoveName );
            }

            // Groups whose full item list from GetGroupAllItems has one item or none are removed.
            // Afterwards, selected groups whose id is gone are dropped, walking backwards so
            // RemoveAt keeps the remaining indices valid.
            List<DesignGroupItem> oRemoveGroups = new List<DesignGroupItem>();
            foreach( DesignGroupItem oCheckGroup in DesignGroup )
            {
                if( DesignGroup.GetGroupAllItems( oCheckGroup.GroupID ).Count <= 1 && !oRemoveGroups.Contains( oCheckGroup ) )
                    oRemoveGroups.Add( oCheckGroup );
            }
            foreach( DesignGroupItem oRemoveGroup in oRemoveGroups )
                DesignGroup.Remove( oRemoveGroup );

            for( int nIndex = SelectedGroupObjects.Count - 1; nIndex >= 0; nIndex-- )
            {
                int nGroupId = SelectedGroupObjects[nIndex].GroupId;
                if( DesignGroup.Count( grp => grp.GroupID == nGroupId ) == 0 )
                    SelectedGroupObjects.RemoveAt( nIndex );
            }
        }

        /// <summary>
        /// Returns the union of the rotated pixel rectangles of the group's shapes, or Rect.Empty
        /// when none are found.
        /// </summary>
        public Rect GetGroupingRect( int nGroupId )
        {
            Rect oRect = Rect.Empty;
            foreach( AreaShapeBase oShape in GetGroupShapes( nGroupId ) )
                oRect.Union( oShape.PixelRectWithRotation );
            return oRect;
        }

        /// <summary>
        /// The whole object list is passed, so grouped objects select their groups and the rest are
        /// selected individually.
        /// </summary>
        protected virtual void EditSelectAll()
        {
            SetObjectSelection( DesignObjects );
        }

        /// <summary>
        /// The undo snapshot is registered before the order changes. When a sub-object inside a
        /// group is singled out, only the plain selection moves; otherwise whole groups move with
        /// their members. On failure, the name from the out parameter fills the error message. The
        /// three methods that follow use the same pattern.
        /// </summary>
        protected virtual void ArrangeBringToTop()
        {
            RegistArrangeUndoBuffer();
            Manager.Design.StartObjectsEditing( IsFrontSheet );
            string sErrorName = string.Empty;
            bool bResult;
            if( HasSelectGroupSubObject )
                bResult = DesignObjects.BringToTop( m_oSelectedObjects, out sErrorName );
            else
                bResult = DesignObjects.BringToTop( SelectedObjectsWithGroup, out sErrorName );
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );
            if( !bResult )
            {
                MessageBoxBase.ShowErrorLevelMessage( Manager.Design.GetString( "MessageBoxText.E_ArrangeBringToTop", new object[] { sErrorName } ), MessageBoxButton.OK, null, "#AppName#" );
            }
        }

        protected virtual void ArrangeBringToFront()
        {
            RegistArrangeUndoBuffer();
            Manager.Design.StartObjectsEditing( IsFrontSheet );
            string sErrorName = string.Empty;
            bool bResult;
            if( HasSelectGroupSubObject )
                bResult = DesignObjects.BringToFront( m_oSelectedObjects, out sErrorName );
            else
                bResult = DesignObjects.BringToFront( SelectedObjectsWithGroup, out sErrorName );
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );
            if( !bResult )
            {
                MessageBoxBase.ShowErrorLevelMessage( Manager.Design.GetString( "MessageBoxText.E_ArrangeBringToFront", new object[] { sErrorName } ), MessageBoxButton.OK, null, "#AppName#" );
            }
        }

        protected virtual void ArrangeSendToBottom()
        {
            RegistArrangeUndoBuffer();
            Manager.Design.StartObjectsEditing( IsFrontSheet );
            string sErrorName = string.Empty;
            bool bResult;
            if( HasSelectGroupSubObject )
                bResult = DesignObjects.SendToBottom( m_oSelectedObjects, out sErrorName );
            else
                bResult = DesignObjects.SendToBottom( SelectedObjectsWithGroup, out sErrorName );
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );
            if( !bResult )
            {
                MessageBoxBase.ShowErrorLevelMessage( Manager.Design.GetString( "MessageBoxText.E_ArrangeSendToBottom", new object[] { sErrorName } ), MessageBoxButton.OK, null, "#AppName#" );
            }
        }

        protected virtual void ArrangeSendToBack()
        {
            RegistArrangeUndoBuffer();
            Manager.Design.StartObjectsEditing( IsFrontSheet );
            string sErrorName = string.Empty;
            bool bResult;
            if( HasSelectGroupSubObject )
                bResult = DesignObjects.SendToBack( m_oSelectedObjects, out sErrorName );
            else
                bResult = DesignObjects.SendToBack( SelectedObjectsWithGroup, out sErrorName );
            Manager.Design.CompleteObjectsEditing( IsFrontSheet, true );
            if( !bResult )
            {
                MessageBoxBase.ShowErrorLevelMessage( Manager.Design.GetString( "MessageBoxText.E_ArrangeSendToBack", new object[] { sErrorName } ), MessageBoxButton.OK, null, "#AppName#" );
            }
        }

        protected virtual void SelectProperty()
        {
            Manager.Design.ShowDataPanel( m_oSelectedObjects, true, false, null, false );
        }

        /// <summary>
        /// Finds the shapes whose ObjectData name matches a member of the group; members without a
        /// shape are skipped.
        /// </summary>
        protected ArrayOfAreaShape GetGroupShapes( int nGroupId )
        {
            ArrayOfAreaShape oShapes = new ArrayOfAreaShape();
            foreach( string sName in DesignGroup.GetGroupAllItems( nGroupId ) )
            {
                AreaShapeBase oShape = AreaShapes.FirstOrDefault( grp => grp.ObjectData.Name == sName );
                if( oShape != null )
                    oShapes.Add( oShape );
            }
            return oShapes;
        }

        /// <summary>
        /// Returns the bounding rectangle in dots of all member shapes of the selected groups.
        /// Free-direction lines use GetFreeLineRect instead of DotRect.
        /// </summary>
        protected IntRect GetSelectGroupRect()
        {
            IntRect oRect = IntRect.Empty;
            foreach( SelectGroupItem oSelectItem in SelectedGroupObjects )
            {
                foreach( string sName in DesignGroup.GetGroupAllItems( oSelectItem.GroupId ) )
                {
                    AreaShapeBase oShape = AreaShapes.FirstOrDefault( obj => obj.ObjectData.Name == sName );
                    if( oShape != null )
                    {
                        IntRect oShapeRect = oShape.DotRect;
                        if( oShape.ShapeType == EnumShapeType.Line )
                        {
                            Line oLine = oShape.ObjectData as Line;
                            if( oLine != null && oLine.Direction == EnumDirection.Free )
                                oShapeRect = oLine.GetFreeLineRect();
                        }
                        oRect.Union( oShapeRect );
                    }
                }
            }
            return oRect;
        }

        private void ViewBaseInitialize()
        {
            Manager.Window.ClipboardChanged += ClipboardChanged;
        }

        /// <summary>
        /// Returns the inverse of the sheet rotation: 90 maps to 270 and 270 to 90, while 0 and 180
        /// stay the same. Any other value gives Rotation0.
        /// </summary>
        private EnumRotation GetCreationShapeRotation()
        {
            switch( Manager.Design.GetSheetRotation( IsBackSheet ) )
            {
                case EnumRotation.Rotation0:
                    return EnumRotation.Rotation0;
                case EnumRotation.Rotation90:
                    return EnumRotation.Rotation270;
                case EnumRotation.Rotation180:
                    return EnumRotation.Rotation180;
                case EnumRotation.Rotation270:
                    return EnumRotation.Rotation90;
                default:
                    return EnumRotation.Rotation0;
            }
        }

        /// <summary>
        /// Applies the same choice as the arrange commands: the plain selection for a singled-out
        /// sub-object, otherwise the group-expanded selection.
        /// </summary>
        private ArrayOfDesignObject GetArrangeObjects()
        {
            if( HasSelectGroupSubObject )
                return SelectedObjects;
            return SelectedObjectsWithGroup;
        }

        /// <summary>
        /// 登记排列操作的撤销缓冲
        /// </summary>
        private void RegistArrangeUndoBuffer()
        {
            // The snapshot holds every object with its index, not only the moved ones, plus each
            // selected group still present in DesignGroup.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo( IsFrontSheet, EnumOperationMode.EditZOrder );
            foreach( DesignObject oObj in DesignObjects )
                oUndoInfo.Add( DesignObjects.IndexOf( oObj ), oObj );

            foreach( SelectGroupItem oSelectItem in SelectedGroupObjects )
            {
                DesignGroupItem oGroupItem = DesignGroup.FirstOrDefault( grp => grp.GroupID == oSelectItem.GroupId );
                if( oGroupItem != null )
                    oUndoInfo.Add( oGroupItem );
            }

            // Marked as a group-only edit when groups are selected, no plain object is selected,
            // and no sub-object is singled out.
            if( SelectedGroupObjects.Count > 0 && SelectedObjects.Count == 0 && !HasSelectGroupSubObject )
                oUndoInfo.IsOnlyGroupEdit = true;

            oUndoInfo.Regist();
        }

        /// <summary>
        /// Collects into oRemoveObjects the sub-objects that must leave SelectedObjects. If the
        /// object is already a sub-object of a selected group, that group's whole sub-object list
        /// is taken and cleared. Otherwise the sub-objects of every selected group other than the
        /// object's root are taken and cleared, with root 0 standing for no group.
        /// </summary>
        private void RemoveSelectGroupObject( DesignObject oObject, out ArrayOfDesignObject oRemoveObjects )
        {
            oRemoveObjects = new ArrayOfDesignObject();
            if( oObject == null )
                return;

            if( SelectedGroupObjects.ContainGroupSubObject( oObject ) )
            {
                foreach( ArrayOfDesignObject oGroupObjects in SelectedGroupObjects.Values )
                {
                    if( oGroupObjects.Contains( oObject ) )
                    {
                        foreach( DesignObject oGroupObj in oGroupObjects )
                            oRemoveObjects.Add( oGroupObj );
                        oGroupObjects.Clear();
                    }
                }
            }
            else
            {
                DesignGroupItem oGroupItem;
                int nRootId = 0;
                if( DesignGroup.ContainsGroup( oObject.Name, out oGroupItem ) )
                    nRootId = DesignGroup.GetRootGroupId( oGroupItem.GroupID );

                foreach( SelectGroupItem oSelectItem in SelectedGroupObjects )
                {
                    if( oSelectItem.GroupId != nRootId && oSelectItem.DesignObjects.Count > 0 )
                    {
                        foreach( DesignObject oSubObj in oSelectItem.DesignObjects )
                            oRemoveObjects.Add( oSubObj );
                        oSelectItem.DesignObjects.Clear();
                    }
                }
            }
        }

        private void RemoveSelectGroup( int nGroupId )
        {
            if( SelectedGroupObjects.ContainsKey( nGroupId ) )
                SelectedGroupObjects.Remove( nGroupId );
        }

        /// <summary>
        /// Each shape is centred against the same rectangle, so a non-empty rectangle moves them as
        /// one block.
        /// </summary>
        protected void MoveToObjectCenter( ArrayOfAreaShape oShapes, EnumCenterMoveType eMoveType, IntRect oObjectRect )
        {
            foreach( AreaShapeBase oShape in oShapes )
                MoveToCenter( oShape, eMoveType, oObjectRect );
        }

        /// <summary>
        /// Member shapes of each group are looked up by name through Manager.Design.GetAreaShape
        /// and centred against the shared rectangle.
        /// </summary>
        protected void MoveToGroupCenter( EnumCenterMoveType eMoveType, List<int> oGroupList, IntRect oGroupRect )
        {
            foreach( int nGroupId in oGroupList )
            {
                ArrayOfAreaShape oGroupShapes = new ArrayOfAreaShape();
                foreach( string sName in DesignGroup.GetGroupAllItems( nGroupId ) )
                {
                    AreaShapeBase oShape = Manager.Design.GetAreaShape( sName );
                    if( oShape != null )
                        oGroupShapes.Add( oShape );
                }
                foreach( AreaShapeBase oGroupShape in oGroupShapes )
                    MoveToCenter( oGroupShape, eMoveType, oGroupRect );
            }
        }

        /// <summary>
        /// When no group sub-objects were cleared, the object itself is removed from
        /// SelectedObjects.
        /// </summary>
        private void RemoveSelectObject( DesignObject oObject )
        {
            ArrayOfDesignObject oRemoveObjects;
            RemoveSelectGroupObject( oObject, out oRemoveObjects );
            if( oRemoveObjects.Count > 0 )
            {
                foreach( DesignObject oRemoveObj in oRemoveObjects )
                    SelectedObjects.Remove( oRemoveObj );
            }
            else if( oObject != null )
            {
                SelectedObjects.Remove( oObject );
            }
        }

        /// <summary>
        /// Sets DotLeft and DotTop so the rectangle is centred on the sheet. With a non-empty
        /// oGroupRect the whole rectangle is centred, and the shape's offset from the rectangle's
        /// corner is then added to ObjectData. Example: sheet width 800, rectangle width 200 at X
        /// 100, shape at DotLeft 150; DotLeft becomes (800 - 200) / 2 = 300, then the offset 150 -
        /// 100 = 50 is added to ObjectData.X.
        /// </summary>
        private void MoveToCenter( AreaShapeBase oShape, EnumCenterMoveType eType, IntRect oGroupRect )
        {
            if( Settings == null )
                return;

            bool bHorizon = false;
            bool bVertical = false;
            switch( eType )
            {
                case EnumCenterMoveType.Horizon:
                    bHorizon = true;
                    break;
                case EnumCenterMoveType.Vertical:
                    bVertical = true;
                    break;
                case EnumCenterMoveType.Center:
                    bHorizon = true;
                    bVertical = true;
                    break;
            }
            // Paragraph objects are never moved horizontally.
            if( oShape.ObjectData.ObjectType == EnumObjectType.Paragraph )
                bHorizon = false;

            int nSheetWidth;
            int nSheetHeight;
            // In multiple layout the sheet size is already in dots; otherwise the size in
            // millimetres is converted with Dpm.
            if( Settings.MultipleSettings.IsMultiple )
            {
                nSheetWidth = Settings.MultipleSettings.SheetWidth;
                nSheetHeight = Settings.MultipleSettings.SheetHeight;
            }
            else
            {
                nSheetWidth = Library.MmToDot( Dpm, Settings.SheetSettings.SheetWidth );
                nSheetHeight = Library.MmToDot( Dpm, Settings.SheetSettings.SheetHeight );
            }

            IntPoint oOffset = default( IntPoint );
            IntRect oRect;
            if( !oGroupRect.Equals( IntRect.Empty ) )
            {
                oOffset.X = oShape.DotLeft - oGroupRect.X;
                oOffset.Y = oShape.DotTop - oGroupRect.Y;
                oRect = oGroupRect;
            }
            else
            {
                oRect = oShape.DotRect;
            }

            // Print margins are subtracted from the free space only for other devices outside
            // multiple layout.
            if( Settings.DeviceType == EnumDeviceType.TelriviaPrinter || Settings.MultipleSettings.IsMultiple )
            {
                if( bHorizon )
                    oShape.DotLeft = ( nSheetWidth - oRect.Width ) / 2;
                if( bVertical )
                    oShape.DotTop = ( nSheetHeight - oRect.Height ) / 2;
            }
            else
            {
                int nMarginTop = Library.MmToDot( Dpm, Settings.PrintDetailSettings.MarginTop );
                int nMarginBottom = Library.MmToDot( Dpm, Settings.PrintDetailSettings.MarginBottom );
                int nMarginLeft = Library.MmToDot( Dpm, Settings.PrintDetailSettings.MarginLeft );
                int nMarginRight = Library.MmToDot( Dpm, Settings.PrintDetailSettings.MarginRight );
                if( bHorizon )
                    oShape.DotLeft = ( nSheetWidth - nMarginLeft - nMarginRight - oRect.Width ) / 2;
                if( bVertical )
                    oShape.DotTop = ( nSheetHeight - nMarginTop - nMarginBottom - oRect.Height ) / 2;
            }

            if( bHorizon )
                oShape.ObjectData.X += oOffset.X;
            if( bVertical )
                oShape.ObjectData.Y += oOffset.Y;
        }

        private void ClipboardChanged( object sender, EventArgs e )
        {
            IDataObject oData = Clipboard.GetDataObject();
            if( oData != null )
                oData.GetDataPresent( typeof( DesignClipboard ) );
        }

        /// <summary>
        /// Selects which axes MoveToCenter centres on; Center means both.
        /// </summary>
        protected enum EnumCenterMoveType
        {
            Horizon,
            Vertical,
            Center
        }
    }
}
