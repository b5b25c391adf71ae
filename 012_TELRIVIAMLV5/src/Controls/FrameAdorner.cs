/*
 * Draws a WPF adorner frame over an element. Depending on the frame kind fixed at construction, it
 * draws either a rectangle around an area or a line between two points, with its own colour and
 * thickness. Callers store the geometry and a scale through the Show overloads, each of which
 * invalidates the visual so OnRender redraws with the stored values. Pen widths and the Droppable
 * inflation are divided by the scale, so at scale 2 a 6-unit pen is drawn 3 units thick.
 */
namespace TELRIVIA.MLV5.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class FrameAdorner : Adorner
    {
        private EnumFrameAdorner m_eFrame;
        private Rect m_oRectArea;
        private Point m_oSPoint;
        private Point m_oEPoint;
        /// <summary>
        /// The default of 1 lets the parameterless Show draw before any scale has been supplied.
        /// </summary>
        private double m_nScale = 1;

        public FrameAdorner(UIElement oAdornedElement, EnumFrameAdorner eFrame) : base(oAdornedElement)
        {
            SnapsToDevicePixels = true;
            this.m_eFrame = eFrame;
        }

        public void Show()
        {
            InvalidateVisual();
        }

        public void Show(Rect oRectArea, double nScale)
        {
            m_oRectArea = oRectArea;
            m_nScale = nScale;
            InvalidateVisual();
        }

        /// <summary>
        /// Used for the line kinds; the stored rectangle area keeps its last value.
        /// </summary>
        public void Show(Point oSPoint, Point oEPoint, double nScale)
        {
            m_oSPoint = oSPoint;
            m_oEPoint = oEPoint;
            m_nScale = nScale;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext oDrawingContext)
        {

            base.OnRender(oDrawingContext);

            // A scale of zero or less draws nothing, which also keeps the divisions below from
            // dividing by zero.
            if (this.m_nScale > 0)
            {
                Rect oRect = this.m_oRectArea;
                const double nMathGapMinus3 = -3;
                const double nMathGapDbl = 6;
                const double nMathGap = 2;

                Pen oPen = null;

                switch (this.m_eFrame)
                {
                    case EnumFrameAdorner.SelectingArea:
                    case EnumFrameAdorner.Moving:
                    case EnumFrameAdorner.SelectingLine:
                    case EnumFrameAdorner.LineMoving:
                        oPen = new Pen(Brushes.Magenta, nMathGap / m_nScale);
                        break;
                    case EnumFrameAdorner.Droppable:
                        oPen = new Pen(Brushes.GreenYellow, nMathGapDbl / m_nScale);
                        // Inflates the area by 3 scaled units per side. At scale 2 it moves out by
                        // 1.5 and grows by 3 in each size, so the 3-unit pen's inner edge sits on
                        // the original rectangle.
                        oRect.X = this.m_oRectArea.X + nMathGapMinus3 / m_nScale;
                        oRect.Y = this.m_oRectArea.Y + nMathGapMinus3 / m_nScale;
                        oRect.Width = this.m_oRectArea.Width + nMathGapDbl / m_nScale;
                        oRect.Height = this.m_oRectArea.Height + nMathGapDbl / m_nScale;
                        break;
                    case EnumFrameAdorner.ShapeSelected:
                    case EnumFrameAdorner.LineSelected:
                        oPen = new Pen(Brushes.PeachPuff, nMathGapDbl / m_nScale);
                        break;
                    case EnumFrameAdorner.GroupSelected:
                        SolidColorBrush defaultColor =
                            new SolidColorBrush(Color.FromRgb(0, 192, 192));
                        oPen = new Pen(defaultColor, nMathGapDbl / m_nScale);
                        break;
                    default:
                        // Any other frame kind draws nothing.
                        return;
                }

                // Line kinds ignore the rectangle and draw from the start point to the end point;
                // all other kinds draw oRect with no fill.
                if (this.m_eFrame == EnumFrameAdorner.SelectingLine || this.m_eFrame == EnumFrameAdorner.LineSelected ||
                    this.m_eFrame == EnumFrameAdorner.LineMoving)
                {
                    oDrawingContext.DrawLine(oPen, this.m_oSPoint, this.m_oEPoint);
                }
                else
                {
                    oDrawingContext.DrawRectangle(null, oPen, oRect);
                }
            }
        }
    }
}
