/*
 * Typed collection of output shapes, adding nothing to its generic base.
 */
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    public class ArrayOfOutShape : ArrayOfShape<OutShapeBase>
    {
        public ArrayOfOutShape()
        {
           
        }
    }
}
