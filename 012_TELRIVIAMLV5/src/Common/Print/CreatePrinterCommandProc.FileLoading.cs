/*
 * Builds everything a print run needs before drawing. SetPrnPropObject combines the layout's print
 * settings with overrides from the sort file, the preset and the ML component info. The head,
 * tail, global and table files are then loaded, with global and table files held in file-info
 * caches. Variables on each loaded layout are rebound, color-printer designs are temporarily
 * converted to driver parameters, and print records are read from a memory-mapped file into a new
 * variable-data mapped file. Call order matters: head and tail loading read
 * m_oPrintOperationSettings, LoadGlobalFile compares against head and tail paths, and non-local
 * table paths and SaveGlobalFile rely on state that LoadGlobalFile sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

using App_32 = TELRIVIA.MLV5.Common.App;
using Input_32 = TELRIVIA.MLV5.Common.Input;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.Common.Print
{
  public partial class CreatePrinterCommandProc
  {
    /// <summary>
    /// Settings are applied in layers, and later layers win: first the layout copy, then the sort
    /// file, then the preset's sequence-share flag, then multiple-layout limits, ML component
    /// overrides, real-time preview, color printer and the divide-job rule.
    /// </summary>
    private void SetPrnPropObject()
    {
      if (m_oLayoutFile != null)
      {
        // Overrides below are applied to the object returned by Clone, not to the layout's own
        // InputSettings object.
        this.m_oPrintOperationSettings = m_oLayoutFile.InputSettings.PrintOperationSettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.PrintOperationSettings;
      }
      else
      {
        // With no layout only defaults are set, and the flags below keep their previous values;
        // returning here matters because the rest of the method dereferences m_oLayoutFile.
        this.m_oPrintOperationSettings = new TELRIVIA.MLV5.Common.Input.Data.PrintOperationSettings();
        return;
      }

      m_bIsWinFontGDIDrawing = Manager.App.ExtendedSettings.IsWinFontGDIDrawing;
      m_bIsPreviousCommandDiversion = Manager.App.ExtendedSettings.IsPreviousCommandDiversion;

      // 排出カットのみをする場合の処理を追加
      m_bIsEjectionCut = this.m_oPrintOperationSettings.OtherSettings.IsEjectionCut;
      // Reset on every call so that only a sort file or a preset can turn global sequence sharing
      // on.
      m_bIsGlobalSequenceShare = false;

      if (m_oSortFile != null)
      {
        // Only these print fields, the error settings and the sequence-history flag come from the
        // sort file; the other layout settings stay as cloned.
        this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.SortingMarkCutType;
        this.m_oPrintOperationSettings.PrintSettings.PrintNumber = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.PrintNumber;
        this.m_oPrintOperationSettings.PrintSettings.PrintDataType = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataType;
        this.m_oPrintOperationSettings.PrintSettings.PrintDataUnit = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataUnit;
        this.m_oPrintOperationSettings.PrintSettings.DividePrintJob = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.DividePrintJob;
        this.m_oPrintOperationSettings.ErrorSettings = m_oSortFile.InputSettings.PrintOperationSettings.ErrorSettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.ErrorSettings;
        this.m_oPrintOperationSettings.OtherSettings.IsSequenceHistory = m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsSequenceHistory;

        // 手順書の設定※最終用紙分に対応するため設定を加味して排出カット指定を行う。
        if (m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsLastLayoutEjectionCut)
        {
          // 最終ページのレイアウトの場合
          if (m_bFinalPageFile)
          {
            // レイアウト設定の排出カット指定を強制上書
            m_bIsEjectionCut = true;
          }
          else
          {
            // レイアウト設定の排出カット指定を強制上書
            m_bIsEjectionCut = false;
          }
        }

        m_bIsGlobalSequenceShare = m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsGlobalSequenceShare;
      }

      if (this.PrintPresetData != null)
      {
        // Runs after the sort file block, so when both exist the preset's flag wins.
        m_bIsGlobalSequenceShare = this.PrintPresetData.IsGlobalSequenceShare;
      }

      // For multiple layouts, a cut type that CanMultiple rejects falls back to Printer, and
      // header or tail output timed at SortingCut is moved to Operation.
      if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
      {
        if (!m_oPrintOperationSettings.CanMultiple())
        {
          m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.Printer;
        }
        if (m_oPrintOperationSettings.HeaderTailSettings.HasHeaderOutput && m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming == TELRIVIA.MLV5.Common.Input.EnumHeaderOutputTiming.SortingCut)
        {
          m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming = TELRIVIA.MLV5.Common.Input.EnumHeaderOutputTiming.Operation;
        }
        if (m_oPrintOperationSettings.HeaderTailSettings.HasTailOutput && m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming == TELRIVIA.MLV5.Common.Input.EnumTailOutputTiming.SortingCut)
        {
          m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming = TELRIVIA.MLV5.Common.Input.EnumTailOutputTiming.Operation;
        }
      }

      //ML部品印刷指示の場合は印刷オブジェクトの設定を優先する
      if (IsMLComponent)
      {
        //フォーム重ね合わせ印刷、複写数、枚数ずらし、設定値をML部品印刷オブジェクトの設定に上書き
        //フォーム重ね合わせ印刷
        // 自動の場合、
        if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Auto)
        {
          m_oPrintOperationSettings.OtherSettings.IsFormOverlay = true;
        }
        //複写数
        switch (this.MLComponentPrintInfo.MultiCut)
        {
          // MultiCut -1 forces Printer. 0 gives Disable only when EjectCut is false and OutCut is
          // 2, otherwise Printer. -2 keeps the earlier value. Any other value, including other
          // negatives, becomes PrintNumber with that count, so MultiCut 3 sets PrintNumber = 3.
          case -1:
            //取出しセンサー
            m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.Printer;
            break;
          case 0:
            //外カットかつ排出カットなし
            m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = (!this.MLComponentPrintInfo.EjectCut && this.MLComponentPrintInfo.OutCut == 2) ?
                TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.Disable :
                TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.Printer;
            break;
          case -2:
            break;
          default:
            m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.PrintNumber;
            m_oPrintOperationSettings.PrintSettings.PrintNumber = this.MLComponentPrintInfo.MultiCut;
            break;
        }

        //枚数ずらし
        // カット位置調整による排出カット指定
        if (this.MLComponentPrintInfo.MultiCut >= 0)
        {
          // This reduces to EjectCut || OutCut == 1; for example, EjectCut false with OutCut 2
          // gives false. A MultiCut below -1, including -2, leaves the ejection flag as set
          // earlier.
          m_bIsEjectionCut = ((!this.MLComponentPrintInfo.EjectCut && this.MLComponentPrintInfo.OutCut == 1) || (this.MLComponentPrintInfo.EjectCut));
        }
        else if (this.MLComponentPrintInfo.MultiCut == -1)
        {
          // 連続用紙
          m_bIsEjectionCut = false;
        }
      }
      // リアルタイムプレビューのために、エラー設定をすべて使用しないように
      if (m_bRealTimePreview)
      {
        //エラー設定をすべて使用しない
        m_oPrintOperationSettings.ErrorSettings.AllDisabled();
      }

      //カラーラベルレイアウトは排出センサー分の調整ずらしを行わないように

      if (m_oLayoutFile.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter)
      {
        // 排出センサー分ラベルの調整を行わないように
        m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = TELRIVIA.MLV5.Common.Input.EnumSortingMarkCutType.Printer;
      }
      // 部品印刷する時に分割部数を「行単位」は、「指定しない」に
      if (IsMLComponent && m_oPrintOperationSettings.PrintSettings.DividePrintJob == TELRIVIA.MLV5.Common.Input.EnumDividePrintJob.Row)
      {
        // Row-based job division is turned off for ML component printing.
        m_oPrintOperationSettings.PrintSettings.DividePrintJob = TELRIVIA.MLV5.Common.Input.EnumDividePrintJob.Disable;
      }
    }
    /// <summary>
    /// ヘッドファイルを読み込む
    /// </summary>
    /// <returns></returns>
    private bool LoadHeadFile()
    {
      // Declared outside try so the finally block can close the stream; the MLFile kept in
      // m_oHeadFile stays in use after its stream is closed. Returns true without loading when
      // header output is off.
      FileStream oFileStream = null;
      try
      {
        if (m_oPrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
        {
          int nTryCount = 0;
          string sFilePath = m_oPrintOperationSettings.HeaderTailSettings.HeaderFileName;
          if (!Path.IsPathRooted(sFilePath))
            sFilePath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, sFilePath);
          string sError;
          if (((nTryCount == 0) && !LoadMLFile(sFilePath, EnumOpenMode.Refer, false, out oFileStream, out m_oHeadFile, out sError)))
          {
            // Only the not-found case sets an ML component result code; the device-type mismatch
            // below just shows an error.
            SetMLComponentResult(MLComponentErrorCodes.HeadFileNotFoundError);
            ShowError("Err03010001", new object[] { sFilePath });
            return false;
          }
          if (m_oLayoutFile.DesignSettings.DeviceType != m_oHeadFile.DesignSettings.DeviceType)
          {
            ShowError("Err03010101", new object[] { sFilePath });
            return false;
          }
          // Set only after a successful load; it is the base path for the head's own global file
          // and for head-relative table paths.
          m_sHeadPath = sFilePath;
        }
        return true;
      }
      finally
      {
        if (null != oFileStream)
          Library.CloseMLFile(oFileStream);
      }
    }
    /// <summary>
    /// テールファイルを読み込む
    /// </summary>
    /// <returns></returns>
    private bool LoadTailFile()
    {
      // Same flow as LoadHeadFile, but for the tail file, its error codes and
      // m_oTailFile/m_sTailPath.
      FileStream oFileStream = null;
      try
      {
        if (m_oPrintOperationSettings.HeaderTailSettings.HasTailOutput)
        {
          int nTryCount = 0;
          string sFilePath = m_oPrintOperationSettings.HeaderTailSettings.TailFileName;
          if (!Path.IsPathRooted(sFilePath))
            sFilePath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, sFilePath);
          string sError;
          if (((nTryCount == 0) && !LoadMLFile(sFilePath, EnumOpenMode.Refer, false, out oFileStream, out m_oTailFile, out sError)))
          {
            SetMLComponentResult(MLComponentErrorCodes.TailFileNotFoundError);
            ShowError("Err03020001", new object[] { sFilePath });
            return false;
          }
          if (m_oLayoutFile.DesignSettings.DeviceType != m_oTailFile.DesignSettings.DeviceType)
          {
            ShowError("Err03020101", new object[] { sFilePath });
            return false;
          }
          // Used by LoadGlobalFile and GetBasePathFromLayoutType as the tail's base folder.
          m_sTailPath = sFilePath;
        }
        return true;
      }
      finally
      {
        if (null != oFileStream)
          Library.CloseMLFile(oFileStream);
      }
    }

    /// <summary>
    /// MLファイルをロードする
    /// </summary>
    /// <param name="sFilePath"></param>
    /// <param name="eOpenMode"></param>
    /// <param name="bTryReferMode"></param>
    /// <param name="oFileStream"></param>
    /// <param name="oGlobalFile"></param>
    /// <returns></returns>
    private bool LoadMLFile(string sFilePath, EnumOpenMode eOpenMode, bool bTryReferMode, out FileStream oFileStream, out MLFile oGlobalFile, out string sError)
    {
      // On success the open stream is handed to the caller, who must close it; on any failure path
      // the finally block closes it. A missing file returns false with sError left empty.
      bool bIsSucess = false;
      oFileStream = null;
      oGlobalFile = null;
      sError = string.Empty;

      try
      {
        if (!System.IO.File.Exists(sFilePath))
          return false;

        oFileStream = Library.OpenMLFile(sFilePath, eOpenMode, bTryReferMode, out sError);
        oGlobalFile = Library.LoadMLFile(oFileStream, out sError);
        if (null == oGlobalFile)
          return false;
        try
        {
          bool bEjectCutValue = m_oLayoutFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
        }
        catch (Exception) { }

        bIsSucess = true;
        return true;
      }
      catch (UnauthorizedAccessException)
      {
        // アクセスできない場合は参照モードで開く
        oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
        oGlobalFile = Library.LoadMLFile(oFileStream, out sError);

        if (null == oGlobalFile)
          return false;

        bIsSucess = true;
        return true;
      }
      catch (Exception oException)
      {
        // Other exceptions are reported through Manager.File only when bTryReferMode is true,
        // which the global file loads pass; otherwise the call just returns false.
        if (bTryReferMode && null != Manager.File)
          Manager.File.HandleException(oException, false);
        return false;
      }
      finally
      {
        if (!bIsSucess)
        {
          // 読み込みに失敗した場合はストリームを閉じる
          if (null != oFileStream)
            Library.CloseMLFile(oFileStream);
        }
      }
    }
    /// <summary>
    /// グローバルファイルを読み込む
    /// </summary>
    /// <returns></returns>
    private bool LoadGlobalFile()
    {
      // If none of layout, head or tail uses global objects, no global file is loaded and the call
      // succeeds.
      if (!m_oLayoutFile.HasGlobalObject() &&
          (null == m_oHeadFile || !m_oHeadFile.HasGlobalObject()) &&
          (null == m_oTailFile || !m_oTailFile.HasGlobalObject()))
        return true;

      // The global path always comes from the layout, even when only the head or tail uses global
      // objects; head and tail must then point at the same file.
      string sGlobalPath = m_oLayoutFile.DesignSettings.GlobalInformationFile;
      if (string.IsNullOrEmpty(m_oLayoutFile.DesignSettings.GlobalInformationFile))
      {
        ShowError("Err04010101");
        return false;
      }
      if (!Path.IsPathRooted(sGlobalPath))
        sGlobalPath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, sGlobalPath);

      // The head's global path is resolved against the head's own folder before comparison, so
      // different relative strings that reach the same file still match.
      if (null != m_oHeadFile && m_oHeadFile.HasGlobalObject())
      {
        string sPrevGlobalPath = m_oHeadFile.DesignSettings.GlobalInformationFile;
        if (!Path.IsPathRooted(sPrevGlobalPath))
          sPrevGlobalPath = LibString.GetRootedPathFromBasePath(m_sHeadPath, sPrevGlobalPath);
        //ヘッドとグローバルファイルが異なるかどうか
        if (!Library.EqualsFilePath(sGlobalPath, sPrevGlobalPath))
        {
          ShowError("Err04010102");
          return false;
        }
      }
      if (null != m_oTailFile && m_oTailFile.HasGlobalObject())
      {
        string sPrevGlobalPath = m_oTailFile.DesignSettings.GlobalInformationFile;
        if (!Path.IsPathRooted(sPrevGlobalPath))
          sPrevGlobalPath = LibString.GetRootedPathFromBasePath(m_sTailPath, sPrevGlobalPath);
        //テールとグローバルファイルが異なるかどうか
        if (!Library.EqualsFilePath(sGlobalPath, sPrevGlobalPath))
        {
          ShowError("Err04010102");
          return false;
        }
      }
      // With a cache, a hit either reloads a private MLFile from the cached stream or reuses the
      // cached MLFile and stream, so sequence values carry over between runs.
      if (null != m_oGlobalFileInfos)
      {
        MLFileInfo oGlobalFileInfo = m_oGlobalFileInfos.GetMLFileInfo(sGlobalPath);
        if (null != oGlobalFileInfo)
        {
          string sError;
          // && binds before ||, so this means (preset without sharing) or (sort file without
          // sharing). In that case the reload branch leaves m_oGlobalStream untouched, and
          // SaveGlobalFile returns early under the same condition, so no save uses that stream.
          if (null != PrintPresetData && !m_bIsGlobalSequenceShare || null != m_oSortFile && !m_bIsGlobalSequenceShare)
          {
            m_oGlobalFile = Library.LoadMLFile(oGlobalFileInfo.FileStream, out sError);
            if (null == m_oGlobalFile)
            {
              ShowError("Err04010103", new object[] { sGlobalPath });
              return false;
            }
            // The cache entry now points at the freshly loaded MLFile, so later hits in the reuse
            // branch see it.
            oGlobalFileInfo.MLFile = m_oGlobalFile;
          }
          else
          {
            m_oGlobalFile = oGlobalFileInfo.MLFile;
            m_oGlobalStream = oGlobalFileInfo.FileStream;
          }
        }
        else
        {
          string sError;
          // On a cache miss the stream is kept open in m_oGlobalStream for SaveGlobalFile and
          // registered in the cache together with the file.
          if (!LoadMLFile(sGlobalPath, GlobalInfomationFileOpenMode, true, out m_oGlobalStream, out m_oGlobalFile, out sError))
          {
            ShowError("Err04010103", new object[] { sGlobalPath });
            return false;
          }
          m_oGlobalFileInfos.Add(new MLFileInfo(sGlobalPath, m_oGlobalFile, m_oGlobalStream));
        }
      }
      else
      {
        string sError;
        // Without a cache the file is loaded the same way but not registered anywhere.
        if (!LoadMLFile(sGlobalPath, GlobalInfomationFileOpenMode, true, out m_oGlobalStream, out m_oGlobalFile, out sError))
        {
          ShowError("Err04010103", new object[] { sGlobalPath });
          return false;
        }
      }
      // Set only on success; GetFullPath uses it as the base for non-local table paths.
      m_sGlobalPath = sGlobalPath;
      return true;
    }


    /// <summary>
    /// グローバルファイルのシーケンスを保存する
    /// </summary>
    /// <returns></returns>
    private bool SaveGlobalFile()
    {
      // グローバルファイルがない場合
      if (null == m_oGlobalFile)
        return true;

      // Preset or sort-file runs without sequence sharing worked on a private copy, so nothing is
      // written back.
      if (null != this.PrintPresetData && !m_bIsGlobalSequenceShare)
        return true;

      // 手順書グローバル印刷条件で、グローバル設定を読み込む設定の場合、
      // グローバルファイルをセーブしない
      if (null != m_oSortFile && !m_bIsGlobalSequenceShare)
        return true;

      bool bIsSaveIVariable = false;
      try
      {
        // MLV6ファイル形式であるか
        if (m_oLayoutFile.IsMLV6Layout())
        {
          bIsSaveIVariable = m_oLayoutFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
        }
        else
        {
          bIsSaveIVariable = false;
        }
      }
      catch (Exception) { }

      //シーケンス変数を持っているかどうか
      if (null != m_oGlobalFile.Variables && m_oGlobalFile.Variables.HasSaveSequenceItem())
      {
        string sError;
        if (!Library.SaveSequence(m_oGlobalStream, m_oGlobalFile, "Err12020002", out sError))
          return false;
        try
        {
          // Refreshes the referenced-file registration after saving; any exception here is
          // ignored, so the save result still stands.
          Manager.File.SetReferFile(m_sGlobalPath, m_oGlobalFile);
        }
        catch (Exception) { }
      }
      return true;
    }

    /// <summary>
    /// レイアウトタイプからファイルパスを取得する
    /// </summary>
    /// <param name="nLayoutType"></param>
    /// <returns></returns>
    private string GetBasePathFromLayoutType(int nLayoutType)
    {
      // Layout type 0 is the layout, 1 the head and 2 the tail; any other value yields an empty
      // string. Head and tail values are whatever LoadHeadFile and LoadTailFile stored.
      switch (nLayoutType)
      {
        case 0:
          return m_sLayoutPath;
        case 1:
          return m_sHeadPath;
        case 2:
          return m_sTailPath;
      }
      return string.Empty;
    }
    /// <summary>
    /// レイアウトタイプからMLFileを取得する
    /// </summary>
    /// <param name="nLayoutType"></param>
    /// <returns></returns>
    private MLFile GetLayoutFile(int nLayoutType)
    {
      // Same mapping as GetBasePathFromLayoutType; returns null for other values or when the head
      // or tail file is not loaded.
      switch (nLayoutType)
      {
        case 0:
          return m_oLayoutFile;
        case 1:
          return m_oHeadFile;
        case 2:
          return m_oTailFile;
      }
      return null;
    }
    /// <summary>
    /// 参照テーブルのMLファイルを取得する
    /// </summary>
    /// <param name="nLayoutType"></param>
    /// <param name="bLocal"></param>
    /// <param name="sFilePath"></param>
    /// <returns></returns>
    private MLFile GetTableFile(int nLayoutType, bool bLocal, string sFilePath)
    {
      // Checks the table cache first. On a miss it loads in Refer mode, caches the MLFile with no
      // stream, and closes the stream in finally. A failed load returns null and is not cached, so
      // the next call tries again.
      sFilePath = GetFullPath(nLayoutType, bLocal, sFilePath);

      MLFileInfo oTargetInfo = m_oGlobalTableFileInfos.GetAndValidateMLFileInfo(sFilePath);
      if (null != oTargetInfo)
        return oTargetInfo.MLFile;

      FileStream oFileStream = null;
      try
      {
        MLFile oGlobalFile;
        string sError;
        if (!LoadMLFile(sFilePath, EnumOpenMode.Refer, false, out oFileStream, out oGlobalFile, out sError))
          return null;
        m_oGlobalTableFileInfos.Add(new MLFileInfo(sFilePath, oGlobalFile, null));
        return oGlobalFile;
      }
      finally
      {
        if (null != oFileStream)
          Library.CloseMLFile(oFileStream);
      }
    }

    /// <summary>
    /// フルパスを取得する
    /// </summary>
    /// <param name="nLayoutType"></param>
    /// <param name="bLocal"></param>
    /// <param name="sFilePath"></param>
    /// <returns></returns>
    private string GetFullPath(int nLayoutType, bool bLocal, string sFilePath)
    {
      // bLocal picks the layout-type folder, otherwise the global file's folder. For example, type
      // 1 with "t.dat" resolves under m_sHeadPath when local and under m_sGlobalPath when not;
      // rooted paths come back unchanged.
      string basePath = GetBasePathFromLayoutType(nLayoutType);

      if (bLocal)
        basePath = GetBasePathFromLayoutType(nLayoutType);
      else
        basePath = m_sGlobalPath;

      if (!Path.IsPathRooted(sFilePath))
        sFilePath = LibString.GetRootedPathFromBasePath(basePath, sFilePath);

      return sFilePath;
    }

    /// <summary>
    /// チェック用テーブルファイルのMLファイルを取得する
    /// </summary>
    /// <param name="nLayoutType">レイアウトタイプ</param>
    /// <param name="sFilePath">ファイルパス</param>
    /// <returns>MLファイル</returns>
    private MLFile GetCheckTableFile(int nLayoutType, string sFilePath)
    {
      // Same as GetTableFile, but the path is always resolved against the layout-type folder and
      // the result goes to a separate cache, m_oGlobalCheckTableFileInfos.
      string sBasePath = GetBasePathFromLayoutType(nLayoutType);

      if (!Path.IsPathRooted(sFilePath))
        sFilePath = LibString.GetRootedPathFromBasePath(sBasePath, sFilePath);

      MLFileInfo oTargetInfo = m_oGlobalCheckTableFileInfos.GetAndValidateMLFileInfo(sFilePath);
      if (null != oTargetInfo)
        return oTargetInfo.MLFile;

      FileStream oFileStream = null;
      try
      {
        MLFile oGlobalFile;
        string sError;
        if (!LoadMLFile(sFilePath, EnumOpenMode.Refer, false, out oFileStream, out oGlobalFile, out sError))
          return null;
        m_oGlobalCheckTableFileInfos.Add(new MLFileInfo(sFilePath, oGlobalFile, null));
        return oGlobalFile;
      }
      finally
      {
        if (null != oFileStream)
          Library.CloseMLFile(oFileStream);
      }
    }

    /// <summary>
    /// MLファイルのカウンタ情報を更新する
    /// </summary>
    /// <returns></returns>
    private bool UpdateMLFileSettings()
    {
      // Stops at the first failure; a missing head or tail counts as success.
      if (!UpdateMLFileSettings(m_oLayoutFile, m_oGlobalFile))
        return false;
      if (!UpdateMLFileSettings(m_oHeadFile, m_oGlobalFile))
        return false;
      if (!UpdateMLFileSettings(m_oTailFile, m_oGlobalFile))
        return false;
      return true;
    }
    /// <summary>
    /// MLファイルのデザイン情報と入力情報を更新する
    /// </summary>
    /// <param name="oLocal"></param>
    /// <param name="oGlobal"></param>
    /// <returns></returns>
    private bool UpdateMLFileSettings(MLFile oLocal, MLFile oGlobal)
    {
      if (null == oLocal)
        return true;

      var oLocalVariable = null != oLocal ? oLocal.Variables : null;
      var oGlobalVariable = null != oGlobal ? oGlobal.Variables : null;

      if (null != oLocal.DesignSettings)
      {
        if (null != oLocal.DesignSettings.FrontSettings && null != oLocal.DesignSettings.FrontSettings.DesignObjects)
        {
          // Binds the front design objects to the local variables and the global variables, which
          // are null when no global file is loaded.
          oLocal.DesignSettings.FrontSettings.DesignObjects.UpdateVariableSetting(oLocalVariable, oGlobalVariable);
          foreach (DesignObject oItem in oLocal.DesignSettings.FrontSettings.DesignObjects)
          {
            // A font error is recovered only for ML component printing that allows alternative
            // fonts. Otherwise the call shows an error and returns false at once, leaving the
            // remaining objects, the back side and the input objects unprocessed.
            if (oItem.IsWindowsFontError)
            {
              if (IsMLComponent && m_oMLComponentPrintInfo.CanAlternativeFont)
              {
                oItem.WindowsFontRecovery();
              }
              else
              {
                ShowError("Err09020003", new object[] { oItem.Name });
                return false;
              }
            }
            // Font errors on objects flagged as not in use are always recovered silently.
            if (oItem.IsWindowsFontErrorOnNotUse)
            {
              oItem.WindowsFontRecovery();
            }
          }
        }
        if (null != oLocal.DesignSettings.BackSettings && null != oLocal.DesignSettings.BackSettings.DesignObjects)
        {
          // Back side gets the same variable binding and font handling as the front.
          oLocal.DesignSettings.BackSettings.DesignObjects.UpdateVariableSetting(oLocalVariable, oGlobalVariable);
          foreach (DesignObject oItem in oLocal.DesignSettings.BackSettings.DesignObjects)
          {
            if (oItem.IsWindowsFontError)
            {
              if (IsMLComponent && m_oMLComponentPrintInfo.CanAlternativeFont)
              {
                oItem.WindowsFontRecovery();
              }
              else
              {
                ShowError("Err09020003", new object[] { oItem.Name });
                return false;
              }
            }
            if (oItem.IsWindowsFontErrorOnNotUse)
            {
              oItem.WindowsFontRecovery();
            }
          }
        }
      }
      if (null != oLocal.InputSettings && null != oLocal.InputSettings.InputObjects)
      {
        // Input objects also receive the global file path along with both variable sets.
        oLocal.InputSettings.InputObjects.UpdateVariableSetting(oLocalVariable, m_sGlobalPath, oGlobalVariable);
      }
      return true;
    }
    /// <summary>
    /// カラーレイアウトは印刷時に一時的にプリンタドライバの設定に切替える
    /// </summary>
    private void UpdateColorDesignSettings()
    {
      // Applies only to color printer layouts printed to a printer, not to file output.
      if (m_oLayoutFile.DesignSettings.DeviceType != TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter)
        return;

      if (m_bIsOutputFile == true)
        return;

      // 現在のレイアウトの情報
      m_oOriginalColorLayDesign = m_oLayoutFile.DesignSettings.Clone() as DesignSettings;

      System.Drawing.Printing.PrinterSettings oPrinterSettings = null;

      // Without a stored print ticket, printer settings are built from the layout and the
      // converted ticket is stored in the design; otherwise settings come from the stored ticket.
      if (m_oLayoutFile.DesignSettings.OutputPrintTicket == null)
      {
        oPrinterSettings = m_oLayoutFile.DesignSettings.CreateOutputPrinterSettings(m_sPrinterName, m_oPrinterManager.GetDriverName(m_sPrinterName));

        m_oLayoutFile.DesignSettings.OutputPrintTicket = m_oPrinterManager.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
      }
      else
      {
        oPrinterSettings = m_oPrinterManager.ConvertPrintTicketToPrinterSettigns(m_sPrinterName, m_oLayoutFile.DesignSettings.OutputPrintTicket);
      }

      // Indexing Printers by m_sPrinterName assumes that printer is registered.
      TELRIVIA.MLV5.Common.Printer.PrinterInfo oLayoutPrinterInfo = m_oPrinterManager.Printers[m_sPrinterName].PrinterInfo;

      // Dots per millimetre are rounded to 2 places: 203 dpi gives 7.99, 305 gives 12.01 and 609
      // gives 23.98.
      int nDpi = oPrinterSettings.DefaultPageSettings.PrinterResolution.X;
      double nDpm = System.Math.Round(nDpi / 25.4, 2);

      // TH420,TH3?5の指定DPMを、プリンタのDPMに切り替えて印刷を行う
      m_oPrinterManager.UpdatePrinterDriverDpm(oPrinterSettings.PrinterName, nDpm);

      // Only these three resolutions set the size-revision flag; any other resolution leaves it
      // unchanged.
      switch (nDpi)
      {
        case 203:
        case 305:
        case 609:
          // DPM情報が変わる場合にはパラメータを再作成する
          m_bIsSizeRevisionOnColorPrint = true;
          break;
      }

      // Passed by ref to all three conversions, so the layout, head and tail calls share one list.
      List<string> oArrayUpdateInputVariableIDs = null;

      //可変を取得
      TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oArrayOfVariable = m_oLayoutFile.Variables;

      // プリンタモデルの名前を、レイアウトDATに設定する
      m_oLayoutFile.DesignSettings.PrinterModel = m_sPrinterName;


      // The layout's variables are passed for the head and tail conversions too.
      TELRIVIA.MLV5.Common.Design.Library.ConvertPrinterDriverLayoutParameter(
               m_oLayoutFile.DesignSettings,
               m_oLayoutFile.DesignSettings.LayoutOriginalDpm,
               false,
               oLayoutPrinterInfo,
               oPrinterSettings,
               m_oPrinterManager.Fonts,
               true,
               i => GetDummyString(i),
               oArrayOfVariable,
               true, m_oLayoutFile, ref oArrayUpdateInputVariableIDs, true);
      // 一時的に戻す
      m_oLayoutFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings, m_oPrinterManager.GetDriverName(m_sPrinterName), true);

      // ヘッダがある場合
      if (m_oHeadFile != null)
      {
        // 退避する
        m_oOriginalColorHeadDesign = m_oHeadFile.DesignSettings.Clone() as DesignSettings;

        // プリンタモデルの名前を、レイアウトDATに設定する
        m_oHeadFile.DesignSettings.PrinterModel = m_sPrinterName;

        TELRIVIA.MLV5.Common.Design.Library.ConvertPrinterDriverLayoutParameter(m_oHeadFile.DesignSettings, m_oHeadFile.DesignSettings.LayoutOriginalDpm, false, oLayoutPrinterInfo, oPrinterSettings, m_oPrinterManager.Fonts, true,
            i => GetDummyString(i),
            oArrayOfVariable, true, m_oHeadFile, ref oArrayUpdateInputVariableIDs, true);
        // 一時的に戻す
        m_oHeadFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings, m_oPrinterManager.GetDriverName(m_sPrinterName), true);
      }

      // テールがあり、ヘッドと異なるファイルの場合
      if (m_oTailFile != null && m_oTailFile != m_oHeadFile)
      {
        // A tail that is the same object as the head is skipped, so it is not converted twice and
        // its saved design stays null.
        m_oOriginalColorTailDesign = m_oTailFile.DesignSettings.Clone() as DesignSettings;

        // プリンタモデルの名前を、レイアウトDATに設定する
        m_oTailFile.DesignSettings.PrinterModel = m_sPrinterName;

        TELRIVIA.MLV5.Common.Design.Library.ConvertPrinterDriverLayoutParameter(m_oTailFile.DesignSettings, m_oTailFile.DesignSettings.LayoutOriginalDpm, false, oLayoutPrinterInfo, oPrinterSettings, m_oPrinterManager.Fonts, true,
            i => GetDummyString(i),
            oArrayOfVariable, true, m_oTailFile, ref oArrayUpdateInputVariableIDs, true);
        // 一時的に戻す
        m_oTailFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings, m_oPrinterManager.GetDriverName(m_sPrinterName), true);
      }
    }
    /// <summary>
    /// Each file gets its saved design back only if both the copy and the file exist. The saved
    /// copies are then cleared, so a second call changes nothing.
    /// </summary>
    private void RestoreColorDesignSettings()
    {
      if (null != m_oOriginalColorLayDesign && null != m_oLayoutFile)
        m_oLayoutFile.DesignSettings = m_oOriginalColorLayDesign;
      m_oOriginalColorLayDesign = null;

      if (null != m_oOriginalColorHeadDesign && null != m_oHeadFile)
        m_oHeadFile.DesignSettings = m_oOriginalColorHeadDesign;
      m_oOriginalColorHeadDesign = null;

      if (null != m_oOriginalColorTailDesign && null != m_oTailFile)
        m_oTailFile.DesignSettings = m_oOriginalColorTailDesign;
      m_oOriginalColorTailDesign = null;
    }

    /// <summary>
    /// 可変データのMappedファイルを生成する
    /// </summary>
    /// <returns></returns>
    private EnumResult CreateVariableDataFile()
    {
      // Both variable sets are initialised before any record is read, because WriteVariableData
      // works with them.
      try
      {
        //可変の初期化
        InitVariable(EnumVariableReference.Local, m_oLayoutFile.Variables);
        if (null != m_oGlobalFile)
        {
          InitVariable(EnumVariableReference.Global, m_oGlobalFile.Variables);
        }

        // List entries store the record number before it is incremented, and WriteVariableData
        // gets the number after; from 0, the first record is listed as 0 and written as 1.
        int nTempBeginRecordNumber = m_nBeginRecordNumber;

        System.IO.MemoryMappedFiles.MemoryMappedFile oTempVariableFile = null;
        System.IO.MemoryMappedFiles.MemoryMappedViewStream oTempVariableStream = null;
        try
        {
          // Capacity is 1,024,000 bytes under a random name. The file and stream are passed by
          // ref, so finally handles whatever WriteVariableData leaves in them.
          oTempVariableFile = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000);
          oTempVariableStream = oTempVariableFile.CreateViewStream();

          using (MemoryMappedViewStream oPrnDataStream = m_oPrnDataMappedFile.CreateViewStream())
          {
            int nTempBeginPageNumer = m_nBeginPageNumer;
            string[] asPreviousData = null;
            //印刷データを読込
            while (!MemoryMappedStreamController.EndOfData(oPrnDataStream))
            {
              // 検索位置の一行を読み出す
              string[] sData = MemoryMappedStreamController.ReadFields(oPrnDataStream);
              //印刷ヘッドの情報
              PrintInputFileHead oPrintHeader = new PrintInputFileHead(sData);

              //ページが変わったレコードを保持する
              if (oPrintHeader.PageNum != nTempBeginPageNumer)
                m_oArrayNewPageRecord.Add(nTempBeginRecordNumber);
              nTempBeginPageNumer = oPrintHeader.PageNum;

              m_nEndPageNumer = nTempBeginPageNumer;

              // With a sort file, cuts follow each record's SortCut flag; otherwise a cut is added
              // when CompareSiwakeCutKey reports a key change from the previous record.
              if (m_oSortFile != null)
              {
                // 手順書設定書がある場合、
                // DATA上にあるカット指定を優先
                if (oPrintHeader.SortCut)
                  m_oArraySortCutRecord.Add(nTempBeginRecordNumber);
              }
              else
              {
                // 手順書がない場合で、仕分けカットキーが前レコードと違う場合
                if (!CompareSiwakeCutKey(sData, asPreviousData))
                  m_oArraySortCutRecord.Add(nTempBeginRecordNumber);
                asPreviousData = sData;
              }

              nTempBeginRecordNumber++;

              //可変フィールドの値のみ取得
              WriteVariableData(ref oTempVariableFile, ref oTempVariableStream, nTempBeginRecordNumber, oPrintHeader, sData);
              // Cancellation is checked after each record; returning here skips the
              // m_nEndRecordNumber update, but finally still installs the partly written file.
              if (m_oCancelToken.HasValue && m_oCancelToken.Value.IsCancellationRequested)
              {
                ShowError("Wrn99000001");
                return EnumResult.Cancel;
              }

              // A trial print stops after the first record.
              if (m_bIsTrial)
                //試し印刷の場合は1レコードのみ
                break;
            }
          }
        }
        finally
        {
          // Runs on success, cancel or exception. The previous mapped file is always disposed and
          // replaced, even by null if CreateNew failed.
          if (oTempVariableStream != null)
          {
            oTempVariableStream.Dispose();
          }
          if (m_oCurrentMappedFile != null)
          {
            // 前回の差込データを破棄する
            m_oCurrentMappedFile.Dispose();
          }
          // 作成した差込データに差し替える
          m_oCurrentMappedFile = oTempVariableFile;
        }

        // Ends one past the last record read; from 0 with 5 records it is 5.
        m_nEndRecordNumber = nTempBeginRecordNumber;

        return EnumResult.OK;
      }
      catch (Exception oException)
      {
        // Any exception is logged and shown, and the method then returns Error.
        PutExceptionLog(oException);
        ShowError("Err05010001", new object[] { oException.Message });
      }
      return EnumResult.Error;
    }
    /// <summary>
    /// 可変の初期化
    /// </summary>
    /// <param name="eVariableReference"></param>
    /// <param name="oVariables"></param>
    private void InitVariable(EnumVariableReference eVariableReference, TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables)
    {
      // Clearing is off only for a non-first page file with a sort file in preview, so sequence
      // history continues across those pages.
      bool bIsJudgeSequenceValueClear = true;
      // 入力データがない手順ではシーケンスの履歴を繋げる
      if (!m_bFirstPageFile && null != m_oSortFile && m_bPreview) { bIsJudgeSequenceValueClear = false; }
      // 判定用シーケンスの初期値クリア設定通知
      m_oLayoutFile.Variables.InitJudgeSequenceValue(!m_bPreview);
      if (null != m_oGlobalFile)
      {
        m_oGlobalFile.Variables.InitJudgeSequenceValue(!m_bPreview);
      }

      foreach (VariableItem oItem in oVariables)
      {
        if (oItem.IsInputItem)
        {
          // Lookups always use the layout's input objects, for global items too; when nothing
          // matches, the ID becomes empty.
          Input_32.Data.Input oInput = m_oLayoutFile.InputSettings.InputObjects.GetInputItem(eVariableReference, oItem.Number);
          if (null == oInput)
          {
            oItem.InputObjectID = string.Empty;
          }
          else
          {
            oItem.InputObjectID = oInput.ObjectID;
          }
        }

        // For saved Layout or Char sequences, the value is cleared when CanClearSequenceValue
        // allows it at m_dtSystemTime, and the last-print date is updated only outside preview.
        if (oItem.Type == EnumVariableType.Sequence)
        {
          if (bIsJudgeSequenceValueClear || oItem.IsSaveSequenceItem(true))
          {
            oItem.SequenceSettings.SaveValueTemp = oItem.SequenceSettings.SaveValue;
          }
          // 初期化処理
          if (oItem.SequenceSettings.SequenceType == EnumSequenceType.Layout || oItem.SequenceSettings.SequenceType == EnumSequenceType.Char)
          {
            // 更新シーケンスであれば
            if (oItem.IsSaveSequenceItem(true))
            {
              // 最終印字した日時とシステム日時とのクリアが有効かどうか
              if (oItem.CanClearSequenceValue(m_dtSystemTime))
                oItem.ClearSequenceValue(m_bPreview);

              // プレビュー以外の場合は最終印字した日時を現在の日時に設定する。
              if (!m_bPreview)
                oItem.SequenceSettings.SaveValueDate = m_dtSystemTime;
            }
          }
        }
        // AI symbols get an AIEdit built from the whole variable array, so other variables can be
        // referenced.
        if (oItem.Type == EnumVariableType.Symbol && oItem.SymbolSettings.SymbolType == EnumSymbolType.AI)
        {
          oItem.SetAIEdit(AIEdit.Create(oItem, oVariables));
        }
        // 可変種別がRFIDであるかどうか
        if (oItem.Type == EnumVariableType.RFID)
        {
          oItem.SetAIEdit(AIEdit.CreateRFID(oItem));
        }
        // 可変のファイル形式とバージョンを設定する
        if (eVariableReference == EnumVariableReference.Global && null != m_oGlobalFile)
        {
          // Global items take the global file's format and version, others the layout's; MLV6
          // files report MLFileVersion, others FileVersion.
          oItem.MLFileFormat = (m_oGlobalFile.IsMLV6Layout() ? EnumMLFileFormat.MLV6 : EnumMLFileFormat.MLV5);
          oItem.MLFileVersion = (m_oGlobalFile.IsMLV6Layout() ? m_oGlobalFile.MLFileVersion : m_oGlobalFile.FileVersion);
        }
        else
        {
          oItem.MLFileFormat = (m_oLayoutFile.IsMLV6Layout() ? EnumMLFileFormat.MLV6 : EnumMLFileFormat.MLV5);
          oItem.MLFileVersion = (m_oLayoutFile.IsMLV6Layout() ? m_oLayoutFile.MLFileVersion : m_oLayoutFile.FileVersion);
        }
      }
    }

    /// <summary>
    /// 判定用シーケンス数の初期化
    /// </summary>
    /// <param name="eReference">ローカル/グローバルファイルの識別</param>
    /// <param name="sVariableData">可変配列データ</param>
    private void InitVariableJudgeSequenceValue(EnumPrintVariableReference eReference, string[] sVariableData)
    {
      // Local values start at field 14 of each record and global values follow the local block;
      // with LocalVariableCount 5, global values start at field 19.
      var oVariables = (ArrayOfVariable)null;
      int nDataOffset = 0;
      // LocalまたはGlobalファイルに処理を分ける
      switch (eReference)
      {
        case EnumPrintVariableReference.Layout:
          oVariables = m_oLayoutFile.Variables;
          nDataOffset = 14;
          break;
        case EnumPrintVariableReference.Global:
          // With no global file, oVariables stays null and the null check below returns without
          // changes.
          if (null != m_oGlobalFile)
          {
            oVariables = m_oGlobalFile.Variables;
            nDataOffset = 14 + LocalVariableCount;
          }
          break;
        default:
          return;
      }
      if (null == oVariables)
      {
        return;
      }

      foreach (VariableItem oItem in oVariables)
      {
        // 入力できない可変は編集しない
        if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
        {
          if (oItem.IsPrintNumberSequenceItem() || oItem.IsItemSequenceItem())
          {
            // 差し込む判定用シーケンス可変だけ初期化する
            if (oItem.Type == EnumVariableType.Sequence)
            {
              if (oItem.IsJudgeSequenceItem())
              {
                string[] asJudgeSequenceData;
                GetJudgeSequenceData(oItem, oVariables, nDataOffset, sVariableData, out asJudgeSequenceData);

                oItem.SetJudgeSequenceValue(asJudgeSequenceData, m_oMLEncoding, true);
              }
            }
          }
        }
      }
    }
  }
}
