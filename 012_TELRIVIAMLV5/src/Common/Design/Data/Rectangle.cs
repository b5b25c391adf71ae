/*
 * Models a rectangle or rounded-rectangle design object whose size, border thicknesses and corner
 * radius are integers in printer dots, with line and background colors held as
 * ObjectColorSettings. Setters raise "PrintingMode" along with their own name because these values
 * decide, in GetPrintingMode, between printer commands and a halftoned bitmap from GetGraphicData.
 * The Width and Height setters shrink an oversized corner radius and copy the size into the base
 * area shape. The overridden area-shape setters route back through FitToAreaShapeSize, which keeps
 * the two sizes in step. The factory clamps the starting size by dot density and rotation, and
 * ExchangeDpm rescales every dot value when the density changes.
 */
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
namespace TELRIVIA.MLV5.Common.Design.Data {

	/// <summary>
	/// 集合体図形情報
	/// </summary>
	[Serializable]
	public class Rectangle : DesignObject {

		#region フィールド
		private EnumLineType m_eLineType;
		/// <summary>
		/// Vertical and horizontal border thickness hold separate values only while CornerRadius is
		/// 0 and LineType is Solid. Otherwise the border setters write the same value to both.
		/// </summary>
		private int m_nBorderThicknessV;
		private int m_nBorderThicknessH;
		private int m_nCornerRadius;
		private bool m_bIsBackground;
		private int m_nHeight;
		private int m_nWidth;
		private ObjectColorSettings m_oLineColor;
		private ObjectColorSettings m_oBackGroundColor;
		#endregion

		#region インナークラス

		/// <summary>
		/// 集合体図形情報 – 定数
		/// </summary>
		public class Const {

			/// <summary>
			/// Height（mm）
			/// </summary>
			public struct Height {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const double Default = 10;

				/// <summary>
				/// 最小値（8dot / 12dot の場合）
				/// </summary>
				public const int Min_8or12dot = 2;

				/// <summary>
				/// 最小値（24dotの場合）
				/// </summary>
				public const int Min_24dot = 4;

				/// <summary>
				/// 最大値
				/// </summary>
				public const Decimal Max = 1456M;

			}

			/// <summary>
			/// Width（mm）
			/// </summary>
			public struct Width {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const double Default = 10;

				/// <summary>
				/// 最小値（8dot / 12dot の場合）
				/// </summary>
				public const int Min_8or12dot = 2;

				/// <summary>
				/// 最小値（24dotの場合）
				/// </summary>
				public const int Min_24dot = 4;

				/// <summary>
				/// 最大値
				/// </summary>
				public const Decimal Max = 1456M;

			}

			/// <summary>
			/// 枠線扁平率横（mm）
			/// </summary>
			public struct BorderThicknessH {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const int Default = 2;

				/// <summary>
				/// 最小値
				/// </summary>
				public const int Min = 1;

				/// <summary>
				/// 最大値
				/// </summary>
				public const int Max = 99;

				/// <summary>
				/// 最大値（mm）
				/// </summary>
				public const double MmMax = 100;

			}

			/// <summary>
			/// 枠線扁平率横（縦方向の値）
			/// </summary>
			public struct BorderThicknessV {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const int Default = 2;

				/// <summary>
				/// 最小値
				/// </summary>
				public const int Min = 1;

				/// <summary>
				/// 最大値
				/// </summary>
				public const int Max = 99;

				/// <summary>
				/// 最大値（mm）
				/// </summary>
				public const double MmMax = 100;

			}

			/// <summary>
			/// 角丸度合い
			/// </summary>
			public struct CornerRadius {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const int Default = 0;

				/// <summary>
				/// 最小値
				/// </summary>
				public const int Min = 0;

			}

			/// <summary>
			/// データタイプ
			/// </summary>
			public struct DataType {

				/// <summary>
				/// デフォルト値
				/// </summary>
				public const EnumDataType Default = EnumDataType.Variable;

			}

			/// <summary>
			/// 蓋文字にする
			/// </summary>
			internal struct IsBackground {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const bool Default = false;

			}

			/// <summary>
			/// 変数利用
			/// </summary>
			public struct IsVariable {

				/// <summary>
				/// デフォルト値
				/// </summary>
				public const bool Default = false;

			}

			/// <summary>
			/// 枠線タイプ
			/// </summary>
			internal struct LineType {

				/// <summary>
				/// デフォルト値
				/// </summary>
				internal const EnumLineType Default = EnumLineType.Solid;

			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Const() {
			}

		}
		#endregion

		#region イベント
		#endregion

		#region デリゲート
		#endregion

		#region イベントハンドラ
		#endregion

		#region プロパティ

