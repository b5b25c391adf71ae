/*
 * Backs a circle shape in the designer. The constructor turns on edit mode, and both checks pass
 * the circle's data to Manager.Design, so the colour-variable and print-condition rules are
 * applied there rather than in this class.
 */
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class CircleViewModel : TELRIVIA.MLV5.Common.Design.UI.View.Shapes.CircleViewModelBase
    {
        public CircleViewModel(global::TELRIVIA.MLV5.Common.Design.Data.Circle oObjectData)
            : base(oObjectData)
        {
            this.IsEditMode = true;
        }

        /// <summary>
        /// The result and sError come straight from Manager.Design for this circle's data.
        /// </summary>
        public override bool CheckColorVariable(out string sError)
        {
            return Manager.Design.CheckColorVariable(this.MyData, out sError);
        }

        public override bool CheckPrintCondition(out string sError)
        {
            return Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }
    }
}
