/*
 * Reverses one undo buffer entry on the design sheets. The entry's items for this manager are
 * read, each is applied to the front or back sheet's objects and groups, and what is needed to
 * redo it is written into the redo buffer. Each item is handled by its operation type: removals
 * are put back, insertions are removed, grouping and ungrouping are reversed, layout settings are
 * reassigned through reflection, and any other item with objects replaces them in place. Editing
 * is opened on both design views first, and only the call where nUndoLoop equals nUndoCount
 * applies the final selection and completes editing. Both table views are flagged as executing a
 * command meanwhile, and command availability is refreshed on every exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design
{

    public partial class Manager : ManagerBase
    {

        #region ----- Method -----
        #region Common.cs

        #region Undo/Redo処理

        #region メイン(Manager.cs)

        /// <summary>
        /// Undo処理
        /// </summary>
        /// <param name="oUndoItem">処理要求値</param>
        /// <param name="oRedoItem">処理結果値</param>
        /// <param name="nUndoLoop">Undo実施回数</param>
        /// <param name="nUndoCount">登録済みUndoデータ件数</param>
        /// <remarks>更新系以外Undo/Redo処理</remarks>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            try
            {
                // These are defaults taken from the active work window. No window or the table
                // window counts as the front sheet, and no window or the back design window counts
                // as active. Every item in the loop overwrites both with its own recorded state.
                bool bFrontSheet = false;
                bool bActiveSheet = false;
                EnumOperationMode oType = EnumOperationMode.None;

                ArrayOfDesignObject aoOrgObjects;
                // Holds the objects whose selection must change after the undo. It is cleared for
                // each item, so only the last item's entries reach UndoRedoActiveChange.
                ArrayOfDesignObject aoChgObjects = new ArrayOfDesignObject();
                ArrayOfDesignGroup aoGroups;
                // Holds the group IDs to select afterwards. Unlike the object list it is not
                // cleared per item, except by a Group undo, so IDs build up across all items of
                // the entry.
                ArrayOfSelectGroup aoSelectGroupResult = new ArrayOfSelectGroup();

                if ((TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.None) ||
                    (TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.Table))
                {
                    bFrontSheet = true;
                }
                if ((TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.None) ||
                    (TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow == EnumWorkWindow.DesignBack))
                {
                    bActiveSheet = true;
                }

                // ---------------------------------------------------------
                // UndoRedo情報の取得
                // ---------------------------------------------------------
                List<Object> aoObjectItems = oUndoItem.GetFunctionItems(this.TypeName);
                if (aoObjectItems.Count == 0)
                {
                    // With nothing buffered for this manager, the method returns before editing is
                    // started, so no CompleteObjectsEditing call is needed. The finally block
                    // still refreshes command availability.
                    return;
                }

                // ---------------------------------------------------------
                // オブジェクト編集開始
                // ---------------------------------------------------------
                if (!m_oDesignFrontView.ViewModel.EditingObjects)
                {
                    // Editing is started only on a view whose EditingObjects is false, so an open
                    // session reported by the view model is not started a second time.
                    this.StartObjectsEditing(true);
                }
                if (!m_oDesignBackView.ViewModel.EditingObjects)
                {
                    this.StartObjectsEditing(false);
                }
                // Table画面側のVMにコマンドが実行中であると通知する
                m_oTableFrontView.ViewModel.IsCommandExecuting = true;
                // Both flags are set back to false after the loop has finished.
                m_oTableBackView.ViewModel.IsCommandExecuting = true;

                // The foreach casts each buffered object to DesignUndoRedoItem. An object of
                // another type raises InvalidCastException, which the catch block reports as an
                // undo error.
                foreach (DesignUndoRedoItem oItem in aoObjectItems)
                {
                    // ---------------------------------------------------------
                    // Undo処理中に使用する共通アイテムの取得と初期化
                    // ---------------------------------------------------------
                    // Undo開始時の編集状態
                    bFrontSheet = oItem.IsFrontSheet;
                    bActiveSheet = oItem.IsDesignActive;

                    // 一括実行の最後のデータの編集を戻したときに使用
                    oType = oItem.Type;

                    aoChgObjects.Clear();

                    // データ処理対象となる表裏面を取得
                    if (oItem.IsFrontSheet == true)
                    {
                        // The item, not the active window, decides which sheet is edited. The
                        // object and group collections taken from that view model are the ones
                        // changed below.
                        aoOrgObjects = this.DesignFrontView.ViewModel.DesignObjects;
                        aoGroups = this.DesignFrontView.ViewModel.DesignGroup;
                    }
                    else
                    {
                        aoOrgObjects = this.DesignBackView.ViewModel.DesignObjects;
                        aoGroups = this.DesignBackView.ViewModel.DesignGroup;
                    }

                    // ---------------------------------------------------------
                    // 編集の種類で処理をわける
                    // ---------------------------------------------------------
                    #region 登録系Undoの場合
                    if (oItem.Type == EnumOperationMode.Delete ||
                        oItem.Type == EnumOperationMode.Cut)
                    {
                        // Undoing a removal puts the objects back; the same items are handed to
                        // redo unchanged.
                        oRedoItem.SetBufferItems(this.TypeName, aoObjectItems);

                        // 要求値のグループを取得
                        foreach (DesignGroupItem oGroupItem in oItem.GroupList)
                        {
                            // Groups are matched by GroupID. An existing group with the same ID is
                            // swapped for the buffered copy, otherwise the buffered group is
                            // added, so the ID is not added twice.
                            DesignGroupItem oFindItem = aoGroups.FirstOrDefault(grp => grp.GroupID == oGroupItem.GroupID);
                            if (oFindItem == null)
                            {
                                aoGroups.Add(oGroupItem);
                            }
                            else
                            {
                                aoGroups.Remove(oFindItem);
                                aoGroups.Add(oGroupItem);
                            }
                            aoSelectGroupResult.Add(oGroupItem.GroupID);
                        }

                        foreach (int iKey in oItem.ObjectList.Keys)
                        {
                            // コードを削除した項目は無視するためのチェック
                            if (iKey >= 0)
                            {
                                // This looks up an object with the same name already on the sheet.
                                // If the buffered copy is flagged UndoRedoRelativeRelationObject,
                                // only its UnderlyingObject and DistanceFromObject are written
                                // onto that existing instance and nothing is inserted.
                                var hOrgObj = aoOrgObjects.Where(o => o.Name.Equals(oItem.ObjectList[iKey].Name)).FirstOrDefault();
                                // 要求オブジェクトのUnderlyingObjectとDistanceFromObjectを復元
                                if(hOrgObj != null && oItem.ObjectList[iKey].UndoRedoRelativeRelationObject)
                                {
                                    hOrgObj.UnderlyingObject = oItem.ObjectList[iKey].UnderlyingObject;
                                    hOrgObj.DistanceFromObject = oItem.ObjectList[iKey].DistanceFromObject;
                                    continue;
                                }
                                // 元コンテナに要求オブジェクトを挿入
                                aoOrgObjects.Insert(iKey, oItem.ObjectList[iKey]);

                                // Only objects outside every group are queued for a selection
                                // change. Grouped objects are reached through the group IDs
                                // collected above.
                                if (!aoGroups.ContainsGroup(oItem.ObjectList[iKey].Name))
                                {
                                    aoChgObjects.Add(oItem.ObjectList[iKey]);
                                }
                            }
                        }
                    }
                    // ---------------------------------------------------------
                    // 更新系データUndoの場合
                    // ---------------------------------------------------------
                    else if (oItem.Type == EnumOperationMode.ObjectInsert ||
                        oItem.Type == EnumOperationMode.Paste ||
                        oItem.Type == EnumOperationMode.PastePlace ||
                        oItem.Type == EnumOperationMode.DragAndDropNewObject ||
                        oItem.Type == EnumOperationMode.GraphicDragAndDropNewObject ||
                        oItem.Type == EnumOperationMode.ImageDragAndDropNewObject ||
                        oItem.Type == EnumOperationMode.EditMoveAndCopyToDesignArea ||
                        oItem.Type == EnumOperationMode.EditMoveAndCopyToOutArea ||
                        oItem.Type == EnumOperationMode.EditMoveAndCopy
                        )
                    {
                        // Redo gets the same items unchanged, since redoing the insertion needs
                        // exactly the objects that this undo removes.
                        oRedoItem.SetBufferItems(this.TypeName, aoObjectItems);

                        // 元コンテナ内のデータ処理(削除)開始
                        int iUndoIndex = -1;
                        // データ処理の逆をしたいので
                        // 削除 => 登録、登録 => 削除
                        //
                        for (int nLoop = oItem.ObjectList.Count - 1; 0 <= nLoop; nLoop--)
                        {
                            // Keys are walked from last to first so lower indices stay valid. With
                            // keys 2 then 5, removing index 5 first leaves index 2 in place,
                            // whereas removing 2 first would shift the object at 5 down to 4.
                            iUndoIndex = oItem.ObjectList.Keys[nLoop];
                            if (iUndoIndex >= 0)
                            {
                                // バックアップしたオブジェクトは
                                // 元に戻すので
                                aoOrgObjects.RemoveAt(iUndoIndex);
                            }
                        }

                        // 元コンテナから削除しておく
                        int nGIdx = 0;
                        // Groups listed in the item are removed from the sheet by GroupID. IDs
                        // that are not found are skipped.
                        for (nGIdx = (oItem.GroupList.Count - 1); 0 <= nGIdx; nGIdx--)
                        {
                            DesignGroupItem oFindItem = aoGroups.FirstOrDefault(grp => grp.GroupID == oItem.GroupList[nGIdx].GroupID);
                            if (oFindItem != null)
                            {
                                aoGroups.Remove(oFindItem);
                            }
                        }
                    }
                    else if (oItem.Type == EnumOperationMode.Group)
                    {
                        // A Group item with an empty group list has nothing to undo and writes
                        // nothing to the redo buffer.
                        if (oItem.GroupList.Count == 0)
                            continue;

                        // Redo gets the same items, since it needs the group that is removed here.
                        oRedoItem.SetBufferItems(this.TypeName, aoObjectItems);

                        // Only the first group in the list is undone, and it is removed from the
                        // sheet. Selection IDs from earlier items are discarded. The removed
                        // group's Groups IDs become the new selection, and its member objects
                        // become the objects whose selection changes.
                        int nTargetGroupId = oItem.GroupList[0].GroupID;

                        // Undoを実行することにより選択対象から外されるグループを一時的にコレクションから削除しておく
                        // グループ本体
                        DesignGroupItem oFindItem = aoGroups.FirstOrDefault(grp => grp.GroupID == nTargetGroupId);
                        if (oFindItem != null)
                        {
                            aoGroups.Remove(oFindItem);
                        }

                        // 選択対象グループID
                        aoSelectGroupResult.Clear();
                        // 選択対象変更キー
                        aoChgObjects.Clear();
                        foreach (int iGroupID in oFindItem.Groups)
                        {
                            aoSelectGroupResult.Add(iGroupID);
                        }
                        // 外す対象となるグループの所属物体
                        foreach (string sObjName in oFindItem.Items)
                        {
                            // Members are resolved by name on the item's sheet. Names with no
                            // matching object are skipped.
                            DesignObject fndTargetObject = aoOrgObjects.FirstOrDefault(obj => obj.Name == sObjName);
                            if (fndTargetObject != null)
                            {
                                aoChgObjects.Add(fndTargetObject);
                            }
                        }
                    }
                    else if (oItem.Type == EnumOperationMode.UnGroup)
                    {
                        // Ungrouping is undone by putting each buffered group back, replacing any
                        // group with the same ID, and selecting it.
                        oRedoItem.SetBufferItems(this.TypeName, aoObjectItems);

                        foreach (DesignGroupItem oGroupItem in oItem.GroupList)
                        {
                            DesignGroupItem oFindItem = aoGroups.FirstOrDefault(grp => grp.GroupID == oGroupItem.GroupID);
                            if (oFindItem != null)
                            {
                                aoGroups.Remove(oFindItem);
                            }
                            aoGroups.Add(oGroupItem);

                            aoSelectGroupResult.Add(oGroupItem.GroupID);
                        }
                    }
                    // ---------------------------------------------------------
                    // 印刷レイアウト設定Undoの場合
                    // ---------------------------------------------------------
                    else if (oItem.Type == EnumOperationMode.LayoutSettings)
                    {
                        // Undoバッファの関連設定有無を取得
                        bool blUndoBufferRelativeSettings = this.HasUndoBufferRelativeSettings(oItem);

                        // 次Redoで戻す情報を正Settingsから取得して作成
                        oRedoItem.SetBufferItems(this.TypeName, DesignUndoRedoItem.CreateBufferItemLayoutSetting(oItem.IsDesignActive, this.Settings, oItem.PrinterChanged, blUndoBufferRelativeSettings));

                        ////////
                        // 印刷レイアウト画面では再描画をすると
                        // イベントですべて元に戻そうとする
                        // それを防ぐため
                        ////////
                        if (this.Settings != null)
                        {
                            // The redo data was already built from this.Settings above, before any
                            // property is overwritten here. Building it after this block would
                            // store the undone values instead of the current ones.
                            try
                            {
                                #region デザインオブジェクト編集開始
                                // BeginInit is called on every design object of both sides before
                                // any property is replaced. The finally block calls EndInit even
                                // if applying a property throws.
                                foreach (DesignObject oObj in this.Settings.FrontSettings.DesignObjects)
                                {
                                    oObj.BeginInit();
                                }
                                foreach (DesignObject oObj in this.Settings.BackSettings.DesignObjects)
                                {
                                    oObj.BeginInit();
                                }
                                #endregion

                                /////////
                                // 正Settings設定
                                /////////
                                foreach (UndoPropertyInfo oUndoPropertyInfo in oItem.Properies)
                                {
                                    // Each buffered property is resolved by name on its recorded
                                    // DataType. A name with no matching public property is
                                    // skipped.
                                    PropertyInfo oPropertyInfo = oUndoPropertyInfo.DataType.GetProperty(oUndoPropertyInfo.PropertyName);
                                    if (oPropertyInfo != null)
                                    {
                                        // FrontSettings and BackSettings are not reassigned. Their
                                        // existing object and group collections are cleared and
                                        // refilled with the buffered entries, keeping the same
                                        // collection instances. Every other property is set
                                        // directly on this.Settings through reflection.
                                        switch (oUndoPropertyInfo.PropertyName)
                                        {
                                            case "FrontSettings":
                                                // 表面デザインオブジェクト群を処理
                                                DesignObjectSettings oFrontSettings = oUndoPropertyInfo.PropertyObject as DesignObjectSettings;
                                                this.Settings.FrontSettings.DesignObjects.Clear();
                                                foreach (DesignObject oFrontObj in oFrontSettings.DesignObjects)
                                                {
                                                    this.Settings.FrontSettings.DesignObjects.Add(oFrontObj);
                                                }

                                                // 表面グループ描画オブジェクト群を処理
                                                this.Settings.FrontSettings.DesignGroups.Clear();
                                                foreach (DesignGroupItem oFrontGroupItem in oFrontSettings.DesignGroups)
                                                {
                                                    this.Settings.FrontSettings.DesignGroups.Add(oFrontGroupItem);
                                                }
                                                break;

                                            case "BackSettings":
                                                // 裏面デザインオブジェクト群を処理
                                                DesignObjectSettings oBackSettings = oUndoPropertyInfo.PropertyObject as DesignObjectSettings;
                                                this.Settings.BackSettings.DesignObjects.Clear();
                                                foreach (DesignObject oBackObj in oBackSettings.DesignObjects)
                                                {
                                                    this.Settings.BackSettings.DesignObjects.Add(oBackObj);
                                                }

                                                // 裏面グループ描画オブジェクト群を処理
                                                this.Settings.BackSettings.DesignGroups.Clear();
                                                foreach (DesignGroupItem item in oBackSettings.DesignGroups)
                                                {
                                                    this.Settings.BackSettings.DesignGroups.Add(item);
                                                }
                                                break;

                                            default:
                                                oPropertyInfo.SetValue(this.Settings, oUndoPropertyInfo.PropertyObject, null);
                                                break;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                #region デザインオブジェクト編集終了
                                // EndInit runs on the objects the collections hold at this point.
                                // After a FrontSettings or BackSettings replacement, these are the
                                // buffered objects.
                                foreach (DesignObject oObj in this.Settings.FrontSettings.DesignObjects)
                                {
                                    oObj.EndInit();
                                }
                                foreach (DesignObject oObj in this.Settings.BackSettings.DesignObjects)
                                {
                                    oObj.EndInit();
                                }
                                #endregion

                                // プリンタ・デザイン(表面・裏面)が変更されたと通知する
                                m_oDesignFrontView.ViewModel.NotifySettingsChanged();
                                m_oDesignFrontView.ViewModel.NotifyPrinterChanged();

                                // The back design view is notified only when
                                // Settings.PrinterBothSide is true. The front view is always
                                // notified.
                                if (this.Settings.PrinterBothSide)
                                {
                                    m_oDesignBackView.ViewModel.NotifySettingsChanged();
                                    m_oDesignBackView.ViewModel.NotifyPrinterChanged();
                                }
                            }
                        }
                    }
                    else if (oItem.ObjectList.Count > 0)
                    {
                        // 一旦オリジナルのデータをリドゥバックアップ用に保管
                        SortedList<int, DesignObject> oOrgList = new SortedList<int, DesignObject>();
                        // Clones of the objects about to be replaced are collected here under the
                        // same index. They become the ItemList of the redo entry.
                        ArrayOfDesignGroup oOrgGroups = null;
                        // oMergeGroups is the same collection instance as aoGroups, so adding to
                        // it adds to the sheet's groups.
                        ArrayOfDesignGroup oMergeGroups = aoGroups;

                        // ---------------------------------------------------------
                        // データのマージ
                        // ---------------------------------------------------------
                        // グループリストをバックアップし情報のマージを実施
                        if (oItem.GroupList.Count > 0)
                        {
                            // 更新前のグループコレクションより最新版のグループコレクションが多い場合
                            // バックアップ処理をスキップして情報のマージを実施する
                            if (oItem.GroupList.Count > aoGroups.Count)
                            {
                                // When the buffer holds more groups than the sheet, groups are
                                // only added: each buffered ID not yet present is appended and
                                // selected. oOrgGroups stays null, so the redo entry gets null for
                                // its groups.
                                foreach (DesignGroupItem oNewGrpItem in oItem.GroupList)
                                {
                                    if (aoGroups.Count(grp => grp.GroupID == oNewGrpItem.GroupID) == 0)
                                    {
                                        oMergeGroups.Add(oNewGrpItem);
                                        aoSelectGroupResult.Add(oNewGrpItem.GroupID);
                                    }
                                }
                            }
                            // 更新前のグループコレクションより最新版のグループコレクションが少ない場合
                            else
                            {
                                // 現行のデータをバックアップ
                                oOrgGroups = aoGroups.Clone() as ArrayOfDesignGroup;
                                // Otherwise the current groups are cloned for redo and the sheet's
                                // list is rebuilt with buffered groups first, then original groups
                                // whose IDs are not among them. Example: sheet groups 1, 2, 3 and
                                // buffered group 2 give 2, 1, 3, with only 2 selected and the
                                // buffered 2 replacing the original.
                                aoGroups.Clear();

                                foreach (DesignGroupItem oNewGrpItem in oItem.GroupList)
                                {
                                    if (aoGroups.Count(grp => grp.GroupID == oNewGrpItem.GroupID) == 0)
                                    {
                                        oMergeGroups.Add(oNewGrpItem);
                                        aoSelectGroupResult.Add(oNewGrpItem.GroupID);
                                    }
                                }

                                // オリジナルを含まない新規登録のグループであれば追加する
                                if (oOrgGroups != null && oOrgGroups.Count > 0)
                                {
                                    foreach (DesignGroupItem oGItem in oOrgGroups)
                                    {
                                        if (aoGroups.Count(grp => grp.GroupID == oGItem.GroupID) == 0)
                                        {
                                            // Merge用のグループにオリジナルも追加
                                            oMergeGroups.Add(oGItem);
                                        }
                                    }
                                }
                            }

                        }

                        // 本来の更新処理開始
                        foreach (int iOrgIndex in oItem.ObjectList.Keys)
                        {
                            if (iOrgIndex >= 0)
                            {
                                // The current object is cloned before it is overwritten, so redo
                                // can put it back at the same index.
                                oOrgList.Add(iOrgIndex, aoOrgObjects[iOrgIndex].Clone() as DesignObject);

                                if (aoOrgObjects.Count > iOrgIndex)
                                {
                                    // Undo/Redoによる置き換えであることを知らせる
                                    if (oItem.IsFrontSheet)
                                        this.DesignFrontView.ViewModel.ReplacingUndoRedo = true;
                                    else
                                        this.DesignBackView.ViewModel.ReplacingUndoRedo = true;


                                    // ReplacingUndoRedo is set to true only for this assignment,
                                    // on the view model of the item's sheet, and is reset right
                                    // after it.
                                    aoOrgObjects[iOrgIndex] = oItem.ObjectList[iOrgIndex];


                                    // Undo/Redoによる置き換えであることを知らせる終了
                                    if (oItem.IsFrontSheet)
                                        this.DesignFrontView.ViewModel.ReplacingUndoRedo = false;
                                    else
                                        this.DesignBackView.ViewModel.ReplacingUndoRedo = false;



                                    // Objects in a group, or flagged
                                    // UndoRedoRelativeRelationObject, are not queued for a
                                    // selection change.
                                    if (!aoGroups.ContainsGroup(aoOrgObjects[iOrgIndex].Name)
                                        && !aoOrgObjects[iOrgIndex].UndoRedoRelativeRelationObject // UndoRedoRelativeRelationObject == false
                                        )
                                    {
                                        aoChgObjects.Add(aoOrgObjects[iOrgIndex]);
                                    }

                                }
                            }

                        }

                        // The redo entry records the replaced originals by index, plus the cloned
                        // original groups when the group list was rebuilt. Its GroupList argument
                        // is null and its printer argument is false.
                        oRedoItem.SetBufferItems(this.TypeName,
                            DesignUndoRedoItem.CreateBufferItem(oItem.IsFrontSheet, oItem.IsDesignActive, oItem.Type,
                                                                                      oOrgList, // ItemList
                                                                                      null, // GroupList
                                                                                      false, // Printer
                                                                                      oOrgGroups)); // Groups

                    }
                    #endregion
                }

                // Only the final call of a batch updates the active sheet and selection and
                // completes editing; earlier calls leave editing open. With nUndoCount 3, only the
                // call passing nUndoLoop 3 does this.
                if (nUndoLoop == nUndoCount)
                {
                    // The sheet, active state, type and changed objects come from the last item
                    // processed. The selection groups come from every item since the last Group
                    // undo cleared them.
                    UndoRedoActiveChange(bFrontSheet, bActiveSheet, oType, aoChgObjects, aoSelectGroupResult);
                    // The sheet the last item targeted gets true as the second
                    // CompleteObjectsEditing argument, and the other sheet gets false.
                    if (bFrontSheet == true)
                    {
                        this.CompleteObjectsEditing(true, true);
                        this.CompleteObjectsEditing(false, false);
                    }
                    else
                    {
                        this.CompleteObjectsEditing(true, false);
                        this.CompleteObjectsEditing(false, true);
                    }
                }
                // Table画面側のVMにコマンドが実行中ではないと通知する
                m_oTableFrontView.ViewModel.IsCommandExecuting = false;
                m_oTableBackView.ViewModel.IsCommandExecuting = false;
            }
            catch (Exception ex)
            {
                // The failure is reported under the key Message.E_Undo. Editing is then completed
                // on both sheets with false as the second argument, because the normal completion
                // after the loop was not reached.
                base.HandleException("Message.E_Undo", ex, true);

                ///////////////////
                // とりあえず同期をとる
                ///////////////////
                // 表
                CompleteObjectsEditing(true, false);
                // 裏
                CompleteObjectsEditing(false, false);
            }
            finally
            {
                // This runs on every exit, including the early return and the error path, so each
                // command's availability is re-evaluated after the buffers have changed.
                TELRIVIA.MLV5.MLDesign.Manager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion

    }
}
