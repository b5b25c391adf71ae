/*
 * Observable collection base that can switch change notifications off and on and can reorder its
 * items. A private flag gates OnCollectionChanged, so while it is off no CollectionChanged
 * handlers run. Re-enabling can raise a single Reset so bound views rebuild once. Sort, Up and
 * Down are built on Move, so any reorder raises Move notifications while the flag is on. Derived
 * lists must supply Clone.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;
using System.Runtime.Serialization;
using System.Linq;

namespace TELRIVIA.MLV5.Common
{
    [Serializable]
    public abstract class MLDataCollectionBase<T> : ObservableCollection<T>
    {
        #region Field

        /// <summary>
        /// コレクションイベント表示の有無を示します。
        /// </summary>
        private bool m_bCollectionChangedEvent;

        #endregion


        #region Construct

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLDataCollectionBase()
        {
            // Notifications start enabled for every new instance, including clones built by
            // derived classes.
            this.Initialize();
        }

        #endregion


        #region Property

        /// <summary>
        /// データを複製します。
        /// </summary>
        /// <returns></returns>
        public abstract object Clone();

        #endregion


        #region Method

        /// <summary>
        /// 指定された項目順で並び替えを行います。
        /// </summary>
        /// <param name="oSorted">並び替えの項目順で指定します。</param>
        /// <param name="sError">エラー情報を返します。</param>
        public bool Sort(List<T> oSorted, out string sError)
        {
            // Each listed item is moved to the position of its index in the list. For example,
            // with [A,B,C] and the list [C,A]: C moves from 2 to 0, giving [C,A,B], then A is
            // already at 1. Items that are not listed end up after the listed ones. If a listed
            // item is not in the collection, IndexOf returns -1, Move throws and the method
            // returns false with the message; moves already made are kept. A duplicate entry
            // matches its first occurrence only.
            sError = string.Empty;
            try
            {
                for (int i = 0; i < oSorted.Count<T>(); i++)
                {
                    this.Move(
                        this.IndexOf(oSorted[i])
                        , i
                        );
                }

                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
            }

            return false;
        }

        /// <summary>
        /// 引数に指定されたデータオブジェクトが存在するインデックスが上に移動可能な場合は上にデータを移動します。
        /// </summary>
        /// <param name="oItem">移動したい項目オブジェクト</param>
        public bool Up(T oItem)
        {
            // Fails when the item is first or absent. An absent item gives index -1, so nNextIndex
            // is -2 and the range check rejects it.
            int nIndex = this.IndexOf(oItem);
            int nNextIndex = nIndex - 1;
            if (nIndex >= 0 && nIndex < this.Count && nNextIndex >= 0 && nNextIndex < this.Count)
            {
                this.Move(nIndex, nNextIndex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 引数に指定されたデータオブジェクトが存在するインデックスが下に移動可能な場合は下にデータを移動します。
        /// </summary>
        /// <param name="oItem">移動したい項目オブジェクト</param>
        public bool Down(T oItem)
        {
            // Fails when the item is last or absent. For an absent item nNextIndex is 0, but the
            // nIndex >= 0 test rejects it.
            int nIndex = this.IndexOf(oItem);
            int nNextIndex = nIndex + 1;
            if (nIndex >= 0 && nIndex < this.Count && nNextIndex >= 0 && nNextIndex < this.Count)
            {
                this.Move(nIndex, nNextIndex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// コレクションイベントの発行を無効にします。
        /// </summary>
        /// <remarks>
        /// このメソッドを呼び出して発行を無効にしたコレクションをバインドすれば、
        /// UI上でのコレクションイベント起因の描画処理が回避されます。
        /// </remarks>
        public void DisableCollectionChangedEvent()
        {
            // While disabled, changes still happen but no handler hears about them, so bound views
            // go stale until a Reset is raised.
            this.m_bCollectionChangedEvent = false;
        }
        /// <summary>
        /// コレクションイベントの発行を有効にします。
        /// </summary>
        /// <remarks>
        /// Reset も発生させます。
        /// </remarks>
        public void EnableCollectionChangedEvent(bool bNotifyResetEvent)
        {
            // Without the Reset, views bound while events were off keep showing the old contents
            // until the next individual change.
            this.m_bCollectionChangedEvent = true;
            if (bNotifyResetEvent)
            {
                this.OnCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
            }
        }

        #endregion


        #region PrivateMethod

        protected void Initialize()
        {
            this.m_bCollectionChangedEvent = true;
        }

        /// <summary>
        /// Runs before serialized field values are restored and sets the flag to true, so
        /// notifications are enabled unless the stored value replaces it.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        #endregion


        #region PrivateMethod(Override)

        /// <summary>
        /// Returns before the base call, so while disabled the base class does not process the
        /// change either.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!this.m_bCollectionChangedEvent)
            {
                return;
            }
            base.OnCollectionChanged(e);
            // CollectionChanged is redeclared below, so handlers attached to this collection are
            // stored in this class's own event field and are invoked explicitly here after the
            // base processing.
            NotifyCollectionChangedEventHandler oChanged = this.CollectionChanged;
            if (oChanged != null)
            {
                oChanged(this, e);
            }
        }

        #endregion


        #region Event

        /// <summary>
        /// The handler field is excluded from serialization, so subscribers are not written out
        /// with the data and none are attached after deserialization.
        /// </summary>
        [field: NonSerialized]
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion
    }
}