		[XmlIgnore]
		public override bool CanEditPos {
			get { return true; }
		}
		[XmlIgnore]
		public override string NameString {
			// NameString reads a resource string by key, and any failure of that lookup
			// propagates. TypeString below returns an empty string instead.
			get { return Manager.Design.GetBaseString("ObjectName.Rectangle"); }
		}

		[XmlIgnore]
		public override string TypeString {
			get {
				// Any exception from the string lookup is swallowed, so callers get an empty type
				// name rather than an error.
				try {
					return Manager.Design.GetBaseString("ObjectType.Rectangle");
				} catch {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// グローバル値の参照有無
		/// </summary>
		/// <remarks>ExpressionStringを検索するのでサーバーリソースを多く使って重い</remarks>
		[XmlIgnore]
		public override bool HasGlobalInfoReference {
			// The base check runs first. If it reports no global reference, the rectangle also
			// counts as referencing a global when either color is variable with a Global
			// reference. The background color is checked before the line color, but either one is
			// enough.
			get {
				bool result = false;
				if (base.HasGlobalInfoReference == true) {
					result = true;
				} else {
					if (this.BackGroundColor.IsVariable == true && this.BackGroundColor.VariableReference == EnumVariableReference.Global) {
						result = true;
					} else if (this.LineColor.IsVariable == true && this.LineColor.VariableReference == EnumVariableReference.Global) {
						result = true;
					}
				}

				return result;
			}
		}

		[XmlIgnore]
		public override string DataString {
			get { return string.Empty; }
		}


		/// <summary>
		/// 枠線タイプ
		/// </summary>
		public EnumLineType LineType
		{
			get { return m_eLineType; }
			set
			{
				// LineType also notifies "PrintingMode" because GetPrintingMode allows command
				// printing only for Solid lines. It also changes whether the border setters split
				// vertical and horizontal thickness.
				if (value != m_eLineType)
				{
					m_eLineType = value;
					NotifyPropertyChanged("LineType");
					NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>
		/// 枠線扁平率縦
		/// </summary>
		public int BorderThicknessV
		{
			get { return m_nBorderThicknessV; }
			set
			{
				if (value != m_nBorderThicknessV)
				{
					// With no rounding and a solid line, only the vertical thickness changes.
					// Otherwise both are written: with CornerRadius 3, setting this to 5 makes
					// both V and H equal 5. The guard compares against V only, so in both-sides
					// mode, setting V to its current value leaves a differing H untouched.
					if (this.CornerRadius == 0 && this.LineType == EnumLineType.Solid)
					{
						UpdateBorderThickness(value, EnumUpdateBorderThickness.EnumVertical);
					}
					else
					{
						UpdateBorderThickness(value, EnumUpdateBorderThickness.EnumBoth);
					}
				}
			}
		}
		/// <summary>
		/// 枠線扁平率横
		/// </summary>
		public int BorderThicknessH
		{
			get { return m_nBorderThicknessH; }
			set
			{
				if (value != m_nBorderThicknessH)
				{
					// Mirrors BorderThicknessV: H alone changes in square solid mode, and both
					// thicknesses change otherwise.
					if (this.CornerRadius == 0 && this.LineType == EnumLineType.Solid)
					{
						UpdateBorderThickness(value, EnumUpdateBorderThickness.EnumHorizontal);
					}
					else
					{
						UpdateBorderThickness(value, EnumUpdateBorderThickness.EnumBoth);
					}
				}
			}
		}

		/// <summary>
		/// 角丸度合い
		/// </summary>
		public int CornerRadius
		{
			get { return m_nCornerRadius; }
			set
			{
				if (value != m_nCornerRadius)
				{
					// No clamping happens here. The radius is limited only by UpdateCornerRadius
					// when Width or Height changes, and at the end of ExchangeDpm.
					m_nCornerRadius = value;
					NotifyPropertyChanged("CornerRadius");
					NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>
		/// 内部施錠にする
		/// </summary>
		public bool IsBackground
		{
			get { return m_bIsBackground; }
			set
			{
				if (value != m_bIsBackground)
				{
					// A background rectangle always prints as a graphic in GetPrintingMode, so
					// this also raises "PrintingMode".
					m_bIsBackground = value;
					NotifyPropertyChanged("IsBackground");
					NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>
		/// 図形高さ
		/// </summary>
		public int Height
		{
			get { return m_nHeight; }
			set
			{
				if (value != m_nHeight)
				{
					// The order is store, notify, shrink the corner radius if it no longer fits,
					// then push Width and Height into the base area shape. This setter applies no
					// range limits, so callers such as ExchangeDpm clamp the value themselves.
					m_nHeight = value;
					NotifyPropertyChanged("Height");
					NotifyPropertyChanged("PrintingMode");
					UpdateCornerRadius();
					UpdateAreaShapeRect();
				}
			}
		}

		/// <summary>
		/// 図形幅
		/// </summary>
		public int Width
		{
			get { return m_nWidth; }
			set
			{
				if (value != m_nWidth)
				{
					m_nWidth = value;
					NotifyPropertyChanged("Width");
					NotifyPropertyChanged("PrintingMode");
					UpdateCornerRadius();
					UpdateAreaShapeRect();
				}
			}
		}


		/// <summary>
		/// 枠線色
		/// </summary>
		public ObjectColorSettings LineColor
		{
			get { return m_oLineColor; }
			set
			{
				if (value != m_oLineColor)
				{
					// Only replacing the whole settings object raises "LineColor". Changes made
					// inside the existing ObjectColorSettings do not.
					m_oLineColor = value;
					NotifyPropertyChanged("LineColor");
				}
			}
		}

		/// <summary>
		/// 背景色
		/// </summary>
		public ObjectColorSettings BackGroundColor
		{
			get { return m_oBackGroundColor; }
			set
			{
				if (value != m_oBackGroundColor)
				{
					m_oBackGroundColor = value;
					NotifyPropertyChanged("BackGroundColor");
				}
			}
		}

		[XmlIgnore]
		public override bool CanCompactSetting {
			get { return true; }
		}

		[XmlIgnore]
		public override bool CanBasicSetting {
			get { return true; }
		}

		[XmlIgnore]
		public override int AreaShapeWidth {
			get { return base.AreaShapeWidth; }
			// The area-shape size setters never write the base directly. They pass through
			// FitToAreaShapeSize to the Width and Height setters, which then update the base along
			// with the corner radius.
			set { FitToAreaShapeSize(value, this.AreaShapeHeight); }
		}
		[XmlIgnore]
		public override int AreaShapeHeight {
			get { return base.AreaShapeHeight; }
			set { FitToAreaShapeSize(this.AreaShapeWidth, value); }
		}
		[XmlIgnore]
		public override IntSize AreaShapeSize {
			get { return base.AreaShapeSize; }
			set { FitToAreaShapeSize(value.Width, value.Height); }
		}
		[XmlIgnore]
		public override IntRect AreaShapeRect {
			get {
				return base.AreaShapeRect;
			}
			// The location goes straight to the base. The size goes through FitToAreaShapeSize, so
			// if Width and Height are unchanged, the setters do nothing and the base size is not
			// rewritten.
			set {
				base.Location = value.Location;
				FitToAreaShapeSize(value.Width, value.Height);
			}
		}

		[XmlIgnore]
		public override bool CanFormOverLay {
			get {
				// Form overlay is allowed only when PrintMode is Print.
				if (PrintMode != EnumPrintMode.Print) {
					return false;
				} else {
					return true;
				}
			}
		}

		#endregion

		#region コンストラクタ・デストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Rectangle()
			: base(EnumObjectType.Rectangle) {
		}

		#endregion

		#region スタティックメソッド

		/// <summary>
		/// オブジェクトインスタンスの新規作成
		/// </summary>
		/// <returns></returns>
		public static Rectangle CreateDefaultDataInstance(string sName, IntRect oRect, EnumRotation eRotation) {
			// This is the public way to create a configured instance. The parameterless
			// constructor leaves every field at its type default.
			return new Rectangle(sName, oRect, eRotation);
		}

		#endregion

		#region インスタンスメソッド

		/// <summary>
		/// The fields are written directly, so no setter side effects run: no notifications, no
		/// radius clamp and no area-shape update. The only area-shape write happens through
		/// base.AreaShapeRect at the end.
		/// </summary>
		private Rectangle(string sName, IntRect oRect, EnumRotation eRotation)
			: base(EnumObjectType.Rectangle, sName) {
			IsCreating = true;
			m_eLineType = Const.LineType.Default;
			m_nBorderThicknessV = Const.BorderThicknessV.Default;
			m_nBorderThicknessH = Const.BorderThicknessH.Default;
			m_nCornerRadius = Const.CornerRadius.Default;
			m_bIsBackground = Const.IsBackground.Default;
			// Both colors start non-variable with data type Variable: the line is black and the
			// background is transparent.
			m_oLineColor = new ObjectColorSettings(Colors.Black, Const.IsVariable.Default, Const.DataType.Default);
			m_oBackGroundColor = new ObjectColorSettings(Colors.Transparent, Const.IsVariable.Default, Const.DataType.Default);

			// The minimum side is 4 dots when the density is exactly 24.0, and 2 dots otherwise.
			// The Width minimums are the same values.
			int nMinSize = Const.Height.Min_8or12dot;

			if (Manager.Design.DotDensity == 24.0) {
				nMinSize = Const.Height.Min_24dot;
			}

			int nMinSizeW = Const.Width.Min_8or12dot;

			if (Manager.Design.DotDensity == 24.0) {
				nMinSizeW = Const.Width.Min_24dot;
			}

			bool bCheckRectSize = false;

			// Both sides are limited by PrinterInfo.Area.Height, and each passes a 10 mm default
			// converted to dots. For 90 and 270 the height and width minimums swap, which
			// currently makes no numeric difference because both constant sets are equal.
			switch (eRotation) {
			case EnumRotation.Rotation0:
			case EnumRotation.Rotation180:
				int nMaxWidth0 = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
				m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, nMinSize, Manager.Design.PrinterInfo.Area.Height, nMaxWidth0);
				// The flag records that the requested size was altered, which triggers the anchor
				// shift below.
				if (oRect.Height != m_nHeight) {
					//サイズ変更が生じた時はフラグを立てる
					bCheckRectSize = true;
				}
				var nMaxHeight0 = Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default);
				m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, nMinSizeW, Manager.Design.PrinterInfo.Area.Height, nMaxHeight0);
				if (oRect.Width != m_nWidth) {
					//サイズ変更が生じた時はフラグを立てる
					bCheckRectSize = true;
				}
				break;
			case EnumRotation.Rotation90:
			case EnumRotation.Rotation270:
				int nMaxWidth270 = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
				m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, nMinSizeW, Manager.Design.PrinterInfo.Area.Height, nMaxWidth270);
				if (oRect.Height != m_nHeight) {
					//サイズ変更が生じた時はフラグを立てる
					bCheckRectSize = true;
				}
				var nMaxHeight270 = Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default);
				m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, nMinSize, Manager.Design.PrinterInfo.Area.Height, nMaxHeight270);
				if (oRect.Width != m_nWidth) {
					//サイズ変更が生じた時はフラグを立てる
					bCheckRectSize = true;
				}
				break;
			}

			IntPoint pntInsert = oRect.Location;
			IntSize szInsert = new IntSize(m_nWidth, m_nHeight);
			// When the size was altered, the insert point moves so the rectangle stays attached to
			// its rotated origin corner. For example, with Rotation180, a location of (100,50) and
			// a resulting size of 30×20, the insert point becomes (70,30). Rotation0 keeps the
			// location, and an unaltered size keeps the location for every rotation.
			if (bCheckRectSize) {
				switch (eRotation) {
				case EnumRotation.Rotation0:
					break;
				case EnumRotation.Rotation90:
					pntInsert.Y = oRect.Location.Y - m_nHeight;
					break;
				case EnumRotation.Rotation180:
					pntInsert.X = oRect.Location.X - m_nWidth;
					pntInsert.Y = oRect.Location.Y - m_nHeight;
					break;
				case EnumRotation.Rotation270:
					pntInsert.X = oRect.Location.X - m_nWidth;
					break;
				}
			}

			// This writes the base property, not the override, so FitToAreaShapeSize does not run
			// again during construction. Rotation is applied only after the area is set.
			base.AreaShapeRect = new IntRect(pntInsert, szInsert);

			this.Rotation = eRotation;
		}

		#region コピー
		/// <summary>
		/// オブジェクトを複製する
		/// </summary>
		/// <returns>複製したオブジェクト</returns>
		public override object Clone() {
			// Fields are copied directly, so the clone raises no notifications and its corner
			// radius is not re-clamped. Both colors are deep-copied through Clone, and a null
			// color stays null.
			Rectangle info = (Rectangle)base.Clone();

			// 基本情報
			info.m_eLineType = LineType;
			info.m_nBorderThicknessV = BorderThicknessV;
			info.m_nBorderThicknessH = BorderThicknessH;
			info.m_nCornerRadius = CornerRadius;
			info.m_bIsBackground = IsBackground;
			info.m_nHeight = Height;
			info.m_nWidth = Width;
			if (LineColor != null) {
				info.m_oLineColor = LineColor.Clone() as ObjectColorSettings;
			} else {
				info.m_oLineColor = null;
			}
			if (BackGroundColor != null) {
				info.m_oBackGroundColor = BackGroundColor.Clone() as ObjectColorSettings;
			} else {
				info.m_oBackGroundColor = null;
			}

			return info;
		}
		#endregion

		#region dpm交換
		/// <summary>
		/// DPIを交換する
		/// </summary>
		/// <param name="nOldDpm">DPIの値（交換前）</param>
		/// <param name="nNewDpm">DPIの値（交換後）</param>
		/// <param name="oNewPrinterInfo">交換後のプリンタ情報</param>
		/// <param name="oDeviceType">デバイスタイプ</param>
		public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType) {
			// The base rescales first. Then come the border thicknesses, the corner radius, the
			// height and the width, with a final clamp of the radius against the new size. For
			// TelriviaPrinter the thicknesses are limited to 1..99 dots. For other devices the
			// upper limit is 100 mm converted at the new density.
			base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

			if (this.CornerRadius == 0 && this.LineType == EnumLineType.Solid) {
				// 角丸度合いが0でライン設定が実線の場合は縦と横の枠線個別に設定可なので
				// 2つに分けて個別に計算する
				int nValue = 0;
				int maxValue;
				nValue = Library.ExchangeDpm(this.BorderThicknessV, nOldDpm, nNewDpm);
				if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
					nValue = Library.RoundRange(nValue, Const.BorderThicknessV.Min, Const.BorderThicknessV.Max);
				} else {
					maxValue = Library.MmToDot(nNewDpm, Const.BorderThicknessV.MmMax);
					nValue = Library.RoundRange(nValue, Const.BorderThicknessV.Min, maxValue);
				}
				UpdateBorderThickness(nValue, EnumUpdateBorderThickness.EnumVertical);

				nValue = Library.ExchangeDpm(this.BorderThicknessH, nOldDpm, nNewDpm);
				if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
					nValue = Library.RoundRange(nValue, Const.BorderThicknessH.Min, Const.BorderThicknessH.Max);
				} else {
					maxValue = Library.MmToDot(nNewDpm, Const.BorderThicknessH.MmMax);
					nValue = Library.RoundRange(nValue, Const.BorderThicknessH.Min, maxValue);
				}
				UpdateBorderThickness(nValue, EnumUpdateBorderThickness.EnumHorizontal);
			} else {
				int nValue = 0;
				// In both-sides mode only the vertical value is rescaled, and that result is
				// written to both thicknesses.
				nValue = Library.ExchangeDpm(this.BorderThicknessV, nOldDpm, nNewDpm);
				if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
					nValue = Library.RoundRange(nValue, Const.BorderThicknessV.Min, Const.BorderThicknessV.Max);
				} else {
					int nMaxValue = Library.MmToDot(nNewDpm, Const.BorderThicknessV.MmMax);
					nValue = Library.RoundRange(nValue, Const.BorderThicknessV.Min, nMaxValue);
				}
				UpdateBorderThickness(nValue, EnumUpdateBorderThickness.EnumBoth);
			}
			// The radius is rescaled through its setter before the size, which does not clamp it.
			// The unscaled sides cannot cut it short here, and the final clamp fixes it
			// afterwards.
			this.CornerRadius = Library.ExchangeDpm(this.CornerRadius, nOldDpm, nNewDpm);
			// Height and Width are each assigned twice, once scaled and once clamped. Each
			// assignment notifies, shrinks the radius if needed and updates the area shape.
			this.Height = Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm);
			int nMin;
			if (nNewDpm == 24) {
				nMin = Const.Height.Min_24dot;
			} else {
				nMin = Const.Height.Min_8or12dot;
			}
			// For TelriviaPrinter both height and width are capped by the new printer's
			// Area.Height. For other devices the cap is 1456 mm converted at the new density.
			if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
				this.Height = Library.RoundRange(this.Height, nMin, oNewPrinterInfo.Area.Height);
			} else {
				int nMaxValue = Library.MmToDot(nNewDpm, Const.Height.Max);
				this.Height = Library.RoundRange(this.Height, nMin, nMaxValue);
			}
			this.Width = Library.ExchangeDpm(this.Width, nOldDpm, nNewDpm);

			if (nNewDpm == 24) {
				nMin = Const.Width.Min_24dot;
			} else {
				nMin = Const.Width.Min_8or12dot;
			}
			if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
				this.Width = Library.RoundRange(this.Width, nMin, oNewPrinterInfo.Area.Height);
			} else {
				int nMaxValue = Library.MmToDot(nNewDpm, Const.Width.Max);
				this.Width = Library.RoundRange(this.Width, nMin, nMaxValue);
			}

