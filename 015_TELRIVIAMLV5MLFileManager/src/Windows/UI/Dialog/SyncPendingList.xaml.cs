/*
 * A read-only dialog listing files that wait to sync. On load it walks
 * AppManager.Windows.ViewModel.PendingFileList, skips metadata files and entries whose metadata
 * loads as null, and builds a SyncPendingItemViewModel row for each remaining file. Each row holds
 * a number, the file name, an ml-file-manager URI built from the path relative to the pending
 * cache folder, the local update time and who updated it. OK only closes the window, and Help
 * shows the topic that was stored in HelpId at load.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;
using AppManager = TELRIVIA.MLV5.MLFileManager.Manager;

namespace TELRIVIA.MLV5.MLFileManager.Windows.UI.Dialog
{
    /// <summary>
    /// SyncPendingList.xaml の相互作用ロジック
    /// </summary>
    public partial class SyncPendingList : ThemedWindowBase
    {
        #region コンストラクタ

        /// <summary>
        /// SyncPendingListクラスのインスタンスを初期化します。
        /// </summary>
        public SyncPendingList()
        {
            InitializeComponent();
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// Loadedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
            // HelpId is assigned here at load, so btnHelp_Click relies on Loaded having run first.
            HelpId = HelpAnchor.MLFileManager_Windows_Dialog_SyncPendingList.ToString();

            // 同期待ちファイルのリストを取得
            var fileList = AppManager.Windows.ViewModel.PendingFileList;

            // グリッド用リスト
            var list = new List<SyncPendingItemViewModel>();

            // An index loop is used so that each row's No keeps the file's position in the full
            // pending list.
            for (int i = 0; i < fileList.Count; i++)
            {
                // メタデータファイルは無視する
                var file = fileList[i];
                if (CommonIO.IsFileMetadataFile(file))
                {
                    continue;
                }

                // メタデータを読み込む
                var fileMetadata = MLFileMetadata.Load(file);
                // A file whose metadata loads as null gets no row.
                if (fileMetadata == null)
                {
                    continue;
                }

                var relativePath = CommonIO.GetRelativePath(file, AppManager.App.CachePendingPath).Replace('\\', '/');

                // No is i + 1 from the full list, so skipped entries leave gaps, for example 1, 3,
                // 4. A missing UpdatedAt becomes DateTime.MinValue before the local-time
                // conversion.
                list.Add(new SyncPendingItemViewModel()
                {
                    No = i + 1,
                    Name = Path.GetFileName(file),
                    Path = $"ml-file-manager:///{relativePath}",
                    UpdatedAt = fileMetadata.UpdatedAt.GetValueOrDefault().ToLocalTime().ToString("g"),
                    UpdatedBy = fileMetadata.UpdatedBy,
                });
            }

            // The grid gets a new list built at load, so later changes to PendingFileList show
            // only when the list is rebuilt.
            grdCtrl.ItemsSource = list;
        }

        /// <summary>
        /// OKボタンををクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            Close();
        }

        /// <summary>
        /// ヘルプボタンををクリックした時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A failure while showing help goes to HandleException rather than escaping the
            // handler.
            try
            {
                // ヘルプを表示する
                AppManager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                // 例外を処理する
                HandleException(ex);
            }
        }
        #endregion
    }
}
