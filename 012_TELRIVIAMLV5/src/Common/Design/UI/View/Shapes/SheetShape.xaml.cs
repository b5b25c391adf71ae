/*
 * Draws the on-screen preview of one side of a print sheet: it sizes itself from the sheet
 * dimensions, draws an outline with label gaps or margins, fills an inner grid with one
 * DesignLabel or a matrix of them, and overlays a dotted guide grid and blue lines marking the
 * printable band. The constructor subscribes to view-model SettingsChanged and PrinterChanged. The
 * Loaded handler calls UpdateSettings, which moves PropertyChanged handlers onto the current
 * settings objects and then calls ShowAll. Each handler redraws only the parts its property
 * affects. The cached margin and gap pixel fields are written by ShowSheetType and read by the
 * size and outline code, so ShowSheetType has to run first.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>用紙図</summary>
	public partial class SheetShape : System.Windows.Controls.UserControl, IDisposable
	{
		#region 定数

		/// <summary>
		/// Pixel line widths. Callers divide each by the display ZoomScale when it is positive, so
		/// the lines keep the same on-screen thickness at any zoom.
		/// </summary>
		private class Const
		{
			/// <summary>用紙エリア枠盤の太さ</summary>
			public const double BorderThickness = 1;
			/// <summary>グリッドの太さ</summary>
			public const double GridThickness = 2;
			/// <summary>印字不可能領域の境界線の太さ</summary>
			public const double InvalidLineThickness = 1;
		}

		#endregion

		#region メンバー変数

		/// <summary>
		/// Installed as the control's RenderTransform by the constructor; AlignCanvasOriginPoint
		/// moves the whole sheet by changing only its X and Y.
		/// </summary>
		private System.Windows.Media.TranslateTransform m_oTranslateOrigin;

		/// <summary>
		/// Chooses which detail settings this instance follows: BackPrintDetailSettings for the
		/// back side, PrintDetailSettings for the front. It also chooses which display settings
		/// GetDisplaySettings returns.
		/// </summary>
		private bool m_bIsBackSheet;
		private DesignViewModelBase m_oViewModel;
		private DesignSettings m_oSettings;
		// 1次キャッシュ(MVVM対応になった時点でDLS配列は破棄される可能性が有るので直接参照しない)
		private DisplaySettings m_oDisplaySettings;
		/// <summary>
		/// Gap pixels, cached by ShowSheetType and set only when the device is a color printer;
		/// otherwise they keep their last value, starting at 0.
		/// </summary>
		private double m_nLabelGapVPixel = 0;
		private double m_nLabelGapLPixel = 0;
		private double m_nLabelGapRPixel = 0;
		/// <summary>
		/// Margin pixels, cached by ShowSheetType and set only for a label printer on a Label
		/// sheet. RefreshWidthDisplay and RefreshHeightDisplay subtract them from the sheet size.
		/// </summary>
		private double m_nMarginTopPixel = 0;
		private double m_nMarginBottomPixel = 0;
		private double m_nMarginLeftPixel = 0;
		private double m_nMarginRightPixel = 0;

		/// <summary>
		/// Backing value for IsMirrorRotation; ShowMirrorRotate maps it to the sign of
		/// ctlScale.ScaleX.
		/// </summary>
		private bool m_bMirrorRotation;
		/// <summary>
		/// Set after the first Loaded and cleared on Unloaded. It stops a repeated Loaded from
		/// subscribing handlers twice and makes SettingsChanged a no-op before the control is
		/// loaded.
		/// </summary>
		private bool m_bIsLoaded;
		/// <summary>
		/// Edit mode is passed to each DesignLabel, and the guide grid and unprintable-area lines
		/// are drawn only while it is true.
		/// </summary>
		private bool m_bIsEditMode;

		/// <summary>画面初期化の排他用</summary>
		private static object m_oLockObject;

		#endregion
		#region コンストラクタ

		/// <summary>クラスの静的な初期化処理を行います。</summary>
		static SheetShape()
		{
			SheetShape.m_oLockObject = new object();
		}

		/// <summary>SheetShape クラスのインスタンスを初期化します。</summary>
		public SheetShape(bool bIsBackSheet, DesignViewModelBase oViewModel)
        {
			// One static lock is shared by every instance, so InitializeComponent never runs for
			// two SheetShape instances at the same time.
			lock (SheetShape.m_oLockObject)
			{
				this.InitializeComponent();
			}

			// 色々初期化
			this.m_bIsBackSheet = bIsBackSheet;
			this.m_oViewModel = oViewModel;
			this.m_oSettings = this.m_oViewModel.Settings;
			// Every instance gets its own translate transform as its RenderTransform, so moving
			// one sheet never moves another.
			this.m_oTranslateOrigin = new System.Windows.Media.TranslateTransform();
			this.RenderTransform = this.m_oTranslateOrigin;


			// ViewModelの設定情報変更通知を受け取る
			this.m_oViewModel.SettingsChanged += DesignViewModel_SettingsChanged;
			// No PropertyChanged handlers are attached to m_oSettings here. When UpdateSettings
			// later detaches from it, removing a handler that was never added does nothing.
			this.m_oViewModel.PrinterChanged += DesignViewModel_PrinterChanged;
        }

		#endregion

		#region プロパティ


		#region 表示情報

		/// <summary>
		/// 用紙の物理画面表示サイズを取得（枠線・ラベル間隔を除く）
		/// </summary>
		public Size SheetMat
        {
            get
            {
				// brdOutline carries negative margins when gaps or margins are shown. Subtracting
				// them makes the result larger than Width: with Width 400 and Margin.Left -10, the
				// width returned is 410.
				return new Size(this.Width - this.brdOutline.Margin.Left, this.Height - this.brdOutline.Margin.Top);
            }
        }

		/// <summary>
		/// 用紙の物理画面実寸を取得
		/// </summary>
		public Size SheetSize
        {
            get
            {
				// Full sheet size in screen pixels, with no margins or gaps removed.
				// SheetPixelSize falls back to it for label printers.
				double nWidth = Library.MmToPixel(this.m_oViewModel.Settings.SheetSettings.SheetWidth, LibImage.DpiX);
				double nHeight = Library.MmToPixel(this.m_oViewModel.Settings.SheetSettings.SheetHeight, LibImage.DpiY);

				return new System.Windows.Size(nWidth, nHeight);
            }
        }

		/// <summary>
		/// 対象用紙の表示情報を取得
		/// </summary>
		public Size SheetPixelSize
		{
			get
			{
				double pixelWidth = 0.0;
				double pixelHeight = 0.0;

				// Only color printers on Label sheets get the gaps added. The vertical gap is
				// added once because ShowSheetType splits it into two halves, one above and one
				// below the label.
				if (EnumDeviceType.ColorPrinter == this.m_oViewModel.Settings.DeviceType)
				{// カラープリンタ
					pixelWidth = Library.MmToPixel(this.m_oViewModel.Settings.SheetSettings.SheetWidth, LibImage.DpiX);
					pixelHeight = Library.MmToPixel(this.m_oViewModel.Settings.SheetSettings.SheetHeight, LibImage.DpiY);

					if (EnumSheetType.Label == this.m_oViewModel.Settings.SheetSettings.SheetType)
					{// 台紙用紙

						// LabelGapL and LabelGapR are stored in dots and need the view model's Dpm
						// to become pixels, whereas sheet dimensions are converted from mm.
						pixelWidth += Library.DotToPixel(this.m_oViewModel.Dpm, this.m_oViewModel.Settings.PrintDetailSettings.LabelGapL, LibImage.DpiX);
						pixelWidth += Library.DotToPixel(this.m_oViewModel.Dpm, this.m_oViewModel.Settings.PrintDetailSettings.LabelGapR, LibImage.DpiX);

						pixelHeight += Library.DotToPixel(this.m_oViewModel.Dpm, this.m_oViewModel.Settings.PrintDetailSettings.LabelGapV, LibImage.DpiY);
					}
				}
				else
				{// ラベルプリンタ
					// On label printers the size is the bare sheet size. This is the extent
					// ShowInvalidArea uses for its drawing and its range checks.
					pixelWidth = this.SheetSize.Width;
					pixelHeight = this.SheetSize.Height;
				}

				return new Size(pixelWidth, pixelHeight);
			}
		}

		/// <summary>
		/// 用紙の裏面（左右反転）表示モードを取得
		/// </summary>
		public bool IsMirrorRotation
		{
			get { return this.m_bMirrorRotation; }
			set
			{
				// The setter reacts only to a real change. ShowMirrorRotate is idempotent anyway,
				// since it flips ScaleX only when its sign disagrees with the flag.
				if (this.m_bMirrorRotation != value)
				{
					this.m_bMirrorRotation = value;
					this.ShowMirrorRotate();
				}
			}
		}

		/// <summary>
		/// レイアウト編集モード表示ON/OFFの設定を行う。
		/// </summary>
		public bool IsEditMode
		{
			get { return this.m_bIsEditMode; }
			set
			{
				if (this.m_bIsEditMode != value)
				{
					this.m_bIsEditMode = value;

					// Grid and unprintable-area visibility depend on edit mode, so both overlays
					// are redrawn.
					this.RefreshDisplaySettings();

					// Labels are rebuilt because each DesignLabel is given IsEditMode when it is
					// constructed.
					this.ShowMultipleSheet();
				}
			}
		}
		#endregion


		#region 文書情報(レイアウトに依存しない、紙に印字できる範囲、[ドットでの数値])

		/// <summary>
		/// デザイン領域を取得
		/// </summary>
		public IntRect DesignAreaRect
        {
            get
            {
                IntRect oRect = IntRect.Empty;

                // 設定が無いならここで終わる
                DesignSettings oSettings = this.m_oViewModel.Settings;
                // Without settings there is nothing to measure, so the rectangle comes back as
                // default(IntRect).
                if ( oSettings == null ) return default(IntRect);

				int nWidth = 0;
				int nHeight = 0;

				// For multiple printing the area is one label cell (MultipleSettings.SheetWidth
				// and SheetHeight, already in dots), not the whole sheet.
				if (oSettings.MultipleSettings.IsMultiple)
				{// 多面付印刷の場合
					nWidth = oSettings.MultipleSettings.SheetWidth;
					nHeight = oSettings.MultipleSettings.SheetHeight;
					oRect = new IntRect(0, 0, nWidth, nHeight);
				}
				else
				{
					nWidth = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.SheetSettings.SheetWidth);
					nHeight = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.SheetSettings.SheetHeight);

					// Color printers use the whole sheet. Label printers lose the margins: with a
					// 400-dot sheet width and left and right margins of 16 dots each, the width is
					// 368.
					if (oSettings.DeviceType == EnumDeviceType.ColorPrinter)
					{// カラープリンタ
						oRect = new IntRect(0, 0, nWidth, nHeight);
					}
					else
					{// ラベルプリンタ
						int nTop = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginTop);
						int nBottom = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginBottom);
						int nLeft = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginLeft);
						int nRight = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginRight);

						// Origin is (0,0) in both branches. Margins reduce the size only and do
						// not shift the rectangle.
						oRect = new IntRect(0, 0, nWidth - nLeft - nRight, nHeight - nTop - nBottom);
					}
				}

				return oRect;
            }
        }

		/// <summary>
		/// 印刷範囲を取得
		/// </summary>
		public IntRect PrintRect
        {
            get
            {
                DesignSettings oSettings = this.m_oViewModel.Settings;
                if ( oSettings == null ) return default(IntRect);


				// Unlike DesignAreaRect, this ignores multiple printing and always starts from the
				// full sheet size in dots.
				int nWidth = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.SheetSettings.SheetWidth);
				int nHeight = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.SheetSettings.SheetHeight);
				IntRect oRect = IntRect.Empty;


				if (EnumDeviceType.ColorPrinter == oSettings.DeviceType)
				{// カラープリンタ
					oRect = new IntRect(0, 0, nWidth, nHeight);
				}
				else
				{// ラベルプリンタ
					int nTop = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginTop);
					int nBottom = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginBottom);
					int nLeft = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginLeft);
					int nRight = Library.MmToDot(this.m_oViewModel.Dpm, oSettings.PrintDetailSettings.MarginRight);
					// Same margin arithmetic as DesignAreaRect's label-printer branch.
					oRect = new IntRect(0, 0, nWidth - nLeft - nRight, nHeight - nTop - nBottom);
				}

				return oRect;
            }
        }
		/// <summary>
		/// プリンタの印字可能範囲を取得
		/// </summary>
		public IntRect PrintEnableRect
		{
			get
			{
				DesignSettings oSettings = m_oViewModel.Settings;
				TELRIVIA.MLV5.Common.Printer.PrinterInfo oPrinterInfo = m_oViewModel.Printer.PrinterInfo;
				// Needs both the design settings and printer information; if either is missing the
				// rectangle is default(IntRect).
				if ( ( oSettings == null ) || ( oPrinterInfo == null ) ) return default(IntRect);
				int nHeight ;
				// Height is one label cell for multiple printing, otherwise the sheet height
				// converted with the printer device's own MM2Dot.
				if ( oSettings.MultipleSettings.IsMultiple == true ) {
					nHeight = oSettings.MultipleSettings.SheetHeight ;
				}
				else {
					nHeight = oPrinterInfo.Device.MM2Dot ( oSettings.SheetSettings.SheetHeight ) ;
				}	
				int nWidth ;
				// The expanded print width is used only when the settings request it and the
				// printer area reports that it can expand.
				if ( oSettings.PrintDetailSettings.IsPrintAreaExpansion == true
						&& oPrinterInfo.Area.CanExpand == true ) {
					 nWidth = oPrinterInfo.Area.ExpandWidth ;
				}
				else {
					 nWidth = oPrinterInfo.Area.Width ;
				}
				IntSize sheetSize = oSettings.GetSheetSize ( m_oViewModel.Dpm ) ; 
				int nLeft ;
				int nRight ;
				// Right flow on a right-feed device measures from the left, starting after
				// InvalidRight.
				if ( oSettings.PrintDetailSettings.IsRightFlow == true && oPrinterInfo.Device.RightFeed == true ) {
					nLeft = oPrinterInfo.Area.InvalidRight ;
					nRight = nLeft + nWidth ;
				}
				else {
					// For the other cases the band is placed by the device base point. Right: with
					// a sheet 800 dots wide, InvalidRight 20 and width 750, the right edge is 780
					// and the left edge 30. Left: the band starts at InvalidLeft. Any other value
					// is treated as Right.
					switch ( oPrinterInfo.Device.BasePoint ) {
					case Common.Printer.EnumBasePointTypes.Right :
						nRight = sheetSize.Width - oPrinterInfo.Area.InvalidRight ;
						nLeft = nRight - nWidth ; 
						break ;
					case Common.Printer.EnumBasePointTypes.Left :
						nLeft = oPrinterInfo.Area.InvalidLeft ;
						nRight = nLeft + nWidth ; 
						break ;
					case Common.Printer.EnumBasePointTypes.Center :
						int nWork ;
						// Centered band, rounded up. A sheet of 801 with width 750 gives
						// ceil(51/2) = 26, so left is 26 and right is 776. The double is turned
						// into a string and parsed to get an int.
						int.TryParse ( Math.Ceiling((double)((double)sheetSize.Width - (double)nWidth ) / (double)2 ).ToString() , out nWork ) ;
						nLeft = nWork ;
						nRight = nLeft + nWidth ; 
						break ;
					default :
						nRight = sheetSize.Width - oPrinterInfo.Area.InvalidRight ;
						nLeft = nRight - nWidth ; 
						break ;
					}
				}
				// Vertically the band covers the full height from 0; only the horizontal extent is
				// limited.
				int nTop = 0 ;
				int nBottom = nHeight ;

				return new IntRect(nLeft, nTop, nRight - nLeft, nBottom - nTop);
			}
		}


		#endregion

		#region 文書情報(mmで指定、解像度と用紙タイプに依存する)

		/// <summary>
		/// ラベル間隔(縦)の表示ピクセル
		/// </summary>
		private double LabelGapVPixel
        {
            get { return this.m_nLabelGapVPixel; }
        }

		/// <summary>
		/// ラベル間隔(左)の表示ピクセル
		/// </summary>
		private double LabelGapLPixel
        {
            get { return this.m_nLabelGapLPixel; }
        }

		/// <summary>
		/// ラベル間隔(右)の表示ピクセル
		/// </summary>
		private double LabelGapRPixel
        {
            get { return this.m_nLabelGapRPixel; }
        }

		/// <summary>
		/// 余白の上左右下
		/// </summary>
		private double MarginTopPixel
        {
            get { return this.m_nMarginTopPixel; }
        }

		/// <summary>
		/// 余白の上左右下
		/// </summary>
		private double MarginBottomPixel
        {
            get { return this.m_nMarginBottomPixel; }
        }

		/// <summary>
		/// 余白の上左右下
		/// </summary>
		private double MarginLeftPixel
        {
            get { return this.m_nMarginLeftPixel; }
        }

		/// <summary>
		/// 余白の上左右下
		/// </summary>
		private double MarginRightPixel
        {
            get { return this.m_nMarginRightPixel; }
        }


		#endregion

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// 原点座標を設定する
		/// </summary>
		public void AlignCanvasOriginPoint( System.Windows.Point oOriginPoint )
		{
			// Only the translation is touched, so any scale or rotation set inside the control's
			// XAML is left alone.
			this.m_oTranslateOrigin.X = oOriginPoint.X;
			this.m_oTranslateOrigin.Y = oOriginPoint.Y;
		}

		/// <summary>
		/// 破棄する
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		#region イベントハンドラ

		/// <summary>設定情報を更新する。</summary>
		private void UpdateSettings(bool bLoaded)
        {
            // ロードしてないならもう終わってます
            if ( bLoaded == false ) return;

			// 1次キャッシュがある場合は、2次キャッシュ(1次キャッシュ←viewmodel.Settings←Context.Settings←TransmitData.Settings)からイベント解除
			if (this.m_oSettings != null)
			{
				// Handlers are detached from the previously cached objects before m_oSettings is
				// reassigned below. After the reassignment the old references would be lost and
				// the old objects would keep calling this control.
				this.m_oSettings.PropertyChanged -= this.Settings_PropertyChanged;
				this.m_oSettings.SheetSettings.PropertyChanged -= this.SheetSettings_PropertyChanged;
				this.m_oSettings.MultipleSettings.PropertyChanged -= this.MultipleSettings_PropertyChanged;

				// Detaches from the same detail-settings object that the matching branch below
				// subscribed to, chosen by m_bIsBackSheet.
				if (this.m_bIsBackSheet)
				{
					this.m_oSettings.BackPrintDetailSettings.PropertyChanged -= this.PrintDetailSettings_PropertyChanged;
				}
				else
				{
					this.m_oSettings.PrintDetailSettings.PropertyChanged -= this.PrintDetailSettings_PropertyChanged;
				}
			}
			// 表面情報からイベント解除
			if (this.m_oDisplaySettings != null)
			{
				this.m_oDisplaySettings.PropertyChanged -= this.DisplaySettings_PropertyChanged;
			}

			// viewmodelから情報取得
			this.m_oSettings = this.m_oViewModel.Settings;
			if ( this.m_oSettings != null )
			{
				// 設定情報変更通知を受け取る
				this.m_oSettings.PropertyChanged += this.Settings_PropertyChanged;
				this.m_oSettings.SheetSettings.PropertyChanged += this.SheetSettings_PropertyChanged;
				this.m_oSettings.MultipleSettings.PropertyChanged += this.MultipleSettings_PropertyChanged;

				if (this.m_bIsBackSheet)
				{
					this.m_oSettings.BackPrintDetailSettings.PropertyChanged += this.PrintDetailSettings_PropertyChanged;
				}
				else
				{
					this.m_oSettings.PrintDetailSettings.PropertyChanged += this.PrintDetailSettings_PropertyChanged;
				}
				// 表面情報イベント取得
				this.m_oDisplaySettings = this.m_oSettings.GetDisplaySettings(this.m_bIsBackSheet);
				if (this.m_oDisplaySettings != null)
				{
					// ビューモデルから情報取得
					this.m_oDisplaySettings.PropertyChanged += this.DisplaySettings_PropertyChanged;
				}
			}

			// Redraws even when Settings is null; ShowAll then returns at once.
			this.ShowAll();
        }

		/// <summary>コントロールロードイベントを処理する。</summary>
        private void This_Loaded( object sender, System.Windows.RoutedEventArgs e )
        {
			// 貼ってある場合だけ
			if ( this.m_bIsLoaded == false )
			{
                // UpdateSettings runs before the flag is set, so it subscribes exactly once per
                // load.
                UpdateSettings( true );

                this.m_bIsLoaded = true;
            }
        }

		/// <summary>コントロールアンロードイベントを処理する。</summary>
        private void This_Unloaded( object sender, System.Windows.RoutedEventArgs e )
        {
            // UpdateSettings(false) returns at once, so unloading only clears the flag;
            // subscriptions made while loaded stay attached.
            UpdateSettings( false );


            this.m_bIsLoaded = false;
        }

		/// <summary>デザインビューモデルの設定モデル変更イベントを処理する。</summary>
		private void DesignViewModel_SettingsChanged(object sender, EventArgs e)
		{
			// ロードしてないならもう終わってます
			if ( this.m_bIsLoaded == false ) return;

			// Passes WPF's own IsLoaded rather than m_bIsLoaded. If the element is not currently
			// loaded, UpdateSettings returns without rewiring.
			if ( this.m_oViewModel.Settings != null )
			{
				this.UpdateSettings( this.IsLoaded );
			}
		}

		/// <summary>デザインビューモデルのプリンター変更イベントを処理する。</summary>
		private void DesignViewModel_PrinterChanged(object sender, EventArgs e)
		{
			// Not gated on load. The printer decides PrintEnableRect and the variable invalid
			// height handed to each label, so everything is redrawn.
			if ( this.m_oViewModel.Settings != null )
			{
				this.ShowAll();
			}
		}

		/// <summary>設定情報変更イベントを処理する。</summary>
		private void Settings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
            // 設定情報読み込み中ならもう終わり
            if ( this.m_oSettings.IsBeginingInit ) return;


			// 変更通知された内容に応じて画面の状態を変更
			switch ( e.PropertyName )
			{
				// When a sub-settings object is replaced, the handler is attached to the new
				// instance and then the whole sheet is redrawn.
				case "SheetSettings" :		// 用紙設定
					{
						if ( this.m_oSettings.SheetSettings != null )
						{
							this.m_oSettings.SheetSettings.PropertyChanged += this.SheetSettings_PropertyChanged;
						}

						this.ShowAll();
					}
					break;
				case "MultipleSettings" :
					{
						if ( this.m_oSettings.MultipleSettings != null )
						{
							this.m_oSettings.MultipleSettings.PropertyChanged += this.MultipleSettings_PropertyChanged;
						}

						this.ShowAll();
					}
					break;
				case "PrintDetailSettings" :// 印刷設定
					{
						if ( this.m_oSettings.PrintDetailSettings != null )
						{
							this.m_oSettings.PrintDetailSettings.PropertyChanged += this.PrintDetailSettings_PropertyChanged;
						}

						this.ShowAll();
					}
					break;
				case "BackPrintDetailSettings" :// 裏面印刷設定
					{
						// Back detail settings matter only to the back sheet; the front sheet
						// ignores this notification.
						if ( this.m_bIsBackSheet == false ) break;

						if ( this.m_oSettings.BackPrintDetailSettings != null )
						{
							this.m_oSettings.BackPrintDetailSettings.PropertyChanged += this.PrintDetailSettings_PropertyChanged;
						}

						this.ShowAll();
					}
					break;
				case "FrontDisplaySettings" :// 表面情報設定
					{
						// Each side refreshes only for its own display settings.
						if ( this.m_bIsBackSheet == true ) break;

						this.RefreshDisplaySettings();
					}
					break;
				case "BackDisplaySettings" :// 裏面情報設定
					{
						if ( this.m_bIsBackSheet == false ) break;

						this.RefreshDisplaySettings();
					}
					break;
				case "UpdateShape" :// シェイプ更新
					{
						// A general redraw request that needs no re-subscription.
						this.ShowAll();
					}
					break;
			}
		}

		/// <summary>用紙設定変更イベントを処理する。</summary>
		private void SheetSettings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
            // 設定情報読み込み中ならもう終わり
            if ( this.m_oSettings.IsBeginingInit ) return;


			switch ( e.PropertyName )
			{
				// These properties change the sheet size or type, which affects every part of the
				// drawing.
				case "SensorType" :
				case "SheetWidth" :
				case "SheetHeight" :
					{
						this.ShowAll();
					}
					break;
				case "SheetTypeID" :
					{
						if ( sender is SheetSettings )
						{
							SheetSettings oSettings = sender as SheetSettings;

							// Only variable labels redraw on a type change. ShowAll(true) first
							// runs ShowPaperFeedV so that PaperFeedV meets the printer minimum.
							if ( oSettings.IsVariableLabel == true )
							{
								this.ShowAll( true );
							}
						}
					}
					break;
			}
		}

		/// <summary>多面付印刷情報の変更</summary>
		private void MultipleSettings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
            // 設定情報読み込み中ならもう終わり
            if ( this.m_oSettings.IsBeginingInit ) return;


			// Any multiple-printing property rebuilds only the label matrix; the sheet size and
			// outline are not recalculated here.
			this.ShowMultipleSheet();
		}

		/// <summary>印刷設定変更イベントを処理する。</summary>
		private void PrintDetailSettings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
            // 設定情報読み込み中ならもう終わり
            if ( this.m_oSettings.IsBeginingInit ) return;


			switch ( e.PropertyName )
			{
				// Only margin changes are handled. Other detail properties, such as PaperFeedV
				// written by ShowPaperFeedV, cause no redraw here.
				case "MarginTop":
				case "MarginBottom":
				case "MarginLeft":
				case "MarginRight":     // 余白

					this.ShowAll();
					break;
			}
		}

		/// <summary>表面情報設定変更イベントを処理する。</summary>
		private void DisplaySettings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
            // 設定情報読み込み中ならもう終わり
            if ( this.m_oSettings.IsBeginingInit ) return;


			switch (e.PropertyName)
			{
				// Zoom changes the zoom-compensated line widths and the dash spacing, so the
				// outline, overlays and labels are all rebuilt.
				case "ZoomRatio":
					{
						this.RefreshDisplaySettings();
						this.ShowSheetType();
						this.ShowMultipleSheet();
					}
					break;
				// Grid interval or visibility changed; only the guide grid is redrawn.
				case "ItemSettings":
					{
						this.ShowGrid();
					}
					break;
			}
		}

		#endregion

		#region プライベート メソッド

		/// <summary>画面の表示状態を更新する。</summary>
		public void ShowAll( bool bChangeSheetTypeID = false )
		{
			// 設定情報が無いなら用紙すら無いです
			if ( this.m_oSettings == null ) return;


			// 描画ルーチン
			if ( bChangeSheetTypeID == true )
            {
                // Runs before the height is recalculated so that a raised PaperFeedV is already in
                // the settings.
                this.ShowPaperFeedV();
            }
            // Must run before RefreshHeightDisplay and RefreshWidthDisplay, which read the margin
            // pixels it caches.
            this.ShowSheetType();
            this.RefreshHeightDisplay();
            this.RefreshWidthDisplay();
			this.ShowMultipleSheet();
			this.ShowGrid();
			this.ShowInvalidArea();
			this.ShowMirrorRotate();

			// Forces a synchronous layout pass so that sizes are final before the caller
			// continues.
			this.UpdateLayout();
		}

		/// <summary>必要ならPaperFeed(V)を固定する</summary>
		private void ShowPaperFeedV()
		{
			try
			{
				// Only backward-fed sheets whose type allows a variable invalid height are
				// adjusted.
				if ( this.m_oSettings.SheetSettings != null &&
					this.m_oSettings.SheetSettings.IsEnableVariableInvalidHeight == true &&
					this.m_oSettings.PrintDetailSettings != null &&
					this.m_oSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward &&
					this.m_oViewModel != null && this.m_oViewModel.Printer != null )
				{
					Common.Printer.PrinterInfo oPrinter = this.m_oViewModel.Printer.PrinterInfo;

					// Raises PaperFeedV to the printer's variable invalid height and never lowers
					// it. With 10 and 24 it becomes 24; a value of 30 stays 30.
					if ( oPrinter.Area.VariableLabel == true && oPrinter.Area.VariableInvalidHeight > 0 &&
						this.m_oSettings.PrintDetailSettings.PaperFeedV < oPrinter.Area.VariableInvalidHeight )
					{
						this.m_oSettings.PrintDetailSettings.PaperFeedV = oPrinter.Area.VariableInvalidHeight;
					}
				}
			}
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>画面の表示状態を更新する(横幅)。</summary>
		private void RefreshWidthDisplay()
        {
            try
            {
				if ( this.m_oSettings == null || this.m_oSettings.SheetSettings == null ) return;

				if ( this.m_oSettings.DeviceType == EnumDeviceType.ColorPrinter )
				{
					this.Width = Library.MmToPixel( this.m_oSettings.SheetSettings.SheetWidth, LibImage.DpiX );
				}
				else
				{
					// Sheet width minus the left and right margins, floored at 0 so an oversized
					// margin cannot give a negative Width.
					this.Width = Math.Max( Library.MmToPixel( this.m_oSettings.SheetSettings.SheetWidth, LibImage.DpiX ) - this.MarginLeftPixel - this.MarginRightPixel, 0 );
				}

				this.UpdateLayout();
            }
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>画面の表示状態を更新する(縦幅)。</summary>
		private void RefreshHeightDisplay()
        {
            try
            {
				if ( this.m_oSettings == null || this.m_oSettings.SheetSettings == null ) return;

				if ( this.m_oSettings.DeviceType == EnumDeviceType.ColorPrinter )
				{
					decimal dSheetHeight = this.m_oSettings.SheetSettings.SheetHeight;

					// 紙高さのPaperFeedV（ホール除去量）はジャーナルの時だけ加味する
					if ( this.m_oSettings.SheetSettings.SheetType == EnumSheetType.Journal )
					{
						// On journal sheets PaperFeedV is stored in dots, so it is converted to mm
						// before being added to the mm height.
						dSheetHeight += (decimal)Library.DotToMm( this.m_oViewModel.Dpm, this.m_oSettings.PrintDetailSettings.PaperFeedV );
					}

					this.Height = Library.MmToPixel( dSheetHeight, LibImage.DpiY );
				}
				else
				{
					// Same subtraction and zero floor as RefreshWidthDisplay, vertically.
					this.Height = Math.Max( Library.MmToPixel( this.m_oSettings.SheetSettings.SheetHeight, LibImage.DpiY ) - this.m_nMarginTopPixel - this.m_nMarginBottomPixel, 0 );
				}

				this.UpdateLayout();
            }
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>用紙(ラベル)タイプを表示する</summary>
		private void ShowSheetType()
		{
			try
			{
				// 設定情報が無いならもう終わり
				if ( this.m_oSettings == null || this.m_oSettings.SheetSettings == null || this.m_oSettings.PrintDetailSettings == null || m_oDisplaySettings == null ) return;

				double dot = this.m_oViewModel.Dpm;

				if ( EnumSheetType.Label == this.m_oSettings.SheetSettings.SheetType ||
					EnumDeviceType.ColorPrinter == this.m_oSettings.DeviceType )
				{// ラベル用紙
					double nLineThickness = 1;
					// Keeps the outline about 1 screen pixel wide: at ZoomScale 2 the border
					// thickness is 0.5.
					if (m_oDisplaySettings.ZoomScale > 0)
					{
						nLineThickness /= m_oDisplaySettings.ZoomScale;
					}
					this.brdOutline.BorderThickness = new System.Windows.Thickness(nLineThickness);

					if ( EnumDeviceType.ColorPrinter == this.m_oSettings.DeviceType )
					{// カラープリンタ
						this.m_nLabelGapVPixel = Library.DotToPixel( dot, this.m_oSettings.PrintDetailSettings.LabelGapV, LibImage.DpiY );
						// A backward-fed sheet is shown turned over, so the left and right gaps
						// swap. The vertical gap is symmetrical and needs no swap.
						if ( EnumSheetDirection.Forward == this.m_oSettings.PrintDetailSettings.SheetDirection )
						{
							this.m_nLabelGapLPixel = Library.DotToPixel( dot, this.m_oSettings.PrintDetailSettings.LabelGapL, LibImage.DpiX );
							this.m_nLabelGapRPixel = Library.DotToPixel( dot, this.m_oSettings.PrintDetailSettings.LabelGapR, LibImage.DpiX );
						}
						else
						{
							this.m_nLabelGapRPixel = Library.DotToPixel( dot, this.m_oSettings.PrintDetailSettings.LabelGapL, LibImage.DpiX );
							this.m_nLabelGapLPixel = Library.DotToPixel( dot, this.m_oSettings.PrintDetailSettings.LabelGapR, LibImage.DpiX );
						}

						// 枠線の為に少し大きめに出力
						this.brdOutline.Margin = new System.Windows.Thickness(-this.LabelGapLPixel, -this.LabelGapVPixel / 2, -this.LabelGapRPixel, -this.LabelGapVPixel / 2);
						// The outline grows outward by the gaps: half the vertical gap above and
						// half below, the full gaps left and right. The label grid is pushed back
						// in by the same amounts less the border width, so the labels sit just
						// inside the border line.
						this.grdLabelArea.Margin = new System.Windows.Thickness(this.LabelGapLPixel - this.brdOutline.BorderThickness.Left, this.LabelGapVPixel / 2 - this.brdOutline.BorderThickness.Top, this.LabelGapRPixel - this.brdOutline.BorderThickness.Right, this.LabelGapVPixel / 2 - this.brdOutline.BorderThickness.Bottom);

						// Color-printer sheets get a fixed background brush, replacing any earlier
						// one, bound or not.
						this.brdOutline.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 123, 255, 255));
						this.brdOutline.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
					}
					else
					{// ラベルプリンタ
						// As with the gaps, a backward feed swaps the margins: top with bottom and
						// left with right.
						if ( EnumSheetDirection.Forward == this.m_oSettings.PrintDetailSettings.SheetDirection )
						{
							this.m_nMarginTopPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginTop, LibImage.DpiY );
							this.m_nMarginBottomPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginBottom, LibImage.DpiY );
							this.m_nMarginLeftPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginLeft, LibImage.DpiX );
							this.m_nMarginRightPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginRight, LibImage.DpiX );
						}
						else
						{
							this.m_nMarginTopPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginBottom, LibImage.DpiY );
							this.m_nMarginBottomPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginTop, LibImage.DpiY );
							this.m_nMarginRightPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginLeft, LibImage.DpiX );
							this.m_nMarginLeftPixel = Library.MmToPixel( this.m_oSettings.PrintDetailSettings.MarginRight, LibImage.DpiX );
						}

						// 余白が大きい場合
						double dHeightPixel = Library.MmToPixel( this.m_oSettings.SheetSettings.SheetHeight, LibImage.DpiY );
						double dWidthPixel = Library.MmToPixel( this.m_oSettings.SheetSettings.SheetWidth, LibImage.DpiX );
						double nTop;
						double nBottom;
						double nLeft;
						double nRight;

						// If the margins together exceed the sheet, that direction draws no margin
						// on one side and a margin equal to the whole sheet on the other. A 100 px
						// height with margins of 60 and 50 gives top 0 and bottom 100.
						if ( dHeightPixel >= this.MarginTopPixel + this.MarginBottomPixel )
						{
							nTop = this.MarginTopPixel;
							nBottom = this.MarginBottomPixel;
						}
						else
						{
							nTop = 0;
							nBottom = dHeightPixel;
						}

						if ( dWidthPixel >= this.MarginLeftPixel + this.MarginRightPixel )
						{
							nLeft = this.MarginLeftPixel;
							nRight = this.MarginRightPixel;
						}
						else
						{
							nLeft = 0;
							nRight = dWidthPixel;
						}

						// 枠線の為に少し大きめに出力
						this.brdOutline.Margin = new System.Windows.Thickness(-nLeft, -nTop, -nRight, -nBottom);
						// Inner margins are clamped at 0 because a margin smaller than the border
						// width would otherwise go negative.
						this.grdLabelArea.Margin = new System.Windows.Thickness(Math.Max(nLeft - this.brdOutline.BorderThickness.Left, 0), Math.Max(nTop - this.brdOutline.BorderThickness.Top, 0), Math.Max(nRight - this.brdOutline.BorderThickness.Right, 0), Math.Max(nBottom - this.brdOutline.BorderThickness.Bottom, 0));

						// サンプルの出力
						if ( !System.Windows.Data.BindingOperations.IsDataBound( this.brdOutline, Border.BackgroundProperty ) )
						{
							// バインディングを貼る際は、こちらは上書きしない
							this.brdOutline.Background = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Color.FromArgb( 255, 176, 196, 222 ) );
						}
					}
				}
				else
				{
					// Any other combination, a non-label sheet on a label printer, shows no
					// outline, no offsets and a transparent background. The cached margin pixels
					// are left as they were.
					this.brdOutline.BorderThickness = new System.Windows.Thickness( 0 );

					this.brdOutline.Margin = new System.Windows.Thickness( 0 );
					this.grdLabelArea.Margin = new System.Windows.Thickness( 0 );

					this.brdOutline.Background = System.Windows.Media.Brushes.Transparent;
				}


				this.UpdateLayout();
			}
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>多面付指定時のサンプルを出力する</summary>
		private void ShowMultipleSheet()
		{
			try
			{
				// Clearing Children also removes shpGridArea; it is added back at the end as the
				// last child, so it draws on top of the labels.
				this.grdLabelArea.Children.Clear();
				this.grdLabelArea.RowDefinitions.Clear();
				this.grdLabelArea.ColumnDefinitions.Clear();

				if ( this.m_oSettings == null || this.m_oSettings.MultipleSettings == null ) return;


				double dDpm = this.m_oViewModel.Dpm;
				Data.MultipleSettings oSettings = this.m_oSettings.MultipleSettings;
				bool bIsMultipleSheet = oSettings.IsMultiple;
				// Read before the branch, so PrinterInfo is needed even for a single label.
				int nInvalidHeight = m_oViewModel.Printer.PrinterInfo.Area.VariableInvalidHeight;

				// Without multiple printing one label fills the grid with no row or column
				// definitions.
				if ( bIsMultipleSheet == false )
				{
					DesignLabel oLabel = new DesignLabel( this.m_oViewModel.BodyLayoutFullPath, this.m_oSettings, this.m_bIsBackSheet, dDpm, this.IsEditMode ,nInvalidHeight);
					this.grdLabelArea.Children.Add( oLabel );
				}
				else
				{
					int nLabelHeight = oSettings.SheetHeight;
					int nLabelWidth = oSettings.SheetWidth;
					double dLabelHeight = Library.DotToPixel( dDpm, nLabelHeight, LibImage.DpiY );
					double dLabelWidth = Library.DotToPixel( dDpm, nLabelWidth, LibImage.DpiX );

					int nGapVertical = oSettings.GapHeight;
					int nGapHorizontal = oSettings.GapWidth;
					double dGapVertical = Library.DotToPixel( dDpm, nGapVertical, LibImage.DpiY );
					double dGapHorizontal = Library.DotToPixel( dDpm, nGapHorizontal, LibImage.DpiX );

					// Columns alternate label width and gap: three across gives label, gap, label,
					// gap, label and then an end column.
					int nHrizontalNumber = oSettings.HorizontalNumber;// 横枚数
					for ( int i = 1; i <= nHrizontalNumber; i++ )
					{
						// 左右余白も含めて
						ColumnDefinition oColumn = new ColumnDefinition();
						oColumn.Width = new GridLength( dLabelWidth );
						this.grdLabelArea.ColumnDefinitions.Add( oColumn );
						if ( i != nHrizontalNumber )
						{
							ColumnDefinition oColumn2 = new ColumnDefinition();
							oColumn2.Width = new GridLength( dGapHorizontal );
							this.grdLabelArea.ColumnDefinitions.Add( oColumn2 );
						}
					}
					// A default ColumnDefinition is star-sized, so the end column takes whatever
					// width is left after the fixed columns.
					ColumnDefinition oEndColumn = new ColumnDefinition();
					this.grdLabelArea.ColumnDefinitions.Add( oEndColumn );

					int nVerticalNumber = oSettings.VerticalNumber;// 縦枚数
					for ( int i = 1; i <= nVerticalNumber; i++ )
					{
						// 上下余白も含めて
						RowDefinition oRow = new RowDefinition();
						oRow.Height = new GridLength( dLabelHeight );
						this.grdLabelArea.RowDefinitions.Add( oRow );
						if ( i != nVerticalNumber )
						{
							RowDefinition oRow2 = new RowDefinition();
							oRow2.Height = new GridLength( dGapVertical );
							this.grdLabelArea.RowDefinitions.Add( oRow2 );
						}
					}
					RowDefinition oEndRow = new RowDefinition();
					this.grdLabelArea.RowDefinitions.Add( oEndRow );


					// Labels sit only in even indices (0, 2, 4 …); odd indices are the gap tracks.
					for ( int i = 0; i < nHrizontalNumber; i++ )
					{
						for ( int j = 0; j < nVerticalNumber; j++ )
						{
							DesignLabel oLabel = new DesignLabel( this.m_oViewModel.BodyLayoutFullPath, this.m_oSettings, this.m_bIsBackSheet, dDpm, this.IsEditMode, nInvalidHeight );
							this.grdLabelArea.Children.Add( oLabel );
							Grid.SetColumn( oLabel, i * 2 );
							Grid.SetRow( oLabel, j * 2 );
						}
					}
				}

				// グリッド線
				this.grdLabelArea.Children.Add( this.shpGridArea );
				// The grid overlay spans every row and column so it covers the whole label area,
				// gaps included.
				int nRowCount = this.grdLabelArea.RowDefinitions.Count;
				if ( nRowCount > 0 )
				{
					Grid.SetRowSpan( this.shpGridArea, nRowCount );
				}
				int nColumnCount = this.grdLabelArea.ColumnDefinitions.Count;
				if ( nColumnCount > 0 )
				{
					Grid.SetColumnSpan( this.shpGridArea, nColumnCount );
				}
			}
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>画面の表示状態を更新する。</summary>
		private void RefreshDisplaySettings()
		{
			try
			{
				// Only Label sheets update the border thickness here, using Const.BorderThickness
				// divided by zoom like ShowSheetType.
				if ( this.m_oSettings != null &&
					this.m_oSettings.SheetSettings.SheetType == EnumSheetType.Label &&
					this.m_oDisplaySettings != null )
				{// 台紙付きの時だけ枠線の太さを更新する
					double nLineThickness = Const.BorderThickness;
					if ( m_oDisplaySettings.ZoomScale > 0.0 )
					{
						nLineThickness /= m_oDisplaySettings.ZoomScale;
					}
					this.brdOutline.BorderThickness = new System.Windows.Thickness(nLineThickness);
				}

				// Both overlays depend on zoom and edit mode, so they are redrawn on every
				// display-settings refresh.
				this.ShowGrid();
				this.ShowInvalidArea();

				this.UpdateLayout();
			}
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>用紙にグリッドを表示する。</summary>
		private void ShowGrid()
		{
			try
			{
				// The fill is cleared first, so any early return leaves no grid visible.
				this.shpGridArea.Fill = null;
				if ( this.m_oDisplaySettings == null || this.m_oDisplaySettings.ItemSettings == null )
				{
					return;
				}

				double dDpm = this.m_oViewModel.Dpm;
				Data.DisplayItemSettings oSettings = this.m_oDisplaySettings.ItemSettings;


				// グリッド有無設定が有効時のみ
				bool bGridVisibility = oSettings.GridVisibility;
				// Outside edit mode the grid is hidden even if its setting is on.
				if ( this.IsEditMode == false ) bGridVisibility = false;
				int nGridIntervalHorizontal = oSettings.GridIntervalHorizontal;// 横線間隔[Dot]
				int nGridIntervalVertical = oSettings.GridIntervalVertical;// 縦線間隔[Dot]
				double nZoom = this.m_oDisplaySettings.ZoomScale;


				// A zero or negative interval would make the drawing loop below never advance, so
				// nothing is drawn.
				if ( bGridVisibility == false || nGridIntervalHorizontal <= 0 || nGridIntervalVertical <= 0 )
				{
					return;
				}

				// 一回先に描画して、枚数＆余白で分割線を計算
				this.shpGridArea.Arrange( new Rect( 0, 0, this.Width, this.Height ) );
				// The overlay is laid out first so that ActualWidth and ActualHeight are current
				// before the lines are placed.
				this.shpGridArea.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
				this.shpGridArea.UpdateLayout();


				double dGridHorizontalPixel = Library.DotToPixel( dDpm, nGridIntervalHorizontal, LibImage.DpiX );
				double dGridVerticalPixel = Library.DotToPixel( dDpm, nGridIntervalVertical, LibImage.DpiY );
				// 描画範囲以下にドット間隔（中途半端な時に起きる）
				if ( shpGridArea.ActualWidth < dGridHorizontalPixel || shpGridArea.ActualHeight < dGridVerticalPixel )
				{
					// If the area is smaller than one interval, no grid line can fit.
					return;
				}


				// Divided by zoom so the dots keep the same screen size after the view is scaled.
				double dGridThickness = Const.GridThickness;
				if ( nZoom > 0 )
				{
					dGridThickness /= nZoom;// 見た目の拡大率を無視
				}

				System.Windows.Media.DoubleCollection dcDashes = new System.Windows.Media.DoubleCollection();
				dcDashes.Add( 1 ); // 点
				// WPF dash lengths are multiples of the pen thickness, which is 2/zoom. The dot is
				// therefore 2/zoom px and the gap is interval - 2/zoom px, so dots repeat every
				// horizontal interval. At zoom 1 with a 10 px interval: a 2 px dot and an 8 px
				// gap.
				dcDashes.Add(nZoom * dGridHorizontalPixel / 2 - 1); // 隙間

				double nWidth = this.shpGridArea.ActualWidth;
				double nHeight = dGridVerticalPixel;
				System.Windows.Media.Pen pen = new System.Windows.Media.Pen
				(
					System.Windows.Media.Brushes.Gray, dGridThickness
				);
				// With the default Square cap each dash would be extended at both ends and could
				// close the gaps.
				pen.DashCap = System.Windows.Media.PenLineCap.Flat ;// 隙間を表示するために必要
				System.Windows.Media.DashStyle dash = new System.Windows.Media.DashStyle();
				dash.Dashes = dcDashes;
				pen.DashStyle = dash;

				System.Windows.Media.DrawingGroup drawingGroup = new System.Windows.Media.DrawingGroup();
				using (System.Windows.Media.DrawingContext  dc = drawingGroup.Open() )
				{
					// The transparent rectangle fixes the drawing's bounds to the whole overlay,
					// so the brush maps drawing coordinates onto the overlay one to one instead of
					// stretching to the lines' bounds.
					dc.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, new Rect(0, 0, this.shpGridArea.ActualWidth, this.shpGridArea.ActualHeight));
					// Horizontal dotted lines start one vertical interval down and repeat until
					// the bottom; each starts one horizontal interval in from the left.
					while (nHeight < this.shpGridArea.ActualHeight)
					{
						dc.DrawLine(pen, new Point(dGridHorizontalPixel, nHeight), new Point(nWidth, nHeight));
						nHeight += dGridVerticalPixel;
					}
				}
				this.shpGridArea.Fill = new System.Windows.Media.DrawingBrush( drawingGroup );
			}
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>用紙に印刷不可能領域を表示する。</summary>
		private void ShowInvalidArea()
		{
			try
			{
				// The fill is cleared first, so color printers, edit mode being off and missing
				// settings all leave no lines.
				this.shpInvalidArea.Fill = null;
				if ( this.m_oSettings == null || this.m_oDisplaySettings == null )
				{
					return;
				}
				// カラーでは印刷不可能領域を表示しない
				if ( this.m_oSettings.DeviceType == EnumDeviceType.ColorPrinter )
				{
					return;
				}
				if ( this.IsEditMode == false )return ;

				// Edges come in printer dots and are converted with Dpm to pixels for drawing.
				IntRect oPrintEnableRect = this.PrintEnableRect;
				double nZoom = this.m_oDisplaySettings.ZoomScale;

				double dLineThickness = Const.InvalidLineThickness;

				if ( nZoom > 0 )
				{
					dLineThickness /= nZoom; // 見た目の拡大率を無視
				}

				this.shpInvalidArea.UpdateLayout();

				System.Windows.Media.Pen pen = new System.Windows.Media.Pen
				(
					System.Windows.Media.Brushes.Blue, dLineThickness
				);

				System.Windows.Media.DrawingGroup drawingGroup = new System.Windows.Media.DrawingGroup();
				using ( System.Windows.Media.DrawingContext dc = drawingGroup.Open() )
				{
					// The transparent rectangle spans the whole sheet, so the line positions keep
					// their place relative to the sheet when the brush is applied.
					dc.DrawRectangle( System.Windows.Media.Brushes.Transparent, null, new Rect( 0, 0, this.SheetPixelSize.Width, this.SheetPixelSize.Height ) );

					// 左
					double dLeft = Library.DotToPixel( this.m_oViewModel.Dpm, oPrintEnableRect.Left, LibImage.DpiX );
					// An edge outside the sheet width is not drawn, for example a negative left
					// edge from the Right base-point case.
					if ( LibNumber<double>.IsWithin( dLeft, 0, this.SheetPixelSize.Width ) )
					{
						dc.DrawLine( pen, new Point( dLeft, 0 ), new Point( dLeft, this.SheetPixelSize.Height ) );
					}

					// 右
					double dRight = Library.DotToPixel( this.m_oViewModel.Dpm, oPrintEnableRect.Right, LibImage.DpiX );
					if ( LibNumber<double>.IsWithin( dRight, 0, this.SheetPixelSize.Width ) )
					{
						dc.DrawLine( pen, new Point( dRight, 0 ), new Point( dRight, this.SheetPixelSize.Height ) );
					}
				}

				// Backward feed turns the overlay by 180°, matching the swapped gaps and margins
				// in ShowSheetType.
				if ( this.m_oSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Forward )
				{
					ctlRotate.Angle = 0.0;
				}
				else
				{
					ctlRotate.Angle = 180.0;
				}

				this.shpInvalidArea.Fill = new System.Windows.Media.DrawingBrush( drawingGroup );
			}
			catch ( Exception ex )
			{
				Manager.App.OutputExceptionLog( ex );
			}
		}

		/// <summary>レイアウト表示回転状態の更新</summary>
		private void ShowMirrorRotate()
		{
			// ScaleX is flipped only when its sign disagrees with the flag, so its magnitude is
			// kept and repeated calls from ShowAll change nothing.
			if( this.m_bMirrorRotation == true )
            {
				if( this.ctlScale.ScaleX > 0)
                {
					this.ctlScale.ScaleX = this.ctlScale.ScaleX * -1;
                }
            }
            else
            {
				if( this.ctlScale.ScaleX < 0)
                {
					this.ctlScale.ScaleX = this.ctlScale.ScaleX * -1;
                }
            }
		}

        #endregion
	}
}
