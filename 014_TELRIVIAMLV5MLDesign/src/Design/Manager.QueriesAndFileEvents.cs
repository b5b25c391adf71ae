/*
 * Answers queries about the current design and keeps the design state in step with file events.
 * The queries cover four things: which single font category a set of printer font settings falls
 * into, whether the print-condition check should be skipped for a multi-object selection, whether
 * the active two-dimension code or RFID data panel matches particular settings, and whether the
 * label is variable length. Creating or opening a layout or head/tail file stores its design
 * settings in the base Settings and attaches DesignObjects_CollectionChanged to the front and back
 * design object collections. Closing a file detaches that handler and clears Settings. Open, save,
 * save-as and close push the file path into both the front and back design view models, and create
 * and open also push the code page. The queries read MLDesign.Manager state and the m_o view and
 * panel fields shared with the rest of this partial class.
 */
namespace TELRIVIA.MLV5.MLDesign.Design
{
  using TELRIVIA.MLV5.Common;
  using TELRIVIA.MLV5.Common.Design;
  using TELRIVIA.MLV5.Common.Design.Data;
  using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
  using TELRIVIA.MLV5.Common.Design.UI.View;
  using TELRIVIA.MLV5.Common.File;
  using TELRIVIA.MLV5.Common.File.Data;
  using TELRIVIA.MLV5.Common.Printer;
  using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels;
  using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rfid;
  using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode;
  using TELRIVIA.MLV5.MLDesign.Design.UI.View;
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;
  using ManagerBase = TELRIVIA.MLV5.Common.Design.ManagerBase;


  /// <summary>
  /// デザイン管理クラス
  /// </summary>
  public partial class Manager : ManagerBase
  {
    #region メソッド

    #region public
    #region フォントが有効かどうかの判定
    /// <summary>
    /// フォントが有効かどうかの判定
    /// </summary>
    /// <param name="oList">フォント設定リスト</param>
    /// <returns>列挙型</returns>
    public EnumMultiPrinterFontType GetMultiPrinterFontType(List<PrinterFontSettings> oList)
    {
      // Other is the fallback. It is returned when there is no printer info, when no font name
      // matches, and when matches span more than one category; for example, one outline font plus
      // one printer font sets two flags, no branch below matches, and the result stays Other.
      EnumMultiPrinterFontType eFontType = EnumMultiPrinterFontType.Other;

      // Without printer info there is no font table to match names against.
      if (MLDesign.Manager.Design.PrinterInfo == null)
      {
        return eFontType;
      }

      bool isOutlineFont = false;
      bool isPrinterFont = false;
      bool isMultilingualFont = false;
      bool isScalableFont = false;
      // Each setting's font name is matched against the printer's font list by model name, and a
      // flag stays set once any setting matches that category. An empty list leaves all four flags
      // false and yields Other.
      foreach (PrinterFontSettings oFontSettings in oList)
      {
        string fontName = oFontSettings.FontName;

        // A printer font entry with several category flags true lets a single name set more than
        // one flag, which also ends in Other.
        if (MLDesign.Manager.Design.PrinterInfo.Fonts.Where(oItem => oItem.FontBasic.Model.Equals(fontName) && oItem.IsOutlineFont.Equals(true)).Count() > 0)
        {
          isOutlineFont = true;
        }
        if (MLDesign.Manager.Design.PrinterInfo.Fonts.Where(oItem => oItem.FontBasic.Model.Equals(fontName) && oItem.IsPrinterFont.Equals(true)).Count() > 0)
        {
          isPrinterFont = true;
        }
        if (MLDesign.Manager.Design.PrinterInfo.Fonts.Where(oItem => oItem.FontBasic.Model.Equals(fontName) && oItem.IsMultilingualFont.Equals(true)).Count() > 0)
        {
          isMultilingualFont = true;
        }
        if (MLDesign.Manager.Design.PrinterInfo.Fonts.Where(oItem => oItem.FontBasic.Model.Equals(fontName) && oItem.IsScalableFont.Equals(true)).Count() > 0)
        {
          isScalableFont = true;
        }
      }

      // フォントを判定
      if (isOutlineFont && !isPrinterFont && !isMultilingualFont && !isScalableFont)
      {
        // アウトラインフォント
        eFontType = EnumMultiPrinterFontType.OutlineFont;
      }
      else if (!isOutlineFont && isPrinterFont && !isMultilingualFont && !isScalableFont)
      {
        // アウトラインフォント以外
        eFontType = EnumMultiPrinterFontType.NotOutlineFont;
      }
      else if (!isOutlineFont && !isPrinterFont && isMultilingualFont && !isScalableFont)
      {
        // 多言語フォント
        eFontType = EnumMultiPrinterFontType.MultilingualFont;
      }
      else if (!isOutlineFont && !isPrinterFont && !isMultilingualFont && isScalableFont)
      {
        // 拡大縮小フォント
        eFontType = EnumMultiPrinterFontType.ScalableFont;
      }
      return eFontType;
    }
    #endregion


