using TELRIVIA.MLV5.Common.UndoRedo.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// Undo/Redo処理が可能であることを示す
    /// </summary>
    public interface IDialogUndoRedo
    {
        /// <summary>
        /// Undo/Redo処理実行中か
        /// </summary>
        bool IsRun();

        /// <summary>
        /// Undo/Redoバッファ生成(一度のUser操作で同じに見える一連の処理を実行する際、先行して実行する)
        /// </summary>
        void Backup();

        /// <summary>
        /// Undo/Redoバッファ追加(一連の処理の最後で実行する)
        /// </summary>
        void Commit();

        /// <summary>
        /// undo実行
        /// </summary>
        void Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount);

        /// <summary>
        /// redo実行
        /// </summary>
        void Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCountt);
    }
}
