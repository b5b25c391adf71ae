using TELRIVIA.MLV5.Common.UndoRedo.Data;

namespace TELRIVIA.MLV5.Common.UndoRedo
{
    /// <summary>
    /// Undoが実行された場合のイベントを処理するメソッドを表します
    /// </summary>
    /// <param name="oUndoItem"></param>
    /// <param name="oRedoItem"></param>
    /// <param name="nUndoLoop"></param>
    /// <param name="nUndoCount"></param>
    public delegate void UndoEventHandler(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount);

    /// <summary>
    /// Redoが実行された場合のイベントを処理するメソッドを表します
    /// </summary>
    /// <param name="oBufferItem"></param>
    /// <param name="nRedoLoop"></param>
    /// <param name="nRedoCount"></param>
    public delegate void RedoEventHandler(BufferItem oBufferItem, int nRedoLoop, int nRedoCount);

    /// <summary>
    /// Undo・Redo処理の利用するクラスのインターフェース
    /// </summary>
    internal interface IUndoRedo
    {
        /// <summary>
        /// True when at least one undone operation can be applied again.
        /// </summary>
        bool CanRedo { get; }

        /// <summary>
        /// True when at least one registered operation can be reverted.
        /// </summary>
        bool CanUndo { get; }

        /// <summary>
        /// Buffer items listed for the undo pulldown.
        /// </summary>
        ArrayOfBufferItem UndoPulldown { get; }

        /// <summary>
        /// Buffer items listed for the redo pulldown.
        /// </summary>
        ArrayOfBufferItem RedoPulldown { get; }

        /// <summary>
        /// Raised while undoing, with the item to undo and its redo item, the current loop index
        /// and the total count.
        /// </summary>
        event UndoEventHandler Undo;

        /// <summary>
        /// Raised while redoing, with the item, the current loop index and the total count.
        /// </summary>
        event RedoEventHandler Redo;

        /// <summary>
        /// 編集用Undo・Redo情報格納情報クラスを生成して返します。
        /// </summary>
        /// <param name="sFunctionName">編集実行された画面名称</param>
        /// <param name="sOperation">編集内容（編集実行）</param>
        /// <returns>編集用Undo・Redo情報格納情報クラス</returns>
        BufferItem CreateBufferItem(string sFunctionName, string sOperation);

        /// <summary>
        /// 編集用Undo・Redo情報格納情報クラスを取り込みます。
        /// </summary>
        /// <param name="oBufferItem">編集用Undo・Redo情報格納情報クラス</param>
        void RegisterUndoBufferItem(BufferItem oBufferItem);

        /// <summary>
        /// Undo・Redo情報格納用バッファをクリアします。
        /// </summary>
        void ClearBuffer();

        /// <summary>
        /// Undo・Redo情報格納バッファから、指定した回数のUndoを実行します。
        /// </summary>
        /// <param name="nCount">遡る過去の操作回数</param>
        bool DoUndo(int nCount);

        /// <summary>
        /// Undo・Redo情報格納バッファから、指定した回数のRedoを実行します。
        /// </summary>
        /// <param name="nCount">新しくする操作回数</param>
        bool DoRedo(int nCount);
    }
}
