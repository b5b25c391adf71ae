/*
 * Grid subclass that holds a public DrawingGroup and a clip Geometry only subclasses can set; its
 * render override defers entirely to the panel's own rendering.
 */
using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ShapeContentBase : System.Windows.Controls.Grid
    {
        #region ■ 속성 ■

        public DrawingGroup DrawGroup
        {
            get;
            set;
        }

        protected Geometry ClipGeometry
        {
            get;
            set;
        }

        #endregion

        #region ▣ Override Method ▣
        /// <summary>
        /// Calling the base keeps the panel's background drawing; this override adds no drawing of
        /// its own.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
        }

        #endregion
    }
}
