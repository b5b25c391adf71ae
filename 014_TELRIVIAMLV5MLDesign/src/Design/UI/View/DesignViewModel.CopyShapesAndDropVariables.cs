/*
 * Copies or moves the selected design objects between the design area and the outside area, and
 * applies dragged variables to an existing shape or to newly created objects. Each editing path
 * opens an edit with StartObjectsEditing and closes it with CompleteObjectsEditing. Each path
 * records its changes in a DesignUndoBufferInfo taken from Manager.Design, which becomes an undo
 * step when Regist is called. The copy paths build their copies with CreateCopyOfAreaShape and
 * check them against the page's object limit with CanAddObjects before any copy is inserted. The
 * variable paths pick an AssignVariableTo* helper by object or variable type, notify Manager.Input
 * for Local or Global data references, and select the resulting object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using EnumRotation = TELRIVIA.MLV5.Common.Design.EnumRotation;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;
using EnumCheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class DesignViewModel : ViewModelBase
    {
        #region Public Methods

        #region MoveOutAreaSelectedShapes

        /// <summary>
        /// デザイン外エリアの選択オブジェクトを移動します。
        /// </summary>
        /// <param name="oMoveRect">移動先</param>
        public void MoveOutAreaSelectedShapes(IntRect oMoveRect)
        {
            // The edit opened here stays open until CompleteObjectsEditing at the end, so the
            // whole move runs inside a single edit.
            Manager.Design.StartObjectsEditing(IsFrontSheet);

            // The undo buffer is created before the loop, so each object's entry is added before
            // its X and Y are overwritten.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBuffer = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditMoveToDesignArea);

            // The target position for the next shape. Its Y advances by each shape's height plus
            // DragObjectDistance, so the shapes stack downward. For example, with a start Y of
            // 100, a first shape 40 high and a distance d, the second shape is placed at Y 140 +
            // d.
            IntRect oNewMoveRect = oMoveRect;
            ArrayOfDesignObject oMoveObjects = new ArrayOfDesignObject();
            foreach (var oShape in OutSelectedShapes)
            {
                // An object not found in DesignObjects (index -1) is still moved, but it gets no
                // undo entry.
                int nIndex = DesignObjects.IndexOf(oShape.ObjectData);
                if (nIndex != -1)
                {
                    oUndoBuffer.Add(nIndex, oShape.ObjectData);
                }

                oShape.ObjectData.X = oNewMoveRect.X;
                oShape.ObjectData.Y = oNewMoveRect.Y;
                oMoveObjects.Add(oShape.ObjectData);
                oNewMoveRect.Y += oShape.ObjectData.AreaShapeHeight + DragObjectDistance;
            }

            // The objects are moved in the order of OutSelectedShapes, at the stacked positions
            // set in the loop.
            MoveToDesignOutArea(oMoveObjects);

            // The undo step is registered only after the move, while the edit is still open.
            oUndoBuffer.Regist();

            Manager.Design.CompleteObjectsEditing(IsFrontSheet, true);
        }

        #endregion // MoveOutAreaSelectedShapes

        #region CopyAreaSelectedShapes

        /// <summary>
        /// デザイン内エリアの選択オブジェクトをコピーします。
        /// </summary>
        /// <param name="oMovingVector">表示移動量</param>
        public void CopyAreaSelectedShapes(IntVector oMovingVector)
        {
            ArrayOfDesignObject oNewDesignObjects = new ArrayOfDesignObject();
            ArrayOfDesignGroup oNewDesignGroups = new ArrayOfDesignGroup();

            // Gathers every group reachable from each selected group key through GetGroupAllIDs.
            // An ID with no matching entry in DesignGroup is skipped.
            foreach (int nTmpID in SelectedGroupObjects.Keys)
            {
                List<int> grpIDs = DesignGroup.GetGroupAllIDs(nTmpID);
                List<int>.Enumerator it = grpIDs.GetEnumerator();
                while (it.MoveNext())
                {
                    int nId = it.Current;
                    var grp = DesignGroup.FirstOrDefault(p => p.GroupID == nId);
                    if (grp != null)
                        oNewDesignGroups.Add(grp);
                }
            }

            // The renaming of group items inside the loop below works on this cloned collection,
            // not on the collection gathered above.
            oNewDesignGroups = oNewDesignGroups.Clone() as ArrayOfDesignGroup;

            // Becomes true at the first Graphic copy that CheckLargeImage reports as large. Later
            // graphics are then not checked, and the warning is shown at most once.
            bool bIsLargeImage = false;

            foreach (var oShape in AreaSelectedShapesWithGroup)
            {
                // The moving adorner is hidden for every selected shape, even when its copy comes
                // back null.
                oShape.HideMovingAdorner();

                // The copy is offset by oMovingVector. A null copy is left out of the new objects,
                // and its group item is not renamed.
                DesignObject oAreaObject = CreateCopyOfAreaShape(oShape, oMovingVector);

                if (oAreaObject != null)
                {
                    // For a quarter-turn rotation, the rect swaps width and height around the same
                    // center. Example: X=10, Y=20, W=100, H=40 gives X=10+60/2=40,
                    // Y=20+(-60)/2=-10, W=40, H=100, and both rects have their center at (60,40).
                    // Integer division truncates odd differences toward zero.
                    if (oAreaObject.Rotation == EnumRotation.Rotation90 || oAreaObject.Rotation == EnumRotation.Rotation270)
                    {
                        oAreaObject.AreaShapeRect = new IntRect(oAreaObject.X + (oAreaObject.AreaShapeWidth - oAreaObject.AreaShapeHeight) / 2, oAreaObject.Y + (oAreaObject.AreaShapeHeight - oAreaObject.AreaShapeWidth) / 2, oAreaObject.AreaShapeHeight, oAreaObject.AreaShapeWidth);
                    }

                    oAreaObject.IsCreating = true;

                    // カラー図形、簡易インポートのチェック
                    if (oAreaObject is Common.Design.Data.Graphic && !bIsLargeImage)
                    {
                        // カラー図形、簡易インポートのチェック
                        bIsLargeImage = Manager.Design.CheckLargeImage(oAreaObject);
                    }   

                    oNewDesignObjects.Add(oAreaObject);
                }

                // GroupのItemを置換する
                DesignGroupItem groupItem;
                // This runs only when the copy received a new name and the original name belongs
                // to one of the cloned groups. That group item then lists the copy in place of the
                // original, so the copied groups point at the copies.
                if (oAreaObject != null && oShape.ObjectData.Name != oAreaObject.Name && oNewDesignGroups.ContainsGroup(oShape.ObjectData.Name, out groupItem))
                {
                    groupItem.Items.Remove(oShape.ObjectData.Name);
                    groupItem.Items.Add(oAreaObject.Name);
                }
            }

            //ページ内最大オブジェクト数チェック
            if (!Manager.Design.CanAddObjects(this.IsBackSheet, oNewDesignObjects)) return;

            // The warning appears only after the count check passes, so a copy rejected for
            // exceeding the limit shows nothing.
            if (bIsLargeImage)
            {
                MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("Message.InsertLargeColorGraphic"), MessageBoxButton.OK);
            }

            // All inserts, the group copy and the optional move to the outside area run inside
            // this single edit.
            Manager.Design.StartObjectsEditing(IsFrontSheet);

            // The copies themselves are inserted, so the undo entries and the selection below find
            // them on the sheet. The second argument is false, the same form the other bulk adds
            // here use.
            DesignObjects.Add(oNewDesignObjects, false);

            // DesignGroup.Copy is applied to the renamed clones, and its result replaces
            // oNewDesignGroups. The root lookups below therefore use the groups that are actually
            // added.
            oNewDesignGroups = DesignGroup.Copy(oNewDesignGroups);
            DesignGroup.Add(oNewDesignGroups, false);

 
            // In MoveToOutArea mode the copies go straight to the outside area, and the selection
            // is left unchanged in the branch below.
            if (AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
            {
                MoveToDesignOutArea(oNewDesignObjects);
            } 
            
            Manager.Design.CompleteObjectsEditing(IsFrontSheet, true);

            //Undoバッファ
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBuffer;

            // Undo entries are built after the edit completes, so IndexOf finds each copy at its
            // inserted position. Each copy is stored as a Clone, while related objects are stored
            // as the live instances.
            if (AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
            {
                oUndoBuffer = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditMoveAndCopyToOutArea);

                int nIndex = -1;
                foreach (DesignObject oObject in oNewDesignObjects)
                {
                    // False marks the copy as a main entry. Related objects are added with the
                    // flag set to true, which tells the two kinds apart in the buffer.
                    oObject.UndoRedoRelativeRelationObject = false;
                    nIndex = DesignObjects.IndexOf(oObject);
                    oUndoBuffer.Add(nIndex, oObject.Clone() as DesignObject);

                    // Related objects are added to the undo step only when the sheet is a variable
                    // label.
                    if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
                    {
                        foreach (DesignObject oRelation in DesignObjects.GetAllRelativeRelationObjects(oObject.Name))
                        {
                            nIndex = DesignObjects.IndexOf(oRelation);
                            oRelation.UndoRedoRelativeRelationObject = true;
                            oUndoBuffer.Add(nIndex, oRelation);
                        }
                    }
                    
                }

                oUndoBuffer.Regist();

            }
            else
            {
                // The selection is replaced with the copies. The group selection is then rebuilt
                // from the copied groups.
                SetObjectSelection(oNewDesignObjects);
                SelectedGroupObjects.Clear();

                List<int> groupIds = new List<int>();
                // Collects each distinct root group ID, so nested groups are selected once through
                // their top group. For example, groups 5 and 7 that both have root 5 add only 5.
                foreach (var g in oNewDesignGroups)
                {
                    int rootId = oNewDesignGroups.GetRootGroupId(g.GroupID);
                    if (!groupIds.Contains(rootId))
                        groupIds.Add(rootId);
                }
                foreach (int nTmpID in groupIds)
                {
                    SelectedGroupObjects.Add(nTmpID);
                }

                // UndoBufferInfoに変更を格納する。
                oUndoBuffer = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditMoveAndCopy);
                {
                    // Same entry layout as the outside-area branch, registered under the
                    // EditMoveAndCopy operation mode.
                    int nIndex = -1;
                    foreach (DesignObject oObject in oNewDesignObjects)
                    {
                        oObject.UndoRedoRelativeRelationObject = false;
                        nIndex = DesignObjects.IndexOf(oObject);
                        oUndoBuffer.Add(nIndex, oObject.Clone() as DesignObject);

                        if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
                        {
                            foreach (DesignObject oRelation in DesignObjects.GetAllRelativeRelationObjects(oObject.Name))
                            {
                                nIndex = DesignObjects.IndexOf(oRelation);
                                oRelation.UndoRedoRelativeRelationObject = true;
                                oUndoBuffer.Add(nIndex, oRelation);
                            }
                        }
                    }

                    oUndoBuffer.Regist();
                }
            }
        }

        #endregion // CopyAreaSelectedShapes

        #region CopyOutAreaSelectedShapes

        /// <summary>
        /// デザイン外エリアの選択オブジェクトをコピーします。
        /// </summary>
        /// <param name="oRect">配置場所</param>
        public void CopyOutAreaSelectedShapes(IntRect oRect)
        {
            ArrayOfDesignObject oCopyObjects = new ArrayOfDesignObject();

            IntRect oNewRect = oRect;
            foreach (var oShape in OutSelectedShapes)
            {
                // A zero vector is used because the position is overwritten below from oNewRect.
                DesignObject oOutObject = CreateCopyOfAreaShape(oShape, new IntVector());

                if (oOutObject != null)
                {
                    // The rect swap runs before X and Y are set, so the final position comes from
                    // oNewRect, and the swapped height drives the stacking step.
                    if (oOutObject.Rotation == EnumRotation.Rotation90 || oOutObject.Rotation == EnumRotation.Rotation270)
                    {
                        oOutObject.AreaShapeRect = new IntRect(oOutObject.X + (oOutObject.AreaShapeWidth - oOutObject.AreaShapeHeight) / 2, oOutObject.Y + (oOutObject.AreaShapeHeight - oOutObject.AreaShapeWidth) / 2, oOutObject.AreaShapeHeight, oOutObject.AreaShapeWidth);
                    }

                    oOutObject.X = oNewRect.X;
                    oOutObject.Y = oNewRect.Y;
                    oOutObject.IsCreating = true;
                    oCopyObjects.Add(oOutObject);
                    // Advances by the copy's height plus DragObjectDistance, so the copies stack
                    // downward from oRect.
                    oNewRect.Y += oOutObject.AreaShapeHeight + DragObjectDistance;
                }
            }

            //ページ内最大オブジェクト数チェック
            if (!Manager.Design.CanAddObjects(this.IsBackSheet, oCopyObjects)) return;

            // The insert and the move run inside this single edit. The copies are inserted first,
            // so MoveToDesignOutArea handles objects already on the sheet.
            Manager.Design.StartObjectsEditing(IsFrontSheet);

            DesignObjects.Add(oCopyObjects, false);

            MoveToDesignOutArea(oCopyObjects);

            Manager.Design.CompleteObjectsEditing(IsFrontSheet, true);

            // Created after CompleteObjectsEditing. Each copy is recorded as a Clone at its index
            // in DesignObjects.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBuffer = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditMoveAndCopyToDesignArea);

            int nCreateIndex = -1;
            foreach (DesignObject oObject in oCopyObjects)
            {
                nCreateIndex = DesignObjects.IndexOf(oObject);
                oUndoBuffer.Add(nCreateIndex, oObject.Clone() as DesignObject);
            }

            oUndoBuffer.Regist();
        }

        #endregion // CopyOutAreaSelectedShapes

        #region AssignDropVariableToObject

        /// <summary>
        /// ドラッグされた変数を指定された図形に適応します。
        /// </summary>
        /// <param name="eVariableReference">ドラッグ先変数参照</param>
        /// <param name="oVariable">変数</param>
        /// <param name="oAssginObject">図形</param>
        public void AssignDropVariableToObject(EnumVariableReference eVariableReference, VariableItem oVariable, DesignObject oAssginObject)
        {
            // Stays false unless the target holds pasted content, or is a command that is not yet
            // a data variable. In that case the confirmation below is skipped.
            bool bCheckAssign = false;

            // Assignment is accepted without asking only for pasted (fixed) content, a pasted graphic,
            // or a command that is not yet a data variable. Every other case, including object
            // types not listed, needs the user to confirm.
            switch (oAssginObject.ObjectType)
            {
                case EnumObjectType.Text:
                    if ((oAssginObject as Text).DataType == EnumDataType.Paste) bCheckAssign = true;
                    break;
                case EnumObjectType.Barcode:
                    if ((oAssginObject as Barcode).DataType == EnumDataType.Paste) bCheckAssign = true;
                    break;
                case EnumObjectType.TwoDimensionCode:
                    if ((oAssginObject as TwoDimensionCode).DataType == EnumDataType.Paste) bCheckAssign = true;
                    break;
                case EnumObjectType.CompositeSymbol:
                    if ((oAssginObject as CompositeSymbol).DataType == EnumDataType.Paste) bCheckAssign = true;
                    break;
                case EnumObjectType.Graphic:
                    if ((oAssginObject as Common.Design.Data.Graphic).GraphicType == EnumGraphicType.Paste) bCheckAssign = true;
                    break;
                case EnumObjectType.Command:
                    if (!(oAssginObject as Command).IsDataVariable) bCheckAssign = true;
                    break;
                case EnumObjectType.Rfid:
                    if ((oAssginObject as Rfid).DataType == EnumDataType.Paste) bCheckAssign = true;
                    break;
            }

            if (!bCheckAssign)
            {
                // Cancelling or closing the question returns before any undo entry is made or
                // anything changes. The message is filled with the object's name and the
                // variable's name.
                if (MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("MessageText.Q_CheckAssignVariable", oAssginObject.Name, oVariable.Name), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    return;
            }

            // The undo buffer is filled before the assignment helpers run, so the target and its
            // related objects are added in their pre-assignment state.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBuffer = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.DragAndDropEditObject);

            oAssginObject.UndoRedoRelativeRelationObject = false;
            // The target is added with the relation flag set to false. Related objects are added
            // with the flag set to true, and only if IndexOf finds them.
            oUndoBuffer.Add(DesignObjects.IndexOf(oAssginObject), oAssginObject);

            if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
            {
                foreach (DesignObject oRelation in DesignObjects.GetAllRelativeRelationObjects(oAssginObject.Name))
                {
                    int nIndex = DesignObjects.IndexOf(oRelation);
                    if (nIndex != -1)
                    {
                        oRelation.UndoRedoRelativeRelationObject = true;
                        oUndoBuffer.Add(nIndex, oRelation);
                    }
                }
            }

            DesignObject oNewObject = null;

            // An object type without a case leaves oNewObject null. The undo step is still
            // registered, and the selection ends up empty.
            switch (oAssginObject.ObjectType)
            {
                case EnumObjectType.Text:
                    oNewObject = AssignVariableToText(oAssginObject as Text, eVariableReference, oVariable);
                    break;
                case EnumObjectType.Barcode:
                    oNewObject = AssignVariableToBarcode(oAssginObject as Barcode, eVariableReference, oVariable);
                    break;
                case EnumObjectType.TwoDimensionCode:
                    oNewObject = AssignVariableToTwoDimensionCode(oAssginObject as TwoDimensionCode, eVariableReference, oVariable);
                    break;
                case EnumObjectType.CompositeSymbol:
                    // Yes passes the variable as the first variable argument and No as the second.
                    // Cancel assigns nothing, yet the undo step is still registered.
                    MessageBoxResult eResult = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("Message.DragDropCompositeSymbol"), MessageBoxButton.YesNoCancel);
                    if (eResult == MessageBoxResult.Yes)
                    {
                        oNewObject = AssignVariableToCompositeSymbol(oAssginObject as CompositeSymbol, eVariableReference, oVariable, null);
                    }
                    else if (eResult == MessageBoxResult.No)
                    {
                        oNewObject = AssignVariableToCompositeSymbol(oAssginObject as CompositeSymbol, eVariableReference, null, oVariable);
                    }
                    break;
                case EnumObjectType.Graphic:
                    oNewObject = AssignVariableToGraphic(oAssginObject as Common.Design.Data.Graphic, eVariableReference, oVariable);
                    break;
                case EnumObjectType.Command:
                    oNewObject = AssignVariableToCommand(oAssginObject as Command, eVariableReference, oVariable);
                    break;
                case EnumObjectType.Rfid:
                    // The UHF band uses the UHF helper, and any other band uses
                    // AssignVariableToRfid.
                    if ((oAssginObject as Rfid).CommunicationBand == EnumCommunicationBand.UHF)
                    {
                        oNewObject = AssignVariableToRfidUHF(oAssginObject as Rfid, eVariableReference, oVariable);
                    }
                    else
                    {
                        oNewObject = AssignVariableToRfid(oAssginObject as Rfid, eVariableReference, oVariable);
                    }
                    break;
            }

            // Input is notified only for local or global variable references, and it receives the
            // undo item before Regist.
            if (oAssginObject.DataReferenceType == EnumDataReferenceType.Local || oAssginObject.DataReferenceType == EnumDataReferenceType.Global)
            {
                // Reads the target's reference type after the helper has run, so a reference type
                // the assignment just set counts here.
                Manager.Input.DesignChanged(oUndoBuffer.BufferItem);
            }

            oUndoBuffer.Regist();


            // The selection is always cleared. It is refilled only with the object the helper
            // returned, if any.
            ClearObjectSelection();

            if (oNewObject != null)
            {
                SelectedObjects.Add(oNewObject);
            }
        }

        #endregion // AssignDropVariableToObject

        #region SetVariableToNewDefaultObject

        /// <summary>
        /// 変数を配置場所に作成する。
        /// </summary>
        /// <param name="oVariableDrop">変数ドロップ</param>
        /// <param name="oDotRect">配置場所</param>
        /// <param name="eRotation">配置向き</param>
        public void SetVariableToNewDefaultObject(VariableDragDrop oVariableDrop, IntRect oDotRect, EnumRotation eRotation)
        {
            //ページ内最大オブジェクト数チェック
            if (!Manager.Design.CanAddObjects(this.IsBackSheet, oVariableDrop.VariableItemList.Count)) return;

            // 選択を解除
            ClearObjectSelection();

            // One buffer instance serves every dropped variable. Each created object is added to
            // it and then registered with Regist.
            MLDesign.Design.Manager.DesignUndoBufferInfo oUndoBuffer = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.DragAndDropNewObject);

            // The count check above uses the full list count, even though some variables may end
            // up creating no object.
            foreach (VariableItem oVariable in oVariableDrop.VariableItemList)
            {
                DesignObject oCreateObject = null;
                // Variable types without a case create no object.
                switch (oVariable.Type)
                {
                    case EnumVariableType.Input:
                        // An input variable whose input type is Graphic becomes a
                        // graphic. Any other input variable becomes text.
                        if (oVariable.InputSettings.InputType == EnumVariableInputType.Graphic)
                        {
                            // An input graphic is created from the variable's Number and its
                            // reference, then bound to the variable.
                            Common.Design.Data.Graphic oGraphic = CreateNewGraphicInput(oDotRect, eRotation, oVariableDrop.VariableReference, oVariable.Number);

                            oCreateObject = AssignVariableToGraphic(oGraphic, oVariableDrop.VariableReference, oVariable);
                        }
                        else
                        {
                            Text oText = CreateNewText(oDotRect, eRotation);

                            oCreateObject = AssignVariableToText(oText, oVariableDrop.VariableReference, oVariable);
                        }
                        break;
                    // All of these variable types become a new text object at the drop position.
                    case EnumVariableType.Sequence:
                    case EnumVariableType.DateTime:
                    case EnumVariableType.System:
                    case EnumVariableType.Calculate:
                    case EnumVariableType.Fix:
                    case EnumVariableType.Copy:
                    case EnumVariableType.Condition:
                        Text oTempText = CreateNewText(oDotRect, eRotation);

                        oCreateObject = AssignVariableToText(oTempText, oVariableDrop.VariableReference, oVariable);
                        break;
                    case EnumVariableType.Join:
                        // A Join variable using the symbol wizard becomes a barcode of its
                        // configured type. A null barcode creates nothing.
                        if (oVariable.JoinSettings.IsSymbolWizard)
                        {
                            Barcode oTempBarcode = CreateNewBarcode(oDotRect, eRotation, oVariable.JoinSettings.BarcodeType);

                            if (oTempBarcode != null)
                            {
                                // QrCode_Model2 and HinsiNo barcodes get CheckDigitType None
                                // before the variable is assigned.
                                if (oVariable.JoinSettings.BarcodeType == EnumSymbolTypes.QrCode_Model2 || oVariable.JoinSettings.BarcodeType == EnumSymbolTypes.HinsiNo)
                                {
                                    oTempBarcode.CheckDigitType = EnumCheckDigitType.None;
                                }

                                oCreateObject = AssignVariableToBarcode(oTempBarcode, oVariableDrop.VariableReference, oVariable);
                            }
                        }
                        else
                        {
                            Text oTempText1 = CreateNewText(oDotRect, eRotation);

                            oCreateObject = AssignVariableToText(oTempText1, oVariableDrop.VariableReference, oVariable);
                        }
                        break;
                    case EnumVariableType.Symbol:
                        if (oVariable.SymbolSettings.IsSymbolWizard)
                        {
                            if (oVariable.SymbolSettings.IsComposite)
                            {
                                // A composite wizard symbol asks the same Yes/No/Cancel question
                                // as the drop on an existing composite symbol. Cancel, or a null
                                // symbol, creates nothing.
                                CompositeSymbol oTempCompositeSymbol = CreateNewCompositeSymbol(oDotRect, eRotation, oVariable.SymbolSettings.BarcodeType);

                                if (oTempCompositeSymbol != null)
                                {
                                    MessageBoxResult eResult = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("Message.DragDropCompositeSymbol"), MessageBoxButton.YesNoCancel);
                                    if (eResult == MessageBoxResult.Yes)
                                    {
                                        oCreateObject = AssignVariableToCompositeSymbol(oTempCompositeSymbol, oVariableDrop.VariableReference, oVariable, null);
                                    }
                                    else if (eResult == MessageBoxResult.No)
                                    {
                                        oCreateObject = AssignVariableToCompositeSymbol(oTempCompositeSymbol, oVariableDrop.VariableReference, null, oVariable);
                                    }
                                }
                            }
                            else
                            {
                                Barcode oTempBarcode = CreateNewBarcode(oDotRect, eRotation, oVariable.SymbolSettings.BarcodeType);

                                if (oTempBarcode != null)
                                {
                                    oCreateObject = AssignVariableToBarcode(oTempBarcode, oVariableDrop.VariableReference, oVariable);
                                }
                            }
                        }
                        else
                        {
                            // A Symbol variable without the wizard becomes a QrCode_Model2
                            // barcode.
                            Barcode oTempBarcode = CreateNewBarcode(oDotRect, eRotation, EnumSymbolTypes.QrCode_Model2);

                            oCreateObject = AssignVariableToBarcode(oTempBarcode, oVariableDrop.VariableReference, oVariable);
                        }
                        break;
                    case EnumVariableType.RFID:
                        // A new RFID object is built and bound through the UHF helper before
                        // CanAddRFIDVariableObject decides whether it may be added.
                        oCreateObject = AssignVariableToRfidUHF(CreateNewRfid(null, false, EnumICChip.None), oVariableDrop.VariableReference, oVariable);

                        if (!Manager.Design.CanAddRFIDVariableObject(false, oCreateObject))
                        {
                            // When the new RFID is refused, the first RFID on the sheet from
                            // GetDesignObjects(false) is used instead. If none exists, the new
                            // object is kept and added below.
                            DesignObject rfid = Settings.GetDesignObjects(false).GetFirstDesignObject(EnumObjectType.Rfid);
                            if (rfid != null && rfid is Rfid)
                            {
                                Rfid oNew = rfid as Rfid;
                                bool bChanged = false;

                                // For an HF or UHF existing RFID, the user is asked whether to
                                // reassign it. Yes rebinds it through the UHF helper, and either
                                // answer discards the new object. For any other band, the new
                                // object is kept and added below.
                                if (oNew.CommunicationBand == EnumCommunicationBand.HF)
                                {
                                    if (MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("MessageText.Q_CheckRFIDHFVariable", oVariable.Name), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                    {
                                        rfid = AssignVariableToRfidUHF(rfid as Rfid, oVariableDrop.VariableReference, oVariable);
                                        bChanged = true;
                                    }

                                    oCreateObject = null;
                                }
                                else if (oNew.CommunicationBand == EnumCommunicationBand.UHF)
                                {
                                    if (MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("MessageText.Q_CheckRFIDUHFVariable", oVariable.Name), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                    {
                                        rfid = AssignVariableToRfidUHF(rfid as Rfid, oVariableDrop.VariableReference, oVariable);
                                        bChanged = true;
                                    }

                                    oCreateObject = null;
                                }

                                // Notification and registration happen here only when the existing
                                // RFID was rebound.
                                if (bChanged)
                                {
                                    if (rfid.DataReferenceType == EnumDataReferenceType.Local
                                        || rfid.DataReferenceType == EnumDataReferenceType.Global)
                                    {
                                        Manager.Input.DesignChanged(oUndoBuffer.BufferItem);
                                    }

                                    oUndoBuffer.Regist();
                                }

                                // The existing RFID is selected whatever the user answered.
                                SelectedObjects.Add(rfid);
                            }
                        }
                        break;
                }

                // A created object is inserted, marked as no longer creating, and added to the
                // undo buffer, then the step is registered.
                if (oCreateObject != null)
                {
                    DesignObjects.Add(oCreateObject);

                    oCreateObject.IsCreating = false;

                    if (oCreateObject.DataReferenceType == EnumDataReferenceType.Local
                        || oCreateObject.DataReferenceType == EnumDataReferenceType.Global)
                    {
                        // DesignChanged receives the buffer item before this object's entry is
                        // added, the reverse of the order in AssignDropVariableToObject.
                        Manager.Input.DesignChanged(oUndoBuffer.BufferItem);
                    }

                    // The index is read after the insert, so it is the object's position on the
                    // sheet.
                    oUndoBuffer.Add(DesignObjects.IndexOf(oCreateObject), oCreateObject);

                    oUndoBuffer.Regist();

                    // The selection was cleared only once before the loop, so every object created
                    // by this drop ends up selected together.
                    SelectedObjects.Add(oCreateObject);
                }
            }
        }
        #endregion // SetVariableToNewDefaultObject

        #endregion
    }
}
