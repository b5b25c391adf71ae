/*
 * Handles the context-menu and mouse commands of the input-screen editor: deleting the selection,
 * selecting all, reacting to an edited setting or font, and dragging objects to move or copy them.
 * Most editing paths open an UndoObject with Begin, record each affected object into it, and close
 * it with Commit, so one user action becomes one undo step. The display-settings path of
 * SettingChanged instead registers a BufferItem. After a change the commands call UpdateCanSendTo
 * and UpdateEdit to refresh the editor. Exceptions are passed to HandleException and the command
 * returns EnumResult.Error. SettingChanged compares an old copy of an object with the edited one
 * to decide which layout recalculations and renumbering to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
    /// <summary>
    /// 入力画面編集程制御マネージャークラス
    /// </summary>
    public abstract partial class ManagerBase : Common.Input.ManagerBase
    {
        #region メソッド
        #region コマンド
        #region コンテキストメニュー
        /// <summary>
        /// オブジェクトの削除
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult RemoveObject()
        {
            try
            {
                // When the command is not currently allowed, the method returns Error before
                // opening an undo step or touching the collection, so the caller sees the same
                // result as for a failure.
                if (!this.CanRemoveObject)
                {
                    return EnumResult.Error;
                }

                // The undo step is opened before anything is removed so each object can be
                // recorded into it. It is committed only after renumbering and layout, so the
                // whole deletion, however many objects, undoes as one step.
                UndoObject oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.RemoveObject"));

                try
                {
                    // プロパティ表示ボタン押下時の他コントロール選択処理が呼ばれないように
                    this.InputViewBase.CanSelectProcess = false;

                    // オブジェクトの削除
                    List<InputObject> oSelectedObjects = this.GetSelectedObjects(Common.Input.EnumGetObjectCondition.ExceptForInput);

                    //入力アイテムの並び替えが必要かどうか
                    bool bNeedRenumberInputOrder = false;

                    // Each object is added to the undo step with the Remove edit type before it
                    // leaves the collection, so undo has the object itself to put back. An empty
                    // selection still renumbers z-order, recomputes the header area and commits an
                    // empty step.
                    foreach (InputObject oObject in oSelectedObjects)
                    {
                        // Only a Button sets the flag, so input order is renumbered once after the
                        // loop and only when at least one button was deleted. Z-order is
                        // renumbered on every deletion whatever the types removed.
                        if (oObject.InputObjectType == EnumInputObjectType.Button)
                        {
                            bNeedRenumberInputOrder = true;
                        }

                        oUndoObject.Add(EnumObjectEditType.Remove, oObject);
                        this.InputSettings.InputObjects.Remove(oObject);
                    }

                    //ボタンを削除した場合
                    if (bNeedRenumberInputOrder)
                    {
                        // Renumbering runs after all removals rather than per object, so the
                        // remaining items are numbered in one pass over the final collection.
                        this.InputSettings.InputObjects.RenumberInputOrder();
                    }

                    this.InputSettings.InputObjects.RenumberZOrder();

                    // The header area is recomputed after the objects are gone, as this class does
                    // after other changes to object size or position.
                    SetHeaderAreaSize();
                }
                finally
                {
                    // Restoring the flag in finally means the view's selection processing is
                    // switched back on even when removal or renumbering throws. Otherwise the view
                    // would be left with it disabled.
                    this.InputViewBase.CanSelectProcess = true;
                }

                // Commit runs only after the finally block, so the undo step is registered only
                // when the removal completed without throwing.
                UndoObject.Commit(oUndoObject);

                this.UpdateCanSendTo();

                this.UpdateEdit();
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // The exception and true are handed to the shared HandleException, and the command
                // reports Error to its caller.
                this.HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトのすべて選択
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult SelectAll()
        {
            try
            {
                // When the command is not allowed, it returns Error without changing the
                // selection.
                if (!this.CanSelectAll)
                {
                    return EnumResult.Error;
                }

                // SelectAll is first called with false, and the selection is then set from the
                // collected IDs rather than from the view's own control list.
                this.InputViewBase.SelectAll(false);
                // Objects whose IsRow is true are left out, so every other object in the
                // collection is selected by its ObjectID. An empty collection gives an empty list.
                List<string> nameList =
                    this.InputSettings.InputObjects
                    .Where(oObject => (oObject.IsRow == false))
                    .Select(oObject => oObject.ObjectID)
                    .ToList();
                this.InputViewBase.SelectControls(nameList);

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                this.HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// オブジェクトの変更
        /// </summary>
        /// <param name="oOldObject">古いオブジェクト</param>
        /// <param name="oNewObject">新しいオブジェクト</param>
        /// <returns>結果</returns>
        public EnumResult SettingChanged(object oOldObject, object oNewObject)
        {
            try
            {
                // When the command is not allowed, it returns Error and neither records undo nor
                // raises the update event.
                if (!this.CanSettingChanged)
                {
                    return EnumResult.Error;
                }

                // oldId holds a collection index (from IndexOf) that is stored with each Edit undo
                // entry, so undo can put the old state back at the same position.
                int oldId;

                // 表示設定の場合
                if (oNewObject is DisplaySettings)
                {
                    // Display settings are not InputObjects, so their undo goes through a
                    // BufferItem that stores the old DisplaySettings together with IsInputActive,
                    // instead of through an UndoObject.
                    BufferItem bufferItem = this.CreateBufferItem(TypeName, GetBaseString("UndoOperation.DisplaySettings"));
                    bufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oOldObject as DisplaySettings, this.IsInputActive));
                    this.RegisterUndoBufferItem(bufferItem);
                    // Display settings can change the header area, so its size is recomputed right
                    // after the undo item is registered.
                    this.SetHeaderAreaSize();
                }
                // オブジェクトの場合
                else if (oNewObject is InputObject)
                {
                    // Both arguments are cast with as, so the old object is expected to be the
                    // same kind as the new one. If it is not, the first member access on the null
                    // result throws, and the catch returns Error.
                    InputObject oldObject = oOldObject as InputObject;
                    InputObject newObject = oNewObject as InputObject;

                    // Undoバッファにオブジェクト変更が存在するか
                    UndoObject undoObject = UndoObject.Begin(GetBaseString("UndoOperation.SettingChanged"));

                    // サイズ変更があった場合
                    if (oldObject.RotatedTop != newObject.RotatedTop ||
                        oldObject.RotatedLeft != newObject.RotatedLeft ||
                        oldObject.RotatedHeight != newObject.RotatedHeight ||
                        oldObject.RotatedWidth != newObject.RotatedWidth)
                    {
                        // Any change to the rotated bounds (top, left, height or width) can change
                        // the header area, so it is recomputed before the type-specific handling.
                        SetHeaderAreaSize();
                    }

                    // オブジェクトが入力の場合、連動機能を考慮する
                    if (newObject.InputObjectType == EnumInputObjectType.Input)
                    {
                        // Input-type objects are cast again to Input to reach the name, order,
                        // font and print-number members used below.
                        Input oldInput = oOldObject as Input;
                        Input newInput = oNewObject as Input;
                        // 入力名が変更された場合、その入力を計算式で使用している他の入力のメンバー式を自動更新する
                        if (oldInput.Name != newInput.Name)
                        {
                            // The full list of input items is fetched once and used both to scan
                            // for references and as the source passed to CreateExpression when an
                            // affected expression is rebuilt.
                            List<Input> oInputItems =  this.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
                            foreach (Input input in oInputItems)
                            {
                                // 標準入力項目の場合
                                if (input.EditDisplaySettings != null && input.EditDisplaySettings.IsEditDisplay)
                                {
                                    if (input.EditDisplaySettings.EditType == EnumEditType.Expression)
                                    {
                                        // Only inputs that show an edit display of the Expression
                                        // type are checked here. Their operators are scanned for a
                                        // reference to the renamed input.
                                        ExpressionSettings ex = (input.EditDisplaySettings.EditTypeSettings as ExpressionSettings);
                                        if (ex != null)
                                        {
                                            bool isUse = false;
                                            foreach (MLCalculateOperator op in ex.Operators)
                                            {
                                                // An operator counts as a reference only when its
                                                // Key is a string, names an object in the collection
                                                // that is an Input, and equals the renamed input's
                                                // ObjectID. The key stays the same across the
                                                // rename, and only the expression is regenerated.
                                                if (((this.InputSettings.InputObjects.GetObject(op.Key as string)) is Input) && op.Key is string && (string)op.Key == newInput.ObjectID)
                                                {
                                                    isUse = true;
                                                    break;
                                                }
                                            }
                                            if (isUse)
                                            {
                                                // The renamed input itself is skipped here because
                                                // it is recorded once, with its pre-change state,
                                                // just before Commit. Any other referencing input is
                                                // recorded as an Edit at its current index before
                                                // its expression is rebuilt.
                                                if (input.Equals(newInput) == false)
                                                {
                                                    oldId = this.InputSettings.InputObjects.IndexOf(input);
                                                    undoObject.Add(EnumObjectEditType.Edit, oldId, input);
                                                }

                                                // The expression is regenerated from the current
                                                // input list, after the undo entry above has been
                                                // added.
                                                ex.CreateExpression(oInputItems);
                                            }                                            
                                        }
                                    }
                                }
                                // Print-number expressions are checked separately, and only when
                                // both IsPrintNumber and IsUsingPrintNumberSettings are set. An
                                // input can therefore be recorded in the undo step once for each
                                // of its two expressions.
                                if (input.IsPrintNumber && input.IsUsingPrintNumberSettings)
                                {
                                    ExpressionSettings ex = input.PrintNumberSettings;
                                    if (ex != null)
                                    {
                                        bool isUse = false;
                                        foreach (MLCalculateOperator op in ex.Operators)
                                        {
                                            // Unlike the edit-display scan, this match also
                                            // requires the operator's TokenClass to be VARIABLE.
                                            if (op.TokenClass == EnumTokenClass.VARIABLE && ((this.InputSettings.InputObjects.GetObject(op.Key as string)) is Input) && op.Key is string && (string)op.Key == newInput.ObjectID)
                                            {
                                                isUse = true;
                                                break;
                                            }
                                        }
                                        if (isUse)
                                        {
                                            if (input.Equals(newInput) == false)
                                            {
                                                oldId = this.InputSettings.InputObjects.IndexOf(input);
                                                undoObject.Add(EnumObjectEditType.Edit, oldId, input);
                                            }

                                            ex.CreateExpression(oInputItems);
                                        }
                                    }
                                }
                            }
                        }

                        // 入力順を変更した場合
                        if (oldInput.InputOrder != newInput.InputOrder)
                        {
                            // The direction of the move picks the renumbering. For example, moving
                            // an input from order 2 to 5 uses RenumberInputOrderAsc, and moving it
                            // from 5 to 2 uses RenumberInputOrderDsc.
                            if (oldInput.InputOrder < newInput.InputOrder)
                            {
                                this.InputSettings.InputObjects.RenumberInputOrderAsc(newInput);
                            }
                            else
                            {
                                this.InputSettings.InputObjects.RenumberInputOrderDsc(newInput);
                            }
                            // The undo step's order table is changed only when it already has an
                            // entry for this object. That entry is then set to the order from
                            // before the edit.
                            if (undoObject.UndoInputOrderInfos.ContainsKey(oldInput.ObjectID))
                            {
                                undoObject.UndoInputOrderInfos[oldInput.ObjectID] = oldInput.InputOrder;
                            }
                        }

                        // Row inputs only get their column and edit-display column sizes
                        // recalculated. The name, popup, font, arrangement and header-area updates
                        // below apply only to inputs that are not rows.
                        if (newInput.IsRow)
                        {
                            SetInputColumnSize(newInput, true);
                            SetInputEditDisplayColumnSize(newInput, true);
                        }
                        else
                        {
                            #region 画面更新
                            // 入力名に影響がある設定が変更された場合
                            // ContainsStatic
                            if ((oldInput.Name.Equals(newInput.Name) == false) ||
                                (oldInput.IsNameDisplay.Equals(newInput.IsNameDisplay) == false) ||
                                (oldInput.InputFontSettings.IsEqual(newInput.InputFontSettings) == false)
                                )
                            {
                                // The input-name object is resized when the name, its display flag
                                // or the input font changes.
                                SetInputNameObjectSize(newInput);
                            }

                            // ポップアップボタン表示機能に影響がある設定が変更された場合
                            // ContainsSwitching+ResetContents
                            // 入力幅の変更(ラべルへの通知)
                            if (oldInput.IsShownPopupButton(false) != newInput.IsShownPopupButton(false))
                            {
                                // The item object is resized when the popup button's visibility
                                // differs between the old and new settings, as evaluated by
                                // IsShownPopupButton(false).
                                SetInputItemObjectSize(newInput, false);
                            }

                            // フォント設定変更機能に影響がある設定が変更された場合
                            // ResetContents
                            if (oldInput.InputFontSettings.IsEqual(newInput.InputFontSettings) == false)
                            {
                                SetInputObjectSize(newInput);
                            }


                            // 編集桁表示機能に影響がある設定が変更された場合
                            if (oldInput.IsEditDisplayFiled != newInput.IsEditDisplayFiled ||
                                oldInput.EditDisplaySettings.InputFontSettings.IsEqual(newInput.EditDisplaySettings.InputFontSettings) == false)
                            {
                                // The edit-display object is resized when the edit-display field
                                // is switched on or off, or when the edit display's font changes.
                                SetInputEditDisplayObjectSize(newInput, true);
                            }

                            // Length-driven automatic sizing applies only when the application
                            // type is MLSort. Elsewhere, changes to InputLength, InputMaxLength or
                            // VariableLength do not trigger AutoSizeInputObject here.
                            if (Manager.App.ApplicationType == App.EnumApplicationType.MLSort)
                            {
                                // ラベル（入力項目を含む）のサイズに影響がある設定が変更された場合
                                if (oldInput.InputLength.Equals(newInput.InputLength) == false ||
                                    oldInput.InputMaxLength.Equals(newInput.InputMaxLength) == false ||
                                    oldInput.VariableLength.Equals(newInput.VariableLength) == false)
                                {
                                    this.AutoSizeInputObject(newInput, true);
                                }
                            }

                            // 入力項目を自動的に並べ替え処理を行う
                            ArrangeHeaderInputObject(newInput);

                            // 入力項目のサイズを変更する場合、計算が必要
                            // 初期ラベルサイズ変更時の入力項目のサイズ再設定処理
                            SetInputObjectSize(newInput);

                            // 余白サイズ変更
                            this.SetHeaderAreaSize();
                            #endregion
                        }

                        // 印刷No.定義時の表示フラグON処理
                        if (oldInput.IsPrintNumber != newInput.IsPrintNumber && newInput.IsPrintNumber)
                        {
                            // CanDisplay is forced on only when the print-number flag goes from
                            // off to on. Turning it off, or leaving it unchanged, does not touch
                            // CanDisplay.
                            newInput.CanDisplay = true;
                        }

                        // The Windows typeface is looked up again only when the Win32 family, its
                        // culture, bold or italic changes. For Text and Button objects, the lookup
                        // below runs on every setting change.
                        if (oldInput.InputFontSettings.Win32FamilyName != newInput.InputFontSettings.Win32FamilyName ||
                            oldInput.InputFontSettings.Win32FamilyNameCulture != newInput.InputFontSettings.Win32FamilyNameCulture ||
                            oldInput.InputFontSettings.IsBold != newInput.InputFontSettings.IsBold ||
                            oldInput.InputFontSettings.IsItalic != newInput.InputFontSettings.IsItalic)
                        {
                            App.Data.TypeFaceItem item = App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(newInput.InputFontSettings.Win32FamilyName,
                                newInput.InputFontSettings.IsBold, newInput.InputFontSettings.IsItalic);
                            if (item != null)
                            {
                                // When a matching typeface is found, all font fields are
                                // overwritten from it so they stay consistent with each other.
                                // When none is found, the font settings are left as the user set
                                // them.
                                newInput.InputFontSettings.SetFont(item.FontFamilyName, item.FontFamilyNameCulture, item.FontStyle, item.FontWeight, item.FontStretch, item.Win32FamilyName, item.Win32FamilyNameCulture);
                            }
                        }
                    }
                    else if (newObject.InputObjectType == EnumInputObjectType.Text)
                    {
                        Text oldText = oOldObject as Text;
                        Text newText = oNewObject as Text;
                        // The text object is resized automatically only when the user left its
                        // width and height unchanged. If either dimension was edited, that size is
                        // kept and the header area is not recomputed here.
                        if (oldText.Width == newText.Width && oldText.Height == newText.Height)
                        {
                            // 余白サイズ変更
                            SetTextObjectSize(newText);
                            this.SetHeaderAreaSize();
                        }
                        App.Data.TypeFaceItem item = App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(newText.InputFontSettings.Win32FamilyName,
                            newText.InputFontSettings.IsBold, newText.InputFontSettings.IsItalic);
                        if (item != null)
                        {
                            newText.InputFontSettings.SetFont(item.FontFamilyName, item.FontFamilyNameCulture, item.FontStyle, item.FontWeight, item.FontStretch, item.Win32FamilyName, item.Win32FamilyNameCulture);
                        }
                    }
                    else if (newObject.InputObjectType == EnumInputObjectType.Image)
                    {
                        Image oldImage = oOldObject as Image;
                        Image newImage = oNewObject as Image;
                        // The image's aspect is adjusted from the dimension the user changed. A
                        // width-only change adjusts Height, a height-only change adjusts Width,
                        // and a change to both or to neither uses Default.
                        if (oldImage.Width != newImage.Width && oldImage.Height == newImage.Height)
                        {
                            AdjustImageSize(newImage, EnumAdjustImageSize.Height);
                        }
                        else if (oldImage.Width == newImage.Width && oldImage.Height != newImage.Height)
                        {
                            AdjustImageSize(newImage, EnumAdjustImageSize.Width);
                        }
                        else
                        {
                            AdjustImageSize(newImage, EnumAdjustImageSize.Default);
                        }
                    }
                    else if (newObject.InputObjectType == EnumInputObjectType.Button)
                    {
                        Button oldButton = oOldObject as Button;
                        Button newButton = oNewObject as Button;

                        // 入力順を変更した場合
                        if (oldButton.InputOrder != newButton.InputOrder)
                        {
                            if (oldButton.InputOrder < newButton.InputOrder)
                            {
                                this.InputSettings.InputObjects.RenumberInputOrderAsc(newButton);
                            }
                            else
                            {
                                this.InputSettings.InputObjects.RenumberInputOrderDsc(newButton);
                            }

                            if (undoObject.UndoInputOrderInfos.ContainsKey(oldButton.ObjectID))
                            {
                                undoObject.UndoInputOrderInfos[oldButton.ObjectID] = oldButton.InputOrder;
                            }
                        }
                        App.Data.TypeFaceItem item = App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(newButton.InputFontSettings.Win32FamilyName,
                            newButton.InputFontSettings.IsBold, newButton.InputFontSettings.IsItalic);
                        if (item != null)
                        {
                            newButton.InputFontSettings.SetFont(item.FontFamilyName, item.FontFamilyNameCulture, item.FontStyle, item.FontWeight, item.FontStretch, item.Win32FamilyName, item.Win32FamilyNameCulture);
                        }
                    }
                    else if (newObject.InputObjectType == EnumInputObjectType.Triangle)
                    {
                        Triangle oldTriangle = oOldObject as Triangle;
                        Triangle newTriangle = oNewObject as Triangle;
                        if (oldTriangle.Width != newTriangle.Width ||
                            oldTriangle.Height != newTriangle.Height)
                        {
                            // When a triangle's size changes, its rotated print point is copied
                            // from the old object, so resizing does not move the print point.
                            newTriangle.RotatedPrintPointTop = oldTriangle.RotatedPrintPointTop;
                            newTriangle.RotatedPrintPointLeft = oldTriangle.RotatedPrintPointLeft;
                        }

                    }
                    else if (newObject.InputObjectType == EnumInputObjectType.Rectangle)
                    {
                        Rectangle oldRectangle = oOldObject as Rectangle;
                        Rectangle newRectangle = oNewObject as Rectangle;
                        if (oldRectangle.Width != newRectangle.Width ||
                            oldRectangle.Height != newRectangle.Height)
                        {
                            // The same print-point preservation applies to rectangles.
                            newRectangle.RotatedPrintPointTop = oldRectangle.RotatedPrintPointTop;
                            newRectangle.RotatedPrintPointLeft = oldRectangle.RotatedPrintPointLeft;
                        }

                    }
                    else if (newObject.InputObjectType == EnumInputObjectType.Circle)
                    {
                        Circle oldCircle = oOldObject as Circle;
                        Circle newCircle = oNewObject as Circle;
                        if (oldCircle.Width != newCircle.Width ||
                            oldCircle.Height != newCircle.Height)
                        {
                            // The same print-point preservation applies to circles.
                            newCircle.RotatedPrintPointTop = oldCircle.RotatedPrintPointTop;
                            newCircle.RotatedPrintPointLeft = oldCircle.RotatedPrintPointLeft;
                        }
                    }

                    // The old state is recorded at the index the edited object now holds, after
                    // the cross-input and order edits above, and all of it is committed as one
                    // undo step.
                    oldId = this.InputSettings.InputObjects.IndexOf(newObject);
                    undoObject.Add(EnumObjectEditType.Edit, oldId, oldObject);
                    UndoObject.Commit(undoObject);

                    // The status bar is refreshed only when the edited object is the one it
                    // currently shows.
                    if (this.InputViewBase != null && newObject.Equals(this.InputViewBase.StatusBarObject))
                    {
                        this.InputViewBase.ShowStatus();
                    }
                }

                // These refreshes run for both the display-settings and object paths. They also
                // run when the argument is neither type, in which case nothing else was changed.
                this.UpdateCanSendTo();

                this.UpdateEdit();

                // 印刷情報を選択する用のリストの中身を更新するためのイベント発火
                if (this.SortItemViewRequestUpdate != null)
                {
                    // The event is raised after every successful change so that the list used to
                    // choose print information can rebuild its contents.
                    this.SortItemViewRequestUpdate(this, EventArgs.Empty);
                }
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                this.HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// フォント設定変更
        /// </summary>
        /// <param name="oOldObject">古いオブジェクト</param>
        /// <param name="oNewObject">新しいオブジェクト</param>
        /// <returns>結果</returns>
        public EnumResult FontSettingChanged(object oOldObject, object oNewObject)
        {
            try
            {
                // オブジェクトの変更
                // MLDF 0043:余白に無効なフォントが選択していた場合の対応
                int oldId = 0;
                // Only undo is recorded here: no permission check, no layout recalculation and no
                // font lookup are done. Arguments that are not InputObjects return OK without any
                // effect.
                if (oNewObject is InputObject)
                {
                    InputObject oldObject = oOldObject as InputObject;
                    InputObject newObject = oNewObject as InputObject;

                    // Undoバッファにオブジェクト変更が存在するか
                    UndoObject undoObject = UndoObject.Begin(GetBaseString("UndoOperation.SettingChanged"));

                    // The old object is stored at the new object's current index as a single Edit,
                    // committed immediately as its own undo step.
                    oldId = this.InputSettings.InputObjects.IndexOf(newObject);
                    undoObject.Add(EnumObjectEditType.Edit, oldId, oldObject);
                    UndoObject.Commit(undoObject);

                    if (this.InputViewBase != null && newObject.Equals(this.InputViewBase.StatusBarObject))
                    {
                        this.InputViewBase.ShowStatus();
                    }
                }
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                this.HandleException(e, true);
                return EnumResult.Error;
            }
        }
        #endregion コンテキストメニュー

        #region マウス
        /// <summary>
        /// オブジェクトの移動
        /// </summary>
        /// <param name="oVector">ベクトル</param>
        /// <param name="bAlt">altフラグ</param>
        /// <param name="bCtrl">ctrlフラグ</param>
        /// <returns>結果</returns>
        public EnumResult MoveObjectMouse(IntVector oVector, bool bAlt, bool bCtrl)
        {
            try
            {
                UndoObject oUndoObject;
                // Holding Ctrl turns the drag into a copy, so the undo step gets the copy label
                // and, below, the dropped objects are new clones instead of the selection.
                if (bCtrl)
                {
                    oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.CopyObjectMouse"));
                }
                else
                {
                    oUndoObject = UndoObject.Begin(GetBaseString("UndoOperation.MoveObjectMouse"));
                }

                List<InputObject> oMoveObjects;

                // MLDF 0637 対応 2015/5/7
                if (bCtrl)
                {
                    // Ctrlキーが押されたら、オブジェクトをコピーしたうえでドロップ位置に
                    oMoveObjects = new List<InputObject>();

                    // The names already in use are collected once and extended as each clone is
                    // named, so two clones in one drag cannot receive the same generated name.
                    List<string> oNames = InputSettings.InputObjects.GetNames();
                    // 入力アイテム以外でコピーを行う
                    foreach (InputObject oSelectedObject in GetSelectedObjects(EnumGetObjectCondition.Head))
                    {
                        // A single input item in the selection cancels the whole copy with a
                        // warning, before any clone is added to the collection.
                        if (oSelectedObject.InputObjectType == EnumInputObjectType.Input)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_CopyInputItemError"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }
                        // Each clone gets a fresh ObjectID from the collection, so it does not
                        // share an identity with its source.
                        InputObject new_obj = oSelectedObject.Clone() as InputObject;
                        new_obj.ObjectID = InputSettings.InputObjects.GetNewObjectID();

                        string pasteName;
                        // 複製オブジェクトに付加する連番付きのNameを取得する。
                        if (!LibString.GetPasteName(oNames, oSelectedObject.Name, 128, out pasteName))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_GetPasteNameError"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }

                        // The new name is added to the list before the next clone is named.
                        // GetPasteName therefore sees it as taken when it generates the next name.
                        oNames.Add(pasteName);
                        new_obj.Name = pasteName;

                        oMoveObjects.Add(new_obj);
                    }

                    // オブジェクトの総数を制限しているため、超える場合はこの時点で処理を終了してメッセージを出し、操作を無効にする
                    if (InputSettings.InputObjects.GetExceptInputItemCount() + oMoveObjects.Count > 999)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectOverError", new object[] { 999 }), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }
                else
                {
                    // Ctrlキーが押されない場合は、選択したオブジェクトを移動のみ
                    oMoveObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
                }
                // 1回目で範囲チェック、2回目でUndo情報の記録と移動を行う
                for (int n = 0; n < 2; n++)
                {
                    // The list is walked twice. Pass 0 only checks that every target stays within
                    // 9999, and pass 1 records undo and applies positions, so a drop that is out
                    // of range for one object moves none of them.
                    foreach (InputObject selectedObject in oMoveObjects)
                    {
                        if (selectedObject.InputObjectType == EnumInputObjectType.Line)
                        {
                            // Both endpoints of a line are shifted by the drag vector before
                            // snapping and clamping.
                            double startPointX = ((Common.Input.Data.Line)selectedObject).StartPointX + oVector.X;
                            double startPointY = ((Common.Input.Data.Line)selectedObject).StartPointY + oVector.Y;
                            double endPointX = ((Common.Input.Data.Line)selectedObject).EndPointX + oVector.X;
                            double endPointY = ((Common.Input.Data.Line)selectedObject).EndPointY + oVector.Y;
                            double tempStartPointX = startPointX;
                            double tempStartPointY = startPointY;
                            double tempEndPointX = endPointX;
                            double tempEndPointY = endPointY;
                            // On each axis, only the endpoint with the smaller coordinate is
                            // snapped up to the grid and clamped at 0. The other endpoint is
                            // shifted by the same amount, which keeps the line's length. Example:
                            // grid 10, start 13, end 47 snaps the start to 20 and moves the end by
                            // 7 to 54.
                            if (tempStartPointX < tempEndPointX)
                            {
                                if (this.InputSettings.DisplaySettings.IsGrid && bAlt == false)
                                {
                                    tempStartPointX = Math.Ceiling(tempStartPointX / this.InputSettings.DisplaySettings.GridSpace) * this.InputSettings.DisplaySettings.GridSpace;
                                }
                                if (tempStartPointX < 0)
                                {
                                    tempStartPointX = 0;
                                }

                                tempEndPointX = tempEndPointX + (tempStartPointX - startPointX);
                            }
                            else
                            {
                                if (this.InputSettings.DisplaySettings.IsGrid && bAlt == false)
                                {
                                    tempEndPointX = Math.Ceiling(tempEndPointX / this.InputSettings.DisplaySettings.GridSpace) * this.InputSettings.DisplaySettings.GridSpace;
                                }
                                if (tempEndPointX < 0)
                                {
                                    tempEndPointX = 0;
                                }

                                tempStartPointX = tempStartPointX + (tempEndPointX - endPointX);
                            }
                            // The vertical axis follows the same rule, using the Y coordinates.
                            if (tempStartPointY < tempEndPointY)
                            {
                                if (this.InputSettings.DisplaySettings.IsGrid && bAlt == false)
                                {
                                    tempStartPointY = Math.Ceiling(tempStartPointY / this.InputSettings.DisplaySettings.GridSpace) * this.InputSettings.DisplaySettings.GridSpace;
                                }
                                if (tempStartPointY < 0)
                                {
                                    tempStartPointY = 0;
                                }

                                tempEndPointY = tempEndPointY + (tempStartPointY - startPointY);
                            }
                            else
                            {
                                if (this.InputSettings.DisplaySettings.IsGrid && bAlt == false)
                                {
                                    tempEndPointY = Math.Ceiling(tempEndPointY / this.InputSettings.DisplaySettings.GridSpace) * this.InputSettings.DisplaySettings.GridSpace;
                                }
                                if (tempEndPointY < 0)
                                {
                                    tempEndPointY = 0;
                                }

                                tempStartPointY = tempStartPointY + (tempEndPointY - endPointY);
                            }

                            // Lines are range-checked on their endpoints alone, while other
                            // objects are checked on their far edge, position plus rotated size.
                            if (n == 0)
                            {
                                // ループ最初
                                if (tempStartPointX > 9999 || tempStartPointY > 9999
                                    || tempEndPointX > 9999 || tempEndPointY > 9999)
                                {
                                    // ドロップ先が範囲外
                                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                                    return EnumResult.Error;
                                }
                            }
                            else
                            {
                                // 2回目 UndoBufferに情報を記録
                                if (!bCtrl)
                                {
                                    // In a plain move, each line is recorded as an Edit before its
                                    // coordinates change. In a copy, there is no prior state, so
                                    // the clone is recorded as an Add after it is positioned.
                                    oUndoObject.Add(EnumObjectEditType.Edit, selectedObject);
                                }
                                ((Common.Input.Data.Line)selectedObject).StartPointX = (int)tempStartPointX;
                                ((Common.Input.Data.Line)selectedObject).StartPointY = (int)tempStartPointY;
                                ((Common.Input.Data.Line)selectedObject).EndPointX = (int)tempEndPointX;
                                ((Common.Input.Data.Line)selectedObject).EndPointY = (int)tempEndPointY;
                                // Clones enter the collection only in the second pass, after the
                                // range check has passed and after they have been positioned.
                                if (bCtrl)
                                {
                                    this.InputSettings.InputObjects.AddNewObject(selectedObject);
                                    oUndoObject.Add(EnumObjectEditType.Add, selectedObject);
                                }
                            }
                        }
                        else
                        {

                            // Unless Alt is held, the shifted top-left corner is rounded up to the
                            // next grid multiple and then clamped at 0. Example: grid 8 and a left
                            // of 17 gives ceil(2.125) = 3, so the left becomes 24.
                            double tempLeft = selectedObject.RotatedLeft + oVector.X;
                            double tempTop = selectedObject.RotatedTop + oVector.Y;
                            if (this.InputSettings.DisplaySettings.IsGrid && bAlt == false)
                            {
                                tempLeft = Math.Ceiling(tempLeft / this.InputSettings.DisplaySettings.GridSpace) * this.InputSettings.DisplaySettings.GridSpace;
                                tempTop = Math.Ceiling(tempTop / this.InputSettings.DisplaySettings.GridSpace) * this.InputSettings.DisplaySettings.GridSpace;
                            }
                            if (tempLeft < 0)
                            {
                                tempLeft = 0;
                            }
                            if (tempTop < 0)
                            {
                                tempTop = 0;
                            }
                            if (n == 0)
                            {
                                // ループ最初
                                if (tempLeft + selectedObject.RotatedWidth > 9999 || tempTop + selectedObject.RotatedHeight > 9999)
                                {
                                    // ドロップ先が範囲外
                                    MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_ObjectPositionLimitError"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
                                    return EnumResult.Error;
                                }
                            }
                            else
                            {
                                // 2回目 UndoBufferに情報を記録
                                if (!bCtrl)
                                {
                                    oUndoObject.Add(EnumObjectEditType.Edit, selectedObject);
                                }
                                // The checked positions are cast to int, so any fraction left when
                                // grid snapping is off is truncated.
                                selectedObject.RotatedLeft = (int)tempLeft;
                                selectedObject.RotatedTop = (int)tempTop;
                                if (selectedObject.InputObjectType == EnumInputObjectType.Input)
                                {
                                    // A moved input item has its header arrangement recomputed at
                                    // the new position.
                                    ArrangeHeaderInputObject(selectedObject as Input);
                                }
                                if (bCtrl)
                                {
                                    this.InputSettings.InputObjects.AddNewObject(selectedObject);
                                    oUndoObject.Add(EnumObjectEditType.Add, selectedObject);
                                }
                            }
                        }
                    }
                }
                // The header area is recomputed once after all objects have moved, and only then
                // is the single undo step committed.
                SetHeaderAreaSize();
                UndoObject.Commit(oUndoObject);

                if (bCtrl)
                {
                    // After a copy, the selection is replaced with the clones, so further edits
                    // act on the new objects.
                    this.InputViewBase.SelectAll(false);
                    //複製したオブジェクトを選択
                    this.InputViewBase.SelectControls(oMoveObjects.Select(oObject => oObject.ObjectID));
                }

                this.UpdateCanSendTo();

                this.UpdateEdit();

                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // Unlike the other commands, failures here are reported with a specific message
                // key passed to HandleException.
                this.HandleException("MessageBoxText.E_ArrangeBringObjectError", e, true);
                return EnumResult.Error;
            }
        }
        #endregion マウス
        #endregion コマンド
        #endregion メソッド
    }
}