    #region 印刷実施条件の検査

    /// <summary>
    /// 印刷実施条件が検査するかどうかの判定
    /// </summary>
    /// <returns>判定結果 true：スキップ false:実施</returns>
    public bool IsSkipPrintCondition()
    {
      bool oResult = false;
      ArrayOfAreaShape oTargetShapes = null;
      DesignViewModel oDesignView = null;
      // Design and Table use the front view, and DesignBack and TableBack use the back view. Any
      // other work window leaves both null, so the result is false.
      switch (MLDesign.Manager.Window.ActiveWorkWindow)
      {
        case Windows.EnumWorkWindow.Design:
        case Windows.EnumWorkWindow.Table:
          oTargetShapes = DesignFrontView.ViewModel.AreaSelectedShapesWithGroup;
          oDesignView = DesignFrontView.ViewModel;
          break;
        case Windows.EnumWorkWindow.DesignBack:
        case Windows.EnumWorkWindow.TableBack:
          oTargetShapes = DesignBackView.ViewModel.AreaSelectedShapesWithGroup;
          oDesignView = DesignBackView.ViewModel;
          break;
      }
      // Skipping needs more than one selected shape; a single or empty selection always leaves the
      // result false, so the check runs.
      if (oDesignView != null && (oTargetShapes != null && oTargetShapes.Count > 1))
      {
        // With no group entries, a selection of several shapes alone means skip.
        if (oDesignView.SelectedGroupObjects.Count > 0)
        {
          int nGroupcntWithoutGroup = oDesignView.SelectedGroupObjects.Values.Where(grp => grp.Count == 0).Count();
          // When at least one group entry exists and every entry has an empty object list, the
          // check is skipped without counting objects.
          if (nGroupcntWithoutGroup > 0 && (oDesignView.SelectedGroupObjects.Values.Count == nGroupcntWithoutGroup))
          {
            oResult = true;
          }
          else
          {
            // This builds the distinct union of directly selected objects and members of selected
            // groups; Contains stops an object in both from counting twice. Example: one selected
            // object that is also its group's only member gives a count of 1, so the check runs;
            // two distinct objects give 2 and skip.
            ArrayOfDesignObject tmpGrpObjs = new ArrayOfDesignObject();
            foreach (DesignObject designobj in oDesignView.SelectedObjects)
            {
              tmpGrpObjs.Add(designobj);
            }
            foreach (ArrayOfDesignObject groupdesignobjs in oDesignView.SelectedGroupObjects.Values)
            {
              foreach (DesignObject designobj in groupdesignobjs)
              {
                if (!tmpGrpObjs.Contains(designobj))
                {
                  tmpGrpObjs.Add(designobj);
                }
              }
            }
            if (tmpGrpObjs.Count > 1)
            {
              oResult = true;
            }
          }
        }
        else
        {
          oResult = true;
        }
      }

      return oResult;

    }
    #endregion

    #region 領域のシェイプを取得する

