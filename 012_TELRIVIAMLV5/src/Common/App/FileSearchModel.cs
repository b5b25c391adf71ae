/*
 * Adds filters and hooks on top of the base folder search. Each reported path is checked on the UI
 * side against a file-name substring, and against an inclusive creation or last-write date range
 * when a date designation is chosen, before it reaches SearchList. Starting a run first raises
 * SearchStartSetting, whose result can stop the run. On completion the time is recorded in
 * SearchDate, the search settings are copied into a new FileSearchModel held in oSaveParameter,
 * and then SearchCompleteSetting is raised.
 */
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.App
{
    public class FileSearchModel : FileSearchBase
    {
        /// <summary>
        /// Copy of the settings from the last completed run, replaced by FileSearchSetting after
        /// each run and null until the first run completes.
        /// </summary>
        public FileSearchModel oSaveParameter;
        public delegate bool SearchStartSettingDelegate();
        /// <summary>
        /// Handlers return false to stop a run before it starts. With several handlers, only the
        /// last one's return value counts, as for any multicast delegate.
        /// </summary>
        public event SearchStartSettingDelegate SearchStartSetting;
        public delegate void SearchCompleteSettingDelegate();
        /// <summary>
        /// Raised after every completed run, cancelled and failed ones included, once SearchDate
        /// and oSaveParameter have been set.
        /// </summary>
        public event SearchCompleteSettingDelegate SearchCompleteSetting;

        private EnumDateDesignation m_eDateDesignation;
        private DateTime m_dBeginDate;
        private DateTime m_dEndDate;

        #region プロパティ

        /// <summary>
        /// Completion time text, set in RunWorkerCompleted.
        /// </summary>
        private string sSearchDate;

        private string m_sSearchFileName;
        public string SearchFileName
        {
            get { return m_sSearchFileName; }
            set
            {
                // Raises no change notification, like BeginDate and EndDate. The name filter is
                // read each time a result is reported.
                if (m_sSearchFileName != value)
                {
                    m_sSearchFileName = value;
                }
            }
        }

        /// <summary>
        /// 対象日付の指定方法
        /// </summary>
        public EnumDateDesignation DateDesignation
        {
            get { return m_eDateDesignation; }
            set
            {
                if (m_eDateDesignation != value)
                {
                    m_eDateDesignation = value;
                    // Changing the designation also re-announces the two enable flags, which
                    // depend on whether the designation is None.
                    this.NotifyPropertyChanged("DateDesignation");
                    this.NotifyPropertyChanged("IsEnableBeginDateRange");
                    this.NotifyPropertyChanged("IsEnableEndDateRange");
                }
            }
        }

        /// <summary>
        /// 対象日付の指定方法表示文字列
        /// </summary>
        public string DateDesignationString
        {
            get { return DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumDateDesignation), this.DateDesignation); }
        }

        /// <summary>
        /// 開始日
        /// </summary>
        public DateTime BeginDate
        {
            get { return m_dBeginDate; }
            set
            {
                // CompareTo compares the full value including the time, while the filter itself
                // uses only the Date part.
                if (m_dBeginDate.CompareTo(value) != 0)
                {
                    m_dBeginDate = value;
                }
            }
        }

        /// <summary>
        /// 開始日入力可能なら True
        /// </summary>
        public bool IsEnableBeginDateRange
        {
            get
            {
                // Disabled while a search runs or when no date designation is chosen;
                // IsEnableEndDateRange follows the same rule.
                if (!this.IsApplicationIdle ||
                    this.DateDesignation == EnumDateDesignation.None)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 終了日
        /// </summary>
        public DateTime EndDate
        {
            get { return m_dEndDate; }
            set
            {
                if (m_dEndDate.CompareTo(value) != 0)
                {
                    m_dEndDate = value;
                }
            }
        }

        /// <summary>
        /// 終了日入力可能なら True
        /// </summary>
        public bool IsEnableEndDateRange
        {
            get
            {
                if (!this.IsApplicationIdle ||
                    this.DateDesignation == EnumDateDesignation.None)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// 検索結果保存可能なら True
        /// </summary>
        public bool IsEnableSaveResult
        {
            get
            {
                if (!this.IsApplicationIdle)
                {
                    return false;
                }
                // Requires an idle state and at least one result; a null list also disables
                // saving.
                if (this.SearchList == null || this.SearchList.Count <= 0)
                {
                    return false;
                }
                return true;
            }
        }

        public string SearchDate
        {
            get { return sSearchDate; }
            set
            {
                sSearchDate = value;
            }
        }

        #endregion

        #region Constructor

        public FileSearchModel()
        {
            // Both dates start at today, so choosing a designation without editing the range keeps
            // only files dated today.
            m_dBeginDate = DateTime.Today;
            m_dEndDate = DateTime.Today;
        }

        #endregion

        public override void SearchStartExecute(object oParameter)
        {
            // An empty folder ends the call here, before SearchStartSetting runs, so handlers are
            // consulted only for runs that have a folder.
            if (LibString.IsEmpty(this.SearchFolder))
            {
                return;
            }

            bool bCanRun = true;
            if (this.SearchStartSetting != null)
            {
                bCanRun = this.SearchStartSetting();
            }

            if (bCanRun)
            {
                // The base call sets the status, clears the results and starts the worker.
                base.SearchStartExecute(oParameter);
            }
        }

        /// <summary>
        /// The three enable flags depend on IsApplicationIdle, so they are re-announced with every
        /// Status change.
        /// </summary>
        protected override void PropertyNotice()
        {
            base.PropertyNotice();

            this.NotifyPropertyChanged("IsEnableBeginDateRange");
            this.NotifyPropertyChanged("IsEnableEndDateRange");
            this.NotifyPropertyChanged("IsEnableSaveResult");
        }
        
        #region Worker

        private void FileSearchSetting()
        {
            // A fresh instance is created each time, so a snapshot held elsewhere is not altered,
            // and its constructor sets up its own worker and commands. SearchList and SearchDate
            // are not copied.
            this.oSaveParameter = new FileSearchModel();
            this.oSaveParameter.SearchFolder = this.SearchFolder;
            this.oSaveParameter.IsSearchSubFolder = this.IsSearchSubFolder;
            this.oSaveParameter.IsSearchMLV5LayoutFile = this.IsSearchMLV5LayoutFile;
            this.oSaveParameter.IsSearchMLV5HeaderTailFile = this.IsSearchMLV5HeaderTailFile;
            this.oSaveParameter.IsSearchMLV5GrobalFile = this.IsSearchMLV5GrobalFile;
            this.oSaveParameter.IsSearchMLV5GrobalTableFile = this.IsSearchMLV5GrobalTableFile;
            this.oSaveParameter.IsSearchMLV5GrobalCheckTableFile = this.IsSearchMLV5GrobalCheckTableFile;
            this.oSaveParameter.IsSearchMLV5SortFile = this.IsSearchMLV5SortFile;
            this.oSaveParameter.IsSearchMLV5PresetLayoutFile = this.IsSearchMLV5PresetLayoutFile;
            this.oSaveParameter.IsSearchMLV5PresetSortFile = this.IsSearchMLV5PresetSortFile;
            this.oSaveParameter.IsSearchMLV4LayoutFile = this.IsSearchMLV4LayoutFile;
            this.oSaveParameter.IsSearchMLV4GrobalFile = this.IsSearchMLV4GrobalFile;
            this.oSaveParameter.IsSearchMLV4GrobalTableFile = this.IsSearchMLV4GrobalTableFile;
            this.oSaveParameter.IsSearchMLV4GrobalCheckTableFile = this.IsSearchMLV4GrobalCheckTableFile;
            this.oSaveParameter.IsSearchMLV4SortFile = this.IsSearchMLV4SortFile;
            this.oSaveParameter.IsSearchMLV4PresetLayoutFile = this.IsSearchMLV4PresetLayoutFile;
            this.oSaveParameter.IsSearchMLV4PresetSortFile = this.IsSearchMLV4PresetSortFile;
            this.oSaveParameter.SearchFileName = this.SearchFileName;
            this.oSaveParameter.DateDesignation = this.DateDesignation;
            this.oSaveParameter.BeginDate = this.BeginDate;
            this.oSaveParameter.EndDate = this.EndDate;
        }

        protected override void SearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The base call runs first, so Status is already AfterSearch or CancelSearch when the
            // date, the snapshot and the event follow.
            base.SearchWorker_RunWorkerCompleted(sender, e);

            // 検索完了時間の保持
            this.SearchDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            this.FileSearchSetting();
            if (this.SearchCompleteSetting != null)
            {
                this.SearchCompleteSetting();
            }
        }

        protected override void SearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Expects UserState to be the path string that the base DoWork reports.
            string sFile = e.UserState as string;
            FileInfo fi = new FileInfo(sFile);
            string sFileName = System.IO.Path.GetFileNameWithoutExtension(sFile);
            
            // Matches a substring of the name without its extension, case-sensitively, and an
            // empty filter accepts every name. For "report_01.mllayx", the filter "report" passes
            // and "Report" does not.
            if (!string.IsNullOrEmpty(this.SearchFileName) && !sFileName.Contains(this.SearchFileName))
            {
                return;
            }

            if (this.DateDesignation == EnumDateDesignation.Create)
            {
                // Both bounds are inclusive and compare dates only. With BeginDate on day 1 and
                // EndDate on day 3, a file created late on day 3 passes and one created on day 4
                // is dropped.
                if (fi.CreationTime.Date < this.BeginDate.Date
                 || this.EndDate.Date < fi.CreationTime.Date)
                {
                    return;
                }
            }
            else if (this.DateDesignation == EnumDateDesignation.Update)
            {
                // Applies the same inclusive test to the last-write time. Any other designation,
                // such as None, applies no date filter.
                if (fi.LastWriteTime.Date < this.BeginDate.Date
                 || this.EndDate.Date < fi.LastWriteTime.Date)
                {
                    return;
                }
            }

            // Only files that pass every filter reach the base handler that adds them to
            // SearchList.
            base.SearchWorker_ProgressChanged(sender, e);
        }

        #endregion


    }
}
