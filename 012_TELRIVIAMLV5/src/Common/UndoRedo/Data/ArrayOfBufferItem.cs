/*
 * Observable list of undo/redo history entries used by the undo/redo manager.
 */
namespace TELRIVIA.MLV5.Common.UndoRedo.Data
{
    public class ArrayOfBufferItem : MLDataCollectionBase<BufferItem>
    {
        public override object Clone()
        {
            return null;
        }
    }
}
