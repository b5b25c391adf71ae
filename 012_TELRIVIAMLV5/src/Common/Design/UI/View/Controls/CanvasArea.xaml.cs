/*
 * Hosts a view model's sheet and area shapes as children of a WPF canvas, keeping the child list
 * in step with the view model's shape collection and passing shape events on to its own listeners.
 * Setting ViewModel puts the sheet at child index 0 and subscribes to collection changes and sheet
 * size changes. Each collection change then inserts, removes or reorders shape children at
 * collection index plus one and attaches or detaches each shape's area and resizing handlers.
 * UpdateCanvas recomputes the combined pixel area, aligns sheet and shapes to the origin and
 * reapplies the zoom. BeginUpdateShapes and EndUpdateShapes bracket bulk edits, which puts off the
 * overlay refresh of add and remove until the end.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Controls
{
    public partial class CanvasArea : Canvas
    {
        #region Event
        
        /// <summary>
        /// シートサイズが変更された際に発生するイベントです。
        /// </summary>
        public event EventHandler SheetChanged;

        /// <summary>
        /// 図形領域が変更された際に発生するイベントです。
        /// </summary>
        public event EventHandler AreaChanged;

        /// <summary>
        /// 図形がリサイズ中に発生するイベントです。
        /// </summary>
        public event EventHandler<AreaShapeBase.ResizingEventArgs> AreaResizing;

        /// <summary>
        /// 図形一覧が変更された際に発生するイベントです。
        /// </summary>
        public event EventHandler ShapesChanged;

        #endregion

        #region Field

        /// <summary>
        /// ビューモデル
        /// </summary>
        private DesignViewModelBase m_oViewModel;

        /// <summary>
        /// ズーム率 (%指定)
        /// </summary>
        private double m_nZoomRatio = 100;

        /// <summary>
        /// ミラー回転するかどうか
        /// </summary>
        private bool m_bMirrorRotation;

        /// <summary>
        /// 図形の領域が変更された際のイベントハンドラー
        /// </summary>
        private EventHandler m_oAreaChangedHandler;

        /// <summary>
        /// 図形がリサイズ中のイベントハンドラー
        /// </summary>
        private EventHandler<AreaShapeBase.ResizingEventArgs> m_oAreaShapeResizingHandler;

        #endregion

        #region Constructor

        #region 　コンストラクター

        /// <summary>
        /// CanvasAreaの新しいインスタンスを初期化します。
        /// </summary>
        public CanvasArea()
        {
            // InitializeComponent builds the XAML content, including the ctlScale, ctlRotate and
            // ctlTranslate transforms that the Scale, Rotate and Translate properties return.
            this.InitializeComponent();

            // 図形の領域が変更された際のイベントハンドラーを準備する
            m_oAreaChangedHandler = new EventHandler(this.Shape_AreaChanged);
            // Each delegate is built once, so the same instance is attached in the Add and Reset
            // branches and detached in the Remove and Replace branches.
            m_oAreaShapeResizingHandler = new EventHandler<AreaShapeBase.ResizingEventArgs>(this.Shape_Resizing);
        }

        #endregion 

        #endregion

        #region Property

        #region ZoomRatio

        /// <summary>
        /// ズーム率 (%指定)
        /// </summary>
        public double ZoomRatio
        {
            get { return m_nZoomRatio; }
            set
            {
                // Only a real change triggers UpdateZoom. The value is a percentage, so 150
                // becomes a scale of 1.5; a value of zero or below is stored but leaves the
                // current scale as it is.
                if (m_nZoomRatio != value)
                {
                    m_nZoomRatio = value;
                    this.UpdateZoom();
                }
            }
        }

        #endregion

        #region IsMirrorRotation

        /// <summary>
        /// ミラー回転するかどうかを取得または設定する
        /// </summary>
        public bool IsMirrorRotation
        {
            get { return m_bMirrorRotation; }
            set
            {
                if (m_bMirrorRotation != value)
                {
                    m_bMirrorRotation = value;
                    // The flag is also pushed to the sheet before rescaling, so ViewModel has to
                    // be set before this property changes.
                    m_oViewModel.Sheet.IsMirrorRotation = value;
                    this.UpdateZoom();
                }
            }
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// ビューモデルを取得または設定します。
        /// </summary>
        public DesignViewModelBase ViewModel
        {
            get { return m_oViewModel; }
            set
            {
                m_oViewModel = value;

                if (m_oViewModel != null)
                {
                    // コレクション変更イベントを設定する
                    m_oViewModel.AreaShapes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.Shapes_CollectionChanged);

                    // サイズの変更を認識する
                    m_oViewModel.Sheet.SizeChanged += SheetShape_SizeChanged;

                    // The sheet goes in as the first child, so it lies behind every shape; the
                    // collection handlers rely on this and place the shape at collection index i
                    // at child index i + 1.
                    this.Children.Insert(0, m_oViewModel.Sheet);
                    // The sheet is pinned at the canvas origin, and shapes are positioned against
                    // the pixel origin through Place and AlignCanvasOriginPoint.
                    Canvas.SetLeft(m_oViewModel.Sheet, 0);
                    Canvas.SetTop(m_oViewModel.Sheet, 0);
                }
            }
        }

        #endregion

        #region PixelOriginPoint

        /// <summary>
        /// 原点のピクセル位置を取得します。
        /// </summary>
        private Point PixelOriginPoint
        {
            // Built from the view model's pixel origin on every read, so it always reflects the
            // current origin values.
            get { return new Point(this.ViewModel.PixelOriginX, this.ViewModel.PixelOriginY); }
        }

        #endregion

        #region Container

        /// <summary>
        /// ズーム情報を格納したScaleTransformを取得します。
        /// </summary>
        public ScaleTransform Scale
        {
            // UpdateZoom writes ScaleX and ScaleY on this transform whenever the zoom ratio or
            // mirror flag changes.
            get { return this.ctlScale; }
        }

        /// <summary>
        /// 回転情報を格納したRotateTransformを取得します。
        /// </summary>
        public RotateTransform Rotate
        {
            get { return this.ctlRotate; }
        }

        /// <summary>
        /// 位置情報を格納したTranslateTransformを取得します。
        /// </summary>
        public TranslateTransform Translate
        {
            get { return this.ctlTranslate; }
        }

        #endregion

        #region IsUpdatingShapes

        /// <summary>
        /// 図形の大量更新中かどうかを取得します。
        /// </summary>
        public bool IsUpdatingShapes { get; protected set; }

        #endregion

        #endregion

        #region Method

        #region 表示リセット

        /// <summary>
        /// 図形の大量更新を開始します。
        /// </summary>
        public void BeginUpdateShapes()
        {
            // Bulk mode does not nest: calling Begin a second time without an End throws.
            if (this.IsUpdatingShapes)
                throw new InvalidOperationException();

            this.IsUpdatingShapes = true;
        }

        /// <summary>
        /// 図形の大量更新を終了し、前面順序に従って図形を再配置します。
        /// </summary>
        public void EndUpdateShapes()
        {
            // Calling End without a matching Begin throws. The flag is cleared before the loop, so
            // bulk mode is over even if refreshing an overlay throws.
            if (this.IsUpdatingShapes == false)
                throw new InvalidOperationException();

            this.IsUpdatingShapes = false;

            // Every shape's overlay is refreshed here, because adds and removes made in bulk mode
            // skipped this step. While objects are being edited, each shape is queued in
            // ShowOverlayShapes instead, at most once, and nothing is queued if that list is null.
            foreach (AreaShapeBase oAreaShape in m_oViewModel.AreaShapes)
            {
                if (this.ViewModel.EditingObjects == false)
                {
                    oAreaShape.ShowOverlay(true, true);
                }
                else
                {
                    if (ViewModel.ShowOverlayShapes != null && ViewModel.ShowOverlayShapes.Contains(oAreaShape) == false)
                    {
                        ViewModel.ShowOverlayShapes.Add(oAreaShape);
                    }
                }
            }

            // ShapesChanged is raised only when no object editing is in progress.
            if (this.ViewModel.EditingObjects == false) this.ShapesListChanged();
        }

        /// <summary>
        /// Canvasを更新します。
        /// </summary>
        public void UpdateCanvas()
        {
            // Without a view model there is nothing to lay out, so the call does nothing.
            if (this.ViewModel == null)
                return;

            // 図形とシートを合わせた領域を更新
            Rect oPixelRect = this.ViewModel.AreaShapes.PixelRect;
            // The stored area is the union of the shapes' area and the sheet's area, so it covers
            // the sheet and also any shape lying outside it.
            oPixelRect.Union(this.ViewModel.GetPixelRect(this.ViewModel.Sheet));
            this.ViewModel.ShapesPixelRect = oPixelRect;

            // シートと図形の配置を原点に合わせて更新
            Point oOriginPoint = this.PixelOriginPoint;
            // The sheet and the shapes are realigned to the same origin point, so their relative
            // positions stay consistent.
            this.ViewModel.Sheet.AlignCanvasOriginPoint(oOriginPoint);
            this.ViewModel.AreaShapes.AlignCanvasOriginPoint(oOriginPoint);

            this.UpdateZoom();
        }

        /// <summary>
        /// ズーム倍率を更新します。
        /// </summary>
        private void UpdateZoom()
        {
            if (this.ZoomRatio > 0)
            {
                if (this.IsMirrorRotation)
                {
                    // Mirroring negates only the horizontal scale. For example, ZoomRatio 200
                    // gives ScaleX -2 and ScaleY 2, which flips the content left to right.
                    this.ctlScale.ScaleX = -(this.ZoomRatio / 100);
                }
                else
                {
                    this.ctlScale.ScaleX = (this.ZoomRatio / 100);
                }
                this.ctlScale.ScaleY = (this.ZoomRatio / 100);
            }
        }

        #endregion

        /// <summary>
        /// 図形一覧が変更された際のイベント
        /// </summary>
        private void ShapesListChanged()
        {
            // Copying the delegate to a local before the null check prevents a null call if the
            // last handler is removed between the check and the call.
            EventHandler oHandler = this.ShapesChanged;

            if (oHandler != null)
            {
                oHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// シートサイズが変更された際のイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">SizeChangedEventArgs</param>
        private void SheetShape_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes that arrive before the control is loaded are ignored, so the canvas is
            // not updated and SheetChanged is not raised.
            if (this.IsLoaded == false)
                return;

            // The canvas is rearranged before SheetChanged is raised, so listeners see the updated
            // ShapesPixelRect and zoom.
            this.UpdateCanvas();

            EventHandler oHandler = this.SheetChanged;

            if (oHandler != null)
            {
                oHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 図形一覧が変更された際のイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void Shapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each collection action is mirrored on Children with the same index rule: collection
            // index i maps to child index i + 1, behind the sheet at index 0.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // Example: one shape added at collection index 2 goes in at child index 3,
                        // and further new items follow at consecutive positions.
                        int nPosition = e.NewStartingIndex + 1;
                        foreach (AreaShapeBase oShape in e.NewItems)
                        {
                            // Each new shape is placed from its stored area and rotation relative
                            // to the pixel origin and hooked to the canvas handlers before it
                            // becomes a child.
                            oShape.Place(this.ViewModel.PixelOriginPoint, oShape.ObjectData.AreaShapeRect, oShape.Rotation);
                            oShape.AreaChanged += m_oAreaChangedHandler;
                            oShape.Resizing += m_oAreaShapeResizingHandler;
                            oShape.OnAdded();

                            this.Children.Insert(nPosition, oShape);
                            nPosition++;
                        }

                        // Outside bulk mode, only the overlays of the shapes that were already
                        // present are refreshed; the new shapes are skipped by the Contains check.
                        if (this.IsUpdatingShapes == false)
                        {
                            foreach (AreaShapeBase oShape in m_oViewModel.AreaShapes)
                            {
                                if (!e.NewItems.Contains(oShape))
                                {
                                    if (this.ViewModel.EditingObjects == false)
                                    {
                                        oShape.ShowOverlay(true, true);
                                    }
                                    else
                                    {
                                        if (ViewModel.ShowOverlayShapes != null && ViewModel.ShowOverlayShapes.Contains(oShape) == false)
                                        {
                                            ViewModel.ShowOverlayShapes.Add(oShape);
                                        }
                                    }
                                }
                            }
                        }
                        // This check sits outside the bulk-mode test, so an add raises
                        // ShapesChanged whenever editing is off, even during bulk mode.
                        if (this.ViewModel.EditingObjects == false) this.ShapesListChanged();
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (AreaShapeBase oShape in e.OldItems)
                        {
                            // Detaching the handlers before removing the child stops a removed
                            // shape from raising AreaChanged or AreaResizing through this canvas.
                            oShape.AreaChanged -= m_oAreaChangedHandler;
                            oShape.Resizing -= m_oAreaShapeResizingHandler;
                            oShape.OnRemoved();

                            this.Children.Remove(oShape);
                        }

                        // Outside bulk mode, every remaining shape's overlay is refreshed, and
                        // ShapesChanged is raised unless editing is in progress. In bulk mode,
                        // both wait for EndUpdateShapes.
                        if (this.IsUpdatingShapes == false)
                        {
                            foreach (AreaShapeBase oShape in m_oViewModel.AreaShapes)
                            {
                                if (this.ViewModel.EditingObjects == false)
                                {
                                    oShape.ShowOverlay(true, true);
                                }
                                else
                                {
                                    if (ViewModel.ShowOverlayShapes != null && ViewModel.ShowOverlayShapes.Contains(oShape) == false)
                                    {
                                        ViewModel.ShowOverlayShapes.Add(oShape);
                                    }
                                }
                            }
                            if (this.ViewModel.EditingObjects == false) this.ShapesListChanged();
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (AreaShapeBase oShape in e.OldItems)
                        {
                            oShape.AreaChanged -= m_oAreaChangedHandler;
                            oShape.Resizing -= m_oAreaShapeResizingHandler;
                            this.Children.Remove(oShape);

                            // Unlike the Remove branch, this branch calls OnRemoved on replaced
                            // shapes only outside bulk mode.
                            if (this.IsUpdatingShapes == false) oShape.OnRemoved();
                        }
                    }
                    // After the old items are detached, the new items are handled exactly like an
                    // add at NewStartingIndex.
                    goto case NotifyCollectionChangedAction.Add;

                case NotifyCollectionChangedAction.Move:
                    if (e.OldItems != null)
                    {
                        foreach (AreaShapeBase oShape in e.OldItems)
                        {
                            // A WPF element cannot be inserted while it is already a child. Moved
                            // shapes are therefore removed first and then reinserted in order from
                            // child index NewStartingIndex + 1.
                            this.Children.Remove(oShape);
                        }

                        int nPosition = e.NewStartingIndex + 1;

                        foreach (AreaShapeBase oShape in e.OldItems)
                        {
                            this.Children.Insert(nPosition, oShape);
                            nPosition++;
                        }

                        // Outside bulk mode, only the moved shapes get their overlays refreshed,
                        // and a move raises no ShapesChanged.
                        if (this.IsUpdatingShapes == false)
                        {
                            foreach (AreaShapeBase oShape in e.OldItems)
                            {
                                if (this.ViewModel.EditingObjects == false)
                                {
                                    oShape.ShowOverlay(true, true);
                                }
                                else
                                {
                                    if (ViewModel.ShowOverlayShapes != null && ViewModel.ShowOverlayShapes.Contains(oShape) == false)
                                    {
                                        ViewModel.ShowOverlayShapes.Add(oShape);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset rebuilds Children from scratch: the sheet first, then every shape in
                    // collection order, which restores the index-plus-one layout.
                    this.Children.Clear();
                    this.Children.Add(this.ViewModel.Sheet);

                    foreach (AreaShapeBase oShape in m_oViewModel.AreaShapes)
                    {
                        oShape.Place(this.ViewModel.PixelOriginPoint, oShape.ObjectData.AreaShapeRect, oShape.Rotation);
                        // Shapes are placed and hooked here as in the Add branch, but OnAdded is
                        // not called.
                        oShape.AreaChanged += m_oAreaChangedHandler;
                        oShape.Resizing += m_oAreaShapeResizingHandler;
                        this.Children.Add(oShape);
                    }

                    // Outside bulk mode, all shapes get their overlays refreshed, and
                    // ShapesChanged is raised unless editing is in progress.
                    if (this.IsUpdatingShapes == false)
                    {
                        foreach (AreaShapeBase oShape in m_oViewModel.AreaShapes)
                        {
                            if (this.ViewModel.EditingObjects == false)
                            {
                                oShape.ShowOverlay(true, true);
                            }
                            else
                            {
                                if (ViewModel.ShowOverlayShapes != null && ViewModel.ShowOverlayShapes.Contains(oShape) == false)
                                {
                                    ViewModel.ShowOverlayShapes.Add(oShape);
                                }
                            }
                        }
                        if (this.ViewModel.EditingObjects == false) this.ShapesListChanged();
                    }
                    break;
            }
        }

        /// <summary>
        /// 図形の領域が変更された際のイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void Shape_AreaChanged(object sender, EventArgs e)
        {
            // The event is raised again with the canvas as sender and new empty arguments, so
            // listeners cannot tell from it which shape changed.
            EventHandler oHandler = this.AreaChanged;

            if (oHandler != null)
            {
                oHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 図形がリサイズ中のイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">ShapeBase.ResizingEventArgs</param>
        private void Shape_Resizing(object sender, AreaShapeBase.ResizingEventArgs e)
        {
            // The shape's ResizingEventArgs are passed on unchanged, with the canvas replacing the
            // shape as sender.
            EventHandler<AreaShapeBase.ResizingEventArgs> oHandler = this.AreaResizing;

            if (oHandler != null)
            {
                oHandler(this, e);
            }
        }

        #endregion
    }
}
