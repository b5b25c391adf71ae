/*
 * Backs a reverse shape in the designer. The constructor turns on edit mode, and the only override
 * passes the print-condition check to Manager.Design with this shape's data.
 */
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class ReverseViewModel : TELRIVIA.MLV5.Common.Design.UI.View.Shapes.ReverseViewModelBase
    {
        public ReverseViewModel(global::TELRIVIA.MLV5.Common.Design.Data.Reverse oObjectData)
            : base(oObjectData)
        {
            this.IsEditMode = true;
        }


        public override bool CheckPrintCondition(out string sError)
        {
            return Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }
    }
}
