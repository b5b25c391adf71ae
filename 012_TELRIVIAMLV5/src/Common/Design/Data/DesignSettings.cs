/*
 * Holds one layout's settings and reports each real value change through NotifyPropertyChanged so
 * bound views can react. These include device type, printer model and resolution, sheet, multi-up
 * and print detail settings, front and back object lists with their zoom, and color printer
 * options. For color printers it moves values both ways between
 * System.Drawing.Printing.PrinterSettings and these settings: UpdatePrinterDriver reads
 * resolution, paper, paper source and orientation in, and CreatePrinterModelSettings and
 * CreateOutputPrinterSettings build printer settings back out. Margins come from GetMarginSize and
 * are turned a quarter turn by ChangedLandScape for landscape. BeginInit and EndInit bracket bulk
 * loading: while IsBeginingInit is set the sheet-change handler does nothing, and EndInit sends
 * one UpdateShape notification.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Printing;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// レイアウト設定を表すクラスです。
	/// </summary>
	[Serializable]
	public class DesignSettings : MLDataBase
	{
		/// <summary>プロパティ名</summary>
		public class PropertyName
		{
			/// <summary>デバイスの種類</summary>
			public const string DeviceType = "DeviceType";
			/// <summary>プリンターの機種</summary>
			public const string PrinterModel = "PrinterModel";
			/// <summary>プリンターのdpm</summary>
			public const string PrinterDpm = "PrinterDpm";
			/// <summary>原紙設定</summary>
			public const string SheetSettings = "SheetSettings";
			/// <summary>多面印字設定</summary>
			public const string MultipleSettings = "MultipleSettings";
			/// <summary>印字詳細設定</summary>
			public const string PrintDetailSettings = "PrintDetailSettings";
			/// <summary>裏面印字設定</summary>
			public const string BackPrintDetailSettings = "BackPrintDetailSettings";
			/// <summary>グローバル枠ファイル名</summary>
			public const string GlobalInformationFile = "GlobalInformationFile";
			/// <summary>表レイアウト設定</summary>
			public const string FrontSettings = "FrontSettings";
			/// <summary>裏レイアウト設定</summary>
			public const string BackSettings = "BackSettings";
			/// <summary>座標単位</summary>
			public const string CoordinateUnit = "CoordinateUnit";
			/// <summary>表レイアウトの拡大縮小設定</summary>
			public const string FrontDisplaySettings = "FrontDisplaySettings";
			/// <summary>裏レイアウトの拡大縮小設定</summary>
			public const string BackDisplaySettings = "BackDisplaySettings";
			/// <summary>カラープリンタ設定</summary>
			public const string ColorPrinterSettings = "ColorPrinterSettings";
			/// <summary>図形の再描画</summary>
			public const string UpdateShape = "UpdateShape";
		}

		#region 値プロパティ

		/// <summary>デバイスの種類</summary>
		private EnumDeviceType m_eDeviceType;
		/// <summary>デバイスの種類</summary>
		public EnumDeviceType DeviceType
		{
			get { return m_eDeviceType; }
			set
			{
				// A notification is raised only when the value differs, so assigning the same
				// device type again sends nothing.
				if (value != m_eDeviceType)
				{
					m_eDeviceType = value;
					NotifyPropertyChanged(PropertyName.DeviceType);
				}
			}
		}

		/// <summary>プリンターの機種</summary>
		private string m_sPrinterModel = string.Empty;
		/// <summary>プリンターの機種</summary>
		public string PrinterModel
		{
			get { return m_sPrinterModel; }
			set
			{
				// String != compares contents, so assigning equal text held in a different string
				// instance raises no notification.
				if (value != m_sPrinterModel)
				{
					m_sPrinterModel = value;
					NotifyPropertyChanged(PropertyName.PrinterModel);
				}
			}
		}

		/// <summary>プリンターのdpm</summary>
		private double m_nPrinterDpm = 8.0;
		/// <summary>プリンターのdpm</summary>
		public double PrinterDpm
		{
			get { return m_nPrinterDpm; }
			set
			{
				// An exact double comparison: 11.81 replaced by 11.81 is no change, but 11.81
				// replaced by 11.8100001 is.
				if (value != m_nPrinterDpm)
				{
					m_nPrinterDpm = value;

					// The new dpm is always stored, but it is announced only while the device type
					// is ColorPrinter; for other device types listeners are not told.
					if (this.DeviceType == EnumDeviceType.ColorPrinter)
					{
						NotifyPropertyChanged(PropertyName.PrinterDpm);
					}
				}
			}
		}

		/// <summary>両面印刷</summary>
		private bool m_bPrinterBothSide = false;
		/// <summary>両面印刷</summary>
		public bool PrinterBothSide
		{
			get { return m_bPrinterBothSide; }
			set
			{
				// No change check and no notification; this value has no PropertyName constant.
				m_bPrinterBothSide = value;
			}
		}

		/// <summary>原紙設定</summary>
		private SheetSettings m_oSheetSettings = new SheetSettings();
		/// <summary>原紙設定</summary>
		public SheetSettings SheetSettings
		{
			get { return m_oSheetSettings; }
			set
			{
				if (value != m_oSheetSettings)
				{
					if (m_oSheetSettings != null)
					{
						// Detaching from the outgoing sheet stops its later changes from reaching
						// SheetSettings_PropertyChanged on this instance.
						m_oSheetSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(SheetSettings_PropertyChanged);
					}
					m_oSheetSettings = value;
					// The notification goes out after the field holds the new sheet and before the
					// handler is attached to it.
					NotifyPropertyChanged(PropertyName.SheetSettings);
					if (m_oSheetSettings != null)
					{
						// The handler is attached only here, so a sheet must be assigned through
						// this setter for its sheet-type changes to reach
						// SheetSettings_PropertyChanged.
						m_oSheetSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SheetSettings_PropertyChanged);
					}
				}
			}
		}

		/// <summary>多面印字設定</summary>
		private MultipleSettings m_oMultipleSettings = new MultipleSettings();
		/// <summary>多面印字設定</summary>
		public MultipleSettings MultipleSettings
		{
			get { return m_oMultipleSettings; }
			set
			{
				if (value != m_oMultipleSettings)
				{
					m_oMultipleSettings = value;
					NotifyPropertyChanged(PropertyName.MultipleSettings);
				}
			}
		}

		/// <summary>印字詳細設定</summary>
		[System.Xml.Serialization.XmlIgnore]
		public PrintDetailSettings OldPrintDetailSettings { get; set; }

		/// <summary>印字詳細設定</summary>
		private PrintDetailSettings m_oPrintDetailSettings = new PrintDetailSettings();
		/// <summary>印字詳細設定</summary>
		public PrintDetailSettings PrintDetailSettings
		{
			get { return m_oPrintDetailSettings; }
			set
			{
				if (value != m_oPrintDetailSettings)
				{
					m_oPrintDetailSettings = value;
					NotifyPropertyChanged(PropertyName.PrintDetailSettings);
				}
			}
		}

		/// <summary>裏面印字詳細設定</summary>
		[System.Xml.Serialization.XmlIgnore]
		public BackPrintDetailSettings OldBackPrintDetailSettings { get; set; }

		/// <summary>裏面印字詳細設定</summary>
		private BackPrintDetailSettings m_oBackPrintDetailSettings = new BackPrintDetailSettings();
		/// <summary>裏面印字詳細設定</summary>
		public BackPrintDetailSettings BackPrintDetailSettings
		{
			get { return m_oBackPrintDetailSettings; }
			set
			{
				if (value != m_oBackPrintDetailSettings)
				{
					m_oBackPrintDetailSettings = value;
					NotifyPropertyChanged(PropertyName.BackPrintDetailSettings);
				}
			}
		}

		/// <summary>グローバル枠ファイル名 </summary>
		private string m_sGlobalInformationFile = string.Empty;
		/// <summary>グローバル枠ファイル名 </summary>
		public string GlobalInformationFile
		{
			get { return m_sGlobalInformationFile; }
			set
			{
				if (value != m_sGlobalInformationFile)
				{
					m_sGlobalInformationFile = value;
					NotifyPropertyChanged(PropertyName.GlobalInformationFile);
				}
			}
		}

		/// <summary>表レイアウト設定</summary>
		private DesignObjectSettings m_oFrontSettings = new DesignObjectSettings();
		/// <summary>表レイアウト設定</summary>
		public DesignObjectSettings FrontSettings
		{
			get { return m_oFrontSettings; }
			set
			{
				if (value != m_oFrontSettings)
				{
					m_oFrontSettings = value;
					NotifyPropertyChanged(PropertyName.FrontSettings);
				}
			}
		}

		/// <summary>裏レイアウト設定</summary>
		private DesignObjectSettings m_oBackSettings = new DesignObjectSettings();
		/// <summary>裏レイアウト設定</summary>
		public DesignObjectSettings BackSettings
		{
			get { return m_oBackSettings; }
			set
			{
				if (value != m_oBackSettings)
				{
					m_oBackSettings = value;
					NotifyPropertyChanged(PropertyName.BackSettings);
				}
			}
		}

		/// <summary>座標単位</summary>
		private EnumCoordinateUnit m_eCoordinateUnit;
		/// <summary>座標単位</summary>
		public EnumCoordinateUnit CoordinateUnit
		{
			get { return m_eCoordinateUnit; }
			set
			{
				if (value != m_eCoordinateUnit)
				{
					m_eCoordinateUnit = value;
					NotifyPropertyChanged(PropertyName.CoordinateUnit);
				}
			}
		}

		/// <summary>表レイアウトの拡大縮小</summary>
		private DisplaySettings m_oFrontDisplaySettings = new DisplaySettings();
		/// <summary>表レイアウトの拡大縮小</summary>
		public DisplaySettings FrontDisplaySettings
		{
			get { return m_oFrontDisplaySettings; }
			set
			{
				if (value != m_oFrontDisplaySettings)
				{
					m_oFrontDisplaySettings = value;
					NotifyPropertyChanged(PropertyName.FrontDisplaySettings);
				}
			}
		}

		/// <summary>裏レイアウトの拡大縮小</summary>
		private DisplaySettings m_oBackDisplaySettings = new DisplaySettings();
		/// <summary>裏レイアウトの拡大縮小</summary>
		public DisplaySettings BackDisplaySettings
		{
			get { return m_oBackDisplaySettings; }
			set
			{
				if (value != m_oBackDisplaySettings)
				{
					m_oBackDisplaySettings = value;
					NotifyPropertyChanged(PropertyName.BackDisplaySettings);
				}
			}
		}

		/// <summary>カラープリンタ設定</summary>
		private ColorPrinterSettings m_oColorPrinterSettings = new ColorPrinterSettings();
		/// <summary>カラープリンタ設定</summary>
		public ColorPrinterSettings ColorPrinterSettings
		{
			get { return m_oColorPrinterSettings; }
			set
			{
				if (value != m_oColorPrinterSettings)
				{
					m_oColorPrinterSettings = value;
					NotifyPropertyChanged(PropertyName.ColorPrinterSettings);
				}
			}
		}

		#endregion 値プロパティ

		#region Expansion

		/// <summary>カラープリンタ印刷用PrintTicket情報</summary>
		private PrintTicket m_oOutputPrintTicket;
		/// <summary>カラープリンタ印刷用PrintTicket情報</summary>
		[System.Xml.Serialization.XmlIgnore]
		public PrintTicket OutputPrintTicket
		{
			get { return m_oOutputPrintTicket; }
			set { m_oOutputPrintTicket = value; }
		}

		/// <summary>カラープリンタ印刷用レイアウト情報</summary>
		private DesignSettings m_oLayoutDesignSettings;
		/// <summary>カラープリンタ印刷用レイアウト情報</summary>
		[System.Xml.Serialization.XmlIgnore]
		public DesignSettings LayoutDesignSettings
		{
			get { return m_oLayoutDesignSettings; }
			// Written only by Clone and by UpdateLayoutOriginalSettings, which goes to the field
			// directly.
			private set { m_oLayoutDesignSettings = value; }
		}

		/// <summary>カラープリンタ印刷用レイアウトdpm</summary>
		private double m_nLayoutOriginalDpm = 0d;

		/// <summary>カラープリンタ印刷用レイアウトdpm</summary>
		[System.Xml.Serialization.XmlIgnore]
		public double LayoutOriginalDpm
		{
			get
			{
				// Zero means the value has not been set; the first read copies the current
				// PrinterDpm and keeps it. Later PrinterDpm changes no longer alter it until it is
				// set again. Example: field 0 and PrinterDpm 11.81, so the read returns 11.81 and
				// stores it.
				if (m_nLayoutOriginalDpm == 0d)
				{
					m_nLayoutOriginalDpm = this.PrinterDpm;
				}
				return m_nLayoutOriginalDpm;
			}
			set { m_nLayoutOriginalDpm = value; }
		}

		/// <summary>レイアウト設定の初期化状態</summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsBeginingInit
		{
			get { return m_bIsBeginingInit; }
			protected set
			{
				// Only the backing field changes; no notification is raised for the init state.
				if (this.m_bIsBeginingInit != value)
				{
					this.m_bIsBeginingInit = value;
				}
			}
		}

		/// <summary>
		/// Excluded from binary serialization; the XmlIgnore on the property keeps it out of XML as
		/// well.
		/// </summary>
		[NonSerialized]
		private bool m_bIsBeginingInit = false;

		#endregion Expansion

		/// <summary>
		/// 自クラスの複製を作成します。
		/// </summary>
		/// <returns>自クラスの複製</returns>
		public override object Clone()
		{
			// The copy is built field by field rather than by serialization, so each child type's
			// own Clone decides how deep its copy goes.
			DesignSettings oSource = new DesignSettings();

			// Simple values go straight into the copy's fields, bypassing the setters, so no
			// notifications fire and the PrinterDpm device-type condition plays no part.
			oSource.m_eDeviceType = this.DeviceType;
			oSource.m_sPrinterModel = this.PrinterModel;
			oSource.m_nPrinterDpm = this.PrinterDpm;
			oSource.m_bPrinterBothSide = this.PrinterBothSide;
			oSource.m_sGlobalInformationFile = this.GlobalInformationFile;
			oSource.m_eCoordinateUnit = this.CoordinateUnit;

			if (this.SheetSettings != null)
			{
				// Children are assigned through the setters; for SheetSettings this attaches the
				// copy's own handler to the cloned sheet.
				oSource.SheetSettings = this.SheetSettings.Clone() as SheetSettings;
			}
			else
			{
				oSource.SheetSettings = null;
			}

			if (this.MultipleSettings != null)
			{
				oSource.MultipleSettings = this.MultipleSettings.Clone() as MultipleSettings;
			}
			else
			{
				oSource.MultipleSettings = null;
			}

			if (this.PrintDetailSettings != null)
			{
				oSource.PrintDetailSettings = this.PrintDetailSettings.Clone() as PrintDetailSettings;
			}
			else
			{
				oSource.PrintDetailSettings = null;
			}

			if (this.OldPrintDetailSettings != null)
			{
				oSource.OldPrintDetailSettings = this.OldPrintDetailSettings.Clone() as PrintDetailSettings;
			}
			else
			{
				oSource.OldPrintDetailSettings = null;
			}

			if (this.BackPrintDetailSettings != null)
			{
				oSource.BackPrintDetailSettings = this.BackPrintDetailSettings.Clone() as BackPrintDetailSettings;
			}
			else
			{
				oSource.BackPrintDetailSettings = null;
			}

			if (this.OldBackPrintDetailSettings != null)
			{
				// A new instance already holds null here, so a null source needs no else branch.
				oSource.OldBackPrintDetailSettings = this.OldBackPrintDetailSettings.Clone() as BackPrintDetailSettings;
			}

			if (this.FrontSettings != null)
			{
				oSource.FrontSettings = this.FrontSettings.Clone() as DesignObjectSettings;
			}
			else
			{
				oSource.FrontSettings = null;
			}

			if (this.BackSettings != null)
			{
				oSource.BackSettings = this.BackSettings.Clone() as DesignObjectSettings;
			}
			else
			{
				oSource.BackSettings = null;
			}

			if (this.FrontDisplaySettings != null)
			{
				oSource.FrontDisplaySettings = this.FrontDisplaySettings.Clone() as DisplaySettings;
			}
			else
			{
				oSource.FrontDisplaySettings = null;
			}

			if (this.BackDisplaySettings != null)
			{
				oSource.BackDisplaySettings = this.BackDisplaySettings.Clone() as DisplaySettings;
			}
			else
			{
				oSource.BackDisplaySettings = null;
			}

			if (this.ColorPrinterSettings != null)
			{
				oSource.ColorPrinterSettings = this.ColorPrinterSettings.Clone() as ColorPrinterSettings;
			}
			else
			{
				oSource.ColorPrinterSettings = null;
			}

			if (this.OutputPrintTicket != null)
			{
				// PrintTicket.Clone gives an independent ticket, so later edits to either side do
				// not reach the other.
				oSource.OutputPrintTicket = this.OutputPrintTicket.Clone();
			}

			// Reading LayoutOriginalDpm on this instance may first fix it to PrinterDpm when it
			// was zero, so the source can change state during Clone.
			oSource.LayoutOriginalDpm = this.LayoutOriginalDpm;
			if (this.LayoutDesignSettings != null)
			{
				// The nested layout is cloned with this same method, so a layout nested inside it
				// is copied too.
				oSource.LayoutDesignSettings = this.LayoutDesignSettings.Clone() as DesignSettings;
			}

			return oSource;
		}

		/// <summary>
		/// パス設定を更新します。
		/// </summary>
		/// <param name="ePathType">対象となるパスのタイプ</param>
		/// <param name="sPreviousFolder">保存前のフォルダ(空の場合は現フォルダ
		/// )</param>
		/// <param name="sAfterFolder">保存後のフォルダ</param>
		public
		void
		UpdateFilePathSetting(EnumPathType ePathType, string sPreviousFolder,
			string sAfterFolder)
		{
			// Each stored file reference goes through Library.ExchangePath with the same path type
			// and folder pair: the global frame file, both image file names, then every design
			// object on both sides. Assigning through the setter notifies only if the path text
			// changed.
			this.GlobalInformationFile =
				TELRIVIA.MLV5.Common.File.Library.ExchangePath(ePathType, this.GlobalInformationFile,
						sPreviousFolder, sAfterFolder);

			if (this.PrintDetailSettings != null)
			{
				this.PrintDetailSettings.ImageFileName =
					TELRIVIA.MLV5.Common.File.Library.ExchangePath(ePathType,
						this.PrintDetailSettings.ImageFileName, sPreviousFolder,
						sAfterFolder);
			}
			if (this.BackPrintDetailSettings != null)
			{
				this.BackPrintDetailSettings.ImageFileName =
					TELRIVIA.MLV5.Common.File.Library.ExchangePath(ePathType,
						this.BackPrintDetailSettings.ImageFileName,
							sPreviousFolder, sAfterFolder);
			}

			if (this.FrontSettings != null)
			{
				// DesignObjects is enumerated without a null check, so a non-null side must also
				// hold an object list.
				foreach(DesignObject oDesignObject in this.FrontSettings.DesignObjects)
				{
					oDesignObject.UpdatePathSetting(ePathType, sPreviousFolder, sAfterFolder);
				}
			}

			if (this.BackSettings != null)
			{
				foreach(DesignObject oDesignObject in this.BackSettings.DesignObjects)
				{
					oDesignObject.UpdatePathSetting(ePathType, sPreviousFolder, sAfterFolder);
				}
			}
		}

		/// <summary>
		/// 指定された面のデザイン設定を取得します。
		/// </summary>
		/// <param name="bIsBackSheet">true:裏面 false:表面</param>
		/// <returns>デザイン設定</returns>
		public ArrayOfDesignObject GetDesignObjects(bool bIsBackSheet)
		{
			try
			{
				// Any exception, for example from a side whose settings object is null, is caught
				// and turned into a null return, so callers must handle null.
				return bIsBackSheet ? this.m_oBackSettings.DesignObjects :
					this.m_oFrontSettings.DesignObjects;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 指定された面の拡大縮小情報の取得
		/// </summary>
		/// <param name="bIsBackSheet">true:裏面 false:表面</param>
		/// <returns>指定された面の拡大縮小情報</returns>
		public DisplaySettings GetDisplaySettings(bool bIsBackSheet)
		{
			// The stored object is returned directly, not a copy; it is null if null was assigned
			// through the property.
			if(!bIsBackSheet)
			{
				return this.m_oFrontDisplaySettings;
			}

			return this.m_oBackDisplaySettings;
		}

		/// <summary>
		/// 原紙サイズを取得
		/// </summary>
		/// <param name="nDotDensity">ドット密度</param>
		/// <returns>原紙サイズ(ドット)、取得失敗時に0</returns>
		public IntSize GetSheetSize(double nDotDensity)
		{
			// With no sheet, a default IntSize is returned; the summary describes this as the 0
			// result on failure.
			if (this.m_oSheetSettings == null)
			{
				return new IntSize();
			}

			// Sheet millimetres are converted to dots at the density the caller passes, which need
			// not be PrinterDpm.
			IntSize oSize = new IntSize(
							Library.MmToDot(nDotDensity, this.m_oSheetSettings.SheetWidth),
							Library.MmToDot(nDotDensity, this.m_oSheetSettings.SheetHeight));

			// Only the label-printer device type with a Label sheet widens the size by the label
			// gaps. Example: a converted width of 800 dots with LabelGapL 16 and LabelGapR 16
			// becomes 832, and LabelGapV is added to the height. Other devices get the plain
			// conversion.
			if (this.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				// ラベルプリンタ
				if (this.m_oSheetSettings.SheetType == EnumSheetType.Label &&
					this.m_oPrintDetailSettings != null)
				{
					oSize.Width += (this.m_oPrintDetailSettings.LabelGapL +
						this.m_oPrintDetailSettings.LabelGapR);
					oSize.Height += (this.m_oPrintDetailSettings.LabelGapV);
				}
			}

			return oSize;
		}

		/// <summary>
		/// paperSizeからカラープリンタの余白を算出する
		/// </summary>
		/// <param name="sPrinterName">プリンター名</param>
		/// <param name="oPaperSize">用紙サイズ</param>
		/// <param name="nTop">余白上端</param>
		/// <param name="nBottom">余白下端</param>
		/// <param name="nLeft">余白左端</param>
		/// <param name="nRight">余白右端</param>
		public void GetMarginSize(string sPrinterName, PaperSize oPaperSize, out decimal nTop, out decimal nBottom, out decimal nLeft, out decimal nRight)
		{
			// The outputs are zeroed first, so an unknown printer name returns four zero margins.
			nTop = 0;
			nBottom = 0;
			nLeft = 0;
			nRight = 0;

			PrinterSettings oSettings = new PrinterSettings();
			oSettings.PrinterName = sPrinterName;
			// IsValid is false when no installed printer has the given name.
			if (!oSettings.IsValid)
			{
				return;
			}

			// The paper size is set first so the printable area read below refers to that paper.
			// PaperSize and PrintableArea are in hundredths of an inch, hence the division by 100
			// before InchToMm.
			oSettings.DefaultPageSettings.PaperSize = oPaperSize;
			double nPageHeight = Math.Round(Library.InchToMm(oSettings.DefaultPageSettings.PaperSize.Height / 100.0));
			double nPageWidth = Math.Round(Library.InchToMm(oSettings.DefaultPageSettings.PaperSize.Width / 100.0));

			RectangleF oreaRectangle = oSettings.DefaultPageSettings.PrintableArea;
			double nTopMargin = Math.Round(Library.InchToMm((oreaRectangle.Y) / 100.0), 1);
			double nLeftMargin = Math.Round(Library.InchToMm((oreaRectangle.X ) / 100.0), 1);
			// The bottom margin is what remains below the printable area: paper height minus
			// printable height minus printable top. Example: paper 1169, printable top 17,
			// printable height 1135 leaves 17 hundredths of an inch, which is then converted to
			// millimetres and rounded to one decimal.
			double nBottomMargin = Math.Round(Library.InchToMm((oSettings.DefaultPageSettings.PaperSize.Height - oreaRectangle.Height - oreaRectangle.Y) / 100.0), 1);
			double nRightMargin = Math.Round(Library.InchToMm((oSettings.DefaultPageSettings.PaperSize.Width - oreaRectangle.Width - oreaRectangle.X) / 100.0), 1);

			// Negative margins, where the printable area reaches past the paper edge, are clamped
			// to zero before conversion to decimal.
			nTop = (decimal)Math.Max(nTopMargin, 0);
			nBottom = (decimal)Math.Max(Math.Round(nBottomMargin, 1), 0);
			nLeft = (decimal)Math.Max(nLeftMargin, 0);
			nRight = (decimal)Math.Max(Math.Round(nRightMargin, 1), 0);
		}

		/// <summary>
		/// 出力先プリンターのプリンタ設定を作成する
		/// </summary>
		/// <param name="sOutputPrinter">出力先のプリンター名</param>
		/// <param name="sDriverName">ドライバ名</param>
		/// <returns>出力先プリンターのプリンタ設定</returns>
		public PrinterSettings CreateOutputPrinterSettings(string sOutputPrinter, string sDriverName)
		{
			PrinterSettings oPrinterSettings = new PrinterSettings();
			oPrinterSettings.PrinterName = sOutputPrinter;
			// An invalid printer name gives back the untouched settings object, so callers must
			// check IsValid themselves.
			if (!oPrinterSettings.IsValid)
			{
				return oPrinterSettings;
			}

			// Dots per millimetre times 25.4 gives dots per inch: 11.81 × 25.4 = 299.974, which
			// rounds to 300.
			int dpi = (int)Math.Round(this.LayoutOriginalDpm * 25.4);

			bool updateResolution = false;
			// ドライバが設定済みのものと一致する
			if (sDriverName == this.ColorPrinterSettings.DriverName)
			{
				// With the driver that was stored by UpdatePrinterDriver, the resolution and page
				// setup are taken from this layout.
				updateResolution = true;
			}

			bool paperSizeExists = false;
			// For any other driver the page setup is still applied, but only if the printer's
			// default horizontal resolution equals the layout dpi and it offers a Custom paper
			// whose RawKind is 256.
			if (!updateResolution &&
				oPrinterSettings.DefaultPageSettings.PrinterResolution != null &&
				oPrinterSettings.DefaultPageSettings.PrinterResolution.X == dpi)
			{
				var papers = from oPaper in oPrinterSettings.PaperSizes.Cast<PaperSize>()
							 where oPaper.Kind == PaperKind.Custom && oPaper.RawKind == 256
							 select oPaper;
				if (papers != null && papers.Count() > 0)
				{
					paperSizeExists = true;
				}
			}

			// When neither condition holds, the printer's own defaults are returned unchanged.
			if (updateResolution || paperSizeExists)
			{
				if(updateResolution)
				{
					// Only the horizontal resolution is assigned, from PrinterDpm rather than
					// LayoutOriginalDpm.
					oPrinterSettings.DefaultPageSettings.PrinterResolution = new PrinterResolution()
                    {
						X = (int)Math.Round(this.PrinterDpm * 25.4),
					};
				}

				// ドライバのデバイス設定から解像度、用紙サイズ、給紙方法、向きを更新
				int nSheetWidth = (int)Math.Round(Library.MmToInch(this.SheetSettings.SheetWidth) * 100);
				// PaperSize expects hundredths of an inch, hence the sheet millimetres are
				// converted to inches, multiplied by 100 and rounded to whole units.
				int nSheetHeight = (int)Math.Round(Library.MmToInch(this.SheetSettings.SheetHeight) * 100);

				// A matching custom paper is used by its RawKind 256; otherwise the paper kind
				// recorded from the driver is reused.
				int nPaperKind = paperSizeExists ? 256 : this.ColorPrinterSettings.PaperKind;

				// The sheet is stored in layout orientation and the paper in portrait, so
				// landscape swaps them: a 150 × 100 sheet becomes paper 100 wide and 150 high.
				oPrinterSettings.DefaultPageSettings.PaperSize = new PaperSize()
				{
					RawKind = nPaperKind,
					Width = this.ColorPrinterSettings.LandScape ? nSheetHeight : nSheetWidth,
					Height = this.ColorPrinterSettings.LandScape ? nSheetWidth : nSheetHeight
				};
				oPrinterSettings.DefaultPageSettings.PaperSource = new PaperSource()
				{
					RawKind = this.ColorPrinterSettings.PaperSourceKind
				};
				oPrinterSettings.DefaultPageSettings.Landscape = this.ColorPrinterSettings.LandScape;
			}
			return oPrinterSettings;
		}

		/// <summary>
		/// デザインで選択したプリンターのプリンター設定を作成します。
		/// </summary>
		/// <returns>デザイン上のプリンタのプリンタ設定</returns>
		public PrinterSettings CreatePrinterModelSettings()
		{
			PrinterSettings oPrinterSettings = new PrinterSettings();
			oPrinterSettings.PrinterName = this.PrinterModel;
			// Unlike CreateOutputPrinterSettings, a valid printer always receives all stored
			// values here, with no driver or resolution checks.
			if (!oPrinterSettings.IsValid)
			{
				return oPrinterSettings;
			}

			// 解像度、用紙サイズ、給紙方法、向きをデザインの設定値から作成
			int nSheetWidth = (int)Math.Round(Library.MmToInch(this.SheetSettings.SheetWidth) * 100);
			// The sheet millimetres become hundredths of an inch, as PaperSize expects, with width
			// and height swapped for landscape as in CreateOutputPrinterSettings.
			int nSheetHeight = (int)Math.Round(Library.MmToInch(this.SheetSettings.SheetHeight) * 100);

			oPrinterSettings.DefaultPageSettings.PaperSize = new PaperSize()
			{
				RawKind = this.ColorPrinterSettings.PaperKind,
				Width = this.ColorPrinterSettings.LandScape ? nSheetHeight : nSheetWidth,
				Height = this.ColorPrinterSettings.LandScape ? nSheetWidth : nSheetHeight
			};
			oPrinterSettings.DefaultPageSettings.PaperSource = new PaperSource()
			{
				RawKind = this.ColorPrinterSettings.PaperSourceKind
			};
			oPrinterSettings.DefaultPageSettings.PrinterResolution = new PrinterResolution()
            {
				X = (int)Math.Round(this.PrinterDpm * 25.4),
			};
			oPrinterSettings.DefaultPageSettings.Landscape = this.ColorPrinterSettings.LandScape;

			return oPrinterSettings;
		}

		#region プリンター関連

		/// <summary>
		/// プリンタードライバの情報から解像度、用紙サイズを取得する
		/// </summary>
		/// <param name="oPrinterSettings">プリンター設定情報</param>
		/// <param name="sDriverName">ドライバ名</param>
		/// <param name="bIsPrint">印刷時かどうか</param>
		public void UpdatePrinterDriver(PrinterSettings oPrinterSettings, string sDriverName, bool bIsPrint = false)
		{
			// The label-printer device type leaves every setting untouched.
			if (this.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				// ラベルプリンターの場合は処理しない
				return;
			}

			// oPrinterSettings itself must not be null, since IsValid is read from it without a
			// check.
			if (!oPrinterSettings.IsValid)
			{
				return;
			}

			bool resetMargin = false;

			//--------- プリンター解像度

			double nPrinterDpm = this.PrinterDpm;
			// Driver dpi is turned into dots per millimetre with two decimals: 300 / 25.4 =
			// 11.811, stored as 11.81. The previous value was kept just before, in nPrinterDpm.
			this.PrinterDpm = Math.Round(oPrinterSettings.DefaultPageSettings.PrinterResolution.X / 25.4, 2);
			// At print time the layout dpm is recorded once, from the value before the driver's.
			// The field is tested directly because the getter would fill a zero field with the new
			// PrinterDpm.
			if (bIsPrint && this.m_nLayoutOriginalDpm == 0)
			{
				this.LayoutOriginalDpm = nPrinterDpm;
			}
			if (!bIsPrint)
			{
				// Outside printing, the layout dpm simply follows the driver.
				this.LayoutOriginalDpm = this.PrinterDpm;
			}
			// 印刷プレビュー直前以外で用紙は変更させない
			if (!bIsPrint && this.ColorPrinterSettings.DriverName != sDriverName)
			{
				// A new driver outside printing is recorded and marks the margins for reloading.
				this.ColorPrinterSettings.DriverName = sDriverName;
				resetMargin = true;
			}
			//--------- 用紙サイズ

			if (this.ColorPrinterSettings.PaperKind != oPrinterSettings.DefaultPageSettings.PaperSize.RawKind)
			{
				// A different paper kind also marks the margins for reloading, during printing as
				// well, although printing clears that mark further down.
				this.ColorPrinterSettings.PaperKind = oPrinterSettings.DefaultPageSettings.PaperSize.RawKind;
				resetMargin = true;
			}

			int decimals = 0;
			// Standard papers round to whole millimetres and custom papers keep one decimal.
			// Example: 827 hundredths is 210.058 mm, giving 210 for a standard paper and 210.1 for
			// a custom one.
			if (oPrinterSettings.DefaultPageSettings.PaperSize.Kind == PaperKind.Custom)
			{
				decimals = 1;
			}
			// The driver's paper values are portrait, so the two assignments below swap them into
			// sheet width and height when the page is landscape.
			decimal nSheetWidth = (decimal)Math.Round(oPrinterSettings.DefaultPageSettings.PaperSize.Width / 100.0 * 25.4, decimals);
			decimal nSheetHeight = (decimal)Math.Round(oPrinterSettings.DefaultPageSettings.PaperSize.Height / 100.0 * 25.4, decimals);

			// 用紙サイズの更新
			this.SheetSettings.SheetWidth = oPrinterSettings.DefaultPageSettings.Landscape ? nSheetHeight : nSheetWidth;
			this.SheetSettings.SheetHeight = oPrinterSettings.DefaultPageSettings.Landscape ? nSheetWidth : nSheetHeight;

			// 給紙方法
			this.ColorPrinterSettings.PaperSourceKind = oPrinterSettings.DefaultPageSettings.PaperSource.RawKind;
			//--------- 向き

			bool isChangeLandScape = false;
			// The orientation change is tracked separately, because existing margins must be
			// turned only when it really changed.
			if (this.ColorPrinterSettings.LandScape != oPrinterSettings.DefaultPageSettings.Landscape)
			{
				this.ColorPrinterSettings.LandScape = oPrinterSettings.DefaultPageSettings.Landscape;
				isChangeLandScape = true;
			}

			if (!bIsPrint)
			{
				// The printer name becomes the layout's model only outside printing, so a print
				// run does not change the saved model.
				this.PrinterModel = oPrinterSettings.PrinterName;
			}

			// 印刷時はマージン再取得しない
			if (bIsPrint)
			{
				// Print runs never reload margins, whatever the driver or paper checks found.
				resetMargin = false;
			}

			// 出力先プリンターが変更された場合のみマージン設定を読み込む
			if (resetMargin)
			{
				decimal marginTop, marginBottom, marginLeft, marginRight;
				// Margins are read for the driver's paper; bottom and right are rounded to one
				// decimal again on assignment.
				GetMarginSize(oPrinterSettings.PrinterName, oPrinterSettings.DefaultPageSettings.PaperSize, out marginTop, out marginBottom, out marginLeft, out marginRight);
				this.PrintDetailSettings.MarginTop = marginTop;
                this.PrintDetailSettings.MarginLeft = marginLeft;
                this.PrintDetailSettings.MarginBottom = Math.Round(marginBottom, 1);
                this.PrintDetailSettings.MarginRight = Math.Round(marginRight, 1);
			}

			// Freshly read margins are portrait, so they are turned when the layout is landscape.
			// Otherwise the existing margins are turned on an orientation change.
			if (resetMargin ? this.ColorPrinterSettings.LandScape : isChangeLandScape)
			{
				// Example: fresh margins top 5, bottom 4, left 3, right 6 under landscape become
				// top 3, bottom 6, left 4, right 5.
				ChangedLandScape();
			}
		}

		/// <summary>
		/// PrintDetailSettingのマージンを再取得する
		/// </summary>
		public void UpdateMargin()
		{
			// Settings are rebuilt from the stored model, so the margins match the stored paper
			// kind, size and orientation rather than the driver defaults.
			PrinterSettings oPrinterSettings = this.CreatePrinterModelSettings();
			if (!oPrinterSettings.IsValid)
			{
				return;
			}

			decimal marginTop, marginBottom, marginLeft, marginRight;
			GetMarginSize(this.PrinterModel, oPrinterSettings.DefaultPageSettings.PaperSize, out marginTop, out marginBottom, out marginLeft, out marginRight);
			this.PrintDetailSettings.MarginTop = marginTop;
			this.PrintDetailSettings.MarginLeft = marginLeft;
			this.PrintDetailSettings.MarginBottom = Math.Round(marginBottom, 1);
			this.PrintDetailSettings.MarginRight = Math.Round(marginRight, 1);

			// GetMarginSize gives portrait margins, so in landscape they are turned to match the
			// stored orientation.
			if (this.ColorPrinterSettings.LandScape)
			{
				ChangedLandScape();
			}
		}
		#endregion プリンター関連

		/// <summary>
		/// 多面と原紙と印字詳細からキャンバスのサイズを更新します。
		/// </summary>
		public void UpdateMultiple()
		{
			// Only multi-up layouts are recalculated; otherwise the multi-up values stay as they
			// are.
			if (!this.MultipleSettings.IsMultiple)
			{
				return;
			}
			//原紙サイズも変更されている為原紙が変更されていたら計算しなおす
			decimal nMaxHeight = Library.MmToDot(this.PrinterDpm, this.SheetSettings.SheetHeight);
			decimal nMaxWidth = Library.MmToDot(this.PrinterDpm, this.SheetSettings.SheetWidth);

			//これが0ならキャンセル
			if (nMaxHeight == 0)
				return;

			// A sheet that converts to zero dots in either direction leaves the multi-up values
			// unchanged.
			if (nMaxWidth == 0)
				return;

			if (this.DeviceType == EnumDeviceType.ColorPrinter)
			{
				// Color printers lose their margins from the usable area. Example: a height of 800
				// dots with top and bottom margins of 40 dots each leaves 720.
				nMaxHeight -= (decimal)Library.MmToDot(this.PrinterDpm, this.PrintDetailSettings.MarginTop) + (decimal)Library.MmToDot(this.PrinterDpm, this.PrintDetailSettings.MarginBottom) ;
				nMaxWidth -= (decimal)Library.MmToDot(this.PrinterDpm, this.PrintDetailSettings.MarginLeft) + (decimal)Library.MmToDot(this.PrinterDpm, this.PrintDetailSettings.MarginRight);
			}

			// In size arrangement the number of rows follows from the usable height; in number
			// arrangement the cell size follows from the counts instead.
			if (this.MultipleSettings.Arrangement == EnumArrangement.Size)
			{
				//印字エリア設定可能数を設定
				this.MultipleSettings.VerticalNumber = this.MultipleSettings.GetVerticalNumberAutoCalc((int)nMaxHeight);
			}
			else
			{
				// A zero row or column count leaves the cell sizes unchanged.
				if (this.MultipleSettings.VerticalNumber == 0)
					return;

				if (this.MultipleSettings.HorizontalNumber == 0)
					return;

				int nTemp = this.MultipleSettings.GetSheetHeightAutoCalc((int)nMaxHeight);
				// The computed height is kept between 1 dot and the usable height: 0 becomes 1,
				// and 900 against 720 usable becomes 720. The width below follows the same rule.
				if (nTemp < 1)
					nTemp = 1;

				if ((decimal)nTemp > nMaxHeight)
					nTemp = (int)nMaxHeight;

				this.MultipleSettings.SheetHeight = nTemp;

				nTemp = this.MultipleSettings.GetSheetWidthAutoCalc((int)nMaxWidth);
				if (nTemp < 1)
					nTemp = 1;

				if ((decimal)nTemp > nMaxWidth)
					nTemp = (int)nMaxWidth;

				this.MultipleSettings.SheetWidth = nTemp;
			}
		}

		/// <summary>
		/// レイアウト印刷用に設定を保存する
		/// </summary>
		/// <param name="oDesignSettings">保存用DesignSettings</param>
		public
		void
		UpdateLayoutOriginalSettings(DesignSettings oDesignSettings)
		{
			// A clone is stored, so later edits to the passed settings do not change the layout
			// kept for printing.
			this.m_oLayoutDesignSettings = oDesignSettings.Clone() as DesignSettings;
		}

		/// <summary>
		/// 横方向の多面による原紙幅(mm)の最低値を取得
		/// </summary>
		/// <returns>原紙幅(mm)</returns>
		public decimal GetSheetWidthMin(bool bContainColorMargin)
		{
			// The minimum starts at 0.1 mm and is widened only for multi-up. In number arrangement
			// it is the gaps between columns, each at least one dot: 3 columns with gap 0 need 2
			// dots. In size arrangement it is columns times cell plus gap, less one gap: 3 × (100
			// + 10) − 10 = 320 dots.
			decimal minSize = new decimal(0.1);
			if (this.MultipleSettings.IsMultiple)
			{
				if (this.MultipleSettings.Arrangement == EnumArrangement.Number)
				{
					minSize = Library.DotToMm(PrinterDpm, (this.MultipleSettings.HorizontalNumber - 1) * (decimal)Math.Max(1, this.MultipleSettings.GapWidth));
				}
				else
				{
					decimal nWidthDot = this.MultipleSettings.HorizontalNumber * (this.MultipleSettings.SheetWidth + this.MultipleSettings.GapWidth) - this.MultipleSettings.GapWidth;
					minSize = Library.DotToMm(PrinterDpm, nWidthDot);
					if (bContainColorMargin && this.DeviceType == EnumDeviceType.ColorPrinter)
					{
						// 余白を含む
						minSize += (this.PrintDetailSettings.MarginLeft + this.PrintDetailSettings.MarginRight);
					}
				}
			}
			// The result is held between 0.1 mm and, for color printers, 1456 mm, then rounded to
			// one decimal.
			if (minSize < 0.1m)
			{
				minSize = 0.1m;
			}
			if (this.DeviceType == EnumDeviceType.ColorPrinter && minSize > 1456)
			{
				minSize = 1456;
			}

			return Math.Round(minSize, 1);
		}

		/// <summary>
		/// 縦方向の多面による原紙長さ(mm)の最低値取得
		/// </summary>
		/// <returns>原紙長さ(mm)</returns>
		public decimal GetSheetHeightMin(bool bContainColorMargin)
		{
			decimal minSize = new decimal(0.1);
			if (this.MultipleSettings.IsMultiple)
			{
				// Number arrangement counts one gap of at least one dot between each pair of rows.
				if (this.MultipleSettings.Arrangement == EnumArrangement.Number)
				{
					minSize = Library.DotToMm(PrinterDpm, (this.MultipleSettings.VerticalNumber - 1) * (decimal)Math.Max(1, this.MultipleSettings.GapHeight));
				}
				else
				{
					decimal nHeightDot = this.MultipleSettings.SheetHeight;
					// In size arrangement only a single cell height, MultipleSettings.SheetHeight,
					// is converted, plus both color margins when requested.
					minSize = Library.DotToMm(PrinterDpm, nHeightDot);
					if (bContainColorMargin && this.DeviceType == EnumDeviceType.ColorPrinter)
					{
						// 余白を含む
						minSize += (this.PrintDetailSettings.MarginTop + this.PrintDetailSettings.MarginBottom);
					}
				}
			}
			// The same 0.1 mm floor, 1456 mm color printer cap and one-decimal rounding as the
			// width apply.
			if (minSize < 0.1m)
			{
				minSize = 0.1m;
			}
			if (this.DeviceType == EnumDeviceType.ColorPrinter && minSize > 1456)
			{
				minSize = 1456;
			}

			return Math.Round(minSize, 1);
		}

		/// <summary>
		/// 設定した先行生成を保持しているか調べる
		/// </summary>
		/// <returns>true:先行生成あり、false:先行生成なし</returns>
		public
		bool
		IsExistsPregeneratedCommands()
		{
			// The front side is checked first and a hit returns at once; a missing side or list
			// counts as having none.
			if (this.FrontSettings != null &&
				this.FrontSettings.DesignObjects != null)
			{
				if (this.FrontSettings.DesignObjects.IsExistsPregeneratedCommands())
				{
					return true;
				}
			}

			if (this.BackSettings != null &&
				this.BackSettings.DesignObjects != null)
			{
				if (this.BackSettings.DesignObjects.IsExistsPregeneratedCommands())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 先行生成を保持している物を削除する
		/// </summary>
		public
		void
		ClearPregeneratedCommands()
		{
			// Each side is cleared independently; a missing side or list is skipped.
			if (this.FrontSettings != null &&
				this.FrontSettings.DesignObjects != null)
			{
				this.FrontSettings.DesignObjects.ClearPregeneratedCommand();
			}

			if (this.BackSettings != null &&
				this.BackSettings.DesignObjects != null)
			{
				this.BackSettings.DesignObjects.ClearPregeneratedCommand();
			}
		}

		/// <summary>
		/// レイアウト設定の初期化処理開始
		/// </summary>
		public void BeginInit()
		{
			// Only SheetSettings_PropertyChanged reads this flag; other setters keep notifying
			// during init.
			this.IsBeginingInit = true;
		}

		/// <summary>
		/// レイアウト設定の初期化処理終了
		/// </summary>
		public void EndInit()
		{
			this.IsBeginingInit = false;
			// One redraw notification follows the init, covering changes made while it ran.
			UpdateShape();
		}

		#region out

		/// <summary>
		/// 可変高さの対応 出力サイズ設定最適化処理
		/// </summary>
		/// <param name="oPrinterInfo">プリンタ情報</param>
		/// <param name="bPreviewPrint">印刷プレビュー実行フラグ</param>
		public void OptimizeVariableSheetHeight(PrinterInfo oPrinterInfo, bool bPreviewPrint)
		{
			// Only variable-length labels with sheet, print detail and front settings present are
			// adjusted; anything else returns unchanged.
			if (SheetSettings == null || PrintDetailSettings == null || FrontSettings == null || (!SheetSettings.IsVariableLabel))
			{
				return;
			}

			// 最大高さ
			int max = oPrinterInfo.Area.Height - PrintDetailSettings.PaperFeedV;
			// The maximum height is the printer area height less the vertical paper feed,
			// converted from dots to millimetres.
			decimal maxMM = (decimal)oPrinterInfo.Device.Dot2MM(max);

			// 最小高さ
			decimal minMM;
			// Only the two variable form types have a minimum; any other type ID returns without
			// changes, even when IsVariableLabel is true.
			switch (SheetSettings.SheetTypeID)
			{
				case (int)EnumFormType.VariableNonSeparated:	// 可変長ノンセパレートタックラベル
					minMM = (decimal)oPrinterInfo.Device.Dot2MM(oPrinterInfo.Area.VariableNonSeparateMinHeight);
					break;

				case (int)EnumFormType.VariableJournal:	// 可変長ジャーナル
					minMM = (decimal)oPrinterInfo.Device.Dot2MM(oPrinterInfo.Area.VariableJournalMinHeight);
					break;

				default:	// 可変以外
					return;
			}

			// レイアウトで使用している下端の座標
			decimal bottom = FrontSettings.DesignObjects.GetBottomObjectY(bPreviewPrint);

			// レイアウトで使用している下端の座標から高さを求める
			decimal height = oPrinterInfo.Device.Dot2MM(bottom);
			// The lowest used object edge is clamped to the maximum first and then raised to the
			// minimum, so the minimum wins if it exceeds the maximum. Example: 30 mm used, minimum
			// 40, maximum 200 gives 40.
			height = (height < maxMM) ? height : maxMM;
			height = Math.Max(height, minMM);

			// The sheet height is assigned only when it differs from the computed height.
			if (height != SheetSettings.SheetHeight)
			{
				SheetSettings.SheetHeight = height;
			}
		}

		#endregion out

		#region private

		/// <summary>
		/// Turns the four margins a quarter turn, in a direction chosen by the current orientation;
		/// the two branches undo each other. Example: top 5, bottom 4, left 3, right 6 become 3, 6,
		/// 4, 5 in landscape, and the portrait branch gives back 5, 4, 3, 6.
		/// </summary>
		private void ChangedLandScape()
		{
			decimal marginTop = this.PrintDetailSettings.MarginTop;
			decimal marginBottom = this.PrintDetailSettings.MarginBottom;
			decimal marginLeft = this.PrintDetailSettings.MarginLeft;
			decimal marginRight = this.PrintDetailSettings.MarginRight;
			if (this.ColorPrinterSettings.LandScape)
			{
				// 左右反転
				this.PrintDetailSettings.MarginTop = marginLeft;
				this.PrintDetailSettings.MarginBottom = marginRight;
				this.PrintDetailSettings.MarginLeft = marginBottom;
				this.PrintDetailSettings.MarginRight = marginTop;
			}
			else
			{
				this.PrintDetailSettings.MarginTop = marginRight;
				this.PrintDetailSettings.MarginBottom = marginLeft;
				this.PrintDetailSettings.MarginLeft = marginTop;
				this.PrintDetailSettings.MarginRight = marginBottom;
			}
		}

		/// <summary>
		/// 再描画
		/// </summary>
		private void UpdateShape()
		{
			// UpdateShape names no stored property; listeners receive it only as a redraw signal.
			NotifyPropertyChanged(PropertyName.UpdateShape);
		}

		/// <summary>
		/// プロパティ変更イベントの設定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SheetSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Sheet changes made between BeginInit and EndInit are ignored here.
			if (this.IsBeginingInit)
			{
				return;
			}

			// Only a sheet-type change from a variable label type, judged by OldSheetTypeID, to a
			// non-variable one resets the relative settings, and only on the front side.
			if (e.PropertyName == TELRIVIA.MLV5.Common.Design.Data.SheetSettings.PropertyName.SheetTypeID &&
				TELRIVIA.MLV5.Common.Design.Data.SheetSettings.IsVariableLabelId(this.SheetSettings.OldSheetTypeID) && !this.SheetSettings.IsVariableLabel)
			{
				if (this.FrontSettings != null &&
					this.FrontSettings.DesignObjects != null)
				{
					this.FrontSettings.DesignObjects.InitRelativeSettings();
				}
			}
		}

		#endregion
	}
}
