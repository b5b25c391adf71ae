/*
 * Keeps the graphics list of the open layout or global file in step with the GraphicInfoView grid,
 * and changes that list through dialogs for adding, editing, removing, importing, exporting,
 * renumbering and sorting. The list is bound from the MLFile given to the file Created and Opened
 * handlers and dropped on Closed, so InitializeEvents must run before file events arrive. An edit
 * builds one of the nested record lists and wraps it with MyUndoRedoItem.CreateBufferItem into a
 * BufferItem under base.TypeName. The file is then marked edited and the item is registered with
 * Edit. UndoRedo_Undo and UndoRedo_Redo read those records back by EnumBufferType, and Undo writes
 * the inverse records into the redo buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog;
using TELRIVIA.MLV5.MLDesign.Graphic.UI.View;
using ManagerBase = TELRIVIA.MLV5.Common.Graphic.ManagerBase;
using Data = TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.MLDesign.Graphic
{
  /// <summary>
  /// Inherits m_oGraphicList, TypeName, HasGraphics, MaxGraphicCount and MaxGraphicCountPerGroup.
  /// m_oGraphicList is the same ArrayOfGraphic object taken from the open MLFile and given to
  /// GraphicInfoView, so changes made here act on the file's data in place.
  /// </summary>
  public class Manager : ManagerBase
  {
    #region Constants

    /// <summary>
    /// Holds the resource dictionary path and the string keys that are passed to GetString for
    /// warning texts and undo captions.
    /// </summary>
    private class Const
    {
      #region"リソースファイルのパス名(Public)"
      /// <summary>
      /// Relative path that the constructor passes to LibResource.GetDictionary.
      /// </summary>
      public const string ResourceFile = "Graphic/" + "String.xaml";
      #endregion
      #region Nested Types
      /// <summary>
      /// リソースファイルに定する文字列のキー
      /// </summary>
      public struct ResourceKeys
      {
        /// <summary>
        /// Keys of warning (W_) and OK/Cancel question (Q_) texts. Some take format arguments:
        /// Q_RemoveSingleOKCancel takes the graphic name, Q_RemoveMultipleOKCancel the count,
        /// W_CountOver the limit, and W_GroupCountOver the group display string and the per-group
        /// limit.
        /// </summary>
        public struct MessageBoxText
        {
          public const string W_GraphicListError = "MessageBoxText.W_GraphicListError";
          public const string W_GetPasteNameError = "MessageBoxText.W_GetPasteNameError";
          public const string W_PasteError = "MessageBoxText.W_PasteError";
          public const string W_GetPasteNumberError = "MessageBoxText.W_GetPasteNumberError";
          public const string W_CountOver = "MessageBoxText.W_CountOver";
          public const string W_GroupCountOver = "MessageBoxText.W_GroupCountOver";
          public const string W_ExecuteSetNumber = "MessageBoxText.W_ExecuteSetNumber";
          public const string W_GetClipboardError = "MessageBoxText.W_GetClipboardError";
          public const string W_ClipboardItemError = "MessageBoxText.W_ClipboardItemError";
          public const string W_RemoveNotFound = "MessageBoxText.W_RemoveNotFound";
          public const string Q_RemoveSingleOKCancel = "MessageBoxText.Q_RemoveSingleOKCancel";
          public const string Q_RemoveMultipleOKCancel = "MessageBoxText.Q_RemoveMultipleOKCancel";
        }
        /// <summary>
        /// Keys of the captions given to each undo buffer item, one for each kind of edit this
        /// class records.
        /// </summary>
        public struct UndoRedoCaption
        {
          public const string Add = "UndoRedoCaption.Add";
          public const string Edit = "UndoRedoCaption.Edit";
          public const string Remove = "UndoRedoCaption.Remove";
          public const string Sort = "UndoRedoCaption.Sort";
          public const string Import = "UndoRedoCaption.Import";
          public const string Group = "UndoRedoCaption.Group";
          public const string Number = "UndoRedoCaption.Number";
        }
      }
      #endregion
    }
    #endregion // Constants

    #region Fields
    /// <summary>
    /// Shared by the SetGraphic dialogs of AddGraphic and UpdateGraphic; its Dialog property is
    /// reset to null as soon as each dialog returns.
    /// </summary>
    DialogUndoRedoManager m_oDialogUndoRedoManager = new DialogUndoRedoManager();
    #endregion // Fields

    #region Constructors

    /// <summary>
    /// IsInitialized stays false until Initialize succeeds. The graphic string resources are loaded
    /// into a new FrameworkElement, and SetRecource hands its Resources to the base.
    /// </summary>
    public Manager()
    {
      this.IsInitialized = false; ;

      FrameworkElement Recource = new FrameworkElement();
      Recource.Resources = LibResource.GetDictionary(Const.ResourceFile);
      this.SetRecource(Recource);

    }
    #endregion // Constructors

    #region Properties

    /// <summary>
    /// Always the single GraphicInfoView.Instance, the same view that the file handlers give the
    /// list to, so every refresh and grid focus here goes through it.
    /// </summary>
    public GraphicInfoView InfoView
    {
      get
      {
        return GraphicInfoView.Instance;
      }
    }

    /// <summary>
    /// Whether graphic settings can be started
    /// </summary>
    public bool CanStartGraphicSetting
    {
      // The checks run in order (compact edition, then no open file, then file type), and the
      // first one that fails returns false.
      get
      {
        if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition)
        {
          return false;
        }
        if (!IsOpened)
        {
          return false;
        }
        // Only layout and global files qualify, the files File_Created gives a graphics list.
        if (FileType != EnumFileType.Layout && FileType != EnumFileType.Global)
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Open state and file type are read from the application-wide file manager on each access, not
    /// cached here.
    /// </summary>
    private bool IsOpened
    {
      get
      {
        return TELRIVIA.MLV5.MLDesign.Manager.File.IsOpened;
      }
    }

    private EnumFileType FileType
    {
      get
      {
        return TELRIVIA.MLV5.MLDesign.Manager.File.FileType;
      }
    }
    /// <summary>
    /// Collects the Add records of one import run. ImportGraphic sets it to a fresh list before the
    /// dialog, ImportProgressChanged appends one record per imported graphic, and it goes back to
    /// null after the run's buffer item is registered.
    /// </summary>
    private ArrayOfUndoObjectInfo ImportUndoInfos
    { get; set; }


    #endregion // Properties

    #region Methods

    /// <summary>
    /// The manager is marked initialized only when the base initialization succeeds; on failure
    /// sError comes from the base and IsInitialized stays false.
    /// </summary>
    public override bool Initialize(out string sError)
    {
      if (!base.Initialize(out sError))
      {
        return false;
      }
      this.IsInitialized = true;
      return true;
    }

    /// <summary>
    /// Registering events
    /// </summary>
    public void InitializeEvents()
    {
      // Binds the list to the file lifecycle and the two undo handlers to Edit. Each call adds one
      // more subscription, so calling this twice makes every handler run twice.
      TELRIVIA.MLV5.MLDesign.Manager.File.Created += new TELRIVIA.MLV5.MLDesign.File.CreatedEventHandler(this.File_Created);
      TELRIVIA.MLV5.MLDesign.Manager.File.Opened += new TELRIVIA.MLV5.MLDesign.File.OpenedEventHandler(this.File_Opened);
      TELRIVIA.MLV5.MLDesign.Manager.File.Closed += new TELRIVIA.MLV5.MLDesign.File.ClosedEventHandler(this.File_Closed);

      TELRIVIA.MLV5.MLDesign.Manager.Edit.Undo += new UndoEventHandler(this.UndoRedo_Undo);
      TELRIVIA.MLV5.MLDesign.Manager.Edit.Redo += new RedoEventHandler(this.UndoRedo_Redo);
    }

    /// <summary>
    /// Add graphical
    /// </summary>
    /// <param name="oGraphic">Graphic</param>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult AddGraphic(out Data.Graphic oGraphic)
    {
      // Gives the dialog a new graphic that already has the first free number. On OK it appends
      // the dialog's graphic to the list, records an Add entry and registers it for undo.
      string sMessage = string.Empty;

      oGraphic = new Data.Graphic();
      // Warns and returns Error when there is no list or GetNonUsedNumbers has no free number,
      // because the new graphic needs a number before the dialog opens.
      if (!this.HasGraphics || MLV5.MLDesign.Manager.Graphic.GetGraphics().GetNonUsedNumbers() == null || MLV5.MLDesign.Manager.Graphic.GetGraphics().GetNonUsedNumbers().Count < 1)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
        return EnumResult.Error;
      }
      // Takes the first free number; for example, with free numbers [3, 7] the new graphic starts
      // as number 3.
      oGraphic.Number = MLV5.MLDesign.Manager.Graphic.GetGraphics().GetNonUsedNumbers()[0];

      SetGraphic oDialog = new SetGraphic() { DataContext = oGraphic, DialogUndoRedoManager = this.m_oDialogUndoRedoManager };
      EnumResult enumResult = oDialog.ShowDialog(out sMessage);
      this.m_oDialogUndoRedoManager.Dialog = null;

      // Only an OK result with a Graphic as DataContext commits the add. On any other result
      // nothing is added, the result is returned unchanged, and oGraphic still holds the unsaved
      // object created above.
      if (enumResult == EnumResult.OK && oDialog.DataContext is Data.Graphic && oDialog.DataContext != null)
      {
        ArrayOfUndoObjectInfo oUndoInfo = new ArrayOfUndoObjectInfo();
        List<string> oAddedGraphicNames = new List<string>();

        oGraphic = oDialog.DataContext as Data.Graphic;
        oAddedGraphicNames.Add(oGraphic.Name);

        base.m_oGraphicList.Add(oGraphic);
        // The Add record stores the count after the append as its index, for example 4 when a
        // fourth graphic lands at position 3. Undo finds the graphic by NewGraphicName instead of
        // by this index, and the record keeps no graphic copy (null Data).
        oUndoInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, base.m_oGraphicList.Count, string.Empty, oGraphic.Name, null));

        // The grid is focused and refreshed only when the view is loaded; the list itself is
        // already updated in either case.
        if (this.InfoView.IsLoaded)
        {
          IMlGridView oGridView = InfoView.grdCtrl.View as IMlGridView;
          if (oGridView != null)
          {
            oGridView.SetGridFocus(oGraphic);
          }
          this.InfoView.Refresh();
        }

        // The records are stored under base.TypeName, the same key the undo and redo handlers pass
        // to GetFunctionItems to find them again.
        BufferItem oBufferItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Add));
        oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfo));

        MLV5.MLDesign.Manager.File.UpdateEdit();
        if (MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout)
        {
          // For layout files, Design gets the added names together with the same buffer item
          // before that item is registered, so registration comes last.
          MLV5.MLDesign.Manager.Design.GraphicAdded(oAddedGraphicNames, oBufferItem);
        }
        MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
      }
      return enumResult;
    }

    /// <summary>
    /// Updating Graphics
    /// </summary>
    /// <param name="oOldGraphic">Graphic to edit</param>
    /// <param name="oNewGraphic">Edited graphic</param>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult UpdateGraphic(Data.Graphic oOldGraphic, out Data.Graphic oNewGraphic)
    {
      // The dialog edits a clone of the selected graphic, so a cancelled dialog leaves the listed
      // object untouched. On OK the clone takes the original's place at the same index.
      string sMessage = string.Empty;
      oNewGraphic = null;

      if (!this.HasGraphics)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
        return EnumResult.Error;
      }

      SetGraphic oDialog = new SetGraphic() { DataContext = oOldGraphic.Clone(), DialogUndoRedoManager = this.m_oDialogUndoRedoManager };
      EnumResult enumResult = oDialog.ShowDialog(out sMessage);
      this.m_oDialogUndoRedoManager.Dialog = null;

      if (enumResult == EnumResult.OK && oDialog.DataContext is Data.Graphic && oDialog.DataContext != null)
      {
        ArrayOfUndoObjectInfo oUndoInfo = new ArrayOfUndoObjectInfo();

        oNewGraphic = oDialog.DataContext as Data.Graphic;
        // oOldGraphic must be an element of the list; otherwise IndexOf returns -1 and the indexer
        // below throws.
        int nIndex = base.m_oGraphicList.IndexOf(oOldGraphic);
        // The Edit record holds both names and, through Create, a copy of the graphic being
        // replaced, which is what undo puts back. It has to be built before the assignment below
        // overwrites that slot.
        oUndoInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nIndex, oOldGraphic.Name, oNewGraphic.Name, this.m_oGraphicList[nIndex]));
        this.m_oGraphicList[nIndex] = oNewGraphic;

        if (this.InfoView.IsLoaded)
        {
          IMlGridView oGridView = InfoView.grdCtrl.View as IMlGridView;
          if (oGridView != null)
          {
            oGridView.SetGridFocus(oNewGraphic);
          }
          this.InfoView.Refresh();
        }

        BufferItem oBufferItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Edit));
        oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfo));

        MLV5.MLDesign.Manager.File.UpdateEdit();
        if (MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout)
        {
          MLV5.MLDesign.Manager.Design.GraphicChanged(oOldGraphic.Name, oNewGraphic.Name, oBufferItem);
        }
        MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
      }
      return enumResult;
    }

    /// <summary>
    /// Delete Graphics
    /// </summary>
    /// <param name="oRemoveGraphics">Graphics to delete</param>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult RemoveGraphic(List<Data.Graphic> oRemoveGraphics)
    {
      // All checks run before anything is removed: the list exists, the request is non-empty,
      // every requested graphic is in the list, and the user confirms. The confirmation names a
      // single graphic or gives the count for several.
      if (!this.HasGraphics)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
        return EnumResult.Error;
      }
      if (oRemoveGraphics == null || oRemoveGraphics.Count < 1)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound));
        return EnumResult.Error;
      }
      foreach (Data.Graphic oGraphic in oRemoveGraphics)
      {
        if (!this.m_oGraphicList.Contains(oGraphic))
        {
          MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound));
          return EnumResult.Error;
        }
      }
      if (oRemoveGraphics.Count == 1)
      {
        if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveSingleOKCancel, oRemoveGraphics[0].Name)) == MessageBoxResult.Cancel)
        {
          return EnumResult.Cancel;
        }
      }
      else
      {
        if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveMultipleOKCancel, oRemoveGraphics.Count.ToString())) == MessageBoxResult.Cancel)
        {
          return EnumResult.Cancel;
        }
      }

      ArrayOfUndoObjectInfo oUndoInfo = new ArrayOfUndoObjectInfo();
      // The row to focus after deletion is chosen before anything is removed, while grdCtrl.GetRow
      // still sees every row. It is the first row not marked for removal, starting from the index
      // that GetFocusedItem returns through nFocusedCol. If every row from there on is being
      // removed, oSelectedGraphic stays null.
      IMlGridView oGridView = this.InfoView.grdCtrl.View as IMlGridView;
      Data.Graphic oSelectedGraphic = null;
      int nFocusedCol;
      object oFocusedRow;
      if (this.InfoView.IsLoaded && oGridView != null && oGridView.GetFocusedItem(out nFocusedCol, out oFocusedRow))
      {
        for (int nRowIndex = nFocusedCol; nRowIndex < this.m_oGraphicList.Count; nRowIndex++)
        {
          Data.Graphic oRow = this.InfoView.grdCtrl.GetRow(nRowIndex) as Data.Graphic;
          if (!oRemoveGraphics.Contains(oRow))
          {
            oSelectedGraphic = oRow;
            break;
          }
        }
      }

      List<string> oDeletedGraphicNames = new List<string>();
      // Each removal records its index at that moment, so later indices already account for
      // earlier removals. For example, removing B then D from [A,B,C,D] records 1 and then 2. Undo
      // inserts in reverse (D at 2, then B at 1) and gets [A,B,C,D] back.
      foreach (Data.Graphic oRemoveGraphic in oRemoveGraphics)
      {
        int nIndex = this.m_oGraphicList.IndexOf(oRemoveGraphic);
        oUndoInfo.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, nIndex, oRemoveGraphic.Name, string.Empty, this.m_oGraphicList[nIndex]));
        oDeletedGraphicNames.Add(this.m_oGraphicList[nIndex].Name);
        this.m_oGraphicList.RemoveAt(nIndex);
      }

      if (this.InfoView.IsLoaded)
      {
        if (oGridView != null)
        {
          // SetGridFocus receives null when no remaining row was found after the focused one.
          oGridView.SetGridFocus(oSelectedGraphic);
        }
        this.InfoView.Refresh();
      }

      BufferItem oBufferItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Remove));
      oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfo));

      MLV5.MLDesign.Manager.File.UpdateEdit();
      if (MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout)
      {
        MLV5.MLDesign.Manager.Design.GraphicRemoved(oDeletedGraphicNames, oBufferItem);
      }
      MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

      return EnumResult.OK;
    }

    /// <summary>
    /// Import graphics
    /// </summary>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult ImportGraphic()
    {
      // The outer try turns any exception into a logged warning and EnumResult.Error. Before that,
      // the inner finally still unsubscribes the handler and registers whatever was imported
      // before the failure.
      try
      {
        string sMessage = string.Empty;
        if (!this.HasGraphics)
        {
          MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
          return EnumResult.Error;
        }

        Import oDialog = new Import(Import.EnumImportObject.Graphic);
        try
        {
          // Reset before the dialog opens, so the records collected by the handler belong to this
          // run only.
          ImportUndoInfos = new ArrayOfUndoObjectInfo();
          oDialog.ImportProgressChanged += new Import.ImportProgressChangedEventHandler(this.ImportProgressChanged);
          oDialog.ShowDialog(out sMessage);

        }
        finally
        {
          if (oDialog != null)
          {
            oDialog.ImportProgressChanged -= new Import.ImportProgressChangedEventHandler(this.ImportProgressChanged);
          }
          // All graphics imported in one run share a single buffer item, so one undo removes them
          // together; nothing is registered when nothing was imported.
          if (ImportUndoInfos != null && ImportUndoInfos.Count > 0)
          {
            BufferItem oUndoItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Import));
            oUndoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(ImportUndoInfos));
 
            MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oUndoItem);
          }
          ImportUndoInfos = null;
        }
        // Returns OK whatever the dialog reported; failures for single graphics go back to the
        // dialog through the event args in ImportProgressChanged.
        return EnumResult.OK;
      }
      catch (Exception ex)
      {
        base.HandleException(ex, false);
        MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
        return EnumResult.Error;
      }
    }

    /// <summary>
    /// Export graphics
    /// </summary>
    /// <returns>処理結果(パラメタ不正はResultEx.RequestCancelと同意)</returns>
    public EnumResult ExportGraphic()
    {
      // Export only needs an existing list. The dialog's result is returned as is, and no undo
      // entry is made because the list is not changed here.
      string sMessage = string.Empty;
      if (!this.HasGraphics)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound));
        return EnumResult.Error;
      }

      Export oDialog = new Export(Export.EnumExportObject.Graphic);
      return oDialog.ShowDialog(out sMessage);
    }


    /// <summary>
    /// Graphics number record
    /// </summary>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult SetGraphicNumber()
    {
      if (!this.HasGraphics)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
        return EnumResult.Error;
      }

      try
      {
        // The dialog works on a clone of the list, so the live graphics keep their numbers until
        // UpdateGraphicNumbers applies the result.
        SetNumber oDialog = new SetNumber(MLV5.MLDesign.Manager.Graphic.GetGraphics().Clone() as ArrayOfGraphic);
        EnumResult enumResult = oDialog.ShowDialog();
        if (enumResult != EnumResult.OK)
        {
          return enumResult;
        }

        SortedList<string, int> oNewNumbers = oDialog.GetNewNumbers();
        // When the dialog returns no entries, the OK result goes back without an undo entry or any
        // change.
        if (oNewNumbers == null || oNewNumbers.Count < 1)
        {
          return enumResult;
        }

        ArrayOfUndoGraphicNumberInfo oUndoInfo = new ArrayOfUndoGraphicNumberInfo();
        // The current name-to-number pairs are captured before the update below, because this is
        // the state that undo restores.
        oUndoInfo.Add(UndoGraphicNumberInfo.Create(this.GetGraphicNumbers()));

        BufferItem oBufferItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Number));

        // 全データの数値設定の更新
        this.UpdateGraphicNumbers(oNewNumbers);

        if (this.InfoView != null)
        {
          this.InfoView.Refresh();
          this.InfoView.SetFilter();
        }

        oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfo));

        MLV5.MLDesign.Manager.File.UpdateEdit();
        MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
      }
      catch (Exception ex)
      {
        // After an exception is logged and shown, control falls through to the final refresh and
        // the method still returns OK.
        base.HandleException(ex, false);
        MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
      }

      if (this.InfoView != null)
      {
        this.InfoView.Refresh();
      }
      return EnumResult.OK;
    }


    /// <summary>
    /// Change the order in which grid
    /// </summary>
    /// <param name="eOldOrder">Previous sorting order</param>
    /// <param name="eOldKey">Key below before</param>
    /// <param name="eNewOrder">New sorting order</param>
    /// <param name="eNewKey">New below key</param>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult SortGraphicList(EnumSortOrder eOldOrder, EnumGraphicListSortKey eOldKey, EnumSortOrder eNewOrder, EnumGraphicListSortKey eNewKey)
    {
      string sMessage = string.Empty;
      bool bSort = true;

      if (!this.HasGraphics)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
        return EnumResult.Error;
      }

      // None is rejected with a warning. Any value other than the three listed cases leaves bSort
      // true, which means ascending.
      switch (eNewOrder)
      {
        case EnumSortOrder.None:
          MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
          return EnumResult.Error;
        case EnumSortOrder.Ascending:
          bSort = true;
          break;
        case EnumSortOrder.Descending:
          bSort = false;
          break;
        default:
          break;
      }

      ArrayOfUndoSortInfo oUndoInfo = new ArrayOfUndoSortInfo();
      List<string> oNonSortedGraphicNames = null;
      // When the list was unsorted before, its current order is saved by name, because no sort key
      // can rebuild an arbitrary order on undo.
      if (eOldOrder == EnumSortOrder.None)
      {
        oNonSortedGraphicNames = m_oGraphicList.GetNames();
      }

      if (!this.SortExecute(bSort, eNewKey, out sMessage))
      {
        MessageBoxBase.ShowWarnningLevelMessage(sMessage);
        return EnumResult.Error;
      }
      // The undo record is created only after a successful sort, so a failed sort leaves no entry
      // behind.
      oUndoInfo.Add(UndoSortInfo.Create(eOldOrder, eOldKey, eNewOrder, eNewKey, oNonSortedGraphicNames));

      BufferItem oBufferItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Sort));
      oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfo));

      if (this.InfoView != null)
      {
        this.InfoView.Refresh();
      }

      MLV5.MLDesign.Manager.File.UpdateEdit();
      MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
      return EnumResult.OK;
    }

    /// <summary>
    /// Update group
    /// </summary>
    /// <param name="eOldGroup">Previous group</param>
    /// <param name="eNewGroup">New Group</param>
    /// <returns>Processing result(parameter error is same as ResultEx.RequestCancel)</returns>
    public EnumResult UpdateGraphicGroup(EnumGroup eOldGroup, EnumGroup eNewGroup)
    {
      string sMessage = string.Empty;
      if (!this.HasGraphics)
      {
        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_GraphicListError));
        return EnumResult.Error;
      }

      // Records the group change without touching the list. Undo and redo apply the recorded group
      // through InfoView.GraphicGroup and SetFilter.
      ArrayOfUndoGraphicGroupInfo oUndoInfo = new ArrayOfUndoGraphicGroupInfo();
      oUndoInfo.Add(UndoGraphicGroupInfo.Create(eOldGroup, eNewGroup));

      BufferItem oBufferItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, GetString(Const.ResourceKeys.UndoRedoCaption.Group));
      oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoInfo));

      if (this.InfoView != null)
      {
        this.InfoView.Refresh();
      }
      MLV5.MLDesign.Manager.File.UpdateEdit();
      MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

      return EnumResult.OK;
    }

    /// <summary>
    /// Shows the selection dialog. If the user asked for a new graphic (IsCreateIsNew), AddGraphic
    /// runs and the new graphic comes back as a Local item. If that add does not return OK, its
    /// result is returned and oItem still holds the dialog's selection.
    /// </summary>
    public EnumResult SelectGraphic(EnumCallType? CallType, string CallName, out SelectGraphicItem oItem)
    {
      oItem = null;

      string message;
      SelectGraphic oDialog = new SelectGraphic(CallType, CallName);
      EnumResult result = oDialog.ShowDialog(out message);
      if (result != EnumResult.OK)
      {
        return result;
      }

      oItem = oDialog.GetSelectedGraphic();
      if (oItem == null || !oItem.IsCreateIsNew)
      {
        return result;
      }

      Data.Graphic oGraphic;
      result = TELRIVIA.MLV5.MLDesign.Manager.Graphic.AddGraphic(out oGraphic);
      if (result != EnumResult.OK)
      {
        return result;
      }

      oItem = new SelectGraphicItem(EnumCallType.Local, oGraphic, false);
      return result;
    }

    /// <summary>
    /// Same flow as the overload above, except that the dialog's Owner is the window containing
    /// oOwner.
    /// </summary>
    public EnumResult SelectGraphic(EnumCallType? CallType, string CallName, DependencyObject oOwner, out SelectGraphicItem oItem)
    {
      oItem = null;

      string message;
      SelectGraphic oDialog = new SelectGraphic(CallType, CallName);
      oDialog.Owner = Window.GetWindow(oOwner);
      EnumResult result = oDialog.ShowDialog(out message);
      if (result != EnumResult.OK)
      {
        return result;
      }

      oItem = oDialog.GetSelectedGraphic();
      if (oItem == null || !oItem.IsCreateIsNew)
      {
        return result;
      }

      Data.Graphic oGraphic;
      result = TELRIVIA.MLV5.MLDesign.Manager.Graphic.AddGraphic(out oGraphic);
      if (result != EnumResult.OK)
      {
        return result;
      }

      oItem = new SelectGraphicItem(EnumCallType.Local, oGraphic, false);
      return result;
    }

    /// <summary>
    /// Returns null when no graphic has that name; otherwise it returns that graphic's own
    /// BitmapSource.
    /// </summary>
    public BitmapSource GetBitmapSource(string sGraphicName)
    {
      Data.Graphic oGraphic = m_oGraphicList.GetGraphic(sGraphicName);
      if (oGraphic == null)
      {
        return null;
      }
      return oGraphic.BitmapSource;
    }

    /// <summary>
    /// Gets graphic list or sorts specified graphic list.
    /// </summary>
    /// <param name="bAscending">true:sort asceding false:sort descending</param>
    /// <param name="eNewKey">sort key</param>
    /// <param name="sMessage">error message token</param>
    /// <returns>true:success</returns>
    private bool SortExecute(bool bAscending, EnumGraphicListSortKey eNewKey, out string sMessage)
    {
      // Builds the ordered list with a LINQ orderby, which is stable, so graphics with equal keys
      // keep their relative order. It hands that list to ArrayOfGraphic.Sort, which also fills
      // sMessage. A key other than Number or Name leaves the list as it is and returns true.
      sMessage = string.Empty;
      bool bSuccess = true;
      if (eNewKey == EnumGraphicListSortKey.Number)
      {
        if (bAscending)
        {
          bSuccess = this.m_oGraphicList.Sort((from oSorItem in m_oGraphicList
                                               orderby oSorItem.Number ascending
                                               select oSorItem).ToList(), out sMessage);
        }
        else
        {
          bSuccess = this.m_oGraphicList.Sort((from oSorItem in m_oGraphicList
                                               orderby oSorItem.Number descending
                                               select oSorItem).ToList(), out sMessage);
        }
      }
      // Name
      else if (eNewKey == EnumGraphicListSortKey.Name)
      {
        if (bAscending)
        {
          bSuccess = this.m_oGraphicList.Sort((from oSorItem in m_oGraphicList
                                               orderby oSorItem.Name ascending
                                               select oSorItem).ToList(), out sMessage);
        }
        else
        {
          bSuccess = this.m_oGraphicList.Sort((from oSorItem in m_oGraphicList
                                               orderby oSorItem.Name descending
                                               select oSorItem).ToList(), out sMessage);
        }
      }

      return bSuccess;
    }

    /// <summary>
    /// Gets the GraphicNumbers.
    /// </summary>
    private SortedList<string, int> GetGraphicNumbers()
    {
      // Returns an empty map when there is no list. SortedList.Add throws on a duplicate key, so
      // this relies on graphic names being unique. For example, graphics A=1 and B=2 give {A:1,
      // B:2}.
      SortedList<string, int> oGraphicNumbers = new SortedList<string, int>();
      if (!this.HasGraphics || base.m_oGraphicList == null)
      {
        return oGraphicNumbers;
      }

      foreach (Data.Graphic oGraphic in m_oGraphicList)
      {
        oGraphicNumbers.Add(oGraphic.Name, oGraphic.Number);
      }
      return oGraphicNumbers;
    }

    /// <summary>
    /// Update the Graphics number.
    /// </summary>
    /// <param name="NumberSettings">Dictionary storing the Graphics number.</param>
    private void UpdateGraphicNumbers(SortedList<string, int> NumberSettings)
    {
      // Graphics missing from NumberSettings keep their number, and keys that name no graphic are
      // ignored. For example, a list A=1, B=2 with settings {B:5} ends as A=1, B=5.
      if (!this.HasGraphics || base.m_oGraphicList == null || NumberSettings == null)
      {
        return;
      }
      foreach (Data.Graphic oGraphic in m_oGraphicList)
      {
        int nNumber;
        if (NumberSettings.TryGetValue(oGraphic.Name, out nNumber))
        {
          oGraphic.Number = nNumber;
        }
      }
    }

    #endregion // Methods

    #region Events

    #region File

    /// <summary>
    /// Creating event
    /// </summary>
    /// <param name="eFileType">Type of file</param>
    /// <param name="oMLFile">MLfile</param>
    private void File_Created(EnumFileType eFileType, MLFile oMLFile)
    {
      // Layout and global files carry graphics. Any other type leaves
      // the manager with no list.
      if (eFileType == EnumFileType.Layout || eFileType == EnumFileType.Global)
      {
        m_oGraphicList = oMLFile.Graphics;
      }
      else
      {
        m_oGraphicList = null;
      }

      // The view gets the same list object (or null), so its grid shows the file's graphics
      // directly.
      GraphicInfoView.Instance.GraphicList = m_oGraphicList;
    }

    /// <summary>
    /// Opening event
    /// </summary>
    /// <param name="sFilePath">file path</param>
    /// <param name="eFileType">Type of file</param>
    /// <param name="oMLFile">MLfile</param>
    private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
    {
      // Binds the list the same way as File_Created, then refreshes so the view shows the graphics
      // that were loaded.
      if (eFileType == EnumFileType.Layout || eFileType == EnumFileType.Global)
      {
        m_oGraphicList = oMLFile.Graphics;
      }
      else
      {
        m_oGraphicList = null;
      }

      GraphicInfoView.Instance.GraphicList = m_oGraphicList;
      GraphicInfoView.Instance.Refresh();
    }

    /// <summary>
    /// Closing event
    /// </summary>
    /// <param name="oMLFile">MLfile</param>
    private void File_Closed(MLFile oMLFile)
    {
      // Both this manager and the view drop the list once the file closes.
      m_oGraphicList = null;
      GraphicInfoView.Instance.GraphicList = m_oGraphicList;
    }

    #endregion // File

    #region Import

    // When the Import process is ReportProgress event of BackgroundWorker
    private void ImportProgressChanged(object sender, Import.ImportProgressChangedEventArgs e)
    {
      // Checks each graphic reported by the import dialog, in this order: group limit, total
      // limit, number clash, name clash. The first failing check throws, and the catch writes the
      // message and EnumResult.Error into e instead of adding the graphic.
      try
      {
        Data.Graphic oImportGraphic = e.ImportItem as Data.Graphic;
        if (oImportGraphic == null)
        {
          throw new ArgumentNullException();
        }
        // グループ含有数制限数オーバーチェック
        if (Enum.IsDefined(typeof(EnumGroup), oImportGraphic.Group))
        {
          EnumGroup eGroup;
          // The group limit applies only when the value is a defined EnumGroup. For example, with
          // a per-group limit of 10 and 10 graphics already in that group, 10 + 1 > 10 rejects the
          // new graphic.
          if (Enum.TryParse<EnumGroup>(oImportGraphic.Group.ToString(), out eGroup))
          {
            if (this.m_oGraphicList.GetGraphics((EnumGroup)oImportGraphic.Group).Count + 1 > base.MaxGraphicCountPerGroup)
            {
              throw new InvalidOperationException(GetString(Const.ResourceKeys.MessageBoxText.W_GroupCountOver,
                TELRIVIA.MLV5.Common.Graphic.DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), eGroup),
                base.MaxGraphicCountPerGroup));
            }
          }
        }

        // 個数制限数オーバーチェック
        if (this.m_oGraphicList.Count + 1 > MaxGraphicCount)
        {
          // With MaxGraphicCount graphics already in the list, one more exceeds the limit.
          throw new InvalidOperationException(GetString(Const.ResourceKeys.MessageBoxText.W_CountOver, base.MaxGraphicCount));
        }

        // 貼付データの数値衝突チェック
        if (this.m_oGraphicList.GetNumbers().Contains(oImportGraphic.Number))
        {
          throw new InvalidOperationException(GetString(Const.ResourceKeys.MessageBoxText.W_GetPasteNumberError));
        }

        // 貼付データの名前衝突チェック
        if (this.m_oGraphicList.GetNames().Contains(oImportGraphic.Name))
        {
          throw new InvalidOperationException(GetString(Const.ResourceKeys.MessageBoxText.W_GetPasteNameError));
        }

        // Created again when null, so the handler still records entries when it is called outside
        // an ImportGraphic run.
        if (ImportUndoInfos == null)
        {
          ImportUndoInfos = new ArrayOfUndoObjectInfo();
        }
        this.m_oGraphicList.Add(oImportGraphic);
        // Same index convention as AddGraphic, the count after the append; undo finds the graphic
        // by name.
        ImportUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, base.m_oGraphicList.Count, string.Empty, oImportGraphic.Name, null));

        if (this.InfoView.IsLoaded)
        {
          IMlGridView oGridView = InfoView.grdCtrl.View as IMlGridView;
          if (oGridView != null)
          {
            oGridView.SetGridFocus(oImportGraphic);
          }
          this.InfoView.SetFilter();
        }

        // The file is marked edited once per imported graphic, while ImportGraphic registers the
        // undo entry only once per run.
        MLV5.MLDesign.Manager.File.UpdateEdit();
      }
      catch (Exception exception)
      {
        e.ImportResult = EnumResult.Error;
        e.ErrorMessage = exception.Message;
      }
    }

    #endregion

    #region UndoRedo

    /// <summary>
    /// Undo event
    /// </summary>
    /// <param name="oUndoItem">Undo buffer</param>
    /// <param name="oRedoItem">Redo buffer</param>
    /// <param name="nUndoLoop">Number of undo loop</param>
    /// <param name="nUndoCount">Number of undo loop iterations</param>
    private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
    {
      // Handles only the items stored under base.TypeName. For each one it applies the inverse of
      // the recorded change and writes into oRedoItem a record that UndoRedo_Redo can replay.
      // Stored data is cloned before it is read.
      foreach (MyUndoRedoItem myItem in oUndoItem.GetFunctionItems(base.TypeName))
      {
        if (myItem.Type == EnumBufferType.All)
        {
          // For a whole-list snapshot, the current list goes to redo first and is then replaced by
          // a clone of the snapshot. Clearing and refilling keeps the same ArrayOfGraphic object
          // that the file and the view hold.
          oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(this.m_oGraphicList));

          ArrayOfGraphic oOldGraphics = (myItem.Data as ArrayOfGraphic).Clone() as ArrayOfGraphic;

          this.m_oGraphicList.Clear();
          foreach (Data.Graphic oGraphic in oOldGraphics)
          {
            this.m_oGraphicList.Add(oGraphic);
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }
        }

        else if (myItem.Type == EnumBufferType.Objects)
        {
          ArrayOfUndoObjectInfo oObjectInfos = (myItem.Data as ArrayOfUndoObjectInfo).Clone();
          ArrayOfUndoObjectInfo oRedoObjectInfos = new ArrayOfUndoObjectInfo();

          // Entries are undone last to first, so each recorded index matches the list as it was
          // when that entry was made.
          for (int nIndex = oObjectInfos.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoObjectInfo oObjectInfo = oObjectInfos[nIndex];
            if (oObjectInfo.Type == EnumObjectEditType.Add)
            {
              // An Add is undone by finding the graphic by name, saving it with its current index
              // in a redo Add record, and then removing it.
              Data.Graphic oAddGraphic = this.m_oGraphicList.GetGraphic(oObjectInfo.NewGraphicName);
              int nAddIndex = this.m_oGraphicList.IndexOf(oAddGraphic);
              oRedoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nAddIndex, oAddGraphic.Name, string.Empty, this.m_oGraphicList[nAddIndex]));
              this.m_oGraphicList.RemoveAt(nAddIndex);
            }
            else if (oObjectInfo.Type == EnumObjectEditType.Edit)
            {
              // An Edit is undone by saving the graphic that now carries NewGraphicName for redo
              // and putting the stored copy of the old graphic in its slot. The redo record's
              // NewGraphicName is the restored old name, which is the name redo searches for.
              Data.Graphic oUndoGraphic = oObjectInfo.Data;
              Data.Graphic oCurrentGraphic = this.m_oGraphicList.GetGraphic(oObjectInfo.NewGraphicName);
              int nEditIndex = this.m_oGraphicList.IndexOf(oCurrentGraphic);

              oRedoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nEditIndex, oCurrentGraphic.Name, oUndoGraphic.Name, this.m_oGraphicList[nEditIndex]));
              this.m_oGraphicList[nEditIndex] = oUndoGraphic;
            }
            else if (oObjectInfo.Type == EnumObjectEditType.Remove)
            {
              // A Remove is undone by inserting the stored copy at its recorded index. The redo
              // record keeps the name in NewGraphicName so redo can find the graphic and remove it
              // again.
              Data.Graphic oRemoveGraphic = oObjectInfo.Data;
              this.m_oGraphicList.Insert(oObjectInfo.Index, oRemoveGraphic);
              oRedoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, oObjectInfo.Index, string.Empty, oRemoveGraphic.Name, null));
            }
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }

          // The redo records were added in reverse order; redo also walks last to first, so it
          // replays them in the original order.
          oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoObjectInfos));
        }

        else if (myItem.Type == EnumBufferType.Sort)
        {
          ArrayOfUndoSortInfo oSortInfos = (myItem.Data as ArrayOfUndoSortInfo).Clone();
          ArrayOfUndoSortInfo oRedoSortInfos = new ArrayOfUndoSortInfo();

          for (int nIndex = oSortInfos.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoSortInfo oSortInfo = oSortInfos[nIndex];
            // The redo record swaps old and new order and key, so redo applies again the sort
            // being undone; its names list is null.
            oRedoSortInfos.Add(UndoSortInfo.Create(oSortInfo.NewSortOrder, oSortInfo.NewSortKey, oSortInfo.OldSortOrder, oSortInfo.OldSortKey, null));
            // A previous order other than None is rebuilt by sorting with the old key, and any
            // order other than Ascending sorts descending. A previous None restores the saved name
            // order instead.
            if (oSortInfo.OldSortOrder != EnumSortOrder.None)
            {
              string sMsg;
              bool bSort;
              if (oSortInfo.OldSortOrder == EnumSortOrder.Ascending)
              {
                bSort = true;
              }
              else
              {
                bSort = false;
              }
              this.SortExecute(bSort, oSortInfo.OldSortKey, out sMsg);
            }
            else
            {
              // Each saved name is looked up in the current list, and ArrayOfGraphic.Sort then
              // puts the list in that order.
              List<Data.Graphic> oGraphics = new List<Data.Graphic>();
              foreach (string sName in oSortInfo.NonSortedGraphicNames)
              {
                oGraphics.Add(m_oGraphicList.GetGraphic(sName));
              }

              string sMsg;
              this.m_oGraphicList.Sort(oGraphics, out sMsg);
            }

            if (this.InfoView != null)
            {
              // The grid's sort indicator is set back to the old order and key.
              this.InfoView.SetMlSortSymbol(oSortInfo.OldSortOrder, oSortInfo.OldSortKey);
            }
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }

          oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoSortInfos));
        }

        else if (myItem.Type == EnumBufferType.GraphicGroup)
        {
          // Group records only restore the view's group filter; no graphic is changed.
          ArrayOfUndoGraphicGroupInfo oUndoGraphicGroup = (myItem.Data as ArrayOfUndoGraphicGroupInfo).Clone();
          ArrayOfUndoGraphicGroupInfo oRedoGraphicGroup = new ArrayOfUndoGraphicGroupInfo();

          for (int nIndex = oUndoGraphicGroup.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoGraphicGroupInfo oGraphicGroup = oUndoGraphicGroup[nIndex];
            oRedoGraphicGroup.Add(UndoGraphicGroupInfo.Create(oGraphicGroup.NewGroup, oGraphicGroup.OldGroup));

            if (this.InfoView != null)
            {
              this.InfoView.GraphicGroup = oGraphicGroup.OldGroup;
              this.InfoView.SetFilter();
            }
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }

          oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoGraphicGroup));
        }

        else if (myItem.Type == EnumBufferType.GraphicNumber)
        {
          ArrayOfUndoGraphicNumberInfo oUndoGraphicNumber = (myItem.Data as ArrayOfUndoGraphicNumberInfo).Clone();
          ArrayOfUndoGraphicNumberInfo oRedoGraphicNumber = new ArrayOfUndoGraphicNumberInfo();

          for (int nIndex = oUndoGraphicNumber.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoGraphicNumberInfo oGraphicNumber = oUndoGraphicNumber[nIndex];
            // The current numbers are saved for redo before the stored map is applied, because
            // applying it overwrites them.
            oRedoGraphicNumber.Add(UndoGraphicNumberInfo.Create(this.GetGraphicNumbers()));
            this.UpdateGraphicNumbers(oGraphicNumber.GraphicNumbers);
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
            this.InfoView.SetFilter();
          }

          oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoGraphicNumber));
        }
      }
    }

    /// <summary>
    /// Redo event
    /// </summary>
    /// <param name="oBufferItem">Redo buffer</param>
    /// <param name="nRedoLoop">Number of redo loop</param>
    /// <param name="nRedoCount">Number of redo loop iterations</param>
    private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
    {
      // Replays the records written by UndoRedo_Undo. Unlike Undo, it reads the stored data
      // without cloning it, and it writes nothing into a further buffer.
      foreach (MyUndoRedoItem myItem in oBufferItem.GetFunctionItems(base.TypeName))
      {
        if (myItem.Type == EnumBufferType.All)
        {
          // Replaces the contents of the list in place, as the undo branch does.
          ArrayOfGraphic oOldGraphics = myItem.Data as ArrayOfGraphic;

          this.m_oGraphicList.Clear();
          foreach (Data.Graphic oGraphic in oOldGraphics)
          {
            this.m_oGraphicList.Add(oGraphic);
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }
        }

        else if (myItem.Type == EnumBufferType.Objects)
        {
          ArrayOfUndoObjectInfo oObjectInfos = myItem.Data as ArrayOfUndoObjectInfo;

          for (int nIndex = oObjectInfos.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoObjectInfo oObjectInfo = oObjectInfos[nIndex];
            if (oObjectInfo.Type == EnumObjectEditType.Add)
            {
              // A redo Add record comes from undoing an Add, so the stored copy is inserted again
              // at the index it had when undo removed it.
              Data.Graphic oAddGraphic = oObjectInfo.Data;
              this.m_oGraphicList.Insert(oObjectInfo.Index, oAddGraphic);
            }
            else if (oObjectInfo.Type == EnumObjectEditType.Edit)
            {
              // The graphic now found by NewGraphicName (the old name restored by undo) is
              // replaced by the stored copy of the edited graphic.
              Data.Graphic oUndoGraphic = oObjectInfo.Data;
              Data.Graphic oCurrentGraphic = this.m_oGraphicList.GetGraphic(oObjectInfo.NewGraphicName);
              int nEditIndex = this.m_oGraphicList.IndexOf(oCurrentGraphic);
              this.m_oGraphicList[nEditIndex] = oUndoGraphic;
            }
            else if (oObjectInfo.Type == EnumObjectEditType.Remove)
            {
              // The graphic that undo inserted again is found by the name stored in NewGraphicName
              // and removed.
              Data.Graphic oRemoveGraphic = this.m_oGraphicList.GetGraphic(oObjectInfo.NewGraphicName);
              this.m_oGraphicList.Remove(oRemoveGraphic);
            }
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }
        }

        else if (myItem.Type == EnumBufferType.Sort)
        {
          ArrayOfUndoSortInfo oSortInfos = myItem.Data as ArrayOfUndoSortInfo;

          for (int nIndex = oSortInfos.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoSortInfo oSortInfo = oSortInfos[nIndex];
            List<string> oNonSortedGraphicNames = null;
            if (oSortInfo.NewSortOrder == EnumSortOrder.None)
            {
              oNonSortedGraphicNames = m_oGraphicList.GetNames();
            }
            oSortInfos.Add(UndoSortInfo.Create(oSortInfo.NewSortOrder, oSortInfo.NewSortKey, oSortInfo.OldSortOrder, oSortInfo.OldSortKey, oNonSortedGraphicNames));
            string sMsg;
            bool bSort;
            if (oSortInfo.OldSortOrder == EnumSortOrder.Ascending)
            {
              bSort = true;
            }
            else
            {
              bSort = false;
            }
            // Sorts by the record's OldSortKey and OldSortOrder, which in a record written by undo
            // describe the sort being redone; any order other than Ascending sorts descending.
            this.SortExecute(bSort, oSortInfo.OldSortKey, out sMsg);

            if (this.InfoView != null)
            {
              this.InfoView.SetMlSortSymbol(oSortInfo.OldSortOrder, oSortInfo.OldSortKey);
            }
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }
        }

        else if (myItem.Type == EnumBufferType.GraphicGroup)
        {
          ArrayOfUndoGraphicGroupInfo oGraphicGroup = myItem.Data as ArrayOfUndoGraphicGroupInfo;

          for (int nIndex = oGraphicGroup.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoGraphicGroupInfo oUndoGraphicGroup = oGraphicGroup[nIndex];
            oGraphicGroup.Add(UndoGraphicGroupInfo.Create(oUndoGraphicGroup.NewGroup, oUndoGraphicGroup.OldGroup));

            if (this.InfoView != null)
            {
              // Applies the record's OldGroup, which in a record written by undo is the group
              // being redone.
              this.InfoView.GraphicGroup = oUndoGraphicGroup.OldGroup;
              this.InfoView.SetFilter();
            }
          }


          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
          }
        }

        else if (myItem.Type == EnumBufferType.GraphicNumber)
        {
          ArrayOfUndoGraphicNumberInfo oGraphicNumber = myItem.Data as ArrayOfUndoGraphicNumberInfo;

          for (int nIndex = oGraphicNumber.Count - 1; nIndex >= 0; nIndex--)
          {
            UndoGraphicNumberInfo oUndoGraphicNumber = oGraphicNumber[nIndex];
            oGraphicNumber.Add(UndoGraphicNumberInfo.Create(this.GetGraphicNumbers()));
            // Applies the stored map, which in a record written by undo holds the numbers from
            // before that undo.
            this.UpdateGraphicNumbers(oUndoGraphicNumber.GraphicNumbers);
          }

          if (this.InfoView != null)
          {
            this.InfoView.Refresh();
            this.InfoView.SetFilter();
          }
        }
      }
    }

    /// <summary>
    /// Tags each MyUndoRedoItem with the kind of record held in Data; the tag selects the branch in
    /// the undo and redo handlers.
    /// </summary>
    private enum EnumBufferType
    {
      All,
      Objects,
      Sort,
      GraphicGroup,
      GraphicNumber,
    }

    /// <summary>
    /// Kinds of change to a single graphic held in an ArrayOfUndoObjectInfo.
    /// </summary>
    private enum EnumObjectEditType
    {
      Add,
      Edit,
      Remove,
    }

    /// <summary>
    /// One add, edit or remove entry. Index is the list position when the entry was recorded,
    /// NewGraphicName is the name used to find the graphic on undo or redo, and Data holds a
    /// graphic copy when the entry needs one.
    /// </summary>
    private class UndoObjectInfo
    {
      public EnumObjectEditType Type { get; set; }

      public int Index { get; set; }

      public string OldGraphicName { get; set; }

      public string NewGraphicName { get; set; }

      public Data.Graphic Data { get; set; }

      /// <summary>
      /// Copies the fields and clones Data through Graphic.Clone; a null Data stays null.
      /// </summary>
      public UndoObjectInfo Clone()
      {
        UndoObjectInfo oClone = new UndoObjectInfo()
        {
          Type = this.Type,
          Index = this.Index,
          OldGraphicName = this.OldGraphicName,
          NewGraphicName = this.NewGraphicName,
        };
        if (this.Data != null)
        {
          oClone.Data = this.Data.Clone() as Data.Graphic;
        }
        else
        {
          oClone.Data = null;
        }
        return oClone;
      }

      /// <summary>
      /// Stores the result of oGraphic.Clone instead of the caller's reference; a null graphic
      /// gives null Data.
      /// </summary>
      public static UndoObjectInfo Create(EnumObjectEditType eType, int nIndex, string sOldName, string sNewName, Data.Graphic oGraphic)
      {
        UndoObjectInfo oRet = new UndoObjectInfo()
        {
          Type = eType,
          Index = nIndex,
          OldGraphicName = sOldName,
          NewGraphicName = sNewName,
        };
        if (oGraphic != null)
        {
          oRet.Data = oGraphic.Clone() as Data.Graphic;
        }
        else
        {
          oRet.Data = null;
        }
        return oRet;
      }
    }

    /// <summary>
    /// List of object entries with an element-by-element Clone; undo uses it before reading a
    /// buffer.
    /// </summary>
    private class ArrayOfUndoObjectInfo : List<UndoObjectInfo>
    {
      public ArrayOfUndoObjectInfo Clone()
      {
        ArrayOfUndoObjectInfo oClone = new ArrayOfUndoObjectInfo();
        foreach (UndoObjectInfo oData in this)
        {
          oClone.Add(oData.Clone());
        }
        return oClone;
      }
    }

    /// <summary>
    /// Records one sort change. SortGraphicList fills NonSortedGraphicNames with the order before
    /// the sort only when the previous order was None, and leaves it null otherwise.
    /// </summary>
    private class UndoSortInfo
    {
      public EnumSortOrder OldSortOrder { get; set; }


      public EnumGraphicListSortKey OldSortKey { get; set; }

      public EnumSortOrder NewSortOrder { get; set; }

      public EnumGraphicListSortKey NewSortKey { get; set; }

      public List<string> NonSortedGraphicNames { get; set; }

      public UndoSortInfo Clone()
      {
        UndoSortInfo oClone = new UndoSortInfo()
        {
          OldSortOrder = this.OldSortOrder,
          OldSortKey = this.OldSortKey,
          NewSortOrder = this.NewSortOrder,
          NewSortKey = this.NewSortKey,
        };

        if (this.NonSortedGraphicNames != null)
        {
          oClone.NonSortedGraphicNames = new List<string>();
          foreach (string sName in NonSortedGraphicNames)
          {
            oClone.NonSortedGraphicNames.Add(sName);
          }
        }
        else
        {
          oClone.NonSortedGraphicNames = null;
        }
        return oClone;
      }

      /// <summary>
      /// Copies the names into a new list so the record does not share the caller's list; null
      /// stays null.
      /// </summary>
      public static UndoSortInfo Create(EnumSortOrder eOldSortOrder, EnumGraphicListSortKey eOldSortKey, EnumSortOrder eNewSortOrder, EnumGraphicListSortKey eNewSortKey,
        List<string> oNonSortedGraphicNames)
      {
        UndoSortInfo oClone = new UndoSortInfo()
        {
          OldSortKey = eOldSortKey,
          OldSortOrder = eOldSortOrder,
          NewSortKey = eNewSortKey,
          NewSortOrder = eNewSortOrder
        };

        if (oNonSortedGraphicNames != null)
        {
          oClone.NonSortedGraphicNames = new List<string>();
          foreach (string sName in oNonSortedGraphicNames)
          {
            oClone.NonSortedGraphicNames.Add(sName);
          }
        }
        else
        {
          oClone.NonSortedGraphicNames = null;
        }
        return oClone;
      }
    }

    private class ArrayOfUndoSortInfo : List<UndoSortInfo>
    {
      public ArrayOfUndoSortInfo Clone()
      {
        ArrayOfUndoSortInfo oClone = new ArrayOfUndoSortInfo();
        foreach (UndoSortInfo oData in this)
        {
          oClone.Add(oData.Clone());
        }
        return oClone;
      }
    }

    /// <summary>
    /// Old and new group of a filter change; Clone and Create copy both values.
    /// </summary>
    private class UndoGraphicGroupInfo
    {
      public EnumGroup OldGroup { get; set; }

      public EnumGroup NewGroup { get; set; }

      public UndoGraphicGroupInfo Clone()
      {
        return new UndoGraphicGroupInfo()
        {
          OldGroup = this.OldGroup,
          NewGroup = this.NewGroup,
        };
      }

      public static UndoGraphicGroupInfo Create(EnumGroup eOldGroup, EnumGroup eNewGroup)
      {
        return new UndoGraphicGroupInfo()
        {
          OldGroup = eOldGroup,
          NewGroup = eNewGroup,
        };
      }
    }

    private class ArrayOfUndoGraphicGroupInfo : List<UndoGraphicGroupInfo>
    {
      public ArrayOfUndoGraphicGroupInfo Clone()
      {
        ArrayOfUndoGraphicGroupInfo oClone = new ArrayOfUndoGraphicGroupInfo();
        foreach (UndoGraphicGroupInfo oData in this)
        {
          oClone.Add(oData.Clone());
        }
        return oClone;
      }
    }

    /// <summary>
    /// A full name-to-number map taken by GetGraphicNumbers. Clone and Create copy the pairs into a
    /// new SortedList, and a null map leaves GraphicNumbers null.
    /// </summary>
    private class UndoGraphicNumberInfo
    {
      public SortedList<string, int> GraphicNumbers { get; set; }

      public UndoGraphicNumberInfo Clone()
      {
        UndoGraphicNumberInfo oClone = new UndoGraphicNumberInfo();
        if (this.GraphicNumbers != null)
        {
          oClone.GraphicNumbers = new SortedList<string, int>();
          foreach (KeyValuePair<string, int> kvp in GraphicNumbers)
          {
            oClone.GraphicNumbers.Add(kvp.Key, kvp.Value);
          }
        }

        return oClone;
      }

      public static UndoGraphicNumberInfo Create(SortedList<string, int> GraphicNumbers)
      {
        UndoGraphicNumberInfo oClone = new UndoGraphicNumberInfo();
        if (GraphicNumbers != null)
        {
          oClone.GraphicNumbers = new SortedList<string, int>();
          foreach (KeyValuePair<string, int> kvp in GraphicNumbers)
          {
            oClone.GraphicNumbers.Add(kvp.Key, kvp.Value);
          }
        }

        return oClone;
      }
    }

    private class ArrayOfUndoGraphicNumberInfo : List<UndoGraphicNumberInfo>
    {
      public ArrayOfUndoGraphicNumberInfo Clone()
      {
        ArrayOfUndoGraphicNumberInfo oClone = new ArrayOfUndoGraphicNumberInfo();
        foreach (UndoGraphicNumberInfo oData in this)
        {
          oClone.Add(oData.Clone());
        }
        return oClone;
      }
    }

    /// <summary>
    /// Wraps one record list with its EnumBufferType. Each CreateBufferItem overload clones its
    /// input and returns a one-element list for BufferItem.SetBufferItems.
    /// </summary>
    private class MyUndoRedoItem
    {
      public EnumBufferType Type { get; set; }

      public object Data { get; set; }

      public static List<object> CreateBufferItem(ArrayOfGraphic oGraphicList)
      {
        List<object> oResult = new List<object>();
        MyUndoRedoItem oItem = new MyUndoRedoItem();
        oItem.Type = EnumBufferType.All;
        // The snapshot is taken with ArrayOfGraphic.Clone; the undo All branch clones it again
        // before refilling the live list.
        oItem.Data = oGraphicList.Clone();
        oResult.Add(oItem);
        return oResult;
      }

      public static List<object> CreateBufferItem(ArrayOfUndoObjectInfo oUndoObjectInfos)
      {
        List<object> oResult = new List<object>();
        MyUndoRedoItem oItem = new MyUndoRedoItem();
        oItem.Type = EnumBufferType.Objects;
        oItem.Data = oUndoObjectInfos.Clone();
        oResult.Add(oItem);
        return oResult;
      }

      public static List<object> CreateBufferItem(ArrayOfUndoSortInfo oUndoSortInfos)
      {
        List<object> oResult = new List<object>();
        MyUndoRedoItem oItem = new MyUndoRedoItem();
        oItem.Type = EnumBufferType.Sort;
        oItem.Data = oUndoSortInfos.Clone();
        oResult.Add(oItem);
        return oResult;
      }

      public static List<object> CreateBufferItem(ArrayOfUndoGraphicGroupInfo oUndoGraphicGroupInfos)
      {
        List<object> oResult = new List<object>();
        MyUndoRedoItem oItem = new MyUndoRedoItem();
        oItem.Type = EnumBufferType.GraphicGroup;
        oItem.Data = oUndoGraphicGroupInfos.Clone();
        oResult.Add(oItem);
        return oResult;
      }

      public static List<object> CreateBufferItem(ArrayOfUndoGraphicNumberInfo oUndoGraphicNumberInfos)
      {
        List<object> oResult = new List<object>();
        MyUndoRedoItem oItem = new MyUndoRedoItem();
        oItem.Type = EnumBufferType.GraphicNumber;
        oItem.Data = oUndoGraphicNumberInfos.Clone();
        oResult.Add(oItem);
        return oResult;
      }
    }
    #endregion

    #endregion // Events

  }
}
