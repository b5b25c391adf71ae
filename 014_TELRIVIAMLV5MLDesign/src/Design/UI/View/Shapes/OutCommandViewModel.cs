/*
 * Wraps a Command for an output shape, starts in edit mode, and exposes the typed data.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    public class OutCommandViewModel :ShapesViewModelBase
    {
       
        public OutCommandViewModel(Command oObjectData)
            :base(oObjectData)
        {
            IsEditMode = true;
        }

        public Command MyData
        {
            get
            {
                // Null when the wrapped data is not a Command.
                return this.ObjectData as Command;
            }
        }
    }
}