			// Integer division rounds the limit down: Height 41 and Width 60 give a maximum radius
			// of 20.
			int nMaxRadius = Math.Min(this.Height, this.Width) / 2;
			this.CornerRadius = Library.RoundRange(this.CornerRadius, 0, nMaxRadius);
		}
		#endregion
		/// <summary>
		/// Command printing requires all of these: a Solid line, no background, a size and vertical
		/// thickness the line command accepts, and either no rounding or a radius the arc command
		/// accepts. The color-based mode must also be Command. If any test fails, the result is
		/// Graphic.
		/// </summary>
		public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo) {

			if (m_eLineType == EnumLineType.Solid && m_bIsBackground == false) {
				if (oPrinterInfo.LineCommand.InRectangle(m_nHeight, m_nBorderThicknessV, m_nWidth, m_nBorderThicknessH) == true) {
					if (m_nCornerRadius == 0 || oPrinterInfo.ArcCommand.InBounds(m_nCornerRadius, m_nBorderThicknessV) == true) {
						if (GetPrintingModeByPrintColor() == EnumPrintingMode.Command) {
							return EnumPrintingMode.Command;
						}
					}
				}
			}

			return EnumPrintingMode.Graphic;
		}

		#region Graphicイメージ取得
		/// <summary>
		/// オブジェクトのグラフィックデータを取得する
		/// </summary>
		/// <param name="nPixelWidth">イメージ画像の幅</param>
		/// <param name="nPixelHeight">イメージ画像の高さ</param>
		/// <returns>イメージ</returns>
		public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight) {
			// The foreground comes from GetOnColor and the background is opaque white. The
			// identity function tR maps dots one-to-one onto drawing units. The brush is drawn at
			// Width×Height for the Telrivia printer device and halftoned into bytes.
			Color oForegroundColor;

			oForegroundColor = GetOnColor();
			Color oBackgroundColor = Color.FromArgb(255, 255, 255, 255);
			Func<int, double> tR = (nDot) => { return nDot; };
			var oDrawGeometry = default(Geometry);

			Brush oBrush = RectangleShapeContent.GetBrush(this, new Size(m_nWidth, m_nHeight), m_nHeight, m_nWidth, oForegroundColor, oBackgroundColor, tR, tR, tR, true, out oDrawGeometry, EnumDeviceType.TelriviaPrinter, null);

			return CreateGraphicDataCore(oBrush, EnumConvertMethod.HalfTone, bDebugSaveFile, m_nWidth, m_nHeight, out nPixelWidth, out nPixelHeight);
		}
		#endregion
		/// <summary>
		/// 長方形として登録する描画ドット情報を取得する
		/// </summary>
		/// <returns>長方形として登録する描画ドット情報</returns>
		public RoundRectType GetRectangleRects(out IntRect[] oFrameRect) {
			// Cases are tested in order: radius 0 gives Square, and a diameter equal to both sides
			// gives Circle. A diameter reaching the height gives HorizontalOval, and a diameter
			// equal to the width gives VerticalOval; everything else is RoundRct. These return 1,
			// 1, 4, 4 and 8 rectangles respectively, all built from X, Y, Width and Height.
			RoundRectType result;
			List<IntRect> frameRectList = new List<IntRect>();
			int nCornerDiameter = this.CornerRadius * 2;
			IntRect areaRoundRect = new IntRect(this.X, this.Y, this.Width, this.Height);

			if (this.CornerRadius == 0) {
				result = RoundRectType.Square;
				oFrameRect = new IntRect[] { areaRoundRect };
			} else if (nCornerDiameter == this.Width && nCornerDiameter == this.Height) {
				result = RoundRectType.Circle;
				oFrameRect = new IntRect[] { areaRoundRect };
			} else if (nCornerDiameter >= this.Height) {
				// 高さが直径より大きい場合「横長の楕円」になる。
				// 実際は四角を四か所作成
				result = RoundRectType.HorizontalOval;
				// The horizontal oval has left and right cap strips, each one radius wide and one
				// diameter tall. Between the caps run top and bottom edges of thickness
				// BorderThicknessH, each Width minus one diameter long.
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Top, this.CornerRadius, nCornerDiameter));//左
				frameRectList.Add(new IntRect(areaRoundRect.Right - this.CornerRadius, areaRoundRect.Top, this.CornerRadius, nCornerDiameter));//右
				frameRectList.Add(new IntRect(areaRoundRect.Left + this.CornerRadius, areaRoundRect.Top, areaRoundRect.Right - areaRoundRect.Left - 2 * this.CornerRadius, this.BorderThicknessH));//上
				frameRectList.Add(new IntRect(areaRoundRect.Left + this.CornerRadius, areaRoundRect.Bottom - this.BorderThicknessH + 1, areaRoundRect.Right - areaRoundRect.Left - 2 * this.CornerRadius, this.BorderThicknessH));//下
				oFrameRect = frameRectList.ToArray();
			} else if (nCornerDiameter == this.Width) {
				// 幅と直径が同じなら「上下が直線で左右が円形の楕円」になる
				// 実際は四か所の四角
				result = RoundRectType.VerticalOval;
				// The vertical oval is reached only when the diameter equals the width and is less
				// than the height. Its caps are the top and bottom strips, and the side edges fill
				// the height left between them.
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Top, nCornerDiameter, this.CornerRadius));//上
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Bottom - this.CornerRadius, nCornerDiameter, this.CornerRadius));//下
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Top + this.CornerRadius, this.BorderThicknessH, areaRoundRect.Bottom - areaRoundRect.Top - 2 * this.CornerRadius));//左
				frameRectList.Add(new IntRect(areaRoundRect.Right - this.BorderThicknessH + 1, areaRoundRect.Top + this.CornerRadius, this.BorderThicknessH, areaRoundRect.Bottom - areaRoundRect.Top - 2 * this.CornerRadius));//右
				oFrameRect = frameRectList.ToArray();
			} else {
				// その他は４つの角と縁で８つ
				result = RoundRectType.RoundRct;
				// The four corner squares are one radius on a side. The four edges run between the
				// corners and are BorderThicknessH thick.
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Top, this.CornerRadius, this.CornerRadius));//左上角
				frameRectList.Add(new IntRect(areaRoundRect.Right - this.CornerRadius, areaRoundRect.Top, this.CornerRadius, this.CornerRadius));//右上角
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Bottom - this.CornerRadius, this.CornerRadius, this.CornerRadius));//左下角
				frameRectList.Add(new IntRect(areaRoundRect.Right - this.CornerRadius, areaRoundRect.Bottom - this.CornerRadius, this.CornerRadius, this.CornerRadius));//右下角
				frameRectList.Add(new IntRect(areaRoundRect.Left + this.CornerRadius, areaRoundRect.Top, areaRoundRect.Right - areaRoundRect.Left - 2 * this.CornerRadius, this.BorderThicknessH));//上
				frameRectList.Add(new IntRect(areaRoundRect.Left + this.CornerRadius, areaRoundRect.Bottom - this.BorderThicknessH + 1, areaRoundRect.Right - areaRoundRect.Left - 2 * this.CornerRadius, this.BorderThicknessH));//下
				frameRectList.Add(new IntRect(areaRoundRect.Left, areaRoundRect.Top + this.CornerRadius, this.BorderThicknessH, areaRoundRect.Bottom - areaRoundRect.Top - 2 * this.CornerRadius));//左
				frameRectList.Add(new IntRect(areaRoundRect.Right - this.BorderThicknessH + 1, areaRoundRect.Top + this.CornerRadius, this.BorderThicknessH, areaRoundRect.Bottom - areaRoundRect.Top - 2 * this.CornerRadius));//右
				oFrameRect = frameRectList.ToArray();
			}

			return result;
		}
		/// <summary>
		/// 変数情報をインポート
		/// </summary>
		/// <param name="oGlobalVariableNumber">グローバル変数情報</param>
		/// <param name="oLocalVariableNumber">ローカル変数情報</param>
		public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber) {
			// A color moves from Global to Local only when it is variable, references a global
			// number, and that number equals oGlobalVariableNumber. Each matching color gets its
			// own clone of the local number.
			base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);
			if (m_oLineColor != null) {
				if (m_oLineColor.DataType == EnumDataType.Variable && m_oLineColor.VariableReference == EnumVariableReference.Global && m_oLineColor.VariableNumber != null) {
					if (m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber) == true) {
						m_oLineColor.VariableReference = EnumVariableReference.Local;
						m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
					}
				}
			}

			if (m_oBackGroundColor != null) {
				if (m_oBackGroundColor.DataType == EnumDataType.Variable && m_oBackGroundColor.VariableReference == EnumVariableReference.Global && m_oBackGroundColor.VariableNumber != null) {
					if (m_oBackGroundColor.VariableNumber.Equals(oGlobalVariableNumber) == true) {
						m_oBackGroundColor.VariableReference = EnumVariableReference.Local;
						m_oBackGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
					}
				}
			}
		}
		/// <summary>
		/// 変数情報をエクスポート
		/// </summary>
		/// <param name="oLocalVariableNumber">ローカル変数情報</param>
		/// <param name="oGlobalVariableNumber">グローバル変数情報</param>
		public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber) {
			// This is the reverse of ImportVariable, except that a matching color stores the
			// passed global number object itself rather than a clone, so it shares that instance
			// with the caller.
			base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);
			if (m_oLineColor != null) {
				if (m_oLineColor.DataType == EnumDataType.Variable && m_oLineColor.VariableReference == EnumVariableReference.Local && m_oLineColor.VariableNumber != null) {
					if (m_oLineColor.VariableNumber.Equals(oLocalVariableNumber) == true) {
						m_oLineColor.VariableReference = EnumVariableReference.Global;
						m_oLineColor.VariableNumber = oGlobalVariableNumber;
					}
				}
			}

			if (m_oBackGroundColor != null) {
				if (m_oBackGroundColor.DataType == EnumDataType.Variable && m_oBackGroundColor.VariableReference == EnumVariableReference.Local && m_oBackGroundColor.VariableNumber != null) {
					if (m_oBackGroundColor.VariableNumber.Equals(oLocalVariableNumber) == true) {
						m_oBackGroundColor.VariableReference = EnumVariableReference.Global;
						m_oBackGroundColor.VariableNumber = oGlobalVariableNumber;
					}
				}
			}
		}
		
		/// <summary>
		/// Adds each color whose value is a Global variable with a valid number to the base list.
		/// If both colors use the same number, it appears twice because nothing removes duplicates.
		/// </summary>
		public override List<VariableNumber> GetGlobalVariableNumbers()
		{
			List<VariableNumber> list = base.GetGlobalVariableNumbers();
			if (this.m_oLineColor != null && this.m_oLineColor.DataType == EnumDataType.Variable && this.m_oLineColor.VariableReference == EnumVariableReference.Global && this.m_oLineColor.VariableNumber != null && this.m_oLineColor.VariableNumber.IsValid)
			{
				list.Add(this.m_oLineColor.VariableNumber);
			}
			if (this.m_oBackGroundColor != null && this.m_oBackGroundColor.DataType == EnumDataType.Variable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global && this.m_oBackGroundColor.VariableNumber != null && this.m_oBackGroundColor.VariableNumber.IsValid)
			{
				list.Add(this.m_oBackGroundColor.VariableNumber);
			}
			return list;
		}

		/// <summary>
		/// Works the same way as GetGlobalVariableNumbers, but collects Local references.
		/// </summary>
		public override List<VariableNumber> GetLocalVariableNumbers()
		{
			List<VariableNumber> list = base.GetLocalVariableNumbers();
			if (this.m_oLineColor != null && this.m_oLineColor.DataType == EnumDataType.Variable && this.m_oLineColor.VariableReference == EnumVariableReference.Local && this.m_oLineColor.VariableNumber != null && this.m_oLineColor.VariableNumber.IsValid)
			{
				list.Add(this.m_oLineColor.VariableNumber);
			}
			if (this.m_oBackGroundColor != null && this.m_oBackGroundColor.DataType == EnumDataType.Variable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local && this.m_oBackGroundColor.VariableNumber != null && this.m_oBackGroundColor.VariableNumber.IsValid)
			{
				list.Add(this.m_oBackGroundColor.VariableNumber);
			}
			return list;
		}

		public override void VariableChanged() {
			base.VariableChanged();
			// After the base handling, this also raises "VariableNumber" so that bindings on this
			// object refresh.
			NotifyPropertyChanged("VariableNumber");
		}

		/// <summary>
		/// AreaShapeRect と、描画オブジェクトの幅高さを同期する
		/// </summary>
		private void UpdateAreaShapeRect() {
			// This writes the base properties rather than the overrides. The overrides would call
			// FitToAreaShapeSize, which would reach the Width and Height setters again.
			base.AreaShapeWidth = this.Width;
			base.AreaShapeHeight = this.Height;
		}

		/// <summary>
		/// 幅、高さとコーナー半径が不整合だった場合、相応な円角を作る
		/// </summary>
		private void UpdateCornerRadius() {

			// Nothing happens unless both sides are positive. The radius shrinks to half the
			// smaller side, rounded up: Height 41, Width 60 and radius 25 give 25 > 20, so the
			// radius becomes 21. The setter is used, so this also notifies.
			if (this.Height > 0 && this.Width > 0) {
				if (CornerRadius > this.Height / 2 || CornerRadius > this.Width / 2) {
					CornerRadius = (int)Math.Ceiling(Math.Min(Height, Width) / (double)2);
				}
			}
		}

		/// <summary>
		/// 枠線の枠線扁平率を更新
		/// </summary>
		/// <param name="nValue"></param>
		private void UpdateBorderThickness(int nValue, EnumUpdateBorderThickness eUpdateType) {
			// The fields are written directly because the BorderThickness setters call this
			// method, so going through them would loop back here. "PrintingMode" is raised in
			// every case.
			switch (eUpdateType) {
			case EnumUpdateBorderThickness.EnumVertical:
				m_nBorderThicknessV = nValue;
				NotifyPropertyChanged("BorderThicknessV");
				break;
			case EnumUpdateBorderThickness.EnumHorizontal:
				m_nBorderThicknessH = nValue;
				NotifyPropertyChanged("BorderThicknessH");
				break;
			case EnumUpdateBorderThickness.EnumBoth:
				m_nBorderThicknessV = nValue;
				m_nBorderThicknessH = nValue;
				NotifyPropertyChanged("BorderThicknessV");
				NotifyPropertyChanged("BorderThicknessH");
				break;
			}
			NotifyPropertyChanged("PrintingMode");
		}

		/// <summary>
		/// ユーザー設定の枠線図形サイズを AreaShape に合わせて調整する
		/// </summary>
		/// <param name="nNewWidth"></param>
		/// <param name="nNewHeight"></param>
		private void FitToAreaShapeSize(int nNewWidth, int nNewHeight) {
			// Width is set before Height. Each setter does nothing when its value is unchanged, so
			// an equal size leaves the base area shape as it was.
			this.Width = nNewWidth;
			this.Height = nNewHeight;
		}
		#endregion

		/// <summary>
		/// Selects which thickness fields UpdateBorderThickness writes and which change
		/// notifications it raises.
		/// </summary>
		private enum EnumUpdateBorderThickness {
			EnumVertical = 0,
			EnumHorizontal = 1,
			EnumBoth = 2
		}
	}
}