    /// <summary>
    /// 領域のシェイプを取得する
    /// </summary>
    /// <param name="sObjectName">データ名</param>
    /// <returns>領域のシェイプ</returns>
    public AreaShapeBase GetAreaShape(string sObjectName)
    {
      // The front view is searched first and the back view only when the front has no shape with
      // that name, so a name on both sides resolves to the front shape. The result is null if
      // neither side has it.
      AreaShapeBase oAreaShapeBase = m_oDesignFrontView.ViewModel.AreaShapes.Where(obj => obj.ObjectData.Name == sObjectName).FirstOrDefault();

      if (oAreaShapeBase == null)
      {
        return m_oDesignBackView.ViewModel.AreaShapes.Where(obj => obj.ObjectData.Name == sObjectName).FirstOrDefault();
      }
      return oAreaShapeBase;
    }
    #endregion

    #region デザイン用紙の回転角度

    /// <summary>
    /// デザイン用紙の回転角度を取得します。
    /// </summary>
    /// <returns>回転角度</returns>
    public EnumRotation GetSheetRotation(bool bIsBackSheet)
    {
      // The front and back sheets each keep their own rotation in their view model.
      if (bIsBackSheet)
        return m_oDesignBackView.ViewModel.Rotation;
      else
        return m_oDesignFrontView.ViewModel.Rotation;
    }
    #endregion

    #region コード体系が指定の条件であるかどうか

    /// <summary>
    /// 二次元コードデータパネルがMQRの条件かどうかを判定する
    /// </summary>
    /// <returns>判定結果 true：合致 false:不一致</returns>
    public bool IsTwoDimensionCodePanelrMQR()
    {
      bool bResult = false;
      // The active window panel must be the two-dimension code panel, and the separate
      // m_oTwoDimensionCodeDataPanel field must hold data, so both must be set. The && chain
      // short-circuits, so a missing panel, basic part or data yields false instead of throwing.
      if (MLDesign.Manager.Window.DataPanel != null
          && MLDesign.Manager.Window.DataPanel is UI.DataPanels.TwoDimensionCode.Panel
          && m_oTwoDimensionCodeDataPanel != null
          && m_oTwoDimensionCodeDataPanel.Basic != null
          && m_oTwoDimensionCodeDataPanel.Basic.MyData != null
          && m_oTwoDimensionCodeDataPanel.Basic.MyData.TwoDimensionCodeType == EnumSymbolTypes.MicroQr)
      {
        bResult = true;
      }
      return bResult;
    }
    #endregion

    #region ICODE_SLIX2設定条件であるかと入力フォーマット設定条件であるか

    /// <summary>
    /// ICODE_SLIX2設定条件であるかどうか
    /// </summary>
    /// <returns>判定結果 true：合致 false:不一致</returns>
    public bool IsRFIDPanelICODE_SLIX2()
    {
      bool bResult = false;
      // Both conditions are required: the HF band and the I_CODE_SLIX2 inlet. Any UHF setting
      // therefore returns false.
      if (MLDesign.Manager.Window.DataPanel != null
          && MLDesign.Manager.Window.DataPanel is UI.DataPanels.Rfid.Panel
          && m_oRfidDataPanel != null
          && m_oRfidDataPanel.Basic != null
          && m_oRfidDataPanel.Basic.MyData != null
          && (m_oRfidDataPanel.Basic.MyData.CommunicationBand == EnumCommunicationBand.HF
              && m_oRfidDataPanel.Basic.MyData.InletType == EnumInletType.I_CODE_SLIX2))
      {
        bResult = true;
      }
      return bResult;
    }

