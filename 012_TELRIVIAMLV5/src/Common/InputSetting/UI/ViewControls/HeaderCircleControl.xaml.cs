/*
 * Draws a Circle input item as the shape element shpCircle on a parent Canvas and keeps it in step
 * with that item. The constructor takes the item as DataContext, subscribes to its PropertyChanged
 * event and runs ShowAll. ShowAll applies the dash pattern, rotation, z-index, border and fill,
 * and the mouse-operation flag from the item. Later change notifications re-run only the step tied
 * to the changed property. Dispose takes the control off the canvas, unsubscribes and clears both
 * fields, after which ShapeRotation and GetRect return their fallback values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using Circle = TELRIVIA.MLV5.Common.Input.Data.Circle;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// 【HeaderCircleControl】WPFユーザコントロールクラスのインターフェース定義
    /// </summary>
    public partial class HeaderCircleControl : HeaderSelectionShapeBase, IInputViewControl
    {
        #region Fields
        /// <summary>保持コントロール(親コントロール)</summary>
        private Canvas m_oCanvas;

        /// <summary>入力項目設定オブジェクト</summary>
        private Circle m_oInputObject;
        #endregion

        #region Constructors

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="oCanvas"></param>
        public HeaderCircleControl(Canvas oCanvas, InputObject oInputObject) : base(oCanvas)
        {
          
            InitializeComponent();

            m_oCanvas = oCanvas;

            // The caller must pass a Circle: any other type gives null here, and the subscription
            // two lines down dereferences the field without a check.
            m_oInputObject = oInputObject as Circle;
            this.DataContext = m_oInputObject;

            // While subscribed, the item holds a reference to this control, until Dispose removes
            // the handler.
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
                if( m_oInputObject != null)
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
            if(m_oInputObject == null)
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
            if (m_oInputObject == null )
            {
                // 入力項目を取得できない場合は非表示設定に
                this.Visibility = Visibility.Collapsed;
                return;
            }
            // ShowLine, ShowRotation, SetZOrder and SetBorderParameter read the item with no null
            // check of their own and rely on the guard above.
            ShowLine();
            ShowRotation();
            this.SetZOrder();
            this.SetBorderParameter();
            this.CanMouseOperation = m_oInputObject.CanMouseOperation;
        }

        /// <summary>
        /// 描画(線種)
        /// </summary>
        private void ShowLine()
        {
            // WPF measures dash entries in multiples of StrokeThickness, so with factor 1.0 Dot
            // gives dash and gap each one stroke-width long. Chain repeats dash 4, gap 1.5, dot 1,
            // gap 1.5. Solid and unknown types clear the array for a continuous line.
            double factor = Const.LineOnePoint;  // ラインピッチ

            switch (m_oInputObject.LineType)
            {
                case EnumLineType.Solid:
                    shpCircle.StrokeDashArray = null;
                    break;
                case EnumLineType.Dot:
                    shpCircle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 1), (factor * 1)
                    };
                    break;
                case EnumLineType.Dash:
                    shpCircle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 2), (factor * 1)
                    };
                    break;
                case EnumLineType.Chain:
                    shpCircle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 4), (factor * 1.5), (factor * 1), (factor * 1.5)
                    };
                    break;
                case EnumLineType.ChainDouble:
                    shpCircle.StrokeDashArray = new DoubleCollection()
                    {
                        (factor * 4), (factor * 1.5), (factor * 1), (factor * 1.5), (factor * 1), (factor * 1.5)
                    };
                    break;
                default:
                    shpCircle.StrokeDashArray = null;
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
            // BorderThickness 10 give 10 >= 10, so the shape is filled with LineColor and has no
            // stroke. BorderThickness 4 keeps the Fill colour and a 4-unit stroke.
            if(m_oInputObject.BorderThickness >= (m_oInputObject.Height / 2) || m_oInputObject.BorderThickness >= (m_oInputObject.Width / 2))
            {
                // 半径以上の枠線は考慮しない
                setBrush.Color = m_oInputObject.LineColor;
                shpCircle.StrokeThickness = 0;
            }
            else
            {
                setBrush.Color = m_oInputObject.Fill;
                shpCircle.StrokeThickness = m_oInputObject.BorderThickness;
            }
            // A new brush is built on each call, so the fill colour follows whichever branch ran.
            shpCircle.Fill = setBrush;
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// 再描画通知
        /// </summary>
        private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each case re-runs only the step that reads the changed property. X and Y also re-run
            // SetBorderParameter, and the Rotated* names need no work here.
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
