/*
 * Keeps the design view model's shape lists in step with the loaded design data, and asks the user
 * before edits that affect underlying-object links. Design_SettingsChanged runs inside a
 * StartObjectsEditing/CompleteObjectsEditing pair and rebuilds the shapes while canvas updates are
 * suspended. It then wires the collection and property handlers, removing each one before adding
 * it so a reload never subscribes twice. The object and selection handlers turn each add, remove,
 * replace, move or reset into the same change on parallel lists chosen by PlaceOnSheet: AreaShapes
 * and AreaSelectedShapes for on-sheet objects, OutShapes and OutSelectedShapes for the rest.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// DesignのViewModelクラス
    /// </summary>
    public partial class DesignViewModel : ViewModelBase
    {
        #region function

        /// <summary>
        /// 下敷きオブジェクトの回転に対するフォーマットを挿入するか確認する
        /// </summary>
        /// <returns></returns>
        private bool ShowConfirmRotateUnderlyingObject()
        {
            // 可変ラベルデータの場合のみ確認
            if (MLDesign.Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel)
            {
                // Reads the front sheet's object list whatever IsFrontSheet is; the same list
                // answers the lookup below and is the one whose settings are reset on OK.
                ArrayOfDesignObject objs = MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects;

                // Kept in parallel with lstName: the shapes drive the reset and the names fill the
                // warning text.
                List<AreaShapeBase> lstTrg = new List<AreaShapeBase>();
                List<string> lstName = new List<string>();
                // 配置オブジェクトが存在するか
                foreach (var item in AreaSelectedShapesWithGroup)
                {
                    // 紐付いているフォーマットを取得
                    if (objs.GetAsUnderlyingObjects(item.ObjectData.Name).Count() > 0)
                    {
                        // A shape qualifies when GetAsUnderlyingObjects returns at least one entry
                        // for its object name.
                        lstTrg.Add(item);
                        // The names are later joined with "],[", so names Logo and Frame become
                        // "Logo],[Frame" inside the formatted message.
                        lstName.Add(item.ObjectData.Name);
                    }
                }

                // With no qualifying shape no dialog is shown, and the method falls through to
                // true.
                if (lstTrg.Count > 0)
                {
                    // 確認
                    if (MessageBoxBase.ShowWarnningLevelMessage(string.Format(Manager.Design.GetString("Message.InsertRotationUnderlyingObject"), string.Join("],[", lstName)), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.OK)
                    {
                        // Only after OK are the links reset, with one InitOthersRelativeSettings
                        // call per qualifying object.
                        foreach (AreaShapeBase item in lstTrg)
                        {
                            // 下敷きオブジェクトの場合、紐づくフォーマットスキャン情報が無くなるので再設定
                            objs.InitOthersRelativeSettings(item.ObjectData);
                        }
                    }
                    else
                    {
                        // Any result other than OK, including closing the dialog, returns false
                        // with nothing reset, so the caller sees the refusal.
                        return false;
                    }
                }
            }

            // Reached when the sheet is not a variable label, when nothing qualified, or when the
            // user confirmed.
            return true;
        }

        /// <summary>
        /// 下敷きオブジェクトのグループに対するフォーマットを挿入するか確認する
        /// </summary>
        /// <returns></returns>
        private bool ShowConfirmGroupUnderlyingObject()
        {
            // 可変ラベルデータの場合のみ確認
            if (MLDesign.Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel)
            {
                ArrayOfDesignObject objs = MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects;

                // Only shapes are collected here; unlike the rotation confirm, the message carries
                // no list of names.
                List<AreaShapeBase> lstTrg = new List<AreaShapeBase>();
                // 配置オブジェクトが存在するか
                foreach (var item in AreaSelectedShapesWithGroup)
                {
                    // 下敷きオブジェクトであるか
                    if (!string.IsNullOrEmpty(item.ObjectData.UnderlyingObject))
                    {
                        // The test differs from the rotation case: a shape qualifies when its own
                        // object has a non-empty UnderlyingObject, not when GetAsUnderlyingObjects
                        // finds entries for it.
                        lstTrg.Add(item);
                    }
                }

                if (lstTrg.Count > 0)
                {
                    // 確認
                    if (MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("Message.InsertGroupUnderlyingObject"), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.OK)
                    {
                        // Each object resets its own relative settings through
                        // InitRelativeSettings, whereas the rotation confirm goes through the
                        // design object list.
                        foreach (AreaShapeBase item in lstTrg)
                        {
                            // 下敷きオブジェクトの場合、紐づくフォーマットスキャン情報が無くなるので再設定
                            item.ObjectData.InitRelativeSettings();
                        }
                    }
                    else
                    {
                        // Any result other than OK returns false and leaves every object's
                        // settings as they were.
                        return false;
                    }
                }
            }

            // Reached when the sheet is not a variable label, when no selected object names an
            // underlying object, or after OK.
            return true;
        }

        /// <summary>
        /// 設定ファイル更新イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Design_SettingsChanged(object sender, EventArgs e)
        {
            // The outer try makes CompleteObjectsEditing run for the same sheet side even when the
            // rebuild throws.
            try
            {
                // オブジェクト編集開始
                Manager.Design.StartObjectsEditing(this.IsFrontSheet);

                Settings = Manager.Design.Settings;
                // When Settings is null, both the subscription here and the IsTelriviaPrinter
                // update at the end are skipped.
                if (Settings != null)
                {
                    // Removing before adding keeps exactly one DesignSettings_PropertyChanged
                    // subscription on this instance, however often the settings reload.
                    Settings.PropertyChanged -= DesignSettings_PropertyChanged;
                    Settings.PropertyChanged += DesignSettings_PropertyChanged;
                }

                // 描画を遅延
                try
                {
                    // Either view may be absent, so the view, its cnvDesign and its cnvArea are
                    // each checked before use.
                    var FrontView = Manager.Design.DesignFrontView;
                    if (FrontView != null && FrontView.cnvDesign != null && FrontView.cnvDesign.cnvArea != null)
                    {
                        // BeginUpdateShapes on both canvases brackets CreateShapes, and the
                        // finally block below ends both updates even when CreateShapes throws.
                        FrontView.cnvDesign.cnvArea.BeginUpdateShapes();
                    }
                    var BackView = Manager.Design.DesignBackView;
                    if (BackView != null && BackView.cnvDesign != null && BackView.cnvDesign.cnvArea != null)
                    {
                        BackView.cnvDesign.cnvArea.BeginUpdateShapes();
                    }

                    // オブジェクトリストを書き直すと正しく選択できないため、先に書き換えを行う
                    CreateShapes(false);
                }
                finally
                {
                    // The views are read again because the try block's locals are out of scope
                    // here; the same null checks make each End call match its Begin call as long
                    // as the views did not change in between.
                    var FrontView = Manager.Design.DesignFrontView;
                    if (FrontView != null && FrontView.cnvDesign != null && FrontView.cnvDesign.cnvArea != null)
                    {
                        FrontView.cnvDesign.cnvArea.EndUpdateShapes();
                    }
                    var BackView = Manager.Design.DesignBackView;
                    if (BackView != null && BackView.cnvDesign != null && BackView.cnvDesign.cnvArea != null)
                    {
                        BackView.cnvDesign.cnvArea.EndUpdateShapes();
                    }
                }

                // When DesignObjects is null, the group handler is not attached either and the
                // off-sheet list is only emptied.
                if (DesignObjects != null)
                {
                    // Remove-then-add keeps one subscription per collection across repeated
                    // settings reloads.
                    DesignObjects.CollectionChanged -= DesignObjects_CollectionChanged;
                    DesignObjects.CollectionChanged += DesignObjects_CollectionChanged;
                    DesignGroup.CollectionChanged -= DesignGroup_CollectionChanged;
                    DesignGroup.CollectionChanged += DesignGroup_CollectionChanged;

                    // The off-sheet list is rebuilt from scratch each time the settings change.
                    if (m_oOutShapes.Count > 0)
                    {
                        m_oOutShapes.Clear();
                    }
                    //シートオブジェクト同様、高速化
                    foreach (DesignObject oObj in DesignObjects)
                    {
                        // Only objects with PlaceOnSheet false get an off-sheet shape here; a null
                        // from CreateOutShape is skipped rather than stored.
                        if (!oObj.PlaceOnSheet)
                        {
                            var shape = CreateOutShape(oObj);
                            if (shape != null)
                            {
                                m_oOutShapes.Add(shape);
                            }
                        }
                        // Every object, on the sheet or not, ends up with a single
                        // DesignObject_PropertyChanged subscription.
                        oObj.PropertyChanged -= DesignObject_PropertyChanged;
                        oObj.PropertyChanged += DesignObject_PropertyChanged;
                    }
                }
                else
                {
                    if (m_oOutShapes.Count > 0)
                    {
                        m_oOutShapes.Clear();
                    }
                }

                if (Settings != null)
                {
                    // IsTelriviaPrinter keeps its previous value when Settings is null.
                    IsTelriviaPrinter = (Settings.DeviceType == EnumDeviceType.TelriviaPrinter);
                }
            }
            finally
            {
                // オブジェクト編集終了
                Manager.Design.CompleteObjectsEditing(this.IsFrontSheet, true);
            }
        }

        /// <summary>
        /// グループのコレクション変更、イベントを発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignGroup_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Holds the names already handled, so each DesignObject gets GroupingChanged at most
            // once per event even when it appears in several affected groups; a name with no
            // matching object is not recorded and is searched again if it recurs.
            List<string> lstObjectName = new List<string>();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A null NewItems leaves the Add branch with nothing to do.
                    if (e.NewItems != null)
                    {
                        foreach (DesignGroupItem item in e.NewItems)
                        {
                            // Added groups are expanded through DesignGroup.GetGroupAllItems,
                            // using each new item's GroupID.
                            foreach (string name in DesignGroup.GetGroupAllItems(item.GroupID))
                            {
                                if (!lstObjectName.Contains(name))
                                {
                                    // Objects are matched by Name with a linear search, so each
                                    // new name costs one scan of DesignObjects.
                                    DesignObject oObj = DesignObjects.FirstOrDefault(obj => obj.Name == name);
                                    if (oObj != null)
                                    {
                                        oObj.GroupingChanged();
                                        lstObjectName.Add(name);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            // Removed groups are read from the removed item's own Items list
                            // instead of a lookup by GroupID in DesignGroup.
                            foreach (string name in ((DesignGroupItem)item).Items)
                            {
                                if (!lstObjectName.Contains(name))
                                {
                                    DesignObject oObj = DesignObjects.FirstOrDefault(obj => obj.Name == name);
                                    if (oObj != null)
                                    {
                                        oObj.GroupingChanged();
                                        lstObjectName.Add(name);
                                    }
                                }
                            }
                        }
                    }
                    break;

                // Replace, Move and Reset are handled alike: every group still in DesignGroup is
                // walked and its members notified, and an object that belongs to no group in the
                // collection gets no call in this branch.
                default:
                    foreach (DesignGroupItem item in DesignGroup)
                    {
                        foreach (string name in DesignGroup.GetGroupAllItems(item.GroupID))
                        {
                            if (!lstObjectName.Contains(name))
                            {
                                DesignObject oObj = DesignObjects.FirstOrDefault(obj => obj.Name == name);
                                if (oObj != null)
                                {
                                    oObj.GroupingChanged();
                                    lstObjectName.Add(name);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// オブジェクトコレクション変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // NewItems is cast item by item to DesignObject, so any other element type
                        // throws here.
                        foreach (DesignObject add in e.NewItems)
                        {
                            // Removing before adding means an object that is re-added, or reached
                            // again through Replace, never ends up with two handlers.
                            add.PropertyChanged -= DesignObject_PropertyChanged;
                            add.PropertyChanged += DesignObject_PropertyChanged;
                            //高速化シートオブジェクトと配置外オブジェクトを分ける
                            if (add.PlaceOnSheet == true)
                            {
                                // A null from CreateAreaShape leaves the object without a shape,
                                // so later lookups by its data find nothing.
                                var shape = CreateAreaShape(add);
                                if (shape != null)
                                {
                                    // The position is the object's index among on-sheet objects
                                    // only. Example: DesignObjects [A on, X off, B on] with B just
                                    // added gives on-sheet [A, B] and index 1; AreaShapes holds
                                    // [A], and count 1 is not above 1, so B is appended. Adding C
                                    // at position 0 gives index 0, and C is inserted before A.
                                    var nIndex = DesignObjects.Where(obj => obj.PlaceOnSheet == true).ToList().IndexOf(add);
                                    // Any index that is not below the shape count, including one
                                    // equal to the count, falls back to Add.
                                    if ((nIndex >= 0) && AreaShapes.Count > nIndex)
                                    {
                                        AreaShapes.Insert(nIndex, shape);
                                    }
                                    else
                                    {
                                        AreaShapes.Add(shape);
                                    }
                                }
                            }
                            else
                            {
                                // Off-sheet objects are placed the same way, counted only among
                                // objects whose PlaceOnSheet is false.
                                var shape = CreateOutShape(add);
                                if (shape != null)
                                {
                                    //追加されたオブジェクトが今追加して良いか確認
                                    var nIndex = DesignObjects.Where(obj => obj.PlaceOnSheet == false).ToList().IndexOf(add);
                                    if ((nIndex >= 0) && OutShapes.Count > nIndex)
                                    {
                                        OutShapes.Insert(nIndex, shape);
                                    }
                                    else
                                    {
                                        OutShapes.Add(shape);
                                    }
                                }
                            }
                        }
                    }
                    break;

                // Relative position settings are reset before the shape is removed; the Replace
                // branch does not make this call for its old items.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (DesignObject remove in e.OldItems)
                        {
                            //相対設定の初期化
                            InitRelativePosSettings(remove);
                            if (remove.PlaceOnSheet == true)
                            {
                                // RemoveEqualsData finds the shape by its data, and the object's
                                // current PlaceOnSheet decides which list is searched.
                                AreaShapes.RemoveEqualsData(remove);
                            }
                            else
                            {
                                OutShapes.RemoveEqualsData(remove);
                            }
                        }
                    }
                    break;

                // Old shapes are removed first, then control jumps to the Add branch, which
                // creates shapes for NewItems and subscribes to them.
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (DesignObject remove in e.OldItems)
                        {
                            if (remove.PlaceOnSheet == true)
                            {
                                AreaShapes.RemoveEqualsData(remove);
                            }
                            else
                            {
                                OutShapes.RemoveEqualsData(remove);
                            }
                        }
                    }
                    goto case NotifyCollectionChangedAction.Add;

                case NotifyCollectionChangedAction.Move:
                    // Only single-item moves are mirrored; a move of several items leaves the
                    // shape lists unchanged.
                    if (e.OldItems != null && e.OldItems.Count == 1)
                    {
                        // An item that is not a DesignObject becomes null, and the move is then
                        // ignored.
                        DesignObject oSource = e.OldItems[0] as DesignObject;
                        var nOldIdx = -1;
                        var nNewIdx = -1;

                        if (oSource != null)
                        {
                            //シートオブジェクトと配置外オブジェクトで処理を分ける
                            if (oSource.PlaceOnSheet == true)
                            {
                                // nOldIdx is the shape's current position in AreaShapes, found by
                                // data before anything is moved.
                                nOldIdx = AreaShapes.IndexOfEqualsData(oSource);
                                // The search runs only when the new position is not the last slot.
                                // Example: AreaShapes [A,B,C,D] with A moved to index 2 gives
                                // DesignObjects [B,C,A,D]; D is found at 3, which is reduced to 2,
                                // and Move(0,2) yields [B,C,A,D].
                                if (DesignObjects.Count > e.NewStartingIndex + 1)
                                {
                                    for (var i = (e.NewStartingIndex + 1); i < DesignObjects.Count; i++)
                                    {
                                        // Walks forward from the slot after the new position and
                                        // takes the first later object that already has an area
                                        // shape, so the moved shape lands just before that shape
                                        // and the off-sheet objects in between are skipped. If
                                        // none of them has an area shape, nNewIdx stays -1 and
                                        // nothing is moved.
                                        nNewIdx = AreaShapes.IndexOfEqualsData(DesignObjects[i]);
                                        if (nNewIdx >= 0)
                                        {
                                            break;
                                        }
                                    }
                                    // When moving forward, removing the source shifts the later
                                    // shapes back by one.
                                    if (nNewIdx > nOldIdx)
                                    {
                                        nNewIdx--;
                                    }
                                }
                                else
                                {
                                    // Example: [A,B,C] with A moved to index 2. DesignObjects
                                    // holds 3 items and 3 is not above 3, so nNewIdx is 2 and
                                    // Move(0,2) gives [B,C,A].
                                    nNewIdx = AreaShapes.Count - 1;
                                }

                                // A target of -1 from a failed search leaves AreaShapes as it is.
                                if ((nNewIdx >= 0) && (nOldIdx != nNewIdx))
                                {
                                    AreaShapes.Move(nOldIdx, nNewIdx);
                                }
                            }
                            else
                            {
                                // nOldIdx is the moved object's current position in OutShapes,
                                // found by its data.
                                nOldIdx = OutShapes.IndexOfEqualsData(oSource);
                                // nNewIdx starts at -1 and counts off-sheet objects up to and
                                // including NewStartingIndex, which gives the moved object's
                                // zero-based place among off-sheet objects. Example: [A on, X off,
                                // Y off] with Y moved to index 1 becomes [A, Y, X]; the count
                                // reaches 0 at Y, OutShapes [X, Y] gives nOldIdx 1, and Move(1,0)
                                // yields [Y, X].
                                for (var i = 0; i < DesignObjects.Count; i++)
                                {
                                    if (DesignObjects[i].PlaceOnSheet == false)
                                    {
                                        nNewIdx++;
                                    }
                                    if (i == e.NewStartingIndex)
                                    {
                                        break;
                                    }
                                }

                                if ((nNewIdx >= 0) && (nOldIdx != nNewIdx))
                                {
                                    OutShapes.Move(nOldIdx, nNewIdx);
                                }
                            }
                        }
                    }
                    break;

                // Both lists are rebuilt from DesignObjects in order, split by PlaceOnSheet in the
                // same way as the Add branch.
                case NotifyCollectionChangedAction.Reset:
                    // The area list goes through ClearAreaShape, while the off-sheet side clears
                    // m_oOutShapes directly.
                    ClearAreaShape();
                    m_oOutShapes.Clear();
                    foreach (DesignObject obj in DesignObjects)
                    {
                        //高速化シートオブジェクトと配置外オブジェクトを分ける
                        if (obj.PlaceOnSheet == true)
                        {
                            var shape = CreateAreaShape(obj);
                            if (shape != null)
                            {
                                AreaShapes.Add(shape);
                            }
                        }
                        else
                        {
                            var shape = CreateOutShape(obj);
                            if (shape != null)
                            {
                                OutShapes.Add(shape);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            // Skipped while EditingObjects is true, so changes made during an edit do not trigger
            // CheckObjectChanged from here.
            if (EditingObjects == false)
            {
                // オブジェクトリストに変更されたObjectOptionの設定値があればそれを更新する
                CheckObjectChanged();
            }
        }

        /// <summary>
        /// 選択オブジェクトのコレクション変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Mirrors the selection onto the selected-shape lists using shapes already in
            // AreaShapes or OutShapes; no shapes are created here, and a selected object without a
            // shape is left out.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (DesignObject oObj in e.NewItems)
                        {
                            //シートオブジェクトと配置外オブジェクトを分ける
                            if (oObj.PlaceOnSheet == true)
                            {
                                var shape = AreaShapes.GetShapeEqualsData(oObj);
                                if (shape != null)
                                {
                                    // The very shape instance from AreaShapes is added, so both
                                    // lists hold the same object.
                                    AreaSelectedShapes.Add(shape);
                                }
                            }
                            else
                            {
                                var shape = OutShapes.GetShapeEqualsData(oObj);
                                if (shape != null)
                                {
                                    OutSelectedShapes.Add(shape);
                                }
                            }
                        }
                    }
                    break;

                // Removal is by data, in the list picked by the object's current PlaceOnSheet.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (DesignObject oObj in e.OldItems)
                        {
                            //シートオブジェクトと配置外オブジェクトを分ける
                            if (oObj.PlaceOnSheet == true)
                            {
                                AreaSelectedShapes.RemoveEqualsData(oObj);
                            }
                            else
                            {
                                OutSelectedShapes.RemoveEqualsData(oObj);
                            }
                        }
                    }
                    break;

                // Old selections are dropped first; the jump below then selects the NewItems
                // through the Add branch.
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (DesignObject oObj in e.OldItems)
                        {
                            //シートオブジェクトと配置外オブジェクトを分ける
                            if (oObj.PlaceOnSheet == true)
                            {
                                AreaSelectedShapes.RemoveEqualsData(oObj);
                            }
                            else
                            {
                                OutSelectedShapes.RemoveEqualsData(oObj);
                            }
                        }
                    }
                    goto case NotifyCollectionChangedAction.Add;

                case NotifyCollectionChangedAction.Move:
                    // As with the object list, only single-item moves are mirrored.
                    if (e.OldItems != null && e.OldItems.Count == 1)
                    {
                        DesignObject oSource = e.OldItems[0] as DesignObject;
                        var nOldIdx = -1;
                        var nNewIdx = -1;

                        if (oSource != null)
                        {
                            //シートオブジェクトと配置外オブジェクトを分ける
                            if (oSource.PlaceOnSheet == true)
                            {
                                nOldIdx = AreaSelectedShapes.IndexOfEqualsData(oSource);
                                // When the new position is not the last slot, the target is the
                                // selected-shape index of the first later selected object that has
                                // a shape; otherwise the shape goes to the end of the list.
                                if (SelectedObjects.Count > e.NewStartingIndex + 1)
                                {
                                    for (var i = (e.NewStartingIndex + 1); i < SelectedObjects.Count; i++)
                                    {
                                        nNewIdx = AreaSelectedShapes.IndexOfEqualsData(SelectedObjects[i]);
                                        if (nNewIdx >= 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    nNewIdx = AreaSelectedShapes.Count - 1;
                                }

                                // A target of -1 leaves the selection order unchanged.
                                if ((nNewIdx >= 0) && (nOldIdx != nNewIdx))
                                {
                                    AreaSelectedShapes.Move(nOldIdx, nNewIdx);
                                }
                            }
                            else
                            {
                                nOldIdx = OutSelectedShapes.IndexOfEqualsData(oSource);
                                // Off-sheet selections use the same forward search as on-sheet
                                // ones, not the counting approach used for DesignObjects moves.
                                if (SelectedObjects.Count > e.NewStartingIndex + 1)
                                {
                                    for (var i = (e.NewStartingIndex + 1); i < SelectedObjects.Count; i++)
                                    {
                                        nNewIdx = OutSelectedShapes.IndexOfEqualsData(SelectedObjects[i]);
                                        if (nNewIdx >= 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    nNewIdx = OutSelectedShapes.Count - 1;
                                }

                                if ((nNewIdx >= 0) && (nOldIdx != nNewIdx))
                                {
                                    OutSelectedShapes.Move(nOldIdx, nNewIdx);
                                }
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset rebuilds both selected lists in SelectedObjects order from the
                    // existing shapes.
                    AreaSelectedShapes.Clear();
                    OutSelectedShapes.Clear();
                    foreach (DesignObject obj in SelectedObjects)
                    {
                        //シートオブジェクトと配置外オブジェクトを分ける
                        if (obj.PlaceOnSheet == true)
                        {
                            var shape = AreaShapes.GetShapeEqualsData(obj);
                            if (shape != null)
                            {
                                AreaSelectedShapes.Add(shape);
                            }
                        }
                        else
                        {
                            var shape = OutShapes.GetShapeEqualsData(obj);
                            if (shape != null)
                            {
                                OutSelectedShapes.Add(shape);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            // Recomputed after every change. SelectedGroupObjects_CollectionChanged also writes
            // IsSelectObject, so whichever of the two handlers runs last sets its value.
            IsSelectObject = SelectedObjects.HasObject;

            // CheckObjectsCollection runs only while EditingObjects is false.
            if (EditingObjects == false)
            {
                // 選択オブジェクトに変更されたObjectOptionの設定値があればそれを更新する
                CheckObjectsCollection();
            }
        }

        /// <summary>
        /// 選択グループのコレクション変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedGroupObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the selected groups, whatever its action, sets IsSelectChanged and
            // refreshes IsSelectObject from HasGroup.
            IsSelectChanged = true;
            IsSelectObject = SelectedGroupObjects.HasGroup;
            // DisplayTypeString is notified by name, so bindings re-read it after a group
            // selection change.
            NotifyPropertyChanged("DisplayTypeString");
        }

        /// <summary>
        /// プリンタ情報更新時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only PrinterModel and PrinterDpm are acted on; every other settings property is
            // ignored by this handler.
            switch (e.PropertyName)
            {
                case "PrinterModel":
                case "PrinterDpm":
                    // UpdateDpm runs before NotifyPrinterChanged, so the printer notification is
                    // raised only after the dpm update has finished.
                    UpdateDpm();
                    NotifyPrinterChanged();
                    break;

                default:
                    break;
            }
        }

        #endregion
    }
}
