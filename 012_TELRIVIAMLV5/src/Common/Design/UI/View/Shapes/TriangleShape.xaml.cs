/*
 * Builds the on-screen and print views of a triangle design object. The constructor fixes the
 * object's capabilities and fills in missing colors. Show is the single redraw path: it picks line
 * and back colors by device type, hands them to ctlBaseContent, reapplies overlays and sizes
 * canvas1. Placement, refresh, printer changes and color PropertyChanged events all funnel into
 * Show. The static GetPrintUIElement builds a throwaway shape from plain data and moves its canvas
 * into a new transformed Grid for printing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// TriangleShape.xaml の相互作用ロジック
    /// </summary>
    public partial class TriangleShape : AreaShapeBase
    {
        /// <summary>
        /// Holds the reverse flag from the previous Show, so the next ShowOverlay also redraws back
        /// objects when reverse turns off: previous true, now false gives ShowOverlay(false ||
        /// true, true), and only then does this become false.
        /// </summary>
        private bool m_bReverse = false;
        /// <summary>
        /// Captured once at construction and exposed through DeviceType; Show and ShowOverlay read
        /// m_oViewModel.Settings.DeviceType live instead, so the two can differ if settings change
        /// later.
        /// </summary>
        private EnumDeviceType m_oDeviceType;
        /// <summary>
        /// Static, so one lock is shared by every TriangleShape and InitializeComponent runs for
        /// one instance at a time.
        /// </summary>
        private static object m_oLockObject = new object();

        /// <summary>
        /// Triangleクラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="oTriangleViewModel"></param>
        /// <param name="oViewModel"></param>
        public TriangleShape(TriangleViewModelBase oTriangleViewModel, DesignViewModelBase oViewModel)
            : base(EnumShapeType.Triangle, oTriangleViewModel, oViewModel, EnumEffectType.None)
        { 
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            m_oDeviceType = oViewModel.Settings.DeviceType;
            m_bReverse = false;
                        // カラー機拡張の場合
            if (oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // 背景フラグを削除（初期：ON→OFF）
                oTriangleViewModel.MyData.IsBackground = false;
            }
            // Triangles refuse variable drops but can move horizontally, rotate and resize from
            // every handle.
            CanDropVariable = false;
            CanMoveX = true;
            CanRotate = true;
            ResizeHandle = TELRIVIA.MLV5.Controls.EnumResizeHandle.All;

            //20240519 null対策
            if (oTriangleViewModel.MyData.LineColor == null)
            {
                // OnPlaced, the Loaded handlers and Show all dereference LineColor and
                // BackGroundColor, so null values are replaced with black line and transparent
                // background before any of them run.
                oTriangleViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Black);
            }
            if (oTriangleViewModel.MyData.BackGroundColor == null)
            {
                oTriangleViewModel.MyData.BackGroundColor = new ObjectColorSettings(Colors.Transparent);
            }

        }

        /// <summary>
        /// Viewを取得します。
        /// </summary>
        public TriangleViewModelBase ViewModel
        {
            // Returns null when DataContext is not a TriangleViewModelBase, and every member that
            // reads ViewModel.MyData would then throw.
            get { return this.DataContext as TriangleViewModelBase; }
        }
        
        /// <summary>
        /// オブジェクトが有効か取得します。
        /// </summary>
        public override bool IsEnableObject
        {
            // Enabled while editing, or in preview only when the data allows preview.
            get { return (ViewModel.IsEditMode || ViewModel.MyData.CanPreview); }
        }

        /// <summary>
        /// デバイスタイプを取得します。
        /// </summary>
        public EnumDeviceType DeviceType
        {
            get { return m_oDeviceType; }
        }

        /// <summary>
        /// 印刷すべきUIElementオブジェクトと、シートの左上からの相対位置（ドット）を求めます。
        /// </summary>
        /// <param name="oUI">印刷すべきUIElementオブジェクトが格納されます。</param>
        /// <param name="oRelativeShapePlace">シートの左上からの相対位置（ドット）が格納されます。</param>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Triangle ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // Wraps the bare Triangle data in a fresh view model so a temporary shape can render
            // it.
            TriangleViewModelBase oTriangleViewModel = new TriangleViewModelBase(ObjectData);

            // The shape is disposed at the end of the using block, but its canvas1 survives
            // because it is reparented into base_grid below.
            using (TriangleShape oTriangleShape = new TriangleShape(oTriangleViewModel, oDesignViewModel))
            {
                // Placed at the origin; the position relative to the sheet is returned separately
                // through oRelativeShapePlace.
                oTriangleShape.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);

                // 保持しているPixelWidthとPixelHeightが正しいか念のためチェック
                oTriangleShape.OnRefresh();

                oRelativeShapePlace = oTriangleShape.GetPrintUIElementPlace(
                    bIsSheetRotated,
                    bIsMirrorRotated);

                Grid base_grid = new Grid()
                {
                    Height = oTriangleShape.Height,
                    Width = oTriangleShape.Width
                };

                // BeginInit and EndInit bracket the child and transform setup so the grid is
                // initialized once with everything in place.
                base_grid.BeginInit();

                // シェイプ全体
                // ここが鬼門！ 
                oTriangleShape.ShapeContents.Clear();

                // ここが鬼門のための対応
                base_grid.Children.Add(oTriangleShape.canvas1);

                // The shape's layout transform is carried over inside a group, so an empty group
                // is used when there is none.
                TransformGroup layoutGroup = new TransformGroup();
                if (oTriangleShape.LayoutTransform != null)
                {
                    layoutGroup.Children.Add(oTriangleShape.LayoutTransform);
                }
                base_grid.LayoutTransform = layoutGroup;

                // Render transforms apply in child order: the shape's own transform, then the
                // 180-degree turn for a reversed sheet, then the horizontal mirror.
                TransformGroup renderGroup = new TransformGroup();

                // 元変形
                if (oTriangleShape.RenderTransform != null)
                {
                    renderGroup.Children.Add(oTriangleShape.RenderTransform);
                }

                // シートが逆回転
                if (bIsSheetRotated)
                {
                    renderGroup.Children.Add(new RotateTransform(180));
                }

                // ミラー
                if (bIsMirrorRotated)
                {
                    // ScaleTransform(-1, 1) flips only the X axis; with no center given, it and
                    // the rotation act about the grid's origin.
                    renderGroup.Children.Add(new ScaleTransform(-1, 1));
                }
                base_grid.RenderTransform = renderGroup;

                base_grid.EndInit();

                // Both out parameters are set before the using block ends, so every normal return
                // delivers a grid and a place.
                oUI = base_grid;
            }
        }

        //---------------------------------------------------------
        // オーバーレイ関連
        //---------------------------------------------------------

        /// <summary>
        /// オーバーレイを表示します。
        /// </summary>
        /// <param name="bBack"></param>
        /// <param name="bFrontReverse"></param>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // 下から描画します。
            // 描画範囲決定
            ctlBaseContent.Clip = null;

            // 赤オーバーレイ初期化
            HideRedOverlay();

            // エラーオーバーレイ初期化
            HideRedErrorOverlay();

            Geometry clipGeometry, redClipGeometry, redErrorClipGeometry;
            // The second clip is discarded; the last one is used only for color-printer preview.
            GetOverlayClip(out clipGeometry, out _, out redClipGeometry, out redErrorClipGeometry, out var colorClipGeometry);
            ctlBaseContent.Clip = clipGeometry;

            // 赤オーバーレイ表示
            if (redClipGeometry != null)
            {
                ShowRedOverlay(redClipGeometry);
            }

            // エラーオーバーレイ表示
            if (redErrorClipGeometry != null)
            {
                ShowRedErrorOverlay(redErrorClipGeometry);
            }

            // カラー印刷
            // カラー機能拡張
            if (ObjectViewModel.IsEditMode == false &&
                m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // Only in preview on a color printer is the whole control clipped; this method
                // never clears Clip in the other cases.
                Clip = colorClipGeometry;
            }

            // 背面オブジェクトのオーバーレイ表示
            if (bBack)
            {
                ShowBackObjectsOverlay();
            }

            // オーバーレイ表示
            if (bFrontReverse)
            {
                ShowFrontReverseObjects();
            }
        }

        /// <summary>
        /// エリアシェイプブラシを取得します。
        /// </summary>
        /// <returns></returns>
        public override Brush GetAreaShapeBrush()
        {
            // A disabled object contributes no area brush, so callers receive null.
            if (IsEnableObject == false)
            {
                return null;
            }

            // The brush wraps ctlBaseContent's current DrawGroup, as returned by the DrawGroup
            // override.
            DrawingBrush brush = new DrawingBrush(DrawGroup);
            return brush;
        }

        public override DrawingGroup DrawGroup
        {
            get
            {
                return ctlBaseContent.DrawGroup;
            }
        }

        /// <summary>
        /// 配置済みの場合に呼びさされます。
        /// </summary>
        protected override void OnPlaced(bool bCreatingNew)
        {
            // 配置
            // ※PixelWidth・PixelHeightを取得するため強制的に呼び出しておく。
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            // Color change notifications are detached while Show runs, so they cannot re-enter it;
            // the -= before += also leaves exactly one handler attached.
            ViewModel.MyData.BackGroundColor.PropertyChanged -= Data_PropertyChanged;
            Show();
            ViewModel.MyData.LineColor.PropertyChanged += Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged += Data_PropertyChanged;
        }

        /// <summary>
        /// 印刷フォーマット、デバイス設定が変更された時に呼ばれます。
        /// ※主にViewのSettingsChanged内部から呼ばれます。
        /// </summary>
        public override void OnRefresh()
        {
            Show();
        }

        /// <summary>
        /// プリンタ選択時に呼び出されます。
        /// </summary>
        protected override void OnPrinterChanged()
        {
            // A redraw happens only once a printer is selected, but the base handler always runs.
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                Show();
            }
            base.OnPrinterChanged();
        }

        /// <summary>
        /// オブジェクトのリソースを解放します。
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 設定を表示します。
        /// </summary>

        private void Show()
        {
            // Any exception is swallowed, which can leave visibility, overlays or canvas size half
            // updated.
            try
            {
                // Nothing is drawn while data initialization is in progress or before placement,
                // because PixelWidth and PixelHeight are not yet meaningful.
                if (ViewModel.MyData.IsBeginingInit == true)
                {
                    return;
                }

                if (IsPlaced == false)
                {
                    return;
                }

                // A disabled object with no DrawGroup yet returns while still Visible; once it has
                // a DrawGroup it is hidden but still redrawn.
                Visibility = Visibility.Visible;
                if (!IsEnableObject)
                {
                    if (ctlBaseContent.DrawGroup == null)
                    {
                        return;
                    }
                    Visibility = Visibility.Hidden;
                }

                // エラーチェック
                bool bIsError = false;
                // Errors are checked only in edit mode; in preview bIsError stays false.
                if (ViewModel.IsEditMode)
                {
                    bIsError = CheckError();
                }

                Color canvasLineColor, lineColor;
                bool bIsReverse;
                Color canvasBackColor, backColor;

                // On this device GetColor derives the display colors and the reverse flag from the
                // error state and the global data reference. Other devices use the stored print
                // colors directly and never reverse.
                if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    GetColor(
                        bIsError,
                        ViewModel.MyData.HasGlobalDataReference,
                        out canvasLineColor,
                        out canvasBackColor,
                        out lineColor,
                        out backColor,
                        out bIsReverse);
                }
                else
                {
                    bIsReverse = false;

                    // The attribute here is based on HasGlobalInfoReference, while the other
                    // branch passes HasGlobalDataReference.
                    EnumAttributeType AttributeType = GetObjectAttribute(
                        bIsError,
                        ViewModel.MyData.HasGlobalInfoReference);

                    // 線色を印刷用として登録
                    canvasLineColor = ViewModel.MyData.LineColor.PrintColor;
                    lineColor = ViewModel.MyData.LineColor.PrintColor;

                    // 背景色を印刷用として登録
                    canvasBackColor = ViewModel.MyData.BackGroundColor.PrintColor;
                    backColor = ViewModel.MyData.BackGroundColor.PrintColor;
                    
                    // カラー機なら、ここで当オブジェクトの状態を確定(自身が保有している色、可変, グローバルIDの設定状態よりEnumAttributeTypeを返却している)
                    DisplayColorObjectStatus(AttributeType, false, false);
                }

                ctlBaseContent.Show(this, canvasLineColor, canvasBackColor, bIsReverse);

                // オーバーレイ設定
                ShowOverlay(bIsReverse || m_bReverse, true);
                // Must be recorded after ShowOverlay, which still needs the previous value.
                m_bReverse = bIsReverse;

                // キャンバスサイズ
                canvas1.Width = PixelWidth;
                // The canvas takes the pixel size computed during placement, anchored top-left so
                // it does not stretch inside its parent.
                canvas1.Height = PixelHeight;

                // キャンバスのサイズを縮小
                canvas1.VerticalAlignment = VerticalAlignment.Top;
                canvas1.HorizontalAlignment = HorizontalAlignment.Left;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs up to three checks: print area, color variables (color printer only) and print
        /// condition. It sets the tooltip to the combined messages, or clears it when there are
        /// none, and returns whether any error was found.
        /// </summary>
        private bool CheckError()
        {
            var messages = new UniqueList<string>();

            if (!CheckRectInPrintArea(out var area))
            {
                messages.AddItem(area);
            }
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter && 
                !ViewModel.CheckColorVariable(out var color))
            {
                messages.AddItem(color);
            }
            if (!ViewModel.CheckPrintCondition(out string message))
            {
                messages.AddItem(message);
            }

            if (messages.Count <= 0)
            {
                ViewModel.ToolTip = null;
                return false;
            }

            // ToString of the collected list becomes the error tooltip text.
            ViewModel.ToolTip = CreateErrorTip(messages.ToString());
            return true;
        }
        #region イベント
        /// <summary>
        /// ロード時に色設定の変更通知を登録します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TriangleShape_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription even if Loaded fires again after
            // OnPlaced has already subscribed.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.LineColor.PropertyChanged += Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged += Data_PropertyChanged;
        }

        private void TriangleShape_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching on unload stops the data objects from holding this view and redrawing it
            // after it leaves the tree.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged -= Data_PropertyChanged;
        }

        protected override void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);
            // Size and mouse-operation changes are ignored here, so they skip a full redraw; any
            // other property redraws through Show.
            switch (e.PropertyName)
            {
                case "CanMouseOperation":
                case "Height":
                case "Width":
                    return;
                default:
                    Show();
                    break;
            }
        }
        #endregion

    }
}