    /// <summary>
    /// バイナリ入力フォーマット設定条件であるかどうか
    /// RFIDパネル内の設定で判断
    /// </summary>
    /// <returns>判定結果 true：合致 false:不一致</returns>
    public bool IsRFIDPanelInputFormatBinary()
    {
      bool bResult = false;
      if (MLDesign.Manager.Window.DataPanel != null
          && MLDesign.Manager.Window.DataPanel is UI.DataPanels.Rfid.Panel
          && m_oRfidDataPanel != null
          && m_oRfidDataPanel.Basic != null
          && m_oRfidDataPanel.Basic.MyData != null)
      {
        // The input format sits in a different place for each band: directly on the data for HF,
        // and on the UHFSettings object for UHF, where the is check guards the cast. Any other
        // band, or a UHF band whose settings are not UHFSettings, returns false.
        if (m_oRfidDataPanel.Basic.MyData.CommunicationBand == EnumCommunicationBand.HF)
        {
          if (m_oRfidDataPanel.Basic.MyData.InputFormat == EnumInputFormat.BINARY)
          {
            return true;
          }
        }
        else if (m_oRfidDataPanel.Basic.MyData.CommunicationBand == EnumCommunicationBand.UHF
                 && m_oRfidDataPanel.Basic.MyData.CommunicationBandSettings is UHFSettings
                 && (m_oRfidDataPanel.Basic.MyData.CommunicationBandSettings as UHFSettings).InputFormat == EnumInputFormat.BINARY)
        {
          return true;
        }
      }

      return bResult;
    }

    #endregion

    #region 可変長印刷であるか
    /// <summary>
    /// 可変長印刷であるか
    /// </summary>
    /// <returns>判定結果 true：可変長印刷 false:固定長印刷</returns>
    public bool IsVariableLabel()
    {
      // A null Settings, as after a close or when a file of another type is loaded, counts as
      // fixed length.
      if (base.Settings != null
        && base.Settings.SheetSettings != null
        && base.Settings.SheetSettings.IsVariableLabel)
      {
        return true;
      }
      return false;
    }
    #endregion

    #region 可変長ラベルの紙面サイズを最適化する
    /// <summary>
    /// 可変長ラベルの紙面サイズを最適化する
    /// </summary>
    /// <param name="oMLFile">ファイル情報</param>
    /// <param name="bPreviewPrint">プレビュー出力</param>
    public void OptimizeVariableSheetHeight(MLFile oMLFile, bool bPreviewPrint)
    {
      // With no file or sheet settings there is nothing to size, so the call is a no-op.
      if (oMLFile == null
        || oMLFile.DesignSettings == null
        || oMLFile.DesignSettings.SheetSettings == null)
      {
        return;
      }

      try
      {
        // The file's printer model selects the printer info passed to the settings' own optimizer.
        // Any exception here, including one from the lookup, goes to HandleException with true and
        // is not rethrown.
        PrinterInfo oPrinterInfo = MLDesign.Manager.Printer.Printers[oMLFile.DesignSettings.PrinterModel].PrinterInfo;
        oMLFile.DesignSettings.OptimizeVariableSheetHeight(oPrinterInfo, bPreviewPrint);
      }
      catch (Exception oex)
      {
        base.HandleException(oex, true);
      }
    }
    #endregion
    #endregion


    #region internal

    #region 循環参照であるかどうか
    /// <summary>
    /// 下地オブジェクトの循環参照検査
    /// </summary>
    /// <param name="oTargetObjectName">対象物名前</param>
    /// <param name="oUnderlyingObject">添付元画像オブジェクト</param>
    /// <returns>判定結果</returns>
    public bool CheckCircularUnderlying(String oTargetObjectName, DesignObject oUnderlyingObject)
    {
      // An empty or null target name is reported as not circular.
      if (String.IsNullOrEmpty(oTargetObjectName)) {
        return false;
      }

      // The names list is seeded with the target and passed with the underlying object to the
      // collection's check. Only the front design objects of the file held by the file manager are
      // consulted, not base.Settings.
      List<String> names = new System.Collections.Generic.List<string>();
      names.Add(oTargetObjectName);

      return MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.CheckCircularUnderlying(oUnderlyingObject, names);
    }
    #endregion

