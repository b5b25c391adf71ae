/*
 * Runs a two-phase conversion screen: a search fills ConvertList one path at a time through
 * SearchWorker progress reports, and a background run then converts the selected items.
 * ConvertStartExecute checks options and the output folder, opens the run log, writes the run
 * settings and gives every item a status, then calls the base implementation. ConvertWorker_DoWork
 * walks ConvertList, builds one MLFileConverter per selected item with two callbacks,
 * OutPutFileFullPath for output paths and CheckFile for overwrite decisions, and reports Start and
 * end events. ConvertWorker_ProgressChanged turns those reports into item statuses.
 * OutPutFileAction holds the overwrite answer shared across the items of one run.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.IO;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.MLConvert.Data;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.MLConvert.MLConvert.Data;
using TELRIVIA.MLV5.MLConvert.MLConvert.UI.View;


namespace TELRIVIA.MLV5.MLConvert.MLConvert.UI.View
{
    using Manager = TELRIVIA.MLV5.MLConvert.Manager;
    using EnumStatus = TELRIVIA.MLV5.Common.App.EnumStatus;
    using Library = TELRIVIA.MLV5.Common.File.Library;

    /// <summary>
    /// Status, Commands, SearchFolder, m_sSearchBaseFolder, IsApplicationIdle and the worker event
    /// handlers overridden below all come from ConvertBase; this class fills in list handling,
    /// output mapping and logging.
    /// </summary>
    public class ConvertViewModel : ConvertBase
    {
        #region DependencyInfo
        /// <summary>
        /// Registered as a dependency property so the ribbon can bind to it; with no metadata its
        /// value is null until CommandInitialize assigns the command.
        /// </summary>
        public static readonly DependencyProperty SelectAllCommandProperty = DependencyProperty.Register("SelectAllCommand", typeof(RibbonCommand), typeof(ConvertViewModel));
        public RibbonCommand SelectAllCommand
        {
            get { return (RibbonCommand)GetValue(SelectAllCommandProperty); }
            set { SetValue(SelectAllCommandProperty, value); }
        }

        /// <summary>
        /// Same pattern as SelectAllCommand; the constructor assigns it through CommandInitialize.
        /// </summary>
        public static readonly DependencyProperty UnSelectAllCommandProperty = DependencyProperty.Register("UnSelectAllCommand", typeof(RibbonCommand), typeof(ConvertViewModel));
        public RibbonCommand UnSelectAllCommand
        {
            get { return (RibbonCommand)GetValue(UnSelectAllCommandProperty); }
            set { SetValue(UnSelectAllCommandProperty, value); }
        }

        /// <summary>
        /// Chooses between writing results beside each source file (DefaultFolder) and under
        /// OutPutFolder (AssignedFolder). It decides where the run log goes, how OutPutFileFullPath
        /// maps paths, whether CheckOutPutFolder creates a folder and what the start log records.
        /// </summary>
        private EnumOutputType m_eOutPutType = EnumOutputType.DefaultFolder;
        public EnumOutputType OutPutType
        {
            get { return m_eOutPutType; }
            set
            {
                if (m_eOutPutType != value)
                {
                    m_eOutPutType = value;
                    NotifyPropertyChanged("OutPutType");
                    // IsEnableOutputFolder is derived from OutPutType, so its binding must be told
                    // to re-read whenever the type changes.
                    NotifyPropertyChanged("IsEnableOutputFolder");
                }
            }
        }

        /// <summary>
        /// Null until the user enters a folder or a successful search proposes one in
        /// SearchWorker_RunWorkerCompleted. Unlike the other setters, it raises a change notice
        /// even when the value is unchanged.
        /// </summary>
        private string m_sOutPutFolder = null;
        public string OutPutFolder
        {
            get { return m_sOutPutFolder; }
            set
            {
                m_sOutPutFolder = value;
                NotifyPropertyChanged("OutPutFolder");
            }
        }

        /// <summary>
        /// Passed to each MLFileConverter created in ConvertWorker_DoWork and written to the start
        /// log as the internal-data setting.
        /// </summary>
        private bool m_bIsInternalDataConvert = false;
        public bool IsInternalDataConvert
        {
            get { return m_bIsInternalDataConvert; }
            set
            {
                if (m_bIsInternalDataConvert != value)
                {
                    m_bIsInternalDataConvert = value;
                    NotifyPropertyChanged("IsInternalDataConvert");
                }
            }
        }

        /// <summary>
        /// Passed to each MLFileConverter as its last argument and written to the start log as the
        /// preset-data setting.
        /// </summary>
        private bool m_bIsPresetDataConvert = false;
        public bool IsPresetDataConvert
        {
            get { return m_bIsPresetDataConvert; }
            set
            {
                if (m_bIsPresetDataConvert != value)
                {
                    m_bIsPresetDataConvert = value;
                    NotifyPropertyChanged("IsPresetDataConvert");
                }
            }
        }

        /// <summary>
        /// Cleared at each search start and refilled by SearchWorker_ProgressChanged. The
        /// constructor assigns an empty list, so the null checks in the CanExecute methods only
        /// matter if a caller later sets ConvertList to null.
        /// </summary>
        private ArrayOfConvertItem m_oConvertList = null;
        public ArrayOfConvertItem ConvertList
        {
            get { return m_oConvertList; }
            set
            {
                if (m_oConvertList != value)
                {
                    m_oConvertList = value;
                    NotifyPropertyChanged("ConvertList");
                }
            }
        }

        /// <summary>
        /// The remembered overwrite answer for the current run. None means the user is still asked
        /// for each existing output file. CheckFile reads and sets it from the worker thread, and
        /// ConvertStartExecute resets it for each run.
        /// </summary>
        private EnumOutputAction m_sOutPutAction = EnumOutputAction.None;
        public EnumOutputAction OutPutFileAction
        {
            get { return m_sOutPutAction; }
            set
            {
                if (m_sOutPutAction != value)
                {
                    m_sOutPutAction = value;
                    NotifyPropertyChanged("OutPutFileAction");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is enable output folder].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is enable output folder]; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnableOutputFolder
        {
            // True only when the application is idle and results go to an assigned folder; while
            // converting, the folder entry is disabled even in AssignedFolder mode.
            get
            {
                if ((IsApplicationIdle == true) &&
                    (OutPutType == EnumOutputType.AssignedFolder))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Base Function
        /// <summary>
        /// The output type field is set directly, without a change notice. The constructor default
        /// AssignedFolder replaces the field's initial DefaultFolder value.
        /// </summary>
        public ConvertViewModel()
            : base()
        {
            // 作成一覧の初期化
            this.m_oConvertList = new ArrayOfConvertItem();
            // A new screen searches for both MLV4 layout and sort files and descends into
            // subfolders; these base flags are set before CommandInitialize runs.
            base.IsSearchMLV4LayoutFile = true;
            base.IsSearchMLV4SortFile = true;
            base.IsSearchSubFolder = true;
            this.m_eOutPutType = EnumOutputType.AssignedFolder;

            // Runs after the fields above are set, so the commands it builds see an initialized
            // ConvertList.
            this.CommandInitialize();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Args1:IsConverting
        /// </summary>
        public override void OptionExecute(object oParameter)
        {
            Manager.App.EditOption(false);
        }

        /// <summary>
        /// Termes the application.
        /// </summary>
        public override void AplExitExecute(object oParameter)
        {
            Manager.App.Exit();
        }

        /// <summary>
        /// Searches the execute.
        /// </summary>
        /// <param name="oParameter">The o parameter.</param>
        public override void SearchStartExecute(object oParameter)
        {
            // With no folder the method returns before anything is cleared, so the previous list,
            // selections and sort marks stay as they were.
            if (LibString.IsEmpty(SearchFolder))
            {
                return;
            }
            // Sort marks are cleared, list editing is turned off and the list is emptied before
            // the base search starts, so every path reported by the new search lands in an empty
            // list. Editing is turned back on in SearchWorker_RunWorkerCompleted.
            Manager.Window.AllClearMlSortSymbol();
            Manager.Window.EditingChangeConvertList(false);
            ConvertList.Clear();
            base.SearchStartExecute(oParameter);
        }

        /// <summary>
        /// Determines whether this instance [can select all execute].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can select all execute]; otherwise, <c>false</c>.
        /// </returns>
        public bool SelectAllCanExecute()
        {
            // Selecting is allowed only while idle and when the list has at least one item;
            // UnSelectAllCanExecute applies the same two checks.
            if (IsApplicationIdle != true)
            {
                return false;
            }
            if ((ConvertList == null) || (ConvertList.Count <= 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Selects all execute.
        /// </summary>
        /// <param name="oParameter">The o parameter.</param>
        public void SelectAllExecute(object oParameter)
        {
            // Every item is marked, whatever its current state or file type.
            foreach (ConvertItem item in ConvertList)
            {
                item.IsSelect = true;
            }
            // ConvertStartCanExecute depends on item selection, so the start command's enabled
            // state is refreshed by hand after the selection changes.
            ConvertStartCommand.UpdateCanExecute();
        }

        /// <summary>
        /// Determines whether this instance [can un select all execute].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can un select all execute]; otherwise, <c>false</c>.
        /// </returns>
        public bool UnSelectAllCanExecute()
        {
            if (IsApplicationIdle != true)
            {
                return false;
            }
            if ((ConvertList == null) || (ConvertList.Count <= 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uns the select all execute.
        /// </summary>
        /// <param name="oParameter">The o parameter.</param>
        public void UnSelectAllExecute(object oParameter)
        {
            // Every item is cleared, which makes ConvertStartCanExecute return false on its next
            // check.
            foreach (ConvertItem item in ConvertList)
            {
                item.IsSelect = false;
            }
            // Refreshed so the start command becomes disabled now that nothing is selected.
            ConvertStartCommand.UpdateCanExecute();
        }

        /// <summary>
        /// Converts the start can execute.
        /// </summary>
        /// <returns></returns>
        public override bool ConvertStartCanExecute()
        {
            // Requires idle state, a non-empty list and at least one selected item. For example,
            // with three items where only the second is selected, the loop returns true at the
            // second item; with none selected it ends and returns false.
            if (IsApplicationIdle != true)
            {
                return false;
            }
            if ((ConvertList == null) || (ConvertList.Count <= 0))
            {
                return false;
            }
            foreach (ConvertItem item in ConvertList)
            {
                if (item.IsSelect == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the start execute.
        /// </summary>
        /// <param name="oParameter">The o parameter.</param>
        public override void ConvertStartExecute(object oParameter)
        {
            // Options are checked before the output folder; if either check fails the method
            // returns before Status, the log or any item status is touched.
            if (Manager.Convert.CheckOption() == false)
            {
                return;
            }

            if (CheckOutPutFolder() == false)
            {
                return;
            }

            // Status is switched to Convert before any other step of the run, and list editing is
            // turned off until ConvertWorker_RunWorkerCompleted turns it back on.
            base.Status = EnumStatus.Convert;
            Manager.Window.EditingChangeConvertList(false);
            // The overwrite choice is reset to None (ask) on each run, so an apply-to-all answer from the
            // previous run does not carry over.
            this.OutPutFileAction = EnumOutputAction.None;
            // The in-memory log is cleared so the log view at the end shows only this run.
            Manager.Log.Clear();
            string sLogFileFullPath = string.Empty;
            // The log file sits in the output folder for AssignedFolder, otherwise in the search
            // base folder. For example, with output folder D:\V6_data the log is
            // D:\V6_data\MLConvert.log; CheckOutPutFolder has already created that folder if it
            // was missing.
            if (OutPutType == EnumOutputType.AssignedFolder)
            {
                sLogFileFullPath = Path.Combine(this.m_sOutPutFolder, "MLConvert.log");
            }
            else
            {
                sLogFileFullPath = Path.Combine(this.m_sSearchBaseFolder, "MLConvert.log");
            }
            // The auto log is opened before any entry of the run is added and is closed in
            // ConvertWorker_RunWorkerCompleted.
            Manager.Log.InitAutoLog(sLogFileFullPath);
            // The settings entries are written before the ConvertStart entry.
            OutPutConvertStartLog();
            var dtDateTime = DateTime.Now;
            Manager.Log.Add(new LogData()
            {
                Time = dtDateTime,
                EventName = Manager.Convert.GetString("LogFile.ConvertStart"),
            });

            // Every item gets a status before the worker starts. Selected items wait, and
            // unselected ones are marked NotCovered for this run.
            foreach (ConvertItem item in ConvertList)
            {
                if (item.IsSelect == true)
                {
                    item.ConvertStatus = EnumConvertStatus.BeforeConvert;
                }
                else
                {
                    item.ConvertStatus = EnumConvertStatus.NotCovered;
                }
            }
            // The base implementation is called only after every item has a status, so progress
            // reports for the run find items in a known state.
            base.ConvertStartExecute(oParameter);
        }
        #endregion

        #region Function
        /// <summary>
        /// Commands the initialize.
        /// </summary>
        protected override void CommandInitialize()
        {
            // The base commands are created first; the two select commands are then added to the
            // same Commands collection.
            base.CommandInitialize();
            // The execute and can-execute delegates are this class's methods, and
            // FileSearchBase.StatusChangedCommandProperty is passed as the third argument.
            SelectAllCommand = new RibbonCommand(SelectAllExecute, SelectAllCanExecute, FileSearchBase.StatusChangedCommandProperty);
            this.Commands.Add(SelectAllCommand);

            UnSelectAllCommand = new RibbonCommand(UnSelectAllExecute, UnSelectAllCanExecute, FileSearchBase.StatusChangedCommandProperty);
            this.Commands.Add(UnSelectAllCommand);
        }

        /// <summary>
        /// Extends the base notices with AllowEditingSelect and IsEnableOutputFolder;
        /// IsEnableOutputFolder reads IsApplicationIdle, so its binding needs a fresh notice
        /// whenever the idle state changes.
        /// </summary>
        protected override void PropertyNotice()
        {
            base.PropertyNotice();
            NotifyPropertyChanged("AllowEditingSelect");
            NotifyPropertyChanged("IsEnableOutputFolder");
        }

        /// <summary>
        /// Checks the out put folder.
        /// </summary>
        /// <returns></returns>
        private bool CheckOutPutFolder()
        {
            // Gives three outcomes: an empty list or no selected item shows a warning and returns
            // false; an assigned folder that does not exist is created, with a warning and false
            // if that fails; every other case returns true, including DefaultFolder mode and an
            // existing folder.
            bool bRtn = false;
            // 無変換確認メッセージ
            if (ConvertList.Count == 0 || ConvertList.Count(item => item.IsSelect.Equals(true)) == 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    Manager.Convert.GetString("Message.W_NoneConvertList"),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
            }
            // 出力先フォルダチェック
            else if (OutPutType == EnumOutputType.AssignedFolder &&
                        System.IO.Directory.Exists(this.OutPutFolder) == false)
            {
                if (Library.CreateFolder(this.OutPutFolder) == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                        Manager.Convert.GetString("Message.W_OutputFolder"),
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");
                }
                else
                {
                    bRtn = true;
                }
            }
            else
            {
                bRtn = true;
            }

            return bRtn;
        }

        /// <summary>
        /// Outputs the log.
        /// </summary>
        /// <param name="sFileFullPath">The s file full path.</param>
        /// <param name="sConvertStatus">The s convert status.</param>
        private void OutPutLog(string sFileFullPath, string sConvertStatus)
        {
            // A per-file entry is added only when the log level method is anything other than
            // OutFile; with OutFile the method returns without adding an entry.
            if (Manager.App.OptionData.Basic.LogLevelMethod == EnumLogLevelMethod.OutFile)
            {
                return;
            }
            Manager.Log.Add(new LogData() {
                Time = DateTime.Now,
                EventName = sFileFullPath,
                EventType = sConvertStatus
            });
        }

        /// <summary>
        /// Outputs the convert start log.
        /// </summary>
        private void OutPutConvertStartLog()
        {
            // Uses the same OutFile rule as OutPutLog, so the settings entries appear only when
            // per-file entries do.
            if (Manager.App.OptionData.Basic.LogLevelMethod == EnumLogLevelMethod.OutFile)
            {
                return;
            }
            // Every settings entry shares this one timestamp, which keeps them together as a group
            // in the log.
            var dtDateTime = DateTime.Now;
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = Manager.Convert.GetString("LogFile.ConvertInfo")
            });
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = string.Format(
                     Manager.Convert.GetString("LogFile.ConvertFolder"),
                     m_sSearchBaseFolder)
            });
            // The output type is logged by its display string from
            // DisplayStringAttributeMLConvert, not by the enum name.
            string sOutputForderType = DisplayStringAttributeMLConvert.GetEnumDisplayString(typeof(EnumOutputType), OutPutType);
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = string.Format(
                     Manager.Convert.GetString("LogFile.OutPutFolderType"),
                     sOutputForderType)
            });
            // In DefaultFolder mode the output folder line is written with an empty value, because
            // results go beside their sources.
            string sOutPutFolder = string.Empty;
            if (OutPutType == EnumOutputType.AssignedFolder)
            {
                sOutPutFolder = OutPutFolder;
            }
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = string.Format(
                     Manager.Convert.GetString("LogFile.OutPutFolder"),
                     sOutPutFolder)
            });
            // The true and false texts come from separate resource keys, so the log shows
            // localized wording rather than a bool value.
            string sIsInternalDataConvert = string.Empty;
            if (IsInternalDataConvert == true)
            {
                sIsInternalDataConvert = Manager.Convert.GetString("LogFile.IsInternalTrue");
            }
            else
            {
                sIsInternalDataConvert = Manager.Convert.GetString("LogFile.IsInternalFalse");
            }
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = string.Format(
                     Manager.Convert.GetString("LogFile.IsInternalData"),
                     sIsInternalDataConvert)
            });

            // Built the same way as the internal-data line, from the IsPresetTrue and
            // IsPresetFalse resource keys.
            string sIsPresetDataConvert = string.Empty;
            if (IsPresetDataConvert == true)
            {
                sIsPresetDataConvert = Manager.Convert.GetString("LogFile.IsPresetTrue");
            }
            else
            {
                sIsPresetDataConvert = Manager.Convert.GetString("LogFile.IsPresetFalse");
            }
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = string.Format(
                     Manager.Convert.GetString("LogFile.IsPresetData"),
                     sIsPresetDataConvert)
            });

        }

        /// <summary>
        /// This maps a source file to the path its converted result is written to. sBasePath is not
        /// read. In DefaultFolder mode the file stays beside its source. Otherwise it goes under
        /// OutPutFolder at the same relative position.
        /// </summary>
        private string OutPutFileFullPath(string sBasePath,string sFullPath,EnumFileType eFileType)
        {
            // For the listed types, the extension is replaced by the one Library.GetFileExt gives
            // for the type. Other files keep an .mlbakx path as it is; any other path gets "x"
            // appended, so C:\data\a.mlbak becomes C:\data\a.mlbakx.
            if (OutPutType == EnumOutputType.DefaultFolder)
            {
                if (eFileType == EnumFileType.Sort || eFileType == EnumFileType.Layout ||
                    eFileType == EnumFileType.Global || eFileType == EnumFileType.Sort ||
                    eFileType == EnumFileType.Layout || eFileType == EnumFileType.HeadTail)
                {
                    return Path.Combine(Path.GetDirectoryName(sFullPath), Path.GetFileNameWithoutExtension(sFullPath)) + "." + Library.GetFileExt(eFileType);
                }
                if (Path.GetExtension(sFullPath).ToLower() == ".mlbakx")
                {
                    return sFullPath;
                }
                return sFullPath + "x";
            }

            // The source path is made relative to the search base folder and re-rooted under
            // OutPutFolder. For example, with base C:\data, file C:\data\sub\b.mlbak and output
            // D:\out, the helpers give D:\out\sub\b.mlbak, which then becomes D:\out\sub\b.mlbakx.
            string sRelativeFolder = LibString.GetRelativePathFromBaseFolder(m_sSearchBaseFolder, sFullPath);
            string sOutputFile = LibString.GetRootedPathFromBaseFolder(OutPutFolder, sRelativeFolder);
            if (eFileType == EnumFileType.Sort || eFileType == EnumFileType.Layout ||
                eFileType == EnumFileType.Global || eFileType == EnumFileType.Sort ||
                eFileType == EnumFileType.Layout || eFileType == EnumFileType.HeadTail)
            {
                // The same extension rule as in DefaultFolder mode is applied, but here to the
                // re-rooted path.
                sOutputFile = Path.Combine(Path.GetDirectoryName(sOutputFile), Path.GetFileNameWithoutExtension(sOutputFile)) + "." + Library.GetFileExt(eFileType);
            }
            else if (Path.GetExtension(sOutputFile).ToLower() != ".mlbakx")
            {
                sOutputFile += "x";
            }
            // The length test comes first so the Substring call below cannot run past the end of a
            // shorter result.
            if (sOutputFile.Length < OutPutFolder.Length)
            {
                return string.Empty;
            }
            // The result must begin with OutPutFolder's exact characters, compared ordinally and
            // so case-sensitively; any other result gives an empty string instead of a path
            // outside the output folder.
            if (sOutputFile.Substring(0, OutPutFolder.Length) != OutPutFolder.Substring(0, OutPutFolder.Length))
            {
                return string.Empty;
            }
            return sOutputFile;
        }

        /// <summary>
        /// Checks the file.
        /// </summary>
        /// <param name="sFileFullPath">The s file full path.</param>
        /// <returns></returns>
        private EnumOutputAction CheckFile(string sFileFullPath)
        {
            // A target that does not exist yet always gets OverWrite, with no dialog and no change
            // to the stored action.
            if (System.IO.File.Exists(sFileFullPath) == true)
            {
                // The overwrite dialog is shown only while the stored action is still None. Once
                // the user picks an action for all files, that action is returned for every later
                // existing file without asking again.
                if (OutPutFileAction == EnumOutputAction.None)
                {
                    // The dialog fills the OutPutFile passed by reference with the chosen action
                    // and the apply-to-all flag.
                    OutPutFile oOutFile = new OutPutFile();
                    oOutFile.OutPutFileFullPath = sFileFullPath;
                    EnumResult eResult = EnumResult.OK;
                    // CheckFile runs on the worker thread through the converter callback, so the
                    // dialog is marshalled to the UI thread. Dispatcher.Invoke is synchronous, so
                    // the conversion waits until the user answers.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        eResult = Manager.Convert.SetOutPutFile(ref oOutFile);
                    });
                    if (eResult == EnumResult.OK)
                    {
                        // Without the apply-to-all flag, the choice counts for this file only. The
                        // stored action stays None.
                        if (oOutFile.IsOutPutAllFile == true)
                        {
                            OutPutFileAction = oOutFile.OutPutAction;
                        }
                        return oOutFile.OutPutAction;
                    }
                    // Any result other than OK stores Stop. This file and every later existing
                    // file in the run then get Stop.
                    OutPutFileAction = EnumOutputAction.Stop;
                }
            }
            else
            {
                return EnumOutputAction.OverWrite;
            }

            // Reached for an existing file when the stored action is not None, either an earlier
            // apply-to-all answer or Stop set just above, and returns that stored action.
            return OutPutFileAction;
        }

        /// <summary>
        /// Occurs when the background operation has completed, has been canceled or has raised an exception.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        protected override void SearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // List editing is turned back on whether the search succeeded, failed or was
            // cancelled.
            base.SearchWorker_RunWorkerCompleted(sender, e);
            Manager.Window.EditingChangeConvertList(true);

            if (e.Error == null)
            {
                try
                {
                    // A sibling folder named V6_ plus the base folder's name is proposed as the
                    // output folder; for example, C:\work\data gives C:\work\V6_data. This
                    // replaces any folder already entered.
                    DirectoryInfo oDirectory1 = new DirectoryInfo(m_sSearchBaseFolder);
                    DirectoryInfo oDirectory2 = oDirectory1.Parent;
                    OutPutFolder = Path.Combine(oDirectory2.FullName, "V6_" + oDirectory1.Name);
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Handles the ProgressChanged event of the SearchWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressChangedEventArgs"/> instance containing the event data.</param>
        protected override void SearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The search reports each found path as a string in UserState; reports with any other
            // payload are ignored.
            string sFileFullPath = e.UserState as string;
            if (sFileFullPath != null)
            {
                ConvertList.AddItem(sFileFullPath);
            }
        }

        /// <summary>
        /// Occurs when the background operation has completed, has been canceled or has raised an exception.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        protected override void ConvertWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The base completion handling runs first, then the ConvertEnd entry is added while
            // the auto log opened in ConvertStartExecute is still open.
            base.ConvertWorker_RunWorkerCompleted(sender, e);
            var dtDateTime = DateTime.Now;
            Manager.Log.Add(new LogData() {
                Time = dtDateTime,
                EventName = Manager.Convert.GetString("LogFile.ConvertEnd")
            });
            // The log view is shown before the auto log is closed and before list editing is
            // turned back on.
            Manager.Log.ViewModel.ShowLog();
            Manager.Log.CloseAutoLog();
            Manager.Window.EditingChangeConvertList(true);
        }

        /// <summary>
        /// Handles the ProgressChanged event of the ConvertWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressChangedEventArgs"/> instance containing the event data.</param>
        protected override void ConvertWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports without a ConvertProgress payload are ignored.
            ConvertProgress oProgress = e.UserState as ConvertProgress;
            if (oProgress == null)
            {
                return;
            }
            switch (oProgress.Status)
            {
                // 開始
                case EnumProgressStatus.Start:
                    // Start marks the item as Converting and moves grid focus to it, so the row
                    // being worked on follows the run.
                    oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.Converting;
                    Manager.Window.SetGridFocus(oProgress.ConvertItem);
                    break;
                // 正常終了
                case EnumProgressStatus.EndOK:
                    {
                        oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedOK;
                    }
                    break;
                // スキップ/強制終了
                case EnumProgressStatus.EndError:
                    {
                        // For every end-with-error report the detail text is set first, built from
                        // the cause and the converter's message, before the status is chosen.
                        oProgress.ConvertItem.StatusDetail = Manager.Convert.GetStatusDetailString(
                            oProgress.ErrorCause, oProgress.ConvertErrorMessage);
                        switch (oProgress.ErrorCause)
                        {
                            // I_ causes map to ConvertedInfo, W_ causes to ConvertedWarn and E_
                            // causes to ConvertedError. For example, W_ReferPath sets
                            // ConvertedWarn and E_FileSave sets ConvertedError.
                            case EnumProgressErrorCause.I_Skip:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
                                break;
                            case EnumProgressErrorCause.I_SkipHeadTail:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
                                break;
                            case EnumProgressErrorCause.I_Cancel:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
                                break;
                            case EnumProgressErrorCause.W_ReferPath:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_ReferFileOpen:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_ReferConvert:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_ReferFileSave:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_InternalPath:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_InternalFileOpen:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_InternalConvert:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_InternalFileSave:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_PresetPath:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_PresetFileOpen:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_PresetConvert:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_PresetFileSave:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            case EnumProgressErrorCause.W_Parameter:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                                break;
                            // エラー時の終了
                            case EnumProgressErrorCause.E_SelectPrinter:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            case EnumProgressErrorCause.E_RelatedLayout:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            case EnumProgressErrorCause.E_OutPathError:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            case EnumProgressErrorCause.E_FileOpen:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            case EnumProgressErrorCause.E_Convert:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            case EnumProgressErrorCause.E_FileSave:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            case EnumProgressErrorCause.E_Exception:
                                oProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                                break;
                            // Causes not listed leave the item's status as it was, which is
                            // Converting after the Start report.
                            default:
                                break;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the DoWork event of the ConvertWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        protected override void ConvertWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker thread takes the UI thread's culture so culture-dependent work on it,
            // such as formatting and text lookups, matches the UI.
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
            // Only a BackgroundWorker sender can report progress; any other sender ends the run
            // with no item touched.
            BackgroundWorker oBackGroundWork = sender as BackgroundWorker;
            if (oBackGroundWork == null)
            {
                return;
            }

            // One ConvertedFiles instance is shared by every converter created in this run.
            ConvertedFiles oConvertedFiles = new ConvertedFiles();
            ConvertProgress oProgress = null;
            // バックグランドスレート起動
            foreach (ConvertItem item in ConvertList)
            {
                // Unselected items are skipped here; ConvertStartExecute has already marked them
                // NotCovered.
                if (item.IsSelect == true)
                {
                    OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsStart.log"));
                    oProgress = new ConvertProgress();
                    oProgress.ConvertItem = item;
                    oProgress.Status = EnumProgressStatus.Start;
                    // The same ConvertProgress object is reported again at the item's end, with
                    // its Status and cause changed.
                    oBackGroundWork.ReportProgress(0, oProgress);

                    // The converter calls back through these two delegates for output paths and
                    // overwrite decisions; the CheckFile callback can block this thread while the
                    // overwrite dialog is open.
                    Func<string,string,EnumFileType, string> funcOutputFileFullPath = (string sBasePath, string sFullPath ,EnumFileType eFileType ) =>
                    {
                        return OutPutFileFullPath(sBasePath,sFullPath,eFileType);
                    };
                    Func<string, EnumOutputAction> funcOutPutAction = (String sFileFullPath) =>
                    {
                        return CheckFile(sFileFullPath);
                    };

                    MLFileConverter oMLFileConverter = new MLFileConverter(
                        oBackGroundWork,
                        Manager.App.OptionData,
                        funcOutputFileFullPath,
                        funcOutPutAction,
                        IsInternalDataConvert,
                        oConvertedFiles,
                        IsPresetDataConvert);
                    EnumConvertResult eResult = EnumConvertResult.OK;
                    // Only Sort items go through ConvertSortFile. Every other file type is
                    // converted as a layout.
                    if (item.FileType == TELRIVIA.MLV5.Common.MLConvert.EnumFileType.Sort)
                    {
                        eResult = oMLFileConverter.ConvertSortFile(item.FileFullPath);
                    }
                    else
                    {
                        eResult = oMLFileConverter.ConvertLayoutFile(item.FileFullPath, "");
                    }
                    // On success the log records the mapped output path. Sort items use the Sort
                    // mapping, and every other item uses the Layout mapping whatever its actual
                    // file type.
                    if (eResult == EnumConvertResult.OK)
                    {
                        if (item.FileType == TELRIVIA.MLV5.Common.MLConvert.EnumFileType.Sort)
                        {
                            OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsEnd.log",
                                OutPutFileFullPath(oProgress.ConvertItem.FileFullPath, oProgress.ConvertItem.FileFullPath, EnumFileType.Sort)));
                        }
                        else
                        {
                            OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsEnd.log",
                                OutPutFileFullPath(oProgress.ConvertItem.FileFullPath, oProgress.ConvertItem.FileFullPath, EnumFileType.Layout)));
                        }
                        oProgress.Status = EnumProgressStatus.EndOK;
                        oBackGroundWork.ReportProgress(0, oProgress);
                    }
                    else
                    {
                        // Stop and Cancel both end the whole run with e.Cancel set. Selected items
                        // after this one are left with the BeforeConvert status set in ConvertStartExecute.
                        if (eResult == EnumConvertResult.Stop)
                        {
                            OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsStop.log"));
                            oProgress.Status = EnumProgressStatus.EndError;
                            oProgress.ErrorCause = EnumProgressErrorCause.I_Cancel;
                            oBackGroundWork.ReportProgress(0, oProgress);
                            e.Cancel = true;
                            return;
                        }
                        else if (eResult == EnumConvertResult.Skip)
                        {
                            // IsConverted picks the log text: StsSkip when the converter reports
                            // no conversion, StsSkipAuto when it does.
                            if (oMLFileConverter.IsConverted == false)
                            {
                                OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsSkip.log"));
                            }
                            else
                            {
                                OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsSkipAuto.log"));
                            }
                            oProgress.Status = EnumProgressStatus.EndError;
                            oProgress.ErrorCause = EnumProgressErrorCause.I_Skip;
                            oBackGroundWork.ReportProgress(0, oProgress);
                            continue;
                        }
                        else if (eResult == EnumConvertResult.SkipHeadTail)
                        {
                            // Unlike Skip, this branch has no continue, but it is the last
                            // statement in the loop body, so the loop moves on to the next item
                            // all the same.
                            OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsSkipHeadTail.log"));
                            oProgress.Status = EnumProgressStatus.EndError;
                            oProgress.ErrorCause = EnumProgressErrorCause.I_SkipHeadTail;
                            oBackGroundWork.ReportProgress(0, oProgress);
                        }
                        else if (eResult == EnumConvertResult.Cancel)
                        {
                            OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsStop.log"));
                            oProgress.Status = EnumProgressStatus.EndError;
                            oProgress.ErrorCause = EnumProgressErrorCause.I_Cancel;
                            oBackGroundWork.ReportProgress(0, oProgress);
                            e.Cancel = true;
                            return;
                        }
                        else if (eResult == EnumConvertResult.Error)
                        {
                            // The detail text is built once and used only by the error log lines
                            // below.
                            var strDetail = Manager.Convert.GetStatusDetailString(
                                oMLFileConverter.ProgressErrorCause, oMLFileConverter.ConvertErrorMessage);
                            switch (oMLFileConverter.ProgressErrorCause)
                            {
                                // Warning causes still log the normal end entry with the output
                                // path, as on success.
                                case EnumProgressErrorCause.W_ReferPath:
                                case EnumProgressErrorCause.W_ReferFileOpen:
                                case EnumProgressErrorCause.W_ReferConvert:
                                case EnumProgressErrorCause.W_ReferFileSave:
                                case EnumProgressErrorCause.W_InternalPath:
                                case EnumProgressErrorCause.W_InternalFileOpen:
                                case EnumProgressErrorCause.W_InternalConvert:
                                case EnumProgressErrorCause.W_InternalFileSave:
                                case EnumProgressErrorCause.W_PresetPath:
                                case EnumProgressErrorCause.W_PresetFileOpen:
                                case EnumProgressErrorCause.W_PresetConvert:
                                case EnumProgressErrorCause.W_PresetFileSave:
                                case EnumProgressErrorCause.W_Parameter:
                                    if (item.FileType == TELRIVIA.MLV5.Common.MLConvert.EnumFileType.Sort)
                                    {
                                        OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsEnd.log",
                                            OutPutFileFullPath(oProgress.ConvertItem.FileFullPath, oProgress.ConvertItem.FileFullPath, EnumFileType.Sort)));
                                    }
                                    else
                                    {
                                        OutPutLog(item.FileFullPath, Manager.Convert.GetString("StsEnd.log",
                                            OutPutFileFullPath(oProgress.ConvertItem.FileFullPath, oProgress.ConvertItem.FileFullPath, EnumFileType.Layout)));
                                    }
                                    break;
                                // These error causes log StsError with the detail text.
                                // E_Exception and any cause not listed, such as E_Convert, add no
                                // log entry here, but all of them are still reported below.
                                case EnumProgressErrorCause.E_SelectPrinter:
                                case EnumProgressErrorCause.E_RelatedLayout:
                                case EnumProgressErrorCause.E_OutPathError:
                                case EnumProgressErrorCause.E_FileOpen:
                                case EnumProgressErrorCause.E_FileSave:
                                    OutPutLog(oProgress.ConvertItem.FileFullPath, Manager.Convert.GetString("StsError.log", strDetail));
                                    break;
                                case EnumProgressErrorCause.E_Exception:
                                    break;
                            }
                            // The converter's cause and message are copied onto the progress
                            // object so ConvertWorker_ProgressChanged can set the status and
                            // detail text from them.
                            oProgress.Status = EnumProgressStatus.EndError;
                            oProgress.ErrorCause = oMLFileConverter.ProgressErrorCause;
                            oProgress.ConvertErrorMessage = oMLFileConverter.ConvertErrorMessage;
                            oBackGroundWork.ReportProgress(0, oProgress);
                            continue;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Carries one item's progress as the ReportProgress UserState; ErrorCause and
        /// ConvertErrorMessage are set only for EndError reports.
        /// </summary>
        private class ConvertProgress
        {
            public EnumProgressStatus Status { get; set; }
            public EnumProgressErrorCause ErrorCause { get; set; }
            public string ConvertErrorMessage { get; set; }
            public ConvertItem ConvertItem { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ConvertProgress"/> class.
            /// </summary>
            public ConvertProgress()
            {
            }
        }
    }
}
