/*
 * Turns drag-and-drop payloads (variable items, registered graphics, image files) into new design
 * objects on the current sheet. It can also re-point an existing graphic object at a dropped
 * graphic or image, and it holds the factory methods that build each kind of new object. The
 * Set*ToNewObject methods clear the selection and open one undo buffer info for the whole drop.
 * Each built object is appended to DesignObjects, has IsCreating cleared, is recorded with its
 * list index, registered and selected. The Assign* methods record the target, and on variable
 * labels its related objects, in the undo info before changing it. Every factory sets IsCreating
 * and takes its name from Manager.Design.GetCreatedNewName, seeded with the type's NameString or a
 * given name.
 */
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using ReverseData = TELRIVIA.MLV5.Common.Design.Data.Reverse;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using System.Windows.Media.Imaging;
using EnumRotation = TELRIVIA.MLV5.Common.Design.EnumRotation;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
  using Manager = TELRIVIA.MLV5.MLDesign.Manager;
  public partial class DesignViewModel : ViewModelBase
  {
    #region SetToNewObject
    /// <summary>
    /// Creates one object of eObjectType per dropped variable item, all sharing the same drop
    /// rectangle and rotation, and leaves exactly the objects actually inserted selected.
    /// </summary>
    public void SetVariableToNewObject(VariableDragDrop oVariableDrop, IntRect oDotRect, EnumRotation eRotation, EnumObjectType eObjectType)
    {
      // The capacity check uses the number of dropped items, so a drop that would exceed the limit
      // inserts nothing and leaves the current selection as it was.
      if (!Manager.Design.CanAddObjects(IsBackSheet, oVariableDrop.VariableItemList.Count))
      {
        return;
      }

      // 選択オブジェクトクリア
      SelectedObjects.Clear();

      // Undo/Redo
      MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.DragAndDropNewObject);

      // オブジェクト登録
      DesignObject oInsertObject = null;
      // Each variable item produces its own object, so dropping three items onto the Text type
      // yields three Text objects, each with its own generated name.
      foreach (VariableItem oItem in oVariableDrop.VariableItemList)
      {
        // Reset per item so an object type that matches no case, or a cancelled composite-symbol
        // prompt, does not re-add the previous iteration's object.
        oInsertObject = null;
        switch (eObjectType)
        {
          case EnumObjectType.Text:
            TELRIVIA.MLV5.Common.Design.Data.Text oNewText = CreateNewText(oDotRect, eRotation);
            oInsertObject = AssignVariableToText(oNewText, oVariableDrop.VariableReference, oItem);
            break;

          case EnumObjectType.Barcode:
            TELRIVIA.MLV5.Common.Design.Data.Barcode oNewBarcode = CreateNewBarcode(oDotRect, eRotation);
            oInsertObject = AssignVariableToBarcode(oNewBarcode, oVariableDrop.VariableReference, oItem);
            break;

          case EnumObjectType.TwoDimensionCode:
            TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode oNewTwoDimensionCode = CreateNewTwoDimensionCode(oDotRect, eRotation);
            oInsertObject = AssignVariableToTwoDimensionCode(oNewTwoDimensionCode, oVariableDrop.VariableReference, oItem);
            break;

          case EnumObjectType.CompositeSymbol:
            TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol oNewCompositeSymbol = CreateNewCompositeSymbol(oDotRect, eRotation);
            // The question is asked once per dropped item: Yes passes the item as the first
            // variable argument, No as the second, and Cancel leaves oInsertObject null so nothing
            // is inserted for that item.
            MessageBoxResult eResult = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("Message.DragDropCompositeSymbol"), MessageBoxButton.YesNoCancel, null, "#AppName#");
            if (eResult == MessageBoxResult.Yes)
            {
              //2次元コード
              oInsertObject = AssignVariableToCompositeSymbol(oNewCompositeSymbol, oVariableDrop.VariableReference, oItem, null);
            }
            else if (eResult == MessageBoxResult.No)
            {
              //ＧＳ１シンボル
              oInsertObject = AssignVariableToCompositeSymbol(oNewCompositeSymbol, oVariableDrop.VariableReference, null, oItem);
            }
            break;

          case EnumObjectType.Graphic:
            // The graphic factory needs the variable reference and item number up front, because
            // they decide whether the new graphic is treated as a path graphic variable.
            Common.Design.Data.Graphic oNewGraphic = CreateNewGraphicInput(oDotRect, eRotation, oVariableDrop.VariableReference, oItem.Number);
            oInsertObject = AssignVariableToGraphic(oNewGraphic, oVariableDrop.VariableReference, oItem);
            break;

          case EnumObjectType.Command:
            // Passing true places the command on the design area, so it takes the dropped
            // rectangle and rotation.
            TELRIVIA.MLV5.Common.Design.Data.Command oNewCommand = CreateNewCommand(oDotRect, eRotation, true);
            oInsertObject = AssignVariableToCommand(oNewCommand, oVariableDrop.VariableReference, oItem);
            break;
        }

        if (oInsertObject != null)
        {
          // The object is appended before its index is read, so the IndexOf call below returns its
          // real position in the list.
          DesignObjects.Add(oInsertObject);
          // The factories create objects with IsCreating set; it is cleared only once the object
          // is actually in DesignObjects.
          oInsertObject.IsCreating = false;
          // Only objects that refer to a global or local variable affect the input definitions, so
          // only those tell the input manager that the design changed, using the same undo buffer
          // item.
          if (oInsertObject.DataReferenceType == EnumDataReferenceType.Global || oInsertObject.DataReferenceType == EnumDataReferenceType.Local)
          {
            Manager.Input.DesignChanged(oUndoInfo.BufferItem);
          }
          // Each object is added to the shared undo info with its list index and Regist is called
          // right away, so every inserted object is recorded before the next one is built.
          oUndoInfo.Add(DesignObjects.IndexOf(oInsertObject), oInsertObject);
          oUndoInfo.Regist();
          SelectedObjects.Add(oInsertObject);
        }
      }
    }

    /// <summary>
    /// Places one Call graphic per dropped registered graphic, using each graphic's own name as the
    /// base for the new object's name.
    /// </summary>
    public void SetGraphicToNewObject(GraphicDragDrop oGraphicDrop, IntRect oDotRect, EnumRotation eRotation)
    {
      // As with variable drops, the capacity check covers the whole list, so an oversized drop
      // inserts nothing and keeps the current selection.
      if (!Manager.Design.CanAddObjects(IsBackSheet, oGraphicDrop.GraphicItemList.Count))
      {
        return;
      }

      // 選択オブジェクトクリア
      SelectedObjects.Clear();

      // Undo/Redo
      MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.GraphicDragAndDropNewObject);

      // オブジェクト登録
      DesignObject oInsertObject = null;
      foreach (Common.Graphic.Data.Graphic oItem in oGraphicDrop.GraphicItemList)
      {
        // Graphics registered locally are called with the Local call type; every other
        // registration kind maps to Global.
        SelectGraphicItem oGraphicItem = new SelectGraphicItem((oGraphicDrop.GraphicRegistration == Common.Graphic.EnumGraphicRegistration.Local) ? EnumCallType.Local : EnumCallType.Global, oItem, false);
        // CreateNewGraphicCall has already shown a warning and returned null when the graphic
        // could not be set up; such items are simply skipped.
        oInsertObject = CreateNewGraphicCall(oDotRect, eRotation, oGraphicItem, oItem.Name);
        if (oInsertObject != null)
        {
          DesignObjects.Add(oInsertObject);
          oInsertObject.IsCreating = false;
          oUndoInfo.Add(DesignObjects.IndexOf(oInsertObject), oInsertObject);
          oUndoInfo.Regist();
          SelectedObjects.Add(oInsertObject);
        }
      }
    }

    /// <summary>
    /// Turns an existing Graphic object into a Call graphic that references the first dropped
    /// registered graphic. Objects of other types, and empty drops, are ignored without a message.
    /// </summary>
    public void AssignDropGraphicToObject(DesignObject oAssginObject, GraphicDragDrop oDropGraphic)
    {
      Common.Design.Data.Graphic oGraphic = oAssginObject as Common.Design.Data.Graphic;
      if (oGraphic == null)
      {
        return;
      }

      if (oDropGraphic.GraphicItemList.Count == 0)
      {
        return;
      }
      // Only the first dropped graphic is used; any further items in the list are ignored.
      Common.Graphic.Data.Graphic oItem = oDropGraphic.GraphicItemList[0];

      // Replacing a graphic that is not already a called (Call) graphic asks for confirmation first, and
      // anything but OK leaves the object untouched.
      if (oGraphic.GraphicType != EnumGraphicType.Call)
      {
        MessageBoxResult resultWarningMessage = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("MessageText.Q_CheckAssignGraphic", oGraphic.Name, oItem.Name), MessageBoxButton.OKCancel, null, "#AppName#");
        if (resultWarningMessage != MessageBoxResult.OK)
        {
          return;
        }
      }

      // Undo/Redo
      MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.GraphicDragAndDropEditObject);
      // The main object is recorded with the flag false and related objects with it true, so undo
      // and redo can tell the target apart from the objects that are linked to it.
      oAssginObject.UndoRedoRelativeRelationObject = false;
      // The object is added to the undo info before any of its properties change below.
      oUndoInfo.Add(DesignObjects.IndexOf(oAssginObject), oAssginObject);

      // Related placed objects are gathered only on variable-label sheets; an object whose index
      // is -1 is not in DesignObjects and is not recorded.
      if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
      {
        // 関連する配置グラフィックがある場合は一緒に登録する
        foreach (DesignObject oRelativeObject in DesignObjects.GetAllRelativeRelationObjects(oAssginObject.Name))
        {
          int nIndex = DesignObjects.IndexOf(oRelativeObject);
          if (nIndex != -1)
          {
            oRelativeObject.UndoRedoRelativeRelationObject = true;
            oUndoInfo.Add(nIndex, oRelativeObject);
          }
        }
      }

      // The same Local/Global mapping as in SetGraphicToNewObject: only a Local registration gives
      // a Local call type.
      EnumCallType eCallType = oDropGraphic.GraphicRegistration == Common.Graphic.EnumGraphicRegistration.Local ? Common.Design.EnumCallType.Local : Common.Design.EnumCallType.Global;
      SelectGraphicItem oGraphicItem = new SelectGraphicItem(eCallType, oItem, false);
      // The old type is kept so the input manager can be told about the change after the type is
      // switched to Call.
      EnumGraphicType eOldGraphicType = oGraphic.GraphicType;
      oGraphic.GraphicType = EnumGraphicType.Call;
      oGraphic.CallType = eCallType;
      // The call name comes from the registered graphic held by SelectGraphicItem, not directly
      // from the dropped item.
      oGraphic.CallName = oGraphicItem.SelectedRegisterdGraphic.Name;

      // The input manager is notified only when the replaced graphic was of Input type; graphics
      // that were Paste or already Call skip it.
      if (eOldGraphicType == EnumGraphicType.Input)
      {
        Manager.Input.DesignChanged(oUndoInfo.BufferItem);
      }
      // Regist runs after all property changes and after any input notification, so both belong to
      // the same undo step.
      oUndoInfo.Regist();

      // The whole selection is cleared and only the changed graphic is reselected.
      ClearObjectSelection();
      if (oGraphic != null)
      {
        SelectedObjects.Add(oGraphic);
      }

    }

    /// <summary>
    /// Creates one pasted graphic per dropped file at the drop rectangle, named after the file name
    /// without its extension.
    /// </summary>
    public void SetImageToNewObject(string[] sFileList, IntRect oDotRect, EnumRotation eRotation)
    {
      // 選択オブジェクトクリア
      SelectedObjects.Clear();

      // Undo/Redo
      MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.ImageDragAndDropNewObject);

      // オブジェクト登録
      foreach (string file in sFileList)
      {
        // Declared inside the loop, so a file that yields no object cannot re-add the previous
        // file's object.
        DesignObject oInsertObject = null;
        // On SBPL devices the adjust dialog runs on a temporary graphic to get the simple adjust
        // value, and DITHER conversion is used; other devices use Simple with a fixed value of
        // 128.
        if (Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
        {
          //// SBPL系の場合はデフォルトを表示ために取得
          var oGraphic = new Common.Design.Data.Graphic();
          oGraphic.FileName = file;
          DesignObject oTempDesignObject = oGraphic;
          // The adjust dialog runs on a throwaway graphic; only its SimpleGraphicAdjust value is
          // carried into the real object.
          EnumResult nResultGraphic = Manager.Design.SetGraphicAdjust(Application.Current.MainWindow, ref oTempDesignObject, true);
          if (nResultGraphic != EnumResult.OK)
          {
            // Cancelling the dialog for one file stops the whole loop, so the remaining files are
            // not inserted. Files already inserted stay in the list and in the undo info.
            return;
          }

          oInsertObject = CreateNewGraphicPaste(oDotRect, eRotation, file, EnumConvertMethod.HalfTone, System.IO.Path.GetFileNameWithoutExtension(file), null, null, oGraphic.SimpleGraphicAdjust);
        }
        else
        {
          oInsertObject = CreateNewGraphicPaste(oDotRect, eRotation, file, EnumConvertMethod.Simple, System.IO.Path.GetFileNameWithoutExtension(file), null, null, 128);
        }

        if (oInsertObject != null)
        {
          DesignObjects.Add(oInsertObject);
          oInsertObject.IsCreating = false;
          // The large-image check runs after insertion; the warning only informs, and the object
          // stays on the sheet.
          if (Manager.Design.CheckLargeImage(oInsertObject))
          {
            MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("Message.InsertLargeColorGraphic"), MessageBoxButton.OK, null, "#AppName#");
          }
          // Recorded with its index after the warning, then registered before the next file is
          // handled.
          oUndoInfo.Add(DesignObjects.IndexOf(oInsertObject), oInsertObject);
          oUndoInfo.Regist();

          SelectedObjects.Add(oInsertObject);
        }
      }
    }

    /// <summary>
    /// Turns an existing Graphic object into a Paste graphic loaded from the first dropped file. A
    /// null or empty file list, or a non-Graphic target, returns without a message.
    /// </summary>
    public void AssignDropImageToObject(DesignObject oAssginObject, string[] sFileList)
    {
      if (sFileList == null || sFileList.Count() == 0)
      {
        return;
      }

      string sFileName = sFileList[0];

      Common.Design.Data.Graphic oGraphic = oAssginObject as Common.Design.Data.Graphic;
      if (oGraphic == null)
      {
        return;
      }

      // Replacing an object that is not already a pasted (Paste) graphic asks for confirmation first.
      if (oGraphic.GraphicType != EnumGraphicType.Paste)
      {
        MessageBoxResult resultWarningMessage = MessageBoxBase.ShowQuestionLevelMessage(Manager.Design.GetString("MessageText.Q_CheckAssignImage", oGraphic.Name, sFileName), MessageBoxButton.OKCancel, null, "#AppName#");
        if (resultWarningMessage != MessageBoxResult.OK)
        {
          return;
        }
      }

      // The temporary graphic is only used to carry SimpleGraphicAdjust; on other devices no
      // dialog runs, so its default value is the one copied below.
      Common.Design.Data.Graphic oTempGraphic = new TELRIVIA.MLV5.Common.Design.Data.Graphic();
      if (Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
      {
        //// SBPL系の場合はデフォルトを表示ために取得
        oTempGraphic.FileName = sFileName;
        DesignObject oTempDesignObject = oTempGraphic;
        // The dialog runs before the undo info is opened, so cancelling it leaves no undo entry
        // and no change to the object.
        EnumResult nResultGraphic = Manager.Design.SetGraphicAdjust(Application.Current.MainWindow, ref oTempDesignObject, true);
        if (nResultGraphic != EnumResult.OK)
        {
          return;
        }
      }

      // Undo/Redo
      MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.ImageDragAndDropEditObject);
      // Same undo recording as AssignDropGraphicToObject: the target with the flag false, and its
      // related objects with the flag true.
      oAssginObject.UndoRedoRelativeRelationObject = false;
      oUndoInfo.Add(DesignObjects.IndexOf(oAssginObject), oAssginObject);

      if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
      {
        // 関連する配置グラフィックがある場合は一緒に登録する
        foreach (DesignObject oRelativeObject in DesignObjects.GetAllRelativeRelationObjects(oAssginObject.Name))
        {
          int nIndex = DesignObjects.IndexOf(oRelativeObject);
          if (nIndex != -1)
          {
            oRelativeObject.UndoRedoRelativeRelationObject = true;
            oUndoInfo.Add(nIndex, oRelativeObject);
          }
        }
      }
      // The old type is kept to decide after the change whether the input manager must be
      // notified.
      EnumGraphicType eOldGraphicType = oGraphic.GraphicType;
      oGraphic.GraphicType = EnumGraphicType.Paste;

      oGraphic.FileName = sFileName;
      oGraphic.SimpleGraphicAdjust = oTempGraphic.SimpleGraphicAdjust;

      // Called after FileName and SimpleGraphicAdjust are set, so the graphic data is rebuilt from
      // the new file with the new adjust value.
      oGraphic.UpdateGraphicData(sFileName);

      // Notified only when an Input graphic is replaced; the notification happens before Regist so
      // it shares the same undo step.
      if (eOldGraphicType == EnumGraphicType.Input)
      {
        Manager.Input.DesignChanged(oUndoInfo.BufferItem);
      }
      oUndoInfo.Regist();

      // The large-image warning comes after the change is registered and does not undo it.
      if (Manager.Design.CheckLargeImage(oGraphic))
      {
        MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("Message.InsertLargeColorGraphic"), MessageBoxButton.OK, null, "#AppName#");
      }

      ClearObjectSelection();
      if (oGraphic != null)
      {
        SelectedObjects.Add(oGraphic);
      }

    }
    #endregion

    #region CreateNewObject
    /// <summary>
    /// Builds a Text object using the device-type flag and the default font type from the
    /// maintenance settings, then sets its name, area and rotation.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Text CreateNewText(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewText = new TELRIVIA.MLV5.Common.Design.Data.Text(IsTelriviaPrinter, Manager.App.MaintenanceSettings.DefaultSetting.DesignWindowsFontType);

      oNewText.IsCreating = true;
      oNewText.Name = Manager.Design.GetCreatedNewName(oNewText.NameString);
      oNewText.AreaShapeRect = oDotRect;
      oNewText.Rotation = eRotation;

      return oNewText;
    }
    /// <summary>
    /// A default barcode is built only to read its default BarcodeType; the overload below then
    /// builds the object that is actually returned.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Barcode CreateNewBarcode(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewBarcode = TELRIVIA.MLV5.Common.Design.Data.Barcode.CreateDefaultDataInstance(string.Empty);
      return CreateNewBarcode(oDotRect, eRotation, oNewBarcode.BarcodeType);
    }
    /// <summary>
    /// Starts from the default barcode instance and overrides only the type, so every other barcode
    /// setting keeps its default.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Barcode CreateNewBarcode(IntRect oDotRect, EnumRotation eRotation, EnumSymbolTypes oBarcodeType)
    {
      var oNewBarcode = TELRIVIA.MLV5.Common.Design.Data.Barcode.CreateDefaultDataInstance(string.Empty);

      oNewBarcode.IsCreating = true;
      oNewBarcode.Name = Manager.Design.GetCreatedNewName(oNewBarcode.NameString);
      oNewBarcode.AreaShapeRect = oDotRect;
      oNewBarcode.Rotation = eRotation;
      oNewBarcode.BarcodeType = oBarcodeType;

      return oNewBarcode;
    }
    /// <summary>
    /// Builds a two-dimension code with the default code type; the overload below also sets the
    /// code type.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode CreateNewTwoDimensionCode(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewTwoDimensionCode = new TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode();

      oNewTwoDimensionCode.IsCreating = true;
      oNewTwoDimensionCode.Name = Manager.Design.GetCreatedNewName(oNewTwoDimensionCode.NameString);
      oNewTwoDimensionCode.AreaShapeRect = oDotRect;
      oNewTwoDimensionCode.Rotation = eRotation;

      return oNewTwoDimensionCode;
    }
    /// <summary>
    /// Same as the overload above, except that TwoDimensionCodeType is set from eCodeType after the
    /// common fields.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode CreateNewTwoDimensionCode(IntRect oDotRect, EnumRotation eRotation, EnumSymbolTypes eCodeType)
    {
      var oNewTwoDimensionCode = new TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode();

      oNewTwoDimensionCode.IsCreating = true;
      oNewTwoDimensionCode.Name = Manager.Design.GetCreatedNewName(oNewTwoDimensionCode.NameString);
      oNewTwoDimensionCode.AreaShapeRect = oDotRect;
      oNewTwoDimensionCode.Rotation = eRotation;

      oNewTwoDimensionCode.TwoDimensionCodeType = eCodeType;

      return oNewTwoDimensionCode;
    }
    /// <summary>
    /// Builds a composite symbol with the default composite type; the overload below also sets
    /// CompositeType.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol CreateNewCompositeSymbol(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewCompositeSymbol = new TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol();

      oNewCompositeSymbol.IsCreating = true;
      oNewCompositeSymbol.Name = Manager.Design.GetCreatedNewName(oNewCompositeSymbol.NameString);
      oNewCompositeSymbol.AreaShapeRect = oDotRect;
      oNewCompositeSymbol.Rotation = eRotation;

      return oNewCompositeSymbol;
    }
    /// <summary>
    /// Same as the overload above, with CompositeType set last from eCompositeType.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol CreateNewCompositeSymbol(IntRect oDotRect, EnumRotation eRotation, EnumSymbolTypes eCompositeType)
    {
      var oNewCompositeSymbol = new TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol();

      oNewCompositeSymbol.IsCreating = true;
      oNewCompositeSymbol.Name = Manager.Design.GetCreatedNewName(oNewCompositeSymbol.NameString);
      oNewCompositeSymbol.AreaShapeRect = oDotRect;
      oNewCompositeSymbol.Rotation = eRotation;

      oNewCompositeSymbol.CompositeType = eCompositeType;
      return oNewCompositeSymbol;
    }
    /// <summary>
    /// Builds an Input graphic bound to the given variable; whether it counts as a path graphic
    /// variable decides the parameters SetInputParameter applies.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Graphic CreateNewGraphicInput(IntRect oDotRect, EnumRotation eRotation, EnumVariableReference eVariableReference, VariableNumber oVariableNumber)
    {
      bool bIsPathGraphicVariable = false;
      //変数が登録されていないものはPath図Data扱いではなく、Input扱いのため、
      //パス図変数判定で例外発生してしまう。傷は浅いので、握りつぶしてしまう。
      try
      {
        //プリンターに依存せずにパス図変数かを判定する為に、まずは参照装置の変数を検索する。
        VariableItem oCheckVariableItem = Manager.Variable.GetVariableItem(eVariableReference, oVariableNumber);
        // A variable that is not found gives false, the same result as the exception path below.
        bIsPathGraphicVariable = oCheckVariableItem != null ? oCheckVariableItem.IsPathGraphic() : false;
      }
      catch
      {
        //現状の制御では、プロパティ変数が別の装置に設定されており、元の装置のデータ変数では
        //設定されていない。なので、この例外が発生してデフォルトのinput用グラフィックを使うようにする
        bIsPathGraphicVariable = false;
      }
      var oNewGraphic = new TELRIVIA.MLV5.Common.Design.Data.Graphic();

      oNewGraphic.IsCreating = true;
      // The name is passed into SetInputParameter rather than assigned afterwards, and the default
      // graphic bitmap serves as the placeholder image.
      oNewGraphic.SetInputParameter(Manager.Design.GetCreatedNewName(oNewGraphic.NameString), eVariableReference, oVariableNumber, bIsPathGraphicVariable, oDotRect, eRotation, GraphicViewModel.DefaultGraphicBitmapSource, Manager.Design.PrinterInfo);
      // On Hybrid devices, path graphic variables are forced to Simple conversion after
      // SetInputParameter has set its own values.
      if (Manager.Design.Settings.DeviceType == EnumDeviceType.Hybrid && oNewGraphic.IsPathGraphicVariable)
      {
        oNewGraphic.ConvertMethod = EnumConvertMethod.Simple;
      }

      return oNewGraphic;
    }
    /// <summary>
    /// Builds a Call graphic for a registered graphic; returns null after showing a read-error
    /// warning when SetCallParameter fails, and callers skip null results.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Graphic CreateNewGraphicCall(IntRect oDotRect, EnumRotation eRotation, SelectGraphicItem oItem, string sObjectName = "")
    {
      var oNewGraphic = new TELRIVIA.MLV5.Common.Design.Data.Graphic();

      oNewGraphic.IsCreating = true;
      // Only an empty string falls back to the type's NameString; any other given name is used as
      // the base for GetCreatedNewName.
      if (sObjectName == "")
      {
        sObjectName = oNewGraphic.NameString;
      }
      sObjectName = Manager.Design.GetCreatedNewName(sObjectName);
      if (!oNewGraphic.SetCallParameter(sObjectName, oItem, oDotRect, eRotation, Manager.Design.PrinterInfo))
      {
        MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("Message.E_ReadImage"), MessageBoxButton.OK, null, "#AppName#");
        oNewGraphic = null;
      }

      return oNewGraphic;
    }
    /// <summary>
    /// Unlike the rectangle-based factories, a line is built from start and end points, and needs
    /// the dot density and printer area height for its default data.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Line CreateNewLine(IntPoint oStartPos, IntPoint oEndPos, EnumRotation eRotation)
    {
      // The default instance is created with an empty name, and the real name is assigned after
      // IsCreating is set.
      var oNewLine = TELRIVIA.MLV5.Common.Design.Data.Line.CreateDefaultDataInstance(string.Empty, oStartPos, oEndPos, eRotation,
        Dpm, Manager.Design.PrinterInfo.Area.Height);

      oNewLine.IsCreating = true;
      oNewLine.Name = Manager.Design.GetCreatedNewName(oNewLine.NameString);

      return oNewLine;
    }
    /// <summary>
    /// The rectangle, triangle and circle factories share one pattern: a default instance built
    /// from the rectangle and rotation, then IsCreating and a generated name.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Rectangle CreateNewRectangle(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewRectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle.CreateDefaultDataInstance(string.Empty, oDotRect, eRotation);

      oNewRectangle.IsCreating = true;
      oNewRectangle.Name = Manager.Design.GetCreatedNewName(oNewRectangle.NameString);

      return oNewRectangle;
    }

    public TELRIVIA.MLV5.Common.Design.Data.Triangle CreateNewTriangle(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewTriangle = TELRIVIA.MLV5.Common.Design.Data.Triangle.CreateDefaultDataInstance(string.Empty, oDotRect, eRotation);

      oNewTriangle.IsCreating = true;
      oNewTriangle.Name = Manager.Design.GetCreatedNewName(oNewTriangle.NameString);

      return oNewTriangle;
    }
    public TELRIVIA.MLV5.Common.Design.Data.Circle CreateNewCircle(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewCircle = TELRIVIA.MLV5.Common.Design.Data.Circle.CreateDefaultDataInstance(string.Empty, oDotRect, eRotation);

      oNewCircle.IsCreating = true;
      oNewCircle.Name = Manager.Design.GetCreatedNewName(oNewCircle.NameString);

      return oNewCircle;
    }
    /// <summary>
    /// The table is built with the design's dot density, so its default cell layout is sized for
    /// the current printer resolution.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Table CreateNewTable(IntRect oDotRect, EnumRotation eRotation)
    {
      var oNewTable = new TELRIVIA.MLV5.Common.Design.Data.Table(string.Empty, Manager.Design.DotDensity, oDotRect, eRotation);

      oNewTable.IsCreating = true;
      oNewTable.Name = Manager.Design.GetCreatedNewName(oNewTable.NameString);

      return oNewTable;
    }

    /// <summary>
    /// Any exception while building the object makes this return null, so callers must check for
    /// null before using the result.
    /// </summary>
    public ReverseData CreateNewReverse(IntRect oDotRect, EnumRotation eRotation)
    {
      try
      {
        var oNewReverse = TELRIVIA.MLV5.Common.Design.Data.Reverse.CreateDefaultDataInstance(string.Empty, oDotRect, eRotation);

        oNewReverse.IsCreating = true;
        oNewReverse.Name = Manager.Design.GetCreatedNewName(oNewReverse.NameString);

        return oNewReverse;
      }
      catch
      {
        return null;
      }
    }
    /// <summary>
    /// A red area takes no rotation; only the rectangle shapes its default data.
    /// </summary>
    public RedArea CreateNewRedArea(IntRect oDotRect)
    {
      var oNewRedArea = RedArea.CreateDefaultDataInstance(oDotRect);

      oNewRedArea.IsCreating = true;
      oNewRedArea.Name = Manager.Design.GetCreatedNewName(oNewRedArea.NameString);

      return oNewRedArea;
    }
    /// <summary>
    /// bIsDesignArea decides whether the rectangle and rotation are applied; with false, both are
    /// ignored.
    /// </summary>
    public TELRIVIA.MLV5.Common.Design.Data.Command CreateNewCommand(IntRect oDotRect, EnumRotation eRotation, bool bIsDesignArea)
    {
      var oNewCommand = new TELRIVIA.MLV5.Common.Design.Data.Command();

      oNewCommand.IsCreating = true;
      oNewCommand.Name = Manager.Design.GetCreatedNewName(oNewCommand.NameString);
      // A command placed on the sheet takes the drawn area; one outside the sheet keeps its default place.
      oNewCommand.IsDesignArea = bIsDesignArea;
      if (bIsDesignArea)
      {
        oNewCommand.AreaShapeRect = oDotRect;
        oNewCommand.Rotation = eRotation;
      }

      return oNewCommand;
    }
    /// <summary>
    /// A null rectangle leaves the RFID object's default area in place; bPlaceOnSheet is stored as
    /// given.
    /// </summary>
    public Rfid CreateNewRfid(IntRect? oDotRect, bool bPlaceOnSheet, EnumICChip eICChip)
    {
      var oNewRfid = new Rfid();

      oNewRfid.IsCreating = true;
      oNewRfid.Name = Manager.Design.GetCreatedNewName(oNewRfid.NameString);
      oNewRfid.PlaceOnSheet = bPlaceOnSheet;
      if (oDotRect.HasValue)
      {
        oNewRfid.AreaShapeRect = oDotRect.Value;
      }
      // The IC chip belongs to the UHF settings, which a new RFID object always holds.
      (oNewRfid.CommunicationBandSettings as UHFSettings).ICChip = eICChip;

      return oNewRfid;
    }

    /// <summary>
    /// RFID領域を挿入する（表面に RFID オブジェクトがなければ 1 つ追加する）
    /// </summary>
    /// <param name="oSheetSettings">RFID 付加を指定した用紙設定（呼び出し側で AddRFIDObj を確認済み）</param>
    /// <param name="bIsCreateLayout">レイアウト作成・読込中の挿入（アンドゥ登録なし）</param>
    /// <param name="eICChip">ICチップ</param>
    public void InsertRFIDObject(SheetSettings oSheetSettings, bool bIsCreateLayout, EnumICChip eICChip)
    {
      // At most one RFID object is kept: if DesignObjects already holds one, nothing is added.
      if (DesignObjects == null || DesignObjects.GetFirstDesignObject(EnumObjectType.Rfid) != null)
      {
        return;
      }

      // Created with no rectangle and not placed on the sheet, so the object keeps its default
      // area.
      Rfid oNewRfid = CreateNewRfid(null, false, eICChip);
      oNewRfid.IsCreating = false;
      // During layout creation or loading the object is added without any undo entry, so the user
      // cannot undo it.
      if (bIsCreateLayout)
      {
        DesignObjects.Add(oNewRfid);
        return;
      }

      // Otherwise the insertion becomes one ObjectInsert undo step holding just this object.
      MLDesign.Design.Manager.DesignUndoBufferInfo oUndoInfo = Manager.Design.UndoBufferInfo(IsFrontSheet, EnumOperationMode.ObjectInsert);
      DesignObjects.Add(oNewRfid);
      oUndoInfo.Add(DesignObjects.IndexOf(oNewRfid), oNewRfid);
      oUndoInfo.Regist();
    }

    /// <summary>
    /// オブジェクトリストの変更を反映する（オブジェクト有無のコマンド状態を更新する）
    /// </summary>
    public void CheckObjectChanged()
    {
      // Copies HasObject into IsObject so that commands which depend on whether any object exists
      // are updated.
      IsObject = HasObject;
    }

    /// <summary>
    /// 表示項目設定の変更をシェイプに反映する
    /// </summary>
    public void RefreshDisplaySettings()
    {
      // Delegates to RefreshShapes, so the shapes are rebuilt with the current display settings.
      RefreshShapes();
    }

    #endregion
  }
}