    #region 可変長印刷の時、関連情報を初期化する
    /// <summary>
    /// 可変長印刷の時、関連情報を初期化する
    /// </summary>
    /// <param name="oDesignObjects">対象物情報リスト</param>
    /// <param name="oTargetObjects">初期化対象物情報リスト</param>
    public void InitRelativeSettings(ArrayOfDesignObject oDesignObjects, List<DesignObject> oTargetObjects)
    {
      // Relative settings are reset only for variable-length labels; fixed-length labels and null
      // lists make this a no-op.
      if (!MLDesign.Manager.Design.IsVariableLabel() || oDesignObjects == null || oTargetObjects == null)
      {
        return;
      }
      // The containing collection reinitialises each target object's relative settings, one call
      // per object.
      foreach (var oItem in oTargetObjects)
      {
        oDesignObjects.InitOthersRelativeSettings(oItem);
      }
    }
    #endregion
    #endregion


    #region private
    /// <summary>
    /// ファイルのBodyをデザイン前面と後面のViewModelに設定
    /// </summary>
    /// <param name="sFilePath">ファイル設定</param>
    private void SetFilePathToDesignViewModel(string sFilePath)
    {
      // Both views get the same value, and a failure is reported through HandleException with
      // false.
      try
      {
        // The path is kept only when a file is opened. In any other state both
        // views get an empty path.
        string sPath = string.Empty;
        if (MLDesign.Manager.File.OpenState == EnumOpenState.OpenedEditOK || MLDesign.Manager.File.OpenState == EnumOpenState.OpenedReferOnly)
        {
          sPath = sFilePath;
        }
        m_oDesignFrontView.ViewModel.BodyLayoutFullPath = sPath;
        m_oDesignBackView.ViewModel.BodyLayoutFullPath = sPath;
      }
      catch (Exception ex)
      {
        base.HandleException(ex, false);
      }
    }

    /// <summary>
    /// ファイルのCodePageをデザイン前面と後面のViewModelに設定
    /// </summary>
    /// <param name="sCodePage">ファイル設定</param>
    private void SetFileCodePageToDesignViewModel(string sCodePage)
    {
      try
      {
        // Unlike the path, the code page is set without checking the open state.
        m_oDesignFrontView.ViewModel.BodyLayoutCodePage = sCodePage;
        m_oDesignBackView.ViewModel.BodyLayoutCodePage = sCodePage;
      }
      catch (Exception ex)
      {
        base.HandleException(ex, false);
      }
    }


    /// <summary>
    /// ファイルを作成した時の処理を行います。
    /// </summary>
    /// <param name="eFileType">ファイルタイプ</param>
    /// <param name="oMLFile">ファイル情報</param>
    private void File_Created(EnumFileType eFileType, MLFile oMLFile)
    {
      try
      {
        #region ファイルデータをデザインに登録
        // Only layout and head/tail files carry a code page for the design views.
        if (eFileType == EnumFileType.Layout || eFileType == EnumFileType.HeadTail)
        {
          // Only the code page is pushed on creation; no path is set, unlike File_Opened.
          SetFileCodePageToDesignViewModel(oMLFile.CodePageName);
        }
        #endregion

        #region ファイル設定を保持
        // Layout and head/tail files hold design settings. Any other type clears Settings so
        // that stale settings from a previous file are not used.
        if (eFileType == EnumFileType.Layout ||
            eFileType == EnumFileType.HeadTail)
        {
          // From here Settings refers to the file's own design settings object, so IsVariableLabel
          // and other reads reflect this file.
          base.Settings = oMLFile.DesignSettings;

          // 先に削除してイベントが重複登録しないようにする。
          base.Settings.FrontSettings.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
          base.Settings.BackSettings.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);

          // 入力テキスト判定イベント追加
          base.Settings.FrontSettings.DesignObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
          // One handler serves both sides, so changes to either the front or back collection reach
          // DesignObjects_CollectionChanged.
          base.Settings.BackSettings.DesignObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
        }
        else
        {
          base.Settings = null;
        }
        #endregion
      }
      catch (Exception ex)
      {
        // Failures are reported under the related-file-changed message key, the same key used by
        // the open and close handlers.
        base.HandleException("Message.E_RelationFileChanged", ex, true);
      }
    }



