/*
 * Keeps group membership in step with object removal and renaming, checks design objects against
 * count limits and reference rules, and moves objects through the system clipboard. Most group and
 * editing methods try the front sheet's view model first and fall back to the back sheet. The
 * capacity checks read object counts from Settings and show a warning before returning false. The
 * validation methods return false with a localized message in an out string. SetClipboard stamps
 * the copied objects with the current printer model so that GetClipboard can convert them when
 * pasting into a design for another printer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data;
using System.IO;
using System.Security;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Design.UI.View;
using ManagerBase = TELRIVIA.MLV5.Common.Design.ManagerBase;

#nullable disable
namespace TELRIVIA.MLV5.MLDesign.Design;

public partial class Manager : ManagerBase
{
  /// <summary>
  /// Removes the named object from its group on whichever sheet holds it, front first. If that
  /// group is currently selected, the selection entry is replaced by a clone without the object.
  /// The name is also stripped from every design group on that sheet. A name found in no group on
  /// either sheet leaves everything unchanged.
  /// </summary>
  public void LeaveTheGroupObject(string sObjectName)
  {
    ArrayOfSelectGroup arrayOfSelectGroup = new ArrayOfSelectGroup();
    DesignGroupItem oItem;
    if (this.m_oDesignFrontView.ViewModel.DesignGroup.ContainsGroup(sObjectName, out oItem))
    {
      // Membership is dropped here even when the group is not selected and the rest of the method
      // is skipped.
      oItem.Items.Remove(sObjectName);
      SelectGroupItem selectGroupItem1 = this.m_oDesignFrontView.ViewModel.SelectedGroupObjects.FirstOrDefault<SelectGroupItem>(grp => grp.GroupId == oItem.GroupID);
      if (selectGroupItem1 != null)
      {
        // The entry is cloned and then the original is removed and the clone added, so the
        // selected-groups collection sees a removal and an addition. The updated entry ends up at
        // the end of the collection.
        SelectGroupItem selectGroupItem2 = selectGroupItem1.Clone() as SelectGroupItem;
        this.m_oDesignFrontView.ViewModel.SelectedGroupObjects.Remove(selectGroupItem1);
        DesignObject designObject1 = selectGroupItem2.DesignObjects.FirstOrDefault<DesignObject>(obj => obj.Name == sObjectName);
        if (designObject1 != null)
        {
          selectGroupItem2.DesignObjects.Remove(designObject1);
          // Every group on the sheet is scanned, not just oItem, so the name cannot stay behind in
          // any other group that lists it.
          foreach (DesignGroupItem designGroup in (Collection<DesignGroupItem>) this.m_oDesignFrontView.ViewModel.DesignGroup)
          {
            if (designGroup.Items.Contains(designObject1.Name))
              designGroup.Items.Remove(designObject1.Name);
          }
        }
        this.m_oDesignFrontView.ViewModel.SelectedGroupObjects.Add(selectGroupItem2);
        // Runs only after SelectedGroupObjects has been updated, so the refreshed list reflects
        // the new membership.
        this.m_oDesignFrontView.ViewModel.RefreshGroupList();
      }
    }
    else
    {
      // Reached only when the front sheet has no group for the name. It mirrors the front-sheet
      // branch against the back view.
      if (!this.m_oDesignBackView.ViewModel.DesignGroup.ContainsGroup(sObjectName, out oItem))
        return;
      oItem.Items.Remove(sObjectName);
      SelectGroupItem selectGroupItem3 = this.m_oDesignBackView.ViewModel.SelectedGroupObjects.FirstOrDefault<SelectGroupItem>(grp => grp.GroupId == oItem.GroupID);
      if (selectGroupItem3 == null)
        return;
      SelectGroupItem selectGroupItem4 = selectGroupItem3.Clone() as SelectGroupItem;
      this.m_oDesignBackView.ViewModel.SelectedGroupObjects.Remove(selectGroupItem3);
      DesignObject designObject2 = selectGroupItem4.DesignObjects.FirstOrDefault<DesignObject>(obj => obj.Name == sObjectName);
      if (designObject2 != null)
      {
        selectGroupItem4.DesignObjects.Remove(designObject2);
        foreach (DesignGroupItem designGroup in (Collection<DesignGroupItem>) this.m_oDesignBackView.ViewModel.DesignGroup)
        {
          if (designGroup.Items.Contains(designObject2.Name))
            designGroup.Items.Remove(designObject2.Name);
        }
      }
      this.m_oDesignBackView.ViewModel.SelectedGroupObjects.Add(selectGroupItem4);
      this.m_oDesignBackView.ViewModel.RefreshGroupList();
    }
  }

  /// <summary>
  /// Renames a member in place by removing the old name and adding the new one in the group that
  /// holds it, front sheet first. Selected group entries are not touched. An unknown name does
  /// nothing.
  /// </summary>
  public void UpdateGroupingObjectName(string sOldName, string sNewName)
  {
    DesignGroupItem oItem;
    if (this.m_oDesignFrontView.ViewModel.DesignGroup.ContainsGroup(sOldName, out oItem))
    {
      oItem.Items.Remove(sOldName);
      oItem.Items.Add(sNewName);
    }
    else
    {
      if (!this.m_oDesignBackView.ViewModel.DesignGroup.ContainsGroup(sOldName, out oItem))
        return;
      oItem.Items.Remove(sOldName);
      oItem.Items.Add(sNewName);
    }
  }

  /// <summary>
  /// Raises EditingObjectsStarted and then sets EditingObjects on the chosen sheet. Handlers
  /// therefore still see the flag's previous value. Pair each call with CompleteObjectsEditing for
  /// the same sheet.
  /// </summary>
  public void StartObjectsEditing(bool bIsFrontSheet)
  {
    // Copying the event to a local before the null check means a handler that unsubscribes between
    // the check and the call cannot cause a null invocation.
    Manager.EditingObjectsEventHandler editingObjectsStarted = this.EditingObjectsStarted;
    if (editingObjectsStarted != null)
      editingObjectsStarted(this, new Manager.EditObjectsEventArgs(bIsFrontSheet));
    if (bIsFrontSheet)
      this.m_oDesignFrontView.ViewModel.EditingObjects = true;
    else
      this.m_oDesignBackView.ViewModel.EditingObjects = true;
  }

  /// <summary>
  /// Closes what StartObjectsEditing opened. bIsChangedSelectObject is passed to handlers only
  /// through the event args. As with the start call, the flag is cleared after handlers run.
  /// </summary>
  public void CompleteObjectsEditing(bool bIsFrontSheet, bool bIsChangedSelectObject = true)
  {
    Manager.EditingObjectsEventHandler editingObjectsCompleted = this.EditingObjectsCompleted;
    if (editingObjectsCompleted != null)
    {
      Manager.EditObjectsEventArgs e = new Manager.EditObjectsEventArgs(bIsFrontSheet);
      e.IsChangedSelectObject = bIsChangedSelectObject;
      editingObjectsCompleted(this, e);
    }
    if (bIsFrontSheet)
      this.m_oDesignFrontView.ViewModel.EditingObjects = false;
    else
      this.m_oDesignBackView.ViewModel.EditingObjects = false;
  }

  /// <summary>
  /// The sheet is chosen from the first object alone. The whole list goes to the front view if it
  /// contains that object, otherwise to the back view. An empty list returns at once.
  /// </summary>
  public void ChangeCommandObjectPlaceArea(ArrayOfDesignObject oChangeObjects)
  {
    if (oChangeObjects.Count == 0)
      return;
    if (this.m_oDesignFrontView.ViewModel.DesignObjects.Contains(oChangeObjects[0]))
      this.m_oDesignFrontView.ViewModel.ChangeCommandObjectArea(oChangeObjects);
    else
      this.m_oDesignBackView.ViewModel.ChangeCommandObjectArea(oChangeObjects);
  }

  /// <summary>
  /// Wraps the single object in a list so it passes through the same limit checks as a batch.
  /// </summary>
  public bool CanAddObject(bool bIsBackSheet, DesignObject oAddObject)
  {
    ArrayOfDesignObject oAddObjects = new ArrayOfDesignObject();
    oAddObjects.Add(oAddObject);
    return this.CanAddObjects(bIsBackSheet, oAddObjects);
  }

  /// <summary>
  /// Checks only the total count on one sheet. For example, 998 existing objects plus 2 gives 1000,
  /// which is over 999, so the warning is shown and false is returned.
  /// </summary>
  public bool CanAddObjects(bool bIsBackSheet, int nAddObjectsCount)
  {
    if (this.Settings.GetDesignObjects(bIsBackSheet).Count + nAddObjectsCount <= 999)
      return true;
    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.AddObject.W_ObjectLimitOver"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
    return false;
  }

  /// <summary>
  /// Applies three limits in order and stops at the first one exceeded, showing that limit's
  /// warning. The limits are: 999 objects per sheet, 10 barcodes per sheet, and 1 RFID object
  /// across the front and back sheets together.
  /// </summary>
  public bool CanAddObjects(bool bIsBackSheet, ArrayOfDesignObject oAddObjects)
  {
    ArrayOfDesignObject designObjects = this.Settings.GetDesignObjects(bIsBackSheet);
    if (designObjects.Count + oAddObjects.Count > 999)
    {
      MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.AddObject.W_ObjectLimitOver"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
      return false;
    }
    // The barcode limit applies only when the batch contains a barcode. A sheet that already has
    // 11 barcodes can still take non-barcode objects.
    if (oAddObjects.GetCount(EnumObjectType.Barcode) > 0 && designObjects.GetCount(EnumObjectType.Barcode) + oAddObjects.GetCount(EnumObjectType.Barcode) > 10)
    {
      MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.AddObject.W_RedAreaLimitOver"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
      return false;
    }
    // The RFID count adds the front and back sheets regardless of bIsBackSheet. For example, one
    // RFID on the back sheet plus one being added to the front gives 2, which is over 1.
    if (oAddObjects.GetCount(EnumObjectType.Rfid) <= 0 || this.Settings.FrontSettings.DesignObjects.GetCount(EnumObjectType.Rfid) + this.Settings.BackSettings.DesignObjects.GetCount(EnumObjectType.Rfid) + oAddObjects.GetCount(EnumObjectType.Rfid) <= 1)
      return true;
    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.AddObject.W_RfidLimitOver"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
    return false;
  }

  public bool CanAddRFIDObject(bool bIsBackSheet, DesignObject oAddObject)
  {
    ArrayOfDesignObject oAddObjects = new ArrayOfDesignObject();
    oAddObjects.Add(oAddObject);
    return this.CanAddRFIDObjects(bIsBackSheet, oAddObjects);
  }

  /// <summary>
  /// Same limits as CanAddObjects minus the barcode rule. Only the total-count failure shows a
  /// warning; an RFID overflow returns false silently, so callers must report it themselves.
  /// </summary>
  public bool CanAddRFIDObjects(bool bIsBackSheet, ArrayOfDesignObject oAddObjects)
  {
    if (this.Settings.GetDesignObjects(bIsBackSheet).Count + oAddObjects.Count > 999)
    {
      MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.AddObject.W_ObjectLimitOver"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
      return false;
    }
    return oAddObjects.GetCount(EnumObjectType.Rfid) <= 0 || this.Settings.FrontSettings.DesignObjects.GetCount(EnumObjectType.Rfid) + this.Settings.BackSettings.DesignObjects.GetCount(EnumObjectType.Rfid) + oAddObjects.GetCount(EnumObjectType.Rfid) <= 1;
  }

  public bool CanAddRFIDVariableObject(bool bIsBackSheet, DesignObject oAddObject)
  {
    ArrayOfDesignObject oAddObjects = new ArrayOfDesignObject();
    oAddObjects.Add(oAddObject);
    return this.CanAddRFIDVariableObjects(bIsBackSheet, oAddObjects);
  }

  /// <summary>
  /// Identical logic to CanAddRFIDObjects, including the silent false on RFID overflow.
  /// </summary>
  public bool CanAddRFIDVariableObjects(bool bIsBackSheet, ArrayOfDesignObject oAddObjects)
  {
    if (this.Settings.GetDesignObjects(bIsBackSheet).Count + oAddObjects.Count > 999)
    {
      MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.AddObject.W_ObjectLimitOver"), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
      return false;
    }
    return oAddObjects.GetCount(EnumObjectType.Rfid) <= 0 || this.Settings.FrontSettings.DesignObjects.GetCount(EnumObjectType.Rfid) + this.Settings.BackSettings.DesignObjects.GetCount(EnumObjectType.Rfid) + oAddObjects.GetCount(EnumObjectType.Rfid) <= 1;
  }

  /// <summary>
  /// Only multiple-layout designs are validated. The sheet must be at least the minimum width and
  /// height computed by Settings, and width is checked first. sError names the violated minimum.
  /// </summary>
  public bool CanSave(out string sError)
  {
    sError = string.Empty;
    if (this.Settings.MultipleSettings.IsMultiple)
    {
      decimal sheetWidthMin = this.Settings.GetSheetWidthMin(true);
      if (this.Settings.SheetSettings.SheetWidth < sheetWidthMin)
      {
        sError = string.Format(this.GetString("Validate.W_SheetWidth"), (object) sheetWidthMin);
        return false;
      }
      decimal sheetHeightMin = this.Settings.GetSheetHeightMin(true);
      if (this.Settings.SheetSettings.SheetHeight < sheetHeightMin)
      {
        sError = string.Format(this.GetString("Validate.W_SheetHeight"), (object) sheetHeightMin);
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Checks each colour property an object type carries through CheckObjectColorVariable. Object
  /// types not listed pass without checks.
  /// </summary>
  public bool CheckColorVariable(DesignObject oObject, out string sError)
  {
    sError = string.Empty;
    bool colorVariable = false;
    switch (oObject.ObjectType)
    {
      case EnumObjectType.Text:
        Text text = oObject as Text;
        // The && chain stops at the first failing colour, so sError keeps that colour's message.
        // Later colours are not checked once one fails.
        if (this.CheckObjectColorVariable(text.ForeGroundColor, out sError) && this.CheckObjectColorVariable(text.LineColor, out sError) && this.CheckObjectColorVariable(text.BackGroundColor, out sError))
        {
          colorVariable = true;
          break;
        }
        break;
      case EnumObjectType.Line:
        Line line = oObject as Line;
        if (this.CheckObjectColorVariable(line.LineColor, out sError))
        {
          colorVariable = true;
          break;
        }
        break;
      case EnumObjectType.Rectangle:
        Rectangle rectangle = oObject as Rectangle;
        if (this.CheckObjectColorVariable(rectangle.LineColor, out sError) && this.CheckObjectColorVariable(rectangle.BackGroundColor, out sError))
        {
          colorVariable = true;
          break;
        }
        break;
      case EnumObjectType.Circle:
        Circle circle = oObject as Circle;
        if (this.CheckObjectColorVariable(circle.LineColor, out sError) && this.CheckObjectColorVariable(circle.BackGroundColor, out sError))
        {
          colorVariable = true;
          break;
        }
        break;
      case EnumObjectType.Triangle:
        Triangle triangle = oObject as Triangle;
        if (this.CheckObjectColorVariable(triangle.LineColor, out sError) && this.CheckObjectColorVariable(triangle.BackGroundColor, out sError))
        {
          colorVariable = true;
          break;
        }
        break;
      case EnumObjectType.Table:
        TELRIVIA.MLV5.Common.Design.Data.Table table = oObject as TELRIVIA.MLV5.Common.Design.Data.Table;
        if (this.CheckObjectColorVariable(table.LineColor, out sError) && this.CheckObjectColorVariable(table.BackGroundColor, out sError))
        {
          colorVariable = true;
          break;
        }
        break;
      default:
        colorVariable = true;
        break;
    }
    return colorVariable;
  }

  /// <summary>
  /// Objects not printed by condition always pass. Otherwise two independent parts run in order:
  /// the condition variable, if the data type is Variable, and then the check table, if a condition
  /// type is set. Either part can produce the error.
  /// </summary>
  public bool CheckPrintCondition(DesignObject oObject, out string sError)
  {
    sError = string.Empty;
    if (oObject.PrintMode != EnumPrintMode.Condition)
      return true;
    PrintConditionSettings conditionSettings = oObject.PrintConditionSettings;
    EnumCoditionDataType? conditionDataType = conditionSettings.ConditionDataType;
    EnumCoditionDataType coditionDataType = EnumCoditionDataType.Variable;
    TELRIVIA.MLV5.Common.Variable.Data.VariableItem variableItem;
    // This is the expanded form of a nullable equality test. A null ConditionDataType never
    // matches, so the variable checks are skipped.
    if (conditionDataType.GetValueOrDefault() == coditionDataType & conditionDataType.HasValue)
    {
      if (!conditionSettings.VariableNumber.IsValid)
      {
        sError = this.GetString("ErrorTip.PrintCondition.VariableEmpty");
        return false;
      }
      switch (conditionSettings.VariableReference)
      {
        case EnumVariableReference.Local:
          if (!MLDesign.Manager.Variable.HasVariable(conditionSettings.VariableNumber))
          {
            sError = this.GetString("ErrorTip.PrintCondition.LocalVariableUnregistered");
            return false;
          }
          break;
        case EnumVariableReference.Global:
          if (!MLDesign.Manager.File.HasGlobal)
          {
            sError = this.GetString("ErrorTip.GlobalInfoFileUnregistered");
            return false;
          }
          if (MLDesign.Manager.File.GlobalFile.Variables.GetVariable(conditionSettings.VariableNumber) == null)
          {
            sError = this.GetString("ErrorTip.PrintCondition.GlobalVariableUnregistered");
            return false;
          }
          break;
      }
      // The extra variable check applies only to colour printer designs. A variable item that
      // cannot be resolved is not reported here.
      if (MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter)
      {
        variableItem = MLDesign.Manager.Variable.GetVariableItem(conditionSettings.VariableReference, conditionSettings.VariableNumber);
        if (variableItem != null && !this.CheckColorLayoutValidVariable(variableItem, conditionSettings.VariableReference))
        {
          sError = this.GetString("ErrorTip.PrintCondition.UnusableVariable");
          return false;
        }
      }
    }
    EnumConditionType? conditionType = conditionSettings.ConditionType;
    if (conditionType.HasValue)
    {
      TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable mlFileCheckTable;
      switch (conditionType.GetValueOrDefault())
      {
        case EnumConditionType.LocalCheckTable:
          if (!MLDesign.Manager.CheckTable.HasCheckTable(conditionSettings.CheckTableName))
          {
            sError = this.GetString("ErrorTip.PrintCondition.LocalCheckTableUnregistered");
            return false;
          }
          break;
        case EnumConditionType.GlobalCheckTable:
          // The global check table needs three lookups to succeed: the absolute path, the
          // referenced file, and the named table inside it. Each failure gives the same message.
          string absoluteFilePath = MLDesign.Manager.File.GetAbsoluteFilePath(conditionSettings.GlobalCheckFileName);
          if (string.IsNullOrEmpty(absoluteFilePath))
          {
            sError = this.GetString("ErrorTip.PrintCondition.GlobalCheckTableUnregistered");
            return false;
          }
          MLFile referFile = MLDesign.Manager.File.GetReferFile(absoluteFilePath);
          if (referFile == null)
          {
            sError = this.GetString("ErrorTip.PrintCondition.GlobalCheckTableUnregistered");
            return false;
          }
          mlFileCheckTable = referFile.CheckTables.GetCheckTable(conditionSettings.CheckTableName);
          if (mlFileCheckTable == null)
          {
            sError = this.GetString("ErrorTip.PrintCondition.GlobalCheckTableUnregistered");
            return false;
          }
          break;
      }
    }
    return true;
  }

  /// <summary>
  /// Returns false for a printer sequence, or when any variable reached through copy or condition
  /// links is a printer sequence. A null item or an unresolved link counts as valid. The recursion
  /// has no cycle guard, so variables that refer back to each other would recurse until the stack
  /// runs out.
  /// </summary>
  public bool CheckColorLayoutValidVariable(TELRIVIA.MLV5.Common.Variable.Data.VariableItem oVariableItem, EnumVariableReference oReference)
  {
    if (oVariableItem != null)
    {
      if (oVariableItem.Type == EnumVariableType.Sequence)
      {
        SequenceSettings sequenceSettings = oVariableItem.SequenceSettings;
        if (sequenceSettings.SequenceType == EnumSequenceType.Printer)
          return false;
      }
      if (oVariableItem.Type == EnumVariableType.Copy)
      {
        CopySettings copySettings = oVariableItem.CopySettings;
        TELRIVIA.MLV5.Common.Variable.Data.VariableItem variableItem = MLDesign.Manager.Variable.GetVariableItem(oReference, copySettings.CopyVariable);
        if (!this.CheckColorLayoutValidVariable(variableItem, oReference))
          return false;
      }
      if (oVariableItem.Type == EnumVariableType.Condition)
      {
        ConditionSettings conditionSettings = oVariableItem.ConditionSettings;
        TELRIVIA.MLV5.Common.Variable.Data.VariableItem variableItem1 = MLDesign.Manager.Variable.GetVariableItem(oReference, conditionSettings.VariableOfTrue);
        if (!this.CheckColorLayoutValidVariable(variableItem1, oReference))
          return false;
        TELRIVIA.MLV5.Common.Variable.Data.VariableItem variableItem2 = MLDesign.Manager.Variable.GetVariableItem(oReference, conditionSettings.VariableOfFalse);
        if (!this.CheckColorLayoutValidVariable(variableItem2, oReference))
          return false;
      }
    }
    return true;
  }

  /// <summary>
  /// An invalid number fails first. Then a local reference must exist in this design, and a global
  /// reference needs a global info file that defines the number. Any other reference value passes.
  /// sError is set on every path.
  /// </summary>
  public bool CheckVariable(EnumVariableReference eReference, VariableNumber oNumber, out string sError)
  {
    if (!oNumber.IsValid)
    {
      sError = this.GetString("ErrorTip.VariableEmpty");
      return false;
    }
    switch (eReference)
    {
      case EnumVariableReference.Local:
        if (!MLDesign.Manager.Variable.HasVariable(oNumber))
        {
          sError = this.GetString("ErrorTip.LocalVariableUnregistered");
          return false;
        }
        break;
      case EnumVariableReference.Global:
        if (!MLDesign.Manager.File.HasGlobal)
        {
          sError = this.GetString("ErrorTip.GlobalInfoFileUnregistered");
          return false;
        }
        if (MLDesign.Manager.File.GlobalFile.Variables.GetVariable(oNumber) == null)
        {
          sError = this.GetString("ErrorTip.GlobalVariableUnregistered");
          return false;
        }
        break;
    }
    sError = string.Empty;
    return true;
  }

  /// <summary>
  /// Both a null array and a zero-length array are rejected with the same message.
  /// </summary>
  public bool CheckFileData(byte[] oFileData, out string sError)
  {
    if (oFileData == null || oFileData.Length < 1)
    {
      sError = this.GetString("ErrorTip.FileDataEmpty");
      return false;
    }
    sError = string.Empty;
    return true;
  }

  /// <summary>
  /// Reports whether something pasteable is present: design clipboard data, a file drop whose files
  /// all pass LibImage.IsSupportSaveImageFile, or an image. Any exception is handled and yields
  /// false.
  /// </summary>
  public bool HasClipboard()
  {
    try
    {
      System.Windows.IDataObject dataObject = Clipboard.GetDataObject();
      if (dataObject == null)
        return false;
      if (dataObject.GetDataPresent(typeof (DesignClipboard)))
      {
        // The result is discarded. Reading it means that a failure to read the data reaches the
        // catch block and gives false instead of true.
        dataObject.GetData(typeof (DesignClipboard));
        return true;
      }
      if (dataObject.GetDataPresent(DataFormats.FileDrop))
      {
        if (!(dataObject.GetData(DataFormats.FileDrop, false) is string[] data))
          return false;
        // One unsupported file rejects the whole drop. An empty file array passes the loop and
        // returns true.
        foreach (string fileName in data)
        {
          if (!LibImage.IsSupportSaveImageFile(fileName))
            return false;
        }
        return true;
      }
      if (!Clipboard.ContainsImage())
        return false;
      dataObject.GetData(typeof (DesignClipboard));
      return true;
    }
    catch (Exception ex)
    {
      this.HandleException(ex, false);
      return false;
    }
  }

  /// <summary>
  /// Wraps the objects with the current printer model so that a later paste can tell which printer
  /// they were laid out for. A failure is reported through HandleException with the set-clipboard
  /// message.
  /// </summary>
  public void SetClipboard(
    ArrayOfDesignObject oObjects,
    ArrayOfDesignGroup oGroups,
    ArrayOfDesignObject oGroupDesingObjects)
  {
    try
    {
      DesignClipboard data = new DesignClipboard(this.Settings.PrinterModel, oObjects, oGroups, oGroupDesingObjects);
      // The true argument asks the clipboard to keep the data after this application exits.
      Clipboard.SetDataObject(data, true);
    }
    catch (Exception ex)
    {
      this.HandleException("Message.E_SetClipboard", ex, true);
    }
  }

  /// <summary>
  /// Returns false and leaves all outputs null when the clipboard lacks design data or the user
  /// declines a conversion. On success the objects pass through backward-compatibility processing
  /// before being returned.
  /// </summary>
  public bool GetClipboard(
    out ArrayOfDesignObject oDesignObjects,
    out ArrayOfDesignGroup oGroups,
    out ArrayOfDesignObject oGroupDesignObjects)
  {
    oDesignObjects = null;
    oGroups = null;
    oGroupDesignObjects = null;
    try
    {
      System.Windows.IDataObject dataObject = Clipboard.GetDataObject();
      if (dataObject == null || !dataObject.GetDataPresent(typeof (DesignClipboard)) || !(dataObject.GetData(typeof (DesignClipboard)) is DesignClipboard designClipboard1) || designClipboard1.DesignObjects == null)
        return false;
      TELRIVIA.MLV5.Common.Printer.PrinterInfo printerInfo1 = this.PrinterInfo;
      string printerModel = designClipboard1.PrinterModel;
      // Same printer model: objects are used as stored. Otherwise the source model must be known,
      // and the user must confirm converting from its name to the current printer's name.
      if (printerModel == this.Settings.PrinterModel)
      {
        oDesignObjects = designClipboard1.DesignObjects;
        oGroupDesignObjects = designClipboard1.GroupingDesignObjects;
      }
      else
      {
        TELRIVIA.MLV5.Common.Printer.Printer printer = MLDesign.Manager.Printer.Printers[printerModel];
        if (printer == null)
        {
          MessageBoxBase.ShowWarnningLevelMessage(this.GetString("Message.W_PasteUnknownPrinter", printerModel), MessageBoxButton.OK, new MessageBoxResult?(), "#AppName#");
          return false;
        }
        if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString("Message.Q_PasteDifferentPrinter", printer.BasicInfo.Name.ToString(), this.Printer.BasicInfo.Name.ToString()), MessageBoxButton.OKCancel, new MessageBoxResult?(), "#AppName#") != MessageBoxResult.OK)
          return false;
        bool bIsStupid1 = false;
        bool bIsStupid2 = false;
        // Objects are converted from the source printer's Dpm to the current printer info, and the
        // converted clipboard lists are then returned. The group list itself is not converted.
        this.ConvertDesignObjects(designClipboard1.DesignObjects, printer.PrinterInfo.Device.Dpm, printerInfo1, (List<string>) null, out bIsStupid1);
        oDesignObjects = designClipboard1.DesignObjects;
        this.ConvertDesignObjects(designClipboard1.GroupingDesignObjects, printer.PrinterInfo.Device.Dpm, printerInfo1, (List<string>) null, out bIsStupid2);
        oGroupDesignObjects = designClipboard1.GroupingDesignObjects;
      }
      oGroups = designClipboard1.DesignGroups;
      // Applied after any printer conversion, to both the plain objects and the grouped objects.
      this.ExecuteBackwardCompatibleFromClipBoard(oDesignObjects);
      this.ExecuteBackwardCompatibleFromClipBoard(oGroupDesignObjects);
      return true;
    }
    catch (Exception ex)
    {
      this.HandleException(ex, false);
      return false;
    }
  }
}
