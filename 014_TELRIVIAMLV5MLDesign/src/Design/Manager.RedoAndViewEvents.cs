/*
 * Replays a redo buffer item onto the front and back layout sheets, and keeps the design views'
 * selection in step with the table views. UndoRedo_Redo opens object editing on both sheets. It
 * then applies each stored DesignUndoRedoItem by operation type to the sheet's object list, group
 * list or layout Settings. On the last step of a multi-step redo it passes the collected selection
 * to UndoRedoActiveChange, which switches the work window and fills the chosen view's selection,
 * and then completes editing. The two SelectedChangeEnd handlers copy a table view's selection
 * into the matching design view, turning grouped objects into group selections. Command
 * availability is re-evaluated after every redo and every object collection change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Threading;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;

using DevExpress.Xpf.Core;
using System.Printing;
using TELRIVIA.MLV5.MLDesign.Design.UI.View;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design
{
    /// <summary>
    /// Design画面に表示するオブジェクトを操作するクラス
    /// </summary>
    public partial class Manager : Common.Design.ManagerBase
    {
        /// <summary>
        /// Applies one redo step. nRedoLoop and nRedoCount place this call within a run of redo
        /// steps. Editing opened here is completed, and the selection and active window updated,
        /// only when the two are equal. Earlier steps leave editing open, so the next call finds
        /// EditingObjects already set and does not start editing again.
        /// </summary>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            try
            {
                ArrayOfDesignGroup oTargetDesignGroups;
                bool bIsLastFrontSheet = false;
                bool bIsLastDesignActive = false;
                EnumOperationMode oIsLastOperation = EnumOperationMode.None;
                ArrayOfDesignObject oReDesignObjects = null;
                // Selected objects are cleared at the start of each item, so only the last item's
                // objects end up selected. Selected groups are never cleared and build up across
                // all items.
                ArrayOfDesignObject oSelectObjects = new ArrayOfDesignObject();
                ArrayOfSelectGroup oSelectGroups = new ArrayOfSelectGroup();

                if (MLDesign.Manager.Window.ActiveWorkWindow == Windows.EnumWorkWindow.None
                || MLDesign.Manager.Window.ActiveWorkWindow == Windows.EnumWorkWindow.Table)
                {
                    bIsLastFrontSheet = true;
                }
                if (MLDesign.Manager.Window.ActiveWorkWindow == Windows.EnumWorkWindow.None
                || MLDesign.Manager.Window.ActiveWorkWindow == Windows.EnumWorkWindow.DesignBack)
                {
                    bIsLastDesignActive = true;
                }

                // Only entries filed under this manager's TypeName are replayed. An empty list
                // returns at once, and the finally block still re-evaluates command state.
                List<object> oDesignUndoRedoItems = oBufferItem.GetFunctionItems(TypeName);
                if (oDesignUndoRedoItems.Count == 0)
                {
                    return;
                }

                // Editing is opened on each sheet that isn't already editing, so the changes below
                // are batched until CompleteObjectsEditing runs at the end.
                if (!m_oDesignFrontView.ViewModel.EditingObjects)
                {
                    StartObjectsEditing(true);
                }

                if (!m_oDesignBackView.ViewModel.EditingObjects)
                {
                    StartObjectsEditing(false);
                }

                foreach (DesignUndoRedoItem oItem in oDesignUndoRedoItems)
                {
                    ArrayOfDesignGroup oLocalDesignGroups = null;

                    // Each item overwrites these, so after the loop they describe the last item,
                    // which decides the sheet and view that UndoRedoActiveChange activates.
                    bIsLastFrontSheet = oItem.IsFrontSheet;
                    bIsLastDesignActive = oItem.IsDesignActive;
                    oIsLastOperation = oItem.Type;

                    oSelectObjects.Clear();

                    // The item's IsFrontSheet picks which sheet's object list and group list every
                    // following edit for this item applies to.
                    if (oItem.IsFrontSheet)
                    {
                        oReDesignObjects = DesignFrontView.ViewModel.DesignObjects;
                        oTargetDesignGroups = DesignFrontView.ViewModel.DesignGroup;
                    }
                    else
                    {
                        oReDesignObjects = DesignBackView.ViewModel.DesignObjects;
                        oTargetDesignGroups = DesignBackView.ViewModel.DesignGroup;
                    }

                    // Redo of a delete or cut removes the objects again and trims the groups they
                    // belonged to.
                    if (oItem.Type == EnumOperationMode.Delete || oItem.Type == EnumOperationMode.Cut)
                    {
                        #region 戻す

                        int nOIdx = -1;
                        // Keys are walked from last to first so each RemoveAt leaves the lower
                        // stored indices pointing at the same objects. With keys 2 and 5, removing
                        // 5 first keeps index 2 intact; removing 2 first would shift the object at
                        // 5 down to 4. Negative keys and objects flagged
                        // UndoRedoRelativeRelationObject stay in place.
                        for (int kv = oItem.ObjectList.Count - 1; 0 <= kv; kv--)
                        {
                            nOIdx = oItem.ObjectList.Keys[kv];
                            if (nOIdx >= 0 && oItem.ObjectList.Values[kv].UndoRedoRelativeRelationObject == false)
                            {
                                oReDesignObjects.RemoveAt(nOIdx);
                            }
                        }

                        foreach (DesignGroupItem oDesignGroupItem in oItem.GroupList)
                        {
                            // Each affected group is rebuilt: the current group is taken out,
                            // cloned, stripped of member names no longer on the sheet, put back,
                            // and marked for selection.
                            DesignGroupItem oFindGroupitem = oTargetDesignGroups.FirstOrDefault(grp => (grp.GroupID == oDesignGroupItem.GroupID));
                            if (oFindGroupitem != null)
                            {
                                oTargetDesignGroups.Remove(oFindGroupitem);

                                DesignGroupItem oNewGroupItem = oFindGroupitem.Clone() as DesignGroupItem;

                                int nCheckCount = 0;
                                foreach (string strlGroupItem in oFindGroupitem.Items)
                                {
                                    if(oReDesignObjects.ContainsName(strlGroupItem) == true)
                                    {
                                        nCheckCount ++;
                                    }
                                    else
                                    {
                                        oNewGroupItem.Items.Remove(strlGroupItem);
                                    }
                                }

                                oTargetDesignGroups.Add(oNewGroupItem);
                                oSelectGroups.Add(oDesignGroupItem.GroupID);

                                // A group left with at most one member is dropped again and taken
                                // back out of the selection.
                                if (oTargetDesignGroups.GetGroupAllItems(oDesignGroupItem.GroupID).Count <= 1)
                                {
                                    oTargetDesignGroups.Remove(oNewGroupItem);
                                    oSelectGroups.Remove(oDesignGroupItem.GroupID);
                                }
                            }
                        }

                        #endregion
                    }
                    else if (oItem.Type == EnumOperationMode.ObjectInsert || oItem.Type == EnumOperationMode.Paste
                          || oItem.Type == EnumOperationMode.PastePlace || oItem.Type == EnumOperationMode.DragAndDropNewObject
                          || oItem.Type == EnumOperationMode.GraphicDragAndDropNewObject || oItem.Type == EnumOperationMode.ImageDragAndDropNewObject
                          || oItem.Type == EnumOperationMode.EditMoveAndCopyToDesignArea || oItem.Type == EnumOperationMode.EditMoveAndCopyToOutArea
                          || oItem.Type == EnumOperationMode.EditMoveAndCopy)
                    {
                        // Redo of operations that added objects restores their groups first. A
                        // group missing from the sheet is added and selected. An existing group
                        // with the same GroupID is replaced by the stored version without being
                        // selected.
                        foreach (DesignGroupItem oGroupItem in oItem.GroupList)
                        {
                            DesignGroupItem oFindGroupitem = oTargetDesignGroups.FirstOrDefault(grp => (grp.GroupID == oGroupItem.GroupID));
                            if (oFindGroupitem == null)
                            {
                                oTargetDesignGroups.Add(oGroupItem);
                                oSelectGroups.Add(oGroupItem.GroupID);
                            }
                            else
                            {
                                oTargetDesignGroups.Remove(oFindGroupitem);
                                oTargetDesignGroups.Add(oGroupItem);

                            }
                        }

                        // Objects are inserted at their stored indices in the order the keys are
                        // held. With ascending keys this rebuilds the original positions: keys 1
                        // and 3 on [A,B,C] give [A,X,B,C] and then [A,X,B,Y,C]. Objects that
                        // belong to a group are not selected one by one, because their group
                        // carries the selection.
                        foreach (int nOIdx in oItem.ObjectList.Keys)
                        {
                            if(nOIdx >= 0)
                            {
                                oReDesignObjects.Insert(nOIdx, oItem.ObjectList[nOIdx]);
                                if (oTargetDesignGroups.ContainsGroup(oItem.ObjectList[nOIdx].Name) == false)
                                {
                                    oSelectObjects.Add(oItem.ObjectList[nOIdx]);
                                }
                            }
                        }
                    }
                    else if (oItem.Type == EnumOperationMode.Group)
                    {
                        // Redo of grouping adds or replaces the stored groups in the same way as
                        // above; the objects themselves are not touched.
                        foreach (DesignGroupItem oGroupItem in oItem.GroupList)
                        {
                            DesignGroupItem oFindGroupitem = oTargetDesignGroups.FirstOrDefault(grp => (grp.GroupID == oGroupItem.GroupID));
                            if (oFindGroupitem == null)
                            {
                                oTargetDesignGroups.Add(oGroupItem);
                                oSelectGroups.Add(oGroupItem.GroupID);
                            }
                            else
                            {
                                oTargetDesignGroups.Remove(oFindGroupitem);
                                oTargetDesignGroups.Add(oGroupItem);
                            }
                        }
                    }
                    else if (oItem.Type == EnumOperationMode.UnGroup)
                    {
                        // Redo of ungrouping removes each stored group by GroupID. IDs already
                        // absent from the sheet are skipped, and the member objects stay on the
                        // sheet.
                        for (int nGIdx = oItem.GroupList.Count - 1; 0 <= nGIdx; nGIdx--)
                        {
                            DesignGroupItem oFindGroupitem = oTargetDesignGroups.FirstOrDefault(grp => (grp.GroupID == oItem.GroupList[nGIdx].GroupID));
                            if (oFindGroupitem != null)
                            {
                                oTargetDesignGroups.Remove(oFindGroupitem);
                            }
                        }
                    }
                    else if (oItem.Type == EnumOperationMode.LayoutSettings)
                    {
                        // Redo of layout settings writes the stored property values back onto
                        // Settings through reflection. Nothing is done when Settings is null.
                        if (Settings != null)
                        {
                            try
                            {
                                // Every design object on both sides enters initialization before
                                // any value changes. The finally block ends initialization on the
                                // objects then in the collections, even if applying a property
                                // throws.
                                foreach (DesignObject oObj in Settings.FrontSettings.DesignObjects)
                                {
                                    oObj.BeginInit();
                                }

                                foreach (DesignObject oObj in Settings.BackSettings.DesignObjects)
                                {
                                    oObj.BeginInit();
                                }

                                foreach (UndoPropertyInfo oItemProperty in oItem.Properies)
                                {
                                    // A property name not found on the recorded DataType gives
                                    // null and that entry is skipped.
                                    PropertyInfo oProperty = oItemProperty.DataType.GetProperty(oItemProperty.PropertyName);

                                    if (oProperty != null)
                                    {
                                        switch (oItemProperty.PropertyName)
                                        {
                                            // FrontSettings and BackSettings are refilled in place
                                            // from the stored settings rather than replaced, so
                                            // the existing collection instances keep their
                                            // identity. The continue skips the generic SetValue
                                            // below for these two names.
                                            case "FrontSettings":
                                                DesignObjectSettings oFrontObjectSettings = oItemProperty.PropertyObject as DesignObjectSettings;
                                                Settings.FrontSettings.DesignObjects.Clear();

                                                foreach (DesignObject oTmpObject in oFrontObjectSettings.DesignObjects)
                                                {
                                                    Settings.FrontSettings.DesignObjects.Add(oTmpObject);
                                                }

                                                Settings.FrontSettings.DesignGroups.Clear();

                                                foreach (DesignGroupItem oGroupItem in oFrontObjectSettings.DesignGroups)
                                                {
                                                    Settings.FrontSettings.DesignGroups.Add(oGroupItem);
                                                }

                                                continue;

                                            case "BackSettings":
                                                DesignObjectSettings oBackObjectSettings = oItemProperty.PropertyObject as DesignObjectSettings;
                                                Settings.BackSettings.DesignObjects.Clear();

                                                foreach (DesignObject oTmpObject in oBackObjectSettings.DesignObjects)
                                                {
                                                    Settings.BackSettings.DesignObjects.Add(oTmpObject);
                                                }

                                                Settings.BackSettings.DesignGroups.Clear();

                                                foreach (DesignGroupItem oGroupItem in oBackObjectSettings.DesignGroups)
                                                {
                                                    Settings.BackSettings.DesignGroups.Add(oGroupItem);
                                                }

                                                continue;
                                        }

                                        // Any other property is assigned directly on Settings with
                                        // the stored value.
                                        oProperty.SetValue(Settings, oItemProperty.PropertyObject, null);
                                    }
                                }
                            }
                            finally
                            {
                                foreach (DesignObject oObj in Settings.FrontSettings.DesignObjects)
                                {
                                    oObj.EndInit();
                                }

                                foreach (DesignObject oObj in Settings.BackSettings.DesignObjects)
                                {
                                    oObj.EndInit();
                                }

                                // Settings変更通知
                                m_oDesignFrontView.ViewModel.NotifySettingsChanged();
                                m_oDesignFrontView.ViewModel.NotifyPrinterChanged();

                                // The back view is notified only when Settings.PrinterBothSide is
                                // set; the front view is always notified.
                                if (Settings.PrinterBothSide)
                                {
                                    m_oDesignBackView.ViewModel.NotifySettingsChanged();
                                    m_oDesignBackView.ViewModel.NotifyPrinterChanged();
                                }
                            }
                        }
                    }
                    else if (oItem.ObjectList.Count > 0)
                    {
                        // Any other item type with stored objects replaces the objects at their
                        // indices. Before that, the sheet's groups are brought in line with the
                        // groups stored on the item. oLocalDesignGroups refers to the same list as
                        // oTargetDesignGroups.
                        oLocalDesignGroups = oTargetDesignGroups;

                        if (oTargetDesignGroups.Count > 0)
                        {
                            // When the sheet has more groups than the item, groups whose GroupID
                            // is not in the item are removed. The scan runs from the end so
                            // RemoveAt does not shift indices still to be checked. Groups that
                            // remain are kept as they are and none are selected.
                            if (oTargetDesignGroups.Count > oItem.GroupList.Count)
                            {
                                int nIndex = oTargetDesignGroups.Count - 1;
                                while (nIndex >= 0)
                                {
                                    if (oItem.GroupList.Count(grp => (grp.GroupID == oTargetDesignGroups[nIndex].GroupID)) == 0)
                                    {
                                        oTargetDesignGroups.RemoveAt(nIndex);
                                    }
                                    nIndex--;
                                }
                            }
                            else
                            {
                                // Otherwise the group list is rebuilt from the item's groups. Each
                                // group that contains a stored object, matched by name, is
                                // selected once.
                                oTargetDesignGroups.Clear();
                                foreach (DesignGroupItem tmpgroup in oItem.GroupList)
                                {
                                    oTargetDesignGroups.Add(tmpgroup);
                                }
                                foreach (int nIdx in oItem.ObjectList.Keys)
                                {
                                    // Stored indices that are negative or past the end of the
                                    // current object list are ignored here.
                                    if (nIdx >= 0 && oReDesignObjects.Count > nIdx && oTargetDesignGroups != null && oTargetDesignGroups.Count > 0)
                                    {
                                        foreach (var Group in oTargetDesignGroups)
                                        {
                                            if ((Group.Items).Contains(oItem.ObjectList[nIdx].Name))
                                            {
                                                if (oSelectGroups.ContainsKey(Group.GroupID) == false)
                                                {
                                                    oSelectGroups.Add(Group.GroupID);
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }

                        // Each stored object replaces the one at its index. Indices that are
                        // negative or past the end of the list are skipped.
                        foreach (int nIdx in oItem.ObjectList.Keys)
                        {
                            if (nIdx >= 0 && oReDesignObjects.Count > nIdx)
                            {
                                if (oItem.IsFrontSheet)
                                {
                                    // ReplacingUndoRedo is set on the matching view only around
                                    // the assignment and cleared right after it, which marks this
                                    // replacement as coming from redo.
                                    DesignFrontView.ViewModel.ReplacingUndoRedo = true;
                                }
                                else
                                {
                                    DesignBackView.ViewModel.ReplacingUndoRedo = true;
                                }

                                oReDesignObjects[nIdx] = oItem.ObjectList[nIdx];

                                if (oItem.IsFrontSheet)
                                {
                                    DesignFrontView.ViewModel.ReplacingUndoRedo = false;
                                }
                                else
                                {
                                    DesignBackView.ViewModel.ReplacingUndoRedo = false;
                                }

                                // A replaced object is selected unless it belongs to a group or is
                                // flagged UndoRedoRelativeRelationObject.
                                if (oLocalDesignGroups.ContainsGroup(oReDesignObjects[nIdx].Name) == false
                                 && oItem.ObjectList[nIdx].UndoRedoRelativeRelationObject == false)
                                {
                                    oSelectObjects.Add(oItem.ObjectList[nIdx]);
                                }
                            }
                        }
                    }
                }

                // Only the last step of a redo run updates the window, the selection and the
                // editing state.
                if (nRedoLoop == nRedoCount)
                {
                    UndoRedoActiveChange(bIsLastFrontSheet, bIsLastDesignActive, oIsLastOperation, oSelectObjects, oSelectGroups);
                    // The last item's sheet gets true as the second argument when its editing is
                    // completed, and the other sheet gets false. For example, a last item on the
                    // back sheet completes the front with false and the back with true.
                    if (bIsLastFrontSheet)
                    {
                        CompleteObjectsEditing(true, true);
                        CompleteObjectsEditing(false, false);
                    }
                    else
                    {
                        CompleteObjectsEditing(true, false);
                        CompleteObjectsEditing(false, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the error is reported under Message.E_Redo, and editing is completed
                // on both sheets with false, so a failed redo does not leave editing open.
                HandleException("Message.E_Redo", ex, true);

                CompleteObjectsEditing(true, false);
                CompleteObjectsEditing(false, false);
            }
            finally
            {
                // Runs on every exit path, including the early return for an empty item list, so
                // command availability reflects the outcome.
                MLDesign.Manager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
            }
        }

        #region Views Event

        /// <summary>
        /// Mirrors the front table view's selection into the front design view. A selected object
        /// in a front group is replaced by its group's ID, added once however many members are
        /// selected. Ungrouped objects are added as they are. For example, A and B in group 7 plus
        /// an ungrouped C give group 7 once and object C.
        /// </summary>
        private void FrontViewModel_SelectedChangeEnd(object sender, EventArgs e)
        {
            try
            {
                // Front-sheet editing wraps the rebuild, and the finally block completes it even
                // if the loop throws.
                MLDesign.Manager.Design.StartObjectsEditing(true);

                // Both selections are cleared first so the design view ends with exactly the table
                // view's current selection.
                m_oDesignFrontView.ViewModel.SelectedGroupObjects.Clear();
                m_oDesignFrontView.ViewModel.SelectedObjects.Clear();

                DesignGroupItem oDesignGroupItem;

                foreach (DesignObject oDesignObject in m_oTableFrontView.ViewModel.SelectedObjects)
                {
                    if (Settings.FrontSettings.DesignGroups.ContainsGroup(oDesignObject.Name, out oDesignGroupItem))
                    {
                        if (!m_oDesignFrontView.ViewModel.SelectedGroupObjects.ContainsKey(oDesignGroupItem.GroupID))
                        {
                            m_oDesignFrontView.ViewModel.SelectedGroupObjects.Add(oDesignGroupItem.GroupID);
                        }
                    }
                    else
                    {
                        m_oDesignFrontView.ViewModel.SelectedObjects.Add(oDesignObject);
                    }
                }
            }
            finally
            {
                MLDesign.Manager.Design.CompleteObjectsEditing(true, true);
            }
        }
        /// <summary>
        /// Does the same as the front handler for the back table and back design views, using the
        /// back groups and completing editing on the back sheet.
        /// </summary>
        private void BackViewModel_SelectedChangeEnd(object sender, EventArgs e)
        {
            try
            {
                MLDesign.Manager.Design.StartObjectsEditing(false);

                m_oDesignBackView.ViewModel.SelectedGroupObjects.Clear();
                m_oDesignBackView.ViewModel.SelectedObjects.Clear();

                DesignGroupItem oDesignGroupItem;

                foreach (DesignObject oDesignObject in m_oTableBackView.ViewModel.SelectedObjects)
                {
                    if (Settings.BackSettings.DesignGroups.ContainsGroup(oDesignObject.Name, out oDesignGroupItem))
                    {
                        if (!m_oDesignBackView.ViewModel.SelectedGroupObjects.ContainsKey(oDesignGroupItem.GroupID))
                        {
                            m_oDesignBackView.ViewModel.SelectedGroupObjects.Add(oDesignGroupItem.GroupID);
                        }
                    }
                    else
                    {
                        m_oDesignBackView.ViewModel.SelectedObjects.Add(oDesignObject);
                    }
                }
            }
            finally
            {
                MLDesign.Manager.Design.CompleteObjectsEditing(false, true);
            }
        }
        /// <summary>
        /// A change to a design object collection can enable or disable commands, so their state is
        /// re-evaluated.
        /// </summary>
        private void DesignObjects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            MLDesign.Manager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
        }
        #endregion

        /// <summary>
        /// Switches to the view the last redo item targeted and applies the collected selection
        /// there. A last operation that inserted an object (ObjectInsert) is passed to the layout
        /// panel update.
        /// </summary>
        private void UndoRedoActiveChange(bool bIsLastFrontSheet, bool bIsLastDesignActive, EnumOperationMode oIsLastOperation, ArrayOfDesignObject oSelectObjects, ArrayOfSelectGroup oSelectGroups)
        {
            // isPlacingEnd is passed only to the design views' panel update; the table views'
            // update takes no argument.
            bool isPlacingEnd = false;

            if (oIsLastOperation == EnumOperationMode.ObjectInsert)
            {
                isPlacingEnd = true;
            }

            if (bIsLastFrontSheet)
            {
                if (bIsLastDesignActive)
                {
                    //レイアウト表の更新
                    if (MLDesign.Manager.Window.ActiveWorkWindow != Windows.EnumWorkWindow.None)
                    {
                        // No switch is requested when no work window is active. Otherwise the
                        // design window is requested even if it is already the active one.
                        MLDesign.Manager.Window.ActiveWorkWindowChangeRequest(Windows.EnumWorkWindow.Design, true);
                    }
                    // The collected selection replaces the view's current selection instead of
                    // extending it.
                    m_oDesignFrontView.ViewModel.SelectedObjects.Clear();

                    foreach (DesignObject oObj in oSelectObjects)
                    {
                        m_oDesignFrontView.ViewModel.SelectedObjects.Add(oObj);
                    }

                    m_oDesignFrontView.ViewModel.SelectedGroupObjects.Clear();

                    foreach (SelectGroupItem oObj in oSelectGroups)
                    {
                        m_oDesignFrontView.ViewModel.SelectedGroupObjects.Add(oObj);
                    }

                    m_oDesignFrontView.UpdatePanelSelectedObject(isPlacingEnd);
                }
                else
                {
                    //テーブル印刷の更新
                    if (MLDesign.Manager.Window.ActiveWorkWindow != Windows.EnumWorkWindow.Table)
                    {
                        // The table window is requested only when it is not already active.
                        MLDesign.Manager.Window.ActiveWorkWindowChangeRequest(Windows.EnumWorkWindow.Table, true);
                    }

                    m_oTableFrontView.ViewModel.SelectedObjects.Clear();

                    foreach (DesignObject oObj in oSelectObjects)
                    {
                        m_oTableFrontView.ViewModel.SelectedObjects.Add(oObj);
                    }

                    m_oTableFrontView.ViewModel.SelectedGroupObjects.Clear();

                    foreach (SelectGroupItem oObj in oSelectGroups)
                    {
                        m_oTableFrontView.ViewModel.SelectedGroupObjects.Add(oObj);
                    }
                    m_oTableFrontView.UpdateSelectedObject();
                }
            }
            else
            {
                if (bIsLastDesignActive)
                {
                    //レイアウト裏の更新
                    if (MLDesign.Manager.Window.ActiveWorkWindow != Windows.EnumWorkWindow.DesignBack)
                    {
                        // The back design window is requested only when it is not already active.
                        MLDesign.Manager.Window.ActiveWorkWindowChangeRequest(Windows.EnumWorkWindow.DesignBack, true);
                    }
                    m_oDesignBackView.ViewModel.SelectedObjects.Clear();

                    foreach (DesignObject oObj in oSelectObjects)
                    {
                        m_oDesignBackView.ViewModel.SelectedObjects.Add(oObj);
                    }

                    m_oDesignBackView.UpdatePanelSelectedObject(isPlacingEnd);
                }
                else
                {
                    //テーブル印刷の更新
                    if (MLDesign.Manager.Window.ActiveWorkWindow != Windows.EnumWorkWindow.TableBack)
                    {
                        MLDesign.Manager.Window.ActiveWorkWindowChangeRequest(Windows.EnumWorkWindow.TableBack, true);
                    }
                    m_oTableBackView.ViewModel.SelectedObjects.Clear();

                    foreach (DesignObject oObj in oSelectObjects)
                    {
                        m_oTableBackView.ViewModel.SelectedObjects.Add(oObj);
                    }
                    // The back table view is refreshed only after its whole selection has been
                    // filled.
                    m_oTableBackView.UpdateSelectedObject();
                }
            }
        }
    }
}
