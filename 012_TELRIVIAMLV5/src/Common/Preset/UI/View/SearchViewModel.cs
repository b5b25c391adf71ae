using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
    /// <summary>
    /// 検索ポップアップ(SearchView)のビューモデル
    ///   呼出キーまたは検索キーで、レコード一覧(プリセットレコード・予約レコード)から一致するものを探す。
    ///   非同期の時は別スレッドで探し、結果を画面のスレッドで通知する。
    /// </summary>
    public class SearchViewModel : INotifyPropertyChanged, IDisposable
    {
        #region 型

        /// <summary>
        /// 検索対象のキー
        /// </summary>
        public enum EnumSearchType
        {
            /// <summary>呼出キー</summary>
            CallKey,
            /// <summary>検索キー</summary>
            SearchKey,
        }

        /// <summary>
        /// 検索結果
        /// </summary>
        public class SearchResult
        {
            /// <summary>結果</summary>
            public EnumRemoteResult Result { get; set; }
            /// <summary>一致したレコードの一覧(元の一覧と同じ型)</summary>
            public object ResultData { get; set; }
            /// <summary>検索中に起きた例外</summary>
            public Exception Exception { get; set; }
        }

        #endregion 型

        #region フィールド

        private readonly EnumSearchType m_eSearchType;
        private readonly EnumMatchingPreference m_eMatchingPreference;
        private readonly object m_oRecords;
        private object m_oItemSource;
        private object m_oSelectedItem;
        /// <summary>最後に始めた非同期検索(古い検索の結果は捨てる)</summary>
        private CancellationTokenSource m_oSearchCancel;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsAsynchronous">非同期で検索するか</param>
        /// <param name="eSearchType">検索対象のキー</param>
        /// <param name="eMatchingPreference">照合方法</param>
        /// <param name="oRecords">検索するレコード一覧(ArrayOfPresetRecord または ArrayOfReserveRecord)</param>
        public SearchViewModel(bool bIsAsynchronous, EnumSearchType eSearchType, EnumMatchingPreference eMatchingPreference, object oRecords)
        {
            IsAsynchronous = bIsAsynchronous;
            m_eSearchType = eSearchType;
            m_eMatchingPreference = eMatchingPreference;
            m_oRecords = oRecords;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>非同期で検索するか</summary>
        public bool IsAsynchronous { get; private set; }

        /// <summary>検索結果の一覧</summary>
        public object ItemSource
        {
            get { return m_oItemSource; }
            set { m_oItemSource = value; NotifyPropertyChanged("ItemSource"); }
        }

        /// <summary>選ばれたレコード</summary>
        public object SelectedItem
        {
            get { return m_oSelectedItem; }
            set { m_oSelectedItem = value; NotifyPropertyChanged("SelectedItem"); }
        }

        /// <summary>ポップアップの大きさと列幅</summary>
        public PopUpLayoutSettings SearchPopUpLayoutSettings { get; set; }

        /// <summary>ポップアップの大きさと列幅を設定に保存する(SearchViewが設定する)</summary>
        public Action UpdateSearchPopUpLayoutSettings { get; set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 同期で検索し、結果を一覧にする
        /// </summary>
        /// <param name="sQuery">検索する値</param>
        public void Search(string sQuery)
        {
            // The assignment raises PropertyChanged for ItemSource on the calling thread.
            ItemSource = Find(sQuery);
        }

        /// <summary>
        /// 非同期で検索を始める(終わると、画面のスレッドで oCompleted を呼ぶ)
        /// </summary>
        /// <param name="sQuery">検索する値</param>
        /// <param name="oCompleted">完了通知</param>
        public void SearchStart(string sQuery, SearchView.SearchThreadCompletedEvent oCompleted)
        {
            // Cancelling the previous search makes its result get dropped, even if it finishes
            // after this one.
            if (m_oSearchCancel != null)
            {
                m_oSearchCancel.Cancel();
            }
            // Each search gets its own token source, captured by the closures below. They check
            // that captured source, not the field, which later searches overwrite.
            CancellationTokenSource oCancel = new CancellationTokenSource();
            m_oSearchCancel = oCancel;
            // The dispatcher is read on the calling thread before the task starts. When there is
            // no current application it stays null, and the callback then runs on the worker
            // thread.
            System.Windows.Threading.Dispatcher oDispatcher = Application.Current != null ? Application.Current.Dispatcher : null;

            Task.Run(() =>
            {
                SearchResult oResult = new SearchResult();
                // A failure in Find is reported as an Error result with its exception. It does not
                // fault the task.
                try
                {
                    oResult.ResultData = Find(sQuery);
                    oResult.Result = EnumRemoteResult.Success;
                }
                catch (Exception ex)
                {
                    oResult.Result = EnumRemoteResult.Error;
                    oResult.Exception = ex;
                }
                // A search that has been superseded or disposed, or that has no callback, ends
                // without reporting.
                if (oCancel.IsCancellationRequested || oCompleted == null)
                {
                    return;
                }
                if (oDispatcher != null)
                {
                    // Cancellation is checked again on the UI thread. A newer search or Dispose
                    // may have cancelled between queuing and running.
                    oDispatcher.BeginInvoke(new Action(() => { if (!oCancel.IsCancellationRequested) oCompleted(oResult); }));
                }
                else
                {
                    oCompleted(oResult);
                }
            });
        }

        /// <summary>
        /// 検索を止め、結果を手放す
        /// </summary>
        public void Dispose()
        {
            // Cancelling here stops a running search from reporting. Disposing the field's source
            // only affects the latest search.
            if (m_oSearchCancel != null)
            {
                m_oSearchCancel.Cancel();
                m_oSearchCancel.Dispose();
                m_oSearchCancel = null;
            }
            m_oItemSource = null;
            m_oSelectedItem = null;
            UpdateSearchPopUpLayoutSettings = null;
        }

        /// <summary>
        /// 一致するレコードの一覧(元の一覧と同じ型)
        /// </summary>
        private object Find(string sQuery)
        {
            // A null query is searched as an empty string.
            sQuery = sQuery ?? string.Empty;
            // The result has the same list type as the records. Any other records type, including
            // null, gives null.
            if (m_oRecords is ArrayOfReserveRecord)
            {
                ArrayOfReserveRecord oFound = new ArrayOfReserveRecord();
                // Iterates over a copy taken by ToList, so the loop does not run on the live list
                // while on a worker thread.
                foreach (ReserveRecord oRecord in ((ArrayOfReserveRecord)m_oRecords).ToList())
                {
                    if (IsMatch(sQuery, oRecord.CallKey, oRecord.SearchKey)) oFound.Add(oRecord);
                }
                return oFound;
            }
            if (m_oRecords is ArrayOfPresetRecord)
            {
                ArrayOfPresetRecord oFound = new ArrayOfPresetRecord();
                foreach (PresetRecord oRecord in ((ArrayOfPresetRecord)m_oRecords).ToList())
                {
                    if (IsMatch(sQuery, oRecord.CallKey, oRecord.SearchKey)) oFound.Add(oRecord);
                }
                return oFound;
            }
            return null;
        }

        private bool IsMatch(string sQuery, string sCallKey, string sSearchKey)
        {
            // Only one key is compared, chosen by the search type. A null key is compared as an
            // empty string.
            string sValue = (m_eSearchType == EnumSearchType.SearchKey) ? sSearchKey : sCallKey;
            return PresetRecordBase.IsMatch(sQuery, sValue ?? string.Empty, m_eMatchingPreference);
        }

        #endregion メソッド

        #region INotifyPropertyChanged

        /// <summary>プロパティ変更通知</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string sPropertyName)
        {
            // Copying the handler first keeps a concurrent unsubscribe from leaving a null between
            // the check and the call.
            PropertyChangedEventHandler oHandler = PropertyChanged;
            if (oHandler != null)
            {
                oHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion INotifyPropertyChanged
    }
}
