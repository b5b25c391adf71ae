/*
 * Edits the layout of an input format: moves objects with the cursor keys, moves input items
 * between the header canvas and the row grid, reorders rows, resizes objects and line endpoints
 * with the mouse, and aligns objects. Editing methods open an undo group, record each object with
 * Add before changing it, then commit. Most then recalculate the header area size and call
 * UpdateCanSendTo and UpdateEdit. The arrange methods disable selection processing and batch
 * canvas and grid updates, ending the batch in finally; all failures go through HandleException
 * and return false or EnumResult.Error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Input;
using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;
using MessageBox = TELRIVIA.MLV5.Controls.MessageBoxBase;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    // インプットフォーマット設定共通機能
    public abstract partial class ManagerBase : TELRIVIA.MLV5.Common.Input.ManagerBase
    {
        #region 印字定義工程フォーマット オブジェクト操作
        // カーソルキーによるオブジェクト移動
        public bool MoveObjectKey(Key MoveKey, bool bCtrl)
        {
            // Returns false when the move is not allowed, when a right or down move would pass
            // 9999, or on an exception; otherwise true, even if no object moved. Without Ctrl the
            // step snaps the selection to the grid; with Ctrl it is one unit.
            try
            {
                if (CanMoveObjectKey == false) return false;

                // Objects selected under the Head condition; with Ctrl held and an empty list,
                // nothing moves and true is returned.
                List<TELRIVIA.MLV5.Common.Input.Data.InputObject> oList = GetSelectedObjects(EnumGetObjectCondition.Head);

                // The undo group is opened first but committed only if at least one object was
                // recorded.
                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.MoveObjectKey"));

                // One-unit step, kept only when Ctrl is held.
                int nGridSpace = 1;
                switch (MoveKey)
                {
                    case Key.Left:
                        if (!bCtrl)
                        {
                            // The object with the smallest RotatedLeft sets the step from its X
                            // remainder: with GridSpace 10 and X 37 the step is 7, so that object
                            // lands on 30. X 40 gives 0, replaced by a full step of 10. The same
                            // step is used for every object, so their spacing is kept unless
                            // clamping applies.
                            nGridSpace = oList.OrderBy(oObject => oObject.RotatedLeft).FirstOrDefault().X % InputSettings.DisplaySettings.GridSpace;
                            if (nGridSpace == 0) nGridSpace = InputSettings.DisplaySettings.GridSpace;
                        }
                        foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                        {
                            // Objects already at 0 are skipped and not recorded; objects closer to
                            // 0 than the step are clamped to 0, which can change their spacing to
                            // the others.
                            if (oItem.RotatedLeft > 0)
                            {
                                oUndo.Add(EnumObjectEditType.Edit, oItem);
                                if (oItem.RotatedLeft - nGridSpace < 0) oItem.RotatedLeft = 0;
                                else oItem.RotatedLeft -= nGridSpace;
                                // Text objects are passed to ArrangeHeaderInputObject after each
                                // position change.
                                if (oItem.InputObjectType == EnumInputObjectType.Text) ArrangeHeaderInputObject(oItem as TELRIVIA.MLV5.Common.Input.Data.Input);
                            }
                        }
                        break;
                    case Key.Up:
                        if (!bCtrl)
                        {
                            // Same snapping as the left case, using the topmost object's Y
                            // remainder.
                            nGridSpace = oList.OrderBy(oObject => oObject.RotatedTop).FirstOrDefault().Y % InputSettings.DisplaySettings.GridSpace;
                            if (nGridSpace == 0) nGridSpace = InputSettings.DisplaySettings.GridSpace;
                        }
                        foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                        {
                            // Objects already at the top edge are skipped, and others are clamped
                            // to 0 as in the left case.
                            if (oItem.RotatedTop > 0)
                            {
                                oUndo.Add(EnumObjectEditType.Edit, oItem);
                                if (oItem.RotatedTop - nGridSpace < 0) oItem.RotatedTop = 0;
                                else oItem.RotatedTop -= nGridSpace;
                                if (oItem.InputObjectType == EnumInputObjectType.Text) ArrangeHeaderInputObject(oItem as TELRIVIA.MLV5.Common.Input.Data.Input);
                            }
                        }
                        break;
                    case Key.Right:
                        if (!bCtrl)
                        {
                            var oEdge = oList.OrderByDescending(oObject => oObject.RotatedLeft + oObject.RotatedWidth).FirstOrDefault();
                            // The step brings the object with the largest right edge up to the
                            // next grid line: with GridSpace 10 and X + Width 43, the step is 10 -
                            // 3 = 7, so the edge reaches 50. An edge already on a line, such as
                            // 40, gives a full step of 10.
                            nGridSpace = InputSettings.DisplaySettings.GridSpace - ((oEdge.X + oEdge.Width) % InputSettings.DisplaySettings.GridSpace);
                            if (nGridSpace == 0) nGridSpace = InputSettings.DisplaySettings.GridSpace;
                        }
                        foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                        {
                            // All objects are checked before any is moved, so either the whole
                            // selection moves or none does. On failure a warning is shown and
                            // false is returned with the undo group left uncommitted.
                            if (oItem.RotatedLeft + nGridSpace + oItem.RotatedWidth > 9999)
                            {
                                MessageBox.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return false;
                            }
                        }
                        // Unlike the left and up cases, every object is recorded and moved.
                        foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oItem);
                            oItem.RotatedLeft += nGridSpace;
                            if (oItem.InputObjectType == EnumInputObjectType.Text) ArrangeHeaderInputObject(oItem as TELRIVIA.MLV5.Common.Input.Data.Input);
                        }
                        break;
                    case Key.Down:
                        if (!bCtrl)
                        {
                            var oEdge = oList.OrderByDescending(oObject => oObject.RotatedTop + oObject.RotatedHeight).FirstOrDefault();
                            // Mirrors the right case on the bottom edge: Y + Height 58 with
                            // GridSpace 10 gives a step of 2.
                            nGridSpace = InputSettings.DisplaySettings.GridSpace - ((oEdge.Y + oEdge.Height) % InputSettings.DisplaySettings.GridSpace);
                            if (nGridSpace == 0) nGridSpace = InputSettings.DisplaySettings.GridSpace;
                        }
                        foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                        {
                            // Vertical limit of 9999, checked for every object before any moves.
                            if (oItem.RotatedTop + nGridSpace + oItem.RotatedHeight > 9999)
                            {
                                MessageBox.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), MessageBoxButton.OK, null, "#AppName#");
                                return false;
                            }
                        }
                        foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oItem);
                            oItem.RotatedTop += nGridSpace;
                            if (oItem.InputObjectType == EnumInputObjectType.Text) ArrangeHeaderInputObject(oItem as TELRIVIA.MLV5.Common.Input.Data.Input);
                        }
                        break;
                }
                // Runs only when something was recorded, so a left or up press with every object
                // already at 0 commits nothing and leaves the edit state untouched.
                if (oUndo.UndoObjectInfos.Count() > 0)
                {
                    SetHeaderAreaSize();

                    // Scrolls to the object with the largest bottom edge, ties broken by the
                    // largest right edge, so the far corner of the moved selection stays visible.
                    TELRIVIA.MLV5.Common.Input.Data.InputObject oShowObject = oList.OrderByDescending(oItem => oItem.RotatedTop + oItem.RotatedHeight).ThenByDescending(oItem => oItem.RotatedLeft + oItem.RotatedWidth).FirstOrDefault();
                    if (oShowObject != null)
                        InputViewBase.ShowObject(oShowObject);

                    UpdateCanSendTo();
                    UndoObject.Commit(oUndo);
                    UpdateEdit();
                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure, including one part-way through the loop, reports through
                // HandleException and returns false without committing the undo group.
                HandleException(e, true);
                return false;
            }
        }
        #endregion

        #region フォーマット定義画面オブジェクト移動
        /// <summary>
        /// Moves the selected header input items into the row grid and places them after the
        /// existing rows.
        /// </summary>
        public EnumResult ArrangeInpMoveToRow()
        {
            // Set only after the guard passes, so finally ends only the initialisation and data
            // update that were begun.
            bool bBegin = false;

            try
            {
                if (CanArrangeInpMoveToRow == false) return EnumResult.Error;

                bBegin = true;
                // Selection handling is suspended and the canvas and grid are batched until
                // finally, so intermediate states are not redrawn or reselected.
                InputViewBase.CanSelectProcess = false;
                InputViewBase.cnvHead.BeginInit();
                InputViewBase.grdCtrl.BeginInit();
                InputViewBase.grdCtrl.BeginDataUpdate();

                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.ArrangeInpMoveToRow"));
                // Items of other types in the selection are skipped by the type test below.
                List<TELRIVIA.MLV5.Common.Input.Data.InputObject> oList = GetSelectedObjects(EnumGetObjectCondition.InputHead);

                foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject _oItem in oList)
                {
                    if (_oItem is TELRIVIA.MLV5.Common.Input.Data.Input)
                    {
                        TELRIVIA.MLV5.Common.Input.Data.Input oItem = _oItem as TELRIVIA.MLV5.Common.Input.Data.Input;
                        oUndo.Add(EnumObjectEditType.Edit, oItem);
                        oItem.IsRow = true;
                        // Each item is given the current maximum order plus one and the orders are
                        // renumbered at once, so several selected items end up last in selection
                        // order.
                        oItem.InputOrder = InputSettings.InputObjects.GetInputOrderMaximun() + 1;
                        InputSettings.InputObjects.RenumberInputOrder();
                        // Z order 0 is a placeholder; RenumberZOrder after the loop compacts the
                        // values for all objects.
                        oItem.ZOrder = 0;
                        //ヘッダーエリアのサイズと印字位置を明細表のサイズに合わせて変更
                        SetInputColumnSize(oItem, true);
                        // Both the input column and the edit-display column are resized to fit the
                        // grid before MoveArea relocates the control.
                        SetInputEditDisplayColumnSize(oItem, true);
                        InputViewBase.MoveArea(oItem);
                    }
                }
                InputSettings.InputObjects.RenumberZOrder();
                // The grid rows are re-sorted once, after every item has its new InputOrder.
                MLV5.Common.InputSetting.Library.RowAreaSort(InputViewBase.grdCtrl);

                SetHeaderAreaSize();

                UndoObject.Commit(oUndo);

                UpdateCanSendTo();
                UpdateEdit();

                if (this.SortItemViewRequestUpdate != null)
                    this.SortItemViewRequestUpdate(this, EventArgs.Empty);

                // 印字定義工程設定時のテスト印字情報をクリア
                if (Manager.App.ApplicationType == App.EnumApplicationType.MLDesign)
                    Manager.Print.ResetPreviousTestPrintParam();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
            finally
            {
                // Runs on success, error and early return alike, restoring selection processing
                // and closing the batch opened above.
                if (bBegin == true)
                {
                    InputViewBase.CanSelectProcess = true;
                    InputViewBase.cnvHead.EndInit();
                    InputViewBase.grdCtrl.EndInit();
                    InputViewBase.grdCtrl.EndDataUpdate();
                }
            }
        }

        /// <summary>
        /// Reorders the selected row items by giving each the InputOrder of oObject, the row they
        /// were dropped on.
        /// </summary>
        public EnumResult ArrangeInpMoveRowToRow(TELRIVIA.MLV5.Common.Input.Data.InputObject oObject)
        {
            bool bBegin = false;

            try
            {
                if (CanArrangeInpMoveRowToRow == false) return EnumResult.Error;

                bBegin = true;
                InputViewBase.CanSelectProcess = false;
                InputViewBase.cnvHead.BeginInit();
                InputViewBase.grdCtrl.BeginInit();
                InputViewBase.grdCtrl.BeginDataUpdate();

                List<TELRIVIA.MLV5.Common.Input.Data.InputObject> oList = GetSelectedObjects(EnumGetObjectCondition.InputRow);
                // Dropping a single row on itself returns Cancel without an undo group; the
                // finally block still closes the batch because bBegin is already true.
                if (oList.Count == 1 && oObject.Equals(oList[0])) return EnumResult.Cancel;

                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.ArrangeInpMoveRowToRow"));

                foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                {
                    oUndo.Add(EnumObjectEditType.Edit, oItem);
                    // Moving up, for example from order 5 onto a row at order 2, renumbers around
                    // the moved item. Moving down, for example from 1 onto 4, renumbers around the
                    // target instead.
                    if (oItem.InputOrder > oObject.InputOrder)
                    {
                        oItem.InputOrder = oObject.InputOrder;
                        InputSettings.InputObjects.RenumberInputOrderDsc(oItem);
                    }
                    else
                    {
                        oItem.InputOrder = oObject.InputOrder;
                        InputSettings.InputObjects.RenumberInputOrderDsc(oObject);
                    }
                }
                // Only row order changes here, so the header area size and send-to state are not
                // recalculated.
                MLV5.Common.InputSetting.Library.RowAreaSort(InputViewBase.grdCtrl);
                UndoObject.Commit(oUndo);

                UpdateEdit();

                if (this.SortItemViewRequestUpdate != null)
                    this.SortItemViewRequestUpdate(this, EventArgs.Empty);

                // 印字定義工程設定時のテスト印字情報をクリア
                if (Manager.App.ApplicationType == App.EnumApplicationType.MLDesign)
                    Manager.Print.ResetPreviousTestPrintParam();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
            finally
            {
                if (bBegin == true)
                {
                    InputViewBase.CanSelectProcess = true;
                    InputViewBase.cnvHead.EndInit();
                    InputViewBase.grdCtrl.EndInit();
                    InputViewBase.grdCtrl.EndDataUpdate();
                }
            }
        }
        #endregion

        #region フォーマット定義画面オブジェクト移動、サイズ変更：オートポジション設定
        // 入力項目をヘッダ領域へ移動する
        public EnumResult ArrangeInpMoveToHeader(int X = int.MinValue, int Y = int.MinValue)
        {
            // X and Y default to int.MinValue, which stands for no drop position.
            bool bBegin = false;

            try
            {
                if (CanArrangeInpMoveToHeader == false) return EnumResult.Error;

                bBegin = true;
                InputViewBase.CanSelectProcess = false;
                InputViewBase.cnvHead.BeginInit();
                InputViewBase.grdCtrl.BeginInit();
                InputViewBase.grdCtrl.BeginDataUpdate();

                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.ArrangeInpMoveToHeader"));

                // Row items selected under the InputRow condition; items that are not Input are
                // skipped below.
                List<TELRIVIA.MLV5.Common.Input.Data.InputObject> oList = GetSelectedObjects(EnumGetObjectCondition.InputRow);

                // The inner finally restores selection processing even if the loop throws, before
                // the outer handler runs.
                try
                {
                    InputViewBase.CanSelectProcess = false;
                    foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject _oItem in oList)
                    {
                        if (_oItem is TELRIVIA.MLV5.Common.Input.Data.Input)
                        {
                            TELRIVIA.MLV5.Common.Input.Data.Input oItem = _oItem as TELRIVIA.MLV5.Common.Input.Data.Input;

                            oUndo.Add(EnumObjectEditType.Edit, oItem);
                            oItem.IsRow = false;
                            // Each item is placed after the header items with the current highest
                            // order, then the orders are renumbered around it.
                            oItem.InputOrder = InputSettings.InputObjects.GetInputOrderHeaderMaximun() + 1;
                            InputSettings.InputObjects.RenumberInputOrderDsc(oItem);
                            // Int32.MaxValue puts the item above every header object until
                            // RenumberZOrder compacts the values.
                            oItem.ZOrder = Int32.MaxValue;
                            //明細表のサイズと印字位置をヘッダーエリアのサイズと印字位置に合うように変更
                            AutoSizeInputObject(oItem, true);
                            // If either coordinate is missing the item is positioned
                            // automatically; otherwise both are taken from the drop point.
                            if (X == int.MinValue || Y == int.MinValue) SetAutoPosition(oItem);
                            else
                            {
                                //印刷位置をDropで受けた場所に移動する
                                oItem.X = X;
                                oItem.Y = Y;
                            }

                            InputViewBase.MoveArea(oItem);
                        }
                    }
                }
                finally
                {
                    InputViewBase.CanSelectProcess = true;
                }
                InputSettings.InputObjects.RenumberZOrder();
                MLV5.Common.InputSetting.Library.RowAreaSort(InputViewBase.grdCtrl);

                SetHeaderAreaSize();

                UndoObject.Commit(oUndo);

                UpdateCanSendTo();
                UpdateEdit();

                if (this.SortItemViewRequestUpdate != null)
                    this.SortItemViewRequestUpdate(this, EventArgs.Empty);

                // 印字定義工程設定時のテスト印字情報をクリア
                if (Manager.App.ApplicationType == App.EnumApplicationType.MLDesign)
                    Manager.Print.ResetPreviousTestPrintParam();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
            finally
            {
                if (bBegin == true)
                {
                    InputViewBase.CanSelectProcess = true;
                    InputViewBase.cnvHead.EndInit();
                    InputViewBase.grdCtrl.EndInit();
                    InputViewBase.grdCtrl.EndDataUpdate();
                }
            }
        }

        // マウスによるオブジェクトサイズ変更
        public EnumResult ResizeMouse(Rect oRect, UI.ViewControls.HeaderSelectionShapeBase oControl)
        {
            // Each branch runs twice. Pass 0 applies the change to a clone and returns Error if
            // the result leaves 0..9999, leaving the real object untouched. Pass 1 records the
            // object and applies the same change to it. The rectangle's X and Y are offsets added
            // to the position, while Width and Height replace the size.
            try
            {
                // Error returns leave this group uncommitted.
                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.ResizeMouse"));

                UI.ViewControls.IInputViewControl oView = oControl as UI.ViewControls.IInputViewControl;
                if (oView == null) return EnumResult.Error;
                TELRIVIA.MLV5.Common.Input.Data.InputObject oItem = oView.InputObject;

                IntRect oMove = new IntRect(oRect);

                // For a header input control, the input frame is resized and shifted. The outer
                // size is then recomputed from it with GetInputObjectSize, and the outer position
                // is shifted by the same offset.
                if (oControl is TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.HeaderInputControl)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                        if (i == 0)
                            oInput = oItem.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
                        else
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oItem);
                            oInput = oItem as TELRIVIA.MLV5.Common.Input.Data.Input;
                        }

                        oInput.InputX += oMove.X;
                        oInput.InputY += oMove.Y;
                        oInput.InputWidth = oMove.Width;
                        oInput.InputHeight = oMove.Height;

                        IntSize oSize = GetInputObjectSize(oInput);
                        oInput.X += oMove.X;
                        oInput.Y += oMove.Y;
                        oInput.Width = oSize.Width;
                        oInput.Height = oSize.Height;

                        if (i == 0)
                        {
                            if (oInput.RotatedLeft < 0 || oInput.RotatedTop < 0 || oInput.RotatedLeft + oInput.RotatedWidth > 9999 || oInput.RotatedTop + oInput.RotatedHeight > 9999)
                                return EnumResult.Error;
                        }
                    }
                }
                else if (oControl is TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.HeaderInputEditControl)
                {
                    // The same two-pass pattern applied to the edit-display frame instead of the
                    // input frame.
                    for (int i = 0; i < 2; i++)
                    {
                        TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                        if (i == 0)
                            oInput = oItem.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
                        else
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oItem);
                            oInput = oItem as TELRIVIA.MLV5.Common.Input.Data.Input;
                        }

                        oInput.EditDisplayX += oMove.X;
                        oInput.EditDisplayY += oMove.Y;
                        oInput.EditDisplayWidth = oMove.Width;
                        oInput.EditDisplayHeight = oMove.Height;

                        IntSize oSize = GetInputObjectSize(oInput);
                        oInput.X += oMove.X;
                        oInput.Y += oMove.Y;
                        oInput.Width = oSize.Width;
                        oInput.Height = oSize.Height;

                        if (i == 0)
                        {
                            if (oInput.RotatedLeft < 0 || oInput.RotatedTop < 0 || oInput.RotatedLeft + oInput.RotatedWidth > 9999 || oInput.RotatedTop + oInput.RotatedHeight > 9999)
                                return EnumResult.Error;
                        }
                    }
                }
                else
                {
                    // Other objects are resized directly; the drag offset is mapped back through
                    // the object's rotation.
                    for (int i = 0; i < 2; i++)
                    {
                        TELRIVIA.MLV5.Common.Input.Data.InputObject oObject;
                        if (i == 0)
                            oObject = oItem.Clone() as TELRIVIA.MLV5.Common.Input.Data.InputObject;
                        else
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oItem);
                            oObject = oItem;
                        }

                        EnumRotation oRotation = EnumRotation.Rotation0;
                        // Only FigureBase objects carry a rotation; all others are treated as
                        // unrotated.
                        if (oObject is TELRIVIA.MLV5.Common.Input.Data.FigureBase) oRotation = (oObject as TELRIVIA.MLV5.Common.Input.Data.FigureBase).Rotation;
                        switch (oRotation)
                        {
                            // Unrotated: a drag of (3, 4) with size 50x20 adds 3 to X and 4 to Y
                            // and sets the size to 50x20.
                            case EnumRotation.Rotation0:
                                oObject.X += oMove.X;
                                oObject.Y += oMove.Y;
                                oObject.Width = oMove.Width;
                                oObject.Height = oMove.Height;
                                break;
                            case EnumRotation.Rotation90:
                                // Example: Width 100, Height 40, drag (0, 10) with new size 80x40
                                // gives X + 10 - 0 + 10 = X + 20 and Y - 0 + 0 + 10 = Y + 10; the
                                // half-differences of the size change are folded into the
                                // position.
                                oObject.X = oObject.X + oMove.Y - ((oObject.Height - oMove.Height) / 2) + ((oObject.Width - oMove.Width) / 2);
                                oObject.Y = oObject.Y - oMove.X + ((oObject.Height - oMove.Height) / 2) + ((oObject.Width - oMove.Width) / 2);
                                oObject.Width = oMove.Width;
                                oObject.Height = oMove.Height;
                                break;
                            case EnumRotation.Rotation180:
                                // Both offsets are reversed and the full size change is added.
                                // Width 100 becoming 80 with drag X 20 gives X - 20 + 20, so X
                                // stays the same.
                                oObject.X = oObject.X - oMove.X + (oObject.Width - oMove.Width);
                                oObject.Y = oObject.Y - oMove.Y + (oObject.Height - oMove.Height);
                                oObject.Width = oMove.Width;
                                oObject.Height = oMove.Height;
                                break;
                            case EnumRotation.Rotation270:
                                // Mirror of the 90-degree case with the signs of the drag offsets
                                // and the width term swapped.
                                oObject.X = oObject.X - oMove.Y + ((oObject.Height - oMove.Height) / 2) + ((oObject.Width - oMove.Width) / 2);
                                oObject.Y = oObject.Y + oMove.X + ((oObject.Height - oMove.Height) / 2) - ((oObject.Width - oMove.Width) / 2);
                                oObject.Width = oMove.Width;
                                oObject.Height = oMove.Height;
                                break;
                        }
                        // 文字のサイズ変更時、フォントサイズを自動変更
                        if (oObject.InputObjectType == EnumInputObjectType.Text)
                        {
                            // Text objects get a font size that follows their new box.
                            SetTextFontSize(oObject as TELRIVIA.MLV5.Common.Input.Data.Text);
                        }
                        // 画像のサイズ変更時、基準に近いサイズに自動変更
                        if (oObject.InputObjectType == EnumInputObjectType.Image)
                        {
                            // Images are snapped to a nearby size by AdjustImageSize in its
                            // default mode, before the bounds check, so the check uses the
                            // adjusted size.
                            AdjustImageSize(oObject as TELRIVIA.MLV5.Common.Input.Data.Image, EnumAdjustImageSize.Default);
                        }

                        // On pass 1 NotifyRotatedAll is called on the real object after the
                        // change.
                        if (i == 0)
                        {
                            if (oObject.RotatedLeft < 0 || oObject.RotatedTop < 0 || oObject.RotatedLeft + oObject.RotatedWidth > 9999 || oObject.RotatedTop + oObject.RotatedHeight > 9999)
                                return EnumResult.Error;
                        }
                        else oObject.NotifyRotatedAll();
                    }
                }

                // Here the commit comes before SetHeaderAreaSize, unlike the other methods.
                UndoObject.Commit(oUndo);
                SetHeaderAreaSize();

                UpdateCanSendTo();
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        // マウスによる直線の始点・終点変更
        public EnumResult ResizeMouse(bool bStart, double nMoveX, double nMoveY, UI.ViewControls.HeaderLineControl oControl)
        {
            // Moves one endpoint of a line. The deltas are cast to int, which truncates toward
            // zero, so 2.7 becomes 2 and -2.7 becomes -2. Only the endpoint being moved is checked
            // against 0..9999.
            try
            {
                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.ResizeMouse"));

                // Objects that are not lines return Error with the group uncommitted.
                if (oControl.InputObject.InputObjectType != EnumInputObjectType.Line) return EnumResult.Error;
                TELRIVIA.MLV5.Common.Input.Data.Line oLine = oControl.InputObject as TELRIVIA.MLV5.Common.Input.Data.Line;
                if (bStart == true)
                {
                    if (oLine.StartPointX + (int)nMoveX < 0 ||
                        oLine.StartPointY + (int)nMoveY < 0 ||
                        oLine.StartPointX + (int)nMoveX > 9999 ||
                        oLine.StartPointY + (int)nMoveY > 9999)
                        return EnumResult.Error;
                    oUndo.Add(EnumObjectEditType.Edit, oLine);
                    oLine.StartPointX += (int)nMoveX;
                    oLine.StartPointY += (int)nMoveY;
                }
                else
                {
                    if (oLine.EndPointX + (int)nMoveX < 0 ||
                        oLine.EndPointY + (int)nMoveY < 0 ||
                        oLine.EndPointX + (int)nMoveX > 9999 ||
                        oLine.EndPointY + (int)nMoveY > 9999)
                        return EnumResult.Error;
                    oUndo.Add(EnumObjectEditType.Edit, oLine);
                    oLine.EndPointX += (int)nMoveX;
                    oLine.EndPointY += (int)nMoveY;
                }

                UndoObject.Commit(oUndo);
                SetHeaderAreaSize();

                UpdateCanSendTo();
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        // 入力項目の横幅をブレークポイント単位で変更
        public EnumResult ResizeMouse(TELRIVIA.MLV5.Common.Input.Data.Input oInput, bool bEditDisplay, int nWidth)
        {
            // Sets the width from nWidth, to InputWidth when bEditDisplay is false and to
            // EditDisplayWidth when it is true. There is no range check, and no SetHeaderAreaSize
            // or UpdateCanSendTo call.
            try
            {
                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.ResizeMouse"));

                oUndo.Add(EnumObjectEditType.Edit, oInput);

                if (bEditDisplay == false) oInput.InputWidth = nWidth;
                else oInput.EditDisplayWidth = nWidth;

                UndoObject.Commit(oUndo);

                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }
        #endregion

        #region フォーマット定義画面左右揃え
        // オブジェクトを左揃え
        public EnumResult AlignmentLeft()
        {
            // Aligns every selected header object to the smallest RotatedLeft. Lefts of 30, 12 and
            // 50 all become 12. An empty selection returns Error, and every object is recorded in
            // undo even if it already sits at that left.
            try
            {
                if (CanAlignmentLeft == false) return EnumResult.Error;

                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentLeft"));
                List<TELRIVIA.MLV5.Common.Input.Data.InputObject> oList = GetSelectedObjects(EnumGetObjectCondition.Head);

                var oEnumerable = from oItem in oList
                                  select oItem.RotatedLeft;
                if (oEnumerable.Count() == 0) return EnumResult.Error;
                int nLeft = oEnumerable.Min();
                foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                {
                    oUndo.Add(EnumObjectEditType.Edit, oItem);
                    oItem.RotatedLeft = nLeft;
                    // Text objects are passed to ArrangeHeaderInputObject after their left
                    // changes, as in the key move.
                    if (oItem.InputObjectType == EnumInputObjectType.Text) ArrangeHeaderInputObject(oItem as TELRIVIA.MLV5.Common.Input.Data.Input);
                }
                UndoObject.Commit(oUndo);
                SetHeaderAreaSize();

                UpdateCanSendTo();
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }
        // オブジェクトを左右中央揃え
        public EnumResult AlignmentHorizontalCenter()
        {
            // Centres every object on the midpoint of the selection's overall horizontal span,
            // rounding with integer division.
            try
            {
                if (CanAlignmentHorizontalCenter == false) return EnumResult.Error;

                UndoObject oUndo = UndoObject.Begin(GetBaseString("UndoOperation.AlignmentHorizontalCenter"));
                List<TELRIVIA.MLV5.Common.Input.Data.InputObject> oList = GetSelectedObjects(EnumGetObjectCondition.Head);

                var oEnumerable = from oItem in oList
                                  select oItem.RotatedLeft;
                if (oEnumerable.Count() == 0) return EnumResult.Error;
                int nLeft = oEnumerable.Min();

                var oEnumerableMax = from oItem in oList
                                     select oItem.RotatedLeft + oItem.RotatedWidth;
                if (oEnumerableMax.Count() == 0) return EnumResult.Error;
                int nRight = oEnumerableMax.Max();

                foreach (TELRIVIA.MLV5.Common.Input.Data.InputObject oItem in oList)
                {
                    oUndo.Add(EnumObjectEditType.Edit, oItem);
                    // Objects at 10 with width 40 and at 60 with width 20 give a span from 10 to
                    // 80 and a centre of 45. Their new lefts are 25 and 35; an odd width such as
                    // 25 uses 12 as its half.
                    int nNewLeft = (nLeft + ((nRight - nLeft) / 2)) - (oItem.RotatedWidth / 2);
                    // Objects wider than the span's left half would start before 0, so they are
                    // clamped to 0 and end up off centre.
                    if (nNewLeft < 0) nNewLeft = 0;
                    oItem.RotatedLeft = nNewLeft;
                    if (oItem.InputObjectType == EnumInputObjectType.Text) ArrangeHeaderInputObject(oItem as TELRIVIA.MLV5.Common.Input.Data.Input);
                }
                UndoObject.Commit(oUndo);
                SetHeaderAreaSize();

                UpdateCanSendTo();
                UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }
        #endregion
    }
}
