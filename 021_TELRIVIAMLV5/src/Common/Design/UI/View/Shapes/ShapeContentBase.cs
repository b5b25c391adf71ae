/*
 * A Grid base for shape content that carries a DrawingGroup and a clip Geometry for derived
 * classes to set and use. The render override only defers to Grid's own rendering, so nothing in
 * this class draws those values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ShapeContentBase : System.Windows.Controls.Grid
    {
        /*****************************************************************************/
        /* Properties                                                                */
        /*****************************************************************************/
        public DrawingGroup DrawGroup { get; set; }

        protected Geometry ClipGeometry { get; set; }

        /*****************************************************************************/
        /* Protected methods                                                         */
        /*****************************************************************************/
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
        }
    }
}
