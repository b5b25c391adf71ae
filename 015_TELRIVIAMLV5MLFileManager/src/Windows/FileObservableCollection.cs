/*
 * An ObservableCollection that adds or removes a batch of items but raises a single Reset instead
 * of one CollectionChanged event per item. While a batch runs, OnCollectionChanged drops events;
 * afterwards NotifyCollectionChanged sends the Reset so bound views re-read the whole list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// FileViewModel 集合类
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    public class FileObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Only CollectionChanged is held back; the base class still raises PropertyChanged for
        /// Count and the indexer on each item.
        /// </summary>
        private bool _preventNotification;

        /// <summary>
        /// 触发内部事件
        /// </summary>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_preventNotification)
                base.OnCollectionChanged(e);
        }

        /// <summary>
        ///  批量增加
        /// </summary>
        /// <param name="list">list</param>
        public void AddRange(IEnumerable<T> list)
        {
            _preventNotification = true;  // 阻止事件触发
            foreach (var item in list)
            {
                base.Add(item);
            }

            _preventNotification = false;
            // A Reset is raised even when the list was empty.
            this.NotifyCollectionChanged(); ;
        }

        /// <summary>
        /// 批量移除
        /// </summary>
        /// <param name="list">list</param>
        public void RemoveRange(IEnumerable<T> list)
        {
            _preventNotification = true;  // 阻止事件触发
            foreach (var item in list)
            {
                // Items that are not in the collection are skipped, because Remove returns false
                // for them.
                base.Remove(item);
            }

            _preventNotification = false;
            this.NotifyCollectionChanged(); ;
        }

        public void NotifyCollectionChanged()
        {
            // Reset carries no item details, so listeners must reload every item.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }


    }
}
