/*
 * Shows one line object on a design sheet, either as a straight line that uses the base shape's
 * handles, adorners and rotation, or as a Free line whose two ends are dragged with thumbs on
 * canvas1. Show is the central redraw: it picks colours for the device type, draws through
 * ctlBaseContent, rebuilds the overlays and sizes the canvas, and it runs on placement, refresh,
 * printer change and data property changes. Overlays are extra LineShape copies that share this
 * shape's view model and are built with EnumEffectType.Red, so those copies never build overlays
 * of their own. For Free lines, DragStarted, HandleStart or HandleEnd, and DragCompleted must run
 * in that order: end-point updates stay disabled while a preview frame is drawn, then
 * ResizeFreeLine commits the move. GetPrintUIElement builds a temporary shape and lifts its canvas
 * into a transformed Grid for printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Effects;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// LineShape.xaml の相互作用ロジック
    /// </summary>
    public partial class LineShape : AreaShapeBase, IDisposable
    {
        //オブジェクトの色
        private Color m_oColor;

        //ハイライト用
        private bool m_bReverse;

        //フリー線用オブジェクト始点変形
        private ShapeThumb m_oFreeStartPos = null;
        //フリー線用オブジェクト終点変形
        private ShapeThumb m_oFreeEndPos = null;

        //リサイズ時フレームアドーナー
        private bool m_bAddResizingAdorner = false;
        //リサイズ時フレームアドーナー
        private FrameAdorner m_oResizingAdorner = null;

        //移動時フレームアドーナー
        private bool m_bAddMovingAdorner = false;
        //移動時フレームアドーナー
        private FrameAdorner m_oMovingAdorner = null;

        //オーバーレー赤用
        private LineShape m_oRedLine = null;

        //オーバーレー赤用
        private LineShape m_oRedErrorLine = null;

        /// <summary>
        /// Shared by every LineShape and created once in the static constructor, so no two
        /// instances run InitializeComponent at the same time.
        /// </summary>
        private static object m_oLockObject;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static LineShape()
        {
            // ロックオブジェクト生成
            m_oLockObject = new object();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oLineViewModel"></param>
        /// <param name="oViewModel"></param>
        public LineShape(LineViewModelBase oLineViewModel, DesignViewModelBase oViewModel, EnumEffectType oEffectType = EnumEffectType.None)
            : base(EnumShapeType.Line, oLineViewModel, oViewModel, oEffectType)
        {
            // XAML loading for all instances goes through the one static lock.
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            //ハイライト用
            this.m_bReverse = false;

            // Line shapes accept no dropped variable, may move horizontally and rotate, and use
            // the WidthOrHeight resize handle mode for the base adorner; Free lines use the two
            // thumbs below instead.
            this.CanDropVariable = false;

            this.CanMoveX = true;

            this.CanRotate = true;

            this.ResizeHandle = EnumResizeHandle.WidthOrHeight;

            //フリー線の終点変更用、最初に不可視にする
            m_oFreeStartPos = new ShapeThumb();
            // Both thumbs take no keyboard focus and start collapsed; only ShowSelectedAdorner
            // makes them visible, and only for Free lines.
            m_oFreeStartPos.Focusable = false;
            m_oFreeStartPos.Visibility = Visibility.Collapsed;
            // The start thumb previews through HandleStart; both thumbs share DragStarted and
            // DragCompleted, which tell them apart by sender.
            m_oFreeStartPos.DragDelta += HandleStart;
            m_oFreeStartPos.DragStarted += DragStarted;
            m_oFreeStartPos.DragCompleted += DragCompleted;
            // As children of canvas1 the thumbs are placed in the shape's local coordinates by
            // RenderFreeHandle.
            canvas1.Children.Add(m_oFreeStartPos);
            m_oFreeEndPos = new ShapeThumb();
            m_oFreeEndPos.Focusable = false;
            m_oFreeEndPos.Visibility = Visibility.Collapsed;
            m_oFreeEndPos.DragDelta += HandleEnd;
            m_oFreeEndPos.DragStarted += DragStarted;
            m_oFreeEndPos.DragCompleted += DragCompleted;
            canvas1.Children.Add(m_oFreeEndPos);
            // Show, OnPlaced and the Loaded handler all dereference LineColor, so a black default
            // is supplied when it is missing.
            if (ViewModel.MyData.LineColor == null)
            {
                ViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Black);
            }

            // Both adorners use the LineMoving frame kind and stay null outside edit mode.
            if (oLineViewModel.IsEditMode)
            {
                m_oMovingAdorner = new FrameAdorner(this, EnumFrameAdorner.LineMoving);
                m_oResizingAdorner = new FrameAdorner(this, EnumFrameAdorner.LineMoving);
            }
            // Show returns early while the data is inside BeginInit or the shape is not yet
            // placed.
            Show();

        }

        /// <summary>
        /// ViewModel
        /// </summary>
        public LineViewModelBase ViewModel
        {
            // Yields null whenever DataContext is not a LineViewModelBase.
            get { return (this.DataContext as LineViewModelBase); }
        }


        public override bool IsEnableObject
        {
            // When false, GetAreaShapeBrush returns null and Show hides the shape, or skips
            // drawing when no DrawGroup exists yet.
            get { return (ViewModel.IsEditMode || ViewModel.MyData.CanPreview); }
        }

        public bool IsEditing
        {
            // Reports true in every mode; it does not read IsEditMode.
            get { return true; }
        }

        /// <summary>
        /// フリー線の始点、終点のようにカーソルのハンドルをチェックする
        /// </summary>
        public override bool IsHandleMouseOver
        {
            get
            {
                // For Free lines only the two end thumbs count as handles; other directions defer
                // to the base handles.
                if (this.ViewModel.MyData.Direction == EnumDirection.Free)
                {
                    if (m_oFreeStartPos.IsMouseOver)
                    {
                        return (true);
                    }
                    if (m_oFreeEndPos.IsMouseOver)
                    {
                        return (true);
                    }
                    return (false);
                }
                return (base.IsHandleMouseOver);
            }
        }

        public override Rect PixelRectWithRotation
        {
            get
            {
                // The location offset, converted from dots to pixels, is subtracted from the
                // rotated base rectangle.
                Rect oRect = base.PixelRectWithRotation;

                oRect.X = oRect.X - GetPixelX(ViewModel.MyData.LocationOffsetX);
                oRect.Y = oRect.Y - GetPixelY(ViewModel.MyData.LocationOffsetY);

                return (oRect);
            }
        }

        /// <summary>
        /// Only forwards to the base property; the override exists so the setter stays protected.
        /// </summary>
        public override bool CanRotate
        {
            get
            {
                return (base.CanRotate);
            }
            protected set
            {
                base.CanRotate = value;
            }
        }

        public override Rect DrawingPixcelRect
        {
            get
            {
                Rect oRect = base.DrawingPixcelRect;
                // Non-Free lines keep the base rectangle. Otherwise the bounds of the drawing
                // group are used, e.g. a Free line drawn from (10,20) to (50,5) gives X=10, Y=5,
                // Width=40, Height=15.
                Line oObject = (ObjectData as Line);
                if (oObject is not null)
                {
                    if (oObject.Direction != EnumDirection.Free)
                    {
                        return (oRect);
                    }
                }

                // With no drawing yet, the base rectangle is the only size available.
                if (DrawGroup is null)
                { 
                    return (oRect);
                }

                oRect.X = DrawGroup.Bounds.X;
                oRect.Y = DrawGroup.Bounds.Y;
                oRect.Width = DrawGroup.Bounds.Width;
                oRect.Height = DrawGroup.Bounds.Height;

                return (oRect);
            }
        }

        /// <summary>
        /// 印刷用UIElementを取得する
        /// </summary>
        /// <param name="oDesignViewModel"></param>
        /// <param name="ObjectData"></param>
        /// <param name="bIsSheetRotated">用紙が回転対象か</param>
        /// <param name="bIsMirrorRotated">ミラーが回転対象か</param>
        /// <param name="oUI"></param>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Line ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // The temporary shape gets a fresh view model over the given data and is disposed when
            // the block ends; only its canvas1 is kept and handed out inside the Grid.
            using (LineShape oShape = new LineShape(new LineViewModelBase(ObjectData), oDesignViewModel))
            {
                //子要素部分のLeft,Top 0とさせて、covasの相対X座標を返して、子要素部分の位置指定する。          
                oShape.Place(new Point(0, 0), ObjectData.AreaShapeRect, ObjectData.Rotation);
                // Draws the line now that Place has given it a position, so Show no longer returns
                // early on IsPlaced.
                oShape.OnRefresh();
                // The print offset is read while the shape still has its full layout, before
                // canvas1 is moved out.
                oRelativeShapePlace = oShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                // 印刷時にオーバーレイを見えないようする。
                Grid myGrid = new Grid() { Height = oShape.Height, Width = oShape.Width };
                // BeginInit and EndInit bracket all changes to the grid, so it initialises once
                // with its child and transforms in place.
                myGrid.BeginInit();
                // Overlay copies held in ShapeContents are dropped so they don't print; only
                // canvas1 goes into the grid.
                oShape.ShapeContents.Clear();
                myGrid.Children.Add(oShape.canvas1);

                // オブジェクトの向きを変える。
                TransformGroup oLayoutTransformGrp = new TransformGroup();

                // The shape's own layout transform carries over, so the printed element keeps the
                // shape's orientation.
                if (oShape.LayoutTransform is not null)
                {
                    oLayoutTransformGrp.Children.Add(oShape.LayoutTransform);
                }

                //※角度があるとき(回転＋ミラー) 例：(13mmx7mm)Angle:0．ToPrinter:0 オブジェクト回転 90度
                myGrid.LayoutTransform = oLayoutTransformGrp;

                // Children apply in order: the shape's render transform, then the 180° sheet turn,
                // then the horizontal mirror. For example a point (x,y) becomes (-x,-y) after the
                // turn and (x,-y) after the mirror.
                TransformGroup oRenderTransformGrp = new TransformGroup();
                if (oShape.RenderTransform is not null)
                {
                    oRenderTransformGrp.Children.Add(oShape.RenderTransform);
                }
                if (bIsSheetRotated)
                {
                    oRenderTransformGrp.Children.Add(new RotateTransform(180.0));
                }
                if (bIsMirrorRotated)
                {
                    oRenderTransformGrp.Children.Add(new ScaleTransform(-1.0, 1.0));
                }
                myGrid.RenderTransform = oRenderTransformGrp;
                myGrid.EndInit();
                oUI = myGrid;
            }


        }

        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // 塗りつぶし描画切り罫線描画のみ
            ctlBaseContent.Clip = null;

            // 赤描画クリア
            HideRedOverlay();

            // 赤描画クリア
            HideRedErrorOverlay();


            // オーバーレイ更新

            Geometry oAreaGeometry;
            Geometry oOverlayGeometry;
            Geometry oRedOverlayGeometry;
            Geometry oRedErrorOverlayGeometry;
            Geometry oBlueOverlayGeometry;

            // Splits the shape's area into the content clip and the red, red-error and blue
            // overlay geometries; any of them may be null.
            GetOverlayClip(out oAreaGeometry, out oOverlayGeometry, out oRedOverlayGeometry, out oRedErrorOverlayGeometry, out oBlueOverlayGeometry);

            // A null area geometry removes clipping from the line content.
            ctlBaseContent.Clip = oAreaGeometry;

            // Only the primary shape draws overlays; overlay copies are built with
            // EnumEffectType.Red, which stops them from nesting overlays inside each other.
            if (m_oEffectType == EnumEffectType.None)
            {
                if (oRedOverlayGeometry is not null)
                {
                    // With no area geometry the whole red geometry is used; otherwise it is
                    // intersected with the area so the red part stays inside it.
                    if (oAreaGeometry is null)
                    {
                        //罫線更新時、オーバーレイ
                        ShowRedOverlay(oRedOverlayGeometry);
                    }
                    else
                    {
                        //デザイン時のみ
                        PathGeometry pathGeometry = Geometry.Combine(oAreaGeometry, oRedOverlayGeometry, GeometryCombineMode.Intersect, null);
                        ShowRedOverlay(pathGeometry);
                    }
                }

                // Same rule as the red overflow overlay, applied to the orange out-of-range
                // overlay.
                if (oRedErrorOverlayGeometry is not null)
                {
                    if (oAreaGeometry is null)
                    {
                        //罫線更新時、オーバーレイ
                        ShowRedErrorOverlay(oRedErrorOverlayGeometry);
                    }
                    else
                    {
                        //デザイン時のみ
                        PathGeometry pathGeometry = Geometry.Combine(oAreaGeometry, oRedErrorOverlayGeometry, GeometryCombineMode.Intersect, null);
                        ShowRedErrorOverlay(pathGeometry);
                    }
                }
            }

            // Printerの場合様
            if (this.ObjectViewModel.IsEditMode == false)
            {
                // Outside edit mode on colour printers, the whole shape is clipped to the blue
                // geometry.
                if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    this.Clip = oBlueOverlayGeometry;
                }
            }
            // バック選択時サイズ変更もしくは、Emphasis表示時にオーバーレイを描く。
            if (bBack)
            {
                // Draws the back-sheet overlay only when the caller asks for it; Show passes true
                // while a reverse state is set or was just cleared.
                ShowBackObjectsOverlay();
            }

            // バックレイヤーのオーバーレイにフロントの反転の部分をオーバーレイ
            if (bFrontReverse)
            {
                // Overlays the reversed front objects onto the back layer whenever the flag is
                // set.
                ShowFrontReverseObjects();

            }
        }

        /// <summary>
        /// 線画像取得
        /// </summary>
        /// <returns></returns>
        public override Brush GetAreaShapeBrush()
        {
            // A disabled object gives no brush; otherwise the brush paints the content's current
            // DrawingGroup.
            if (this.IsEnableObject == false)
            {
                return (null);
            }
            return (new DrawingBrush(DrawGroup));
        }

        public override DrawingGroup DrawGroup
        {
            get 
            {
                // The drawing group belongs to ctlBaseContent, which Show fills through
                // ctlBaseContent.Show.
                return (ctlBaseContent.DrawGroup);
            }
        }

        public override void ShowSelectedAdorner(double nScale, EnumRotation eRotation, EnumResizeHandle eHandle)
        {
            // For Free lines the base frame and the position adorner are hidden and the thumbs
            // take over.
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                HideSelectedAdorner();
                //実際値調整にされたImageShapeの画像位置領域調整の黄色枠非表示化対応
                base.HideRelativePositionGeometryAdorner();
                RenderFreeHandle(eHandle);
                // Detaching before any re-attach keeps at most one subscription per handler. With
                // handle mode None the start thumb is shown but can't be dragged, and the end
                // thumb keeps its previous visibility.
                m_oFreeStartPos.DragDelta -= HandleStart;
                m_oFreeStartPos.DragStarted -= DragStarted;
                m_oFreeStartPos.DragCompleted -= DragCompleted;
                m_oFreeStartPos.Visibility = Visibility.Visible;
                if (eHandle != EnumResizeHandle.None)
                {
                    m_oFreeEndPos.Visibility = Visibility.Visible;
                    m_oFreeStartPos.DragDelta += HandleStart;
                    m_oFreeStartPos.DragStarted += DragStarted;
                    m_oFreeStartPos.DragCompleted += DragCompleted;
                }
            }
            else
            {
                // Straight lines use the base adorner, and both Free thumbs are hidden.
                base.ShowSelectedAdorner(nScale, eRotation, eHandle);
                m_oFreeStartPos.Visibility = Visibility.Collapsed;
                m_oFreeEndPos.Visibility = Visibility.Collapsed;
            }
        }

        public override void HideSelectedAdorner()
        {
            // Thumbs are collapsed first so a Free line shows no handles even when the base has
            // none to hide.
            m_oFreeStartPos.Visibility = Visibility.Collapsed;
            m_oFreeEndPos.Visibility = Visibility.Collapsed;
            base.HideSelectedAdorner();
            base.HideRelativePositionGeometryAdorner();
        }

        public override void ShowMovingAdorner(Vector oVector, double nScale)
        {
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                // The moving adorner is added to the adorner layer once and flagged. Without a
                // layer nothing is drawn and the flag stays false, so the next call tries again.
                if (m_bAddMovingAdorner == false)
                {
                    AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this);
                    if (oAdornerLayer is not null)
                    {
                        oAdornerLayer.Add(m_oMovingAdorner);
                        m_bAddMovingAdorner = true;
                    }
                    else
                    {
                        return;
                    }
                }
                // The end point is added to the drag vector as an offset. For example a vector
                // (5,3) and an end at (40,-10) pixels give a frame from (5,3) to (45,-7).
                IntPoint oEndPoint = LineShapeContent.GetEndPoint(ViewModel.MyData);

                Point oSPoint = new Point(0, 0);
                Point oEPoint = new Point(0, 0);

                oSPoint.X = oVector.X;
                oSPoint.Y = oVector.Y;

                oEPoint.X = oVector.X + GetPixelX(oEndPoint.X);
                oEPoint.Y = oVector.Y + GetPixelY(oEndPoint.Y);

                m_oMovingAdorner.Show(oSPoint, oEPoint, nScale);
            }
            else
            {
                base.ShowMovingAdorner(oVector, nScale);
            }
        }

        public override void HideMovingAdorner()
        {
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                // The flag is cleared even when no layer is found, so a later show adds the
                // adorner again.
                if (m_bAddMovingAdorner)
                {
                    AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this);
                    if (oAdornerLayer is not null)
                    {
                        oAdornerLayer.Remove(m_oMovingAdorner);
                    }
                    m_bAddMovingAdorner = false;
                }
            }
            else
            {
                base.HideMovingAdorner();
            }
        }

        public override bool IsHitTest(Point oPoint, bool bSelectedArea = false)
        {
            // For Free lines oPoint is ignored: the current mouse position is hit-tested against
            // the drawn strokes in ctlBaseContent, or the mouse must be over an end thumb.
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                //DrawGroup子要素線毎のヒットテスト
                if (ctlBaseContent.InputHitTest(Mouse.GetPosition(ctlBaseContent)) is not null ||
                    IsHandleMouseOver) 
                { 
                    return (true);
                }
                return (false);
            }
            else
            {
                return (base.IsHitTest(oPoint, bSelectedArea));
            }
        }

        public override void MoveRotateCenter(IntPoint oCenterPoint, double nAngle)
        {
            // Straight lines rotate through the base; Free lines are moved so their bounding-rect
            // centre orbits oCenterPoint.
            if (ViewModel.MyData.Direction != EnumDirection.Free)
            {
                base.MoveRotateCenter(oCenterPoint, nAngle);
                return;
            }
            // WPF angles turn clockwise on a y-down screen. For example with centre (0,0), an old
            // centre (10,0) at 90° goes to (0,10), which moves X by -10 and Y by +10.
            RotateTransform oRotateTransform = new RotateTransform();
            oRotateTransform.Angle = nAngle;
            oRotateTransform.CenterX = oCenterPoint.X;
            oRotateTransform.CenterY = oCenterPoint.Y;
            Point oOldPoint = ViewModel.MyData.GetFreeLineRect().Center.ToPoint();
            Point oNewPoint = oRotateTransform.Transform(oOldPoint);
            // The offset between the new and old centres becomes an integer vector and is added to
            // the start point; the line's own orientation is changed afterwards by the
            // FreeLineRotate calls.
            IntVector vector = new IntVector(Point.Subtract(oNewPoint, oOldPoint));

            // 回転中
            // 移動で回転Centerを調べないように
            m_bRotating = true;
            // m_bRotating is held true only while X and Y change, so handlers reacting to the move
            // skip their rotation-centre logic.
            ObjectData.X += vector.X;
            ObjectData.Y += vector.Y;
            // 回転終了
            m_bRotating = false;

        }

        /// <summary>
        /// 回転を左90度回転
        /// フリー線の場合、始点P1, 中心Pc, 終点P2で回転する。
        /// P1,P2でlineが作られる。中心とP1, 中心とP2で回転後移動したlineが作られる。
        /// 中心とP1で回転した座標とP2で回転した座標の中点Pmを求める。
        /// 回転後の始点はP1+PmからPcを引いた座標に移動する。
        /// 終点はP2+PmからPcを引いた座標に移動する。
        /// </summary>
        /// <param name="oCenterPoint">回転Center座標</param>
        public override void RotateLeft90(IntPoint oCenterPoint)
        {
            // Any rotation request is ignored while CanRotate is false.
            if (this.CanRotate == false)
            {
                return;
            }
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                // 270° clockwise equals a 90° left turn: first the centre is moved, then the data
                // turns the line about its own centre.
                MoveRotateCenter(oCenterPoint, 270.0);
                ViewModel.MyData.FreeLineRotateLeft90();
            }
            else
            {
                base.RotateLeft90(oCenterPoint);
            }

        }

        /// <summary>
        /// 回転を右90度回転
        /// フリー線の場合、始点P1, 中心Pc, 終点P2で回転する。
        /// P1,P2でlineが作られる。中心とP1, 中心とP2で回転後移動したlineが作られる。
        /// 中心とP1で回転した座標とP2で回転した座標の中点Pmを求める。
        /// 回転後の始点はP1+PmからPcを引いた座標に移動する。
        /// 終点はP2+PmからPcを引いた座標に移動する。
        /// </summary>
        /// <param name="oCenterPoint">回転Center座標</param>
        public override void RotateRight90(IntPoint oCenterPoint)
        {
            if (this.CanRotate == false)
            {
                return;
            }
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                // 90° clockwise is a right turn: the centre moves first, then the line turns in
                // the data.
                MoveRotateCenter(oCenterPoint, 90.0);
                ViewModel.MyData.FreeLineRotateRight90();
            }
            else
            {
                base.RotateRight90(oCenterPoint);
            }
        }

        /// <summary>
        /// 回転を180度回転
        /// フリー線の場合、始点P1, 中心Pc, 終点P2で回転する。
        /// P1,P2でlineが作られる。中心とP1, 中心とP2で回転後移動したlineが作られる。
        /// 中心とP1で回転した座標とP2で回転した座標の中点Pmを求める。
        /// 回転後の始点はP1+PmからPcを引いた座標に移動する。
        /// 終点はP2+PmからPcを引いた座標に移動する。
        /// </summary>
        /// <param name="oCenterPoint">回転Center座標</param>
        public override void Rotate180(IntPoint oCenterPoint)
        {
            if (this.CanRotate == false)
            {
                return;
            }
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                // The centre is moved by a half turn, then the data reverses the line's direction.
                MoveRotateCenter(oCenterPoint, 180);
                ViewModel.MyData.FreeLineRotate180();
            }
            else
            {
                base.Rotate180(oCenterPoint);
            }

           
        }

        /// <summary>
        /// 赤 オーバーフローオーバーレイ描画
        /// </summary>
        /// <param name="oClip"></param>
        protected override void ShowRedOverlay(Geometry oClip)
        {
            // The red copy is created lazily over the same view model. ShowOverlay always calls
            // HideRedOverlay first, which disposes the copy, so each redraw builds a fresh copy;
            // later calls within one redraw only update the clip.
            if (m_oRedLine is null)
            {
                m_oRedLine = new LineShape(this.ViewModel, m_oViewModel, EnumEffectType.Red);
                m_oRedLine.Effect = new OverlayRedEffect(Colors.Red);
                m_oRedLine.InitializeOverlay();
                m_oRedLine.Show();
                ShapeContents.Add(m_oRedLine);
            }
            m_oRedLine.Clip = oClip;
            m_oRedLine.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 赤 範囲外エラーオーバーレイ描画3枚目
        /// </summary>
        /// <param name="oClip"></param>
        protected override void ShowRedErrorOverlay(Geometry oClip)
        {
            // Same lifecycle as the red copy, with an orange colour effect for out-of-range
            // errors.
            if (m_oRedErrorLine is null)
            {
                m_oRedErrorLine = new LineShape(this.ViewModel, m_oViewModel, EnumEffectType.Red);
                m_oRedErrorLine.Effect = new OverlayRedEffect(Colors.Orange);
                m_oRedErrorLine.InitializeOverlay();
                m_oRedErrorLine.Show();
                ShapeContents.Add(m_oRedErrorLine);
            }
            m_oRedErrorLine.Clip = oClip;
            m_oRedErrorLine.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 赤 オーバーレイ隠し
        /// </summary>
        protected override void HideRedOverlay()
        {
            // Removing and disposing the copy, rather than only collapsing it, means the next show
            // builds it again from current data.
            if (m_oRedLine is not null)
            {
                m_oRedLine.Visibility = Visibility.Collapsed;
                ShapeContents.Remove(m_oRedLine);
                m_oRedLine.Dispose();
                m_oRedLine = null;
            }
        }

        /// <summary>
        /// 赤 範囲外エラーオーバーレイ隠し
        /// </summary>
        protected override void HideRedErrorOverlay()
        {
            // Mirrors HideRedOverlay for the orange error copy.
            if (m_oRedErrorLine is not null)
            {
                m_oRedErrorLine.Visibility = Visibility.Collapsed;
                ShapeContents.Remove(m_oRedErrorLine);
                m_oRedErrorLine.Dispose();
                m_oRedErrorLine = null;
            }
        }

        public override void Dispose()
        {
            // Overlay copies are disposed before the base so their resources go first.
            if (m_oRedLine is not null)
            {
                m_oRedLine.Dispose();
                m_oRedLine = null;
            }
            if (m_oRedErrorLine is not null)
            {
                m_oRedErrorLine.Dispose();
                m_oRedErrorLine = null;
            }
            base.Dispose();
        }

        protected override void OnPlaced(bool bCreatingNew)
        {
            // Removing before adding keeps exactly one LineColor subscription however often
            // placement runs; LineColor changes raised during Show don't call back into
            // Data_PropertyChanged.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            this.Show();
            ViewModel.MyData.LineColor.PropertyChanged += Data_PropertyChanged;
        }

        public override void OnRefresh()
        {
            Show();
        }

        /// <summary>
        /// プリンターの処理を行う
        /// </summary>
        protected override void OnPrinterChanged()
        {
            // Redraws only when a view model and printer exist; the base handler runs in every
            // case.
            if (m_oViewModel is not null && m_oViewModel.Printer is not null)
            {
                // 表示更新
                Show();
            }
            base.OnPrinterChanged();
        }

        public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor)
        {
            // The colour from the last Show is always returned. An intersection is computed only
            // for Reverse print colour; e.g. base (0,0,100,100) and DotRect (80,80,40,40) give
            // (80,80,20,20) and true.
            oColor = m_oColor;
            if (ViewModel.MyData.PrintColor != EnumPrintColor.Reverse)
            {
                oIntersectRect = IntRect.Empty;
                return (false);
            }
            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
            return (oIntersectRect.IsEmpty == false);
        }

        private double GetScale()
        {
            // Uses the zoom of whichever sheet, front or back, the view model is showing.
            if (m_oViewModel.IsFrontSheet == false)
            {
                return (m_oViewModel.Settings.BackDisplaySettings.ZoomScale);
            }
            else
            {
                return (m_oViewModel.Settings.FrontDisplaySettings.ZoomScale);
            }
        }

        private Cursor GetCursor(Point oBasePoint, Point oPoint)
        {
            // Picks the diagonal resize cursor by quadrant on a y-down screen. For example base
            // (0,0) with point (10,-5), up and right, gives SizeNESW; down-right or up-left keeps
            // SizeNWSE.
            Cursor oCursor = Cursors.SizeNWSE;

            if (oPoint.X >= oBasePoint.X && oPoint.Y < oBasePoint.Y)
            {
                oCursor = Cursors.SizeNESW;
            }
            else if (oPoint.X < oBasePoint.X && oPoint.Y >= oBasePoint.Y)
            {
                oCursor = Cursors.SizeNESW;
            }

            return (oCursor);
        }

        private void BuildAdornerCorner(ref ShapeThumb oCornerThumb, Visibility eVisibility, Cursor oCustomizedCursor, bool bPrintPosition, bool bHasBorder = true)
        {
            // Dividing by zoom keeps thumbs at 6 screen pixels with 1-pixel borders; at zoom 2 the
            // thumb is 3 units wide.
            double nScale = GetScale();

            oCornerThumb.Cursor = oCustomizedCursor;
            oCornerThumb.Height = oCornerThumb.Width = 6.0 / nScale;
            oCornerThumb.Opacity = 1.0;

            // The start thumb, passed with bPrintPosition true, is green; the end thumb is white.
            if (bPrintPosition == true)
            {
                oCornerThumb.Border.Background = Brushes.SpringGreen;
            }
            else
            {
                oCornerThumb.Border.Background = Brushes.White;
            }

            if (bHasBorder == true)
            {
                oCornerThumb.Border.BorderThickness = new Thickness(1.0 / nScale);
                oCornerThumb.Border.BorderBrush = Brushes.Black;
            }
            else
            {
                oCornerThumb.Border.BorderThickness = new Thickness();
            }
        }

        /// <summary>
        /// 線の表示
        /// </summary>
        private void Show()
        {
            // Every exception in the redraw is swallowed, so a failure leaves the display as far
            // as it got.
            try
            {
                // No drawing while the data is mid-initialisation or before the shape is placed.
                if (ViewModel.MyData.IsBeginingInit == true)
                {
                    return;
                }

                if (IsPlaced == false)
                {
                    return;
                }

                this.Visibility = Visibility.Visible;

                // A disabled object with no drawing yet stays visible but empty. If it already has
                // a drawing, it is collapsed but still redrawn below.
                if (this.IsEnableObject == false)
                {
                    if (this.ctlBaseContent.DrawGroup is null)
                    {
                        //印刷プレワイド非印刷対象線
                        return;
                    }
                    else
                    {
                        this.Visibility = Visibility.Collapsed;
                    }
                        
                }

                // 表示オブジェクトの色が異なるエラーを表示
                bool bIsError = false;

                // Only edit mode checks errors, and the check also sets or clears the tooltip.
                if (ViewModel.IsEditMode == true)
                {
                    bIsError = CheckError();
                }

                Color oPrintColor;
                Color oRedColor;
                Color oBlueColor;
                Color oBackBlueColor;
                bool bReverse;

                // MultiDotOBJECTタイプかMultiDOTタイプかによって、オブジェクトの色を変更する。
                if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    // On colour printers the line draws in its own print colour with no red layer,
                    // no back blue and no reverse, and the attribute status display is updated.
                    EnumAttributeType eAttributeType = GetObjectAttribute(bIsError, this.ViewModel.MyData.HasGlobalInfoReference);
                    oPrintColor = this.ViewModel.MyData.LineColor.PrintColor;

                    oRedColor = System.Windows.Media.Colors.Transparent;
                    oBlueColor = this.ViewModel.MyData.LineColor.PrintColor;
                    oBackBlueColor = System.Windows.Media.Colors.Transparent;

                    DisplayColorObjectStatus(eAttributeType, false, false);

                    bReverse = false;
                }
                else
                {
                    // Other devices get all colours and the reverse flag from GetColor.
                    GetColor(bIsError, this.ViewModel.MyData.HasGlobalDataReference, out oPrintColor, out oRedColor, out oBlueColor, out oBackBlueColor, out bReverse);
                }

                // Kept for GetIntersectReverse.
                m_oColor = oPrintColor;
                ctlBaseContent.Show(this, oPrintColor, oRedColor, bReverse);

                // The back overlay is drawn when either the new or the previous reverse state is
                // set, so switching reverse off still redraws once to clear it. Example: previous
                // true, now false gives bBack true, then m_bReverse becomes false.
                ShowOverlay((bReverse | m_bReverse), true);
                m_bReverse = bReverse;

                //印刷を綺麗に印刷するために
                this.canvas1.Width = this.DrawingPixcelRect.Width;
                // The canvas takes the drawing size, which for Free lines is the stroke bounds,
                // and is pinned to the top-left so print output lines up.
                this.canvas1.Height = this.DrawingPixcelRect.Height;
                this.canvas1.VerticalAlignment = VerticalAlignment.Top;
                this.canvas1.HorizontalAlignment = HorizontalAlignment.Left;

                if (ViewModel.MyData.Direction == EnumDirection.Free)
                {
                    // Thumbs are restyled and repositioned after every redraw so they follow the
                    // new end point and zoom.
                    RenderFreeHandle(EnumResizeHandle.All);
                }
            }
            catch
            {
                // エラーが起きたら何もしない
            }

        }

        /// <summary>
        /// プレビューのエラーチェック
        /// </summary>
        private bool CheckError()
        {
            string sError;
            // Messages from every failing check are collected into one list for a single tooltip.
            UniqueList<string> oUniqueList = new UniqueList<string>();

            if (CheckRectInPrintArea(out sError) == false)
            {
                oUniqueList.AddItem(sError);
            }


            // Colour variables are checked only on colour printers.
            if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                if (ViewModel.CheckColorVariable(out sError) == false)
                {
                    oUniqueList.AddItem(sError);
                }
            }

            if (ViewModel.CheckPrintCondition(out sError) == false)
            {
                oUniqueList.AddItem(sError);
            }

            // Any collected message becomes the error tooltip and marks an error; otherwise the
            // tooltip is cleared.
            if (oUniqueList.Count > 0)
            {
                ViewModel.ToolTip = CreateErrorTip(oUniqueList.ToString());
                return (true);
            }
            else
            {
                ViewModel.ToolTip = null;
                return (false);
            }
        }

        protected override bool CheckRectInPrintArea(out string sError)
        {
            if (ViewModel.MyData.Direction == EnumDirection.Free)
            {
                // For Free lines the location offset is taken off DotRect, which must then lie
                // wholly inside the effective print area. E.g. DotRect (10,10,50,5) with offset
                // (2,0) checks (8,10,50,5).
                IntRect oRect = this.DotRect;
                oRect.X -= ViewModel.MyData.LocationOffsetX; ;
                oRect.Y -= ViewModel.MyData.LocationOffsetY; ;
                if (m_oViewModel.PrintEffectiveRect.Contains(oRect))
                {
                    sError = string.Empty;
                    return (true);
                }
                else
                {
                    sError = GetString("ErrorTip.OutsideOfPrintArea");
                    return (false);
                }
            }
            else
            {
                return (base.CheckRectInPrintArea(out sError));
            }
        }

        /// <summary>
        /// リサイズアドーナ変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void SelectedAdorner_Resizing(object sender, ShapeAdorner.ResizingEventArgs e)
        {
            // Straight-line resizing is left entirely to the base.
            base.SelectedAdorner_Resizing(sender, e);
        }

        private void RenderFreeHandle(EnumResizeHandle eHandle)
        {
            //フリー線の表示処理

            Point oStartFreePoint = new Point(GetPixelX(ViewModel.MyData.X), GetPixelY(ViewModel.MyData.Y));
            Point oEndFreePoint = new Point(GetPixelX(ViewModel.MyData.EndX), GetPixelY(ViewModel.MyData.EndY));

            // With handle mode None the start thumb has no cursor and no border, and nothing is
            // done to the end thumb's visibility.
            if (eHandle == EnumResizeHandle.None)
            {
                BuildAdornerCorner(ref m_oFreeStartPos, Visibility.Visible, null, true, false);
                BuildAdornerCorner(ref m_oFreeEndPos, Visibility.Collapsed, null, false, true);
            }
            else
            {
                BuildAdornerCorner(ref m_oFreeStartPos, Visibility.Visible, GetCursor(oEndFreePoint, oStartFreePoint), true, true);
                BuildAdornerCorner(ref m_oFreeEndPos, Visibility.Visible, GetCursor(oStartFreePoint, oEndFreePoint), false, true);
            }

            // Half the thumb size, so each thumb is centred on its point; at zoom 1 this is 3.
            double oOffset = 6.0 / GetScale() / 2.0;
            // The start point is the canvas origin, so the start thumb sits around (0,0).
            Canvas.SetTop(m_oFreeStartPos, (-oOffset));
            Canvas.SetLeft(m_oFreeStartPos, (-oOffset));

            // The end point is relative to the start, so the end thumb is placed at that offset.
            IntPoint oEndPoint = LineShapeContent.GetEndPoint(ViewModel.MyData);
            Canvas.SetTop(m_oFreeEndPos, GetPixelY(oEndPoint.Y) - oOffset);
            Canvas.SetLeft(m_oFreeEndPos, GetPixelX(oEndPoint.X) - oOffset);

        }

        private void ShowResizingFrame(Point oSPoint, Point oEPoint)
        {
            // The resizing adorner is added once. Without an adorner layer nothing is drawn and
            // the flag stays false.
            if (m_bAddResizingAdorner == false)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (oAdornerLayer is not null)
                {
                    oAdornerLayer.Add(m_oResizingAdorner);
                    m_bAddResizingAdorner = true;
                }
                else
                {
                    return;
                }
            }
            m_oResizingAdorner.Show(oSPoint, oEPoint, GetScale());
            // Reports the rectangle spanned by the two frame points to the base resizing logic.
            SelectedAdornerResizing(new Rect(oSPoint, oEPoint));

        }

        private void HideResizingFrame()
        {
            // AdornLayer追加
            if (m_bAddResizingAdorner)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (oAdornerLayer is not null)
                {
                    oAdornerLayer.Remove(m_oResizingAdorner);
                }
                m_bAddResizingAdorner = false;
            }
        }

        private void ResizeFreeLine(bool bStart, double nMoveX, double nMoveY)
        {
            // Exceptions are swallowed, leaving the data as far as it was changed.
            try
            {
                // Undo is recorded before any coordinate changes, and also when the sheet angle
                // matches none of the branches below.
                m_oViewModel.SetObjectResizeUndo(ObjectData);

                bool bGridEnabled = false;
                // Grid snapping applies when the grid is visible and Alt is not held.
                if (LibUI.HasModifierKeys(ModifierKeys.Alt) == false && m_oViewModel.IsGridVisible() == true)
                {
                    bGridEnabled = true;
                }

                // The screen drag is mapped back into sheet coordinates using the displayed
                // sheet's rotation, which must be exactly 0, 90, 180 or 270.
                double nAngle = m_oViewModel.IsFrontSheet ? m_oViewModel.Settings.FrontDisplaySettings.SheetAngle : m_oViewModel.Settings.BackDisplaySettings.SheetAngle;
                if (nAngle == 0.0)
                {
                    IntPoint oPoint;
                    if (bStart)
                    {
                        oPoint = new IntPoint(ViewModel.MyData.X, ViewModel.MyData.Y);
                    }
                    else
                    {
                        oPoint = new IntPoint(ViewModel.MyData.EndX, ViewModel.MyData.EndY);
                    }
                    // With no rotation the dot deltas are added directly.
                    oPoint.X += m_oViewModel.GetDotX(nMoveX);
                    oPoint.Y += m_oViewModel.GetDotY(nMoveY);
                    if (bGridEnabled == true)
                    {
                        // Snaps to the nearest grid point; e.g. (13,7) with grid point (10,10)
                        // adds (-3,3).
                        IntPoint oGridPoint = m_oViewModel.GetNearGridPoint(oPoint);
                        IntVector oVector = IntPoint.Subtract(oGridPoint, oPoint);
                        oPoint.X += oVector.X;
                        oPoint.Y += oVector.Y;
                    }
                    if (bStart)
                    {
                        ViewModel.MyData.X = oPoint.X;
                        ViewModel.MyData.Y = oPoint.Y;
                    }
                    else
                    {
                        ViewModel.MyData.EndX = oPoint.X;
                        ViewModel.MyData.EndY = oPoint.Y;
                    }
                    // The rotate translation is reset only in the unrotated case.
                    m_oTranslateRotate.X = 0;
                    m_oTranslateRotate.Y = 0;
                }
                else if (nAngle == 90.0)
                {
                    IntPoint oPoint;
                    if (bStart)
                    {
                        oPoint = new IntPoint(ViewModel.MyData.X, ViewModel.MyData.Y);
                    }
                    else
                    {
                        oPoint = new IntPoint(ViewModel.MyData.EndX, ViewModel.MyData.EndY);
                    }
                    // At 90° a downward drag raises X and a rightward drag lowers Y; e.g. 10 dots
                    // right moves the point to Y-10.
                    oPoint.X += m_oViewModel.GetDotY(nMoveY);
                    oPoint.Y -= m_oViewModel.GetDotX(nMoveX);
                    if (bGridEnabled == true)
                    {
                        IntPoint oGridPoint = m_oViewModel.GetNearGridPoint(oPoint);
                        IntVector oVector = IntPoint.Subtract(oGridPoint, oPoint);
                        oPoint.X += oVector.X;
                        oPoint.Y += oVector.Y;
                    }
                    if (bStart)
                    {
                        ViewModel.MyData.X = oPoint.X;
                        ViewModel.MyData.Y = oPoint.Y;
                    }
                    else
                    {
                        ViewModel.MyData.EndX = oPoint.X;
                        ViewModel.MyData.EndY = oPoint.Y;
                    }
                }
                else if (nAngle == 180.0)
                {
                    IntPoint oPoint;
                    if (bStart)
                    {
                        oPoint = new IntPoint(ViewModel.MyData.X, ViewModel.MyData.Y);
                    }
                    else
                    {
                        oPoint = new IntPoint(ViewModel.MyData.EndX, ViewModel.MyData.EndY);
                    }
                    // At 180° both axes are inverted.
                    oPoint.X -= m_oViewModel.GetDotX(nMoveX);
                    oPoint.Y -= m_oViewModel.GetDotY(nMoveY);
                    if (bGridEnabled == true)
                    {
                        IntPoint oGridPoint = m_oViewModel.GetNearGridPoint(oPoint);
                        IntVector oVector = IntPoint.Subtract(oGridPoint, oPoint);
                        oPoint.X += oVector.X;
                        oPoint.Y += oVector.Y;
                    }
                    if (bStart)
                    {
                        ViewModel.MyData.X = oPoint.X;
                        ViewModel.MyData.Y = oPoint.Y;
                    }
                    else
                    {
                        ViewModel.MyData.EndX = oPoint.X;
                        ViewModel.MyData.EndY = oPoint.Y;
                    }
                }
                else if (nAngle == 270.0)
                {
                    IntPoint oPoint;
                    if (bStart)
                    {
                        oPoint = new IntPoint(ViewModel.MyData.X, ViewModel.MyData.Y);
                    }
                    else
                    {
                        oPoint = new IntPoint(ViewModel.MyData.EndX, ViewModel.MyData.EndY);
                    }
                    // At 270° a downward drag lowers X and a rightward drag raises Y.
                    oPoint.X -= m_oViewModel.GetDotY(nMoveY);
                    oPoint.Y += m_oViewModel.GetDotX(nMoveX);
                    if (bGridEnabled == true)
                    {
                        IntPoint oGridPoint = m_oViewModel.GetNearGridPoint(oPoint);
                        IntVector oVector = IntPoint.Subtract(oGridPoint, oPoint);
                        oPoint.X += oVector.X;
                        oPoint.Y += oVector.Y;
                    }
                    if (bStart)
                    {
                        ViewModel.MyData.X = oPoint.X;
                        ViewModel.MyData.Y = oPoint.Y;
                    }
                    else
                    {
                        ViewModel.MyData.EndX = oPoint.X;
                        ViewModel.MyData.EndY = oPoint.Y;
                    }
                }

            }
            catch
            {
                // エラーが起きたら何もしない
            }
        }

        /// <summary>
        /// Moves only the end point, so the start stays fixed; horizontal moves are refused when
        /// CanMoveX is false.
        /// </summary>
        private bool FreeMoveLeft(int nDotOffset)
        {
            if (this.CanMoveX == false)
            {
                return (false);
            }
            ViewModel.MyData.EndX -= nDotOffset;
            return (true);
        }

        private bool FreeMoveUp(int nDotOffset)
        {
            // Vertical moves of the end point are never refused.
            ViewModel.MyData.EndY -= nDotOffset;
            return (true);
        }

        private bool FreeMoveRight(int nDotOffset)
        {
            if (this.CanMoveX == false)
            {
                return (false);
            }
            ViewModel.MyData.EndX += nDotOffset;
            return (true);
        }

        private bool FreeMoveDown(int nDotOffset)
        {
            ViewModel.MyData.EndY += nDotOffset;
            return (true);
        }

        private void LineShape_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching first keeps exactly one subscription when Loaded fires more than once.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.LineColor.PropertyChanged += Data_PropertyChanged;
        }

        private void LineShape_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detached on unload so the shared LineColor object no longer calls back into this
            // shape.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
        }

        /// <summary>
        /// 情報更新後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first for every property name.
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "CanMouseOperation":
                case "LineLength":
                case "StrokeThickness":
                    // These properties need no redraw here.
                    return;

                case "Direction":
                    // 方向データ変更
                    bool bContainsGroup = m_oViewModel.DesignGroup.ContainsGroup(ViewModel.ObjectData.Name);
                    ShowSelectedAdorner(GetScale(), ViewModel.MyData.Rotation, false, bContainsGroup);
                    break;
            }
            // All other property names, Direction included, end in a full redraw.
            Show();
        }

        private void HandleStart(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // The drag change serves as the moved start point, relative to the canvas origin where
            // the start sits; the frame runs from it to the unchanged end.
            Point ePoint = new Point(e.HorizontalChange, e.VerticalChange);

            IntPoint oEndPoint = LineShapeContent.GetEndPoint(ViewModel.MyData);
            Point eOldPoint = new Point(GetPixelX(oEndPoint.X), GetPixelY(oEndPoint.Y));

            // Previews only: the data changes in DragCompleted.
            ShowResizingFrame(ePoint, eOldPoint);

            Point oEndFreePoint = new Point(GetPixelX(ViewModel.MyData.EndX), GetPixelY(ViewModel.MyData.EndY));

            m_oFreeStartPos.Cursor = GetCursor(oEndFreePoint, ePoint);
        }

        private void HandleEnd(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // The start stays at the canvas origin, and the frame runs to the end point moved by
            // the drag change.
            Point ePoint = new Point(0, 0);

            IntPoint oEndPoint = LineShapeContent.GetEndPoint(ViewModel.MyData);
            Point eNewPoint = new Point((GetPixelX(oEndPoint.X) + e.HorizontalChange), (GetPixelY(oEndPoint.Y) + e.VerticalChange));

            ShowResizingFrame(ePoint, eNewPoint);

            m_oFreeEndPos.Cursor = GetCursor(ePoint, eNewPoint);
        }

        private void DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // End-point updates in the data stay off from here until DragCompleted turns them back
            // on.
            ViewModel.MyData.IsEnableUpdateEndPoint = false;
            Point ePoint = new Point(0, 0);

            IntPoint oEndPoint = LineShapeContent.GetEndPoint(ViewModel.MyData);
            Point eOldPoint = new Point(GetPixelX(oEndPoint.X), GetPixelY(oEndPoint.Y));

            // The first frame spans the current line before any delta arrives.
            ShowResizingFrame(ePoint, eOldPoint);

            m_oFreeEndPos.Cursor = GetCursor(eOldPoint, ePoint);
        }

        private void DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The preview frame is removed before the data changes.
            HideResizingFrame();

            double nScale = GetScale();

            if (sender.Equals(m_oFreeStartPos))
            {
                // Pixel changes are divided by the zoom before conversion to dots; e.g. a 20-pixel
                // drag at zoom 2 passes 10.
                ResizeFreeLine(true, (e.HorizontalChange / nScale), (e.VerticalChange / nScale));
            }
            else
            {
                ResizeFreeLine(false, (e.HorizontalChange / nScale), (e.VerticalChange / nScale));
            }
            ViewModel.MyData.IsEnableUpdateEndPoint = true;
        }
    }
}
