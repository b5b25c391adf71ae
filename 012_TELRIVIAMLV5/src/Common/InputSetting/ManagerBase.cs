/*
 * Serves as the shared base for input-layout designer managers. On construction it registers
 * itself as Manager.InputSetting and loads its string resources. Its Can* properties gate each
 * editing command; all of them require loaded input settings and a view, and most also read the
 * selection counts kept in SelectedObjectCounter, which ShowSelection refreshes. The change
 * handlers (design, variable, table, check table, global, multiple) edit InputSettings and record
 * what changed as undo buffer items. Only GlobalChanged registers its buffer with the undo
 * manager; the others fill a BufferItem that the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.InputSetting
{
   public abstract partial class ManagerBase : TELRIVIA.MLV5.Common.Input.ManagerBase
    {
      public abstract Cursor MoveCursor { get; }
      public abstract Cursor CopyCursor { get; }
      protected abstract bool IsOpened { get; }
      protected abstract EnumFileType FileType { get; }
      protected abstract InputView InputViewBase { get; }
      public event EventHandler SelectedObjectChanged;
      public event EventHandler SortItemViewRequestUpdate;

      /// <summary>
      /// Created once and never replaced here. ShowSelection refreshes its counts with SetCounter,
      /// and most Can* properties read those counts, so they reflect the selection as of the last
      /// ShowSelection call.
      /// </summary>
      private SelectedObjectCounter m_SelectedObjectCounter = new SelectedObjectCounter();
      private EnumInputMouseClickMode m_eMouseClickMode;

      /// <summary>
      /// Manager.InputSetting is assigned first, so the global manager refers to the most recently
      /// constructed instance. The FrameworkElement only carries the loaded string dictionary into
      /// SetRecource and is not kept afterwards.
      /// </summary>
      protected ManagerBase()
      {
         Manager.InputSetting = this;
         var element = new FrameworkElement();
         element.Resources = TELRIVIA.MLV5.LibResource.GetDictionary("Common/Input/String.xaml");
         SetRecource(element);

      }
      //---------------------------------------------------------------------
      // プロパティ
      public WorkWindowViewModelBase ViewModel
      {
         // Returns null when there is no view, or when the view's DataContext is not a
         // WorkWindowViewModelBase, because the as-cast yields null.
         get { return InputViewBase == null ? null : InputViewBase.DataContext as WorkWindowViewModelBase; }
      }
      /// <summary>
      /// Falls back to 100 when no settings are loaded; otherwise it reports the zoom stored in the
      /// display settings.
      /// </summary>
      public int ZoomRatio => InputSettings == null ? 100 : InputSettings.DisplaySettings.Zoom;

      public SelectedObjectCounter SelectedObjectCounter => m_SelectedObjectCounter;

      /// <summary>
      /// Every Can* flag below starts with the same two checks: settings must be loaded and the
      /// view must exist. The simple flags such as this one need nothing more.
      /// </summary>
      public bool CanAddObject
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }

      /// <summary>
      /// The selection must contain at least one header object that is not an input object and no
      /// header input objects at all. For example, two labels plus one selected input gives false,
      /// and two labels alone gives true.
      /// </summary>
      public bool CanCutObject
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderExceptForInputObject <= 0) return false;
            if (SelectedObjectCounter.SelectedHeaderInputObject > 0) return false;

            return true;
         }
      }

      /// <summary>
      /// Uses the same selection rule as CanCutObject.
      /// </summary>
      public bool CanCopyObject
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderExceptForInputObject <= 0) return false;
            if (SelectedObjectCounter.SelectedHeaderInputObject > 0) return false;

            return true;
         }
      }

      /// <summary>
      /// Availability depends only on GetClipboard succeeding; the list it returns is discarded.
      /// The clipboard is read each time the property is evaluated.
      /// </summary>
      public bool CanPasteObject
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;

            List<InputObject> oSelectedObjects;
            if (!GetClipboard(out oSelectedObjects))
               return false;

            return true;
         }
      }

      /// <summary>
      /// Uses the same test as CanPasteObject; the position is not checked here.
      /// </summary>
      public bool CanPasteObjectWithPosition
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;

            List<InputObject> oSelectedObjects;
            if (!GetClipboard(out oSelectedObjects))
               return false;

            return true;
         }
      }
      /// <summary>
      /// Uses the same selection rule as cut and copy, so input objects cannot be removed through
      /// this command.
      /// </summary>
      public bool CanRemoveObject
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderExceptForInputObject <= 0) return false;
            if (SelectedObjectCounter.SelectedHeaderInputObject > 0) return false;

            return true;
         }
      }
      /// <summary>
      /// Needs at least one object in the collection; an empty layout disables select-all.
      /// </summary>
      public bool CanSelectAll
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.Count <= 0) return false;

            return true;
         }
      }
      public bool CanSettingChanged
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      /// <summary>
      /// Needs at least one selected header control, and the counter must report that mouse
      /// operation is allowed for the header selection.
      /// </summary>
      public bool CanMoveObjectMouse
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderControl <= 0) return false;
            if (SelectedObjectCounter.CanMouseOperationHeader == false) return false;

            return true;
         }
      }
      /// <summary>
      /// Unlike CanMoveObjectMouse, there is no mouse-operation check here. Keyboard moves
      /// therefore stay enabled for objects whose mouse operation is off.
      /// </summary>
      public bool CanMoveObjectKey
      {
         get {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderControl <= 0) return false;

            return true;
         }
      }
      /// <summary>
      /// The selection must be made up only of header input objects: at least one of them and no
      /// other header objects.
      /// </summary>
      public bool CanArrangeInpMoveToRow
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderInputObject <= 0) return false;
            if (SelectedObjectCounter.SelectedHeaderExceptForInputObject > 0) return false;

            return true;
         }
      }
      /// <summary>
      /// Based on column (row-area) selections: at least one selected column object whose mouse
      /// operation is allowed.
      /// </summary>
      public bool CanArrangeInpMoveRowToRow
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedColumnObject <= 0) return false;
            if (SelectedObjectCounter.CanMouseOperationColumn == false) return false;

            return true;
         }
      }
      /// <summary>
      /// Uses the same column-selection requirement as above, without the mouse-operation check.
      /// </summary>
      public bool CanArrangeInpMoveToHeader
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedColumnObject <= 0) return false;

            return true;
         }
      }

      public bool CanUpdateSize
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            // A size update needs exactly one selected header object. The mouse operation check
            // below then decides.
            if (SelectedObjectCounter.SelectedHeaderObject != 1) return false;
            if (SelectedObjectCounter.CanMouseOperationHeader == false) return false;

            return true;
         }
      }
      /// <summary>
      /// Arranging and the edge or center alignments below need at least two selected header
      /// objects.
      /// </summary>
      public bool CanArrangeLocation
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      public bool CanAlignmentLeft
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      public bool CanAlignmentHorizontalCenter
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      public bool CanAlignmentRight
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      /// <summary>
      /// Uniform spacing needs at least three selected header objects, one more than the other
      /// alignments.
      /// </summary>
      public bool CanAlignmentHorizontalUniform
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 3) return false;
            
            return true;
         }
      }
      public bool CanAlignmentTop
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      public bool CanAlignmentVerticalCenter
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      public bool CanAlignmentBottom
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 2) return false;
            
            return true;
         }
      }
      /// <summary>
      /// Uses the same three-object minimum as CanAlignmentHorizontalUniform.
      /// </summary>
      public bool CanAlignmentVerticalUniform
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (SelectedObjectCounter.SelectedHeaderObject < 3) return false;
            
            return true;
         }
      }

      /// <summary>
      /// Z-order changes need at least two header objects in the whole layout and at least one of
      /// them selected.
      /// </summary>
      public bool CanSendToZOrder
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            return true;
         }
      }
      /// <summary>
      /// The three front-moving flags share one test. They return true as soon as any selected head
      /// object gets a non-null result from GetSendToFrontLayerObject, which receives the whole
      /// selection with each call. If no object gets a result, the command is disabled.
      /// </summary>
      public bool CanSendToTopLayerParent
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            var oSelectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
            foreach (var oSelectedObject in oSelectedObjects)
            {
               if (InputSettings.InputObjects.GetSendToFrontLayerObject(oSelectedObject, oSelectedObjects) != null)
                  return true;
            }
            
            return false;
         }
      }
      public bool CanSendToTopLayer
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            var oSelectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
            foreach (var oSelectedObject in oSelectedObjects)
            {
               if (InputSettings.InputObjects.GetSendToFrontLayerObject(oSelectedObject, oSelectedObjects) != null)
                  return true;
            }
            
            return false;
         }
      }
      public bool CanSendToFrontLayer
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            var oSelectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
            foreach (var oSelectedObject in oSelectedObjects)
            {
               if (InputSettings.InputObjects.GetSendToFrontLayerObject(oSelectedObject, oSelectedObjects) != null)
                  return true;
            }
            
            return false;
         }
      }
      /// <summary>
      /// The three back-moving flags mirror the front ones but query GetSendToBackLayerObject.
      /// </summary>
      public bool CanSendToLowestLayerParent
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            var oSelectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
            foreach (var oSelectedObject in oSelectedObjects)
            {
               if (InputSettings.InputObjects.GetSendToBackLayerObject(oSelectedObject, oSelectedObjects) != null)
                  return true;
            }

            return false;
         }
      }
      public bool CanSendToLowestLayer
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            var oSelectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
            foreach (var oSelectedObject in oSelectedObjects)
            {
               if (InputSettings.InputObjects.GetSendToBackLayerObject(oSelectedObject, oSelectedObjects) != null)
                  return true;
            }

            return false;
         }
      }
      public bool CanSendToBackLayer
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 2) return false;
            if (SelectedObjectCounter.SelectedHeaderObject <= 0) return false;

            var oSelectedObjects = GetSelectedObjects(EnumGetObjectCondition.Head);
            foreach (var oSelectedObject in oSelectedObjects)
            {
               if (InputSettings.InputObjects.GetSendToBackLayerObject(oSelectedObject, oSelectedObjects) != null)
                  return true;
            }
            
            return false;
         }
      }

      /// <summary>
      /// The zoom, show-all and input-order flags need only loaded settings and a view.
      /// </summary>
      public bool CanZoomUp
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      public bool CanZoomDown
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      public bool CanUpdateZoom
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      public bool CanShowAllObject
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      public bool CanAutoInputOrder
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      public bool CanShowInputOrder
      {
         get { return (HasInputSettings && InputViewBase != null); }
      }
      /// <summary>
      /// True when at least one object currently has mouse operation disabled.
      /// CanDisableMouseOperation tests the opposite, so a mixed set of objects enables both
      /// commands.
      /// </summary>
      public bool CanEnableMouseOperation
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;

            return InputSettings.InputObjects.Any(oElement => !oElement.CanMouseOperation);
         }
      }
      public bool CanDisableMouseOperation
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;

            return InputSettings.InputObjects.Any(oElement => oElement.CanMouseOperation);
         }
      }
      /// <summary>
      /// Enabled only when the layout contains at least one row object.
      /// </summary>
      public bool CanRowAreaFontSetting
      {
         get
         {
            if (HasInputSettings == false) return false;
            if (InputViewBase == null) return false;

            return InputSettings.InputObjects.GetRowObjectCount() > 0;
         }
      }
      public EnumInputMouseClickMode MouseClickMode
      {
         get => m_eMouseClickMode;
         set => m_eMouseClickMode = value;
      }
      /// <summary>
      /// The canvas limits and the check-digit maximums below are fixed values and do not depend on
      /// the loaded settings.
      /// </summary>
      public int MaxCanvasWidth
      {
         get { return 9999; }
      }

      public int MaxCanvasHeight
      {
         get { return 9999; }
      }
      public int CheckDigitItemMax
      {
         get { return 100; }
      }
      public int CheckDigitVariableSelectMax
      {
         get { return 10; }
      }
      public int CheckDigitInputSelectMax
      {
         get { return 10; }
      }

      //---------------------------------------------------------------------
      // 抽象メソッド
      public abstract bool UpdateEdit();
      public abstract void ChangeSelectObjectBar();
      public abstract void ShowDataPanel(InputObject oObject, bool bSetFocus = false);
      public abstract void UpdateCanSendTo();
      public abstract Size GetWorkWindowSize();

      //---------------------------------------------------------------------
      // 仮想メソッド
      public override bool Initialize(out string sError)
      {
         // Adds nothing to the base initialization and passes its error text through unchanged.
         if (!base.Initialize(out sError))
            return false;

         return true;
      }


      //---------------------------------------------------------------------
      // パブリックメソッド
      public string GetCreatedNewName(string sBaseName)
      {
         // With no settings loaded it returns an empty string; otherwise it searches the current
         // object collection.
         if (InputSettings == null)
            return string.Empty;

         return GetCreatedNewName(sBaseName, this.InputSettings.InputObjects);
      }
      /// <summary>
      /// Returns an empty string when the collection is null, and also when no free name is found
      /// before the candidate grows past 128 characters.
      /// </summary>
      public string GetCreatedNewName(string sBaseName, ArrayOfInputObject oInputObjects)
      {
         if (oInputObjects == null)
            return string.Empty;

         // Tries suffixes -1, -2, … and returns the first candidate not already in the collection.
         // With Text-1 and Text-2 present, "Text" yields "Text-3". A base name of 126 characters
         // allows "-1" (128 characters) but breaks at "-10" (129), returning an empty string.
         for (var i = 1; i <= int.MaxValue; i++)
         {
            var sNewName = sBaseName + "-" + i;
            if (string.IsNullOrEmpty(sNewName))
               break;

            if (sNewName.Length > 128)
               break;

            if (!oInputObjects.ContainsName(sNewName))
               return sNewName;
         }

         return string.Empty;
      }
      /// <summary>
      /// With no view this returns without touching the counter. Otherwise the view redraws the
      /// header and column selection first, and then the counter is recounted from the selected
      /// controls that feed the Can* flags.
      /// </summary>
      public void ShowSelection()
      {
         if (InputViewBase == null)
            return;

         this.InputViewBase.ShowHeaderSelected();
         this.InputViewBase.ShowColumnSelected();
         this.SelectedObjectCounter.SetCounter(GetSelectedHeaderControls(), GetSelectedColumnControls());
      }

      /// <summary>
      /// Returns Error without touching oUndo when no settings are loaded. It does not register
      /// oUndo itself; the caller owns that step, unlike in GlobalChanged.
      /// </summary>
      public override EnumResult DesignChanged(BufferItem oUndo)
      {
         try
         {
            if (HasInputSettings == false)
               return EnumResult.Error;

            // Collects object edits made by CreateInputItems so they can be stored as one buffer
            // item.
            var oUndoObject = UndoObject.Begin(string.Empty);
            if (CreateInputItems(oUndoObject))
            {
               // The external-file settings item is added before RefreshExternalFileSettings runs.
               // Header-area size and send-to state are recomputed only when CreateInputItems
               // returns true.
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.ExternalFileSettings, this.IsInputActive));
               RefreshExternalFileSettings();
               SetHeaderAreaSize();
               UpdateCanSendTo();
            }

            // An object buffer item is added only if at least one object edit was recorded, so an
            // unchanged layout leaves just the external-file item, or nothing.
            if (oUndoObject.UndoObjectInfos.Count > 0)
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, this.IsInputActive, oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos, oUndoObject.CanvasWidth, oUndoObject.CanvasHeight));

            if (Manager.App.ApplicationType == App.EnumApplicationType.MLDesign)
            {
               // デザイナー上で項目の変更（追加・編集・削除）を行った場合は仮印字実行情報をリセットする
               if (Manager.Print.PreviousTestPrintParam != null)
                  Manager.Print.ResetPreviousTestPrintParam();
            }
            // 外部参照ファイルの再読み込み
            Manager.File.LoadReferFiles();

            return EnumResult.OK;
         }
         catch (Exception e)
         {
            // Any exception is handled here and reported as Error. Items already set on oUndo
            // before the failure remain there.
            HandleException(e, true);
            return EnumResult.Error;
         }
      }

      /// <summary>
      /// Does nothing unless multiple mode is being turned on and settings are loaded.
      /// </summary>
      public void MultipleChanged(bool bIsMutiple, BufferItem oUndo)
      {
         if (!bIsMutiple) return;
         if (HasInputSettings == false) return;
         if (bIsMutiple)
         {
            // A correction is needed when multiple output is not possible, or when an enabled
            // header or tail output is timed at SortingCut. A disabled header whose timing is
            // SortingCut does not trigger it.
            if ((InputSettings.PrintOperationSettings.CanMultiple() == false) ||
                ((InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput &&
                   InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderOutputTiming == EnumHeaderOutputTiming.SortingCut)
                 || ((InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput &&
                      InputSettings.PrintOperationSettings.HeaderTailSettings.TailOutputTiming == EnumTailOutputTiming.SortingCut))))
            {
               // The print operation settings are added to oUndo once, before any of the three
               // adjustments below.
               oUndo.SetBufferItems(this.TypeName,
                     MyUndoRedoItem.CreateBufferItem(InputSettings.PrintOperationSettings,
                        this.IsInputActive));
               if (InputSettings.PrintOperationSettings.CanMultiple() == false)
               {
                  // When multiple output is not possible, the sorting mark cut is switched to the
                  // printer.
                  InputSettings.PrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.Printer;
               }

               // Each enabled output timed at SortingCut is moved to Operation independently. For
               // example, if multiple output is possible and only the header is at SortingCut,
               // only the header timing changes.
               if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput &&
                   InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderOutputTiming == EnumHeaderOutputTiming.SortingCut)
               {
                  InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderOutputTiming =
                     EnumHeaderOutputTiming.Operation;

               }

               if (InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput &&
                   InputSettings.PrintOperationSettings.HeaderTailSettings.TailOutputTiming == EnumTailOutputTiming.SortingCut)
               {
                  InputSettings.PrintOperationSettings.HeaderTailSettings.TailOutputTiming =
                     EnumTailOutputTiming.Operation;

               }
            }
         }
      }

      /// <summary>
      /// Works like DesignChanged, but it also refreshes the view status. It resets the test-print
      /// info only when CreateInputItems returns true, and it does not reload referenced files.
      /// </summary>
      public EnumResult VariableChanged(List<VariableNumber> oVariableNumberList, BufferItem oUndo)
      {
         try
         {
            if (HasInputSettings == false)
               return EnumResult.Error;

            var oUndoObject = UndoObject.Begin(string.Empty);
            if (CreateInputItems(oUndoObject))
            {
               // The external-file settings are buffered before they are refreshed, matching the
               // order used in DesignChanged.
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.ExternalFileSettings, this.IsInputActive));
               RefreshExternalFileSettings();
               InputViewBase.ShowStatus();
               SetHeaderAreaSize();
               UpdateCanSendTo();

               // 仮印字実行情報をリセット
               if (Manager.App.ApplicationType == App.EnumApplicationType.MLDesign)
               {
                  if (Manager.Print.PreviousTestPrintParam != null)
                     Manager.Print.ResetPreviousTestPrintParam();
               }
            }

            // An object buffer item is added only when CreateInputItems recorded object edits.
            if (oUndoObject.UndoObjectInfos.Count > 0)
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, this.IsInputActive, oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos, oUndoObject.CanvasWidth, oUndoObject.CanvasHeight));

            return EnumResult.OK;
         }
         catch (Exception e)
         {
            HandleException(e, true);
            return EnumResult.Error;
         }
      }

      /// <summary>
      /// If either table is null it returns OK and changes nothing. Otherwise, every Input whose
      /// display table name equals the old table's name is repointed to the new name. For example,
      /// renaming table A to B moves all inputs that showed A over to B.
      /// </summary>
      public EnumResult TableChanged(TELRIVIA.MLV5.Common.Table.Data.Table oOldTable, TELRIVIA.MLV5.Common.Table.Data.Table oNewTable, BufferItem oUndo)
      {
         try
         {
            if (oOldTable == null)
               return EnumResult.OK;

            if (oNewTable == null)
               return EnumResult.OK;

            // Unlike the other change handlers, there is no HasInputSettings check before
            // InputSettings is read.
            var oUndoObject = UndoObject.Begin(string.Empty);

            // 入力項目の設定を更新する
            foreach (var oInput in InputSettings.InputObjects
               .Where(oElement => oElement is TELRIVIA.MLV5.Common.Input.Data.Input
                  && (oElement as TELRIVIA.MLV5.Common.Input.Data.Input).TableDisplaySettings.TableName == oOldTable.Name)
               .Select(oElement => oElement as TELRIVIA.MLV5.Common.Input.Data.Input))
            {
               // Each matching input is registered as an Edit in the undo recorder before its
               // table name is overwritten.
               oUndoObject.Add(EnumObjectEditType.Edit, oInput);

               oInput.TableDisplaySettings.TableName = oNewTable.Name;
            }

            // Undoバッファアイテムの作成
            if (oUndoObject.UndoObjectInfos.Count > 0)
            {
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, this.IsInputActive, oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos, oUndoObject.CanvasWidth, oUndoObject.CanvasHeight));
            }

            return EnumResult.OK;
         }
         catch (Exception e)
         {
            HandleException(e, true);
            return EnumResult.Error;
         }
      }

      /// <summary>
      /// Uses the same flow as TableChanged, applied to the check-table name in each Input's check
      /// settings.
      /// </summary>
      public EnumResult CheckTableChanged(TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable oOldTable, TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable oNewTable, BufferItem oUndo)
      {
         try
         {
            if (oOldTable == null)
               return EnumResult.OK;

            if (oNewTable == null)
               return EnumResult.OK;

            // Inputs whose other-check settings are not CheckTableSettings are filtered out,
            // because the as-cast gives null and the null-conditional comparison then fails.
            var oUndoObject = UndoObject.Begin(string.Empty);

            // 入力項目の設定を更新する
            foreach (var oInput in InputSettings.InputObjects
               .Where(oElement => oElement is TELRIVIA.MLV5.Common.Input.Data.Input
                  && ((oElement as TELRIVIA.MLV5.Common.Input.Data.Input).InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings)?.CheckTableName == oOldTable.Name)
               .Select(oElement => oElement as TELRIVIA.MLV5.Common.Input.Data.Input))
            {
               // Each matching input is registered as an Edit in the undo recorder before its
               // check-table name is replaced.
               oUndoObject.Add(EnumObjectEditType.Edit, oInput);

               (oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings).CheckTableName = oNewTable.Name;
            }

            // Undoバッファアイテムの作成
            if (oUndoObject.UndoObjectInfos.Count > 0)
            {
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, this.IsInputActive, oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos, oUndoObject.CanvasWidth, oUndoObject.CanvasHeight));
            }

            return EnumResult.OK;
         }
         catch (Exception e)
         {
            HandleException(e, true);
            return EnumResult.Error;
         }
      }      
      /// <summary>
      /// Unlike the other handlers, this one creates its own buffer item, labelled with a localized
      /// undo text, and registers that item itself.
      /// </summary>
      public EnumResult GlobalChanged(ArrayOfInputObject oBackupInputObjects)
      {
         try
         {
            // The buffer item is created before the settings check, so a missing setting returns
            // Error after creating an item that is never registered.
            var oUndo = CreateBufferItem(this.TypeName, GetBaseString("UndoOperation.GlobalSettings"));

            if (HasInputSettings == false)
               return EnumResult.Error;

            var oUndoObject = UndoObject.Begin(string.Empty);
            // oBackupInputObjects must be non-null, because GetInputItems is called on it
            // directly. The old inputs it returns are passed to CreateGlobalInputItems along with
            // the undo recorder.
            List<TELRIVIA.MLV5.Common.Input.Data.Input> oOldInputs = oBackupInputObjects.GetInputItems(EnumGetInputItemsMask.All);

            // When global input items change, the external-file settings are buffered and then
            // refreshed, and the header area and send-to state are recomputed, in the same order
            // as DesignChanged.
            if (CreateGlobalInputItems(oUndoObject, oOldInputs))
            {
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(InputSettings.ExternalFileSettings, this.IsInputActive));
               RefreshExternalFileSettings();
               SetHeaderAreaSize();
               UpdateCanSendTo();
            }

            // An object buffer item is added only if CreateGlobalInputItems recorded object edits.
            if (oUndoObject.UndoObjectInfos.Count > 0)
               oUndo.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObject.UndoObjectInfos, this.IsInputActive, oUndoObject.UndoSelectedInfos, oUndoObject.UndoInputOrderInfos, oUndoObject.UndoZOrderInfos, oUndoObject.CanvasWidth, oUndoObject.CanvasHeight));

            // 外部参照ファイルの再読み込み
            Manager.File.LoadReferFiles();

            // The buffer is registered whenever this point is reached, even if no item was added
            // to it.
            Manager.UndoRedo.RegisterUndoBufferItem(oUndo);

            return EnumResult.OK;
         }
         catch (Exception e)
         {
            HandleException(e, true);
            return EnumResult.Error;
         }
      }
   }
}
