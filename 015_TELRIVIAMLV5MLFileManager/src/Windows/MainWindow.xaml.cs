using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLFileManager.Native;
using TELRIVIA.MLV5.MLFileManager.Windows.UI.Dialog;
using AppManager = TELRIVIA.MLV5.MLFileManager.Manager;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// ファイルマネージャのメインウィンドウ: フォルダーのツリー、キャッシュのフォルダーの一覧(カード/リスト)、メニューとボタン(ビューモデルのコマンド)。
    /// ほかの MLFileManager ウィンドウから WM_COPYDATA で届く指示(切り取り/コピーの取消し)も受ける。
    /// </summary>
    public partial class MainWindow : ThemedWindowBase, IMainWindow
    {
        public MainWindowViewModel ViewModel
        {
            // This is null until Attach sets DataContext. Only the refresh paths check for null;
            // the other handlers assume Attach has run.
            get { return DataContext as MainWindowViewModel; }
        }

        public MainWindow()
        {
            InitializeComponent();
            // The window handle does not exist yet in the constructor, so the hooks that need it
            // wait for SourceInitialized.
            SourceInitialized += MainWindow_SourceInitialized;
        }

        /// <summary>ビューモデルをつなぎ、表示スタイルとフォルダーのツリーを用意する</summary>
        public void Attach(MainWindowViewModel viewModel)
        {
            DataContext = viewModel;
            // The view model gets its IMainWindow before any of its events can call back.
            viewModel.MainWindow = this;
            viewModel.CloseWindow += (s, e) => Close();
            viewModel.ViewStyleChanged += (s, e) => ApplyViewStyle();
            viewModel.SelectAll += (s, e) => SelectAllItems();
            viewModel.ClearAllSelection += (s, e) => grdFiles.SelectedItems.Clear();
            // Sort and hidden-file settings are applied when GetDirectoryItems reads the folder,
            // so changing either relists it.
            viewModel.ViewSortPropertiesChanged += (s, e) => RefreshCurrentDirectory();
            viewModel.ShowHiddenFilesChanged += (s, e) => RefreshCurrentDirectory();
            ApplyViewStyle();

            // The tree root is the cache root, shown under the home folder name instead of its own
            // folder name.
            DirectoryInfo root = new DirectoryInfo(AppManager.App.CacheRootPath);
            TreeViewItem rootItem = new TreeViewItem { Header = AppManager.Windows.HomeFolderName, Tag = root };
            rootItem.Expanded += FolderItem_Expanded;
            // The dummy child makes the expander show. FolderItem_Expanded replaces it with the
            // real subfolders.
            AddDummyChild(rootItem);
            trvFolders.Items.Add(rootItem);
        }

        #region IMainWindow
        public void RefreshDirectoryView(string path, bool forceSyncronize = false)
        {
            // Paths the view model does not allow browsing are ignored without a message.
            if (ViewModel == null || string.IsNullOrWhiteSpace(path) || !ViewModel.IsPathBrowsable(path))
            {
                return;
            }

            if (forceSyncronize)
            {
                // The online state is only read again on a forced sync; ordinary refreshes keep
                // the last value.
                ViewModel.IsOnline = AppManager.Windows.IsOnline();
                // IsOnline gives null when the service cannot be reached at all
                if (ViewModel.IsOnline == null)
                {
                    AppManager.App.ShowServiceStoppedMessageBox();
                }
                // IsSyncing stays true until the continuation runs. ContinueWith runs whether Sync
                // finished or threw, so the flag is always cleared.
                ViewModel.IsSyncing = true;
                Task.Run(() =>
                {
                    Exception exception;
                    AppManager.Windows.Sync(path, EnumSyncType.All, out exception);
                }).ContinueWith(t => Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The continuation runs on a pool thread, so UI state is changed through the
                    // Dispatcher.
                    ViewModel.IsSyncing = false;
                    ListDirectory(path);
                })));
                // The continuation does the listing, so return here to avoid listing twice.
                return;
            }

            ListDirectory(path);
        }

        public void RefreshView(FileViewModel item)
        {
            if (item == null)
            {
                return;
            }
            // This matches by path, ignoring case, not by reference, so an item from an earlier
            // listing still finds its row.
            FileViewModel found = ViewModel.FileFolderLists.FirstOrDefault(f => string.Equals(f.BreadcrumbPath, item.BreadcrumbPath, StringComparison.InvariantCultureIgnoreCase));
            // The selection is cleared even when no match is found.
            grdFiles.SelectedItems.Clear();
            if (found != null)
            {
                grdFiles.SelectedItems.Add(found);
                grdFiles.SelectedItem = found;
            }
        }

        public void ClearSelectedItem()
        {
            grdFiles.SelectedItems.Clear();
            grdFiles.SelectedItem = null;
        }

        public void UpdateChkAdminMode()
        {
            chkAdminMode.IsChecked = ViewModel.IsAdminMode;
        }

        public GridControl GetGridControl()
        {
            return grdFiles;
        }

        public void BeforeSearch()
        {
            ViewModel.IsSearchView = true;
            ClearSelectedItem();
        }

        public void SetSearchString(string searchString)
        {
            txtSearch.Text = searchString;
        }

        /// <summary>検索結果をやめ、今のフォルダーの一覧に戻す(ほかのスレッドから呼ばれる)</summary>
        public void ClearSearchResults()
        {
            // Invoke blocks the calling thread until the UI thread has relisted the folder.
            Dispatcher.Invoke(new Action(() =>
            {
                ViewModel.IsSearchView = false;
                ViewModel.SearchLocationDisplay = string.Empty;
                RefreshCurrentDirectory();
            }));
        }

        public string GetStringWithKey(string key)
        {
            return GetString(key);
        }

        public void ShowMessageBox(MessageLevel messageLevel, string message)
        {
            switch (messageLevel)
            {
                case MessageLevel.Information:
                    MessageBoxBase.ShowInformationLevelMessage(message);
                    break;
                case MessageLevel.Warning:
                    MessageBoxBase.ShowWarnningLevelMessage(message);
                    break;
                default:
                    MessageBoxBase.ShowErrorLevelMessage(message);
                    break;
            }
        }

        void IMainWindow.HandleException(Exception ex)
        {
            HandleException(ex, true);
        }
        #endregion

        #region 一覧
        /// <summary>フォルダーの中身(フォルダーとファイル)をビューモデルの並べ方で一覧にし、同期待ちと最終同期日時を読み直す</summary>
        private void ListDirectory(string path)
        {
            // Items come back already filtered and sorted. The list is replaced, not merged.
            var items = AppManager.Windows.GetDirectoryItems(new DirectoryInfo(path), ViewModel.ShowHiddenFiles, ViewModel.ViewSortByPropertyName, ViewModel.ViewSortOrder);
            ViewModel.FileFolderLists.Clear();
            ViewModel.FileFolderLists.AddRange(items);
            // Only the last segment is shown. For example, "C:\cache\a\b" gives "b".
            ViewModel.CurrentFolder = new DirectoryInfo(path).Name;

            // This is null when no sync log is available.
            ViewModel.LastSyncedDateTime = AppManager.Windows.ServiceSyncLog?.LastSynced;
            ViewModel.PendingFileList.Clear();
            if (Directory.Exists(AppManager.App.CachePendingPath))
            {
                // Every file under the pending folder counts, including files in subfolders.
                foreach (string file in Directory.EnumerateFiles(AppManager.App.CachePendingPath, "*", SearchOption.AllDirectories))
                {
                    ViewModel.PendingFileList.Add(file);
                }
            }
            // Metadata files are listed, but on their own they do not count as pending work.
            ViewModel.HasPendingSyncFiles = ViewModel.PendingFileList.Any(f => !CommonIO.IsFileMetadataFile(f));
            // A null IsOnline shows as offline.
            lblOnline.Text = GetString(ViewModel.IsOnline == true ? "StatusBar.Online" : "StatusBar.Offline");
        }

        private void RefreshCurrentDirectory()
        {
            // Search results stay on screen; only a normal folder view is relisted.
            if (ViewModel != null && !ViewModel.IsSearchView && !string.IsNullOrWhiteSpace(ViewModel.SelectedItemPath))
            {
                RefreshDirectoryView(AppManager.Windows.GetFullPath(ViewModel.SelectedItemPath), false);
            }
        }

        private void ApplyViewStyle()
        {
            if (ViewModel.ViewStyle == ViewStyle.Card)
            {
                // FindResource throws if the window resources lack this template.
                grdFiles.View = new CardView { CardTemplate = (DataTemplate)FindResource("CardViewItemTemplate") };
            }
            else
            {
                // The list only shows the items (renaming goes through the Rename dialog), so its cells are not edited in place
                grdFiles.View = new TableView { AllowEditing = false };
            }
        }

        private void SelectAllItems()
        {
            // Clearing first makes the selection exactly the listed items.
            grdFiles.SelectedItems.Clear();
            foreach (FileViewModel item in ViewModel.FileFolderLists)
            {
                grdFiles.SelectedItems.Add(item);
            }
        }
        #endregion

        #region フォルダーのツリー
        private static void AddDummyChild(TreeViewItem item)
        {
            item.Items.Add(new TreeViewItem());
        }

        /// <summary>開いたフォルダーの子を、見てよい(同期設定で閲覧可の)フォルダーだけで作る</summary>
        private void FolderItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles through every ancestor's handler, so OriginalSource, not sender,
            // names the folder to fill.
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            // Dummy children have no Tag, so they are skipped here.
            if (item == null || !(item.Tag is DirectoryInfo))
            {
                return;
            }
            // This drops the dummy child. The children are rebuilt on every expand, so new folders
            // appear.
            item.Items.Clear();
            // A null from SelectChildren gives no children. Entries that are not folders are
            // ignored.
            foreach (DirectoryInfo child in (ViewModel.SelectChildren(item.Tag) ?? Enumerable.Empty<object>()).OfType<DirectoryInfo>())
            {
                TreeViewItem childItem = new TreeViewItem { Header = child.Name, Tag = child };
                childItem.Expanded += FolderItem_Expanded;
                AddDummyChild(childItem);
                item.Items.Add(childItem);
            }
        }

        /// <summary>一覧から引いてきた項目を、落としたフォルダーへ移し、元と先のフォルダーを同期する</summary>
        private async void trvFolders_Drop(object sender, DragEventArgs e)
        {
            List<FileViewModel> items = e.Data.GetData(typeof(List<FileViewModel>)) as List<FileViewModel>;
            DependencyObject element = e.OriginalSource as DependencyObject;
            // The drop lands on a visual inside the item, so climb the visual tree until the
            // TreeViewItem is reached.
            while (element != null && !(element is TreeViewItem))
            {
                element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            }
            DirectoryInfo target = (element as TreeViewItem)?.Tag as DirectoryInfo;
            if (items == null || target == null)
            {
                return;
            }
            // Items move one at a time. A failed move skips its syncs, and the remaining items
            // still go.
            foreach (FileViewModel item in items)
            {
                string sourceFolder = Path.GetDirectoryName(item.BreadcrumbPath);
                string parentDir, resultFileNameFullPath;
                if (AppManager.Windows.MoveItemsByDragDrop(item.BreadcrumbPath, target.FullName, out parentDir, out resultFileNameFullPath))
                {
                    // The old folder is synced first, then the new location, each limited to that
                    // path.
                    await ViewModel.SyncDirectoryAsync(sourceFolder, onlySyncSpecifiedRelativePath: true);
                    // This syncs the moved item's new path when one is returned, otherwise the
                    // whole target folder.
                    await ViewModel.SyncDirectoryAsync(string.IsNullOrWhiteSpace(resultFileNameFullPath) ? target.FullName : resultFileNameFullPath, onlySyncSpecifiedRelativePath: true);
                }
            }
            // This refreshes once after all moves, even if none succeeded.
            RefreshCurrentDirectory();
        }

        private void trvFolders_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DirectoryInfo directory = (e.NewValue as TreeViewItem)?.Tag as DirectoryInfo;
            // Dummy children have no Tag, so selecting one leaves SelectedItemPath unchanged.
            if (directory != null)
            {
                ViewModel.SelectedItemPath = directory.FullName;
            }
        }
        #endregion

        #region イベント
        private void grdFiles_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click does the same as Open and does nothing when Open cannot run.
            if (ViewModel.OpenCommand.CanExecute(null))
            {
                ViewModel.OpenCommand.Execute(null);
            }
        }

        private Point _dragStart;

        private void grdFiles_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Remembered so a drag starts only after the pointer passes the system drag distance.
            _dragStart = e.GetPosition(grdFiles);
        }

        /// <summary>選んだ項目を引く(移動は切り取りと同じく、切り取れるときだけ)</summary>
        private void grdFiles_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Vector moved = e.GetPosition(grdFiles) - _dragStart;
            // A drag needs the left button held, movement past the minimum on either axis, and
            // permission to cut.
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed
                || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                || !ViewModel.CutCommand.CanExecute(null))
            {
                return;
            }
            List<FileViewModel> items = ViewModel.GetSelectedFileViewModels(grdFiles);
            if (items.Any())
            {
                // The payload type must match what trvFolders_Drop and grdFiles_Drop read back.
                DragDrop.DoDragDrop(grdFiles, new DataObject(typeof(List<FileViewModel>), items), DragDropEffects.Move);
            }
        }

        /// <summary>ほかのフォルダーから引いてきた項目を、今のフォルダーへ移す</summary>
        private void grdFiles_Drop(object sender, DragEventArgs e)
        {
            List<FileViewModel> items = e.Data.GetData(typeof(List<FileViewModel>)) as List<FileViewModel>;
            string currentFolder = AppManager.Windows.GetFullPath(ViewModel.SelectedItemPath);
            // This proceeds if at least one item comes from another folder. Drops during a search
            // do nothing.
            if (items != null && !ViewModel.IsSearchView
                && items.Any(i => !string.Equals(Path.GetDirectoryName(i.BreadcrumbPath), currentFolder, StringComparison.InvariantCultureIgnoreCase))
                && ViewModel.MoveItemCommand.CanExecute(items))
            {
                ViewModel.MoveItemCommand.Execute(items);
            }
        }

        private void mniSortDescending_Click(object sender, RoutedEventArgs e)
        {
            // The check state of the menu item is the sort order: checked means descending.
            ViewModel.ViewSortOrder = mniSortDescending.IsChecked ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        private void mniSyncPendingList_Click(object sender, RoutedEventArgs e)
        {
            SyncPendingList dialog = new SyncPendingList { Owner = this };
            dialog.ShowDialog();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // This saves on every close; the close is never cancelled here.
            AppManager.Windows.SaveFileManagerInformation();
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            // AddHook needs the HwndSource, which exists only from SourceInitialized on.
            source?.AddHook(WndProc);
            // ほかのウィンドウ(プロセス)の切り取り/コピーも貼り付けのスタックへ入れる
            NativeMethods.AddClipboardFormatListener(new WindowInteropHelper(this).Handle);
        }

        /// <summary>
        /// クリップボードの変更を Windows.Manager へ知らせ、ほかのウィンドウが貼り付けを終えたときの "action=ClearStack&amp;type=Cut|Copy" を受け、同じスタックを空にする
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // This message arrives because of AddClipboardFormatListener.
            if (msg == NativeMethods.WM_CLIPBOARDUPDATE)
            {
                AppManager.Windows.NotifyClipboardChanged();
            }
            if (msg == NativeMethods.WM_COPYDATA)
            {
                NativeMethods.COPYDATASTRUCT data = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.COPYDATASTRUCT));
                // A message without data is treated as empty and ignored.
                string action = data.lpData ?? string.Empty;
                if (action.StartsWith(Manager.WindowAction.ClearStackArgs))
                {
                    // For example, "action=ClearStack&type=Cut" gives "Cut". Pairs that do not
                    // split into exactly two parts are skipped.
                    string typeValue = action.Split(Manager.WindowAction.Separator)
                        .Select(p => p.Split('='))
                        .Where(p => p.Length == 2 && p[0] == Manager.WindowAction.ArgTypeKeyword)
                        .Select(p => p[1])
                        .FirstOrDefault();
                    ItemOperationType type;
                    // Matching is case-sensitive. An unknown or missing type leaves the stacks as
                    // they are.
                    if (Enum.TryParse(typeValue, out type))
                    {
                        AppManager.Windows.ClearFileFolderStack(type);
                        RefreshCurrentDirectory();
                    }
                }
                // Every WM_COPYDATA is marked handled, whether or not it was recognised.
                handled = true;
            }
            // Zero is returned for every message; handled decides whether WPF processes it
            // further.
            return IntPtr.Zero;
        }
        #endregion
    }
}
