// Stand-in for the DevExpress WPF library v21.2 (not the real one): the layout panels of
// DevExpress.Xpf.LayoutControl, as far as the suite uses them. They are plain WPF panels: a
// layout control or group stacks its children, a flow layout control wraps them, and a layout
// item shows a label beside its content (its style is in Themes/Docking.xaml).
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>A group of items stacked in a row (Horizontal) or column (Vertical).</summary>
    public class LayoutGroup : StackPanel
    {
    }

    /// <summary>The outer layout group, with padding.</summary>
    public class LayoutControl : LayoutGroup
    {
        public static readonly DependencyProperty PaddingProperty = Dp.Register<LayoutControl, Thickness>("Padding", new Thickness(), (d, e) => ((LayoutControl)d).InvalidateMeasure());

        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }

        protected override Size MeasureOverride(Size constraint)
        {
            Thickness p = Padding;
            var inner = new Size(System.Math.Max(0, constraint.Width - p.Left - p.Right), System.Math.Max(0, constraint.Height - p.Top - p.Bottom));
            Size size = base.MeasureOverride(inner);
            return new Size(size.Width + p.Left + p.Right, size.Height + p.Top + p.Bottom);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Thickness p = Padding;
            double offset = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child == null) continue;
                Rect rect = Orientation == Orientation.Vertical
                    ? new Rect(p.Left, p.Top + offset, System.Math.Max(0, arrangeSize.Width - p.Left - p.Right), child.DesiredSize.Height)
                    : new Rect(p.Left + offset, p.Top, child.DesiredSize.Width, System.Math.Max(0, arrangeSize.Height - p.Top - p.Bottom));
                child.Arrange(rect);
                offset += Orientation == Orientation.Vertical ? child.DesiredSize.Height : child.DesiredSize.Width;
            }
            return arrangeSize;
        }
    }

    /// <summary>Items laid out in rows (or columns) that wrap.</summary>
    public class FlowLayoutControl : WrapPanel
    {
        public static readonly DependencyProperty BreakFlowToFitProperty = Dp.Register<FlowLayoutControl, bool>("BreakFlowToFit", true);

        public bool BreakFlowToFit { get { return (bool)GetValue(BreakFlowToFitProperty); } set { SetValue(BreakFlowToFitProperty, value); } }

        /// <summary>The area inside the control where items are placed.</summary>
        public Rect ClientBounds { get { return new Rect(RenderSize); } }
    }

    public enum LayoutItemLabelPosition { Left, Top }

    /// <summary>Content with a label (Label) at its left or top.</summary>
    public class LayoutItem : HeaderedContentControl
    {
        static LayoutItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayoutItem), new FrameworkPropertyMetadata(typeof(LayoutItem)));
        }

        public static readonly DependencyProperty LabelProperty = Dp.Register<LayoutItem, object>("Label", null, (d, e) => ((LayoutItem)d).Header = e.NewValue);
        public static readonly DependencyProperty LabelPositionProperty = Dp.Register<LayoutItem, LayoutItemLabelPosition>("LabelPosition");

        public object Label { get { return GetValue(LabelProperty); } set { SetValue(LabelProperty, value); } }
        public LayoutItemLabelPosition LabelPosition { get { return (LayoutItemLabelPosition)GetValue(LabelPositionProperty); } set { SetValue(LabelPositionProperty, value); } }
    }

    /// <summary>An empty item that takes up space.</summary>
    public class EmptySpaceItem : FrameworkElement
    {
    }
}
