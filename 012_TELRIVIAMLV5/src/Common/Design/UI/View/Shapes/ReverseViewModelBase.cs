using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// View model base for reverse-area shapes that exposes the data typed as Reverse.
    /// </summary>
    public class ReverseViewModelBase : ShapesViewModelBase
    {
        public ReverseViewModelBase(Reverse oObjectData) : base(oObjectData)
        {
        }

        /// <summary>
        /// This is null if the underlying data is not a Reverse.
        /// </summary>
        public Reverse MyData { get { return ObjectData as Reverse; } }
    }
}
