/*
 * Backs the main window of a file manager that browses a local cache folder mirrored from a
 * server. It holds the current location, selection, view and search state, and exposes one command
 * per menu or button action. Most CanExecute checks read the grid selection through MainWindow and
 * combine it with IsOnline and IsAdminMode. Execute methods hand the file work to
 * AppManager.Windows and then ask SyncDirectoryAsync to resynchronise what changed. Navigation
 * flows through the SelectedItemPath setter, which turns any accepted path form into a
 * Home-prefixed display path and asks MainWindow to refresh. MainWindow must be assigned before
 * Initialize or any command query runs, and worker-thread UI updates go through DispatcherService.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.MLFileManager.App.Data;
using TELRIVIA.MLV5.Common.MLFileManager.Helper;
using AppManager = TELRIVIA.MLV5.MLFileManager.Manager;
using TELRIVIA.MLV5.MLFileManager.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
	/// <summary>
	/// Also serves as a DevExpress child selector: SelectChildren supplies the subfolders shown
	/// under each DirectoryInfo node.
	/// </summary>
	public class MainWindowViewModel : ViewModelBase, DevExpress.Xpf.Controls.IChildSelector
	{
		#region Private Property

		private readonly MaintenanceSettings _maintenanceSettings;
		private readonly ServerConnectionSettings _serverConnectionSettings;
		/// <summary>
		/// View style that was in effect when SearchCore started; ClearSearchAsync and
		/// CloseSearchAsync restore it when leaving the search results.
		/// </summary>
		private ViewStyle _lastViewStyle;
		private List<FileViewModel> _lastOnlineServerItemListCache = new List<FileViewModel>();
		#endregion

		#region Properties

		/// <summary>
		/// Looked up from the DevExpress service container on every access rather than cached, so
		/// it always returns whatever dispatcher service the view has registered.
		/// </summary>
		private IDispatcherService DispatcherService { get { return this.GetService<IDispatcherService>(); } }
		private FileObservableCollection<FileViewModel> _fileFolderLists = new FileObservableCollection<FileViewModel>();
		/// <summary>
		/// Items shown in the directory grid. Searches clear and refill it, DeleteAsync removes
		/// deleted entries from it, and Initialize takes its first entry as the initial
		/// SelectedItem.
		/// </summary>
		public FileObservableCollection<FileViewModel> FileFolderLists
		{
			get { return _fileFolderLists; }
			set { _fileFolderLists = value; }
		}

		/// <summary>
		/// The private setter is used only by the constructor, which sets it to None.
		/// </summary>
		public EnumServerType ServerType { get; private set; }

		public ObservableCollection<string> PendingFileList { get; set; } = new ObservableCollection<string>();
		public IMainWindow MainWindow { get; set; }
		public bool HasPendingSyncFiles
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// Assigning a different item raises SelectedItemChanged; assigning the same item raises
		/// nothing, because SetValue runs its callback only on a change.
		/// </summary>
		public FileViewModel SelectedItem
		{
			get { return GetValue<FileViewModel>(); }
			set
			{
				SetValue(value,
					() =>
					{
						SelectedItemChanged?.Invoke(this, EventArgs.Empty);
					});
			}
		}

		/// <summary>
		/// The stored value is always a display path that begins with HomeFolderName, whatever form
		/// the caller passes. Three input forms are accepted: an absolute path under CacheRootPath,
		/// the bare CacheFolderName, or a path relative to CacheFolderName, optionally with a
		/// leading HomeFolderName segment. Each is first turned into newPath, a
		/// CacheFolderName-relative path. Its leading CacheFolderName segment is then replaced by
		/// HomeFolderName. Example: "&lt;CacheRootPath&gt;\A\B" becomes newPath
		/// "&lt;CacheFolderName&gt;\A\B" and is stored as "&lt;HomeFolderName&gt;\A\B".
		/// </summary>
		public string SelectedItemPath
		{
			get { return GetValue<string>(); }
			set
			{
				string newPath;
				if (!value.StartsWith(AppManager.App.CacheRootPath))
				{
					// The bare cache folder name maps straight to HomeFolderName. The split below
					// then finds no CacheFolderName segment, so only HomeFolderName is stored.
					if (string.Equals(value, AppManager.App.CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
					{
						newPath = AppManager.Windows.HomeFolderName;
					}
					else
					{
						// TrimStart with a char array strips any leading characters that occur in
						// CacheFolderName, treating its letters as a set rather than as a prefix
						// string.
						var p = value.TrimStart(AppManager.App.CacheFolderName.ToCharArray());
						p = p.TrimStart('\\');
						var splittedPaths = p.Split('\\');

						var list = new List<string>();
						// A leading HomeFolderName segment is dropped, so a display path such as
						// "<HomeFolderName>\A" maps back to "<CacheFolderName>\A" instead of
						// nesting Home inside the cache folder.
						if (splittedPaths != null && splittedPaths.Length != 0 && string.Equals(splittedPaths[0], AppManager.Windows.HomeFolderName, StringComparison.InvariantCultureIgnoreCase))
						{
							for (int i = 1; i < splittedPaths.Length; i++)
							{
								list.Add(splittedPaths[i]);
							}
							p = string.Join('\\'.ToString(), list);
						}
						p = Path.Combine(AppManager.App.CacheFolderName, p);
						newPath = p;
					}
				}
				else
				{
					// Absolute paths inside the cache lose their CacheRootPath prefix and are
					// re-rooted at CacheFolderName.
					newPath = value.Replace(AppManager.App.CacheRootPath, string.Empty).TrimStart('\\');
					newPath = Path.Combine(AppManager.App.CacheFolderName, newPath);
				}

				var splitted = newPath.Split('\\');
				var pathSegments = new List<string>();
				// HomeFolderName always leads the stored path; the remaining segments are copied
				// only when newPath begins with CacheFolderName.
				pathSegments.Add(AppManager.Windows.HomeFolderName);
				if (splitted != null && splitted.Length != 0 && string.Equals(splitted[0], AppManager.App.CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
				{
					for (int i = 1; i < splitted.Length; i++)
					{
						pathSegments.Add(splitted[i]);
					}
				}
				var processedNewPath = string.Join('\\'.ToString(), pathSegments);
				// This is compared against the old value before SetValue stores the new one, so
				// the grid selection is cleared only when the location actually changes.
				var shouldClearSelectedItem = !string.IsNullOrEmpty(processedNewPath) && !processedNewPath.Equals(SelectedItemPath);

				// The refresh runs only when the stored display path changes. It receives the full
				// path built from the cache-relative newPath, not the display form.
				SetValue(processedNewPath, 
					() => 
					{
						MainWindow.RefreshDirectoryView(CommonIO.GetFullPath(newPath), false);
					});

				if (shouldClearSelectedItem)
				{
					MainWindow.ClearSelectedItem();
				}
			}
		}

		/// <summary>
		/// Stored as given, except that while SelectedItemPath is exactly HomeFolderName (ignoring
		/// case) it is forced to HomeFolderName.
		/// </summary>
		public string CurrentFolder
		{
			get { return GetValue<string>(); }
			set
			{
				var val = value;
				if (string.Equals(SelectedItemPath, AppManager.Windows.HomeFolderName, StringComparison.InvariantCultureIgnoreCase))
				{
					val = AppManager.Windows.HomeFolderName;
				}
				SetValue(val);
			}
		}


		/// <summary>
		/// Raises ViewStyleChanged only on an actual change. SearchAsync switches it to List, and
		/// leaving a search restores _lastViewStyle.
		/// </summary>
		public ViewStyle ViewStyle
		{
			get { return GetValue<ViewStyle>(); }
			set
			{
				SetValue(value,
					() =>
					{
						ViewStyleChanged?.Invoke(this, EventArgs.Empty);
					});
			}
		}

		public string Root
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public bool ShowOverlay
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public string OverlayMessage
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string LastSyncedStatus
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// Changing either this or ViewSortOrder raises ViewSortPropertiesChanged carrying both
		/// current values, so subscribers always receive the full sort state.
		/// </summary>
		public string ViewSortByPropertyName
		{
			get { return GetValue<string>(); }
			set
			{
				SetValue(value,
					() =>
					{
						ViewSortPropertiesChanged?.Invoke(this, new ViewSortEventArgs { SortByPropertyName = ViewSortByPropertyName, SortDirection = ViewSortOrder });
					});
			}
		}

		public ListSortDirection ViewSortOrder
		{
			get { return GetValue<ListSortDirection>(); }
			set
			{
				SetValue(value,
					() =>
					{
						ViewSortPropertiesChanged?.Invoke(this, new ViewSortEventArgs { SortByPropertyName = ViewSortByPropertyName, SortDirection = ViewSortOrder });
					});
			}
		}

		public bool ShowHiddenFiles
		{
			get { return GetValue<bool>(); }
			set
			{
				SetValue(value,
					() =>
					{
						ShowHiddenFilesChanged?.Invoke(this, EventArgs.Empty);
					});
			}
		}

		public bool IsSearchView
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public string SearchString
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string SearchLocationDisplay
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// Nullable, so the connection state can be unknown. Enabling checks test "== true" and
		/// treat null as offline, while offline notices test "== false", so no notice appears while
		/// the state is null.
		/// </summary>
		public bool? IsOnline
		{
			get { return GetValue<bool?>(); }
			set { SetValue(value); }
		}

		public bool IsSearchOffline
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public DateTime? LastSyncedDateTime
		{
			get { return GetValue<DateTime?>(); }
			set
			{
				SetValue(value,
					() =>
					{
						RaisePropertyChanged(nameof(LastSyncedDateTimeString));
					});
			}
		}

		public string LastSyncedDateTimeString
		{
			// Formatted with the current culture's "G" pattern (general date, long time). It is
			// null while no sync time is set and is re-announced whenever LastSyncedDateTime
			// changes.
			get { return LastSyncedDateTime?.ToString("G"); }
		}

		/// <summary>
		/// Within this class it is only ever switched on, by EnableAdminMode; most editing commands
		/// require it.
		/// </summary>
		public bool IsAdminMode
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool IsSyncing
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// Yields an empty string whenever the connection settings are missing or are not
		/// SASConnectionSettings, since either case throws inside the try and is caught.
		/// </summary>
		public string LoginId
		{
			get
			{
				try
				{
					return (_serverConnectionSettings.ConnectionSettings as SASConnectionSettings).LoginId;
				}
				catch
				{
					return string.Empty;
				}
			}
		}


		/// <summary>
		/// Each of these four getters looks its folder's sync entry up again on every access
		/// instead of caching it.
		/// </summary>
		private FolderSync PublicFolderSyncItemSettings
		{
			get
			{
				return _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Public);
			}
		}

		private FolderSync DesignFolderSyncItemSettings
		{
			get
			{
				return _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Design);
			}
		}
		private FolderSync ConfigFolderSyncItemSettings
		{
			get
			{
				return _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Config);
			}
		}
		private FolderSync HistoriesFolderSyncItemSettings
		{
			get
			{
				return _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Histories);
			}
		}
		/// <summary>
		/// The shared application-wide settings object; Initialize rewrites its LastAccessedPath in
		/// place.
		/// </summary>
		private FileManagerSettings FileManagerSettings { get { return AppManager.App.FileManagerSettings; } }
		#endregion

		#region Commands

		#region File Menu

		public AsyncCommand OpenCommand { get; private set; }
		public AsyncCommand OpenNewWindowCommand { get; private set; }
		public AsyncCommand CloseCommand { get; private set; }

		#endregion

		#region Edit Menu

		public AsyncCommand DeleteCommand { get; private set; }
		public AsyncCommand CreateShortcutCommand { get; private set; }
		public AsyncCommand CutCommand { get; private set; }
		public AsyncCommand PasteCommand { get; private set; }
		public AsyncCommand CopyCommand { get; private set; }
		public AsyncCommand PropertiesCommand { get; private set; }

		#endregion

		#region Tools Menu

		public AsyncCommand DownloadCommand { get; private set; }
		public AsyncCommand CreateNewFolderCommand { get; private set; }
		public AsyncCommand OpenUsingMLDesign { get; private set; }
		public AsyncCommand OpenUsingMLPrint { get; private set; }
		public AsyncCommand OpenUsingMLPresetMaintenance { get; private set; }
		public AsyncCommand OpenUsingMLSort { get; private set; }

		#endregion

		#region Other Menu

		public AsyncCommand SelectAllCommand { get; private set; }
		public AsyncCommand ClearAllSelectionCommand { get; private set; }

		#endregion

		#region View Menu
		public AsyncCommand<ViewStyle> ChangeViewStyleCommand { get; private set; }
		public AsyncCommand<string> ViewSortByPropertyCommand { get; private set; }
		public AsyncCommand ShowOptionCommand { get; private set; }
		public AsyncCommand ShowHelpCommand { get; private set; }
		public AsyncCommand ShowVersionInfoCommand { get; private set; }
		public AsyncCommand SearchCommand { get; private set; }
		public AsyncCommand ClearSearchCommand { get; private set; }
		public AsyncCommand CloseSearchCommand { get; private set; }
		public AsyncCommand CancelSearchCommand { get; private set; }
		public AsyncCommand<FileViewModel> OpenFileLocationCommand { get; private set; }
		public AsyncCommand<FileViewModel> OpenFolderLocationCommand { get; private set; }
		#endregion

		#region AdminMode Menu
		public DelegateCommand EnableAdminModeCommand { get; private set; }
		#endregion

		#region Buttons
		public AsyncCommand MoveUpCommand { get; private set; }
		public AsyncCommand RefreshCommand { get; private set; }
		public AsyncCommand UploadCommand { get; private set; }
		public AsyncCommand UploadFolderCommand { get; private set; }
		public AsyncCommand SyncCommand { get; private set; }
		#endregion

		#region For threads
		public AsyncCommand RenameCommand { get; private set; }
		/// <summary>
		/// Takes the items being dropped into the current location, as MoveItemAsync shows.
		/// </summary>
		public AsyncCommand<List<FileViewModel>> MoveItemCommand { get; private set; }
		#endregion

		public AsyncCommand OpenLogCommand { get; private set; }

		#endregion

		#region Event

		/// <summary>
		/// Raised by CloseAsync; this class closes nothing itself.
		/// </summary>
		public event EventHandler CloseWindow;
		public event EventHandler ViewStyleChanged;
		public event EventHandler SelectAll;
		public event EventHandler ClearAllSelection;
		public event EventHandler<ViewSortEventArgs> ViewSortPropertiesChanged;
		public event EventHandler SelectedItemChanged;
		public event EventHandler ShowHiddenFilesChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Both settings objects are required: a null argument throws ArgumentNullException before
		/// any command is created.
		/// </summary>
		public MainWindowViewModel(MaintenanceSettings maintenanceSettings, ServerConnectionSettings serverConnectionSettings)
		{
			_maintenanceSettings = maintenanceSettings ?? throw new ArgumentNullException(nameof(maintenanceSettings));
			_serverConnectionSettings = serverConnectionSettings ?? throw new ArgumentNullException(nameof(serverConnectionSettings));

			#region FilMenu

			// Each AsyncCommand pairs an execute method with its CanExecute check. The checks that
			// read the grid selection call MainWindow.GetGridControl, so MainWindow must be set
			// before the UI queries them.
			OpenCommand = new AsyncCommand(OpenAsync, CanOpen);

			#endregion

			#region EditMenu

			DeleteCommand = new AsyncCommand(DeleteAsync, CanDelete);
			CreateShortcutCommand = new AsyncCommand(CreateShortcutAsync, CanCreateShortcut);
			PropertiesCommand = new AsyncCommand(OpenPropertiesAsync, CanOpenProperties);
			CutCommand = new AsyncCommand(CutAsync, CanCut);
			CopyCommand = new AsyncCommand(CopyAsync, CanCopy);
			PasteCommand = new AsyncCommand(PasteAsync, CanPaste);

			#endregion

			#region Tools Menu

			DownloadCommand = new AsyncCommand(DownloadAsync, CanDownload);
			CreateNewFolderCommand = new AsyncCommand(CreateNewFolderAsync, CanCreateNewFolder);
			OpenUsingMLDesign = new AsyncCommand(ExecuteOpenUsingMLDesignAsync, CanOpenUsingMLDesign);
			OpenUsingMLPrint = new AsyncCommand(ExecuteOpenUsingMLPrintAsync, CanOpenUsingMLPrint);
			OpenUsingMLPresetMaintenance = new AsyncCommand(ExecuteOpenUsingMLPresetMaintenanceAsync, CanOpenUsingMLPresetMaintenance);
			OpenUsingMLSort = new AsyncCommand(ExecuteOpenUsingMLSortAsync, CanOpenUsingMLSort);

			#endregion

			#region Other

			SelectAllCommand = new AsyncCommand(ExecuteSelectAllAsync, CanSelectAll);
			ClearAllSelectionCommand = new AsyncCommand(ExecuteClearAllSelectionAsync, CanClearAllSelection);

			#endregion

			#region ViewMenu

			ChangeViewStyleCommand = new AsyncCommand<ViewStyle>(ChangeViewStyleAsync, CanChangeViewStyle);
			ViewSortByPropertyCommand = new AsyncCommand<string>(ViewSortByPropertyAsync, CanViewSortByProperty);
			SearchCommand = new AsyncCommand(SearchAsync, CanSearch);
			CloseSearchCommand = new AsyncCommand(CloseSearchAsync, CanCloseSearch);
			ClearSearchCommand = new AsyncCommand(ClearSearchAsync, CanClearSearch);
			CancelSearchCommand = new AsyncCommand(CancelSearchAsync, CanCancelSearch);
			OpenFileLocationCommand = new AsyncCommand<FileViewModel>(OpenFileLocationAsync, CanOpenFileLocation);
			OpenFolderLocationCommand = new AsyncCommand<FileViewModel>(OpenFolderLocationAsync, CanOpenFolderLocation);

			#endregion

			#region AdminMenu

			EnableAdminModeCommand = new DelegateCommand(EnableAdminMode, CanEnableAdminMode);

			#endregion

			#region Button

			MoveUpCommand = new AsyncCommand(MoveUp, CanMoveUp);
			RefreshCommand = new AsyncCommand(RefreshAsync, CanRefresh);
			UploadCommand = new AsyncCommand(UploadAsync, CanUpload);
			UploadFolderCommand = new AsyncCommand(UploadFolderAsync, CanUploadFolder);
			SyncCommand = new AsyncCommand(Sync, CanSync);

			#endregion

			#region For thread

			RenameCommand = new AsyncCommand(RenameAsync, CanRename);
			MoveItemCommand = new AsyncCommand<List<FileViewModel>>(MoveItemAsync, CanMoveItem);

			#endregion

			OpenLogCommand = new AsyncCommand(OpenLogAsync, CanOpenLog);

			OpenNewWindowCommand = new AsyncCommand(OpenNewWindowAsync, CanOpenNewWindow);

			ShowOptionCommand = new AsyncCommand(ShowOptionAsync, CanShowOption);
			ShowHelpCommand = new AsyncCommand(ShowHelpAsync, CanShowHelp);
			ShowVersionInfoCommand = new AsyncCommand(ShowVersionInfoAsync, CanShowVersionInfo);

			CloseCommand = new AsyncCommand(CloseAsync, CanClose);

			#region Load settings

			// No handler can be attached while the constructor runs, so these assignments only set
			// the initial state: sorted ascending by FileTypeName, with the view style saved in
			// FileManagerSettings.
			ViewSortByPropertyName = "FileTypeName";
			ViewSortOrder = ListSortDirection.Ascending;

			this.ViewStyle = FileManagerSettings.ViewStyle;

			this.ServerType = EnumServerType.None;

			#endregion
		}


		#endregion

		/// <summary>
		/// Picks the starting folder from the saved LastAccessedPath and navigates to it.
		/// MainWindow must already be assigned, because the SelectedItemPath setter and
		/// UpdateChkAdminMode both call it.
		/// </summary>
		public void Initialize()
		{
			#region Initialize the value for this.SelectedItemPath

			{
				#region Remove invalid characters from LastAccessedPath directory

				bool exist;
				try
				{
					// Removes the platform's invalid path characters, plus the characters Windows
					// rejects in file names other than the backslash, from the saved path, so a
					// corrupted setting still yields a usable path.
					var invalidCharArray = Path.GetInvalidPathChars().Concat(new char[] { '<', '>', ':', '"', '/', '|', '?', '*' }.ToList()).ToArray();

					var path = FileManagerSettings.LastAccessedPath;
					if (path.IndexOfAny(invalidCharArray) >= 0)
					{
						foreach (var invalidChar in invalidCharArray)
							path = path.Replace(invalidChar.ToString(), "");
					}

					FileManagerSettings.LastAccessedPath = path;
					// Any exception while cleaning or resolving the path counts as a missing
					// folder, and a missing folder falls back to DefaultLastAccessedPath.
					exist = Directory.Exists(AppManager.Windows.GetFullPath(path));
				}
				catch (Exception)
				{
					exist = false;
				}

				if (!exist)
				{
					FileManagerSettings.LastAccessedPath = FileManagerSettings.DefaultLastAccessedPath;
				}

				#endregion

				{
					var publicFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Public);
					var designFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Design);
					var historiesFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Histories);
					var configFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Config);

					// Example: with Home "H", a saved path "\H\Design\X" becomes "H\Design\X". It
					// matches the Design prefix and is reset to the default when Design browsing
					// is disabled. The checks are exclusive, so at most one reset happens.
					var lastAccessPathComparable = FileManagerSettings.LastAccessedPath.TrimStart('\\');
					if (lastAccessPathComparable.StartsWith(FileManagerSettings.Home + "\\Public", StringComparison.OrdinalIgnoreCase) && !publicFolderSyncItem.CanBrowse)
					{
						FileManagerSettings.LastAccessedPath = FileManagerSettings.DefaultLastAccessedPath;
					}
					else if (lastAccessPathComparable.StartsWith(FileManagerSettings.Home + "\\Design", StringComparison.OrdinalIgnoreCase) && !designFolderSyncItem.CanBrowse)
					{
						FileManagerSettings.LastAccessedPath = FileManagerSettings.DefaultLastAccessedPath;
					}
					else if (lastAccessPathComparable.StartsWith(FileManagerSettings.Home + "\\Histories", StringComparison.OrdinalIgnoreCase) && !historiesFolderSyncItem.CanBrowse)
					{
						FileManagerSettings.LastAccessedPath = FileManagerSettings.DefaultLastAccessedPath;
					}
					else if (lastAccessPathComparable.StartsWith(FileManagerSettings.Home + "\\Config", StringComparison.OrdinalIgnoreCase) && !configFolderSyncItem.CanBrowse)
					{
						FileManagerSettings.LastAccessedPath = FileManagerSettings.DefaultLastAccessedPath;
					}
				}

				// The setter normalises the saved path and triggers the first directory refresh.
				this.SelectedItemPath = FileManagerSettings.LastAccessedPath;

				var processedNewPath2 = this.SelectedItemPath ?? "";
				// The stored path now starts with HomeFolderName. Prefixing CacheFolderName gives
				// the setter the cache-relative form, from which it strips a leading Home segment.
				if (!processedNewPath2.StartsWith(AppManager.App.CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
				{
					processedNewPath2 = Path.Combine(AppManager.App.CacheFolderName, processedNewPath2.TrimStart('\\'));
				}

				// When items are already listed, the first one becomes the selection and supplies
				// CurrentFolder; otherwise CurrentFolder is the parent directory of the path.
				if (this.FileFolderLists.Count > 0)
				{
					this.SelectedItem = this.FileFolderLists[0];
					this.SelectedItemPath = processedNewPath2;
					this.CurrentFolder = this.SelectedItem.CurrentFolder;
				}
				else
				{
					this.SelectedItem = null;
					this.SelectedItemPath = processedNewPath2;
					this.CurrentFolder = Path.GetDirectoryName(processedNewPath2);
				}

				#endregion

				#region UpdateChkAdminMode

				this.MainWindow.UpdateChkAdminMode();

				#endregion
			}
		}

		#region File Menu

		/// <summary>
		/// Enabled for any non-empty selection, except that a single locked file is refused; a
		/// single locked folder can still be opened.
		/// </summary>
		public bool CanOpen()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			var canOpen = selectedFiles.Any();
			if (selectedFiles != null && selectedFiles.Count == 1 && selectedFiles.First().FileSyncStatus == FileSyncStatus.Locked)
			{
				var selected = selectedFiles.First();
				canOpen = false;
				if (!selected.IsFile)
				{
					canOpen = true;
				}
			}

			return canOpen;
		}

		public async Task OpenAsync()
		{
			var selectedItems = GetSelectedFileViewModels(MainWindow.GetGridControl());
			// If the selection contains a folder, only the first folder is opened and all selected
			// files are ignored.
			var firstSelectedFolder = selectedItems.FirstOrDefault(f => f.Type == FileType.Folder);
			var firstSelectedFile = selectedItems.Where(f => f.Type == FileType.File);

			var wasSearchView = IsSearchView;
			if (IsSearchView)
			{
				// Leaving the search view happens first; wasSearchView keeps the earlier state for
				// the loop below.
				CloseSearchCommand.Execute(null);
			}

			if (firstSelectedFolder != null)
			{
				await DispatcherService.BeginInvoke(() => { OpenItem(firstSelectedFolder); });
			}
			else
			{
				foreach (var file in firstSelectedFile)
				{
					if (file.FileSyncStatus != FileSyncStatus.Locked)
					{
						if (wasSearchView)
						{
							var f = file.BreadcrumbPath;
							var itemDirectory = Path.GetDirectoryName(f);
							// Walks up from the file's directory to the nearest existing ancestor
							// and navigates there. This happens only for the first file opened
							// from a search.
							while (!Directory.Exists(itemDirectory))
							{
								itemDirectory = Path.GetDirectoryName(itemDirectory);
							}

							SelectedItem = file;
							SelectedItemPath = itemDirectory;
							await DispatcherService.BeginInvoke(() => { MainWindow.RefreshDirectoryView(itemDirectory, false); });

							wasSearchView = false;
						}
						// Locked files are skipped; each remaining file is opened on the UI
						// thread, one after another.
						await DispatcherService.BeginInvoke(() => { OpenItem(file); });
					}
				}
			}
		}

		public bool CanOpenNewWindow() { return true; }

		public async Task OpenNewWindowAsync()
		{
			AppManager.Windows.SaveFileManagerInformation();
			// A second instance is started from the running assembly's own file and gets "/admin"
			// only when admin mode is on. Settings are saved before the process starts, and a
			// start failure goes to HandleException instead of being thrown.
			var bArgument = IsAdminMode ? "/admin" : string.Empty;
			try
			{
				// EscapedCodeBase is a file URI; wrapping it in Uri and taking LocalPath yields a
				// plain file-system path to the executable.
				_ = Process.Start(new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath, $@"{bArgument}");
			}
			catch (Exception ex)
			{
				AppManager.Windows.HandleException(ex, true);
			}
			await Task.CompletedTask;
		}

		public bool CanClose() { return true; }

		public async Task CloseAsync()
		{
			CloseWindow?.Invoke(this, EventArgs.Empty);
			await Task.CompletedTask;
		}

		#endregion

		#region Edit Menu

		/// <summary>
		/// Rule shared by the edit checks: an empty selection is refused, and every selected item
		/// must be synced and must not be a system folder. The command also needs IsOnline to be
		/// true and admin mode to be on.
		/// </summary>
		public bool CanDelete()
		{
			bool canExecute;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());

			if (selectedFiles == null || !selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selectedFile = selectedFiles.First();
				canExecute = selectedFile.IsSynced() && !selectedFile.IsSystemFolder();
			}
			else if (selectedFiles.Count > 1)
			{
				canExecute = !selectedFiles.Any(vm => !vm.IsSynced() || vm.IsSystemFolder());
			}
			else
			{
				canExecute = selectedFiles.Any();
			}

			if (IsOnline != true)
			{
				canExecute = false;
			}

			return canExecute && IsAdminMode;
		}

		public async Task DeleteAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			List<string> syncTargetDirectories;
			List<FileViewModel> deletedItems;
			// DeleteItems reports the deleted view models and the directories to resync. Nothing
			// changes in the list unless it returns true.
			var result = AppManager.Windows.DeleteItems(selectedFiles, out syncTargetDirectories, out deletedItems);
			if (result == true)
			{
				FileFolderLists.RemoveRange(deletedItems);

				await ExecuteClearAllSelectionAsync();

				// Each affected directory gets its own targeted sync, awaited one after another.
				foreach (var dir in syncTargetDirectories)
				{
					await SyncDirectoryAsync(CommonIO.GetRelativePath(dir), onlySyncSpecifiedRelativePath: true);
				}
			}
		}

		/// <summary>
		/// Unlike the other edit checks, this needs neither online nor admin mode; it only requires
		/// every selected item to be synced.
		/// </summary>
		public bool CanCreateShortcut()
		{
			var canExecute = false;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (selectedFiles == null || !selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = selected.IsSynced();
			}
			else if (selectedFiles.Count > 1)
			{
				canExecute = !selectedFiles.Any(vm => !vm.IsSynced());
			}
			else
			{
				canExecute = true;
			}

			return canExecute;
		}

		public async Task CreateShortcutAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());

			if (selectedFiles == null || !selectedFiles.Any())
			{
				await Task.CompletedTask;
			}

			// Being offline only triggers a notice: shortcuts are still created for each synced
			// item, all on the desktop.
			if (IsOnline == false)
			{
				AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
			}

			foreach (var selectedFile in selectedFiles)
			{
				if (selectedFile.IsSynced())
				{
					var folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					AppManager.Windows.CreateShortcut(selectedFile.RelativePath, folder);
				}
			}

			await Task.CompletedTask;
		}

		public bool CanRename()
		{
			var canExecute = false;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (selectedFiles == null || !selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selectedFile = selectedFiles.FirstOrDefault();
				canExecute = selectedFile != null && selectedFile.IsSynced() && !selectedFile.IsSystemFolder();
			}
			else if (selectedFiles.Count > 1)
			{
				canExecute = !selectedFiles.Any(vm => !vm.IsSynced() || vm.IsSystemFolder());
			}
			else
			{
				canExecute = selectedFiles.Any();
			}

			if (IsOnline != true)
			{
				canExecute = false;
			}

			return canExecute && IsAdminMode;
		}

		public async Task RenameAsync()
		{
			// Renames the grid's focused row, which may differ from the selected items checked in
			// CanRename.
			var selectedItem = MainWindow.GetGridControl().GetFocusedRow() as FileViewModel;
			if (!selectedItem.IsSynced())
			{
				await Task.CompletedTask;
			}

			await RenameItemUIAsync(selectedItem);
		}

		public bool CanCut()
		{
			var canExecute = false;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (selectedFiles == null || !selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = selected.IsSynced() && !selected.IsSystemFolder();
			}
			else if (selectedFiles.Count > 1)
			{
				canExecute = !selectedFiles.Any(vm => !vm.IsSynced() || vm.IsSystemFolder());
			}
			else
			{
				canExecute = true;
			}

			if (IsOnline != true)
			{
				canExecute = false;
			}

			return canExecute && IsAdminMode;
		}

		public async Task CutAsync()
		{
			// Unsynced items are filtered out before cutting, and the listing is then refreshed
			// with a forced synchronisation.
			var selectedItems = GetSelectedFileViewModels(MainWindow.GetGridControl())
				.Where(f => f.IsSynced());

			AppManager.Windows.CutItems(selectedItems);

			await RefreshAsync();
		}

		public bool CanCopy()
		{
			var canExecute = false;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (selectedFiles == null || !selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = selected.IsSynced() && !selected.IsSystemFolder();
			}
			else if (selectedFiles.Count > 1)
			{
				canExecute = !selectedFiles.Any(vm => !vm.IsSynced() || vm.IsSystemFolder());
			}
			else
			{
				canExecute = true;
			}

			if (IsOnline != true)
			{
				canExecute = false;
			}

			return canExecute && IsAdminMode;
		}

		public async Task CopyAsync()
		{
			// Starting a copy clears any cut marks left on listed items, so only the copied items
			// are pending.
			foreach (var item in FileFolderLists.Where(i => i.IsCutting).ToList())
			{
				item.IsCutting = false;
			}

			var selectedItems = GetSelectedFileViewModels(MainWindow.GetGridControl())
				.Where(f => f.IsSynced());

			AppManager.Windows.CopyItems(selectedItems);

			await Task.CompletedTask;
		}

		public bool CanPaste()
		{
			// Requires a pending cut or copy, IsOnline true, a location other than Home, admin
			// mode and no search view.
			var canPaste = AppManager.Windows.FileFolderCutStack.Count > 0 || AppManager.Windows.FileFolderCopyStack.Count > 0;
			if (IsOnline != true)
			{
				canPaste = false;
			}


			if (SelectedItemPath.Equals(AppManager.Windows.HomeFolderName, StringComparison.OrdinalIgnoreCase))
			{
				canPaste = false;
			}

			return canPaste && IsAdminMode && !IsSearchView;
		}

		public async Task PasteAsync()
		{
			var currentFolderName = AppManager.Windows.GetFullPath(SelectedItemPath);

			var shouldSync = true;
			if (AppManager.Windows.FileFolderCutStack.Any())
			{
				// Pending cut items take precedence over copies. PasteFileFromCut decides whether
				// a sync follows, while a copy paste always syncs.
				shouldSync = AppManager.Windows.PasteFileFromCut(currentFolderName);
			}
			else if (AppManager.Windows.FileFolderCopyStack.Any())
			{
				AppManager.Windows.PasteFileFromCopy(currentFolderName);
			}

			if (shouldSync)
			{
				// Passed a full path with the default flag, so SyncDirectoryAsync runs a full sync
				// rather than a targeted one.
				await SyncDirectoryAsync(currentFolderName);
			}
		}

		public bool CanOpenProperties()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			bool canExecute;
			if (selectedFiles == null || !selectedFiles.Any())
			{
				canExecute = false;
			}
			else
			{
				// Properties are offered only when exactly one item is selected.
				canExecute = selectedFiles.Count == 1;
			}

			return canExecute;
		}

		public async Task OpenPropertiesAsync()
		{
			try
			{
				if (SelectedItem == null)
				{
					await Task.CompletedTask;
				}

				if (IsOnline == false)
				{
					AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
				}

				// Shows the properties of SelectedItem, not the grid selection; any failure goes
				// to MainWindow.HandleException.
				await AppManager.Windows.ShowPropertiesAsync(SelectedItem);
			}
			catch (Exception ex)
			{
				MainWindow.HandleException(ex);
			}
		}

		#endregion

		#region Tools Menu

		public bool CanUpload()
		{
			var isHomeMenu = false;
			if (!string.IsNullOrWhiteSpace(SelectedItemPath))
			{
				// Compared case-sensitively against CommonIO.HomeFolderName; uploads, folder
				// uploads and new folders are all refused at the Home level.
				isHomeMenu = string.Equals(SelectedItemPath, CommonIO.HomeFolderName);
			}
			return IsOnline == true && !isHomeMenu && IsAdminMode && !IsSearchView;
		}

		public async Task UploadAsync()
		{
			// The display path is resolved to a full path and then to the relative path that
			// UploadFilesAsync receives; isUploadFile chooses between file and folder upload.
			var selectedPath = CommonIO.GetFullPath(SelectedItemPath);
			selectedPath = CommonIO.GetRelativePath(selectedPath);

			await AppManager.Windows.UploadFilesAsync(selectedPath, isUploadFile: true);
		}

		public bool CanUploadFolder()
		{
			var isHomeMenu = false;
			if (!string.IsNullOrWhiteSpace(SelectedItemPath))
			{
				isHomeMenu = string.Equals(SelectedItemPath, CommonIO.HomeFolderName);
			}
			return IsOnline == true && !isHomeMenu && IsAdminMode && !IsSearchView;
		}

		public async Task UploadFolderAsync()
		{
			var selectedPath = CommonIO.GetFullPath(SelectedItemPath);
			selectedPath = CommonIO.GetRelativePath(selectedPath);

			await AppManager.Windows.UploadFilesAsync(selectedPath, isUploadFile: false);
		}

		public bool CanDownload()
		{
			var canDownload = false;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (selectedFiles.Any())
			{
				// Several items can always be downloaded, but a single item must be synced.
				// Example: two unsynced files pass, while one unsynced file does not.
				canDownload = selectedFiles.Count != 1 || selectedFiles.First().IsSynced();
			}

			return canDownload;
		}

		public async Task DownloadAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());

			if (IsOnline == false)
			{
				AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
			}

			// Being offline only adds a notice; the download request is still made.
			AppManager.Windows.DownloadFiles(selectedFiles);

			await Task.CompletedTask;
		}

		public bool CanCreateNewFolder()
		{
			var isHomeMenu = false;
			if (!string.IsNullOrWhiteSpace(SelectedItemPath))
			{
				isHomeMenu = string.Equals(SelectedItemPath, CommonIO.HomeFolderName);
			}
			return IsOnline == true && !isHomeMenu && IsAdminMode && !IsSearchView;
		}

		public async Task CreateNewFolderAsync()
		{
			try
			{
				string fullItemPath;
				var result = AppManager.Windows.CreateNewFolder(SelectedItemPath, out fullItemPath);
				if (result == true)
				{
					var path = CommonIO.GetRelativePath(fullItemPath);
					// A created folder is synced on its own by its relative path; no full sync
					// follows.
					await SyncDirectoryAsync(path, onlySyncSpecifiedRelativePath: true);
				}
			}
			catch (Exception ex)
			{
				// A path that is too long becomes a warning box showing the exception message;
				// other failures go to HandleException.
				if (ex is PathTooLongException)
				{
					MainWindow.ShowMessageBox(MessageLevel.Warning, ex.Message);
					return;
				}

				MainWindow.HandleException(ex);
			}
		}

		/// <summary>
		/// These four checks share one shape: no selection, or any system folder in it, refuses.
		/// Exactly one item must pass the matching per-item extension test, so multiple selections
		/// are refused.
		/// </summary>
		public bool CanOpenUsingMLDesign()
		{
			bool canExecute;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (!selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Any(i => i.IsSystemFolder()))
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = CanOpenUsingMLDesign(selected);
			}
			else
			{
				canExecute = false;
			}
			return canExecute;
		}

		public async Task ExecuteOpenUsingMLDesignAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (IsOnline == false)
			{
				AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
			}

			// Every selected item that passes the extension test gets its own launch. The first
			// item refused for offline use stops the loop, so later items are not launched either.
			foreach (var selectedFile in selectedFiles)
			{
				if (CanOpenUsingMLDesign(selectedFile))
				{
					if (!CanOpenItemWhileOffline(selectedFile))
					{
						return;
					}

					AppManager.Windows.LaunchApplicationWithArgs("MLDesign.exe", selectedFile);
				}
			}

			await Task.CompletedTask;
		}

		public bool CanOpenUsingMLPrint()
		{
			bool canExecute;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (!selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Any(i => i.IsSystemFolder()))
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = CanOpenUsingMLPrint(selected);
			}
			else
			{
				canExecute = false;
			}
			return canExecute;
		}

		public async Task ExecuteOpenUsingMLPrintAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (IsOnline == false)
			{
				AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
			}

			foreach (var selectedFile in selectedFiles)
			{
				if (CanOpenUsingMLPrint(selectedFile))
				{
					if (!CanOpenItemWhileOffline(selectedFile))
					{
						return;
					}

					AppManager.Windows.LaunchApplicationWithArgs("MLPrint.exe", selectedFile);
				}
			}

			await Task.CompletedTask;
		}

		public bool CanOpenUsingMLPresetMaintenance()
		{
			bool canExecute;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (!selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Any(i => i.IsSystemFolder()))
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = CanOpenUsingMLPresetMaintenance(selected);
			}
			else
			{
				canExecute = false;
			}
			return canExecute;
		}

		public async Task ExecuteOpenUsingMLPresetMaintenanceAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());

			// Unlike the two launch actions above, this one (and the next) shows no offline notice
			// before launching; only the per-item offline check applies.
			foreach (var selectedFile in selectedFiles)
			{
				if (CanOpenUsingMLPresetMaintenance(selectedFile))
				{
					if (!CanOpenItemWhileOffline(selectedFile))
					{
						return;
					}

					AppManager.Windows.LaunchApplicationWithArgs("MLPresetMaintenance.exe", selectedFile);
				}
			}

			await Task.CompletedTask;
		}

		public bool CanOpenUsingMLSort()
		{
			bool canExecute;
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());
			if (!selectedFiles.Any())
			{
				canExecute = false;
			}
			else if (selectedFiles.Any(i => i.IsSystemFolder()))
			{
				canExecute = false;
			}
			else if (selectedFiles.Count == 1)
			{
				var selected = selectedFiles.First();
				canExecute = CanOpenUsingMLSort(selected);
			}
			else
			{
				canExecute = false;
			}
			return canExecute;
		}

		public async Task ExecuteOpenUsingMLSortAsync()
		{
			var selectedFiles = GetSelectedFileViewModels(MainWindow.GetGridControl());

			foreach (var selectedFile in selectedFiles)
			{
				if (CanOpenUsingMLSort(selectedFile))
				{
					if (!CanOpenItemWhileOffline(selectedFile))
					{
						return;
					}

					AppManager.Windows.LaunchApplicationWithArgs("MLSort.exe", selectedFile);
				}
			}

			await Task.CompletedTask;
		}

		#endregion

		#region ViewMenu

		public bool CanChangeViewStyle(ViewStyle viewStyle)
		{
			return true;
		}

		public async Task ChangeViewStyleAsync(ViewStyle viewStyle)
		{
			this.ViewStyle = viewStyle;

			await Task.CompletedTask;
		}

		public bool CanViewSortByProperty(string property)
		{
			return true;
		}

		public async Task ViewSortByPropertyAsync(string propertyName)
		{
			// Only the property name changes; the sort direction stays as it is.
			ViewSortByPropertyName = propertyName;

			await Task.CompletedTask;
		}

		public bool CanShowOption()
		{
			return true;
		}

		public async Task ShowOptionAsync()
		{
			AppManager.App.ShowOption();

			await Task.CompletedTask;
		}

		public bool CanShowHelp()
		{
			return true;
		}

		public async Task ShowHelpAsync()
		{
			AppManager.App.ShowHelp("MLFileManager_ApplicationMenu");

			await Task.CompletedTask;
		}

		public bool CanShowVersionInfo()
		{
			return true;
		}

		public async Task ShowVersionInfoAsync()
		{
			AppManager.App.ShowVersionInfo();

			await Task.CompletedTask;
		}

		public bool CanSync()
		{
			// Manual sync is offered only when IsOnline is true; null counts as offline.
			return IsOnline == true;
		}

		public async Task Sync()
		{
			try
			{
				// Passes the full path of the current location, but since the flag is left false
				// SyncDirectoryAsync runs a full sync. Failures are reported through MainWindow
				// when it is set.
				await SyncDirectoryAsync(AppManager.Windows.GetFullPath(SelectedItemPath));
			}
			catch (Exception e)
			{
				MainWindow?.HandleException(e);
			}
		}

		public bool CanSelectAll()
		{
			return true;
		}

		public async Task ExecuteSelectAllAsync()
		{
			SelectAll?.Invoke(this, EventArgs.Empty);

			await Task.CompletedTask;
		}

		public bool CanClearAllSelection()
		{
			return true;
		}

		public async Task ExecuteClearAllSelectionAsync()
		{
			ClearAllSelection?.Invoke(this, EventArgs.Empty);

			await Task.CompletedTask;
		}

		/// <summary>
		/// Being online always allows admin mode; offline, it is allowed only when server settings
		/// exist and do not disable offline access.
		/// </summary>
		public bool CanEnableAdminMode()
		{
			if (IsOnline == true)
			{
				return true;
			}

			return (_maintenanceSettings.ServerSettings != null && !_maintenanceSettings.ServerSettings.DisableOfflineAccess);
		}

		public void EnableAdminMode()
		{
			// Admin mode that is already on is left alone. Otherwise
			// AppManager.Windows.CanEnableAdminMode must approve before the flag is set and the
			// window updated.
			if (!IsAdminMode && AppManager.Windows.CanEnableAdminMode())
			{
				IsAdminMode = true;
				MainWindow.UpdateChkAdminMode();
			}
		}

		private bool CanSearch()
		{
			return !string.IsNullOrWhiteSpace(SearchString);
		}

		private async Task SearchAsync()
		{
			// Three steps run in order: the offline notice and BeforeSearch on the UI thread, then
			// SearchCore on a worker thread, then switching to the List view and showing the
			// search string on the UI thread. ContinueWith runs each step even if the previous one
			// faulted.
			await Task.Run(() =>
			{
				DispatcherService.Invoke(() =>
				{
					if (IsOnline == false)
					{
						AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
					}

					MainWindow.BeforeSearch();
				});
			}).ContinueWith(t =>
			{
				SearchCore();
			}).ContinueWith(t =>
			{
				DispatcherService.Invoke(() =>
				{
					ViewStyle = ViewStyle.List;
					MainWindow?.SetSearchString(SearchString);
				});
			});
		}

		private void SearchCore()
		{
			// Captured before the view switches to List, so leaving the search can restore it.
			_lastViewStyle = ViewStyle;

			// Clearing runs synchronously on the UI thread, so no stale item remains before
			// results are queued.
			DispatcherService.Invoke(() => FileFolderLists.Clear());

			bool isOnlineMode = AppManager.Windows.IsOnline() == true;

			var stringtemplate = 
				MainWindow.GetStringWithKey("SearchBreadcrumb.Content.SearchTitle");
			var processedString = SelectedItemPath;
			// The heading is built from the localised template, with the current display path
			// filling its placeholder.
			SearchLocationDisplay = string.Format(stringtemplate, processedString);
			// The body runs at most once because it ends with break; the condition only skips it
			// when cancellation was requested before it began.
			while (!SearchCommand.IsCancellationRequested)
			{
				// Searches the local cache only, whether online or not; IsSearchOffline records
				// whether the app was offline when the search ran.
				var listFilesAndFolders = AppManager.Windows.SearchItemInCache(SearchString);

				if (isOnlineMode)
				{
					IsSearchOffline = false;
				}
				else
				{
					IsSearchOffline = true;
				}

				var list = new List<FileViewModel>();
				foreach (var fileFolder in listFilesAndFolders.ToList())
				{
					list.Add(fileFolder);
				}

				foreach (var item in list)
				{
					if (SearchCommand.IsCancellationRequested)
					{
						break;
					}

					// Each result is queued to the UI thread without waiting, and cancellation is
					// checked between items. A cancel therefore stops further queuing, but items
					// already queued still appear.
					DispatcherService.BeginInvoke(() => FileFolderLists.Add(item));
				}

				break;
			}
		}

		private bool CanCancelSearch()
		{
			// Cancellation is offered only while a search is running.
			return SearchCommand.IsExecuting;
		}

		private async Task CancelSearchAsync()
		{
			await Task.Run(() =>
			{
				if (SearchCommand.IsExecuting)
				{
					// Cancels through SearchCommand's own cancel command, which SearchCore
					// observes through IsCancellationRequested.
					SearchCommand.CancelCommand.Execute(null);
				}
			});
		}

		private bool CanClearSearch()
		{
			return !string.IsNullOrWhiteSpace(SearchString);
		}

		private async Task ClearSearchAsync()
		{
			// Clears the results off the UI thread, then restores the saved view style and empties
			// the search box on the UI thread. CloseSearchAsync does the same; only their
			// CanExecute checks differ.
			await Task.Run(MainWindow.ClearSearchResults).ContinueWith(t => DispatcherService.BeginInvoke(new Action(() =>
			{
				ViewStyle = _lastViewStyle;
				MainWindow.SetSearchString(string.Empty);
			})));
		}

		private bool CanCloseSearch()
		{
			return true;
		}

		private async Task CloseSearchAsync()
		{
			await Task.Run(MainWindow.ClearSearchResults).ContinueWith(t => DispatcherService.BeginInvoke(new Action(() =>
			{
				ViewStyle = _lastViewStyle;
				MainWindow.SetSearchString(string.Empty);
			})));
		}

		/// <summary>
		/// File location is offered for files and folder location for folders; both execute the
		/// same way.
		/// </summary>
		private bool CanOpenFileLocation(FileViewModel selectedItem)
		{
			return selectedItem != null && selectedItem.IsFile;
		}

		private async Task OpenFileLocationAsync(FileViewModel selectedItem)
		{
			await OpenItemLocationAsync(selectedItem);
			// After navigating, the view is refreshed for the item, blocking until the UI thread
			// has done it.
			DispatcherService.Invoke(() => MainWindow?.RefreshView(selectedItem));
		}

		private bool CanOpenFolderLocation(FileViewModel selectedItem)
		{
			return selectedItem != null && !selectedItem.IsFile;
		}

		private async Task OpenFolderLocationAsync(FileViewModel selectedItem)
		{
			await OpenItemLocationAsync(selectedItem);
			DispatcherService.Invoke(() => MainWindow?.RefreshView(selectedItem));
		}

		#endregion

		#region Button

		/// <summary>
		/// Moving up is refused when there is no location, in search view, or when the location is
		/// already the cache root. Any exception while resolving the path also refuses.
		/// </summary>
		private bool CanMoveUp()
		{
			try
			{
				if (string.IsNullOrWhiteSpace(SelectedItemPath))
				{
					return false;
				}

				if (IsSearchView)
				{
					return false;
				}

				return !string.Equals(CommonIO.GetFullPath(SelectedItemPath), AppManager.App.CacheRootPath, StringComparison.InvariantCultureIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private Task MoveUp()
		{
			return Task.Run(() =>
			{
				var currentPath = CommonIO.GetFullPath(SelectedItemPath);
				// Example: at "<CacheRootPath>\A\B" the parent is "<CacheRootPath>\A"; the setter
				// accepts this absolute form and stores "<HomeFolderName>\A".
				var currentPathUpper = new DirectoryInfo(currentPath).Parent.FullName;

				DispatcherService.Invoke(() => SelectedItemPath = currentPathUpper);
			});
		}

		private bool CanRefresh()
		{
			return true;
		}

		private async Task RefreshAsync()
		{
			var path = CommonIO.GetFullPath(SelectedItemPath);
			// When the location names a file, its containing directory is refreshed;
			// forceSyncronize asks the window to synchronise as it refreshes.
			if (CommonIO.IsFile(path))
			{
				path = Path.GetDirectoryName(path);
			}

			await DispatcherService.BeginInvoke(() => MainWindow.RefreshDirectoryView(path, forceSyncronize: true));
		}

		#endregion

		#region For Threads

		private bool CanMoveItem(List<FileViewModel> items)
		{
			return true;
		}

		/// <summary>
		/// Failures in moving or syncing are reported through MainWindow.HandleException; once one
		/// move throws, later items are not moved.
		/// </summary>
		private async Task MoveItemAsync(List<FileViewModel> items)
		{
			try
			{
				// Distinct source directories are collected before anything moves, so each is
				// synced once even when several items came from it.
				var srcPathArray = items.GroupBy(i => Path.GetDirectoryName(i.BreadcrumbPath)).Select(f => f.Key).ToList();

				foreach (var i in items)
				{
					// Every item moves into the full path of the current location.
					AppManager.Windows.MoveSelectedItem(CommonIO.GetFullPath(SelectedItemPath), i.BreadcrumbPath);
				}

				foreach (var srcPath in srcPathArray)
				{
					await Task.Run(() =>
					{
						Exception exception;
						// Each source directory is synced in turn on a worker thread; the error
						// reported through exception is discarded.
						AppManager.Windows.Sync(srcPath, EnumSyncType.All, out exception);
					});
				}
			}
			catch (Exception ex)
			{
				MainWindow.HandleException(ex);
			}
		}

		/// <summary>
		/// Navigates to the folder that holds the item, walking up to the nearest existing ancestor
		/// when the item's own directory is missing. It then leaves the search view and refreshes.
		/// </summary>
		private async Task OpenItemLocationAsync(FileViewModel selectedItem)
		{
			if (selectedItem == null)
			{
				return;
			}

			var selectedItemBreadcrumbpath = AppManager.Windows.GetFullPath(selectedItem.BreadcrumbPath);
			var itemDirectory = Path.GetDirectoryName(selectedItemBreadcrumbpath);
			while (!Directory.Exists(itemDirectory))
			{
				itemDirectory = Path.GetDirectoryName(itemDirectory);
			}

			SelectedItem = selectedItem;
			SelectedItemPath = itemDirectory;
			// Execute starts closing the search without awaiting it; the refresh below is queued
			// separately.
			CloseSearchCommand.Execute(null);

			await DispatcherService.BeginInvoke(() => MainWindow.RefreshDirectoryView(itemDirectory, false));
		}

		/// <summary>
		/// Resolves the path, then either syncs that one path or runs a full sync. Example:
		/// "&lt;CacheFolderName&gt;\A" resolves under BaseRootPath, "A" under CacheRootPath, and
		/// the bare CacheFolderName to CacheRootPath itself. An absolute path passes through
		/// Path.Combine unchanged, so callers can hand in full paths.
		/// </summary>
		public async Task SyncDirectoryAsync(string relativePath, bool onlySyncSpecifiedRelativePath = false)
		{
			var processedRelativePath = relativePath;
			if (processedRelativePath.Equals(AppManager.App.CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
			{
				processedRelativePath = string.Empty;
			}

			var fullPath = Path.Combine(AppManager.App.CacheRootPath, processedRelativePath);
			if (processedRelativePath.StartsWith(AppManager.App.CacheFolderName, StringComparison.InvariantCultureIgnoreCase))
			{
				fullPath = Path.Combine(AppManager.App.BaseRootPath, processedRelativePath);
			}

			var syncAbsolutePath = fullPath;
			// For a file, fullPath moves to its directory, while syncAbsolutePath keeps the file
			// itself as the sync target.
			if (CommonIO.IsFile(fullPath))
			{
				fullPath = Path.GetDirectoryName(fullPath);
			}

			await Task.Run(() =>
			{
				Exception exception = null;

				// With the flag set, only the resolved path is synced; otherwise a full sync runs
				// and the path is not used. In both cases the error in the out parameter is
				// discarded.
				if (onlySyncSpecifiedRelativePath)
				{
					if (!string.IsNullOrWhiteSpace(syncAbsolutePath))
					{
						AppManager.Windows.Sync(syncAbsolutePath, EnumSyncType.All, out exception);
					}
				}
				else
				{
					AppManager.Windows.Sync(out exception);
				}
			});
		}

		private void SyncItem(string path)
		{
			string absolutePath;
			// Forward slashes are normalised first, so the CacheRootPath prefix test works on
			// server-style paths.
			path = path.Replace('/', '\\');
			// Absolute paths under the cache root are kept; anything else is resolved through
			// GetFullPath, so the sync always receives an absolute path.
			if (path.StartsWith(AppManager.App.CacheRootPath))
			{
				absolutePath = path;
				path = AppManager.Windows.GetRelativePath(path);
			}
			else
			{
				absolutePath = AppManager.Windows.GetFullPath(path);
			}

			// Started on a worker thread and not awaited, so opening continues while the sync runs.
			Task.Run(async () =>
			{
				await SyncDirectoryAsync(absolutePath, onlySyncSpecifiedRelativePath: true);
			});
		}

		/// <summary>
		/// Call this method to open an item in respective windows function: to open a directory in the File Manager window or open a file in a different window, etc.
		/// </summary>
		/// <param name="item"></param>
		public void OpenItem(FileViewModel item)
		{
			// The offline refusal is checked before anything else, including the folder permission
			// prompts.
			if (!CanOpenItemWhileOffline(item))
			{
				return;
			}

			var shouldSaveSettigns = false;
			// This check repeats for each of the four protected folders. An item inside a folder
			// that is not yet browsable prompts CanBrowseFolderSyncItem: approval enables browsing
			// and marks settings for saving, while refusal abandons the open. Several folders may
			// apply, but settings are saved only once.
			if (item.BreadcrumbPath.IsItemInPublicFolder() && !PublicFolderSyncItemSettings.CanBrowse)
			{
				if (AppManager.Windows.CanBrowseFolderSyncItem(FolderSyncItem.Public))
				{
					if (AppManager.Windows.SetCanBrowseFolderSyncItem(FolderSyncItem.Public))
					{
						shouldSaveSettigns = true;
					}
				}
				else
				{
					return;
				}
			}

			if (item.BreadcrumbPath.IsItemInDesignFolder() && !DesignFolderSyncItemSettings.CanBrowse)
			{
				if (AppManager.Windows.CanBrowseFolderSyncItem(FolderSyncItem.Design))
				{
					if (AppManager.Windows.SetCanBrowseFolderSyncItem(FolderSyncItem.Design))
					{
						shouldSaveSettigns = true;
					}
				}
				else
				{
					return;
				}
			}

			if (item.BreadcrumbPath.IsItemInConfigFolder() && !ConfigFolderSyncItemSettings.CanBrowse)
			{
				if (AppManager.Windows.CanBrowseFolderSyncItem(FolderSyncItem.Config))
				{
					if (AppManager.Windows.SetCanBrowseFolderSyncItem(FolderSyncItem.Config))
					{
						shouldSaveSettigns = true;
					}
				}
				else
				{
					return;
				}
			}

			if (item.BreadcrumbPath.IsItemInHistoriesFolder() && !HistoriesFolderSyncItemSettings.CanBrowse)
			{
				if (AppManager.Windows.CanBrowseFolderSyncItem(FolderSyncItem.Histories))
				{
					if (AppManager.Windows.SetCanBrowseFolderSyncItem(FolderSyncItem.Histories))
					{
						shouldSaveSettigns = true;
					}
				}
				else
				{
					return;
				}
			}

			if (shouldSaveSettigns)
			{
				_maintenanceSettings.Save();
			}

			// An unsynced item starts a background sync without waiting for it.
			if (!item.IsSynced())
			{
				SyncItem(item.BreadcrumbPath);
			}

			if (item.Type == FileType.Folder)
			{
				var itemDirectory = item.BreadcrumbPath;
				var startTime = DateTime.Now;
				// Spins until the folder appears on disk or about one minute has passed, then
				// navigates to it whether or not it exists.
				while (!Directory.Exists(itemDirectory))
				{
					var currentTime = DateTime.Now;
					var runTime = currentTime.Subtract(startTime);
					if (runTime.Minutes == 1)
					{
						break;
					}
				}

				SelectedItemPath = itemDirectory;
			}
			else
			{
				var filePath = item.BreadcrumbPath;

				// A file marked for download is fetched in the background and is not opened now.
				if (CommonIO.IsFileMarkedForDownload(filePath))
				{
					AppManager.Windows.DownloadFileBackground(filePath);
					return;
				}

				if (IsOnline == false)
				{
					AppManager.Windows.ShowExecutingCommandInOfflineModeMessage();
				}

				// Files accepted by CommonIO.IsFileMLFile open directly from the cache.
				if (CommonIO.IsFileMLFile(filePath))
				{
					AppManager.Windows.OpenFile(filePath);
				}
				else
				{
					if (IsOnline == true)
					{
						// Other files open from a working copy when online. Example: "X\a.pdf" is
						// copied to "X\a.pdf.workdir\a.pdf", with an empty marker file
						// "X\a.pdf.workdir\a.pdf.workfile". An existing copy or marker is left as
						// is, so an earlier working copy is reused.
						var fileCheckoutDir = filePath + ".workdir";
						if (!Directory.Exists(fileCheckoutDir))
						{
							Directory.CreateDirectory(fileCheckoutDir);
						}
						var writeFilePath = Path.Combine(fileCheckoutDir, Path.GetFileName(filePath));
						var writeFileLockPath = writeFilePath + ".workfile";
						if (!File.Exists(writeFilePath))
						{
							File.Copy(filePath, writeFilePath);
						}
						if (!File.Exists(writeFileLockPath))
						{
							CommonIO.CreateEmptyFile(writeFilePath + ".workfile");
						}
						AppManager.Windows.OpenFile(writeFilePath);
					}
					else
					{
						// Offline, these other files open read-only from the cache.
						AppManager.Windows.OpenFileAsReadOnly(filePath);
					}
				}
			}
		}

		/// <summary>
		/// Never returns null: a non-GridControl view gives an empty list, while a null view throws
		/// ArgumentNullException. Each selected row is cast to FileViewModel, so any other row type
		/// throws.
		/// </summary>
		public List<FileViewModel> GetSelectedFileViewModels(object fileFolderView)
		{
			if (fileFolderView == null)
			{
				throw new ArgumentNullException("fileFolderView");
			}

			var selectedFiles = new List<FileViewModel>();
			var gridControl = fileFolderView as GridControl;
			if (gridControl != null)
			{
				var items = gridControl.SelectedItems;
				if (items != null)
				{
					foreach (FileViewModel item in items)
					{
						selectedFiles.Add(item);
					}
				}
			}

			return selectedFiles;
		}
		public async Task RenameItemUIAsync(FileViewModel item)
		{
			if (item == null)
			{
				return;
			}

			// A locked item cannot be renamed; the warning shown differs for files and folders.
			var isLocked = item.IsLocked();
			if (isLocked == true)
			{
				if(item.IsFile)
				{
					AppManager.Windows.ShowCannotRenameFileDueToFileBeingOpenedWarningMessage();
				}
				else
				{
					AppManager.Windows.ShowCannotRenameFolderWarningMessage();
				}
				return;
			}

			try
			{
				// IsRenaming stays true only while the dialog is open and is reset in finally,
				// even if the rename throws.
				item.IsRenaming = true;
				var renameDialog = new Rename(item);
				var dialogResult = renameDialog.ShowDialog();
				if (dialogResult == EnumResult.OK)
				{
					await RenameItemAsync(item, renameDialog.NewItemName);
				}
			}
			finally
			{
				item.IsRenaming = false;
			}
		}

		public async Task RenameItemAsync(FileViewModel item, string newDisplayName)
		{
			if (item == null)
			{
				return;
			}

			// This method is public and can be called without RenameItemUIAsync, so it clears the
			// flag itself and checks the lock again.
			item.IsRenaming = false;

			var isLocked = item.IsLocked();
			if (isLocked == true)
			{
				if (item.IsFile)
				{
					AppManager.Windows.ShowCannotRenameFileDueToFileBeingOpenedWarningMessage();
				}
				else
				{
					AppManager.Windows.ShowCannotRenameFolderWarningMessage();
				}
				return;
			}

			// CanDoRename validates the new name. RenameItem may report a second directory through
			// newParentDir; when it does, that directory is synced too and the old path is removed
			// if it holds no files.
			if (AppManager.Windows.CanDoRename(item, newDisplayName))
			{
				string newParentDir;
				AppManager.Windows.RenameItem(item, newDisplayName, out newParentDir);
				// The relative path is taken after RenameItem, from the item's BreadcrumbPath as
				// it then stands.
				var path = CommonIO.GetRelativePath(item.BreadcrumbPath);
				await SyncDirectoryAsync(path, onlySyncSpecifiedRelativePath: true);
				if (!string.IsNullOrWhiteSpace(newParentDir))
				{
					await SyncDirectoryAsync(newParentDir, onlySyncSpecifiedRelativePath: true);
					await Task.Run(() =>
					{
						// The old directory is removed only if it exists and has no files at any
						// depth; Directory.Delete without recursion still fails when empty
						// subfolders remain.
						if (Directory.Exists(path) && !Directory.GetFiles(path, "*", SearchOption.AllDirectories).Any())
						{
							Directory.Delete(path);
						}
					});
				}
			}
		}

		/// <summary>
		/// Returns null for anything that is not an existing DirectoryInfo, and an empty sequence
		/// if enumeration throws.
		/// </summary>
		public IEnumerable<object> SelectChildren(object item)
		{
			var directoryInfo = item as DirectoryInfo;
			if (directoryInfo != null && directoryInfo.Exists)
			{
				try
				{

					// Hidden and system subfolders are left out.
					var directory = from x in directoryInfo.EnumerateDirectories()
									where (x.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0
									select x;

					var selectedItems = new List<DirectoryInfo>();
					// A subfolder under a protected folder is hidden while browsing that folder is
					// disabled. The prefix tests use StartsWith without a comparison argument, so
					// they are case-sensitive and culture-aware.
					foreach (var i in directory)
					{
						if (i.FullName.StartsWith(AppManager.Windows.PublicFolderPath) && !PublicFolderSyncItemSettings.CanBrowse)
						{
							// this is in "Public" folder, skip
							continue;
						}
						if (i.FullName.StartsWith(AppManager.Windows.DesignFolderPath) && !DesignFolderSyncItemSettings.CanBrowse)
						{
							// this is in "Design" folder, skip
							continue;
						}
						if (i.FullName.StartsWith(AppManager.Windows.HistoriesFolderPath) && !HistoriesFolderSyncItemSettings.CanBrowse)
						{
							// this is in "Histories" folder, skip
							continue;
						}
						if (i.FullName.StartsWith(AppManager.Windows.ConfigFolderPath) && !ConfigFolderSyncItemSettings.CanBrowse)
						{
							// this is in "Config" folder, skip
							continue;
						}
						selectedItems.Add(i);
					}
					return selectedItems;
				}
				catch
				{
					return Enumerable.Empty<FileSystemInfo>();
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Limits browsing to a path given at launch: with no launch arguments or no SpecifiedPath,
		/// everything is browsable. Example: SpecifiedPath "/A/B" resolves to
		/// "&lt;CacheRootPath&gt;\A\B". If SpecifiedFileName is also set, the parent folder
		/// "&lt;CacheRootPath&gt;\A" is used instead. Any path starting with the result passes,
		/// ignoring case.
		/// </summary>
		public bool IsPathBrowsable(string fullPath)
		{
			if (AppManager.Windows.WindowLaunchArgs == null)
			{
				return true;
			}

			var args = AppManager.Windows.WindowLaunchArgs;
			if(!string.IsNullOrWhiteSpace(args.SpecifiedPath))
			{
				string processedSpecifiedPath;
				if(!string.IsNullOrWhiteSpace(args.SpecifiedFileName))
				{
					processedSpecifiedPath = args.SpecifiedPath.Replace('/', '\\').TrimStart('\\');
					processedSpecifiedPath = Path.Combine(AppManager.App.CacheRootPath, processedSpecifiedPath);
					processedSpecifiedPath = Path.GetDirectoryName(processedSpecifiedPath);
				}
				else
				{
					processedSpecifiedPath = args.SpecifiedPath.Replace('/', '\\').TrimStart('\\');
					processedSpecifiedPath = Path.Combine(AppManager.App.CacheRootPath, processedSpecifiedPath);
				}

				return fullPath.StartsWith(processedSpecifiedPath, StringComparison.InvariantCultureIgnoreCase);
			}

			return true;
		}
		/// <summary>
		/// Per-item check: the item must be a synced file whose extension, ignoring case, is one of
		/// the five listed. A null item throws.
		/// </summary>
		private bool CanOpenUsingMLDesign(FileViewModel item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (!item.IsFile)
			{
				return false;
			}

			if (!item.IsSynced())
			{
				return false;
			}

			var extension = Path.GetExtension(item.BreadcrumbPath);
			if (extension.Equals(".mllayx", StringComparison.InvariantCultureIgnoreCase) ||
				extension.Equals(".mlchkx", StringComparison.InvariantCultureIgnoreCase) ||
				extension.Equals(".mlglex", StringComparison.InvariantCultureIgnoreCase) ||
				extension.Equals(".mlhtlx", StringComparison.InvariantCultureIgnoreCase) ||
				extension.Equals(".mltblx", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts synced files with either of two extensions; the preset check below accepts the
		/// same pair.
		/// </summary>
		private bool CanOpenUsingMLPrint(FileViewModel item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (!item.IsFile)
			{
				return false;
			}

			if (!item.IsSynced())
			{
				return false;
			}

			var extension = Path.GetExtension(item.BreadcrumbPath);
			if (extension.Equals(".mllayx", StringComparison.InvariantCultureIgnoreCase) ||
				extension.Equals(".mldenx", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		private bool CanOpenUsingMLPresetMaintenance(FileViewModel item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (!item.IsFile)
			{
				return false;
			}

			if (!item.IsSynced())
			{
				return false;
			}

			var extension = Path.GetExtension(item.BreadcrumbPath);
			if (extension.Equals(".mllayx", StringComparison.InvariantCultureIgnoreCase) ||
				extension.Equals(".mldenx", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts synced files with the single listed extension only.
		/// </summary>
		private bool CanOpenUsingMLSort(FileViewModel item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (!item.IsFile)
			{
				return false;
			}

			if (!item.IsSynced())
			{
				return false;
			}

			var extension = Path.GetExtension(item.BreadcrumbPath);
			if (extension.Equals(".mldenx", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Being online always allows opening. Offline, folders are always allowed, and files are
		/// refused with a warning only when server settings disable offline access. Missing
		/// settings allow everything.
		/// </summary>
		private bool CanOpenItemWhileOffline(FileViewModel fileViewModel)
		{
			if (fileViewModel == null)
			{
				throw new ArgumentNullException("fileViewModel");
			}

			if (IsOnline == true)
			{
				return true;
			}

			if (_maintenanceSettings != null && _maintenanceSettings.ServerSettings != null)
			{
				var disableOfflineAccess = _maintenanceSettings.ServerSettings.DisableOfflineAccess;
				if (!fileViewModel.IsFile)
				{
					// ignore folder
					return true;
				}

				if (disableOfflineAccess)
				{
					AppManager.Windows.ShowOfflineUnavailableWarningMessage();
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}

		private bool CanOpenLog()
		{
			return true;
		}

		/// <summary>
		/// Opens Event Viewer filtered to this application's log when that log can be found.
		/// Registering a missing event source needs administrative rights; a SecurityException from
		/// that step, or from searching the logs, falls back to opening Event Viewer unfiltered.
		/// </summary>
		public async Task OpenLogAsync()
		{
			var sourceName = "MLV6 MLFileManager";
			var logName = "MLV6 MLFileManager";

			string filteredLogName = null;
			var logExists = false;
			try
			{
				if (!EventLog.SourceExists(sourceName))
					EventLog.CreateEventSource(sourceName, logName);

				filteredLogName = EventLog.LogNameFromSourceName(sourceName, ".");
				logExists = EventLog.Exists(filteredLogName);
			}
			catch (System.Security.SecurityException)
			{
				logExists = false;
			}
			if (logExists)
			{
				// The "/c:" switch followed by the quoted log name makes Event Viewer open that
				// log directly.
				var arguments = $@"/c:""{filteredLogName}""";
				Process.Start("eventvwr", arguments);
			}
			else
			{
				Process.Start("eventvwr");
			}

			await Task.FromResult(Task.CompletedTask);
		}


		#endregion
	}
}
