/*
 * Runs the data-entry side of the input window. One page of header values and row values is held
 * in the view model, and every page is also kept as a page-info file in a temporary folder;
 * changing ViewModel.CurrentPageNumber saves the page being left and then loads or creates the
 * page being entered. External files, ODBC and Excel are each read on their own BackgroundWorker
 * behind a shared progress dialog, and each completion hands the folder it produced to ReadData,
 * which adopts that folder, recounts the pages and shows page one. An input check can follow that
 * marks error flags page by page. Row commands work on the grid selection and on RowValues, which
 * they keep to at most one trailing null slot and at most 350000 entries. Initialize must run
 * before CreateInputWindow, because CreateInputWindow needs the view model, and DisposeInputWindow
 * undoes what CreateInputWindow sets up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using TELRIVIA.MLV5.Common.Input.UI.Dialog;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.Input.Data;
using TELRIVIA.MLV5.MLPrint.Input.UI.View;
using TELRIVIA.MLV5.MLPrint.Windows;
using LibFile = TELRIVIA.MLV5.Common.File.Library;
using ManagerBase = TELRIVIA.MLV5.Common.Input.ManagerBase;
using Environment = System.Environment;

namespace TELRIVIA.MLV5.MLPrint.Input
{
    using App = TELRIVIA.MLV5.MLPrint.App;

    /// <summary>
    /// Specialises ManagerBase for the input window. The base class supplies InputSettings, the
    /// page-file load and save routines, the external-file, ODBC and Excel readers, and the
    /// initial-value logic that this class calls.
    /// </summary>
    public class Manager : ManagerBase
    {
        #region 定数宣言
        /// <summary>
        /// Holds the resource keys that GetString resolves against the dictionary loaded in the
        /// constructor, plus the clipboard text format that row copy and row paste share.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Relative path passed to LibResource.GetDictionary in the constructor. Every key
            /// below is looked up in that dictionary.
            /// </summary>
            public const string ResourceFilePath = "Input/String.xaml";
            public struct ResourceKeys
            {
                public struct ErrorText
                {
                    /// <summary>
                    /// Format used by the import input check to put the page number in front of
                    /// each error message. It receives the page number and the original message.
                    /// </summary>
                    public const string E_PageNoItemErrorDescription = "ErrorText.E_PageNoItemErrorDescription";
                }
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Row-limit warning that PasteRow shows, formatted with the 350000 cap.
                    /// </summary>
                    public const string W_OverMaxRowCount = "MessageBoxText.W_OverMaxRowCount";

                    /// <summary>
                    /// Used as the argument of the read-failed messages when ReadData refuses a
                    /// newly produced page folder.
                    /// </summary>
                    public const string W_InputWindow = "MessageBoxText.W_InputWindow";
                    public const string W_LoadPageFailed = "MessageBoxText.W_LoadPageFailed";
                    public const string W_SavePageFailed = "MessageBoxText.W_SavePageFailed";
                    public const string W_ReadExternalFileFailed = "MessageBoxText.W_ReadExternalFileFailed";
                    public const string W_SaveExternalFileFailed = "MessageBoxText.W_SaveExternalFileFailed";
                    public const string W_ReadOdbcFailed = "MessageBoxText.W_ReadOdbcFailed";
                    public const string W_ReadExcelFailed = "MessageBoxText.W_ReadExcelFailed";

                    public const string W_ExcelFileLoadFailed = "MessageBoxText.W_ExcelFileLoadFailed";
                    public const string W_ExcelFileSettingsInvalid = "MessageBoxText.W_ExcelFileSettingsInvalid";
                    public const string W_ExcelFileTableNotFound = "MessageBoxText.W_ExcelFileTableNotFound";
                    public const string W_ImageFailed = "MessageBoxText.W_ImageFailed";
                    /// <summary>
                    /// Confirmation that SaveFile shows, with the path, before it writes over an
                    /// existing external file.
                    /// </summary>
                    public const string Q_IsOverWroteExternalFile = "MessageBoxText.Q_IsOverWroteExternalFile";
                    /// <summary>
                    /// Shown by DoSearch when neither search direction finds the text.
                    /// </summary>
                    public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                }

                public struct OpenExcelFileDialog
                {
                    public const string Title = "OpenExcelFileDialog.Title";
                    public const string Filter = "OpenExcelFileDialog.Filter";
                }

                public struct OpenExternalFileDialog
                {
                    public const string Title = "OpenExternalFileDialog.Title";
                    /// <summary>
                    /// For variable-length files, ReadFile and SaveFile pick FilterIndex 1 to 4
                    /// inside this filter from the current file's extension. Fixed-length files use
                    /// FixedTypeFilter without setting an index.
                    /// </summary>
                    public const string VariableTypeFilter = "OpenExternalFileDialog.VariableTypeFilter";
                    public const string FixedTypeFilter = "OpenExternalFileDialog.FixedTypeFilter";
                }

                public struct ProgressMessageExcel
                {
                    public const string Title = "ProgressMessageExcel.Title";
                    /// <summary>
                    /// Each progress Message is formatted with a running count, starting at 0 when
                    /// the dialog opens.
                    /// </summary>
                    public const string Message = "ProgressMessageExcel.Message";
                }

                public struct ProgressMessageExternalFile
                {
                    public const string Title = "ProgressMessageExternalFile.Title";
                    public const string Message = "ProgressMessageExternalFile.Message";
                }

                public struct ProgressMessageInputCheck
                {
                    public const string Title = "ProgressMessageInputCheck.Title";
                    public const string Message = "ProgressMessageInputCheck.Message";
                }

                public struct ProgressMessageOdbc
                {
                    public const string Title = "ProgressMessageOdbc.Title";
                    public const string Message = "ProgressMessageOdbc.Message";
                }

                public struct SaveExternalFileDialog
                {
                    public const string Title = "SaveExternalFileDialog.Title";
                    public const string VariableTypeFilter = "SaveExternalFileDialog.VariableTypeFilter";
                    public const string FixedTypeFilter = "SaveExternalFileDialog.FixedTypeFilter";
                }
            }
            /// <summary>
            /// Copy and paste of rows both use this single format, so rows copied here paste back
            /// into the same columns: tab-separated fields, double-quote quoting.
            /// </summary>
            public struct ClipBoard
            {
                public const char DelimitedChar = '\t';
                public const char QuotedChar = '"';
                public const bool HasFieldsEnclosedInQuotes = true;
                /// <summary>
                /// On copy, every field is wrapped in quotes, so values that contain tabs or line
                /// breaks survive the round trip.
                /// </summary>
                public const bool AddQuateMarkAllField = true;
                /// <summary>
                /// On paste, fields are not trimmed, so leading or trailing spaces and tabs inside
                /// values are kept.
                /// </summary>
                public const bool IsTrimSpaceTab = false;
            }
        }
        #endregion

        #region イベント宣言
        /// <summary>
        /// Raised whenever m_bIsRead or m_bIsInputCheck changes, so listeners can re-read IsRead
        /// and IsInputCheck to enable or disable UI while a read or a check runs.
        /// </summary>
        public delegate void ReadStatusChangedEventHandler();
        public event ReadStatusChangedEventHandler ReadStatusChanged;

        /// <summary>
        /// Raised at the end of ChangedCurrentPageInfo with the page that was shown and the page
        /// now shown, before OldPageNumber is updated.
        /// </summary>
        public delegate void CurrentPageNumberChangedEventHandler(int nOldNumber, int nNewNumber);
        public event CurrentPageNumberChangedEventHandler CurrentPageNumberChanged;

        /// <summary>
        /// Raised once, when the first edit on the pending new page (TotalPageNumber + 1) turns it
        /// into a counted page.
        /// </summary>
        public delegate void SetDataToNewPageEventHandler();
        public event SetDataToNewPageEventHandler SetDataToNewPage;

        /// <summary>
        /// Carries the new visible row count, or null when the row grid is hidden or not bound to
        /// the current page's rows. It is only raised when the count differs from the last reported
        /// value.
        /// </summary>
        public delegate void RowAreaVisibleRowCountChangedHandler(int? nNewCount);
        public event RowAreaVisibleRowCountChangedHandler RowAreaVisibleRowCountChanged;

        public delegate void FocusChangedEventHandler(EnumListInputType eListInputType);

        /// <summary>
        /// Signature shared by View.SearchPrev and View.SearchNext. DoSearch passes the current
        /// page and gets back the control and visible row index it needs to restore focus when
        /// nothing is found.
        /// </summary>
        private delegate bool Search(int nPageNumber, out IInputViewControl oSourceObject, out int nSourceRowVisibleIndex, bool bIsRecursivelyChecking = false);
        #endregion

        #region 変数宣言
        /// <summary>
        /// Created in Initialize. Holds the current PageInfo, the page numbers, the field infos and
        /// the filter values that the view binds to.
        /// </summary>
        private InputViewModel m_oInputViewModel;
        /// <summary>
        /// Stays null when the application does not create UI elements, which is why nearly every
        /// member checks View before touching the grid.
        /// </summary>
        private InputView m_oInputView;
        /// <summary>
        /// Folder of page-info files, one set per page, named with Header and Row prefixes.
        /// ReadData replaces it with a new folder and hands back the old path so the caller can
        /// delete it.
        /// </summary>
        private string m_sPageInfoFolder = LibFile.GetNewTempFolder();
        /// <summary>
        /// Page number that ViewModel.CurrentPageInfo still belongs to while CurrentPageNumber is
        /// changing. ChangedCurrentPageInfo saves the outgoing data under this number, then moves
        /// it forward.
        /// </summary>
        private int m_nOldPageNumber;
        /// <summary>
        /// True while page TotalPageNumber + 1 may be shown as an uncounted blank page. It turns
        /// false when that page receives data and TotalPageNumber grows by one, or when ReadData
        /// loads existing pages.
        /// </summary>
        private bool m_bHasNewPage = true;
        /// <summary>
        /// One worker per data source, each wired in the constructor to its own DoWork,
        /// ProgressChanged and RunWorkerCompleted handlers. Starting one while it is busy would
        /// throw, so each read command depends on the UI blocking overlap.
        /// </summary>
        private BackgroundWorker m_oExternalFileWorker = new BackgroundWorker();
        private BackgroundWorker m_oOdbcWorker = new BackgroundWorker();
        private BackgroundWorker m_oExcelWorker = new BackgroundWorker();
        /// <summary>
        /// Maps each input ObjectID to its FieldInfo: the position in the header or row value list
        /// (FieldIndex) and whether it is a row item (IsRow). It is built in CreateInputWindow.
        /// </summary>
        private SortedList<string, FieldInfo> m_oFieldInfos;
        /// <summary>
        /// Last count passed to RowAreaVisibleRowCountChanged, compared so that the event only
        /// fires on an actual change.
        /// </summary>
        private int? m_nOldVisibleRowCount;
        /// <summary>
        /// Set while an external-file, ODBC or Excel read is in progress. The matching completion
        /// handler or finally block clears it and raises ReadStatusChanged.
        /// </summary>
        private bool m_bIsRead;
        /// <summary>
        /// Set while the post-import input check runs. Its completion clears it and raises
        /// ReadStatusChanged.
        /// </summary>
        private bool m_bIsInputCheck;
        /// <summary>
        /// The single progress dialog used by whichever background operation is running. Each start
        /// replaces it, and the read completions close it and null it out.
        /// </summary>
        private ProgressMessage m_oProgressMessage;
        /// <summary>
        /// Rebuilt by CreateInputWindow from the file's code page. Its MLEncoding feeds every
        /// initial-value calculation, so those methods need CreateInputWindow to have run.
        /// </summary>
        private MLEdit m_oMLEdit;

        private EnumCaptureDataType m_eSortDataType = EnumCaptureDataType.Numeric;
        /// <summary>
        /// Taken only by RealTimePreviewSaveData. It serialises concurrent calls of that method,
        /// not the other save paths.
        /// </summary>
        private readonly object m_oLockObject = new object();
        /// <summary>
        /// True while InitializeFilterValues swaps in a fresh filter collection, so
        /// ChangedFilterValues does not re-apply the filter on every intermediate change.
        /// </summary>
        private bool m_bIsFilterInitialize;
        #endregion

        /// <summary>
        /// Only loads resources and wires the three workers. The view model and view do not exist
        /// until Initialize runs.
        /// </summary>
        public Manager()
        {
            //初期化前
            IsInitialized = false;

            // リソース設定
            FrameworkElement e = new FrameworkElement();
            // The dictionary is attached to a throwaway FrameworkElement and passed to
            // SetRecource, so GetString can resolve the Const keys from then on.
            e.Resources = LibResource.GetDictionary(Const.ResourceFilePath);
            SetRecource(e);

            // Progress reporting feeds ProgressChanged*, which rewrites the progress dialog text.
            // Cancellation support lets closing that dialog call CancelAsync.
            m_oExternalFileWorker.WorkerReportsProgress = true;
            m_oExternalFileWorker.WorkerSupportsCancellation = true;
            m_oExternalFileWorker.DoWork += DoWorkExternalFile;
            m_oExternalFileWorker.RunWorkerCompleted += RunWorkerCompletedExternalFile;
            m_oExternalFileWorker.ProgressChanged += ProgressChangedExternalFile;

            m_oOdbcWorker.WorkerReportsProgress = true;
            m_oOdbcWorker.WorkerSupportsCancellation = true;
            m_oOdbcWorker.DoWork += DoWorkOdbc;
            m_oOdbcWorker.RunWorkerCompleted += RunWorkerCompletedOdbc;
            m_oOdbcWorker.ProgressChanged += ProgressChangedOdbc;

            m_oExcelWorker.WorkerReportsProgress = true;
            m_oExcelWorker.WorkerSupportsCancellation = true;
            m_oExcelWorker.DoWork += DoWorkExcel;
            m_oExcelWorker.RunWorkerCompleted += RunWorkerCompletedExcel;
            m_oExcelWorker.ProgressChanged += ProgressChangedExcel;
        }

        #region プロパティ
        /// <summary>
        /// Null until Initialize, so the guarded properties below return neutral values before
        /// then.
        /// </summary>
        public InputViewModel ViewModel
        {
            get
            {
                return m_oInputViewModel;
            }
        }

        public SortedList<string, FieldInfo> FieldInfos
        {
            get
            {
                return m_oFieldInfos;
            }
        }

        /// <summary>
        /// One entry per row input item, all null after InitializeFilterValues. A non-null entry is
        /// a filter value for that column.
        /// </summary>
        public ObservableCollection<String> FilterValues
        {
            get
            {
                if (ViewModel == null)
                {
                    return null;
                }
                return ViewModel.CurrentFilterValues;
            }
        }

        public bool IsRead
        {
            get
            {
                return m_bIsRead;
            }
        }

        public bool IsInputCheck
        {
            get
            {
                return m_bIsInputCheck;
            }
        }

        /// <summary>
        /// Reads the grid's real visibility rather than ViewModel.IsFilterVisible, so a binding
        /// that has not been applied yet still counts as hidden.
        /// </summary>
        public bool IsFilterVisible
        {
            get
            {
                if (View == null)
                {
                    return false;
                }
                return View.grdCtrlFilter.IsVisible;
            }
        }

        /// <summary>
        /// Uses GetSelectedRowListIndexes(false, false), so the null new-row slot and the row under
        /// an active editor do not count as selected.
        /// </summary>
        public bool HasSelectedRow
        {
            get
            {
                if (!HasRowArea)
                {
                    return false;
                }
                if (GetSelectedRowListIndexes(false, false).Count < 1)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsFiltered
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                return ViewModel.IsFiltered;
            }
        }

        public int CurrentPageNumber
        {
            get
            {
                if (ViewModel == null)
                {
                    return 0;
                }
                return ViewModel.CurrentPageNumber;
            }
        }

        public int TotalPageNumber
        {
            get
            {
                if (ViewModel == null)
                {
                    return 0;
                }
                return ViewModel.TotalPageNumber;
            }
        }

        public bool HasNewPage
        {
            get
            {
                return m_bHasNewPage;
            }
            private set
            {
                if (m_bHasNewPage != value)
                {
                    m_bHasNewPage = value;
                }
            }
        }

        /// <summary>
        /// ODBCを使用する設定になっているか
        /// </summary>
        public bool HasOdbc
        {
            // True only when ODBC settings exist and name a non-empty DataSource.
            get
            {
                if (InputSettings == null)
                {
                    return false;
                }
                if (InputSettings.OdbcSettings == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(InputSettings.OdbcSettings.DataSource))
                {
                    return false;
                }
                return true;
            }
        }

        public bool HasRowArea
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                return ViewModel.HasRowArea;
            }
        }

        /// <summary>
        /// Counts non-null entries only, so the trailing null new-row slot is excluded. Example:
        /// three rows plus the slot gives 3.
        /// </summary>
        public int RowValueCount
        {
            get
            {
                if (View == null)
                {
                    return 0;
                }
                if (!HasRowArea)
                {
                    return 0;
                }
                if (ViewModel == null)
                {
                    return 0;
                }
                if (ViewModel.CurrentPageInfo == null)
                {
                    return 0;
                }
                if (ViewModel.CurrentPageInfo.RowValues == null)
                {
                    return 0;
                }
                // The object cast makes this a plain reference test against null, whatever
                // equality operators RowValueItem might define.
                return ViewModel.CurrentPageInfo.RowValues.Where(oItem => (object)oItem != null).Count();
            }
        }

        /// <summary>
        /// Returns null rather than 0 when the count has no meaning: no view, the row grid hidden,
        /// or the grid bound to a collection other than the current page's rows.
        /// </summary>
        public int? VisibleRowCount
        {
            get
            {
                if (View == null)
                {
                    return null;
                }
                if (!View.grdCtrlRow.IsVisible)
                {
                    return null;
                }
                if (ViewModel == null)
                {
                    return null;
                }
                if (ViewModel.CurrentPageInfo == null)
                {
                    return null;
                }
                if (ViewModel.CurrentPageInfo.RowValues == null)
                {
                    return null;
                }
                // Guards against the moment after CurrentPageInfo has been replaced but before the
                // grid has picked up the new RowValues.
                if (!ViewModel.CurrentPageInfo.RowValues.Equals(View.grdCtrlRow.ItemsSource))
                {
                    return null;
                }
                // Counts visible data rows that map to non-null entries, so filtered-out rows and
                // the new-row slot are both left out.
                return GetVisibleRowListIndexes(false).Count;
            }
        }


        /// <summary>
        /// Falls back to 1 (no zoom) when no view exists.
        /// </summary>
        public double InputViewScale
        {
            get
            {
                if (View != null)
                {
                    return View.Scale;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Number of non-row field infos. It sizes the header value list in
        /// PageInfo.CreateNewPageInfo and the header error-flag list.
        /// </summary>
        public int HeaderInputItemsCount
        {
            get
            {
                if (FieldInfos == null)
                {
                    return 0;
                }
                var dicItems = FieldInfos.Where(oInfo => oInfo.Value.IsRow == false);
                if (dicItems == null)
                {
                    return 0;
                }
                return dicItems.Count();
            }
        }

        /// <summary>
        /// Number of row field infos. It sizes each RowValueItem and the filter value list.
        /// </summary>
        public int RowInputItemsCount
        {
            get
            {
                if (FieldInfos == null)
                {
                    return 0;
                }
                var dicItems = FieldInfos.Where(oInfo => oInfo.Value.IsRow);
                if (dicItems == null)
                {
                    return 0;
                }
                return dicItems.Count();
            }
        }

        public MLEdit MLEdit
        {
            get
            {
                return m_oMLEdit;
            }
        }

        public IInputViewControl LastFocusedHeaderInputControl { get; set; }

        private InputView View
        {
            get
            {
                return m_oInputView;
            }
        }

        /// <summary>
        /// Changing this only swaps the path. ReadData does the swap and leaves deletion of the old
        /// folder to its caller.
        /// </summary>
        private string PageInfoFolder
        {
            get
            {
                return m_sPageInfoFolder;
            }
            set
            {
                if (m_sPageInfoFolder != value)
                {
                    m_sPageInfoFolder = value;
                }
            }
        }

        private int OldPageNumber
        {
            get
            {
                return m_nOldPageNumber;
            }
            set
            {
                if (m_nOldPageNumber != value)
                {
                    m_nOldPageNumber = value;
                }
            }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>成否</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            // 入力ウィンドウを生成
            m_oInputViewModel = new InputViewModel();
            // Without UI elements m_oInputView stays null, and every View-dependent path below
            // skips its UI work.
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                m_oInputView = new TELRIVIA.MLV5.MLPrint.Input.UI.View.InputView(m_oInputViewModel);
            }
            IsInitialized = true;
            return true;
        }


        /// <summary>
        /// 初期化後のイベントを実装
        /// </summary>
        public void InitializeEvents()
        {
            TELRIVIA.MLV5.MLPrint.Manager.App.StatusChanged += new TELRIVIA.MLV5.MLPrint.App.Manager.StatusChangedEventHandler(App_StatusChanged);
            TELRIVIA.MLV5.MLPrint.Manager.Window.ClipboardChanged += new System.EventHandler(Window_ClipboardChanged);
        }

        /// <summary>
        /// Returns null when Initialize ran without creating UI elements.
        /// </summary>
        public InputView GetView()
        {
            return View;
        }
        #endregion

        #region ファイルに対する処理

        /// <summary>
        /// Builds all state for the currently loaded file in a fixed order. Settings must be
        /// assigned before the variable settings and notified items are built, and FieldInfos must
        /// exist before the header and row counts, the filter values and the first page are built,
        /// because those all derive from it.
        /// </summary>
        public void CreateInputWindow()
        {
            m_oMLEdit = new MLEdit(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.CodePageName);
            NotifyingInputValueItems = new Stack<NotifyingInfo>();

            InputSettings = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings;
            // Reads InputSettings.InputObjects, so it must come after the assignment above.
            UpdateVariableSetting();

            // 通知用対象のInputData作成
            CreateInputValueNotifiedItems();

            // 外部データファイルをメモリにロード
            RefreshExternalFileSettings();

            // 入力Itemのコントロールの情報のリスト作成
            m_oFieldInfos = Common.Input.Library.CreateInputDataFieldInfos(InputSettings.InputObjects);

            // 新しいページをの追加確認フラグを設定
            SetNewPageFlag();
            IsDataEdited = false;

            // プロパティを設定
            ViewModel.TotalPageNumber = 0;
            // OldPageNumber 1 matches TotalPageNumber + 1 (0 + 1), so the first page switch treats
            // page 1 as pending and does not save it.
            OldPageNumber = 1;
            ViewModel.CurrentFieldInfos = FieldInfos;
            // Needs FieldInfos, because the filter list gets one null per row input item.
            InitializeFilterValues();

            // 最初のページの追加形成
            ViewModel.CurrentPageInfo = PageInfo.CreateNewPageInfo(HeaderInputItemsCount, RowInputItemsCount);

            // プロパティの値によって入力ウィンドウを生成

            // ヘッダー領域を設定する
            // ヘッダー内に入力オブジェクトがなければ
            if (InputSettings.InputObjects.GetHeaderObjectCount() < 1)
            {
                // With no header objects, the header row of the layout grid collapses to zero
                // height.
                ViewModel.HasHeaderArea = false;
                if (View != null)
                {
                    View.HeaderAreaRowDefinition.Height = new GridLength(0);
                }
            }
            else
            {
                ViewModel.HasHeaderArea = true;
                if (View != null)
                {
                    View.HeaderAreaRowDefinition.Height = new GridLength(1, GridUnitType.Star);
                }
                SetHeaderBackgroudColor();
                if (InputSettings.DisplaySettings.IsImage)
                {
                    SetHeaderBackgroundImage();
                }
            }

            // 行領域を設定する
            // 行内に入力オブジェクトがなければ
            if (InputSettings.InputObjects.GetRowObjectCount() < 1)
            {
                // With no row objects, the row area exists only when the app configuration asks
                // for it always to be shown; its layout row still stays at zero height.
                ViewModel.ShowRowAreaAlways = AppConfigProvider.ShowRowAreaAlways;
                ViewModel.HasRowArea = ViewModel.ShowRowAreaAlways;
                if (View != null)
                {
                    View.RowAreaRowDefinition.Height = new GridLength(0);
                }
            }
            else
            {
                // With row objects, header and row areas share the height in star proportion.
                ViewModel.HasRowArea = true;
                if (View != null)
                {
                    View.RowAreaRowDefinition.Height = new GridLength(1, GridUnitType.Star);
                }
            }

            // 拡大率を設定する
            if (InputSettings.DisplaySettings.Zoom != 100)
            {
                if (View != null)
                {
                    View.dxbedtZoomRatio.EditValue = InputSettings.DisplaySettings.Zoom;
                }
            }

            if (View != null)
            {
                View.ShowAllObject(InputSettings.InputObjects);
            }

            // The RowUpdated handler is attached only with a row area. DisposeInputWindow detaches
            // under the same condition, so the two checks must stay matched.
            if (View != null && HasRowArea)
            {
                View.grdViewRow.RowUpdated += grdViewRow_RowUpdated;
            }

            // Subscribed only after the first PageInfo and field infos are in place, because the
            // handler immediately loads or saves pages.
            ViewModel.PropertyChanged += InputViewModel_PropertyChanged;

            // Once the view model reports this change, the handler runs
            // ChangedCurrentPageInfo(false, true). With TotalPageNumber 0, OldPageNumber 1 and
            // HasNewPage true, nothing is saved and nothing is loaded; a fresh page with initial
            // values replaces the first one, and the handlers and the null new-row slot are
            // attached.
            ViewModel.CurrentPageNumber = 1;

            if (View != null)
            {
                // Deferred at Background priority so focus is set after the view has laid out the
                // controls created by ShowAllObject.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)delegate
                {
                    View.SetKeyboardFocusToFirstObject();
                });
            }

            // ビューモデルのコマンドの実行可否を更新
            ViewModel.AllCommandCanExecute();
        }

        /// <summary>
        /// Undoes CreateInputWindow: detaches handlers, removes the input controls, resets the view
        /// model and deletes the page folder. It expects CurrentPageInfo to still be set, as
        /// CreateInputWindow leaves it.
        /// </summary>
        public void DisposeInputWindow()
        {
            if (View != null && HasRowArea)
            {
                View.grdViewRow.RowUpdated -= grdViewRow_RowUpdated;
            }

            // Detached before CurrentPageNumber is reset to 0 below, so the reset does not trigger
            // a page save or load.
            ViewModel.PropertyChanged -= InputViewModel_PropertyChanged;

            if (ViewModel.CurrentPageInfo.HeaderValues != null)
            {
                ViewModel.CurrentPageInfo.HeaderValues.Values.CollectionChanged -= CurrentHeaderValues_CollectionChanged;
            }
            if (ViewModel.CurrentPageInfo.RowValues != null)
            {
                ViewModel.CurrentPageInfo.RowValues.CollectionChanged -= CurrentRowValues_CollectionChanged;
            }

            // Nulling the filter values while the property handler is detached means no filter
            // re-application runs during teardown.
            ViewModel.CurrentFilterValues = null;

            if (View != null)
            {
                View.DeleteAllObject();
            }

            ViewModel.CurrentPageInfo = null;
            ViewModel.CurrentFieldInfos = null;

            ViewModel.TotalPageNumber = 0;
            OldPageNumber = 0;
            ViewModel.CurrentPageNumber = 0;
            ViewModel.HeaderAreaColorBrush = Brushes.Transparent;
            ViewModel.HeaderAreaImageBrush = null;
            ViewModel.HasHeaderArea = false;
            ViewModel.HasRowArea = false;
            ViewModel.ShowRowAreaAlways = false;

            IsDataEdited = false;
            InputSettings = null;
            NotifyingInputValueItems = null;
            m_oMLEdit = null;
            // Deletes every page file of the closing file. The path itself stays in
            // PageInfoFolder.
            if (Directory.Exists(PageInfoFolder))
            {
                LibFile.DeleteFolder(PageInfoFolder);
            }
        }

        /// <summary>
        /// Writes the header/row splitter proportion, the column widths and the zoom back into the
        /// file's display settings, marking the file edited only when the proportion or the zoom
        /// actually changed.
        /// </summary>
        public void UpdateDisplaySettings()
        {
            if (View == null)
            {
                return;
            }
            // Example: actual heights of 300 header and 150 rows give an old ratio of 2. If the
            // stored HeaderH and RowH are both 200, the stored ratio is 1; since the two differ,
            // 300 and 150 are stored.
            double iOldScale = 1;
            // A zero row height (row area collapsed) would divide by zero, so the ratio then stays
            // at 1.
            if (View.RowAreaRowDefinition.ActualHeight != 0)
            {
                iOldScale = View.HeaderAreaRowDefinition.ActualHeight / View.RowAreaRowDefinition.ActualHeight;
            }

            double iNewScale = 1;
            if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.RowH != 0)
            {
                iNewScale = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.HeaderH / TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.RowH;
            }

            // Only stored while the splitter is visible and the row area is not just forced on by
            // configuration, since otherwise the heights are not user-chosen.
            if (View.splHeaderRow.Visibility == Visibility.Visible && ViewModel.ShowRowAreaAlways == false)
            {
                if (iOldScale != iNewScale)
                {
                    TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.HeaderH = View.HeaderAreaRowDefinition.ActualHeight;
                    TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.RowH = View.RowAreaRowDefinition.ActualHeight;
                    TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();
                }
            }
            View.SaveColumnSize();
            // The zoom editor's value is converted to int before comparing, so an equal zoom in
            // another numeric type does not mark the file edited.
            if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.Zoom != Convert.ToInt32(View.dxbedtZoomRatio.EditValue))
            {
                TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.DisplaySettings.Zoom = Convert.ToInt32(View.dxbedtZoomRatio.EditValue);
                TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();
            }
        }

        /// <summary>
        /// 連続印刷方法設定ダイアログを表示する
        /// </summary>
        /// <returns></returns>
        public override EnumResult SetPrintAction()
        {
            CloseContextMenu();

            EnumSetPrintActionType eType = EnumSetPrintActionType.MLPrintLayout;
            // Sort files get the sort variant of the dialog; all other file types get the layout
            // variant.
            if (TELRIVIA.MLV5.MLPrint.Manager.File.FileType == EnumFileType.Sort)
            {
                eType = EnumSetPrintActionType.MLPrintSort;
            }

            PrintOperationSettings oSetting = (PrintOperationSettings)GetPrintOperationSettings().Clone();
            // 多面動作
            if (eType == EnumSetPrintActionType.MLPrintLayout)
            {
                // In layout mode the multiple-printing flag shown in the dialog comes from the
                // design settings rather than the saved print settings.
                oSetting.IsMultiple = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.MultipleSettings.IsMultiple;
            }

            SetPrintAction oDialog = new SetPrintAction(eType);
            oDialog.DataContext = oSetting;

            EnumResult eResult = oDialog.ShowDialog();
            if (eResult == EnumResult.OK)
            {
                PrintOperationSettings oNewSetting = oDialog.DataContext as PrintOperationSettings;
                if (oNewSetting != null)
                {
                    // 印刷方法設定
                    if (!SetPrintOperationSettings(oNewSetting))
                    {
                        // When the new settings cannot be applied, the file is not marked edited
                        // and the preview is not told.
                        return EnumResult.Error;
                    }
                    // データ更新
                    TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();
                    // The preview is notified only after the file edit has been recorded.
                    TELRIVIA.MLV5.MLPrint.Manager.Preview.OnModifyLayoutSetting();
                }
            }
            return eResult;
        }

        /// <summary>
        /// ファイル形式を設定する
        /// </summary>
        /// <returns>成否</returns>
        public override EnumResult SetFileFormat()
        {
            CloseContextMenu();

            EnumResult eResult = base.SetFileFormat();
            if (eResult == EnumResult.OK)
            {
                TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();
            }
            return eResult;
        }

        /// <summary>
        /// ODBCを設定する
        /// </summary>
        /// <returns>成否</returns>
        public override EnumResult SetOdbc()
        {
            CloseContextMenu();

            EnumResult eResult = base.SetOdbc();
            if (eResult == EnumResult.OK)
            {
                TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();
            }
            return eResult;
        }

        /// <summary>
        /// Runs the base Excel dialog and marks the file edited only on OK.
        /// </summary>
        public override EnumResult SetExcel()
        {
            CloseContextMenu();

            EnumResult eResult = base.SetExcel();
            if (eResult == EnumResult.OK)
            {
                TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();
            }
            return eResult;
        }

        /// <summary>
        /// 変数を返す
        /// </summary>
        /// <param name="oInputItem">入力</param>
        /// <returns>変数</returns>
        public TELRIVIA.MLV5.Common.Variable.Data.VariableItem GetVariable(TELRIVIA.MLV5.Common.Input.Data.Input oInputItem)
        {
            if (oInputItem == null || oInputItem.VariableNumber == null)
            {
                return null;
            }

            return GetVariable(oInputItem.VariableReference, oInputItem.VariableNumber);
        }

        /// <summary>
        /// 変数を返す
        /// </summary>
        /// <param name="eReference">変数参照種別</param>
        /// <param name="oVariableNumber">変数番号</param>
        /// <returns>変数</returns>
        public TELRIVIA.MLV5.Common.Variable.Data.VariableItem GetVariable(EnumVariableReference eReference,
            VariableNumber oVariableNumber)
        {
            if (eReference == EnumVariableReference.Local)
            {
                if (TELRIVIA.MLV5.MLPrint.Manager.File == null)
                {
                    return null;
                }
                if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile == null)
                {
                    return null;
                }
                if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables == null)
                {
                    return null;
                }
                return TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables.GetVariable(oVariableNumber);
            }
            else
            {
                if (TELRIVIA.MLV5.MLPrint.Manager.File == null)
                {
                    return null;
                }
                if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile == null)
                {
                    return null;
                }
                if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings == null)
                {
                    return null;
                }
                string sErrorMessage;
                // The global file path is resolved like any other load or save path. The error
                // text is not used here; a failed load shows up as a null file and a null result.
                MLFile oGlobalFile = TELRIVIA.MLV5.MLPrint.Manager.File.GetReferFile(
                    TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(
                    TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.GlobalInformationFile), out sErrorMessage);
                if (oGlobalFile == null)
                {
                    return null;
                }
                if (oGlobalFile.Variables == null)
                {
                    return null;
                }
                return oGlobalFile.Variables.GetVariable(oVariableNumber);
            }
        }

        /// <summary>
        /// データソースの日付/時刻置き換え情報を返す
        /// </summary>
        public ReplaceDateTime GetDataSourceValueReplaceInfo()
        {
            ReplaceDateTime oRInfo = new ReplaceDateTime();
            DateTime oBaseDateTime;
            DateTime oNow;
            TELRIVIA.MLV5.MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNow);
            oRInfo.SystemDateTime = oNow;
            oRInfo.BaseDateTime = oBaseDateTime;
            // BaseDate maps to base-date replacement and SystemDate to system-time replacement;
            // every other option value means no replacement.
            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OptionData.DateConvertSettings.DateConvertType)
            {
                case EnumDateConvertType.BaseDate:
                    oRInfo.ReplaceType = EnumReplaceType.BaseDateTime;
                    break;
                case EnumDateConvertType.SystemDate:
                    oRInfo.ReplaceType = EnumReplaceType.SystemDateTime;
                    break;
                default:
                    oRInfo.ReplaceType = EnumReplaceType.None;
                    break;
            }
            return oRInfo;
        }

        /// <summary>
        /// データ読み取り
        /// </summary>
        /// <param name="bAfterIsPrintPreview">連携元ウィンドウから印刷イメージ入力に戻った場合はTrue</param>
        /// <param name="sNewFolder">新規ページ情報フォルダパス</param>
        /// <param name="sOldFolder">古いページ情報ファイルパス</param>
        /// <returns>成否</returns>
        public bool ReadData(bool bAfterIsPrintPreview, string sNewFolder, out string sOldFolder)
        {
            CloseContextMenu();

            // Stays empty if counting the files fails, so callers that delete sOldFolder receive
            // an empty path on that failure.
            sOldFolder = string.Empty;
            try
            {
                // Detached so that the CurrentPageNumber reset below does not run the normal page
                // switch, which would save the old page into the new folder. The explicit
                // ChangedCurrentPageInfo call further down takes its place, and the finally block
                // reattaches the handler.
                ViewModel.PropertyChanged -= InputViewModel_PropertyChanged;
                // ページ情報ファイル数を求める
                int nHeaderFiles = 0;
                int nRowFiles = 0;
                int nListFiles = 0;

                try
                {
                    // 連番となっているページ情報ファイル数を取得
                    string[] oHeaderFiles = Directory.GetFiles(sNewFolder, "Header*", SearchOption.TopDirectoryOnly);
                    string[] oRowFiles = Directory.GetFiles(sNewFolder, "Row*", SearchOption.TopDirectoryOnly);

                    nHeaderFiles = oHeaderFiles.Count();
                    nRowFiles = oRowFiles.Count();

                    nListFiles = Math.Max(nHeaderFiles, nRowFiles);
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    return false;
                }

                if (nHeaderFiles < nRowFiles)
                {
                    ViewModel.TotalPageNumber = nRowFiles;
                }
                else
                {
                    ViewModel.TotalPageNumber = nHeaderFiles;
                }

                // ページ情報ファイルが存在しない場合は、新しいページを追加する必要がある
                // ページ情報ファイルが存在する場合の連携元ウィンドウから呼出の場合は内容を引継ぐため呼出の場合は、新しいページの追加を抑制しない
                // ページ情報ファイル存在しても、連携元ウィンドウに戻った呼出じゃない場合は、ページ情報ファイルが
                // 不完全な状態になった可能性がある
                // ページ情報ファイルの数が0の場合は、変更されていない場合を除いて、完全な状態ではない。
                if (ViewModel.TotalPageNumber < 1)
                {
                    SetNewPageFlag();
                }
                else
                {
                    if (!bAfterIsPrintPreview)
                    {
                        HasNewPage = false;
                    }
                }

                // Fresh data starts unfiltered. A return from preview keeps the user's filter.
                if (!bAfterIsPrintPreview)
                {
                    // フィルタ情報をクリアする
                    ClearFilter();
                }

                // 別ウィンドウから戻る場合でなければ、また、ページ情報ファイル数が現在のページ数より、少なくなった場合は、現在ページから表示する。
                sOldFolder = PageInfoFolder;
                PageInfoFolder = sNewFolder;

                // Page 1 is shown unless this is a return from preview and the current page still
                // exists. Example: returning from preview on page 4 with only 3 page files resets
                // to page 1.
                if (!bAfterIsPrintPreview || nListFiles < this.ViewModel.CurrentPageNumber)
                {
                    OldPageNumber = 1;
                    ViewModel.CurrentPageNumber = 1;
                }

                // 現在ページを表示する
                ChangedCurrentPageInfo(true, (!bAfterIsPrintPreview || nListFiles < this.ViewModel.CurrentPageNumber));
                if (!bAfterIsPrintPreview)
                {
                    // 修正フラグを偽にする
                    IsDataEdited = false;
                }
                return true;
            }
            finally
            {
                // Runs on every exit, including failure, so command states are refreshed and the
                // page-number handler is always reattached.
                ViewModel.AllCommandCanExecute();
                TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.PrintStart);
                TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Preview);
                ViewModel.PropertyChanged += InputViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// 現在のデータを保存
        /// </summary>
        /// <returns>ページ情報フォルダパス</returns>
        public string SaveData()
        {
            CloseContextMenu();

            if (View != null)
            {
                View.PostEditorChanginValue(false);
            }
            TELRIVIA.MLV5.MLPrint.Manager.Input.SavePageInfoFile(PageInfoFolder, CurrentPageNumber, ViewModel.CurrentFieldInfos, ViewModel.CurrentPageInfo, false);
            return PageInfoFolder;
        }

        /// <summary>
        /// リアルタイムレイアウト用現在データを保存
        /// </summary>
        /// <returns>ページ情報フォルダパス</returns>
        public string RealTimePreviewSaveData()
        {
            if(TELRIVIA.MLV5.MLPrint.Manager.App.ApplicationStatus != App.EnumApplicationStatus.RunningInputCheck)
            {
                CloseContextMenu();

                if (View != null)
                {
                    View.PostEditorChanginValue(true);
                }
                // The lock keeps two overlapping real-time preview saves from writing the page
                // file at the same time.
                lock (m_oLockObject){
                    TELRIVIA.MLV5.MLPrint.Manager.Input.SavePageInfoFile(PageInfoFolder, CurrentPageNumber, ViewModel.CurrentFieldInfos, ViewModel.CurrentPageInfo, false);
                }
            }
            return PageInfoFolder;
        }
        /// <summary>
        /// 外部データファイルを読み込む
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult ReadFile()
        {
            CloseContextMenu();

            // 現在のデータを保存
            SaveData();

            string sFileName = TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(InputSettings.ExternalFileSettings.FileName);

            // パスが存在しない、また、再印刷後連続印刷じゃない場合
            if (string.IsNullOrEmpty(sFileName) || !System.IO.File.Exists(sFileName) || InputSettings.PrintOperationSettings.OtherSettings.IsFileDialog)
            {
                CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectInputData);
                oDialog.Title = GetString(Const.ResourceKeys.OpenExternalFileDialog.Title);
                oDialog.FileName = sFileName;
                if (InputSettings.ExternalFileSettings.FileType == EnumExternalFileType.Variable)
                {
                    oDialog.Filter = GetString(Const.ResourceKeys.OpenExternalFileDialog.VariableTypeFilter);
                    oDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
                    oDialog.EncodeType = InputSettings.ExternalFileSettings.VariableFileSettings.EncodingType;
                    if (!string.IsNullOrEmpty(oDialog.FileName))
                    {
                        // Example: a stored name of "DATA.TXT" is lower-cased to ".txt" and
                        // preselects filter 2. No extension or ".csv" selects 1, ".prn" selects 3,
                        // and any other extension selects 4.
                        switch (Path.GetExtension(oDialog.FileName).ToLower())
                        {
                            case "":
                            case ".csv":
                                oDialog.DefaultExtension = ".csv";
                                oDialog.FilterIndex = 1;
                                break;
                            case ".txt":
                                oDialog.DefaultExtension = ".txt";
                                oDialog.FilterIndex = 2;
                                break;
                            case ".prn":
                                oDialog.FilterIndex = 3;
                                oDialog.DefaultExtension = ".prn";
                                break;
                            default:
                                oDialog.FilterIndex = 4;
                                break;
                        }
                    }
                    else
                    {
                        oDialog.DefaultExtension = ".csv";
                        oDialog.FilterIndex = 1;
                    }
                }
                else
                {
                    oDialog.Filter = GetString(Const.ResourceKeys.OpenExternalFileDialog.FixedTypeFilter);
                }

                // Cancelling the dialog returns before any flag is set or any settings are
                // written.
                EnumResult eResult = oDialog.ShowDialog(Application.Current.MainWindow);
                if (eResult != EnumResult.OK)
                {
                    return EnumResult.Cancel;
                }
                // The chosen path and, for variable-length files, the chosen encoding are written
                // into the settings, so the next read starts from them.
                InputSettings.ExternalFileSettings.FileName = oDialog.FileName;
                sFileName = oDialog.FileName;

                if (oDialog.CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                {
                    InputSettings.ExternalFileSettings.VariableFileSettings.EncodingType = oDialog.EncodeType;
                }
            }

            // InputSettingsを更新
            TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();

            // Set before the worker starts and cleared by the completion handler, so listeners can
            // block other actions during the read.
            m_bIsRead = true;
            if (ReadStatusChanged != null)
            {
                ReadStatusChanged();
            }

            // 進捗メッセージを表示する
            string sProgressMsg = string.Format(GetString(Const.ResourceKeys.ProgressMessageExternalFile.Message), 0);
            m_oProgressMessage = new ProgressMessage(GetString(Const.ResourceKeys.ProgressMessageExternalFile.Title), sProgressMsg);
            // Closing the progress dialog early cancels the worker through
            // ProgressExternalFileMessageClosed.
            m_oProgressMessage.Closed += new EventHandler(ProgressExternalFileMessageClosed);
            m_oProgressMessage.Show();

            // 外部ファイル取得を開始
            m_oExternalFileWorker.RunWorkerAsync(new ReadExternalFileArgs() { FieldInfos = FieldInfos });
            return EnumResult.OK;
        }

        /// <summary>
        /// 外部データファイルを読み込む
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="sError">エラー</param>
        /// <returns>成否</returns>
        public bool ReadFile(string sFilePath, out string sError)
        {
            sError = string.Empty;

            SaveData();
            m_bIsRead = true;
            if (ReadStatusChanged != null)
            {
                ReadStatusChanged();
            }

            try
            {
                // The finally block still clears the read flag on this early return.
                if (string.IsNullOrEmpty(sFilePath))
                {
                    sError = GetString("MessageBoxText.W_ExternalFilePathEmpty");
                    return false;
                }

                string sExternalFilePath;
                sExternalFilePath = TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(sFilePath);

                string sNewDataFolder;
                string sOldDataFolder;
                ReplaceDateTime oRInfo = TELRIVIA.MLV5.MLPrint.Manager.Input.GetDataSourceValueReplaceInfo();
                ArrayOfVariable arrayLV = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
                ArrayOfVariable arrayGV = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;
                if (InputSettings.ExternalFileSettings.FileType == EnumExternalFileType.Variable)
                {

                    // Called here without a worker argument, unlike DoWorkExternalFile, so no
                    // progress is reported and no cancellation is possible.
                    LoadExternalVariableLengthFile(sExternalFilePath, ViewModel.CurrentFieldInfos, oRInfo, arrayLV, arrayGV, out sNewDataFolder);
                }
                else
                {
                    LoadExternalFixedLengthFile(sExternalFilePath, ViewModel.CurrentFieldInfos, oRInfo, arrayLV, arrayGV, out sNewDataFolder);
                }

                // Cleared before the data is adopted, so listeners see the read as finished while
                // ReadData or the layout list runs. The finally block covers the exits that skip
                // this.
                if (m_bIsRead)
                {
                    m_bIsRead = false;
                    if (ReadStatusChanged != null)
                    {
                        ReadStatusChanged();
                    }
                }

                // In sort mode with automatic layout judgement, the new folder goes to the layout
                // list instead of the input window, and no folder is deleted here.
                if (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode == App.EnumOperationMode.PrintSort && InputSettings.PrintOperationSettings.OtherSettings.IsAutoLayoutJudge)
                {
                    if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.CreateList(sNewDataFolder, out sError))
                    {
                        return false;
                    }
                }
                else
                {
                    // データを解析する
                    if (!ReadData(false, sNewDataFolder, out sOldDataFolder))
                    {
                        // On failure the new folder is discarded and the current folder stays in
                        // use. On success the old folder returned by ReadData is deleted instead.
                        LibFile.DeleteFolder(sNewDataFolder);
                        sError = GetString(Const.ResourceKeys.MessageBoxText.W_ReadExternalFileFailed, GetString(Const.ResourceKeys.MessageBoxText.W_InputWindow));
                        return false;
                    }
                    LibFile.DeleteFolder(sOldDataFolder);
                }
                return true;
            }
            catch (Exception oException)
            {
                HandleException(oException, false);
                sError = GetString(Const.ResourceKeys.MessageBoxText.W_ReadExternalFileFailed, oException.Message);
                return false;
            }
            finally
            {
                if (m_bIsRead)
                {
                    m_bIsRead = false;
                    if (ReadStatusChanged != null)
                    {
                        ReadStatusChanged();
                    }
                }
            }
        }

        /// <summary>
        ///  外部データファイルを書き込む
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult SaveFile()
        {
            CloseContextMenu();

            // 現在のデータを保存
            SaveData();

            // 外部データファイルのパスの存在確認
            bool bWriteFile = true;
            // Relative stored names are resolved the same way as when reading.
            string sFilePath = TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(InputSettings.ExternalFileSettings.FileName);
            // An existing file is not overwritten without confirmation. Answering OK writes the
            // file to the stored path without the save dialog; answering Cancel offers the save
            // dialog, so the user can choose another file.
            if (!string.IsNullOrEmpty(sFilePath) && System.IO.File.Exists(sFilePath))
            {
                bWriteFile = true;
                if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_IsOverWroteExternalFile, sFilePath),
                                   MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#")
                                   == MessageBoxResult.OK)
                {
                    bWriteFile = false;
                }
                else
                {
                    bWriteFile = true;
                }
            }
            // 外部データファイルを書き込む？
            if (bWriteFile)
            {
                // The dialog preselects its filter from the extension by the same mapping as
                // ReadFile: none or .csv gives 1, .txt 2, .prn 3, anything else 4.
                CustomSaveFileDialog oDialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveInputData);
                oDialog.Title = GetString(Const.ResourceKeys.SaveExternalFileDialog.Title);
                oDialog.FileName = sFilePath;
                if (InputSettings.ExternalFileSettings.FileType == EnumExternalFileType.Variable)
                {
                    oDialog.Filter = GetString(Const.ResourceKeys.SaveExternalFileDialog.VariableTypeFilter);
                    oDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
                    oDialog.EncodeType = InputSettings.ExternalFileSettings.VariableFileSettings.EncodingType;
                    if (!string.IsNullOrEmpty(oDialog.FileName))
                    {
                        switch (Path.GetExtension(oDialog.FileName).ToLower())
                        {
                            case "":
                            case ".csv":
                                oDialog.DefaultExtension = ".csv";
                                oDialog.FilterIndex = 1;
                                break;
                            case ".txt":
                                oDialog.DefaultExtension = ".txt";
                                oDialog.FilterIndex = 2;
                                break;
                            case ".prn":
                                oDialog.DefaultExtension = ".prn";
                                oDialog.FilterIndex = 3;
                                break;
                            default:
                                oDialog.FilterIndex = 4;
                                break;
                        }
                    }
                    else
                    {
                        oDialog.DefaultExtension = ".csv";
                        oDialog.FilterIndex = 1;
                    }
                }
                else
                {
                    oDialog.Filter = GetString(Const.ResourceKeys.SaveExternalFileDialog.FixedTypeFilter);
                }

                EnumResult eResult = oDialog.ShowDialog(Application.Current.MainWindow);
                if (eResult != EnumResult.OK)
                {
                    // Cancel leaves the file unwritten and IsDataEdited unchanged.
                    return EnumResult.Cancel;
                }
                InputSettings.ExternalFileSettings.FileName = oDialog.FileName;
                sFilePath = oDialog.FileName;

                if (oDialog.CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                {
                    InputSettings.ExternalFileSettings.VariableFileSettings.EncodingType = oDialog.EncodeType;
                }
            }

            // InputSettingsを更新
            TELRIVIA.MLV5.MLPrint.Manager.File.UpdateEdit();

            // 外部ファイルを書き込む
            try
            {
                if (InputSettings.ExternalFileSettings.FileType == EnumExternalFileType.Variable)
                {
                    // Called without a worker argument, so it runs synchronously without progress.
                    // It covers pages 1 to TotalPageNumber, which excludes an uncounted pending
                    // page.
                    SaveExternalVariableLengthFile(null, sFilePath, PageInfoFolder, TotalPageNumber, ViewModel.CurrentFieldInfos);
                }
                else
                {
                    SaveExternalFixedLengthFile(null, sFilePath, PageInfoFolder, TotalPageNumber, ViewModel.CurrentFieldInfos);
                }

                // データ修正フラグを偽にする
                IsDataEdited = false;
                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                HandleException(oException, false);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExternalFileFailed, oException.Message),
                    MessageBoxButton.OK, Caption: "#AppName#");
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ODBCからデータを取得する
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult ReadOdbc()
        {
            CloseContextMenu();

            // 現在のデータを保存
            SaveData();

            m_bIsRead = true;
            if (ReadStatusChanged != null)
            {
                ReadStatusChanged();
            }

            // 進捗メッセージを表示する
            string sProgressMsg = string.Format(GetString(Const.ResourceKeys.ProgressMessageOdbc.Message), 0);
            m_oProgressMessage = new ProgressMessage(GetString(Const.ResourceKeys.ProgressMessageOdbc.Title), sProgressMsg);
            m_oProgressMessage.Closed += new EventHandler(ProgressOdbcMessageClosed);
            m_oProgressMessage.Show();

            // ODBCサーバからのデータ取得を開始
            m_oOdbcWorker.RunWorkerAsync(new ReadOdbcArgs() { FieldInfos = FieldInfos, CurrentPageInfo = ViewModel.CurrentPageInfo });
            return EnumResult.OK;

        }

        /// <summary>
        /// Excelからデータを取得する
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult ReadExcel(bool bSkipShowFileDialog = false)
        {
            CloseContextMenu();

            // 現在のデータを保存
            SaveData();

            if (!bSkipShowFileDialog)
            {
                bool bOpenExcelFileDialog = false;
                // The dialog is only offered for files of format version 5 or later that enable
                // it; an exception from the version check means no dialog.
                try
                {
                    if (TELRIVIA.MLV5.MLPrint.Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6))
                    {
                        bOpenExcelFileDialog = InputSettings.PrintOperationSettings.OtherSettings.IsExcelDialog;
                    }
                }
                catch
                {
                }
                if (bOpenExcelFileDialog)
                {
                    CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectExcel);
                    oDialog.Title = GetString(Const.ResourceKeys.OpenExcelFileDialog.Title);
                    oDialog.FileName = TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(InputSettings.ExcelSettings.FileName);
                    oDialog.Filter = GetString(Const.ResourceKeys.OpenExcelFileDialog.Filter);

                    EnumResult eResult = oDialog.ShowDialog(Application.Current.MainWindow);
                    if (eResult != EnumResult.OK)
                    {
                        return EnumResult.Cancel;
                    }

                    try
                    {
                        // Loads the chosen workbook. Any failure is reported and ends the command
                        // before the settings are touched.
                        TELRIVIA.MLV5.MLPrint.Manager.Input.LoadExcelDataSet(oDialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ExcelFileLoadFailed, ex.Message),
                            MessageBoxButton.OK, Caption: "#AppName#");
                        HandleException(ex, false);
                        return EnumResult.Error;
                    }

                    // Stored in display form, unlike the external-file path, which is stored as
                    // returned by its dialog.
                    InputSettings.ExcelSettings.FileName = TELRIVIA.MLV5.MLPrint.Manager.File.GetDisplayFilePath(oDialog.FileName);

                    if (string.IsNullOrWhiteSpace(InputSettings.ExcelSettings.TableName))
                    {
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ExcelFileSettingsInvalid),
                            MessageBoxButton.OK, Caption: "#AppName#");
                        return EnumResult.Error;
                    }
                    try
                    {
                        // Called only to prove that the configured table exists; its result is
                        // discarded. A missing table is reported, and any other exception from
                        // this call propagates to the caller.
                        LibExcelReader.GetDataTable(oDialog.FileName,
                            InputSettings.ExcelSettings.TableName,
                            InputSettings.ExcelSettings.SetFirstRowDataAsFieldName);
                    }
                    catch (ExcelTableNotFoundException)
                    {
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ExcelFileTableNotFound, InputSettings.ExcelSettings.TableName),
                            MessageBoxButton.OK, Caption: "#AppName#");
                        return EnumResult.Error;
                    }
                }
            }

            m_bIsRead = true;
            if (ReadStatusChanged != null)
            {
                ReadStatusChanged();
            }

            // 進捗メッセージを表示する
            string sProgressMsg = string.Format(GetString(Const.ResourceKeys.ProgressMessageExcel.Message), 0);
            m_oProgressMessage = new ProgressMessage(GetString(Const.ResourceKeys.ProgressMessageExcel.Title), sProgressMsg);
            m_oProgressMessage.Closed += new EventHandler(ProgressExcelMessageClosed);
            m_oProgressMessage.Show();

            // Excelファイルからのデータ取得を開始
            m_oExcelWorker.RunWorkerAsync(new ReadExcelArgs() { FieldInfos = FieldInfos, CurrentPageInfo = ViewModel.CurrentPageInfo });
            return EnumResult.OK;
        }

        /// <summary>
        /// 入力情報の表示時の初期値が存在するか
        /// </summary>
        /// <param name="oInputItem">入力情報</param>
        /// <returns>成否</returns>
        public bool HasInitialValueOnDisplay(TELRIVIA.MLV5.Common.Input.Data.Input oInputItem)
        {
            if (oInputItem.IsRow)
            {
                return false;
            }
            if (GetPrintOperationSettings().InputOperationSettings.InitialValueHead != EnumInitialValueHead.Display)
            {
                return false;
            }

            ArrayOfVariable oLocalVars = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable oGlobalVars = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            DateTime oBaseDateTime;
            DateTime oNow;
            TELRIVIA.MLV5.MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNow);
            if (string.IsNullOrEmpty(GetInputInitialValue(oInputItem, oNow, oBaseDateTime, oLocalVars, oGlobalVars, true, this.MLEdit.MLEncoding)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 入力情報の受取時点の初期値が存在するか
        /// </summary>
        /// <param name="oInputItem">入力情報</param>
        /// <returns>成否</returns>
        public bool HasInitialValueOnGotFocus(TELRIVIA.MLV5.Common.Input.Data.Input oInputItem)
        {
            if (oInputItem.IsRow)
            {
                if (GetPrintOperationSettings().InputOperationSettings.InitialValueRow != EnumInitialValueRow.GetFocus)
                {
                    return false;
                }

            }
            else
            {
                if (GetPrintOperationSettings().InputOperationSettings.InitialValueHead != EnumInitialValueHead.GetFocus)
                {
                    return false;
                }
            }

            ArrayOfVariable oLocalVars = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable oGlobalVars = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            DateTime oBaseDateTime;
            DateTime oNow;
            TELRIVIA.MLV5.MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNow);
            if (string.IsNullOrEmpty(GetInputInitialValue(oInputItem, oNow, oBaseDateTime, oLocalVars, oGlobalVars, true, this.MLEdit.MLEncoding)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 入力情報の送出時点の初期値が存在するか
        /// </summary>
        /// <param name="oInputItem">入力情報</param>
        /// <returns>成否</returns>
        public bool HasInitialValueOnLostFocus(TELRIVIA.MLV5.Common.Input.Data.Input oInputItem)
        {
            if (oInputItem.IsRow)
            {
                if (GetPrintOperationSettings().InputOperationSettings.InitialValueRow != EnumInitialValueRow.LostFocus)
                {
                    return false;
                }
            }
            else
            {
                if (GetPrintOperationSettings().InputOperationSettings.InitialValueHead != EnumInitialValueHead.LostFocus)
                {
                    return false;
                }
            }

            ArrayOfVariable oLocalVars = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable oGlobalVars = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            DateTime oBaseDateTime;
            DateTime oNow;
            TELRIVIA.MLV5.MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNow);
            if (string.IsNullOrEmpty(GetInputInitialValue(oInputItem, oNow, oBaseDateTime, oLocalVars, oGlobalVars, true, this.MLEdit.MLEncoding)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ヘッダー項目の値を取得する。
        /// </summary>
        /// <param name="Page">ページ情報</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <returns>入力値</returns>
        public string GetHeaderValue(PageInfo Page, string ObjectID)
        {
            FieldInfo Info = FieldInfos[ObjectID];
            if (Info.IsRow == true)
            {
                throw new InvalidOperationException();
            }

            return Page.HeaderValues.Values[Info.FieldIndex];
        }

        /// <summary>
        /// ヘッダー項目の値を設定する。
        /// </summary>
        /// <param name="Page">ページ情報</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <param name="Value">入力値</param>
        public void SetHeaderValue(PageInfo Page, string ObjectID, string Value)
        {
            FieldInfo Info = FieldInfos[ObjectID];
            if (Info.IsRow == true)
            {
                throw new InvalidOperationException();
            }

            Page.HeaderValues.Values[Info.FieldIndex] = Value;
        }

        /// <summary>
        /// 行項目の値を取得する。
        /// </summary>
        /// <param name="Page">ページ情報</param>
        /// <param name="RowIndex">入力値行番号(0開始)</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <returns>入力値</returns>
        public string GetRowValue(PageInfo Page, int RowIndex, string ObjectID)
        {
            FieldInfo Info = FieldInfos[ObjectID];
            if (Info.IsRow == false)
            {
                throw new InvalidOperationException();
            }

            return Page.RowValues[RowIndex].Values[Info.FieldIndex];
        }

        /// <summary>
        /// 行項目の値を設定する。
        /// </summary>
        /// <param name="Page">ページ情報</param>
        /// <param name="RowIndex">入力値行番号(0開始)</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <param name="Value">入力値</param>
        public void SetRowValue(PageInfo Page, int RowIndex, string ObjectID, string Value)
        {
            FieldInfo Info = FieldInfos[ObjectID];
            if (Info.IsRow != true)
            {
                throw new InvalidOperationException();
            }

            Page.RowValues[RowIndex].Values[Info.FieldIndex] = Value;
        }

        /// <summary>
        /// 新規ページの入力チェック予約
        /// </summary>
        public void SetNewPageFlag()
        {
            // ※最大エントリ数が３５万桁なので、オーバーフローの心配はない
            if (TotalPageNumber >= 350000)
            {
                throw new InvalidOperationException();
            }
            HasNewPage = true;
        }

        /// <summary>
        /// ヘッダー項目の初期値を設定する
        /// </summary>
        /// <param name="Page">設定対象になるページ情報</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <param name="IsNofityToView">入力値の変更をビューに通知するかどうか</param>
        /// <returns>初期値が設定された場合はTrue</returns>
        public bool SetInitialHeaderValue(PageInfo Page, string ObjectID, bool IsNofityToView)
        {
            TELRIVIA.MLV5.Common.Input.Data.Input oItem;
            // Both lookups throw for an unknown ID, so callers must pass IDs taken from
            // FieldInfos.
            if (!GetInputItem(ObjectID, out oItem))
            {
                throw new InvalidOperationException();
            }

            FieldInfo oInfo = FieldInfos[ObjectID];
            if (oInfo.IsRow == true)
            {
                throw new InvalidOperationException();
            }

            ArrayOfVariable oLocalVars = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable oGlobalVars = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            DateTime oBaseDateTime;
            DateTime oNow;
            TELRIVIA.MLV5.MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNow);
            string sInitialValue = GetInputInitialValue(oItem, oNow, oBaseDateTime, oLocalVars, oGlobalVars, true, this.MLEdit.MLEncoding);

            //初期値がNULLでもDirectTableならメッセージ表示者の情報が入る可能性があるので、落ちないように修正
            if (String.IsNullOrEmpty(sInitialValue) && !oItem.IsDirectTable)
            {
                return false;
            }

            // An empty value (possible for direct tables) does not overwrite whatever the page
            // already holds.
            if (!string.IsNullOrEmpty(sInitialValue))
            {
                Page.HeaderValues.Values[oInfo.FieldIndex] = sInitialValue;
            }

            //ダイレクトテーブル編集
            if (oItem.IsDirectTable && !oItem.TableDisplaySettings.IsConverKey)
            {
                SetDirectTableConvertedValue(Page, ViewModel.CurrentFieldInfos, oItem, 0, false);
            }
                        
            // Unlike the row version, the change notification is sent even when IsNofityToView is
            // false; the flag is passed along for the notification to respect.
            NotifyInputValueChanging(Page, ViewModel.CurrentFieldInfos, oItem, 0, IsNofityToView);

            // Both edit-display kinds are refreshed through the same header edit-field call.
            if (IsNofityToView)
            {
                if (oItem.IsInsideEditDisplayFiled)
                {
                    RefreshHeaderInputEditField(oItem);
                }
                else if (oItem.IsEditDisplayFiled)
                {
                    RefreshHeaderInputEditField(oItem);
                }
            }

            return true;
        }

        /// <summary>
        /// 行項目の初期値を設定する
        /// </summary>
        /// <param name="Page">設定対象になるページ情報</param>
        /// <param name="RowIndex">ページ情報内の行インデックス</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <param name="IsNofityToView">入力値の変更をビューに通知するかどうか</param>
        /// <returns>初期値が設定された場合はTrue</returns>
        public bool SetInitialRowValue(PageInfo Page, int RowIndex, string ObjectID, bool IsNofityToView, bool IsNewPage = false)
        {
            TELRIVIA.MLV5.Common.Input.Data.Input oItem;
            if (!GetInputItem(ObjectID, out oItem))
            {
                throw new InvalidOperationException();
            }

            FieldInfo oInfo = FieldInfos[ObjectID];
            if (oInfo.IsRow == false)
            {
                throw new InvalidOperationException();
            }

            ArrayOfVariable oLocalVars = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable oGlobalVars = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            DateTime oBaseDateTime;
            DateTime oNow;
            TELRIVIA.MLV5.MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNow);
            string sInitialValue = GetInputInitialValue(oItem, oNow, oBaseDateTime, oLocalVars, oGlobalVars, true, this.MLEdit.MLEncoding);

            //初期値がNULLでもDirectTableならメッセージ表示者の情報が入る可能性があるので、落ちないように修正
            if (String.IsNullOrEmpty(sInitialValue) && !oItem.IsDirectTable)
            {
                return false;
            }

            if (IsNewPage)
            {
                AddInitialRowValueItem(Page, FieldInfos, RowIndex);
            }

            // Unlike the header version, a direct-table item's empty value is written as well,
            // replacing whatever the cell held.
            Page.RowValues[RowIndex].Values[oInfo.FieldIndex] = sInitialValue;

            //ダイレクトテーブル編集
            if (oItem.IsDirectTable && !oItem.TableDisplaySettings.IsConverKey)
            {
                SetDirectTableConvertedValue(Page, ViewModel.CurrentFieldInfos, oItem, RowIndex, false);
            }

            // Notification and editor refresh only happen when the caller asks for them, so rows
            // filled on a page that is not shown stay silent.
            if (IsNofityToView)
            {
                NotifyInputValueChanging(Page, ViewModel.CurrentFieldInfos, oItem, RowIndex, IsNofityToView);

                if (oItem.IsInsideEditDisplayFiled)
                {
                    RefreshRowInputEditField(RowIndex, oItem);
                }
                else if (oItem.IsEditDisplayFiled)
                {
                    RefreshRowInputEditField(RowIndex, oItem);
                }
            }

            return true;
        }

        /// <summary>
        /// 行項目の自動形成設定を設定する
        /// </summary>
        /// <param name="Page">設定対象になるページ情報</param>
        /// <param name="TargetRowIndex">ページ情報内の設定対象になる行インデックス</param>
        /// <param name="SourceRowIndex">ページ情報内の形成元になる行インデックス</param>
        /// <param name="ObjectID">入力オブジェクトID</param>
        /// <param name="IsNofityToView">入力値の変更をビューに通知するかどうか</param>
        /// <returns>自動形成値が設定された場合はTrue</returns>
        public bool SetAutomaticRowValue(PageInfo Page, int TargetRowIndex, int SourceRowIndex, string ObjectID, bool IsNofityToView)
        {
            TELRIVIA.MLV5.Common.Input.Data.Input oItem;
            if (!GetInputItem(ObjectID, out oItem))
            {
                throw new InvalidOperationException();
            }

            FieldInfo oInfo = FieldInfos[ObjectID];
            if (oInfo.IsRow == false)
            {
                throw new InvalidOperationException();
            }

            // The source is always the current page's rows, whatever page is passed in as Page.
            string sValue = ViewModel.CurrentPageInfo.RowValues[SourceRowIndex].Values[oInfo.FieldIndex];

            //初期値がNULLでもDirectTableならメッセージ表示者の情報が入る可能性があるので、落ちないように修正
            if (String.IsNullOrEmpty(sValue) && !oItem.IsDirectTable)
            {
                return false;
            }

            Page.RowValues[TargetRowIndex].Values[oInfo.FieldIndex] = sValue;

            //ダイレクトテーブル編集
            if (oItem.IsDirectTable && !oItem.TableDisplaySettings.IsConverKey)
            {
                SetDirectTableConvertedValue(Page, ViewModel.CurrentFieldInfos, oItem, TargetRowIndex, false);
            }

            if (IsNofityToView)
            {
                NotifyInputValueChanging(Page, ViewModel.CurrentFieldInfos, oItem, TargetRowIndex, IsNofityToView);

                if (oItem.IsInsideEditDisplayFiled)
                {
                    RefreshRowInputEditField(TargetRowIndex, oItem);
                }
                else if (oItem.IsEditDisplayFiled)
                {
                    RefreshRowInputEditField(TargetRowIndex, oItem);
                }
            }

            return true;
        }

        /// <summary>
        /// 画面上でフォーカスされている行番号
        /// </summary>
        /// <returns>画面上でフォーカスされている行番号</returns>
        public int? GetFocusedRowNumber()
        {
            if (View == null)
            {
                return null;
            }

            if (!MlGridView.IsDataRowHandle(View.grdViewRow.FocusedRowHandle))
            {
                return null;
            }

            return View.grdCtrlRow.GetListIndexByRowHandle(View.grdViewRow.FocusedRowHandle) + 1;
        }

        /// <summary>
        /// 選択されている行を返す
        /// </summary>
        /// <param name="bIsCountNewRow">新規行を含むか</param>
        /// <param name="bIsCountEditingRow">編集中行を含むか</param>
        /// <returns></returns>
        public List<RowValueItem> GetSelectedRows(bool bIsCountNewRow, bool bIsCountEditingRow)
        {
            List<RowValueItem> oRowValues = new List<RowValueItem>();
            List<int> oSortRowListIndexes = GetSelectedRowListIndexes(bIsCountNewRow, bIsCountEditingRow);
            if (oSortRowListIndexes == null || oSortRowListIndexes.Count < 1)
            {
                return oRowValues;
            }
            foreach (int iIndex in oSortRowListIndexes)
            {
                oRowValues.Add(ViewModel.CurrentPageInfo.RowValues[iIndex]);
            }
            return oRowValues;
        }

        /// <summary>
        /// 表示されている行を返す
        /// </summary>
        /// <param name="bIsCountNewRow">新規行を含むか</param>
        /// <returns></returns>
        public List<RowValueItem> GetVisibleRows(bool bIsCountNewRow = false)
        {
            List<RowValueItem> oRowValues = new List<RowValueItem>();
            List<int> oSortRowListIndexes = GetVisibleRowListIndexes(bIsCountNewRow);
            if (oSortRowListIndexes == null || oSortRowListIndexes.Count < 1)
            {
                return oRowValues;
            }
            foreach (int iIndex in oSortRowListIndexes)
            {
                oRowValues.Add(ViewModel.CurrentPageInfo.RowValues[iIndex]);
            }
            return oRowValues;
        }

        /// <summary>
        /// 選択行のインデックスのリストを返す
        /// </summary>
        /// <param name="bIsCountNewRow">新規行を含むか</param>
        /// <param name="bIsCountEditingRow">編集中行を含むか</param>
        /// <returns></returns>
        public List<int> GetSelectedRowListIndexes(bool bIsCountNewRow, bool bIsCountEditingRow)
        {
            if (View == null)
            {
                return new List<int>();
            }

            int[] decSelectedRowHandles = View.grdViewRow.GetSelectedRowHandles();
            if (decSelectedRowHandles.Length == 1)
            {
                if (!(MlGridView.IsDataRowHandle(decSelectedRowHandles[0])
                && View.IsSelectedLinesByUser))
                {
                    return new List<int>();
                }
            }

            // The edited row stays counted when its editor is a text editor with selected text or
            // an empty value; in that case the user is working on text rather than on the row. Any
            // other active editor excludes its row.
            int? nNowEditedIndex = null;
            if (!bIsCountEditingRow)
            {
                if (View.grdViewRow.ActiveEditor != null)
                {
                    if (MlGridView.IsDataRowHandle(View.grdViewRow.FocusedRowHandle))
                    {
                        bool bIsTextEditer = false;
                        DevExpress.Xpf.Editors.BaseEdit oBaseEdit = View.grdViewRow.ActiveEditor;
                        if (oBaseEdit is DevExpress.Xpf.Editors.TextEdit)
                        {
                            DevExpress.Xpf.Editors.TextEdit oEdit = oBaseEdit as DevExpress.Xpf.Editors.TextEdit;
                            if (!string.IsNullOrEmpty(oEdit.SelectedText))
                            {
                                bIsTextEditer = true;
                            }
                            else if (oEdit.EditValue != null)
                            {
                                if (string.IsNullOrEmpty(oEdit.EditValue.ToString()))
                                {
                                    bIsTextEditer = true;
                                }
                            }
                        }
                        if (!bIsTextEditer)
                        {
                            nNowEditedIndex = View.grdCtrlRow.GetListIndexByRowHandle(View.grdViewRow.FocusedRowHandle);
                        }
                    }
                }
            }

            var oRowIndexes = new List<int>();
            foreach (int decSelectedRowHandle in decSelectedRowHandles)
            {
                if (MlGridView.IsDataRowHandle(decSelectedRowHandle))
                {
                    int decIndex = View.grdCtrlRow.GetListIndexByRowHandle(decSelectedRowHandle);

                    if (decIndex >= 0)
                    {
                        // Positions past the end of RowValues are dropped, which covers handles
                        // that were still pointing at rows just removed.
                        if (decIndex <= ViewModel.CurrentPageInfo.RowValues.Count - 1)
                        {
                            if (nNowEditedIndex == null || nNowEditedIndex != decIndex)
                            {
                                if (bIsCountNewRow || ViewModel.CurrentPageInfo.RowValues[decIndex] != null)
                                {
                                    oRowIndexes.Add(decIndex);
                                }
                            }
                        }
                    }
                }
            }
            return oRowIndexes;
        }

        /// <summary>
        /// 表示行のインデックスのリストを返す
        /// </summary>
        /// <param name="bIsCountNewRow">新規行を含むか</param>
        /// <returns>表示行のインデックスのリスト</returns>
        public List<int> GetVisibleRowListIndexes(bool bIsCountNewRow)
        {
            var oRowIndexes = new List<int>();
            if (View == null)
            {
                return oRowIndexes;
            }

            int decRowCount = View.grdCtrlRow.VisibleRowCount;

            for (int inxRowVisible = 0; inxRowVisible < decRowCount; inxRowVisible++)
            {
                int decRowHandle = View.grdCtrlRow.GetRowHandleByVisibleIndex(inxRowVisible);
                if (MlGridView.IsDataRowHandle(decRowHandle))
                {
                    int decIndex = View.grdCtrlRow.GetListIndexByRowHandle(decRowHandle);

                    if (decIndex >= 0)
                    {
                        if (decIndex <= ViewModel.CurrentPageInfo.RowValues.Count - 1)
                        {
                            if (bIsCountNewRow || ViewModel.CurrentPageInfo.RowValues[decIndex] != null)
                            {
                                oRowIndexes.Add(decIndex);
                            }
                        }
                    }
                }
            }
            return oRowIndexes;
        }

        /// <summary>
        /// 選択している行番号を返す
        /// </summary>
        /// <param name="bIsCountNewRow">新規行を含むか</param>
        /// <param name="bIsCountEditingRow">編集中行を含むか</param>
        /// <returns>選択されている行番号のリスト</returns>
        public List<int> GetSelectedRowNumbers(bool bIsCountNewRow, bool bIsCountEditingRow)
        {
            List<int> oRowNumbers = GetSelectedRowListIndexes(bIsCountNewRow, bIsCountEditingRow);
            int decRows = oRowNumbers.Count;
            if (oRowNumbers == null || decRows < 1)
            {
                return oRowNumbers;
            }

            for (int inxRow = 0; inxRow < decRows; inxRow++)
            {
                oRowNumbers[inxRow]++;
            }
            return oRowNumbers;
        }

        /// <summary>
        /// 表示されている行番号を返す
        /// </summary>
        /// <param name="bIsCountNewRow">新規行を含むか</param>
        /// <returns>表示されている行番号</returns>
        public List<int> GetVisibleRowNumbers(bool bIsCountNewRow = false)
        {
            List<int> oRowNumbers = GetVisibleRowListIndexes(bIsCountNewRow);
            int decRows = oRowNumbers.Count;
            if (oRowNumbers == null || decRows < 1)
            {
                return oRowNumbers;
            }

            for (int inxRow = 0; inxRow < decRows; inxRow++)
            {
                oRowNumbers[inxRow]++;
            }
            return oRowNumbers;
        }

        #region 行の切取り処理
        /// <summary>
        /// 行の切取り処理を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanCutRow()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }
            if (IsFiltered)
            {
                return false;
            }

            List<RowValueItem> oRows = GetSelectedRows(false, true);

            if (oRows == null)
            {
                return false;
            }
            if (oRows.Count < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 行の切取り処理を実行する
        /// </summary>
        public void CutRow()
        {
            if (View == null)
            {
                return;
            }

            CloseContextMenu();

            if (View.grdViewRow.ActiveEditor != null)
            {
                View.grdViewRow.CloseEditor();
            }

            List<RowValueItem> oRows = GetSelectedRows(false, true);

            DeleteRow(oRows);

            DataObject oVaues;
            if (!ChangeRowValuesToText(oRows, out oVaues))
            {
                return;
            }

            // Passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(oVaues, true);
        }
        #endregion

        #region 行のコピー処理
        /// <summary>
        /// 行のコピー処理を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanCopyRow()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }
            if (IsFiltered)
            {
                return false;
            }

            List<RowValueItem> oRows = GetSelectedRows(false, true);

            if (oRows == null)
            {
                return false;
            }
            if (oRows.Count < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 行のコピー処理を実行する
        /// </summary>
        public void CopyRow()
        {
            if (View == null)
            {
                return;
            }

            CloseContextMenu();

            if (View.grdViewRow.ActiveEditor != null)
            {
                View.grdViewRow.CloseEditor();
            }
            View.grdViewRow.PostEditor();

            List<RowValueItem> oRows = GetSelectedRows(false, true);

            DataObject oVaues;
            if (!ChangeRowValuesToText(oRows, out oVaues))
            {
                return;
            }

            Clipboard.SetDataObject(oVaues, true);
        }
        #endregion

        #region 行の貼付け処理
        /// <summary>
        /// 行の貼付け処理を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanPasteRow()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }
            if (IsFiltered)
            {
                return false;
            }
            if (!IsEqualRowSelectFocus())
            {
                return false;
            }
            // 行数が1でないならFalse
            if (GetSelectedRowListIndexes(true, true).Count() != 1)
            {
                return false;
            }
            if (!CanChangeTextToRowValues(Clipboard.GetDataObject()))
            {
                return false;
            }
            if (! ViewModel.CurrentPageInfo.RowValues.Contains(null))
            {
                if (ViewModel.CurrentPageInfo.RowValues.Count >= 350000)
                {
                    return false;
                }
            }
            else
            {
                if (ViewModel.CurrentPageInfo.RowValues.Count > 350000)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 行の貼付け処理を実行する
        /// </summary>
        public void PasteRow()
        {
            if (View == null)
            {
                return;
            }

            // コンテキストメニューを閉じる
            CloseContextMenu();

            if 
                (View.grdViewRow.ActiveEditor != null)
            {
                View.grdViewRow.CloseEditor();
            }
            View.grdViewRow.PostEditor();

            List<RowValueItem> oRowValues;
            if (!ChangeTextToRowValues(Clipboard.GetDataObject(), out oRowValues))
            {
                return;
            }

            // The null slot does not count as data. Example: 349998 rows plus the slot make 349999
            // entries; pasting 2 gives 349999 + 2 - 1 = 350000, which is allowed, while pasting 3
            // gives 350001 and shows the warning.
            if ((// NULLを含む場合    
                 ((ViewModel.CurrentPageInfo.RowValues.Contains(null)) &&
                       // データがオーバーするか
                      (ViewModel.CurrentPageInfo.RowValues.Count + oRowValues.Count - 1) > 350000) ||
                  // NULLを含まない場合
                  ((!ViewModel.CurrentPageInfo.RowValues.Contains(null)) &&
                      // データがオーバーするか
                      (ViewModel.CurrentPageInfo.RowValues.Count + oRowValues.Count) > 350000)))
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_OverMaxRowCount, 350000),
                    MessageBoxButton.OK, Caption: "#AppName#");
                return;
            }

            // Focus normally lands on the last pasted row. When the slot was focused and room
            // remains below the cap, focus goes back to the slot (null) so typing can continue in
            // the new-row slot.
            RowValueItem oStartAddRow = oRowValues[oRowValues.Count - 1];

            // NULLの行を足すか
            if (View.grdViewRow.FocusedRow == null &&
                (ViewModel.CurrentPageInfo.RowValues.Count + oRowValues.Count - 1) < 350000)
            {
                oStartAddRow = null;
            }

            try
            {
                View.ProhibitMoveFocusByFullLength = true;

                try
                {
                    // ページ情報のデータを取得する。
                    ViewModel.CurrentPageInfo.RowValues.CollectionChanged -= CurrentRowValues_CollectionChanged;
                    View.grdCtrlRow.BeginDataUpdate();

                    // A focused real row gives an insert position just below it. A focused slot
                    // (FocusedRow null) makes IndexOf(null) return the slot's position, so rows go
                    // in above it. With no slot at all the result is -1, which the loop below
                    // clamps to 0.
                    int inxAdd = ViewModel.CurrentPageInfo.RowValues.IndexOf(View.grdViewRow.FocusedRow as RowValueItem);
                    if (View.grdViewRow.FocusedRow != null)
                    {
                        inxAdd = inxAdd + 1;
                    }


                    foreach (RowValueItem oRowValue in oRowValues)
                    {
                        if (inxAdd < 0)
                        {
                            inxAdd = 0;
                        }

                        // NULL行がない場合
                        if (ViewModel.CurrentPageInfo.RowValues.Count < 350000)
                        {
                            ViewModel.CurrentPageInfo.RowValues.Insert(inxAdd, oRowValue);
                            inxAdd = inxAdd + 1;
                        }
                        // NULL行がある場合
                        else
                        {
                            if (!ViewModel.CurrentPageInfo.RowValues.Contains(null))
                            {
                                break;
                            }
                            int inxNull = ViewModel.CurrentPageInfo.RowValues.IndexOf(null);
                            ViewModel.CurrentPageInfo.RowValues[inxNull] = oRowValue;
                            break;
                        }
                    }
                }
                finally
                {
                    View.grdCtrlRow.EndDataUpdate();
                    ViewModel.CurrentPageInfo.RowValues.CollectionChanged += CurrentRowValues_CollectionChanged;
                }

                // 表示をリフレッシュ
                View.grdCtrlRow.RefreshData();
                View.grdViewRow.ClearSelection();

                View.grdViewRow.SetGridFocus(oStartAddRow);
                ChangedRowValues();
            }
            finally
            {
                // The flag is reset even if the paste throws, so automatic focus movement is not
                // left disabled.
                View.ProhibitMoveFocusByFullLength = false;
            }
        }
        #endregion

        #region 行の削除処理
        /// <summary>
        /// 行の削除処理を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanDeleteRow()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }
            if (IsFiltered)
            {
                return false;
            }

            List<RowValueItem> oRows = GetSelectedRows(false, true);

            if (oRows == null)
            {
                return false;
            }
            if (oRows.Count < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 行の削除処理を実行する
        /// </summary>
        public void DeleteRow()
        {
            if (View == null)
            {
                return;
            }

            CloseContextMenu();

            if (View.grdViewRow.ActiveEditor != null)
            {
                View.grdViewRow.CloseEditor();
            }
            View.grdViewRow.PostEditor();

            List<RowValueItem> oRows = GetSelectedRows(false, true);

            DeleteRow(oRows);
        }
        #endregion

        #region 行の全選択処理
        /// <summary>
        /// 行の全選択処理を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanSelectAllRow()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }
            if (IsFiltered)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 行の全選択処理を実行する
        /// </summary>
        public void SelectAllRow()
        {
            if (View == null)
            {
                return;
            }

            CloseContextMenu();

            if (View.grdViewRow.ActiveEditor != null)
            {
                View.grdViewRow.CloseEditor();
            }

            View.SelectAll();
        }
        #endregion

        /// <summary>
        /// コマンドを実行可能な状態か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanCommandExecuteState()
        {
            if (TELRIVIA.MLV5.MLPrint.Manager.App == null)
            {
                return false;
            }
            App.EnumOperationMode eMode = TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode;
            if (eMode != App.EnumOperationMode.PrintLayout && eMode != App.EnumOperationMode.PrintSort)
            {
                return false;
            }
            if (TELRIVIA.MLV5.MLPrint.Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
            {
                return false;
            }
            if (View == null)
            {
                return false;
            }
            if (ViewModel == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定ページに移動可能か
        /// </summary>
        /// <param name="nPage">表示ページ番号</param>
        /// <returns></returns>
        public bool CanUpdatePage(int nPage)
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (nPage == CurrentPageNumber)
            {
                return false;
            }
            if (nPage < 1)
            {
                return false;
            }
            if (HasNewPage)
            {
                if (nPage > TotalPageNumber + 1)
                {
                    return false;
                }
            }
            else
            {
                if (nPage > TotalPageNumber)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ビューモデルにトップステータスバーのページを渡す
        /// </summary>
        /// <param name="nPage">指定ページ番号</param>
        /// <returns></returns>
        public bool UpdatePage(int nPage)
        {
            CloseContextMenu();
            if (!CanUpdatePage(nPage))
            {
                return false;
            }

            if (View != null)
            {
                View.PostEditorChanginValue(false);
            }
            ViewModel.CurrentPageNumber = nPage;

            ViewModel.AllCommandCanExecute();
            if (TELRIVIA.MLV5.MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == Common.Preview.EnumPreviewType.RealTime
                && TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode == App.EnumOperationMode.PrintLayout)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, (System.Action)delegate
                {
                    TELRIVIA.MLV5.MLPrint.Manager.Preview.ShowRealtimePreviewLayout();
                });
            }
            return true;
        }

        /// <summary>
        /// フォーカスを左上の入力項目に移動する
        /// </summary>
        /// <returns></returns>
        public bool CanSetFocusToTopObject()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }

            if (View == null)
            {
                return false;
            }
            return true;
        }

        public void SetFocusToTopObject()
        {
            if (View == null)
            {
                return;
            }
            View.SetKeyboardFocusToFirstObject();
        }

        /// <summary>
        /// 表示フィルター行を表示する
        /// </summary>
        /// <returns></returns>
        public bool CanShowFilter()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!ViewModel.HasRowArea)
            {
                return false;
            }

            if (IsFilterVisible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only flips the view-model flag; the filter values stay as they are.
        /// </summary>
        public void ShowFilter()
        {
            CloseContextMenu();

            if (!ViewModel.IsFilterVisible)
            {
                ViewModel.IsFilterVisible = true;
            }
        }

        /// <summary>
        /// 表示フィルター行を閉じる
        /// </summary>
        /// <returns></returns>
        public bool CanCloseFilter()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!ViewModel.HasRowArea)
            {
                return false;
            }

            if (!IsFilterVisible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the filter before hiding it, so no rows remain hidden by a filter row the user
        /// can no longer see.
        /// </summary>
        public void CloseFilter()
        {
            CloseContextMenu();
            ClearFilter();
            if (ViewModel.IsFilterVisible)
            {
                ViewModel.IsFilterVisible = false;
            }
        }

        /// <summary>
        /// 表示フィルター行をクリアする
        /// </summary>
        /// <returns></returns>
        public bool CanClearFilter()
        {
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!ViewModel.HasRowArea)
            {
                return false;
            }

            if (!IsFilterVisible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the grid's column filters and resets the filter values to nulls.
        /// ChangedFilterValues stays silent during that reset, so the single explicit call
        /// afterwards applies the empty filter and reports the new visible row count.
        /// </summary>
        public void ClearFilter()
        {
            CloseContextMenu();

            if (View != null)
            {
                View.ClearColumnFilter();
            }
            InitializeFilterValues();
            ChangedFilterValues();
        }

        /// <summary>
        /// リスト指定画面を表示出来るフィールドにフォーカスがあるかどうか
        /// </summary>
        /// <returns>成否</returns>
        public bool CanShowListWindow()
        {
            if (View == null)
            {
                return false;
            }
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (!View.CanShowListWindow())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// リスト指定画面を表示する
        /// </summary>
        public void ShowListWindow()
        {
            if (View == null)
            {
                return;
            }
            CloseContextMenu();

            View.ShowListWindow();
        }

        /// <summary>
        /// 指定文字列の検索を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanMoveFocusSearch()
        {
            if (View == null)
            {
                return false;
            }
            if (!CanCommandExecuteState())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定文字列の検索を実行する
        /// </summary>
        public void MoveFocusSearch()
        {
            if (View == null)
            {
                return;
            }
            CloseContextMenu();

            View.FocusedSerch();
        }

        /// <summary>
        /// 指定文字列の前検索を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanSearchPrev()
        {
            if (View == null)
            {
                return false;
            }
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (string.IsNullOrEmpty(ViewModel.SearchText))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定文字列の前検索を実行する
        /// </summary>
        public void SearchPrev()
        {
            if (View == null)
            {
                return;
            }

            ViewModel.SearchPrevVisitedPages.Clear();
            CloseContextMenu();
            View.grdViewRow.PostEditor();
            DoSearch(new Search(View.SearchPrev));
        }

        /// <summary>
        /// 指定文字列の次検索を実行可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanSearchNext()
        {
            if (View == null)
            {
                return false;
            }
            if (!CanCommandExecuteState())
            {
                return false;
            }
            if (string.IsNullOrEmpty(ViewModel.SearchText))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定文字列の次検索を実行する
        /// </summary>
        public void SearchNext()
        {
            if (View == null)
            {
                return;
            }

            ViewModel.SearchNextVisitedPages.Clear();
            CloseContextMenu();
            View.grdViewRow.PostEditor();
            DoSearch(new Search(View.SearchNext));
        }

        /// <summary>
        /// 登録プログラムを実効可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanApplicationRun()
        {
            if (View == null)
            {
                return false;
            }
            if (!CanCommandExecuteState())
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 登録プログラムを実効する
        /// </summary>
        /// <param name="oParameter">登録プログラム実行パラメータ</param>
        public void ApplicationRun(ApplicationRunArgs oParameter)
        {
            if (View == null)
            {
                return;
            }
            CloseContextMenu();

            try
            {
                Process.Start(oParameter.ApplicationFullPath, oParameter.CommandArguments);
            }
            catch (IOException oException)
            {
                HandleException(oException, false);
            }
            catch (ArgumentException oException)
            {
                HandleException(oException, false);
            }
            catch (SecurityException oException)
            {
                HandleException(oException, false);
            }
        }

        /// <summary>
        /// データクリアを実効可能か
        /// </summary>
        /// <returns>成否</returns>
        public bool CanDataClear()
        {
            if (View == null)
            {
                return false;
            }
            if (!CanCommandExecuteState())
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// データクリアを実行する
        /// </summary>
        /// <param name="oParameter">データクリア実行対象</param>
        public void DataClear(EnumDataClearTarget oParameter)
        {
            if (View == null)
            {
                return;
            }
            CloseContextMenu();

            try
            {
                int nTempNowPageNumber = ViewModel.CurrentPageNumber;
                for (int nNumber = 1; nNumber <= TotalPageNumber; nNumber++)
                {
                    ViewModel.CurrentPageNumber = nNumber;

                    switch (oParameter)
                    {
                        case EnumDataClearTarget.All:
                            if (ViewModel.CurrentPageInfo.HeaderValues != null && ViewModel.CurrentPageInfo.HeaderValues.Values != null)
                            {
                                // Iterates over a copy so that assigning into the live header list
                                // does not disturb the loop.
                                foreach (string sHeaderValue in ViewModel.CurrentPageInfo.HeaderValues.Values.ToList())
                                {
                                    int inxHeaderValue = ViewModel.CurrentPageInfo.HeaderValues.Values.IndexOf(sHeaderValue);
                                    ViewModel.CurrentPageInfo.HeaderValues.Values[inxHeaderValue] = string.Empty;
                                }
                            }

                            // Pages without a row list are skipped; continue moves on to the next
                            // page number.
                            if (ViewModel.CurrentPageInfo.RowValues == null)
                            {
                                continue;
                            }
                            // The copy includes the null new-row slot, whose removal drops the
                            // slot. DeleteRow then adds a new one, so each cleared page keeps
                            // exactly one empty slot.
                            DeleteRow(ViewModel.CurrentPageInfo.RowValues.ToList());
                            View.grdCtrlRow.RefreshData();
                            break;
                        case EnumDataClearTarget.Row:
                            if (ViewModel.CurrentPageInfo.RowValues == null)
                            {
                                continue;
                            }
                            DeleteRow(ViewModel.CurrentPageInfo.RowValues.ToList());
                            View.grdCtrlRow.RefreshData();
                            break;
                        // Only the print-number input is emptied, and only when its field exists
                        // with the same row/header kind; every other value stays.
                        case EnumDataClearTarget.PrintNumber:

                            //連番入力項目を解除(存在する場合のみ)
                            TELRIVIA.MLV5.Common.Input.Data.Input oInput = GetInputObjects().GetPrintNumberObject();
                            if (oInput != null
                                   && ViewModel.CurrentFieldInfos.ContainsKey(oInput.ObjectID)
                                   && ViewModel.CurrentFieldInfos[oInput.ObjectID].IsRow == oInput.IsRow)
                            {
                                FieldInfo oInfo = ViewModel.CurrentFieldInfos[oInput.ObjectID];
                                int decField = oInfo.FieldIndex;
                                //全入力欄をクリア
                                if (oInput.IsRow)
                                {
                                    // The null new-row slot has no values, so it is skipped.
                                    foreach (RowValueItem p in ViewModel.CurrentPageInfo.RowValues)
                                    {
                                        if (p != null)
                                        {
                                            p.Values[decField] = string.Empty;
                                        }
                                    }
                                    View.grdCtrlRow.RefreshData();
                                }
                                else
                                {
                                    ViewModel.CurrentPageInfo.HeaderValues.Values[decField] = string.Empty;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                ViewModel.CurrentPageNumber = nTempNowPageNumber;
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }

        }

        /// <summary>
        /// 入力チェックでエラーを検出した場合の処理を行う
        /// </summary>
        /// <param name="sDataFolder">入力チェックに使用したページ情報フォルダ</param>
        /// <param name="oErrorData">エラー情報</param>
        public void DoInputCheckError(string sDataFolder, InputCheckErrorData oErrorData)
        {
            if (View == null)
            {
                return;
            }
            View.DoInputCheckError(sDataFolder, oErrorData);
        }

        /// <summary>
        /// 入力チェックエラー動作をクリアする
        /// </summary>
        public void ClearCurrentPageInfoInputCheckError()
        {
            if (View == null)
            {
                return;
            }
            View.ClearCurrentPageInfoInputCheckError();
        }

        /// <summary>
        /// アプリケーション起動時、入力ウィンドウ読取り後の入力チェック結果の有無
        /// </summary>
        public void CheckAndShowDataImportErrorMessageList()
        {
            // 入力チェック実行の有無
            // 改版情報V3.0以降
            bool bCanInputCheck = false;
            // An exception while reading the version or the setting means no check.
            try
            {
                if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6))
                {
                    bCanInputCheck = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.InputOperationSettings.IsInputCheckImport;
                }
            }
            catch (Exception)
            {

            }
            if (!bCanInputCheck)
            {
                return;
            }

            // 入力チェック状況を表示する
            BackgroundWorker oWorker = new BackgroundWorker();
            oWorker.WorkerSupportsCancellation = true;
            oWorker.WorkerReportsProgress = true;
            m_oProgressMessage = new ProgressMessage(GetString(Const.ResourceKeys.ProgressMessageInputCheck.Title), GetString(Const.ResourceKeys.ProgressMessageInputCheck.Message, 0));
            // Closing the dialog requests cancellation. The worker then returns its partial result
            // at the next check point, and the completion still receives that result.
            m_oProgressMessage.Closed += (o, e) =>
            {
                if (oWorker.IsBusy)
                {
                    oWorker.CancelAsync();
                }
            };

            // 入力チェック状況表示を開始
            oWorker.ProgressChanged += (s, pe) =>
            {
                object oUserState = pe.UserState;
                // The worker reports the number of checks done so far (one per header pass and one
                // per real row) as a long in UserState.
                if (oUserState is long)
                {
                    long decTable = (long)oUserState;
                    m_oProgressMessage.MessageString = GetString(Const.ResourceKeys.ProgressMessageInputCheck.Message, decTable);
                }
            };
            oWorker.DoWork += (s, de) =>
            {
                BackgroundWorker oWorkerT = s as BackgroundWorker;
                long decProgressCount = 0;
                try
                {

                    List<CheckInputDataErrorItem> oErrorItems = new List<CheckInputDataErrorItem>();
                    List<PageInfo> oPageInfos = new List<PageInfo>();

                    // ページ情報を読み込む
                    for (int nNumber = 1; nNumber <= TELRIVIA.MLV5.MLPrint.Manager.Input.TotalPageNumber; nNumber++)
                    {
                        if (oWorkerT.CancellationPending == true)
                        {
                            de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                            return;
                        }
                        PageInfo oPage = GetPageInfoByPageNumber(nNumber);
                        oPageInfos.Add(oPage);
                    }

                    // ページ単位でチェックする
                    for (int nIndex = 0; nIndex < oPageInfos.Count; nIndex++)
                    {
                        if (oWorkerT.CancellationPending == true)
                        {
                            de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                            return;
                        }
                        PageInfo oPage = oPageInfos[nIndex];
                        int nPageNumber = nIndex + 1;
                        // ヘッダー明細項目のエラーチェック
                        if (oPage.HeaderValues != null && oPage.HeaderValues.Values != null && oPage.HeaderValues.Values.Any())
                        {
                            if (oWorkerT.CancellationPending == true)
                            {
                                de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                return;
                            }
                            // The header pass uses row 1 and 0 for the last argument, while the
                            // row pass below passes the 1-based row number in both places. All
                            // checks use the current time.
                            var oPageErrorItems = CheckInputDataErrors(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile, TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile, FieldInfos, oPage, 1, DateTime.Now,0);
                            decProgressCount++;
                            oWorkerT.ReportProgress(0, decProgressCount);

                            if (oPageErrorItems != null && oPageErrorItems.Any())
                            {
                                // エラー情報を表示する入力項目をオンにする
                                foreach (var oTarget in oPageErrorItems)
                                {
                                    try
                                    {
                                        if (oWorkerT.CancellationPending == true)
                                        {
                                            de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                            return;
                                        }
                                        if (oTarget.Input != null && oTarget.Input.IsRow == false)
                                        {
                                            // For the page on screen, flags go onto the live
                                            // CurrentPageInfo so the view shows them; other pages
                                            // get flags on their loaded copies.
                                            if (nPageNumber == ViewModel.CurrentPageNumber)
                                            {
                                                oPage = ViewModel.CurrentPageInfo;
                                            }
                                            // A header flag is set only when the input has a
                                            // HeaderInputControl in the view and its field index
                                            // lies inside the flag list.
                                            IInputViewControl oControl = m_oInputView.GetInputObjectControl(oTarget.Input.ObjectID);
                                            if (oControl != null)
                                            {
                                                if (oControl is HeaderInputControl)
                                                {
                                                    if (FieldInfos[oTarget.Input.ObjectID].FieldIndex >= 0)
                                                    {
                                                        if (oPage.HeaderValues.HasInputErrors.Count > FieldInfos[oTarget.Input.ObjectID].FieldIndex)
                                                        {
                                                            oPage.HeaderValues.HasInputErrors[FieldInfos[oTarget.Input.ObjectID].FieldIndex] = "1";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                foreach (var oTarget in oPageErrorItems)
                                {
                                    if (oWorkerT.CancellationPending == true)
                                    {
                                        de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                        return;
                                    }
                                    // エラー情報にページ番号を付加する
                                    oTarget.ErrorMessage = GetString(Const.ResourceKeys.ErrorText.E_PageNoItemErrorDescription, nPageNumber, oTarget.ErrorMessage);

                                    if (oTarget.Input != null && oTarget.Input.IsRow == false)
                                    {
                                        oErrorItems.Add(oTarget);
                                    }
                                }
                            }
                        }

                        // 行明細項目のエラーチェック
                        if (oPage != null && oPage.RowValues != null)
                        {
                            // Null entries (the new-row slot) are skipped. Row flags use the row's
                            // position in RowValues, and the check gets the 1-based row number.
                            for (int inxRow = 0; inxRow < oPage.RowValues.Count; inxRow++)
                            {
                                if (oWorkerT.CancellationPending == true)
                                {
                                    de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                    return;
                                }
                                if (oPage.RowValues[inxRow] != null)
                                {
                                    int decRow = inxRow + 1;
                                    if (oWorkerT.CancellationPending == true)
                                    {
                                        de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                        return;
                                    }
                                    var oPageErrorItems = CheckInputDataErrors(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile, TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile, FieldInfos, oPage, decRow, DateTime.Now, decRow);
                                    decProgressCount++;
                                    oWorkerT.ReportProgress(0, decProgressCount);

                                    if (oPageErrorItems != null && oPageErrorItems.Any())
                                    {
                                        // エラー情報を表示する入力項目をオンにする
                                        foreach (var oTarget in oPageErrorItems)
                                        {
                                            try
                                            {
                                                if (oTarget.Input != null && oTarget.Input.IsRow)
                                                {
                                                    if (oWorkerT.CancellationPending == true)
                                                    {
                                                        de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                                        return;
                                                    }
                                                    if (nPageNumber == ViewModel.CurrentPageNumber)
                                                    {
                                                        oPage = ViewModel.CurrentPageInfo;
                                                    }

                                                    if (FieldInfos[oTarget.Input.ObjectID].FieldIndex >= 0)
                                                    {
                                                        if (oPage.RowValues[inxRow].HasInputErrors.Count > FieldInfos[oTarget.Input.ObjectID].FieldIndex)
                                                        {
                                                            oPage.RowValues[inxRow].HasInputErrors[FieldInfos[oTarget.Input.ObjectID].FieldIndex] = "1";
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        foreach (var oTarget in oPageErrorItems)
                                        {
                                            if (oWorkerT.CancellationPending == true)
                                            {
                                                de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                                                return;
                                            }
                                            // エラー情報にページ番号を付加する
                                            oTarget.ErrorMessage = GetString(Const.ResourceKeys.ErrorText.E_PageNoItemErrorDescription, nPageNumber, oTarget.ErrorMessage);

                                            if (oTarget.Input != null && oTarget.Input.IsRow)
                                            {
                                                oErrorItems.Add(oTarget);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Normal completion; the completion handler saves the flagged pages from this
                    // result.
                    de.Result = new CheckAndShowDataImportErrorMessageArgs(oPageInfos, oErrorItems);
                    return;
                }
                catch (Exception oException)
                {
                    // An exception leaves no result, so the completion finds no arguments and
                    // neither saves pages nor updates the error list.
                    HandleException(oException, false);
                }
                finally
                {

                    // Focus placement is posted to the UI dispatcher from the worker. After an
                    // ODBC read triggered on leaving a field, focus goes to that read's next
                    // object; otherwise it goes to the top object.
                    if (View != null)
                    {
                        if (View.IsReadingOdbcWithLostFocus)
                        {
                            // ODBCを読取ったら印刷仕様
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)delegate
                            {
                                View.SetKeyboardFocusToOdbNextFocusObject();
                            });
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)delegate
                            {
                                SetFocusToTopObject();
                            });
                        }
                    }
                }
            };

            // 入力チェック状況表示を終了
            oWorker.RunWorkerCompleted += (s, e) =>
            {
                // The dialog closes and the check flag clears before the results are used, so
                // listeners see the check as finished.
                m_oProgressMessage.Close();
                if (m_bIsInputCheck == true)
                {
                    m_bIsInputCheck = false;
                    if (ReadStatusChanged != null)
                    {
                        ReadStatusChanged();
                    }
                }

                object oResult = e.Result;
                CheckAndShowDataImportErrorMessageArgs oArgs = oResult as CheckAndShowDataImportErrorMessageArgs;
                if (oArgs != null)
                {
                    try
                    {
                        // 入力チェック実施済みの場合、ページ情報を保存する
                        for (int nNumber = 1; nNumber <= TELRIVIA.MLV5.MLPrint.Manager.Input.TotalPageNumber; nNumber++)
                        {
                            int inxPage = nNumber - 1;
                            PageInfo oPage = oArgs.PageInfos[inxPage];
                            SavePageInfoFile(PageInfoFolder, nNumber, FieldInfos, oPage, true);
                        }
                    }
                    catch
                    {
                    }

                    // The error list is filled on a pool thread after a 500 ms pause. Activating
                    // the error window is posted back to the UI dispatcher, because it touches
                    // windows.
                    Task.Run(() =>
                    {
                        Thread.Sleep(500);
                        // 入力チェックエラー情報リストを更新する
                        TELRIVIA.MLV5.MLPrint.Manager.Error.Clear();

                        var oErrorItems = oArgs.CheckInputDataErrorItems;
                        if (oErrorItems != null)
                        {
                            List<KeyValuePair<string, string>> oErrors = new List<KeyValuePair<string, string>>();
                            foreach (var oTarget in oErrorItems)
                            {
                                oErrors.Add(new KeyValuePair<string, string>(oTarget.ErrorCode, oTarget.ErrorMessage));
                            }

                            // Errors are listed under the file name of the open file.
                            TELRIVIA.MLV5.MLPrint.Manager.Error.AddBackground(oErrors, Path.GetFileName(TELRIVIA.MLV5.MLPrint.Manager.File.FilePath));

                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)delegate
                            {
                                TELRIVIA.MLV5.MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Error);
                            });
                        }
                    });
                }
            };

            // 通知入力値表示表示状態の設定
            m_bIsInputCheck = true;
            if (ReadStatusChanged != null)
            {
                ReadStatusChanged();
            }

            // 進捗メッセージ表示開始
            m_oProgressMessage.Show();

            // 入力チェックを開始
            oWorker.RunWorkerAsync();
        }
        #endregion  

        #region 入力オブジェクト用コントロールを処理するメソッド
        protected override void RefreshHeaderInputField(TELRIVIA.MLV5.Common.Input.Data.Input InputItem)
        {
        }
        /// <summary>
        /// Row refresh goes through the same view call as RefreshRowInputEditField.
        /// </summary>
        protected override void RefreshRowInputField(int nRowIndex, TELRIVIA.MLV5.Common.Input.Data.Input InputItem)
        {
            if (View == null)
            {
                return;
            }
            View.RefreshRowInputEditField(nRowIndex, InputItem, true, true);
        }
        protected override void RefreshHeaderInputEditField(TELRIVIA.MLV5.Common.Input.Data.Input InputItem)
        {
            if (View == null)
            {
                return;
            }
            View.RefreshHeaderInputEditField(InputItem);

        }
        protected override void RefreshRowInputEditField(int nRowIndex, TELRIVIA.MLV5.Common.Input.Data.Input InputItem)
        {
            if (View == null)
            {
                return;
            }
            View.RefreshRowInputEditField(nRowIndex, InputItem, true, true);
        }
        #endregion


        /// <summary>
        /// Most commands start here so an open context menu or popup does not stay over the changed
        /// view.
        /// </summary>
        private void CloseContextMenu()
        {
            if (View == null)
            {
                return;
            }
            View.barManager.CloseAllPopups();
        }

        /// <summary>
        /// 次検索か前検索を実行する
        /// </summary>
        /// <param name="oSearch">検索メソッド</param>
        private void DoSearch(Search oSearch)
        {
            if (oSearch == null)
            {
                return;
            }

            IInputViewControl oSourceObject = null;
            int nSourceRowVisibleIndex = 0;
            if (!oSearch(ViewModel.CurrentPageNumber, out oSourceObject, out nSourceRowVisibleIndex))
            {
                // 検索対象が見つからない場合
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound),
                    MessageBoxButton.OK, Caption: "#AppName#");
                // Posted to the current dispatcher so that refocusing happens after the modal
                // warning has closed and released focus.
                Dispatcher.CurrentDispatcher.BeginInvoke((System.Action)delegate
                {
                    FrameworkElement oPreFocus = TELRIVIA.MLV5.MLPrint.Manager.App.LastFocusedElement;
                    if (oPreFocus == View.beiSearchEdit.Editor && oPreFocus is DevExpress.Xpf.Editors.ButtonEdit
                        && (oPreFocus as DevExpress.Xpf.Editors.ButtonEdit).IsKeyboardFocusWithin)
                    {
                        (oPreFocus as DevExpress.Xpf.Editors.ButtonEdit).Focus();
                    }
                    else if (oSourceObject is HeaderInputControl
                        || oSourceObject is HeaderInputEditControl
                        || oSourceObject is HeaderButtonControl)
                    {
                        View.SetKeyboardFocusToHeaderObject(oSourceObject);
                    }
                    else if (oSourceObject is ColumnInputControl
                        || oSourceObject is ColumnInputEditControl)
                    {
                        View.SetKeyboardFocusToRowObject(oSourceObject, nSourceRowVisibleIndex);
                    }
                });
            }
        }

        /// <summary>
        /// Nulls the old entries, then installs a fresh list of one null per row input item.
        /// Example: 4 row items give [null, null, null, null]. The flag keeps ChangedFilterValues
        /// from running for these intermediate changes.
        /// </summary>
        private void InitializeFilterValues()
        {
            m_bIsFilterInitialize = true;

            if (ViewModel != null && ViewModel.CurrentFilterValues != null)
            {
                int nCount = ViewModel.CurrentFilterValues.Count;
                for (int inx = 0; inx < nCount; inx++)
                {
                    ViewModel.CurrentFilterValues[inx] = null;
                }
            }

            ObservableCollection<String> oValues = new ObservableCollection<string>();
            for (int decRowIndex = 0, decMax = RowInputItemsCount; decRowIndex < decMax; decRowIndex++)
            {
                oValues.Add(null);
            }
            ViewModel.CurrentFilterValues = oValues;
            m_bIsFilterInitialize = false;
        }

        /// <summary>
        /// 現在ページの値を更新する
        /// </summary>
        /// <param name="bIsPageFolderChanged"></param>
        /// <param name="bIsSetFocusTopObject">フォーカスを左上の入力項目に移動するか</param>
        private void ChangedCurrentPageInfo(bool bIsPageFolderChanged, bool bIsSetFocusTopObject)
        {

            // 今までのページ情報を設定する
            if (!bIsPageFolderChanged)
            {
                //新規ページを表示ページで保存処理を行わないように修正
                if (!HasNewPage || OldPageNumber != TotalPageNumber + 1)
                {
                    try
                    {
                        if (View != null)
                        {
                            View.PostEditorChanginValue(false);
                        }
                        TELRIVIA.MLV5.MLPrint.Manager.Input.SavePageInfoFile(PageInfoFolder, OldPageNumber, ViewModel.CurrentFieldInfos, ViewModel.CurrentPageInfo, true);
                    }
                    catch (Exception oException)
                    {
                        HandleException(oException, false);
                        MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SavePageFailed, oException.Message),
                            MessageBoxButton.OK, Caption: "#AppName#");
                    }
                }
            }

            // 次の表示ページを読み込む
            PageInfo oNewPageInfo = null;
            // The pending new page is never loaded from disk; it is always built fresh below.
            if (!HasNewPage || CurrentPageNumber != TotalPageNumber + 1)
            {
                try
                {
                    LoadPageInfoFile(PageInfoFolder, CurrentPageNumber, FieldInfos, out oNewPageInfo);
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_LoadPageFailed, oException.Message),
                        MessageBoxButton.OK, Caption: "#AppName#");
                    oNewPageInfo = null;
                }
            }

            // 新しいページ情報を生成して返す
            if (oNewPageInfo == null)
            {
                oNewPageInfo = PageInfo.CreateNewPageInfo(HeaderInputItemsCount, RowInputItemsCount);

                // 新規ページを作成時点の初期値つまり初期値が編集画面の表示時
                if (InputSettings.PrintOperationSettings.InputOperationSettings.InitialValueHead == EnumInitialValueHead.Display)
                {
                    foreach (var oInput in FieldInfos)
                    {
                        if (!oInput.Value.IsRow)
                        {
                            if (SetInitialHeaderValue(oNewPageInfo, oInput.Key, false))
                            {

                                // 新しいページを追加しているので、HasNewPageを偽にする
                                if (HasNewPage)
                                {
                                    HasNewPage = false;
                                    ViewModel.TotalPageNumber++;
                                }
                            }
                        }
                    }
                }

                // 行の入力項目が先頭の場合の初期値
                if (!ViewModel.HasHeaderArea && ViewModel.HasRowArea && oNewPageInfo.RowValues != null && View != null)
                {
                    // 受取時点の初期値の場合
                    if (InputSettings.PrintOperationSettings.InputOperationSettings.InitialValueRow == EnumInitialValueRow.GetFocus)
                    {
                        // 最初の行
                        IInputViewControl oFirstFocusColumn;
                        View.GetFirstFocusableColumn(out oFirstFocusColumn);
                        if (oFirstFocusColumn != null)
                        {
                            if (SetInitialRowValue(oNewPageInfo, 0, oFirstFocusColumn.InputObject.ObjectID, true, true))
                            {

                                // 新しいページを追加しているので、HasNewPageを偽にする
                                if (HasNewPage)
                                {
                                    HasNewPage = false;
                                    ViewModel.TotalPageNumber++;
                                }
                            }
                        }
                    }
                }
            }

            // ヘッダー用の入力エラーフラグホルダーを初期化
            if (HeaderInputItemsCount > 0)
            {
                if (oNewPageInfo.HeaderValues != null)
                {
                    if (oNewPageInfo.HeaderValues.Values.Count != oNewPageInfo.HeaderValues.HasInputErrors.Count)
                    {
                        if (oNewPageInfo.HeaderValues.HasInputErrors.Count == 0)
                        {
                            for (int inx = 0; inx < HeaderInputItemsCount; inx++)
                            {
                                oNewPageInfo.HeaderValues.HasInputErrors.Add("0");
                            }
                        }
                    }
                }
            }

            // 明細用の入力エラーフラグホルダーを初期化
            if (RowInputItemsCount > 0)
            {
                if (oNewPageInfo.RowValues != null && oNewPageInfo.RowValues.Count > 0)
                {
                    for (int inxRow = 0; inxRow < oNewPageInfo.RowValues.Count; inxRow++)
                    {
                        if (oNewPageInfo.RowValues[inxRow] != null)
                        {
                            if (oNewPageInfo.RowValues[inxRow].Values.Count != oNewPageInfo.RowValues[inxRow].HasInputErrors.Count)
                            {
                                if (oNewPageInfo.RowValues[inxRow].HasInputErrors.Count == 0)
                                {
                                    for (int inx = 0; inx < oNewPageInfo.RowValues[inxRow].Values.Count; inx++)
                                    {
                                        oNewPageInfo.RowValues[inxRow].HasInputErrors.Add("0");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            ReplaceNewPageInfo(oNewPageInfo);

            if (View != null)
            {
                if (bIsSetFocusTopObject)
                {
                    View.SetKeyboardFocusToFirstObject();
                }
            }

            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.PrintStart);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Preview);

            // Raised before OldPageNumber is updated, so handlers receive both the old and the new
            // page number.
            if (CurrentPageNumberChanged != null)
            {
                CurrentPageNumberChanged(OldPageNumber, CurrentPageNumber);
            }
            OldPageNumber = CurrentPageNumber;
        }

        /// <summary>
        ///  現在ページのページ情報を入れ替える
        /// </summary>
        private void ReplaceNewPageInfo(PageInfo oNewPageInfo)
        {
            try
            {
                if (View != null)
                {
                    View.ProhibitMoveFocusByFullLength = true;
                }
                if (View != null)
                {
                    View.grdCtrlRow.BeginDataUpdate();
                }

                if (HeaderInputItemsCount > 0 && ViewModel.CurrentPageInfo.HeaderValues != null)
                {
                    ViewModel.CurrentPageInfo.HeaderValues.Values.CollectionChanged -= CurrentHeaderValues_CollectionChanged;
                }
                if (RowInputItemsCount > 0 && ViewModel.CurrentPageInfo.RowValues != null)
                {
                    ViewModel.CurrentPageInfo.RowValues.CollectionChanged -= CurrentRowValues_CollectionChanged;
                }

                ViewModel.CurrentPageInfo = oNewPageInfo;

                if (HeaderInputItemsCount > 0 && ViewModel.CurrentPageInfo.HeaderValues != null)
                {
                    ViewModel.CurrentPageInfo.HeaderValues.Values.CollectionChanged += CurrentHeaderValues_CollectionChanged;
                }
                if (RowInputItemsCount > 0 && ViewModel.CurrentPageInfo.RowValues != null)
                {
                    // The null new-row slot is added before the row handler is attached, so adding
                    // it does not count as an edit or promote a pending page.
                    AddNullRowToRowValues();
                    ViewModel.CurrentPageInfo.RowValues.CollectionChanged += CurrentRowValues_CollectionChanged;
                }
            }
            finally
            {
                if (View != null)
                {
                    View.grdCtrlRow.EndDataUpdate();
                }

                if (View != null)
                {
                    View.ProhibitMoveFocusByFullLength = false;
                }
            }
        }

        /// <summary>
        /// 表示フィルター行の値を更新する
        /// </summary>
        private void ChangedFilterValues()
        {
            if (m_bIsFilterInitialize)
            {
                return;
            }

            if (View != null)
            {
                View.SetFilter();
            }
            int? nNewCount = VisibleRowCount;
            if (m_nOldVisibleRowCount != nNewCount)
            {
                m_nOldVisibleRowCount = nNewCount;
                if (RowAreaVisibleRowCountChanged != null)
                {
                    RowAreaVisibleRowCountChanged(m_nOldVisibleRowCount);
                }
            }
        }

        /// <summary>
        /// 行明細の値が[修正フラグを真]にする
        /// </summary>
        private void ChangedRowValues()
        {
            //通常モードじゃない時はSTOP
            if (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode == App.EnumOperationMode.Closed)
            {
                return;
            }

            this.IsDataEdited = true;

            int? nNewCount = VisibleRowCount;
            if (m_nOldVisibleRowCount != nNewCount)
            {
                m_nOldVisibleRowCount = nNewCount;
                if (RowAreaVisibleRowCountChanged != null)
                {
                    RowAreaVisibleRowCountChanged(m_nOldVisibleRowCount);
                }
            }

            // 新しいページが必要かどうか
            if (!HasNewPage)
            {
                return;
            }
            // Only the pending page, one past the last counted page, can be promoted.
            if (CurrentPageNumber < TotalPageNumber + 1)
            {
                return;
            }

            // 新しいページを追加しているので、HasNewPageを偽にする
            HasNewPage = false;
            ViewModel.TotalPageNumber++;

            // ビューモデルのコマンドの実行可否を更新
            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.PrintStart);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Preview);

            if (SetDataToNewPage != null)
            {
                SetDataToNewPage();
            }
        }

        /// <summary>
        /// ページ番号でページ情報を取得する
        /// </summary>
        /// <param name="PageNumber">ページ番号</param>
        /// <returns>ページ情報</returns>
        private PageInfo GetPageInfoByPageNumber(int PageNumber)
        {
            PageInfo oPageList = null;
            if (PageNumber != TotalPageNumber + 1)
            {
                try
                {
                    LoadPageInfoFile(PageInfoFolder, PageNumber, FieldInfos, out oPageList);
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_LoadPageFailed, oException.Message),
                        MessageBoxButton.OK, Caption: "#AppName#");
                    oPageList = null;
                }
            }

            // 新しいページ情報を生成して返す
            if (oPageList == null)
            {
                oPageList = PageInfo.CreateNewPageInfo(HeaderInputItemsCount, RowInputItemsCount);

                // 新規ページを作成時点の初期値つまり初期値が編集画面の表示時
                if (InputSettings.PrintOperationSettings.InputOperationSettings.InitialValueHead == EnumInitialValueHead.Display)
                {
                    foreach (var oInput in FieldInfos)
                    {
                        if (!oInput.Value.IsRow)
                        {
                            if (SetInitialHeaderValue(oPageList, oInput.Key, false))
                            {

                                // 新しいページを追加しているので、HasNewPageを偽にする
                                if (HasNewPage)
                                {
                                    HasNewPage = false;
                                    ViewModel.TotalPageNumber++;
                                }
                            }
                        }
                    }
                }

                // 行の入力項目が先頭の場合の初期値
                if (!ViewModel.HasHeaderArea && ViewModel.HasRowArea && oPageList.RowValues != null && View != null)
                {
                    // 受取時点の初期値の場合
                    if (InputSettings.PrintOperationSettings.InputOperationSettings.InitialValueRow == EnumInitialValueRow.GetFocus)
                    {
                        // 最初の行
                        IInputViewControl oFirstFocusColumn;
                        View.GetFirstFocusableColumn(out oFirstFocusColumn);
                        if (oFirstFocusColumn != null)
                        {
                            if (SetInitialRowValue(oPageList, 0, oFirstFocusColumn.InputObject.ObjectID, true, true))
                            {

                                // 新しいページを追加しているので、HasNewPageを偽にする
                                if (HasNewPage)
                                {
                                    HasNewPage = false;
                                    ViewModel.TotalPageNumber++;
                                }
                            }
                        }
                    }
                }
            }

            // ヘッダー用の入力エラーフラグホルダーを初期化
            if (HeaderInputItemsCount > 0)
            {
                if (oPageList.HeaderValues != null)
                {
                    if (oPageList.HeaderValues.Values.Count != oPageList.HeaderValues.HasInputErrors.Count)
                    {
                        if (oPageList.HeaderValues.HasInputErrors.Count == 0)
                        {
                            for (int inx = 0; inx < HeaderInputItemsCount; inx++)
                            {
                                oPageList.HeaderValues.HasInputErrors.Add("0");
                            }
                        }
                    }
                }
            }

            // 明細用の入力エラーフラグホルダーを初期化
            if (RowInputItemsCount > 0)
            {
                if (oPageList.RowValues != null && oPageList.RowValues.Count > 0)
                {
                    for (int inxRow = 0; inxRow < oPageList.RowValues.Count; inxRow++)
                    {
                        if (oPageList.RowValues[inxRow] != null)
                        {
                            if (oPageList.RowValues[inxRow].Values.Count != oPageList.RowValues[inxRow].HasInputErrors.Count)
                            {
                                if (oPageList.RowValues[inxRow].HasInputErrors.Count == 0)
                                {
                                    for (int inx = 0; inx < oPageList.RowValues[inxRow].Values.Count; inx++)
                                    {
                                        oPageList.RowValues[inxRow].HasInputErrors.Add("0");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return oPageList;
        }

        /// <summary>
        /// ヘッダーの背景色をセットする。
        /// </summary>
        private void SetHeaderBackgroudColor()
        {
            ViewModel.HeaderAreaColorBrush = new SolidColorBrush(InputSettings.DisplaySettings.HeaderAreaColor);
        }

        /// <summary>
        /// ヘッダーの背景イメージをセットする
        /// </summary>
        private void SetHeaderBackgroundImage()
        {
            bool bIsError = false;
            string sError = string.Empty;

            if (InputSettings.DisplaySettings != null && InputSettings.DisplaySettings.DisplayImageSettings != null)
            {
                BitmapSource oData = InputSettings.DisplaySettings.DisplayImageSettings.ImageData;
                try
                {
                    bIsError = InputSettings.DisplaySettings.DisplayImageSettings.LoadImage(out sError, InputSettings.DisplaySettings.DisplayImageSettings.ImageFileName);
                }
                catch (Exception oException)
                {
                    InputSettings.DisplaySettings.DisplayImageSettings.ClearImage();
                    HandleException(oException, false);
                    sError = oException.Message;
                }
                if (!bIsError && oData != null)
                {
                    InputSettings.DisplaySettings.DisplayImageSettings.ImagePixelWidth = oData.PixelWidth;
                    InputSettings.DisplaySettings.DisplayImageSettings.ImagePixelHeight = oData.PixelHeight;
                    InputSettings.DisplaySettings.DisplayImageSettings.ImageByte = LibImage.GetBitmapBgra32Pixels(oData);
                }

                if (InputSettings.DisplaySettings.DisplayImageSettings.ImageData != null)
                {
                    ImageSource oSource = InputSettings.DisplaySettings.DisplayImageSettings.ImageData;
                    ImageBrush oImageBrush = new ImageBrush(oSource);
                    switch (InputSettings.DisplaySettings.DisplayImageSettings.ImageLayout)
                    {
                        // The default ImageBrush stretches one copy to fill the header area.
                        case EnumCanvasImageLayout.Display:
                            ViewModel.HeaderAreaImageBrush = oImageBrush;
                            break;
                        case EnumCanvasImageLayout.Arrange:
                            // Absolute viewport units make one tile the image's own
                            // device-independent size; with tiling the image repeats across the
                            // header.
                            oImageBrush.Viewport = new Rect(0.0, 0.0, oSource.Width, oSource.Height);
                            oImageBrush.ViewportUnits = BrushMappingMode.Absolute;
                            oImageBrush.TileMode = TileMode.Tile;
                            ViewModel.HeaderAreaImageBrush = oImageBrush;
                            break;
                        // Same absolute size as Arrange, but without tiling, so a single copy sits
                        // in the top-left corner.
                        case EnumCanvasImageLayout.TopLeft:
                            oImageBrush.Viewport = new Rect(0.0, 0.0, oSource.Width, oSource.Height);
                            oImageBrush.ViewportUnits = BrushMappingMode.Absolute;
                            oImageBrush.TileMode = TileMode.None;
                            ViewModel.HeaderAreaImageBrush = oImageBrush;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 変数設定を更新
        /// </summary>
        private void UpdateVariableSetting()
        {
            //ローカル変数
            ArrayOfVariable oLocalVariable = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables;

            //外部変数
            ArrayOfVariable oGlobalVariable = null;

            //使用していれば外部変数ファイルを開いてくる
            string sGlobalPath = string.Empty;
            if (InputSettings.InputObjects.HasGlocal())
            {
                sGlobalPath = TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.GlobalInformationFile);

                MLFile oGlobalFile = null;
                string sErrorMessage;
                oGlobalFile = TELRIVIA.MLV5.MLPrint.Manager.File.GetReferFile(sGlobalPath, out sErrorMessage);
                // If the global file fails to load, the method returns without calling the base
                // setup at all.
                if(!string.IsNullOrEmpty(sErrorMessage))
                {
                    return;
                }

                oGlobalVariable = oGlobalFile.Variables;
            }

            //標準設定を更新
            UpdateVariableSetting(oLocalVariable, sGlobalPath, oGlobalVariable);
        }

        /// <summary>
        /// 行の編集可能なCell(編集中Od編集済み)を選択しているかどうか
        /// </summary>
        /// <returns>編集可能なCell(編集中Od編集済み)を選択している場合はTrue</returns>
        private bool IsActiveRowCellEditor()
        {
            if (View == null)
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }

            return View.grdViewRow.ActiveEditor != null;
        }

        /// <summary>
        /// 明細行のフォーカスと選択した行が一緒かどうか
        /// </summary>
        /// <returns>フォーカスと選択した行が一緒の場合はTrue</returns>
        private bool IsEqualRowSelectFocus()
        {
            if (View == null)
            {
                return false;
            }
            if (!HasRowArea)
            {
                return false;
            }

            return View.grdViewRow.IsEqualSelectedRowFocusedRow();
        }

        /// <summary>
        /// 行項目にNullを追加する(一行しか)
        /// </summary>
        /// <returns>追加が成功した場合はTrue</returns>
        private bool AddNullRowToRowValues()
        {
            if (ViewModel.CurrentPageInfo.RowValues.Contains(null))
            {
                return false;
            }

            if (ViewModel.CurrentPageInfo.RowValues.Count >= 350000)
            {
                return false;
            }

            ViewModel.CurrentPageInfo.RowValues.Add(null);
            return true;
        }

        /// <summary>
        /// 行項目にNullを削除する(一行しか)
        /// </summary>
        /// <returns>削除が成功した場合はTrue</returns>
        private bool DeleteNullRowFromTableData()
        {
            if (!ViewModel.CurrentPageInfo.RowValues.Contains(null))
            {
                return false;
            }

            ViewModel.CurrentPageInfo.RowValues.Remove(null);
            return true;
        }

        /// <summary>
        /// 行項目を削除する
        /// </summary>
        /// <param name="oRemoveRows">削除する行</param> 
        private void DeleteRow(List<RowValueItem> oRemoveRows)
        {
            RowValueItem oFocusRow = null;

            // 事前にページ情報を取得しているので、グリッド制御で行を削制をすると
            // グリッド上の行とページ情報上の行が異なる可能性があるので、事前に
            // フォーカスを置く行を事前に取得しておく
            int decRowHandle;
            object oSortValue;
            if ((View != null) && (View.grdViewRow.GetFocusedItem(out decRowHandle, out oSortValue)))
            {
                if ((MlGridView.IsDataRowHandle(decRowHandle)))
                {
                    int inxRowVisible = View.grdCtrlRow.GetRowVisibleIndexByHandle(decRowHandle);
                    if (VisibleRowCount != null)
                    {
                        if ((0 <= inxRowVisible) && (inxRowVisible < VisibleRowCount))
                        {
                            // Example: the focused row is third visible, and the third and fourth
                            // are being removed; if the fifth visible row is kept, it becomes the
                            // focus target. With no such row, the target stays null.
                            for (int inxIndex = inxRowVisible; inxIndex < VisibleRowCount; inxIndex++)
                            {
                                RowValueItem oVisibleRow = GetVisibleRows(false)[inxIndex];
                                if (!oRemoveRows.Contains(oVisibleRow))
                                {
                                    oFocusRow = oVisibleRow;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // ５行を削除する場合に、ページ情報上の行が制御を返す前に
            // アクションが更新されてしまう
            // 対応として、以下を先に実施する
            // ページ情報のデータを取得する。
            try
            {
                if (View != null)
                {
                    View.ProhibitMoveFocusByFullLength = true;
                }

                if (View != null)
                {
                    View.grdCtrlRow.BeginDataUpdate();
                }
                try
                {
                    // The handler is detached so that removing many rows does not run
                    // ChangedRowValues for each one. A null entry in the list removes the new-row
                    // slot.
                    ViewModel.CurrentPageInfo.RowValues.CollectionChanged -= CurrentRowValues_CollectionChanged;
                    foreach (RowValueItem oRow in oRemoveRows)
                    {
                        ViewModel.CurrentPageInfo.RowValues.Remove(oRow);
                    }
                }
                finally
                {
                    ViewModel.CurrentPageInfo.RowValues.CollectionChanged += CurrentRowValues_CollectionChanged;
                    if (View != null)
                    {
                        View.grdCtrlRow.EndDataUpdate();
                    }
                }

                // Runs once after the batch, before the slot is restored, so the slot is not
                // counted as an edit.
                ChangedRowValues();
                AddNullRowToRowValues();

                //削除した時に、選択した行を解除し
                if (View != null)
                {
                    View.grdViewRow.ClearSelection();
                }
                //キーフォーカスを移動を行う
                if (View != null)
                {
                    View.grdViewRow.SetGridFocus(oFocusRow);
                }
            }
            finally
            {
                if (View != null)
                {
                    View.ProhibitMoveFocusByFullLength = false;
                }
            }
        }

        /// <summary>
        /// 行項目をテキストに変換する
        /// </summary>
        /// <param name="oRowValues">行項目</param>
        /// <param name="oVaues">テキストされた行項目</param>
        /// <returns>変換できた場合</returns>
        private bool ChangeRowValuesToText(List<RowValueItem> oRowValues, out DataObject oVaues)
        {
            oVaues = new DataObject();

            if (View == null)
            {
                return false;
            }

            StringBuilder oBuilder = new StringBuilder();
            // The list is keyed by column position, so sorting the keys gives the on-screen column
            // order.
            SortedList<int, string> oItems = View.GetVisibleInputItemObjectIDs(true);
            if (oItems == null || oItems.Count < 1)
            {
                return false;
            }

            // ページ情報を行追加で取得しやすいように、新しいリストに移し替え
            foreach (var oRow in oRowValues)
            {
                List<string> oStringValues = new List<string>();
                if (oBuilder.Length > 0)
                {
                    oBuilder.Append(Environment.NewLine);
                }

                foreach (int inxColumnPosition in oItems.Keys.OrderBy(n => n))
                {
                    string sObjectID = oItems[inxColumnPosition];

                    // The field index maps the column's input to its place in the row's value
                    // list.
                    oStringValues.Add(oRow.Values[FieldInfos[sObjectID].FieldIndex]);
                }
                oBuilder.Append(LibString.MakeSeparatorText(oStringValues, Const.ClipBoard.DelimitedChar,
                        Const.ClipBoard.QuotedChar, Const.ClipBoard.HasFieldsEnclosedInQuotes,
                        Const.ClipBoard.AddQuateMarkAllField));
            }

            oVaues.SetText(oBuilder.ToString(), TextDataFormat.UnicodeText);
            oVaues.SetText(System.Text.Encoding.Default.GetString(System.Text.Encoding.Unicode.GetBytes(oBuilder.ToString())), TextDataFormat.Text);
            return true;
        }

        /// <summary>
        /// 行項目を貼り付ける事が出来るか確認
        /// </summary>
        /// <param name="oVaues">貼り付ける行項目</param>
        /// <returns>貼り付ける事が出来る場合</returns>
        private bool CanChangeTextToRowValues(IDataObject oVaues)
        {
            if (oVaues == null)
            {
                return false;
            }
            // UTF-16文字列を取得
            if (oVaues.GetDataPresent(DataFormats.UnicodeText))
            {
                return true;
            }
            // ShiftしたSJISとして文字列を取得
            if (oVaues.GetDataPresent(DataFormats.Text))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// テキストを行項目に変換する
        /// </summary>
        /// <param name="oVaues">貼り付けるテキストされた行項目</param>
        /// <param name="oRowValues">行項目</param>
        /// <returns>変換できた場合</returns>
        private bool ChangeTextToRowValues(IDataObject oVaues, out List<RowValueItem> oRowValues)
        {

            oRowValues = new List<RowValueItem>();

            if (View == null)
            {
                return false;
            }
            string oCopyValues = string.Empty;
            if (!CanChangeTextToRowValues(oVaues))
            {
                return false;
            }

            // UTF-16文字列を取得
            if (oVaues.GetDataPresent(DataFormats.UnicodeText))
            {
                oCopyValues = oVaues.GetData(DataFormats.UnicodeText).ToString();
            }
            // テキストとして文字列を取得
            else if (oVaues.GetDataPresent(DataFormats.Text))
            {
                oCopyValues = oVaues.GetData(DataFormats.Text).ToString();
            }
            else
            {
                return false;
            }
            if (string.IsNullOrEmpty(oCopyValues))
            {
                return false;
            }

            // ヘッダと明細の目印となるか
            SortedList<int, string> oItems = View.GetVisibleInputItemObjectIDs(true);
            if (oItems == null || oItems.Count < 1)
            {
                return false;
            }

            MemoryStream oStream = null;
            try
            {
                // The text is turned back into UTF-16 bytes and read with the same encoding, so
                // the reader sees exactly the clipboard text.
                oStream = new MemoryStream(System.Text.Encoding.Unicode.GetBytes(oCopyValues));
                oStream.Seek(0, SeekOrigin.Begin);
                MLEncoding oEncoding = new MLEncoding(TELRIVIA.MLV5.MLPrint.Manager.File.CodePageName);
                using (CustomStreamReader oStreamReader = new CustomStreamReader(oStream, System.Text.Encoding.Unicode))
                {
                    oStreamReader.DelimiteredCharacter = Const.ClipBoard.DelimitedChar;
                    oStreamReader.QuotedCharacter = Const.ClipBoard.QuotedChar;
                    oStreamReader.HasFieldsEnclosedInQuotes = Const.ClipBoard.HasFieldsEnclosedInQuotes;
                    oStreamReader.TrimWhiteSpace = Const.ClipBoard.IsTrimSpaceTab;

                    while (oStreamReader.EndOfData == false)
                    {
                        string[] sReadValues = null;
                        int decRReadValueCount = 0;
                        try
                        {
                            sReadValues = oStreamReader.ReadFields();
                            decRReadValueCount = sReadValues.Length;
                        }
                        catch (Microsoft.VisualBasic.FileIO.MalformedLineException oException)
                        {
                            HandleException(oException, false);
                            sReadValues = null;
                            decRReadValueCount = 0;
                            continue;
                        }

                        // 行情報を生成して読み込んだ行数だけデータを設定する
                        RowValueItem oRow = RowValueItem.CreateRowValueItem(RowInputItemsCount);

                        int inx = 0;
                        foreach (int decPosition in oItems.Keys.OrderBy(n => n))
                        {

                            // Stops assigning when the line has no more fields, so columns further
                            // right keep their defaults.
                            if (inx > decRReadValueCount - 1)
                            {
                                break;
                            }

                            string sObjectID = oItems[decPosition];
                            TELRIVIA.MLV5.Common.Input.Data.Input oi;
                            GetInputItem(sObjectID, out oi);
                            oRow.Values[FieldInfos[sObjectID].FieldIndex] = oEncoding.LeftB(sReadValues[inx], oi.InputLength);

                            inx++;
                        }
                        oRowValues.Add(oRow);
                    }
                }

                // An empty result counts as failure, so PasteRow makes no change.
                if (oRowValues == null || oRowValues.Count < 1)
                {
                    return false;
                }
                return true;
            }
            catch (ArgumentException oException)
            {
                HandleException(oException, true);
                return false;
            }
            finally
            {
                if (oStream != null)
                {
                    oStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Enables the view model only in the Default status. On a return to Default, it places
        /// focus according to the status that just ended. After printing it follows the file's
        /// focus-after-print setting; after reading input values or judging layout it goes to the
        /// ODBC next object or the top; after preview or sync focus stays where it is.
        /// </summary>
        private void App_StatusChanged(TELRIVIA.MLV5.MLPrint.App.EnumOperationMode eOldOperationMode, TELRIVIA.MLV5.MLPrint.App.EnumApplicationStatus eOldApplicationStatus,
            TELRIVIA.MLV5.MLPrint.App.EnumOperationMode eNewOperationMode, TELRIVIA.MLV5.MLPrint.App.EnumApplicationStatus eNewApplicationStatus)
        {
            ViewModel.IsEnabled = eNewApplicationStatus == App.EnumApplicationStatus.Default;
            if (eOldApplicationStatus != eNewApplicationStatus)
            {
                if (eNewApplicationStatus == App.EnumApplicationStatus.Default)
                {
                    switch (eOldApplicationStatus)
                    {
                        case App.EnumApplicationStatus.RunningPreview:
                        case App.EnumApplicationStatus.RunningSync:
                            break;
                        case App.EnumApplicationStatus.RunningPrint:
                            // After an ODBC read triggered on leaving a field, that read's next
                            // object wins over the focus-after-print setting.
                            if (View != null && View.IsReadingOdbcWithLostFocus)
                            {
                                // ODBCを読取ったら印刷仕様
                                View.SetKeyboardFocusToOdbNextFocusObject();
                                return;
                            }
                            FocusBehaviorAfterPrint oFocusSetting = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.OtherSettings.FocusBehaviorAfterPrint;
                            switch (oFocusSetting.TargetPosition)
                            {
                                case EnumFocusPositionAfterPrint.MoveToTop:
                                    SetFocusToTopObject();
                                    break;
                                case EnumFocusPositionAfterPrint.MoveToSpecifiedItem:
                                    string sObjectID = oFocusSetting.TargetInputObjectID;
                                    // The target must be a Button or an Input with that ObjectID.
                                    // An Input must also be displayable and accept input; anything
                                    // else falls back to the top object.
                                    var oObject = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.InputSettings.InputObjects.
                                        Where(i => i is Common.Input.Data.Button || i is Common.Input.Data.Input).
                                        FirstOrDefault(i => i.ObjectID == sObjectID);
                                    bool bCheck = oObject != null;
                                    if (oObject is Common.Input.Data.Input)
                                    {
                                        TELRIVIA.MLV5.Common.Input.Data.Input oInput = oObject as TELRIVIA.MLV5.Common.Input.Data.Input;
                                        if (oInput != null)
                                        {
                                            if (!oInput.CanDisplay || !oInput.CanInput)
                                            {
                                                bCheck = false;
                                            }
                                        }
                                    }
                                    if (View != null && bCheck)
                                    {
                                        IInputViewControl oInputViewControl = View.GetInputObjectControl(sObjectID);
                                        if (oInputViewControl != null)
                                        {
                                            if (oInputViewControl.IsHead)
                                            {
                                                View.SetKeyboardFocusToHeaderObject(oInputViewControl);
                                            }
                                            else if (oInputViewControl.IsMain)
                                            {
                                                //フォーカス移動行のソートをしない、データ行数を超えての行移動をしない
                                                View.SetKeyboardFocusToRowObject(oInputViewControl, 0);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        SetFocusToTopObject();
                                    }
                                    break;
                                case EnumFocusPositionAfterPrint.DontMove:
                                    // Focus goes back to the object that held it before printing.
                                    // A header button that still remembers a row position sends
                                    // focus to the grid's focused column at that row instead.
                                    if (View != null && View.CurrentFocusedObject.IsHead)
                                    {
                                        if (View.CurrentFocusedObject is HeaderButtonControl && View.CurrentFocusedObjectRowIndex >= 0)
                                        {
                                            ColumnInputControl NowColumn = View.grdViewRow.FocusedColumn as ColumnInputControl;
                                            View.SetKeyboardFocusToRowObject(NowColumn, View.CurrentFocusedObjectRowIndex);
                                        }
                                        else
                                        {
                                            View.SetKeyboardFocusToHeaderObject(View.CurrentFocusedObject);
                                        }
                                    }
                                    else if (View != null && View.CurrentFocusedObject.IsMain)
                                    {
                                        View.SetKeyboardFocusToRowObject(View.CurrentFocusedObject, View.CurrentFocusedObjectRowIndex);
                                    }
                                    break;
                            }
                            break;
                        case App.EnumApplicationStatus.RunningReadInputValue:
                        case App.EnumApplicationStatus.RunningJudgeLayout:
                            if (View != null && View.IsReadingOdbcWithLostFocus)
                            {
                                // ODBCを読取ったら印刷仕様
                                View.SetKeyboardFocusToOdbNextFocusObject();
                            }
                            else
                            {
                                SetFocusToTopObject();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A clipboard change can alter whether paste is possible, so every command's state is
        /// refreshed.
        /// </summary>
        private void Window_ClipboardChanged(object sender, EventArgs e)
        {
            ViewModel.AllCommandCanExecute();
        }

        /// <summary>
        /// Routes view-model changes: a new page number runs the full page switch, and new filter
        /// values re-apply the filter.
        /// </summary>
        private void InputViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPageNumber")
            {
                ChangedCurrentPageInfo(false, true);
            }
            if (e.PropertyName == "CurrentFilterValues")
            {
                ChangedFilterValues();
            }
        }

        /// <summary>
        /// Any change to the current page's row list counts as an edit; batch operations detach
        /// this handler and call ChangedRowValues themselves.
        /// </summary>
        private void CurrentRowValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ChangedRowValues();
        }

        /// <summary>
        /// Deferred through the dispatcher, so the edit bookkeeping runs after the grid has
        /// finished committing the row.
        /// </summary>
        private void grdViewRow_RowUpdated(object sender, RowEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)delegate
            {
                ChangedRowValues();
            });
        }

        /// <summary>
        /// Same edit marking and pending-page promotion as ChangedRowValues, for header changes; it
        /// has no visible-row report and no check for a closed application.
        /// </summary>
        private void CurrentHeaderValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.IsDataEdited = true;

            // 新しいページが必要かどうか
            if (!HasNewPage)
            {
                return;
            }
            if (CurrentPageNumber < TotalPageNumber + 1)
            {
                return;
            }

            // 新しいページを追加しているので、HasNewPageを偽にする
            HasNewPage = false;
            ViewModel.TotalPageNumber++;

            // ビューモデルのコマンドの実行可否を更新
            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.PrintStart);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Preview);

            if (SetDataToNewPage != null)
            {
                SetDataToNewPage();
            }
        }

        #region 外部ファイルイベント処理

        /// <summary>
        /// Argument for DoWorkExternalFile: the field infos the file is mapped onto.
        /// </summary>
        private class ReadExternalFileArgs
        {
            public SortedList<string, FieldInfo> FieldInfos { get; set; }
        }

        /// <summary>
        /// Outcome handed from DoWorkExternalFile to the completion: the result, the page folder
        /// produced and any error text.
        /// </summary>
        private class ReadExternalFileResult
        {
            public EnumResult Result { get; set; }
            public string DataFolder { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Runs on the worker thread. It copies the UI thread's cultures so that messages and value
        /// conversion match the UI, then reads the external file into a new page folder. Exceptions
        /// are caught and returned as an Error result, so the completion handles them like a failed
        /// read.
        /// </summary>
        private void DoWorkExternalFile(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            e.Result = null;

            ReadExternalFileArgs oReadArgs = e.Argument as ReadExternalFileArgs;
            string sDataFolder = string.Empty;
            string sError = string.Empty;
            ReplaceDateTime oRInfo = TELRIVIA.MLV5.MLPrint.Manager.Input.GetDataSourceValueReplaceInfo();
            ArrayOfVariable arrayLV = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable arrayGV = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;
            string sExternalFilePath = TELRIVIA.MLV5.MLPrint.Manager.File.GetLoadSaveFilePath(InputSettings.ExternalFileSettings.FileName);

            // Stays Error if the loader throws before returning.
            EnumResult eResult = EnumResult.Error;
            if (InputSettings.ExternalFileSettings.FileType == EnumExternalFileType.Variable)
            {
                try
                {
                    eResult = LoadExternalVariableLengthFile(m_oExternalFileWorker, sExternalFilePath, oReadArgs.FieldInfos, oRInfo, arrayLV, arrayGV, out sDataFolder);
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    eResult = EnumResult.Error;
                    sError = oException.Message;
                }
            }
            else
            {
                try
                {
                    eResult = LoadExternalFixedLengthFile(m_oExternalFileWorker, sExternalFilePath, oReadArgs.FieldInfos, oRInfo, arrayLV, arrayGV, out sDataFolder);
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    eResult = EnumResult.Error;
                    sError = oException.Message;
                }
            }

            e.Result = new ReadExternalFileResult() { Result = eResult, DataFolder = sDataFolder, Error = sError };
        }

        /// <summary>
        /// Ignores progress that does not carry a long count, and progress that arrives after the
        /// dialog is gone.
        /// </summary>
        private void ProgressChangedExternalFile(object sender, ProgressChangedEventArgs e)
        {
            if (m_oProgressMessage != null && e.UserState is long)
            {
                m_oProgressMessage.MessageString = string.Format(GetString(Const.ResourceKeys.ProgressMessageExternalFile.Message), (long)e.UserState);
            }
        }

        /// <summary>
        /// Closes the progress dialog; the worker is no longer busy by then, so its Closed handler
        /// does not cancel anything. A successful result is adopted through ReadData, or given to
        /// the layout list in sort mode, then checked and previewed. Errors are shown as warnings.
        /// </summary>
        private void RunWorkerCompletedExternalFile(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                m_oProgressMessage.Close();
                m_oProgressMessage.Closed -= ProgressExternalFileMessageClosed;
                m_oProgressMessage = null;

                if (e.Error != null)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExternalFileFailed, e.Error.Message),
                        MessageBoxButton.OK, Caption: "#AppName#");
                    return;
                }
                // A cancelled read leaves the current data untouched.
                if (e.Cancelled)
                {
                    return;
                }
                ReadExternalFileResult oReadExternalFileResult = e.Result as ReadExternalFileResult;
                if (oReadExternalFileResult != null)
                {
                    switch (oReadExternalFileResult.Result)
                    {
                        case EnumResult.Cancel:
                            break;

                        case EnumResult.OK:

                            // Cleared before the data is adopted, so listeners see the read as
                            // finished during ReadData.
                            if (m_bIsRead)
                            {
                                m_bIsRead = false;
                                if (ReadStatusChanged != null)
                                {
                                    ReadStatusChanged();
                                }
                            }

                            string sNewDataFolder;

                            // 読取り時自動レイアウト判定モードの場合
                            if (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode == App.EnumOperationMode.PrintSort && InputSettings.PrintOperationSettings.OtherSettings.IsAutoLayoutJudge)
                            {
                                string sError;
                                if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.CreateList(oReadExternalFileResult.DataFolder, out sError))
                                {
                                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sError,
                                        MessageBoxButton.OK, Caption: "#AppName#");
                                }
                            }
                            else
                            {
                                // データを解析する
                                if (!ReadData(false, oReadExternalFileResult.DataFolder, out sNewDataFolder))
                                {
                                    LibFile.DeleteFolder(oReadExternalFileResult.DataFolder);
                                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExternalFileFailed,
                                        GetString(Const.ResourceKeys.MessageBoxText.W_InputWindow)),
                                        MessageBoxButton.OK, Caption: "#AppName#");
                                    return;
                                }
                                LibFile.DeleteFolder(sNewDataFolder);

                                // 入力チェック実行
                                CheckAndShowDataImportErrorMessageList();

                                // 外部データ読み込み後にプレビュー表示ジョブを投げる
                                if (TELRIVIA.MLV5.MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == Common.Preview.EnumPreviewType.RealTime)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, (System.Action)delegate
                                    {
                                        TELRIVIA.MLV5.MLPrint.Manager.Preview.ShowRealtimePreviewLayout();
                                    });
                                }
                            }
                            break;

                        case EnumResult.Error:
                            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExternalFileFailed,
                                oReadExternalFileResult.Error), MessageBoxButton.OK, Caption: "#AppName#");
                            break;
                    }
                }
            }
            finally
            {
                if (m_bIsRead)
                {
                    m_bIsRead = false;
                    if (ReadStatusChanged != null)
                    {
                        ReadStatusChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user stop the read by closing the progress dialog.
        /// </summary>
        private void ProgressExternalFileMessageClosed(object sender, EventArgs e)
        {
            if (m_oExternalFileWorker.IsBusy)
            {
                m_oExternalFileWorker.CancelAsync();
            }
        }
        #endregion

        #region ODBCリストイベント処理

        /// <summary>
        /// Argument for DoWorkOdbc: the field infos and the page on screen when the read started.
        /// </summary>
        private class ReadOdbcArgs
        {
            public SortedList<string, FieldInfo> FieldInfos { get; set; }
            public PageInfo CurrentPageInfo { get; set; }
        }

        private class ReadOdbcResult
        {
            public EnumResult Result { get; set; }
            public string DataFolder { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Copies the UI cultures onto the worker thread, then reads ODBC into a new page folder
        /// through the base reader. No exception is caught here; one would reach the completion as
        /// e.Error.
        /// </summary>
        private void DoWorkOdbc(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            e.Result = null;

            ReadOdbcArgs oReadArgs = e.Argument as ReadOdbcArgs;
            string sDataFolder;
            string sError;
            ReplaceDateTime oRInfo = TELRIVIA.MLV5.MLPrint.Manager.Input.GetDataSourceValueReplaceInfo();
            ArrayOfVariable arrayLV = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable arrayGV = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            EnumResult eResult = EnumResult.Error;
            eResult = ReadOdbc(m_oOdbcWorker, oReadArgs.FieldInfos, oReadArgs.CurrentPageInfo, oRInfo, arrayLV, arrayGV, out sDataFolder, out sError);

            e.Result = new ReadOdbcResult() { Result = eResult, DataFolder = sDataFolder, Error = sError };
        }

        /// <summary>
        /// Same progress rule as the external-file read, with the ODBC message.
        /// </summary>
        private void ProgressChangedOdbc(object sender, ProgressChangedEventArgs e)
        {
            if (m_oProgressMessage != null && e.UserState is long)
            {
                m_oProgressMessage.MessageString = string.Format(GetString(Const.ResourceKeys.ProgressMessageOdbc.Message), (long)e.UserState);
            }
        }

        /// <summary>
        /// Same flow as the external-file completion, except that the data always goes through
        /// ReadData. The finally block clears the read flag and raises ReadStatusChanged on every
        /// exit, even if the flag was already clear.
        /// </summary>
        private void RunWorkerCompletedOdbc(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                m_oProgressMessage.Close();
                m_oProgressMessage.Closed -= ProgressOdbcMessageClosed;
                m_oProgressMessage = null;

                if (e.Error != null)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadOdbcFailed, e.Error.Message),
                        MessageBoxButton.OK, Caption: "#AppName#");
                    return;
                }
                if (e.Cancelled)
                {
                    return;
                }
                ReadOdbcResult oReadOdbcResult = e.Result as ReadOdbcResult;
                if (oReadOdbcResult != null)
                {
                    switch (oReadOdbcResult.Result)
                    {
                        case EnumResult.Cancel:
                            break;

                        case EnumResult.OK:
                            string sNewDataFolder;
                            // データを解析する
                            if (!ReadData(false, oReadOdbcResult.DataFolder, out sNewDataFolder))
                            {
                                LibFile.DeleteFolder(oReadOdbcResult.DataFolder);
                                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadOdbcFailed,
                                    GetString(Const.ResourceKeys.MessageBoxText.W_InputWindow)),
                                    MessageBoxButton.OK, Caption: "#AppName#");
                                return;
                            }
                            LibFile.DeleteFolder(sNewDataFolder);

                            // 入力チェック実行
                            CheckAndShowDataImportErrorMessageList();

                            // 外部データ読み込み後にプレビュー表示ジョブを投げる
                            if (TELRIVIA.MLV5.MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == Common.Preview.EnumPreviewType.RealTime)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, (System.Action)delegate
                                {
                                    TELRIVIA.MLV5.MLPrint.Manager.Preview.ShowRealtimePreviewLayout();
                                });
                            }
                            break;

                        case EnumResult.Error:
                            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadOdbcFailed,
                                oReadOdbcResult.Error), MessageBoxButton.OK, Caption: "#AppName#");
                            break;
                    }
                }
            }
            finally
            {
                m_bIsRead = false;
                if (ReadStatusChanged != null)
                {
                    ReadStatusChanged();
                }
            }
        }

        /// <summary>
        /// Closing the ODBC progress dialog cancels the read.
        /// </summary>
        private void ProgressOdbcMessageClosed(object sender, EventArgs e)
        {
            if (m_oOdbcWorker.IsBusy)
            {
                m_oOdbcWorker.CancelAsync();
            }
        }
        #endregion

        #region Excelリストイベント処理

        /// <summary>
        /// Argument for DoWorkExcel: the field infos and the page on screen when the read started.
        /// </summary>
        private class ReadExcelArgs
        {
            public SortedList<string, FieldInfo> FieldInfos { get; set; }
            public PageInfo CurrentPageInfo { get; set; }
        }

        private class ReadExcelResult
        {
            public EnumResult Result { get; set; }
            public string DataFolder { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Copies the UI cultures, then reads the configured Excel table into a new page folder
        /// through the base reader. Exceptions are not caught here, so they reach the completion as
        /// e.Error.
        /// </summary>
        private void DoWorkExcel(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            e.Result = null;

            ReadExcelArgs oReadArgs = e.Argument as ReadExcelArgs;
            ReplaceDateTime oRInfo = TELRIVIA.MLV5.MLPrint.Manager.Input.GetDataSourceValueReplaceInfo();

            ArrayOfVariable arrayLV = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.Variables : null;
            ArrayOfVariable arrayGV = TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile != null ? TELRIVIA.MLV5.MLPrint.Manager.File.GlobalFile.Variables : null;

            EnumResult eResult;
            string sDataFolder;
            string sError;

            eResult = ReadExcel(m_oExcelWorker, oReadArgs.FieldInfos, oReadArgs.CurrentPageInfo, oRInfo, arrayLV, arrayGV, out sDataFolder, out sError);

            e.Result = new ReadExcelResult() { Result = eResult, DataFolder = sDataFolder, Error = sError };
        }

        /// <summary>
        /// Same progress rule as the other reads, with the Excel message.
        /// </summary>
        private void ProgressChangedExcel(object sender, ProgressChangedEventArgs e)
        {
            if (m_oProgressMessage != null && e.UserState is long)
            {
                m_oProgressMessage.MessageString = string.Format(GetString(Const.ResourceKeys.ProgressMessageExcel.Message), (long)e.UserState);
            }
        }

        /// <summary>
        /// Same flow as the ODBC completion: adopt through ReadData, delete the folder no longer
        /// needed, run the import check and the real-time preview, and always clear the read flag.
        /// </summary>
        private void RunWorkerCompletedExcel(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                m_oProgressMessage.Close();
                m_oProgressMessage.Closed -= ProgressExcelMessageClosed;
                m_oProgressMessage = null;

                if (e.Error != null)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExcelFailed, e.Error.Message),
                        MessageBoxButton.OK, Caption: "#AppName#");
                    return;
                }
                if (e.Cancelled)
                {
                    return;
                }
                ReadExcelResult oReadExcelResult = e.Result as ReadExcelResult;
                if (oReadExcelResult != null)
                {
                    switch (oReadExcelResult.Result)
                    {
                        case EnumResult.Cancel:
                            break;

                        case EnumResult.OK:
                            string sNewDataFolder;
                            // データを解析する
                            if (!ReadData(false, oReadExcelResult.DataFolder, out sNewDataFolder))
                            {
                                LibFile.DeleteFolder(oReadExcelResult.DataFolder);
                                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExcelFailed,
                                    GetString(Const.ResourceKeys.MessageBoxText.W_InputWindow)), MessageBoxButton.OK, Caption: "#AppName#");
                                return;
                            }
                            LibFile.DeleteFolder(sNewDataFolder);

                            // 入力チェック実行
                            CheckAndShowDataImportErrorMessageList();

                            // 外部データ読み込み後にプレビュー表示ジョブを投げる
                            if (TELRIVIA.MLV5.MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == Common.Preview.EnumPreviewType.RealTime)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, (System.Action)delegate
                                {
                                    TELRIVIA.MLV5.MLPrint.Manager.Preview.ShowRealtimePreviewLayout();
                                });
                            }
                            break;

                        case EnumResult.Error:
                            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ReadExcelFailed,
                                oReadExcelResult.Error), MessageBoxButton.OK, Caption: "#AppName#");
                            break;
                    }
                }
            }
            finally
            {
                m_bIsRead = false;
                if (ReadStatusChanged != null)
                {
                    ReadStatusChanged();
                }
            }
        }

        /// <summary>
        /// Closing the Excel progress dialog cancels the read.
        /// </summary>
        private void ProgressExcelMessageClosed(object sender, EventArgs e)
        {
            if (m_oExcelWorker.IsBusy)
            {
                m_oExcelWorker.CancelAsync();
            }
        }
        #endregion
    }
}
