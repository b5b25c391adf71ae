/*
 * Renders a table object on the design surface and for print, taking line and background colors
 * from the table data, drawing through ctlBaseContent and laying reverse, red and red-error
 * overlays over it with clip geometries. Show is the central redraw path; the constructor,
 * OnPlaced, OnRefresh, printer changes and data change notifications all call it, and it returns
 * at once while the data is initializing or before the shape is placed. Handlers on the LineColor
 * and BackGroundColor objects are removed and then re-added in OnPlaced and Loaded, so they stay
 * single, and are dropped on Unloaded. GetPrintUIElement builds a throwaway shape and moves its
 * canvas into a new Grid for printing. The routed commands and a lock object are static and shared
 * by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using TELRIVIA.MLV5.Common.WPF;
using TELRIVIA.MLV5.Common.Design.Data;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class TableShape : AreaShapeBase
    {
        /// <summary>
        /// TableShapeで使用する定数クラス
        /// </summary>
        public class Const
        {
            #region ◆定数◆（Const）

            /// <summary>
            /// アウトライン枠色
            /// </summary>
            public static Color SelectedColor = Colors.Magenta;

            #endregion
        }

        #region ◆定義（enum）◆

        /// <summary>
        /// 罫線編集状況列挙
        /// </summary>
        private enum EnumEditStatus
        {
            /// <summary>
            /// 編集無し
            /// </summary>
            None,
            /// <summary>
            /// 編集準備
            /// </summary>
            Ready,
            /// <summary>
            /// 編集ボタン押下待ち
            /// </summary>
            EditWaiting,
            /// <summary>
            /// 編集中
            /// </summary>
            Editing
        }

        /// <summary>
        /// 格線移動モード列挙
        /// </summary>
        private enum EnumMoveLineMode
        {
            /// <summary>
            /// なし
            /// </summary>
            None,
            /// <summary>
            /// 垂直
            /// </summary>
            Vertical,
            /// <summary>
            /// 水平
            /// </summary>
            Horizontal
        }


        /// <summary>
        /// 編集モード列挙
        /// </summary>
        private enum EnumEditMode
        {
            /// <summary>
            /// 無し
            /// </summary>
            None,
            /// <summary>
            /// 罫線移動
            /// </summary>
            LineMove,
            /// <summary>
            /// セル結合 or 分割
            /// </summary>
            UnionOrCombine
        }

        #endregion

        #region ★メンバ変数★（Member Variable）

        /// <summary>
        /// 罫線線カラー
        /// </summary>
        private Color m_oColor = new Color();

        /// <summary>
        /// 罫線線Offカラー
        /// </summary>
        private Color m_oOffColor = new Color();

        /// <summary>
        /// 反転フラグ
        /// </summary>
        private bool m_bReverse = false;

        /// <summary>
        /// デバイスタイプ
        /// </summary>
        private EnumDeviceType m_oDeviceType;

        /// <summary>
        /// 移動中Index
        /// </summary>
        private int m_oMovingChildIndex = -1;

        /// <summary>
        /// 移動開始時点での移動範囲最小値
        /// </summary>
        private double m_nMoveMinLocation = -1;

        /// <summary>
        /// 移動開始時点での移動範囲最大値
        /// </summary>
        private double m_nMoveMaxLocation = -1;

        /// <summary>
        /// ライン移動中かどうか
        /// </summary>
        private bool m_oIsLineMove = false;

        /// <summary>
        /// 編集状況
        /// </summary>
        private EnumEditStatus m_oEditStatus = EnumEditStatus.None;

        /// <summary>
        /// 移動モード
        /// </summary>
        private EnumMoveLineMode m_eMoveLineMode = EnumMoveLineMode.None;

        /// <summary>
        /// カーソルが自分の上にあるかどうか
        /// </summary>
        private bool m_bHasCursorOnThisObject;

        /// <summary>
        /// ロック用オブジェクト
        /// </summary>
        private static object m_oLockObject;

        #endregion

        #region ◆コマンド◆

        /// <summary>
        /// セル変更コマンド
        /// </summary>
        public static RoutedCommand CellChangeCommand;

        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public static RoutedCommand CancelCommand;

        /// <summary>
        /// 確定コマンド
        /// </summary>
        public static RoutedCommand ConfirmCommand;

        /// <summary>
        /// 分割コマンド
        /// </summary>
        public static RoutedCommand SplitCommand;

        /// <summary>
        /// 結合コマンド
        /// </summary>
        public static RoutedCommand CombineCommand;

        #endregion


        /// <summary>
        /// クラスを使用する前、最初の１回に一度だけコールされる。
        /// </summary>
        static TableShape()
        {
            // Routed commands are created once per type, so every TableShape instance refers to
            // the same five command objects.
            CellChangeCommand = new RoutedCommand();
            CancelCommand = new RoutedCommand();
            ConfirmCommand = new RoutedCommand();
            SplitCommand = new RoutedCommand();
            CombineCommand = new RoutedCommand();
            // The lock object is static, so all constructors, whatever instance or thread,
            // serialize on this one object.
            m_oLockObject = new object();
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TableShape(TableViewModelBase oTableViewModel, DesignViewModelBase oViewModel)
            : base(EnumShapeType.Table, oTableViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
        {

            // InitializeComponent runs under the type-wide lock, so only one instance loads its
            // XAML at a time.
            lock (m_oLockObject)
            {
                this.InitializeComponent();  // XAMLをロードし、要素ツリ－のルートを生成する
            }

            // The device type is captured once here; DeviceType returns this snapshot, while Show
            // and ShowOverlay read the current value from m_oViewModel.Settings.
            m_oDeviceType = oViewModel.Settings.DeviceType;

            // Starting false means the first Show passes only the option reverse flag to
            // ShowOverlay.
            m_bReverse = false;
            m_oViewModel = oViewModel;
            this.CanDropVariable = false;
            this.CanMoveX = true;
            this.CanRotate = true;

            // Null colors get defaults, black lines and a transparent background, because Show
            // reads both PrintColor values and OnPlaced and Loaded subscribe to both objects'
            // PropertyChanged events without null checks.
            if (oTableViewModel.MyData.LineColor == null)
            {
                oTableViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Black);
            }
            if (oTableViewModel.MyData.BackGroundColor == null)
            {
                oTableViewModel.MyData.BackGroundColor = new ObjectColorSettings(Colors.Transparent);
            }

            // If the shape is not yet placed, or its data is still initializing, Show returns
            // without drawing; OnPlaced calls it again once placement happens.
            this.Show();
        }

        /// <summary>
        /// ViewModel（マスタ）
        /// </summary>
        public new TableViewModelBase ViewModel
        {
            // Returns null when DataContext is not a TableViewModelBase; the members below
            // dereference it without checking.
            get { return DataContext as TableViewModelBase; }
        }

        /// <summary>
        /// オブジェクトが使用可能かどうか
        /// </summary>
        public override bool IsEnableObject
        {
            get
            {
                // Enabled in edit mode, or outside it only when the data allows preview; this flag
                // controls visibility in Show, brush creation and whether the reverse overlay is
                // shown.
                return
                    ViewModel.IsEditMode ||
                    ViewModel.MyData.CanPreview;
            }
        }

        /// <summary>
        /// デバイスタイプ
        /// </summary>
        public EnumDeviceType DeviceType
        {
            get { return m_oDeviceType; }
        }

        /// <summary>
        /// 印刷表示用UI取得
        /// </summary>
        /// <param name="bIsSheetRotated">シート回転制御用</param>
        /// <param name="bIsMirrorRotated">シートミラー制御用</param>
        /// <param name="ObjectData">指定データオブジェクト</param>
        /// <param name="oUI">取得UIElement</param>
        /// <param name="oRelativeShapePlace">相対シート上の位置</param>
        static public void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, TELRIVIA.MLV5.Common.Design.Data.Table ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // The data is wrapped in a new view model and a temporary shape; the using block
            // disposes that shape once its canvas has been moved into the returned Grid.
            var ms = new TableViewModelBase(ObjectData);
            using (var tmpObject = new TableShape(ms, oDesignViewModel))
            {
                // Placing at the origin draws the shape with the data's own rectangle and
                // rotation; OnRefresh then forces a Show, and the on-sheet position comes back
                // separately through GetPrintUIElementPlace.
                tmpObject.Place(new Point(0.0f, 0.0f), ObjectData.AreaShapeRect, ObjectData.Rotation);
                tmpObject.OnRefresh();
                oRelativeShapePlace = tmpObject.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);
                Grid grid1 = new Grid() { Height = tmpObject.Height, Width = tmpObject.Width };
                grid1.BeginInit();
                // ShapeContents is cleared before canvas1 is added to the grid, because a WPF
                // element can be the child of only one parent at a time.
                tmpObject.ShapeContents.Clear();
                grid1.Children.Add(tmpObject.canvas1);
                // The shape's layout transform is moved onto the grid so it still applies to the
                // canvas once the canvas sits outside the shape.
                TransformGroup tgl = new TransformGroup();
                if (tmpObject.LayoutTransform != null)
                {
                    tgl.Children.Add(tmpObject.LayoutTransform);
                }
                grid1.LayoutTransform = tgl;

                // Render transforms apply in order: the shape's own, then a 180 degree turn for a
                // rotated sheet, then a horizontal flip for a mirrored sheet; with both flags set,
                // rotate then scale (-1, 1) together equal a vertical flip.
                TransformGroup tg = new TransformGroup();
                if (tmpObject.RenderTransform != null)
                {
                    tg.Children.Add(tmpObject.RenderTransform);
                }
                if (bIsSheetRotated)
                {   //シート用回転
                    tg.Children.Add(new RotateTransform(180.0f));
                }
                if (bIsMirrorRotated)
                {   //シートミラー用回転
                    tg.Children.Add(new ScaleTransform(-1, 1));
                }
                grid1.RenderTransform = tg;
                grid1.EndInit();

                oUI = grid1;
            }
        }

        /// <summary>
        /// オーバーレイ表示
        /// </summary>
        /// <param name="bBack">背面出力用フラグ</param>
        /// <param name="bFrontReverse">オブジェクト規定の反転表示をサポートするかどうか</param>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // The clip and both red overlays are reset first, so geometry from an earlier call
            // does not remain when this call computes null regions.
            ctlBaseContent.Clip = null;
            HideRedOverlay();
            HideRedErrorOverlay();

            System.Windows.Media.Geometry oClipGeometry;
            System.Windows.Media.Geometry oClipFGeometry;
            System.Windows.Media.Geometry oClipRGeometry;
            System.Windows.Media.Geometry oClipEGeometry;
            System.Windows.Media.Geometry oClipShapeGeometry;

            // The red and red-error geometries may come back null, in which case that overlay
            // stays hidden.
            GetOverlayClip(
                out oClipGeometry,    //返す背面用通常用 
                out oClipFGeometry,   //返す背面用通常Rec 
                out oClipRGeometry,   //返す背面用赤 
                out oClipEGeometry,   //返す背面用赤点滅 
                out oClipShapeGeometry  //返す印刷用Clip
                );

            // In reverse print mode the content is drawn through the reverse overlay, using the
            // line and off colors stored by the latest Show and clipped to the normal-rect
            // geometry; the base content's clip stays null.
            if (ObjectData.PrintColor == EnumPrintColor.Reverse)
            {
                if (this.IsEnableObject)
                {
                    ShowReverseOverlay(bBack, bFrontReverse, m_oColor, m_oOffColor, oClipFGeometry);
                }
                else
                    if (m_oReverseShape != null)
                    {
                        m_oReverseShape.Visibility = Visibility.Collapsed;
                    }
            }
            else
            {
                // Outside reverse mode the base content itself is clipped to the normal geometry.
                ctlBaseContent.Clip = oClipGeometry;
            }

            if (oClipRGeometry != null)
            {
                ShowRedOverlay(oClipRGeometry);
            }
            if (oClipEGeometry != null)
            {
                ShowRedErrorOverlay(oClipEGeometry);
            }


            //CustomDraw方法が異なる場合だけカラープリンター用の緑色配置エリア以外の部分の外のは透過する
            if (!this.ObjectViewModel.IsEditMode && m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // The whole shape is clipped to the print geometry only outside edit mode on a
                // color printer.
                this.Clip = oClipShapeGeometry;
            }

            // Back objects and front reverse objects are drawn only when the caller asks for them.
            if (bBack)
            {
                ShowBackObjectsOverlay();
            }
            if (bFrontReverse)
            {
                ShowFrontReverseObjects();
            }
        }

        /// <summary>
        /// 図形一括のBrush取得
        /// </summary>
        /// <returns>Brush</returns>
        public override Brush GetAreaShapeBrush()
        {
            // A disabled shape yields no brush; otherwise each call wraps the base content's
            // current drawing group in a new DrawingBrush.
            if (!IsEnableObject)
            {
                return null;
            }
            else
            {
                return new DrawingBrush(DrawGroup);
            }
        }

        /// <summary>
        /// 本体設計を取得
        /// </summary>
        public override System.Windows.Media.DrawingGroup DrawGroup
        {
            get { return ctlBaseContent.DrawGroup; }
        }

        /// <summary>
        /// リソースの破棄を実施
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 配置後処理
        /// </summary>
        protected override void OnPlaced(bool bCreatingNew)
        {
            // Removing before adding keeps exactly one subscription per color object even when
            // OnPlaced runs more than once or after Loaded; Show runs while both handlers are
            // detached.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged -= Data_PropertyChanged;
            Show();
            ViewModel.MyData.LineColor.PropertyChanged += Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged += Data_PropertyChanged;
        }

        /// <summary>
        /// 外部データ更新
        /// </summary>
        public override void OnRefresh()
        {
            this.Show();
        }

        /// <summary>
        /// プリンタ変更時処理
        /// </summary>
        protected override void OnPrinterChanged()
        {
            // Redraws only once a printer is set; the base handler runs in either case.
            if (m_oViewModel != null &&
                m_oViewModel.Printer != null)
            {
                this.Show();
            }
            base.OnPrinterChanged();
        }

        /// <summary>
        /// 反転情報の取得
        /// </summary>
        /// <param name="oBaseRect">判定用矩形(ドット)</param>
        /// <param name="oIntersectRect">反転情報(ドット、データ座標系)</param>
        /// <param name="oColor">返す反転色</param>
        /// <returns>反転情報が存在する場合true、それ以外false</returns>
        public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor)
        {
            // The color is set even when the method returns false, because out parameters must
            // always be assigned.
            oColor = m_oColor;

            // Only reverse print mode contributes; the result is the overlap of the probe
            // rectangle with this shape's DotRect, and a probe that misses the table gives an
            // empty rectangle and false.
            if (ViewModel.MyData.PrintColor != EnumPrintColor.Reverse)
            {
                oIntersectRect = IntRect.Empty;
                return false;
            }

            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
            return (!oIntersectRect.IsEmpty);
        }

        /// <summary>
        /// 表示
        /// </summary>
        private void Show()
        {
            //初期化中には何もしない
            if (ViewModel.MyData.IsBeginingInit)
            {
                return;
            }

            //配置されていない場合は、処理を行わない。
            if (this.IsPlaced == false)
            {
                return;
            }

            // Visibility is reset to Visible on each call and then collapsed when disabled; a
            // disabled shape whose DrawGroup is still null keeps Visible and returns without
            // drawing.
            Visibility = Visibility.Visible;
            if (IsEnableObject == false)
            {
                if (ctlBaseContent.DrawGroup == null)
                {
                    return;
                }
                Visibility = Visibility.Collapsed;
            }

            // This flag is always passed as false to the color lookups below.
            bool oIsControlError = false;

            Color c1;
            Color c2;
            Color oOptionReverseColor;
            Color oOptionReverseOffColor;
            bool oOptionReverse;
            // Color printers get line, background and option reverse colors from GetColor; other
            // devices use the print colors of the data's line and background settings, with option
            // reverse off.
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                GetColor(oIsControlError, ViewModel.MyData.HasGlobalDataReference,
                    out c1, out c2,
                    out oOptionReverseColor,
                    out oOptionReverseOffColor,
                    out oOptionReverse);
            }
            else
            {
                oOptionReverse = false;
                GetObjectAttribute(oIsControlError, ViewModel.MyData.HasGlobalInfoReference);
                c1 = ViewModel.MyData.LineColor.PrintColor;
                oOptionReverseColor = ViewModel.MyData.LineColor.PrintColor;
                c2 = ViewModel.MyData.BackGroundColor.PrintColor;
                oOptionReverseOffColor = ViewModel.MyData.BackGroundColor.PrintColor;
            }

            // The stored colors are read later by ShowOverlay and GetIntersectReverse.
            m_oColor = c1;
            m_oOffColor = c2;


            // Missing line positions are computed before drawing, so ctlBaseContent.Show receives
            // data whose vertical and horizontal locations are set.
            if (ViewModel.MyData.HasVerticalLocation == false)
            {
                ViewModel.MyData.CalcVerticalLocation();
            }
            if (ViewModel.MyData.HasHorizontalLocation == false)
            {
                ViewModel.MyData.CalcHorizontalLocation();
            }

            Color oColor1;
            Color oColor2;
            // In reverse mode the base content is hidden and the colors swap roles: the line color
            // becomes the second color, and the first is the background color in edit mode or
            // black otherwise; red lines on white give white and red in edit mode, black and red
            // outside it.
            if (ViewModel.ObjectData.PrintColor == EnumPrintColor.Reverse)
            {
                ctlBaseContent.Visibility = Visibility.Collapsed;
                oColor2 = c1;
                if (ViewModel.IsEditMode)
                {
                    oColor1 = c2;
                }
                else
                {
                    oColor1 = Colors.Black;
                }
            }
            else
            {
                // Outside reverse mode any reverse shape built earlier is removed, and the line
                // and background colors are passed in their usual order.
                ctlBaseContent.Visibility = Visibility.Visible;
                if (m_oReverseShape != null)
                {
                    ShapeContents.Remove(m_oReverseShape);
                    m_oReverseShape = null;
                }
                oColor1 = c1;
                oColor2 = c2;
            }
            ctlBaseContent.Show(this, PixelSize, ViewModel.MyData, oColor1, oColor2);
            // The previous flag is OR-ed in before being overwritten, so the call after option
            // reverse turns off still draws back objects once: true then false passes true on both
            // calls, and false only on the third.
            ShowOverlay((oOptionReverse || m_bReverse), true);
            m_bReverse = oOptionReverse;
            // The canvas is sized to the shape's pixel size and anchored at the top left.
            canvas1.Width = PixelWidth;
            canvas1.Height = PixelHeight;
            canvas1.VerticalAlignment = VerticalAlignment.Top;
            canvas1.HorizontalAlignment = HorizontalAlignment.Left;
        }

        private void ConfirmCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void ConfirmCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void CellChangeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CellChangeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void SplitCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void SplitCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void CombineCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CombineCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        /// <summary>
        /// ロード時処理
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">ルーテッドイベント引数</param>
        private void TableShape_Loaded(object sender, RoutedEventArgs e)
        {
            // The same remove-then-add pattern as OnPlaced keeps a single handler when Loaded
            // follows placement.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.LineColor.PropertyChanged += Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged += Data_PropertyChanged;
        }

        /// <summary>
        /// アンロード時処理
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">ルーテッドイベント引数</param>
        private void TableShape_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading drops both subscriptions; a later Loaded or OnPlaced restores them.
            ViewModel.MyData.LineColor.PropertyChanged -= Data_PropertyChanged;
            ViewModel.MyData.BackGroundColor.PropertyChanged -= Data_PropertyChanged;
        }

        /// <summary>
        /// データオブジェクトの変更通知がイベントコールされた時の処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベントデータ</param>
        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first; changes to CanMouseOperation or TypeString stop there,
            // while any other property change pushes the data into ctlBaseContent and then redraws
            // through Show.
            base.Data_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "CanMouseOperation":
                case "TypeString":
                    return;
            }
            ctlBaseContent.UpdateData(ViewModel.MyData);
            Show();
        }
    }
}
