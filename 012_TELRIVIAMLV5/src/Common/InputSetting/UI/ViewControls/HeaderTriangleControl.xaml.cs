/*
 * Draws a Triangle input item as the shape element shpTriangle on a parent Canvas and keeps it
 * matched to that item. The constructor binds the item, subscribes to its PropertyChanged event
 * and runs ShowAll, which applies dash pattern, rotation, z-index and fill, then sizes canvas1 to
 * the item. SetBorderParameter picks the fill colour and stroke thickness, then hands off to
 * SetPoint. SetPoint rebuilds the triangle geometry and insets the corners when a border is drawn.
 * OnRender paints that same geometry with BorderBrush beneath the control's children. Dispose
 * detaches from the canvas and the event and clears both fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Converters;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using Triangle = TELRIVIA.MLV5.Common.Input.Data.Triangle;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// 【HeaderTriangleControl】WPFユーザコントロールクラスのインターフェース定義
    /// </summary>
    public partial class HeaderTriangleControl : HeaderSelectionShapeBase, IInputViewControl
    {
        #region Fields

        /// <summary>保持コントロール(親コントロール)</summary>
        private Canvas m_oCanvas;

        /// <summary>入力項目設定オブジェクト</summary>
        private Triangle m_oInputObject;
        #endregion

        #region Constructors

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="oCanvas"></param>
        public HeaderTriangleControl(Canvas oCanvas, InputObject oInputObject) : base(oCanvas)
        {

            InitializeComponent();

            m_oCanvas = oCanvas;

            // The caller must pass a Triangle: any other type gives null here, and the
            // subscription two lines down dereferences the field without a check.
            m_oInputObject = oInputObject as Triangle;
            this.DataContext = m_oInputObject;

            m_oInputObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.PropertyChanged);

            ShowAll();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gives the base class the item's rotation, or Rotation0 once Dispose has cleared the
        /// item.
        /// </summary>
        public override EnumRotation ShapeRotation
        {
            get
            {
                if (m_oInputObject != null)
                {
                    return m_oInputObject.Rotation;
                }
                return EnumRotation.Rotation0;
            }
        }

        /// <summary>
        /// The box comes from the item's Rotated* values rather than X, Y, Width and Height; after
        /// Dispose it is Rect.Empty.
        /// </summary>
        public override Rect GetRect()
        {
            if (m_oInputObject == null)
            {
                return Rect.Empty;
            }

            return new Rect(m_oInputObject.RotatedLeft, m_oInputObject.RotatedTop, m_oInputObject.RotatedWidth, m_oInputObject.RotatedHeight);
        }
        #endregion

        #region Operations

        #region ShowControl
        /// <summary>
        /// 描画
        /// </summary>
        private void ShowAll()
        {
            if (m_oInputObject == null)
            {
                // 入力項目を取得できない場合は非表示設定に
                this.Visibility = Visibility.Collapsed;
                return;
            }
            ShowLine();
            ShowRotation();
            this.SetZOrder();
            this.SetBorderParameter();
            this.CanMouseOperation = m_oInputObject.CanMouseOperation;
            // canvas1 is sized only here. A later Width or Height change rebuilds the geometry
            // through SetBorderParameter but leaves canvas1 at its first size.
            canvas1.Width = m_oInputObject.Width;
            canvas1.Height = m_oInputObject.Height;
            canvas1.VerticalAlignment = VerticalAlignment.Top;
            canvas1.HorizontalAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// 描画(線種)
        /// </summary>
        private void ShowLine()
        {
            // WPF measures dash entries in multiples of StrokeThickness, so with factor 1.0 Dot
            // gives dash and gap each one stroke-width long. ChainDouble repeats dash 4, then two
            // dots of 1, each followed by a gap of 1.5. Solid and unknown types clear the array.
            double factor = Const.LineOnePoint;  // ラインピッチ

            switch (m_oInputObject.LineType)
            {
                case EnumLineType.Solid:
                    shpTriangle.StrokeDashArray = null;
                    break;
                case EnumLineType.Dot:
                    shpTriangle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 1), (factor * 1)
                    };
                    break;
                case EnumLineType.Dash:
                    shpTriangle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 2), (factor * 1)
                    };
                    break;
                case EnumLineType.Chain:
                    shpTriangle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 4), (factor * 1.5), (factor * 1), (factor * 1.5)
                    };
                    break;
                case EnumLineType.ChainDouble:
                    shpTriangle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 4), (factor * 1.5), (factor * 1), (factor * 1.5), (factor * 1), (factor * 1.5)
                    };
                    break;
                default:
                    shpTriangle.StrokeDashArray = null;
                    break;
            }
        }

        /// <summary>
        /// 回転処理
        /// </summary>
        private void ShowRotation()
        {
            // A positive RotateTransform angle turns clockwise in WPF, so Rotation90 becomes 270
            // degrees and Rotation270 becomes 90 degrees; unknown values fall back to no rotation.
            // The transform is set before the enum is passed to UpdateRotation.
            switch (m_oInputObject.Rotation)
            {
                case EnumRotation.Rotation0:
                    RenderTransform = new RotateTransform(0);
                    break;
                case EnumRotation.Rotation90:
                    RenderTransform = new RotateTransform(270);
                    break;
                case EnumRotation.Rotation180:
                    RenderTransform = new RotateTransform(180);
                    break;
                case EnumRotation.Rotation270:
                    RenderTransform = new RotateTransform(90);
                    break;
                default:
                    RenderTransform = new RotateTransform(0);
                    break;
            }

            // 描画を更新
            UpdateRotation(m_oInputObject.Rotation);
        }

        /// <summary>
        /// Z-Order設定
        /// </summary>
        private void SetZOrder()
        {
            Canvas.SetZIndex(this, m_oInputObject.ZOrder);
        }

        /// <summary>
        /// 枠線情報設定
        /// </summary>
        private void SetBorderParameter()
        {
            SolidColorBrush setBrush = new SolidColorBrush();

            // Compares the border with half of each side. Example: Width 40, Height 20 and
            // BorderThickness 10 give 10 >= 10, so the fill is LineColor, the stroke is 0, and
            // SetPoint uses the plain triangle. BorderThickness 4 keeps the Fill colour and a
            // 4-unit stroke.
            if (m_oInputObject.BorderThickness >= (m_oInputObject.Height / 2) || m_oInputObject.BorderThickness >= (m_oInputObject.Width / 2))
            {
                // 半径以上の枠線は考慮しない
                setBrush.Color = m_oInputObject.LineColor;
                shpTriangle.StrokeThickness = 0;
            }
            else
            {
                setBrush.Color = m_oInputObject.Fill;
                shpTriangle.StrokeThickness = m_oInputObject.BorderThickness;
            }
            // StrokeThickness must be set before SetPoint runs, because SetPoint chooses between
            // the plain and the inset outline by reading shpTriangle.StrokeThickness.
            shpTriangle.Fill = setBrush;

            // 位置再計算
            SetPoint();
        }
        /// <summary>
        /// Builds an isosceles triangle in item-local coordinates, with its apex at top centre and
        /// its base along the bottom edge. Example: Width 100 and Height 80 give the points (50,0),
        /// (0,80) and (100,80). Only center.X is used.
        /// </summary>
        private void SetPoint()
        {
            Point center = new Point((m_oInputObject.Width/2), (m_oInputObject.Height/2));

            // 座標設定
            // 三角形をPathFigureで作る
            PathFigure myPathFigure = new PathFigure();
            myPathFigure.IsClosed = true;
            myPathFigure.StartPoint = new Point(center.X, 0);
            myPathFigure.Segments.Add(new LineSegment(new Point((0), m_oInputObject.Height), true));
            myPathFigure.Segments.Add(new LineSegment(new Point(m_oInputObject.Width, m_oInputObject.Height), true));
            PathGeometry myPathGeometry_1 = new PathGeometry();
            myPathGeometry_1.Figures.Add(myPathFigure);

            // With no stroke the outer triangle figure goes into the displayed geometry unchanged.
            PathGeometry myPathGeometry_2 = new PathGeometry();
            if (shpTriangle.StrokeThickness == 0)
            {
                // 枠線なし
                myPathGeometry_2.Figures.Add(myPathFigure);
            }
            else
            {
                // 枠線ありの場合
                // 三角形の枠線を別で作る

                var pen = new Pen(BorderBrush, m_oInputObject.BorderThickness);
                // GetRenderBounds includes the pen width and the corner joins, so penRectWidth and
                // penRectHeight are how far the stroked outline spills past Width and Height in
                // total.
                var penRect = myPathGeometry_1.GetRenderBounds(pen);
                double penRectWidth = penRect.Size.Width - m_oInputObject.Width;
                double penRectHeight = penRect.Size.Height - m_oInputObject.Height;

                // 座標補正用
                // 左下
                Point conv_p2 = new Point(-penRect.X, m_oInputObject.Height - m_oInputObject.BorderThickness/2);
                // 右下
                Point conv_p3 = new Point(m_oInputObject.Width - penRectWidth/2, m_oInputObject.Height - m_oInputObject.BorderThickness/2);
                // 上
                Point conv_p4 = new Point(center.X, penRectHeight - m_oInputObject.BorderThickness/2);

                // The inset figure runs apex, bottom-left, bottom-right, like the outer one. The
                // base corners move up by half the thickness. The left corner moves right by the
                // left spill (-penRect.X) and the right corner moves left by half the horizontal
                // spill. The apex moves down to penRectHeight minus half the thickness. Example:
                // Height 80 and BorderThickness 4 put both base corners at y 78.
                PathFigure myPathFigureOut = new PathFigure();
                myPathFigureOut.IsClosed = true;
                myPathFigureOut.StartPoint = new Point(conv_p4.X, conv_p4.Y);
                myPathFigureOut.Segments.Add(new LineSegment(new Point(conv_p2.X, conv_p2.Y), true));
                myPathFigureOut.Segments.Add(new LineSegment(new Point(conv_p3.X, conv_p3.Y), true));
                myPathGeometry_2.Figures.Add(myPathFigureOut);

            }
            // Each call replaces Data with a fresh geometry built from the current size and
            // border.
            shpTriangle.Data = myPathGeometry_2;

        }

        /// <summary>
        /// A control's own drawing lies beneath its visual children. This override therefore fills
        /// and strokes shpTriangle.Data with BorderBrush behind the shape, using a pen as wide as
        /// the current StrokeThickness, which is 0 when the border is suppressed.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            Pen myPen = new Pen(BorderBrush, shpTriangle.StrokeThickness);
            dc.DrawGeometry(BorderBrush, myPen, shpTriangle.Data);
            base.OnRender(dc);
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// 再描画通知
        /// </summary>
        private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each case re-runs only the step that reads the changed property. X, Y, Width and
            // Height rebuild the geometry through SetBorderParameter, and the Rotated* names need
            // no work here.
            switch (e.PropertyName)
            {
                case "LineType":
                    this.ShowLine();
                    break;
                case "X":
                case "Y":
                case "Width":
                case "Height":
                    SetBorderParameter();
                    break;
                case "Rotation":
                    this.ShowRotation();
                    break;
                case "ZOrder":
                    this.SetZOrder();
                    break;
                case "RotatedLeft":
                case "RotatedTop":
                case "RotatedWidth":
                case "RotatedHeight":
                    break;
                case "CanMouseOperation":
                    this.CanMouseOperation = m_oInputObject.CanMouseOperation;
                    break;
                case "BorderThickness":
                case "LineColor":
                case "Fill":
                    SetBorderParameter();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region IInputViewControl

        // 親

        public bool IsHead
        {
            get { return true; }  // IInputViewControl用設定
        }

        // メイン項目

        public bool IsMain
        {
            get { return true; }  // IInputViewControl用設定
        }

        /// <summary>
        /// 入力オブジェクト
        /// </summary>
        public InputObject InputObject
        {
            get { return m_oInputObject; }  // IInputViewControl用設定
        }

        /// <summary>
        /// ビューアーを破棄する。
        /// </summary>
        public void Dispose()
        {
            // The handler is detached while m_oInputObject is still set, and the fields are
            // cleared last, so ShapeRotation and GetRect return their fallbacks afterwards.
            if (m_oCanvas != null)
            {
                if (m_oCanvas.Children.Contains(this) == true)
                {
                    m_oCanvas.Children.Remove(this);
                }
            }

            if (m_oInputObject != null)
            {
                // A new delegate over the same target and method compares equal to the one added
                // in the constructor, so this removes that subscription.
                m_oInputObject.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.PropertyChanged);  // IInputViewControl用設定
            }

            m_oCanvas = null;

            m_oInputObject = null;
        }

        #endregion
        #endregion
        private class Const
        {
            /// <summary>
            /// The float literal 1.0f converts exactly to 1.0, the unit by which every dash length
            /// is scaled.
            /// </summary>
            internal const double LineOnePoint = 1.0f;  // ラインピッチ 1pt設定
        }
    }
}