    /// <summary>
    /// ファイルを開いた時の処理を行います。
    /// 既にファイルを開いていた場合は、閉じた時の処理を行います。
    /// </summary>
    /// <param name="sFilePath">ファイルパス</param>
    /// <param name="eFileType">ファイルタイプ</param>
    /// <param name="oMLFile">ファイル情報</param>
    private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
    {
      try
      {
        #region ファイルデータをデザインに登録
        // The code page is set before the path, and both are limited to layout and head/tail files.
        if (eFileType == EnumFileType.Layout || eFileType == EnumFileType.HeadTail)
        {
          SetFileCodePageToDesignViewModel(oMLFile.CodePageName);
        }
        if (eFileType == EnumFileType.Layout || eFileType == EnumFileType.HeadTail)
        {
          // SetFilePathToDesignViewModel also checks the open state, so the path is kept only when
          // the file is open for editing or read-only.
          SetFilePathToDesignViewModel(sFilePath);
        }
        #endregion

        #region ファイル設定を保持
        if (eFileType == EnumFileType.Layout ||
            eFileType == EnumFileType.HeadTail)
        {
          // The same settings swap and handler re-registration as in File_Created follow.
          base.Settings = oMLFile.DesignSettings;

          // 先に削除してイベントが重複登録しないようにする。
          base.Settings.FrontSettings.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
          base.Settings.BackSettings.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);

          // 入力テキスト判定イベント追加
          base.Settings.FrontSettings.DesignObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
          base.Settings.BackSettings.DesignObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
        }
        else
        {
          // After this, IsVariableLabel returns false and queries that read Settings see no file.
          base.Settings = null;
        }
        #endregion
      }
      catch (Exception ex)
      {
        base.HandleException("Message.E_RelationFileChanged", ex, true);
      }
    }


    /// <summary>
    /// ファイルを保存した時の処理を行います。
    /// </summary>
    /// <param name="sFilePath">ファイルパス</param>
    /// <param name="oMLFile">ファイル情報</param>
    private void File_Saved(string sFilePath, MLFile oMLFile)
    {
      // A null file is ignored.
      if (oMLFile == null)
        return;
      // Saving reapplies the path through the open-state check, so the views show the saved
      // location.
      if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail)
        SetFilePathToDesignViewModel(sFilePath);
    }


    /// <summary>
    /// 名前をつけてファイルを保存した時の処理を行います。
    /// </summary>
    /// <param name="sOldFilePath">ファイルパス</param>
    /// <param name="sNewFilePath">新しいファイルパス</param>
    /// <param name="oMLFile">ファイル情報</param>
    private void File_SavedAs(string sOldFilePath, string sNewFilePath, MLFile oMLFile)
    {
      if (oMLFile == null)
        return;
      // The new path is written to both views.
      if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail)
        SetFilePathToDesignViewModel(sNewFilePath);
    }

    /// <summary>
    /// ファイルを閉じた時の処理を行います。
    /// </summary>
    /// <param name="oMLFile">ファイル情報</param>
    private void File_Closed(MLFile oMLFile)
    {
      try
      {
        #region ファイルデータをデザインに登録
        // A null file returns before the block below, so Settings and its handlers are left as
        // they were.
        if (oMLFile == null)
          return;
        // An empty path clears the layout path in both views.
        if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail)
          this.SetFilePathToDesignViewModel(String.Empty);
        #endregion

        #region ファイル設定を保持
        // Each link is checked because Settings is null after a file of another type was opened,
        // and detaching needs both collections.
        if (base.Settings != null && base.Settings.FrontSettings != null && base.Settings.FrontSettings.DesignObjects != null && base.Settings.BackSettings != null && base.Settings.BackSettings.DesignObjects != null)
        {
          base.Settings.FrontSettings.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
          base.Settings.BackSettings.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(DesignObjects_CollectionChanged);
        }

        // Settings is cleared whatever the closed file's type.
        base.Settings = null;
        #endregion
      }
      catch (Exception ex)
      {
        base.HandleException("Message.E_RelationFileChanged", ex, true);
      }
    }
    #endregion
    #endregion
  }
}
