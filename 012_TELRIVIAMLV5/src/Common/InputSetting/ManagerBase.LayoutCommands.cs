/*
 * Provides the layout commands for the selected input objects: aligning their edges, spacing them
 * evenly, changing their stacking order, changing the zoom, numbering the input order and toggling
 * whether that order is shown. Each command first checks its matching Can* property, then opens an
 * undo record, changes the objects or the display settings, and closes the record. Most commands
 * then call UpdateCanSendTo and UpdateEdit; the zoom, auto-order and input-order-display commands
 * call only UpdateEdit. Object commands record each object in an UndoObject opened by Begin and
 * closed by Commit, and act on GetSelectedObjects(EnumGetObjectCondition.Head). Display commands
 * capture DisplaySettings in a BufferItem before the change and hand it to RegisterUndoBufferItem
 * after the change. An exception in any command goes to HandleException and the command returns
 * EnumResult.Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// 入力操作共通の基底クラス
    /// </summary>
    public abstract partial class ManagerBase : TELRIVIA.MLV5.Common.Input.ManagerBase
    {
        #region UpdateChange
        /// <summary>
        /// オブジェクトグループ　「揃え」－「右寄せ」を実行するメソッド
        /// </summary>
        /// <returns>可能:[EnumResult.OK]  実行できない場合、[EnumResult.Error]</returns>
        public EnumResult AlignmentRight()
        {
            // If any step below throws, control jumps to the catch block, so UndoObject.Commit and
            // the refresh calls are skipped for that run.
            try
            {
                // When the CanAlignmentRight guard is false, the method returns before any undo
                // record is opened or any object is touched.
                if (!CanAlignmentRight)
                    return EnumResult.Error;

                // Undo操作登録
                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentRight"));

                // 選択中のオプジェクトを取得
                List<InputObject> lst = GetSelectedObjects(EnumGetObjectCondition.Head);

                // 回転後の右端のポジションの最大値を取得
                var w = from InputObject oItem in lst select oItem.RotatedLeft + oItem.RotatedWidth;
                // An empty selection returns Error here, before any object is moved.
                if (w.Count() == 0)
                    return EnumResult.Error;
                // nMax is the rightmost right edge after rotation. For example, objects at left 10
                // width 30 and left 50 width 20 have right edges 40 and 70, so nMax is 70.
                int nMax = w.Max();

                // 右寄せ対象になるものを抽出しLeftの値を入力値とする
                foreach (InputObject oInudtObj in lst)
                {
                    // 操作を追加
                    oUndoBuffer.Add(EnumObjectEditType.Edit, oInudtObj);

                    // Left is set to nMax minus the object's own width, so every right edge lands
                    // on nMax. With the example above, the first object moves to left 40 and the
                    // second stays at 50.
                    oInudtObj.RotatedLeft = nMax - oInudtObj.RotatedWidth;

                    // ヘッダーエリアの場合、移動履歴作成処理
                    if (!oInudtObj.IsRow)
                    {
                        // Only non-row objects take this path; they are cast to Input.Data.Input
                        // for ArrangeHeaderInputObject. The undo entry for the object was added
                        // before its coordinate changed.
                        ArrangeHeaderInputObject(oInudtObj as Input.Data.Input);
                    }

                }

                // ヘッダーエリアサイズの変更
                SetHeaderAreaSize();

                // Undo操作に登録
                UndoObject.Commit(oUndoBuffer);

                // テンキーメニューの有効/無効制御
                UpdateCanSendTo();

                // 編集作業
                UpdateEdit();

                // The header area size is recalculated once after all objects have moved, and only
                // then is the undo record committed.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // The exception is passed to HandleException with true as the second argument, the
                // same way as in every command here.
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトグループ　「揃え」－「左右均等」を実行するメソッド
        /// </summary>
        /// <returns>可能:[EnumResult.OK]  実行できない場合、[EnumResult.Error]</returns>
        public EnumResult AlignmentHorizontalUniform()
        {
            try
            {
                // When the CanAlignmentHorizontalUniform guard is false, nothing is recorded or
                // moved.
                if (!CanAlignmentHorizontalUniform)
                    return EnumResult.Error;

                // Undo操作登録
                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentHorizontalUniform"));

                // 選択中のオプジェクトを取得
                List<InputObject> lst = GetSelectedObjects(EnumGetObjectCondition.Head);

                // 最も左の右座標が最も小さいオブジェクトを取得
                InputObject oL = (from inputObject in lst orderby inputObject.RotatedLeft + inputObject.RotatedWidth select inputObject).FirstOrDefault();
                // oL is the object whose right edge is smallest. It stays in place as the left
                // anchor. FirstOrDefault returns null only when the selection is empty.
                if (oL == null)
                    return EnumResult.Error;
                // 最も右にある左座標が最も大きいオブジェクトを取得
                InputObject oR = (from inputObject in lst orderby inputObject.RotatedLeft descending select inputObject).FirstOrDefault();
                // oR is the object with the largest left edge and stays in place as the right
                // anchor. With a single selected object, oL and oR are the same object, so the
                // loop below moves nothing.
                if (oR == null)
                    return EnumResult.Error;

                // 回転後の幅を足し合わせ
                var w = from InputObject oItem in lst select oItem.RotatedWidth;
                if (w.Count() == 0)
                    return EnumResult.Error;
                // nCnt starts as the total width of all selected objects. Removing the two anchor
                // widths leaves the combined width of the objects that will be placed between the
                // anchors.
                int nCnt = w.Sum();
                // 最も左と右のオブジェクトの幅を差し引く
                nCnt -= oL.RotatedWidth + oR.RotatedWidth;

                // 配置する最小単位
                double dblDefineMargine = (double)(oR.RotatedLeft - (oL.RotatedLeft + oL.RotatedWidth) - nCnt) / (double)(lst.Count() - 1);

                // 均等配置対象になるものを抽出しLeftの値を入力値とする
                int nAddTotal = 0;
                // The margin is the free space between oL's right edge and oR's left edge, divided
                // by Count minus 1 gaps. Example: oL at 0 width 10, oR at 100 width 10, and middle
                // widths 20 and 10 give nCnt 30 and margin (100-10-30)/3 = 20. The middle objects
                // then land at 30 and 70, leaving gaps of 20. i counts the gaps placed so far, and
                // nAddTotal sums the widths of the middle objects already placed.
                int i = 1;
                // The middle objects are placed in order of their current left edge, so their
                // left-to-right order is kept. OrderBy sorts everything when enumeration starts,
                // so the RotatedLeft changes made inside the loop do not reorder it.
                var lstInputObjects = lst.OrderBy(oItem => oItem.RotatedLeft);
                // The two anchors are skipped through Equals, so they are neither moved nor
                // recorded in the undo buffer.
                foreach (InputObject oInudtObj in lstInputObjects)
                {
                    // 最も左と右は除外
                    if ((!oInudtObj.Equals(oL)) && (!oInudtObj.Equals(oR)))
                    {
                        // 操作を追加
                        oUndoBuffer.Add(EnumObjectEditType.Edit, oInudtObj);
                        // 最も左のオブジェクトの右座標＋均等配置の最小単位＋配置済みオブジェクトの幅
                        oInudtObj.RotatedLeft = oL.RotatedLeft + oL.RotatedWidth
                            + (int)Math.Round(dblDefineMargine * i++, MidpointRounding.ToEven) + nAddTotal;

                        // ヘッダーエリアの場合、移動履歴作成処理
                        if (!oInudtObj.IsRow)
                        {
                            ArrangeHeaderInputObject(oInudtObj as Input.Data.Input);
                        }

                        // The margin is rounded as a multiple, margin*i, rather than summed gap by
                        // gap, so rounding error does not build up across objects. ToEven rounding
                        // turns 2.5 into 2 and 3.5 into 4.
                        nAddTotal += oInudtObj.RotatedWidth;
                    }
                }

                // Undo操作に登録
                UndoObject.Commit(oUndoBuffer);

                // ヘッダーエリアサイズの変更
                SetHeaderAreaSize();

                // テンキーメニューの有効/無効制御
                UpdateCanSendTo();

                // 編集作業
                UpdateEdit();

                // In this command the undo record is committed before SetHeaderAreaSize. In
                // AlignmentRight and AlignmentBottom the order is reversed.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトグループ　「揃え」－「上寄せ」を実行するメソッド
        /// </summary>
        /// <returns>可能:[EnumResult.OK]  実行できない場合、[EnumResult.Error]</returns>
        public EnumResult AlignmentTop()
        {
            try
            {
                // When the CanAlignmentTop guard is false, the method returns Error without
                // changes.
                if (!CanAlignmentTop)
                    return EnumResult.Error;

                // Undo操作登録
                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentTop"));

                // 選択中のオプジェクトを取得
                List<InputObject> lst = GetSelectedObjects(EnumGetObjectCondition.Head);

                // 回転後の上座標の最小値を取得
                var w = from InputObject oItem in lst select oItem.RotatedTop;
                // An empty selection returns Error here.
                if (w.Count() == 0)
                    return EnumResult.Error;
                // nMin is the highest position, that is, the smallest RotatedTop among the
                // selected objects.
                int nMin = w.Min();

                // 上寄せ対象になるものを抽出しTopの値を入力値とする
                foreach (InputObject oInudtObj in lst)
                {
                    // 操作を追加
                    oUndoBuffer.Add(EnumObjectEditType.Edit, oInudtObj);

                    // Every object gets the same top regardless of its height, so the tops line up
                    // and the bottoms may differ.
                    oInudtObj.RotatedTop = nMin;

                    // ヘッダーエリアの場合、移動履歴作成処理
                    if (!oInudtObj.IsRow)
                    {
                        // Header-area objects are passed on after the move, as in the other
                        // alignment commands.
                        ArrangeHeaderInputObject(oInudtObj as Input.Data.Input);
                    }
                }

                // Undo操作に登録
                UndoObject.Commit(oUndoBuffer);

                // ヘッダーエリアサイズの変更
                SetHeaderAreaSize();

                // テンキーメニューの有効/無効制御
                UpdateCanSendTo();

                // 編集作業
                UpdateEdit();

                // OK is returned once the undo record is committed and the header size and edit
                // state are refreshed.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトグループ　「揃え」－「上下中央」を実行するメソッド
        /// </summary>
        /// <returns>可能:[EnumResult.OK]  実行できない場合、[EnumResult.Error]</returns>
        public EnumResult AlignmentVerticalCenter()
        {
            try
            {
                // When the CanAlignmentVerticalCenter guard is false, the method returns Error
                // without changes.
                if (!CanAlignmentVerticalCenter)
                    return EnumResult.Error;

                // Undo操作登録
                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentVerticalCenter"));

                // 選択中のオプジェクトを取得
                List<InputObject> lst = GetSelectedObjects(EnumGetObjectCondition.Head);

                // 回転後の上座標の最小値を取得
                var w = from InputObject oItem in lst select oItem.RotatedTop;
                // An empty selection returns Error before the bounds are computed.
                if (w.Count() == 0)
                    return EnumResult.Error;
                // nMin and nMax bound the vertical extent of the whole selection.
                int nMin = w.Min();

                // 回転後の下座標の最大値取得
                var e = from InputObject oItem in lst select oItem.RotatedTop + oItem.RotatedHeight;
                // This second count sees the same list as the first, so it cannot fail if the
                // first passed.
                if (e.Count() == 0)
                    return EnumResult.Error;
                // nMax is the lowest bottom edge among the selected objects.
                int nMax = e.Max();

                // 注目配置要素を中央に配置させるための計算
                foreach (InputObject oCenInputObj in lst)
                {
                    // 操作を追加
                    oUndoBuffer.Add(EnumObjectEditType.Edit, oCenInputObj);

                    // Each object is centred on the midpoint of the selection's extent. Example:
                    // nMin 10, nMax 110 and height 30 give 10 + 50 - 15 = 45. Integer division
                    // drops the half unit, so height 31 also gives 45.
                    int sTop = nMin + ((nMax - nMin) / 2) - (oCenInputObj.RotatedHeight / 2);
                    // A negative result is clamped to 0. An object clamped this way is no longer
                    // centred.
                    if (sTop < 0)
                        sTop = 0;

                    // The top is assigned only after any clamping.
                    oCenInputObj.RotatedTop = sTop;

                    // ヘッダーエリアの場合、移動履歴作成処理
                    if (!oCenInputObj.IsRow)
                    {
                        // Header-area objects are passed to ArrangeHeaderInputObject after their
                        // move.
                        ArrangeHeaderInputObject(oCenInputObj as Input.Data.Input);
                    }
                }

                // Undo操作に登録
                UndoObject.Commit(oUndoBuffer);

                // ヘッダーエリアサイズの変更
                SetHeaderAreaSize();

                // テンキーメニューの有効/無効制御
                UpdateCanSendTo();

                // 編集作業
                UpdateEdit();

                // OK is returned after the commit and refresh calls.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトグループ　「揃え」－「下寄せ」を実行するメソッド
        /// </summary>
        /// <returns>可能:[EnumResult.OK]  実行できない場合、[EnumResult.Error]</returns>
        public EnumResult AlignmentBottom()
        {
            try
            {
                // When the CanAlignmentBottom guard is false, the method returns Error without
                // changes.
                if (!CanAlignmentBottom)
                    return EnumResult.Error;

                // Undo操作登録
                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentBottom"));

                // 選択中のオプジェクトを取得
                List<InputObject> lst = GetSelectedObjects(EnumGetObjectCondition.Head);

                // 回転後の下座標の最大値を取得
                var w = from InputObject oItem in lst select oItem.RotatedTop + oItem.RotatedHeight;
                // An empty selection returns Error here.
                if (w.Count() == 0)
                    return EnumResult.Error;
                // nMax is the lowest bottom edge after rotation.
                int nMax = w.Max();

                // 下寄せ対象になるものを抽出しTopの値を入力値とする
                foreach (InputObject oInudtObj in lst)
                {
                    // 操作を追加
                    oUndoBuffer.Add(EnumObjectEditType.Edit, oInudtObj);

                    // Top is set to nMax minus the object's own height, so every bottom edge lands
                    // on nMax. For example, nMax 120 and height 40 give top 80.
                    oInudtObj.RotatedTop = nMax - oInudtObj.RotatedHeight;

                    // ヘッダーエリアの場合、移動履歴作成処理
                    if (!oInudtObj.IsRow)
                    {
                        // Header-area objects are passed on after the move.
                        ArrangeHeaderInputObject(oInudtObj as Input.Data.Input);
                    }
                }

                // ヘッダーエリアサイズの変更
                SetHeaderAreaSize();

                // Undo操作に登録
                UndoObject.Commit(oUndoBuffer);

                // テンキーメニューの有効/無効制御
                UpdateCanSendTo();

                // 編集作業
                UpdateEdit();

                // As in AlignmentRight, the header size is updated before the commit here.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトグループ　「揃え」－「上下均等」を実行するメソッド
        /// </summary>
        /// <returns>可能:[EnumResult.OK]  実行できない場合、[EnumResult.Error]</returns>
        public EnumResult AlignmentVerticalUniform()
        {
            try
            {
                // When the CanAlignmentVerticalUniform guard is false, the method returns Error
                // without changes.
                if (!CanAlignmentVerticalUniform)
                    return EnumResult.Error;

                // Undo操作登録
                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentVerticalUniform"));

                // 選択中のオプジェクトを取得
                List<InputObject> lst = GetSelectedObjects(EnumGetObjectCondition.Head);

                // 最も上にある下座標が最も小さいオブジェクトを取得
                InputObject oU = (from inputObject in lst orderby inputObject.RotatedTop + inputObject.RotatedHeight select inputObject).FirstOrDefault();
                // oU is the object whose bottom edge is smallest and stays fixed as the top
                // anchor. It is null only for an empty selection.
                if (oU == null)
                    return EnumResult.Error;
                // 最も下にある上座標が最も大きいオブジェクトを取得
                InputObject oD = (from inputObject in lst orderby inputObject.RotatedTop descending select inputObject).FirstOrDefault();
                // oD is the object with the largest top and stays fixed as the bottom anchor. One
                // selected object serves as both anchors, so the loop moves nothing.
                if (oD == null)
                    return EnumResult.Error;

                // 回転後の高さを足し合わせ
                var w = from InputObject oItem in lst select oItem.RotatedHeight;
                if (w.Count() == 0)
                    return EnumResult.Error;
                // nCnt becomes the combined height of the objects between the anchors once the two
                // anchor heights are subtracted.
                int nCnt = w.Sum();
                // 最も上と下のオブジェクトの高さを差し引く
                nCnt -= oU.RotatedHeight + oD.RotatedHeight;

                // 配置する最小単位
                double dblDefineMargine = (double)(oD.RotatedTop - (oU.RotatedTop + oU.RotatedHeight) - nCnt) / (double)(lst.Count() - 1);

                // 均等配置対象になるものを抽出しTopの値を入力値とする
                int nAddTotal = 0;
                // The vertical margin is the free space between oU's bottom and oD's top, divided
                // by Count minus 1 gaps. Example: oU at 0 height 10, oD at 200 height 10, and
                // middle heights 30 and 40 give (200-10-70)/3 = 40, so the middle tops become 50
                // and 120.
                int i = 1;
                // The middle objects are placed in order of their current top. The sort is taken
                // once when enumeration begins, so moving them inside the loop does not change the
                // order.
                var lstInputObjects = lst.OrderBy(oItem => oItem.RotatedTop);
                // The anchors are skipped and get no undo entry.
                foreach (InputObject oInudtObj in lstInputObjects)
                {
                    // 最も上と下は除外
                    if ((!oInudtObj.Equals(oU)) && (!oInudtObj.Equals(oD)))
                    {
                        // 操作を追加
                        oUndoBuffer.Add(EnumObjectEditType.Edit, oInudtObj);

                        // 最も上のオブジェクトの下座標＋均等配置の最小単位＋配置済みオブジェクトの高さ
                        oInudtObj.RotatedTop = oU.RotatedTop + oU.RotatedHeight
                            + (int)Math.Round(dblDefineMargine * i++, MidpointRounding.ToEven) + nAddTotal;

                        // ヘッダーエリアの場合、移動履歴作成処理
                        if (!oInudtObj.IsRow)
                        {
                            // Header-area objects are passed on after each move.
                            ArrangeHeaderInputObject(oInudtObj as Input.Data.Input);
                        }

                        // The accumulated height pushes each next object below the ones already
                        // placed. As horizontally, rounding margin*i keeps the rounding error from
                        // building up.
                        nAddTotal += oInudtObj.RotatedHeight;
                    }
                }

                // Undo操作に登録
                UndoObject.Commit(oUndoBuffer);

                // ヘッダーエリアサイズの変更
                SetHeaderAreaSize();

                // テンキーメニューの有効/無効制御
                UpdateCanSendTo();

                // 編集作業
                UpdateEdit();

                // The header size is updated after the commit, as in the horizontal version.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 最前面に送るメソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult SendToTopLayer()
        {
            try
            {
                // When the CanSendToTopLayer guard is false, the method returns Error without
                // changes.
                if (!CanSendToTopLayer)
                    return EnumResult.Error;

                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.SendToTopLayer"));

                // Only the selected objects are reordered here; RenumberZOrder receives each one
                // in turn.
                var selectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
                // Objects are processed from lowest to highest ZOrder, so the object that was
                // already highest is the last to be given int.MaxValue.
                foreach (var selObjItem in selectedObjects.OrderBy(oObject => oObject.ZOrder))
                {
                    oUndoBuffer.Add(EnumObjectEditType.Edit, selObjItem);
                    // int.MaxValue exceeds any ZOrder, and RenumberZOrder is then called with
                    // false to settle the collection around this object.
                    selObjItem.ZOrder = int.MaxValue;
                    InputSettings.InputObjects.RenumberZOrder(selObjItem, false);
                }

                // All selected objects share one undo record, so a single undo reverses the whole
                // move.
                UndoObject.Commit(oUndoBuffer);

                UpdateCanSendTo();
                // 編集作業
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 前面に送るメソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult SendToFrontLayer()
        {
            try
            {
                // When the CanSendToFrontLayer guard is false, the method returns Error without
                // changes.
                if (!CanSendToFrontLayer)
                    return EnumResult.Error;

                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.SendToFrontLayer"));

                var selectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
                // Objects are processed from highest to lowest ZOrder, so the upper object is
                // raised before the one below it.
                foreach (var selObjItem in selectedObjects.OrderByDescending(oObject => oObject.ZOrder))
                {
                    oUndoBuffer.Add(EnumObjectEditType.Edit, selObjItem);
                    // Each object moves up by exactly one step; RenumberZOrder is called with
                    // false, as for the top-layer command.
                    selObjItem.ZOrder = selObjItem.ZOrder + 1;
                    InputSettings.InputObjects.RenumberZOrder(selObjItem, false);
                }

                UndoObject.Commit(oUndoBuffer);

                UpdateCanSendTo();
                // 編集作業
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 背面に送るメソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult SendToBackLayer()
        {
            try
            {
                // When the CanSendToBackLayer guard is false, the method returns Error without
                // changes.
                if (!CanSendToBackLayer)
                    return EnumResult.Error;

                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.SendToBackLayer"));

                var selectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
                // Objects are processed from lowest to highest ZOrder, so the lower object is
                // lowered first.
                foreach (var selObjItem in selectedObjects.OrderBy(oObject => oObject.ZOrder))
                {
                    // Objects already at ZOrder 0 are skipped and get no undo entry, so the order
                    // never goes below 0 here.
                    if (selObjItem.ZOrder > 0)
                    {
                        oUndoBuffer.Add(EnumObjectEditType.Edit, selObjItem);
                        selObjItem.ZOrder = selObjItem.ZOrder - 1;
                        // Lowering calls RenumberZOrder with true, as does sending to the lowest
                        // layer.
                        InputSettings.InputObjects.RenumberZOrder(selObjItem, true);
                    }
                }

                UndoObject.Commit(oUndoBuffer);

                UpdateCanSendTo();
                // 編集作業
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 最背面に送るメソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult SendToLowestLayer()
        {
            try
            {
                // When the CanSendToLowestLayer guard is false, the method returns Error without
                // changes.
                if (!CanSendToLowestLayer)
                    return EnumResult.Error;

                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.SendToLowestLayer"));

                var selectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
                // Objects are processed from highest to lowest ZOrder, so the object that was
                // originally lowest is the last to be set to 0.
                foreach (var selObjItem in selectedObjects.OrderByDescending(oObject => oObject.ZOrder))
                {
                    oUndoBuffer.Add(EnumObjectEditType.Edit, selObjItem);
                    // ZOrder 0 is the bottom value that SendToBackLayer also refuses to go below.
                    selObjItem.ZOrder = 0;
                    InputSettings.InputObjects.RenumberZOrder(selObjItem, true);
                }

                UndoObject.Commit(oUndoBuffer);

                UpdateCanSendTo();
                // 編集作業
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 拡大メソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult ZoomUp()
        {
            try
            {
                // When the CanZoomUp guard is false, the method returns Error without changes.
                if (!CanZoomUp)
                    return EnumResult.Error;

                // The undo item captures DisplaySettings before Zoom changes. It is registered
                // only if the zoom actually changes.
                BufferItem undoVal = CreateBufferItem(TypeName, GetBaseString("UndoOperation.ZoomUp"));
                undoVal.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.DisplaySettings, IsInputActive));

                // 最大値を超える場合は最大値
                int updateZoom;
                // Zoom goes up in steps of 10 and is capped at 200. For example, 195 becomes 200,
                // and 200 stays 200.
                if ((InputSettings.DisplaySettings.Zoom + 10) > 200)
                    updateZoom = 200;
                else
                    updateZoom = InputSettings.DisplaySettings.Zoom + 10;

                // An unchanged zoom returns Cancel, and the prepared undo item is never
                // registered.
                if (InputSettings.DisplaySettings.Zoom != updateZoom)
                    InputSettings.DisplaySettings.Zoom = updateZoom;
                else
                    return EnumResult.Cancel;

                // The undo item is registered only after the new zoom has been set.
                RegisterUndoBufferItem(undoVal);

                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 縮小メソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult ZoomDown()
        {
            try
            {
                // When the CanZoomDown guard is false, the method returns Error without changes.
                if (!CanZoomDown)
                    return EnumResult.Error;

                // As in ZoomUp, the settings are captured before the change.
                BufferItem undoVal = CreateBufferItem(TypeName, GetBaseString("UndoOperation.ZoomDown"));
                undoVal.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.DisplaySettings, IsInputActive));

                // 最小値を下回る場合は最小値
                int updateZoom;
                // Zoom goes down in steps of 10 with a floor of 10. For example, 15 becomes 10,
                // and 10 stays 10, which leads to Cancel below.
                if ((InputSettings.DisplaySettings.Zoom - 10) < 10)
                    updateZoom = 10;
                else
                    updateZoom = InputSettings.DisplaySettings.Zoom - 10;

                if (InputSettings.DisplaySettings.Zoom != updateZoom)
                    InputSettings.DisplaySettings.Zoom = updateZoom;
                else
                    return EnumResult.Cancel;

                RegisterUndoBufferItem(undoVal);

                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 比率変更メソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult UpdateZoom(int nValue)
        {
            try
            {
                // When the CanUpdateZoom guard is false, the method returns Error without changes.
                if (!CanUpdateZoom)
                    return EnumResult.Error;

                BufferItem undoVal = CreateBufferItem(TypeName, GetBaseString("UndoOperation.UpdateZoom"));
                undoVal.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.DisplaySettings, IsInputActive));

                // nValue is assigned as given, with none of the 10–200 clamping that ZoomUp and
                // ZoomDown apply. Passing the current zoom returns Cancel without registering
                // undo.
                if (InputSettings.DisplaySettings.Zoom != nValue)
                    InputSettings.DisplaySettings.Zoom = nValue;
                else
                    return EnumResult.Cancel;

                RegisterUndoBufferItem(undoVal);

                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// ガイド表示メソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult ShowAllObject()
        {
            try
            {
                // When the CanShowAllObject guard is false, the method returns Error without
                // changes.
                if (!CanShowAllObject)
                    return EnumResult.Error;

                BufferItem undoVal = CreateBufferItem(TypeName, GetBaseString("UndoOperation.ShowAllObject"));
                undoVal.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.DisplaySettings, IsInputActive));

                // キャンバスサイズ
                System.Windows.Size oScrollViewerSzie = new System.Windows.Size(InputViewBase.scvCanvas.ActualWidth, InputViewBase.scvCanvas.ActualHeight);
                // The visible scroll viewer, the grid control and the page size are compared to
                // find a zoom that fits.
                System.Windows.Size oGridSzie = new System.Windows.Size(InputViewBase.grdCtrl.ActualWidth, InputViewBase.grdCtrl.ActualHeight);
                // CanvasW and CanvasH from DisplaySettings give the page size at 100 percent.
                System.Windows.Size oPageSzie = new System.Windows.Size(InputSettings.DisplaySettings.CanvasW, InputSettings.DisplaySettings.CanvasH);

                // GridSpliterのボーダーの太さ分を考慮する
                double dblRowWidthTotal = InputViewBase.GetRowWidthTotal();

                // dblH is the ratio of viewer height to page height. A non-positive page height
                // falls back to 1, meaning 100 percent.
                double dblH;
                if (oPageSzie.Height <= 0)
                    dblH = 1;
                else
                    dblH = oScrollViewerSzie.Height / oPageSzie.Height;
                // dblW is the matching ratio for width, with the same fallback.
                double dblW;
                if (oPageSzie.Width <= 0)
                    dblW = 1;
                else
                    dblW = oScrollViewerSzie.Width / oPageSzie.Width;
                // dblW2 compares the grid width with the total row width from GetRowWidthTotal,
                // falling back to 1 when that total is not positive.
                double dblW2;
                if (dblRowWidthTotal <= 0)
                    dblW2 = 1;
                else
                    dblW2 = oGridSzie.Width / dblRowWidthTotal;

                // The smallest of the three ratios is used so that the page fits both ways and the
                // rows fit the grid.
                double dblResult = dblH;
                if (dblW < dblResult)
                    dblResult = dblW;
                if (dblW2 < dblResult)
                    dblResult = dblW2;

                // The ratio becomes a percentage rounded up. For example, 0.734 gives 74, which
                // can be slightly larger than an exact fit.
                int updateZoom = (int)Math.Ceiling(dblResult * 100);

                // 最小値を下回る場合は限界値を使用
                if (updateZoom < 10)
                {
                    // Below 10 percent, a warning is shown and the zoom is clamped to 10.
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ZoomRangeMinOverError"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                    updateZoom = 10;
                }
                // 最大値を超える場合は限界値を使用
                else if (updateZoom > 200)
                {
                    // Above 200 percent, a warning is shown and the zoom is clamped to 200.
                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ZoomRangeMaxOverError"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                    updateZoom = 200;
                }

                // Unlike the step commands, the zoom is assigned and undo is registered even when
                // the value equals the current zoom.
                InputSettings.DisplaySettings.Zoom = updateZoom;

                RegisterUndoBufferItem(undoVal);

                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 自動指示メソッド
        /// </summary>
        /// <returns></returns>
        public EnumResult AutoInputOrder()
        {
            try
            {
                // When the CanAutoInputOrder guard is false, the method returns Error without
                // changes.
                if (!CanAutoInputOrder)
                    return EnumResult.Error;

                UndoObject oUndoBuffer = UndoObject.Begin(GetBaseString("UndoOperation.AutoInputOrder"));

                // 入力順を自動設定する
                int nOrder = 1;
                // 入力可能オブジェクトに処理（繰返しも含む）
                var existObjects = from existObject in InputSettings.InputObjects
                                   where existObject.HasInputOrder == true && existObject.IsRow == false
                                   orderby existObject.RotatedTop, existObject.RotatedLeft
                                   select existObject;
                // Non-row objects that take an input order are numbered from 1, top to bottom and
                // then left to right.
                foreach (InputObject obj in existObjects)
                {
                    obj.InputOrder = nOrder;
                    nOrder++;
                }
                // 行に含まれているオブジェクトを精査
                var allRowObjects = from rowObject in InputSettings.InputObjects
                                    where rowObject.HasInputOrder == true && rowObject.IsRow == true
                                    orderby rowObject.InputOrder
                                    select rowObject;
                // Row objects are numbered after all non-row objects, keeping their previous
                // relative InputOrder. Example: three non-row objects get 1 to 3, and two row
                // objects get 4 and 5.
                foreach (InputObject obj in allRowObjects)
                {
                    obj.InputOrder = nOrder;
                    nOrder++;
                }

                UndoObject.Commit(oUndoBuffer);

                this.UpdateEdit();

                // The handler is copied to a local before the null check, so it cannot become null
                // between the check and the call.
                var handler = SortItemViewRequestUpdate;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 入力順表示を変更する
        /// </summary>
        /// <returns></returns>
        public EnumResult ShowInputOrder()
        {
            try
            {
                // When the CanShowInputOrder guard is false, the method returns Error without
                // changes.
                if (!CanShowInputOrder)
                    return EnumResult.Error;

                BufferItem undoVal = CreateBufferItem(TypeName, GetBaseString("UndoOperation.ShowInputOrder"));
                undoVal.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.DisplaySettings, IsInputActive));

                // IsInputOrder is flipped on each call. The settings captured just before the flip
                // are what undo restores.
                InputSettings.DisplaySettings.IsInputOrder = (InputSettings.DisplaySettings.IsInputOrder == false);

                RegisterUndoBufferItem(undoVal);

                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }
        #endregion

    }
}
