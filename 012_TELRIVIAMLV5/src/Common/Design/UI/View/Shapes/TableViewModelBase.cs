/*
 * Exposes the wrapped data as a Table and gives subclasses empty hooks for undo steps and a main
 * window.
 */
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class TableViewModelBase : ShapesViewModelBase
    {
        public TableViewModelBase(Common.Design.Data.Table oObjectData) : base(oObjectData) { }

        /// <summary>
        /// Yields null, not an exception, when ObjectData is not a Table.
        /// </summary>
        public Common.Design.Data.Table MyData => ObjectData as Common.Design.Data.Table;

        public virtual object MainWindow => null;

        public virtual void UndoStandby() { }

        public virtual void UndoCommit() { }
    }
}
