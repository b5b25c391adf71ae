using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 相対位置指定用 Adorner クラス
    /// </summary>
    public class RelativePositionGeometryAdorner : Adorner
    {
        #region クラス定数
        /// <summary>定数用クラス</summary>
        private static class Const
        {
            /// <summary>線幅</summary>
            public struct Thickness
            {
                /// <summary>下線</summary>
                public const int UnderLine = 2;
                /// <summary>矢印線</summary>
                public const int ArrowLine = 3;
                /// <summary>三角</summary>
                public const double Triangle = 1.5d;
                /// <summary>三角補正値</summary>
                public const double TriangleCorrect = 0.5d;
            }
        }
        #endregion

        #region フィールド
        /// <summary>対象となるオブジェクト</summary>
        private DesignObject m_oTargetObject = null;

        /// <summary>下敷きとなるバーコードオブジェクト</summary>
        private DesignObject m_oUnderlyingObject = null;

        /// <summary>印字回転</summary>
        private EnumRotation m_eShapeRotation;

        /// <summary>DPm</summary>
        private double m_nDpm = 0;

        /// <summary>拡大率</summary>
        private double m_nScale = 1.0d;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oAdornedElement">親要素</param>
        public RelativePositionGeometryAdorner(UIElement oAdornedElement)
            : base(oAdornedElement)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 相対位置表示（再表示）
        /// </summary>
        public void Show()
        {
            // 描画
            this.InvalidateVisual();
        }

        /// <summary>
        /// 相対位置表示
        /// </summary>
        /// <param name="oTargetObject">自オブジェクト</param>
        /// <param name="oUnderlyingObject">対オブジェクト</param>
        /// <param name="eShapeRotation">印字回転</param>
        /// <param name="nDpm">DPm</param>
        /// <param name="nScale">スケール</param>
        public void Show(DesignObject oTargetObject, DesignObject oUnderlyingObject, EnumRotation eShapeRotation, double nDpm, double nScale)
        {
            m_oTargetObject = oTargetObject;
            m_oUnderlyingObject = oUnderlyingObject;
            m_eShapeRotation = eShapeRotation;
            m_nDpm = nDpm;
            m_nScale = nScale;

            // 描画
            this.InvalidateVisual();
        }
        #endregion

        #region プロテクトメソッド
        /// <summary>
        /// レンダリング
        /// </summary>
        /// <param name="drawingContext">描画内容</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // ベース
            base.OnRender(drawingContext);

            // スケール 0 or 設定値不正
            if (m_nScale <= 0)
            {
                // 描画しない
                return;
            }

            // 下線の座標取得
            System.Windows.Point oUnderStart, oUnderEnd;
            GetUnderlinePoint(out oUnderStart, out oUnderEnd);

            // ペン作成：間隔指定
            Pen oUnderPen = new Pen(Brushes.Red, Const.Thickness.UnderLine / m_nScale);
            oUnderPen.DashStyle = DashStyles.Dot;

            // 下線描画
            drawingContext.DrawLine(oUnderPen, oUnderStart, oUnderEnd);

            // 矢印の座標取得
            System.Windows.Point oArrowStart, oArrowEnd;
            GetArrowPoint(out oArrowStart, out oArrowEnd);

            // ペン作成
            Pen oArrowPen = new Pen(Brushes.Orange, Const.Thickness.ArrowLine / m_nScale);

            // 矢印描画
            drawingContext.DrawLine(oArrowPen, oArrowStart, oArrowEnd);

            // 矢印の三角
            StreamGeometry oTriangle;
            GetTriangle(oArrowEnd, out oTriangle);

            // ブラシ作成
            SolidColorBrush oBrush = new SolidColorBrush(Colors.Orange);

            // 三角描画
            drawingContext.DrawGeometry(oBrush, oArrowPen, oTriangle);
        }

        /// <summary>
        /// 下線の座標取得
        /// </summary>
        /// <remarks>下敷きかバーコードを想定した下線</remarks>
        /// <param name="oStartPoint">開始-外側余白を考慮</param>
        /// <param name="oEndPoint">終了-内側余白を考慮</param>
        private void GetUnderlinePoint(out System.Windows.Point oStartPoint, out System.Windows.Point oEndPoint)
        {
            // 開始
            double nDotX = 0.0d;
            // 終了
            double nDotX2 = 0.0d;
            // 開始
            double nDotY = 0.0d;
            // 終了
            double nDotY2 = 0.0d;

            switch (m_eShapeRotation)
            {
                // 正立
                case EnumRotation.Rotation0:
                    // 対オブジェクトより左にある
                    if (m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth < m_oTargetObject.X)
                    {
                        nDotX = -GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotX2 = GetPointX(0);
                    }
                    // 対オブジェクトより右にある
                    else if (m_oTargetObject.X < m_oUnderlyingObject.X)
                    {
                        nDotX = GetPointX(0);
                        nDotX2 = GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    // 対象オブジェクトの内側
                    else
                    {
                        nDotX = -GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotX2 = GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    nDotY = -GetPointY(m_oTargetObject.DistanceFromObject);
                    nDotY2 = -GetPointY(m_oTargetObject.DistanceFromObject);
                    break;
                // 右90度
                case EnumRotation.Rotation90:
                    // 対オブジェクトより上にある
                    if (m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth < m_oTargetObject.X)
                    {
                        nDotY = -GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotY2 = GetPointX(0);
                    }
                    // 対オブジェクトより下にある
                    else if (m_oTargetObject.X < m_oUnderlyingObject.X)
                    {
                        nDotY = GetPointX(0);
                        nDotY2 = GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    // 対象オブジェクトの内側
                    else
                    {
                        nDotY = -GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotY2 = GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    nDotX = GetPointY(m_oTargetObject.DistanceFromObject);
                    nDotX2 = GetPointY(m_oTargetObject.DistanceFromObject);
                    break;
                // 右180度
                case EnumRotation.Rotation180:
                    // 対オブジェクトより右にある
                    if (m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth < m_oTargetObject.X)
                    {
                        nDotX = GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotX2 = -GetPointX(0);
                    }
                    // 対オブジェクトより左にある
                    else if (m_oTargetObject.X < m_oUnderlyingObject.X)
                    {
                        nDotX = -GetPointX(0);
                        nDotX2 = -GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    // 対象オブジェクトの内側
                    else
                    {
                        nDotX = GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotX2 = -GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    nDotY = GetPointY(m_oTargetObject.DistanceFromObject);
                    nDotY2 = GetPointY(m_oTargetObject.DistanceFromObject);
                    break;
                // 右270度
                case EnumRotation.Rotation270:
                    // 対オブジェクトより下にある
                    if (m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth < m_oTargetObject.X)
                    {
                        nDotY = GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotY2 = -GetPointX(0);
                    }
                    // 対オブジェクトより上にある
                    else if (m_oTargetObject.X < m_oUnderlyingObject.X)
                    {
                        nDotY = -GetPointX(0);
                        nDotY2 = -GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    // 対象オブジェクトの内側
                    else
                    {
                        nDotY = GetPointX(m_oTargetObject.X - m_oUnderlyingObject.X);
                        nDotY2 = -GetPointX(m_oUnderlyingObject.X + m_oUnderlyingObject.AreaShapeWidth - m_oTargetObject.X);
                    }
                    nDotX = -GetPointY(m_oTargetObject.DistanceFromObject);
                    nDotX2 = -GetPointY(m_oTargetObject.DistanceFromObject);
                    break;
                // それ以外(ありえない)
                default:
                    nDotX = 0.0d;
                    nDotX2 = 0.0d;
                    nDotY = 0.0d;
                    nDotY2 = 0.0d;
                    break;
            }

            // 開始
            oStartPoint = new System.Windows.Point(nDotX, nDotY);
            // 終了
            oEndPoint = new System.Windows.Point(nDotX2, nDotY2);
        }

        /// <summary>
        /// 矢印の座標取得
        /// </summary>
        /// <remarks>上限・下限を想定した矢印</remarks>
        /// <param name="oStartPoint">開始-外側余白を考慮</param>
        /// <param name="oEndPoint">終了-内側余白を考慮</param>
        private void GetArrowPoint(out System.Windows.Point oStartPoint, out System.Windows.Point oEndPoint)
        {
            // 開始
            double nDotX = 0.0d;
            // 終了
            double nDotX2 = 0.0d;
            // 開始
            double nDotY = 0.0d;
            // 終了
            double nDotY2 = 0.0d;

            // 余白ぶん（2pt）下線の間に入ってほしくない
            double nFromObjectMargin = 2.0d / m_nScale;

            switch (m_eShapeRotation)
            {
                // 正立
                case EnumRotation.Rotation0:
                    // 指定値
                    nDotX = GetPointX(0);
                    // 指定値
                    nDotX2 = GetPointX(0);
                    // 自オブジェクト
                    nDotY = GetPointY(0);
                    // 対オブジェクト
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        nDotY2 = -(GetPointY(m_oTargetObject.DistanceFromObject) + nFromObjectMargin);
                    }
                    else
                    {
                        // 下側
                        nDotY2 = -(GetPointY(m_oTargetObject.DistanceFromObject) - nFromObjectMargin);
                    }
                    break;
                // 右90度
                case EnumRotation.Rotation90:
                    // 自オブジェクト
                    nDotY = GetPointX(0);
                    // 対オブジェクト
                    nDotY2 = GetPointX(0);
                    // 指定値
                    nDotX = GetPointY(0);
                    // 指定値
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        nDotX2 = GetPointX(m_oTargetObject.DistanceFromObject) + nFromObjectMargin;
                    }
                    else
                    {
                        // 下側
                        nDotX2 = GetPointX(m_oTargetObject.DistanceFromObject) - nFromObjectMargin;
                    }
                    break;
                // 右180度
                case EnumRotation.Rotation180:
                    // 指定値
                    nDotX = -GetPointX(0);
                    // 指定値
                    nDotX2 = -GetPointX(0);
                    // 自オブジェクト
                    nDotY = -GetPointY(0);
                    // 対オブジェクト
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        nDotY2 = GetPointY(m_oTargetObject.DistanceFromObject) + nFromObjectMargin;
                    }
                    else
                    {
                        // 下側
                        nDotY2 = GetPointY(m_oTargetObject.DistanceFromObject) - nFromObjectMargin;
                    }
                    break;
                // 右270度
                case EnumRotation.Rotation270:
                    // 自オブジェクト
                    nDotY = GetPointX(0);
                    // 対オブジェクト
                    nDotY2 = GetPointX(0);
                    // 指定値
                    nDotX = GetPointY(0);
                    // 対オブジェクト
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        nDotX2 = -(GetPointX(m_oTargetObject.DistanceFromObject) + nFromObjectMargin);
                    }
                    else
                    {
                        // 下側
                        nDotX2 = -(GetPointX(m_oTargetObject.DistanceFromObject) - nFromObjectMargin);
                    }
                    break;
                // それ以外(ありえない)
                default:
                    nDotX = 0.0d;
                    nDotX2 = 0.0d;
                    nDotY = 0.0d;
                    nDotY2 = 0.0d;
                    break;
            }

            // 開始
            oStartPoint = new System.Windows.Point(nDotX, nDotY);
            // 終了
            oEndPoint = new System.Windows.Point(nDotX2, nDotY2);
        }

        /// <summary>
        /// 矢印の三角を描画するためのゲオメトリを取得
        /// </summary>
        /// <param name="oTriangleTop">三角の頂点</param>
        /// <param name="oTriangle">三角ゲオメトリ</param>
        private void GetTriangle(System.Windows.Point oTriangleTop, out StreamGeometry oTriangle)
        {
            // 初期化
            oTriangle = new StreamGeometry();

            System.Windows.Point oStartP, oEndP;

            double nDotX = 1.0d;
            double nDotY = 2.0d;

            switch (m_eShapeRotation)
            {
                // 正立
                case EnumRotation.Rotation0:
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        oStartP = new System.Windows.Point(oTriangleTop.X - nDotX, oTriangleTop.Y - nDotY);
                        oEndP = new System.Windows.Point(oTriangleTop.X + nDotX, oTriangleTop.Y - nDotY);
                    }
                    else
                    {
                        // 下側
                        oStartP = new System.Windows.Point(oTriangleTop.X - nDotX, oTriangleTop.Y + nDotY);
                        oEndP = new System.Windows.Point(oTriangleTop.X + nDotX, oTriangleTop.Y + nDotY);
                    }
                    break;
                // 右90度
                case EnumRotation.Rotation90:
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        oStartP = new System.Windows.Point(oTriangleTop.X + nDotY, oTriangleTop.Y - nDotX);
                        oEndP = new System.Windows.Point(oTriangleTop.X + nDotY, oTriangleTop.Y + nDotX);
                    }
                    else
                    {
                        // 下側
                        oStartP = new System.Windows.Point(oTriangleTop.X - nDotY, oTriangleTop.Y - nDotX);
                        oEndP = new System.Windows.Point(oTriangleTop.X - nDotY, oTriangleTop.Y + nDotX);
                    }
                    break;
                // 右180度
                case EnumRotation.Rotation180:
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        oStartP = new System.Windows.Point(oTriangleTop.X + nDotX, oTriangleTop.Y + nDotY);
                        oEndP = new System.Windows.Point(oTriangleTop.X - nDotX, oTriangleTop.Y + nDotY);
                    }
                    else
                    {
                        // 下側
                        oStartP = new System.Windows.Point(oTriangleTop.X + nDotX, oTriangleTop.Y - nDotY);
                        oEndP = new System.Windows.Point(oTriangleTop.X - nDotX, oTriangleTop.Y - nDotY);
                    }
                    break;
                // 右270度
                case EnumRotation.Rotation270:
                    if (m_oTargetObject.DistanceFromObject < 0)
                    {
                        // 上側
                        oStartP = new System.Windows.Point(oTriangleTop.X - nDotY, oTriangleTop.Y - nDotX);
                        oEndP = new System.Windows.Point(oTriangleTop.X - nDotY, oTriangleTop.Y + nDotX);
                    }
                    else
                    {
                        // 下側
                        oStartP = new System.Windows.Point(oTriangleTop.X + nDotY, oTriangleTop.Y - nDotX);
                        oEndP = new System.Windows.Point(oTriangleTop.X + nDotY, oTriangleTop.Y + nDotX);
                    }
                    break;
                // それ以外(ありえない)
                default:
                    oStartP = new System.Windows.Point(oTriangleTop.X, oTriangleTop.Y);
                    oEndP = new System.Windows.Point(oTriangleTop.X, oTriangleTop.Y);
                    break;
            }

            using (StreamGeometryContext context = oTriangle.Open())
            {
                // 開始
                context.BeginFigure(oTriangleTop, true, true);		//最初の点をFigureとして扱う
                context.LineTo(oStartP, true, false);					//２点目
                context.LineTo(oEndP, true, false);					//３点目

                // 終了
                context.Close();
            }
        }

        /// <summary>
        /// X座標を取得
        /// </summary>
        /// <param name="nDotX">ドット</param>
        /// <returns>ポイント</returns>
        private double GetPointX(int nDotX)
        {
            return Library.DotToPoint(m_nDpm, nDotX, LibImage.DpiX);
        }

        /// <summary>
        /// Y座標を取得
        /// </summary>
        /// <param name="nDotY">ドット</param>
        /// <returns>ポイント</returns>
        private double GetPointY(int nDotY)
        {
            return Library.DotToPoint(m_nDpm, nDotY, LibImage.DpiY);
        }
        #endregion
    }
}
