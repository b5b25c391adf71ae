/*
 * Keeps the undo and redo history as three lists, each with its newest entry at index 0.
 * Registering an entry pushes it onto the undo list, capped at MaxBufferCount, and clears both
 * redo-side lists. An undo step moves an entry to a backup list, creates a matching redo entry,
 * and raises Undo with both entries. A redo step raises Redo with the front redo entry and moves
 * the front backup entry back onto the undo list. CanUndo and CanRedo are cached flags that are
 * refreshed at the end of each operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.UndoRedo.Data;


namespace TELRIVIA.MLV5.Common.UndoRedo
{
    public class Manager : IUndoRedo
    {
        #region Class

        /// <summary>
        /// このクラス内で使用される定数を宣言しています。
        /// </summary>
        private class Const
        {

            /// <summary>
            /// 最大
            /// </summary>
            public const int MaxBufferCount = 100;
        }

        #endregion


        #region Event

        /// <summary>
        /// アンドゥした場合に発行するハンドラです。
        /// </summary>
        public event UndoEventHandler Undo;
        /// <summary>
        /// リドゥした場合に発行するハンドラです。
        /// </summary>
        public event RedoEventHandler Redo;

        #endregion


        #region Field

        /// <summary>
        /// Cached by SetUndoRedoState, so these flags do not follow direct edits to the lists
        /// exposed through UndoPulldown and RedoPulldown.
        /// </summary>
        private bool m_bCanUndo;
        private bool m_bCanRedo;

        /// <summary>
        /// アンドゥ履歴を保持しています。
        /// </summary>
        private ArrayOfBufferItem m_oUndoBuffer = new ArrayOfBufferItem();
        /// <summary>
        /// アンドゥした場合にリドゥ履歴を保持しています。
        /// </summary>
        private ArrayOfBufferItem m_oRedoBuffer = new ArrayOfBufferItem();
        /// <summary>
        /// アンドゥ操作した分を退避していています。
        /// </summary>
        private ArrayOfBufferItem m_oUndoBackup = new ArrayOfBufferItem();

        #endregion


        #region Construct

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // The first Manager constructed becomes the application-wide instance. Later instances
            // work on their own lists but are not registered.
            if (TELRIVIA.MLV5.Manager.UndoRedo == null)
            {
                TELRIVIA.MLV5.Manager.UndoRedo = this;
            }
        }

        #endregion


        #region Property

        /// <summary>
        /// アンドゥ可能かどうか
        /// </summary>
        public bool CanUndo
        {
            get { return this.m_bCanUndo; }
        }

        /// <summary>
        /// リドゥ可能かどうか
        /// </summary>
        public bool CanRedo
        {
            get { return this.m_bCanRedo; }
        }

        /// <summary>
        /// アンドゥ履歴
        /// </summary>
        public ArrayOfBufferItem UndoPulldown
        {
            get { return this.m_oUndoBuffer; }
        }

        /// <summary>
        /// リドゥ履歴
        /// </summary>
        public ArrayOfBufferItem RedoPulldown
        {
            get { return this.m_oRedoBuffer; }
        }

        #endregion


        #region Method

        /// <summary>
        /// 履歴項目を作成します。
        /// </summary>
        /// <param name="sFunctionName">対象機能名</param>
        /// <param name="sOperation">操作名</param>
        public BufferItem CreateBufferItem(string sFunctionName, string sOperation)
        {
            return new BufferItem()
            {
                FunctionName = sFunctionName,
                Operation = sOperation,
            };
        }

        /// <summary>
        /// アンドゥ履歴に項目を登録します。
        /// </summary>
        /// <param name="oBufferItem">登録する履歴項目</param>
        public void RegisterUndoBufferItem(BufferItem oBufferItem)
        {
            // A new action invalidates the redo history. Clearing redo and backup together keeps
            // the two lists the same length.
            this.m_oRedoBuffer.Clear();
            this.m_oUndoBackup.Clear();
            // Drops the oldest entries from the tail until there is room. With 100 entries, index
            // 99 is removed, leaving 99, and the insert brings the count back to 100.
            while (this.m_oUndoBuffer.Count >= Const.MaxBufferCount)
            {
                this.m_oUndoBuffer.RemoveAt(Const.MaxBufferCount - 1);
            }
            this.m_oUndoBuffer.Insert(0, oBufferItem);
            this.SetUndoRedoState();
        }

        /// <summary>
        /// 履歴をすべて消去します。
        /// </summary>
        public void ClearBuffer()
        {
            this.m_oUndoBuffer.Clear();
            this.m_oRedoBuffer.Clear();
            this.m_oUndoBackup.Clear();
            this.SetUndoRedoState();
        }

        public bool DoUndo()
        {
            return this.DoUndo(1);
        }

        /// <summary>
        /// 指定回数分アンドゥします。
        /// </summary>
        /// <param name="nCount">回数</param>
        public bool DoUndo(int nCount)
        {
            // Asking for more steps than exist changes nothing and returns false. A count of zero
            // or less runs no step and returns true.
            if (nCount > this.m_oUndoBuffer.Count)
            {
                return false;
            }
            // Example: with undo [C,B,A], two steps give backup [B,C], redo [B',C'] and undo [A].
            for (int i = 0; i < nCount; i++)
            {
                BufferItem oUndoItem = this.m_oUndoBuffer.First();
                // The redo entry's FunctionName is this object's ToString text, and its Operation
                // copies the undone entry so redo menus show the same label.
                BufferItem oRedoItem = new BufferItem()
                {
                    FunctionName = this.ToString(),
                    Operation = oUndoItem.Operation,
                };
                // Handlers are raised before the lists change and receive the fresh redo entry.
                // Whatever data they store in it with SetBufferItems is what the later Redo event
                // gets back. If a handler throws, this step's entry stays on the undo list and the
                // flags are not refreshed.
                this.NotifyUndo(oUndoItem, oRedoItem, i + 1, nCount);
                this.m_oUndoBuffer.Remove(oUndoItem);
                this.m_oUndoBackup.Insert(0, oUndoItem);
                this.m_oRedoBuffer.Insert(0, oRedoItem);
            }
            this.SetUndoRedoState();
            return true;
        }

        public bool DoRedo()
        {
            return this.DoRedo(1);
        }

        /// <summary>
        /// 指定回数分リドゥします。
        /// </summary>
        /// <param name="nCount">回数</param>
        public bool DoRedo(int nCount)
        {
            // The check uses the redo count alone. The code here keeps the backup list the same
            // length as redo, so First() on the backup list also has an entry.
            if (nCount > this.m_oRedoBuffer.Count)
            {
                return false;
            }
            for (int i = 0; i < nCount; i++)
            {
                // The front backup entry and the front redo entry were created by the same undo
                // step. Continuing the earlier example, one redo takes B and B', giving undo
                // [B,A], backup [C] and redo [C'].
                BufferItem oBackupItem = this.m_oUndoBackup.First();
                BufferItem oRedoItem = this.m_oRedoBuffer.First();
                this.NotifyRedo(oRedoItem, i + 1, nCount);
                // The original undo entry, not the redo entry, goes back onto the undo list, so a
                // later undo raises Undo with the data that was registered first.
                this.m_oUndoBuffer.Insert(0, oBackupItem);
                this.m_oUndoBackup.Remove(oBackupItem);
                this.m_oRedoBuffer.Remove(oRedoItem);
            }
            this.SetUndoRedoState();
            return true;
        }

        #endregion


        #region PrivateMethod

        private void SetUndoRedoState()
        {
            // Called at the end of every mutating method so that the cached flags match the list
            // counts.
            this.m_bCanUndo = (this.m_oUndoBuffer.Count > 0);
            this.m_bCanRedo = (this.m_oRedoBuffer.Count > 0);
        }

        private void NotifyUndo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            if (this.Undo != null)
            {
                this.Undo(oUndoItem, oRedoItem, nUndoLoop, nUndoCount);
            }
        }

        private void NotifyRedo(BufferItem oRedoItem, int nRedoLoop, int nRedoCount)
        {
            if (this.Redo != null)
            {
                this.Redo(oRedoItem, nRedoLoop, nRedoCount);
            }
        }

        #endregion
    }
}
