/*
 * Searches a folder, and optionally its subfolders, on a BackgroundWorker for files whose
 * extension matches one of fifteen types selected by flags, and collects the matching paths into
 * SearchList. The start command can run only when the status is idle, a folder is given and at
 * least one type is selected. Running it sets Status to Search, clears the list and starts the
 * worker. DoWork passes each enumerated file to NotifyIfTargetFile, which reports matches through
 * ReportProgress so that ProgressChanged adds them to the list. The end command only requests
 * cancellation, and completion sets Status to AfterSearch or CancelSearch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Threading;

using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// ファイル検索
    /// </summary>
    public class FileSearchBase : MainCmdBase
    {
        #region フィールド

        #region 依存プロパティ

        /// <summary>
        /// Both command properties hold the RibbonCommand instances created in CommandInitialize,
        /// stored as dependency properties so bindings can target them.
        /// </summary>
        public static readonly DependencyProperty SearchStartCommandProperty = DependencyProperty.Register("SearchStartCommand", typeof(RibbonCommand), typeof(FileSearchBase));
        public static readonly DependencyProperty SearchEndCommandProperty = DependencyProperty.Register("SearchEndCommand", typeof(RibbonCommand), typeof(FileSearchBase));

        /// <summary>
        /// Holds the search status, and both Status and StatusChangedCommand read and write this
        /// one property. Its default is BeforeSearch. Every change runs
        /// StatusChangedCommandPropertyChanged, which calls UpdateCommands with this property as
        /// the key.
        /// </summary>
        public static readonly DependencyProperty StatusChangedCommandProperty = DependencyProperty.Register("StatusChangedCommand", typeof(EnumStatus), typeof(FileSearchBase), new PropertyMetadata(EnumStatus.BeforeSearch, new PropertyChangedCallback(StatusChangedCommandPropertyChanged)));

        #endregion

        /// <summary>
        /// 検索フォルダ
        /// </summary>
        protected string m_sSearchBaseFolder;

        /// <summary>
        /// Backing field of SearchFolder; DoWork passes this value to the file enumeration.
        /// </summary>
        private string m_sSearchFolder;

        private bool m_bIsSearchSubFolder;

        /// <summary>
        /// Each flag maps to one extension in NotifyIfTargetFile. The MLV5 group maps to the forms
        /// ending in x, and the MLV4 group maps to the shorter forms.
        /// </summary>
        private bool m_bIsSearchMLV5LayoutFile;
        private bool m_bIsSearchMLV5HeaderTailFile;
        private bool m_bIsSearchMLV5GrobalFile;
        private bool m_bIsSearchMLV5GrobalTableFile;
        private bool m_bIsSearchMLV5GrobalCheckTableFile;

        private bool m_bIsSearchMLV5SortFile;
        private bool m_bIsSearchMLV5PresetLayoutFile;
        private bool m_bIsSearchMLV5PresetSortFile;

        private bool m_bIsSearchMLV4LayoutFile;
        private bool m_bIsSearchMLV4GrobalFile;
        private bool m_bIsSearchMLV4GrobalTableFile;
        private bool m_bIsSearchMLV4GrobalCheckTableFile;

        private bool m_bIsSearchMLV4SortFile;
        private bool m_bIsSearchMLV4PresetLayoutFile;
        private bool m_bIsSearchMLV4PresetSortFile;

        /// <summary>
        /// Cancellation support is what SearchEndExecute relies on. Progress reporting is how each
        /// matched path travels from the worker thread to ProgressChanged.
        /// </summary>
        private BackgroundWorker m_oSearchWorker = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
        /// <summary>
        /// Filled one path at a time by SearchWorker_ProgressChanged and cleared at the start of
        /// each run.
        /// </summary>
        private ArrayOfSearchItem m_oSearchList = new ArrayOfSearchItem();
        #endregion
        #region プロパティ

        /// <summary>
        /// コマンド：検索開始
        /// </summary>
        public RibbonCommand SearchStartCommand
        {
            get { return (RibbonCommand)GetValue(SearchStartCommandProperty); }
            set { SetValue(SearchStartCommandProperty, value); }
        }

        /// <summary>
        /// コマンド：検索停止
        /// </summary>
        public RibbonCommand SearchEndCommand
        {
            get { return (RibbonCommand)GetValue(SearchEndCommandProperty); }
            set { SetValue(SearchEndCommandProperty, value); }
        }

        /// <summary>
        /// 状態変更通知
        /// </summary>
        public EnumStatus StatusChangedCommand
        {
            get { return (EnumStatus)GetValue(StatusChangedCommandProperty); }
            set
            {
                // Skips SetValue when the status is unchanged. Unlike the Status setter, this
                // setter never calls PropertyNotice, so the properties derived from the status are
                // not re-announced.
                if (!value.Equals((EnumStatus)GetValue(StatusChangedCommandProperty)))
                {
                    SetValue(StatusChangedCommandProperty, value);
                }
            }
        }

        public string SearchFolder
        {
            get { return m_sSearchFolder; }
            set
            {
                // There is no equality check, so every assignment raises the notification and
                // re-evaluates the commands, even when the text is the same. An empty folder
                // disables the start command.
                m_sSearchFolder = value;

                this.NotifyPropertyChanged("SearchFolder");
                this.UpdateCommands(StatusChangedCommandProperty);
            }
        }


        /// <summary>
        /// サブフォルダ検索
        /// </summary>
        public bool IsSearchSubFolder
        {
            get { return m_bIsSearchSubFolder; }
            set
            {
                // This flag only changes how DoWork enumerates, not whether a search may start, so
                // unlike the file-type flags it does not call UpdateCommands.
                if (m_bIsSearchSubFolder != value)
                {
                    m_bIsSearchSubFolder = value;
                    this.NotifyPropertyChanged("IsSearchSubFolder");
                }
            }
        }

        /// <summary>
        /// MLV5レイアウトファイル検索
        /// </summary>
        public bool IsSearchMLV5LayoutFile
        {
            get { return m_bIsSearchMLV5LayoutFile; }
            set
            {
                if (m_bIsSearchMLV5LayoutFile != value)
                {
                    m_bIsSearchMLV5LayoutFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5LayoutFile");
                    // Each file-type setter calls UpdateCommands because SearchStartCanExecute
                    // needs at least one type to be selected.
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV5上下段ファイル検索
        /// </summary>
        public bool IsSearchMLV5HeaderTailFile
        {
            get { return m_bIsSearchMLV5HeaderTailFile; }
            set
            {
                if (m_bIsSearchMLV5HeaderTailFile != value)
                {
                    m_bIsSearchMLV5HeaderTailFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5HeaderTailFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV5共通ファイル検索
        /// </summary>
        public bool IsSearchMLV5GrobalFile
        {
            get { return m_bIsSearchMLV5GrobalFile; }
            set
            {
                if (m_bIsSearchMLV5GrobalFile != value)
                {
                    m_bIsSearchMLV5GrobalFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5GrobalFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV5共通テーブルファイル検索
        /// </summary>
        public bool IsSearchMLV5GrobalTableFile
        {
            get { return m_bIsSearchMLV5GrobalTableFile; }
            set
            {
                if (m_bIsSearchMLV5GrobalTableFile != value)
                {
                    m_bIsSearchMLV5GrobalTableFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5GrobalTableFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// ＭＬＶ５共通供チェックテーブル先接
        /// </summary>
        public bool IsSearchMLV5GrobalCheckTableFile
        {
            get { return m_bIsSearchMLV5GrobalCheckTableFile; }
            set
            {
                if (m_bIsSearchMLV5GrobalCheckTableFile != value)
                {
                    m_bIsSearchMLV5GrobalCheckTableFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5GrobalCheckTableFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV5ファイル検索
        /// </summary>
        public bool IsSearchMLV5SortFile
        {
            get { return m_bIsSearchMLV5SortFile; }
            set
            {
                if (m_bIsSearchMLV5SortFile != value)
                {
                    m_bIsSearchMLV5SortFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5SortFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV5プリセットレイアウトファイル
        /// </summary>
        public bool IsSearchMLV5PresetLayoutFile
        {
            get { return m_bIsSearchMLV5PresetLayoutFile; }
            set
            {
                if (m_bIsSearchMLV5PresetLayoutFile != value)
                {
                    m_bIsSearchMLV5PresetLayoutFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5PresetLayoutFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV5プリセットソートファイル
        /// </summary>
        public bool IsSearchMLV5PresetSortFile
        {
            get { return m_bIsSearchMLV5PresetSortFile; }
            set
            {
                if (m_bIsSearchMLV5PresetSortFile != value)
                {
                    m_bIsSearchMLV5PresetSortFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV5PresetSortFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV4レイアウトファイル検索
        /// </summary>
        public bool IsSearchMLV4LayoutFile
        {
            get { return m_bIsSearchMLV4LayoutFile; }
            set
            {
                if (m_bIsSearchMLV4LayoutFile != value)
                {
                    m_bIsSearchMLV4LayoutFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4LayoutFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV4共通ファイル検索
        /// </summary>
        public bool IsSearchMLV4GrobalFile
        {
            get { return m_bIsSearchMLV4GrobalFile; }
            set
            {
                if (m_bIsSearchMLV4GrobalFile != value)
                {
                    m_bIsSearchMLV4GrobalFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4GrobalFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV4共通テーブルファイル検索
        /// </summary>
        public bool IsSearchMLV4GrobalTableFile
        {
            get { return m_bIsSearchMLV4GrobalTableFile; }
            set
            {
                if (m_bIsSearchMLV4GrobalTableFile != value)
                {
                    m_bIsSearchMLV4GrobalTableFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4GrobalTableFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// ＭＬＶ４共通供チェックテーブル先接
        /// </summary>
        public bool IsSearchMLV4GrobalCheckTableFile
        {
            get { return m_bIsSearchMLV4GrobalCheckTableFile; }
            set
            {
                if (m_bIsSearchMLV4GrobalCheckTableFile != value)
                {
                    m_bIsSearchMLV4GrobalCheckTableFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4GrobalCheckTableFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV4ファイル検索
        /// </summary>
        public bool IsSearchMLV4SortFile
        {
            get { return m_bIsSearchMLV4SortFile; }
            set
            {
                if (m_bIsSearchMLV4SortFile != value)
                {
                    m_bIsSearchMLV4SortFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4SortFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV4プリセットレイアウトファイル
        /// </summary>
        public bool IsSearchMLV4PresetLayoutFile
        {
            get { return m_bIsSearchMLV4PresetLayoutFile; }
            set
            {
                if (m_bIsSearchMLV4PresetLayoutFile != value)
                {
                    m_bIsSearchMLV4PresetLayoutFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4PresetLayoutFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        /// <summary>
        /// MLV4プリセットソートファイル
        /// </summary>
        public bool IsSearchMLV4PresetSortFile
        {
            get { return m_bIsSearchMLV4PresetSortFile; }
            set
            {
                if (m_bIsSearchMLV4PresetSortFile != value)
                {
                    m_bIsSearchMLV4PresetSortFile = value;
                    this.NotifyPropertyChanged("IsSearchMLV4PresetSortFile");
                    this.UpdateCommands(StatusChangedCommandProperty);
                }
            }
        }

        public ArrayOfSearchItem SearchList
        {
            get { return m_oSearchList; }
            set
            {
                // Compares references only. Filling or clearing the current list never passes
                // through this setter.
                if (m_oSearchList != value)
                {
                    m_oSearchList = value;
                    this.NotifyPropertyChanged("SearchList");
                }
            }
        }

        /// <summary>
        /// 現在の状態
        /// </summary>
        public EnumStatus Status
        {
            get { return (EnumStatus)GetValue(StatusChangedCommandProperty); }
            // This setter always calls PropertyNotice, so bindings on the status-derived
            // properties refresh. The dependency property callback separately re-evaluates the
            // commands.
            set { this.SetValue(StatusChangedCommandProperty, value); this.PropertyNotice(); }
        }

        /// <summary>
        /// アプリケーションがアイドルなら True
        /// </summary>
        public virtual bool IsApplicationIdle
        {
            get
            {
                // Any status other than Search counts as idle, including AfterSearch and
                // CancelSearch. The property is virtual, so derived classes can add further busy
                // conditions.
                if (this.Status == EnumStatus.Search)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 検索中なら True
        /// </summary>
        public bool IsSearch
        {
            get
            {
                // Tests Status directly, so an override of IsApplicationIdle in a derived class
                // does not change this property.
                if (this.Status == EnumStatus.Search)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 実行ボタン状態文字列
        /// </summary>
        public string StatusString
        {
            // Looks up the display text attached to the current EnumStatus value; PropertyNotice
            // re-announces it whenever Status is set.
            get { return DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumStatus), this.Status); }
        }

        /// <summary>
        /// CanExecute for the start command, re-evaluated whenever UpdateCommands runs for the
        /// status property.
        /// </summary>
        public bool SearchStartCanExecute()
        {
            if (!this.IsApplicationIdle)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.SearchFolder))
            {
                return false;
            }
            // Requires at least one of the fifteen type flags. With a folder set but every flag
            // cleared, NotifyIfTargetFile would reject every file, so start stays disabled.
            if (!this.IsSearchMLV5LayoutFile
             && !this.IsSearchMLV5HeaderTailFile
             && !this.IsSearchMLV5GrobalFile
             && !this.IsSearchMLV5GrobalTableFile
             && !this.IsSearchMLV5GrobalCheckTableFile
             && !this.IsSearchMLV5SortFile
             && !this.IsSearchMLV5PresetLayoutFile
             && !this.IsSearchMLV5PresetSortFile

             && !this.IsSearchMLV4LayoutFile
             && !this.IsSearchMLV4GrobalFile
             && !this.IsSearchMLV4GrobalTableFile
             && !this.IsSearchMLV4GrobalCheckTableFile
             && !this.IsSearchMLV4SortFile
             && !this.IsSearchMLV4PresetLayoutFile
             && !this.IsSearchMLV4PresetSortFile)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Status is set to Search first, which makes IsApplicationIdle false and disables start
        /// before the worker runs. This keeps RunWorkerAsync from being reached again while the
        /// worker is busy, a case in which BackgroundWorker throws.
        /// </summary>
        public virtual void SearchStartExecute(object oParameter)
        {
            this.Status = EnumStatus.Search;

            // Removes the previous run's results before new paths arrive through ProgressChanged.
            this.SearchList.Clear();

            // Records the folder this run started from, in a protected field available to derived
            // classes.
            this.m_sSearchBaseFolder = this.SearchFolder;
            m_oSearchWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Stop is available only while the status is Search; the status leaves Search in
        /// RunWorkerCompleted.
        /// </summary>
        public bool SearchEndCanExecute()
        {
            if (this.Status == EnumStatus.Search)
            {
                return true;
            }
            return false;
        }

        public void SearchEndExecute(object oParameter)
        {
            // CancelAsync only sets CancellationPending. DoWork notices it before the next file,
            // and the run then completes as cancelled.
            if (m_oSearchWorker.IsBusy)
            {
                m_oSearchWorker.CancelAsync();
            }
        }

        #endregion

        public FileSearchBase()
        {
            // The handlers are attached before any command exists, so a search can never start
            // without them.
            m_oSearchWorker.DoWork += new DoWorkEventHandler(SearchWorker_DoWork);
            m_oSearchWorker.ProgressChanged += new ProgressChangedEventHandler(SearchWorker_ProgressChanged);
            m_oSearchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SearchWorker_RunWorkerCompleted);
            // CommandInitialize is virtual and called from here, so an override runs before the
            // body of any derived constructor.
            this.CommandInitialize();
        }

        protected virtual void CommandInitialize()
        {
            // Both commands pass StatusChangedCommandProperty, the same key that the setters and
            // the status callback give to UpdateCommands.
            this.SearchStartCommand = new RibbonCommand(SearchStartExecute, SearchStartCanExecute, StatusChangedCommandProperty);
            Commands.Add(this.SearchStartCommand);

            this.SearchEndCommand = new RibbonCommand(SearchEndExecute, SearchEndCanExecute, StatusChangedCommandProperty);
            Commands.Add(this.SearchEndCommand);
        }

        /// <summary>
        /// Re-announces every property derived from Status. Overrides must call this base version
        /// to keep these four notifications.
        /// </summary>
        protected virtual void PropertyNotice()
        {
            NotifyPropertyChanged("Status");
            NotifyPropertyChanged("StatusString");
            NotifyPropertyChanged("IsApplicationIdle");
            NotifyPropertyChanged("IsSearch");
        }

        /// <summary>
        /// Lowercases only the found extension and compares it exactly, so the expected value must
        /// be given in lowercase with its dot. For example, "A.MLLAYX" gives ".MLLAYX", which
        /// matches ".mllayx" but not ".mllay". An empty or null extension never matches.
        /// </summary>
        protected bool CheckExtention(string sSearchFileExtention, string sMLFileExtention)
        {
            if (!string.IsNullOrEmpty(sSearchFileExtention) && sSearchFileExtention.ToLower() == sMLFileExtention)
            {
                return true;
            }
            return false;
        }

        protected virtual void SearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled and failed runs both end as CancelSearch. A run that ends without
            // cancellation or error becomes AfterSearch.
            if (e.Cancelled || e.Error != null)
            {
                // ストップ
                this.Status = EnumStatus.CancelSearch;
            }
            else
            {
                this.Status = EnumStatus.AfterSearch;
            }
            this.UpdateCommands(StatusChangedCommandProperty);

            // The error is shown only after the status and commands have been updated.
            if (e.Error != null)
            {
                MessageBoxBase.ShowErrorLevelMessage(e.Error.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// Raised for each ReportProgress call from DoWork. BackgroundWorker raises it through the
        /// synchronization context of the thread that started the run, so SearchList is changed on
        /// that thread rather than on the worker. States that are not strings are ignored.
        /// </summary>
        protected virtual void SearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string sFile = e.UserState as string;

            if (sFile != null)
            {
                this.SearchList.AddItem(sFile);
            }
        }

        protected void SearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // データベースと汎用シートの日付表示フォーマット切り替えの為に設定手動設定が必要
            Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            // The UI culture is copied as well, so the worker thread formats and lowercases,
            // including the ToLower in CheckExtention, as the UI thread does.
            Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            BackgroundWorker worker = sender as BackgroundWorker;

            // Without a BackgroundWorker sender the method returns with no results, and the run
            // completes as neither cancelled nor failed.
            if (worker == null)
            {
                return;
            }

            // Every file is enumerated and the type filtering happens per file in
            // NotifyIfTargetFile, so extensions in any letter case are caught.
            string sFilter = "*.*";
            SearchOption eSearchOption = SearchOption.TopDirectoryOnly;
            if (this.IsSearchSubFolder)
            {
                eSearchOption = SearchOption.AllDirectories;
            }
            IEnumerable<string> file = TELRIVIA.MLV5.Common.File.Library.EnumerateFiles(this.SearchFolder, sFilter, eSearchOption);

            foreach (string file1 in from f in file
                                     select f)
            {
                // Checked before each file. Setting e.Cancel is what makes RunWorkerCompleted see
                // Cancelled and set CancelSearch.
                if (worker.CancellationPending) //キャンセル要求があるか？
                {
                    e.Cancel = true;
                    return;
                }

                // Runs on the worker thread and reads the type flags at that moment, so a flag
                // changed during a search affects the files that remain.
                this.NotifyIfTargetFile(file1, worker);
            }
        }

        /// <summary>
        /// A file is decided in two passes. First, a file whose extension belongs to a type whose
        /// flag is off is dropped. Then a file is reported only if its extension is one of the
        /// fifteen known ones. With only IsSearchMLV4LayoutFile on, "x.mllay" passes both passes
        /// and is reported, "x.mllayx" is dropped in the first pass, and "x.txt" fails the second.
        /// </summary>
        protected virtual void NotifyIfTargetFile(string sFile, BackgroundWorker oWorker)
        {
            string sFileExtention = Path.GetExtension(sFile);

            if (this.IsSearchMLV5LayoutFile == false
             && CheckExtention(sFileExtention, ".mllayx"))
            {
                return;
            }
            if (this.IsSearchMLV5HeaderTailFile == false
             && CheckExtention(sFileExtention, ".mlhtlx"))
            {
                return;
            }
            if (this.IsSearchMLV5GrobalFile == false
             && CheckExtention(sFileExtention, ".mlglex"))
            {
                return;
            }
            if (this.IsSearchMLV5GrobalTableFile == false
             && CheckExtention(sFileExtention, ".mltblx"))
            {
                return;
            }
            if (this.IsSearchMLV5GrobalCheckTableFile == false
             && CheckExtention(sFileExtention, ".mlchkx"))
            {
                return;
            }
            if (this.IsSearchMLV5SortFile == false
             && CheckExtention(sFileExtention, ".mldenx"))
            {
                return;
            }
            if (this.IsSearchMLV5PresetLayoutFile == false
             && CheckExtention(sFileExtention, ".mlpslx"))
            {
                return;
            }
            if (this.IsSearchMLV5PresetSortFile == false
             && CheckExtention(sFileExtention, ".mlpsfx"))
            {
                return;
            }
            if (this.IsSearchMLV4LayoutFile == false
             && CheckExtention(sFileExtention, ".mllay"))
            {
                return;
            }
            if (this.IsSearchMLV4GrobalFile == false
             && CheckExtention(sFileExtention, ".mlgle"))
            {
                return;
            }
            if (this.IsSearchMLV4GrobalTableFile == false
             && CheckExtention(sFileExtention, ".mltbl"))
            {
                return;
            }
            if (this.IsSearchMLV4GrobalCheckTableFile == false
             && CheckExtention(sFileExtention, ".mlchk"))
            {
                return;
            }
            if (this.IsSearchMLV4SortFile == false
             && CheckExtention(sFileExtention, ".mlden"))
            {
                return;
            }
            if (this.IsSearchMLV4PresetLayoutFile == false
             && CheckExtention(sFileExtention, ".mlpsl"))
            {
                return;
            }
            if (this.IsSearchMLV4PresetSortFile == false
             && CheckExtention(sFileExtention, ".mlpsf"))
            {
                return;
            }


            // Files of no known type end here without a report. The progress percentage is fixed
            // at 0 because only the path in UserState is used.
            if (CheckExtention(sFileExtention, ".mllayx")
             || CheckExtention(sFileExtention, ".mlhtlx")
             || CheckExtention(sFileExtention, ".mlglex")
             || CheckExtention(sFileExtention, ".mltblx")
             || CheckExtention(sFileExtention, ".mlchkx")
             || CheckExtention(sFileExtention, ".mldenx")
             || CheckExtention(sFileExtention, ".mlpslx")
             || CheckExtention(sFileExtention, ".mlpsfx")
             || CheckExtention(sFileExtention, ".mllay")
             || CheckExtention(sFileExtention, ".mlgle")
             || CheckExtention(sFileExtention, ".mltbl")
             || CheckExtention(sFileExtention, ".mlchk")
             || CheckExtention(sFileExtention, ".mlden")
             || CheckExtention(sFileExtention, ".mlpsl")
             || CheckExtention(sFileExtention, ".mlpsf"))
            {
                oWorker.ReportProgress(0, sFile);
            }
        }

        /// <summary>
        /// Static callback for the status dependency property; it casts the sender to
        /// FileSearchBase, the owner type it is registered on.
        /// </summary>
        protected static void StatusChangedCommandPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as FileSearchBase).UpdateCommands(StatusChangedCommandProperty);
        }

    }
}
