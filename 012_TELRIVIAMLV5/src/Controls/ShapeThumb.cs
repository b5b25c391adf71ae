using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 図形の選択枠のハンドル。
    /// A thumb drawn as one Border filling it. The owners (ShapeAdorner, the free line's end
    /// handles, the header line's end handles) set the handle's size and cursor on the thumb and
    /// its colours and frame width through Border.
    /// </summary>
    public class ShapeThumb : Thumb
    {
        private readonly Border m_oBorder;

        public ShapeThumb()
        {
            m_oBorder = new Border
            {
                Background = Brushes.White,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1.0),
                SnapsToDevicePixels = true,
            };

            // The template hands out the one Border, so the properties set on Border are drawn.
            FrameworkElementFactory oFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            oFactory.SetValue(ContentPresenter.ContentProperty, m_oBorder);
            this.Template = new ControlTemplate(typeof(ShapeThumb)) { VisualTree = oFactory };
        }

        /// <summary>ハンドルの描画（背景、枠線の色と幅）</summary>
        public Border Border
        {
            get { return m_oBorder; }
        }
    }
}
