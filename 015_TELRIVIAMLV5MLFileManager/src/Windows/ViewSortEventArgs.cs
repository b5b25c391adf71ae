using System;
using System.ComponentModel;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// SettingsViewModel.Sort 事件参数
    /// </summary>
    public class ViewSortEventArgs : EventArgs
    {
        /// <summary>
        /// 排序方向
        /// </summary>
        public ListSortDirection SortDirection { get; set; } = ListSortDirection.Ascending;

        /// <summary>
        /// 属性名称
        /// </summary>
        public string SortByPropertyName { get; set; }
    }
}
