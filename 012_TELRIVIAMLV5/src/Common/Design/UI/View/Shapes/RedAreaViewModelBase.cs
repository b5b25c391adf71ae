/*
 * Same pattern for RedArea: MyData casts the stored object data with as, giving null for any other
 * type.
 */
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class RedAreaViewModelBase : ShapesViewModelBase
    {
        public RedAreaViewModelBase(RedArea oObjectData) : base(oObjectData)
        {
        }

        public RedArea MyData { get { return ObjectData as RedArea; } }
    }
}
