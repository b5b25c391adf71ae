/*
 * Renders a rectangle view model as a WPF shape on the design surface and can also build a
 * standalone print element from a rectangle's data. The constructor fills in missing line and
 * background color settings and turns the background off on color printers. Placement, refresh,
 * printer change and color-setting changes all lead to Show. Show picks the line and fill colors,
 * swaps them for reversed printing, draws through ctlBaseContent and then lays the overlays over
 * it with ShowOverlay. The colors Show chose last are kept in fields so that ShowOverlay and
 * GetIntersectReverse can reuse them.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	/// <summary>
	/// Interaction logic for RectangleShape.xaml
	/// </summary>
	public partial class RectangleShape :AreaShapeBase,IDisposable
	{
		#region Private Data Members

		/// <summary>
		/// Line color chosen by the last Show; black until Show first runs. ShowOverlay passes it
		/// as the reverse color, and GetIntersectReverse reports it.
		/// </summary>
		private Color m_oColor = Colors.Black;
		/// <summary>
		/// Fill color chosen by the last Show, passed to ShowReverseOverlay as the off color.
		/// </summary>
		private Color m_oOffColor = Colors.White;
		/// <summary>
		/// Reverse flag from the previous Show. It is OR-ed with the current flag, so the first
		/// Show after reversal turns off still asks ShowOverlay to redraw the back-object overlays.
		/// </summary>
		private bool m_bReverse = false;
		private EnumDeviceType m_oDeviceType = EnumDeviceType.TelriviaPrinter;
		/// <summary>
		/// Static, so one lock is shared by every instance and InitializeComponent runs for only
		/// one shape at a time across threads.
		/// </summary>
		private static Object m_oLockObject = new object();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public RectangleShape(RectangleViewModelBase oRectangleViewModel, DesignViewModelBase oViewModel)
			: base(EnumShapeType.Rectangle, oRectangleViewModel, oViewModel
			, EnumEffectType.None)
		{
			// Initializing under multi thread.
			lock (m_oLockObject)
			{
				this.InitializeComponent();
			}

			// Device type is captured once here for the DeviceType property, while Show and
			// CheckError read the current settings on each call.
			this.m_oDeviceType = oViewModel.Settings.DeviceType;
			this.m_bReverse = false;


			// On color printers the data's background flag is forced off whenever a shape is
			// built, including for print elements.
			if (oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
			{
				oRectangleViewModel.MyData.IsBackground = false;
			}


			// Missing color settings get defaults here, so later code can read PrintColor and
			// attach PropertyChanged handlers without null checks.
			if (oRectangleViewModel.MyData.LineColor == null)
			{
				oRectangleViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Black);
			}

			if (oRectangleViewModel.MyData.BackGroundColor == null)
			{
				oRectangleViewModel.MyData.BackGroundColor = new ObjectColorSettings(Colors.Transparent);
			}

			this.CanDropVariable = false;

			this.CanMoveX = true;
			this.CanRotate = true;
			this.ResizeHandle = EnumResizeHandle.All;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Null when the DataContext is not a RectangleViewModelBase.
		/// </summary>
		public RectangleViewModelBase ViewModel
		{
			get { return this.DataContext as RectangleViewModelBase; }
		}

		/// <summary>
		/// 機能が使用できるかどうかを表すフラグ
		/// </summary>
		public override bool IsEnableObject
		{
			get
			{
				// Always enabled in edit mode; outside edit mode it is enabled only when the data
				// allows preview.
				return this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview;
			}
		}

        public EnumDeviceType DeviceType
        {
            get { return this.m_oDeviceType; }
        }

		#endregion

        /// <summary>
        /// Builds a temporary shape at the origin, draws it with OnRefresh and moves its canvas1
        /// into a new Grid of the same size. The shape's transforms are copied onto the Grid, with
        /// the sheet rotation and mirror added on top. The temporary shape is disposed when the
        /// using block ends, and only the Grid and the relative place are returned.
        /// </summary>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Rectangle ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            using (RectangleShape oUIElement = new RectangleShape(new RectangleViewModelBase(ObjectData), oDesignViewModel))
            {
                oUIElement.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oUIElement.OnRefresh();
                oRelativeShapePlace = oUIElement.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                Grid oShape = new Grid()
                {
                    Height = oUIElement.Height,
                    Width = oUIElement.Width
                };
                oShape.BeginInit();
                // The shape's contents are cleared before canvas1 is given to the grid, because
                // WPF will not add an element that is still a child of another panel.
                oUIElement.ShapeContents.Clear();
                oShape.Children.Add(oUIElement.canvas1);
                TransformGroup oLayoutTransform = new TransformGroup();
                if (oUIElement.LayoutTransform != null)
                {
                    oLayoutTransform.Children.Add(oUIElement.LayoutTransform);
                }
                oShape.LayoutTransform = oLayoutTransform;

                TransformGroup oRenderTransform = new TransformGroup();
                if (oUIElement.RenderTransform != null)
                {
                    oRenderTransform.Children.Add(oUIElement.RenderTransform);
                }
                // A TransformGroup applies its children in order, so the 180° turn comes after the
                // shape's own render transform, and the horizontal mirror comes last.
                if (bIsSheetRotated)
                {
                    oRenderTransform.Children.Add(new RotateTransform(180));
                }
                if (bIsMirrorRotated)
                {
                    oRenderTransform.Children.Add(new ScaleTransform(-1, 1));
                }
                oShape.RenderTransform = oRenderTransform;
                oShape.EndInit();

                oUI = oShape;
            }
        }

		#region Overrides

		/// <summary>
		/// Starts by clearing the base clip and both red overlays, so each call rebuilds every
		/// overlay from the current clip geometries.
		/// </summary>
		public override void ShowOverlay(bool bBack, bool bFrontReverse)
		{
            this.ctlBaseContent.Clip = null;
			this.HideRedOverlay();
    		this.HideRedErrorOverlay();
			
			// 赤文字位置、ＩＮＶ位置をマスクで切り取る
			Geometry oClipGeometry, oReverseClip, oRedClip, oRedErrorClip, oClip;
            this.GetOverlayClip(out oClipGeometry, out oReverseClip, out oRedClip, out oRedErrorClip, out oClip);

			// A reversed object draws the reverse overlay with the colors from the last Show, or
			// hides any existing reverse shape when disabled. Every other object just clips its
			// base content.
			if (this.ObjectData.PrintColor == EnumPrintColor.Reverse) 
			{
				if (this.IsEnableObject)
				{
					this.ShowReverseOverlay(bBack, bFrontReverse, m_oColor, m_oOffColor, oReverseClip);
				}
				else
				{
					if (this.m_oReverseShape != null)
					{
						this.m_oReverseShape.Visibility = System.Windows.Visibility.Hidden;
					}
				}
			}
			else 
			{
				this.ctlBaseContent.Clip = oClipGeometry;
			}

			// Each red overlay is shown only when GetOverlayClip returned a geometry for it.
			if (oRedClip != null)
			{
				this.ShowRedOverlay(oRedClip);
			}
			if (oRedErrorClip != null)
			{
                this.ShowRedErrorOverlay(oRedErrorClip);
			}

			// カラーの場合ははみ出しを表示する
			if (!this.ObjectViewModel.IsEditMode && this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
			{
				this.Clip = oClip;
			}
			if (bBack)
			{
				this.ShowBackObjectsOverlay();
			}
			if (bFrontReverse)
			{
				this.ShowFrontReverseObjects();
			}

		}

		public override Brush GetAreaShapeBrush()
		{
            // A disabled object gives no brush; otherwise the brush wraps the current DrawGroup of
            // ctlBaseContent.
            if (!this.IsEnableObject)
            {
                return null;
            }
            return new DrawingBrush(this.DrawGroup);
		}

        public override DrawingGroup DrawGroup
        {
            get
            {
                return this.ctlBaseContent.DrawGroup;
            }
        }


        #region IDisposable メンバ

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

        #endregion

        #region Event Handler

        /// <summary>
        /// 配置時セットアップ処理
        /// </summary>
        protected override void OnPlaced(bool bCreatingNew)
        {
            // Handlers are removed before Show and added again afterwards, so a repeated placement
            // never leaves two subscriptions. Removal with a new delegate works because delegates
            // compare equal by target and method.
            ViewModel.MyData.LineColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);

            this.Show();

            ViewModel.MyData.LineColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
        }

		/// <summary>
		/// 下位データ更新、同期
		/// ビューアーなどの外部からのデータ更新に対応する時にオーバーライド
		/// </summary>
		public override void OnRefresh()
		{
			this.Show();
		}

        /// <summary>
        /// プリンタ差し替え時の処理 差し替える前に暗黙でOnRefreshがよばれる
        /// </summary>
        protected override void OnPrinterChanged()
        {
            // 印字オブジェクト以外はここで表示
            if(this.m_oViewModel != null && this.m_oViewModel.Printer != null)
            {
                this.Show();
            }
            base.OnPrinterChanged();
        }
		#endregion

		/// <summary>
		/// 反転部分の矩形を取得
		/// </summary>
		public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor)
		{
			// The color is set even when false is returned.
			oColor = this.m_oColor;
            if (this.ViewModel.MyData.PrintColor != EnumPrintColor.Reverse)
            {
                oIntersectRect = IntRect.Empty;
                return false;
            }

            // True only when the base rectangle and the shape's dot rectangle overlap.
            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
            return !oIntersectRect.IsEmpty;
		}

        private void Show()
        {
            try
            {
                // Nothing is drawn while the data is still initializing or before the shape is
                // placed.
                if (this.ViewModel.MyData.IsBeginingInit) { return; }
                if (!this.IsPlaced) { return; }

                this.Visibility = Visibility.Visible;
                if (!this.IsEnableObject)
                {
                    // A disabled shape that has never drawn returns here still visible; one that
                    // has drawn is hidden but redrawn below.
                    if (this.ctlBaseContent.DrawGroup == null)
                    {
                        return;
                    }
                    this.Visibility = Visibility.Hidden;
                }
                
                bool bIsError = false;
                // Errors are checked, and the tooltip updated, only in edit mode.
                if (this.ViewModel.IsEditMode)
                {
                    // エラーチェック
                    bIsError = this.CheckError();
                }
                Color oLineColor, oLineOffColor, oBackColor, oBackOffColor;
                bool bIsReverse;
                Color oBackColorTemp, oLineColorTemp;

                // 各オブジェクトを判別して、色を決定する
                if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // Only the printer type whose value is the field's default goes through
                    // GetColor, which can also report reversal. Other devices take both on and off
                    // colors straight from the print color of each color setting and never
                    // reverse.
                    this.GetColor(bIsError, this.ViewModel.MyData.HasGlobalDataReference, 
                        out oLineColor, out oBackColor, out oLineOffColor, out oBackOffColor, out bIsReverse);
                }
                else
                {
                    // カラー印刷では色を参照しない
                    bIsReverse = false;
                    EnumAttributeType oAttribute = this.GetObjectAttribute(bIsError, this.ViewModel.MyData.HasGlobalInfoReference);

                    // オブジェクトの色（カラーのみ）を取得する
                    oLineColor = this.ViewModel.MyData.LineColor.PrintColor;
                    oLineOffColor = this.ViewModel.MyData.LineColor.PrintColor;
                    oBackColor = this.ViewModel.MyData.BackGroundColor.PrintColor;
                    oBackOffColor = this.ViewModel.MyData.BackGroundColor.PrintColor;

                    // エディットモードでオブジェクトの属性に色をつける
                    this.DisplayColorObjectStatus(oAttribute, false, false);
                }

                // The colors are stored before the reverse swap, so the fields keep the un-swapped
                // line and fill.
                this.m_oColor = oLineColor;
                this.m_oOffColor = oBackColor;

                oLineColorTemp = oLineColor;
                oBackColorTemp = oBackColor;

                // 反転の場合は枠と中の色を入れ替える
                if (this.ViewModel.ObjectData.PrintColor == EnumPrintColor.Reverse)
                {
                    this.ctlBaseContent.Visibility = Visibility.Hidden;
                    oBackColorTemp = oLineColor;
                    if (this.ViewModel.IsEditMode)
                    {
                        oLineColorTemp = oBackColor;
                    }
                    else
                    {
                        oLineColorTemp = Colors.Black;
                    }
                }
                else
                {
                    this.ctlBaseContent.Visibility = Visibility.Visible;
                    // Leaving reverse removes the reverse shape left over from an earlier reversed
                    // Show.
                    if (this.m_oReverseShape != null)
                    {
                        this.ShapeContents.Remove(m_oReverseShape);
                        this.m_oReverseShape = null;
                    }
                }

                this.ctlBaseContent.Show(this, oLineColorTemp, oBackColorTemp);

                this.ShowOverlay(bIsReverse | this.m_bReverse, true);

                this.m_bReverse = bIsReverse;

                // The canvas is sized to the shape's pixel size and pinned to the top-left.
                this.canvas1.Width = this.PixelWidth;
                this.canvas1.Height = this.PixelHeight;
                this.canvas1.VerticalAlignment = VerticalAlignment.Top;
                this.canvas1.HorizontalAlignment = HorizontalAlignment.Left;
            }
            catch
            {
            }
        }

		/// <summary>
		/// エラーチェック
		/// </summary>
		private bool CheckError()
		{
		    // Gathers the messages from every failed check, so one tooltip can list several
		    // problems.
		    UniqueList<string> oErrorMessageList = new UniqueList<string>();
		    string strMessage;
		    if (!this.CheckRectInPrintArea(out strMessage))
		    {
		        oErrorMessageList.AddItem(strMessage);
		    }

			// The color-variable check applies only to color printers.
			if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
			{
				if (!this.ViewModel.CheckColorVariable(out strMessage))
				{
				    oErrorMessageList.AddItem(strMessage);
				}
			}
            if(!this.ViewModel.CheckPrintCondition(out strMessage))
            {
                oErrorMessageList.AddItem(strMessage);
            }

		    // With no messages the tooltip is cleared and false is returned; otherwise the tooltip
		    // is built from the list.
		    if (oErrorMessageList.Count <= 0)
		    {
                this.ViewModel.ToolTip = null;
		        return false;
		    }
		    this.ViewModel.ToolTip = this.CreateErrorTip(oErrorMessageList.ToString());
		    return true;
		}

        private void RectangleShape_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription when the shape is loaded more
            // than once.
            ViewModel.MyData.LineColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);

            ViewModel.MyData.LineColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);

        }


        private void RectangleShape_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches from the color settings so changes to them no longer call back into the
            // unloaded shape.
            ViewModel.MyData.LineColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new PropertyChangedEventHandler(Data_PropertyChanged);
        }

        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handling always runs first.
            base.Data_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                // Changes to these three properties skip the redraw; any other name, including
                // null, leads to Show.
                case "CanMouseOperation":
                case "Height":
                case "Width":
                    return;
                default:
                    break;
            }

            this.Show();
        }
    }
}
