/*
 * Prints preset records and edits their printer and print-adjust settings, for either the open
 * layout file or a sorted layout depending on the application's operation mode. A print start
 * checks the licence and builds parallel lists of target records and copy counts. It then stores a
 * PrintArgs in a single slot guarded by m_oLockObject and pulses the one long-lived STA worker
 * thread that Initialize creates. The worker runs PrintPresetLayout and posts a PrintResult to the
 * UI dispatcher, where PrintThreadCompleted reports errors, clears printer jobs after a cancel and
 * resets the running state. PrintPresetStart and PrintCancel share m_oCancelTokenSource, so a
 * cancel reaches the job that started most recently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Threading;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Error;
using TELRIVIA.MLV5.Common.Error.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Print
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

  /// <summary>
  /// Owns the background print thread and the cancel token for the job in progress, and routes
  /// printer selection and print-adjust work by operation mode.
  /// </summary>
  public class Manager : TELRIVIA.MLV5.Common.Print.ManagerBase
  {
    /// <summary>
    /// Raised by UpdatePrintStatus each time the running state changes: once when a job is handed
    /// to the worker, and once when its completion has been handled.
    /// </summary>
    public event PrintStatusChangedEventHandler PrintStatusChanged;

    #region 場域定義

    /// <summary>
    /// Monitor object for the hand-off of m_oPrintArgs; DoWork waits on it and PrintPresetStart
    /// pulses it, both only while holding the lock.
    /// </summary>
    private readonly object m_oLockObject = new object();
    /// <summary>
    /// Written only by UpdatePrintStatus. It is true from a successful PrintPresetStart until the
    /// finally block of PrintThreadCompleted.
    /// </summary>
    private bool m_bIsRun;
    /// <summary>
    /// Created once per successful Initialize and never joined; it loops forever inside DoWork.
    /// </summary>
    private Thread m_oPrintThread;
    /// <summary>
    /// Replaced on every PrintPresetStart after the previous instance is disposed. PrintCancel
    /// signals whichever instance is current.
    /// </summary>
    private CancellationTokenSource m_oCancelTokenSource;
    /// <summary>
    /// Single pending-job slot: null means nothing is waiting. DoWork takes the value and sets it
    /// back to null; a newer start overwrites it.
    /// </summary>
    private PrintArgs m_oPrintArgs;

    #endregion

    #region 屬性定義

    public bool IsRun
    {
      get { return m_bIsRun; }
    }

    #endregion

    #region 初始化變數

    /// <summary>
    /// IsInitialized stays false until Initialize has both run the base initialisation and started
    /// the print thread.
    /// </summary>
    public Manager()
    {
      IsInitialized = false;
    }

    #endregion

    #region 初始化函式

    /// <summary>
    /// If base initialisation fails, no worker thread is created and false is returned with the
    /// base error text. Each successful call starts one worker.
    /// </summary>
    public override bool Initialize(out string sError)
    {
      if (!base.Initialize(out sError))
      {
        return false;
      }

      CreatePrintThread();

      IsInitialized = true;

      return true;
    }

    #endregion

    #region 公用函式

    /// <summary>
    /// Only the two preset maintenance modes are supported; any other operation mode throws
    /// InvalidOperationException.
    /// </summary>
    public EnumResult SelectPrinter()
    {
      switch (MLPresetMaintenance.Manager.App.OperationMode)
      {
        case App.EnumOperationMode.PresetLayoutMaintenance:
          return SelectLayoutPrinter();
        case App.EnumOperationMode.PresetSortMaintenance:
          return SelectSortedLayoutPrinter();
        default:
          throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// Uses the same mode dispatch as SelectPrinter: the open layout file in layout mode, the
    /// sorted layout file in sort mode.
    /// </summary>
    public EnumResult SetPrintAdjust()
    {
      switch (MLPresetMaintenance.Manager.App.OperationMode)
      {
        case App.EnumOperationMode.PresetLayoutMaintenance:
          return SetLayoutPrintAdjust();
        case App.EnumOperationMode.PresetSortMaintenance:
          return SetSortedLayoutPrintAdjust();
        default:
          throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// Test printing covers the selected records, each with its own copy count and input check.
    /// </summary>
    public EnumResult PrintTestStart()
    {
      return PrintPresetStart(EnumPrintType.PrintTest);
    }

    /// <summary>
    /// Dump printing covers every non-new record, one copy each, with no input check.
    /// </summary>
    public EnumResult PrintDumpStart()
    {
      return PrintPresetStart(EnumPrintType.PrintDump);
    }

    /// <summary>
    /// Prepares a print in stages, and any failing stage returns before the next one runs. It
    /// commits or posts pending edits, checks the licence to set IsTrial, collects the target
    /// records, then fills one quantity per record. Failures show their own message and return
    /// Error. On success both out lists have the same length.
    /// </summary>
    public EnumResult GetPrintTarget(EnumPrintType PrintType,
      out bool IsTrial, out List<object> PrintTargetRecords,
      out List<int> PrintTargetQuantities)
    {
      // IsTrial starts true and is cleared only by the licence branches that allow full printing.
      IsTrial = true;

      PrintTargetRecords = new List<object>();
      PrintTargetQuantities = new List<int>();

      EnumResult enResult;

      // A dump can be aborted by a failed commit of the focused edit. The other print types only
      // post the editor and go on regardless.
      if (PrintType == EnumPrintType.PrintDump)
      {
        enResult = MLPresetMaintenance.Manager.Preset.CommitEditingFocusedData();
        if (enResult != EnumResult.OK)
        {
          return enResult;
        }
      }
      else
      {
        MLPresetMaintenance.Manager.Preset.PostEditor();
      }

      // The licence is checked again on every print. The window title is refreshed afterwards so
      // that it shows the current licence state.
      EnumOperateEdition enAuthenticateSerchResult =
        MLPresetMaintenance.Manager.App.AuthorizeLicense(false);

      MLPresetMaintenance.Manager.Window.UpdateMainWindowTitle();

      // With an online licence outside a started trial, a trial edition prints in full unless
      // local-printer use has expired. In that case it prints as trial after a warning. Any
      // edition that is neither print-capable nor trial is refused.
      if (MLPresetMaintenance.Manager.App.IsOnlineLicense && !MLPresetMaintenance.Manager.App.IsStartTrial)
      {
        if (AuthenticateBase.IsPrintOperateEdition(enAuthenticateSerchResult))
        {
          IsTrial = false;
        }
        else if (AuthenticateBase.IsTrialEdition(enAuthenticateSerchResult))
        {
          if (MLPresetMaintenance.Manager.App.IsLicenseExpiredLocalPrinter)
          {
            IsTrial = true;

            Controls.MessageBoxBase.ShowWarnningLevelMessage(
                Common.Print.StringResource.MessageBoxText.AuthenticateLocalPrintNotAllow,
                MessageBoxButton.OK,
                null,
                "#AppName#");
          }
          else
          {
            IsTrial = false;
          }
        }
        else
        {
          Controls.MessageBoxBase.ShowWarnningLevelMessage(
              Common.Print.StringResource.MessageBoxText.AuthenticateNotAllow,
              MessageBoxButton.OK,
              null,
              "#AppName#");

          return EnumResult.Error;
        }
      }
      else
      {
        // Otherwise a trial edition always prints as trial, after a warning. An edition that is
        // neither print-capable nor trial is refused.
        if (AuthenticateBase.IsPrintOperateEdition(enAuthenticateSerchResult))
        {
          IsTrial = false;
        }
        else if (AuthenticateBase.IsTrialEdition(enAuthenticateSerchResult))
        {
          IsTrial = true;

          Controls.MessageBoxBase.ShowWarnningLevelMessage(
              Common.Print.StringResource.MessageBoxText.AuthenticateTrial,
              MessageBoxButton.OK,
              null,
              "#AppName#");
        }
        else
        {
          Controls.MessageBoxBase.ShowWarnningLevelMessage(
              Common.Print.StringResource.MessageBoxText.AuthenticateNotAllow,
              MessageBoxButton.OK,
              null,
              "#AppName#");

          return EnumResult.Error;
        }
      }

      IEnumerable<PresetRecord> oRecords = null;

      // Test prints and manual previews use the selection, dumps use the whole record list. None
      // and any other value throw InvalidOperationException.
      switch (PrintType)
      {
        case EnumPrintType.PrintTest:
        case EnumPrintType.PreviewManual:
          oRecords = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.SelectedRecords;
          break;

        case EnumPrintType.PrintDump:
          oRecords = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.PresetRecords;
          break;

        case EnumPrintType.None:
        default:
          throw new InvalidOperationException();
      }

      // Null entries and records still flagged as new are dropped. The query runs only when ToList
      // is called below.
      IEnumerable<object> oTargetRecords = from oRecord in oRecords
                                           where oRecord != null && oRecord.IsStatusNew == false
                                           select (object)oRecord;
      if (oTargetRecords != null)
      {
        PrintTargetRecords = oTargetRecords.ToList();
      }

      // For example, a selection that holds only new records leaves the list empty, so the user is
      // warned and nothing is printed.
      if (PrintTargetRecords == null || PrintTargetRecords.Count < 1)
      {
        Controls.MessageBoxBase.ShowWarnningLevelMessage(
            Common.Print.StringResource.MessageBoxText.PrintTargetEmpty,
            MessageBoxButton.OK,
            null,
            "#AppName#");

        return EnumResult.Error;
      }

      // Stays null until the first record whose computed quantity is below 1. The notice is then
      // shown once, and that record and every later one like it get 1 copy without further
      // prompts. Example: computed quantities 3, 0, 0 give the list 3, 1, 1 and a single message.
      int? iQuantityEmptyHandle = null;

      foreach (object oPrintTarget in PrintTargetRecords)
      {
        if (PrintType == EnumPrintType.PrintDump)
        {
          PrintTargetQuantities.Add(1);
        }
        else
        {
          // The query above selected only PresetRecord objects, so this cast yields the record.
          PresetRecord oRecord = oPrintTarget as PresetRecord;
          FieldSettings oFieldSettings = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FieldSettings;
          string sCodePageName = MLPresetMaintenance.Manager.File.MLFile.CodePageName;
          ArrayOfInputObject oInputObjects = MLPresetMaintenance.Manager.File.MLFile.InputSettings.InputObjects;
          bool bIsInputVersion6 = MLPresetMaintenance.Manager.File.IsMLFileVersionAtLeast(6, Common.App.EnumMLFileFormat.MLV6);

          // 計算列印份數
          int iPrintQuantity = PresetRecordBase.GetPrintQuantity(
            oFieldSettings, oRecord.InputValues, sCodePageName, oInputObjects, bIsInputVersion6);
          if (iPrintQuantity < 1)
          {
            if (iQuantityEmptyHandle == null)
            {
              Controls.MessageBoxBase.ShowInformationLevelMessage(
                  Common.Preset.StringResource.MessageBoxText.PrintEmptyQuantityAsSingle,
                  MessageBoxButton.OK,
                  null,
                  "#AppName#");

              iQuantityEmptyHandle = 1;
            }

            iPrintQuantity = (int)iQuantityEmptyHandle;
          }

          // 記錄
          PrintTargetQuantities.Add(iPrintQuantity);

          // 輸入檢查
          int iRecordIndex = 0;

          // Outside page view the index is the record's 1-based position in the full record list:
          // a record at list index 4 gets 5. In page view, or when the record is not in the list,
          // 0 is passed.
          if (!MLPresetMaintenance.Manager.Preset.IsPageView())
          {
            int iPresetRecordIndex = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.PresetRecords.IndexOf(oRecord);
            iRecordIndex = (iPresetRecordIndex == -1) ? 0 : iPresetRecordIndex + 1;
          }

          string sErrorMessage = null;
          Common.Input.Data.Input oInputErrorInput = null;
          string sInputErrorColumnName = null;

          // The first record that fails its check stops the whole loop. Its quantity has already
          // been added, so the lists may be partly filled when Error is returned.
          if (!MLPresetMaintenance.Manager.Input.CheckInputData(
            MLPresetMaintenance.Manager.File.MLFile, MLPresetMaintenance.Manager.File.GlobalFile, oFieldSettings, oRecord.InputValues,
            DateTime.Now, iRecordIndex, // iRecordIndex: 1 base
            out sErrorMessage, out oInputErrorInput, out sInputErrorColumnName))
          {
            Controls.MessageBoxBase.ShowWarnningLevelMessage(
                sErrorMessage,
                MessageBoxButton.OK,
                null,
                "#AppName#");

            // Marks the failing input on that record so the user can find and correct it.
            MLPresetMaintenance.Manager.Preset.DoInputCheckError(MLPresetMaintenance.Manager.File.MLFile, oInputErrorInput, oRecord);

            return EnumResult.Error;
          }

          if (oRecord != null)
          {
            // A record that passes has any earlier input-error mark cleared.
            MLPresetMaintenance.Manager.Preset.ClearInputCheckError(oRecord);
          }
        }
      }

      return EnumResult.OK;
    }

    /// <summary>
    /// Decides whether a printer cancel is possible and reports the printer name and device type of
    /// the focused record's layout. A running print allows it even without a layout. A running
    /// preview never does. In any other state it depends on whether the layout's default printer is
    /// valid. The defaults are an empty name and TelriviaPrinter.
    /// </summary>
    public bool PrintCancelCanExecute(out string PrinterCaption, out EnumDeviceType DeviceType)
    {
      PrinterCaption = string.Empty;
      DeviceType = EnumDeviceType.TelriviaPrinter;

      if (MLPresetMaintenance.Manager.Preset == null)
      {
        return false;
      }

      if (MLPresetMaintenance.Manager.Preset.PresetDataViewModel == null)
      {
        return false;
      }

      if (MLPresetMaintenance.Manager.App == null)
      {
        return false;
      }

      switch (MLPresetMaintenance.Manager.App.OperationMode)
      {
        case App.EnumOperationMode.PresetLayoutMaintenance:
        case App.EnumOperationMode.PresetSortMaintenance:
          break;

        default:
          return false;
      }

      bool bReturn = false;

      // Any status other than these two leaves bReturn false, so only a valid printer can enable
      // cancel.
      switch (MLPresetMaintenance.Manager.App.ApplicationStatus)
      {
        case App.EnumApplicationStatus.RunningPrint:
          bReturn = true;
          break;

        case App.EnumApplicationStatus.RunningPreview:
          return false;
      }

      MLFile oLayoutFile = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFile;
      if (oLayoutFile == null)
      {
        // With no focused layout the caption stays empty, so PrintCancel will then stop with Error
        // even while a print is running.
        return bReturn;
      }

      PrinterCaption = oLayoutFile.DefaultPrinter;
      DeviceType = oLayoutFile.DesignSettings.DeviceType;

      // A valid default printer enables cancel in any status that passed the checks above.
      if (MLPresetMaintenance.Manager.Print.IsValidPrinter(PrinterCaption, DeviceType))
      {
        return true;
      }

      return bReturn;
    }

    /// <summary>
    /// While a job is running this only signals its token, and the confirmation and printer-job
    /// clearing happen later in PrintThreadCompleted when the run ends with Cancel. Otherwise it
    /// asks the user, then clears the job on the focused layout's printer directly. The second
    /// argument to CancelPrintJob is true for TelriviaPrinter and false for ColorPrinter.
    /// </summary>
    public EnumResult PrintCancel()
    {
      // 取消連續列印
      if ((m_oCancelTokenSource != null) &&
        (MLPresetMaintenance.Manager.App.ApplicationStatus == App.EnumApplicationStatus.RunningPrint))
      {
        m_oCancelTokenSource.Cancel();
        return EnumResult.OK;
      }

      string sPrinterCaption; EnumDeviceType enDeviceType;

      // 取得目前選擇的印表機
      if (!PrintCancelCanExecute(out sPrinterCaption, out enDeviceType))
      {
        return EnumResult.Error;
      }

      // An empty printer name returns Error without showing a message.
      if (string.IsNullOrEmpty(sPrinterCaption))
      {
        return EnumResult.Error;
      }

      // Device types other than these two return OK without contacting the printer.
      switch (enDeviceType)
      {
        case EnumDeviceType.TelriviaPrinter:

          // 直接傳送三指令
          if (Controls.MessageBoxBase.ShowWarnningLevelMessage(
            Common.Print.StringResource.MessageBoxText.GetSendCancelPrompt(sPrinterCaption),
            MessageBoxButton.OKCancel,
            null,
            "#AppName#") != MessageBoxResult.OK)
          {
            return EnumResult.Cancel;
          }

          // 取消
          if (PrintJob.CancelPrintJob(sPrinterCaption, true) != PrintJob.EnumClearResult.OK)
          {
            Controls.MessageBoxBase.ShowErrorLevelMessage(
                Common.Print.StringResource.MessageBoxText.SendCancelFailed,
                MessageBoxButton.OK,
                null,
                "#AppName#");

            return EnumResult.Error;
          }

          break;

        case EnumDeviceType.ColorPrinter:

          // 取消工作
          if (Controls.MessageBoxBase.ShowWarnningLevelMessage(
            Common.Print.StringResource.MessageBoxText.GetCancelJobPrompt(sPrinterCaption),
            MessageBoxButton.OKCancel,
            null,
            "#AppName#") != MessageBoxResult.OK)
          {
            return EnumResult.Cancel;
          }

          // 取消
          if (PrintJob.CancelPrintJob(sPrinterCaption, false) != PrintJob.EnumClearResult.OK)
          {
            Controls.MessageBoxBase.ShowErrorLevelMessage(
                Common.Print.StringResource.MessageBoxText.CancelJobFailed,
                MessageBoxButton.OK,
                null,
                "#AppName#");

            return EnumResult.Error;
          }

          break;
      }

      return EnumResult.OK;
    }

    #endregion

    #region 私用函式

    /// <summary>
    /// Edits printer selection for the layout file open in the main window, passing no reference
    /// file. If the settings were newly created, the printing info is detached from the layout
    /// afterwards. After success the editing flag, command states, status-bar driver name and
    /// preview are refreshed in that order. Exceptions are reported and turned into Error.
    /// </summary>
    private EnumResult SelectLayoutPrinter()
    {
      try
      {
        //
        // 來源
        //
        string sLayoutFilePath = MLPresetMaintenance.Manager.File.FilePath;
        MLFile oLayoutFile = MLPresetMaintenance.Manager.File.MLFile;

        // 取得要處理的檔案設定檔
        bool isNewPrintSettings;

        MLFileSettings oLayoutSettings =
          MLPresetMaintenance.Manager.File.GetMLFileSettings(oLayoutFile, sLayoutFilePath, out isNewPrintSettings);

        // 選取印表機
        EnumResult enSelectResult = SelectLayoutPrinter(
          true, sLayoutFilePath, oLayoutFile,
          false, false, false, // 未執行過設定
          false,               // Referidno設定專用
          oLayoutSettings, null);

        if (enSelectResult != EnumResult.OK)
        {
          return enSelectResult;
        }

        //
        // 保存
        //

        if (isNewPrintSettings)
        {
          // 取出列印資訊
          EnumResult enResult = MLPresetMaintenance.Manager.File.DetachPrintingInfo(oLayoutFile, sLayoutFilePath, out _);
          if (enResult != EnumResult.OK)
          {
            return enResult;
          }
        }

        // 更新IsEditing屬性
        MLPresetMaintenance.Manager.File.UpdateIsEditingMLFile();
        MLPresetMaintenance.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
        MLPresetMaintenance.Manager.Window.SetStatusBarDriverName();
        MLPresetMaintenance.Manager.Preview.OnModifyLayoutSetting();

        return EnumResult.OK;

      }
      catch (Exception eException)
      {
        HandleException(eException);

        return EnumResult.Error;
      }
    }

    /// <summary>
    /// Same flow for the sorted layout file, with the main layout file passed as the reference.
    /// OpenSortedLayout returns the stream and isClose, and together they decide cleanup in
    /// finally. New print settings are detached from the sorted layout. Existing ones are written
    /// back through the open stream instead.
    /// </summary>
    private EnumResult SelectSortedLayoutPrinter()
    {
      FileStream oFS = null;
      bool isClose = true;

      try
      {
        //
        // 目標
        //
        EnumResult enResult = MLPresetMaintenance.Manager.File.OpenSortedLayout(out string sTargetSortFilePath,
          out oFS, out isClose, out MLFile oTargetSortMLFile, out MLFileSettings oTargetSortSettings);
        if (enResult != EnumResult.OK)
        {
          return enResult;
        }

        // 取得要處理的檔案設定檔

        MLFileSettings oTargetLayoutSettings =
          MLPresetMaintenance.Manager.File.GetMLFileSettings(oTargetSortMLFile, sTargetSortFilePath, out bool isNewPrintSettings);

        // 選取印表機
        EnumResult enSelectResult = SelectLayoutPrinter(
          true, sTargetSortFilePath, oTargetSortMLFile,
          false, false, false, // 未執行過設定
          false,               // Referidno設定專用
          oTargetLayoutSettings, MLPresetMaintenance.Manager.File.MLFile);

        if (enSelectResult != EnumResult.OK)
        {
          return enSelectResult;
        }

        //
        // 保存
        //

        // 處理印表機資訊
        if (isNewPrintSettings)
        {
          // 取出列印資訊
          EnumResult enDetach = MLPresetMaintenance.Manager.File.DetachPrintingInfo(
            oTargetSortMLFile, sTargetSortFilePath, out _);

          if (enDetach != EnumResult.OK)
          {
            return enDetach;
          }
        }
        else
        {
          // 保存貨批次排序檔
          EnumResult enSave = MLPresetMaintenance.Manager.File.SaveSortedLayout(oFS, oTargetSortMLFile);
          if (enSave != EnumResult.OK)
          {
            return enSave;
          }
        }

        // 更新IsEditing屬性
        MLPresetMaintenance.Manager.File.SetReferFile(sTargetSortFilePath, oTargetSortMLFile);
        MLPresetMaintenance.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
        MLPresetMaintenance.Manager.Window.SetStatusBarDriverName();
        MLPresetMaintenance.Manager.Preview.OnModifyLayoutSetting();

        return EnumResult.OK;

      }
      catch (Exception eException)
      {
        HandleException(eException);

        return EnumResult.Error;
      }
      finally
      {
        // Runs on every exit path, including early returns and exceptions. The stream is closed
        // only when OpenSortedLayout both opened it and reported that this method should close it.
        if (oFS != null && isClose)
        {
          Common.File.Library.CloseMLFile(oFS);
        }
      }
    }

    /// <summary>
    /// Runs the print-adjust dialog on the open layout file and then refreshes only the editing
    /// flag and the preview.
    /// </summary>
    private EnumResult SetLayoutPrintAdjust()
    {
      try
      {
        //
        // 來源
        //
        string sLayoutFilePath = MLPresetMaintenance.Manager.File.FilePath;
        MLFile oLayoutFile = MLPresetMaintenance.Manager.File.MLFile;

        // 調整套表數量與列印份數
        EnumResult enSelectResult = SetLayoutPrintAdjust(
          true, sLayoutFilePath, oLayoutFile);

        if (enSelectResult != EnumResult.OK)
        {
          return enSelectResult;
        }

        // 更新IsEditing屬性
        MLPresetMaintenance.Manager.File.UpdateIsEditingMLFile();
        MLPresetMaintenance.Manager.Preview.OnModifyLayoutSetting();

        return EnumResult.OK;
      }
      catch (Exception eException)
      {
        HandleException(eException);

        return EnumResult.Error;
      }
    }

    /// <summary>
    /// Unlike SelectSortedLayoutPrinter, this always saves the sorted layout through the open
    /// stream after a successful adjust. The stream is closed in finally under the same isClose
    /// rule.
    /// </summary>
    private EnumResult SetSortedLayoutPrintAdjust()
    {
      FileStream oFS = null;
      bool isClose = true;

      try
      {
        //
        // 目標
        //
        EnumResult enResult = MLPresetMaintenance.Manager.File.OpenSortedLayout(out string sTargetSortFilePath,
          out oFS, out isClose, out MLFile oTargetSortMLFile, out MLFileSettings oTargetSortSettings);

        if (enResult != EnumResult.OK)
        {
          return enResult;
        }

        // 調整套表數量與列印份數
        EnumResult enSelectResult = SetLayoutPrintAdjust(
          true, sTargetSortFilePath, oTargetSortMLFile);

        if (enSelectResult != EnumResult.OK)
        {
          return enSelectResult;
        }

        // 保存貨批次排序檔
        EnumResult enSave = MLPresetMaintenance.Manager.File.SaveSortedLayout(oFS, oTargetSortMLFile);
        if (enSave != EnumResult.OK)
        {
          return enSave;
        }

        // 更新IsEditing屬性
        MLPresetMaintenance.Manager.File.SetReferFile(sTargetSortFilePath, oTargetSortMLFile);
        MLPresetMaintenance.Manager.Preview.OnModifyLayoutSetting();

        return EnumResult.OK;

      }
      catch (Exception eException)
      {
        HandleException(eException);

        return EnumResult.Error;
      }
      finally
      {
        if (oFS != null && isClose)
        {
          Common.File.Library.CloseMLFile(oFS);
        }
      }
    }

    /// <summary>
    /// The worker is single-threaded-apartment because WPF objects may only be created on STA
    /// threads. It is a background thread so it does not keep the process alive at exit.
    /// </summary>
    private void CreatePrintThread()
    {
      m_oPrintThread = new Thread(new ThreadStart(DoWork))
      {
        IsBackground = true
      };
      m_oPrintThread.SetApartmentState(ApartmentState.STA);
      m_oPrintThread.Start();
    }

    /// <summary>
    /// The progress bar, the flag and the event change together. Callers are PrintPresetStart and
    /// PrintThreadCompleted, the latter reached through the dispatcher.
    /// </summary>
    private void UpdatePrintStatus(bool bIsRun)
    {
      MLPresetMaintenance.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsRun;
      m_bIsRun = bIsRun;

      PrintStatusChanged?.Invoke();
    }

    /// <summary>
    /// Hands a job to the worker only after GetPrintTarget succeeds. Any failure there returns its
    /// result before the running state or the token changes.
    /// </summary>
    private EnumResult PrintPresetStart(EnumPrintType PrintType)
    {
      EnumResult enResult = GetPrintTarget(PrintType,
        out bool bIsTrial, out List<object> oPrintTargetRecords,
        out List<int> oPrintTargetQuantities);

      if (enResult != EnumResult.OK)
      {
        return enResult;
      }

      UpdatePrintStatus(true);

      // The old source is disposed before replacement, so PrintCancel can only signal the newest
      // job's token.
      if (m_oCancelTokenSource != null)
      {
        m_oCancelTokenSource.Dispose();
      }

      m_oCancelTokenSource = new CancellationTokenSource();

      PrintArgs oPrintArgs = new PrintArgs()
      {
        CancelToken = m_oCancelTokenSource.Token,
        PrintThreadCompletedEvent = PrintThreadCompleted,
        PrintType = PrintType,
        IsTrial = bIsTrial,
        PrintTargetRecords = oPrintTargetRecords,
        PrintTargetQuantities = oPrintTargetQuantities
      };

      // PulseAll must be called while holding the lock. It wakes DoWork if it is waiting, and
      // otherwise the worker finds the args the next time it checks the slot.
      lock (m_oLockObject)
      {
        m_oPrintArgs = oPrintArgs;
        Monitor.PulseAll(m_oLockObject);
      }

      return EnumResult.OK;
    }

    /// <summary>
    /// Runs for the life of the process on the one STA thread made by CreatePrintThread. Each pass
    /// waits for a pulse from PrintPresetStart, prints the PrintArgs it finds, and then posts the
    /// outcome to the UI dispatcher. The lock is held only while waiting for and taking the
    /// PrintArgs, and is released before printing.
    /// </summary>
    private void DoWork()
    {
      // The worker copies the UI thread's cultures so text and formats it produces match the UI
      // language.
      Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
      Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

      while (true)
      {
        // A job started while another is still printing waits in m_oPrintArgs until that one
        // ends. UpdatePrintStatus(true) and IsRun exist so callers can hold back new starts until
        // the current job ends.
        PrintArgs oPrintArgs;
        lock (m_oLockObject)
        {
          while (m_oPrintArgs == null)
          {
            Monitor.Wait(m_oLockObject);
          }
          // The args are cleared once taken, so that finished record lists are not held by this
          // manager while it sits idle.
          oPrintArgs = m_oPrintArgs;
          m_oPrintArgs = null;
        }

        {
          // If PrintPresetLayout throws, this instance is sent as it is, with Exception set and
          // Result left at its default.
          PrintResult oPrintResult = new PrintResult();

          try
          {
            // 開始時間
            DateTime dtStartTime = DateTime.Now;

            // 結束時間
            DateTime dtEndTime = dtStartTime;

            // 是否需要顯示列印順序畫面（0=不需，1=需要，2=由列印順序設定決定）
            EnumShowPrintPrompt enShowPrintPrompt = EnumShowPrintPrompt.Always;

            // Start and end times are the same instant, taken once before the run.
            PrintPresetLayout oPrintPresetLayout = new PrintPresetLayout(
              oPrintArgs.CancelToken,
              oPrintArgs.PrintTargetRecords, oPrintArgs.PrintTargetQuantities,
              dtEndTime, dtStartTime, true, // print
              false, // real-time
              oPrintArgs.IsTrial,
              enShowPrintPrompt);

            EnumResult enResult = oPrintPresetLayout.Run();

            oPrintResult = new PrintResult()
            {
              Result = enResult
            };
          }
          catch (Exception eException)
          {
            oPrintResult.Exception = eException;
          }
          finally
          {
            // PrintPresetStart always sets this to PrintThreadCompleted.
            if (oPrintArgs.PrintThreadCompletedEvent != null)
            {
              // BeginInvoke marshals the result to the UI thread without blocking. The worker
              // therefore returns to Wait before the message boxes are shown.
              Application.Current.Dispatcher.BeginInvoke(
                oPrintArgs.PrintThreadCompletedEvent, oPrintResult);
            }

            // Runs after every job, whether it ended normally or threw, before the loop waits
            // again.
            LibSystemResource.ReleaseUIElementOnBackgroundSTA();
          }
        }
      }
    }

    /// <summary>
    /// Runs on the UI thread. A caught exception takes precedence over the result code. Its finally
    /// block always resets the running state, including on every early return.
    /// </summary>
    private void PrintThreadCompleted(PrintResult e)
    {
      try
      {
        if (e == null)
        {
          return;
        }

        // 顯示攔截的Exception
        if (e.Exception != null)
        {
          HandleException(e.Exception, false);

          // An exception with no message gets the generic print-error text, and otherwise its
          // message is shown.
          if (string.IsNullOrEmpty(e.Exception.Message))
          {
            Controls.MessageBoxBase.ShowWarnningLevelMessage(
                Common.Print.StringResource.MessageBoxText.PrintError,
                MessageBoxButton.OK,
                null,
                "#AppName#");
          }
          else
          {
            Controls.MessageBoxBase.ShowWarnningLevelMessage(
                Common.Print.StringResource.MessageBoxText.GetPrintException(e.Exception.Message),
                MessageBoxButton.OK,
                null,
                "#AppName#");
          }

          return;
        }

        switch (e.Result)
        {
          case EnumResult.OK:
            break;

          // An Error result shows a message only when the error manager holds a latest item. Its
          // description and code are shown.
          case EnumResult.Error:

            // 印表機錯誤（Error? & Warning）
            if (MLPresetMaintenance.Manager.Error != null && MLPresetMaintenance.Manager.Error.HasError)
            {
              ErrorItem oErrorItem = MLPresetMaintenance.Manager.Error.GetErrorItemLatest();
              if (oErrorItem != null)
              {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(
                    string.Format(Common.Print.StringResource.MessageBoxText.PrintErrorWithCode, oErrorItem.Description, oErrorItem.Code),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
              }
            }

            break;

          // When a run ends with Cancel, the job on the focused layout's printer is cleared as
          // well. The boolean result of PrintCancelCanExecute is not used; only its printer name
          // and device type are.
          case EnumResult.Cancel:

            // 取消印表機上的工作
            string sPrinterCaption; EnumDeviceType enDeviceType;
            PrintCancelCanExecute(out sPrinterCaption, out enDeviceType);

            if (!MLPresetMaintenance.Manager.Print.IsValidPrinter(sPrinterCaption, enDeviceType))
            {
              return;
            }

            // True is passed only for TelriviaPrinter, the same value PrintCancel uses for that
            // device type.
            bool sendLock = true;

            switch (enDeviceType)
            {
              case EnumDeviceType.TelriviaPrinter:
                sendLock = true;
                break;

              default:
                sendLock = false;
                break;
            }

            PrintJob.CancelPrintJob(sPrinterCaption, sendLock);

            break;
        }
      }
      finally
      {
        UpdatePrintStatus(false);
      }
    }

    #endregion

    #region 内部類別

    /// <summary>
    /// Everything one print job needs, built on the caller's thread and read only by the worker
    /// after hand-off.
    /// </summary>
    private class PrintArgs
    {
      // 取消
      public CancellationToken CancelToken { get; set; }

      // 完成事件
      public PrintThreadCompletedEvent PrintThreadCompletedEvent { get; set; }

      // 列印模式
      public EnumPrintType PrintType { get; set; }

      // 是否是試用版
      public bool IsTrial { get; set; }

      // 列印目標
      public List<object> PrintTargetRecords { get; set; }

      // 列印份數
      public List<int> PrintTargetQuantities { get; set; }
    }

    /// <summary>
    /// Typed delegate so Dispatcher.BeginInvoke can call PrintThreadCompleted with the PrintResult
    /// as its single argument.
    /// </summary>
    private delegate void PrintThreadCompletedEvent(PrintResult e);

    /// <summary>
    /// Outcome of one worker run. A non-null Exception means the run threw; otherwise Result holds
    /// what PrintPresetLayout.Run returned.
    /// </summary>
    private class PrintResult
    {
      public Exception Exception { get; set; }
      public EnumResult Result { get; set; }
    }

    #endregion
  }
}
