using System;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// MainWindowViewModel から見たメインウィンドウ: 一覧の表示、選択、検索の表示、メッセージ
    /// </summary>
    public interface IMainWindow
    {
        /// <summary>
        /// When forceSyncronize is true the folder is synced in the background first and listed
        /// afterwards; when false it is listed at once.
        /// </summary>
        void RefreshDirectoryView(string path, bool forceSyncronize = false);

        void RefreshView(FileViewModel item);

        void ClearSelectedItem();

        void UpdateChkAdminMode();

        GridControl GetGridControl();

        void BeforeSearch();

        void SetSearchString(string searchString);

        void ClearSearchResults();

        string GetStringWithKey(string key);

        void ShowMessageBox(MessageLevel messageLevel, string message);

        void HandleException(Exception ex);
    }
}
