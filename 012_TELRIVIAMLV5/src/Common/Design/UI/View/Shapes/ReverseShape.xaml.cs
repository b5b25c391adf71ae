using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 反転オブジェクトのViewクラスを表わします。
    /// The area is painted in the on colour through the reverse content, with the shapes behind
    /// it cut out so they show reversed. In edit mode a thin frame marks the area. Objects behind
    /// learn of the area through GetIntersectReverse.
    /// </summary>
    public partial class ReverseShape : AreaShapeBase, IDisposable
    {
        private class Const
        {
            /// <summary>編集時の枠線の太さ(画面のピクセル)</summary>
            public const double BorderThickness = 1;
        }

        /// <summary>
        /// Static, so InitializeComponent runs for only one ReverseShape at a time, across all
        /// instances.
        /// </summary>
        private static readonly object m_oLockObject = new object();

        private Color m_oColor = Colors.Black;
        private Color m_oOffColor = Colors.White;

        public ReverseShape(ReverseViewModelBase oReverseViewModel, DesignViewModelBase oViewModel)
            : base(EnumShapeType.Reverse, oReverseViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
        {
            lock (m_oLockObject)
            {
                InitializeComponent();
            }
            m_oViewModel = oViewModel;
            CanDropVariable = false;
            CanMoveX = true;
            CanRotate = true;
            ResizeHandle = EnumResizeHandle.All;
        }

        /// <summary>反転ObjectのViewModel</summary>
        public ReverseViewModelBase ViewModel
        {
            get { return this.DataContext as ReverseViewModelBase; }
        }

        /// <summary>デザイン可能な場合はTrue</summary>
        public override bool IsEnableObject
        {
            get { return this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview; }
        }

        /// <summary>
        /// 反転部分の矩形を取得（反転オブジェクトは自分の範囲全体）
        /// </summary>
        public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor)
        {
            // oColor is set before the early return, because an out parameter must be assigned on
            // every path.
            oColor = m_oColor;
            if (!this.IsEnableObject)
            {
                oIntersectRect = IntRect.Empty;
                return false;
            }
            // True only for an actual overlap. For example, a base rect at x 0..100 and this shape
            // at x 50..150 give the part from 50 to 100.
            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
            return !oIntersectRect.IsEmpty;
        }

        /// <summary>反転表示の更新</summary>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            Geometry oClipGeometry, oReverseClip, oRedClip, oRedErrorClip, oClip;
            this.GetOverlayClip(out oClipGeometry, out oReverseClip, out oRedClip, out oRedErrorClip, out oClip);

            if (this.IsEnableObject)
            {
                this.ShowReverseOverlay(true, bFrontReverse, m_oColor, m_oOffColor, oReverseClip);
            }
            else if (this.m_oReverseShape != null)
            {
                this.m_oReverseShape.Visibility = Visibility.Hidden;
            }

            // The own overlay comes first, then the objects behind it and then reversed objects in
            // front, each step drawn over the one before.
            if (bBack)
            {
                this.ShowBackObjectsOverlay();
            }
            if (bFrontReverse)
            {
                this.ShowFrontReverseObjects();
            }
        }

        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);
            // A change of CanMouseOperation alone does not alter the drawing, so it does not
            // trigger a redraw.
            if (e.PropertyName == "CanMouseOperation")
            {
                return;
            }
            this.Show();
        }

        protected override void OnPlaced(bool bCreatingNew)
        {
            this.Show();
        }

        public override void OnRefresh()
        {
            this.Show();
        }

        protected override void OnPrinterChanged()
        {
            // Redraws only once a printer is set, since the print-area check needs it. The base
            // handler runs after the redraw in either case.
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                this.Show();
            }
            base.OnPrinterChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        private void Show()
        {
            // Drawing errors leave the previous rendering on screen, as the other shapes do.
            try
            {
                // Collapsed first, so the frame shows only when the edit-mode branch below turns
                // it back on.
                this.brdShape.Visibility = Visibility.Collapsed;
                // Nothing is drawn while the data is still loading or before the shape is placed;
                // Show runs again from OnPlaced.
                if (this.ViewModel.MyData.IsBeginingInit || !this.IsPlaced)
                {
                    return;
                }
                this.Visibility = this.IsEnableObject ? Visibility.Visible : Visibility.Hidden;

                if (this.ViewModel.IsEditMode)
                {
                    // Cleared first, so an error tip from an earlier position goes away once the
                    // rectangle fits the print area again.
                    this.ViewModel.ToolTip = null;
                    string sError;
                    if (!this.CheckRectInPrintArea(out sError))
                    {
                        this.ViewModel.ToolTip = CreateErrorTip(sError);
                    }
                    double dZoomScale = ZoomScale;
                    // Divided by the zoom so the frame stays 1 screen pixel wide. For example,
                    // zoom 2 gives 0.5 and zoom 0.5 gives 2. A zoom of 0 or below falls back to 1
                    // to avoid dividing by zero.
                    this.brdShape.BorderThickness = new Thickness(dZoomScale > 0 ? Const.BorderThickness / dZoomScale : Const.BorderThickness);
                    this.brdShape.BorderBrush = Brushes.Gray;
                    this.brdShape.Visibility = Visibility.Visible;
                }

                this.ShowOverlay(true, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
