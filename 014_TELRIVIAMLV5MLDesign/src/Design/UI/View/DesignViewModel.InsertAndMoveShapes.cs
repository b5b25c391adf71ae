/*
 * Inserts a new design object into the current sheet from a dragged rectangle, and moves the
 * shapes selected inside an area, recording an undo entry for each action. InsertShape switches on
 * Manager.Design.MouseClickMode. Paste modes build an object with no variable. Input modes first
 * add a variable through Manager.Variable and bind it only when that call returns OK. Any object
 * that results is added to DesignObjects, recorded for undo and selected. MoveAreaSelectedShapes
 * brackets its work between StartObjectsEditing and CompleteObjectsEditing, and either shifts each
 * shape by a vector or hands the shapes to MoveToDesignOutArea.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;

using TELRIVIA.MLV5.Controls;

using TELRIVIA.MLV5.MLDesign.Variable;

using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Printer;
using DevExpress.Xpf.LayoutControl;
using static System.Windows.Visibility;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>設計画面ビューモデル</summary>
	public partial class DesignViewModel : ViewModelBase
	{
		#region パブリック メソッド

		/// <summary>図形の挿入</summary>
		public DesignObject InsertShape(IntPoint oStartPos, IntPoint oEndPos, EnumRotation eRotation)
		{
			// Stays null when the mode is Select, a dialog is cancelled or a variable cannot be
			// added; a null result skips the insertion block below and is returned as is.
			DesignObject oDataRef = null;
			// The undo entry is reserved before the switch so that each AddVariable call can
			// record the new variable into the same buffer item as the inserted object.
			MLDesign.Design.Manager.DesignUndoBufferInfo oRefUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.ObjectInsert);

			IntRect oDrawArea = new IntRect(oStartPos, oEndPos);

			// Every input case follows one pattern: add a variable of the matching type, create
			// the shape only on EnumResult.OK, then bind it with a Local reference.
			switch (Manager.Design.MouseClickMode)
			{
				//--------------
				// テキスト貼付（貼り付け）
				//--------------
				case EnumMouseClickMode.InsertTextPaste:
					oDataRef = CreateNewText(oDrawArea, eRotation);
					break;
				//--------------
				// テキスト入力
				//--------------
				case EnumMouseClickMode.InsertTextInput:
					VariableItem oVarRef;
					List<VariableItem> oDelVariableList;
					// When AddVariable does not return OK, no text is created and oDataRef stays
					// null, so nothing is inserted.
					if (Manager.Variable.AddVariable(EnumVariableAddType.Text_Input, out oVarRef, out oDelVariableList, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						Text oText = CreateNewText(oDrawArea, eRotation);
						// The value returned by AssignVariableToText, not oText itself, becomes
						// the inserted object.
						oDataRef = this.AssignVariableToText(oText, EnumVariableReference.Local, oVarRef);
					}
					break;
				//--------------
				// テキスト連番
				//--------------
				case EnumMouseClickMode.InsertTextSequence:
					VariableItem oVarRef2;
					List<VariableItem> oDelVariableList2;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Text_Sequence, out oVarRef2, out oDelVariableList2, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						Text oText = CreateNewText(oDrawArea, eRotation);
						oDataRef = this.AssignVariableToText(oText, EnumVariableReference.Local, oVarRef2);
					}
					break;
				//--------------
				// テキスト日付時刻
				//--------------
				case EnumMouseClickMode.InsertTextDateTime:
					VariableItem oVarRef3;
					List<VariableItem> oDelVariableList3;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Text_DateTime, out oVarRef3, out oDelVariableList3, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						Text oText = CreateNewText(oDrawArea, eRotation);
						oDataRef = this.AssignVariableToText(oText, EnumVariableReference.Local, oVarRef3);
					}
					break;
				//--------------
				// バーコード貼付
				//--------------
				case EnumMouseClickMode.InsertBarcodePaste:
					// Pasted and input barcodes both start as Code39, while the GS1 and Code128
					// modes below pick their own symbology.
					oDataRef = CreateNewBarcode(oDrawArea, eRotation, EnumSymbolTypes.Code39);
					break;
				//--------------
				// バーコード入力
				//--------------
				case EnumMouseClickMode.InsertBarcodeInput:
					VariableItem oVarRef4;
					List<VariableItem> oDelVariableList4;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Barcode_Input, out oVarRef4, out oDelVariableList4, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						Barcode oBarcode = CreateNewBarcode(oDrawArea, eRotation, EnumSymbolTypes.Code39);
						oDataRef = this.AssignVariableToBarcode(oBarcode, EnumVariableReference.Local, oVarRef4);
					}
					break;
				//--------------
				// GS1 DataBar
				//--------------
				case EnumMouseClickMode.InsertBarcodeGS1Databar:
					VariableItem oVarRef5;
					List<VariableItem> oDelVariableList5;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Barcode_Gs1Databar, out oVarRef5, out oDelVariableList5,
						oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						// The DataBar variable is paired with the Omnidirectional symbology.
						Barcode oBarcode = CreateNewBarcode(oDrawArea, eRotation, EnumSymbolTypes.Gs1DataBar_Omnidirectional);
						oDataRef = AssignVariableToBarcode(oBarcode, EnumVariableReference.Local, oVarRef5);
					}
					break;
				//--------------
				// GS1-128
				//--------------
				case EnumMouseClickMode.InsertBarcodeGS1_128:
					VariableItem oGs1128VariableRef;
					List<VariableItem> oGs1128DelVariableList;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Barcode_Gs1128, out oGs1128VariableRef, out oGs1128DelVariableList, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						Barcode oGs1128Ref = CreateNewBarcode(oDrawArea, eRotation, EnumSymbolTypes.Gs1_128);
						oDataRef = this.AssignVariableToBarcode(oGs1128Ref, EnumVariableReference.Local, oGs1128VariableRef);
					}
					break;
				//--------------
				// Code128
				//--------------
				case EnumMouseClickMode.InsertBarcodeCode128:
					VariableItem oCodeVariableRef;
					List<VariableItem> oCodeDelVariableList;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Barcode_Code128, out oCodeVariableRef, out oCodeDelVariableList, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						Barcode oCodeRef = CreateNewBarcode(oDrawArea, eRotation, EnumSymbolTypes.Code128);
						oDataRef = this.AssignVariableToBarcode(oCodeRef, EnumVariableReference.Local, oCodeVariableRef);
					}
					break;
				//--------------
				// 二次元コード貼付
				//--------------
				case EnumMouseClickMode.InsertTwoDimensionCodePaste:
					// Two-dimension codes start as QR Model 2 for both paste and input.
					oDataRef = CreateNewTwoDimensionCode(oDrawArea, eRotation, EnumSymbolTypes.QrCode_Model2);
					break;
				//--------------
				// 二次元コード入力
				//--------------
				case EnumMouseClickMode.InsertTwoDimensionCodeInput:
					VariableItem oVarRef6;
					List<VariableItem> oDelVariableList6;
					if (Manager.Variable.AddVariable(EnumVariableAddType.TwoDimensionCode_Input, out oVarRef6, out oDelVariableList6, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						TwoDimensionCode oTwoDimensionCode = CreateNewTwoDimensionCode(oDrawArea, eRotation, EnumSymbolTypes.QrCode_Model2);
						oDataRef = this.AssignVariableToTwoDimensionCode(oTwoDimensionCode, EnumVariableReference.Local, oVarRef6);
					}
					break;
				//--------------
				// 合成シンボル貼付
				//--------------
				case EnumMouseClickMode.InsertCompositeSymbolPaste:
					// Composite symbols start as Pdf417 for both paste and input.
					oDataRef = CreateNewCompositeSymbol(oDrawArea, eRotation, EnumSymbolTypes.Pdf417);
					break;
				//--------------
				// 合成シンボル入力
				//--------------
				case EnumMouseClickMode.InsertCompositeSymbolInput:
					// The symbol is built before either question is asked. On Cancel, or when the
					// first variable fails, the case breaks with oDataRef still null, so the
					// symbol is never added.
					CompositeSymbol oCompositeSymbol = CreateNewCompositeSymbol(oDrawArea, eRotation, EnumSymbolTypes.Pdf417);
					List<VariableItem> oDelVariableList8;
					VariableItem oVarRef8 = null;
					VariableItem oVarRef9 = null;
					EnumResult eResult8 = EnumResult.OK;
					EnumResult eResult9 = EnumResult.OK;
					// First question (string index 1): Yes adds a variable, No leaves oVarRef8
					// null with eResult8 still OK, Cancel abandons the insert.
					MessageBoxResult eMBR = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("Message.InsertCompositeSymbolVariable", 1), MessageBoxButton.YesNoCancel, null, "#AppName#");
					if (eMBR == MessageBoxResult.Yes)
					{
						eResult8 = Manager.Variable.AddVariable(EnumVariableAddType.CompositeSymbol_Input, out oVarRef8, out oDelVariableList8, oRefUndoInfo.BufferItem);
						if (eResult8 != EnumResult.OK)
						{
							break;
						}
					}
					else if (eMBR == MessageBoxResult.Cancel)
					{
						break;
					}
					// Second question (string index 2) offers only Yes or No. A failed AddVariable
					// here only clears oVarRef9 and does not abandon the insert.
					eMBR = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("Message.InsertCompositeSymbolVariable", 2), MessageBoxButton.YesNo, null, "#AppName#");
					if (eMBR == MessageBoxResult.Yes)
					{
						eResult9 = Manager.Variable.AddVariable(EnumVariableAddType.CompositeSymbol_Input, out oVarRef9, out oDelVariableList8, oRefUndoInfo.BufferItem);
						if (eResult9 != EnumResult.OK)
						{
							oVarRef9 = null;
						}
					}
					// A failed first variable has already left the case, so eResult8 is OK
					// whenever this line runs. For example, No then No passes null for both
					// references.
					if (eResult8 == EnumResult.OK || eResult9 == EnumResult.OK)
					{
						//----------
						// 入力
						//----------
						oDataRef = this.AssignVariableToCompositeSymbol(oCompositeSymbol, EnumVariableReference.Local, oVarRef8, oVarRef9);
					}
					break;
				//--------------
				// グラフィック貼付
				//--------------
				case EnumMouseClickMode.InsertGraphicPaste:
					string sPath = string.Empty;
					EnumConvertMethod eCM;
					// CPCL devices default to Interpolation and all others to HalfTone; the file
					// dialog can change eCM through its ref parameter.
					if (Manager.Design.Settings.DeviceType == EnumDeviceType.CPCL)
					{
						eCM = EnumConvertMethod.Interpolation;
					}
					else
					{
						eCM = EnumConvertMethod.HalfTone;
					}
					int bitsPerPixel;
					// On OK the dialog supplies the file path, the conversion method and the bits
					// per pixel used to create the graphic. On cancel, oDataRef stays null.
					if (Manager.Design.SelectPasteGraphicFile(Application.Current.MainWindow,
						ref sPath, ref eCM, out bitsPerPixel) == EnumResult.OK)
					{
						oDataRef = CreateNewGraphicPaste(
											oDrawArea,
											eRotation,
											sPath,
											eCM,
											"",
											null,
											null,
											bitsPerPixel);
					}
					// Shows a warning when CheckLargeImage reports the inserted graphic as large;
					// the graphic is still inserted.
					if (Manager.Design.CheckLargeImage(oDataRef))
					{
						MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("Message.InsertLargeColorGraphic"),
							MessageBoxButton.OK, null, "#AppName#");
					}
					break;
				//--------------
				// グラフィック呼出
				//--------------
				case EnumMouseClickMode.InsertGraphicCall:
					// Settings are cloned before SelectGraphic opens its dialog, so a
					// GlobalInformationFile change made during the dialog can be compared against
					// the earlier value.
					DesignSettings tmpDesignSettings = Manager.Design.Settings.Clone() as DesignSettings;    // ShowDialog前のSettings
					oRefUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.ObjectInsert);
					SelectGraphicItem oGraphicItem;
					if (Manager.Graphic.SelectGraphic(null, null, out oGraphicItem) == EnumResult.OK)
					{
						oDataRef = CreateNewGraphicCall(oDrawArea, eRotation, oGraphicItem, "");
						// Two one-sided comparisons detect a change even when one side is null.
						// Before null and after "a" takes the second branch; before "a" and after
						// null takes the first. Either way, the pre-dialog settings go into the
						// undo entry.
						if (!string.IsNullOrEmpty(tmpDesignSettings.GlobalInformationFile) || !string.IsNullOrEmpty(Manager.Design.Settings.GlobalInformationFile))
						{
							if (tmpDesignSettings.GlobalInformationFile != null && !tmpDesignSettings.GlobalInformationFile.Equals(Manager.Design.Settings.GlobalInformationFile))
							{
								oRefUndoInfo.SetLayoutSetting(tmpDesignSettings);
							}
							else if (Manager.Design.Settings.GlobalInformationFile != null && !Manager.Design.Settings.GlobalInformationFile.Equals(tmpDesignSettings.GlobalInformationFile))
							{
								oRefUndoInfo.SetLayoutSetting(tmpDesignSettings);
							}
						}
					}
					break;
				//--------------
				// グラフィック入力
				//--------------
				case EnumMouseClickMode.InsertGraphicInput:
					VariableItem oVarRef7;
					List<VariableItem> oDelVariableList7;
					if (Manager.Variable.AddVariable(EnumVariableAddType.Graphic_Input, out oVarRef7, out oDelVariableList7, oRefUndoInfo.BufferItem) == EnumResult.OK)
					{
						// The graphic is created referencing the new variable's Number and is then
						// bound to that variable.
						Common.Design.Data.Graphic oGraphic = CreateNewGraphicInput(oDrawArea, eRotation, EnumVariableReference.Local, oVarRef7.Number);
						oDataRef = this.AssignVariableToGraphic(oGraphic, EnumVariableReference.Local, oVarRef7);
					}
					break;
				//--------------
				// 線
				//--------------
				case EnumMouseClickMode.InsertLine:
					// Lines take the raw start and end points rather than oDrawArea, which keeps
					// the drag direction.
					oDataRef = CreateNewLine(oStartPos, oEndPos, eRotation);
					break;
				//--------------
				// 四角
				//--------------
				case EnumMouseClickMode.InsertRectangle:
					oDataRef = CreateNewRectangle(oDrawArea, eRotation);
					break;
				//--------------
				// 三角
				//--------------
				case EnumMouseClickMode.InsertTriangle:
					oDataRef = CreateNewTriangle(oDrawArea, eRotation);
					break;
				//--------------
				// 円
				//--------------
				case EnumMouseClickMode.InsertCircle:
					oDataRef = CreateNewCircle(oDrawArea, eRotation);
					break;
				//--------------
				// 表罫線
				//--------------
				case EnumMouseClickMode.InsertTable:
					oDataRef = CreateNewTable(oDrawArea, eRotation);
					break;
				//--------------
				// リバース
				//--------------
				case EnumMouseClickMode.InsertReverse:
					oDataRef = CreateNewReverse(oDrawArea, eRotation);
					break;
				//--------------
				// 赤エリア
				//--------------
				case EnumMouseClickMode.InsertRedArea:
					// A red area is created without a rotation.
					oDataRef = CreateNewRedArea(oDrawArea);
					break;
				//--------------
				// 命令
				//--------------
				case EnumMouseClickMode.InsertCommand:
					oDataRef = CreateNewCommand(oDrawArea, eRotation, true);
					break;
				//--------------
				// ICチップ
				//--------------
				case EnumMouseClickMode.InsertRfid:
					// An RFID ignores the drawn area and starts with EnumICChip.None.
					oDataRef = CreateNewRfid(null, false, EnumICChip.None);
					break;
				//--------------
				// シンボルウィザード
				//--------------
				case EnumMouseClickMode.InsertSymbolWizard:
					oRefUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.ObjectInsert);
					DesignObject oNewObject;
					// A second undo entry is used when the wizard edits an existing item, as
					// opposed to inserting a new one. An existing RFID is taken from the front
					// first, then from the back, and its entry is for the sheet that holds it.
					bool bRfIdOnFront = Manager.Design.DesignFrontView.ViewModel.DesignObjects?.Any(o => o is Rfid) == true;
					// The null-conditional compared with == true treats a null front collection as
					// false, which selects the back sheet's undo entry.
					MLDesign.Design.Manager.DesignUndoBufferInfo oRefUser = Manager.Design.UndoBufferInfo(bRfIdOnFront, EnumOperationMode.EditProperty);
					// Both undo entries are handed to the wizard: oRefUndoInfo for an insert and
					// oRefUser for a property edit.
					if (Manager.Design.SetSymbolWizard(out oNewObject, oRefUndoInfo, oRefUser) == EnumResult.OK)
					{
						if (oNewObject is Barcode)
						{
							//---------------
							// Barcode
							//---------------
							oDataRef = oNewObject as Barcode;
							// IsCreating stays true until the object has been added to
							// DesignObjects, where the shared block below clears it.
							oDataRef.IsCreating = true;
							oDataRef.AreaShapeRect = oDrawArea;
						}
						else if (oNewObject is CompositeSymbol)
						{
							//------------------
							// CompositeSymbol
							//------------------
							oDataRef = oNewObject as CompositeSymbol;
							oDataRef.IsCreating = true;
							oDataRef.AreaShapeRect = oDrawArea;
						}
						else if (oNewObject is Rfid)
						{
							//-------
							// RFID
							//-------
							Rfid oTmpRfId = null;
							// Finds the first RFID already on the front sheet, and searches the
							// back sheet only if the front has none.
							if (Manager.Design.DesignFrontView.ViewModel.DesignObjects != null)
							{
								foreach (DesignObject oObj in Manager.Design.DesignFrontView.ViewModel.DesignObjects)
								{
									if (oObj is Rfid)
									{
										oTmpRfId = oObj as Rfid;
										break;
									}
								}
							}
							if (oTmpRfId == null && Manager.Design.DesignBackView.ViewModel.DesignObjects != null)
							{
								foreach (DesignObject oObj in Manager.Design.DesignBackView.ViewModel.DesignObjects)
								{
									if (oObj is Rfid)
									{
										oTmpRfId = oObj as Rfid;
										break;
									}
								}
							}
							Rfid newRfId = oNewObject as Rfid;
							// With no existing RFID, a fresh one is created and given the wizard's
							// name and communication band values.
							if (oTmpRfId == null)
							{
								//----------
								// 挿入
								//----------
								oDataRef = CreateNewRfid(null, false, EnumICChip.None);
								(oDataRef as Rfid).Name = newRfId.Name;
								(oDataRef as Rfid).CommunicationBand = newRfId.CommunicationBand;
								(oDataRef as Rfid).CommunicationBandSettings = newRfId.CommunicationBandSettings;
							}
							else
							{
								//----------
								// 編集
								//----------
								oRefUser.Add((bRfIdOnFront ? Manager.Design.DesignFrontView : Manager.Design.DesignBackView).ViewModel.DesignObjects.IndexOf(oTmpRfId), oTmpRfId);
								// The existing RFID's pre-edit state was added to oRefUser just
								// above, before these assignments. oDataRef stays null in this
								// path, so the method returns null and the shared insert block is
								// skipped.
								oTmpRfId.CommunicationBand = newRfId.CommunicationBand;
								oTmpRfId.CommunicationBandSettings = newRfId.CommunicationBandSettings;
								// Input data is refreshed only when the RFID is bound to a Local
								// or Global variable, using the edit entry's buffer item.
								if (oTmpRfId.DataReferenceType == EnumDataReferenceType.Local ||
									oTmpRfId.DataReferenceType == EnumDataReferenceType.Global)
								{
									//---------------------------------
									// 変数と結合している時のみ更新
									// バーコードと組成の更新も行う
									//---------------------------------
									Manager.Input.DesignChanged(oRefUser.BufferItem);
								}
								// Commits the edit entry on its own; the reserved insert entry is
								// never registered in this path.
								oRefUser.Regist();
								SetObjectSelection(oTmpRfId, false);
							}
						}
					}
					break;
				//--------------
				// カーソル
				//--------------
				case EnumMouseClickMode.Select:
					break;
			}

			//---------------------
			// 設計オブジェクトに追加
			//---------------------
			if (oDataRef != null)
			{
				// When the manager refuses the object for this sheet, the method returns null
				// before the object is added or any undo entry is registered.
				if (!Manager.Design.CanAddObject(IsBackSheet, oDataRef))
				{
					return null;
				}
				// Adding the object raises the collection's add event while IsCreating is still
				// true.
				DesignObjects.Add(oDataRef);

				//----------------------------------
				// 描画中フラグ OFF
				// (DesignObjects の追加イベント発生後)
				//----------------------------------
				oDataRef.IsCreating = false;

				// Input data is refreshed only when the new object is bound to a Local or Global
				// variable, and the refresh goes into the insert's undo buffer item.
				if (oDataRef.DataReferenceType == EnumDataReferenceType.Local ||
					oDataRef.DataReferenceType == EnumDataReferenceType.Global)
				{
					//------------------------------------
					// 変数と結合している時のみ更新
					// バーコードと組成の更新も行う
					//------------------------------------
					Manager.Input.DesignChanged(oRefUndoInfo.BufferItem);
				}
				// The index is read after Add, so the undo entry records the object's actual
				// position in the collection.
				int iRefIndex = DesignObjects.IndexOf(oDataRef);
				//-----
				// 追加
				//-----
				oRefUndoInfo.Add(iRefIndex, oDataRef);
				oRefUndoInfo.Regist();

				// The new object becomes the selection.
				SetObjectSelection(oDataRef, false);
			}

			// Returns the inserted object, or null when nothing was inserted, including an RFID
			// edited through the wizard.
			return oDataRef;
		}

		/// <summary>エリア内処理対象図形移動（移動先確認）</summary>
		public void MoveAreaSelectedShapes(IntVector oMovingVector)
		{
			// Paired with CompleteObjectsEditing at the end of the method.
			Manager.Design.StartObjectsEditing(IsFrontSheet); //レイアウトの状態変更の場合、チェックを外す。

			MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = null;
			// Picks the undo operation mode from AreaChangeMode; any mode other than the two move
			// modes leaves the method at once.
			if (AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
			{
				oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditMoveToOutArea);
			}
			else if (AreaChangeMode == EnumAreaChangeMode.MoveWithinArea)
			{
				// アンドゥバッファ予約
				oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.EditMoveMouse);
			}
			else
			{
				return;
			}

			// 領域外に移動する図形リスト
			ArrayOfDesignObject oMoveToOutAreaObjects = new ArrayOfDesignObject();

			// 移動した図形リスト
			List<AreaShapeBase> oMovedShapes = new List<AreaShapeBase>();

			// 変数ラベルと一緒に図形を削除する図形リスト
			var oWithVariableLabelDeleteObjs = new List<DesignObject>();

			// Reused across both loops below to hold the clone found by name.
			DesignObject oVLDesignObj = null;
			// 変数ラベルと一緒に削除するため
			if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
			{
				// With variable labels on, every selected shape is cloned before anything moves.
				// The undo entries then hold pre-move copies rather than references that will
				// change.
				foreach (AreaShapeBase oAreaShape in AreaSelectedShapesWithGroup)
				{
					oWithVariableLabelDeleteObjs.Add(oAreaShape.ObjectData.Clone() as DesignObject);
				}
			}

			// エリア内の図形を取得
			foreach (AreaShapeBase oShape in AreaSelectedShapesWithGroup)
			{
				// 相対関連の図形はアンドゥ時に再描画するため、アンドゥバッファ登録時にFalseとする 
				oShape.ObjectData.UndoRedoRelativeRelationObject = false;

				// アンドゥバッファ登録
				//  DesignObjects内のインデックス取得
				int iRilRef = this.DesignObjects.IndexOf(oShape.ObjectData);
				// A shape not found in DesignObjects gets no undo entry but is still moved.
				if (iRilRef != -1)
				{
					if (!Manager.Design.Settings.SheetSettings.IsVariableLabel)
					{
						oUndoInfo.Add(iRilRef, oShape.ObjectData);
					}
					else
					{
						// 変数ラベル設定を考慮し（DesignObjectの参照が変わるため）
						// 挿入時にクローンしたDesignObjectを再度挿入させる
						oVLDesignObj = oWithVariableLabelDeleteObjs.Where(o => o.Name.Equals(oShape.ObjectData.Name)).FirstOrDefault();
						if (oVLDesignObj != null)
						{
							oUndoInfo.Add(iRilRef, oVLDesignObj);
						}
					}
				}

				// 変数ラベルを考慮
				if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
				{
					// A related object that is not itself selected is added to undo with
					// UndoRedoRelativeRelationObject set to true, so it is redrawn on undo. Its
					// clone is used when one exists with that name, and the live object otherwise.
					foreach (var oRelativeObj in this.DesignObjects.GetAllRelativeRelationObjects(oShape.ObjectData.Name))
					{
						if (AreaSelectedShapesWithGroup.Where(o => o.ObjectData.Name.Equals(oRelativeObj.Name)).FirstOrDefault() == null)
						{
							// Index of the related object, which is not in the selection; the same
							// -1-when-absent lookup is used.
							iRilRef = this.DesignObjects.IndexOf(oRelativeObj);
							// 変数ラベル設定を考慮し（DesignObjectの参照が変わるため）
							// 挿入時にでクローンしたDesignObjectを再度挿入させる
							oVLDesignObj = oWithVariableLabelDeleteObjs.Where(o => o.Name.Equals(oRelativeObj.Name)).FirstOrDefault();
							if (oVLDesignObj != null)
							{
								oVLDesignObj.UndoRedoRelativeRelationObject = true;
								oUndoInfo.Add(iRilRef, oVLDesignObj);
							}
							else
							{
								oRelativeObj.UndoRedoRelativeRelationObject = true;
								oUndoInfo.Add(iRilRef, oRelativeObj);
							}
						}
					}
				}
				// Hides the shape's moving adorner before the shape is moved or sent out of the
				// area.
				oShape.HideMovingAdorner();
				// A shape whose UnderlyingObject names another selected shape moves with that
				// parent. Vertical movement and the distance check are switched off so the move is
				// not applied twice, and the shape is listed so both can be restored afterwards.
				if (!string.IsNullOrEmpty(oShape.ObjectData.UnderlyingObject))
				{
					foreach (var oParentShape in AreaSelectedShapesWithGroup)
					{
						// Parentが存在していたらShape.Deltaを＋移動のとき、Parent Shape Move処理を2重に実施されているので除外リストを利用する
						if (oShape.ObjectData.UnderlyingObject.Equals(oParentShape.ObjectData.Name))
						{
							oMovedShapes.Add(oShape);
							oShape.CanMoveY = false;

							// 判定処理を行わないようにする
							oShape.ObjectData.IsCalDistanceFromObj = false;
							break;
						}
					}
				}
				// Out-of-area moves only collect shapes here for one batch call, while within-area
				// moves shift each shape by the same vector immediately.
				if (AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
				{
					oMoveToOutAreaObjects.Add(oShape.ObjectData);
				}
				else if (AreaChangeMode == EnumAreaChangeMode.MoveWithinArea)
				{
					oShape.Move(oMovingVector);
				}
			}

			// 領域外に図形を移動（アンドゥバッファ登録）
			if (AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
			{
				// Sends all collected shapes out of the design area in one call.
				MoveToDesignOutArea(oMoveToOutAreaObjects);
			}

			// 移動再開
			foreach (var oShape in oMovedShapes)
			{
				// Switches the distance check and vertical movement back on only after every shape
				// has been moved.
				oShape.ObjectData.IsCalDistanceFromObj = true;
				oShape.CanMoveY = true;
			}

			// Each selected group is looked up in DesignGroup by GroupID and, when found, added to
			// the same undo entry as the shapes, so it is restored along with them.
			foreach (var oGroup in SelectedGroupObjects)
			{
				var oSelectedDesignGroup = DesignGroup.FirstOrDefault(grp => grp.GroupID == oGroup.GroupId);
				if (oSelectedDesignGroup != null)
				{
					// Selected groups with no match in DesignGroup are skipped and get no undo
					// entry.
					oUndoInfo.Add(oSelectedDesignGroup);
				}
			}

			// 図形の移動操作をアンドゥバッファに登録
			oUndoInfo.Regist();

			// 画面オブジェクトの編集完了を通知
			Manager.Design.CompleteObjectsEditing(IsFrontSheet, true);
		}
		#endregion
	}
}
