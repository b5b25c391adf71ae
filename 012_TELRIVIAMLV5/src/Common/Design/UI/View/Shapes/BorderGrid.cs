/*
 * Draws a single unfilled rounded-rectangle outline over a Grid's desired size when it renders.
 * The brush, thickness, dash style and corner radius come from four properties whose setters just
 * store the value, so a change shows on the next render pass.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class BorderGrid : System.Windows.Controls.Grid
    {
        private Brush m_oBorderBrush = Brushes.Black;

        public Brush BorderBrush
        {
            get { return m_oBorderBrush; }
            set { m_oBorderBrush = value; }
        }

        private Thickness m_oThickness = new Thickness(1);

        public Thickness Thickness
        {
            get { return m_oThickness; }
            set { m_oThickness = value; }
        }

        private DashStyle m_oDashStyle = DashStyles.Solid;

        public DashStyle DashStyle
        {
            get { return m_oDashStyle; }
            set { m_oDashStyle = value; }
        }

        private CornerRadius m_oCornerRadius = new CornerRadius(1);

        public CornerRadius CornerRadius
        {
            get { return m_oCornerRadius; }
            set { m_oCornerRadius = value; }
        }
       
     
        protected override void OnRender(DrawingContext oDrawingContext)
        {
            Size oSize = DesiredSize;
            // Pen width is taken from Thickness.Top alone.
            Pen oPen = new Pen(m_oBorderBrush, m_oThickness.Top);

            oPen.DashStyle = m_oDashStyle;

            // With a desired width of 100 and Top and Bottom of 2 each, this gives 100 - 2 = 98;
            // Math.Max keeps the result at zero or more.
            double dWidth = Math.Max(oSize.Width - (m_oThickness.Top + m_oThickness.Bottom) / 2, 0);
            double dHeight = Math.Max(oSize.Height - (m_oThickness.Left + m_oThickness.Right) / 2, 0);

            // The rectangle starts at (Top/2, Left/2); CornerRadius.TopLeft is the X radius and
            // CornerRadius.TopRight is the Y radius.
            oDrawingContext.DrawRoundedRectangle
            (
                null,
                oPen,
                new Rect(m_oThickness.Top / 2, m_oThickness.Left / 2, dWidth, dHeight),
                m_oCornerRadius.TopLeft,
                m_oCornerRadius.TopRight
            );

           
        }
    }
}
