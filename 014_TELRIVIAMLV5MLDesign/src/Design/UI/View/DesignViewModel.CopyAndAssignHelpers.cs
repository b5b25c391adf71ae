/*
 * Helpers of the design view model for copying design objects, giving them variable data sources
 * and handling groups and underlying objects. CreateCopyOfAreaShape clones the data behind a
 * shape, gives the clone a pasted name from the design manager and shifts its location by a
 * vector. CreateOutShape wraps out-of-area commands and RFID objects in their own shape view
 * models. The AssignVariableTo methods switch an object's data source to a variable, storing the
 * reference kind and a clone of the variable's number. The group helpers resolve group names to
 * IDs and gather the objects of wholly selected groups, MoveToDesignOutArea sets the design-area
 * flag of commands before passing them to ChangeCommandObjectArea, and
 * ShowConfirmDeleteUnderlyingObject asks the user before deleting objects that have
 * underlying-object entries on a variable label.
 */
using System;
using System.Windows;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Data;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;
using System.ServiceModel;
using System.Windows.Documents;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using ecl = TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using emg = TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using msb = TELRIVIA.MLV5.Common.Printer;
using mColor = System.Drawing.Color;
using mImage = System.Drawing.Image;
using TELRIVIA.MLV5.Common.Design.Data;
using DevExpress.Xpf.Layout.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Controls.Primitives;
using DevExpress.Utils;
using System.Windows.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class DesignViewModel : ViewModelBase
	{

		/// <summary>
		/// Returns a new DesignObject cloned from the shape's ObjectData, or null when the shape is
		/// null, when its data is not of the class its ShapeType names, or when the type has no
		/// case here. Every case except OutCommand follows the same steps: clone, rename with
		/// GetPastedName from the source name, and set Location from GetPointAfterMove(oVector), so
		/// the copy sits offset from the original.
		/// </summary>
		private DesignObject CreateCopyOfAreaShape(TELRIVIA.MLV5.Common.Design.UI.View.Shapes.ShapeBase oBaseShape, IntVector oVector)
		{
			if (oBaseShape == null) { return null; }
			switch (oBaseShape.ShapeType)
			{
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Text:
					TELRIVIA.MLV5.Common.Design.Data.Text oNewText = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Text;
					if (oNewText == null) { return null; }
					// The clone is edited below, so the source object keeps its own name and
					// position.
					var oText = (TELRIVIA.MLV5.Common.Design.Data.Text)oNewText.Clone();
					oText.Name = MLDesign.Manager.Design.GetPastedName(oNewText.Name);
					oText.Location = oBaseShape.GetPointAfterMove(oVector);
					return oText;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Barcode:
					TELRIVIA.MLV5.Common.Design.Data.Barcode oNewBarcode = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Barcode;
					if (oNewBarcode == null) { return null; }
					var oBarcode = (TELRIVIA.MLV5.Common.Design.Data.Barcode)oNewBarcode.Clone();
					oBarcode.Name = MLDesign.Manager.Design.GetPastedName(oNewBarcode.Name);
					oBarcode.Location = oBaseShape.GetPointAfterMove(oVector);
					return oBarcode;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.TwoDimensionCode:
					TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode oNewTwoDimensionCode = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode;
					if (oNewTwoDimensionCode == null) { return null; }
					var oTwoDimensionCode = (TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode)oNewTwoDimensionCode.Clone();
					oTwoDimensionCode.Name = MLDesign.Manager.Design.GetPastedName(oNewTwoDimensionCode.Name);
					oTwoDimensionCode.Location = oBaseShape.GetPointAfterMove(oVector);
					return oTwoDimensionCode;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.CompositeSymbol:
					var oNewCompositeSymbol = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol;
					if (oNewCompositeSymbol == null) { return null; }
					var oCompositeSymbol = (TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol)oNewCompositeSymbol.Clone();
					oCompositeSymbol.Name = MLDesign.Manager.Design.GetPastedName(oNewCompositeSymbol.Name);
					oCompositeSymbol.Location = oBaseShape.GetPointAfterMove(oVector);
					return oCompositeSymbol;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Graphic:
					TELRIVIA.MLV5.Common.Design.Data.Graphic oNewGraphic = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Graphic;
					if (oNewGraphic == null) { return null; }
					var oGraphic = (TELRIVIA.MLV5.Common.Design.Data.Graphic)oNewGraphic.Clone();
					oGraphic.Name = MLDesign.Manager.Design.GetPastedName(oNewGraphic.Name);
					oGraphic.Location = oBaseShape.GetPointAfterMove(oVector);
					return oGraphic;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Line:
					TELRIVIA.MLV5.Common.Design.Data.Line oNewLine = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Line;
					if (oNewLine == null) { return null; }
					var oLine = (TELRIVIA.MLV5.Common.Design.Data.Line)oNewLine.Clone();

					oLine.Name = MLDesign.Manager.Design.GetPastedName(oNewLine.Name);
					// A line also carries an end point, which moving Location does not shift, so
					// the start is captured before Location is replaced and the difference is
					// added to the end.
					var oStartPoint = new TELRIVIA.MLV5.IntPoint(oLine.X, oLine.Y);
					oLine.Location = oBaseShape.GetPointAfterMove(oVector);
					// Example: a line from (10,20) to (50,20) moved to (15,25) gives a delta of
					// (5,5), so its end becomes (55,25) and the line keeps its length and angle.
					var oAmountToMove = new TELRIVIA.MLV5.IntPoint(oLine.X - oStartPoint.X, oLine.Y - oStartPoint.Y);
					oLine.EndX += oAmountToMove.X;
					oLine.EndY += oAmountToMove.Y;
					return oLine;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Rectangle:
					TELRIVIA.MLV5.Common.Design.Data.Rectangle oNewRectangle = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Rectangle;
					if (oNewRectangle == null) { return null; }
					var oRectangle = (TELRIVIA.MLV5.Common.Design.Data.Rectangle)oNewRectangle.Clone();
					oRectangle.Name = MLDesign.Manager.Design.GetPastedName(oNewRectangle.Name);
					oRectangle.Location = oBaseShape.GetPointAfterMove(oVector);
					return oRectangle;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Triangle:
					TELRIVIA.MLV5.Common.Design.Data.Triangle oNewTriangle = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Triangle;
					if (oNewTriangle == null) { return null; }
					var oTriangle = (TELRIVIA.MLV5.Common.Design.Data.Triangle)oNewTriangle.Clone();
					oTriangle.Name = MLDesign.Manager.Design.GetPastedName(oNewTriangle.Name);
					oTriangle.Location = oBaseShape.GetPointAfterMove(oVector);
					return oTriangle;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Circle:
					TELRIVIA.MLV5.Common.Design.Data.Circle oNewCircle = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Circle;
					if (oNewCircle == null) { return null; }
					var oCircle = (TELRIVIA.MLV5.Common.Design.Data.Circle)oNewCircle.Clone();
					oCircle.Name = MLDesign.Manager.Design.GetPastedName(oNewCircle.Name);
					oCircle.Location = oBaseShape.GetPointAfterMove(oVector);
					return oCircle;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Table:
					TELRIVIA.MLV5.Common.Design.Data.Table oNewTable = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Table;
					if (oNewTable == null) { return null; }
					var oTable = (TELRIVIA.MLV5.Common.Design.Data.Table)oNewTable.Clone();
					oTable.Name = MLDesign.Manager.Design.GetPastedName(oNewTable.Name);
					oTable.Location = oBaseShape.GetPointAfterMove(oVector);
					return oTable;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Reverse:
					TELRIVIA.MLV5.Common.Design.Data.Reverse oNewReverse = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Reverse;
					if (oNewReverse == null) { return null; }
					var oReverse = (TELRIVIA.MLV5.Common.Design.Data.Reverse)oNewReverse.Clone();
					oReverse.Name = MLDesign.Manager.Design.GetPastedName(oNewReverse.Name);
					oReverse.Location = oBaseShape.GetPointAfterMove(oVector);
					return oReverse;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.RedArea:
					TELRIVIA.MLV5.Common.Design.Data.RedArea oNewRedArea = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.RedArea;
					if (oNewRedArea == null) { return null; }
					var oRedArea = (TELRIVIA.MLV5.Common.Design.Data.RedArea)oNewRedArea.Clone();
					oRedArea.Name = MLDesign.Manager.Design.GetPastedName(oNewRedArea.Name);
					oRedArea.Location = oBaseShape.GetPointAfterMove(oVector);
					return oRedArea;
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.Command:
					TELRIVIA.MLV5.Common.Design.Data.Command oNewCommand = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Command;
					if (oNewCommand == null) { return null; }
					var oCommand = (TELRIVIA.MLV5.Common.Design.Data.Command)oNewCommand.Clone();
					oCommand.Name = MLDesign.Manager.Design.GetPastedName(oNewCommand.Name);
					oCommand.Location = oBaseShape.GetPointAfterMove(oVector);
					return oCommand;
				// Commands placed outside the area keep their cloned Location; only the name
				// changes, and oVector is ignored.
				case TELRIVIA.MLV5.Common.Design.UI.View.Shapes.EnumShapeType.OutCommand:
					// Out-of-area commands carry the same Command data class as in-area ones; only
					// the ShapeType tells them apart.
					TELRIVIA.MLV5.Common.Design.Data.Command oNewCommandUB = oBaseShape.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Command;
					if (oNewCommandUB == null) { return null; }
					var oCommandUB = (TELRIVIA.MLV5.Common.Design.Data.Command)oNewCommandUB.Clone();
					oCommandUB.Name = MLDesign.Manager.Design.GetPastedName(oNewCommandUB.Name);
					return oCommandUB;
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds the shape that shows an object outside the design area. A command only gets one
		/// when IsDesignArea is false; an in-area command breaks out of the switch and yields null,
		/// as does any other object type.
		/// </summary>
		private OutShapeBase CreateOutShape(DesignObject oObject)
		{
			if (oObject == null) { return null; }
			switch (oObject.ObjectType)
			{
				case TELRIVIA.MLV5.Common.Design.EnumObjectType.Command:
					var oCommandShape = oObject as Command;
					if (oCommandShape != null && !oCommandShape.IsDesignArea)
					{
						return new OutCommandShape(new OutCommandViewModel(oCommandShape), this);
					}
					break;
				case TELRIVIA.MLV5.Common.Design.EnumObjectType.Rfid:
					// An RFID object always gets an out shape, whatever its settings.
					return new OutRfidShape(new OutRfidViewModel(oObject as Rfid), this);
			}
			return null;
		}

		/// <summary>
		/// Switches a text to a variable data source; when oVariable is null nothing is changed and
		/// the same object is returned. The variable number is cloned so the object does not hold
		/// the variable item's own instance.
		/// </summary>
		private DesignObject AssignVariableToText(TELRIVIA.MLV5.Common.Design.Data.Text oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.DataType = TELRIVIA.MLV5.Common.Design.EnumDataType.Variable;
				oObject.VariableReference = oVariableReference;
				oObject.VariableNumber = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			return oObject;
		}

		/// <summary>
		/// Same steps as for text, applied to a barcode: DataType, reference kind and a cloned
		/// variable number, only when a variable is given.
		/// </summary>
		private DesignObject AssignVariableToBarcode(TELRIVIA.MLV5.Common.Design.Data.Barcode oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.DataType = TELRIVIA.MLV5.Common.Design.EnumDataType.Variable;
				oObject.VariableReference = oVariableReference;
				oObject.VariableNumber = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			return oObject;
		}

		/// <summary>
		/// Same steps as for text, applied to a two-dimensional code.
		/// </summary>
		private DesignObject AssignVariableToTwoDimensionCode(TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.DataType = TELRIVIA.MLV5.Common.Design.EnumDataType.Variable;
				oObject.VariableReference = oVariableReference;
				oObject.VariableNumber = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			return oObject;
		}

		/// <summary>
		/// Unlike the other assign methods, DataType and CompositeType are set even when both
		/// variables are null. The composite type is always forced to the GS1 DataBar
		/// omnidirectional composite, and each of the two parts that has a variable gets the same
		/// reference kind.
		/// </summary>
		private DesignObject AssignVariableToCompositeSymbol(TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable1, VariableItem oVariable2)
		{
			oObject.DataType = TELRIVIA.MLV5.Common.Design.EnumDataType.Variable;
			oObject.CompositeType = TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite;
			if (oVariable1 != null)
			{
				oObject.VariableReference1 = oVariableReference;
				oObject.VariableNumber1 = oVariable1.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			if (oVariable2 != null)
			{
				oObject.VariableReference2 = oVariableReference;
				oObject.VariableNumber2 = oVariable2.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			return oObject;
		}

		/// <summary>
		/// Graphics mark a variable source through GraphicType Input instead of DataType. After the
		/// reference and number are stored, UpdateVariableSetting is given both the local and the
		/// global variable lists; any exception from it is caught and ignored, so the reference and
		/// number stay set either way.
		/// </summary>
		private TELRIVIA.MLV5.Common.Design.Data.Graphic AssignVariableToGraphic(TELRIVIA.MLV5.Common.Design.Data.Graphic oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.GraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType.Input;
				oObject.VariableReference = oVariableReference;
				oObject.VariableNumber = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
				try
				{
					oObject.UpdateVariableSetting(MLDesign.Manager.Variable.GetVariables(EnumVariableReference.Local), MLDesign.Manager.Variable.GetVariables(EnumVariableReference.Global));
				}
				catch { }
			}
			return oObject;
		}

		/// <summary>
		/// Commands use CommandDataType rather than DataType to mark the variable source.
		/// </summary>
		private DesignObject AssignVariableToCommand(TELRIVIA.MLV5.Common.Design.Data.Command oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.CommandDataType = TELRIVIA.MLV5.Common.Design.EnumCommandDataType.Variable;
				oObject.VariableReference = oVariableReference;
				oObject.VariableNumber = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			return oObject;
		}

		/// <summary>
		/// Same steps as for text, applied to an RFID object's DataType, reference and number.
		/// </summary>
		private DesignObject AssignVariableToRfid(TELRIVIA.MLV5.Common.Design.Data.Rfid oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.DataType = TELRIVIA.MLV5.Common.Design.EnumDataType.Variable;
				oObject.VariableReference = oVariableReference;
				oObject.VariableNumber = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
			}
			return oObject;
		}

		/// <summary>
		/// The object's band is set to UHF whenever a variable is given, but the EPC variable
		/// fields are only written when the band settings object is a UHFSettings instance;
		/// otherwise only the band changes.
		/// </summary>
		private DesignObject AssignVariableToRfidUHF(TELRIVIA.MLV5.Common.Design.Data.Rfid oObject, TELRIVIA.MLV5.Common.Variable.EnumVariableReference oVariableReference, VariableItem oVariable)
		{
			if (oVariable != null)
			{
				oObject.CommunicationBand = TELRIVIA.MLV5.Common.Design.EnumCommunicationBand.UHF;
				if (oObject.CommunicationBandSettings is TELRIVIA.MLV5.Common.Design.Data.UHFSettings)
				{
					var uhfSettings = oObject.CommunicationBandSettings as TELRIVIA.MLV5.Common.Design.Data.UHFSettings;
					uhfSettings.CommunicationBand = TELRIVIA.MLV5.Common.Design.EnumCommunicationBand.UHF;
					uhfSettings.DataTypeUHF = TELRIVIA.MLV5.Common.Design.EnumDataType.Variable;
					uhfSettings.VariableReferenceEPC = oVariableReference;
					uhfSettings.VariableNumberEPC = oVariable.Number.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
				}
				
			}
			return oObject;
		}

		/// <summary>
		/// Looks the name up in the group list of the sheet side being shown, front or back per
		/// IsFrontSheet, and returns -1 when no group of that name exists.
		/// </summary>
		private int GetGroupId(string sName)
		{
			var grpId = -1;
			var oDesignGroups = (IsFrontSheet) ? Settings.FrontSettings.DesignGroups : Settings.BackSettings.DesignGroups;
			TELRIVIA.MLV5.Common.Design.Data.DesignGroupItem oGrpId;
			if (oDesignGroups.ContainsGroup(sName, out oGrpId))
			{
				grpId = oGrpId.GroupID;
			}
			return grpId;
		}

		/// <summary>
		/// Gathers the groups and objects of whole selected groups. It only does so when no entry
		/// of SelectedGroupObjects holds individually selected members; otherwise, or when nothing
		/// is selected, both results are empty.
		/// </summary>
		private ArrayOfDesignObject GetSelectGroupingDesignObject(out ArrayOfDesignGroup oGroups)
		{
			var oSelectedObjects = new ArrayOfDesignObject();
			oGroups = new ArrayOfDesignGroup();

			if (SelectedGroupObjects.Count > 0)
			{
				if (SelectedGroupObjects.Values.Count(obj => obj.Count > 0) == 0)
				{
					oGroups = new ArrayOfDesignGroup();
					// The keys are int group IDs even though the loop variable is named like a
					// name.
					foreach (int sGroupName in SelectedGroupObjects.Keys)
					{
						// Get all Sub groups is selected group.
						var oSubGroupIds = DesignGroup.GetGroupAllIDs(sGroupName);
						if (oSubGroupIds != null)
						{
							foreach (var nId in oSubGroupIds)
							{
								// IDs with no matching group are skipped.
								var oGroup = DesignGroup.FirstOrDefault(grp => grp.GroupID == nId);
								if (oGroup != null)
								{
									oGroups.Add(oGroup);
								}
							}
						}

						// Add all designObject is subgroup.
						foreach (var sName in DesignGroup.GetGroupAllItems(sGroupName))
						{
							// Objects are matched by name and the first match is taken; the
							// Contains check keeps an object from being added twice when it is
							// reached through more than one key.
							var designObject = DesignObjects.Where(obj => obj.Name == sName).FirstOrDefault();
							if (designObject != null && !oSelectedObjects.Contains(designObject))
							{
								oSelectedObjects.Add(designObject);
							}
						}
					}
				}
			}
			return oSelectedObjects;
		}

		/// <summary>
		/// Names are collected first and each one is then looked up among DesignObjects as a
		/// command, so non-command objects and names with no match are dropped. The area flag of
		/// each command found is set from PlaceOnSheet, and the list is handed to
		/// ChangeCommandObjectArea.
		/// </summary>
		private void MoveToDesignOutArea(ArrayOfDesignObject oDesignObjects)
		{
			List<string> oNotLayoutOnSheetNames = new List<string>();
			foreach (DesignObject oObject in oDesignObjects)
			{
				oNotLayoutOnSheetNames.Add(oObject.Name);
			}			
			ArrayOfDesignObject oOutObjects = new ArrayOfDesignObject();
			foreach (string sName in oNotLayoutOnSheetNames)
			{				
				var oObject = DesignObjects.Where(obj => (obj.ObjectType == TELRIVIA.MLV5.Common.Design.EnumObjectType.Command && obj.Name == sName)).FirstOrDefault();
				if (oObject != null)
				{
					var oCommand = oObject as Command;
					if (oCommand != null)
					{
						// A command placed on the sheet leaves the design area (IsDesignArea
						// false); any other command is put back into it.
						if (oCommand.PlaceOnSheet)
						{
							oCommand.IsDesignArea = false;
						}
						else
						{
							oCommand.IsDesignArea = true;
						}
						oOutObjects.Add(oCommand);
					}
				}
			}

			ChangeCommandObjectArea(oOutObjects);
		}

		/// <summary>
		/// Only acts on variable labels, and returns without effect when the design settings or the
		/// target are null. Only the front side's objects have InitOthersRelativeSettings run for
		/// the target; back-side objects are not touched.
		/// </summary>
		private void InitRelativePosSettings(DesignObject oTargetObject)
		{
			DesignSettings oDesignSet = Manager.File.MLFile.DesignSettings;
			if (oDesignSet == null || oTargetObject == null)
			{
				return;
			}
			if (!oDesignSet.SheetSettings.IsVariableLabel)
			{
				return;
			}
			if (oDesignSet.FrontSettings != null)
			{
				oDesignSet.FrontSettings.DesignObjects.InitOthersRelativeSettings(oTargetObject);
			}
		}

		/// <summary>
		/// Show Confirm Underlying Object objects deletion.
		/// </summary>
		private bool ShowConfirmDeleteUnderlyingObject()
		{
			// Returns true, letting deletion go ahead, when DesignObjects is null, the label is
			// not a variable label, or no selected object has underlying-object entries; it
			// returns false only when the user declines the warning.
			if (DesignObjects != null)
			{
				if (Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel)
				{
					List<string> oUnderlyingObject = new List<string>();

					// Select field, SelectObject = Selected DesignObject + GroupObject
					if (SelectedGroupObjects.Count > 0)
					{
						// Not GroupSelecttool
						foreach (var obj in SelectedObjects)
						{
							// Individually selected objects are checked first in both branches; a
							// name is recorded when GetAsUnderlyingObjects returns at least one
							// entry for it.
							if (DesignObjects.GetAsUnderlyingObjects(obj.Name).Count > 0)
							{
								oUnderlyingObject.Add(obj.Name);
							}
						}

						var zeroCountGrp = SelectedGroupObjects.Values.Count(grp => grp.Count == 0);
						// When every selected group has an empty member list, whole groups were
						// selected, so each group is expanded to all its items; otherwise only the
						// members picked inside the groups are checked.
						if (zeroCountGrp > 0 && SelectedGroupObjects.Values.Count == zeroCountGrp)
						{
							// All Group Selected
							foreach (var sGroupName in SelectedGroupObjects.Keys)
							{
								foreach (var sName in DesignGroup.GetGroupAllItems(sGroupName))
								{
									var designObject = DesignObjects.Where(obj => obj.Name == sName).FirstOrDefault();
									// The name check keeps each object listed once even when
									// groups overlap or it was already found among
									// SelectedObjects.
									if (designObject != null && !oUnderlyingObject.Contains(designObject.Name) && DesignObjects.GetAsUnderlyingObjects(designObject.Name).Count > 0)
									{
										oUnderlyingObject.Add(designObject.Name);
									}
								}
							}
						}
						else
						{
							foreach (var oSubGroup in SelectedGroupObjects.Values)
							{
								foreach (var obj in oSubGroup)
								{
									// Groups with an empty member list add nothing in this branch.
									if (!oUnderlyingObject.Contains(obj.Name) && DesignObjects.GetAsUnderlyingObjects(obj.Name).Count > 0)
									{
										oUnderlyingObject.Add(obj.Name);
									}
								}
							}
						}
					}
					else
					{
						// GroupSelect 또는 Selectdobject 하나만 있음.
						foreach (var obj in SelectedObjects)
						{
							if (DesignObjects.GetAsUnderlyingObjects(obj.Name).Count > 0)
							{
								oUnderlyingObject.Add(obj.Name);
							}
						}
					}

					if (oUnderlyingObject.Count > 0)
					{
						// Example: names A and B are joined as "A], [B", which is then placed into
						// the localized message text.
						var sUnderlyingObjectNames = string.Join("], [", oUnderlyingObject);

						var oResult = TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
						string.Format(MLDesign.Manager.Design.GetString("Message.InsertDeleteUnderlyingObject"), sUnderlyingObjectNames), System.Windows.MessageBoxButton.YesNo);

						// Any answer other than Yes, including closing the box, cancels the
						// deletion.
						if (oResult != MessageBoxResult.Yes)
						{
							return false;
						}
					}
				}
			}
			return true;
		}
	}
}
