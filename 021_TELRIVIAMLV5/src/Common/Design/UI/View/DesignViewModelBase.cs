/*
 * Serves as the shared view model behind a design screen for one side of a sheet. It reads that
 * side's design objects and display settings from a DesignSettings, turns the objects placed on
 * the sheet into area shapes, and converts between on-screen pixels and printer dots using the
 * current dpm and DPI values. Assigning Settings refreshes dpm from the printer manager and raises
 * SettingsChanged, plus PrinterChanged when the printer model differs. CreateShapes calls
 * Initialize and then rebuilds the area shapes through the overridable CreateAreaShape, while
 * ClearAreaShape disposes shapes before emptying the list. Dispose releases the shapes, the
 * selection and the sheet, then clears Settings through its setter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;

using Printer = TELRIVIA.MLV5.Common.Printer.Printer;

namespace TELRIVIA.MLV5.Common.Design.UI.View
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    using Printer = TELRIVIA.MLV5.Common.Printer.Printer;
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;
	/// <summary>
	/// デザイン画面ビューのベースクラス
	/// </summary>
	public class DesignViewModelBase : WorkWindowViewModelBase, IDisposable
	{
		#region プロパティ変更時用
		/// <summary>設定変更通知</summary>
		public event EventHandler SettingsChanged;
		/// <summary>プリンタ変更通知</summary>
		public event EventHandler PrinterChanged;
		#endregion

		#region 定数

		/// <summary>
		/// X方向余白ピクセル数<br></br>
		/// ※印刷可能領域より大きい余白も設けるようにする。余白が小さくてシェイプを動かしにくくなるため。
		/// </summary>
		public double MarginPixelX = 30;

		/// <summary>
		/// Y方向余白ピクセル数<br></br>
		/// ※印刷可能領域より大きい余白も設けるようにする。余白が小さくてシェイプを動かしにくくなるため。
		/// </summary>
		public double MarginPixelY = 30;

		#endregion

		#region プライベートメンバ

		/// <summary>エリアシェイプ（文字、図、バー、等のデザイン領域のビュー）の配列</summary>
		protected ArrayOfAreaShape m_oAreaShapes;

		/// <summary>シート</summary>
		protected SheetShape m_oSheetShape;

		/// <summary>選択中のデザインオブジェクト（ドラッグ編集等）</summary>
		protected ArrayOfDesignObject m_oSelectedObjects = new ArrayOfDesignObject();

		/// <summary>○：おもて面 / ×：うら面</summary>
		private bool m_bIsBackSheet;

		/// <summary>シェイプの矩形（エリアシェイプ、物理メモリー、シートをすべて含む領域）</summary>
		private Rect m_oShapesPixelRect = Rect.Empty;

		/// <summary>編集対象ビットマップデータのファイルパス</summary>
		private string m_sBodyLayoutFullPath = string.Empty;

		/// <summary>編集対象ビットマップデータの文字エンコード</summary>
		private string m_sBodyLayoutCodePage = "Shift_JIS";

		/// <summary>デザインの方向</summary>
		private EnumRotation m_eRotation;

		/// <summary>オブジェクトの編集を行っているか</summary>
		private bool m_bEditingObjects;

		/// <summary>プリンタマネージャ</summary>
		private TELRIVIA.MLV5.Common.Printer.ManagerBase m_oPrinterManager;

		/// <summary>デザイン設定</summary>
		private DesignSettings m_oDesignSettings;

		/// <summary>ドラッグ・ドロップ中に表示を強調されるオーバーレイ用シェイプ</summary>
		private ArrayOfAreaShape m_oShowOverlayShapes;

		/// <summary>Undo/Redo置換中か</summary>
		private bool m_bReplacingUndoRedo = false;

		/// <summary>dpm</summary>
		private double m_nDpm = 8;

		/// <summary>DesignViewを使用するかの判定</summary>
		private bool m_bHasDesignView = true;

		/// <summary>X方向のDPI</summary>
		private static float m_nDpiX = LibImage.DpiX;

		/// <summary>Y方向のDPI</summary>
		private static float m_nDpiY = LibImage.DpiY;

		#endregion

        #region コンストラクタ
        /// <summary>
        /// デザインフォームビューのベースクラスのコンストラクタ
        /// </summary>
        /// <param name="oPrinterManager">プリンタマネージャ</param>
        /// <param name="bIsPrinterManagerDispose">プリンタマネージャを破棄するか</param>
        /// <param name="bIsBackSheet">表面か裏面かの判定値</param>
        /// <param name="bHasDesignView">DesignViewを使用するかの判定値</param>
        public DesignViewModelBase(TELRIVIA.MLV5.Common.Printer.ManagerBase oPrinterManager, bool bIsPrinterManagerDispose, bool bIsBackSheet, bool bHasDesignView = true)
		{
			// Fields are stored before Initialize runs because Initialize reads m_bHasDesignView
			// to decide whether the area-shape list is created at all.
			m_oPrinterManager = oPrinterManager;
			IsPrinterManagerDispose = bIsPrinterManagerDispose;
			m_bIsBackSheet = bIsBackSheet;
			m_bHasDesignView = bHasDesignView;

			// Without a design view no SheetShape is built, so Sheet stays null and
			// PrintEffectiveRect returns an empty rectangle for this instance.
			if (m_bHasDesignView)
			{
				m_oSheetShape = new SheetShape(bIsBackSheet, this);
			}

			Initialize();
		}

		/// <summary>
		/// デザインフォームビューのベースクラスのコンストラクタ
		/// </summary>
		/// <param name="oPrinterManager">プリンタマネージャ</param>
		/// <param name="bIsPrinterManagerDispose">プリンタマネージャを破棄するか</param>
		/// <param name="bIsBackSheet">表面か裏面かの判定値</param>
		/// <param name="nDpm">dpmの値</param>
		/// <param name="Settings">設定情報</param>
		public DesignViewModelBase(TELRIVIA.MLV5.Common.Printer.ManagerBase oPrinterManager, bool bIsPrinterManagerDispose, bool bIsBackSheet, double nDpm, DesignSettings Settings)
		{
			// This overload always builds a SheetShape and takes dpm and settings as given; the
			// settings go straight into the field, so neither UpdateDpm nor the change events run
			// during construction.
			m_oPrinterManager = oPrinterManager;
			IsPrinterManagerDispose = bIsPrinterManagerDispose;
			m_bIsBackSheet = bIsBackSheet;
			m_oSheetShape = new SheetShape(bIsBackSheet, this);
			m_nDpm = nDpm;
			m_oDesignSettings = Settings;

			Initialize();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// おもて面印刷の場合true<br></br>
		/// 印刷・プレビュー時に使用する<br></br>
		/// 現状は裏面は存在するが編集画面が存在しないのでこの仕様とする。
		/// </summary>
		public bool EnablePrintPreview
		{
			get
			{
				// The front side is always printable. The back side is printable only when
				// settings exist, double-sided printing is on, and at least one design object is
				// placed on the sheet.
				if (IsFrontSheet) return true;
				if (Settings == null) return false;
				if (IsBackSheet && Settings.PrinterBothSide)
				{
					// One object with PlaceOnSheet set to true is enough to return true.
					if (DesignObjects.Count(item => { return item.PlaceOnSheet.Equals(true); }) > 0) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// dpm
		/// </summary>
		public double Dpm
		{
			get { return m_nDpm; }
		}

		/// <summary>
		/// プリンタ情報<br></br>
		/// ※デザイン画面がアクティブでないとバーコード印刷で印字範囲外エラーになる不具合を修正
		/// </summary>
		public Printer Printer
		{
			get
			{
				// Reading this property also sets EnablePrinterDriver on the manager, true only
				// for the colour printer device type, before looking up the printer for the
				// configured model; the read therefore changes manager state.
				if (this.PrinterManager != null && m_oDesignSettings != null)
				{
					this.PrinterManager.EnablePrinterDriver = (m_oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter);

					return this.PrinterManager.Printers[m_oDesignSettings.PrinterModel];
				}
				return null;
			}
		}
		
		/// <summary>
		/// 編集対象ビットマップファイルのファイルパス
		/// </summary>
		public string BodyLayoutFullPath
		{
			get { return m_sBodyLayoutFullPath; }
			set
			{
				// Assigning the same path returns early; neither branch raises a property change
				// notification.
				if (m_sBodyLayoutFullPath == value) return;
				m_sBodyLayoutFullPath = value;
			}
		}

		/// <summary>
		/// 編集対象ビットマップファイルの文字エンコード
		/// </summary>
		public string BodyLayoutCodePage
		{
			get { return m_sBodyLayoutCodePage; }
			set
			{
				if (m_sBodyLayoutCodePage == value) return;
				m_sBodyLayoutCodePage = value;
			}
		}

		/// <summary>
		/// 設定ファイルの情報
		/// </summary>
		public DesignSettings Settings
		{
			get { return m_oDesignSettings; }
			set
			{
				// Assigning the same instance again does nothing, so no events fire.
				if (m_oDesignSettings != value)
				{
					// プリンタ変更の通知用
					bool bChangePrinter = true;
					// A printer change is assumed whenever the old or new settings is null; only
					// when both exist are the models compared. Example: null to settings with
					// model A gives true, model A to model A gives false.
					if (m_oDesignSettings != null && value != null)
					{
						bChangePrinter = m_oDesignSettings.PrinterModel != value.PrinterModel;
					}

					m_oDesignSettings = value;

					// dpm is refreshed only for non-null settings, so clearing the settings keeps
					// the last dpm value.
					if (m_oDesignSettings != null)
					{
						this.UpdateDpm();
					}

					// Both notifications are raised after dpm has been updated, SettingsChanged
					// first, so handlers of either event see the new dpm.
					NotifySettingsChanged();
					if (bChangePrinter)
					{
						NotifyPrinterChanged();
					}
				}
			}
		}

		/// <summary>
		/// [true](おもて) 裏側は使用しない
		/// </summary>
		public bool IsFrontSheet
		{
			// IsFrontSheet and IsBackSheet are exact opposites of the side fixed at construction.
			get { return m_bIsBackSheet.Equals(false); }
		}

		/// <summary>
		/// [false](うら) 裏側は使用しない
		/// </summary>
		public bool IsBackSheet
		{
			get { return m_bIsBackSheet; }
		}

		/// <summary>
		/// テーブル「labelc_display」の情報
		/// </summary>
		public DisplaySettings DisplaySettings
		{
			get
			{
				try
				{
					// Both missing settings and any exception from the lookup come back as null,
					// so callers cannot tell the two cases apart.
					if (Settings == null)
					{
						return null;
					}
					return Settings.GetDisplaySettings(m_bIsBackSheet);
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// システムデータのデザインオブジェクト群
		/// </summary>
		public ArrayOfDesignObject DesignObjects
		{
			get
			{
				try
				{
					// Same pattern as DisplaySettings: null for missing settings or a failed
					// lookup for this side.
					if (Settings == null)
					{
						return null;
					}
					return Settings.GetDesignObjects(m_bIsBackSheet);
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// 有効なデザインオブジェクトがあるか
		/// </summary>
		public bool HasSelectedObject
		{
			get
			{
				try
				{
					// If the selection was replaced with null through the setter, reading Count
					// throws and the catch answers false.
					return m_oSelectedObjects.Count > 0;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// ドラッグ中のデザインオブジェクト
		/// </summary>
		public ArrayOfDesignObject SelectedObjects
		{
			get
			{
				// Reading the selection while no settings are loaded empties any leftover items
				// first, so stale objects are not handed out.
				if (Settings == null && m_oSelectedObjects.Count > 0)
				{
					m_oSelectedObjects.Clear();
				}
				return m_oSelectedObjects;
			}
			set
			{
				// The setter replaces the list object itself and raises no notification.
				m_oSelectedObjects = value;
			}
		}
		
		/// <summary>
		/// 印刷設定情報
		/// </summary>
		public ArrayOfDesignGroup DesignGroup
		{
			get
			{
				if (Settings == null)
				{
					return null;
				}
				// The side decides which group list is returned; FrontSettings and BackSettings
				// are used without a null check.
				return IsFrontSheet ? Settings.FrontSettings.DesignGroups : Settings.BackSettings.DesignGroups;
			}
		}
		
		/// <summary>
		/// エリアシェイプ（文字、図、バー、等のデザイン領域のビュー）の配列
		/// </summary>
		public ArrayOfAreaShape AreaShapes
		{
			get { return m_oAreaShapes; }
		}

		/// <summary>
		/// 印刷可能領域
		/// </summary>
		public IntRect PrintEffectiveRect
		{
			get
			{
				DesignSettings sets = this.Settings;
				// An empty IntRect is returned when settings or the sheet shape are missing.
				if (sets == null || this.Sheet == null) return new IntRect();
				// 複数面分割
				if (sets.MultipleSettings.IsMultiple)
				{
					// A multi-sheet layout uses the whole configured sheet size with negative
					// values clamped to zero; no margins or label gaps apply.
					int nSheetWidth = sets.MultipleSettings.SheetWidth;
					int nSheetHeight = sets.MultipleSettings.SheetHeight;
					return new IntRect(0, 0, Math.Max(nSheetWidth, 0), Math.Max(nSheetHeight, 0));
				}
				
				// Sheet width and height are converted from millimetres to dots with the current
				// dpm; every branch below works in dots.
				int nWidth = Library.MmToDot(this.Dpm, sets.SheetSettings.SheetWidth);
				int nHeight = Library.MmToDot(this.Dpm, sets.SheetSettings.SheetHeight);
				int nF = 0, nK = 0;
				// For the Telrivia printer the rectangle is derived from the sheet shape's
				// print-enable rectangle, shifted by the label gaps nF and nK, which stay zero
				// unless the sheet type is Label.
				if (sets.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					// ラベル発行機以外は切れ目の管理をする必要がない
					nF = 0; 
					nK = 0;
					if (sets.SheetSettings.SheetType == EnumSheetType.Label)
					{
						nF = sets.PrintDetailSettings.LabelGapL;
						nK = sets.PrintDetailSettings.LabelGapR;
					}
					var baseRect = m_oSheetShape.PrintEnableRect;
					int x;
					int width;
					int top = 0, height = nHeight;
					// ヘッド横幅でのサイズダウン量
					int MinusHeight = sets.SheetSettings.IsEnableVariableInvalidHeight ? Printer.PrinterInfo.Area.VariableInvalidHeight : 0;
					// Backward: x is the print-enable left minus the left gap, clamped at 0, and
					// the right edge is clamped to the sheet width. Example: width 400,
					// print-enable 10 to 390, nF 4 gives x 6, endX 386, width 380.
					if (sets.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward)
					{
						x = Math.Max(0, baseRect.Left - nF);
						var endX = Math.Min(nWidth, baseRect.Right - nF);
						top += MinusHeight;
						height -= top;
						width = endX - x;
					}
					else
					{
						// Other directions measure x from the right edge: with width 400,
						// print-enable right 390 and nF 4, x is max(0, 400 - 386) = 14. Top stays
						// 0 and height stays the full sheet height.
						var rightVal = Printer.PrinterInfo.Area.InvalidRight;
						x = Math.Max(0, nWidth - (baseRect.Right - nF));

						// Right flow: width is min(nWidth, nWidth - InvalidRight + nF) - x; with
						// InvalidRight 8 that is min(400, 396) - 14 = 382.
						if (sets.PrintDetailSettings.IsRightFlow)
						{
							width = Math.Min(nWidth, nWidth - rightVal + nF) - x;
						}
						else
						{
							// Otherwise the right limit is print-enable right plus InvalidRight
							// minus the right gap nK; with 390 + 8 - 0 = 398 the width is 398 - 14
							// = 384.
							width = Math.Min(nWidth, baseRect.Right + rightVal - nK) - x;
						}
					}

					return new IntRect(x, top, width, height);
				}
				
				// Other devices: margins are converted to dots and subtracted from the sheet size,
				// origin at 0,0, sizes clamped at zero. Example: 400 dots wide with 16-dot left
				// and right margins gives width 368.
				int nT = Library.MmToDot(this.Dpm, sets.PrintDetailSettings.MarginTop);
				int nB = Library.MmToDot(this.Dpm, sets.PrintDetailSettings.MarginBottom);
				int nL = Library.MmToDot(this.Dpm, sets.PrintDetailSettings.MarginLeft);
				int nR = Library.MmToDot(this.Dpm, sets.PrintDetailSettings.MarginRight);
				return new IntRect(0 , 0 , Math.Max(nWidth - nL - nR, 0), Math.Max(nHeight - nT - nB, 0));
			}
		}
		
		/// <summary>
		/// シートシェイプ
		/// </summary>
		public SheetShape Sheet
		{
			get { return m_oSheetShape; }
		}

		/// <summary>
		/// ユーザー定義の原点の座標。装飾やエリアシェイプはこの座標を原点とした相対値
		/// </summary>
		public double PixelOriginX
		{
			// The origin is the fixed margin minus the left of the shapes rectangle, so shapes
			// reaching negative coordinates are pushed right; margin 30 and rect X -12 give 42.
			// While the rect is still Rect.Empty its X is positive infinity, giving negative
			// infinity here.
			get { return this.MarginPixelX - m_oShapesPixelRect.X; }
		}

		/// <summary>
		/// ユーザー定義の原点の座標。装飾やエリアシェイプはこの座標を原点とした相対値
		/// </summary>
		public double PixelOriginY
		{
			get { return this.MarginPixelY - m_oShapesPixelRect.Y; }
		}

		/// <summary>
		/// シェイプの矩形（エリアシェイプ、物理メモリー、シートをすべて含む領域）
		/// </summary>
		public Rect ShapesPixelRect
		{
			get { return m_oShapesPixelRect; }
			set
			{
				// The three origin properties are computed from this rect, so their notifications
				// are raised together with its own.
				m_oShapesPixelRect = value;
				this.NotifyPropertyChanged("ShapesPixelRect");
				this.NotifyPropertyChanged("PixelOriginX");
				this.NotifyPropertyChanged("PixelOriginY");
				this.NotifyPropertyChanged("PixelOriginPoint");
			}
		}

		/// <summary>
		/// 原点座標
		/// </summary>
		public Point PixelOriginPoint
		{
			// Built from the two origin values at read time; no value is cached.
			get { return new Point(PixelOriginX, PixelOriginY); }
		}
		
		/// <summary>
		/// デザインの方向
		/// </summary>
		public EnumRotation Rotation
		{
			get { return m_eRotation; }
			set
			{
				// Rotation, EditingObjects, ShowOverlayShapes and ReplacingUndoRedo notify on
				// every assignment, even when the value is unchanged.
				m_eRotation = value;
				this.NotifyPropertyChanged("Rotation");
			}
		}

		/// <summary>
		/// オブジェクトの編集を行っているか
		/// </summary>
		public bool EditingObjects
		{
			get { return m_bEditingObjects; }
			set
			{
				m_bEditingObjects = value;
				this.NotifyPropertyChanged("EditingObjects");
			}
		}

		/// <summary>
		/// ドラッグ・ドロップ中に表示を強調されるオーバーレイ用シェイプ
		/// </summary>
		public ArrayOfAreaShape ShowOverlayShapes
		{
			get { return m_oShowOverlayShapes; }
			set
			{
				m_oShowOverlayShapes = value;
				this.NotifyPropertyChanged("ShowOverlayShapes");
			}
		}

		/// <summary>
		/// Undo/Redo置換中か
		/// </summary>
		public bool ReplacingUndoRedo
		{
			get { return m_bReplacingUndoRedo; }
			set
			{
				m_bReplacingUndoRedo = value;
				this.NotifyPropertyChanged("ReplacingUndoRedo");
			}
		}

		/// <summary>
		/// プリンタマネージャ
		/// </summary>
		protected TELRIVIA.MLV5.Common.Printer.ManagerBase PrinterManager
		{
			get { return m_oPrinterManager; }
			// Only Dispose uses the private setter, to drop the reference.
			private set { m_oPrinterManager = value; }
		}
		/// <summary>
		/// プリンタマネージャを破棄する
		/// ※登録時はタイミングの都合でプリンタマネージャを破棄できない。
		/// </summary>
		protected bool IsPrinterManagerDispose { get; private set; }
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// インスタンスの破棄を行う
		/// </summary>
		public void Dispose()
		{
			// Area shapes are disposed first; ClearAreaShape needs the list, hence the null check
			// for instances without a design view.
			if (m_oAreaShapes != null) ClearAreaShape();
			// Goes through the SelectedObjects getter, which may already have emptied the list
			// when no settings are loaded.
			SelectedObjects.Clear();
			if (this.Sheet != null) this.Sheet.Dispose();
			// Clearing Settings uses the setter, so when settings were loaded, SettingsChanged and
			// PrinterChanged fire during disposal.
			Settings = null;
			// Only the reference is dropped here; no Dispose call is made on the manager.
			if (IsPrinterManagerDispose)
			{
				PrinterManager = null;
			}
		}
		
		/// <summary>
		/// dot数を算出する
		/// </summary>
		/// <param name="nPixelX">XのPixel値</param>
		/// <returns>dot数</returns>
		public int GetDotX(double nPixelX)
		{
			// Converts with LibImage.DpiX read at call time, whereas the dot setters use the DPI
			// cached in the static field when the type was loaded.
			return Library.PixelToDot(m_nDpm, nPixelX, LibImage.DpiX);
		}

		/// <summary>
		/// dot数を算出する
		/// </summary>
		/// <param name="nPixelY">YのPixel値</param>
		/// <returns>dot数</returns>
		public int GetDotY(double nPixelY)
		{
			return Library.PixelToDot(m_nDpm, nPixelY, LibImage.DpiY);
		}

		/// <summary>
		/// X方向のデザインオブジェクトのdot数を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>X方向のdot数</returns>
		public int GetDotX(UIElement oElement)
		{
			double nPixelX = this.GetPixelX(oElement);
			// The element's Canvas.Left in pixels is converted to dots by the overload above.
			return GetDotX(nPixelX);
		}

		/// <summary>
		/// X方向のデザインオブジェクトのdot数を設定する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <param name="nDotX">X方向のdot数</param>
		public void SetDotX(UIElement oElement, int nDotX)
		{
			// Dots become a pixel position and are written as Canvas.Left, which only positions
			// the element when its parent is a Canvas.
			double nPixelX = Library.DotToPixel(m_nDpm, nDotX, m_nDpiX);
			Canvas.SetLeft(oElement, nPixelX);
		}

		/// <summary>
		/// X方向のデザインオブジェクトのピクセル数を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>X方向のピクセル数</returns>
		public double GetPixelX(UIElement oElement)
		{
			// Canvas.GetLeft returns NaN when Left was never set, and that NaN would flow into the
			// dot conversion.
			return Canvas.GetLeft(oElement);
		}

		/// <summary>
		/// Y方向のデザインオブジェクトのdot数を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>Y方向のdot数</returns>
		public int GetDotY(UIElement oElement)
		{
			double nPixelY = this.GetPixelY(oElement);
			// The element's Canvas.Top in pixels is converted to dots by the double overload
			// above.
			return GetDotY(nPixelY);
		}

		/// <summary>
		/// Y方向のデザインオブジェクトのdot数を設定する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <param name="nDotY">Y方向のdot数</param>
		public void SetDotY(UIElement oElement, int nDotY)
		{
			double nPixelY = Library.DotToPixel(m_nDpm, nDotY, m_nDpiY);
			// Mirrors SetDotX for the vertical axis, writing Canvas.Top.
			Canvas.SetTop(oElement, nPixelY);
		}

		/// <summary>
		/// Y方向のデザインオブジェクトのピクセル数を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>Y方向のdot数</returns>
		public double GetPixelY(UIElement oElement)
		{
			return Canvas.GetTop(oElement);
		}

		/// <summary>
		/// 幅のdot数を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>幅のdot数</returns>
		public int GetDotWidth(FrameworkElement oElement)
		{
			// Uses the explicit Width property, which is NaN when unset, not the rendered
			// ActualWidth.
			double nPixelWidth = oElement.Width;
			return Library.PixelToDot(m_nDpm, nPixelWidth, m_nDpiX);
		}

		/// <summary>
		/// 幅のdot数を設定する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <param name="nDotWidth">幅のdot数</param>
		public void SetDotWidth(FrameworkElement oElement, int nDotWidth)
		{
			double nPixelWidth = Library.DotToPixel(m_nDpm, nDotWidth, m_nDpiX);
			// Writing Width overrides any layout-driven size of the element.
			oElement.Width = nPixelWidth;
		}

		/// <summary>
		/// 幅のdot数を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>幅のdot数</returns>
		public int GetDotHeight(FrameworkElement oElement)
		{
			double nPixelHeight = oElement.Height;
			// Height follows the same rule as width: the explicit Height, converted with the Y
			// DPI.
			return Library.PixelToDot(m_nDpm, nPixelHeight, m_nDpiY);
		}

		/// <summary>
		/// 幅のdot数を設定する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <param name="nDotHeight">幅のdot数</param>
		public void SetDotHeight(FrameworkElement oElement, int nDotHeight)
		{
			double nPixelHeight = Library.DotToPixel(m_nDpm, nDotHeight, m_nDpiY);
			oElement.Height = nPixelHeight;
		}

		/// <summary>
		/// 左上のPixel値を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>点情報</returns>
		public Point GetPixelLocation(FrameworkElement oElement)
		{
			return new Point(this.GetPixelX(oElement), this.GetPixelY(oElement));
		}

		/// <summary>
		/// 左上のdot値を取得する
		/// </summary>
		/// <param name="oElement">デザインオブジェクト</param>
		/// <returns>点情報</returns>
		public Rect GetPixelRect(FrameworkElement oElement)
		{
			// The result is in pixels: Canvas position plus explicit Width and Height.
			return new Rect(this.GetPixelLocation(oElement), new Size(oElement.Width, oElement.Height));
		}
		
		/// <summary>
		/// グリッド線を表示しているかのフラグを取得する
		/// </summary>
		/// <returns>グリッド線を表示しているか</returns>
		public bool IsGridVisible() 
		{
			try
			{
				// Missing settings, missing item settings or any exception all read as a hidden
				// grid.
				DisplaySettings display = this.DisplaySettings;
				if (display == null || display.ItemSettings == null) return false;
				return display.ItemSettings.GridVisibility;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// グリッドを考慮した座標を返す
		/// </summary>
		/// <param name="oPoint">指定座標</param>
		/// <returns>指定した座標がグリッド上に存在する場合それをそのまま返し、そうでない場合最も近い座標を返す</returns>
		public IntPoint GetNearGridPoint(IntPoint oPoint)
		{
			try
			{
				DisplaySettings display = this.DisplaySettings;
				// The point is returned unchanged when settings are missing or the grid is hidden,
				// so snapping follows grid visibility.
				if (display == null || display.ItemSettings == null) return oPoint;
				if (!display.ItemSettings.GridVisibility)
				{
					return oPoint;
				}
				int nGridIntervalW = display.ItemSettings.GridIntervalHorizontal;
				int nGridIntervalH = display.ItemSettings.GridIntervalVertical;

				// 指定座標上にグリッドが存在しない場合は、最も近いグリッドの座標を返す
				int nResultX = oPoint.X;
				// Rounds to the nearest multiple: subtract the remainder, then move up one
				// interval when the remainder exceeds half of it. Interval 10: X 17 gives 20, X 15
				// gives 10 because 5 is not greater than 5.
				int nModX = oPoint.X % nGridIntervalW;
				if (nModX != 0)
				{
					// C# keeps the sign of the dividend in %, so negative coordinates are
					// truncated toward zero: X -7 with interval 10 gives 0.
					nResultX = oPoint.X - nModX;
					// Half uses integer division, so an odd interval of 5 compares against 2 and a
					// remainder of 3 already rounds up.
					if (nModX > nGridIntervalW / 2)
					{
						nResultX += nGridIntervalW;
					}
				}
				int nResultY = oPoint.Y;
				int nModY = oPoint.Y % nGridIntervalH;
				if (nModY != 0)
				{
					nResultY = oPoint.Y - nModY;
					if (nModY > nGridIntervalH / 2)
					{
						nResultY += nGridIntervalH;
					}
				}
				return new IntPoint(nResultX, nResultY);
			}
			catch (Exception)
			{
				return oPoint;
			}
		}

		/// <summary>
		/// シェイプを再表示する
		/// </summary>
		public virtual void RefreshShapes()
		{
			// Each area shape redraws itself from its own data; the overload below limits this to
			// one object type.
			foreach (AreaShapeBase oShape in AreaShapes)
			{
				oShape.Refresh();
			}
		}

		/// <summary>
		/// シェイプを再表示する
		/// </summary>
		/// <param name="eObjectType">再作成対象のデザインオブジェクトの種類</param>
		public virtual void RefreshShapes(EnumObjectType eObjectType)
		{
			foreach (AreaShapeBase oShape in AreaShapes)
			{
				// Only shapes whose design object has the given type are refreshed.
				if (oShape.ObjectData.ObjectType == eObjectType)
				{
					oShape.Refresh();
				}
			}
		}

		/// <summary>
		/// シェイプ（画面に表示するためのコントロール群、シート上の文字・画像等のデザインオブジェクトの表示用クラス）を作成する
		/// </summary>
		/// <param name="bNotCreateCommandObject">コマンドオブジェクトを作成しないか</param>
		public void CreateShapes(bool bNotCreateCommandObject = false)
		{
			// Without design objects, whether settings are missing or the lookup failed, existing
			// shapes are only cleared.
			if (DesignObjects != null)
			{
				// With a design view, Initialize creates or empties the list, so the Count check
				// below is reached with a prepared list.
				Initialize();
				// Without a design view Initialize leaves the list null and no shapes are built.
				if (m_oAreaShapes != null)
				{
					if (m_oAreaShapes.Count > 0)
					{
						ClearAreaShape();
					}
					// DesignObjects is looked up again here, not reused from the check above.
					foreach (DesignObject oObject in this.DesignObjects)
					{
						// Only objects placed on the sheet receive a shape; the rest stay data
						// only.
						if (oObject.PlaceOnSheet.Equals(true))
						{
							// 画面表示のみの判定でなく、オブジェクトの出力条件も考慮する
							if (bNotCreateCommandObject && (oObject.ObjectType == EnumObjectType.Command || oObject.PrintMode == EnumPrintMode.NotPrint))
							{
								continue;
							}
							// 可変ラベルの場合、変域オブジェクトに対して、一覧印刷用の印刷しないフラグを設定する
							if (this.m_oDesignSettings != null && this.m_oDesignSettings.SheetSettings != null && this.m_oDesignSettings.SheetSettings.IsVariableLabel == true)
							{
								// 変域オブジェクトの印刷データ値がNOT_PRINT_ITEMの場合は一覧印刷用の印刷しないフラグに反映
								if (oObject.PreviewObjectData == "@NOT_PRINT_ITEM@")
								{
									oObject.IsPrintForVariableLabel = false;
								}
								else
								{
									oObject.IsPrintForVariableLabel = true;
								}
							}

							AreaShapeBase oAreaShape = this.CreateAreaShape(oObject);
							// CreateAreaShape returns null for unhandled types and for commands
							// that are not design areas; those are left out of the list.
							if (oAreaShape != null) m_oAreaShapes.Add(oAreaShape);

						}
					}
				}
			}
			else
			{
				if (m_oAreaShapes != null)
				{
					if (m_oAreaShapes.Count > 0)
					{
						ClearAreaShape();
					}
				}
			}
		}

		/// <summary>
		/// dpm情報の更新
		/// </summary>
		public void UpdateDpm()
		{
			if (this.PrinterManager != null && m_oDesignSettings != null)
			{
				// Dpm comes from the device info of the printer for the configured model; nothing
				// changes without a manager or settings.
				m_nDpm = this.PrinterManager.Printers[m_oDesignSettings.PrinterModel].PrinterInfo.Device.Dpm;
			}
		}

		/// <summary>
		/// デフォルトプリンタのDpm取得
		/// </summary>
		public void UpdateDefaultPrinterDpm(string sDefaultPrinter)
		{
			if (this.PrinterManager != null && m_oDesignSettings != null)
			{
				// Same lookup by the given printer name, though it still requires settings to be
				// loaded.
				m_nDpm = this.PrinterManager.Printers[sDefaultPrinter].PrinterInfo.Device.Dpm;
			}
		}

		/// <summary>
		/// 設定変更通知
		/// </summary>
		public void NotifySettingsChanged()
		{
			if (SettingsChanged != null)
			{
				// Raised only when a handler is attached, with empty EventArgs.
				SettingsChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// プリンタ変更通知
		/// </summary>
		public void NotifyPrinterChanged()
		{
			if (PrinterChanged != null)
			{
				// Same pattern as NotifySettingsChanged, for printer changes.
				PrinterChanged(this, new EventArgs());
			}
		}
		#endregion

		#region プロテクテッドメソッド
		/// <summary>
		/// コマンドオブジェクトの可変ラベルの印字範囲の変更を行う
		/// </summary>
		/// <param name="oChangeObjects">対象オブジェクト</param>
		/// <remarks>アプリケーションによってオーバーライドされる</remarks>
		public virtual void ChangeCommandObjectArea(ArrayOfDesignObject oChangeObjects)
		{
			// アプリケーションによってオーバーライドされる
		}

		/// <summary>
		/// 別オブジェクトの変換前結果を旧表示、別オブジェクトの変換後結果を新表示。結果として置き換え表示をする
		/// </summary>
		/// <param name="oTargetObject">対象オブジェクト</param>
		public virtual void SetObjectResizeUndo(DesignObject oTargetObject)
		{
			// アプリケーションによってオーバーライドされる
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void Initialize()
		{
			// Creates the list on the first call and empties it on later ones; without a design
			// view it does nothing and m_oAreaShapes stays null.
			if (m_bHasDesignView)
			{
				if (m_oAreaShapes == null)
				{
					m_oAreaShapes = new ArrayOfAreaShape();
				}
				else
				{
					if (m_oAreaShapes.Count > 0)
					{
						ClearAreaShape();
					}
				}
			}
		}

		/// <summary>
		/// エリアシェイプ（文字・画像等一つの印刷オブジェクトの表示用クラス）を作成する
		/// </summary>
		/// <param name="oObject">システムデータのオブジェクト</param>
		/// <returns>デザインオブジェクト</returns>
		protected virtual AreaShapeBase CreateAreaShape(DesignObject oObject)
		{
			// Each object type maps to a shape paired with its matching view model. The as cast
			// yields null if the object's class does not match its declared type.
			switch (oObject.ObjectType)
			{
				case EnumObjectType.Text:
					// Text, barcode and line shapes get EffectType None passed explicitly; the
					// other shapes use their own constructors without it.
					return new TextShape(new TextViewModelBase(oObject as Text),  this, AreaShapeBase.EnumEffectType.None);

				case EnumObjectType.Barcode:
					return new BarcodeShape(new BarcodeViewModelBase(oObject as Barcode),  this, AreaShapeBase.EnumEffectType.None);
				case EnumObjectType.TwoDimensionCode:
					return new TwoDimensionCodeShape(new TwoDimensionCodeViewModelBase(oObject as TwoDimensionCode), this);
				case EnumObjectType.CompositeSymbol:
					return new CompositeSymbolShape(new CompositeSymbolViewModelBase(oObject as CompositeSymbol), this);

				case EnumObjectType.Graphic:
					return new GraphicShape(new GraphicViewModelBase(oObject as Graphic),  this);

				case EnumObjectType.Line:
					return new LineShape(new LineViewModelBase(oObject as Line),  this, AreaShapeBase.EnumEffectType.None);

				case EnumObjectType.Rectangle:
					return new RectangleShape(new RectangleViewModelBase(oObject as Rectangle),  this);
				case EnumObjectType.Triangle:
					return new TriangleShape(new TriangleViewModelBase(oObject as Triangle),  this);
				case EnumObjectType.Circle:
					return new CircleShape(new CircleViewModelBase(oObject as Circle),  this);

				case EnumObjectType.Table:
					return new TableShape(new TableViewModelBase(oObject as Table),  this);
				case EnumObjectType.Reverse:
					return new ReverseShape(new ReverseViewModelBase(oObject as Reverse),  this);
				case EnumObjectType.RedArea:
					return new RedAreaShape(new RedAreaViewModelBase(oObject as RedArea),  this);
				case EnumObjectType.Command:
					// DesignAreaだけ対象とする
					Command command = oObject as Command;
					// Commands get a shape only when IsDesignArea is true; other commands break
					// out and fall through to null.
					if (command != null && command.IsDesignArea == true)
					{
						return new CommandShape(new CommandViewModelBase(oObject as Command), this);
					}
					break;
			}
			// 上記でなければnullを返す。
			return null;
		}

		/// <summary>
		/// 表示されているシェイプをクリアする
		/// </summary>
		protected void ClearAreaShape()
		{
			// Each shape is cast to its concrete class to call Dispose; a shape of a class not
			// listed here is removed from the list without being disposed.
			foreach (AreaShapeBase oShape in m_oAreaShapes)
			{
				if (oShape is TextShape)
				{
					(oShape as TextShape).Dispose();
				}
				else if (oShape is BarcodeShape)
				{
					(oShape as BarcodeShape).Dispose();
				}
				else if (oShape is TwoDimensionCodeShape)
				{
					(oShape as TwoDimensionCodeShape).Dispose();
				}
				else if (oShape is CompositeSymbolShape)
				{
					(oShape as CompositeSymbolShape).Dispose();
				}
				else if (oShape is GraphicShape)
				{
					(oShape as GraphicShape).Dispose();
				}

				else if (oShape is LineShape)
				{
					(oShape as LineShape).Dispose();
				}

				else if (oShape is RectangleShape)
				{
					(oShape as RectangleShape).Dispose();
				}
				else if (oShape is TriangleShape)
				{
					(oShape as TriangleShape).Dispose();
				}
				else if (oShape is CircleShape)
				{
					(oShape as CircleShape).Dispose();
				}

				else if (oShape is TableShape)
				{
					(oShape as TableShape).Dispose();
				}
				else if (oShape is ReverseShape)
				{
					(oShape as ReverseShape).Dispose();
				}
				else if (oShape is RedAreaShape)
				{
					(oShape as RedAreaShape).Dispose();
				}
				else if (oShape is CommandShape)
				{
					(oShape as CommandShape).Dispose();
				}
			}
			// The list is emptied after disposal so CreateShapes can refill the same instance.
			m_oAreaShapes.Clear();
		}
		#endregion

		#region プライベートメソッド
		/// <summary>デザインオブジェクトのプロパティ変更</summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">プロパティの情報</param>
		protected void DesignObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// 名称変更後
			if (e.PropertyName == "Name")
			{
				// Only a change of Name is handled; a sender that is not a DesignObject becomes
				// null and is ignored by the callee.
				UpdateUnderlyObjectName(sender as DesignObject);
			}
		}

		/// <summary>変域オブジェクトの変域の基準になっているオブジェクトのオブジェクト名を更新する</summary>
		/// <param name="oTargetObject">対象オブジェクト</param>
		private void UpdateUnderlyObjectName(DesignObject oTargetObject)
		{
			DesignSettings sets = m_oDesignSettings;

			// Nothing is updated without settings, a target object, or a variable-label sheet.
			if (sets == null || oTargetObject == null) return;
			if (sets.SheetSettings.IsVariableLabel == false) return;
			// Only the front side's objects are searched; objects returned by
			// GetAsUnderlyingObjects for the old name (BeforeName) are repointed to the new one.
			if (sets.FrontSettings != null)
			{
				// 変域オブジェクトのうち、変域の基準が指定のオブジェクトを取得し、それらの変域の基準を更新する
				foreach (DesignObject oTemp in sets.FrontSettings.DesignObjects.GetAsUnderlyingObjects(oTargetObject.BeforeName))
				{
					// Stores the new name so the underlying-object reference keeps matching after
					// the rename.
					oTemp.UnderlyingObject = oTargetObject.Name;
				}
			}
		}
		#endregion
    }
}
